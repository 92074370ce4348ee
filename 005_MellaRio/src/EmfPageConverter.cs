/*
 * Collects drawing calls for one page and saves them as an EMF metafile or as an encoded bitmap.
 * Text calls are aligned inside their box and stored as text elements on the canvas, with
 * coordinates left in pixels. BuildTransform completes any pending item and applies a 0.75 scale
 * to the collected image. Export wraps that image in a page measured in points and renders it
 * through a PageRenderer into the output stream.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal class EmfPageConverter : PageConverterBase
{
    public EmfPageConverter(int width, int height, ImageFormat format, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting, Stream stream, PageSource source)
        : base(width, height, format, setting, stream, source)
    {
    }

    public override Bitmap RenderBitmap()
    {
        return null;
    }

    public override void DrawImage(Image image, Rectangle destination, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit unit)
    {
    }

    public override void FillRegion(Brush brush, Region region)
    {
        throw new NotSupportedException();
    }

    protected override void ApplyClip(Region region, System.Drawing.Drawing2D.CombineMode mode)
    {
    }

    protected override void DrawString(string text, Font font, Brush brush, float x, float y, float width, float height, StringFormat format)
    {
        if (brush == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("煄ά\u2fef楡಼䫄嘆࿺簸殈\uf6a3ﹿ式⟺悭ᔵ圫ߊ", 17));
        }

        if (font == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("捬", 17));
        }

        // Alignment is applied only when a format with non-near line alignment is given, so
        // horizontal alignment is ignored for near line alignment and (x, y) is used as the
        // top-left.
        if (format != null && format.LineAlignment != StringAlignment.Near)
        {
            SizeF textSize = MeasureString(text, font, new SizeF(width, height));
            // An unbounded width resets the box to 0×0, so centre and far offsets come out
            // negative and the checks below discard them.
            if (float.IsPositiveInfinity(width))
            {
                width = 0f;
                height = 0f;
            }

            bool vertical = (format.FormatFlags & StringFormatFlags.DirectionVertical) != 0;
            if (vertical)
            {
                throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decrypt("", 17));
            }

            float offsetX = 0f;
            float offsetY = 0f;
            // Example: box height 40, text height 12, centred, giving offsetY = 14, so the text
            // moves 14 down.
            if (format.LineAlignment == StringAlignment.Center)
            {
                offsetY = (height - textSize.Height) / 2f;
            }
            else if (format.LineAlignment == StringAlignment.Far)
            {
                offsetY = height - textSize.Height;
            }

            if (format.Alignment == StringAlignment.Center)
            {
                offsetX = (width - textSize.Width) / 2f;
            }
            else if (format.Alignment == StringAlignment.Far)
            {
                offsetX = width - textSize.Width;
            }

            // Only positive offsets are applied, so text larger than its box stays at the box
            // origin instead of shifting up or left.
            if (offsetX > 0f)
            {
                x += offsetX;
            }

            if (offsetY > 0f)
            {
                y += offsetY;
            }
        }

        AddTextElement(text, font, brush, x, y);
    }

    private float GetFontSize(Font font)
    {
        // Point sizes are used as they are, while pixel and display sizes are converted with the
        // horizontal DPI. Any other unit throws, so the 10 is always replaced before fontScale is
        // applied.
        float size = 10f;
        if (font.Unit == GraphicsUnit.Point)
        {
            size = font.Size;
        }
        else if (font.Unit == GraphicsUnit.Pixel || font.Unit == GraphicsUnit.Display)
        {
            size = (float)UnitConverter.PixelsToPoints(font.Size, GetDpiX());
        }
        else
        {
            throw new NotSupportedException();
        }

        return size * fontScale;
    }

    protected override void DrawScaledImage(float x, float y, float width, float height, Image image)
    {
    }

    private void AddTextElement(string text, Font font, Brush brush, float x, float y)
    {
        TextElement element = new TextElement();
        // Each element keeps the page form of the graphics-state transform in effect when the text
        // was drawn.
        element.SetTransform(PageConverterBase.ToPageTransform(graphicsState.GetTransform().Clone()));
        element.SetText(text);
        element.SetFont(((FontFactory)FontRegistry.GetInstance()).CreateFont(font.Name, GetFontSize(font), font.Style));
        // Any brush that is not a SolidBrush is drawn as black text.
        if (!(brush is SolidBrush))
            element.SetBrush(BrushFactory.FromColor(Color.Black));
        else
            element.SetBrush(BrushFactory.FromColor(((SolidBrush)brush).Color));
        // The caller's y is the top of the text, so adding the font ascent places the element on
        // its baseline.
        element.SetLocation(new PointF(ScaleValue(x), ScaleValue(y + element.GetFont().GetAscent())));
        ((CanvasPainterBase)canvas).Add(element);
    }

    internal override float ApplyScale(float value, float dpi)
    {
        // Scaling is the identity here, so ScaleValue leaves coordinates in the caller's units
        // whatever the DPI is.
        return value;
    }

    internal override float ScaleValue(float value)
    {
        return ApplyScale(value, GetDpiX());
    }

    public override ExportedImage BuildTransform()
    {
        if (pendingItem != null)
        {
            pendingItem.Complete();
        }

        // With no transform a 0.75 scale is set. Otherwise the existing one is scaled, so two
        // calls give 0.5625.
        if (PageTransform.AreEqual(exportedImage.GetTransform(), null))
        {
            exportedImage.SetTransform(new PageTransform(0.75f, 0f, 0f, 0.75f, 0f, 0f));
        }
        else
        {
            exportedImage.GetTransform().Scale(0.75f, 0.75f);
        }

        return exportedImage;
    }

    public override void Export()
    {
        // Each page dimension is converted from pixels to points with its own axis DPI.
        float pageWidth = (float)UnitConverter.PixelsToPoints(imageWidth, GetDpiX());
        float pageHeight = (float)UnitConverter.PixelsToPoints(imageHeight, GetDpiY());
        PageSize page = new PageSize(new SizeF(pageWidth, pageHeight), 0);
        ((CanvasPainterBase)page).Add(exportedImage);
        GraphicsUnit unit = GraphicsUnit.Pixel;
        if (imageFormat.Equals(ImageFormat.Emf))
        {
            SaveMetafile(page, unit);
        }
        else
        {
            SaveBitmap(page, unit);
        }
    }

    private void SaveBitmap(PageSize page, GraphicsUnit unit)
    {
        Bitmap bitmap = null;
        Graphics graphics = null;
        try
        {
            // The finally block disposes only what was created, so a failure in either constructor
            // or in saving still releases resources.
            bitmap = new Bitmap(imageWidth, imageHeight);
            graphics = Graphics.FromImage(bitmap);
            graphics.PageUnit = unit;
            PageRenderer argument = new PageRenderer();
            argument.Draw(page, graphics);
            bitmap.Save(outputStream, imageFormat);
        }
        finally
        {
            graphics?.Dispose();
            bitmap?.Dispose();
        }
    }

    private void SaveMetafile(PageSize page, GraphicsUnit unit)
    {
        Bitmap bitmap = null;
        Graphics graphics = null;
        IntPtr zero = IntPtr.Zero;
        Metafile metafile = null;
        Graphics graphics2 = null;
        try
        {
            // The 1×1 bitmap only supplies a reference device context at the target resolution.
            // The metafile frame is imageWidth × imageHeight in pixels.
            bitmap = new Bitmap(1, 1);
            bitmap.SetResolution(resolution, resolution);
            graphics = Graphics.FromImage(bitmap);
            zero = graphics.GetHdc();
            metafile = new Metafile(outputStream, zero, new RectangleF(0f, 0f, imageWidth, imageHeight), MetafileFrameUnit.Pixel, MetafileExporter.DefaultEmfType);
            graphics2 = Graphics.FromImage(metafile);
            graphics2.PageUnit = unit;
            PageRenderer argument = new PageRenderer();
            argument.Draw(page, graphics2);
        }
        finally
        {
            metafile?.Dispose();
            graphics2?.Dispose();

            // The device context is released on the Graphics it came from, and before that
            // Graphics is disposed.
            if (zero != IntPtr.Zero)
            {
                graphics.ReleaseHdc(zero);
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
