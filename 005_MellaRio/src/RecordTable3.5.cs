/*
 * Holds column widths and a set of flag-backed properties for a partial class. Widths live in two
 * stores: agpr keeps CellRow entries with widths in twips (points times 20), and keyLookup,
 * exposed as Styles, keeps CellRecord5 entries with widths in character units. Point and inch
 * setters end in SetColumnWidth, while pixel and character setters end in SetColumnWidthChars.
 * SetColumnWidthChars snaps each value to a whole pixel count, using Book.tcl() as the character
 * width plus a 5-pixel padding. The getters reverse these conversions, and the byte field flags
 * backs IsShown and HasCustomWidth.
 */
using System;
using System.Data;

internal partial class RecordTable3
{
    private void FillHeaderCaptions(DataTable table, int row, int column, int count)
    {
        Book.tdi().afoo();
        // Clamps the count so that column lookups past the last DataTable column never happen;
        // cells are written left to right from the given column.
        if (table.Columns.Count < count)
            count = table.Columns.Count;

        for (int i = 0; i < count; i++)
        {
            string caption = table.Columns[i].Caption;
            Cell4 cell = GetCell(row, (short)(column + i), false);
            cell.uaw(caption);
        }
    }

    internal bool IsVisible
    {
        get { return visible; }
        set { visible = value; }
    }

    internal void ApplyCellStyle(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        cursor.SetArea(this, firstRow, firstColumn, lastRow, lastColumn);
    }

    internal void ApplyCellStyleFlagged(int firstRow, int firstColumn, int lastRow, int lastColumn, bool flag)
    {
        // Always passes true as the first flag, so this is ApplyCellStyleFlagPair with its first
        // argument fixed.
        cursor.MergeArea(this, firstRow, firstColumn, lastRow, lastColumn, true, flag);
    }

    internal void ApplyCellStyleFlagPair(int firstRow, int firstColumn, int lastRow, int lastColumn, bool first, bool second)
    {
        cursor.MergeArea(this, firstRow, firstColumn, lastRow, lastColumn, first, second);
    }

    internal void ApplyCellStyleRaw(int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        cursor.ClearArea(firstRow, firstColumn, lastRow, lastColumn);
    }

    internal void ClearColumnWidth(int column)
    {
        SetColumnWidth(column, 0d);
    }

    internal void HideColumn(int column, bool keepWidth)
    {
        if (!keepWidth)
            SetColumnWidth(column, 0d);
        // The entry is marked after the optional zeroing, so a hidden column keeps its stored
        // width when keepWidth is true.
        agpr.wde(column).akdl(true);
    }

    internal void SetColumnWidthUnits(int column, double width)
    {
        SetColumnWidth(column, width);
    }

    public void SetColumnWidthFromPixels(int column, int pixels)
    {
        // Converts pixels to points through Book.tfg(); with a value of 96, 48 pixels give 36
        // points.
        double points = pixels * 72f / Book.tfg();
        SetColumnWidth(column, points);
    }

    public void SetColumnWidthInPoints(int column, double inches)
    {
        // Multiplies by 72, so the argument is taken as inches and stored as points.
        SetColumnWidth(column, inches * 72d);
    }

    public void SetColumnWidth(int column, double width)
    {
        // The 409.5 cap keeps the twip value at or below 8190, which fits the ushort stored below.
        if (width < 0d || width > 409.5)
            throw new FormulaException(ErrorCode3.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));

