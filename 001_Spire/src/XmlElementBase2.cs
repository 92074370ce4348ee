// XmlElementBase2: the base of the elements that are read straight from an XmlReader and written to an XmlWriter.
// Written from its subclasses. Each subclass overrides three steps that prepare it before it reads: setting its
// values to their defaults, making its child handlers, and making its child objects. It also overrides reading its
// element and writing it. The subclasses give these steps many names. This base calls every name of a step, in the
// order given below, before reading; a name that a subclass does not override does nothing. An element whose class
// reads nothing is skipped. ElementReaderBase and ef are this class under other names (src/GlobalUsings.cs).
using System.Xml;

internal abstract class XmlElementBase2
{
    private static readonly string[] ReadNames = { "ReadXml", "ReadElement", "ReadXmlContent", "ReadContent", "ReadFromXml", "ReadElements", "ReadElementContent", "ReadListContent", "ReadXmlCore", "ReadFrom", "ᜀ" };

    protected XmlElementBase2()
    {
        DefaultSteps();
        MakeHandlers();
        MakeChildren();
    }

    protected XmlElementBase2(XmlReader reader)
        : this()
    {
        foreach (string name in ReadNames)
        {
            System.Reflection.MethodInfo method = GetType().GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new[] { typeof(XmlReader) }, null);
            if (method != null && method.DeclaringType != typeof(XmlElementBase2))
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
            case "ReadXmlContent": ReadXmlContent(reader); return;
            case "ReadContent": ReadContent(reader); return;
            case "ReadFromXml": ReadFromXml(reader); return;
            case "ReadElements": ReadElements(reader); return;
            case "ReadElementContent": ReadElementContent(reader); return;
            case "ReadListContent": ReadListContent(reader); return;
            case "ReadXmlCore": ReadXmlCore(reader); return;
            case "ReadFrom": ReadFrom(reader); return;
            case "ᜀ": ᜀ(reader); return;
        }
    }

    private void DefaultSteps()
    {
        SetDefaults();
        ResetValue();
        ResetDimensions();
        ResetChildren();
        ResetAttributes();
        ApplyDefaults();
        ClearValue();
        CreateCollections();
        CreateItems();
        InitializeDefaults();
        InitializeEmpty();
        OnReset();
        Reset();
        ResetCornerDirection();
        ResetDefaults();
        ResetFields();
        ResetFlags();
        ResetFormat();
        ResetItems();
        ResetList();
        ResetState();
        ResetText();
        ResetToDefaults();
        ResetValues();
        ClearChildren();
        ᜂ();
    }

    private void MakeHandlers()
    {
        BindCallbacks();
        BindHandlers();
        CreateHandler();
        CreateHandlers();
        Initialize();
        InitializeDelegates();
        InitializeFactory();
        InitializeHandler();
        InitializeHandlers();
        InitializeListHandlers();
        InitializeState();
        OnLoading();
        OnReadStarting();
        Prepare();
        PrepareState();
        RegisterHandler();
        RegisterHandlers();
        WireHandlers();
        RegisterDelegates();
        ConnectHandlers();
        Init();
        EnsureInitialized();
        OnInitialize();
        ᜀ();
    }

    private void MakeChildren()
    {
        Cleanup();
        ClearState();
        Complete();
        CreateChildren();
        CreateDefaults();
        CreateNodes();
        Finish();
        OnFinish();
        FinishLoad();
        FinishState();
        InitializeChildren();
        OnListReset();
        OnLoaded();
        OnReadCompleted();
        PrepareDefaults();
        ReleaseState();
        InitializeChild();
        CreateChild();
        CreateOuterFormat();
        CreateChildFormat();
        OnAfterLoad();
        ValidateState();
        ᜁ();
    }

    protected virtual void SetDefaults() { }
    protected virtual void ResetValue() { }
    protected virtual void ResetDimensions() { }
    protected virtual void ResetChildren() { }
    protected virtual void ResetAttributes() { }
    protected virtual void ApplyDefaults() { }
    protected virtual void ConnectHandlers() { }
    protected virtual void Init() { }
    protected virtual void EnsureInitialized() { }
    protected virtual void InitializeChild() { }
    protected virtual void CreateChild() { }
    protected virtual void CreateOuterFormat() { }
    protected virtual void CreateChildFormat() { }
    protected virtual void OnAfterLoad() { }
    protected virtual void ValidateState() { }
    protected virtual void ClearValue() { }
    protected virtual void CreateCollections() { }
    protected virtual void CreateItems() { }
    protected virtual void InitializeDefaults() { }
    protected virtual void InitializeEmpty() { }
    protected virtual void OnReset() { }
    protected virtual void Reset() { }
    protected virtual void ResetCornerDirection() { }
    protected virtual void ResetDefaults() { }
    protected virtual void ResetFields() { }
    protected virtual void ResetFlags() { }
    protected virtual void ResetFormat() { }
    protected virtual void ResetItems() { }
    protected virtual void ResetList() { }
    protected virtual void ResetState() { }
    protected virtual void ResetText() { }
    protected virtual void ResetToDefaults() { }
    protected virtual void ResetValues() { }
    protected virtual void ClearChildren() { }
    protected virtual void BindCallbacks() { }
    protected virtual void BindHandlers() { }
    protected virtual void CreateHandler() { }
    protected virtual void CreateHandlers() { }
    protected virtual void Initialize() { }
    protected virtual void OnInitialize() { }
    protected virtual void InitializeDelegates() { }
    protected virtual void InitializeFactory() { }
    protected virtual void InitializeHandler() { }
    protected virtual void InitializeHandlers() { }
    protected virtual void InitializeListHandlers() { }
    protected virtual void InitializeState() { }
    protected virtual void OnLoading() { }
    protected virtual void OnReadStarting() { }
    protected virtual void Prepare() { }
    protected virtual void PrepareState() { }
    protected virtual void RegisterHandler() { }
    protected virtual void RegisterHandlers() { }
    protected virtual void WireHandlers() { }
    protected virtual void RegisterDelegates() { }
    protected virtual void Cleanup() { }
    protected virtual void ClearState() { }
    protected virtual void Complete() { }
    protected virtual void CreateChildren() { }
    protected virtual void CreateDefaults() { }
    protected virtual void CreateNodes() { }
    protected virtual void Finish() { }
    protected virtual void OnFinish() { }
    protected virtual void FinishLoad() { }
    protected virtual void FinishState() { }
    protected virtual void InitializeChildren() { }
    protected virtual void OnListReset() { }
    protected virtual void OnLoaded() { }
    protected virtual void OnReadCompleted() { }
    protected virtual void PrepareDefaults() { }
    protected virtual void ReleaseState() { }
    // The three steps under the hashed names of the readers that ef names (TypedEntryElement, sprᷝ, sprᮢ, ...):
    // defaults, handlers, children.
    protected virtual void ᜂ() { }
    protected virtual void ᜀ() { }
    protected virtual void ᜁ() { }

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

    // The same step under the name other readers call it by (TabStop, TextBodyProperties, XmlPropertySerializer, ...).
    protected string GetAttributeName(XmlReader reader)
    {
        return __nc2356069e9d1e79ca9243781(reader);
    }

    protected string GetLocalName(XmlReader reader) { return __nc2356069e9d1e79ca9243781(reader); }
    protected string ᜂ(XmlReader reader) { return __nc2356069e9d1e79ca9243781(reader); }
    protected string GetAttributeLocalName(XmlReader reader) { return __nc2356069e9d1e79ca9243781(reader); }

    protected virtual void ReadXml(XmlReader reader) { }
    protected virtual void ReadElement(XmlReader reader) { }
    protected virtual void ReadXmlContent(XmlReader reader) { }
    protected virtual void ReadContent(XmlReader reader) { }
    protected virtual void ReadFromXml(XmlReader reader) { }
    protected virtual void ReadElements(XmlReader reader) { }
    protected virtual void ReadElementContent(XmlReader reader) { }
    protected virtual void ReadListContent(XmlReader reader) { }
    protected virtual void ReadXmlCore(XmlReader reader) { }
    protected virtual void ReadFrom(XmlReader reader) { }
    protected virtual void ᜀ(XmlReader reader) { }

    // The write step under the hashed name that the ef readers override and their owners call; it starts the chain below.
    public virtual void ᜀ(string prefix, XmlWriter writer, string localName) { WriteXml(prefix, writer, localName); }

    // Writes a child element that holds only text (a line, a run's text, an id in braces). A null value writes the
    // element, empty, only when it is required.
    protected void ᜀ(string prefix, XmlWriter writer, string localName, string value, bool required)
    {
        if (value == null && !required)
        {
            return;
        }
        writer.WriteStartElement(prefix, localName, null);
        if (value != null)
        {
            writer.WriteString(value);
        }
        writer.WriteEndElement();
    }

    public virtual void WriteXml(string prefix, XmlWriter writer, string localName) { WriteElement(prefix, writer, localName); }
    public virtual void WriteElement(string prefix, XmlWriter writer, string localName) { WriteContent(prefix, writer, localName); }
    public virtual void WriteContent(string prefix, XmlWriter writer, string localName) { WriteElements(prefix, writer, localName); }
    public virtual void WriteElements(string prefix, XmlWriter writer, string localName) { WriteXmlContent(prefix, writer, localName); }
    public virtual void WriteXmlContent(string prefix, XmlWriter writer, string localName) { WriteListContent(prefix, writer, localName); }
    public virtual void WriteListContent(string prefix, XmlWriter writer, string localName) { WriteXmlCore(prefix, writer, localName); }
    public virtual void WriteXmlCore(string prefix, XmlWriter writer, string localName) { WriteStrippedContent(prefix, writer, localName); }
    public virtual void WriteStrippedContent(string prefix, XmlWriter writer, string localName) {  }
}
