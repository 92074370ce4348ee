/*
 * Builds an export context from a chart shape, renders it through a 1x1 bitmap renderer and
 * returns that renderer's drawing state.
 */
using MellaRio.Core.Converter.Exporting.EMF;
using System.Drawing.Imaging;
using System.IO;

internal partial class ImageExporter
{
	internal static Canvas3 RenderBitmap(ExportContext context)
	{
		int num = RenderFactory.aqzx;
		// No settings or output stream are passed, and the cast throws if the factory returns
		// another renderer type.
		EmfRasterRenderer renderer = (EmfRasterRenderer)RenderFactory.aqzy(num, 1, 1, ImageFormat.Bmp, (ConverterSetting)null, (Stream)null, context);
		return renderer.GetDrawingState();
	}

	internal static Canvas3 ExportImage(ChartShape shape)
	{
		ExportContext context = CreateExportContext(shape);
		Canvas3 result = RenderBitmap(context);
		return result;
	}

	private static ExportContext CreateExportContext(ChartShape shape)
	{
		// The palette check picks which style type and builder fill the context.
		if (shape.GetSourcePalette().tcn().afov())
		{
			ShapeStyle3 style3 = new ShapeStyle3(ImageExporter2.akwd(shape.Dock()));
			ImageExporter2.akwe(shape, style3);
			return style3;
		}
		ShapeStyle style = new ShapeStyle(EmfExporter.aego(shape.Dock()));
		EmfExporter.aegp(shape, style);
		return style;
	}
}