        // Rounds to the nearest twip: 8.43 points gives (int)(168.6 + 0.5) = 169, which reads back
        // as 8.45.
        int twips = (int)(width * 20d + 0.5);
        ushort value = (ushort)twips;
        CellRow row = agpr.wdc(column, false, true);
        row.akdi(value);
        // A zero width also sets the entry's akdq flag; any other width clears it.
        if (width == 0d)
            row.akdq(true);
        else
            row.akdq(false);
    }

    public double GetColumnWidth(int column)
    {
        NameValidator.bbjz(column);
        int index = agpr.wdh(column);
        // With no stored entry, the result is the default PointWidth unless HasCustomWidth is set,
        // in which case it is 0.
        if (index == -1)
        {
            if (!HasCustomWidth)
                return PointWidth;
            return 0d;
        }

        CellRow row = agpr.wdd(index);
        // An entry whose akdw flag is set reports 0 whatever width it holds.
        if (row.akdw())
            return 0d;
        return row.akdi() / 20d;
    }

    internal int GetColumnWidthInPixels(int column)
    {
        // Indexes outside 0..1048575 get the default width rather than an exception; for example,
        // 15 points with Book.tfh() at 96 gives (int)(20 + 0.5) = 20 pixels.
        if (column < 0 || column > 1048575)
            return (int)(PointWidth * Book.tfh() / 72d + 0.5);

        int index = agpr.wdh(column);
        if (index == -1)
            return (int)(PointWidth * Book.tfh() / 72d + 0.5);

        CellRow row = agpr.wdd(index);
        return (int)(row.akdi() / 20d * Book.tfh() / 72d + 0.5);
    }

    internal void ZeroColumnWidth(int column)
    {
        SetColumnWidthChars(column, 0d);
    }

    public int GetColumnPixelWidth(int column)
    {
        double width = GetColumnWidth(column);
        // Truncates instead of rounding, unlike GetColumnWidthInPixels, and scales by Book.tfg()
        // rather than Book.tfh().
        return (int)(width * Book.tfg() / 72d);
    }

    public double GetColumnWidthInInches(int column)
    {
        double width = GetColumnWidth(column);
        return width / 72d;
    }

    public void SetColumnWidthFromPixelsRounded(int column, int pixels)
    {
        int charWidth = Book.tcl();
        Book.tdj();
        int padding = Book.tfe();
        // Below one character plus padding, the width is a plain fraction of that span: 6 pixels
        // with 7 + 5 gives 0.5.
        if (pixels < charWidth + padding)
        {
            double ratio = 1d * pixels / (charWidth + padding);
            SetColumnWidthChars(column, ratio);
            return;
        }

        // Otherwise 5 pixels come off and the rest is divided by the character width to two
        // decimals: 64 pixels at 7 gives 5900 / 7 = 842.86, rounded to 843 and then 8.43. There is
        // no cap, so very wide pixel input makes SetColumnWidthChars throw.
        double chars = (int)((pixels - 5) * 100d / charWidth + 0.5) / 100d;
        SetColumnWidthChars(column, chars);
    }

    internal void SetColumnWidthByPixelsStepped(int column, int pixels)
    {
        int charWidth = Book.tcl();
        Book.tdj();
        int padding = Book.tfe();
        if (pixels < charWidth + padding)
        {
            double ratio = 1d * pixels / (charWidth + padding);
            SetColumnWidthChars(column, ratio);
            return;
        }

        double chars = (int)((pixels - 5) * 100d / charWidth + 0.5) / 100d;
        // Caps the result at 255 so that SetColumnWidthChars accepts it.
        if (chars > 255d)
            chars = 255d;
        SetColumnWidthChars(column, chars);
    }

    internal void SetColumnWidthByPixelsAlt(int column, int pixels)
    {
        int charWidth = Book.tcl();
        Book.tdj();
        int padding = Book.tfe();
        if (pixels < charWidth + padding)
        {
            double ratio = 1d * pixels / (charWidth + padding);
            // Unlike the stepped variant, this one also caps the fractional branch.
            if (ratio > 255d)
                ratio = 255d;
            SetColumnWidthChars(column, ratio);
            return;
        }

        double chars = (int)((pixels - 5) * 100d / charWidth + 0.5) / 100d;
        if (chars > 255d)
            chars = 255d;
        SetColumnWidthChars(column, chars);
    }

    public void SetColumnWidthFromUnits(int column, double units)
    {
        // Units are scaled by Book.tfg() and rounded to pixels: 0.5 at 96 gives 48 pixels, which
        // go through the pixel path.
        SetColumnWidthFromPixelsRounded(column, (int)(Book.tfg() * units + 0.5));
    }

    public void SetColumnWidthChars(int column, double width)
    {
        if (width > 255d || width < 0d)
            throw new FormulaException(ErrorCode3.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));

        int charWidth = Book.tcl();
        int padding = 5;
        int pixels;
        if (width >= 1d)
        {
            // Whole-character widths are rounded through pixels and back. At a character width of
            // 7, 8.43 gives (int)(9.43 * 7 + 5.5) = 71 pixels, and (71 - 5 - 7) / 7 gives 8.43
            // again.
            pixels = (int)((width + 1d) * charWidth + padding + 0.5);
            width = (int)((pixels - padding - charWidth) * 100d / charWidth + 0.5) / 100d;
        }
        else
        {
            // Fractional widths scale against the character width plus padding: 0.3 at 12 gives 4
            // pixels, which store as 0.33.
            pixels = (int)(width * (charWidth + padding) + 0.5);
            width = (int)(pixels * 100d / (charWidth + padding) + 0.5) / 100d;
        }

        CellRecord5 record = keyLookup.ardt(column);
        record.xvx(width);
    }

    internal int GetColumnPixelsAdjusted(int column)
    {
        NameValidator.bbka(column);
        // Starts from the ardn default and then uses the stored record's width if one exists;
        // unlike GetColumnUnits, it does not check xwc.
        double width = Styles.ardn(column, true);
        int index = keyLookup.ardv(column);
        if (index != -1)
        {
            CellRecord5 record = keyLookup.ardr(index);
            width = record.xvw();
        }

        if (width > 1d)
        {
            int pixels = (int)(width * Book.tcl() + 0.5);
            int padding = 5;
            return pixels + padding;
        }
        return (int)(width * (Book.tcl() + 5) + 0.5);
    }

    public int GetColumnScaledWidth(int column)
    {
        NameValidator.bbka(column);
        double width = GetColumnUnits(column);
        bool pageLayout = agps.lrc() == BookState.PageLayout;
        // Page-layout state widens the pixel result by 5 percent: 64 pixels become (int)(67.2 +
        // 0.5) = 67.
        double scale = pageLayout ? 1.05 : 1d;

        if (width > 1d)
        {
            int pixels = (int)(width * Book.tcl() + 0.5);
            int padding = 5;
            return (int)((pixels + padding) * scale + 0.5);
        }
        int scaled = (int)(width * (Book.tcl() + 5) + 0.5);
        return (int)(scaled * scale + 0.5);
    }

    public double GetColumnWidthRatio(int column)
    {
        return (double)GetColumnWidthUnitsFromFont(column) / (double)Book.tfg();
    }

    public int GetColumnWidthUnitsFromFont(int column)
    {
        int chars = GetColumnChars(column);
        FontInfo4 font = (FontInfo4)Book.tch()[0];
        string fontName = font.xrd();
        bool isPlain = !font.xqs() && !font.xqr();
        int fontSize = font.xrg();
        int sheetWidth = Book.tdj(ParentSheet.lpq()).lpz().wit();
        // Returns GetColumnChars unchanged; the font and sheet values read above do not affect the
        // result.
        return chars;
    }

    public int GetColumnWidthChars(int column)
    {
        return GetColumnChars(column);
    }

    public double GetColumnWidthCharsRatio(int column)
    {
        return (double)GetColumnWidthChars(column) / (double)Book.tfg();
    }

    public int GetColumnChars(int column)
    {
        NameValidator.bbka(column);
        double width = GetColumnUnits(column);
        if (width > 1d)
        {
            int pixels = (int)(width * Book.tcl() + 0.5);
            int padding = 5;
            // Inverse of the setter: 8.43 at a character width of 7 gives 59 + 5 = 64 pixels, and
            // 0.5 gives (int)(0.5 * 12 + 0.5) = 6.
            return pixels + padding;
        }
        return (int)(width * (Book.tcl() + 5) + 0.5);
    }

    public double GetColumnUnits(int column)
    {
        NameValidator.bbka(column);
        int index = keyLookup.ardv(column);
        // A column with no stored record falls back to ardn with false; a record whose xwc flag is
        // set reports 0.
        if (index == -1)
            return Styles.ardn(column, false);

        CellRecord5 record = keyLookup.ardr(index);
        if (record.xwc())
            return 0d;
        return record.xvw();
    }

    internal RangeList Sheet
    {
        get { return cursor; }
    }

    internal Workbook2 Book
    {
        get { return agps.loe(); }
    }

    public int VisibleCount
    {
        get
        {
            // Returns akcz of the first entry whose akdh is true, scanning in stored order, or 0
            // if no entry qualifies.
            for (int i = 0; i < agpr.Count; i++)
            {
                CellRow row = agpr.wdd(i);
                if (row.akdh())
                    return row.akcz;
            }
            return 0;
        }
    }

    public int FirstIndex
    {
        get { return agpr.wdm(); }
    }

    public int LastIndex
    {
        get { return agpr.wdh(); }
    }

    public int NextUsedIndex
    {
        get
        {
            int first = -1;
            for (int i = 0; i < agpr.Count; i++)
            {
                CellRow row = agpr.wdd(i);
                if (!row.akdh())
                    continue;

                Cell4 cell = row.akdj(0);
                // Keeps the smallest ube() from the first cell of each entry where akdh is true;
                // first stays negative until the first match, and 0 is returned when nothing
                // matches.
                if (cell.ube() < first || first < 0)
                    first = cell.ube();
            }

            if (first < 0)
                return 0;
            return first;
        }
    }

    public int FindPreviousUsed(int column)
    {
        return FindPreviousIndex(column);
    }

    public int FindPreviousIndex(int column)
    {
        // Scans from the last entry backward and stops at the first non-blank cell in the column;
        // an empty result gives 0, the same value as a hit whose akcz is 0.
        for (int i = Rows.Count - 1; i >= 0; i--)
        {
            CellRow row = Rows.wdd(i);
            Cell4 cell = row.akdo(column);
            if (cell != null && cell.GetTypeTag() != CellKind5.Blank)
                return row.akcz;
        }
        return 0;
    }

    public int TotalCount
    {
        get { return agpr.wdl(); }
    }

    public int LastColumnIndex
    {
        // Passes -1 to GetCount, which is the column argument given to agpr.wdl.
        get { return GetCount(-1); }
    }

    internal int GetCount(int column)
    {
        return agpr.wdl(column);
    }

    public int MaxIndex
    {
        get { return agpr.wdf(); }
    }

    public int DefaultFormat
    {
        get { return defaultFormat; }
        // The cast to short wraps values outside the short range.
        internal set { defaultFormat = (short)value; }
    }

    internal int ResolveFormatIndex(short fallback)
    {
        // A negative stored format means none is set, so the caller's fallback is used.
        if (defaultFormat >= 0)
            return defaultFormat;
        return fallback;
    }

    internal byte Flags
    {
        get { return flags; }
        set { flags = value; }
    }

    public bool IsShown
    {
        // Bit 0 set means hidden; setting the property to true clears only that bit with the mask
        // 254.
        get { return (flags & 1) == 0; }
        set
        {
            if (!value)
                flags |= 1;
            else
                flags &= 254;
        }
    }

    internal bool HasCustomWidth
    {
        // Bit 1 records a custom width, which GetColumnWidth consults for columns with no entry;
        // the mask 253 clears only that bit.
        get { return (flags & 2) != 0; }
        set
        {
            if (value)
                flags |= 2;
            else
                flags &= 253;
        }
    }

    public ColumnPlan Styles
    {
        get { return keyLookup; }
    }

    internal byte OutlineLevel
    {
        get { return lastValue; }
        set { lastValue = value; }
    }

    internal byte ThemeIndex
    {
        get { return limit; }
        set { limit = value; }
    }

    public void SetStyleAt(int column, CellStyle2 style, NodeOptions options)
    {
        Styles.ardt(column).xvx(style, options);
    }

    public void ApplyStyleToColumn(int column, CellStyle2 style, NodeOptions options)
    {
        NameValidator.bbjz(column);
        // Validates the column, then creates the agpr entry if needed before applying the style.
        Rows.wdc(column, false, true).akdi(style, options);
    }
}
