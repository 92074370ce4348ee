/*
 * Reads and writes a set of optional child parts held on a ChartSeries3-derived object. The read
 * override steps into the PartElementName child when dcg finds one, and otherwise works on the
 * given node. It builds each part only when dcg reports that part's element, and it rebuilds the
 * dpd list from every child dck returns. The write override emits the parts under the node dch
 * returns, in an order that differs from the read order, and skips each part that is null. The
 * paired accessor overrides let callers get and set ChartPart and ShapePart through the base type.
 */
using System;

internal class PresentationPartSerializer : ChartSeries3 {
    internal CellTableContext ChartPart;

    internal ElementNode ContentElement;

    internal CellReference2 ShapePart;

    static internal string PartElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 6);

    internal override void __n5feceb66ffc86f38d952786c(ElementNode node) {
        ElementNode part = node.dcg(PresentationPartSerializer.PartElementName, node.NamespaceURI);
        // When the wrapper element is absent, the passed node itself is searched, so input with or
        // without the wrapper reads the same way.
        if (part != null)
            node = part;
        if (node.dcg(CellTableContext.dqi, node.NamespaceURI) != null)
        {
            ChartPart = new CellTableContext();
            ChartPart.dqj(node);
        }
        if (node.dcg(DataLabelShapeCollection.RootElementName, node.NamespaceURI) != null)
        {
            doz = new DataLabelShapeCollection();
            doz.ReadShapes(node);
        }
        // Clearing first means a second read replaces the list instead of appending to it; one
        // ShapePropertiesSerializer is added per child, in the order dck returns them.
        dpd.Clear();
        ElementNode[] children = node.dck(ShapePropertiesSerializer.andr, node.NamespaceURI);
        for (int index = 0; index < children.Length; index++)
        {
            ElementNode child = children[index];
            ShapePropertiesSerializer shapeProperties = new ShapePropertiesSerializer();
            shapeProperties.ReadChildren(child);
            dpd.Add(shapeProperties);
        }
        if (node.dcg(IndexElement.PriorityElementName, node.NamespaceURI) != null)
        {
            dox = new IndexElement();
            dox.ReadPriority(node);
        }
        ContentElement = node.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", 8), node.NamespaceURI);
        if (node.dcg(OutlinePart.ayew, node.NamespaceURI) != null)
        {
            dpc = new OutlinePart();
            dpc.ayex(node);
        }
        if (node.dcg(BlipSerializer.bbeo, node.NamespaceURI) != null)
        {
            doy = new BlipSerializer();
            doy.bbep(node);
        }
        // dpb is stored through a cast rather than parsed, and WriteElement appends it back
        // unchanged as a node.
        dpb = (ColorModeSettings)node.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", 8), node.NamespaceURI);
        if (node.dcg(ContainerSerializer2.ElementName, node.NamespaceURI) != null)
        {
            dov = new ContainerSerializer2();
            dov.ReadContainer(node);
        }
        if (node.dcg(CellReference2.adiz, node.NamespaceURI) != null)
        {
            ShapePart = new CellReference2();
            // CellReference2.adiz is used to test for the part, and it is passed to both adjd here
            // and adje on write, so reading and writing use the same value.
            ShapePart.adjd(node, CellReference2.adiz);
        }
    }

    internal override void WriteElement(ElementNode node) {
        ElementNode element = node.dch(PresentationPartSerializer.PartElementName, node.NamespaceURI);
        if (dox != null)
            dox.WritePriority(element);
        if (doy != null)
            doy.bbeq(element);
        if (dov != null)
            dov.WriteContainer(element);
        if (dpb != null)
            element.AppendChild(dpb);
        if (dpc != null)
            dpc.ayey(element);
        // The enumerator is disposed in finally when it implements IDisposable, as foreach would
        // do, and the entries are written in list order.
        System.Collections.IEnumerator enumerator = dpd.GetEnumerator();
        try {
            while (enumerator.MoveNext()) {
                ShapePropertiesSerializer shapeProperties = (ShapePropertiesSerializer)enumerator.Current;
                shapeProperties.WriteChildren(element);
            }
        } finally {
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null) disposable.Dispose();
        }
        if (doz != null)
            doz.WriteShapes(element);
        if (ChartPart != null)
            ChartPart.dqk(element);
        if (ShapePart != null)
            ShapePart.adje(element, CellReference2.adiz);
        // ContentElement is appended after every built part, so the raw content always follows
        // them in the output.
        if (ContentElement != null)
            element.AppendChild(ContentElement);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override CellTableContext __n5feceb66ffc86f38d952786c() {
        return ChartPart;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void __n5feceb66ffc86f38d952786c(CellTableContext value) {
        this.ChartPart = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override CellReference2 __n6b86b273ff34fce19d6b804e() {
        return ShapePart;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void __n5feceb66ffc86f38d952786c(CellReference2 value) {
        this.ShapePart = value;
    }
}
