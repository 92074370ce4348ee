/*
 * Reads and writes a chart-series element tree for the base type ChartSeries3. ReadElement moves
 * into a wrapper child named RootElementName when one exists and otherwise reads the passed node
 * directly. It creates each optional part only when its element is found, rebuilds the
 * shape-properties and trendline lists from scratch, and keeps two child nodes (TextBody and
 * ColorMode) unparsed. WriteElement always adds the wrapper and writes the non-null parts and list
 * entries in its own fixed order, which is not the read order. The overriding properties expose
 * Extensions, Transform2, lineStyle and Children to the base type.
 */
using System;
using System.Collections;

internal class TextBodySerializer : ChartSeries3
{
    internal CellTableContext Extensions;
    internal ErrorBarsFormat Effects;
    internal ElementNode TextBody;
    internal CellReference2 Transform2;
    private LineStyleSerializer lineStyle;
    /// <summary>
    /// As filled here, this list holds only TrendlinesPart objects; the typed foreach in
    /// WriteElement casts each entry, so adding any other type causes an InvalidCastException
    /// during writing.
    /// </summary>
    internal ArrayList Children = new ArrayList();
    internal static string RootElementName = string.Empty;
    internal override void ReadElement(ElementNode A_0)
    {
        ElementNode root = A_0.GetChild(TextBodySerializer.RootElementName, A_0.NamespaceURI);
        // Without a wrapper the passed node is read directly, but WriteElement always adds the
        // wrapper, so a read followed by a write can gain one level of nesting.
        if (root != null)
        {
            A_0 = root;
        }

        if (A_0.GetChild(CellTableContext.ElementName, A_0.NamespaceURI) != null)
        {
            this.Extensions = new CellTableContext();
            this.Extensions.Read(A_0);
        }

        if (A_0.GetChild(DataLabelShapeCollection.RootElementName, A_0.NamespaceURI) != null)
        {
            this.DataLabelShapes = new DataLabelShapeCollection();
            this.DataLabelShapes.ReadShapes(A_0);
        }

        // Clearing first stops repeated ReadElement calls from adding entries on top of those from
        // an earlier read.
        this.ShapeProperties.Clear();
        // Each matching child becomes one ShapePropertiesSerializer, in the order GetChildElements
        // returns the children.
        ElementNode[] shapeNodes = A_0.GetChildElements(ShapePropertiesSerializer.ElementName, A_0.NamespaceURI);
        foreach (ElementNode shapeNode in shapeNodes)
        {
            ShapePropertiesSerializer shape = new ShapePropertiesSerializer();
            shape.ReadChildren(shapeNode);
            this.ShapeProperties.Add(shape);
        }

        if (A_0.GetChild(ErrorBarsFormat.ChartNamespace, A_0.NamespaceURI) != null)
        {
            // Unlike the other parts, which receive A_0 and find their own child, the effects part
            // is given the located child node itself.
            ElementNode effectsNode = A_0.GetChild(ErrorBarsFormat.ChartNamespace, A_0.NamespaceURI);
            this.Effects = new ErrorBarsFormat();
            this.Effects.ReadElement(effectsNode);
        }

        // TextBody keeps this child node unparsed, and WriteElement appends it back as the very
        // last child.
        this.TextBody = A_0.GetChild(string.Empty, A_0.NamespaceURI);
        if (A_0.GetChild(IndexElement.PriorityElementName, A_0.NamespaceURI) != null)
        {
            this.Index = new IndexElement();
            this.Index.ReadPriority(A_0);
        }

        if (A_0.GetChild(OutlinePart.ElementName, A_0.NamespaceURI) != null)
        {
            this.Outline = new OutlinePart();
            this.Outline.Read(A_0);
        }

        if (A_0.GetChild(BlipSerializer.ElementName, A_0.NamespaceURI) != null)
        {
            this.Blip = new BlipSerializer();
            this.Blip.Read(A_0);
        }

        if (A_0.GetChild(ChartDisplayOptions.ElementName, A_0.NamespaceURI) != null)
        {
            this.DisplayOptions = new ChartDisplayOptions();
            this.DisplayOptions.Read(A_0);
        }

        // The returned node is cast directly; a null result passes through, but a node of any
        // other type throws an InvalidCastException.
        this.ColorMode = (ColorModeSettings)A_0.GetChild(string.Empty, A_0.NamespaceURI);
        // Like ShapeProperties, the trendline list is rebuilt from scratch on every read.
        this.Children.Clear();
        ElementNode[] trendlineNodes = A_0.GetChildElements(TrendlinesPart.TrendlinesElementName, A_0.NamespaceURI);
        foreach (ElementNode trendlineNode in trendlineNodes)
        {
            TrendlinesPart trendlines = new TrendlinesPart();
            trendlines.ReadChildElements(trendlineNode);
            this.Children.Add(trendlines);
        }

        if (A_0.GetChild(ContainerSerializer2.ElementName, A_0.NamespaceURI) != null)
        {
            this.Container = new ContainerSerializer2();
            this.Container.ReadContainer(A_0);
        }

        if (A_0.GetChild(CellReference2.ElementName, A_0.NamespaceURI) != null)
        {
            this.Transform2 = new CellReference2();
            // Transform2 is given the element name explicitly, and Write is called the same way.
            this.Transform2.Read(A_0, CellReference2.ElementName);
        }
    }

