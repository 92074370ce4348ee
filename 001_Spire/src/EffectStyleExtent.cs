/// <summary>
/// Reads and writes one XML element that holds up to four optional children: a FormatElement, two
/// BorderElement values and a ParagraphList2. ReadXml walks the element's child nodes until its own
/// end tag, builds each recognized child straight from the reader and skips any other element.
/// WriteXml writes a start tag, then each non-null child in a fixed order, then the end tag.
/// InitializeHandlers wraps private create and set methods in delegates, which the getters expose,
/// so outside code can fill the slots: each create method makes a child only once, while each
/// setter may replace it.
/// </summary>
internal class sprῦ : XmlElementBase2 {
    /// <summary>
    /// Child slots; each stays null until it is read from XML, made through its factory delegate or
    /// assigned through its setter, and WriteXml leaves out any that are still null.
    /// </summary>
    private FormatElement format;
    private BorderElement border;
    private BorderElement outline;
    private ParagraphList2 container;
    /// <summary>
    /// Delegate fields filled by InitializeHandlers; until that runs, the matching getters return
    /// null.
    /// </summary>
    private FormatElement.FormatFactory formatFactory;
    private FormatElement.FormatAction formatAction;
    private BorderElement.BorderFactory borderFactory;
    private BorderElement.BorderAction borderAction;
    private BorderElement.BorderFactory outlineFactory;
    private BorderElement.BorderAction outlineAction;
    private StyleBase3.StyleCreator containerFactory;
    private StyleBase3.StyleSetter containerAction;

    protected override void ReadXml(System.Xml.XmlReader reader) {
        int key = 0;
        // The local name is kept so the loop can stop at this element's own end tag.
        string elementName = reader.LocalName;
        ReadAttributes(reader);
        // An empty element has no children and no end tag, so reading further would consume nodes
        // that belong to the parent.
        if (reader.IsEmptyElement) {
            return;
        }

        // skipped means reader.Skip has already moved to the next node, which must then be
        // examined without another Read or it would be passed over.
        bool skipped = false;
        while (true) {
            // After a skip that reaches end of file, Read is still called; it returns false and
            // the method returns.
            if (!skipped || reader.EOF) {
                if (!reader.Read()) {
                    return;
                }
            }

            // Returns with the reader on the closing tag, leaving the caller to move past it.
            if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.LocalName == elementName) {
                return;
            }

            skipped = false;
            // Text, whitespace, comments and end tags of nested children are passed over.
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                continue;
            }

