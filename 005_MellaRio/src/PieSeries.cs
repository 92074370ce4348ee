/*
 * Represents one series in a pie chart: its idx and order, title text, shape properties,
 * explosion, per-point overrides, labels, category and value data, and extensions. OfPieChart
 * creates one PieSeries per ser child and calls ReadXml on it. That method matches each child by a
 * hash of its local name checked against the literal name, replaces single fields when a child
 * repeats, and appends every dPt child to DataPoints. ToXmlString and ToBinary later emit the same
 * data in a fixed order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml;

internal class PieSeries : ChartElement
{
    internal IdValue Index;

    internal IdValue Order;

    internal SeriesText Text;

    internal ShapeProperties Format;

    /// <summary>
    /// Explosion is stored as an IdValue and loaded through LoadFromXml, like Index and Order.
    /// </summary>
    internal IdValue Explosion;

    internal System.Collections.Generic.List<DataPoint3> DataPoints;

    internal DataLabels Labels;

    internal CategorySource Categories;

    internal ErrorAmount Values;

    internal ExtensionList Extensions;

    internal PieSeries() : base()
    {
        // Only DataPoints needs creating here, because it is the only list in a pie series.
        this.DataPoints = new System.Collections.Generic.List<DataPoint3>();
    }

    internal override byte[] ToBinary()
    {
        // The tags run from byte_398 to byte_406. DataPoints go out one vmethod_36 call per point,
        // while BarSeries passes its whole list to vmethod_37.
        this.vmethod_36(ElementIds.byte_398, this.Index);
        this.vmethod_36(ElementIds.byte_399, this.Order);
        this.vmethod_36(ElementIds.byte_400, this.Text);
        // Format takes method_11 instead of vmethod_36, as in BarSeries.
        this.method_11(ElementIds.byte_401, this.Format);
        this.vmethod_36(ElementIds.byte_402, this.Explosion);
        foreach (DataPoint3 point in this.DataPoints)
        {
            this.vmethod_36(ElementIds.byte_403, point);
        }
        this.vmethod_36(ElementIds.byte_404, this.Labels);
        this.vmethod_36(ElementIds.byte_405, this.Categories);
        this.vmethod_36(ElementIds.byte_406, this.Values);
        return base.class61_0.method_92();
    }

    internal override void ReadXml(XmlNode node)
    {
        base.vmethod_7(node);
        XmlNodeList childNodes = node.ChildNodes;
        // Matching uses LocalName only, and any child without a matching case is skipped.
        foreach (XmlNode child in childNodes)
        {
            string name = child.LocalName;
            uint num = NameHasher.smethod_0(name);
            // Each case must lie in the hash band its value falls in. For example, tx, extLst and
            // spPr all sit in the band above the cat hash up to the tx hash.
            if (num <= 1363500993u)
            {
                if (num <= 108289031u)
                {
                    switch (num)
                    {
                    case 108289031u: // "cat"
                        if (!(name == "cat"))
                        {
                            continue;
                        }
                        this.Categories = new CategorySource();
                        this.Categories.LoadFromXml(child);
                        continue;
                    case 45817824u: // "explosion"
                        if (!(name == "explosion"))
                        {
                            continue;
                        }
                        this.Explosion = new IdValue();
                        this.Explosion.LoadFromXml(child);
                        continue;
                    default:
                        continue;
                    }
                }
                else
                {
                    switch (num)
                    {
                    case 1363500993u: // "tx"
                        if (!(name == "tx"))
                        {
                            continue;
                        }
                        this.Text = new SeriesText();
                        this.Text.ReadXml(child);
                        continue;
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
                        this.Format = new ShapeProperties();
                        this.Format.ParseXml(child);
                        continue;
                    default:
                        continue;
                    }
                }
            }
            else if (num <= 2244988232u)
            {
                // Only order and idx are accepted in this middle band.
                if (num != 1932267671u)
                {
                    if (num != 2244988232u)
                    {
                        continue;
                    }
                    if (name == "idx")
                    {
                        this.Index = new IdValue();
                        this.Index.LoadFromXml(child);
                        continue;
                    }
                    continue;
                }
                else
                {
                    if (name == "order")
                    {
                        this.Order = new IdValue();
                        this.Order.LoadFromXml(child);
                        continue;
                    }
                    continue;
                }
            }
            else if (num != 2485516156u)
            {
                if (num != 3636786672u)
                {
                    if (num != 3849979031u)
                    {
                        continue;
                    }
                    // Every dPt child becomes a new DataPoint3, and points are kept in document
                    // order.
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
                    if (name == "dLbls")
                    {
                        this.Labels = new DataLabels();
                        this.Labels.ReadXml(child);
                        continue;
                    }
                    continue;
                }
            }
            else
            {
                // val is a child element that fills Values, and a later val child replaces the
                // earlier one.
                if (name == "val")
                {
                    this.Values = new ErrorAmount();
                    this.Values.LoadFromXml(child);
                    continue;
                }
                continue;
            }
        }
    }

    internal override string ToXmlString(string elementName)
    {
        // The series element is built in the inherited stringBuilder_0 in the order idx, order,
        // tx, spPr, explosion, dPt, dLbls, cat, val, extLst. Null fields are skipped.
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
            // Format is written with no element name passed, so its tag comes from ShapeProperties
            // itself.
            base.stringBuilder_0.Append(this.Format.vmethod_5());
        }
        if (this.Explosion != null)
        {
            base.stringBuilder_0.Append(this.Explosion.ToXml("c:explosion"));
        }
        for (int i = 0; i < this.DataPoints.Count; i++)
        {
            DataPoint3 point = this.DataPoints[i];
            // Null entries in DataPoints are skipped rather than written as empty elements.
            if (point != null)
            {
                base.stringBuilder_0.Append(point.ToXml("c:dPt"));
            }
        }
        if (this.Labels != null)
        {
            base.stringBuilder_0.Append(this.Labels.ToXml("c:dLbls"));
        }
        if (this.Categories != null)
        {
            base.stringBuilder_0.Append(this.Categories.ToXmlString("c:cat"));
        }
        if (this.Values != null)
        {
            base.stringBuilder_0.Append(this.Values.ToXmlString("c:val"));
        }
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
