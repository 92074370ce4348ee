/*
 * Turns one chart series into screen points and error-bar marks, then hands the points to
 * DrawSeriesAreas, which fills the returned list. BuildBarLayout spreads points evenly, one per
 * index. When the category axis position is Right, it delegates to BuildStackedLayout instead,
 * which places points by category value and keeps them ordered by X. Both methods follow the same
 * steps: pick the axis pair from the series grouping, work out the slot width, average the point
 * values, map each value to a Y offset from the baseline, and size error bars in units of the
 * value axis's tick spacing.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayoutBuilder
{
	internal static ArrayList BuildBarLayout(RenderContext2 context, ChartModel2 model, ChartSeries3 series, Rectangle bounds, float baseline, double origin, int pointCount)
	{
		ArrayList result = new ArrayList();
		// With fewer than two points nothing is laid out and the empty list is returned;
		// DrawSeriesAreas is never called.
		if (pointCount < 2)
		{
			return result;
		}
		ChartGrouping grouping = series.avkw();
		AxisScale categoryAxis;
		AxisScale valueAxis;
		// A Secondary grouping reads both axes from the model's other axis pair; every other
		// grouping uses the first pair.
		if (grouping != ChartGrouping.Secondary)
		{
			categoryAxis = model.aggz();
			valueAxis = model.aghh();
		}
		else
		{
			categoryAxis = model.__n6b51d431df5d7f141cbececc();
			valueAxis = model.aghg();
		}
		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == AxisPosition.Right)
		{
			// Everything below is skipped on this path, and origin is narrowed to float for the
			// delegate.
			return BuildStackedLayout(context, model, series, bounds, baseline, (float)origin);
		}
		double maxValue;
		// When this flag is set, the axis maximum, the minimum and origin are each passed through
		// ahxv before use, so all three share that scale.
		if (valueAxis.__ne7f6c011776e8db7cd330b54())
		{
			maxValue = valueAxis.ahxv(valueAxis.__nb17ef6d19c7a5b1ee83b907c());
		}
		else
		{
			maxValue = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		}
		double minValue;
		if (valueAxis.__ne7f6c011776e8db7cd330b54())
		{
			minValue = valueAxis.ahxv(valueAxis.__nf5ca38f748a1d6eaf726b8a4());
		}
		else
		{
			minValue = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		}
		if (valueAxis.__ne7f6c011776e8db7cd330b54())
		{
			origin = valueAxis.ahxv(origin);
		}
		bool reverseFlag = series.__n9400f1b21cb527d7fa3d3eab();
		OutlineFormat outline = series.avkr();
		int slotCount;
		// Slot count example: with 5 points and both flags false there are 4 slots, so a 400-wide
		// bounds gives 100 per slot; with either flag true there are 5 slots of 80.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
		{
			slotCount = pointCount;
		}
		else
		{
			slotCount = pointCount - 1;
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		double slotWidth = (double)bounds.Width / (double)slotCount;
		ArrayList pointLists = new ArrayList();
		series.avky();
		ArrayList points = new ArrayList();
		PointCollection dataPoints = series.avko();
		// The mean is read only by the StandardDeviation error-bar case below.
		double mean = 0d;
		int averagedCount = 0;
		for (int index = 0; index < pointCount; index++)
		{
			DataPoint3 dataPoint = dataPoints.aeog(index);
			if (dataPoint != null && !dataPoint.__n5feceb66ffc86f38d952786c())
			{
				mean += dataPoint.__n3fdba35f04dc8c462986c992();
				averagedCount++;
			}
		}
		// The divisor counts only the points summed above, leaving out null points and points
		// skipped by the filter.
		if (averagedCount > 0)
		{
			mean /= averagedCount;
		}
		for (int index = 0; index < pointCount; index++)
		{
			DataPoint3 dataPoint = dataPoints.aeog(index);
			// Example: slotWidth 100 and index 2 give x = 201, plus 50 when the half-slot shift
			// applies; the extra 1 shifts every point right.
			double x = (float)slotWidth * index + 1f;
			if (categoryAxis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
			{
				x += (float)(slotWidth / 2d);
			}
			// With the category axis flag set, x is mirrored from the right edge: bounds.X 10 and
			// width 400 turn 201 into 209 instead of 211.
			if (!categoryAxis.__n2c624232cdd221771294dfbb())
			{
				x = bounds.X + x;
			}
			else
			{
				x = bounds.X + bounds.Width - x;
			}
			// A missing point still adds a point on the baseline, so the list keeps one entry per
			// index.
			if (dataPoint == null)
			{
				points.Add(new PointF((float)x, baseline));
				continue;
			}
			double y = baseline;
			double value = dataPoint.__n3fdba35f04dc8c462986c992();
			// Example: value 30, origin 0, max 100, min 0, height 200 give an offset of 60;
			// without the value axis flag, y is baseline minus 60, which is above the baseline on
			// screen.
			double offset = (value - origin) / (maxValue - minValue) * bounds.Height;
			if (valueAxis.__n2c624232cdd221771294dfbb())
			{
				y += offset;
			}
			else
			{
				y -= offset;
			}
			PointF position = new PointF((float)x, (float)y);
			points.Add(position);
			DataLabel4 errorBars = series.avki();
			if (errorBars == null)
			{
				continue;
			}
			float minusSize = 0f;
			float plusSize = 0f;
			// Example: 6 ticks over a height of 200 give a spacing of 40; with fewer than two
			// ticks it is 0, so every error bar has zero length.
			double tickInterval = valueAxis.ahxh.Count > 1 ? (double)bounds.Height / (valueAxis.ahxh.Count - 1) : 0d;
			switch (errorBars.__n7902699be42c8a8e46fbbb45())
			{
				case LabelPosition2.Custom:
				{
					double errorValue = 0d;
					try
					{
						// An index past the end of the list counts as 0. A failed conversion is
						// logged, and errorValue keeps its previous value: 0 for the minus side,
						// and the minus value for the plus side.
						errorValue = errorBars.__nef2d127de37b942baad06145().Count <= index ? 0d : Convert.ToDouble(errorBars.__nef2d127de37b942baad06145()[index]);
					}
					catch (Exception ex)
					{
						ErrorLogger.aeqe(ex);
					}
					double minusHeight = tickInterval * (errorValue / valueAxis.__n8527a891e224136950ff32ca());
					// The size goes through a string and back; if parsing fails, TryParse leaves
					// the size at 0.
					float.TryParse(minusHeight.ToString(), out minusSize);
					try
					{
						errorValue = errorBars.__ne7f6c011776e8db7cd330b54().Count <= index ? 0d : Convert.ToDouble(errorBars.__ne7f6c011776e8db7cd330b54()[index]);
					}
					catch (Exception ex)
					{
						ErrorLogger.aeqe(ex);
					}
					double plusHeight = tickInterval * (errorValue / valueAxis.__n8527a891e224136950ff32ca());
					float.TryParse(plusHeight.ToString(), out plusSize);
					break;
				}
				case LabelPosition2.Fixed:
				{
					// Example: spacing 40, fixed amount 5 and an axis divisor of 10 give 20 pixels
					// on each side.
					double fixedHeight = tickInterval * (errorBars.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca());
					float.TryParse(fixedHeight.ToString(), out minusSize);
					plusSize = minusSize;
					break;
				}
				case LabelPosition2.Percentage:
				{
					// Example: spacing 40, value 30, divisor 10 and 10 percent give 40 × 3 × 0.1 =
					// 12 pixels on each side.
					double percentHeight = tickInterval * (dataPoint.__n3fdba35f04dc8c462986c992() / valueAxis.__n8527a891e224136950ff32ca() * (errorBars.__n4e07408562bedb8b60ce05c1() / 100d));
					float.TryParse(percentHeight.ToString(), out minusSize);
					plusSize = minusSize;
					break;
				}
				case LabelPosition2.StandardDeviation:
				{
					// The size scales with the series mean rather than the point's own value. The
					// mark is drawn at meanY here instead of at the point.
					double deviationHeight = tickInterval * mean * errorBars.__n4e07408562bedb8b60ce05c1();
					float.TryParse(deviationHeight.ToString(), out minusSize);
					plusSize = minusSize;
					// meanY is the mean's offset alone, not added to the baseline, minus bounds.Y
					// divided by the point count in integer division.
					float meanY = (float)((mean - origin) / (maxValue - minValue) * bounds.Height) - bounds.Y / pointCount;
					PointF meanPosition = new PointF(position.X, meanY);
					errorBars.rcy(meanPosition, minusSize, plusSize);
					break;
				}
				case LabelPosition2.StandardError:
				{
					// Standard error ignores the data: it is 1.2 tick spacings when bounds are no
					// taller than wide, and 0.8 otherwise.
					if (bounds.Height <= bounds.Width)
					{
						minusSize = (float)(tickInterval * 1.2);
					}
					else
					{
						minusSize = (float)(tickInterval * 0.8);
					}
					plusSize = minusSize;
					break;
				}
			}
			// StandardDeviation has already drawn its mark at the mean, so only the other cases
			// draw at the point here.
			if (errorBars.__n7902699be42c8a8e46fbbb45() != LabelPosition2.StandardDeviation)
			{
				errorBars.rcy(position, minusSize, plusSize);
			}
		}
		pointLists.Add(points);
		// The single point list is wrapped in pointLists; the returned list holds only what
		// DrawSeriesAreas adds.
		DrawSeriesAreas(context, series, pointLists, baseline, reverseFlag, outline, result, categoryAxis, bounds);
		return result;
	}

	/// <summary>
	/// Places points by each category's value rather than by index. It handles the category axis
	/// set to Right, and it takes no point count: the number of categories sets the loop length.
	/// </summary>
	private static ArrayList BuildStackedLayout(RenderContext2 context, ChartModel2 model, ChartSeries3 series, Rectangle bounds, float baseline, float origin)
	{
		ArrayList result = new ArrayList();
		ChartGrouping grouping = series.avkw();
		AxisScale categoryAxis;
		AxisScale valueAxis;
		ArrayList categories;
		if (grouping != ChartGrouping.Secondary)
		{
			categoryAxis = model.aggz();
			valueAxis = model.aghh();
			// The category values are gathered from the first or second collection on aghe(),
			// matching the chosen axis pair.
			categories = ChartLayoutHelper2.CollectDescendants(model.aghe().avlx(), model.__n9f14025af0065b30e47e23eb());
		}
		else
		{
			categoryAxis = model.__n6b51d431df5d7f141cbececc();
			valueAxis = model.aghg();
			categories = ChartLayoutHelper2.CollectDescendants(model.aghe().avlv(), model.__n9f14025af0065b30e47e23eb());
		}
		double minValue = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		double maxValue = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		bool reverseFlag = series.__n9400f1b21cb527d7fa3d3eab();
		OutlineFormat outline = series.avkr();
		int categoryCount = categories.Count;
		SeriesRange range = categoryAxis.__n4523540f1504cd17100c4835();
		// The category axis bounds are truncated to int before being passed to
		// AxisLabelLayout.paf.
		int categoryMin = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		int categoryMax = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		int slotCount;
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
		{
			// Example: if paf returns 4, the half-slot layout uses 5 slots; otherwise it uses 4,
			// or 1 when paf returns 0.
			slotCount = AxisLabelLayout.paf(range, categoryMax, categoryMin, model.__n9f14025af0065b30e47e23eb()) + 1;
		}
		else
		{
			slotCount = AxisLabelLayout.paf(range, categoryMax, categoryMin, model.__n9f14025af0065b30e47e23eb());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		double slotWidth = (double)bounds.Width / (double)slotCount;
		ArrayList pointLists = new ArrayList();
		series.avky();
		ArrayList points = new ArrayList();
		double mean = 0d;
		int averagedCount = 0;
		// Here both loops run over the category count, and each data point is looked up again by
		// index on every pass.
		for (int index = 0; index < categoryCount; index++)
		{
			DataPoint3 dataPoint = series.avko().aeog(index);
			if (dataPoint != null && !dataPoint.__n5feceb66ffc86f38d952786c())
			{
				mean += dataPoint.__n3fdba35f04dc8c462986c992();
				averagedCount++;
			}
		}
		if (averagedCount > 0)
		{
			mean /= averagedCount;
		}
		for (int index = 0; index < categoryCount; index++)
		{
			DataPoint3 dataPoint = series.avko().aeog(index);
			// Each category entry must be integer text; int.Parse throws otherwise, and nothing
			// here catches it.
			int category = int.Parse(categories[index].ToString());
			category = AxisLabelLayout.pag(range, category, model.__n9f14025af0065b30e47e23eb());
			// The slot comes from the mapped category measured from categoryMin. x starts at the
			// slot's left edge, with no extra 1 as in BuildBarLayout.
			int slot = AxisLabelLayout.paf(range, category, categoryMin, model.__n9f14025af0065b30e47e23eb());
			float x = (float)(slotWidth * slot);
			AxisLabelLayout.paf(range, AxisLabelLayout.pag(categoryAxis.__n4523540f1504cd17100c4835(), categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), category, model.__n9f14025af0065b30e47e23eb()), category, model.__n9f14025af0065b30e47e23eb());
			if (categoryAxis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
			{
				x += (float)(slotWidth / 2d);
			}
			float positionX;
			if (!categoryAxis.__n2c624232cdd221771294dfbb())
			{
				positionX = bounds.X + x;
			}
			else
			{
				positionX = bounds.X + bounds.Width - x;
			}
			if (dataPoint == null)
			{
				points.Add(new PointF(positionX, baseline));
				continue;
			}
			float y = baseline;
			float value = (float)dataPoint.__n3fdba35f04dc8c462986c992();
			// Same offset formula as in BuildBarLayout, but in float arithmetic, and with no ahxv
			// transform of origin or the bounds.
			float offset = (value - origin) / (float)(maxValue - minValue) * bounds.Height;
			if (valueAxis.__n2c624232cdd221771294dfbb())
			{
				y += offset;
			}
			else
			{
				y -= offset;
			}
			PointF position = new PointF(positionX, y);
			int insertIndex = 0;
			// This insertion sort keeps points ascending by X, and a point with an equal X goes
			// after the existing ones. Points for missing data were appended above without this
			// ordering.
			while (insertIndex < points.Count && (points[insertIndex] == null || !(position.X < ((PointF)points[insertIndex]).X)))
			{
				insertIndex++;
			}
			if (insertIndex < points.Count)
			{
				points.Insert(insertIndex, position);
			}
			else
			{
				points.Add(position);
			}
			DataLabel4 errorBars = series.avki();
			if (errorBars == null)
			{
				continue;
			}
			float minusSize = 0f;
			float plusSize = 0f;
			// The error-bar sizing mirrors BuildBarLayout exactly, except that the
			// standard-deviation mean position divides by the category count.
			double tickInterval = valueAxis.ahxh.Count > 1 ? (double)bounds.Height / (valueAxis.ahxh.Count - 1) : 0d;
			switch (errorBars.__n7902699be42c8a8e46fbbb45())
			{
				case LabelPosition2.Custom:
				{
					double errorValue = 0d;
					try
					{
						errorValue = errorBars.__nef2d127de37b942baad06145().Count <= index ? 0d : Convert.ToDouble(errorBars.__nef2d127de37b942baad06145()[index]);
					}
					catch (Exception ex)
					{
						ErrorLogger.aeqe(ex);
					}
					double minusHeight = tickInterval * (errorValue / valueAxis.__n8527a891e224136950ff32ca());
					float.TryParse(minusHeight.ToString(), out minusSize);
					try
					{
						errorValue = errorBars.__ne7f6c011776e8db7cd330b54().Count <= index ? 0d : Convert.ToDouble(errorBars.__ne7f6c011776e8db7cd330b54()[index]);
					}
					catch (Exception ex)
					{
						ErrorLogger.aeqe(ex);
					}
					double plusHeight = tickInterval * (errorValue / valueAxis.__n8527a891e224136950ff32ca());
					float.TryParse(plusHeight.ToString(), out plusSize);
					break;
				}
				case LabelPosition2.Fixed:
				{
					double fixedHeight = tickInterval * (errorBars.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca());
					float.TryParse(fixedHeight.ToString(), out minusSize);
					plusSize = minusSize;
					break;
				}
				case LabelPosition2.Percentage:
				{
					double percentHeight = tickInterval * (dataPoint.__n3fdba35f04dc8c462986c992() / valueAxis.__n8527a891e224136950ff32ca() * (errorBars.__n4e07408562bedb8b60ce05c1() / 100d));
					float.TryParse(percentHeight.ToString(), out minusSize);
					plusSize = minusSize;
					break;
				}
				case LabelPosition2.StandardDeviation:
				{
					double deviationHeight = tickInterval * mean * errorBars.__n4e07408562bedb8b60ce05c1();
					float.TryParse(deviationHeight.ToString(), out minusSize);
					plusSize = minusSize;
					float meanY = (float)((mean - origin) / (maxValue - minValue) * bounds.Height) - bounds.Y / categoryCount;
					PointF meanPosition = new PointF(position.X, meanY);
					errorBars.rcy(meanPosition, minusSize, plusSize);
					break;
				}
				case LabelPosition2.StandardError:
				{
					if (bounds.Height <= bounds.Width)
					{
						minusSize = (float)(tickInterval * 1.2);
					}
					else
					{
						minusSize = (float)(tickInterval * 0.8);
					}
					plusSize = minusSize;
					break;
				}
			}
			if (errorBars.__n7902699be42c8a8e46fbbb45() != LabelPosition2.StandardDeviation)
			{
				errorBars.rcy(position, minusSize, plusSize);
			}
		}
		pointLists.Add(points);
		// As in BuildBarLayout, the result is filled only by DrawSeriesAreas.
		DrawSeriesAreas(context, series, pointLists, baseline, reverseFlag, outline, result, categoryAxis, bounds);
		return result;
	}
}
