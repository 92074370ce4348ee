/*
 * Turns the bitmap into an image in an output stream, or hands it back, optionally by way of an
 * EMF metafile. When the setting flag jw is set, a converter writes a metafile into the in-memory
 * stream apsa. ScaleToDpi later rewinds that stream and redraws the metafile at the configured
 * XDpi and YDpi. Saving then branches on the requested format: TIFF with LZW compression, JPEG
 * with a checked quality, or a plain Save for anything else. ScaleToDpi divides by aprs.DpiX and
 * aprs.DpiY, so ReleaseGraphics must not run before exporting or rendering is finished.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class EmfPageExporter : ImageExporterBase
{
    internal EmfPageExporter(
        Graphics graphics,
        Bitmap bitmap,
        ImageFormat format,
        ConverterSetting setting,
        Stream stream,
        ExportContext context)
        : base(graphics)
    {
        this.aprx = bitmap;
        this.apry = format;
        // A null setting is replaced by a default ConverterSetting, so every later read of aprz
        // can skip a null check.
        if (setting != null)
            this.aprz = setting;
        else
            this.aprz = new ConverterSetting();
        this.aprw = stream;
        // The metafile stream starts out absent. Until it is created, ScaleToDpi returns its input
        // bitmap unchanged.
        this.apsa = null;
        this.aprv = context;
    }

    public override void Export()
    {
        // With no bitmap or no output stream, Export writes nothing and runs no cleanup.
        if (this.aprx != null)
        {
            if (this.aprw != null)
            {
                try
                {
                    if (this.aprz.jw)
                    {
                        ConverterSetting setting = null;
                        // The converter's output goes into this fresh memory stream. ScaleToDpi
                        // reads it back from position 0 inside SaveImage.
                        this.apsa = new MemoryStream();
                        ImageConverter converter = ConverterFactory.apsd(ConverterFactory.apsb, this.aprx.Width, this.aprx.Height, ImageFormat.Emf, setting, this.apsa, this.aprv);
                        ((MetafileWriter)converter).avso = true;
                        converter.__n7902699be42c8a8e46fbbb45();
                        this.SaveImage(this.aprx, this.aprw);
                    }
                    else
                    {
                        this.aprv.__n6b86b273ff34fce19d6b804e();
                        this.SaveImage(this.aprx, this.aprw);
                    }
                }
                finally
                {
                    // The finally block makes the cleanup call run even if conversion or saving
                    // throws.
                    this.__ne629fa6598d732768f7c726b();
                }
            }
        }
    }

    public override Bitmap RenderBitmap()
    {
        if (this.aprx == null)
        {
            return null;
        }

        try
        {
            // Without jw, the caller gets aprx itself, the same instance that ReleaseResources
            // later disposes.
            if (!this.aprz.jw)
            {
                this.aprv.__n6b86b273ff34fce19d6b804e();
                return this.aprx;
            }

            ConverterSetting setting = null;
            this.apsa = new MemoryStream();
            ImageConverter converter = ConverterFactory.apsd(ConverterFactory.apsb, this.aprx.Width, this.aprx.Height, ImageFormat.Emf, setting, this.apsa, this.aprv);
            ((MetafileWriter)converter).avso = true;
            converter.__n7902699be42c8a8e46fbbb45();
            // On the metafile path, ScaleToDpi disposes aprx and returns a new bitmap, so the
            // returned image and the field are no longer the same object.
            return this.ScaleToDpi(this.aprx);
        }
        finally
        {
            this.__n8527a891e224136950ff32ca();
        }
    }

    public override void ReleaseGraphics()
    {
        // The loop disposes the object and then clears the field. A second call finds null and
        // does nothing.
        while (this.aprs != null)
        {
            this.aprs.Dispose();
            this.aprs = null;
        }
    }

    public override void ReleaseResources()
    {
        // Disposing and then nulling means repeated calls dispose the bitmap only once before the
        // second cleanup call.
        while (this.aprx != null)
        {
            this.aprx.Dispose();
            this.aprx = null;
        }

        this.__n8527a891e224136950ff32ca();
    }

    private void SaveImage(Bitmap bitmap, Stream stream)
    {
        ImageFormat format = this.apry;
        ImageFormat tiffFormat = ImageFormat.Tiff;
        if (format == tiffFormat)
        {
            this.SaveTiff(bitmap, stream);
        }
        else
        {
            ImageFormat currentFormat = this.apry;
            ImageFormat jpegFormat = ImageFormat.Jpeg;
            if (currentFormat == jpegFormat)
            {
                this.SaveJpeg(bitmap, stream);
            }
            else
            {
                // Other formats are first passed through ScaleToDpi. The bitmap saved here, which
                // may be the input or a new one, is disposed once it is written.
                bitmap = this.ScaleToDpi(bitmap);
                bitmap.Save(stream, this.apry);
                bitmap.Dispose();
            }
        }
    }

    private void SaveJpeg(Bitmap bitmap, Stream stream)
    {
        ConverterSetting setting = this.aprz;
        // Quality must lie between 0 and 100 inclusive. Anything outside that range throws before
        // any encoding starts.
        if (setting.JPEGQuality < 0 || setting.JPEGQuality > 100)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 12));
        EncoderParameter encoderParameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)setting.JPEGQuality);
        ImageCodecInfo imageEncoder = this.GetEncoder(RecordTableEnumerator.b("", 12));
        // Only one encoder parameter, quality, is passed to the codec.
        EncoderParameters encoderParams = new EncoderParameters(1);
        encoderParams.Param[0] = encoderParameter;
        Bitmap scaled = this.ScaleToDpi(bitmap);
        scaled.Save(stream, imageEncoder, encoderParams);
        scaled.Dispose();
    }

    private void SaveTiff(Bitmap bitmap, Stream stream)
    {
        ConverterSetting setting = this.aprz;
        bool monochrome = false;
        // TIFF output is always saved with LZW compression.
        EncoderValue compression = EncoderValue.CompressionLZW;
        Bitmap output = null;
        if (monochrome)
        {
            Bitmap scaled = this.ScaleToDpi(bitmap);
            output = this.ConvertToMonochrome(scaled, setting);
        }
        else
            output = this.ScaleToDpi(bitmap);
        // The encoder is looked up by MIME type. The bitmap saved is the one returned by
        // ScaleToDpi, and it is disposed after saving.
        ImageCodecInfo imageEncoder = this.GetEncoder(RecordTableEnumerator.b("", 4));
        System.Drawing.Imaging.Encoder encoder = System.Drawing.Imaging.Encoder.Compression;
        EncoderParameters encoderParams = new EncoderParameters(1);
        EncoderParameter encoderParameter = new EncoderParameter(encoder, (long)compression);
        encoderParams.Param[0] = encoderParameter;
        output.Save(stream, imageEncoder, encoderParams);
        output.Dispose();
    }

    /// <summary>
    /// Redraws the metafile only when jw is set and apsa exists; in every other case the input
    /// comes back untouched. The target size scales the metafile size by the ratio of configured
    /// DPI to the DPI of aprs, with 0.5 added before truncation to round. For example, a width of
    /// 800 with XDpi 192 and DpiX 96 gives 800 × 192 / 96 + 0.5 = 1600.5, which becomes 1600.
    /// </summary>
    internal Bitmap ScaleToDpi(Bitmap bitmap)
    {
        if (this.aprz.jw)
        {
            Stream metafileStream = this.apsa;
            if (metafileStream != null)
            {
                // The converter leaves the stream positioned at its end, so it is rewound before
                // Image.FromStream reads it.
                metafileStream.Seek(0L, SeekOrigin.Begin);
                Image image = Image.FromStream(metafileStream);
                int width = (int)(image.Width * this.aprz.XDpi / this.aprs.DpiX + 0.5f);
                int height = (int)(image.Height * this.aprz.YDpi / this.aprs.DpiY + 0.5f);
                Bitmap result = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                result.SetResolution((float)this.aprz.XDpi, (float)this.aprz.YDpi);
                using (Graphics graphics = Graphics.FromImage(result))
                {
                    graphics.DrawImage(image, 0, 0, result.Width, result.Height);
                }

                // After drawing, the metafile image is disposed, the stream is closed and the
                // input bitmap is disposed. Callers must use only the returned bitmap from this
                // point on.
                image.Dispose();
                metafileStream.Close();
                if (bitmap != null)
                    bitmap.Dispose();
                return result;
            }
        }

        return bitmap;
    }

    private Bitmap ConvertToArgb(Bitmap bitmap)
    {
        Bitmap result = new Bitmap(bitmap.Width, bitmap.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        result.SetResolution(bitmap.HorizontalResolution, bitmap.VerticalResolution);
        Graphics graphics = Graphics.FromImage(result);
        graphics.DrawImageUnscaled(bitmap, 0, 0);
        graphics.Dispose();
        return result;
    }

    private Bitmap ConvertToMonochrome(Bitmap bitmap, ConverterSetting setting)
    {
        if (bitmap == null)
            return bitmap;
        Bitmap source;
        if (bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppArgb)
        {
            source = bitmap;
        }
        else
        {
            source = new Bitmap(bitmap.Width, bitmap.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            source.SetResolution((float)setting.XDpi, (float)setting.YDpi);
            Graphics graphics = Graphics.FromImage(source);
            try
            {
                graphics.DrawImageUnscaled(bitmap, 0, 0);
            }
            finally
            {
                if (graphics != null)
                    graphics.Dispose();
            }
        }

        System.Drawing.Imaging.BitmapData sourceData = source.LockBits(new Rectangle(0, 0, source.Width, source.Height), ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        int count = sourceData.Stride * sourceData.Height;
        byte[] sourceBytes = new byte[count];
        System.Runtime.InteropServices.Marshal.Copy(sourceData.Scan0, sourceBytes, 0, count);
        source.UnlockBits(sourceData);
        Bitmap result = new Bitmap(source.Width, source.Height, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
        result.SetResolution((float)setting.XDpi, (float)setting.YDpi);
        System.Drawing.Imaging.BitmapData resultData = result.LockBits(new Rectangle(0, 0, result.Width, result.Height), ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
        count = resultData.Stride * resultData.Height;
        byte[] resultBytes = new byte[count];
        int rows = source.Height;
        int columns = source.Width;
        int threshold = 500;
        int row = 0;
        while (row < rows)
        {
            int sourceIndex = row * sourceData.Stride;
            int resultIndex = row * resultData.Stride;
            byte value = 0;
            int mask = 128;
            int column = 0;
            while (column < columns)
            {
                int sum = sourceBytes[sourceIndex] + sourceBytes[sourceIndex + 1] + sourceBytes[sourceIndex + 2];
                if (sum > threshold)
                    value += (byte)mask;
                mask >>= 1;
                if (mask == 0)
                {
                    resultBytes[resultIndex] = value;
                    ++resultIndex;
                    value = 0;
                    mask = 128;
                }

                sourceIndex += 4;
                ++column;
            }

            if (mask != 128)
                resultBytes[resultIndex] = value;
            ++row;
        }

        System.Runtime.InteropServices.Marshal.Copy(resultBytes, 0, resultData.Scan0, count);
        result.UnlockBits(resultData);
        if (source != bitmap)
            source.Dispose();
        return result;
    }

    /// <summary>
    /// Scans the installed encoders in order and returns the first whose MimeType equals the
    /// argument exactly, using case-sensitive string equality. Returns null if none matches.
    /// </summary>
    private ImageCodecInfo GetEncoder(string mimeType)
    {
        ImageCodecInfo[] imageEncoders = ImageCodecInfo.GetImageEncoders();
        for (int index = 0; index < imageEncoders.Length; ++index)
        {
            if (imageEncoders[index].MimeType == mimeType)
                return imageEncoders[index];
        }

        return null;
    }
}
