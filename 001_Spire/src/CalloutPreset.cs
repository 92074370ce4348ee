/*
 * Defines a preset geometry driven by two adjustment values, both defaulted by the guide builder
 * and copied by Clone. The path method reads them through GeometryFormulas.enl as hr and ho.
 * Values derived from hr and enu().adwd().enf() feed the second coordinate of every point, and
 * values derived from ho and ene() feed the first. It emits two groups, each a start point
 * followed by two three-point ahhk calls ending on a shared row, t for the first group and hs for
 * the second.
 */
using Spire.Presentation.Collections;

internal class CalloutPreset : GeometryBase
{
	public override ShapeModel Clone()
	{
		CalloutPreset outShape;
		int q = 6;
		outShape = new CalloutPreset();
		// Copies the adjustment stored under key q from this instance into the clone.
		outShape.enl().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", q), this.enl().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", q)));
		outShape.enl().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", q), this.enl().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", q)));
		return outShape;
	}
	public override ShapeKind2 GetPresetType()
	{
		return (ShapeKind2)23;
	}
	protected override void __n5feceb66ffc86f38d952786c(GeometryFormulas.GuideBuilder builder)
	{
		int a = 15;
		// Registers the defaults 6250 and 0, in that order.
		builder.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", a), 6250d);
		builder.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", a), 0);
	}
	internal override GeometryPath2 __n5feceb66ffc86f38d952786c()
	{
		// Both adjustments are read with key argument 6. hr is passed to enl with 0 and 12500, and
		// ho with -10000 and 10000.
		double hr = GeometryFormulas.enl(0, this.enl().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 6)), 12500);
		double ho = GeometryFormulas.enl(-10000, this.enl().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 6)), 10000);
		double t = GeometryFormulas.enm(enu().adwd().enf(), hr, 100000);
		// r derives from t with the constants 10 and 3. l and n put r in opposite argument slots
		// around t, and p and x do the same around hs, giving two offset rows for the control
		// points.
		double r = GeometryFormulas.enm(t, 10, 3);
		double l = GeometryFormulas.enn(t, 0, r);
		double n = GeometryFormulas.enn(t, r, 0);
		double hs = GeometryFormulas.enn(enu().adwd().enf(), 0, t);
		double p = GeometryFormulas.enn(hs, 0, r);
		double x = GeometryFormulas.enn(hs, r, 0);
		double u = GeometryFormulas.enm(enu().adwd().ene(), ho, 50000);
		// s and al take u in swapped argument slots. The start points ak and ab use them, so the
		// two groups begin at mirrored first coordinates.
		double s = GeometryFormulas.enp(u, 0, u);
		double ak = GeometryFormulas.enn(0, 0, s);
		double al = GeometryFormulas.enp(u, u, 0);
		double v = GeometryFormulas.enn(enu().adwd().ene(), 0, al);
		// w, y and q come from ak or s and v with the constants 6, 3 and 2. ad, ae, af, ag and ah
		// repeat that construction for the second group with ab and ac.
		double w = GeometryFormulas.eno(s, v, 6);
		double hq = GeometryFormulas.enn(ak, w, 0);
		double y = GeometryFormulas.eno(s, v, 3);
		double o = GeometryFormulas.enn(ak, y, 0);
		double q = GeometryFormulas.eno(ak, v, 2);
		double @as = GeometryFormulas.enn(q, w, 0);
		double aa = GeometryFormulas.eno(@as, v, 2);
		double ab = GeometryFormulas.enn(0, al, 0);
		double ac = GeometryFormulas.enn(enu().adwd().ene(), s, 0);
		double ad = GeometryFormulas.enn(ab, w, 0);
		double ae = GeometryFormulas.enn(ab, y, 0);
		double af = GeometryFormulas.eno(ab, ac, 2);
		double ag = GeometryFormulas.enn(af, w, 0);
		double ah = GeometryFormulas.eno(ag, ac, 2);
		var outShape = new GeometryPath2(enu().adwd().ene(), enu().adwd().enf(), 0, false, true);
		outShape.ahhn();
		outShape.ahhk(ak, t);
		// The first point of each call uses row l and the second uses row n, and every call ends
		// on row t. The curve is anchored to t at ak, q and v.
		outShape.ahhk(new DoublePoint(hq, l), new DoublePoint(o, n), new DoublePoint(q, t));
		outShape.ahhk(new DoublePoint(@as, l), new DoublePoint(aa, n), new DoublePoint(v, t));
		outShape.ahhn();
		outShape.ahhk(ab, hs);
		// The second group mirrors the first on row hs, with p in place of l and x in place of n.
		outShape.ahhk(new DoublePoint(ad, p), new DoublePoint(ae, x), new DoublePoint(af, hs));
		outShape.ahhk(new DoublePoint(ag, p), new DoublePoint(ah, x), new DoublePoint(ac, hs));
		return outShape;
	}
}
