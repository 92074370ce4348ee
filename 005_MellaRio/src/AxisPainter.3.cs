internal partial struct AxisPainter
{
	/// <summary>
	/// Draws one major tick at (x, y) as a horizontal segment of major tick length, to the right,
	/// left or both, as the major tick kind selects.
	/// </summary>
	private static void DrawUnderline(RenderContext3 context, AxisRange axis, bool opposite, float x, float y)
	{
		AxisRange source = ResolveTextSource(axis);
		bool drawForward = false;
		bool drawBackward = false;
		// Flipped holds when exactly one of opposite and the resolved source's reversal is true;
		// it swaps the side Inside and Outside ticks go to.
		bool flipped = opposite != source.IsReversed;
		switch (axis.GetMajorTickKind())
		{
			case EdgeKind.Cross:
				drawForward = true;
				drawBackward = true;
				break;
			case EdgeKind.Inside:
				drawForward = !flipped;
				drawBackward = flipped;
				break;
			case EdgeKind.Outside:
				drawForward = flipped;
				drawBackward = !flipped;
				break;
		}
		if (drawForward)
		{
			axis.GetTickRenderer().DrawLine(x, y, x + axis.GetMajorTickLength(), y);
		}
		if (drawBackward)
		{
			axis.GetTickRenderer().DrawLine(x - axis.GetMajorTickLength(), y, x, y);
		}
	}

	/// <summary>
	/// Draws minor ticks at column x, spaced through the span from start to end.
	/// </summary>
	private static void DrawUnderline(RenderContext3 context, AxisRange axis, bool opposite, float x, float start, float end)
	{
		if (axis.GetMinorTickKind() == EdgeKind.None)
		{
			return;
		}
		AxisRange source = ResolveTextSource(axis);
		bool drawForward = false;
		bool drawBackward = false;
		bool flipped = opposite != source.IsReversed;
		switch (axis.GetMinorTickKind())
		{
			case EdgeKind.Cross:
				drawForward = true;
				drawBackward = true;
				break;
			case EdgeKind.Inside:
				drawForward = !flipped;
				drawBackward = flipped;
				break;
			case EdgeKind.Outside:
				drawForward = flipped;
				drawBackward = !flipped;
				break;
		}
		// Converts the minor unit from axis values to pixels: unit 2 on range 0 to 10 over 100
		// pixels gives 20.
		float step = (float)(axis.GetMinorUnit() / (axis.GetMaximum() - axis.GetMinimum()) * (end - start));
		float position;
		// Descending axes walk from end back toward start with a negative step.
		if (axis.IsAscending())
		{
			position = start;
		}
		else
		{
			position = end;
			step = -step;
		}
		// Draws at least one tick; a zero step stops after it, and passing either bound ends the
		// loop.
		do
		{
			if (drawForward)
			{
				axis.GetTickRenderer().DrawLine(x, position, x + axis.GetMinorTickLength(), position);
			}
			if (drawBackward)
			{
				axis.GetTickRenderer().DrawLine(x - axis.GetMinorTickLength(), position, x, position);
			}
			position += step;
		}
		while (step != 0f && start <= position && position <= end);
	}
}
