/*
 * Renders a chart drawing into a metafile written to the given stream, sized from the drawing's
 * page dimensions. A throwaway bitmap supplies the reference device context, and the stream is
 * rewound so callers can read the result.
 */
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using MellaRio.Core.Converter.Exporting.EMF;

/// <summary>
/// Renders a drawing directly to a metafile image.
/// </summary>
internal class MetafileExporter
{
    #region Methods

    /// <summary>
    /// Exports a drawing to stream as a metafile.
    /// </summary> 
    internal static void Export(CellTextLayout sheetChart, Stream stream, ChartExporter chartRenderer, ConverterSetting configure)
    {
        int[] size = new[]{1, 1};
        // The 1x1 bitmap only serves to obtain a device context for the metafile.
        Bitmap bmp = BitmapFactory.CreateBitmap(1, 1);
        // Inches become pixels at 96 per inch, rounded up, plus one: 8.5 inches gives 816.999,
        // truncated to 816, plus one makes 817.
        size[0] = (int)(sheetChart.PageWidthInches * 96d + 0.999f) + 1;
        size[1] = (int)(sheetChart.PageHeightInches * 96d + 0.999f) + 1;
        Rectangle frame = new Rectangle(0, 0, size[0], size[1]);
        Graphics graphics = Graphics.FromImage(bmp);
        var hdc = graphics.GetHdc();
        Metafile mf = new Metafile(stream, hdc, frame, MetafileFrameUnit.Pixel);
        Graphics memoryGraphics = Graphics.FromImage(mf);
        memoryGraphics.PageUnit = GraphicsUnit.Point;
        memoryGraphics.Clear(Color.White);
        ChartExportAdapter rendererInner = (ChartExportAdapter)chartRenderer;
        rendererInner._IsDisposeImageRight = true;
        ((ChartExporter)rendererInner).ChartImageType = configure.ChartImageType;
        rendererInner._DrawChart((DrawingElement)sheetChart, memoryGraphics);
        chartRenderer.ReleaseResources();
        // The metafile graphics and metafile are disposed before the device context is released,
        // finishing the recording while its reference is still held.
        memoryGraphics.Save();
        memoryGraphics.Dispose();
        mf.Dispose();
        graphics.ReleaseHdc(hdc);
        graphics.Dispose();
        bmp.Dispose();
        // Rewinds so the caller reads the metafile from its start.
        stream.Seek(0, SeekOrigin.Begin);
    }

    #endregion
}
