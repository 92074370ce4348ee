internal enum ChartErrorBarType
{
	/// <summary>
	/// Error bar directions for charts: plus, minus or both sides.
	/// </summary>
	Plus,
	Minus,
	Both
}
