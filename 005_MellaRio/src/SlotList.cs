/*
 * Keeps CellFormat6 entries looked up by the id their ttv() returns, creating one on demand from
 * the context's roi() result. Lookups scan in list order and return the first match.
 */
using System.Collections;

internal class SlotList : CollectionBase
{
	private WorkbookContext2 context;

	internal SlotList(WorkbookContext2 context)
	{
		this.context = context;
	}

	public CellFormat6 GetOrCreate(int id)
	{
		CellFormat6 format = FindById(id);
		if (format != null)
		{
			return format;
		}
		format = new CellFormat6(context.roi(), id);
		InnerList.Add(format);
		return format;
	}

	internal CellFormat6 FindById(int id)
	{
		foreach (CellFormat6 format in List)
		{
			if (format.ttv() == id)
			{
				return format;
			}
		}
		return null;
	}

	internal CellFormat6 ItemAt(int index)
	{
		return (CellFormat6)InnerList[index];
	}

	internal bool HasMatchingOwner(int id)
	{
		CellData3 data = GetHandleAt(id);
		if (data == null)
		{
			// An id with no format, or a format whose tts() is null, counts as a match.
			return true;
		}
		if (context.roi().rkh() == null)
		{
			return false;
		}
		return data.xpr() == context.roi().__n2c624232cdd221771294dfbb().xpr();
	}

	internal CellData3 GetHandleAt(int id)
	{
		CellFormat6 format = FindById(id);
		if (format == null)
		{
			return null;
		}
		return format.tts();
	}

	internal void CopyFrom(SlotList source)
	{
		// Existing entries are dropped, so this list ends with one new CellFormat6 per source
		// entry, with the same id and in source order.
		InnerList.Clear();
		for (int i = 0; i < source.Count; i++)
		{
			CellFormat6 copy = new CellFormat6(context.roi(), source.ItemAt(i).ttv());
			copy.ttu(source.ItemAt(i));
			InnerList.Add(copy);
		}
	}
}
