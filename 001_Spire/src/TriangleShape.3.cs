/// <summary>
/// Builds one closed three-point figure at (0,0), (2,0) and (1,2) in a fixed 2-by-2 space given to
/// the path's first call, so those points do not depend on the box. Only the guide set uses the
/// box's ᜃ and ᜀ values, and no default adjustments are defined.
/// </summary>
internal class TriangleShape : ShapeBase3
{
	public override ShapeKind ShapeType
	{
		get
		{
			return ShapeKind.ព;
		}
	}

	public TriangleShape(sprᵪ owner)
		: base(owner)
	{
	}

	public override PathBuilder2 CreateGeometry()
	{
		double right = GeometryMath2.ᜆ((double)ᜅ().ᜂ().ᜃ(), 3.0, 4.0);
		PathBuilder2 path = new PathBuilder2(ᜅ());
		path.ᜀ(2.0, 2.0, sprẊ.ᜀ, false, true);
		path.ᜀ(0.0, 0.0);
		path.ᜁ(2.0, 0.0);
		path.ᜁ(1.0, 2.0);
		path.ᜄ();
		path.ᜀ(new GuideSet((double)ᜅ().ᜂ().ᜃ() / 4.0, 0.0, right, (double)ᜅ().ᜂ().ᜀ() / 2.0));
		return path;
	}

	protected override void ApplyDefaultAdjustments(GeometryMath2.GuideCollection guides)
	{
	}
}
