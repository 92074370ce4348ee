/*
 * Reads and writes a stock chart element. The base class handles shared content first, then come
 * the optional TitlePart, LegendPart and FramePart, a raw ChartNode, and the series list csj.
 * ReadXml rebuilds csj from the nodes bbj returns and gives each series a back reference to this
 * part. The parameterless factory also adds to csj, so its series count toward the writer's check.
 * GetChartType reports StockHighLowClose whatever the series count.
 */
using System;
internal partial class StockChartPart : ChartPartBase
{
    internal const string StockChartName = "stockChart";
    internal DataNodeSerializer TitlePart;
    internal ElementNode ChartNode;
    internal ExtensionXml LegendPart;
    internal ShapeElementReader FramePart;
    internal override void ReadXml(ElementNode element)
    {
        int key = 14;
        // Base content is read from the same element that the rest of this method reads from.
        base.ReadXml(element);
        if (element.bbg(DataNodeSerializer.AxisElementName, element.NamespaceURI) != null)
        {
            TitlePart = new DataNodeSerializer();
            TitlePart.ReadNode(element);
        }
        ChartNode = element.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), element.NamespaceURI);
        if (element.bbg(ExtensionXml.extensionName, element.NamespaceURI) != null)
        {
            LegendPart = new ExtensionXml();
            LegendPart.ReadXml(element);
        }
        // Clearing csj makes a second read replace the series instead of adding to them. Each
        // series reads its own node before BuildListField is set to this part.
        csj.Clear();
        ElementNode[] array = element.bbj(ChartSeries3.fwa, element.NamespaceURI);
        foreach (ElementNode node in array)
        {
            ChartSeries3 series = new ChartSeries3();
            series.ReadXml(node);
            series.BuildListField = this;
            csj.Add(series);
        }
        if (element.bbg(ShapeElementReader.elementName, element.NamespaceURI) != null)
        {
            FramePart = new ShapeElementReader();
            FramePart.LoadChildren(element);
        }
    }
    internal override void __n5feceb66ffc86f38d952786c(ElementNode element)
    {
        int key = 7;
        // Writing happens beneath the node that __n7902699be42c8a8e46fbbb45 returns, and the base
        // class writes its content there first.
        element = element.__n7902699be42c8a8e46fbbb45(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), element.NamespaceURI);
        base.__n5feceb66ffc86f38d952786c(element);
        // Only 3 or 4 series are accepted, and 2 or 5 throw ProcessingException. By then the base
        // content is already written but no series are.
        if (csj.Count < 3 || csj.Count > 4)
        {
            throw new ProcessingException(Spire.Presentation.Collections.AnimationEffectCollection.b("", key));
        }
        foreach (ChartSeries3 series in csj)
        {
            series.__n5feceb66ffc86f38d952786c(element);
        }
        if (TitlePart != null)
        {
            TitlePart.WriteNode(element);
        }
        if (LegendPart != null)
        {
            LegendPart.WriteXml(element);
        }
        if (FramePart != null)
        {
            FramePart.SaveChildren(element);
        }
        // The csk items go after the optional parts and before the raw ChartNode, which is
        // appended last.
        foreach (AxisIdElement point in csk)
        {
            point.hcf(element);
        }
        if (ChartNode != null)
        {
            element.AppendChild(ChartNode);
        }
    }
    /// <summary>
    /// Adds an empty series to csj and returns it. With 3 series read, one call gives 4 and writing
    /// still succeeds, while a second call makes 5 and the writer throws.
    /// </summary>
    internal override AnimationNodeBase __n5feceb66ffc86f38d952786c()
    {
        ChartSeries3 series = new ChartSeries3();
        csj.Add(series);
        return series;
    }
    internal override Spire.Presentation.Charts.ChartType GetChartType()
    {
        return Spire.Presentation.Charts.ChartType.StockHighLowClose;
    }
    internal override void __n5feceb66ffc86f38d952786c(Spire.Presentation.Charts.ChartType chartType, EffectCollectionSerializer effects)
    {
    }
}
