/*
 * Renders a page to a stream, either as an EMF metafile or as a bitmap in another image format.
 * Text calls validate the font and brush, shift the origin for alignment, then queue a DrawCommand
 * on the canvas hzk. Render builds a PageDescriptor sized from hzr and hzs, attaches the transform
 * hzj and hands the page to an OperationPainter. The painter draws onto a Graphics for a bitmap or
 * a metafile. Several drawing overrides have empty bodies, so image, clip and region calls produce
 * nothing here.
 */
using System;
using System.Drawing.Imaging;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

internal class EmfPageRenderer : GraphicsRendererBase
{
    public EmfPageRenderer(int width, int height, ImageFormat format, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting, Stream output, RenderContext context) : base(width, height, format, setting, output, context)
    {

    }

    public override Bitmap __n5feceb66ffc86f38d952786c()
    {
        return null;
    }

    public override void __n5feceb66ffc86f38d952786c(Image image, Rectangle destination, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit unit)
    {
    }

    public override void __n5feceb66ffc86f38d952786c(Brush brush, Region region)
    {
        throw new NotSupportedException();
    }

    protected override void __n5feceb66ffc86f38d952786c(Region region, CombineMode mode)
    {
    }

    protected override void __n5feceb66ffc86f38d952786c(string text, Font font, Brush brush, float x, float y, float width, float height, StringFormat format)
    {
        // A null brush or font throws ArgumentNullException before any layout work.
        if (brush == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("108378became_EXISTS_4182_5", 18));
        }
        if (font == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("108432became_EXISTS_4182_5", 18));
        }

        // Alignment only runs when a format is given and its line alignment is not Near; otherwise
        // the text is drawn at (x, y) unchanged.
        if (format != null && format.LineAlignment != StringAlignment.Near)
        {
            SizeF textSize = iad(text, font, new SizeF(width, height));
            float layoutWidth = width;
            float layoutHeight = height;

            // An infinite width makes both layout dimensions zero. Centre and Far offsets then
            // come out zero or negative, and the checks below discard them.
            if (float.IsPositiveInfinity(width))
            {
                layoutWidth = layoutHeight = 0f;
            }

            // Vertical text direction is rejected with an exception.
            if ((format.FormatFlags & StringFormatFlags.DirectionVertical) != 0)
            {
                throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("108396became_EXISTS_4182_5", 18));
            }

            float offsetX = 0f;
            float offsetY = 0f;

            if (format.LineAlignment == StringAlignment.Center)
            {
                // Example: a layout height of 100 and a text height of 20 give offsetY = 40.
                offsetY = (layoutHeight - textSize.Height) / 2f;
            }
            else
            {
                if (format.LineAlignment == StringAlignment.Far)
                {
                    offsetY = layoutHeight - textSize.Height;
                }
            }

            if (format.Alignment == StringAlignment.Center)
            {
                offsetX = (layoutWidth - textSize.Width) / 2f;
            }
            else
            {
                if (format.Alignment == StringAlignment.Far)
                {
                    offsetX = layoutWidth - textSize.Width;
                }
            }

            // Only positive offsets move the origin, so text larger than its box keeps its
            // original x or y instead of shifting left or up.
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
        // Point sizes are used as they are, and Pixel or Display sizes are converted through
        // UnitConverter.aulp. Any other unit throws, and the result is multiplied by hzf.
        if (font.Unit == GraphicsUnit.Point)
        {
            size = font.Size;
        }
        else if (font.Unit == GraphicsUnit.Pixel || font.Unit == GraphicsUnit.Display)
        {
            size = (float)UnitConverter.aulp((double)font.Size, (double)__n4fc82b26aecb47d2868c4efb());
        }
        else
        {
            throw new NotSupportedException();
        }
        return size * hzf;
    }

    protected override void __n5feceb66ffc86f38d952786c(float x, float y, float width, float height, Image image)
    {
    }

    private void DrawText(string text, Font font, Brush brush, float x, float y)
    {
        DrawCommand command = new DrawCommand();
        // The command receives, in order, a cloned transform from hzg.jyz(), the text, the font
        // resolved from FontRegistry and a colour.
        command.__n7b1a278f5abe8e9da907fc9c(GraphicsRendererBase.iad(hzg.jyz().Clone()));
        command.__n7b1a278f5abe8e9da907fc9c(text);
        command.__n7b1a278f5abe8e9da907fc9c(((FontResolver)FontRegistry.__n6b86b273ff34fce19d6b804e()).__n5feceb66ffc86f38d952786c(font.Name, GetFontSize(font), font.Style));

        // Any brush that is not a SolidBrush is drawn in black.
        if (brush is SolidBrush)
        {
            command.__n7b1a278f5abe8e9da907fc9c(ColorEncoder.__ne7f6c011776e8db7cd330b54(((SolidBrush)brush).Color));
        }
        else
        {
            command.__n7b1a278f5abe8e9da907fc9c(ColorEncoder.__ne7f6c011776e8db7cd330b54(Color.Black));
        }

        // The y coordinate adds a value read back from the command itself, so this call has to
        // stay after the setters above it.
        command.__n7b1a278f5abe8e9da907fc9c(new PointF(iad(x), iad(y + command.__n6c658ee83fb7e812482494f3().__n6f4b6612125fb3a0daecd279())));
        ((Canvas)hzk).__nd6d824abba4afde81129c71d(command);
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
        // Converts the value through iad together with the result of
        // __n4fc82b26aecb47d2868c4efb().
        return iad(value, __n4fc82b26aecb47d2868c4efb());
    }

    public override LayoutResult GetTransform()
    {
        // hzw is optional; when present, its __n6b86b273ff34fce19d6b804e() runs before the
        // transform is touched.
        if (hzw != null)
        {
            hzw.__n6b86b273ff34fce19d6b804e();
        }

        // If hzj holds no matrix, a new one scaling both axes by 0.75 is installed. Otherwise the
        // same 0.75 factors are passed to the existing matrix.
        if (AffineMatrix.__n19581e27de7ced00ff1ce50b(hzj.__n7b1a278f5abe8e9da907fc9c(), null))
        {
            hzj.__n7b1a278f5abe8e9da907fc9c(new AffineMatrix(0.75f, 0f, 0f, 0.75f, 0f, 0f));
        }
        else
        {
            hzj.__n7b1a278f5abe8e9da907fc9c().__n19581e27de7ced00ff1ce50b(0.75f, 0.75f);
        }

        return hzj;
    }

    public override void Render()
    {
        // Width and height come from hzr and hzs, each converted with its own factor method.
        var width = (float)UnitConverter.aulp(hzr, __n4fc82b26aecb47d2868c4efb());
        var height = (float)UnitConverter.aulp(hzs, __n6b51d431df5d7f141cbececc());
        var page = new PageDescriptor(new SizeF(width, height), 0);
        page.__nd6d824abba4afde81129c71d(hzj);
        var unit = GraphicsUnit.Pixel;
        // Every format other than Emf goes down the bitmap path.
        if (!hzt.Equals(ImageFormat.Emf))
        {
            RenderToBitmap(page, unit);
            return;
        }
        RenderToMetafile(page, unit);
    }

    private void RenderToBitmap(PageDescriptor page, GraphicsUnit unit)
    {
        Bitmap bitmap = null;
        Graphics graphics = null;

        try
        {
            // The bitmap is hzr by hzs pixels; after painting, it is saved to hzv in format hzt.
            bitmap = new Bitmap(hzr, hzs);
            graphics = Graphics.FromImage(bitmap);
            graphics.PageUnit = unit;
            var painter = new OperationPainter();
            painter.__n9400f1b21cb527d7fa3d3eab(page, graphics);
            bitmap.Save(hzv, hzt);
        }
        finally
        {
            // Graphics is disposed before the bitmap it draws on, and each object is disposed only
            // if it was created before a failure.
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

    private void RenderToMetafile(PageDescriptor page, GraphicsUnit unit)
    {
        Bitmap bitmap = null;
        Graphics bitmapGraphics = null;
        var hdc = IntPtr.Zero;
        Metafile metafile = null;
        Graphics metafileGraphics = null;

        try
        {
            // A 1x1 bitmap at resolution hzx supplies the reference device context for the
            // metafile. The metafile records to hzv with a frame of hzr by hzs pixels.
            bitmap = new Bitmap(1, 1);
            bitmap.SetResolution(hzx, hzx);
            bitmapGraphics = Graphics.FromImage(bitmap);
            hdc = bitmapGraphics.GetHdc();
            metafile = new Metafile(hzv, hdc, new RectangleF(0f, 0f, hzr, hzs), MetafileFrameUnit.Pixel, EmfType.atwl);
            metafileGraphics = Graphics.FromImage(metafile);
            metafileGraphics.PageUnit = unit;
            var painter = new OperationPainter();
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

            // hdc stays IntPtr.Zero if GetHdc was never reached. When it was reached, the handle
            // is released before bitmapGraphics, which produced it, is disposed.
            if (hdc != IntPtr.Zero)
            {
                bitmapGraphics.ReleaseHdc(hdc);
            }

            if (bitmapGraphics != null)
            {
                bitmapGraphics.Dispose();
            }

            if (bitmap != null)
            {
                bitmap.Dispose();
            }
        }
    }
}
