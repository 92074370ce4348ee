/*
 * Reads a set of optional chart parts out of a source element and later writes them into a
 * document parsed from the static DocumentXml text. ReadChildElements creates a part object only
 * when bbg returns a node for that part's name, and hands each part the parent element rather than
 * the node bbg returned. Three further bbg results are kept as raw nodes. LoadDocument writes only
 * what ReadChildElements left non-null, so without a prior read it yields just the parsed
 * DocumentXml.
 */
using System.IO;
using System.Xml;
internal class ChartDocumentWriter
{
    /// <summary>
    /// Each part field stays null unless ReadChildElements found its element, and LoadDocument uses
    /// null to skip that part.
    /// </summary>
    internal AnimationSerializer OutlinePart;
    internal DropLines GlowPart;
    internal FlagSerializer3 ErrorBarsPart;
    internal ChartImageStore TrendlinePart;
    /// <summary>
    /// NodeElement, ChildNode and LabelsPart hold nodes exactly as bbg returned them, possibly
    /// null, and LoadDocument appends these node objects to the new root.
    /// </summary>
    internal ElementNode NodeElement;
    internal UpDownBars UpDownBarsPart;
    internal SeriesLines SeriesLinesPart;
    internal ElementNode ChildNode;
    internal ChartPartContainer PlotBodyPart;
    internal VisibleSerializer FloorPart;
    internal ExtensionElement LabelsPart;
    internal RowCountCodec WallPart;
    internal TextFrame2 SlideWriter;
    internal DataTableBlock DataTableBlockPart;
    /// <summary>
    /// Source text that LoadDocument parses on every call; the static constructor sets it.
    /// </summary>
    internal static string DocumentXml;
    internal static string ReservedName;

