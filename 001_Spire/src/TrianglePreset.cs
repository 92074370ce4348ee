/*
 * Defines a preset geometry with one adjustment, defaulted to 18750 by the guide builder and
 * copied by Clone. The path method turns it into i using enu().adwd().enf(), then derives r, w and
 * z from i. It emits two groups, each a start point at first coordinate 0 and one three-point ahhk
 * ending at first coordinate ene() on the same row. The first group uses rows aa and ac, and the
 * second uses rows hw and ad.
 */
using Spire.Presentation.Collections;

internal class TrianglePreset : GeometryBase
{
	public override ShapeModel Clone()
	{
		TrianglePreset outShape;
		int j = 1;
		outShape = new TrianglePreset();
		// Copies the adjustment under key j from this instance into the new one.
		outShape.enl().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", j), this.enl().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", j)));
		return outShape;
	}
	public override ShapeKind2 GetPresetType()
	{
		return (ShapeKind2)25;
	}
	protected override void __n5feceb66ffc86f38d952786c(GeometryFormulas.GuideBuilder builder)
	{
		int b = 18;
		builder.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", b), 18750);
	}
	internal override GeometryPath2 __n5feceb66ffc86f38d952786c()
	{
		double hz = GeometryFormulas.enl(0, this.enl().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 15)), 20000);
		double i = GeometryFormulas.enm(hz, enu().adwd().enf(), 100000);
		// r derives from i with the constants 1 and 3. w is then built from r alone, and z from
		// enf() and w.
		double r = GeometryFormulas.enm(i, 1, 3);
		double w = GeometryFormulas.enn(0, 0, r);
		double z = GeometryFormulas.enn(enu().adwd().enf(), 0, w);
		double aa = GeometryFormulas.enn(0, i, 0);
		double hw = GeometryFormulas.enn(enu().adwd().enf(), 0, i);
		double ac = GeometryFormulas.enn(0, w, 0);
		double ad = GeometryFormulas.enn(0, z, 0);
		// ae and hy both use ene() / 3 and serve as the first coordinates of both control points
		// in each group.
		double ae = GeometryFormulas.enn(0, enu().adwd().ene() / 3, 0);
		double hy = GeometryFormulas.enn(enu().adwd().ene(), 0, enu().adwd().ene() / 3);
		var outShape = new GeometryPath2(enu().adwd().ene(), enu().adwd().enf(), 0, false, true);
		outShape.ahhn();
		outShape.ahhk(0, aa);
		// Both control points share row ac, and the segment ends at ene() on the start row aa.
		outShape.ahhk(new DoublePoint(ae, ac), new DoublePoint(hy, ac), new DoublePoint(enu().adwd().ene(), aa));
		outShape.ahhn();
		outShape.ahhk(0, hw);
		// The second group repeats the first with start and end row hw and control row ad.
		outShape.ahhk(new DoublePoint(ae, ad), new DoublePoint(hy, ad), new DoublePoint(enu().adwd().ene(), hw));
		return outShape;
	}
}
