/*
 * Builds an outline whose size depends on one adjustment, bounded by a limit that depends on the
 * smaller extent; SetAdjustments seeds that adjustment with 8333. BuildGeometry emits the same
 * segment sequence twice. The first pass uses sprẊ.ᜀ with false, false and ends with ᜄ(). The
 * second uses sprẊ.ᜅ with false, true and has no ᜄ() call. A GuideSet follows.
 */
using System;
using Spire.Presentation.Collections;

internal class CircleShapeGeometry : ShapeBase3
{
	private const string AdjustmentName = "adj";

	[System.Runtime.CompilerServices.SpecialName]
	public override PresetShapeType Kind()
	{
		return PresetShapeType.П;
	}

	public CircleShapeGeometry(sprᵪ owner)
		: base(owner)
	{
	}

	public override PathBuilder2 BuildGeometry()
	{
		int index = 5;
		// Math.Min picks the smaller extent, while ᜀ() itself is also an argument. With ᜀ() = 200
		// and ᜃ() = 100, the call receives 50000, 200 and 100.
		double maxAdjustment = GeometryMath2.ᜆ(50000.0, ᜅ().ᜂ().ᜀ(), Math.Min(ᜅ().ᜂ().ᜀ(), ᜅ().ᜂ().ᜃ()));
		double adjustment = GeometryMath2.ᜇ(0.0, ᜆ().ᜀ(TextLineFormatCollection.b(string.Empty, index)), maxAdjustment);
		// radius is derived from the same Math.Min value, so it follows the smaller side.
		double radius = GeometryMath2.ᜆ(Math.Min(ᜅ().ᜂ().ᜀ(), ᜅ().ᜂ().ᜃ()), adjustment, 100000.0);
		GeometryMath2.ᜅ(ᜅ().ᜂ().ᜀ(), 0.0, radius);
		double halfWidthDx = GeometryMath2.ᜂ(ᜅ().ᜂ().ᜃ(), 2700000.0);
		double radiusDy = GeometryMath2.ᜁ(radius, 2700000.0);
		double textLeft = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜃ(), 0.0, halfWidthDx);
		double textTop = GeometryMath2.ᜅ(radius, 0.0, radiusDy);
		double textBottom = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜀ(), radiusDy, radius);
		PathBuilder2 path = new PathBuilder2(ᜅ());
		path.ᜀ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ(), sprẊ.ᜀ, false, false);
		path.ᜀ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ());
		// Each segment pairs two four-argument ᜀ calls, taking radius, ᜃ() and the constants
		// 5400000 and 10800000, joined by a ᜁ call to (0, radius).
		path.ᜀ(radius, ᜅ().ᜂ().ᜃ(), 5400000.0, 5400000.0);
		path.ᜁ(0.0, radius);
		path.ᜀ(radius, ᜅ().ᜂ().ᜃ(), 10800000.0, 5400000.0);
		path.ᜄ();
		path.ᜀ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ(), sprẊ.ᜅ, false, true);
		path.ᜀ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ());
		path.ᜀ(radius, ᜅ().ᜂ().ᜃ(), 5400000.0, 5400000.0);
		path.ᜁ(0.0, radius);
		path.ᜀ(radius, ᜅ().ᜂ().ᜃ(), 10800000.0, 5400000.0);
		path.ᜀ(new GuideSet(textLeft, textTop, ᜅ().ᜂ().ᜃ(), textBottom));
		return path;
	}

	protected override void SetAdjustments(GeometryMath2.GuideCollection guides)
	{
		int index = 15;
		// 8333 is the seed value; BuildGeometry passes whatever it reads to ᜇ along with 0 and
		// maxAdjustment.
		guides.ᜀ(TextLineFormatCollection.b(string.Empty, index), 8333.0);
	}
}
