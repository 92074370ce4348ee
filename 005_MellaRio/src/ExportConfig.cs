/*
 * Turns a workbook into paged output. The constructor can recalculate formulas and fills
 * RenderSettings. ExportSheets, CollectPages and RenderDocument then split visible sheets into
 * PageLayout pages through SheetPageLayout and wrap each page in a CellTextLayout. The draw, save
 * and print methods render entries of Pages to bitmaps, multi-frame TIFF, metafiles, XPS, SVG
 * markup or the PdfWriter stream. Pages, ChartRenderer, pdfWriter and the hyperlink tables are
 * shared state: Pages must be filled before any per-page method runs, and ChartRenderer must hold
 * a ChartExportAdapter for the bitmap and print paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using Spire.License;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;

internal class ExportConfig
{
    internal const int MaxColumnIndex = 16383;
    internal const int DefaultBitDepth = 8;
    /// <summary>
    /// Source workbook; every sheet lookup, page-setup read and per-page afps() call goes through
    /// it.
    /// </summary>
    private WorkbookContext3 workbook;
    private Workbook2 worksheets;
    private Worksheet2 currentSheet;
    /// <summary>
    /// Allocated empty by the constructor and not read by any method here.
    /// </summary>
    private Hashtable sheetTable;
    /// <summary>
    /// Target of RenderDocument. SaveToFile opens and closes it itself. SaveToStream takes the
    /// caller's stream and leaves it open.
    /// </summary>
    private Stream outputStream;
    /// <summary>
    /// Stays null until SetLicense runs. Each layout's bbrk receives whatever is stored at the time
    /// that layout is built.
    /// </summary>
    private InternalLicense license;
    /// <summary>
    /// Starts as { 1, 1 } in the constructor.
    /// </summary>
    private double[] zoom;
    private CellStyle2 headerStyle;
    /// <summary>
    /// Set once in the constructor to the negated sum of tfe(), tcl() and 2. For example, tfe() = 3
    /// and tcl() = 1 give -6.
    /// </summary>
    private int headerLength;
    private SizeF pageSize;
    /// <summary>
    /// Maps hyperlinks to the cells they point at.
    /// </summary>
    private Hashtable hyperlinkCells;
    /// <summary>
    /// Keyed the same way as linkedCells. ApplyHyperlinkLabels reads LabelShape values from it.
    /// RenderDocument hands it to every layout as BrushTable.
    /// </summary>
    private Hashtable labelShapes;
    /// <summary>
    /// Keyed by Cell4. Each value is an underscore-separated "page_x_y" string that
    /// ApplyHyperlinkLabels parses. Layouts receive it as CellText.
    /// </summary>
    private Hashtable labelTexts;
    /// <summary>
    /// Maps a key to a Cell4. ApplyHyperlinkLabels walks its keys, and layouts receive it as
    /// ImageTable.
    /// </summary>
    private Hashtable linkedCells;
    private Hashtable formatTable;
    /// <summary>
    /// Renderer that receives pages. RenderDocument and CollectPageColRows replace it with a
    /// WorkbookDocument and null it afterwards. The bitmap, draw and print methods cast it to
    /// ChartExportAdapter, so a caller must assign one before using them.
    /// </summary>
    internal ChartExporter ChartRenderer;
    private ArrayList pageList;
    /// <summary>
    /// The laid out pages.
    /// </summary>
    internal ArrayList Pages;
    internal Hashtable FontCache = new Hashtable();
    internal Hashtable BrushCache = new Hashtable();
    /// <summary>
    /// Created only here and nulled by RenderDocument and CollectPageColRows. After either call the
    /// instance has no writer left for another one.
    /// </summary>
    private PdfWriter pdfWriter;
    internal RenderSettings RenderSettings;
    /// <summary>
    /// Converter setting.
    /// </summary>
    private ConverterSetting converterSetting;

    internal ExportConfig(WorkbookContext3 book) : this(book, null)
    {
    }

    /// <summary>
    /// The setting may be null. RenderDocument and CollectPageColRows then fall back to a fresh
    /// ConverterSetting.
    /// </summary>
    internal ExportConfig(WorkbookContext3 book, ConverterSetting setting)
    {
        converterSetting = setting;
        workbook = book;
        // Recalculation runs only when a setting asks for it. Every sheet whose lod() is not null
        // gets agso(true) before the workbook-wide afox() and tep() calls.
        if (converterSetting != null && converterSetting.IsReCalculateOnConvert)
        {
            for (int i = 0; i < book.afos().Count; i++)
            {
                if (book.afos().tdj(i).lod() != null)
                {
                    book.afos().tdj(i).lod().agso(true);
                }
            }
            // The zrh() value is saved and zri(false) is applied only for the duration of afox()
            // and tep(). The original value is restored afterwards, so the caller's state survives
            // the recalculation.
            bool previous = book.afok().zrh();
            book.afok().zri(false);
            book.afox();
            book.afos().tep();
            book.afok().zri(previous);
        }
        worksheets = book.afos();
        zoom = new double[] { 1d, 1d };
        headerStyle = book.afos().tex();
        sheetTable = new Hashtable();
        pageSize = new SizeF(0f, 0f);
        headerLength = -(book.afos().tfe() + book.afos().tcl() + 2);
        RenderSettings = new RenderSettings();
        // Both the compression and the image compression level are set to BelowNormal before any
        // output is produced.
        RenderSettings.__n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfCompressionCore.BelowNormal);
        RenderSettings.__n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore.BelowNormal);
        pdfWriter = new PdfWriter();
        // Each of the four string settings is read from afpm() by a key from
        // RecordTableEnumerator.b. Any failure here is swallowed, so the remaining settings keep
        // their defaults, and a failure partway leaves the earlier ones applied.
        try
        {
            RenderSettings.__n4b227777d4dd1fc61c6f884f((string)book.afpm().__n5feceb66ffc86f38d952786c(RecordTableEnumerator.b("", 16)).mfz());
            RenderSettings.__nef2d127de37b942baad06145((string)book.afpm().__n5feceb66ffc86f38d952786c(RecordTableEnumerator.b("", 16)).mfz());
            RenderSettings.__n4e07408562bedb8b60ce05c1((string)book.afpm().__n5feceb66ffc86f38d952786c(RecordTableEnumerator.b("", 16)).mfz());
            RenderSettings.__nd4735e3a265e16eee03f5971((string)book.afpm().__n5feceb66ffc86f38d952786c(RecordTableEnumerator.b("", 16)).mfz());
        }
        catch
        {
        }
        pageList = new ArrayList();
        Pages = new ArrayList();
        linkedCells = new Hashtable();
        labelTexts = new Hashtable();
        formatTable = new Hashtable();
        labelShapes = new Hashtable();
    }

    /// <summary>
    /// Must run before the layouts are built or exported. Layouts created earlier already received
    /// the previous license value through bbrk.
    /// </summary>
    internal void SetLicense(InternalLicense value)
    {
        license = value;
    }

    /// <summary>
    /// Get ImageFormat by the file extension, or the setting's format when unknown.
    /// </summary>
    private ImageFormat ResolveImageFormat(string path, ConverterSetting setting)
    {
        // A null path skips the lookup and returns the setting's own ImageFormat. Both callers in
        // this class pass no real file name.
        if (path == null)
        {
            return setting.ImageFormat;
        }
        string extension = Path.GetExtension(path).ToLower();
        if (extension == null)
        {
            return setting.ImageFormat;
        }
        // The extension table is built lazily on first use and cached in the shared
        // LookupTables.bciq, so later calls reuse the same dictionary.
        if (LookupTables.bciq == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(8);
            table.Add("gif", 0);
            table.Add("bmp", 1);
            table.Add("jpeg", 2);
            table.Add("jpg", 3);
            table.Add("png", 4);
            table.Add("jpe", 5);
            table.Add("tif", 6);
            table.Add("tiff", 7);
            LookupTables.bciq = table;
        }
        int kind;
        // An extension that is not in the table falls back to setting.ImageFormat, and so does any
        // kind value without a case below.
        if (!LookupTables.bciq.TryGetValue(extension, out kind))
        {
            return setting.ImageFormat;
        }
        switch (kind)
        {
            case 0:
                return ImageFormat.Bmp;
            case 1:
                return ImageFormat.Emf;
            case 2:
            case 3:
                return ImageFormat.Jpeg;
            case 4:
                return ImageFormat.Png;
            case 5:
                return ImageFormat.Gif;
            case 6:
            case 7:
                return ImageFormat.Tiff;
        }
        return setting.ImageFormat;
    }

    /// <summary>
    /// Draws a page and returns the size of its image.
    /// </summary>
    internal int[] RenderPageAndGetSize(int index, Stream stream, ConverterSetting setting)
    {
        // Starts at 1 by 1, and the array is returned only when a page was drawn. An index at or
        // past Pages.Count returns null instead.
        int[] size = new int[] { 1, 1 };
        try
        {
            if (index >= Pages.Count)
            {
                return null;
            }
            // A negative index marks the setting as not paginated. This holds for every per-page
            // method that sets IsPaginated this way.
            setting.IsPaginated = index >= 0;
            CellTextLayout layout = (CellTextLayout)Pages[index];
            // Each dimension is the page size in inches times the DPI, rounded up, plus one pixel.
            // For example, 8.27 inches at 96 DPI gives ceil(793.92) + 1 = 795 pixels.
            Bitmap bitmap = BitmapFactory.CreateArgbBitmap((int)Math.Ceiling(layout.PageWidthInches * setting.XDpi) + 1, (int)Math.Ceiling(layout.PageHeightInches * setting.YDpi) + 1);
            size[0] = bitmap.Size.Width;
            size[1] = bitmap.Size.Height;
            Graphics graphics = Graphics.FromImage(bitmap);
            graphics.Clear(Color.White);
            ChartExportAdapter adapter = (ChartExportAdapter)ChartRenderer;
            ChartRenderer.__n9400f1b21cb527d7fa3d3eab = setting.ChartImageType;
            // The page is drawn into a white bitmap so the renderer processes it, but only the
            // bitmap's dimensions leave this method.
            adapter.__n9400f1b21cb527d7fa3d3eab(layout, graphics);
            ChartRenderer.__n535fa30d7e25dd8a49f15367();
            bitmap.Dispose();
            bitmap = null;
            graphics.Save();
            graphics.Dispose();
            stream.Seek(0, SeekOrigin.Begin);
        }
        catch (Exception ex)
        {
            // Every failure, whatever its type, is rethrown as a FormulaException with
            // ErrorCode3.ConversionError that carries only the original message.
            throw new FormulaException(ErrorCode3.ConversionError, ex.Message);
        }
        return size;
    }

    /// <summary>
    /// Writes a page as a metafile to the stream.
    /// </summary>
    internal void WritePageToStream(int index, Stream stream, ConverterSetting setting)
    {
        try
        {
            if (index >= Pages.Count)
            {
                return;
            }
            setting.IsPaginated = index >= 0;
            CellTextLayout layout = (CellTextLayout)Pages[index];
            // The license is applied to the layout again right before the metafile export.
            layout.bbrk(license);
            MetafileExporter.Export(layout, stream, ChartRenderer, setting);
        }
        catch (Exception ex)
        {
            throw new FormulaException(ErrorCode3.ConversionError, ex.Message);
        }
    }

    /// <summary>
    /// Save the image of a page to the stream.
    /// </summary>
    /// <param name="index">The index of the page.</param>
    /// <param name="setting">The reference of ConverterSetting class.</param>
    /// <param name="stream">Output Steam.</param>
    internal void SavePageImage(int index, ConverterSetting setting, Stream stream)
    {
        // The output format comes from the setting rather than from a file name. The branches
        // below are tried in order: EMF, JPEG, BMP/PNG/GIF, TIFF, then XPS.
        ImageFormat format = ResolveImageFormat("", setting);
        if (format == ImageFormat.Emf)
        {
            WritePageToStream(index, stream, setting);
            stream.Position = 0;
            return;
        }
        if (format == ImageFormat.Jpeg)
        {
            // The raster branches pass bySheet = true, so GetPageBitmap first maps index to the
            // first page of that sheet. A null bitmap, from an out-of-range index, writes nothing.
            Bitmap jpeg = GetPageBitmap(index, setting, true);
            if (jpeg != null)
            {
                // JPEG goes through BitmapFactory.SaveAsJpeg with the configured JPEGQuality, and
                // this branch leaves the stream position where the encoder stopped.
                BitmapFactory.SaveAsJpeg(jpeg, stream, setting.JPEGQuality);
                jpeg.Dispose();
                jpeg = null;
            }
            return;
        }
        if (format == ImageFormat.Bmp || format == ImageFormat.Png || format == ImageFormat.Gif)
        {
            Bitmap image = GetPageBitmap(index, setting, true);
            if (image != null)
            {
                image.Save(stream, format);
                stream.Position = 0;
                image.Dispose();
                image = null;
            }
            return;
        }
        if (format == ImageFormat.Tiff)
        {
            // A single page is written as a TIFF with MultiFrame and LZW compression parameters.
            // The encoder is chosen by matching FormatDescription, upper-cased, against a
            // RecordTableEnumerator.b string.
            Encoder saveFlag = Encoder.SaveFlag;
            EncoderParameters parameters = new EncoderParameters(2);
            parameters.Param[0] = new EncoderParameter(saveFlag, (long)EncoderValue.MultiFrame);
            long compression = (long)EncoderValue.CompressionLZW;
            parameters.Param[1] = new EncoderParameter(Encoder.Compression, compression);
            ImageCodecInfo tiffCodec = null;
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            for (int i = 0; i < encoders.Length - 1; i++)
            {
                if (encoders[i].FormatDescription.ToUpper().Equals(RecordTableEnumerator.b("", 4)))
                {
                    tiffCodec = encoders[i];
                }
            }
            Bitmap tiff = GetPageBitmap(index, setting, true);
            tiff.Save(stream, tiffCodec, parameters);
            tiff.Dispose();
            tiff = null;
            return;
        }
        // XPS is reached only when the format matched none of the image types above. A dedicated
        // EmfChartRenderer takes the one page, is finished with __n535fa30d7e25dd8a49f15367, and
        // is serialized into the stream.
        if (setting.SaveFormat == ArgumentKind2.Xps)
        {
            EmfChartRenderer renderer = new EmfChartRenderer();
            ((ChartExporter)renderer).__n9400f1b21cb527d7fa3d3eab = setting.ChartImageType;
            CellTextLayout layout = (CellTextLayout)Pages[index];
            renderer.__n9400f1b21cb527d7fa3d3eab(layout);
            ((ChartExporter)renderer).__n535fa30d7e25dd8a49f15367();
            ((ChartSerializer)renderer.__n6f4b6612125fb3a0daecd279()).__nd4735e3a265e16eee03f5971(stream);
            stream.Position = 0;
        }
    }

    /// <summary>
    /// Save the image to file.
    /// </summary>
    /// <param name="index">The index of the page.</param>
    /// <param name="path">The save path.</param>
    /// <param name="setting">The reference of ConverterSetting class.</param>
    internal void SavePageToFile(int index, string path, ConverterSetting setting)
    {
        // FileMode.Create overwrites an existing file. The stream is flushed and closed only when
        // SavePageImage returns normally.
        FileStream stream = new FileStream(path, FileMode.Create);
        SavePageImage(index, setting, stream);
        stream.Flush();
        stream.Close();
    }

    /// <summary>
    /// Prints the page at the given index.
    /// </summary>
    /// <param name="index">The index of the page.</param>
    /// <param name="setting">Converter setting information.</param>
    /// <param name="args">The reference of PrintPageEventArgs class.</param>
    /// <returns>Exist one more page, return true.</returns>
    internal bool PrintPage(int index, ConverterSetting setting, PrintPageEventArgs args)
    {
        // Display units and a white background are set before the empty check, so even a call with
        // no pages clears the printer surface.
        Graphics graphics = args.Graphics;
        graphics.PageUnit = GraphicsUnit.Display;
        graphics.Clear(Color.White);
        if (Pages.Count == 0)
        {
            return false;
        }
        CellTextLayout current = (CellTextLayout)Pages[index];
        // When the previous page belongs to a different sheet (lpq differs), ChartRenderer gets
        // __n35135aaa6cc23891b40cb3f3 before this page is drawn. The same sheet-change rule
        // appears in the multi-page loops below.
        if (index > 0)
        {
            CellTextLayout previous = (CellTextLayout)Pages[index - 1];
            if (previous.Book.lpq() != current.Book.lpq())
            {
                ChartRenderer.__n35135aaa6cc23891b40cb3f3();
            }
        }
        ChartExportAdapter adapter = (ChartExportAdapter)ChartRenderer;
        adapter.__n19581e27de7ced00ff1ce50b = true;
        SizeF size = new SizeF((float)current.PageDimensions[0], (float)current.PageDimensions[1]);
        Rectangle bounds = args.PageBounds;
        // The page is drawn at its PageDimensions size into the full printer page bounds, starting
        // at the origin.
        adapter.__n9400f1b21cb527d7fa3d3eab(current, size, graphics, 0f, 0f, bounds.Width, bounds.Height);
        // The return value drives the print loop: with 3 pages, indexes 0 and 1 return true and
        // index 2 returns false.
        return index < Pages.Count - 1;
    }

    /// <summary>
    /// Draws the page onto the given graphics.
    /// </summary>
    /// <param name="index">The index of the page.</param>
    /// <param name="setting">Converter setting information.</param>
    /// <param name="graphics">Graphics.</param>
    /// <returns>Whether the page was drawn.</returns>
    internal bool DrawPage(int index, ConverterSetting setting, Graphics graphics)
    {
        try
        {
            if (index >= Pages.Count)
            {
                return false;
            }
            setting.IsPaginated = index >= 0;
            CellTextLayout layout = (CellTextLayout)Pages[index];
            graphics.PageUnit = GraphicsUnit.Point;
            graphics.Clear(Color.White);
            // Drawing happens in points and is scaled by DPI / 96. For example, 192 DPI doubles
            // the drawing, while 96 DPI leaves it unscaled.
            graphics.ScaleTransform(setting.XDpi / 96f, setting.YDpi / 96f);
            ChartExportAdapter adapter = (ChartExportAdapter)ChartRenderer;
            adapter.__n9400f1b21cb527d7fa3d3eab(layout, graphics);
            ChartRenderer.__n535fa30d7e25dd8a49f15367();
            graphics.Save();
            return true;
        }
        catch (Exception ex)
        {
            throw new FormulaException(ErrorCode3.ConversionError, ex.Message);
        }
    }

    /// <summary>
    /// Convert a page to Image.
    /// </summary>
    /// <param name="index">The index of the page, or of the sheet when bySheet is set.</param>
    /// <param name="setting">ConvertSetting.</param>
    /// <param name="bySheet">Whether index names a sheet.</param>
    internal Bitmap GetPageBitmap(int index, ConverterSetting setting, bool bySheet)
    {
        if (bySheet)
        {
            // Pages are scanned in order, and the first page whose sheet lqs() equals index
            // replaces index with that page's position. If no page matches, the value is used
            // unchanged as a page index.
            for (int i = 0; i < Pages.Count; i++)
            {
                if (index == ((CellTextLayout)Pages[i]).Book.lqs())
                {
                    index = i;
                    break;
                }
            }
        }
        return RenderPageBitmap(index, setting);
    }

    /// <summary>
    /// Convert a page to Image.
    /// </summary>
    /// <param name="index">The index of the page.</param>
    /// <param name="setting">ConvertSetting.</param>
    internal Bitmap RenderPageBitmap(int index, ConverterSetting setting)
    {
        if (index >= Pages.Count)
        {
            return null;
        }
        setting.IsPaginated = index >= 0;
        CellTextLayout layout = (CellTextLayout)Pages[index];
        // Sized as in RenderPageAndGetSize: inches times DPI, rounded up, plus one pixel per side.
        Bitmap bitmap = BitmapFactory.CreateArgbBitmap((int)Math.Ceiling(layout.PageWidthInches * setting.XDpi) + 1, (int)Math.Ceiling(layout.PageHeightInches * setting.YDpi) + 1);
        Graphics graphics = Graphics.FromImage(bitmap);
        graphics.PageUnit = GraphicsUnit.Point;
        graphics.Clear(Color.White);
        graphics.ScaleTransform(setting.XDpi / 96f, setting.YDpi / 96f);
        ChartExportAdapter adapter = (ChartExportAdapter)ChartRenderer;
        adapter.__n19581e27de7ced00ff1ce50b = true;
        ChartRenderer.__n9400f1b21cb527d7fa3d3eab = setting.ChartImageType;
        // bdie is handed to the adapter before drawing, and the same flag later forces the
        // monochrome conversion.
        adapter.__n2c624232cdd221771294dfbb = setting.bdie;
        adapter.__n9400f1b21cb527d7fa3d3eab(layout, graphics);
        // The bitmap resolution is stamped with the requested DPI so saved files report it.
        bitmap.SetResolution((float)setting.XDpi, (float)setting.YDpi);
        ChartRenderer.__n535fa30d7e25dd8a49f15367();
        graphics.Save();
        graphics.Dispose();
        // The result is converted to a dithered monochrome bitmap when the page's sheet setup
        // lpz().whh() is set or the setting's bdie is set. Otherwise the colour bitmap is returned
        // as is.
        if ((layout != null && layout.Book.lpz().whh()) || setting.bdie)
        {
            return MonochromeConverter.ConvertToDitheredMonochrome(bitmap);
        }
        return bitmap;
    }

    /// <summary>
    /// Convert the spreadsheet to images.
    /// </summary>
    /// <param name="setting">The reference of converter setting class.</param>
    /// <returns>The images.</returns>
    internal List<Image> RenderAllPageImages(ConverterSetting setting)
    {
        List<Image> images = new List<Image>();
        // Rendering all pages clears IsPaginated first. Each RenderPageBitmap call then sets it
        // again from its own non-negative index.
        setting.IsPaginated = false;
        Encoder saveFlag = Encoder.SaveFlag;
        EncoderParameters parameters = new EncoderParameters(2);
        parameters.Param[0] = new EncoderParameter(saveFlag, (long)EncoderValue.MultiFrame);
        long compression = (long)EncoderValue.CompressionLZW;
        parameters.Param[1] = new EncoderParameter(Encoder.Compression, compression);
        Bitmap multiFrame = null;
        ImageCodecInfo tiffCodec = null;
        ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
        for (int i = 0; i < encoders.Length - 1; i++)
        {
            if (encoders[i].FormatDescription.ToUpper().Equals(RecordTableEnumerator.b("", 6)))
            {
                tiffCodec = encoders[i];
            }
        }
        int lastSheet = -1;
        // All frames go into one in-memory TIFF. The first page is saved with MultiFrame, each
        // later page is appended with FrameDimensionPage, and the last page triggers a Flush.
        MemoryStream buffer = new MemoryStream();
        for (int pageIndex = 0; pageIndex < Pages.Count; pageIndex++)
        {
            CellTextLayout layout = (CellTextLayout)Pages[pageIndex];
            // lastSheet starts at -1, so the sheet-change notification is skipped for the first
            // page and fires only when lpq() differs from the previous page's.
            if (layout.Book.lpq() != lastSheet && lastSheet != -1)
            {
                ChartRenderer.__n35135aaa6cc23891b40cb3f3();
            }
            if (pageIndex == 0)
            {
                multiFrame = RenderPageBitmap(pageIndex, setting);
                multiFrame.Save(buffer, tiffCodec, parameters);
            }
            else
            {
                parameters.Param[0] = new EncoderParameter(saveFlag, (long)EncoderValue.FrameDimensionPage);
                Bitmap frame = RenderPageBitmap(pageIndex, setting);
                multiFrame.SaveAdd(frame, parameters);
                frame.Dispose();
                frame = null;
            }
            if (pageIndex == Pages.Count - 1)
            {
                parameters.Param[0] = new EncoderParameter(saveFlag, (long)EncoderValue.Flush);
                multiFrame.SaveAdd(parameters);
            }
            lastSheet = layout.Book.lpq();
        }
        // The finished TIFF is reloaded from the buffer as a single multi-frame Image, which
        // becomes the first list entry.
        Image result = Image.FromStream(buffer);
        images.Add(result);
        // multiFrame stays null only when Pages is empty. A blank bitmap, made monochrome if bdie
        // is set, is then appended as the result.
        if (multiFrame == null)
        {
            Bitmap blank = BitmapFactory.CreateArgbBitmap(793, 1122);
            multiFrame = blank;
            if (setting.bdie)
            {
                multiFrame = MonochromeConverter.ConvertToDitheredMonochrome(blank);
            }
            images.Add(multiFrame);
            return images;
        }
        multiFrame.Dispose();
        multiFrame = null;
        return images;
    }

    /// <summary>
    /// Save all pages as a multi-page TIFF or a paged document.
    /// </summary>
    /// <param name="output">Output Stream</param>
    /// <param name="setting">ConverterSetting</param>
    /// <returns>Whether anything was written.</returns>
    internal bool SaveAllPages(Stream output, ConverterSetting setting)
    {
        setting.IsPaginated = false;
        // Passing a null path makes the format come straight from setting.ImageFormat.
        ImageFormat format = ResolveImageFormat(null, setting);
        // The TIFF branch streams frames directly into output: the first page is saved, later
        // pages are appended, and the last page flushes. Every page goes through RenderPageBitmap.
        if (format == ImageFormat.Tiff)
        {
            Encoder saveFlag = Encoder.SaveFlag;
            EncoderParameters parameters = new EncoderParameters(2);
            parameters.Param[0] = new EncoderParameter(saveFlag, (long)EncoderValue.MultiFrame);
            long compression = (long)EncoderValue.CompressionLZW;
            parameters.Param[1] = new EncoderParameter(Encoder.Compression, compression);
            Bitmap multiFrame = null;
            ImageCodecInfo tiffCodec = null;
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            for (int i = 0; i < encoders.Length - 1; i++)
            {
                if (encoders[i].FormatDescription.ToUpper().Equals(RecordTableEnumerator.b("", 3)))
                {
                    tiffCodec = encoders[i];
                }
            }
            int lastSheet = -1;
            for (int pageIndex = 0; pageIndex < Pages.Count; pageIndex++)
            {
                CellTextLayout layout = (CellTextLayout)Pages[pageIndex];
                if (layout.Book.lpq() != lastSheet && lastSheet != -1)
                {
                    ChartRenderer.__n35135aaa6cc23891b40cb3f3();
                }
                if (pageIndex == 0)
                {
                    multiFrame = RenderPageBitmap(pageIndex, setting);
                    multiFrame.Save(output, tiffCodec, parameters);
                }
                else
                {
                    parameters.Param[0] = new EncoderParameter(saveFlag, (long)EncoderValue.FrameDimensionPage);
                    Bitmap frame = RenderPageBitmap(pageIndex, setting);
                    multiFrame.SaveAdd(frame, parameters);
                    frame.Dispose();
                    frame = null;
                }
                if (pageIndex == Pages.Count - 1)
                {
                    parameters.Param[0] = new EncoderParameter(saveFlag, (long)EncoderValue.Flush);
                    multiFrame.SaveAdd(parameters);
                }
                lastSheet = layout.Book.lpq();
            }
            // With no pages, a single blank frame is written instead, so the stream still holds
            // one image. Unlike the normal path, this path does not rewind the output.
            if (multiFrame == null)
            {
                Bitmap blank = BitmapFactory.CreateArgbBitmap(793, 1122);
                multiFrame = blank;
                if (setting.bdie)
                {
                    multiFrame = MonochromeConverter.ConvertToDitheredMonochrome(blank);
                }
                multiFrame.Save(output, tiffCodec, parameters);
                return true;
            }
            output.Position = 0;
            multiFrame.Dispose();
            multiFrame = null;
            return true;
        }
        // Only TIFF and XPS produce output. Any other save format returns false and leaves the
        // stream untouched.
        if (setting.SaveFormat != ArgumentKind2.Xps)
        {
            return false;
        }
        EmfChartRenderer renderer = new EmfChartRenderer();
        ((ChartExporter)renderer).__n9400f1b21cb527d7fa3d3eab = setting.ChartImageType;
        int previousSheet = -1;
        for (int pageIndex = 0; pageIndex < Pages.Count; pageIndex++)
        {
            CellTextLayout layout = (CellTextLayout)Pages[pageIndex];
            // Each page gets the license applied before it is handed to the XPS renderer.
            layout.bbrk(license);
            if (layout.Book.lpq() != previousSheet && previousSheet != -1)
            {
                ((ChartExporter)renderer).__n35135aaa6cc23891b40cb3f3();
            }
            // A full garbage collection runs after every 50 pages (at indexes 50, 100, ...) to
            // bound memory on long workbooks.
            if (pageIndex % 50 == 0 && pageIndex != 0)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            // A page that throws while rendering is skipped silently, so the XPS output can have
            // fewer pages than Pages.
            try
            {
                renderer.__n9400f1b21cb527d7fa3d3eab(layout);
            }
            catch (Exception)
            {
            }
            previousSheet = layout.Book.lpq();
            // afps() is called on the workbook after every page, whether or not the page rendered.
            workbook.afps();
        }
        if (Pages.Count == 0)
        {
            // Fallback page size used when the workbook has no sheets. Otherwise the first sheet's
            // paper dimensions are multiplied by 72; for example, 8.5 x 11 becomes 612 x 792.
            double width = 595.2755905511812;
            double height = 841.8897637795276;
            if (workbook != null && workbook.afos().Count > 0)
            {
                CellFormat11 pageSetup = workbook.afos().tdj(0).lpz();
                CellFilter.GetPaperDimensions(pageSetup, out width, out height);
                width *= 72;
                height *= 72;
            }
            DrawableBase blankPage = new DrawableBase((float)width, (float)height);
            renderer.__n9400f1b21cb527d7fa3d3eab(blankPage);
        }
        ((ChartExporter)renderer).__n535fa30d7e25dd8a49f15367();
        ((ChartSerializer)renderer.__n6f4b6612125fb3a0daecd279()).__nd4735e3a265e16eee03f5971(output);
        output.Position = 0;
        return true;
    }

    /// <summary>
    /// Renders every page to markup and queues its bytes.
    /// </summary>
    internal Queue<byte[]> RenderPagesToByteQueue()
    {
        // Each page is turned into SVG markup by the helper and queued as UTF-8 bytes, one entry
        // per page, in page order.
        ImageEncoderHelper helper = new ImageEncoderHelper();
        Queue<byte[]> queue = new Queue<byte[]>();
        DrawableBase page = null;
        for (int index = 0; index < Pages.Count; index++)
        {
            CellTextLayout layout = (CellTextLayout)Pages[index];
            page = layout;
            // The layout's PaperKind is switched to Svg before conversion, and this change stays
            // on the layout stored in Pages.
            layout.PaperKind = ArgumentKind2.Svg;
            if (index % 50 == 0 && index != 0)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            try
            {
                // page is passed by ref. A page whose conversion throws is dropped, so the queue
                // can be shorter than Pages.
                string markup = helper.__n5feceb66ffc86f38d952786c(ref page, true);
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(markup);
                queue.Enqueue(bytes);
            }
            catch (Exception)
            {
            }
            workbook.afps();
        }
        // With at least one page, the queue is returned as is. Only an empty Pages list leads to
        // the single blank page below.
        if (Pages.Count != 0)
        {
            return queue;
        }
        // The blank page uses the same fallback and first-sheet sizing as AddBlankPage. Its markup
        // is produced with false as the second argument, unlike the real pages.
        double width = 595.2755905511812;
        double height = 841.8897637795276;
        if (workbook != null && workbook.afos().Count > 0)
        {
            CellFormat11 pageSetup = workbook.afos().tdj(0).lpz();
            CellFilter.GetPaperDimensions(pageSetup, out width, out height);
            width *= 72;
            height *= 72;
        }
        DrawableBase blankPage = new DrawableBase((float)width, (float)height);
        string blankMarkup = helper.__n5feceb66ffc86f38d952786c(ref blankPage, false);
        byte[] blankBytes = System.Text.Encoding.UTF8.GetBytes(blankMarkup);
        queue.Enqueue(blankBytes);
        return queue;
    }

    /// <summary>
    /// Lays out the pages of all sheets.
    /// </summary>
    /// <param name="setting">Converter setting information.</param>
    internal void ExportWithSettings(ConverterSetting setting)
    {
        // pageCount is only a throwaway here, since callers of this overload read the layouts from
        // Pages.
        int pageCount = 0;
        ExportSheets(setting, ref pageCount);
    }

    /// <summary>
    /// Lays out the pages of all sheets.
    /// </summary>
    /// <param name="setting">Converter's setting.</param>
    /// <param name="pageCount">Receives the number of pages.</param>
    internal void ExportSheets(ConverterSetting setting, ref int pageCount)
    {
        // The hyperlink table is rebuilt and headerStyle refreshed from afoy() before layout,
        // because both belong to the new pass.
        CollectHyperlinks();
        headerStyle = workbook.afoy();
        SheetPageLayout pageLayout = new SheetPageLayout(workbook);
        foreach (Worksheet2 sheet in workbook.afos())
        {
            // Sheets whose lqk() is false produce no pages. Charts on the remaining sheets are
            // refreshed with gcj() and gez() only when recalculation is on and gbn is false.
            if (!sheet.lqk())
            {
                continue;
            }
            if (sheet.lok() != null && sheet.lok().Count > 0)
            {
                for (int chartIndex = 0; chartIndex < sheet.lok().Count; chartIndex++)
                {
                    if (sheet.lqk() && !sheet.lok().tlb(chartIndex).gbn && setting.IsReCalculateOnConvert)
                    {
                        sheet.lok().tlb(chartIndex).gcj();
                        sheet.lmn.tlb(chartIndex).gez();
                    }
                }
            }
            // Each call appends the sheet's pages to pageLayout.pages, so the list ends up holding
            // all sheets in workbook order.
            pageLayout.InitializeConverter(sheet, setting);
        }
        Pages = new ArrayList();
        int lastSheet = -1;
        int pageNumber = 1;
        for (int index = 0; index < pageLayout.pages.Count; index++)
        {
            PageLayout page = (PageLayout)pageLayout.pages[index];
            // PageLayout.PageNumber is passed to tdj to fetch the page's worksheet.
            Worksheet2 sheet = workbook.afos().tdj(page.PageNumber);
            // Numbering restarts only when the sheet changes and wir() is false, taking the start
            // from wic(). For example, wic() = 5 numbers a three-page sheet 5, 6 and 7; when wir()
            // is true the count simply continues from the previous sheet.
            if (sheet.lpq() != lastSheet && !sheet.lpz().wir())
            {
                pageNumber = sheet.lpz().wic();
            }
            // Every layout gets the total page count and the whole page list, plus this instance
            // for shared state.
            CellTextLayout layout = new CellTextLayout(sheet, page, pageNumber, pageLayout.pages.Count, pageLayout.pages, setting, this);
            pageNumber++;
            lastSheet = sheet.lpq();
            layout.bbrk(license);
            Pages.Add(layout);
        }
        pageCount = pageLayout.pages.Count;
    }

    /// <summary>
    /// Lays out the pages of one worksheet.
    /// </summary>
    /// <param name="sheet">worksheet</param>
    /// <param name="setting">Converter's setting</param>
    internal void CollectPages(Worksheet2 sheet, ConverterSetting setting)
    {
        // Works like ExportSheets for one sheet: InitializeConverter runs for it unconditionally,
        // without the lqk() check or chart refresh.
        CollectHyperlinks();
        headerStyle = workbook.afoy();
        currentSheet = sheet;
        SheetPageLayout pageLayout = new SheetPageLayout(workbook);
        pageLayout.InitializeConverter(sheet, setting);
        Pages = new ArrayList();
        int lastSheet = -1;
        int pageNumber = 1;
        for (int index = 0; index < pageLayout.pages.Count; index++)
        {
            PageLayout page = (PageLayout)pageLayout.pages[index];
            Worksheet2 pageSheet = workbook.afos().tdj(page.PageNumber);
            if (pageSheet.lpq() != lastSheet && !pageSheet.lpz().wir())
            {
                pageNumber = pageSheet.lpz().wic();
            }
            CellTextLayout layout = new CellTextLayout(pageSheet, page, pageNumber, pageLayout.pages.Count, pageLayout.pages, setting, this);
            pageNumber++;
            lastSheet = pageSheet.lpq();
            layout.bbrk(license);
            Pages.Add(layout);
        }
    }

    /// <summary>
    /// Renders the workbook into the file at the given path.
    /// </summary>
    internal void SaveToFile(string path)
    {
        try
        {
            // File.Create overwrites any existing file, and the finally block closes it even when
            // rendering fails.
            outputStream = File.Create(path);
            RenderDocument();
            // Pages is dropped after a successful render, so the per-page methods have nothing to
            // work on afterwards.
            Pages = null;
        }
        catch (Exception ex)
        {
            throw new FormulaException(ErrorCode3.ConversionError, ex.Message);
        }
        finally
        {
            if (outputStream != null)
            {
                outputStream.Close();
            }
        }
    }

    /// <summary>
    /// Save Spread Sheet To Stream
    /// </summary>
    /// <param name="output">output stream</param>
    internal void SaveToStream(Stream output)
    {
        try
        {
            outputStream = output;
            RenderDocument();
            // The caller's stream is rewound only when it supports seeking, and it is never closed
            // here.
            if (outputStream.CanSeek)
            {
                outputStream.Seek(0, SeekOrigin.Begin);
            }
            Pages = null;
        }
        catch (Exception ex)
        {
            throw new FormulaException(ErrorCode3.ConversionError, ex.Message);
        }
    }

    /// <summary>
    /// Collects the cells that the hyperlinks of visible worksheets point at.
    /// </summary>
    private void CollectHyperlinks()
    {
        // Defined names are indexed by aafj(). A later name with the same key overwrites an
        // earlier one.
        Hashtable names = new Hashtable();
        foreach (CellReference4 reference in workbook.afos().tcs())
        {
            names[reference.aafj()] = reference;
        }
        // The table is replaced, not cleared, on each call. Layouts that received the old instance
        // keep seeing the old table.
        hyperlinkCells = new Hashtable();
        for (int sheetIndex = 0; sheetIndex < workbook.afos().Count; sheetIndex++)
        {
            Worksheet2 sheet = workbook.afos().tdj(sheetIndex);
            // Only sheets whose lon() is SheetKind2.Worksheet and whose lqk() is true contribute.
            // Both cell hyperlinks from lpu() and shape hyperlinks from lqp() are collected.
            if (sheet.lon() != SheetKind2.Worksheet || !sheet.lqk())
            {
                continue;
            }
            for (int linkIndex = 0; linkIndex < sheet.lpu().Count; linkIndex++)
            {
                CellAddress2 link = sheet.lpu().atup(linkIndex);
                MapHyperlinkCell(names, link);
            }
            foreach (DrawingShape shape in sheet.lqp())
            {
                CellAddress2 shapeLink = shape.Hyperlink();
                if (shapeLink != null)
                {
                    MapHyperlinkCell(names, shapeLink);
                }
            }
        }
    }

    /// <summary>
    /// Save the cell that a hyperlink points at.
    /// </summary>
    /// <param name="names">Defined names by their name.</param>
    /// <param name="link">The hyperlink.</param>
    private void MapHyperlinkCell(Hashtable names, CellAddress2 link)
    {
        // The lower-cased address is tested for the RecordTableEnumerator.b(…, 9) marker. Without
        // it, the target is treated as a defined name, looked up with the address in its original
        // case.
        string address = link.axbw().ToLower();
        if (address.IndexOf(RecordTableEnumerator.b("", 9)) == -1)
        {
            if (!names.Contains(link.axbw()))
            {
                return;
            }
            CellReference4 reference = (CellReference4)names[link.axbw()];
            CellRange3[] ranges = reference.aafz();
            if (ranges == null || ranges.Length == 0)
            {
                return;
            }
            // Only the first range of the name is used, and its Left() and Top() pick the cell on
            // the sheet given by lqs() of the range's workbook.
            CellRange3 range = ranges[0];
            int sheetIndex = range.Workbook().lqs();
            Cell4 target = workbook.afos().tdj(sheetIndex).loi().agqz(range.Left(), range.Top(), false);
            // If a link is already mapped, the first mapping is kept and later ones are ignored.
            if (hyperlinkCells[link] != null)
            {
                return;
            }
            hyperlinkCells.Add(link, target);
            return;
        }
        // A marked address is split on '!' into a sheet part and a cell part. An empty cell part,
        // or one that still contains the marker, or one that NameValidator.bbkj rejects, is
        // ignored.
        string[] parts = address.Split('!');
        if (parts[1] == null || parts[1] == "")
        {
            return;
        }
        if (parts[1].IndexOf(RecordTableEnumerator.b("", 9)) != -1)
        {
            return;
        }
        if (!NameValidator.bbkj(parts[1]))
        {
            return;
        }
        string sheetName = parts[0];
        // Quotes around the sheet name are removed by dropping the first and last characters, so
        // 'My Sheet' becomes My Sheet. Unknown sheet names are ignored.
        if (sheetName[0] == '\'')
        {
            sheetName = sheetName.Substring(1, sheetName.Length - 2);
        }
        Worksheet2 sheet = workbook.afos().tct(sheetName);
        if (sheet == null)
        {
            return;
        }
        // The marker is stripped from the cell part, and DateConverter.avgo turns the rest into
        // two indexes for agqz. Any exception while parsing or fetching leaves the link unmapped.
        try
        {
            parts[1] = parts[1].Replace(RecordTableEnumerator.b("", 9), "");
            int firstIndex;
            int secondIndex;
            DateConverter.avgo(parts[1], out firstIndex, out secondIndex);
            Cell4 cell = sheet.loi().agqz(firstIndex, secondIndex, false);
            if (hyperlinkCells[link] == null)
            {
                hyperlinkCells.Add(link, cell);
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Write CompoundDocument data to output stream.
    /// </summary>
    /// <param name="document">The CompoundDocument data.</param>
    /// <param name="request">The export request.</param>
    /// <param name="stream">The reference of stream.</param>
    private void WriteCompoundDocument(Document document, ExportRequest request, Stream stream)
    {
        // Installed as the RenderSettings callback. The request supplies the values for the
        // CellOffsetTable before the document is written to the stream.
        FontFactory writer = new FontFactory(false);
        CellOffsetTable table = new CellOffsetTable();
        table.adsk(request.__nef2d127de37b942baad06145(), request.__n4e07408562bedb8b60ce05c1());
        table.adsn(request.__n19581e27de7ced00ff1ce50b());
        table.adso(request.__ne7f6c011776e8db7cd330b54());
        writer.WriteDocument(document, table, stream, false, false);
    }

    /// <summary>
    /// Renders all pages into the output stream.
    /// </summary>
    private void RenderDocument()
    {
        ConverterSetting setting;
        // afph() runs on the workbook first, then a stored setting is used if present, or a new
        // default one if not.
        workbook.afph();
        if (converterSetting == null)
        {
            setting = new ConverterSetting();
        }
        else
        {
            setting = converterSetting;
        }
        // The compound-document callback must be installed before the WorkbookDocument is built
        // around the shared pdfWriter and RenderSettings.
        RenderSettings.__n5feceb66ffc86f38d952786c = new RenderSettings.__n5feceb66ffc86f38d952786c(WriteCompoundDocument);
        ChartRenderer = new WorkbookDocument(pdfWriter, RenderSettings);
        CollectHyperlinks();
        headerStyle = workbook.afoy();
        SheetPageLayout pageLayout = new SheetPageLayout(workbook);
        foreach (Worksheet2 sheet in workbook.afos())
        {
            if (!sheet.lqk())
            {
                continue;
            }
            if (sheet.lok() != null && sheet.lok().Count > 0)
            {
                for (int chartIndex = 0; chartIndex < sheet.lok().Count; chartIndex++)
                {
                    // Charts marked gbn, and sheets whose lqk() is false, are skipped. Otherwise
                    // charts are recalculated (gcj, gez) when the setting asks for it, or get
                    // gbz() when it does not.
                    if (!sheet.lqk() || sheet.lok().tlb(chartIndex).gbn)
                    {
                        continue;
                    }
                    if (setting.IsReCalculateOnConvert)
                    {
                        sheet.lok().tlb(chartIndex).gcj();
                        sheet.lmn.tlb(chartIndex).gez();
                    }
                    else
                    {
                        sheet.lmn.tlb(chartIndex).gbz();
                    }
                }
            }
            // lpy() runs on each visible sheet right before its pages are laid out.
            sheet.lpy();
            pageLayout.InitializeConverter(sheet, setting);
        }
        int lastSheet = -1;
        int pageNumber = 1;
        for (int index = 0; index < pageLayout.pages.Count; index++)
        {
            PageLayout page = (PageLayout)pageLayout.pages[index];
            // The sheet change here is detected by comparing PageLayout.PageNumber with the
            // previous page, not by lpq(). Collection runs every 200 pages.
            if (page.PageNumber != lastSheet && lastSheet != -1)
            {
                ChartRenderer.__n35135aaa6cc23891b40cb3f3();
            }
            if (index % 200 == 0 && index != 0)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            Worksheet2 sheet = workbook.afos().tdj(page.PageNumber);
            if (page.PageNumber != lastSheet && !sheet.lpz().wir())
            {
                pageNumber = sheet.lpz().wic();
            }
            CellTextLayout layout = new CellTextLayout(sheet, page, pageNumber, pageLayout.pages.Count, pageLayout.pages, setting, this);
            layout.bbrk(license);
            pageNumber++;
            // Every layout receives the same Hashtable instances that ApplyHyperlinkLabels reads
            // after this loop, so those tables are shared across all pages.
            layout.ActiveCells = hyperlinkCells;
            layout.FormatTable = formatTable;
            layout.ImageTable = linkedCells;
            layout.CellText = labelTexts;
            layout.BrushTable = labelShapes;
            // The renderer is told per page whether to render in monochrome: the sheet's
            // lpz().whh() or the setting's bdie.
            ChartRenderer.__n6f4b6612125fb3a0daecd279(sheet.lpz().whh() || setting != null && setting.bdie);
            ChartRenderer.__n9400f1b21cb527d7fa3d3eab(layout);
            lastSheet = page.PageNumber;
            // After each page the writer is pointed at outputStream again and alje() runs, so page
            // output reaches the stream as the loop proceeds rather than all at the end.
            pdfWriter.aljd(outputStream);
            pdfWriter.alje();
            workbook.afps();
        }
        // A workbook with no printable pages still gets one blank page, so the document is never
        // empty.
        if (pageLayout.pages.Count == 0)
        {
            AddBlankPage((WorkbookDocument)ChartRenderer);
        }
        // Labels are fixed up after all pages are rendered and before the renderer is finished,
        // because their page positions come from the shared tables.
        ApplyHyperlinkLabels();
        ChartRenderer.__n535fa30d7e25dd8a49f15367();
        pdfWriter.aljd(outputStream);
        pdfWriter.Close();
        // Both objects are discarded, so a second RenderDocument or CollectPageColRows call on
        // this instance has no writer to use.
        pdfWriter = null;
        ChartRenderer = null;
    }

    /// <summary>
    /// Lays out all visible sheets and returns the column and row ranges of their pages.
    /// </summary>
    internal List<Dictionary<int, PageColRow>> CollectPageColRows()
    {
        List<Dictionary<int, PageColRow>> result = new List<Dictionary<int, PageColRow>>();
        workbook.afph();
        ConverterSetting setting;
        if (converterSetting == null)
        {
            setting = new ConverterSetting();
        }
        else
        {
            setting = converterSetting;
        }
        RenderSettings.__n5feceb66ffc86f38d952786c = new RenderSettings.__n5feceb66ffc86f38d952786c(WriteCompoundDocument);
        ChartRenderer = new WorkbookDocument(pdfWriter, RenderSettings);
        CollectHyperlinks();
        headerStyle = workbook.afoy();
        SheetPageLayout pageLayout = new SheetPageLayout(workbook);
        foreach (Worksheet2 sheet in workbook.afos())
        {
            if (!sheet.lqk())
            {
                continue;
            }
            if (sheet.lok() != null && sheet.lok().Count > 0)
            {
                for (int chartIndex = 0; chartIndex < sheet.lok().Count; chartIndex++)
                {
                    // Unlike RenderDocument, charts here always get gbz() and are never
                    // recalculated, whatever the setting says.
                    if (sheet.lqk() && !sheet.lok().tlb(chartIndex).gbn)
                    {
                        sheet.lok().tlb(chartIndex).gbz();
                    }
                }
            }
            pageLayout.InitializeConverter(sheet, setting);
            // After each visible sheet is laid out, its pageColRows is taken if not null. The list
            // therefore holds at most one entry per visible sheet, in workbook order.
            Dictionary<int, PageColRow> colRows = pageLayout.pageColRows;
            if (colRows != null)
            {
                result.Add(colRows);
            }
        }
        // The renderer is finished and the writer closed even though no page was sent to it, and
        // both are then dropped.
        ChartRenderer.__n535fa30d7e25dd8a49f15367();
        pdfWriter.Close();
        pdfWriter = null;
        ChartRenderer = null;
        return result;
    }

    /// <summary>
    /// Adds a blank page sized like the first sheet's paper.
    /// </summary>
    /// <param name="document">The document being written.</param>
    private void AddBlankPage(WorkbookDocument document)
    {
        // Same sizing rule as the blank pages elsewhere: fixed fallback values unless a first
        // sheet exists, whose paper dimensions are multiplied by 72.
        double width = 595.2755905511812;
        double height = 841.8897637795276;
        if (workbook != null && workbook.afos().Count > 0)
        {
            CellFormat11 pageSetup = workbook.afos().tdj(0).lpz();
            CellFilter.GetPaperDimensions(pageSetup, out width, out height);
            width *= 72;
            height *= 72;
        }
        DrawableBase blankPage = new DrawableBase((float)width, (float)height);
        ChartRenderer.__n9400f1b21cb527d7fa3d3eab(blankPage);
    }

    /// <summary>
    /// Renames the linked labels and records where they are placed.
    /// </summary>
    private void ApplyHyperlinkLabels()
    {
        // Runs only for a WorkbookDocument renderer with at least one entry in linkedCells.
        if (!(ChartRenderer is WorkbookDocument))
        {
            return;
        }
        if (linkedCells == null || linkedCells.Count <= 0)
        {
            return;
        }
        foreach (object key in linkedCells.Keys)
        {
            Cell4 cell = (Cell4)linkedCells[key];
            // Cells without a non-empty text entry are skipped. The text must be "page_x_y"; for
            // example, "3_120.5_48" gives page 3 at point (120.5, 48), and any other shape makes
            // the parse throw.
            string text = (string)labelTexts[cell];
            if (text == null || text.Length <= 0)
            {
                continue;
            }
            string[] parts = text.Split('_');
            int pageIndex = int.Parse(parts[0]);
            float x = float.Parse(parts[1]);
            float y = float.Parse(parts[2]);
            LabelShape label = (LabelShape)labelShapes[key];
            WorkbookDocument document = (WorkbookDocument)ChartRenderer;
            // Every series item whose __nb17ef6d19c7a5b1ee83b907c() equals the label's
            // __n5ef6fdf32513aa7cd11f72be() is given the cell's text.
            foreach (SeriesItem item in document.__n9400f1b21cb527d7fa3d3eab().__n2c624232cdd221771294dfbb().__n5feceb66ffc86f38d952786c)
            {
                if (item.__nb17ef6d19c7a5b1ee83b907c() == label.__n5ef6fdf32513aa7cd11f72be())
                {
                    item.__nb17ef6d19c7a5b1ee83b907c((string)labelTexts[cell]);
                }
            }
            label.__n5ef6fdf32513aa7cd11f72be();
            label.__n454f63ac30c8322997ef025e((string)labelTexts[cell]);
            // The location is recorded under the label's __n5ef6fdf32513aa7cd11f72be() value as
            // read after __n454f63ac30c8322997ef025e has been applied.
            document.__n9400f1b21cb527d7fa3d3eab().__n2c624232cdd221771294dfbb().__n6b86b273ff34fce19d6b804e[label.__n5ef6fdf32513aa7cd11f72be()] = new ShapeLocation(pageIndex, new PointF(x, y));
        }
    }
}
