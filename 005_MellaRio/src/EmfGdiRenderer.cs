/*
 * Records text drawing into a page model and writes the page out as an EMF metafile or as a raster
 * image. CoteMeasureString shifts the text inside its box for the requested alignment, and
 * drawString turns it into a TextDrawCommand that carries the current graphics matrix, font,
 * colour and a position in image units, then appends it to the shared image container. Render
 * sizes a PageDocument in points from the pixel dimensions and attaches the current transform. An
 * ElementPainter then replays the page either into a metafile recorded on the output stream or
 * onto a bitmap that is saved to it.
 */
using System;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing;
using System.IO;
using System.Drawing.Printing;

using MellaRio.Core.Converter.Exporting;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Converter.Exporting.XPS;

internal class EmfGdiRenderer : ImageRendererBase
{
    #region Constructors
    public EmfGdiRenderer(int width, int height, ImageFormat format, ConverterSetting setting, Stream stream, RenderContext device)
        : base(width, height, format, setting, stream, device)
    {

    }
    #endregion

    #region Methods
    public override Bitmap GetBitmap()
    {
        return null;
    }

    public override void RenderImage(Image image, Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit srcUnit)
    {

    }
    public override void FillRegion(Brush brush, Region region)
    {
        throw new NotSupportedException();
    }

