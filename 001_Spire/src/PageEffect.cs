/*
 * Holds the picture-fill settings of a page and turns them into a GDI+ brush for a shape outline.
 * Setters clamp each numeric value into a fixed range, and SameAs compares only the settings that
 * matter to the current mode: the tile flag first, then the fill style. CreateBrush picks a
 * rendering by the same order, builds a TextureBrush from the picture, and moves its origin to the
 * top-left of the path bounds. The picture must be set before CreateBrush, which reads its size in
 * every branch.
 */
using System;
using System.Linq;
using MyDrawing = System.Drawing;

internal class PageEffect : IPictureFormat
{

    private MyDrawing.Image picture;

    private int index = 0;

    private bool tile = false;

    private double shift;

    private double offset;

    private double transparency;

    private double brightness;

    private FillFormat3 alignment = FillFormat3.Pixel;

    private ImageKind kind = ImageKind.None;

    private FillStyle5 fill = FillStyle5.Stretch;

    private double tint;

    private double hue;

    private double saturation;

    private double contrast;

    /// <summary>
    /// Starts at 1, so the last CreateBrush branch keeps the picture's aspect ratio until Zoom
    /// changes it.
    /// </summary>
    private double scale = 1d;

    public PageEffect()
    {
    }

    public MyDrawing.Image Picture()
    {
        return this.picture;
    }

    public void Picture(MyDrawing.Image value)
    {
        this.picture = value;
    }

    public int Index()
    {
        return this.index;
    }

    public void Index(int value)
    {
        this.index = value;
    }

    public bool Tile()
    {
        return this.tile;
    }

    public void Tile(bool value)
    {
        this.tile = value;
    }

    public double Shift()
    {
        return this.shift;
    }

    public void OffsetX(double value)
    {
        this.shift = this.Clamp(value, (double)-2112f, (double)2112f);
    }

    public double OffsetX()
    {
        return this.offset;
    }

    public void OffsetY(double value)
    {
        this.offset = this.Clamp(value, (double)-2112f, (double)2112f);
    }

    public double Transparency()
    {
        return this.transparency;
    }

    /// <summary>
    /// Values outside 0..100 are pinned to the nearer end, so 130 is stored as 100 and -5 as 0.
    /// </summary>
    public void Transparency(double value)
    {
        this.transparency = this.Clamp(value, (double)0f, (double)100f);
    }

    public double Brightness()
    {
        return this.brightness;
    }

    public void Brightness(double value)
    {
        this.brightness = this.Clamp(value, (double)0f, (double)100f);
    }

    public FillFormat3 Alignment()
    {
        return this.alignment;
    }

    public void Alignment(FillFormat3 value)
    {
        this.alignment = value;
    }

    public ImageKind Kind()
    {
        return this.kind;
    }

    public void Kind(ImageKind value)
    {
        this.kind = value;
    }

    public FillStyle5 Fill()
    {
        return this.fill;
    }

    public void Fill(FillStyle5 value)
    {
        this.fill = value;
    }

    public double Tint()
    {
        return this.tint;
    }

    public void Contrast(double value)
    {
        this.tint = this.Clamp(value, (double)-100f, (double)100f);
    }

    public double Hue()
    {
        return this.hue;
    }

    public void Hue(double value)
    {
        this.hue = this.Clamp(value, (double)-100f, (double)100f);
    }

    public double Saturation()
    {
        return this.saturation;
    }

    public void Saturation(double value)
    {
        this.saturation = this.Clamp(value, (double)-100f, (double)100f);
    }

    public double Contrast()
    {
        return this.contrast;
    }

    public void Tint(double value)
    {
        this.contrast = this.Clamp(value, (double)-100f, (double)100f);
    }

    /// <summary>
    /// Returns max when value is above it and min when below it; a NaN fails both tests and is
    /// returned unchanged.
    /// </summary>
    private double Clamp(double value, double min, double max)
    {
        if (value > max)
        {
            return max;
        }
        if (value < min)
        {
            return min;
        }
        return value;
    }

