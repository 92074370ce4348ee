/*
 * Describes how a chart element's outline is drawn, holding its color, a ShapeStyle2 for dash,
 * compound-line and arrow settings, a FrameKind state and an optional gradient fill. The first
 * draw, pen request or clone calls ResolveThemeColor, which picks a default color once from the
 * owner's theme. The choice depends on the element's EffectKind3 and the owner's PageIndexValue.
 * Every DrawLine and DrawRectangle overload builds a GraphicsPath and passes it to DrawPath.
 * DrawPath builds a GDI+ pen with width, dash pattern, compound bands and arrow caps, hands it to
 * the owner's renderer, then disposes it.
 */
using System;
using Spire.Presentation.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Represents the line format of an element: color, weight, dash style and arrow heads.
/// </summary>
internal class LineFormat : ICloneable, ChartElement
{
    private PrintLayout _owner;
    private EffectKind3 _shapeType;
    private Color _outlineColor;
    private ShapeStyle2 _style;
    /// <summary>
    /// FrameKind.None turns the line off everywhere: the color reads as empty, Weight reads 0 and
    /// HasVisibleLine is false.
    /// </summary>
    private FrameKind _state;
    private bool _hidden;
    /// <summary>
    /// Only meaningful while _state is Gradient; the State setter clears it for every other state.
    /// </summary>
    private GradientBrushBuilder _fill;
    private bool _enabled = true;
    /// <summary>
    /// Stays true until ResolveThemeColor has run once while enabled, so the theme default is
    /// applied at most once.
    /// </summary>
    private bool _themeColorPending = true;

    internal LineFormat(PrintLayout owner, EffectKind3 shapeType)
    {
        // Starting as Automatic with an empty color leaves the real color to ResolveThemeColor.
        _state = FrameKind.Automatic;
        _owner = owner;
        _shapeType = shapeType;
        _outlineColor = Color.Empty;
        _style = new ShapeStyle2();
        _hidden = false;
    }

    internal PrintLayout Owner
    {
        get
        {
            return _owner;
        }
    }

    public Color OutlineFillColor
    {
        get
        {
            // The stored color is kept when the state is None, so switching the state back
            // restores it.
            if (_state == FrameKind.None)
            {
                return Color.Empty;
            }
            return _outlineColor;
        }
        set
        {
            _outlineColor = value;
        }
    }

    public ShapeStyle2 Style
    {
        get
        {
            return _style;
        }
        set
        {
            _style = value;
        }
    }

    public FormatBase StrokeStyle
    {
        get
        {
            return _style;
        }
    }

    public bool IsActive
    {
        get
        {
            if (_state == FrameKind.None)
            {
                return false;
            }
            return true;
        }
    }

    internal int Weight
    {
        get
        {
            if (State == FrameKind.None)
            {
                return 0;
            }
            // The style's value goes through ShapeLayoutHelper.RoundDown and is then raised to at
            // least 1, so an active line is never thinner than one unit; a result of 0 gives 1, a
            // result of 3 stays 3.
            int weight = ShapeLayoutHelper.RoundDown(_style.__n5feceb66ffc86f38d952786c());
            if (weight >= 1)
            {
                return weight;
            }
            return 1;
        }
    }

    public FrameKind State
    {
        get
        {
            return _state;
        }
        set
        {
            // Setting any state other than Gradient drops the gradient builder, so a later switch
            // back to Gradient starts from a new builder through EffectiveFill.
            if (value != FrameKind.Gradient)
            {
                _fill = null;
            }
            _state = value;
        }
    }

    internal GradientBrushBuilder Fill
    {
        get
        {
            return _fill;
        }
        set
        {
            _fill = value;
        }
    }

    public BrushFactoryBase EffectiveFill
    {
        get
        {
            // Reading this property has side effects: it creates an empty builder when none exists
            // and switches State to Gradient. The builder is assigned first, so the Gradient
            // setter keeps it.
            if (_fill == null)
            {
                _fill = new GradientBrushBuilder();
                State = FrameKind.Gradient;
            }
            return _fill;
        }
    }

