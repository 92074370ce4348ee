/*
 * Keeps chart items in CollectionBase's inner list and exposes them as ElementItem2 through the
 * indexer or as ChartData2 through GetSeries.
 */
using System.Collections;

internal class SeriesCollection : CollectionBase, IElementList
{
    public ElementItem2 this[int index]
    {
        get
        {
            return (ElementItem2) this.InnerList[index];
        }
    }

    internal ChartData2 GetSeries(int index)
    {
        return (ChartData2) this.InnerList[index];
    }

    public void Add(ElementItem2 item)
    {
        this.InnerList.Add(item);
    }
}