            string name = reader.LocalName;
            // Each recognized child is built by a constructor that takes the reader. The next pass
            // calls Read, so the loop relies on that constructor leaving the reader on the child's
            // last node. A repeated child name replaces the earlier value.
            if (name == Spire.Presentation.Collections.TextLineFormatCollection.b("", key)) {
                format = new FormatElement(reader);
            } else if (name == Spire.Presentation.Collections.TextLineFormatCollection.b("", key)) {
                border = new BorderElement(reader);
            } else if (name == Spire.Presentation.Collections.TextLineFormatCollection.b("", key)) {
                outline = new BorderElement(reader);
            } else if (name == Spire.Presentation.Collections.TextLineFormatCollection.b("", key)) {
                container = new ParagraphList2(reader);
            } else {
                // An unrecognized element is skipped together with its whole subtree, so it is
                // lost when the element is written back.
                reader.Skip();
                skipped = true;
            }
        }
    }

    private void ReadAttributes(System.Xml.XmlReader reader) {
    }

    public sprῦ(System.Xml.XmlReader reader) : base(reader) {
    }

    public sprῦ() {
    }

    protected override void ClearState() {
    }

    /// <summary>
    /// Binds each private create and set method to its delegate type, so callers can fill the slots
    /// while the fields stay private.
    /// </summary>
    protected override void InitializeHandlers() {
        formatFactory = new FormatElement.FormatFactory(CreateFormat);
        formatAction = new FormatElement.FormatAction(SetFormat);
        borderFactory = new BorderElement.BorderFactory(CreateBorder);
        borderAction = new BorderElement.BorderAction(SetBorder);
        outlineFactory = new BorderElement.BorderFactory(CreateOutline);
        outlineAction = new BorderElement.BorderAction(SetOutline);
        containerFactory = new StyleBase3.StyleCreator(CreateContainer);
        containerAction = new StyleBase3.StyleSetter(SetContainer);
    }

    protected override void FinishLoad() {
    }

    /// <summary>
    /// Children are always written in this order: format, border, outline, container, whatever
    /// order they were read in.
    /// </summary>
    public override void WriteXml(string localName, System.Xml.XmlWriter writer, string ns) {
        int key = 16;
        // A null prefix lets the writer choose or reuse a prefix for ns.
        writer.WriteStartElement(localName, ns, null);
        if (format != null) {
            format.ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), writer, Spire.Presentation.Collections.TextLineFormatCollection.b("", key));
        }

        if (border != null) {
            border.ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), writer, Spire.Presentation.Collections.TextLineFormatCollection.b("", key));
        }

        if (outline != null) {
            outline.ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), writer, Spire.Presentation.Collections.TextLineFormatCollection.b("", key));
        }

        if (container != null) {
            // The container is written through WriteContent rather than through ᜀ like the other
            // three children.
            container.WriteContent(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), writer, Spire.Presentation.Collections.TextLineFormatCollection.b("", key));
        }

        writer.WriteEndElement();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public FormatElement.FormatFactory GetFormatFactory() {
        return formatFactory;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public FormatElement.FormatAction GetFormatAction() {
        return formatAction;
    }

    /// <summary>
    /// Throws when a format already exists, so this factory makes at most one per instance;
    /// SetFormat has no such check and can replace the value or clear it with null.
    /// </summary>
    private FormatElement CreateFormat() {
        int key = 5;
        if (format != null) {
            throw new System.Exception(Spire.Presentation.Collections.TextLineFormatCollection.b("", key));
        }

        format = new FormatElement();
        return format;
    }

    private void SetFormat(FormatElement value) {
        format = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public BorderElement.BorderFactory GetBorderFactory() {
        return borderFactory;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public BorderElement.BorderAction GetBorderAction() {
        return borderAction;
    }

    /// <summary>
    /// Same once-only rule as CreateFormat, applied to the border slot.
    /// </summary>
    private BorderElement CreateBorder() {
        int key = 4;
        if (border != null) {
            throw new System.Exception(Spire.Presentation.Collections.TextLineFormatCollection.b("", key));
        }

        border = new BorderElement();
        return border;
    }

    private void SetBorder(BorderElement value) {
        border = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public BorderElement.BorderFactory GetOutlineFactory() {
        return outlineFactory;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public BorderElement.BorderAction GetOutlineAction() {
        return outlineAction;
    }

    /// <summary>
    /// Same once-only rule, for the outline slot, which holds its own BorderElement apart from the
    /// border.
    /// </summary>
    private BorderElement CreateOutline() {
        int key = 10;
        if (outline != null) {
            throw new System.Exception(Spire.Presentation.Collections.TextLineFormatCollection.b("", key));
        }

        outline = new BorderElement();
        return outline;
    }

    private void SetOutline(BorderElement value) {
        outline = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public StyleBase3.StyleCreator GetContainerFactory() {
        return containerFactory;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public StyleBase3.StyleSetter GetContainerAction() {
        return containerAction;
    }

    /// <summary>
    /// Same once-only rule; the new ParagraphList2 is returned typed as its StyleBase3 base to fit
    /// the StyleCreator delegate.
    /// </summary>
    private StyleBase3 CreateContainer() {
        int key = 8;
        if (container != null) {
            throw new System.Exception(Spire.Presentation.Collections.TextLineFormatCollection.b("", key));
        }

        container = new ParagraphList2();
        return container;
    }

    /// <summary>
    /// The cast throws InvalidCastException for a StyleBase3 of any other type, while null passes
    /// and clears the slot.
    /// </summary>
    private void SetContainer(StyleBase3 value) {
        container = (ParagraphList2)value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public FormatElement GetFormat() {
        return format;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public BorderElement GetBorder() {
        return border;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public BorderElement GetOutline() {
        return outline;
    }

    /// <summary>
    /// Returns the container typed as StyleBase3, matching the factory and setter delegates.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public StyleBase3 GetContainer() {
        return container;
    }

    /// <summary>
    /// Delegate types for making or receiving a sprῦ element.
    /// </summary>
    public delegate void ShapeAction(sprῦ element);

    public delegate sprῦ ShapeFactory();

    public delegate void ShapeCallback(sprῦ element);
}
