/*
 * Holds the position, size, font, colour and auto-fit flags of one chart text element, such as a
 * title, axis title or legend, and turns them into a drawing rectangle. Position and size are
 * stored in abstract units; for the chart-level stages 4000 units span the host's reference size,
 * and for other stages the scale and reference size come from SetUnitScale, SetMarginWidth and
 * SetMarginHeight. Relayout rebuilds Bounds2 from OriginalBounds and any manual left, top or size.
 * IsEmpty, Apply, Refresh and GetScaledBounds all call Relayout first. GetScaledBounds converts
 * the result back into units.
 */
using System.Drawing;

internal class TextAutoFit : ContentNode 
{
    private PrintLayout host;
    private BrushFactory2 painter;
    private LineFormat layout;
    private Font font;
    private bool isAutoColor;
    private Color color;
    private int width;
    private int height;
    private int left;
    private int top;
    /// <summary>
    /// Working rectangle in host units. Relayout overwrites it from OriginalBounds on every call,
    /// so offsets never build up over repeated calls.
    /// </summary>
    internal Rectangle Bounds2;
    /// <summary>
    /// Base rectangle that Relayout starts from. It is set from outside, because the constructor
    /// leaves it empty.
    /// </summary>
    internal Rectangle OriginalBounds;
    private object shapeData;
    private RenderStage stage;
    private int marginWidth;
    private int marginHeight;
    private int unitScale;
    private bool leftIsAuto = true;
    private bool topIsAuto = true;
    private bool sizeIsAuto = true;
    private bool wrapText = true;
    private bool canAutoFit = true;

    internal TextAutoFit(PrintLayout parent, object data, RenderStage shapeType, EffectKind3 fontPlatform) 
    {
        this.host = parent;
        this.left = 0;
        this.top = 0;
        this.width = 0;
        this.height = 0;
        this.painter = new BrushFactory2(parent, data, shapeType);
        this.layout = new LineFormat(parent, fontPlatform);
        // The font is set before any colour or bounds work and stays until SetFont replaces it.
        this.InitFont(fontPlatform, parent.GetTitleFont());
        this.isAutoColor = true;
        this.color = parent.GetPageSettingsObject().hro().lir(3);
        this.Bounds2 = Rectangle.Empty;
        this.OriginalBounds = Rectangle.Empty;
        this.shapeData = data;
        this.stage = shapeType;
    }

    private void InitFont(EffectKind3 kind, Font baseFont)
    {
        // Title and Subtitle get a new bold font with the base name and size. Every other kind
        // shares the base font instance itself.
        switch (kind)
        {
            case EffectKind3.Title:
            case EffectKind3.Subtitle:
                this.font = new Font(baseFont.Name, baseFont.Size, FontStyle.Bold);
                break;
            default:
                this.font = baseFont;
                break;
        }
    }

    internal PrintLayout Host()
        => this.host;

    internal object ShapeData()
        => this.shapeData;

    internal BrushFactory2 Painter()
        => this.painter;

    public BrushOwner Brush()
        => this.painter;

    internal LineFormat Layout()
        => this.layout;

    public ChartElement LayoutAsBase()
        => this.layout;

    public Font GetFont()
        => this.font;

    public void SetFont(Font value)
        => this.font = value;

    public Color GetColor()
    {
        // Until SetColor is called, the colour is read from the host's page settings on each call,
        // so a palette change shows at once.
        if (!this.isAutoColor)
            return this.color;
        return this.Host().GetPageSettingsObject().hro().lir(16);
    }

    public void SetColor(Color value)
    {
        this.isAutoColor = false;
        this.color = value;
    }

    public virtual int Width()
    {
        switch (this.stage)
        {
            case RenderStage.ChartTitle:
            case RenderStage.Legend:
                // For titles and legends with a manual size, the width is cut so the element ends
                // at unit 4000. For example, left 3500 and width 800 gives 500. Left() is used
                // here, so a negative left counts as 0.
                if (!this.sizeIsAuto && this.width + this.Left() > 4000)
                    return 4000 - this.Left();
                break;
        }
        return this.width;
    }

