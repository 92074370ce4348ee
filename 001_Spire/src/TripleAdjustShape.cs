/// <summary>
/// Builds the curved right arrow preset outline. Each of three adjust values is passed to
/// GeometryMath2.ᜇ with 0 and a limit, and CreatePath derives thickness, arrow width, head length,
/// radii and angles from these values and the extents of ᜅ().ᜂ(). It then emits three figures, the
/// last repeating the first's calls and continuing through the inner band. AddGuides registers
/// 25000, 50000 and 25000.
/// </summary>
internal class TripleAdjustShape : ShapeBase3
{
	public TripleAdjustShape(sprᵪ owner) : base(owner)
	{
	}

	public override PresetShapeType ShapeKind
	{
		get
		{
			return PresetShapeType.CurvedRightArrow;
		}
	}

	public override PathBuilder2 CreatePath()
	{
		int key = 1;
		double maxAdjust2 = GeometryMath2.ᜆ(50000d, ᜅ().ᜂ().ᜀ(), System.Math.Min(ᜅ().ᜂ().ᜀ(), ᜅ().ᜂ().ᜃ()));
		double adjust2 = GeometryMath2.ᜇ(0d, this.ᜆ().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", key)), maxAdjust2);
		// adjust2 must be computed before adjust1, because adjust1's limit is adjust2.
		double adjust1 = GeometryMath2.ᜇ(0d, this.ᜆ().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", key)), adjust2);
		double thickness = GeometryMath2.ᜆ(System.Math.Min(ᜅ().ᜂ().ᜀ(), ᜅ().ᜂ().ᜃ()), adjust1, 100000d);
		double arrowWidth = GeometryMath2.ᜆ(System.Math.Min(ᜅ().ᜂ().ᜀ(), ᜅ().ᜂ().ᜃ()), adjust2, 100000d);
		double quarterSum = GeometryMath2.ᜄ(thickness, arrowWidth, 4d);
		double radiusY = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜀ() / 2d, 0d, quarterSum);
		double diameter = GeometryMath2.ᜆ(radiusY, 2d, 1d);
		double diameterSquared = GeometryMath2.ᜆ(diameter, diameter, 1d);
		double thicknessSquared = GeometryMath2.ᜆ(thickness, thickness, 1d);
		double difference = GeometryMath2.ᜅ(diameterSquared, 0d, thicknessSquared);
		// If thicknessSquared exceeds diameterSquared, difference is negative and Math.Sqrt
		// returns NaN, which then spreads through innerX into maxAdjust3 and the inner angles.
		double root = System.Math.Sqrt(difference);
		double innerX = GeometryMath2.ᜆ(root, ᜅ().ᜂ().ᜃ(), diameter);
		double maxAdjust3 = GeometryMath2.ᜆ(100000d, innerX, System.Math.Min(ᜅ().ᜂ().ᜀ(), ᜅ().ᜂ().ᜃ()));
		// maxAdjust3 rests on innerX, so the third value can only be read after thickness and
		// radiusY are known.
		double adjust3 = GeometryMath2.ᜇ(0d, this.ᜆ().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", key)), maxAdjust3);
		double headLength = GeometryMath2.ᜆ(System.Math.Min(ᜅ().ᜂ().ᜀ(), ᜅ().ᜂ().ᜃ()), adjust3, 100000d);
		double innerY = GeometryMath2.ᜅ(radiusY, thickness, 0d);
		double widthSquared = GeometryMath2.ᜆ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜃ(), 1d);
		double headSquared = GeometryMath2.ᜆ(headLength, headLength, 1d);
		double rest = GeometryMath2.ᜅ(widthSquared, 0d, headSquared);
		double restRoot = System.Math.Sqrt(rest);
		double offsetY = GeometryMath2.ᜆ(restRoot, radiusY, ᜅ().ᜂ().ᜃ());
		double outerEndY = GeometryMath2.ᜅ(radiusY, offsetY, 0d);
		double innerEndY = GeometryMath2.ᜅ(innerY, offsetY, 0d);
		double headExtra = GeometryMath2.ᜅ(arrowWidth, 0d, thickness);
		double halfHeadExtra = GeometryMath2.ᜆ(headExtra, 1d, 2d);
		double headTopY = GeometryMath2.ᜅ(outerEndY, 0d, halfHeadExtra);
		double headBottomY = GeometryMath2.ᜅ(innerEndY, halfHeadExtra, 0d);
		double halfArrowWidth = GeometryMath2.ᜆ(arrowWidth, 1d, 2d);
		double tipY = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜀ(), 0d, halfArrowWidth);
		double headX = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜃ(), 0d, headLength);
		// swingAngle comes from headLength and offsetY, and startAngle and negativeSwingAngle are
		// both built from it, so these angle arguments of the main figure move together.
		double swingAngle = GeometryMath2.ᜃ(headLength, offsetY);
		double startAngle = GeometryMath2.ᜅ(1.08e+07, 0d, swingAngle);
		double negativeSwingAngle = GeometryMath2.ᜅ(0d, 0d, swingAngle);
		double halfThickness = GeometryMath2.ᜆ(thickness, 1d, 2d);
		double innerAngle = GeometryMath2.ᜃ(innerX, halfThickness);
		double innerSwingAngle = GeometryMath2.ᜅ(innerAngle, 0d, 5.4e+06);
		double innerSwingAngle2 = GeometryMath2.ᜅ(5.4e+06, innerAngle, 0d);
		double innerStartAngle = GeometryMath2.ᜅ(1.08e+07, 0d, innerAngle);
		PathBuilder2 path = new PathBuilder2(ᜅ());
		// The first figure uses sprẊ.ᜀ with both flags false and ends with path.ᜄ(); the second,
		// with sprẊ.ᜂ, starts at (ᜃ(), thickness).
		path.ᜀ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ(), sprẊ.ᜀ, false, false);
		path.ᜀ(0d, radiusY);
		path.ᜀ(radiusY, ᜅ().ᜂ().ᜃ(), 1.08e+07, negativeSwingAngle);
		path.ᜁ(headX, headTopY);
		path.ᜁ(ᜅ().ᜂ().ᜃ(), tipY);
		path.ᜁ(headX, headBottomY);
		path.ᜁ(headX, innerEndY);
		path.ᜀ(radiusY, ᜅ().ᜂ().ᜃ(), startAngle, swingAngle);
		path.ᜄ();
		path.ᜀ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ(), sprẊ.ᜂ, false, false);
		path.ᜀ(ᜅ().ᜂ().ᜃ(), thickness);
		path.ᜀ(radiusY, ᜅ().ᜂ().ᜃ(), 1.62e+07, innerSwingAngle);
		path.ᜀ(radiusY, ᜅ().ᜂ().ᜃ(), innerStartAngle, innerSwingAngle2);
		path.ᜄ();
		// The third figure, with sprẊ.ᜅ and the last flag true, repeats the first figure's calls,
		// then runs on from (0, radiusY) to (ᜃ(), thickness); no path.ᜄ() call follows it.
		path.ᜀ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ(), sprẊ.ᜅ, false, true);
		path.ᜀ(0d, radiusY);
		path.ᜀ(radiusY, ᜅ().ᜂ().ᜃ(), 1.08e+07, negativeSwingAngle);
		path.ᜁ(headX, headTopY);
		path.ᜁ(ᜅ().ᜂ().ᜃ(), tipY);
		path.ᜁ(headX, headBottomY);
		path.ᜁ(headX, innerEndY);
		path.ᜀ(radiusY, ᜅ().ᜂ().ᜃ(), startAngle, swingAngle);
		path.ᜁ(0d, radiusY);
		path.ᜀ(radiusY, ᜅ().ᜂ().ᜃ(), 1.08e+07, 5.4e+06);
		path.ᜁ(ᜅ().ᜂ().ᜃ(), thickness);
		path.ᜀ(radiusY, ᜅ().ᜂ().ᜃ(), 1.62e+07, innerSwingAngle);
		path.ᜀ(new GuideSet(0d, 0d, ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ()));
		return path;
	}

	protected override void AddGuides(GeometryMath2.GuideCollection guides)
	{
		int key = 9;
		guides.ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 25000d);
		guides.ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 50000d);
		guides.ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 25000d);
	}
}