    protected override void CoteApply(Region _r1, CombineMode _cm)
    {            
    }
    protected override void CoteMeasureString(string s, Font font, Brush brush, float x, float y, float width, float height, StringFormat format)
    {
        // Offsets stay zero unless a format with a non-Near line alignment is given, so in every
        // other case the text is drawn at the caller's x and y.
        float leftAlignment = 0f, topAlignment = 0f, rangWidth = 0f, rangHeight = 0f;
        SizeF stringSize;

        if (brush == null) throw new ArgumentNullException(ExceptionMessage.ParameterEmpty + "brush");
        if (font == null) throw new ArgumentNullException(ExceptionMessage.ParameterEmpty + "font");

        if (format != null && format.LineAlignment != StringAlignment.Near)
        {
            stringSize = MeasureString(s, font, new SizeF(width, height));
            rangWidth = width;
            rangHeight = height;
            // With an unbounded width the range becomes 0 by 0, so centre and far offsets turn
            // negative and are discarded below, leaving the text at its origin.
            if (float.IsPositiveInfinity(width))
            {
                rangWidth = rangHeight = 0f;
            }

            if ((format.FormatFlags & StringFormatFlags.DirectionVertical) != 0)
            {
                throw new ArgumentNullException(ExceptionMessage.ParameterEmpty + "format");
            }

            if (format.LineAlignment == StringAlignment.Center)
            {
                topAlignment = (rangHeight - stringSize.Height) / 2.0f;
            }
            else if (format.LineAlignment == StringAlignment.Far)
            {
                topAlignment = rangHeight - stringSize.Height;
            }

            if (format.Alignment == StringAlignment.Center)
            {
                // For example, a 200-wide box and text 80 wide give (200 - 80) / 2 = 60, so x
                // moves right by 60.
                leftAlignment = (rangWidth - stringSize.Width) / 2.0f;
            }
            else if (format.Alignment == StringAlignment.Far)
            {
                leftAlignment = rangWidth - stringSize.Width;
            }

            // Only positive offsets are applied, so text larger than its box is never moved left
            // of or above its origin.
            if (leftAlignment > 0f)
            {
                x = x + leftAlignment;
            }
            if (topAlignment > 0f)
            {
                y = y + topAlignment;
            }
        }
        drawString(s, font, brush, x, y);
    }
    /// <summary>
    /// Returns the font size in points, scaled by fontScale: point fonts pass through, pixel and
    /// display fonts are converted using the horizontal DPI, and any other unit throws
    /// NotSupportedException.
    /// </summary>
    private float GetEmfUnitSize(Font font)
    {
        float size;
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
    protected override void CoteDrawImage(float x, float y, float width, float height, Image image)
    {
    }
    /// <summary>
    /// Builds one text command from the current graphics matrix, a font from the located
    /// FontFactory sized by GetEmfUnitSize, and the brush colour, then adds it to the page content.
    /// </summary>
    private void drawString(string _s, Font _f, Brush _b, float _x, float _y)
    {
        TextDrawCommand _e;
        _e = new TextDrawCommand();
        _e.Transform = ToAffineTransform(graphicsState.GetMatrix().Clone());
        _e.Text = _s;
        _e.Font = ((FontFactory)ServiceLocator.GetInstance()).CreateFont(_f.Name, GetEmfUnitSize(_f), _f.Style);

        // Only a SolidBrush supplies its colour, and every other brush type is recorded as black.
        if (_b is System.Drawing.SolidBrush)
        {
            _e.Color = ColorHelper.FromColor(((SolidBrush)_b).Color);
        }
        else
        {
            _e.Color = ColorHelper.FromColor(Color.Black);
        }
        // The font's indent is added to y before both coordinates are converted to image units.
        _e.Point = new PointF(ToImageUnits(_x), ToImageUnits(_y + _e.Font.GetIndent()));

        ((ContentContainer)image).Add(_e);
    }
    internal override float CoteConvertXSize(float _s,float _drawpage)
    {
        return _s;
    }
    /// <summary>
    /// Unlike the two-argument overload, which returns the size unchanged, this one converts it to
    /// image units at the horizontal DPI.
    /// </summary>
    internal override float CoteConvertXSize(float _s)
    {
        return ToImageUnits(_s, GetDpiX());
    }
    private void CoteDrawPath(System.Drawing.Pen _p, Brush _b, System.Drawing.Drawing2D.GraphicsPath _gp)
    {
        
    }
    /// <summary>
    /// Clears any saved transforms, then creates a 0.75 uniform scale matrix when none exists, or
    /// otherwise calls Scale(0.75, 0.75) on the existing one.
    /// </summary>
    public override GraphicsTransform GetTransform()
    {
        if (transformStack != null)
        {
            transformStack.Clear();
        }
        if (currentTransform.Matrix == null)
        {
            currentTransform.Matrix = new AffineTransform(0.75f, 0, 0, 0.75F, 0, 0);
        }
        else
        {
            currentTransform.Matrix.Scale(0.75f, 0.75F);
        }
        return currentTransform;
    }
    /// <summary>
    /// The page is sized in points from the pixel dimensions, with separate horizontal and vertical
    /// DPI, and is then painted in pixel page units.
    /// </summary>
    public override void Render()
    {
        float width = (float)UnitConverter.PixelsToPoints(imageWidth, GetDpiX());
        float height = (float)UnitConverter.PixelsToPoints(imageHeight, GetDpiY());
        PageDocument page = new PageDocument(new SizeF(width, height), 0);
        page.Add(currentTransform);
        GraphicsUnit graphicsUnit = GraphicsUnit.Pixel;

        if (imageFormat.Equals(ImageFormat.Emf))
        {
            TryToSave(page, graphicsUnit);
            return;
        }
        CommonSave(page, graphicsUnit);
    }
    /// <summary>
    /// Paints the page onto a bitmap of the image size and saves that bitmap to the output stream
    /// in the configured format, disposing the Graphics before its bitmap.
    /// </summary>
    private void CommonSave(PageDocument page, GraphicsUnit graphicsUnit)
    {
        System.Drawing.Bitmap virtualBmp = null;
        System.Drawing.Graphics graphics = null;
        try
        {
            virtualBmp = new System.Drawing.Bitmap(imageWidth, imageHeight);
            graphics = System.Drawing.Graphics.FromImage(virtualBmp);
            graphics.PageUnit = graphicsUnit;
            ElementPainter painter = new ElementPainter();
            painter.Paint(page, graphics);
            virtualBmp.Save(imageStream, imageFormat);
        }
        finally
        {
            if (graphics != null)
            {
                graphics.Dispose();
            }
            if (virtualBmp != null)
            {
                virtualBmp.Dispose();
            }
        }
    }
    /// <summary>
    /// Records the page as an EMF metafile written to the output stream, framed as imageWidth by
    /// imageHeight pixels.
    /// </summary>
    private void TryToSave(PageDocument page, GraphicsUnit graphicsUnit)
    {
        System.Drawing.Bitmap virtualBmp = null;
        System.Drawing.Graphics virtualGraphics = null;
        IntPtr ip = IntPtr.Zero;
        System.Drawing.Imaging.Metafile mf = null;
        System.Drawing.Graphics graphics = null;
        try
        {
            // A 1x1 bitmap at ImageResolution serves only as the reference device whose HDC the
            // metafile is created against.
            virtualBmp = new System.Drawing.Bitmap(1, 1);
            virtualBmp.SetResolution(ImageResolution, ImageResolution);

            virtualGraphics = System.Drawing.Graphics.FromImage(virtualBmp);
            ip = virtualGraphics.GetHdc();

            mf = new System.Drawing.Imaging.Metafile(imageStream, ip, new System.Drawing.RectangleF(0, 0,
                imageWidth, imageHeight), System.Drawing.Imaging.MetafileFrameUnit.Pixel, MetafileFlags.DefaultEmfType);
            graphics = System.Drawing.Graphics.FromImage(mf);
            graphics.PageUnit = graphicsUnit;

            ElementPainter painter = new ElementPainter();
            painter.Paint(page, graphics);
        }
        finally
        {
            if (mf != null)
            {
                mf.Dispose();
            }
            if (graphics != null)
            {
                graphics.Dispose();
            }
            // The HDC must be released before the Graphics that issued it is disposed.
            if (ip != IntPtr.Zero)
            {
                virtualGraphics.ReleaseHdc(ip);
            }
            if (virtualGraphics != null)
            {
                virtualGraphics.Dispose();
            }
            if (virtualBmp != null)
            {
                virtualBmp.Dispose();
            }
        }
    }

    #endregion
}
