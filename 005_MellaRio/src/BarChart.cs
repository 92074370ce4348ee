/*
 * Holds a bar chart's direction, grouping, color variation, series, labels, gap settings, shape,
 * axis ids and extensions, and moves them between three forms. ReadXml fills the fields from the
 * children of an XML node, ToXmlString writes them back as nested c: elements, and ToBinary passes
 * each field with its ElementIds tag to the inherited vmethod_36 and returns class61_0.method_92.
 * Single settings are one child object each, so a repeated child replaces the earlier one, while
 * ser and axId children are appended to lists. The writer uses a fixed child order, whatever order
 * the children were read in.
 */
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Xml;

/// <summary>
/// Every single-valued field stays null until ReadXml meets its child element or other code sets
/// it. The two lists are created empty by the constructor.
/// </summary>
internal class BarChart : ChartElement
{
    internal BarDirection Direction;

    internal BarGrouping Grouping;

    internal BooleanValue VaryColors;

    /// <summary>
    /// Holds one entry per ser child, in document order, and that order is also the output order in
    /// both writers.
    /// </summary>
    internal System.Collections.Generic.List<BarSeries> Series;

    internal DataLabels Labels;

    internal GapWidth GapWidthSetting;

    /// <summary>
    /// GapDepth reuses the GapWidth type because both carry nothing but a raw val attribute. They
    /// differ only in the child name they are read from and written as.
    /// </summary>
    internal GapWidth GapDepth;

    internal ChartShape Shape;

    /// <summary>
    /// Holds one IdValue per axId child, appended in read order.
    /// </summary>
    internal System.Collections.Generic.List<IdValue> AxisIds;

    internal ExtensionList Extensions;

    internal BarChart() : base()
    {
        // The lists are created here so that the loops in ReadXml, ToXmlString and ToBinary can
        // iterate them without null checks.
        this.Series = new System.Collections.Generic.List<BarSeries>();
        this.AxisIds = new System.Collections.Generic.List<IdValue>();
    }

    internal override byte[] ToBinary()
    {
        // The tags follow the same order as the XML writer. Each list makes one vmethod_36 call
        // per entry, so an empty Series or AxisIds makes no call at all.
        this.vmethod_36(ElementIds.byte_409, this.Direction);
        this.vmethod_36(ElementIds.byte_410, this.Grouping);
        this.vmethod_36(ElementIds.byte_411, this.VaryColors);
        foreach (BarSeries series in this.Series)
        {
            this.vmethod_36(ElementIds.byte_412, series);
        }
        this.vmethod_36(ElementIds.byte_413, this.Labels);
        this.vmethod_36(ElementIds.byte_414, this.GapWidthSetting);
        this.vmethod_36(ElementIds.byte_415, this.GapDepth);
        this.vmethod_36(ElementIds.byte_416, this.Shape);
        foreach (IdValue axisId in this.AxisIds)
        {
            this.vmethod_36(ElementIds.byte_417, axisId);
        }
        return base.class61_0.method_92();
    }

