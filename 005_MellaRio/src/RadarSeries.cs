/*
 * Models one series of a radar chart, with index, order, text, shape, marker, per-point entries,
 * labels, categories and values. It follows the same read, write and record pattern as LineSeries
 * but has no trendline, error bar or smooth fields. ReadXml fills the fields by tag, ToXml writes
 * them back in fixed order, and ToBytes writes ElementIds-keyed records.
 */
using System.Collections.Generic;
using System.Xml;

internal class RadarSeries : ChartElement
{
    internal IdValue Index;
    internal IdValue Order;
    internal SeriesText Text;
    internal ShapeProperties ShapeProps;
    internal Marker Marker;
    internal List<DataPoint3> DataPoints;
    internal DataLabels Labels;
    internal CategorySource Categories;
    internal ErrorAmount Values;
    internal ExtensionList Extensions;

    /// <summary>
    /// DataPoints is the only repeatable part, so it is the only field created up front; ToXml and
    /// ToBytes can walk it without a null check.
    /// </summary>
    internal RadarSeries()
    {
        this.DataPoints = new List<DataPoint3>();
    }

    /// <summary>
    /// Writes index, order, text, shape, marker, data points, labels, categories and values in that
    /// order. ShapeProps goes through WriteShapeProperties, and Extensions has no record.
    /// </summary>
    internal override byte[] ToBytes()
    {
        this.WriteElement(ElementIds.RadarSeriesIndex, this.Index);
        this.WriteElement(ElementIds.RadarSeriesOrder, this.Order);
        this.WriteElement(ElementIds.RadarSeriesText, this.Text);
        this.WriteShapeProperties(ElementIds.RadarSeriesShapeProps, this.ShapeProps);
        this.WriteElement(ElementIds.RadarSeriesMarker, this.Marker);
        this.WriteElements<DataPoint3>(ElementIds.RadarSeriesDataPoints, this.DataPoints);
        this.WriteElement(ElementIds.RadarSeriesLabels, this.Labels);
        this.WriteElement(ElementIds.RadarSeriesCategories, this.Categories);
        this.WriteElement(ElementIds.RadarSeriesValues, this.Values);
        return this.recordWriter.ToArray();
    }

    /// <summary>
    /// Child tags are matched by LocalName. dPt children append in document order, any other known
    /// tag replaces an earlier instance, and tags with no case here, such as trendline or errBars,
    /// are ignored for this series.
    /// </summary>
    internal override void ReadXml(XmlNode node)
    {
        base.ReadXml(node);
        foreach (XmlNode child in node.ChildNodes)
        {
            switch (child.LocalName)
            {
                case "idx":
                    this.Index = new IdValue();
                    this.Index.LoadFromXml(child);
                    break;
                case "order":
                    this.Order = new IdValue();
                    this.Order.LoadFromXml(child);
                    break;
                case "tx":
                    this.Text = new SeriesText();
                    this.Text.ReadXml(child);
                    break;
                case "spPr":
                    this.ShapeProps = new ShapeProperties();
                    this.ShapeProps.ParseXml(child);
                    break;
                case "marker":
                    this.Marker = new Marker();
                    this.Marker.ReadXml(child);
                    break;
                case "dPt":
                    DataPoint3 point = new DataPoint3();
                    point.ReadXml(child);
                    this.DataPoints.Add(point);
                    break;
                case "dLbls":
                    this.Labels = new DataLabels();
                    this.Labels.ReadXml(child);
                    break;
                case "cat":
                    this.Categories = new CategorySource();
                    this.Categories.LoadFromXml(child);
                    break;
                case "val":
                    this.Values = new ErrorAmount();
                    this.Values.LoadFromXml(child);
                    break;
                case "extLst":
                    this.Extensions = new ExtensionList();
                    this.Extensions.ReadXml(child);
                    break;
            }
        }
    }

    /// <summary>
    /// Writes parts in a fixed order and omits nulls. ShapeProperties supplies its own tag, and cat
    /// and val are written through ToXmlString rather than ToXml.
    /// </summary>
    internal override string ToXml(string tagName)
    {
        this.xmlBuilder.Append("<");
        this.xmlBuilder.Append(tagName);
        this.xmlBuilder.Append(">");
        if (this.Index != null)
        {
            this.xmlBuilder.Append(this.Index.ToXml("c:idx"));
        }
        if (this.Order != null)
        {
            this.xmlBuilder.Append(this.Order.ToXml("c:order"));
        }
        if (this.Text != null)
        {
            this.xmlBuilder.Append(this.Text.ToXml("c:tx"));
        }
        if (this.ShapeProps != null)
        {
            this.xmlBuilder.Append(this.ShapeProps.ToXml());
        }
        if (this.Marker != null)
        {
            this.xmlBuilder.Append(this.Marker.ToXml("c:marker"));
        }
        for (int i = 0; i < this.DataPoints.Count; i++)
        {
            DataPoint3 point = this.DataPoints[i];
            if (point != null)
            {
                this.xmlBuilder.Append(point.ToXml("c:dPt"));
            }
        }
        if (this.Labels != null)
        {
            this.xmlBuilder.Append(this.Labels.ToXml("c:dLbls"));
        }
        if (this.Categories != null)
        {
            this.xmlBuilder.Append(this.Categories.ToXmlString("c:cat"));
        }
        if (this.Values != null)
        {
            this.xmlBuilder.Append(this.Values.ToXmlString("c:val"));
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
