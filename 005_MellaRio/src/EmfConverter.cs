/*
 * Records text drawing as commands in a drawing tree and writes the result to a stream as EMF or
 * as a bitmap. The string CallExecute shifts the origin for centre or far alignment. DrawString
 * then packs a copy of the current matrix, the text, a font descriptor, a colour and a position
 * into a DrawCommand added to _root. Save converts the pixel page size to points and wraps
 * _transform in a PageSurface. It then renders the page through a GraphicsRenderer onto a metafile
 * or a bitmap, chosen by _imageFormat.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;

#region EXCEL2EMF

//core of rendering sheet to emf

internal class EmfConverter : GraphicsRendererBase
{
    #region Instances

    public EmfConverter(int width, int height, ImageFormat format, ConverterSetting cs, Stream ms, RenderContext timer)
        : base(width, height, format, cs, ms, timer)
    {

    }

    #endregion

    #region Overriders

    public override Bitmap TextRender()
    {
        return null;
    }

    public override void CallExecute(Image img, Rectangle destRect, int destX, int destY, int destWidth, int destHeight, GraphicsUnit UnitGraphics)
    {

    }

    public override void CallExecute(Brush brush, Region context)
    {
        throw new NotSupportedException();
    }

    protected override void CallExecute(Region region, CombineMode combineMode)
    {

    }


    protected override void CallExecute(string s, Font font, Brush brush, float x, float y, float width, float height, StringFormat format)
    {
        // validate parameters
        if (brush == null)
        {
            throw new ArgumentNullException("brush");
        }
        if (font == null)
        {
            throw new ArgumentNullException("font");
        }
        //adjust calculate text layout
        if (format != null && (format.LineAlignment != StringAlignment.Near || format.Alignment != StringAlignment.Near))
        {
            // Offsets compare the measured text with the layout box; with width 100 and text 40
            // wide, Center gives offsetX 30 and Far gives 60.
            SizeF stringSize = RenderStringSize(s, font, new SizeF(width, height));
            float renderingWidth = width;
            float renderingHeight = height;
            // An unbounded width zeroes both box dimensions, so any centre or far offset comes out
            // negative and is dropped below.
            if (float.IsPositiveInfinity(width))
            {
                renderingWidth = renderingHeight = 0f;
            }
            // Vertical text is rejected here, after measuring and before any offset is used.
            if ((format.FormatFlags & StringFormatFlags.DirectionVertical) != 0)
            {
                throw new ArgumentNullException("format");
            }
            float offsetX = 0f;
            float offsetY = 0f;
            switch (format.Alignment)
            {
                //adjust horizontal
                case StringAlignment.Center:
                    offsetX = (renderingWidth - stringSize.Width) / 2;
                    break;
                case StringAlignment.Far:
                    offsetX = renderingWidth - stringSize.Width;
                    break;
                default:
                    break;
            }
            switch (format.LineAlignment)
            {
                //adjust vertical
                case StringAlignment.Center:
                    offsetY = (renderingHeight - stringSize.Height) / 2;
                    break;
                case StringAlignment.Far:
                    offsetY = renderingHeight - stringSize.Height;
                    break;
                default:
                    break;
            }
            // Only positive offsets move the text, so a string larger than its box stays at the
            // given origin instead of shifting left or up.
            x = offsetX > 0 ? x + offsetX : x;
            y = offsetY > 0 ? y + offsetY : y;
        }
        //draw
        DrawString(s, font, brush, x, y);
    }

    /// <summary>
    /// Pixel and display sizes go through the horizontal DPI to points, point sizes pass through,
    /// and both are multiplied by _scaleFactor; any other unit throws NotSupportedException.
    /// </summary>
    private float GetFontPointSize(Font f)
    {
        float sz = 0;

        switch (f.Unit)
        {
            case GraphicsUnit.Pixel:
            case GraphicsUnit.Display:
                sz = (float)UnitConverter.PixelsToPoints((double)f.Size, (double)GetDpiX());
                break;
            case GraphicsUnit.Point:
                sz = (f.Size);
                break;
            default:
                throw new NotSupportedException();
        }

        return sz * _scaleFactor;
    }

    private void DrawString(String s, Font font, Brush brush, float x, float y)
    {
        DrawCommand ef = new DrawCommand();

        // A clone of the current state matrix is stored, so the command keeps the transform in
        // force at the time of the call.
        ef.NewElement(GraphicsRendererBase.ToRenderTransform(_graphicsState.GetMatrix().Clone()));
        ef.NewElement(s);
        ef.NewElement(((FontMapper)ServiceLocator.GetInstance()).GetFontDescriptor(font.Name, GetFontPointSize(font), font.Style));

        // Only a solid brush contributes its colour; any other brush type yields black text.
        if (brush is SolidBrush)
        {
            ef.NewElement(ColorFactory.GetTextColor(((SolidBrush)brush).Color));
        }
        else
        {
            ef.NewElement(ColorFactory.GetTextColor(System.Drawing.Color.Black));
        }

        // The font ascent is added to y so the point sits on the baseline rather than the top of
        // the text box, and both coordinates are then scaled to device units.
        ef.NewElement(new System.Drawing.PointF(this.ScaleToDevice(x), this.ScaleToDevice(y + ef.GetFont().GetAscent())));

        ((IDrawingContainer)_root).Add((IDrawable)ef);
    }

    /// <summary>
    /// The one-argument overload scales by the horizontal DPI, while the directional overload below
    /// returns the size unchanged.
    /// </summary>
    internal override float AdjustZoom(float size)
    {
        return this.ScaleToDevice(size, GetDpiX());
    }

    internal override float AdjustZoom(float size, float direction)
    {
        return size;
    }




    protected override void CallExecute(float point1x, float point1y, float point2x, float point2y, Image image)
    {

    }

    private void Draw(Pen pen, Brush brush, GraphicsPath path)
    {

    }

    public override RenderTransform GetTransform()
    {
        if (_parentRenderer != null)
        {
            _parentRenderer.GetTransform();
        }

        // With no matrix yet, a 0.75 uniform scale is installed; otherwise the existing matrix is
        // scaled again, so two calls compound to 0.5625.
        if (MatrixTransform.AreEqual(_transform.GetMatrix(), (MatrixTransform)null))
        {
            _transform.SetMatrix(new MatrixTransform(0.75f, 0f, 0f, 0.75f, 0f, 0f));
        }
        else
        {
            _transform.GetMatrix().Scale(0.75f, 0.75f);
        }

        return _transform;
    }

    public override void Save()
    {
        // The page is sized in points from the pixel width and height and each axis's DPI, and it
        // holds _transform as its only content.
        float pageWidth = (float)UnitConverter.PixelsToPoints((double)_width, (double)GetDpiX());
        float pageHeight = (float)UnitConverter.PixelsToPoints((double)_height, (double)GetDpiY());
        PageSurface page = new PageSurface(new SizeF(pageWidth, pageHeight), 0);
        ((IDrawingContainer)page).Add((IDrawable)_transform);
        GraphicsUnit unit = GraphicsUnit.Pixel;

        // Only the EMF format takes the metafile path; every other format is written as a raster
        // image in that format.
        if (_imageFormat.Equals((object)ImageFormat.Emf))
        {
            SaveAsMetafile(page, unit);
            return;
        }

        SaveAsBitmap(page, unit);
    }

    private void SaveAsBitmap(PageSurface page, GraphicsUnit unit)
    {
        Bitmap bitmap = null;
        Graphics graphics = null;
        try
        {
            // The bitmap matches the pixel size of the output, and the finally block disposes the
            // graphics before the bitmap it draws on.
            bitmap = new Bitmap(_width, _height);
            graphics = Graphics.FromImage(bitmap);
            graphics.PageUnit = unit;
            GraphicsRenderer renderer = new GraphicsRenderer();
            renderer.Render((IDrawable)page, graphics);
            bitmap.Save(_stream, _imageFormat);
        }
        finally
        {
            if (graphics != null)
                graphics.Dispose();
            if (bitmap != null)
                bitmap.Dispose();
        }
    }

    private void SaveAsMetafile(PageSurface page, GraphicsUnit unit)
    {
        Bitmap bitmap = null;
        Graphics graphics = null;
        IntPtr hdc = IntPtr.Zero;
        Metafile metafile = null;
        Graphics metafileGraphics = null;
        try
        {
            // The 1x1 bitmap only provides a reference device context at _resolution; the metafile
            // itself gets a frame of _width by _height pixels and writes into _stream.
            bitmap = new Bitmap(1, 1);
            bitmap.SetResolution(_resolution, _resolution);
            graphics = Graphics.FromImage(bitmap);
            hdc = graphics.GetHdc();
            metafile = new Metafile(_stream, hdc, new RectangleF(0f, 0f, (float)_width, (float)_height), MetafileFrameUnit.Pixel, MetafileOptions.DefaultEmfType);
            metafileGraphics = Graphics.FromImage(metafile);
            metafileGraphics.PageUnit = unit;
            GraphicsRenderer renderer = new GraphicsRenderer();
            renderer.Render((IDrawable)page, metafileGraphics);
        }
        finally
        {
            if (metafile != null)
                metafile.Dispose();
            if (metafileGraphics != null)
                metafileGraphics.Dispose();
            // The device context is handed back to graphics before graphics is disposed, and hdc
            // stays zero if GetHdc was never reached.
            if (hdc != IntPtr.Zero)
                graphics.ReleaseHdc(hdc);
            if (graphics != null)
                graphics.Dispose();
            if (bitmap != null)
                bitmap.Dispose();
        }
    }

    #endregion

}
#endregion
