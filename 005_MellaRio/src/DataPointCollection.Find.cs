/// <summary>
/// INumericArray's look-up, which DataPointCollection.cs lacks: the first point whose x value is the given
/// value (a point given no x value has its index as its x value, see DataPoint2.OnAttached), else null.
/// </summary>
internal partial class DataPointCollection
{
	public CellRecord15 Find(double value)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			DataPoint2 point = (DataPoint2)InnerList[i];
			if (point.GetXValue() == value)
			{
				return point;
			}
		}
		return null;
	}
}
