/*
 * Turns a bitmap into a 1-bit image by giving each pixel a local threshold. The source is first
 * brought to 32bpp ARGB, and its raw bytes come from BitmapPixelReader.apww. Brightness is summed
 * over 4x4 blocks, and each sum becomes that block's average. A pixel's output bit is set when its
 * R+G+B exceeds its block's average. Any temporary copy is disposed, and the new bitmap is
 * returned.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal partial class MonochromeConverter
{
    static internal Bitmap ConvertToDitheredMonochrome(Bitmap source)
    {
        Bitmap argb = null;

        if (source.PixelFormat == PixelFormat.Format32bppArgb)
        {
            argb = source;
        }
        else
        {
            // Other formats are redrawn into an ARGB copy so the loops can assume 4 bytes per
            // pixel.
            argb = new Bitmap(source.Width, source.Height, PixelFormat.Format32bppArgb);
            argb.SetResolution(source.HorizontalResolution, source.VerticalResolution);
            using (Graphics graphics = Graphics.FromImage(argb))
                graphics.DrawImageUnscaled(source, 0, 0);
        }

        int stride = 0;
        byte[] pixels;
        BitmapPixelReader.apww(argb, out pixels, out stride);

        // Both sides are rounded up to even: 5 gives (int)6.99 / 2 * 2 = 6, and 4 gives (int)5.99
        // / 2 * 2 = 4. The added row or column stays as zero bits.
        Bitmap result = new Bitmap((int)(argb.Width + 1.99f) / 2 * 2, (int)(argb.Height + 1.99f) / 2 * 2, PixelFormat.Format1bppIndexed);
        result.SetResolution(source.HorizontalResolution, source.VerticalResolution);

        BitmapData data = result.LockBits(new Rectangle(0, 0, result.Width, result.Height), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);

        int size = data.Stride * data.Height;

        byte[] bits = new byte[size];

        int height = argb.Height;
        int width = argb.Width;

        // There is one accumulator per 4x4 block, rounded up, so a width of 10 gives 3 block
        // columns.
        float[,] blocks = new float[(width + 3) / 4, (height + 3) / 4];

        // Sum the brightness of every 4x4 block.
        for (int row = 0; row < height; row++)
        {
            int offset = row * stride;

            for (int column = 0; column < width; column++)
            {
                // Brightness ranges from 0 to 765, and the fourth (alpha) byte is ignored.
                int sum = pixels[offset] + pixels[offset + 1] + pixels[offset + 2];

                blocks[column / 4, row / 4] += sum;
                offset += 4;
            }
        }

        // Turn the sums into per-pixel averages used as thresholds.
        for (int blockRow = 0; blockRow < (height + 3) / 4; blockRow++)
        {
            for (int blockColumn = 0; blockColumn < (width + 3) / 4; blockColumn++)
            {
                // Edge blocks count only the leftover rows or columns: height 10 gives rows 0 and
                // 1 four rows each, and row 2 gets 10 % 4 = 2.
                int rows = blockRow >= height / 4 ? height % 4 : 4;
                int columns = blockColumn >= width / 4 ? width % 4 : 4;

                int threshold = (int)blocks[blockColumn, blockRow] / (rows * columns);

                if (threshold == 0)
                {
                    threshold = 1;
                }

                // Without this cap, a pure white block would compare 765 > 765 and come out black.
                if (threshold == 765)
                {
                    threshold = 764;
                }

                blocks[blockColumn, blockRow] = threshold;
            }
        }

        for (int row = 0; row < height; row++)
        {
            int offset = row * stride;
            int target = row * data.Stride;
            byte current = 0x00;
            // Bits are packed most significant first, so the first pixel of each byte lands on
            // 0x80.
            int mask = 0x80;

            for (int column = 0; column < width; column++)
            {
                int brightness = pixels[offset] + pixels[offset + 1] + pixels[offset + 2];
                int threshold = (int)blocks[column / 4, row / 4];

                if (brightness > threshold)
                {
                    current += (byte)mask;
                }

                if (mask != 1)
                {
                    mask >>= 1;
                }
                else
                {
                    // After the eighth pixel the byte is stored and packing restarts.
                    bits[target] = current;
                    target++;
                    current = 0x00;
                    mask = 0x80;
                }

                offset += 4;
            }

            // fill byte leftovers:
            if (mask != 0x80)
            {
                // A partly filled last byte is written with its unused low bits left zero.
                bits[target] = current;
            }
        }

        Marshal.Copy(bits, 0, data.Scan0, size);
        result.UnlockBits(data);

        // Only the temporary ARGB copy is disposed, and the source stays with the caller.
        if (argb != source)
        {
            argb.Dispose();
        }

        return result;
    }
}
