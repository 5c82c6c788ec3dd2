/*
 * Parses the assigned XML asset, finds the first Root node and logs its tag name and the tag names
 * of all its descendants, depth first.
 */
using Common.Xml;
using UnityEngine;

namespace Game
{
	public class XmlCommentTest : MonoBehaviour
	{
		[SerializeField] private TextAsset xmlFile;

		private void Awake()
		{
			var xml = SimpleXmlReader.Read(xmlFile.text);
			var node = xml.FindFirstNodeInChildren("Root");

			DisplayTagName(node);
		}

		private static void DisplayTagName(SimpleXmlNode node)
		{
			Debug.Log(node.TagName);

			foreach (var child in node.Children)
			{
				DisplayTagName(child);
			}
		}
	}
}
