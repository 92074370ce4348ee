/*
 * Builds three open strokes on the ellipse inscribed in the shape box: an arc, a horizontal line
 * through the centre, and a second arc mirroring the first. A single angle value, pinned to just
 * under a full turn, selects the arcs' start angles and sweeps through chains of sign tests. Each
 * quarter-turn range of that angle therefore gets its own start and sweep. Clone copies one stored
 * value into a new instance.
 */
using Spire.Presentation.Collections;

internal class PathShapeBasic : SegmentLayout
{
	[System.Runtime.CompilerServices.SpecialName]
	public override ShapeKind2 Kind()
	{
		return ShapeKind2.PathBasic;
	}

	public override ShapeModel Clone()
	{
		PathShapeBasic connector10 = new PathShapeBasic();
		// The new instance receives only the value stored under the key built from 17.
		connector10.enl().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 17), this.enl().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 17)));
		return connector10;
	}
	internal override GeometryPath2 __n5feceb66ffc86f38d952786c()
	{
		// Pinned to 0..21599999, one unit short of a full turn of 21600000 in 60000ths of a
		// degree.
		double angle = GeometryFormulas.enl(0.0, this.enl().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 19)), 21599999.0);
		double toQuarter = GeometryFormulas.enn(5400000.0, 0.0, angle);
		double toHalf = GeometryFormulas.enn(10800000.0, 0.0, angle);
		double toThreeQuarter = GeometryFormulas.enn(16200000.0, 0.0, angle);
		double toFull = GeometryFormulas.enn(21600000.0, 0.0, angle);
		double pick1 = GeometryFormulas.enp(toThreeQuarter, angle, 0.0);
		double pick2 = GeometryFormulas.enp(toHalf, 10800000.0, pick1);
		double pick3 = GeometryFormulas.enp(toQuarter, toFull, pick2);
		// startAngle depends on the range of angle. Zero stays 0, and below a quarter turn it
		// becomes a full turn minus angle. From a quarter up to a half it is 10800000, and from a
		// half up to three quarters it is angle itself. From three quarters on it is 0.
		double startAngle = GeometryFormulas.enp(angle, pick3, 0.0);
		double wrapAngle = GeometryFormulas.enn(21600000.0, 0.0, startAngle);
		double endAngle = GeometryFormulas.enp(startAngle, wrapAngle, 0.0);
		double doubledQuarter = GeometryFormulas.enm(toQuarter, 2.0, 1.0);
		double doubledThreeQuarter = GeometryFormulas.enm(toThreeQuarter, 2.0, 1.0);
		double negDoubledThreeQuarter = GeometryFormulas.enn(0.0, 0.0, doubledThreeQuarter);
		double negHalf = GeometryFormulas.enn(0.0, 0.0, 10800000.0);
		double sweepPick1 = GeometryFormulas.enp(toThreeQuarter, negDoubledThreeQuarter, negHalf);
		double sweepPick2 = GeometryFormulas.enp(toHalf, 10800000.0, sweepPick1);
		double sweepPick3 = GeometryFormulas.enp(toQuarter, doubledQuarter, sweepPick2);
		// Example: an angle of 2700000 (45 degrees) gives startAngle 18900000, endAngle 2700000
		// and sweep 2 * 2700000 = 5400000. Because toHalf is positive, the first arc starts at
		// 2700000 sweeping 5400000, and the second starts at 18900000 sweeping -5400000.
		double sweep = GeometryFormulas.enp(angle, sweepPick3, 10800000.0);
		double negSweep = GeometryFormulas.enn(0.0, 0.0, sweep);
		double firstStart = GeometryFormulas.enp(toHalf, endAngle, startAngle);
		double secondStart = GeometryFormulas.enp(toHalf, startAngle, endAngle);
		double firstSweep = GeometryFormulas.enp(toHalf, sweep, negSweep);
		double secondSweep = GeometryFormulas.enp(toHalf, negSweep, sweep);
		double firstSin = GeometryFormulas.enr(this.enu().adwd().ene() / 2.0, firstStart);
		double firstCos = GeometryFormulas.enq(this.enu().adwd().enf() / 2.0, firstStart);
		double firstDx = GeometryFormulas.enq(this.enu().adwd().ene() / 2.0, firstCos, firstSin);
		// Together with the sin and cos values, these calls turn firstStart into offsets from the
		// centre of the point on the inscribed ellipse at that angle.
		double firstDy = GeometryFormulas.__n5feceb66ffc86f38d952786c(this.enu().adwd().enf() / 2.0, firstCos, firstSin);
		double firstX = GeometryFormulas.enn(this.enu().adwd().ene() / 2.0, firstDx, 0.0);
		double firstY = GeometryFormulas.enn(this.enu().adwd().enf() / 2.0, firstDy, 0.0);
		double secondSin = GeometryFormulas.enr(this.enu().adwd().ene() / 2.0, secondStart);
		double secondCos = GeometryFormulas.enq(this.enu().adwd().enf() / 2.0, secondStart);
		double secondDx = GeometryFormulas.enq(this.enu().adwd().ene() / 2.0, secondCos, secondSin);
		double secondDy = GeometryFormulas.__n5feceb66ffc86f38d952786c(this.enu().adwd().enf() / 2.0, secondCos, secondSin);
		double secondX = GeometryFormulas.enn(this.enu().adwd().ene() / 2.0, secondDx, 0.0);
		double secondY = GeometryFormulas.enn(this.enu().adwd().enf() / 2.0, secondDy, 0.0);
		GeometryPath2 connectorPathInfo10 = new GeometryPath2(this.enu().adwd().ene(), this.enu().adwd().enf(), 0, false, true);
		// Each stroke opens with ahhn(). The first stroke moves to the computed start point and
		// sweeps from there with half-size radii.
		connectorPathInfo10.ahhn();
		connectorPathInfo10.ahhk(firstX, firstY);
		connectorPathInfo10.ahhk(this.enu().adwd().enf() / 2.0, this.enu().adwd().ene() / 2.0, firstStart, firstSweep);
		connectorPathInfo10.ahhn();
		// The middle stroke is a straight line across the full width at half the height.
		connectorPathInfo10.ahhk(0.0, this.enu().adwd().enf() / 2.0);
		connectorPathInfo10.ahhf(this.enu().adwd().ene(), this.enu().adwd().enf() / 2.0);
		connectorPathInfo10.ahhn();
		connectorPathInfo10.ahhk(secondX, secondY);
		connectorPathInfo10.ahhk(this.enu().adwd().enf() / 2.0, this.enu().adwd().ene() / 2.0, secondStart, secondSweep);
		return connectorPathInfo10;
	}
	protected override void __n5feceb66ffc86f38d952786c(GeometryFormulas.GuideBuilder guides)
	{
		// Registers 10800000, half a turn, as the default under the key built from 4.
		guides.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 4), 10800000.0);
	}
}
