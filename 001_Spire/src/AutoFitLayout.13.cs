/*
 * Draws a vertical value axis for one effect: the axis line, a text label and a tick at each major
 * value, then minor ticks along its full length. DrawAxisLabels draws the line upward from the
 * origin by rbz() of the page host metrics. It then walks pathPoints, keeps only values whose gap
 * to a neighbour equals the major unit, and maps each to a y coordinate between minimum and
 * maximum. Both DrawTickMark overloads choose which side of the axis to draw on in the same way,
 * from a tick mode and from whether x lies beyond rcc() of the page host metrics.
 */
using Spire.Presentation.Collections;
using System;
using System.Collections;
using System.Drawing;

internal partial struct AutoFitLayout
{
	internal static void DrawAxisLabels(RenderContext context, AnimationEffect6 effect)
	{
		int percentFormatKey = 12;
		// Returns before anything is drawn, including the axis line, when htu() on the zoom
		// control is true.
		if (effect.Slide.GetZoomControl().htu())
		{
			return;
		}
		PrintLayout layout = effect.Slide;
		SymbolSet colorScheme = layout.GetColorScheme();
		BoxMetrics metrics = layout.GetPageOneHost();
		PointF origin = LayoutHelper.kga(layout);
		effect.Timeline.wng(origin.X, origin.Y, origin.X, origin.Y - metrics.rbz());
		ShapeTextFormat textFormat = effect.KeyFrames;
		ChartSeries2 series = layout.GetPageList().srh(0);
		AnimationSequence2 sequence = series.oeq().fie(0);
		string numberFormat = sequence != null ? sequence.Title : "";
		bool sourceLinked = sequence != null && sequence.IsVisible;
		bool useSequenceFormat = false;
		// The sequence's format is used only when this key frames flag holds and a sequence
		// exists; otherwise the effect's own formatter and the Caption format apply.
		if (textFormat.__n4e07408562bedb8b60ce05c1() && sequence != null)
		{
			useSequenceFormat = true;
		}
		float labelX = 0f;
		TextAlignment alignment = TextAlignment.Right;
		float tickLength = ScaleByZeroPointFour(effect.KeyFrames.GetDefaultSpacing().Size);
		// When the axis sits right of rcc(), labels go to its right, left-aligned and offset by
		// the tick length; otherwise the scaleX-wide box ends one tick length left of the axis,
		// right-aligned.
		if (origin.X > layout.GetPageOneHost().rcc())
		{
			alignment = TextAlignment.Left;
			labelX = origin.X;
			labelX += tickLength;
		}
		else
		{
			labelX = origin.X - effect.scaleX;
			labelX -= tickLength;
		}
		ArrayList points = effect.pathPoints;
		// With IsRunning set, the bounds and major unit pass through ComputeLog so they match the
		// stored point values, while each label's displayValue is converted back with ComputePow.
		double maximum = effect.IsRunning ? effect.ComputeLog(effect.StartOffset) : effect.StartOffset;
		double minimum = effect.IsRunning ? effect.ComputeLog(effect.MoveDistance) : effect.MoveDistance;
		double majorUnit = effect.IsRunning ? effect.ComputeLog(effect.RepeatCount) : effect.RepeatCount;
		for (int index = 0; index < effect.pathPoints.Count; index++)
		{
			double value = (double)effect.pathPoints[index];
			double displayValue = effect.IsRunning ? effect.ComputePow(value) : value;
			bool isMajor;
			// Indices 0 and 1 are tested against the next point, and a lone last point counts as
			// major; later indices are tested against the previous point, with an exact equality
			// check.
			if (index - 1 <= 0)
			{
				isMajor = index + 1 >= points.Count || Math.Abs(ShapeLayoutHelper.RoundDifference(value, (double)points[index + 1])) == majorUnit;
			}
			else
			{
				isMajor = Math.Abs(ShapeLayoutHelper.RoundDifference(value, (double)points[index - 1])) == majorUnit;
			}
			if (!isMajor)
			{
				continue;
			}
			// For example, with minimum 0, maximum 100, value 25 and rbz() 200, the offset is 50,
			// giving origin.Y - 50, or origin.Y - 150 when IsLooping measures from the top.
			float labelY = (float)((value - minimum) / (maximum - minimum) * layout.GetPageOneHost().rbz());
			if (effect.IsLooping)
			{
				labelY = origin.Y - metrics.rbz() + labelY;
			}
			else
			{
				labelY = origin.Y - labelY;
			}
			// Text is skipped when FillMode is None, but the major tick below is still drawn.
			if (effect.FillMode != QuadKind.None)
			{
				if (LabelFormatter.pyf(colorScheme))
				{
					displayValue /= 100d;
					numberFormat = AnimationEffectCollection.b("", percentFormatKey);
				}
				string text = "";
				if (!effect.IsRunning)
				{
					// The value is scaled by ten to the truncated integer power; with 3 as that
					// power, 2.5 becomes 2500.
					displayValue = displayValue * Math.Pow(10d, (double)(int)effect.MotionPath.__nef2d127de37b942baad06145());
				}
				Color color = textFormat.ForeColor;
				if (useSequenceFormat)
				{
					text = TextBlockRenderer.FormatCellValue((object)displayValue, numberFormat, sourceLinked);
					color = TextBlockRenderer.ParseColorOrDefault((object)displayValue, numberFormat, color);
				}
				else
				{
					text = FormatCellValue(effect, (object)displayValue);
					color = TextBlockRenderer.ParseColorOrDefault((object)displayValue, textFormat.Caption, color);
				}
				// The label box is vertically centred on labelY, with scaleY as its height.
				RectangleF bounds = new RectangleF(labelX, labelY - effect.scaleY / 2f, effect.scaleX, effect.scaleY);
				DrawRotatedText(context, Rectangle.Round(bounds), text, textFormat.__nef2d127de37b942baad06145(), textFormat.GetDefaultSpacing(), color, alignment, TextAlignment.Center);
			}
			DrawTickMark(context, effect, origin.X, labelY);
		}
		// After the major labels, this overload draws minor ticks over the whole axis, from the
		// top end to the origin.
		DrawTickMark(context, effect, origin.X, origin.Y - metrics.rbz(), origin.Y);
	}

