/// <summary>
/// Builds the outline of a shape that reports its type as PresetShapeType.EllipseRibbon, controlled
/// by three adjust values: adj1, adj2 and adj3. BuildGeometry reads these values by key. It
/// combines them with the values returned by ᜅ().ᜂ() into a chain of derived guides. It then emits
/// those guides as point and curve calls on a new PathBuilder2, in several sections, and returns
/// the builder with a GuideSet attached. SetDefaultAdjustValues supplies values under the same
/// three keys.
/// </summary>
internal class ArrowShape : ShapeBase3
{
	private const string Adjust1Key = "adj1";

	private const string Adjust2Key = "adj2";

	private const string Adjust3Key = "adj3";

	public override PresetShapeType ShapeType()
	{
			return PresetShapeType.EllipseRibbon;
	}

	public ArrowShape(sprᵪ parent)
		: base(parent)
	{
	}

	public override PathBuilder2 BuildGeometry()
	{
		// Each adjust value is read from ᜆ() by its literal key. adj1 is passed between the fixed
		// values 0 and 100000, and adj2 between 25000 and 75000.
		double a1 = GeometryMath2.ᜇ(0.0, ᜆ().ᜀ("adj1"), 100000.0);
		double a2 = GeometryMath2.ᜇ(25000.0, ᜆ().ᜀ("adj2"), 75000.0);
		double q10 = GeometryMath2.ᜅ(100000.0, 0.0, a1);
		double q11 = GeometryMath2.ᜆ(q10, 1.0, 2.0);
		double q12 = GeometryMath2.ᜅ(a1, 0.0, q11);
		// Math.Max keeps the lower argument for a3 at zero or above, whatever q12 comes to. a1 is
		// the upper argument, so the range given to adj3 depends on adj1.
		double minAdj3 = System.Math.Max(0.0, q12);
		double a3 = GeometryMath2.ᜇ(minAdj3, ᜆ().ᜀ("adj3"), a1);
		// Each guide below uses only names assigned above it, so the assignments must stay in this
		// order.
		double dx2 = GeometryMath2.ᜆ(ᜅ().ᜂ().ᜃ(), a2, 200000.0);
		double x2 = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜃ() / 2.0, 0.0, dx2);
		double x3 = GeometryMath2.ᜅ(x2, ᜅ().ᜂ().ᜃ() / 8.0, 0.0);
		double x4 = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜃ(), 0.0, x3);
		double x5 = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜃ(), 0.0, x2);
		double x6 = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜃ(), 0.0, ᜅ().ᜂ().ᜃ() / 8.0);
		double dy1 = GeometryMath2.ᜆ(ᜅ().ᜂ().ᜀ(), a3, 100000.0);
		double f1 = GeometryMath2.ᜆ(4.0, dy1, ᜅ().ᜂ().ᜃ());
		double q1 = GeometryMath2.ᜆ(x3, x3, ᜅ().ᜂ().ᜃ());
		double q2 = GeometryMath2.ᜅ(x3, 0.0, q1);
		double y1 = GeometryMath2.ᜆ(f1, q2, 1.0);
		double cx1 = GeometryMath2.ᜆ(x3, 1.0, 2.0);
		double cy1 = GeometryMath2.ᜆ(f1, cx1, 1.0);
		double cx2 = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜃ(), 0.0, cx1);
		double dy2 = GeometryMath2.ᜆ(ᜅ().ᜂ().ᜀ(), a1, 100000.0);
		double dy3 = GeometryMath2.ᜅ(dy2, 0.0, dy1);
		double q3 = GeometryMath2.ᜆ(x2, x2, ᜅ().ᜂ().ᜃ());
		double q4 = GeometryMath2.ᜅ(x2, 0.0, q3);
		double q5 = GeometryMath2.ᜆ(f1, q4, 1.0);
		double y3 = GeometryMath2.ᜅ(q5, dy3, 0.0);
		double q6 = GeometryMath2.ᜅ(dy1, dy3, y3);
		double q7 = GeometryMath2.ᜅ(q6, dy1, 0.0);
		double cy3 = GeometryMath2.ᜅ(q7, dy3, 0.0);
		double rh = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜀ(), 0.0, dy2);
		double q8 = GeometryMath2.ᜆ(dy1, 14.0, 16.0);
		double y2 = GeometryMath2.ᜄ(q8, rh, 2.0);
		double y5 = GeometryMath2.ᜅ(q5, rh, 0.0);
		double y6 = GeometryMath2.ᜅ(y3, rh, 0.0);
		double cx4 = GeometryMath2.ᜆ(x2, 1.0, 2.0);
		double q9 = GeometryMath2.ᜆ(f1, cx4, 1.0);
		double cy4 = GeometryMath2.ᜅ(q9, rh, 0.0);
		double cx5 = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜃ(), 0.0, cx4);
		double cy6 = GeometryMath2.ᜅ(cy3, rh, 0.0);
		double y7 = GeometryMath2.ᜅ(y1, dy3, 0.0);
		double cy7 = GeometryMath2.ᜅ(dy2, dy2, y7);
		// The first section starts at (0,0), ends at (ᜅ().ᜂ().ᜃ() / 8.0, y2), and is closed by
		// ᜄ().
		PathBuilder2 path = new PathBuilder2(ᜅ());
		path.ᜀ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ(), sprẊ.ᜀ, false, false);
		path.ᜀ(0.0, 0.0);
		path.ᜀ(new Point2D(cx1, cy1), new Point2D(x3, y1));
		path.ᜁ(x2, y3);
		path.ᜀ(new Point2D(ᜅ().ᜂ().ᜃ() / 2.0, cy3), new Point2D(x5, y3));
		path.ᜁ(x4, y1);
		path.ᜀ(new Point2D(cx2, cy1), new Point2D(ᜅ().ᜂ().ᜃ(), 0.0));
		path.ᜁ(x6, y2);
		path.ᜁ(ᜅ().ᜂ().ᜃ(), rh);
		path.ᜀ(new Point2D(cx5, cy4), new Point2D(x5, y5));
		path.ᜁ(x5, y6);
		path.ᜀ(new Point2D(ᜅ().ᜂ().ᜃ() / 2.0, cy6), new Point2D(x2, y6));
		path.ᜁ(x2, y5);
		path.ᜀ(new Point2D(cx4, cy4), new Point2D(0.0, rh));
		path.ᜁ(ᜅ().ᜂ().ᜃ() / 8.0, y2);
		path.ᜄ();
		// The second section is a separate closed figure through x3, x2, x5 and x4, running
		// between y1, y3 and y7.
		path.ᜀ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ(), sprẊ.ᜂ, false, false);
		path.ᜀ(x3, y7);
		path.ᜁ(x3, y1);
		path.ᜁ(x2, y3);
		path.ᜀ(new Point2D(ᜅ().ᜂ().ᜃ() / 2.0, cy3), new Point2D(x5, y3));
		path.ᜁ(x4, y1);
		path.ᜁ(x4, y7);
		path.ᜀ(new Point2D(ᜅ().ᜂ().ᜃ() / 2.0, cy7), new Point2D(x3, y7));
		path.ᜄ();
		// The third section repeats the first section's points exactly, but with sprẊ.ᜅ and the
		// last flag set to true.
		path.ᜀ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ(), sprẊ.ᜅ, false, true);
		path.ᜀ(0.0, 0.0);
		path.ᜀ(new Point2D(cx1, cy1), new Point2D(x3, y1));
		path.ᜁ(x2, y3);
		path.ᜀ(new Point2D(ᜅ().ᜂ().ᜃ() / 2.0, cy3), new Point2D(x5, y3));
		path.ᜁ(x4, y1);
		path.ᜀ(new Point2D(cx2, cy1), new Point2D(ᜅ().ᜂ().ᜃ(), 0.0));
		path.ᜁ(x6, y2);
		path.ᜁ(ᜅ().ᜂ().ᜃ(), rh);
		path.ᜀ(new Point2D(cx5, cy4), new Point2D(x5, y5));
		path.ᜁ(x5, y6);
		path.ᜀ(new Point2D(ᜅ().ᜂ().ᜃ() / 2.0, cy6), new Point2D(x2, y6));
		path.ᜁ(x2, y5);
		path.ᜀ(new Point2D(cx4, cy4), new Point2D(0.0, rh));
		path.ᜁ(ᜅ().ᜂ().ᜃ() / 8.0, y2);
		path.ᜄ();
		// Each of these four pairs joins two points that share their first coordinate: x2, x5, x3
		// and then x4.
		path.ᜀ(x2, y5);
		path.ᜁ(x2, y3);
		path.ᜀ(x5, y3);
		path.ᜁ(x5, y5);
		path.ᜀ(x3, y1);
		path.ᜁ(x3, y7);
		path.ᜀ(x4, y7);
		path.ᜁ(x4, y1);
		// The GuideSet is built from the guides x2, dy2, x5 and y6, computed above.
		path.ᜀ(new GuideSet(x2, dy2, x5, y6));
		return path;
	}

	/// <summary>
	/// These keys match the strings that BuildGeometry reads. The defaults are 25000 for adj1,
	/// 50000 for adj2 and 12500 for adj3.
	/// </summary>
	protected override void SetDefaultAdjustValues(GeometryMath2.GuideCollection adjustValues)
	{
		adjustValues.ᜀ("adj1", 25000.0);
		adjustValues.ᜀ("adj2", 50000.0);
		adjustValues.ᜀ("adj3", 12500.0);
	}
}
