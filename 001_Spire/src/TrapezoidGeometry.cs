/*
 * Builds a trapezoid whose bottom edge spans the full width and whose top edge is inset equally
 * from both sides by an amount scaled by the shorter side. The adjustment is capped so the inset
 * reaches at most half the width, where the top edge collapses to a point. SetDefaults seeds it
 * with 25000.
 */
using System;

internal class TrapezoidGeometry : PresetShapeBuilder
{
	public TrapezoidGeometry(RenderContext context) : base(context)
	{
	}

	public override PresetShapeKind Kind
	{
		get { return PresetShapeKind.Trapezoid; }
	}

	public override Slide2 BuildPath()
	{
		double width = GetContext().GetSize().GetWidth();
		double height = GetContext().GetSize().GetHeight();
		double maxAdj = GeometryMath.MulDiv(50000d, width, Math.Min(height, width));
		double adj = GeometryMath.Pin(0d, GetAdjustments().GetValue(ADJ1), maxAdj);
		// For example, width 200 and height 100 give maxAdj 100000, and the default then gives x2
		// 25 and x3 175. The text box runs from (16.7, 8.3) to 183.3 across and down to the bottom
		// edge.
		double x2 = GeometryMath.MulDiv(Math.Min(height, width), adj, 100000d);
		double x3 = GeometryMath.AddSubtract(width, 0d, x2);
		double textLeft = GeometryMath.MulDiv(width / 3d, adj, maxAdj);
		double textTop = GeometryMath.MulDiv(height / 3d, adj, maxAdj);
		double textRight = GeometryMath.AddSubtract(width, 0d, textLeft);

		Slide2 path = new Slide2(GetContext());
		path.NewPath(width, height, PathFillMode2.Normal, false, true);
		path.MoveTo(0d, height);
		path.LineTo(x2, 0d);
		path.LineTo(x3, 0d);
		path.LineTo(width, height);
		path.Close();
		path.SetTextRectangle(new GuideRect(textLeft, textTop, textRight, height));
		return path;
	}

	protected override void SetDefaults(GeometryContext context)
	{
		context.SetValue(ADJ1, 25000d);
	}

	#region Static members
	private const string ADJ1 = "adj1";
	#endregion
}
