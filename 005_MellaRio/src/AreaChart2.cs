/*
 * Holds one area-chart element of a chart document and moves it between three forms: ReadXml fills
 * the fields from an XML node, ToXml writes them back as markup under a tag the caller names, and
 * ToBytes writes them as records keyed by ElementIds. Each child part is its own ChartElement that
 * parses and writes itself, so this class only routes children by tag name and fixes the output
 * order. Series and axis ids may repeat, and every other part holds at most one instance.
 */
using System.Collections.Generic;
using System.Xml;

internal class AreaChart2 : ChartElement
{
    /// <summary>
    /// Single-valued parts stay null until ReadXml meets their tag, and ToXml leaves out any that
    /// are still null.
    /// </summary>
    internal GroupingElement Grouping;
    internal BooleanValue VaryColors;
    internal List<LineSeries> Series;
    internal DataLabels Labels;
    internal Gridlines DropLines;
    internal GapWidth GapDepth;
    internal List<IdValue> AxisIds;
    internal ExtensionList Extensions;

    /// <summary>
    /// Only the two lists are created here, so ToXml and ToBytes can walk them even if ReadXml
    /// never ran or found no ser or axId children.
    /// </summary>
    internal AreaChart2()
    {
        this.Series = new List<LineSeries>();
        this.AxisIds = new List<IdValue>();
    }

    /// <summary>
    /// Writes records in a fixed order that does not depend on the order children were read in.
    /// Extensions gets no record here, so it is carried only through ReadXml and ToXml.
    /// </summary>
    internal override byte[] ToBytes()
    {
        this.WriteElement(ElementIds.AreaChartGrouping, this.Grouping);
        this.WriteElement(ElementIds.AreaChartVaryColors, this.VaryColors);
        this.WriteElements<LineSeries>(ElementIds.AreaChartSeries, this.Series);
        this.WriteElement(ElementIds.AreaChartLabels, this.Labels);
        this.WriteElement(ElementIds.AreaChartDropLines, this.DropLines);
        this.WriteElement(ElementIds.AreaChartGapDepth, this.GapDepth);
        this.WriteElements<IdValue>(ElementIds.AreaChartAxisIds, this.AxisIds);
        return this.recordWriter.ToArray();
    }

    /// <summary>
    /// Children are matched by LocalName, so any namespace prefix is ignored, and unknown tags are
    /// skipped without error. A repeated single-valued tag replaces the earlier instance, while ser
    /// and axId entries are appended in document order.
    /// </summary>
    internal override void ReadXml(XmlNode node)
    {
        base.ReadXml(node);
        foreach (XmlNode child in node.ChildNodes)
        {
            switch (child.LocalName)
            {
                case "grouping":
                    this.Grouping = new GroupingElement();
                    this.Grouping.ReadXml(child);
                    break;
                case "varyColors":
                    this.VaryColors = new BooleanValue();
                    this.VaryColors.ReadXml(child);
                    break;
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
                case "gapDepth":
                    this.GapDepth = new GapWidth();
                    this.GapDepth.ReadXml(child);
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
    /// Wraps the children in an open and close tag named by the caller, in a fixed order, skipping
    /// null parts and null list entries. For example, children read as ser, axId, ser come out as
    /// ser, ser, axId. GapDepth is written through ToXmlString, unlike the other parts.
    /// </summary>
    internal override string ToXml(string tagName)
    {
        this.xmlBuilder.Append("<");
        this.xmlBuilder.Append(tagName);
        this.xmlBuilder.Append(">");
        if (this.Grouping != null)
        {
            this.xmlBuilder.Append(this.Grouping.ToXml("c:grouping"));
        }
        if (this.VaryColors != null)
        {
            this.xmlBuilder.Append(this.VaryColors.ToXml("c:varyColors"));
        }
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
        if (this.GapDepth != null)
        {
            this.xmlBuilder.Append(this.GapDepth.ToXmlString("c:gapDepth"));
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
