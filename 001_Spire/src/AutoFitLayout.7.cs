/*
 * Draws the value labels, guide lines and tick marks along a horizontal axis for a chart effect.
 * LayoutLabels first passes the span from bounds.X to bounds.Right at height position to
 * effect.Timeline().wng, which is the same call used for each tick mark. It then sets the label
 * area from pointCount and walks the pathPoints, skipping values whose gap to a neighbour does not
 * match the step. Each kept value is mapped to an x coordinate, formatted and drawn, and then
 * PlaceAxisTicks runs. The effect holds the shared state: scaleX and scaleY give the label cell
 * size, StartOffset and MoveDistance give the range ends, and IsLooping flips the drawing
 * direction.
 */
using Spire.Presentation.Collections;
using System;
using System.Drawing;

internal partial struct AutoFitLayout
{
	internal static void LayoutLabels(RenderContext context, AnimationEffect6 effect, bool reversed, float position, Rectangle bounds, ChartSeries2 series)
	{
		// With a degenerate rectangle the method returns before drawing anything or moving
		// labelPosition.
		if (ShapeLayoutHelper.IsDegenerateRectangle(bounds))
		{
			return;
		}
		SymbolSet symbols = series.oez();
		ShapeTextFormat format = effect.KeyFrames();
		AnimationSequence2 sequence = series.oeq().fie(0);
		// Without a sequence, numberFormat is empty and linked stays false.
		string numberFormat = sequence != null ? sequence.Title() : "";
		bool linked = sequence != null && sequence.IsVisible();
		bool useSequenceFormat = false;
		// Sequence formatting needs both the format flag and a sequence; otherwise each label goes
		// through FormatCellValue(effect, ...).
		if (format.__n4e07408562bedb8b60ce05c1() && sequence != null)
		{
			useSequenceFormat = true;
		}
		effect.Timeline().wng((float)bounds.X, position, (float)bounds.Right, position);
		LabelPosition labelPosition = effect.MotionPath();
		float top = 0f;
		float padding = 2f * ScaleByZeroPointFour(effect.KeyFrames().GetDefaultSpacing().Size);
		float halfWidth = effect.scaleX / 2f;
		// pointCount picks the label row: 1 below the bounds, 2 above them, 3 at position on the
		// side chosen by reversed. Any other value leaves top at 0 and labelPosition.Y unchanged.
		if (effect.pointCount == 1)
		{
			top = bounds.Bottom;
			top += padding;
			labelPosition.ofx().hsv.Y = (int)(top + effect.scaleY);
		}
		else if (effect.pointCount == 2)
		{
			top = bounds.Y - effect.scaleY;
			labelPosition.ofx().hsv.Y = (int)top - labelPosition.ofx().__nef2d127de37b942baad06145();
		}
		else if (effect.pointCount == 3)
		{
			if (reversed)
			{
				top = position - effect.scaleY;
				labelPosition.ofx().hsv.Y = (int)top - labelPosition.ofx().__nef2d127de37b942baad06145();
			}
			else
			{
				top = position;
				top += padding;
				labelPosition.ofx().hsv.Y = (int)(top + effect.scaleY);
			}
		}
		// Right-aligns the labelPosition rectangle with the bounds, whatever the case above.
		labelPosition.ofx().hsv.X = bounds.Right - labelPosition.ofx().hsv.Width;
		// In looping mode the points are walked from last to first and mapped with the mirrored
		// formula, so StartOffset lands at bounds.X.
		if (effect.IsLooping())
		{
			for (int index = effect.pathPoints.Count - 1; index >= 0; index--)
			{
				double value = (double)effect.pathPoints[index];
				// A point is kept only if its rounded gap to a neighbour equals RepeatCount
				// rounded to the pair's significant digits. From index 2 on the neighbour is the
				// previous point, and at indexes 0 and 1 it is the next point. For example, with
				// points 0, 5, 10 and RepeatCount 5, every point is kept.
				if (index - 1 > 0)
				{
					double[] pair = new double[2];
					pair[0] = value;
					pair[1] = (double)effect.pathPoints[index - 1];
					int digits = ShapeLayoutHelper.MaxSignificantDigits(pair);
					if (Math.Abs(ShapeLayoutHelper.RoundDifference(value, (double)effect.pathPoints[index - 1])) != Math.Round(effect.RepeatCount(), digits))
					{
						continue;
					}
				}
				else if (index + 1 < effect.pathPoints.Count)
				{
					double[] pair = new double[2];
					pair[0] = value;
					pair[1] = (double)effect.pathPoints[index + 1];
					int digits = ShapeLayoutHelper.MaxSignificantDigits(pair);
					if (Math.Abs(ShapeLayoutHelper.RoundDifference(value, (double)effect.pathPoints[index + 1])) != Math.Round(effect.RepeatCount(), digits))
					{
						continue;
					}
				}
				// Example: StartOffset 100, MoveDistance 0, bounds.X 10, Width 200 and value 25
				// give 10 + 75/100*200 = 160.
				float x = (float)(bounds.X + (effect.StartOffset() - value) / (effect.StartOffset() - effect.MoveDistance()) * bounds.Width);
				// When pointCount is 0 no text is drawn, but the guide line below still is.
				if (effect.pointCount != 0)
				{
					// The replaced numberFormat is never reset, so it carries over to every later
					// point.
					if (LabelFormatter.pyf(symbols))
					{
						value /= 100d;
						numberFormat = AnimationEffectCollection.b("", 9);
					}
					string text;
					Color color = format.ForeColor();
					// Scales the value by a power of ten taken from the label position's integer
					// member.
					value *= Math.Pow(10d, (double)(int)effect.MotionPath().__nef2d127de37b942baad06145());
					if (useSequenceFormat)
					{
						text = TextBlockRenderer.FormatCellValue((object)value, numberFormat, linked);
						color = TextBlockRenderer.ParseColorOrDefault((object)value, numberFormat, color);
					}
					else
					{
						text = FormatCellValue(effect, (object)value);
						color = TextBlockRenderer.ParseColorOrDefault((object)value, format.Caption(), color);
					}
					// The label cell is centred on x, scaleX wide and scaleY minus padding tall,
					// starting at top.
					RectangleF labelRect = new RectangleF(x - halfWidth, top, effect.scaleX, effect.scaleY - padding);
					DrawRotatedText(context, Rectangle.Round(labelRect), text, format.__nef2d127de37b942baad06145(), format.GetDefaultSpacing(), color, TextAlignment.Center, TextAlignment.Center);
				}
				DrawGuideLine(context, effect, reversed, x, position, bounds);
			}
		}
		else
		{
			for (int index = 0; index < effect.pathPoints.Count; index++)
			{
				double value = (double)effect.pathPoints[index];
				if (index - 1 > 0)
				{
					double[] pair = new double[2];
					pair[0] = value;
					pair[1] = (double)effect.pathPoints[index - 1];
					int digits = ShapeLayoutHelper.MaxSignificantDigits(pair);
					if (Math.Abs(ShapeLayoutHelper.RoundDifference(value, (double)effect.pathPoints[index - 1])) != Math.Round(effect.RepeatCount(), digits))
					{
						continue;
					}
				}
				else if (index + 1 < effect.pathPoints.Count)
				{
					double[] pair = new double[2];
					pair[0] = value;
					pair[1] = (double)effect.pathPoints[index + 1];
					int digits = ShapeLayoutHelper.MaxSignificantDigits(pair);
					if (Math.Abs(ShapeLayoutHelper.RoundDifference(value, (double)effect.pathPoints[index + 1])) != Math.Round(effect.RepeatCount(), digits))
					{
						continue;
					}
				}
				// Here MoveDistance maps to bounds.X; with the same numbers as the looping case,
				// value 25 gives 10 + 25/100*200 = 60.
				float x = (float)(bounds.X + (value - effect.MoveDistance()) / (effect.StartOffset() - effect.MoveDistance()) * bounds.Width);
				if (effect.pointCount != 0)
				{
					if (LabelFormatter.pyf(symbols))
					{
						value /= 100d;
						numberFormat = AnimationEffectCollection.b("", 9);
					}
					string text;
					Color color = format.ForeColor();
					value *= Math.Pow(10d, (double)(int)effect.MotionPath().__nef2d127de37b942baad06145());
					if (useSequenceFormat)
					{
						text = TextBlockRenderer.FormatCellValue((object)value, numberFormat, linked);
						color = TextBlockRenderer.ParseColorOrDefault((object)value, numberFormat, color);
					}
					else
					{
						text = FormatCellValue(effect, (object)value);
						color = TextBlockRenderer.ParseColorOrDefault((object)value, format.Caption(), color);
					}
					RectangleF labelRect = new RectangleF(x - halfWidth, top, effect.scaleX, effect.scaleY - padding);
					DrawRotatedText(context, Rectangle.Round(labelRect), text, format.__nef2d127de37b942baad06145(), format.GetDefaultSpacing(), color, TextAlignment.Center, TextAlignment.Center);
				}
				DrawGuideLine(context, effect, reversed, x, position, bounds);
			}
		}
		// Ticks are drawn after all labels, and then the labelPosition member is called last.
		PlaceAxisTicks(context, effect, reversed, position, (float)bounds.X, (float)bounds.Right, bounds);
		labelPosition.__n6b86b273ff34fce19d6b804e();
	}