    public virtual void SetWidth(int value)
    {
        this.width = value;
        this.sizeIsAuto = false;
    }

    public virtual int Height()
    {
        switch (this.stage)
        {
            case RenderStage.ChartTitle:
            case RenderStage.Legend:
                // Same rule as Width() on the vertical axis: top 3900 and height 300 gives 100.
                if (!this.sizeIsAuto && this.height + this.Top() > 4000)
                    return 4000 - this.Top();
                break;
        }
        return this.height;
    }

    public virtual void SetHeight(int value)
    {
        this.height = value;
        this.sizeIsAuto = false;
    }

    public virtual int Left()
    {
        switch (this.stage)
        {
            case RenderStage.ChartTitle:
            case RenderStage.Legend:
                // Negative offsets are reported as 0 for titles and legends only. The stored value
                // is kept, and Bounds() still returns it.
                if (this.left < 0)
                    return 0;
                break;
        }
        return this.left;
    }

    public virtual void SetLeft(int value)
    {
        this.left = value;
        this.leftIsAuto = false;
    }

    public virtual int Top()
    {
        switch (this.stage)
        {
            case RenderStage.ChartTitle:
            case RenderStage.Legend:
                if (this.top < 0)
                    return 0;
                break;
        }
        return this.top;
    }

    public virtual void SetTop(int value)
    {
        this.top = value;
        this.topIsAuto = false;
    }

    public virtual Rectangle Bounds()
        => new Rectangle(this.left, this.top, this.width, this.height);

    /// <summary>
    /// Setting the whole rectangle marks left, top and size as manual in one step.
    /// </summary>
    public virtual void SetBounds(Rectangle value)
    {
        this.left = value.X;
        this.top = value.Y;
        this.width = value.Width;
        this.height = value.Height;
        this.leftIsAuto = false;
        this.topIsAuto = false;
        this.sizeIsAuto = false;
    }

    public bool LeftIsManual()
        => this.leftIsAuto;

    public void SetLeftIsManual(bool value)
        => this.leftIsAuto = value;

    public bool TopIsManual()
        => this.topIsAuto;

    public void SetTopIsManual(bool value)
        => this.topIsAuto = value;

    public bool SizeIsAuto()
        => this.sizeIsAuto;

    public void SetSizeIsAuto(bool value)
        => this.sizeIsAuto = value;

    internal Size ComputeSize()
    {
        // Units are converted to host units by multiplying before dividing, so integer truncation
        // happens only once. For example, width 1000 with reference width 800 and scale 4000 gives
        // 200.
        int num1 = this.Width() * this.ReferenceWidth() / this.UnitScale();
        int num2 = this.Height() * this.ReferenceHeight() / this.UnitScale();
        return new Size(num1, num2);
    }

    internal int ComputeWidth()
        => this.Width() * this.ReferenceWidth() / this.UnitScale();

    internal int ComputeHeight()
        => this.Height() * this.ReferenceHeight() / this.UnitScale();

    internal int ScaledLeft()
        => this.Left() * this.ReferenceWidth() / this.UnitScale();

    internal int ScaledTop()
        => this.Top() * this.ReferenceHeight() / this.UnitScale();

    public bool WrapText()
        => this.wrapText;

    public void SetWrapText(bool value)
        => this.wrapText = value;

