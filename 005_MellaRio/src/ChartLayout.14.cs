/*
 * Lays out the points of a 100% stacked line chart for one owning series. Each value is stacked on
 * earlier series of the same sign, turned into a percentage of the category's absolute total, and
 * then placed in pixels from the value axis's zero line, with x taken from the category's date
 * offset. Every matching series is walked, but only the owner gets a path, drop lines and error
 * bars. Other series only add points, so that high-low lines and up/down bars can be drawn per
 * category afterwards. The result holds one entry per placed owner point.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout
{
	private static ArrayList DrawLevels(RenderContext2 context, DataSeries owner, Rectangle bounds, float dropLineBottom)
	{
		ChartModel model = owner.agxe();
		TokenKind[] kinds = new TokenKind[2];
		kinds[0] = TokenKind.LineStacked100;
		kinds[1] = TokenKind.LineMarkersStacked100;
		LegendPosition axisGroup = owner.agxv();
		SeriesCollection2 seriesCollection = model.alfb();
		float gapRatio = owner.__n4523540f1504cd17100c4835() / 100f;

		AxisScale categoryAxis;
		AxisScale valueAxis;
		ArrayList categories;
		// The secondary group swaps in the other pair of axes and the other category source, so
		// points line up with the axes they are drawn against.
		if (axisGroup == LegendPosition.Secondary)
		{
			categoryAxis = model.__n3fdba35f04dc8c462986c992();
			valueAxis = model.alfd();
			categories = AxisLabelLayout.CollectDescendants(model.alfb().owm(), model.__n7a61b53701befdae0eeeffae());
		}
		else
		{
			categoryAxis = model.alex();
			valueAxis = model.alfe();
			categories = AxisLabelLayout.CollectDescendants(model.alfb().owo(), model.__n7a61b53701befdae0eeeffae());
		}

		float valueSpan = (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4());
		float zeroOffset = (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / valueSpan * bounds.Height;
		float zeroY;
		if (valueAxis.__n73475cb40a568e8da8a045ce())
		{
			zeroY = bounds.Bottom - zeroOffset;
		}
		else
		{
			zeroY = bounds.Y + zeroOffset;
		}

		bool hasDropLines = owner.__n9400f1b21cb527d7fa3d3eab();
		ArrowLineStyle dropLines = owner.__nef2d127de37b942baad06145();
		ArrowLineStyle highLowLines = owner.agxp();
		Segment upBars = owner.__n4b227777d4dd1fc61c6f884f();
		Segment downBars = owner.agxr();
		int categoryCount = categories.Count;
		AxisScale2 dateScale = categoryAxis.__nd4735e3a265e16eee03f5971();
		int axisMin = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		int axisMax = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		bool betweenTicks = categoryAxis.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a();

		int intervalCount;
		if (betweenTicks)
		{
			intervalCount = LabelLayout2.DateDifference(dateScale, axisMax, axisMin, model.__n7a61b53701befdae0eeeffae()) + 1;
		}
		else
		{
			intervalCount = LabelLayout2.DateDifference(dateScale, axisMax, axisMin, model.__n7a61b53701befdae0eeeffae());
			if (intervalCount == 0)
			{
				intervalCount = 1;
			}
		}

		double intervalWidth = (double)bounds.Width / (double)intervalCount;
		float barWidth = 0f;
		ArrayList result = new ArrayList();
		ArrayList seriesPoints = new ArrayList();
		ArrayList ownerPoints = new ArrayList();
		IList seriesList = seriesCollection.own(axisGroup, kinds);

		for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
		{
			DataSeries series = (DataSeries)seriesList[seriesIndex];
			bool isOwner = series.Equals((object)owner);
			if (model.alfv() && !isOwner)
			{
				continue;
			}
			// Other series feed only the high-low lines and up/down bars gated by these two owner
			// flags, so they are skipped when neither flag is set.
			if (!owner.__n6f4b6612125fb3a0daecd279() && !owner.__nf5ca38f748a1d6eaf726b8a4() && !isOwner)
			{
				continue;
			}

			int seriesOrder = seriesCollection.own(series, axisGroup, kinds);
			int seriesNumber = series.agxx();
			ArrayList points = new ArrayList();

			for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
			{
				DataPoint2 dataPoint = series.agxm().hju(pointIndex);
				// A missing or flagged point still adds a null entry, so each list grows by one
				// entry per category.
				if (dataPoint == null || dataPoint.__n5feceb66ffc86f38d952786c())
				{
					points.Add(null);
					if (isOwner)
					{
						ownerPoints.Add(null);
					}
					continue;
				}

				// Category labels must parse as integers, and a non-numeric label throws
				// FormatException here.
				int category = int.Parse(categories[pointIndex].ToString());
				category = LabelLayout2.ResolveDatePeriodStart(dateScale, category, model.__n7a61b53701befdae0eeeffae());
				int offset = LabelLayout2.DateDifference(dateScale, category, axisMin, model.__n7a61b53701befdae0eeeffae());
				float offsetX = (float)(intervalWidth * offset);
				barWidth = (float)(intervalWidth * LabelLayout2.DateDifference(dateScale, LabelLayout2.AddDateInterval(categoryAxis.__nd4735e3a265e16eee03f5971(), categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), category, model.__n7a61b53701befdae0eeeffae()), category, model.__n7a61b53701befdae0eeeffae()));
				if (betweenTicks)
				{
					offsetX += (float)(intervalWidth / 2d);
				}

				float x;
				if (categoryAxis.__n73475cb40a568e8da8a045ce())
				{
					x = bounds.X + bounds.Width - offsetX;
				}
				else
				{
					x = bounds.X + offsetX;
				}

				double value = dataPoint.__n8527a891e224136950ff32ca();
				double stackedValue = value;
				double total = 0d;
				// A non-negative value stacks only on earlier positive values, and a negative one
				// only on earlier values that are zero or below. With earlier values 10 and -5 and
				// a current value of 20, stackedValue is 30.
				if (value >= 0d)
				{
					for (int previousIndex = 0; previousIndex < seriesOrder; previousIndex++)
					{
						DataPoint2 previous = ((DataSeries)seriesList[previousIndex]).agxm().hju(pointIndex);
						if (previous == null)
						{
							continue;
						}
						double previousValue = previous.__n8527a891e224136950ff32ca();
						if (previousValue > 0d)
						{
							stackedValue += previousValue;
						}
					}
				}
				else
				{
					for (int previousIndex = 0; previousIndex < seriesOrder; previousIndex++)
					{
						DataPoint2 previous = ((DataSeries)seriesList[previousIndex]).agxm().hju(pointIndex);
						if (previous == null)
						{
							continue;
						}
						double previousValue = previous.__n8527a891e224136950ff32ca();
						if (previousValue <= 0d)
						{
							stackedValue += previousValue;
						}
					}
				}

				// The total adds the absolute values of every series in the list, including later
				// ones and the current one, so each category's stack reaches 100 percent.
				for (int otherIndex = 0; otherIndex < seriesList.Count; otherIndex++)
				{
					DataPoint2 other = ((DataSeries)seriesList[otherIndex]).agxm().hju(pointIndex);
					if (other != null)
					{
						total += Math.Abs(other.__n8527a891e224136950ff32ca());
					}
				}
				// A category whose values are all zero gets no point, and a null slot is added in
				// its place.
				if (total == 0d)
				{
					points.Add(null);
					if (isOwner)
					{
						ownerPoints.Add(null);
					}
					continue;
				}

				// The stacked value becomes a percentage of the total and then pixels. For
				// stackedValue 30, total 60, span 100 and height 200, this gives 50 percent and
				// 100 pixels from zeroY.
				float pointY = (float)Math.Abs(stackedValue) * 100f / (float)total / valueSpan * bounds.Height;
				bool upward = valueAxis.__n73475cb40a568e8da8a045ce() != (value < 0d);

				SeriesErrorBars errorBars = owner.agxg();
				if (errorBars != null && errorBars.__n4e07408562bedb8b60ce05c1() != FlagKind.Horizontal && isOwner)
				{
					PointF origin = new PointF((float)x, zeroY);
					double minusValue = 0d;
					double plusValue = 0d;
					switch (errorBars.__ne7f6c011776e8db7cd330b54())
					{
						case LabelMode.Custom:
							minusValue = errorBars.__n4b227777d4dd1fc61c6f884f().Count > pointIndex ? errorBars.yct(errorBars.__n4b227777d4dd1fc61c6f884f()[pointIndex]) : 0d;
							plusValue = errorBars.__nef2d127de37b942baad06145().Count > pointIndex ? errorBars.yct(errorBars.__nef2d127de37b942baad06145()[pointIndex]) : 0d;
							break;
						case LabelMode.FixedValue:
							minusValue = errorBars.__nd4735e3a265e16eee03f5971();
							plusValue = minusValue;
							break;
						case LabelMode.Percentage:
							minusValue = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
							plusValue = minusValue;
							break;
					}
					// The error amounts are scaled by the same total as the point, so the bars
					// match the percentage scale.
					plusValue = total != 0d ? plusValue * 100d / total : 0d;
					minusValue = total != 0d ? minusValue * 100d / total : 0d;
					float minusLength = (float)minusValue / valueSpan * bounds.Height;
					float plusLength = (float)plusValue / valueSpan * bounds.Height;
					if (upward)
					{
						origin.Y += pointY;
					}
					else
					{
						origin.Y -= pointY;
					}
					errorBars.yct(origin, minusLength, plusLength);
				}

				if (upward)
				{
					pointY = zeroY + pointY;
				}
				else
				{
					pointY = zeroY - pointY;
				}

				PointF point = new PointF(x, pointY);
				// InsertSorted places the point by x and takes the category axis flag into
				// account.
				if (points.Count != 0)
				{
					InsertSorted(point, points, categoryAxis.__n73475cb40a568e8da8a045ce());
				}
				else
				{
					points.Add(point);
				}

				if (isOwner)
				{
					if (hasDropLines)
					{
						dropLines.__n5feceb66ffc86f38d952786c(x, pointY, x, dropLineBottom);
					}
					ownerPoints.Add(point);
					// Each entry holds the series number, the category index, the pixel point and
					// the category axis, in that order.
					object[] entry = new object[4];
					entry[0] = seriesNumber;
					entry[1] = pointIndex;
					entry[2] = point;
					entry[3] = categoryAxis;
					result.Add(entry);
				}
			}

			if (isOwner)
			{
				// The path is drawn only once all of the owner's points are known, with null
				// entries left in the list.
				RenderPath(context, series, points, bounds);
			}
			seriesPoints.Add(points);
		}

		if (!model.alfv())
		{
			for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
			{
				bool hasMaxY = false;
				bool hasMinY = false;
				float maxY = 0f;
				float minY = 0f;
				float centerX = 0f;
				bool hasFirst = false;
				bool hasLast = false;
				float firstY = 0f;
				float lastY = 0f;

				for (int listIndex = 0; listIndex < seriesPoints.Count; listIndex++)
				{
					ArrayList list = (ArrayList)seriesPoints[listIndex];
					if (list.Count <= categoryIndex || list[categoryIndex] == null)
					{
						continue;
					}

					PointF current = (PointF)list[categoryIndex];
					centerX = current.X;
					// The first point found sets maxY. The second point fixes the pair, and later
					// points widen it. A high-low line therefore needs at least two non-null
					// points.
					if (!hasMaxY)
					{
						maxY = current.Y;
						hasMaxY = true;
					}
					else if (!hasMinY)
					{
						if (maxY < current.Y)
						{
							minY = maxY;
							maxY = current.Y;
						}
						else
						{
							minY = current.Y;
						}
						hasMinY = true;
					}
					else
					{
						if (maxY < current.Y)
						{
							maxY = current.Y;
						}
						if (minY > current.Y)
						{
							minY = current.Y;
						}
					}

					// firstY comes only from the first list and lastY only from the last one. With
					// a single list, hasLast stays false and no bar is drawn.
					if (listIndex == 0)
					{
						firstY = current.Y;
						hasFirst = true;
					}
					else if (listIndex == seriesPoints.Count - 1)
					{
						lastY = current.Y;
						hasLast = true;
					}
				}

				if (owner.__nf5ca38f748a1d6eaf726b8a4() && hasMaxY && hasMinY)
				{
					highLowLines.__n5feceb66ffc86f38d952786c(centerX, maxY, centerX, minY);
				}

				if (owner.__n6f4b6612125fb3a0daecd279() && hasFirst && hasLast)
				{
					int width = (int)(barWidth / (1f + gapRatio));
					RectangleF barRect = default(RectangleF);
					// When the first series' point lies at or above the last one on screen, the
					// bar is drawn with downBars, and otherwise with upBars.
					if (firstY <= lastY)
					{
						barRect.Width = (float)width;
						barRect.Height = lastY - firstY;
						barRect.X = centerX - barRect.Width / 2f;
						barRect.Y = firstY;
						ClipLabelRect(context, downBars, barRect);
					}
					else
					{
						barRect.Width = (float)width;
						barRect.Height = firstY - lastY;
						barRect.X = centerX - barRect.Width / 2f;
						barRect.Y = lastY;
						ClipLabelRect(context, upBars, barRect);
					}
				}
			}

			// Clipping covers only the owner's points, including its null slots.
			PointLayoutBuilder.ClipPoints(context, owner, (IList)ownerPoints, bounds);
		}

		return result;
	}
}
