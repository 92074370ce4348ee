/*
 * Wraps one BIFF extended-format record of an XlsWorkbook and exposes it through IExtendedFormat
 * and IInternalAddtionalFormat. Each property group is read either from its own record or from the
 * parent format that the record's ParentIndex points to. Six Include flags (alignment, border,
 * font, number format, patterns, protection) choose the source, and turning one on while not
 * loading first copies the parent's values so nothing visibly changes. Colours live in OColor
 * owners built from the record's colour indexes, and their AfterChange handlers write the resolved
 * index back into the record. Setters mark the workbook unsaved, GetRecords emits a filled-in copy
 * of the record for saving, and comparison, hashing and equality work on the record, gradient fill
 * and colour owners.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Threading;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class ExtendedFormat : XlsObject, IInternalAddtionalFormat, IComparable, ICloneParent, IExtendIndex, IDisposable
{
    #region Variables

    /// <summary>
    /// The live record; nearly every getter and setter reads or writes it, and ReleaseResources
    /// sets it to null.
    /// </summary>
    private ExtendedFormatRecord formatRecord;
    /// <summary>
    /// Owning workbook found by ParseParent; it supplies fonts, number formats, the format
    /// collection, the MaxXFCount marker and the Loading and Version state.
    /// </summary>
    private XlsWorkbook workbook;
    /// <summary>
    /// Position of this format in the workbook's format collection, separate from the record's
    /// ParentIndex; SetRecordData sets it to the collection count at that moment and Clone sets it
    /// to ushort.MaxValue.
    /// </summary>
    private int xfIndex;
    /// <summary>
    /// Optional gradient; when set it takes part in CompareStyle and GetHashCode and is cloned with
    /// the format.
    /// </summary>
    private XlsShapeFill gradientFill;

    /// <summary>
    /// Foreground fill colour owner created by InitializeColorOwners; while a 97-2003 file loads it
    /// can stay unset until SyncColorOwners runs.
    /// </summary>
    private OColor foregroundColor;
    private OColor patternColor;
    /// <summary>
    /// Border colour owners, one per side plus the diagonal; each writes its index back to the
    /// matching record field through its AfterChange handler.
    /// </summary>
    private OColor topBorderColor;
    private OColor bottomBorderColor;
    private OColor leftBorderColor;
    private OColor rightBorderColor;
    private OColor diagonalBorderColor;

    /// <summary>
    /// Set through SetIsCellStyle; when true and the record has no parent flag, HasOwnXf reports
    /// false.
    /// </summary>
    private bool isCellStyle;

    #endregion

    #region Constructors

    /// <summary>
    /// Builds a format around a new blank record from RecordFactory2; ParseParent must run first
    /// because SetRecordData reads the workbook's fonts and format count.
    /// </summary>
    internal ExtendedFormat(AppContext context, object parent)
        : base(context, parent)
    {
        ParseParent();

        formatRecord = (ExtendedFormatRecord)RecordFactory2.GetRecord(TBIFFRecord.ExtendedFormat);
        SetRecordData(formatRecord);
    }

    private ExtendedFormat(AppContext context, object parent, FormatSource source)
        : this(context, parent)
    {
        SetFormatSource(source);
    }

    /// <summary>
    /// Starts from the blank record of the base constructor, then replaces it with the record at
    /// pos, so the blank record is discarded.
    /// </summary>
    internal ExtendedFormat(AppContext context, object parent, BiffRecordRaw[] records, int pos)
        : this(context, parent)
    {
        SetRecordsData(records, pos);
    }

    /// <summary>
    /// List form of the previous constructor; both go through SetRecordsData and its range check.
    /// </summary>
    internal ExtendedFormat(AppContext context, object parent, List<BiffRecordRaw> records, int pos)
        : this(context, parent)
    {
        SetRecordsData(records, pos);
    }

    /// <summary>
    /// Defaults forceColors to true, so the colour owners are built immediately.
    /// </summary>
    internal ExtendedFormat(AppContext context, object parent, ExtendedFormatRecord xfRecord)
        : this(context, parent, xfRecord, true)
    {
    }

    /// <summary>
    /// Skips the blank-record step and adopts xfRecord directly; with forceColors false the colour
    /// owners may be left for SyncColorOwners (see SetRecordData).
    /// </summary>
    internal ExtendedFormat(AppContext context, object parent, ExtendedFormatRecord xfRecord, bool forceColors)
        : base(context, parent)
    {
        ParseParent();

        SetRecordData(xfRecord, forceColors);
    }

    /// <summary>
    /// Searches the parent chain for an XlsWorkbook and throws ArgumentNullException when none is
    /// found, so a format is tied to a workbook before any record is set.
    /// </summary>
    private void ParseParent()
    {
        const string invExtFormat = "Invalid structure of file. Excel stores all referencies " +
                                            "to extended formats in workbook";

        workbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        if (workbook == null)
            throw new ArgumentNullException(invExtFormat);
    }

    #endregion

    #region SetRecordData

    internal void SetFormatSource(FormatSource source)
    {
    }

    /// <summary>
    /// pos must lie in 0..Count-1, and the element there must be an ExtendedFormatRecord or the
    /// cast throws InvalidCastException.
    /// </summary>
    internal void SetRecordsData(IList<BiffRecordRaw> records, int pos)
    {
        if (records == null)
            throw new ArgumentNullException("records");

        if (pos < 0 || pos > (records.Count - 1))
            throw new ArgumentOutOfRangeException("pos", "Array doesn't contain pos element");

        SetRecordData((ExtendedFormatRecord)records[pos]);
    }

    internal void SetRecordData(ExtendedFormatRecord xfRecord)
    {
        SetRecordData(xfRecord, true);
    }

    /// <summary>
    /// Adopts xfRecord, stores the current size of the workbook's format collection as this
    /// format's position (the index it takes if appended next), and then builds the colour owners.
    /// </summary>
    [CLSCompliant(false)]
    protected void SetRecordData(ExtendedFormatRecord xfRecord, bool forceColors)
    {
        formatRecord = xfRecord;

        // A font index above the number of workbook fonts is rejected; an index equal to the count
        // still passes this check.
        if (formatRecord.FontIndex > workbook.InnerFonts.Count)
            throw new ApplicationException("");

        SetExtendedFormatIndex((ushort)workbook.InnerExtFormats.Count);

        // While loading a 97-2003 file with forceColors false, a format that has a parent and does
        // not include patterns gets no colour owners here; SyncColorOwners creates them later,
        // once parent colours can be compared.
        if (!forceColors && workbook.Loading && workbook.Version == ExcelVersion.Version97to2003
            && !((IExtendedFormat)this).IncludePatterns && HasOwnXf())
            return;

        InitializeColorOwners();
    }

    #endregion

    #region Internal accessors

    internal void SetIsCellStyle(bool value)
    {
        isCellStyle = value;
    }

    /// <summary>
    /// Returns the parent's font index unless this format includes its own font; with no parent,
    /// GetParentRecord returns this record, so both paths read the same field.
    /// </summary>
    public int GetFontIndex()
    {
        if (!((IExtendedFormat)this).IncludeFont)
            return GetParentRecord().FontIndex;
        return formatRecord.FontIndex;
    }

    /// <summary>
    /// Compares with the effective index first so an equal inherited value does not force
    /// IncludeFont on. Turning IncludeFont on copies the parent index, and the new one is then
    /// written over it.
    /// </summary>
    public void SetFontIndex(int value)
    {
        if (GetFontIndex() == value)
            return;

        ((IExtendedFormat)this).IncludeFont = true;
        formatRecord.FontIndex = (ushort)value;
        MarkUnsaved();
    }

    /// <summary>
    /// The foreground and pattern accessors below forward to the explicit IExtendedFormat
    /// properties, which pick the owner through the pattern Include flag.
    /// </summary>
    public ExcelColors GetForegroundKnownColor()
    {
        return ((IExtendedFormat)this).KnownColor;
    }

    public void SetForegroundKnownColor(ExcelColors value)
    {
        ((IExtendedFormat)this).KnownColor = value;
    }

    public Color GetForegroundColor()
    {
        return ((IExtendedFormat)this).Color;
    }

    public void SetForegroundColor(Color value)
    {
        ((IExtendedFormat)this).Color = value;
    }

    public ExcelColors GetPatternKnownColor()
    {
        return ((IExtendedFormat)this).PatternKnownColor;
    }

    public void SetPatternKnownColor(ExcelColors value)
    {
        ((IExtendedFormat)this).PatternKnownColor = value;
    }

    public Color GetPatternColor()
    {
        return ((IExtendedFormat)this).PatternColor;
    }

    public void SetPatternColor(Color value)
    {
        ((IExtendedFormat)this).PatternColor = value;
    }

    /// <summary>
    /// Takes the pattern owner from this format when it includes patterns, otherwise from the
    /// parent; with no parent GetParentFormat returns this, so the format's own owner is used.
    /// </summary>
    public OColor GetPatternOColor()
    {
        ExtendedFormat format = ((IExtendedFormat)this).IncludePatterns ? this : GetParentFormat();
        return format.GetPatternOwner();
    }

    public OColor GetForegroundOColor()
    {
        ExtendedFormat format = ((IExtendedFormat)this).IncludePatterns ? this : GetParentFormat();
        return format.GetForegroundOwner();
    }

    /// <summary>
    /// Returns the record's format type; SetFormatType writes it and marks the workbook unsaved.
    /// </summary>
    internal ExtendedFormatRecord.TXFType CompareBorderFormats()
    {
        return formatRecord.FormatType;
    }

    internal void SetFormatType(ExtendedFormatRecord.TXFType value)
    {
        formatRecord.FormatType = value;
        MarkUnsaved();
    }

    internal IGradient GetGradientFill()
    {
        return gradientFill;
    }

    /// <summary>
    /// The cast throws unless value is an XlsShapeFill or null.
    /// </summary>
    internal void SetGradientFill(IGradient value)
    {
        gradientFill = (XlsShapeFill)value;
    }

    /// <summary>
    /// This is the format's position in the collection, not the ParentIndex that GetXfIndex
    /// returns.
    /// </summary>
    internal int GetExtendedFormatIndex()
    {
        return xfIndex;
    }

    internal void SetExtendedFormatIndex(int value)
    {
        xfIndex = value;
    }

    internal ExtendedFormatRecord GetFormatRecord()
    {
        return formatRecord;
    }

    internal void SetFormatRecord(ExtendedFormatRecord value)
    {
        if (value == null)
            throw new ArgumentNullException();
        formatRecord = value;
    }

    /// <summary>
    /// ParentIndex of the record: the position of the format this one inherits from, or
    /// workbook.MaxXFCount when it has none.
    /// </summary>
    internal int GetXfIndex()
    {
        return formatRecord.ParentIndex;
    }

    /// <summary>
    /// Writes only the record field; the ushort cast keeps the low 16 bits, and the workbook is not
    /// marked unsaved.
    /// </summary>
    internal void SetXfIndex(int value)
    {
        formatRecord.ParentIndex = (ushort)value;
    }

    /// <summary>
    /// Shortcut to the workbook's format collection for code that only holds this format.
    /// </summary>
    protected internal ExtFormatCollection InnerExtFormats
    {
        get { return workbook.InnerExtFormats; }
    }

    /// <summary>
    /// True when the record points at a parent format. A cell-style format whose record lacks the
    /// parent flag counts as parentless, as does any record whose ParentIndex equals MaxXFCount.
    /// The Include getters and setters invert the stored flag whenever this returns false.
    /// </summary>
    public bool HasOwnXf()
    {
        if (isCellStyle && !formatRecord.HasParent)
            return false;
        return GetXfIndex() != workbook.MaxXFCount;
    }

    /// <summary>
    /// Checks the foreground known colour, not the pattern colour, against None.
    /// </summary>
    public bool IsPatternColorNone()
    {
        return ((IExtendedFormat)this).KnownColor == ExcelColors.None;
    }

    public bool IsPatternColorBlackCustom()
    {
        return ((IExtendedFormat)this).PatternKnownColor == ExcelColors.BlackCustom;
    }

    /// <summary>
    /// With no parent the format's own record is returned, so inherited reads fall back to local
    /// values instead of failing.
    /// </summary>
    private ExtendedFormatRecord GetParentRecord()
    {
        if (!HasOwnXf())
            return formatRecord;
        return ((ExtendedFormat)workbook.GetExtFormat(GetXfIndex())).GetFormatRecord();
    }

    private ExtendedFormat GetParentFormat()
    {
        if (!HasOwnXf())
            return this;
        return (ExtendedFormat)workbook.GetExtFormat(GetXfIndex());
    }

    /// <summary>
    /// Looks up the effective, possibly inherited, number format index in the workbook's format
    /// list.
    /// </summary>
    public FormatEntry GetNumberFormatEntry()
    {
        int index = ((IExtendedFormat)this).NumberFormatIndex;
        return workbook.InnerFormats.GetByIndex(index);
    }

    /// <summary>
    /// Raw owners of this format regardless of the Include flags; the IInternalAddtionalFormat and
    /// Get*OColor accessors choose between these and the parent's.
    /// </summary>
    internal OColor GetForegroundOwner()
    {
        return foregroundColor;
    }

    internal OColor GetPatternOwner()
    {
        return patternColor;
    }

    internal OColor GetTopBorderOwner()
    {
        return topBorderColor;
    }

    internal OColor GetBottomBorderOwner()
    {
        return bottomBorderColor;
    }

    internal OColor GetLeftBorderOwner()
    {
        return leftBorderColor;
    }

    internal OColor GetRightBorderOwner()
    {
        return rightBorderColor;
    }

    internal OColor GetDiagonalBorderOwner()
    {
        return diagonalBorderColor;
    }

    /// <summary>
    /// Change paths end here; it only clears the workbook's Saved flag.
    /// </summary>
    internal void MarkUnsaved()
    {
        workbook.Saved = false;
    }

    #endregion

    #region IExtendIndex Members

    int IExtendIndex.ExtendedFormatIndex
    {
        get { return GetExtendedFormatIndex(); }
    }

    #endregion

    #region IExtendedFormat Members

    /// <summary>
    /// Reads the parent's index unless IncludeNumberFormat is on. The setter rejects indexes
    /// missing from the workbook formats, turns the flag on only when the effective value changes,
    /// and marks the workbook unsaved even when it does not.
    /// </summary>
    int IExtendedFormat.NumberFormatIndex
    {
        get
        {
            if (!((IExtendedFormat)this).IncludeNumberFormat)
                return GetParentRecord().NumberFormatIndex;
            return formatRecord.NumberFormatIndex;
        }
        set
        {
            if (!workbook.InnerFormats.Contains(value))
                throw new ArgumentOutOfRangeException("index");

            if (((IExtendedFormat)this).NumberFormatIndex != value)
            {
                ((IExtendedFormat)this).IncludeNumberFormat = true;
                formatRecord.NumberFormatIndex = (ushort)value;
            }
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Setting a pattern equal to the effective one is a no-op. Choosing None resets the foreground
    /// to None and the pattern colour to BlackCustom; the fill pattern field is written last, after
    /// those colour setters have changed it, so the requested value is what stays.
    /// </summary>
    ExcelPatternType IExtendedFormat.FillPattern
    {
        get
        {
            if (!((IExtendedFormat)this).IncludePatterns)
                return (ExcelPatternType)GetParentRecord().FillPattern;

            return (ExcelPatternType)formatRecord.FillPattern;
        }
        set
        {
            if (((IExtendedFormat)this).FillPattern == value)
                return;

            ((IExtendedFormat)this).IncludePatterns = true;

            if (value == ExcelPatternType.None)
            {
                ((IExtendedFormat)this).KnownColor = ExcelColors.None;
                ((IExtendedFormat)this).PatternKnownColor = ExcelColors.BlackCustom;
            }

            formatRecord.FillPattern = (ushort)value;
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Horizontal and vertical alignment follow the alignment Include flag; indent, wrap, shrink,
    /// rotation and the other flags below read this record directly.
    /// </summary>
    HorizontalAlignType IExtendedFormat.HorizontalAlignment
    {
        get
        {
            ExtendedFormatRecord record = ((IExtendedFormat)this).IncludeAlignment ? formatRecord : GetParentRecord();
            return record.HorizontalAlignment;
        }
        set
        {
            if (((IExtendedFormat)this).HorizontalAlignment == value)
                return;

            ((IExtendedFormat)this).IncludeAlignment = true;
            formatRecord.HorizontalAlignment = value;
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Indent and rotation exclude each other: a non-zero indent clears rotation, and a non-zero
    /// rotation clears indent. Values above workbook.MaxIndent throw, and the byte cast keeps only
    /// the low 8 bits.
    /// </summary>
    int IExtendedFormat.IndentLevel
    {
        get { return formatRecord.IndentLevel; }
        set
        {
            if (((IExtendedFormat)this).IndentLevel == value)
                return;

            if (value > workbook.MaxIndent)
                throw new ArgumentOutOfRangeException("");

            ((IExtendedFormat)this).IncludeAlignment = true;
            formatRecord.IndentLevel = (byte)value;
            if (value != 0)
                formatRecord.Rotation = (ushort)0;
            MarkUnsaved();
        }
    }

    /// <summary>
    /// FormulaHidden and JustifyLast write the record without an equality check and without
    /// touching any Include flag.
    /// </summary>
    bool IExtendedFormat.FormulaHidden
    {
        get { return formatRecord.FormulaHidden; }
        set
        {
            formatRecord.FormulaHidden = value;
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Locked turns IncludeProtection on before writing, so protection stops inheriting from the
    /// parent.
    /// </summary>
    bool IExtendedFormat.Locked
    {
        get { return formatRecord.Locked; }
        set
        {
            if (((IExtendedFormat)this).Locked == value)
                return;

            ((IExtendedFormat)this).IncludeProtection = true;
            formatRecord.Locked = value;
            MarkUnsaved();
        }
    }

    bool IExtendedFormat.JustifyLast
    {
        get { return formatRecord.JustifyLast; }
        set
        {
            formatRecord.JustifyLast = value;
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Returns an empty string when the effective index has no entry in the workbook's format list.
    /// </summary>
    string IExtendedFormat.NumberFormat
    {
        get
        {
            FormatEntry entry = workbook.InnerFormats.GetByIndex(((IExtendedFormat)this).NumberFormatIndex);
            if (entry == null)
                return "";
            return entry.FormatString;
        }
        set
        {
            // When the current culture's parent has an empty name, dots and commas in the pattern
            // are swapped before lookup, so "#,##0.00" becomes "#.##0,00".
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            if (culture.Parent.Name == "")
            {
                char[] chars = value.ToCharArray();
                for (int i = 0; i < chars.Length; i++)
                {
                    if (chars[i].Equals('.'))
                        chars[i] = ',';
                    else if (chars[i].Equals(','))
                        chars[i] = '.';
                }
                // FindOrCreateFormat then yields an index that passes through the
                // NumberFormatIndex setter, so IncludeNumberFormat turns on when the index
                // changes.
                value = new string(chars);
            }

            ((IExtendedFormat)this).NumberFormatIndex = (ushort)workbook.InnerFormats.FindOrCreateFormat(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// The local form shares the same storage and the same culture swap as NumberFormat.
    /// </summary>
    string IExtendedFormat.NumberFormatLocal
    {
        get { return ((IExtendedFormat)this).NumberFormat; }
        set { ((IExtendedFormat)this).NumberFormat = value; }
    }

    INumberFormat IExtendedFormat.NumberFormatSettings
    {
        get { return workbook.InnerFormats.GetByIndex(((IExtendedFormat)this).NumberFormatIndex); }
    }

    /// <summary>
    /// ShrinkToFit and WrapText both count as alignment, so changing either turns IncludeAlignment
    /// on.
    /// </summary>
    bool IExtendedFormat.ShrinkToFit
    {
        get { return formatRecord.ShrinkToFit; }
        set
        {
            if (value == ((IExtendedFormat)this).ShrinkToFit)
                return;

            ((IExtendedFormat)this).IncludeAlignment = true;
            formatRecord.ShrinkToFit = value;
            MarkUnsaved();
        }
    }

    bool IExtendedFormat.WrapText
    {
        get { return formatRecord.WrapText; }
        set
        {
            if (((IExtendedFormat)this).WrapText == value)
                return;

            ((IExtendedFormat)this).IncludeAlignment = true;
            formatRecord.WrapText = value;
            MarkUnsaved();
        }
    }

    VerticalAlignType IExtendedFormat.VerticalAlignment
    {
        get
        {
            ExtendedFormatRecord record = ((IExtendedFormat)this).IncludeAlignment ? formatRecord : GetParentRecord();
            return record.VerticalAlignment;
        }
        set
        {
            if (((IExtendedFormat)this).VerticalAlignment == value)
                return;

            ((IExtendedFormat)this).IncludeAlignment = true;
            formatRecord.VerticalAlignment = value;
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Stored flags mean the opposite when the format has no parent: the getter inverts them and
    /// the setter stores the negation, so a parentless record with IncludeAlignment false reads as
    /// true. With a parent, turning the flag on outside loading copies the parent's alignment
    /// first, so visible values stay the same.
    /// </summary>
    bool IExtendedFormat.IncludeAlignment
    {
        get
        {
            bool include = formatRecord.IncludeAlignment;
            if (!HasOwnXf())
                return !include;
            return include;
        }
        set
        {
            if (!HasOwnXf())
            {
                formatRecord.IncludeAlignment = !value;
                MarkUnsaved();
                return;
            }

            if (((IExtendedFormat)this).IncludeAlignment == value)
                return;

            if (value && !workbook.Loading)
                formatRecord.CopyAlignment(GetParentRecord());

            formatRecord.IncludeAlignment = value;
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Same inversion as alignment; turning borders on outside loading copies the parent's border
    /// styles and border colour values.
    /// </summary>
    bool IExtendedFormat.IncludeBorder
    {
        get
        {
            bool include = formatRecord.IncludeBorder;
            if (!HasOwnXf())
                return !include;
            return include;
        }
        set
        {
            if (!HasOwnXf())
            {
                formatRecord.IncludeBorder = !value;
                MarkUnsaved();
                return;
            }

            if (((IExtendedFormat)this).IncludeBorder == value)
                return;

            if (value && !workbook.Loading)
                CopyBordersFrom(GetParentFormat());

            formatRecord.IncludeBorder = value;
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Same inversion; turning the font on outside loading copies the parent's font index.
    /// </summary>
    bool IExtendedFormat.IncludeFont
    {
        get
        {
            bool include = formatRecord.IncludeFont;
            if (!HasOwnXf())
                return !include;
            return include;
        }
        set
        {
            if (!HasOwnXf())
            {
                formatRecord.IncludeFont = !value;
                MarkUnsaved();
                return;
            }

            if (((IExtendedFormat)this).IncludeFont == value)
                return;

            if (value && !workbook.Loading)
                formatRecord.FontIndex = GetParentRecord().FontIndex;

            formatRecord.IncludeFont = value;
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Same inversion; turning the number format on outside loading copies the parent's number
    /// format index.
    /// </summary>
    bool IExtendedFormat.IncludeNumberFormat
    {
        get
        {
            bool include = formatRecord.IncludeNumberFormat;
            if (!HasOwnXf())
                return !include;
            return include;
        }
        set
        {
            if (!HasOwnXf())
            {
                formatRecord.IncludeNumberFormat = !value;
                MarkUnsaved();
                return;
            }

            if (((IExtendedFormat)this).IncludeNumberFormat == value)
                return;

            if (value && !workbook.Loading)
                formatRecord.NumberFormatIndex = GetParentRecord().NumberFormatIndex;

            formatRecord.IncludeNumberFormat = value;
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Same inversion; turning patterns on outside loading copies the parent's fill pattern and
    /// colour owner values.
    /// </summary>
    bool IExtendedFormat.IncludePatterns
    {
        get
        {
            bool include = formatRecord.IncludePatterns;
            if (!HasOwnXf())
                return !include;
            return include;
        }
        set
        {
            if (!HasOwnXf())
            {
                formatRecord.IncludePatterns = !value;
                MarkUnsaved();
                return;
            }

            if (((IExtendedFormat)this).IncludePatterns == value)
                return;

            if (value && !workbook.Loading)
                CopyPatternsFrom(GetParentFormat());

            formatRecord.IncludePatterns = value;
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Same inversion; turning protection on outside loading copies the parent's lock and hidden
    /// state.
    /// </summary>
    bool IExtendedFormat.IncludeProtection
    {
        get
        {
            bool include = formatRecord.IncludeProtection;
            if (!HasOwnXf())
                return !include;
            return include;
        }
        set
        {
            if (!HasOwnXf())
            {
                formatRecord.IncludeProtection = !value;
                MarkUnsaved();
                return;
            }

            if (((IExtendedFormat)this).IncludeProtection == value)
                return;

            if (value && !workbook.Loading)
                formatRecord.CopyProtection(GetParentRecord());

            formatRecord.IncludeProtection = value;
            MarkUnsaved();
        }
    }

    IFont IExtendedFormat.Font
    {
        get { return workbook.InnerFonts[GetFontIndex()]; }
    }

    /// <summary>
    /// A new XlsBordersCollection bound to this format is built on each read.
    /// </summary>
    IBorders IExtendedFormat.Borders
    {
        get { return new XlsBordersCollection(ReservedHandle, (object)workbook, (IInternalAddtionalFormat)this); }
    }

    bool IExtendedFormat.IsFirstSymbolApostrophe
    {
        get { return formatRecord.IsFirstSymbolApostrophe; }
        set
        {
            formatRecord.IsFirstSymbolApostrophe = value;
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Reads the known colour of the effective pattern owner. Setting it turns IncludePatterns on,
    /// so the owner written is this format's own, then ORs 1 into the fill pattern: 0 becomes 1 and
    /// 4 becomes 5.
    /// </summary>
    ExcelColors IExtendedFormat.PatternKnownColor
    {
        get { return GetPatternOColor().GetColor((IWorkbook)workbook); }
        set
        {
            if (value == ((IExtendedFormat)this).PatternKnownColor)
                return;

            ((IExtendedFormat)this).IncludePatterns = true;
            GetPatternOColor().SetKnownColor(value);
            formatRecord.FillPattern = (ushort)(formatRecord.FillPattern | 1);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Unlike the known-colour setter, this one raises the fill pattern to 1 only when it is 0, and
    /// it runs even when the colour is unchanged.
    /// </summary>
    Color IExtendedFormat.PatternColor
    {
        get { return GetPatternOColor().GetRGBColor((IWorkbook)workbook); }
        set
        {
            ((IExtendedFormat)this).IncludePatterns = true;
            GetPatternOColor().SetColor(value, (IWorkbook)workbook);

            if (formatRecord.FillPattern == 0)
                formatRecord.FillPattern = (ushort)(formatRecord.FillPattern | 1);

            MarkUnsaved();
        }
    }

    /// <summary>
    /// An equal value returns early; otherwise a zero fill pattern is raised to 1 after the owner
    /// is set.
    /// </summary>
    ExcelColors IExtendedFormat.KnownColor
    {
        get { return GetForegroundOColor().GetColor((IWorkbook)workbook); }
        set
        {
            if (value == ((IExtendedFormat)this).KnownColor)
                return;

            ((IExtendedFormat)this).IncludePatterns = true;
            GetForegroundOColor().SetColor(value, true, workbook);

            if (formatRecord.FillPattern == 0)
                formatRecord.FillPattern = (ushort)1;

            MarkUnsaved();
        }
    }

    /// <summary>
    /// Sets the RGB foreground without an equality check, so the workbook is marked unsaved on
    /// every call.
    /// </summary>
    Color IExtendedFormat.Color
    {
        get { return GetForegroundOColor().GetRGBColor((IWorkbook)workbook); }
        set
        {
            ((IExtendedFormat)this).IncludePatterns = true;
            GetForegroundOColor().SetColor(value, (IWorkbook)workbook);

            if (formatRecord.FillPattern == 0)
                formatRecord.FillPattern = (ushort)1;

            MarkUnsaved();
        }
    }

    /// <summary>
    /// Parentless formats are never reported as modified; with a parent, any one of the six Include
    /// flags is enough.
    /// </summary>
    bool IExtendedFormat.IsModified
    {
        get
        {
            bool isModified = false;

            if (HasOwnXf())
            {
                IExtendedFormat format = this;
                isModified = format.IncludeAlignment ||
                    format.IncludeBorder ||
                    format.IncludeFont ||
                    format.IncludeNumberFormat ||
                    format.IncludePatterns ||
                    format.IncludeProtection;
            }

            return isModified;
        }
    }

    /// <summary>
    /// ReadingOrder is written straight to the record without turning IncludeAlignment on, unlike
    /// the other alignment setters.
    /// </summary>
    ReadingOrderType IExtendedFormat.ReadingOrder
    {
        get { return (ReadingOrderType)formatRecord.ReadingOrder; }
        set
        {
            formatRecord.ReadingOrder = (ushort)value;
            MarkUnsaved();
        }
    }

    int IExtendedFormat.Rotation
    {
        get { return formatRecord.Rotation; }
        set
        {
            if (value == ((IExtendedFormat)this).Rotation)
                return;

            ((IExtendedFormat)this).IncludeAlignment = true;
            formatRecord.Rotation = (ushort)value;
            if (value != 0)
                formatRecord.IndentLevel = (byte)0;
            MarkUnsaved();
        }
    }

    #endregion

    #region IInternalAddtionalFormat Members

    XlsWorkbook IInternalAddtionalFormat.Workbook
    {
        get { return workbook; }
    }

    /// <summary>
    /// Border colour owners come from this format when it includes borders, otherwise from the
    /// parent, or from this format when it has none.
    /// </summary>
    OColor IInternalAddtionalFormat.BottomBorderColor
    {
        get
        {
            ExtendedFormat format = ((IExtendedFormat)this).IncludeBorder ? this : GetParentFormat();
            return format.GetBottomBorderOwner();
        }
    }

    OColor IInternalAddtionalFormat.TopBorderColor
    {
        get
        {
            ExtendedFormat format = ((IExtendedFormat)this).IncludeBorder ? this : GetParentFormat();
            return format.GetTopBorderOwner();
        }
    }

    OColor IInternalAddtionalFormat.LeftBorderColor
    {
        get
        {
            ExtendedFormat format = ((IExtendedFormat)this).IncludeBorder ? this : GetParentFormat();
            return format.GetLeftBorderOwner();
        }
    }

    OColor IInternalAddtionalFormat.RightBorderColor
    {
        get
        {
            ExtendedFormat format = ((IExtendedFormat)this).IncludeBorder ? this : GetParentFormat();
            return format.GetRightBorderOwner();
        }
    }

    OColor IInternalAddtionalFormat.DiagonalBorderColor
    {
        get
        {
            ExtendedFormat format = ((IExtendedFormat)this).IncludeBorder ? this : GetParentFormat();
            return format.GetDiagonalBorderOwner();
        }
    }

    /// <summary>
    /// Line style setters turn IncludeBorder on, let PrepareBorders adjust the record for the
    /// workbook before the style is written, then Reset the side's colour owner, which by then is
    /// this format's own.
    /// </summary>
    LineStyleType IInternalAddtionalFormat.LeftBorderLineStyle
    {
        get
        {
            ExtendedFormatRecord record = ((IExtendedFormat)this).IncludeBorder ? formatRecord : GetParentRecord();
            return record.LeftBorderLineStyle;
        }
        set
        {
            if (((IInternalAddtionalFormat)this).LeftBorderLineStyle == value)
                return;

            ((IExtendedFormat)this).IncludeBorder = true;
            formatRecord.PrepareBorders(workbook);
            formatRecord.LeftBorderLineStyle = value;
            ((IInternalAddtionalFormat)this).LeftBorderColor.Reset();
            MarkUnsaved();
        }
    }

    LineStyleType IInternalAddtionalFormat.RightBorderLineStyle
    {
        get
        {
            ExtendedFormatRecord record = ((IExtendedFormat)this).IncludeBorder ? formatRecord : GetParentRecord();
            return record.RightBorderLineStyle;
        }
        set
        {
            if (((IInternalAddtionalFormat)this).RightBorderLineStyle == value)
                return;

            ((IExtendedFormat)this).IncludeBorder = true;
            formatRecord.PrepareBorders(workbook);
            formatRecord.RightBorderLineStyle = value;
            ((IInternalAddtionalFormat)this).RightBorderColor.Reset();
            MarkUnsaved();
        }
    }

    LineStyleType IInternalAddtionalFormat.TopBorderLineStyle
    {
        get
        {
            ExtendedFormatRecord record = ((IExtendedFormat)this).IncludeBorder ? formatRecord : GetParentRecord();
            return record.TopBorderLineStyle;
        }
        set
        {
            if (((IInternalAddtionalFormat)this).TopBorderLineStyle == value)
                return;

            ((IExtendedFormat)this).IncludeBorder = true;
            formatRecord.PrepareBorders(workbook);
            formatRecord.TopBorderLineStyle = value;
            ((IInternalAddtionalFormat)this).TopBorderColor.Reset();
            MarkUnsaved();
        }
    }

    LineStyleType IInternalAddtionalFormat.BottomBorderLineStyle
    {
        get
        {
            ExtendedFormatRecord record = ((IExtendedFormat)this).IncludeBorder ? formatRecord : GetParentRecord();
            return record.BottomBorderLineStyle;
        }
        set
        {
            if (((IInternalAddtionalFormat)this).BottomBorderLineStyle == value)
                return;

            ((IExtendedFormat)this).IncludeBorder = true;
            formatRecord.PrepareBorders(workbook);
            formatRecord.BottomBorderLineStyle = value;
            ((IInternalAddtionalFormat)this).BottomBorderColor.Reset();
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Diagonal up and down share one DiagonalLineStyle field, so setting either style changes both
    /// getters. The setter also makes the up diagonal visible, even when the style was already
    /// equal.
    /// </summary>
    LineStyleType IInternalAddtionalFormat.DiagonalUpBorderLineStyle
    {
        get
        {
            ExtendedFormatRecord record = ((IExtendedFormat)this).IncludeBorder ? formatRecord : GetParentRecord();
            return (LineStyleType)record.DiagonalLineStyle;
        }
        set
        {
            if (((IInternalAddtionalFormat)this).DiagonalUpBorderLineStyle != value)
            {
                ((IExtendedFormat)this).IncludeBorder = true;
                formatRecord.DiagonalLineStyle = (ushort)value;
                ((IInternalAddtionalFormat)this).DiagonalBorderColor.Reset();
                MarkUnsaved();
            }

            if (!formatRecord.DiagonalUpVisible)
            {
                ((IExtendedFormat)this).IncludeBorder = true;
                formatRecord.DiagonalUpVisible = true;
                MarkUnsaved();
            }
        }
    }

    /// <summary>
    /// Mirror of the up setter for the down diagonal; it leaves DiagonalUpVisible unchanged.
    /// </summary>
    LineStyleType IInternalAddtionalFormat.DiagonalDownBorderLineStyle
    {
        get
        {
            ExtendedFormatRecord record = ((IExtendedFormat)this).IncludeBorder ? formatRecord : GetParentRecord();
            return (LineStyleType)record.DiagonalLineStyle;
        }
        set
        {
            if (((IInternalAddtionalFormat)this).DiagonalDownBorderLineStyle != value)
            {
                ((IExtendedFormat)this).IncludeBorder = true;
                formatRecord.DiagonalLineStyle = (ushort)value;
                ((IInternalAddtionalFormat)this).DiagonalBorderColor.Reset();
                MarkUnsaved();
            }

            if (!formatRecord.DiagonalDownVisible)
            {
                ((IExtendedFormat)this).IncludeBorder = true;
                formatRecord.DiagonalDownVisible = true;
                MarkUnsaved();
            }
        }
    }

    /// <summary>
    /// Visibility flags follow the border Include flag like the line styles.
    /// </summary>
    bool IInternalAddtionalFormat.DiagonalUpVisible
    {
        get
        {
            ExtendedFormatRecord record = ((IExtendedFormat)this).IncludeBorder ? formatRecord : GetParentRecord();
            return record.DiagonalUpVisible;
        }
        set
        {
            if (((IInternalAddtionalFormat)this).DiagonalUpVisible == value)
                return;

            ((IExtendedFormat)this).IncludeBorder = true;
            formatRecord.DiagonalUpVisible = value;
            MarkUnsaved();
        }
    }

    bool IInternalAddtionalFormat.DiagonalDownVisible
    {
        get
        {
            ExtendedFormatRecord record = ((IExtendedFormat)this).IncludeBorder ? formatRecord : GetParentRecord();
            return record.DiagonalDownVisible;
        }
        set
        {
            if (((IInternalAddtionalFormat)this).DiagonalDownVisible == value)
                return;

            ((IExtendedFormat)this).IncludeBorder = true;
            formatRecord.DiagonalDownVisible = value;
            MarkUnsaved();
        }
    }

    #endregion

    #region Format operations

    /// <summary>
    /// Copies record data into ext's record and points ext at this workbook; ext keeps its own
    /// colour owners and gradient.
    /// </summary>
    public void CopyTo(ExtendedFormat ext)
    {
        if (ext == null)
            throw new ArgumentNullException("ext");

        ext.workbook = workbook;
        formatRecord.CopyTo(ext.formatRecord);
    }

    public ExtendedFormat CreateIndependentFormat()
    {
        return GetOrCreateFormat(true);
    }

    /// <summary>
    /// Only cell formats are wrapped: a new style-type format is created from this one with
    /// ParentIndex set to this format's position, and with register the instance returned by
    /// AddExtFormat is used instead. Any other format type comes back as this.
    /// </summary>
    internal ExtendedFormat GetOrCreateFormat(bool register)
    {
        ExtendedFormat format = this;

        if (format.GetFormatRecord().FormatType == ExtendedFormatRecord.TXFType.XF_CELL)
        {
            format = workbook.CreateExtFormat((IExtendedFormat)format);
            format.GetFormatRecord().FormatType = ExtendedFormatRecord.TXFType.XF_STYLE;
            format.SetXfIndex(GetExtendedFormatIndex());

            if (register)
                format = workbook.AddExtFormat(format);
        }

        return format;
    }

    /// <summary>
    /// The type is read before CreateIndependentFormat, which may return a different object. For a
    /// cell format, each group this format does not include is copied from other into a clone and
    /// marked included; other stays unchanged because clearSourceFlag is false. The clone is added
    /// only when at least one group was copied.
    /// </summary>
    internal ExtendedFormat MergeFormat(ExtendedFormat other)
    {
        ExtendedFormatRecord.TXFType formatType = GetFormatRecord().FormatType;
        ExtendedFormat result = CreateIndependentFormat();

        if (formatType != ExtendedFormatRecord.TXFType.XF_CELL)
            return result;

        ExtendedFormat merged = (ExtendedFormat)result.CloneAsObject();
        bool changed = false;
        IExtendedFormat current = this;
        IExtendedFormat target = merged;

        if (!current.IncludeAlignment)
        {
            CopyAlignment(other, merged, false);
            target.IncludeAlignment = true;
            changed = true;
        }

        if (!current.IncludeBorder)
        {
            CopyBordersStyleColor(other, merged, false);
            target.IncludeBorder = true;
            changed = true;
        }

        if (!current.IncludeFont)
        {
            CopyFont(other, merged, false);
            target.IncludeFont = true;
            changed = true;
        }

        if (!current.IncludeNumberFormat)
        {
            CopyNumberFormat(other, merged, false);
            target.IncludeNumberFormat = true;
            changed = true;
        }

        if (!current.IncludePatterns)
        {
            CopyPatternColor(other, merged, false);
            target.IncludePatterns = true;
            changed = true;
        }

        if (!current.IncludeProtection)
        {
            CopyProtection(other, merged, false);
            target.IncludeProtection = true;
            changed = true;
        }

        if (changed)
            result = workbook.InnerExtFormats.Add(merged);

        return result;
    }

    /// <summary>
    /// Writes the values currently inherited from the parent into this record for each group not
    /// included, leaving the Include flags as they are, so the record holds the visible values.
    /// </summary>
    internal void ApplyActiveFormatValues()
    {
        ExtendedFormatRecord parentRecord = GetParentRecord();
        IExtendedFormat current = this;

        if (!current.IncludeAlignment)
            formatRecord.CopyAlignment(parentRecord);

        if (!current.IncludeBorder)
            CopyBordersFrom(GetParentFormat());

        if (!current.IncludeFont)
            formatRecord.FontIndex = parentRecord.FontIndex;

        if (!current.IncludeNumberFormat)
            formatRecord.NumberFormatIndex = parentRecord.NumberFormatIndex;

        if (!current.IncludePatterns)
            CopyPatternsFrom(GetParentFormat());

        if (!current.IncludeProtection)
            formatRecord.CopyProtection(parentRecord);
    }

    /// <summary>
    /// Copies the border fields of the source record and the values of its five border colour
    /// owners.
    /// </summary>
    private void CopyBordersFrom(ExtendedFormat source)
    {
        if (source == null)
            throw new ArgumentNullException("");

        formatRecord.CopyBorders(source.formatRecord);
        topBorderColor.CopyValue(source.topBorderColor, false);
        bottomBorderColor.CopyValue(source.bottomBorderColor, false);
        leftBorderColor.CopyValue(source.leftBorderColor, false);
        rightBorderColor.CopyValue(source.rightBorderColor, false);
        diagonalBorderColor.CopyValue(source.diagonalBorderColor, false);
    }

    private void CopyPatternsFrom(ExtendedFormat source)
    {
        if (source == null)
            throw new ArgumentNullException("");

        formatRecord.CopyPatterns(source.formatRecord);

        // Colour owners may not exist yet during loading (see SetRecordData), so only the record
        // fields are copied then.
        if (foregroundColor == null && workbook.Loading)
            return;

        foregroundColor.CopyValue(source.foregroundColor, false);
        patternColor.CopyValue(source.patternColor, false);
    }

    public void BeginUpdate()
    {
    }

    public void EndUpdate()
    {
    }

    #endregion

    #region Colors

    /// <summary>
    /// Acts only on 97-2003 workbooks and on formats that have a parent and do not include
    /// patterns. If the record's own colour indexes disagree with the parent's known colours, the
    /// format starts including patterns; the two indexes are saved and restored around that switch
    /// because turning the flag on outside loading copies the parent's patterns over them. The
    /// owners are then rebuilt from the record.
    /// </summary>
    internal void SyncColorOwners()
    {
        ExtendedFormat parent = GetParentFormat();

        if (workbook.Version != ExcelVersion.Version97to2003 || ((IExtendedFormat)this).IncludePatterns || !HasOwnXf())
            return;

        if ((ushort)parent.GetForegroundKnownColor() != formatRecord.ForegroundColorIndex
            || (ushort)parent.GetPatternKnownColor() != formatRecord.PatternColorIndex)
        {
            ushort patternIndex = formatRecord.PatternColorIndex;
            ushort foregroundIndex = formatRecord.ForegroundColorIndex;
            ((IExtendedFormat)this).IncludePatterns = true;
            formatRecord.PatternColorIndex = patternIndex;
            formatRecord.ForegroundColorIndex = foregroundIndex;
        }

        InitializeColorOwners();
    }

    /// <summary>
    /// Creates fresh owners from the record's colour indexes and subscribes the Update handlers, so
    /// a later change to any owner is written back to its record field. Calling it again replaces
    /// the previous owners.
    /// </summary>
    protected void InitializeColorOwners()
    {
        foregroundColor = new OColor((ExcelColors)formatRecord.ForegroundColorIndex);
        foregroundColor.AfterChange += UpdateForegroundColorIndex;
        patternColor = new OColor((ExcelColors)formatRecord.PatternColorIndex);
        patternColor.AfterChange += UpdatePatternColorIndex;

        topBorderColor = new OColor((ExcelColors)formatRecord.TopBorderColorIndex);
        topBorderColor.AfterChange += UpdateTopBorderColorIndex;
        bottomBorderColor = new OColor((ExcelColors)formatRecord.BottomBorderColorIndex);
        bottomBorderColor.AfterChange += UpdateBottomBorderColorIndex;
        leftBorderColor = new OColor((ExcelColors)formatRecord.LeftBorderColorIndex);
        leftBorderColor.AfterChange += UpdateLeftBorderColorIndex;
        rightBorderColor = new OColor((ExcelColors)formatRecord.RightBorderColorIndex);
        rightBorderColor.AfterChange += UpdateRightBorderColorIndex;
        diagonalBorderColor = new OColor((ExcelColors)formatRecord.DiagonalBorderColorIndex);
        diagonalBorderColor.AfterChange += UpdateDiagonalBorderColorIndex;
    }

    /// <summary>
    /// Each handler stores the owner's resolved known colour, cast to ushort, in the matching
    /// record index.
    /// </summary>
    private void UpdateForegroundColorIndex()
    {
        formatRecord.ForegroundColorIndex = (ushort)foregroundColor.GetColor((IWorkbook)workbook);
    }

    private void UpdatePatternColorIndex()
    {
        formatRecord.PatternColorIndex = (ushort)patternColor.GetColor((IWorkbook)workbook);
    }

    private void UpdateTopBorderColorIndex()
    {
        formatRecord.TopBorderColorIndex = (ushort)topBorderColor.GetColor((IWorkbook)workbook);
    }

    private void UpdateBottomBorderColorIndex()
    {
        formatRecord.BottomBorderColorIndex = (ushort)bottomBorderColor.GetColor((IWorkbook)workbook);
    }

    private void UpdateLeftBorderColorIndex()
    {
        formatRecord.LeftBorderColorIndex = (ushort)leftBorderColor.GetColor((IWorkbook)workbook);
    }

    private void UpdateRightBorderColorIndex()
    {
        formatRecord.RightBorderColorIndex = (ushort)rightBorderColor.GetColor((IWorkbook)workbook);
    }

    private void UpdateDiagonalBorderColorIndex()
    {
        formatRecord.DiagonalBorderColorIndex = (ushort)diagonalBorderColor.GetColor((IWorkbook)workbook);
    }

    #endregion

    #region Records

    /// <summary>
    /// Adds a copy of the format record, completed with inherited values, to the list.
    /// </summary>
    public void GetRecords(RecordArrayList list)
    {
        // Working on a clone keeps the live record unchanged; the colour indexes come from the
        // effective, possibly inherited, owners.
        ExtendedFormatRecord record = (ExtendedFormatRecord)formatRecord.Clone();

        record.ForegroundColorIndex = (ushort)((IExtendedFormat)this).KnownColor;
        record.PatternColorIndex = (ushort)((IExtendedFormat)this).PatternKnownColor;
        ApplyInheritedValues(record);

        list.Add((IRecordStorage)record);
    }

    /// <summary>
    /// Fills each group whose raw record flag is off from the workbook's first format (index 0),
    /// reading the stored flags rather than the inverted interface ones. It proceeds only when
    /// ParentIndex is 0, or when the format is parentless and sits beyond position 20: a parentless
    /// format at position 25 with a non-zero ParentIndex gets the defaults, one at position 5 does
    /// not.
    /// </summary>
    protected void ApplyInheritedValues(ExtendedFormatRecord record)
    {
        ExtendedFormat defaultFormat = (ExtendedFormat)workbook.GetExtFormat(0);
        ExtendedFormatRecord defaultRecord = defaultFormat.formatRecord;

        if (GetXfIndex() != 0 && (HasOwnXf() || xfIndex <= 20))
            return;

        if (!record.IncludeAlignment)
            record.CopyAlignment(defaultRecord);

        if (!record.IncludeBorder)
            record.CopyBorders(defaultRecord);

        if (!record.IncludeProtection)
            record.CopyProtection(defaultRecord);

        if (!record.IncludeFont)
            record.FontIndex = defaultRecord.FontIndex;

        if (!record.IncludeNumberFormat)
            record.NumberFormatIndex = defaultRecord.NumberFormatIndex;

        if (!record.IncludePatterns)
            record.CopyPatterns(defaultRecord);
    }

    #endregion

    #region Sorting

    /// <summary>
    /// Any argument that is not an ExtendedFormat throws ArgumentException.
    /// </summary>
    public int CompareTo(object obj)
    {
        if (!(obj is ExtendedFormat))
        {
            throw new ArgumentException("", "");
        }

        ExtendedFormat other = (ExtendedFormat)obj;
        return CompareParameters(other);
    }

    /// <summary>
    /// Both live records first receive inherited defaults through ApplyInheritedValues, so
    /// comparing can change them. Their Data bytes are then compared one by one; the first unequal
    /// byte decides, and when one array is a prefix of the other the shorter sorts first.
    /// </summary>
    public int CompareParameters(ExtendedFormat other)
    {
        ApplyInheritedValues(formatRecord);
        other.ApplyInheritedValues(other.formatRecord);

        byte[] currBytes = formatRecord.Data;
        byte[] otherBytes = other.formatRecord.Data;
        int res;

        int i = 0;
        int size = Math.Min(currBytes.Length, otherBytes.Length);
        while (i < size)
        {
            if ((res = currBytes[i].CompareTo(otherBytes[i])) != 0)
                return res;

            i++;
        }

        return currBytes.Length - otherBytes.Length;
    }

    /// <summary>
    /// Returns only 0 or 1, so it tests sameness rather than order. Gradients must match (both
    /// absent counts as equal), the foreground and pattern owners are compared with ==, and finally
    /// the records through their CompareTo.
    /// </summary>
    public int CompareStyle(ExtendedFormat other)
    {
        int result;

        if (gradientFill != null)
            result = gradientFill.CompareTo(other.GetGradientFill());
        else
            result = other.GetGradientFill() == null ? 0 : 1;

        if (result == 0)
            result = (foregroundColor == other.foregroundColor && patternColor == other.patternColor) ? 0 : 1;

        if (result != 0)
            return 1;

        return formatRecord.CompareTo(other.formatRecord) == 0 ? 0 : 1;
    }

    #endregion

    #region GetHashCode
    /// <summary>
    /// Combines the record hash with the gradient hash when a gradient exists.
    /// </summary>
    public override int GetHashCode()
    {
        if (gradientFill == null)
            return this.formatRecord.GetHashCode();

        return (formatRecord.GetHashCode()) ^ (gradientFill.GetHashCode());

    }
    #endregion

    #region Equals
    /// <summary>
    /// Equality is CompareStyle returning 0; null and objects of other types are unequal.
    /// </summary>
    public override bool Equals(object obj)
    {
        ExtendedFormat extFormat = obj as ExtendedFormat;
        if (extFormat == null)
            return false;
        return (this.CompareStyle(extFormat) == 0);
    }
    #endregion

    #region Static members

    /// <summary>
    /// Copies all six groups through the helpers below; with clearSourceFlags each helper then
    /// turns the source's Include flag off, so the source goes back to inheriting that group.
    /// </summary>
    public static void CopyValues(ExtendedFormat source, ExtendedFormat copyTo, bool clearSourceFlags)
    {
        CopyAlignment(source, copyTo, clearSourceFlags);
        CopyBordersStyleColor(source, copyTo, clearSourceFlags);
        CopyFont(source, copyTo, clearSourceFlags);
        CopyNumberFormat(source, copyTo, clearSourceFlags);
        CopyPatternColor(source, copyTo, clearSourceFlags);
        CopyProtection(source, copyTo, clearSourceFlags);
    }

    /// <summary>
    /// Uses the interface setters, so most differing values turn IncludeAlignment on in copyTo;
    /// indent is set before rotation, so a non-zero source rotation clears the indent again.
    /// </summary>
    private static void CopyAlignment(ExtendedFormat source, ExtendedFormat copyTo, bool clearSourceFlag)
    {
        IExtendedFormat from = source;
        IExtendedFormat to = copyTo;

        to.VerticalAlignment = from.VerticalAlignment;
        to.HorizontalAlignment = from.HorizontalAlignment;
        to.WrapText = from.WrapText;
        to.IndentLevel = from.IndentLevel;
        to.Rotation = from.Rotation;
        to.ReadingOrder = from.ReadingOrder;

        if (clearSourceFlag)
            from.IncludeAlignment = false;
    }

    /// <summary>
    /// Line styles and diagonal flags are written straight into copyTo's record, bypassing
    /// PrepareBorders and the IncludeBorder flag; the colour owners are resolved through
    /// IInternalAddtionalFormat on both sides.
    /// </summary>
    private static void CopyBordersStyleColor(ExtendedFormat source, ExtendedFormat copyTo, bool clearSourceFlag)
    {
        ExtendedFormatRecord from = source.GetFormatRecord();
        ExtendedFormatRecord to = copyTo.GetFormatRecord();

        to.BottomBorderLineStyle = from.BottomBorderLineStyle;
        to.LeftBorderLineStyle = from.LeftBorderLineStyle;
        to.RightBorderLineStyle = from.RightBorderLineStyle;
        to.TopBorderLineStyle = from.TopBorderLineStyle;
        to.DiagonalUpVisible = from.DiagonalUpVisible;
        to.DiagonalDownVisible = from.DiagonalDownVisible;
        to.DiagonalLineStyle = from.DiagonalLineStyle;

        IInternalAddtionalFormat sourceFormat = source;
        IInternalAddtionalFormat targetFormat = copyTo;
        targetFormat.TopBorderColor.CopyValue(sourceFormat.TopBorderColor, true);
        targetFormat.BottomBorderColor.CopyValue(sourceFormat.BottomBorderColor, true);
        targetFormat.LeftBorderColor.CopyValue(sourceFormat.LeftBorderColor, true);
        targetFormat.RightBorderColor.CopyValue(sourceFormat.RightBorderColor, true);
        targetFormat.DiagonalBorderColor.CopyValue(sourceFormat.DiagonalBorderColor, true);

        if (clearSourceFlag)
            ((IExtendedFormat)source).IncludeBorder = false;
    }

    /// <summary>
    /// Goes through SetFontIndex, which turns IncludeFont on only when the index differs.
    /// </summary>
    private static void CopyFont(ExtendedFormat source, ExtendedFormat copyTo, bool clearSourceFlag)
    {
        copyTo.SetFontIndex(source.GetFontIndex());

        if (clearSourceFlag)
            ((IExtendedFormat)source).IncludeFont = false;
    }

    /// <summary>
    /// Copies the format string rather than the index, so the target's setter looks it up or
    /// creates it in the target's workbook formats, applying the culture swap.
    /// </summary>
    private static void CopyNumberFormat(ExtendedFormat source, ExtendedFormat copyTo, bool clearSourceFlag)
    {
        ((IExtendedFormat)copyTo).NumberFormat = ((IExtendedFormat)source).NumberFormat;

        if (clearSourceFlag)
            ((IExtendedFormat)source).IncludeNumberFormat = false;
    }

    /// <summary>
    /// Colour values are copied before the fill pattern, so a None pattern then resets both colours
    /// in copyTo.
    /// </summary>
    private static void CopyPatternColor(ExtendedFormat source, ExtendedFormat copyTo, bool clearSourceFlag)
    {
        copyTo.GetForegroundOColor().CopyValue(source.GetForegroundOColor(), true);
        copyTo.GetPatternOColor().CopyValue(source.GetPatternOColor(), true);
        ((IExtendedFormat)copyTo).FillPattern = ((IExtendedFormat)source).FillPattern;

        if (clearSourceFlag)
            ((IExtendedFormat)source).IncludePatterns = false;
    }

    /// <summary>
    /// Locked turns IncludeProtection on when it differs; FormulaHidden is written without it.
    /// </summary>
    private static void CopyProtection(ExtendedFormat source, ExtendedFormat copyTo, bool clearSourceFlag)
    {
        ((IExtendedFormat)copyTo).FormulaHidden = ((IExtendedFormat)source).FormulaHidden;
        ((IExtendedFormat)copyTo).Locked = ((IExtendedFormat)source).Locked;

        if (clearSourceFlag)
            ((IExtendedFormat)source).IncludeProtection = false;
    }

    #endregion

    #region ICloneable Members

    /// <summary>
    /// Copies the values of all seven colour owners; both formats must already have owners.
    /// </summary>
    protected void CopyColorsFrom(ExtendedFormat source)
    {
        foregroundColor.CopyValue(source.foregroundColor, false);
        patternColor.CopyValue(source.patternColor, false);
        topBorderColor.CopyValue(source.topBorderColor, false);
        bottomBorderColor.CopyValue(source.bottomBorderColor, false);
        leftBorderColor.CopyValue(source.leftBorderColor, false);
        rightBorderColor.CopyValue(source.rightBorderColor, false);
        diagonalBorderColor.CopyValue(source.diagonalBorderColor, false);
    }

    /// <summary>
    /// Passes this format itself as the clone's parent.
    /// </summary>
    public object CloneAsObject()
    {
        return Clone((object)this);
    }

    /// <summary>
    /// MemberwiseClone shares every reference, so the record is cloned and the colour owners
    /// rebuilt: shared owners would keep handlers that write into the source's record. The parent
    /// is re-resolved only when it differs, and the position becomes ushort.MaxValue.
    /// </summary>
    public ExtendedFormat Clone(object parent)
    {
        ExtendedFormat format = MemberwiseClone() as ExtendedFormat;

        format.formatRecord = formatRecord.Clone() as ExtendedFormatRecord;
        format.SetExtendedFormatIndex(ushort.MaxValue);

        if (parent != format.Parent)
        {
            format.SetParent(parent);
            format.ParseParent();
        }

        // The gradient is cloned with the copy as its owner.
        if (format.gradientFill != null)
            format.gradientFill = (XlsShapeFill)gradientFill.Clone(format);

        // A parentless source stays parentless by taking the target workbook's MaxXFCount as
        // ParentIndex.
        if (GetXfIndex() == workbook.MaxXFCount)
            format.SetXfIndex(format.workbook.MaxXFCount);

        format.InitializeColorOwners();
        format.foregroundColor.CopyValue(foregroundColor, false);
        format.patternColor.CopyValue(patternColor, false);
        format.topBorderColor.CopyValue(topBorderColor, false);
        format.bottomBorderColor.CopyValue(bottomBorderColor, false);
        format.leftBorderColor.CopyValue(leftBorderColor, false);
        format.rightBorderColor.CopyValue(rightBorderColor, false);
        format.diagonalBorderColor.CopyValue(diagonalBorderColor, false);

        return format;
    }

    object ICloneParent.Clone(object parent)
    {
        return Clone(parent);
    }

    #endregion

    #region Implementation of IDispose

    /// <summary>
    /// Drops the record and colour owners, then calls Dispose; getters and setters read
    /// formatRecord, so the format can't be used afterwards.
    /// </summary>
    public void ReleaseResources()
    {
        formatRecord = null;
        foregroundColor = null;
        patternColor = null;
        topBorderColor = null;
        bottomBorderColor = null;
        leftBorderColor = null;
        rightBorderColor = null;
        diagonalBorderColor = null;
        Dispose();
    }

    /// <summary>
    /// Holds no cleanup beyond suppressing finalization; state is released by ReleaseResources.
    /// </summary>
    void IDisposable.Dispose()
    {
        GC.SuppressFinalize(this);
    }

    #endregion
}
