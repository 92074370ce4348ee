/*
 * Records drawing calls as a tree of drawing elements and, on ExportPage, writes that tree to
 * outputStream as an EMF metafile or as a raster image. Text goes through DrawString, which
 * computes alignment offsets, and then DrawText, which adds a run to container. The run carries
 * the current transform, a resolved font in points, a color and a position. ExportPage puts
 * rootGroup on a page sized in points and passes it to a ChartExportAdapter. The adapter draws
 * either into a metafile recorded over a reference device context or into a bitmap of pageWidth by
 * pageHeight pixels.
 */
using System;
using System.Drawing.Imaging;
using System.Drawing;
using System.ComponentModel;

internal class EmfGraphicsCanvas : GraphicsCanvasBase
{
    public EmfGraphicsCanvas(int width, int height, ImageFormat format, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting, System.IO.Stream stream, IPartHolder partHolder) : base(width, height, format, setting, stream, partHolder)
    {
    }

    public override Bitmap CreateBitmap()
    {
        return null;
    }

    public override void DrawImage(Image image, Rectangle destination, int sourceX, int sourceY, int sourceWidth, int sourceHeight, GraphicsUnit unit)
    {
    }

    public override void FillRegion(Brush brush, Region region)
    {
        throw new System.NotSupportedException();
    }

    protected override void SetClip(Region region, System.Drawing.Drawing2D.CombineMode mode)
    {
    }

