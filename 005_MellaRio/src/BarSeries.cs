/*
 * Represents one bar-chart series: its idx and order, title text, shape properties,
 * invertIfNegative flag, picture options, per-point overrides, labels, trendlines, error bars,
 * category and value data, bar shape and extensions. BarChart creates one BarSeries per ser child
 * and calls ReadXml on it, then later calls ToXmlString or ToBinary to write it out. ReadXml
 * chooses each child by a hash of its local name, confirmed by string equality. Single-valued
 * children replace the earlier object when repeated, while dPt and trendline children are
 * appended. Both writers use a fixed order that does not depend on the read order.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Xml;

internal class BarSeries : ChartElement
{
    internal IdValue Index;

    internal IdValue Order;

    internal SeriesText Text;

    internal ShapeProperties Format;

    internal BooleanValue InvertIfNegative;

    internal PictureOptions PictureFormat;

    /// <summary>
    /// Holds one DataPoint3 per dPt child, in document order. The list is created by the
    /// constructor, so it starts empty.
    /// </summary>
    internal System.Collections.Generic.List<DataPoint3> DataPoints;

    internal DataLabels Labels;

    /// <summary>
    /// Holds one Trendline per trendline child, appended in read order. It is also created empty by
    /// the constructor.
    /// </summary>
    internal System.Collections.Generic.List<Trendline> Trendlines;

    internal ErrorBars ErrorBarData;

    internal CategorySource Categories;

    /// <summary>
    /// Values uses the ErrorAmount type. It is read from the val child element and written back as
    /// c:val.
    /// </summary>
    internal ErrorAmount Values;

    internal ChartShape Shape;

    internal ExtensionList Extensions;

    internal BarSeries() : base()
    {
        this.DataPoints = new System.Collections.Generic.List<DataPoint3>();
        this.Trendlines = new System.Collections.Generic.List<Trendline>();
    }

    internal override byte[] ToBinary()
    {
        // Single fields go through vmethod_36 one call each, Format goes through method_11, and
        // each of the two lists goes to vmethod_37 in a single call rather than the per-item loop
        // used in BarChart.
        this.vmethod_36(ElementIds.byte_421, this.Index);
        this.vmethod_36(ElementIds.byte_422, this.Order);
        this.vmethod_36(ElementIds.byte_423, this.Text);
        this.method_11(ElementIds.byte_424, this.Format);
        this.vmethod_36(ElementIds.byte_425, this.InvertIfNegative);
        this.vmethod_36(ElementIds.byte_426, this.PictureFormat);
        this.vmethod_37<DataPoint3>(ElementIds.byte_427, this.DataPoints);
        this.vmethod_36(ElementIds.byte_428, this.Labels);
        this.vmethod_37<Trendline>(ElementIds.byte_429, this.Trendlines);
        this.vmethod_36(ElementIds.byte_430, this.ErrorBarData);
        this.vmethod_36(ElementIds.byte_431, this.Categories);
        this.vmethod_36(ElementIds.byte_432, this.Values);
        this.vmethod_36(ElementIds.byte_433, this.Shape);
        return base.class61_0.method_92();
    }

    internal override void ReadXml(XmlNode node)
    {
        base.vmethod_7(node);
        XmlNodeList childNodes = node.ChildNodes;
        // Children are identified by LocalName only, and any name that matches no case is skipped
        // with continue.
        foreach (XmlNode child in childNodes)
        {
            string name = child.LocalName;
            uint num = NameHasher.smethod_0(name);
            // Each case must be placed in the hash band its value falls in, or it will never be
            // tested. The string comparison inside a case is the final check, so a colliding name
            // is ignored rather than misread.
            if (num <= 2281685117u)
            {
                if (num <= 777508719u)
                {
                    switch (num)
                    {
                    case 777508719u: // "extLst"
                        if (!(name == "extLst"))
                        {
                            continue;
                        }
                        this.Extensions = new ExtensionList();
                        this.Extensions.vmethod_7(child);
                        continue;
                    case 187049056u: // "spPr"
                        if (!(name == "spPr"))
                        {
                            continue;
                        }
                        // spPr is parsed with ParseXml. On output, vmethod_5 is called with no
                        // element name, so that text comes from ShapeProperties itself.
                        this.Format = new ShapeProperties();
                        this.Format.ParseXml(child);
                        continue;
                    case 108289031u: // "cat"
                        if (!(name == "cat"))
                        {
                            continue;
                        }
                        // cat and val are loaded with LoadFromXml, not ReadXml.
                        this.Categories = new CategorySource();
                        this.Categories.LoadFromXml(child);
                        continue;
                    default:
                        continue;
                    }
                }
                else if (num <= 1932267671u)
                {
                    switch (num)
                    {
                    case 1932267671u: // "order"
                        if (!(name == "order"))
                        {
                            continue;
                        }
                        this.Order = new IdValue();
                        this.Order.LoadFromXml(child);
                        continue;
                    case 1363500993u: // "tx"
                        if (!(name == "tx"))
                        {
                            continue;
                        }
                        this.Text = new SeriesText();
                        this.Text.ReadXml(child);
                        continue;
                    default:
                        continue;
                    }
                }
                else
                {
                    // In this upper band only the invertIfNegative and idx hashes are accepted.
                    if (num != 2244988232u)
                    {
                        if (num != 2281685117u)
                        {
                            continue;
                        }
                        if (name == "invertIfNegative")
                        {
                            this.InvertIfNegative = new BooleanValue();
                            this.InvertIfNegative.vmethod_7(child);
                            continue;
                        }
                        continue;
                    }
                    else
                    {
                        if (name == "idx")
                        {
                            this.Index = new IdValue();
                            this.Index.LoadFromXml(child);
                            continue;
                        }
                        continue;
                    }
                }
            }
            else if (num <= 3420898462u)
            {
                if (num != 2485516156u)
                {
                    // This band holds the val, shape and errBars hashes.
                    if (num != 2646858022u)
                    {
                        if (num != 3420898462u)
                        {
                            continue;
                        }
                        if (name == "errBars")
                        {
                            this.ErrorBarData = new ErrorBars();
                            this.ErrorBarData.LoadFromXml(child);
                            continue;
                        }
                        continue;
                    }
                    else
                    {
                        if (name == "shape")
                        {
                            this.Shape = new ChartShape();
                            this.Shape.ReadXml(child);
                            continue;
                        }
                        continue;
                    }
                }
                else
                {
                    // val is a child element here, not an attribute, and it fills Values. A second
                    // val child replaces the first.
                    if (name == "val")
                    {
                        this.Values = new ErrorAmount();
                        this.Values.LoadFromXml(child);
                        continue;
                    }
                    continue;
                }
            }
            else if (num <= 3636786672u)
            {
                if (num != 3597540906u)
                {
                    if (num != 3636786672u)
                    {
                        continue;
                    }
                    if (name == "dLbls")
                    {
                        this.Labels = new DataLabels();
                        this.Labels.ReadXml(child);
                        continue;
                    }
                    continue;
                }
                else
                {
                    // Each trendline child adds a new entry, so several trendlines on one series
                    // are all kept.
                    if (name == "trendline")
                    {
                        Trendline trendline = new Trendline();
                        trendline.ReadXml(child);
                        this.Trendlines.Add(trendline);
                        continue;
                    }
                    continue;
                }
            }
            else if (num != 3695466865u)
            {
                if (num != 3849979031u)
                {
                    continue;
                }
                // Each dPt child adds a new DataPoint3, and points keep their document order.
                if (name == "dPt")
                {
                    DataPoint3 point = new DataPoint3();
                    point.ReadXml(child);
                    this.DataPoints.Add(point);
                    continue;
                }
                continue;
            }
            else
            {
                // pictureOptions is the last accepted name, reached through the final else branch
                // of the hash tests.
                if (name == "pictureOptions")
                {
                    this.PictureFormat = new PictureOptions();
                    this.PictureFormat.ReadXml(child);
                    continue;
                }
                continue;
            }
        }
    }

    internal override string ToXmlString(string elementName)
    {
        // The series element is built in the inherited stringBuilder_0. Null fields and null list
        // entries are skipped, and the order runs from idx through to extLst.
        base.stringBuilder_0.Append("<");
        base.stringBuilder_0.Append(elementName);
        base.stringBuilder_0.Append(">");
        if (this.Index != null)
        {
            base.stringBuilder_0.Append(this.Index.ToXml("c:idx"));
        }
        if (this.Order != null)
        {
            base.stringBuilder_0.Append(this.Order.ToXml("c:order"));
        }
        if (this.Text != null)
        {
            base.stringBuilder_0.Append(this.Text.ToXml("c:tx"));
        }
        if (this.Format != null)
        {
            // Format has no element name passed in here, unlike every other child.
            base.stringBuilder_0.Append(this.Format.vmethod_5());
        }
        if (this.InvertIfNegative != null)
        {
            base.stringBuilder_0.Append(this.InvertIfNegative.vmethod_6("c:invertIfNegative"));
        }
        if (this.PictureFormat != null)
        {
            base.stringBuilder_0.Append(this.PictureFormat.ToXml("c:pictureOptions"));
        }
        for (int i = 0; i < this.DataPoints.Count; i++)
        {
            // Null points are skipped silently, so a list that holds only nulls yields no c:dPt
            // elements.
            DataPoint3 point = this.DataPoints[i];
            if (point != null)
            {
                base.stringBuilder_0.Append(point.ToXml("c:dPt"));
            }
        }
        if (this.Labels != null)
        {
            base.stringBuilder_0.Append(this.Labels.ToXml("c:dLbls"));
        }
        for (int j = 0; j < this.Trendlines.Count; j++)
        {
            Trendline trendline = this.Trendlines[j];
            if (trendline != null)
            {
                base.stringBuilder_0.Append(trendline.ToXml("c:trendline"));
            }
        }
        if (this.ErrorBarData != null)
        {
            base.stringBuilder_0.Append(this.ErrorBarData.ToXmlString("c:errBars"));
        }
        if (this.Categories != null)
        {
            base.stringBuilder_0.Append(this.Categories.ToXmlString("c:cat"));
        }
        if (this.Values != null)
        {
            base.stringBuilder_0.Append(this.Values.ToXmlString("c:val"));
        }
        if (this.Shape != null)
        {
            base.stringBuilder_0.Append(this.Shape.ToXmlString("c:shape"));
        }
        // Extensions comes last, after shape, as in BarChart.
        if (this.Extensions != null)
        {
            base.stringBuilder_0.Append(this.Extensions.vmethod_6("c:extLst"));
        }
        base.stringBuilder_0.Append("</");
        base.stringBuilder_0.Append(elementName);
        base.stringBuilder_0.Append(">");
        return base.stringBuilder_0.ToString();
    }
}
