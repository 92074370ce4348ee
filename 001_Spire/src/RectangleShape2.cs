/*
 * Builds preset kind 87 as a closed four-point path whose offsets come from ᜆ applied to each
 * extent, the adjust value and 100000. Its GeometryPath text box runs from the origin to textRight
 * and textBottom.
 */
using System.Runtime.CompilerServices;
using Spire.Presentation.Collections;

internal class RectangleShape2 : ShapeBase3
{
	private const string AdjustName = "adj";

	public RectangleShape2(sprᵪ owner) : base(owner)
	{
	}

	[SpecialName]
	public override PresetShapeType Kind()
	{
		return (PresetShapeType)87;
	}

	public override PathBuilder2 BuildShape()
	{
		// The adjust value is read under key b("", 15) and passed to ᜇ with 0 and 100000.
		double adjust = GeometryMath2.ᜇ(0.0, this.ᜆ().ᜀ(TextLineFormatCollection.b("", 15)), 100000.0);
		double offsetX = GeometryMath2.ᜆ(this.ᜅ().ᜂ().ᜃ(), adjust, 100000.0);
		GeometryMath2.ᜆ(offsetX, 1.0, 2.0);
		double textRight = GeometryMath2.ᜄ(offsetX, this.ᜅ().ᜂ().ᜃ(), 2.0);
		double offsetY = GeometryMath2.ᜆ(this.ᜅ().ᜂ().ᜀ(), adjust, 100000.0);
		GeometryMath2.ᜆ(offsetY, 1.0, 2.0);
		double textBottom = GeometryMath2.ᜄ(offsetY, this.ᜅ().ᜂ().ᜀ(), 2.0);
		PathBuilder2 path = new PathBuilder2(this.ᜅ());
		path.ᜀ(this.ᜅ().ᜂ().ᜃ(), this.ᜅ().ᜂ().ᜀ(), sprẊ.ᜀ, false, true);
		// The points run (0, offsetY), (offsetX, 0), (ᜃ, 0), (0, ᜀ), and ᜄ then ends the path.
		path.ᜀ(0.0, offsetY);
		path.ᜁ(offsetX, 0.0);
		path.ᜁ(this.ᜅ().ᜂ().ᜃ(), 0.0);
		path.ᜁ(0.0, this.ᜅ().ᜂ().ᜀ());
		path.ᜄ();
		path.ᜀ(new GuideSet(0.0, 0.0, textRight, textBottom));
		return path;
	}

	protected override void WriteGuides(GeometryMath2.GuideCollection guides)
	{
		// 50000 lies halfway between the 0 and 100000 that BuildShape gives to ᜇ.
		guides.ᜀ(TextLineFormatCollection.b("", 18), 50000.0);
	}
}
