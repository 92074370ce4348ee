using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal class Cell2Collection :
	global::System.Collections.CollectionBase
{
	internal Cell2Collection()
	{
	}

	internal void AddRange(Cell2Collection source)
	{
		for (int i = 0; i < source.Count; i++)
		{
			Cell2 copy = new Cell2();
			copy.CopyFrom(source[i]);
			InnerList.Add(copy);
		}
	}

	public Cell2 this[int index]
	{
		get
		{
			if (index >= InnerList.Count)
			{
				throw new ArgumentException(RecordTableEnumerator.b("", 8) + index);
			}
			return (Cell2)InnerList[index];
		}
	}

	public int Add(RecordKind3 kind, int value)
	{
		InnerList.Add(new Cell2(kind, value));
		return base.Count - 1;
	}

	public int Add(Cell2 cell)
	{
		InnerList.Add(cell);
		return base.Count - 1;
	}
}
