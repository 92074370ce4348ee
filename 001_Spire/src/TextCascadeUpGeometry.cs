/// <summary>
/// Builds an outline of two open lines, each in its own figure. The upper line rises from a point
/// on the left edge to the top-right corner. The lower line rises from the bottom-left corner to a
/// point on the right edge. One guide, pinned between 28570 and 100000 per 100000 of the height,
/// sets how far down the lower line ends.
/// </summary>
internal class TextCascadeUpGeometry : GeometryBase
{
	[System.Runtime.CompilerServices.SpecialName]
	public override ShapeKind2 Kind()
	{
		return ShapeKind2.TextCascadeUp;
	}

	public override ShapeModel Clone()
	{
		var copy = new TextCascadeUpGeometry();
		copy.Guides().Set(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", 17), this.Guides().Get(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", 17)));
		return copy;
	}

	public TextCascadeUpGeometry()
	{
	}

	internal override GeometryPath2 CreatePath()
	{
		double adj = GeometryFormulas.Pin(28570.0, this.Guides().Get(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", 2)), 100000.0);
		// With height 100 and a guide of 44444, dy1 is 44.44 and y2 is 55.56, so y3, a quarter of
		// y2, is 13.89.
		double dy1 = GeometryFormulas.MulDiv(adj, Context().Size().Height(), 100000.0);
		double y1 = GeometryFormulas.AddSub(0.0, dy1, 0.0);
		double y2 = GeometryFormulas.AddSub(Context().Size().Height(), 0.0, dy1);
		double dy2 = GeometryFormulas.MulDiv(y2, 1.0, 4.0);
		double y3 = GeometryFormulas.AddSub(0.0, dy2, 0.0);
		var result = new GeometryPath2(Context().Size().Width(), Context().Size().Height(), LineStyle2.None, false, true);
		result.NewFigure();
		result.MoveTo(0.0, y3);
		result.LineTo(Context().Size().Width(), 0.0);
		result.NewFigure();
		result.MoveTo(0.0, Context().Size().Height());
		result.LineTo(Context().Size().Width(), y1);
		return result;
	}

	protected override void DefineGuides(GeometryFormulas.GuideBuilder builder)
	{
		int num = 6;
		builder.Add(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", num), 44444.0);
	}
}
