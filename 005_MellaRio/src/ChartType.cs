internal enum ChartType
{
	/// <summary>
	/// Only three kinds; Column is 0 and is the default.
	/// </summary>
	Column,
	Line,
	Pie
}
