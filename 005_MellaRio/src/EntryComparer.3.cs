using System.Collections;

internal partial class EntryComparer : IComparer
{
	/// <summary>
	/// This returns 0 only when both keys are equal. The result orders by the first key and then by
	/// the second.
	/// </summary>
	public int Compare(object first, object second)
	{
		DimensionData left = (DimensionData)first;
		DimensionData right = (DimensionData)second;
		if (left.ᜁ() > right.ᜁ())
		{
			return 1;
		}
		if (left.ᜁ() != right.ᜁ())
		{
			return -1;
		}
		if (left.ᜂ() > right.ᜂ())
		{
			return 1;
		}
		if (left.ᜂ() != right.ᜂ())
		{
			return -1;
		}
		return 0;
	}

	public EntryComparer()
	{
	}
}
