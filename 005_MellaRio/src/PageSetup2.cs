using System;
using System.Collections;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

internal partial class PageSetup2
{
    /// <summary>
    /// Print title row and column references as text; the shift methods rewrite them, and every
    /// assignment through the setters marks titlesChanged.
    /// </summary>
    private string printTitleRows;
    private string printTitleColumns;
    /// <summary>
    /// Set whenever a title string is assigned or rewritten by a shift; callers read and reset it
    /// through GetTitlesChanged and SetTitlesChanged.
    /// </summary>
    private bool titlesChanged;
    private bool isLoaded;
    /// <summary>
    /// Shared by all instances and built on first use by GetSectionCodeRegex.
    /// </summary>
    private static Regex sectionCodeRegex;
    /// <summary>
    /// Raised by SetSheetIndex; no method in this class clears it.
    /// </summary>
    internal bool IndexChanged;
    /// <summary>
    /// Owning worksheet; LoadSettings reads its kind, and the formula, font and drawing code reach
    /// its workbook through it.
    /// </summary>
    private Worksheet4 worksheet;
    private bool printHeadings;
    private bool printGridlines;
    private bool draftQuality;
    private bool centerOnPage;
    /// <summary>
    /// Raw printer settings bytes; CopyFrom copies them into a new array only when the source holds
    /// some.
    /// </summary>
    private byte[] printerSettings;
    private OrderKind orientation;
    private PaperSize paperSize;
    /// <summary>
    /// Mirrors bit 6 of the first settings flag byte; when true, LoadSettings forces Portrait print
    /// order, and SetPrintOrder and ResetPrintOrder clear it.
    /// </summary>
    private bool isDownThenOver;
    private bool printComments;
    private bool printNotes;
    /// <summary>
    /// Slots 0, 1 and 2 are left, centre and right. A slot written through the section setters
    /// starts with its own code "&amp;L", "&amp;C" or "&amp;R". The normal header and footer arrays
    /// are created in the constructor; the even and first-page arrays stay null until a setter
    /// allocates them.
    /// </summary>
    internal string[] HeaderSections;
    internal string[] FooterSections;
    internal string[] EvenHeaderSections;
    internal string[] FirstHeaderSections;
    internal string[] FirstFooterSections;
    internal string[] EvenFooterSections;
    /// <summary>
    /// printAreaSet tracks whether printArea holds a value: SetPrintArea and a shift that leaves
    /// areas set it, and a shift that removes every area clears both.
    /// </summary>
    private string printArea;
    private bool printAreaSet;
    /// <summary>
    /// Created lazily by GetDrawingObjects; FindShapeIndex and PeekDrawingObjects read the field
    /// directly, so they never create it.
    /// </summary>
    private DrawingObjectCollection drawingObjects;
    private PrintOptions printOptionsExtension;

    private int sheetIndex = -1;
    /// <summary>
    /// Margins are stored in inches; the plain getters and setters convert to and from centimetres
    /// with the factor 2.54.
    /// </summary>
    private double leftMargin = 0.5;
    private double rightMargin = 0.5;
    private double topMargin = 0.75;
    private double bottomMargin = 0.75;
    private double headerMargin = 1d;
    private double footerMargin = 1d;
    private int copies = 1;
    private int firstPage = 1;
    private int lastPage = 1;
    private bool printAllPages = true;
    /// <summary>
    /// paperKind and rawPaperKind start as the pair A4 and 9; the constructor and
    /// SetIsDefaultSettings restore that same pair.
    /// </summary>
    private LineStyle3 paperKind = LineStyle3.A4;
    private int rawPaperKind = 9;
    private bool usesDefaultPaper = true;
    private PageOrientationKind printOrder = PageOrientationKind.Portrait;
    private FillPattern printMode = FillPattern.None;
    private GradientDirection printErrors = GradientDirection.Displayed;
    private int zoom = 100;
    private bool zoomAuto = true;
    /// <summary>
    /// Becomes false when LoadSettings finds bit 2 of byte 10 set, or when a caller sets it;
    /// SaveSettings writes its inverse back into that bit.
    /// </summary>
    private bool isDefaultSettings = true;
    /// <summary>
    /// Turned off by SetDpi; after LoadSettings reads a positive DPI, it is set to the opposite of
    /// isDefaultSettings.
    /// </summary>
    internal bool UseDpiDefault = true;
    private int horizontalDpi = 300;
    private int verticalDpi = 300;
    /// <summary>
    /// Stored at offset 32 of the settings block and reset to 1 by SetIsDefaultSettings.
    /// </summary>
    private int firstPageNumber = 1;
    /// <summary>
    /// Bit field read by the flag accessors: bit 0 black and white, bit 1 draft, bit 2 print notes,
    /// bit 3 print headings. The default 4 has only the print notes bit set.
    /// </summary>
    private byte optionFlags = 4;
    private bool isAutoFit = true;
    private bool isLocked = true;

    /// <summary>
    /// Builds the regex once and caches it in the static field. The pattern matches "&amp;"
    /// followed by L, C or R in either case, unless that "&amp;" is itself preceded by "&amp;". So
    /// "&amp;LPage" becomes "Page", while "A&amp;&amp;LB" is left unchanged.
    /// </summary>
    private static Regex GetSectionCodeRegex()
    {
        if (sectionCodeRegex == null)
        {
            sectionCodeRegex = new Regex("(?<!&)(&[lLcCrR])");
        }
        return sectionCodeRegex;
    }

    internal bool GetIsLoaded()
    {
        return isLoaded;
    }

    internal void SetIsLoaded(bool value)
    {
        isLoaded = value;
    }

    internal int GetSheetIndex()
    {
        return sheetIndex;
    }

    internal void SetSheetIndex(int value)
    {
        // Any assignment, even to the current value, raises IndexChanged.
        sheetIndex = value;
        IndexChanged = true;
    }

    /// <summary>
    /// Copies the source's settings field by field into this instance. Fields not assigned here
    /// keep this instance's values. These include the even and first-page section arrays,
    /// isDefaultSettings, firstPageNumber, usesDefaultPaper, the sheet index and the print options
    /// extension.
    /// </summary>
    internal void CopyFrom(PageSetup2 source, CopyContext context)
    {
        int i;
        printTitleRows = source.printTitleRows;
        printTitleColumns = source.printTitleColumns;
        titlesChanged = source.titlesChanged;
        printHeadings = source.printHeadings;
        footerMargin = source.footerMargin;
        printGridlines = source.printGridlines;
        draftQuality = source.draftQuality;
        centerOnPage = source.centerOnPage;
        copies = source.copies;
        firstPage = source.firstPage;
        lastPage = source.lastPage;
        printAllPages = source.printAllPages;
        rightMargin = source.rightMargin;
        leftMargin = source.leftMargin;
        zoomAuto = source.zoomAuto;
        topMargin = source.topMargin;
        orientation = source.orientation;
        printOrder = source.printOrder;
        isDownThenOver = source.isDownThenOver;
        paperKind = source.paperKind;
        rawPaperKind = source.rawPaperKind;
        paperSize = source.paperSize;
        // The printer bytes go into a new array, so the two instances do not share one buffer; a
        // null or empty source leaves this instance's own bytes in place.
        if ((source.printerSettings != null) && (source.printerSettings.Length != 0))
        {
            printerSettings = new byte[source.printerSettings.Length];
            Array.Copy(source.printerSettings, printerSettings, source.printerSettings.Length);
        }
        printMode = source.printMode;
        printErrors = source.printErrors;
        printNotes = source.printNotes;
        printComments = source.printComments;
        bottomMargin = source.bottomMargin;
        headerMargin = source.headerMargin;
        zoom = source.zoom;
        optionFlags = source.optionFlags;
        // Each copied section array is a fresh three-slot array, so later slot edits on one setup
        // do not reach the other; a null source array leaves this instance's array untouched.
        if (source.HeaderSections != null)
        {
            HeaderSections = new string[3];
            for (i = 0; i < 3; i++)
            {
                HeaderSections[i] = source.HeaderSections[i];
            }
        }
        if (source.FooterSections != null)
        {
            FooterSections = new string[3];
            for (i = 0; i < 3; i++)
            {
                FooterSections[i] = source.FooterSections[i];
            }
        }
        printAreaSet = source.printAreaSet;
        printArea = source.printArea;
        // The field is cleared first, so GetDrawingObjects below builds a new collection owned by
        // this instance instead of adding to an earlier one.
        drawingObjects = null;
        if ((source.drawingObjects != null) && (source.drawingObjects.Count != 0))
        {
            // Each source item is cast to HeaderFooterShape and cloned into a new shape attached
            // to this setup's collection; the copy context is passed through to the shape's own
            // CopyFrom.
            foreach (ChartObject item in source.drawingObjects)
            {
                HeaderFooterShape sourceShape = (HeaderFooterShape) item;
                HeaderFooterShape shape = new HeaderFooterShape(this.GetDrawingObjects());
                shape.CopyFrom(sourceShape, context);
                this.GetDrawingObjects().AddShape(shape);
            }
        }
        horizontalDpi = source.horizontalDpi;
        verticalDpi = source.verticalDpi;
        UseDpiDefault = source.UseDpiDefault;
    }

