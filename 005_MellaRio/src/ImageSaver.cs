/*
 * Writes System.Drawing images as JPEG at a chosen quality, or as TIFF with a chosen compression,
 * including multi-page TIFF. For multi-page output the caller must call SaveTiffWithCompression
 * with multiFrame set to true first, then AddFrame once per extra page, then FlushMultiFrame to
 * finish the file. The EncoderContext returned by the first call carries the first image, the
 * compression and the shared EncoderParameters between these calls. Rle and CCITT compression get
 * 1-bit-per-pixel input, produced by ConvertToBilevel through a brightness threshold. Encoders are
 * found by format GUID among the installed GDI+ encoders.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

internal class ImageSaver
{
    /// <summary>
    /// Maps each CompressionType to the GDI+ EncoderValue. It is filled by the static constructor.
    /// </summary>
    private static readonly Hashtable encoderValues;

    private ImageSaver()
    {
    }

    public static void SaveJpeg(Image image, Stream stream, int quality)
    {
        ImageCodecInfo codec = FindEncoder(ImageFormat.Jpeg);
        EncoderParameters encoderParameters = new EncoderParameters(1);
        encoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long) quality);
        image.Save(stream, codec, encoderParameters);
    }

    /// <summary>
    /// Saves the first or only frame. The returned context keeps that image, which is the object
    /// later frames are appended to with SaveAdd. If a bilevel conversion happened, it keeps the
    /// converted bitmap.
    /// </summary>
    public static EncoderContext SaveTiffWithCompression(Image image, Stream stream, CompressionType compression, bool multiFrame)
    {
        if (RequiresBilevel(compression) && image.PixelFormat != PixelFormat.Format1bppIndexed)
        {
            image = ConvertToBilevel((Bitmap) image);
        }
        EncoderParameters encoderParameters = CreateParameters(compression, multiFrame);
        ImageCodecInfo codec = FindEncoder(ImageFormat.Tiff);
        image.Save(stream, codec, encoderParameters);
        EncoderContext result = default(EncoderContext);
        result.jyg(image);
        result.jyg(compression);
        result.jyg(encoderParameters);
        return result;
    }

    public static void AddFrame(Image image, EncoderContext context)
    {
        if (RequiresBilevel(context.jyg()) && image.PixelFormat != PixelFormat.Format1bppIndexed)
        {
            image = ConvertToBilevel((Bitmap) image);
        }
        // In multi-frame parameters, slot 0 holds the SaveFlag encoder. Its value is replaced with
        // FrameDimensionPage so this image becomes a new page, while the compression entry in slot
        // 1 is reused.
        context.jyh().Param[0] = new EncoderParameter(context.jyh().Param[0].Encoder, (long) EncoderValue.FrameDimensionPage);
        context.jyf().SaveAdd(image, context.jyh());
    }

    public static void FlushMultiFrame(EncoderContext context)
    {
        // Setting the SaveFlag to Flush and calling the parameter-only SaveAdd closes the
        // multi-page file, so it must be the last call on the context.
        context.jyh().Param[0] = new EncoderParameter(context.jyh().Param[0].Encoder, (long) EncoderValue.Flush);
        context.jyf().SaveAdd(context.jyh());
    }

    private static Bitmap ToArgbBitmap(Bitmap source)
    {
        // The width/height Bitmap constructor produces 32bpp ARGB, the only layout
        // ConvertToBilevel's byte loop reads. Copying the resolution keeps DrawImage from
        // rescaling the source.
        Bitmap bitmap = new Bitmap(source.Width, source.Height);
        bitmap.SetResolution(source.HorizontalResolution, source.VerticalResolution);
        Graphics graphics = Graphics.FromImage(bitmap);
        graphics.DrawImage(source, new Point(0, 0));
        return bitmap;
    }

    private static Bitmap ConvertToBilevel(Bitmap source)
    {
        if (source.PixelFormat != PixelFormat.Format32bppArgb)
        {
            source = ToArgbBitmap(source);
        }
        BitmapData sourceData = source.LockBits(new Rectangle(0, 0, source.Width, source.Height), ImageLockMode.ReadOnly, source.PixelFormat);
        Bitmap bitmap = new Bitmap(sourceData.Width, source.Height, PixelFormat.Format1bppIndexed);
        bitmap.SetResolution(source.HorizontalResolution, source.VerticalResolution);
        BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format1bppIndexed);
        int bit = 0;
        // This is the number of unused bytes at the end of each 1bpp row. For example, width 10
        // needs (10+7)/8 = 2 bytes, so a stride of 4 leaves 2 bytes of padding.
        int rowPadding = bitmapData.Stride - (bitmapData.Width + 7) / 8;
        int length = sourceData.Stride * sourceData.Height;
        byte[] sourceBytes = new byte[length];
        Marshal.Copy(sourceData.Scan0, sourceBytes, 0, length);
        source.UnlockBits(sourceData);
        length = bitmapData.Stride * bitmapData.Height;
        byte[] targetBytes = new byte[length];
        Marshal.Copy(bitmapData.Scan0, targetBytes, 0, length);
        int targetIndex = 0;
        // sourceIndex advances 4 bytes per pixel with no row skip, which relies on a 32bpp stride
        // being exactly width*4.
        int sourceIndex = 0;
        for (int row = 0; row < sourceData.Height; row++)
        {
            byte current = 0;
            for (int column = 0; column < sourceData.Width; column++)
            {
                // Format32bppArgb is laid out in memory as blue, green, red, alpha.
                byte blue = sourceBytes[sourceIndex++];
                byte green = sourceBytes[sourceIndex++];
                byte red = sourceBytes[sourceIndex++];
                byte alpha = sourceBytes[sourceIndex++];
                Color color = Color.FromArgb(alpha, red, green, blue);
                if (color.GetBrightness() > 0.5f)
                {
                    // Pixels go most significant bit first, so column 0 of each byte is bit 128
                    // and column 7 is bit 1. A brighter pixel sets palette index 1.
                    current |= (byte) (128 >> bit);
                }
                if (++bit == 8)
                {
                    targetBytes[targetIndex++] = current;
                    bit = 0;
                    current = 0;
                }
            }
            // This flushes a partly filled last byte of the row, for example when the width is not
            // a multiple of 8.
            if (bit != 0)
            {
                targetBytes[targetIndex++] = current;
                bit = 0;
            }
            if (row < sourceData.Height - 1)
            {
                targetIndex += rowPadding;
            }
        }
        Marshal.Copy(targetBytes, 0, bitmapData.Scan0, length);
        bitmap.UnlockBits(bitmapData);
        return bitmap;
    }

    private static EncoderParameters CreateParameters(CompressionType compression, bool multiFrame)
    {
        EncoderParameter encoderParameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Compression, (long) GetEncoderValue(compression));
        if (!multiFrame)
        {
            // The parameterless EncoderParameters holds one slot, so a single-frame save carries
            // only the compression setting.
            return new EncoderParameters
            {
                Param = {
                    [0] = encoderParameter
                }
            };
        }
        EncoderParameters encoderParameters = new EncoderParameters(2);
        // SaveFlag must sit in slot 0, because AddFrame and FlushMultiFrame overwrite slot 0.
        encoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long) EncoderValue.MultiFrame);
        encoderParameters.Param[1] = encoderParameter;
        return encoderParameters;
    }

    private static EncoderValue GetEncoderValue(CompressionType compression)
    {
        // A CompressionType absent from the table yields null, and the unboxing cast then throws.
        return (EncoderValue) encoderValues[compression];
    }

    private static ImageCodecInfo FindEncoder(ImageFormat format)
    {
        ImageCodecInfo[] imageEncoders = ImageCodecInfo.GetImageEncoders();
        for (int i = 0; i < imageEncoders.Length; i++)
        {
            // The search compares each installed encoder's FormatID with the format GUID and
            // returns the first match. If none matches, an ArgumentException is thrown.
            if (imageEncoders[i].FormatID == format.Guid)
            {
                return imageEncoders[i];
            }
        }
        string message = "No ImageCodecInfo found for Format " + format + "!";
        throw new ArgumentException(message);
    }

    private static bool RequiresBilevel(CompressionType compression)
    {
        // Only these three compressions make the save and add paths convert the image to 1bpp
        // first.
        switch (compression)
        {
            case CompressionType.Rle:
            case CompressionType.Ccitt3:
            case CompressionType.Ccitt4:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Maps all five CompressionType values used by GetEncoderValue.
    /// </summary>
    static ImageSaver()
    {
        encoderValues = new Hashtable();
        encoderValues.Add(CompressionType.None, EncoderValue.CompressionNone);
        encoderValues.Add(CompressionType.Rle, EncoderValue.CompressionRle);
        encoderValues.Add(CompressionType.Lzw, EncoderValue.CompressionLZW);
        encoderValues.Add(CompressionType.Ccitt3, EncoderValue.CompressionCCITT3);
        encoderValues.Add(CompressionType.Ccitt4, EncoderValue.CompressionCCITT4);
    }
}
