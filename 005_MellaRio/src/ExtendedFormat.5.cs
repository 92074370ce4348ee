/*
 * Wraps one extended-format record of a workbook and exposes its alignment, border, font, number
 * format, fill and protection settings. For a cell format (IsCellXf), each group is read from this
 * record or from a parent format in the workbook's collection, depending on a per-group check.
 * Most setters set that group's flag first, then write the record and mark the workbook unsaved.
 * InitializeColors builds seven OColor objects from color indexes in the record, and their
 * AfterChange handlers write edits back, so the record stays the stored form. Serialize clones
 * that record and may fill missing groups from format 0. MergeFormat, GetOrCreateWritableXf and
 * Clone produce new formats, while CompareRecordData and CompareFormatState compare formats by
 * record bytes or by state.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class ExtendedFormat : XlsObject, IInternalAddtionalFormat, IComparable, ICloneParent, IExtendIndex, IDisposable
{
    #region Fields

    private int defaultHeight = 700;
    private int defaultWidth = 400;
    /// <summary>
    /// Stored form of all settings; getters, color change handlers and Serialize all read or write
    /// this record, and SetFormatRecord rejects null for it.
    /// </summary>
    private ExtendedFormatRecord formatRecord;
    /// <summary>
    /// Owning workbook, found by InitializeWorkbook walking up the parents; constructors throw when
    /// none is found, so it is non-null after construction.
    /// </summary>
    private XlsWorkbook workbook;
    /// <summary>
    /// Position in the workbook's format collection; InitializeFromRecord sets it to the collection
    /// count at creation, Clone resets it, and FillFormatRecord compares it against 20.
    /// </summary>
    private int extendedFormatIndex;
    /// <summary>
    /// Optional gradient, null when there is none; it takes part in GetHashCode and
    /// CompareFormatState, and Clone gives each copy its own clone of it.
    /// </summary>
    private XlsShapeFill gradientFill;
    /// <summary>
    /// These seven objects are editable views of the color indexes in formatRecord, created by
    /// InitializeColors; each AfterChange handler writes its index back into the record. They stay
    /// null when InitializeFromRecord skips color setup during loading, and Release sets them to
    /// null.
    /// </summary>
    private OColor colorValue;
    private OColor patternColor;
    private OColor topBorderColor;
    private OColor bottomBorderColor;
    private OColor leftBorderColor;
    private OColor rightBorderColor;
    private OColor diagonalBorderColor;
    /// <summary>
    /// Set only through SetIsCellFormat; when true, IsCellXf also needs the record check aeji to
    /// pass before it can report a cell format.
    /// </summary>
    private bool isCellFormat;
    #endregion

    internal void SetIsCellFormat(bool value)
    {
        this.isCellFormat = value;
    }

    /// <summary>
    /// When the font check is false the index comes from the parent record; for a non-cell format
    /// GetParentRecord returns this record, so both branches read the same place.
    /// </summary>
    public int GetFontIndex()
    {
        if (!__na68b412c4282555f15546cf6())
            return GetParentRecord().aeix();

        return formatRecord.aeix();
    }

    public void SetFontIndex(int value)
    {
        // The comparison uses the effective index, which may come from the parent, so assigning
        // the inherited value returns early and leaves the font flag off. Example: parent font 3,
        // own flag off, SetFontIndex(3) changes nothing.
        if (GetFontIndex() == value)
        {
            return;
        }

        // The flag is set before writing so that GetFontIndex reads the new value from this record
        // instead of the parent.
        __n19581e27de7ced00ff1ce50b(true);
        formatRecord.aeiy((ushort)value);
        MarkWorkbookUnsaved();
    }

    #region IExtendIndex Members
    int IExtendIndex.ExtendedFormatIndex
    {
        get { return GetExtendedFormatIndex(); }
    }

    #endregion

    #region IExtendedFormat Members
    int IExtendedFormat.NumberFormatIndex
    {
        get
        {
            // Inherited from the parent record unless the number format check is true.
            if (!__nd029fa3a95e174a19934857f())
                return GetParentRecord().aeiz();

            return formatRecord.aeiz();
        }

        set
        {
            // The index must be known to the workbook's format list, otherwise
            // ArgumentOutOfRangeException is thrown before anything is written.
            if (!workbook.InnerFormats.auip(value))
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 19));

            if (__neb624dbe56eb6620ae62080c() != value)
            {
                this.kpu(true);
                formatRecord.aeja((ushort)value);
            }

            // The workbook is marked unsaved even when the index was unchanged.
            MarkWorkbookUnsaved();
        }
    }

    ExcelPatternType IExtendedFormat.FillPattern
    {
        get
        {
            // Read from the parent unless the fill check is true; PatternKnownColor, PatternColor,
            // KnownColor and Color also write this stored value.
            if (!__nbbb965ab0c80d6538cf2184b())
                return (ExcelPatternType)GetParentRecord().aekf();

            return (ExcelPatternType)formatRecord.aekf();
        }

        set
        {
            // An unchanged value returns before the fill flag is set.
            if (__n76a50887d8f1c2e930175542() == value)
                return;

            __n3fdba35f04dc8c462986c992(true);

            switch (value)
            {
                // Choosing no pattern also resets the two colors, to None and BlackCustom, through
                // the same calls SetFillKnownColor and SetPatternKnownColor use.
                case ExcelPatternType.None:
                    this.kpq(ExcelColors.None);
                    this.kpw(ExcelColors.BlackCustom);
                    break;
            }

            // The enum is stored as its numeric value cast to 16 bits.
            formatRecord.aejn((ushort)((int)value));
            MarkWorkbookUnsaved();
        }
    }

    public ExcelColors GetFillKnownColor()
    {
        return __n3d914f9348c9cc0ff8a79716();
    }

    public void SetFillKnownColor(ExcelColors value)
    {
        this.kpq(value);
    }

    public System.Drawing.Color GetFillColor()
    {
        return __n98010bd9270f9b100b6214a2();
    }

    public void SetFillColor(System.Drawing.Color value)
    {
        this.kpu(value);
    }

    public ExcelColors GetPatternKnownColor()
    {
        return __nff5a1ae012afa5d4c889c50a();
    }

    public void SetPatternKnownColor(ExcelColors value)
    {
        this.kpw(value);
    }

    public System.Drawing.Color GetPatternColor()
    {
        return __n1a6562590ef19d1045d06c40();
    }

    public void SetPatternColor(System.Drawing.Color value)
    {
        this.kpq(value);
    }

    HorizontalAlignType IExtendedFormat.HorizontalAlignment
    {
        get
        {
            // Reads this record when the alignment check is true, else the parent record;
            // VerticalAlignment uses the same rule.
            ExtendedFormatRecord format = __naea92132c4cbeb263e6ac2bf() ? formatRecord : GetParentRecord();
            return format.aekd();
        }

        set
        {
            if (__n4fc82b26aecb47d2868c4efb() == value)
                return;

            // Setting the alignment flag first makes the getter read this record afterwards;
            // WrapText, ShrinkToFit, VerticalAlignment, IndentLevel and Rotation do the same.
            __n2c624232cdd221771294dfbb(true);
            formatRecord.aeje(value);
            MarkWorkbookUnsaved();
        }
    }

    int IExtendedFormat.IndentLevel
    {
        get
        {
            // Read from this record only, without the parent fallback that the alignment getters
            // use.
            return formatRecord.aejm();
        }

        set
        {
            if (__n5f9c4ab08cac7457e9111a30() == value)
                return;

            // Values above workbook.MaxIndent throw, MaxIndent itself is accepted; no lower bound
            // is checked here and the value is cast to a byte.
            if (value > workbook.MaxIndent)
            {
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 6));
            }

            __n2c624232cdd221771294dfbb(true);
            formatRecord.aeje((byte)value);

            // A nonzero indent writes 0 through the setter Rotation uses for its value, so indent
            // and rotation exclude each other; indent 0 leaves rotation alone. Example: Rotation
            // 45, then IndentLevel 2, leaves rotation 0.
            if (value != 0)
            {
                formatRecord.aejh((ushort)0);
            }

            MarkWorkbookUnsaved();
        }
    }

    bool IExtendedFormat.FormulaHidden
    {
        get { return formatRecord.aejd(); }
        // Unlike most setters here, this one sets no group flag and writes even when the value is
        // unchanged; JustifyLast, IsFirstSymbolApostrophe and ReadingOrder behave the same way.
        set { formatRecord.aeiz(value); MarkWorkbookUnsaved(); }
    }

    bool IExtendedFormat.Locked
    {
        get { return formatRecord.aejb(); }
        set
        {
            // Compares with the value CopyProtection copies, and sets the flag that CopyProtection
            // clears.
            if (__n349c41201b62db851192665c() == value)
                return;

            __n4fc82b26aecb47d2868c4efb(true);
            formatRecord.aejc(value);
            MarkWorkbookUnsaved();
        }
    }

    bool IExtendedFormat.JustifyLast
    {
        get { return formatRecord.aejl(); }
        set { formatRecord.aejd(value); MarkWorkbookUnsaved(); }
    }

    string IExtendedFormat.NumberFormat
    {
        get
        {
            // An unknown number format index yields an empty string rather than null; the lookup
            // runs once to test and once to read.
            if (workbook.InnerFormats.auim(__neb624dbe56eb6620ae62080c()) == null)
                return "";

            return workbook.InnerFormats.auim(__neb624dbe56eb6620ae62080c()).__nd4735e3a265e16eee03f5971();
        }
        set
        {
            // Separators depend on the calling thread's current culture, so the same string can be
            // stored differently on different threads.
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;

            // When the culture's parent name matches the stored name, every dot and comma trade
            // places before lookup. Example: "#,##0.00" becomes "#.##0,00".
            if (culture.Parent.Name == RecordTableEnumerator.b("", 10))
            {
                char[] charArray = value.ToCharArray();

                for (int i = 0; i < charArray.Length; i++)
                {
                    if (charArray[i].Equals('.'))
                    {
                        charArray[i] = ',';
                    }
                    else if (charArray[i].Equals(','))
                    {
                        charArray[i] = '.';
                    }
                }

                value = new string(charArray);
            }

            // The adjusted text is resolved through the workbook's format list, and the result is
            // applied to this format.
            this.__n5feceb66ffc86f38d952786c(workbook.InnerFormats.auir(value));
            MarkWorkbookUnsaved();
        }
    }

    string IExtendedFormat.NumberFormatLocal
    {
        get { return __n6f4b6612125fb3a0daecd279(); }
        set { this.kpw(value); }
    }

    INumberFormat IExtendedFormat.NumberFormatSettings
    {
        // Returns whatever the format list holds for the current index, possibly null, whereas
        // NumberFormat maps null to an empty string.
        get { return workbook.InnerFormats.auim(__neb624dbe56eb6620ae62080c()); }
    }

    bool IExtendedFormat.ShrinkToFit
    {
        get { return formatRecord.aeiy(); }
        set
        {
            if (value == __n98a3ab7c340e8a033e7b37b6())
                return;

            __n2c624232cdd221771294dfbb(true);
            formatRecord.aejn(value);
            MarkWorkbookUnsaved();
        }
    }

    bool IExtendedFormat.WrapText
    {
        get { return formatRecord.aejk(); }
        set
        {
            if (__n031b4af5197ec30a926f48cf() == value)
                return;

            __n2c624232cdd221771294dfbb(true);
            formatRecord.aeja(value);
            MarkWorkbookUnsaved();
        }
    }

    VerticalAlignType IExtendedFormat.VerticalAlignment
    {
        get
        {
            ExtendedFormatRecord format = __naea92132c4cbeb263e6ac2bf() ? formatRecord : GetParentRecord();
            return format.aeki();
        }
        set
        {
            if (__n35135aaa6cc23891b40cb3f3() == value)
                return;

            __n2c624232cdd221771294dfbb(true);
            formatRecord.aeje(value);
            MarkWorkbookUnsaved();
        }
    }

    bool IExtendedFormat.IncludeAlignment
    {
        get
        {
            // For a non-cell format the stored flag reads inverted. Example: a stored true reads
            // as false for a style format and as true for a cell format; the other Include getters
            // follow this rule.
            bool value = formatRecord.aeju();

            return IsCellXf() ? value : !value;
        }
        set
        {
            // Non-cell formats store the inverted value and return without comparing, so every
            // assignment marks the workbook unsaved.
            if (!IsCellXf())
            {
                formatRecord.aejo(!value);
                MarkWorkbookUnsaved();
                return;
            }

            // Compares against the check the alignment getters use, not against the stored flag
            // read by this property's getter.
            if (__naea92132c4cbeb263e6ac2bf() == value)
                return;

            // When alignment becomes local outside loading, the parent's alignment is copied into
            // this record first, so the getters return the same values after they stop reading the
            // parent.
            if (value && !workbook.Loading)
            {
                formatRecord.aejd(GetParentRecord());
            }

            formatRecord.aejo(value);
            MarkWorkbookUnsaved();
        }
    }

    bool IExtendedFormat.IncludeBorder
    {
        get
        {
            bool value = formatRecord.aejv();
            return IsCellXf() ? value : !value;
        }
        set
        {
            if (!IsCellXf())
            {
                formatRecord.aeju(!value);
                MarkWorkbookUnsaved();
                return;
            }

            if (__nb7a56873cd771f2c446d369b() == value)
                return;

            if (value && !workbook.Loading)
            {
                // Turning borders local outside loading copies the parent's border record data and
                // colors first, so the effective borders do not change at that moment.
                this.CopyBorderFrom(GetParentFormat());
            }

            formatRecord.aeju(value);
            MarkWorkbookUnsaved();
        }
    }

    bool IExtendedFormat.IncludeFont
    {
        get
        {
            bool value = formatRecord.aejt();
            return IsCellXf() ? value : !value;
        }
        set
        {
            if (!IsCellXf())
            {
                formatRecord.aejt(!value);
                MarkWorkbookUnsaved();
                return;
            }

            if (__na68b412c4282555f15546cf6() == value)
                return;

            if (value && !workbook.Loading)
            {
                // The parent's font index is copied in before the flag turns on, so the effective
                // font stays the same.
                formatRecord.aeiy(GetParentRecord().aeix());
            }

            formatRecord.aejt(value);
            MarkWorkbookUnsaved();
        }
    }

    bool IExtendedFormat.IncludeNumberFormat
    {
        get
        {
            bool value = formatRecord.aejs();
            return IsCellXf() ? value : !value;
        }
        set
        {
            if (!IsCellXf())
            {
                formatRecord.aejh(!value);
                MarkWorkbookUnsaved();
                return;
            }

            if (__nd029fa3a95e174a19934857f() == value)
                return;

            if (value && !workbook.Loading)
            {
                // The parent's number format index is copied in before the flag turns on, keeping
                // the effective number format.
                formatRecord.aeja(GetParentRecord().aeiz());
            }

            formatRecord.aejh(value);
            MarkWorkbookUnsaved();
        }
    }

    bool IExtendedFormat.IncludePatterns
    {
        get
        {
            bool value = formatRecord.aejg();
            return IsCellXf() ? value : !value;
        }
        set
        {
            if (!IsCellXf())
            {
                formatRecord.aejq(!value);
                MarkWorkbookUnsaved();
                return;
            }

            if (__nbbb965ab0c80d6538cf2184b() == value)
                return;

            if (value && !workbook.Loading)
            {
                // The parent's fill record data and both fill colors are copied first, keeping the
                // effective fill.
                this.CopyFillFrom(GetParentFormat());
            }

            formatRecord.aejq(value);
            MarkWorkbookUnsaved();
        }
    }

    bool IExtendedFormat.IncludeProtection
    {
        get
        {
            bool value = formatRecord.aejw();
            return IsCellXf() ? value : !value;
        }
        set
        {
            if (!IsCellXf())
            {
                formatRecord.aejx(!value);
                MarkWorkbookUnsaved();
                return;
            }

            if (value == __n535fa30d7e25dd8a49f15367())
                return;

            if (value && !workbook.Loading)
            {
                // The parent's protection data is copied into this record first, keeping the
                // effective protection.
                formatRecord.aejx(GetParentRecord());
            }

            formatRecord.aejx(value);
            MarkWorkbookUnsaved();
        }
    }

    IFont IExtendedFormat.Font
    {
        // Indexes the workbook's font list with the effective font index, which may be the
        // parent's.
        get { return workbook.InnerFonts[GetFontIndex()]; }
    }

    IBorders IExtendedFormat.Borders
    {
        // Builds a new collection object on each access, passing this format as its
        // IInternalAddtionalFormat.
        get { return new XlsBordersCollection(this.ReservedHandle, (object)workbook, (IInternalAddtionalFormat)this); }
    }

    bool IExtendedFormat.IsFirstSymbolApostrophe
    {
        get { return formatRecord.aejf(); }
        set { formatRecord.aejg(value); MarkWorkbookUnsaved(); }
    }

    ExcelColors IExtendedFormat.PatternKnownColor
    {
        get
        {
            // Resolved against the workbook from the effective pattern color, which is this
            // format's own OColor or its parent's.
            return GetEffectivePatternColor().aqn((IWorkbook)workbook);
        }
        set
        {
            if (value == __nff5a1ae012afa5d4c889c50a())
                return;

            // The fill flag is set before GetEffectivePatternColor chooses between this format and
            // its parent.
            __n3fdba35f04dc8c462986c992(true);
            this.GetEffectivePatternColor().SetKnownColor(value);

            // Bit 0 of the stored pattern value is forced on, so after a color change the value is
            // nonzero. Example: 0 becomes 1, 2 becomes 3, 1 stays 1.
            formatRecord.aejn((ushort)(formatRecord.aekf() | 1));
            MarkWorkbookUnsaved();
        }
    }

    System.Drawing.Color IExtendedFormat.PatternColor
    {
        get { return GetEffectivePatternColor().aql((IWorkbook)workbook); }
        set
        {
            __n3fdba35f04dc8c462986c992(true);
            GetEffectivePatternColor().aqm(value, (IWorkbook)workbook);

            // Only a zero pattern value is changed, to 1; an existing pattern is kept.
            if (formatRecord.aekf() == 0)
                formatRecord.aejn((ushort)(formatRecord.aekf() | 1));
            MarkWorkbookUnsaved();
        }
    }

    public OColor GetEffectivePatternColor()
    {
        // Own pattern color when the fill check is true, else the parent format's; for a non-cell
        // format the parent is this format itself.
        ExtendedFormat format = __nbbb965ab0c80d6538cf2184b() ? this : GetParentFormat();
        return format.GetPatternColorValue();
    }

    ExcelColors IExtendedFormat.KnownColor
    {
        get { return GetEffectiveColor().aqn((IWorkbook)workbook); }
        set
        {
            if (value == __n3d914f9348c9cc0ff8a79716())
                return;

            __n3fdba35f04dc8c462986c992(true);
            // The change fires AfterChange on the chosen OColor, whose handler writes the index
            // into the record of the format that owns that color.
            GetEffectiveColor().aqm(value, true, workbook);

            if (formatRecord.aekf() == 0)
                formatRecord.aejn((ushort)1);
            MarkWorkbookUnsaved();
        }
    }

    System.Drawing.Color IExtendedFormat.Color
    {
        get { return GetEffectiveColor().aql((IWorkbook)workbook); }
        set
        {
            __n3fdba35f04dc8c462986c992(true);
            GetEffectiveColor().aqm(value, (IWorkbook)workbook);

            if (formatRecord.aekf() == 0)
                formatRecord.aejn((ushort)1);
            MarkWorkbookUnsaved();
        }
    }

    public OColor GetEffectiveColor()
    {
        ExtendedFormat format = __nbbb965ab0c80d6538cf2184b() ? this : GetParentFormat();
        return format.GetColorValue();
    }

    bool IExtendedFormat.IsModified
    {
        get
        {
            // Style formats never report modified; a cell format reports modified when any of the
            // six group checks is true, tested in the same order as MergeFormat.
            if (!IsCellXf())
                return false;

            return __naea92132c4cbeb263e6ac2bf() || __nb7a56873cd771f2c446d369b() ||
                   __na68b412c4282555f15546cf6() || __nd029fa3a95e174a19934857f() ||
                   __nbbb965ab0c80d6538cf2184b() || __n535fa30d7e25dd8a49f15367();
        }
    }

    ReadingOrderType IExtendedFormat.ReadingOrder
    {
        get { return (ReadingOrderType)formatRecord.aejp(); }
        set { formatRecord.aejq((ushort)((int)value)); MarkWorkbookUnsaved(); }
    }

    int IExtendedFormat.Rotation
    {
        get { return formatRecord.aejr(); }
        set
        {
            if (value == __n670671cd97404156226e5079())
                return;

            __n2c624232cdd221771294dfbb(true);
            formatRecord.aejh((ushort)value);
            // A nonzero rotation writes 0 through the byte setter IndentLevel uses for its value,
            // clearing the indent.
            if (value != 0)
                formatRecord.aeje((byte)0);
            MarkWorkbookUnsaved();
        }
    }
    #endregion

    internal ExtendedFormatRecord.TXFType GetXfType()
    {
        return formatRecord.aejc();
    }

    internal void SetXfType(ExtendedFormatRecord.TXFType value)
    {
        formatRecord.aeje(value);
        MarkWorkbookUnsaved();
    }

    internal IGradient GetGradient()
    {
        return gradientFill;
    }

    internal void SetGradient(IGradient value)
    {
        // The cast throws InvalidCastException for an IGradient that is not an XlsShapeFill; null
        // passes the cast and clears the gradient.
        gradientFill = (XlsShapeFill)value;
    }

    internal int GetExtendedFormatIndex()
    {
        return extendedFormatIndex;
    }

    internal void SetExtendedFormatIndex(int value)
    {
        extendedFormatIndex = value;
    }

    internal ExtendedFormatRecord GetFormatRecord()
    {
        return formatRecord;
    }

    internal void SetFormatRecord(ExtendedFormatRecord value)
    {
        if (value == null)
        {
            throw new ArgumentNullException();
        }

        formatRecord = value;
    }

    internal int GetFormatRecordIndex()
    {
        return formatRecord.aejj();
    }

    internal void SetFormatFlags(int value)
    {
        // Writes the value truncated to 16 bits; GetOrCreateWritableXf passes a format index here
        // and Clone passes MaxXFCount.
        formatRecord.aejg((ushort)value);
    }

    #region IInternalAddtionalFormat Members

    XlsWorkbook IInternalAddtionalFormat.Workbook
    {
        get { return workbook; }
    }

    #endregion

    #region internal properties

    protected internal ExtendedFormatCollection GetExtFormats()
    {
        return workbook.InnerExtFormats;
    }
    #endregion

    #region IInternalAddtionalFormat Members

    OColor IInternalAddtionalFormat.BottomBorderColor
    {
        get
        {
            // Own color when the border check is true, else the parent format's; the other four
            // border color getters follow the same rule.
            ExtendedFormat format = __nb7a56873cd771f2c446d369b() ? this : GetParentFormat();
            return format.GetBottomBorderColorValue();
        }
    }

    OColor IInternalAddtionalFormat.TopBorderColor
    {
        get
        {
            ExtendedFormat format = __nb7a56873cd771f2c446d369b() ? this : GetParentFormat();
            return format.GetTopBorderColorValue();
        }
    }

    OColor IInternalAddtionalFormat.LeftBorderColor
    {
        get
        {
            ExtendedFormat format = __nb7a56873cd771f2c446d369b() ? this : GetParentFormat();
            return format.GetLeftBorderColorValue();
        }
    }

    OColor IInternalAddtionalFormat.RightBorderColor
    {
        get
        {
            ExtendedFormat format = __nb7a56873cd771f2c446d369b() ? this : GetParentFormat();
            return format.GetRightBorderColorValue();
        }
    }

    OColor IInternalAddtionalFormat.DiagonalBorderColor
    {
        get
        {
            ExtendedFormat format = __nb7a56873cd771f2c446d369b() ? this : GetParentFormat();
            return format.GetDiagonalBorderColorValue();
        }
    }

    LineStyleType IInternalAddtionalFormat.LeftBorderLineStyle
    {
        get
        {
            ExtendedFormatRecord format = __nb7a56873cd771f2c446d369b() ? this.formatRecord : GetParentRecord();
            return format.aeja();
        }
        set
        {
            if (__n96061e92f58e4bdcdee73df3() == value)
                return;

            // Each side's setter runs the same four steps in this order: border flag, workbook
            // passed to the record, style written, then a call on that side's color object.
            __n4a44dc15364204a80fe80e90(true);
            formatRecord.aeje(workbook);
            formatRecord.aejt(value);
            this.__nc75cb66ae28d8ebc6eded002().aqm();
            MarkWorkbookUnsaved();
        }
    }

    LineStyleType IInternalAddtionalFormat.RightBorderLineStyle
    {
        get
        {
            ExtendedFormatRecord format = __nb7a56873cd771f2c446d369b() ?
                formatRecord : GetParentRecord();
            return format.aekg();
        }
        set
        {
            if (__n44cb730c420480a0477b505a() == value)
                return;

            __n4a44dc15364204a80fe80e90(true);
            formatRecord.aeje(workbook);
            formatRecord.aeiz(value);
            this.__n434c9b5ae514646bbd91b500().aqm();
            MarkWorkbookUnsaved();
        }
    }

    LineStyleType IInternalAddtionalFormat.TopBorderLineStyle
    {
        get
        {
            ExtendedFormatRecord format = __nb7a56873cd771f2c446d369b() ?
                formatRecord : GetParentRecord();
            return format.aekh();
        }
        set
        {
            if (__n7688b6ef52555962d008fff8() == value)
                return;

            __n4a44dc15364204a80fe80e90(true);
            formatRecord.aeje(workbook);
            formatRecord.aejh(value);
            this.__nda4ea2a5506f2693eae190d9().aqm();
            MarkWorkbookUnsaved();
        }
    }

    LineStyleType IInternalAddtionalFormat.BottomBorderLineStyle
    {
        get
        {
            ExtendedFormatRecord format = __nb7a56873cd771f2c446d369b() ? formatRecord :
                GetParentRecord();
            return format.aejq();
        }
        set
        {
            if (__n3fdba35f04dc8c462986c992() == value)
                return;

            __n4a44dc15364204a80fe80e90(true);
            formatRecord.aeje(workbook);
            formatRecord.aeje(value);
            this.__nc6f3ac57944a531490cd3990().aqm();
            MarkWorkbookUnsaved();
        }
    }

    LineStyleType IInternalAddtionalFormat.DiagonalUpBorderLineStyle
    {
        get
        {
            ExtendedFormatRecord format = __nb7a56873cd771f2c446d369b() ? formatRecord : GetParentRecord();
            return (LineStyleType)format.aekb();
        }
        set
        {
            if (__n2fca346db656187102ce806a() != value)
            {
                __n4a44dc15364204a80fe80e90(true);
                formatRecord.aeju((ushort)value);
                this.__neb1e33e8a81b697b75855af6().aqm();
                MarkWorkbookUnsaved();
            }

            // Setting a diagonal-up style also turns diagonal-up visibility on through the setter
            // DiagonalUpVisible uses, even when the style itself was unchanged.
            if (!formatRecord.aeke())
            {
                __n4a44dc15364204a80fe80e90(true);
                formatRecord.aeiy(true);
                MarkWorkbookUnsaved();
            }
        }
    }

    LineStyleType IInternalAddtionalFormat.DiagonalDownBorderLineStyle
    {
        get
        {
            ExtendedFormatRecord format = __nb7a56873cd771f2c446d369b() ? formatRecord : GetParentRecord();
            return (LineStyleType)format.aekb();
        }
        set
        {
            if (__n39fa9ec190eee7b6f4dff110() != value)
            {
                __n4a44dc15364204a80fe80e90(true);
                formatRecord.aeju((ushort)value);
                this.__neb1e33e8a81b697b75855af6().aqm();
                MarkWorkbookUnsaved();
            }

            // Likewise, a diagonal-down style turns diagonal-down visibility on through the setter
            // DiagonalDownVisible uses.
            if (!formatRecord.aekc())
            {
                __n4a44dc15364204a80fe80e90(true);
                formatRecord.aekd(true);
                MarkWorkbookUnsaved();
            }
        }
    }

    bool IInternalAddtionalFormat.DiagonalUpVisible
    {
        get
        {
            ExtendedFormatRecord format = __nb7a56873cd771f2c446d369b() ? formatRecord : GetParentRecord();
            return format.aeke();
        }
        set
        {
            if (__n86e50149658661312a9e0b35() == value)
                return;

            __n4a44dc15364204a80fe80e90(true);
            formatRecord.aeiy(value);
            MarkWorkbookUnsaved();
        }
    }

    bool IInternalAddtionalFormat.DiagonalDownVisible
    {
        get
        {
            ExtendedFormatRecord format = __nb7a56873cd771f2c446d369b() ? formatRecord : GetParentRecord();
            return format.aekc();
        }
        set
        {
            if (__n25fc0e7096fc653718202dc3() == value)
                return;

            __n4a44dc15364204a80fe80e90(true);
            formatRecord.aekd(value);
            MarkWorkbookUnsaved();
        }
    }
    #endregion

    public bool IsCellXf()
    {
        // A format is not a cell format when isCellFormat is set and aeji fails, or when its
        // record index equals workbook.MaxXFCount; any other index, such as 0, makes it a cell
        // format.
        if (isCellFormat && !formatRecord.aeji())
            return false;

        return (GetFormatRecordIndex() != workbook.MaxXFCount);
    }

    public bool IsPatternNone()
    {
        return __n3d914f9348c9cc0ff8a79716() == ExcelColors.None;
    }

    public bool IsPatternBlackCustom()
    {
        return __nff5a1ae012afa5d4c889c50a() == ExcelColors.BlackCustom;
    }

    private ExtendedFormatRecord GetParentRecord()
    {
        // For a cell format, the workbook format at this record's index supplies the parent
        // record; a non-cell format is its own parent, so inherited reads return its own values.
        return IsCellXf() ? ((ExtendedFormat)workbook.GetExtFormat(this.GetFormatRecordIndex())).GetFormatRecord() : formatRecord;
    }

    private ExtendedFormat GetParentFormat()
    {
        return IsCellXf() ? (ExtendedFormat)workbook.GetExtFormat(GetFormatRecordIndex()) : this;
    }

    public NumberFormatEntry GetNumberFormatEntry()
    {
        // May return null for an index the format list does not hold, as NumberFormat's null test
        // shows.
        int index = __neb624dbe56eb6620ae62080c();
        return workbook.InnerFormats.auim(index);
    }

    internal OColor GetColorValue()
    {
        return colorValue;
    }

    internal OColor GetPatternColorValue()
    {
        return patternColor;
    }

    internal OColor GetTopBorderColorValue()
    {
        return topBorderColor;
    }

    internal OColor GetBottomBorderColorValue()
    {
        return bottomBorderColor;
    }

    internal OColor GetLeftBorderColorValue()
    {
        return leftBorderColor;
    }

    internal OColor GetRightBorderColorValue()
    {
        return rightBorderColor;
    }

    internal OColor GetDiagonalBorderColorValue()
    {
        return diagonalBorderColor;
    }

    #region Method

    internal void MarkWorkbookUnsaved()
    {
        workbook.Saved = false;
    }

    public void CopyStateFrom(ExtendedFormat format)
    {
        if (format == null)
        {
            // Null throws ArgumentNullException; otherwise this record takes data from the given
            // format's record.
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }

        format.workbook = workbook;
        formatRecord.aejt(format.formatRecord);
    }

    public ExtendedFormat CreateIndependentFormat()
    {
        // Returns this format unless its record is typed XF_CELL; see GetOrCreateWritableXf.
        return GetOrCreateWritableXf(true);
    }

    internal ExtendedFormat GetOrCreateWritableXf(bool createCopy)
    {
        ExtendedFormat format = this;
        // Only records typed XF_CELL are replaced: the workbook makes a format from this one,
        // which is retyped XF_STYLE and given this format's index through SetFormatFlags. With
        // createCopy the workbook makes a further format from that one, and that is returned.
        if (format.GetFormatRecord().aejc() == ExtendedFormatRecord.TXFType.XF_CELL)
        {
            format = workbook.cdk((IExtendedFormat)format);
            format.GetFormatRecord().aeje(ExtendedFormatRecord.TXFType.XF_STYLE);
            format.SetFormatFlags(GetExtendedFormatIndex());

            if (createCopy)
            {
                format = workbook.cdk(format);
            }
        }

        return format;
    }

    internal ExtendedFormat MergeFormat(ExtendedFormat source)
    {
        // The type is read from this format before CreateIndependentFormat runs; for anything but
        // XF_CELL the result of that call, which is this format itself, is returned.
        ExtendedFormatRecord.TXFType sourceXFType = GetFormatRecord().aejc();
        ExtendedFormat insertedDest = this.CreateIndependentFormat();

        if (sourceXFType != ExtendedFormatRecord.TXFType.XF_CELL)
        {
            return insertedDest;
        }

        // Changes go to a clone, so insertedDest stays untouched unless some group is copied.
        ExtendedFormat dest = (ExtendedFormat)insertedDest.CloneAsObject();
        bool isDestSet = false;

        // Each group that is not local on this format is taken from source and then marked local
        // on dest. Example: if only the font check is false, dest gets source's font index and its
        // font flag, and nothing else changes.
        if (!__naea92132c4cbeb263e6ac2bf())
        {
            //copy HorizontalAlignment, VerticalAlignment, ReadingOrder
            CopyAlignment(source, dest, false);
            dest.__n2c624232cdd221771294dfbb(true);
            isDestSet = true;
        }

        if (!__nb7a56873cd771f2c446d369b())
        {
            //copy Border
            CopyBorder(source, dest, false);
            dest.__n4a44dc15364204a80fe80e90(true);
            isDestSet = true;
        }

        if (!__na68b412c4282555f15546cf6())
        {
            //copy Font
            CopyFont(source, dest, false);
            dest.__n19581e27de7ced00ff1ce50b(true);
            isDestSet = true;
        }

        if (!__nd029fa3a95e174a19934857f())
        {
            //copy Number format
            CopyNumberFormat(source, dest, false);
            dest.kpu(true);
            isDestSet = true;
        }

        if (!__nbbb965ab0c80d6538cf2184b())
        {
            //copy Fill
            CopyFill(source, dest, false);
            dest.__n3fdba35f04dc8c462986c992(true);
            isDestSet = true;
        }

        if (!__n535fa30d7e25dd8a49f15367())
        {
            //copy Protection
            CopyProtection(source, dest, false);
            dest.__n4fc82b26aecb47d2868c4efb(true);
            isDestSet = true;
        }

        // AddTracked's result replaces the clone; when no group was copied, the independent format
        // is returned as it is.
        if (isDestSet)
        {
            insertedDest = workbook.InnerExtFormats.AddTracked(dest);
        }

        return insertedDest;
    }

    internal void ApplyRecordChanges()
    {
        // Every group this format inherits is copied from its parent into its own record or
        // colors, so this record then holds the effective values; no group flag is changed.
        ExtendedFormatRecord insertedCopy = GetParentRecord();
        if (!__naea92132c4cbeb263e6ac2bf())
        {
            formatRecord.aejd(insertedCopy);
        }

        if (!__nb7a56873cd771f2c446d369b())
        {//copy Border info
            this.CopyBorderFrom(GetParentFormat());
        }
        if (!__na68b412c4282555f15546cf6())
        {//copy Font
            formatRecord.aeiy(insertedCopy.aeix());
        }
        if (!__nd029fa3a95e174a19934857f())
        {
            formatRecord.aeja(insertedCopy.aeiz());
        }
        if (!__nbbb965ab0c80d6538cf2184b())
        {
            this.CopyFillFrom(GetParentFormat());
        }
        if (!__n535fa30d7e25dd8a49f15367())
        {
            formatRecord.aejx(insertedCopy);
        }
    }

    private void CopyBorderFrom(ExtendedFormat source)
    {
        if (source == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));

        // Border record data is copied first, then the five border colors; this copy passes false
        // to aqm, while the static Copy helpers pass true.
        formatRecord.aejh(source.formatRecord);

        topBorderColor.aqm(source.topBorderColor, false);
        bottomBorderColor.aqm(source.bottomBorderColor, false);
        leftBorderColor.aqm(source.leftBorderColor, false);
        rightBorderColor.aqm(source.rightBorderColor, false);
        diagonalBorderColor.aqm(source.diagonalBorderColor, false);
    }

    private void CopyFillFrom(ExtendedFormat source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }

        formatRecord.aeiz(source.formatRecord);

        // During loading InitializeFromRecord may skip color setup and leave colorValue null; then
        // only the record part is copied.
        if (colorValue == null && workbook.Loading)
        {
            return;
        }

        colorValue.aqm(source.colorValue, false);

        patternColor.aqm(source.patternColor, false);
    }

    #endregion
    #region General Members
    /// <summary>
    /// Begins an update of the object.
    /// </summary>
    public void BeginUpdate()
    {
    }

    /// <summary>
    /// Ends an update of the object.
    /// </summary>
    public void EndUpdate()
    {
    }
    #endregion

    #region Constructors

    /// <summary>
    /// Creates a fresh record from the record factory and initializes from it, colors included; the
    /// workbook must be found first because InitializeFromRecord reads its font list.
    /// </summary>
    internal ExtendedFormat(ParentContainer parent, object application)
        : base(parent, application)
    {
        InitializeWorkbook();

        this.formatRecord = (ExtendedFormatRecord)RecordFactory.nfx(TBIFFRecord.ExtendedFormat);
        this.SetFormatData(formatRecord);
    }

    private ExtendedFormat(ParentContainer parent, object application, ExtendedFormatSource source)
        : this(parent, application)
    {
        Initialize(source);
    }

    /// <summary>
    /// Both list constructors run the default constructor first, so a factory record is created and
    /// then replaced by the parsed one.
    /// </summary>
    internal ExtendedFormat(ParentContainer parent, object application, BiffRecordRaw[] records, int position)
        : this(parent, application)
    {
        Parse(records, position);
    }

    internal ExtendedFormat(ParentContainer parent, object application, List<BiffRecordRaw> records, int position)
        : this(parent, application)
    {
        Parse(records, position);
    }

    internal ExtendedFormat(ParentContainer parent, object application, ExtendedFormatRecord record)
        : this(parent, application, record, true)
    {
    }

    /// <summary>
    /// Skips the default constructor and uses the given record directly; initializeColors false
    /// lets color setup be deferred while loading.
    /// </summary>
    internal ExtendedFormat(ParentContainer parent, object application, ExtendedFormatRecord record, bool initializeColors)
        : base(parent, application)
    {
        InitializeWorkbook();

        this.InitializeFromRecord(record, initializeColors);
    }

    private void InitializeWorkbook()
    {
        // Walks the parent chain for an XlsWorkbook; anything else fails the as cast and throws.
        workbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        if (workbook == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
    }

    internal void Initialize(ExtendedFormatSource source)
    {
    }

    internal void Parse(IList<BiffRecordRaw> records, int position)
    {
        if (records == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        // Position must lie within the list: with 4 records, 0 through 3 are accepted. The entry
        // is cast, so a record of another type throws InvalidCastException.
        if (position < 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        if (position > (records.Count - 1))
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));

        this.SetFormatData((ExtendedFormatRecord)(records[position]));
    }

    internal void SetFormatData(ExtendedFormatRecord record)
    {
        this.InitializeFromRecord(record, true);
    }

    [CLSCompliant(false)]
    protected void InitializeFromRecord(ExtendedFormatRecord record, bool initializeColors)
    {
        formatRecord = record;

        // A font index above the font count throws, and one equal to the count passes. Example:
        // with 5 fonts, 5 is accepted and 6 throws.
        if (formatRecord.aeix() > workbook.InnerFonts.Count)
        {
            throw new ApplicationException(RecordTableEnumerator.b("", 13));
        }

        // The index is the current count of the workbook's format collection, cast to ushort.
        this.SetExtendedFormatIndex((ushort)workbook.InnerExtFormats.Count);

        // Color objects are left null only when all five conditions hold: initializeColors false,
        // workbook loading, 97-2003 version, fill not local, and a cell format. ValidateColors
        // continues past its early return for exactly the version, fill and cell conditions, and
        // builds them then.
        if (!initializeColors && workbook.Loading &&
            workbook.Version == ExcelVersion.Version97to2003 &&
            !__nbbb965ab0c80d6538cf2184b() && IsCellXf())
        {
            return;
        }

        InitializeColors();
    }

    internal void ValidateColors()
    {
        ExtendedFormat format = GetParentFormat();

        if (workbook.Version != ExcelVersion.Version97to2003 ||
            __nbbb965ab0c80d6538cf2184b() || !IsCellXf())
        {
            return;
        }

        // Compares the parent's known fill and pattern colors with this record's indexes; on a
        // mismatch the fill is marked local and the record's own indexes are written back through
        // the setters the color handlers use.
        if ((ushort)format.GetFillKnownColor() != formatRecord.aekj() ||
            (ushort)format.GetPatternKnownColor() != formatRecord.aekk())
        {
            ushort patternColorIndex = formatRecord.aekk();
            ushort fillColorIndex = formatRecord.aekj();
            __n3fdba35f04dc8c462986c992(true);
            formatRecord.aekd(patternColorIndex);
            formatRecord.aejc(fillColorIndex);
        }

        InitializeColors();
    }

    protected void InitializeColors()
    {
        // Each OColor starts from its index in the record, and its AfterChange writes back, so
        // edits through the color objects reach the record; calling this again replaces all seven
        // objects.
        colorValue = new OColor((ExcelColors)formatRecord.aekj());
        colorValue.AfterChange += UpdateColorIndex;

        patternColor = new OColor((ExcelColors)formatRecord.aekk());
        patternColor.AfterChange += UpdatePatternColorIndex;

        topBorderColor = new OColor((ExcelColors)formatRecord.aejx());
        topBorderColor.AfterChange += UpdateTopBorderColorIndex;

        bottomBorderColor = new OColor((ExcelColors)formatRecord.aejy());
        bottomBorderColor.AfterChange += UpdateBottomBorderColorIndex;

        leftBorderColor = new OColor((ExcelColors)formatRecord.aejz());
        leftBorderColor.AfterChange += UpdateLeftBorderColorIndex;

        rightBorderColor = new OColor((ExcelColors)formatRecord.aeka());
        rightBorderColor.AfterChange += UpdateRightBorderColorIndex;

        diagonalBorderColor = new OColor((ExcelColors)formatRecord.aejn());
        diagonalBorderColor.AfterChange += UpdateDiagonalBorderColorIndex;
    }

    private void UpdateColorIndex()
    {
        this.formatRecord.aejc((ushort)colorValue.aqn((IWorkbook)workbook));
    }

    private void UpdatePatternColorIndex()
    {
        this.formatRecord.aekd((ushort)patternColor.aqn((IWorkbook)workbook));
    }

    private void UpdateTopBorderColorIndex()
    {
        this.formatRecord.aejx((ushort)topBorderColor.aqn((IWorkbook)workbook));
    }

    private void UpdateBottomBorderColorIndex()
    {
        this.formatRecord.aejt((ushort)bottomBorderColor.aqn((IWorkbook)workbook));
    }

    private void UpdateLeftBorderColorIndex()
    {
        this.formatRecord.aejd((ushort)leftBorderColor.aqn((IWorkbook)workbook));
    }

    private void UpdateRightBorderColorIndex()
    {
        this.formatRecord.aejo((ushort)rightBorderColor.aqn((IWorkbook)workbook));
    }

    private void UpdateDiagonalBorderColorIndex()
    {
        this.formatRecord.aeiz((ushort)diagonalBorderColor.aqn((IWorkbook)workbook));
    }

    public void Serialize(RecordArrayList records)
    {
        // Works on a clone so the live record is not changed; the fill and pattern known colors
        // are written into the copy, which may then be filled from format 0 before it is added.
        ExtendedFormatRecord copy = (ExtendedFormatRecord)formatRecord.Clone();
        copy.aejc((ushort)__n3d914f9348c9cc0ff8a79716());
        copy.aekd((ushort)__nff5a1ae012afa5d4c889c50a());

        this.FillFormatRecord(copy);

        records.bbsi((IRecordStorage)copy);
    }

    protected void FillFormatRecord(ExtendedFormatRecord record)
    {
        // Format 0 in the workbook supplies the default values.
        ExtendedFormat mainFormat = (ExtendedFormat)this.workbook.GetExtFormat(0);
        ExtendedFormatRecord mainXF = mainFormat.formatRecord;

        // Records with index 0 are always filled; other records are filled only when they are not
        // cell formats and their position is above 20. Example: record index 3, non-cell, position
        // 25 is filled, but at position 15 it is left as is.
        if (GetFormatRecordIndex() != 0)
        {
            if (IsCellXf() || extendedFormatIndex <= 20)
                return;
        }

        // Each group whose stored flag is false gets format 0's values for that group.
        if (!record.aeju())
        {
            record.aejd(mainXF);
        }

        if (!record.aejv())
        {
            record.aejh(mainXF);
        }

        if (!record.aejw())
        {
            record.aejx(mainXF);
        }

        if (!record.aejt())
        {
            record.aeiy(mainXF.aeix());
        }

        if (!record.aejs())
        {
            record.aeja(mainXF.aeiz());
        }

        if (!record.aejg())
        {
            record.aeiz(mainXF);
        }
    }
    #endregion

    #region IComparable Members

    public int CompareTo(object obj)
    {
        if (!(obj is ExtendedFormat))
        {
            // Null also fails the type test and throws ArgumentException.
            throw new ArgumentException(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
        }

        ExtendedFormat format = (ExtendedFormat)obj;

        return this.CompareRecordData(format);
    }

    public int CompareRecordData(ExtendedFormat format)
    {
        // Both records are filled in place from format 0 before comparing, so comparing can change
        // them.
        this.FillFormatRecord(this.formatRecord);
        format.FillFormatRecord(format.formatRecord);

        byte[] a = this.formatRecord.Data;
        byte[] b = format.formatRecord.Data;

        int i = 0;
        int minSz = Math.Min(a.Length, b.Length);
        int res;

        // Bytes are compared up to the shorter length, then the longer array sorts later. Example:
        // {1,2,3} against {1,2} gives 1; {1,4} against {1,5,0} gives a negative result at the
        // second byte.
        while (i < minSz)
        {
            if ((res = a[i].CompareTo(b[i])) != 0)
                return res;

            i++;
        }

        return (a.Length - b.Length);
    }

    public int CompareFormatState(ExtendedFormat format)
    {
        // Returns only 0 or 1, so it tells equal from different but gives no order; Equals2 relies
        // on it.
        int result;
        if (this.gradientFill != null)
        {
            result = this.gradientFill.CompareTo(format.GetGradient());
        }
        else
        {
            // With no gradient here, a gradient on the other side counts as different.
            result = format.GetGradient() == null ? 0 : 1;
        }

        if (result != 0)
        {
            return 1;
        }

        // The colors are compared with != on the OColor objects, and the records through aeje,
        // where any nonzero result counts as different.
        if ((this.colorValue != format.colorValue) || (this.patternColor != format.patternColor) || (this.formatRecord.aeje(format.formatRecord) != 0))
        {
            return 1;
        }
        return 0;
    }

    #endregion

    #region Object overrides

    public override int GetHashCode()
    {
        // XOR of the record hash with the gradient hash when a gradient is present.
        if (this.gradientFill != null)
            return this.formatRecord.GetHashCode() ^ this.gradientFill.GetHashCode();

        return this.formatRecord.GetHashCode();
    }

    public bool Equals2(object obj)
    {
        // Null or another type gives false rather than an exception.
        ExtendedFormat format = obj as ExtendedFormat;
        if (format == null)
            return false;
        return this.CompareFormatState(format) == 0;
    }

    #endregion

    #region Static Members

    public static void CopyAllFormatState(ExtendedFormat source, ExtendedFormat dest, bool clearSource)
    {
        // Copies the six groups in a fixed order; with clearSource, each group's local flag on
        // source is turned off after its copy.
        CopyAlignment(source, dest, clearSource);
        CopyBorder(source, dest, clearSource);
        CopyFont(source, dest, clearSource);
        CopyNumberFormat(source, dest, clearSource);
        CopyFill(source, dest, clearSource);
        CopyProtection(source, dest, clearSource);
    }

    private static void CopyAlignment(ExtendedFormat source, ExtendedFormat dest, bool clearSource)
    {
        dest.__n5feceb66ffc86f38d952786c(source.__n35135aaa6cc23891b40cb3f3());
        dest.__n5feceb66ffc86f38d952786c(source.__n4fc82b26aecb47d2868c4efb());
        dest.__nef2d127de37b942baad06145(source.__n031b4af5197ec30a926f48cf());
        dest.kpw(source.__n5f9c4ab08cac7457e9111a30());
        dest.__nef2d127de37b942baad06145(source.__n670671cd97404156226e5079());
        dest.__n5feceb66ffc86f38d952786c(source.__n59e19706d51d39f66711c265());

        if (clearSource)
        {
            source.__n2c624232cdd221771294dfbb(false);
        }
    }

    private static void CopyBorder(ExtendedFormat source, ExtendedFormat dest, bool clearSource)
    {
        // Copies each side's style and both diagonal visibility values from record to record, then
        // the five border colors with aqm(..., true).
        dest.GetFormatRecord().aeje(source.GetFormatRecord().aejq());
        dest.GetFormatRecord().aejt(source.GetFormatRecord().aeja());

        dest.GetFormatRecord().aeiz(source.GetFormatRecord().aekg());
        dest.GetFormatRecord().aejh(source.GetFormatRecord().aekh());

        dest.GetFormatRecord().aeiy(source.GetFormatRecord().aeke());
        dest.GetFormatRecord().aekd(source.GetFormatRecord().aekc());
        dest.GetFormatRecord().aeju(source.GetFormatRecord().aekb());

        dest.__nda4ea2a5506f2693eae190d9().aqm(source.__nda4ea2a5506f2693eae190d9(), true);
        dest.__nc6f3ac57944a531490cd3990().aqm(source.__nc6f3ac57944a531490cd3990(), true);
        dest.__nc75cb66ae28d8ebc6eded002().aqm(source.__nc75cb66ae28d8ebc6eded002(), true);
        dest.__n434c9b5ae514646bbd91b500().aqm(source.__n434c9b5ae514646bbd91b500(), true);
        dest.__neb1e33e8a81b697b75855af6().aqm(source.__neb1e33e8a81b697b75855af6(), true);

        if (clearSource)
        {
            source.__n4a44dc15364204a80fe80e90(false);
        }
    }

    private static void CopyFont(ExtendedFormat source, ExtendedFormat dest, bool clearSource)
    {
        // Goes through SetFontIndex, so dest's font flag is set only when the effective index
        // differs.
        dest.SetFontIndex(source.GetFontIndex());

        if (clearSource)
        {
            source.__n19581e27de7ced00ff1ce50b(false);
        }
    }

    private static void CopyNumberFormat(ExtendedFormat source, ExtendedFormat dest, bool clearSource)
    {
        dest.kpw(source.__n6f4b6612125fb3a0daecd279());

        if (clearSource)
        {
            source.kpu(false);
        }
    }

    private static void CopyFill(ExtendedFormat source, ExtendedFormat dest, bool clearSource)
    {
        // Reads the source's effective colors, which may be its parent's, and then its pattern
        // value.
        dest.GetEffectiveColor().aqm(source.GetEffectiveColor(), true);
        dest.GetEffectivePatternColor().aqm(source.GetEffectivePatternColor(), true);

        dest.__n5feceb66ffc86f38d952786c(source.__n76a50887d8f1c2e930175542());

        if (clearSource)
        {
            source.__n3fdba35f04dc8c462986c992(false);
        }
    }

    private static void CopyProtection(ExtendedFormat source, ExtendedFormat dest, bool clearSource)
    {
        dest.__ne7f6c011776e8db7cd330b54(source.__nb4944c6ff08dc6f43da2e9c8());
        dest.kpw(source.__n349c41201b62db851192665c());

        if (clearSource)
        {
            source.__n4fc82b26aecb47d2868c4efb(false);
        }
    }
    #endregion

    protected void CopyBorderColors(ExtendedFormat source)
    {
        // Copies the fill and pattern colors as well as the five border colors, all with aqm(...,
        // false).
        colorValue.aqm(source.colorValue, false);
        patternColor.aqm(source.patternColor, false);
        topBorderColor.aqm(source.topBorderColor, false);
        bottomBorderColor.aqm(source.bottomBorderColor, false);
        leftBorderColor.aqm(source.leftBorderColor, false);
        rightBorderColor.aqm(source.rightBorderColor, false);
        diagonalBorderColor.aqm(source.diagonalBorderColor, false);
    }

    #region ICloneable Members
    public object CloneAsObject()
    {
        return Clone((object)this);
    }

    public ExtendedFormat Clone(object parent)
    {
        // MemberwiseClone copies field references, so the record is cloned separately, and
        // InitializeColors below gives the copy its own OColor objects. Without that, both formats
        // would share colors whose handlers write into this format's record.
        ExtendedFormat format = this.MemberwiseClone() as ExtendedFormat;

        format.formatRecord = (formatRecord.Clone()) as ExtendedFormatRecord;
        // The copy does not keep this format's collection position; it gets 65535, the largest
        // ushort value.
        format.SetExtendedFormatIndex(65535);

        // A new parent can mean a different workbook, which InitializeWorkbook looks up and which
        // must exist.
        if (parent != format.Parent)
        {
            format.SetParent(parent);
            format.InitializeWorkbook();
        }

        if (format.gradientFill != null)
        {
            format.gradientFill = this.gradientFill.Clone(format);
        }

        // If this record's index equals MaxXFCount, the copy gets its own workbook's MaxXFCount
        // through SetFormatFlags.
        if (GetFormatRecordIndex() == workbook.MaxXFCount)
        {
            format.SetFormatFlags(format.workbook.MaxXFCount);
        }

        format.InitializeColors();
        // Values are copied from this format's colors into the copy's fresh objects without
        // sharing them.
        format.colorValue.aqm(this.colorValue, false);
        format.patternColor.aqm(this.patternColor, false);
        format.topBorderColor.aqm(this.topBorderColor, false);
        format.bottomBorderColor.aqm(this.bottomBorderColor, false);
        format.leftBorderColor.aqm(this.leftBorderColor, false);
        format.rightBorderColor.aqm(this.rightBorderColor, false);
        format.diagonalBorderColor.aqm(this.diagonalBorderColor, false);

        return format;
    }

    #region ICloneParent Members

    object ICloneParent.Clone(object parent)
    {
        return this.Clone(parent);
    }

    #endregion
    #endregion

    #region IDisposable Members
    public void Release()
    {
        // Drops the record and color references, then suppresses finalization; most members
        // dereference formatRecord, so the format is unusable afterwards.
        formatRecord = null;
        colorValue = null;
        patternColor = null;
        topBorderColor = null;
        bottomBorderColor = null;
        leftBorderColor = null;
        rightBorderColor = null;
        diagonalBorderColor = null;

        ((IDisposable)this).Dispose();
    }

    void IDisposable.Dispose()
    {
        global::System.GC.SuppressFinalize(this);
    }

    #endregion
}
