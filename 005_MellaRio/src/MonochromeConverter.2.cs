/*
 * Converts a bitmap to a 1-bit-per-pixel image using a local threshold: each pixel becomes a set
 * bit only when its brightness exceeds the mean brightness of the 4x4 block it sits in. The source
 * is first brought to 32bpp ARGB, read as a byte array, summed per block, the sums are turned in
 * place into thresholds, and a second pass over the pixels packs the bits row by row into the
 * locked output.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal partial class MonochromeConverter
{
    internal static Bitmap ToMonochrome(Bitmap source)
    {
        // Stays as the source when it is already 32bpp ARGB; otherwise it holds a temporary copy
        // that is disposed at the end.
        Bitmap argbBitmap = null;
        if (source.PixelFormat == PixelFormat.Format32bppArgb)
        {
            argbBitmap = source;
        }
        else
        {
            argbBitmap = new Bitmap(source.Width, source.Height, PixelFormat.Format32bppArgb);
            argbBitmap.SetResolution(source.HorizontalResolution, source.VerticalResolution);
            using (Graphics graphics = Graphics.FromImage(argbBitmap))
            {
                graphics.DrawImageUnscaled(source, 0, 0);
            }
        }

        int stride = 0;
        byte[] pixels;
        ImageUtil.apwb(argbBitmap, out pixels, out stride);

        // Width and height are rounded up to even numbers, e.g. 5 gives (int)6.99 = 6, then 6 / 2
        // * 2 = 6, while 4 gives (int)5.99 = 5, then 5 / 2 * 2 = 4; the extra column or row keeps
        // zero bits.
        Bitmap result = new Bitmap((int)(argbBitmap.Width + 1.99f) / 2 * 2, (int)(argbBitmap.Height + 1.99f) / 2 * 2, PixelFormat.Format1bppIndexed);
        result.SetResolution(source.HorizontalResolution, source.VerticalResolution);
        BitmapData resultData = result.LockBits(new Rectangle(0, 0, result.Width, result.Height), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
        int length = resultData.Stride * resultData.Height;
        byte[] bits = new byte[length];

        int height = argbBitmap.Height;
        int width = argbBitmap.Width;
        // One cell per 4x4 block, rounded up, so a width of 10 gives 3 block columns.
        float[,] blockSums = new float[(width + 3) / 4, (height + 3) / 4];

        for (int row = 0; row < height; row++)
        {
            int offset = row * stride;
            for (int column = 0; column < width; column++)
            {
                // Brightness is the sum of the first three bytes of each 4-byte pixel, ranging 0
                // to 765.
                int brightness = pixels[offset] + pixels[offset + 1] + pixels[offset + 2];
                blockSums[column / 4, row / 4] += brightness;
                offset += 4;
            }
        }

        for (int blockRow = 0; blockRow < (height + 3) / 4; blockRow++)
        {
            for (int blockColumn = 0; blockColumn < (width + 3) / 4; blockColumn++)
            {
                // Blocks past the last full multiple of 4 cover only the remainder, e.g. width 10
                // gives a last block 2 pixels wide, so the mean divides by the real pixel count.
                int blockHeight = blockRow >= height / 4 ? height % 4 : 4;
                int blockWidth = blockColumn >= width / 4 ? width % 4 : 4;
                int threshold = (int)blockSums[blockColumn, blockRow] / (blockHeight * blockWidth);
                // Clamping to 1..764 makes a pure black block (sum 0) stay clear and a pure white
                // block (765) come out set, since the test is strictly greater.
                if (threshold == 0)
                {
                    threshold = 1;
                }
                if (threshold == 765)
                {
                    threshold = 764;
                }
                blockSums[blockColumn, blockRow] = threshold;
            }
        }

        for (int row = 0; row < height; row++)
        {
            int offset = row * stride;
            int index = row * resultData.Stride;
            byte current = 0;
            // Bits are packed most significant first, so the first pixel of each byte uses 128.
            int mask = 128;
            for (int column = 0; column < width; column++)
            {
                int brightness = pixels[offset] + pixels[offset + 1] + pixels[offset + 2];
                int threshold = (int)blockSums[column / 4, row / 4];
                if (brightness > threshold)
                {
                    current += (byte)mask;
                }
                if (mask == 1)
                {
                    bits[index] = current;
                    index++;
                    current = 0;
                    mask = 128;
                }
                else
                {
                    mask >>= 1;
                }
                offset += 4;
            }
            // Flushes a partly filled last byte when the width is not a multiple of 8.
            if (mask != 128)
            {
                bits[index] = current;
            }
        }

        Marshal.Copy(bits, 0, resultData.Scan0, length);
        result.UnlockBits(resultData);

        // Only the temporary copy is disposed; the caller still owns the source.
        if (argbBitmap != source)
        {
            argbBitmap.Dispose();
        }
        return result;
    }
}
