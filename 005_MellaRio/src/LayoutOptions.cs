/// <summary>
/// Holds the outline settings of a chart shape (color, display mode, dash and arrow settings, and
/// an optional gradient pen holder) and turns them into GDI+ pens that draw through the context's
/// renderer. Every Draw overload turns its input into a GraphicsPath and ends in
/// Draw(GraphicsPath), which runs ApplyStyle, checks HasVisibleStroke, builds a pen with CreatePen,
/// draws, and disposes the pen. ApplyStyle fills in a default color from the chart style and the
/// context's StyleIndex, and the styleNeeded flag makes that happen only once. ColorMode and the
/// pen cache are tied together: leaving Gradient drops the cache, and reading PenSource creates one
/// and switches to Gradient.
/// </summary>
internal class LayoutOptions : System.ICloneable, IShapeFormat
{
    /// <summary>
    /// Supplies StyleIndex and Workbook.Theme for the default colors, and Renderer for the actual
    /// drawing.
    /// </summary>
    private Analyzer context;
    private ChartStyle style;
    private System.Drawing.Color color;
    private ArrowSettings arrows;
    /// <summary>
    /// None hides the stroke completely: Color reads as Empty, HasColor is false and Width is 0.
    /// </summary>
    private DisplayState colorMode;
    private bool isPending;
    /// <summary>
    /// Kept only while ColorMode is Gradient, because the ColorMode setter clears it for any other
    /// mode.
    /// </summary>
    private PenHolder penCache;
    /// <summary>
    /// When false, ApplyColor only accepts colors in Solid mode and ApplyStyle sets no default.
    /// </summary>
    private bool enabled = true;
    /// <summary>
    /// One-shot flag; it stays true while the options are disabled, so the default color is still
    /// resolved once they are enabled.
    /// </summary>
    private bool styleNeeded = true;

    /// <summary>
    /// Starts as Solid with an Empty color and fresh arrow settings; styleNeeded stays true, so the
    /// first Draw, CreatePen or Clone resolves the default color.
    /// </summary>
    internal LayoutOptions(Analyzer context, ChartStyle style)
    {
        colorMode = DisplayState.Solid;
        this.context = context;
        this.style = style;
        color = System.Drawing.Color.Empty;
        arrows = new ArrowSettings();
        isPending = false;
    }

    internal Analyzer Context
    {
        get { return context; }
    }

    public System.Drawing.Color Color
    {
        get
        {
            // Masks the stored color rather than clearing it, so switching back from None brings
            // the earlier color back.
            if (colorMode == DisplayState.None) { return System.Drawing.Color.Empty; }
            return color;
        }
        set { color = value; }
    }

    public ArrowSettings Arrows
    {
        get { return arrows; }
        set { arrows = value; }
    }

    public ArrowInfo ArrowInfo
    {
        get { return arrows; }
    }

    public bool HasColor
    {
        get
        {
            if (colorMode == DisplayState.None) { return false; }
            return true;
        }
    }

    internal int Width
    {
        get
        {
            // A mode of None yields width 0, which HasVisibleStroke treats as nothing to draw.
            if (ColorMode == DisplayState.None) { return 0; }
            int width = MathUtil.ToPixels(arrows.LineWidth);
            // Clamps to one pixel so a visible line never disappears through rounding; a ToPixels
            // result of 0 becomes 1.
            if (width < 1) { width = 1; }
            return width;
        }
    }

    public DisplayState ColorMode
    {
        get { return colorMode; }
        set
        {
            colorMode = value;
            // Setting Gradient again keeps the existing holder; every other mode discards it.
            if (colorMode != DisplayState.Gradient) { penCache = null; }
        }
    }

    internal PenHolder PenCache
    {
        get { return penCache; }
        set { penCache = value; }
    }

    public IPenCache PenSource
    {
        // Reading this has side effects: a missing holder is created and the mode becomes
        // Gradient, so the result is never null.
        get
        {
            if (penCache == null)
            {
                penCache = new PenHolder();
                // Runs after penCache is assigned; the setter keeps it because the new mode is
                // Gradient.
                ColorMode = DisplayState.Gradient;
            }
            return penCache;
        }
    }

