/*
 * Holds one chart text element of a given PatternKind2 with its font, colour, two renderers and a
 * manual position and size kept in relative units. Other code fills originalBounds in chart layout
 * coordinates; LayoutContent copies it into layoutBounds and, for each axis whose Auto flag is
 * off, moves it by Left or Top converted through the kind's unit scale and available extent, kept
 * inside the chart margin. GetRenderedBounds and GetScaledOriginalBounds map rectangles back into
 * units. The setters for Left, Top, Width and Height, and SetBounds, clear the Auto flags, and
 * that is what switches LayoutContent from the supplied placement to the manual one.
 */
using System;
using System.Drawing;

/// <summary>
/// The left, top, width and height fields are in the units GetUnitScale returns, while
/// originalBounds and layoutBounds are in the chart's layout coordinates; the Compute methods
/// convert from the first to the second.
/// </summary>
internal class TextShape : FillSink
{
    private ChartModel chart;

    private BrushPalette contentRenderer;

    private TextStyle frameRenderer;

    private Font font;

    private Color fontColor;

    private int width;

    private int height;

    private int left;

    private int top;

    /// <summary>
    /// Output of LayoutContent, rebuilt from originalBounds on every call, so repeated layouts
    /// never add offsets twice.
    /// </summary>
    internal Rectangle layoutBounds = Rectangle.Empty;

    /// <summary>
    /// Input placement set by other code; here only the constructor writes it, and LayoutContent
    /// and GetScaledOriginalBounds read it.
    /// </summary>
    internal Rectangle originalBounds = Rectangle.Empty;

    /// <summary>
    /// While true, LayoutContent leaves X at originalBounds.X; the Left setter and SetBounds clear
    /// it.
    /// </summary>
    private bool autoWidth = true;

    /// <summary>
    /// While true, LayoutContent leaves Y at originalBounds.Y; the Top setter and SetBounds clear
    /// it.
    /// </summary>
    private bool autoHeight = true;

    /// <summary>
    /// Cleared by the Width and Height setters and by SetBounds; read by the ChartTitle and Legend
    /// clamps in Width and Height and by the Legend resize at the end of LayoutContent.
    /// </summary>
    private bool autoSize = true;

    private object dataSource;

    private PatternKind2 kind;

    private bool visible = true;

    /// <summary>
    /// Available width for kinds outside the full-chart group when FitToChart is off; zero until
    /// SetMaxWidth is called.
    /// </summary>
    private int maxWidth;

    private int maxHeight;

    private int unitScale;

    private bool fitToChart;

    private bool disposed;

    /// <summary>
    /// A_1 becomes the data source; for DataLabel kinds LayoutContent and GetRenderedBounds cast it
    /// to DataSeries, or else to DataPoint3, so any other object makes that cast throw.
    /// </summary>
    internal TextShape(ChartModel A_0, object A_1, PatternKind2 A_2)
    {
        this.chart = A_0;
        this.left = 0;
        this.top = 0;
        this.width = 0;
        this.height = 0;
        this.contentRenderer = new BrushPalette(A_0);
        this.frameRenderer = new TextStyle(A_0);
        this.fontColor = Color.Black;
        this.layoutBounds = Rectangle.Empty;
        this.originalBounds = Rectangle.Empty;
        this.dataSource = A_1;
        this.kind = A_2;
    }

    internal ChartModel GetSheet()
    {
        return this.chart;
    }

    internal object GetDataSource()
    {
        return this.dataSource;
    }

    public bool Visible
    {
        get
        {
            return this.visible;
        }
        set
        {
            this.visible = value;
        }
    }

    public bool FitToChart
    {
        get
        {
            return this.fitToChart;
        }
        set
        {
            this.fitToChart = value;
        }
    }

    internal BrushPalette GetContentRenderer()
    {
        return this.contentRenderer;
    }

    public ContentRendererRoot ContentRendererBase
    {
        get
        {
            return this.contentRenderer;
        }
    }

    internal TextStyle GetFrameRenderer()
    {
        return this.frameRenderer;
    }

    public BorderSink FrameRendererBase
    {
        get
        {
            return this.frameRenderer;
        }
    }

