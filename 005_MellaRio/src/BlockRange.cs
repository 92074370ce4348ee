/// <summary>
/// Immutable value holder. The constructor stores start, end, index, count and the compressed and
/// read-only flags once, and each has a matching getter. No member checks that start precedes end
/// or relates these values to each other.
/// </summary>
internal class BlockRange
{
	private readonly int index;

	private readonly int count;

	private readonly int start;

	private readonly int end;

	private readonly bool isCompressed;

	private readonly bool isReadOnly;

	internal BlockRange(int start, int end, int index, int count, bool isCompressed, bool isReadOnly)
	{
		this.start = start;
		this.end = end;
		this.index = index;
		this.count = count;
		this.isCompressed = isCompressed;
		this.isReadOnly = isReadOnly;
	}

	public int GetStart()
	{
		return start;
	}

	public int GetEnd()
	{
		return end;
	}

	public int GetIndex()
	{
		return index;
	}

	public int GetCount()
	{
		return count;
	}

	public bool GetIsCompressed()
	{
		return isCompressed;
	}

	public bool GetIsReadOnly()
	{
		return isReadOnly;
	}
}
