/*
 * Holds an of-pie chart's settings: the ofPieType choice, varyColors, a list of PieSeries, labels,
 * gap width, split type, split position, custom split data, second pie size, a list of serLines
 * and extensions. OfPieChart is structured like BarChart. ReadXml picks each child by a hash of
 * its local name confirmed by string equality, replacing single-valued fields when a child repeats
 * and appending ser and serLines children to their lists. ToXmlString and ToBinary then walk the
 * fields in one fixed order. That order is independent of the read order, and in the binary form
 * each field is paired with its own ElementIds tag.
 */
using System.Runtime.CompilerServices;
using System.Xml;

internal class OfPieChart : ChartElement
{
    /// <summary>
    /// PieType is a ChartShapeElement read from ofPieType, a different type from the ChartShape
    /// used for bar shapes.
    /// </summary>
    internal ChartShapeElement PieType;

    internal BooleanValue VaryColors;

    internal System.Collections.Generic.List<PieSeries> Series;

    internal DataLabels Labels;

    internal GapWidth GapWidthSetting;

    /// <summary>
    /// SplitMode, SplitPos, CustomSplitData and SecondSize come from the splitType, splitPos,
    /// custSplit and secondPieSize children respectively.
    /// </summary>
    internal ValueKindElement SplitMode;

    internal LayoutValue SplitPos;

    internal SecondPieList CustomSplitData;

    internal TextValue SecondSize;

    /// <summary>
    /// Holds one Gridlines object per serLines child, appended in read order.
    /// </summary>
    internal System.Collections.Generic.List<Gridlines> SeriesLineList;

    internal ExtensionList Extensions;

    internal OfPieChart() : base()
    {
        // Both lists are created here so that every loop over them can run without a null check.
        this.Series = new System.Collections.Generic.List<PieSeries>();
        this.SeriesLineList = new System.Collections.Generic.List<Gridlines>();
    }

    internal override byte[] ToBinary()
    {
        // The tags run from byte_387 to byte_397, one vmethod_36 call per single field and per
        // list entry. Extensions is included as the last tag.
        this.vmethod_36(ElementIds.byte_387, this.PieType);
        this.vmethod_36(ElementIds.byte_388, this.VaryColors);
        foreach (PieSeries series in this.Series)
        {
            this.vmethod_36(ElementIds.byte_389, series);
        }
        this.vmethod_36(ElementIds.byte_390, this.Labels);
        this.vmethod_36(ElementIds.byte_391, this.GapWidthSetting);
        this.vmethod_36(ElementIds.byte_392, this.SplitMode);
        this.vmethod_36(ElementIds.byte_393, this.SplitPos);
        this.vmethod_36(ElementIds.byte_394, this.CustomSplitData);
        this.vmethod_36(ElementIds.byte_395, this.SecondSize);
        foreach (Gridlines seriesLines in this.SeriesLineList)
        {
            this.vmethod_36(ElementIds.byte_396, seriesLines);
        }
        this.vmethod_36(ElementIds.byte_397, this.Extensions);
        return base.class61_0.method_92();
    }