    public bool SameStyleAs(LineFormat other)
    {
        if (this.IsActive != other.IsActive)
        {
            return false;
        }
        // After the previous check both sides have the same IsActive value, so this only passes
        // when both are inactive, and two inactive lines count as equal whatever their color or
        // style.
        if (!this.IsActive || !other.IsActive)
        {
            return true;
        }
        if (this.State != other.State)
        {
            return false;
        }
        // Gradient lines are compared by their fills alone; color and style are not checked in
        // that case.
        if (this.State == FrameKind.Gradient)
        {
            return this.Fill.__n5feceb66ffc86f38d952786c(other.Fill);
        }
        if (!this.OutlineFillColor.Equals(other.OutlineFillColor))
        {
            return false;
        }
        return _style.__n5feceb66ffc86f38d952786c(other.Style);
    }

    internal bool Hidden
    {
        get
        {
            return _hidden;
        }
        set
        {
            _hidden = value;
        }
    }

    public bool Enabled
    {
        get
        {
            return _enabled;
        }
        set
        {
            _enabled = value;
        }
    }

    internal void ApplyColor(Color color)
    {
        // When enabled, the color applies to any state but None; when disabled, it applies only
        // while the state is still Automatic.
        if (_enabled ? _state != FrameKind.None : _state == FrameKind.Automatic)
        {
            this.OutlineFillColor = color;
        }
    }

    internal void ResolveThemeColor()
    {
        if (!_themeColorPending)
        {
            return;
        }
        // A disabled line leaves the pending flag set, so resolution waits until the line is
        // enabled and drawn or cloned again.
        if (!_enabled)
        {
            return;
        }
        int chartStyle = _owner.PageIndexValue;
        // Element types not listed in this switch keep whatever color they already have, but the
        // pending flag is still cleared below.
        switch (_shapeType)
        {
            case EffectKind3.Axis:
            case EffectKind3.MajorGridlines:
            case EffectKind3.MinorGridlines:
            case EffectKind3.TrendLine:
            case EffectKind3.ErrorBars:
                if (chartStyle > 32)
                {
                    _outlineColor = AdjustedThemeColor(AnimationEffectCollection.b("", 8), 0.75);
                }
                else
                {
                    _outlineColor = AdjustedThemeColor(AnimationEffectCollection.b("", 8), 0.75);
                }
                break;
            case EffectKind3.AxisTitle:
            case EffectKind3.PlotArea:
            case EffectKind3.DataLabel:
            case EffectKind3.LegendEntry:
            case EffectKind3.DisplayUnitLabel:
            case EffectKind3.Floor:
            case EffectKind3.SideWall:
                _outlineColor = Color.Empty;
                break;
            // ChartArea uses factor 0.9 when PageIndexValue is above 40 and 0.5 otherwise.
            case EffectKind3.ChartArea:
                if (chartStyle > 32)
                {
                    if (chartStyle > 40)
                    {
                        _outlineColor = AdjustedThemeColor(AnimationEffectCollection.b("", 8), 0.9);
                    }
                    else
                    {
                        _outlineColor = AdjustedThemeColor(AnimationEffectCollection.b("", 8), 0.5);
                    }
                }
                else
                {
                    _outlineColor = AdjustedThemeColor(AnimationEffectCollection.b("", 8), 0.5);
                }
                break;
            // The ranges for Series and DataPoint are: up to 16, the plain theme color; 17 to 32,
            // no color; 33 and 34, the plain theme color; 35 to 40, a blended color; above 40, no
            // color.
            case EffectKind3.Series:
            case EffectKind3.DataPoint:
                if (chartStyle > 16)
                {
                    if (chartStyle > 32)
                    {
                        if (chartStyle > 34)
                        {
                            if (chartStyle > 40)
                            {
                                _outlineColor = Color.Empty;
                            }
                            else
                            {
                                // The int is appended to the string name as a digit, so a value of
                                // 37 gives accentIndex 3 and adds "3" to the name; the range 35 to
                                // 40 yields the suffixes 1 to 6.
                                int accentIndex = chartStyle - 34;
                                _outlineColor = BlendedThemeColor(AnimationEffectCollection.b("", 8) + accentIndex, 0.25);
                            }
                        }
                        else
                        {
                            _outlineColor = ThemeColor(AnimationEffectCollection.b("", 8));
                        }
                    }
                    else
                    {
                        _outlineColor = Color.Empty;
                    }
                }
                else
                {
                    _outlineColor = ThemeColor(AnimationEffectCollection.b("", 8));
                }
                break;
            case EffectKind3.DropLines:
            case EffectKind3.HighLowLines:
            case EffectKind3.SeriesLines:
            case EffectKind3.UpBars:
            case EffectKind3.DownBars:
            case EffectKind3.LeaderLines:
                if (chartStyle > 32)
                {
                    if (chartStyle > 34)
                    {
                        if (chartStyle > 40)
                        {
                            _outlineColor = ThemeColor(AnimationEffectCollection.b("", 8));
                        }
                        else
                        {
                            _outlineColor = ThemeColor(AnimationEffectCollection.b("", 8));
                        }
                    }
                    else
                    {
                        _outlineColor = ThemeColor(AnimationEffectCollection.b("", 8));
                    }
                }
                else
                {
                    _outlineColor = ThemeColor(AnimationEffectCollection.b("", 8));
                }
                break;
        }
        _themeColorPending = false;
    }

