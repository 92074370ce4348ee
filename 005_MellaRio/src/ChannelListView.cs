/*
 * Tests cells against the filter entry picked by currentIndex in book.stf() and turns that entry
 * into a colour. MatchesFilter compares a cell's resolved style with that entry. Apply copies one
 * of the entry's two colour specs into colors, anuu when enabled and anut when not, and GetColor
 * resolves colors against the book.
 */
using System.Drawing;

class ChannelListView
{
    private RadioController controller;
    private bool enabled = true;
    private int currentIndex;
    private ColorSpec colors = new ColorSpec(false);

    internal ChannelListView(RadioController owner)
    {
        controller = owner;
    }

    internal bool MatchesFilter(CellRecord3 cell, int row, int column)
    {
        Workbook4 workbook = controller.aqbq().aqba().afqr();
        Workbook2 book = workbook.lfl();
        // An index beyond the list's range accepts every cell. Count itself is one past the last
        // position, so it counts as beyond the range.
        if (currentIndex < 0 || currentIndex >= book.stf().Count)
        {
            return true;
        }
        CellStyle3 filter = book.stf().afdt(currentIndex);
        CellStyle3 style = null;
        // A result of -1 means the cell has no style of its own, so the book's default style sti()
        // stands in for it.
        int index = workbook.lfo().afpe(cell, 0, 0);
        if (index != -1)
        {
            style = book.ssl(index);
        }
        else
        {
            style = book.sti();
        }
        if (!enabled)
        {
            // When disabled, a non-basic anuu is compared with the style's anwo().wto; a basic one
            // matches only a colour whose red, green and blue are all zero, with alpha masked off.
            if (!filter.anuu.IsBasic())
            {
                return style.anwo().wto.IsSameWithContext(filter.anuu, book.srs(), book.srs());
            }
            Color color = style.anwo().wva();
            return (color.ToArgb() & 0xFFFFFF) == 0;
        }
        // Enabled matching goes by the entry's FlagState: None needs None, Solid needs Solid plus
        // an equal anuu, and any other state needs the same state plus equal anuu and anut.
        FlagState state = filter.anvs();
        if (state == FlagState.None)
        {
            return style.anvs() == FlagState.None;
        }
        if (state == FlagState.Solid)
        {
            if (style.anvs() != FlagState.Solid)
            {
                return false;
            }
            return style.anuu.IsSameWithContext(filter.anuu, book.srs(), book.srs());
        }
        if (style.anvs() != filter.anvs())
        {
            return false;
        }
        if (!style.anuu.IsSameWithContext(filter.anuu, book.srs(), book.srs()))
        {
            return false;
        }
        return style.anut.IsSameWithContext(filter.anut, book.srs(), book.srs());
    }

    internal void CopyFrom(ChannelListView source, bool deep)
    {
        // Only the two selection fields are copied; colors keeps its own value.
        enabled = source.enabled;
        currentIndex = source.currentIndex;
    }

    public bool IsEnabled()
    {
        return enabled;
    }

    public void IsEnabled(bool value)
    {
        enabled = value;
    }

    internal int CurrentIndex()
    {
        return currentIndex;
    }

    internal void CurrentIndex(int value)
    {
        currentIndex = value;
    }

    internal ColorSpec Colors()
    {
        return colors;
    }

    internal void Colors(ColorSpec value)
    {
        colors = value;
    }

    public Color GetColor(Workbook2 book)
    {
        return colors.ResolveColor(book.srs());
    }

    internal bool IsSingleSelection()
    {
        // Index 1 and anything at or below 0 count as single, so Apply leaves colors unchanged for
        // them; 2 or more does not.
        if (currentIndex > 0)
        {
            return currentIndex == 1;
        }
        return true;
    }

    internal void Apply(Workbook2 book)
    {
        if (IsSingleSelection())
        {
            return;
        }
        CellStyle3 style = book.stf().afdt(currentIndex);
        if (enabled)
        {
            colors = style.anuu;
        }
        else
        {
            colors = style.anut;
        }
    }
}