    /// <summary>
    /// Creates the normal header and footer arrays up front, so SetHeaderSection and
    /// SetFooterSection can write into them without a null check; the even and first-page arrays
    /// stay null.
    /// </summary>
    internal PageSetup2(Worksheet4 owner)
    {
        HeaderSections = new string[3];
        FooterSections = new string[3];
        worksheet = owner;
        paperKind = LineStyle3.A4;
        rawPaperKind = 9;
    }

    /// <summary>
    /// Adjusts the print title rows and the print area after rows are inserted or removed at index,
    /// passing index and count unchanged to RangeShifter.ShiftRows. Each range is parsed, shifted,
    /// dropped when ShiftRows reports it removed, and the survivors are formatted back into text.
    /// </summary>
    internal void ShiftRowRanges(int index, int count)
    {
        if (printTitleRows != null)
        {
            ArrayList rowRanges = RangeShifter.ParseRowRanges(printTitleRows);
            for (int i = 0; i < rowRanges.Count; i++)
            {
                CellArea2 range = (CellArea2) rowRanges[i];
                bool removed = false;
                range = RangeShifter.ShiftRows(range, index, count, ref removed);
                if (removed)
                {
                    // Decrementing i after RemoveAt makes the loop revisit the same position,
                    // which now holds the next range.
                    rowRanges.RemoveAt(i--);
                    continue;
                }
                rowRanges[i] = range;
            }
            // When every title range has been removed, the string becomes null; titlesChanged is
            // set only on the path that writes a new string.
            if (rowRanges.Count == 0)
            {
                printTitleRows = null;
            }
            else
            {
                printTitleRows = RangeShifter.FormatRowRanges(rowRanges, true);
                titlesChanged = true;
            }
        }
        if (printArea != null)
        {
            ArrayList areas = RangeShifter.ParseAreas(printArea);
            for (int j = 0; j < areas.Count; j++)
            {
                CellArea2 area = (CellArea2) areas[j];
                // Only areas whose StartColumn and EndColumn are both other than -1 are shifted;
                // the other areas are kept as parsed and are still written back by FormatAreas.
                if ((area.StartColumn != -1) && (area.EndColumn != -1))
                {
                    bool removed = false;
                    area = RangeShifter.ShiftRows(area, index, count, ref removed);
                    if (removed)
                    {
                        areas.RemoveAt(j--);
                    }
                    else
                    {
                        areas[j] = area;
                    }
                }
            }
            // The print area and its set flag move together: an empty result clears both, and any
            // remaining area sets the flag.
            if (areas.Count == 0)
            {
                printArea = null;
                printAreaSet = false;
            }
            else
            {
                printArea = RangeShifter.FormatAreas(areas, true);
                printAreaSet = true;
            }
        }
    }

    /// <summary>
    /// Column counterpart of ShiftRowRanges, using the column parser, the column formatter and
    /// RangeShifter.ShiftColumns. Unlike the row version, both the title ranges and the print areas
    /// are shifted only when their StartRow is not -1.
    /// </summary>
    internal void ShiftColumnRanges(int index, int count)
    {
        if (printTitleColumns != null)
        {
            ArrayList columnRanges = RangeShifter.ParseColumnRanges(printTitleColumns);
            for (int i = 0; i < columnRanges.Count; i++)
            {
                CellArea2 range = (CellArea2) columnRanges[i];
                if (range.StartRow != -1)
                {
                    bool removed = false;
                    range = RangeShifter.ShiftColumns(range, index, count, ref removed);
                    if (removed)
                    {
                        columnRanges.RemoveAt(i--);
                    }
                    else
                    {
                        columnRanges[i] = range;
                    }
                }
            }
            if (columnRanges.Count == 0)
            {
                printTitleColumns = null;
            }
            else
            {
                printTitleColumns = RangeShifter.FormatColumnRanges(columnRanges, true);
                titlesChanged = true;
            }
        }
        if (printArea != null)
        {
            ArrayList areas = RangeShifter.ParseAreas(printArea);
            for (int j = 0; j < areas.Count; j++)
            {
                CellArea2 area = (CellArea2) areas[j];
                if (area.StartRow != -1)
                {
                    bool removed = false;
                    area = RangeShifter.ShiftColumns(area, index, count, ref removed);
                    if (removed)
                    {
                        areas.RemoveAt(j--);
                    }
                    else
                    {
                        areas[j] = area;
                    }
                }
            }
            if (areas.Count == 0)
            {
                printArea = null;
                printAreaSet = false;
            }
            else
            {
                printArea = RangeShifter.FormatAreas(areas, true);
                printAreaSet = true;
            }
        }
    }

    public string GetPrintTitleRows()
    {
        return printTitleRows;
    }

    /// <summary>
    /// Assigning any value, including null or the current string, marks the titles as changed.
    /// </summary>
    public void SetPrintTitleRows(string value)
    {
        printTitleRows = value;
        titlesChanged = true;
    }

    public string GetPrintTitleColumns()
    {
        return printTitleColumns;
    }

    public void SetPrintTitleColumns(string value)
    {
        printTitleColumns = value;
        titlesChanged = true;
    }

    internal bool GetTitlesChanged()
    {
        return titlesChanged;
    }

    internal void SetTitlesChanged(bool value)
    {
        titlesChanged = value;
    }

    public bool GetPrintHeadings()
    {
        return printHeadings;
    }

    public void SetPrintHeadings(bool value)
    {
        printHeadings = value;
    }

    public bool GetPrintGridlines()
    {
        return printGridlines;
    }

    public void SetPrintGridlines(bool value)
    {
        printGridlines = value;
    }

    public bool GetDraftQuality()
    {
        return draftQuality;
    }

    public void SetDraftQuality(bool value)
    {
        draftQuality = value;
    }

    public bool GetCenterOnPage()
    {
        return centerOnPage;
    }

    public void SetCenterOnPage(bool value)
    {
        centerOnPage = value;
    }

    /// <summary>
    /// Reads and writes the same centerOnPage field as GetCenterOnPage and SetCenterOnPage.
    /// </summary>
    public bool GetCenterOnPageCopy()
    {
        return centerOnPage;
    }

    public void SetCenterOnPageCopy(bool value)
    {
        centerOnPage = value;
    }

    /// <summary>
    /// Returns centimetres from the stored inches: the default 0.5 in reads back as 1.27.
    /// </summary>
    public double GetLeftMargin()
    {
        return (leftMargin * 2.54);
    }

    /// <summary>
    /// Takes centimetres and stores inches: an input of 2.54 is stored as 1.0.
    /// </summary>
    public void SetLeftMargin(double value)
    {
        leftMargin = value / 2.54;
    }

    public double GetLeftMarginInches()
    {
        return leftMargin;
    }

    public void SetLeftMarginInches(double value)
    {
        leftMargin = value;
    }

    public double GetRightMargin()
    {
        return (rightMargin * 2.54);
    }

    public void SetRightMargin(double value)
    {
        rightMargin = value / 2.54;
    }

    public double GetRightMarginInches()
    {
        return rightMargin;
    }

    public void SetRightMarginInches(double value)
    {
        rightMargin = value;
    }

    internal byte[] GetPrinterSettings()
    {
        return printerSettings;
    }

