/*
 * Writes a finished bitmap to a stream as JPEG, TIFF or another GDI+ format, or hands it back as a
 * bitmap. When the HighQuality setting is on, a metafile renderer first fills an in-memory EMF
 * store, and ReadMetafileBitmap later re-rasterizes that EMF at the configured DPI in place of the
 * original image. Draw and RenderBitmap pick the path and clean up in finally blocks.
 * ReadMetafileBitmap reads the stored EMF once and then closes it. A helper can also reduce an
 * image to 1-bit black and white by a brightness threshold.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using MellaRio.Core.Converter.Exporting.EMF;

internal partial class ImageExporter : ExporterBase
{
    internal ImageExporter(Graphics baseGraphics, Bitmap finalImage, ImageFormat imageFormat,
        ConverterSetting setting, Stream stream, ImageRenderer emfGenerator)
        : base(baseGraphics)
    {
        m_image = finalImage;
        m_imageFormat = imageFormat;
        // A missing setting is replaced with a default ConverterSetting, so later reads of
        // m_setting need no null check.
        if (setting == null)
            m_setting = new ConverterSetting();
        else
            m_setting = setting;
        m_stream = stream;
        m_imageStore = null;
        m_imageConverter = emfGenerator;
    }

    /// <summary>
    /// Does nothing unless both an image and a target stream exist; in either case the finally
    /// block calls Close.
    /// </summary>
    public override void Draw()
    {
        if (m_image != null && m_stream != null)
        {
            try
            {
                if (m_setting.HighQuality)
                {
                    m_imageStore = new MemoryStream();
                    // The renderer receives a null setting here; the real settings stay in
                    // m_setting and are read later when the metafile is turned back into a bitmap.
                    ConverterSetting generator = null;

                    MetafileRenderer renderer = MetafileFactory.Create(MetafileFactory.Default,
                        m_image.Width, m_image.Height,
                        ImageFormat.Emf, generator, m_imageStore, m_imageConverter);
                    ((EmfMetafileRenderer)renderer).ConvertFromImage = true;
                    // Drawing must run before saving, because SaveImageToStream reads m_imageStore
                    // through ReadMetafileBitmap.
                    renderer.Draw();
                    SaveImageToStream(m_image, m_stream);
                }
                else
                {
                    // Without high quality no metafile is built; the original bitmap is saved
                    // after the memory check.
                    m_imageConverter.CheckOOM();
                    SaveImageToStream(m_image, m_stream);
                }
            }
            finally
            {
                Close();
            }
        }
    }

    /// <summary>
    /// Returns null for a missing image. On the high-quality path the original bitmap is disposed
    /// and a new one returned; otherwise the same m_image instance is returned.
    /// </summary>
    public override Bitmap RenderBitmap()
    {
        if (m_image == null)
            return null;
        try
        {
            if (m_setting.HighQuality)
            {
                m_imageStore = new MemoryStream();
                ConverterSetting generator = null;
                MetafileRenderer renderer = MetafileFactory.Create(MetafileFactory.Default,
                    m_image.Width, m_image.Height,
                    ImageFormat.Emf, generator, m_imageStore, m_imageConverter);
                ((EmfMetafileRenderer)renderer).ConvertFromImage = true;
                renderer.Draw();
                return ReadMetafileBitmap(m_image);
            }
            else
            {
                m_imageConverter.CheckOOM();
                return m_image;
            }
        }
        finally
        {
            // Deinitialize runs whether rendering succeeded or threw.
            Deinitialize();
        }
    }

    /// <summary>
    /// Disposes the base graphics only once; the field is nulled so a second call is a no-op.
    /// </summary>
    public override void ReleaseGraphics()
    {
        if (m_baseGraphics != null)
        {
            m_baseGraphics.Dispose();
            m_baseGraphics = null;
        }
    }

    /// <summary>
    /// Disposes and clears the owned image before deinitializing, so a later Draw or RenderBitmap
    /// sees no image and does nothing.
    /// </summary>
    public override void Dispose()
    {
        if (m_image != null)
        {
            m_image.Dispose();
            m_image = null;
        }
        Deinitialize();
    }

    /// <summary>
    /// JPEG and TIFF have their own encoder paths; every other format goes through
    /// ReadMetafileBitmap and the default encoder for that format. Each path disposes the bitmap it
    /// saved.
    /// </summary>
    private void SaveImageToStream(Bitmap image, Stream stm)
    {
        if (m_imageFormat == ImageFormat.Jpeg)
            SaveImageToJpeg(image, stm);
        else if (m_imageFormat == ImageFormat.Tiff)
            SaveImageToTiff(image, stm);
        else
        {
            Bitmap bmp = ReadMetafileBitmap(image);
            bmp.Save(stm, m_imageFormat);
            bmp.Dispose();
        }
    }

    #region Private functions

    private void SaveImageToJpeg(Bitmap image, Stream stm)
    {
        ConverterSetting converterSetting = m_setting;

        // JPEGQuality outside 0 to 100 throws before anything is written to the stream.
        if (converterSetting.JPEGQuality < 0 || converterSetting.JPEGQuality > 100)
            throw new ArgumentOutOfRangeException("Quality must be between 0 and 100");

        EncoderParameter qualityParam = new EncoderParameter(Encoder.Quality,
                                                                    (long)converterSetting.JPEGQuality);

        // GetEncoderInfo returns null when no installed encoder has this MIME type.
        ImageCodecInfo jpegCodec = GetEncoderInfo("image/jpeg");

        EncoderParameters encoderParams = new EncoderParameters(1);

        encoderParams.Param[0] = qualityParam;
        Bitmap tunedImage = ReadMetafileBitmap(image);
        tunedImage.Save(stm, jpegCodec, encoderParams);
        tunedImage.Dispose();
    }

    private void SaveImageToTiff(Bitmap image, Stream stm)
    {
        Bitmap saveTiff = null;
        saveTiff = ReadMetafileBitmap(image);

        ImageCodecInfo encoderInfo = GetEncoderInfo("image/tiff");

        Encoder colorModeEncoder = Encoder.Compression;
        EncoderParameters encoderParams = new EncoderParameters(1);
        // TIFF output is always written with LZW compression; no other setting is read on this
        // path.
        EncoderParameter colorModeEncoderParam = new EncoderParameter(colorModeEncoder, (Int64)EncoderValue.CompressionLZW);
        encoderParams.Param[0] = colorModeEncoderParam;
        saveTiff.Save(stm, encoderInfo, encoderParams);

        saveTiff.Dispose();

    }

    /// <summary>
    /// Uses the EMF store only when HighQuality is on and a store exists; otherwise it returns the
    /// input image untouched. On the EMF path the input image is disposed and the store closed, so
    /// a second call returns the input unchanged.
    /// </summary>
    internal Bitmap ReadMetafileBitmap(Bitmap image)
    {
        ConverterSetting converterSetting = m_setting;
        Stream stm = m_imageStore;
        if (converterSetting.HighQuality && stm != null)
        {
            // Rewinds the store because the renderer leaves its position at the end after writing.
            stm.Seek(0, SeekOrigin.Begin);

            Bitmap returnBitMap;
            Image emfImage = Image.FromStream(stm);
            // Scales the EMF size from the screen DPI to the target DPI, rounding to nearest: a
            // 1000-pixel EMF at DpiX 96 with XDpi 192 gives 1000 * 192 / 96 + 0.5 = 2000.5,
            // truncated to 2000.
            int width = (int)(emfImage.Width * converterSetting.XDpi / m_baseGraphics.DpiX + 0.5f);
            int height = (int)(emfImage.Height * converterSetting.YDpi / m_baseGraphics.DpiY + 0.5f);
            returnBitMap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            returnBitMap.SetResolution(converterSetting.XDpi, converterSetting.YDpi);
            using (Graphics baseGraphhics = Graphics.FromImage(returnBitMap))
            {
                // Stretches the EMF to fill the new bitmap exactly, so its resolution matches the
                // scaled pixel size.
                baseGraphhics.DrawImage(emfImage, 0, 0, returnBitMap.Width, returnBitMap.Height);
            }

            stm.Close();

            if (image != null)
            {
                image.Dispose();
            }
            return returnBitMap;
        }
        return image;
    }

    /// <summary>
    /// Copies the source pixel for pixel into a 32bpp ARGB bitmap with the same resolution; the
    /// caller owns the returned bitmap.
    /// </summary>
    private Bitmap TunedTiffImage(Bitmap source)
    {
        Bitmap tuned = new Bitmap(source.Width, source.Height, PixelFormat.Format32bppArgb);
        tuned.SetResolution(source.HorizontalResolution, source.VerticalResolution);

        Graphics graphics = Graphics.FromImage(tuned);
        graphics.DrawImageUnscaled(source, 0, 0);
        graphics.Dispose();
        return tuned;
    }

    /// <summary>
    /// Transforms original image to 1 bit mode image
    /// </summary>
    /// <param name="image">Original image</param>
    /// <returns>a new image with 1 bit mode</returns>
    private Bitmap SaveImageTo1BitMode(Bitmap image, ConverterSetting converterSetting)
    {
        if (image == null)
            return image;

        int red;
        int green;
        int blue;
        byte[] imageBytes;

        Bitmap result = null;

        // Pixel bytes are read below as 4-byte ARGB, so any other format is first redrawn into a
        // temporary 32bpp copy.
        if (image.PixelFormat != PixelFormat.Format32bppArgb)
        {
            result = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
            result.SetResolution(converterSetting.XDpi, converterSetting.YDpi);
            using (Graphics baseGraphhics = Graphics.FromImage(result))
            {
                baseGraphhics.DrawImageUnscaled(image, 0, 0);
            }
        }
        else
        {
            result = image;
        }

        BitmapData immageBmp = result.LockBits(
            new Rectangle(0, 0, result.Width, result.Height),
            ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

        // Stride may include row padding, so buffers are sized by stride times height rather than
        // width times 4.
        int imageBytesCount = immageBmp.Stride * immageBmp.Height;
        imageBytes = new byte[imageBytesCount];

        Marshal.Copy(immageBmp.Scan0, imageBytes, 0, imageBytesCount);
        result.UnlockBits(immageBmp);

        Bitmap result1 = new Bitmap(result.Width, result.Height, PixelFormat.Format1bppIndexed);
        result1.SetResolution(converterSetting.XDpi, converterSetting.YDpi);
        BitmapData immageBmp1 = result1.LockBits(
            new Rectangle(0, 0, result1.Width, result1.Height),
            ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);

        int imageBytesCount1 = immageBmp1.Stride * immageBmp1.Height;
        byte[] imageBytes1 = new byte[imageBytesCount1];

        int imageOffset = 0;
        int imageOffset1 = 0;

        byte s = 0;

        // Offset is the bit mask for the current pixel inside an output byte, starting at the high
        // bit, so the leftmost pixel of each group of eight lands in bit 7.
        int Offset = 128;

        int height = result.Height;
        int width = result.Width;
        int a = 0;

        // A pixel sets its bit only when R + G + B exceeds 500: (200, 180, 150) sums to 530 and is
        // set, while (170, 170, 160) sums to 500 and stays clear.
        int maxColor = 500;

        for (int j = 0; j < height; j++)
        {
            // Both offsets restart from the row start on each row, which skips any stride padding
            // in both buffers.
            imageOffset = j * immageBmp.Stride;
            imageOffset1 = j * immageBmp1.Stride;
            s = (byte)0;
            Offset = 128;

            for (int k = 0; k < width; k++)
            {
                // Each 4-byte pixel is stored as B, G, R, A; alpha is not read.
                red = imageBytes[imageOffset + 2];
                green = imageBytes[imageOffset + 1];
                blue = imageBytes[imageOffset];
                a = red + green + blue;

                if (a > maxColor)
                    s = (byte)(s + Offset);
                // After the eighth pixel (mask 1) the byte is stored and a new byte begins with
                // mask 128.
                if (Offset == 1)
                {
                    imageBytes1[imageOffset1] = s;
                    imageOffset1++;
                    s = (byte)0;
                    Offset = 128;
                }
                else
                {
                    Offset = Offset >> 1;
                }

                imageOffset += 4;
            }

            // Writes a partly filled last byte when the width is not a multiple of 8; for a width
            // of 10, the last two pixels go into bits 7 and 6 of a second byte.
            if (Offset != 128)
                imageBytes1[imageOffset1] = s;
        }

        Marshal.Copy(imageBytes1, 0, immageBmp1.Scan0, imageBytesCount1);
        result1.UnlockBits(immageBmp1);

        // Only the temporary 32bpp copy is disposed; the caller's image is left alone.
        if ((object)result != (object)image)
            result.Dispose();

        return result1;
    }

    /// <summary>
    /// Does a linear search over installed encoders by exact MIME match and returns null when none
    /// matches.
    /// </summary>
    private ImageCodecInfo GetEncoderInfo(String strMimeType)
    {
        ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();
        int j;
        for (j = 0; j < codecs.Length; j++)
        {
            if (codecs[j].MimeType == strMimeType)
            {
                break;
            }
        }

        if (j == codecs.Length)
            return null;
        return codecs[j];
    }

    #endregion
}
