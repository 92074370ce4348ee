/// <summary>
/// Reads and writes a set of optional chart parts under a RootName wrapper element, holding each
/// part in a field or list. Fields used but not declared here (doz, dpd, dox, doy, dpb, dov) belong
/// to the base ChartSeries3. ReadElement builds each single part only when its child element
/// exists, and it collects repeated children into lists that it clears first. WriteElement skips
/// null fields and emits the parts in the same fixed sequence that ReadElement reads them. Primary,
/// Secondary and Tertiary expose the three CellReference2 values to the base type.
/// </summary>
internal class ChartLegend2 : ChartSeries3 {
    /// <summary>
    /// Stays null unless ReadElement finds a ToggleBinder.ToggleName child, and WriteElement writes
    /// it only when it is set.
    /// </summary>
    internal ToggleBinder Toggle;

    internal CellReference2 TertiaryValue;

    /// <summary>
    /// Kept as the raw node and appended back as it is, so this class never parses its content.
    /// </summary>
    internal ElementNode Marker;

    /// <summary>
    /// Holds ErrorBarsFormat items read from repeated children. WriteElement refuses to write more
    /// than two of them.
    /// </summary>
    internal System.Collections.ArrayList Labels = new System.Collections.ArrayList();

    internal FlagAttribute Extra;

    internal CellReference2 PrimaryValue;

    /// <summary>
    /// Holds one TrendlinesPart for each matching child, in document order.
    /// </summary>
    internal System.Collections.ArrayList Nested = new System.Collections.ArrayList();

    internal CellReference2 SecondaryValue;

    internal static string RootName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 15);

    internal override void ReadElement(ElementNode node)
    {
        // If the wrapper is absent, the parts are read from node itself, so input with or without
        // the wrapper is accepted. WriteElement, by contrast, always writes the wrapper.
        ElementNode root = node.dcg(RootName, node.NamespaceURI);
        if (root != null)
            node = root;

        if (node.dcg(ToggleBinder.ToggleName, node.NamespaceURI) != null)
        {
            Toggle = new ToggleBinder();
            Toggle.ReadToggle(node);
        }

        if (node.dcg(CellReference2.adja, node.NamespaceURI) != null)
        {
            TertiaryValue = new CellReference2();
            TertiaryValue.adjd(node, CellReference2.adja);
        }

        if (node.dcg(DataLabelShapeCollection.RootElementName, node.NamespaceURI) != null)
        {
            doz = new DataLabelShapeCollection();
            doz.ReadShapes(node);
        }

        // The lists are cleared before filling, so reading into a reused instance replaces earlier
        // entries instead of appending to them.
        dpd.Clear();
        ElementNode[] shapeNodes = node.dck(ShapePropertiesSerializer.andr, node.NamespaceURI);
        foreach (ElementNode shapeNode in shapeNodes)
        {
            ShapePropertiesSerializer shape = new ShapePropertiesSerializer();
            shape.ReadChildren(shapeNode);
            dpd.Add(shape);
        }

        Labels.Clear();
        ElementNode[] labelNodes = node.dck(ErrorBarsFormat.ChartNamespace, node.NamespaceURI);
        foreach (ElementNode labelNode in labelNodes)
        {
            ErrorBarsFormat label = new ErrorBarsFormat();
            label.ReadElement(labelNode);
            Labels.Add(label);
        }

        // The lookup result is assigned without a check, so it may be null, and it overwrites any
        // earlier Marker.
        Marker = node.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", 11), node.NamespaceURI);

        if (node.dcg(IndexElement.PriorityElementName, node.NamespaceURI) != null)
        {
            dox = new IndexElement();
            dox.ReadPriority(node);
        }

        if (node.dcg(FlagAttribute.VisibleElementName, node.NamespaceURI) != null)
        {
            Extra = new FlagAttribute();
            Extra.ReadIsVisible(node);
        }

        if (node.dcg(BlipSerializer.bbeo, node.NamespaceURI) != null)
        {
            doy = new BlipSerializer();
            doy.bbep(node);
        }

        // The looked-up node is cast and kept whole, like Marker, then appended back unchanged by
        // WriteElement.
        dpb = (ColorModeSettings)node.dcg((Spire.Presentation.Collections.TextLineFormatCollection.b("", 11)), node.NamespaceURI);

        Nested.Clear();
        ElementNode[] nestedNodes = node.dck(TrendlinesPart.TrendlinesElementName, node.NamespaceURI);
        foreach (ElementNode nestedNode in nestedNodes)
        {
            TrendlinesPart part = new TrendlinesPart();
            part.__n5feceb66ffc86f38d952786c(nestedNode);
            Nested.Add(part);
        }

        if (node.dcg(ContainerSerializer2.avut, node.NamespaceURI) != null)
        {
            dov = new ContainerSerializer2();
            dov.ReadContainer(node);
        }

        if (node.dcg(CellReference2.adix, node.NamespaceURI) != null)
        {
            PrimaryValue = new CellReference2();
            PrimaryValue.adjd(node, CellReference2.adix);
        }

        if (node.dcg(CellReference2.adiy, node.NamespaceURI) != null)
        {
            SecondaryValue = new CellReference2();
            SecondaryValue.adjd(node, CellReference2.adiy);
        }
    }

    internal override void WriteElement(ElementNode node)
    {
        // The wrapper comes from dch in every case, even when it was absent on read.
        node = node.dch(RootName, node.NamespaceURI);

        if (Toggle != null)
            Toggle.WriteToggle(node);

        if (TertiaryValue != null)
            TertiaryValue.adje(node, CellReference2.adja);

        if (doz != null)
            doz.WriteShapes(node);

        foreach (ShapePropertiesSerializer shape in dpd)
            shape.WriteChildren(node);

        // A third label throws ValidationException. By then the Toggle, Tertiary, doz and dpd
        // parts have already been written into node.
        if (Labels.Count > 2)
            throw new ValidationException((Spire.Presentation.Collections.TextLineFormatCollection.b("", 9)));

        foreach (ErrorBarsFormat label in Labels)
            label.WriteElement(node);

        if (Marker != null)
            node.AppendChild(Marker);

        if (dox != null)
            dox.WritePriority(node);

        if (Extra != null)
            Extra.WriteIsVisible(node);

        if (doy != null)
            doy.bbeq(node);

        if (dpb != null)
            node.AppendChild(dpb);

        foreach (TrendlinesPart part in Nested)
            part.WriteChildElements(node);

        if (dov != null)
            dov.WriteContainer(node);

        if (PrimaryValue != null)
            PrimaryValue.adje(node, CellReference2.adix);

        if (SecondaryValue != null)
            SecondaryValue.adje(node, CellReference2.adiy);
    }

    /// <summary>
    /// The three overrides map the base slots onto the references named adix (Primary), adiy
    /// (Secondary) and adja (Tertiary).
    /// </summary>
    internal override CellReference2 Primary
    {
        get { return PrimaryValue; }
        set { PrimaryValue = value; }
    }

    internal override CellReference2 Secondary
    {
        get { return SecondaryValue; }
        set { SecondaryValue = value; }
    }

    internal override CellReference2 Tertiary
    {
        get { return TertiaryValue; }
        set { TertiaryValue = value; }
    }
}
