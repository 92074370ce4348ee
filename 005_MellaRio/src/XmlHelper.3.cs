/*
 * Thin wrappers over System.Xml. Each loader creates a new XmlDocument and clears its XmlResolver
 * before parsing. The remaining helpers pass straight through to the matching XmlNode, XmlElement
 * or attribute-collection members.
 */
using System.IO;
using System.Xml;

internal partial class XmlHelper
{
	internal static XmlDocument LoadXmlFromFile(string fileName)
	{
		XmlDocument xmlDocument = new XmlDocument();
		// The resolver must be cleared before Load. With it cleared, external DTDs and entity
		// references are not fetched while parsing.
		xmlDocument.XmlResolver = null;
		xmlDocument.Load(fileName);
		return xmlDocument;
	}

	internal static XmlDocument ParseXml(string xml)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.LoadXml(xml);
		return xmlDocument;
	}

	internal static XmlDocument LoadXmlFromStream(Stream stream)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.Load(stream);
		return xmlDocument;
	}

	internal static XmlDocument LoadXmlPreservingWhitespace(Stream stream)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		// PreserveWhitespace only takes effect if it is set before Load. Without it,
		// whitespace-only text nodes are dropped during parsing.
		xmlDocument.PreserveWhitespace = true;
		xmlDocument.Load(stream);
		return xmlDocument;
	}

	public static bool IsElementEmpty(XmlElement element)
	{
		// True only for the self-closing form such as <a/>. An element written as <a></a> is not
		// empty by this test, even though it has no content.
		return element.IsEmpty;
	}

	internal static XmlNodeList GetElementsByTag(XmlElement element, string tagName)
	{
		return element.GetElementsByTagName(tagName);
	}

	internal static XmlNodeList GetElementsByTagNs(XmlElement element, string tagName, string ns)
	{
		return element.GetElementsByTagName(tagName, ns);
	}

	/// <summary>
	/// Matches on local name alone, so x:name and name both match "name" whatever their namespace.
	/// The first match in attribute order wins, and null means no attribute matched.
	/// </summary>
	internal static XmlAttribute FindAttributeByLocalName(XmlElement element, string name)
	{
		XmlAttributeCollection attributes = element.Attributes;
		for (int i = 0; i < attributes.Count; i++)
		{
			XmlAttribute xmlAttribute = attributes[i];
			if (xmlAttribute.LocalName != name)
			{
				continue;
			}
			return xmlAttribute;
		}
		return null;
	}

	internal static XmlAttribute GetAttributeNs(XmlElement element, string name, string ns)
	{
		// Matches both local name and namespace URI, and yields null when there is no such
		// attribute.
		return element.Attributes[name, ns];
	}

	internal static XmlAttribute AppendAttribute(XmlNode node, XmlAttribute attri)
	{
		// If an attribute with the same name already exists, Append replaces it rather than adding
		// a duplicate.
		return node.Attributes.Append(attri);
	}

	internal static XmlNode GetFirstChild(XmlNode node)
	{
		return node.FirstChild;
	}

	internal static XmlNode InsertChildBefore(XmlNode node, XmlNode newChild, XmlNode refChild)
	{
		return node.InsertBefore(newChild, refChild);
	}

	internal static void SetInnerXml(XmlNode node, string value)
	{
		// The value is parsed as markup and replaces all existing children. Malformed markup
		// throws an XmlException.
		node.InnerXml = value;
	}

	internal static string GetInnerXml(XmlNode node)
	{
		return node.InnerXml;
	}

	internal static void SetInnerText(XmlNode node, string value)
	{
		// Replaces all children with a single text node, and any markup characters in the value
		// are escaped.
		node.InnerText = value;
	}

	internal static string GetInnerText(XmlNode node)
	{
		return node.InnerText;
	}

	internal static int GetReaderDepth(XmlTextReader reader)
	{
		return 0;
	}

	internal static string GetReaderAttributeName(XmlTextReader reader, int i)
	{
		return null;
	}

	internal static string GetReaderAttributeValue(XmlTextReader reader, int i)
	{
		return null;
	}

	public static XmlNodeType GetNodeType(XmlNode node)
	{
		return node.NodeType;
	}

	internal static void RemoveAttributeByName(XmlElement element, string name)
	{
		// Removes by qualified name and does nothing if the attribute is absent.
		element.RemoveAttribute(name);
	}
}
