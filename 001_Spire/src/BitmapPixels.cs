/*
 * Holds a bitmap as a flat int array of Width×Height pixel values, along with its horizontal and
 * vertical DPI. One converter, shared by all instances, moves the pixels to and from GDI+ Bitmap
 * objects. The static constructor picks that converter once: it tries the GDI-based reader on a
 * 16×16 probe and uses the BMP-based one if that call throws MethodAccessException. FromBitmap and
 * ToBitmap copy the resolution across after the converter has run. A three-valued state flag
 * records whether any pixel is not fully opaque.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;

internal partial class BitmapPixels {

    public readonly int Width;
    public readonly int Height;
    public float HorizontalDpi;
    public float VerticalDpi;
    public readonly int[] Pixels;
    private static readonly BitmapPixels.BitmapConverter converter;

    [SpecialName]
    public bool IsSet() {
        // Returns true for both 1 and the unknown value -1, so call Normalize first when a settled
        // answer is needed.
        return this.state != 0;
    }


    /// <summary>
    /// Only an unknown state (-1) triggers a scan; a known 0 or 1 is kept as is, even if the pixels
    /// have changed since.
    /// </summary>
    public void Normalize() {
        if (state >= 0) {
            return;
        }
        for (int i = 0; i < this.Pixels.Length; i++) {
            // The mask keeps the top byte of each pixel. The state becomes 1 at the first pixel
            // whose top byte is not all ones, e.g. 0x80FFFFFF, and the scan stops there.
            if ((this.Pixels[i] & 4278190080L) != 4278190080L) {
                state = 1;
                return;
            }
        }
        state = 0;
    }


    public void MarkSet() {
        this.state = 1;
    }


    public void MarkClear() {
        this.state = 0;
    }


    public void MarkUnknown() {
        this.state = -1;
    }


    /// <summary>
    /// -1 means unknown, 0 clear and 1 set; starting at -1 makes the first Normalize scan the
    /// pixels.
    /// </summary>
    private int state = -1;


    public BitmapPixels(int width, int height) {
        this.Width = width;
        this.Height = height;
        this.Pixels = new int[this.Width * this.Height];
    }


    static BitmapPixels() {
        try {
            BitmapPixels.GdiBitmapConverter gdiConverter = new BitmapPixels.GdiBitmapConverter();
            // Any failure of the GDI path surfaces here, once, at type initialisation rather than
            // on each later call.
            Bitmap probe = new Bitmap(16, 16, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            gdiConverter.ReadBitmap(probe);
            converter = gdiConverter;
        }
        catch (MethodAccessException exception) {
            GraphicsUtils.LogException(exception);
            converter = new BitmapPixels.BmpPixelConverter();
        }
    }


    public static BitmapPixels FromBitmap(Bitmap bitmap) {
        BitmapPixels result = converter.ReadBitmap(bitmap);
        result.HorizontalDpi = bitmap.HorizontalResolution;
        result.VerticalDpi = bitmap.VerticalResolution;
        return result;
    }


    public Bitmap ToBitmap() {
        Bitmap bitmap = converter.WriteBitmap(this);
        bitmap.SetResolution(HorizontalDpi, VerticalDpi);
        return bitmap;
    }


    private abstract class BitmapConverter {

        internal abstract BitmapPixels ReadBitmap(Bitmap bitmap);

        internal abstract Bitmap WriteBitmap(BitmapPixels pixels);

        /// <summary>
        /// Returns the source object itself when the format already matches, so the result is not
        /// always a new bitmap.
        /// </summary>
        internal static Bitmap ConvertFormat(Bitmap source, System.Drawing.Imaging.PixelFormat format) {
            if (source.PixelFormat == format) {
                return source;
            }
            Bitmap bitmap = new Bitmap(source.Width, source.Height, format);
            bitmap.SetResolution(source.HorizontalResolution, source.VerticalResolution);
            Graphics graphics = Graphics.FromImage(bitmap);
            graphics.Clear(Color.Red);
            // SourceCopy makes the source pixels, alpha included, replace the red fill instead of
            // blending over it.
            graphics.CompositingMode = CompositingMode.SourceCopy;
            graphics.DrawImageUnscaled(source, 0, 0);
            graphics.Dispose();
            return bitmap;
        }
    }
}
