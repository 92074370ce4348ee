/*
 * Groups Cell4 children under one container that also carries a BoundingBox of properties and an
 * integer record type. AddChild calls fru(this) on each child before storing it. GetTotalSize sums
 * the container's own fto() with its children's sizes and recurses into children for which ftj()
 * is true.
 */
using System.Collections;

[System.Reflection.DefaultMember("Item")]
internal class RecordContainer2 : Cell4
{
    private ArrayList m_children;
    private BoundingBox m_properties;
    private int m_recordType;

    internal RecordContainer2(ShapeCollection shapes) : base(shapes, default(ObjectKind), shapes)
    {
        m_children = new ArrayList();
        fth().awws().aolo(513);
        m_properties = new BoundingBox();
    }

    internal BoundingBox Properties
    {
        get
        {
            return m_properties;
        }
    }

    internal int RecordType
    {
        get
        {
            return m_recordType;
        }
    }

    internal void SetRecordType(int value)
    {
        m_recordType = value;
    }

    /// <summary>
    /// Starts from fto() less 8. When ftj() is false or there are no children, that value is the
    /// result. A nested container adds its own total plus 8, and any other child adds its fto().
    /// Example: an fto() of 20 gives 12, a plain child of 10 makes 22, and a nested container
    /// totalling 4 adds 12, giving 34.
    /// </summary>
    internal int GetTotalSize()
    {
        int size = fto() - 8;
        if (!ftj())
        {
            return size;
        }
        if (m_children == null || m_children.Count == 0)
        {
            return size;
        }
        foreach (Cell4 child in m_children)
        {
            if (child.ftj())
            {
                size += ((RecordContainer2)child).GetTotalSize() + 8;
            }
            else
            {
                size += child.fto();
            }
        }
        return size;
    }

    internal Cell4 GetChild(int index)
    {
        return (Cell4)m_children[index];
    }

    internal ArrayList Children
    {
        get
        {
            return m_children;
        }
    }

    /// <summary>
    /// Returns null, not an empty array, after ClearChildren. ResetChildren restores an empty list.
    /// </summary>
    internal Cell4[] ToArray()
    {
        if (m_children == null)
        {
            return null;
        }
        Cell4[] result = new Cell4[m_children.Count];
        for (int i = 0; i < m_children.Count; i++)
        {
            result[i] = (Cell4)m_children[i];
        }
        return result;
    }

    internal void ClearChildren()
    {
        m_children = null;
    }

    internal void ResetChildren()
    {
        m_children = new ArrayList();
    }

    internal void AddChild(Cell4 child)
    {
        child.fru(this);
        m_children.Add(child);
    }

    internal void CopyFrom(RecordContainer2 source, CellFormat9 format)
    {
        fru(source, format);
        if (source.m_properties != null)
        {
            m_properties = new BoundingBox();
            m_properties.CopyFrom(source.m_properties);
        }
    }
}
