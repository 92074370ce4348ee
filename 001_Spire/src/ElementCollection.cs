/*
 * Holds the parsed content of one XML element as a list of ChartXmlSerializer items built from its
 * repeated children, plus optional sub-serializers, seven kind flags and raw nodes kept as they
 * were read. ReadItems first moves to the child named RootName, then fills each field only when
 * its matching child is found. WriteItems obtains the RootName child under the given parent and
 * writes the items, then each non-null field, in its own fixed order, which differs from the read
 * order. Fields that ReadItems left null are skipped on write, so a read-then-write keeps only
 * what was present.
 */
using System.Collections;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class ElementCollection : IEnumerable
{
    /// <summary>
    /// Ordered entries: ReadItems clears and rebuilds this list, Add appends to it, and WriteItems
    /// writes it in insertion order before any optional part.
    /// </summary>
    private ArrayList items = new ArrayList();
    internal FlagSerializer ShapeSerializer = null;
    internal DataLabelPositionSerializer TextSerializer = null;
    internal ElementNode ExtraElement = null;
    internal TextSerializer GeometrySerializer = null;
    internal DelayNode ColorSerializer = null;
    internal TextContentHandler EffectSerializer = null;
    /// <summary>
    /// The seven KindFlag fields share one type, but each is built with a different FlagKind so it
    /// reads and writes its own kind.
    /// </summary>
    internal KindFlag SolidFormat = null;
    internal KindFlag GradientFormat = null;
    internal KindFlag TileFormat = null;
    internal KindFlag PatternFormat = null;
    internal KindFlag PictureFormat = null;
    internal KindFlag TextureFormat = null;
    internal KindFlag BlipFormat = null;
    internal ExtensionElement ExtensionElement = null;
    internal TextFrame2 ContainerSerializer = null;
    /// <summary>
    /// Static, so every instance reads and writes under the same root name.
    /// </summary>
    internal static string RootName = "";
    internal void ReadItems(ElementNode element)
    {
        ElementNode[] branches;
        // Rebinds element to the root child, so every lookup below is relative to it rather than
        // to the node passed in.
        element = element.bbg(RootName, element.NamespaceURI);
        if (element.bbg(FlagSerializer.FlagElementName, element.NamespaceURI) != null)
        {
            ShapeSerializer = new FlagSerializer();
            ShapeSerializer.ReadFlag(element);
        }
        branches = element.bbj("", element.NamespaceURI);
        // Clearing before refilling makes a second call replace the list instead of appending
        // duplicates.
        items.Clear();
        foreach (ElementNode branch in branches)
        {
            items.Add(new ChartXmlSerializer(branch));
        }
        if (element.bbg(DataLabelPositionSerializer.ElementName, element.NamespaceURI) != null)
        {
            TextSerializer = new DataLabelPositionSerializer();
            TextSerializer.ReadPosition(element);
        }
        // Stored as a raw node with no serializer and appended unchanged at the end of WriteItems.
        ExtraElement = element.bbg("", element.NamespaceURI);
        if (element.bbg(global::TextSerializer.ValueName, element.NamespaceURI) != null)
        {
            GeometrySerializer = new TextSerializer();
            GeometrySerializer.ReadText(element);
        }
        if (element.bbg(DelayNode.qme, element.NamespaceURI) != null)
        {
            ColorSerializer = new DelayNode();
            ColorSerializer.qmf(element);
        }
        if (element.bbg(TextContentHandler.attributeName, element.NamespaceURI) != null)
        {
            EffectSerializer = new TextContentHandler();
            EffectSerializer.ReadText(element);
        }
        // Each optional part is probed before its object is built; when the child is absent the
        // field keeps its previous value, which is null on a fresh instance, so reusing an
        // instance can carry stale parts over.
        if (element.bbg("", element.NamespaceURI) != null)
        {
            SolidFormat = new KindFlag(FlagKind.vyv);
            SolidFormat.ReadEnabled(element);
        }
        if (element.bbg("", element.NamespaceURI) != null)
        {
            GradientFormat = new KindFlag(FlagKind.vyw);
            GradientFormat.ReadEnabled(element);
        }
        if (element.bbg("", element.NamespaceURI) != null)
        {
            TileFormat = new KindFlag(FlagKind.vzc);
            TileFormat.ReadEnabled(element);
        }
        if (element.bbg("", element.NamespaceURI) != null)
        {
            PatternFormat = new KindFlag(FlagKind.vyx);
            PatternFormat.ReadEnabled(element);
        }
        if (element.bbg("", element.NamespaceURI) != null)
        {
            PictureFormat = new KindFlag(FlagKind.vyy);
            PictureFormat.ReadEnabled(element);
        }
        if (element.bbg("", element.NamespaceURI) != null)
        {
            TextureFormat = new KindFlag(FlagKind.vyz);
            TextureFormat.ReadEnabled(element);
        }
        if (element.bbg("", element.NamespaceURI) != null)
        {
            BlipFormat = new KindFlag(FlagKind.vzb);
            BlipFormat.ReadEnabled(element);
        }
        // Cast directly from the lookup; a null result stays null and WriteItems then skips it.
        ExtensionElement = (ExtensionElement)element.bbg("", element.NamespaceURI);
        if (element.bbg("", element.NamespaceURI) != null)
        {
            // Built with no active slide; only its property reading and its Initialize call in
            // WriteItems are used here.
            ContainerSerializer = new TextFrame2((IActiveSlide)null);
            ContainerSerializer.ReadProperties(element, "", element.NamespaceURI);
        }
    }

    internal void WriteItems(ElementNode element)
    {
        element = element.__n7902699be42c8a8e46fbbb45(RootName, element.NamespaceURI);
        // Items are written first, so they precede every optional part in the output.
        foreach (ChartXmlSerializer item in items)
        {
            item.cvb(element);
        }
        if (ColorSerializer != null)
        {
            ColorSerializer.qmg(element);
        }
        if (ExtensionElement != null)
        {
            element.AppendChild(ExtensionElement);
        }
        if (ContainerSerializer != null)
        {
            ContainerSerializer.Initialize(element, "", element.NamespaceURI);
        }
        if (TextSerializer != null)
        {
            TextSerializer.WritePosition(element);
        }
        if (PatternFormat != null)
        {
            PatternFormat.WriteEnabled(element);
        }
        if (BlipFormat != null)
        {
            BlipFormat.WriteEnabled(element);
        }
        if (GradientFormat != null)
        {
            GradientFormat.WriteEnabled(element);
        }
        if (TextureFormat != null)
        {
            TextureFormat.WriteEnabled(element);
        }
        if (PictureFormat != null)
        {
            PictureFormat.WriteEnabled(element);
        }
        if (SolidFormat != null)
        {
            SolidFormat.WriteEnabled(element);
        }
        if (EffectSerializer != null)
        {
            EffectSerializer.WriteText(element);
        }
        if (ShapeSerializer != null)
        {
            ShapeSerializer.WriteFlag(element);
        }
        if (TileFormat != null)
        {
            TileFormat.WriteEnabled(element);
        }
        if (GeometrySerializer != null)
        {
            GeometrySerializer.WriteText(element);
        }
        if (ExtraElement != null)
        {
            element.AppendChild(ExtraElement);
        }
        // If nothing was written, the element just obtained is detached from its parent, so an
        // empty collection leaves no empty tag behind.
        if (element.ChildNodes.Count == 0) element.ParentNode.RemoveChild(element);
    }

    public int Count
    {
        get
        {
            return items.Count;
        }
    }

    public ChartXmlSerializer this[int index]
    {
        get
        {
            // The cast assumes only ChartXmlSerializer entries; an index outside 0 to Count-1
            // makes ArrayList throw ArgumentOutOfRangeException.
            return (ChartXmlSerializer)items[index];
        }
    }
    internal int Add(ChartXmlSerializer item)
    {
        // Returns the new item's index, for example 3 when three items were already present.
        return items.Add(item);
    }

    public IEnumerator GetEnumerator()
    {
        return items.GetEnumerator();
    }
}
