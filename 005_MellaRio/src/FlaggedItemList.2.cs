/*
 * Keeps an ordered ArrayList of CellRange3 items together with an integer of flag bits. The bits
 * have inverted meaning: SetFlag(flag, true) clears the bit, and IsFlagClear then returns true,
 * while false sets it. GetItem and RemoveAt check the index first and throw FormulaException with
 * InvalidArgument when it is negative or not below Count.
 */
using System.Collections;

internal partial class FlaggedItemList
{
	internal int flagBits;

	internal ArrayList items = new ArrayList();

	internal FlaggedItemList()
	{
	}

	public bool IsFlagClear(ItemFlag flag)
	{
		return (this.flagBits & (int)flag) == 0;
	}

	public void SetFlag(ItemFlag flag, bool value)
	{
		if (value)
		{
			// Passing true clears the bit, so afterwards IsFlagClear(flag) is true.
			this.flagBits &= ~(int)flag;
			return;
		}
		this.flagBits |= (int)flag;
	}

	public int Count()
	{
		return this.items.Count;
	}

	public int Add(CellRange3 item)
	{
		this.items.Add(item);
		// The returned value is the new item's position, which is always the last index.
		return this.items.Count - 1;
	}

	public CellRange3 GetItem(int index)
	{
		int messageKey = 3;
		if (index < 0 || index >= this.items.Count)
		{
			throw new FormulaException(ErrorCode2.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", messageKey));
		}
		return (CellRange3)this.items[index];
	}

	public void RemoveAt(int index)
	{
		int messageKey = 18;
		if (index < 0 || index >= this.items.Count)
		{
			throw new FormulaException(ErrorCode2.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", messageKey));
		}
		this.items.RemoveAt(index);
	}
}
