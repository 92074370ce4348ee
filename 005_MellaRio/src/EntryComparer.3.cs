using System.Collections;

internal partial class EntryComparer : IComparer
{
	/// <summary>
	/// This never returns 0, even for equal keys. The result orders by the first key and then by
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
		return -1;
	}

	public EntryComparer()
	{
	}
}
