/*
 * Holds one chart series. Its state is a data set made from a cache context, its owner, a scale, a
 * marker type, a position, visibility and auto-scale flags, two untyped item lists and a list of
 * DataPoint records. Each public accessor has an explicit IChartSeries member that forwards to it,
 * so callers through the interface see the same state. The item lists start empty. They grow
 * through AddPrimaryItems and AddSecondaryItems or are replaced whole by their setters. The points
 * list is filled only by AddPoint.
 */
using System.Collections;
using System.Collections.Generic;

internal class ChartSeries : IChartSeries
{
    private sprể owner;
    private double scale;
    private ItemKind markerType;
    private IList primaryItems = new ArrayList();
    private IList secondaryItems = new ArrayList();
    private Layout position;
    private bool isVisible;
    /// <summary>
    /// Auto-scaling is on by default, while scale starts at 0.0.
    /// </summary>
    private bool autoScale = true;
    private spr᫁ dataSet;

    /// <summary>
    /// The data set is built from the given context with sprⱻ.Option18. Marker type starts as
    /// ItemKind.ᜂ, position as Layout.Option1, and the series starts visible.
    /// </summary>
    public ChartSeries(CacheContext context, sprể owner)
    {
        dataSet = new spr᫁(context, sprⱻ.Option18);
        this.owner = owner;
        scale = 0.0;
        markerType = ItemKind.ᜂ;
        position = Layout.Option1;
        isVisible = true;
    }

    internal spr᫁ DataSet() { return dataSet; }

    /// <summary>
    /// The same spr᫁ object is returned as its ILineFormat interface, so changes through either
    /// reference affect this series.
    /// </summary>
    public ILineFormat Data() { return dataSet; }

    ILineFormat IChartSeries.ᜀ() {return this.Data();}

    internal sprể Owner() { return owner; }

    public IChartParent Parent() { return owner; }

    IChartParent IChartSeries.ᜁ() {return this.Parent();}

    public double Scale() { return scale; }

    double IChartSeries.ᜂ() {return this.Scale();}

    public void Scale(double value) { scale = value; }

    public ItemKind MarkerType() { return markerType; }

    ItemKind IChartSeries.ᜃ() {return this.MarkerType();}

    public void MarkerType(ItemKind value) { markerType = value; }

    public IList PrimaryItems() { return primaryItems; }

    IList IChartSeries.ᜄ() {return this.PrimaryItems();}

    /// <summary>
    /// The given list is stored by reference, so later AddPrimaryItems calls append to the caller's
    /// own list object.
    /// </summary>
    public void PrimaryItems(IList value)
    {
        primaryItems = value;
    }

    void IChartSeries.ᜀ(IList value)
    {
        this.PrimaryItems(value);
    }

    public IList SecondaryItems() { return secondaryItems; }

    IList IChartSeries.ᜅ() {return this.SecondaryItems();}

    /// <summary>
    /// Like PrimaryItems(IList), this stores the caller's list itself, and AddSecondaryItems then
    /// appends to it.
    /// </summary>
    public void SecondaryItems(IList value) { secondaryItems = value; }

    void IChartSeries.ᜁ(IList value)
    {
        this.SecondaryItems(value);
    }

    public Layout Position() { return position; }

    Layout IChartSeries.ᜆ() {return this.Position();}

    public void Position(Layout value) { position = value; }

    public bool IsVisible() { return isVisible; }

    bool IChartSeries.ᜇ() {return this.IsVisible();}

    public void IsVisible(bool value) { isVisible = value; }

    void IChartSeries.ᜀ(bool value) { this.IsVisible(value); }

    public bool AutoScale() { return autoScale; }

    bool IChartSeries.ᜈ() {return this.AutoScale();}

    public void AutoScale(bool value) { autoScale = value; }

    void IChartSeries.ᜁ(bool value) { this.AutoScale(value); }

    /// <summary>
    /// Values are appended in argument order after any existing items; a call with no arguments
    /// adds nothing.
    /// </summary>
    public void AddPrimaryItems(params object[] values)
    {
        foreach (var item in values) primaryItems.Add(item);
    }

    void IChartSeries.ᜀ(object[] values)
    {
        this.AddPrimaryItems(values);
    }

    public void AddSecondaryItems(params object[] values)
    {
        foreach (var item in values) secondaryItems.Add(item);
    }

    void IChartSeries.ᜁ(object[] values)
    {
        this.AddSecondaryItems(values);
    }

    /// <summary>
    /// Kept apart from the primary and secondary item lists; it holds only DataPoint records added
    /// by AddPoint.
    /// </summary>
    internal IList points = new ArrayList();

    internal void AddPoint(System.Drawing.PointF location, float width, float height)
    {
        // Each call wraps location and size in a new DataPoint and appends it, so repeated
        // identical calls add duplicates.
        DataPoint point = new DataPoint(location, width, height);
        points.Add(point);
    }
}
