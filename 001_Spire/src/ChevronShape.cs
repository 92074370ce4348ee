/*
 * Outlines a closed six-pointed star scaled to the shape box and reports its kind as
 * SixPointedStar. The path method first pins the adjust value. It then places the six outer tips
 * on a hexagon whose half width is the box half width scaled by a second stored value, and sets
 * the six inner vertices from the adjust. Finally it walks tips and inner vertices alternately,
 * closes the figure and attaches bounds spanned by the inner vertices. The guide method registers
 * defaults under the same key the path method reads.
 */
using Spire.Presentation.Collections;

internal class ChevronShape : PresetGeometry
{
	public ChevronShape(ShapeContext context) : base(context)
	{
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override PresetShapeType Kind()
	{
		return PresetShapeType.SixPointedStar;
	}

	public override PathBuilder2 __n5feceb66ffc86f38d952786c()
	{
		// Pinned to 0..50000, so innerDx never exceeds scaledHalfWidth and innerDy never exceeds
		// half the height.
		double adjust = GeometryFormulas.enl(0.0, this.enl().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 11)), 50000.0);
		// With a width of 1000 and a stored value of 115470, this is 500 * 115470 / 100000 =
		// 577.35.
		double scaledHalfWidth = GeometryFormulas.enm(this.eqb().adwd().ene() / 2.0, this.enl().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 11)), 100000.0);
		// 1800000 is 30 degrees in 60000ths of a degree. 577.35 times cos 30 degrees is about 500,
		// so the side tips land on the box edges.
		double outerDx = GeometryFormulas.enq(scaledHalfWidth, 1800000.0);
		double outerLeft = GeometryFormulas.enn(this.eqb().adwd().ene() / 2.0, 0.0, outerDx);
		double outerRight = GeometryFormulas.enn(this.eqb().adwd().ene() / 2.0, outerDx, 0.0);
		// Three quarters of the height, mirroring the upper side tips, which sit at a quarter of
		// the height.
		double lowerY = GeometryFormulas.enn(this.eqb().adwd().enf() / 2.0, this.eqb().adwd().enf() / 4.0, 0.0);
		double innerDx = GeometryFormulas.enm(scaledHalfWidth, adjust, 50000.0);
		double innerDy = GeometryFormulas.enm(this.eqb().adwd().enf() / 2.0, adjust, 50000.0);
		double innerHalfDx = GeometryFormulas.enm(innerDx, 1.0, 2.0);
		double innerLeft = GeometryFormulas.enn(this.eqb().adwd().ene() / 2.0, 0.0, innerDx);
		double innerMidLeft = GeometryFormulas.enn(this.eqb().adwd().ene() / 2.0, 0.0, innerHalfDx);
		double innerMidRight = GeometryFormulas.enn(this.eqb().adwd().ene() / 2.0, innerHalfDx, 0.0);
		double innerRight = GeometryFormulas.enn(this.eqb().adwd().ene() / 2.0, innerDx, 0.0);
		// 3600000 is 60 degrees, which places the inner top and bottom vertices innerDy times sin
		// 60 degrees from the centre line.
		double innerSin = GeometryFormulas.enr(innerDy, 3600000.0);
		double innerTop = GeometryFormulas.enn(this.eqb().adwd().enf() / 2.0, 0.0, innerSin);
		double innerBottom = GeometryFormulas.enn(this.eqb().adwd().enf() / 2.0, innerSin, 0.0);
		PathBuilder2 connectorPathInfo11 = new PathBuilder2(this.eqb());
		connectorPathInfo11.erc(this.eqb().adwd().ene(), this.eqb().adwd().enf(), 0, false, true);
		// Starts at the upper-left tip and alternates tip and inner vertex through twelve points;
		// the top and bottom tips touch the box edges.
		connectorPathInfo11.erb(outerLeft, this.eqb().adwd().enf() / 4.0);
		connectorPathInfo11.erc(innerMidLeft, innerTop);
		connectorPathInfo11.erc(this.eqb().adwd().ene() / 2.0, 0.0);
		connectorPathInfo11.erc(innerMidRight, innerTop);
		connectorPathInfo11.erc(outerRight, this.eqb().adwd().enf() / 4.0);
		connectorPathInfo11.erc(innerRight, this.eqb().adwd().enf() / 2.0);
		connectorPathInfo11.erc(outerRight, lowerY);
		connectorPathInfo11.erc(innerMidRight, innerBottom);
		connectorPathInfo11.erc(this.eqb().adwd().ene() / 2.0, this.eqb().adwd().enf());
		connectorPathInfo11.erc(innerMidLeft, innerBottom);
		connectorPathInfo11.erc(outerLeft, lowerY);
		connectorPathInfo11.erc(innerLeft, this.eqb().adwd().enf() / 2.0);
		connectorPathInfo11.ere();
		// The bounds use the inner left and right vertices together with the inner top and bottom
		// y values.
		connectorPathInfo11.erc(new ArcSegment3(innerLeft, innerTop, innerRight, innerBottom));
		return connectorPathInfo11;
	}
	protected override void __n5feceb66ffc86f38d952786c(GeometryFormulas.GuideBuilder guides)
	{
		guides.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 11), 28868.0);
		guides.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 11), 115470.0);
	}
}
