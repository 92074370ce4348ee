/*
 * Writes a bitmap to a stream in the configured image format, or returns it as a Bitmap, with an
 * optional rescale pass when setting.jj is true. In that mode, both entry points create a metafile
 * context over a fresh MemoryStream and call a method on it. ScaleToDpi then decodes that stream
 * and redraws it at the configured XDpi/YDpi, disposing the source bitmap. Otherwise the stream
 * finalizer is called and the bitmap is used unchanged. JPEG and TIFF output goes through encoders
 * with explicit parameters, and other formats use the default Save.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using MellaRio.Core.Converter.Exporting.EMF;

internal class EmfImageExporter : ImageExporterBase
{
    private Bitmap bitmap;
    private ImageFormat imageFormat;
    private ConverterSetting setting;
    private Stream outputStream;
    private Stream metafileStream;
    private EmfStreamFinalizer streamFinalizer;

    internal EmfImageExporter(Graphics graphics, Bitmap bitmap, ImageFormat imageFormat, ConverterSetting setting, Stream outputStream, EmfStreamFinalizer streamFinalizer) : base( graphics )
    {
        this.bitmap = bitmap;
        this.imageFormat = imageFormat;
        // A null setting becomes a default ConverterSetting, so later reads of jj, JPEGQuality and
        // the DPI values need no null checks.
        this.setting = setting ?? new ConverterSetting();
        this.outputStream = outputStream;
        // While this stays null, ScaleToDpi returns its source untouched, so the metafile stream
        // must be created before any scaling.
        this.metafileStream = null;
        this.streamFinalizer = streamFinalizer;
    }

    public override void __n4e07408562bedb8b60ce05c1()
    {
        // This return comes before the try, so the finally cleanup does not run when there is
        // nothing to write.
        if ((this.bitmap == null) || (this.outputStream == null))
        {
            return;
        }
        try
        {
            if (this.setting.jj)
            {
                ConverterSetting emfSetting = null;
                // ScaleToDpi rewinds and decodes this same stream, so it has to be assigned here,
                // before SaveToStream calls ScaleToDpi.
                this.metafileStream = new MemoryStream();
                EmfMetafileContext context = EmfFactory.aoac(EmfFactory.aoaa, this.bitmap.Width, this.bitmap.Height, ImageFormat.Emf, emfSetting, this.metafileStream, this.streamFinalizer);
                ((MetafileBase) context).nnt = true;
                context.__nb17ef6d19c7a5b1ee83b907c();
                this.SaveToStream(this.bitmap, this.outputStream);
            }
            else
            {
                this.streamFinalizer.__n3d914f9348c9cc0ff8a79716();
                this.SaveToStream(this.bitmap, this.outputStream);
            }
        }
        finally
        {
            // Runs whether saving succeeds or throws.
            this.__n9400f1b21cb527d7fa3d3eab();
        }
    }

    /// <summary>
    /// Returns either a new rescaled bitmap, after ScaleToDpi has disposed the source, or the
    /// original bitmap instance itself. The caller owns whichever comes back.
    /// </summary>
    public override Bitmap RenderBitmap()
    {
        if (this.bitmap == null)
        {
            return null;
        }
        try
        {
            if (this.setting.jj)
            {
                ConverterSetting emfSetting = null;
                this.metafileStream = new MemoryStream();
                EmfMetafileContext context = EmfFactory.aoac(EmfFactory.aoaa, this.bitmap.Width, this.bitmap.Height, ImageFormat.Emf, emfSetting, this.metafileStream, this.streamFinalizer);
                ((MetafileBase) context).nnt = true;
                context.__nb17ef6d19c7a5b1ee83b907c();
                Bitmap image = this.ScaleToDpi(this.bitmap);
                return image;
            }
            this.streamFinalizer.__n3d914f9348c9cc0ff8a79716();
            return this.bitmap;
        }
        finally
        {
            this.__n4ec9599fc203d176a301536c();
        }
    }

    /// <summary>
    /// ScaleToDpi reads nnk.DpiX and DpiY, so this must not run before any scaling. Clearing the
    /// field makes a second call do nothing.
    /// </summary>
    public override void ReleaseGraphics()
    {
        if (this.nnk != null)
        {
            this.nnk.Dispose();
            this.nnk = null;
        }
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        if (this.bitmap != null)
        {
            this.bitmap.Dispose();
            this.bitmap = null;
        }
        this.__n4ec9599fc203d176a301536c();
    }

    private void SaveToStream(Bitmap source, Stream output)
    {
        if (this.imageFormat == ImageFormat.Jpeg)
        {
            this.SaveAsJpeg(source, output);
        }
        else if (this.imageFormat == ImageFormat.Tiff)
        {
            this.SaveAsTiff(source, output);
        }
        else
        {
            // If no rescale happened, the returned image is the source itself, so this Dispose
            // also disposes the source.
            Bitmap image = this.ScaleToDpi(source);
            image.Save(output, this.imageFormat);
            image.Dispose();
        }
    }

    private void SaveAsJpeg(Bitmap source, Stream output)
    {
        // The range is inclusive, so 0 and 100 are accepted. A value of 101 throws, with the text
        // "101" passed as the exception's parameter name.
        if ((this.setting.JPEGQuality >= 0) && (this.setting.JPEGQuality <= 100))
        {
            EncoderParameter parameter = new EncoderParameter(Encoder.Quality, (long) this.setting.JPEGQuality);
            ImageCodecInfo encoder = this.GetEncoderInfo("image/jpeg");
            EncoderParameters encoderParams = new EncoderParameters(1);
            encoderParams.Param[0] = parameter;
            Bitmap image = this.ScaleToDpi(source);
            image.Save(output, encoder, encoderParams);
            image.Dispose();
        }
        else
        {
            throw new ArgumentOutOfRangeException(this.setting.JPEGQuality.ToString());
        }
    }

    private void SaveAsTiff(Bitmap source, Stream output)
    {
        // TIFF output always uses LZW and reads nothing from the setting.
        EncoderValue compression = EncoderValue.CompressionLZW;
        Bitmap image = this.ScaleToDpi(source);
        ImageCodecInfo encoder = this.GetEncoderInfo("image/tiff");
        EncoderParameters encoderParams = new EncoderParameters(1);
        EncoderParameter parameter = new EncoderParameter(Encoder.Compression, (long) compression);
        encoderParams.Param[0] = parameter;
        image.Save(output, encoder, encoderParams);
        image.Dispose();
    }

    /// <summary>
    /// Rescales only when jj is set and a metafile stream exists. The stream is decoded from the
    /// start, and a 32bpp ARGB bitmap is sized at the decoded size times the target DPI over the
    /// graphics DPI. The image is drawn into it, then the source is disposed.
    /// </summary>
    internal Bitmap ScaleToDpi(Bitmap source)
    {
        ConverterSetting options = this.setting;
        Stream stream = this.metafileStream;
        if (options.jj)
        {
            if (stream != null)
            {
                stream.Seek(0L, SeekOrigin.Begin);
                Image image = Image.FromStream(stream);
                // Adding 0.5 before truncating rounds to the nearest pixel: 800 px at XDpi 192
                // over DpiX 96 gives 1600.
                int width = (int) ((image.Width * options.XDpi) / this.nnk.DpiX + 0.5f);
                int height = (int) ((image.Height * options.YDpi) / this.nnk.DpiY + 0.5f);
                Bitmap image2 = new Bitmap(width, height, PixelFormat.Format32bppArgb);
                image2.SetResolution((float) options.XDpi, (float) options.YDpi);
                Graphics graphics = Graphics.FromImage(image2);
                try
                {
                    graphics.DrawImage(image, 0, 0, image2.Width, image2.Height);
                }
                finally
                {
                    if (graphics != null)
                    {
                        graphics.Dispose();
                    }
                }
                // GDI+ needs the stream open while an image from Image.FromStream is in use, so it
                // is closed only after drawing.
                stream.Close();
                if (source != null)
                {
                    source.Dispose();
                }
                return image2;
            }
        }
        return source;
    }

    /// <summary>
    /// Linear scan of the installed encoders for an exact MIME match. The first match wins, and
    /// null is returned if none match.
    /// </summary>
    private ImageCodecInfo GetEncoderInfo(string mimeType)
    {
        ImageCodecInfo[] imageEncoders = ImageCodecInfo.GetImageEncoders();
        int index = 0;
        while (index < imageEncoders.Length)
        {
            if (imageEncoders[index].MimeType == mimeType)
            {
                return imageEncoders[index];
            }
            index++;
        }
        return null;
    }
}
