/*
 * Outlines a crescent reported as Moon. An outer half-ellipse runs from the bottom-right corner
 * round the left side to the top, and an inner arc returns before the figure is closed. The adjust
 * value sets the crescent's thickness as a share of the shorter side. Most sizes are computed in
 * shorter-side units and then rescaled to the width or height. The inner arc's radius, centre
 * offset and angles all follow from that thickness. The text bounds come from a vertical line at a
 * fixed fraction of the thickness meeting a circle whose radius is the shorter side.
 */
using Spire.Presentation.Collections;

internal class DiamondShape : PresetGeometry
{
	public DiamondShape(ShapeContext context) : base(context)
	{
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override PresetShapeType Kind()
	{
		return PresetShapeType.Moon;
	}

	public override PathBuilder2 __n5feceb66ffc86f38d952786c()
	{
		// Pinned to 0..87500, so remaining (shorter side minus thickness) stays at least 12.5% of
		// the shorter side, and the divisions by remaining never hit zero for a non-empty box.
		double adjust = GeometryFormulas.enl(0.0, this.enl().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 9)), 87500.0);
		double thickness = GeometryFormulas.enm(System.Math.Min(this.eqb().adwd().enf(), this.eqb().adwd().ene()), adjust, 100000.0);
		double thicknessX = GeometryFormulas.enm(thickness, this.eqb().adwd().ene(), System.Math.Min(this.eqb().adwd().enf(), this.eqb().adwd().ene()));
		double remaining = GeometryFormulas.enn(System.Math.Min(this.eqb().adwd().enf(), this.eqb().adwd().ene()), 0.0, thickness);
		// With a shorter side of 1000 and an adjust of 50000: thickness 500, remaining 500,
		// thicknessRatio 500 * 500 / 500 = 500, sizeRatio 1000 * 1000 / 500 = 2000, and outerSpan
		// 4000 - 500 = 3500.
		double thicknessRatio = GeometryFormulas.enm(thickness, thickness, remaining);
		double sizeRatio = GeometryFormulas.enm(System.Math.Min(this.eqb().adwd().enf(), this.eqb().adwd().ene()), System.Math.Min(this.eqb().adwd().enf(), this.eqb().adwd().ene()), remaining);
		double doubledSizeRatio = GeometryFormulas.enm(sizeRatio, 2.0, 1.0);
		double outerSpan = GeometryFormulas.enn(doubledSizeRatio, 0.0, thicknessRatio);
		double innerSpan = GeometryFormulas.enn(outerSpan, 0.0, thickness);
		double innerSpanX = GeometryFormulas.enm(innerSpan, this.eqb().adwd().ene(), System.Math.Min(this.eqb().adwd().enf(), this.eqb().adwd().ene()));
		double halfOuterSpan = GeometryFormulas.enm(outerSpan, 1.0, 2.0);
		// Half of outerSpan minus the thickness; in the example above, 1750 - 500 = 1250, before
		// it is rescaled to half the height.
		double innerRadius = GeometryFormulas.enn(halfOuterSpan, 0.0, thickness);
		double innerRadiusY = GeometryFormulas.enm(innerRadius, this.eqb().adwd().enf() / 2.0, System.Math.Min(this.eqb().adwd().enf(), this.eqb().adwd().ene()));
		double textInset = GeometryFormulas.enm(thickness, 9598.0, 32768.0);
		double textLeft = GeometryFormulas.enm(textInset, this.eqb().adwd().ene(), System.Math.Min(this.eqb().adwd().enf(), this.eqb().adwd().ene()));
		double textRemaining = GeometryFormulas.enn(System.Math.Min(this.eqb().adwd().enf(), this.eqb().adwd().ene()), 0.0, textInset);
		double sizeSquared = GeometryFormulas.enm(System.Math.Min(this.eqb().adwd().enf(), this.eqb().adwd().ene()), System.Math.Min(this.eqb().adwd().enf(), this.eqb().adwd().ene()), 1.0);
		double remainingSquared = GeometryFormulas.enm(textRemaining, textRemaining, 1.0);
		double difference = GeometryFormulas.enn(sizeSquared, 0.0, remainingSquared);
		// textInset lies between 0 and thickness, so textRemaining stays within 0..shorter side
		// and the argument of Sqrt is never negative.
		double root = System.Math.Sqrt(difference);
		double textDy = GeometryFormulas.enm(root, this.eqb().adwd().enf() / 2.0, System.Math.Min(this.eqb().adwd().enf(), this.eqb().adwd().ene()));
		double textTop = GeometryFormulas.enn(this.eqb().adwd().enf() / 2.0, 0.0, textDy);
		double textBottom = GeometryFormulas.enn(this.eqb().adwd().enf() / 2.0, textDy, 0.0);
		double spanDifference = GeometryFormulas.enn(innerSpanX, 0.0, thicknessX);
		double halfSpanDifference = GeometryFormulas.enm(spanDifference, 1.0, 2.0);
		double innerCenterX = GeometryFormulas.enn(thicknessX, halfSpanDifference, this.eqb().adwd().ene());
		double negCenterX = GeometryFormulas.enm(innerCenterX, -1.0, 1.0);
		double negHalfHeight = GeometryFormulas.enm(this.eqb().adwd().enf() / 2.0, -1.0, 1.0);
		// The angle of the direction (negCenterX, negHalfHeight). startAngle uses the same x with
		// a positive half height, so the two angles mirror each other about the horizontal axis.
		double innerAngle = GeometryFormulas.enp(negCenterX, negHalfHeight);
		double startAngle = GeometryFormulas.enp(negCenterX, this.eqb().adwd().enf() / 2.0);
		// Subtracting a full turn (21600000) expresses the start direction one turn lower before
		// the sweep from innerAngle is measured.
		double offsetAngle = GeometryFormulas.enn(startAngle, 0.0, 21600000.0);
		double sweepAngle = GeometryFormulas.enn(offsetAngle, 0.0, innerAngle);
		PathBuilder2 connectorPathInfo14 = new PathBuilder2(this.eqb());
		connectorPathInfo14.erc(this.eqb().adwd().ene(), this.eqb().adwd().enf(), 0, false, true);
		connectorPathInfo14.erb(this.eqb().adwd().ene(), this.eqb().adwd().enf());
		// 5400000 and 10800000 are 90 and 180 degrees in 60000ths of a degree, giving a
		// half-ellipse that starts at the bottom.
		connectorPathInfo14.erc(this.eqb().adwd().enf() / 2.0, this.eqb().adwd().ene(), 5400000.0, 10800000.0);
		connectorPathInfo14.erc(innerRadiusY, halfSpanDifference, innerAngle, sweepAngle);
		connectorPathInfo14.ere();
		// The text bounds span textLeft to thicknessX across and textTop to textBottom down.
		connectorPathInfo14.erc(new ArcSegment3(textLeft, textTop, thicknessX, textBottom));
		return connectorPathInfo14;
	}
	protected override void __n5feceb66ffc86f38d952786c(GeometryFormulas.GuideBuilder guides)
	{
		// Registers 50000 as the default under the key built from 1.
		guides.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 1), 50000.0);
	}
}
