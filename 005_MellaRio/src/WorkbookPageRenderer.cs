/*
 * Renders the sheets of a Workbook2 as pages through a single SheetContext, to which every method
 * delegates. Each constructor builds that context and rejects the settings unless the image format
 * is Tiff or the save format is one of five OpcodeKind2 values. It then runs method_19, or
 * method_20 when printing, and copies the page count from arrayList_1. After that, pages can be
 * sized, rendered as images, written to a stream or file, or printed. Printing goes through
 * BuildPrintDocument, whose handlers share currentPage, startPage and endPage, and OnPrintPage
 * fixes the page range on its first call.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Represents a class to render a sheet in a workbook to one or several pages.
/// </summary>
internal class WorkbookPageRenderer
{

    #region fields

    private Workbook2 workbook;

    private MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting;

    private SheetContext sheetContext;

    /// <summary>
    /// currentPage is a zero-based index shared by ApplyPaperSettings, PrintPage and OnPrintPage,
    /// while startPage and endPage are one-based page numbers.
    /// </summary>
    private int currentPage;
    private int startPage;
    private int endPage;
    private int pageCount;
    #endregion
    #region properties
    /// <summary>
    ///  Gets the page count.
    /// </summary>
    public int get_PageCount()
    {
        return this.pageCount;
    }

    public void set_PageCount(int value)
    {
        this.pageCount = value;
    }

    public int get_StartPage()
    {
        return this.startPage;
    }

    public void set_StartPage(int value)
    {
        // Converts the one-based start page to a zero-based index, so setting 3 makes currentPage
        // 2.
        this.currentPage = value - 1;
        this.startPage = value;
    }

    public int get_EndPage()
    {
        return this.endPage;
    }

    public void set_EndPage(int value)
    {
        this.endPage = value;
    }

    /// <summary>
    /// Gets the images.
    /// </summary>
    internal List<ChartModel3> GetRenderedPages()
    {
        // Copies the page entries into a new list, so a caller can add or remove items without
        // changing the context's collection.
        List<ChartModel3> storyImages = new List<ChartModel3>();
        if (sheetContext.arrayList_1.Count > 0)
        {
            for (int i = 0; i < sheetContext.arrayList_1.Count; i++)
            {
                ChartModel3 bi = (ChartModel3)sheetContext.arrayList_1[i];
                storyImages.Add(bi);
            }
        }
        return storyImages;
    }

    #endregion
    #region ctor
    /// <summary>
    /// Initializes a new instance of the <see cref="WorkbookPageRenderer"/> class.
    /// </summary>
    ///<param name="workbook">The workbook to be rendered as images.</param>
    internal WorkbookPageRenderer(Workbook2 workbook, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting, FontCache fontCache)
    {
        this.workbook = workbook;
        converterSetting = setting;
        sheetContext = new SheetContext(this.workbook, setting, fontCache);
        this.sheetContext.spr䟒_0 = new spr䢋();

        // Rejected unless the image format is Tiff or the save format is Value20, Value21,
        // Value31, Value32 or Value33.
        if (setting.ImageFormat != System.Drawing.Imaging.ImageFormat.Tiff && setting.SaveFormat != OpcodeKind2.Value21 && setting.SaveFormat != OpcodeKind2.Value20 && setting.SaveFormat != OpcodeKind2.Value32 && setting.SaveFormat != OpcodeKind2.Value33 && setting.SaveFormat != OpcodeKind2.Value31)
        {
            throw new FormulaException(ErrorCode2.const_19, "WorkbookRender only support Tiff");
        }
        this.sheetContext.method_19(converterSetting);
        // If the context produced no page list, pageCount stays 0.
        if (this.sheetContext.arrayList_1 != null)
        {
            this.pageCount = this.sheetContext.arrayList_1.Count;
        }
    }

    internal WorkbookPageRenderer(Workbook2 workbook, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting, bool print, FontCache fontCache)
    {
        this.workbook = workbook;
        converterSetting = setting;
        sheetContext = new SheetContext(this.workbook, setting, fontCache);
        this.sheetContext.spr䟒_0 = new spr䢋();
        if (setting.ImageFormat != System.Drawing.Imaging.ImageFormat.Tiff && setting.SaveFormat != OpcodeKind2.Value21 && setting.SaveFormat != OpcodeKind2.Value20 && setting.SaveFormat != OpcodeKind2.Value32 && setting.SaveFormat != OpcodeKind2.Value33 && setting.SaveFormat != OpcodeKind2.Value31)
        {
            throw new FormulaException(ErrorCode2.const_19, "WorkbookRender only support Tiff");
        }
        // print chooses method_20, which takes no arguments, instead of method_19, which receives
        // the converter settings.
        if (!print)
        {
            this.sheetContext.method_19(converterSetting);
        }
        else
        {
            this.sheetContext.method_20();
        }
        if (this.sheetContext.arrayList_1 != null)
        {
            this.pageCount = this.sheetContext.arrayList_1.Count;
        }
    }


    /// <summary>
    /// Gets the size of destination image by the specified page index.
    /// </summary>
    /// <param name="index">Page Index, start from 0.</param>
    /// <returns>The destination image size</returns>
    public System.Drawing.Size GetPageSize(int index)
    {
        ChartModel3 ImageInfo;
        // Entries may be ChartModel3 or spr䟝, and only ChartModel3 sizes scale with resolution:
        // with double_1 of 8.5 and an XDpi of 200 under Tiff, the width is ceil(1700) + 2 = 1702.
        if (sheetContext.arrayList_1[index] is ChartModel3)
        {
            ImageInfo = (ChartModel3)sheetContext.arrayList_1[index];
            if (converterSetting.ImageFormat == System.Drawing.Imaging.ImageFormat.Tiff)
            {
                return new System.Drawing.Size((int)Math.Ceiling(ImageInfo.double_1 * converterSetting.XDpi) + 2, (int)Math.Ceiling(ImageInfo.double_2 * converterSetting.YDpi) + 2);
            }
            else if (converterSetting.ImageFormat == System.Drawing.Imaging.ImageFormat.Emf)
            {
                // EMF ignores the configured resolution and uses 96, with one extra pixel.
                return new System.Drawing.Size((int)Math.Ceiling(ImageInfo.double_1 * 96) + 1, (int)Math.Ceiling(ImageInfo.double_2 * 96) + 1);
            }
            else
            {
                return new System.Drawing.Size((int)Math.Ceiling(ImageInfo.double_1 * converterSetting.XDpi) + 1, (int)Math.Ceiling(ImageInfo.double_2 * converterSetting.YDpi) + 1);
            }
        }
        else
        {
            spr䟝 ret = (spr䟝)sheetContext.arrayList_1[index];
            // spr䟝 entries supply their sizes directly through ᜈ and ᜉ, rounded up plus one.
            return new System.Drawing.Size((int)Math.Ceiling(ret.ᜈ()) + 1, (int)Math.Ceiling(ret.ᜉ()) + 1);
        }
    }
    #endregion
    #region save
    /// <summary>
    /// Savess all the pages.
    /// </summary>
    public void SaveToStream(System.IO.Stream stream)
    {
        // A null stream is ignored and not reported.
        if (stream == null)
        {
            return;
        }
        sheetContext.method_11(stream, converterSetting);
    }



    public void SaveToFile(String filename)
    {
        FileStream file = new FileStream(filename, FileMode.Create);
        // The pages are rendered into memory first and copied to the file in one write;
        // FileMode.Create replaces any existing file.
        MemoryStream temp = new MemoryStream();
        sheetContext.method_11(temp, converterSetting);
        temp.Position = 0;
        temp.WriteTo(file);
        temp.Close();
        file.Close();
    }

    internal void SetHeaderFooterSettings(spr劙 print)
    {
        sheetContext.method_0(print);
    }
    #endregion
    #region getimage
    /// <summary>
    /// Gets the image by page index, start from 0.
    /// </summary>
    /// <param name="pageIndex">Page index, start from 0.</param>
    /// <param name="dpix">resolution in x</param>
    /// <param name="dpiy">resolution in y</param>
    /// <returns>The specified image. </returns>
    public System.Drawing.Image RenderPage(int pageIndex, float dpix, float dpiy)
    {

        // Only the resolutions are set, and fractions are truncated, so 150.9 becomes 150; every
        // other option keeps its default.
        MellaRio.Core.Converter.Exporting.EMF.ConverterSetting ex_setting = new MellaRio.Core.Converter.Exporting.EMF.ConverterSetting();
        ex_setting.XDpi = (int)dpix;
        ex_setting.YDpi = (int)dpiy;

        return sheetContext.method_8(pageIndex, ex_setting, true);
    }

    /// <summary>
    /// Gets the image by page index, start from 0.
    /// </summary>
    /// <param name="index">Page index, start from 0.  </param>
    /// <param name="ex_setting">ES</param>
    /// <returns>The specified image.</returns>
    public System.Drawing.Image RenderPage(int index, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting ex_setting)
    {

        return sheetContext.method_8(index, ex_setting, true);
    }

    public void WritePageToStream(int pageIndex, Stream stream, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting ex_setting)
    {
        sheetContext.method_3(pageIndex, stream, ex_setting);
    }
    public Queue<byte[]> GetImageQueue()
    {
        return sheetContext.method_18();
    }
    /// <summary>
    /// Gets the images of all the pages according to the given dpix and dpiy.
    /// </summary>
    /// <param name="dpix">Resolution in x</param>
    /// <param name="dpiy">Resolution in y</param>
    /// <returns>Images of all pages. </returns>
    public System.Drawing.Image[] RenderAllPages(float dpix, float dpiy)
    {
        // Same truncation of resolutions as in RenderPage.
        MellaRio.Core.Converter.Exporting.EMF.ConverterSetting ex_setting = new MellaRio.Core.Converter.Exporting.EMF.ConverterSetting();
        ex_setting.XDpi = (int)dpix;
        ex_setting.YDpi = (int)dpiy;
        System.Collections.Generic.List<System.Drawing.Image> pages = new List<System.Drawing.Image>();

        for (int i = 0; i < sheetContext.arrayList_1.Count; i++)
        {
            // Stops at the first page for which method_34(-1, i) is false and skips null images,
            // so the array can be shorter than the page count.
            if (!sheetContext.method_34(-1, i)) break;
            System.Drawing.Image p = sheetContext.method_8(i, ex_setting, false);
            if (p != null)
            {
                pages.Add(p);
            }
        }
        return pages.ToArray();
    }
    #endregion
    /// <summary>
    /// Gets the PrintDocument instance of the WorkbookRender.
    /// </summary>
    public System.Drawing.Printing.PrintDocument BuildPrintDocument()
    {
        System.Drawing.Printing.PrintDocument pd = new System.Drawing.Printing.PrintDocument();

        // Reset so that paper settings and printing start from the first page.
        this.currentPage = 0;

        this.ApplyPaperSettings(pd.DefaultPageSettings);

        // A supplied handler replaces OnPrintPage, so the range logic and the currentPage advance
        // are not used; such a handler can step through pages with PrintPage.
        if (converterSetting.PrintPageEventHandler != null)
        {
            pd.PrintPage += converterSetting.PrintPageEventHandler;
        }
        else
        {
            pd.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.OnPrintPage);
        }
        // Attached in both cases; it reapplies sheet paper settings only when
        // PrintWithSheetPageSetting is set.
        pd.QueryPageSettings += new System.Drawing.Printing.QueryPageSettingsEventHandler(this.OnQueryPageSettings);
        // StandardPrintController, which prints without a progress dialog, is installed when
        // UseStandardPrintController is false; otherwise the document's default controller stays.
        if (!converterSetting.UseStandardPrintController)
        {
            pd.PrintController = new System.Drawing.Printing.StandardPrintController();
        }
        return pd;
    }
    
    /// <summary>
    /// Sets the paper size and orientation for the page to be printed.
    /// </summary>
    internal void OnQueryPageSettings(object sender, System.Drawing.Printing.QueryPageSettingsEventArgs e)
    {
        if (converterSetting.PrintWithSheetPageSetting)
        {
            // QueryPageSettings fires before each PrintPage, so currentPage here names the page
            // about to print.
            this.ApplyPaperSettings(e.PageSettings);
        }
    }

    internal void ApplyPaperSettings(System.Drawing.Printing.PageSettings pageSettings)
    {
        // With no pages, the settings are left as they are.
        if (this.sheetContext.arrayList_1.Count == 0)
            return;

        // Reads the sheet of the current page, and the entry must be a ChartModel3.
        Worksheet4 cell = ((ChartModel3) sheetContext.arrayList_1[this.currentPage]).class1583_0;

        if (cell.method_92().method_71() == Enum715.const_0)
        {
            pageSettings.Landscape = true;
        }
        else
        {
            pageSettings.Landscape = false;
        }
        // The sheet's paper code is compared with each printer PaperKind as an integer; if none
        // matches, the current paper size is kept.
        int paper = (int)cell.method_92().method_61();
        foreach (System.Drawing.Printing.PaperSize size in pageSettings.PrinterSettings.PaperSizes)
        {
            if ((int)size.Kind == paper)
            {
                pageSettings.PaperSize = size;
                break;
            }
        }
    }
    /// <summary>
    /// Draws the page of the excel onto a printer by page and print settings of printdocument.
    /// </summary>
    /// <param name="increment">Auto increase in print child function.</param>
    /// <param name="e">PrintPageEventArgs.</param>
    public int PrintPage(bool increment, System.Drawing.Printing.PrintPageEventArgs e)
    {
        if (sheetContext != null)
        {
            // The result of method_6 is not checked here; when increment is true the index
            // advances regardless, and the new index is returned.
            sheetContext.method_6(currentPage, converterSetting, e);
        }

        if (increment)
        {
            this.currentPage++;
        }
        return currentPage;
    }

    // Helping methods
    /// <summary>
    /// Print event handler.
    /// </summary>
    private void OnPrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
    {
        System.Drawing.Printing.PrintDocument pd = sender as System.Drawing.Printing.PrintDocument;

        // The range is worked out only while currentPage is 0, at the start of a job.
        if (this.currentPage == 0 && pd != null)
        {
            int fromPage = 0;
            int toPage = 0;
            System.Drawing.Printing.PrinterSettings printerSettings = pd.PrinterSettings;
            fromPage = printerSettings.FromPage;
            toPage = printerSettings.ToPage;
            // All pages means 1 through PageCount; otherwise the requested range is clamped.
            if (printerSettings.PrintRange == System.Drawing.Printing.PrintRange.AllPages)
            {
                fromPage = 1;
                toPage = this.get_PageCount();
            }
            else
            {
                // A reversed range falls back to every page, zero or negative bounds become 1, and
                // both bounds are capped at PageCount, so From 7 To 9 with 5 pages prints page 5
                // only.
                if (fromPage > toPage)
                {
                    fromPage = 1;
                    toPage = this.get_PageCount();
                }
                if (fromPage == 0 || fromPage < 0)
                {
                    fromPage = 1;
                }
                if (toPage == 0 || toPage < 0)
                {
                    toPage = 1;
                }
                if (fromPage > this.get_PageCount())
                {
                    fromPage = this.get_PageCount();
                }
                if (toPage > this.get_PageCount())
                {
                    toPage = this.get_PageCount();
                }
            }
            // startPage only grows here, and a larger fromPage moves currentPage to fromPage - 1.
            if (fromPage > this.get_StartPage())
            {
                this.set_StartPage(fromPage);
            }

            this.set_EndPage(toPage);
        }

        // currentPage is zero-based and endPage one-based, so From 3 To 5 prints indexes 2, 3 and
        // 4. If method_6 returns false, the index stays and HasMorePages keeps its default of
        // false, which ends the job.
        if (this.currentPage < endPage && sheetContext.method_6(currentPage, converterSetting, e))
        {
            this.currentPage = this.currentPage + 1;
            e.HasMorePages = this.currentPage < endPage;
            if (this.currentPage >= endPage)
            {
                // Set back to 0 after the last page so that the next print job works out its range
                // again.
                this.currentPage = 0;
            }
        }
    }
}
