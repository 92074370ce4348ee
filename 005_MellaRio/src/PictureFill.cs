/*
 * Holds the settings of a picture fill, compares two fills, and turns the settings into a GDI+
 * TextureBrush for a given bounds. The numeric setters clamp their input into fixed ranges, so
 * stored values stay within those ranges. SameAs and CreateBrush both branch on visible first and
 * then on wrapping. The choice of settings each of them reads depends on those two values.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class PictureFill
{
    private Image picture;
    private int layer;
    private bool visible;
    private double rotation;
    private double skew;
    private double opacity;
    private double brightness;
    private StyleKind2 fillMode;
    private PatternKind pattern;
    private SortOrder wrapping;
    private double offsetX;
    private double offsetY;
    private double shearX;
    private double shearY;
    private double scale;

    public PictureFill()
    {
        // A new fill is not visible, stretches its picture, and has scale 1. Every angle, offset,
        // shear, opacity and brightness value starts at 0.
        layer = 0;
        visible = false;
        fillMode = StyleKind2.Picture;
        pattern = PatternKind.None;
        wrapping = SortOrder.Stretch;
        scale = 1d;
    }

    public Image Picture
    {
        get { return picture; }
        set { picture = value; }
    }

    public int Layer
    {
        get { return layer; }
        set { layer = value; }
    }

    public bool Visible
    {
        get { return visible; }
        set { visible = value; }
    }

    public double Rotation
    {
        get { return rotation; }
        // Out-of-range input is pinned rather than rejected; setting 3000 stores 2112.
        set { rotation = Clamp(value, -2112d, 2112d); }
    }

    public double Skew
    {
        get { return skew; }
        set { skew = Clamp(value, -2112d, 2112d); }
    }

    public double Opacity
    {
        get { return opacity; }
        set { opacity = Clamp(value, 0d, 100d); }
    }

    public double Brightness
    {
        get { return brightness; }
        set { brightness = Clamp(value, 0d, 100d); }
    }

    public StyleKind2 FillMode
    {
        get { return fillMode; }
        set { fillMode = value; }
    }

    public PatternKind Pattern
    {
        get { return pattern; }
        set { pattern = value; }
    }

    public SortOrder Wrapping
    {
        get { return wrapping; }
        set { wrapping = value; }
    }

    public double OffsetX
    {
        get { return offsetX; }
        set { offsetX = Clamp(value, -100d, 100d); }
    }

    public double OffsetY
    {
        get { return offsetY; }
        set { offsetY = Clamp(value, -100d, 100d); }
    }

    public double ShearX
    {
        get { return shearX; }
        set { shearX = Clamp(value, -100d, 100d); }
    }

    public double ShearY
    {
        get { return shearY; }
        set { shearY = Clamp(value, -100d, 100d); }
    }

    public double Scale
    {
        get { return scale; }
        set
        {
            // Negative scales store 0 and anything above 1e9 stores 1e9. CreateBrush later draws a
            // stored 0 at scale 1.
            if (value < 0d)
                scale = 0d;
            else if (value > 1e+09)
                scale = 1e+09;
            else
                scale = value;
        }
    }

    /// <summary>
    /// Both comparisons are false for NaN, so a NaN input is stored unchanged.
    /// </summary>
    private double Clamp(double value, double min, double max)
    {
        if (value < min)
            return min;
        if (value > max)
            return max;
        return value;
    }

    /// <summary>
    /// Pictures are compared only by size, and only when both fills have one. A fill with no
    /// picture matches one with any picture if the other settings agree.
    /// </summary>
    public bool SameAs(PictureFill other)
    {
        if (other == null)
            return false;
        if (picture != null && other.picture != null && picture.Size != other.picture.Size)
            return false;
        if (layer != other.Layer)
            return false;
        if (visible != other.Visible)
            return false;

        // When visible, only the look settings are compared and the result returns here. Wrapping,
        // offsets, shears and scale are then ignored.
        if (visible)
        {
            return rotation == other.Rotation
                && opacity == other.Opacity
                && skew == other.Skew
                && brightness == other.Brightness
                && FillMode == other.FillMode
                && Pattern == other.Pattern;
        }

        if (Wrapping != other.Wrapping)
            return false;
        // Offsets and shears matter only for stretch and scale only for scale wrapping. Any other
        // wrapping counts as equal once the wrapping modes match.
        if (Wrapping == SortOrder.Stretch)
        {
            return OffsetX == other.OffsetX
                && offsetY == other.offsetY
                && ShearX == other.ShearX
                && ShearY == other.ShearY;
        }
        if (Wrapping == SortOrder.Scale)
            return Scale == other.Scale;
        return true;
    }

    internal Brush CreateBrush(Image image, RectangleF bounds)
    {
        // A visible fill tiles the image at its own size, whatever the wrapping.
        if (visible)
            return new TextureBrush(image, WrapMode.Tile);

        // The image is redrawn at the bounds size, truncated to whole pixels, and the brush is
        // moved to the bounds origin. One tile then covers the shape exactly. A width or height
        // below 1 truncates to 0.
        if (wrapping == SortOrder.Stretch)
        {
            Bitmap stretched = new Bitmap((int)bounds.Width, (int)bounds.Height);
            Graphics stretchedGraphics = Graphics.FromImage(stretched);
            RectangleF stretchedTarget = new RectangleF(0f, 0f, stretched.Width, stretched.Height);
            RectangleF stretchedSource = new RectangleF(0f, 0f, image.Width, image.Height);
            stretchedGraphics.DrawImage(image, stretchedTarget, stretchedSource, GraphicsUnit.Pixel);
            stretchedGraphics.Dispose();
            TextureBrush stretchedBrush = new TextureBrush(stretched);
            stretchedBrush.TranslateTransform(bounds.X, bounds.Y);
            stretched.Dispose();
            return stretchedBrush;
        }

        // The image is redrawn at the bounds width, keeping its aspect ratio. A 200 x 100 image in
        // 400-wide bounds becomes a 400 x 200 tile.
        if (wrapping == SortOrder.FitWidth)
        {
            Bitmap fitted = new Bitmap((int)bounds.Width, (int)(image.Height * bounds.Width / image.Width));
            Graphics fittedGraphics = Graphics.FromImage(fitted);
            RectangleF fittedTarget = new RectangleF(0f, 0f, fitted.Width, fitted.Height);
            RectangleF fittedSource = new RectangleF(0f, 0f, image.Width, image.Height);
            fittedGraphics.DrawImage(image, fittedTarget, fittedSource, GraphicsUnit.Pixel);
            fittedGraphics.Dispose();
            // The tiles are shifted up so that a tile edge lands on the bottom of the bounds. For
            // example, with bounds height 250 and tile height 200, the remainder is 50 and the
            // shift is 150. The tiles then start at Y - 150, Y + 50 and Y + 250. With a remainder
            // of 0, the shift is one whole tile, which lines up with the top as well.
            int fittedRemainder = (int)bounds.Height % fitted.Height;
            TextureBrush fittedBrush = new TextureBrush(fitted);
            Matrix fittedTransform = new Matrix();
            fittedTransform.Translate(bounds.X, bounds.Y - (fitted.Height - fittedRemainder));
            fitted.Dispose();
            fittedBrush.Transform = fittedTransform;
            return fittedBrush;
        }

        // Any wrapping other than stretch or fit-to-width lands here. The fitted height is divided
        // by scale, so a scale of 2 halves the tile height; a scale of 0 is drawn at scale 1.
        Bitmap scaled = new Bitmap((int)bounds.Width, (int)(image.Height * bounds.Width / image.Width / (scale > 0d ? scale : 1d)));
        Graphics scaledGraphics = Graphics.FromImage(scaled);
        RectangleF scaledTarget = new RectangleF(0f, 0f, scaled.Width, scaled.Height);
        RectangleF scaledSource = new RectangleF(0f, 0f, image.Width, image.Height);
        scaledGraphics.DrawImage(image, scaledTarget, scaledSource, GraphicsUnit.Pixel);
        scaledGraphics.Dispose();
        // As with fit-to-width, the tiles line up with the bottom of the bounds. At scale 2, the
        // same 200 x 100 image in 400 x 250 bounds gives a tile 100 tall, a remainder of 50, and a
        // shift of 50.
        int scaledRemainder = (int)bounds.Height % scaled.Height;
        TextureBrush scaledBrush = new TextureBrush(scaled);
        Matrix scaledTransform = new Matrix();
        scaledTransform.Translate(bounds.X, bounds.Y - (scaled.Height - scaledRemainder));
        scaled.Dispose();
        scaledBrush.Transform = scaledTransform;
        return scaledBrush;
    }
}
