// The 97-2003 shape geometry's guides (formulas). ShapeGeometry3.cs names them ShapeFormula, its text
// rectangles ShapeRect (TextRect, the painters' name) and the shape kind it is made from ShapeRecordInput
// (ShapeKind3, which PresetShape5 hands to the same factory).
global using ShapeFormula = ShapeGuide;
global using ShapeRect = TextRect;
global using ShapeRecordInput = ShapeKind3;
// Other preset painters' tables name the same guides PathCommand2 and GuideDefinition (the DrawingML gd
// element that stood under that name is GeometryGuide).
global using PathCommand2 = ShapeGuide;
global using GuideDefinition = ShapeGuide;

/// <summary>
/// One guide of a 97-2003 shape geometry, as that format stores it: the operation in the low byte of
/// the flags, bits 0x2000, 0x4000 and 0x8000 telling which of the three arguments name a value
/// (a guide, an adjustment, the width or height) instead of giving a number.
/// ShapeGeometry3.EvaluateFormula reads it.
/// </summary>
internal struct ShapeGuide
{
	internal int kwm;

	internal int kwn;

	internal int kwo;

	internal int kwp;

	internal ShapeGuide(int flags, int argument1, int argument2, int argument3)
	{
		kwm = flags;
		kwn = argument1;
		kwo = argument2;
		kwp = argument3;
	}

	internal ShapeGuide(int flags, int argument1, uint argument2, uint argument3)
		: this(flags, argument1, (int)argument2, (int)argument3)
	{
	}
}

/// <summary>
/// A connection site's handle in a 97-2003 shape geometry; the geometry only keeps them.
/// </summary>
internal struct ShapeHandleSet
{
}
