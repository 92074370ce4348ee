// ElementBase: a second base of the elements read straight from an XmlReader and written to an XmlWriter (like
// XmlElementBase2), whose subclasses may also read their values from an XmlElementNode and write them back to one.
// Written from its subclasses. The steps that prepare an element before it reads (defaults, handlers, child
// objects) are called under every name the subclasses give them, in the order below; a name a subclass does not
// override does nothing. Reading and writing hand on from name to name until the one the subclass overrides.
using System.Xml;

internal abstract class ElementBase
{
    private static readonly string[] ReadNames = { "ReadXml", "ReadElement", "ReadContent", "ReadElements" };

    // The name by which the subclasses' attribute readers match the attribute the reader stands on: its local name when
    // it has no namespace, else its qualified name; null for a namespace declaration, which they skip.
    protected string __nc2356069e9d1e79ca9243781(XmlReader reader)
    {
        if (reader.NamespaceURI == "http://www.w3.org/2000/xmlns/")
        {
            return null;
        }
        return reader.NamespaceURI.Length == 0 ? reader.LocalName : reader.Name;
    }

    protected ElementBase()
    {
        ResetDefaults();
        ResetValues();
        ResetRange();
        ResetOffsets();
        ResetState();
        OnReset();
        ResetChildren();
        InitializeHandlers();
        WireCallbacks();
        InitializeCallbacks();
        WireEventHandlers();
        ClearState();
        InitializeState();
        CreateChildren();
        InitializeChild();
        PrepareState();
    }

    protected ElementBase(XmlReader reader)
        : this()
    {
        foreach (string name in ReadNames)
        {
            System.Reflection.MethodInfo method = GetType().GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new[] { typeof(XmlReader) }, null);
            if (method != null && method.DeclaringType != typeof(ElementBase))
            {
                Read(name, reader);
                return;
            }
        }
        reader.Skip();
    }

    private void Read(string name, XmlReader reader)
    {
        switch (name)
        {
            case "ReadXml": ReadXml(reader); return;
            case "ReadElement": ReadElement(reader); return;
            case "ReadContent": ReadContent(reader); return;
            case "ReadElements": ReadElements(reader); return;
        }
    }

    protected virtual void ResetDefaults() { }
    protected virtual void ResetValues() { }
    protected virtual void ResetRange() { }
    protected virtual void ResetOffsets() { }
    protected virtual void ResetState() { }
    protected virtual void OnReset() { }
    protected virtual void ResetChildren() { }
    protected virtual void InitializeHandlers() { }
    protected virtual void WireCallbacks() { }
    protected virtual void InitializeCallbacks() { }
    protected virtual void WireEventHandlers() { }
    protected virtual void ClearState() { }
    protected virtual void InitializeState() { }
    protected virtual void CreateChildren() { }
    protected virtual void InitializeChild() { }
    protected virtual void PrepareState() { }

    protected virtual void ReadXml(XmlReader reader) { }
    protected virtual void ReadElement(XmlReader reader) { }
    protected virtual void ReadContent(XmlReader reader) { }
    protected virtual void ReadElements(XmlReader reader) { }

    public virtual void WriteXml(string prefix, XmlWriter writer, string localName) { WriteElement(prefix, writer, localName); }
    public virtual void WriteElement(string prefix, XmlWriter writer, string localName) { WriteContent(prefix, writer, localName); }
    public virtual void WriteContent(string prefix, XmlWriter writer, string localName) { WriteElements(prefix, writer, localName); }
    public virtual void WriteElements(string prefix, XmlWriter writer, string localName) {  }

    internal virtual void Load(XmlElementNode element) { Parse(element); }
    internal virtual void Parse(XmlElementNode element) { Rebuild(element); }
    internal virtual void Rebuild(XmlElementNode element) { LoadAttributes(element); }
    internal virtual void LoadAttributes(XmlElementNode element) { ReadAttributes(element); }
    internal virtual void ReadAttributes(XmlElementNode element) {  }

    internal virtual void Save(XmlElementNode element) { Emit(element); }
    internal virtual void Emit(XmlElementNode element) { Render(element); }
    internal virtual void Render(XmlElementNode element) { SaveChildren(element); }
    internal virtual void SaveChildren(XmlElementNode element) { WriteAttributes(element); }
    internal virtual void WriteAttributes(XmlElementNode element) {  }
}
