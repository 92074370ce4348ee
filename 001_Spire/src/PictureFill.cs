/*
 * Holds the settings of a picture fill: the picture, source and tile rectangles, offsets, scales,
 * flip, alignment and dpi. These are filled from a PictureFillFormat by CopyFrom, which takes
 * every value, or by ApplyFrom, which skips values the source leaves unset. The getters then
 * expose them, with the crop edges turned into percentages. Until one of these methods runs with a
 * non-null format, Picture stays null and GetSourceBounds cannot be used.
 */
using Spire.Presentation;
using Spire.Presentation.Drawing;

internal class PictureFill : CellFillFormat
{
    // Fields
    private PictureData picData;
    private RelativeRectangle relSourceRectangle = new RelativeRectangle();
    private PictureFillType fillType;
    private RelativeRectangle relTileRectangle = new RelativeRectangle();
    private double horiOffset;
    private double verticalOffset;
    /// <summary>
    /// Scales start at 1; ApplyFrom keeps these unless the source supplies a non-NaN scale.
    /// </summary>
    private float scalex = 1f;
    private float scaley = 1f;
    private TileFlipMode flipMode;
    private RectangleAlignment alignment;
    private int dpi;

    // Methods
    internal PictureFill()
    {
    }

    internal PictureFill(PictureFillFormat pictureFillFormat, ActiveSlide ownerSlide, ColorFormat.ColorTransform colorPlace) : this()
    {
        this.CopyFrom(pictureFillFormat, ownerSlide, colorPlace);
    }

    internal void CopyFrom(PictureFillFormat pictureFillFormat, ActiveSlide ownerSlide, ColorFormat.ColorTransform colorPlace)
    {
        // A null format leaves every field as it was.
        if (pictureFillFormat != null)
        {
            this.picData = new PictureData(pictureFillFormat.Picture, ownerSlide, colorPlace);
            this.relSourceRectangle.Persist(pictureFillFormat.rel);
            this.fillType = pictureFillFormat.FillType;
            this.relTileRectangle.Persist(pictureFillFormat.relTileRectangle_);
            this.horiOffset = pictureFillFormat.HorizontalOffset;
            this.verticalOffset = pictureFillFormat.VerticalOffset;
            this.scalex = pictureFillFormat.ScaleX;
            this.scaley = pictureFillFormat.ScaleY;
            this.flipMode = pictureFillFormat.Flip;
            this.alignment = pictureFillFormat.Alignment;
            this.dpi = pictureFillFormat.Dpi;
        }
    }

    internal void ApplyFrom(PictureFillFormat pictureFillFormat, ActiveSlide ownerSlide, ColorFormat.ColorTransform colorPlace)
    {
        if (pictureFillFormat == null)
        {
            return;
        }
        // Picture, both rectangles, fill type and dpi are always taken from the source. The fields
        // below only change when the source value is set.
        this.picData = new PictureData(pictureFillFormat.Picture, ownerSlide, colorPlace);
        this.relSourceRectangle.Persist(pictureFillFormat.rel);
        this.fillType = pictureFillFormat.FillType;
        this.relTileRectangle.Persist(pictureFillFormat.relTileRectangle_);
        // NaN marks an unset offset or scale, UnDefined an unset flip and None an unset alignment.
        // In each of those cases the previous value survives.
        if (!double.IsNaN(pictureFillFormat.HorizontalOffset))
        {
            this.horiOffset = pictureFillFormat.HorizontalOffset;
        }
        if (!double.IsNaN(pictureFillFormat.VerticalOffset))
        {
            this.verticalOffset = pictureFillFormat.VerticalOffset;
        }
        if (!float.IsNaN(pictureFillFormat.ScaleX))
        {
            this.scalex = pictureFillFormat.ScaleX;
        }
        if (!float.IsNaN(pictureFillFormat.ScaleY))
        {
            this.scaley = pictureFillFormat.ScaleY;
        }
        if (pictureFillFormat.Flip != TileFlipMode.UnDefined)
        {
            this.flipMode = pictureFillFormat.Flip;
        }
        if (pictureFillFormat.Alignment != RectangleAlignment.None)
        {
            this.alignment = pictureFillFormat.Alignment;
        }
        this.dpi = pictureFillFormat.Dpi;
    }

    public int Dpi
    {
        get { return this.dpi; }
    }

    public PictureFillType FillType
    {
        get { return this.fillType; }
    }

    public PictureData Picture
    {
        get { return this.picData; }
    }

    internal RelativeRectangle TileRect
    {
        get { return this.relTileRectangle; }
    }

    internal double HorizontalOffset
    {
        get { return this.horiOffset; }
    }

    internal double VerticalOffset
    {
        get { return this.verticalOffset; }
    }

    internal float ScaleX
    {
        get { return this.scalex; }
    }

    internal float ScaleY
    {
        get { return this.scaley; }
    }

    internal TileFlipMode Flip
    {
        get { return this.flipMode; }
    }

    internal RectangleAlignment Alignment
    {
        get { return this.alignment; }
    }

    public float LeftOffset
    {
        // Crop edges are stored as fractions and reported as percentages. Example: Left 0.1 gives
        // 10.
        get { return (this.relSourceRectangle.Left * 100f); }
    }

    public float TopOffset
    {
        get { return (this.relSourceRectangle.Top * 100f); }
    }

    public float RightOffset
    {
        // Right and bottom are measured from the far edge. Example: Right 0.9 gives (1 - 0.9) *
        // 100 = 10.
        get { return ((1f - this.relSourceRectangle.Right) * 100f); }
    }

    public float BottomOffset
    {
        get { return ((1f - this.relSourceRectangle.Bottom) * 100f); }
    }

    internal System.Drawing.RectangleF GetSourceBounds()
    {
        // The rectangle given to Transform spans the full embedded image in its own width and
        // height units. Picture must be non-null.
        return this.relSourceRectangle.Transform(new System.Drawing.RectangleF(0f, 0f, (float)this.picData.SourceEmbedImage.Width, (float)this.picData.SourceEmbedImage.Height));
    }
}
