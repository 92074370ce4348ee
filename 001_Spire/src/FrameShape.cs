/*
 * Builds the outline of the Frame preset from the adj1 adjustment, which defaults to 12500 and is
 * passed to ᜇ with 0 and 50000. CreateGeometry derives inset from adj1 and the smaller of the
 * box's ᜀ and ᜃ values. It then closes two figures: the box's four corners, and an inner rectangle
 * from (inset, inset) to (right, bottom). That inner rectangle also becomes the guide set.
 */
using System;

internal class FrameShape : ShapeBase3
{
	private const string Adj1 = "adj1";

	public override PresetShapeType ShapeType()
	{
			return PresetShapeType.Frame;
	}

	public FrameShape(sprᵪ owner)
		: base(owner)
	{
	}

	public override PathBuilder2 CreateGeometry()
	{
		double ratio = GeometryMath2.ᜇ(0.0, this.ᜆ().ᜀ(Adj1), 50000.0);
		double inset = GeometryMath2.ᜆ(Math.Min(ᜅ().ᜂ().ᜀ(), ᜅ().ᜂ().ᜃ()), ratio, 100000.0);
		double right = GeometryMath2.ᜅ((double)ᜅ().ᜂ().ᜃ(), 0.0, inset);
		double bottom = GeometryMath2.ᜅ((double)ᜅ().ᜂ().ᜀ(), 0.0, inset);
		PathBuilder2 path = new PathBuilder2(ᜅ());
		path.ᜀ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ(), sprẊ.ᜀ, false, true);
		path.ᜀ(0.0, 0.0);
		path.ᜁ(ᜅ().ᜂ().ᜃ(), 0.0);
		path.ᜁ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ());
		path.ᜁ(0.0, ᜅ().ᜂ().ᜀ());
		path.ᜄ();
		path.ᜀ(inset, inset);
		path.ᜁ(inset, bottom);
		path.ᜁ(right, bottom);
		path.ᜁ(right, inset);
		path.ᜄ();
		path.ᜀ(new GuideSet(inset, inset, right, bottom));
		return path;
	}

	protected override void ApplyDefaultAdjustments(GeometryMath2.GuideCollection guides)
	{
		guides.ᜀ(Adj1, 12500.0);
	}
}
