/// <summary>
/// Builds a callout outline from adj1 and adj2, which default to -20833 and 62500 and combine with
/// the box's ᜃ and ᜀ values into offsetX and offsetY. Those offsets, together with half the box,
/// give the tip point where the figure starts. Each offset is also combined with the other box
/// dimension to give pointerAngle. Two angles formed from pointerAngle and 660000 yield the start
/// and end points on a half-box ellipse. Their angles produce startArcAngle and sweepAngle, the
/// latter derived from sweep and from sweep combined with 21600000. The figure runs from the tip to
/// the start point, adds an arc from startArcAngle by sweepAngle and closes. The guide set comes
/// from insets computed with 2700000 around the centre.
/// </summary>
internal class WedgeEllipseCalloutShape : ShapeBase3
{
	private const string Adj1 = "adj1";

	private const string Adj2 = "adj2";

	public override PresetShapeType ShapeType()
	{
			return PresetShapeType.WedgeEllipseCallout;
	}

	public WedgeEllipseCalloutShape(sprᵪ owner)
		: base(owner)
	{
	}

	public override PathBuilder2 CreateGeometry()
	{
		double offsetX = GeometryMath2.ᜆ(ᜅ().ᜂ().ᜃ(), this.ᜆ().ᜀ(Adj1), 100000.0);
		double offsetY = GeometryMath2.ᜆ(ᜅ().ᜂ().ᜀ(), this.ᜆ().ᜀ(Adj2), 100000.0);
		double tipX = GeometryMath2.ᜅ((double)ᜅ().ᜂ().ᜃ() / 2.0, offsetX, 0.0);
		double tipY = GeometryMath2.ᜅ((double)ᜅ().ᜂ().ᜀ() / 2.0, offsetY, 0.0);
		double scaledX = GeometryMath2.ᜆ(offsetX, ᜅ().ᜂ().ᜀ(), 1.0);
		double scaledY = GeometryMath2.ᜆ(offsetY, ᜅ().ᜂ().ᜃ(), 1.0);
		double pointerAngle = GeometryMath2.ᜃ(scaledX, scaledY);
		double startAngle = GeometryMath2.ᜅ(pointerAngle, 660000.0, 0.0);
		double endAngle = GeometryMath2.ᜅ(pointerAngle, 0.0, 660000.0);
		double startDx = GeometryMath2.ᜂ(ᜅ().ᜂ().ᜃ() / 2.0, startAngle);
		double startDy = GeometryMath2.ᜁ(ᜅ().ᜂ().ᜀ() / 2.0, startAngle);
		double startX = GeometryMath2.ᜅ((double)ᜅ().ᜂ().ᜃ() / 2.0, startDx, 0.0);
		double startY = GeometryMath2.ᜅ((double)ᜅ().ᜂ().ᜀ() / 2.0, startDy, 0.0);
		double endDx = GeometryMath2.ᜂ(ᜅ().ᜂ().ᜃ() / 2.0, endAngle);
		double endDy = GeometryMath2.ᜁ(ᜅ().ᜂ().ᜀ() / 2.0, endAngle);
		double startArcAngle = GeometryMath2.ᜃ(startDx, startDy);
		double endArcAngle = GeometryMath2.ᜃ(endDx, endDy);
		double sweep = GeometryMath2.ᜅ(endArcAngle, 0.0, startArcAngle);
		double sweepWrapped = GeometryMath2.ᜅ(sweep, 21600000.0, 0.0);
		double sweepAngle = GeometryMath2.ᜃ(sweep, sweep, sweepWrapped);
		double insetX = GeometryMath2.ᜂ(ᜅ().ᜂ().ᜃ() / 2.0, 2700000.0);
		double insetY = GeometryMath2.ᜁ(ᜅ().ᜂ().ᜀ() / 2.0, 2700000.0);
		double left = GeometryMath2.ᜅ((double)ᜅ().ᜂ().ᜃ() / 2.0, 0.0, insetX);
		double right = GeometryMath2.ᜅ((double)ᜅ().ᜂ().ᜃ() / 2.0, insetX, 0.0);
		double top = GeometryMath2.ᜅ((double)ᜅ().ᜂ().ᜀ() / 2.0, 0.0, insetY);
		double bottom = GeometryMath2.ᜅ((double)ᜅ().ᜂ().ᜀ() / 2.0, insetY, 0.0);
		PathBuilder2 path = new PathBuilder2(ᜅ());
		path.ᜀ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ(), sprẊ.ᜀ, false, true);
		path.ᜀ(tipX, tipY);
		path.ᜁ(startX, startY);
		path.ᜀ((double)ᜅ().ᜂ().ᜀ() / 2.0, (double)ᜅ().ᜂ().ᜃ() / 2.0, startArcAngle, sweepAngle);
		path.ᜄ();
		path.ᜀ(new GuideSet(left, top, right, bottom));
		return path;
	}

	protected override void ApplyDefaultAdjustments(GeometryMath2.GuideCollection guides)
	{
		guides.ᜀ(Adj1, -20833.0);
		guides.ᜀ(Adj2, 62500.0);
	}
}