	/// <summary>
	/// Draws one tick of length 0.4 scaling at y. Cross draws both sides, Inside and Outside swap
	/// sides when x exceeds rcc(), and any other mode draws nothing.
	/// </summary>
	private static void DrawTickMark(RenderContext context, AnimationEffect6 effect, float x, float y)
	{
		if (effect.RepeatMode == Alignment6.None)
		{
			return;
		}
		if (!effect.Timeline.wnh())
		{
			return;
		}
		PrintLayout layout = effect.Slide;
		layout.GetPageOneHost();
		bool drawRight = false;
		bool drawLeft = false;
		Alignment6 tickMode = effect.RepeatMode;
		switch (tickMode)
		{
		case Alignment6.Cross:
			drawRight = true;
			drawLeft = true;
			break;
		case Alignment6.Inside:
			drawRight = true;
			if (x > layout.GetPageOneHost().rcc())
			{
				drawRight = false;
				drawLeft = true;
			}
			break;
		case Alignment6.Outside:
			drawLeft = true;
			if (x > layout.GetPageOneHost().rcc())
			{
				drawLeft = false;
				drawRight = true;
			}
			break;
		}
		float length = ScaleByZeroPointFour(effect.KeyFrames.GetDefaultSpacing().Size);
		if (drawRight)
		{
			effect.Timeline.wng(x, y, x + length, y);
		}
		if (drawLeft)
		{
			effect.Timeline.wng(x - length, y, x, y);
		}
	}

	private static void DrawTickMark(RenderContext context, AnimationEffect6 effect, float x, float top, float bottom)
	{
		if (effect.RestartMode == Alignment6.None)
		{
			return;
		}
		if (!effect.Timeline.wnh())
		{
			return;
		}
		PrintLayout layout = effect.Slide;
		layout.GetPageOneHost();
		bool drawRight = false;
		bool drawLeft = false;
		Alignment6 tickMode = effect.RestartMode;
		switch (tickMode)
		{
		case Alignment6.Cross:
			drawRight = true;
			drawLeft = true;
			break;
		case Alignment6.Inside:
			drawRight = true;
			if (x > layout.GetPageOneHost().rcc())
			{
				drawRight = false;
				drawLeft = true;
			}
			break;
		case Alignment6.Outside:
			drawLeft = true;
			if (x > layout.GetPageOneHost().rcc())
			{
				drawLeft = false;
				drawRight = true;
			}
			break;
		}
		// The step is EndOffset as a share of the raw value range, times the pixel span: EndOffset
		// 10 over range 100 with a span of 200 gives 20.
		float step = (float)(effect.EndOffset / (effect.StartOffset - effect.MoveDistance) * (bottom - top));
		float start;
		if (effect.IsLooping)
		{
			start = top;
		}
		else
		{
			start = bottom;
			step = -step;
		}
		float position = start;
		float length = ScaleByZeroPointTwoEight(effect.KeyFrames.GetDefaultSpacing().Size);
		// The do-while always draws a tick at the start position, then stops once the step is zero
		// or the position leaves the range from top to bottom.
		do
		{
			if (drawRight)
			{
				effect.Timeline.wng(x, position, x + length, position);
			}
			if (drawLeft)
			{
				effect.Timeline.wng(x - length, position, x, position);
			}
			position += step;
		}
		while (step != 0f && top <= position && position <= bottom);
	}
}
