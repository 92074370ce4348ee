internal partial struct GridRenderer
{
	/// <summary>
	/// Draws one major tick at (x, y) as a horizontal segment of MajorTickLength. It picks the side
	/// of x from the major tick alignment, the mirrored flag and whether the axis from
	/// SelectChildSource is reversed. "After" is the segment to the right of x and "before" is the
	/// one to the left.
	/// </summary>
	private static void LayoutRun(RenderContext context, AxisRange axis, bool mirrored, float x, float y)
	{
		AxisRange source = SelectChildSource(axis);
		bool drawAfter = false;
		bool drawBefore = false;
		Alignment3 alignment = axis.MajorTickMark();
		switch (alignment)
		{
		case Alignment3.Cross:
			drawAfter = true;
			drawBefore = true;
			break;
		// Outside starts on the right. Mirrored and reversed each flip the side, so when both are
		// true it ends on the right again.
		case Alignment3.Outside:
			drawAfter = true;
			if (mirrored)
			{
				drawAfter = false;
				drawBefore = true;
			}
			if (source.IsReversed)
			{
				if (mirrored)
				{
					drawAfter = true;
					drawBefore = false;
				}
				else
				{
					drawAfter = false;
					drawBefore = true;
				}
			}
			break;
		case Alignment3.None:
			break;
		// Inside uses the same flips as Outside, but starts on the left.
		case Alignment3.Inside:
			drawBefore = true;
			if (mirrored)
			{
				drawBefore = false;
				drawAfter = true;
			}
			if (source.IsReversed)
			{
				if (mirrored)
				{
					drawAfter = false;
					drawBefore = true;
				}
				else
				{
					drawAfter = true;
					drawBefore = false;
				}
			}
			break;
		}
		if (drawAfter)
		{
			axis.Canvas().DrawLine(x, y, x + axis.MajorTickLength(), y);
		}
		if (drawBefore)
		{
			axis.Canvas().DrawLine(x - axis.MajorTickLength(), y, x, y);
		}
	}

	/// <summary>
	/// Draws the minor ticks at x down the vertical span from start to end, using the same side
	/// rules as the major tick.
	/// </summary>
	private static void LayoutRun(RenderContext context, AxisRange axis, bool mirrored, float x, float start, float end)
	{
		if (axis.MinorTickMark() == Alignment3.None)
		{
			return;
		}
		AxisRange source = SelectChildSource(axis);
		bool drawAfter = false;
		bool drawBefore = false;
		Alignment3 alignment = axis.MinorTickMark();
		switch (alignment)
		{
		case Alignment3.Cross:
			drawAfter = true;
			drawBefore = true;
			break;
		case Alignment3.Outside:
			drawAfter = true;
			if (mirrored)
			{
				drawAfter = false;
				drawBefore = true;
			}
			if (source.IsReversed)
			{
				if (mirrored)
				{
					drawAfter = true;
					drawBefore = false;
				}
				else
				{
					drawAfter = false;
					drawBefore = true;
				}
			}
			break;
		case Alignment3.None:
			break;
		case Alignment3.Inside:
			drawBefore = true;
			if (mirrored)
			{
				drawBefore = false;
				drawAfter = true;
			}
			if (source.IsReversed)
			{
				if (mirrored)
				{
					drawAfter = false;
					drawBefore = true;
				}
				else
				{
					drawAfter = true;
					drawBefore = false;
				}
			}
			break;
		}
		// Converts the minor unit from axis values to pixels. For example, MinorUnit 5 on a 0..100
		// axis over a 200-pixel span gives a step of 10.
		float step = (float)(axis.MinorUnit() / (axis.MaxValue() - axis.MinValue()) * (end - start));
		float first;
		// With reversed order the walk starts at end and the step is made negative.
		if (axis.IsForwardOrder())
		{
			first = start;
		}
		else
		{
			first = end;
			step = -step;
		}
		float position = first;
		// The first tick is drawn before any check, so a zero step draws exactly one tick. The
		// loop stops once the position leaves [start, end].
		do
		{
			if (drawAfter)
			{
				axis.Canvas().DrawLine(x, position, x + axis.MinorTickLength(), position);
			}
			if (drawBefore)
			{
				axis.Canvas().DrawLine(x - axis.MinorTickLength(), position, x, position);
			}
			position += step;
		}
		while (step != 0f && start <= position && position <= end);
	}
}
