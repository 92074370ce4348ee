/*
 * Draws a chart's vertical value axis: the axis line, a label and major tick mark for each axis
 * value that lies exactly one step from its neighbour, and evenly spaced minor tick marks.
 * DrawValueAxis takes the origin and axis height from the series, chooses the label side, maps
 * each value to a y coordinate, and calls DrawMajorTickMark for each kept value and
 * DrawMinorTickMarks once at the end. Both tick helpers compare the origin's x with the series'
 * hke value to decide which side of the line a tick extends to.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelRenderer
{
	internal static void DrawValueAxis(RenderContext context, LayoutNode node)
	{
		if (node.opz().agbf().afyx())
		{
			return;
		}
		ChartSeries series = node.opz();
		CellKind4 kind = series.__n6b51d431df5d7f141cbececc();
		FontInfo areaInfo = series.agbk();
		PointF origin = GeometryHelper.aqqa(series);
		// The axis line runs from the origin upward by the axis height hkc, so smaller y is higher
		// on the axis.
		LineRenderer.xgn(context, origin.X, origin.Y, origin.X, origin.Y - areaInfo.hkc(), node.oqc());
		TextStyle style = node.__ne7f6c011776e8db7cd330b54();
		CellItem cell = series.agbe().aqqq(0);
		DataPoint2 point = cell.mnd().oni(0);
		string numberFormat = point != null ? point.__n4523540f1504cd17100c4835() : "";
		bool sourceLinked = point != null && point.__n4ec9599fc203d176a301536c();
		bool useNumberFormat = false;
		if (style.__n4e07408562bedb8b60ce05c1() && point != null)
		{
			useNumberFormat = true;
		}
		float labelX = 0f;
		Alignment4 alignment = Alignment4.Right;
		// With the origin right of hke, labels sit to the right of the line and are left-aligned;
		// otherwise they sit to the left, one label width ooy back. Both sides are shifted out by
		// the same length used for major ticks.
		if (origin.X > series.agbk().hke())
		{
			alignment = Alignment4.Left;
			labelX = origin.X;
			labelX += node.__nef2d127de37b942baad06145();
		}
		else
		{
			labelX = origin.X - node.ooy;
			labelX -= node.__nef2d127de37b942baad06145();
		}
		ArrayList values = node.ope;
		// When the node flag is set, the bounds and step go through axad and each displayed value
		// goes back through axae, so spacing is measured in transformed units.
		double maximum = node.__n3fdba35f04dc8c462986c992() ? MathHelper3.axad(node.__nb17ef6d19c7a5b1ee83b907c()) : node.__nb17ef6d19c7a5b1ee83b907c();
		double minimum = node.__n3fdba35f04dc8c462986c992() ? MathHelper3.axad(node.__nf5ca38f748a1d6eaf726b8a4()) : node.__nf5ca38f748a1d6eaf726b8a4();
		double step = node.__n3fdba35f04dc8c462986c992() ? MathHelper3.axad(node.__n8527a891e224136950ff32ca()) : node.__n8527a891e224136950ff32ca();
		for (int index = 0; index < node.ope.Count; index++)
		{
			double value = (double)node.ope[index];
			double displayValue = node.__n3fdba35f04dc8c462986c992() ? MathHelper3.axae(value) : value;
			bool isOnStep;
			// Values at index 0 and 1 are compared with the next value, later ones with the
			// previous value. A lone value with no next neighbour counts as on-step.
			if (index - 1 > 0)
			{
				isOnStep = Math.Abs(MathHelper3.axaf(value, Convert.ToDouble(values[index - 1]))) == step;
			}
			else
			{
				isOnStep = index + 1 >= values.Count || Math.Abs(MathHelper3.axaf(value, Convert.ToDouble(values[index + 1]))) == step;
			}
			if (!isOnStep)
			{
				continue;
			}
			// Position is the value's fraction of the range times the axis height, e.g. min 0, max
			// 100, value 25, height 200 gives 50.
			float position = (float)((value - minimum) / (maximum - minimum) * series.agbk().hkc());
			if (node.__n2c624232cdd221771294dfbb())
			{
				position = origin.Y - areaInfo.hkc() + position;
			}
			else
			{
				// Unreversed, the 50 from that example becomes origin.Y - 50, measured up from the
				// origin. Reversed, it is measured down from the top.
				position = origin.Y - position;
			}
			// Only the label depends on this kind; the major tick below is drawn either way.
			if (node.__n6f4b6612125fb3a0daecd279() != AxisKind2.None)
			{
				if (AxisScaleCalculator.IsSeparatorKind(kind))
				{
					// Separator kinds show the value divided by 100 with a replacement format
					// string.
					displayValue /= 100d;
					numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
				}
				string text = "";
				if (!node.__n3fdba35f04dc8c462986c992())
				{
					displayValue = displayValue * Math.Pow(10d, (int)node.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
				}
				Color color = style.__n6b86b273ff34fce19d6b804e();
				if (useNumberFormat)
				{
					text = TextFormatter2.azyl(node.opz().__n02d20bbd7e394ad5999a4ceb(), (object)displayValue, numberFormat, sourceLinked);
					color = TextFormatter2.azyl((object)displayValue, numberFormat, color);
				}
				else
				{
					text = FormatCellText(node, displayValue);
					color = TextFormatter2.azyl((object)displayValue, style.__nd4735e3a265e16eee03f5971(), color);
				}
				// The label box is ooy wide and ooz high, centred vertically on the value's
				// position.
				RectangleF bounds = new RectangleF(labelX, position - node.ooz / 2f, node.ooy, node.ooz);
				DrawAlignedText(context, Rectangle.Round(bounds), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), color, alignment, Alignment4.Center);
			}
			DrawMajorTickMark(context, node, origin.X, position);
		}
		DrawMinorTickMarks(context, node, origin.X, origin.Y - areaInfo.hkc(), origin.Y);
	}

	private static void DrawMajorTickMark(RenderContext context, LayoutNode node, float x, float y)
	{
		if (node.__n3fdba35f04dc8c462986c992() == EdgeKind.None)
		{
			return;
		}
		if (!node.oqc().axbj())
		{
			return;
		}
		ChartSeries series = node.opz();
		series.agbk();
		bool drawRight = false;
		bool drawLeft = false;
		EdgeKind tickKind = node.__n3fdba35f04dc8c462986c992();
		// Cross draws both sides. Inside and Outside draw opposite sides, and both swap when x
		// lies beyond hke. Any other kind draws nothing.
		switch (tickKind)
		{
		case EdgeKind.Cross:
			drawRight = true;
			drawLeft = true;
			break;
		case EdgeKind.Inside:
			drawRight = true;
			if (x > series.agbk().hke())
			{
				drawRight = false;
				drawLeft = true;
			}
			break;
		case EdgeKind.Outside:
			drawLeft = true;
			if (x > series.agbk().hke())
			{
				drawLeft = false;
				drawRight = true;
			}
			break;
		}
		if (drawRight)
		{
			LineRenderer.xgn(context, x, y, x + node.__nef2d127de37b942baad06145(), y, node.oqc());
		}
		if (drawLeft)
		{
			LineRenderer.xgn(context, x - node.__nef2d127de37b942baad06145(), y, x, y, node.oqc());
		}
	}

	private static void DrawMinorTickMarks(RenderContext context, LayoutNode node, float x, float top, float bottom)
	{
		if (node.__n4523540f1504cd17100c4835() == EdgeKind.None)
		{
			return;
		}
		if (!node.oqc().axbj())
		{
			return;
		}
		ChartSeries series = node.opz();
		series.agbk();
		bool drawRight = false;
		bool drawLeft = false;
		EdgeKind tickKind = node.__n4523540f1504cd17100c4835();
		switch (tickKind)
		{
		case EdgeKind.Cross:
			drawRight = true;
			drawLeft = true;
			break;
		case EdgeKind.Inside:
			drawRight = true;
			if (x > series.agbk().hke())
			{
				drawRight = false;
				drawLeft = true;
			}
			break;
		case EdgeKind.Outside:
			drawLeft = true;
			if (x > series.agbk().hke())
			{
				drawLeft = false;
				drawRight = true;
			}
			break;
		}
		// Spacing in pixels is the minor unit's share of the range times the pixel height, e.g.
		// unit 5, range 0 to 100, height 200 gives 10.
		float step = (float)(node.__n4ec9599fc203d176a301536c() / (node.__nb17ef6d19c7a5b1ee83b907c() - node.__nf5ca38f748a1d6eaf726b8a4()) * (bottom - top));
		float start;
		// Reversed axes step down from the top; others step up from the bottom.
		if (node.__n2c624232cdd221771294dfbb())
		{
			start = top;
		}
		else
		{
			start = bottom;
			step = -step;
		}
		float position = start;
		// The first mark is always drawn. A zero step stops after it, and otherwise the loop ends
		// once the position leaves the top-to-bottom span.
		do
		{
			if (drawRight)
			{
				LineRenderer.xgn(context, x, position, x + node.oqj(), position, node.oqc());
			}
			if (drawLeft)
			{
				LineRenderer.xgn(context, x - node.oqj(), position, x, position, node.oqc());
			}
			position += step;
		}
		while (step != 0 && top <= position && position <= bottom);
	}
}
