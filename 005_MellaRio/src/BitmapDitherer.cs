/*
 * Turns any bitmap into a 1-bit-per-pixel black-and-white bitmap by local thresholding. The input
 * is first copied to 32bpp ARGB if needed and read as raw bytes. The image is split into 4x4
 * blocks, and each block's average brightness becomes the cut-off for its own pixels. The set bits
 * are packed into a new Format1bppIndexed bitmap. Only the temporary ARGB copy is disposed; the
 * caller's bitmap is left alone.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal class BitmapDitherer
{
    internal static Bitmap Dither(Bitmap A_0)
    {
        Bitmap image = null;
        if (A_0.PixelFormat != PixelFormat.Format32bppArgb)
        {
            image = new Bitmap(A_0.Width, A_0.Height, PixelFormat.Format32bppArgb);
            image.SetResolution(A_0.HorizontalResolution, A_0.VerticalResolution);
            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.DrawImageUnscaled(A_0, 0, 0);
            }
        }
        else
        {
            image = A_0;
        }
        int sourceStride = 0;
        byte[] pixels;
        BitmapHelper.amyy(image, out pixels, out sourceStride);
        // Width and height are rounded up to even numbers: 5 gives (int)6.99 = 6, /2*2 = 6; 4
        // gives (int)5.99 = 5, /2*2 = 4.
        Bitmap bitmap = new Bitmap((int)(image.Width + 1.99f) / 2 * 2, (int)(image.Height + 1.99f) / 2 * 2, PixelFormat.Format1bppIndexed);
        bitmap.SetResolution(A_0.HorizontalResolution, A_0.VerticalResolution);
        BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
        int length = bitmapData.Stride * bitmapData.Height;
        byte[] bits = new byte[length];
        int pixelIndex = 0;
        int byteIndex = 0;
        int brightness = 0;
        byte current = 0;
        int mask = 128;
        int height = image.Height;
        int width = image.Width;
        int threshold = 500;
        float[,] blockSums = new float[(width + 3) / 4, (height + 3) / 4];
        for (int row = 0; row < height; row++)
        {
            pixelIndex = row * sourceStride;
            for (int col = 0; col < width; col++)
            {
                // Sum of the bytes at offsets 0 to 2, so the range is 0 to 765.
                int sum = pixels[pixelIndex] + pixels[pixelIndex + 1] + pixels[pixelIndex + 2];
                blockSums[col / 4, row / 4] += sum;
                pixelIndex += 4;
            }
        }
        for (int blockRow = 0; blockRow < (height + 3) / 4; blockRow++)
        {
            for (int blockCol = 0; blockCol < (width + 3) / 4; blockCol++)
            {
                int rows;
                // Blocks on the last partial row or column hold fewer pixels. A height of 10 gives
                // full blocks 0 and 1, then block 2 with 10 % 4 = 2 rows. When the size is a
                // multiple of 4 this branch never runs, so the divisor is never zero.
                if (blockRow >= height / 4)
                {
                    rows = height % 4;
                }
                else
                {
                    rows = 4;
                }
                int cols;
                if (blockCol >= width / 4)
                {
                    cols = width % 4;
                }
                else
                {
                    cols = 4;
                }
                threshold = (int)blockSums[blockCol, blockRow] / (rows * cols);
                // Clamping to 1..764 keeps a uniform block two-toned. All-white pixels sum to 765,
                // which is greater than 764, so their bits are set. Without the clamp they would
                // equal the threshold and come out unset.
                if (threshold == 0)
                {
                    threshold = 1;
                }
                if (threshold == 765)
                {
                    threshold = 764;
                }
                blockSums[blockCol, blockRow] = threshold;
            }
        }
        for (int row = 0; row < height; row++)
        {
            pixelIndex = row * sourceStride;
            byteIndex = row * bitmapData.Stride;
            current = 0;
            mask = 128;
            for (int col = 0; col < width; col++)
            {
                brightness = pixels[pixelIndex] + pixels[pixelIndex + 1] + pixels[pixelIndex + 2];
                threshold = (int)blockSums[col / 4, row / 4];
                // Bits are packed most-significant first, so the leftmost pixel of each 8-pixel
                // group takes mask 128.
                if (brightness > threshold)
                {
                    current += (byte)mask;
                }
                if (mask == 1)
                {
                    bits[byteIndex] = current;
                    byteIndex++;
                    current = 0;
                    mask = 128;
                }
                else
                {
                    mask >>= 1;
                }
                pixelIndex += 4;
            }
            // Flush a partly filled last byte when the width is not a multiple of 8.
            if (mask != 128)
            {
                bits[byteIndex] = current;
            }
        }
        Marshal.Copy(bits, 0, bitmapData.Scan0, length);
        bitmap.UnlockBits(bitmapData);
        if (image != A_0)
        {
            image.Dispose();
        }
        return bitmap;
    }
}
