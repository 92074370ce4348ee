/*
 * Records a page of the given pixel size into an EMF+ dual metafile written to a caller-supplied
 * stream, then rewinds that stream. The constructor only stores its inputs; Render builds a
 * reference device context, opens the metafile on it and keeps the drawing surface in a field
 * until Close releases it through ReleaseGraphics.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;
using Spire.Presentation.Collections;

internal class MetafileRenderer : ExportJobBase
{
    internal MetafileRenderer(int width, int height, ExportSettings settings, System.IO.Stream stream, ExportProgress progress) : base()
    {
        this.outputStream = stream;
        this.pageWidth = width;
        this.pageHeight = height;
        // A null settings argument falls back to default ExportSettings, so Render can read DPI
        // from it without a null check.
        if (settings == null)
        {
            this.exportSettings = new ExportSettings();
        }
        else
        {
            this.exportSettings = settings;
        }
        this.progress = progress;
    }

    /// <summary>
    /// Records the content into an EMF+ dual metafile written to the output <see cref="Stream"/>.
    /// </summary>
    public override void Render()
    {
        // With no output stream Render does nothing, not even advancing progress.
        if (this.outputStream != null)
        {
            Bitmap bitmap = null;
            Graphics screen = null;
            IntPtr hdc = new IntPtr();
            Metafile metafile = null;
            try
            {
                // The 1x1 bitmap serves only to supply a device context whose resolution matches
                // the export DPI, which the metafile takes as its reference.
                bitmap = new Bitmap(1, 1);
                bitmap.SetResolution(this.exportSettings.GetDpiX(), this.exportSettings.GetDpiY());
                screen = Graphics.FromImage(bitmap);
                hdc = screen.GetHdc();
                metafile = new Metafile(this.outputStream, hdc, new RectangleF(0, 0, this.pageWidth, this.pageHeight), MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
                this.graphics = Graphics.FromImage(metafile);
                this.SetGraphicsMetrics(new GdiGraphicsMetrics(this.graphics));
                // Color.Empty has zero alpha, so this adds a fill covering the whole page without
                // visible paint.
                this.graphics.FillRectangle(new SolidBrush(Color.Empty), 0, 0, this.pageWidth, this.pageHeight);
                this.progress.Advance();
            }
            finally
            {
                if (metafile != null)
                {
                    metafile.Dispose();
                }
                if (screen != null)
                {
                    if (hdc != IntPtr.Zero)
                    {
                        screen.ReleaseHdc(hdc);
                    }
                    screen.Dispose();
                }
                if (bitmap != null)
                {
                    bitmap.Dispose();
                }
                // The stream is rewound so the caller can read the metafile from its start.
                this.outputStream.Seek(0, System.IO.SeekOrigin.Begin);
                this.Close();
            }
        }
    }

    public override Bitmap GetThumbnail()
    {
        throw new System.InvalidOperationException(TextLineFormatCollection.DecodeString("", 9));
    }

    public override void ReleaseGraphics()
    {
        if (this.graphics != null)
        {
            this.graphics.Dispose();
            this.graphics = null;
        }
    }

    public override void Close()
    {
        this.ReleaseGraphics();
    }
}
