/// <summary>
/// Text box display effects, with None placed last at 12.
/// </summary>
internal enum TextBoxDisplayType
{
	Edges,
	Fill,
	EdgesAndFill,
	Shadow,
	OuterShadow,
	InnerShadow,
	Glow,
	SoftEdge,
	Reflection,
	Bevel,
	Rotation3D,
	Perspective,
	None
}
