/*
 * Holds the outline (border) settings of a chart element and turns them into GDI+ pens for drawing
 * lines, rectangles and paths. The stored color, line format, visibility mode and optional fill
 * feed IsDrawable, ComputeWidth and CreatePen, and DrawPath hands the resulting pen to the host
 * for drawing. Before any pen is built, UpdateColor resolves the color from the outline style and
 * values read from the host. It runs only while needsRefresh is true and then clears it, so the
 * computed color is fixed until that flag is set again. Clone resolves the color first so the copy
 * starts from the computed value.
 */
using Spire.Presentation.Collections;
using System.Drawing.Drawing2D;
using System.Drawing;
internal class OutlineFormat : System.ICloneable, IOutline
{
    /// <summary>
    /// Chart object that UpdateColor reads its values from and that DrawPath draws through.
    /// </summary>
    private ChartModel2 host;
    /// <summary>
    /// Chosen at construction and never changed; UpdateColor switches on it to decide how the color
    /// is derived.
    /// </summary>
    private OutlineStyle style;
    private Color color;
    private LineFormat line;
    /// <summary>
    /// Visibility mode: None hides the outline, Fill draws it with the fill brush, and other values
    /// draw it with the solid color.
    /// </summary>
    private BorderStyle2 visibility;
    private bool isCached;
    private FillFormat3 fill;
    /// <summary>
    /// Separate from visibility: when false, UpdateColor does nothing and ApplyColor only takes
    /// effect in Automatic mode.
    /// </summary>
    private bool isVisible = true;
    /// <summary>
    /// Cleared by UpdateColor after one pass and set back to true only from outside this class, so
    /// later calls keep the first computed color.
    /// </summary>
    internal bool needsRefresh = true;

    /// <summary>
    /// Starts in Automatic mode with an empty color, so nothing is drawable until a color is set or
    /// computed.
    /// </summary>
    internal OutlineFormat(ChartModel2 host, OutlineStyle style)
    {
        this.visibility = BorderStyle2.Automatic;
        this.host = host;
        this.style = style;
        this.color = System.Drawing.Color.Empty;
        this.line = new LineFormat();
        this.isCached = false;
    }

    internal ChartModel2 Host()
    {
        return this.host;
    }

    /// <summary>
    /// The stored color is kept but hidden while visibility is None, so switching back to another
    /// mode shows it again.
    /// </summary>
    public Color Color()
    {
        switch (this.visibility)
        {
            case BorderStyle2.None:
                return System.Drawing.Color.Empty;
        }
        return this.color;
    }

    public void SetColor(Color value)
    {
        this.color = value;
    }

    public LineFormat Line()
    {
        return this.line;
    }

    public void SetLine(LineFormat value)
    {
        this.line = value;
    }

    public ILineFormat LineView()
    {
        return this.line;
    }

    public bool IsEnabled()
    {
        switch (this.visibility)
        {
            case BorderStyle2.None:
                return false;
        }
        return true;
    }

    /// <summary>
    /// Returns 0 when the outline is hidden; otherwise the width from the line format, raised to at
    /// least 1 so a thin line stays visible (a reported 0.4 gives 1).
    /// </summary>
    internal float ComputeWidth()
    {
        float result = 0f;
        if (this.Visibility() == BorderStyle2.None)
        {
            return 0f;
        }
        result = (float)this.line.__n5feceb66ffc86f38d952786c();
        if (result < 1f)
        {
            result = 1f;
        }
        return result;
    }

    public BorderStyle2 Visibility()
    {
        return this.visibility;
    }

    /// <summary>
    /// Any mode other than Fill drops the current fill, so switching from Fill to Automatic and
    /// back gives a fresh fill on the next FillFormat call.
    /// </summary>
    public void SetVisibility(BorderStyle2 value)
    {
        if (value != BorderStyle2.Fill)
        {
            this.fill = null;
        }
        this.visibility = value;
    }

