/*
 * Parses a fixed XML string that places inner text before its child elements, then logs each
 * node's tag name and inner text, recursing depth first from Root.
 */
using Common.Xml;
using UnityEngine;

namespace Game
{
	public class XmlInnerTextTest : MonoBehaviour
	{
		[SerializeField] private string innerText = "This is the innertext";

		private void Awake()
		{
			// The string includes an empty element and a self-closing one alongside the filled
			// children.
			var xml = SimpleXmlReader.Read("<Root attribute=\"Hello\">" + innerText + "<PublishedFileId>1140853417</PublishedFileId><Name>ReplaceKitchenSink</Name><Description>Replaces the kitchen sink</Description><IconFileName>Image.png</IconFileName><Empty></Empty><TerminalTag /></Root>");
			var node = xml.FindFirstNodeInChildren("Root");

			DisplayInnerText(node);
		}

		private static void DisplayInnerText(SimpleXmlNode node)
		{
			Debug.LogFormat("{0}: {1}", node.TagName, node.InnerText);

			foreach (var child in node.Children)
			{
				DisplayInnerText(child);
			}
		}
	}
}
