/*
 * Holds the plot-group data for a chart whose type resolves to PieOfPie or PieBar. ReadElement
 * fills optional sub-serializers and a list of series groups from child elements. WriteElement
 * emits a wrapper element and writes them back in a fixed order. Initialize sets defaults for a
 * newly created chart. The mode stored in PieChartType decides which chart type ResolveChartType
 * reports.
 */
using System;
using System.Runtime;
using System.Drawing;
using System.Runtime.CompilerServices;

internal class ImageNode : ChartPartBase
{
    internal const System.String PieChartTag = "ofPieChart";
    internal SeriesCollection2 PieChartPlot;
    internal ElementNode PieChartLabelElement;
    internal AxisSettings PieChartSeriesFormat;
    internal ModeSerializer PieChartType;
    internal AxisValueSerializer PieChartAxisValue;
    internal NamedItemHolder PieChartDataPoints;
    internal ChartOverlapSettings PieChartExplosion;
    internal ChartAxisModel PieChartAxis;
    /// <summary>
    /// Set to true when an axis-model child is read or HasSeries is set. While true, WriteElement
    /// always writes an axis model.
    /// </summary>
    private System.Boolean hasSeries;

    internal override void ReadElement(ElementNode node)
    {
        // The base class reads its shared content first; the pie-specific children are layered on
        // top.
        base.ReadElement(node);
        if (node.GetChildElement(SeriesCollection2.SeriesElementName, node.NamespaceURI) != null)
        {
            PieChartPlot = new SeriesCollection2();
            PieChartPlot.ReadSeries(node);
        }
        // Kept as a raw element and appended unchanged at the end of WriteElement.
        PieChartLabelElement = node.GetChildElement(Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 15), node.NamespaceURI);
        if (node.GetChildElement(AxisSettings.ElementName, node.NamespaceURI) != null)
        {
            PieChartSeriesFormat = new AxisSettings();
            PieChartSeriesFormat.ReadXml(node);
        }
        if (node.GetChildElement(ModeSerializer.ContainerName, node.NamespaceURI) != null)
        {
            PieChartType = new ModeSerializer();
            PieChartType.ReadMode(node);
        }
        // Cleared first so that reading the same object twice replaces the groups instead of
        // appending duplicates.
        SeriesGroups.Clear();
        ElementNode[] groupNodes = node.GetChildElements(ChartSeriesGroup.ElementName, node.NamespaceURI);
        foreach (ElementNode groupNode in groupNodes)
        {
            ChartSeriesGroup group = new ChartSeriesGroup();
            group.ReadXml(groupNode);
            // Each loaded group gets a back-reference to this chart part.
            group.BuildListField = this;
            SeriesGroups.Add(group);
        }
        if (node.GetChildElement(ChartAxisModel.ElementName, node.NamespaceURI) != null)
        {
            PieChartAxis = new ChartAxisModel();
            PieChartAxis.ReadXml(node);
            // Presence of the axis model marks the chart as having series, which later forces the
            // axis to be written.
            hasSeries = true;
        }
        if (node.GetChildElement(AxisValueSerializer.AxisValueElementName, node.NamespaceURI) != null)
        {
            PieChartAxisValue = new AxisValueSerializer();
            PieChartAxisValue.ReadAxisValue(node);
        }
        if (node.GetChildElement(NamedItemHolder.ItemElementName, node.NamespaceURI) != null)
        {
            PieChartDataPoints = new NamedItemHolder();
            PieChartDataPoints.ReadItem(node);
        }
        if (node.GetChildElement(TimingAttributes.AttributeName, node.NamespaceURI) != null)
        {
            VaryColorsSetting = new TimingAttributes();
            VaryColorsSetting.LoadEnabled(node);
        }
        if (node.GetChildElement(TimingAttributes.AttributeName, node.NamespaceURI) != null)
        {
            VaryColorsSetting = new TimingAttributes();
            VaryColorsSetting.LoadEnabled(node);
        }
        if (node.GetChildElement(ChartOverlapSettings.OverlapElementName, node.NamespaceURI) != null)
        {
            PieChartExplosion = new ChartOverlapSettings();
            PieChartExplosion.ReadOverlapPercent(node);
        }
    }

    internal override void WriteElement(ElementNode node)
    {
        // The wrapper is appended before calling the base writer, so the base content lands inside
        // it, not beside it.
        node = node.AppendChildElement(Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 10), node.NamespaceURI);
        base.WriteElement(node);
        if (PieChartType != null)
        {
            PieChartType.WriteMode(node);
        }
        if (VaryColorsSetting != null)
        {
            VaryColorsSetting.SaveEnabled(node);
        }
        foreach (ChartSeriesGroup group in SeriesGroups)
        {
            group.WriteXml(node);
        }
        if (PieChartSeriesFormat != null)
        {
            PieChartSeriesFormat.WriteXml(node);
        }
        if (PieChartDataPoints != null)
        {
            PieChartDataPoints.WriteItem(node);
        }
        if (PieChartAxisValue != null)
        {
            PieChartAxisValue.WriteAxisValue(node);
        }
        if (PieChartPlot != null)
        {
            PieChartPlot.WriteSeries(node);
        }
        if (PieChartExplosion != null)
        {
            PieChartExplosion.WriteOverlapPercent(node);
        }
        if (hasSeries)
        {
            // An axis model is created on demand so that a chart flagged through HasSeries still
            // writes one even if none was read.
            if (PieChartAxis == null)
            {
                PieChartAxis = new ChartAxisModel();
            }
            PieChartAxis.WriteXml(node);
        }
        if (PieChartLabelElement != null)
        {
            node.AppendChild(PieChartLabelElement);
        }
    }

    /// <summary>
    /// Appends an empty group and returns it for the caller to fill; unlike groups from
    /// ReadElement, BuildListField is not set here.
    /// </summary>
    internal override AnimationNodeBase AddSeriesGroup()
    {
        ChartSeriesGroup group = new ChartSeriesGroup();
        SeriesGroups.Add(group);
        return group;
    }

    /// <summary>
    /// Depends on PieChartType having been set by ReadElement or Initialize. Any mode other than
    /// Pie, such as Bar, maps to PieBar.
    /// </summary>
    internal override Spire.Presentation.Charts.ChartType ResolveChartType()
    {
        if (PieChartType.Mode != ModeKind2.Pie)
        {
            return Spire.Presentation.Charts.ChartType.PieBar;
        }
        return Spire.Presentation.Charts.ChartType.PieOfPie;
    }

    /// <summary>
    /// Example: ChartType.PieOfPie gives mode Pie, and every other chart type gives Bar. The
    /// overlap percent becomes 75 and vary colors is turned on.
    /// </summary>
    internal override void Initialize(Spire.Presentation.Charts.ChartType chartType, EffectCollectionSerializer chartInfo)
    {
        PieChartType = new ModeSerializer();
        if (chartType == Spire.Presentation.Charts.ChartType.PieOfPie)
        {
            PieChartType.Mode = ModeKind2.Pie;
        }
        else
        {
            PieChartType.Mode = ModeKind2.Bar;
        }
        PieChartExplosion = new ChartOverlapSettings();
        PieChartExplosion.OverlapPercent = 75;
        VaryColorsSetting = new TimingAttributes();
        VaryColorsSetting.Enabled = true;
    }

    /// <summary>
    /// With no setting present this reads as false; the setter creates the setting on first write.
    /// </summary>
    internal override System.Boolean VaryColors
    {
        get
        {
            if (VaryColorsSetting == null)
            {
                return false;
            }
            return VaryColorsSetting.Enabled;
        }
        set
        {
            if (VaryColorsSetting == null)
            {
                VaryColorsSetting = new TimingAttributes();
            }
            VaryColorsSetting.Enabled = value;
        }
    }

    internal override System.Boolean HasSeries
    {
        get
        {
            return hasSeries;
        }
        set
        {
            hasSeries = value;
        }
    }

    /// <summary>
    /// Returns 150 when no format is held. The setter replaces PieChartSeriesFormat with a fresh
    /// AxisSettings that carries only the new size.
    /// </summary>
    internal override System.Int32 SecondPieSize
    {
        get
        {
            if (PieChartSeriesFormat == null)
            {
                return 150;
            }
            return PieChartSeriesFormat.Size;
        }
        set
        {
            (PieChartSeriesFormat = new AxisSettings()).Size = value;
        }
    }

    public ImageNode() : 
            base()
    {
    }
}
