/*
 * Steps through a RecordList3 by index, starting before the first item. Current returns null
 * before MoveNext or past the end.
 */
using System.Collections;

internal class RecordEnumerator : IEnumerator
{
	private RecordList3 list;

	private int position = -1;

	internal RecordEnumerator(RecordList3 records)
	{
		list = records;
	}

	public bool MoveNext()
	{
		position++;
		return position < list.Count;
	}

	object IEnumerator.Current
	{
		get
		{
			if (position < 0)
			{
				return null;
			}
			if (position >= list.Count)
			{
				return null;
			}
			return list.wdd(position);
		}
	}

	public void Reset()
	{
		position = -1;
	}
}
