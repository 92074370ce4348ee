/*
 * Chooses from the canvas's LabelPosition which sides of x get a horizontal segment, then passes
 * each segment to afwg on canvas.aqme(). RenderSpan does this once, at height y. RenderSpanInRange
 * repeats it at evenly spaced heights between start and end. For Inside and Outside, the flip
 * argument and the resolved subobject's aqlk flag each swap the side, so setting both gives the
 * same result as setting neither; Cross uses both sides.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

internal partial struct LabelPainter
{
	private static void RenderSpan(RenderContext context, ChartCanvas canvas, bool flip, float x, float y)
	{
		ChartCanvas subobject = ResolveSubobject(canvas);
		bool drawAfter = false;
		bool drawBefore = false;
		switch (canvas.__n3fdba35f04dc8c462986c992())
		{
		case LabelPosition.Cross:
			drawAfter = true;
			drawBefore = true;
			break;
		case LabelPosition.Inside:
			drawAfter = true;
			if (flip)
			{
				drawAfter = false;
				drawBefore = true;
			}
			// Inverts whatever the flip check above chose for this case.
			if (subobject.aqlk)
			{
				if (flip)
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
		case LabelPosition.None:
			break;
		case LabelPosition.Outside:
			drawBefore = true;
			if (flip)
			{
				drawBefore = false;
				drawAfter = true;
			}
			if (subobject.aqlk)
			{
				if (flip)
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
			// Segment to the right of x, of length aqmf().
			canvas.aqme().afwg(x, y, x + canvas.aqmf(), y);
		}
		if (drawBefore)
		{
			// Segment to the left of x, of the same length.
			canvas.aqme().afwg(x - canvas.aqmf(), y, x, y);
		}
	}

	private static void RenderSpanInRange(RenderContext context, ChartCanvas canvas, bool flip, float x, float start, float end)
	{
		// Returns before ResolveSubobject runs when no side would be used.
		if (canvas.__n4523540f1504cd17100c4835() == LabelPosition.None)
		{
			return;
		}
		ChartCanvas subobject = ResolveSubobject(canvas);
		bool drawAfter = false;
		bool drawBefore = false;
		switch (canvas.__n4523540f1504cd17100c4835())
		{
		case LabelPosition.Cross:
			drawAfter = true;
			drawBefore = true;
			break;
		case LabelPosition.Inside:
			drawAfter = true;
			if (flip)
			{
				drawAfter = false;
				drawBefore = true;
			}
			if (subobject.aqlk)
			{
				if (flip)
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
		case LabelPosition.None:
			break;
		case LabelPosition.Outside:
			drawBefore = true;
			if (flip)
			{
				drawBefore = false;
				drawAfter = true;
			}
			if (subobject.aqlk)
			{
				if (flip)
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
		// Spacing scales a ratio to the span: for example 10 / (100 - 0) * (200 - 0) gives 20.
		float step = (float)(canvas.__n4ec9599fc203d176a301536c() / (canvas.__nb17ef6d19c7a5b1ee83b907c() - canvas.__nf5ca38f748a1d6eaf726b8a4()) * (end - start));
		float origin;
		// Walks up from start when set, otherwise down from end with a negated step.
		if (canvas.__n2c624232cdd221771294dfbb())
		{
			origin = start;
		}
		else
		{
			origin = end;
			step = -step;
		}
		float position = origin;
		// The origin always gets one pass, even when step is zero. The loop ends on a zero step or
		// once position leaves the range, so step 20 over 0..200 gives 11 positions.
		do
		{
			if (drawAfter)
			{
				canvas.aqme().afwg(x, position, x + canvas.aqmm(), position);
			}
			if (drawBefore)
			{
				canvas.aqme().afwg(x - canvas.aqmm(), position, x, position);
			}
			position += step;
		}
		while (step != 0 && start <= position && position <= end);
	}
}