    /// <summary>
    /// Compares visibility first, so two invisible options count as equal whatever else differs. In
    /// Gradient mode only the pen holders are compared, which expects PenCache to be set; otherwise
    /// color and then arrow settings decide. The other options must not be null.
    /// </summary>
    public bool IsSameAs(LayoutOptions other)
    {
        if (HasColor != other.HasColor) return false;
        if (!HasColor) return true;
        if (!other.HasColor) return true;
        if (ColorMode != other.ColorMode) return false;
        if (ColorMode == DisplayState.Gradient) return PenCache.IsEqualTo(other.PenCache);
        System.Drawing.Color ownColor = Color;
        if (!ownColor.Equals((object)other.Color)) return false;
        return arrows.IsEqualTo(other.Arrows);
    }

    internal bool IsPending
    {
        get { return isPending; }
        set { isPending = value; }
    }

    public bool Enabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    /// <summary>
    /// With the options enabled, any mode except None takes the color. When disabled, only Solid
    /// does. None never changes the stored color.
    /// </summary>
    internal void ApplyColor(System.Drawing.Color value)
    {
        if (enabled)
        {
            if (colorMode != DisplayState.None) { Color = value; }
        }
        else
        {
            if (colorMode == DisplayState.Solid) { Color = value; }
        }
    }

    /// <summary>
    /// Runs at most once per instance, so a color set before the first draw is overwritten by every
    /// style branch that assigns one, while a color set afterwards is kept. Styles 7 to 9 and any
    /// style not listed leave the color alone.
    /// </summary>
    internal void ApplyStyle()
    {
        if (!styleNeeded) return;
        if (!enabled) return;

        // Each branch picks a theme color by StyleIndex range, may tint or shade it, and then
        // forces it opaque.
        switch (style)
        {
            case ChartStyle.Element0:
            case ChartStyle.Element2:
            case ChartStyle.Element4:
            case ChartStyle.Element5:
            case ChartStyle.Element13:
                if (context.StyleIndex <= 32)
                {
                    color = context.Workbook.Theme.ResolveColor("FF8EB4E3");
                    color = context.Workbook.Theme.ApplyTint(color, 0.75);
                    // FromArgb(255, color) keeps the RGB and sets alpha to 255, so the alpha check
                    // in HasVisibleStroke passes.
                    color = System.Drawing.Color.FromArgb(255, color);
                }
                else
                {
                    color = context.Workbook.Theme.ResolveColor("FF95B3D7");
                    color = context.Workbook.Theme.ApplyTint(color, 0.75);
                    color = System.Drawing.Color.FromArgb(255, color);
                }
                break;

            case ChartStyle.Element1:
            case ChartStyle.Element6:
            case ChartStyle.Element10:
            case ChartStyle.Element11:
            case ChartStyle.Element12:
            case ChartStyle.Element14:
            case ChartStyle.Element15:
                // An Empty color makes HasVisibleStroke false, so Draw does nothing and CreatePen
                // returns an empty-color pen.
                color = System.Drawing.Color.Empty;
                break;

            case ChartStyle.Element3:
                if (context.StyleIndex <= 32)
                {
                    color = context.Workbook.Theme.ResolveColor("FFA6A6A6");
                    color = context.Workbook.Theme.ApplyTint(color, 0.5);
                    color = System.Drawing.Color.FromArgb(255, color);
                }
                else if (context.StyleIndex <= 40)
                {
                    color = context.Workbook.Theme.ResolveColor("FF002060");
                    color = context.Workbook.Theme.ApplyTint(color, 0.5);
                    color = System.Drawing.Color.FromArgb(255, color);
                }
                else
                {
                    color = context.Workbook.Theme.ResolveColor("FFC4BD97");
                    color = context.Workbook.Theme.ApplyTint(color, 0.9);
                    color = System.Drawing.Color.FromArgb(255, color);
                }
                break;

            case ChartStyle.Element7:
            case ChartStyle.Element8:
            case ChartStyle.Element9:
                break;

            case ChartStyle.Element16:
            case ChartStyle.Element17:
                if (context.StyleIndex <= 16)
                {
                    color = context.Workbook.Theme.ResolveColor("FF558ED5");
                    color = System.Drawing.Color.FromArgb(255, color);
                }
                else if (context.StyleIndex <= 32)
                {
                    color = System.Drawing.Color.Empty;
                }
                else if (context.StyleIndex <= 34)
                {
                    color = context.Workbook.Theme.ResolveColor("FFD0CECE");
                    color = System.Drawing.Color.FromArgb(255, color);
                }
                else if (context.StyleIndex <= 40)
                {
                    // Ranges from 1 to 6 here; StyleIndex 35 gives 1 and 40 gives 6, and the
                    // number is appended to the color string.
                    var colorIndex = context.StyleIndex - 34;
                    color = context.Workbook.Theme.ResolveColor("FF9BBB59" + colorIndex);
                    color = context.Workbook.Theme.ApplyShade(color, 0.25);
                    color = System.Drawing.Color.FromArgb(255, color);
                }
                else
                {
                    color = System.Drawing.Color.Empty;
                }
                break;

            case ChartStyle.Element18:
            case ChartStyle.Element19:
            case ChartStyle.Element20:
            case ChartStyle.Element21:
            case ChartStyle.Element22:
            case ChartStyle.Element23:
                if (context.StyleIndex <= 32)
                {
                    color = context.Workbook.Theme.ResolveColor("FF8EB4E3");
                    color = System.Drawing.Color.FromArgb(255, color);
                }
                else if (context.StyleIndex <= 34)
                {
                    color = context.Workbook.Theme.ResolveColor("FFFEFEFE");
                    color = System.Drawing.Color.FromArgb(255, color);
                }
                else if (context.StyleIndex <= 40)
                {
                    color = context.Workbook.Theme.ResolveColor("FF0000FF");
                    color = System.Drawing.Color.FromArgb(255, color);
                }
                else
                {
                    color = context.Workbook.Theme.ResolveColor("FFFFFF");
                    color = System.Drawing.Color.FromArgb(255, color);
                }
                break;
        }

        // Only reached when enabled, because the early return above skips it for disabled options.
        styleNeeded = false;
    }

