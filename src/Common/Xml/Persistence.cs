using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;

/// <summary>
/// Marks a property that is saved as an attribute of its owner's element, with the value it loads
/// as when the element lacks the attribute, if one is given.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class PersistAttribute : Attribute
{
    public PersistAttribute()
    {
    }

    public PersistAttribute(object defaultValue)
    {
        DefaultValue = defaultValue;
        HasDefaultValue = true;
    }

    public object DefaultValue { get; }

    public bool HasDefaultValue { get; }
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

        /// <summary>
        /// The text directly inside the element; the text of its children is not included.
        /// </summary>
        public string InnerText { get; internal set; } = string.Empty;

        /// <summary>
        /// The first element with the tag among the descendants, depth first; null if none.
        /// </summary>
        public SimpleXmlNode FindFirstNodeInChildren(string tagName)
        {
            foreach (SimpleXmlNode child in Children)
            {
                if (child.TagName == tagName)
                {
                    return child;
                }
                SimpleXmlNode found = child.FindFirstNodeInChildren(tagName);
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

        /// <summary>
        /// The attribute read as an integer, whatever the culture; the element must have it.
        /// </summary>
        public int GetAttributeAsInt(string key)
        {
            return int.Parse(GetAttribute(key), NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The attribute read as a boolean ("True" or "false", in any case); the element must have
        /// it.
        /// </summary>
        public bool GetAttributeAsBool(string key)
        {
            return bool.Parse(GetAttribute(key));
        }

        /// <summary>
        /// The attribute read as a number with a decimal point, whatever the culture; the element
        /// must have it.
        /// </summary>
        public float GetAttributeAsFloat(string key)
        {
            return float.Parse(GetAttribute(key), NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }

}

namespace Common
{
    using Common.Xml;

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
            Start(writer);
            WriteProperties(writer, instance);
            End(writer);
        }

        /// <summary>
        /// Opens the element named after the type; WriteProperties then writes into it.
        /// </summary>
        public void Start(XmlWriter writer)
        {
            writer.WriteStartElement(elementName);
        }

        public void End(XmlWriter writer)
        {
            writer.WriteEndElement();
        }

        /// <summary>
        /// Plain values as attributes, then each saved object (Game.IAcademiaSerializable) in a
        /// child element named after its property.
        /// </summary>
        public void WriteProperties(XmlWriter writer, object instance)
        {
            foreach (PropertyInfo property in properties)
            {
                object value = property.GetValue(instance);
                if (value != null && value is not Game.IAcademiaSerializable)
                {
                    writer.WriteAttributeString(property.Name, Convert.ToString(value, CultureInfo.InvariantCulture));
                }
            }
            foreach (PropertyInfo property in properties)
            {
                if (property.GetValue(instance) is Game.IAcademiaSerializable saved)
                {
                    writer.WriteStartElement(property.Name);
                    saved.Serialize(writer);
                    writer.WriteEndElement();
                }
            }
        }
    }

    /// <summary>
    /// Sets the [Persist] properties of an instance from the attributes of an element (a saved
    /// object reads its child element); a missing attribute sets its property's default, or leaves
    /// it as it is when it has none.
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
                var persist = property.GetCustomAttribute<PersistAttribute>(true);
                if (property.GetValue(instance) is Game.IAcademiaSerializable saved)
                {
                    SimpleXmlNode child = node.FindFirstNodeInChildren(property.Name);
                    if (child != null)
                    {
                        saved.Deserialize(child);
                    }
                }
                else if (node.HasAttribute(property.Name))
                {
                    object value = Convert.ChangeType(node.GetAttribute(property.Name), property.PropertyType, CultureInfo.InvariantCulture);
                    property.SetValue(instance, value);
                }
                else if (persist.HasDefaultValue)
                {
                    property.SetValue(instance, Convert.ChangeType(persist.DefaultValue, property.PropertyType, CultureInfo.InvariantCulture));
                }
            }
        }
    }
}
