/*
 * Holds one chart series: its sub-objects (labels, formats, axis source, data points, annotations,
 * surfaces), a kind, and many display flags and numbers, exposed mostly through an explicit
 * IShape2 implementation with public or internal setters beside it. The constructor stores the
 * kind first, builds every sub-object against the same chart area, and ends with
 * ApplyKindDefaults, which reads the kind and changes those sub-objects. Several setters clamp or
 * silently ignore out-of-range values. Identity, hashing and the default name all depend on the
 * owning SeriesCollection and the series' position in it. Dispose releases the owned sub-objects,
 * each data point and each annotation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal class ChartSeries : IDisposable, IShape2
{
    private ChartArea chartArea;

    internal DataPoint GetDataPoint()
    {
        return dataPoint;
    }

    private DataLabel dataLabel;

    private DataLabel2 lineFormat;

    private DataLabel2 borderLine;

    private ChartGridLines format;

    private BrushFactory brushFactory;

    private AxisSource axisSource;

    private string name;

    private bool isVisible;

    private DataPointCollection dataPoints;

    private bool isSelected;

    private AnnotationCollection annotations;

    private ChartKind kind;

    private bool flipHorizontal;

    private bool flipVertical;

    private bool isHidden;

    private ChartGridLines textFormat;

    private ChartGridLines fill;

    private ChartGridLines effectFormat;

    private bool hasShadow = true;

    private BarShape surface;

    private BarShape canvas;

    private bool isLocked;

    private int rotation;

    private int zOrder;

    private int width;

    private bool lockedIsDefault = true;

    private int height = 50;

    private int layer = 75;

    private int id = 100;

    private bool isGroup;

    private ChartGridLines background;

    private bool isEmpty;

    private ToggleState4 geometry;

    private int sortKey;

    private bool isRounded;

    private ChartKind secondaryKind;

    private ExportFormat anchor;

    /// <summary>
    /// Fixed four-slot array whose entries start as null; IShape2.Paragraphs hands out this same
    /// array, so callers that write into it change the series' own slots.
    /// </summary>
    private ISeriesPoint[] paragraphs = new ISeriesPoint[4];

    private SeriesCollection seriesCollection;

    private bool hasReflection;

    internal Size size = new Size(0, 0);

    /// <summary>
    /// Stays null unless ApplyKindDefaults runs for kind const_46 or const_49, so GetDataPoint and
    /// TextFrame return null for every other kind.
    /// </summary>
    private DataPoint dataPoint;

    private List<string> keywords;

    private int left;

    private int top;

    private bool isReadOnly;

    private bool opacityIsDefault = true;

    private float opacity;

    private PaddingKind blendMode = PaddingKind.Value1;

    private double angle;

    private bool isDashed;

    private bool isShadowed;

    private bool isGlowing;

    private bool isSoftEdged;

    private bool isBevelled;

    private bool isRotatedWithText = true;

    private ThemeVariant orientation;

    private bool disposed;

    public ISeriesPoint TextFrame()
    {
        return dataPoint;
    }

    /// <summary>
    /// The kind must be stored before ApplyKindDefaults runs, since that method switches on it.
    /// ApplyKindDefaults runs last because it uses format, axisSource and dataPoints, which must
    /// already exist. The field rotation starts at 0 but is set to 150 here, and some kinds then
    /// lower it to 100. SetKind only assigns the field, so changing the kind after construction
    /// does not apply that kind's defaults again.
    /// </summary>
    internal ChartSeries(ChartArea area, SeriesCollection collection, ChartKind chartKind)
    {
        chartArea = area;
        seriesCollection = collection;
        SetKind(chartKind);
        dataLabel = new DataLabel(area, this, FillKind.const_12);
        format = new ChartGridLines(area, AxisKind2.const_8);
        brushFactory = new BrushFactory(area, this, FillKind.const_6);
        axisSource = new AxisSource(area, this);
        background = new ChartGridLines(area, AxisKind2.const_20);
        annotations = new AnnotationCollection(area, this);
        dataPoints = new DataPointCollection(area, this);
        rotation = 150;
        textFormat = new ChartGridLines(area, AxisKind2.const_21);
        fill = new ChartGridLines(area, AxisKind2.const_22);
        effectFormat = new ChartGridLines(area, AxisKind2.const_23);
        surface = new BarShape(area, this, FillKind.const_14, AxisKind2.const_16);
        canvas = new BarShape(area, this, FillKind.const_15, AxisKind2.const_17);
        // This runs after canvas is built and before the kind defaults, so a kind default could
        // still override it.
        canvas.method_2().imethod_6(Color.Black);
        ApplyKindDefaults();
    }

    /// <summary>
    /// The first switch applies per-kind changes: a rotation of 100, the axis symbol, the selected
    /// flag, the fill type, or an extra grouped data point. The second switch gives line-like kinds
    /// a line width of 3.0. The second switch covers the same kinds as IsLineLikeKind except
    /// const_60, which gets a fill type change in the first switch instead. For example, const_62
    /// gets the symbol, the selected flag and a line width of 3.0.
    /// </summary>
    private void ApplyKindDefaults()
    {
        switch (kind)
        {
            case ChartKind.const_7:
            case ChartKind.const_8:
            case ChartKind.const_10:
            case ChartKind.const_11:
            case ChartKind.const_15:
            case ChartKind.const_16:
            case ChartKind.const_19:
            case ChartKind.const_20:
                ((IShape2)this).SetRotation(100);
                break;
            case ChartKind.const_64:
            case ChartKind.const_57:
            case ChartKind.const_37:
            case ChartKind.const_38:
            case ChartKind.const_39:
                GetAxisSource().SetSymbol(WeekDay.Value5);
                break;
            case ChartKind.const_62:
                GetAxisSource().SetSymbol(WeekDay.Value5);
                SetIsSelected(true);
                break;
            case ChartKind.const_61:
                SetIsSelected(true);
                break;
            case ChartKind.const_60:
                format.SetFillType(FontWeight2.Value0);
                break;
            case ChartKind.const_49:
            case ChartKind.const_46:
                // The extra point is built on the same chart area and handed the series' point
                // collection through method_2. The series is then flagged as a group.
                dataPoint = new DataPoint(chartArea);
                dataPoint.method_2(dataPoints);
                SetIsGroup(true);
                break;
        }
        switch (kind)
        {
            case ChartKind.const_37:
            case ChartKind.const_38:
            case ChartKind.const_39:
            case ChartKind.const_40:
            case ChartKind.const_41:
            case ChartKind.const_42:
            case ChartKind.const_57:
            case ChartKind.const_58:
            case ChartKind.const_61:
            case ChartKind.const_62:
            case ChartKind.const_63:
            case ChartKind.const_64:
                format.GetLineProperties().imethod_1(3.0);
                break;
        }
    }

    /// <summary>
    /// ChartSeries does not overload the != operator, so the comparison on obj is by reference. The
    /// result is true only when obj is this same instance; the collection check that follows then
    /// compares the collection with itself.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }
        bool result;
        if (!(obj is ChartSeries))
        {
            result = false;
        }
        else
        {
            ChartSeries other = (ChartSeries)obj;
            if (this != obj)
            {
                result = false;
            }
            else
            {
                result = ReferenceEquals(seriesCollection, other.seriesCollection);
            }
        }
        return result;
    }

    public override int GetHashCode()
    {
        // The hash depends on the series' current position, so it changes if the series moves
        // within its collection. A null seriesCollection throws here. For example, the first
        // series (index 0) adds 1 to the collection's hash.
        return (GetIndex() + 1).GetHashCode() + seriesCollection.GetHashCode();
    }

    internal ChartArea GetChartArea()
    {
        return chartArea;
    }

    internal void SetChartArea(ChartArea area)
    {
        chartArea = area;
    }

    internal DataLabel GetDataLabel()
    {
        return dataLabel;
    }

    IDocumentNode IShape2.Link()
    {
        return dataLabel;
    }

    List<string> IShape2.Keywords()
    {
        return keywords;
    }

    public void SetKeywords(List<string> value)
    {
        keywords = value;
    }

    /// <summary>
    /// Created lazily on first use and cached. IShape2.LineFormat fills and returns the same field,
    /// so both accessors hand out one shared instance.
    /// </summary>
    internal DataLabel2 GetLineFormat()
    {
        if (lineFormat == null)
        {
            lineFormat = new DataLabel2(chartArea, this);
        }
        return lineFormat;
    }

    ILineFormat IShape2.LineFormat()
    {
        if (lineFormat == null)
        {
            lineFormat = new DataLabel2(chartArea, this);
        }
        return lineFormat;
    }

    /// <summary>
    /// Created lazily and shared with IShape2.BorderLine. Unlike the line format, imethod_13(false)
    /// is called on every access, not only when the object is created.
    /// </summary>
    internal DataLabel2 GetBorderLine()
    {
        if (borderLine == null)
        {
            borderLine = new DataLabel2(chartArea, this);
        }
        borderLine.imethod_13(false);
        return borderLine;
    }

    ILineFormat IShape2.BorderLine()
    {
        if (borderLine == null)
        {
            borderLine = new DataLabel2(chartArea, this);
        }
        borderLine.imethod_13(false);
        return borderLine;
    }

    internal ChartGridLines GetFormat()
    {
        return format;
    }

    IShapeStyle IShape2.Format()
    {
        return format;
    }

    internal BrushFactory GetBrushFactory()
    {
        return brushFactory;
    }

    IPaddingStyle IShape2.Parent()
    {
        return brushFactory;
    }

    internal AxisSource GetAxisSource()
    {
        return axisSource;
    }

    ISlideItem IShape2.SlideItem()
    {
        return axisSource;
    }

    /// <summary>
    /// Without an explicit name, one is built from the one-based position. For example, index 0
    /// gives "Series1" and index 2 gives "Series3", so the generated name follows the series if it
    /// is reordered. SetName(null) returns the series to this generated form.
    /// </summary>
    string IShape2.Name()
    {
        string result;
        if (name == null)
        {
            int num = GetIndex();
            result = "Series" + (num + 1);
        }
        else
        {
            result = name;
        }
        return result;
    }

    public void SetName(string value)
    {
        name = value;
    }

    /// <summary>
    /// Reads only the first data point and assumes the collection has at least one entry.
    /// </summary>
    internal string GetFirstPointText()
    {
        return dataPoints[0].method_7().method_17();
    }

    bool IShape2.IsVisible()
    {
        return isVisible;
    }

    public void SetIsVisible(bool value)
    {
        isVisible = value;
    }

    internal DataPointCollection GetDataPoints()
    {
        return dataPoints;
    }

    INumberSeries IShape2.Tags()
    {
        return dataPoints;
    }

    ISeriesPoint[] IShape2.Paragraphs()
    {
        return paragraphs;
    }

    bool IShape2.IsSelected()
    {
        return isSelected;
    }

    public void SetIsSelected(bool value)
    {
        isSelected = value;
    }

    internal AnnotationCollection GetAnnotations()
    {
        return annotations;
    }

    IShapeLookup IShape2.Children()
    {
        return annotations;
    }

    ChartKind IShape2.Kind()
    {
        return kind;
    }

    public void SetKind(ChartKind value)
    {
        kind = value;
    }

    ExportFormat IShape2.Anchor()
    {
        return anchor;
    }

    public void SetAnchor(ExportFormat value)
    {
        anchor = value;
    }

    bool IShape2.IsLocked()
    {
        return isLocked;
    }

    /// <summary>
    /// Clearing lockedIsDefault records that a lock value was given explicitly, even if it equals
    /// the current one. IsLockedDefault reports true only while SetIsLocked has never been called.
    /// </summary>
    public void SetIsLocked(bool value)
    {
        isLocked = value;
        lockedIsDefault = false;
    }

    internal bool IsLockedDefault()
    {
        return lockedIsDefault;
    }

    int IShape2.Rotation()
    {
        return rotation;
    }

    /// <summary>
    /// Values from 0 to 500 inclusive are stored. Any other value is ignored without error, and the
    /// previous rotation stays.
    /// </summary>
    void IShape2.SetRotation(int value)
    {
        if (value >= 0 && value <= 500)
        {
            rotation = value;
        }
    }

    int IShape2.ZOrder()
    {
        return zOrder;
    }

    /// <summary>
    /// Accepts -100 to 100 inclusive; values outside that range leave the current z-order
    /// unchanged.
    /// </summary>
    void IShape2.SetZOrder(int value)
    {
        if (value >= -100 && value <= 100)
        {
            zOrder = value;
        }
    }

    bool IShape2.FlipHorizontal()
    {
        return flipHorizontal;
    }

    public void SetFlipHorizontal(bool value)
    {
        flipHorizontal = value;
    }

    bool IShape2.FlipVertical()
    {
        return flipVertical;
    }

    public void SetFlipVertical(bool value)
    {
        flipVertical = value;
    }

    bool IShape2.IsHidden()
    {
        return isHidden;
    }

    public void SetIsHidden(bool value)
    {
        isHidden = value;
    }

    internal ChartGridLines GetFill()
    {
        return fill;
    }

    IShapeStyle IShape2.Fill()
    {
        return fill;
    }

    internal ChartGridLines GetEffectFormat()
    {
        return effectFormat;
    }

    IShapeStyle IShape2.EffectFormat()
    {
        return effectFormat;
    }

    bool IShape2.HasShadow()
    {
        return hasShadow;
    }

    public void SetHasShadow(bool value)
    {
        hasShadow = value;
    }

    bool IShape2.HasReflection()
    {
        return hasReflection;
    }

    public void SetHasReflection(bool value)
    {
        hasReflection = value;
    }

    internal ChartGridLines GetTextFormat()
    {
        return textFormat;
    }

    IShapeStyle IShape2.TextFormat()
    {
        return textFormat;
    }

    internal BarShape GetSurface()
    {
        return surface;
    }

    IViewStyle IShape2.Surface()
    {
        return surface;
    }

    internal BarShape GetCanvas()
    {
        return canvas;
    }

    IViewStyle IShape2.Canvas()
    {
        return canvas;
    }

    int IShape2.Width()
    {
        return width;
    }

    /// <summary>
    /// The C# remainder keeps the sign of the dividend, so 370 is stored as 10, 360 as 0, and -30
    /// stays -30. Negative widths are therefore possible.
    /// </summary>
    void IShape2.SetWidth(int value)
    {
        width = value % 360;
    }

    int IShape2.Height()
    {
        return height;
    }

    /// <summary>
    /// Clamps instead of rejecting: 5 becomes 10, 95 becomes 90, and 40 is kept. The default of 50
    /// lies inside this range.
    /// </summary>
    void IShape2.SetHeight(int value)
    {
        if (value < 10)
        {
            height = 10;
        }
        else
        {
            if (value > 90)
            {
                height = 90;
            }
            else
            {
                height = value;
            }
        }
    }

    int IShape2.Layer()
    {
        return layer;
    }

    /// <summary>
    /// Accepts 5 to 200 inclusive and ignores anything else, keeping the default of 75 or the last
    /// valid value.
    /// </summary>
    void IShape2.SetLayer(int value)
    {
        if (value >= 5 && value <= 200)
        {
            layer = value;
        }
    }

    bool IShape2.IsGroup()
    {
        return isGroup;
    }

    public void SetIsGroup(bool value)
    {
        isGroup = value;
    }

    internal ChartGridLines GetBackground()
    {
        return background;
    }

    IShapeStyle IShape2.Background()
    {
        return background;
    }

    int IShape2.Id()
    {
        return id;
    }

    /// <summary>
    /// Only the upper bound is enforced: 450 becomes 300, while 0 and negative values are stored as
    /// given.
    /// </summary>
    void IShape2.SetId(int value)
    {
        if (value > 300)
        {
            id = 300;
        }
        else
        {
            id = value;
        }
    }

    bool IShape2.IsEmpty()
    {
        return isEmpty;
    }

    public void SetIsEmpty(bool value)
    {
        isEmpty = value;
    }

    ToggleState4 IShape2.Geometry()
    {
        return geometry;
    }

    public void SetGeometry(ToggleState4 value)
    {
        geometry = value;
    }

    int IShape2.SortKey()
    {
        return sortKey;
    }

    void IShape2.SetSortKey(int value)
    {
        sortKey = value;
    }

    bool IShape2.IsRounded()
    {
        return isRounded;
    }

    void IShape2.SetIsRounded(bool value)
    {
        isRounded = value;
    }

    /// <summary>
    /// Returns true for an empty point collection, since no point can fail the check. It stops at
    /// the first point whose value differs from Value3.
    /// </summary>
    public bool AllPointsOfKindValue3()
    {
        foreach (DataPoint point in dataPoints)
        {
            if (point.__n9d51d268d2c3b9dee67cc23b() != InputMethod.Value3)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Same scan as the method above but on the other per-point value; it is also true when there
    /// are no points.
    /// </summary>
    public bool AllPointsOfCategoryValue3()
    {
        foreach (DataPoint point in dataPoints)
        {
            if (point.__n85e501d3d411c9982f486222() != InputMethod.Value3)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Translate, ScaleBy and RotateBy all forward the raw values to the point collection (add,
    /// insert and set respectively). They do no checking here, and the collection decides what an
    /// empty array means.
    /// </summary>
    public void Translate(params double[] values)
    {
        GetDataPoints().AddValues(values);
    }

    public void ScaleBy(params double[] values)
    {
        GetDataPoints().InsertValues(values);
    }

    public void RotateBy(params double[] values)
    {
        dataPoints.SetValues(values);
    }

    /// <summary>
    /// The choice depends on the text of secondaryKind's enum member name, so renaming an enum
    /// member can change the result without any change here.
    /// </summary>
    internal AccessLevel GetAccessLevel()
    {
        AccessLevel result;
        if (secondaryKind.ToString().EndsWith("Stacked"))
        {
            result = AccessLevel.Value1;
        }
        else
        {
            result = AccessLevel.Value0;
        }
        return result;
    }

    /// <summary>
    /// The level is not stored. It only sets isVisible: Value1 makes the series visible and any
    /// other level hides it. GetAccessLevel reads secondaryKind instead, so a level passed here is
    /// not what GetAccessLevel reports back.
    /// </summary>
    internal void SetAccessLevel(AccessLevel level)
    {
        if (level == AccessLevel.Value1)
        {
            SetIsVisible(true);
        }
        else
        {
            SetIsVisible(false);
        }
    }

    internal ChartKind GetSecondaryKind()
    {
        return secondaryKind;
    }

    internal void SetSecondaryKind(ChartKind value)
    {
        secondaryKind = value;
    }

    /// <summary>
    /// Linear scan that returns true on the first match. An empty array gives false, and a null
    /// array throws when the foreach starts.
    /// </summary>
    internal bool IsKindIn(ChartKind[] kinds)
    {
        foreach (ChartKind candidate in kinds)
        {
            if (kind == candidate)
            {
                return true;
            }
        }
        return false;
    }

    internal bool IsSecondaryKindIn(ChartKind[] kinds)
    {
        foreach (ChartKind candidate in kinds)
        {
            if (secondaryKind == candidate)
            {
                return true;
            }
        }
        return false;
    }

    internal SeriesCollection GetSeriesCollection()
    {
        return seriesCollection;
    }

    internal void SetSeriesCollection(SeriesCollection collection)
    {
        seriesCollection = collection;
    }

    /// <summary>
    /// The position is looked up in the owning collection on every call, so it always reflects the
    /// current order. A null seriesCollection throws.
    /// </summary>
    internal int GetIndex()
    {
        return seriesCollection.method_19().IndexOf(this);
    }

    int IShape2.Left()
    {
        return left;
    }

    void IShape2.SetLeft(int value)
    {
        left = value;
    }

    internal bool IsLineLikeKind()
    {
        switch (kind)
        {
            case ChartKind.const_37:
            case ChartKind.const_38:
            case ChartKind.const_39:
            case ChartKind.const_40:
            case ChartKind.const_41:
            case ChartKind.const_42:
            case ChartKind.const_57:
            case ChartKind.const_58:
            case ChartKind.const_60:
            case ChartKind.const_61:
            case ChartKind.const_62:
            case ChartKind.const_63:
            case ChartKind.const_64:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Accepts the same kinds as IsLineLikeKind, then also requires the format's IsFilled to be
    /// true; a matching kind with an unfilled format gives false.
    /// </summary>
    internal bool IsFilledLineLikeKind()
    {
        switch (kind)
        {
            case ChartKind.const_37:
            case ChartKind.const_38:
            case ChartKind.const_39:
            case ChartKind.const_40:
            case ChartKind.const_41:
            case ChartKind.const_42:
            case ChartKind.const_57:
            case ChartKind.const_58:
            case ChartKind.const_60:
            case ChartKind.const_61:
            case ChartKind.const_62:
            case ChartKind.const_63:
            case ChartKind.const_64:
                break;
            default:
                return false;
        }
        if (!GetFormat().IsFilled())
        {
            return false;
        }
        return true;
    }

    internal bool IsKind14()
    {
        return kind == ChartKind.const_14;
    }

    /// <summary>
    /// Picks one member from each of several kind families; IsSecondVariantKind lists the following
    /// member of each. For example, const_1 is here and const_2 is there.
    /// </summary>
    internal bool IsFirstVariantKind()
    {
        switch (kind)
        {
            case ChartKind.const_1:
            case ChartKind.const_4:
            case ChartKind.const_7:
            case ChartKind.const_10:
            case ChartKind.const_15:
            case ChartKind.const_19:
            case ChartKind.const_22:
            case ChartKind.const_25:
            case ChartKind.const_29:
            case ChartKind.const_32:
            case ChartKind.const_38:
            case ChartKind.const_41:
            case ChartKind.const_51:
            case ChartKind.const_54:
                return true;
        }
        return false;
    }

    internal bool IsKind1Or4()
    {
        ChartKind current = kind;
        switch (current)
        {
            case ChartKind.const_1:
            case ChartKind.const_4:
                break;
            default:
                return false;
        }
        return true;
    }

    internal bool IsSecondVariantKind()
    {
        switch (kind)
        {
            case ChartKind.const_2:
            case ChartKind.const_5:
            case ChartKind.const_8:
            case ChartKind.const_11:
            case ChartKind.const_16:
            case ChartKind.const_20:
            case ChartKind.const_23:
            case ChartKind.const_26:
            case ChartKind.const_30:
            case ChartKind.const_33:
            case ChartKind.const_39:
            case ChartKind.const_42:
            case ChartKind.const_52:
            case ChartKind.const_55:
                return true;
        }
        return false;
    }

    internal bool IsKind2Or5()
    {
        ChartKind current = kind;
        switch (current)
        {
            case ChartKind.const_2:
            case ChartKind.const_5:
                break;
            default:
                return false;
        }
        return true;
    }

    internal bool IsKind35To49Group()
    {
        switch (kind)
        {
            case ChartKind.const_35:
            case ChartKind.const_36:
            case ChartKind.const_44:
            case ChartKind.const_45:
            case ChartKind.const_46:
            case ChartKind.const_47:
            case ChartKind.const_48:
            case ChartKind.const_49:
            case ChartKind.const_75:
                return true;
            default:
                return false;
        }
    }

    internal bool IsKind57To59()
    {
        ChartKind current = kind;
        if (current != ChartKind.const_57 && current != ChartKind.const_58 && current != ChartKind.const_59)
        {
            return false;
        }
        return true;
    }

    internal bool IsKind12Or13()
    {
        ChartKind current = kind;
        if (current != ChartKind.const_12 && current != ChartKind.const_13)
        {
            return false;
        }
        return true;
    }

    internal bool IsKind12Or13Or60To64()
    {
        ChartKind current = kind;
        switch (current)
        {
            case ChartKind.const_12:
            case ChartKind.const_13:
            case ChartKind.const_60:
            case ChartKind.const_61:
            case ChartKind.const_62:
            case ChartKind.const_63:
            case ChartKind.const_64:
                break;
            default:
                return false;
        }
        return true;
    }

    /// <summary>
    /// Returns true as soon as one point's format reports method_2; an empty collection gives
    /// false.
    /// </summary>
    internal bool HasAnyPointFormatFlag()
    {
        foreach (DataPoint point in GetDataPoints())
        {
            if (point.method_7().method_2())
            {
                return true;
            }
        }
        return false;
    }

    int IShape2.Top()
    {
        return top;
    }

    void IShape2.SetTop(int value)
    {
        top = value;
    }

    bool IShape2.IsReadOnly()
    {
        return isReadOnly;
    }

    void IShape2.SetIsReadOnly(bool value)
    {
        isReadOnly = value;
    }

    /// <summary>
    /// Until SetOpacity is called, kinds const_36, const_47 and const_48 report 25 and all other
    /// kinds report the stored field, which starts at 0. After any SetOpacity call, the stored
    /// value is returned for every kind, including those three.
    /// </summary>
    float IShape2.Opacity()
    {
        if (opacityIsDefault)
        {
            ChartKind current = kind;
            if (current == ChartKind.const_36 || current == ChartKind.const_47 || current == ChartKind.const_48)
            {
                return 25f;
            }
        }
        return opacity;
    }

    /// <summary>
    /// Clearing opacityIsDefault makes the stored value win over the per-kind default from then on;
    /// nothing sets the flag back.
    /// </summary>
    public void SetOpacity(float value)
    {
        opacity = value;
        opacityIsDefault = false;
    }

    PaddingKind IShape2.BlendMode()
    {
        return blendMode;
    }

    public void SetBlendMode(PaddingKind value)
    {
        blendMode = value;
    }

    double IShape2.Angle()
    {
        return angle;
    }

    public void SetAngle(double value)
    {
        angle = value;
    }

    /// <summary>
    /// Returns false at the first point whose format lacks method_4, and true for an empty
    /// collection.
    /// </summary>
    internal bool AllPointsHaveFormatFlag()
    {
        foreach (DataPoint point in dataPoints)
        {
            if (!point.method_7().method_4())
            {
                return false;
            }
        }
        return true;
    }

    bool IShape2.IsDashed()
    {
        return isDashed;
    }

    public void SetIsDashed(bool value)
    {
        isDashed = value;
    }

    bool IShape2.IsShadowed()
    {
        return isShadowed;
    }

    public void SetIsShadowed(bool value)
    {
        isShadowed = value;
    }

    bool IShape2.IsGlowing()
    {
        return isGlowing;
    }

    public void SetIsGlowing(bool value)
    {
        isGlowing = value;
    }

    bool IShape2.IsSoftEdged()
    {
        return isSoftEdged;
    }

    public void SetIsSoftEdged(bool value)
    {
        isSoftEdged = value;
    }

    bool IShape2.IsBevelled()
    {
        return isBevelled;
    }

    public void SetIsBevelled(bool value)
    {
        isBevelled = value;
    }

    bool IShape2.IsRotatedWithText()
    {
        return isRotatedWithText;
    }

    public void SetIsRotatedWithText(bool value)
    {
        isRotatedWithText = value;
    }

    ThemeVariant IShape2.Orientation()
    {
        return orientation;
    }

    public void SetOrientation(ThemeVariant value)
    {
        orientation = value;
    }

    /// <summary>
    /// The finalizer path passes false, so it only marks the series disposed and does not touch the
    /// managed sub-objects, which may already have been collected.
    /// </summary>
    ~ChartSeries()
    {
        Dispose(false);
    }

    /// <summary>
    /// Dispose is an explicit interface member, so callers need an IDisposable reference or a using
    /// block. Suppressing finalization avoids a second, redundant cleanup pass.
    /// </summary>
    void IDisposable.Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The disposed flag makes repeated calls do nothing. When disposing is true, the label, brush
    /// factory, both bar shapes, each point in the collection, the extra grouped point (if any) and
    /// each annotation are disposed, each guarded against null. Points and annotations are fetched
    /// by index through method_1 and method_2.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if (dataLabel != null)
                {
                    dataLabel.Dispose();
                }
                if (brushFactory != null)
                {
                    brushFactory.Dispose();
                }
                if (surface != null)
                {
                    surface.Dispose();
                }
                if (canvas != null)
                {
                    canvas.Dispose();
                }
                if (dataPoints != null)
                {
                    for (int i = 0; i < dataPoints.Count; i++)
                    {
                        DataPoint point = dataPoints.method_1(i);
                        if (point != null)
                        {
                            point.Dispose();
                        }
                    }
                }
                if (dataPoint != null)
                {
                    dataPoint.Dispose();
                }
                if (annotations != null)
                {
                    for (int j = 0; j < annotations.Count; j++)
                    {
                        LabelSource source = annotations.method_2(j);
                        if (source != null)
                        {
                            source.Dispose();
                        }
                    }
                }
            }
            disposed = true;
        }
    }
}