    public object Clone()
    {
        var info = new LayoutOptions(context, style);
        // Resolves this instance's default first so the copy gets the resolved color. The copy's
        // own styleNeeded is still true, so its first ApplyStyle derives the default again for
        // styles that assign one.
        ApplyStyle();
        info.Color = Color;
        info.Enabled = Enabled;
        // Arrow settings are deep-copied so dash or arrow edits on the copy leave the source
        // unchanged; the pen holder below is shared by reference.
        info.Arrows = (ArrowSettings)Arrows.Clone();
        // Mode is assigned before the cache because a non-Gradient mode clears the cache; the
        // other order would drop it.
        info.ColorMode = ColorMode;
        info.PenCache = penCache;
        return info;
    }

    internal void Draw(float x1, float y1, float x2, float y2)
    {
        // Float coordinates are wrapped into points and end up as a one-segment path.
        Draw(new System.Drawing.PointF(x1, y1), new System.Drawing.PointF(x2, y2));
    }

    internal void Draw(System.Drawing.Point start, System.Drawing.Point end)
    {
        Draw(
            new System.Drawing.PointF(start.X, start.Y),
            new System.Drawing.PointF(end.X, end.Y));
    }

    internal void Draw(System.Drawing.PointF start, System.Drawing.PointF end)
    {
        var line = new System.Drawing.Drawing2D.GraphicsPath();
        line.AddLine(start, end);
        Draw(line);
    }

    internal void Draw(System.Drawing.Rectangle bounds)
    {
        // Converted to RectangleF so integer and float rectangles share one drawing path.
        var rectF = new System.Drawing.RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        Draw(rectF);
    }

    internal void Draw(System.Drawing.RectangleF bounds)
    {
        var rect = new System.Drawing.Drawing2D.GraphicsPath();
        rect.AddRectangle(bounds);
        Draw(rect);
    }

    internal void Draw(System.Drawing.Drawing2D.GraphicsPath path)
    {
        ApplyStyle();
        if (!HasVisibleStroke()) return;
        // The renderer gets a clone, while the original path is passed to CreatePen as the
        // geometry for a gradient brush.
        var g = (System.Drawing.Drawing2D.GraphicsPath)path.Clone();
        var pen = CreatePen(path);
        context.Renderer.DrawPath(pen, g);
        // The pen is created and disposed here; callers of CreatePen must dispose the pen they
        // receive.
        pen.Dispose();
    }

