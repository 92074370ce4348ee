/*
 * Wraps a record so that records can be sorted by its ExcelZorder. It also holds a separate draw
 * priority, which stays -1 until SetZIndex changes it.
 */
using System;

struct ZOrderItem : IComparable
{
    int drawPriority;
    RecordSource container;
    internal ZOrderItem(RecordSource container)
    {
        this.container = container;
        drawPriority = -1;
    }

    internal int GetZIndex()
    {
        return drawPriority;
    }

    internal void SetZIndex(int value)
    {
        drawPriority =value;
    }

    internal RecordSource GetElement()
    {
        return container;
    }

    internal int GetOrder()
    {
        return container.ExcelZorder;
    }

    /// <summary>
    /// Ordering uses ExcelZorder only and ignores draw priority, so items with equal orders compare
    /// as 0. A null argument places this item first.
    /// </summary>
    public int CompareTo(Object obj)
    {
        if (obj == null)
        {
            return -1;
        }
        ZOrderItem o = (ZOrderItem)obj;
        if (GetOrder() == o.GetOrder())
        {
            return 0;
        }
        if (GetOrder() > o.GetOrder())
        {
            return 1;
        }
        return -1;
    }
}
