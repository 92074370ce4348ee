/// <summary>
/// Holds the settings of one layout element. BuildNodes finds a named child element, keeps its
/// nested container element as it is, and reads twelve enum-valued entries into LayoutNode fields.
/// WriteNodes adds a new child in the same namespace, reattaches the container and writes the
/// twelve values back as integers. The static constructor sets ElementName and the shared Names map
/// that every ReadEnum and WriteEnum call receives. An instance's state is only these fields, so
/// BuildNodes fills them from parsed XML and a later WriteNodes call emits them under an output
/// parent.
/// </summary>
internal class LayoutNodeProperties {
    /// <summary>
    /// Stored as the found element node itself, not parsed into fields. WriteNodes appends this
    /// same object to the new element and skips it when it is null.
    /// </summary>
    internal XmlElementNode ContainerNode;
    internal LayoutNode Padding;
    internal LayoutNode Spacing;
    internal LayoutNode Margin;
    internal LayoutNode Indent;
    internal LayoutNode Offset;
    internal LayoutNode Width;
    internal LayoutNode Height;
    internal LayoutNode Depth;
    internal LayoutNode Radius;
    internal LayoutNode Angle;
    internal LayoutNode Weight;
    internal LayoutNode Opacity;
    /// <summary>
    /// Assigned once in the static constructor. It is not readonly, so any code in the assembly
    /// could reassign it and change the child name that both BuildNodes and WriteNodes use.
    /// </summary>
    internal static string ElementName;
    /// <summary>
    /// Shared by every instance and passed to each ReadEnum and WriteEnum call. It is built from
    /// twelve strings in the static constructor.
    /// </summary>
    internal static readonly StringIndexMap Names;
    /// <summary>
    /// The element passed in, and the child it locates, are dereferenced without checks. A call
    /// overwrites every field of this instance.
    /// </summary>
    internal void BuildNodes(XmlElementNode element) {
        int key = 17;
        // Rebinds element to the named child in the parent's namespace, so every read below looks
        // inside that child rather than inside the element passed in.
        element = element.FindChild(ElementName, element.NamespaceURI);
        // The container is searched for within that child, using the child's namespace.
        ContainerNode = element.FindChild(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("ص؛׽Ҿ", key), element.NamespaceURI);
        // Each field is read with ReadEnum against Names, using a decoded name, an empty string
        // and 0, and the int result is cast to LayoutNode.
        Padding = (LayoutNode)element.ReadEnum(Names, Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("س٤؜׮ԕڍ༯ᄶﾱ", key), "", 0);
        Spacing = (LayoutNode)element.ReadEnum(Names, Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("پ٧", key), "", 0);
        Margin = (LayoutNode)element.ReadEnum(Names, Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("ؾ٣ؙ׭Ԑڌ༄ᄳﾜ", key), "", 0);
        Indent = (LayoutNode)element.ReadEnum(Names, Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("س٤؞קԑڌ༊ᄰ﾿", key), "", 0);
        Offset = (LayoutNode)element.ReadEnum(Names, Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("س٤؛ײԛڡ༩ᄿ﾿ﾒ", key), "", 0);
        Width = (LayoutNode)element.ReadEnum(Names, Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("ؼ٭ؚ", key), "", 0);
        Height = (LayoutNode)element.ReadEnum(Names, Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("ؾ٣؝ײԐڸ༰ᄬ", key), "", 0);
        Depth = (LayoutNode)element.ReadEnum(Names, Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("س٤؊װԇڱ༩ᄴ", key), "", 0);
        Radius = (LayoutNode)element.ReadEnum(Names, Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("س٤؜׭Ԕڌ", key), "", 0);
        Angle = (LayoutNode)element.ReadEnum(Names, Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("ض١ؖ׭Ԓڻࠫᄻﾼ", key), "", 0);
        Weight = (LayoutNode)element.ReadEnum(Names, Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("ؾ٣؞ײԐڙ࠽ᅻ", key), "", 0);
        Opacity = (LayoutNode)element.ReadEnum(Names, Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("س٤؛ײԐڌ", key), "", 0);
    }
    /// <summary>
    /// Output goes to a new child of the element passed in, not to that element itself.
    /// </summary>
    internal void WriteNodes(XmlElementNode element) {
        int key = 15;
        // AddChild creates the child in the parent's namespace, and every write below targets that
        // child.
        element = element.AddChild(ElementName, element.NamespaceURI);
        // A null container, for example on an instance whose BuildNodes never ran, is left out of
        // the output.
        if (ContainerNode != null) {
            element.AppendChild(ContainerNode);
        }
        // The twelve values are written in the same field order that BuildNodes reads them, each
        // cast to int for WriteEnum.
        element.WriteEnum(Names, Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("س٤؜׮ԕڍ༯ᄶﾱ", key), "", (int)Padding);
        element.WriteEnum(Names, Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("پ٧", key), "", (int)Spacing);
        element.WriteEnum(Names, Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("ؾ٣ؙ׭Ԑڌ༄ᄳﾜ", key), "", (int)Margin);
        element.WriteEnum(Names, Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("س٤؞קԑڌ༊ᄰ﾿", key), "", (int)Indent);
        element.WriteEnum(Names, Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("س٤؛ײԛڡ༩ᄿ﾿ﾒ", key), "", (int)Offset);
        element.WriteEnum(Names, Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("ؼ٭ؚ", key), "", (int)Width);
        element.WriteEnum(Names, Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("ؾ٣؝ײԐڸ༰ᄬ", key), "", (int)Height);
        element.WriteEnum(Names, Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("س٤؊װԇڱ༩ᄴ", key), "", (int)Depth);
        element.WriteEnum(Names, Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("س٤؜׭Ԕڌ", key), "", (int)Radius);
        element.WriteEnum(Names, Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("ض١ؖ׭Ԓڻࠫᄻﾼ", key), "", (int)Angle);
        element.WriteEnum(Names, Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("ؾ٣؞ײԐڙ࠽ᅻ", key), "", (int)Weight);
        element.WriteEnum(Names, Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("س٤؛ײԐڌ", key), "", (int)Opacity);
    }
    public LayoutNodeProperties() {
    }
    static LayoutNodeProperties() {
        // Runs once, before the type is first used, so ElementName and Names are set before any
        // instance method can run.
        int key = 13;
        ElementName = Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("ص؞׭Ԑڌ", key);
        // Twelve entries, matching the number of LayoutNode fields, whose literals appear in the
        // same order as the field reads and writes.
        Names = new StringIndexMap(new string[] {
            Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("س٤؜׮ԕڍ༯ᄶﾱ", key),
            Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("پ٧", key),
            Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("ؾ٣ؙ׭Ԑڌ༄ᄳﾜ", key),
            Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("س٤؞קԑڌ༊ᄰ﾿", key),
            Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("س٤؛ײԛڡ༩ᄿ﾿ﾒ", key),
            Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("ؼ٭ؚ", key),
            Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("ؾ٣؝ײԐڸ༰ᄬ", key),
            Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("س٤؊װԇڱ༩ᄴ", key),
            Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("س٤؜׭Ԕڌ", key),
            Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("ض١ؖ׭Ԓڻࠫᄻﾼ", key),
            Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("ؾ٣؞ײԐڙ࠽ᅻ", key),
            Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("س٤؛ײԐڌ", key)
        });
    }
}
