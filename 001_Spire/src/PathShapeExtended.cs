/*
 * Draws six open strokes on two concentric ellipses in the shape box. A pair of mirrored arcs lies
 * on the outer inscribed ellipse, and the same pair lies on an inner ellipse scaled by a pinned
 * ratio. Two horizontal lines sit above and below the centre and end exactly on the inner ellipse.
 * The start angles and sweeps come from one angle value through the same range tests as in
 * PathShapeBasic, and the inner ratio also decides where the lines sit. Clone copies a stored
 * value into a new instance.
 */
using System;
using Spire.Presentation.Collections;

internal class PathShapeExtended : ConnectorShape3
{
	[System.Runtime.CompilerServices.SpecialName]
	public override ShapeKind2 Kind()
	{
		return ShapeKind2.PathExtended;
	}

	public override ShapeModel Clone()
	{
		PathShapeExtended connector11 = new PathShapeExtended();
		// The new instance receives the value stored under the key built from 17.
		connector11.enl().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 17), this.enl().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 17)));
		connector11.enl().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 17), this.enl().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 17)));
		return connector11;
	}
	internal override GeometryPath2 __n5feceb66ffc86f38d952786c()
	{
		// Pinned to one unit below a full turn. The chain that follows maps it to startAngle,
		// endAngle and sweep for each quarter-turn range, exactly as PathShapeBasic does.
		double angle = GeometryFormulas.enl(0.0, this.enl().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 3)), 21599999.0);
		double toQuarter = GeometryFormulas.enn(5400000.0, 0.0, angle);
		double toHalf = GeometryFormulas.enn(10800000.0, 0.0, angle);
		double toThreeQuarter = GeometryFormulas.enn(16200000.0, 0.0, angle);
		double toFull = GeometryFormulas.enn(21600000.0, 0.0, angle);
		double pick1 = GeometryFormulas.enp(toThreeQuarter, angle, 0.0);
		double pick2 = GeometryFormulas.enp(toHalf, 10800000.0, pick1);
		double pick3 = GeometryFormulas.enp(toQuarter, toFull, pick2);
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
		double sweep = GeometryFormulas.enp(angle, sweepPick3, 10800000.0);
		double negSweep = GeometryFormulas.enn(0.0, 0.0, sweep);
		// When toHalf is positive (angle under half a turn), the first arc uses endAngle and
		// sweep. Otherwise it uses startAngle and negSweep, and the second arc takes the other
		// pair.
		double firstStart = GeometryFormulas.enp(toHalf, endAngle, startAngle);
		double secondStart = GeometryFormulas.enp(toHalf, startAngle, endAngle);
		double firstSweep = GeometryFormulas.enp(toHalf, sweep, negSweep);
		double secondSweep = GeometryFormulas.enp(toHalf, negSweep, sweep);
		double firstSin = GeometryFormulas.enr(this.enu().adwd().ene() / 2.0, firstStart);
		double firstCos = GeometryFormulas.enq(this.enu().adwd().enf() / 2.0, firstStart);
		double firstDx = GeometryFormulas.enq(this.enu().adwd().ene() / 2.0, firstCos, firstSin);
		double firstDy = GeometryFormulas.__n5feceb66ffc86f38d952786c(this.enu().adwd().enf() / 2.0, firstCos, firstSin);
		double firstX = GeometryFormulas.enn(this.enu().adwd().ene() / 2.0, firstDx, 0.0);
		double firstY = GeometryFormulas.enn(this.enu().adwd().enf() / 2.0, firstDy, 0.0);
		double secondSin = GeometryFormulas.enr(this.enu().adwd().ene() / 2.0, secondStart);
		double secondCos = GeometryFormulas.enq(this.enu().adwd().enf() / 2.0, secondStart);
		double secondDx = GeometryFormulas.enq(this.enu().adwd().ene() / 2.0, secondCos, secondSin);
		double secondDy = GeometryFormulas.__n5feceb66ffc86f38d952786c(this.enu().adwd().enf() / 2.0, secondCos, secondSin);
		double secondX = GeometryFormulas.enn(this.enu().adwd().ene() / 2.0, secondDx, 0.0);
		double secondY = GeometryFormulas.enn(this.enu().adwd().enf() / 2.0, secondDy, 0.0);
		// Pinned to 40000..99000, so the ratio r = value / 100000 lies in 0.4..0.99. That keeps
		// bandOffset, (1 - r) / 4 of the height, no larger than innerHalfHeight, r / 2 of the
		// height, so the square root below never sees a negative.
		double thicknessAdjust = GeometryFormulas.enl(40000.0, this.enl().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 3)), 99000.0);
		double innerRatio = GeometryFormulas.enm(thicknessAdjust, 1.0, 100000.0);
		double innerHalfWidth = GeometryFormulas.enm(this.enu().adwd().ene() / 2.0, innerRatio, 1.0);
		double innerHalfHeight = GeometryFormulas.enm(this.enu().adwd().enf() / 2.0, innerRatio, 1.0);
		double innerFirstSin = GeometryFormulas.enr(innerHalfWidth, firstStart);
		double innerFirstCos = GeometryFormulas.enq(innerHalfHeight, firstStart);
		double innerFirstDx = GeometryFormulas.enq(innerHalfWidth, innerFirstCos, innerFirstSin);
		// Same construction as the outer points, but with the inner radii, so inner and outer arcs
		// start on the same ray from the centre.
		double innerFirstDy = GeometryFormulas.__n5feceb66ffc86f38d952786c(innerHalfHeight, innerFirstCos, innerFirstSin);
		double innerFirstX = GeometryFormulas.enn(this.enu().adwd().ene() / 2.0, innerFirstDx, 0.0);
		double innerFirstY = GeometryFormulas.enn(this.enu().adwd().enf() / 2.0, innerFirstDy, 0.0);
		double innerSecondSin = GeometryFormulas.enr(innerHalfWidth, secondStart);
		double innerSecondCos = GeometryFormulas.enq(innerHalfHeight, secondStart);
		double innerSecondDx = GeometryFormulas.enq(innerHalfWidth, innerSecondCos, innerSecondSin);
		double innerSecondDy = GeometryFormulas.__n5feceb66ffc86f38d952786c(innerHalfHeight, innerSecondCos, innerSecondSin);
		double innerSecondX = GeometryFormulas.enn(this.enu().adwd().ene() / 2.0, innerSecondDx, 0.0);
		double innerSecondY = GeometryFormulas.enn(this.enu().adwd().enf() / 2.0, innerSecondDy, 0.0);
		double bandHeight = GeometryFormulas.enn(this.enu().adwd().enf() / 2.0, 0.0, innerHalfHeight);
		double bandOffset = GeometryFormulas.enm(bandHeight, 1.0, 2.0);
		// The lines sit bandOffset from the centre line, which is half the vertical gap between
		// the outer and inner ellipses. For a 1000 square with r = 0.5: innerHalfHeight 250,
		// bandHeight 250, bandOffset 125, bandTop 375, bandBottom 625.
		double bandTop = GeometryFormulas.enn(this.enu().adwd().enf() / 2.0, 0.0, bandOffset);
		double bandBottom = GeometryFormulas.enn(this.enu().adwd().enf() / 2.0, bandOffset, 0.0);
		double offsetSquared = GeometryFormulas.enm(bandOffset, bandOffset, 1.0);
		double innerHeightSquared = GeometryFormulas.enm(innerHalfHeight, innerHalfHeight, 1.0);
		double ratioSquared = GeometryFormulas.enm(offsetSquared, 1.0, innerHeightSquared);
		double remainder = GeometryFormulas.enn(1.0, 0.0, ratioSquared);
		double innerWidthSquared = GeometryFormulas.enm(innerHalfWidth, innerHalfWidth, 1.0);
		double halfChordSquared = GeometryFormulas.enm(remainder, innerWidthSquared, 1.0);
		// Solves x squared over a squared plus y squared over b squared = 1 at y = bandOffset.
		// With the numbers above, 1 - 125² / 250² = 0.75, and times 250² that gives 46875, so
		// halfChord is about 216.5 and the lines run from about 283.5 to 716.5.
		double halfChord = Math.Sqrt(halfChordSquared);
		double chordLeft = GeometryFormulas.enn(this.enu().adwd().ene() / 2.0, 0.0, halfChord);
		double chordRight = GeometryFormulas.enn(this.enu().adwd().ene() / 2.0, halfChord, 0.0);
		GeometryPath2 connectorPathInfo11 = new GeometryPath2(this.enu().adwd().ene(), this.enu().adwd().enf(), 0, false, true);
		// The outer arc comes first, then the inner arc with the same start and sweep, so both
		// ellipses show the same angular span.
		connectorPathInfo11.ahhn();
		connectorPathInfo11.ahhk(firstX, firstY);
		connectorPathInfo11.ahhk(this.enu().adwd().enf() / 2.0, this.enu().adwd().ene() / 2.0, firstStart, firstSweep);
		connectorPathInfo11.ahhn();
		connectorPathInfo11.ahhk(innerFirstX, innerFirstY);
		connectorPathInfo11.ahhk(innerHalfHeight, innerHalfWidth, firstStart, firstSweep);
		connectorPathInfo11.ahhn();
		// The upper and lower lines each run from chordLeft to chordRight.
		connectorPathInfo11.ahhk(chordLeft, bandTop);
		connectorPathInfo11.ahhf(chordRight, bandTop);
		connectorPathInfo11.ahhn();
		connectorPathInfo11.ahhk(chordLeft, bandBottom);
		connectorPathInfo11.ahhf(chordRight, bandBottom);
		connectorPathInfo11.ahhn();
		// The second pair repeats with secondStart and secondSweep, drawing the inner arc before
		// the outer one.
		connectorPathInfo11.ahhk(innerSecondX, innerSecondY);
		connectorPathInfo11.ahhk(innerHalfHeight, innerHalfWidth, secondStart, secondSweep);
		connectorPathInfo11.ahhn();
		connectorPathInfo11.ahhk(secondX, secondY);
		connectorPathInfo11.ahhk(this.enu().adwd().enf() / 2.0, this.enu().adwd().ene() / 2.0, secondStart, secondSweep);
		return connectorPathInfo11;
	}
	protected override void __n5feceb66ffc86f38d952786c(GeometryFormulas.GuideBuilder guides)
	{
		// Registers defaults of 10800000 and 50000 under the key built from 17. 50000 falls inside
		// the 40000..99000 pin.
		guides.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 17), 10800000.0);
		guides.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 17), 50000.0);
	}
}
