/*
 * Computes the screen corner points of one bar series, and of the series stacked just before it,
 * so that connector lines can be drawn between them. Axes and categories come from the primary or
 * the secondary scale, chosen by the mode. Each category gets a horizontal slot, and each bar top
 * is placed from the stacked total of its value. The points are collected one row per series, and
 * DrawConnectors receives these rows together with the result list that is returned.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout {
	private static ArrayList BuildSeriesRows(RenderContext context, LayoutContext layout, ChartData data, Rectangle bounds, float baseline, ScaleMode mode)
	{
		ArrayList result = new ArrayList();
		TokenKind kind = TokenKind.Bar;
		SeriesCollection seriesList = layout.GetSeries();
		_ = seriesList.Count;
		// If the layout holds no bar series for this scale, the empty list is returned at once.
		ChartData first = layout.GetSeries().Find(mode, kind);
		if (first == null)
		{
			return result;
		}

		AxisRange categoryAxis;
		AxisRange valueAxis;
		ArrayList categories;
		if (mode != ScaleMode.Secondary)
		{
			categoryAxis = layout.GetCategoryAxis();
			valueAxis = layout.GetValueAxis();
			categories = ArrangeLayoutHelper.FlattenNodes((IList)layout.GetSeries().GetCategories(), layout.UsesTimeScale());
		}
		else
		{
			categoryAxis = layout.GetSecondaryCategoryAxis();
			valueAxis = layout.GetSecondaryValueAxis();
			categories = ArrangeLayoutHelper.FlattenNodes((IList)layout.GetSeries().GetSecondaryCategories(), layout.UsesTimeScale());
		}

		// The zero line lies max/(max-min) of the height from the top, or from the bottom when the
		// axis is reversed. For example, max 100, min -50 and height 300 put it 200 pixels down.
		float zeroY = 0f;
		if (valueAxis.IsReversed())
		{
			zeroY = bounds.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
		}
		else
		{
			zeroY = bounds.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
		}

		valueAxis.GetMinimum();
		valueAxis.GetMaximum();
		bool showLines = first.HasSeriesLines();
		ValueList values = first.GetValues();
		int categoryCount = categories.Count;
		ScaleInfo scale = categoryAxis.GetScale();
		int minimum = (int)categoryAxis.GetMinimum();
		int maximum = (int)categoryAxis.GetMaximum();
		int slotCount = 0;
		// Placing points between categories needs one extra slot. Otherwise at least one slot is
		// kept so that the width division below has a nonzero divisor.
		if (categoryAxis.IsBetweenCategories() || layout.IsBetweenCategories())
		{
			slotCount = Arithmetic.CountUnits(scale, maximum, minimum, layout.UsesTimeScale()) + 1;
		}
		else
		{
			slotCount = Arithmetic.CountUnits(scale, maximum, minimum, layout.UsesTimeScale());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}

		double slotWidth = (double)bounds.Width / (double)slotCount;
		ArrayList rows = new ArrayList();
		IList stacked = seriesList.Find(mode, new TokenKind[] { kind });
		ArrayList seriesRows = new ArrayList();
		// Only the series just before data in the stacking order, if there is one, and data itself
		// are processed. The position also tells how many stacked series lie below each of them.
		int position = seriesList.Find(data, mode, new TokenKind[] { kind });
		ChartData previous = null;
		if (position > 0)
		{
			previous = seriesList.Find(position - 1, mode, new TokenKind[] { kind });
		}
		if (previous != null)
		{
			seriesRows.Add(previous);
		}
		seriesRows.Add(data);

		for (int id = 0; id < seriesRows.Count; id++)
		{
			ChartData current = (ChartData)seriesRows[id];
			int stackCount = seriesList.Find(current, mode, new TokenKind[] { kind });
			int index = current.GetIndex();
			ArrayList row = new ArrayList();
			for (int on = 0; on < categoryCount; on++)
			{
				DataPoint2 point = seriesList.Find(index).GetPoints().GetPoint(on);
				int category = int.Parse(categories[on].ToString());
				category = Arithmetic.Normalize(scale, category, layout.UsesTimeScale());
				int offset = Arithmetic.CountUnits(scale, category, minimum, layout.UsesTimeScale());
				// A between-categories axis centres the point in its slot. For example, with a
				// slot width of 100 and offset 2, x becomes 250.
				float x = (float)(slotWidth * offset);
				Arithmetic.CountUnits(scale, Arithmetic.Normalize(categoryAxis.GetScale(), categoryAxis.GetBaseUnit(), (int)categoryAxis.GetCrossValue(), category, layout.UsesTimeScale()), category, layout.UsesTimeScale());
				if (categoryAxis.IsBetweenCategories() || layout.IsBetweenCategories())
				{
					x += (float)(slotWidth / 2d);
				}

				float left = 0f;
				if (!categoryAxis.IsReversed())
				{
					left = bounds.X + x;
				}
				else
				{
					left = bounds.X + bounds.Width - x;
				}

				// A blank point takes the corner from the nearest earlier row that has a point at
				// this category, or falls back to the baseline. Under a reversed category axis,
				// the lookup index is mirrored so that it counts from the row's end.
				if (point == null || point.IsBlank())
				{
					PointF key = new PointF(left, baseline);
					int lowerIndex = categoryAxis.IsReversed() ? categoryCount - 1 - on : on;
					int previousRow = id;
					while (previousRow > 0)
					{
						if (((ArrayList)rows[previousRow - 1])[lowerIndex] == null)
						{
							previousRow--;
							continue;
						}
						key = (PointF)((ArrayList)rows[previousRow - 1])[lowerIndex];
						break;
					}
					InsertSorted(key, row);
					continue;
				}

				double value = point.GetValue();
				double total = value;
				// The values of the series stacked below at the same category are added to this
				// one, so the top marks the cumulative height.
				for (int col = 0; col < stackCount; col++)
				{
					DataPoint2 below = ((ChartData)stacked[col]).GetPoints().GetPoint(on);
					if (below != null)
					{
						total += below.GetValue();
					}
				}

				// For example, a total of 50 over a range of 150 with height 300 gives 100 pixels.
				// A positive total goes up from the zero line, and a total at or below zero goes
				// down; a reversed axis flips both directions.
				float top = (float)Math.Abs(total) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
				if (valueAxis.IsReversed())
				{
					top = total <= 0d ? zeroY - top : zeroY + top;
				}
				else
				{
					top = total <= 0d ? zeroY + top : zeroY - top;
				}

				PointF corner = new PointF(left, top);
				InsertSorted(corner, row);
				// Error bars are applied only to the requested series, not to the earlier series
				// used for stacking.
				if (current.Equals((object)data))
				{
					ChartAxis2 errorBars = data.GetErrorBars();
					double plus = 0d;
					double minus = 0d;
					float plusHeight = 0f;
					float minusHeight = 0f;
					if (errorBars != null)
					{
						switch (errorBars.GetAlignment())
						{
							case LabelAlignment.Custom:
								plus = errorBars.GetPlusValues().Count > on ? errorBars.Apply(errorBars.GetPlusValues()[on]) : 0d;
								minus = errorBars.GetMinusValues().Count > on ? errorBars.Apply(errorBars.GetMinusValues()[on]) : 0d;
								break;
							case LabelAlignment.Fixed:
								plus = errorBars.GetAmount();
								minus = plus;
								break;
							// The percentage is taken of this point's own value, not of the
							// stacked total. For example, 10 percent of 40 gives 4 in each
							// direction.
							case LabelAlignment.Percentage:
								plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
								minus = plus;
								break;
						}
						plusHeight = (float)plus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
						minusHeight = (float)minus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
						errorBars.Apply(corner, plusHeight, minusHeight);
					}
				}
			}
			rows.Add(row);
		}

		// The result list is not filled anywhere else in this method, so whatever it returns comes
		// from DrawConnectors.
		DrawConnectors(context, (IList)seriesRows, (IList)rows, baseline, showLines, values, result, categoryAxis, bounds);
		return result;
	}
}
