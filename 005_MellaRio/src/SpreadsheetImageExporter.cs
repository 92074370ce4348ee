/*
 * Wraps an ExportConfig built from a workbook context and converter settings, and exposes saving
 * to streams and files, per-page image conversion and printing through System.Drawing.Printing.
 * The constructor accepts only TIFF, EMF or image output and throws otherwise. Printing shares the
 * pageIndex field: the PrintDocument getter resets it to zero, OnPrintPage works out the page
 * range on its first call of a job and then advances pageIndex page by page, and Print lets a
 * caller drive the same counter by hand.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using Spire.License;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;

internal class SpreadsheetImageExporter
{
    #region consts
    const int MessageKey = 7;
    #endregion
    #region private
    WorkbookContext3 context;
    ConverterSetting setting;
    ExportConfig exportConfig;
    /// <summary>
    /// Zero-based index of the next page to print, shared by PrintDocument, Print, OnPrintPage and
    /// the FirstPageIndex setter.
    /// </summary>
    int pageIndex;
    int firstPageIndex;
    int endPageIndex;
    int lastPageIndex;
    #endregion

    public int LastPageIndex { get => lastPageIndex; set => lastPageIndex = value; }

    public int FirstPageIndex
    {
        get => firstPageIndex;
        set
        {
            // FirstPageIndex is one-based, so setting it also moves the print cursor to the
            // matching zero-based index; setting 3 makes the next printed page index 2.
            pageIndex = value - 1;
            firstPageIndex = value;
        }
    }

    public int EndPageIndex { get => endPageIndex; set => endPageIndex = value; }

    internal List<CellTextLayout> PageLayouts
    {
        get
        {
            // A new list is built on every read, with each page cast to CellTextLayout; it is
            // empty when there are no pages.
            List<CellTextLayout> layouts = new List<CellTextLayout>();
            if (this.exportConfig.Pages.Count > 0)
            {
                for (int i = 0; i < this.exportConfig.Pages.Count; i++)
                {
                    CellTextLayout layout = (CellTextLayout)this.exportConfig.Pages[i];
                    layouts.Add(layout);
                }
            }
            return layouts;
        }
    }

    internal SpreadsheetImageExporter(WorkbookContext3 context, ConverterSetting setting)
    {
        this.context = context;
        this.setting = setting;
        this.exportConfig = new ExportConfig(this.context, setting);
        this.exportConfig.ChartAdapter = new ChartExportAdapter();
        // Only TIFF image format or EMF or Image save formats reach Initialize; any other
        // combination throws.
        if (setting.ImageFormat == ImageFormat.Tiff || setting.SaveFormat == ArgumentKind2.Emf || setting.SaveFormat == ArgumentKind2.Image)
            this.exportConfig.Initialize(this.setting);
        else
            throw new FormulaException(ErrorCode3.Na, RecordTableEnumerator.b("刍绺刏补펍孓渕캜湷࠺禄ᜀضᐩ푫䇭ሯ⹱Л䁳໵㍷넹ॻ춽뙿笁駃峅㩇♉劋鍍ᗏ탑垓箕竗㕙瑛㭝䉟駡柣䉥୧匩Ⅻ둭䭯ዱ뉳烵", MessageKey));
        if (this.exportConfig.Pages != null)
            this.LastPageIndex = this.exportConfig.Pages.Count;
    }

    public Size GetDocumentSize(int pageNumber)
    {
        CellTextLayout layout = (CellTextLayout)this.exportConfig.Pages[pageNumber];

        // Pixel size is page inches times DPI, rounded up, plus a border: TIFF adds 2 pixels, EMF
        // uses a fixed 96 DPI plus 1, and other formats use the setting's DPI plus 1. For example,
        // 8.5 inches at 200 DPI in a non-TIFF format gives 1700 + 1 = 1701.
        if (setting.ImageFormat == ImageFormat.Tiff)
            return new Size((int)Math.Ceiling(layout.PageWidthInches * setting.XDpi) + 2,
            (int)Math.Ceiling(layout.PageHeightInches * setting.YDpi) + 2);
        if (setting.ImageFormat == ImageFormat.Emf)
            return new Size((int)Math.Ceiling(layout.PageWidthInches * 96) + 1,
            (int)Math.Ceiling(layout.PageHeightInches * 96) + 1);
        return new Size((int)Math.Ceiling(layout.PageWidthInches * setting.XDpi) + 1,
        (int)Math.Ceiling(layout.PageHeightInches * setting.YDpi) + 1);
    }

    public void Save(Stream stream)
    {
        // A null stream is ignored without error.
        if (stream == null) return;
        this.exportConfig.Save(stream, this.setting);
    }

    public void Save(string fileName)
    {
        // FileMode.Create truncates any existing file; the export is written to memory first and
        // then copied to the file in one piece.
        FileStream fileStream = new FileStream(fileName, FileMode.Create);
        MemoryStream memoryStream = new MemoryStream();
        if (memoryStream == null)
            return;
        this.exportConfig.Save((Stream)memoryStream, this.setting);
        memoryStream.Position = 0L;
        memoryStream.WriteTo((Stream)fileStream);
        memoryStream.Close();
        fileStream.Close();
    }

    internal void Save(InternalLicense license)
    {
        this.exportConfig.Save(license);
    }
    /// <summary>
    /// Converts one page to an image at the given resolution.
    /// </summary>
    /// <returns>The image of the page.</returns>
    public Image ConvertToImage(int pageNumber, float dpiX, float dpiY)
    {
        ConverterSetting imageSetting = new ConverterSetting();
        // DPI values are truncated to whole numbers, so 150.7 becomes 150.
        imageSetting.XDpi = (int)dpiX;
        imageSetting.YDpi = (int)dpiY;
        return this.exportConfig.ConvertToImage(pageNumber, imageSetting, true);
    }
    public Image ConvertToImage(int pageNumber, ConverterSetting imageSetting)
    {
        return this.exportConfig.ConvertToImage(pageNumber, imageSetting, true);
    }
    public void ConvertToImage(int pageNumber, Stream stream, ConverterSetting imageSetting)
    {
        this.exportConfig.ConvertToImage(pageNumber, stream, imageSetting);
    }
    public Queue<byte[]> Save()
    {
        return this.exportConfig.Save();
    }
    public Image[] ConvertToImages(float dpiX, float dpiY)
    {
        ConverterSetting imageSetting = new ConverterSetting();
        imageSetting.XDpi = (int)dpiX;
        imageSetting.YDpi = (int)dpiY;
        List<Image> images = new List<Image>();
        for (int i = 0; i < this.exportConfig.Pages.Count; i++)
        {
            Image image = this.exportConfig.ConvertToImage(i, imageSetting, false);
            // Pages that yield no image are skipped, so the array can be shorter than the page
            // count and its indexes need not match page numbers.
            if (image != null)
                images.Add(image);
        }
        return images.ToArray();
    }

    public System.Drawing.Printing.PrintDocument PrintDocument
    {
        get
        {
            System.Drawing.Printing.PrintDocument document = new System.Drawing.Printing.PrintDocument();
            // Starting at zero makes Initialize read page setup from the first page and makes
            // OnPrintPage recompute the range.
            this.pageIndex = 0;
            this.Initialize(document);
            // A custom handler replaces OnPrintPage entirely, so the range logic below does not
            // run for it.
            if (setting.PrintPageEventHandler == null)
                document.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(OnPrintPage);
            else
                document.PrintPage += this.setting.PrintPageEventHandler;
            if (!this.setting.UseStandardPrintController)
                document.PrintController = new System.Drawing.Printing.StandardPrintController();
            return document;
        }
    }

    internal void Initialize(System.Drawing.Printing.PrintDocument document)
    {
        if (this.exportConfig.Pages.Count == 0)
            return;
        Worksheet2 sheet = ((CellTextLayout)this.exportConfig.Pages[pageIndex]).Book;
        // An orientation value of 0 selects landscape; any other value selects portrait.
        if ((int)sheet.GetPageSetup().GetOrientation() != 0)
            document.DefaultPageSettings.Landscape = false;
        else
            document.DefaultPageSettings.Landscape = true;
        int paperKind = (int)sheet.GetPageSetup().GetPaperSize();
        // Paper is matched by comparing the numeric PaperKind with the sheet's paper size value;
        // the first match wins, and without one the printer's default paper stays.
        foreach (System.Drawing.Printing.PaperSize paperSize in document.DefaultPageSettings.PrinterSettings.PaperSizes)
        {
            if ((int)paperSize.Kind == paperKind)
            {
                document.DefaultPageSettings.PaperSize = paperSize;
                break;
            }
        }
    }

    /// <summary>
    /// Prints the page at the cursor, optionally advances it, and returns the cursor so the caller
    /// can tell which page comes next.
    /// </summary>
    public int Print(bool advance, System.Drawing.Printing.PrintPageEventArgs args)
    {
        if (this.exportConfig != null)
            this.exportConfig.Print(pageIndex, setting, args);
        if (advance)
            pageIndex++;
        return pageIndex;
    }

    void OnPrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs args)
    {
        System.Drawing.Printing.PrintDocument document = sender as System.Drawing.Printing.PrintDocument;
        // The range is worked out only when a job starts at index 0. Example: with 5 pages and a
        // chosen range of 4 to 9, toPage is clamped to 5, FirstPageIndex becomes 4 (cursor 3) and
        // EndPageIndex becomes 5, so indexes 3 and 4 print.
        if (pageIndex == 0 && document != null)
        {
            System.Drawing.Printing.PrinterSettings printerSettings = document.PrinterSettings;
            int fromPage = printerSettings.FromPage;
            int toPage = printerSettings.ToPage;
            if (printerSettings.PrintRange == System.Drawing.Printing.PrintRange.AllPages)
            {
                fromPage = 1;
                toPage = this.LastPageIndex;
            }
            else
            {
                // An inverted range falls back to printing every page.
                if (fromPage > toPage)
                {
                    fromPage = 1;
                    toPage = this.LastPageIndex;
                }
                if (fromPage <= 0)
                    fromPage = 1;
                if (toPage <= 0)
                    toPage = 1;
                if (fromPage > this.LastPageIndex)
                    fromPage = this.LastPageIndex;
                if (toPage > this.LastPageIndex)
                    toPage = this.LastPageIndex;
            }
            if (fromPage > this.FirstPageIndex)
                this.FirstPageIndex = fromPage;
            this.EndPageIndex = toPage;
        }

        // If Print returns false, the cursor does not move and HasMorePages keeps its default of
        // false, which ends the job.
        if (pageIndex < this.EndPageIndex && this.exportConfig.Print(pageIndex, setting, args))
        {
            pageIndex++;
            args.HasMorePages = pageIndex < this.EndPageIndex;
            // Resetting to zero after the last page lets the next job reach the range computation
            // again.
            if (pageIndex >= this.EndPageIndex)
                pageIndex = 0;
        }
    }
}
