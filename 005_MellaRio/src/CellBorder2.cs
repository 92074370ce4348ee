/// <summary>
/// Holds a cell border's settings: a pixel width, an alignment, and two helper objects built from
/// the chart, a BrushModel and an AxisLabelOptions, each returned by two getters. HasBorder and
/// IsSameAs read the alignment through GetAlignment, so an alignmentKind of None makes the border
/// count as absent whatever alignment is stored. Dispose releases the brush, and the disposed flag
/// makes repeated calls do nothing.
/// </summary>
internal class CellBorder2 : BorderBase
{
    private BrushModel brush;
    private AxisLabelOptions labelOptions;
    private int borderWidth;
    private Alignment3 alignment;

    private System.Drawing.Color foreColor = System.Drawing.Color.Empty;

    private System.Drawing.Color backColor = System.Drawing.Color.Empty;

    private AlignmentKind2 alignmentKind = AlignmentKind2.Default;

    private object owner;

    private bool disposed = false;

    internal CellBorder2(ChartModel4 chart, object owner)
    {
        this.owner = owner;
        float dpi;
        dpi = (chart.GetRenderContext() != null) ? chart.GetRenderContext().GetDpi() : 96f;
        // Converts 5 points to pixels at the render context's DPI and rounds to the nearest pixel;
        // at the fallback 96 dpi, 5 * 96 / 72 = 6.67, plus 0.5 gives 7.17, which truncates to 7.
        this.borderWidth = (int)(5f * dpi / 72f + 0.5f);
        this.brush = new BrushModel(chart);
        this.labelOptions = new AxisLabelOptions(chart);
    }

    internal BrushModel GetLineMetrics()
    {
        return this.brush;
    }

    public FillWriter GetFillWriter()
    {
        return this.brush;
    }

    internal AxisLabelOptions GetBrush()
    {
        return this.labelOptions;
    }

    public BorderWriter GetBrushSource()
    {
        return this.labelOptions;
    }

    public int GetBorderWidth()
    {
        return this.borderWidth;
    }

    public void SetBorderWidth(int value)
    {
        this.borderWidth = value;
    }

    public Alignment3 GetAlignment()
    {
        // A kind of None overrides any stored alignment, so SetAlignment alone cannot make a
        // border appear while the kind is None.
        if (this.alignmentKind == AlignmentKind2.None)
            return Alignment3.None;

        return this.alignment;
    }

    public void SetAlignment(Alignment3 value)
    {
        this.alignment = value;
    }

    public bool HasBorder()
    {
        return !(this.GetAlignment() == Alignment3.None);
    }

    public bool IsSameAs(CellBorder2 other)
    {
        // Two borders that both lack a border are equal whatever their other settings; the
        // remaining fields are compared only when both have one.
        if (this.HasBorder() != other.HasBorder())
            return false;
        if (!this.HasBorder())
            return true;
        if (this.GetAlignment() != other.GetAlignment())
            return false;
        if (!this.brush.IsSameAs(other.GetLineMetrics()))
            return false;
        if (!this.labelOptions.IsSameAs(other.GetBrush()))
            return false;
        if (this.GetAlignment() != other.GetAlignment())
            return false;
        if (this.GetBorderWidth() != other.GetBorderWidth())
            return false;
        return true;
    }

    ~CellBorder2()
    {
        this.Dispose(false);
    }

    public void Dispose()
    {
        this.Dispose(true);
        System.GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (this.disposed)
            return;

        // The brush is disposed only on an explicit Dispose call, not from the finalizer, because
        // other managed objects may already have been finalized by then.
        if (disposing && this.brush != null)
            this.brush.Dispose();

        this.disposed = true;
    }
}
