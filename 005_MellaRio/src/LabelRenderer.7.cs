/*
 * Draws a vertical axis whose integer values are spaced by date distance: the axis line, the value
 * labels, the tick marks and the short horizontal rules at minor steps. LayoutCells does the work.
 * It maps each value to a y position from its distance to the node's minimum, scaled so that the
 * minimum-to-maximum span fills the plot area's height. Rules are drawn through DrawAlignedRule,
 * which picks which side of the axis each one extends to. Per-value rules from the series can
 * replace a label's text and color, and the first match wins.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelRenderer
{
	/// <summary>
	/// Draws a horizontal segment of length node.oqj() at height y, running right of x ("after"),
	/// left of x ("before"), or both ways for HorizontalCombined. Leading draws right and Trailing
	/// draws left, flipped swaps the side, and target.oph swaps it again, so oph together with
	/// flipped gives back the unflipped side.
	/// </summary>
	private static void DrawAlignedRule(RenderContext context, LayoutNode node, bool flipped, float x, float y, Rectangle plotArea)
	{
		LayoutNode target;
		target = ResolveTarget(node);
		bool drawAfter = false;
		bool drawBefore = false;
		switch (node.__n4523540f1504cd17100c4835())
		{
		case EdgeKind.HorizontalCombined:
			drawAfter = true;
			drawBefore = true;
			break;
		case EdgeKind.Leading:
			drawAfter = true;
			if (flipped)
			{
				drawAfter = false;
				drawBefore = true;
			}
			if (target.oph)
			{
				if (flipped)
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
		case EdgeKind.Trailing:
			drawBefore = true;
			if (flipped)
			{
				drawBefore = false;
				drawAfter = true;
			}
			if (target.oph)
			{
				if (flipped)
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
			LineRenderer.xgn(context, x, y, x + node.oqj(), y, node.oqc());
		}
		if (drawBefore)
		{
			LineRenderer.xgn(context, x - node.oqj(), y, x, y, node.oqc());
		}
	}

	private static void LayoutCells(RenderContext context, LayoutNode node, bool flipped, float axisX, Rectangle plotArea)
	{
		System.Collections.ArrayList values = node.ope;
		ChartSeries series = node.opz();
		// The axis line always spans the full plot height, whatever opf is.
		LineRenderer.xgn(context, axisX, plotArea.Y, axisX, plotArea.Bottom, node.oqc());
		float labelX = 0f;
		float spacing = node.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
		Alignment4 alignment = Alignment4.Right;
		// opf picks where labels go: 1 puts them left of the plot, right-aligned; 2 right of the
		// plot, left-aligned; 3 beside the axis, on a side set by flipped. Any other value leaves
		// labelX at 0, and the label drawing below is skipped when opf is 0.
		if (node.opf == 1)
		{
			// Subtracting the label width ooy puts the label's right edge a spacing gap from the
			// plot's left edge.
			labelX = plotArea.X - node.ooy - spacing;
		}
		else if (node.opf == 2)
		{
			labelX = plotArea.Right + spacing;
			alignment = Alignment4.Left;
		}
		else if (node.opf == 3)
		{
			if (flipped)
			{
				labelX = axisX + spacing;
				alignment = Alignment4.Left;
			}
			else
			{
				labelX = axisX - spacing - node.ooy;
			}
		}
		TextStyle style = node.__ne7f6c011776e8db7cd330b54();
		System.Collections.ArrayList rules;
		System.Collections.ArrayList[] ruleSets;
		bool useRules;
		if ((int)node.oqa() == 0)
		{
			rules = series.agbe().aqqn();
			ruleSets = series.agbe().aqqr();
			useRules = series.agbe().aqqi;
		}
		else
		{
			rules = series.agbe().aqqp();
			ruleSets = series.agbe().aqqq();
			useRules = series.agbe().aqqj;
		}
		// Rules count only when the rule list is non-empty and either the style flag is set or
		// rule sets exist. useRules must also be true before any rule is applied.
		bool hasRules = false;
		if (style.__n4e07408562bedb8b60ce05c1() && rules.Count > 0)
		{
			hasRules = true;
		}
		if (ruleSets != null && ruleSets.Length > 0 && rules.Count > 0)
		{
			hasRules = true;
		}
		int maxValue = (int)node.__nb17ef6d19c7a5b1ee83b907c();
		int minValue = (int)node.__nf5ca38f748a1d6eaf726b8a4();
		DateUnit baseUnit = node.__n86e50149658661312a9e0b35();
		int unitCount;
		// In this branch one extra unit is added so each value gets a full slot. Otherwise a
		// zero-unit range is raised to 1, which keeps the division below away from zero.
		if (series.agaz().__n5feceb66ffc86f38d952786c() || series.__ne29c9c180c6279b0b02abd6a())
		{
			unitCount = GetDateDifference(baseUnit, maxValue, minValue, node.opz().__n7a61b53701befdae0eeeffae()) + 1;
		}
		else
		{
			unitCount = GetDateDifference(baseUnit, maxValue, minValue, node.opz().__n7a61b53701befdae0eeeffae());
			if (unitCount == 0)
			{
				unitCount = 1;
			}
		}
		// Example: a 300-pixel-high plot with unitCount 12 gives 25 pixels per unit.
		double unitHeight = (double)plotArea.Height / (double)unitCount;
		float labelY = 0f;
		float tickY;
		if (node.__n2c624232cdd221771294dfbb())
		{
			tickY = plotArea.Y;
		}
		else
		{
			tickY = plotArea.Y + plotArea.Height;
		}
		for (int index = 0; index < values.Count; index++)
		{
			// Each value is parsed from its text form, so it must read as an integer.
			int value = int.Parse(node.ope[index].ToString());
			int span = GetDateDifference(baseUnit, value, minValue, node.opz().__n7a61b53701befdae0eeeffae());
			float offset = (float)(unitHeight * span);
			// stepHeight is the pixel height from this value to the value one major interval
			// later. tickY moves by this amount before any tick is drawn, so ticks mark the end of
			// each interval, not its start.
			float stepHeight = (float)(unitHeight * GetDateDifference(baseUnit, AddDateInterval(node.__n86e50149658661312a9e0b35(), node.__ne629fa6598d732768f7c726b(), (int)node.__n8527a891e224136950ff32ca(), value, node.opz().__n7a61b53701befdae0eeeffae()), value, node.opz().__n7a61b53701befdae0eeeffae()));
			if (node.__n5feceb66ffc86f38d952786c() || series.__ne29c9c180c6279b0b02abd6a())
			{
				// Half a unit is added so that labels sit in the middle of their slot.
				offset += (float)(unitHeight / 2.0);
			}
			if (node.__n2c624232cdd221771294dfbb())
			{
				tickY += stepHeight;
				labelY = plotArea.Y + offset;
			}
			else
			{
				tickY -= stepHeight;
				labelY = plotArea.Y + plotArea.Height - offset;
			}
			// Subtracting half the label height ooz centers the label box on labelY.
			labelY -= node.ooz / 2f;
			// The label interval must be nonzero, since index is taken modulo it.
			if (node.opf != 0 && index % node.__n535fa30d7e25dd8a49f15367() == 0)
			{
				Color color = style.__n6b86b273ff34fce19d6b804e();
				string text = FormatCellText(node, node.ope[index]);
				color = TextFormatter2.azyl(node.ope[index], style.__nd4735e3a265e16eee03f5971(), color);
				if (hasRules && useRules)
				{
					foreach (CellValue3 rule in rules)
					{
						// The first rule whose value equals this cell's value sets the format and
						// color, and break stops the search there.
						if (AxisScaleCalculator.ToIntValue(rule.__n5feceb66ffc86f38d952786c(), series.__n7a61b53701befdae0eeeffae()) == System.Convert.ToInt32(node.ope[index]))
						{
							string format = rule.__nd4735e3a265e16eee03f5971();
							bool swap = rule.__n6b86b273ff34fce19d6b804e();
							text = TextFormatter2.azyl(node.opz().__n02d20bbd7e394ad5999a4ceb(), node.ope[index], format, swap);
							color = TextFormatter2.azyl(node.ope[index], format, color);
							break;
						}
					}
				}
				RectangleF bounds = new RectangleF(labelX, labelY, node.ooy, node.ooz);
				DrawAlignedText(context, Rectangle.Round(bounds), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), color, alignment, Alignment4.Center);
			}
			// The tick must fall inside the plot area, bounds included.
			if (index % node.__nb7a56873cd771f2c446d369b() == 0 && tickY >= plotArea.Y && tickY <= plotArea.Y + plotArea.Height)
			{
				DrawDecoration(context, node, flipped, axisX, tickY);
			}
		}
		float gridY;
		if (node.__n2c624232cdd221771294dfbb())
		{
			gridY = plotArea.Y;
		}
		else
		{
			gridY = plotArea.Y + plotArea.Height;
		}
		int current = minValue;
		// boundary holds the next major-interval point after minValue.
		int boundary = AddDateInterval(node.__n86e50149658661312a9e0b35(), node.__ne629fa6598d732768f7c726b(), (int)node.__n8527a891e224136950ff32ca(), minValue, node.opz().__n7a61b53701befdae0eeeffae());
		// Steps from minValue by the minor interval. A gridline is suppressed where it lands
		// exactly on a major boundary, so it is not drawn twice. The loop stops once gridY leaves
		// the plot area, or once a step adds no distance.
		do
		{
			bool drawGrid = true;
			int next = AddDateInterval(node.__n86e50149658661312a9e0b35(), node.__n9400f1b21cb527d7fa3d3eab(), (int)node.__n4ec9599fc203d176a301536c(), current, node.opz().__n7a61b53701befdae0eeeffae());
			// Example: with minor steps at 1, 2, 3 and a boundary at 3, rules are drawn at 1 and
			// 2, none at 3, and boundary moves on by one major interval.
			if (next == boundary)
			{
				drawGrid = false;
				boundary = AddDateInterval(node.__n86e50149658661312a9e0b35(), node.__ne629fa6598d732768f7c726b(), (int)node.__n8527a891e224136950ff32ca(), boundary, node.opz().__n7a61b53701befdae0eeeffae());
			}
			// If a minor step has passed the boundary, the boundary moves forward one major
			// interval.
			if (next >= boundary)
			{
				boundary = AddDateInterval(node.__n86e50149658661312a9e0b35(), node.__ne629fa6598d732768f7c726b(), (int)node.__n8527a891e224136950ff32ca(), boundary, node.opz().__n7a61b53701befdae0eeeffae());
			}
			float step = (float)(unitHeight * GetDateDifference(baseUnit, next, current, node.opz().__n7a61b53701befdae0eeeffae()));
			// A step of zero pixels would leave gridY fixed and loop forever, so the loop ends
			// here.
			if (step == 0f)
			{
				break;
			}
			if (node.__n2c624232cdd221771294dfbb())
			{
				gridY += step;
			}
			else
			{
				gridY -= step;
			}
			if (drawGrid && gridY >= plotArea.Y && gridY <= plotArea.Y + plotArea.Height)
			{
				DrawAlignedRule(context, node, flipped, axisX, gridY, plotArea);
			}
			current = next;
		}
		while (gridY >= plotArea.Y && gridY <= plotArea.Y + plotArea.Height);
	}
}
