// ElementNode: the XML element class of the presentation's parts (an XmlElement that its document's
// ElementConstructorRegistry creates). Written from its callers: finding, adding and listing child elements,
// and reading and writing typed attributes that are left out when they hold their default value. The code
// calls the same few operations under many names; each name below hands on to one of the helpers at the end.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

internal partial class ElementNode : XmlElement
{
    public ElementNode(string prefix, string localName, string namespaceUri, XmlDocument document)
        : base(prefix, localName, namespaceUri, document)
    {
    }

    /// <summary>An element read from the reader's current element, with its attributes and content.</summary>
    public ElementNode(XmlReader reader)
        : this(reader, new XmlDocument())
    {
    }

    private ElementNode(XmlReader reader, XmlDocument document)
        : base(reader.Prefix, reader.LocalName, reader.NamespaceURI, document)
    {
        XmlElement read = (XmlElement)document.ReadNode(reader);
        foreach (XmlAttribute attribute in read.Attributes)
        {
            SetAttributeNode((XmlAttribute)attribute.CloneNode(true));
        }
        while (read.HasChildNodes)
        {
            AppendChild(read.FirstChild);
        }
    }

    internal string GetAttribute(string name, string ns, string defaultValue)
    {
        return ReadValue(name, ns, defaultValue);
    }

    internal virtual void Initialize() { }
    internal virtual void Setup() { }
    internal virtual void Bind() { }
    internal virtual void Build() { }
    internal virtual void ApplyFormatting() { }
    internal virtual void ResetFormatting() { }
    internal virtual void InitializeWrappers() { }
    internal virtual void RemoveMatchingChildren() { }
    internal virtual void __nef2d127de37b942baad06145() { }
    internal virtual void __nd4735e3a265e16eee03f5971() { }

