/*
 * Outlines a vertical double-headed arrow reported as UpDownArrow, drawn as one closed ten-point
 * polygon. Head length scales with the shorter side, while shaft width scales with the full width.
 * The text bounds sit on the shaft, where its edges meet the head slopes. The guide method
 * registers two defaults of 50000.
 */
using System;
using Spire.Presentation.Collections;

internal class HexagonShape : PresetGeometry
{
	public HexagonShape(ShapeContext context) : base(context)
	{
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override PresetShapeType Kind()
	{
		return PresetShapeType.UpDownArrow;
	}

	public override PathBuilder2 __n5feceb66ffc86f38d952786c()
	{
		// Upper bound for the head adjust, 50000 * height / shorter side, which caps headLength at
		// half the height so the two heads never cross. A height of 1000 and a width of 200 give
		// 250000 and a head length of at most 500.
		double maxHead = GeometryFormulas.enm(50000.0, this.eqb().adwd().enf(), Math.Min(this.eqb().adwd().enf(), this.eqb().adwd().ene()));
		double shaftAdjust = GeometryFormulas.enl(0.0, this.enl().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 7)), 100000.0);
		double headAdjust = GeometryFormulas.enl(0.0, this.enl().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 7)), maxHead);
		double headLength = GeometryFormulas.enm(Math.Min(this.eqb().adwd().enf(), this.eqb().adwd().ene()), headAdjust, 100000.0);
		double lowerHeadTop = GeometryFormulas.enn(this.eqb().adwd().enf(), 0.0, headLength);
		// Dividing by 200000 yields a half width, so a shaft adjust of 50000 makes the shaft half
		// as wide as the box.
		double halfShaft = GeometryFormulas.enm(this.eqb().adwd().ene(), shaftAdjust, 200000.0);
		double shaftLeft = GeometryFormulas.enn(this.eqb().adwd().ene() / 2.0, 0.0, halfShaft);
		double shaftRight = GeometryFormulas.enn(this.eqb().adwd().ene() / 2.0, halfShaft, 0.0);
		// The drop of the head slope at the shaft edge. With width 200, shaftLeft 50 and
		// headLength 100, this is 50 * 100 / 100 = 50, so textTop is 50.
		double insetY = GeometryFormulas.enm(shaftLeft, headLength, this.eqb().adwd().ene() / 2.0);
		double textTop = GeometryFormulas.enn(headLength, 0.0, insetY);
		double textBottom = GeometryFormulas.enn(lowerHeadTop, insetY, 0.0);
		PathBuilder2 connectorPathInfo9 = new PathBuilder2(this.eqb());
		connectorPathInfo9.erc(this.eqb().adwd().ene(), this.eqb().adwd().enf(), 0, false, true);
		// Starts at the top head's left barb, passes over the top tip, goes down the right side to
		// the bottom tip, then climbs back up the left side.
		connectorPathInfo9.erb(0.0, headLength);
		connectorPathInfo9.erc(this.eqb().adwd().ene() / 2.0, 0.0);
		connectorPathInfo9.erc(this.eqb().adwd().ene(), headLength);
		connectorPathInfo9.erc(shaftRight, headLength);
		connectorPathInfo9.erc(shaftRight, lowerHeadTop);
		connectorPathInfo9.erc(this.eqb().adwd().ene(), lowerHeadTop);
		connectorPathInfo9.erc(this.eqb().adwd().ene() / 2.0, this.eqb().adwd().enf());
		connectorPathInfo9.erc(0.0, lowerHeadTop);
		connectorPathInfo9.erc(shaftLeft, lowerHeadTop);
		connectorPathInfo9.erc(shaftLeft, headLength);
		connectorPathInfo9.ere();
		connectorPathInfo9.erc(new ArcSegment3(shaftLeft, textTop, shaftRight, textBottom));
		return connectorPathInfo9;
	}
	protected override void __n5feceb66ffc86f38d952786c(GeometryFormulas.GuideBuilder guides)
	{
		guides.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 13), 50000.0);
		guides.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 13), 50000.0);
	}
}
