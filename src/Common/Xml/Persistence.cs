using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Xml;

namespace Common
{
    /// <summary>
    /// Marks a property that is saved as an attribute of its owner's element. It is named from
    /// Common, as the game's files name it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PersistAttribute : Attribute
    {
    }
}

namespace Common.Xml
{
    /// <summary>
    /// An element of a loaded XML document.
    /// </summary>
    public class SimpleXmlNode
    {
        private readonly Dictionary<string, string> attributes = new Dictionary<string, string>();

        public SimpleXmlNode(string tagName)
        {
            TagName = tagName;
        }

        public string TagName { get; }

        public List<SimpleXmlNode> Children { get; } = new List<SimpleXmlNode>();

        /// <summary>The text directly inside the element, without its children's.</summary>
        public string InnerText { get; internal set; } = string.Empty;

        /// <summary>The first element below this one with the tag, depth first.</summary>
        public SimpleXmlNode FindFirstNodeInChildren(string tagName)
        {
            foreach (SimpleXmlNode child in Children)
            {
                SimpleXmlNode found = child.TagName == tagName ? child : child.FindFirstNodeInChildren(tagName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public void AddAttribute(string key, string value)
        {
            attributes[key] = value;
        }

        public bool HasAttribute(string key)
        {
            return attributes.ContainsKey(key);
        }

        public string GetAttribute(string key)
        {
            return attributes.TryGetValue(key, out string value) ? value : null;
        }
    }

    /// <summary>
    /// Reads XML text into nodes. The node it returns stands for the document: the root element
    /// is its child. Comments are left out.
    /// </summary>
    public static class SimpleXmlReader
    {
        public static SimpleXmlNode Read(string xmlText)
        {
            var document = new XmlDocument();
            document.LoadXml(xmlText);
            return ToNode(document);
        }

        private static SimpleXmlNode ToNode(XmlNode xmlNode)
        {
            var node = new SimpleXmlNode(xmlNode.Name);
            if (xmlNode.Attributes != null)
            {
                foreach (XmlAttribute attribute in xmlNode.Attributes)
                {
                    node.AddAttribute(attribute.Name, attribute.Value);
                }
            }
            var text = new StringBuilder();
            foreach (XmlNode child in xmlNode.ChildNodes)
            {
                if (child is XmlElement)
                {
                    node.Children.Add(ToNode(child));
                }
                else if (child is XmlText || child is XmlCDataSection)
                {
                    text.Append(child.Value);
                }
            }
            node.InnerText = text.ToString();
            return node;
        }
    }

    /// <summary>
    /// Writes the [Persist] properties of an instance as attributes of the current element, or of
    /// an element of its own named after the type.
    /// </summary>
    public class InstanceWriter
    {
        private readonly string elementName;
        private readonly List<PropertyInfo> properties = new List<PropertyInfo>();

        public InstanceWriter(Type type)
        {
            elementName = type.Name;
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (property.IsDefined(typeof(PersistAttribute), true))
                {
                    properties.Add(property);
                }
            }
        }

        internal IReadOnlyList<PropertyInfo> Properties => properties;

        public void Write(XmlWriter writer, object instance)
        {
            writer.WriteStartElement(elementName);
            WriteProperties(writer, instance);
            writer.WriteEndElement();
        }

        public void WriteProperties(XmlWriter writer, object instance)
        {
            foreach (PropertyInfo property in properties)
            {
                object value = property.GetValue(instance);
                if (value != null)
                {
                    writer.WriteAttributeString(property.Name, Convert.ToString(value, CultureInfo.InvariantCulture));
                }
            }
        }
    }

    /// <summary>
    /// Sets the [Persist] properties of an instance from the attributes of an element; a missing
    /// attribute leaves its property as it is.
    /// </summary>
    public class InstanceLoader
    {
        private readonly InstanceWriter properties;

        public InstanceLoader(Type type)
        {
            properties = new InstanceWriter(type);
        }

        public void Load(SimpleXmlNode node, object instance)
        {
            foreach (PropertyInfo property in properties.Properties)
            {
                if (node.HasAttribute(property.Name))
                {
                    object value = Convert.ChangeType(node.GetAttribute(property.Name), property.PropertyType, CultureInfo.InvariantCulture);
                    property.SetValue(instance, value);
                }
            }
        }
    }
}