    internal override void WriteElement(ElementNode A_0)
    {
        // The wrapper is added even when every part is null, so the output always contains at
        // least this element.
        A_0 = A_0.AddChild(TextBodySerializer.RootElementName, A_0.NamespaceURI);
        if (this.Index != null)
        {
            this.Index.WritePriority(A_0);
        }

        if (this.Blip != null)
        {
            this.Blip.Write(A_0);
        }

        if (this.Container != null)
        {
            this.Container.WriteContainer(A_0);
        }

        if (this.ColorMode != null)
        {
            A_0.AppendChild(this.ColorMode);
        }

        if (this.Outline != null)
        {
            this.Outline.Write(A_0);
        }

        foreach (ShapePropertiesSerializer shape in this.ShapeProperties)
        {
            shape.WriteChildren(A_0);
        }

        if (this.DataLabelShapes != null)
        {
            this.DataLabelShapes.WriteShapes(A_0);
        }

        foreach (TrendlinesPart trendlines in this.Children)
        {
            trendlines.WriteChildElements(A_0);
        }

        if (this.Effects != null)
        {
            this.Effects.WriteElement(A_0);
        }

        if (this.Extensions != null)
        {
            this.Extensions.Write(A_0);
        }

        if (this.Transform2 != null)
        {
            this.Transform2.Write(A_0, CellReference2.ElementName);
        }

        if (this.DisplayOptions != null)
        {
            this.DisplayOptions.Write(A_0);
        }

        if (this.TextBody != null)
        {
            A_0.AppendChild(this.TextBody);
        }
    }

    /// <summary>
    /// Assigning this property replaces Extensions, which is the field WriteElement uses.
    /// </summary>
    internal override CellTableContext TableContext
    {
        get
        {
            return this.Extensions;
        }
        set
        {
            this.Extensions = value;
        }
    }

    internal override CellReference2 Transform
    {
        get
        {
            return this.Transform2;
        }
        set
        {
            this.Transform2 = value;
        }
    }

    internal override LineStyleSerializer LineStyle
    {
        get
        {
            return this.lineStyle;
        }
        set
        {
            this.lineStyle = value;
        }
    }

    /// <summary>
    /// This returns the live Children list rather than a copy, so changes made by callers show up
    /// in the next WriteElement.
    /// </summary>
    internal override ArrayList GetChildren
    {
        get
        {
            return this.Children;
        }
    }
}