    internal void Relayout()
    {
        this.Bounds2.X = this.OriginalBounds.X;
        this.Bounds2.Y = this.OriginalBounds.Y;
        this.Bounds2.Width = this.OriginalBounds.Width;
        this.Bounds2.Height = this.OriginalBounds.Height;
        // In the relative case, manual offsets are added to the original position. Otherwise they
        // replace it, except for ChartTitle, whose manual position is ignored here.
        bool relative = this.stage == RenderStage.SecondaryAxisTitle
            || (!this.wrapText && (this.stage == RenderStage.SeriesAxisTitle || this.stage == RenderStage.CategoryAxisTitle));
        if (!this.leftIsAuto)
        {
            if (relative)
            {
                int x = this.Bounds2.X + this.ScaledLeft();
                // A negative result becomes 0. If the right edge then passes the host limit, the
                // box is moved left so it ends at that limit, keeping its width.
                this.Bounds2.X = x >= 0 ? x : 0;
                if (this.Bounds2.Right > this.host.__n5feceb66ffc86f38d952786c())
                    this.Bounds2.X = this.host.__n5feceb66ffc86f38d952786c() - this.Bounds2.Width;
                // A relative horizontal offset switches the size back to auto. After this, Width()
                // and Height() no longer clamp, and the legend resize below is skipped.
                this.sizeIsAuto = true;
            }
            else if (this.stage != RenderStage.ChartTitle)
            {
                int num1 = this.ScaledLeft();
                this.Bounds2.X = num1 >= 0 ? num1 : 0;
                if (this.Bounds2.Right > this.host.__n5feceb66ffc86f38d952786c())
                    this.Bounds2.X = this.host.__n5feceb66ffc86f38d952786c() - this.Bounds2.Width;
            }
        }
        if (!this.topIsAuto)
        {
            if (relative)
            {
                int y = this.Bounds2.Y + this.ScaledTop();
                this.Bounds2.Y = y >= 0 ? y : 0;
                // The vertical clamp works like the horizontal one, but against the host page
                // height.
                if (this.Bounds2.Bottom > this.host.GetPageHeightValue())
                    this.Bounds2.Y = this.host.GetPageHeightValue() - this.Bounds2.Height;
            }
            else if (this.stage != RenderStage.ChartTitle)
            {
                int num3 = this.ScaledTop();
                this.Bounds2.Y = num3 >= 0 ? num3 : 0;
                if (this.Bounds2.Bottom > this.host.GetPageHeightValue())
                    this.Bounds2.Y = this.host.GetPageHeightValue() - this.Bounds2.Height;
            }
        }
        // Only a Legend with a manual size takes its width and height from the stored units. Every
        // other element keeps the size from OriginalBounds.
        if (this.sizeIsAuto || this.stage != RenderStage.Legend)
            return;
        Size size = this.ComputeSize();
        this.Bounds2.Width = size.Width;
        this.Bounds2.Height = size.Height;
    }

    internal void SetMarginWidth(int value)
        => this.marginWidth = value;

    internal void SetMarginHeight(int value)
        => this.marginHeight = value;

    internal void SetUnitScale(int value)
        => this.unitScale = value;

    private int ReferenceWidth()
    {
        // Chart-level stages measure against the host's reference rectangle. Every other stage
        // uses the margin size set through SetMarginWidth.
        switch (this.stage)
        {
            case RenderStage.ChartTitle:
            case RenderStage.CategoryAxisTitle:
            case RenderStage.ValueAxisTitle:
            case RenderStage.Legend:
            case RenderStage.SeriesAxisTitle:
            case RenderStage.DepthAxisTitle:
                return this.host.__n6b51d431df5d7f141cbececc().Width;
            default:
                return this.marginWidth;
        }
    }

    private int ReferenceHeight()
    {
        switch (this.stage)
        {
            // Uses the same stage list as ReferenceWidth, but the height of the reference
            // rectangle or the margin height.
            case RenderStage.ChartTitle:
            case RenderStage.CategoryAxisTitle:
            case RenderStage.ValueAxisTitle:
            case RenderStage.Legend:
            case RenderStage.SeriesAxisTitle:
            case RenderStage.DepthAxisTitle:
                return this.host.__n6b51d431df5d7f141cbececc().Height;
            default:
                return this.marginHeight;
        }
    }

