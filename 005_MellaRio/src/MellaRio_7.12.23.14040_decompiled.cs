/*
 * Computes the rectangles for one horizontal bar series inside a plot area. It picks the primary
 * or secondary axis pair, splits the area's height into category slots, and places each bar within
 * its slot by series position, overlap and gap width. Bar width comes from the value's distance to
 * the base value. Error bars are handed to the element's error-bar renderer as points are visited,
 * and each kept bar is clipped to the bounds and returned as an entry of element index, point
 * index, rectangle and sign.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartRenderer
{
	private static ArrayList LayoutRows(ShapeContext context, ChartModel model, ChartElement element, Rectangle bounds, float origin, double baseValue)
	{
		AxisKind axisKind = element.GetAxisKind();
		CellType barType = CellType.Bar;
		AxisCollection axes = model.GetAxes();
		AxisScale categoryAxis;
		AxisScale valueAxis;
		int seriesCount;
		ArrayList categories;
		if (axisKind != AxisKind.Primary)
		{
			categoryAxis = model.GetSecondaryCategoryAxis();
			valueAxis = model.GetSecondaryValueAxis();
			seriesCount = axes.CountSeries(AxisKind.Secondary, CellType.Bar);
			categories = ArrayHelper2.ToList(model.GetAxes().GetSecondaryCategories(), model.GetCategoryMode());
		}
		else
		{
			categoryAxis = model.GetPrimaryCategoryAxis();
			valueAxis = model.GetPrimaryValueAxis();
			seriesCount = axes.CountSeries(AxisKind.Primary, CellType.Bar);
			categories = ArrayHelper2.ToList(model.GetAxes().GetPrimaryCategories(), model.GetCategoryMode());
		}

		// On a logarithmic axis the range ends and the base value are turned into scale values
		// before the width arithmetic.
		double maxValue = valueAxis.IsLogarithmic() ? valueAxis.ToScaleValue(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
		double minValue = valueAxis.IsLogarithmic() ? valueAxis.ToScaleValue(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
		baseValue = valueAxis.IsLogarithmic() ? valueAxis.ToScaleValue(baseValue) : baseValue;

		float overlap = element.GetOverlap() / 100f;
		float gapWidth = element.GetGapWidth() / 100f;
		ArrayList result = new ArrayList();
		int count = categories.Count;
		AxisInfo axisInfo = categoryAxis.GetAxisInfo();
		int firstCategory = (int)categoryAxis.GetMinimum();
		int lastCategory = (int)categoryAxis.GetMaximum();
		int slotCount;
		// Between-tick placement needs one more slot than the step count; otherwise the count is
		// forced to at least 1 so the division below cannot be by zero.
		if (categoryAxis.IsBetweenTickMarks() || model.IsAxisBetweenCategories())
		{
			slotCount = LayoutMath.CountSteps(axisInfo, lastCategory, firstCategory, model.GetCategoryMode()) + 1;
		}
		else
		{
			slotCount = LayoutMath.CountSteps(axisInfo, lastCategory, firstCategory, model.GetCategoryMode());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}

		double slotHeight = (double)bounds.Height / (double)slotCount;
		for (int index = 0; index < count; index++)
		{
			DataPoint point = element.GetPoints().GetAt(index);
			// A slot holds seriesCount bars, less the overlapped shares, plus one gap. Example:
			// slotHeight 100, 3 series, overlap 0, gap width 1.5 gives 100 / 4.5 ≈ 22.2 per bar
			// and a gap of about 33.3.
			float barHeight = (float)(slotHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
			float overlapHeight = barHeight * overlap;
			float gapHeight = barHeight * gapWidth;
			int categoryIndex = int.Parse(categories[index].ToString());
			categoryIndex = LayoutMath.NormalizeIndex(axisInfo, categoryIndex, model.GetCategoryMode());
			int slot = LayoutMath.CountSteps(axisInfo, categoryIndex, firstCategory, model.GetCategoryMode());
			float slotOffset = (float)(slotHeight * slot);
			if (!categoryAxis.IsBetweenTickMarks() && !model.IsAxisBetweenCategories())
			{
				// When categories sit on tick marks, the slot is centred on the tick by moving it
				// back half a slot.
				slotOffset -= (float)(slotHeight / 2d);
			}

			float top;
			if (!categoryAxis.IsReversed())
			{
				// Screen Y grows downward, so on a non-reversed axis the first slot is at the
				// bottom of the bounds.
				top = bounds.Y + bounds.Height - barHeight - slotOffset - gapHeight / 2f;
			}
			else
			{
				top = (float)(bounds.Y + slotOffset + gapHeight / 2f);
			}

			int seriesPosition = axes.IndexOf(element, axisKind, new CellType[] { barType });
			// If the element is not among this axis's bar series, the whole layout is dropped and
			// an empty list is returned.
			if (seriesPosition == -1)
			{
				return new ArrayList();
			}
			int elementIndex = element.GetIndex();
			if (!categoryAxis.IsReversed())
			{
				top -= seriesPosition * (barHeight - overlapHeight);
			}
			else
			{
				top += seriesPosition * (barHeight - overlapHeight);
			}

			if (point == null || point.IsEmpty())
			{
				continue;
			}

			double value = point.GetValue();
			// Width is signed. With base 0, value 5, range 10 and width 200, the result is -100,
			// which the code below turns into a 100-pixel bar to the right of origin on a
			// non-reversed axis.
			float width = (float)(baseValue - value) / (float)(maxValue - minValue) * bounds.Width;
			bool isZero = false;
			if (width == 0f)
			{
				isZero = true;
			}

			float left = origin;
			SeriesRenderer errorBars = element.GetErrorBars();
			PointF anchor = new PointF(origin, top + barHeight / 2f);
			double plus = 0d;
			double minus = 0d;
			float plusLength = 0f;
			float minusLength = 0f;
			if (errorBars != null)
			{
				switch (errorBars.GetStyle())
				{
				case BarStyle.Custom:
					// Custom lists shorter than the point count give 0 for the missing entries.
					plus = errorBars.GetPlusValues().Count > index ? errorBars.ParseValue(errorBars.GetPlusValues()[index]) : 0d;
					minus = errorBars.GetMinusValues().Count > index ? errorBars.ParseValue(errorBars.GetMinusValues()[index]) : 0d;
					break;
				case BarStyle.Fixed:
					plus = errorBars.GetAmount();
					minus = plus;
					break;
				case BarStyle.Percentage:
					plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
					minus = plus;
					break;
				}
				plusLength = (float)plus / (float)(maxValue - minValue) * bounds.Width;
				minusLength = (float)minus / (float)(maxValue - minValue) * bounds.Width;
				if (valueAxis.IsReversed())
				{
					anchor.X += width;
				}
				else
				{
					anchor.X -= width;
				}
				errorBars.AddErrorBar(anchor, plusLength, minusLength);
			}

			if (valueAxis.IsReversed())
			{
				if (width < 0f)
				{
					width = -width;
					left -= width;
				}
			}
			else if (width < 0f)
			{
				width = -width;
			}
			else
			{
				left -= width;
			}

			// One pixel is added to the width.
			RectangleF barRect = new RectangleF(left, top, width + 1f, barHeight);
			if (barRect.Y < bounds.Y)
			{
				barRect.Height -= bounds.Y - barRect.Y;
				barRect.Y = (float)bounds.Y;
			}
			if (barRect.Bottom > bounds.Bottom + 1)
			{
				barRect.Height -= barRect.Bottom - bounds.Bottom;
			}
			// Bars lying wholly to the left or right of the bounds are skipped.
			if (!(barRect.Right >= bounds.X) || !(barRect.Left <= bounds.Right))
			{
				continue;
			}
			if (barRect.X < bounds.X)
			{
				barRect.Width -= bounds.X - barRect.X;
				barRect.X = (float)bounds.X;
			}
			else if (barRect.Right > bounds.Right)
			{
				barRect.Width -= barRect.Right - bounds.Right;
			}
			// Bars clipped to less than about a third of their height are dropped.
			if (!(barRect.Height + 1f >= (barHeight - 1f) / 3f))
			{
				continue;
			}

			if (!isZero)
			{
				ApplyCellPadding(context, point, barRect, origin, valueAxis);
			}

			object[] entry = new object[4];
			bool isPositive;
			// A bar starting left of origin counts as negative; a zero value takes its sign from
			// the axis direction.
			if (barRect.X < origin)
			{
				isPositive = false;
			}
			else if (value != 0d)
			{
				isPositive = true;
			}
			else
			{
				isPositive = !valueAxis.IsReversed();
			}
			entry[0] = elementIndex;
			entry[1] = index;
			entry[2] = barRect;
			entry[3] = isPositive;
			result.Add(entry);
		}
		return result;
	}
}
