/// <summary>
/// Number format categories, starting with General at 0.
/// </summary>
internal enum NumberFormatKind
{
	General,
	Number,
	Currency,
	Date,
	Time,
	Percent,
	Fraction,
	Scientific,
	Text
}
