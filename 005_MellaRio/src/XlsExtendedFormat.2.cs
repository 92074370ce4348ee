/*
 * Wraps one extended-format record of a workbook and exposes its cell formatting (alignment,
 * borders, font, number format, fill and protection) through IExtendedFormat and
 * IInternalAddtionalFormat. A format whose parent index points into the workbook's format table
 * counts as custom. For each of the six groups, its include flag decides whether getters read its
 * own record or its parent's. Setters first switch that flag on, which copies the parent's values
 * in, and only then write their own value. Colors live in OColor objects whose AfterChange
 * handlers write palette indexes back into the record, and every mutation ends in MarkDirty, which
 * clears the workbook's Saved flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class XlsExtendedFormat : XlsObject, IInternalAddtionalFormat, IComparable, ICloneParent, IExtendIndex, IDisposable
{
    #region Constructors

    /// <summary>
    /// Builds a format around a fresh record from RecordFactory. The workbook must be located
    /// before SetRecord runs, because SetRecord reads the workbook's font and format tables.
    /// </summary>
    internal XlsExtendedFormat(AppHost application, object parent)
        : base(application, parent)
    {
        m_boldWeight = 700;
        m_normalWeight = 400;
        InitializeWorkbook();
        m_record = (ExtendedFormatRecord)RecordFactory.GetRecord(TBIFFRecord.ExtendedFormat);
        SetRecord(m_record);
    }

    private XlsExtendedFormat(AppHost application, object parent, XfSource source)
        : this(application, parent)
    {
        Parse(source);
    }

    /// <summary>
    /// Runs the base chain first, so a fresh record exists briefly; Parse then replaces it with the
    /// record found at position in data.
    /// </summary>
    internal XlsExtendedFormat(AppHost application, object parent, BiffRecordRaw[] data, int position)
        : this(application, parent)
    {
        Parse(data, position);
    }

    internal XlsExtendedFormat(AppHost application, object parent, List<BiffRecordRaw> data, int position)
        : this(application, parent)
    {
        Parse(data, position);
    }

    /// <summary>
    /// Registration defaults to true, so this path always creates the color objects.
    /// </summary>
    internal XlsExtendedFormat(AppHost application, object parent, ExtendedFormatRecord record)
        : this(application, parent, record, true)
    {
    }

    /// <summary>
    /// Unlike the first constructor, no fresh record is created and the given record is adopted as
    /// is. With register false, SetRecord may leave the color objects uncreated while the workbook
    /// is loading.
    /// </summary>
    internal XlsExtendedFormat(AppHost application, object parent, ExtendedFormatRecord record, bool register)
        : base(application, parent)
    {
        m_boldWeight = 700;
        m_normalWeight = 400;
        InitializeWorkbook();
        SetRecord(record, register);
    }

    /// <summary>
    /// Finds the owning workbook through the parent chain. Nearly every other member dereferences
    /// m_book, so construction fails with ArgumentNullException when no XlsWorkbook ancestor
    /// exists.
    /// </summary>
    private void InitializeWorkbook()
    {
        m_book = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        if (m_book == null)
            throw new ArgumentNullException("");
    }

    internal void Parse(XfSource source)
    {
    }

    /// <summary>
    /// Accepts positions 0 through Count - 1, so an empty list always throws. The element is cast
    /// to ExtendedFormatRecord, so any other record type at that position raises
    /// InvalidCastException.
    /// </summary>
    internal void Parse(IList<BiffRecordRaw> data, int position)
    {
        if (data == null)
            throw new ArgumentNullException("");

        if (position < 0 || position > data.Count - 1)
            throw new ArgumentOutOfRangeException("", "");

        SetRecord((ExtendedFormatRecord)data[position]);
    }

    internal void SetRecord(ExtendedFormatRecord record)
    {
        SetRecord(record, true);
    }

    [CLSCompliant(false)]
    protected void SetRecord(ExtendedFormatRecord record, bool register)
    {
        // The font index may equal InnerFonts.Count but not exceed it. For example, with 5 fonts
        // an index of 5 passes and 6 throws.
        m_record = record;
        if (m_record.FontIndex > m_book.InnerFonts.Count)
            throw new ApplicationException("");

        // The position index is set to the current size of the format table, which is the slot
        // this format would take if appended next.
        SetExtendedFormatIndex((ushort)m_book.InnerExtFormats.Count);

        // Color objects are skipped only when all of these hold: not registering, the workbook is
        // loading, the version is 97 to 2003, patterns are not included, and the format is custom.
        // Such a format keeps null color objects until UpdateColorsFromRecord creates them.
        if (!register && m_book.Loading && m_book.Version == ExcelVersion.Version97to2003
            && !((IExtendedFormat)this).IncludePatterns && IsCustomFormat())
            return;

        CreateColorObjects();
    }

    #endregion

    #region Simple accessors

    /// <summary>
    /// When set, IsCustomFormat reports false for any record that is not a cell XF, whatever its
    /// parent index.
    /// </summary>
    internal void SetUseCellXf(bool value)
    {
        m_useCellXf = value;
    }

    /// <summary>
    /// Returns the effective font index. It is the parent's index when this format does not include
    /// its own font.
    /// </summary>
    public int FontIndex()
    {
        if (!((IExtendedFormat)this).IncludeFont)
            return GetParentRecord().FontIndex;

        return m_record.FontIndex;
    }

    /// <summary>
    /// The comparison uses the effective index, so assigning the inherited value changes nothing.
    /// Turning IncludeFont on copies the parent's index in when the workbook is not loading, and
    /// the new value then overwrites it.
    /// </summary>
    public void SetFontIndex(int value)
    {
        if (FontIndex() == value)
            return;

        ((IExtendedFormat)this).IncludeFont = true;
        m_record.FontIndex = (ushort)value;
        MarkDirty();
    }

    /// <summary>
    /// These get/set pairs are aliases over the interface colors. Foreground maps to KnownColor,
    /// background to PatternKnownColor, GetPatternColor to Color, and GetBackgroundColor to
    /// PatternColor.
    /// </summary>
    public ExcelColors GetForegroundKnownColor()
    {
        return ((IExtendedFormat)this).KnownColor;
    }

    public void SetForegroundKnownColor(ExcelColors value)
    {
        ((IExtendedFormat)this).KnownColor = value;
    }

    public Color GetPatternColor()
    {
        return ((IExtendedFormat)this).Color;
    }

    public void SetPatternColor(Color value)
    {
        ((IExtendedFormat)this).Color = value;
    }

    public ExcelColors GetBackgroundKnownColor()
    {
        return ((IExtendedFormat)this).PatternKnownColor;
    }

    public void SetBackgroundKnownColor(ExcelColors value)
    {
        ((IExtendedFormat)this).PatternKnownColor = value;
    }

    public Color GetBackgroundColor()
    {
        return ((IExtendedFormat)this).PatternColor;
    }

    public void SetBackgroundColor(Color value)
    {
        ((IExtendedFormat)this).PatternColor = value;
    }

    internal ExtendedFormatRecord.TXFType GetXfType()
    {
        return m_record.XfType;
    }

    internal void SetXfType(ExtendedFormatRecord.TXFType value)
    {
        m_record.XfType = value;
        MarkDirty();
    }

    internal IGradient GetGradient()
    {
        return m_gradient;
    }

    internal void SetGradient(IGradient value)
    {
        // Any IGradient other than XlsShapeFill raises InvalidCastException here, while null is
        // stored as is.
        m_gradient = (XlsShapeFill)value;
    }

    internal int GetExtendedFormatIndex()
    {
        return m_extendedFormatIndex;
    }

    internal void SetExtendedFormatIndex(int value)
    {
        m_extendedFormatIndex = value;
    }

    internal ExtendedFormatRecord GetXfRecord()
    {
        return m_record;
    }

    internal void SetXfRecord(ExtendedFormatRecord value)
    {
        // Of the setters in this class, only this one rejects null.
        if (value == null)
            throw new ArgumentNullException();

        m_record = value;
    }

    /// <summary>
    /// The record's ParentIndex is what links this format to its parent entry in the workbook's
    /// format table.
    /// </summary>
    internal int GetRecordIndex()
    {
        return m_record.ParentIndex;
    }

    internal void SetRecordIndex(int value)
    {
        // The ushort cast keeps only the low 16 bits of the value.
        m_record.ParentIndex = (ushort)value;
    }

    protected internal StyleCollection GetExtFormatList()
    {
        return m_book.InnerExtFormats;
    }

    /// <summary>
    /// A format is custom when it has a parent to inherit from, that is, any parent index other
    /// than MaxXFCount. For example, with m_useCellXf false and ParentIndex 0 the result is true;
    /// with ParentIndex equal to MaxXFCount it is false.
    /// </summary>
    public bool IsCustomFormat()
    {
        if (m_useCellXf && !m_record.IsCellXf)
            return false;

        return GetRecordIndex() != m_book.MaxXFCount;
    }

    public bool HasNoForegroundColor()
    {
        return ((IExtendedFormat)this).KnownColor == ExcelColors.None;
    }

    public bool IsBlackCustomPattern()
    {
        return ((IExtendedFormat)this).PatternKnownColor == ExcelColors.BlackCustom;
    }

    /// <summary>
    /// Resolves the record that inherited values come from. That is the parent's record for a
    /// custom format and this format's own record otherwise, so callers need no separate non-custom
    /// branch.
    /// </summary>
    private ExtendedFormatRecord GetParentRecord()
    {
        if (IsCustomFormat())
            return ((XlsExtendedFormat)m_book.GetExtFormat(GetRecordIndex())).GetXfRecord();

        return m_record;
    }

    /// <summary>
    /// Same resolution as GetParentRecord, but it returns the format object, so callers can reach
    /// the parent's color objects as well as its record.
    /// </summary>
    private XlsExtendedFormat GetParentFormat()
    {
        if (IsCustomFormat())
            return (XlsExtendedFormat)m_book.GetExtFormat(GetRecordIndex());

        return this;
    }

    public NumberFormatRecord GetNumberFormatRecord()
    {
        // Uses the effective index, so a format without its own number format resolves to the
        // parent's entry.
        int index = ((IExtendedFormat)this).NumberFormatIndex;
        return m_book.InnerFormats[index];
    }

    /// <summary>
    /// These return the raw color objects of this format without any parent resolution. They are
    /// null when SetRecord skipped creating them.
    /// </summary>
    internal OColor GetForegroundOColorCache()
    {
        return m_foregroundColor;
    }

    internal OColor GetPatternOColorCache()
    {
        return m_backgroundColor;
    }

    internal OColor GetTopBorderOColor()
    {
        return m_topBorderColor;
    }

    internal OColor GetBottomBorderOColor()
    {
        return m_bottomBorderColor;
    }

    internal OColor GetLeftBorderOColor()
    {
        return m_leftBorderColor;
    }

    internal OColor GetRightBorderOColor()
    {
        return m_rightBorderColor;
    }

    internal OColor GetDiagonalOColor()
    {
        return m_diagonalBorderColor;
    }

    /// <summary>
    /// Every setter ends here. It only clears the workbook's Saved flag and keeps no record of
    /// which field changed.
    /// </summary>
    internal void MarkDirty()
    {
        m_book.Saved = false;
    }

    /// <summary>
    /// Returns this format's own pattern color object when it includes patterns, and the parent's
    /// otherwise. Setters must turn IncludePatterns on before changing the returned object, or they
    /// would edit the parent's color.
    /// </summary>
    public OColor GetPatternOColor()
    {
        XlsExtendedFormat format = ((IExtendedFormat)this).IncludePatterns ? this : GetParentFormat();
        return format.GetPatternOColorCache();
    }

    public OColor GetForegroundOColor()
    {
        XlsExtendedFormat format = ((IExtendedFormat)this).IncludePatterns ? this : GetParentFormat();
        return format.GetForegroundOColorCache();
    }

    #endregion

    #region IExtendedFormat Members

    int IExtendIndex.ExtendedFormatIndex
    {
        get { return GetExtendedFormatIndex(); }
    }

    int IExtendedFormat.NumberFormatIndex
    {
        get
        {
            if (!((IExtendedFormat)this).IncludeNumberFormat)
                return GetParentRecord().FormatIndex;

            return m_record.FormatIndex;
        }
        // Rejects indexes that are not in the workbook's number-format list. The workbook is
        // marked dirty even when the value equals the current effective index.
        set
        {
            IExtendedFormat format = this;
            if (!m_book.InnerFormats.Contains(value))
                throw new ArgumentOutOfRangeException("");

            if (format.NumberFormatIndex != value)
            {
                format.IncludeNumberFormat = true;
                m_record.FormatIndex = (ushort)value;
            }
            MarkDirty();
        }
    }

    ExcelPatternType IExtendedFormat.FillPattern
    {
        get
        {
            if (((IExtendedFormat)this).IncludePatterns)
                return (ExcelPatternType)m_record.FillPattern;

            return (ExcelPatternType)GetParentRecord().FillPattern;
        }
        set
        {
            IExtendedFormat format = this;
            if (format.FillPattern == value)
                return;

            // Choosing the None pattern resets the foreground to None and the pattern color to
            // BlackCustom. Those color setters may raise FillPattern to 1, so the assignment after
            // them must stay last for the requested pattern to win.
            format.IncludePatterns = true;
            if (value == ExcelPatternType.None)
            {
                format.KnownColor = ExcelColors.None;
                format.PatternKnownColor = ExcelColors.BlackCustom;
            }
            m_record.FillPattern = (ushort)value;
            MarkDirty();
        }
    }

    HorizontalAlignType IExtendedFormat.HorizontalAlignment
    {
        get
        {
            // Alignment is read from the parent's record unless this format includes its own
            // alignment.
            ExtendedFormatRecord record = ((IExtendedFormat)this).IncludeAlignment ? m_record : GetParentRecord();
            return record.HorizontalAlignment;
        }
        set
        {
            IExtendedFormat format = this;
            if (format.HorizontalAlignment == value)
                return;

            format.IncludeAlignment = true;
            m_record.HorizontalAlignment = value;
            MarkDirty();
        }
    }

    int IExtendedFormat.IndentLevel
    {
        // The indent getter reads this record directly without consulting the parent.
        get { return m_record.Indent; }
        set
        {
            IExtendedFormat format = this;
            if (format.IndentLevel == value)
                return;

            // Levels above the workbook's MaxIndent are rejected.
            if (value > m_book.MaxIndent)
                throw new ArgumentOutOfRangeException("");

            format.IncludeAlignment = true;
            m_record.Indent = (byte)value;
            // Indent and rotation exclude each other. A non-zero indent clears the rotation, and
            // the Rotation setter clears the indent in turn; for example, rotation 45 followed by
            // indent 2 leaves rotation 0.
            if (value != 0)
                m_record.Rotation = 0;

            MarkDirty();
        }
    }

    bool IExtendedFormat.FormulaHidden
    {
        get { return m_record.FormulaHidden; }
        set
        {
            // Writes straight to the record, with no change check and without touching
            // IncludeProtection.
            m_record.FormulaHidden = value;
            MarkDirty();
        }
    }

    bool IExtendedFormat.Locked
    {
        get { return m_record.Locked; }
        set
        {
            IExtendedFormat format = this;
            if (format.Locked == value)
                return;

            format.IncludeProtection = true;
            m_record.Locked = value;
            MarkDirty();
        }
    }

    bool IExtendedFormat.JustifyLast
    {
        get { return m_record.JustifyLast; }
        set
        {
            m_record.JustifyLast = value;
            MarkDirty();
        }
    }

    string IExtendedFormat.NumberFormat
    {
        get
        {
            IExtendedFormat format = this;
            // An index whose entry is null yields an empty string instead of a format string.
            if (m_book.InnerFormats[format.NumberFormatIndex] == null)
                return "";

            return m_book.InnerFormats[format.NumberFormatIndex].FormatString;
        }
        set
        {
            ((IExtendedFormat)this).NumberFormatIndex = (ushort)m_book.InnerFormats.FindOrCreateFormat(value);
            MarkDirty();
        }
    }

    string IExtendedFormat.NumberFormatLocal
    {
        // The local and invariant format strings are the same value here.
        get { return ((IExtendedFormat)this).NumberFormat; }
        set { ((IExtendedFormat)this).NumberFormat = value; }
    }

    INumberFormat IExtendedFormat.NumberFormatSettings
    {
        get { return m_book.InnerFormats[((IExtendedFormat)this).NumberFormatIndex]; }
    }

    bool IExtendedFormat.ShrinkToFit
    {
        get { return m_record.ShrinkToFit; }
        set
        {
            IExtendedFormat format = this;
            if (value == format.ShrinkToFit)
                return;

            format.IncludeAlignment = true;
            m_record.ShrinkToFit = value;
            MarkDirty();
        }
    }

    bool IExtendedFormat.WrapText
    {
        get { return m_record.WrapText; }
        set
        {
            IExtendedFormat format = this;
            if (format.WrapText == value)
                return;

            format.IncludeAlignment = true;
            m_record.WrapText = value;
            MarkDirty();
        }
    }

    VerticalAlignType IExtendedFormat.VerticalAlignment
    {
        get
        {
            ExtendedFormatRecord record = ((IExtendedFormat)this).IncludeAlignment ? m_record : GetParentRecord();
            return record.VerticalAlignment;
        }
        set
        {
            IExtendedFormat format = this;
            if (format.VerticalAlignment == value)
                return;

            format.IncludeAlignment = true;
            m_record.VerticalAlignment = value;
            MarkDirty();
        }
    }

    /// <summary>
    /// Non-custom formats store their include flags inverted: the getter returns the opposite of
    /// the record bit and the setter writes the opposite. For a custom format, switching the flag
    /// on outside loading first copies the parent's alignment, so the visible values do not change.
    /// Switching it off leaves the record values in place, but getters then read the parent.
    /// </summary>
    bool IExtendedFormat.IncludeAlignment
    {
        get
        {
            bool include = m_record.IncludeAlignment;
            if (!IsCustomFormat())
                return !include;

            return include;
        }
        set
        {
            if (!IsCustomFormat())
            {
                m_record.IncludeAlignment = !value;
                MarkDirty();
                return;
            }

            if (((IExtendedFormat)this).IncludeAlignment == value)
                return;

            // Copying is skipped during loading, so a record read from a file keeps the alignment
            // it was stored with.
            if (value && !m_book.Loading)
                m_record.CopyAlignment(GetParentRecord());

            m_record.IncludeAlignment = value;
            MarkDirty();
        }
    }

    /// <summary>
    /// Follows the same scheme as IncludeAlignment. Turning borders on copies both the parent's
    /// border fields and its border color objects.
    /// </summary>
    bool IExtendedFormat.IncludeBorder
    {
        get
        {
            bool include = m_record.IncludeBorder;
            if (!IsCustomFormat())
                return !include;

            return include;
        }
        set
        {
            if (!IsCustomFormat())
            {
                m_record.IncludeBorder = !value;
                MarkDirty();
                return;
            }

            if (((IExtendedFormat)this).IncludeBorder == value)
                return;

            if (value && !m_book.Loading)
                CopyBordersFrom(GetParentFormat());

            m_record.IncludeBorder = value;
            MarkDirty();
        }
    }

    /// <summary>
    /// Follows the same scheme. Turning the font on copies the parent's font index into this
    /// record.
    /// </summary>
    bool IExtendedFormat.IncludeFont
    {
        get
        {
            bool include = m_record.IncludeFont;
            if (!IsCustomFormat())
                return !include;

            return include;
        }
        set
        {
            if (!IsCustomFormat())
            {
                m_record.IncludeFont = !value;
                MarkDirty();
                return;
            }

            if (((IExtendedFormat)this).IncludeFont == value)
                return;

            if (value && !m_book.Loading)
                m_record.FontIndex = GetParentRecord().FontIndex;

            m_record.IncludeFont = value;
            MarkDirty();
        }
    }

    /// <summary>
    /// Follows the same scheme. Turning the number format on copies the parent's format index into
    /// this record.
    /// </summary>
    bool IExtendedFormat.IncludeNumberFormat
    {
        get
        {
            bool include = m_record.IncludeNumberFormat;
            if (!IsCustomFormat())
                return !include;

            return include;
        }
        set
        {
            if (!IsCustomFormat())
            {
                m_record.IncludeNumberFormat = !value;
                MarkDirty();
                return;
            }

            if (((IExtendedFormat)this).IncludeNumberFormat == value)
                return;

            if (value && !m_book.Loading)
                m_record.FormatIndex = GetParentRecord().FormatIndex;

            m_record.IncludeNumberFormat = value;
            MarkDirty();
        }
    }

    /// <summary>
    /// Follows the same scheme. Turning patterns on copies the parent's fill pattern fields and its
    /// two fill color objects.
    /// </summary>
    bool IExtendedFormat.IncludePatterns
    {
        get
        {
            bool include = m_record.IncludePatterns;
            if (!IsCustomFormat())
                return !include;

            return include;
        }
        set
        {
            if (!IsCustomFormat())
            {
                m_record.IncludePatterns = !value;
                MarkDirty();
                return;
            }

            if (((IExtendedFormat)this).IncludePatterns == value)
                return;

            if (value && !m_book.Loading)
                CopyPatternsFrom(GetParentFormat());

            m_record.IncludePatterns = value;
            MarkDirty();
        }
    }

    /// <summary>
    /// Follows the same scheme. Turning protection on copies the parent's locked and hidden fields.
    /// </summary>
    bool IExtendedFormat.IncludeProtection
    {
        get
        {
            bool include = m_record.IncludeProtection;
            if (!IsCustomFormat())
                return !include;

            return include;
        }
        set
        {
            if (!IsCustomFormat())
            {
                m_record.IncludeProtection = !value;
                MarkDirty();
                return;
            }

            if (((IExtendedFormat)this).IncludeProtection == value)
                return;

            if (value && !m_book.Loading)
                m_record.CopyProtection(GetParentRecord());

            m_record.IncludeProtection = value;
            MarkDirty();
        }
    }

    IFont IExtendedFormat.Font
    {
        // Looks up the effective font index in the workbook's font list.
        get { return m_book.InnerFonts[FontIndex()]; }
    }

    IBorders IExtendedFormat.Borders
    {
        // Each access builds a new collection bound to this format and its workbook.
        get { return new XlsBordersCollection(ReservedHandle, m_book, this); }
    }

    bool IExtendedFormat.IsFirstSymbolApostrophe
    {
        get { return m_record.IsFirstSymbolApostrophe; }
        set
        {
            m_record.IsFirstSymbolApostrophe = value;
            MarkDirty();
        }
    }

    ExcelColors IExtendedFormat.PatternKnownColor
    {
        // Reads the index of the effective pattern color, which is the parent's when patterns are
        // not included.
        get { return GetPatternOColor().GetIndexed(m_book); }
        set
        {
            IExtendedFormat format = this;
            if (value == format.PatternKnownColor)
                return;

            format.IncludePatterns = true;
            GetPatternOColor().SetKnownColor(value);
            // Bit 0 of the fill pattern is forced on after the color is set, so a format with no
            // fill (0) gets pattern 1 and the new color becomes visible.
            m_record.FillPattern = (ushort)(m_record.FillPattern | 1);
            MarkDirty();
        }
    }

    Color IExtendedFormat.PatternColor
    {
        get { return GetPatternOColor().GetRGB(m_book); }
        set
        {
            ((IExtendedFormat)this).IncludePatterns = true;
            GetPatternOColor().SetRGB(value, m_book);
            // Unlike PatternKnownColor, this setter raises the pattern only when it is 0.
            if (m_record.FillPattern == 0)
                m_record.FillPattern = (ushort)(m_record.FillPattern | 1);

            MarkDirty();
        }
    }

    ExcelColors IExtendedFormat.KnownColor
    {
        get { return GetForegroundOColor().GetIndexed(m_book); }
        set
        {
            IExtendedFormat format = this;
            if (value == format.KnownColor)
                return;

            // IncludePatterns must be switched on before GetForegroundOColor is called, so the
            // change lands in this format's own color object. Its AfterChange handler then writes
            // the new index into the record.
            format.IncludePatterns = true;
            GetForegroundOColor().SetKnownColor(value, true, m_book);
            if (m_record.FillPattern == 0)
                m_record.FillPattern = 1;

            MarkDirty();
        }
    }

    Color IExtendedFormat.Color
    {
        get { return GetForegroundOColor().GetRGB(m_book); }
        set
        {
            ((IExtendedFormat)this).IncludePatterns = true;
            GetForegroundOColor().SetRGB(value, m_book);
            if (m_record.FillPattern == 0)
                m_record.FillPattern = 1;

            MarkDirty();
        }
    }

    bool IExtendedFormat.IsModified
    {
        get
        {
            // A non-custom format never reports modification. A custom one is modified when it
            // includes at least one of the six groups.
            if (!IsCustomFormat())
                return false;

            IExtendedFormat format = this;
            return format.IncludeAlignment || format.IncludeBorder || format.IncludeFont
                || format.IncludeNumberFormat || format.IncludePatterns || format.IncludeProtection;
        }
    }

    ReadingOrderType IExtendedFormat.ReadingOrder
    {
        get { return (ReadingOrderType)m_record.ReadingOrder; }
        set
        {
            m_record.ReadingOrder = (ushort)value;
            MarkDirty();
        }
    }

    int IExtendedFormat.Rotation
    {
        get { return m_record.Rotation; }
        set
        {
            IExtendedFormat format = this;
            if (value == format.Rotation)
                return;

            format.IncludeAlignment = true;
            m_record.Rotation = (ushort)value;
            // A non-zero rotation clears the indent, which mirrors the IndentLevel setter.
            if (value != 0)
                m_record.Indent = 0;

            MarkDirty();
        }
    }

    #endregion

    #region IInternalAddtionalFormat Members

    XlsWorkbook IInternalAddtionalFormat.Workbook
    {
        get { return m_book; }
    }

    OColor IInternalAddtionalFormat.BottomBorderColor
    {
        // Border colors come from this format when it includes borders and from the parent
        // otherwise.
        get
        {
            XlsExtendedFormat format = ((IExtendedFormat)this).IncludeBorder ? this : GetParentFormat();
            return format.GetBottomBorderOColor();
        }
    }

    OColor IInternalAddtionalFormat.TopBorderColor
    {
        get
        {
            XlsExtendedFormat format = ((IExtendedFormat)this).IncludeBorder ? this : GetParentFormat();
            return format.GetTopBorderOColor();
        }
    }

    OColor IInternalAddtionalFormat.LeftBorderColor
    {
        get
        {
            XlsExtendedFormat format = ((IExtendedFormat)this).IncludeBorder ? this : GetParentFormat();
            return format.GetLeftBorderOColor();
        }
    }

    OColor IInternalAddtionalFormat.RightBorderColor
    {
        get
        {
            XlsExtendedFormat format = ((IExtendedFormat)this).IncludeBorder ? this : GetParentFormat();
            return format.GetRightBorderOColor();
        }
    }

    OColor IInternalAddtionalFormat.DiagonalBorderColor
    {
        get
        {
            XlsExtendedFormat format = ((IExtendedFormat)this).IncludeBorder ? this : GetParentFormat();
            return format.GetDiagonalOColor();
        }
    }

    LineStyleType IInternalAddtionalFormat.LeftBorderLineStyle
    {
        get
        {
            ExtendedFormatRecord record = ((IExtendedFormat)this).IncludeBorder ? m_record : GetParentRecord();
            return record.LeftBorderLineStyle;
        }
        set
        {
            IInternalAddtionalFormat format = this;
            if (format.LeftBorderLineStyle == value)
                return;

            ((IExtendedFormat)this).IncludeBorder = true;
            // Borders are included first, so the Normalize call below acts on this format's own
            // color object. PrepareBorders runs on the record before the new style is written.
            m_record.PrepareBorders(m_book);
            m_record.LeftBorderLineStyle = value;
            format.LeftBorderColor.Normalize();
            MarkDirty();
        }
    }

    LineStyleType IInternalAddtionalFormat.RightBorderLineStyle
    {
        get
        {
            ExtendedFormatRecord record = ((IExtendedFormat)this).IncludeBorder ? m_record : GetParentRecord();
            return record.RightBorderLineStyle;
        }
        set
        {
            IInternalAddtionalFormat format = this;
            if (format.RightBorderLineStyle == value)
                return;

            ((IExtendedFormat)this).IncludeBorder = true;
            m_record.PrepareBorders(m_book);
            m_record.RightBorderLineStyle = value;
            format.RightBorderColor.Normalize();
            MarkDirty();
        }
    }

    LineStyleType IInternalAddtionalFormat.TopBorderLineStyle
    {
        get
        {
            ExtendedFormatRecord record = ((IExtendedFormat)this).IncludeBorder ? m_record : GetParentRecord();
            return record.TopBorderLineStyle;
        }
        set
        {
            IInternalAddtionalFormat format = this;
            if (format.TopBorderLineStyle == value)
                return;

            ((IExtendedFormat)this).IncludeBorder = true;
            m_record.PrepareBorders(m_book);
            m_record.TopBorderLineStyle = value;
            format.TopBorderColor.Normalize();
            MarkDirty();
        }
    }

    LineStyleType IInternalAddtionalFormat.BottomBorderLineStyle
    {
        get
        {
            ExtendedFormatRecord record = ((IExtendedFormat)this).IncludeBorder ? m_record : GetParentRecord();
            return record.BottomBorderLineStyle;
        }
        set
        {
            IInternalAddtionalFormat format = this;
            if (format.BottomBorderLineStyle == value)
                return;

            ((IExtendedFormat)this).IncludeBorder = true;
            m_record.PrepareBorders(m_book);
            m_record.BottomBorderLineStyle = value;
            format.BottomBorderColor.Normalize();
            MarkDirty();
        }
    }

    LineStyleType IInternalAddtionalFormat.DiagonalUpBorderLineStyle
    {
        get
        {
            // The up and down diagonals share one DiagonalLineStyle field. Both getters return the
            // same value, and setting either style changes the other.
            ExtendedFormatRecord record = ((IExtendedFormat)this).IncludeBorder ? m_record : GetParentRecord();
            return (LineStyleType)record.DiagonalLineStyle;
        }
        set
        {
            IInternalAddtionalFormat format = this;
            if (format.DiagonalUpBorderLineStyle != value)
            {
                ((IExtendedFormat)this).IncludeBorder = true;
                m_record.DiagonalLineStyle = (ushort)value;
                format.DiagonalBorderColor.Normalize();
                MarkDirty();
            }

            // Setting a style also makes the up diagonal visible, even when the style was already
            // equal.
            if (!m_record.ShowDiagonalUp)
            {
                ((IExtendedFormat)this).IncludeBorder = true;
                m_record.ShowDiagonalUp = true;
                MarkDirty();
            }
        }
    }

    LineStyleType IInternalAddtionalFormat.DiagonalDownBorderLineStyle
    {
        get
        {
            ExtendedFormatRecord record = ((IExtendedFormat)this).IncludeBorder ? m_record : GetParentRecord();
            return (LineStyleType)record.DiagonalLineStyle;
        }
        set
        {
            IInternalAddtionalFormat format = this;
            if (format.DiagonalDownBorderLineStyle != value)
            {
                ((IExtendedFormat)this).IncludeBorder = true;
                m_record.DiagonalLineStyle = (ushort)value;
                format.DiagonalBorderColor.Normalize();
                MarkDirty();
            }

            // Setting a style also makes the down diagonal visible, even when the style was
            // already equal.
            if (!m_record.ShowDiagonalDown)
            {
                ((IExtendedFormat)this).IncludeBorder = true;
                m_record.ShowDiagonalDown = true;
                MarkDirty();
            }
        }
    }

    bool IInternalAddtionalFormat.DiagonalUpVisible
    {
        get
        {
            // Visibility is read from the parent's record unless borders are included.
            ExtendedFormatRecord record = ((IExtendedFormat)this).IncludeBorder ? m_record : GetParentRecord();
            return record.ShowDiagonalUp;
        }
        set
        {
            if (((IInternalAddtionalFormat)this).DiagonalUpVisible == value)
                return;

            ((IExtendedFormat)this).IncludeBorder = true;
            m_record.ShowDiagonalUp = value;
            MarkDirty();
        }
    }

    bool IInternalAddtionalFormat.DiagonalDownVisible
    {
        get
        {
            ExtendedFormatRecord record = ((IExtendedFormat)this).IncludeBorder ? m_record : GetParentRecord();
            return record.ShowDiagonalDown;
        }
        set
        {
            if (((IInternalAddtionalFormat)this).DiagonalDownVisible == value)
                return;

            ((IExtendedFormat)this).IncludeBorder = true;
            m_record.ShowDiagonalDown = value;
            MarkDirty();
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Copies only the raw record fields and moves the target to this workbook. The target's color
    /// objects and gradient are left as they were.
    /// </summary>
    public void CopyFormatTo(XlsExtendedFormat target)
    {
        if (target == null)
            throw new ArgumentNullException("");

        target.m_book = m_book;
        m_record.CopyTo(target.m_record);
    }

    public XlsExtendedFormat GetEditableFormat()
    {
        return GetOrCreateFormat(true);
    }

    /// <summary>
    /// A format whose XfType is not the default value is returned as it is. Otherwise the workbook
    /// creates a new format marked XF_STYLE, whose parent index is this format's position. With
    /// register set, RegisterExtFormat may hand back a different instance, so callers must use the
    /// returned one.
    /// </summary>
    internal XlsExtendedFormat GetOrCreateFormat(bool register)
    {
        XlsExtendedFormat format = this;
        if (format.GetXfRecord().XfType != default(ExtendedFormatRecord.TXFType))
            return format;

        format = m_book.CreateExtFormat(format);
        format.GetXfRecord().XfType = ExtendedFormatRecord.TXFType.XF_STYLE;
        format.SetRecordIndex(GetExtendedFormatIndex());

        if (register)
            format = m_book.RegisterExtFormat(format);

        return format;
    }

    internal XlsExtendedFormat MergeFormat(XlsExtendedFormat source)
    {
        // The type is read before GetEditableFormat is called, because that call may return a
        // different format. When this format already had a non-default type, the editable format
        // is returned unchanged.
        ExtendedFormatRecord.TXFType type = GetXfRecord().XfType;
        XlsExtendedFormat result = GetEditableFormat();
        if (type != default(ExtendedFormatRecord.TXFType))
            return result;

        // Each group this format does not include is filled from source into a clone of the
        // editable format, and that group's flag is set on the clone. If any group was filled, the
        // clone is added through AddReference and that call's result is returned.
        IExtendedFormat format = this;
        XlsExtendedFormat copy = (XlsExtendedFormat)result.CloneWithSelf();
        IExtendedFormat copyFormat = copy;
        bool changed = false;

        if (!format.IncludeAlignment)
        {
            CopyAlignment(source, copy, false);
            copyFormat.IncludeAlignment = true;
            changed = true;
        }

        if (!format.IncludeBorder)
        {
            CopyBorders(source, copy, false);
            copyFormat.IncludeBorder = true;
            changed = true;
        }

        if (!format.IncludeFont)
        {
            CopyFont(source, copy, false);
            copyFormat.IncludeFont = true;
            changed = true;
        }

        if (!format.IncludeNumberFormat)
        {
            CopyNumberFormat(source, copy, false);
            copyFormat.IncludeNumberFormat = true;
            changed = true;
        }

        if (!format.IncludePatterns)
        {
            CopyInterior(source, copy, false);
            copyFormat.IncludePatterns = true;
            changed = true;
        }

        if (!format.IncludeProtection)
        {
            CopyProtection(source, copy, false);
            copyFormat.IncludeProtection = true;
            changed = true;
        }

        if (changed)
            result = m_book.InnerExtFormats.AddReference(copy);

        return result;
    }

    /// <summary>
    /// Copies the parent's values into this record for every group the format does not include, so
    /// the record alone holds the effective values. Groups that are included are left untouched.
    /// </summary>
    internal void SyncRecordFields()
    {
        IExtendedFormat format = this;
        ExtendedFormatRecord parent = GetParentRecord();

        if (!format.IncludeAlignment)
            m_record.CopyAlignment(parent);

        if (!format.IncludeBorder)
            CopyBordersFrom(GetParentFormat());

        if (!format.IncludeFont)
            m_record.FontIndex = parent.FontIndex;

        if (!format.IncludeNumberFormat)
            m_record.FormatIndex = parent.FormatIndex;

        if (!format.IncludePatterns)
            CopyPatternsFrom(GetParentFormat());

        if (!format.IncludeProtection)
            m_record.CopyProtection(parent);
    }

    /// <summary>
    /// Copies the border record fields and all five border color objects from source.
    /// </summary>
    private void CopyBordersFrom(XlsExtendedFormat source)
    {
        if (source == null)
            throw new ArgumentNullException("");

        m_record.CopyBorders(source.m_record);
        m_topBorderColor.CopyFrom(source.m_topBorderColor, false);
        m_bottomBorderColor.CopyFrom(source.m_bottomBorderColor, false);
        m_leftBorderColor.CopyFrom(source.m_leftBorderColor, false);
        m_rightBorderColor.CopyFrom(source.m_rightBorderColor, false);
        m_diagonalBorderColor.CopyFrom(source.m_diagonalBorderColor, false);
    }

    private void CopyPatternsFrom(XlsExtendedFormat source)
    {
        if (source == null)
            throw new ArgumentNullException("");

        m_record.CopyPatterns(source.m_record);
        // During loading the color objects may not exist yet (see SetRecord), so only the record
        // fields are copied in that case.
        if (m_foregroundColor == null && m_book.Loading)
            return;

        m_foregroundColor.CopyFrom(source.m_foregroundColor, false);
        m_backgroundColor.CopyFrom(source.m_backgroundColor, false);
    }

    public void BeginUpdate()
    {
    }

    public void EndUpdate()
    {
    }

    /// <summary>
    /// Acts only on custom 97 to 2003 formats that do not include patterns. If the record's stored
    /// color indexes differ from the parent's known colors, the format takes on its own patterns.
    /// The two indexes are saved and restored around that flag change, because including patterns
    /// outside loading copies the parent's pattern fields over them. It ends by rebuilding all
    /// color objects from the record.
    /// </summary>
    internal void UpdateColorsFromRecord()
    {
        XlsExtendedFormat parent = GetParentFormat();
        if (m_book.Version != ExcelVersion.Version97to2003 || ((IExtendedFormat)this).IncludePatterns || !IsCustomFormat())
            return;

        if ((ushort)parent.GetForegroundKnownColor() != m_record.ForegroundColorIndex
            || (ushort)parent.GetBackgroundKnownColor() != m_record.BackgroundColorIndex)
        {
            ushort background = m_record.BackgroundColorIndex;
            ushort foreground = m_record.ForegroundColorIndex;
            ((IExtendedFormat)this).IncludePatterns = true;
            m_record.BackgroundColorIndex = background;
            m_record.ForegroundColorIndex = foreground;
        }

        CreateColorObjects();
    }

    /// <summary>
    /// Replaces all seven color objects with new ones built from the record's indexes. Each new
    /// object is subscribed to a handler that writes its palette index back into the matching
    /// record field.
    /// </summary>
    protected void CreateColorObjects()
    {
        m_foregroundColor = new OColor((ExcelColors)m_record.ForegroundColorIndex);
        m_foregroundColor.AfterChange += OnForegroundColorChanged;
        m_backgroundColor = new OColor((ExcelColors)m_record.BackgroundColorIndex);
        m_backgroundColor.AfterChange += OnBackgroundColorChanged;
        m_topBorderColor = new OColor((ExcelColors)m_record.TopBorderColorIndex);
        m_topBorderColor.AfterChange += OnTopBorderColorChanged;
        m_bottomBorderColor = new OColor((ExcelColors)m_record.BottomBorderColorIndex);
        m_bottomBorderColor.AfterChange += OnBottomBorderColorChanged;
        m_leftBorderColor = new OColor((ExcelColors)m_record.LeftBorderColorIndex);
        m_leftBorderColor.AfterChange += OnLeftBorderColorChanged;
        m_rightBorderColor = new OColor((ExcelColors)m_record.RightBorderColorIndex);
        m_rightBorderColor.AfterChange += OnRightBorderColorChanged;
        m_diagonalBorderColor = new OColor((ExcelColors)m_record.DiagonalBorderColorIndex);
        m_diagonalBorderColor.AfterChange += OnDiagonalBorderColorChanged;
    }

    /// <summary>
    /// Each handler converts its color to a palette index against the workbook and stores it in the
    /// matching record field.
    /// </summary>
    private void OnForegroundColorChanged()
    {
        m_record.ForegroundColorIndex = (ushort)m_foregroundColor.GetIndexed(m_book);
    }

    private void OnBackgroundColorChanged()
    {
        m_record.BackgroundColorIndex = (ushort)m_backgroundColor.GetIndexed(m_book);
    }

    private void OnTopBorderColorChanged()
    {
        m_record.TopBorderColorIndex = (ushort)m_topBorderColor.GetIndexed(m_book);
    }

    private void OnBottomBorderColorChanged()
    {
        m_record.BottomBorderColorIndex = (ushort)m_bottomBorderColor.GetIndexed(m_book);
    }

    private void OnLeftBorderColorChanged()
    {
        m_record.LeftBorderColorIndex = (ushort)m_leftBorderColor.GetIndexed(m_book);
    }

    private void OnRightBorderColorChanged()
    {
        m_record.RightBorderColorIndex = (ushort)m_rightBorderColor.GetIndexed(m_book);
    }

    private void OnDiagonalBorderColorChanged()
    {
        m_record.DiagonalBorderColorIndex = (ushort)m_diagonalBorderColor.GetIndexed(m_book);
    }

    public void Serialize(RecordArrayList records)
    {
        // Works on a clone, so serializing leaves this format's record unchanged. The fill indexes
        // written are the effective ones, which come from the parent when patterns are not
        // included.
        ExtendedFormatRecord record = (ExtendedFormatRecord)m_record.Clone();
        record.ForegroundColorIndex = (ushort)((IExtendedFormat)this).KnownColor;
        record.BackgroundColorIndex = (ushort)((IExtendedFormat)this).PatternKnownColor;
        ApplyRecordChanges(record);
        records.Add(record);
    }

    /// <summary>
    /// Returns early when the parent index is non-zero and the format is either custom or at
    /// position 20 or below. Otherwise, each group whose raw record flag is clear is taken from the
    /// workbook's first format. For example, parent index 3, non-custom, at position 25 gets the
    /// defaults, while parent index 3 and custom changes nothing.
    /// </summary>
    protected void ApplyRecordChanges(ExtendedFormatRecord record)
    {
        XlsExtendedFormat defaultFormat = (XlsExtendedFormat)m_book.GetExtFormat(0);
        ExtendedFormatRecord defaultRecord = defaultFormat.m_record;

        if (GetRecordIndex() != 0 && (IsCustomFormat() || m_extendedFormatIndex <= 20))
            return;

        // These checks read the record's own bits directly, not the inverted view the interface
        // applies to non-custom formats.
        if (!record.IncludeAlignment)
            record.CopyAlignment(defaultRecord);

        if (!record.IncludeBorder)
            record.CopyBorders(defaultRecord);

        if (!record.IncludeProtection)
            record.CopyProtection(defaultRecord);

        if (!record.IncludeFont)
            record.FontIndex = defaultRecord.FontIndex;

        if (!record.IncludeNumberFormat)
            record.FormatIndex = defaultRecord.FormatIndex;

        if (!record.IncludePatterns)
            record.CopyPatterns(defaultRecord);
    }

    #endregion

    #region IComparable

    public int CompareTo(object obj)
    {
        // Only XlsExtendedFormat instances can be compared; anything else throws
        // ArgumentException.
        if (!(obj is XlsExtendedFormat))
            throw new ArgumentException("", "");

        XlsExtendedFormat format = (XlsExtendedFormat)obj;
        return CompareTo(format);
    }

    public int CompareTo(XlsExtendedFormat format)
    {
        // Both records are first completed with defaults in place, so comparing can change the two
        // formats' records. The bytes are then compared in order, and when one is a prefix of the
        // other the shorter sorts first. For example, {1,2} against {1,2,0} gives -1, and {1,3}
        // against {1,2,9} gives 1 from the second byte.
        ApplyRecordChanges(m_record);
        format.ApplyRecordChanges(format.m_record);

        byte[] data = m_record.Data;
        byte[] otherData = format.m_record.Data;
        int length = Math.Min(data.Length, otherData.Length);

        for (int i = 0; i < length; i++)
        {
            int result = data[i].CompareTo(otherData[i]);
            if (result != 0)
                return result;
        }

        return data.Length - otherData.Length;
    }

    #endregion

    #region Comparison

    /// <summary>
    /// Returns only 0 (same) or 1 (different), so it is an equality test and not an ordering.
    /// Gradients are compared first, and a missing gradient matches only another missing one. Then
    /// the two fill color objects are compared with the != operator, and finally the records are
    /// compared.
    /// </summary>
    public int CompareFormats(XlsExtendedFormat format)
    {
        int result;
        if (m_gradient != null)
            result = m_gradient.CompareTo(format.GetGradient());
        else
            result = format.GetGradient() == null ? 0 : 1;

        if (result == 0)
            result = (m_foregroundColor != format.m_foregroundColor || m_backgroundColor != format.m_backgroundColor) ? 1 : 0;

        if (result != 0)
            return 1;

        return m_record.CompareTo(format.m_record) == 0 ? 0 : 1;
    }

    public override int GetHashCode()
    {
        // The hash combines the record hash with the gradient hash when a gradient exists.
        if (m_gradient == null)
            return m_record.GetHashCode();

        return m_record.GetHashCode() ^ m_gradient.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        // Objects that are not formats are never equal; otherwise the result comes from
        // CompareFormats.
        XlsExtendedFormat format = obj as XlsExtendedFormat;
        if (format == null)
            return false;

        return CompareFormats(format) == 0;
    }

    /// <summary>
    /// Copies the six groups in a fixed order. With clearSource, each group's include flag is
    /// turned off on the source after that group is copied.
    /// </summary>
    public static void CopyAllParts(XlsExtendedFormat source, XlsExtendedFormat destination, bool clearSource)
    {
        CopyAlignment(source, destination, clearSource);
        CopyBorders(source, destination, clearSource);
        CopyFont(source, destination, clearSource);
        CopyNumberFormat(source, destination, clearSource);
        CopyInterior(source, destination, clearSource);
        CopyProtection(source, destination, clearSource);
    }

    /// <summary>
    /// Reads the source's effective values and assigns them through setters. Each changed value
    /// switches on the destination's IncludeAlignment.
    /// </summary>
    private static void CopyAlignment(XlsExtendedFormat source, XlsExtendedFormat destination, bool clearSource)
    {
        IExtendedFormat src = source;
        IExtendedFormat dest = destination;

        dest.VerticalAlignment = src.VerticalAlignment;
        dest.HorizontalAlignment = src.HorizontalAlignment;
        dest.WrapText = src.WrapText;
        dest.IndentLevel = src.IndentLevel;
        dest.Rotation = src.Rotation;
        dest.ReadingOrder = src.ReadingOrder;

        if (clearSource)
            src.IncludeAlignment = false;
    }

    private static void CopyBorders(XlsExtendedFormat source, XlsExtendedFormat destination, bool clearSource)
    {
        // Line styles and diagonal flags are copied as raw record fields, which bypasses the
        // setters, so the destination's IncludeBorder is not changed here.
        ExtendedFormatRecord src = source.GetXfRecord();
        ExtendedFormatRecord dest = destination.GetXfRecord();

        dest.BottomBorderLineStyle = src.BottomBorderLineStyle;
        dest.LeftBorderLineStyle = src.LeftBorderLineStyle;
        dest.RightBorderLineStyle = src.RightBorderLineStyle;
        dest.TopBorderLineStyle = src.TopBorderLineStyle;
        dest.ShowDiagonalUp = src.ShowDiagonalUp;
        dest.ShowDiagonalDown = src.ShowDiagonalDown;
        dest.DiagonalLineStyle = src.DiagonalLineStyle;

        // Colors go through the interface getters, so a source that does not include borders
        // supplies its parent's color objects.
        IInternalAddtionalFormat srcFormat = source;
        IInternalAddtionalFormat destFormat = destination;
        destFormat.TopBorderColor.CopyFrom(srcFormat.TopBorderColor, true);
        destFormat.BottomBorderColor.CopyFrom(srcFormat.BottomBorderColor, true);
        destFormat.LeftBorderColor.CopyFrom(srcFormat.LeftBorderColor, true);
        destFormat.RightBorderColor.CopyFrom(srcFormat.RightBorderColor, true);
        destFormat.DiagonalBorderColor.CopyFrom(srcFormat.DiagonalBorderColor, true);

        if (clearSource)
            ((IExtendedFormat)source).IncludeBorder = false;
    }

    private static void CopyFont(XlsExtendedFormat source, XlsExtendedFormat destination, bool clearSource)
    {
        // Passes the effective font index. SetFontIndex does nothing when the destination already
        // resolves to the same index.
        destination.SetFontIndex(source.FontIndex());

        if (clearSource)
            ((IExtendedFormat)source).IncludeFont = false;
    }

    private static void CopyNumberFormat(XlsExtendedFormat source, XlsExtendedFormat destination, bool clearSource)
    {
        ((IExtendedFormat)destination).NumberFormat = ((IExtendedFormat)source).NumberFormat;

        if (clearSource)
            ((IExtendedFormat)source).IncludeNumberFormat = false;
    }

    private static void CopyInterior(XlsExtendedFormat source, XlsExtendedFormat destination, bool clearSource)
    {
        // Colors are copied before the pattern. If the copied pattern is None and the
        // destination's pattern differed, the FillPattern setter then resets the destination's
        // colors to None and BlackCustom.
        destination.GetForegroundOColor().CopyFrom(source.GetForegroundOColor(), true);
        destination.GetPatternOColor().CopyFrom(source.GetPatternOColor(), true);
        ((IExtendedFormat)destination).FillPattern = ((IExtendedFormat)source).FillPattern;

        if (clearSource)
            ((IExtendedFormat)source).IncludePatterns = false;
    }

    private static void CopyProtection(XlsExtendedFormat source, XlsExtendedFormat destination, bool clearSource)
    {
        IExtendedFormat src = source;
        IExtendedFormat dest = destination;

        // FormulaHidden is written without a change check. Locked switches on the destination's
        // IncludeProtection only when its value changes.
        dest.FormulaHidden = src.FormulaHidden;
        dest.Locked = src.Locked;

        if (clearSource)
            src.IncludeProtection = false;
    }

    /// <summary>
    /// Copies the seven color objects directly from the source's own objects, with no parent
    /// resolution.
    /// </summary>
    protected void CopyColorsFrom(XlsExtendedFormat source)
    {
        m_foregroundColor.CopyFrom(source.m_foregroundColor, false);
        m_backgroundColor.CopyFrom(source.m_backgroundColor, false);
        m_topBorderColor.CopyFrom(source.m_topBorderColor, false);
        m_bottomBorderColor.CopyFrom(source.m_bottomBorderColor, false);
        m_leftBorderColor.CopyFrom(source.m_leftBorderColor, false);
        m_rightBorderColor.CopyFrom(source.m_rightBorderColor, false);
        m_diagonalBorderColor.CopyFrom(source.m_diagonalBorderColor, false);
    }

    #endregion

    #region Cloning and disposing

    public object CloneWithSelf()
    {
        // The original format is passed as the clone's parent.
        return Clone(this);
    }

    public XlsExtendedFormat Clone(object parent)
    {
        // MemberwiseClone shares every reference, so the record is cloned and the color objects
        // are rebuilt. Without that, the clone would edit the source's record, and its color
        // changes would fire handlers bound to the source instance.
        XlsExtendedFormat format = MemberwiseClone() as XlsExtendedFormat;
        format.m_record = m_record.Clone() as ExtendedFormatRecord;
        // The clone does not take over the source's position index.
        format.SetExtendedFormatIndex(65535);

        // A new parent may belong to another workbook, so the workbook is looked up again.
        if (parent != format.Parent)
        {
            format.SetParent(parent);
            format.InitializeWorkbook();
        }

        if (format.m_gradient != null)
            format.m_gradient = m_gradient.Clone(format);

        // A format with no parent in the old workbook gets the new workbook's MaxXFCount, so it
        // stays non-custom there.
        if (GetRecordIndex() == m_book.MaxXFCount)
            format.SetRecordIndex(format.m_book.MaxXFCount);

        // The fresh color objects first take the record's indexes, and then the source's color
        // state is copied over them.
        format.CreateColorObjects();
        format.m_foregroundColor.CopyFrom(m_foregroundColor, false);
        format.m_backgroundColor.CopyFrom(m_backgroundColor, false);
        format.m_topBorderColor.CopyFrom(m_topBorderColor, false);
        format.m_bottomBorderColor.CopyFrom(m_bottomBorderColor, false);
        format.m_leftBorderColor.CopyFrom(m_leftBorderColor, false);
        format.m_rightBorderColor.CopyFrom(m_rightBorderColor, false);
        format.m_diagonalBorderColor.CopyFrom(m_diagonalBorderColor, false);
        return format;
    }

    object ICloneParent.Clone(object parent)
    {
        return Clone(parent);
    }

    public void ReleaseResources()
    {
        // Clears the record and all color objects. Most members dereference m_record afterwards,
        // so the format is not usable after this call.
        m_record = null;
        m_foregroundColor = null;
        m_backgroundColor = null;
        m_topBorderColor = null;
        m_bottomBorderColor = null;
        m_leftBorderColor = null;
        m_rightBorderColor = null;
        m_diagonalBorderColor = null;
        Dispose();
    }

    void IDisposable.Dispose()
    {
        GC.SuppressFinalize(this);
    }

    #endregion
}
