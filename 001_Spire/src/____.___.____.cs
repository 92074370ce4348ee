/*
 * Builds an outline from one adjustment bounded by 0 and 200000; SetAdjustments seeds it with
 * 100000, half of that bound. The half-extents are scaled by √2 and by the adjustment to place a
 * corner point. Four-argument ᜀ calls and two calls taking Point2D pairs are emitted around that
 * point. The GuideSet comes from the half-extents alone, so it does not move with the adjustment.
 */
using System;
using Spire.Presentation.Collections;

internal class ArcShapeGeometry : ShapeBase3
{
	private const string AdjustmentName = "adj";

	[System.Runtime.CompilerServices.SpecialName]
	public override PresetShapeType Kind()
	{
		return PresetShapeType.ᜣ;
	}

	public ArcShapeGeometry(sprᵪ owner)
		: base(owner)
	{
	}

	public override PathBuilder2 BuildGeometry()
	{
		int index = 10;
		double adjustment = GeometryMath2.ᜇ(0.0, ᜆ().ᜀ(TextLineFormatCollection.b(string.Empty, index)), 200000.0);
		// sqrt2 is about 1.4142. With ᜃ() = 200, halfDiagonalX receives 100 and that value.
		double sqrt2 = Math.Sqrt(2.0);
		double halfDiagonalX = GeometryMath2.ᜆ(ᜅ().ᜂ().ᜃ() / 2.0, sqrt2, 1.0);
		double halfDiagonalY = GeometryMath2.ᜆ(ᜅ().ᜂ().ᜀ() / 2.0, sqrt2, 1.0);
		double scaledX = GeometryMath2.ᜆ(halfDiagonalX, adjustment, 100000.0);
		double scaledY = GeometryMath2.ᜆ(halfDiagonalY, adjustment, 100000.0);
		double cornerDx = GeometryMath2.ᜂ(scaledX, 2700000.0);
		double cornerDy = GeometryMath2.ᜁ(scaledY, 2700000.0);
		double cornerX = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜃ() / 2.0, cornerDx, 0.0);
		double cornerY = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜀ() / 2.0, 0.0, cornerDy);
		// controlX and controlY come from ᜄ applied to the half-extent, the corner coordinate and
		// 2.0. They become the first point of each two-point call.
		double controlX = GeometryMath2.ᜄ(ᜅ().ᜂ().ᜃ() / 2.0, cornerX, 2.0);
		double controlY = GeometryMath2.ᜄ(ᜅ().ᜂ().ᜀ() / 2.0, cornerY, 2.0);
		double textDx = GeometryMath2.ᜂ(ᜅ().ᜂ().ᜃ() / 2.0, 2700000.0);
		double textDy = GeometryMath2.ᜁ(ᜅ().ᜂ().ᜀ() / 2.0, 2700000.0);
		double textLeft = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜃ() / 2.0, 0.0, textDx);
		double textRight = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜃ() / 2.0, textDx, 0.0);
		double textTop = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜀ() / 2.0, 0.0, textDy);
		double textBottom = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜀ() / 2.0, textDy, 0.0);
		PathBuilder2 path = new PathBuilder2(ᜅ());
		path.ᜀ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ(), sprẊ.ᜀ, false, true);
		path.ᜀ(0.0, ᜅ().ᜂ().ᜀ() / 2.0);
		// These four-argument calls pass ᜀ()/2 before ᜃ()/2, the reverse of the x-then-y order
		// used for points.
		path.ᜀ(ᜅ().ᜂ().ᜀ() / 2.0, ᜅ().ᜂ().ᜃ() / 2.0, 10800000.0, 5400000.0);
		// The first two-point call ends at the computed corner (cornerX, cornerY), and the second
		// ends at (ᜃ(), ᜀ()/2).
		path.ᜀ(new Point2D(controlX, 0.0), new Point2D(cornerX, cornerY));
		path.ᜀ(new Point2D(ᜅ().ᜂ().ᜃ(), controlY), new Point2D(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ() / 2.0));
		path.ᜀ(ᜅ().ᜂ().ᜀ() / 2.0, ᜅ().ᜂ().ᜃ() / 2.0, 0.0, 5400000.0);
		path.ᜀ(ᜅ().ᜂ().ᜀ() / 2.0, ᜅ().ᜂ().ᜃ() / 2.0, 5400000.0, 5400000.0);
		path.ᜄ();
		// textLeft to textBottom depend only on the half-extents and 2700000, not on the
		// adjustment.
		path.ᜀ(new GuideSet(textLeft, textTop, textRight, textBottom));
		return path;
	}

	protected override void SetAdjustments(GeometryMath2.GuideCollection guides)
	{
		int index = 4;
		guides.ᜀ(TextLineFormatCollection.b(string.Empty, index), 100000.0);
	}
}
