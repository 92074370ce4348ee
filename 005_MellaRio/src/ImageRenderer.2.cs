/*
 * Turns text-drawing calls into TextElement objects and writes the collected canvas hyy to
 * outputStream as an EMF metafile or as a bitmap in outputFormat. Text drawing works out alignment
 * offsets from the StringFormat and builds an element with a scaled font, a color and a converted
 * position, then hands it to elementSink. GetCanvas sets a 0.75 scale on hyy's matrix. Render
 * wraps hyy in a DocumentPage and has ElementPainter paint that page onto a Graphics taken from a
 * new Bitmap or Metafile.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing.Printing;
using System.Windows.Forms;

internal partial class ImageRenderer : RenderBase
{
    public ImageRenderer(int width, int height, System.Drawing.Imaging.ImageFormat format, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting, System.IO.Stream stream, ExportContext context) : base(width, height, format, setting, stream, context)
    {
    }

    public override System.Drawing.Bitmap __n5feceb66ffc86f38d952786c()
    {
        return null;
    }

    public override void __n5feceb66ffc86f38d952786c(System.Drawing.Image image, System.Drawing.Rectangle destination, int sourceX, int sourceY, int sourceWidth, int sourceHeight, System.Drawing.GraphicsUnit unit)
    {
    }

    public override void __n5feceb66ffc86f38d952786c(System.Drawing.Brush brush, System.Drawing.Region region)
    {
        throw new System.NotSupportedException();
    }

    protected override void __n5feceb66ffc86f38d952786c(System.Drawing.Region region, System.Drawing.Drawing2D.CombineMode mode)
    {
    }

    /// <summary>
    /// Alignment is honoured only when a StringFormat is given whose LineAlignment is not Near.
    /// With a null format or Near line alignment the text goes at (x, y), and Alignment is ignored
    /// as well.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(string text, System.Drawing.Font font, System.Drawing.Brush brush, float x, float y, float width, float height, System.Drawing.StringFormat format)
    {
        System.Drawing.SizeF textSize;
        float layoutWidth;
        float layoutHeight;
        if (brush == null)
        {
            throw new ArgumentNullException(spr4693.__ne0785559c7fb9b849a3f87bd(0x00000010));
        }
        if (font == null)
        {
            throw new ArgumentNullException(spr4693.__ne0785559c7fb9b849a3f87bd(0x00000010));
        }
        if (format != null && format.LineAlignment != StringAlignment.Near)
        {
            float layoutX;
            float layoutY;
            bool isVertical;
            textSize = hzs(text, font, new System.Drawing.SizeF(width, height));
            layoutWidth = width;
            layoutHeight = height;
            // An unbounded width makes the box zero-sized, so Center and Far give negative offsets
            // that the checks below drop; for example, text 40 wide gives a Center offset of -20,
            // and x stays unchanged.
            if (float.IsPositiveInfinity(width))
            {
                layoutWidth = 0;
                layoutHeight = 0;
            }
            isVertical = ((format.FormatFlags & StringFormatFlags.DirectionVertical) != 0);
            // Vertical text direction is rejected by throwing before any offset is computed.
            if (isVertical)
            {
                throw new ArgumentNullException(spr4693.__ne0785559c7fb9b849a3f87bd(0x00000010));
            }
            // Example: layoutHeight 100 and text height 20 give a y offset of 40 for Center and 80
            // for Far.
            if (format.LineAlignment == StringAlignment.Center)
            {
                layoutY = (layoutHeight - textSize.Height) / 2;
            }
            else if (format.LineAlignment == StringAlignment.Far)
            {
                layoutY = layoutHeight - textSize.Height;
            }
            else
            {
                layoutY = 0;
            }
            if (format.Alignment == StringAlignment.Center)
            {
                layoutX = (layoutWidth - textSize.Width) / 2;
            }
            else if (format.Alignment == StringAlignment.Far)
            {
                layoutX = layoutWidth - textSize.Width;
            }
            else
            {
                layoutX = 0;
            }
            // Only positive offsets are applied, so text larger than its box starts at (x, y) and
            // never moves above or to the left of it.
            if (layoutX > 0)
            {
                x += layoutX;
            }
            if (layoutY > 0)
            {
                y += layoutY;
            }
        }
        DrawTextElement(text, font, brush, x, y);
    }

    /// <summary>
    /// Point sizes are used as they are, and Pixel or Display sizes are converted through
    /// MathUtil.aule. Any other unit throws NotSupportedException. The result is multiplied by dpi.
    /// </summary>
    private float GetScaledFontSize(System.Drawing.Font font)
    {
        float size;
        if (font.Unit == GraphicsUnit.Point)
        {
            size = font.Size;
        }
        else if (font.Unit == GraphicsUnit.Pixel || font.Unit == GraphicsUnit.Display)
        {
            size = (float)MathUtil.aule(font.Size, __n4fc82b26aecb47d2868c4efb());
        }
        else
        {
            throw new NotSupportedException();
        }
        return size * dpi;
    }

    protected override void __n5feceb66ffc86f38d952786c(float x, float y, float width, float height, System.Drawing.Image image)
    {
    }

    private void DrawTextElement(string text, System.Drawing.Font font, System.Drawing.Brush brush, float x, float y)
    {
        // The element gets a clone of hyv.jyo() passed through RenderBase.hzs, the text, a
        // FontProvider font at the scaled size, and a color.
        TextElement textElement = new TextElement();
        textElement.__n7b1a278f5abe8e9da907fc9c(RenderBase.hzs(hyv.jyo().Clone()));
        textElement.__n7b1a278f5abe8e9da907fc9c(text);
        textElement.__n7b1a278f5abe8e9da907fc9c(((FontProvider)(ServiceLocator.__n6b86b273ff34fce19d6b804e())).__n5feceb66ffc86f38d952786c(font.Name, GetScaledFontSize(font), font.Style));
        // Only SolidBrush exposes a single Color, so any other brush type is drawn in black.
        if (!(brush is System.Drawing.SolidBrush))
        {
            textElement.__n7b1a278f5abe8e9da907fc9c(ColorConverter.__ne7f6c011776e8db7cd330b54(System.Drawing.Color.Black));
        }
        else
        {
            textElement.__n7b1a278f5abe8e9da907fc9c(ColorConverter.__ne7f6c011776e8db7cd330b54(((System.Drawing.SolidBrush)(brush)).Color));
        }
        // The y coordinate is shifted by a value read back from the element before both
        // coordinates pass through hzs. The finished element is then added to elementSink.
        textElement.__n7b1a278f5abe8e9da907fc9c(new System.Drawing.PointF(hzs(x), hzs(y + textElement.__n6c658ee83fb7e812482494f3().__n6f4b6612125fb3a0daecd279())));
        ((ElementSink)(elementSink)).__nd6d824abba4afde81129c71d(textElement);
    }

    /// <summary>
    /// Returns the value unchanged and ignores scale.
    /// </summary>
    internal override float __n5feceb66ffc86f38d952786c(float value, float scale)
    {
        return value;
    }

    internal override float __n5feceb66ffc86f38d952786c(float value)
    {
        return hzs(value, __n4fc82b26aecb47d2868c4efb());
    }

    private void DrawPath(System.Drawing.Pen pen, System.Drawing.Brush brush, System.Drawing.Drawing2D.GraphicsPath path)
    {
    }

    /// <summary>
    /// Calls __n6b86b273ff34fce19d6b804e on any previous canvas first. If hyy has no matrix, it
    /// gets a new 0.75 scale matrix; otherwise 0.75, 0.75 is applied to the matrix it already has.
    /// Either way the same hyy instance is returned.
    /// </summary>
    public override Canvas GetCanvas()
    {
        if (previousCanvas != null)
        {
            previousCanvas.__n6b86b273ff34fce19d6b804e();
        }
        if (Matrix.__n19581e27de7ced00ff1ce50b(hyy.__n7b1a278f5abe8e9da907fc9c(), null))
        {
            hyy.__n7b1a278f5abe8e9da907fc9c(new Matrix(0.75f, 0, 0, 0.75f, 0, 0));
        }
        else
        {
            hyy.__n7b1a278f5abe8e9da907fc9c().__n19581e27de7ced00ff1ce50b(0.75f, 0.75f);
        }
        return hyy;
    }

    public override void Render()
    {
        // The page size comes from the pixel dimensions, converted with separate factors for width
        // and height.
        float pageWidth = (float)MathUtil.aule(bitmapWidth, __n4fc82b26aecb47d2868c4efb());
        float pageHeight = (float)MathUtil.aule(bitmapHeight, __n6b51d431df5d7f141cbececc());
        DocumentPage page = new DocumentPage(new System.Drawing.SizeF(pageWidth, pageHeight), 0);
        page.__nd6d824abba4afde81129c71d(hyy);
        // A Pixel page unit makes painted coordinates line up with the pixel-sized bitmap and the
        // pixel-framed metafile.
        System.Drawing.GraphicsUnit unit = System.Drawing.GraphicsUnit.Pixel;
        // Only EMF takes the metafile path; every other ImageFormat is encoded through
        // Bitmap.Save.
        if (outputFormat.Equals(System.Drawing.Imaging.ImageFormat.Emf))
        {
            SaveMetafile(page, unit);
        }
        else
        {
            SaveBitmap(page, unit);
        }
    }

    /// <summary>
    /// Bitmap.Save runs only after painting succeeds, so an exception during painting writes
    /// nothing to outputStream. The Graphics is disposed before the Bitmap it draws on.
    /// </summary>
    private void SaveBitmap(DocumentPage page, System.Drawing.GraphicsUnit unit)
    {
        System.Drawing.Bitmap bitmap = null;
        System.Drawing.Graphics graphics = null;
        try
        {
            bitmap = new System.Drawing.Bitmap(bitmapWidth, bitmapHeight);
            graphics = System.Drawing.Graphics.FromImage(bitmap);
            graphics.PageUnit = unit;
            ElementPainter painter = new ElementPainter();
            painter.__n9400f1b21cb527d7fa3d3eab(page, graphics);
            bitmap.Save(outputStream, outputFormat);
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
    /// A 1×1 bitmap set to the configured resolution provides the reference device context the
    /// metafile is created against. The metafile frame is bitmapWidth × bitmapHeight pixels, and
    /// drawing on metafileGraphics records straight into outputStream.
    /// </summary>
    private void SaveMetafile(DocumentPage page, System.Drawing.GraphicsUnit unit)
    {
        System.Drawing.Bitmap referenceBitmap = null;
        System.Drawing.Graphics referenceGraphics = null;
        System.IntPtr hdc = System.IntPtr.Zero;
        System.Drawing.Imaging.Metafile metafile = null;
        System.Drawing.Graphics metafileGraphics = null;
        try
        {
            referenceBitmap = new System.Drawing.Bitmap(1, 1);
            referenceBitmap.SetResolution(resolution, resolution);
            referenceGraphics = System.Drawing.Graphics.FromImage(referenceBitmap);
            // While this handle is held, referenceGraphics must not be used for drawing. It has to
            // be released before that Graphics is disposed.
            hdc = referenceGraphics.GetHdc();
            metafile = new System.Drawing.Imaging.Metafile(outputStream, hdc, new System.Drawing.RectangleF(0, 0, bitmapWidth, bitmapHeight), System.Drawing.Imaging.MetafileFrameUnit.Pixel, MetafileOptions.atwa);
            metafileGraphics = System.Drawing.Graphics.FromImage(metafile);
            metafileGraphics.PageUnit = unit;
            ElementPainter painter = new ElementPainter();
            painter.__n9400f1b21cb527d7fa3d3eab(page, metafileGraphics);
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
            // The release happens only if GetHdc succeeded, and it comes before referenceGraphics
            // and its bitmap are disposed.
            if (hdc != System.IntPtr.Zero)
            {
                referenceGraphics.ReleaseHdc(hdc);
            }
            if (referenceGraphics != null)
            {
                referenceGraphics.Dispose();
            }
            if (referenceBitmap != null)
            {
                referenceBitmap.Dispose();
            }
        }
    }
}
