/*
 * Exports a page range as an image to a file, to a caller's stream, or to an in-memory Bitmap.
 * Each public method builds a RenderJob as the page sink and calls RunExporter. RunExporter asks
 * ExporterRegistry.aped to render, using the exporter id held in ExporterRegistry.apeb. When the
 * result is null nothing more happens. Otherwise the result's finishing call runs, or, for
 * RenderToBitmap, its bitmap is returned.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class ImageExporter {
    public static void SaveImageToFile(string fileName, ExportSettings settings, RenderContext context, int startIndex, int endIndex) {
        // A null or empty name returns silently without creating a file.
        if (fileName == string.Empty || fileName == null)
            return;
        var imageFormat = ImageFormat.Bmp;
        // The file extension picks the format through qze, with Bmp passed in as the fallback.
        imageFormat = ImageFormatMapper.qze(Path.GetExtension(fileName), imageFormat);
        IPageSink sink = (IPageSink) new RenderJob(fileName, (MellaRio.Core.Converter.Exporting.EMF.ConverterSetting) null, settings, context, startIndex, endIndex);
        // FileMode.Create overwrites any existing file; the using block closes it after the
        // result's finishing call.
        using (var stream = (Stream) new FileStream(fileName, FileMode.Create))
        {
            RenderContext3 result = ImageExporter.RunExporter(startIndex, endIndex, (Stream) stream, imageFormat, (MellaRio.Core.Converter.Exporting.EMF.ConverterSetting) null, sink);
            if (result != null)
                result.__n4ec9599fc203d176a301536c();
        }
    }

    public static Bitmap RenderToBitmap(
  MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting,
  ExportSettings settings,
  RenderContext context,
  int startIndex,
  int endIndex)
    {
        // setting must not be null, since its ImageFormat is read first; no stream is passed to
        // the exporter.
        var imageFormat = setting.ImageFormat;
        IPageSink sink = new RenderJob(setting, settings, context, startIndex, endIndex);
        RenderContext3 result = ImageExporter.RunExporter(startIndex, endIndex, (Stream) null, imageFormat, setting, sink);
        if (result == null)
            return (Bitmap) null;
        Bitmap image = result.__n9400f1b21cb527d7fa3d3eab();
        return image;
    }

    public static void SaveImageWithSettings(
      string fileName,
      MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting,
      ExportSettings settings,
      RenderContext context,
      int startIndex,
      int endIndex)
    {
        // Same flow as SaveImageToFile, except that the fallback format comes from setting rather
        // than Bmp.
        if (fileName == string.Empty || fileName == null)
            return;
        var imageFormat = setting.ImageFormat;
        imageFormat = ImageFormatMapper.qze(Path.GetExtension(fileName), imageFormat);
        IPageSink sink = (IPageSink) new RenderJob(fileName, setting, settings, context, startIndex, endIndex);
        using (var stream = (Stream) new FileStream(fileName, FileMode.Create))
        {
            RenderContext3 result = ImageExporter.RunExporter(startIndex, endIndex, (Stream) stream, imageFormat, setting, sink);
            if (result != null)
                result.__n4ec9599fc203d176a301536c();
        }
    }

    public static void WriteImageToStream(
      Stream stream,
      MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting,
      ExportSettings settings,
      RenderContext context,
      int startIndex,
      int endIndex)
    {
        // The caller's stream is written to but not closed here.
        if (stream == null)
            return;
        ImageFormat imageFormat = setting.ImageFormat;
        IPageSink sink = (IPageSink) new RenderJob(stream, setting, settings, context, startIndex, endIndex);
        var result = ImageExporter.RunExporter(startIndex, endIndex, stream, imageFormat, setting, sink);
        if (result == null)
            return;
        result.__n4ec9599fc203d176a301536c();
    }

    private static RenderContext3 RunExporter(
  int startIndex,
  int endIndex,
  Stream stream,
  ImageFormat imageFormat,
  MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting,
  IPageSink sink)
    {
        int exporterId = ExporterRegistry.apeb;
        RenderContext3 result = ExporterRegistry.aped(exporterId, startIndex, endIndex, imageFormat, setting, stream, sink);
        return result;
    }
}
