using System.Collections.Generic;
using System.Xml;
using Common;
using Common.Signal;
using Common.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Owns the flags and the flagpoles: each Flagpole object gets its Flagpole, the school's flag
    /// is the first until another is chosen, and each flag's name (a term) and picture answer
    /// their queries by its id, its index here. SET_CURRENT_FLAGPOLE picks the flagpole that the
    /// flags panel sets; a flag chosen there (SELECT_FLAG) flies on it and FLAGPOLE_UPDATED tells.
    /// </summary>
    public class FlagpoleHandler : SignalHandlerAcademiaComponent
    {
        public static readonly TypedSignal<Option<Flagpole>> SET_CURRENT_FLAGPOLE = new TypedSignal<Option<Flagpole>>();

        /// <summary>The flags panel's choice of a flag, by id.</summary>
        public static readonly TypedSignal<int> SELECT_FLAG = new TypedSignal<int>();

        private const string FLAGPOLE_ITEM = "Flagpole";

        [SerializeField]
        private string[] flagNames;

        [SerializeField]
        private Sprite[] flagSprites;

        private readonly List<Flagpole> flagpoles = new List<Flagpole>();
        private Option<Flagpole> currentFlagpole;
        private int schoolFlagId;

        protected override void Awake()
        {
            base.Awake();
            Assertion.Assert(flagNames.Length > 0 && flagNames.Length == flagSprites.Length);
            GameQueries.GET_SCHOOL_FLAG_ID.RegisterProvider(_ => schoolFlagId);
            GameQueries.GET_CURRENT_FLAG_LOCALIZED_NAME.RegisterProvider(id => LocalizationCenter.GetTranslation(flagNames[id]));
            GameQueries.GET_FLAG_SPRITE_FROM_ID.RegisterProvider(id => flagSprites[id]);
            AddSignalListener(GameSignals.OBJECT_ADDED, OnObjectAdded);
            AddSignalListener(GameSignals.OBJECT_REMOVED, OnObjectRemoved);
            SET_CURRENT_FLAGPOLE.AddListener(SetCurrentFlagpole);
            SELECT_FLAG.AddListener(SelectFlag);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            SET_CURRENT_FLAGPOLE.RemoveListener(SetCurrentFlagpole);
            SELECT_FLAG.RemoveListener(SelectFlag);
        }

        private void OnObjectAdded(ISignalParameters parameters)
        {
            var objectData = (ObjectData)parameters.GetParameter("ObjectData");
            if (objectData.TileData.Id == FLAGPOLE_ITEM)
            {
                var flagpole = new Flagpole();
                objectData.AddComponent(flagpole);
                flagpoles.Add(flagpole);
            }
        }

        private void OnObjectRemoved(ISignalParameters parameters)
        {
            Flagpole flagpole = ((ObjectData)parameters.GetParameter("ObjectData")).GetComponent<Flagpole>();
            if (flagpole != null)
            {
                flagpoles.Remove(flagpole);
                currentFlagpole.Match(current =>
                {
                    if (current == flagpole)
                    {
                        currentFlagpole = Option<Flagpole>.NONE;
                    }
                });
            }
        }

        private void SetCurrentFlagpole(Option<Flagpole> flagpole)
        {
            currentFlagpole = flagpole;
        }

        private void SelectFlag(int flagId)
        {
            Assertion.Assert(flagId >= 0 && flagId < flagNames.Length, "No flag " + flagId);
            currentFlagpole.Match(flagpole =>
            {
                flagpole.FlagId = flagId;
                flagpole.UpdateView();
                GameSignals.FLAGPOLE_UPDATED.Dispatch(flagId);
            });
        }

        /// <summary>
        /// A load begins with a new school's flag; a save's replaces it.
        /// </summary>
        public override void Load()
        {
            schoolFlagId = 0;
        }

        public override void Serialize(XmlWriter writer)
        {
            writer.WriteAttributeString("SchoolFlagId", schoolFlagId.ToString());
            foreach (Flagpole flagpole in flagpoles)
            {
                writer.WriteStartElement("Flagpole");
                writer.WriteAttributeString("X", flagpole.ObjectData.MinPos.x.ToString());
                writer.WriteAttributeString("Y", flagpole.ObjectData.MinPos.y.ToString());
                writer.WriteAttributeString("FlagId", flagpole.FlagId.ToString());
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// The flagpoles are placed again by the objects' owner before this is read; each takes
        /// its flag back by its place.
        /// </summary>
        public override void Deserialize(SimpleXmlNode node)
        {
            if (node.HasAttribute("SchoolFlagId"))
            {
                schoolFlagId = node.GetAttributeAsInt("SchoolFlagId");
            }
            foreach (SimpleXmlNode child in node.Children)
            {
                foreach (Flagpole flagpole in flagpoles)
                {
                    if (flagpole.ObjectData.MinPos.x == child.GetAttributeAsInt("X") && flagpole.ObjectData.MinPos.y == child.GetAttributeAsInt("Y"))
                    {
                        flagpole.FlagId = child.GetAttributeAsInt("FlagId");
                        flagpole.UpdateView();
                    }
                }
            }
        }
    }
}
