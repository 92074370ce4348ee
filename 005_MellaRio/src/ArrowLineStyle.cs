/*
 * Holds the line style of one chart element and turns it into GDI+ pens: a mode value, a line
 * color, a StyleBlock with width, dash, compound and arrow settings, and an optional gradient
 * FillBrush. Drawing goes through DrawPath, which first runs ComputeColors to fill in a default
 * color from the workbook theme, chosen by the element kind and the chart's ChartStyle. It then
 * checks HasVisibleLine and builds the pen with CreatePen, which adds the dash pattern, compound
 * bands and arrow caps. Mode 0 turns the line off, mode 3 selects a gradient brush, and setting
 * any other mode drops the fill.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

internal class ArrowLineStyle : ICloneable, BorderWriter
{
    /// <summary>
    /// Chart that supplies the workbook theme for default colors and the renderer that the pens
    /// draw on.
    /// </summary>
    private ChartModel context;
    private RecordKind3 elementKind;
    private Color lineColor;
    private StyleBlock arrowSettings;
    /// <summary>
    /// Line mode: 0 means no line, 3 means a gradient fill, and the constructor starts at 1.
    /// </summary>
    private AlignmentKind2 mode;
    private bool isSuspended;
    private FillBrush fill;
    /// <summary>
    /// When false, ComputeColors leaves the color alone, and UpdateColor applies a color only in
    /// mode 1.
    /// </summary>
    private bool isVisible = true;
    /// <summary>
    /// Stays true until ComputeColors finishes once; nothing in this class sets it back, so a later
    /// LineColor assignment is not overwritten by the default.
    /// </summary>
    private bool colorsPending = true;

    internal ArrowLineStyle(ChartModel context, RecordKind3 elementKind)
    {
        this.mode = (AlignmentKind2)1;
        this.context = context;
        this.elementKind = elementKind;
        this.lineColor = Color.Empty;
        this.arrowSettings = new StyleBlock();
        this.isSuspended = false;
    }

    internal ChartModel Context
    {
        get
        {
            return this.context;
        }
    }

    public Color LineColor
    {
        // In mode 0 this reads as Color.Empty while the stored color is kept, so a later change of
        // mode brings the stored color back.
        get
        {
            if (this.mode != (AlignmentKind2)0)
            {
                return this.lineColor;
            }

            return Color.Empty;
        }
        set
        {
            this.lineColor = value;
        }
    }

    public StyleBlock ArrowSettings
    {
        get
        {
            return this.arrowSettings;
        }
        set
        {
            this.arrowSettings = value;
        }
    }

    public IArrowSettings ArrowSettingsView
    {
        get
        {
            return this.arrowSettings;
        }
    }

    public bool IsActive
    {
        get
        {
            if (this.mode == (AlignmentKind2)0)
            {
                return false;
            }

            return true;
        }
    }

    internal int ComputeWidth
    {
        // Pen width in whole units: 0 in mode 0, otherwise the StyleBlock width passed through
        // FloorToInt and raised to 1 if that gives less, so a result of 0 becomes 1.
        get
        {
            if (this.Mode == (AlignmentKind2)0)
            {
                return 0;
            }

            int width = ShapeGeometry2.FloorToInt(this.arrowSettings.Width);
            if (width < 1)
            {
                width = 1;
            }

            return width;
        }
    }

    public AlignmentKind2 Mode
    {
        get
        {
            return this.mode;
        }
        set
        {
            // Any mode other than 3 discards the gradient fill, so leaving gradient mode and
            // returning later starts from a fresh FillBrush through GradientFill.
            if (value != (AlignmentKind2)3)
            {
                this.fill = null;
            }

            this.mode = value;
        }
    }

    internal FillBrush Fill
    {
        get
        {
            return this.fill;
        }
        set
        {
            this.fill = value;
        }
    }

    public GradientWriter GradientFill
    {
        // Reading this creates the fill on first use and switches the mode to 3, so reading it
        // alone turns the line into a gradient line.
        get
        {
            if (this.fill == null)
            {
                this.fill = new FillBrush();
                // The fill is assigned before the mode changes, and the setter keeps the fill only
                // for mode 3.
                this.Mode = (AlignmentKind2)3;
            }

            return this.fill;
        }
    }

    /// <summary>
    /// Two inactive styles count as equal whatever their other settings; gradient styles compare
    /// only their fills, and other modes compare the color and then the StyleBlock.
    /// </summary>
    public bool IsSameAs(ArrowLineStyle other)
    {
        if (this.IsActive != other.IsActive)
        {
            return false;
        }

        if (!this.IsActive)
        {
            return true;
        }

        if (!other.IsActive)
        {
            return true;
        }

        if (this.Mode != other.Mode)
        {
            return false;
        }

        if (this.Mode == (AlignmentKind2)3)
        {
            return this.Fill.IsSameAs(other.Fill);
        }

        Color color = this.LineColor;
        if (!color.Equals(other.LineColor))
        {
            return false;
        }

        return this.arrowSettings.IsSameAs(other.ArrowSettings);
    }

    internal bool IsSuspended
    {
        get
        {
            return this.isSuspended;
        }
        set
        {
            this.isSuspended = value;
        }
    }

    public bool IsVisible
    {
        get
        {
            return this.isVisible;
        }
        set
        {
            this.isVisible = value;
        }
    }

    internal void UpdateColor(Color color)
    {
        // Applies an outside color when the line is visible and active, and in mode 1 even when it
        // is hidden.
        if ((this.isVisible && this.mode != (AlignmentKind2)0) || this.mode == (AlignmentKind2)1)
        {
            this.LineColor = color;
        }
    }

    internal void ComputeColors()
    {
        // Key passed to RecordTableEnumerator.GetString to name the theme color that every branch
        // below looks up.
        int colorKey = 8;

        // A hidden style returns before colorsPending is cleared, so it still gets its default
        // once it becomes visible. Each theme-based branch forces alpha to 255.
        if (!this.colorsPending)
        {
            return;
        }

        if (!this.isVisible)
        {
            return;
        }

        switch (this.elementKind)
        {
        case (RecordKind3)0:
        case (RecordKind3)2:
        case (RecordKind3)4:
        case (RecordKind3)5:
        case (RecordKind3)13:
            if (this.context.ChartStyle > 32)
            {
                this.lineColor = this.context.Workbook.Theme.GetThemeColor(RecordTableEnumerator.GetString("", colorKey));
                this.lineColor = this.context.Workbook.Theme.Tint(this.lineColor, 0.75);
                this.lineColor = Color.FromArgb(255, this.lineColor);
            }
            else
            {
                this.lineColor = this.context.Workbook.Theme.GetThemeColor(RecordTableEnumerator.GetString("", colorKey));
                this.lineColor = this.context.Workbook.Theme.Tint(this.lineColor, 0.75);
                this.lineColor = Color.FromArgb(255, this.lineColor);
            }

            break;
        case (RecordKind3)1:
        case (RecordKind3)10:
        case (RecordKind3)11:
        case (RecordKind3)12:
        case (RecordKind3)14:
        case (RecordKind3)15:
            this.lineColor = Color.Empty;
            break;
        case (RecordKind3)3:
            // Kind 3 uses tint 0.9 for ChartStyle 41 and above and tint 0.5 for every lower style.
            if (this.context.ChartStyle > 32)
            {
                if (this.context.ChartStyle > 40)
                {
                    this.lineColor = this.context.Workbook.Theme.GetThemeColor(RecordTableEnumerator.GetString("", colorKey));
                    this.lineColor = this.context.Workbook.Theme.Tint(this.lineColor, 0.9);
                    this.lineColor = Color.FromArgb(255, this.lineColor);
                }
                else
                {
                    this.lineColor = this.context.Workbook.Theme.GetThemeColor(RecordTableEnumerator.GetString("", colorKey));
                    this.lineColor = this.context.Workbook.Theme.Tint(this.lineColor, 0.5);
                    this.lineColor = Color.FromArgb(255, this.lineColor);
                }
            }
            else
            {
                this.lineColor = this.context.Workbook.Theme.GetThemeColor(RecordTableEnumerator.GetString("", colorKey));
                this.lineColor = this.context.Workbook.Theme.Tint(this.lineColor, 0.5);
                this.lineColor = Color.FromArgb(255, this.lineColor);
            }

            break;
        case (RecordKind3)6:
            this.lineColor = Color.Empty;
            break;
        // These kinds keep whatever color is already set, as do kinds not listed.
        case (RecordKind3)7:
        case (RecordKind3)8:
        case (RecordKind3)9:
            break;
        case (RecordKind3)16:
        case (RecordKind3)17:
            // Kinds 16 and 17: ChartStyle up to 16 and 33 to 34 take the plain theme color; 17 to
            // 32 and above 40 get no line; 35 to 40 use a shifted color shaded by 0.25.
            if (this.context.ChartStyle > 16)
            {
                if (this.context.ChartStyle > 32)
                {
                    if (this.context.ChartStyle > 34)
                    {
                        if (this.context.ChartStyle > 40)
                        {
                            this.lineColor = Color.Empty;
                        }
                        else
                        {
                            // For ChartStyle 37 the offset is 3, and string concatenation appends
                            // "3" to the looked-up name before the theme lookup.
                            int accentOffset = this.context.ChartStyle - 34;
                            this.lineColor = this.context.Workbook.Theme.GetThemeColor(RecordTableEnumerator.GetString("", colorKey) + accentOffset);
                            this.lineColor = this.context.Workbook.Theme.Shade(this.lineColor, 0.25);
                            this.lineColor = Color.FromArgb(255, this.lineColor);
                        }
                    }
                    else
                    {
                        this.lineColor = this.context.Workbook.Theme.GetThemeColor(RecordTableEnumerator.GetString("", colorKey));
                        this.lineColor = Color.FromArgb(255, this.lineColor);
                    }
                }
                else
                {
                    this.lineColor = Color.Empty;
                }
            }
            else
            {
                this.lineColor = this.context.Workbook.Theme.GetThemeColor(RecordTableEnumerator.GetString("", colorKey));
                this.lineColor = Color.FromArgb(255, this.lineColor);
            }

            break;
        case (RecordKind3)18:
        case (RecordKind3)19:
        case (RecordKind3)20:
        case (RecordKind3)21:
        case (RecordKind3)22:
        case (RecordKind3)23:
            // Every ChartStyle gives these kinds the untinted theme color at full opacity.
            if (this.context.ChartStyle > 32)
            {
                if (this.context.ChartStyle > 34)
                {
                    if (this.context.ChartStyle > 40)
                    {
                        this.lineColor = this.context.Workbook.Theme.GetThemeColor(RecordTableEnumerator.GetString("", colorKey));
                        this.lineColor = Color.FromArgb(255, this.lineColor);
                    }
                    else
                    {
                        this.lineColor = this.context.Workbook.Theme.GetThemeColor(RecordTableEnumerator.GetString("", colorKey));
                        this.lineColor = Color.FromArgb(255, this.lineColor);
                    }
                }
                else
                {
                    this.lineColor = this.context.Workbook.Theme.GetThemeColor(RecordTableEnumerator.GetString("", colorKey));
                    this.lineColor = Color.FromArgb(255, this.lineColor);
                }
            }
            else
            {
                this.lineColor = this.context.Workbook.Theme.GetThemeColor(RecordTableEnumerator.GetString("", colorKey));
                this.lineColor = Color.FromArgb(255, this.lineColor);
            }

            break;
        default:
            break;
        }

        this.colorsPending = false;
    }

    public object Clone()
    {
        ArrowLineStyle copy = new ArrowLineStyle(this.context, this.elementKind);
        // Runs on the source first so the copy receives the resolved default instead of an unset
        // color; the copy's own colorsPending still starts true, so ComputeColors will run once on
        // it too.
        this.ComputeColors();
        copy.LineColor = this.LineColor;
        copy.IsVisible = this.IsVisible;
        // ArrowSettings is cloned, but the fill below is the same FillBrush object as the
        // source's.
        copy.ArrowSettings = (StyleBlock)this.ArrowSettings.Clone();
        // Mode is set before Fill because any mode other than 3 clears the fill.
        copy.Mode = this.Mode;
        copy.Fill = this.fill;
        return copy;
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
        GraphicsPath path = new GraphicsPath();
        path.AddLine(start, end);
        this.DrawPath(path);
    }

    internal void DrawRectangle(Rectangle rect)
    {
        RectangleF bounds = new RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
        this.DrawRectangle(bounds);
    }

    internal void DrawRectangle(RectangleF rect)
    {
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(rect);
        this.DrawPath(path);
    }

    internal void DrawPath(GraphicsPath path)
    {
        // Returns without drawing when HasVisibleLine fails; otherwise it draws a clone of the
        // path with a pen built from the original path, switches the renderer to antialiasing and
        // disposes the pen.
        this.ComputeColors();
        if (!this.HasVisibleLine())
        {
            return;
        }

        GraphicsPath pathCopy = (GraphicsPath)path.Clone();
        Pen pen = this.CreatePen(path);
        this.context.Renderer.DrawPath(pen, pathCopy);
        this.context.Renderer.SmoothingMode = SmoothingMode.AntiAlias;
        pen.Dispose();
    }

    internal Pen CreatePen(GraphicsPath path)
    {
        // Returns an Empty-colored pen when nothing is visible, the solid pen in any mode other
        // than 3, and in mode 3 a pen whose brush the fill builds from the path and the solid pen.
        this.ComputeColors();
        if (!this.HasVisibleLine())
        {
            return new Pen(Color.Empty);
        }

        Pen solidPen = this.CreateSolidPen();
        AlignmentKind2 currentMode = this.Mode;
        if (currentMode != (AlignmentKind2)3)
        {
            return solidPen;
        }

        if (this.GradientFill == null)
        {
            return solidPen;
        }

        Brush brush = this.Fill.CreateBrush(path, solidPen, false, 1f);
        // Width, dash, compound and arrow settings belong to each pen, so they are applied again
        // to the gradient pen.
        Pen gradientPen = new Pen(brush, (float)this.ComputeWidth);
        this.ApplyDashStyle(gradientPen);
        return gradientPen;
    }

    private Pen CreateSolidPen()
    {
        if (!this.HasVisibleLine())
        {
            return new Pen(Color.Empty);
        }

        // The line color passes through LabelLayout3.BlendWithWhite before the pen is made.
        Color color = LabelLayout3.BlendWithWhite(this.LineColor);
        Pen pen = new Pen(color, (float)this.ComputeWidth);
        this.ApplyDashStyle(pen);
        return pen;
    }

    /// <summary>
    /// Kinds 0 to 4 and 7 are custom patterns whose lengths GDI+ multiplies by the pen width, so
    /// {4, 3} on a 2-unit pen gives 8-unit dashes and 6-unit gaps; kind 5 is dotted, 6 solid, and
    /// other kinds keep the pen's default.
    /// </summary>
    private void ApplyDashStyle(Pen pen)
    {
        StyleBlock settings = this.ArrowSettings;
        pen.DashCap = DashCap.Round;
        switch (settings.Kind)
        {
        case (SheetKind)0:
            pen.DashStyle = DashStyle.Custom;
            pen.DashPattern = new float[] { 4f, 3f };
            break;
        case (SheetKind)1:
            pen.DashStyle = DashStyle.Custom;
            pen.DashPattern = new float[] { 4f, 3f, 1f, 3f };
            break;
        case (SheetKind)2:
            pen.DashStyle = DashStyle.Custom;
            pen.DashPattern = new float[] { 8f, 3f };
            break;
        case (SheetKind)3:
            pen.DashStyle = DashStyle.Custom;
            pen.DashPattern = new float[] { 8f, 3f, 1f, 3f };
            break;
        case (SheetKind)4:
            pen.DashStyle = DashStyle.Custom;
            pen.DashPattern = new float[] { 8f, 3f, 1f, 3f, 1f, 3f };
            break;
        case (SheetKind)5:
            pen.DashStyle = DashStyle.Dot;
            pen.DashCap = DashCap.Round;
            break;
        case (SheetKind)6:
            pen.DashStyle = DashStyle.Solid;
            break;
        case (SheetKind)7:
            pen.DashStyle = DashStyle.Custom;
            pen.DashPattern = new float[] { 3f, 1f };
            break;
        }

        // CompoundArray splits the pen width into bands given as fractions from 0 to 1, drawn in
        // pairs: {0, 0.2, 0.4, 1} draws a band over the first fifth and one over the last 60
        // percent. Other modes leave a single stroke.
        switch (settings.Mode)
        {
        case (BandResult)1:
            pen.CompoundArray = new float[] { 0f, 0.16666667f, 0.33333334f, 0.6666667f, 0.8333333f, 1f };
            break;
        case (BandResult)2:
            pen.CompoundArray = new float[] { 0f, 0.2f, 0.4f, 1f };
            break;
        case (BandResult)3:
            pen.CompoundArray = new float[] { 0f, 0.6f, 0.8f, 1f };
            break;
        case (BandResult)4:
            pen.CompoundArray = new float[] { 0f, 0.33333334f, 0.6666667f, 1f };
            break;
        }

        this.ApplyArrows(pen, settings);
    }

    private void ApplyArrows(Pen pen, StyleBlock settings)
    {
        // Offset, Margin and Layer describe the start arrow and Origin, Extent and Fill describe
        // the end arrow; type 0 means no arrow.
        if (settings.Offset != (ArrowEnd)0)
        {
            this.ApplyArrow(pen, settings.Offset, settings.Margin, settings.Layer, true);
        }

        if (settings.Origin != (ArrowEnd)0)
        {
            this.ApplyArrow(pen, settings.Origin, settings.Extent, settings.Fill, false);
        }
    }

    /// <summary>
    /// Width and length levels 0, 1 and any other value map to 2, 3 and 5; AdjustableArrowCap
    /// scales these by the pen width, so level 2 on a 2-unit pen spans 10 units.
    /// </summary>
    private void ApplyArrow(Pen pen, ArrowEnd arrowType, ArrowHead arrowWidth, ArrowTail arrowLength, bool atStart)
    {
        float width = 0f;
        float length = 0f;

        if (arrowWidth == (ArrowHead)0)
        {
            width = 2f;
        }
        else if (arrowWidth == (ArrowHead)1)
        {
            width = 3f;
        }
        else
        {
            width = 5f;
        }

        if (arrowLength == (ArrowTail)0)
        {
            length = 2f;
        }
        else if (arrowLength == (ArrowTail)1)
        {
            length = 3f;
        }
        else
        {
            length = 5f;
        }

        AdjustableArrowCap arrowCap;
        switch (arrowType)
        {
        case (ArrowEnd)1:
            arrowCap = new AdjustableArrowCap(width, length);
            if (!atStart)
            {
                pen.CustomEndCap = arrowCap;
            }
            else
            {
                pen.CustomStartCap = arrowCap;
            }

            return;
        case (ArrowEnd)2:
            arrowCap = new AdjustableArrowCap(width, length);
            // MiddleInset 0.9 pulls the base of the head in toward the tip, giving a notched
            // arrowhead.
            arrowCap.MiddleInset = 0.9f;
            if (!atStart)
            {
                pen.CustomEndCap = arrowCap;
            }
            else
            {
                pen.CustomStartCap = arrowCap;
            }

            return;
        case (ArrowEnd)3:
            // Kinds 3 and 4 use built-in anchor caps, which ignore the width and length computed
            // above.
            if (!atStart)
            {
                pen.EndCap = LineCap.DiamondAnchor;
            }
            else
            {
                pen.StartCap = LineCap.DiamondAnchor;
            }

            return;
        case (ArrowEnd)4:
            if (!atStart)
            {
                pen.EndCap = LineCap.RoundAnchor;
            }
            else
            {
                pen.StartCap = LineCap.RoundAnchor;
            }

            return;
        case (ArrowEnd)5:
            // Kind 5 builds an open V from two strokes meeting at the line's end, each reaching
            // width units to one side and twice the length along the line; it is passed as the
            // stroke path with no fill path.
            GraphicsPath capPath = new GraphicsPath();
            capPath.AddLine(new PointF(width, -length * 2f), new PointF(0f, 0f));
            capPath.AddLine(new PointF(-width, -length * 2f), new PointF(0f, 0f));
            CustomLineCap openCap = new CustomLineCap((GraphicsPath)null, capPath);
            openCap.BaseCap = LineCap.Flat;
            openCap.StrokeJoin = LineJoin.Round;
            openCap.SetStrokeCaps(LineCap.Round, LineCap.Round);
            if (!atStart)
            {
                pen.CustomEndCap = openCap;
            }
            else
            {
                pen.CustomStartCap = openCap;
            }

            return;
        default:
            return;
        }
    }

    /// <summary>
    /// Requires an active mode, a positive width and a color that is neither Empty nor fully
    /// transparent; because ComputeWidth is at least 1 outside mode 0, the width check fails only
    /// in that mode.
    /// </summary>
    internal bool HasVisibleLine()
    {
        if (!this.IsActive)
        {
            return false;
        }

        if (this.ComputeWidth <= 0)
        {
            return false;
        }

        Color color = this.LineColor;
        if (color.IsEmpty)
        {
            return false;
        }

        Color currentColor = this.LineColor;
        if (currentColor.A == 0)
        {
            return false;
        }

        return true;
    }
}
