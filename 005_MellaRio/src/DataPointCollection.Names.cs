/// <summary>
/// DataPointCollection's point look-up under the other names its callers use (GetItem, Get, GetAt): each is
/// GetPoint, null outside 0 to Count-1.
/// </summary>
internal partial class DataPointCollection
{
	public DataPoint2 GetItem(int index)
	{
		return GetPoint(index);
	}

	public DataPoint2 Get(int index)
	{
		return GetPoint(index);
	}

	public DataPoint2 GetAt(int index)
	{
		return GetPoint(index);
	}
}
