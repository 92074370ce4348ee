/// <summary>
/// Contract for three-dimensional effects on a shape style, reached through
/// IShapeStyle.ThreeDFormat, with every setting read and written through a get and set method pair.
/// Depth is a double, while shadow, glow, reflection, soft edge, the four bevels, material and
/// light rig each take their own type. TopBevel and FrontBevel share EventSource, BottomBevel and
/// RearBevel share CompressionLevel, and Material and LightRig share ShapeKind3. The compiler
/// therefore cannot catch a value meant for one member of such a pair being passed to the other.
/// </summary>
internal interface IThreeDFormat
{
	[System.Runtime.CompilerServices.SpecialName]
	double Depth();

	[System.Runtime.CompilerServices.SpecialName]
	void SetDepth(double value);

	[System.Runtime.CompilerServices.SpecialName]
	SortField Shadow();

	[System.Runtime.CompilerServices.SpecialName]
	void SetShadow(SortField value);

	[System.Runtime.CompilerServices.SpecialName]
	GlowKind Glow();

	[System.Runtime.CompilerServices.SpecialName]
	void SetGlow(GlowKind value);

	[System.Runtime.CompilerServices.SpecialName]
	RoleKind Reflection();

	[System.Runtime.CompilerServices.SpecialName]
	void SetReflection(RoleKind value);

	[System.Runtime.CompilerServices.SpecialName]
	OutputTarget2 SoftEdge();

	[System.Runtime.CompilerServices.SpecialName]
	void SetSoftEdge(OutputTarget2 value);

	[System.Runtime.CompilerServices.SpecialName]
	EventSource TopBevel();

	[System.Runtime.CompilerServices.SpecialName]
	void SetTopBevel(EventSource value);

	[System.Runtime.CompilerServices.SpecialName]
	CompressionLevel BottomBevel();

	[System.Runtime.CompilerServices.SpecialName]
	void SetBottomBevel(CompressionLevel value);

	[System.Runtime.CompilerServices.SpecialName]
	ShapeKind3 Material();

	[System.Runtime.CompilerServices.SpecialName]
	void SetMaterial(ShapeKind3 value);

	[System.Runtime.CompilerServices.SpecialName]
	EventSource FrontBevel();

	[System.Runtime.CompilerServices.SpecialName]
	void SetFrontBevel(EventSource value);

	[System.Runtime.CompilerServices.SpecialName]
	CompressionLevel RearBevel();

	[System.Runtime.CompilerServices.SpecialName]
	void SetRearBevel(CompressionLevel value);

	[System.Runtime.CompilerServices.SpecialName]
	ShapeKind3 LightRig();

	[System.Runtime.CompilerServices.SpecialName]
	void SetLightRig(ShapeKind3 value);
}
