namespace MellaRio
{
	/// <summary>Written from its callers: the direction of a two-colour gradient fill.</summary>
	internal enum GradientStyleType
	{
		Horizontal,
		Vertical,
		Diagonl_Up,
		Diagonl_Down,
		From_Corner,
		From_Center
	}

	/// <summary>Written from its callers: which of a gradient style's variants is used, numbered
	/// from 1 (a from-centre gradient has two: 1 with a tint, 2 without).</summary>
	internal enum GradientVariantsType
	{
		ShadingVariants1 = 1,
		ShadingVariants2 = 2,
		ShadingVariants3 = 3,
		ShadingVariants4 = 4
	}
}
