/// <summary>
/// Builds the funnel preset outline from the two extents of ᜅ().ᜂ() alone. CreatePath derives
/// insets, radii, angles and end points through GeometryMath2 helpers, then emits two figures, each
/// followed by path.ᜄ(), and a text rectangle covering the full extents. AddGuides registers
/// nothing, so no adjust values feed the geometry.
/// </summary>
internal class PlainShape : ShapeBase3
{
	public PlainShape(sprᵪ owner) : base(owner)
	{
	}

	public override PresetShapeType ShapeKind
	{
		get
		{
			return PresetShapeType.Funnel;
		}
	}

	public override PathBuilder2 CreatePath()
	{
		double inset = GeometryMath2.ᜆ(System.Math.Min(ᜅ().ᜂ().ᜀ(), ᜅ().ᜂ().ᜃ()), 1d, 20d);
		// Half of ᜃ() and a quarter of ᜀ() recur throughout; for example, ᜃ() = 400 and ᜀ() = 200
		// give 200 and 50.
		double innerRadiusX = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜃ() / 2d, 0d, inset);
		double innerRadiusY = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜀ() / 4d, 0d, inset);
		double tangentX = GeometryMath2.ᜂ(ᜅ().ᜂ().ᜃ() / 2d, 480000d);
		double tangentY = GeometryMath2.ᜁ(ᜅ().ᜂ().ᜀ() / 4d, 480000d);
		double angle = GeometryMath2.ᜃ(tangentX, tangentY);
		double doubleAngle = GeometryMath2.ᜆ(angle, 2d, 1d);
		double startAngle = GeometryMath2.ᜅ(1.08e+07, 0d, angle);
		double swingAngle = GeometryMath2.ᜅ(1.08e+07, doubleAngle, 0d);
		double bottomSwingAngle = GeometryMath2.ᜅ(1.08e+07, 0d, doubleAngle);
		double bottomRadiusX = GeometryMath2.ᜆ(ᜅ().ᜂ().ᜃ() / 2d, 1d, 4d);
		double bottomRadiusY = GeometryMath2.ᜆ(ᜅ().ᜂ().ᜀ() / 4d, 1d, 4d);
		double topCos = GeometryMath2.ᜂ(ᜅ().ᜂ().ᜀ() / 4d, startAngle);
		double topSin = GeometryMath2.ᜁ(ᜅ().ᜂ().ᜃ() / 2d, startAngle);
		// topAngle, topRadius and the top offsets run the same steps for startAngle that
		// bottomAngle through bottomOffsetY later run for angle with the bottom radii.
		double topAngle = GeometryMath2.ᜁ(topCos, topSin, 0d);
		double topRadius = GeometryMath2.ᜆ(ᜅ().ᜂ().ᜃ() / 2d, ᜅ().ᜂ().ᜀ() / 4d, topAngle);
		double topOffsetX = GeometryMath2.ᜂ(topRadius, startAngle);
		double topOffsetY = GeometryMath2.ᜁ(topRadius, startAngle);
		double topX = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜃ() / 2d, topOffsetX, 0d);
		double topY = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜀ() / 4d, topOffsetY, 0d);
		double bottomCos = GeometryMath2.ᜂ(bottomRadiusY, angle);
		double bottomSin = GeometryMath2.ᜁ(bottomRadiusX, angle);
		double bottomAngle = GeometryMath2.ᜁ(bottomCos, bottomSin, 0d);
		double bottomRadius = GeometryMath2.ᜆ(bottomRadiusX, bottomRadiusY, bottomAngle);
		double bottomOffsetX = GeometryMath2.ᜂ(bottomRadius, angle);
		double bottomOffsetY = GeometryMath2.ᜁ(bottomRadius, angle);
		double bottomX = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜃ() / 2d, bottomOffsetX, 0d);
		double bottomCenterY = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜀ(), 0d, bottomRadiusY);
		double bottomY = GeometryMath2.ᜅ(bottomCenterY, bottomOffsetY, 0d);
		double holeX = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜃ() / 2d, 0d, innerRadiusX);
		PathBuilder2 path = new PathBuilder2(ᜅ());
		path.ᜀ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ(), sprẊ.ᜀ, false, true);
		path.ᜀ(topX, topY);
		// Every four-argument path.ᜀ call in this file passes the ᜀ()-derived value first and the
		// ᜃ()-derived one second, which is the reverse of the order given to topRadius.
		path.ᜀ(ᜅ().ᜂ().ᜀ() / 4d, ᜅ().ᜂ().ᜃ() / 2d, startAngle, swingAngle);
		path.ᜁ(bottomX, bottomY);
		path.ᜀ(bottomRadiusY, bottomRadiusX, angle, bottomSwingAngle);
		path.ᜄ();
		// The second figure starts at holeX, derived from half of ᜃ() and innerRadiusX, at a
		// quarter of ᜀ().
		path.ᜀ(holeX, ᜅ().ᜂ().ᜀ() / 4d);
		path.ᜀ(innerRadiusY, innerRadiusX, 1.08e+07, -2.16e+07);
		path.ᜄ();
		path.ᜀ(new GuideSet(0d, 0d, ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ()));
		return path;
	}

	protected override void AddGuides(GeometryMath2.GuideCollection guides)
	{
	}
}