    internal void SetPrinterSettings(byte[] value)
    {
        printerSettings = value;
    }

    /// <summary>
    /// The default top margin of 0.75 in reads back as 1.905 cm; the bottom margin has the same
    /// default.
    /// </summary>
    public double GetTopMargin()
    {
        return (topMargin * 2.54);
    }

    public void SetTopMargin(double value)
    {
        topMargin = value / 2.54;
    }

    public double GetTopMarginInches()
    {
        return topMargin;
    }

    public void SetTopMarginInches(double value)
    {
        topMargin = value;
    }

    public double GetBottomMargin()
    {
        return (bottomMargin * 2.54);
    }

    public void SetBottomMargin(double value)
    {
        bottomMargin = value / 2.54;
    }

    public double GetBottomMarginInches()
    {
        return bottomMargin;
    }

    public void SetBottomMarginInches(double value)
    {
        bottomMargin = value;
    }

    /// <summary>
    /// The default header margin of 1 in reads back as 2.54 cm, and so does the default footer
    /// margin.
    /// </summary>
    public double GetHeaderMargin()
    {
        return (headerMargin * 2.54);
    }

    public void SetHeaderMargin(double value)
    {
        headerMargin = value / 2.54;
    }

    public double GetHeaderMarginInches()
    {
        return headerMargin;
    }

    public void SetHeaderMarginInches(double value)
    {
        headerMargin = value;
    }

    public double GetFooterMargin()
    {
        return (footerMargin * 2.54);
    }

    public void SetFooterMargin(double value)
    {
        footerMargin = value / 2.54;
    }

    public double GetFooterMarginInches()
    {
        return footerMargin;
    }

    public void SetFooterMarginInches(double value)
    {
        footerMargin = value;
    }

    public int GetCopies()
    {
        return copies;
    }

    /// <summary>
    /// Setting the copy count also turns zoomAuto off, which SaveSettings writes as bit 7 of byte
    /// 10.
    /// </summary>
    public void SetCopies(int value)
    {
        copies = value;
        zoomAuto = false;
    }

    public int GetFirstPage()
    {
        return firstPage;
    }

    /// <summary>
    /// Values outside 0 to 65535 are ignored without an error, which matches the two-byte slot
    /// SaveSettings writes. An accepted value calls SetIsDefaultSettings(true), which may reset
    /// paper and DPI, and then switches off printAllPages.
    /// </summary>
    public void SetFirstPage(int value)
    {
        if ((value >= 0) && (value <= 0xffff))
        {
            SetIsDefaultSettings(true);
            firstPage = value;
            printAllPages = false;
        }
    }

    /// <summary>
    /// Stores the first page with no range check and no default-settings handling, and leaves
    /// printAllPages alone.
    /// </summary>
    internal void SetFirstPageRaw(int value)
    {
        firstPage = value;
    }

    internal void SetLastPageRaw(int value)
    {
        lastPage = value;
    }

    public int GetLastPage()
    {
        return lastPage;
    }

    /// <summary>
    /// Same range check and side effects as SetFirstPage, applied to the last page.
    /// </summary>
    public void SetLastPage(int value)
    {
        if ((value >= 0) && (value <= 0xffff))
        {
            SetIsDefaultSettings(true);
            lastPage = value;
            printAllPages = false;
        }
    }

    public bool GetPrintAllPages()
    {
        return printAllPages;
    }

    /// <summary>
    /// SetFirstPage and SetLastPage clear this flag and SetZoom sets it again, so the order of
    /// those calls decides the final value.
    /// </summary>
    public void SetPrintAllPages(bool value)
    {
        printAllPages = value;
    }

    public OrderKind GetOrientation()
    {
        return orientation;
    }

    public void SetOrientation(OrderKind value)
    {
        orientation = value;
    }

    /// <summary>
    /// Without a custom PaperSize, the kind is derived again from rawPaperKind on every read, so
    /// the raw value decides the result. With a PaperSize, the stored kind is returned, which is
    /// normally Custom.
    /// </summary>
    public LineStyle3 GetPaperKind()
    {
        if (GetPaperSize() == null)
        {
            paperKind = (LineStyle3) rawPaperKind;
        }
        return paperKind;
    }

    /// <summary>
    /// A non-Custom kind drops any custom PaperSize and copies the numeric kind into rawPaperKind;
    /// Custom keeps the existing PaperSize and raw value. In both cases usesDefaultPaper becomes
    /// false.
    /// </summary>
    public void SetPaperKind(LineStyle3 value)
    {
        if (value != LineStyle3.Custom)
        {
            paperSize = null;
            rawPaperKind = (int) value;
        }
        SetIsDefaultSettings(true);
        paperKind = value;
        usesDefaultPaper = false;
    }

    internal PaperSize GetPaperSize()
    {
        return paperSize;
    }

    /// <summary>
    /// Assigning a PaperSize marks the kind Custom but leaves rawPaperKind unchanged.
    /// </summary>
    internal void SetPaperSize(PaperSize value)
    {
        paperSize = value;
        paperKind = LineStyle3.Custom;
    }

    public int GetRawPaperKind()
    {
        return rawPaperKind;
    }

