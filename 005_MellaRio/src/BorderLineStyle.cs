internal enum BorderLineStyle
{
	/// <summary>
	/// Cell border line styles, numbered from None at 0 upward.
	/// </summary>
	None,
	Thin,
	Medium,
	Dashed,
	Dotted,
	Thick,
	Double,
	Hair,
	MediumDashed,
	DashDot,
}
