/*
 * Turns recorded drawing calls into page content elements and writes the finished page to the
 * stream `jxn`, either as an EMF metafile or as a raster image in the format `jxl`. Text drawing
 * is the main supported path: it checks its arguments, moves the origin for the requested
 * alignment, then `AddTextElement` builds an element with font, colour and position and adds it to
 * `jxc`. `GetDrawingState` gives `jxb` a transform carrying a 0.75 factor. `BuildPage` then wraps
 * `jxb` in a `PageElement` and renders it with `GraphicsRenderer` onto a bitmap or a metafile.
 * Several of the other drawing overrides have empty bodies, and region filling throws.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal class EmfRasterRenderer : ImageConverterBase
{
    // Methods
    public EmfRasterRenderer(int width, int height, ImageFormat format, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting, Stream stream, ExportContext context) : base(width, height, format, setting, stream, context)
    {
    }

    public override Bitmap __n5feceb66ffc86f38d952786c()
    {
        return null;
    }

    public override void __n5feceb66ffc86f38d952786c(Image image, Rectangle destination, int sourceX, int sourceY, int sourceWidth, int sourceHeight, GraphicsUnit unit)
    {
    }

    /// <summary>
    /// Filling a region with a brush is not supported here, and every call throws
    /// `NotSupportedException`.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(Brush brush, Region region)
    {
        throw new NotSupportedException();
    }

    protected override void __n5feceb66ffc86f38d952786c(Region region, CombineMode mode)
    {
    }

    /// <summary>
    /// Rejects a null brush or font. When a format with a non-Near line alignment is given, the
    /// text is measured through `jxv` and x/y are shifted to place it inside the width/height box.
    /// Horizontal alignment is only applied inside that branch, so with Near line alignment the
    /// given x/y are used as they are.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(string text, Font font, Brush brush, float x, float y, float width, float height, StringFormat format)
    {
        if (brush == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
        }
        if (font == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
        }
        if (format != null && format.LineAlignment != StringAlignment.Near)
        {
            SizeF textSize = this.jxv(text, font, new SizeF(width, height));
            float areaWidth = width;
            float areaHeight = height;
            // An infinite width means an unbounded area, which is treated as 0×0. Centre and Far
            // offsets then come out zero or negative and are dropped by the checks below. For
            // example, centring 40-wide text in a 0-wide area gives -20, so x stays put.
            if (float.IsPositiveInfinity(width))
            {
                areaWidth = 0;
                areaHeight = 0;
            }
            // Vertical text direction ends the call with an exception before any offset is worked
            // out.
            if ((format.FormatFlags & StringFormatFlags.DirectionVertical) != 0)
            {
                throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
            }
            float offsetX = 0;
            float offsetY = 0;
            if (format.LineAlignment == StringAlignment.Center)
            {
                // Example: a 20-high area with 12-high text gives an offset of (20 - 12) / 2 = 4.
                offsetY = (areaHeight - textSize.Height) / 2;
            }
            else if (format.LineAlignment == StringAlignment.Far)
            {
                offsetY = areaHeight - textSize.Height;
            }
            if (format.Alignment == StringAlignment.Center)
            {
                offsetX = (areaWidth - textSize.Width) / 2;
            }
            else if (format.Alignment == StringAlignment.Far)
            {
                offsetX = areaWidth - textSize.Width;
            }
            // Only positive offsets are added, so text larger than its box keeps the original
            // origin instead of moving up or left.
            if (offsetX > 0)
            {
                x = x + offsetX;
            }
            if (offsetY > 0)
            {
                y = y + offsetY;
            }
        }
        this.AddTextElement(text, font, brush, x, y);
    }

    /// <summary>
    /// Point sizes are used unchanged. Display and Pixel sizes go through `MathHelper3.axrh` with
    /// the value from `__n7902699be42c8a8e46fbbb45`, and any other unit throws. Every result is
    /// then multiplied by `jwx`.
    /// </summary>
    private float GetFontSizeInPoints(Font font)
    {
        float size;
        if (font.Unit == GraphicsUnit.Point)
        {
            size = font.Size;
        }
        else if ((font.Unit == GraphicsUnit.Display) || (font.Unit == GraphicsUnit.Pixel))
        {
            size = (float)(MathHelper3.axrh((double)font.Size, (double)this.__n7902699be42c8a8e46fbbb45()));
        }
        else
        {
            throw new NotSupportedException();
        }
        return size * this.jwx;
    }

    protected override void __n5feceb66ffc86f38d952786c(float x, float y, float width, float height, Image image)
    {
    }

    /// <summary>
    /// Fills an `ElementBuilder` in a fixed order: a `jxv`-wrapped clone of `jwy.lxf()`, the text,
    /// a font looked up in `FontRegistry` by name, point size and style, a colour, and finally the
    /// position. The built element is added to `jxc`.
    /// </summary>
    private void AddTextElement(string text, Font font, Brush brush, float x, float y)
    {
        ElementBuilder builder = new ElementBuilder();
        builder.__n454f63ac30c8322997ef025e(ImageConverterBase.jxv(this.jwy.lxf().Clone()));
        builder.__n454f63ac30c8322997ef025e(text);
        builder.__n454f63ac30c8322997ef025e(((FontRegistry)ServiceLocator.__n4b227777d4dd1fc61c6f884f()).__n5feceb66ffc86f38d952786c(font.Name, this.GetFontSizeInPoints(font), font.Style));
        // Only a `SolidBrush` carries its own colour through. Any other brush type is written as
        // black.
        if ((brush is SolidBrush))
        {
            builder.__n454f63ac30c8322997ef025e(ColorEncoder.__ne7f6c011776e8db7cd330b54(((SolidBrush)brush).Color));
        }
        else
        {
            builder.__n454f63ac30c8322997ef025e(ColorEncoder.__ne7f6c011776e8db7cd330b54(Color.Black));
        }
        // The y coordinate is offset by a value read back from the builder after the earlier items
        // were added, and both coordinates are then passed through `jxv`.
        builder.__n454f63ac30c8322997ef025e(new PointF(this.jxv(x), this.jxv(y + builder.__n454f63ac30c8322997ef025e().__n535fa30d7e25dd8a49f15367())));
        ((ElementContainer)this.jxc).__n454f63ac30c8322997ef025e((ContentElement)builder);
    }

    /// <summary>
    /// The dpi argument is ignored, and the value is returned unchanged.
    /// </summary>
    internal override float __n5feceb66ffc86f38d952786c(float value, float dpi)
    {
        return value;
    }

    /// <summary>
    /// Delegates to `jxv`, using the value from `__n7902699be42c8a8e46fbbb45` as the second
    /// argument.
    /// </summary>
    internal override float __n5feceb66ffc86f38d952786c(float value)
    {
        return this.jxv(value, this.__n7902699be42c8a8e46fbbb45());
    }

    /// <summary>
    /// When `jxb` has no transform (compared with null through
    /// `Transform.__n19581e27de7ced00ff1ce50b`), a new 0.75 scale transform is set. Otherwise the
    /// existing transform receives (0.75, 0.75). `jxo`, when present, is called first.
    /// </summary>
    public override Canvas3 GetDrawingState()
    {
        if (this.jxo != null)
        {
            this.jxo.__n6b86b273ff34fce19d6b804e();
        }
        if (Transform.__n19581e27de7ced00ff1ce50b(this.jxb.__n1253e9373e781b7500266caa(), (Transform)null))
        {
            this.jxb.__n454f63ac30c8322997ef025e(new Transform((0.75f), 0f, 0f, (0.75f), 0f, 0f));
        }
        else
        {
            this.jxb.__n1253e9373e781b7500266caa().__n19581e27de7ced00ff1ce50b((0.75f), (0.75f));
        }
        return this.jxb;
    }

    /// <summary>
    /// Page width and height come from `jxj` and `jxk`, each converted through `MathHelper3.axrh`
    /// with a different value. `jxb` is placed on the page, and both output paths draw in pixel
    /// units.
    /// </summary>
    public override void BuildPage()
    {
        float pageWidth = (float)(MathHelper3.axrh((double)this.jxj, (double)this.__n7902699be42c8a8e46fbbb45()));
        float pageHeight = (float)(MathHelper3.axrh((double)this.jxk, (double)this.__n2c624232cdd221771294dfbb()));
        PageElement page = new PageElement(new SizeF(pageWidth, pageHeight), 0);
        ((ElementContainer)page).__n454f63ac30c8322997ef025e((ContentElement)this.jxb);
        GraphicsUnit unit = GraphicsUnit.Pixel;
        // Only an exact `ImageFormat.Emf` match takes the metafile path; every other format is
        // rasterised.
        if (this.jxl.Equals(ImageFormat.Emf))
        {
            this.RenderToMetafile(page, unit);
        }
        else
        {
            this.RenderToRaster(page, unit);
        }
    }

    /// <summary>
    /// Draws onto a bitmap of `jxj` × `jxk` pixels and saves it to `jxn` in format `jxl`. The
    /// finally block disposes the graphics before the bitmap it was created from.
    /// </summary>
    private void RenderToRaster(PageElement page, GraphicsUnit unit)
    {
        Bitmap bitmap = null;
        Graphics graphics = null;
        try
        {
            bitmap = new Bitmap(this.jxj, this.jxk);
            graphics = Graphics.FromImage((bitmap));
            graphics.PageUnit = unit;
            GraphicsRenderer renderer = new GraphicsRenderer();
            renderer.__n9400f1b21cb527d7fa3d3eab((ContentElement)page, graphics);
            bitmap.Save(this.jxn, this.jxl);
        }
        finally
        {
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

    /// <summary>
    /// A 1×1 bitmap with resolution `jxp` supplies the reference device context for the metafile,
    /// whose frame is 0,0 to `jxj` × `jxk` in pixels and which writes into `jxn`.
    /// </summary>
    private void RenderToMetafile(PageElement page, GraphicsUnit unit)
    {
        Bitmap bitmap = null;
        Graphics referenceGraphics = null;
        System.IntPtr hdc = System.IntPtr.Zero;
        Metafile metafile = null;
        Graphics metafileGraphics = null;
        try
        {
            bitmap = new Bitmap(1, 1);
            bitmap.SetResolution(this.jxp, this.jxp);
            referenceGraphics = Graphics.FromImage((bitmap));
            hdc = referenceGraphics.GetHdc();
            metafile = new Metafile(this.jxn, hdc, new RectangleF((0f), (0f), (float)this.jxj, (float)this.jxk), (MetafileFrameUnit.Pixel), (EmfFlags.axcb));
            metafileGraphics = Graphics.FromImage((metafile));
            metafileGraphics.PageUnit = unit;
            GraphicsRenderer renderer = new GraphicsRenderer();
            renderer.__n9400f1b21cb527d7fa3d3eab((ContentElement)page, metafileGraphics);
        }
        finally
        {
            if (metafile != null)
            {
                metafile.Dispose();
            }
            if (metafileGraphics != null)
            {
                metafileGraphics.Dispose();
            }
            // The device context must be released back to `referenceGraphics` before that
            // `Graphics` is disposed. A `Graphics` whose HDC is still held cannot be used
            // normally.
            if (hdc != System.IntPtr.Zero)
            {
                referenceGraphics.ReleaseHdc(hdc);
            }
            if (referenceGraphics != null)
            {
                referenceGraphics.Dispose();
            }
            if (bitmap != null)
            {
                bitmap.Dispose();
            }
        }
    }
}
