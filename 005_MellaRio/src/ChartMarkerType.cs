internal enum ChartMarkerType
{
	/// <summary>
	/// Chart marker shapes, numbered from None at 0 upward.
	/// </summary>
	None,
	Square,
	Diamond,
	Triangle,
	Circle
}
