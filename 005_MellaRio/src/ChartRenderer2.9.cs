/*
 * Lays out and draws one series of a stacked line chart whose category axis is split into date
 * periods. For each stacked series on the same axis, it turns each category value into a pixel
 * point by adding the earlier series' values of the same sign. It draws the route, drop lines and
 * error bars only for the given series. A second pass reads the collected rows column by column to
 * draw high-low lines and up/down bars. It returns per-point entries of series order, index,
 * location and category range, and draws the visible points last.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartRenderer2
{
	private static ArrayList BuildBarLayout(RenderContext context, DataSeries series, Rectangle bounds, float dropLineEnd)
	{
		ArrayList entries = new ArrayList();
		ChartModel2 model = series.muv();
		TokenKind[] kinds = new TokenKind[2];
		kinds[0] = TokenKind.LineStacked;
		kinds[1] = TokenKind.LineMarkersStacked;
		AxisKind axisKind = series.mvm();
		SeriesCollection collection = model.ahbx();
		int seriesCount = collection.Count;
		// Percent as a ratio, e.g. 150 gives 1.5; the up/down bar width later becomes barWidth /
		// (1 + gapRatio).
		float gapRatio = series.__n4523540f1504cd17100c4835() / 100f;
		ValueRange categoryRange;
		ValueRange valueRange;
		ArrayList categoryKeys;
		// The axis kind chooses which category and value ranges and which category key lists are
		// used; everything below reads only these.
		if (axisKind != AxisKind.Secondary)
		{
			categoryRange = model.ahbt();
			valueRange = model.ahca();
			categoryKeys = ChartLayoutHelper.CollectChildLists((IList)model.ahbx().arxr(), series.muv().__n7a61b53701befdae0eeeffae());
		}
		else
		{
			categoryRange = model.__n4a44dc15364204a80fe80e90();
			valueRange = model.ahbz();
			categoryKeys = ChartLayoutHelper.CollectChildLists((IList)model.ahbx().arxp(), series.muv().__n7a61b53701befdae0eeeffae());
		}
		// baseY is the pixel row of value zero: the second end value divided by the span, times
		// Height. For ends -100 and 100, Y 0 and Height 200, the non-reversed branch gives 0 +
		// 100/200*200 = 100.
		float baseY = 0f;
		if (valueRange.__n44cb730c420480a0477b505a())
		{
			baseY = bounds.Bottom - (float)valueRange.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
		}
		else
		{
			baseY = bounds.Y + (float)valueRange.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
		}
		valueRange.__nf5ca38f748a1d6eaf726b8a4();
		valueRange.__nb17ef6d19c7a5b1ee83b907c();
		bool showDropLines = series.__n9400f1b21cb527d7fa3d3eab();
		LabelStyle2 dropLineStyle = series.__nef2d127de37b942baad06145();
		LabelStyle2 highLowLineStyle = series.mvg();
		Extent upBars = series.__n4b227777d4dd1fc61c6f884f();
		Extent downBars = series.mvi();
		int categoryCount = categoryKeys.Count;
		ScaleInfo scale = categoryRange.__nd4735e3a265e16eee03f5971();
		int minCategory = (int)categoryRange.__nf5ca38f748a1d6eaf726b8a4();
		int maxCategory = (int)categoryRange.__nb17ef6d19c7a5b1ee83b907c();
		int periodCount = 0;
		// With this flag set, one period is added so that points can sit at period centres (see
		// the half-period offset below). Otherwise the count is kept at least 1 so the division
		// just after it never divides by zero.
		if (categoryRange.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a())
		{
			periodCount = LabelLayout2.CountYearsBetween(scale, maxCategory, minCategory, series.muv().__n7a61b53701befdae0eeeffae()) + 1;
		}
		else
		{
			periodCount = LabelLayout2.CountYearsBetween(scale, maxCategory, minCategory, series.muv().__n7a61b53701befdae0eeeffae());
			if (periodCount == 0)
			{
				periodCount = 1;
			}
		}
		// E.g. Width 500 over 5 periods gives 100 pixels per period.
		double periodWidth = (double)bounds.Width / (double)periodCount;
		float barWidth = 0f;
		ArrayList pointLists = new ArrayList();
		ArrayList visiblePoints = new ArrayList();
		IList stackedSeries = collection.arxq(axisKind, kinds);
		for (int seriesIndex = 0; seriesIndex < stackedSeries.Count; seriesIndex++)
		{
			DataSeries current = (DataSeries)stackedSeries[seriesIndex];
			// Under this model flag, only the given series is processed, so no stacking from other
			// series occurs.
			if (model.ahcp() && !current.Equals(series))
			{
				continue;
			}
			if (!series.__n6f4b6612125fb3a0daecd279() && !series.__nf5ca38f748a1d6eaf726b8a4() && !current.Equals(series))
			{
				continue;
			}
			// Position of this series in the stack; only series before it are added into its
			// value.
			int stackIndex = collection.arxq(current, axisKind, kinds);
			int seriesOrder = current.mvo();
			Pen pen = null;
			ArrayList points = new ArrayList();
			for (int index = 0; index < categoryCount; index++)
			{
				DataPoint3 point = current.mvd().owq(index);
				// A null point still adds a null slot, so slot i of every row stays category i for
				// the column pass below.
				if (point == null)
				{
					points.Add(null);
					if (current.Equals(series))
					{
						visiblePoints.Add(null);
					}
					continue;
				}
				// The pen is rebuilt from each point's style and the previous one disposed; the
				// pen left after the loop is the one passed to TraceRoute.
				if (pen != null)
				{
					pen.Dispose();
				}
				pen = PenFactory.ycc(point.ydu());
				// Category keys must parse as integers, or int.Parse throws FormatException.
				int category = int.Parse(categoryKeys[index].ToString());
				category = LabelLayout2.TruncateToPeriod(scale, category, series.muv().__n7a61b53701befdae0eeeffae());
				int periodIndex = LabelLayout2.CountYearsBetween(scale, category, minCategory, series.muv().__n7a61b53701befdae0eeeffae());
				float offset = (float)(periodWidth * periodIndex);
				// Width of one step: the periods between the category and the value AddDateUnits
				// derives from it, times periodWidth. Only the last computed value reaches the bar
				// pass.
				barWidth = (float)(periodWidth * LabelLayout2.CountYearsBetween(scale, LabelLayout2.AddDateUnits(categoryRange.__nd4735e3a265e16eee03f5971(), categoryRange.__ne629fa6598d732768f7c726b(), (int)categoryRange.__n8527a891e224136950ff32ca(), category, series.muv().__n7a61b53701befdae0eeeffae()), category, series.muv().__n7a61b53701befdae0eeeffae()));
				if (categoryRange.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a())
				{
					offset += (float)(periodWidth / 2d);
				}
				float pointX = 0f;
				// A reversed category axis mirrors the offset from the right edge.
				if (!categoryRange.__n44cb730c420480a0477b505a())
				{
					pointX = bounds.X + offset;
				}
				else
				{
					pointX = bounds.X + bounds.Width - offset;
				}
				double value = point.__n8527a891e224136950ff32ca();
				double stackedValue = value;
				// Non-negative values stack on earlier positive values, negative ones on earlier
				// non-positive values. With earlier values 3 and -2, a value of 5 becomes 8 and a
				// value of -4 becomes -6.
				if (value >= 0d)
				{
					for (int j = 0; j < stackIndex; j++)
					{
						DataPoint3 other = ((DataSeries)stackedSeries[j]).mvd().owq(index);
						if (other != null)
						{
							double otherValue = other.__n8527a891e224136950ff32ca();
							if (otherValue > 0d)
							{
								stackedValue += otherValue;
							}
						}
					}
				}
				else
				{
					for (int j = 0; j < stackIndex; j++)
					{
						DataPoint3 other = ((DataSeries)stackedSeries[j]).mvd().owq(index);
						if (other != null)
						{
							double otherValue = other.__n8527a891e224136950ff32ca();
							if (otherValue <= 0d)
							{
								stackedValue += otherValue;
							}
						}
					}
				}
				// Pixel height of the stacked magnitude over the value span; its sign is applied
				// from baseY further down.
				float pointY = (float)Math.Abs(stackedValue) / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
				Axis errorBar = series.mux();
				// Error bars apply only when the bar axis kind is not Horizontal, and are drawn
				// only for the given series.
				if (errorBar != null && errorBar.__n4e07408562bedb8b60ce05c1() != ScaleKind.Horizontal)
				{
					PointF origin = new PointF((float)pointX, baseY);
					double minus = 0d;
					double plus = 0d;
					float minusHeight = 0f;
					float plusHeight = 0f;
					if (!point.__n5feceb66ffc86f38d952786c())
					{
						switch (errorBar.__ne7f6c011776e8db7cd330b54())
						{
						// Custom reads per-index amounts from two lists and uses 0 where a list is
						// shorter than the index.
						case LabelPosition.Custom:
							if (errorBar.__n4b227777d4dd1fc61c6f884f().Count > index)
							{
								minus = errorBar.aykn(errorBar.__n4b227777d4dd1fc61c6f884f()[index]);
							}
							else
							{
								minus = 0d;
							}
							if (errorBar.__nef2d127de37b942baad06145().Count > index)
							{
								plus = errorBar.aykn(errorBar.__nef2d127de37b942baad06145()[index]);
							}
							else
							{
								plus = 0d;
							}
							break;
						case LabelPosition.Fixed:
							minus = errorBar.__nd4735e3a265e16eee03f5971();
							plus = minus;
							break;
						case LabelPosition.Percentage:
							// The percentage uses the unstacked value: 10 percent of -40 gives 4
							// on both sides.
							minus = errorBar.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
							plus = minus;
							break;
						}
						minusHeight = (float)minus / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
						plusHeight = (float)plus / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
						// Moves the error bar origin from the zero line to the stacked point, in
						// the same directions as the point itself below.
						if (valueRange.__n44cb730c420480a0477b505a())
						{
							if (value < 0d)
							{
								origin.Y -= pointY;
							}
							else
							{
								origin.Y += pointY;
							}
						}
						else
						{
							if (value < 0d)
							{
								origin.Y += pointY;
							}
							else
							{
								origin.Y -= pointY;
							}
						}
						if (current.Equals(series))
						{
							errorBar.aykn(origin, minusHeight, plusHeight);
						}
					}
				}
				// On a non-reversed value axis, positive values rise above baseY (smaller y) and
				// negative ones fall below it.
				if (valueRange.__n44cb730c420480a0477b505a())
				{
					if (value < 0d)
					{
						pointY = baseY - pointY;
					}
					else
					{
						pointY = baseY + pointY;
					}
				}
				else
				{
					if (value < 0d)
					{
						pointY = baseY + pointY;
					}
					else
					{
						pointY = baseY - pointY;
					}
				}
				PointF location = new PointF(pointX, pointY);
				// The first point is appended; later ones go through InsertSortedPoint, which also
				// gets the category reversal flag.
				if (points.Count != 0)
				{
					InsertSortedPoint(location, points, categoryRange.__n44cb730c420480a0477b505a());
				}
				else
				{
					points.Add(location);
				}
				// Points of other stacked series are only collected for stacking and the column
				// pass.
				if (!current.Equals(series))
				{
					continue;
				}
				if (showDropLines)
				{
					PenFactory.ycb(context, pointX, pointY, pointX, dropLineEnd, dropLineStyle);
				}
				visiblePoints.Add(location);
				if (!point.__n5feceb66ffc86f38d952786c())
				{
					entries.Add(new object[]
					{
						seriesOrder,
						index,
						location,
						categoryRange
					});
				}
			}
			if (current.Equals(series))
			{
				// If every point was null, no pen was made, so the series-level style supplies
				// one.
				if (pen == null)
				{
					pen = PenFactory.ycc(current.muz());
				}
				TraceRoute(context, current, (IList)points, pen, bounds);
			}
			if (pen != null)
			{
				pen.Dispose();
			}
			pointLists.Add(points);
		}
		// pointLists rows follow stackedSeries order, so row 0 is the first stacked series and row
		// pointLists.Count - 1 the last. A series skipped on line 80 or 84 adds no row, which shifts
		// these row numbers.
		for (int category = 0; category < categoryCount; category++)
		{
			bool hasBottom = false;
			bool hasTop = false;
			float bottomY = 0f;
			float topY = 0f;
			float columnX = 0f;
			bool hasFirst = false;
			bool hasLast = false;
			float firstY = 0f;
			float lastY = 0f;
			// Tracks the largest y as bottomY and the smallest as topY over all rows that have a
			// point in this column. It also records the first row's y and, separately, the last
			// row's y.
			for (int row = 0; row < pointLists.Count; row++)
			{
				ArrayList seriesPoints = (ArrayList)pointLists[row];
				if (seriesPoints.Count <= category || seriesPoints[category] == null)
				{
					continue;
				}
				PointF location = (PointF)seriesPoints[category];
				columnX = location.X;
				if (!hasBottom)
				{
					bottomY = location.Y;
					hasBottom = true;
				}
				else if (!hasTop)
				{
					if (bottomY < location.Y)
					{
						topY = bottomY;
						bottomY = location.Y;
					}
					else
					{
						topY = location.Y;
					}
					hasTop = true;
				}
				else
				{
					if (bottomY < location.Y)
					{
						bottomY = location.Y;
					}
					if (topY > location.Y)
					{
						topY = location.Y;
					}
				}
				// With a single row, row 0 takes the first branch only, so hasLast stays false and
				// no up/down bar is drawn.
				if (row == 0)
				{
					firstY = location.Y;
					hasFirst = true;
				}
				else if (row == pointLists.Count - 1)
				{
					lastY = location.Y;
					hasLast = true;
				}
			}
			// A high-low line needs at least two points in the column, and it is drawn only when
			// FitLabelInBounds returns true for the ends it may adjust.
			if (series.__nf5ca38f748a1d6eaf726b8a4() && hasBottom && hasTop && FitLabelInBounds(valueRange.ozt(), bounds, ref columnX, ref bottomY, ref columnX, ref topY))
			{
				PenFactory.ycb(context, columnX, bottomY, columnX, topY, highLowLineStyle);
			}
			if (series.__n6f4b6612125fb3a0daecd279() && hasFirst && hasLast)
			{
				// E.g. barWidth 100 with gapRatio 1.5 gives a bar 40 pixels wide, centred on the
				// column.
				int width = (int)(barWidth / (1f + gapRatio));
				RectangleF rect = default(RectangleF);
				// When the first row's point is at or above the last row's on screen, the bar uses
				// the downBars style; otherwise it uses upBars.
				if (firstY <= lastY)
				{
					rect.Width = (float)width;
					rect.Height = lastY - firstY;
					rect.X = columnX - rect.Width / 2f;
					rect.Y = firstY;
					DrawHeaderCell(context, downBars, rect);
				}
				else
				{
					rect.Width = (float)width;
					rect.Height = firstY - lastY;
					rect.X = columnX - rect.Width / 2f;
					rect.Y = lastY;
					DrawHeaderCell(context, upBars, rect);
				}
			}
		}
		// Points of the given series are drawn after the lines and bars, with nulls still marking
		// empty categories.
		DrawVisiblePoints(context, series, (IList)visiblePoints, bounds);
		return entries;
	}
}
