// XmlNodeBase: the base of XmlElementNode, the XML element class of the parts that build their elements as
// XmlElementNode. It is ElementNode under another name: the same child and typed-attribute helpers, here under
// the names these callers use, giving XmlElementNode where they expect one. MarkupElement is this class under
// another name (src/GlobalUsings.cs).
using System;
using System.Xml;

internal class XmlNodeBase : ElementNode
{
    public XmlNodeBase(string prefix, string localName, string namespaceUri, XmlDocument document)
        : base(prefix, localName, namespaceUri, document)
    {
    }

    internal new XmlElementNode[] SelectChildren(string name, string ns) { return Array.ConvertAll(FindElements(name, ns), e => e as XmlElementNode); }
    internal new XmlElementNode[] SelectNodes(string name, string ns) { return Array.ConvertAll(FindElements(name, ns), e => e as XmlElementNode); }
    internal new XmlElementNode __nd4735e3a265e16eee03f5971(string[] names, string ns) { return FindFirstOf(names, ns) as XmlElementNode; }
    internal new XmlElementNode Write(string name, string ns) { return AddNode(name, ns); }
    internal new XmlElementNode __nef2d127de37b942baad06145(string name, string ns) { return AddNode(name, ns); }

    internal XmlDocument dcj() { return OwnerDocument; }

    internal XmlDocument GetOwnerDocument() { return OwnerDocument; }

    internal XmlDocument GetDocument() { return OwnerDocument; }

    internal void RemoveElement(string name, string ns) { RemoveChildren(name, ns); }

    internal XmlElementNode EnsureElement(string name, string ns) { return GetOrAddChild(name, ns); }

    internal void ClearContent() { RemoveAll(); }

    /// <summary>Adds a child element; one that the document does not create as XmlElementNode is made here.</summary>
    private XmlElementNode AddNode(string name, string ns)
    {
        string prefix = ns == NamespaceURI ? Prefix : GetPrefixOfNamespace(ns);
        XmlElementNode child = OwnerDocument.CreateElement(prefix, name, ns) as XmlElementNode
            ?? new XmlElementNode(prefix, name, ns, OwnerDocument);
        AppendChild(child);
        return child;
    }