    internal override void ReadXml(XmlNode node)
    {
        base.vmethod_7(node);
        XmlNodeList childNodes = node.ChildNodes;
        // Children are matched by LocalName alone, so the namespace prefix does not matter. A name
        // that matches no case reaches a continue and is ignored.
        foreach (XmlNode child in childNodes)
        {
            string name = child.LocalName;
            // The hash is narrowed through nested range tests and switches, and each case must sit
            // in the band its hash falls in or it is never reached. The string comparison after a
            // hash match is what actually accepts the child, so a different name with the same
            // hash is skipped. For example, a second shape child passes name == "shape" and
            // replaces the Shape read earlier.
            uint num = NameHasher.smethod_0(name);
            if (num <= 2646858022u)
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
                    case 432835409u: // "varyColors"
                        if (!(name == "varyColors"))
                        {
                            continue;
                        }
                        this.VaryColors = new BooleanValue();
                        this.VaryColors.vmethod_7(child);
                        continue;
                    default:
                        continue;
                    }
                }
                else
                {
                    switch (num)
                    {
                    case 1551582481u: // "axId"
                        if (!(name == "axId"))
                        {
                            continue;
                        }
                        {
                            // Unlike the single-valued children, every axId becomes a new IdValue
                            // that is added to AxisIds.
                            IdValue axisId = new IdValue();
                            axisId.LoadFromXml(child);
                            this.AxisIds.Add(axisId);
                            continue;
                        }
                    case 1065574956u: // "grouping"
                        if (!(name == "grouping"))
                        {
                            continue;
                        }
                        this.Grouping = new BarGrouping();
                        this.Grouping.ReadXml(child);
                        continue;
                    }
                    // Hashes in this band that are neither axId nor grouping reach this point, and
                    // only the shape hash goes further.
                    if (num != 2646858022u)
                    {
                        continue;
                    }
                    if (name == "shape")
                    {
                        this.Shape = new ChartShape();
                        this.Shape.ReadXml(child);
                        continue;
                    }
                    continue;
                }
            }
            else if (num <= 3340986984u)
            {
                // This band holds only the gapWidth and gapDepth hashes. Both build a GapWidth
                // object, but they fill different fields.
                if (num != 2895072097u)
                {
                    if (num != 3340986984u)
                    {
                        continue;
                    }
                    if (name == "gapDepth")
                    {
                        this.GapDepth = new GapWidth();
                        this.GapDepth.ReadXml(child);
                        continue;
                    }
                    continue;
                }
                else
                {
                    if (name == "gapWidth")
                    {
                        this.GapWidthSetting = new GapWidth();
                        this.GapWidthSetting.ReadXml(child);
                        continue;
                    }
                    continue;
                }
            }
            else if (num != 3425112181u)
            {
                if (num != 3636786672u)
                {
                    if (num != 3789470081u)
                    {
                        continue;
                    }
                    if (name == "barDir")
                    {
                        this.Direction = new BarDirection();
                        this.Direction.ReadXml(child);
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
                // ser is the other accumulating child: each one is read into a new BarSeries and
                // appended, so no earlier series is lost.
                if (name == "ser")
                {
                    BarSeries series = new BarSeries();
                    series.ReadXml(child);
                    this.Series.Add(series);
                    continue;
                }
                continue;
            }
        }
    }

    internal override string ToXmlString(string elementName)
    {
        // The open tag, the children and the close tag are appended to the inherited
        // stringBuilder_0, and the method returns that builder's whole text.
        base.stringBuilder_0.Append("<");
        base.stringBuilder_0.Append(elementName);
        base.stringBuilder_0.Append(">");
        // Null fields are skipped, so only elements that were read or set appear. The c: prefix
        // for each child is fixed here, while elementName for this element comes from the caller.
        if (this.Direction != null)
        {
            base.stringBuilder_0.Append(this.Direction.ToXmlString("c:barDir"));
        }
        if (this.Grouping != null)
        {
            base.stringBuilder_0.Append(this.Grouping.ToXmlString("c:grouping"));
        }
        if (this.VaryColors != null)
        {
            // VaryColors and Extensions are written through vmethod_6 rather than ToXmlString, but
            // they get a child name in the same way.
            base.stringBuilder_0.Append(this.VaryColors.vmethod_6("c:varyColors"));
        }
        for (int i = 0; i < this.Series.Count; i++)
        {
            BarSeries series = this.Series[i];
            // Null entries in the list are skipped instead of producing an empty element.
            if (series != null)
            {
                base.stringBuilder_0.Append(series.ToXmlString("c:ser"));
            }
        }
        if (this.Labels != null)
        {
            base.stringBuilder_0.Append(this.Labels.ToXml("c:dLbls"));
        }
        if (this.GapWidthSetting != null)
        {
            base.stringBuilder_0.Append(this.GapWidthSetting.ToXmlString("c:gapWidth"));
        }
        if (this.GapDepth != null)
        {
            base.stringBuilder_0.Append(this.GapDepth.ToXmlString("c:gapDepth"));
        }
        if (this.Shape != null)
        {
            base.stringBuilder_0.Append(this.Shape.ToXmlString("c:shape"));
        }
        for (int j = 0; j < this.AxisIds.Count; j++)
        {
            IdValue axisId = this.AxisIds[j];
            if (axisId != null)
            {
                base.stringBuilder_0.Append(axisId.ToXml("c:axId"));
            }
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