	private static void PlaceAxisTicks(RenderContext context, AnimationEffect6 effect, bool reversed, float position, float start, float end, Rectangle bounds)
	{
		// With mode None no ticks are drawn and FindAncestorFrame is never called.
		if (effect.RestartMode() == Alignment6.None)
		{
			return;
		}
		AnimationEffect6 frame = FindAncestorFrame(effect);
		bool drawUp = false;
		bool drawDown = false;
		Alignment6 mode = effect.RestartMode();
		// Cross draws both sides. Inside draws up unless reversed, and Outside draws down unless
		// reversed. A set needsRefresh on the ancestor frame swaps each of these, and any other
		// mode leaves both flags false, so the loop runs without drawing.
		switch (mode)
		{
		case Alignment6.Cross:
			drawUp = true;
			drawDown = true;
			break;
		case Alignment6.Inside:
			drawUp = true;
			if (reversed)
			{
				drawUp = false;
				drawDown = true;
			}
			if (frame.needsRefresh)
			{
				if (reversed)
				{
					drawUp = true;
					drawDown = false;
				}
				else
				{
					drawUp = false;
					drawDown = true;
				}
			}
			break;
		case Alignment6.Outside:
			drawDown = true;
			if (reversed)
			{
				drawDown = false;
				drawUp = true;
			}
			if (frame.needsRefresh)
			{
				if (reversed)
				{
					drawUp = false;
					drawDown = true;
				}
				else
				{
					drawUp = true;
					drawDown = false;
				}
			}
			break;
		}
		// The step is EndOffset as a fraction of the value range, times the pixel span; EndOffset
		// 20, range 100 and span 200 give 40.
		float step = (float)(effect.EndOffset() / (effect.StartOffset() - effect.MoveDistance()) * (end - start));
		float origin;
		// Looping starts at the right end and walks left with a negative step.
		if (effect.IsLooping())
		{
			origin = end;
			step = -step;
		}
		else
		{
			origin = start;
		}
		float current = origin;
		float length = ScaleByZeroPointTwoEight(effect.KeyFrames().GetDefaultSpacing().Size);
		// The do-while always handles the origin, even when step is 0. It stops once step is 0 or
		// current leaves [start, end].
		do
		{
			if (drawUp)
			{
				effect.Timeline().wng(current, position, current, position - length);
			}
			if (drawDown)
			{
				effect.Timeline().wng(current, position, current, position + length);
			}
			current += step;
		}
		while (step != 0f && start <= current && current <= end);
	}
}
