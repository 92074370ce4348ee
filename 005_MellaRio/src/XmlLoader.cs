using System.IO;
using System.Xml;

/// <summary>
/// Helper methods for loading XML documents and accessing their nodes.
/// </summary>
internal class XmlLoader
{
    /// <summary>
    /// Parsing XML from file
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    internal static XmlDocument LoadFromFile(string path)
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.Load(path);
        return xmlDoc;
    }

    /// <summary>
    /// Parsing XML from string
    /// </summary>
    /// <param name="XMLcontent"></param>
    /// <returns></returns>
    internal static XmlDocument LoadFromString(string XMLcontent)
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(XMLcontent);
        return xmlDoc;
    }

    /// <summary>
    /// Parsing XML from stream
    /// </summary>
    /// <param name="XMLcontent"></param>
    /// <returns></returns>
    internal static XmlDocument Load(Stream XMLcontent)
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.Load(XMLcontent);
        return xmlDoc;
    }

    /// <summary>
    /// Parsing XML from stream with preserve whitespace
    /// </summary>
    /// <param name="XMLcontent"></param>
    /// <returns></returns>
    internal static XmlDocument LoadPreserveWhitespace(Stream XMLcontent)
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.PreserveWhitespace = true;
        xmlDoc.Load(XMLcontent);
        return xmlDoc;
    }

    /// <summary>
    /// Returns whether the element has no content.
    /// </summary>
    /// <param name="element"></param>
    /// <returns>True if the element is empty.</returns>
    public static bool IsEmpty(XmlElement element)
    {
        return element.IsEmpty;
    }

    /// <summary>
    /// Return a list that contains children of the specified name.
    /// </summary>
    /// <param name="sName">Specified name</param>
    /// <returns>Existing child list</returns>
    internal static XmlNodeList GetChildren(XmlElement element, string sName)
    {
        return element.GetElementsByTagName(sName);
    }

    /// <summary>
    /// Return a list that contains children of the specified name.
    /// </summary>
    /// <param name="sName">Specified name</param>
    /// <param name="sNamespaceUri">Specified namespaceURI</param>
    /// <returns>Existing child list</returns>
    internal static XmlNodeList GetChildren(XmlElement element, string sName, string sNamespaceUri)
    {
        return element.GetElementsByTagName(sName, sNamespaceUri);
    }

    /// <summary>
    /// Return the specified attribute.
    /// </summary>
    /// <param name="sName">Attribute's name</param>
    /// <returns>Attribute</returns>
    internal static XmlAttribute GetAttribute(XmlElement element, string sName)
    {
        XmlAttributeCollection attributes = element.Attributes;
        for (int i = 0; i < attributes.Count; i++)
        {
            XmlAttribute temp = attributes[i];
            if (temp.LocalName == sName)
            {
                return temp;
            }
        }

        return null;
    }

    /// <summary>
    /// Return the specified attribute with specified namespace
    /// </summary>
    /// <param name="sName">Attribute's name</param>
    /// <param name="sNamespaceUri">The namespaceURI of the attribute to retrieve</param>
    /// <returns>Attribute</returns>
    internal static XmlAttribute GetAttribute(XmlElement element, string sName, string sNamespaceUri)
    {
        return element.Attributes[sName, sNamespaceUri];
    }

    /// <summary>
    /// Adds specified attribute to this node.
    /// </summary>
    /// <param name="a">new Attribute</param>
    /// <returns>Attribute appended</returns>
    internal static XmlAttribute AppendAttribute(XmlNode n, XmlAttribute a)
    {
        return n.Attributes.Append(a);
    }

    /// <summary>
    /// Return the first child.
    /// </summary>
    /// <returns>First child</returns>
    internal static XmlNode GetFirstChild(XmlNode n)
    {
        return n.FirstChild;
    }

    /// <summary>
    /// Adds specified node for this node which is put before specified node.
    /// </summary>
    /// <param name="nNew">New node for inserting</param>
    /// <param name="nChild">Existing node</param>
    /// <returns>Node inserted</returns>
    internal static XmlNode InsertBefore(XmlNode n, XmlNode nNew, XmlNode nChild)
    {
        return n.InsertBefore(nNew, nChild);
    }

    /// <summary>
    /// Sets innerXml according to specified string
    /// </summary>
    /// <param name="sInner_Text"></param>
    internal static void SetInnerXml(XmlNode n, string sInner_Text)
    {
        n.InnerXml = sInner_Text;
    }

    /// <summary>
    /// Returns markup content of this node.
    /// </summary>
    /// <returns>Inner markup content</returns>
    internal static string GetInnerXml(XmlNode n)
    {
        return n.InnerXml;
    }

    /// <summary>
    /// Sets innerText according to specified string
    /// </summary>
    /// <param name="sInner_Text"></param>
    internal static void SetInnerText(XmlNode n, string sInner_Text)
    {
        n.InnerText = sInner_Text;
    }

    /// <summary>
    /// Returns text content of this node.
    /// </summary>
    /// <returns>Inner text content</returns>
    internal static string GetInnerText(XmlNode n)
    {
        return n.InnerText;
    }

    /// <summary>
    /// "This property isn't supported by this parser for streaming."
    /// </summary>
    /// <remarks>"Это свойство не поддерживается данным анализатором для потока.".
    /// </remarks>
    internal static int GetAttributeCount(XmlTextReader reader)
    {
        return 0;
    }

    /// <summary>
    /// "This property isn't supported by this parser for streaming."
    /// </summary>
    /// <remarks>"Это свойство не поддерживается данным анализатором для потока.".
    /// </remarks>
    internal static string GetAttributeName(XmlTextReader reader, int index)
    {
        return null;
    }

    /// <summary>
    /// "This property isn't supported by this parser for streaming."
    /// </summary>
    /// <remarks>"Это свойство не поддерживается данным анализатором для потока.".
    /// </remarks>
    internal static string GetAttributeValue(XmlTextReader reader, int index)
    {
        return null;
    }

    /// <summary>
    /// Returns the type of this node.
    /// </summary>
    public static XmlNodeType GetNodeType(XmlNode n)
    {
        return n.NodeType;
    }

    /// <summary>
    /// Removes the attribute of the specified name.
    /// </summary>
    internal static void RemoveAttribute(XmlElement element, string sName)
    {
        element.RemoveAttribute(sName);
    }

    public XmlLoader()
    {
    }
}
