/*
 * Exports one page either as an EMF metafile or as a raster image written to an output stream.
 * Text drawing works out alignment offsets and adds a text element, with font, colour and
 * position, to a graphics object held in a field. BeginPage applies a 0.75 factor to the transform
 * of the object it returns. RenderPage then hands that object to a MetafileCanvas sized to the
 * page, and replays the canvas onto either a Metafile or a Bitmap, depending on the format field.
 * Several other drawing overrides do nothing or throw NotSupportedException.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using MellaRio.Core.Converter.Exporting.EMF;

internal class EmfPageRenderer : ImageConverterBase
{
    public EmfPageRenderer(int width, int height, ImageFormat format, ConverterSetting setting, System.IO.Stream stream, ExportContext context) : base(width, height, format, setting, stream, context)
    {
    }

    public override Bitmap __n5feceb66ffc86f38d952786c() 
    {
        return null;
    }

    public override void __n5feceb66ffc86f38d952786c(Image image, Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit srcUnit)
    {
    }

    public override void __n5feceb66ffc86f38d952786c(Brush brush, Region region)
    {
        throw new NotSupportedException();
    }

    protected override void __n5feceb66ffc86f38d952786c(Region region, System.Drawing.Drawing2D.CombineMode combineMode)
    {
    }

    /// <summary>
    /// Alignment offsets are applied only when a format is given and its LineAlignment is not Near,
    /// so with Near line alignment the horizontal Alignment has no effect either. For example, a
    /// layout height of 100 and a measured text height of 20 give offsetY 40 for Center and 80 for
    /// Far.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(string text, Font font, Brush brush, float x, float y, float width, float height, StringFormat format)
    {
        SizeF textSize;
        float layoutWidth;
        float layoutHeight;
        bool isVertical;
        float offsetX;
        float offsetY;
        
        if (brush == null) {
            throw new ArgumentNullException("");
        }

        if (font == null) {
            throw new ArgumentNullException("");
        }

        if (format != null && format.LineAlignment != StringAlignment.Near)
        {
            textSize = this.jox(text, font, new SizeF(width, height));
            layoutWidth = width;
            layoutHeight = height;
            // With an infinite width both layout sizes become 0, so every computed offset is zero
            // or negative and the position is left as passed.
            if (float.IsPositiveInfinity(width)) {
                layoutWidth = layoutHeight = 0f;
            }

            isVertical = (format.FormatFlags & System.Drawing.StringFormatFlags.DirectionVertical) != 0;
            if (isVertical) {
                throw new ArgumentNullException("");
            }

            offsetX = offsetY = 0f;
            if (format.LineAlignment == StringAlignment.Center) {
                offsetY = (layoutHeight - textSize.Height) / 2;
            }
            else if (format.LineAlignment == StringAlignment.Far) {
                offsetY = layoutHeight - textSize.Height;
            }

            if (format.Alignment == StringAlignment.Center) {
                offsetX = (layoutWidth - textSize.Width) / 2;
            }
            else if (format.Alignment == StringAlignment.Far) {
                offsetX = layoutWidth - textSize.Width;
            }

            // Negative offsets, which arise when the text is larger than the layout box, are
            // dropped so the text never moves up or left of (x, y).
            if (offsetX > 0f) {
                x += offsetX;
            }

            if (offsetY > 0f) {
                y += offsetY;
            }
        }

        this.AddTextElement(text, font, brush, x, y);
    }

    /// <summary>
    /// Point sizes pass through unchanged, Pixel and Display sizes go through MathUtil.awhf, and
    /// every other unit throws. The result is then multiplied by jnz.
    /// </summary>
    private float GetScaledFontSize(Font font) 
    {
        float size;
        
        switch (font.Unit) {
            case GraphicsUnit.Point:
                size = font.Size;
                break;
            
            case GraphicsUnit.Pixel:
            case GraphicsUnit.Display:
                size = (float)MathUtil.awhf(font.Size, __n19581e27de7ced00ff1ce50b());
                break;
            
            default:
                throw new NotSupportedException();
        }

        return size * jnz;
    }

    protected override void __n5feceb66ffc86f38d952786c(float x, float y, float width, float height, Image image)
    {
    }

    /// <summary>
    /// The element receives, in order, a cloned value from joa, the text, a registry font with the
    /// scaled size, a colour and a position. The position's y adds a value read back from the
    /// element after those earlier setters have run.
    /// </summary>
    private void AddTextElement(string text, Font font, Brush brush, float x, float y)
    {
        ElementBuilder element;
        element = new ElementBuilder();
        element.__n454f63ac30c8322997ef025e(ImageConverterBase.jox(joa.lol().Clone()));
        element.__n454f63ac30c8322997ef025e(text);
        element.__n454f63ac30c8322997ef025e(((FontRegistry)ServiceLocator.__n4b227777d4dd1fc61c6f884f()).__n5feceb66ffc86f38d952786c(font.Name, this.GetScaledFontSize(font), font.Style));
        // Any brush that is not a SolidBrush, such as a gradient or texture brush, is exported as
        // black.
        if (brush is SolidBrush)
        {
            element.__n454f63ac30c8322997ef025e(ColorMapper.__ne7f6c011776e8db7cd330b54(((SolidBrush)brush).Color));
        }
        else
        {
            element.__n454f63ac30c8322997ef025e(ColorMapper.__ne7f6c011776e8db7cd330b54(Color.Black));
        }

        element.__n454f63ac30c8322997ef025e(new PointF(this.jox(x), this.jox(y + element.__n89aa1e580023722db67646e8().__n785f3ec7eb32f30b90cd0fcf())));
        ((Graphics2)this.joe).__n5ef6fdf32513aa7cd11f72be((Pen2)element);
    }

    /// <summary>
    /// The resolution argument is ignored and the value is returned unscaled.
    /// </summary>
    internal override float __n5feceb66ffc86f38d952786c(float value, float resolution)
    {
        return value;
    }

    internal override float __n5feceb66ffc86f38d952786c(float value)
    {
        return this.jox(value, __n19581e27de7ced00ff1ce50b());
    }

    /// <summary>
    /// joq, when present, gets its call before the transform is set up. A missing transform is
    /// created with 0.75 on the diagonal and no translation. An existing one is kept and receives
    /// the same two factors rather than being replaced.
    /// </summary>
    public override Brush2 BeginPage()
    {
        if (joq != null) {
            joq.__n6b86b273ff34fce19d6b804e();
        }

        if (jod.__n454f63ac30c8322997ef025e() == null) {
            jod.__n454f63ac30c8322997ef025e(new AffineTransform(0.75f, 0f, 0f, 0.75f, 0f, 0f));
        }
        else
        {
            jod.__n454f63ac30c8322997ef025e().__n19581e27de7ced00ff1ce50b(0.75f, 0.75f);
        }

        return jod;
    }

    public override void RenderPage() 
    {
        float pageWidth;
        float pageHeight;
        MetafileCanvas canvas;
        System.Drawing.GraphicsUnit pageUnit;
        
        // Width and height are converted with different second arguments to awhf, then used as the
        // canvas size.
        pageWidth = (float)MathUtil.awhf(jol, __n19581e27de7ced00ff1ce50b());
        pageHeight = (float)MathUtil.awhf(jom, __n4a44dc15364204a80fe80e90());
        canvas = new MetafileCanvas(new SizeF(pageWidth, pageHeight), 0);
        ((Graphics2)canvas).__n5ef6fdf32513aa7cd11f72be((Pen2)jod);
        pageUnit = GraphicsUnit.Pixel;
        // Only an EMF target goes through the metafile path; every other ImageFormat is rasterised
        // and saved in that format.
        if (jon.Equals(ImageFormat.Emf)) {
            this.SaveAsMetafile(canvas, pageUnit);
        }
        else
        {
            this.SaveAsRaster(canvas, pageUnit);
        }
    }

    private void SaveAsRaster(MetafileCanvas canvas, GraphicsUnit pageUnit) 
    {
        Bitmap bitmap;
        Graphics graphics;
        bitmap = null;
        graphics = null;
        try
        {
            // The bitmap is sized jol by jom, the same extent the metafile path uses for its
            // frame.
            bitmap = new Bitmap(jol, jom);
            graphics = Graphics.FromImage(bitmap);
            graphics.PageUnit = pageUnit;
            PageRenderer renderer = new PageRenderer();
            renderer.__n9400f1b21cb527d7fa3d3eab((Pen2)canvas, graphics);
            bitmap.Save(jop, jon);
        }
        finally
        {
            // The graphics is disposed before the bitmap it draws on, and each is skipped if its
            // creation failed.
            if (graphics != null) { graphics.Dispose(); }
            if (bitmap != null) { bitmap.Dispose(); }
        }
    }

    private void SaveAsMetafile(MetafileCanvas canvas, GraphicsUnit pageUnit)
    {
        Bitmap referenceBitmap;
        Graphics referenceGraphics;
        IntPtr hdc;
        System.Drawing.Imaging.Metafile metafile;
        Graphics metafileGraphics;
        PageRenderer renderer;
        referenceBitmap = null;
        referenceGraphics = null;
        hdc = IntPtr.Zero;
        metafile = null;
        metafileGraphics = null;
        try
        {
            // The 1x1 bitmap exists only to supply a device context whose resolution is set to
            // jor, and the metafile is recorded against that context.
            referenceBitmap = new Bitmap(1, 1);
            referenceBitmap.SetResolution(jor, jor);
            referenceGraphics = Graphics.FromImage(referenceBitmap);
            hdc = referenceGraphics.GetHdc();
            // The frame is given in pixels, covering jol by jom, and the metafile is written to
            // the jop stream.
            metafile = new System.Drawing.Imaging.Metafile(jop, hdc, new RectangleF(0f, 0f, jol, jom), MetafileFrameUnit.Pixel, EmfRenderSession.avsa);
            metafileGraphics = Graphics.FromImage(metafile);
            metafileGraphics.PageUnit = pageUnit;
            renderer = new PageRenderer();
            renderer.__n9400f1b21cb527d7fa3d3eab((Pen2)canvas, metafileGraphics);
        }
        finally
        {
            if (metafile != null) { metafile.Dispose(); }
            if (metafileGraphics != null) { metafileGraphics.Dispose(); }
            // The HDC is released before referenceGraphics is disposed, because the Graphics stays
            // locked while its HDC is held.
            if (hdc != IntPtr.Zero) { referenceGraphics.ReleaseHdc(hdc); }
            if (referenceGraphics != null) { referenceGraphics.Dispose(); }
            if (referenceBitmap != null) { referenceBitmap.Dispose(); }
        }
    }
}
