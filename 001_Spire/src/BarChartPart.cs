/*
 * Models a bar or column chart group. ReadElement fills the optional child models and the series
 * list from an element node, and WriteElement writes them back under the element returned for
 * "barChart". Series holds the bar direction and ChartGroup holds the grouping; together they
 * decide the ChartType that GetChartType reports, and SetChartType rebuilds both from a ChartType.
 * Gap width, legend gap and vary-colors come from child models and fall back to fixed values when
 * those models are absent. The axisCreated flag decides whether an axis element is written.
 */
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;


internal class BarChartPart : ChartPartBase
{
    internal const string BarChartElementName = "barChart";
    /// <summary>
    /// Holds what bbg returns for a "barChart" child during ReadElement; WriteElement appends it as
    /// the last child of the written element when it is non-null.
    /// </summary>
    internal ElementNode ChartNode;
    internal AxisSettings PlotArea;
    internal EffectSerializer2 ChartGroup;
    internal ChartValueSerializer Series;
    internal ChartLegendModel Legend;
    internal ShapeTypeHolder DataLabels;
    internal ChartAxisModel Axis;
    /// <summary>
    /// Set by reading an axis element or by SetAxisCreated; WriteElement writes an axis only while
    /// it is true.
    /// </summary>
    private bool axisCreated;

    internal override void ReadElement(ElementNode node)
    {
        int index;
        ElementNode seriesNode;
        ElementNode[] seriesNodes;
        base.ReadElement(node);
        ChartNode = node.bbg("barChart", node.NamespaceURI);
        // Each optional child model is constructed only when bbg finds its element. On a fresh
        // instance an absent element leaves the field null, and the getters and WriteElement test
        // for that.
        if (node.bbg(AxisSettings.vbv, node.NamespaceURI) != null)
        {
            PlotArea = new AxisSettings();
            PlotArea.vbw(node);
        }
        if (node.bbg(EffectSerializer2.ElementName, node.NamespaceURI) != null)
        {
            ChartGroup = new EffectSerializer2();
            ChartGroup.ReadEffect(node);
        }
        if (node.bbg(ChartLegendModel.ucy, node.NamespaceURI) != null)
        {
            Legend = new ChartLegendModel();
            Legend.ucz(node);
        }
        if (node.bbg(ShapeTypeHolder.ElementName, node.NamespaceURI) != null)
        {
            DataLabels = new ShapeTypeHolder();
            DataLabels.ReadShapeType(node);
        }
        // Clearing first stops a repeated ReadElement from appending a second copy of each series.
        csj.Clear();
        seriesNodes = node.bbj(ChartSeriesEntry.opt, node.NamespaceURI);
        for (index = 0; index < seriesNodes.Length; ++index)
        {
            seriesNode = seriesNodes[index];
            ChartSeriesEntry entry = new ChartSeriesEntry();
            // The back reference is assigned before ReadXml runs on the entry.
            entry.BuildListField = this;
            entry.ReadXml(seriesNode);
            csj.Add(entry);
        }
        if (node.bbg(ChartAxisModel.tbw, node.NamespaceURI) != null)
        {
            Axis = new ChartAxisModel();
            Axis.tbx(node);
            axisCreated = true;
        }
        if (node.bbg(TimingAttributes.OptionElementName, node.NamespaceURI) != null)
        {
            csi = new TimingAttributes();
            csi.LoadEnabled(node);
        }
        if (node.bbg(ChartValueSerializer.valueNodeName, node.NamespaceURI) != null)
        {
            Series = new ChartValueSerializer();
            Series.ReadValue(node);
        }
    }

    internal override void WriteElement(ElementNode node)
    {
        // From here on, node is the element returned for "barChart", so the base class and every
        // child model write into it rather than into the caller's node.
        node = node.__n7902699be42c8a8e46fbbb45("barChart", node.NamespaceURI);
        base.WriteElement(node);
        // Children are written in this fixed sequence; moving these blocks changes the order of
        // the written elements.
        if (Series != null)
        {
            Series.WriteValue(node);
        }
        if (ChartGroup != null)
        {
            ChartGroup.WriteEffect(node);
        }
        if (csi != null)
        {
            csi.SaveEnabled(node);
        }
        foreach (ChartSeriesEntry entry in csj)
        {
            entry.__n5feceb66ffc86f38d952786c(node);
        }
        if (PlotArea != null)
        {
            PlotArea.vbx(node);
        }
        if (Legend != null)
        {
            Legend.uda(node);
        }
        if (axisCreated)
        {
            // After SetAxisCreated(true) with no axis read, a default ChartAxisModel is created so
            // that an axis is still written.
            if (Axis == null)
            {
                Axis = new ChartAxisModel();
            }
            Axis.tby(node);
        }
        if (ChartNode != null)
        {
            node.AppendChild(ChartNode);
        }
    }

