/*
 * Turns a source bitmap into an image that is written to a stream or returned as a Bitmap,
 * optionally passing through an EMF recording first. The constructor stores the graphics, bitmap,
 * target format, settings and output stream. Convert or RenderBitmap then either has a metafile
 * job record the drawing into an in-memory EMF stream, or calls DrawImage on the stored recorder
 * directly. When that EMF stream exists and UseEmf is set, ReloadWithDpi re-rasterizes it at the
 * configured DPI and replaces the working bitmap. The format-specific save methods then encode the
 * result, with JPEG quality or TIFF LZW compression.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Converter;
using MellaRio.Core.Converter.Exporting;

/// <summary>
/// 包含.NET绘图功能的绘图器类。
/// </summary>
internal class BitmapEmfConverter : ConverterBase
{
    #region

    /// <summary>
    /// A null setting is replaced by a default ConverterSetting, so later reads of UseEmf, DPI and
    /// JPEG quality need no null checks. The EMF stream starts null, so ReloadWithDpi passes
    /// bitmaps through unchanged until Convert or RenderBitmap creates it.
    /// </summary>
    internal BitmapEmfConverter(Graphics g, Bitmap bitmap, ImageFormat format, ConverterSetting setting, Stream stream, MetafileRecorder pdfconveter):base(g)
    {
        _bitmap = bitmap;
        _format = format;
         
        ConverterSetting s = setting ;
        if (s == null)
        {
            s = new ConverterSetting();
        }
        _converterSetting = s;
        _stream = stream;
        _emfStream = null;
        _zalviTraer = pdfconveter;
    }
    #endregion
   

    #region 私有方法
    /// <summary>
    /// Picks the encoder by target format. TIFF and JPEG go to their own savers with encoder
    /// parameters, and every other format is re-rasterized through ReloadWithDpi and saved with the
    /// default encoder.
    /// </summary>
    private void RenderBitmap(Bitmap bitmap, Stream outPutStream)
    {
        if (this._format == ImageFormat.Tiff)
        {
            this.SaveAsTiff(bitmap, outPutStream);
        }
        else if (this._format == ImageFormat.Jpeg)
        {
            this.SaveAsJpeg(bitmap, outPutStream);
        }
        else
        {
            Bitmap bmp = this.ReloadWithDpi(bitmap);
            bmp.Save(outPutStream, this._format);
            bmp.Dispose();
        }
    }
    private void SaveAsJpeg(Bitmap img, Stream outPutStream)
    {
        ConverterSetting s = _converterSetting ;
        // Quality must lie in 0..100 inclusive; any other value throws before anything is written
        // to the stream.
        if (s.JPEGQuality < 0 || s.JPEGQuality > 100)
            throw new ArgumentOutOfRangeException("ArgumentException_InvalidJPEGQuality");

        EncoderParameter ep = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)s.JPEGQuality);
        // GetEncoderInfo returns null when no installed encoder has this MIME type.
        ImageCodecInfo ici = GetEncoderInfo("image/jpeg");
        EncoderParameters epms = new EncoderParameters(1);
        epms.Param[0] = ep;
        Bitmap bitmap = this.ReloadWithDpi(img);
        bitmap.Save(outPutStream, ici, epms);
        bitmap.Dispose();  
    }
    private void SaveAsTiff(Bitmap img, Stream outPutStream)
    {
        ConverterSetting s = _converterSetting ;
        ImageCodecInfo info = GetEncoderInfo("image/tiff");
        System.Drawing.Imaging.Encoder encoder = System.Drawing.Imaging.Encoder.Compression;
        EncoderParameters encoderParameters = new EncoderParameters(1);
        EncoderValue l = EncoderValue.CompressionLZW;
        bool convertTo1Bpp = false;
        l = EncoderValue.CompressionLZW;
        Bitmap bm = null;
        if (convertTo1Bpp)
        {
            bm = this.ReloadWithDpi(img);
            bm = this.Convert1Bpp(bm, s);
        }
        else
        {
            bm = this.ReloadWithDpi(img);
        }
        // The compression choice is passed as the EncoderValue cast to long, the form the GDI+
        // encoder parameter takes.
        EncoderParameter encoderParameter = new EncoderParameter(encoder, (long)l);
        encoderParameters.Param[0] = encoderParameter;
        bm.Save(outPutStream, info, encoderParameters);
        bm.Dispose();
    }
    /// <summary>
    /// Returns the input unchanged when no EMF stream was recorded or UseEmf is off. Otherwise it
    /// rewinds the EMF stream, which the metafile job left at its end, and loads it. It then draws
    /// it onto a new 32-bit ARGB bitmap scaled from the metafile DPI to the configured DPI. Finally
    /// it closes the stream and disposes the input bitmap, so callers must use only the returned
    /// bitmap.
    /// </summary>
    internal Bitmap ReloadWithDpi(Bitmap newBitmap)
    {
        ConverterSetting s = _converterSetting;
        Stream inputStream = this._emfStream;

        if (null == inputStream || !s.UseEmf)
        {
            return newBitmap;
        }
        inputStream.Seek(0L, SeekOrigin.Begin);
        System.Drawing.Image image = System.Drawing.Image.FromStream(inputStream);
        // Scales by target DPI over metafile DPI, rounding by adding 0.5 before truncation. For
        // example, width 100 at XDpi 150 and metafile DpiX 96 gives 156.25 + 0.5 = 156.75, so 156.
        int imageWidth = (int)(image.Width * s.XDpi / this._metaFile.DpiX + 0.5f);
        int imageHeight = (int)(image.Height * s.YDpi / this._metaFile.DpiY + 0.5f);
        Bitmap bitmap1 = new Bitmap(imageWidth, imageHeight, PixelFormat.Format32bppArgb);
        bitmap1.SetResolution(s.XDpi, s.YDpi);
        Graphics g = Graphics.FromImage(bitmap1);
        try
        {
            g.DrawImage(image, 0, 0, bitmap1.Width, bitmap1.Height);
        }
        finally
        {
            if (g != null)
            {
                g.Dispose();
            }
        }
        // Once closed, the EMF stream cannot be read again, so each reload needs a fresh
        // recording.
        inputStream.Close();

        if (newBitmap != null)
        {
            newBitmap.Dispose();
        }

        return bitmap1;
    }
    /// <summary>
    /// Redraws the source unscaled onto a new ARGB bitmap with the same resolution; the source is
    /// left intact.
    /// </summary>
    private Bitmap Convert32bppTo32bppARGB(Bitmap source)
    {
        Bitmap result = new Bitmap(source.Width, source.Height, PixelFormat.Format32bppArgb);
        result.SetResolution(source.HorizontalResolution, source.VerticalResolution);
        Graphics gs = Graphics.FromImage(result);
        gs.DrawImageUnscaled(source, 0, 0);
        gs.Dispose();
        return result;
    }
    /// <summary>
    /// Thresholds each pixel to one bit and returns null for a null source. A non-ARGB source is
    /// first drawn onto a temporary ARGB copy so every pixel reads as four bytes; that copy is
    /// disposed at the end, but the source never is.
    /// </summary>
    private Bitmap Convert1Bpp(Bitmap source, ConverterSetting s)
    {
        if (source == null)
        {
            return source;
        }
        Bitmap imageIn;
        if (source.PixelFormat == PixelFormat.Format32bppArgb)
            imageIn = source;
        else
        {
            imageIn = new Bitmap(source.Width, source.Height, PixelFormat.Format32bppArgb);
            imageIn.SetResolution(s.XDpi, s.YDpi);
            Graphics gs = Graphics.FromImage(imageIn);
            try
            {
                gs.DrawImageUnscaled(source, 0, 0);
            }
            finally
            {
                if (gs != null)
                {
                    gs.Dispose();
                }
            }
        }
        // Rows lie Stride bytes apart, which can exceed width times four, so the whole padded
        // buffer is copied.
        BitmapData data32 = imageIn.LockBits(new Rectangle(0, 0, imageIn.Width, imageIn.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
        int imgLength32 = data32.Stride * data32.Height;
        byte[] srcData32 = new byte[imgLength32];
        System.Runtime.InteropServices.Marshal.Copy(data32.Scan0, srcData32, 0, imgLength32);
        imageIn.UnlockBits(data32);

        Bitmap bitmapDest = new Bitmap(imageIn.Width, imageIn.Height, PixelFormat.Format1bppIndexed);
        bitmapDest.SetResolution(s.XDpi, s.YDpi);
        BitmapData data1 = bitmapDest.LockBits(new Rectangle(0, 0, bitmapDest.Width, bitmapDest.Height), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
        int imgLength1 = data1.Stride * data1.Height;
        byte[] destData1 = new byte[imgLength1];

        int index32 = 0;
        int index1 = 0;
        int total = 0;
        byte cur = 0x0;
        // Bit mask for the current pixel, starting at the most significant bit so the leftmost of
        // each eight pixels maps to 0x80.
        byte pixel = 0x80;
        int height = imageIn.Height;
        int width = imageIn.Width;
        // Blue, green and red bytes are summed (0..765) and alpha is ignored. For example,
        // (200,180,150) sums to 530 and sets its bit, while (100,100,100) sums to 300 and leaves
        // it clear.
        int maxTotalValue = 500;
        for (int i = 0; i < height; i++)
        {
            // Each row restarts at its own stride offset in both buffers, skipping row padding.
            index32 = i * data32.Stride;
            index1 = i * data1.Stride;
            cur = 0x00;
            pixel = 0x80;
            for (int j = 0; j < width; j++)
            {
                total = srcData32[index32] + srcData32[index32 + 1] + srcData32[index32 + 2];
                if (total > maxTotalValue)
                {
                    cur += pixel;
                }
                // After eight pixels the mask has reached 0x01, so the byte is stored and the mask
                // restarts at 0x80.
                if (pixel == 0x01)
                {
                    destData1[index1] = cur;
                    index1++;
                    cur = 0x00;
                    pixel = 0x80;
                }
                else
                {
                    pixel = (byte)((int)pixel >> 1);
                }
                index32 += 4;
            }
            // Flushes a partial byte at row end. With width 10, pixels nine and ten fill bits 0x80
            // and 0x40 of the second byte, and the mask stops at 0x20.
            if (pixel != 0x80)
            {
                destData1[index1] = cur;
            }
        }
        System.Runtime.InteropServices.Marshal.Copy(destData1, 0, data1.Scan0, imgLength1);
        bitmapDest.UnlockBits(data1);

        if (imageIn != source)
        {
            imageIn.Dispose();
        }

        return bitmapDest;
    }
    /// <summary>
    /// Linear search of the installed encoders by MIME type.
    /// </summary>
    private ImageCodecInfo GetEncoderInfo(string mimeType)
    {
        for (int i = 0; i < ImageCodecInfo.GetImageEncoders().Length; i++)
        {
            if (ImageCodecInfo.GetImageEncoders()[i].MimeType == mimeType)
            {
                return ImageCodecInfo.GetImageEncoders()[i];
            }
        }
        return null;
    }
    #endregion

    #region 重写方法

    /// <summary>
    /// 转换生成图像。
    /// </summary>
    public override void Convert()
    {
        // This return happens before the try, so FinishConvert does not run when the bitmap or
        // stream is missing.
        if (this._bitmap == null || null == this._stream)
        {
            return;
        }
        try
        {
            if (this._converterSetting.UseEmf)
            {
                // The job records into this stream at the bitmap's size. It must finish before
                // RenderBitmap, because ReloadWithDpi reads the recording to produce the bitmap
                // that is actually saved.
                _emfStream = new MemoryStream();
                ConverterSetting jobSetting = null;
                MetafileJob job = MetafileFactory.Create(MetafileFactory.Default, this._bitmap.Width, this._bitmap.Height, ImageFormat.Emf, jobSetting, _emfStream, _zalviTraer);
                job.IsContinue = true;
                job.ConvertBase();
                RenderBitmap(this._bitmap, this._stream);
            }
            else
            {
                // Without EMF the recorder draws directly, and ReloadWithDpi then returns the
                // bitmap unchanged.
                this._zalviTraer.DrawImage();
                RenderBitmap(this._bitmap, this._stream);
            }
        }
        finally
        {
            // FinishConvert runs whether encoding succeeded or threw.
            this.FinishConvert();
        }
    }

    /// <summary>
    /// 生成位图。
    /// </summary>
    /// <returns>返回生成的Bitmap。</returns>
    public override Bitmap RenderBitmap()
    {
        // Returns null when no bitmap is held. With UseEmf the result is a new DPI-scaled bitmap,
        // and ReloadWithDpi disposes the held one; otherwise the held bitmap itself is returned.
        // DisposeGraphics runs after the return value is computed.
        if (this._bitmap != null)
        {
            try
            {
                if (this._converterSetting.UseEmf)
                {
                    _emfStream = new MemoryStream();
                    ConverterSetting jobSetting = null;
                    MetafileJob job = MetafileFactory.Create(MetafileFactory.Default, this._bitmap.Width, this._bitmap.Height, ImageFormat.Emf, jobSetting, _emfStream, _zalviTraer);
                    job.IsContinue = true;
                    job.ConvertBase();
                    return this.ReloadWithDpi(this._bitmap);
                }
                this._zalviTraer.DrawImage();
                return this._bitmap;
            }
            finally
            {
                this.DisposeGraphics();
            }
        }
        return null;
    }

    /// <summary>
    /// 关闭图形绘制。
    /// </summary>
    public override void ReleaseGraphics()
    {
        // Clearing the field after disposal makes later calls do nothing.
        if (this._metaFile != null)
        {
            this._metaFile.Dispose();
            this._metaFile = null;
        }
    }

    /// <summary>
    /// 重置当前绘图器。
    /// </summary>
    public override void Reset()
    {
        // After this, Convert returns immediately and RenderBitmap returns null, since both need
        // the bitmap.
        if (this._bitmap != null)
        {
            this._bitmap.Dispose();
            this._bitmap = null;
        }
        this.DisposeGraphics();
    }

    #endregion    
 
}
