/*
 * Holds a stock chart element: a list of series, labels, drop lines, high-low lines, up-down bars,
 * axis ids and extensions. ReadXml fills these from the node's children by tag, ToXml writes them
 * back inside a caller-named tag in a fixed order, and ToBytes writes ElementIds-keyed records.
 * Its series use the same LineSeries class as AreaChart2.
 */
using System.Collections.Generic;
using System.Xml;

internal class StockChart : ChartElement
{
    internal List<LineSeries> Series;
    internal DataLabels Labels;
    /// <summary>
    /// DropLines and HiLowLines share the Gridlines type, so only the tag read or written tells
    /// them apart.
    /// </summary>
    internal Gridlines DropLines;
    internal Gridlines HiLowLines;
    internal UpDownBars UpDown;
    internal List<IdValue> AxisIds;
    internal ExtensionList Extensions;

    /// <summary>
    /// Both lists exist from construction, so the loops in ToXml and the list writes in ToBytes
    /// never meet a null list.
    /// </summary>
    internal StockChart()
    {
        this.Series = new List<LineSeries>();
        this.AxisIds = new List<IdValue>();
    }

    /// <summary>
    /// Records go out as series, labels, drop lines, high-low lines, up-down bars, then axis ids;
    /// Extensions has no record.
    /// </summary>
    internal override byte[] ToBytes()
    {
        this.WriteElements<LineSeries>(ElementIds.StockChartSeries, this.Series);
        this.WriteElement(ElementIds.StockChartLabels, this.Labels);
        this.WriteElement(ElementIds.StockChartDropLines, this.DropLines);
        this.WriteElement(ElementIds.StockChartHiLowLines, this.HiLowLines);
        this.WriteElement(ElementIds.StockChartUpDownBars, this.UpDown);
        this.WriteElements<IdValue>(ElementIds.StockChartAxisIds, this.AxisIds);
        return this.recordWriter.ToArray();
    }

    /// <summary>
    /// Children are matched by LocalName, and unknown tags are ignored. A repeated dLbls,
    /// dropLines, hiLowLines, upDownBars or extLst replaces the previous one, while ser and axId
    /// entries append in order.
    /// </summary>
    internal override void ReadXml(XmlNode node)
    {
        base.ReadXml(node);
        foreach (XmlNode child in node.ChildNodes)
        {
            switch (child.LocalName)
            {
                case "ser":
                    LineSeries series = new LineSeries();
                    series.ReadXml(child);
                    this.Series.Add(series);
                    break;
                case "dLbls":
                    this.Labels = new DataLabels();
                    this.Labels.ReadXml(child);
                    break;
                case "dropLines":
                    this.DropLines = new Gridlines();
                    this.DropLines.ReadXml(child);
                    break;
                case "hiLowLines":
                    this.HiLowLines = new Gridlines();
                    this.HiLowLines.ReadXml(child);
                    break;
                case "upDownBars":
                    this.UpDown = new UpDownBars();
                    this.UpDown.ReadXml(child);
                    break;
                case "axId":
                    IdValue axisId = new IdValue();
                    axisId.LoadFromXml(child);
                    this.AxisIds.Add(axisId);
                    break;
                case "extLst":
                    this.Extensions = new ExtensionList();
                    this.Extensions.ReadXml(child);
                    break;
            }
        }
    }

    /// <summary>
    /// Null parts and list entries are skipped, and the order is fixed here: hiLowLines read before
    /// dropLines still comes out after it.
    /// </summary>
    internal override string ToXml(string tagName)
    {
        this.xmlBuilder.Append("<");
        this.xmlBuilder.Append(tagName);
        this.xmlBuilder.Append(">");
        for (int i = 0; i < this.Series.Count; i++)
        {
            LineSeries series = this.Series[i];
            if (series != null)
            {
                this.xmlBuilder.Append(series.ToXml("c:ser"));
            }
        }
        if (this.Labels != null)
        {
            this.xmlBuilder.Append(this.Labels.ToXml("c:dLbls"));
        }
        if (this.DropLines != null)
        {
            this.xmlBuilder.Append(this.DropLines.ToXml("c:dropLines"));
        }
        if (this.HiLowLines != null)
        {
            this.xmlBuilder.Append(this.HiLowLines.ToXml("c:hiLowLines"));
        }
        if (this.UpDown != null)
        {
            this.xmlBuilder.Append(this.UpDown.ToXml("c:upDownBars"));
        }
        for (int i = 0; i < this.AxisIds.Count; i++)
        {
            IdValue axisId = this.AxisIds[i];
            if (axisId != null)
            {
                this.xmlBuilder.Append(axisId.ToXml("c:axId"));
            }
        }
        if (this.Extensions != null)
        {
            this.xmlBuilder.Append(this.Extensions.ToXml("c:extLst"));
        }
        this.xmlBuilder.Append("</");
        this.xmlBuilder.Append(tagName);
        this.xmlBuilder.Append(">");
        return this.xmlBuilder.ToString();
    }
}
