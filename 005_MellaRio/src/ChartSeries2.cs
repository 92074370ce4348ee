/*
 * One chart series: it owns its formatting parts (label box, lazily built error bars, several
 * LegendFontSource objects, background infos, data labels, annotations and a point collection) and
 * many scalar settings. It exposes them through internal Get/Set methods and through explicit
 * IShape2 members, and often both routes return the same field. The constructor builds every
 * eagerly created part and then lets ApplyChartTypeDefaults adjust some of them for the chart
 * kind. A set of switch-based predicates sorts the current chart kind into overlapping families.
 * Some setters clamp or silently ignore out-of-range input, and Dispose releases the owned parts
 * once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;

internal partial class ChartSeries2 : IDisposable, IShape2
{
    /// <summary>
    /// Shared model handed to each part the constructor creates; SetChart replaces only this field,
    /// so parts built earlier were given the previous value.
    /// </summary>
    private ChartModel chart;
    private LabelBox labels;
    /// <summary>
    /// Null until GetErrorBarsPrimary or IShape2.LineFormat is first called; both create and return
    /// this same instance.
    /// </summary>
    private ErrorBar errorBarsPrimary;
    /// <summary>
    /// Lazily created like errorBarsPrimary, shared by GetErrorBarsSecondary and
    /// IShape2.BorderLine.
    /// </summary>
    private ErrorBar errorBarsSecondary;
    private LegendFontSource primaryAxis;
    private LegendLineSource legend;
    private LegendEntrySource dataLabels;
    private string name;
    private bool isVisible;
    private PointCollection points;
    private bool isSelected;
    /// <summary>
    /// Fixed array of four empty slots, created in the constructor and returned as is by
    /// IShape2.Paragraphs.
    /// </summary>
    private ISeriesPoint[] paragraphs;
    private AnnotationList annotations;
    private ChartKind chartType;
    private bool flipHorizontal;
    private bool flipVertical;
    private bool isHidden;
    /// <summary>
    /// Starts true, unlike the other effect flags, which start false.
    /// </summary>
    private bool hasShadow = true;
    private LegendFontSource horizontalAxis;
    private LegendFontSource categoryAxis;
    private LegendFontSource valueAxis;
    private BackgroundInfo frame;
    private BackgroundInfo plotArea;
    private bool isLocked;
    /// <summary>
    /// Starts true and is cleared by IShape2.SetIsLocked whatever value is passed; no member here
    /// sets it back.
    /// </summary>
    private bool isAutoScaled = true;
    private int rotation;
    private int zOrder;
    private int width;
    /// <summary>
    /// Default 50 lies inside the 10..90 range that SetHeight clamps to.
    /// </summary>
    private int height = 50;
    /// <summary>
    /// Default 75 lies inside the 5..200 range that SetLayer accepts.
    /// </summary>
    private int layer = 75;
    private int id;
    private bool isLabelsShown;
    private LegendFontSource dateAxis;
    /// <summary>
    /// Written by SetIsSelected and read by IShape2.IsEmpty; isSelected is a separate field with
    /// its own explicit setter.
    /// </summary>
    private bool isEmpty;
    private ToggleState4 displayMode;
    private int sortKey;
    private bool isRounded;
    private ChartKind previousChartType;
    private ExportFormat layout;
    /// <summary>
    /// Owning collection; GetGroupIndex and GetHashCode dereference it, so both throw while it is
    /// null.
    /// </summary>
    private SeriesCollection2 group;
    /// <summary>
    /// Only created by ApplyChartTypeDefaults for Value46 and Value49; for other kinds
    /// GetSummaryPoint and TextFrame return null.
    /// </summary>
    private DataPoint2 summaryPoint;
    private bool hasReflection;
    private List<string> categories;
    private int left;
    private bool isRefreshPending;
    private int top;
    private bool isReadOnly;
    /// <summary>
    /// True until SetLineWidth is called; while true, IShape2.Opacity returns 25 for three chart
    /// kinds instead of lineWidth.
    /// </summary>
    private bool isLineWidthDefault = true;
    private float lineWidth;
    private PaddingKind lineStyle = PaddingKind.Value1;
    private double opacity;
    private bool isDashed;
    private bool isShadowed;
    private bool isGlowing;
    private bool isSoftEdged;
    private bool isBevelled;
    private bool isRotatedWithText = true;
    private ThemeVariant markerStyle;
    private bool disposed;
    /// <summary>
    /// Starts as an empty 0 by 0 size.
    /// </summary>
    internal Size PlotSize = new Size(0, 0);

    [SpecialName]
    internal DataPoint2 GetSummaryPoint()
    {
        return this.summaryPoint;
    }

    [SpecialName]
    public ISeriesPoint TextFrame()
    {
        return this.summaryPoint;
    }

    [SpecialName]
    bool IShape2.HasReflection()
    {
        return this.hasReflection;
    }

    [SpecialName]
    void IShape2.SetHasReflection(bool value)
    {
        this.hasReflection = value;
    }

    [SpecialName]
    List<string> IShape2.Keywords()
    {
        return this.categories;
    }

    [SpecialName]
    public void SetCategories(List<string> value)
    {
        this.categories = value;
    }

    /// <summary>
    /// The chart type is stored before any part is built, and ApplyChartTypeDefaults runs last
    /// because it writes to dataLabels, primaryAxis and points, which must already exist by then.
    /// </summary>
    public ChartSeries2(ChartModel chart, SeriesCollection2 group, ChartKind chartType)
    {
        this.id = 100;
        this.chart = chart;
        this.SetChartType(chartType);
        this.group = group;
        // Each part gets the same chart, and several also get this series as their owner.
        this.labels = new LabelBox(chart, this, FillKind.Value12);
        this.primaryAxis = new LegendFontSource(chart);
        this.legend = new LegendLineSource(chart);
        this.dataLabels = new LegendEntrySource(chart, this);
        this.dateAxis = new LegendFontSource(chart);
        this.paragraphs = new ISeriesPoint[4];
        this.annotations = new AnnotationList(chart, this);
        this.points = new PointCollection(chart, this);
        // Default rotation 150 is inside the 0..500 range SetRotation accepts.
        this.rotation = 150;
        this.horizontalAxis = new LegendFontSource(chart);
        this.categoryAxis = new LegendFontSource(chart);
        this.valueAxis = new LegendFontSource(chart);
        this.frame = new BackgroundInfo(chart, this, FillKind.Value14);
        this.plotArea = new BackgroundInfo(chart, this, FillKind.Value15);
        // The plot area part is given System.Drawing.Color.Black right after it is created.
        this.plotArea.method_2().imethod_6(System.Drawing.Color.Black);
        this.isRounded = false;
        this.ApplyChartTypeDefaults();
    }

    /// <summary>
    /// Kinds not listed keep the constructor defaults. Value62 gets both the data-label fill of the
    /// Value37 group and the flag of Value61.
    /// </summary>
    private void ApplyChartTypeDefaults()
    {
        switch (this.GetCurrentChartType())
        {
            case ChartKind.Value7:
            case ChartKind.Value8:
            case ChartKind.Value10:
            case ChartKind.Value11:
            case ChartKind.Value15:
            case ChartKind.Value16:
            case ChartKind.Value19:
            case ChartKind.Value20:
                // These eight kinds are the Value7/Value8, Value10/Value11, Value15/Value16 and
                // Value19/Value20 pairs, one member of each pair from the primary and one from the
                // secondary group family.
                this.SetPresetAmount(100);
                break;
            case ChartKind.Value37:
            case ChartKind.Value38:
            case ChartKind.Value39:
            case ChartKind.Value57:
            case ChartKind.Value64:
                this.GetDataLabels().FillStyle(WeekDay.Value5);
                break;
            case ChartKind.Value60:
                this.primaryAxis.Style(FontWeight2.Value0);
                break;
            case ChartKind.Value61:
                this.SetPresetFlag(true);
                break;
            case ChartKind.Value62:
                this.GetDataLabels().FillStyle(WeekDay.Value5);
                this.SetPresetFlag(true);
                break;
            case ChartKind.Value46:
            case ChartKind.Value49:
                // The summary point is linked to this series' points, and labels are switched on,
                // which IShape2.IsGroup then reports as true.
                this.summaryPoint = new DataPoint2(this.chart);
                this.summaryPoint.method_2(this.points);
                this.SetIsLabelsShown(true);
                break;
        }
    }

    /// <summary>
    /// Traced case by case: null gives false, a non-series object gives false, another series
    /// instance fails the reference check and gives false, and the same instance compares its group
    /// with itself and gives true, so the result matches reference identity.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj == null)
            return false;
        if (obj is ChartSeries2)
        {
            ChartSeries2 other = (ChartSeries2) obj;
            if (this != obj)
                return false;
            if (this.group != other.group)
                return false;
        }
        return obj is ChartSeries2;
    }

    public override int GetHashCode()
    {
        // The value depends on the series' position in its group, e.g. index 2 gives 3 plus the
        // group's hash, so it changes when the series is moved within the group.
        return (this.GetGroupIndex() + 1).GetHashCode() + this.group.GetHashCode();
    }

    [SpecialName]
    internal ChartModel GetChart()
    {
        return this.chart;
    }

    [SpecialName]
    internal void SetChart(ChartModel value)
    {
        this.chart = value;
    }

    [SpecialName]
    internal LabelBox GetLabels()
    {
        return this.labels;
    }

    [SpecialName]
    IDocumentNode IShape2.Link()
    {
        return this.labels;
    }

    [SpecialName]
    internal ErrorBar GetErrorBarsPrimary()
    {
        if (this.errorBarsPrimary == null)
            this.errorBarsPrimary = new ErrorBar(this.chart, this);
        return this.errorBarsPrimary;
    }

    [SpecialName]
    ILineFormat IShape2.LineFormat()
    {
        if (this.errorBarsPrimary == null)
            this.errorBarsPrimary = new ErrorBar(this.chart, this);
        return this.errorBarsPrimary;
    }

    [SpecialName]
    internal ErrorBar GetErrorBarsSecondary()
    {
        if (this.errorBarsSecondary == null)
            this.errorBarsSecondary = new ErrorBar(this.chart, this);
        // Every call passes false to imethod_13, including calls that find the bar already
        // created.
        this.errorBarsSecondary.imethod_13(false);
        return this.errorBarsSecondary;
    }

    [SpecialName]
    ILineFormat IShape2.BorderLine()
    {
        if (this.errorBarsSecondary == null)
            this.errorBarsSecondary = new ErrorBar(this.chart, this);
        // Mirrors GetErrorBarsSecondary, so both routes leave the secondary bar in the same state.
        this.errorBarsSecondary.imethod_13(false);
        return this.errorBarsSecondary;
    }

    [SpecialName]
    internal LegendFontSource GetPrimaryAxis()
    {
        return this.primaryAxis;
    }

    [SpecialName]
    IShapeStyle IShape2.Format()
    {
        return this.primaryAxis;
    }

    [SpecialName]
    internal LegendLineSource GetLegend()
    {
        return this.legend;
    }

    [SpecialName]
    IPaddingStyle IShape2.Parent()
    {
        return this.legend;
    }

    [SpecialName]
    internal LegendEntrySource GetDataLabels()
    {
        return this.dataLabels;
    }

    [SpecialName]
    ISlideItem IShape2.SlideItem()
    {
        return this.dataLabels;
    }

    [SpecialName]
    string IShape2.Name()
    {
        // With no name set, the default follows GetSeriesIndex, e.g. index 0 gives "Series1".
        if (this.name == null)
            return "Series" + (this.GetSeriesIndex() + 1).ToString();
        return this.name;
    }

    [SpecialName]
    public void SetName(string value)
    {
        this.name = value;
    }

    public string GetDisplayName()
    {
        // Unlike IShape2.Name, this fallback uses the group index and a short prefix, e.g. group
        // index 2 gives "S3".
        if (this.name == null)
            return "S" + (this.GetGroupIndex() + 1).ToString();
        return this.name;
    }

    [SpecialName]
    bool IShape2.IsVisible()
    {
        return this.isVisible;
    }

    [SpecialName]
    void IShape2.SetIsVisible(bool value)
    {
        this.isVisible = value;
    }

    [SpecialName]
    internal PointCollection GetPoints()
    {
        return this.points;
    }

    [SpecialName]
    INumberSeries IShape2.Tags()
    {
        return this.points;
    }

    [SpecialName]
    ISeriesPoint[] IShape2.Paragraphs()
    {
        return this.paragraphs;
    }

    [SpecialName]
    bool IShape2.IsSelected()
    {
        return this.isSelected;
    }

    [SpecialName]
    void IShape2.SetSelected(bool value)
    {
        this.isSelected = value;
    }

    [SpecialName]
    internal AnnotationList GetAnnotations()
    {
        return this.annotations;
    }

    [SpecialName]
    IShapeLookup IShape2.Children()
    {
        return this.annotations;
    }

    [SpecialName]
    ChartKind IShape2.Kind()
    {
        return this.chartType;
    }

    [SpecialName]
    public void SetChartType(ChartKind value)
    {
        this.chartType = value;
    }

    [SpecialName]
    ExportFormat IShape2.Anchor()
    {
        return this.layout;
    }

    [SpecialName]
    public void SetLayout(ExportFormat value)
    {
        this.layout = value;
    }

    [SpecialName]
    bool IShape2.IsLocked()
    {
        return this.isLocked;
    }

    [SpecialName]
    void IShape2.SetIsLocked(bool value)
    {
        this.isLocked = value;
        // Locking in either direction turns auto-scaling off permanently for this series.
        this.isAutoScaled = false;
    }

    [SpecialName]
    internal bool GetIsAutoScaled()
    {
        return this.isAutoScaled;
    }

    [SpecialName]
    int IShape2.Rotation()
    {
        return this.rotation;
    }

    [SpecialName]
    void IShape2.SetRotation(int value)
    {
        // Out-of-range values are ignored rather than clamped: -1 or 501 leave the previous
        // rotation, while 0 and 500 are stored.
        if (value < 0)
            return;
        if (value > 500)
            return;
        this.rotation = value;
    }

    [SpecialName]
    int IShape2.ZOrder()
    {
        return this.zOrder;
    }

    [SpecialName]
    void IShape2.SetZOrder(int value)
    {
        // Accepts -100..100 inclusive; anything outside leaves the current z-order unchanged.
        if (value < -100)
            return;
        if (value > 100)
            return;
        this.zOrder = value;
    }

    [SpecialName]
    bool IShape2.FlipHorizontal()
    {
        return this.flipHorizontal;
    }

    [SpecialName]
    void IShape2.SetFlipHorizontal(bool value)
    {
        this.flipHorizontal = value;
    }

    [SpecialName]
    bool IShape2.FlipVertical()
    {
        return this.flipVertical;
    }

    [SpecialName]
    void IShape2.SetFlipVertical(bool value)
    {
        this.flipVertical = value;
    }

    [SpecialName]
    bool IShape2.IsHidden()
    {
        return this.isHidden;
    }

    [SpecialName]
    void IShape2.SetIsHidden(bool value)
    {
        this.isHidden = value;
    }

    [SpecialName]
    internal LegendFontSource GetCategoryAxis()
    {
        return this.categoryAxis;
    }

    [SpecialName]
    IShapeStyle IShape2.Fill()
    {
        return this.categoryAxis;
    }

    [SpecialName]
    internal LegendFontSource GetValueAxis()
    {
        return this.valueAxis;
    }

    [SpecialName]
    IShapeStyle IShape2.EffectFormat()
    {
        return this.valueAxis;
    }

    [SpecialName]
    bool IShape2.HasShadow()
    {
        return this.hasShadow;
    }

    [SpecialName]
    void IShape2.SetHasShadow(bool value)
    {
        this.hasShadow = value;
    }

    [SpecialName]
    internal LegendFontSource GetHorizontalAxis()
    {
        return this.horizontalAxis;
    }

    [SpecialName]
    IShapeStyle IShape2.TextFormat()
    {
        return this.horizontalAxis;
    }

    [SpecialName]
    internal BackgroundInfo GetFrame()
    {
        return this.frame;
    }

    [SpecialName]
    IViewStyle IShape2.Surface()
    {
        return this.frame;
    }

    [SpecialName]
    internal BackgroundInfo GetPlotArea()
    {
        return this.plotArea;
    }

    [SpecialName]
    IViewStyle IShape2.Canvas()
    {
        return this.plotArea;
    }

    [SpecialName]
    int IShape2.Width()
    {
        return this.width;
    }

    [SpecialName]
    void IShape2.SetWidth(int value)
    {
        // C# remainder keeps the sign of the input, so 370 stores 10, -370 stores -10 and 360
        // stores 0.
        this.width = value % 360;
    }

    [SpecialName]
    int IShape2.Height()
    {
        return this.height;
    }

    [SpecialName]
    void IShape2.SetHeight(int value)
    {
        // Unlike rotation and layer, height is clamped: 5 stores 10 and 95 stores 90.
        if (value < 10)
        {
            this.height = 10;
        }
        else
        {
            if (value > 90)
            {
                this.height = 90;
            }
            else
            {
                this.height = value;
            }
        }
    }

    [SpecialName]
    int IShape2.Layer()
    {
        return this.layer;
    }

    [SpecialName]
    void IShape2.SetLayer(int value)
    {
        // Values below 5 or above 200 are dropped, not clamped.
        if (value < 5)
            return;
        if (value > 200)
            return;
        this.layer = value;
    }

    [SpecialName]
    bool IShape2.IsGroup()
    {
        // Reports isLabelsShown, the flag set by SetIsLabelsShown and by ApplyChartTypeDefaults.
        return this.isLabelsShown;
    }

    [SpecialName]
    public void SetIsLabelsShown(bool value)
    {
        this.isLabelsShown = value;
    }

    [SpecialName]
    internal LegendFontSource GetDateAxis()
    {
        return this.dateAxis;
    }

    [SpecialName]
    IShapeStyle IShape2.Background()
    {
        return this.dateAxis;
    }

    [SpecialName]
    int IShape2.Id()
    {
        return this.id;
    }

    [SpecialName]
    void IShape2.SetId(int value)
    {
        // Only the upper bound is enforced: 450 stores 300, while negative values are stored
        // unchanged.
        if (value > 300)
        {
            this.id = 300;
        }
        else
        {
            this.id = value;
        }
    }

    [SpecialName]
    bool IShape2.IsEmpty()
    {
        return this.isEmpty;
    }

    [SpecialName]
    public void SetIsSelected(bool value)
    {
        this.isEmpty = value;
    }

    [SpecialName]
    ToggleState4 IShape2.Geometry()
    {
        return this.displayMode;
    }

    [SpecialName]
    public void SetDisplayMode(ToggleState4 value)
    {
        this.displayMode = value;
    }

    [SpecialName]
    int IShape2.SortKey()
    {
        return this.sortKey;
    }

    [SpecialName]
    void IShape2.SetSortKey(int value)
    {
        this.sortKey = value;
    }

    [SpecialName]
    bool IShape2.IsRounded()
    {
        return this.isRounded;
    }

    [SpecialName]
    void IShape2.SetIsRounded(bool value)
    {
        this.isRounded = value;
    }

    [SpecialName]
    public bool AreAllPointsInState()
    {
        // Stops at the first point whose GetPointState is not Value3; an empty collection yields
        // true.
        foreach (DataPoint2 point in this.points)
        {
            if (point.GetPointState() != InputMethod.Value3)
                return false;
        }
        return true;
    }

    [SpecialName]
    public bool AreAllPointsInactive()
    {
        // Same shape as AreAllPointsInState but tests GetLabelState; empty collections also yield
        // true.
        foreach (DataPoint2 point in this.points)
        {
            if (point.GetLabelState() != InputMethod.Value3)
                return false;
        }
        return true;
    }

    public void Translate(params double[] values)
    {
        // Forwards the params array to the point collection's AddValues; calling with no arguments
        // passes an empty array.
        this.GetPoints().AddValues(values);
    }

    public void ScaleBy(params double[] values)
    {
        // Forwards to InsertValues on the point collection.
        this.GetPoints().InsertValues(values);
    }

    public void RotateBy(params double[] values)
    {
        // Goes to the points field directly rather than through GetPoints, reaching the same
        // collection.
        this.points.SetValues(values);
    }

    [SpecialName]
    internal AccessLevel GetVisibilityState()
    {
        // Two-state mapping over a single flag: set gives Value1, clear gives Value0.
        if (this.GetStateFlag())
            return AccessLevel.Value1;
        return AccessLevel.Value0;
    }

    [SpecialName]
    internal void SetVisibilityState(AccessLevel value)
    {
        // Any value other than Value1 clears the flag, so every other AccessLevel reads back as
        // Value0.
        if (value == AccessLevel.Value1)
        {
            this.SetStateFlag(true);
        }
        else
        {
            this.SetStateFlag(false);
        }
    }

    [SpecialName]
    internal ChartKind GetPreviousChartType()
    {
        return this.previousChartType;
    }

    [SpecialName]
    internal void SetPreviousChartType(ChartKind value)
    {
        this.previousChartType = value;
    }

    internal bool IsChartTypeIn(ChartKind[] kinds)
    {
        // Returns on the first match; an empty array gives false and a null array throws when
        // enumerated.
        foreach (ChartKind kind in kinds)
        {
            if (this.GetCurrentChartType() == kind)
                return true;
        }
        return false;
    }

    internal bool WasChartTypeIn(ChartKind[] kinds)
    {
        // Same test as IsChartTypeIn but against the stored previous kind instead of the current
        // one.
        foreach (ChartKind kind in kinds)
        {
            if (this.previousChartType == kind)
                return true;
        }
        return false;
    }

    [SpecialName]
    internal SeriesCollection2 GetGroup()
    {
        return this.group;
    }

    [SpecialName]
    internal void SetGroup(SeriesCollection2 value)
    {
        this.group = value;
    }

    [SpecialName]
    internal int GetGroupIndex()
    {
        // Position comes from IndexOf on the group's method_20 result, so it shifts when earlier
        // series are removed or reordered.
        return this.group.method_20().IndexOf(this);
    }

    [SpecialName]
    int IShape2.Left()
    {
        return this.left;
    }

    [SpecialName]
    void IShape2.SetLeft(int value)
    {
        this.left = value;
    }

    [SpecialName]
    internal bool GetIsRefreshPending()
    {
        return this.isRefreshPending;
    }

    [SpecialName]
    internal void SetIsRefreshPending(bool value)
    {
        this.isRefreshPending = value;
    }

    [SpecialName]
    internal bool IsCategoryChartType()
    {
        // Thirteen kinds; IsCategoryChartTypeEnabled repeats this exact list, so both switches
        // must be changed together.
        switch (this.GetCurrentChartType())
        {
            case ChartKind.Value37:
            case ChartKind.Value38:
            case ChartKind.Value39:
            case ChartKind.Value40:
            case ChartKind.Value41:
            case ChartKind.Value42:
            case ChartKind.Value57:
            case ChartKind.Value58:
            case ChartKind.Value60:
            case ChartKind.Value61:
            case ChartKind.Value62:
            case ChartKind.Value63:
            case ChartKind.Value64:
                return true;
            default:
                return false;
        }
    }

    [SpecialName]
    internal bool IsCategoryChartTypeEnabled()
    {
        switch (this.GetCurrentChartType())
        {
            case ChartKind.Value37:
            case ChartKind.Value38:
            case ChartKind.Value39:
            case ChartKind.Value40:
            case ChartKind.Value41:
            case ChartKind.Value42:
            case ChartKind.Value57:
            case ChartKind.Value58:
            case ChartKind.Value60:
            case ChartKind.Value61:
            case ChartKind.Value62:
            case ChartKind.Value63:
            case ChartKind.Value64:
                // Inside the category family the answer depends only on whether the primary axis
                // part has a border.
                if (this.GetPrimaryAxis().HasBorder())
                    return true;
                return false;
            default:
                return false;
        }
    }

    [SpecialName]
    int IShape2.Top()
    {
        return this.top;
    }

    [SpecialName]
    void IShape2.SetTop(int value)
    {
        this.top = value;
    }

    [SpecialName]
    internal bool IsSingleChartType()
    {
        // Only Value14 counts; every other kind returns false.
        if (this.GetCurrentChartType() == ChartKind.Value14)
            return true;
        return false;
    }

    [SpecialName]
    internal bool IsPrimaryGroupType()
    {
        // Fourteen kinds, none shared with IsSecondaryGroupType; IsLineChartType's Value1 and
        // Value4 are in this set.
        switch (this.GetCurrentChartType())
        {
            case ChartKind.Value1:
            case ChartKind.Value4:
            case ChartKind.Value7:
            case ChartKind.Value10:
            case ChartKind.Value15:
            case ChartKind.Value19:
            case ChartKind.Value22:
            case ChartKind.Value25:
            case ChartKind.Value29:
            case ChartKind.Value32:
            case ChartKind.Value38:
            case ChartKind.Value41:
            case ChartKind.Value51:
            case ChartKind.Value54:
                return true;
            default:
                return false;
        }
    }

    [SpecialName]
    internal bool IsLineChartType()
    {
        // A subset of IsPrimaryGroupType.
        switch (this.GetCurrentChartType())
        {
            case ChartKind.Value1:
            case ChartKind.Value4:
                return true;
            default:
                return false;
        }
    }

    [SpecialName]
    internal bool IsSecondaryGroupType()
    {
        // Fourteen kinds disjoint from the primary set; IsColumnChartType's Value2 and Value5
        // belong here.
        switch (this.GetCurrentChartType())
        {
            case ChartKind.Value2:
            case ChartKind.Value5:
            case ChartKind.Value8:
            case ChartKind.Value11:
            case ChartKind.Value16:
            case ChartKind.Value20:
            case ChartKind.Value23:
            case ChartKind.Value26:
            case ChartKind.Value30:
            case ChartKind.Value33:
            case ChartKind.Value39:
            case ChartKind.Value42:
            case ChartKind.Value52:
            case ChartKind.Value55:
                return true;
            default:
                return false;
        }
    }

    [SpecialName]
    internal bool IsColumnChartType()
    {
        // A subset of IsSecondaryGroupType.
        switch (this.GetCurrentChartType())
        {
            case ChartKind.Value2:
            case ChartKind.Value5:
                return true;
            default:
                return false;
        }
    }

    [SpecialName]
    internal bool IsRadialChartType()
    {
        // Eight kinds; Value46 and Value49 here are also the kinds that get a summary point at
        // construction.
        switch (this.GetCurrentChartType())
        {
            case ChartKind.Value35:
            case ChartKind.Value36:
            case ChartKind.Value44:
            case ChartKind.Value45:
            case ChartKind.Value46:
            case ChartKind.Value47:
            case ChartKind.Value48:
            case ChartKind.Value49:
                return true;
            default:
                return false;
        }
    }

    [SpecialName]
    internal bool IsBubbleType()
    {
        // A subset of IsRadialChartType.
        switch (this.GetCurrentChartType())
        {
            case ChartKind.Value45:
            case ChartKind.Value48:
                return true;
            default:
                return false;
        }
    }

    [SpecialName]
    internal bool IsThreeDType()
    {
        // Value57 and Value58 also count as category kinds, while Value59 does not.
        switch (this.GetCurrentChartType())
        {
            case ChartKind.Value57:
            case ChartKind.Value58:
            case ChartKind.Value59:
                return true;
            default:
                return false;
        }
    }

    [SpecialName]
    internal bool IsPieType()
    {
        // IsFunnelOrPieType includes these two plus Value60 through Value64.
        switch (this.GetCurrentChartType())
        {
            case ChartKind.Value12:
            case ChartKind.Value13:
                return true;
            default:
                return false;
        }
    }

    [SpecialName]
    internal bool IsFunnelOrPieType()
    {
        // Value60 through Value64 are also category kinds.
        switch (this.GetCurrentChartType())
        {
            case ChartKind.Value12:
            case ChartKind.Value13:
            case ChartKind.Value60:
            case ChartKind.Value61:
            case ChartKind.Value62:
            case ChartKind.Value63:
            case ChartKind.Value64:
                return true;
            default:
                return false;
        }
    }

    [SpecialName]
    internal bool HasVisiblePoint()
    {
        // Returns on the first point whose method_7 result reports true from method_2; an empty
        // collection gives false.
        foreach (DataPoint2 point in this.GetPoints())
        {
            if (point.method_7().method_2())
                return true;
        }
        return false;
    }

    [SpecialName]
    bool IShape2.IsReadOnly()
    {
        return this.isReadOnly;
    }

    [SpecialName]
    void IShape2.SetIsReadOnly(bool value)
    {
        this.isReadOnly = value;
    }

    [SpecialName]
    float IShape2.Opacity()
    {
        // Reads the chartType field directly. With no explicit width, Value36, Value47 and Value48
        // yield 25 and other kinds yield the field's initial 0; after SetLineWidth the stored
        // value wins for every kind.
        if (this.isLineWidthDefault)
        {
            switch (this.chartType)
            {
                case ChartKind.Value36:
                case ChartKind.Value47:
                case ChartKind.Value48:
                    return 25f;
            }
        }
        return this.lineWidth;
    }

    [SpecialName]
    public void SetLineWidth(float value)
    {
        // Setting any value, including 0, turns off the per-kind 25 default for good.
        this.lineWidth = value;
        this.isLineWidthDefault = false;
    }

    [SpecialName]
    PaddingKind IShape2.BlendMode()
    {
        return this.lineStyle;
    }

    [SpecialName]
    public void SetLineStyle(PaddingKind value)
    {
        this.lineStyle = value;
    }

    [SpecialName]
    double IShape2.Angle()
    {
        // Returns the field written by SetOpacity.
        return this.opacity;
    }

    [SpecialName]
    public void SetOpacity(double value)
    {
        this.opacity = value;
    }

    [SpecialName]
    internal bool AreAllPointsEnabled()
    {
        // Fails on the first point whose method_7 result reports false from method_4; empty
        // collections give true.
        foreach (DataPoint2 point in this.points)
        {
            if (!point.method_7().method_4())
                return false;
        }
        return true;
    }

    [SpecialName]
    bool IShape2.IsDashed()
    {
        return this.isDashed;
    }

    [SpecialName]
    void IShape2.SetIsDashed(bool value)
    {
        this.isDashed = value;
    }

    [SpecialName]
    bool IShape2.IsShadowed()
    {
        return this.isShadowed;
    }

    [SpecialName]
    void IShape2.SetIsShadowed(bool value)
    {
        this.isShadowed = value;
    }

    [SpecialName]
    bool IShape2.IsGlowing()
    {
        return this.isGlowing;
    }

    [SpecialName]
    void IShape2.SetIsGlowing(bool value)
    {
        this.isGlowing = value;
    }

    [SpecialName]
    bool IShape2.IsSoftEdged()
    {
        return this.isSoftEdged;
    }

    [SpecialName]
    void IShape2.SetIsSoftEdged(bool value)
    {
        this.isSoftEdged = value;
    }

    [SpecialName]
    bool IShape2.IsBevelled()
    {
        return this.isBevelled;
    }

    [SpecialName]
    void IShape2.SetIsBevelled(bool value)
    {
        this.isBevelled = value;
    }

    [SpecialName]
    bool IShape2.IsRotatedWithText()
    {
        return this.isRotatedWithText;
    }

    [SpecialName]
    void IShape2.SetIsRotatedWithText(bool value)
    {
        this.isRotatedWithText = value;
    }

    [SpecialName]
    ThemeVariant IShape2.Orientation()
    {
        return this.markerStyle;
    }

    [SpecialName]
    public void SetMarkerStyle(ThemeVariant value)
    {
        this.markerStyle = value;
    }

    ~ChartSeries2()
    {
        // The finalizer path passes false, so only the disposed flag is touched.
        this.Dispose(false);
    }

    /// <summary>
    /// Implemented explicitly, so callers need an IDisposable reference or a using statement to
    /// reach it.
    /// </summary>
    void IDisposable.Dispose()
    {
        this.Dispose(true);
        // After a full dispose the finalizer is no longer needed and is suppressed.
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // This makes repeated Dispose calls no-zalnenor. The flag is set on the finalizer path too,
        // where no parts are touched because they may already have been finalized.
        if (this.disposed)
            return;
        // Only the managed path releases parts, because on the finalizer path they may already
        // have been finalized.
        if (disposing)
        {
            if (this.dataLabels != null)
                this.dataLabels.Dispose();
            if (this.legend != null)
                this.legend.Dispose();
            if (this.labels != null)
                this.labels.Dispose();
            if (this.frame != null)
                this.frame.Dispose();
            if (this.plotArea != null)
                this.plotArea.Dispose();
            if (this.points != null)
            {
                // Points are fetched by position through method_1, and empty slots are skipped.
                for (int index = 0; index < this.points.Count; ++index)
                {
                    DataPoint2 point = this.points.method_1(index);
                    if (point != null)
                        point.Dispose();
                }
            }
            // Exists only for the kinds ApplyChartTypeDefaults gave a summary point, hence the
            // null check.
            if (this.summaryPoint != null)
                this.summaryPoint.Dispose();
            if (this.annotations != null)
            {
                // Annotations are walked by index through method_2, skipping null entries.
                for (int index = 0; index < this.annotations.Count; ++index)
                {
                    Annotation3 annotation = this.annotations.method_2(index);
                    if (annotation != null)
                        annotation.Dispose();
                }
            }
        }
        // Set on both paths, so later calls return at the guard.
        this.disposed = true;
    }
}
