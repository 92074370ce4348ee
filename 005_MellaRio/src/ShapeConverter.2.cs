/*
 * Turns a spreadsheet shape into a content layer. It fills shape data with one of two readers,
 * chosen by a workbook flag, then passes that data to the image exporter in bitmap format.
 */
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;

internal partial class ShapeConverter
{
	internal static ContentLayer ExportBitmap(ShapeData shape)
	{
		int imageType = ImageExporter.DefaultImageType;
		// No converter setting or output stream is supplied, so the result is taken from the
		// returned ExportResult.
		ExportResult result = (ExportResult)ImageExporter.Export(imageType, 1, 1, ImageFormat.Bmp, (ConverterSetting)null, (Stream)null, shape);
		return result.GetContentLayer();
	}

	internal static ContentLayer ExportShape(ExcelShape shape)
	{
		ShapeData data = CreateShapeData(shape);
		return ExportBitmap(data);
	}

	private static ShapeData CreateShapeData(ExcelShape shape)
	{
		// When the workbook's extended-format flag is set, the extended reader builds both the
		// geometry and the applied properties.
		if (shape.Parent.Workbook.UseExtendedFormat)
		{
			ExtendedShapeProperties extended = new ExtendedShapeProperties(ExtendedReader.CreateGeometry(shape.Record));
			ExtendedReader.ApplyShape(shape, extended);
			return extended;
		}

		ShapeProperties properties = new ShapeProperties(BitmapExporter.CreateGeometry(shape.Record));
		BitmapExporter.ApplyShape(shape, properties);
		return properties;
	}
}
