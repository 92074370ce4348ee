/// <summary>
/// Explicitly numbered border parts. All is 0 and Outline is 8.
/// </summary>
internal enum ShapeLayerKind
{
	InsideLines = 6,

	Bottom = 1,

	LeftInside = 3,

	RightInside = 4,

	HorizontalInside = 2,

	Outline = 8,

	Diagonal = 7,

	All = 0
}
