/*
 * Keeps ConditionIcon items in CollectionBase's inner list; items are added directly, built from a
 * kind and value, or copied in bulk from another collection, and are read back by position.
 */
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
			// Each source item goes in as a new ConditionIcon filled by CopyFrom, not as the same
			// object.
			ConditionIcon copy = new ConditionIcon();
			copy.CopyFrom(source[i]);
			InnerList.Add(copy);
		}
	}

	public ConditionIcon this[int index]
	{
		get
		{
			// Only indexes past the end are checked here; negative indexes reach InnerList, which
			// throws its own exception.
			if (index >= InnerList.Count)
			{
				throw new ArgumentException(RecordTableEnumerator.b("", 8) + index);
			}
			return (ConditionIcon)InnerList[index];
		}
	}

	public int Add(RecordKind3 kind, int value)
	{
		InnerList.Add(new ConditionIcon(kind, value));
		return base.Count - 1;
	}

	public int Add(ConditionIcon cell)
	{
		InnerList.Add(cell);
		return base.Count - 1;
	}
}
