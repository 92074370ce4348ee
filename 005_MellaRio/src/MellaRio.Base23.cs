internal partial interface IShapeStyle
{
	[System.Runtime.CompilerServices.SpecialName]
	System.Drawing.Color ForeColor();

	[System.Runtime.CompilerServices.SpecialName]
	void SetForeColor(System.Drawing.Color value);

	/// <summary>
	/// ThreeDFormat has no setter here; 3D settings are changed through the returned
	/// IThreeDFormat's own setters.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	IThreeDFormat ThreeDFormat();

	[System.Runtime.CompilerServices.SpecialName]
	FontWeight2 FillType();

	[System.Runtime.CompilerServices.SpecialName]
	void SetFillType(FontWeight2 value);

	/// <summary>
	/// Returns the IGradientFormat holding gradient style, transparency, shading mode and stops;
	/// IFillPatterns.Gradient returns the same type.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	IGradientFormat Gradient();

	[System.Runtime.CompilerServices.SpecialName]
	bool Visible();

	[System.Runtime.CompilerServices.SpecialName]
	void SetVisible(bool value);
}