    public Font Font
    {
        get
        {
            // The font is created lazily on first read, so GetLineHeight and any caller reading
            // Font trigger creation.
            if (this.font == null)
            {
                if (this.kind != PatternKind2.None)
                {
                    this.font = MathUtil.awzr(this.chart.agbl());

                    // Creating the font also overwrites FontColor, so a colour passed to
                    // SetFontColor before the first read of Font is replaced by the chart's
                    // colour.
                    this.SetFontColor(this.chart.agbm());
                }
                else
                {
                    this.font = MathUtil.awzr("", 10f, FontStyle.Regular);

                    this.SetFontColor(Color.Black);
                }
            }

            return this.font;
        }
        set
        {
            this.font = value;
        }
    }

    /// <summary>
    /// Same effect as the Font setter; the font assigned either way is disposed with this shape.
    /// </summary>
    internal void ApplyFont(Font A_0)
    {
        this.font = A_0;
    }

    public Color FontColor
    {
        get
        {
            return this.fontColor;
        }
    }

    public void SetFontColor(Color A_0)
    {
        this.fontColor = A_0;
    }

    public virtual int Width
    {
        get
        {
            if (this.kind == PatternKind2.ChartTitle || this.kind == PatternKind2.Legend)
            {
                // Keeps Left plus Width within the 4000-unit range once the size is manual, e.g.
                // Left 3500 and width 800 give 500; the stored width is unchanged.
                if (!this.AutoSize && this.width + this.Left > 4000)
                {
                    return 4000 - this.Left;
                }
            }

            return this.width;
        }
        set
        {
            this.width = value;

            // Setting a size clears only autoSize; autoWidth and autoHeight still control whether
            // LayoutContent moves the shape.
            this.autoSize = false;
        }
    }

    public virtual int Height
    {
        get
        {
            if (this.kind == PatternKind2.ChartTitle || this.kind == PatternKind2.Legend)
            {
                if (!this.AutoSize && this.height + this.Top > 4000)
                {
                    return 4000 - this.Top;
                }
            }

            return this.height;
        }
        set
        {
            this.height = value;

            this.autoSize = false;
        }
    }

    public virtual int Left
    {
        get
        {
            if (this.kind == PatternKind2.ChartTitle || this.kind == PatternKind2.Legend)
            {
                // Negative positions read as 0 for these two kinds, but the stored value and
                // Bounds still keep the negative number.
                if (this.left < 0)
                {
                    return 0;
                }
            }

            return this.left;
        }
        set
        {
            this.left = value;

            // Setting Left clears autoWidth only, so LayoutContent starts applying the horizontal
            // offset while Y stays automatic.
            this.autoWidth = false;
        }
    }

    public virtual int Top
    {
        get
        {
            if (this.kind == PatternKind2.ChartTitle || this.kind == PatternKind2.Legend)
            {
                if (this.top < 0)
                {
                    return 0;
                }
            }

            return this.top;
        }
        set
        {
            this.top = value;

            this.autoHeight = false;
        }
    }

    /// <summary>
    /// Returns the raw fields, without the clamps applied by the Width, Height, Left and Top
    /// getters.
    /// </summary>
    public virtual Rectangle Bounds
    {
        get
        {
            return new Rectangle(this.left, this.top, this.width, this.height);
        }
    }

    /// <summary>
    /// Takes the rectangle in the shape's units and makes position and size all manual at once.
    /// </summary>
    public virtual void SetBounds(Rectangle A_0)
    {
        this.left = A_0.X;

        this.top = A_0.Y;

        this.width = A_0.Width;

        this.height = A_0.Height;

        this.autoWidth = false;

        this.autoHeight = false;

        this.autoSize = false;
    }

    public bool AutoWidth
    {
        get
        {
            return this.autoWidth;
        }
        set
        {
            this.autoWidth = value;
        }
    }

    public bool AutoHeight
    {
        get
        {
            return this.autoHeight;
        }
        set
        {
            this.autoHeight = value;
        }
    }

    public bool AutoSize
    {
        get
        {
            return this.autoSize;
        }
        set
        {
            this.autoSize = value;
        }
    }