    private Color ThemeColor(string name)
    {
        // The two-argument Color.FromArgb overload keeps the RGB of the looked-up color and forces
        // alpha to 255, so theme colors are always opaque.
        return Color.FromArgb(255, _owner.GetPageSettingsObject().hro().lir(name));
    }

    /// <summary>
    /// Same lookup as ThemeColor, but the color passes through the theme's lio with the given
    /// factor before being made opaque.
    /// </summary>
    private Color AdjustedThemeColor(string name, double factor)
    {
        var theme = _owner.GetPageSettingsObject().hro();
        return Color.FromArgb(255, theme.lio(theme.lir(name), factor));
    }

    /// <summary>
    /// Same lookup again, adjusted through the theme's lip with the factor instead of lio.
    /// </summary>
    private Color BlendedThemeColor(string name, double factor)
    {
        var theme = _owner.GetPageSettingsObject().hro();
        return Color.FromArgb(255, theme.lip(theme.lir(name), factor));
    }

    #region Draw

    public object Clone()
    {
        LineFormat lineFormat = new LineFormat(_owner, _shapeType);
        // The source is resolved first so the copy receives the theme default rather than a
        // still-empty color.
        this.ResolveThemeColor();
        lineFormat.OutlineFillColor = this.OutlineFillColor;
        lineFormat.Enabled = this.Enabled;
        lineFormat.Style = (ShapeStyle2)this.Style.Clone();
        // State is copied before Fill because the State setter clears the fill for non-gradient
        // states; the reverse order could drop the copied fill. The fill builder reference is
        // shared with the copy, while Style is copied through its Clone.
        lineFormat.State = this.State;
        lineFormat.Fill = this._fill;
        return lineFormat;
    }

    internal void DrawLine(float x1, float y1, float x2, float y2)
    {
        this.DrawLine(new PointF(x1 , y1), new PointF(x2, y2));
    }

    internal void DrawLine(Point point1, Point point2)
    {
        this.DrawLine(new PointF(point1.X, point1.Y), new PointF(point2.X, point2.Y));
    }

    internal void DrawLine(PointF point1, PointF point2)
    {
        GraphicsPath path = new GraphicsPath();
        path.AddLine(point1, point2);
        this.DrawPath(path);
    }

    internal void DrawRectangle(Rectangle bounds)
    {
        RectangleF shapeBounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        this.DrawRectangle(shapeBounds);
    }

    internal void DrawRectangle(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(bounds);
        this.DrawPath(path);
    }


    internal void DrawPath(GraphicsPath path)
    {
        this.ResolveThemeColor();
        if (!this.HasVisibleLine())
        {
            return;
        }
        // The renderer receives a clone, while CreatePen uses the original path, which a gradient
        // brush uses for its geometry.
        GraphicsPath penPath = (GraphicsPath)path.Clone();

        Pen ownerPen = this.CreatePen(path);
        this._owner.GetRenderer().__n5feceb66ffc86f38d952786c(ownerPen, penPath);
        // The pen is disposed right after the renderer call, so the renderer must not keep it.
        ownerPen.Dispose();
    }

