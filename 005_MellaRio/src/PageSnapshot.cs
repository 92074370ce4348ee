/*
 * Holds a ColumnRange and a list of CellRecord7 items. CopyFrom appends another snapshot's items
 * after any it already holds and replaces Source with the other's.
 */
using System.Collections;

internal class PageSnapshot
{
    private ColumnRange m_source;
    private ArrayList m_items;

    internal ColumnRange Source
    {
        get { return m_source; }
        set { m_source = value; }
    }

    internal ArrayList Items
    {
        get { return m_items; }
    }

    internal PageSnapshot()
    {
        m_items = new ArrayList();
    }

    internal void CopyFrom(PageSnapshot other)
    {
        if (other.m_items != null && other.m_items.Count > 0)
        {
            for (int i = 0; i < other.m_items.Count; i++)
            {
                // The cast throws InvalidCastException if the other list holds anything but
                // CellRecord7.
                CellRecord7 item = (CellRecord7)other.m_items[i];
                m_items.Add(item);
            }
        }
        m_source = other.m_source;
    }
}