    internal void SetAttribute(string name, string ns, string value, string defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal void SetAttribute(string name, string ns, bool value, bool defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal void SetAttribute(string name, string ns, int value, int defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal void SetAttribute(string name, string ns, int value) { WriteRaw(name, ns, FormatValue(value)); }
    internal void SetAttribute(string name, string ns, bool value) { WriteRaw(name, ns, FormatValue(value)); }

    internal ElementNode bbg(string name, string ns) { return FindElement(name, ns); }
    internal ElementNode dcg(string name, string ns) { return FindElement(name, ns); }
    internal ElementNode bbk(string name, string ns) { return FindElement(name, ns); }
    internal ElementNode FindChild(string name, string ns) { return FindElement(name, ns); }
    internal ElementNode GetChild(string name, string ns) { return FindElement(name, ns); }
    internal ElementNode GetChildElement(string name, string ns) { return FindElement(name, ns); }
    internal ElementNode Read(string name, string ns) { return FindElement(name, ns); }
    internal ElementNode search(string name, string ns) { return FindElement(name, ns); }
    internal ElementNode SelectChild(string name, string ns) { return FindElement(name, ns); }
    internal ElementNode SelectSingleNode(string name, string ns) { return FindElement(name, ns); }
    internal ElementNode SelectElement(string name, string ns) { return FindElement(name, ns); }
    internal ElementNode FindNode(string name, string ns) { return FindElement(name, ns); }
    internal ElementNode ReadChild(string name, string ns) { return FindElement(name, ns); }
    internal ElementNode GetReader(string name, string ns) { return FindElement(name, ns); }
    internal ElementNode GetNodeByQuery(string name, string ns) { return FindElement(name, ns); }
    internal ElementNode GetFirstInnerTag(string name, string ns) { return FindElement(name, ns); }
    internal ElementNode dch(string name, string ns) { return AddElementNode(name, ns); }
    internal ElementNode __n7902699be42c8a8e46fbbb45(string name, string ns) { return AddElementNode(name, ns); }
    internal ElementNode __nef2d127de37b942baad06145(string name, string ns) { return AddElementNode(name, ns); }
    internal ElementNode AddChild(string name, string ns) { return AddElementNode(name, ns); }
    internal ElementNode append(string name, string ns) { return AddElementNode(name, ns); }
    internal ElementNode AppendChild(string name, string ns) { return AddElementNode(name, ns); }
    internal ElementNode AppendChildElement(string name, string ns) { return AddElementNode(name, ns); }
    internal ElementNode AppendElement(string name, string ns) { return AddElementNode(name, ns); }
    internal ElementNode AppendNode(string name, string ns) { return AddElementNode(name, ns); }
    internal ElementNode AddElement(string name, string ns) { return AddElementNode(name, ns); }
    internal ElementNode CreateChild(string name, string ns) { return AddElementNode(name, ns); }
    internal ElementNode CreateChildTag(string name, string ns) { return AddElementNode(name, ns); }
    internal ElementNode Write(string name, string ns) { return AddElementNode(name, ns); }
    internal ElementNode GetWriter(string name, string ns) { return AddElementNode(name, ns); }
    internal ElementNode GetOrCreateChild(string name, string ns) { return FindElement(name, ns) ?? AddElementNode(name, ns); }
    internal ElementNode EnsureChild(string name, string ns) { return FindElement(name, ns) ?? AddElementNode(name, ns); }
    internal ElementNode GetOrCreateChildTag(string name, string ns) { return FindElement(name, ns) ?? AddElementNode(name, ns); }
    internal ElementNode[] dck(string name, string ns) { return FindElements(name, ns); }
    internal ElementNode[] bbj(string name, string ns) { return FindElements(name, ns); }
    internal ElementNode[] FindChildren(string name, string ns) { return FindElements(name, ns); }
    internal ElementNode[] GetChildElements(string name, string ns) { return FindElements(name, ns); }
    internal ElementNode[] GetChildNodes(string name, string ns) { return FindElements(name, ns); }
    internal ElementNode[] GetChildren(string name, string ns) { return FindElements(name, ns); }
    internal ElementNode[] GetInnerTags(string name, string ns) { return FindElements(name, ns); }
    internal ElementNode[] searchAll(string name, string ns) { return FindElements(name, ns); }
    internal ElementNode[] SelectChildren(string name, string ns) { return FindElements(name, ns); }
    internal ElementNode[] SelectElements(string name, string ns) { return FindElements(name, ns); }
    internal ElementNode[] SelectNodes(string name, string ns) { return FindElements(name, ns); }
    internal ElementNode[] SelectNodesNS(string name, string ns) { return FindElements(name, ns); }
    internal ElementNode __nd4735e3a265e16eee03f5971(string[] names, string ns) { return FindFirstOf(names, ns); }
    internal ElementNode FindChild(string[] names, string ns) { return FindFirstOf(names, ns); }
    internal ElementNode FindOtherChild(string[] names, string ns) { return FindFirstOf(names, ns); }
    internal ElementNode[] bbi(string[] names, string ns) { return FindAllOf(names, ns); }
    internal ElementNode[] FindNode(string[] names, string ns) { return FindAllOf(names, ns); }
    internal ElementNode[] GetChildren(string[] names, string ns) { return FindAllOf(names, ns); }
    internal void bbg(string name, string ns, bool value) { WriteRaw(name, ns, FormatValue(value)); }
    internal void bbg(string name, string ns, bool value, bool defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal void bbg(string name, string ns, int value) { WriteRaw(name, ns, FormatValue(value)); }
    internal void bbg(string name, string ns, int value, int defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal long bbg(string name, string ns, long defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void bbg(string name, string ns, long value, long defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal float bbg(string name, string ns, float defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void bbg(string name, string ns, float value, float defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal double bbg(string name, string ns, double defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void bbg(string name, string ns, double value, double defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal string bbg(string name, string ns, string defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void bbg(string name, string ns, string value, string defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal Guid bbg(string name, string ns, Guid defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void bbg(string name, string ns, Guid value, Guid defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal bool dcg(string name, string ns, bool defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void dcg(string name, string ns, bool value, bool defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal int dcg(string name, string ns, int defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void dcg(string name, string ns, int value, int defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal long dcg(string name, string ns, long defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void dcg(string name, string ns, long value, long defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal float dcg(string name, string ns, float defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void dcg(string name, string ns, float value, float defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal double dcg(string name, string ns, double defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void dcg(string name, string ns, double value, double defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal string dcg(string name, string ns, string defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void dcg(string name, string ns, string value, string defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal Guid dcg(string name, string ns, Guid defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void dcg(string name, string ns, Guid value, Guid defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal bool dch(string name, string ns, bool defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void dch(string name, string ns, bool value, bool defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal void dch(string name, string ns, int value) { WriteRaw(name, ns, FormatValue(value)); }
    internal void dch(string name, string ns, int value, int defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal long dch(string name, string ns, long defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void dch(string name, string ns, long value, long defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal float dch(string name, string ns, float defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void dch(string name, string ns, float value, float defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal double dch(string name, string ns, double defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void dch(string name, string ns, double value, double defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal void dch(string name, string ns, string value) { WriteRaw(name, ns, FormatValue(value)); }
    internal void dch(string name, string ns, string value, string defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal Guid dch(string name, string ns, Guid defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void dch(string name, string ns, Guid value, Guid defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal bool bbi(string name, string ns, bool defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void bbi(string name, string ns, bool value, bool defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal int bbi(string name, string ns, int defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void bbi(string name, string ns, int value, int defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal void bbi(string name, string ns, long value) { WriteRaw(name, ns, FormatValue(value)); }
    internal void bbi(string name, string ns, long value, long defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal void bbi(string name, string ns, float value) { WriteRaw(name, ns, FormatValue(value)); }
    internal void SetAsSgl(string name, string ns, float value) { WriteRaw(name, ns, FormatValue(value)); }
    internal void bbi(string name, string ns, float value, float defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal double bbi(string name, string ns, double defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void bbi(string name, string ns, double value, double defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal void bbi(string name, string ns, string value) { WriteRaw(name, ns, FormatValue(value)); }
    internal void bbi(string name, string ns, string value, string defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal void bbi(string name, string ns, Guid value) { WriteRaw(name, ns, FormatValue(value)); }
    internal void bbi(string name, string ns, Guid value, Guid defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal bool bbj(string name, string ns, bool defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void bbj(string name, string ns, bool value, bool defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal int bbj(string name, string ns, int defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void bbj(string name, string ns, int value, int defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal long bbj(string name, string ns, long defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void bbj(string name, string ns, long value, long defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal float bbj(string name, string ns, float defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void bbj(string name, string ns, float value, float defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal double bbj(string name, string ns, double defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void bbj(string name, string ns, double value, double defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal string bbj(string name, string ns, string defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void bbj(string name, string ns, string value, string defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal Guid bbj(string name, string ns, Guid defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void bbj(string name, string ns, Guid value, Guid defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal bool bbk(string name, string ns, bool defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void bbk(string name, string ns, bool value, bool defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal int bbk(string name, string ns, int defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void bbk(string name, string ns, int value, int defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal long bbk(string name, string ns, long defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void bbk(string name, string ns, long value, long defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal float bbk(string name, string ns, float defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void bbk(string name, string ns, float value, float defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal double bbk(string name, string ns, double defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void bbk(string name, string ns, double value, double defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal string bbk(string name, string ns, string defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void bbk(string name, string ns, string value, string defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal Guid bbk(string name, string ns, Guid defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void bbk(string name, string ns, Guid value, Guid defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal bool __nd4735e3a265e16eee03f5971(string name, string ns, bool defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void __nd4735e3a265e16eee03f5971(string name, string ns, bool value, bool defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal int __nd4735e3a265e16eee03f5971(string name, string ns, int defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void __nd4735e3a265e16eee03f5971(string name, string ns, int value, int defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal long __nd4735e3a265e16eee03f5971(string name, string ns, long defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void __nd4735e3a265e16eee03f5971(string name, string ns, long value, long defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal void __nd4735e3a265e16eee03f5971(string name, string ns, float value) { WriteRaw(name, ns, FormatValue(value)); }
    internal void __nd4735e3a265e16eee03f5971(string name, string ns, float value, float defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal double __nd4735e3a265e16eee03f5971(string name, string ns, double defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void __nd4735e3a265e16eee03f5971(string name, string ns, double value, double defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal string __nd4735e3a265e16eee03f5971(string name, string ns, string defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void __nd4735e3a265e16eee03f5971(string name, string ns, string value, string defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal Guid __nd4735e3a265e16eee03f5971(string name, string ns, Guid defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void __nd4735e3a265e16eee03f5971(string name, string ns, Guid value, Guid defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal bool __n4b227777d4dd1fc61c6f884f(string name, string ns, bool defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void __n4b227777d4dd1fc61c6f884f(string name, string ns, bool value, bool defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal int __n4b227777d4dd1fc61c6f884f(string name, string ns, int defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void __n4b227777d4dd1fc61c6f884f(string name, string ns, int value, int defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal long __n4b227777d4dd1fc61c6f884f(string name, string ns, long defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void __n4b227777d4dd1fc61c6f884f(string name, string ns, long value, long defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal float __n4b227777d4dd1fc61c6f884f(string name, string ns, float defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void __n4b227777d4dd1fc61c6f884f(string name, string ns, float value, float defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal double __n4b227777d4dd1fc61c6f884f(string name, string ns, double defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void __n4b227777d4dd1fc61c6f884f(string name, string ns, double value, double defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal string __n4b227777d4dd1fc61c6f884f(string name, string ns, string defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void __n4b227777d4dd1fc61c6f884f(string name, string ns, string value, string defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal Guid __n4b227777d4dd1fc61c6f884f(string name, string ns, Guid defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void __n4b227777d4dd1fc61c6f884f(string name, string ns, Guid value, Guid defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal bool __n7902699be42c8a8e46fbbb45(string name, string ns, bool defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void __n7902699be42c8a8e46fbbb45(string name, string ns, bool value, bool defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal int __n7902699be42c8a8e46fbbb45(string name, string ns, int defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void __n7902699be42c8a8e46fbbb45(string name, string ns, int value, int defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal long __n7902699be42c8a8e46fbbb45(string name, string ns, long defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void __n7902699be42c8a8e46fbbb45(string name, string ns, long value, long defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal float __n7902699be42c8a8e46fbbb45(string name, string ns, float defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void __n7902699be42c8a8e46fbbb45(string name, string ns, float value, float defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal double __n7902699be42c8a8e46fbbb45(string name, string ns, double defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void __n7902699be42c8a8e46fbbb45(string name, string ns, double value, double defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal string __n7902699be42c8a8e46fbbb45(string name, string ns, string defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void __n7902699be42c8a8e46fbbb45(string name, string ns, string value, string defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal Guid __n7902699be42c8a8e46fbbb45(string name, string ns, Guid defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void __n7902699be42c8a8e46fbbb45(string name, string ns, Guid value, Guid defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal bool __nef2d127de37b942baad06145(string name, string ns, bool defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void __nef2d127de37b942baad06145(string name, string ns, bool value, bool defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal int __nef2d127de37b942baad06145(string name, string ns, int defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void __nef2d127de37b942baad06145(string name, string ns, int value, int defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal long __nef2d127de37b942baad06145(string name, string ns, long defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void __nef2d127de37b942baad06145(string name, string ns, long value, long defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal float __nef2d127de37b942baad06145(string name, string ns, float defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void __nef2d127de37b942baad06145(string name, string ns, float value, float defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal double __nef2d127de37b942baad06145(string name, string ns, double defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void __nef2d127de37b942baad06145(string name, string ns, double value, double defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal string __nef2d127de37b942baad06145(string name, string ns, string defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void __nef2d127de37b942baad06145(string name, string ns, string value, string defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal Guid __nef2d127de37b942baad06145(string name, string ns, Guid defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void __nef2d127de37b942baad06145(string name, string ns, Guid value, Guid defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal bool AttributeValue(string name, string ns, bool defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal int AttributeValue(string name, string ns, int defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal string AttributeValue(string name, string ns, string defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal bool GetAttributeOrDefault(string name, string ns, bool defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal int GetAttributeOrDefault(string name, string ns, int defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal long GetAttributeOrDefault(string name, string ns, long defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal string GetAttributeOrDefault(string name, string ns, string defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal bool GetBoolAttribute(string name, string ns, bool defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal bool Read(string name, string ns, bool defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal int Read(string name, string ns, int defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal bool ReadBool(string name, string ns, bool defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal bool ReadBoolAttribute(string name, string ns, bool defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void WriteBoolAttribute(string name, string ns, bool value, bool defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal double DoubleAttribute(string name, string ns, double defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal float GetAsSgl(string name, string ns, float defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal float GetAttr(string name, string ns, float defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal string GetAttr(string name, string ns, string defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal float ReadFloat(string name, string ns, float defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal float ReadFloatAttribute(string name, string ns, float defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal int GetAttributeInt32OrDefault(string name, string ns, int defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal int GetIntAttribute(string name, string ns, int defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal int GetIntegerAttribute(string name, string ns, int defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal bool ReadAttribute(string name, string ns, bool defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal int ReadAttribute(string name, string ns, int defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal string ReadAttribute(string name, string ns, string defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal int ReadInt(string name, string ns, int defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal int ReadIntAttribute(string name, string ns, int defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal long GetLongAttribute(string name, string ns, long defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal string Attribute(string name, string ns, string defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal int search(string name, string ns, int defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void Write(string name, string ns, bool value, bool defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal void Write(string name, string ns, int value, int defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal void Write(string name, string ns, string value, string defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal int bbg(NamedIndexList names, string name, string ns, int defaultValue) { return ReadNamedIndex(names, name, ns, defaultValue); }
    internal int dcg(NamedIndexList names, string name, string ns, int defaultValue) { return ReadNamedIndex(names, name, ns, defaultValue); }
    internal int GetAttrEnum(NamedIndexList names, string name, string ns, int defaultValue) { return ReadNamedIndex(names, name, ns, defaultValue); }
    internal int GetEnumAttribute(NamedIndexList names, string name, string ns, int defaultValue) { return ReadNamedIndex(names, name, ns, defaultValue); }
    internal void SetEnumAttribute(NamedIndexList names, string name, string ns, int value, int defaultValue) { WriteNamedIndex(names, name, ns, value, defaultValue); }
    internal int GetIndexAttribute(NamedIndexList names, string name, string ns, int defaultValue) { return ReadNamedIndex(names, name, ns, defaultValue); }
    internal int ReadEnumAttribute(NamedIndexList names, string name, string ns, int defaultValue) { return ReadNamedIndex(names, name, ns, defaultValue); }
    internal int ReadEnum(NamedIndexList names, string name, string ns, int defaultValue) { return ReadNamedIndex(names, name, ns, defaultValue); }
    internal int ReadIndex(NamedIndexList names, string name, string ns, int defaultValue) { return ReadNamedIndex(names, name, ns, defaultValue); }
    internal int ReadIndexAttribute(NamedIndexList names, string name, string ns, int defaultValue) { return ReadNamedIndex(names, name, ns, defaultValue); }
    internal void bbg(NamedIndexList names, string name, string ns, int value, int defaultValue) { WriteNamedIndex(names, name, ns, value, defaultValue); }
    internal void dcg(NamedIndexList names, string name, string ns, int value, int defaultValue) { WriteNamedIndex(names, name, ns, value, defaultValue); }
    internal void bbi(NamedIndexList names, string name, string ns, int value, int defaultValue) { WriteNamedIndex(names, name, ns, value, defaultValue); }
    internal void SetBoolAttribute(string name, string ns, bool value) { WriteRaw(name, ns, FormatValue(value)); }
    internal void SetBooleanAttribute(string name, string ns, bool value) { WriteRaw(name, ns, FormatValue(value)); }
    internal bool boolAttr(string name, string ns, bool defaultValue) { return ReadValue(name, ns, defaultValue); }
    internal void SetFloatAttribute(string name, string ns, float value, float defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal void SetDoubleAttribute(string name, string ns, double value) { WriteRaw(name, ns, FormatValue(value)); }
    internal void SetIntAttribute(string name, string ns, int value) { WriteRaw(name, ns, FormatValue(value)); }
    internal void SetIntegerAttribute(string name, string ns, int value) { WriteRaw(name, ns, FormatValue(value)); }
    internal void SetLongAttribute(string name, string ns, long value) { WriteRaw(name, ns, FormatValue(value)); }
    internal void WriteAttribute(string name, string ns, int value) { WriteRaw(name, ns, FormatValue(value)); }
    internal void WriteBool(string name, string ns, bool value) { WriteRaw(name, ns, FormatValue(value)); }
    internal void Write(string name, string ns, int value) { WriteRaw(name, ns, FormatValue(value)); }
    internal void append(string name, string ns, int value) { WriteRaw(name, ns, FormatValue(value)); }
    internal void WriteFloatAttribute(string name, string ns, float value) { WriteRaw(name, ns, FormatValue(value)); }
    internal void WriteInt(string name, string ns, int value) { WriteRaw(name, ns, FormatValue(value)); }
    internal void WriteIntAttribute(string name, string ns, int value) { WriteRaw(name, ns, FormatValue(value)); }
    internal void AppendAttribute(string name, string ns, string value) { WriteRaw(name, ns, FormatValue(value)); }
    internal void AppendAttribute(string name, string ns, int value) { WriteRaw(name, ns, FormatValue(value)); }
    internal void AppendAttribute(string name, string ns, long value) { WriteRaw(name, ns, FormatValue(value)); }
    internal void SetAttributeValue(string name, string ns, int value) { WriteRaw(name, ns, FormatValue(value)); }
    internal void WriteTag(string name, string ns, string value) { WriteRaw(name, ns, FormatValue(value)); }
    internal void dcj(string name, string ns, bool value) { WriteRaw(name, ns, FormatValue(value)); }
    internal void dcj(string name, string ns, string value) { WriteRaw(name, ns, FormatValue(value)); }
    internal void SetStringAttribute(string name, string ns, string value) { WriteRaw(name, ns, FormatValue(value)); }
    internal void SetBoolAttribute(string name, string ns, bool value, bool defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal void SetDoubleAttribute(string name, string ns, double value, double defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal void SetIntAttribute(string name, string ns, int value, int defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal void WriteAttribute(string name, string ns, bool value, bool defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal void WriteAttribute(string name, string ns, string value, string defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal void WriteBool(string name, string ns, bool value, bool defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal void WriteFloat(string name, string ns, float value, float defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal void WriteFloatAttribute(string name, string ns, float value, float defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal void WriteInt(string name, string ns, int value, int defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal void WriteNumber(string name, string ns, double value, double defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal void WriteNumber(string name, string ns, long value, long defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal void SetAttr(string name, string ns, float value, float defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal void SetAttr(string name, string ns, string value, string defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal void SetAttributeValue(string name, string ns, string value, string defaultValue) { WriteValue(name, ns, value, defaultValue); }
    internal void SetAttr(NamedIndexList names, string name, string ns, int value, int defaultValue) { WriteNamedIndex(names, name, ns, value, defaultValue); }
    internal void WriteEnumAttribute(NamedIndexList names, string name, string ns, int value, int defaultValue) { WriteNamedIndex(names, name, ns, value, defaultValue); }
    internal void WriteIndex(NamedIndexList names, string name, string ns, int value) { WriteRaw(name, ns, names.NameAt(value)); }
    internal void WriteIndexAttribute(NamedIndexList names, string name, string ns, int value) { WriteRaw(name, ns, names.NameAt(value)); }
    internal void bbi(NamedIndexList names, string name, string ns, int value) { WriteRaw(name, ns, names.NameAt(value)); }
    internal void WriteEnum(NamedIndexList names, string name, string ns, int value) { WriteRaw(name, ns, names.NameAt(value)); }
    internal void dch(NamedIndexList names, string name, string ns, int value) { WriteRaw(name, ns, names.NameAt(value)); }
    internal void RemoveChildren(string name, string ns) { foreach (ElementNode child in FindElements(name, ns)) RemoveChild(child); }
    internal void RemoveTags(string name, string ns) { foreach (ElementNode child in FindElements(name, ns)) RemoveChild(child); }
    internal void __nd4735e3a265e16eee03f5971(string name, string ns) { RemoveChildren(name, ns); }


    protected bool Matches(XmlNode node, string name, string ns)
    {
        return node is ElementNode && node.LocalName == name && (string.IsNullOrEmpty(ns) || node.NamespaceURI == ns);
    }

    protected ElementNode FindElement(string name, string ns)
    {
        for (XmlNode node = FirstChild; node != null; node = node.NextSibling)
        {
            if (Matches(node, name, ns)) return (ElementNode)node;
        }
        return null;
    }

    protected ElementNode[] FindElements(string name, string ns)
    {
        List<ElementNode> found = new List<ElementNode>();
        for (XmlNode node = FirstChild; node != null; node = node.NextSibling)
        {
            if (Matches(node, name, ns)) found.Add((ElementNode)node);
        }
        return found.ToArray();
    }

    protected ElementNode FindFirstOf(string[] names, string ns)
    {
        for (XmlNode node = FirstChild; node != null; node = node.NextSibling)
        {
            foreach (string name in names)
            {
                if (Matches(node, name, ns)) return (ElementNode)node;
            }
        }
        return null;
    }

    protected ElementNode[] FindAllOf(string[] names, string ns)
    {
        List<ElementNode> found = new List<ElementNode>();
        for (XmlNode node = FirstChild; node != null; node = node.NextSibling)
        {
            if (node is ElementNode && Array.IndexOf(names, node.LocalName) >= 0 && (string.IsNullOrEmpty(ns) || node.NamespaceURI == ns)) found.Add((ElementNode)node);
        }
        return found.ToArray();
    }

    protected ElementNode AddElementNode(string name, string ns)
    {
        string prefix = ns == NamespaceURI ? Prefix : GetPrefixOfNamespace(ns);
        ElementNode child = (ElementNode)OwnerDocument.CreateElement(prefix, name, ns);
        AppendChild(child);
        return child;
    }

    protected string RawValue(string name, string ns)
    {
        XmlAttribute attribute = GetAttributeNode(name, ns ?? "");
        return attribute == null ? null : attribute.Value;
    }

    protected void WriteRaw(string name, string ns, string text)
    {
        SetAttribute(name, ns ?? "", text);
    }

    protected static string FormatValue(object value)
    {
        if (value is bool) return (bool)value ? "1" : "0";
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    protected string ReadValue(string name, string ns, string defaultValue)
    {
        return RawValue(name, ns) ?? defaultValue;
    }

    protected bool ReadValue(string name, string ns, bool defaultValue)
    {
        string text = RawValue(name, ns);
        if (text == null) return defaultValue;
        return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase) || text == "on";
    }

    protected int ReadValue(string name, string ns, int defaultValue)
    {
        int value;
        return int.TryParse(RawValue(name, ns), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    protected long ReadValue(string name, string ns, long defaultValue)
    {
        long value;
        return long.TryParse(RawValue(name, ns), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    protected float ReadValue(string name, string ns, float defaultValue)
    {
        float value;
        return float.TryParse(RawValue(name, ns), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    protected double ReadValue(string name, string ns, double defaultValue)
    {
        double value;
        return double.TryParse(RawValue(name, ns), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    protected Guid ReadValue(string name, string ns, Guid defaultValue)
    {
        string text = RawValue(name, ns);
        Guid value;
        return text != null && Guid.TryParse(text, out value) ? value : defaultValue;
    }

    protected void WriteValue<T>(string name, string ns, T value, T defaultValue)
    {
        if (EqualityComparer<T>.Default.Equals(value, defaultValue))
        {
            RemoveAttribute(name, ns ?? "");
            return;
        }
        object boxed = value;
        WriteRaw(name, ns, boxed is Guid ? ((Guid)boxed).ToString("B").ToUpperInvariant() : FormatValue(boxed));
    }

    /// <summary>An attribute whose value is one of the list's names, read as that name's index.</summary>
    protected int ReadNamedIndex(NamedIndexList names, string name, string ns, int defaultValue)
    {
        string text = RawValue(name, ns);
        return text != null && names.HasName(text) ? names.IndexOf(text) : defaultValue;
    }

    protected void WriteNamedIndex(NamedIndexList names, string name, string ns, int value, int defaultValue)
    {
        if (value == defaultValue)
        {
            RemoveAttribute(name, ns ?? "");
            return;
        }
        WriteRaw(name, ns, names.NameAt(value));
    }
}