    /// <summary>
    /// A part that is found is created anew, so a repeated call replaces it. A part that is not
    /// found keeps whatever an earlier call stored. The three raw node fields, by contrast, are
    /// overwritten on every call.
    /// </summary>
    internal void ReadChildElements(ElementNode element)
    {
        int key = 9;
        if (element.bbg(AnimationSerializer.AnimationRootName, element.NamespaceURI) != null)
        {
            OutlinePart = new AnimationSerializer();
            OutlinePart.ReadAnimation(element);
        }
        if (element.bbg(DropLines.lyc, element.NamespaceURI) != null)
        {
            GlowPart = new DropLines();
            GlowPart.lye(element);
        }
        if (element.bbg(FlagSerializer3.ElementName, element.NamespaceURI) != null)
        {
            ErrorBarsPart = new FlagSerializer3();
            ErrorBarsPart.ReadFlag(element);
        }
        if (element.bbg(ChartImageStore.jlo, element.NamespaceURI) != null)
        {
            TrendlinePart = new ChartImageStore();
            TrendlinePart.jlp(element);
        }
        // Unlike the part fields, this is assigned unconditionally, so it becomes null when bbg
        // finds nothing.
        NodeElement = element.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), element.NamespaceURI);
        if (element.bbg(UpDownBars.fwg, element.NamespaceURI) != null)
        {
            UpDownBarsPart = new UpDownBars();
            UpDownBarsPart.fwh(element);
        }
        if (element.bbg(SeriesLines.ool, element.NamespaceURI) != null)
        {
            SeriesLinesPart = new SeriesLines();
            SeriesLinesPart.oom(element);
        }
        ChildNode = element.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), element.NamespaceURI);
        if (element.bbg(ChartPartContainer.ContainerName, element.NamespaceURI) != null)
        {
            PlotBodyPart = new ChartPartContainer();
            PlotBodyPart.ReadChildren(element);
        }
        if (element.bbg(VisibleSerializer.VisibleElementName, element.NamespaceURI) != null)
        {
            FloorPart = new VisibleSerializer();
            FloorPart.ReadVisible(element);
        }
        // The result is cast through object to ExtensionElement, so a returned node of another
        // type throws InvalidCastException, while null passes through unchanged.
        LabelsPart = (ExtensionElement)(object)element.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), element.NamespaceURI);
        if (element.bbg(RowCountCodec.RowPrefix, element.NamespaceURI) != null)
        {
            WallPart = new RowCountCodec();
            WallPart.ReadRowCount(element);
        }
        if (element.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), element.NamespaceURI) != null)
        {
            // The text frame is built with no slide and reads its properties from this element
            // under the given name and namespace.
            SlideWriter = new TextFrame2((Spire.Presentation.IActiveSlide)null);
            SlideWriter.ReadProperties(element, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), element.NamespaceURI);
        }
        if (element.bbg(DataTableBlock.hah, element.NamespaceURI) != null)
        {
            DataTableBlockPart = new DataTableBlock();
            DataTableBlockPart.hai(element);
        }
    }
    /// <summary>
    /// Parts are written in a fixed sequence that differs from the read order, with the raw nodes
    /// appended at set points between them, so reordering these blocks changes the produced XML.
    /// </summary>
    internal void LoadDocument(XmlPart document)
    {
        int key = 8;
        StringReader stringReader = new StringReader(DocumentXml);
        XmlTextReader xmlReader = new XmlTextReader(stringReader);
        // A null resolver keeps the reader from fetching external DTDs or entities that the parsed
        // text refers to.
        xmlReader.XmlResolver = null;
        document.Load(xmlReader);
        // Takes the second top-level node as the root, so the parsed text needs at least two
        // top-level nodes and the second must be an ElementNode, or the index or the cast throws.
        ElementNode root = (ElementNode)(object)document.ChildNodes[1];
        if (ErrorBarsPart != null)
        {
            ErrorBarsPart.WriteFlag(root);
        }
        if (UpDownBarsPart != null)
        {
            UpDownBarsPart.fwi(root);
        }
        if (FloorPart != null)
        {
            FloorPart.WriteVisible(root);
        }
        if (WallPart != null)
        {
            // Builds a nested structure beneath root. The first child gets two attributes and a
            // reference holding RowCount + 100, and a second child gets a reference holding
            // RowCount itself; with RowCount 5 the values are 105 and 5.
            ElementNode chartElement = root.__n7902699be42c8a8e46fbbb45(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), Spire.Presentation.Collections.AnimationEffectCollection.b("", key));
            ElementNode child = chartElement.__n7902699be42c8a8e46fbbb45(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), Spire.Presentation.Collections.AnimationEffectCollection.b("", key));
            string namespaceUri = Spire.Presentation.Collections.AnimationEffectCollection.b("", key);
            child.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), namespaceUri);
            child.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), Spire.Presentation.Collections.AnimationEffectCollection.b("", key));
            ElementNode reference = child.__n7902699be42c8a8e46fbbb45(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), namespaceUri);
            reference.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), "", WallPart.RowCount + 100);
            child = chartElement.__n7902699be42c8a8e46fbbb45(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), Spire.Presentation.Collections.AnimationEffectCollection.b("", key));
            // This reference takes the root's namespace, whereas the first reference used
            // namespaceUri.
            reference = child.__n7902699be42c8a8e46fbbb45(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), root.NamespaceURI);
            reference.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), "", WallPart.RowCount);
        }
        if (GlowPart != null)
        {
            GlowPart.lyf(root);
        }
        if (SeriesLinesPart != null)
        {
            SeriesLinesPart.oon(root);
        }
        if (PlotBodyPart != null)
        {
            PlotBodyPart.WriteChildren(root);
        }
        if (OutlinePart != null)
        {
            OutlinePart.WriteAnimation(root);
        }
        if (LabelsPart != null)
        {
            root.AppendChild(LabelsPart);
        }
        if (SlideWriter != null)
        {
            // Initialize receives the root, a name and the root's namespace, mirroring the
            // ReadProperties call in ReadChildElements.
            SlideWriter.Initialize(root, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), root.NamespaceURI);
        }
        if (TrendlinePart != null)
        {
            TrendlinePart.jlq(root);
        }
        if (ChildNode != null)
        {
            root.AppendChild(ChildNode);
        }
        if (DataTableBlockPart != null)
        {
            DataTableBlockPart.haj(root);
        }
        if (NodeElement != null)
        {
            root.AppendChild(NodeElement);
        }
    }
    /// <summary>
    /// Runs once before the class is first used, so DocumentXml is set before LoadDocument parses
    /// it.
    /// </summary>
    static ChartDocumentWriter()
    {
        int key = 10;
        DocumentXml = Spire.Presentation.Collections.AnimationEffectCollection.b("", key);
        ReservedName = Spire.Presentation.Collections.AnimationEffectCollection.b("", key);
    }
}
