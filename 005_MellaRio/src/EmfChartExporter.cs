/*
 * Draws a chart sheet into an EMF metafile on the given stream, with a 1x1 bitmap supplying only
 * the device context, then rewinds the stream.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;

internal class EmfChartExporter
{
	internal static void WriteEmf(ChartSheet chart, Stream stream, ILineMeasurer measurer, ConverterSetting setting)
	{
		int[] size = new int[2]
		{
			1,
			1
		};
		Bitmap bitmap = BitmapFactory.tmx(1, 1);
		// Scales by 96, rounds up any fraction above 0.001 and adds one pixel, so 2.0 gives 193.
		size[0] = (int)(chart.bbow * 96.0 + 0.99900001287460327) + 1;
		size[1] = (int)(chart.bbox * 96.0 + 0.99900001287460327) + 1;
		Rectangle destRect = new Rectangle(0, 0, size[0], size[1]);
		Graphics graphics = Graphics.FromImage(bitmap);
		IntPtr hdc = graphics.GetHdc();
		Metafile metafile = new Metafile(stream, hdc, destRect, MetafileFrameUnit.Pixel);
		// The metafile has already taken its reference format from this context.
		graphics.ReleaseHdc(hdc);
		Graphics graphics2 = Graphics.FromImage(metafile);
		graphics2.PageUnit = GraphicsUnit.Point;
		graphics2.Clear(Color.White);
		GraphicsRenderer renderer = (GraphicsRenderer)measurer;
		renderer.ebhf = true;
		measurer.ChartImageType = setting.ChartImageType;
		renderer.dfoj(chart, graphics2);
		measurer.ebhc();
		graphics2.Save();
		graphics2.Dispose();
		metafile.Dispose();
		graphics.Dispose();
		bitmap.Dispose();
		stream.Seek(0L, SeekOrigin.Begin);
	}
}
