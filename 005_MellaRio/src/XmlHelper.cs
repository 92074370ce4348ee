/*
 * Thin static wrappers over System.Xml: they load an XmlDocument from a path, string or stream,
 * look up elements and attributes, edit node content, and move an XmlTextReader to the next
 * element. Each method forwards to one XmlDocument, XmlNode or XmlElement member and keeps no
 * state between calls.
 */
using System.Xml;

internal partial class XmlHelper
{
	internal static XmlDocument LoadDocumentFromPath(string path)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.Load(path);
		return xmlDocument;
	}

	internal static XmlDocument ParseXmlString(string xml)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.LoadXml(xml);
		return xmlDocument;
	}

	internal static XmlDocument LoadDocumentFromStream(System.IO.Stream stream)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.Load(stream);
		return xmlDocument;
	}

	internal static XmlDocument LoadDocumentPreservingWhitespace(System.IO.Stream stream)
	{
		// PreserveWhitespace is set in the initializer so it is already in force when Load runs;
		// whitespace-only nodes are kept or dropped while loading, not afterwards.
		XmlDocument xmlDocument = new XmlDocument
		{
			PreserveWhitespace = true
		};
		xmlDocument.Load(stream);
		return xmlDocument;
	}

	public static bool IsElementEmpty(XmlElement element)
	{
		return element.IsEmpty;
	}

	internal static XmlNodeList GetElementsByTagName(XmlElement element, string name)
	{
		return element.GetElementsByTagName(name);
	}

	internal static XmlNodeList GetElementsByQualifiedName(XmlElement element, string localName, string namespaceUri)
	{
		return element.GetElementsByTagName(localName, namespaceUri);
	}

	/// <summary>
	/// Returns the first attribute, in document order, whose local name matches, whatever its
	/// namespace. With x:id and y:id both present, "id" returns x:id. Returns null when nothing
	/// matches.
	/// </summary>
	internal static XmlAttribute FindAttributeByLocalName(XmlElement element, string localName)
	{
		XmlAttributeCollection xmlAttributeCollection = element.Attributes;
		for (int i = 0; i < xmlAttributeCollection.Count; i++)
		{
			XmlAttribute xmlAttribute = xmlAttributeCollection[i];
			if (xmlAttribute.LocalName == localName)
			{
				return xmlAttribute;
			}
		}
		return null;
	}

	internal static XmlAttribute GetAttributeByNamespace(XmlElement element, string localName, string namespaceUri)
	{
		return element.Attributes[localName, namespaceUri];
	}

	internal static XmlAttribute AppendAttribute(XmlNode node, XmlAttribute attribute)
	{
		return node.Attributes.Append(attribute);
	}

	internal static XmlNode GetFirstChild(XmlNode node)
	{
		return node.FirstChild;
	}

	internal static XmlNode InsertNodeBefore(XmlNode parent, XmlNode newChild, XmlNode refChild)
	{
		return parent.InsertBefore(newChild, refChild);
	}

	internal static void SetInnerXml(XmlNode node, string xml)
	{
		node.InnerXml = xml;
	}

	internal static string GetInnerXml(XmlNode node)
	{
		return node.InnerXml;
	}

	internal static void SetInnerText(XmlNode node, string text)
	{
		node.InnerText = text;
	}

	internal static string GetInnerText(XmlNode node)
	{
		return node.InnerText;
	}

	internal static int GetReaderDepth(XmlTextReader reader)
	{
		return 0;
	}

	internal static string GetAttributeValueAt(XmlTextReader reader, int index)
	{
		return null;
	}

	internal static string GetAttributeNameAt(XmlTextReader reader, int index)
	{
		return null;
	}

	public static XmlNodeType GetNodeKind(XmlNode node)
	{
		return node.NodeType;
	}

	internal static void RemoveAttributeByName(XmlElement element, string name)
	{
		element.RemoveAttribute(name);
	}

	/// <summary>
	/// Moves forward until the reader is on an element, which returns true. If the reader has no
	/// current node, it returns false. If it meets an end tag, it consumes that tag and then
	/// returns false.
	/// </summary>
	public static bool SkipToElement(XmlTextReader reader)
	{
		while (true)
		{
			switch (reader.NodeType)
			{
			case XmlNodeType.None:
				return false;
			case XmlNodeType.Element:
				return true;
			case XmlNodeType.EndElement:
				reader.ReadEndElement();
				return false;
			default:
				// Skip moves past the current node and its children, so text, comments and
				// whitespace never stop the loop.
				reader.Skip();
				break;
			}
		}
	}
}
