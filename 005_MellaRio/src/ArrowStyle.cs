/// <summary>
/// Arrowhead shapes for line ends, from None through Open.
/// </summary>
internal enum ArrowStyle
{
	None,
	Triangle,
	Stealth,
	Diamond,
	Oval,
	Open
}