    protected override void DrawString(string text, Font font, Brush brush, float x, float y, float width, float height, System.Drawing.StringFormat format)
    {
        // Key passed to the string lookup that builds the exception messages below.
        int stringKey = 8;
        if (brush == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey));
        }
        if (font == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey));
        }
        // When format is null or LineAlignment is Near, x and y are used as given, so horizontal
        // alignment is only applied when vertical alignment is Center or Far.
        if (format != null && format.LineAlignment != StringAlignment.Near)
        {
            SizeF size = this.MeasureText(text, font, new SizeF(width, height));
            float layoutWidth = width;
            float layoutHeight = height;
            // An infinite width makes both layout dimensions zero, so the offsets come out zero or
            // negative. For example, a text height of 12 gives a Center offsetY of -6, which the
            // checks below drop, leaving the text at x, y.
            if (float.IsPositiveInfinity(width))
            {
                layoutWidth = layoutHeight = 0f;
            }
            if ((format.FormatFlags & StringFormatFlags.DirectionVertical) != 0)
            {
                throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", stringKey));
            }
            float offsetX = 0f;
            float offsetY = 0f;
            if (format.LineAlignment == StringAlignment.Center)
            {
                // Example: with a layoutHeight of 40 and a measured height of 12, offsetY = (40 -
                // 12) / 2 = 14.
                offsetY = (layoutHeight - size.Height) / 2f;
            }
            else if (format.LineAlignment == StringAlignment.Far)
            {
                offsetY = layoutHeight - size.Height;
            }
            if (format.Alignment == StringAlignment.Center)
            {
                offsetX = (layoutWidth - size.Width) / 2f;
            }
            else if (format.Alignment == StringAlignment.Far)
            {
                offsetX = layoutWidth - size.Width;
            }
            // Only positive offsets are applied, so text larger than its box stays anchored at the
            // given x or y instead of shifting up or left.
            if (offsetX > 0f)
            {
                x = x + offsetX;
            }
            if (offsetY > 0f)
            {
                y = y + offsetY;
            }
        }
        DrawText(text, font, brush, x, y);
    }

    private float GetFontSize(Font font)
    {
        float size;
        // Point sizes pass through, while Pixel and Display sizes are converted with the
        // horizontal DPI. Any other unit throws, and every accepted size is multiplied by
        // fontScale.
        if (font.Unit == System.Drawing.GraphicsUnit.Point)
        {
            size = font.Size;
        }
        else if (font.Unit == System.Drawing.GraphicsUnit.Pixel || font.Unit == System.Drawing.GraphicsUnit.Display)
        {
            size = (float)MathUtil.ToPoints((double)font.Size, (double)GetDpiX());
        }
        else
        {
            throw new System.NotSupportedException();
        }
        return size * fontScale;
    }

    protected override void DrawImage(float x, float y, float width, float height, Image image)
    {
    }

    private void DrawText(string text, Font font, Brush brush, float x, float y)
    {
        RenderedRun run = new RenderedRun();
        // Uses a clone of the current transform rather than the state's own matrix object.
        run.SetTransform(GraphicsCanvasBase.ToRenderMatrix(graphicsState.GetTransform().Clone()));
        run.SetText(text);
        run.SetFont(((FontResolver)ServiceLocator.Resolve()).GetFont(font.Name, this.GetFontSize(font), font.Style));
        // Any brush that is not a SolidBrush is drawn in black.
        if (brush is System.Drawing.SolidBrush)
        {
            run.SetColor(ColorConverter2.FromColor(((SolidBrush)brush).Color));
        }
        else
        {
            run.SetColor(ColorConverter2.FromColor(System.Drawing.Color.Black));
        }
        // The given y is the top of the text, so the font ascent is added to place the run on its
        // baseline. Both coordinates then go through ConvertCoordinate.
        run.SetPosition(new PointF(this.ConvertCoordinate(x), this.ConvertCoordinate(y + run.GetFont().GetAscent())));
        ((Container)container).Add((DrawingElement)run);
    }

    internal override float ConvertLength(float value, float resolution)
    {
        // Returns the value unchanged and does not use the resolution.
        return value;
    }

    internal override float ConvertLength(float value)
    {
        return this.ScaleByDpi(value, GetDpiX());
    }

    public override DrawingGroup CreateTransform()
    {
        // The nested canvas is scaled first, then this canvas's root group.
        if (nestedCanvas != null)
        {
            nestedCanvas.CreateTransform();
        }
        // With no transform, a fresh 0.75 scale is set. Otherwise the existing matrix is scaled in
        // place, so repeated calls compound: two calls give 0.75 × 0.75 = 0.5625.
        if (Matrix2.AreEqual(rootGroup.GetTransform(), (Matrix2)null))
        {
            rootGroup.SetTransform(new Matrix2(0.75f, 0f, 0f, 0.75f, 0f, 0f));
        }
        else
        {
            rootGroup.GetTransform().Scale(0.75f, 0.75f);
        }
        return rootGroup;
    }

    public override void ExportPage()
    {
        // Pixel dimensions become points separately, with the X DPI for width and the Y DPI for
        // height.
        float widthInPoints = (float)MathUtil.ToPoints((double)pageWidth, (double)GetDpiX());
        float heightInPoints = (float)MathUtil.ToPoints((double)pageHeight, (double)GetDpiY());
        DrawableBase page = new DrawableBase(new SizeF(widthInPoints, heightInPoints), 0);
        ((Container)page).Add((DrawingElement)rootGroup);
        GraphicsUnit unit = GraphicsUnit.Pixel;
        // Only the EMF format takes the metafile path. Every other format is rasterized and saved
        // in imageFormat.
        if (imageFormat.Equals(ImageFormat.Emf))
        {
            this.SaveMetafile(page, unit);
        }
        else
        {
            this.SaveBitmap(page, unit);
        }
    }

    private void SaveBitmap(DrawableBase page, GraphicsUnit unit)
    {
        Bitmap bitmap = null;
        Graphics graphics = null;
        try
        {
            // The bitmap is sized in pixels, not in the points used for the page.
            bitmap = new Bitmap(pageWidth, pageHeight);
            graphics = Graphics.FromImage(bitmap);
            graphics.PageUnit = unit;
            ChartExportAdapter adapter = new ChartExportAdapter();
            adapter.Render((DrawingElement)page, graphics);
            bitmap.Save(outputStream, imageFormat);
        }
        finally
        {
            if (graphics != null)
            {
                // The Graphics is disposed before the bitmap it draws on.
                graphics.Dispose();
            }
            if (bitmap != null)
            {
                bitmap.Dispose();
            }
        }
    }

    private void SaveMetafile(DrawableBase page, GraphicsUnit unit)
    {
        Bitmap referenceBitmap = null;
        Graphics referenceGraphics = null;
        System.IntPtr hdc = System.IntPtr.Zero;
        System.Drawing.Imaging.Metafile metafile = null;
        Graphics metafileGraphics = null;
        try
        {
            // A 1×1 bitmap at the canvas resolution only supplies the reference device context for
            // the metafile.
            referenceBitmap = new Bitmap(1, 1);
            referenceBitmap.SetResolution(resolution, resolution);
            referenceGraphics = Graphics.FromImage(referenceBitmap);
            hdc = referenceGraphics.GetHdc();
            // The metafile frame covers the page in pixel units and records straight into
            // outputStream.
            metafile = new System.Drawing.Imaging.Metafile(outputStream, hdc, new RectangleF(0f, 0f, (float)pageWidth, (float)pageHeight), MetafileFrameUnit.Pixel, MetafileExporter2.EmfKind);
            metafileGraphics = Graphics.FromImage(metafile);
            metafileGraphics.PageUnit = unit;
            ChartExportAdapter adapter = new ChartExportAdapter();
            adapter.Render((DrawingElement)page, metafileGraphics);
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
            // The device context must be released before referenceGraphics is disposed, because
            // GDI+ requires GetHdc to be paired with ReleaseHdc.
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