    /// <summary>
    /// Values up to 118 (0x76), and exactly 256 (0x100), are cast straight to the paper kind. Other
    /// values are looked up among the default printer's paper sizes through a temporary
    /// PrintDocument. A matching RawKind makes the kind Custom and keeps that PaperSize; no match
    /// falls back to the plain cast. For example, 9 takes the direct path and leaves no PaperSize.
    /// </summary>
    public void SetRawPaperKind(int value)
    {
        if ((value > 0x76) && (value != 0x100))
        {
            bool found = false;
            PrintDocument document = new PrintDocument();
            foreach (PaperSize size in document.PrinterSettings.PaperSizes)
            {
                if (value == size.RawKind)
                {
                    rawPaperKind = value;
                    paperKind = LineStyle3.Custom;
                    paperSize = size;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                rawPaperKind = value;
                paperKind = (LineStyle3) value;
                paperSize = null;
            }
            document.Dispose();
        }
        else
        {
            paperKind = (LineStyle3) value;
            rawPaperKind = value;
            paperSize = null;
        }
    }

    /// <summary>
    /// True until SetPaperKind is first called; no other method here changes it.
    /// </summary>
    public bool GetUsesDefaultPaper()
    {
        return usesDefaultPaper;
    }

    /// <summary>
    /// Sets the print order to Landscape and clears the down-then-over bit, without touching the
    /// default-settings state.
    /// </summary>
    internal void ResetPrintOrder()
    {
        printOrder = PageOrientationKind.Landscape;
        isDownThenOver = false;
    }

    internal bool GetIsDownThenOver()
    {
        return isDownThenOver;
    }

    internal void SetIsDownThenOver(bool value)
    {
        isDownThenOver = value;
    }

    public PageOrientationKind GetPrintOrder()
    {
        return printOrder;
    }

    /// <summary>
    /// Choosing a print order also clears isDownThenOver, so bit 6 no longer forces Portrait when
    /// the saved bytes are loaded again.
    /// </summary>
    public void SetPrintOrder(PageOrientationKind value)
    {
        SetIsDefaultSettings(true);
        printOrder = value;
        isDownThenOver = false;
    }

    public FillPattern GetPrintMode()
    {
        return printMode;
    }

    public void SetPrintMode(FillPattern value)
    {
        printMode = value;
    }

    public GradientDirection GetPrintErrors()
    {
        return printErrors;
    }

    public void SetPrintErrors(GradientDirection value)
    {
        printErrors = value;
    }

    public bool GetPrintComments()
    {
        return printComments;
    }

    public void SetPrintComments(bool value)
    {
        printComments = value;
    }

    public bool GetPrintNotes()
    {
        return printNotes;
    }

    public void SetPrintNotes(bool value)
    {
        printNotes = value;
    }

    public int GetZoom()
    {
        return zoom;
    }

    /// <summary>
    /// Values outside 10 to 400 throw an ArgumentException; LoadSettings applies the same range but
    /// skips bad values silently. An accepted zoom also sets printAllPages back to true.
    /// </summary>
    public void SetZoom(int value)
    {
        if ((value < 10) || (value > 400))
        {
            throw new ArgumentException("Zoom value should be between 10 and 400.");
        }
        SetIsDefaultSettings(true);
        zoom = value;
        printAllPages = true;
    }

    /// <summary>
    /// Stores the zoom with no range check and no side effects.
    /// </summary>
    internal void SetZoomRaw(int value)
    {
        zoom = value;
    }

    public bool GetZoomAuto()
    {
        return zoomAuto;
    }

    public void SetZoomAuto(bool value)
    {
        zoomAuto = value;
    }

    /// <summary>
    /// Decodes the 34-byte block written by SaveSettings and ignores shorter input entirely. The
    /// layout is: paper kind at offset 0, zoom at 2, copies at 4, last page at 6, first page at 8,
    /// flag bytes at 10 and 11, horizontal and vertical DPI at 12 and 14, right and left margins as
    /// inch doubles at 16 and 24, and the first page number at 32.
    /// </summary>
    internal void LoadSettings(byte[] data)
    {
        if (data.Length >= 0x22)
        {
            ushort paper = BitConverter.ToUInt16(data, 0);
            // Paper kinds 1 to 255 go through SetRawPaperKind; 0 and values of 256 or more leave
            // the current paper unchanged.
            if ((paper > 0) && (paper < 0x100))
            {
                SetRawPaperKind(paper);
            }
            copies = BitConverter.ToInt16(data, 4);
            lastPage = BitConverter.ToUInt16(data, 6);
            firstPage = BitConverter.ToUInt16(data, 8);
            // Bit 0 of byte 10 selects the orientation value and bit 1 the print order; later bits
            // can still overwrite the print order.
            int flag = data[10] & 1;
            if (flag == 0)
            {
                orientation = OrderKind.DownThenOver2;
            }
            else
            {
                orientation = OrderKind.OverThenDown2;
            }
            flag = data[10] & 2;
            if (flag == 0)
            {
                printOrder = PageOrientationKind.Landscape;
            }
            else
            {
                printOrder = PageOrientationKind.Portrait;
            }
            // Bit 2 marks non-default settings. The print order is then set from the sheet kind:
            // Portrait for a non-chart sheet, and Landscape for a chart sheet or when there is no
            // worksheet. The zoom in bytes 2 and 3 is not read. Without bit 2, the zoom is taken
            // only if it lies in 10 to 400, so a stored 5 keeps the current zoom.
            flag = data[10] & 4;
            if (flag != 0)
            {
                isDefaultSettings = false;
                if ((worksheet != null) && (worksheet.GetKind() != WorksheetKind.Chart))
                {
                    printOrder = PageOrientationKind.Portrait;
                }
                else
                {
                    printOrder = PageOrientationKind.Landscape;
                }
            }
            else
            {
                isDefaultSettings = true;
                ushort scale = BitConverter.ToUInt16(data, 2);
                if ((scale >= 10) && (scale <= 400))
                {
                    zoom = scale;
                }
            }
            flag = data[10] & 8;
            if (flag == 0)
            {
                printHeadings = false;
            }
            else
            {
                printHeadings = true;
            }
            flag = data[10] & 0x10;
            if (flag == 0)
            {
                centerOnPage = false;
            }
            else
            {
                centerOnPage = true;
            }
            // Bit 7 set means zoomAuto is off; SaveSettings also sets this bit when copies differ
            // from 1.
            flag = data[10] & 0x80;
            if (flag == 0)
            {
                zoomAuto = true;
            }
            else
            {
                zoomAuto = false;
            }
            // Bit 6 is read after bits 1 and 2, so when it is set it has the last word and forces
            // Portrait.
            isDownThenOver = (data[10] & 0x40) != 0;
            if (isDownThenOver)
            {
                printOrder = PageOrientationKind.Portrait;
            }
            // Bit 5 of byte 10 says whether comments print at all; bit 1 of byte 11 then picks
            // AtEnd over InPlace. Example: byte 10 = 0x20 and byte 11 = 0x02 give AtEnd, while
            // byte 11 = 0x00 gives InPlace.
            int notesFlag = data[10] & 0x20;
            flag = data[11] & 2;
            if (notesFlag == 0)
            {
                printMode = FillPattern.None;
            }
            else if (flag == 0)
            {
                printMode = FillPattern.InPlace;
            }
            else
            {
                printMode = FillPattern.AtEnd;
            }
            // Bits 2 and 3 of byte 11 hold the error printing mode as a value from 0 to 3; for
            // example, byte 11 = 0x08 gives 2, which is Dash.
            flag = (data[11] & 12) >> 2;
            switch (flag)
            {
                case 0:
                    printErrors = GradientDirection.Displayed;
                    break;

                case 1:
                    printErrors = GradientDirection.Blank;
                    break;

                case 2:
                    printErrors = GradientDirection.Dash;
                    break;

                case 3:
                    printErrors = GradientDirection.NotAvailable;
                    break;
            }
            // A positive DPI replaces the current one, and UseDpiDefault becomes the opposite of
            // isDefaultSettings as just decoded from bit 2. Zero or a negative value leaves both
            // unchanged.
            short dpi = BitConverter.ToInt16(data, 12);
            if (dpi > 0)
            {
                UseDpiDefault = !isDefaultSettings;
                horizontalDpi = dpi;
            }
            dpi = BitConverter.ToInt16(data, 14);
            if (dpi > 0)
            {
                UseDpiDefault = !isDefaultSettings;
                verticalDpi = dpi;
            }
            // Only the left and right margins are part of this block; the top, bottom, header and
            // footer margins are not read here.
            rightMargin = BitConverter.ToDouble(data, 0x10);
            leftMargin = BitConverter.ToDouble(data, 0x18);
            firstPageNumber = BitConverter.ToUInt16(data, 0x20);
        }
    }

    /// <summary>
    /// Encodes the same 34-byte layout that LoadSettings reads. Each integer goes through a ushort
    /// cast into its two-byte slot. The flag bytes start at zero, and each set condition ORs in its
    /// bit.
    /// </summary>
    internal byte[] SaveSettings()
    {
        byte[] buffer = new byte[0x22];
        // The paper slot takes rawPaperKind, not paperKind, so a custom size is written as its raw
        // printer code.
        Array.Copy(BitConverter.GetBytes((ushort) GetRawPaperKind()), 0, buffer, 0, 2);
        Array.Copy(BitConverter.GetBytes((ushort) zoom), 0, buffer, 2, 2);
        Array.Copy(BitConverter.GetBytes((ushort) copies), 0, buffer, 4, 2);
        Array.Copy(BitConverter.GetBytes((ushort) lastPage), 0, buffer, 6, 2);
        Array.Copy(BitConverter.GetBytes((ushort) firstPage), 0, buffer, 8, 2);
        if (orientation == OrderKind.OverThenDown2)
        {
            buffer[10] = (byte) (buffer[10] | 1);
        }
        if (printOrder == PageOrientationKind.Portrait)
        {
            buffer[10] = (byte) (buffer[10] | 2);
        }
        // Bit 2 is the inverse of isDefaultSettings, matching how LoadSettings sets that flag.
        if (!GetIsDefaultSettings())
        {
            buffer[10] = (byte) (buffer[10] | 4);
        }
        if (printHeadings)
        {
            buffer[10] = (byte) (buffer[10] | 8);
        }
        if (centerOnPage)
        {
            buffer[10] = (byte) (buffer[10] | 0x10);
        }
        if (printMode != FillPattern.None)
        {
            buffer[10] = (byte) (buffer[10] | 0x20);
        }
        if (isDownThenOver)
        {
            buffer[10] = (byte) (buffer[10] | 0x40);
        }
        // Bit 7 means zoomAuto is off or the copy count is not 1; LoadSettings reads it back only
        // as zoomAuto = false.
        if ((!zoomAuto) || (copies != 1))
        {
            buffer[10] = (byte) (buffer[10] | 0x80);
        }
        // The print mode uses two bits: bit 5 of byte 10 for any printing and bit 1 of byte 11 for
        // AtEnd. InPlace sets only the first.
        if (printMode == FillPattern.AtEnd)
        {
            buffer[11] = (byte) (buffer[11] | 2);
        }
        // Displayed leaves bits 2 and 3 at 0; the other modes write 1, 2 or 3 into those bits,
        // mirroring the switch in LoadSettings.
        switch (printErrors)
        {
            case GradientDirection.Blank:
                buffer[11] = (byte) (buffer[11] | 4);
                break;

            case GradientDirection.Dash:
                buffer[11] = (byte) (buffer[11] | 8);
                break;

            case GradientDirection.NotAvailable:
                buffer[11] = (byte) (buffer[11] | 12);
                break;
        }
        Array.Copy(BitConverter.GetBytes((ushort) horizontalDpi), 0, buffer, 12, 2);
        Array.Copy(BitConverter.GetBytes((ushort) verticalDpi), 0, buffer, 14, 2);
        Array.Copy(BitConverter.GetBytes(rightMargin), 0, buffer, 0x10, 8);
        Array.Copy(BitConverter.GetBytes(leftMargin), 0, buffer, 0x18, 8);
        Array.Copy(BitConverter.GetBytes((ushort) firstPageNumber), 0, buffer, 0x20, 2);
        return buffer;
    }

    internal bool GetIsDefaultSettings()
    {
        return isDefaultSettings;
    }

    /// <summary>
    /// Only the change from false to true does more than assign. It also restores paper A4 with raw
    /// kind 9, first page number 1, and a DPI of 300 in both directions. Setting true when already
    /// true, or setting false, just stores the value. The public setters that call this pass true,
    /// so their first call after loading non-default settings performs the reset.
    /// </summary>
    internal void SetIsDefaultSettings(bool value)
    {
        if ((isDefaultSettings != value) && (!isDefaultSettings))
        {
            isDefaultSettings = value;
            paperKind = LineStyle3.A4;
            rawPaperKind = 9;
            firstPageNumber = 1;
            verticalDpi = 0x12c;
            horizontalDpi = 0x12c;
        }
        else
        {
            isDefaultSettings = value;
        }
    }

    internal int GetHorizontalDpi()
    {
        return horizontalDpi;
    }

    internal void SetHorizontalDpi(int value)
    {
        horizontalDpi = value;
    }

    internal int GetVerticalDpi()
    {
        return verticalDpi;
    }

    internal void SetVerticalDpi(int value)
    {
        verticalDpi = value;
    }

    public int GetDpi()
    {
        return horizontalDpi;
    }

    /// <summary>
    /// Sets both directions to one value and marks the DPI as not default; zero or a negative value
    /// is ignored. GetDpi reports only the horizontal value.
    /// </summary>
    public void SetDpi(int value)
    {
        if (value > 0)
        {
            horizontalDpi = value;
            verticalDpi = value;
            UseDpiDefault = false;
        }
    }

    public int GetFirstPageNumber()
    {
        return firstPageNumber;
    }

    public void SetFirstPageNumber(int value)
    {
        firstPageNumber = value;
    }

    /// <summary>
    /// Replaces the normal header and footer arrays with empty ones; the even and first-page arrays
    /// and any section pictures stay as they are.
    /// </summary>
    public void ResetHeadersAndFooters()
    {
        HeaderSections = new string[3];
        FooterSections = new string[3];
    }

    /// <summary>
    /// Indices 0, 1 and 2 select left, centre and right, and any other index throws. The returned
    /// string keeps its leading section code, which GetHeaderSectionText strips.
    /// </summary>
    public string GetHeaderSection(int index)
    {
        if ((index < 0) || (index > 2))
        {
            throw new ArgumentException("Invalid  section index ");
        }
        if (HeaderSections == null)
        {
            return null;
        }
        return HeaderSections[index];
    }

    /// <summary>
    /// Removes leading section codes from text and tokenizes the rest with the workbook's formula
    /// parser. Every token that has no font and is not itself a font token then receives a copy of
    /// the workbook's default font. Null or empty text returns null. Example: "&amp;L&amp;CAbc"
    /// loses "&amp;L" and "&amp;C", and "Abc" is parsed.
    /// </summary>
    public FormulaToken[] ParseHeaderFooterFormulas(string text)
    {
        if ((text != null) && (text.Length != 0))
        {
            int index = 0;
            // Codes are removed only while at least one more character follows them, and stripping
            // stops at the first character that is not a section code. So "&Lx" becomes "x", but a
            // lone "&L" stays whole.
            while ((index + 2) < text.Length)
            {
                if (text[index] == '&')
                {
                    bool isSectionCode = false;
                    switch (text[index + 1])
                    {
                        case 'C':
                        case 'L':
                        case 'R':
                        case 'c':
                        case 'l':
                        case 'r':
                            isSectionCode = true;
                            index += 2;
                            break;
                    }
                    if (!isSectionCode)
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }
            }
            if (index != 0)
            {
                text = text.Substring(index);
            }
            if (text.Length == 0)
            {
                return null;
            }
            ArrayList list = FormulaToken.Parse(this.worksheet.GetWorkbook().GetFormulaParser(), text);
            FormulaToken[] tokens = new FormulaToken[list.Count];
            // One FontRecord is created and filled from the workbook default font, and that same
            // instance is assigned to every token that lacks a font.
            FontRecord font = new FontRecord(this.worksheet.GetWorkbook(), null, false);
            font.CopyFrom(this.worksheet.GetWorkbook().GetDefaultFont());
            for (int i = 0; i < list.Count; i++)
            {
                tokens[i] = (FormulaToken) list[i];
                if ((tokens[i].GetFont() == null) && (tokens[i].GetKind() != FormulaKind.Font))
                {
                    tokens[i].Font = font;
                }
            }
            return tokens;
        }
        return null;
    }

    /// <summary>
    /// Returns the stored section with every unescaped section code removed by the shared regex;
    /// returns null when the array or the slot is null.
    /// </summary>
    internal string GetHeaderSectionText(int index)
    {
        if ((index < 0) || (index > 2))
        {
            throw new ArgumentException("Invalid  section index ");
        }
        if (HeaderSections == null)
        {
            return null;
        }
        string input = HeaderSections[index];
        if (input != null)
        {
            input = GetSectionCodeRegex().Replace(input, "");
        }
        return input;
    }

    /// <summary>
    /// Footer counterpart of GetHeaderSection, with the same index check and null handling.
    /// </summary>
    public string GetFooterSection(int index)
    {
        if ((index < 0) || (index > 2))
        {
            throw new ArgumentException("Invalid  section index ");
        }
        if (FooterSections == null)
        {
            return null;
        }
        return FooterSections[index];
    }

    internal string GetFooterSectionText(int index)
    {
        if ((index < 0) || (index > 2))
        {
            throw new ArgumentException("Invalid  section index ");
        }
        if (FooterSections == null)
        {
            return null;
        }
        string input = FooterSections[index];
        if (input != null)
        {
            input = GetSectionCodeRegex().Replace(input, "");
        }
        return input;
    }

    /// <summary>
    /// Non-empty text is stored with its section's code in front unless it already begins with that
    /// code. So "Page" at index 1 becomes "&amp;CPage" and "&amp;CPage" is kept as is. A code for
    /// another section is not replaced: "&amp;LX" at index 1 is stored as "&amp;C&amp;LX".
    /// </summary>
    public void SetHeaderSection(int index, string text)
    {
        if ((index < 0) || (index > 2))
        {
            throw new ArgumentException("Invalid  section index ");
        }
        if ((text != null) && (text != ""))
        {
            switch (index)
            {
                case 0:
                    if (text.IndexOf("&L") == 0)
                    {
                        HeaderSections[0] = text;
                    }
                    else
                    {
                        HeaderSections[0] = "&L" + text;
                    }
                    break;

                case 1:
                    if (text.IndexOf("&C") == 0)
                    {
                        HeaderSections[1] = text;
                    }
                    else
                    {
                        HeaderSections[1] = "&C" + text;
                    }
                    break;

                case 2:
                    if (text.IndexOf("&R") == 0)
                    {
                        HeaderSections[2] = text;
                    }
                    else
                    {
                        HeaderSections[2] = "&R" + text;
                    }
                    break;
            }
        }
        else
        {
            // Clearing the text also removes that section's header picture shape, and its image if
            // no other shape uses it.
            HeaderSections[index] = null;
            ClearHeaderSection(index);
        }
    }

    /// <summary>
    /// Same rules as SetHeaderSection applied to the footer slots; ClearFooterSection removes the
    /// footer picture when the text is cleared.
    /// </summary>
    public void SetFooterSection(int index, string text)
    {
        if ((index < 0) || (index > 2))
        {
            throw new ArgumentException("Invalid  section index ");
        }
        if ((text != null) && (text != ""))
        {
            switch (index)
            {
                case 0:
                    if (text.IndexOf("&L") == 0)
                    {
                        FooterSections[0] = text;
                    }
                    else
                    {
                        FooterSections[0] = "&L" + text;
                    }
                    break;

                case 1:
                    if (text.IndexOf("&C") == 0)
                    {
                        FooterSections[1] = text;
                    }
                    else
                    {
                        FooterSections[1] = "&C" + text;
                    }
                    break;

                case 2:
                    if (text.IndexOf("&R") == 0)
                    {
                        FooterSections[2] = text;
                    }
                    else
                    {
                        FooterSections[2] = "&R" + text;
                    }
                    break;
            }
        }
        else
        {
            FooterSections[index] = null;
            ClearFooterSection(index);
        }
    }

    internal byte GetOptionFlags()
    {
        return optionFlags;
    }

    internal void SetOptionFlags(byte value)
    {
        optionFlags = value;
    }

    /// <summary>
    /// Creates the even-page array only when non-empty text arrives; clearing a slot while the
    /// array is null does nothing. Unlike SetHeaderSection, clearing never touches picture shapes.
    /// </summary>
    public void SetEvenHeaderSection(int index, string text)
    {
        if ((index < 0) || (index > 2))
        {
            throw new ArgumentException("Invalid  section index ");
        }
        if ((text != null) && (text != ""))
        {
            if (EvenHeaderSections == null)
            {
                EvenHeaderSections = new string[3];
            }
            switch (index)
            {
                case 0:
                    if (text.IndexOf("&L") == 0)
                    {
                        EvenHeaderSections[0] = text;
                    }
                    else
                    {
                        EvenHeaderSections[0] = "&L" + text;
                    }
                    break;

                case 1:
                    if (text.IndexOf("&C") == 0)
                    {
                        EvenHeaderSections[1] = text;
                    }
                    else
                    {
                        EvenHeaderSections[1] = "&C" + text;
                    }
                    break;

                case 2:
                    if (text.IndexOf("&R") == 0)
                    {
                        EvenHeaderSections[2] = text;
                    }
                    else
                    {
                        EvenHeaderSections[2] = "&R" + text;
                    }
                    break;
            }
        }
        else if (EvenHeaderSections != null)
        {
            EvenHeaderSections[index] = null;
        }
    }

    /// <summary>
    /// Returns null while no even-page header has been set, because the array itself is still null.
    /// </summary>
    internal string GetEvenHeaderSectionText(int index)
    {
        if ((index < 0) || (index > 2))
        {
            throw new ArgumentException("Invalid  section index ");
        }
        if (EvenHeaderSections == null)
        {
            return null;
        }
        string input = EvenHeaderSections[index];
        if (input != null)
        {
            input = GetSectionCodeRegex().Replace(input, "");
        }
        return input;
    }

    public string GetEvenHeaderSection(int index)
    {
        if ((index < 0) || (index > 2))
        {
            throw new ArgumentException("Invalid  section index ");
        }
        if (EvenHeaderSections == null)
        {
            return null;
        }
        return EvenHeaderSections[index];
    }

    internal string GetFirstHeaderSectionText(int index)
    {
        if ((index < 0) || (index > 2))
        {
            throw new ArgumentException("Invalid  section index ");
        }
        if (FirstHeaderSections == null)
        {
            return null;
        }
        string input = FirstHeaderSections[index];
        if (input != null)
        {
            input = GetSectionCodeRegex().Replace(input, "");
        }
        return input;
    }

    /// <summary>
    /// Unlike the even-page setters, this allocates the first-page array even when the text is
    /// empty, so clearing a slot can leave an array of three nulls behind. Picture shapes are not
    /// touched.
    /// </summary>
    public void SetFirstHeaderSection(int index, string text)
    {
        if ((index < 0) || (index > 2))
        {
            throw new ArgumentException("Invalid  section index ");
        }
        if (FirstHeaderSections == null)
        {
            FirstHeaderSections = new string[3];
        }
        if ((text == null) || (text == ""))
        {
            FirstHeaderSections[index] = null;
        }
        else
        {
            switch (index)
            {
                case 0:
                    if (text.IndexOf("&L") == 0)
                    {
                        FirstHeaderSections[0] = text;
                    }
                    else
                    {
                        FirstHeaderSections[0] = "&L" + text;
                    }
                    break;

                case 1:
                    if (text.IndexOf("&C") == 0)
                    {
                        FirstHeaderSections[1] = text;
                    }
                    else
                    {
                        FirstHeaderSections[1] = "&C" + text;
                    }
                    break;

                case 2:
                    if (text.IndexOf("&R") == 0)
                    {
                        FirstHeaderSections[2] = text;
                    }
                    else
                    {
                        FirstHeaderSections[2] = "&R" + text;
                    }
                    break;
            }
        }
    }

    public string GetFirstHeaderSection(int index)
    {
        if ((index < 0) || (index > 2))
        {
            throw new ArgumentException("Invalid  section index ");
        }
        if (FirstHeaderSections == null)
        {
            return null;
        }
        return FirstHeaderSections[index];
    }

    /// <summary>
    /// Mirrors SetEvenHeaderSection for the even-page footer array, including the lazy allocation
    /// on non-empty text.
    /// </summary>
    public void SetEvenFooterSection(int index, string text)
    {
        if ((index < 0) || (index > 2))
        {
            throw new ArgumentException("Invalid  section index ");
        }
        if ((text != null) && (text != ""))
        {
            if (EvenFooterSections == null)
            {
                EvenFooterSections = new string[3];
            }
            switch (index)
            {
                case 0:
                    if (text.IndexOf("&L") == 0)
                    {
                        EvenFooterSections[0] = text;
                    }
                    else
                    {
                        EvenFooterSections[0] = "&L" + text;
                    }
                    break;

                case 1:
                    if (text.IndexOf("&C") == 0)
                    {
                        EvenFooterSections[1] = text;
                    }
                    else
                    {
                        EvenFooterSections[1] = "&C" + text;
                    }
                    break;

                case 2:
                    if (text.IndexOf("&R") == 0)
                    {
                        EvenFooterSections[2] = text;
                    }
                    else
                    {
                        EvenFooterSections[2] = "&R" + text;
                    }
                    break;
            }
        }
        else if (EvenFooterSections != null)
        {
            EvenFooterSections[index] = null;
        }
    }

    public string GetEvenFooterSection(int index)
    {
        if ((index < 0) || (index > 2))
        {
            throw new ArgumentException("Invalid  section index ");
        }
        if (EvenFooterSections == null)
        {
            return null;
        }
        return EvenFooterSections[index];
    }

    /// <summary>
    /// Mirrors SetFirstHeaderSection for the first-page footer array, including allocation on empty
    /// text.
    /// </summary>
    public void SetFirstFooterSection(int index, string text)
    {
        if ((index < 0) || (index > 2))
        {
            throw new ArgumentException("Invalid  section index ");
        }
        if (FirstFooterSections == null)
        {
            FirstFooterSections = new string[3];
        }
        if ((text == null) || (text == ""))
        {
            FirstFooterSections[index] = null;
        }
        else
        {
            switch (index)
            {
                case 0:
                    if (text.IndexOf("&L") == 0)
                    {
                        FirstFooterSections[0] = text;
                    }
                    else
                    {
                        FirstFooterSections[0] = "&L" + text;
                    }
                    break;

                case 1:
                    if (text.IndexOf("&C") == 0)
                    {
                        FirstFooterSections[1] = text;
                    }
                    else
                    {
                        FirstFooterSections[1] = "&C" + text;
                    }
                    break;

                case 2:
                    if (text.IndexOf("&R") == 0)
                    {
                        FirstFooterSections[2] = text;
                    }
                    else
                    {
                        FirstFooterSections[2] = "&R" + text;
                    }
                    break;
            }
        }
    }

    internal string GetFirstFooterSectionText(int index)
    {
        if ((index < 0) || (index > 2))
        {
            throw new ArgumentException("Invalid  section index ");
        }
        if (FirstFooterSections == null)
        {
            return null;
        }
        string input = FirstFooterSections[index];
        if (input != null)
        {
            input = GetSectionCodeRegex().Replace(input, "");
        }
        return input;
    }

    internal string GetEvenFooterSectionText(int index)
    {
        if ((index < 0) || (index > 2))
        {
            throw new ArgumentException("Invalid  section index ");
        }
        if (EvenFooterSections == null)
        {
            return null;
        }
        string input = EvenFooterSections[index];
        if (input != null)
        {
            input = GetSectionCodeRegex().Replace(input, "");
        }
        return input;
    }

    public string GetFirstFooterSection(int index)
    {
        if ((index < 0) || (index > 2))
        {
            throw new ArgumentException("Invalid  section index ");
        }
        if (FirstFooterSections == null)
        {
            return null;
        }
        return FirstFooterSections[index];
    }

    /// <summary>
    /// Tests bit 0 of optionFlags; the three pairs that follow use bits 1, 2 and 3 in the same way.
    /// </summary>
    public bool GetBlackAndWhiteFlag()
    {
        return ((optionFlags & 1) != 0);
    }

    public void SetBlackAndWhiteFlag(bool value)
    {
        if (value)
        {
            optionFlags = (byte) (optionFlags | 1);
        }
        else
        {
            // Clearing ANDs with the complement of the bit and leaves the other seven bits as they
            // were.
            optionFlags = (byte) (optionFlags & 0xfe);
        }
    }

    public bool GetDraftFlag()
    {
        return ((optionFlags & 2) != 0);
    }

    public void SetDraftFlag(bool value)
    {
        if (value)
        {
            optionFlags = (byte) (optionFlags | 2);
        }
        else
        {
            optionFlags = (byte) (optionFlags & 0xfd);
        }
    }

    public bool GetPrintNotesFlag()
    {
        return ((optionFlags & 4) != 0);
    }

    /// <summary>
    /// With the default optionFlags of 4 this flag starts as true; it is kept apart from the
    /// printNotes field and from printMode.
    /// </summary>
    public void SetPrintNotesFlag(bool value)
    {
        if (value)
        {
            optionFlags = (byte) (optionFlags | 4);
        }
        else
        {
            optionFlags = (byte) (optionFlags & 0xfb);
        }
    }

    public bool GetPrintHeadingsFlag()
    {
        return ((optionFlags & 8) != 0);
    }

    public void SetPrintHeadingsFlag(bool value)
    {
        if (value)
        {
            optionFlags = (byte) (optionFlags | 8);
        }
        else
        {
            optionFlags = (byte) (optionFlags & 0xf7);
        }
    }

    /// <summary>
    /// Cuts a combined header or footer string at each "&amp;L", "&amp;C" or "&amp;R", in either
    /// case, writing each piece with its code into sections[0], [1] or [2]. "&amp;&amp;" is skipped
    /// as an escaped ampersand, and other "&amp;" codes stay inside the current piece. Slots the
    /// text never reaches keep their previous content, and a later piece for the same section
    /// overwrites an earlier one. Example: "&amp;LA&amp;CB" gives [0] = "&amp;LA" and [1] =
    /// "&amp;CB".
    /// </summary>
    internal static void SplitSections(string text, string[] sections)
    {
        int currentSection = -1;
        int startIndex = 0;
        for (int i = 0; i < text.Length; i++)
        {
            if ((text[i] == '&') && ((i + 1) < text.Length))
            {
                int section;
                switch (text[i + 1])
                {
                    case 'C':
                    case 'c':
                        section = 1;
                        break;

                    case 'L':
                    case 'l':
                        section = 0;
                        break;

                    case 'R':
                    case 'r':
                        section = 2;
                        break;

                    case '&':
                        i++;
                        continue;

                    default:
                        continue;
                }
                if ((i - startIndex) > 0)
                {
                    // Text before the first code has no code of its own, so it goes one slot left
                    // of the section that follows, or into slot 0. Example: "Title&RPage" puts
                    // "Title" in [1] and "&RPage" in [2].
                    if ((startIndex == 0) && (currentSection == -1))
                    {
                        currentSection = ((section - 1) < 0) ? 0 : (section - 1);
                    }
                    sections[currentSection] = text.Substring(startIndex, i - startIndex);
                }
                currentSection = section;
                startIndex = i;
            }
        }
        // The tail after the last code goes to that code's section; text with no code at all lands
        // in the centre slot.
        if (startIndex < text.Length)
        {
            sections[(currentSection == -1) ? 1 : currentSection] = text.Substring(startIndex);
        }
    }

    /// <summary>
    /// Decodes a stored header string from byte 3 onward and splits it into HeaderSections; input
    /// of 2 bytes or fewer is ignored, and bytes 0 and 1 are not read. A zero at byte 2 means one
    /// byte per character: each byte becomes the low byte of a UTF-16 unit with a zero high byte,
    /// so 0x41 reads as "A". Any other value means the bytes are UTF-16 little-endian text.
    /// </summary>
    internal void LoadHeaderSections(byte[] data)
    {
        if (data.Length > 2)
        {
            string text;
            if (data[2] == 0)
            {
                byte[] buffer = new byte[(data.Length - 3) * 2];
                for (int i = 0; i < (buffer.Length / 2); i++)
                {
                    buffer[2 * i] = data[3 + i];
                }
                text = Encoding.Unicode.GetString(buffer);
            }
            else
            {
                text = Encoding.Unicode.GetString(data, 3, data.Length - 3);
            }
            if (HeaderSections == null)
            {
                HeaderSections = new string[3];
            }
            // The existing array is reused, so slots the new text does not name keep their earlier
            // values.
            SplitSections(text, HeaderSections);
        }
    }

    /// <summary>
    /// Applies the same decoding and splitting as LoadHeaderSections to FooterSections.
    /// </summary>
    internal void LoadFooterSections(byte[] data)
    {
        if (data.Length > 2)
        {
            if (FooterSections == null)
            {
                FooterSections = new string[3];
            }
            string text;
            if (data[2] == 0)
            {
                byte[] buffer = new byte[(data.Length - 3) * 2];
                for (int i = 0; i < (buffer.Length / 2); i++)
                {
                    buffer[2 * i] = data[3 + i];
                }
                text = Encoding.Unicode.GetString(buffer);
            }
            else
            {
                text = Encoding.Unicode.GetString(data, 3, data.Length - 3);
            }
            SplitSections(text, FooterSections);
        }
    }

    public string GetPrintArea()
    {
        return printArea;
    }

    /// <summary>
    /// Any assignment, null included, marks the print area as set.
    /// </summary>
    public void SetPrintArea(string value)
    {
        printArea = value;
        printAreaSet = true;
    }

    internal bool GetPrintAreaSet()
    {
        return printAreaSet;
    }

    internal void SetPrintAreaSet(bool value)
    {
        printAreaSet = value;
    }

    /// <summary>
    /// Created on first request from this worksheet, its workbook and the workbook's drawing group;
    /// PeekDrawingObjects returns the field without creating anything.
    /// </summary>
    internal DrawingObjectCollection GetDrawingObjects()
    {
        if (drawingObjects == null)
        {
            drawingObjects = new DrawingObjectCollection(this.worksheet.GetWorkbook(), this.worksheet, this.worksheet.GetWorkbook().GetDrawingGroup(), this, -1);
        }
        return drawingObjects;
    }

    internal void SetDrawingObjects(DrawingObjectCollection value)
    {
        drawingObjects = value;
    }

    internal DrawingObjectCollection PeekDrawingObjects()
    {
        return drawingObjects;
    }

    /// <summary>
    /// Maps 0, 1 and 2 to the letters used both in section codes and in picture shape names; any
    /// other index throws.
    /// </summary>
    internal static char GetSectionLetter(int index)
    {
        switch (index)
        {
            case 0:
                return 'L';

            case 1:
                return 'C';

            case 2:
                return 'R';
        }
        throw new ArgumentException("Invalid  section index ");
    }

    /// <summary>
    /// Finds the header picture shape named by the section letter plus "H", for example "CH" for
    /// index 1, and removes it. RemoveUnusedImage then drops its image if nothing else refers to
    /// it. With no such shape the image index stays -1 and nothing is removed.
    /// </summary>
    internal void ClearHeaderSection(int index)
    {
        char letter = GetSectionLetter(index);
        int shapeIndex = FindShapeIndex(letter + "" + 'H');
        int imageIndex = -1;
        if (shapeIndex != -1)
        {
            HeaderFooterShape shape = (HeaderFooterShape) this.GetDrawingObjects().GetItem(shapeIndex);
            imageIndex = shape.GetImageIndex();
            this.GetDrawingObjects().Remove(shape);
        }
        RemoveUnusedImage(imageIndex);
    }

    /// <summary>
    /// Footer counterpart of ClearHeaderSection, using shape names ending in "F".
    /// </summary>
    internal void ClearFooterSection(int index)
    {
        char letter = GetSectionLetter(index);
        int shapeIndex = FindShapeIndex(letter + "" + 'F');
        int imageIndex = -1;
        if (shapeIndex != -1)
        {
            HeaderFooterShape shape = (HeaderFooterShape) this.GetDrawingObjects().GetItem(shapeIndex);
            imageIndex = shape.GetImageIndex();
            this.GetDrawingObjects().Remove(shape);
        }
        RemoveUnusedImage(imageIndex);
    }

    /// <summary>
    /// Image indices held by shapes are 1-based positions in the workbook drawing group's image
    /// list, as RemoveAt(imageIndex - 1) shows. When no shape in this setup's collection still uses
    /// the index, the image is removed. Every shape here with a higher index then moves down by
    /// one, so removing image 2 of 3 turns a shape's index 3 into 2.
    /// </summary>
    private void RemoveUnusedImage(int imageIndex)
    {
        if (imageIndex != -1)
        {
            bool inUse = false;
            for (int i = 0; i < this.GetDrawingObjects().Count; i++)
            {
                HeaderFooterShape shape = (HeaderFooterShape) this.GetDrawingObjects().GetItem(i);
                if (imageIndex == shape.GetImageIndex())
                {
                    inUse = true;
                    break;
                }
            }
            if (!inUse)
            {
                // Returns without removing anything when the workbook has no drawing group, no
                // image store or an empty image list.
                if (((this.worksheet.GetWorkbook().PeekDrawingGroup() == null) || (this.worksheet.GetWorkbook().PeekDrawingGroup().GetImageStore() == null)) || (this.worksheet.GetWorkbook().PeekDrawingGroup().GetImages().Count == 0))
                {
                    return;
                }
                this.worksheet.GetWorkbook().GetDrawingGroup().GetImages().RemoveAt(imageIndex - 1);
                for (int j = 0; j < this.GetDrawingObjects().Count; j++)
                {
                    HeaderFooterShape other = (HeaderFooterShape) this.GetDrawingObjects().GetItem(j);
                    if (other.GetImageIndex() > imageIndex)
                    {
                        other.SetImageIndex(other.GetImageIndex() - 1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Replaces any picture already in the section, found by its name, with a new shape that
    /// CreateSectionShape builds from the image bytes; the old shape is removed by position with
    /// RemoveShapeAt.
    /// </summary>
    public HeaderFooterShape SetHeaderPicture(int index, byte[] imageData)
    {
        char letter = GetSectionLetter(index);
        int shapeIndex = FindShapeIndex(letter + "" + 'H');
        if (shapeIndex != -1)
        {
            this.GetDrawingObjects().RemoveShapeAt(shapeIndex);
        }
        return this.CreateSectionShape(letter + "" + 'H', imageData);
    }

    /// <summary>
    /// Footer counterpart of SetHeaderPicture, using shape names ending in "F".
    /// </summary>
    public HeaderFooterShape SetFooterPicture(int index, byte[] imageData)
    {
        char letter = GetSectionLetter(index);
        int shapeIndex = FindShapeIndex(letter + "" + 'F');
        if (shapeIndex != -1)
        {
            this.GetDrawingObjects().RemoveShapeAt(shapeIndex);
        }
        return CreateSectionShape(letter + "" + 'F', imageData);
    }

    /// <summary>
    /// Returns the picture shape of a header or footer section, or null when no shape carries that
    /// name; the index is checked through GetSectionLetter.
    /// </summary>
    public HeaderFooterShape GetSectionShape(bool isHeader, int index)
    {
        char letter = GetSectionLetter(index);
        string name = letter.ToString() ?? "";
        if (isHeader)
        {
            name = name + "H";
        }
        else
        {
            name = name + "F";
        }
        int shapeIndex = FindShapeIndex(name);
        if (shapeIndex != -1)
        {
            return (HeaderFooterShape) this.GetDrawingObjects().GetItem(shapeIndex);
        }
        return null;
    }

    /// <summary>
    /// Builds a picture shape on this setup's drawing collection. The image bytes go in through
    /// AddImage, whose result becomes the shape's image index, and the fill is cleared. The name is
    /// written to option 50048 (0xC380), which FindShapeIndex reads first. The anchor is placed at
    /// offset 0,0 and sized to the picture's width and height.
    /// </summary>
    internal HeaderFooterShape CreateSectionShape(string name, byte[] imageData)
    {
        HeaderFooterShape shape = new HeaderFooterShape(GetDrawingObjects());
        MemoryStream stream = new MemoryStream(imageData);
        shape.SetImageIndex(GetDrawingObjects().AddImage(shape, stream));
        shape.SetFill(null);
        stream.Close();
        shape.GetShapeRecord().GetOptions().SetProperty(50048, SeverityLevel.Code2, name);
        shape.GetShapeRecord().GetClientAnchor().SetPlacement(BorderStyle7.Code0);
        shape.GetShapeRecord().GetClientAnchor().SetLeftOffset(0);
        shape.GetShapeRecord().GetClientAnchor().SetTopOffset(0);
        shape.GetShapeRecord().GetClientAnchor().SetWidth(shape.GetPicture().GetWidth());
        shape.GetShapeRecord().GetClientAnchor().SetHeight(shape.GetPicture().GetHeight());
        return shape;
    }

    /// <summary>
    /// Same name building as GetSectionShape, returning the position instead of the shape; -1 means
    /// no picture.
    /// </summary>
    internal int GetSectionShapeIndex(bool isHeader, int index)
    {
        char letter = GetSectionLetter(index);
        string name = letter.ToString() ?? "";
        if (isHeader)
        {
            name = name + "H";
        }
        else
        {
            name = name + "F";
        }
        return FindShapeIndex(name);
    }

    /// <summary>
    /// Returns the enumeration position of the first shape whose name equals name, or -1. The name
    /// is read from option 0xC380, or from 0x8380 when that is null or empty. It reads the field
    /// directly, so with no collection yet it returns -1 without creating one.
    /// </summary>
    internal int FindShapeIndex(string name)
    {
        if ((drawingObjects != null) && (drawingObjects.Count != 0))
        {
            int index = 0;
            foreach (ChartObject shape in drawingObjects)
            {
                string shapeName = shape.GetShapeRecord().GetOptions().GetStringProperty(0xc380);
                if ((shapeName == null) || (shapeName == ""))
                {
                    shapeName = shape.GetShapeRecord().GetOptions().GetStringProperty(0x8380);
                }
                if (shapeName == name)
                {
                    return index;
                }
                index++;
            }
        }
        return -1;
    }

    internal bool GetIsAutoFit()
    {
        return isAutoFit;
    }

    internal void SetIsAutoFit(bool value)
    {
        isAutoFit = value;
    }

    internal bool GetIsLocked()
    {
        return isLocked;
    }

    internal void SetIsLocked(bool value)
    {
        isLocked = value;
    }

    /// <summary>
    /// Created empty on first request; after SetPrintOptionsExtension(null), the next get builds a
    /// new one.
    /// </summary>
    internal PrintOptions GetPrintOptionsExtension()
    {
        if (printOptionsExtension == null)
        {
            printOptionsExtension = new PrintOptions();
        }
        return printOptionsExtension;
    }

    internal void SetPrintOptionsExtension(PrintOptions value)
    {
        printOptionsExtension = value;
    }
}
