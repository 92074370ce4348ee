using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;

/// <summary>
/// Converts images to monochrome.
/// </summary>
internal partial class MonochromeConverter
{
    /// <summary>
    /// Converts an image to a 1 bpp bitmap. Each pixel is compared with the average
    /// brightness of the 4x4 block that holds it.
    /// </summary>
    /// <param name="src">the source image</param>
    /// <returns>the monochrome image</returns>
    internal static Bitmap ToMonochrome(Bitmap src)
    {
        Bitmap source = null;

        // Convert the source image to 32 bpp if necessary
        if (src.PixelFormat == PixelFormat.Format32bppArgb)
        {
            source = src;
        }
        else
        {
            source = new Bitmap(src.Width, src.Height, PixelFormat.Format32bppArgb);
            source.SetResolution(src.HorizontalResolution, src.VerticalResolution);
            using (Graphics g = Graphics.FromImage(source))
            {
                g.DrawImageUnscaled(src, 0, 0);
            }
        }

        byte[] srcPixels;
        int srcStride;
        BitmapBytesReader.ReadPixels(source, out srcPixels, out srcStride);

        Bitmap destination = new Bitmap((int)(source.Width + 1.99f) / 2 * 2, (int)(source.Height + 1.99f) / 2 * 2, PixelFormat.Format1bppIndexed);
        destination.SetResolution(src.HorizontalResolution, src.VerticalResolution);
        BitmapData dstBits = destination.LockBits(new Rectangle(0, 0, destination.Width, destination.Height), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
        int dstLength = dstBits.Stride * dstBits.Height;
        byte[] dstPixels = new byte[dstLength];
        int height = source.Height;
        int width = source.Width;
        float[,] thresholds = new float[(width + 3) / 4, (height + 3) / 4];

        // Sum the brightness of each 4x4 block
        for (int y = 0; y < height; y++)
        {
            int srcIndex = y * srcStride;
            for (int x = 0; x < width; x++)
            {
                int sum = srcPixels[srcIndex] + srcPixels[srcIndex + 1] + srcPixels[srcIndex + 2];
                thresholds[x / 4, y / 4] += sum;
                srcIndex += 4;
            }
        }

        // Turn each block sum into an average, kept strictly between black and white
        for (int blockY = 0; blockY < (height + 3) / 4; blockY++)
        {
            for (int blockX = 0; blockX < (width + 3) / 4; blockX++)
            {
                int blockHeight = (blockY >= height / 4) ? height % 4 : 4;
                int blockWidth = (blockX >= width / 4) ? width % 4 : 4;
                int average = (int)thresholds[blockX, blockY] / (blockHeight * blockWidth);
                if (average == 0)
                    average = 1;
                if (average == 765)
                    average = 764;
                thresholds[blockX, blockY] = average;
            }
        }

        // Set a bit for every pixel brighter than its block average
        for (int y = 0; y < height; y++)
        {
            int srcIndex = y * srcStride;
            int outIndex = y * dstBits.Stride;
            byte bits = 0;
            int mask = 128;
            for (int x = 0; x < width; x++)
            {
                int sum = srcPixels[srcIndex] + srcPixels[srcIndex + 1] + srcPixels[srcIndex + 2];
                int threshold = (int)thresholds[x / 4, y / 4];
                if (sum > threshold)
                    bits += (byte)mask;

                if (mask != 1)
                {
                    mask >>= 1;
                }
                else
                {
                    dstPixels[outIndex] = bits;
                    outIndex++;
                    bits = 0;
                    mask = 128;
                }
                srcIndex += 4;
            }

            if (mask != 128)
                dstPixels[outIndex] = bits;
        }

        Marshal.Copy(dstPixels, 0, dstBits.Scan0, dstLength);
        destination.UnlockBits(dstBits);

        if ((object)source != (object)src)
            source.Dispose();

        return destination;
    }
}