    internal Size GetPreferredSize()
    {
        // Units to layout coordinates, e.g. Width 1000 with available width 800 and scale 4000
        // gives awzu of 200.
        int val = MathUtil.awzu((float)this.Width * (float)this.GetAvailableWidth() / this.GetUnitScale());

        int val2 = MathUtil.awzu((float)this.Height * (float)this.GetAvailableHeight() / this.GetUnitScale());

        return new Size(val, val2);
    }

    internal int ComputeWidth()
    {
        return MathUtil.awzu((float)this.Width * (float)this.GetAvailableWidth() / this.GetUnitScale());
    }

    internal int ComputeHeight()
    {
        return MathUtil.awzu((float)this.Height * (float)this.GetAvailableHeight() / this.GetUnitScale());
    }

    internal int ComputeLeftOffset()
    {
        // Same conversion as the size, applied to Left; for example Left 400 at scale 1000 with
        // maxWidth 500 gives awzu of 200.
        return MathUtil.awzu((float)this.Left * (float)this.GetAvailableWidth() / this.GetUnitScale());
    }

    internal int ComputeTopOffset()
    {
        return MathUtil.awzu((float)this.Top * (float)this.GetAvailableHeight() / this.GetUnitScale());
    }

    internal void LayoutContent()
    {
        // Start from the supplied placement every time so offsets are applied relative to it, not
        // to the previous result.
        this.layoutBounds.X = this.originalBounds.X;
        this.layoutBounds.Y = this.originalBounds.Y;
        this.layoutBounds.Width = this.originalBounds.Width;
        this.layoutBounds.Height = this.originalBounds.Height;

        // ColumnClustered is only a default so the BarClustered checks below fail for kinds other
        // than DataLabel.
        ElementKind2 chartType = ElementKind2.ColumnClustered;
        int margin = LayoutEngine2.InitialDepthLimit;

        if (this.kind == PatternKind2.DataLabel)
        {
            if (this.dataSource is DataSeries)
            {
                // A DataPoint3 source reaches its chart type through xia().ong().mnn() instead of
                // directly.
                chartType = ((DataSeries)this.dataSource).mnn();
            }
            else
            {
                chartType = ((DataPoint3)this.dataSource).xia().ong().mnn();
            }

            if (chartType == ElementKind2.Pie || chartType == ElementKind2.Doughnut)
            {
                // Pie and doughnut labels keep originalBounds exactly; no manual offset is applied
                // on either axis.
                return;
            }
        }

        if (!this.autoWidth)
        {
            if ((this.kind == PatternKind2.DataLabel || this.kind == PatternKind2.TrendlineLabel) && !this.FitToChart)
            {
                int x = this.layoutBounds.X;

                // For BarClustered the stored top value drives the horizontal shift and is
                // subtracted; left is swapped temporarily so ComputeLeftOffset can be reused, then
                // restored.
                if (chartType == ElementKind2.BarClustered)
                {
                    int savedLeft = this.left;
                    this.left = this.top;
                    x -= this.ComputeLeftOffset();
                    this.left = savedLeft;
                }
                else
                {
                    x += this.ComputeLeftOffset();
                }

                // Keeps the label inside the margin m on both sides, e.g. with a horizontal limit
                // of 600, width 100 and x 550, Right plus m exceeds 600, so X becomes 600 - m -
                // 100.
                this.layoutBounds.X = (x >= margin) ? x : margin;

                if (this.layoutBounds.Right + margin > this.chart.__nd4735e3a265e16eee03f5971())
                {
                    this.layoutBounds.X = this.chart.__nd4735e3a265e16eee03f5971() - margin - this.layoutBounds.Width;
                }
            }
            else if (((this.kind == PatternKind2.CategoryAxisTitle || this.kind == PatternKind2.ValueAxisTitle) && this.FitToChart)
                || (this.kind == PatternKind2.SeriesAxisTitle && !this.FitToChart))
            {
                int x = this.layoutBounds.X;

                // Only a ValueAxis source selects the axis-position rules; for other kinds or
                // sources the offset is simply added.
                ValueAxis axis = this.GetDataSource() as ValueAxis;

                if (axis != null && this.kind == PatternKind2.ValueAxisTitle)
                {
                    BorderStyle position = axis.opq();

                    if (position == BorderStyle.Left || position == BorderStyle.Right)
                    {
                        // For a left or right axis, axis.ope decides whether the horizontal offset
                        // is added or subtracted.
                        if (axis.ope)
                        {
                            x += this.ComputeLeftOffset();
                        }
                        else
                        {
                            x -= this.ComputeLeftOffset();
                        }
                    }
                    else if (position == BorderStyle.Bottom || position == BorderStyle.Top)
                    {
                        // For a top or bottom axis the stored top value drives the horizontal
                        // shift, using the same temporary swap as the bar labels.
                        int savedLeft = this.left;
                        this.left = this.top;
                        x += this.ComputeLeftOffset();
                        this.left = savedLeft;
                    }
                    else
                    {
                        x += this.ComputeLeftOffset();
                    }
                }
                else
                {
                    x += this.ComputeLeftOffset();
                }

                this.layoutBounds.X = (x >= margin) ? x : margin;

                if (this.layoutBounds.Right + margin > this.chart.__nd4735e3a265e16eee03f5971())
                {
                    this.layoutBounds.X = this.chart.__nd4735e3a265e16eee03f5971() - margin - this.layoutBounds.Width;
                }
            }
            else if (this.kind != PatternKind2.ChartTitle)
            {
                if (this.kind == PatternKind2.Legend)
                {
                    this.layoutBounds.X = this.ComputeLeftOffset();
                    // Only the legend adds the margin to its absolute position; the branch below
                    // does not.
                    this.layoutBounds.X += margin;
                }
                else
                {
                    this.layoutBounds.X = this.ComputeLeftOffset();
                }
            }
        }

        if (!this.autoHeight)
        {
            // Vertical counterpart of the horizontal rules above, using top, the available height
            // and the vertical limit of the chart.
            if ((this.kind == PatternKind2.DataLabel || this.kind == PatternKind2.TrendlineLabel) && !this.FitToChart)
            {
                int y = this.layoutBounds.Y;

                // For BarClustered the stored left value drives the vertical shift and is
                // subtracted.
                if (chartType == ElementKind2.BarClustered)
                {
                    int savedTop = this.top;
                    this.top = this.left;
                    y -= this.ComputeTopOffset();
                    this.top = savedTop;
                }
                else
                {
                    y += this.ComputeTopOffset();
                }

                this.layoutBounds.Y = (y >= margin) ? y : margin;

                if (this.layoutBounds.Bottom + margin > this.chart.__n4e07408562bedb8b60ce05c1())
                {
                    this.layoutBounds.Y = this.chart.__n4e07408562bedb8b60ce05c1() - margin - this.layoutBounds.Height;
                }
            }
            else if (((this.kind == PatternKind2.CategoryAxisTitle || this.kind == PatternKind2.ValueAxisTitle) && this.FitToChart)
                || (this.kind == PatternKind2.SeriesAxisTitle && !this.FitToChart))
            {
                int y = this.layoutBounds.Y;

                ValueAxis axis = this.GetDataSource() as ValueAxis;

                if (axis != null && this.kind == PatternKind2.ValueAxisTitle)
                {
                    BorderStyle position = axis.opq();

                    if (position == BorderStyle.Left || position == BorderStyle.Right)
                    {
                        // Unlike the horizontal case, a left or right value axis always subtracts
                        // the vertical offset, whatever axis.ope holds.
                        y -= this.ComputeTopOffset();
                    }
                    else if (position == BorderStyle.Bottom || position == BorderStyle.Top)
                    {
                        // For a top or bottom axis the left value drives the vertical shift, and
                        // axis.ope picks its sign.
                        int savedTop = this.top;
                        this.top = this.left;

                        if (axis.ope)
                        {
                            y -= this.ComputeTopOffset();
                        }
                        else
                        {
                            y += this.ComputeTopOffset();
                        }

                        this.top = savedTop;
                    }
                    else
                    {
                        y += this.ComputeTopOffset();
                    }
                }
                else
                {
                    y += this.ComputeTopOffset();
                }

                this.layoutBounds.Y = (y >= margin) ? y : margin;

                if (this.layoutBounds.Bottom + margin > this.chart.__n4e07408562bedb8b60ce05c1())
                {
                    this.layoutBounds.Y = this.chart.__n4e07408562bedb8b60ce05c1() - margin - this.layoutBounds.Height;
                }
            }
            else if (this.kind != PatternKind2.ChartTitle)
            {
                if (this.kind == PatternKind2.Legend)
                {
                    this.layoutBounds.Y = this.ComputeTopOffset();
                    this.layoutBounds.Y += margin;
                }
                else
                {
                    this.layoutBounds.Y = this.ComputeTopOffset();
                }
            }
        }

        // Only a legend with a manual size takes its width and height from the unit values; every
        // other kind keeps the supplied size.
        if (!this.autoSize && this.kind == PatternKind2.Legend)
        {
            Size size = this.GetPreferredSize();
            this.layoutBounds.Width = size.Width;
            this.layoutBounds.Height = size.Height;
        }
    }

