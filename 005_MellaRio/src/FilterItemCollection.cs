/*
 * Stores CellFormat6 items in the inherited list through AddItem, which returns the new index, and
 * keeps a separate Items list plus Name and Tag.
 */
using System.Collections;

internal class FilterItemCollection : CollectionBase
{
	internal ArrayList Items;
	internal string Name;
	internal string Tag;

	internal FilterItemCollection()
	{
		Items = new ArrayList();
		Tag = string.Empty;
	}

	internal int AddItem(CellFormat6 item)
	{
		InnerList.Add(item);
		return InnerList.Count - 1;
	}

	public CellFormat6 this[int index]
	{
		get
		{
			return (CellFormat6)InnerList[index];
		}
	}
}
