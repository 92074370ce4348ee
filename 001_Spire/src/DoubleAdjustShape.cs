/// <summary>
/// Produces the snip-round rectangle preset outline. CreatePath reads two adjust values and derives
/// roundSize and snipSize from them and from the smaller of the two extents of ᜅ().ᜂ(). It then
/// traces one figure and sets a text rectangle. AddGuides registers 16667 for each of its two guide
/// entries.
/// </summary>
internal class DoubleAdjustShape : ShapeBase3
{
	public DoubleAdjustShape(sprᵪ owner) : base(owner)
	{
	}

	public override PresetShapeType ShapeKind
	{
		get
		{
			return PresetShapeType.SnipRoundRect;
		}
	}

	public override PathBuilder2 CreatePath()
	{
		int key = 11;
		double adjust1 = GeometryMath2.ᜇ(0d, this.ᜆ().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", key)), 50000d);
		double adjust2 = GeometryMath2.ᜇ(0d, this.ᜆ().ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", key)), 50000d);
		// Both sizes come from the shorter extent, so stretching only the longer side leaves them
		// unchanged.
		double roundSize = GeometryMath2.ᜆ(System.Math.Min(ᜅ().ᜂ().ᜀ(), ᜅ().ᜂ().ᜃ()), adjust1, 100000d);
		double snipSize = GeometryMath2.ᜆ(System.Math.Min(ᜅ().ᜂ().ᜀ(), ᜅ().ᜂ().ᜃ()), adjust2, 100000d);
		// snipStart and snipSize place the two ends of the cut corner: the figure passes through
		// (snipStart, 0) and then (ᜃ(), snipSize).
		double snipStart = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜃ(), 0d, snipSize);
		double textLeft = GeometryMath2.ᜆ(roundSize, 29289d, 100000d);
		double textRight = GeometryMath2.ᜄ(snipStart, ᜅ().ᜂ().ᜃ(), 2d);
		PathBuilder2 path = new PathBuilder2(ᜅ());
		path.ᜀ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ(), sprẊ.ᜀ, false, true);
		path.ᜀ(roundSize, 0d);
		path.ᜁ(snipStart, 0d);
		path.ᜁ(ᜅ().ᜂ().ᜃ(), snipSize);
		path.ᜁ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ());
		path.ᜁ(0d, ᜅ().ᜂ().ᜀ());
		path.ᜁ(0d, roundSize);
		path.ᜀ(roundSize, roundSize, 1.08e+07, 5.4e+06);
		path.ᜄ();
		path.ᜀ(new GuideSet(textLeft, textLeft, textRight, ᜅ().ᜂ().ᜀ()));
		return path;
	}

	protected override void AddGuides(GeometryMath2.GuideCollection guides)
	{
		int key = 5;
		guides.ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 16667d);
		guides.ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 16667d);
	}
}
