/*
 * Builds a closed twelve-point outline for preset kind PresetShapeType.ᜑ. Every coordinate comes
 * from halves and quarters of this.ᜅ().ᜂ().ᜃ() and .ᜀ(), the stored adjust value and scaledHalf.
 * BuildShape computes all of them before it creates the PathBuilder2, then attaches a GuideSet
 * running from innerLeft/topY to innerRight/bottomY, and WriteGuides supplies the defaults.
 */
using System.Runtime.CompilerServices;
using Spire.Presentation.Collections;

internal class BevelShape : ShapeBase3
{
	private const string AdjustName = "adj";

	private const string FactorName = "hf";

	public BevelShape(sprᵪ owner) : base(owner)
	{
	}

	[SpecialName]
	public override PresetShapeType Kind()
	{
		return PresetShapeType.ᜑ;
	}

	public override PathBuilder2 BuildShape()
	{
		// The value stored under key b("", 0) goes through GeometryMath2.ᜇ with 0 and 50000 as its
		// outer arguments; insetX and insetY later use the same 50000 as their last operand.
		double adjust = GeometryMath2.ᜇ(0.0, this.ᜆ().ᜀ(TextLineFormatCollection.b("", 0)), 50000.0);
		double scaledHalf = GeometryMath2.ᜆ(this.ᜅ().ᜂ().ᜃ() / 2.0, this.ᜆ().ᜀ(TextLineFormatCollection.b("", 0)), 100000.0);
		double sideOffset = GeometryMath2.ᜂ(scaledHalf, 1800000.0);
		// Each left/right pair, such as leftX/rightX or innerLeft/innerRight, calls
		// GeometryMath2.ᜅ on the same half extent with the other two operands swapped.
		double leftX = GeometryMath2.ᜅ(this.ᜅ().ᜂ().ᜃ() / 2.0, 0.0, sideOffset);
		double rightX = GeometryMath2.ᜅ(this.ᜅ().ᜂ().ᜃ() / 2.0, sideOffset, 0.0);
		double lowerY = GeometryMath2.ᜅ(this.ᜅ().ᜂ().ᜀ() / 2.0, this.ᜅ().ᜂ().ᜀ() / 4.0, 0.0);
		double insetX = GeometryMath2.ᜆ(scaledHalf, adjust, 50000.0);
		double insetY = GeometryMath2.ᜆ(this.ᜅ().ᜂ().ᜀ() / 2.0, adjust, 50000.0);
		double halfInsetX = GeometryMath2.ᜆ(insetX, 1.0, 2.0);
		double innerLeft = GeometryMath2.ᜅ(this.ᜅ().ᜂ().ᜃ() / 2.0, 0.0, insetX);
		double leftMidX = GeometryMath2.ᜅ(this.ᜅ().ᜂ().ᜃ() / 2.0, 0.0, halfInsetX);
		double rightMidX = GeometryMath2.ᜅ(this.ᜅ().ᜂ().ᜃ() / 2.0, halfInsetX, 0.0);
		double innerRight = GeometryMath2.ᜅ(this.ᜅ().ᜂ().ᜃ() / 2.0, insetX, 0.0);
		double yOffset = GeometryMath2.ᜁ(insetY, 3600000.0);
		double topY = GeometryMath2.ᜅ(this.ᜅ().ᜂ().ᜀ() / 2.0, 0.0, yOffset);
		double bottomY = GeometryMath2.ᜅ(this.ᜅ().ᜂ().ᜀ() / 2.0, yOffset, 0.0);
		GeometryMath2.ᜅ(this.ᜅ().ᜂ().ᜀ() / 2.0, 0.0, insetY);
		PathBuilder2 path = new PathBuilder2(this.ᜅ());
		path.ᜀ(this.ᜅ().ᜂ().ᜃ(), this.ᜅ().ᜂ().ᜀ(), sprẊ.ᜀ, false, true);
		// The points run from leftX on the quarter line through (ᜃ/2, 0), out to innerRight,
		// through (ᜃ/2, ᜀ) and back by way of innerLeft, and ᜄ ends the path.
		path.ᜀ(leftX, this.ᜅ().ᜂ().ᜀ() / 4.0);
		path.ᜁ(leftMidX, topY);
		path.ᜁ(this.ᜅ().ᜂ().ᜃ() / 2.0, 0.0);
		path.ᜁ(rightMidX, topY);
		path.ᜁ(rightX, this.ᜅ().ᜂ().ᜀ() / 4.0);
		path.ᜁ(innerRight, this.ᜅ().ᜂ().ᜀ() / 2.0);
		path.ᜁ(rightX, lowerY);
		path.ᜁ(rightMidX, bottomY);
		path.ᜁ(this.ᜅ().ᜂ().ᜃ() / 2.0, this.ᜅ().ᜂ().ᜀ());
		path.ᜁ(leftMidX, bottomY);
		path.ᜁ(leftX, lowerY);
		path.ᜁ(innerLeft, this.ᜅ().ᜂ().ᜀ() / 2.0);
		path.ᜄ();
		path.ᜀ(new GuideSet(innerLeft, topY, innerRight, bottomY));
		return path;
	}

	protected override void WriteGuides(GeometryMath2.GuideCollection guides)
	{
		// Both defaults, 28868 and 115470, are written under the same key b("", 1).
		guides.ᜀ(TextLineFormatCollection.b("", 1), 28868.0);
		guides.ᜀ(TextLineFormatCollection.b("", 1), 115470.0);
	}
}
