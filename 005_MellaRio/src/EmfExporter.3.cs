/*
 * Renders an IRenderSource through a GDI+ drawing surface into the caller's output stream, as an
 * EMF or EMF+ metafile or, when the image info calls for a bitmap, as a PNG. Export picks the
 * surface and hands it to Draw through a GraphicsWrapper. It then flushes the surface and patches
 * the metafile header with AdjustResolution so the stored sizes match the configured DPI. With
 * ScaleToDpi set, a first pass records into memory and a second pass redraws that picture, scaled
 * by XDpi and YDpi, into the output using the same static emfType.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

using MellaRio.Core.Converter.Exporting.EMF;

/// <summary>
/// Exports a render source into an enhanced metafile stream.
/// </summary>
internal class EmfExporter : ExporterBase
{
    #region Fields

    /// <summary>
    /// Static, so every instance shares it; Export sets it on each call, and the second pass reads
    /// that value again.
    /// </summary>
    private static EmfType emfType;
    private int width;
    private int height;
    /// <summary>
    /// Never null after construction, because a missing settings object is replaced by defaults.
    /// </summary>
    private ConverterSetting settings;
    private Stream outputStream;
    private IRenderSource source;
    private bool hasFailed;
    /// <summary>
    /// Kept as a field so DisposeGraphics can release it later; Export itself does not dispose it.
    /// </summary>
    private Graphics graphics;

    #endregion

    #region Constructors

    static EmfExporter()
    {
        emfType = EmfType.EmfOnly;
    }

    internal EmfExporter(int width, int height, ConverterSetting settings, Stream outputStream, IRenderSource source)
    {
        this.outputStream = outputStream;
        this.width = width;
        this.height = height;
        if (settings != null)
            this.settings = settings;
        else
            this.settings = new ConverterSetting();
        this.source = source;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Renders the source into the output stream.
    /// </summary>
    public override void Export()
    {
        // With no output stream nothing is drawn and OnExportFinished is not raised.
        if (outputStream == null)
            return;

        MemoryStream buffer = null;
        Bitmap bitmap = null;
        Graphics screen = null;
        IntPtr hdc = IntPtr.Zero;
        Metafile metafile = null;
        bool savedAsPng = false;

        try
        {
            // This 1×1 bitmap only supplies a reference device context for the Metafile
            // constructors, and the finally block releases it.
            bitmap = new Bitmap(1, 1);
            screen = Graphics.FromImage(bitmap);
            hdc = screen.GetHdc();
            IImageInfo imageInfo = source as IImageInfo;

            // EMF+ is used only when the settings ask for it and the source has either capability;
            // otherwise plain EMF is used.
            if (settings.SaveFormat == ExportFormat.EmfPlus &&
                (source is EmfPlusCapable || source is EmfCapable))
                emfType = EmfType.EmfPlusOnly;
            else
                emfType = EmfType.EmfOnly;

            // For rotated images other than charts and groups, width and height are replaced by
            // the results of RotateSize, so the frame below uses those values.
            if (imageInfo != null && imageInfo.GetRotation() != 0)
            {
                int rotation = imageInfo.GetRotation();
                if (imageInfo.GetKind() != ImageKindCode.Chart &&
                    imageInfo.GetKind() != ImageKindCode.Group)
                    ScaleUtil.RotateSize(rotation, width, height, out width, out height);
            }

            RectangleF frame = new RectangleF(0f, 0f, width, height);

            // The DPI-scaling pass records into memory first, and the buffered picture is redrawn
            // at the target size after the finally block.
            if (!hasFailed && settings.ScaleToDpi)
            {
                buffer = new MemoryStream();
                metafile = new Metafile(buffer, hdc, frame, MetafileFrameUnit.Pixel, emfType);
            }
            else if (imageInfo == null)
            {
                metafile = new Metafile(outputStream, hdc, frame, MetafileFrameUnit.Pixel, emfType);
            }
            else if ((imageInfo.GetKind() == ImageKindCode.Shape || imageInfo.GetKind() == ImageKindCode.TextBox) &&
                imageInfo.GetFill().GetColor().A != 255 &&
                imageInfo.GetFill().GetColor().A != 0)
            {
                // Shapes and text boxes whose fill is partly transparent (alpha neither 0 nor 255)
                // record as EMF+, whatever type was chosen above.
                metafile = new Metafile(outputStream, hdc, frame, MetafileFrameUnit.Pixel, EmfType.EmfPlusOnly);
            }
            else if (ScaleUtil.RequiresBitmap(imageInfo))
            {
                // Leaves metafile null, which routes drawing to this bitmap and the output to PNG.
                bitmap = new Bitmap(width, height);
            }
            else
            {
                metafile = new Metafile(outputStream, hdc, frame, MetafileFrameUnit.Pixel, emfType);
            }

            if (metafile == null)
            {
                graphics = Graphics.FromImage(bitmap);
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                // Clears the bitmap to transparent so the saved PNG keeps an alpha background.
                graphics.FillRectangle(new SolidBrush(Color.Transparent), new Rectangle(0, 0, width, height));
            }
            else
            {
                graphics = Graphics.FromImage(metafile);
            }

            Draw(new GraphicsWrapper(graphics));
            graphics.FillRectangle(new SolidBrush(Color.Empty), 0, 0, width, height);
            source.EndRender();
        }
        finally
        {
            // Runs even when drawing throws, so the stream still receives the PNG or the flushed
            // metafile and OnExportFinished is still raised.
            if (metafile == null)
            {
                savedAsPng = true;
                bitmap.Save(outputStream, ImageFormat.Png);
            }
            else
            {
                // Disposing the metafile completes its recording in the stream, which must happen
                // before AdjustResolution rewrites the header.
                metafile.Dispose();
            }

            if (hdc != IntPtr.Zero)
                screen.ReleaseHdc(hdc);
            if (screen != null)
                screen.Dispose();
            if (bitmap != null)
                bitmap.Dispose();

            if (!hasFailed && settings.ScaleToDpi)
            {
                // Only the buffer is rewound here; the output header is patched after the second
                // pass.
                buffer.Seek(0L, SeekOrigin.Begin);
            }
            else
            {
                // PNG output has no metafile header, so the patch is skipped for it.
                if (!savedAsPng)
                    AdjustResolution(outputStream);
                outputStream.Seek(0L, SeekOrigin.Begin);
            }

            OnExportFinished();
        }

        // Only the DPI-scaling path continues to the second pass.
        if (hasFailed || !settings.ScaleToDpi || buffer == null)
            return;

        Graphics target = null;
        try
        {
            bitmap = new Bitmap(1, 1);
            screen = Graphics.FromImage(bitmap);
            hdc = screen.GetHdc();
            Image image = Image.FromStream(buffer);
            // Converts the recorded size from the reference bitmap's resolution to the target DPI,
            // rounded to the nearest pixel: 100 px at 96 DPI with XDpi 300 gives 100 * 300 / 96 +
            // 0.5 = 313.
            int scaledWidth = (int)(image.Width * settings.XDpi / bitmap.HorizontalResolution + 0.5f);
            int scaledHeight = (int)(image.Height * settings.YDpi / bitmap.VerticalResolution + 0.5f);
            // The scaled picture is recorded straight into the output stream with the emfType
            // chosen in the first pass.
            metafile = new Metafile(outputStream, hdc, new RectangleF(0f, 0f, scaledWidth, scaledHeight),
                MetafileFrameUnit.Pixel, emfType);
            target = Graphics.FromImage(metafile);
            target.DrawImage(image, 0, 0, scaledWidth, scaledHeight);
        }
        finally
        {
            if (metafile != null)
                metafile.Dispose();
            if (hdc != IntPtr.Zero)
                screen.ReleaseHdc(hdc);
            if (screen != null)
                screen.Dispose();
            if (bitmap != null)
                bitmap.Dispose();

            // Header patching and rewinding follow the metafile's disposal, so the header is
            // already in the stream.
            AdjustResolution(outputStream);
            outputStream.Seek(0L, SeekOrigin.Begin);

            if (target != null)
            {
                target.Dispose();
                target = null;
            }
            // The first-pass buffer is closed only here, after the redraw has read from it.
            if (buffer != null)
            {
                buffer.Close();
                buffer = null;
            }
        }
    }

    /// <summary>
    /// Rescales the bounds, frame and device size in the metafile header to the target resolution.
    /// </summary>
    private void AdjustResolution(Stream stream)
    {
        // Reads what the code treats as bounds (offset 8) and frame (offset 24), each four 32-bit
        // integers, then the device size in pixels and in millimeters starting at offset 72.
        outputStream.Seek(8L, SeekOrigin.Begin);
        byte[] bounds = new byte[16];
        outputStream.Read(bounds, 0, 16);
        int boundsLeft = BitConverter.ToInt32(bounds, 0);
        int boundsTop = BitConverter.ToInt32(bounds, 4);
        int boundsRight = BitConverter.ToInt32(bounds, 8);
        int boundsBottom = BitConverter.ToInt32(bounds, 12);

        outputStream.Seek(24L, SeekOrigin.Begin);
        byte[] frame = new byte[16];
        outputStream.Read(frame, 0, 16);
        int frameLeft = BitConverter.ToInt32(frame, 0);
        int frameTop = BitConverter.ToInt32(frame, 4);
        int frameRight = BitConverter.ToInt32(frame, 8);
        int frameBottom = BitConverter.ToInt32(frame, 12);

        outputStream.Seek(72L, SeekOrigin.Begin);
        byte[] devicePixels = new byte[8];
        outputStream.Read(devicePixels, 0, 8);
        int deviceWidth = BitConverter.ToInt32(devicePixels, 0);
        int deviceHeight = BitConverter.ToInt32(devicePixels, 4);
        byte[] deviceMillimeters = new byte[8];
        outputStream.Read(deviceMillimeters, 0, 8);
        int deviceWidthMm = BitConverter.ToInt32(deviceMillimeters, 0);
        int deviceHeightMm = BitConverter.ToInt32(deviceMillimeters, 4);

        // Device DPI is pixels divided by inches, at 25.4 mm per inch; for example, 1920 px over
        // 508 mm is 96 DPI.
        float deviceDpiX = deviceWidth / (deviceWidthMm / 25.4f);
        float deviceDpiY = deviceHeight / (deviceHeightMm / 25.4f);
        // Scale is device DPI over target DPI: 96 against an XDpi of 192 gives 0.5, so a bounds
        // right of 200 is written back as 100.
        float scaleX = deviceDpiX / settings.XDpi;
        float scaleY = deviceDpiY / settings.YDpi;

        // Bounds and frame are contiguous, so eight writes from offset 8 cover both, and each
        // value is truncated toward zero by the cast.
        outputStream.Seek(8L, SeekOrigin.Begin);
        outputStream.Write(BitConverter.GetBytes((int)(boundsLeft * scaleX)), 0, 4);
        outputStream.Write(BitConverter.GetBytes((int)(boundsTop * scaleY)), 0, 4);
        outputStream.Write(BitConverter.GetBytes((int)(boundsRight * scaleX)), 0, 4);
        outputStream.Write(BitConverter.GetBytes((int)(boundsBottom * scaleY)), 0, 4);
        outputStream.Write(BitConverter.GetBytes((int)(frameLeft * scaleX)), 0, 4);
        outputStream.Write(BitConverter.GetBytes((int)(frameTop * scaleY)), 0, 4);
        outputStream.Write(BitConverter.GetBytes((int)(frameRight * scaleX)), 0, 4);
        outputStream.Write(BitConverter.GetBytes((int)(frameBottom * scaleY)), 0, 4);

        // Only the pixel size is rewritten, divided by the scale, so 1920 px at scale 0.5 becomes
        // 3840; the millimeter size stays as read, which makes the stored device DPI equal the
        // target DPI.
        outputStream.Seek(72L, SeekOrigin.Begin);
        outputStream.Write(BitConverter.GetBytes((int)(deviceWidth / scaleX)), 0, 4);
        outputStream.Write(BitConverter.GetBytes((int)(deviceHeight / scaleY)), 0, 4);
    }

    /// <summary>
    /// Bitmap output is not available for this exporter.
    /// </summary>
    public override Bitmap GetBitmap()
    {
        // This exporter never produces a bitmap, so this call always throws.
        throw new InvalidOperationException();
    }

    /// <summary>
    /// Releases the drawing surface.
    /// </summary>
    public override void DisposeGraphics()
    {
        // Repeated calls do nothing once the surface has been released and the field cleared.
        if (graphics != null)
        {
            graphics.Dispose();
            graphics = null;
        }
    }

    /// <summary>
    /// Completes the export.
    /// </summary>
    public override void FinishExport()
    {
        CloseExport();
    }

    #endregion
}
