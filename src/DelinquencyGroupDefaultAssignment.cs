/*
 * Holds the delinquency group each delinquency type is placed in by default, and saves that
 * mapping to XML. The map starts with NONE in FREE and the four other types in DETENTION.
 * SetAssignment overrides entries, and saving writes the whole map as one Base64 attribute of id
 * pairs.
 */
using System.Collections.Generic;
using System.Xml;
using Common;
using Common.Xml;

namespace Game
{
    public class DelinquencyGroupDefaultAssignment : IAcademiaSerializable
    {
        private const string ENTRIES = "Entries";
        private readonly Dictionary<DelinquencyType, DelinquencyGroupType> map = new(4);
        private readonly IntToBase64Converter converter = new();
        private readonly List<int> loadedValues = new List<int>();

        public DelinquencyGroupDefaultAssignment()
        {
            Reset();
        }

        private void Reset()
        {
            map[DelinquencyType.NONE] = DelinquencyGroupType.FREE;
            map[DelinquencyType.ROWDY] = DelinquencyGroupType.DETENTION;
            map[DelinquencyType.BULLY] = DelinquencyGroupType.DETENTION;
            map[DelinquencyType.TRUANT] = DelinquencyGroupType.DETENTION;
            map[DelinquencyType.SMOKER] = DelinquencyGroupType.DETENTION;
        }

        public DelinquencyGroupType GetAssignment(DelinquencyType delinquencyType)
        {
            // A type that was never set throws KeyNotFoundException, as with any Dictionary
            // lookup.
            return map[delinquencyType];
        }

        public void SetAssignment(DelinquencyType delinquencyType, DelinquencyGroupType groupType)
        {
            map[delinquencyType] = groupType;
        }

        public void Serialize(XmlWriter writer)
        {
            // The converter is a reused field, so it is cleared before each save. Each entry adds
            // its type id followed by its group id.
            converter.Clear();

            foreach (var entry in map)
            {
                converter.Add(entry.Key.Id);
                converter.Add(entry.Value.Id);
            }

            writer.WriteAttributeString(ENTRIES, converter.Base64);
        }

        public void Deserialize(SimpleXmlNode node)
        {
            // Defaults are restored first, so any type missing from the saved pairs keeps its
            // default. The assertion checks for a whole number of pairs, which are then read two
            // values at a time: type, then group.
            Reset();

            IntToBase64Converter.LoadValues(node.GetAttribute(ENTRIES), loadedValues);
            Assertion.Assert((loadedValues.Count & 1) == 0);

            for (int i = 0; i < loadedValues.Count;)
            {
                var delinquencyType = DelinquencyType.Convert(loadedValues[i++]);
                var groupType = DelinquencyGroupType.Convert(loadedValues[i++]);
                SetAssignment(delinquencyType, groupType);
            }
        }
    }
}
