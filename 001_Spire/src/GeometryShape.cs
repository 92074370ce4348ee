/*
 * Builds a GeometryPath of three segments: an arc from (x1, y1), a segment built with ᜁ from (0,
 * ᜀ/2) to (ᜃ, ᜀ/2), and a second arc from (x2, y2). The single stored angle decides both arcs'
 * start and swing values through nested GeometryMath2.ᜃ selections. Clone carries over one stored
 * value, and WriteGuides sets a default.
 */
using Spire.Presentation;
using System.Runtime.CompilerServices;
using Spire.Presentation.Collections;

internal class GeometryShape : ScaledLayout
{
	private const string AdjustName = "adj";

	[SpecialName]
	public override sprេ Kind()
	{
		return sprេ.ᜌ;
	}

	public override ShapeNode3 Clone()
	{
		GeometryShape copy = new GeometryShape();
		copy.ᜆ().ᜀ(TextLineFormatCollection.b("", 3), this.ᜆ().ᜀ(TextLineFormatCollection.b("", 3)));
		return copy;
	}

	public GeometryShape()
	{
	}

	internal override GeometryPath BuildGeometry()
	{
		// The angle is read under key b("", 15) and passed to ᜇ with 0 and 21599999. The four
		// constants below are a quarter, a half, three quarters and all of 21600000.
		double angle = GeometryMath2.ᜇ(0.0, this.ᜆ().ᜀ(TextLineFormatCollection.b("", 15)), 21599999.0);
		double toQuarter1 = GeometryMath2.ᜅ(5400000.0, 0.0, angle);
		double toHalf = GeometryMath2.ᜅ(10800000.0, 0.0, angle);
		double toQuarter3 = GeometryMath2.ᜅ(16200000.0, 0.0, angle);
		double toFull = GeometryMath2.ᜅ(21600000.0, 0.0, angle);
		// Each ᜃ result becomes an alternative for the next ᜃ call, whose first argument is
		// toQuarter3, then toHalf, then toQuarter1 and finally angle; the outcome is startAngle.
		double pick3 = GeometryMath2.ᜃ(toQuarter3, angle, 0.0);
		double pick2 = GeometryMath2.ᜃ(toHalf, 10800000.0, pick3);
		double pick1 = GeometryMath2.ᜃ(toQuarter1, toFull, pick2);
		double startAngle = GeometryMath2.ᜃ(angle, pick1, 0.0);
		double restAngle = GeometryMath2.ᜅ(21600000.0, 0.0, startAngle);
		double sweepAngle = GeometryMath2.ᜃ(startAngle, restAngle, 0.0);
		double doubleQuarter1 = GeometryMath2.ᜆ(toQuarter1, 2.0, 1.0);
		double doubleQuarter3 = GeometryMath2.ᜆ(toQuarter3, 2.0, 1.0);
		double negQuarter3 = GeometryMath2.ᜅ(0.0, 0.0, doubleQuarter3);
		double negHalf = GeometryMath2.ᜅ(0.0, 0.0, 10800000.0);
		// This chain nests the same way as the pick chain but uses the doubled and ᜅ-derived
		// differences as alternatives, and it ends in secondStart.
		double select3 = GeometryMath2.ᜃ(toQuarter3, negQuarter3, negHalf);
		double select2 = GeometryMath2.ᜃ(toHalf, 10800000.0, select3);
		double select1 = GeometryMath2.ᜃ(toQuarter1, doubleQuarter1, select2);
		double secondStart = GeometryMath2.ᜃ(angle, select1, 10800000.0);
		double secondSweep = GeometryMath2.ᜅ(0.0, 0.0, secondStart);
		// toHalf chooses between each computed pair with the alternatives swapped, so the first
		// and second arcs receive the pair in opposite roles.
		double firstArcStart = GeometryMath2.ᜃ(toHalf, sweepAngle, startAngle);
		double secondArcStart = GeometryMath2.ᜃ(toHalf, startAngle, sweepAngle);
		double firstArcSwing = GeometryMath2.ᜃ(toHalf, secondStart, secondSweep);
		double secondArcSwing = GeometryMath2.ᜃ(toHalf, secondSweep, secondStart);
		// The same chain of ᜁ and ᜂ on the half extents, then ᜂ and ᜀ, then ᜅ turns each arc start
		// into that arc's first point, (x1, y1) or (x2, y2).
		double dx1 = GeometryMath2.ᜁ(this.ᜅ().ᜂ().ᜃ() / 2.0, firstArcStart);
		double dy1 = GeometryMath2.ᜂ(this.ᜅ().ᜂ().ᜀ() / 2.0, firstArcStart);
		double ex1 = GeometryMath2.ᜂ(this.ᜅ().ᜂ().ᜃ() / 2.0, dy1, dx1);
		double ey1 = GeometryMath2.ᜀ(this.ᜅ().ᜂ().ᜀ() / 2.0, dy1, dx1);
		double x1 = GeometryMath2.ᜅ(this.ᜅ().ᜂ().ᜃ() / 2.0, ex1, 0.0);
		double y1 = GeometryMath2.ᜅ(this.ᜅ().ᜂ().ᜀ() / 2.0, ey1, 0.0);
		double dx2 = GeometryMath2.ᜁ(this.ᜅ().ᜂ().ᜃ() / 2.0, secondArcStart);
		double dy2 = GeometryMath2.ᜂ(this.ᜅ().ᜂ().ᜀ() / 2.0, secondArcStart);
		double ex2 = GeometryMath2.ᜂ(this.ᜅ().ᜂ().ᜃ() / 2.0, dy2, dx2);
		double ey2 = GeometryMath2.ᜀ(this.ᜅ().ᜂ().ᜀ() / 2.0, dy2, dx2);
		double x2 = GeometryMath2.ᜅ(this.ᜅ().ᜂ().ᜃ() / 2.0, ex2, 0.0);
		double y2 = GeometryMath2.ᜅ(this.ᜅ().ᜂ().ᜀ() / 2.0, ey2, 0.0);
		double dx3 = GeometryMath2.ᜁ(this.ᜅ().ᜂ().ᜃ() / 2.0, this.ᜆ().ᜀ(TextLineFormatCollection.b("", 15)));
		double dy3 = GeometryMath2.ᜂ(this.ᜅ().ᜂ().ᜀ() / 2.0, this.ᜆ().ᜀ(TextLineFormatCollection.b("", 15)));
		double ex3 = GeometryMath2.ᜂ(this.ᜅ().ᜂ().ᜃ() / 2.0, dy3, dx3);
		double ey3 = GeometryMath2.ᜀ(this.ᜅ().ᜂ().ᜀ() / 2.0, dy3, dx3);
		GeometryMath2.ᜅ(this.ᜅ().ᜂ().ᜃ() / 2.0, ex3, 0.0);
		GeometryMath2.ᜅ(this.ᜅ().ᜂ().ᜀ() / 2.0, ey3, 0.0);
		GeometryPath path = new GeometryPath(this.ᜅ().ᜂ().ᜃ(), this.ᜅ().ᜂ().ᜀ(), sprẊ.ᜀ, false, true);
		path.ᜌ();
		path.ᜀ(x1, y1);
		path.ᜀ(this.ᜅ().ᜂ().ᜀ() / 2.0, this.ᜅ().ᜂ().ᜃ() / 2.0, firstArcStart, firstArcSwing);
		path.ᜌ();
		path.ᜀ(0.0, this.ᜅ().ᜂ().ᜀ() / 2.0);
		path.ᜁ(this.ᜅ().ᜂ().ᜃ(), this.ᜅ().ᜂ().ᜀ() / 2.0);
		path.ᜌ();
		path.ᜀ(x2, y2);
		path.ᜀ(this.ᜅ().ᜂ().ᜀ() / 2.0, this.ᜅ().ᜂ().ᜃ() / 2.0, secondArcStart, secondArcSwing);
		return path;
	}

	protected override void WriteGuides(GeometryMath2.GuideCollection guides)
	{
		// The default stored value is 10800000, half of 21600000.
		guides.ᜀ(TextLineFormatCollection.b("", 0), 10800000.0);
	}
}
