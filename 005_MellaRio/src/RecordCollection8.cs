/*
 * Keeps a list of Trendline2 items that all belong to one CellRecord3 owner. The Add overloads
 * build each item from a CellInfo2, and the indexed and named variants also stamp it with a
 * counter from the owner chain.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal class RecordCollection8 :  CollectionBase
{
	private CellRecord3 parent;
	internal RecordCollection8(CellRecord3 owner) {
		this.parent = owner;
	}

	public int Add(CellInfo2 info)
	{

		base.InnerList.Add(new Trendline2(this.parent, info));
		// Returns the new item's position in the list.
		return base.Count - 1;
	}

	internal int AddIndexed(CellInfo2 info)

	{

		Trendline2 cell = new Trendline2(this.parent, info);
		// Post-increment: the item gets the current counter value, so successive calls produce
		// consecutive numbers.
		cell.auhe(this.parent.aujw().aksz().rop++);
		base.InnerList.Add(cell);
		return base.Count - 1;
	}

	public int Add(CellInfo2 info, string name)
	{
		// A null or empty name falls back to the unnamed Add, which assigns no counter value.
		if (name != null && name != "")
		{
			if (name.Length > 255)
			{
				// Names over 255 characters are rejected before anything is added.
				throw new ArgumentException(RecordTableEnumerator.b("搯崱嬳ᘵ吷唹刻夽怿ⱁ╃⭅ⵇ摉", 6));
			}
			Trendline2 cell = new Trendline2(this.parent, info, name);

			cell.auhe(this.parent.aujw().aksz().rop++);
			base.InnerList.Add(cell);
			return base.Count - 1;
		}
		return this.Add(info);
	}

	public Trendline2 this[int index]
	{
		get
		{

			return (Trendline2)base.InnerList[index];
		}
	}

	internal void AddItem(Trendline2 cell)
	{

		base.InnerList.Add(cell);
	}

	internal void CopyFrom(RecordCollection8 source)
	{

		for (int i = 0; i < source.Count; i++)
		{
			// Each copy is bound to this collection's parent, not the source's. It is added first
			// and then given the source item's state.
			Trendline2 copy = new Trendline2(this.parent, source[i].auhe(), source[i].auhf());
			base.InnerList.Add(copy);
			copy.auhc(source[i]);
		}
	}
}
