/*
 * Positions point labels and lays out line-type series inside a plot rectangle. PlaceLabel sizes a
 * label and resolves Auto to a position from the series kind. It offsets the label from the anchor
 * by a gap that grows with bubble or point display size, then stores the rounded rectangle on the
 * label. CollectSegments turns each category of the series list from chartSeries.aqsr into pixel
 * points, drawing drop lines, error bars and the track only for the given series. It then scans
 * each category across all collected lists to draw high-low lines and up/down bars, draws the
 * visible points last, and returns one record per drawn point.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
	/// <summary>
	/// Computes the label's top-left from the anchor. Example: anchor (100,50), size 40x20, spacing
	/// 4 and Above give left 80 and top 50-20-4=26, less LabelLayout.baan.
	/// </summary>
	internal static void PlaceLabel(RenderContext context, AxisScale scale, int seriesIndex, int pointIndex, PointF anchor, int labelIndex)
	{
		DataSeries seriesList = scale.osc().agdh();
		DataSeries2 series = seriesList.aqst(seriesIndex);
		DataPoint3 point = series.mpg().opl(pointIndex);
		LabelItem label = point.xkk();

		SizeF size = LabelLayout.baao(context, scale, seriesList, seriesIndex, pointIndex, labelIndex);
		float left = 0;
		float top = 0;
		// The base gap of 4 grows by half of point.xjz for bubble kinds, so a bubble with xjz 10
		// gives 9. Otherwise it grows by half the display setting's __nd4735e3a265e16eee03f5971
		// value when that setting's mode is not None.
		float spacing = 4;

		if (series.__n8527a891e224136950ff32ca() == ArgumentKind.Bubble || series.__n8527a891e224136950ff32ca() == ArgumentKind.Bubble3D)
		{
			spacing += point.xjz / 2F;
		}
		else if (point.__n4b227777d4dd1fc61c6f884f().__n4e07408562bedb8b60ce05c1() != DisplayMode.None)
		{
			// The half is truncated to int, so a value of 7 adds 3 rather than 3.5.
			spacing += (int)(point.__n4b227777d4dd1fc61c6f884f().__nd4735e3a265e16eee03f5971() / 2F);
		}

		LabelPosition position = label.__n7902699be42c8a8e46fbbb45();
		// Auto is resolved from the kind of seriesList.aqsr(seriesIndex), a separate lookup from
		// the aqst call above.
		if (position == LabelPosition.Auto)
		{
			position = LabelLayout.baao(seriesList.aqsr(seriesIndex).__n8527a891e224136950ff32ca());
		}

		switch (position)
		{
			// Center ignores spacing and baan, so bubble or display size never moves a centred
			// label.
			case LabelPosition.Center:
				left = anchor.X - size.Width / 2;
				top = anchor.Y - size.Height / 2;
				break;
			case LabelPosition.Above:
				left = anchor.X - size.Width / 2;
				top = anchor.Y - size.Height - spacing;
				// Above and Below always add baan; Left and the default case add it only when the
				// label's flag is true.
				top -= LabelLayout.baan;
				break;
			case LabelPosition.Below:
				left = anchor.X - size.Width / 2;
				top = anchor.Y + spacing;
				top += LabelLayout.baan;
				break;
			case LabelPosition.Left:
				left = anchor.X - size.Width - spacing;
				top = anchor.Y - size.Height / 2;
				if (label.__n8527a891e224136950ff32ca())
				{
					left -= LabelLayout.baan;
				}
				break;
			// Right and any other position start the label spacing past the anchor, vertically
			// centred on it.
			default:
				left = anchor.X + spacing;
				top = anchor.Y - size.Height / 2;
				if (label.__n8527a891e224136950ff32ca())
				{
					left += LabelLayout.baan;
				}
				break;
		}

		// Left and top go through axcf while width and height go through axcd. agaw is called only
		// after the rectangle is assigned, and agaa is read after that call.
		label.aasi().agab = new Rectangle(MathUtil2.axcf(left), MathUtil2.axcf(top), MathUtil2.axcd(size.Width), MathUtil2.axcd(size.Height));
		label.aasi().agaw();
		LabelLayout.baao(context, scale, seriesList, seriesIndex, pointIndex, label.aasi().agaa);
	}

	/// <summary>
	/// Returns object[] entries of {seriesOrder, pointIndex, location, categoryAxis}. baseY is the
	/// pixel row of baseValue.
	/// </summary>
	private static ArrayList CollectSegments(RenderContext context, DataSeries2 series, Rectangle bounds, float baseY, double baseValue)
	{
		ArrayList items = new ArrayList();
		ChartModel chart = series.moy();
		ArgumentKind[] options = new ArgumentKind[] { ArgumentKind.Line, ArgumentKind.LineMarkers };
		AxisKind axisKind = series.mpr();
		DataSeries chartSeries = chart.agdh();
		int count = chartSeries.Count;
		// The percentage becomes a ratio, so 150 gives 1.5 and a later bar width of spanWidth/2.5.
		float gapRatio = series.__n4523540f1504cd17100c4835() / (float)100;

		AxisScale categoryAxis;
		AxisScale valueAxis;
		ArrayList categories;
		if (axisKind == AxisKind.Secondary)
		{
			categoryAxis = chart.agdc();
			valueAxis = chart.agdj();
			categories = ListHelper.hle((IList)chart.agdh().aqsq(), series.moy().__n7a61b53701befdae0eeeffae());
		}
		else
		{
			categoryAxis = chart.agdd();
			valueAxis = chart.agdk();
			categories = ListHelper.hle((IList)chart.agdh().aqss(), series.moy().__n7a61b53701befdae0eeeffae());
		}

		double maximum;
		// Maximum, minimum and baseValue all pass through axcg together, so they stay in the same
		// units for height ratios.
		if (valueAxis.__n3fdba35f04dc8c462986c992())
		{
			maximum = MathUtil2.axcg(valueAxis.__nb17ef6d19c7a5b1ee83b907c());
		}
		else
		{
			maximum = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		}

		double minimum;
		if (valueAxis.__n3fdba35f04dc8c462986c992())
		{
			minimum = MathUtil2.axcg(valueAxis.__nf5ca38f748a1d6eaf726b8a4());
		}
		else
		{
			minimum = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		}

		if (valueAxis.__n3fdba35f04dc8c462986c992())
		{
			baseValue = MathUtil2.axcg(baseValue);
		}

		bool hasDropLines = series.__n9400f1b21cb527d7fa3d3eab();
		LabelFormat dropLineFormat = series.mpj();
		LabelFormat highLowFormat = series.mpk();
		BandModel upBar = series.mpm();
		BandModel downBar = series.mpn();
		int categoryCount = categories.Count;
		ValueRange categoryRange = categoryAxis.__n86e50149658661312a9e0b35();
		int categoryMinimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		int categoryMaximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();

		int slotCount;
		// When either flag is set, one extra slot is added and points are centred in their slot
		// below. Otherwise a zero count is raised to 1, which keeps the slotWidth division finite.
		// Example: width 600 and axdc result 5 give 6 slots of 100, and position 2 gets offset
		// 250.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
		{
			slotCount = ScaleMath.axdc(categoryRange, categoryMaximum, categoryMinimum, series.moy().__n7a61b53701befdae0eeeffae()) + 1;
		}
		else
		{
			slotCount = ScaleMath.axdc(categoryRange, categoryMaximum, categoryMinimum, series.moy().__n7a61b53701befdae0eeeffae());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}

		double slotWidth = (double)bounds.Width / (double)slotCount;
		float spanWidth = 0;
		ArrayList seriesPoints = new ArrayList();
		ArrayList visiblePoints = new ArrayList();
		IList lineSeries = chartSeries.aqsr(axisKind, options);

		for (int seriesIndex = 0; seriesIndex < lineSeries.Count; seriesIndex++)
		{
			DataSeries2 current = (DataSeries2)lineSeries[seriesIndex];
			// Other series are collected only when neither agdw nor both of the given series'
			// high-low and up/down flags stop them; they feed the per-category scan.
			if (chart.agdw() && !current.Equals(series))
			{
				continue;
			}
			if (!series.__n6f4b6612125fb3a0daecd279() && !series.__nf5ca38f748a1d6eaf726b8a4() && !current.Equals(series))
			{
				continue;
			}

			int seriesOrder = current.mpu();
			Pen pen = null;
			ArrayList points = new ArrayList();

			for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
			{
				DataPoint3 point = current.mpg().opl(pointIndex);
				// Skipped points add null so each list index keeps matching its category index,
				// which the scan relies on.
				if (point == null || point.__n5feceb66ffc86f38d952786c() || point.xko())
				{
					points.Add(null);
					if (current.Equals(series))
					{
						visiblePoints.Add(null);
					}
					continue;
				}

				// The pen is rebuilt for each drawn point and the previous one disposed, so the
				// track uses the last point's pen, or mpc if no point was drawn.
				if (pen != null)
				{
					pen.Dispose();
				}
				pen = GraphicsHelper.xir(point.xkj());

				// Category entries must parse as int; int.Parse throws on anything else.
				int categoryValue = int.Parse(categories[pointIndex].ToString());
				categoryValue = ScaleMath.axda(categoryRange, categoryValue, series.moy().__n7a61b53701befdae0eeeffae());
				int categoryPosition = ScaleMath.axdc(categoryRange, categoryValue, categoryMinimum, series.moy().__n7a61b53701befdae0eeeffae());
				float offset = (float)(slotWidth * categoryPosition);
				// spanWidth is overwritten for every point, so the up/down bars use the value from
				// the last drawn point.
				spanWidth = (float)(slotWidth * ScaleMath.axdc(categoryRange, ScaleMath.axda(categoryAxis.__n86e50149658661312a9e0b35(), categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), categoryValue, series.moy().__n7a61b53701befdae0eeeffae()), categoryValue, series.moy().__n7a61b53701befdae0eeeffae()));

				if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
				{
					offset += (float)(slotWidth / 2);
				}

				float x;
				// A reversed category axis measures x from the right edge.
				if (!categoryAxis.__n2c624232cdd221771294dfbb())
				{
					x = bounds.X + offset;
				}
				else
				{
					x = bounds.X + bounds.Width - offset;
				}

				float y = baseY;
				float value = (float)point.__n8527a891e224136950ff32ca();
				// Example: value 30, baseValue 0, range 0 to 100 and height 200 give 60 pixels.
				float valueHeight = (float)((value - baseValue) / (maximum - minimum) * bounds.Height);

				AxisScale2 errorBars = series.mpa();
				if (errorBars != null && errorBars.__n4e07408562bedb8b60ce05c1() != ItemState.None)
				{
					PointF errorOrigin = new PointF(x, baseY);
					double plusAmount = 0;
					double minusAmount = 0;

					// Custom reads per-point amounts only when a list is long enough, otherwise 0.
					// Fixed mirrors one amount, and Percentage of 10 with value -40 gives 4 each
					// way. Any other mode leaves both at 0.
					switch (errorBars.__ne7f6c011776e8db7cd330b54())
					{
						case LabelMode.Custom:
							if (errorBars.__n4b227777d4dd1fc61c6f884f().Count > pointIndex)
							{
								plusAmount = errorBars.axdx(errorBars.__n4b227777d4dd1fc61c6f884f()[pointIndex]);
							}
							if (errorBars.__nef2d127de37b942baad06145().Count > pointIndex)
							{
								minusAmount = errorBars.axdx(errorBars.__nef2d127de37b942baad06145()[pointIndex]);
							}
							break;
						case LabelMode.Fixed:
							plusAmount = errorBars.__nd4735e3a265e16eee03f5971();
							minusAmount = plusAmount;
							break;
						case LabelMode.Percentage:
							plusAmount = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100.0;
							minusAmount = plusAmount;
							break;
					}

					float plusHeight = (float)plusAmount / (float)(maximum - minimum) * bounds.Height;
					float minusHeight = (float)minusAmount / (float)(maximum - minimum) * bounds.Height;

					if (valueAxis.__n2c624232cdd221771294dfbb())
					{
						errorOrigin.Y += valueHeight;
					}
					else
					{
						errorOrigin.Y -= valueHeight;
					}

					// Error amounts are computed for every collected series but drawn only for the
					// given one.
					if (current.Equals(series))
					{
						errorBars.axdx(errorOrigin, plusHeight, minusHeight);
					}
				}

				// A reversed value axis moves larger values down instead of up.
				if (valueAxis.__n2c624232cdd221771294dfbb())
				{
					y += valueHeight;
				}
				else
				{
					y -= valueHeight;
				}

				PointF location = new PointF(x, y);
				// Every entry after the first, null placeholders included, goes through
				// InsertSorted with the axis reversal flag.
				if (points.Count != 0)
				{
					InsertSorted(location, points, categoryAxis.__n2c624232cdd221771294dfbb());
				}
				else
				{
					points.Add(location);
				}

				if (current.Equals(series))
				{
					if (hasDropLines)
					{
						GraphicsHelper.xiq(context, x, y, x, baseY, dropLineFormat);
					}
					visiblePoints.Add(location);
					items.Add(new object[] { seriesOrder, pointIndex, location, categoryAxis });
				}
			}

			if (current.Equals(series))
			{
				if (pen == null)
				{
					pen = GraphicsHelper.xir(current.mpc());
				}
				// Only the given series' track is stroked, but every series' pen is disposed
				// before its list is stored.
				StrokeTrack(context, series, points, pen, bounds);
			}
			if (pen != null)
			{
				pen.Dispose();
			}
			seriesPoints.Add(points);
		}

		// For each category, bottomY keeps the largest pixel y and topY the smallest. Example: ys
		// 120, 80, 150 give bottom 150 and top 80.
		for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
		{
			bool started = false;
			bool hasRange = false;
			float bottomY = 0;
			float topY = 0;
			float lineX = 0;
			bool hasOpen = false;
			bool hasClose = false;
			float openY = 0;
			float closeY = 0;

			for (int listIndex = 0; listIndex < seriesPoints.Count; listIndex++)
			{
				ArrayList list = (ArrayList)seriesPoints[listIndex];
				if (list.Count <= categoryIndex || list[categoryIndex] == null)
				{
					continue;
				}

				PointF pointLocation = (PointF)list[categoryIndex];
				lineX = pointLocation.X;

				if (!started)
				{
					bottomY = pointLocation.Y;
					started = true;
				}
				else if (!hasRange)
				{
					if (bottomY < pointLocation.Y)
					{
						topY = bottomY;
						bottomY = pointLocation.Y;
					}
					else
					{
						topY = pointLocation.Y;
					}
					hasRange = true;
				}
				else
				{
					if (bottomY < pointLocation.Y)
					{
						bottomY = pointLocation.Y;
					}
					if (topY > pointLocation.Y)
					{
						topY = pointLocation.Y;
					}
				}

				// Open comes from the first collected series and close only from the last
				// collected series, so up/down bars need both present at that category.
				if (listIndex == 0)
				{
					openY = pointLocation.Y;
					hasOpen = true;
				}
				else if (listIndex == seriesPoints.Count - 1)
				{
					closeY = pointLocation.Y;
					hasClose = true;
				}
			}

			if (series.__nf5ca38f748a1d6eaf726b8a4() && started && hasRange)
			{
				// A high-low line needs points from at least two series at this category and a
				// true result from IsWithinBounds on the adjusted coordinates.
				if (IsWithinBounds(valueAxis.__nef2d127de37b942baad06145(), bounds, ref lineX, ref bottomY, ref lineX, ref topY))
				{
					GraphicsHelper.xiq(context, lineX, bottomY, lineX, topY, highLowFormat);
				}
			}

			if (series.__n6f4b6612125fb3a0daecd279() && hasOpen && hasClose)
			{
				int barWidth = (int)(spanWidth / (1f + gapRatio));
				RectangleF barBounds = new RectangleF();
				// Example: open 100 and close 140 give a downBar of height 40 starting at y 100;
				// the reverse case uses upBar from closeY.
				if (openY <= closeY)
				{
					barBounds.Width = barWidth;
					barBounds.Height = closeY - openY;
					barBounds.X = lineX - barBounds.Width / 2;
					barBounds.Y = openY;
					DrawFilledRegion(context, downBar, barBounds);
				}
				else
				{
					barBounds.Width = barWidth;
					barBounds.Height = openY - closeY;
					barBounds.X = lineX - barBounds.Width / 2;
					barBounds.Y = closeY;
					DrawFilledRegion(context, upBar, barBounds);
				}
			}
		}

		// Visible points are drawn after every line and bar of this call.
		DrawVisiblePoints(context, series, visiblePoints, bounds);
		return items;
	}
}
