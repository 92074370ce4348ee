/// <summary>
/// Builds a geometry with no adjustments. The path visits (0, 0), (ᜃ(), 0) and (ᜃ(), ᜀ()) without a
/// following ᜄ() call, and the GuideSet spans (0, 0) to the full extents. SetAdjustments registers
/// nothing.
/// </summary>
internal class PlainShapeGeometry : ShapeBase3
{
	[System.Runtime.CompilerServices.SpecialName]
	public override PresetShapeType Kind()
	{
		return PresetShapeType.ᝠ;
	}

	public PlainShapeGeometry(sprᵪ owner)
		: base(owner)
	{
	}

	public override PathBuilder2 BuildGeometry()
	{
		PathBuilder2 path = new PathBuilder2(ᜅ());
		path.ᜀ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ(), sprẊ.ᜅ, false, true);
		path.ᜀ(0.0, 0.0);
		path.ᜁ(ᜅ().ᜂ().ᜃ(), 0.0);
		path.ᜁ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ());
		path.ᜀ(new GuideSet(0.0, 0.0, ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ()));
		return path;
	}

	protected override void SetAdjustments(GeometryMath2.GuideCollection guides)
	{
	}
}
