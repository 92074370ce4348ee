/*
 * Collects text drawn through it as shapes and then writes them out as an EMF metafile or as a
 * bitmap in the requested format. DoDrawString shifts the draw point for the string format's
 * alignment. DrawText then records a TextElement in the shared shapes list. Each element holds the
 * current transform, the font, the colour and the converted position. RenderToImage sizes a
 * RenderTarget in points and adds the clone layer from GetTransform. It then passes the target to
 * SceneDrawer, which draws onto a metafile or bitmap that is written to stream. Images, region
 * fills and clipping are ignored or rejected.
 */
using System;
using System.Drawing.Imaging;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using MellaRio.Core.Converter.Exporting.EMF;

internal class EmfPageRenderer : GraphicsRendererBase
{
    public EmfPageRenderer(int pageWidth, int pageHeight, ImageFormat outPutFormat, ConverterSetting setting, System.IO.Stream stream, IPageSink worksheet) : base(pageWidth, pageHeight, outPutFormat, setting, stream, worksheet)
    {
        
    }

    /// <summary>
    /// Returns null; output reaches callers only through the stream written by RenderToImage.
    /// </summary>
    public override Bitmap GetBitmap()
    {
        return null;
    }

    /// <summary>
    /// Image drawing is a no-op, so this overload adds nothing to the shapes.
    /// </summary>
    public override void DrawImage(Image image, Rectangle srcRect, int destX, int destY, int destWidth, int destHeight, GraphicsUnit srcUnit)
    {

    }

    public override void FillRegion(Brush brush, Region region)
    {
        // Region fills are rejected, so callers must avoid them with this renderer.
        throw new System.NotSupportedException();
    }

    /// <summary>
    /// Clip requests are ignored and leave no trace in the output.
    /// </summary>
    protected override void CombineClip(Region region, CombineMode mode)
    {
    }

    protected override void DoDrawString(string s, Font font, Brush brush, float x, float y, float width, float height, StringFormat format)
    {
        if (brush == null) throw new ArgumentNullException("brush");
        if (font == null) throw new ArgumentNullException("font");
        // Offsets are computed only when a format is given and its line alignment is not Near.
        // With Near line alignment, even a Center or Far horizontal alignment leaves x unchanged.
        if (format != null && format.LineAlignment != StringAlignment.Near)
        {
            SizeF rect = MeasureString(s, font, new SizeF(width, height));
            // An unbounded width sets both width and height to zero. The Center and Far offsets
            // then come out negative and are dropped below, so the text stays at x, y.
            if (float.IsPositiveInfinity(width))
                width = height = 0;
            // Vertical text direction is refused with an exception.
            if ((format.FormatFlags & StringFormatFlags.DirectionVertical) != 0)
                throw new ArgumentNullException("format");
            float offsetX = 0;
            float offsetY = 0;
            // Example: a width of 100 and a measured width of 40 give an offsetX of 30 for Center
            // and 60 for Far.
            if (format.Alignment == StringAlignment.Center)
                offsetX = (width - rect.Width) / 2;
            else if (format.Alignment == StringAlignment.Far)
                offsetX = width - rect.Width;
            if (format.LineAlignment == StringAlignment.Center)
                offsetY = (height - rect.Height) / 2;
            else if (format.LineAlignment == StringAlignment.Far)
                offsetY = height - rect.Height;
            // Negative offsets, from text larger than its box, are skipped, so text is never moved
            // left of or above the given point.
            if (offsetX > 0)
                x += offsetX;
            if (offsetY > 0)
                y += offsetY;
        }

        DrawText(s, font, brush, x, y);
    }

    /// <summary>
    /// Converts the font size to points and scales it by PointFactor. Display and Pixel units both
    /// convert with the horizontal DPI, Point is used as is, and any other unit throws.
    /// </summary>
    float CalcEmSize(Font font)
    {
        float fontSize;
        switch (font.Unit)
        {
            case GraphicsUnit.Display:
                fontSize = (float)NumericHelper.ToPoints(font.Size, GetDpiX());
                break;
            case GraphicsUnit.Pixel:
                fontSize = (float)NumericHelper.ToPoints(font.Size, GetDpiX());
                break;
            case GraphicsUnit.Point:
                fontSize = font.Size;
                break;
            default:
                throw new NotSupportedException();
        }
        return fontSize * PointFactor;
    }
    protected override void DrawImage(float x, float y, float width, float height, Image image)
    {
    }
    /// <summary>
    /// Builds one TextElement from a clone of the current transform, the text, a registry font and
    /// a colour, then appends it to shapes. Brushes other than SolidBrush are drawn in black.
    /// </summary>
    void DrawText(string text, Font font, Brush brush, float x, float y)
    {

        TextElement shape = new TextElement();
        var transform = ToAffineMatrix(state.GetTransformMatrix().Clone());
        shape.Add(transform);
        shape.Add(text);
        var fontName = ((FontRegistry)ServiceLocator.GetService()).CreateFont(font.Name, CalcEmSize(font), font.Style);
        shape.Add(fontName);
        SolidBrush solidBrush = brush as SolidBrush;
        if (solidBrush == null)
        {
            shape.Add(ColorConverter2.FromColor(System.Drawing.Color.Black));
        }
        else
            shape.Add(ColorConverter2.FromColor(solidBrush.Color));
        // The font's descent is added to y before the conversion, so the element's y is offset by
        // the descent of the font just created.
        shape.Add(new PointF(UnitChange(x), UnitChange(y + shape.GetFont().GetDescent())));
        shapes.Add(shape);
    }

