/*
 * Turns text drawing calls into text elements on a canvas, then at save time renders that canvas
 * into either an EMF metafile or a raster image written to the output stream. DrawString works out
 * any alignment offset and hands off to DrawText, which builds the element from the current
 * state's transform, a resolved font and the brush colour, and adds it to the current container.
 * SaveExport wraps the canvas in a page sized in points and passes it to ElementRenderer through
 * one of two export paths chosen by the image format. Image drawing and clipping do nothing,
 * CreateBitmap returns null and FillRegion throws.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

internal class MetafileExporter : RenderBase
{
    public MetafileExporter(int width,
                   int height,
                   ImageFormat format,
                   MellaRio.Core.Converter.Exporting.EMF.ConverterSetting settings,
                   System.IO.Stream stream,
                   ExportContext context)
        : base(width, height, format, settings, stream, context)
    {
    }

    public override Bitmap CreateBitmap()
    {
        return null;
    }

    public override void DrawImage(Image image,
                     Rectangle destination,
                     int sourceX,
                     int sourceY,
                     int sourceWidth,
                     int sourceHeight,
                     GraphicsUnit unit)
    {
        return;
    }

    public override void FillRegion(Brush brush, Region region)
    {
        throw new NotSupportedException();
    }

    protected override void SetClip(Region region,
                       System.Drawing.Drawing2D.CombineMode mode)
    {
        return;
    }

    protected override void DrawString(string text, Font font, Brush brush,
               float x, float y, float width, float height,
               StringFormat format)
    {
        // Null brush or font is rejected before any measuring happens.
        if (brush == null)
        {
            throw new ArgumentNullException("spr2713.spr2249");
        }
        if (font == null)
        {
            throw new ArgumentNullException("spr2713.spr4951");
        }
        // Offsets are computed only when the vertical alignment is not Near, so a Near line
        // alignment also leaves the horizontal Alignment unapplied.
        if (format != null && format.LineAlignment != StringAlignment.Near)
        {
            SizeF measurement = this.MeasureString(text, font,
                                    new SizeF(width, height));
            float tempw = width, temph = height;
            // An unbounded width zeroes both box dimensions, which makes every offset zero or
            // negative, so the text stays at x, y.
            if (float.IsPositiveInfinity(width))
            {
                tempw = temph = 0;
            }
            if ((format.FormatFlags & StringFormatFlags.DirectionVertical) != 0)
            {
                throw new ArgumentNullException("spr2713.spr8182");
            }
            float offsetX = 0, offsetY = 0;
            // Example: a 100 by 40 box with text measured at 60 by 20 gives offsetX 20 and offsetY
            // 10 when both alignments are Center, or offsetY 20 for Far.
            if (format.LineAlignment == StringAlignment.Center)
            {
                offsetY = (temph - measurement.Height) / 2;
            }
            else if (format.LineAlignment == StringAlignment.Far)
            {
                offsetY = temph - measurement.Height;
            }
            if (format.Alignment == StringAlignment.Center)
            {
                offsetX = (tempw - measurement.Width) / 2;
            }
            else if (format.Alignment == StringAlignment.Far)
            {
                offsetX = tempw - measurement.Width;
            }
            // Negative offsets, which occur when the text is larger than the box, are dropped, so
            // the text is never moved left of x or above y.
            if (offsetX > 0)
            {
                x += offsetX;
            }
            if (offsetY > 0)
            {
                y += offsetY;
            }
        }
        this.DrawText(text, font, brush, x, y);
    }

    /// <summary>
    /// The scale argument is ignored and the length is returned unchanged.
    /// </summary>
    internal override float ScaleLength(float value, float scale)
    {
        return value;
    }
    /// <summary>
    /// Converts the length to points using the horizontal DPI only.
    /// </summary>
    internal override float ScaleLength(float value)
    {
        return this.ToPoints(value, GetDpiX());
    }

    /// <summary>
    /// Pixel and Display sizes are converted to points at the horizontal DPI, Point sizes are used
    /// as they are, and any other unit throws; the result is multiplied by FontSizeFactor.
    /// </summary>
    private float GetFontSize(Font font)
    {
        float radFontSize;
        switch (font.Unit)
        {
            case GraphicsUnit.Display:
            case GraphicsUnit.Pixel:
                radFontSize = (float)MathHelper.PixelsToPoints(font.Size, GetDpiX());
                break;
            case GraphicsUnit.Point:
                radFontSize = font.Size;
                break;
            default:
                throw new NotSupportedException();
        }
        return radFontSize * FontSizeFactor;
    }

    protected override void DrawImage(float x, float y,
                       float width, float height, Image image)
    {
        return;
    }

    private void DrawText(string text, Font font, Brush brush, float x, float y)
    {
        TextElement element = new TextElement();
        element.SetTransform(RenderBase.ToTransformMatrix(State.GetTransform().Clone()));
        element.SetText(text);
        element.SetFont(((FontResolver)ServiceHost.GetService()).ResolveFont(font.Name, GetFontSize(font), font.Style));
        // Only a SolidBrush carries its colour over; any other brush type fills the text black.
        SolidBrush solidBrush = brush as SolidBrush;
        if (solidBrush == null)
        {
            element.SetFill(ColorConverter.FromColor(Color.Black));
        }
        else
        {
            element.SetFill(ColorConverter.FromColor(solidBrush.Color));
        }
        // The resolved font's ascent is added to y before conversion, so the element sits one
        // ascent lower than the y passed in.
        element.SetPosition(new PointF(this.ToPixels(x), this.ToPixels(y + element.GetFont().GetAscent())));
        ((GraphicsContainer)CurrentContainer).Add(element);
    }

    public override DrawingGroup GetCanvas()
    {
        // The parent's canvas is requested first, so its scaling is applied as well; the returned
        // value is not used.
        if (Parent != null)
        {
            Parent.GetCanvas();
        }
        // Each call multiplies the transform by 0.75 again, so two calls leave a scale of 0.5625
        // rather than 0.75.
        if (Canvas.GetTransform() == null)
        {
            Canvas.SetTransform(new TransformMatrix(.75f, 0, 0, .75f, 0, 0));
        }
        else
        {
            Canvas.GetTransform().Scale(0.75f, 0.75f);
        }
        return Canvas;
    }

    public override void SaveExport()
    {
        // The page size is the pixel size converted to points, with width and height using their
        // own DPI axes.
        float w = (float)MathHelper.PixelsToPoints(Width, GetDpiX());
        float h = (float)MathHelper.PixelsToPoints(Height, GetDpiY());

        DrawingPage file
            = new DrawingPage(new SizeF(w, h), 0);

        file.Add(Canvas);

        GraphicsUnit gu = GraphicsUnit.Pixel;

        // Only Emf takes the metafile path; every other format is rasterised and saved as a
        // bitmap.
        if (Format.Equals(ImageFormat.Emf))
        {
            this.ExportToEmf(file, gu);
            return;
        }

        this.ExportToBitmap(file, gu);
    }

    private void ExportToBitmap(DrawingPage page, GraphicsUnit unit)
    {
        Bitmap bm = null;
        System.Drawing.Graphics g = null;
        try
        {
            // The bitmap is Width by Height pixels, and both it and its Graphics are disposed in
            // the finally block even if rendering or saving throws.
            bm = new Bitmap(Width, Height);
            g = System.Drawing.Graphics.FromImage(bm);
            g.PageUnit = unit;
            ElementRenderer renderer = new ElementRenderer();
            renderer.Render(page, g);
            bm.Save(OutputStream, Format);
        }
        finally
        {
            if (g != null)
            {
                g.Dispose();
            }
            if (bm != null)
            {
                bm.Dispose();
            }
        }
    }

    private void ExportToEmf(DrawingPage page, GraphicsUnit unit)
    {
        Bitmap bm = null;
        System.Drawing.Graphics g = null;
        IntPtr hdc = IntPtr.Zero;
        System.Drawing.Imaging.Metafile mf = null;
        System.Drawing.Graphics mf_g = null;
        try
        {
            // The 1 by 1 bitmap exists only to supply a device context at Resolution DPI as the
            // metafile's reference; the metafile frame itself is Width by Height pixels.
            bm = new Bitmap(1, 1);
            bm.SetResolution(Resolution, Resolution);
            g = System.Drawing.Graphics.FromImage(bm);
            hdc = g.GetHdc();
            mf = new System.Drawing.Imaging.Metafile(OutputStream, hdc,
                           new RectangleF(0, 0, Width, Height),
                           MetafileFrameUnit.Pixel,
                           EmfImageExporter.MetafileType);
            mf_g = System.Drawing.Graphics.FromImage(mf);
            mf_g.PageUnit = unit;
            ElementRenderer renderer = new ElementRenderer();
            renderer.Render(page, mf_g);
        }
        finally
        {
            if (mf != null)
            {
                mf.Dispose();
            }
            if (mf_g != null)
            {
                mf_g.Dispose();
            }
            // The device context is released only if it was obtained, and this happens before its
            // Graphics is disposed, because GetHdc must be paired with ReleaseHdc.
            if (hdc != IntPtr.Zero)
            {
                g.ReleaseHdc(hdc);
            }
            if (g != null)
            {
                g.Dispose();
            }
            if (bm != null)
            {
                bm.Dispose();
            }
        }
    }
}
