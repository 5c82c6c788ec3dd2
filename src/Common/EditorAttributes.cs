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
    /// Shows a property in the data editor, or a serialized field in the inspector, without
    /// letting it be edited.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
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

    /// <summary>
    /// Tells the data editor how to fill a property. "Selection" picks one of the agent's named
    /// variables, so the property reads and writes that variable rather than a value of its own.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class EditorHintAttribute : Attribute
    {
        public EditorHintAttribute(string hint)
        {
            Hint = hint;
        }

        public string Hint { get; }
    }
}
