/// <summary>
/// Stores a capacity from the constructor plus a count and a limit; nothing here checks them
/// against each other.
/// </summary>
internal class BreakRow
{
	private int capacity;

	internal BreakRow(int capacity)
	{
		this.capacity = capacity;
	}

	public int GetCount()
	{
		return this.count;
	}

	public int GetLimit()
	{
		return this.limit;
	}

	internal void SetCount(int value)
	{
		this.count = value;
	}

	internal void SetLimit(int value)
	{
		this.limit = value;
	}

	public int GetCapacity()
	{
		return this.capacity;
	}

	internal void SetCapacity(int value)
	{
		this.capacity = value;
	}

	private int count;

	/// <summary>
	/// Default used until SetLimit is called.
	/// </summary>
	private int limit = 255;
}
