/*
 * Builds a vertical scroll in three passes on the same path object. The first pass fills the body
 * and its top-left curl, the second adds darker shading to the top and bottom-left curls, and the
 * third is an unfilled pass that redraws the edges and inner fold lines. Every radius is ch, ch/2
 * or ch/4, where ch is the adjustment (pinned to 0..25000, default 12500) times the shorter side.
 * The text box lies inside the rolls, from (ch, ch) to (x6, y4).
 */
using System;

internal class VerticalScrollGeometry : PresetShapeBuilder
{
	public VerticalScrollGeometry(RenderContext context) : base(context)
	{
	}

	public override PresetShapeKind Kind
	{
		get { return PresetShapeKind.VerticalScroll; }
	}

	public override Slide2 BuildPath()
	{
		double width = GetContext().GetSize().GetWidth();
		double height = GetContext().GetSize().GetHeight();
		double adj = GeometryMath.Pin(0d, GetAdjustments().GetValue(ADJ), 25000d);
		// For example, a 200 by 200 shape at the default gives ch 25, ch2 12.5, ch4 6.25, x3 37.5,
		// x4 50, x6 175, x7 187.5, y3 175 and y4 187.5.
		double ch = GeometryMath.MulDiv(Math.Min(height, width), adj, 100000d);
		double ch2 = GeometryMath.MulDiv(ch, 1d, 2d);
		double ch4 = GeometryMath.MulDiv(ch, 1d, 4d);
		double x3 = GeometryMath.AddSubtract(ch, ch2, 0d);
		double x4 = GeometryMath.AddSubtract(ch, ch, 0d);
		double x6 = GeometryMath.AddSubtract(width, 0d, ch);
		double x7 = GeometryMath.AddSubtract(width, 0d, ch2);
		double y3 = GeometryMath.AddSubtract(height, 0d, ch);
		double y4 = GeometryMath.AddSubtract(height, 0d, ch2);

		Slide2 path = new Slide2(GetContext());
		// The last flag is false here and in the shading pass, and true only in the final outline
		// pass.
		path.NewPath(width, height, PathFillMode2.Normal, false, false);
		path.MoveTo(ch2, height);
		path.ArcTo(ch2, ch2, 5400000d, -5400000d);
		path.LineTo(ch2, y4);
		path.ArcTo(ch4, ch4, 5400000d, -10800000d);
		path.LineTo(ch, y3);
		path.LineTo(ch, ch2);
		path.ArcTo(ch2, ch2, 10800000d, 5400000d);
		path.LineTo(x7, 0d);
		path.ArcTo(ch2, ch2, 16200000d, 10800000d);
		path.LineTo(x6, ch);
		path.LineTo(x6, y4);
		path.ArcTo(ch2, ch2, 0d, 5400000d);
		path.Close();
		path.MoveTo(x4, ch2);
		path.ArcTo(ch2, ch2, 0d, 5400000d);
		path.ArcTo(ch4, ch4, 5400000d, 10800000d);
		path.Close();

		path.NewPath(width, height, PathFillMode2.DarkenLess, false, false);
		path.MoveTo(x4, ch2);
		path.ArcTo(ch2, ch2, 0d, 5400000d);
		path.ArcTo(ch4, ch4, 5400000d, 10800000d);
		path.Close();
		path.MoveTo(ch, y4);
		path.ArcTo(ch2, ch2, 0d, 16200000d);
		path.ArcTo(ch4, ch4, 16200000d, 10800000d);
		path.Close();

		path.NewPath(width, height, PathFillMode2.None, false, true);
		path.MoveTo(ch, y3);
		path.LineTo(ch, ch2);
		path.ArcTo(ch2, ch2, 10800000d, 5400000d);
		path.LineTo(x7, 0d);
		path.ArcTo(ch2, ch2, 16200000d, 10800000d);
		path.LineTo(x6, ch);
		path.LineTo(x6, y4);
		path.ArcTo(ch2, ch2, 0d, 5400000d);
		path.LineTo(ch2, height);
		path.ArcTo(ch2, ch2, 5400000d, 10800000d);
		path.Close();
		path.MoveTo(x3, 0d);
		path.ArcTo(ch2, ch2, 16200000d, 10800000d);
		path.ArcTo(ch4, ch4, 5400000d, 10800000d);
		path.LineTo(x4, ch2);
		// Each of these MoveTo calls starts a separate open subpath for a fold line, so no line is
		// joined to the arc before it.
		path.MoveTo(x6, ch);
		path.LineTo(x3, ch);
		path.MoveTo(ch2, y3);
		path.ArcTo(ch4, ch4, 16200000d, 10800000d);
		path.LineTo(ch, y4);
		path.MoveTo(ch2, height);
		path.ArcTo(ch2, ch2, 5400000d, -5400000d);
		path.LineTo(ch, y3);
		path.SetTextRectangle(new GuideRect(ch, ch, x6, y4));
		return path;
	}

	protected override void SetDefaults(GeometryContext context)
	{
		context.SetValue(ADJ, 12500d);
	}

	#region Static members
	private const string ADJ = "adj";
	#endregion
}
