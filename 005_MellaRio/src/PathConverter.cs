using System;
using System.IO;
using System.IO.Compression;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
/// <summary>
/// Static helpers for image sizing, drawing-struct copies and conversions, matrix values, and font
/// loading and text measuring.
/// </summary>
internal partial class PathConverter
{
    /// <summary>
    /// Measures the size of an image as it would appear if encoded using the passed value for DPI.
    /// If the image contains a real DPI value, that value is used to compute the new width and height.
    /// </summary>
    /// <param name="isUnixPlatform">Whether the code runs on a Unix platform.</param>
    /// <param name="img">The image data.</param>
    /// <param name="dpi">The target DPI.</param>
    /// <returns>The width and height of the image.</returns>
    internal static int[] GetImageSizeAtDpi(bool isUnixPlatform, byte[] img, int dpi)
    {
        MemoryStream memory = new MemoryStream(img);
        Image image = Image.FromStream(memory);
        int[] imageWidthAndHeight = new int[2];
        // Only a real DPI stored in the image is used. Without this flag the reported resolution
        // is ignored and 96 is assumed.
        bool containsDpiFlag = (image.Flags & (int)ImageFlags.HasRealDpi) == (int)ImageFlags.HasRealDpi;

        double horzDpi = 96;
        double vertDpi = 96;
        if (containsDpiFlag)
        {
            horzDpi = image.HorizontalResolution;
            vertDpi = image.VerticalResolution;
        }

        // On Unix, an image without a real DPI keeps its pixel size and is not scaled to the
        // target DPI.
        if (isUnixPlatform && !containsDpiFlag)
        {
            imageWidthAndHeight[0] = image.Width;
            imageWidthAndHeight[1] = image.Height;
        }
        else
        {
            // This scales to the target DPI and rounds to the nearest pixel. For example, 100 px
            // at 72 DPI with a target of 96 gives 100 * 96 / 72 = 133.33, plus 0.5 = 133.83,
            // truncated to 133.
            imageWidthAndHeight[0] = (int)(image.Width * dpi / horzDpi + 0.5);
            imageWidthAndHeight[1] = (int)(image.Height * dpi / vertDpi + 0.5);
        }

        //Reclaim all resources associated with the GDI image data.
        image.Dispose();

        // GDI+ needs the stream for as long as the image lives, so the image is disposed before
        // the stream is closed.
        memory.Close();

        return imageWidthAndHeight;
    }
		/// <summary>
		/// Gets the bounds.
		/// </summary>
		/// <param name="graphicsPath">The graphics path.</param>
		/// <returns>RectangleF bounds.</returns>
		internal static RectangleF GetPathBounds(GraphicsPath graphicsPath)
		{
            RectangleF bounds = graphicsPath.GetBounds();

            return bounds;
		}

		/// <summary>
		/// Creates the specified size.
		/// </summary>
		/// <param name="size">The size.</param>
		/// <returns>The new Size with the same value.</returns>
		internal static System.Drawing.Size CloneSize(System.Drawing.Size size)
		{
			System.Drawing.Size newSize = new System.Drawing.Size(size.Width, size.Height);

			return newSize;
		}

		/// <summary>
		/// Creates the specified size.
		/// </summary>
		/// <param name="size">The size.</param>
		/// <returns>The new SizeF with the same value.</returns>
		internal static System.Drawing.SizeF CloneSizeF(System.Drawing.SizeF size)
		{
			System.Drawing.SizeF newSize = new System.Drawing.SizeF(size.Width, size.Height);

			return newSize;
		}

		/// <summary>
		/// Creates the specified rectangle.
		/// </summary>
		/// <param name="rectangle">The rectangle.</param>
		/// <returns>The new RectangleF with the same value.</returns>
		internal static RectangleF CloneRectangleF(RectangleF rectangle)
		{
			RectangleF newRectangle = new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);

			return newRectangle;
		}

		/// <summary>
		/// Creates the specified rectangle.
		/// </summary>
		/// <param name="rectangle">The rectangle.</param>
		/// <returns>The new Rectangle with the same value.</returns>
		internal static Rectangle CloneRectangle(Rectangle rectangle)
		{
            Rectangle newRectangle = new Rectangle(rectangle.X, rectangle.Y, rectangle.Width,rectangle.Height);
			
			return newRectangle;
		}

        /// <summary>
        /// Directly convert from Rectangle to RectangleF
        /// </summary>
        internal static RectangleF RectangleToRectangleF(Rectangle rectangle)
        {
            return new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }

        /// <summary>
        /// Directly convert from Size to SizeF.
        /// </summary>
        internal static SizeF SizeToSizeF(Size size)
        {
            // Each int becomes a float. Values up to 2^24 convert exactly.
            return new SizeF((float)size.Width, (float)size.Height);
        }

        internal static float[] GetMatrixElements(Matrix matrix)
        {
            float[] elements;
            // The six values come in the order m11, m12, m21, m22, dx, dy.
            elements = matrix.Elements;
            return elements;
        }
}
