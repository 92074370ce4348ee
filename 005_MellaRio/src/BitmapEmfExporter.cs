/*
 * Converts a bitmap into an image written to a stream, or into a returned bitmap, in the
 * configured format. When UsePSPageSize is set, Serialize and RenderBitmap first draw an EMF
 * canvas of the bitmap's size into a memory stream held in a field. ToDpiBitmap later reloads that
 * stream as a metafile and redraws it at the configured DPI. Otherwise the export handler is
 * completed and the bitmap passes through unchanged. serializeBitmap picks the JPEG, TIFF or plain
 * save path, and each path goes through ToDpiBitmap, so the memory stream must be filled before
 * any save.
 */
using MellaRio.Core.Converter.Exporting.EMF;
using System;
using System.Text;
using System.Drawing.Imaging;
using System.Drawing;
using System.IO;

internal class BitmapEmfExporter : ImageExporterBase
{
    private Graphics graphics;
    private IExportHandler exportHandler;
    private Stream outputStream;
    private Bitmap sourceBitmap;
    private ImageFormat outputFormat;
    private ConverterSetting converterSettings;
    /// <summary>
    /// Holds the canvas's EMF output between Serialize or RenderBitmap and ToDpiBitmap; while it is
    /// null no rescaling happens, and ToDpiBitmap closes it after reading.
    /// </summary>
    private Stream memoryStream;

    #region constructor
    internal BitmapEmfExporter(Graphics g, Bitmap emfImage, ImageFormat format, ConverterSetting setting, Stream emfStream, IExportHandler metaStream)
        : base(g)
    {
        this.sourceBitmap = emfImage;
        this.outputFormat = format;
        // A missing setting is replaced with defaults, so later reads of UsePSPageSize, DPI and
        // JPEGQuality need no null checks.
        if (setting == null)
            setting = new ConverterSetting();
        this.converterSettings = setting;
        this.outputStream = emfStream;
        this.memoryStream = null;
        this.exportHandler = metaStream;
    }
    #endregion

    #region interface
    public override void Serialize()
    {
        // Without both a source bitmap and a target stream nothing is written, and the method
        // returns before the try, so Cleanup is not called.
        if (sourceBitmap == null)
            return;
        if (outputStream == null)
            return;
        try
        {
            if (this.converterSettings.UsePSPageSize)
            {
                // Stored in the field so ToDpiBitmap can read back what the canvas draws into it.
                memoryStream = new MemoryStream();
                ConverterSetting spiresetting = null;
                // The cast throws if the factory returns a canvas that is not an EmfExporter;
                // RenderOnly is set before Draw is called.
                Canvas helpr = EmfConversionFactory.Create(
                    EmfConversionFactory.DefaultType, sourceBitmap.Width, sourceBitmap.Height, ImageFormat.Emf, spiresetting, memoryStream, exportHandler);
                ((EmfExporter)helpr).RenderOnly = true;
                helpr.Draw();
                // Must follow Draw, because every save path rescales from the stream that Draw has
                // just written to.
                serializeBitmap(sourceBitmap, outputStream);
            }
            else
            {
                this.exportHandler.Complete();
                serializeBitmap(sourceBitmap, outputStream);
            }
        }
        finally
        {
            // Runs even when drawing or saving throws.
            Cleanup();
        }
    }

    public override Bitmap RenderBitmap()
    {
        if (sourceBitmap == null)
            return null;
        try
        {
            if (this.converterSettings.UsePSPageSize)
            {
                memoryStream = new MemoryStream();
                ConverterSetting spiresetting = null;
                Canvas helpr = EmfConversionFactory.Create(
                    EmfConversionFactory.DefaultType, sourceBitmap.Width, sourceBitmap.Height, ImageFormat.Emf, spiresetting, memoryStream, exportHandler);
                ((EmfExporter)helpr).RenderOnly = true;
                helpr.Draw();
                // Returns a new bitmap sized for the configured DPI; the source bitmap is disposed
                // along the way.
                return ToDpiBitmap(sourceBitmap);
            }
            this.exportHandler.Complete();
            // Without page-size scaling the original bitmap is returned as is, and the
            // sourceBitmap field still refers to it.
            return sourceBitmap;
        }
        finally
        {
            ReleaseResources();
        }
    }

    public override void ReleaseGraphics()
    {
        if (graphics != null)
        {
            graphics.Dispose();
            graphics = null;
        }
    }

    public override void Close()
    {
        if (sourceBitmap != null)
        {
            sourceBitmap.Dispose();
            sourceBitmap = null;
        }
        ReleaseResources();
    }