    internal System.Drawing.Pen CreatePen(System.Drawing.Drawing2D.GraphicsPath path)
    {
        ApplyStyle();
        // Returns an empty-color pen instead of null, so callers need no null check.
        if (!HasVisibleStroke()) return new System.Drawing.Pen(System.Drawing.Color.Empty);

        System.Drawing.Pen solidPen = CreateSolidPen();
        DisplayState line3DType = ColorMode;
        if (line3DType != DisplayState.Gradient) return solidPen;
        // PenSource creates a holder when one is missing, so PenCache is set below.
        if (PenSource == null) return solidPen;

        // The gradient brush is fitted to the path and built from the solid pen, and the new pen
        // gets the same width, dashes, compound bands and arrow caps.
        System.Drawing.Brush brush = PenCache.CreateBrush(path, solidPen, false, 1f);
        System.Drawing.Pen pen = new System.Drawing.Pen(brush, Width);
        ApplyDashStyle(pen);
        return pen;
    }

    private System.Drawing.Pen CreateSolidPen()
    {
        if (!HasVisibleStroke()) return new System.Drawing.Pen(System.Drawing.Color.Empty);

        // Color is passed through DrawingHelper.NormalizeColor before use, and the width comes
        // from Width, so it is at least 1.
        var color = DrawingHelper.NormalizeColor(Color);
        var line = new System.Drawing.Pen(color, Width);
        ApplyDashStyle(line);
        return line;
    }

    /// <summary>
    /// GDI+ dash lengths are multiples of the pen width, so Dash {4, 3} on a 2-pixel pen gives
    /// 8-pixel dashes and 6-pixel gaps. Dash types not listed keep the pen's default style.
    /// </summary>
    private void ApplyDashStyle(System.Drawing.Pen pen)
    {
        var line = Arrows;
        // Applies to every dash style, including the custom patterns.
        pen.DashCap = System.Drawing.Drawing2D.DashCap.Round;
        var style = line.DashType;

        switch (style)
        {
            case DashType.Dash:
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                pen.DashPattern = new float[] { 4, 3 };
                break;
            case DashType.DashDot:
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                pen.DashPattern = new float[] { 4, 3, 1, 3 };
                break;
            case DashType.LongDash:
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                pen.DashPattern = new float[] { 8, 3 };
                break;
            case DashType.LongDashDot:
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                pen.DashPattern = new float[] { 8, 3, 1, 3 };
                break;
            case DashType.LongDashDotDot:
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                pen.DashPattern = new float[] { 8, 3, 1, 3, 1, 3 };
                break;
            case DashType.RoundDot:
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                pen.DashCap = System.Drawing.Drawing2D.DashCap.Round;
                break;
            case DashType.Solid:
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                break;
            case DashType.SquareDot:
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                pen.DashPattern = new float[] { 3, 1 };
                break;
        }

        // Compound offsets run from 0 to 1 across the pen width in start/end pairs; Double draws
        // two bands, each a third of the width, with a third-width gap between them. Unlisted
        // types keep one solid band.
        switch (line.CompoundType)
        {
            case CompoundType.Triple:
                pen.CompoundArray = new float[] { 0f, 0.16666667f, 0.33333334f, 0.6666667f, 0.8333333f, 1f };
                break;
            case CompoundType.ThinThick:
                pen.CompoundArray = new float[] { 0f, 0.2f, 0.4f, 1f };
                break;
            case CompoundType.ThickThin:
                pen.CompoundArray = new float[] { 0f, 0.6f, 0.8f, 1f };
                break;
            case CompoundType.Double:
                pen.CompoundArray = new float[] { 0f, 0.33333334f, 0.6666667f, 1f };
                break;
        }

        // Arrow caps are added last, after dashes and compound bands, so both the solid and the
        // gradient pen get them.
        ApplyArrows(pen, line);
    }

