internal partial interface IShapeStyle
{
	ShadowKind LineStyle
	{
		get;
		set;
	}

	/// <summary>
	/// The width of the shape's line, as a float.
	/// </summary>
	float LineWidth
	{
		get;
		set;
	}

	ShapeGeometry Geometry
	{
		get;
	}

	MarkerKind Fill
	{
		get;
		set;
	}
}
