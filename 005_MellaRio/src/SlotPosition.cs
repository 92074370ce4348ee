/*
 * Pairs a ChartSeries4 with a settable position and orders such pairs by the table's method_0
 * value, so collections of them sort by that key.
 */
using System;

internal struct SlotPosition : IComparable
{
    private int position;

    private ChartSeries4 table;

    internal SlotPosition(ChartSeries4 table)
    {
        this.table = table;
        // Starts at -1 until Position is set.
        position = -1;
    }

    internal int Position
    {
        get
        {
            return position;
        }
        set
        {
            position = value;
        }
    }

    internal ChartSeries4 Table
    {
        get
        {
            return table;
        }
    }

    internal int SortKey
    {
        get
        {
            return table.method_0();
        }
    }

    int IComparable.CompareTo(object other)
    {
        if (other == null)
        {
            // Null counts as greater, so this slot sorts ahead of it.
            return -1;
        }
        SlotPosition slot = (SlotPosition)other;
        if (SortKey == slot.SortKey)
        {
            return 0;
        }
        // Ascending order: keys 3 and 5 give -1, so key 3 comes first.
        if (SortKey > slot.SortKey)
        {
            return 1;
        }
        return -1;
    }
}