    internal XmlElementNode dck(string name, string ns) { return FindElement(name, ns) as XmlElementNode; }
    internal XmlElementNode ᜀ(string name, string ns) { return FindElement(name, ns) as XmlElementNode; }
    internal new XmlElementNode GetChild(string name, string ns) { return FindElement(name, ns) as XmlElementNode; }
    internal new XmlElementNode SelectChild(string name, string ns) { return FindElement(name, ns) as XmlElementNode; }
    internal new XmlElementNode Read(string name, string ns) { return FindElement(name, ns) as XmlElementNode; }
    internal new XmlElementNode FindChild(string name, string ns) { return FindElement(name, ns) as XmlElementNode; }
    internal new XmlElementNode GetChildElement(string name, string ns) { return FindElement(name, ns) as XmlElementNode; }
    internal XmlElementNode FindFirstChildElement(string name, string ns) { return FindElement(name, ns) as XmlElementNode; }
    internal new XmlElementNode SelectSingleNode(string name, string ns) { return FindElement(name, ns) as XmlElementNode; }
    internal XmlElementNode dcl(string name, string ns) { return AddNode(name, ns); }
    internal XmlElementNode ᜇ(string name, string ns) { return AddNode(name, ns); }
    internal XmlElementNode addChild(string name, string ns) { return AddNode(name, ns); }
    internal new XmlElementNode AddChild(string name, string ns) { return AddNode(name, ns); }
    internal XmlElementNode AddChildElement(string name, string ns) { return AddNode(name, ns); }
    internal new XmlElementNode AddElement(string name, string ns) { return AddNode(name, ns); }
    internal new XmlElementNode AppendChildElement(string name, string ns) { return AddNode(name, ns); }
    internal new XmlElementNode AppendElement(string name, string ns) { return AddNode(name, ns); }
    internal new XmlElementNode AppendNode(string name, string ns) { return AddNode(name, ns); }
    internal XmlElementNode GetOrAddChild(string name, string ns) { return (FindElement(name, ns) as XmlElementNode) ?? AddNode(name, ns); }
    internal new XmlElementNode GetOrCreateChild(string name, string ns) { return (FindElement(name, ns) as XmlElementNode) ?? AddNode(name, ns); }
    internal XmlElementNode GetOrCreateNode(string name, string ns) { return (FindElement(name, ns) as XmlElementNode) ?? AddNode(name, ns); }
    internal XmlElementNode GetOrAddChildElement(string name, string ns) { return (FindElement(name, ns) as XmlElementNode) ?? AddNode(name, ns); }
    internal XmlElementNode[] dco(string name, string ns) { return Array.ConvertAll(FindElements(name, ns), e => e as XmlElementNode); }
    internal XmlElementNode[] GetElements(string name, string ns) { return Array.ConvertAll(FindElements(name, ns), e => e as XmlElementNode); }
    internal new XmlElementNode[] GetChildren(string name, string ns) { return Array.ConvertAll(FindElements(name, ns), e => e as XmlElementNode); }
    internal XmlElementNode ᜂ(string[] names, string ns) { return FindFirstOf(names, ns) as XmlElementNode; }
    internal new XmlElementNode FindChild(string[] names, string ns) { return FindFirstOf(names, ns) as XmlElementNode; }
    internal XmlElementNode FindFirstChild(string[] names, string ns) { return FindFirstOf(names, ns) as XmlElementNode; }
    internal new bool dck(string name, string ns, bool defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal new int dck(string name, string ns, int defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal new double dck(string name, string ns, double defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal new float dck(string name, string ns, float defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal new string dck(string name, string ns, string defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal new double ᜀ(string name, string ns, double defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal new long ᜀ(string name, string ns, long defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal new int ᜁ(string name, string ns, int defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal new bool ᜂ(string name, string ns, bool defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal new string ᜂ(string name, string ns, string defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal new float dcl(string name, string ns, float defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal new long dcl(string name, string ns, long defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal new bool GetAttribute(string name, string ns, bool defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal new int GetAttribute(string name, string ns, int defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal new string GetAttributeValue(string name, string ns, string defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal new bool GetBoolAttribute(string name, string ns, bool defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal new bool GetBooleanAttribute(string name, string ns, bool defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal new float GetFloatAttribute(string name, string ns, float defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal new int GetIntAttribute(string name, string ns, int defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal new long GetLongAttribute(string name, string ns, long defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal new string GetStringAttribute(string name, string ns, string defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal new double ReadAttribute(string name, string ns, double defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal new long ReadAttribute(string name, string ns, long defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal new string ReadAttribute(string name, string ns, string defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal new bool Read(string name, string ns, bool defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal new void dcl(string name, string ns, int value) { WriteRaw(name, ns, FormatValue(value)); }
    internal new void dcl(string name, string ns, string value) { WriteRaw(name, ns, FormatValue(value)); }
    internal new void ᜀ(string name, string ns, bool value) { WriteRaw(name, ns, FormatValue(value)); }
    internal new void ᜀ(string name, string ns, int value) { WriteRaw(name, ns, FormatValue(value)); }
    internal new void ᜁ(string name, string ns, long value) { WriteRaw(name, ns, FormatValue(value)); }
    internal new void ᜁ(string name, string ns, string value) { WriteRaw(name, ns, FormatValue(value)); }
    internal new void dck(string name, string ns, long value) { WriteRaw(name, ns, FormatValue(value)); }
    internal new void dcn(string name, string ns, bool value) { WriteRaw(name, ns, FormatValue(value)); }
    internal new void SetAttributeValue(string name, string ns, int value) { WriteRaw(name, ns, FormatValue(value)); }
    internal new void WriteAttribute(string name, string ns, bool value) { WriteRaw(name, ns, FormatValue(value)); }
    internal new void WriteAttribute(string name, string ns, long value) { WriteRaw(name, ns, FormatValue(value)); }
    internal new void WriteAttribute(string name, string ns, string value) { WriteRaw(name, ns, FormatValue(value)); }
    internal new void dck(string name, string ns, double value, double defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal new void dck(string name, string ns, float value, float defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal new void dck(string name, string ns, int value, int defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal new void dck(string name, string ns, long value, long defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal new void dck(string name, string ns, string value, string defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal new void dcl(string name, string ns, bool value, bool defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal new void ᜀ(string name, string ns, bool value, bool defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal new void ᜀ(string name, string ns, int value, int defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal new void ᜀ(string name, string ns, string value, string defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal new void ᜀ(string name, string ns, double value, double defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal new void SetAttributeValue(string name, string ns, string value, string defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal new void WriteAttribute(string name, string ns, string value, string defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal new int dck(NamedIndexList names, string name, string ns, int defaultValue) { return ReadNamedIndex(names, name, ns, defaultValue); }
    internal new int ᜀ(NamedIndexList names, string name, string ns, int defaultValue) { return ReadNamedIndex(names, name, ns, defaultValue); }
    internal new int ReadEnum(NamedIndexList names, string name, string ns, int defaultValue) { return ReadNamedIndex(names, name, ns, defaultValue); }
    internal new int Read(NamedIndexList names, string name, string ns, int defaultValue) { return ReadNamedIndex(names, name, ns, defaultValue); }
    internal new void dck(NamedIndexList names, string name, string ns, int value, int defaultValue) { WriteNamedIndex(names, name, ns, value, defaultValue); }
    internal new void ᜀ(NamedIndexList names, string name, string ns, int value, int defaultValue) { WriteNamedIndex(names, name, ns, value, defaultValue); }
    internal new void WriteEnum(NamedIndexList names, string name, string ns, int value, int defaultValue) { WriteNamedIndex(names, name, ns, value, defaultValue); }
    internal new void ᜁ(NamedIndexList names, string name, string ns, int value) { WriteRaw(name, ns, names.NameAt(value)); }
    internal new void dcl(NamedIndexList names, string name, string ns, int value) { WriteRaw(name, ns, names.NameAt(value)); }
    internal new void WriteEnum(NamedIndexList names, string name, string ns, int value) { WriteRaw(name, ns, names.NameAt(value)); }
    internal new void Write(NamedIndexList names, string name, string ns, int value) { WriteRaw(name, ns, names.NameAt(value)); }
}
