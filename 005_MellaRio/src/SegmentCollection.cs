/*
 * Lists segments for a shape host. AddSpan and DeleteAt hand the work to the host, while Append
 * and Detach change the inner list directly, so the list changes only when something calls those
 * two.
 */
using System.Collections;

internal class SegmentCollection : CollectionBase
{
    private ShapeHost host;

    internal SegmentCollection(ShapeHost shapeHost)
    {
        this.host = shapeHost;
    }

    public Segment this[int index]
    {
        get
        {
            return (Segment)this.InnerList[index];
        }
    }

    public int AddSpan(int row, int column, int height, int width)
    {
        host.AddShape(row, 0, column, 0, height, width);
        // Returns the last index, which is the new segment only if the host's AddShape appended it
        // to this collection.
        return this.Count - 1;
    }

    public void DeleteAt(int index)
    {
        // Does not remove the entry from the list itself; the list shrinks only through Detach.
        host.RemoveShape((WorksheetShapeBase)this[index]);
    }

    internal int Append(Segment segment)
    {
        this.InnerList.Add((object)segment);
        return this.Count - 1;
    }

    internal void Detach(Segment segment)
    {
        this.InnerList.Remove((object)segment);
    }
}