    public double Scale()
    {
        return this.scale;
    }

    /// <summary>
    /// Negative inputs become 0 and anything above one billion becomes one billion; for example -3
    /// is stored as 0.
    /// </summary>
    public void Zoom(double value)
    {
        if (value < (double)0)
        {
            this.scale = (double)0f;
            return;
        }
        if (value > 1000000000d)
        {
            this.scale = 1000000000d;
            return;
        }
        this.scale = value;
    }

    /// <summary>
    /// Returns true only if the settings that apply to this object's mode are equal.
    /// </summary>
    public bool SameAs(PageEffect other)
    {
        if (other == null)
        {
            return false;
        }
        // The pictures are compared by pixel size only, and only when both are set; if either is
        // null, the pictures are not compared.
        if (this.picture != null && other.picture != null && this.picture.Size != other.picture.Size)
        {
            return false;
        }
        if (this.index != other.Index())
        {
            return false;
        }
        if (this.tile != other.Tile())
        {
            return false;
        }
        // In tile mode only these six values decide the result, so differing fill styles or colour
        // settings are ignored.
        if (this.tile)
        {
            return this.shift == other.Shift()
                && this.transparency == other.Transparency()
                && this.offset == other.OffsetX()
                && this.brightness == other.Brightness()
                && this.Alignment() == other.Alignment()
                && this.Kind() == other.Kind();
        }
        if (this.Fill() != other.Fill())
        {
            return false;
        }
        // Stretch compares the colour values; Scaled compares only Scale, and any other style
        // counts as equal once Index, Tile and Fill match.
        if (this.Fill() == FillStyle5.Stretch)
        {
            return this.Tint() == other.Tint()
                && this.hue == other.hue
                && this.Saturation() == other.Saturation()
                && this.Contrast() == other.Contrast();
        }
        if (this.Fill() != FillStyle5.Scaled)
        {
            return true;
        }
        return this.Scale() == other.Scale();
    }

