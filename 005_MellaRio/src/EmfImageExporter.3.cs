/*
 * Renders the export context into an Enhanced Metafile in the output stream, and can resample it
 * to the configured DPI values. ExportToMetafile builds a metafile against a reference device
 * context taken from a 1x1 bitmap. It points the base renderer at that metafile through
 * SetRenderTarget and then lets the export context draw. When ScaleByDpi is set and output is not
 * direct, the first pass goes into a memory stream, and a second pass redraws that image at a
 * scaled size into the output stream. After the output stream is written, ScaleMetafileHeader
 * patches its header, so the stream must be readable, writable and seekable.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal class EmfImageExporter : GraphicsExporterBase
{
    /// <summary>
    /// A null converterSetting is replaced with a default instance, so later reads of ScaleByDpi,
    /// XDpi and YDpi never meet null.
    /// </summary>
    internal EmfImageExporter(int width, int height, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting, System.IO.Stream stream, ExportContext bookElementsRenderer)
    {
        this.outputStream = stream;
        this.width = width;
        this.height = height;
        if (converterSetting == null)
        {
            this.converterSetting = new MellaRio.Core.Converter.Exporting.EMF.ConverterSetting();
        }
        else
        {
            this.converterSetting = converterSetting;
        }
        this.exportContext = bookElementsRenderer;
    }

    public override void ExportToMetafile()
    {
        // With no output stream nothing is rendered and no error is raised.
        if (this.outputStream == null)
        {
            return;
        }
        MemoryStream memoryStream = null;
        Bitmap bitmap = null;
        Graphics screenGraphics = null;
        IntPtr hdc = IntPtr.Zero;
        Metafile metafile = null;
        try
        {
            // The 1x1 bitmap only supplies a device context as the metafile's reference device;
            // its pixels are never used.
            bitmap = new Bitmap(1, 1);
            screenGraphics = Graphics.FromImage((Image)bitmap);
            hdc = screenGraphics.GetHdc();
            // This condition chooses where the first pass goes and is tested again at 74 and 85,
            // so the three tests must stay the same.
            if (!this.isDirectOutput && this.converterSetting.ScaleByDpi)
            {
                memoryStream = new MemoryStream();
                metafile = new Metafile((System.IO.Stream)memoryStream, hdc, new RectangleF(0f, 0f, (float)this.width, (float)this.height), MetafileFrameUnit.Pixel, emfType);
            }
            else
            {
                metafile = new Metafile(this.outputStream, hdc, new RectangleF(0f, 0f, (float)this.width, (float)this.height), MetafileFrameUnit.Pixel, emfType);
            }
            this.metafileGraphics = Graphics.FromImage((Image)metafile);
            // Routes the base class's drawing into the metafile until ResetRenderTarget runs in
            // the finally block.
            this.SetRenderTarget((IRenderTarget)new GraphicsRenderTarget(this.metafileGraphics));
            this.metafileGraphics.FillRectangle(new SolidBrush(Color.Empty), 0, 0, this.width, this.height);
            this.exportContext.Render();
        }
        finally
        {
            // Disposing the metafile first lets its records reach the stream before the header is
            // read or the stream is rewound.
            if (metafile != null)
            {
                metafile.Dispose();
            }
            if (hdc != IntPtr.Zero)
            {
                screenGraphics.ReleaseHdc(hdc);
            }
            if (screenGraphics != null)
            {
                screenGraphics.Dispose();
            }
            if (bitmap != null)
            {
                bitmap.Dispose();
            }
            if (!this.isDirectOutput && this.converterSetting.ScaleByDpi)
            {
                // Rewinds the buffer so that Image.FromStream at 95 reads it from the start.
                memoryStream.Seek(0L, System.IO.SeekOrigin.Begin);
            }
            else
            {
                this.ScaleMetafileHeader(this.outputStream);
                this.outputStream.Seek(0L, System.IO.SeekOrigin.Begin);
            }
            this.ResetRenderTarget();
        }
        // Only the DPI-scaling path goes on to the second pass.
        if (this.isDirectOutput || !this.converterSetting.ScaleByDpi || memoryStream == null)
        {
            return;
        }
        Graphics imageGraphics = null;
        try
        {
            bitmap = new Bitmap(1, 1);
            screenGraphics = Graphics.FromImage((Image)bitmap);
            hdc = screenGraphics.GetHdc();
            Image image = Image.FromStream((System.IO.Stream)memoryStream);
            // Converts the reference device resolution to the target DPI and rounds to the nearest
            // pixel. For example, an 800-pixel-wide image with XDpi 144 on a 96 DPI reference
            // gives 800 * 144 / 96 + 0.5 = 1200.5, which truncates to 1200.
            int scaledWidth = (int)((float)image.Width * this.converterSetting.XDpi / bitmap.HorizontalResolution + 0.5f);
            int scaledHeight = (int)((float)image.Height * this.converterSetting.YDpi / bitmap.VerticalResolution + 0.5f);
            metafile = new Metafile(this.outputStream, hdc, new RectangleF(0f, 0f, (float)scaledWidth, (float)scaledHeight), MetafileFrameUnit.Pixel, emfType);
            imageGraphics = Graphics.FromImage((Image)metafile);
            imageGraphics.DrawImage(image, 0, 0, scaledWidth, scaledHeight);
        }
        finally
        {
            if (metafile != null)
            {
                metafile.Dispose();
            }
            if (hdc != IntPtr.Zero)
            {
                screenGraphics.ReleaseHdc(hdc);
            }
            if (screenGraphics != null)
            {
                screenGraphics.Dispose();
            }
            if (bitmap != null)
            {
                bitmap.Dispose();
            }
            // This runs after the metafile is disposed, so the header is complete on disk before
            // it is rewritten.
            this.ScaleMetafileHeader(this.outputStream);
            this.outputStream.Seek(0L, System.IO.SeekOrigin.Begin);
            if (imageGraphics != null)
            {
                imageGraphics.Dispose();
                imageGraphics = null;
            }
            if (memoryStream != null)
            {
                memoryStream.Close();
                memoryStream = null;
            }
        }
    }

    /// <summary>
    /// Reads the standard EMF header fields: the bounds rectangle at offset 8, the frame rectangle
    /// at 24, the device size in pixels at 72, and the device size in millimetres at 80. It scales
    /// them by the ratio of the device DPI to the target DPI. For example, a device of 1920 px over
    /// 508 mm is 96 DPI, and with XDpi 192 this gives scaleX 0.5. A bounds right of 800 becomes
    /// 400, and the device width becomes 1920 / 0.5 = 3840.
    /// </summary>
    private void ScaleMetafileHeader(System.IO.Stream stream)
    {
        this.outputStream.Seek(8L, System.IO.SeekOrigin.Begin);
        byte[] boundsBytes = new byte[16];
        this.outputStream.Read(boundsBytes, 0, 16);
        int boundsLeft = BitConverter.ToInt32(boundsBytes, 0);
        int boundsTop = BitConverter.ToInt32(boundsBytes, 4);
        int boundsRight = BitConverter.ToInt32(boundsBytes, 8);
        int boundsBottom = BitConverter.ToInt32(boundsBytes, 12);
        this.outputStream.Seek(24L, System.IO.SeekOrigin.Begin);
        byte[] frameBytes = new byte[16];
        this.outputStream.Read(frameBytes, 0, 16);
        int frameLeft = BitConverter.ToInt32(frameBytes, 0);
        int frameTop = BitConverter.ToInt32(frameBytes, 4);
        int frameRight = BitConverter.ToInt32(frameBytes, 8);
        int frameBottom = BitConverter.ToInt32(frameBytes, 12);
        this.outputStream.Seek(72L, System.IO.SeekOrigin.Begin);
        byte[] deviceBytes = new byte[8];
        this.outputStream.Read(deviceBytes, 0, 8);
        int deviceWidth = BitConverter.ToInt32(deviceBytes, 0);
        int deviceHeight = BitConverter.ToInt32(deviceBytes, 4);
        byte[] millimetersBytes = new byte[8];
        // Reads straight on from offset 80, because the previous read left the position there.
        this.outputStream.Read(millimetersBytes, 0, 8);
        int millimetersWidth = BitConverter.ToInt32(millimetersBytes, 0);
        int millimetersHeight = BitConverter.ToInt32(millimetersBytes, 4);
        // Dividing millimetres by 25.4 gives inches, so this yields pixels per inch.
        float deviceDpiX = (float)deviceWidth / ((float)millimetersWidth / 25.4f);
        float deviceDpiY = (float)deviceHeight / ((float)millimetersHeight / 25.4f);
        float scaleX = deviceDpiX / this.converterSetting.XDpi;
        float scaleY = deviceDpiY / this.converterSetting.YDpi;
        this.outputStream.Seek(8L, System.IO.SeekOrigin.Begin);
        this.outputStream.Write(BitConverter.GetBytes((int)((float)boundsLeft * scaleX)), 0, 4);
        this.outputStream.Write(BitConverter.GetBytes((int)((float)boundsTop * scaleY)), 0, 4);
        this.outputStream.Write(BitConverter.GetBytes((int)((float)boundsRight * scaleX)), 0, 4);
        this.outputStream.Write(BitConverter.GetBytes((int)((float)boundsBottom * scaleY)), 0, 4);
        this.outputStream.Write(BitConverter.GetBytes((int)((float)frameLeft * scaleX)), 0, 4);
        this.outputStream.Write(BitConverter.GetBytes((int)((float)frameTop * scaleY)), 0, 4);
        this.outputStream.Write(BitConverter.GetBytes((int)((float)frameRight * scaleX)), 0, 4);
        this.outputStream.Write(BitConverter.GetBytes((int)((float)frameBottom * scaleY)), 0, 4);
        this.outputStream.Seek(72L, System.IO.SeekOrigin.Begin);
        // The device size is divided rather than multiplied, so it grows by the same factor that
        // the bounds and frame shrink.
        this.outputStream.Write(BitConverter.GetBytes((int)((float)deviceWidth / scaleX)), 0, 4);
        this.outputStream.Write(BitConverter.GetBytes((int)((float)deviceHeight / scaleY)), 0, 4);
    }

    /// <summary>
    /// Throws unconditionally, so this exporter can only be used through ExportToMetafile.
    /// </summary>
    public override Bitmap RenderBitmap()
    {
        int cur = 12;
        throw new InvalidOperationException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.DecodeString("", cur));
    }

    /// <summary>
    /// Disposes the metafile graphics if it is still held; calling this again does nothing, because
    /// the field is cleared.
    /// </summary>
    public override void ReleaseGraphics()
    {
        if (this.metafileGraphics != null)
        {
            this.metafileGraphics.Dispose();
            this.metafileGraphics = null;
        }
    }

    public override void CompleteExport()
    {
        this.EndExport();
    }

    static EmfImageExporter()
    {
        // Every metafile this class creates uses EmfType.EmfOnly, so only plain EMF records are
        // produced.
        emfType = EmfType.EmfOnly;
    }
}
