/*
 * Saves images as JPEG or TIFF through the GDI+ codecs and builds multi-page TIFFs in steps.
 * SaveTiff writes the first frame and returns an ImageSaveContext loaded with the image,
 * compression and encoder parameters. AppendFrame is then called for each further page, and
 * CloseMultiFrame last, both reusing that context. For RLE or CCITT compression, an image that
 * isn't 1bpp is redrawn as 32bpp ARGB and then thresholded by brightness into a 1bpp bitmap.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

internal partial class ImageEncoder
{
    /// <summary>
    /// Maps the five TiffCompression values added in the static constructor to GDI+ EncoderValues;
    /// only read after that.
    /// </summary>
    private static readonly Hashtable CompressionValues = new Hashtable();

    private ImageEncoder()
    {
    }

    /// <summary>
    /// Quality reaches the codec as a long with no range check here.
    /// </summary>
    public static void SaveJpeg(Image image, Stream stream, int quality)
    {
        ImageCodecInfo imageCodecInfo = GetEncoder((ImageFormat) ImageFormat.Jpeg);
        EncoderParameters encoderParameters = new EncoderParameters(1);
        encoderParameters.Param[0] = new EncoderParameter((Encoder) Encoder.Quality, (long) quality);
        image.Save(stream, imageCodecInfo, encoderParameters);
    }

    /// <summary>
    /// The image passed to the context may be the monochrome copy rather than the argument, and
    /// later frames are added through it.
    /// </summary>
    public static ImageSaveContext SaveTiff(Image image, Stream stream, TiffCompression compression, bool multiFrame)
    {
        if (image.PixelFormat != PixelFormat.Format1bppIndexed && RequiresMonochrome(compression))
        {
            image = ConvertToMonochrome((Bitmap) image);
        }
        EncoderParameters encoderParameters = CreateEncoderParameters(compression, multiFrame);
        image.Save(stream, GetEncoder((ImageFormat) ImageFormat.Tiff), encoderParameters);
        ImageSaveContext context = new ImageSaveContext();
        context.jfo(image);
        context.jfo(compression);
        context.jfo(encoderParameters);
        return context;
    }

    /// <summary>
    /// Expects a context from SaveTiff with multiFrame true, so Param[0] is the SaveFlag entry; its
    /// value becomes 23 before each SaveAdd while its encoder is kept.
    /// </summary>
    public static void AppendFrame(Image image, ImageSaveContext context)
    {
        if (image.PixelFormat != PixelFormat.Format1bppIndexed && RequiresMonochrome(context.jfo()))
        {
            image = ConvertToMonochrome((Bitmap) image);
        }
        context.jfp().Param[0] = new EncoderParameter(context.jfp().Param[0].Encoder, 23L);
        context.jfn().SaveAdd(image, context.jfp());
    }

    public static void CloseMultiFrame(ImageSaveContext context)
    {
        // Sets the save flag value to 20 and calls SaveAdd with parameters only, ending the
        // multi-frame sequence.
        context.jfp().Param[0] = new EncoderParameter(context.jfp().Param[0].Encoder, 20L);
        context.jfn().SaveAdd(context.jfp());
    }

    private static Bitmap ConvertToArgb(Bitmap source)
    {
        // The two-argument Bitmap constructor gives 32bpp ARGB; copying the resolution stops
        // DrawImage at a point from rescaling by a DPI difference.
        Bitmap bitmap = new Bitmap(source.Width, source.Height);
        bitmap.SetResolution(source.HorizontalResolution, source.VerticalResolution);
        Graphics.FromImage((Image) bitmap).DrawImage((Image) source, new Point(0, 0));
        return bitmap;
    }

    private static Bitmap ConvertToMonochrome(Bitmap source)
    {
        // With 32bpp ARGB each pixel is four bytes in blue, green, red, alpha order, and rows
        // carry no padding, so sourceIndex can run straight across rows.
        if (source.PixelFormat != PixelFormat.Format32bppArgb)
            source = ConvertToArgb(source);
        BitmapData sourceData = source.LockBits(new Rectangle(0, 0, source.Width, source.Height), ImageLockMode.ReadOnly, source.PixelFormat);
        Bitmap bitmap = new Bitmap(sourceData.Width, source.Height, PixelFormat.Format1bppIndexed);
        bitmap.SetResolution(source.HorizontalResolution, source.VerticalResolution);
        BitmapData resultData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format1bppIndexed);
        int bitIndex = 0;
        // Bytes skipped after each packed row: width 10 packs into (10+7)/8 = 2 bytes, so a 4-byte
        // stride leaves 2.
        int rowPadding = resultData.Stride - (resultData.Width + 7) / 8;
        int sourceLength = sourceData.Stride * sourceData.Height;
        byte[] sourceBytes = new byte[sourceLength];
        Marshal.Copy(sourceData.Scan0, sourceBytes, 0, sourceLength);
        source.UnlockBits(sourceData);
        int resultLength = resultData.Stride * resultData.Height;
        byte[] resultBytes = new byte[resultLength];
        Marshal.Copy(resultData.Scan0, resultBytes, 0, resultLength);
        int resultIndex = 0;
        int sourceIndex = 0;
        int row = 0;
        while (row < sourceData.Height)
        {
            byte current = 0;
            for (int column = 0; column < sourceData.Width; ++column)
            {
                byte blue = sourceBytes[sourceIndex++];
                byte green = sourceBytes[sourceIndex++];
                byte red = sourceBytes[sourceIndex++];
                byte alpha = sourceBytes[sourceIndex++];
                // GetBrightness ignores alpha and averages the largest and smallest RGB channel,
                // so pure red (255,0,0) gives 0.5 and leaves its bit clear; bits fill from the
                // most significant end.
                if ((double) Color.FromArgb((int) alpha, (int) red, (int) green, (int) blue).GetBrightness() > 0.5)
                    current |= (byte) (128 >> bitIndex);
                if (++bitIndex == 8)
                {
                    resultBytes[resultIndex++] = current;
                    bitIndex = 0;
                    current = (byte) 0;
                }
            }
            // A width that isn't a multiple of 8 leaves a partial byte, flushed here so the next
            // row starts on a byte boundary.
            if (bitIndex != 0)
            {
                resultBytes[resultIndex++] = current;
                bitIndex = 0;
            }
            resultIndex += rowPadding;
            ++row;
        }
        Marshal.Copy(resultBytes, 0, resultData.Scan0, resultLength);
        bitmap.UnlockBits(resultData);
        return bitmap;
    }

    private static EncoderParameters CreateEncoderParameters(TiffCompression compression, bool multiFrame)
    {
        // A compression missing from the table yields null, and unboxing it throws.
        EncoderParameter encoderParameter = new EncoderParameter((Encoder) Encoder.Compression, (long) (int) GetCompressionValue(compression));
        // SaveFlag goes at index 0 because AppendFrame and CloseMultiFrame overwrite Param[0].
        if (multiFrame)
        {
            EncoderParameters encoderParameters = new EncoderParameters(2);
            encoderParameters.Param[0] = new EncoderParameter((Encoder) Encoder.SaveFlag, 18L);
            encoderParameters.Param[1] = encoderParameter;
            return encoderParameters;
        }
        EncoderParameters encoderParameters1 = new EncoderParameters();
        encoderParameters1.Param[0] = encoderParameter;
        return encoderParameters1;
    }

    private static EncoderValue GetCompressionValue(TiffCompression compression)
    {
        return (EncoderValue) CompressionValues[(object) compression];
    }

    /// <summary>
    /// Scans installed encoders by format GUID and throws ArgumentException with the format if none
    /// matches.
    /// </summary>
    private static ImageCodecInfo GetEncoder(ImageFormat format)
    {
        ImageCodecInfo[] imageEncoders = ImageCodecInfo.GetImageEncoders();
        for (int index = 0; index < imageEncoders.Length; ++index)
        {
            if (imageEncoders[index].FormatID == format.Guid)
                return imageEncoders[index];
        }
        throw new ArgumentException("" + (object) format + "");
    }

    private static bool RequiresMonochrome(TiffCompression compression)
    {
        switch (compression)
        {
            case TiffCompression.RLE:
            case TiffCompression.CCITT3:
            case TiffCompression.CCITT4:
                return true;
            default:
                return false;
        }
    }

    static ImageEncoder()
    {
        CompressionValues.Add((object) TiffCompression.None, (object) EncoderValue.CompressionNone);
        CompressionValues.Add((object) TiffCompression.RLE, (object) EncoderValue.CompressionRle);
        CompressionValues.Add((object) TiffCompression.LZW, (object) EncoderValue.CompressionLZW);
        CompressionValues.Add((object) TiffCompression.CCITT3, (object) EncoderValue.CompressionCCITT3);
        CompressionValues.Add((object) TiffCompression.CCITT4, (object) EncoderValue.CompressionCCITT4);
    }
}
