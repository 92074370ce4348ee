internal enum FontUnderline
{
	/// <summary>
	/// Font underline styles, numbered from None at 0.
	/// </summary>
	None,
	Single,
	Double,
	SingleAccounting,
	DoubleAccounting,
	Dash,
	DashHeavy,
	DotDash,
	DotDotDash,
	Dotted,
	DottedHeavy,
	Heavy,
	Wave,
	WavyDouble,
	Words
}
