/*
 * Wraps an ExportSession that splits a workbook into page entries kept in session.ydz, and turns
 * those pages into images, streams, files or a PrintDocument. The constructor builds the session
 * and accepts only TIFF or EMF output; any other setting throws before any pages exist. pageIndex
 * is shared by Document, ConfigurePrintDocument, DrawPage and OnPrintPage. Document resets it to
 * 0. On the first print callback OnPrintPage works out the page range, then renders one page per
 * callback and moves pageIndex forward.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using MellaRio.Core.Spreadsheet.Chart;
using MellaRio.Core.Converter;
using MellaRio.Core.Converter.Exporting;
using StandardPrintController = System.Drawing.Printing.StandardPrintController;
using System.Drawing.Text;

using Spire.License;

internal class EmfPageExporter
{
    private Workbook3 workbook;
    private MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting;
    private ExportSession session;
    private int pageIndex;
    private int pageLimit;
    private int pageEnd;
    private int pageCount;
    public int PageCount
    {
        get { return pageCount; }
        set { pageCount = value; }
    }
    public int PageLimit
    {
        get { return pageLimit; }
        // Turns a 1-based page number into a 0-based index, so setting 3 makes printing start at
        // ydz[2].
        set { pageIndex = value - 1; pageLimit = value; }
    }
    public int PageEnd
    {
        get { return pageEnd; }
        set { pageEnd = value; }
    }
    internal List<PageEntry> GetPageEntries
    {
        get
        {
            // Copies the entries into a new list, so changing the returned list leaves the session
            // unchanged.
            List<PageEntry> list = new List<PageEntry>();
            if (session.ydz.Count > 0)
            {
                for (int i = 0; i < session.ydz.Count; i++)
                {
                    PageEntry entry = (PageEntry)session.ydz[i];
                    list.Add(entry);
                }
            }
            return list;
        }
    }
    internal EmfPageExporter(Workbook3 workbookimpl, ConverterSetting setting)
    {
        workbook = workbookimpl;
        converterSetting = setting;
        session = new ExportSession(workbook, setting);
        session.ydx = new RenderingEngine();
        if (setting.ImageFormat == System.Drawing.Imaging.ImageFormat.Tiff || setting.SaveFormat == ElementKind.Tiff || setting.SaveFormat == ElementKind.Emf)
            session.yeg(converterSetting);
        else
        {
            // Thrown before yeg runs, so a rejected setting never creates pages.
            throw new FormulaException(ErrorCode2.InvalidOperation, EMFResources.ConvertLessPage);
        }
        if (session.ydz != null)
            pageCount = session.ydz.Count;
    }
    public Size GetPageSize(int index)
    {
        // The index is not range-checked here and must be below PageCount.
        PageEntry buildInClass = (PageEntry)session.ydz[index];
        if (converterSetting.ImageFormat == System.Drawing.Imaging.ImageFormat.Emf)
            return new Size((int)Math.Ceiling((double)buildInClass.bafc * 96) + 1, (int)Math.Ceiling((double)buildInClass.bafd * 96) + 1);
        if (converterSetting.ImageFormat == System.Drawing.Imaging.ImageFormat.Tiff)
            return new Size((int)Math.Ceiling((double)buildInClass.bafc * converterSetting.XDpi) + 2, (int)Math.Ceiling((double)buildInClass.bafd * converterSetting.YDpi) + 2);
        return new Size((int)Math.Ceiling((double)buildInClass.bafc * converterSetting.XDpi) + 1, (int)Math.Ceiling((double)buildInClass.bafd * converterSetting.YDpi) + 1);
    }
    public void SaveToStream(Stream stream)
    {
        // A null stream is ignored silently rather than reported.
        if (stream == null)
            return;
        session.yef(stream, converterSetting);
    }
    public void SaveToFile(String fileName)
    {
        // The whole output is rendered into memory first and only then copied to the file.
        FileStream fileStream = new FileStream(fileName, FileMode.Create);
        MemoryStream memoryStream = new MemoryStream();
        session.yef(memoryStream, converterSetting);
        memoryStream.Position = 0;
        memoryStream.WriteTo(fileStream);
        memoryStream.Close();
        fileStream.Close();

    }

    internal void ApplyLicense(InternalLicense license)
    {
        session.yef(license);
    }

    public Image RenderPage(int page, float xDpi, float yDpi)
    {
        // A fresh setting is used, so only the DPI reaches the renderer and the exporter's other
        // options do not; fractional DPI is truncated, so 150.7 becomes 150.
        ConverterSetting setting = new ConverterSetting();
        setting.XDpi = (int)xDpi;
        setting.YDpi = (int)yDpi;
        return session.yef(page, setting, true);
    }

    public Image RenderPageWithSetting(int page, ConverterSetting setting)
    {
        return session.yef(page, setting, true);
    }

    public void RenderPageToStream(int page, Stream imageStream, ConverterSetting setting)
    {
        session.yef(page, imageStream, setting);
    }

    public Queue<byte[]> GetPendingBuffers()
    {
        return session.yeh();
    }

    public Image[] RenderAllPages(float xDpi, float yDpi)
    {
        Image image = null;
        ConverterSetting setting = new ConverterSetting();
        setting.XDpi = (int)xDpi;
        setting.YDpi = (int)yDpi;
        List<Image> list = new List<Image>();
        for (int i = 0; i < session.ydz.Count; i++)
        {
            image = session.yef(i, setting, false);
            // Null results are skipped, so the array can be shorter than PageCount and its
            // positions need not match page indices.
            if (image != null)
                list.Add(image);
        }
        return list.ToArray();
    }
    public PrintDocument Document
    {
        get
        {
            PrintDocument document = new PrintDocument();
            pageIndex = 0;
            ConfigurePrintDocument(document);
            // A caller-supplied handler replaces OnPrintPage, so the range handling below does not
            // run for that document.
            if (converterSetting.PrintPageEventHandler == null)
                document.PrintPage += new PrintPageEventHandler(OnPrintPage);
            else
                document.PrintPage += converterSetting.PrintPageEventHandler;
            if (!converterSetting.UseStandardPrintController)
                document.PrintController = new StandardPrintController();
            return document;

        }
    }
    internal void ConfigurePrintDocument(PrintDocument document)
    {
        int index = 0;
        if (session.ydz.Count == 0)
        {
            return;
        }
        // Orientation and paper come from the page at pageIndex, which Document has just set to 0.
        Workbook4 pageSetup = ((PageEntry)session.ydz[pageIndex]).baet;
        // A nonzero vmb() means portrait and zero means landscape.
        if ((int)pageSetup.lhf().vmb() != 0)
            document.DefaultPageSettings.Landscape = false;
        else
            document.DefaultPageSettings.Landscape = true;
        index = (int)pageSetup.lhf().vkr();
        // The first paper size whose PaperKind value equals vkr() wins; if none matches, the
        // printer's default size stays.
        foreach (PaperSize papersize in document.DefaultPageSettings.PrinterSettings.PaperSizes)
            if ((int)papersize.Kind == index)
            {
                document.DefaultPageSettings.PaperSize = papersize;
                return;
            }
    }
    public int DrawPage(bool printPageRange, PrintPageEventArgs ev)
    {
        if (session != null)
        {
            session.yef(pageIndex, converterSetting, ev);
        }

        if (printPageRange)
        {
            // Moves forward only when a range is being printed, so with false the same page is
            // drawn on every call.
            pageIndex++;
        }
        return pageIndex;

    }
    private void OnPrintPage(object sender, PrintPageEventArgs ev)
    {
        PrintDocument dc = sender as PrintDocument;
        // The range is computed only at the start of a job, when pageIndex is 0.
        if (pageIndex == 0 && dc != null)
        {
            PrinterSettings settings = dc.PrinterSettings;
            int from = settings.FromPage;
            int to = settings.ToPage;
            if (settings.PrintRange == PrintRange.AllPages)
            {
                from = 1;
                to = PageCount;
            }
            else
            {
                // A reversed range falls back to all pages; otherwise both ends are clamped to [1,
                // PageCount], so with 10 pages, 12..15 becomes 10..10.
                if (from > to)
                {
                    from = 1;
                    to = PageCount;
                }
                if (from <= 0)
                {
                    from = 1;
                }
                if (to <= 0)
                {
                    to = 1;
                }
                if (from > PageCount)
                    from = PageCount;
                if (to > PageCount)
                    to = PageCount;
            }
            // Moves the start forward through PageLimit, so from 3 sets pageIndex to 2; PageEnd
            // works as an exclusive 0-based bound, so to 5 prints indices 2 to 4.
            if (from > PageLimit)
                PageLimit = from;
            PageEnd = to;
        }
        if (pageIndex >= pageEnd)
        {
            return;
        }
        // If rendering fails, pageIndex does not move and HasMorePages is not set.
        if (!session.yef(pageIndex, converterSetting, ev))
        {
            return;
        }
        pageIndex++;
        ev.HasMorePages = pageIndex < pageEnd;
        if (pageIndex >= pageEnd)
        {
            // Reset after the last page so that the next job computes its range again.
            pageIndex = 0;
        }
    }
}