    private void serializeBitmap(Bitmap image, Stream serializationStream)
    {
        if (outputFormat == ImageFormat.Jpeg)
        {
            serializeJpeg(image, serializationStream);
        }
        else if (outputFormat == ImageFormat.Tiff)
        {
            serializeToTiff(image, serializationStream);
        }
        else
        {
            // When no rescaling happens, ToDpiBitmap returns the image itself, so disposing the
            // result then disposes the bitmap that was passed in.
            var result = ToDpiBitmap(image);
            result.Save(serializationStream, outputFormat);
            result.Dispose();
        }
    }

    private void serializeJpeg(Bitmap image, Stream serializationStream)
    {
        ConverterSetting setting = this.converterSettings;
        // Quality must lie in 0..100 inclusive; values below or above that range both throw
        // ArgumentOutOfRangeException.
        if ((setting.JPEGQuality < 0))
            throw new ArgumentOutOfRangeException(nameof(setting.JPEGQuality));
        else if ((setting.JPEGQuality <= 100))
        {
            // Create an EncoderParameter for the image quality.
            EncoderParameter encparam = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, setting.JPEGQuality);
            // Create an EncoderParameters and pass in EncoderParameter.
            EncoderParameters encparams = new EncoderParameters(1);
            encparams.Param[0] = encparam;

            // Save file using the JPEG encoder with quality parameters.
            ImageCodecInfo codecJpeg = getEncoders(nameof(ImageFormat.Jpeg));
            var newBitmap = ToDpiBitmap(image);
            newBitmap.Save(serializationStream, codecJpeg, encparams);
            newBitmap.Dispose();
            return;
        }

        throw new ArgumentOutOfRangeException(nameof(setting.JPEGQuality));
    }

    private void serializeToTiff(Bitmap image, Stream serializationStream)
    {
        // TIFF output is always LZW-compressed, and the enum value is cast to long to fill the
        // Compression parameter.
        EncoderValue EV = EncoderValue.CompressionLZW;

        ImageCodecInfo info = getEncoders(nameof(ImageFormat.Tiff));
        System.Drawing.Imaging.Encoder enc = System.Drawing.Imaging.Encoder.Compression;
        EncoderParameters ep = new EncoderParameters(1);
        EncoderParameter ep2 = new EncoderParameter(enc, (long)EV);
        ep.Param[0] = ep2;

        var image2Save = ToDpiBitmap(image);
        image2Save.Save(serializationStream, info, ep);
        image2Save.Dispose();
    }

    internal Bitmap ToDpiBitmap(Bitmap bitMap)
    {
        ConverterSetting setting = this.converterSettings;
        Stream emfData = this.memoryStream;
        // Rescaling happens only with UsePSPageSize and a captured EMF stream; otherwise the input
        // comes back unchanged.
        if (!setting.UsePSPageSize)
            return bitMap;
        if (emfData == null)
            return bitMap;

        // Rewinds so the metafile is read from its start, wherever writing left the position.
        emfData.Seek(0L, SeekOrigin.Begin);
        Image metafileImage = Image.FromStream(emfData);
        // Scales the metafile size from the graphics DPI to the target DPI and rounds to the
        // nearest pixel: a width of 800 with XDpi 192 and DpiX 96 gives 800*192/96+0.5 = 1600.5,
        // which truncates to 1600.
        int width = (int)(metafileImage.Width * setting.XDpi / graphics.DpiX + 0.5f);
        int height = (int)(metafileImage.Height * setting.YDpi / graphics.DpiY + 0.5f);
        Bitmap newBitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        newBitmap.SetResolution(setting.XDpi, setting.YDpi);
        using (Graphics g = Graphics.FromImage(newBitmap))
        {
            g.DrawImage(metafileImage, 0, 0, newBitmap.Width, newBitmap.Height);
        }
        // Closing here means the stream can be read only once per export.
        emfData.Close();

        // The input bitmap is disposed and replaced by the redrawn one.
        if (bitMap != null)
            bitMap.Dispose();

        return newBitmap;
    }

    /// <summary>
    /// Returns the first installed encoder whose MimeType exactly equals the given string, or null
    /// when none does.
    /// </summary>
    private ImageCodecInfo getEncoders(string mimeType)
    {
        var encoders = ImageCodecInfo.GetImageEncoders();
        for (var i = 0; i < encoders.Length; i++)
        {
            if (encoders[i].MimeType == mimeType)
                return encoders[i];
        }

        return null;
    }
    #endregion
}
