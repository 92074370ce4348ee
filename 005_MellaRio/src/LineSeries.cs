/*
 * Models one series, used by both AreaChart2 and StockChart, with its index, order, text, shape,
 * marker, per-point entries, labels, trendlines, error bars, categories and values. ReadXml fills
 * the fields from the series node, ToXml writes them back as markup, and ToBytes writes them as
 * ElementIds-keyed records. Each part parses and writes itself, so this class only routes children
 * by tag and fixes the order.
 */
using System.Collections.Generic;
using System.Xml;

internal class LineSeries : ChartElement
{
    internal IdValue Index;
    internal IdValue Order;
    internal SeriesText Text;
    internal ShapeProperties ShapeProps;
    internal Marker Marker;
    internal List<DataPoint3> DataPoints;
    internal DataLabels Labels;
    internal List<Trendline> Trendlines;
    internal ErrorBars Errors;
    internal CategorySource Categories;
    internal ErrorAmount Values;
    internal BooleanValue Smooth;
    internal ExtensionList Extensions;

    /// <summary>
    /// Creates the two repeatable lists up front so that the loops in ToXml and the list writes in
    /// ToBytes always have a list to walk; the other parts stay null until read.
    /// </summary>
    internal LineSeries()
    {
        this.DataPoints = new List<DataPoint3>();
        this.Trendlines = new List<Trendline>();
    }

    /// <summary>
    /// Records go out in a fixed order from Index through Smooth. ShapeProps goes through
    /// WriteShapeProperties rather than WriteElement, and Extensions gets no record, so it is kept
    /// only for XML.
    /// </summary>
    internal override byte[] ToBytes()
    {
        this.WriteElement(ElementIds.LineSeriesIndex, this.Index);
        this.WriteElement(ElementIds.LineSeriesOrder, this.Order);
        this.WriteElement(ElementIds.LineSeriesText, this.Text);
        this.WriteShapeProperties(ElementIds.LineSeriesShapeProps, this.ShapeProps);
        this.WriteElement(ElementIds.LineSeriesMarker, this.Marker);
        this.WriteElements<DataPoint3>(ElementIds.LineSeriesDataPoints, this.DataPoints);
        this.WriteElement(ElementIds.LineSeriesLabels, this.Labels);
        this.WriteElements<Trendline>(ElementIds.LineSeriesTrendlines, this.Trendlines);
        this.WriteElement(ElementIds.LineSeriesErrorBars, this.Errors);
        this.WriteElement(ElementIds.LineSeriesCategories, this.Categories);
        this.WriteElement(ElementIds.LineSeriesValues, this.Values);
        this.WriteElement(ElementIds.LineSeriesSmooth, this.Smooth);
        return this.recordWriter.ToArray();
    }

    /// <summary>
    /// Routes on LocalName, ignoring prefixes and unknown tags. dPt and trendline children
    /// accumulate in document order; every other tag creates a fresh instance that replaces any
    /// earlier one of the same tag. spPr is read through ParseXml, and errBars, cat and val through
    /// LoadFromXml, since those are the readers those classes are called with.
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
                case "trendline":
                    Trendline trendline = new Trendline();
                    trendline.ReadXml(child);
                    this.Trendlines.Add(trendline);
                    break;
                case "errBars":
                    this.Errors = new ErrorBars();
                    this.Errors.LoadFromXml(child);
                    break;
                case "cat":
                    this.Categories = new CategorySource();
                    this.Categories.LoadFromXml(child);
                    break;
                case "val":
                    this.Values = new ErrorAmount();
                    this.Values.LoadFromXml(child);
                    break;
                case "smooth":
                    this.Smooth = new BooleanValue();
                    this.Smooth.ReadXml(child);
                    break;
                case "extLst":
                    this.Extensions = new ExtensionList();
                    this.Extensions.ReadXml(child);
                    break;
            }
        }
    }

    /// <summary>
    /// Writes children in a fixed order regardless of the order they were read, leaving out null
    /// parts and null list entries.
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
            // ShapeProperties is given no tag name, so the element name it writes is decided
            // inside that class rather than here.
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
        for (int i = 0; i < this.Trendlines.Count; i++)
        {
            Trendline trendline = this.Trendlines[i];
            if (trendline != null)
            {
                this.xmlBuilder.Append(trendline.ToXml("c:trendline"));
            }
        }
        // Error bars, categories and values are written through ToXmlString, while the other parts
        // use ToXml.
        if (this.Errors != null)
        {
            this.xmlBuilder.Append(this.Errors.ToXmlString("c:errBars"));
        }
        if (this.Categories != null)
        {
            this.xmlBuilder.Append(this.Categories.ToXmlString("c:cat"));
        }
        if (this.Values != null)
        {
            this.xmlBuilder.Append(this.Values.ToXmlString("c:val"));
        }
        if (this.Smooth != null)
        {
            this.xmlBuilder.Append(this.Smooth.ToXml("c:smooth"));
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
