internal enum CellStyleKind
{
	/// <summary>
	/// Date and time part kinds: date, hour, minute, month, second, year.
	/// </summary>
	Date2,
	Hour2,
	Minute2,
	Month2,
	Second,
	Year2
}