    internal Pen CreatePen(GraphicsPath path)
    {
        this.ResolveThemeColor();
        if (!this.HasVisibleLine())
        {
            // An invisible line still yields a pen, an empty-colored one, so callers can always
            // dispose the result.
            return new Pen(Color.Empty);
        }
        Pen pen = GetPen();
        if (this.State != FrameKind.Gradient)
        {
            return pen;
        }
        // Reading EffectiveFill guarantees a non-null Fill before it is used below, creating an
        // empty builder if needed; the null check itself never succeeds.
        if (this.EffectiveFill == null)
        {
            return pen;
        }
        // The gradient brush is built from the path and the solid pen, then wrapped in a new pen
        // of the same Weight, and the dash, compound and cap settings are applied again.
        Brush tmpBrush = this.Fill.__n5feceb66ffc86f38d952786c(path, pen, false, 1f);
        Pen ownerPen1 = new Pen(tmpBrush, (float)this.Weight);
        this.SetPenStyle(ownerPen1);
        return ownerPen1;
    }

    private Pen GetPen()
    {
        if (!HasVisibleLine())
        {
            return new Pen(Color.Empty);
        }
        Pen pen = new Pen(OutlineFillColor, (float)Weight);
        SetPenStyle(pen);
        return pen;
    }

    private void SetPenStyle(Pen pen)
    {
        ShapeStyle2 line = this.Style;
        // Round dash caps are set first, so every dashed style gets rounded dash ends.
        pen.DashCap = DashCap.Round;
        switch (line.Style)
        {
            case ColorSlot.Dash:
                pen.DashStyle = DashStyle.Custom;
                // GDI+ dash pattern entries are multiples of the pen width, so on a width-2 pen
                // the pattern 4,3 draws 8 units on and 6 off.
                pen.DashPattern = new float[] { 4, 3 };
                break;
            case ColorSlot.DashDot:
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = new float[] { 4, 3, 1, 3 };
                break;
            case ColorSlot.LongDash:
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = new float[] { 8, 3 };
                break;
            case ColorSlot.LongDashDot:
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = new float[] { 8, 3, 1, 3 };
                break;
            case ColorSlot.LongDashDotDot:
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = new float[] { 8, 3, 1, 3, 1, 3 };
                break;
            case ColorSlot.RoundDot:
                pen.DashStyle = DashStyle.Dot;
                pen.DashCap = DashCap.Round;
                break;
            // Styles not listed leave the pen's default dash style unchanged.
            case ColorSlot.Solid:
                pen.DashStyle = DashStyle.Solid;
                break;
            case ColorSlot.SquareDot:
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = new float[] { 3, 1 };
                break;
        }
        // Compound array entries are start and end fractions of the line width taken in pairs, so
        // Double with 0, 1/3, 2/3, 1 draws two bands, each a third of the width, with a
        // third-width gap between them.
        switch (line.Alignment)
        {
            case AlignmentMode2.Triple:
                pen.CompoundArray = new float[] { 0f, 0.16666667f, 0.33333334f, 0.6666667f, 0.8333333f, 1f };
                break;
            case AlignmentMode2.ThinThick:
                // Here the first band covers 0 to 0.2 and the second covers 0.4 to 1, giving a
                // thin band, a gap, then a thick band; ThickThin below reverses this with 0 to 0.6
                // and 0.8 to 1.
                pen.CompoundArray = new float[] { 0f, 0.2f, 0.4f, 1.0f };
                break;
            case AlignmentMode2.ThickThin:
                pen.CompoundArray = new float[] { 0f, 0.6f, 0.8f, 1f };
                break;
            case AlignmentMode2.Double:
                pen.CompoundArray = new float[] { 0f, 0.33333334f, 0.6666667f, 1f };
                break;
        }
        this.SetCaps(pen, line);
    }

    private void SetCaps(Pen ownerPen, ShapeStyle2 line)
    {
        // The start cap takes __nef2d127de37b942baad06145 with Fill and Shadow as size and length;
        // the end cap below takes Glow with Reflection and Bevel.
        if (line.__nef2d127de37b942baad06145() != ArrowType.None)
        {
            this.SetCap(ownerPen, line.__nef2d127de37b942baad06145(), line.Fill, line.Shadow, true);
        }
        if (line.Glow != ArrowType.None)
        {
            this.SetCap(ownerPen, line.Glow, line.Reflection, line.Bevel, false);
        }
    }

