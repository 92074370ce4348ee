/*
 * Draws a vertical value axis into a RenderContext: the axis line, a column of value labels, a
 * tick at each labelled value and a second evenly spaced set of ticks over the whole span.
 * DrawParagraph picks the label column from axis.twn, walks axis.twm upward or downward, maps each
 * value to a y between bounds.Y and bounds.Bottom, and calls the five-argument DrawTextRun per
 * value and the six-argument one once at the end. Both DrawTextRun overloads use the same rules,
 * from the tick kind, the opposite flag and style.twp, to decide which side of the axis line a
 * tick goes on. The shape engine's gqd rectangle and size are set along the way and then passed to
 * RenderCache.urk.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LayoutEngine
{
	internal static void DrawParagraph(RenderContext context, AxisRange axis, bool opposite, float position, Rectangle bounds, ChartSeries2 series)
	{
		// If GeometryHelper.CheckRectangleSize rejects the bounds, nothing is drawn and the shape
		// engine is not touched.
		if (GeometryHelper.CheckRectangleSize(bounds))
		{
			return;
		}
		int row = 2;
		SymbolSet symbols = series.TargetKind();
		TextFormat format = axis.__ne7f6c011776e8db7cd330b54();
		// Only the series' first data point supplies the number format and the linked flag.
		// Without a point they stay null and false, and useSourceFormat stays false.
		DataPoint point = series.Values2().hvu(0);
		string numberFormat = point != null ? point.__ne629fa6598d732768f7c726b() : null;
		bool linked = point != null && point.__nb17ef6d19c7a5b1ee83b907c();
		bool useSourceFormat = false;
		if (format.__n4e07408562bedb8b60ce05c1() && point != null)
		{
			useSourceFormat = true;
		}
		StrokeDrawing.DrawSegment(context, position, bounds.Y, position, bounds.Bottom, axis.txd());
		ShapeController shape = axis.__n4b227777d4dd1fc61c6f884f();
		TextAlignment alignment = TextAlignment.Right;
		float left = 0f;
		// The gap is twice the ScaleTo40Percent value of the font size, which is also the tick
		// length in the per-value DrawTextRun. It pads the label column and is subtracted from the
		// label width.
		float gap = 2f * ScaleTo40Percent(axis.__ne7f6c011776e8db7cd330b54().GetDefaultSpacing().Size);
		float halfHeight = axis.twh / 2f;
		// twn 1 puts labels left of the bounds, 2 puts them right of the bounds, and 3 puts them
		// beside the axis line on a side chosen by opposite. Any other twn leaves left at 0 and
		// gqd.X unchanged.
		if (axis.twn == 1)
		{
			left = bounds.X - axis.twg;
			shape.GetEngine().gqd.X = (int)left - shape.GetEngine().gqd.Width;
		}
		else if (axis.twn == 2)
		{
			alignment = TextAlignment.Left;
			left = bounds.Right;
			left += gap;
			shape.GetEngine().gqd.X = (int)(left + axis.twg);
		}
		else if (axis.twn == 3)
		{
			if (opposite)
			{
				alignment = TextAlignment.Left;
				left = position;
				left += gap;
				shape.GetEngine().gqd.X = (int)(left + axis.twg);
			}
			else
			{
				left = position - axis.twg;
				shape.GetEngine().gqd.X = (int)left - shape.GetEngine().gqd.Width;
			}
		}
		shape.GetEngine().gqd.Y = bounds.Y;
		ArrayList values = axis.twm;
		double maximum = axis.txg();
		double minimum = axis.txh();
		double interval = axis.txi();
		axis.txj();
		// This flag picks both the walk direction and the y mapping used for each value.
		if (axis.__n2c624232cdd221771294dfbb())
		{
			for (int index = 0; index < values.Count; index++)
			{
				double value = (double)values[index];
				double labelValue;
				if (axis.__n4fc82b26aecb47d2868c4efb())
				{
					labelValue = GeometryHelper.PowerOfTen(value);
				}
				else
				{
					labelValue = value;
				}
				// A value is labelled only if its rounded distance to a neighbour equals interval
				// exactly. Index 2 and above check the previous value; indices 0 and 1 check the
				// next one. For example, with values 0, 20, 40, 50 and interval 20, the 50 is
				// skipped. A single value is always kept.
				if (index - 1 > 0)
				{
					if (Math.Abs(GeometryHelper.RoundedDifference(value, (double)values[index - 1])) != interval)
					{
						continue;
					}
				}
				else if (index + 1 < values.Count)
				{
					if (Math.Abs(GeometryHelper.RoundedDifference(value, (double)values[index + 1])) != interval)
					{
						continue;
					}
				}
				// A value equal to the __nf5ca38… getter lands on bounds.Y, and y grows toward
				// bounds.Bottom as the value nears __nb17ef….
				float y = (float)(bounds.Y + (value - axis.__nf5ca38f748a1d6eaf726b8a4()) / (axis.__nb17ef6d19c7a5b1ee83b907c() - axis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height);
				// A twn of 0 draws no label, but the tick below is still drawn.
				if (axis.twn != 0)
				{
					if (ListHelper.ush(symbols))
					{
						// This divides the label by 100 and replaces numberFormat with a generated
						// one. The new format persists into later iterations.
						labelValue /= 100d;
						numberFormat = Spire.Presentation.Collections.AnimationEffectCollection.b("", row);
					}
					// Non-log labels are multiplied by 10 raised to the integer GetStatus of the
					// axis shape. Log labels skip this scaling.
					if (!axis.__n4fc82b26aecb47d2868c4efb())
					{
						labelValue = labelValue * Math.Pow(10d, (double)(int)axis.__n4b227777d4dd1fc61c6f884f().GetStatus());
					}
					string text;
					Color color = format.ForeColor();
					if (useSourceFormat)
					{
						text = TextLayoutHelper.FormatValue((object)labelValue, numberFormat, linked);
						color = TextLayoutHelper.ParseColorOrDefault((object)labelValue, numberFormat, color);
					}
					else
					{
						text = FormatCellValue(axis, (object)labelValue);
						color = TextLayoutHelper.ParseColorOrDefault((object)labelValue, format.Caption(), color);
					}
					// The label box starts at left, is centred vertically on the tick (y − twh/2),
					// and is twh high and twg − gap wide.
					RectangleF labelBounds = new RectangleF(left, y - halfHeight, axis.twg - gap, axis.twh);
					DrawRotatedText(context, Rectangle.Round(labelBounds), text, format.__nef2d127de37b942baad06145(), format.GetDefaultSpacing(), color, alignment, TextAlignment.Center);
				}
				DrawTextRun(context, axis, opposite, position, y);
			}
		}
		else
		{
			for (int index = values.Count - 1; index >= 0; index--)
			{
				double value = (double)values[index];
				double labelValue;
				if (axis.__n4fc82b26aecb47d2868c4efb())
				{
					labelValue = GeometryHelper.PowerOfTen(value);
				}
				else
				{
					labelValue = value;
				}
				if (index - 1 > 0)
				{
					if (Math.Abs(GeometryHelper.RoundedDifference(value, (double)values[index - 1])) != interval)
					{
						continue;
					}
				}
				else if (index + 1 < values.Count)
				{
					if (Math.Abs(GeometryHelper.RoundedDifference(value, (double)values[index + 1])) != interval)
					{
						continue;
					}
				}
				// The largest value goes at the top. For example, with bounds.Y = 100, Height =
				// 200, maximum 10, minimum 0 and value 7.5: y = 100 + 2.5/10·200 = 150.
				float y = (float)(bounds.Y + (maximum - value) / (maximum - minimum) * bounds.Height);
				if (axis.twn != 0)
				{
					if (ListHelper.ush(symbols))
					{
						labelValue /= 100d;
						numberFormat = Spire.Presentation.Collections.AnimationEffectCollection.b("", row);
					}
					if (!axis.__n4fc82b26aecb47d2868c4efb())
					{
						labelValue = labelValue * Math.Pow(10d, (double)(int)axis.__n4b227777d4dd1fc61c6f884f().GetStatus());
					}
					string text;
					Color color = format.ForeColor();
					if (useSourceFormat)
					{
						text = TextLayoutHelper.FormatValue((object)labelValue, numberFormat, linked);
						color = TextLayoutHelper.ParseColorOrDefault((object)labelValue, numberFormat, color);
					}
					else
					{
						text = FormatCellValue(axis, (object)labelValue);
						color = TextLayoutHelper.ParseColorOrDefault((object)labelValue, format.Caption(), color);
					}
					RectangleF labelBounds = new RectangleF(left, y - halfHeight, axis.twg - gap, axis.twh);
					DrawRotatedText(context, Rectangle.Round(labelBounds), text, format.__nef2d127de37b942baad06145(), format.GetDefaultSpacing(), color, alignment, TextAlignment.Center);
				}
				DrawTextRun(context, axis, opposite, position, y);
			}
		}
		// The evenly stepped ticks over the full height are drawn once, after all the labels.
		DrawTextRun(context, axis, opposite, position, (float)bounds.Y, (float)bounds.Bottom);
		// The shape engine takes the size of the plot bounds before being handed to
		// RenderCache.urk.
		shape.GetEngine().__n4b227777d4dd1fc61c6f884f(bounds.Width);
		shape.GetEngine().__n5feceb66ffc86f38d952786c(bounds.Height);
		RenderCache.urk(axis.txb(), shape);
	}

	private static void DrawTextRun(RenderContext context, AxisRange axis, bool opposite, float position, float y)
	{
		AxisRange style = ResolveStyle(axis);
		bool drawRight = false;
		bool drawLeft = false;
		Alignment6 tickMark = axis.__n3fdba35f04dc8c462986c992();
		// Cross draws both sides. Inside defaults to the right and Outside to the left, and
		// opposite swaps the side. style.twp then reverses the result again. Any other kind draws
		// nothing.
		switch (tickMark)
		{
			case Alignment6.Cross:
				drawRight = true;
				drawLeft = true;
				break;
			case Alignment6.Inside:
				drawRight = true;
				if (opposite)
				{
					drawRight = false;
					drawLeft = true;
				}
				if (style.twp)
				{
					if (opposite)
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
			case Alignment6.Outside:
				drawLeft = true;
				if (opposite)
				{
					drawLeft = false;
					drawRight = true;
				}
				if (style.twp)
				{
					if (opposite)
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
		float length = ScaleTo40Percent(axis.__ne7f6c011776e8db7cd330b54().GetDefaultSpacing().Size);
		if (drawRight)
		{
			StrokeDrawing.DrawSegment(context, position, y, position + length, y, axis.txd());
		}
		if (drawLeft)
		{
			StrokeDrawing.DrawSegment(context, position - length, y, position, y, axis.txd());
		}
	}

	private static void DrawTextRun(RenderContext context, AxisRange axis, bool opposite, float position, float start, float end)
	{
		// Unlike the per-value overload, a None kind returns before ResolveStyle is called.
		if (axis.__n4523540f1504cd17100c4835() == Alignment6.None)
		{
			return;
		}
		AxisRange style = ResolveStyle(axis);
		bool drawRight = false;
		bool drawLeft = false;
		Alignment6 tickMark = axis.__n4523540f1504cd17100c4835();
		switch (tickMark)
		{
			case Alignment6.Cross:
				drawRight = true;
				drawLeft = true;
				break;
			case Alignment6.Inside:
				drawRight = true;
				if (opposite)
				{
					drawRight = false;
					drawLeft = true;
				}
				if (style.twp)
				{
					if (opposite)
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
			case Alignment6.Outside:
				drawLeft = true;
				if (opposite)
				{
					drawLeft = false;
					drawRight = true;
				}
				if (style.twp)
				{
					if (opposite)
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
		// The step converts the __n4ec… getter from value units to pixels. For example, a getter
		// value of 2 over a range of 10 and a span of 200 gives step 40.
		float step = (float)(axis.__n4ec9599fc203d176a301536c() / (axis.__nb17ef6d19c7a5b1ee83b907c() - axis.__nf5ca38f748a1d6eaf726b8a4()) * (end - start));
		float first;
		// When not ascending, ticks start at end and move upward with a negative step.
		if (axis.__n2c624232cdd221771294dfbb())
		{
			first = start;
		}
		else
		{
			first = end;
			step = -step;
		}
		float y = first;
		float length = ScaleTo28Percent(axis.__ne7f6c011776e8db7cd330b54().GetDefaultSpacing().Size);
		// The first tick is drawn before any test, so at least one is drawn. The loop stops when
		// step is 0 or y leaves [start, end]. For example, with start 100, end 300 and step 40,
		// ticks fall at 100, 140 … 300.
		do
		{
			if (drawRight)
			{
				StrokeDrawing.DrawSegment(context, position, y, position + length, y, axis.txd());
			}
			if (drawLeft)
			{
				StrokeDrawing.DrawSegment(context, position - length, y, position, y, axis.txd());
			}
			y += step;
		}
		while (step != 0f && start <= y && y <= end);
	}
}
