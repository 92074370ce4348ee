/*
 * Builds a comparison key from a record. The key holds the record's Format part when anik() is
 * true and its RecordValue part otherwise. Two keys are compared on both parts, and two nulls
 * count as equal.
 */
using System;

internal partial class CellKey
{
	internal static CellKey CreateFromRecord(CellXfData cell)
	{
		CellKey key = new CellKey();
		if (cell.anik())
		{
			key.Format = StyleRecord2.anwc(cell);
		}
		else
		{
			key.RecordValue = RecordValue.adld(cell);
		}
		return key;
	}

	internal static bool KeysEqual(CellKey left, CellKey right)
	{
		return left == null && right == null || !(left == null || right == null) && RecordValue.adld(left.RecordValue, right.RecordValue) && StyleRecord2.anwc(left.Format, right.Format);
	}

	public CellKey()
	{
	}

	/// <summary>
	/// Position of this key in the list that holds it. It is assigned after the key is added to
	/// that list.
	/// </summary>
	internal int Index;

	internal RecordValue RecordValue;

	internal StyleRecord2 Format;
}
