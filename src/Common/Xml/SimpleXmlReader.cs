using System.Xml;

namespace Common.Xml
{
    /// <summary>
    /// Reads XML text into a tree of SimpleXmlNode: elements with their attributes and text.
    /// Comments and processing instructions are left out.
    /// </summary>
    public static class SimpleXmlReader
    {
        /// <summary>
        /// The document node, whose child is the root element.
        /// </summary>
        public static SimpleXmlNode Read(string xml)
        {
            var document = new XmlDocument();
            document.LoadXml(xml);
            var documentNode = new SimpleXmlNode(document.Name);
            AddChildren(documentNode, document);
            return documentNode;
        }

        private static void AddChildren(SimpleXmlNode node, XmlNode source)
        {
            foreach (XmlNode child in source.ChildNodes)
            {
                switch (child)
                {
                    case XmlElement element:
                        var childNode = new SimpleXmlNode(element.Name);
                        foreach (XmlAttribute attribute in element.Attributes)
                        {
                            childNode.AddAttribute(attribute.Name, attribute.Value);
                        }
                        AddChildren(childNode, element);
                        node.Children.Add(childNode);
                        break;
                    case XmlText:
                    case XmlCDataSection:
                        node.InnerText += child.Value;
                        break;
                }
            }
        }
    }
}
