/*
 * Wraps one extended-format record (a CellFormat3) of a workbook and exposes it as a cell or style
 * format with six sections: alignment, borders, font, number format, fill patterns and protection.
 * Each section is either held in this record or inherited from the parent format whose index the
 * record stores; getters resolve through GetParentRecord or GetParentFormat, and setters first
 * switch the matching Include flag on (copying the parent's values when not loading) and only then
 * write. The seven OColor fields mirror the record's color indexes, and their AfterChange handlers
 * write each change back into the record. Parse or ApplyFormatState create those color objects
 * through InitializeColors. Serialize, CompareRecords, CloneWithParent and MergeFormat build on
 * the same record and colors.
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

internal partial class CellFormat4 : XlsObject, IInternalAddtionalFormat, IComparable, ICloneParent, IExtendIndex, IDisposable
{
    /// <summary>
    /// A standalone format counts as parentless in HasParentFormat unless its record still holds a
    /// parent reference.
    /// </summary>
    internal void SetStandalone(bool value)
    {
        m_standalone = value;
    }

    /// <summary>
    /// Despite its name, this returns the font index: the record's own index when the font section
    /// is included, otherwise the parent record's.
    /// </summary>
    public int GetFormatIndex()
    {
        if (!((IExtendedFormat)this).IncludeFont)
        {
            return GetParentRecord().GetFontIndex();
        }
        return m_record.GetFontIndex();
    }

    /// <summary>
    /// The early return compares against the effective (possibly inherited) font index, so setting
    /// the inherited value leaves IncludeFont unchanged. The cast to ushort keeps only the low 16
    /// bits, so 70000 would be stored as 4464.
    /// </summary>
    public void SetFormatIndex(int value)
    {
        if (GetFormatIndex() == value)
        {
            return;
        }
        ((IExtendedFormat)this).IncludeFont = true;
        m_record.SetFontIndex((ushort)value);
        // Every effective change clears the workbook's Saved flag.
        MarkUnsaved();
    }

    int IExtendIndex.ExtendedFormatIndex
    {
        get { return GetExtendedFormatIndex(); }
    }

    /// <summary>
    /// The getter reads the parent's number format index when this format does not include its own
    /// number format section.
    /// </summary>
    int IExtendedFormat.NumberFormatIndex
    {
        get
        {
            if (!((IExtendedFormat)this).IncludeNumberFormat)
            {
                return GetParentRecord().GetNumberFormatIndex();
            }
            return m_record.GetNumberFormatIndex();
        }
        set
        {
            // Only indexes already present in the workbook's number format table are accepted; any
            // other value throws before anything is changed.
            if (!m_book.InnerFormats.Contains(value))
            {
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.DecryptString("", 5));
            }
            if (((IExtendedFormat)this).NumberFormatIndex != value)
            {
                ((IExtendedFormat)this).IncludeNumberFormat = true;
                m_record.SetNumberFormatIndex((ushort)value);
            }
            // The workbook is marked unsaved even when the index was already equal.
            MarkUnsaved();
        }
    }

    /// <summary>
    /// The fill pattern is read from the parent record unless the patterns section is included.
    /// </summary>
    ExcelPatternType IExtendedFormat.FillPattern
    {
        get
        {
            if (!((IExtendedFormat)this).IncludePatterns)
            {
                return (ExcelPatternType)GetParentRecord().GetFillPattern();
            }
            return (ExcelPatternType)m_record.GetFillPattern();
        }
        set
        {
            IExtendedFormat format = this;
            if (format.FillPattern == value)
            {
                return;
            }
            // The patterns section is switched on before any color is touched so the color setters
            // below act on this format's own colors, not the parent's.
            format.IncludePatterns = true;
            // Choosing no pattern also resets the colors to the values IsNoneKnownColor and
            // IsBlackCustomKnownColor test for. Those color setters can themselves change the fill
            // pattern, so the pattern is written only after them and the requested value is what
            // remains.
            if (value == ExcelPatternType.None)
            {
                format.KnownColor = ExcelColors.None;
                format.PatternKnownColor = ExcelColors.BlackCustom;
            }
            m_record.SetFillPattern((ushort)value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// The Get/Set color pairs below forward to the explicit IExtendedFormat properties, so they
    /// follow the same inheritance and Include-flag rules.
    /// </summary>
    public ExcelColors GetKnownColor()
    {
        return ((IExtendedFormat)this).KnownColor;
    }

    public void SetKnownColor(ExcelColors value)
    {
        ((IExtendedFormat)this).KnownColor = value;
    }

    public Color GetColor()
    {
        return ((IExtendedFormat)this).Color;
    }

    public void SetColor(Color value)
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

    public Color GetPatternColorValue()
    {
        return ((IExtendedFormat)this).PatternColor;
    }

    public void SetPatternColorValue(Color value)
    {
        ((IExtendedFormat)this).PatternColor = value;
    }

    /// <summary>
    /// Horizontal alignment comes from this record only when the alignment section is included;
    /// otherwise the parent record answers.
    /// </summary>
    HorizontalAlignType IExtendedFormat.HorizontalAlignment
    {
        get
        {
            CellFormat3 record = ((IExtendedFormat)this).IncludeAlignment ? m_record : GetParentRecord();
            return record.GetHorizontalAlignment();
        }
        set
        {
            if (((IExtendedFormat)this).HorizontalAlignment == value)
            {
                return;
            }
            ((IExtendedFormat)this).IncludeAlignment = true;
            m_record.SetHorizontalAlignment(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// The getter always reads this record, even when alignment is inherited; ApplyColorState
    /// copies the parent's alignment in when the section is not included.
    /// </summary>
    int IExtendedFormat.IndentLevel
    {
        get { return m_record.GetIndentLevel(); }
        set
        {
            if (((IExtendedFormat)this).IndentLevel == value)
            {
                return;
            }
            // Values above the workbook's MaxIndent throw before any flag or field changes.
            if (value > m_book.MaxIndent)
            {
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.DecryptString("", 17));
            }
            ((IExtendedFormat)this).IncludeAlignment = true;
            m_record.SetIndentLevel((byte)value);
            // Indent and rotation exclude each other: a nonzero indent resets rotation to 0, and
            // the Rotation setter does the reverse.
            if (value != 0)
            {
                m_record.SetRotation(0);
            }
            MarkUnsaved();
        }
    }

    /// <summary>
    /// The FormulaHidden and JustifyLast setters write straight to the record without switching any
    /// Include flag, and they mark the workbook unsaved even when the value is unchanged.
    /// </summary>
    bool IExtendedFormat.FormulaHidden
    {
        get { return m_record.GetFormulaHidden(); }
        set
        {
            m_record.SetFormulaHidden(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// The getter reads this record directly; the setter switches protection on first, so when not
    /// loading the parent's protection is copied in before the lock bit is written.
    /// </summary>
    bool IExtendedFormat.Locked
    {
        get { return m_record.GetLocked(); }
        set
        {
            if (((IExtendedFormat)this).Locked == value)
            {
                return;
            }
            ((IExtendedFormat)this).IncludeProtection = true;
            m_record.SetLocked(value);
            MarkUnsaved();
        }
    }

    bool IExtendedFormat.JustifyLast
    {
        get { return m_record.GetJustifyLast(); }
        set
        {
            m_record.SetJustifyLast(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// The string is looked up from the effective number format index; an index with no entry in
    /// the format table yields an empty string.
    /// </summary>
    string IExtendedFormat.NumberFormat
    {
        get
        {
            if (m_book.InnerFormats.GetFormat(((IExtendedFormat)this).NumberFormatIndex) == null)
            {
                return "";
            }
            return m_book.InnerFormats.GetFormat(((IExtendedFormat)this).NumberFormatIndex).GetFormatString();
        }
        set
        {
            // The swap depends on the parent culture of the current thread, so the same string can
            // map to different stored formats on differently configured threads.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // For the culture this name test selects, every '.' and ',' is swapped before lookup.
            // For example, "#,##0.00" becomes "#.##0,00".
            if (culture.Parent.Name == RecordTableEnumerator.DecryptString("", 16))
            {
                char[] chars = value.ToCharArray();
                for (int i = 0; i < chars.Length; i++)
                {
                    if (chars[i].Equals('.'))
                    {
                        chars[i] = ',';
                    }
                    else if (chars[i].Equals(','))
                    {
                        chars[i] = '.';
                    }
                }
                value = new string(chars);
            }
            ((IExtendedFormat)this).NumberFormatIndex = (ushort)m_book.InnerFormats.FindOrCreate(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// The local variant is the same property; both read and write through NumberFormat, including
    /// its separator swap.
    /// </summary>
    string IExtendedFormat.NumberFormatLocal
    {
        get { return ((IExtendedFormat)this).NumberFormat; }
        set { ((IExtendedFormat)this).NumberFormat = value; }
    }

    INumberFormat IExtendedFormat.NumberFormatSettings
    {
        get { return m_book.InnerFormats.GetFormat(((IExtendedFormat)this).NumberFormatIndex); }
    }

    /// <summary>
    /// The ShrinkToFit and WrapText getters read this record directly, while their setters turn the
    /// alignment section on before writing so the parent's alignment is copied in first.
    /// </summary>
    bool IExtendedFormat.ShrinkToFit
    {
        get { return m_record.GetShrinkToFit(); }
        set
        {
            if (value == ((IExtendedFormat)this).ShrinkToFit)
            {
                return;
            }
            ((IExtendedFormat)this).IncludeAlignment = true;
            m_record.SetShrinkToFit(value);
            MarkUnsaved();
        }
    }

    bool IExtendedFormat.WrapText
    {
        get { return m_record.GetWrapText(); }
        set
        {
            if (((IExtendedFormat)this).WrapText == value)
            {
                return;
            }
            ((IExtendedFormat)this).IncludeAlignment = true;
            m_record.SetWrapText(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Resolved like HorizontalAlignment: this record when alignment is included, the parent record
    /// otherwise.
    /// </summary>
    VerticalAlignType IExtendedFormat.VerticalAlignment
    {
        get
        {
            CellFormat3 record = ((IExtendedFormat)this).IncludeAlignment ? m_record : GetParentRecord();
            return record.GetVerticalAlignment();
        }
        set
        {
            if (((IExtendedFormat)this).VerticalAlignment == value)
            {
                return;
            }
            ((IExtendedFormat)this).IncludeAlignment = true;
            m_record.SetVerticalAlignment(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// The record flag means "included" only when a parent exists. For a parentless format the bit
    /// is stored inverted: a clear alignment flag reports true. The other Include properties use
    /// the same encoding.
    /// </summary>
    bool IExtendedFormat.IncludeAlignment
    {
        get
        {
            bool flag = m_record.GetAlignmentFlag();
            if (HasParentFormat())
            {
                return flag;
            }
            return !flag;
        }
        set
        {
            // Without a parent there is nothing to inherit, so the inverted bit is written
            // directly and no values are copied.
            if (!HasParentFormat())
            {
                m_record.SetAlignmentFlag(!value);
                MarkUnsaved();
                return;
            }
            if (((IExtendedFormat)this).IncludeAlignment == value)
            {
                return;
            }
            // Switching the section on outside of loading first copies the parent's alignment into
            // this record, so the cell keeps what it showed. During loading the record already
            // holds the file's values.
            if (value && !m_book.Loading)
            {
                CellFormat3 parent = GetParentRecord();
                m_record.CopyAlignment(parent);
            }
            m_record.SetAlignmentFlag(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Same inverted-flag rule as IncludeAlignment, applied to the border flag.
    /// </summary>
    bool IExtendedFormat.IncludeBorder
    {
        get
        {
            bool flag = m_record.GetBorderFlag();
            if (!HasParentFormat())
            {
                return !flag;
            }
            return flag;
        }
        set
        {
            if (!HasParentFormat())
            {
                m_record.SetBorderFlag(!value);
                MarkUnsaved();
                return;
            }
            if (((IExtendedFormat)this).IncludeBorder == value)
            {
                return;
            }
            // CopyBorderColors copies both the parent's line styles and its five border color
            // objects, not just the record bits.
            if (value && !m_book.Loading)
            {
                CellFormat4 parent = GetParentFormat();
                CopyBorderColors(parent);
            }
            m_record.SetBorderFlag(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Same inverted-flag rule, applied to the font flag.
    /// </summary>
    bool IExtendedFormat.IncludeFont
    {
        get
        {
            bool flag = m_record.GetFontFlag();
            if (!HasParentFormat())
            {
                return !flag;
            }
            return flag;
        }
        set
        {
            if (!HasParentFormat())
            {
                m_record.SetFontFlag(!value);
                MarkUnsaved();
                return;
            }
            if (((IExtendedFormat)this).IncludeFont == value)
            {
                return;
            }
            if (value && !m_book.Loading)
            {
                // When the font section is turned on, the parent's font index is copied so the
                // displayed font stays the same until a new index is written.
                m_record.SetFontIndex(GetParentRecord().GetFontIndex());
            }
            m_record.SetFontFlag(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Same inverted-flag rule, applied to the number format flag.
    /// </summary>
    bool IExtendedFormat.IncludeNumberFormat
    {
        get
        {
            bool flag = m_record.GetNumberFormatFlag();
            if (!HasParentFormat())
            {
                return !flag;
            }
            return flag;
        }
        set
        {
            if (!HasParentFormat())
            {
                m_record.SetNumberFormatFlag(!value);
                MarkUnsaved();
                return;
            }
            if (((IExtendedFormat)this).IncludeNumberFormat == value)
            {
                return;
            }
            if (value && !m_book.Loading)
            {
                m_record.SetNumberFormatIndex(GetParentRecord().GetNumberFormatIndex());
            }
            m_record.SetNumberFormatFlag(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Same inverted-flag rule, applied to the pattern flag; turning it on copies the parent's
    /// pattern bits and both fill color objects through CopyPatternColors.
    /// </summary>
    bool IExtendedFormat.IncludePatterns
    {
        get
        {
            bool flag = m_record.GetPatternFlag();
            if (!HasParentFormat())
            {
                return !flag;
            }
            return flag;
        }
        set
        {
            if (!HasParentFormat())
            {
                m_record.SetPatternFlag(!value);
                MarkUnsaved();
                return;
            }
            if (((IExtendedFormat)this).IncludePatterns == value)
            {
                return;
            }
            if (value && !m_book.Loading)
            {
                CellFormat4 parent = GetParentFormat();
                CopyPatternColors(parent);
            }
            m_record.SetPatternFlag(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Same inverted-flag rule, applied to the protection flag; turning it on copies the parent's
    /// protection bits into this record.
    /// </summary>
    bool IExtendedFormat.IncludeProtection
    {
        get
        {
            bool flag = m_record.GetProtectionFlag();
            if (!HasParentFormat())
            {
                return !flag;
            }
            return flag;
        }
        set
        {
            if (!HasParentFormat())
            {
                m_record.SetProtectionFlag(!value);
                MarkUnsaved();
                return;
            }
            if (((IExtendedFormat)this).IncludeProtection == value)
            {
                return;
            }
            if (value && !m_book.Loading)
            {
                CellFormat3 parent = GetParentRecord();
                m_record.CopyProtection(parent);
            }
            m_record.SetProtectionFlag(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// The font comes from the workbook's font table at the effective font index returned by
    /// GetFormatIndex.
    /// </summary>
    IFont IExtendedFormat.Font
    {
        get { return m_book.InnerFonts[GetFormatIndex()]; }
    }

    IBorders IExtendedFormat.Borders
    {
        // A new borders collection is built on every access; it reads and writes through this
        // format's IInternalAddtionalFormat members.
        get { return new XlsBordersCollection(ReservedHandle, (object)m_book, (IInternalAddtionalFormat)this); }
    }

    /// <summary>
    /// The setter marks the workbook unsaved without switching any Include flag.
    /// </summary>
    bool IExtendedFormat.IsFirstSymbolApostrophe
    {
        get { return m_record.GetFirstSymbolApostrophe(); }
        set
        {
            m_record.SetFirstSymbolApostrophe(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// The pattern (foreground) color is resolved through GetPatternOColor, so it reads the
    /// parent's color when patterns are not included.
    /// </summary>
    ExcelColors IExtendedFormat.PatternKnownColor
    {
        get { return GetPatternOColor().GetKnownColor(m_book); }
        set
        {
            if (value == ((IExtendedFormat)this).PatternKnownColor)
            {
                return;
            }
            ((IExtendedFormat)this).IncludePatterns = true;
            GetPatternOColor().SetKnownColor(value);
            // The lowest bit of the fill pattern is set, so a pattern of 0 becomes 1 and a pattern
            // of 4 becomes 5.
            m_record.SetFillPattern((ushort)(m_record.GetFillPattern() | 1));
            MarkUnsaved();
        }
    }

    Color IExtendedFormat.PatternColor
    {
        get { return GetPatternOColor().GetRgb(m_book); }
        set
        {
            ((IExtendedFormat)this).IncludePatterns = true;
            GetPatternOColor().SetRgb(value, m_book);
            // A fill pattern of 0 is raised to 1 so that the new color is applied.
            if (m_record.GetFillPattern() == 0)
            {
                m_record.SetFillPattern((ushort)(m_record.GetFillPattern() | 1));
            }
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Returns this format's foreground color when patterns are included, otherwise the parent's;
    /// with no parent, GetParentFormat returns this format.
    /// </summary>
    public OColor GetPatternOColor()
    {
        CellFormat4 format = ((IExtendedFormat)this).IncludePatterns ? this : GetParentFormat();
        return format.GetForegroundOColor();
    }

    /// <summary>
    /// KnownColor and Color work on the background color object, chosen through GetOColor.
    /// </summary>
    ExcelColors IExtendedFormat.KnownColor
    {
        get { return GetOColor().GetKnownColor(m_book); }
        set
        {
            if (value == ((IExtendedFormat)this).KnownColor)
            {
                return;
            }
            ((IExtendedFormat)this).IncludePatterns = true;
            GetOColor().SetKnownColor(value, true, m_book);
            // A fill pattern of 0 is raised to 1 after a color is set; the FillPattern setter
            // relies on this order when it clears the pattern.
            if (m_record.GetFillPattern() == 0)
            {
                m_record.SetFillPattern(1);
            }
            MarkUnsaved();
        }
    }

    Color IExtendedFormat.Color
    {
        get { return GetOColor().GetRgb(m_book); }
        set
        {
            ((IExtendedFormat)this).IncludePatterns = true;
            GetOColor().SetRgb(value, m_book);
            if (m_record.GetFillPattern() == 0)
            {
                m_record.SetFillPattern(1);
            }
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Returns this format's background color when patterns are included, otherwise the parent's.
    /// </summary>
    public OColor GetOColor()
    {
        CellFormat4 format = ((IExtendedFormat)this).IncludePatterns ? this : GetParentFormat();
        return format.GetBackgroundOColor();
    }

    /// <summary>
    /// A format without a parent is never reported as modified. Otherwise any one included section
    /// makes it count.
    /// </summary>
    bool IExtendedFormat.IsModified
    {
        get
        {
            if (!HasParentFormat())
            {
                return false;
            }
            IExtendedFormat format = this;
            return format.IncludeAlignment || format.IncludeBorder || format.IncludeFont
                || format.IncludeNumberFormat || format.IncludePatterns || format.IncludeProtection;
        }
    }

    /// <summary>
    /// The setter writes the raw value and marks the workbook unsaved without switching the
    /// alignment section on.
    /// </summary>
    ReadingOrderType IExtendedFormat.ReadingOrder
    {
        get { return (ReadingOrderType)m_record.GetReadingOrder(); }
        set
        {
            m_record.SetReadingOrder((ushort)value);
            MarkUnsaved();
        }
    }

    int IExtendedFormat.Rotation
    {
        get { return m_record.GetRotation(); }
        set
        {
            if (value == ((IExtendedFormat)this).Rotation)
            {
                return;
            }
            ((IExtendedFormat)this).IncludeAlignment = true;
            m_record.SetRotation((ushort)value);
            // A nonzero rotation clears the indent level, mirroring the IndentLevel setter.
            if (value != 0)
            {
                m_record.SetIndentLevel(0);
            }
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Despite the name, this pair reads and writes the record's apply mode, which CreateCellFormat
    /// and MergeFormat test for Style versus Cell.
    /// </summary>
    internal CellFormat3.ApplyMode GetFillPattern()
    {
        return m_record.GetApplyMode();
    }

    internal void SetFillPattern(CellFormat3.ApplyMode value)
    {
        m_record.SetApplyMode(value);
        MarkUnsaved();
    }

    internal IGradient GetGradient()
    {
        return m_gradient;
    }

    /// <summary>
    /// The value is cast to XlsShapeFill, so any other IGradient implementation throws
    /// InvalidCastException.
    /// </summary>
    internal void SetGradient(IGradient value)
    {
        m_gradient = (XlsShapeFill)value;
    }

    /// <summary>
    /// This is the format's own position in the workbook's extended-format list, set during Parse
    /// and reset to 65535 on clones.
    /// </summary>
    internal int GetExtendedFormatIndex()
    {
        return m_index;
    }

    internal void SetExtendedFormatIndex(int value)
    {
        m_index = value;
    }

    internal CellFormat3 GetFormatRecord()
    {
        return m_record;
    }

    /// <summary>
    /// Null is rejected. The color objects are kept and not rebuilt from the new record; their
    /// change handlers write into whatever record is current.
    /// </summary>
    internal void SetFormatRecord(CellFormat3 value)
    {
        if (value == null)
        {
            throw new ArgumentNullException();
        }
        m_record = value;
    }

    /// <summary>
    /// The "XF index" is the parent index stored in the record. It selects the parent format, and
    /// MaxXFCount there means no parent.
    /// </summary>
    internal int GetXfIndex()
    {
        return m_record.GetParentIndex();
    }

    /// <summary>
    /// The value is truncated to 16 bits by the ushort cast.
    /// </summary>
    internal void SetXfIndex(int value)
    {
        m_record.SetParentIndex((ushort)value);
    }

    XlsWorkbook IInternalAddtionalFormat.Workbook
    {
        get { return m_book; }
    }

    protected internal ExtendedFormatCollection GetExtFormats()
    {
        return m_book.InnerExtFormats;
    }

    /// <summary>
    /// The five border color getters pick this format's color objects when borders are included and
    /// the parent's otherwise.
    /// </summary>
    OColor IInternalAddtionalFormat.BottomBorderColor
    {
        get
        {
            CellFormat4 format = ((IExtendedFormat)this).IncludeBorder ? this : GetParentFormat();
            return format.GetBottomBorderOColor();
        }
    }

    OColor IInternalAddtionalFormat.TopBorderColor
    {
        get
        {
            CellFormat4 format = ((IExtendedFormat)this).IncludeBorder ? this : GetParentFormat();
            return format.GetTopBorderOColor();
        }
    }

    OColor IInternalAddtionalFormat.LeftBorderColor
    {
        get
        {
            CellFormat4 format = ((IExtendedFormat)this).IncludeBorder ? this : GetParentFormat();
            return format.GetLeftBorderOColor();
        }
    }

    OColor IInternalAddtionalFormat.RightBorderColor
    {
        get
        {
            CellFormat4 format = ((IExtendedFormat)this).IncludeBorder ? this : GetParentFormat();
            return format.GetRightBorderOColor();
        }
    }

    OColor IInternalAddtionalFormat.DiagonalBorderColor
    {
        get
        {
            CellFormat4 format = ((IExtendedFormat)this).IncludeBorder ? this : GetParentFormat();
            return format.GetDiagonalBorderOColor();
        }
    }

    /// <summary>
    /// The line style getters resolve through the parent record unless the border section is
    /// included.
    /// </summary>
    LineStyleType IInternalAddtionalFormat.LeftBorderLineStyle
    {
        get
        {
            CellFormat3 record = ((IExtendedFormat)this).IncludeBorder ? m_record : GetParentRecord();
            return record.GetLeftLineStyle();
        }
        set
        {
            IInternalAddtionalFormat format = this;
            if (format.LeftBorderLineStyle == value)
            {
                return;
            }
            ((IExtendedFormat)this).IncludeBorder = true;
            m_record.PrepareBorders(m_book);
            m_record.SetLeftLineStyle(value);
            format.LeftBorderColor.Refresh();
            MarkUnsaved();
        }
    }

    LineStyleType IInternalAddtionalFormat.RightBorderLineStyle
    {
        get
        {
            CellFormat3 record = ((IExtendedFormat)this).IncludeBorder ? m_record : GetParentRecord();
            return record.GetRightLineStyle();
        }
        set
        {
            IInternalAddtionalFormat format = this;
            if (format.RightBorderLineStyle == value)
            {
                return;
            }
            ((IExtendedFormat)this).IncludeBorder = true;
            m_record.PrepareBorders(m_book);
            m_record.SetRightLineStyle(value);
            format.RightBorderColor.Refresh();
            MarkUnsaved();
        }
    }

    LineStyleType IInternalAddtionalFormat.TopBorderLineStyle
    {
        get
        {
            CellFormat3 record = ((IExtendedFormat)this).IncludeBorder ? m_record : GetParentRecord();
            return record.GetTopLineStyle();
        }
        set
        {
            IInternalAddtionalFormat format = this;
            if (format.TopBorderLineStyle == value)
            {
                return;
            }
            ((IExtendedFormat)this).IncludeBorder = true;
            m_record.PrepareBorders(m_book);
            m_record.SetTopLineStyle(value);
            format.TopBorderColor.Refresh();
            MarkUnsaved();
        }
    }

    LineStyleType IInternalAddtionalFormat.BottomBorderLineStyle
    {
        get
        {
            CellFormat3 record = ((IExtendedFormat)this).IncludeBorder ? m_record : GetParentRecord();
            return record.GetBottomLineStyle();
        }
        set
        {
            IInternalAddtionalFormat format = this;
            if (format.BottomBorderLineStyle == value)
            {
                return;
            }
            ((IExtendedFormat)this).IncludeBorder = true;
            m_record.PrepareBorders(m_book);
            m_record.SetBottomLineStyle(value);
            format.BottomBorderColor.Refresh();
            MarkUnsaved();
        }
    }

    /// <summary>
    /// The up and down diagonals share one line style field in the record, so setting either style
    /// changes both.
    /// </summary>
    LineStyleType IInternalAddtionalFormat.DiagonalUpBorderLineStyle
    {
        get
        {
            CellFormat3 record = ((IExtendedFormat)this).IncludeBorder ? m_record : GetParentRecord();
            return (LineStyleType)record.GetDiagonalLineStyle();
        }
        set
        {
            IInternalAddtionalFormat format = this;
            if (format.DiagonalUpBorderLineStyle != value)
            {
                ((IExtendedFormat)this).IncludeBorder = true;
                m_record.SetDiagonalLineStyle((ushort)value);
                format.DiagonalBorderColor.Refresh();
                MarkUnsaved();
            }
            // Setting a diagonal style also makes that diagonal visible, even when the style was
            // already equal. For example, assigning the current style still sets DiagonalUp to
            // true if it was off.
            if (m_record.GetDiagonalUp())
            {
                return;
            }
            ((IExtendedFormat)this).IncludeBorder = true;
            m_record.SetDiagonalUp(true);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Mirrors DiagonalUpBorderLineStyle: it writes the shared diagonal style, then forces
    /// DiagonalDown on.
    /// </summary>
    LineStyleType IInternalAddtionalFormat.DiagonalDownBorderLineStyle
    {
        get
        {
            CellFormat3 record = ((IExtendedFormat)this).IncludeBorder ? m_record : GetParentRecord();
            return (LineStyleType)record.GetDiagonalLineStyle();
        }
        set
        {
            IInternalAddtionalFormat format = this;
            if (format.DiagonalDownBorderLineStyle != value)
            {
                ((IExtendedFormat)this).IncludeBorder = true;
                m_record.SetDiagonalLineStyle((ushort)value);
                format.DiagonalBorderColor.Refresh();
                MarkUnsaved();
            }
            if (m_record.GetDiagonalDown())
            {
                return;
            }
            ((IExtendedFormat)this).IncludeBorder = true;
            m_record.SetDiagonalDown(true);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// The visibility getters resolve through the parent record unless borders are included; the
    /// setters turn the border section on before writing.
    /// </summary>
    bool IInternalAddtionalFormat.DiagonalUpVisible
    {
        get
        {
            CellFormat3 record = ((IExtendedFormat)this).IncludeBorder ? m_record : GetParentRecord();
            return record.GetDiagonalUp();
        }
        set
        {
            if (((IInternalAddtionalFormat)this).DiagonalUpVisible == value)
            {
                return;
            }
            ((IExtendedFormat)this).IncludeBorder = true;
            m_record.SetDiagonalUp(value);
            MarkUnsaved();
        }
    }

    bool IInternalAddtionalFormat.DiagonalDownVisible
    {
        get
        {
            CellFormat3 record = ((IExtendedFormat)this).IncludeBorder ? m_record : GetParentRecord();
            return record.GetDiagonalDown();
        }
        set
        {
            if (((IInternalAddtionalFormat)this).DiagonalDownVisible == value)
            {
                return;
            }
            ((IExtendedFormat)this).IncludeBorder = true;
            m_record.SetDiagonalDown(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// No parent exists when the format is standalone and the record keeps no parent reference, or
    /// when the stored parent index equals the workbook's MaxXFCount. In all other cases the index
    /// is taken as a parent reference.
    /// </summary>
    public bool HasParentFormat()
    {
        if (m_standalone && !m_record.HasParentReference())
        {
            return false;
        }
        return GetXfIndex() != m_book.MaxXFCount;
    }

    public bool IsNoneKnownColor()
    {
        return ((IExtendedFormat)this).KnownColor == ExcelColors.None;
    }

    public bool IsBlackCustomKnownColor()
    {
        return ((IExtendedFormat)this).PatternKnownColor == ExcelColors.BlackCustom;
    }

    /// <summary>
    /// Falls back to this format's own record when there is no parent, so callers can read
    /// inherited values without a null check.
    /// </summary>
    private CellFormat3 GetParentRecord()
    {
        if (!HasParentFormat())
        {
            return m_record;
        }
        // The parent is looked up in the workbook by the stored parent index and cast to
        // CellFormat4; a different type there would throw InvalidCastException.
        return ((CellFormat4)m_book.GetExtFormat(GetXfIndex())).GetFormatRecord();
    }

    /// <summary>
    /// Like GetParentRecord, it returns this format itself when there is no parent.
    /// </summary>
    private CellFormat4 GetParentFormat()
    {
        if (!HasParentFormat())
        {
            return this;
        }
        return (CellFormat4)m_book.GetExtFormat(GetXfIndex());
    }

    /// <summary>
    /// The format table entry for the effective number format index, the same lookup as
    /// NumberFormatSettings.
    /// </summary>
    public CellRangeReference GetNumberFormatSettings()
    {
        int index = ((IExtendedFormat)this).NumberFormatIndex;
        return m_book.InnerFormats.GetFormat(index);
    }

    internal OColor GetBackgroundOColor()
    {
        return m_backgroundColor;
    }

    internal OColor GetForegroundOColor()
    {
        return m_foregroundColor;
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

    internal OColor GetDiagonalBorderOColor()
    {
        return m_diagonalBorderColor;
    }

    /// <summary>
    /// Every mutating member here calls this, and only the workbook-wide Saved flag changes.
    /// </summary>
    internal void MarkUnsaved()
    {
        m_book.Saved = false;
    }

    /// <summary>
    /// Null throws. The source is moved to this format's workbook and its record values are copied
    /// into this record; the color objects are not copied.
    /// </summary>
    public void ImportFormat(CellFormat4 format)
    {
        if (format == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.DecryptString("", 12));
        }
        format.m_book = m_book;
        m_record.CopyFrom(format.m_record);
    }

    /// <summary>
    /// Same as CreateCellFormat with registration, so the result may be a shared instance from the
    /// workbook's collection.
    /// </summary>
    public CellFormat4 CopyFormat()
    {
        return CreateCellFormat(true);
    }

    /// <summary>
    /// A format that is not a style (apply mode other than Style) is returned as is. For a style, a
    /// new format is created from it, switched to cell mode and given this style's own index as its
    /// parent index. When register is true, AddExtFormat's return value is used, which may be an
    /// existing equal format.
    /// </summary>
    internal CellFormat4 CreateCellFormat(bool register)
    {
        CellFormat4 format = this;
        if (format.GetFormatRecord().GetApplyMode() != CellFormat3.ApplyMode.Style)
        {
            return format;
        }
        format = m_book.CreateExtFormat((IExtendedFormat)format);
        format.GetFormatRecord().SetApplyMode(CellFormat3.ApplyMode.Cell);
        format.SetXfIndex(GetExtendedFormatIndex());
        if (register)
        {
            format = m_book.AddExtFormat(format);
        }
        return format;
    }

    /// <summary>
    /// For a non-style format CopyFormat already returns this format, and that is the result. For a
    /// style, each section the style does not include is filled from source into a clone of the new
    /// cell format and marked included there. The clone is registered only if at least one section
    /// was copied; otherwise the unmerged cell format from CopyFormat is returned.
    /// </summary>
    internal CellFormat4 MergeFormat(CellFormat4 source)
    {
        CellFormat3.ApplyMode mode = GetFormatRecord().GetApplyMode();
        CellFormat4 result = CopyFormat();
        if (mode != CellFormat3.ApplyMode.Style)
        {
            return result;
        }
        IExtendedFormat format = this;
        // The merge works on a clone so the format returned by CopyFormat, which may be shared, is
        // not changed.
        CellFormat4 merged = (CellFormat4)result.CloneObject();
        bool changed = false;
        if (!format.IncludeAlignment)
        {
            CopyAlignment(source, merged, false);
            ((IExtendedFormat)merged).IncludeAlignment = true;
            changed = true;
        }
        if (!format.IncludeBorder)
        {
            CopyBorders(source, merged, false);
            ((IExtendedFormat)merged).IncludeBorder = true;
            changed = true;
        }
        if (!format.IncludeFont)
        {
            CopyFont(source, merged, false);
            ((IExtendedFormat)merged).IncludeFont = true;
            changed = true;
        }
        if (!format.IncludeNumberFormat)
        {
            CopyNumberFormat(source, merged, false);
            ((IExtendedFormat)merged).IncludeNumberFormat = true;
            changed = true;
        }
        if (!format.IncludePatterns)
        {
            CopyPatterns(source, merged, false);
            ((IExtendedFormat)merged).IncludePatterns = true;
            changed = true;
        }
        if (!format.IncludeProtection)
        {
            CopyProtection(source, merged, false);
            ((IExtendedFormat)merged).IncludeProtection = true;
            changed = true;
        }
        if (changed)
        {
            result = m_book.InnerExtFormats.Register(merged);
        }
        return result;
    }

    /// <summary>
    /// Pulls the parent's values into this record for every section that is inherited, so the
    /// record mirrors what the format reports. With no parent, GetParentRecord and GetParentFormat
    /// return this format, and each step copies the record onto itself.
    /// </summary>
    internal void ApplyColorState()
    {
        IExtendedFormat format = this;
        CellFormat3 parent = GetParentRecord();
        if (!format.IncludeAlignment)
        {
            m_record.CopyAlignment(parent);
        }
        if (!format.IncludeBorder)
        {
            CopyBorderColors(GetParentFormat());
        }
        if (!format.IncludeFont)
        {
            m_record.SetFontIndex(parent.GetFontIndex());
        }
        if (!format.IncludeNumberFormat)
        {
            m_record.SetNumberFormatIndex(parent.GetNumberFormatIndex());
        }
        if (!format.IncludePatterns)
        {
            CopyPatternColors(GetParentFormat());
        }
        if (!format.IncludeProtection)
        {
            m_record.CopyProtection(parent);
        }
    }

    /// <summary>
    /// The border line styles in the record are copied along with all five border color objects; a
    /// null source throws.
    /// </summary>
    private void CopyBorderColors(CellFormat4 source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.DecryptString("", 5));
        }
        m_record.CopyBorders(source.m_record);
        m_topBorderColor.CopyFrom(source.m_topBorderColor, false);
        m_bottomBorderColor.CopyFrom(source.m_bottomBorderColor, false);
        m_leftBorderColor.CopyFrom(source.m_leftBorderColor, false);
        m_rightBorderColor.CopyFrom(source.m_rightBorderColor, false);
        m_diagonalBorderColor.CopyFrom(source.m_diagonalBorderColor, false);
    }

    private void CopyPatternColors(CellFormat4 source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.DecryptString("", 8));
        }
        m_record.CopyPatterns(source.m_record);
        // Color objects can still be null here while loading, because Parse may defer
        // InitializeColors to ApplyFormatState. In that case only the record bits are copied.
        if (m_backgroundColor == null && m_book.Loading)
        {
            return;
        }
        m_backgroundColor.CopyFrom(source.m_backgroundColor, false);
        m_foregroundColor.CopyFrom(source.m_foregroundColor, false);
    }

    public void BeginUpdate()
    {
    }

    public void EndUpdate()
    {
    }

    /// <summary>
    /// The base constructor runs first, then the workbook is found, because Parse reads m_book.
    /// This overload builds a new empty extended-format record from the record factory. The values
    /// 700 and 400 are the usual bold and normal font weights.
    /// </summary>
    internal CellFormat4(ApplicationHost application, object parent)
        : base(application, parent)
    {
        m_boldWeight = 700;
        m_normalWeight = 400;
        FindWorkbook();
        m_record = (CellFormat3)RecordFactory.CreateRecord(TBIFFRecord.ExtendedFormat);
        Parse(m_record);
    }

    /// <summary>
    /// Chains to the basic constructor, which parses a fresh record, and then hands the data to
    /// Parse.
    /// </summary>
    private CellFormat4(ApplicationHost application, object parent, FormatRecordData data)
        : this(application, parent)
    {
        Parse(data);
    }

    /// <summary>
    /// The two list overloads first parse a fresh record, then replace it with the record at the
    /// given position.
    /// </summary>
    internal CellFormat4(ApplicationHost application, object parent, BiffRecordRaw[] records, int position)
        : this(application, parent)
    {
        Parse(records, position);
    }

    internal CellFormat4(ApplicationHost application, object parent, List<BiffRecordRaw> records, int position)
        : this(application, parent)
    {
        Parse(records, position);
    }

    internal CellFormat4(ApplicationHost application, object parent, CellFormat3 record)
        : this(application, parent, record, true)
    {
    }

    /// <summary>
    /// When initializeColors is false, Parse may leave the color objects unset during loading;
    /// ApplyFormatState then creates them.
    /// </summary>
    internal CellFormat4(ApplicationHost application, object parent, CellFormat3 record, bool initializeColors)
        : base(application, parent)
    {
        m_boldWeight = 700;
        m_normalWeight = 400;
        FindWorkbook();
        Parse(record, initializeColors);
    }

    /// <summary>
    /// The workbook is searched among the parents; a format with no workbook above it throws.
    /// </summary>
    private void FindWorkbook()
    {
        m_book = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        if (m_book == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.DecryptString("", 10));
        }
    }

    internal void Parse(FormatRecordData data)
    {
    }

    internal void Parse(IList<BiffRecordRaw> records, int position)
    {
        if (records == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.DecryptString("", 1));
        }
        // Only positions 0 to Count-1 are accepted; for a list of 3 that is 0, 1 or 2. The record
        // at that position is cast to CellFormat3, and any other record type throws
        // InvalidCastException.
        if (position < 0 || position > records.Count - 1)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.DecryptString("", 1), RecordTableEnumerator.DecryptString("", 1));
        }
        Parse((CellFormat3)records[position]);
    }

    internal void Parse(CellFormat3 record)
    {
        Parse(record, true);
    }

    [CLSCompliant(false)]
    protected void Parse(CellFormat3 record, bool initializeColors)
    {
        m_record = record;
        // A font index above the workbook's font count throws.
        if (m_record.GetFontIndex() > m_book.InnerFonts.Count)
        {
            throw new ApplicationException(RecordTableEnumerator.DecryptString("", 8));
        }
        // The format's index is set to the current count of extended formats, which is its
        // position once it is appended next.
        SetExtendedFormatIndex((ushort)m_book.InnerExtFormats.Count);
        // Color creation is deferred only while loading a 97-2003 workbook, when the caller passed
        // false, the format inherits its patterns and a parent exists; ApplyFormatState finishes
        // the job later.
        if (!initializeColors && m_book.Loading && m_book.Version == ExcelVersion.Version97to2003
            && !((IExtendedFormat)this).IncludePatterns && HasParentFormat())
        {
            return;
        }
        InitializeColors();
    }

    /// <summary>
    /// For a 97-2003 workbook, this runs for inheriting formats that have a parent. The parent is
    /// resolved before the early returns.
    /// </summary>
    internal void ApplyFormatState()
    {
        CellFormat4 parent = GetParentFormat();
        if (m_book.Version != ExcelVersion.Version97to2003)
        {
            return;
        }
        if (((IExtendedFormat)this).IncludePatterns)
        {
            return;
        }
        if (!HasParentFormat())
        {
            return;
        }
        // When the record's own color indexes differ from the parent's colors, the format is
        // treated as having its own patterns.
        if ((ushort)parent.GetKnownColor() != m_record.GetBackgroundColorIndex()
            || (ushort)parent.GetPatternKnownColor() != m_record.GetForegroundColorIndex())
        {
            // Setting IncludePatterns outside of loading copies the parent's pattern colors over
            // this record, so the record's foreground and background indexes are saved beforehand
            // and restored afterwards.
            ushort foreground = m_record.GetForegroundColorIndex();
            ushort background = m_record.GetBackgroundColorIndex();
            ((IExtendedFormat)this).IncludePatterns = true;
            m_record.SetForegroundColorIndex(foreground);
            m_record.SetBackgroundColorIndex(background);
        }
        // Color objects are built from the record's final indexes in every case that reaches this
        // line.
        InitializeColors();
    }

    /// <summary>
    /// Each call replaces all seven color objects with new ones read from the record's current
    /// indexes and hooks their change events. The objects they replace are dropped.
    /// </summary>
    protected void InitializeColors()
    {
        m_backgroundColor = new OColor((ExcelColors)m_record.GetBackgroundColorIndex());
        m_backgroundColor.AfterChange += OnBackgroundColorChanged;
        m_foregroundColor = new OColor((ExcelColors)m_record.GetForegroundColorIndex());
        m_foregroundColor.AfterChange += OnForegroundColorChanged;
        m_topBorderColor = new OColor((ExcelColors)m_record.GetTopBorderColorIndex());
        m_topBorderColor.AfterChange += OnTopBorderColorChanged;
        m_bottomBorderColor = new OColor((ExcelColors)m_record.GetBottomBorderColorIndex());
        m_bottomBorderColor.AfterChange += OnBottomBorderColorChanged;
        m_leftBorderColor = new OColor((ExcelColors)m_record.GetLeftBorderColorIndex());
        m_leftBorderColor.AfterChange += OnLeftBorderColorChanged;
        m_rightBorderColor = new OColor((ExcelColors)m_record.GetRightBorderColorIndex());
        m_rightBorderColor.AfterChange += OnRightBorderColorChanged;
        m_diagonalBorderColor = new OColor((ExcelColors)m_record.GetDiagonalBorderColorIndex());
        m_diagonalBorderColor.AfterChange += OnDiagonalBorderColorChanged;
    }

    /// <summary>
    /// Each handler writes the color's known-color index back into the matching record field,
    /// keeping the record in step with the color objects.
    /// </summary>
    private void OnBackgroundColorChanged()
    {
        m_record.SetBackgroundColorIndex((ushort)m_backgroundColor.GetKnownColor(m_book));
    }

    private void OnForegroundColorChanged()
    {
        m_record.SetForegroundColorIndex((ushort)m_foregroundColor.GetKnownColor(m_book));
    }

    private void OnTopBorderColorChanged()
    {
        m_record.SetTopBorderColorIndex((ushort)m_topBorderColor.GetKnownColor(m_book));
    }

    private void OnBottomBorderColorChanged()
    {
        m_record.SetBottomBorderColorIndex((ushort)m_bottomBorderColor.GetKnownColor(m_book));
    }

    private void OnLeftBorderColorChanged()
    {
        m_record.SetLeftBorderColorIndex((ushort)m_leftBorderColor.GetKnownColor(m_book));
    }

    private void OnRightBorderColorChanged()
    {
        m_record.SetRightBorderColorIndex((ushort)m_rightBorderColor.GetKnownColor(m_book));
    }

    private void OnDiagonalBorderColorChanged()
    {
        m_record.SetDiagonalBorderColorIndex((ushort)m_diagonalBorderColor.GetKnownColor(m_book));
    }

    /// <summary>
    /// A clone of the record is serialized, so the live record is left unchanged. The effective,
    /// possibly inherited, fill colors are written into the clone's color indexes, and
    /// PrepareRecord fills its unset sections from format 0.
    /// </summary>
    public void Serialize(RecordArrayList records)
    {
        CellFormat3 record = (CellFormat3)m_record.Clone();
        record.SetBackgroundColorIndex((ushort)((IExtendedFormat)this).KnownColor);
        record.SetForegroundColorIndex((ushort)((IExtendedFormat)this).PatternKnownColor);
        PrepareRecord(record);
        records.AddRecord(record);
    }

    /// <summary>
    /// Format 0 supplies the default values. Records with a nonzero parent index are left alone
    /// when they have a parent or their own index is 20 or less. For example, a format with parent
    /// index 0 is always filled, while a parentless standalone format with parent index 5 and index
    /// 30 is filled too. The raw record flags are tested here, not the inverted Include properties.
    /// </summary>
    protected void PrepareRecord(CellFormat3 record)
    {
        CellFormat4 defaultFormat = (CellFormat4)m_book.GetExtFormat(0);
        CellFormat3 defaultRecord = defaultFormat.m_record;
        if (GetXfIndex() != 0 && (HasParentFormat() || m_index <= 20))
        {
            return;
        }
        if (!record.GetAlignmentFlag())
        {
            record.CopyAlignment(defaultRecord);
        }
        if (!record.GetBorderFlag())
        {
            record.CopyBorders(defaultRecord);
        }
        if (!record.GetProtectionFlag())
        {
            record.CopyProtection(defaultRecord);
        }
        if (!record.GetFontFlag())
        {
            record.SetFontIndex(defaultRecord.GetFontIndex());
        }
        if (!record.GetNumberFormatFlag())
        {
            record.SetNumberFormatIndex(defaultRecord.GetNumberFormatIndex());
        }
        if (!record.GetPatternFlag())
        {
            record.CopyPatterns(defaultRecord);
        }
    }

    public int CompareTo(object obj)
    {
        // Any argument that is not a CellFormat4, including null, throws ArgumentException.
        if (!(obj is CellFormat4))
        {
            throw new ArgumentException(RecordTableEnumerator.DecryptString("", 13), RecordTableEnumerator.DecryptString("", 13));
        }
        CellFormat4 other = (CellFormat4)obj;
        return CompareRecords(other);
    }

    /// <summary>
    /// PrepareRecord runs on both live records first, so comparing can change them. The record
    /// bytes are then compared in order; when one is a prefix of the other, the shorter sorts
    /// first. For example, bytes 1,2 against 1,2,3 give -1.
    /// </summary>
    public int CompareRecords(CellFormat4 other)
    {
        PrepareRecord(m_record);
        other.PrepareRecord(other.m_record);
        byte[] data = m_record.Data;
        byte[] otherData = other.m_record.Data;
        int length = Math.Min(data.Length, otherData.Length);
        for (int i = 0; i < length; i++)
        {
            int result = data[i].CompareTo(otherData[i]);
            if (result != 0)
            {
                return result;
            }
        }
        return data.Length - otherData.Length;
    }

    /// <summary>
    /// Returns only 0 or 1, so it tells equal from unequal and gives no ordering. Gradients are
    /// compared first; a missing gradient here against a present one yields 1. The fill color
    /// objects come next, compared with ==, and the record data last.
    /// </summary>
    public int CompareFormat(CellFormat4 other)
    {
        int result;
        if (m_gradient != null)
        {
            result = m_gradient.CompareTo(other.GetGradient());
        }
        else
        {
            result = other.GetGradient() == null ? 0 : 1;
        }
        if (result == 0)
        {
            result = (m_backgroundColor == other.m_backgroundColor && m_foregroundColor == other.m_foregroundColor) ? 0 : 1;
        }
        if (result != 0)
        {
            return 1;
        }
        if (m_record.CompareData(other.m_record) == 0)
        {
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// The hash combines the record's hash with the gradient's when one is present.
    /// </summary>
    public override int GetHashCode()
    {
        if (m_gradient == null)
        {
            return m_record.GetHashCode();
        }
        return m_record.GetHashCode() ^ m_gradient.GetHashCode();
    }

    /// <summary>
    /// Equality means CompareFormat returns 0; anything that is not a CellFormat4 is unequal.
    /// </summary>
    public override bool Equals(object obj)
    {
        CellFormat4 other = obj as CellFormat4;
        if (other == null)
        {
            return false;
        }
        return CompareFormat(other) == 0;
    }

    /// <summary>
    /// Copies all six sections in a fixed order. When resetSource is true, each section is switched
    /// back to inherited on the source once it has been copied.
    /// </summary>
    public static void CopyAll(CellFormat4 source, CellFormat4 destination, bool resetSource)
    {
        CopyAlignment(source, destination, resetSource);
        CopyBorders(source, destination, resetSource);
        CopyFont(source, destination, resetSource);
        CopyNumberFormat(source, destination, resetSource);
        CopyPatterns(source, destination, resetSource);
        CopyProtection(source, destination, resetSource);
    }

    /// <summary>
    /// Values are read and written through the interface properties. Each setter turns alignment on
    /// in the destination and keeps indent and rotation exclusive, so a nonzero source rotation set
    /// after the indent leaves the indent at 0.
    /// </summary>
    private static void CopyAlignment(CellFormat4 source, CellFormat4 destination, bool resetSource)
    {
        IExtendedFormat from = source;
        IExtendedFormat to = destination;
        to.VerticalAlignment = from.VerticalAlignment;
        to.HorizontalAlignment = from.HorizontalAlignment;
        to.WrapText = from.WrapText;
        to.IndentLevel = from.IndentLevel;
        to.Rotation = from.Rotation;
        to.ReadingOrder = from.ReadingOrder;
        if (resetSource)
        {
            from.IncludeAlignment = false;
        }
    }

    /// <summary>
    /// Line styles and diagonal bits are written straight into the destination record without
    /// switching its border section on. The color objects are then copied through the interface,
    /// which picks each side's own or inherited color.
    /// </summary>
    private static void CopyBorders(CellFormat4 source, CellFormat4 destination, bool resetSource)
    {
        destination.GetFormatRecord().SetBottomLineStyle(source.GetFormatRecord().GetBottomLineStyle());
        destination.GetFormatRecord().SetLeftLineStyle(source.GetFormatRecord().GetLeftLineStyle());
        destination.GetFormatRecord().SetRightLineStyle(source.GetFormatRecord().GetRightLineStyle());
        destination.GetFormatRecord().SetTopLineStyle(source.GetFormatRecord().GetTopLineStyle());
        destination.GetFormatRecord().SetDiagonalUp(source.GetFormatRecord().GetDiagonalUp());
        destination.GetFormatRecord().SetDiagonalDown(source.GetFormatRecord().GetDiagonalDown());
        destination.GetFormatRecord().SetDiagonalLineStyle(source.GetFormatRecord().GetDiagonalLineStyle());
        IInternalAddtionalFormat from = source;
        IInternalAddtionalFormat to = destination;
        to.TopBorderColor.CopyFrom(from.TopBorderColor, true);
        to.BottomBorderColor.CopyFrom(from.BottomBorderColor, true);
        to.LeftBorderColor.CopyFrom(from.LeftBorderColor, true);
        to.RightBorderColor.CopyFrom(from.RightBorderColor, true);
        to.DiagonalBorderColor.CopyFrom(from.DiagonalBorderColor, true);
        if (resetSource)
        {
            ((IExtendedFormat)source).IncludeBorder = false;
        }
    }

    /// <summary>
    /// Copies the effective font index through SetFormatIndex, which turns the destination's font
    /// section on when the index differs.
    /// </summary>
    private static void CopyFont(CellFormat4 source, CellFormat4 destination, bool resetSource)
    {
        destination.SetFormatIndex(source.GetFormatIndex());
        if (resetSource)
        {
            ((IExtendedFormat)source).IncludeFont = false;
        }
    }

    /// <summary>
    /// The format is copied as a string, so it goes through the NumberFormat setter's culture check
    /// and FindOrCreate on the destination's workbook.
    /// </summary>
    private static void CopyNumberFormat(CellFormat4 source, CellFormat4 destination, bool resetSource)
    {
        ((IExtendedFormat)destination).NumberFormat = ((IExtendedFormat)source).NumberFormat;
        if (resetSource)
        {
            ((IExtendedFormat)source).IncludeNumberFormat = false;
        }
    }

    /// <summary>
    /// Both fill colors are copied before the pattern. The FillPattern setter returns early when
    /// the pattern already matches, and when the pattern is none it resets the colors it just
    /// copied.
    /// </summary>
    private static void CopyPatterns(CellFormat4 source, CellFormat4 destination, bool resetSource)
    {
        destination.GetOColor().CopyFrom(source.GetOColor(), true);
        destination.GetPatternOColor().CopyFrom(source.GetPatternOColor(), true);
        ((IExtendedFormat)destination).FillPattern = ((IExtendedFormat)source).FillPattern;
        if (resetSource)
        {
            ((IExtendedFormat)source).IncludePatterns = false;
        }
    }

    /// <summary>
    /// Locked turns the destination's protection section on when it changes; FormulaHidden is
    /// written without any flag change.
    /// </summary>
    private static void CopyProtection(CellFormat4 source, CellFormat4 destination, bool resetSource)
    {
        ((IExtendedFormat)destination).FormulaHidden = ((IExtendedFormat)source).FormulaHidden;
        ((IExtendedFormat)destination).Locked = ((IExtendedFormat)source).Locked;
        if (resetSource)
        {
            ((IExtendedFormat)source).IncludeProtection = false;
        }
    }

    /// <summary>
    /// Copies this format's own seven color objects from the source's own objects, with no
    /// inheritance applied.
    /// </summary>
    protected void CopyColors(CellFormat4 source)
    {
        m_backgroundColor.CopyFrom(source.m_backgroundColor, false);
        m_foregroundColor.CopyFrom(source.m_foregroundColor, false);
        m_topBorderColor.CopyFrom(source.m_topBorderColor, false);
        m_bottomBorderColor.CopyFrom(source.m_bottomBorderColor, false);
        m_leftBorderColor.CopyFrom(source.m_leftBorderColor, false);
        m_rightBorderColor.CopyFrom(source.m_rightBorderColor, false);
        m_diagonalBorderColor.CopyFrom(source.m_diagonalBorderColor, false);
    }

    /// <summary>
    /// The format itself is passed as the parent, so the clone is reparented under the original.
    /// </summary>
    public object CloneObject()
    {
        return CloneWithParent(this);
    }

    public CellFormat4 CloneWithParent(object parent)
    {
        // MemberwiseClone shares every reference, so the record, gradient and colors are replaced
        // with the clone's own below. The index 65535 marks the clone as not yet placed in the
        // list.
        CellFormat4 clone = MemberwiseClone() as CellFormat4;
        clone.m_record = m_record.Clone() as CellFormat3;
        clone.SetExtendedFormatIndex(65535);
        if (parent != clone.Parent)
        {
            clone.SetParent(parent);
            clone.FindWorkbook();
        }
        if (clone.m_gradient != null)
        {
            clone.m_gradient = m_gradient.Clone(clone);
        }
        // A parentless original keeps the no-parent index in the clone, using the MaxXFCount of
        // the clone's workbook, which can differ after reparenting.
        if (GetXfIndex() == m_book.MaxXFCount)
        {
            clone.SetXfIndex(clone.m_book.MaxXFCount);
        }
        // New color objects are created so their change handlers write into the clone's record
        // rather than the original's; their values are then copied over.
        clone.InitializeColors();
        clone.m_backgroundColor.CopyFrom(m_backgroundColor, false);
        clone.m_foregroundColor.CopyFrom(m_foregroundColor, false);
        clone.m_topBorderColor.CopyFrom(m_topBorderColor, false);
        clone.m_bottomBorderColor.CopyFrom(m_bottomBorderColor, false);
        clone.m_leftBorderColor.CopyFrom(m_leftBorderColor, false);
        clone.m_rightBorderColor.CopyFrom(m_rightBorderColor, false);
        clone.m_diagonalBorderColor.CopyFrom(m_diagonalBorderColor, false);
        return clone;
    }

    object ICloneParent.Clone(object parent)
    {
        return CloneWithParent(parent);
    }

    /// <summary>
    /// After this call the format is unusable: any member that touches the record or a color throws
    /// NullReferenceException.
    /// </summary>
    public void ReleaseResources()
    {
        m_record = null;
        m_backgroundColor = null;
        m_foregroundColor = null;
        m_topBorderColor = null;
        m_bottomBorderColor = null;
        m_leftBorderColor = null;
        m_rightBorderColor = null;
        m_diagonalBorderColor = null;
        Dispose();
    }

    /// <summary>
    /// Disposal only suppresses finalization; the references are released by ReleaseResources.
    /// </summary>
    void IDisposable.Dispose()
    {
        GC.SuppressFinalize(this);
    }
}
