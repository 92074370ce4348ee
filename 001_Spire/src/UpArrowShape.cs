/*
 * Builds the outline of an up-arrow preset from adj1 and adj2, both defaulting to 50000.
 * CreateGeometry derives halfShaft from adj1 and the box's ᜃ value, and headHeight from adj2 and
 * the smaller of ᜀ and ᜃ. It then closes one seven-point figure: (0, headBottom), (ᜃ / 2, 0) and
 * (ᜃ, headBottom), followed by shaftRight and shaftLeft at headBottom and at ᜀ.
 */
using System;

internal class UpArrowShape : ShapeBase3
{
	private const string Adj1 = "adj1";

	private const string Adj2 = "adj2";

	public override PresetShapeType ShapeType()
	{
			return PresetShapeType.ᜭ;
	}

	public UpArrowShape(sprᵪ owner)
		: base(owner)
	{
	}

	public override PathBuilder2 CreateGeometry()
	{
		// maxHead changes with the box's proportions, so adj2 is passed to ᜇ with 0 and maxHead
		// rather than with a fixed upper value like adj1's 100000.
		double maxHead = GeometryMath2.ᜆ(100000.0, ᜅ().ᜂ().ᜀ(), Math.Min(ᜅ().ᜂ().ᜀ(), ᜅ().ᜂ().ᜃ()));
		double shaftRatio = GeometryMath2.ᜇ(0.0, this.ᜆ().ᜀ(Adj1), 100000.0);
		double headRatio = GeometryMath2.ᜇ(0.0, this.ᜆ().ᜀ(Adj2), maxHead);
		double headHeight = GeometryMath2.ᜆ(Math.Min(ᜅ().ᜂ().ᜀ(), ᜅ().ᜂ().ᜃ()), headRatio, 100000.0);
		double headBottom = GeometryMath2.ᜅ(0.0, headHeight, 0.0);
		double halfShaft = GeometryMath2.ᜆ(ᜅ().ᜂ().ᜃ(), shaftRatio, 200000.0);
		double shaftLeft = GeometryMath2.ᜅ((double)ᜅ().ᜂ().ᜃ() / 2.0, 0.0, halfShaft);
		double shaftRight = GeometryMath2.ᜅ((double)ᜅ().ᜂ().ᜃ() / 2.0, halfShaft, 0.0);
		// headOffset and textTop feed only the guide set, not the outline.
		double headOffset = GeometryMath2.ᜆ(shaftLeft, headHeight, (double)ᜅ().ᜂ().ᜃ() / 2.0);
		double textTop = GeometryMath2.ᜅ(headBottom, 0.0, headOffset);
		PathBuilder2 path = new PathBuilder2(ᜅ());
		path.ᜀ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ(), sprẊ.ᜀ, false, true);
		path.ᜀ(0.0, headBottom);
		path.ᜁ((double)ᜅ().ᜂ().ᜃ() / 2.0, 0.0);
		path.ᜁ(ᜅ().ᜂ().ᜃ(), headBottom);
		path.ᜁ(shaftRight, headBottom);
		path.ᜁ(shaftRight, ᜅ().ᜂ().ᜀ());
		path.ᜁ(shaftLeft, ᜅ().ᜂ().ᜀ());
		path.ᜁ(shaftLeft, headBottom);
		path.ᜄ();
		// The guide set spans shaftLeft to shaftRight across, and textTop down to the box's ᜀ
		// value.
		path.ᜀ(new GuideSet(shaftLeft, textTop, shaftRight, ᜅ().ᜂ().ᜀ()));
		return path;
	}

	protected override void ApplyDefaultAdjustments(GeometryMath2.GuideCollection guides)
	{
		guides.ᜀ(Adj1, 50000.0);
		guides.ᜀ(Adj2, 50000.0);
	}
}