    internal void SetMaxWidth(int A_0)
    {
        this.maxWidth = A_0;
    }

    internal void SetMaxHeight(int A_0)
    {
        this.maxHeight = A_0;
    }

    /// <summary>
    /// Converts a fixed span of 5 layout units into the shape's units, the inverse of the Compute
    /// methods, e.g. scale 4000 and available height 400 give awzu of 50.
    /// </summary>
    internal int ComputeFontHeight()
    {
        return MathUtil.awzu(5f * this.GetUnitScale() / this.GetAvailableHeight());
    }

    internal int ComputeFontWidth()
    {
        return MathUtil.awzu(5f * this.GetUnitScale() / this.GetAvailableWidth());
    }

    /// <summary>
    /// Title, category-axis title and legend always scale against the full chart width minus a
    /// margin on each side; other kinds do so only with FitToChart and otherwise use maxWidth.
    /// </summary>
    private int GetAvailableWidth()
    {
        int margin = LayoutEngine2.InitialDepthLimit;

        switch (this.kind)
        {
            case PatternKind2.ChartTitle:
            case PatternKind2.CategoryAxisTitle:
            case PatternKind2.Legend:
                return this.chart.__nd4735e3a265e16eee03f5971() - 2 * margin;
        }

        if (this.FitToChart)
        {
            return this.chart.__nd4735e3a265e16eee03f5971() - 2 * margin;
        }

        return this.maxWidth;
    }

