/*
 * Loads and saves a surface chart XML element. On read it rebuilds the series list, the band and
 * chart-data parts and one raw child element. On write it puts them inside a new child element.
 * The chart-data part's aapy flag decides whether the chart reports Contour or ContourNoColor.
 */
using Spire.Presentation.Collections;
using Spire.Presentation.Charts;

internal class SurfaceChartSerializer : sprᵲ
{
    internal const string SurfaceChartTag = "surfaceChart";
    internal SurfaceBandsSerializer Bands;
    internal XmlElementNode Element;
    internal SurfaceChartData ChartData;

    internal override void ReadXml(XmlElementNode node)
    {
        base.ReadXml(node);
        if (node.ᜀ(SurfaceBandsSerializer.ule, node.NamespaceURI) != null)
        {
            Bands = new SurfaceBandsSerializer();
            Bands.ᜁ(node);
        }
        Element = node.ᜀ(TextLineFormatCollection.b("", 0), node.NamespaceURI);
        // Cleared before the loop so only series from this element remain, and each one is linked
        // back through ebn.
        eyy.Clear();
        XmlElementNode[] seriesNodes = node.ᜃ(SurfaceSeries.ᜃ, node.NamespaceURI);
        for (int i = 0; i < seriesNodes.Length; i++)
        {
            SurfaceSeries series = new SurfaceSeries();
            series.ᜁ(seriesNodes[i]);
            series.ebn = this;
            eyy.Add(series);
        }
        if (node.ᜀ(SurfaceChartData.aapz, node.NamespaceURI) != null)
        {
            ChartData = new SurfaceChartData();
            ChartData.ᜁ(node);
        }
    }

    internal override void WriteXml(XmlElementNode node)
    {
        // Rebinding node makes the writes below go inside the new child. The write order (chart
        // data, series, bands, raw element) differs from the read order.
        node = node.ᜇ(TextLineFormatCollection.b("", 2), node.NamespaceURI);
        base.WriteXml(node);
        if (ChartData != null)
        {
            ChartData.ᜀ(node);
        }
        foreach (SurfaceSeries series in eyy)
        {
            series.ᜀ(node);
        }
        if (Bands != null)
        {
            Bands.ᜀ(node);
        }
        if (Element != null)
        {
            node.AppendChild(Element);
        }
    }

    internal override SeriesBase CreateSeries()
    {
        SurfaceSeries series = new SurfaceSeries();
        eyy.Add(series);
        return series;
    }

    internal override ChartType GetChartType()
    {
        // A missing ChartData counts as Contour, the same as aapy being false.
        if (ChartData == null || !ChartData.aapy)
        {
            return ChartType.Contour;
        }
        return ChartType.ContourNoColor;
    }

    internal override void SetChartType(ChartType chartType, PresentationWriter writer)
    {
        // Only ContourNoColor changes anything: it replaces ChartData with a new one whose aapy is
        // true. Any other type leaves ChartData as it is.
        if (chartType == ChartType.ContourNoColor)
        {
            ChartData = new SurfaceChartData();
            ChartData.aapy = true;
        }
    }
}
