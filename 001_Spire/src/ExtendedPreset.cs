/*
 * Computes the outline of a U-turn arrow preset shape from the frame bounds and five adjustment
 * values. BuildPath clamps each adjustment in turn against a limit derived from those clamped
 * before it. It then turns them into coordinates and traces one closed figure. ApplyDefaults
 * writes five starting adjustment values into a guide collection.
 */
using System;
using Spire.Presentation.Collections;

internal class ExtendedPreset : ShapeBase3
{
	private const string Adj1Name = "adj1";
	private const string Adj2Name = "adj2";
	private const string Adj3Name = "adj3";
	private const string Adj4Name = "adj4";
	private const string Adj5Name = "adj5";
	public ExtendedPreset(ShapeContext context) : base(context)
	{
	}
	public override PresetShapeType Kind()
	{
			return PresetShapeType.UturnArrow;
	}
	public override PathBuilder2 BuildPath()
	{
		int index = 11;
		double height = this.Context().Bounds().Height();
		double width = this.Context().Bounds().Width();
		// shortSide, the smaller of width and height, scales the thicknesses, head size and bend
		// radius, so the arrow keeps its proportions on wide or tall frames. Those adjustments are
		// in 100000ths of it.
		double shortSide = Math.Min(height, width);
		// a2 is clamped first because the limit for a1 is twice a2. For example, with a2 at 25000,
		// a1 may go up to 50000.
		double a2 = GeometryMath2.Pin(0.0, this.Adjustments().GetValue(TextLineFormatCollection.DecodeString("", index)), 25000.0);
		double maxAdj1 = GeometryMath2.MulDiv(a2, 2.0, 1.0);
		double a1 = GeometryMath2.Pin(0.0, this.Adjustments().GetValue(TextLineFormatCollection.DecodeString("", index)), maxAdj1);
		double q2 = GeometryMath2.MulDiv(a1, shortSide, height);
		// q3 is the share of the height, in 100000ths, left after the thickness a1. maxAdj3
		// rescales it to shortSide units, so the head length a3 cannot run past the frame height.
		double q3 = GeometryMath2.AddSub(100000.0, 0.0, q2);
		double maxAdj3 = GeometryMath2.MulDiv(q3, height, shortSide);
		double a3 = GeometryMath2.Pin(0.0, this.Adjustments().GetValue(TextLineFormatCollection.DecodeString("", index)), maxAdj3);
		double q1 = GeometryMath2.AddSub(a3, a1, 0.0);
		double minAdj5 = GeometryMath2.MulDiv(q1, shortSide, height);
		// a5 places the tip as a fraction of height. Its lower bound is a1 + a3 rescaled to
		// height, so y5 leaves room for the head and the thickness above it.
		double a5 = GeometryMath2.Pin(minAdj5, this.Adjustments().GetValue(TextLineFormatCollection.DecodeString("", index)), 100000.0);
		double th = GeometryMath2.MulDiv(shortSide, a1, 100000.0);
		double aw2 = GeometryMath2.MulDiv(shortSide, a2, 100000.0);
		double th2 = GeometryMath2.MulDiv(th, 1.0, 2.0);
		double dh2 = GeometryMath2.AddSub(aw2, 0.0, th2);
		double y5 = GeometryMath2.MulDiv(height, a5, 100000.0);
		double ah = GeometryMath2.MulDiv(shortSide, a3, 100000.0);
		double y4 = GeometryMath2.AddSub(y5, 0.0, ah);
		double x9 = GeometryMath2.AddSub(width, 0.0, dh2);
		double bw = GeometryMath2.MulDiv(x9, 1.0, 2.0);
		// The outer bend radius bd is limited by bs, the smaller of half the span x9 and the
		// height y4 above the head, so the two outer arcs fit both across and down.
		double bs = Math.Min(bw, y4);
		double maxAdj4 = GeometryMath2.MulDiv(bs, 100000.0, shortSide);
		double a4 = GeometryMath2.Pin(0.0, this.Adjustments().GetValue(TextLineFormatCollection.DecodeString("", index)), maxAdj4);
		double bd = GeometryMath2.MulDiv(shortSide, a4, 100000.0);
		double bd3 = GeometryMath2.AddSub(bd, 0.0, th);
		// The inner radius is the outer radius minus the thickness. Math.Max holds it at zero when
		// the thickness is larger, which turns the inner corner square.
		double bd2 = Math.Max(bd3, 0.0);
		double x3 = GeometryMath2.AddSub(th, bd2, 0.0);
		double x8 = GeometryMath2.AddSub(width, 0.0, aw2);
		double x6 = GeometryMath2.AddSub(x8, 0.0, aw2);
		double x7 = GeometryMath2.AddSub(x6, dh2, 0.0);
		double x4 = GeometryMath2.AddSub(x9, 0.0, bd);
		PathBuilder2 path = new PathBuilder2(this.Context());
		path.Initialize(width, height, PathFillMode.Normal, false, true);
		// The figure runs up the left edge and round two outer arcs, then down to the head at y4
		// and out to the tip (x8, y5). It comes back up the inside at x7, round the inner arcs and
		// down to th at the bottom. Arc angles are in 60000ths of a degree: 5400000 is 90°,
		// 1.08E+07 is 180° and 1.62E+07 is 270°. The negative sweeps turn the inner arcs the other
		// way.
		path.MoveTo(0.0, height);
		path.LineTo(0.0, bd);
		path.ArcTo(bd, bd, 1.08E+07, 5400000.0);
		path.LineTo(x4, 0.0);
		path.ArcTo(bd, bd, 1.62E+07, 5400000.0);
		path.LineTo(x9, y4);
		path.LineTo(width, y4);
		path.LineTo(x8, y5);
		path.LineTo(x6, y4);
		path.LineTo(x7, y4);
		path.LineTo(x7, x3);
		path.ArcTo(bd2, bd2, 0.0, -5400000.0);
		path.LineTo(x3, th);
		path.ArcTo(bd2, bd2, 1.62E+07, -5400000.0);
		path.LineTo(th, height);
		path.Close();
		// The text rectangle covers the whole bounds rather than only the arrow body.
		path.SetTextRect(new GuideSet(0.0, 0.0, width, height));
		return path;
	}
	protected override void ApplyDefaults(GeometryMath2.GuideCollection guides)
	{
		guides.SetValue(TextLineFormatCollection.DecodeString("", 9), 25000.0);
		guides.SetValue(TextLineFormatCollection.DecodeString("", 9), 25000.0);
		guides.SetValue(TextLineFormatCollection.DecodeString("", 9), 25000.0);
		guides.SetValue(TextLineFormatCollection.DecodeString("", 9), 43750.0);
		guides.SetValue(TextLineFormatCollection.DecodeString("", 9), 75000.0);
	}
}
