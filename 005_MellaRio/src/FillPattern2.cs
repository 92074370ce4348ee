internal enum FillPattern2
{
	/// <summary>
	/// Implicit values run 0 to 3, and None is the default.
	/// </summary>
	None,
	Solid,
	Gradient,
	Texture,

	// The compound kind of a shape's line (single, double, thick-thin ...), as the pen builder names it.
	Single,
	Double,
	ThickThin,
	ThinThick,
	ThickBetweenThin
}
