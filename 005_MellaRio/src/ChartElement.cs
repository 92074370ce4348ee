/*
 * Holds one chart element's state and its per-element helpers. The constructor builds a series
 * collection, shape format, frame and legend that all share one Analyzer context. The owning
 * ChartSheet is attached afterwards through Owner. Several members read the owner's chart, so they
 * do nothing or fail until an owner is set. Dispose releases the legend and series once.
 */
using System;
using System.Drawing;

internal class ChartElement : ChartBase
{
    public bool IsEnabled()
    {
        return this.isEnabled;
    }
    public void IsEnabled(bool value)
    {
        this.isEnabled = value;
    }
    public bool IsActive()
    {
        return this.isActive;
    }
    public void IsActive(bool value)
    {
        this.isActive = value;
    }
    public bool IsFrozen()
    {
        return this.isFrozen;
    }
    public void IsFrozen(bool value)
    {
        this.isFrozen = value;
    }
    public bool IsMarked()
    {
        return this.isMarked;
    }
    public void IsMarked(bool value)
    {
        this.isMarked = value;
    }
    public bool IsReady()
    {
        return this.isReady;
    }
    public void IsReady(bool value)
    {
        this.isReady = value;
    }
    private bool isVisible;
    private bool isLocked;
    private bool isSelected;
    private bool isMarked;
    private bool isReady;
    private bool isActive;
    private bool isEnabled;
    private bool isFrozen;
    internal float weight;
    private float cachedWidth;
    /// <summary>
    /// Fill and line style both start as FillMode.Auto.
    /// </summary>
    private FillMode fillStyle = FillMode.Auto;
    private FillMode lineStyle = FillMode.Auto;
    /// <summary>
    /// Stays true until CachedWidth is assigned, which makes the width getter defer to the owning
    /// chart's default.
    /// </summary>
    private bool useDefaultWidth = true;
    private bool isBusy;
    private RectangleF bounds = RectangleF.Empty;
    private bool disposed;
    private ChartSheet owner;
    private Analyzer context;
    private SeriesCollection2 series;
    private LayoutOptions shape;
    private FrameFormat2 frame;
    private LegendBox legend;
    private double top;
    private object cachedValue;
    private double left;
    private object tag;
    private double scale;
    private string caption;
    private string formula;
    private string label;
    /// <summary>
    /// Returns early when no owner or owner chart is attached. Otherwise it applies two passes
    /// keyed on the chart type. The first pass covers line, stacked line, radar, smooth-scatter and
    /// line-scatter types without markers: it redraws the whole frame and sets the shape border
    /// weight to 3. ScatterMarkers instead hides the shape. The second pass sets border weight 3
    /// for every line, radar and scatter variant, with or without markers. For example, LineMarkers
    /// gets only the weight from the second pass, while ScatterMarkers is only hidden.
    /// </summary>
    internal void UpdateChart()
    {
        if (this.owner == null)
        {
            return;
        }
        if (this.owner.Chart() == null)
        {
            return;
        }
        FormatOptions chartType = this.owner.Chart().ChartType();
        switch (chartType)
        {
            case FormatOptions.Line:
            case FormatOptions.LineStacked:
            case FormatOptions.LineStacked100:
            case FormatOptions.Radar:
            case FormatOptions.ScatterSmooth:
            case FormatOptions.ScatterLine:
                this.Frame2().Redraw(RedrawFlag.All);
                this.Shape().Border().Weight(3.0);
                break;
            case FormatOptions.ScatterMarkers:
                // Uses the shape field directly; it is the same object Shape() returns, created in
                // the constructor.
                this.shape.State(DisplayState.Hidden);
                break;
        }
        // The chart type is read again before the second pass rather than reusing the value from
        // the first switch.
        chartType = this.owner.Chart().ChartType();
        switch (chartType)
        {
            case FormatOptions.Line:
            case FormatOptions.LineStacked:
            case FormatOptions.LineStacked100:
            case FormatOptions.LineMarkers:
            case FormatOptions.LineMarkersStacked:
            case FormatOptions.LineMarkersStacked100:
            case FormatOptions.Radar:
            case FormatOptions.RadarMarkers:
            case FormatOptions.ScatterSmoothMarkers:
            case FormatOptions.ScatterSmooth:
            case FormatOptions.ScatterLineMarkers:
            case FormatOptions.ScatterLine:
                this.Shape().Border().Weight(3.0);
                break;
        }
    }
    internal ChartElement(Analyzer context)
    {
        this.context = context;
        // All four helpers receive this element or the shared context. The owner stays null until
        // Owner is assigned.
        this.series = new SeriesCollection2(context, this, ChartLevel.Series);
        this.shape = new LayoutOptions(context, ChartStyle.Default);
        this.frame = new FrameFormat2(context, this);
        this.legend = new LegendBox(context, this, ChartLevel.Legend);
    }
    /// <summary>
    /// Chains to the main constructor so the helpers exist before the horizontal position is set.
    /// </summary>
    internal ChartElement(Analyzer context, double left) : this(context)
    {
        this.left = left;
    }
    /// <summary>
    /// Same as above, also setting the vertical position.
    /// </summary>
    internal ChartElement(Analyzer context, double left, double top) : this(context)
    {
        this.left = left;
        this.top = top;
    }
    internal ChartSheet Owner()
    {
        return this.owner;
    }
    internal void Owner(ChartSheet value)
    {
        this.owner = value;
    }
    internal Analyzer Context()
    {
        return this.context;
    }
    internal SeriesCollection2 Series()
    {
        return this.series;
    }
    public ISeriesCollection SeriesCollection()
    {
        return this.series;
    }
    internal LayoutOptions Shape()
    {
        return this.shape;
    }
    public IShapeFormat ShapeFormat()
    {
        return this.shape;
    }
    internal FrameFormat2 Frame2()
    {
        return this.frame;
    }
    public IFrameFormat Frame()
    {
        return this.frame;
    }
    internal LegendBox Legend2()
    {
        return this.legend;
    }
    public ILegendBox Legend()
    {
        return this.legend;
    }
    public double Top()
    {
        return this.top;
    }
    public void Top(double value)
    {
        this.top = value;
    }
    public FillMode FillStyle()
    {
        return this.fillStyle;
    }
    public void FillStyle(FillMode value)
    {
        this.fillStyle = value;
    }
    /// <summary>
    /// Falls back to the current Top value, boxed as a double, while no value has been stored.
    /// Assigning null restores that fallback.
    /// </summary>
    public object CachedValue()
    {
        if (this.cachedValue == null)
        {
            return this.Top();
        }
        return this.cachedValue;
    }
    public void CachedValue(object value)
    {
        this.cachedValue = value;
    }
    public string Caption()
    {
        return this.caption;
    }
    public void Caption(string value)
    {
        this.caption = value;
    }
    public bool IsVisible()
    {
        return this.isVisible;
    }
    public void IsVisible(bool value)
    {
        this.isVisible = value;
    }
    public double Left()
    {
        return this.left;
    }
    public void Left(double value)
    {
        this.left = value;
    }
    public FillMode LineStyle()
    {
        return this.lineStyle;
    }
    public void LineStyle(FillMode value)
    {
        this.lineStyle = value;
    }
    public object Tag()
    {
        return this.tag;
    }
    public void Tag(object value)
    {
        this.tag = value;
    }
    public string Formula()
    {
        return this.formula;
    }
    public void Formula(string value)
    {
        this.formula = value;
    }
    public bool IsLocked()
    {
        return this.isLocked;
    }
    public void IsLocked(bool value)
    {
        this.isLocked = value;
    }
    public double Scale()
    {
        return this.scale;
    }
    public void Scale(double value)
    {
        this.scale = value;
    }
    public string Label()
    {
        return this.label;
    }
    public void Label(string value)
    {
        this.label = value;
    }
    public bool IsSelected()
    {
        return this.isSelected;
    }
    public void IsSelected(bool value)
    {
        this.isSelected = value;
    }
    internal bool IsNegativeScale()
    {
        if (this.Left() < 0.0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Until the setter has been called, this returns the owning chart's DefaultWidth, so it
    /// dereferences the owner and throws if no owner is attached. After any assignment, the stored
    /// width is returned from then on. No shown member switches back to the default.
    /// </summary>
    public float CachedWidth()
    {
        if (this.useDefaultWidth)
        {
            return this.owner.Chart().DefaultWidth();
        }
        return this.cachedWidth;
    }
    public void CachedWidth(float value)
    {
        this.cachedWidth = value;
        this.useDefaultWidth = false;
    }
    public bool IsBusy()
    {
        return this.isBusy;
    }
    public void IsBusy(bool value)
    {
        this.isBusy = value;
    }
    /// <summary>
    /// Looks this element up by reference in the owner's element list. An owner must be attached
    /// first.
    /// </summary>
    internal int IndexInOwner()
    {
        return this.Owner().Elements().IndexOf(this);
    }
    internal RectangleF Bounds()
    {
        return this.bounds;
    }
    internal void Bounds(RectangleF value)
    {
        this.bounds = value;
    }
    /// <summary>
    /// The finalizer passes false so that no other managed objects are touched during finalization.
    /// </summary>
    ~ChartElement()
    {
        this.Dispose(false);
    }
    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
    /// <summary>
    /// The disposed flag makes repeated calls harmless. Only the legend and series are disposed,
    /// and only on an explicit Dispose call. The flag is set on both paths.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (this.disposed)
        {
            return;
        }
        if (disposing)
        {
            if (this.legend != null)
            {
                this.legend.Dispose();
            }
            if (this.series != null)
            {
                this.series.Dispose();
            }
        }
        this.disposed = true;
    }
}
