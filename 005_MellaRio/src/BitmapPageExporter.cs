/*
 * Turns text drawn through the exporter's graphics overrides into drawing elements, then renders
 * the collected page to an EMF or raster image written to the output stream. Each text call is
 * optionally shifted by its alignment, gets a point-size font and a colour, and is added to the
 * container `ifc`. `GetTransformStack` puts a 0.75 uniform scale on the group `ifb`. `ExportPage`
 * then wraps `ifb` in a `PageCanvas` and picks the metafile or bitmap renderer by `ifl`. Image,
 * clip and region overrides do nothing, return null or throw.
 */
using MellaRio.Core;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

internal class BitmapPageExporter : ExporterBase
{
    /// <summary>
    /// All arguments go straight to the base constructor, and this type declares no state of its
    /// own.
    /// </summary>
    public BitmapPageExporter(int width, int height, ImageFormat format, ConverterSetting setting, Stream output, DiagramBase diagram)
        : base(width, height, format, setting, output, diagram)
    {
    }

    /// <summary>
    /// Callers of this overload always get null, so no bitmap comes from this exporter.
    /// </summary>
    public override Bitmap __n5feceb66ffc86f38d952786c()
    {
        return null;
    }

    /// <summary>
    /// Image draws are dropped and leave nothing on the exported page.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(Image image, Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit srcUnit)
    {
    }

    /// <summary>
    /// Filling a region is rejected outright for every brush and region.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(Brush brush, Region region)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Clip changes are ignored, so later text is never clipped.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(Region region, CombineMode mode)
    {
    }