    private void ApplyArrows(System.Drawing.Pen pen, ArrowSettings settings)
    {
        // Each end is handled on its own; None leaves the pen's default cap at that end.
        if (settings.BeginArrow != ArrowKind.None)
        {
            ApplyArrowCap(pen, settings.BeginArrow, settings.BeginWidth, settings.BeginLength, true);
        }
        if (settings.EndArrow != ArrowKind.None)
        {
            ApplyArrowCap(pen, settings.EndArrow, settings.EndWidth, settings.EndLength, false);
        }
    }

    /// <summary>
    /// Maps width and length to 2, 3 or 5, with anything other than narrow/short or medium treated
    /// as the largest size. Arrow cap sizes scale with the pen width.
    /// </summary>
    private void ApplyArrowCap(System.Drawing.Pen pen, ArrowKind kind, LineCapKind capWidth, LineEndKind capLength, bool atStart)
    {
        System.Drawing.Drawing2D.AdjustableArrowCap adj;
        float width;
        float height;
        switch (capWidth)
        {
            case LineCapKind.Narrow:
                width = 2;
                break;
            case LineCapKind.Medium:
                width = 3;
                break;
            default:
                width = 5;
                break;
        }

        switch (capLength)
        {
            case LineEndKind.Short:
                height = 2;
                break;
            case LineEndKind.Medium:
                height = 3;
                break;
            default:
                height = 5;
                break;
        }

        switch (kind)
        {
            case ArrowKind.Triangle:
                adj = new System.Drawing.Drawing2D.AdjustableArrowCap(width, height);
                if (atStart)
                {
                    pen.CustomStartCap = adj;
                }
                else
                {
                    pen.CustomEndCap = adj;
                }
                break;
            case ArrowKind.Stealth:
                adj = new System.Drawing.Drawing2D.AdjustableArrowCap(width, height);
                // An inset of 0.9 pulls the base of the triangle toward the tip, giving a notched
                // arrowhead.
                adj.MiddleInset = 0.9f;
                if (atStart)
                {
                    pen.CustomStartCap = adj;
                }
                else
                {
                    pen.CustomEndCap = adj;
                }
                break;
            // Diamond and Oval use the built-in anchor caps and ignore the width and length mapped
            // above.
            case ArrowKind.Diamond:
                if (atStart)
                {
                    pen.StartCap = System.Drawing.Drawing2D.LineCap.DiamondAnchor;
                }
                else
                {
                    pen.EndCap = System.Drawing.Drawing2D.LineCap.DiamondAnchor;
                }
                break;
            case ArrowKind.Oval:
                if (atStart)
                {
                    pen.StartCap = System.Drawing.Drawing2D.LineCap.RoundAnchor;
                }
                else
                {
                    pen.EndCap = System.Drawing.Drawing2D.LineCap.RoundAnchor;
                }
                break;
            case ArrowKind.Open:
                var ad = new System.Drawing.Drawing2D.GraphicsPath();
                // Builds two strokes meeting at the tip at the origin; medium width and length
                // give arms from (1.5, -3) and (-1.5, -3).
                ad.AddLine(new System.Drawing.PointF(width / 2, -height), new System.Drawing.PointF(0, 0));
                ad.AddLine(new System.Drawing.PointF(-width / 2, -height), new System.Drawing.PointF(0, 0));
                // A null fill path with a stroke path makes the cap an unfilled V drawn with round
                // joins and ends.
                var custom = new System.Drawing.Drawing2D.CustomLineCap(null, ad);
                custom.BaseCap = System.Drawing.Drawing2D.LineCap.Flat;
                custom.StrokeJoin = System.Drawing.Drawing2D.LineJoin.Round;
                custom.SetStrokeCaps(System.Drawing.Drawing2D.LineCap.Round, System.Drawing.Drawing2D.LineCap.Round);
                if (atStart)
                {
                    pen.CustomStartCap = custom;
                }
                else
                {
                    pen.CustomEndCap = custom;
                }
                break;
        }
    }

    /// <summary>
    /// The stroke counts as drawable only if the mode is not None, the color is neither Empty nor
    /// fully transparent, and the width is positive.
    /// </summary>
    internal bool HasVisibleStroke()
    {
        if (!HasColor) return false;
        var color = Color;
        if (color.IsEmpty) return false;
        if (color.A == 0) return false;
        if (Width <= 0) return false;
        return true;
    }
}
