/// <summary>
/// Reads an element's optional children into per-child parser objects and raw nodes, then writes
/// them back under a newly created child element. ReadChildElements probes the given node for each
/// known child name in its own namespace. Only when a child is found is the matching parser created
/// and handed the parent node to read from, so an absent child leaves its field null.
/// WriteChildElements later creates a child of the target node and emits every non-null field into
/// it, in a fixed order that differs from the read order. The fields are the only state linking the
/// two calls, so a write reflects whatever the last read, or a direct assignment, left there.
/// </summary>
internal class ChildElementReader
{
    /// <summary>
    /// Each parser field stays null unless its child was found during ReadChildElements, and
    /// WriteChildElements relies on that null to skip it.
    /// </summary>
    internal GroupShapeParser ShapeListParser;
    internal TextBodyParser TextBodyParser;
    internal BackgroundParser BackgroundParser;
    internal ElementNode StyleNode;
    internal TableParser TableParser;
    internal FloatElement PlaceholderParser;
    internal ElementNode TransitionNode;
    internal IntegerAttributeCodec TimingParser;
    internal IntValueSerializer AnimationParser;
    internal ExtensionElement ExternalDataNode;
    internal EffectNodeSerializer ClientDataParser;
    internal ExtensionHandler ExtensionHandler;
    internal static string NamespaceUri;

    internal void ReadChildElements(ElementNode node)
    {
        int key = 7;

        // The probe result is only tested against null; the parser is then given the parent node
        // and does its own lookup.
        if (node.bbg(GroupShapeParser.tdm, node.NamespaceURI) != null)
        {
            ShapeListParser = new GroupShapeParser();
            ShapeListParser.tdn(node);
        }
        if (node.bbg(TextBodyParser.kpa, node.NamespaceURI) != null)
        {
            TextBodyParser = new TextBodyParser();
            TextBodyParser.kpb(node);
        }
        if (node.bbg(BackgroundParser.zry, node.NamespaceURI) != null)
        {
            BackgroundParser = new BackgroundParser();
            BackgroundParser.zrz(node);
        }
        // This child is stored as a raw node rather than parsed, so on write it is re-attached
        // unchanged through AppendChild.
        StyleNode = node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), node.NamespaceURI);
        if (node.bbg(TableParser.udk, node.NamespaceURI) != null)
        {
            TableParser = new TableParser();
            TableParser.udl(node);
        }
        if (node.bbg(FloatElement.FloatElementName, node.NamespaceURI) != null)
        {
            PlaceholderParser = new FloatElement();
            PlaceholderParser.ReadValue(node);
        }
        TransitionNode = node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), node.NamespaceURI);
        if (node.bbg(IntegerAttributeCodec.ElementPrefix, node.NamespaceURI) != null)
        {
            TimingParser = new IntegerAttributeCodec();
            TimingParser.ReadIndex(node);
        }
        if (node.bbg(IntValueSerializer.NodeName, node.NamespaceURI) != null)
        {
            AnimationParser = new IntValueSerializer();
            AnimationParser.ReadValue(node);
        }
        ExternalDataNode = (ExtensionElement)(object)node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), node.NamespaceURI);
        if (node.bbg(EffectNodeSerializer.ElementName, node.NamespaceURI) != null)
        {
            ClientDataParser = new EffectNodeSerializer();
            ClientDataParser.ReadEffect(node);
        }
        if (node.bbg(ExtensionHandler.NamespaceUri, node.NamespaceURI) != null)
        {
            ExtensionHandler = new ExtensionHandler();
            ExtensionHandler.ReadExtension(node);
        }
    }

    internal void WriteChildElements(ElementNode node)
    {
        // From here on node is the newly created child, so every write below lands inside it
        // rather than on the caller's element.
        node = node.__n7902699be42c8a8e46fbbb45(NamespaceUri, node.NamespaceURI);

        // The order of these checks fixes the order of the children in the output, and it does not
        // follow the order in which they were read.
        if (TransitionNode != null)
        {
            node.AppendChild((System.Xml.XmlNode)TransitionNode);
        }
        if (ExternalDataNode != null)
        {
            node.AppendChild((System.Xml.XmlNode)ExternalDataNode);
        }
        if (ExtensionHandler != null)
        {
            ExtensionHandler.WriteExtension(node);
        }
        if (TimingParser != null)
        {
            TimingParser.WriteIndex(node);
        }
        if (AnimationParser != null)
        {
            AnimationParser.WriteValue(node);
        }
        if (TableParser != null)
        {
            TableParser.udm(node);
        }
        if (ShapeListParser != null)
        {
            ShapeListParser.tdo(node);
        }
        if (PlaceholderParser != null)
        {
            PlaceholderParser.WriteValue(node);
        }
        if (BackgroundParser != null)
        {
            BackgroundParser.zsa(node);
        }
        if (TextBodyParser != null)
        {
            TextBodyParser.kpc(node);
        }
        if (StyleNode != null)
        {
            node.AppendChild((System.Xml.XmlNode)StyleNode);
        }
        if (ClientDataParser != null)
        {
            ClientDataParser.WriteEffect(node);
        }
        if (StyleNode != null)
        {
            node.AppendChild((System.Xml.XmlNode)StyleNode);
        }
    }

    static ChildElementReader()
    {
        int key = 9;

        NamespaceUri = Spire.Presentation.Collections.AnimationEffectCollection.b("", key);
    }
}
