/*
 * Picks and registers the render target for an image export. EMF output goes to a metafile
 * renderer. Other formats draw onto a new in-memory bitmap with a text measurer bound to its
 * graphics. The chosen target is set on the export context before it is returned.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

class CanvasFactory
{
    public static readonly int BitmapKind = 1;
    public static readonly int OtherKind = 2;

    public static ITextMeasure CreateNullSink()
    {
        return new TextMeasurer2();
    }

    public static RenderContext CreateImage(int kind, int width, int height, ImageFormat format, ImageOptions options, Stream stream, ExportContext context)
    {
        // Any kind other than BitmapKind returns null and leaves the context untouched.
        if (kind != BitmapKind)
        {
            return null;
        }

        RenderContext target = null;
        if (format.Equals(ImageFormat.Emf))
        {
            target = new MetafileRenderer(width, height, options, stream, context);
        }
        else
        {
            Bitmap bitmap = new Bitmap(width, height);
            Graphics graphics = Graphics.FromImage(bitmap);
            graphics.FillRectangle(new SolidBrush(Color.Empty), 0, 0, width, height);
            target = new BitmapExporter(graphics, bitmap, format, options, stream, context);

            target.SetTextMeasure(new TextMeasurer2(graphics));
        }

        context.SetRenderContext(target);

        return target;
    }
}
