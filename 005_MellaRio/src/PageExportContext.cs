/*
 * Turns a workbook's sheets into a list of pages and draws them. The pages go to a bitmap, a
 * caller's Graphics, a printer page, a stream, a file, or one multi-frame TIFF. LoadPages,
 * AddSheetPages or ExportPages must fill Pages before any per-page method runs; those methods
 * treat an index at or past Pages.Count as "no page". RenderToOutput is different: it collects and
 * draws every page straight into outputStream through pageBuffer, one segment per page.
 * OpenOutputFile and SetOutputStream call it and then set Pages to null. The page methods cast the
 * field ᜐ to a renderer type, so ᜐ must hold a compatible object when they run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;

/// <summary>
/// The workbook's page export: lays out its sheets as pages and writes them as images, to a file,
/// a stream or a printer. (It stood under the name RenderContext3, which some 90 painter and
/// renderer files give the drawing surface RenderContext.)
/// </summary>
internal partial class PageExportContext
{
    #region Fields

    internal const Int32 MaxColumnIndex = 16383;
    internal const Int32 DefaultBitDepth = 8;
    private Workbook2 workbook;
    private WorkbookContext4 workbookContext;
    private SheetContext3 currentSheet;

    private Hashtable objectTable;
    private Stream outputStream;
    private double[] scale;
    private ChartSeries chartSeries;
    private Int32 indexOffset;
    private SizeF pageSize;

    private Hashtable namedRanges;
    private Hashtable linkShapes;
    private Hashtable linkTargets;
    private Hashtable linkSources;

    private Hashtable bookmarks;
    private ArrayList sheetList;
    /// <summary>
    /// Starts as null but the constructor replaces it with an empty list. LoadPages and
    /// AddSheetPages replace it again, and OpenOutputFile and SetOutputStream set it back to null.
    /// </summary>
    internal ArrayList Pages = null;
    /// <summary>
    /// RenderToOutput and GetPageColRowMaps close this buffer and set it to null when they finish,
    /// so a new one exists only from the constructor.
    /// </summary>
    private RecordBufferStream pageBuffer;
    internal sprᾊ pdfOptions;
    private ConverterSetting converterSetting;
    #endregion

    #region Constructors

    internal PageExportContext(Workbook2 A_0)
        : this(A_0, null)
    {
    }

    internal Hashtable RowCache = new Hashtable();
    internal Hashtable ColumnCache = new Hashtable();

    /// <summary>
    /// A_1 may be null. RenderToOutput and GetPageColRowMaps then fall back to a default
    /// ConverterSetting, and the recalculation block below is skipped.
    /// </summary>
    internal PageExportContext(Workbook2 A_0, ConverterSetting A_1)
    {
        converterSetting = A_1;
        workbook = A_0;

        // The value read through mdh() is kept in showFormulas and written back after olb() and
        // ola().ᜠ() run. The setting is therefore the same before and after the recalculation
        // steps.
        if (converterSetting != null && converterSetting.IsReCalculateOnConvert)
        {
            bool showFormulas = A_0.ᜧ().mdh();
            A_0.ᜧ().ᜅ(false);
            A_0.olb();
            A_0.ola().ᜠ();
            A_0.ᜧ().ᜅ(showFormulas);
        }

        workbookContext = A_0.ola();
        scale = new double[] { 1d, 1d };
        chartSeries = A_0.ola().jvh();
        objectTable = new Hashtable();
        pageSize = new SizeF(0, 0);

        // Worked example: if ᝂ() returns 3 and ᝌ() returns 4, indexOffset becomes -(3 + 4 + 2) =
        // -9.
        indexOffset = -(A_0.ola().ᝂ() + A_0.ola().ᝌ() + 2);
        pdfOptions = new sprᾊ();
        pdfOptions.ᜀ(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfCompressionCore.BestCompression);
        pdfOptions.ᜀ(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore.BestCompression);
        pageBuffer = new RecordBufferStream();

        // Any failure while reading or casting these four preference values is swallowed. The
        // options then keep whatever values they had before the failing call.
        try
        {
            pdfOptions.ᜅ((string)A_0.ᜦ().ᜀ("MellaRio.Preferences.Valid").ᜎ());
            pdfOptions.ᜀ((string)A_0.ᜦ().ᜀ("MellaRio.Preferences.CompSupport").ᜎ());
            pdfOptions.ᜁ((string)A_0.ᜦ().ᜀ("MellaRio.Preferences.DebugSupport").ᜎ());
            pdfOptions.ᜃ((string)A_0.ᜦ().ᜀ("MellaRio.Preferences.SpreadsheetSupport").ᜎ());
        }
        catch
        {
        }

        sheetList = new ArrayList();
        Pages = new ArrayList();

        linkSources = new Hashtable();
        linkTargets = new Hashtable();
        bookmarks = new Hashtable();
        linkShapes = new Hashtable();
    }

    #endregion

    /// <summary>
    /// Picks the format from the extension of A_0, compared in lower case, so "Report.PNG" gives
    /// Png. A null name, an empty name or an unknown extension such as ".txt" all fall back to
    /// A_1.ImageFormat. WriteImageToStream passes "" on purpose, so its format always comes from
    /// the settings.
    /// </summary>
    private ImageFormat GetImageFormat(string A_0, ConverterSetting A_1)
    {
        if (A_0 != null)
        {
            String extension = Path.GetExtension(A_0);
            if (extension != null)
            {
                String key;
                switch (key = extension.ToLower())
                {
                    case ".bmp":
                    {
                        return ImageFormat.Bmp;
                    }

                    case ".emf":
                    {
                        return ImageFormat.Emf;
                    }

                    case ".jpg":
                    case ".jpeg":
                    {
                        return ImageFormat.Jpeg;
                    }

                    case ".png":
                    {
                        return ImageFormat.Png;
                    }

                    case ".gif":
                    {
                        return ImageFormat.Gif;
                    }

                    case ".tif":
                    case ".tiff":
                    {
                        return ImageFormat.Tiff;
                    }
                }
            }
        }
        else
        {
            return A_1.ImageFormat;
        }

        return A_1.ImageFormat;
    }

    /// <summary>
    /// Renders the page into a throwaway white bitmap only to learn its pixel size, and returns it
    /// as [width, height]. It returns null when A_0 is past the last page. With ᜌ = 2.5 and XDpi =
    /// 96, the width is ceil(240) + 1 = 241 pixels.
    /// </summary>
    internal Int32[] MeasurePage(Int32 A_0, Stream A_1, ConverterSetting A_2)
    {
        Int32[] retVal = new Int32[] { 1, 1 };

        try
        {
            if (A_0 >= Pages.Count)
            {
                return null;
            }

            A_2.IsPaginated = A_0 >= 0;
            spr᩻ page = (spr᩻)Pages[A_0];
            Bitmap chartImage = DeviceSettings.ᜀ((int)Math.Ceiling(page.ᜌ * A_2.XDpi) + 1, (int)Math.Ceiling(page.ᜍ * A_2.YDpi) + 1);
            retVal[0] = chartImage.Size.Width;
            retVal[1] = chartImage.Size.Height;
            Graphics g = Graphics.FromImage(chartImage);
            g.Clear(Color.White);
            PageRenderer renderer = (PageRenderer)ᜐ;
            ((IChartRenderer)renderer).ᜆ = A_2.ChartImageType;
            renderer.ᜀ((IDrawingElement)page, g);
            ᜐ.ᜄ();
            chartImage.Dispose();
            chartImage = null;
            g.Save();
            g.Dispose();
            // A_1 is only rewound here and never written. Any exception, including one from the
            // cast of ᜐ, surfaces as a FormulaException carrying ErrorCode2.ᜄ and the original
            // message.
            A_1.Seek(0, SeekOrigin.Begin);
            return retVal;
        }
        catch (Exception A_3)
        {
            throw new FormulaException(ErrorCode2.ᜄ, A_3.Message);
        }
    }

    /// <summary>
    /// Uses A_0 directly as a list index, unlike the raster branches of WriteImageToStream. An
    /// index at or past Pages.Count writes nothing and returns without error.
    /// </summary>
    internal void WritePageToStream(int A_0, Stream A_1, ConverterSetting A_2)
    {
        try
        {
            if (A_0 >= Pages.Count)
            {
                return;
            }

            A_2.IsPaginated = A_0 >= 0;
            spr᩻ page = (spr᩻)Pages[A_0];
            PageDrawer.ᜀ(page, A_1, ᜐ, A_2);
        }
        catch (Exception A_3)
        {
            throw new FormulaException(ErrorCode2.ᜄ, A_3.Message);
        }
    }

    /// <summary>
    /// The format comes only from A_1, because GetImageFormat gets an empty name. EMF goes through
    /// WritePageToStream with A_0 as a list index. The raster formats go through GetPageBitmap with
    /// its remapping turned on, so A_0 is first matched against gwu() values.
    /// </summary>
    internal void WriteImageToStream(int A_0, ConverterSetting A_1, Stream A_2)
    {
        Bitmap dib = null;
        Bitmap image = null;

        ImageFormat format = GetImageFormat("", A_1);
        if (format == ImageFormat.Emf)
        {
            WritePageToStream(A_0, A_2, A_1);
            A_2.Position = 0;
            return;
        }
        else if (format == ImageFormat.Jpeg)
        {
            image = GetPageBitmap(A_0, A_1, true);
            // GetPageBitmap returns null when the page index is out of range. In that case nothing
            // is written and the stream is left untouched.
            if (image != null)
            {
                DeviceSettings.ᜀ(image, A_2, A_1.JPEGQuality);
                image.Dispose();
                image = null;
            }
            return;
        }
        else if (format == ImageFormat.Bmp || format == ImageFormat.Png || format == ImageFormat.Gif)
        {
            dib = GetPageBitmap(A_0, A_1, true);
            if (dib != null)
            {
                dib.Save(A_2, format);
                A_2.Position = 0;
                dib.Dispose();
                dib = null;
            }
            return;
        }
        else if (format == ImageFormat.Tiff)
        {
            // These are the standard GDI+ TIFF settings: SaveFlag 18 is EncoderValue.MultiFrame
            // and Compression 2 is CompressionLZW. Here they produce a single-frame TIFF of one
            // page.
            Encoder enc = Encoder.SaveFlag;
            EncoderParameters param = new EncoderParameters(2);
            param.Param[0] = new EncoderParameter(enc, 18L);
            long val = 0;

            val = 2L;

            param.Param[1] = new EncoderParameter(Encoder.Compression, val);

            image = null;
            ImageCodecInfo info = null;
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageEncoders();
            // Keeps the last encoder in the scanned range whose description equals "TIFF" in upper
            // case.
            for (Int32 i = 0; i < encoders.Length - 1; ++i)
            {
                if (encoders[i].FormatDescription.ToUpper().Equals("TIFF"))
                {
                    info = encoders[i];
                }
            }

            image = GetPageBitmap(A_0, A_1, true);
            image.Save(A_2, info, param);
            image.Dispose();
            image = null;
            return;
        }
        else if (A_1.SaveFormat == BiffRecordType.ᜏ)
        {
            EmfChartWriter writer = new EmfChartWriter();
            ((IChartRenderer)writer).ᜆ = A_1.ChartImageType;
            spr᩻ page = (spr᩻)Pages[A_0];
            writer.ᜀ((IDrawingElement)page);
            ((IChartRenderer)writer).ᜄ();
            ((PageStreamWriter)writer.ᜁ()).ᜀ(A_2);
            A_2.Position = 0;
        }
    }

    /// <summary>
    /// First Page : Page = 0
    /// Last Page : Page = Pages.Count-1
    /// </summary>
    /// <param name="A_0">Page number to print</param>
    /// <param name="A_1">File name of the out put.</param> 
    internal void WritePageToFile(Int32 A_0, String A_1, ConverterSetting A_2)
    {
        // FileMode.Create overwrites an existing file of the same name. The format still comes
        // from A_2, not from the file's extension.
        FileStream A_3 = new FileStream(A_1, FileMode.Create);
        WriteImageToStream(A_0, A_2, A_3);
        A_3.Flush();
        A_3.Close();
    }

    /// <summary>
    /// First Page : Page = 0
    /// Last Page : Page = Pages.Count-1
    /// </summary>
    /// <param name="A_0">Page number to print</param>
    /// <param name="A_2">Graphics context of the printerdocument</param>
    /// <returns>True if the printer has to print another page, else false</returns>
    internal bool PrintPage(int A_0, ConverterSetting A_1, PrintPageEventArgs A_2)
    {
        // The printer's Graphics is switched to points and cleared before the empty-list check. An
        // empty workbook therefore still yields one blank printed page.
        var g = A_2.Graphics;
        g.PageUnit = GraphicsUnit.Point;
        g.Clear(Color.White);

        if (Pages.Count == 0)
        {
            return false;
        }

        spr᩻ currentPage = (spr᩻)Pages[A_0];
        // ᜐ.ᜈ() is called only when this page's ᜩ() differs from the previous page's. It is never
        // called for page 0.
        if (A_0 > 0)
        {
            spr᩻ oldPage = (spr᩻)Pages[A_0 - 1];
            if (oldPage.WorkbookContext3.ᜩ() != currentPage.WorkbookContext3.ᜩ())
            {
                ᜐ.ᜈ();
            }
        }

        PageRenderer renderer = (PageRenderer)ᜐ;
        renderer.ᜈ = true;
        renderer.ᜀ((IDrawingElement)currentPage, g);
        ᜐ.ᜄ();

        // Returning true for every page but the last lets a PrintDocument handler set HasMorePages
        // from the result. For example, with 3 pages, indices 0 and 1 return true and index 2
        // returns false.
        if (A_0 >= Pages.Count - 1)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Draws onto a Graphics owned by the caller, who keeps it and must dispose it. Drawing is in
    /// points, scaled by XDpi/96 and YDpi/96, so XDpi = 192 doubles the drawing horizontally.
    /// </summary>
    internal bool DrawPage(int A_0, ConverterSetting A_1, Graphics A_2)
    {
        try
        {
            spr᩻ page = null;
            if (A_0 >= Pages.Count)
            {
                return false;
            }

            A_1.IsPaginated = A_0 >= 0;
            page = (spr᩻)Pages[A_0];
            A_2.PageUnit = GraphicsUnit.Point;

            A_2.Clear(Color.White);
            A_2.ScaleTransform(A_1.XDpi / 96f, A_1.YDpi / 96f);
            PageRenderer renderer = (PageRenderer)ᜐ;
            renderer.ᜀ((IDrawingElement)page, A_2);
            ((IChartRenderer)renderer).ᜄ();
            A_2.Save();
            return true;
        }
        catch (Exception A_3)
        {
            throw new FormulaException(ErrorCode2.ᜄ, A_3.Message);
        }
    }

    /// <summary>
    /// With A_2 true, A_0 is matched against each page's WorkbookContext3.gwu(), and the first
    /// match's list index is used. If nothing matches, A_0 is used unchanged as a list index.
    /// Example: if pages 0–2 report gwu() = 0 and page 3 reports 1, asking for 1 renders page 3.
    /// </summary>
    internal Bitmap GetPageBitmap(Int32 A_0, ConverterSetting A_1, Boolean A_2)
    {
        if (A_2)
        {
            for (int i = 0; i < Pages.Count; i++)
            {
                if (A_0 == ((spr᩻)Pages[i]).WorkbookContext3.gwu())
                {
                    A_0 = i;
                    break;
                }
            }
        }

        return CreatePageBitmap(A_0, A_1);
    }

    /// <summary>
    /// The bitmap size follows the same ceil-plus-one rule as MeasurePage. Drawing uses points
    /// scaled by XDpi/96, and the bitmap's resolution is then set to the settings' DPI. The caller
    /// owns the returned bitmap and must dispose it. A_0 past the last page gives null.
    /// </summary>
    internal Bitmap CreatePageBitmap(Int32 A_0, ConverterSetting A_1)
    {
        spr᩻ currentPage = null;
        if (A_0 >= Pages.Count)
        {
            return null;
        }

        A_1.IsPaginated = A_0 >= 0;
        currentPage = (spr᩻)Pages[A_0];
        Bitmap retVal2 = DeviceSettings.ᜀ((int)Math.Ceiling(currentPage.ᜌ * A_1.XDpi) + 1, (int)Math.Ceiling(currentPage.ᜍ * A_1.YDpi) + 1);
        Graphics g = Graphics.FromImage(retVal2);

        g.PageUnit = GraphicsUnit.Point;

        g.Clear(Color.White);
        g.ScaleTransform(A_1.XDpi / 96f, A_1.YDpi / 96f);
        PageRenderer renderer = (PageRenderer)ᜐ;
        renderer.ᜈ = true;
        ((IChartRenderer)renderer).ᜆ = A_1.ChartImageType;
        renderer.ᜇ = A_1.ᜋ;
        renderer.ᜀ((IDrawingElement)currentPage, g);
        retVal2.SetResolution((float)A_1.XDpi, (float)A_1.YDpi);
        ((IChartRenderer)renderer).ᜄ();
        g.Save();
        g.Dispose();

        // The bitmap goes through BitmapConverter.ᜀ when the page's ᝇ().ᜐ() is true or when A_1.ᜋ
        // is set. Otherwise the raw bitmap is returned.
        if (currentPage != null && currentPage.WorkbookContext3.ᝇ().ᜐ())
        {
            return BitmapConverter.ᜀ(retVal2);
        }

        if (A_1.ᜋ)
        {
            return BitmapConverter.ᜀ(retVal2);
        }

        return retVal2;
    }

    /// <summary>
    /// Encodes every page as one frame of a single TIFF in memory. It returns a one-element list
    /// holding the image read back from that stream. With no pages, the list holds one blank bitmap
    /// of 793 by 1122 instead. GetImageFormat's result is discarded here.
    /// </summary>
    internal List<Image> RenderAllPages(ConverterSetting A_0)
    {
        List<Image> bmps = new List<Image>();
        A_0.IsPaginated = false;
        GetImageFormat((string)null, A_0);

        // Frames are written in the standard GDI+ order: Save with MultiFrame (18), SaveAdd with
        // FrameDimensionPage (23) for later pages, and SaveAdd with Flush (20) after the last one.
        // With a single page, the flush follows the first Save in the same pass.
        Encoder encoder = Encoder.SaveFlag;
        EncoderParameters encoderParams = new EncoderParameters(2);
        encoderParams.Param[0] = new EncoderParameter(encoder, 18L);
        long byteValue = 0;

        byteValue = 2L;

        encoderParams.Param[1] = new EncoderParameter(Encoder.Compression, byteValue);

        Bitmap dib = null;
        Int32 count = 0;
        ImageCodecInfo info = null;
        ImageCodecInfo[] encoders;
        encoders = ImageCodecInfo.GetImageEncoders();
        for (Int32 i = 0; i < encoders.Length - 1; ++i)
        {
            if (encoders[i].FormatDescription.ToUpper().Equals("TIFF"))
            {
                info = encoders[i];
            }
        }

        Int32 p = -1;
        // The stream is left open because an Image created by Image.FromStream needs its stream
        // for as long as the image is used.
        MemoryStream ms = new MemoryStream();
        for (Int32 i = 0; i < Pages.Count; ++i)
        {
            spr᩻ page = (spr᩻)Pages[i];

            // p starts at -1, so ᜐ.ᜈ() runs only on a change of ᜩ() between consecutive pages,
            // never before the first.
            if (page.WorkbookContext3.ᜩ() != p && p != -1)
            {
                ᜐ.ᜈ();
            }

            if (count == 0)
            {
                dib = CreatePageBitmap(i, A_0);
                dib.Save(ms, info, encoderParams);
            }
            else
            {
                encoderParams.Param[0] = new EncoderParameter(encoder, 23L);
                var p3 = CreatePageBitmap(i, A_0);
                dib.SaveAdd(p3, encoderParams);
                p3.Dispose();
                p3 = null;
            }

            if (count == Pages.Count - 1)
            {
                encoderParams.Param[0] = new EncoderParameter(encoder, 20L);
                dib.SaveAdd(encoderParams);
            }

            count += 1;
            p = page.WorkbookContext3.ᜩ();
        }

        if (dib != null)
        {
            Image image = Image.FromStream(ms);
            bmps.Add(image);
            dib.Dispose();
            dib = null;
            return bmps;
        }

        Bitmap blank = DeviceSettings.ᜀ(793, 1122);
        dib = blank;
        if (A_0.ᜋ)
        {
            dib = BitmapConverter.ᜀ(blank);
        }

        bmps.Add(dib);
        return bmps;
    }

    /// <summary>
    /// Returns false without writing when the settings format is neither TIFF nor SaveFormat ᜏ. The
    /// ᜏ path writes all pages through one EmfChartWriter. The TIFF path writes a multi-frame TIFF
    /// straight to A_0, following the same frame sequence as RenderAllPages.
    /// </summary>
    internal Boolean WriteAllPages(Stream A_0, ConverterSetting A_1)
    {
        A_1.IsPaginated = false;
        ImageFormat format = GetImageFormat((string)null, A_1);
        if (format != ImageFormat.Tiff)
        {
            if (A_1.SaveFormat != BiffRecordType.ᜏ)
            {
                return false;
            }

            EmfChartWriter writer = new EmfChartWriter();
            ((IChartRenderer)writer).ᜆ = A_1.ChartImageType;
            Int32 lastSheet = -1;
            for (Int32 i = 0; i < Pages.Count; ++i)
            {
                spr᩻ page = (spr᩻)Pages[i];
                if (page.WorkbookContext3.ᜩ() != lastSheet && lastSheet != -1)
                {
                    ((IChartRenderer)writer).ᜈ();
                }

                // Forces a garbage collection and waits for finalizers after every 50 pages, at i
                // = 50, 100, and so on.
                if (i % 50 == 0 && i != 0)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }

                // An exception while writing one page is swallowed, so that page is dropped and
                // the rest are still written.
                try
                {
                    writer.ᜀ((IDrawingElement)page);
                }
                catch (Exception)
                {
                }

                lastSheet = page.WorkbookContext3.ᜩ();
                workbook.ᜎ();
            }

            // With no pages, a single empty page is written. Its size defaults to the two
            // constants, or comes from PatternMapper applied to the first sheet's ᝇ(), multiplied
            // by 72.
            if (Pages.Count == 0)
            {
                double leftMargn = 595.2755905511812d;
                double rightMag = 841.8897637795276d;
                if (workbook != null)
                {
                    if (workbook.ola().Count > 0)
                    {
                        CellReader v = workbook.ola().ᜊ(0).ᝇ();
                        PatternMapper.ᜀ(v, out leftMargn, out rightMag);
                        leftMargn *= 72;
                        rightMag *= 72;
                    }
                }

                __nedbbd72be187ecf18b35e718 emptyPage = new __nedbbd72be187ecf18b35e718((float)leftMargn, (float)rightMag);
                writer.ᜀ((IDrawingElement)emptyPage);
            }

            ((IChartRenderer)writer).ᜄ();
            ((PageStreamWriter)writer.ᜁ()).ᜀ(A_0);
            A_0.Position = 0;
            return true;
        }

        Encoder encoder = Encoder.SaveFlag;
        EncoderParameters encoderParams = new EncoderParameters(2);
        encoderParams.Param[0] = new EncoderParameter(encoder, 18L);
        long byteValue = 0;

        byteValue = 2L;

        encoderParams.Param[1] = new EncoderParameter(Encoder.Compression, byteValue);

        Bitmap dib = null;
        Int32 count = 0;
        ImageCodecInfo info = null;
        ImageCodecInfo[] encoders;
        encoders = ImageCodecInfo.GetImageEncoders();
        for (Int32 i = 0; i < encoders.Length - 1; ++i)
        {
            if (encoders[i].FormatDescription.ToUpper().Equals("TIFF"))
            {
                info = encoders[i];
            }
        }

        Int32 p = -1;
        for (Int32 i = 0; i < Pages.Count; ++i)
        {
            spr᩻ page = (spr᩻)Pages[i];

            if (page.WorkbookContext3.ᜩ() != p && p != -1)
            {
                ᜐ.ᜈ();
            }

            if (count == 0)
            {
                dib = CreatePageBitmap(i, A_1);
                dib.Save(A_0, info, encoderParams);
            }
            else
            {
                encoderParams.Param[0] = new EncoderParameter(encoder, 23L);
                var g = CreatePageBitmap(i, A_1);
                dib.SaveAdd(g, encoderParams);
                g.Dispose();
                g = null;
            }

            if (count == Pages.Count - 1)
            {
                encoderParams.Param[0] = new EncoderParameter(encoder, 20L);
                dib.SaveAdd(encoderParams);
            }

            count += 1;
            p = page.WorkbookContext3.ᜩ();
        }

        if (dib != null)
        {
            A_0.Position = 0;
            dib.Dispose();
            dib = null;
            return true;
        }

        // With no pages, one blank bitmap of 793 by 1122 is saved as the TIFF content, converted
        // first when A_1.ᜋ is set.
        Bitmap blank = DeviceSettings.ᜀ(793, 1122);
        dib = blank;
        if (A_1.ᜋ)
        {
            dib = BitmapConverter.ᜀ(blank);
        }

        dib.Save(A_0, info, encoderParams);
        return true;
    }

    /// <summary>
    /// Same as LoadPages for callers that do not need the page count.
    /// </summary>
    internal void ExportPages(ConverterSetting A_0)
    {
        Int32 a = 0;
        LoadPages(A_0, ref a);
    }

    /// <summary>
    /// used for imaging
    /// </summary>
    internal void LoadPages(ConverterSetting A_0, ref Int32 A_1)
    {
        Int32 lastSheet = 0;
        Int32 lastGroup = 0;
        Int32 pageIndex = 0;
        AdjustChartDataRelatedNamedRange();
        chartSeries = workbook.olc();
        ChartCollector pkr = new ChartCollector(workbook);

        foreach (SheetContext3 n in workbook.ola())
        {
            if (!n.ᜱ())
            {
                continue;
            }

            if (n.ᜠ() != null && n.ᜠ().Count > 0)
            {
                for (Int32 i = 0; i < n.ᜠ().Count; ++i)
                {
                    if (n.ᜱ() && !n.ᜠ().ᜀ(i).IsActive && A_0.IsReCalculateOnConvert)
                    {
                        n.ᜠ().ᜀ(i).etl();
                        n.guk.ᜀ(i).ᜪ();
                    }
                }
            }

            pkr.ᜀ(n, A_0);
        }

        Pages = new ArrayList();
        lastSheet = -1;
        lastGroup = 1;
        pageIndex = 0;
        while (pageIndex < pkr.ᜢ.Count)
        {
            CellInfo2 p = (CellInfo2)pkr.ᜢ[pageIndex];
            SheetContext3 n = workbook.ola().ᜊ(p.ᜀ);

            // The running number passed to each spr᩻ restarts at ᝇ().ᜰ() on the first item of a
            // new sheet, unless ᝇ().ᜪ() is true. Example: a sheet with ᜰ() = 1 and three items
            // gives 1, 2, 3. A following sheet with ᜪ() true continues at 4; with ᜪ() false and
            // ᜰ() = 1, it restarts at 1.
            if (n.ᜩ() != lastSheet && !n.ᝇ().ᜪ())
            {
                lastGroup = n.ᝇ().ᜰ();
            }

            spr᩻ pg = new spr᩻(n, p, lastGroup, pkr.ᜢ.Count, pkr.ᜢ, A_0, this);
            lastGroup += 1;
            lastSheet = n.ᜩ();
            Pages.Add(pg);
            pageIndex++;
        }

        A_1 = pkr.ᜢ.Count;
    }

    /// <summary>
    /// Builds Pages from this one sheet only and remembers it in currentSheet. Unlike LoadPages, no
    /// recalculation step runs first.
    /// </summary>
    internal void AddSheetPages(SheetContext3 A_0, ConverterSetting A_1)
    {
        AdjustChartDataRelatedNamedRange();
        chartSeries = workbook.olc();
        currentSheet = A_0;
        ChartCollector pkr = new ChartCollector(workbook);
        pkr.ᜀ(A_0, A_1);
        Pages = new ArrayList();

        Int32 lastSheet = -1;
        Int32 lastGroup = 1;
        Int32 pageIndex = 0;
        while (pageIndex < pkr.ᜢ.Count)
        {
            CellInfo2 p = (CellInfo2)pkr.ᜢ[pageIndex];
            SheetContext3 n = workbook.ola().ᜊ(p.ᜀ);

            if (n.ᜩ() != lastSheet && !n.ᝇ().ᜪ())
            {
                lastGroup = n.ᝇ().ᜰ();
            }

            spr᩻ pg = new spr᩻(n, p, lastGroup, pkr.ᜢ.Count, pkr.ᜢ, A_1, this);
            lastGroup += 1;
            lastSheet = n.ᜩ();
            Pages.Add(pg);
            pageIndex++;
        }
    }

    /// <summary>
    /// Creates or overwrites the file and renders every page into it. The stream is closed in the
    /// finally block even when rendering fails. Failures are rethrown as FormulaException.
    /// </summary>
    internal void OpenOutputFile(string A_0)
    {
        try
        {
            try
            {
                outputStream = File.Create(A_0);
                RenderToOutput();
                Pages = null;
            }
            catch (Exception A_1)
            {
                throw new FormulaException(ErrorCode2.ᜄ, A_1.Message);
            }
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
    /// The caller keeps ownership of A_0: it is not closed here, and it is rewound only when it can
    /// seek.
    /// </summary>
    internal void SetOutputStream(Stream A_0)
    {
        try
        {
            outputStream = A_0;
            RenderToOutput();
            if (outputStream.CanSeek)
            {
                outputStream.Seek(0, SeekOrigin.Begin);
            }

            Pages = null;
        }
        catch (Exception A_1)
        {
            throw new FormulaException(ErrorCode2.ᜄ, A_1.Message);
        }
    }

    /// <summary>
    /// Rebuilds namedRanges from scratch on each call, so entries from an earlier build never
    /// linger. When two cells give the same ᜌ() key, the later one overwrites the earlier in
    /// cellsByName. Only sheets with ᝏ() equal to sprẠ.ᜁ and ᜱ() true are scanned, through both
    /// their gwj() items and their shapes' text bodies.
    /// </summary>
    private void AdjustChartDataRelatedNamedRange()
    {
        Hashtable cellsByName = new Hashtable();
        foreach (Cell cell in workbook.ola().ᝐ())
        {
            cellsByName[cell.ᜌ()] = cell;
        }

        namedRanges = new Hashtable();
        for (int i = 0; i < workbook.ola().Count; i++)
        {
            SheetContext3 sheet = workbook.ola().ᜊ(i);
            if (sheet.ᝏ() != sprẠ.ᜁ || !sheet.ᜱ())
            {
                continue;
            }

            for (int j = 0; j < sheet.gwj().Count; j++)
            {
                CellFormatting chartRange = sheet.gwj().ᜁ(j);
                ResolveNamedRange(cellsByName, chartRange);
            }

            foreach (sprẤ shape in sheet.gws())
            {
                CellFormatting textBody = shape.GetTextBody();
                if (textBody != null)
                {
                    ResolveNamedRange(cellsByName, textBody);
                }
            }
        }
    }

    /// <summary>
    /// A_1's name is split on '!' into a sheet part and a reference part. A quoted sheet part loses
    /// its first and last characters, so "'sales q1'" becomes "sales q1". When the sheet or the
    /// reference cannot be resolved, nothing is added.
    /// </summary>
    private void ResolveNamedRange(Hashtable A_0, CellFormatting A_1)
    {
        string name = A_1.ᜃ().ToLower();
        if (name.IndexOf("") != -1)
        {
            string[] parts = name.Split('!');
            if (parts[1] == null || !(parts[1] != "") || parts[1].IndexOf("") != -1 || !NameValidator.ᜄ(parts[1]))
            {
                return;
            }

            string sheetName = parts[0];
            if (sheetName[0] == '\'')
            {
                sheetName = sheetName.Substring(1, sheetName.Length - 2);
            }

            SheetContext3 sheet = workbook.ola().ᜈ(sheetName);
            if (sheet == null)
            {
                return;
            }

            try
            {
                parts[1] = parts[1].Replace("", "");
                int row;
                int column;
                DateConverter.ᜀ(parts[1], out row, out column);
                EvaluationContext range = sheet.gvx().ᜄ(row, column, false);
                // Adds only when A_1 has no entry yet, so the first resolved range for a given A_1
                // is kept.
                if (namedRanges[A_1] == null)
                {
                    namedRanges.Add(A_1, range);
                }
            }
            catch
            {
            }

            return;
        }

        if (!A_0.Contains(A_1.ᜃ()))
        {
            return;
        }

        Cell cell = (Cell)A_0[A_1.ᜃ()];
        CellRange5[] ranges = cell.ᜐ();
        if (ranges == null || ranges.Length == 0)
        {
            return;
        }

        CellRange5 first = ranges[0];
        int sheetIndex = first.ᜇ().gwu();
        EvaluationContext target = workbook.ola().ᜊ(sheetIndex).gvx().ᜄ(first.ᜊ(), first.ᜉ(), false);
        if (namedRanges[A_1] == null)
        {
            namedRanges.Add(A_1, target);
        }
    }

    /// <summary>
    /// RenderToOutput and GetPageColRowMaps hand this method to pdfOptions as a delegate. The
    /// option values A_1 supplies are copied into an IndecydaRel before FontFallback writes A_0 to
    /// A_2.
    /// </summary>
    private void ExportChart(ChartSource A_0, ChartExportOptions A_1, Stream A_2)
    {
        FontFallback writer = new FontFallback(false);
        IndecydaRel source = new IndecydaRel();
        source.ᜀ(A_1.ᜄ(), (object[])A_1.ᜀ());
        source.ᜉ(A_1.ᜂ());
        source.ᜇ(A_1.ᜆ());
        writer.ᜀ(A_0, source, A_2, false, false);
    }

    /// <summary>
    /// Steps run in a fixed order: workbook.ᜇ(), choose settings, install the ExportChart delegate,
    /// create the SheetRenderer2 over pageBuffer, refresh namedRanges, collect items, then draw.
    /// outputStream must already be set, since each page is copied into it from the buffer.
    /// </summary>
    private void RenderToOutput()
    {
        ConverterSetting A_0 = null;
        workbook.ᜇ();
        if (converterSetting != null)
        {
            A_0 = converterSetting;
        }
        else
        {
            A_0 = new ConverterSetting();
        }

        pdfOptions.ᜀ = new sprᾊ.ᜀ(ExportChart);
        ᜐ = new SheetRenderer2(pageBuffer, pdfOptions);
        AdjustChartDataRelatedNamedRange();
        chartSeries = workbook.olc();
        ChartCollector pkr = new ChartCollector(workbook);

        foreach (SheetContext3 n in workbook.ola())
        {
            if (!n.ᜱ())
            {
                continue;
            }

            if (n.ᜠ() != null && n.ᜠ().Count > 0)
            {
                for (Int32 i = 0; i < n.ᜠ().Count; ++i)
                {
                    if (n.ᜱ() && !n.ᜠ().ᜀ(i).IsActive && A_0.IsReCalculateOnConvert)
                    {
                        n.ᜠ().ᜀ(i).etl();
                        n.guk.ᜀ(i).ᜪ();
                    }
                }
            }

            pkr.ᜀ(n, A_0);
        }

        Int32 lastSheet = -1;
        Int32 lastGroup = 1;
        Int32 pageIndex = 0;
        while (pageIndex < pkr.ᜢ.Count)
        {
            CellInfo2 p = (CellInfo2)pkr.ᜢ[pageIndex];
            // Uses the item's sheet index p.ᜀ to detect a sheet change, rather than ᜩ() as
            // LoadPages does.
            if (p.ᜀ != lastSheet && lastSheet != -1)
            {
                ᜐ.ᜈ();
            }

            // Forces a garbage collection after every 200 items, at pageIndex = 200, 400, and so
            // on.
            if (pageIndex % 200 == 0 && pageIndex != 0)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }

            SheetContext3 n = workbook.ola().ᜊ(p.ᜀ);
            if (p.ᜀ != lastSheet && !n.ᝇ().ᜪ())
            {
                lastGroup = n.ᝇ().ᜰ();
            }

            spr᩻ pg = new spr᩻(n, p, lastGroup, pkr.ᜢ.Count, pkr.ᜢ, A_0, this);
            lastGroup += 1;
            // Every page receives the same five tables. ResolveHyperlinks reads linkSources,
            // linkTargets and linkShapes only after the loop, so it sees whatever any page left in
            // them.
            pg.ᜟ = namedRanges;
            pg.ᜣ = bookmarks;
            pg.ᜢ = linkSources;
            pg.ᜡ = linkTargets;
            pg.ᜠ = linkShapes;
            ᜐ.ᜁ(n.ᝇ().ᜐ() || (A_0 != null && A_0.ᜋ));
            ᜐ.ᜀ((IDrawingElement)pg);
            lastSheet = p.ᜀ;
            // Copying the buffer out and starting a new segment after each page means only one
            // page's output waits in pageBuffer at a time.
            pageBuffer.WriteTo(outputStream);
            pageBuffer.StartNewSegment();
            workbook.ᜎ();
            pg = null;
            pageIndex++;
        }

        if (pkr.ᜢ.Count == 0)
        {
            DrawEmptyPage((SheetRenderer2)ᜐ);
        }

        // Hyperlinks are resolved after all pages are drawn and before ᜐ.ᜄ() and the final copy.
        // Anything the resolution changes is then included in the last write. ᜐ is cleared at the
        // end, so the per-page methods need it set again before use.
        ResolveHyperlinks();
        ᜐ.ᜄ();
        pageBuffer.WriteTo(outputStream);
        pageBuffer.Close();
        pageBuffer = null;
        pkr = null;
        ᜐ = null;
    }

    /// <summary>
    /// Runs the same collection as RenderToOutput but draws no pages, returning one map per sheet
    /// whose pkr.ᜧ is non-null. Skipped sheets and null maps leave no entry, so list positions need
    /// not match sheet indices. Inactive ᜠ() entries get ᝍ() here regardless of
    /// IsReCalculateOnConvert.
    /// </summary>
    internal List<Dictionary<int, PageColRow>> GetPageColRowMaps()
    {
        List<Dictionary<int, PageColRow>> pageNumberMap = new List<Dictionary<int, PageColRow>>();
        ConverterSetting A_0 = null;
        workbook.ᜇ();
        if (converterSetting != null)
        {
            A_0 = converterSetting;
        }
        else
        {
            A_0 = new ConverterSetting();
        }

        pdfOptions.ᜀ = new sprᾊ.ᜀ(ExportChart);
        ᜐ = new SheetRenderer2(pageBuffer, pdfOptions);
        AdjustChartDataRelatedNamedRange();
        chartSeries = workbook.olc();
        ChartCollector pkr = new ChartCollector(workbook);

        foreach (SheetContext3 n in workbook.ola())
        {
            if (!n.ᜱ())
            {
                continue;
            }

            if (n.ᜠ() != null && n.ᜠ().Count > 0)
            {
                for (Int32 i = 0; i < n.ᜠ().Count; ++i)
                {
                    if (n.ᜱ() && !n.ᜠ().ᜀ(i).IsActive)
                    {
                        n.ᜠ().ᜀ(i).ᝍ();
                    }
                }
            }

            pkr.ᜀ(n, A_0);
            Dictionary<int, PageColRow> map = pkr.ᜧ;
            if (map != null)
            {
                pageNumberMap.Add(map);
            }
        }

        ᜐ.ᜄ();
        pageBuffer.Close();
        pageBuffer = null;
        pkr = null;
        ᜐ = null;
        return pageNumberMap;
    }

    /// <summary>
    /// The page size defaults to the two constants. With at least one sheet, it comes instead from
    /// PatternMapper applied to the first sheet's ᝇ(), multiplied by 72. The page is drawn through
    /// the field ᜐ.
    /// </summary>
    private void DrawEmptyPage(SheetRenderer2 A_0)
    {
        __nedbbd72be187ecf18b35e718 emptyPage = null;
        double leftMargin = 595.2755905511812d;
        double rightMargin = 841.8897637795276d;
        if (workbook != null)
        {
            if (workbook.ola().Count > 0)
            {
                CellReader pageSetup = workbook.ola().ᜊ(0).ᝇ();
                PatternMapper.ᜀ(pageSetup, out leftMargin, out rightMargin);
                leftMargin *= 72d;
                rightMargin *= 72d;
            }
        }

        emptyPage = new __nedbbd72be187ecf18b35e718((float)leftMargin, (float)rightMargin);
        ᜐ.ᜀ((IDrawingElement)emptyPage);
    }

    /// <summary>
    /// Does nothing unless ᜐ is a SheetRenderer2 and linkSources has entries. Each target string
    /// holds page, x and y separated by '_'. For example, "3_120.5_40" gives page 3 at point
    /// (120.5, 40). That value is written to every matching ShapeEntry2, to the link shape, and to
    /// a ChartShapeLayout keyed by the shape's ᜂ().
    /// </summary>
    private void ResolveHyperlinks()
    {
        if (!(ᜐ is SheetRenderer2))
        {
            return;
        }

        if (linkSources == null || linkSources.Count <= 0)
        {
            return;
        }

        foreach (Object key in linkSources.Keys)
        {
            EvaluationContext b = (EvaluationContext)linkSources[key];
            string linkString = (string)linkTargets[b];
            // Sources with no target string, or an empty one, are skipped without change.
            if (linkString != null)
            {
                if (linkString.Length > 0)
                {
                    string[] linkInfo = linkString.Split('_');
                    Int32 page = int.Parse(linkInfo[0]);
                    float x = float.Parse(linkInfo[1]);
                    float y = float.Parse(linkInfo[2]);
                    __n819edd2029fdade6edd38daa alink = (__n819edd2029fdade6edd38daa)linkShapes[key];
                    foreach (ShapeEntry2 ePage in ((SheetRenderer2)ᜐ).ᜀ().ᜃ().ᜀ)
                    {
                        if (ePage.ᜁ() == alink.ᜂ())
                        {
                            ePage.ᜀ((string)linkTargets[b]);
                        }
                    }

                    alink.ᜂ();
                    alink.ᜀ((string)linkTargets[b]);
                    ((SheetRenderer2)ᜐ).ᜀ().ᜃ().ᜁ[alink.ᜂ()] = new ChartShapeLayout(page, new PointF(x, y));
                }
            }
        }
    }
}
