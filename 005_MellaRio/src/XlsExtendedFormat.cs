/*
 * Wraps one extended-format record of a workbook and exposes its alignment, border, font, number
 * format, fill and protection attributes, reading each attribute group either from its own record
 * or, when that group is not included, from the parent format whose index GetXfIndex holds.
 * IsSharedXf decides whether such a parent exists, and GetReferenceRecord and GetReferenceFormat
 * return whichever record or format currently holds the values. When a shared format switches an
 * Include flag on outside loading, the setter first copies the parent's values into the own
 * record, so readings stay the same at the moment of the switch. CreateColorObjects builds seven
 * OColor objects from record indexes, and their AfterChange handlers write the indexes back into
 * the record. Most property setters call MarkUnsaved to clear workbook.Saved, and Serialize,
 * CompareTo and ApplyFormat fill in missing groups before they write, compare or intern a record.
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

/// <summary>
/// Represents an Extended format record
/// </summary>
internal partial class XlsExtendedFormat : XlsObject, IInternalAddtionalFormat, IComparable, ICloneParent, IExtendIndex, IDisposable
{
    /// <summary>
    /// IsSharedXf reads this flag: when it is true and the record's aejn() returns false, the
    /// format counts as not shared, whatever its parent index is.
    /// </summary>
    internal void SetFormatOwned(bool value)
    {
        isFormatOwned = value;
    }

    /// <summary>
    /// Gets the font index, taken from the parent style when the font is not included.
    /// </summary>
    public int GetFontIndex()
    {
        // When the font group is not included, the font index comes from the parent record, so a
        // shared format with no own font reports its style's font.
        if (!((IExtendedFormat)this).IncludeFont)
            return GetReferenceRecord().aejc();
        return formatRecord.aejc();
    }

    /// <summary>
    /// Returns early when the resolved index already matches. Otherwise switching IncludeFont on
    /// first copies the parent's font index into the own record if the format is shared and the
    /// workbook is not loading, and then the new value overwrites it.
    /// </summary>
    public void SetFontIndex(int value)
    {
        if (GetFontIndex() == value)
            return;
        ((IExtendedFormat)this).IncludeFont = true;
        formatRecord.aejd((ushort)value);
        MarkUnsaved();
    }

    /// <summary>
    /// Position of this format in the workbook's format list, set from the collection count in
    /// CopyFrom and reset to 65535 by Clone.
    /// </summary>
    int IExtendIndex.ExtendedFormatIndex
    {
        get
        {
            return GetExtFormatIndex();
        }
    }

    /// <summary>
    /// Gets or sets the number format index.
    /// </summary>
    int IExtendedFormat.NumberFormatIndex
    {
        // Follows the same resolution rule as the font: the parent record supplies the index
        // unless IncludeNumberFormat is on.
        get
        {
            if (!((IExtendedFormat)this).IncludeNumberFormat)
                return GetReferenceRecord().aeje();
            return formatRecord.aeje();
        }
        // An index that workbook.InnerFormats.auip rejects throws ArgumentOutOfRangeException
        // before anything changes. An index equal to the current one leaves the record untouched
        // but still marks the workbook unsaved.
        set
        {
            if (!workbook.InnerFormats.auip(value))
                throw new ArgumentOutOfRangeException();

            IExtendedFormat format = this;
            if (format.NumberFormatIndex != value)
            {
                format.IncludeNumberFormat = true;
                formatRecord.aejf((ushort)value);
            }
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Gets or sets the type of the pattern.
    /// </summary>
    ExcelPatternType IExtendedFormat.FillPattern
    {
        get
        {
            if (!((IExtendedFormat)this).IncludePatterns)
                return (ExcelPatternType)GetReferenceRecord().aekk();
            return (ExcelPatternType)formatRecord.aekk();
        }
        // Setting the current value is a no-op. Any other value switches the patterns group on
        // before the record is written.
        set
        {
            IExtendedFormat format = this;
            if (format.FillPattern == value)
                return;
            format.IncludePatterns = true;
            // A None fill also resets both colors. These two setters may store pattern value 1
            // when the pattern is zero, but the write below runs afterwards and puts the requested
            // value back.
            if (value == ExcelPatternType.None)
            {
                format.KnownColor = ExcelColors.None;
                format.PatternKnownColor = ExcelColors.BlackCustom;
            }
            formatRecord.aejs((ushort)value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// These Get/Set pairs only forward to the explicit IExtendedFormat color properties, so they
    /// resolve through the parent and trigger the same side effects.
    /// </summary>
    public ExcelColors GetNoneKnownColor()
    {
        return ((IExtendedFormat)this).KnownColor;
    }

    public void SetNoneKnownColor(ExcelColors value)
    {
        ((IExtendedFormat)this).KnownColor = value;
    }

    public Color GetRawColor()
    {
        return ((IExtendedFormat)this).Color;
    }

    public void SetRawColor(Color value)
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
    /// Gets or sets horizontal alignment for cell content.
    /// </summary>
    HorizontalAlignType IExtendedFormat.HorizontalAlignment
    {
        get
        {
            // The record chosen follows IncludeAlignment, so an alignment that is not included
            // comes from the parent style.
            XlsFormatRecord record = ((IExtendedFormat)this).IncludeAlignment ? formatRecord : GetReferenceRecord();
            return record.aeki();
        }
        set
        {
            IExtendedFormat format = this;
            if (format.HorizontalAlignment == value)
                return;
            format.IncludeAlignment = true;
            formatRecord.aejj(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Gets or sets indent level for the cell.
    /// </summary>
    int IExtendedFormat.IndentLevel
    {
        // Reads the own record directly, unlike HorizontalAlignment, so the value is not resolved
        // through the parent.
        get
        {
            return formatRecord.aejr();
        }
        // Values above workbook.MaxIndent throw ArgumentOutOfRangeException, and an equal value
        // returns without changes. Indent and rotation exclude each other: a nonzero indent writes
        // rotation 0, and the Rotation setter writes indent 0 in turn.
        set
        {
            IExtendedFormat format = this;
            if (format.IndentLevel == value)
                return;
            if (value > workbook.MaxIndent)
                throw new ArgumentOutOfRangeException();
            format.IncludeAlignment = true;
            formatRecord.aejj((byte)value);
            // An indented cell loses its rotation.
            if (value != 0)
                formatRecord.aejm((ushort)0);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Gets or sets whether formula cell is hidden.
    /// </summary>
    bool IExtendedFormat.FormulaHidden
    {
        // Both accessors use the own record only. This setter does not switch IncludeProtection
        // on, whereas the Locked setter does.
        get
        {
            return formatRecord.aeji();
        }
        set
        {
            formatRecord.aeje(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Gets or sets whether cell is locked.
    /// </summary>
    bool IExtendedFormat.Locked
    {
        get
        {
            return formatRecord.aejg();
        }
        // An unchanged value returns early. Otherwise protection is included first, which copies
        // the parent's protection into the own record for a shared format outside loading, and
        // then the lock bit is written.
        set
        {
            IExtendedFormat format = this;
            if (format.Locked == value)
                return;
            format.IncludeProtection = true;
            formatRecord.aejh(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Indicates whether the last row of paragraph is the last row of cell
    /// </summary>
    bool IExtendedFormat.JustifyLast
    {
        // Reads and writes the own record only; no Include flag is changed.
        get
        {
            return formatRecord.aejq();
        }
        set
        {
            formatRecord.aeji(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Gets or sets the number format which is represented by the current format.
    /// </summary>
    string IExtendedFormat.NumberFormat
    {
        // Looks up the resolved index in the workbook's format table and returns an empty string
        // when no entry exists for it.
        get
        {
            int index = ((IExtendedFormat)this).NumberFormatIndex;
            if (workbook.InnerFormats.auim(index) != null)
            {
                return workbook.InnerFormats.auim(index).__nd4735e3a265e16eee03f5971();
            }
            return "";
        }
        // The text is resolved to an index by workbook.InnerFormats.auir and stored through
        // NumberFormatIndex, so it gets that setter's range check and include handling.
        set
        {
            CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
            if (currentCulture.Parent.Name == "en")
            {
                char[] temp = value.ToCharArray();
                for (int i = 0; i < temp.Length; i++)
                {
                    if (temp[i].Equals('.'))
                        temp[i] = ',';
                    else if (temp[i].Equals(','))
                        temp[i] = '.';
                }
                value = new string(temp);
            }
            ((IExtendedFormat)this).NumberFormatIndex = (ushort)workbook.InnerFormats.auir(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Identical to NumberFormat in both directions: no separate local form is kept.
    /// </summary>
    string IExtendedFormat.NumberFormatLocal
    {
        get
        {
            return ((IExtendedFormat)this).NumberFormat;
        }
        set
        {
            ((IExtendedFormat)this).NumberFormat = value;
        }
    }

    /// <summary>
    /// Gets the number format settings.
    /// </summary>
    INumberFormat IExtendedFormat.NumberFormatSettings
    {
        // Returns whatever auim gives for the resolved index, which NumberFormat treats as
        // possibly null.
        get
        {
            return workbook.InnerFormats.auim(((IExtendedFormat)this).NumberFormatIndex);
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether data in the cell should be shrinked to 
    /// fit to the cell size.
    /// </summary>
    bool IExtendedFormat.ShrinkToFit
    {
        get
        {
            return formatRecord.aejd();
        }
        // An unchanged value returns early. Otherwise the alignment group is included before the
        // flag is written, like the other alignment setters.
        set
        {
            IExtendedFormat format = this;
            if (value == format.ShrinkToFit)
                return;
            format.IncludeAlignment = true;
            formatRecord.aejs(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether text should wrap in the cell.
    /// </summary>
    bool IExtendedFormat.WrapText
    {
        get
        {
            return formatRecord.aejp();
        }
        // Same pattern as ShrinkToFit: a change includes the alignment group first, so the other
        // alignment values are copied from the parent before this one changes.
        set
        {
            IExtendedFormat format = this;
            if (format.WrapText == value)
                return;
            format.IncludeAlignment = true;
            formatRecord.aejf(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Gets or sets vertical alignment for cell content.
    /// </summary>
    VerticalAlignType IExtendedFormat.VerticalAlignment
    {
        get
        {
            // Resolved like HorizontalAlignment: the parent record is used while alignment is not
            // included.
            XlsFormatRecord record = ((IExtendedFormat)this).IncludeAlignment ? formatRecord : GetReferenceRecord();
            return record.aekn();
        }
        set
        {
            IExtendedFormat format = this;
            if (format.VerticalAlignment == value)
                return;
            format.IncludeAlignment = true;
            formatRecord.aejj(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Gets or sets whether an XF includes the Alignment attributes from the parent cell style.
    /// </summary>
    bool IExtendedFormat.IncludeAlignment
    {
        // For a format that IsSharedXf reports as not shared, the stored bit has the opposite
        // sense and is inverted here. Each of the six Include getters follows this rule. For
        // example, a non-shared format whose aejz() bit is false reports IncludeAlignment as true.
        get
        {
            bool bRes = formatRecord.aejz();
            if (!IsSharedXf())
                return !bRes;
            return bRes;
        }
        set
        {
            // A non-shared format has no parent to copy from, so only the inverted bit is stored,
            // even when the value is unchanged.
            if (!IsSharedXf())
            {
                formatRecord.aejt(!value);
                MarkUnsaved();
                return;
            }
            if (((IExtendedFormat)this).IncludeAlignment == value)
                return;
            // Copying the parent's alignment into the own record before the bit flips keeps every
            // alignment reading the same. While the workbook is loading the copy is skipped, so
            // record values read from the file are kept.
            if (value && !workbook.Loading)
            {
                XlsFormatRecord reference = GetReferenceRecord();
                formatRecord.aeji(reference);
            }
            formatRecord.aejt(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Gets or sets whether an XF includes the border attributes from the parent cell style.
    /// </summary>
    bool IExtendedFormat.IncludeBorder
    {
        // Same inversion rule as IncludeAlignment, applied to the border bit.
        get
        {
            bool bRes = formatRecord.aeka();
            if (!IsSharedXf())
                return !bRes;
            return bRes;
        }
        set
        {
            if (!IsSharedXf())
            {
                formatRecord.aejz(!value);
                MarkUnsaved();
                return;
            }
            if (((IExtendedFormat)this).IncludeBorder == value)
                return;
            // Borders are copied through CopyBorderFrom so that the five border color objects
            // follow the parent as well as the record fields.
            if (value && !workbook.Loading)
            {
                XlsExtendedFormat reference = GetReferenceFormat();
                CopyBorderFrom(reference);
            }
            formatRecord.aejz(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Gets or sets whether an XF includes the Font attribute from the parent cell style.     
    /// </summary>
    bool IExtendedFormat.IncludeFont
    {
        get
        {
            // Same inversion rule as IncludeAlignment, applied to the font bit.
            bool bRes = formatRecord.aejy();
            if (!IsSharedXf())
                return !bRes;
            return bRes;
        }
        set
        {
            if (!IsSharedXf())
            {
                formatRecord.aejy(!value);
                MarkUnsaved();
                return;
            }
            if (((IExtendedFormat)this).IncludeFont == value)
                return;
            // Only the font index needs copying: the parent's index is written into the own record
            // before the font is included.
            if (value && !workbook.Loading)
            {
                formatRecord.aejd(GetReferenceRecord().aejc());
            }
            formatRecord.aejy(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Gets or sets whether an XF includes the Number Format attribute from the parent cell style.
    /// </summary>
    bool IExtendedFormat.IncludeNumberFormat
    {
        get
        {
            // Same inversion rule as IncludeAlignment, applied to the number-format bit.
            bool bRes = formatRecord.aejx();
            if (!IsSharedXf())
                return !bRes;
            return bRes;
        }
        set
        {
            if (!IsSharedXf())
            {
                formatRecord.aejm(!value);
                MarkUnsaved();
                return;
            }
            if (((IExtendedFormat)this).IncludeNumberFormat == value)
                return;
            // The parent's number-format index is copied into the own record before the group is
            // included, so the format shown does not change.
            if (value && !workbook.Loading)
            {
                formatRecord.aejf(GetReferenceRecord().aeje());
            }
            formatRecord.aejm(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Gets or sets whether an XF includes the Cell Patterns attribute from the parent cell style.
    /// </summary>
    bool IExtendedFormat.IncludePatterns
    {
        get
        {
            // Same inversion rule as IncludeAlignment, applied to the patterns bit.
            bool bRes = formatRecord.aejl();
            if (!IsSharedXf())
                return !bRes;
            return bRes;
        }
        set
        {
            if (!IsSharedXf())
            {
                formatRecord.aejv(!value);
                MarkUnsaved();
                return;
            }
            if (((IExtendedFormat)this).IncludePatterns == value)
                return;
            // CopyPatternsFrom copies the fill fields and both the text and pattern color objects
            // from the parent before the group is included.
            if (value && !workbook.Loading)
            {
                XlsExtendedFormat reference = GetReferenceFormat();
                CopyPatternsFrom(reference);
            }
            formatRecord.aejv(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Gets or sets whether an XF includes the Cell Protection attribute from the parent cell style.
    /// </summary>
    bool IExtendedFormat.IncludeProtection
    {
        get
        {
            // Same inversion rule as IncludeAlignment, applied to the protection bit.
            bool bRes = formatRecord.aekb();
            if (!IsSharedXf())
                return !bRes;
            return bRes;
        }
        set
        {
            if (!IsSharedXf())
            {
                formatRecord.aekc(!value);
                MarkUnsaved();
                return;
            }
            if (((IExtendedFormat)this).IncludeProtection == value)
                return;
            // The parent's protection fields are copied into the own record before the group is
            // included.
            if (value && !workbook.Loading)
            {
                XlsFormatRecord reference = GetReferenceRecord();
                formatRecord.aekc(reference);
            }
            formatRecord.aekc(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Gets the font which is represented by the current format.
    /// </summary>
    IFont IExtendedFormat.Font
    {
        get
        {
            // Indexes workbook.InnerFonts with the resolved font index, so a shared format without
            // its own font returns its style's font object.
            return workbook.InnerFonts[GetFontIndex()];
        }
    }

    /// <summary>
    /// Gets the border
    /// </summary>
    IBorders IExtendedFormat.Borders
    {
        get
        {
            // Builds a new XlsBordersCollection over this format on every access; callers receive
            // no cached instance.
            return new XlsBordersCollection(ReservedHandle, workbook, this);
        }
    }

    /// <summary>
    /// Gets or sets whether the first symbol of the cell is an apostrophe.
    /// </summary>
    bool IExtendedFormat.IsFirstSymbolApostrophe
    {
        // Reads and writes the own record only, with no Include handling.
        get
        {
            return formatRecord.aejk();
        }
        set
        {
            formatRecord.aejl(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Gets or sets the pattern known color.
    /// </summary>
    ExcelColors IExtendedFormat.PatternKnownColor
    {
        get
        {
            // The color object comes from GetPatternOColor, so it belongs to the parent format
            // while patterns are not included.
            return GetPatternOColor().apx((IWorkbook)workbook);
        }
        // An unchanged value returns early. Otherwise patterns are included first, so the color
        // object written is this format's own.
        set
        {
            IExtendedFormat format = this;
            if (value == format.PatternKnownColor)
                return;
            format.IncludePatterns = true;
            GetPatternOColor().SetKnownColor(value);
            // ORs bit 1 into the stored pattern value, so a zero pattern becomes 1 when a pattern
            // color is set.
            formatRecord.aejs((ushort)(formatRecord.aekk() | 1));
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Gets or sets the color of the pattern.
    /// </summary>
    Color IExtendedFormat.PatternColor
    {
        get
        {
            return GetPatternOColor().apv((IWorkbook)workbook);
        }
        // No equality check here. Every assignment includes patterns, writes the color and marks
        // the workbook unsaved.
        set
        {
            ((IExtendedFormat)this).IncludePatterns = true;
            GetPatternOColor().apw(value, (IWorkbook)workbook);
            // Only a zero pattern is changed, to 1. Any nonzero pattern is kept.
            if (formatRecord.aekk() == 0)
                formatRecord.aejs((ushort)(formatRecord.aekk() | 1));
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Gets the pattern color object.
    /// </summary>
    public OColor GetPatternOColor()
    {
        // Chooses between this format and the parent by IncludePatterns, so changing the returned
        // object while patterns are excluded acts on the parent's color.
        XlsExtendedFormat format = ((IExtendedFormat)this).IncludePatterns ? this : GetReferenceFormat();
        return format.GetPatternOColorValue();
    }

    /// <summary>
    /// Gets or sets the known color.
    /// </summary>
    ExcelColors IExtendedFormat.KnownColor
    {
        get
        {
            return GetFontOColor().apx((IWorkbook)workbook);
        }
        // Like PatternKnownColor: an unchanged value returns early, and patterns are included
        // before the own color object is changed.
        set
        {
            IExtendedFormat format = this;
            if (value == format.KnownColor)
                return;
            format.IncludePatterns = true;
            GetFontOColor().apw(value, true, workbook);
            // A zero pattern is set to 1 so that the color takes effect. A nonzero pattern is left
            // as it is.
            if (formatRecord.aekk() == 0)
                formatRecord.aejs((ushort)1);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Gets or sets the color.
    /// </summary>
    Color IExtendedFormat.Color
    {
        get
        {
            return GetFontOColor().apv((IWorkbook)workbook);
        }
        // Like PatternColor: no equality check, patterns are always included, and a zero pattern
        // becomes 1.
        set
        {
            ((IExtendedFormat)this).IncludePatterns = true;
            GetFontOColor().apw(value, (IWorkbook)workbook);
            if (formatRecord.aekk() == 0)
                formatRecord.aejs((ushort)1);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Gets the color object of the known color.
    /// </summary>
    public OColor GetFontOColor()
    {
        // Resolves the text color (the record index read by aeko) in the same way as
        // GetPatternOColor.
        XlsExtendedFormat format = ((IExtendedFormat)this).IncludePatterns ? this : GetReferenceFormat();
        return format.GetTextOColor();
    }

    /// <summary>
    /// Checks whether the current object has been modified.
    /// </summary>
    bool IExtendedFormat.IsModified
    {
        // A format that is not shared always reports false. A shared one reports true as soon as
        // any of the six groups is included.
        get
        {
            bool isModified = false;
            if (IsSharedXf())
            {
                IExtendedFormat format = this;
                isModified = format.IncludeAlignment || format.IncludeBorder || format.IncludeFont ||
                    format.IncludeNumberFormat || format.IncludePatterns || format.IncludeProtection;
            }
            return isModified;
        }
    }

    /// <summary>
    /// Gets or sets the reading order in the cell.
    /// </summary>
    ReadingOrderType IExtendedFormat.ReadingOrder
    {
        // Reads and writes the own record only; ReadingOrder neither includes alignment nor checks
        // for an unchanged value.
        get
        {
            return (ReadingOrderType)formatRecord.aeju();
        }
        set
        {
            formatRecord.aejv((ushort)value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Gets or sets text rotation in the cell.
    /// </summary>
    int IExtendedFormat.Rotation
    {
        get
        {
            return formatRecord.aejw();
        }
        set
        {
            // An unchanged rotation returns early. Otherwise alignment is included before the
            // rotation is written.
            IExtendedFormat format = this;
            if (value == format.Rotation)
                return;
            format.IncludeAlignment = true;
            formatRecord.aejm((ushort)value);
            // A rotated cell loses its indent.
            if (value != 0)
                formatRecord.aejj((byte)0);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Returns the record type that GetOwnedFormat and ApplyFormat compare against XF_CELL.
    /// </summary>
    internal XlsFormatRecord.TXFType GetXfPropertyType()
    {
        return formatRecord.aejh();
    }

    /// <summary>
    /// Writes the type straight into the record and marks the workbook unsaved.
    /// </summary>
    internal void SetXfPropertyType(XlsFormatRecord.TXFType value)
    {
        formatRecord.aejj(value);
        MarkUnsaved();
    }

    /// <summary>
    /// Returns the stored fill shape, which is null when no gradient has been set.
    /// </summary>
    internal IGradient GetGradientFill()
    {
        return fillShape;
    }

    /// <summary>
    /// The cast means only XlsShapeFill instances are accepted: any other IGradient throws
    /// InvalidCastException, while null clears the fill.
    /// </summary>
    internal void SetGradientFill(IGradient value)
    {
        fillShape = (XlsShapeFill)value;
    }

    /// <summary>
    /// Index of this format within the workbook's collection, not the parent index kept in the
    /// record.
    /// </summary>
    internal int GetExtFormatIndex()
    {
        return extFormatIndex;
    }

    internal void SetExtFormatIndex(int value)
    {
        extFormatIndex = value;
    }

    internal XlsFormatRecord GetFormatRecord()
    {
        return formatRecord;
    }

    internal void SetFormatRecord(XlsFormatRecord value)
    {
        // A null record is rejected, because most members dereference formatRecord without a
        // check.
        if (value == null)
        {
            throw new ArgumentNullException();
        }
        formatRecord = value;
    }

    /// <summary>
    /// The parent index stored in the record. IsSharedXf compares it with workbook.MaxXFCount, and
    /// GetReferenceRecord uses it to find the parent.
    /// </summary>
    internal int GetXfIndex()
    {
        return formatRecord.aejo();
    }

    /// <summary>
    /// Writes the parent index without calling MarkUnsaved.
    /// </summary>
    internal void SetXfIndex(int value)
    {
        formatRecord.aejl((ushort)value);
    }

    /// <summary>
    /// Exposes the workbook that FindWorkbook resolved from the parent chain.
    /// </summary>
    XlsWorkbook IInternalAddtionalFormat.Workbook
    {
        get { return workbook; }
    }

    /// <summary>
    /// Gets ExTFormat collection.
    /// </summary>
    protected internal XfCollection GetExtFormats()
    {
        // Forwards to the workbook's format collection; no copy is made.
        return workbook.InnerExtFormats;
    }

    OColor IInternalAddtionalFormat.BottomBorderColor
    {
        get
        {
            // The five border color properties all pick this format or the parent by
            // IncludeBorder, the same way line styles are read.
            XlsExtendedFormat format = ((IExtendedFormat)this).IncludeBorder ? this : GetReferenceFormat();
            return format.GetBottomBorderOColor();
        }
    }

    OColor IInternalAddtionalFormat.TopBorderColor
    {
        get
        {
            XlsExtendedFormat format = ((IExtendedFormat)this).IncludeBorder ? this : GetReferenceFormat();
            return format.GetTopBorderOColor();
        }
    }

    OColor IInternalAddtionalFormat.LeftBorderColor
    {
        get
        {
            XlsExtendedFormat format = ((IExtendedFormat)this).IncludeBorder ? this : GetReferenceFormat();
            return format.GetLeftBorderOColor();
        }
    }

    OColor IInternalAddtionalFormat.RightBorderColor
    {
        get
        {
            XlsExtendedFormat format = ((IExtendedFormat)this).IncludeBorder ? this : GetReferenceFormat();
            return format.GetRightBorderOColor();
        }
    }

    OColor IInternalAddtionalFormat.DiagonalBorderColor
    {
        get
        {
            XlsExtendedFormat format = ((IExtendedFormat)this).IncludeBorder ? this : GetReferenceFormat();
            return format.GetDiagonalBorderOColor();
        }
    }

    LineStyleType IInternalAddtionalFormat.LeftBorderLineStyle
    {
        get
        {
            XlsFormatRecord record = ((IExtendedFormat)this).IncludeBorder ? formatRecord : GetReferenceRecord();
            return record.aejf();
        }
        // An unchanged style returns early. Otherwise borders are included first, the record's
        // aejj is called with the workbook, the style is stored, and apw is called on the resolved
        // left color, which after the include is this format's own.
        set
        {
            IInternalAddtionalFormat format = this;
            if (format.LeftBorderLineStyle == value)
                return;
            format.IncludeBorder = true;
            // The right, top and bottom setters repeat this sequence, each storing its own side's
            // style and touching its own side's color.
            formatRecord.aejj(workbook);
            formatRecord.aejy(value);
            format.LeftBorderColor.apw();
            MarkUnsaved();
        }
    }

    LineStyleType IInternalAddtionalFormat.RightBorderLineStyle
    {
        get
        {
            XlsFormatRecord record = ((IExtendedFormat)this).IncludeBorder ? formatRecord : GetReferenceRecord();
            return record.aekl();
        }
        set
        {
            IInternalAddtionalFormat format = this;
            if (format.RightBorderLineStyle == value)
                return;
            format.IncludeBorder = true;
            formatRecord.aejj(workbook);
            formatRecord.aeje(value);
            format.RightBorderColor.apw();
            MarkUnsaved();
        }
    }

    LineStyleType IInternalAddtionalFormat.TopBorderLineStyle
    {
        get
        {
            XlsFormatRecord record = ((IExtendedFormat)this).IncludeBorder ? formatRecord : GetReferenceRecord();
            return record.aekm();
        }
        set
        {
            IInternalAddtionalFormat format = this;
            if (format.TopBorderLineStyle == value)
                return;
            format.IncludeBorder = true;
            formatRecord.aejj(workbook);
            formatRecord.aejm(value);
            format.TopBorderColor.apw();
            MarkUnsaved();
        }
    }

    LineStyleType IInternalAddtionalFormat.BottomBorderLineStyle
    {
        get
        {
            XlsFormatRecord record = ((IExtendedFormat)this).IncludeBorder ? formatRecord : GetReferenceRecord();
            return record.aejv();
        }
        set
        {
            IInternalAddtionalFormat format = this;
            if (format.BottomBorderLineStyle == value)
                return;
            format.IncludeBorder = true;
            formatRecord.aejj(workbook);
            formatRecord.aejj(value);
            format.BottomBorderColor.apw();
            MarkUnsaved();
        }
    }

    LineStyleType IInternalAddtionalFormat.DiagonalUpBorderLineStyle
    {
        get
        {
            XlsFormatRecord record = ((IExtendedFormat)this).IncludeBorder ? formatRecord : GetReferenceRecord();
            return (LineStyleType)record.aekg();
        }
        set
        {
            IInternalAddtionalFormat format = this;
            // The shared diagonal style is written only when it differs. Because both diagonal
            // properties read the same field through aekg, setting the up style also changes what
            // DiagonalDownBorderLineStyle returns.
            if (format.DiagonalUpBorderLineStyle != value)
            {
                format.IncludeBorder = true;
                formatRecord.aejz((ushort)value);
                format.DiagonalBorderColor.apw();
                MarkUnsaved();
            }
            // Even when the style is unchanged, an assignment turns on the up-diagonal visibility
            // bit if it is off.
            if (!formatRecord.aekj())
            {
                format.IncludeBorder = true;
                formatRecord.aejd(true);
                MarkUnsaved();
            }
        }
    }

    /// <summary>
    /// Shares the diagonal style field with DiagonalUpBorderLineStyle. This setter turns on the
    /// down-visibility bit (aekh/aeki) instead.
    /// </summary>
    LineStyleType IInternalAddtionalFormat.DiagonalDownBorderLineStyle
    {
        get
        {
            XlsFormatRecord record = ((IExtendedFormat)this).IncludeBorder ? formatRecord : GetReferenceRecord();
            return (LineStyleType)record.aekg();
        }
        set
        {
            IInternalAddtionalFormat format = this;
            if (format.DiagonalDownBorderLineStyle != value)
            {
                format.IncludeBorder = true;
                formatRecord.aejz((ushort)value);
                format.DiagonalBorderColor.apw();
                MarkUnsaved();
            }
            if (!formatRecord.aekh())
            {
                format.IncludeBorder = true;
                formatRecord.aeki(true);
                MarkUnsaved();
            }
        }
    }

    /// <summary>
    /// Visibility is resolved through IncludeBorder. Setting it to a new value includes borders
    /// first.
    /// </summary>
    bool IInternalAddtionalFormat.DiagonalUpVisible
    {
        get
        {
            XlsFormatRecord record = ((IExtendedFormat)this).IncludeBorder ? formatRecord : GetReferenceRecord();
            return record.aekj();
        }
        set
        {
            IInternalAddtionalFormat format = this;
            if (format.DiagonalUpVisible == value)
                return;
            format.IncludeBorder = true;
            formatRecord.aejd(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Same as DiagonalUpVisible, for the down-visibility bit.
    /// </summary>
    bool IInternalAddtionalFormat.DiagonalDownVisible
    {
        get
        {
            XlsFormatRecord record = ((IExtendedFormat)this).IncludeBorder ? formatRecord : GetReferenceRecord();
            return record.aekh();
        }
        set
        {
            IInternalAddtionalFormat format = this;
            if (format.DiagonalDownVisible == value)
                return;
            format.IncludeBorder = true;
            formatRecord.aeki(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Checks whether the format refers to a parent style format.
    /// </summary>
    public bool IsSharedXf()
    {
        // An owned format whose record's aejn() is false is never shared.
        if (isFormatOwned && !formatRecord.aejn())
            return false;
        // Otherwise the format is shared unless its parent index equals workbook.MaxXFCount. For
        // example, a format whose parent index is 0 is shared, and a format whose parent index
        // equals MaxXFCount is not.
        return GetXfIndex() != workbook.MaxXFCount;
    }

    /// <summary>
    /// Compares the resolved known color, so the answer follows the parent while patterns are not
    /// included.
    /// </summary>
    public bool IsNoneColor()
    {
        return ((IExtendedFormat)this).KnownColor == ExcelColors.None;
    }

    /// <summary>
    /// Compares the resolved pattern known color in the same way.
    /// </summary>
    public bool IsBlackCustomColor()
    {
        return ((IExtendedFormat)this).PatternKnownColor == ExcelColors.BlackCustom;
    }

    /// <summary>
    /// Returns the record which is holding the real information.
    /// </summary>
    private XlsFormatRecord GetReferenceRecord()
    {
        // A format that is not shared holds its own values.
        if (!IsSharedXf())
            return formatRecord;
        // A shared format reads the record of the workbook format at its parent index. The cast
        // requires that entry to be an XlsExtendedFormat.
        return ((XlsExtendedFormat)workbook.GetExtFormat(GetXfIndex())).GetFormatRecord();
    }

    /// <summary>
    /// Returns extended format which is holding the real information.
    /// </summary>
    private XlsExtendedFormat GetReferenceFormat()
    {
        // Same rule as GetReferenceRecord, but returns the whole format so that its color objects
        // can be used.
        if (!IsSharedXf())
            return this;
        return (XlsExtendedFormat)workbook.GetExtFormat(GetXfIndex());
    }

    /// <summary>
    /// Gets number format which is reference by the current cell format.
    /// </summary>
    public XlsNumberFormatEntry GetNumberFormatEntry()
    {
        // Uses the resolved number-format index and returns whatever auim finds, which may be
        // null.
        int index = ((IExtendedFormat)this).NumberFormatIndex;
        return workbook.InnerFormats.auim(index);
    }

    /// <summary>
    /// These getters return the format's own color objects without parent resolution. The resolving
    /// callers pick the format first.
    /// </summary>
    internal OColor GetTextOColor()
    {
        return textColor;
    }

    internal OColor GetPatternOColorValue()
    {
        return patternColor;
    }

    internal OColor GetTopBorderOColor()
    {
        return topBorderColor;
    }

    internal OColor GetBottomBorderOColor()
    {
        return bottomBorderColor;
    }

    internal OColor GetLeftBorderOColor()
    {
        return leftBorderColor;
    }

    internal OColor GetRightBorderOColor()
    {
        return rightBorderColor;
    }

    internal OColor GetDiagonalBorderOColor()
    {
        return diagonalBorderColor;
    }

    /// <summary>
    /// Clears workbook.Saved. Nothing is recorded on the format itself.
    /// </summary>
    internal void MarkUnsaved()
    {
        workbook.Saved = false;
    }

    public void CopyFrom(XlsExtendedFormat source)
    {
        if (source == null)
        {
            throw new ArgumentNullException();
        }
        source.workbook = workbook;
        // Copies the source record's contents into the own record through the aejy overload. The
        // color objects are not touched here.
        formatRecord.aejy(source.formatRecord);
    }

    /// <summary>
    /// Registers by default; ApplyFormat relies on this overload.
    /// </summary>
    public XlsExtendedFormat GetOwnedFormat()
    {
        return GetOwnedFormat(true);
    }

    internal XlsExtendedFormat GetOwnedFormat(bool register)
    {
        XlsExtendedFormat format = this;
        // Only cell formats (type XF_CELL) are converted. A format of any other type is returned
        // as it is.
        if (format.GetFormatRecord().aejh() != XlsFormatRecord.TXFType.XF_CELL)
            return format;

        // The result of workbook.ccv becomes the working format, and its type is set to XF_STYLE.
        format = workbook.ccv((IExtendedFormat)format);
        format.GetFormatRecord().aejj(XlsFormatRecord.TXFType.XF_STYLE);
        // The new format's parent index is set to this format's own collection index, so the
        // result refers back to this format.
        format.SetXfIndex(GetExtFormatIndex());
        // When register is false the second ccv call is skipped, and the caller receives the
        // format before that step.
        if (register)
            format = workbook.ccv(format);
        return format;
    }

    /// <summary>
    /// Applies the attributes that this cell format does not include itself from the given format.
    /// </summary>
    internal XlsExtendedFormat ApplyFormat(XlsExtendedFormat source)
    {
        // The type is read before GetOwnedFormat runs, so the check below looks at this format,
        // not at the returned one.
        XlsFormatRecord.TXFType type = GetFormatRecord().aejh();
        // For a format that is not a cell format, GetOwnedFormat returns this, so such formats
        // come back unchanged.
        XlsExtendedFormat result = GetOwnedFormat();
        if (type != XlsFormatRecord.TXFType.XF_CELL)
            return result;

        IExtendedFormat format = this;
        // Changes go into a clone, so the owned format is never changed by this method.
        XlsExtendedFormat copy = (XlsExtendedFormat)result.CloneAsObject();
        IExtendedFormat copyFormat = copy;
        bool changed = false;

        // Each group this format does not include is copied from source into the clone and then
        // included there. For example, a format that includes only its font receives alignment,
        // borders, number format, patterns and protection from source.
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
            CopyPatterns(source, copy, false);
            copyFormat.IncludePatterns = true;
            changed = true;
        }
        if (!format.IncludeProtection)
        {
            CopyProtection(source, copy, false);
            copyFormat.IncludeProtection = true;
            changed = true;
        }

        // The workbook interns the clone only when at least one group was copied. Otherwise the
        // owned format is returned.
        if (changed)
            result = workbook.InnerExtFormats.Intern(copy);
        return result;
    }

    /// <summary>
    /// Copies the attributes that are not included from the parent style into the record.
    /// </summary>
    internal void SyncRecordFromFields()
    {
        // The parent record is fetched once. For a format that is not shared, GetReferenceRecord
        // returns the own record.
        XlsFormatRecord reference = GetReferenceRecord();
        IExtendedFormat format = this;

        // For every excluded group the parent's values are copied into the own record, so the
        // record holds what the getters would report, while the Include flags are left unchanged.
        if (!format.IncludeAlignment)
            formatRecord.aeji(reference);
        if (!format.IncludeBorder)
            CopyBorderFrom(GetReferenceFormat());
        if (!format.IncludeFont)
            formatRecord.aejd(reference.aejc());
        if (!format.IncludeNumberFormat)
            formatRecord.aejf(reference.aeje());
        if (!format.IncludePatterns)
            CopyPatternsFrom(GetReferenceFormat());
        if (!format.IncludeProtection)
            formatRecord.aekc(reference);
    }

    /// <summary>
    /// A null source throws ArgumentNullException.
    /// </summary>
    private void CopyBorderFrom(XlsExtendedFormat source)
    {
        if (source == null)
        {
            throw new ArgumentNullException();
        }
        // Copies the border fields of the source record and then each of the five border colors
        // with apw(..., false).
        formatRecord.aejm(source.formatRecord);
        topBorderColor.apw(source.topBorderColor, false);
        bottomBorderColor.apw(source.bottomBorderColor, false);
        leftBorderColor.apw(source.leftBorderColor, false);
        rightBorderColor.apw(source.rightBorderColor, false);
        diagonalBorderColor.apw(source.diagonalBorderColor, false);
    }

    /// <summary>
    /// A null source throws ArgumentNullException.
    /// </summary>
    private void CopyPatternsFrom(XlsExtendedFormat source)
    {
        if (source == null)
        {
            throw new ArgumentNullException();
        }
        formatRecord.aeje(source.formatRecord);
        // While loading, the color objects may not exist yet because CopyFrom can skip
        // CreateColorObjects. Then only the record's fill fields are copied.
        if (textColor == null && workbook.Loading)
            return;
        textColor.apw(source.textColor, false);
        patternColor.apw(source.patternColor, false);
    }

    public void BeginUpdate()
    {
    }

    public void EndUpdate()
    {
    }

    /// <summary>
    /// Creates a new Extended format record.
    /// </summary>
    internal XlsExtendedFormat(AppBase application, object parent) : base(application, parent)
    {
        defaultHeight = 700;
        defaultWidth = 400;

        // The workbook must be found before the record is set, because CopyFrom reads
        // workbook.InnerFonts and workbook.InnerExtFormats.
        FindWorkbook();
        formatRecord = (XlsFormatRecord)RecordFactory.ngd(TBIFFRecord.ExtendedFormat);
        SetRecordOnly(formatRecord);
    }

    private XlsExtendedFormat(AppBase application, object parent, ExtFormatSource source) : this(application, parent)
    {
        CopyFrom(source);
    }

    /// <summary>
    /// Creates a new extended format and initializes it from the raw records.
    /// </summary>
    internal XlsExtendedFormat(AppBase application, object parent, BiffRecordRaw[] rec, int iLength)
        : this(application, parent)
    {
        // The record at position iLength of the list is taken as this format's record, after the
        // base constructor has created a default one.
        CopyFrom(rec, iLength);
    }

    internal XlsExtendedFormat(AppBase application, object parent, List<BiffRecordRaw> rec, int iLength)
        : this(application, parent)
    {
        CopyFrom(rec, iLength);
    }

    /// <summary>
    /// Defaults bInit to true, so the color objects are always created.
    /// </summary>
    internal XlsExtendedFormat(AppBase application, object parent, XlsFormatRecord record)
        : this(application, parent, record, true)
    {
    }

    internal XlsExtendedFormat(AppBase application, object parent, XlsFormatRecord record, bool bInit)
        : base(application, parent)
    {
        defaultHeight = 700;
        defaultWidth = 400;
        // FindWorkbook runs before CopyFrom for the same reason as in the main constructor.
        FindWorkbook();
        CopyFrom(record, bInit);
    }

    private void FindWorkbook()
    {
        // Searches the parent chain for an XlsWorkbook. When none is found the constructor fails
        // with ArgumentNullException.
        workbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;

        if (workbook == null)
        {
            throw new ArgumentNullException("book");
        }
    }

    internal void CopyFrom(ExtFormatSource source)
    {
    }

    /// <summary>
    /// Initializes the format from the record at the given position.
    /// </summary>
    internal void CopyFrom(IList<BiffRecordRaw> rec, int iLength)
    {
        // A null list throws ArgumentNullException.
        if (rec == null)
            throw new ArgumentNullException("iLength");

        // Accepts only positions from 0 to rec.Count - 1. For example, a list of 3 records allows
        // 0, 1 or 2.
        if (iLength < 0 || iLength > rec.Count - 1)
            throw new ArgumentOutOfRangeException("iLength", "iLength");

        // The cast throws InvalidCastException when the entry at that position is not an
        // XlsFormatRecord.
        SetRecordOnly((XlsFormatRecord)rec[iLength]);
    }

    internal void SetRecordOnly(XlsFormatRecord value)
    {
        // Always initializes with bInit true, so the color objects are created.
        CopyFrom(value, true);
    }

    [CLSCompliant(false)]
    protected void CopyFrom(XlsFormatRecord value, bool bInit)
    {
        formatRecord = value;

        // A font index above InnerFonts.Count throws ApplicationException before any other state
        // changes.
        if (formatRecord.aejc() > workbook.InnerFonts.Count)
            throw new ApplicationException();

        // The format takes the current count of the collection as its index. For example, with 21
        // formats present the new one gets index 21.
        SetExtFormatIndex((ushort)workbook.InnerExtFormats.Count);

        // When a 97–2003 workbook is loading, a shared format without its own patterns skips
        // creating color objects if bInit is false. UpdateColorIndexes passes its early returns
        // under exactly these conditions and creates them later.
        if (!bInit && workbook.Loading && workbook.Version == ExcelVersion.Version97to2003 &&
            !((IExtendedFormat)this).IncludePatterns && IsSharedXf())
            return;

        CreateColorObjects();
    }

    internal void UpdateColorIndexes()
    {
        // The parent format is fetched before the checks.
        XlsExtendedFormat reference = GetReferenceFormat();
        if (workbook.Version != ExcelVersion.Version97to2003)
            return;
        // Only shared 97–2003 formats without their own patterns go on. For all other formats the
        // color objects already exist from CopyFrom.
        if (((IExtendedFormat)this).IncludePatterns || !IsSharedXf())
            return;

        // When the color indexes stored in this record differ from the parent's resolved colors,
        // the record carries its own colors and patterns must be included to keep them.
        if ((ushort)reference.GetNoneKnownColor() != formatRecord.aeko() ||
            (ushort)reference.GetPatternKnownColor() != formatRecord.aekp())
        {
            // The indexes are saved before IncludePatterns is set, because outside loading that
            // setter copies the parent's patterns over them. They are then written back.
            ushort patternIndex = formatRecord.aekp();
            ushort textIndex = formatRecord.aeko();
            ((IExtendedFormat)this).IncludePatterns = true;
            formatRecord.aeki(patternIndex);
            formatRecord.aejh(textIndex);
        }
        // Reached in every case that passes the early returns, including the unchanged case, so
        // the deferred color objects always get created.
        CreateColorObjects();
    }

    /// <summary>
    /// Creates internal structures
    /// </summary>
    protected void CreateColorObjects()
    {
        // Each color object starts from its index in the record and writes back through its
        // handler. Calling this again replaces the objects, and the earlier ones no longer update
        // this format.
        textColor = new OColor((ExcelColors)formatRecord.aeko());
        textColor.AfterChange += TextColorChanged;
        patternColor = new OColor((ExcelColors)formatRecord.aekp());
        patternColor.AfterChange += PatternColorChanged;
        topBorderColor = new OColor((ExcelColors)formatRecord.aekc());
        topBorderColor.AfterChange += TopBorderColorChanged;
        bottomBorderColor = new OColor((ExcelColors)formatRecord.aekd());
        bottomBorderColor.AfterChange += BottomBorderColorChanged;
        leftBorderColor = new OColor((ExcelColors)formatRecord.aeke());
        leftBorderColor.AfterChange += LeftBorderColorChanged;
        rightBorderColor = new OColor((ExcelColors)formatRecord.aekf());
        rightBorderColor.AfterChange += RightBorderColorChanged;
        diagonalBorderColor = new OColor((ExcelColors)formatRecord.aejs());
        diagonalBorderColor.AfterChange += DiagonalBorderColorChanged;
    }

    /// <summary>
    /// Each handler stores the color object's apx index in the matching record field. For example,
    /// the text color uses the same aejh setter that Serialize writes.
    /// </summary>
    private void TextColorChanged()
    {
        formatRecord.aejh((ushort)textColor.apx((IWorkbook)workbook));
    }

    private void PatternColorChanged()
    {
        formatRecord.aeki((ushort)patternColor.apx((IWorkbook)workbook));
    }

    private void TopBorderColorChanged()
    {
        formatRecord.aekc((ushort)topBorderColor.apx((IWorkbook)workbook));
    }

    private void BottomBorderColorChanged()
    {
        formatRecord.aejy((ushort)bottomBorderColor.apx((IWorkbook)workbook));
    }

    private void LeftBorderColorChanged()
    {
        formatRecord.aeji((ushort)leftBorderColor.apx((IWorkbook)workbook));
    }

    private void RightBorderColorChanged()
    {
        formatRecord.aejt((ushort)rightBorderColor.apx((IWorkbook)workbook));
    }

    private void DiagonalBorderColorChanged()
    {
        formatRecord.aeje((ushort)diagonalBorderColor.apx((IWorkbook)workbook));
    }

    /// <summary>
    /// Adds a copy of the record with the resolved colors to the record list.
    /// </summary>
    public void Serialize(RecordArrayList records)
    {
        // Works on a clone, so the resolved colors and defaults written below never change the
        // live record.
        XlsFormatRecord record = (XlsFormatRecord)formatRecord.Clone();
        // The resolved colors are written in, so a format without its own patterns saves its
        // parent's colors.
        record.aejh((ushort)((IExtendedFormat)this).KnownColor);
        record.aeki((ushort)((IExtendedFormat)this).PatternKnownColor);
        ApplyRecordAttributes(record);
        // The finished clone is added to the records list through bbsl.
        records.bbsl((IRecordStorage)record);
    }

    /// <summary>
    /// Fills the attributes the record does not include from the default format.
    /// </summary>
    protected void ApplyRecordAttributes(XlsFormatRecord record)
    {
        // Format 0 of the workbook supplies the defaults.
        XlsExtendedFormat defaultFormat = (XlsExtendedFormat)workbook.GetExtFormat(0);
        XlsFormatRecord defaultRecord = defaultFormat.formatRecord;

        // Formats whose parent index is 0 are always filled. Other formats are filled only when
        // they are not shared and their collection index is above 20. For example, a shared format
        // with parent index 5 returns here, while a non-shared format at position 25 is filled.
        if (GetXfIndex() != 0 && (IsSharedXf() || extFormatIndex <= 20))
            return;

        // These checks read the raw bits of the record without the inversion applied by the
        // Include getters. Each group whose bit is clear is copied from the default record.
        if (!record.aejz())
            record.aeji(defaultRecord);
        if (!record.aeka())
            record.aejm(defaultRecord);
        if (!record.aekb())
            record.aekc(defaultRecord);
        if (!record.aejy())
            record.aejd(defaultRecord.aejc());
        if (!record.aejx())
            record.aejf(defaultRecord.aeje());
        if (!record.aejl())
            record.aeje(defaultRecord);
    }

    /// <summary>
    /// Compares internal properties of specified and current extened format record.
    /// </summary>
    public int CompareTo(object par)
    {
        // A null argument or any other type throws ArgumentException.
        if (!(par is XlsExtendedFormat))
            throw new ArgumentException("par", "par");

        XlsExtendedFormat y = (XlsExtendedFormat)par;
        return CompareTo(y);
    }

    /// <summary>
    /// Compares internal properties of specified and current extened format record.
    /// </summary>
    public int CompareTo(XlsExtendedFormat y)
    {
        // Both records are filled from the defaults before comparison, so comparing changes the
        // live records of both formats.
        this.ApplyRecordAttributes(formatRecord);
        y.ApplyRecordAttributes(y.formatRecord);
        byte[] x_data = formatRecord.Data;
        byte[] y_data = y.formatRecord.Data;

        // Compares the byte data element by element and stops at the first difference.
        int index = 0;
        int maxIndex = Math.Min(x_data.Length, y_data.Length);
        int res = 0;

        while (index < maxIndex)
        {
            res = x_data[index].CompareTo(y_data[index]);
            if (res != 0)
            {
                break;
            }
            index++;
        }

        // When one array is a prefix of the other, the length difference decides. For example,
        // data [1,2] compared with [1,2,3] gives -1.
        if (res == 0)
            return x_data.Length - y_data.Length;
        else
            return res;
    }

    /// <summary>
    /// Compares the fill, colors and record of the given format with the current one.
    /// </summary>
    /// <returns>0 if they are equal, otherwise 1.</returns>
    public int CompareFormats(XlsExtendedFormat value)
    {
        // Fills are compared first. With no fill here, the result is equal only when the other
        // format has no fill either.
        int result;
        if (fillShape != null)
            result = fillShape.CompareTo(value.GetGradientFill());
        else
            result = value.GetGradientFill() == null ? 0 : 1;

        if (result != 0)
            return 1;
        // The text and pattern color objects are compared with the != operator; the border colors
        // are not compared.
        if (textColor != value.textColor || patternColor != value.patternColor)
            return 1;
        // Lastly the records are compared through aejj, and any nonzero result counts as
        // different.
        if (formatRecord.aejj(value.formatRecord) != 0)
            return 1;
        return 0;
    }

    /// <summary>
    /// Calculates the code which represents the current format.
    /// </summary>
    public override int GetHashCode()
    {
        // Combines the record hash with the fill hash only when a fill exists.
        if (fillShape == null)
            return formatRecord.GetHashCode();

        return formatRecord.GetHashCode() ^ fillShape.GetHashCode();
    }

    /// <summary>
    /// Gets whether object is equals by value to current object.
    /// </summary>
    public bool Equals2(object obj)
    {
        // Null or any other type gives false. Otherwise the result follows CompareFormats.
        XlsExtendedFormat compareObj = obj as XlsExtendedFormat;

        if (compareObj == null)
            return false;

        return CompareFormats(compareObj) == 0;
    }

    /// <summary>
    /// Copies all attribute groups from <b>source</b> to <b>destination</b>.
    /// </summary>
    public static void CopyFormat(XlsExtendedFormat source, XlsExtendedFormat destination, bool resetSourceFlags)
    {
        // Each group is copied through setters that include the group on the destination.
        // resetSourceFlags then clears the matching Include flag on the source.
        CopyAlignment(source, destination, resetSourceFlags);
        CopyBorders(source, destination, resetSourceFlags);
        CopyFont(source, destination, resetSourceFlags);
        CopyNumberFormat(source, destination, resetSourceFlags);
        CopyPatterns(source, destination, resetSourceFlags);
        CopyProtection(source, destination, resetSourceFlags);
    }

    private static void CopyAlignment(XlsExtendedFormat source, XlsExtendedFormat destination, bool resetSourceFlag)
    {
        IExtendedFormat src = source;
        IExtendedFormat dest = destination;
        dest.VerticalAlignment = src.VerticalAlignment;
        dest.HorizontalAlignment = src.HorizontalAlignment;
        dest.WrapText = src.WrapText;
        // Rotation is copied after IndentLevel. Each setter clears the other when given a nonzero
        // value, so a nonzero source rotation ends with indent 0, and an indent above
        // workbook.MaxIndent throws here.
        dest.IndentLevel = src.IndentLevel;
        dest.Rotation = src.Rotation;
        dest.ReadingOrder = src.ReadingOrder;
        if (resetSourceFlag)
            src.IncludeAlignment = false;
    }

    private static void CopyBorders(XlsExtendedFormat source, XlsExtendedFormat destination, bool resetSourceFlag)
    {
        // Line styles and diagonal flags are read from the source's own record, not resolved
        // through IncludeBorder. They are written straight into the destination record, so the
        // destination's IncludeBorder is not switched on by these writes.
        XlsFormatRecord sourceRecord = source.GetFormatRecord();
        XlsFormatRecord destRecord = destination.GetFormatRecord();
        destRecord.aejj(sourceRecord.aejv());
        destRecord.aejy(sourceRecord.aejf());
        destRecord.aeje(sourceRecord.aekl());
        destRecord.aejm(sourceRecord.aekm());
        destRecord.aejd(sourceRecord.aekj());
        destRecord.aeki(sourceRecord.aekh());
        destRecord.aejz(sourceRecord.aekg());

        IInternalAddtionalFormat src = source;
        IInternalAddtionalFormat dest = destination;
        // The colors, unlike the line styles, are resolved on both sides through IncludeBorder and
        // copied with apw(..., true).
        dest.TopBorderColor.apw(src.TopBorderColor, true);
        dest.BottomBorderColor.apw(src.BottomBorderColor, true);
        dest.LeftBorderColor.apw(src.LeftBorderColor, true);
        dest.RightBorderColor.apw(src.RightBorderColor, true);
        dest.DiagonalBorderColor.apw(src.DiagonalBorderColor, true);
        if (resetSourceFlag)
            src.IncludeBorder = false;
    }

    private static void CopyFont(XlsExtendedFormat source, XlsExtendedFormat destination, bool resetSourceFlag)
    {
        // Copies the resolved font index. SetFontIndex includes the font on the destination only
        // when the index differs.
        destination.SetFontIndex(source.GetFontIndex());
        if (resetSourceFlag)
            ((IExtendedFormat)source).IncludeFont = false;
    }

    /// <summary>
    /// The number format is copied as text, so the destination's workbook resolves it to an index
    /// in its own format table through the NumberFormat setter.
    /// </summary>
    private static void CopyNumberFormat(XlsExtendedFormat source, XlsExtendedFormat destination, bool resetSourceFlag)
    {
        ((IExtendedFormat)destination).NumberFormat = ((IExtendedFormat)source).NumberFormat;
        if (resetSourceFlag)
            ((IExtendedFormat)source).IncludeNumberFormat = false;
    }

    private static void CopyPatterns(XlsExtendedFormat source, XlsExtendedFormat destination, bool resetSourceFlag)
    {
        // Colors are copied before FillPattern. A source pattern of None therefore ends with the
        // destination's colors reset to None and BlackCustom by the FillPattern setter.
        destination.GetFontOColor().apw(source.GetFontOColor(), true);
        destination.GetPatternOColor().apw(source.GetPatternOColor(), true);
        ((IExtendedFormat)destination).FillPattern = ((IExtendedFormat)source).FillPattern;
        if (resetSourceFlag)
            ((IExtendedFormat)source).IncludePatterns = false;
    }

    private static void CopyProtection(XlsExtendedFormat source, XlsExtendedFormat destination, bool resetSourceFlag)
    {
        IExtendedFormat src = source;
        IExtendedFormat dest = destination;
        // Copies the hidden and locked bits. Only the Locked assignment can switch
        // IncludeProtection on for the destination.
        dest.FormulaHidden = src.FormulaHidden;
        dest.Locked = src.Locked;
        if (resetSourceFlag)
            src.IncludeProtection = false;
    }

    protected void CopyOColors(XlsExtendedFormat source)
    {
        // Copies all seven color objects from source with apw(..., false), using the own objects
        // on both sides without parent resolution.
        textColor.apw(source.textColor, false);
        patternColor.apw(source.patternColor, false);
        topBorderColor.apw(source.topBorderColor, false);
        bottomBorderColor.apw(source.bottomBorderColor, false);
        leftBorderColor.apw(source.leftBorderColor, false);
        rightBorderColor.apw(source.rightBorderColor, false);
        diagonalBorderColor.apw(source.diagonalBorderColor, false);
    }

    public object CloneAsObject()
    {
        return Clone(this);
    }

    /// <summary>
    /// Clones the format for the given parent.
    /// </summary>
    public XlsExtendedFormat Clone(object parent)
    {
        // MemberwiseClone shares every reference field with the original. The steps below replace
        // the record, the fill and the color objects with separate instances.
        XlsExtendedFormat extFormat = MemberwiseClone() as XlsExtendedFormat;
        // Must have deep copy here.
        extFormat.formatRecord = formatRecord.Clone() as XlsFormatRecord;
        // The clone gets the index 65535, not the original's index.
        extFormat.SetExtFormatIndex(65535);

        // When the parent changes, the workbook is found again from the new parent chain.
        if (parent != extFormat.Parent)
        {
            extFormat.SetParent(parent);
            extFormat.FindWorkbook();
        }

        // The fill is cloned with the new format as owner.
        if (extFormat.fillShape != null)
            extFormat.fillShape = fillShape.Clone(extFormat);

        // A parent index equal to the old workbook's MaxXFCount is moved to the new workbook's
        // MaxXFCount, so IsSharedXf still reports the clone as not shared.
        if (GetXfIndex() == workbook.MaxXFCount)
            extFormat.SetXfIndex(extFormat.workbook.MaxXFCount);

        // New color objects are needed because the shared ones would write through their handlers
        // into the original's record. Their values are then copied from the original.
        extFormat.CreateColorObjects();
        extFormat.textColor.apw(textColor, false);
        extFormat.patternColor.apw(patternColor, false);
        extFormat.topBorderColor.apw(topBorderColor, false);
        extFormat.bottomBorderColor.apw(bottomBorderColor, false);
        extFormat.leftBorderColor.apw(leftBorderColor, false);
        extFormat.rightBorderColor.apw(rightBorderColor, false);
        extFormat.diagonalBorderColor.apw(diagonalBorderColor, false);
        return extFormat;
    }

    object ICloneParent.Clone(object parent)
    {
        return Clone(parent);
    }

    /// <summary>
    /// Releases all resources used by this object.
    /// </summary>
    public void ReleaseResources()
    {
        // Drops the record and all seven color objects. Most members dereference these fields, so
        // the format can no longer be used afterwards.
        formatRecord = null;
        textColor = null;
        patternColor = null;
        topBorderColor = null;
        bottomBorderColor = null;
        leftBorderColor = null;
        rightBorderColor = null;
        diagonalBorderColor = null;
        Dispose();
    }

    void IDisposable.Dispose()
    {
        // Only suppresses finalization; no other state is released here.
        GC.SuppressFinalize(this);
    }
}