    /// <summary>
    /// A null brush or font throws. With a null format, or with Near line alignment, the point
    /// reaches `DrawTextElement` unchanged.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(string text, Font font, Brush brush, float x, float y, float width, float height, StringFormat format)
    {
        if (brush == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\uffff\uffff\uffff\uffff", 6));
        }
        if (font == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("\uffff\uffff\uffff\uffff", 6));
        }
        // Horizontal alignment is only examined inside this block, so a format with Near line
        // alignment and Center alignment gets no horizontal shift.
        if (format != null && format.LineAlignment != StringAlignment.Near)
        {
            SizeF sizeF = this.ifv(text, font, new SizeF(width, height));
            float layoutWidth = width;
            float layoutHeight = height;
            // With an infinite width both extents become zero, so every offset below is zero or
            // negative and is dropped. For example, a measured height of 12 gives offsetY = -6,
            // which is not applied.
            if (float.IsPositiveInfinity(width))
            {
                layoutWidth = layoutHeight = 0f;
            }
            if ((format.FormatFlags & StringFormatFlags.DirectionVertical) != 0)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("\uffff\uffff\uffff\uffff", 6));
            }
            float offsetX = 0f;
            float offsetY = 0f;
            // Example: with layoutHeight 40 and measured height 10, Center gives offsetY 15 and
            // Far gives offsetY 30.
            if (format.LineAlignment == StringAlignment.Center)
            {
                offsetY = (layoutHeight - sizeF.Height) / 2f;
            }
            else if (format.LineAlignment == StringAlignment.Far)
            {
                offsetY = layoutHeight - sizeF.Height;
            }
            if (format.Alignment == StringAlignment.Center)
            {
                offsetX = (layoutWidth - sizeF.Width) / 2f;
            }
            else if (format.LineAlignment == StringAlignment.Far)
            {
                offsetX = layoutWidth - sizeF.Width;
            }
            // Only positive offsets are applied, so text larger than its box never moves left or
            // up of the given origin.
            if (offsetX > 0f)
            {
                x += offsetX;
            }
            if (offsetY > 0f)
            {
                y += offsetY;
            }
        }
        this.DrawTextElement(text, font, brush, x, y);
    }

    /// <summary>
    /// Point sizes are used as they are, while Pixel and Display sizes go through
    /// `UnitConverter.auvh`. Any other unit throws, and the result is scaled by `iex`.
    /// </summary>
    private float GetFontSizeInPoints(Font font)
    {
        float num;
        if (font.Unit == GraphicsUnit.Point)
        {
            num = font.Size;
        }
        else if (font.Unit == GraphicsUnit.Pixel || font.Unit == GraphicsUnit.Display)
        {
            num = (float)UnitConverter.auvh((double)font.Size, (double)__n7902699be42c8a8e46fbbb45());
        }
        else
        {
            throw new NotSupportedException();
        }
        return num * iex;
    }

    /// <summary>
    /// Images drawn into a rectangle are ignored as well.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(float x, float y, float width, float height, Image image)
    {
    }

    /// <summary>
    /// The setters run before the position because its y adds a value read back from the element
    /// after the font is set. Non-solid brushes such as gradients or textures fall back to black.
    /// The finished element is appended to `ifc`.
    /// </summary>
    private void DrawTextElement(string text, Font font, Brush brush, float x, float y)
    {
        DrawingElement element = new DrawingElement();
        element.__nd6d824abba4afde81129c71d(ExporterBase.ifv(iey.keu().Clone()));
        element.__nd6d824abba4afde81129c71d(text);
        element.__nd6d824abba4afde81129c71d(((FontCatalog)ServiceHost.__n6b86b273ff34fce19d6b804e()).__n5feceb66ffc86f38d952786c(font.Name, this.GetFontSizeInPoints(font), font.Style));
        if (brush is SolidBrush)
        {
            element.__nd6d824abba4afde81129c71d(ColorConverter.__ne7f6c011776e8db7cd330b54(((SolidBrush)brush).Color));
        }
        else
        {
            element.__nd6d824abba4afde81129c71d(ColorConverter.__ne7f6c011776e8db7cd330b54(Color.Black));
        }
        element.__nd6d824abba4afde81129c71d(new PointF(this.ifv(x), this.ifv(y + element.__n9f1f9dce319c4700ef28ec8c().__n6f4b6612125fb3a0daecd279())));
        ((IDrawableContainer)this.ifc).__n29db0c6782dbd5000559ef4d((ChildLayoutItem)element);
    }

    /// <summary>
    /// Returns the value unchanged and never reads dpi.
    /// </summary>
    internal override float __n5feceb66ffc86f38d952786c(float value, float dpi)
    {
        return value;
    }

    /// <summary>
    /// Forwards to `ifv` with the value from `__n7902699be42c8a8e46fbbb45`.
    /// </summary>
    internal override float __n5feceb66ffc86f38d952786c(float value)
    {
        return this.ifv(value, this.__n7902699be42c8a8e46fbbb45());
    }

    /// <summary>
    /// First calls `ifo` when it is present. It then either installs a new 0.75 scale matrix on
    /// `ifb` or passes 0.75, 0.75 to the existing matrix, and returns `ifb`.
    /// </summary>
    public override DrawingGroup GetTransformStack()
    {
        if (this.ifo != null)
        {
            this.ifo.__n3d914f9348c9cc0ff8a79716();
        }
        if (AffineMatrix.__n19581e27de7ced00ff1ce50b(this.ifb.__nd6d824abba4afde81129c71d(), (AffineMatrix)null))
        {
            this.ifb.__nd6d824abba4afde81129c71d(new AffineMatrix(0.75f, 0f, 0f, 0.75f, 0f, 0f));
        }
        else
        {
            this.ifb.__nd6d824abba4afde81129c71d().__n19581e27de7ced00ff1ce50b(0.75f, 0.75f);
        }
        return this.ifb;
    }

    /// <summary>
    /// The page size comes from `ifj` and `ifk`, each converted with a different value, and both
    /// render paths use Pixel as the page unit.
    /// </summary>
    public override void ExportPage()
    {
        float num = (float)UnitConverter.auvh((double)this.ifj, (double)this.__n7902699be42c8a8e46fbbb45());
        float num2 = (float)UnitConverter.auvh((double)this.ifk, (double)this.__n2c624232cdd221771294dfbb());
        PageCanvas canvas = new PageCanvas(new SizeF(num, num2), 0);
        ((IDrawableContainer)canvas).__n29db0c6782dbd5000559ef4d((ChildLayoutItem)this.ifb);
        GraphicsUnit pixel = GraphicsUnit.Pixel;
        // `ImageFormat.Equals` compares format GUIDs, so every format other than EMF takes the
        // bitmap path and is saved in that format.
        if (this.ifl.Equals(ImageFormat.Emf))
        {
            this.RenderToMetafile(canvas, pixel);
        }
        else
        {
            this.RenderToBitmap(canvas, pixel);
        }
    }

    /// <summary>
    /// Draws the canvas on an `ifj` by `ifk` bitmap and saves it to `ifn` inside the try block,
    /// before cleanup. The Graphics is disposed before the bitmap it draws on.
    /// </summary>
    private void RenderToBitmap(PageCanvas canvas, GraphicsUnit unit)
    {
        System.Drawing.Bitmap _bitmap = null;
        System.Drawing.Graphics _graphics = null;
        try
        {
            _bitmap = new System.Drawing.Bitmap(ifj, ifk);
            _graphics = System.Drawing.Graphics.FromImage(_bitmap);
            _graphics.PageUnit = unit;
            GraphicsRenderer renderer = new GraphicsRenderer();
            renderer.__n9400f1b21cb527d7fa3d3eab((ChildLayoutItem)canvas, _graphics);
            _bitmap.Save(this.ifn, this.ifl);
        }
        finally
        {
            if (_graphics != null)
            {
                _graphics.Dispose();
            }

            if (_bitmap != null)
            {
                _bitmap.Dispose();
            }
        }
    }

    /// <summary>
    /// A 1×1 bitmap at resolution `ifp` provides only the reference device context that the
    /// metafile is recorded against. Drawing goes through a Graphics made from the metafile, which
    /// writes into `ifn`.
    /// </summary>
    private void RenderToMetafile(PageCanvas canvas, GraphicsUnit unit)
    {
        Bitmap bitmap = null;
        Graphics graphics = null;
        IntPtr intPtr = IntPtr.Zero;
        Metafile metafile = null;
        Graphics graphics2 = null;
        try
        {
            bitmap = new Bitmap(1, 1);
            bitmap.SetResolution((float)this.ifp, (float)this.ifp);
            graphics = Graphics.FromImage(bitmap);
            // The HDC stays acquired until the finally block, where it must be released through
            // the same Graphics before that Graphics is disposed.
            intPtr = graphics.GetHdc();
            metafile = new Metafile(this.ifn, intPtr, new RectangleF(0f, 0f, (float)this.ifj, (float)this.ifk), MetafileFrameUnit.Pixel, EmfOptions.augc);
            graphics2 = Graphics.FromImage(metafile);
            graphics2.PageUnit = unit;

            GraphicsRenderer renderer = new GraphicsRenderer();
            renderer.__n9400f1b21cb527d7fa3d3eab((ChildLayoutItem)canvas, graphics2);
        }
        finally
        {
            if (metafile != null)
            {
                metafile.Dispose();
            }
            if (graphics2 != null)
            {
                graphics2.Dispose();
            }
            // The HDC is non-zero only when `GetHdc` succeeded, so `graphics` is non-null here.
            if (intPtr != IntPtr.Zero)
            {
                graphics.ReleaseHdc(intPtr);
            }
            if (graphics != null)
            {
                graphics.Dispose();
            }
            if (bitmap != null)
            {
                bitmap.Dispose();
            }
        }
    }
}
