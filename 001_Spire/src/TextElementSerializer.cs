/// <summary>
/// Reads and writes one XML element that holds an optional ShapeElement2 child and a text value.
/// ReadXml walks the child nodes until the element's own end tag, building the child from the
/// reader, gathering the text of a matching element and skipping everything else. WriteXml writes
/// the child if it is present, then always passes the text to the inherited ᜀ. InitializeHandlers
/// exposes create and set delegates for the child, while the text is reached through GetText and
/// SetText.
/// </summary>
internal class TextElementSerializer : XmlElementBase2 {
    private ShapeElement2 child;
    private string text;
    private ShapeElement2.ChildFactory childFactory;
    private ShapeElement2.ChildAction childAction;

    protected override void ReadXml(System.Xml.XmlReader reader) {
        int key = 19;
        // The node-walking loop matches the one in sprῦ: it stops at the end tag with this name,
        // and the skipped flag avoids an extra Read after reader.Skip.
        string elementName = reader.LocalName;
        ReadAttributes(reader);
        if (reader.IsEmptyElement) {
            return;
        }

        bool skipped = false;
        while (true) {
            if (!skipped || reader.EOF) {
                if (!reader.Read()) {
                    return;
                }
            }

            if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.LocalName == elementName) {
                return;
            }

            skipped = false;
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                continue;
            }

            string name = reader.LocalName;
            if (name == Spire.Presentation.Collections.TextLineFormatCollection.b("", key)) {
                // A repeated child element replaces the earlier child.
                child = new ShapeElement2(reader);
            } else if (name == Spire.Presentation.Collections.TextLineFormatCollection.b("", key)) {
                // ReadString stops at the first node that is not text. The loop then keeps reading
                // and appending until it reaches an end tag, joining text that other nodes split
                // apart.
                text = reader.ReadString();
                // The append loop runs only for a non-empty element.
                if (!reader.IsEmptyElement) {
                    while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
                        reader.Read();
                        text += reader.ReadString();
                    }
                }
            } else {
                // Any other element is skipped with its subtree and is not written back.
                reader.Skip();
                skipped = true;
            }
        }
    }

    private void ReadAttributes(System.Xml.XmlReader reader) {
    }

    public TextElementSerializer(System.Xml.XmlReader reader) : base(reader) {
    }

    public TextElementSerializer() {
    }

    protected override void ClearState() {
    }

    protected override void InitializeHandlers() {
        childFactory = new ShapeElement2.ChildFactory(CreateChild);
        childAction = new ShapeElement2.ChildAction(SetChild);
    }

    protected override void FinishLoad() {
    }

    public override void WriteXml(string localName, System.Xml.XmlWriter writer, string ns) {
        int key = 12;
        writer.WriteStartElement(localName, ns, null);
        if (child != null) {
            child.ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), writer, Spire.Presentation.Collections.TextLineFormatCollection.b("", key));
        }

        // Unlike the child, the text goes to the inherited ᜀ with no null check, along with a
        // false flag.
        ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), writer, Spire.Presentation.Collections.TextLineFormatCollection.b("", key), text, false);
        writer.WriteEndElement();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ShapeElement2.ChildFactory GetChildFactory() {
        return childFactory;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ShapeElement2.ChildAction GetChildAction() {
        return childAction;
    }

    /// <summary>
    /// Throws when a child already exists, so the factory makes at most one; SetChild can still
    /// replace it or set it to null.
    /// </summary>
    private ShapeElement2 CreateChild() {
        int key = 18;
        if (child != null) {
            throw new System.Exception(Spire.Presentation.Collections.TextLineFormatCollection.b("", key));
        }

        child = new ShapeElement2();
        return child;
    }

    private void SetChild(ShapeElement2 value) {
        child = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ShapeElement2 GetChild() {
        return child;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetText() {
        return text;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetText(string value) {
        text = value;
    }

    /// <summary>
    /// Delegate types for making or receiving a TextElementSerializer.
    /// </summary>
    public delegate TextElementSerializer ElementFactory();

    public delegate void ElementHandler(TextElementSerializer element);

    public delegate void ElementAction(TextElementSerializer element);
}