    /// <summary>
    /// Same rule as GetAvailableWidth, but for the vertical extent and maxHeight.
    /// </summary>
    private int GetAvailableHeight()
    {
        int margin = LayoutEngine2.InitialDepthLimit;

        switch (this.kind)
        {
            case PatternKind2.ChartTitle:
            case PatternKind2.CategoryAxisTitle:
            case PatternKind2.Legend:
                return this.chart.__n4e07408562bedb8b60ce05c1() - 2 * margin;
        }

        if (this.FitToChart)
        {
            return this.chart.__n4e07408562bedb8b60ce05c1() - 2 * margin;
        }

        return this.maxHeight;
    }

    /// <summary>
    /// Full-chart kinds and any of the four listed kinds with FitToChart use 4000 units across the
    /// extent; those four kinds without FitToChart use 1000; other kinds fall back to the unitScale
    /// field.
    /// </summary>
    private int GetUnitScale()
    {
        switch (this.kind)
        {
            case PatternKind2.ChartTitle:
            case PatternKind2.CategoryAxisTitle:
            case PatternKind2.Legend:
                return 4000;
            case PatternKind2.ValueAxisTitle:
            case PatternKind2.DataLabel:
            case PatternKind2.SeriesAxisTitle:
            case PatternKind2.TrendlineLabel:
                if (this.FitToChart)
                {
                    return 4000;
                }

                return 1000;
        }

        return this.unitScale;
    }

