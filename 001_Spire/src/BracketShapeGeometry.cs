/*
 * Defines a preset geometry. BuildGeometry turns one adjustment value and the two extents from
 * ᜅ().ᜂ() into a path of a starting point plus 23 further points, and SetAdjustments seeds that
 * adjustment with 37500. BuildGeometry reads the adjustment through ᜆ(), derives offsets from
 * three constants for each axis, and pairs them about the two half-extents. It then feeds the
 * points in a fixed order to a PathBuilder2 and attaches a GuideSet. ShapeBase3 supplies both ᜅ()
 * and ᜆ().
 */
using Spire.Presentation.Collections;

internal class BracketShapeGeometry : ShapeBase3
{
	private const string AdjustmentName = "adj";

	[System.Runtime.CompilerServices.SpecialName]
	public override PresetShapeType Kind()
	{
		return PresetShapeType.Ხ;
	}

	public BracketShapeGeometry(sprᵪ owner)
		: base(owner)
	{
	}

	public override PathBuilder2 BuildGeometry()
	{
		int index = 1;
		// The value read through ᜆ() is passed to ᜇ with the constants 0 and 50000, and that same
		// 50000 is the divisor argument when radiusX and radiusY are derived from the result.
		double adjustment = GeometryMath2.ᜇ(0.0, ᜆ().ᜀ(TextLineFormatCollection.b(string.Empty, index)), 50000.0);
		double outerDx = GeometryMath2.ᜂ(ᜅ().ᜂ().ᜃ() / 2.0, 1800000.0);
		double outerDy = GeometryMath2.ᜁ(ᜅ().ᜂ().ᜀ() / 2.0, 3600000.0);
		// Each left or top coordinate is ᜅ(half, 0, d), and its right or bottom partner is ᜅ(half,
		// d, 0); swapping the last two arguments is what pairs them, so change both members of a
		// pair together.
		double innerLeft = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜃ() / 2.0, 0.0, outerDx);
		double threeQuarterWidth = GeometryMath2.ᜆ(ᜅ().ᜂ().ᜃ(), 3.0, 4.0);
		double innerRight = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜃ() / 2.0, outerDx, 0.0);
		double innerTop = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜀ() / 2.0, 0.0, outerDy);
		double threeQuarterHeight = GeometryMath2.ᜆ(ᜅ().ᜂ().ᜀ(), 3.0, 4.0);
		double innerBottom = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜀ() / 2.0, outerDy, 0.0);
		double radiusX = GeometryMath2.ᜆ(ᜅ().ᜂ().ᜃ() / 2.0, adjustment, 50000.0);
		double radiusY = GeometryMath2.ᜆ(ᜅ().ᜂ().ᜀ() / 2.0, adjustment, 50000.0);
		// dx and dy use the same three constants in opposite order, so y1 is built from dy3 while
		// x1 is built from dx1.
		double dx1 = GeometryMath2.ᜂ(radiusX, 900000.0);
		double dx2 = GeometryMath2.ᜂ(radiusX, 2700000.0);
		double dx3 = GeometryMath2.ᜂ(radiusX, 4500000.0);
		double dy3 = GeometryMath2.ᜁ(radiusY, 4500000.0);
		double dy2 = GeometryMath2.ᜁ(radiusY, 2700000.0);
		double dy1 = GeometryMath2.ᜁ(radiusY, 900000.0);
		double x1 = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜃ() / 2.0, 0.0, dx1);
		double x2 = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜃ() / 2.0, 0.0, dx2);
		double x3 = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜃ() / 2.0, 0.0, dx3);
		double x4 = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜃ() / 2.0, dx3, 0.0);
		double x5 = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜃ() / 2.0, dx2, 0.0);
		double x6 = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜃ() / 2.0, dx1, 0.0);
		double y1 = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜀ() / 2.0, 0.0, dy3);
		double y2 = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜀ() / 2.0, 0.0, dy2);
		double y3 = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜀ() / 2.0, 0.0, dy1);
		double y4 = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜀ() / 2.0, dy1, 0.0);
		double y5 = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜀ() / 2.0, dy2, 0.0);
		double y6 = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜀ() / 2.0, dy3, 0.0);
		GeometryMath2.ᜅ(ᜅ().ᜂ().ᜀ() / 2.0, 0.0, radiusY);
		PathBuilder2 path = new PathBuilder2(ᜅ());
		// sprẊ.ᜀ and the two flags select path options; CircleShapeGeometry uses different values
		// here for each of its two passes.
		path.ᜀ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ(), sprẊ.ᜀ, false, true);
		// The sequence runs from (0, ᜀ()/2) through (ᜃ()/2, 0) to (ᜃ(), ᜀ()/2), alternating guide
		// points with quarter, half and three-quarter values. With extents of 1000 the start is
		// (0, 500).
		path.ᜀ(0.0, ᜅ().ᜂ().ᜀ() / 2.0);
		path.ᜁ(x1, y3);
		path.ᜁ(innerLeft, ᜅ().ᜂ().ᜀ() / 4.0);
		path.ᜁ(x2, y2);
		path.ᜁ(ᜅ().ᜂ().ᜃ() / 4.0, innerTop);
		path.ᜁ(x3, y1);
		path.ᜁ(ᜅ().ᜂ().ᜃ() / 2.0, 0.0);
		path.ᜁ(x4, y1);
		path.ᜁ(threeQuarterWidth, innerTop);
		path.ᜁ(x5, y2);
		path.ᜁ(innerRight, ᜅ().ᜂ().ᜀ() / 4.0);
		path.ᜁ(x6, y3);
		path.ᜁ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ() / 2.0);
		// From here each point keeps the x of its partner in the first half and swaps y3 for y4,
		// y2 for y5, y1 for y6 and innerTop for innerBottom, ending at (x1, y4) beside the start.
		path.ᜁ(x6, y4);
		path.ᜁ(innerRight, threeQuarterHeight);
		path.ᜁ(x5, y5);
		path.ᜁ(threeQuarterWidth, innerBottom);
		path.ᜁ(x4, y6);
		path.ᜁ(ᜅ().ᜂ().ᜃ() / 2.0, ᜅ().ᜂ().ᜀ());
		path.ᜁ(x3, y6);
		path.ᜁ(ᜅ().ᜂ().ᜃ() / 4.0, innerBottom);
		path.ᜁ(x2, y5);
		path.ᜁ(innerLeft, threeQuarterHeight);
		path.ᜁ(x1, y4);
		path.ᜄ();
		// The GuideSet takes the second guide pair on each side: x2, y2 and x5, y5.
		path.ᜀ(new GuideSet(x2, y2, x5, y5));
		return path;
	}

	protected override void SetAdjustments(GeometryMath2.GuideCollection guides)
	{
		int index = 5;
		// This seeds a single entry with 37500, which lies between the 0 and 50000 that
		// BuildGeometry passes along with its adjustment.
		guides.ᜀ(TextLineFormatCollection.b(string.Empty, index), 37500.0);
	}
}
