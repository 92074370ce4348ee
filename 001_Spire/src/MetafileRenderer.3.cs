/*
 * Records one page into an enhanced metafile written to the supplied stream instead of a bitmap.
 * Render builds a 1×1 bitmap only to supply a device context whose resolution comes from the
 * export options. It then draws through a GDI canvas visitor and reports one progress step.
 * Afterwards it releases the native resources, rewinds the stream and disposes the canvas.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Spire.Presentation.Collections;

internal class MetafileRenderer : PageRenderer
{
    internal MetafileRenderer(int width, int height, ExportOptions options, Stream stream, ExportProgress progress)
    {
        this.ImageStream = stream;
        this.Width2 = width;
        this.Height2 = height;
        if (options == null)
        {
            // Missing options fall back to defaults, so Render can always read resolutions.
            this.renderOptions = new ExportOptions();
        }
        else
        {
            this.renderOptions = options;
        }
        this.frameSink = progress;
    }

    public override void Render()
    {
        if (ImageStream == null)
        {
            return;
        }
        Bitmap bitmap = null;
        Graphics graphics = null;
        IntPtr hdc = IntPtr.Zero;
        Metafile image = null;
        try
        {
            bitmap = new Bitmap(1, 1);
            bitmap.SetResolution((float)renderOptions.HorizontalResolution(), (float)renderOptions.VerticalResolution());
            graphics = Graphics.FromImage(bitmap);
            hdc = graphics.GetHdc();
            // EmfPlusDual records both EMF+ and plain GDI records, framed in pixels from Width2
            // and Height2.
            image = new Metafile(ImageStream, hdc, new RectangleF(0, 0, Width2, Height2), MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
            canvas = Graphics.FromImage(image);
            Render(new GdiCanvasVisitor(canvas));
            canvas.FillRectangle(new SolidBrush(Color.Empty), 0, 0, Width2, Height2);
            frameSink.Increment();
        }
        finally
        {
            if (image != null)
            {
                image.Dispose();
            }
            // The device context must be released before its Graphics is disposed.
            if (hdc != IntPtr.Zero)
            {
                graphics.ReleaseHdc(hdc);
            }
            if (graphics != null)
            {
                graphics.Dispose();
            }
            if (bitmap != null)
            {
                bitmap.Dispose();
            }
            // Rewinding lets the caller read the metafile from the start.
            ImageStream.Seek(0, SeekOrigin.Begin);
            Finish();   
        }
    }
    public override Bitmap GetImage()
    {
        // This renderer produces no bitmap; output exists only in the stream.
        throw new InvalidOperationException(GradientStopDataCollection.Decode("", 3));
    }
    public override void DisposeCanvas()
    {
        if (canvas != null)
        {
            this.canvas.Dispose();
            // Clearing the field makes repeated calls do nothing.
            this.canvas = null;
        }
    }
    public override void Finish()
    {
        DisposeCanvas();
    }
}
