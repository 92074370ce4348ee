/*
 * Lays out line-chart output for one chart model. PlaceDataLabel works out a data label's top-left
 * corner from the point, the label size and a marker-based offset. It stores the result as the
 * label's originalBounds, lets the label lay itself out, and passes the resulting bounds to
 * TextFormatter. LayoutLabelGroups maps each category value of the line models in the model's axis
 * group to a pixel point, and draws drop lines, error bars and the model's path as it goes. It
 * then draws high-low lines and up/down bars across all collected series per category, draws the
 * model's visible points, and returns one entry per drawn point.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout2
{
	internal static void PlaceDataLabel(RenderContext2 context, ChartSeries2 series, int chartIndex, int pointIndex, PointF point, int markerSize)
	{
		SeriesCollection collection = series.pab().ahcs();
		ChartModel3 model = collection.aryl(chartIndex);
		DataPoint3 dataPoint = model.mvy().oxl(pointIndex);
		LabelInfo label = dataPoint.yeq();
		// The label size is measured first because every position case below centres or offsets
		// the label by its width and height.
		SizeF size = TextFormatter.bbja(context, series, collection, chartIndex, pointIndex, markerSize);
		float x = 0f;
		float y = 0f;
		// The base gap of 4 grows by half the marker size, so the label clears the marker edge
		// rather than its centre; the int cast truncates, so a value of 7 adds 3.
		float offset = 4f;
		if (model.__n8527a891e224136950ff32ca() == TokenKind.LineMarkers || model.__n8527a891e224136950ff32ca() == TokenKind.StackedLineMarkers)
		{
			offset += dataPoint.yef / 2f;
		}
		else if (dataPoint.yen().__n4e07408562bedb8b60ce05c1() != Alignment3.None)
		{
			offset += (int)(dataPoint.yen().__nd4735e3a265e16eee03f5971() / 2f);
		}

		LabelPosition position = label.__n7902699be42c8a8e46fbbb45();
		// Default is resolved through the chart kind of the collection's entry at chartIndex, so
		// the switch never sees Default.
		if (position == LabelPosition.Default)
		{
			position = TextFormatter.bbja(collection.__n5feceb66ffc86f38d952786c(chartIndex).__n8527a891e224136950ff32ca());
		}

		switch (position)
		{
			case LabelPosition.Center:
				x = point.X - size.Width / 2f;
				y = point.Y - size.Height / 2f;
				break;

			// With point (100,100), a 40x12 label and offset 4, Top gives x = 80 and y = 84 minus
			// bbiz.
			case LabelPosition.Top:
				x = point.X - size.Width / 2f;
				y = point.Y - size.Height - offset;
				y -= TextFormatter.bbiz;
				break;

			case LabelPosition.Bottom:
				x = point.X - size.Width / 2f;
				y = point.Y + offset;
				y += TextFormatter.bbiz;
				break;

			case LabelPosition.Left:
				x = point.X - size.Width - offset;
				y = point.Y - size.Height / 2f;
				if (label.__nd4735e3a265e16eee03f5971())
				{
					x -= TextFormatter.bbiz;
				}
				break;

			// InsideEnd, InsideBase and any unlisted position all fall back to placing the label
			// right of the point.
			case LabelPosition.Right:
			case LabelPosition.InsideEnd:
			case LabelPosition.InsideBase:
			default:
				x = point.X + offset;
				y = point.Y - size.Height / 2f;
				if (label.__nd4735e3a265e16eee03f5971())
				{
					x += TextFormatter.bbiz;
				}
				break;
		}

		label.abnb().originalBounds = new Rectangle(MathHelper.ayjp(x), MathHelper.ayjp(y), MathHelper.ayjn(size.Width), MathHelper.ayjn(size.Height));
		label.abnb().LayoutBounds();
		// LayoutBounds runs before this call, so the bounds passed on are the laid-out ones, not
		// originalBounds.
		TextFormatter.bbja(context, series, collection, chartIndex, pointIndex, label.abnb().bounds);
	}

	private static ArrayList LayoutLabelGroups(RenderContext2 context, ChartModel3 model, Rectangle plotArea, float baseY, double baseValue)
	{
		ArrayList result = new ArrayList();
		ChartModel4 chart = model.mvq();
		TokenKind[] kinds = new TokenKind[2];
		kinds[0] = TokenKind.Line;
		kinds[1] = TokenKind.StackedLine;
		LegendPosition axisGroup = model.mwh();
		SeriesCollection collection = chart.ahcs();
		int seriesCount = collection.Count;
		float gapRatio = model.__n4523540f1504cd17100c4835() / 100f;

		ChartSeries2 categoryAxis;
		ChartSeries2 valueAxis;
		ArrayList categories;
		if (axisGroup != LegendPosition.Secondary)
		{
			categoryAxis = chart.ahco();
			valueAxis = chart.ahcv();
			// The axis group picks which axis pair and which category list are used; the lists are
			// flattened into one category per index.
			categories = AxisTickCalculator.FlattenNestedLists((IList)chart.ahcs().arym(), model.mvq().__n7a61b53701befdae0eeeffae());
		}
		else
		{
			categoryAxis = chart.__n4a44dc15364204a80fe80e90();
			valueAxis = chart.ahcu();
			categories = AxisTickCalculator.FlattenNestedLists((IList)chart.ahcs().aryk(), model.mvq().__n7a61b53701befdae0eeeffae());
		}

		double maxValue = valueAxis.__ne7f6c011776e8db7cd330b54()
			? MathHelper.ayjq(valueAxis.__nb17ef6d19c7a5b1ee83b907c())
			: valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		double minValue = valueAxis.__ne7f6c011776e8db7cd330b54()
			? MathHelper.ayjq(valueAxis.__nf5ca38f748a1d6eaf726b8a4())
			: valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		baseValue = valueAxis.__ne7f6c011776e8db7cd330b54() ? MathHelper.ayjq(baseValue) : baseValue;

		bool drawDropLines = model.__n9400f1b21cb527d7fa3d3eab();
		AxisLabelOptions dropLineOptions = model.__nef2d127de37b942baad06145();
		AxisLabelOptions highLowOptions = model.mwb();
		CellLayout upBarLayout = model.__n4b227777d4dd1fc61c6f884f();
		CellLayout downBarLayout = model.mwd();
		int categoryCount = categories.Count;
		AxisScale2 scale = categoryAxis.__nd4735e3a265e16eee03f5971();
		int scaleMin = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		int scaleMax = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		int slotCount = 0;
		// When either flag is set, points sit in the middle of a slot, which needs one extra slot.
		// If GetDateDifference gives 4, slotCount is 5, a 500-wide plot gets 100-wide slots, and
		// slot 2 lands at 250 after the half-slot shift at the later step.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
		{
			slotCount = ChartRenderer4.GetDateDifference(scale, scaleMax, scaleMin, model.mvq().__n7a61b53701befdae0eeeffae()) + 1;
		}
		else
		{
			slotCount = ChartRenderer4.GetDateDifference(scale, scaleMax, scaleMin, model.mvq().__n7a61b53701befdae0eeeffae());
			// A zero difference is raised to 1 so slotWidth is not a division by zero.
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}

		double slotWidth = (double)plotArea.Width / (double)slotCount;
		float barWidth = 0f;
		ArrayList seriesPoints = new ArrayList();
		ArrayList visiblePoints = new ArrayList();
		IList lineModels = collection.aryl(axisGroup, kinds);
		for (int modelIndex = 0; modelIndex < lineModels.Count; modelIndex++)
		{
			ChartModel3 current = (ChartModel3)lineModels[modelIndex];
			// Other series are collected only when the up/down bar or high-low flags need
			// cross-series values and ahdk is not set; otherwise only the model itself is laid
			// out.
			if (chart.ahdk() && !current.Equals((object)model))
			{
				continue;
			}
			if (!model.__n6f4b6612125fb3a0daecd279() && !model.__nf5ca38f748a1d6eaf726b8a4() && !current.Equals((object)model))
			{
				continue;
			}

			int seriesIndex = current.mwj();
			Pen pen = null;
			ArrayList points = new ArrayList();
			for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
			{
				DataPoint3 dataPoint = current.mvy().oxl(categoryIndex);
				// Missing or flagged points add null so each list index stays aligned with its
				// category index, which the per-category pass further down relies on.
				if (dataPoint == null || dataPoint.__n5feceb66ffc86f38d952786c() || dataPoint.yes())
				{
					points.Add(null);
					if (current.Equals((object)model))
					{
						visiblePoints.Add(null);
					}
					continue;
				}

				// A pen is made per point from that point's style, and the previous one is
				// disposed, so only the last point's pen survives to draw the path.
				if (pen != null)
				{
					pen.Dispose();
				}
				pen = LineRenderer.CreatePen(dataPoint.yep());
				// Each category must parse as an integer, otherwise int.Parse throws.
				int category = int.Parse(categories[categoryIndex].ToString());
				category = ChartRenderer4.TruncateDatePart(scale, category, model.mvq().__n7a61b53701befdae0eeeffae());
				int slot = ChartRenderer4.GetDateDifference(scale, category, scaleMin, model.mvq().__n7a61b53701befdae0eeeffae());
				float xOffset = (float)(slotWidth * slot);
				// barWidth keeps the value from the last laid-out point and is later used to size
				// up/down bars.
				barWidth = (float)(slotWidth * ChartRenderer4.GetDateDifference(scale,
					ChartRenderer4.AddDateInterval(categoryAxis.__nd4735e3a265e16eee03f5971(), categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), category, model.mvq().__n7a61b53701befdae0eeeffae()),
					category, model.mvq().__n7a61b53701befdae0eeeffae()));
				if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
				{
					xOffset += (float)(slotWidth / 2d);
				}

				float x = 0f;
				// A reversed category axis measures the offset back from the right edge.
				if (categoryAxis.__n44cb730c420480a0477b505a())
				{
					x = plotArea.X + plotArea.Width - xOffset;
				}
				else
				{
					x = plotArea.X + xOffset;
				}

				float y = baseY;
				float value = (float)dataPoint.__n8527a891e224136950ff32ca();
				// With value 30, base 0, a 0 to 100 range and height 200, valueHeight is 60, so y
				// becomes baseY minus 60 unless the value axis is reversed.
				float valueHeight = (float)((value - baseValue) / (maxValue - minValue) * plotArea.Height);
				BarSeries errorBars = model.mvs();
				if (errorBars != null && errorBars.__n4e07408562bedb8b60ce05c1() != FlagKind.None)
				{
					PointF barOrigin = new PointF(x, baseY);
					double plusValue = 0d;
					double minusValue = 0d;
					// Custom takes per-category values and uses 0 past the end of its lists. Fixed
					// uses one value both ways. Percentage of 10 on a value of -25 gives 2.5 both
					// ways.
					switch (errorBars.__ne7f6c011776e8db7cd330b54())
					{
						case LabelMode.Custom:
							plusValue = errorBars.__n4b227777d4dd1fc61c6f884f().Count > categoryIndex
								? errorBars.ayli(errorBars.__n4b227777d4dd1fc61c6f884f()[categoryIndex])
								: 0d;
							minusValue = errorBars.__nef2d127de37b942baad06145().Count > categoryIndex
								? errorBars.ayli(errorBars.__nef2d127de37b942baad06145()[categoryIndex])
								: 0d;
							break;
						case LabelMode.Fixed:
							plusValue = errorBars.__nd4735e3a265e16eee03f5971();
							minusValue = plusValue;
							break;
						case LabelMode.Percentage:
							plusValue = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
							minusValue = plusValue;
							break;
					}

					float plusHeight = (float)plusValue / (float)(maxValue - minValue) * plotArea.Height;
					float minusHeight = (float)minusValue / (float)(maxValue - minValue) * plotArea.Height;
					if (valueAxis.__n44cb730c420480a0477b505a())
					{
						barOrigin.Y += valueHeight;
					}
					else
					{
						barOrigin.Y -= valueHeight;
					}
					// Error bars are drawn only for the model's own series.
					if (current.Equals((object)model))
					{
						errorBars.ayli(barOrigin, plusHeight, minusHeight);
					}
				}

				if (valueAxis.__n44cb730c420480a0477b505a())
				{
					y += valueHeight;
				}
				else
				{
					y -= valueHeight;
				}

				PointF point = new PointF(x, y);
				// The first point is appended; later ones go through InsertPointSorted using the
				// category-axis reversal flag.
				if (points.Count != 0)
				{
					InsertPointSorted(point, points, categoryAxis.__n44cb730c420480a0477b505a());
				}
				else
				{
					points.Add(point);
				}

				if (current.Equals((object)model))
				{
					if (drawDropLines)
					{
						LineRenderer.DrawLine(context, x, y, x, baseY, dropLineOptions);
					}
					visiblePoints.Add(point);
					// Each result entry holds the series index, category index, pixel point and
					// category axis, in that order.
					object[] entry = new object[4];
					entry[0] = seriesIndex;
					entry[1] = categoryIndex;
					entry[2] = point;
					entry[3] = categoryAxis;
					result.Add(entry);
				}
			}

			if (current.Equals((object)model))
			{
				// If every point was skipped, no per-point pen exists, so the series-level style
				// provides one for the path.
				if (pen == null)
				{
					pen = LineRenderer.CreatePen(current.mvu());
				}
				DrawPathSegments(context, model, (IList)points, pen, plotArea);
			}
			if (pen != null)
			{
				pen.Dispose();
			}
			seriesPoints.Add(points);
		}

		for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
		{
			bool hasHigh = false;
			bool hasLow = false;
			float highY = 0f;
			float lowY = 0f;
			float pointX = 0f;
			bool hasFirst = false;
			bool hasLast = false;
			float firstY = 0f;
			float lastY = 0f;
			// Across all lists, highY ends as the largest Y and lowY as the smallest; Ys of 50, 80
			// and 30 give high 80 and low 30.
			for (int listIndex = 0; listIndex < seriesPoints.Count; listIndex++)
			{
				ArrayList list = (ArrayList)seriesPoints[listIndex];
				if (list.Count <= pointIndex || list[pointIndex] == null)
				{
					continue;
				}

				PointF current = (PointF)list[pointIndex];
				pointX = current.X;
				if (!hasHigh)
				{
					highY = current.Y;
					hasHigh = true;
				}
				else if (!hasLow)
				{
					if (highY < current.Y)
					{
						lowY = highY;
						highY = current.Y;
					}
					else
					{
						lowY = current.Y;
					}
					hasLow = true;
				}
				else
				{
					if (highY < current.Y)
					{
						highY = current.Y;
					}
					if (lowY > current.Y)
					{
						lowY = current.Y;
					}
				}

				// Open comes from the first collected list and close from the last one.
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

			// FitsWithinBounds takes the coordinates by ref, so it may adjust them before the line
			// is drawn.
			if (model.__nf5ca38f748a1d6eaf726b8a4() && hasHigh && hasLow
				&& FitsWithinBounds(valueAxis.pao(), plotArea, ref pointX, ref highY, ref pointX, ref lowY))
			{
				LineRenderer.DrawLine(context, pointX, highY, pointX, lowY, highLowOptions);
			}

			// With only one collected list, index 0 is also the last, but the else branch means
			// hasLast stays false and no bar is drawn.
			if (model.__n6f4b6612125fb3a0daecd279() && hasFirst && hasLast)
			{
				// A barWidth of 60 with a gap of 150 gives 60 / 2.5 = 24.
				int barSize = (int)(barWidth / (1f + gapRatio));
				RectangleF barRect = default(RectangleF);
				// A first Y not greater than the last Y spans the bar downward from firstY and
				// uses downBarLayout; equal values give a zero-height bar.
				if (firstY <= lastY)
				{
					barRect.Width = (float)barSize;
					barRect.Height = lastY - firstY;
					barRect.X = pointX - barRect.Width / 2f;
					barRect.Y = firstY;
					DrawBarFill(context, downBarLayout, barRect);
				}
				else
				{
					barRect.Width = (float)barSize;
					barRect.Height = firstY - lastY;
					barRect.X = pointX - barRect.Width / 2f;
					barRect.Y = lastY;
					DrawBarFill(context, upBarLayout, barRect);
				}
			}
		}

		// visiblePoints keeps nulls at skipped categories, so its indices match the categories.
		DrawVisiblePoints(context, model, (IList)visiblePoints, plotArea);
		return result;
	}
}
