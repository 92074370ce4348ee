/// <summary>
/// Gradient settings: an EncodingKind style, a float transparency, a CursorShape shading mode, and
/// a read-only IGradientStopList through which stops are added and edited.
/// </summary>
internal interface IGradientFormat
{
	[System.Runtime.CompilerServices.SpecialName]
	EncodingKind GradientStyle();

	[System.Runtime.CompilerServices.SpecialName]
	void SetGradientStyle(EncodingKind value);

	[System.Runtime.CompilerServices.SpecialName]
	float Transparency();

	[System.Runtime.CompilerServices.SpecialName]
	void SetTransparency(float value);

	[System.Runtime.CompilerServices.SpecialName]
	IGradientStopList Stops();

	[System.Runtime.CompilerServices.SpecialName]
	CursorShape ShadingMode();

	[System.Runtime.CompilerServices.SpecialName]
	void SetShadingMode(CursorShape value);
}
