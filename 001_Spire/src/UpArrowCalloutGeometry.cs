/*
 * Builds a callout box along the bottom of the shape with an arrow rising from its top edge to a
 * point at top centre. The four adjustments are pinned one after another because each cap depends
 * on an earlier value or on the shorter side. adj2 sets the arrowhead half-width, adj1 the shaft
 * width, adj3 the head length and adj4 the box height. The text box is the callout box, from y2
 * down to the bottom.
 */
using System;

internal class UpArrowCalloutGeometry : PresetShapeBuilder
{
	public UpArrowCalloutGeometry(RenderContext context) : base(context)
	{
	}

	public override PresetShapeKind Kind
	{
		get { return PresetShapeKind.UpArrowCallout; }
	}

	public override Slide2 BuildPath()
	{
		double width = GetContext().GetSize().GetWidth();
		double height = GetContext().GetSize().GetHeight();
		double minWidthHeight = Math.Min(height, width);
		double maxAdj2 = GeometryMath.MulDiv(50000d, width, minWidthHeight);
		double adj2 = GeometryMath.Pin(0d, GetAdjustments().GetValue(ADJ2), maxAdj2);
		// The shaft is capped at twice adj2, so it is never wider than the arrowhead.
		double maxAdj1 = GeometryMath.MulDiv(adj2, 2d, 1d);
		double adj1 = GeometryMath.Pin(0d, GetAdjustments().GetValue(ADJ1), maxAdj1);
		double maxAdj3 = GeometryMath.MulDiv(100000d, height, minWidthHeight);
		double adj3 = GeometryMath.Pin(0d, GetAdjustments().GetValue(ADJ3), maxAdj3);
		double q2 = GeometryMath.MulDiv(adj3, minWidthHeight, height);
		// adj4 is capped at whatever the head length leaves, so the box and the head never
		// overlap. For example, a 100 by 100 shape with the defaults gives a head from y 0 to 25,
		// a head base from x 25 to 75, a shaft from x 37.5 to 62.5 and a box top y2 of about 35.
		double maxAdj4 = GeometryMath.AddSubtract(100000d, 0d, q2);
		double adj4 = GeometryMath.Pin(0d, GetAdjustments().GetValue(ADJ4), maxAdj4);
		double dx2 = GeometryMath.MulDiv(minWidthHeight, adj2, 100000d);
		double dx1 = GeometryMath.MulDiv(minWidthHeight, adj1, 200000d);
		double x1 = GeometryMath.AddSubtract(width / 2d, 0d, dx2);
		double x2 = GeometryMath.AddSubtract(width / 2d, 0d, dx1);
		double x3 = GeometryMath.AddSubtract(width / 2d, dx1, 0d);
		double x4 = GeometryMath.AddSubtract(width / 2d, dx2, 0d);
		double y1 = GeometryMath.MulDiv(minWidthHeight, adj3, 100000d);
		double dy1 = GeometryMath.MulDiv(height, adj4, 100000d);
		double y2 = GeometryMath.AddSubtract(height, 0d, dy1);

		Slide2 path = new Slide2(GetContext());
		path.NewPath(width, height, PathFillMode2.Normal, false, true);
		path.MoveTo(0d, y2);
		path.LineTo(x2, y2);
		path.LineTo(x2, y1);
		path.LineTo(x1, y1);
		path.LineTo(width / 2d, 0d);
		path.LineTo(x4, y1);
		path.LineTo(x3, y1);
		path.LineTo(x3, y2);
		path.LineTo(width, y2);
		path.LineTo(width, height);
		path.LineTo(0d, height);
		path.Close();
		path.SetTextRectangle(new GuideRect(0d, y2, width, height));
		return path;
	}

	protected override void SetDefaults(GeometryContext context)
	{
		context.SetValue(ADJ1, 25000d);
		context.SetValue(ADJ2, 25000d);
		context.SetValue(ADJ3, 25000d);
		context.SetValue(ADJ4, 64977d);
	}

	#region Static members
	private const string ADJ1 = "adj1";
	private const string ADJ2 = "adj2";
	private const string ADJ3 = "adj3";
	private const string ADJ4 = "adj4";
	#endregion
}