    private int UnitScale()
    {
        // SecondaryAxisTitle uses the fixed 4000 scale but the margin reference size. For stages
        // not listed, unitScale starts at zero, so SetUnitScale must be given a nonzero value
        // before any scaled accessor or Relayout runs.
        switch (this.stage)
        {
            case RenderStage.ChartTitle:
            case RenderStage.CategoryAxisTitle:
            case RenderStage.ValueAxisTitle:
            case RenderStage.Legend:
            case RenderStage.SeriesAxisTitle:
            case RenderStage.DepthAxisTitle:
            case RenderStage.SecondaryAxisTitle:
                return 4000;
            default:
                return this.unitScale;
        }
    }

    internal void Refresh()
    {
        // Bounds are rebuilt first, so the painter and the line format work with the current
        // layout.
        this.Relayout();
        this.painter.atg();
        this.layout.ResolveThemeColor();
    }

    internal Rectangle GetScaledBounds()
    {
        // When auto-fit is off, non-title elements return their stored units unchanged, without a
        // relayout or conversion.
        if (!this.CanAutoFit() && this.stage != RenderStage.ChartTitle)
            return this.Bounds();
        this.Relayout();
        // A copy is taken so that Bounds2 keeps host units while the copy is converted.
        Rectangle forHandler = new Rectangle(this.Bounds2.X, this.Bounds2.Y, this.Bounds2.Width, this.Bounds2.Height);
        SymbolSet symbols = SymbolSet.Horizontal;
        if (this.stage == RenderStage.SeriesAxisTitle)
        {
            // The series orientation comes from the series itself. Otherwise shapeData must be an
            // AnimationSequence2, or the cast throws.
            if (this.shapeData is ChartSeries2 series)
                symbols = series.oez();
            else
                symbols = ((AnimationSequence2) this.shapeData).Container().fie().oez();
        }
        bool vertical = this.stage == RenderStage.SeriesAxisTitle && symbols == SymbolSet.Vertical;
        if (vertical)
            forHandler.X = ShapeLayoutHelper.RoundHalfUp((double) this.UnitScale() * forHandler.Y / this.ReferenceHeight());
        else
            forHandler.X = ShapeLayoutHelper.RoundHalfUp((double) this.UnitScale() * forHandler.X / this.ReferenceWidth());
        if (vertical)
            forHandler.Y = ShapeLayoutHelper.RoundHalfUp((double) this.UnitScale() * forHandler.X / this.ReferenceWidth());
        else
            forHandler.Y = ShapeLayoutHelper.RoundHalfUp((double) this.UnitScale() * forHandler.Y / this.ReferenceHeight());
        // Width and height are always converted along their own axes, whatever the orientation.
        forHandler.Width = ShapeLayoutHelper.RoundHalfUp((double) this.UnitScale() * forHandler.Width / this.ReferenceWidth());
        forHandler.Height = ShapeLayoutHelper.RoundHalfUp((double) this.UnitScale() * forHandler.Height / this.ReferenceHeight());
        return forHandler;
    }

    public bool CanAutoFit()
        => this.canAutoFit;

    public void SetCanAutoFit(bool value)
        => this.canAutoFit = value;

    internal float GetScaleFactor()
        => ShapeLayoutHelper.RoundUp(this.Host().GetRenderer().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(this.GetFont()));

    internal bool IsEmpty() {
        // Relayout runs as a side effect, so Bounds2 is current for the caller afterwards.
        this.Relayout();
        // A zero or negative width or height counts as empty.
        if (this.Bounds2.Width <= 0 || this.Bounds2.Height <= 0)
            return true;
        return false;
    }

    internal void Apply()
    {
        // An empty layout skips drawing. Bounds2 was already refreshed by IsEmpty, so both calls
        // below receive the same rectangle.
        if (this.IsEmpty())
            return;
        this.Painter().__n5feceb66ffc86f38d952786c(this.Bounds2);
        this.Layout().DrawRectangle(this.Bounds2);
    }
}
