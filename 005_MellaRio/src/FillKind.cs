internal enum FillKind
{
	/// <summary>
	/// Kinds of area fill, from None through Picture, numbered 0 to 5.
	/// </summary>
	None,
	Solid,
	Gradient,
	Pattern,
	Texture,
	Picture
}
