/*
 * Maps one chart container element to and from objects: ReadContainer finds each child by name and
 * fills two lists plus several optional parts, and WriteContainer rebuilds the element under a
 * given parent. Each optional part is created only when its child element is found, and written
 * only when it is non-null. A read clears ListItems and Runs2 first but never resets an optional
 * field, so a part absent from the XML keeps any earlier value.
 */
using System;
using System.Collections;

/// <summary>
/// Reads and writes a chart container element with its shapes, trend lines, error bars and value references.
/// </summary>
internal partial class ContainerSerializer : ChartSeries3 {

    /// <summary>
    /// Holds ErrorBarsFormat objects; WriteContainer casts each entry to that type and refuses to
    /// write more than two.
    /// </summary>
    internal ArrayList ListItems = new ArrayList();
    /// <summary>
    /// Holds TrendlinesPart objects and is exposed through Runs; WriteContainer casts every entry,
    /// so any other type added here fails only at write time.
    /// </summary>
    internal ArrayList Runs2 = new ArrayList();

    #region Interface implementations

    internal override void ReadContainer(ElementNode editorS)
    {
        // Accepts either the container element or its parent: if a child named ElementName exists,
        // reading descends into it, otherwise editorS is taken as the element itself.
        ElementNode tableRow = editorS.search(ElementName, editorS.NamespaceURI);
        if(tableRow != null)
            editorS = tableRow;

        if(editorS.search(DataLabelShapeCollection.RootElementName, editorS.NamespaceURI) != null)
        {
            DataLabelShapes = new DataLabelShapeCollection();
            DataLabelShapes.ReadShapes(editorS);
        }

        // Clearing first makes a repeated read replace the previous shape properties instead of
        // appending to them; one serializer is added per matching child.
        ShapeProperties.Clear();
        ElementNode[] extLst = editorS.searchAll(ShapePropertiesSerializer.ElementName, editorS.NamespaceURI);
        int number = 0;
        while(number < extLst.Length)
        {
            ElementNode tmp = extLst[number];
            ShapePropertiesSerializer ext = new ShapePropertiesSerializer();
            ext.ReadChildren(tmp);
            ShapeProperties.Add(ext);
            number++;
        }

        // The error-bar list is rebuilt the same way, with no limit on the count at read time,
        // although writing fails above two entries.
        ListItems.Clear();
        ElementNode[] cell3 = editorS.searchAll(ErrorBarsFormat.ChartNamespace, editorS.NamespaceURI);
        int s = 0;
        while(s < cell3.Length)
        {
            ElementNode tmp = cell3[s];
            ErrorBarsFormat cells = new ErrorBarsFormat();
            cells.ReadElement(tmp);
            ListItems.Add(cells);
            s++;
        }

        // Stored as the raw element, or null when absent, and appended back as it is by
        // WriteContainer.
        ContentNode = editorS.search(Spire.Presentation.Collections.TextLineFormatCollection.b("", 11), editorS.NamespaceURI);

        if(editorS.search(IndexElement.PriorityElementName, editorS.NamespaceURI) != null)
        {
            Index = new IndexElement();
            Index.ReadPriority(editorS);
        }

        if(editorS.search(OutlinePart.ElementName, editorS.NamespaceURI) != null)
        {
            Outline = new OutlinePart();
            Outline.ReadOutline(editorS);
        }

        if(editorS.search(BlipSerializer.ElementName, editorS.NamespaceURI) != null)
        {
            Blip = new BlipSerializer();
            Blip.ReadBlip(editorS);
        }

        if(editorS.search(ChartDisplayOptions.ElementName, editorS.NamespaceURI) != null)
        {
            DisplayOptions = new ChartDisplayOptions();
            DisplayOptions.ReadOptions(editorS);
        }

        // The found node is cast straight to ColorModeSettings; a null result stays null, and
        // WriteContainer then skips it.
        ColorMode = (ColorModeSettings)editorS.search(Spire.Presentation.Collections.TextLineFormatCollection.b("", 11), editorS.NamespaceURI);

        Runs2.Clear();
        ElementNode[] rowS = editorS.searchAll(TrendlinesPart.TrendlinesElementName, editorS.NamespaceURI);
        foreach(var eles in rowS)
        {
            var row = new TrendlinesPart();
            row.ReadChildElements(eles);
            this.Runs2.Add(row);
        }

        if(editorS.search(ContainerSerializer2.ElementName, editorS.NamespaceURI) != null)
        {
            Container = new ContainerSerializer2();
            Container.ReadContainer(editorS);
        }

        if(editorS.search(CellReference2.LineElementName, editorS.NamespaceURI) != null)
        {
            LineValue2 = new CellReference2();
            LineValue2.Read(editorS, CellReference2.LineElementName);
        }

        if(editorS.search(CellReference2.FillElementName, editorS.NamespaceURI) != null)
        {
            FillValue2 = new CellReference2();
            FillValue2.Read(editorS, CellReference2.FillElementName);
        }
    }

    internal override void WriteContainer(ElementNode elementS)
    {
        // Children are written in the fixed order below, which differs from the order
        // ReadContainer looks them up in; that causes no mismatch because reading finds each child
        // by name.
        elementS = elementS.append(ElementName, elementS.NamespaceURI);

        if(Index != null)
            Index.WritePriority(elementS);

        if(Blip != null)
            Blip.WriteBlip(elementS);

        if(Container != null)
            Container.WriteContainer(elementS);

        if(ColorMode != null)
            elementS.AppendChild((System.Xml.XmlNode)ColorMode);

        if(Outline != null)
        {
            Outline.WriteOutline(elementS);
        }

        foreach(ShapePropertiesSerializer ext in ShapeProperties)
            ext.WriteChildren(elementS);

        if(DataLabelShapes != null)
            DataLabelShapes.WriteShapes(elementS);

        foreach(var row in Runs2)
        {
            ((TrendlinesPart)row).WriteChildElements(elementS);
        }

        // More than two error-bar entries raise ValidationException before any of them is written,
        // but the earlier children have already been appended to the new element.
        if(ListItems.Count > 2)
            throw new ValidationException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7));

        foreach(var cells in ListItems)
            ((ErrorBarsFormat)cells).WriteElement(elementS);

        if(LineValue2 != null)
        {
            LineValue2.Write(elementS, CellReference2.LineElementName);
        }

        if(FillValue2 != null)
        {
            FillValue2.Write(elementS, CellReference2.FillElementName);
        }

        if(DisplayOptions != null)
        {
            DisplayOptions.WriteOptions(elementS);
        }

        if(ContentNode != null)
        {
            elementS.AppendChild(ContentNode);
        }
    }


    #endregion

    #region Property definitions

    internal override CellReference2 LineValue
    {
        get { return LineValue2; }
        set { LineValue2 = value; }
    }

    internal override CellReference2 FillValue
    {
        get { return FillValue2; }
        set { FillValue2 = value; }
    }

    /// <summary>
    /// Only a getter: callers change the trend lines by modifying the returned list itself, not by
    /// replacing it.
    /// </summary>
    internal override ArrayList Runs
    {
        get { return Runs2; }
    }

    #endregion

    #region Member variables

    internal ElementNode ContentNode;
    internal CellReference2 LineValue2;
    internal CellReference2 FillValue2;
    internal static string ElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 14);

    #endregion
}
