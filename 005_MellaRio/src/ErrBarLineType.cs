internal enum ErrBarLineType
{
	/// <summary>
	/// Error bar line looks numbered from Solid at 0. None is 5, so default(ErrBarLineType) is
	/// Solid.
	/// </summary>
	Solid,
	Dash,
	Dot,
	DashDot,
	DashDotDot,
	None,
	DarkGray,
	MediumGray,
	LightGray,
	LongDash,
	LongDashDot,
	LongDashDotDot,
	RoundDot,
	SquareDot,
	SystemDash,
	SystemDot,
	SystemDashDot,
	Thin,
	Medium,
	Thick,
	Double,
	Hairline,
	Triple,
	Custom,
	Auto
}
