/// <summary>
/// Axis scale kinds, with Linear as the zero default.
/// </summary>
internal enum ScaleType
{
	Linear,
	Logarithmic,
	Date,
	Category,
	Series,
	Percent
}
