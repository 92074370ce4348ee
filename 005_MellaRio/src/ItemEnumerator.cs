/*
 * Walks a Row2 by index from zero up to row.method_0(), yielding row.method_8 results.
 */
using System.Collections;

internal class ItemEnumerator : IEnumerator
{
	private Row2 row;

	private int index = -1;

	internal ItemEnumerator(Row2 row)
	{
		this.row = row;
		index = -1;
	}

	bool IEnumerator.MoveNext()
	{
		index++;
		return index < row.method_0();
	}

	object IEnumerator.Current
	{
		get
		{
			// Out-of-range positions yield null instead of throwing.
			if (index >= 0 && index < row.method_0())
			{
				return row.method_8(index);
			}
			return null;
		}
	}

	void IEnumerator.Reset()
	{
		index = -1;
	}
}
