/// <summary>
/// Supplies the TextCascadeUp text warp, with a single adjust value whose default is 44444.
/// CreateCopy carries that value into a new instance. BuildPath reads the value together with the
/// bounds 28570 and 100000 and derives a rise from it and the height. It then draws two subpaths:
/// one from the left edge at leftTop to the top right corner, and one from the bottom left corner
/// to the right edge at rightBottom.
/// </summary>
internal class TextCascadeUp : ShapeBase
{
	private const string AdjustName = "adj";

	public override TextWarpKind ShapeType
	{
		get { return TextWarpKind.TextCascadeUp; }
	}

	public override ShapeNode3 CreateCopy()
	{
		TextCascadeUp copy = new TextCascadeUp();
		copy.ᜆ().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0), this.ᜆ().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0)));
		return copy;
	}

	public TextCascadeUp()
	{
	}

	internal override GeometryPath BuildPath()
	{
		double width = ᜅ().ᜂ().ᜃ();
		double height = ᜅ().ᜂ().ᜀ();

		double adjust = GeometryMath2.ᜇ(28570d, this.ᜆ().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13)), 100000d);
		double rise = GeometryMath2.ᜆ(adjust, height, 100000d);
		double rightBottom = GeometryMath2.ᜅ(0d, rise, 0d);
		double remaining = GeometryMath2.ᜅ(height, 0d, rise);
		double quarter = GeometryMath2.ᜆ(remaining, 1d, 4d);
		double leftTop = GeometryMath2.ᜅ(0d, quarter, 0d);

		GeometryPath path = new GeometryPath(width, height, PathFill.Normal, false, true);
		path.ᜌ();
		path.ᜀ(0d, leftTop);
		path.ᜁ(width, 0d);
		path.ᜌ();
		path.ᜀ(0d, height);
		path.ᜁ(width, rightBottom);
		return path;
	}

	protected override void SetDefaultAdjustments(GuideCollection adjustValues)
	{
		adjustValues.ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19), 44444d);
	}
}
