/*
 * Lays out and paints one line-type series inside a plot rectangle, with the other series stacked
 * on the same axis when it needs them. The method picks the primary or secondary axis pair and
 * computes a zero line and a category slot width. It then turns every point into stacked screen
 * coordinates, drawing error bars, drop lines and the series' own line segments along the way. A
 * second pass over the collected per-series point lists draws high-low lines and up/down bars per
 * category. Markers are drawn last, and a list of label anchors for the series' points is
 * returned.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayoutHelper
{
	/// <summary>
	/// Returns one object[] {series number, point index, location, category axis} per drawn point
	/// of the given series whose point flag is false; points of other series are never added.
	/// </summary>
	private static ArrayList DrawSeries(RenderContext context, DataSeries series, Rectangle bounds, float baseline)
	{
		ArrayList result = new ArrayList();

		ChartModel chart = series.mmt();

		ElementKind2[] excludedKinds = new ElementKind2[] {
			ElementKind2.Bar,
			ElementKind2.Column
		};

		AxisKind axisKind = series.mnm();

		SeriesCollection seriesCollection = chart.agbb();

		int seriesCount = seriesCollection.Count;

		// Stored as a percentage, so a setting of 50 gives 0.5, which later divides the up/down
		// bar width.
		float gapRatio = series.__n4523540f1504cd17100c4835() / 100f;

		ValueAxis categoryAxis;
		ValueAxis valueAxis;
		ArrayList categories;
		if (axisKind != AxisKind.Secondary)
		{
			categoryAxis = chart.agax();
			valueAxis = chart.agbe();
			categories = LayoutEngine2.FlattenItems(
				(IList)chart.agbb().aqqk(),
				series.mmt().__n7a61b53701befdae0eeeffae()
			);
		}
		else
		{
			categoryAxis = chart.agaw();
			valueAxis = chart.agbd();
			categories = LayoutEngine2.FlattenItems(
				(IList)chart.agbb().aqqi(),
				series.mmt().__n7a61b53701befdae0eeeffae()
			);
		}

		float zeroLine;
		// Puts the zero line max/(max-min) of the height away from the top edge, or from the
		// bottom edge when the flag is set. For example, with max 100, min -50, Y 0 and height
		// 300, the zero line is 0 + 100/150*300 = 200.
		if (valueAxis.__n2c624232cdd221771294dfbb())
		{
			zeroLine = bounds.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
		}
		else
		{
			zeroLine = bounds.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
		}

		bool showDropLines = series.__n9400f1b21cb527d7fa3d3eab();
		TextStyle dropLineStyle = series.mne();
		TextStyle highLowStyle = series.mnf();
		TextShape upBars = series.mnh();
		TextShape downBars = series.mni();
		int categoryCount = categories.Count;
		AxisScale baseUnit = categoryAxis.__n86e50149658661312a9e0b35();
		int minCategory = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		int maxCategory = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();

		int slotCount;
		// With this flag the count is inclusive, and points are centred in their slots further
		// down. Without it, a zero count is raised to 1 so that slotWidth never divides by zero.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
		{
			slotCount = DashPainter.CalculateDateDifference(baseUnit, maxCategory, minCategory, series.mmt().__n7a61b53701befdae0eeeffae()) + 1;
		}
		else
		{
			slotCount = DashPainter.CalculateDateDifference(baseUnit, maxCategory, minCategory, series.mmt().__n7a61b53701befdae0eeeffae());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}

		double slotWidth = (double)bounds.Width / (double)slotCount;
		float barWidth = 0f;
		ArrayList seriesPoints = new ArrayList();
		ArrayList visiblePoints = new ArrayList();
		IList stackSeries = seriesCollection.aqqj(axisKind, excludedKinds);

		// Walks every series in the stack on this axis, because stacked totals and the
		// per-category pass below need the other series as well as the one being drawn.
		for (int seriesIndex = 0; seriesIndex < stackSeries.Count; seriesIndex++)
		{
			DataSeries current = (DataSeries)stackSeries[seriesIndex];

			if (chart.agbq() && !current.Equals(series))
			{
				continue;
			}

			// Other series are only needed when one of the two flags that later gate the high-low
			// line and the up/down bars is set.
			if (!series.__n6f4b6612125fb3a0daecd279() && !series.__nf5ca38f748a1d6eaf726b8a4() && !current.Equals(series))
			{
				continue;
			}

			int stackIndex = seriesCollection.aqqj(current, axisKind, excludedKinds);
			int seriesNumber = current.mnp();
			Pen pen = null;
			ArrayList linePoints = new ArrayList();

			for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
			{
				DataPoint3 point = current.mnb().ong(pointIndex);
				if (point == null)
				{
					// A null placeholder keeps list indices equal to category indices for the
					// per-category pass below.
					linePoints.Add(null);
					if (current.Equals(series))
					{
						visiblePoints.Add(null);
					}
					continue;
				}

				// The pen is rebuilt for each point. The one left over from the last point is the
				// pen that DrawSegments uses.
				if (pen != null)
				{
					pen.Dispose();
				}
				pen = StrokeDrawer.CreatePen(point.xid());

				// Each category entry must print as an integer, or int.Parse throws.
				int category = int.Parse(categories[pointIndex].ToString());
				category = DashPainter.GetPeriodStart(baseUnit, category, series.mmt().__n7a61b53701befdae0eeeffae());
				int slotIndex = DashPainter.CalculateDateDifference(baseUnit, category, minCategory, series.mmt().__n7a61b53701befdae0eeeffae());
				float offset = (float)(slotWidth * slotIndex);
				// Reassigned for every point, so the up/down bars below use the width computed for
				// the last point of the last series processed.
				barWidth = (float)(slotWidth * DashPainter.CalculateDateDifference(
					baseUnit,
					DashPainter.AddDateUnits(
						categoryAxis.__n86e50149658661312a9e0b35(),
						categoryAxis.__ne629fa6598d732768f7c726b(),
						(int)categoryAxis.__n8527a891e224136950ff32ca(),
						category,
						series.mmt().__n7a61b53701befdae0eeeffae()
					),
					category,
					series.mmt().__n7a61b53701befdae0eeeffae()
				));

				if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
				{
					offset += (float)(slotWidth / 2d);
				}

				float x;
				// A set flag on the category axis mirrors x, so a point is placed offset pixels to
				// the left of the right edge.
				if (!categoryAxis.__n2c624232cdd221771294dfbb())
				{
					x = bounds.X + offset;
				}
				else
				{
					x = bounds.X + bounds.Width - offset;
				}

				double value = point.__n8527a891e224136950ff32ca();
				double total = value;
				// Positive values stack on the positive values below them, and negative values
				// stack on the non-positive ones. For example, with values 3 and -1 below, a value
				// of 5 stacks to 8 and a value of -2 stacks to -3. Null points below are skipped.
				if (value >= 0d)
				{
					for (int belowIndex = 0; belowIndex < stackIndex; belowIndex++)
					{
						DataPoint3 below = ((DataSeries)stackSeries[belowIndex]).mnb().ong(pointIndex);
						if (below == null)
						{
							continue;
						}
						double belowValue = below.__n8527a891e224136950ff32ca();
						if (belowValue > 0d)
						{
							total += belowValue;
						}
					}
				}
				else
				{
					for (int belowIndex = 0; belowIndex < stackIndex; belowIndex++)
					{
						DataPoint3 below = ((DataSeries)stackSeries[belowIndex]).mnb().ong(pointIndex);
						if (below == null)
						{
							continue;
						}
						double belowValue = below.__n8527a891e224136950ff32ca();
						if (belowValue <= 0d)
						{
							total += belowValue;
						}
					}
				}

				float height = (float)Math.Abs(total) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
				LabelPainter errorBars = series.mmv();

				// Error bars are handled here only when their direction is not Horizontal, and
				// never for points whose flag is set.
				if (errorBars != null && errorBars.__n4e07408562bedb8b60ce05c1() != ValueKind4.Horizontal)
				{
					PointF origin = new PointF(x, zeroLine);
					double plusValue = 0d;
					double minusValue = 0d;
					float plusLength = 0f;
					float minusLength = 0f;

					if (!point.__n5feceb66ffc86f38d952786c())
					{
						switch (errorBars.__ne7f6c011776e8db7cd330b54())
						{
							case LabelPosition2.Custom:
								// Custom amounts come from per-point lists. An index past the end
								// of a list gives 0 for that side.
								plusValue = errorBars.__n4b227777d4dd1fc61c6f884f().Count > pointIndex
									? errorBars.axbm(errorBars.__n4b227777d4dd1fc61c6f884f()[pointIndex])
									: 0d;
								minusValue = errorBars.__nef2d127de37b942baad06145().Count > pointIndex
									? errorBars.axbm(errorBars.__nef2d127de37b942baad06145()[pointIndex])
									: 0d;
								break;
							case LabelPosition2.FixedValue:
								plusValue = errorBars.__nd4735e3a265e16eee03f5971();
								minusValue = plusValue;
								break;
							case LabelPosition2.Percentage:
								// The percentage is taken of the point's own value, not of the
								// stacked total. For example, 10 with a value of -40 gives 4 on
								// each side.
								plusValue = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
								minusValue = plusValue;
								break;
						}

						plusLength = (float)plusValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
						minusLength = (float)minusValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;

						// Moves the origin from the zero line to the stacked end of the point,
						// using the same sign rules as y below.
						if (valueAxis.__n2c624232cdd221771294dfbb())
						{
							if (value < 0d)
							{
								origin.Y -= height;
							}
							else
							{
								origin.Y += height;
							}
						}
						else
						{
							if (value < 0d)
							{
								origin.Y += height;
							}
							else
							{
								origin.Y -= height;
							}
						}

						// Only the given series gets error bars; the other series are only used
						// for stacking.
						if (current.Equals(series))
						{
							errorBars.axbm(origin, plusLength, minusLength);
						}
					}
				}

				float y;
				if (valueAxis.__n2c624232cdd221771294dfbb())
				{
					if (value < 0d)
					{
						y = zeroLine - height;
					}
					else
					{
						y = zeroLine + height;
					}
				}
				else
				{
					if (value < 0d)
					{
						y = zeroLine + height;
					}
					else
					{
						y = zeroLine - height;
					}
				}

				PointF location = new PointF(x, y);
				// The first point goes in directly, and every later point is passed to
				// InsertSortedPoint together with the axis reversal flag.
				if (linePoints.Count != 0)
				{
					InsertSortedPoint(location, linePoints, categoryAxis.__n2c624232cdd221771294dfbb());
				}
				else
				{
					linePoints.Add(location);
				}

				if (!current.Equals(series))
				{
					continue;
				}

				// A drop line runs from the point to the baseline argument, not to zeroLine.
				if (showDropLines)
				{
					StrokeDrawer.DrawLineSegment(context, x, y, x, baseline, dropLineStyle);
				}

				visiblePoints.Add(location);

				if (!point.__n5feceb66ffc86f38d952786c())
				{
					result.Add(new object[]
					{
						seriesNumber,
						pointIndex,
						location,
						categoryAxis
					});
				}
			}

			// If every point was null, no point pen exists, so the series' own pen is created for
			// DrawSegments.
			if (current.Equals(series))
			{
				if (pen == null)
				{
					pen = StrokeDrawer.CreatePen(current.mmx());
				}
				DrawSegments(context, current, (IList)linePoints, pen, bounds);
			}

			if (pen != null)
			{
				pen.Dispose();
			}

			// The list is kept for every processed series, including the given one, in stack
			// order.
			seriesPoints.Add(linePoints);
		}

		for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
		{
			// The first non-null Y seeds maxY, and the second one also sets minY. A high-low line
			// therefore needs at least two series with a point in this category.
			bool hasMax = false;
			bool hasMin = false;
			float maxY = 0f;
			float minY = 0f;
			float x = 0f;
			bool hasFirst = false;
			bool hasLast = false;
			float first = 0f;
			float last = 0f;

			for (int index = 0; index < seriesPoints.Count; index++)
			{
				ArrayList linePoints = (ArrayList)seriesPoints[index];
				if (linePoints.Count <= pointIndex || linePoints[pointIndex] == null)
				{
					continue;
				}

				PointF location = (PointF)linePoints[pointIndex];
				x = location.X;

				if (!hasMax)
				{
					maxY = location.Y;
					hasMax = true;
				}
				else if (!hasMin)
				{
					if (maxY < location.Y)
					{
						minY = maxY;
						maxY = location.Y;
					}
					else
					{
						minY = location.Y;
					}
					hasMin = true;
				}
				else
				{
					if (maxY < location.Y)
					{
						maxY = location.Y;
					}
					if (minY > location.Y)
					{
						minY = location.Y;
					}
				}

				// Open comes from the first collected list and close from the last one.
				if (index == 0)
				{
					first = location.Y;
					hasFirst = true;
				}
				else if (index == seriesPoints.Count - 1)
				{
					last = location.Y;
					hasLast = true;
				}
			}

			// FitWithinBounds receives x by ref for both ends and can adjust the coordinates. The
			// line is drawn only when it returns true.
			if (series.__nf5ca38f748a1d6eaf726b8a4() && hasMax && hasMin
				&& FitWithinBounds(valueAxis.__nef2d127de37b942baad06145(), bounds, ref x, ref maxY, ref x, ref minY))
			{
				StrokeDrawer.DrawLineSegment(context, x, maxY, x, minY, highLowStyle);
			}

			if (series.__n6f4b6612125fb3a0daecd279() && hasFirst && hasLast)
			{
				// Shrinks the slot-based width by the gap ratio and truncates it. For example, a
				// width of 30 with a gap of 50 gives 30 / 1.5 = 20 pixels.
				int width = (int)(barWidth / (1f + gapRatio));
				RectangleF bar = default(RectangleF);
				// The bar spans the first and last Y values and is centred on the x of the last
				// non-null point in this category. When first is at or above last on screen, the
				// downBars shape is used; otherwise the upBars shape is used.
				if (first <= last)
				{
					bar.Width = (float)width;
					bar.Height = last - first;
					bar.X = x - bar.Width / 2f;
					bar.Y = first;
					DrawCellFrame(context, downBars, bar);
				}
				else
				{
					bar.Width = (float)width;
					bar.Height = first - last;
					bar.X = x - bar.Width / 2f;
					bar.Y = last;
					DrawCellFrame(context, upBars, bar);
				}
			}
		}

		// Markers are drawn after all lines and bars, from visiblePoints, which hold only the
		// given series' points and their null placeholders.
		DrawVisiblePoints(context, series, (IList)visiblePoints, bounds);

		return result;
	}
}
