/*
 * Measures and places the text labels along a chart axis. MeasureExtent formats every value of a
 * layout node and returns the largest extent that TextMeasure reports. ArrangeBounds splits the
 * axis line into equal slots and places a label box of the node's fixed size (ooy by ooz) at each
 * label it keeps. It then returns the integer rectangle that encloses all those boxes.
 * ArrangeBounds changes the node's orientation while it runs, so a Date node reads as Category
 * until the method restores it.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelRenderer
{
	/// <summary>
	/// Returns 0 when the node has no values, because the loop never runs and maxExtent keeps its
	/// start value.
	/// </summary>
	private static float MeasureExtent(RenderContext context, LayoutNode node, CellItem cell)
	{
		ChartSeries series = node.opz();
		ArrayList values = node.ope;
		TextStyle style = node.__ne7f6c011776e8db7cd330b54();
		string numberFormat = "";
		bool sourceLinked = false;
		bool useCategoryFormats = false;
		ArrayList categoryValues = series.agbe().aqqn();
		ArrayList[] categoryLevels = series.agbe().aqqr();
		// Per-category formats apply only when the category list has entries and either the style
		// flag is set or category levels exist.
		if (style.__n4e07408562bedb8b60ce05c1() && categoryValues.Count > 0)
		{
			useCategoryFormats = true;
		}
		if (categoryLevels != null && categoryLevels.Length > 0 && categoryValues.Count > 0)
		{
			useCategoryFormats = true;
		}
		float maxExtent = 0f;
		for (int index = 0; index < values.Count; index++)
		{
			string text;
			// When oqa() is nonzero, or no per-category formats apply, the text comes from
			// FormatCellText. Otherwise each value takes the format and source-linked flag stored
			// at the same index in the category list.
			if (node.oqa() != 0 || !useCategoryFormats)
			{
				text = FormatCellText(node, values[index]);
			}
			else
			{
				if (index < categoryValues.Count)
				{
					numberFormat = ((CellValue3)categoryValues[index]).__nd4735e3a265e16eee03f5971();
					sourceLinked = ((CellValue3)categoryValues[index]).__n6b86b273ff34fce19d6b804e();
				}
				else
				{
					// Values past the end of the category list fall back to an empty format that
					// is not source-linked.
					numberFormat = "";
					sourceLinked = false;
				}
				text = TextFormatter2.azyl(node.opz().__n02d20bbd7e394ad5999a4ceb(), values[index], numberFormat, sourceLinked);
			}
			float extent = TextMeasure.mkh(context, text, style.__n19581e27de7ced00ff1ce50b());
			if (extent > maxExtent)
			{
				maxExtent = extent;
			}
		}
		return maxExtent;
	}

	internal static Rectangle ArrangeBounds(RenderContext context, LayoutNode node, int pointCount, bool isVertical)
	{
		// The value list is cloned, so this method never changes the node's own list.
		ArrayList values = (ArrayList)node.ope.Clone();
		ChartSeries series = node.opz();
		bool isCategoryAxis = true;
		PointF[] line;
		if (node.oqa() != 0)
		{
			line = GeometryHelper.aqpz(series);
			isCategoryAxis = false;
		}
		else
		{
			line = GeometryHelper.aqpy(series);
		}
		bool isDateAxis = false;
		// A date axis is measured once as a plain category axis; the node's orientation is
		// switched here and switched back before the method returns.
		if (isCategoryAxis && node.__n4e07408562bedb8b60ce05c1() == Orientation3.Date)
		{
			isDateAxis = true;
			node.__nd4735e3a265e16eee03f5971(false);
			node.__n4e07408562bedb8b60ce05c1(Orientation3.Category);
		}
		LayoutNode crossAxis = series.agbg();
		double maximum = crossAxis.oqf();
		double minimum = crossAxis.oqg();
		double crossesAt = crossAxis.__nd4735e3a265e16eee03f5971();
		bool crossesAtEdge = false;
		// crossesAtEdge records whether these two cross-axis values are equal. It is read further
		// down to decide whether labels may be placed on the other side of the line.
		if (crossAxis.__nf5ca38f748a1d6eaf726b8a4() == crossAxis.__n5f9c4ab08cac7457e9111a30())
		{
			crossesAtEdge = true;
		}
		// Turns the crossing point into a distance from one end of the cross axis, counted from
		// the maximum or the minimum depending on the flag.
		if (crossAxis.__n2c624232cdd221771294dfbb())
		{
			crossesAt = maximum - crossesAt;
		}
		else
		{
			crossesAt -= minimum;
		}
		// The distance becomes pixels along hkc(). For example, min 0, max 100, crossing at 25 and
		// hkc() of 200 give 25 / 100 * 200 = 50.
		int offset = (int)(crossesAt / (maximum - minimum) * series.agbk().hkc());
		if (node.__n6f4b6612125fb3a0daecd279() == AxisKind2.Value)
		{
			line[0].Y -= offset;
			line[1].Y -= offset;
		}
		float spacing = node.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
		bool betweenTicks = node.__n5feceb66ffc86f38d952786c() || series.__ne29c9c180c6279b0b02abd6a();
		int count = 0;
		// count is the number of equal slots the axis line is cut into. A value of 0 is raised to
		// 1 in the date and non-between-tick cases.
		if (!isCategoryAxis)
		{
			count = values.Count;
		}
		else if (isDateAxis)
		{
			int firstDate = (int)series.agaz().__nb17ef6d19c7a5b1ee83b907c();
			int lastDate = (int)series.agaz().__nf5ca38f748a1d6eaf726b8a4();
			DateUnit unit = node.__n86e50149658661312a9e0b35();
			if (betweenTicks)
			{
				// With betweenTicks, both end dates get a slot, hence the +1.
				count = GetDateDifference(unit, firstDate, lastDate, node.opz().__n7a61b53701befdae0eeeffae()) + 1;
			}
			else
			{
				count = GetDateDifference(unit, firstDate, lastDate, node.opz().__n7a61b53701befdae0eeeffae());
				if (count == 0)
				{
					count = 1;
				}
			}
		}
		else if (betweenTicks)
		{
			count = pointCount;
		}
		else
		{
			// Without betweenTicks, labels sit on ticks, so n points span n - 1 gaps; for example,
			// 5 points give 4 slots.
			count = pointCount - 1;
			if (count == 0)
			{
				count = 1;
			}
		}
		float stepX = (line[1].X - line[0].X) / count;
		float stepY = (line[1].Y - line[0].Y) / count;
		if (isCategoryAxis && isVertical)
		{
			stepX = 0f;
			// Vertical category axes step only along Y, by the hkc() length divided evenly among
			// the slots.
			stepY = (float)(series.agbk().hkc() / count);
		}
		double angle;
		// Comparing X values first avoids dividing by zero in the slope. Atan of the absolute
		// slope keeps the angle between 0 and π/2.
		if (line[1].X == line[0].X)
		{
			angle = Math.PI / 2;
		}
		else
		{
			angle = Math.Atan((double)Math.Abs((line[0].Y - line[1].Y) / (line[1].X - line[0].X)));
		}
		int degrees = MathHelper3.axac(angle * 180d / Math.PI);
		bool nearlyFlat = false;
		// At or below the awzy threshold in degrees, a sloped line uses the same simple placement
		// as a flat one.
		if (degrees <= MathHelper3.awzy)
		{
			nearlyFlat = true;
		}
		ArrayList labelBounds = new ArrayList();
		for (int index = 0; index < values.Count; index++)
		{
			int position = index;
			// With the flag set, positions are counted from the far end. This changes which labels
			// the interval keeps, but each box is still placed by index.
			if (node.__n2c624232cdd221771294dfbb())
			{
				position = values.Count - 1 - index;
			}
			if (node.__n6f4b6612125fb3a0daecd279() == AxisKind2.Series)
			{
				continue;
			}
			// Keeps only every n-th label; for example, an interval of 3 keeps positions 0, 3, 6
			// and so on.
			if (position % node.__n535fa30d7e25dd8a49f15367() != 0)
			{
				continue;
			}
			RectangleF box = RectangleF.Empty;
			// Center of the slot at this index along X.
			float center = line[0].X + index * stepX + stepX / 2f;
			if (series.__n59e19706d51d39f66711c265() >= 0)
			{
				if (line[0].Y == line[1].Y)
				{
					box.X = center - node.ooy / 2f;
					box.Y = line[0].Y + spacing;
					// On ticks, the box moves back half a step, so it centers on the slot edge
					// rather than its middle.
					if (!betweenTicks)
					{
						box.X -= stepX / 2f;
					}
					box.Width = node.ooy;
					box.Height = node.ooz;
				}
				else if (nearlyFlat)
				{
					box.X = center - node.ooy / 2f;
					box.Y = line[0].Y + index * stepY + stepY / 2f;
					box.Y += spacing;
					box.Width = node.ooy;
					box.Height = node.ooz;
					if (!betweenTicks)
					{
						box.X -= stepX / 2f;
						box.Y -= stepY / 2f;
					}
				}
				else
				{
					// On steep lines, shift is the horizontal gap that keeps the box's vertical
					// middle clear of the line, plus the spacing measured along the slope. The
					// signs of the two steps decide which side of the line the box goes on.
					float shift = (float)(node.ooz / 2f / Math.Tan(angle) + spacing / Math.Sin(angle));
					if (stepX > 0f && stepY > 0f)
					{
						box.X = center - shift - node.ooy;
					}
					else if (stepX < 0f && stepY > 0f)
					{
						box.X = center + shift;
					}
					else if (stepX < 0f && stepY < 0f)
					{
						box.X = center - shift - node.ooy;
					}
					else
					{
						box.X = center + shift;
					}
					box.Y = line[0].Y + index * stepY + stepY / 2f - node.ooz / 2f;
					box.Width = node.ooy;
					box.Height = node.ooz;
					if (!betweenTicks)
					{
						box.X -= stepX / 2f;
						box.Y -= stepY / 2f;
					}
				}
			}
			else if (!crossesAtEdge && node.__n6f4b6612125fb3a0daecd279() == AxisKind2.Value)
			{
				// Same placement mirrored above the line: the box's height and the spacing are
				// subtracted from Y.
				if (line[0].Y == line[1].Y)
				{
					box.X = center - node.ooy / 2f;
					box.Y = line[0].Y - node.ooz - spacing;
					if (!betweenTicks)
					{
						box.X -= stepX / 2f;
					}
					box.Width = node.ooy;
					box.Height = node.ooz;
				}
				else if (nearlyFlat)
				{
					box.X = center - node.ooy / 2f;
					box.Y = line[0].Y + index * stepY + stepY / 2f;
					box.Y -= spacing;
					box.Y -= node.ooz;
					box.Width = node.ooy;
					box.Height = node.ooz;
					if (!betweenTicks)
					{
						box.X -= stepX / 2f;
						box.Y -= stepY / 2f;
					}
				}
				else
				{
					float shift = (float)(node.ooz / 2f / Math.Tan(angle) + spacing / Math.Sin(angle));
					if (stepX > 0f && stepY < 0f)
					{
						box.X = center - shift - node.ooy;
					}
					else if (stepX < 0f && stepY < 0f)
					{
						box.X = center + shift;
					}
					else if (stepX < 0f && stepY > 0f)
					{
						box.X = center - shift - node.ooy;
					}
					else
					{
						box.X = center + shift;
					}
					box.Y = line[0].Y + index * stepY + stepY / 2f - node.ooz / 2f;
					box.Width = node.ooy;
					box.Height = node.ooz;
					if (!betweenTicks)
					{
						box.X -= stepX / 2f;
						box.Y -= stepY / 2f;
					}
				}
			}
			// Boxes from skipped branches stay empty and are left out of the union.
			if (!box.IsEmpty && box.Width > 0f && box.Height > 0f)
			{
				labelBounds.Add(box);
			}
		}
		Rectangle result = Rectangle.Empty;
		// Grows the union in integer pixels, truncating each float. Growing left or up widens the
		// rectangle first, so that the later right and bottom checks compare against the moved
		// edge. With no boxes, the result stays Rectangle.Empty.
		for (int index = 0; index < labelBounds.Count; index++)
		{
			RectangleF bounds = (RectangleF)labelBounds[index];
			if (result.IsEmpty)
			{
				result = new Rectangle((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
				continue;
			}
			if (bounds.X < result.X)
			{
				result.Width += (int)(result.X - bounds.X);
				result.X = (int)bounds.X;
			}
			if (bounds.Y < result.Y)
			{
				result.Height += (int)(result.Y - bounds.Y);
				result.Y = (int)bounds.Y;
			}
			if (bounds.Right > result.Right)
			{
				result.Width += (int)(bounds.Right - result.Right);
			}
			if (bounds.Bottom > result.Bottom)
			{
				result.Height += (int)(bounds.Bottom - result.Bottom);
			}
		}
		if (isDateAxis)
		{
			node.__n4e07408562bedb8b60ce05c1(Orientation3.Date);
		}
		return result;
	}
}