    internal override void ReadXml(XmlNode node)
    {
        base.vmethod_7(node);
        XmlNodeList childNodes = node.ChildNodes;
        // Children are matched on LocalName alone, and unknown names reach a continue and are
        // dropped.
        foreach (XmlNode child in childNodes)
        {
            string name = child.LocalName;
            // A new child name has to be added under the hash band its value falls in. The string
            // comparison inside each case is what finally accepts the child.
            uint num = NameHasher.smethod_0(name);
            if (num <= 2422506227u)
            {
                if (num <= 432835409u)
                {
                    switch (num)
                    {
                    case 432835409u:
                        if (!(name == "varyColors"))
                        {
                            continue;
                        }
                        this.VaryColors = new BooleanValue();
                        this.VaryColors.vmethod_7(child);
                        continue;
                    case 243479666u: // "ofPieType"
                        if (!(name == "ofPieType"))
                        {
                            continue;
                        }
                        this.PieType = new ChartShapeElement();
                        this.PieType.ReadXml(child);
                        continue;
                    default:
                        continue;
                    }
                }
                else
                {
                    switch (num)
                    {
                    case 1865683202u: // "custSplit"
                        if (!(name == "custSplit"))
                        {
                            continue;
                        }
                        this.CustomSplitData = new SecondPieList();
                        this.CustomSplitData.ReadXml(child);
                        continue;
                    case 777508719u: // "extLst"
                        if (!(name == "extLst"))
                        {
                            continue;
                        }
                        this.Extensions = new ExtensionList();
                        this.Extensions.vmethod_7(child);
                        continue;
                    }
                    // After the switch, only the splitPos hash is still considered in this band.
                    if (num != 2422506227u)
                    {
                        continue;
                    }
                    if (name == "splitPos")
                    {
                        this.SplitPos = new LayoutValue();
                        // SplitPos is filled through ReadFromXml, unlike its neighbours, which use
                        // ReadXml.
                        this.SplitPos.ReadFromXml(child);
                        continue;
                    }
                    continue;
                }
            }
            else if (num <= 3228311803u)
            {
                // This band covers the secondPieSize, gapWidth and splitType hashes.
                if (num != 2848873316u)
                {
                    if (num != 2895072097u)
                    {
                        if (num != 3228311803u)
                        {
                            continue;
                        }
                        if (name == "splitType")
                        {
                            this.SplitMode = new ValueKindElement();
                            this.SplitMode.ReadXml(child);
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
                else
                {
                    if (name == "secondPieSize")
                    {
                        this.SecondSize = new TextValue();
                        this.SecondSize.ReadXml(child);
                        continue;
                    }
                    continue;
                }
            }
            else if (num != 3425112181u)
            {
                if (num != 3570941772u)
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
                    // Each serLines child adds a new Gridlines entry rather than replacing an
                    // earlier one.
                    if (name == "serLines")
                    {
                        Gridlines seriesLines = new Gridlines();
                        seriesLines.ReadXml(child);
                        this.SeriesLineList.Add(seriesLines);
                        continue;
                    }
                    continue;
                }
            }
            else
            {
                // Each ser child is read into a new PieSeries and appended, so series keep their
                // document order.
                if (name == "ser")
                {
                    PieSeries series = new PieSeries();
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
        // The output is built in the inherited stringBuilder_0 and returned whole. Null fields and
        // null list entries produce no element.
        base.stringBuilder_0.Append("<");
        base.stringBuilder_0.Append(elementName);
        base.stringBuilder_0.Append(">");
        if (this.PieType != null)
        {
            // PieType is written through ToXml, not ToXmlString, with the c:ofPieType name
            // supplied here.
            base.stringBuilder_0.Append(this.PieType.ToXml("c:ofPieType"));
        }
        if (this.VaryColors != null)
        {
            base.stringBuilder_0.Append(this.VaryColors.vmethod_6("c:varyColors"));
        }
        for (int i = 0; i < this.Series.Count; i++)
        {
            // Series are written in list order, which matches read order unless the list has been
            // changed since.
            PieSeries series = this.Series[i];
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
        if (this.SplitMode != null)
        {
            base.stringBuilder_0.Append(this.SplitMode.ToXml("c:splitType"));
        }
        if (this.SplitPos != null)
        {
            base.stringBuilder_0.Append(this.SplitPos.ToXmlString("c:splitPos"));
        }
        if (this.CustomSplitData != null)
        {
            base.stringBuilder_0.Append(this.CustomSplitData.ToXml("c:custSplit"));
        }
        if (this.SecondSize != null)
        {
            base.stringBuilder_0.Append(this.SecondSize.ToXml("c:secondPieSize"));
        }
        for (int j = 0; j < this.SeriesLineList.Count; j++)
        {
            // serLines come after secondPieSize and before extLst.
            Gridlines seriesLines = this.SeriesLineList[j];
            if (seriesLines != null)
            {
                base.stringBuilder_0.Append(seriesLines.ToXml("c:serLines"));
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
