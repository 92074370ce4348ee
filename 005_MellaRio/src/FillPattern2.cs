internal enum FillPattern2
{
	/// <summary>
	/// Implicit values run 0 to 3, and None is the default.
	/// </summary>
	None,
	Solid,
	Gradient,
	Texture
}
