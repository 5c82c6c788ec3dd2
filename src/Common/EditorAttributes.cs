using System;

namespace Common
{
    /// <summary>
    /// Shows a property under a heading in the data editor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyGroupAttribute : Attribute
    {
        public PropertyGroupAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>
    /// Shows a property in the data editor without letting it be edited.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ReadOnlyFieldAttribute : Attribute
    {
    }

    /// <summary>
    /// Keeps a property out of the data editor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class HiddenAttribute : Attribute
    {
    }

    /// <summary>
    /// Names the class that draws a property in the data editor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyRendererAttribute : Attribute
    {
        public PropertyRendererAttribute(string rendererClassName)
        {
            RendererClassName = rendererClassName;
        }

        public string RendererClassName { get; }
    }
}
