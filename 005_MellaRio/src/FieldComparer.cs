using System.Collections;

/// <summary>
/// Orders record fields by where they lie in the record's data: by byte offset, then bit fields
/// (whose size is the bit's index) by bit.
/// </summary>
internal class FieldComparer : IComparer
{
	public int Compare(object x, object y)
	{
		RecordFieldAttribute first = x as RecordFieldAttribute;
		RecordFieldAttribute second = y as RecordFieldAttribute;
		if (first == null || second == null)
		{
			return first == second ? 0 : (first == null ? -1 : 1);
		}
		int result = first.FieldIndex().CompareTo(second.FieldIndex());
		if (result == 0 && first.IsBit() && second.IsBit())
		{
			result = first.FieldSize().CompareTo(second.FieldSize());
		}
		return result;
	}
}
