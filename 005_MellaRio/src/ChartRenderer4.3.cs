internal partial struct ChartRenderer4
{
	/// <summary>
	/// Draws one or two short horizontal ticks at (x, y): the right tick runs from x to x + pao(),
	/// the left from x - pao() to x, both with pae().
	/// </summary>
	private static void DrawSegment(RenderContext2 context, ChartSeries2 series, bool mirrored, float x, float y)
	{
		ChartSeries2 source = SelectSourceElement(series);
		bool drawRight = false;
		bool drawLeft = false;
		switch (series.__n3fdba35f04dc8c462986c992())
		{
		case BorderStyle8.Cross:
			drawRight = true;
			drawLeft = true;
			break;
		// Inside picks the right side, or the left when mirrored; a set ozk flag on the source
		// then swaps the side again.
		case BorderStyle8.Inside:
			drawRight = true;
			if (mirrored)
			{
				drawRight = false;
				drawLeft = true;
			}
			if (source.ozk)
			{
				if (mirrored)
				{
					drawRight = true;
					drawLeft = false;
				}
				else
				{
					drawRight = false;
					drawLeft = true;
				}
			}
			break;
		case BorderStyle8.None:
			break;
		// Outside is the reverse of Inside: left by default, right when mirrored, swapped again by
		// ozk.
		case BorderStyle8.Outside:
			drawLeft = true;
			if (mirrored)
			{
				drawLeft = false;
				drawRight = true;
			}
			if (source.ozk)
			{
				if (mirrored)
				{
					drawRight = false;
					drawLeft = true;
				}
				else
				{
					drawRight = true;
					drawLeft = false;
				}
			}
			break;
		}
		if (drawRight)
		{
			LineRenderer.DrawLine(context, x, y, x + series.pao(), y, series.pae());
		}
		if (drawLeft)
		{
			LineRenderer.DrawLine(context, x - series.pao(), y, x, y, series.pae());
		}
	}

	/// <summary>
	/// Uses the same side rules as the other overload, but reads another style getter and repeats
	/// the ticks along y between start and end.
	/// </summary>
	private static void DrawSegment(RenderContext2 context, ChartSeries2 series, bool mirrored, float x, float start, float end)
	{
		// Returning here skips SelectSourceElement when nothing would be drawn.
		if (series.__n4523540f1504cd17100c4835() == BorderStyle8.None)
		{
			return;
		}
		ChartSeries2 source = SelectSourceElement(series);
		bool drawRight = false;
		bool drawLeft = false;
		switch (series.__n4523540f1504cd17100c4835())
		{
		case BorderStyle8.Cross:
			drawRight = true;
			drawLeft = true;
			break;
		case BorderStyle8.Inside:
			drawRight = true;
			if (mirrored)
			{
				drawRight = false;
				drawLeft = true;
			}
			if (source.ozk)
			{
				if (mirrored)
				{
					drawRight = true;
					drawLeft = false;
				}
				else
				{
					drawRight = false;
					drawLeft = true;
				}
			}
			break;
		case BorderStyle8.None:
			break;
		case BorderStyle8.Outside:
			drawLeft = true;
			if (mirrored)
			{
				drawLeft = false;
				drawRight = true;
			}
			if (source.ozk)
			{
				if (mirrored)
				{
					drawRight = false;
					drawLeft = true;
				}
				else
				{
					drawRight = true;
					drawLeft = false;
				}
			}
			break;
		}
		// Scales the interval into pixels: for example 10 / (100 - 0) * (200 - 0) gives a step of
		// 20.
		float step = (float)(series.__n4ec9599fc203d176a301536c() / (series.__nb17ef6d19c7a5b1ee83b907c() - series.__nf5ca38f748a1d6eaf726b8a4()) * (end - start));
		float position;
		// When this flag is false, the walk starts at end and the negated step moves it toward
		// start.
		if (series.__n44cb730c420480a0477b505a())
		{
			position = start;
		}
		else
		{
			position = end;
			step = -step;
		}
		// The do-while always draws one tick; a zero step or a position outside [start, end] ends
		// it.
		do
		{
			if (drawRight)
			{
				LineRenderer.DrawLine(context, x, position, x + series.pap(), position, series.pae());
			}
			if (drawLeft)
			{
				LineRenderer.DrawLine(context, x - series.pap(), position, x, position, series.pae());
			}
			position += step;
		}
		while (step != 0f && start <= position && position <= end);
	}
}
