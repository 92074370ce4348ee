internal partial interface ILineFormat
{
	[System.Runtime.CompilerServices.SpecialName]
	IShapeStyle Format();

	/// <summary>
	/// Returns the IShape2 for this format; IShape2 in turn hands out this type through LineFormat
	/// and BorderLine.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	IShape2 Shape();

	[System.Runtime.CompilerServices.SpecialName]
	double Weight();

	[System.Runtime.CompilerServices.SpecialName]
	void SetWeight(double value);

	[System.Runtime.CompilerServices.SpecialName]
	AuthScheme Style();

	[System.Runtime.CompilerServices.SpecialName]
	void SetStyle(AuthScheme value);

	/// <summary>
	/// Points and Vertices use the non-generic IList, so element types are not checked at compile
	/// time and a setter can be given items of any type.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	System.Collections.IList Points();

	[System.Runtime.CompilerServices.SpecialName]
	void SetPoints(System.Collections.IList value);

	[System.Runtime.CompilerServices.SpecialName]
	System.Collections.IList Vertices();

	[System.Runtime.CompilerServices.SpecialName]
	void SetVertices(System.Collections.IList value);

	[System.Runtime.CompilerServices.SpecialName]
	NodeKind3 DashStyle();

	[System.Runtime.CompilerServices.SpecialName]
	void SetDashStyle(NodeKind3 value);

	[System.Runtime.CompilerServices.SpecialName]
	bool IsVisible();

	[System.Runtime.CompilerServices.SpecialName]
	void SetIsVisible(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool IsLocked();

	[System.Runtime.CompilerServices.SpecialName]
	void SetIsLocked(bool value);

	/// <summary>
	/// Configure and Reconfigure take any number of untyped arguments, including none. The
	/// signature fixes neither their count, order nor types, so callers must match what the
	/// implementation expects.
	/// </summary>
	void Configure(params object[] values);

	void Reconfigure(params object[] values);
}
