/// <summary>
/// Cell fill patterns numbered from None at 0, including gray shades and stripes.
/// </summary>
internal enum PatternType
{
	None,
	Solid,
	Gray75,
	Gray50,
	Gray25,
	Gray125,
	Gray0625,
	HorizontalStripe,
	VerticalStripe,
	DiagonalStripe,
	ReverseDiagonalStripe
}
