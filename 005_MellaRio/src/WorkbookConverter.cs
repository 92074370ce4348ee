/*
 * Converts a loaded workbook into paged output: a PDF written page by page, or single pages and
 * whole documents as EMF, raster images, multi-page TIFF, XPS or SVG. The constructor can
 * recalculate the workbook and copies its metadata into the PDF options. CollectPages or
 * BuildPages lays sheets out with PageLayout and fills chartPages with one ChartSheet per page.
 * The per-page, image, XPS and SVG methods then read chartPages, while ConvertAll runs its own
 * layout and streams PDF pages through ChartPdfWriter. Named-cell and chart-label tables are
 * filled before drawing and are applied to chart labels after the last page.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.IO;
using System;
using Excel = MellaRio.Core.Spreadsheet;
using LanvoDex;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using LanvoDex.Graphics;
using System.Text;

/// <summary>
/// Holds the workbook, the page list and the renderer state shared by every export path. Call
/// CollectPages or BuildPages before any method that takes a page index, and assign chartRenderer
/// before the methods that draw through it.
/// </summary>
internal class WorkbookConverter
{
    internal const int MaxColumnIndex = 16383;
    internal const int BlockSize = 8;

    /// <summary>
    /// The workbook being converted. Every layout pass, metadata read and page-size fallback goes
    /// through it.
    /// </summary>
    private EvaluationContext book;
    private SheetContext3 sheets;
    private WorkbookContext currentSheet;
    private Hashtable fontTable;
    private Stream outputStream;
    private Spire.License.InternalLicense license;
    /// <summary>
    /// Horizontal and vertical scale factors, both starting at 1.0.
    /// </summary>
    private double[] scale;
    private CellStyle5 defaultStyle;
    /// <summary>
    /// Set once in the constructor from two counts read from the sheet collection.
    /// </summary>
    private int styleOffset;
    private SizeF pageSize;
    /// <summary>
    /// Maps each name block to the cell it resolves to. CollectNamedCells rebuilds it before every
    /// layout pass, and ConvertAll hands the same instance to each page.
    /// </summary>
    private Hashtable namedCells;
    /// <summary>
    /// Maps a label key to its ChartLabel. UpdateChartLabels reads it together with labelCells and
    /// labelTexts after all pages are drawn.
    /// </summary>
    private Hashtable chartLabels;
    /// <summary>
    /// Maps a cell to a text of the form "offset_x_y", which UpdateChartLabels splits on
    /// underscores.
    /// </summary>
    private Hashtable labelTexts;
    /// <summary>
    /// Maps a label key to a cell. Its keys drive the loop in UpdateChartLabels.
    /// </summary>
    private Hashtable labelCells;
    /// <summary>
    /// Passed to every page in ConvertAll through the same field as the other tables, so pages
    /// share one instance.
    /// </summary>
    private Hashtable pageExtras;
    /// <summary>
    /// The active renderer. ConvertAll creates a ChartPdfWriter here and clears the field when it
    /// finishes. The single-page methods cast it to GraphicsRenderer, so a caller must assign a
    /// matching renderer before using them.
    /// </summary>
    internal ILineMeasurer chartRenderer;
    private ArrayList sheetList;
    /// <summary>
    /// One ChartSheet per laid-out page, in layout order. The page-index methods read it, and
    /// ConvertToFile and ConvertToStream set it to null when they finish.
    /// </summary>
    internal ArrayList chartPages;
    /// <summary>
    /// Backing stream for the ChartPdfWriter. ConvertAll and GetPageCellMaps close it and set it to
    /// null.
    /// </summary>
    private PdfDocumentWriter pdfWriter;
    internal RenderOptions3 renderOptions;
    internal Hashtable shapeIds;
    internal Hashtable shapeNames;
    private MellaRio.Core.Converter.Exporting.EMF.ConverterSetting settings;

    /// <summary>
    /// Delegates with no setting object, so no recalculation runs and ConvertAll later falls back
    /// to a new ConverterSetting.
    /// </summary>
    internal WorkbookConverter(EvaluationContext context) : this(context, null)
    {
    }

    /// <summary>
    /// Creating the instance prepares the workbook: it may recalculate, then it snapshots
    /// sheet-level values and reads document metadata. Pages are not built here.
    /// </summary>
    internal WorkbookConverter(EvaluationContext context, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting)
    {
        shapeIds = new Hashtable();
        shapeNames = new Hashtable();
        settings = setting;
        book = context;
        // Recalculation runs only when a setting object was passed and asks for it. Each sheet
        // with a non-null lni() is marked first, and the whole workbook is then rendered.
        if (settings != null && settings.IsReCalculateOnConvert)
        {
            for (int i = 0; i < context.Sheets().Count; i++)
            {
                if (context.Sheets().tco(i).lni() != null)
                {
                    context.Sheets().tco(i).lni().agrt(true);
                }
            }
            // The model flag is read before it is forced to false and is restored afterwards. The
            // workbook therefore keeps its own setting once the render and the tdu() call are
            // done.
            bool savedReCalc = context.Model().zqm();
            context.Model().zqn(false);
            context.RenderAll();
            context.Sheets().tdu();
            context.Model().zqn(savedReCalc);
        }

        sheets = context.Sheets();
        // Both axes start at a factor of 1.0.
        scale = new double[2] { 1.0, 1.0 };
        defaultStyle = context.Sheets().tec();
        fontTable = new Hashtable();
        pageSize = new SizeF(0f, 0f);
        // The offset is the negated sum of the two counts plus 2. For example, counts of 3 and 4
        // give -(3 + 4 + 2) = -9.
        styleOffset = -(context.Sheets().tej() + context.Sheets().tbq() + 2);
        renderOptions = new RenderOptions3();
        // Both the general compression level and the image compression level start at Normal.
        renderOptions.SetCompression(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfCompressionCore.Normal);
        renderOptions.SetCompression(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore.Normal);
        pdfWriter = new PdfDocumentWriter();
        // Any failure while reading a metadata item is swallowed. Fields already set stay set, and
        // the remaining ones keep the defaults of RenderOptions3.
        try
        {
            renderOptions.SetTitle((string)context.Formulas().GetItem(Excel.Collections.RecordTableEnumerator.b("", 14)).mfe());
            renderOptions.SetAuthor((string)context.Formulas().GetItem(Excel.Collections.RecordTableEnumerator.b("", 14)).mfe());
            renderOptions.SetSubject((string)context.Formulas().GetItem(Excel.Collections.RecordTableEnumerator.b("", 14)).mfe());
            renderOptions.SetKeywords((string)context.Formulas().GetItem(Excel.Collections.RecordTableEnumerator.b("", 14)).mfe());
        }
        catch { }

        sheetList = new ArrayList();
        chartPages = new ArrayList();
        labelCells = new Hashtable();
        labelTexts = new Hashtable();
        pageExtras = new Hashtable();
        chartLabels = new Hashtable();
    }

    internal void SetLicense(Spire.License.InternalLicense value)
    {
        license = value;
    }

    /// <summary>
    /// Picks an output format from a file extension. A null path skips the lookup and returns
    /// setting.ImageFormat directly. Otherwise the extension is lowercased and mapped to a numeric
    /// code.
    /// </summary>
    private System.Drawing.Imaging.ImageFormat GetImageFormat(string path, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting)
    {
        if (path == null)
        {
            return setting.ImageFormat;
        }

        string ext = Path.GetExtension(path).ToLower();
        // The extension table lives in a shared static field. It is built only on first use and
        // reused by every later call, including calls from other instances.
        if (LookupTables2.bchv == null)
        {
            // Initialize dictionary if not already done.
            LookupTables2.bchv = new Dictionary<string, int>
            {
                { Excel.Collections.RecordTableEnumerator.b("", 18), 0 },
                { Excel.Collections.RecordTableEnumerator.b("", 18), 1 },
                { Excel.Collections.RecordTableEnumerator.b("", 18), 2 },
                { Excel.Collections.RecordTableEnumerator.b("", 18), 3 },
                { Excel.Collections.RecordTableEnumerator.b("", 18), 4 },
                { Excel.Collections.RecordTableEnumerator.b("", 18), 5 },
                { Excel.Collections.RecordTableEnumerator.b("", 18), 6 },
                { Excel.Collections.RecordTableEnumerator.b("", 18), 7 }
            };
        }
        if (LookupTables2.bchv.TryGetValue(ext, out int format))
        {
            // Two codes map to JPEG and two to TIFF. Codes without a case, and extensions missing
            // from the table, fall through to setting.ImageFormat.
            switch (format)
            {
                case 0:
                    return System.Drawing.Imaging.ImageFormat.Bmp;
                case 1:
                    return System.Drawing.Imaging.ImageFormat.Emf;
                case 2:
                case 3:
                    return System.Drawing.Imaging.ImageFormat.Jpeg;
                case 4:
                    return System.Drawing.Imaging.ImageFormat.Png;
                case 5:
                    return System.Drawing.Imaging.ImageFormat.Gif;
                case 6:
                case 7:
                    return System.Drawing.Imaging.ImageFormat.Tiff;
            }
        }
        // Default format if unknown.
        return setting.ImageFormat;
    }

    // Renders a page and returns the bitmap size it needs.
    internal int[] RenderPageSize(int pageIndex, Stream stream, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting)
    {
        // Reports the pixel size a page's bitmap would have, drawing the page once to get there.
        // The temporary bitmap is disposed and only the width and height are returned.
        int[] imgSize = new int[2] { 1, 1 };
        try
        {
            // An index past the end returns null rather than throwing. A negative index makes
            // IsPaginated false.
            if (pageIndex >= chartPages.Count) return null;
            setting.IsPaginated = pageIndex >= 0;
            ChartSheet page = (ChartSheet)chartPages[pageIndex];

            // The dimensions are the page's two size factors times the DPI, rounded up, plus one
            // pixel. For example, a factor of 8.5 at 96 DPI gives ceil(816) + 1 = 817 pixels.
            Bitmap img = BitmapFactory.tmx((int)Math.Ceiling(page.bbow * setting.XDpi) + 1,
                                      (int)Math.Ceiling(page.bbox * setting.YDpi) + 1);
            imgSize[0] = img.Size.Width;
            imgSize[1] = img.Size.Height;
            Graphics gfx = Graphics.FromImage(img);
            gfx.Clear(Color.White);
            GraphicsRenderer renderer = (GraphicsRenderer)chartRenderer;
            chartRenderer.ChartImageType = setting.ChartImageType;
            renderer.Draw(page, gfx);
            chartRenderer.Complete();
            img.Dispose();
            img = null;
            gfx.Save();
            gfx.Dispose();
            // Nothing is written to the stream here. It is only rewound to its start.
            stream.Seek(0, SeekOrigin.Begin);
            return imgSize;
        }
        catch (Exception ex)
        {
            // Any failure is rethrown as a RecordException with code ConversionError, keeping only
            // the message of the original exception.
            throw new RecordException(ErrorCode.ConversionError, ex.Message);
        }
    }

    // Writes a single page into a stream as EMF.
    internal void WritePageToStream(int pageIndex, Stream stream, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting)
    {
        try
        {
            // An index past the end returns without writing. A negative index sets IsPaginated
            // false.
            if (pageIndex >= chartPages.Count) return;
            setting.IsPaginated = pageIndex >= 0;
            ChartSheet page = (ChartSheet)chartPages[pageIndex];
            // The page is passed the stored license value again before the EMF exporter draws it.
            page.bbqp(license);
            EmfChartExporter.WriteEmf(page, stream, chartRenderer, setting);
        }
        catch (Exception ex)
        {
            throw new RecordException(ErrorCode.ConversionError, ex.Message);
        }
    }

    // Writes a single page into a stream as image.
    internal void SavePageImage(int pageIndex, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting, Stream stream)
    {
        // A non-null path is passed, so the extension lookup runs instead of returning
        // setting.ImageFormat directly.
        ImageFormat format = GetImageFormat("", setting);

        // EMF output is vector, so it goes through WritePageToStream instead of a bitmap, and the
        // stream is rewound for the caller.
        if (format == ImageFormat.Emf)
        {
            WritePageToStream(pageIndex, stream, setting);
            stream.Position = 0;
            return;
        }

        // The third argument of RenderPageBitmap treats pageIndex as a sheet index. A null bitmap,
        // meaning no page was found, writes nothing.
        if (format == ImageFormat.Jpeg)
        {
            Bitmap img = RenderPageBitmap(pageIndex, setting, true);
            if (img != null)
            {
                BitmapFactory.tmx(img, stream, (long)setting.JPEGQuality);
                img.Dispose();
                img = null;
            }
            return;
        }

        // BMP, PNG and GIF share one path using the built-in encoder for the chosen format. The
        // stream is rewound after saving.
        if (format == ImageFormat.Bmp || format == ImageFormat.Png || format == ImageFormat.Gif)
        {
            Bitmap img = RenderPageBitmap(pageIndex, setting, true);
            if (img != null)
            {
                img.Save(stream, format);
                stream.Position = 0;
                img.Dispose();
                img = null;
            }
            return;
        }

        // By the GDI+ EncoderValue numbering, 18 requests a multi-frame file and 2 selects LZW
        // compression. A single page is still saved through these multi-frame parameters.
        if (format == ImageFormat.Tiff)
        {
            System.Drawing.Imaging.Encoder saveFlag = System.Drawing.Imaging.Encoder.SaveFlag;
            EncoderParameters encoderParams = new EncoderParameters(2);
            encoderParams.Param[0] = new EncoderParameter(saveFlag, 18L);
            encoderParams.Param[1] = new EncoderParameter(System.Drawing.Imaging.Encoder.Compression, 2L);
            ImageCodecInfo codec = null;
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            // The encoder whose uppercased format description matches the expected text is kept.
            // When several match, the last match wins.
            for (int i = 0; i < encoders.Length - 1; i++)
            {
                if (encoders[i].FormatDescription.ToUpper()
                        .Equals(Excel.Collections.RecordTableEnumerator.b("", 6)))
                {
                    codec = encoders[i];
                }
            }
            Bitmap tiffImage = RenderPageBitmap(pageIndex, setting, true);
            tiffImage.Save(stream, codec, encoderParams);
            tiffImage.Dispose();
            tiffImage = null;
            return;
        }

        // This branch is reached only when the chosen format is none of the image formats above.
        // It then draws one page through a GraphicsMeasurer and saves its result.
        if (setting.SaveFormat == ConnectionMode.Xps)
        {
            GraphicsMeasurer measurer = new GraphicsMeasurer();
            ((ILineMeasurer)measurer).ChartImageType = setting.ChartImageType;
            ChartSheet page = (ChartSheet)chartPages[pageIndex];
            measurer.Draw(page);
            ((ILineMeasurer)measurer).Complete();
            ((ChartData2)measurer.GetResult()).Save(stream);
            stream.Position = 0;
        }
    }

    // Writes a single page image to a file.
    internal void SavePageToFile(int pageIndex, string path, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting)
    {
        // The file is created or overwritten. Flush and Close run only when SavePageImage returns
        // normally.
        FileStream fs = new FileStream(path, FileMode.Create);
        SavePageImage(pageIndex, setting, fs);
        fs.Flush();
        fs.Close();
    }

    // Prints a page; returns true while more pages follow.
    internal bool PrintPage(int pageIndex, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting, PrintPageEventArgs args)
    {
        // The page is cleared to white even when there is nothing to print. An empty page list
        // returns false, which tells the print loop no pages remain.
        Graphics gPage = args.Graphics;
        gPage.PageUnit = GraphicsUnit.Display;
        gPage.Clear(Color.White);
        if (chartPages.Count == 0)
        {
            return false;
        }
        ChartSheet currentPage = (ChartSheet)chartPages[pageIndex];
        // A new section starts when this page comes from a different sheet than the previous page,
        // using lov() as the sheet key.
        if (pageIndex > 0)
        {
            ChartSheet previousPage = (ChartSheet)chartPages[pageIndex - 1];
            if (previousPage.bbon.lov() != currentPage.bbon.lov())
            {
                chartRenderer.StartSection();
            }
        }
        GraphicsRenderer renderer = (GraphicsRenderer)chartRenderer;
        renderer.IsRaster = true;
        // The page is scaled from its stored size in bbqc onto the full printer page bounds.
        renderer.Draw(currentPage, new SizeF((float)currentPage.bbqc[0], (float)currentPage.bbqc[1]), gPage,
               0f, 0f, args.PageBounds.Width, args.PageBounds.Height);
        // The return value reports whether more pages remain. With 3 pages, index 0 and index 1
        // return true and index 2 returns false.
        return pageIndex < chartPages.Count - 1;
    }

    // Draws the page into a Graphics object.
    internal bool DrawPage(int pageIndex, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting, Graphics graphics)
    {
        // Draws into a caller-owned Graphics and leaves disposal to the caller. It returns false
        // only for an index past the end.
        try
        {
            if (pageIndex >= chartPages.Count) return false;
            setting.IsPaginated = pageIndex >= 0;
            ChartSheet page = (ChartSheet)chartPages[pageIndex];
            graphics.PageUnit = GraphicsUnit.Point;
            graphics.Clear(Color.White);
            // Drawing is laid out at a 96 DPI base, so the transform stretches it to the target
            // DPI. For example, XDpi 192 gives a factor of 2.
            graphics.ScaleTransform(setting.XDpi / 96f, setting.YDpi / 96f);
            GraphicsRenderer renderer = (GraphicsRenderer)chartRenderer;
            renderer.Draw(page, graphics);
            chartRenderer.Complete();
            graphics.Save();
            return true;
        }
        catch (Exception ex)
        {
            throw new RecordException(ErrorCode.ConversionError, ex.Message);
        }
    }

    // Returns the bitmap for a page, optionally looked up by its sheet index.
    internal Bitmap RenderPageBitmap(int pageIndex, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting, bool bySheetIndex)
    {
        // When bySheetIndex is set, pageIndex is replaced by the position of the first page whose
        // lpx() equals it. If no page matches, the value is used unchanged as a page position.
        if (bySheetIndex)
        {
            for (int i = 0; i < chartPages.Count; i++)
            {
                if (pageIndex == ((ChartSheet)chartPages[i]).bbon.lpx())
                {
                    pageIndex = i;
                    break;
                }
            }
        }
        return CreatePageBitmap(pageIndex, setting);
    }

    // Returns the bitmap for a page.
    internal Bitmap CreatePageBitmap(int pageIndex, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting)
    {
        // An index past the end returns null. The image savers check for null before using the
        // bitmap.
        if (pageIndex >= chartPages.Count)
        {
            return null;
        }
        setting.IsPaginated = pageIndex >= 0;
        int[] imgDim = new int[2] { 1, 1 };
        ChartSheet page = (ChartSheet)chartPages[pageIndex];
        // The bitmap size follows the same ceiling-plus-one rule as RenderPageSize.
        Bitmap img = BitmapFactory.tmx((int)Math.Ceiling(page.bbow * setting.XDpi) + 1,
                            (int)Math.Ceiling(page.bbox * setting.YDpi) + 1);
        imgDim[0] = img.Size.Width;
        imgDim[1] = img.Size.Height;
        Graphics gfx = Graphics.FromImage(img);
        gfx.PageUnit = GraphicsUnit.Point;
        gfx.Clear(Color.White);
        // Points are scaled by DPI / 96 so the drawing fills the bitmap sized for the target DPI.
        gfx.ScaleTransform(setting.XDpi / 96f, setting.YDpi / 96f);
        GraphicsRenderer renderer = (GraphicsRenderer)chartRenderer;
        renderer.IsRaster = true;
        chartRenderer.ChartImageType = setting.ChartImageType;
        renderer.BlackAndWhite = setting.bdgt;
        renderer.Draw(page, gfx);
        // The DPI is stored in the bitmap so saved files report the resolution they were rendered
        // at.
        img.SetResolution((float)setting.XDpi, (float)setting.YDpi);
        chartRenderer.Complete();
        gfx.Save();
        gfx.Dispose();
        // The page's own layout flag or the setting's bdgt flag returns a monochrome copy instead
        // of the colour bitmap.
        if ((page != null && page.bbon.lpe().wgm()) || setting.bdgt)
        {
            return MonochromeConverter.ToMonochrome(img);
        }
        return img;
    }

    // Renders all pages into one multi-page TIFF image.
    internal List<Image> RenderAllPages(MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting)
    {
        // Builds a multi-page TIFF in memory from every page and returns it as a list of images. A
        // page-less document takes a separate path with a blank bitmap.
        List<Image> images = new List<Image>();
        setting.IsPaginated = false;
        GetImageFormat(null, setting);
        System.Drawing.Imaging.Encoder saveFlag = System.Drawing.Imaging.Encoder.SaveFlag;
        EncoderParameters encParams = new EncoderParameters(2);
        // Following the GDI+ EncoderValue numbering, the first frame is saved with 18
        // (multi-frame) and 2 (LZW compression).
        encParams.Param[0] = new EncoderParameter(saveFlag, 18L);
        encParams.Param[1] = new EncoderParameter(System.Drawing.Imaging.Encoder.Compression, 2L);
        Bitmap multiImg = null;
        int count = 0;
        ImageCodecInfo codec = null;
        ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
        for (int i = 0; i < encoders.Length - 1; i++)
        {
            if (encoders[i].FormatDescription.ToUpper()
                    .Equals(Excel.Collections.RecordTableEnumerator.b("", 16)))
            {
                codec = encoders[i];
            }
        }
        int lastSheet = -1;
        MemoryStream imageStream = new MemoryStream();
        for (int i = 0; i < chartPages.Count; i++)
        {
            ChartSheet pg = (ChartSheet)chartPages[i];
            // A renderer section starts whenever the sheet key changes between consecutive pages.
            // It never starts before the first page.
            if (pg.bbon.lov() != lastSheet && lastSheet != -1)
            {
                chartRenderer.StartSection();
            }
            // Every page after the first is appended with value 23, a new page frame, and its
            // bitmap is disposed right after it is added.
            if (count != 0)
            {
                encParams.Param[0] = new EncoderParameter(saveFlag, 23L);
                Bitmap bmp = CreatePageBitmap(i, setting);
                multiImg.SaveAdd(bmp, encParams);
                bmp.Dispose();
                bmp = null;
            }
            else
            {
                multiImg = CreatePageBitmap(i, setting);
                multiImg.Save(imageStream, codec, encParams);
            }
            // After the last page, value 20 flushes and closes the multi-frame file. With one
            // page, the same pass both saves the first frame and flushes.
            if (count == chartPages.Count - 1)
            {
                encParams.Param[0] = new EncoderParameter(saveFlag, 20L);
                multiImg.SaveAdd(encParams);
            }
            count++;
            lastSheet = pg.bbon.lov();
        }
        // The finished TIFF is read back from the memory stream as one image holding all the
        // frames.
        Image result = Image.FromStream(imageStream);
        images.Add(result);
        // With no pages, a blank bitmap of fixed size is added to the list, converted to
        // monochrome first when bdgt is set.
        if (multiImg == null)
        {
            Bitmap blank = BitmapFactory.tmx(793, 1122);
            multiImg = blank;
            if (setting.bdgt)
            {
                multiImg = MonochromeConverter.ToMonochrome(blank);
                images.Add(multiImg);
                return images;
            }
            images.Add(multiImg);
            return images;
        }
        multiImg.Dispose();
        multiImg = null;
        return images;
    }

    // Writes all pages as a multi-page TIFF or as a paged document.
    internal bool SaveAllPages(Stream stream, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting)
    {
        // Writes every page to one stream and returns true if the format was handled. TIFF pages
        // are encoded from bitmaps, XPS pages are drawn through a GraphicsMeasurer, and any other
        // format returns false.
        setting.IsPaginated = false;
        ImageFormat format = GetImageFormat(null, setting);
        if (format == ImageFormat.Tiff)
        {
            System.Drawing.Imaging.Encoder saveFlag = System.Drawing.Imaging.Encoder.SaveFlag;
            EncoderParameters encParams = new EncoderParameters(2);
            // Uses the same encoder sequence as RenderAllPages: multi-frame with LZW on the first
            // frame, new page frames after it, and a flush after the last.
            encParams.Param[0] = new EncoderParameter(saveFlag, 18L);
            encParams.Param[1] = new EncoderParameter(System.Drawing.Imaging.Encoder.Compression, 2L);
            Bitmap currentImage = null;
            int count = 0;
            ImageCodecInfo codec = null;
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            for (int i = 0; i < encoders.Length - 1; i++)
            {
                if (encoders[i].FormatDescription.ToUpper()
                        .Equals(Excel.Collections.RecordTableEnumerator.b("", 12)))
                {
                    codec = encoders[i];
                }
            }
            int lastSheet = -1;
            for (int i = 0; i < chartPages.Count; i++)
            {
                ChartSheet pg = (ChartSheet)chartPages[i];
                // Pages from a new sheet open a new renderer section, keyed on lov(), and the
                // first page never does.
                if (pg.bbon.lov() != lastSheet && lastSheet != -1)
                {
                    chartRenderer.StartSection();
                }
                // Later pages are appended to the first frame's bitmap and disposed once added, so
                // only one extra page bitmap is held at a time.
                if (count != 0)
                {
                    encParams.Param[0] = new EncoderParameter(saveFlag, 23L);
                    Bitmap bmp = CreatePageBitmap(i, setting);
                    currentImage.SaveAdd(bmp, encParams);
                    bmp.Dispose();
                    bmp = null;
                }
                else
                {
                    currentImage = CreatePageBitmap(i, setting);
                    currentImage.Save(stream, codec, encParams);
                }
                // The flush after the last page completes the multi-frame TIFF in the stream.
                if (count == chartPages.Count - 1)
                {
                    encParams.Param[0] = new EncoderParameter(saveFlag, 20L);
                    currentImage.SaveAdd(encParams);
                }
                count++;
                lastSheet = pg.bbon.lov();
            }
            // With no pages, a single blank bitmap of fixed size is saved, converted to monochrome
            // first when bdgt is set.
            if (currentImage == null)
            {
                Bitmap blank = BitmapFactory.tmx(793, 1122);
                currentImage = blank;
                if (setting.bdgt)
                {
                    currentImage = MonochromeConverter.ToMonochrome(blank);
                }
                currentImage.Save(stream, codec, encParams);
                return true;
            }
            // The stream is rewound only after at least one page was written.
            stream.Position = 0;
            currentImage.Dispose();
            currentImage = null;
            return true;
        }

        // Any format other than TIFF and XPS is left to the caller, signalled by false.
        if (setting.SaveFormat != ConnectionMode.Xps)
        {
            return false;
        }

        GraphicsMeasurer measurer = new GraphicsMeasurer();
        ((ILineMeasurer)measurer).ChartImageType = setting.ChartImageType;
        int lastIndex = -1;
        for (int i = 0; i < chartPages.Count; i++)
        {
            ChartSheet pageEMF = (ChartSheet)chartPages[i];
            pageEMF.bbqp(license);
            if (pageEMF.bbon.lov() != lastIndex && lastIndex != -1)
            {
                ((ILineMeasurer)measurer).StartSection();
            }
            // Every 50 pages a full garbage collection runs, and finalizers are awaited, to limit
            // memory while many pages are drawn.
            if (i % 50 == 0 && i != 0)
            {
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            }
            // A page that throws while drawing is skipped silently, so the remaining pages still
            // reach the output.
            try { measurer.Draw(pageEMF); } catch { }
            lastIndex = pageEMF.bbon.lov();
            book.afox();
        }
        // A document with no pages still gets one empty page. The page defaults to the fixed size
        // above, or is sized from the first sheet's layout when one exists.
        if (chartPages.Count == 0)
        {
            double width = 595.2755905511812;
            double height = 841.8897637795276;
            if (book != null)
            {
                if (book.Sheets().Count > 0)
                {
                    CellFormat11 range = book.Sheets().tco(0).lpe();
                    PageLayoutHelper.abzl(range, out width, out height);
                    // The values from abzl are multiplied by 72, so for example 8.5 becomes 612.
                    width *= 72;
                    height *= 72;
                }
            }
            PageElement emptyPage = new PageElement((float)width, (float)height);
            measurer.Draw(emptyPage);
        }
        ((ILineMeasurer)measurer).Complete();
        ((ChartData2)measurer.GetResult()).Save(stream);
        stream.Position = 0;
        return true;
    }

    // Creates a queue of SVG page bytes.
    internal Queue<byte[]> GetPageBytes()
    {
        // Returns one UTF-8 SVG document per page, in page order.
        SvgWriter writer = new SvgWriter();
        Queue<byte[]> queue = new Queue<byte[]>();
        for (int i = 0; i < chartPages.Count; i++)
        {
            PageElement page = (ChartSheet)chartPages[i];
            ((ChartSheet)page).bbqk = ConnectionMode.Svg;
            // Every 50 pages a forced collection releases memory held by earlier pages.
            if (i % 50 == 0 && i != 0)
            {
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            }
            // A page that fails to serialise is skipped, so the queue can hold fewer entries than
            // there are pages.
            try
            {
                string svg = writer.Write(ref page, true);
                queue.Enqueue(Encoding.UTF8.GetBytes(svg));
            }
            catch { }
            book.afox();
        }
        // A document with no pages yields one empty SVG page, sized like the empty pages in
        // SaveAllPages.
        if (chartPages.Count == 0)
        {
            // Default dimensions
            double width = 595.2755905511812;
            double height = 841.8897637795276;
            if (book != null)
            {
                if (book.Sheets().Count > 0)
                {
                    CellFormat11 range = book.Sheets().tco(0).lpe();
                    PageLayoutHelper.abzl(range, out width, out height);
                    width *= 72;
                    height *= 72;
                }
            }
            PageElement size = new PageElement((float)width, (float)height);
            string svgData = writer.Write(ref size, false);
            queue.Enqueue(Encoding.UTF8.GetBytes(svgData));
        }
        return queue;
    }

    /// <summary>
    /// Runs CollectPages for its effect on chartPages and discards the page count.
    /// </summary>
    internal void ComputePageBreaks(MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting)
    {
        int tempIndex = 0;
        CollectPages(setting, ref tempIndex);
    }

    /// <summary>
    /// Lays out every sheet whose lpp() is true and rebuilds chartPages from the result. Named
    /// cells are resolved first, and the default style is taken from the workbook before layout.
    /// pageCount receives the number of laid-out pages.
    /// </summary>
    internal void CollectPages(MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting, ref int pageCount)
    {
        CollectNamedCells();
        new Hashtable();
        // defaultStyle is replaced on every layout pass, not only in the constructor.
        defaultStyle = book.PivotCache();
        PageLayout layout = new PageLayout(book);
        foreach (WorkbookContext sheet in book.Sheets())
        {
            // Sheets whose lpp() is false are neither refreshed nor laid out, so they produce no
            // pages.
            if (!sheet.lpp())
            {
                continue;
            }
            if (sheet.lno() != null && sheet.lno().Count > 0)
            {
                for (int j = 0; j < sheet.lno().Count; j++)
                {
                    if (!sheet.lpp() || sheet.lno().tkg(j).gas)
                    {
                        continue;
                    }
                    // Items flagged gas are skipped. For the others, gbo() and ged() run only when
                    // recalculation was requested.
                    if (setting.IsReCalculateOnConvert)
                    {
                        sheet.lno().tkg(j).gbo();
                        sheet.lls.tkg(j).ged();
                    }
                }
            }
            layout.LayoutSheet(sheet, setting);
        }
        // A fresh list replaces any earlier pages, so pages from a previous pass are dropped.
        chartPages = new ArrayList();
        int lastSheet = -1;
        int startNumber = 1;
        for (int k = 0; k < layout.pages.Count; k++)
        {
            PageDescriptor descriptor = (PageDescriptor)layout.pages[k];
            WorkbookContext pageSheet = book.Sheets().tco(descriptor.Id);
            // Page numbering restarts at the sheet's own start value whenever the sheet changes
            // and whw() is false. Otherwise it continues from the previous page. For example, two
            // pages of sheet A, then sheet B with a start of 10, numbers them 1, 2, 10.
            if (pageSheet.lov() != lastSheet && !pageSheet.lpe().whw())
            {
                startNumber = pageSheet.lpe().whh();
            }
            // Each page gets its own number and the total page count, plus the whole descriptor
            // list and this converter.
            ChartSheet page = new ChartSheet(pageSheet, descriptor, startNumber, layout.pages.Count, layout.pages, setting, this);
            startNumber++;
            lastSheet = pageSheet.lov();
            page.bbqp(license);
            chartPages.Add(page);
        }
        // The count comes from the layout, which matches the number of ChartSheet objects added.
        pageCount = layout.pages.Count;
    }

    /// <summary>
    /// Builds chartPages for one sheet only, using the same numbering rules as CollectPages, and
    /// remembers the sheet in currentSheet. No items are refreshed before layout.
    /// </summary>
    internal void BuildPages(WorkbookContext sheet, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting)
    {
        CollectNamedCells();
        new Hashtable();
        defaultStyle = book.PivotCache();
        currentSheet = sheet;
        PageLayout layout = new PageLayout(book);
        layout.LayoutSheet(sheet, setting);
        chartPages = new ArrayList();
        int lastSheet = -1;
        int startNumber = 1;
        for (int k = 0; k < layout.pages.Count; k++)
        {
            PageDescriptor descriptor = (PageDescriptor)layout.pages[k];
            WorkbookContext pageSheet = book.Sheets().tco(descriptor.Id);
            if (pageSheet.lov() != lastSheet && !pageSheet.lpe().whw())
            {
                startNumber = pageSheet.lpe().whh();
            }
            ChartSheet page = new ChartSheet(pageSheet, descriptor, startNumber, layout.pages.Count, layout.pages, setting, this);
            startNumber++;
            lastSheet = pageSheet.lov();
            page.bbqp(license);
            chartPages.Add(page);
        }
    }

    /// <summary>
    /// The file is closed in the finally block even if conversion fails. Errors are rethrown as
    /// RecordException with code ConversionError.
    /// </summary>
    internal void ConvertToFile(string path)
    {
        try
        {
            try
            {
                // File.Create truncates an existing file at the path before writing.
                outputStream = File.Create(path);
                ConvertAll();
                // Cleared after a successful run. Page-index methods need CollectPages or
                // BuildPages to run again before they have pages to work on.
                chartPages = null;
            }
            catch (Exception ex)
            {
                throw new RecordException(ErrorCode.ConversionError, ex.Message);
            }
        }
        finally
        {
            // The null check covers a File.Create call that failed before assigning the stream.
            if (outputStream != null)
            {
                outputStream.Close();
            }
        }
    }

    /// <summary>
    /// Writes the PDF to a caller-owned stream, which stays open. The stream is rewound to its
    /// start when it supports seeking.
    /// </summary>
    internal void ConvertToStream(Stream stream)
    {
        try
        {
            outputStream = stream;
            ConvertAll();
            // Non-seekable streams are left at their end position.
            if (outputStream.CanSeek)
            {
                outputStream.Seek(0L, SeekOrigin.Begin);
            }
            chartPages = null;
        }
        catch (Exception ex)
        {
            throw new RecordException(ErrorCode.ConversionError, ex.Message);
        }
    }

    /// <summary>
    /// Rebuilds namedCells from scratch. Workbook-level formulas are indexed by their Value() text,
    /// and then every name block on visible worksheets and on their chart shapes is resolved
    /// against that index.
    /// </summary>
    private void CollectNamedCells()
    {
        Hashtable formulas = new Hashtable();
        foreach (Formula3 formula in book.Sheets().tbx())
        {
            // When two formulas share a key, the later one overwrites the earlier.
            formulas[formula.Value()] = formula;
        }
        namedCells = new Hashtable();
        for (int i = 0; i < book.Sheets().Count; i++)
        {
            WorkbookContext sheet = book.Sheets().tco(i);
            // Only worksheets whose lpp() is true are scanned, so other sheet kinds never add
            // entries.
            if (sheet.lnr() != SheetKind.Worksheet || !sheet.lpp())
            {
                continue;
            }
            for (int j = 0; j < sheet.loz().Count; j++)
            {
                CellBlock localName = sheet.loz().attu(j);
                ResolveNamedCell(formulas, localName);
            }
            // Shape blocks are optional, and a null GetPropertyHandle() result is skipped.
            foreach (ChartShape shape in sheet.lpu())
            {
                CellBlock localName = shape.GetPropertyHandle();
                if (localName != null)
                {
                    ResolveNamedCell(formulas, localName);
                }
            }
        }
    }

    /// <summary>
    /// Resolves one name block to a cell and stores it in namedCells. A name without the marker
    /// text is looked up as a workbook formula, and its first range's corner cell is used. A name
    /// with the marker is split on '!' into a sheet part and a reference part. Names that cannot be
    /// resolved add nothing.
    /// </summary>
    private void ResolveNamedCell(Hashtable formulas, CellBlock block)
    {
        string name = block.axbb().ToLower();
        // The test runs on the lowercased name, but the formula lookup below uses the original
        // text from axbb().
        if (name.IndexOf(Excel.Collections.RecordTableEnumerator.b("", 1)) == -1)
        {
            if (!formulas.Contains(block.axbb()))
            {
                return;
            }
            // Only the first range of the formula is used, and only its Left and Top coordinates.
            Formula3 formula = (Formula3)formulas[block.axbb()];
            CellRange3[] ranges = formula.Children();
            if (ranges == null || ranges.Length == 0)
            {
                return;
            }
            CellRange3 range = ranges[0];
            int sheetIndex = range.Sheet.lpx();
            CellValue8 cell = book.Sheets().tco(sheetIndex).lnm().agqe(range.Left, range.Top, false);
            // The first resolution of a block wins. Later calls for the same block leave the
            // stored cell alone.
            if (namedCells[block] == null)
            {
                namedCells.Add(block, cell);
            }
            return;
        }

        // parts[0] is the sheet name and parts[1] the reference. The reference must be non-empty,
        // free of the marker and accepted by NameValidator2.bbjo.
        string[] parts = name.Split('!');
        if (parts[1] == null || parts[1] == "")
        {
            return;
        }
        if (parts[1].IndexOf(Excel.Collections.RecordTableEnumerator.b("", 1)) != -1)
        {
            return;
        }
        if (!NameValidator2.bbjo(parts[1]))
        {
            return;
        }
        string sheetName = parts[0];
        // A quoted sheet name has its first and last characters removed, so 'Sales 2' becomes
        // Sales 2. The name is already lowercased at this point.
        if (sheetName[0] == '\'')
        {
            sheetName = sheetName.Substring(1, sheetName.Length - 2);
        }
        WorkbookContext sheet = book.Sheets().tby(sheetName);
        if (sheet == null)
        {
            return;
        }
        // Any failure while parsing the reference or fetching the cell is swallowed, leaving the
        // block unmapped.
        try
        {
            parts[1] = parts[1].Replace(Excel.Collections.RecordTableEnumerator.b("", 1), "");
            int row;
            int column;
            DateConverter.avft(parts[1], out row, out column);
            CellValue8 cell = sheet.lnm().agqe(row, column, false);
            if (namedCells[block] == null)
            {
                namedCells.Add(block, cell);
            }
        }
        catch { }
    }

    /// <summary>
    /// Produces the whole PDF. It resolves named cells, prepares and lays out every visible sheet,
    /// then builds, draws and flushes one ChartSheet at a time instead of keeping a page list.
    /// After the last page it applies chart labels and completes the writer, and the PDF writer and
    /// renderer are released at the end.
    /// </summary>
    private void ConvertAll()
    {
        book.SaveOptions();
        MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting;
        if (settings == null)
        {
            setting = new MellaRio.Core.Converter.Exporting.EMF.ConverterSetting();
        }
        else
        {
            setting = settings;
        }
        // The callback lets the PDF options request the default page from SetDefaultPageSize.
        renderOptions.PageSizeCallback = new RenderOptions3.PageSizeHandler(SetDefaultPageSize);
        // The renderer writes into pdfWriter, which is later copied to outputStream after each
        // page and once more at the end.
        chartRenderer = new ChartPdfWriter((Stream)pdfWriter, renderOptions);
        CollectNamedCells();
        new Hashtable();
        defaultStyle = book.PivotCache();
        PageLayout layout = new PageLayout(book);
        foreach (WorkbookContext sheet in book.Sheets())
        {
            if (!sheet.lpp())
            {
                continue;
            }
            if (sheet.lno() != null && sheet.lno().Count > 0)
            {
                for (int j = 0; j < sheet.lno().Count; j++)
                {
                    if (!sheet.lpp() || sheet.lno().tkg(j).gas)
                    {
                        continue;
                    }
                    if (setting.IsReCalculateOnConvert)
                    {
                        sheet.lno().tkg(j).gbo();
                        sheet.lls.tkg(j).ged();
                    }
                    else
                    {
                        // Without recalculation, each unflagged item still gets gbe() before
                        // layout. CollectPages does nothing in this case.
                        sheet.lls.tkg(j).gbe();
                    }
                }
            }
            // lpd() runs on each visible sheet just before it is laid out.
            sheet.lpd();
            layout.LayoutSheet(sheet, setting);
        }

        int lastSheet = -1;
        int startNumber = 1;
        for (int k = 0; k < layout.pages.Count; k++)
        {
            PageDescriptor descriptor = (PageDescriptor)layout.pages[k];
            // Sections start when the page's sheet Id changes, except before the first page.
            if (descriptor.Id != lastSheet && lastSheet != -1)
            {
                chartRenderer.StartSection();
            }
            // A forced collection every 200 pages bounds memory for large workbooks.
            if (k % 200 == 0 && k != 0)
            {
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            }
            WorkbookContext pageSheet = book.Sheets().tco(descriptor.Id);
            // Numbering follows the same restart rule as CollectPages but compares descriptor Ids
            // instead of lov().
            if (descriptor.Id != lastSheet && !pageSheet.lpe().whw())
            {
                startNumber = pageSheet.lpe().whh();
            }
            ChartSheet page = new ChartSheet(pageSheet, descriptor, startNumber, layout.pages.Count, layout.pages, setting, this);
            page.bbqp(license);
            startNumber++;
            // Every page shares the same named-cell and label tables, so values added by any page
            // are visible to UpdateChartLabels at the end.
            page.bbpp = namedCells;
            page.bbpt = pageExtras;
            page.bbps = labelCells;
            page.bbpr = labelTexts;
            page.bbpq = chartLabels;
            // Black and white is enabled when the sheet's layout flag is set or the setting's bdgt
            // flag is set.
            chartRenderer.SetBlackAndWhite(pageSheet.lpe().wgm() || setting != null && setting.bdgt);
            chartRenderer.Draw(page);
            lastSheet = descriptor.Id;
            // The writer's output is copied to outputStream after every page, so earlier pages
            // reach the stream while later ones are still being drawn.
            pdfWriter.alii(outputStream);
            pdfWriter.alij();
            book.afox();
            page = null;
        }
        // A workbook with no printable pages still gets one empty page, because SetDefaultPageSize
        // is called directly here.
        if (layout.pages.Count == 0)
        {
            SetDefaultPageSize((ChartPdfWriter)chartRenderer);
        }
        // Labels are updated before Complete, while the writer's document is still open.
        UpdateChartLabels();
        chartRenderer.Complete();
        pdfWriter.alii(outputStream);
        pdfWriter.Close();
        pdfWriter = null;
        layout = null;
        chartRenderer = null;
    }

    // Lays out all sheets and returns the page-to-row/column mappings.
    internal List<Dictionary<int, MellaRio.Core.Converter.Exporting.EMF.PageColRow>> GetPageCellMaps()
    {
        // Runs the same sheet preparation and layout as ConvertAll without drawing any pages. It
        // returns the page-to-column/row maps gathered after each visible sheet.
        List<Dictionary<int, MellaRio.Core.Converter.Exporting.EMF.PageColRow>> pageMappings = new List<Dictionary<int, MellaRio.Core.Converter.Exporting.EMF.PageColRow>>();

        book.SaveOptions();
        MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting;
        if (settings == null)
        {
            setting = new MellaRio.Core.Converter.Exporting.EMF.ConverterSetting();
        }
        else
        {
            setting = settings;
        }
        renderOptions.PageSizeCallback = new RenderOptions3.PageSizeHandler(SetDefaultPageSize);
        chartRenderer = new ChartPdfWriter((Stream)pdfWriter, renderOptions);
        CollectNamedCells();
        new Hashtable();
        defaultStyle = book.PivotCache();
        PageLayout layout = new PageLayout(book);
        foreach (WorkbookContext sheet in book.Sheets())
        {
            if (!sheet.lpp())
            {
                continue;
            }
            if (sheet.lno() != null && sheet.lno().Count > 0)
            {
                for (int j = 0; j < sheet.lno().Count; j++)
                {
                    if (!sheet.lpp() || sheet.lno().tkg(j).gas)
                    {
                        continue;
                    }
                    sheet.lno().tkg(j).gbe();
                }
            }
            layout.LayoutSheet(sheet, setting);
            // The map is read from the shared layout object after each sheet, and a null map is
            // skipped.
            Dictionary<int, MellaRio.Core.Converter.Exporting.EMF.PageColRow> dict = layout.pageColRows;
            if (dict != null)
            {
                pageMappings.Add(dict);
            }
        }
        // The writer and renderer created above are completed and released even though no pages
        // were drawn.
        chartRenderer.Complete();
        pdfWriter.Close();
        pdfWriter = null;
        layout = null;
        chartRenderer = null;
        return pageMappings;
    }

    // Adds an empty page sized after the first sheet.
    private void SetDefaultPageSize(ChartPdfWriter writer)
    {
        // Used when a document would otherwise have no pages. It draws one empty page sized from
        // the first sheet's layout, or at the fixed size when the workbook has no sheets.
        double width = 595.2755905511812;
        double height = 841.8897637795276;
        if (book != null)
        {
            if (book.Sheets().Count > 0)
            {
                CellFormat11 range = book.Sheets().tco(0).lpe();
                PageLayoutHelper.abzl(range, out width, out height);
                width *= 72;
                height *= 72;
            }
        }
        PageElement emfSize = new PageElement((float)width, (float)height);
        // The page goes through the chartRenderer field. The writer argument is not used.
        chartRenderer.Draw(emfSize);
    }

    // Applies the resolved cell texts to the chart labels.
    private void UpdateChartLabels()
    {
        // Labels only exist in the PDF writer's document, so other renderers return immediately.
        if (!(chartRenderer is ChartPdfWriter))
        {
            return;
        }
        if (labelCells != null && labelCells.Count > 0)
        {
            foreach (object key in labelCells.Keys)
            {
                CellValue8 cell = (CellValue8)labelCells[key];
                // Cells without a text entry are skipped, and so is an empty text.
                string attrValue = (string)labelTexts[cell];
                if (attrValue == null)
                    continue;
                if (attrValue.Length > 0)
                {
                    // The text is split on underscores into an integer offset and two float
                    // coordinates. For example, "3_12.5_40" gives offset 3 at point (12.5, 40).
                    string[] parts = attrValue.Split('_');
                    int offset = int.Parse(parts[0]);
                    float offsetX = float.Parse(parts[1]);
                    float offsetY = float.Parse(parts[2]);
                    ChartLabel label = (ChartLabel)chartLabels[key];
                    foreach (ChartSeriesLabel seriesLabel in ((ChartPdfWriter)chartRenderer).GetDocument().GetChartTable().SeriesLabels)
                    {
                        // Series labels are renamed by matching the label's current text. This
                        // must happen before SetText below, or no series would match.
                        if (seriesLabel.GetName() == label.GetText())
                        {
                            seriesLabel.SetName((string)labelTexts[cell]);
                        }
                    }
                    label.GetText();
                    // The position table is keyed by the label's new text, so the entry is stored
                    // after the rename.
                    label.SetText((string)labelTexts[cell]);
                    ((ChartPdfWriter)chartRenderer).GetDocument().GetChartTable().LabelPositions[label.GetText()] = new ChartPoint(offset, new PointF(offsetX, offsetY));
                }
            }
        }
    }
}