    /// <summary>
    /// Returns y unchanged; t is not used.
    /// </summary>
    internal override float Y(float y, float t)
    {
        return y;
    }

    internal override float Width(float x)
    {
        return UnitChange(x, GetDpiX());
    }
    void DrawPath(Pen pen, Brush brush, GraphicsPath path)
    {
    }
    /// <summary>
    /// Updates the inner renderer first when one exists. The clone's matrix is then set to, or
    /// scaled by, 0.75 on both axes, so each call compounds: a second call yields 0.5625.
    /// </summary>
    public override ColorLayer GetTransform()
    {
        if (innerRenderer != null)
            innerRenderer.GetTransform();
        if (clone.GetMatrix() == null)
        {
            clone.SetMatrix(new AffineMatrix(0.75f, 0, 0, 0.75f, 0, 0));
        }
        else
            clone.GetMatrix().Scale(0.75f, 0.75f);
        return clone;
    }


    public override void RenderToImage()
    {
        // Document pixel sizes are converted to points, using the horizontal DPI for width and the
        // vertical DPI for height.
        float width = (float)NumericHelper.ToPoints(docWidth, GetDpiX());
        float height = (float)NumericHelper.ToPoints(docHeight, GetDpiY());
        RenderTarget drawer = new RenderTarget(new SizeF(width, height),0);
        drawer.Add(clone);
        var unitType = GraphicsUnit.Pixel;
        if (imageFormat.Equals(ImageFormat.Emf))
            DrawPath(drawer, unitType);
        else
            DrawBitmap(drawer, unitType);
    }

    /// <summary>
    /// Draws onto a document-sized bitmap and encodes it to stream in imageFormat.
    /// </summary>
    void DrawBitmap(RenderTarget drawer, GraphicsUnit pu)
    {
        using (Bitmap bitmap = new Bitmap(docWidth, docHeight))
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            graphics.PageUnit = pu;
            SceneDrawer sceneDrawer = new SceneDrawer();
            sceneDrawer.DrawShapes(drawer, graphics);
            bitmap.Save(stream, imageFormat);
        }
    }
    /// <summary>
    /// A 1x1 bitmap at MetafileDpiX on both axes supplies the reference device context. The
    /// metafile is then recorded into stream with a frame of docWidth by docHeight pixels.
    /// </summary>
    void DrawPath(RenderTarget drawer, GraphicsUnit pu)
    {
        Bitmap bitmap = null;
        Graphics bitmapGraphics = null;
        System.IntPtr hDC = System.IntPtr.Zero;
        Metafile metafile = null;
        Graphics graphics = null;
        try
        {
            bitmap = new Bitmap(1, 1);
            bitmap.SetResolution((float)MetafileDpiX, (float)MetafileDpiX);
            bitmapGraphics = Graphics.FromImage(bitmap);
            hDC = bitmapGraphics.GetHdc();
            metafile = new Metafile(stream, hDC, new RectangleF(0, 0, docWidth, docHeight), MetafileFrameUnit.Pixel, EmfPageRenderer2.MetafileEmfType);
            graphics = Graphics.FromImage(metafile);
            graphics.PageUnit = pu;
            SceneDrawer sceneDrawer = new SceneDrawer();
            sceneDrawer.DrawShapes(drawer, graphics);
        }
        finally
        {
            // Each cleanup step is guarded, so a failure partway through the try block frees only
            // what was created. The device context handle is released before bitmapGraphics is
            // disposed.
            if (metafile != null)
                metafile.Dispose();
            if (graphics != null)
                graphics.Dispose();
            if (hDC != System.IntPtr.Zero)
                bitmapGraphics.ReleaseHdc(hDC);
            if (bitmapGraphics != null)
                bitmapGraphics.Dispose();
            if (bitmap != null)
                bitmap.Dispose();
        }
    }
}