    internal FillFormat3 Fill()
    {
        return this.fill;
    }

    internal void SetFill(FillFormat3 value)
    {
        this.fill = value;
    }

    /// <summary>
    /// Creates a fill on first use and switches the outline to Fill mode as a side effect, so
    /// reading this property changes how the outline draws.
    /// </summary>
    public IFillFormat FillFormat()
    {
        if (this.fill == null)
        {
            this.fill = new FillFormat3();
            this.SetVisibility(BorderStyle2.Fill);
        }
        return this.fill;
    }

    /// <summary>
    /// Two disabled outlines compare equal whatever else they hold; enabled ones must match in
    /// mode, and then in fill (Fill mode) or in color and line format.
    /// </summary>
    public bool IsEqual(OutlineFormat other)
    {
        if (this.IsEnabled() != other.IsEnabled())
        {
            return false;
        }
        if (!this.IsEnabled())
        {
            return true;
        }
        if (!other.IsEnabled())
        {
            return true;
        }
        if (this.Visibility() != other.Visibility())
        {
            return false;
        }
        if (this.Visibility() == BorderStyle2.Fill)
        {
            return this.Fill().__n5feceb66ffc86f38d952786c(other.Fill());
        }
        Color current = this.Color();
        if (!current.Equals(other.Color()))
        {
            return false;
        }
        return this.line.__n5feceb66ffc86f38d952786c(other.Line());
    }

    internal bool IsCached()
    {
        return this.isCached;
    }

    internal void IsCached(bool value)
    {
        this.isCached = value;
    }

    public bool IsVisible()
    {
        return this.isVisible;
    }

    public void SetIsVisible(bool value)
    {
        this.isVisible = value;
    }

    /// <summary>
    /// Sets the color when the outline is visible and not hidden; in Automatic mode it sets it even
    /// while isVisible is false. Any other case leaves the color unchanged.
    /// </summary>
    internal void ApplyColor(Color value)
    {
        if (this.isVisible && this.visibility != BorderStyle2.None)
        {
            this.SetColor(value);
        }
        else if (this.visibility == BorderStyle2.Automatic)
        {
            this.SetColor(value);
        }
    }

