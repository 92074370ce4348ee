/*
 * Renders a chart record with a theme at a given pixel size and writes the image to a file or a
 * caller's stream, or returns it as a Bitmap. Each entry point builds an ExportContext and passes
 * it, with the chosen ImageFormat, to Render, which delegates to ExportRunner.Execute. The file
 * methods take the format from the file extension, passing Bmp or the setting's format as the
 * fallback. The saving methods dispose the returned RenderContext, but RenderToBitmap does not,
 * because it hands back MainImage.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;

internal partial class ImageExporter
{
    public ImageExporter()
    {
    }

    /// <summary>
    /// An empty or null fileName returns without writing anything, and no ConverterSetting is
    /// passed, so Render receives null for setting.
    /// </summary>
    public static void SaveToFile(string fileName, ChartTheme theme, CellRecord4 record, int imageWidth, int imageHeight)
    {
        RenderContext renderContext = null;
        if (fileName == string.Empty || fileName == null)
        {
            return;
        }
        ImageFormat imageFormat = ImageFormat.Bmp;
        imageFormat = ImageFormatResolver.GetImageFormat(Path.GetExtension(fileName), imageFormat);
        IExportContext context = new ExportContext(fileName, (ConverterSetting)null, theme, record, imageWidth, imageHeight);
        // FileMode.Create overwrites an existing file, and the using block closes the stream only
        // after the render context is disposed.
        using (FileStream fs = new FileStream(fileName, FileMode.Create))
        {
            renderContext = Render(imageWidth, imageHeight, fs, imageFormat, null, context);
            if (renderContext != null)
            {
                renderContext.Dispose();
            }
        }
    }

    /// <summary>
    /// No stream is given, so the image lives only in the RenderContext, which is left undisposed
    /// because its MainImage is returned; the result is null when Execute returns null.
    /// </summary>
    public static Bitmap RenderToBitmap(ConverterSetting setting, ChartTheme theme, CellRecord4 record, int imageWidth, int imageHeight)
    {
        ImageFormat imageFormat = setting.ImageFormat;
        IExportContext context = new ExportContext(setting, theme, record, imageWidth, imageHeight);
        RenderContext result = Render(imageWidth, imageHeight, null, imageFormat, setting, context);
        if (result != null)
        {
            Bitmap image = result.MainImage;
            return image;
        }
        return null;
    }

    public static void SaveToFileWithSetting(string fileName, ConverterSetting setting, ChartTheme theme, CellRecord4 record, int imageWidth, int imageHeight)
    {
        RenderContext renderContext = null;
        if (fileName == string.Empty || fileName == null)
        {
            return;
        }
        // The setting's format serves only as the fallback for the extension lookup below.
        ImageFormat imageFormat = setting.ImageFormat;
        imageFormat = ImageFormatResolver.GetImageFormat(Path.GetExtension(fileName), imageFormat);
        IExportContext context = new ExportContext(fileName, setting, theme, record, imageWidth, imageHeight);
        using (FileStream fs = new FileStream(fileName, FileMode.Create))
        {
            renderContext = Render(imageWidth, imageHeight, fs, imageFormat, setting, context);
            if (renderContext != null)
            {
                renderContext.Dispose();
            }
        }
    }

    /// <summary>
    /// Uses the setting's format with no extension lookup, and leaves the stream open for the
    /// caller; a null stream writes nothing.
    /// </summary>
    public static void SaveToStream(Stream stream, ConverterSetting setting, ChartTheme theme, CellRecord4 record, int imageWidth, int imageHeight)
    {
        if (stream == null)
        {
            return;
        }
        ImageFormat imageFormat = setting.ImageFormat;
        IExportContext context = new ExportContext(stream, setting, theme, record, imageWidth, imageHeight);
        RenderContext renderContext = Render(imageWidth, imageHeight, stream, imageFormat, setting, context);
        if (renderContext != null)
        {
            renderContext.Dispose();
        }
    }

    /// <summary>
    /// ImageMode is read on every call, so the mode in effect at call time selects the rendering
    /// path.
    /// </summary>
    private static RenderContext Render(int imageWidth, int imageHeight, Stream stream, ImageFormat imageFormat, ConverterSetting setting, IExportContext context)
    {
        int mode = ExportRunner.ImageMode;
        RenderContext result = ExportRunner.Execute(mode, imageWidth, imageHeight, imageFormat, setting, stream, context);
        return result;
    }
}
