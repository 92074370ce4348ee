/*
 * Tests whether a worksheet cell's style matches a reference style, picked by index from a
 * workbook collection, and copies a color from that reference style. MatchesCell reaches the
 * workbook through the stored entry and finds the cell's own style, or a fallback style. The
 * active flag picks the test: inactive compares one color, active compares value kinds and then
 * colors. ApplyFrom uses the same flag to choose which reference color to store in palette.
 */
using System;
using System.Linq;
using System.Drawing;

internal class CellCursor
{
    internal CellCursor(CellEntry4 entry)
    {
        this.entry = entry;
    }
    internal bool MatchesCell(Cell4 cell, int row, int column)
    {
        Worksheet2 sheet = this.entry.arjj().arix().agsk();
        Workbook2 book = sheet.loe();
        // A negative index, or one at or past the collection's count, means there is no reference
        // style, so every cell matches.
        if (this.index < 0)
        {
            return true;
        }
        if (this.index >= book.teu().Count)
        {
            return true;
        }
        CellStyle2 filter = book.teu().agfm(this.index);
        CellStyle2 style = null;
        // A result of -1 means the cell has no style of its own, so the style from tex is used.
        int styleIndex = sheet.loi().agqw(cell, 0, 0);
        if (styleIndex != -1)
        {
            style = book.tdc(styleIndex);
        }
        else
        {
            style = book.tex();
        }
        if (!this.active)
        {
            if (filter.apbk.Transparent)
            {
                Color color = style.apdg().xrj();
                // The mask 16777215 (0xFFFFFF) drops alpha, so opaque black 0xFF000000 matches a
                // transparent reference.
                return (color.ToArgb() & 16777215) == 0;
            }
            return style.apdg().xpx.MatchesWithColors(filter.apbk, book.tdi(), book.tdi());
        }
        ValueKind2 kind = filter.apcj();
        // None matches only None, Solid compares apbk alone, and any other kind needs equal kinds
        // plus matching apbk and apbj.
        switch (kind)
        {
            case ValueKind2.None:
                return style.apcj() == ValueKind2.None;
            case ValueKind2.Solid:
                if (style.apcj() != ValueKind2.Solid)
                {
                    return false;
                }
                return style.apbk.MatchesWithColors(filter.apbk, book.tdi(), book.tdi());
            default:
                if (style.apcj() != filter.apcj())
                {
                    return false;
                }
                if (!style.apbk.MatchesWithColors(filter.apbk, book.tdi(), book.tdi()))
                {
                    return false;
                }
                return style.apbj.MatchesWithColors(filter.apbj, book.tdi(), book.tdi());
        }
    }
    /// <summary>
    /// Copies only flag and index; entry and palette stay this cursor's own.
    /// </summary>
    internal void CopyFrom(CellCursor other, bool deep)
    {
        this.active = other.active;
        this.index = other.index;
    }
    public bool IsActive()
    {
        return this.active;
    }
    public void SetActive(bool value)
    {
        this.active = value;
    }
    internal int Index()
    {
        return this.index;
    }
    internal void SetIndex(int value)
    {
        this.index = value;
    }
    internal ColorValue Palette()
    {
        return this.palette;
    }
    internal void SetPalette(ColorValue value)
    {
        this.palette = value;
    }
    public Color GetCellColor(Workbook2 book)
    {
        return this.palette.GetColor(book.tdi());
    }
    internal bool HasSingleIndex()
    {
        // True for index 1 or any index of zero or below, and ApplyFrom then leaves palette
        // unchanged.
        return this.index <= 0 || this.index == 1;
    }
    internal void ApplyFrom(Workbook2 book)
    {
        if (this.HasSingleIndex())
        {
            return;
        }
        CellStyle2 style = book.teu().agfm(this.index);
        // Active takes apbk and inactive takes apbj, matching the colors MatchesCell compares
        // first.
        if (this.active)
        {
            this.palette = style.apbk;
            return;
        }
        this.palette = style.apbj;
    }
    private CellEntry4 entry;
    private System.Int32 index;
    /// <summary>
    /// Starts true, so MatchesCell compares by value kind until SetActive(false) is called.
    /// </summary>
    private System.Boolean active = true;
    private ColorValue palette = new ColorValue(false);
}