    /// <summary>
    /// Runs layout, then expresses the resulting rectangle in 4000 units of the full chart extent,
    /// whatever the kind.
    /// </summary>
    internal Rectangle GetRenderedBounds()
    {
        this.LayoutContent();

        Rectangle rect = new Rectangle(this.layoutBounds.X, this.layoutBounds.Y, this.layoutBounds.Width, this.layoutBounds.Height);
        int margin = LayoutEngine2.InitialDepthLimit;

        // Removes the margin that layout adds, only when the coordinate is larger than it, so
        // small values are not made negative.
        if (rect.X > margin)
        {
            rect.X -= margin;
        }

        if (rect.Y > margin)
        {
            rect.Y -= margin;
        }

        int scale = 4000;
        int availableHeight = this.chart.__n4e07408562bedb8b60ce05c1() - 2 * margin;
        int availableWidth = this.chart.__nd4735e3a265e16eee03f5971() - 2 * margin;
        ElementKind2 chartType = ElementKind2.ColumnClustered;

        if (this.kind == PatternKind2.DataLabel)
        {
            if (this.dataSource is DataSeries)
            {
                chartType = ((DataSeries)this.dataSource).mnn();
            }
            else
            {
                chartType = ((DataPoint3)this.dataSource).xia().ong().mnn();
            }
        }

        if (this.kind == PatternKind2.DataLabel && chartType == ElementKind2.BarClustered)
        {
            rect.X = MathUtil.awzu((double)scale * (double)rect.Y / availableHeight);
            rect.Y = MathUtil.awzu((double)scale * (double)rect.X / availableWidth);
        }
        else
        {
            // For example X 200 with an available width of 800 gives awzu of 1000.
            rect.X = MathUtil.awzu((double)scale * (double)rect.X / availableWidth);
            rect.Y = MathUtil.awzu((double)scale * (double)rect.Y / availableHeight);
        }

        // Width and height are not swapped for bar labels, only the position is handled
        // separately.
        rect.Width = MathUtil.awzu((double)scale * (double)rect.Width / availableWidth);
        rect.Height = MathUtil.awzu((double)scale * (double)rect.Height / availableHeight);

        return rect;
    }

    /// <summary>
    /// Converts the supplied placement to the kind's own units and available extent, without
    /// running layout, unlike GetRenderedBounds.
    /// </summary>
    internal Rectangle GetScaledOriginalBounds()
    {
        Rectangle rect = new Rectangle(this.originalBounds.X, this.originalBounds.Y, this.originalBounds.Width, this.originalBounds.Height);
        int margin = LayoutEngine2.InitialDepthLimit;

        if (rect.X > margin)
        {
            rect.X -= margin;
        }

        if (rect.Y > margin)
        {
            rect.Y -= margin;
        }

        rect.X = MathUtil.awzu((double)this.GetUnitScale() * (double)rect.X / this.GetAvailableWidth());

        rect.Y = MathUtil.awzu((double)this.GetUnitScale() * (double)rect.Y / this.GetAvailableHeight());

        rect.Width = MathUtil.awzu((double)this.GetUnitScale() * (double)rect.Width / this.GetAvailableWidth());

        rect.Height = MathUtil.awzu((double)this.GetUnitScale() * (double)rect.Height / this.GetAvailableHeight());

        return rect;
    }

    internal float GetLineHeight()
    {
        // Reading Font here creates the font if needed; the measurement goes through the sheet's
        // accessor chain and MathUtil.awzs.
        return MathUtil.awzs(this.GetSheet().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(this.Font));
    }

    internal bool IsEmpty()
    {
        // Emptiness is judged on the laid-out size, which is the supplied size except for a
        // manually sized legend.
        this.LayoutContent();

        if (this.layoutBounds.Width <= 0)
        {
            return true;
        }

        return this.layoutBounds.Height <= 0;
    }

    ~TextShape()
    {
        // The finalizer passes false, so only the disposed flag is set and no managed object is
        // touched.
        this.Dispose2(false);
    }

    public void Dispose()
    {
        this.Dispose2(true);

        // Suppressing finalization after explicit disposal means Dispose2 does not run again from
        // the finalizer.
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose2(bool A_0)
    {
        // A second call returns at once, so the font and renderer are released at most once.
        if (this.disposed)
        {
            return;
        }

        if (A_0)
        {
            // Whatever font the shape holds is disposed here, including one given through Font or
            // ApplyFont, so a caller sharing that font loses it too.
            if (this.font != null)
            {
                this.font.Dispose();
            }

            if (this.contentRenderer != null)
            {
                this.contentRenderer.Dispose();
            }
        }

        this.disposed = true;
    }
}
