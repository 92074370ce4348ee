/*
 * Turns each data point of a series into a pixel position inside a plot rectangle, then passes the
 * collected points to DrawSeries, which fills the returned list. The first LayoutRows picks the
 * primary or secondary axis pair from the series' position. For a date category axis it hands off
 * to the private overload, which spaces points by date units instead of by index. Both overloads
 * derive a horizontal step from a division count, scale each value's distance from the cross value
 * against the value-axis span, and give the plus and minus heights to the series' bar object.
 * Points are gathered through InsertPointSorted rather than appended in loop order.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BranchRenderer
{
	internal static ArrayList LayoutRows(RenderContext2 context, ChartModel4 chart, ChartModel3 series, Rectangle bounds, float baseY, double crossValue, int pointCount)
	{
		ArrayList result = new ArrayList();
		// With fewer than two points nothing is laid out and the empty list is returned.
		if (pointCount < 2)
		{
			return result;
		}

		LegendPosition position = series.mwh();
		ChartSeries2 categoryAxis;
		ChartSeries2 valueAxis;
		if (position != LegendPosition.Secondary)
		{
			categoryAxis = chart.ahco();
			valueAxis = chart.ahcv();
		}
		else
		{
			categoryAxis = chart.__n4a44dc15364204a80fe80e90();
			valueAxis = chart.ahcu();
		}

		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition2.Date)
		{
			return LayoutRows(context, chart, series, bounds, baseY, (float)crossValue);
		}

		SeriesCollection seriesCollection = chart.ahcs();
		_ = seriesCollection.Count;

		double valueMax;
		// When this flag is set, the minimum, the maximum and the cross value all pass through
		// MathHelper.ayjq, so all three share one scale; leaving any of them unconverted would mix
		// scales in the offset formula below.
		if (valueAxis.__ne7f6c011776e8db7cd330b54())
		{
			valueMax = MathHelper.ayjq(valueAxis.__nb17ef6d19c7a5b1ee83b907c());
		}
		else
		{
			valueMax = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		}

		double valueMin;
		if (valueAxis.__ne7f6c011776e8db7cd330b54())
		{
			valueMin = MathHelper.ayjq(valueAxis.__nf5ca38f748a1d6eaf726b8a4());
		}
		else
		{
			valueMin = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		}

		if (valueAxis.__ne7f6c011776e8db7cd330b54())
		{
			crossValue = MathHelper.ayjq(crossValue);
		}

		bool drawOption = series.__n9400f1b21cb527d7fa3d3eab();
		AxisLabelOptions labelOptions = series.__nef2d127de37b942baad06145();
		int divisions = 0;
		int count = pointCount;
		// Here the loop count comes from the category axis maximum instead of the point count
		// passed in.
		if (categoryAxis.ozo)
		{
			count = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		}

		// Centered mode gives count equal slots with points in their middles; otherwise the points
		// sit on count-1 gaps from edge to edge. For Width 300 and count 4, centered gives step 75
		// and offsets 37.5, 112.5, 187.5, 262.5, and edge mode gives step 100 and offsets 0, 100,
		// 200, 300.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
		{
			divisions = count;
		}
		else
		{
			divisions = count - 1;
			// A count of 1 would give zero divisions, so the value is raised to 1 to keep the step
			// division finite.
			if (divisions == 0)
			{
				divisions = 1;
			}
		}

		double step = (double)bounds.Width / (double)divisions;
		series.mwj();
		ArrayList points = new ArrayList();
		ArrayList emptyIndexes = new ArrayList();
		DataPointCollection2 dataPoints = series.mvy();
		// positiveSign starts at -1 and becomes 1 once any value is above zero; negativeSign
		// starts at 1 and becomes -1 once any value is below zero. Zero values change neither.
		int positiveSign = -1;
		int negativeSign = 1;
		for (int index = 0; index < count; index++)
		{
			DataPoint3 point = dataPoints.GetAt(index);
			double posX = (float)step * index;
			if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
			{
				posX += (float)(step / 2d);
			}

			// A reversed category axis measures the offset back from the right edge.
			if (!categoryAxis.__n44cb730c420480a0477b505a())
			{
				posX = bounds.X + posX;
			}
			else
			{
				posX = bounds.X + bounds.Width - posX;
			}

			// A missing point only records its index in emptyIndexes, while a present but flagged
			// point is still placed at baseY.
			if (point == null || point.__n5feceb66ffc86f38d952786c())
			{
				if (point != null)
				{
					InsertPointSorted(new PointF((float)posX, baseY), points);
				}
				else
				{
					emptyIndexes.Add(index);
				}
				continue;
			}

			double value = point.__n8527a891e224136950ff32ca();
			if (value > 0d)
			{
				positiveSign = 1;
			}
			else if (value < 0d)
			{
				negativeSign = -1;
			}

			double posY = baseY;
			// For value 30, cross 0, max 100, min 0 and height 200, the offset is 30/100*200 = 60
			// pixels. By default it is subtracted from baseY; a reversed value axis adds it
			// instead.
			double offset = (value - crossValue) / (valueMax - valueMin) * bounds.Height;
			if (valueAxis.__n44cb730c420480a0477b505a())
			{
				posY += offset;
			}
			else
			{
				posY -= offset;
			}

			PointF location = new PointF((float)posX, (float)posY);
			// When the series.mvu() element is not shown, the last point is moved 1 pixel right if
			// it lies within 1 pixel of the right edge.
			if (!series.mvu().IsShown() && index == count - 1 && bounds.Right - location.X <= 1f)
			{
				location.X += 1f;
			}

			InsertPointSorted(location, points);
			BarSeries bars = series.mvs();
			double plus = 0d;
			double minus = 0d;
			float plusHeight = 0f;
			float minusHeight = 0f;
			if (bars != null)
			{
				// Custom reads per-index plus and minus values and uses 0 when a list is too
				// short. Fixed uses one value for both sides. Percentage scales the magnitude, so
				// 10 with a value of -50 gives 5.
				switch (bars.__ne7f6c011776e8db7cd330b54())
				{
					case LabelMode.Custom:
					{
						if (bars.__n4b227777d4dd1fc61c6f884f().Count > index)
						{
							plus = bars.ayli(bars.__n4b227777d4dd1fc61c6f884f()[index]);
						}
						else
						{
							plus = 0d;
						}

						if (bars.__nef2d127de37b942baad06145().Count > index)
						{
							minus = bars.ayli(bars.__nef2d127de37b942baad06145()[index]);
						}
						else
						{
							minus = 0d;
						}
						break;
					}
					case LabelMode.Fixed:
					{
						plus = bars.__nd4735e3a265e16eee03f5971();
						minus = plus;
						break;
					}
					case LabelMode.Percentage:
					{
						plus = bars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
						minus = plus;
						break;
					}
				}

				// The same span-to-height scale as the Y offset converts the amounts into pixels.
				plusHeight = (float)plus / (float)(valueMax - valueMin) * bounds.Height;
				minusHeight = (float)minus / (float)(valueMax - valueMin) * bounds.Height;
				bars.ayli(location, plusHeight, minusHeight);
			}
		}

		// 1 means only positives were seen, 2 only negatives, 3 both, and 0 no nonzero value at
		// all.
		int signMode = 0;
		if (positiveSign > 0 && negativeSign > 0)
		{
			signMode = 1;
		}
		else if (positiveSign < 0 && negativeSign < 0)
		{
			signMode = 2;
		}
		else if (positiveSign > 0 && negativeSign < 0)
		{
			signMode = 3;
		}

		DrawSeries(context, series, points, emptyIndexes, baseY, drawOption, labelOptions, result, categoryAxis, bounds, signMode);
		return result;
	}

	/// <summary>
	/// This overload places X by how many base date units each category lies from the axis minimum,
	/// instead of by point index.
	/// </summary>
	private static ArrayList LayoutRows(RenderContext2 context, ChartModel4 chart, ChartModel3 series, Rectangle bounds, float baseY, float crossValue)
	{
		ArrayList result = new ArrayList();
		LegendPosition position = series.mwh();
		SeriesCollection seriesCollection = chart.ahcs();
		_ = seriesCollection.Count;
		ChartSeries2 categoryAxis;
		ChartSeries2 valueAxis;
		ArrayList categories;
		if (position != LegendPosition.Secondary)
		{
			categoryAxis = chart.ahco();
			valueAxis = chart.ahcv();
			// Each flattened category is later parsed with int.Parse, which throws on text that is
			// not an integer.
			categories = AxisTickCalculator.FlattenNestedLists((IList)chart.ahcs().arym(), chart.__n7a61b53701befdae0eeeffae());
		}
		else
		{
			categoryAxis = chart.__n4a44dc15364204a80fe80e90();
			valueAxis = chart.ahcu();
			categories = AxisTickCalculator.FlattenNestedLists((IList)chart.ahcs().aryk(), chart.__n7a61b53701befdae0eeeffae());
		}

		// Unlike the first overload, these bounds are used without the ayjq conversion, and the
		// cross value arrives as a float.
		double valueMin = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		double valueMax = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		bool drawOption = series.__n9400f1b21cb527d7fa3d3eab();
		AxisLabelOptions labelOptions = series.__nef2d127de37b942baad06145();
		int count = categories.Count;
		AxisScale2 baseUnit = categoryAxis.__nd4735e3a265e16eee03f5971();
		int minDate = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		int maxDate = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		int divisions = 0;
		// The division count is the date distance between the axis minimum and maximum in base
		// units, plus one slot in centered mode; an edge-mode count of zero is raised to 1.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
		{
			divisions = ChartRenderer4.GetDateDifference(baseUnit, maxDate, minDate, chart.__n7a61b53701befdae0eeeffae()) + 1;
		}
		else
		{
			divisions = ChartRenderer4.GetDateDifference(baseUnit, maxDate, minDate, chart.__n7a61b53701befdae0eeeffae());
			if (divisions == 0)
			{
				divisions = 1;
			}
		}

		double step = (double)bounds.Width / (double)divisions;
		series.mwj();
		ArrayList points = new ArrayList();
		ArrayList emptyIndexes = new ArrayList();
		for (int index = 0; index < count; index++)
		{
			DataPoint3 point = series.mvy().GetAt(index);
			int date = int.Parse(categories[index].ToString());
			// The date is truncated to the base unit first, so the difference from minDate is a
			// whole number of units; that number times the step gives X.
			date = ChartRenderer4.TruncateDatePart(baseUnit, date, chart.__n7a61b53701befdae0eeeffae());
			int units = ChartRenderer4.GetDateDifference(baseUnit, date, minDate, chart.__n7a61b53701befdae0eeeffae());
			float posX = (float)(step * units);
			ChartRenderer4.GetDateDifference(baseUnit, ChartRenderer4.AddDateInterval(categoryAxis.__nd4735e3a265e16eee03f5971(), categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), date, chart.__n7a61b53701befdae0eeeffae()), date, chart.__n7a61b53701befdae0eeeffae());
			if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
			{
				posX += (float)(step / 2d);
			}

			float x;
			if (!categoryAxis.__n44cb730c420480a0477b505a())
			{
				x = bounds.X + posX;
			}
			else
			{
				x = bounds.X + bounds.Width - posX;
			}

			if (point == null || point.__n5feceb66ffc86f38d952786c())
			{
				if (point != null)
				{
					InsertPointSorted(new PointF(x, baseY), points);
				}
				else
				{
					emptyIndexes.Add(index);
				}
				continue;
			}

			float posY = baseY;
			float value = (float)point.__n8527a891e224136950ff32ca();
			float offset = (value - crossValue) / (float)(valueMax - valueMin) * bounds.Height;
			if (valueAxis.__n44cb730c420480a0477b505a())
			{
				posY += offset;
			}
			else
			{
				posY -= offset;
			}

			PointF location = new PointF(x, posY);
			InsertPointSorted(location, points);
			BarSeries bars = series.mvs();
			double plus = 0d;
			double minus = 0d;
			float plusHeight = 0f;
			float minusHeight = 0f;
			if (bars != null)
			{
				switch (bars.__ne7f6c011776e8db7cd330b54())
				{
					case LabelMode.Custom:
					{
						if (bars.__n4b227777d4dd1fc61c6f884f().Count > index)
						{
							plus = bars.ayli(bars.__n4b227777d4dd1fc61c6f884f()[index]);
						}
						else
						{
							plus = 0d;
						}

						if (bars.__nef2d127de37b942baad06145().Count > index)
						{
							minus = bars.ayli(bars.__nef2d127de37b942baad06145()[index]);
						}
						else
						{
							minus = 0d;
						}
						break;
					}
					case LabelMode.Fixed:
					{
						plus = bars.__nd4735e3a265e16eee03f5971();
						minus = plus;
						break;
					}
					case LabelMode.Percentage:
					{
						plus = bars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
						minus = plus;
						break;
					}
				}

				// The span is read again straight from the value axis, so it matches valueMax -
				// valueMin above.
				plusHeight = (float)plus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
				minusHeight = (float)minus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
				bars.ayli(location, plusHeight, minusHeight);
			}
		}

		// The sign mode is always passed as 1 here, because this overload does not track value
		// signs.
		DrawSeries(context, series, points, emptyIndexes, baseY, drawOption, labelOptions, result, categoryAxis, bounds, 1);
		return result;
	}
}
