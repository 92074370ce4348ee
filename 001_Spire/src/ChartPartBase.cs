// ChartPartBase: the base of a chart group of a plot area (barChart, lineChart, pieChart, ...), written from its
// subclasses and callers (this fragment holds no definition of it). A group holds its series (csj), the ids of the
// axes it is drawn on (csk), the vary-colors option (csi) and whether it lies on the secondary axes (csm).
// Each subclass overrides a step under a name of its own; as in ElementBase2, each name hands on to the next one,
// so a caller that calls any of the names reaches the step that the subclass overrides.
using System.Collections;

internal abstract class ChartPartBase
{
    internal TimingAttributes csi;
    internal ArrayList csj = new ArrayList();
    internal ArrayList csk = new ArrayList();
    internal bool csm;

    internal ArrayList Series { get { return csj; } }
    internal ArrayList SeriesList { get { return csj; } }
    internal ArrayList AxisIds { get { return csk; } }
    internal ArrayList PrimaryAxisIds { get { return csk; } }
    internal ArrayList AxisIdList { get { return csk; } }
    internal TimingAttributes VaryColorsOption { get { return csi; } set { csi = value; } }
    internal TimingAttributes VaryColorsSetting { get { return csi; } set { csi = value; } }
    internal TimingAttributes m_varyColors { get { return csi; } set { csi = value; } }
    internal bool OnSecondaryAxis { get { return csm; } set { csm = value; } }

    // Reading: the last step reads the ids of the group's axes.
    internal virtual void __n6b86b273ff34fce19d6b804e(ElementNode node) { ReadXml(node); }
    internal virtual void ReadXml(ElementNode node) { ReadElement(node); }
    internal virtual void ReadElement(ElementNode node) { ParseXml(node); }
    internal virtual void ParseXml(ElementNode node) { ReadChildren(node); }
    internal virtual void ReadChildren(ElementNode node) { ReadContent(node); }
    internal virtual void ReadContent(ElementNode node) { ReadFrom(node); }
    internal virtual void ReadFrom(ElementNode node)
    {
        csk.Clear();
        foreach (ElementNode child in node.bbj(AxisIdElement.hcd, node.NamespaceURI))
        {
            AxisIdElement id = new AxisIdElement();
            id.Read(child);
            csk.Add(id);
        }
    }

    // Writing: the last step writes the ids of the group's axes.
    internal virtual void __n5feceb66ffc86f38d952786c(ElementNode node) { WriteXml(node); }
    internal virtual void WriteXml(ElementNode node) { WriteElement(node); }
    internal virtual void WriteElement(ElementNode node) { WriteChildren(node); }
    internal virtual void WriteChildren(ElementNode node) { WriteTo(node); }
    internal virtual void WriteTo(ElementNode node)
    {
        foreach (AxisIdElement id in csk)
        {
            id.Write(node);
        }
    }

    // A new series of the group's kind, added to its series.
    internal AnimationNodeBase GetSeriesNode() { return __n5feceb66ffc86f38d952786c(); }
    internal virtual AnimationNodeBase __n5feceb66ffc86f38d952786c() { return AddSeries(); }
    internal virtual AnimationNodeBase AddSeries() { return AddSeriesGroup(); }
    internal virtual AnimationNodeBase AddSeriesGroup() { return null; }

    internal virtual Spire.Presentation.Charts.ChartType GetChartType() { return ChartKind(); }
    internal virtual Spire.Presentation.Charts.ChartType ChartKind() { return ResolveChartType(); }
    internal virtual Spire.Presentation.Charts.ChartType ResolveChartType() { return default(Spire.Presentation.Charts.ChartType); }

    internal virtual void Initialize(Spire.Presentation.Charts.ChartType chartType, EffectCollectionSerializer plotArea) { __n5feceb66ffc86f38d952786c(chartType, plotArea); }
    internal virtual void __n5feceb66ffc86f38d952786c(Spire.Presentation.Charts.ChartType chartType, EffectCollectionSerializer plotArea) { SetChartType(chartType, plotArea); }
    internal virtual void SetChartType(Spire.Presentation.Charts.ChartType chartType, EffectCollectionSerializer plotArea) { ApplyChartType(chartType, plotArea); }
    internal virtual void ApplyChartType(Spire.Presentation.Charts.ChartType chartType, EffectCollectionSerializer plotArea) { }

    // Vary colors by point.
    internal virtual bool GetVaryColors() { return IsDropLinesVisible(); }
    internal virtual bool IsDropLinesVisible() { return VaryColors; }
    internal virtual bool VaryColors { get { return HasSeriesData; } set { HasSeriesData = value; } }
    internal virtual bool HasSeriesData { get { return Exploded; } set { Exploded = value; } }
    internal virtual bool Exploded { get { return IsVisible; } set { IsVisible = value; } }
    internal virtual bool IsVisible { get { return csi != null && csi.Enabled; } set { __n5feceb66ffc86f38d952786c(value); } }
    internal virtual void SetVaryColors(bool value) { __n5feceb66ffc86f38d952786c(value); }
    internal virtual void __n5feceb66ffc86f38d952786c(bool value)
    {
        if (csi == null)
        {
            csi = new TimingAttributes();
        }
        csi.Enabled = value;
    }

    internal virtual bool IsThreeDimensional() { return Is3D; }
    internal virtual bool Is3D { get { return __n4e07408562bedb8b60ce05c1; } }
    internal virtual bool __n4e07408562bedb8b60ce05c1 { get { return false; } }

    // Gap depth (3-D groups) and gap width (bar and pie-of-pie groups), 150 by default.
    internal virtual int GetGapDepth() { return LayoutSize; }
    internal virtual void SetGapDepth(int value) { LayoutSize = value; }
    internal virtual int LayoutSize { get { return Perspective; } set { Perspective = value; } }
    internal virtual int Perspective { get { return 150; } set { } }
    internal virtual int GetGapWidth() { return GapSize; }
    internal virtual void SetGapWidth(int value) { GapSize = value; }
    internal virtual int GapSize { get { return SecondPieSize; } set { SecondPieSize = value; } }
    internal virtual int SecondPieSize { get { return 150; } set { } }

    // Series lines (bar and pie-of-pie groups).
    internal virtual void SetSeriesLines(bool value) { SetAxisCreated(value); }
    internal virtual bool GetSeriesLines() { return GetAxisCreated(); }
    internal virtual bool GetAxisCreated() { return HasSeries; }
    internal virtual void SetAxisCreated(bool value) { HasSeries = value; }
    internal virtual bool HasSeries { get { return false; } set { } }

    internal virtual ushort GetFirstSliceAngle() { return 0; }
    internal virtual void SetFirstSliceAngle(ushort value) { }
    internal virtual bool GetIsEnabled() { return false; }
    internal virtual int GetLegendGap() { return 0; }
    internal virtual bool Smooth { get { return false; } set { } }
    internal virtual ShapeTypeHolder Shape { get { return null; } set { } }
}
