/*
 * Keeps a shape's fill settings and turns them into System.Drawing brushes, choosing how by the
 * fill kind stored on the owner. SetPattern records a hatch style and colors and switches the
 * owner to pattern mode. CreateBrush then hands the work to the stored hatch in pattern mode, to
 * the gradient builder in gradient mode, or to the page effect in solid mode. ReleaseBrush
 * disposes brushes made in those three modes. EqualsTo compares two providers first by mode, then
 * by that mode's data.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Represents hatch fill format of shape.
/// </summary>
internal class HatchBrushProvider : IPatternBrush
{
    #region Private files
    private BrushOwner owner;
    private HatchBrush hatchBrush;
    private PageEffect pathBrushes;
    private GradientBrushBuilder outliner;
    #endregion

    #region Constructor
    /// <summary>
    /// Hatch Fill Format
    /// </summary>
    public HatchBrushProvider(BrushOwner owner)
    {
        this.owner = owner;
        outliner = new GradientBrushBuilder();
        pathBrushes = new PageEffect();
    }


    #endregion

    #region Properties

    internal HatchBrush HatchBrush
    {
        get
        {
            return hatchBrush;
        }
    }

    internal GradientBrushBuilder Outliner
    {
        get
        {
            return outliner;
        }
    }

    internal PageEffect PathBrushes
    {
        get
        {
            return pathBrushes;
        }
    }

    public BrushFactoryBase Foreground
    {
        get
        {
            return outliner;
        }
    }

    public IPictureFormat Background
    {
        get
        {
            return pathBrushes;
        }
    }

    internal FrameKind Mode
    {
        // Read from the owner on every call rather than cached, so SetPattern's write and any
        // change the owner makes show up here at once.
        get { return owner.FillFormatType; }
    }

    #endregion

    #region Methods

    public void SetPattern(Color foreColor, Color backColor, HatchStyle hatchStyle)
    {
        owner.FillFormatType = FrameKind.Pattern;
        // Pattern-mode CreateBrush and EqualsTo read this stored brush, so SetPattern has to run
        // before they are used in that mode.
        hatchBrush = new HatchBrush(hatchStyle, foreColor, backColor);
    }

    /// <summary>
    /// Create Brush
    /// </summary>
    internal Brush CreateBrush(Rectangle rect)
    {
        // The rectangle overloads wrap the rectangle in a path, turn rotation off, and pass a
        // factor of 1 so the colors stay unchanged.
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(rect);
        return CreateBrush(path, false, 1);
    }

    /// <summary>
    /// Create Brush
    /// </summary>
    internal Brush CreateBrush(RectangleF rect)
    {

        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(rect);
        return CreateBrush(path, false, 1);
    }

    public Brush CreateBrush(GraphicsPath path, bool rotateWithShape, float transparent)
    {
        switch (Mode)
        {
            case FrameKind.Pattern:
                // The factor scales R, G and B but leaves alpha alone, which darkens the colors
                // rather than fading them; for example, R 201 with factor 0.5 gives 100.5, and the
                // cast truncates it to 100.
                Color foregroundColor = Color.FromArgb(hatchBrush.ForegroundColor.A,
                                (int)(hatchBrush.ForegroundColor.R * transparent), (int)(hatchBrush.ForegroundColor.G * transparent), (int)(hatchBrush.ForegroundColor.B * transparent));
                Color backgroundColor = Color.FromArgb(hatchBrush.BackgroundColor.A,
                                (int)(hatchBrush.BackgroundColor.R * transparent), (int)(hatchBrush.BackgroundColor.G * transparent), (int)(hatchBrush.BackgroundColor.B * transparent));
                return new HatchBrush(hatchBrush.HatchStyle, foregroundColor, backgroundColor);
            case FrameKind.Gradient:
                return Outliner.CreateBrush(path, (Pen)null, rotateWithShape, transparent);
            case FrameKind.Solid:
                return pathBrushes.CreateBrush(path, transparent);
            default:
                // ReleaseBrush's default branch does not dispose the white brush made here.
                return new SolidBrush(Color.White);
        }
    }

    public void ReleaseBrush(Brush brush)
    {
        switch (Mode)
        {
            case FrameKind.Gradient:
            case FrameKind.Pattern:
            case FrameKind.Solid:
                {
                    brush.Dispose();
                    break;
                }
            default:
                {
                    break;
                }
        }
    }

    public bool EqualsTo(HatchBrushProvider fill)
    {
        // A null argument or a different mode gives false before any per-mode data is compared.
        if (fill == null || Mode != fill.Mode)
        {
            return false;
        }

        switch (Mode)
        {
            case FrameKind.Gradient:
                return Outliner.EqualsTo(fill.Outliner);
            case FrameKind.Pattern:
                // Compares the hatch style and each channel of both colors exactly.
                return HatchBrush.HatchStyle == fill.HatchBrush.HatchStyle
                    && HatchBrush.BackgroundColor.A == fill.HatchBrush.BackgroundColor.A
                    && HatchBrush.BackgroundColor.R == fill.HatchBrush.BackgroundColor.R
                    && HatchBrush.BackgroundColor.G == fill.HatchBrush.BackgroundColor.G
                    && HatchBrush.BackgroundColor.B == fill.HatchBrush.BackgroundColor.B
                    && HatchBrush.ForegroundColor.A == fill.HatchBrush.ForegroundColor.A
                    && HatchBrush.ForegroundColor.R == fill.HatchBrush.ForegroundColor.R
                    && HatchBrush.ForegroundColor.G == fill.HatchBrush.ForegroundColor.G
                    && HatchBrush.ForegroundColor.B == fill.HatchBrush.ForegroundColor.B;
            case FrameKind.Solid:
                return PathBrushes.EqualsTo(fill.PathBrushes);
            default:
                // A mode outside these three never counts as equal, even when both sides share it.
                return false;
        }
    }
    #endregion
}
