/*
 * Renders a page as vector drawing commands, then writes it out as an EMF metafile or as a raster
 * image in the configured format. Text is the only content recorded: DrawString adjusts the
 * position for alignment, and DrawText packs transform, text, font, brush colour and position into
 * one batch on the page. Image drawing and clipping do nothing, and region filling throws.
 * SaveOutput wraps the accumulated state in a layout sized in points and paints it through
 * PagePainter onto either a metafile or a bitmap Graphics.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;

internal class EmfPageRenderer : PageRendererBase
{
    public EmfPageRenderer(int width, int height, ImageFormat format, ConverterSetting setting, Stream stream, ConverterContext context)
        : base(width, height, format, setting, stream, context)
    {
    }

    #region overrides

    /// <summary>
    /// No bitmap is kept by this renderer, so callers always receive null.
    /// </summary>
    public override Bitmap GetBitmap()
    {
        return null;
    }

    public override void DrawImage(Image image,
        Rectangle destRect,
        int srcX,
        int srcY,
        int srcWidth,
        int srcHeight,
        GraphicsUnit srcUnit)
    {
    }

    public override void FillRegion(
        Brush brush,
        Region region)
    {
        throw new NotSupportedException();
    }

    protected override void SetClip(Region region, CombineMode combineMode)
    {
        return;
    }

    protected override void DrawString(
        string text,
        Font font,
        Brush brush,
        float x,
        float y,
        float width,
        float height,
        StringFormat format)
    {
        // Brush and font are checked first because DrawText dereferences both unconditionally.
        if (brush == null)
        {
            throw new ArgumentNullException();
        }
        if (font == null)
        {
            throw new ArgumentNullException();
        }

        // Offsets are applied only when line alignment is not Near, so horizontal Alignment alone
        // has no effect on where text is drawn.
        if (format != null && format.LineAlignment != StringAlignment.Near)
        {
            float textWidth = 0, textHeight = 0;
            // Measuring is constrained to the layout box, and the result is compared against that
            // box to find the alignment offsets.
            var textSize = this.MeasureString(text, font, new SizeF(width, height));
            textWidth = width;
            textHeight = height;
            // An unbounded width leaves no box to align within, so both extents become zero, every
            // offset turns zero or negative, and the position stays as given.
            if (float.IsPositiveInfinity(width))
            {
                textWidth = textHeight = 0f;
            }

            bool isVertical = (format.FormatFlags & StringFormatFlags.DirectionVertical) == StringFormatFlags.DirectionVertical;
            if (isVertical)
            {
                throw new ArgumentNullException();
            }

            float offsetX = 0f, offsetY = 0f;
            if (format.LineAlignment == StringAlignment.Center)
            {
                offsetY = (textHeight - textSize.Height) / 2;
            }
            else if (format.LineAlignment == StringAlignment.Far)
            {
                offsetY = textHeight - textSize.Height;
            }

            if (format.Alignment == StringAlignment.Center)
            {
                // Example: box width 100 and measured width 40 give 30 for Center and 60 for Far.
                offsetX = (textWidth - textSize.Width) / 2;
            }
            else if (format.Alignment == StringAlignment.Far)
            {
                offsetX = textWidth - textSize.Width;
            }

            // Negative offsets, which occur when the text is larger than its box, are dropped so
            // the text is never shifted left of or above the given point.
            if (offsetX > 0f)
            {
                x += offsetX;
            }
            if (offsetY > 0f)
            {
                y += offsetY;
            }
        }

        this.DrawText(text, font, brush, x, y);
    }

    /// <summary>
    /// Point sizes pass through unchanged, while Pixel and Display sizes are converted at the
    /// horizontal DPI. Any other unit throws, so the 10-point starting value is never returned. The
    /// result is multiplied by m_Scale, so with a scale of 1 a 12-point font stays 12.
    /// </summary>
    private float GetFontSize(Font font)
    {
        float point = 10.0f;
        switch (font.Unit)
        {
            case GraphicsUnit.Point:
                point = font.Size;
                break;
            case GraphicsUnit.Pixel:
            case GraphicsUnit.Display:
                point = (float)MathUtil.PixelsToPoints((double)font.Size, (double)this.GetDpiX());
                break;
            default:
                throw new NotSupportedException();
        }
        return point * this.m_Scale;
    }

    protected override void DrawImage(float x, float y, float width, float height, Image image)
    {
        return;
    }

    #endregion

    #region Privates

    /// <summary>
    /// The batch records, in order, the current transform, the text, the resolved font, a solid
    /// brush and the anchor point. It is then added to the page as a single element.
    /// </summary>
    private void DrawText(
        string text,
        Font font,
        Brush brush,
        float x,
        float y)
    {
        var batch = new DrawingCommandBatch();
        batch.Add(PageRendererBase.ConvertMatrix(this.m_Graphics.GetTransform().Clone()));
        batch.Add(text);
        batch.Add(((FontResolver)ApplicationHost.GetInstance()).GetFont(font.Name, this.GetFontSize(font), font.Style));
        // Only solid brushes keep their colour; any other brush type is recorded as black.
        if (brush is SolidBrush)
        {
            batch.Add(BrushFactory.CreateSolid(((SolidBrush)brush).Color));
        }
        else
        {
            batch.Add(BrushFactory.CreateSolid(Color.Black));
        }
        // The font's ascent is added to y, moving the anchor down from the given top coordinate by
        // that amount before it is converted to page units.
        batch.Add(new PointF(
            this.ConvertToPage(x),
            this.ConvertToPage(y + batch.GetFont().GetAscent())));
        ((CommandSink)this.m_Page).AddElement((DrawingElement2)batch);
    }
    #endregion
    /// <summary>
    /// Returns the value unchanged, regardless of the dpi argument.
    /// </summary>
    internal override float ToPageUnits(float value, float dpi)
    {
        return value;
    }
    internal override float ToPageUnits(float value)
    {
        return this.ConvertToPage(value, this.GetDpiX());
    }

    public override GraphicsState GetPageContext()
    {
        if (this.m_Pen != null)
        {
            this.m_Pen.ScalePen();
        }

        // With no transform yet, a 0.75 uniform scale is created; an existing transform is scaled
        // by 0.75 instead.
        if (this.m_State.Transform == null)
        {
            this.m_State.Transform = new Transform(0.75f, 0f, 0f, 0.75f, 0f, 0f);
        }
        else
        {
            this.m_State.Transform.Scale(0.75f, 0.75f);
        }

        return this.m_State;
    }

    public override void SaveOutput()
    {
        // Width and height are converted separately with their own DPI, so unequal horizontal and
        // vertical resolutions yield a non-square scaling.
        var canvasWidth = (float)MathUtil.PixelsToPoints((double)this.m_Width, (double)this.GetDpiX());
        var canvasHeight = (float)MathUtil.PixelsToPoints((double)this.m_Height, (double)this.GetDpiY());
        var layout = new PageLayout(new SizeF(canvasWidth, canvasHeight), 0);

        ((CommandSink)layout).AddElement((DrawingElement2)this.m_State);
        var pageUnit = GraphicsUnit.Pixel;
        // Only the EMF format takes the metafile path; every other format is rasterized.
        if (this.m_Format.Equals(ImageFormat.Emf))
        {
            this.SaveAsMetafile(layout, pageUnit);
        }
        else
        {
            this.SaveAsImage(layout, pageUnit);
        }
    }

    private void SaveAsImage(PageLayout layout, GraphicsUnit pageUnit)
    {
        Bitmap bitmap = null;
        Graphics g = null;
        try
        {
            // The bitmap has the renderer's pixel size, and the finally block disposes Graphics
            // before the bitmap even when painting or saving throws.
            bitmap = new Bitmap(this.m_Width, this.m_Height);
            g = Graphics.FromImage(bitmap);
            g.PageUnit = pageUnit;
            var painter = new PagePainter();
            painter.Paint((DrawingElement2)layout, g);

            bitmap.Save(this.m_Stream, this.m_Format);
        }
        finally
        {
            g?.Dispose();
            bitmap?.Dispose();
        }
    }

    private void SaveAsMetafile(PageLayout layout, GraphicsUnit pageUnit)
    {
        Bitmap bitmap = null;
        Graphics gBitmap = null;
        IntPtr hdc = IntPtr.Zero;
        Metafile metafile = null;
        Graphics g = null;
        try
        {
            // The 1x1 bitmap exists only to supply a device context carrying m_Resolution for the
            // metafile constructor. The metafile frame is m_Width by m_Height in pixels.
            bitmap = new Bitmap(1, 1);
            bitmap.SetResolution(this.m_Resolution, this.m_Resolution);
            gBitmap = Graphics.FromImage(bitmap);
            // Metafile needs reference Graphics and DPI setting
            hdc = gBitmap.GetHdc();
            metafile = new Metafile(this.m_Stream, hdc, new RectangleF(0f, 0f, (float)this.m_Width, (float)this.m_Height), MetafileFrameUnit.Pixel, MetadorraRener.MetafileType);

            g = Graphics.FromImage(metafile);
            g.PageUnit = pageUnit;
            var painter = new PagePainter();
            painter.Paint((DrawingElement2)layout, g);
        }
        finally
        {
            metafile?.Dispose();
            g?.Dispose();
            // The handle must be released on the same Graphics that issued it, and before that
            // Graphics is disposed.
            if (hdc != IntPtr.Zero)
            {
                gBitmap.ReleaseHdc(hdc);
            }
            gBitmap?.Dispose();
            bitmap?.Dispose();
        }
    }
}
