/*
 * Outlines a central box with an arrow pointing out of each side, reported as QuadArrowCallout and
 * drawn as one closed polygon. Four stored adjusts are pinned in sequence, with each range
 * depending on earlier results. This keeps the barb width, stem width, head length and box size
 * consistent with one another. Arrow sizes scale from the shorter side and the box from the width
 * and height. The path circles all four arrows once, and the box becomes the text bounds.
 */
using Spire.Presentation.Collections;

internal class StarShape2 : PresetGeometry
{
	public StarShape2(ShapeContext context) : base(context)
	{
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override PresetShapeType Kind()
	{
		return PresetShapeType.QuadArrowCallout;
	}

	public override PathBuilder2 __n5feceb66ffc86f38d952786c()
	{
		// Pinned to 0..50000, so shaftHalf is at most half the shorter side.
		double shaftAdjust = GeometryFormulas.enl(0.0, this.enl().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 8)), 50000.0);
		double maxHead = GeometryFormulas.enm(shaftAdjust, 2.0, 1.0);
		// Pinned to at most twice shaftAdjust. headHalf divides by 200000 while shaftHalf divides
		// by 100000, so headHalf never exceeds shaftHalf and the stems are never wider than the
		// barbs.
		double headAdjust = GeometryFormulas.enl(0.0, this.enl().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 8)), maxHead);
		double maxHeadLength = GeometryFormulas.enn(50000.0, 0.0, shaftAdjust);
		// Pinned to 0..(50000 - shaftAdjust).
		double headLengthAdjust = GeometryFormulas.enl(0.0, this.enl().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 8)), maxHeadLength);
		double doubledHeadLength = GeometryFormulas.enm(headLengthAdjust, 2.0, 1.0);
		double maxBox = GeometryFormulas.enn(100000.0, 0.0, doubledHeadLength);
		// Pinned between headAdjust and 100000 - 2 * headLengthAdjust. The lower bound keeps the
		// box at least as wide as the stems. The upper bound keeps boxLeft at or beyond width *
		// headLengthAdjust / 100000, which is at least headLength because the width is never below
		// the shorter side, so the box never overlaps a head base. The same holds vertically.
		double boxAdjust = GeometryFormulas.enl(headAdjust, this.enl().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 8)), maxBox);
		double shaftHalf = GeometryFormulas.enm(System.Math.Min(this.eqb().adwd().enf(), this.eqb().adwd().ene()), shaftAdjust, 100000.0);
		double headHalf = GeometryFormulas.enm(System.Math.Min(this.eqb().adwd().enf(), this.eqb().adwd().ene()), headAdjust, 200000.0);
		double headLength = GeometryFormulas.enm(System.Math.Min(this.eqb().adwd().enf(), this.eqb().adwd().ene()), headLengthAdjust, 100000.0);
		double boxHalfWidth = GeometryFormulas.enm(this.eqb().adwd().ene(), boxAdjust, 200000.0);
		// Example with a 1000 square and stored values 18515, 18515, 18515 and 48123: shaftHalf
		// 185.15, headHalf 92.575, headLength 185.15 and box half size 240.615. boxLeft is then
		// 259.385, which clears headLength.
		double boxHalfHeight = GeometryFormulas.enm(this.eqb().adwd().enf(), boxAdjust, 200000.0);
		double rightHeadX = GeometryFormulas.enn(this.eqb().adwd().ene(), 0.0, headLength);
		double boxLeft = GeometryFormulas.enn(this.eqb().adwd().ene() / 2.0, 0.0, boxHalfWidth);
		double boxRight = GeometryFormulas.enn(this.eqb().adwd().ene() / 2.0, boxHalfWidth, 0.0);
		double shaftLeft = GeometryFormulas.enn(this.eqb().adwd().ene() / 2.0, 0.0, shaftHalf);
		double shaftRight = GeometryFormulas.enn(this.eqb().adwd().ene() / 2.0, shaftHalf, 0.0);
		double headLeft = GeometryFormulas.enn(this.eqb().adwd().ene() / 2.0, 0.0, headHalf);
		double headRight = GeometryFormulas.enn(this.eqb().adwd().ene() / 2.0, headHalf, 0.0);
		double bottomHeadY = GeometryFormulas.enn(this.eqb().adwd().enf(), 0.0, headLength);
		double boxTop = GeometryFormulas.enn(this.eqb().adwd().enf() / 2.0, 0.0, boxHalfHeight);
		double boxBottom = GeometryFormulas.enn(this.eqb().adwd().enf() / 2.0, boxHalfHeight, 0.0);
		double shaftTop = GeometryFormulas.enn(this.eqb().adwd().enf() / 2.0, 0.0, shaftHalf);
		double shaftBottom = GeometryFormulas.enn(this.eqb().adwd().enf() / 2.0, shaftHalf, 0.0);
		double headTop = GeometryFormulas.enn(this.eqb().adwd().enf() / 2.0, 0.0, headHalf);
		double headBottom = GeometryFormulas.enn(this.eqb().adwd().enf() / 2.0, headHalf, 0.0);
		PathBuilder2 connectorPathInfo13 = new PathBuilder2(this.eqb());
		connectorPathInfo13.erc(this.eqb().adwd().ene(), this.eqb().adwd().enf(), 0, false, true);
		// Starts at the left tip and walks clockwise past the top, right and bottom tips. Between
		// tips it steps from barb to stem, follows the stem to the box, turns the box corner and
		// goes out along the next stem.
		connectorPathInfo13.erb(0.0, this.eqb().adwd().enf() / 2.0);
		connectorPathInfo13.erc(headLength, shaftTop);
		connectorPathInfo13.erc(headLength, headTop);
		connectorPathInfo13.erc(boxLeft, headTop);
		connectorPathInfo13.erc(boxLeft, boxTop);
		connectorPathInfo13.erc(headLeft, boxTop);
		connectorPathInfo13.erc(headLeft, headLength);
		connectorPathInfo13.erc(shaftLeft, headLength);
		connectorPathInfo13.erc(this.eqb().adwd().ene() / 2.0, 0.0);
		connectorPathInfo13.erc(shaftRight, headLength);
		connectorPathInfo13.erc(headRight, headLength);
		connectorPathInfo13.erc(headRight, boxTop);
		connectorPathInfo13.erc(boxRight, boxTop);
		connectorPathInfo13.erc(boxRight, headTop);
		connectorPathInfo13.erc(rightHeadX, headTop);
		connectorPathInfo13.erc(rightHeadX, shaftTop);
		connectorPathInfo13.erc(this.eqb().adwd().ene(), this.eqb().adwd().enf() / 2.0);
		connectorPathInfo13.erc(rightHeadX, shaftBottom);
		connectorPathInfo13.erc(rightHeadX, headBottom);
		connectorPathInfo13.erc(boxRight, headBottom);
		connectorPathInfo13.erc(boxRight, boxBottom);
		connectorPathInfo13.erc(headRight, boxBottom);
		connectorPathInfo13.erc(headRight, bottomHeadY);
		connectorPathInfo13.erc(shaftRight, bottomHeadY);
		connectorPathInfo13.erc(this.eqb().adwd().ene() / 2.0, this.eqb().adwd().enf());
		connectorPathInfo13.erc(shaftLeft, bottomHeadY);
		connectorPathInfo13.erc(headLeft, bottomHeadY);
		connectorPathInfo13.erc(headLeft, boxBottom);
		connectorPathInfo13.erc(boxLeft, boxBottom);
		connectorPathInfo13.erc(boxLeft, headBottom);
		connectorPathInfo13.erc(headLength, headBottom);
		connectorPathInfo13.erc(headLength, shaftBottom);
		connectorPathInfo13.ere();
		// The text bounds are the central box.
		connectorPathInfo13.erc(new ArcSegment3(boxLeft, boxTop, boxRight, boxBottom));
		return connectorPathInfo13;
	}
	protected override void __n5feceb66ffc86f38d952786c(GeometryFormulas.GuideBuilder guides)
	{
		// Registers four defaults under the key built from 1: 18515 three times, then 48123.
		guides.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 1), 18515.0);
		guides.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 1), 18515.0);
		guides.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 1), 18515.0);
		guides.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 1), 48123.0);
	}
}