    internal override bool GetIsEnabled()
    {
        return true;
    }

    internal override int GetGapWidth()
    {
        if (PlotArea == null)
        {
            // 150 is returned whenever no PlotArea has been read or set.
            return 150;
        }
        return PlotArea.vbu;
    }

    /// <summary>
    /// Replaces PlotArea with a new AxisSettings that carries only the new gap width, so nothing
    /// read into the previous PlotArea is kept.
    /// </summary>
    internal override void SetGapWidth(int gapWidth)
    {
        (PlotArea = new AxisSettings()).vbu = gapWidth;
    }

    internal override int GetLegendGap()
    {
        if (Legend != null)
        {
            return Legend.ucx;
        }
        return 0;
    }

    internal override bool GetAxisCreated()
    {
        return axisCreated;
    }

    internal override void SetAxisCreated(bool created)
    {
        axisCreated = created;
    }

    internal override bool GetVaryColors()
    {
        if (csi == null)
        {
            return false;
        }
        return csi.Enabled;
    }

    /// <summary>
    /// Vary-colors is stored in csi.Enabled, and the setter creates csi when it is missing.
    /// WriteElement writes csi whenever it exists, so even SetVaryColors(false) adds it to the
    /// output.
    /// </summary>
    internal override void SetVaryColors(bool enabled)
    {
        if (csi == null)
        {
            csi = new TimingAttributes();
        }
        csi.Enabled = enabled;
    }

    /// <summary>
    /// Series must be non-null, because every path reads its direction. Without ChartGroup only the
    /// direction counts and the result is a clustered type. Column with PercentStacked gives
    /// Column100PercentStacked, and any pair not listed falls back to BarClustered.
    /// </summary>
    internal override ChartType GetChartType()
    {
        if (ChartGroup == null)
        {
            return Series.valueKind == BarDirection.Column ? ChartType.ColumnClustered : ChartType.BarClustered;
        }
        if (Series.valueKind == BarDirection.Bar && ChartGroup.Effect == ImageFormat2.Clustered)
        {
            return ChartType.BarClustered;
        }
        if (Series.valueKind == BarDirection.Column && ChartGroup.Effect == ImageFormat2.Clustered)
        {
            return ChartType.ColumnClustered;
        }
        if (Series.valueKind == BarDirection.Bar && ChartGroup.Effect == ImageFormat2.Stacked)
        {
            return ChartType.BarStacked;
        }
        if (Series.valueKind == BarDirection.Column && ChartGroup.Effect == ImageFormat2.Stacked)
        {
            return ChartType.ColumnStacked;
        }
        if (Series.valueKind == BarDirection.Column && ChartGroup.Effect == ImageFormat2.PercentStacked)
        {
            return ChartType.Column100PercentStacked;
        }
        if (Series.valueKind == BarDirection.Bar && ChartGroup.Effect == ImageFormat2.PercentStacked)
        {
            return ChartType.Bar100PercentStacked;
        }
        return ChartType.BarClustered;
    }

    internal override AnimationNodeBase AddSeries()
    {
        ChartSeriesEntry entry = new ChartSeriesEntry();
        csj.Add(entry);
        return entry;
    }

    internal override void SetChartType(ChartType chartType, EffectCollectionSerializer serializer)
    {
        // Both models are replaced before the switch, so Bar3DClustered and any unlisted type
        // leave them at their constructed defaults.
        Series = new ChartValueSerializer();
        ChartGroup = new EffectSerializer2();
        switch (chartType)
        {
            case ChartType.BarClustered:
                {
                    Series.valueKind = BarDirection.Bar;
                    ChartGroup.Effect = ImageFormat2.Clustered;
                    break;
                }
            case ChartType.ColumnClustered:
                {
                    Series.valueKind = BarDirection.Column;
                    ChartGroup.Effect = ImageFormat2.Clustered;
                    break;
                }
            case ChartType.BarStacked:
                {
                    Series.valueKind = BarDirection.Bar;
                    ChartGroup.Effect = ImageFormat2.Stacked;
                    break;
                }
            case ChartType.ColumnStacked:
                {
                    Series.valueKind = BarDirection.Column;
                    ChartGroup.Effect = ImageFormat2.Stacked;
                    break;
                }
            case ChartType.Column100PercentStacked:
                {
                    Series.valueKind = BarDirection.Column;
                    ChartGroup.Effect = ImageFormat2.PercentStacked;
                    break;
                }
            case ChartType.Bar100PercentStacked:
                {
                    Series.valueKind = BarDirection.Bar;
                    ChartGroup.Effect = ImageFormat2.PercentStacked;
                    break;
                }
            case ChartType.Bar3DClustered:
                {
                    break;
                }
            default:
                {
                    return;
                }
        }
    }
}