    private void SetCap(Pen ownerPen, ArrowType arrowType, ArrowSize arrowSize, ArrowLength arrowLength, bool isStart)
    {
        float arrowWidth = 0;
        float arrowHeight = 0;
        // Any size other than Small or Medium maps to 5, and likewise any length other than Short
        // or Medium maps to 5 below.
        if (arrowSize == ArrowSize.Small)
        {
            arrowWidth = 2;
        }
        else if (arrowSize == ArrowSize.Medium)
        {
            arrowWidth = 3;
        }
        else
        {
            arrowWidth = 5;
        }
        if (arrowLength == ArrowLength.Short)
        {
            arrowHeight = 2;
        }
        else if (arrowLength == ArrowLength.Medium)
        {
            arrowHeight = 3;
        }
        else
        {
            arrowHeight = 5;
        }
        switch (arrowType)
        {
            case ArrowType.Triangle:
                {
                    // AdjustableArrowCap sizes are in multiples of the pen width, so a Medium,
                    // Medium arrow on a width-2 pen spans 6 by 6 units.
                    AdjustableArrowCap adjustableArrowCap = new AdjustableArrowCap(arrowWidth, arrowHeight);
                    if (isStart)
                    {
                        ownerPen.CustomStartCap = adjustableArrowCap;
                    }
                    else
                    {
                        ownerPen.CustomEndCap = adjustableArrowCap;
                    }
                    return;
                }
            case ArrowType.Stealth:
                {
                    AdjustableArrowCap adjustableArrowCap = new AdjustableArrowCap(arrowWidth, arrowHeight);
                    // A MiddleInset of 0.9 pulls the base of the triangle in toward the tip, which
                    // gives the notched stealth shape.
                    adjustableArrowCap.MiddleInset = 0.9f;
                    if (isStart)
                    {
                        ownerPen.CustomStartCap = adjustableArrowCap;
                    }
                    else
                    {
                        ownerPen.CustomEndCap = adjustableArrowCap;
                    }
                    return;
                }
            // Diamond and Oval use GDI+ built-in anchor caps, so they ignore the computed width
            // and height.
            case ArrowType.Diamond:
                if (isStart)
                {
                    ownerPen.StartCap = LineCap.DiamondAnchor;
                }
                else
                {
                    ownerPen.EndCap = LineCap.DiamondAnchor;
                }
                return;
            case ArrowType.Oval:
                if (isStart)
                {
                    ownerPen.StartCap = LineCap.RoundAnchor;
                }
                else
                {
                    ownerPen.EndCap = LineCap.RoundAnchor;
                }
                return;
            case ArrowType.Open:
                {
                    GraphicsPath path = new GraphicsPath();
                    // The two strokes run from (±width/2, −height) to the tip at the origin; with
                    // Medium size and length the ends sit at (±1.5, −3).
                    path.AddLine(new PointF(arrowWidth / 2, -arrowHeight), new PointF(0, 0));
                    path.AddLine(new PointF(-arrowWidth / 2, -arrowHeight), new PointF(0, 0));
                    // A null fill path with a stroke path makes GDI+ draw the cap as outlined
                    // strokes, so the open arrow is not filled.
                    CustomLineCap customCap = new CustomLineCap(null, path);
                    customCap.BaseCap = LineCap.Flat;
                    customCap.StrokeJoin = LineJoin.Round;
                    customCap.SetStrokeCaps(LineCap.Round, LineCap.Round);
                    if (isStart)
                    {
                        ownerPen.CustomStartCap = customCap;
                    }
                    else
                    {
                        ownerPen.CustomEndCap = customCap;
                    }
                    return;
                }
        }
    }
    #endregion

    /// <summary>
    /// A line is drawn only when it is active, has positive weight, and has a color that is neither
    /// Color.Empty nor fully transparent; both drawing and pen creation return early when this is
    /// false.
    /// </summary>
    internal bool HasVisibleLine()
    {
        if (!IsActive)
        {
            return false;
        }
        if (Weight <= 0)
        {
            return false;
        }
        if (OutlineFillColor.IsEmpty)
        {
            return false;
        }
        if (OutlineFillColor.A == 0)
        {
            return false;
        }
        return true;
    }
}
