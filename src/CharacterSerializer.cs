using System;
using System.Xml;
using Common;
using Common.Xml;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Saves and loads a character: the [Persist] properties of its component of the given type
    /// and of its Character (its name), as the attributes of one element named after the type.
    /// </summary>
    public class CharacterSerializer
    {
        private static readonly InstanceWriter CHARACTER_WRITER = new InstanceWriter(typeof(Character));
        private static readonly InstanceLoader CHARACTER_LOADER = new InstanceLoader(typeof(Character));

        private readonly string elementName;
        private readonly InstanceWriter writer;
        private readonly InstanceLoader loader;

        public CharacterSerializer(Type type)
        {
            elementName = type.Name;
            writer = new InstanceWriter(type);
            loader = new InstanceLoader(type);
        }

        public void Serialize(XmlWriter xmlWriter, Component component)
        {
            xmlWriter.WriteStartElement(elementName);
            writer.WriteProperties(xmlWriter, component);
            CHARACTER_WRITER.WriteProperties(xmlWriter, component.GetRequiredComponent<Character>());
            xmlWriter.WriteEndElement();
        }

        public void Deserialize(SimpleXmlNode node, Component component)
        {
            loader.Load(node, component);
            CHARACTER_LOADER.Load(node, component.GetRequiredComponent<Character>());
        }
    }
}
