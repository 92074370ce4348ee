/*
 * Defines a preset geometry with one adjustment value. Clone copies that value into a new
 * instance, the guide builder registers its default, and the path method reads it back. From that
 * value and enu().adwd().enf() it derives two second coordinates, ax and ay, and emits two
 * separate groups, each a start point followed by one ahhf segment ending at first coordinate
 * ene().
 */
using Spire.Presentation.Collections;

internal class ArcPreset : GeometryBase
{
	public override ShapeModel Clone()
	{
		ArcPreset outShape;
		int im = 18;
		outShape = new ArcPreset();
		// The value is read from this instance and written into the copy, so the clone keeps the
		// current adjustment rather than the default.
		outShape.enl().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", im), this.enl().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", im)));
		return outShape;
	}
	public override ShapeKind2 GetPresetType()
	{
		return (ShapeKind2)38;
	}
	protected override void __n5feceb66ffc86f38d952786c(GeometryFormulas.GuideBuilder builder)
	{
		int b = 8;
		// Registers 44445 as the default for this shape's single adjustment.
		builder.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", b), 44445);
	}
	internal override GeometryPath2 __n5feceb66ffc86f38d952786c()
	{
		double hv = GeometryFormulas.enl(28569, this.enl().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 15)), 100000);
		// aj is built from the adjustment and enf(). It then sets where the first group's segment
		// ends (ay) and where the second group starts (ax).
		double aj = GeometryFormulas.enm(hv, enu().adwd().enf(), 100000);
		double ax = GeometryFormulas.enn(0, aj, 0);
		double ay = GeometryFormulas.enn(enu().adwd().enf(), 0, aj);
		var outShape = new GeometryPath2(enu().adwd().ene(), enu().adwd().enf(), 0, false, true);
		// ahhn opens each group, so the two segments are emitted as distinct parts of one
		// GeometryPath2.
		outShape.ahhn();
		outShape.ahhk(0, 0);
		outShape.ahhf(enu().adwd().ene(), ay);
		outShape.ahhn();
		outShape.ahhk(0, ax);
		outShape.ahhf(enu().adwd().ene(), enu().adwd().enf());
		return outShape;
	}
}
