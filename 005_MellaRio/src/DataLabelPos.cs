internal enum DataLabelPos
{
	/// <summary>
	/// Data label placement relative to its point: center, inside, outside or above.
	/// </summary>
	Center,
	Inside,
	Outside,
	Above
}
