/*
 * Renders a chart as a metafile into the caller's stream and rewinds that stream. Both render
 * methods take a device context from a 1x1 bitmap and build a Metafile over it. They then draw in
 * points on a white background through the renderer and dispose everything in reverse order before
 * releasing that context. RenderToMetafile sizes the frame from the chart's double_1 and double_2,
 * using a scale measured by recording a small metafile. RenderFixedSizeMetafile always uses a 1123
 * by 465 pixel frame.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet;

internal class MetafileRenderer
{
	internal static void RenderToMetafile(ChartModel3 chart, Stream stream, spr䟒 renderer, ConverterSetting setting)
	{
		int[] array = {1, 1};
		Bitmap bitmap = BitmapFactory.smethod_58(1, 1);
		float num = MetafileRenderer.MeasureMetafileScale();
		// Adding 0.999 rounds any fractional part up, and the extra 1 widens the frame by one
		// pixel. Example: double_1 of 10.5 with a measured scale of 2 gives 10.5 * 48 = 504, which
		// becomes 504 + 1 = 505.
		array[0] = (int)((double)chart.double_1 * (double)(96f / num) + 0.9990000128746033) + 1;
		array[1] = (int)((double)chart.double_2 * (double)(96f / num) + 0.9990000128746033) + 1;
		Rectangle rect = new Rectangle(0, 0, array[0], array[1]);
		Graphics graphics = Graphics.FromImage(bitmap);
		System.IntPtr hdc = graphics.GetHdc();
		Metafile metafile;
		// A zero EmfType matches none of the enumeration's defined values and is treated as unset,
		// so the constructor without a type argument is used.
		if (setting.EmfType == default(EmfType))
		{
			metafile = new Metafile(stream, hdc, rect, MetafileFrameUnit.Pixel);
		}
		else
		{
			metafile = new Metafile(stream, hdc, rect, MetafileFrameUnit.Pixel, setting.EmfType);
		}
		Graphics graphics2 = Graphics.FromImage(metafile);
		graphics2.PageUnit = GraphicsUnit.Point;
		UtilityMethods.smethod_35(graphics2, GraphicsUnit.Point);
		graphics2.Clear(Color.White);
		((spr䢋)renderer).ᜈ = true;
		((spr䟒)((spr䢋)renderer)).ᜆ = setting.ChartImageType;
		((spr䢋)renderer).ᜀ((spr䟛)chart, graphics2);
		renderer.ᜌ();
		graphics2.Save();
		graphics2.Dispose();
		// The metafile is disposed before the device context it was created against is released.
		metafile.Dispose();
		graphics.ReleaseHdc(hdc);
		graphics.Dispose();
		bitmap.Dispose();
		// The stream is rewound so the caller reads the metafile from its start.
		stream.Seek(0L, SeekOrigin.Begin);
	}

	internal static void RenderFixedSizeMetafile(spr䟝 chart, Stream stream, spr䟒 renderer, ConverterSetting setting)
	{
		int[] array = {1, 1};
		Bitmap bitmap = BitmapFactory.smethod_58(1, 1);
		// The frame ignores the chart's own dimensions.
		array[0] = 1123;
		array[1] = 465;
		Rectangle rect = new Rectangle(0, 0, array[0], array[1]);
		Graphics graphics = Graphics.FromImage(bitmap);
		System.IntPtr hdc = graphics.GetHdc();
		Metafile metafile;
		if (setting.EmfType == default(EmfType))
		{
			metafile = new Metafile(stream, hdc, rect, MetafileFrameUnit.Pixel);
		}
		else
		{
			metafile = new Metafile(stream, hdc, rect, MetafileFrameUnit.Pixel, setting.EmfType);
		}
		Graphics graphics2 = Graphics.FromImage(metafile);
		graphics2.PageUnit = GraphicsUnit.Point;
		UtilityMethods.smethod_35(graphics2, GraphicsUnit.Point);
		graphics2.Clear(Color.White);
		((spr䢋)renderer).ᜈ = true;
		((spr䟒)((spr䢋)renderer)).ᜆ = setting.ChartImageType;
		((spr䢋)renderer).ᜀ((spr䟛)chart, graphics2);
		renderer.ᜌ();
		graphics2.Save();
		graphics2.Dispose();
		metafile.Dispose();
		graphics.ReleaseHdc(hdc);
		graphics.Dispose();
		bitmap.Dispose();
		stream.Seek(0L, SeekOrigin.Begin);
	}

	private static float MeasureMetafileScale()
	{
		// Records a 1x1 fill into a metafile with a 100 by 100 pixel frame, reloads it and returns
		// its width divided by 100. A reloaded width of 100 gives a scale of 1.
		Bitmap bitmap = new Bitmap(1, 1);
		Rectangle rectangle = new Rectangle(0, 0, 100, 100);
		Graphics graphics = Graphics.FromImage(bitmap);
		MemoryStream memoryStream = new MemoryStream();
		System.IntPtr hdc = graphics.GetHdc();
		Metafile metafile = new Metafile(memoryStream, hdc, rectangle, MetafileFrameUnit.Pixel);
		Graphics graphics2 = Graphics.FromImage(metafile);
		SolidBrush brush = new SolidBrush(Color.Red);
		graphics2.FillRectangle(brush, new Rectangle(0, 0, 1, 1));
		brush.Dispose();
		graphics2.PageUnit = GraphicsUnit.Point;
		graphics2.Save();
		graphics2.Dispose();
		metafile.Dispose();
		graphics.ReleaseHdc(hdc);
		graphics.Dispose();
		bitmap.Dispose();
		// The stream must be at its start before Image.FromStream reads it back.
		memoryStream.Seek(0L, SeekOrigin.Begin);
		Image image = Image.FromStream(memoryStream);
		float result = (float)image.Width / 100f;
		// The image is disposed before its backing stream is closed.
		image.Dispose();
		memoryStream.Close();
		return result;
	}
}
