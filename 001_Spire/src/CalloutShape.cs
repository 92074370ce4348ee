/// <summary>
/// Builds the outline of a shape that reports its type as PresetShapeType.AccentBorderCallout1,
/// from four adjust values. Each adjust value is combined with 100000 and one of the two values
/// from ᜅ().ᜂ(). The path has a closed four-corner outline, then one segment at val2, then one
/// segment from (val2, val) to (val4, val3), plus a GuideSet spanning 0 to both values.
/// </summary>
internal class CalloutShape : ShapeBase3
{
	private const string Adjust1Key = "adj1";

	private const string Adjust2Key = "adj2";

	private const string Adjust3Key = "adj3";

	private const string Adjust4Key = "adj4";

	public override PresetShapeType ShapeType()
	{
			return PresetShapeType.AccentBorderCallout1;
	}

	public CalloutShape(sprᵪ parent)
		: base(parent)
	{
	}

	public override PathBuilder2 BuildGeometry()
	{
		// adj1 and adj3 are combined with ᜅ().ᜂ().ᜀ(), and adj2 and adj4 with ᜅ().ᜂ().ᜃ(). None of
		// them is bounded before use.
		double val = GeometryMath2.ᜆ(ᜅ().ᜂ().ᜀ(), ᜆ().ᜀ("adj1"), 100000.0);
		double val2 = GeometryMath2.ᜆ(ᜅ().ᜂ().ᜃ(), ᜆ().ᜀ("adj2"), 100000.0);
		double val3 = GeometryMath2.ᜆ(ᜅ().ᜂ().ᜀ(), ᜆ().ᜀ("adj3"), 100000.0);
		double val4 = GeometryMath2.ᜆ(ᜅ().ᜂ().ᜃ(), ᜆ().ᜀ("adj4"), 100000.0);
		PathBuilder2 path = new PathBuilder2(ᜅ());
		path.ᜀ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ(), sprẊ.ᜀ, false, true);
		path.ᜀ(0.0, 0.0);
		path.ᜁ(ᜅ().ᜂ().ᜃ(), 0.0);
		path.ᜁ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ());
		path.ᜁ(0.0, ᜅ().ᜂ().ᜀ());
		path.ᜄ();
		path.ᜀ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ(), sprẊ.ᜅ, false, true);
		path.ᜀ(val2, 0.0);
		path.ᜁ(val2, ᜅ().ᜂ().ᜀ());
		path.ᜀ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ(), sprẊ.ᜅ, false, true);
		path.ᜀ(val2, val);
		path.ᜁ(val4, val3);
		path.ᜀ(new GuideSet(0.0, 0.0, ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ()));
		return path;
	}

	/// <summary>
	/// Some defaults are negative and adj3 is above 100000, yet BuildGeometry uses them without
	/// bounds.
	/// </summary>
	protected override void SetDefaultAdjustValues(GeometryMath2.GuideCollection adjustValues)
	{
		adjustValues.ᜀ("adj1", 18750.0);
		adjustValues.ᜀ("adj2", -8333.0);
		adjustValues.ᜀ("adj3", 112500.0);
		adjustValues.ᜀ("adj4", -38333.0);
	}
}
