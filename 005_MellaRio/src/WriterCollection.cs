/*
 * Stores ChartWriter2 items in CollectionBase's inner list and reads them back by index, either as
 * ChartWriter2 or as SeriesSource.
 */
using System.Collections;

internal class WriterCollection : CollectionBase, IItemCollection
{
	public ChartWriter2 this[int index]
	{
		get
		{
			return (ChartWriter2)base.InnerList[index];
		}
	}

	internal SeriesSource NodeAt(int index)
	{
		return (SeriesSource)base.InnerList[index];
	}

	public void Add(ChartWriter2 item)
	{
		base.InnerList.Add(item);
	}
}
