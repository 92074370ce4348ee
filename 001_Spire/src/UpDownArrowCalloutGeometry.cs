/*
 * Builds a callout with arrows pointing up and down, traced as one closed polygon. A central band
 * spans the full width, with a shaft rising from it to an arrowhead at the top centre and another
 * falling to an arrowhead at the bottom centre. Head width, shaft width and head length are scaled
 * by the shorter side, while the band height is scaled by the shape's height. Each value is pinned
 * so the parts stay inside the shape and do not overlap.
 */
using System;

internal class UpDownArrowCalloutGeometry : PresetGeometry
{
	public UpDownArrowCalloutGeometry(ShapeContext context)
		: base(context)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override PresetShapeType Kind()
	{
		return PresetShapeType.UpDownArrowCallout;
	}

	public override PathBuilder2 CreatePath()
	{
		int index = 1;
		// The head half-width dx1 is ss*adj1/100000, with ss the shorter side, so capping adj1 at
		// 50000*w/ss keeps dx1 within half the width.
		double maxAdj1 = GeometryFormulas.MulDiv(50000.0, Context().Size().Width(), Math.Min(Context().Size().Height(), Context().Size().Width()));
		double adj1 = GeometryFormulas.Pin(0.0, this.Guides().Get(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", index)), maxAdj1);
		// Capping adj2 at twice adj1 keeps the shaft half-width dx2 = ss*adj2/200000 no larger
		// than dx1.
		double maxAdj2 = GeometryFormulas.MulDiv(adj1, 2.0, 1.0);
		double adj2 = GeometryFormulas.Pin(0.0, this.Guides().Get(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", index)), maxAdj2);
		// Capping adj3 at 50000*h/ss keeps the head length dy1 within half the height.
		double maxAdj3 = GeometryFormulas.MulDiv(50000.0, Context().Size().Height(), Math.Min(Context().Size().Height(), Context().Size().Width()));
		double adj3 = GeometryFormulas.Pin(0.0, this.Guides().Get(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", index)), maxAdj3);
		// q2 is both heads' combined length as a share of the height in 100000ths. The band limit
		// of 100000 - q2 holds its half-height dy2 to at most h/2 - dy1, so y1 never rises above
		// dy1.
		double q2 = GeometryFormulas.MulDiv(adj3, Math.Min(Context().Size().Height(), Context().Size().Width()), Context().Size().Height() / 2.0);
		double maxAdj4 = GeometryFormulas.AddSub(100000.0, 0.0, q2);
		double adj4 = GeometryFormulas.Pin(0.0, this.Guides().Get(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", index)), maxAdj4);
		double dx1 = GeometryFormulas.MulDiv(Math.Min(Context().Size().Height(), Context().Size().Width()), adj1, 100000.0);
		double dx2 = GeometryFormulas.MulDiv(Math.Min(Context().Size().Height(), Context().Size().Width()), adj2, 200000.0);
		double x1 = GeometryFormulas.AddSub(Context().Size().Width() / 2.0, 0.0, dx1);
		double x2 = GeometryFormulas.AddSub(Context().Size().Width() / 2.0, 0.0, dx2);
		double x3 = GeometryFormulas.AddSub(Context().Size().Width() / 2.0, dx2, 0.0);
		double x4 = GeometryFormulas.AddSub(Context().Size().Width() / 2.0, dx1, 0.0);
		double dy1 = GeometryFormulas.MulDiv(Math.Min(Context().Size().Height(), Context().Size().Width()), adj3, 100000.0);
		double y4 = GeometryFormulas.AddSub(Context().Size().Height(), 0.0, dy1);
		double dy2 = GeometryFormulas.MulDiv(Context().Size().Height(), adj4, 200000.0);
		// Example with width 200, height 100 and every guide at 25000: dx1 is 25, dx2 12.5, dy1
		// 25, y4 75 and dy2 12.5, so the band spans from y1 37.5 to y3 62.5.
		double y1 = GeometryFormulas.AddSub(Context().Size().Height() / 2.0, 0.0, dy2);
		double y3 = GeometryFormulas.AddSub(Context().Size().Height() / 2.0, dy2, 0.0);
		var result = new PathBuilder2(Context());
		result.AddPath(Context().Size().Width(), Context().Size().Height(), PathFillMode.None, false, true);
		// The trace starts at the band's top-left corner. It runs along the band top to the shaft,
		// up to the head base, to the top apex and back down the right side. It then goes down the
		// band's right end, out to the bottom apex and back along the left side.
		result.MoveTo(0.0, y1);
		result.LineTo(x2, y1);
		result.LineTo(x2, dy1);
		result.LineTo(x1, dy1);
		result.LineTo(Context().Size().Width() / 2.0, 0.0);
		result.LineTo(x4, dy1);
		result.LineTo(x3, dy1);
		result.LineTo(x3, y1);
		result.LineTo(Context().Size().Width(), y1);
		result.LineTo(Context().Size().Width(), y3);
		result.LineTo(x3, y3);
		result.LineTo(x3, y4);
		result.LineTo(x4, y4);
		result.LineTo(Context().Size().Width() / 2.0, Context().Size().Height());
		result.LineTo(x1, y4);
		result.LineTo(x2, y4);
		result.LineTo(x2, y3);
		result.LineTo(0.0, y3);
		result.Close();
		result.Add(new ArcSegment3(0.0, y1, Context().Size().Width(), y3));
		return result;
	}

	protected override void DefineGuides(GeometryFormulas.GuideBuilder builder)
	{
		int num = 17;
		builder.Add(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num), 25000.0);
		builder.Add(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num), 25000.0);
		builder.Add(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num), 25000.0);
		builder.Add(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num), 48123.0);
	}
}