    /// <summary>
    /// Computes the color once per refresh cycle; while isVisible is false it returns early without
    /// clearing needsRefresh, so the work is retried on a later call.
    /// </summary>
    internal void UpdateColor()
    {
        if (!this.needsRefresh)
        {
            return;
        }
        if (!this.isVisible)
        {
            return;
        }
        // Each style group checks thresholds on the host value; FromArgb(255, …) makes every
        // computed color fully opaque. Groups that set Color.Empty make the outline undrawable,
        // and styles not listed keep their current color.
        switch (this.style)
        {
            case OutlineStyle.Style0:
            case OutlineStyle.Style2:
            case OutlineStyle.Style4:
            case OutlineStyle.Style5:
            case OutlineStyle.Style13:
                if (this.host.__nf5ca38f748a1d6eaf726b8a4() > 32)
                {
                    this.color = this.host.__ne629fa6598d732768f7c726b().ajrm().axrp(TextLineFormatCollection.b("", 4));
                    this.color = this.host.__ne629fa6598d732768f7c726b().ajrm().axrn(this.color, 0.75);
                    this.color = System.Drawing.Color.FromArgb(255, this.color);
                }
                else
                {
                    this.color = this.host.__ne629fa6598d732768f7c726b().ajrm().axrp(TextLineFormatCollection.b("", 4));
                    this.color = this.host.__ne629fa6598d732768f7c726b().ajrm().axrn(this.color, 0.75);
                    this.color = System.Drawing.Color.FromArgb(255, this.color);
                }
                break;
            case OutlineStyle.Style1:
            case OutlineStyle.Style10:
            case OutlineStyle.Style11:
            case OutlineStyle.Style12:
            case OutlineStyle.Style14:
            case OutlineStyle.Style15:
                this.color = System.Drawing.Color.Empty;
                break;
            // For this style the adjustment factor depends on the host value: 0.9 above 40,
            // otherwise 0.5.
            case OutlineStyle.Style3:
                if (this.host.__nf5ca38f748a1d6eaf726b8a4() > 32)
                {
                    if (this.host.__nf5ca38f748a1d6eaf726b8a4() > 40)
                    {
                        this.color = this.host.__ne629fa6598d732768f7c726b().ajrm().axrp(TextLineFormatCollection.b("", 4));
                        this.color = this.host.__ne629fa6598d732768f7c726b().ajrm().axrn(this.color, 0.9);
                        this.color = System.Drawing.Color.FromArgb(255, this.color);
                    }
                    else
                    {
                        this.color = this.host.__ne629fa6598d732768f7c726b().ajrm().axrp(TextLineFormatCollection.b("", 4));
                        this.color = this.host.__ne629fa6598d732768f7c726b().ajrm().axrn(this.color, 0.5);
                        this.color = System.Drawing.Color.FromArgb(255, this.color);
                    }
                }
                else
                {
                    this.color = this.host.__ne629fa6598d732768f7c726b().ajrm().axrp(TextLineFormatCollection.b("", 4));
                    this.color = this.host.__ne629fa6598d732768f7c726b().ajrm().axrn(this.color, 0.5);
                    this.color = System.Drawing.Color.FromArgb(255, this.color);
                }
                break;
            case OutlineStyle.Style6:
                this.color = System.Drawing.Color.Empty;
                break;
            // Host value thresholds pick the result: up to 16 and 33–34 use the base color, 17–32
            // and above 40 give no color, and 35–40 shift the color index.
            case OutlineStyle.Style16:
            case OutlineStyle.Style17:
                if (this.host.__nf5ca38f748a1d6eaf726b8a4() > 16)
                {
                    if (this.host.__nf5ca38f748a1d6eaf726b8a4() > 32)
                    {
                        if (this.host.__nf5ca38f748a1d6eaf726b8a4() > 34)
                        {
                            if (this.host.__nf5ca38f748a1d6eaf726b8a4() > 40)
                            {
                                this.color = System.Drawing.Color.Empty;
                            }
                            else
                            {
                                // Offset added to the index passed to axrp; for example a host
                                // value of 37 gives an offset of 3.
                                int accent = this.host.__nf5ca38f748a1d6eaf726b8a4() - 34;
                                this.color = this.host.__ne629fa6598d732768f7c726b().ajrm().axrp(TextLineFormatCollection.b("", 4) + accent);
                                this.color = this.host.__ne629fa6598d732768f7c726b().ajrm().axrm(this.color, 0.25);
                                this.color = System.Drawing.Color.FromArgb(255, this.color);
                            }
                        }
                        else
                        {
                            this.color = this.host.__ne629fa6598d732768f7c726b().ajrm().axrp(TextLineFormatCollection.b("", 4));
                            this.color = System.Drawing.Color.FromArgb(255, this.color);
                        }
                    }
                    else
                    {
                        this.color = System.Drawing.Color.Empty;
                    }
                }
                else
                {
                    this.color = this.host.__ne629fa6598d732768f7c726b().ajrm().axrp(TextLineFormatCollection.b("", 4));
                    this.color = System.Drawing.Color.FromArgb(255, this.color);
                }
                break;
            // Every threshold branch in this group ends with the same opaque base color.
            case OutlineStyle.Style18:
            case OutlineStyle.Style19:
            case OutlineStyle.Style20:
            case OutlineStyle.Style21:
            case OutlineStyle.Style22:
            case OutlineStyle.Style23:
                if (this.host.__nf5ca38f748a1d6eaf726b8a4() > 32)
                {
                    if (this.host.__nf5ca38f748a1d6eaf726b8a4() > 34)
                    {
                        if (this.host.__nf5ca38f748a1d6eaf726b8a4() > 40)
                        {
                            this.color = this.host.__ne629fa6598d732768f7c726b().ajrm().axrp(TextLineFormatCollection.b("", 4));
                            this.color = System.Drawing.Color.FromArgb(255, this.color);
                        }
                        else
                        {
                            this.color = this.host.__ne629fa6598d732768f7c726b().ajrm().axrp(TextLineFormatCollection.b("", 4));
                            this.color = System.Drawing.Color.FromArgb(255, this.color);
                        }
                    }
                    else
                    {
                        this.color = this.host.__ne629fa6598d732768f7c726b().ajrm().axrp(TextLineFormatCollection.b("", 4));
                        this.color = System.Drawing.Color.FromArgb(255, this.color);
                    }
                }
                else
                {
                    this.color = this.host.__ne629fa6598d732768f7c726b().ajrm().axrp(TextLineFormatCollection.b("", 4));
                    this.color = System.Drawing.Color.FromArgb(255, this.color);
                }
                break;
        }
        // Reached for every style, including ones not listed in the switch.
        this.needsRefresh = false;
    }

