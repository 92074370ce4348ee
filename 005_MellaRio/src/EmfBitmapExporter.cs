/*
 * Draws a DrawingSource either straight into the supplied bitmap or, when the setting's bdgc flag
 * is on, into an EMF metafile held in a memory stream, and then turns the result into image
 * output. RenderEmf encodes to the output stream, using LZW-compressed TIFF, JPEG at the
 * configured quality, or any other ImageFormat with default settings. Convert returns the bitmap
 * instead. In the bdgc path _tempStream passes the metafile along: the metafile renderer fills it,
 * then ScaleToDpi reads it back, rasterizes it at XDpi/YDpi and closes it. Rendering must
 * therefore finish before any scaling or encoding step.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;

using Bitmap = System.Drawing.Bitmap;
using PixelFormat = System.Drawing.Imaging.PixelFormat;

class EmfBitmapExporter : ImageExporterBase
{
    private Bitmap _image;
    private ImageFormat _format;
    private ConverterSetting _setting;
    /// <summary>
    /// Destination for encoded output; RenderEmf does nothing when it is null.
    /// </summary>
    private Stream _outStream;
    /// <summary>
    /// Receives the metafile in the bdgc path and stays null otherwise, which makes ScaleToDpi hand
    /// back its input unchanged.
    /// </summary>
    private Stream _tempStream;
    private DrawingSource _metafileRender;

    internal EmfBitmapExporter(System.Drawing.Graphics graphics, System.Drawing.Bitmap image, ImageFormat format, ConverterSetting setting, Stream outStream, DrawingSource source)
        : base(graphics)
    {
        _image = image;
        _format = format;
        // A null setting is replaced by defaults so every later read of _setting can skip null
        // checks.
        if (setting != null)
            _setting = setting;
        else
            _setting = new ConverterSetting();

        _outStream = outStream;
        _tempStream = null;

        _metafileRender = source;
    }

    public override void RenderEmf()
    {
        // Both the bitmap and the output stream are required; missing either makes the call a
        // silent no-op.
        if (_image == null || _outStream == null)
            return;

        try
        {
            if (_setting.bdgc)
            {
                // A fresh stream is made on each call because ScaleToDpi closes the one it reads.
                _tempStream = new MemoryStream();

                // The factory gets the bitmap's size, ImageFormat.Emf and _tempStream as target,
                // so the drawing lands in a metafile of matching size rather than in the bitmap
                // itself.
                RenderContext metaRender = EmfRendererFactory.aqzi(EmfRendererFactory.aqzg,
                        _image.Width,
                        _image.Height,
                        ImageFormat.Emf,
                        null,
                        _tempStream,
                        _metafileRender);
                ((MetafileRenderer)metaRender).axbp = true;
                metaRender.__n670671cd97404156226e5079();
                // RenderImage goes through ScaleToDpi, which reads the metafile just written, so
                // this has to follow the render call.
                RenderImage(_image, _outStream);
            }
            else
            {
                // Without bdgc the source draws directly, and ScaleToDpi later passes the bitmap
                // through unchanged.
                _metafileRender.__n6b86b273ff34fce19d6b804e();

                RenderImage(_image, _outStream);
            }
        }
        finally
        {
            // Runs whether rendering or encoding throws.
            __n624b60c58c9d8bfb6ff1886c();
        }
    }

    public override Bitmap Convert()
    {
        if (_image == null)
            return null;
        try
        {
            if (_setting.bdgc)
            {
                _tempStream = new MemoryStream();

                RenderContext metaRender = EmfRendererFactory.aqzi(EmfRendererFactory.aqzg,
                        _image.Width,
                        _image.Height,
                        ImageFormat.Emf,
                        null,
                        _tempStream,
                        _metafileRender);

                ((MetafileRenderer)metaRender).axbp = true;
                metaRender.__n670671cd97404156226e5079();

                // ScaleToDpi disposes _image when it returns a new bitmap, so the caller receives
                // a different object than the one held in _image.
                return ScaleToDpi(_image);
            }

            _metafileRender.__n6b86b273ff34fce19d6b804e();
            // In the direct path the bitmap given to the constructor is returned as is.
            return _image;
        }
        finally
        {
            __n35135aaa6cc23891b40cb3f3();
        }
    }

    public override void Dispose()
    {
        // Nulling after disposal makes a repeated call a no-op.
        if (aqyx != null)
        {
            aqyx.Dispose();
            aqyx = null;
        }
    }

    public override void ReleaseBitmap()
    {
        if (_image != null)
        {
            // With the field nulled, later RenderEmf and Convert calls return early.
            _image.Dispose();
            _image = null;
        }
        __n35135aaa6cc23891b40cb3f3();
    }

    private void RenderImage(Bitmap image, Stream stream)
    {
        // TIFF and JPEG need encoder parameters, so they take their own paths; every other format
        // is saved with default encoding.
        if (_format == ImageFormat.Tiff)
            RenderTiff(image, stream);
        else if (_format == ImageFormat.Jpeg)
            RenderJpeg(image, stream);
        else
        {
            Bitmap scaled = ScaleToDpi(image);

            scaled.Save(stream, _format);
            // When ScaleToDpi passed its input through, the bitmap disposed here is the input
            // itself.
            scaled.Dispose();
        }
    }

    private void RenderJpeg(Bitmap image, Stream stream)
    {
        ConverterSetting setting = _setting;
        // The range check runs before any scaling, so a quality outside 0..100 throws
        // ArgumentOutOfRangeException with nothing written to the stream.
        if (setting.JPEGQuality < 0 || setting.JPEGQuality > 100)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("\x0016\x001E\x000F\x000C\x0011\x18\x0010\x001E\x0016\x0011\x001E\x0013\x001E\x001F\u0018\b\x000F\x000E\t\u001c\u0018\x0019\u0018\u0010\u0011\x0017Y\u0015\x0019\u0019\u0010\u0018\u0017\x000E\u0018Q\x0010\x000E\x0012\x001E\x0013\u0016\u0011\x0010", 19));
        EncoderParameter qualityParameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)setting.JPEGQuality);
        // GetEncoderInfo matches the codec by MIME type and yields null when none matches.
        ImageCodecInfo codecInfo = GetEncoderInfo(RecordTableEnumerator.b("\x0013\u001e\x0019\x0013\x000F\x0010O\x000e\x001e\x0017-\x000b\x000e\x0015\x0019\x0011\x000E", 19));
        EncoderParameters parameters = new EncoderParameters(1);
        parameters.Param[0] = qualityParameter;
        Bitmap scaled = ScaleToDpi(image);
        scaled.Save(stream, codecInfo, parameters);
        scaled.Dispose();
    }

    private void RenderTiff(Bitmap image, Stream stream)
    {
        ConverterSetting setting = _setting;
        // The compression enum is later widened to long and passed to the encoder as its integer
        // value.
        EncoderValue compression = EncoderValue.CompressionLZW;
        bool blackWhite = false;
        compression = EncoderValue.CompressionLZW;

        Bitmap result = null;
        if (blackWhite)
        {
            Bitmap scaled = ScaleToDpi(image);
            result = ConvertToBlackWhite(scaled, setting);
        }
        else
            result = ScaleToDpi(image);

        ImageCodecInfo codecInfo = GetEncoderInfo(RecordTableEnumerator.b("\b\x0019\x000E\u000F\x000B\x001D\x0001\t\x0011\x000E-\x000B\f\x0013\x0019\u000f\f", 16));
        System.Drawing.Imaging.Encoder encoder = System.Drawing.Imaging.Encoder.Compression;
        EncoderParameters parameters = new EncoderParameters(1);
        EncoderParameter compressionParameter = new EncoderParameter(encoder, (long)(int)compression);
        parameters.Param[0] = compressionParameter;
        result.Save(stream, codecInfo, parameters);
        result.Dispose();
    }

    internal Bitmap ScaleToDpi(Bitmap image)
    {
        ConverterSetting setting = _setting;
        Stream stream = _tempStream;
        // Pass-through case: no metafile was rendered, so the input bitmap is the result.
        if (!setting.bdgc || stream == null)
            return image;
        // Rewinds because the renderer leaves the position at the end of what it wrote.
        stream.Seek(0, SeekOrigin.Begin);
        Image metafile = Image.FromStream(stream);
        // Scales metafile size by target DPI over aqyx's DPI, then adds 0.5 before truncating to
        // round to nearest; e.g. Width 960, XDpi 300, DpiX 96 gives 3000.5, stored as 3000.
        int width = (int)(metafile.Width * setting.XDpi / aqyx.DpiX + 0.5f);
        int height = (int)(metafile.Height * setting.YDpi / aqyx.DpiY + 0.5f);

        Bitmap result = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        // Stores the target DPI so encoders write it into the output's resolution metadata.
        result.SetResolution(setting.XDpi, setting.YDpi);
        using (Graphics graphics = Graphics.FromImage(result))
        {
            graphics.DrawImage(metafile, 0, 0, result.Width, result.Height);
        }
        stream.Close();

        // The input is consumed here; the caller owns only the returned bitmap.
        if (image != null)
            image.Dispose();

        return result;
    }

    private Bitmap ConvertTo32bppArgb(Bitmap image)
    {
        // Copies pixels 1:1 into a 32bpp ARGB bitmap; DrawImageUnscaled keeps the original size
        // and the source DPI is carried over.
        Bitmap result = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
        result.SetResolution(image.HorizontalResolution, image.VerticalResolution);
        Graphics graphics = Graphics.FromImage(result);

        graphics.DrawImageUnscaled(image, 0, 0);
        graphics.Dispose();

        return result;
    }

    private Bitmap ConvertToBlackWhite(Bitmap image, ConverterSetting setting)
    {
        if (image == null)
            return image;

        Bitmap source = null, result = null;
        // Non-ARGB inputs are redrawn into a 32bpp ARGB copy so the loop can assume 4 bytes per
        // pixel.
        if (image.PixelFormat != PixelFormat.Format32bppArgb)
        {
            source = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
            source.SetResolution(setting.XDpi, setting.YDpi);
            using (Graphics graphics = Graphics.FromImage(source))
            {
                graphics.DrawImageUnscaled(image, 0, 0);
            }
        }
        else
            source = image;

        System.Drawing.Imaging.BitmapData sourceData = source.LockBits(new Rectangle(0, 0, source.Width, source.Height),
            ImageLockMode.ReadOnly,
            PixelFormat.Format32bppArgb);
        // Stride may include row padding, so the buffer is stride times height and each row is
        // addressed by stride, not width.
        int size = sourceData.Stride * sourceData.Height;

        byte[] sourceBytes = new byte[size];
        System.Runtime.InteropServices.Marshal.Copy(sourceData.Scan0, sourceBytes, 0, size);
        source.UnlockBits(sourceData);

        result = new Bitmap(source.Width, source.Height, PixelFormat.Format1bppIndexed);
        result.SetResolution(setting.XDpi, setting.YDpi);

        System.Drawing.Imaging.BitmapData resultData = result.LockBits(new Rectangle(0, 0,
                                    result.Width, result.Height), ImageLockMode.WriteOnly,
                                    PixelFormat.Format1bppIndexed);

        size = resultData.Stride * resultData.Height;

        byte[] resultBytes = new byte[size];

        int sourceIndex = 0;
        int resultIndex = 0;

        int sum = 0;
        byte bits = 0;
        int mask = 128;
        int height = source.Height;
        int width = source.Width;
        // The three colour bytes sum to 0..765; above 500 sets the bit, e.g. 200+180+150=530 is
        // set, 150*3=450 stays clear.
        int threshold = 500;
        int y = 0;
        while (y < height)
        {
            sourceIndex = y * sourceData.Stride;
            resultIndex = y * resultData.Stride;
            bits = 0;
            // Pixels are packed most significant bit first, and every row starts a fresh byte.
            mask = 128;

            int x = 0;
            while (x < width)
            {
                // Reads bytes 0..2 of each 4-byte pixel (blue, green, red in GDI+ memory order);
                // the alpha byte is ignored.
                sum = sourceBytes[sourceIndex] + sourceBytes[sourceIndex + 1] + sourceBytes[sourceIndex + 2];

                if (sum > threshold)
                    bits += (byte)mask;

                // After the eighth pixel the byte is full and is stored.
                if (mask == 1)
                {
                    resultBytes[resultIndex] = bits;
                    resultIndex++;
                    bits = 0;
                    mask = 128;
                }
                else
                    mask >>= 1;

                sourceIndex += 4;
                x++;
            }

            // Flushes a partial last byte; with width 10, the final 2 pixels sit in the high bits
            // of the row's second byte.
            if (mask != 128)
                resultBytes[resultIndex] = bits;

            y++;
        }

        System.Runtime.InteropServices.Marshal.Copy(resultBytes, 0, resultData.Scan0, size);
        result.UnlockBits(resultData);

        // Only the temporary ARGB copy is disposed; the caller's bitmap is left alone.
        if (source != image)
            source.Dispose();

        return result;
    }

    private ImageCodecInfo GetEncoderInfo(String mimeType)
    {
        ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
        for (int i = 0; i < encoders.Length; i++)
        {
            if (encoders[i].MimeType == mimeType)
                return encoders[i];
        }
        // No installed encoder has that MIME type.
        return null;
    }

}
