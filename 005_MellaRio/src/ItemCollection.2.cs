/*
 * Keeps items in the inherited inner list; the indexer and GetSlot read the same slot, casting it
 * to ILabelRenderer or ChartModel.
 */
using System.Collections;

internal class ItemCollection : CollectionBase, IRecordSource
{
	public ILabelRenderer this[int index]
	{
		get { return (ILabelRenderer)InnerList[index]; }
	}

	internal ChartModel GetSlot(int index)
	{
		return (ChartModel)InnerList[index];
	}

	public void Add(ILabelRenderer item)
	{
		InnerList.Add(item);
	}

	public ItemCollection()
	{
	}
}
