/*
 * Creates the render context for an image export and hands it to the callback. Export returns null
 * unless mode equals UnsetValue. For EMF it builds a StreamExport. For any other format it draws
 * onto a new Bitmap through its own Graphics, wraps both in an ImageSaver, and passes that context
 * a GraphicsSurface over the same Graphics before the callback receives it.
 */
using System;
using System.Drawing.Imaging;
using System.IO;

internal partial class ImageExporter
{
	public static readonly int UnsetValue = 1;

	public static readonly int DefaultScale = 2;

	public static IRenderSurface CreateSurface()
	{
		return new GraphicsSurface();
	}

	public static RenderContext2 Export(int mode, int width, int height, ImageFormat format, EncodingOptions options, Stream stream, IExportCallback callback)
	{
		if (mode != UnsetValue)
		{
			return null;
		}
		RenderContext2 context;
		if (!format.Equals(ImageFormat.Emf))
		{
			System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(width, height);
			System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
			if (format.Equals(ImageFormat.Png))
			{
				graphics.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(3, 128, 128, 128)), 0, 0, width, height);
			}
			else
			{
				graphics.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.Empty), 0, 0, width, height);
			}
			context = new ImageSaver(graphics, bitmap, format, options, stream, callback);
			context.__n5feceb66ffc86f38d952786c(new GraphicsSurface(graphics));
		}
		else
		{
			context = new StreamExport(width, height, options, stream, callback);
		}
		callback.__n5feceb66ffc86f38d952786c(context);
		return context;
	}
}
