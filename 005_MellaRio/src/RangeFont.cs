/*
 * Presents the fonts of a group of cells as a single IFont, taking its cells from a CellFontSource
 * ancestor that it finds when it is built. Each read asks the source how many cells it has and,
 * through the indexer, reads each cell's Font. It returns the value the cells share, or a fixed
 * fallback when they differ or there are no cells. Each write loops over the same cells and
 * assigns the value to each cell's font in turn. The Mac outline and shadow accessors follow the
 * same pattern but cast each cell font to XlsFont.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal class RangeFont : XlsObject, IFont
{
    /// <summary>
    /// Assigned only in FindParents, which is called only from the constructor and throws rather
    /// than leave it null. Every read and write in the class goes through it.
    /// </summary>
    private CellFontSource fontSource;

    internal RangeFont(IWorkbookApplication application, object parent)
        : base(application, parent)
    {
        // Looking up the source here means a RangeFont without a CellFontSource ancestor cannot be
        // created, because the exception escapes the constructor.
        FindParents();
    }

    private void FindParents()
    {
        // The as cast yields null both when nothing is found and when what is found is not a
        // CellFontSource, and the check below rejects either case.
        fontSource = this.FindParent(typeof(CellFontSource)) as CellFontSource;
        if (fontSource == null)
        {
            throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Reads the font straight from the source's cell at index. This class does no range check, so
    /// the valid indexes are whatever GetCell accepts.
    /// </summary>
    public IFont this[int index]
    {
        get
        {
            return fontSource.GetCell(index).Font;
        }
    }

    /// <summary>
    /// Counts cells, not distinct fonts. Three cells that all hold the same font settings still
    /// give a count of 3.
    /// </summary>
    public int GetFontCount()
    {
        return fontSource.GetCellCount();
    }

    bool IFont.IsBold
    {
        get
        {
            // With no cells the answer is false. Otherwise the first cell's value is the
            // candidate, and the first later cell that differs makes the getter return false at
            // once. Bold, bold, regular returns false at the third cell, while bold, bold, bold
            // returns true. A false result therefore does not tell an all-regular range apart from
            // a mixed one.
            int count = GetFontCount();
            if (count == 0)
            {
                return false;
            }
            bool result = this[0].IsBold;
            for (int i = 1; i < count; i++)
            {
                if (result != this[i].IsBold)
                {
                    return false;
                }
            }
            return result;
        }
        set
        {
            // Applies the value to each cell's font one at a time. With no cells nothing changes,
            // and if a cell's setter throws partway through, the earlier cells keep the new value.
            int count = GetFontCount();
            for (int i = 0; i < count; i++)
            {
                this[i].IsBold = value;
            }
        }
    }

    ExcelColors IFont.KnownColor
    {
        get
        {
            int count = GetFontCount();
            if (count == 0)
            {
                // ExcelColors.None is the answer both for an empty range and for cells whose known
                // colors differ.
                return ExcelColors.None;
            }
            ExcelColors result = this[0].KnownColor;
            for (int i = 1; i < count; i++)
            {
                if (result != this[i].KnownColor)
                {
                    return ExcelColors.None;
                }
            }
            return result;
        }
        set
        {
            int count = GetFontCount();
            for (int i = 0; i < count; i++)
            {
                this[i].KnownColor = value;
            }
        }
    }

    Color IFont.Color
    {
        get
        {
            int count = GetFontCount();
            if (count == 0)
            {
                // ColorConstants.Undefined stands for both the empty case and the mixed case.
                // Colors are compared with Color's inequality operator, under which two colors
                // with equal ARGB values can still differ if only one of them is a named color.
                return ColorConstants.Undefined;
            }
            Color result = this[0].Color;
            for (int i = 1; i < count; i++)
            {
                if (result != this[i].Color)
                {
                    return ColorConstants.Undefined;
                }
            }
            return result;
        }
        set
        {
            int count = GetFontCount();
            for (int i = 0; i < count; i++)
            {
                this[i].Color = value;
            }
        }
    }

    bool IFont.IsItalic
    {
        get
        {
            // Uses the same agreement rule as IsBold, with false for an empty or mixed range.
            int count = GetFontCount();
            if (count == 0)
            {
                return false;
            }
            bool result = this[0].IsItalic;
            for (int i = 1; i < count; i++)
            {
                if (result != this[i].IsItalic)
                {
                    return false;
                }
            }
            return result;
        }
        set
        {
            int count = GetFontCount();
            for (int i = 0; i < count; i++)
            {
                this[i].IsItalic = value;
            }
        }
    }

    public bool GetMacOSOutlineFont()
    {
        int count = GetFontCount();
        if (count == 0)
        {
            return false;
        }
        // Every cell font must be an XlsFont, since any other IFont makes the cast throw
        // InvalidCastException. The agreement rule matches the interface properties, with false
        // for an empty or mixed range.
        bool result = ((XlsFont)this[0]).MacOSOutlineFont;
        for (int i = 1; i < count; i++)
        {
            if (result != ((XlsFont)this[i]).MacOSOutlineFont)
            {
                return false;
            }
        }
        return result;
    }

    public void SetMacOSOutlineFont(bool value)
    {
        // Goes through the same cast on every cell font, so a non-XlsFont cell stops the loop
        // after the earlier cells have been changed.
        int count = GetFontCount();
        for (int i = 0; i < count; i++)
        {
            ((XlsFont)this[i]).MacOSOutlineFont = value;
        }
    }

    public bool GetMacOSShadow()
    {
        int count = GetFontCount();
        if (count == 0)
        {
            return false;
        }
        // Uses the same cast and agreement rule as the outline flag.
        bool result = ((XlsFont)this[0]).MacOSShadow;
        for (int i = 1; i < count; i++)
        {
            if (result != ((XlsFont)this[i]).MacOSShadow)
            {
                return false;
            }
        }
        return result;
    }

    public void SetMacOSShadow(bool value)
    {
        int count = GetFontCount();
        for (int i = 0; i < count; i++)
        {
            ((XlsFont)this[i]).MacOSShadow = value;
        }
    }

    double IFont.Size
    {
        get
        {
            int count = GetFontCount();
            if (count == 0)
            {
                // With no cells this returns -2147483648.0, while differing sizes return
                // double.MinValue below. Sizes are compared with exact double inequality, so 11
                // and 11.0000001 count as different.
                return -2147483648.0;
            }
            double result = this[0].Size;
            for (int i = 1; i < count; i++)
            {
                if (result != this[i].Size)
                {
                    return double.MinValue;
                }
            }
            return result;
        }
        set
        {
            int count = GetFontCount();
            for (int i = 0; i < count; i++)
            {
                this[i].Size = value;
            }
        }
    }

    bool IFont.IsStrikethrough
    {
        get
        {
            int count = GetFontCount();
            if (count == 0)
            {
                return false;
            }
            // Reads only the on/off flag. The kind of strikethrough is compared separately in
            // StrikethroughType.
            bool result = this[0].IsStrikethrough;
            for (int i = 1; i < count; i++)
            {
                if (result != this[i].IsStrikethrough)
                {
                    return false;
                }
            }
            return result;
        }
        set
        {
            int count = GetFontCount();
            for (int i = 0; i < count; i++)
            {
                this[i].IsStrikethrough = value;
            }
        }
    }

    string IFont.StrikethroughType
    {
        get
        {
            int count = GetFontCount();
            if (count == 0)
            {
                return "";
            }
            // String inequality compares by value and is case-sensitive, so "Single" and "single"
            // count as mixed. An empty range and a mixed range both give the empty string.
            string result = this[0].StrikethroughType;
            for (int i = 1; i < count; i++)
            {
                if (result != this[i].StrikethroughType)
                {
                    return "";
                }
            }
            return result;
        }
        set
        {
            int count = GetFontCount();
            for (int i = 0; i < count; i++)
            {
                this[i].StrikethroughType = value;
            }
        }
    }

    bool IFont.IsSubscript
    {
        get
        {
            int count = GetFontCount();
            if (count == 0)
            {
                return false;
            }
            // Subscript and superscript are aggregated separately, so each getter looks only at
            // its own flag on each cell.
            bool result = this[0].IsSubscript;
            for (int i = 1; i < count; i++)
            {
                if (result != this[i].IsSubscript)
                {
                    return false;
                }
            }
            return result;
        }
        set
        {
            int count = GetFontCount();
            for (int i = 0; i < count; i++)
            {
                this[i].IsSubscript = value;
            }
        }
    }

    bool IFont.IsSuperscript
    {
        get
        {
            int count = GetFontCount();
            if (count == 0)
            {
                return false;
            }
            bool result = this[0].IsSuperscript;
            for (int i = 1; i < count; i++)
            {
                if (result != this[i].IsSuperscript)
                {
                    return false;
                }
            }
            return result;
        }
        set
        {
            int count = GetFontCount();
            for (int i = 0; i < count; i++)
            {
                this[i].IsSuperscript = value;
            }
        }
    }

    FontUnderlineType IFont.Underline
    {
        get
        {
            int count = GetFontCount();
            if (count == 0)
            {
                // FontUnderlineType.None is returned for an empty range and for differing
                // underlines alike, so it cannot be told apart from cells that all have no
                // underline.
                return FontUnderlineType.None;
            }
            FontUnderlineType result = this[0].Underline;
            for (int i = 1; i < count; i++)
            {
                if (result != this[i].Underline)
                {
                    return FontUnderlineType.None;
                }
            }
            return result;
        }
        set
        {
            int count = GetFontCount();
            for (int i = 0; i < count; i++)
            {
                this[i].Underline = value;
            }
        }
    }

    string IFont.FontName
    {
        get
        {
            int count = GetFontCount();
            if (count == 0)
            {
                // Returns null for no cells or differing names. The comparison is case-sensitive
                // by value, and a range whose cells all have a null name also yields null.
                return null;
            }
            string result = this[0].FontName;
            for (int i = 1; i < count; i++)
            {
                if (result != this[i].FontName)
                {
                    return null;
                }
            }
            return result;
        }
        set
        {
            int count = GetFontCount();
            for (int i = 0; i < count; i++)
            {
                // Assigns the same name to every cell, and nothing here checks the value first.
                this[i].FontName = value;
            }
        }
    }

    FontVertialAlignmentType IFont.VerticalAlignment
    {
        get
        {
            int count = GetFontCount();
            if (count == 0)
            {
                // Baseline is returned for an empty range and for a mixed one, so it cannot be
                // told apart from cells that all sit on the baseline.
                return FontVertialAlignmentType.Baseline;
            }
            FontVertialAlignmentType result = this[0].VerticalAlignment;
            for (int i = 1; i < count; i++)
            {
                if (result != this[i].VerticalAlignment)
                {
                    return FontVertialAlignmentType.Baseline;
                }
            }
            return result;
        }
        set
        {
            int count = GetFontCount();
            for (int i = 0; i < count; i++)
            {
                this[i].VerticalAlignment = value;
            }
        }
    }

    bool IFont.IsAutoColor
    {
        // Reports false whatever the cells hold. There is no setter, so auto color cannot be
        // changed through a range.
        get
        {
            return false;
        }
    }

    public Font GenerateNativeFont()
    {
        // A range never yields a native Font, and callers always get NotSupportedException.
        throw new NotSupportedException();
    }

    public void BeginUpdate()
    {
    }

    public void EndUpdate()
    {
    }
}
