/*
 * Holds a radar chart element: its style, color-variation flag, series, labels, axis ids and
 * extensions. ReadXml sorts the node's children into these fields by tag name, ToXml writes them
 * back inside a caller-named tag, and ToBytes writes ElementIds-keyed records. Series and axis ids
 * are lists; the rest are single parts that stay null until read.
 */
using System.Collections.Generic;
using System.Xml;

internal class RadarChart : ChartElement
{
    internal RadarStyleElement RadarStyle;
    internal BooleanValue VaryColors;
    internal List<RadarSeries> Series;
    internal DataLabels Labels;
    internal List<IdValue> AxisIds;
    internal ExtensionList Extensions;

    /// <summary>
    /// Creating both lists here lets ToXml and ToBytes walk them even when ReadXml never ran or
    /// found no ser or axId children.
    /// </summary>
    internal RadarChart()
    {
        this.Series = new List<RadarSeries>();
        this.AxisIds = new List<IdValue>();
    }

    /// <summary>
    /// Record order is style, vary colors, series, labels, then axis ids; Extensions has no record
    /// and travels only through XML.
    /// </summary>
    internal override byte[] ToBytes()
    {
        this.WriteElement(ElementIds.RadarChartStyle, this.RadarStyle);
        this.WriteElement(ElementIds.RadarChartVaryColors, this.VaryColors);
        this.WriteElements<RadarSeries>(ElementIds.RadarChartSeries, this.Series);
        this.WriteElement(ElementIds.RadarChartLabels, this.Labels);
        this.WriteElements<IdValue>(ElementIds.RadarChartAxisIds, this.AxisIds);
        return this.recordWriter.ToArray();
    }

    /// <summary>
    /// LocalName matching ignores the namespace prefix, and unknown tags are dropped. A second
    /// radarStyle, varyColors, dLbls or extLst replaces the first, while ser and axId entries
    /// append in document order.
    /// </summary>
    internal override void ReadXml(XmlNode node)
    {
        base.ReadXml(node);
        foreach (XmlNode child in node.ChildNodes)
        {
            switch (child.LocalName)
            {
                case "radarStyle":
                    this.RadarStyle = new RadarStyleElement();
                    this.RadarStyle.ReadXml(child);
                    break;
                case "varyColors":
                    this.VaryColors = new BooleanValue();
                    this.VaryColors.ReadXml(child);
                    break;
                case "ser":
                    RadarSeries series = new RadarSeries();
                    series.ReadXml(child);
                    this.Series.Add(series);
                    break;
                case "dLbls":
                    this.Labels = new DataLabels();
                    this.Labels.ReadXml(child);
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
    /// Output order is set by this method, not by the order read: two series read as ser, axId, ser
    /// come out as ser, ser, axId. Null single parts and null list entries are skipped.
    /// </summary>
    internal override string ToXml(string tagName)
    {
        this.xmlBuilder.Append("<");
        this.xmlBuilder.Append(tagName);
        this.xmlBuilder.Append(">");
        if (this.RadarStyle != null)
        {
            this.xmlBuilder.Append(this.RadarStyle.ToXml("c:radarStyle"));
        }
        if (this.VaryColors != null)
        {
            this.xmlBuilder.Append(this.VaryColors.ToXml("c:varyColors"));
        }
        for (int i = 0; i < this.Series.Count; i++)
        {
            RadarSeries series = this.Series[i];
            if (series != null)
            {
                this.xmlBuilder.Append(series.ToXml("c:ser"));
            }
        }
        if (this.Labels != null)
        {
            this.xmlBuilder.Append(this.Labels.ToXml("c:dLbls"));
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