    /// <summary>
    /// Resolves this color before copying so the clone gets the computed value; the clone's own
    /// needsRefresh is still true, so its first draw recomputes the color from the same host and
    /// style.
    /// </summary>
    public object Clone()
    {
        OutlineFormat clone = new OutlineFormat(this.host, this.style);
        this.UpdateColor();
        // Color() returns Empty while visibility is None, so a hidden outline passes an empty
        // color to the clone.
        clone.SetColor(this.Color());
        clone.SetIsVisible(this.IsVisible());
        // The line format is cloned, unlike the fill, which is assigned as-is below.
        clone.SetLine((LineFormat)this.Line().Clone());
        // Visibility must be set before the fill because SetVisibility clears the fill for any
        // non-Fill mode.
        clone.SetVisibility(this.Visibility());
        clone.SetFill(this.fill);
        return clone;
    }

    internal void DrawLine(float x1, float y1, float x2, float y2)
    {
        this.DrawLine(new PointF(x1, y1), new PointF(x2, y2));
    }

    internal void DrawLine(Point start, Point end)
    {
        this.DrawLine(new PointF((float)start.X, (float)start.Y), new PointF((float)end.X, (float)end.Y));
    }

    internal void DrawLine(PointF start, PointF end)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddLine(start, end);
        this.DrawPath(graphicsPath);
    }

    internal void DrawRectangle(Rectangle bounds)
    {
        RectangleF rect = new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
        this.DrawRectangle(rect);
    }

    internal void DrawRectangle(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddRectangle(bounds);
        this.DrawPath(graphicsPath);
    }

    /// <summary>
    /// Draws nothing when the outline is not drawable; the pen is built from the caller's path and
    /// disposed after the host draws the copied path with it.
    /// </summary>
    internal void DrawPath(GraphicsPath path)
    {
        this.UpdateColor();
        if (!this.IsDrawable())
        {
            return;
        }
        GraphicsPath copy = (GraphicsPath)path.Clone();
        Pen pen = this.CreatePen(path);
        this.host.__n0b918943df0962bc7a1824c0().__n5feceb66ffc86f38d952786c(pen, copy);
        pen.Dispose();
    }

    /// <summary>
    /// Returns a pen in every case: an empty-color pen when not drawable, the solid pen outside
    /// Fill mode, and in Fill mode a pen whose brush is built from the fill for this path.
    /// </summary>
    internal Pen CreatePen(GraphicsPath path)
    {
        this.UpdateColor();
        if (!this.IsDrawable())
        {
            return new Pen(System.Drawing.Color.Empty);
        }
        Pen pen = this.CreateSolidPen();
        BorderStyle2 currentVisibility = this.Visibility();
        if (currentVisibility != BorderStyle2.Fill)
        {
            return pen;
        }
        // FillFormat creates a fill if none exists, so Fill() below is not null when it is called.
        if (this.FillFormat() == null)
        {
            return pen;
        }
        Brush brush = this.Fill().__n5feceb66ffc86f38d952786c(path, pen, false, 1f);
        // The fill pen gets the same width, dashes, compound bands and arrows as a solid pen
        // would.
        Pen fillPen = new Pen(brush, this.ComputeWidth());
        this.ApplyLineStyle(fillPen);
        return fillPen;
    }

    private Pen CreateSolidPen()
    {
        if (!this.IsDrawable())
        {
            return new Pen(System.Drawing.Color.Empty);
        }
        Pen pen = new Pen(this.Color(), this.ComputeWidth());
        this.ApplyLineStyle(pen);
        return pen;
    }

    /// <summary>
    /// Dash and compound values in GDI+ are relative to the pen width; with width 2, the Dash
    /// pattern {4, 3} draws 8-unit dashes with 6-unit gaps.
    /// </summary>
    private void ApplyLineStyle(Pen pen)
    {
        LineFormat format = this.Line();
        pen.DashCap = DashCap.Round;
        // Presets not handled here keep the pen's default dash style.
        switch (format.__nd4735e3a265e16eee03f5971())
        {
            case DashPreset.Dash:
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = new float[]
                {
                    4f,
                    3f
                };
                break;
            case DashPreset.DashDot:
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = new float[]
                {
                    4f,
                    3f,
                    1f,
                    3f
                };
                break;
            case DashPreset.LargeDash:
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = new float[]
                {
                    8f,
                    3f
                };
                break;
            case DashPreset.LargeDashDot:
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = new float[]
                {
                    8f,
                    3f,
                    1f,
                    3f
                };
                break;
            case DashPreset.LargeDashDotDot:
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = new float[]
                {
                    8f,
                    3f,
                    1f,
                    3f,
                    1f,
                    3f
                };
                break;
            case DashPreset.RoundDot:
                pen.DashStyle = DashStyle.Dot;
                pen.DashCap = DashCap.Round;
                break;
            case DashPreset.Solid:
                pen.DashStyle = DashStyle.Solid;
                break;
            case DashPreset.SystemDash:
                pen.DashStyle = DashStyle.Custom;
                pen.DashPattern = new float[]
                {
                    3f,
                    1f
                };
                break;
        }
        // Compound arrays list start/end pairs as fractions of the width: Triple gives bands of
        // 1/6, 1/3 and 1/6 with 1/6 gaps, ThinThick a 0.2 band then a 0.6 band. Other styles keep
        // a single band.
        switch (format.__n6b86b273ff34fce19d6b804e())
        {
            case CompoundStyle.Triple:
                pen.CompoundArray = new float[]
                {
                    0f,
                    0.16666667f,
                    0.33333334f,
                    0.6666667f,
                    0.8333333f,
                    1f
                };
                break;
            case CompoundStyle.ThinThick:
                pen.CompoundArray = new float[]
                {
                    0f,
                    0.2f,
                    0.4f,
                    1f
                };
                break;
            case CompoundStyle.ThickThin:
                pen.CompoundArray = new float[]
                {
                    0f,
                    0.6f,
                    0.8f,
                    1f
                };
                break;
            case CompoundStyle.Double:
                pen.CompoundArray = new float[]
                {
                    0f,
                    0.33333334f,
                    0.6666667f,
                    1f
                };
                break;
        }
        this.ApplyArrows(pen, format);
    }

    /// <summary>
    /// The first arrow type read from the line format goes on the start of the line and the second
    /// on the end; each uses its own width and length settings.
    /// </summary>
    private void ApplyArrows(Pen pen, LineFormat format)
    {
        if (format.__nef2d127de37b942baad06145() != ArrowType.None)
        {
            this.ApplyArrow(pen, format.__nef2d127de37b942baad06145(), format.__ne7f6c011776e8db7cd330b54(), format.__n7902699be42c8a8e46fbbb45(), true);
        }
        if (format.__n2c624232cdd221771294dfbb() != ArrowType.None)
        {
            this.ApplyArrow(pen, format.__n2c624232cdd221771294dfbb(), format.__n19581e27de7ced00ff1ce50b(), format.__n4a44dc15364204a80fe80e90(), false);
        }
    }

    /// <summary>
    /// Narrow/Short map to 2, Medium to 3 and any other value to 5; GDI+ scales arrow caps by the
    /// pen width, so a Medium triangle on a 2-wide pen spans 6 units.
    /// </summary>
    private void ApplyArrow(Pen pen, ArrowType type, CapType width, CapSize length, bool atStart)
    {
        float capWidth = 0f;
        float capLength = 0f;
        if (width == CapType.Narrow)
        {
            capWidth = 2f;
        }
        else if (width == CapType.Medium)
        {
            capWidth = 3f;
        }
        else
        {
            capWidth = 5f;
        }
        if (length == CapSize.Short)
        {
            capLength = 2f;
        }
        else if (length == CapSize.Medium)
        {
            capLength = 3f;
        }
        else
        {
            capLength = 5f;
        }
        AdjustableArrowCap adjustableArrowCap;
        switch (type)
        {
            case ArrowType.Triangle:
                adjustableArrowCap = new AdjustableArrowCap(capWidth, capLength);
                if (atStart)
                {
                    pen.CustomStartCap = adjustableArrowCap;
                }
                else
                {
                    pen.CustomEndCap = adjustableArrowCap;
                }
                break;
            case ArrowType.Stealth:
                adjustableArrowCap = new AdjustableArrowCap(capWidth, capLength);
                // A middle inset pulls the back of the triangle toward the tip, giving the
                // swept-back stealth shape.
                adjustableArrowCap.MiddleInset = 0.9f;
                if (atStart)
                {
                    pen.CustomStartCap = adjustableArrowCap;
                }
                else
                {
                    pen.CustomEndCap = adjustableArrowCap;
                }
                break;
            case ArrowType.Diamond:
                if (atStart)
                {
                    pen.StartCap = LineCap.DiamondAnchor;
                }
                else
                {
                    pen.EndCap = LineCap.DiamondAnchor;
                }
                break;
            case ArrowType.Oval:
                if (atStart)
                {
                    pen.StartCap = LineCap.RoundAnchor;
                }
                else
                {
                    pen.EndCap = LineCap.RoundAnchor;
                }
                break;
            case ArrowType.Open:
            {
                // Two strokes from (±width/2, -length) to the origin form an open V with its point
                // at the line end; passing null as the fill path makes the cap stroke-only.
                GraphicsPath graphicsPath = new GraphicsPath();
                graphicsPath.AddLine(new PointF(capWidth / 2f, -capLength), new PointF(0f, 0f));
                graphicsPath.AddLine(new PointF(-capWidth / 2f, -capLength), new PointF(0f, 0f));
                CustomLineCap customLineCap = new CustomLineCap(null, graphicsPath);
                customLineCap.BaseCap = LineCap.Flat;
                customLineCap.StrokeJoin = LineJoin.Round;
                customLineCap.SetStrokeCaps(LineCap.Round, LineCap.Round);
                if (atStart)
                {
                    pen.CustomStartCap = customLineCap;
                }
                else
                {
                    pen.CustomEndCap = customLineCap;
                }
                break;
            }
        }
    }

    /// <summary>
    /// An outline draws only if it is enabled, has a positive width and has a non-empty color with
    /// non-zero alpha; an empty color from UpdateColor therefore suppresses drawing.
    /// </summary>
    internal bool IsDrawable()
    {
        if (!this.IsEnabled())
        {
            return false;
        }
        if (this.ComputeWidth() <= 0f)
        {
            return false;
        }
        Color current = this.Color();
        if (current.IsEmpty)
        {
            return false;
        }
        if (current.A == 0)
        {
            return false;
        }
        return true;
    }
}
