/*
 * Typed list of RowInfo2 entries in CollectionBase's inner list, read by index.
 */
using System.Collections;
using System.Drawing.Imaging;

internal class EntryList : CollectionBase
{
	public RowInfo2 this[int index]
	{
		get
		{
			return (RowInfo2) base.InnerList[index];
		}
	}

	internal void AddEntry(RowInfo2 entry)
	{
		base.InnerList.Add(entry);
	}
}