    /// <summary>
    /// The tile flag takes priority over the fill style; with the flag off, Stretch and Tile have
    /// their own branches and every other style ends in the final scaled branch.
    /// </summary>
    internal MyDrawing.Brush CreateBrush(MyDrawing.Drawing2D.GraphicsPath path, float factor)
    {
        // The picture is used at its own size with wrap mode Tile, so copies repeat from the
        // corner of the bounds.
        if (this.tile)
        {
            MyDrawing.RectangleF rectangleF5 = GeometryConverter.GetPathBounds(path);
            MyDrawing.TextureBrush textureBrush2 = new MyDrawing.TextureBrush(this.picture, MyDrawing.Drawing2D.WrapMode.Tile);
            MyDrawing.Drawing2D.Matrix matrix2 = new MyDrawing.Drawing2D.Matrix();
            matrix2.Translate(rectangleF5.X, rectangleF5.Y);
            textureBrush2.Transform = matrix2;
            return textureBrush2;
        }
        // The picture is drawn once into a bitmap the size of the bounds, truncated to whole
        // pixels, so 200.7 by 100.2 gives 200 by 100 and one copy covers the box.
        if (this.fill == FillStyle5.Stretch)
        {
            MyDrawing.RectangleF rectangleF = GeometryConverter.GetPathBounds(path);
            MyDrawing.Bitmap bitmap = new MyDrawing.Bitmap((int)rectangleF.Width, (int)rectangleF.Height);
            MyDrawing.Graphics graphic = MyDrawing.Graphics.FromImage(bitmap);
            MyDrawing.RectangleF rectangle = new MyDrawing.RectangleF((float)0f, (float)0f, (float)((float)bitmap.Width), (float)((float)bitmap.Height));
            MyDrawing.RectangleF rectangleF1 = new MyDrawing.RectangleF((float)0f, (float)0f, (float)((float)this.picture.Width), (float)((float)this.picture.Height));
            graphic.DrawImage(this.picture, rectangle, rectangleF1, MyDrawing.GraphicsUnit.Pixel);
            MyDrawing.TextureBrush textureBrush = new MyDrawing.TextureBrush(bitmap);
            MyDrawing.Drawing2D.Matrix matrix = new MyDrawing.Drawing2D.Matrix();
            matrix.Translate(rectangleF.X, rectangleF.Y);
            textureBrush.Transform = matrix;
            return textureBrush;
        }
        // Each tile is the full width of the bounds, and its height keeps the picture's aspect
        // ratio: a 400x300 picture in bounds 200 wide gives a 200x150 tile.
        if (this.fill == FillStyle5.Tile)
        {
            MyDrawing.RectangleF rectangleF2 = GeometryConverter.GetPathBounds(path);
            MyDrawing.Bitmap bitmap1 = new MyDrawing.Bitmap((int)rectangleF2.Width, (int)((float)this.picture.Height * rectangleF2.Width / (float)this.picture.Width));
            MyDrawing.Graphics graphic1 = MyDrawing.Graphics.FromImage(bitmap1);
            MyDrawing.RectangleF rectangle1 = new MyDrawing.RectangleF((float)0f, (float)0f, (float)((float)bitmap1.Width), (float)((float)bitmap1.Height));
            MyDrawing.RectangleF rectangleF3 = new MyDrawing.RectangleF((float)0f, (float)0f, (float)((float)this.picture.Width), (float)((float)this.picture.Height));
            graphic1.DrawImage(this.picture, rectangle1, rectangleF3, MyDrawing.GraphicsUnit.Pixel);
            // This is the leftover height once whole tiles fit in the bounds, for example 400 %
            // 150 = 100.
            int height = ((int)rectangleF2.Height) % bitmap1.Height;
            MyDrawing.TextureBrush textureBrush1 = new MyDrawing.TextureBrush(bitmap1);
            MyDrawing.Drawing2D.Matrix matrix1 = new MyDrawing.Drawing2D.Matrix();
            // Shifting up by tile height minus remainder (150 - 100 = 50) starts the tiles at
            // Y-50, so they end flush with the bottom edge at Y+400 and the cut tile sits at the
            // top.
            matrix1.Translate(rectangleF2.X, rectangleF2.Y - ((float)(bitmap1.Height - height)));
            textureBrush1.Transform = matrix1;
            return textureBrush1;
        }
        MyDrawing.RectangleF rectangleF6 = GeometryConverter.GetPathBounds(path);
        // The same as the Tile branch, but the tile height is divided by scale: with scale 2, the
        // 400x300 picture in width 200 gives tiles 75 high.
        MyDrawing.Bitmap bitmap2 = new MyDrawing.Bitmap((int)rectangleF6.Width, (int)((float)this.picture.Height * rectangleF6.Width / ((float)this.picture.Width) / this.scale));
        MyDrawing.Graphics graphic2 = MyDrawing.Graphics.FromImage(bitmap2);
        MyDrawing.RectangleF rectangle2 = new MyDrawing.RectangleF((float)0f, (float)0f, (float)((float)bitmap2.Width), (float)((float)bitmap2.Height));
        MyDrawing.RectangleF rectangleF7 = new MyDrawing.RectangleF((float)0f, (float)0f, (float)((float)this.picture.Width), (float)((float)this.picture.Height));
        graphic2.DrawImage(this.picture, rectangle2, rectangleF7, MyDrawing.GraphicsUnit.Pixel);
        // With bounds 400 high, the remainder is 400 % 75 = 25, so the tiles are moved up by 50
        // and six of them end at the bottom edge.
        int height1 = ((int)rectangleF6.Height) % bitmap2.Height;
        MyDrawing.TextureBrush textureBrush3 = new MyDrawing.TextureBrush(bitmap2);
        MyDrawing.Drawing2D.Matrix matrix3 = new MyDrawing.Drawing2D.Matrix();
        matrix3.Translate(rectangleF6.X, rectangleF6.Y - ((float)(bitmap2.Height - height1)));
        textureBrush3.Transform = matrix3;
        return textureBrush3;
    }
}
