/*
 * Keeps a workbook's view, print, protection, formatting and size-limit settings, mostly as plain
 * fields behind getter and setter pairs. A few members delegate instead: sheet count, active
 * sheet, document model and reference credentials go to the sheet collection of the shared
 * EvaluationContext, and culture and view locale go to the FormatSettings object built in the
 * constructor. Margins and base width are stored as ushorts in twentieths of a point (20 per
 * point, 1440 per inch), with points, inches and centimetre accessors converting on each call.
 * ResolveNameIndex caches a per-style count of decimal digits. CopyFrom duplicates settings from
 * another instance, and Reset restores defaults.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

internal class CalendarContext
{
    private EvaluationContext context;

    private FormatSettings formatSettings;

    internal short DefaultHeight = 1200;

    internal bool IsLocked;

    private bool isTracking;

    private ColorPalette palette;

    private bool isReadOnly;

    internal bool IsSaved;

    private bool isVisible;

    /// <summary>
    /// Cache from style id to decimal-digit count, filled lazily by ResolveNameIndex; it is a field
    /// rather than a property, so callers can replace or clear it directly.
    /// </summary>
    internal Hashtable NameIndexes;

    /// <summary>
    /// Bit 0x02 backs GetIsFlagged, GetIsFlagSet and SetIsFlagged; the default of 2 starts with
    /// that bit set, and Reset restores 2.
    /// </summary>
    internal byte OptionFlags = 2;

    private bool isCalcPending;

    private ProtectionMode protectionMode;

    private bool isProtected;

    private int zoomPercent = 100;

    private double precision = 0.001;

    private ObjectKind sheetFormat;

    private string caption = "";

    private int maxEntries = 500;

    private bool isLoaded;

    private bool isAutoSized = true;

    private bool isEnabled = true;

    /// <summary>
    /// Stored as a short; SetBaseHeight narrows its int argument with an unchecked cast.
    /// </summary>
    private short baseHeight = 600;

    private bool isResizable = true;

    private bool isSelectable = true;

    private CalendarSetting locale;

    /// <summary>
    /// Assigning through SetTextEncoding also clears UsesDefaultEncoding.
    /// </summary>
    private Encoding textEncoding = Encoding.Default;

    internal bool UsesDefaultEncoding = true;

    private string referenceText;

    private bool showGridLines = true;

    private bool hasPrintArea;

    /// <summary>
    /// Holds either a checksum of text from SetSheetIndexFromText or a raw value from
    /// SetSheetIndex; both set hasPrintArea to match.
    /// </summary>
    private ushort sheetIndex;

    private bool isGrouped;

    private Hashtable customNames;

    private bool hideZeros;

    private bool showOutline;

    private bool allowWrap = true;

    /// <summary>
    /// The defaults for maxRowCount and maxColumnCount are the same as the OpenXml branch of Reset.
    /// </summary>
    private int maxRowCount = 1048575;

    private int maxColumnCount = 16383;

    internal bool IsRightToLeft;

    private bool useAbsolute = true;

    private string sourceName = "";

    /// <summary>
    /// Twentieths of a point: 200 is 10 points.
    /// </summary>
    private ushort baseWidth = 200;

    /// <summary>
    /// Twentieths of a point: 9225 is 461.25 points, or 6.40625 inches.
    /// </summary>
    private ushort topMargin = 9225;

    /// <summary>
    /// 14940 twentieths is 747 points, or 10.375 inches.
    /// </summary>
    private ushort bottomMargin = 14940;

    /// <summary>
    /// 120 twentieths is 6 points, or 1/12 inch.
    /// </summary>
    private ushort leftMargin = 120;

    /// <summary>
    /// 240 twentieths is 12 points, or 1/6 inch.
    /// </summary>
    private ushort rightMargin = 240;

    private bool isPrintable = true;

    internal bool IsSelected;

    internal bool IsDirtyFlag;

    private bool showFormulas = true;

    private bool showHeaders = true;

    /// <summary>
    /// Created on first use by GetActiveSheet; PeekActiveSheet reads it without creating it.
    /// </summary>
    private TextResources activeSheet;

    internal ColorPalette GetCellStore()
    {
        return palette;
    }

    /// <summary>
    /// A_1 seeds the FormatSettings, not the locale field, which stays default until set. An
    /// observer over the new palette is handed to formatSettings. isReadOnly, still false at this
    /// point, is then pushed there so both start in agreement.
    /// </summary>
    internal CalendarContext(EvaluationContext A_0, CalendarSetting A_1)
    {
        context = A_0;
        palette = new ColorPalette();
        formatSettings = new FormatSettings(A_1);
        formatSettings.ohp(new StoreObserver(palette));
        formatSettings.ohp(isReadOnly);
        hasPrintArea = false;
        sheetIndex = 0;
        referenceText = null;
        new FontFactory(false);
    }

    public bool GetIsReadOnly()
    {
        return isReadOnly;
    }

    /// <summary>
    /// Also forwards the value to formatSettings so its read-only state never drifts from this
    /// field; assigning isReadOnly directly, as CopyFrom and Reset do, skips that step.
    /// </summary>
    public void SetIsReadOnly(bool A_0)
    {
        isReadOnly = A_0;
        formatSettings.ohp(A_0);
    }

    internal DocumentModel2 GetDocumentModel()
    {
        return context.Sheets().teq();
    }

    public bool GetIsVisible()
    {
        return isVisible;
    }

    public void SetIsVisible(bool A_0)
    {
        isVisible = A_0;
    }

    /// <summary>
    /// Returns the number of decimal places a style's number format shows, or -1 when it cannot
    /// tell. The style id -1 is treated as 15. A cached result is returned at once. Otherwise the
    /// style's format text is read; when it is non-empty, the digit count is derived from it. When
    /// the text is null or empty, a category code from the style decides.
    /// </summary>
    internal int ResolveNameIndex(int A_0)
    {
        if (NameIndexes == null)
        {
            NameIndexes = new Hashtable();
        }
        int digits = -1;
        if (A_0 == -1)
        {
            A_0 = 15;
        }
        if (NameIndexes[A_0] != null)
        {
            return (int)NameIndexes[A_0];
        }
        // The lookup goes through the sheet collection of the shared context, so the cache is only
        // valid while that collection's styles stay the same.
        CellStyle5 style = context.Sheets().tea().aayo(A_0);
        string text = style.apcu();
        if (text != null && text != "")
        {
            // Only the first ';'-separated section is examined. For "#,##0.00;(#,##0.00)" that
            // section is "#,##0.00"; its last '.' is at index 5, and the two '0's after it give 2.
            string[] parts = text.Split(';');
            int position = parts[0].LastIndexOf('.');
            digits = 0;
            if (position != -1)
            {
                position++;
                // Counting stops at the first character that is neither '0' nor '#', so "0.0%"
                // yields 1. A section without a '.' yields 0.
                while (position < parts[0].Length && (parts[0][position] == '0' || parts[0][position] == '#'))
                {
                    digits++;
                    position++;
                }
            }
            NameIndexes[A_0] = digits;
            return digits;
        }
        // Category codes 1, 3, 5 and 6 map to 0 digits, and 2, 4, 7 and 8 map to 2; any other code
        // leaves -1.
        switch (style.apcr())
        {
            case 1:
            case 3:
            case 5:
            case 6:
                digits = 0;
                break;
            case 2:
            case 4:
            case 7:
            case 8:
                digits = 2;
                break;
        }
        // A result of -1 is not cached, so unknown styles are looked up again on every call.
        if (digits != -1)
        {
            NameIndexes[A_0] = digits;
        }
        return digits;
    }

    public bool GetIsFlagged()
    {
        return (OptionFlags & 2) != 0;
    }

    public void SetIsFlagged(bool A_0)
    {
        if (A_0)
        {
            OptionFlags |= 2;
        }
        else
        {
            // 0xFD clears only bit 0x02 and keeps every other bit, so 0x03 becomes 0x01.
            OptionFlags = (byte)(OptionFlags & 0xFD);
        }
    }

    public bool GetIsCalcPending()
    {
        return isCalcPending;
    }

    public void SetIsCalcPending(bool A_0)
    {
        isCalcPending = A_0;
    }

    /// <summary>
    /// Tests the same bit as GetIsFlagged; SetIsFlagSet forwards to SetIsFlagged.
    /// </summary>
    public bool GetIsFlagSet()
    {
        return (OptionFlags & 2) != 0;
    }

    public void SetIsFlagSet(bool A_0)
    {
        SetIsFlagged(A_0);
    }

    public ProtectionMode GetProtectionMode()
    {
        return protectionMode;
    }

    public void SetProtectionMode(ProtectionMode A_0)
    {
        protectionMode = A_0;
    }

    public bool GetIsProtected()
    {
        return isProtected;
    }

    public void SetIsProtected(bool A_0)
    {
        isProtected = A_0;
    }

    public int GetZoomPercent()
    {
        return zoomPercent;
    }

    public void SetZoomPercent(int A_0)
    {
        zoomPercent = A_0;
    }

    public double GetPrecision()
    {
        return precision;
    }

    public void SetPrecision(double A_0)
    {
        precision = A_0;
    }

    internal ObjectKind GetSheetFormat()
    {
        return sheetFormat;
    }

    internal void SetSheetFormat(ObjectKind A_0)
    {
        sheetFormat = A_0;
    }

    public string GetCaption()
    {
        return caption;
    }

    public void SetCaption(string A_0)
    {
        caption = A_0;
    }

    public int GetMaxEntries()
    {
        return maxEntries;
    }

    public void SetMaxEntries(int A_0)
    {
        maxEntries = A_0;
    }

    internal bool GetIsLoaded()
    {
        return isLoaded;
    }

    internal void SetIsLoaded(bool A_0)
    {
        isLoaded = A_0;
    }

    public bool GetIsAutoSized()
    {
        return isAutoSized;
    }

    public void SetIsAutoSized(bool A_0)
    {
        isAutoSized = A_0;
    }

    internal int GetBaseHeight()
    {
        return baseHeight;
    }

    /// <summary>
    /// Values above 32767 do not fit a short and wrap when narrowed.
    /// </summary>
    internal void SetBaseHeight(int A_0)
    {
        baseHeight = (short)A_0;
    }

    public bool GetIsEnabled()
    {
        return isEnabled;
    }

    public void SetIsEnabled(bool A_0)
    {
        isEnabled = A_0;
    }

    public int GetSheetCount()
    {
        return context.Sheets().teb();
    }

    public void SetActiveSheetIndex(int A_0)
    {
        context.Sheets().tby(A_0);
    }

    public bool GetIsResizable()
    {
        return isResizable;
    }

    public void SetIsResizable(bool A_0)
    {
        isResizable = A_0;
    }

    public bool GetIsSelectable()
    {
        return isSelectable;
    }

    public void SetIsSelectable(bool A_0)
    {
        isSelectable = A_0;
    }

    public bool GetIsTracking()
    {
        return isTracking;
    }

    public void SetIsTracking(bool A_0)
    {
        isTracking = A_0;
    }

    public CalendarSetting GetLocale()
    {
        return locale;
    }

    /// <summary>
    /// SetLocale and SetCurrentLocale write the same field; the view locale is separate and lives
    /// in formatSettings.
    /// </summary>
    public void SetLocale(CalendarSetting A_0)
    {
        locale = A_0;
    }

    public CalendarSetting GetCurrentLocale()
    {
        return locale;
    }

    public void SetCurrentLocale(CalendarSetting A_0)
    {
        locale = A_0;
    }

    internal FormatSettings GetViewOptions()
    {
        return formatSettings;
    }

    public CalendarSetting GetViewLocale()
    {
        return formatSettings.ohr();
    }

    public void SetViewLocale(CalendarSetting A_0)
    {
        formatSettings.ohp(A_0);
    }

    public CultureInfo GetCulture()
    {
        return formatSettings.ohq();
    }

    public void SetCulture(CultureInfo A_0)
    {
        formatSettings.ohp(A_0);
    }

    public Encoding GetTextEncoding()
    {
        return textEncoding;
    }

    /// <summary>
    /// UsesDefaultEncoding becomes false even if Encoding.Default is passed; only CopyFrom can set
    /// it back to true.
    /// </summary>
    public void SetTextEncoding(Encoding A_0)
    {
        textEncoding = A_0;
        UsesDefaultEncoding = false;
    }

    public string GetReferenceText()
    {
        return referenceText;
    }

    /// <summary>
    /// When the context has a sheet collection, its credential is cleared to null each time the
    /// reference text changes, whether or not the text differs.
    /// </summary>
    public void SetReferenceText(string A_0)
    {
        referenceText = A_0;
        if (context.Sheets() != null)
        {
            context.Sheets().tbs((CredentialInfo)null);
        }
    }

    public bool GetShowGridLines()
    {
        return showGridLines;
    }

    public void SetShowGridLines(bool A_0)
    {
        showGridLines = A_0;
    }

    public bool GetIsGrouped()
    {
        return isGrouped;
    }

    /// <summary>
    /// Turning grouping on forces hasPrintArea to true; turning it off leaves hasPrintArea as it
    /// was.
    /// </summary>
    public void SetIsGrouped(bool A_0)
    {
        isGrouped = A_0;
        if (A_0)
        {
            SetHasPrintArea(true);
        }
    }

    public bool GetHasPrintArea()
    {
        return hasPrintArea;
    }

    public void SetHasPrintArea(bool A_0)
    {
        hasPrintArea = A_0;
    }

    public void SetSheetIndexFromText(string A_0)
    {
        // The second test is true only for the empty string, so both null and "" reset the index
        // and clear the flag.
        if (A_0 == null || !(A_0 != ""))
        {
            sheetIndex = 0;
            hasPrintArea = false;
        }
        else
        {
            // The checksum is narrowed to 16 bits; any higher bits are dropped.
            sheetIndex = (ushort)ChecksumCalculator.ComputeChecksum(A_0);
            hasPrintArea = true;
        }
    }

    internal ushort GetSheetIndex()
    {
        return sheetIndex;
    }

    internal void SetSheetIndex(ushort A_0)
    {
        sheetIndex = A_0;
        SetHasPrintArea(true);
    }

    public bool GetHasSheets()
    {
        return context.Sheets().tes();
    }

    /// <summary>
    /// On first call, and again after SetCustomNames(null), a table seeded with two default pairs
    /// is built. A caller-supplied table is returned unchanged.
    /// </summary>
    internal Hashtable GetOrCreateCustomNames()
    {
        if (customNames == null)
        {
            customNames = new Hashtable();
            customNames.Add("R", "Г");
            customNames.Add("T", "Й");
        }
        return customNames;
    }

    internal void SetCustomNames(Hashtable A_0)
    {
        customNames = A_0;
    }

    internal bool GetHideZeros()
    {
        return hideZeros;
    }

    internal void SetHideZeros(bool A_0)
    {
        hideZeros = A_0;
    }

    internal bool GetShowOutline()
    {
        return showOutline;
    }

    internal void SetShowOutline(bool A_0)
    {
        showOutline = A_0;
    }

    internal bool GetAllowWrap()
    {
        return allowWrap;
    }

    internal void SetAllowWrap(bool A_0)
    {
        allowWrap = A_0;
    }

    /// <summary>
    /// Copies most settings from A_0. The palette's contents go into this instance's own palette
    /// through rby, so the observer registered in the constructor still wraps the same object.
    /// Caption, sourceName, baseWidth, customNames, NameIndexes and activeSheet are among the
    /// fields left as they are.
    /// </summary>
    internal void CopyFrom(CalendarContext A_0)
    {
        allowWrap = A_0.allowWrap;
        baseHeight = A_0.baseHeight;
        rightMargin = A_0.rightMargin;
        leftMargin = A_0.leftMargin;
        bottomMargin = A_0.bottomMargin;
        topMargin = A_0.topMargin;
        showOutline = A_0.showOutline;
        hideZeros = A_0.hideZeros;
        isResizable = A_0.isResizable;
        isSelectable = A_0.isSelectable;
        isTracking = A_0.isTracking;
        palette.rby(A_0.palette);
        DefaultHeight = A_0.DefaultHeight;
        useAbsolute = A_0.useAbsolute;
        showGridLines = A_0.showGridLines;
        hasPrintArea = A_0.hasPrintArea;
        sheetIndex = A_0.sheetIndex;
        // This runs after hasPrintArea is copied, so a grouped source still ends with hasPrintArea
        // true through SetIsGrouped.
        SetIsGrouped(A_0.GetIsGrouped());
        referenceText = A_0.referenceText;
        // Assigned directly, so the read-only state inside formatSettings comes only from the copy
        // on the next ohp call.
        isReadOnly = A_0.isReadOnly;
        isVisible = A_0.isVisible;
        protectionMode = A_0.protectionMode;
        OptionFlags = A_0.OptionFlags;
        isProtected = A_0.isProtected;
        precision = A_0.precision;
        zoomPercent = A_0.zoomPercent;
        sheetFormat = A_0.sheetFormat;
        formatSettings.ohp(A_0.formatSettings);
        locale = A_0.locale;
        textEncoding = A_0.textEncoding;
        UsesDefaultEncoding = A_0.UsesDefaultEncoding;
        maxRowCount = A_0.maxRowCount;
        maxColumnCount = A_0.maxColumnCount;
    }

    internal int GetMaxRowCount()
    {
        return maxRowCount;
    }

    internal int GetMaxColumnCount()
    {
        return maxColumnCount;
    }

    internal void SetMaxColumnCount(int A_0)
    {
        maxColumnCount = A_0;
    }

    public bool GetUseAbsolute()
    {
        return useAbsolute;
    }

    public void SetUseAbsolute(bool A_0)
    {
        useAbsolute = A_0;
    }

    internal string GetSourceName()
    {
        return sourceName;
    }

    internal void SetSourceName(string A_0)
    {
        sourceName = A_0;
    }

    internal ushort GetBaseWidth()
    {
        return baseWidth;
    }

    internal double GetBaseWidthPoints()
    {
        // Divides in float: the default 200 gives 10.0.
        return baseWidth / 20f;
    }

    internal void SetBaseWidthPoints(double A_0)
    {
        // Adding 0.5 before truncation rounds to the nearest twentieth: 10.03 points gives 200.6 +
        // 0.5 = 201.1, which becomes 201.
        baseWidth = (ushort)(A_0 * 20.0 + 0.5);
    }

    internal int GetRightMargin()
    {
        return rightMargin;
    }

    internal void SetRightMargin(int A_0)
    {
        // Narrowed to ushort, so values outside 0 to 65535 wrap. The other three margin setters
        // behave the same way.
        rightMargin = (ushort)A_0;
    }

    internal double GetRightMarginPoints()
    {
        return (double)GetRightMargin() / 20.0;
    }

    internal void SetRightMarginPoints(double A_0)
    {
        // Points are scaled by 20 and rounded: 12.0 gives 240.5, which truncates to 240.
        SetRightMargin((int)(A_0 * 20.0 + 0.5));
    }

    internal double GetRightMarginInches()
    {
        // 1440 twentieths make an inch, and the division runs in float precision: 240 gives
        // 0.16666667.
        return (float)GetRightMargin() / 1440f;
    }

    internal void SetRightMarginInches(double A_0)
    {
        // 20 times 72 is 1440 per inch, so 0.5 inch gives 720.5, which truncates to 720.
        SetRightMargin((int)(A_0 * 20.0 * 72.0 + 0.5));
    }

    internal double GetRightMarginCm()
    {
        return GetRightMarginInches() * 2.54;
    }

    internal void SetRightMarginCm(double A_0)
    {
        // Centimetres are first converted to inches: 2.54 cm becomes 1 inch, which stores 1440.
        SetRightMarginInches(A_0 / 2.54);
    }

    internal int GetLeftMargin()
    {
        return leftMargin;
    }

    internal void SetLeftMargin(int A_0)
    {
        leftMargin = (ushort)A_0;
    }

    internal double GetLeftMarginPoints()
    {
        return (double)GetLeftMargin() / 20.0;
    }

    internal void SetLeftMarginPoints(double A_0)
    {
        SetLeftMargin((int)(A_0 * 20.0 + 0.5));
    }

    internal double GetLeftMarginInches()
    {
        return (float)GetLeftMargin() / 1440f;
    }

    internal void SetLeftMarginInches(double A_0)
    {
        SetLeftMargin((int)(A_0 * 20.0 * 72.0 + 0.5));
    }

    internal double GetLeftMarginCm()
    {
        return GetLeftMarginInches() * 2.54;
    }

    internal void SetLeftMarginCm(double A_0)
    {
        SetLeftMarginInches(A_0 / 2.54);
    }

    internal int GetBottomMargin()
    {
        return bottomMargin;
    }

    internal void SetBottomMargin(int A_0)
    {
        bottomMargin = (ushort)A_0;
    }

    internal double GetBottomMarginPoints()
    {
        return (double)GetBottomMargin() / 20.0;
    }

    internal void SetBottomMarginPoints(double A_0)
    {
        SetBottomMargin((int)(A_0 * 20.0 + 0.5));
    }

    internal double GetBottomMarginInches()
    {
        return (float)GetBottomMargin() / 1440f;
    }

    internal void SetBottomMarginInches(double A_0)
    {
        SetBottomMargin((int)(A_0 * 20.0 * 72.0 + 0.5));
    }

    internal double GetBottomMarginCm()
    {
        return GetBottomMarginInches() * 2.54;
    }

    internal void SetBottomMarginCm(double A_0)
    {
        SetBottomMarginInches(A_0 / 2.54);
    }

    internal int GetTopMargin()
    {
        return topMargin;
    }

    internal void SetTopMargin(int A_0)
    {
        topMargin = (ushort)A_0;
    }

    internal double GetTopMarginPoints()
    {
        return (double)GetTopMargin() / 20.0;
    }

    internal void SetTopMarginPoints(double A_0)
    {
        SetTopMargin((int)(A_0 * 20.0 + 0.5));
    }

    internal double GetTopMarginInches()
    {
        return (float)GetTopMargin() / 1440f;
    }

    internal void SetTopMarginInches(double A_0)
    {
        SetTopMargin((int)(A_0 * 20.0 * 72.0 + 0.5));
    }

    internal double GetTopMarginCm()
    {
        return GetTopMarginInches() * 2.54;
    }

    internal void SetTopMarginCm(double A_0)
    {
        SetTopMarginInches(A_0 / 2.54);
    }

    public bool GetIsPrintable()
    {
        return isPrintable;
    }

    public void SetIsPrintable(bool A_0)
    {
        isPrintable = A_0;
    }

    /// <summary>
    /// With A_2 set, the only effect is that the four WORKSHEET3 to WORKSHEET6 connection kinds
    /// clear the view culture and the current locale; every other setting is kept, and other kinds
    /// do nothing. Without A_2, view, print and protection defaults are restored. Caption,
    /// encoding, locale and reference text are not touched.
    /// </summary>
    internal void Reset(Connection A_0, PageOrder A_1, bool A_2)
    {
        if (A_2)
        {
            switch (A_0)
            {
                case Connection.WORKSHEET3:
                case Connection.WORKSHEET4:
                case Connection.WORKSHEET5:
                case Connection.WORKSHEET6:
                    GetViewOptions().ohp((CultureInfo)null);
                    SetCurrentLocale(default(CalendarSetting));
                    break;
            }
            return;
        }
        isEnabled = true;
        baseHeight = 600;
        showOutline = false;
        hideZeros = false;
        isResizable = true;
        isSelectable = true;
        isTracking = false;
        topMargin = 9225;
        bottomMargin = 14940;
        leftMargin = 120;
        rightMargin = 240;
        // A fresh palette replaces the old one instead of clearing it.
        palette = new ColorPalette();
        IsRightToLeft = false;
        hasPrintArea = false;
        sheetIndex = 0;
        // Called after hasPrintArea is cleared; passing false leaves it cleared.
        SetIsGrouped(false);
        isReadOnly = false;
        isVisible = false;
        protectionMode = default(ProtectionMode);
        OptionFlags = 2;
        isProtected = false;
        precision = 0.001;
        zoomPercent = 100;
        sheetFormat = default(ObjectKind);
        // Binary limits the grid to 255 columns and 65535 rows, and OpenXml to 16383 and 1048575.
        // Any other PageOrder keeps the previous limits.
        switch (A_1)
        {
            case PageOrder.Binary:
                maxColumnCount = 255;
                maxRowCount = 65535;
                break;
            case PageOrder.OpenXml:
                maxColumnCount = 16383;
                maxRowCount = 1048575;
                break;
        }
    }

    public bool GetShowFormulas()
    {
        return showFormulas;
    }

    public void SetShowFormulas(bool A_0)
    {
        showFormulas = A_0;
    }

    public bool GetShowHeaders()
    {
        return showHeaders;
    }

    public void SetShowHeaders(bool A_0)
    {
        showHeaders = A_0;
    }

    internal TextResources GetActiveSheet()
    {
        if (activeSheet == null)
        {
            activeSheet = new TextResources(true);
        }
        return activeSheet;
    }

    internal void SetActiveSheet(TextResources A_0)
    {
        activeSheet = A_0;
    }

    /// <summary>
    /// Can return null, while GetActiveSheet, GetTitle and SetTitle create the instance when it is
    /// missing.
    /// </summary>
    internal TextResources PeekActiveSheet()
    {
        return activeSheet;
    }

    public string GetTitle()
    {
        return GetActiveSheet().Tooltip;
    }

    public void SetTitle(string A_0)
    {
        GetActiveSheet().Tooltip = A_0;
    }
}
