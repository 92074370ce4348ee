/*
 * Holds an ordered list of gradient stops. Add builds each stop by wrapping a color and a position
 * in a new StrokeStyle before appending it. IsEqual treats two collections as equal only when
 * their counts match and each pair of stops at the same index matches.
 */
using Spire.Presentation.Drawing;
using System.Collections;
using System.Drawing;

internal class GradientStopCollection : CollectionBase, IColorStops
{
    /// <summary>
    /// 索引器
    /// </summary>
    public ColorStop2 this[int index]
    {
        get
        {
            return (ColorStop2)this.InnerList[index];
        }
    }

    public void Add(Color color, float position)
    {
        StrokeStyle tabStop = new StrokeStyle();
        tabStop.__n5feceb66ffc86f38d952786c(color);
        tabStop.__n5feceb66ffc86f38d952786c(position);
        this.InnerList.Add(tabStop);
    }

    internal StrokeStyle GetStop(int index)
    {
        return (StrokeStyle)this.InnerList[index];
    }

    internal bool IsEqual(GradientStopCollection other)
    {
        // Checking the counts first keeps the loop below from indexing past the end of the shorter
        // list.
        if (this.Count != other.Count)
        {
            return false;
        }
        for (int i = 0; i < this.InnerList.Count; i++)
        {
            if (!this.GetStop(i).__n5feceb66ffc86f38d952786c(other.GetStop(i)))
            {
                return false;
            }
        }
        return true;
    }
}
