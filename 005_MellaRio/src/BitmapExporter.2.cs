/*
 * Turns drawing calls into text commands and renders them into either an EMF metafile or a raster
 * image written to the stream hvu. Text calls first shift the start point for line and horizontal
 * alignment, then DrawTextCore builds a StyleBuilder holding transform, text, font, colour and
 * position and hands it to hvj. Export wraps hvi in an EmfDocument sized from hvq and hvr, and
 * ItemPainter replays it onto a Graphics for the chosen target. GetGraphics applies a 0.75 scale
 * to hvi's matrix when hvv is null and returns hvi.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using MellaRio;
using MellaRio.Core.Converter.Exporting.EMF;

internal partial class BitmapExporter : ImageExporterBase
{
    public BitmapExporter(int width, int height, System.Drawing.Imaging.ImageFormat format, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting, System.IO.Stream stream, ExportContext context) : base(width, height, format, setting, stream, context)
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
    protected override void __n5feceb66ffc86f38d952786c(Region region, CombineMode combineMode)
    {
    }
    /// <summary>
    /// Alignment offsets are applied only when a format is given and its LineAlignment is not Near,
    /// so a Near line alignment leaves even a centred horizontal alignment unshifted.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(string text, Font font, Brush brush, float x, float y, float width, float height, StringFormat format)
    {
        if (font == null)
            throw new ArgumentNullException();

        if (brush == null)
            throw new ArgumentNullException();

        if (format != null && format.LineAlignment != StringAlignment.Near)
        {
            SizeF layoutRectSize = this.hwc(text, font, new SizeF(width, height));
            float layoutWidth = width;
            float layoutHeight = height;

            // With an unbounded width both layout extents become zero, so every offset computed
            // below is zero or negative and is then dropped.
            if (float.IsPositiveInfinity(width))
            {
                layoutWidth = layoutHeight = 0;
            }

            if ((format.FormatFlags & StringFormatFlags.DirectionVertical) != 0)
                throw new ArgumentNullException();

            float offsetX = 0, offsetY = 0;

            if (format.LineAlignment == StringAlignment.Center)
            {
                // Example: layoutHeight 100 and measured text height 20 give offsetY (100 - 20) /
                // 2 = 40.
                offsetY = (layoutHeight - layoutRectSize.Height) / 2;
            }
            else if (format.LineAlignment == StringAlignment.Far)
            {
                offsetY = layoutHeight - layoutRectSize.Height;
            }

            if (format.Alignment == StringAlignment.Center)
            {
                offsetX = (layoutWidth - layoutRectSize.Width) / 2;
            }
            else if (format.Alignment == StringAlignment.Far)
            {
                offsetX = layoutWidth - layoutRectSize.Width;
            }

            // Negative offsets, meaning text larger than the box, are ignored, so the start point
            // only ever moves right or down.
            if (offsetX > 0)
                x += offsetX;
            if (offsetY > 0)
                y += offsetY;
        }

        DrawTextCore(text, font, brush, x, y);

    }
    /// <summary>
    /// Point sizes pass through and Display or Pixel sizes are converted with MathUtil2.aufg. Any
    /// other unit throws, so the initial 10 is never returned. The result is scaled by hve.
    /// </summary>
    private float GetFontSize(Font font)
    {
        float size = 10;
        if (font.Unit == GraphicsUnit.Point)
        {
            size = font.Size;
        }
        else if (font.Unit == GraphicsUnit.Display ||
               font.Unit == GraphicsUnit.Pixel)
        {
            size = (float)MathUtil2.aufg(font.Size, __n4fc82b26aecb47d2868c4efb());
        }
        else
            throw new NotSupportedException();

        return size * hve;
    }
    protected override void __n5feceb66ffc86f38d952786c(float x, float y, float width, float height, System.Drawing.Image image)
    {
    }
    private void DrawTextCore(String text, Font font, Brush brush, float x, float y)
    {
        StyleBuilder cmd = new StyleBuilder();

        cmd.__nad48ff99415b2f007dc35b7e(ImageExporterBase.hwc(hvf.jut().Clone()));

        cmd.__nad48ff99415b2f007dc35b7e(text);

        cmd.__nad48ff99415b2f007dc35b7e(((FontFactory)ServiceContainer.__n6b86b273ff34fce19d6b804e()).__n5feceb66ffc86f38d952786c(font.Name, this.GetFontSize(font), font.Style));

        // Only a SolidBrush contributes its colour, and any other brush type is drawn in black.
        if (brush is SolidBrush)
            cmd.__nad48ff99415b2f007dc35b7e(ColorConverter.__ne7f6c011776e8db7cd330b54(((SolidBrush)brush).Color));
        else
            cmd.__nad48ff99415b2f007dc35b7e(ColorConverter.__ne7f6c011776e8db7cd330b54(Color.Black));

        // The y offset is read back from the builder after the earlier steps, so this call must
        // stay after the font and colour are added.
        cmd.__nad48ff99415b2f007dc35b7e(new PointF(this.hwc(x), this.hwc((y + cmd.__nf6e0a1e2ac41945a9aa7ff8a().__n6f4b6612125fb3a0daecd279()))));

        hvj.__n7b1a278f5abe8e9da907fc9c(cmd);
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
        return this.hwc(value, __n4fc82b26aecb47d2868c4efb());
    }

    public override GraphicsContext GetGraphics()
    {
        if (hvv == null)
        {
            // A missing matrix is replaced by a fresh 0.75 scale, and an existing one gets 0.75,
            // 0.75 passed to it. When hvv is set, neither happens.
            if (TransformMatrix.__n19581e27de7ced00ff1ce50b(hvi.__nad48ff99415b2f007dc35b7e(), (TransformMatrix)null))
                hvi.__nad48ff99415b2f007dc35b7e(new TransformMatrix(0.75f, 0f, 0f, 0.75f, 0f, 0f));
            else
                hvi.__nad48ff99415b2f007dc35b7e().__n19581e27de7ced00ff1ce50b(0.75f, 0.75f);
        }
        else
            hvv.__n6b86b273ff34fce19d6b804e();
        return hvi;
    }

    public override void Export()
    {
        // Width and height are converted with different factors, __n4fc82b26aecb47d2868c4efb and
        // __n6b51d431df5d7f141cbececc.
        float width = (float)MathUtil2.aufg(hvq, __n4fc82b26aecb47d2868c4efb());
        float height = (float)MathUtil2.aufg(hvr, __n6b51d431df5d7f141cbececc());

        EmfDocument meta = new EmfDocument(new SizeF(width, height), 0);
        meta.__n7b1a278f5abe8e9da907fc9c(hvi);

        GraphicsUnit graphicsUnit = GraphicsUnit.Pixel;

        // Only the EMF format takes the metafile path, and every other ImageFormat is rasterised
        // and saved in that format.
        if (hvs.Equals(ImageFormat.Emf))
        {
            this.SaveMetafile(meta, graphicsUnit);
        }
        else
        {
            this.SaveBitmap(meta, graphicsUnit);
        }
    }

    private void SaveBitmap(EmfDocument document, GraphicsUnit unit)
    {
        Bitmap bitmap = null;
        Graphics graphics = null;

        try
        {
            // The raster image uses hvq and hvr directly as pixel dimensions, not the converted
            // sizes given to the EmfDocument.
            bitmap = new Bitmap(hvq, hvr);
            graphics = Graphics.FromImage(bitmap);
            graphics.PageUnit = unit;

            ItemPainter itemProcessor = new ItemPainter();
            itemProcessor.__n4ec9599fc203d176a301536c(document, graphics);

            bitmap.Save(hvu, hvs);
        }
        finally
        {
            // The Graphics is disposed before the Bitmap it draws on.
            if (graphics != null)
                graphics.Dispose();
            if (bitmap != null)
                bitmap.Dispose();
        }
    }

    private void SaveMetafile(EmfDocument document, GraphicsUnit unit)
    {
        Bitmap bitmap = null;
        Graphics graphics = null;

        IntPtr hDC = IntPtr.Zero;
        Metafile meta = null;
        Graphics metaGraphics = null;

        try
        {
            // The 1x1 bitmap only supplies a reference device context at resolution hvw for the
            // Metafile constructor.
            bitmap = new Bitmap(1, 1);
            bitmap.SetResolution(hvw, hvw);

            graphics = Graphics.FromImage(bitmap);
            hDC = graphics.GetHdc();

            meta = new Metafile(hvu, hDC, new RectangleF(0, 0, hvq,
                hvr), MetafileFrameUnit.Pixel, MetafileType.atqc);
            metaGraphics = Graphics.FromImage(meta);
            metaGraphics.PageUnit = unit;

            ItemPainter itemProcessor = new ItemPainter();
            itemProcessor.__n4ec9599fc203d176a301536c(document, metaGraphics);
        }
        finally
        {
            if (meta != null)
                meta.Dispose();
            if (metaGraphics != null)
                metaGraphics.Dispose();
            // hDC is non-zero only after graphics was created, and it is released before that
            // Graphics is disposed, as GDI+ requires.
            if (hDC != IntPtr.Zero)
                graphics.ReleaseHdc(hDC);
            if (graphics != null)
                graphics.Dispose();
            if (bitmap != null)
                bitmap.Dispose();
        }
    }
}
