/// <summary>
/// Builds an outline of two open figures, each three segments with cut corners. The top figure runs
/// from the left edge at y1 up to the top edge at one third of the width, across to two thirds,
/// then down to the right edge at y1. The bottom figure mirrors it about the horizontal centre. The
/// single guide, pinned between 14286 and 50000 per 100000 of the height, sets the corner depth.
/// </summary>
internal class TextStopGeometry : GeometryBase
{
	[System.Runtime.CompilerServices.SpecialName]
	public override ShapeKind2 Kind()
	{
		return ShapeKind2.TextStop;
	}

	public override ShapeModel Clone()
	{
		TextStopGeometry copy = new TextStopGeometry();
		copy.Guides().Set(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", 1), this.Guides().Get(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", 1)));
		return copy;
	}

	public TextStopGeometry()
	{
	}

	internal override GeometryPath2 CreatePath()
	{
		double adj = GeometryFormulas.Pin(14286.0, this.Guides().Get(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", 1)), 50000.0);
		double dx = GeometryFormulas.MulDiv(Context().Size().Width(), 1.0, 3.0);
		// With width 300, height 100 and a guide of 25000, dx is 100 and dy is 25, giving x1 100,
		// x2 200, y1 25 and y2 75.
		double dy = GeometryFormulas.MulDiv(adj, Context().Size().Height(), 100000.0);
		double x1 = GeometryFormulas.AddSub(0.0, dx, 0.0);
		double x2 = GeometryFormulas.AddSub(Context().Size().Width(), 0.0, dx);
		double y1 = GeometryFormulas.AddSub(0.0, dy, 0.0);
		double y2 = GeometryFormulas.AddSub(Context().Size().Height(), 0.0, dy);
		var result = new GeometryPath2(Context().Size().Width(), Context().Size().Height(), LineStyle2.None, false, true);
		result.NewFigure();
		result.MoveTo(0.0, y1);
		result.LineTo(x1, 0.0);
		result.LineTo(x2, 0.0);
		result.LineTo(Context().Size().Width(), y1);
		result.NewFigure();
		result.MoveTo(0.0, y2);
		result.LineTo(x1, Context().Size().Height());
		result.LineTo(x2, Context().Size().Height());
		result.LineTo(Context().Size().Width(), y2);
		return result;
	}

	protected override void DefineGuides(GeometryFormulas.GuideBuilder builder)
	{
		int num = 1;
		builder.Add(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num), 25000.0);
	}
}
