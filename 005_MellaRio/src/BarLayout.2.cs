/*
 * Maps chart series values to pixel points inside a plot rectangle, draws the series line through
 * them, and adds drop lines, high-low lines, up/down bars, error bars and connectors.
 * LayoutSeriesPoints spreads categories evenly across the plot width. It hands off to
 * LayoutStackedSeriesPoints when the category axis mode is SelectionMode2.Value2; there X comes
 * from AxisIntervalMath over integer category values. Both return label entries shaped as
 * object[4] { seriesIndex, pointIndex, PointF, ChartAxis }, which PositionAllLabels later unpacks
 * into PositionPointLabel. DrawSplineSeries splits a point run into straight and curved pieces and
 * draws pieces that cross the plot edge through DrawCurveScaled, which lowers tension for very
 * large extents.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BarLayout
{
	/// <summary>
	/// Draws the points as curves. With two points it draws one curve at tension 0.5. With three or
	/// more it splits the run into "line" pieces (sharp, narrow turns) and "curve" pieces, and
	/// flushes pieces that leave or re-enter plotArea. A single point draws nothing.
	/// </summary>
	private static void DrawSplineSeries(IGraphicsCanvas canvas, ChartSeries series, ArrayList points, Rectangle plotArea)
	{
		Pen pen = null;
		GraphicsPath path = new GraphicsPath();
		PointF[] pointArray = DrawingUtilities.ToPointFArray(points);
		if (pointArray.Length > 1)
		{
			path.AddCurve(pointArray);
			// The pen is built from the path of the whole run and is disposed once all drawing is
			// done.
			pen = series.method_7().method_18(path);
			// scaledTension is the starting tension for pieces that cross the plot edge;
			// DrawCurveScaled may lower it further.
			float scaledTension = 0.3f;
			float tension = 0.5f;
			if (points.Count < 3)
			{
				canvas.DrawCurveTensionF(pen, ToPointArray(points), tension);
			}
			else
			{
				// pending holds the points gathered since the last flush. hasOutside and hasInside
				// record whether any of them fell outside or inside plotArea.
				ArrayList pending = new ArrayList();
				bool hasOutside = false;
				bool hasInside = false;
				// The key suffix i keeps keys unique, because each iteration adds at most one
				// "curve"/"line" key and one "lineList"/"curveList" key. The prefix decides how a
				// run is drawn: any key containing "curve" is drawn as a curve, and every other
				// key is drawn as points.
				Dictionary<string, ArrayList> segments = new Dictionary<string, ArrayList>();
				ArrayList lineSegment = new ArrayList();
				ArrayList curveSegment = new ArrayList();
				bool startLine = true;
				bool startCurve = true;
				bool drawLastCurve = true;
				for (int i = 0; i < points.Count; i++)
				{
					PointF point = (PointF)points[i];
					pending.Add(point);
					if (pending.Count >= 3)
					{
						PointF first = (PointF)pending[pending.Count - 3];
						PointF middle = (PointF)pending[pending.Count - 2];
						// Y is negated because screen Y grows downward. Example: first (0,100),
						// middle (10,90), point (12,40) give previousSlope 1 and currentSlope 25.
						// The difference of 24 exceeds 11.43005 and dx 2 is under 5, so the point
						// joins a line run.
						float previousSlope = -(middle.Y - first.Y) / (middle.X - first.X);
						float currentSlope = -(point.Y - middle.Y) / (point.X - middle.X);
						float previousRise = middle.Y - first.Y;
						float currentRise = point.Y - middle.Y;
						if (Math.Abs(currentSlope - previousSlope) > 11.43005 && point.X - middle.X < 5f)
						{
							// Entering a line run closes the open curve run, but only if that run
							// has at least two points.
							if (startLine)
							{
								lineSegment = new ArrayList();
								if (curveSegment.Count > 1)
								{
									segments.Add("curve" + i, curveSegment);
								}
								startCurve = true;
							}
							// On the first triple, both earlier points seed the run. Otherwise the
							// run starts from the middle point, so it joins the run it follows.
							if (pending.Count == 3)
							{
								lineSegment.Add(first);
								lineSegment.Add(middle);
							}
							if (lineSegment.Count == 0)
							{
								lineSegment.Add(middle);
							}
							lineSegment.Add(point);
							startLine = false;
							// The last input point stores the still-open run under a "lineList"
							// key so the run is not lost.
							if (i == points.Count - 1)
							{
								segments.Add("lineList" + i, lineSegment);
							}
						}
						else
						{
							if (startCurve)
							{
								curveSegment = new ArrayList();
								if (lineSegment.Count > 1)
								{
									segments.Add("line" + i, lineSegment);
								}
								startLine = true;
							}
							if (pending.Count == 3)
							{
								// This mirrors the line branch: a curve run closes any open line
								// run with two or more points and starts from the shared middle
								// point.
								curveSegment.Add(first);
								curveSegment.Add(middle);
							}
							if (curveSegment.Count == 0)
							{
								curveSegment.Add(middle);
							}
							curveSegment.Add(point);
							startCurve = false;
							if (i == points.Count - 1)
							{
								segments.Add("curveList" + i, curveSegment);
							}
						}
						// Only a steep step (|slope| of 2 or more) whose rise is at least 8 times
						// the previous rise reaches the plot-edge handling below. Example: rises 5
						// then 50 with slope 25 give a ratio of 10, so the point falls through.
						// The first two points always reach it.
						if (Math.Abs(currentSlope) < 2f || currentRise / previousRise < 8f)
						{
							continue;
						}
					}
					bool outside;
					// The assignment keeps the result so the flag update at the end of the
					// iteration can reuse it.
					if (outside = IsPointOutsideArea(point, plotArea))
					{
						if (hasInside)
						{
							// splitIndex is the index of the entry just before the current point,
							// where the inside part ends.
							int splitIndex = pending.Count - 1 - 1;
							// Any following points that are also outside are absorbed into
							// pending. The i-- leaves i on the last absorbed point, so the loop's
							// increment resumes at the first point back inside.
							i++;
							while (i < points.Count)
							{
								PointF nextPoint = (PointF)points[i];
								if (!IsPointOutsideArea(nextPoint, plotArea))
								{
									break;
								}
								pending.Add(nextPoint);
								i++;
							}
							i--;
							// The inside part [0..splitIndex] is drawn at normal tension and the
							// outside tail [splitIndex..end] with scaled tension. Both ranges
							// include splitIndex, so the two drawn pieces meet. When pending has
							// only the previous and current point, or the split falls at the
							// start, the whole of pending is drawn scaled.
							if (pending.Count != 2 && splitIndex != 0)
							{
								if (pending.Count > 2)
								{
									canvas.DrawCurveTensionF(pen, CopyPointRange(pending, 0, splitIndex), tension);
									DrawCurveScaled(canvas, pen, CopyPointRange(pending, splitIndex, pending.Count - 1), scaledTension);
									pending.Clear();
									// pending restarts with the point that crossed the edge, so
									// the next piece starts where this one ended.
									pending.Add(point);
									hasOutside = false;
									hasInside = false;
								}
							}
							else
							{
								DrawCurveScaled(canvas, pen, ToPointArray(pending), scaledTension);
								pending.Clear();
								pending.Add(point);
								hasOutside = false;
								hasInside = false;
							}
						}
					}
					else if (hasOutside)
					{
						// Coming back inside after outside points flushes pending as one scaled
						// curve and restarts from this point.
						DrawCurveScaled(canvas, pen, ToPointArray(pending), scaledTension);
						pending.Clear();
						pending.Add(point);
						hasOutside = false;
						hasInside = false;
					}
					if (outside)
					{
						hasOutside = true;
					}
					else
					{
						hasInside = true;
					}
				}
				// Leftover points that include an outside point are drawn as one scaled curve.
				// Otherwise the stored runs are drawn. If no run key contained "curve", the last
				// curveSegment is drawn instead.
				if (pending.Count > 1)
				{
					if (hasOutside)
					{
						DrawCurveScaled(canvas, pen, ToPointArray(pending), scaledTension);
					}
					else
					{
						foreach (KeyValuePair<string, ArrayList> segment in segments)
						{
							if (segment.Key != null && segment.Key.Contains("curve"))
							{
								canvas.DrawCurveTensionF(pen, ToPointArray(segment.Value), tension);
								drawLastCurve = false;
							}
							else
							{
								// Line runs go to DrawPointsF rather than through curve fitting,
								// so sharp turns are not rounded.
								canvas.DrawPointsF(pen, ToPointArray(segment.Value));
							}
						}
						if (drawLastCurve)
						{
							canvas.DrawCurveTensionF(pen, ToPointArray(curveSegment), tension);
						}
					}
				}
			}
			if (pen != null)
			{
				pen.Dispose();
			}
		}
	}

	/// <summary>
	/// Finds the bounding box of points and takes the larger of the width and height orders of
	/// magnitude. Above 4, tension is divided by 10 for each extra step. Example: magnitude 6 turns
	/// tension 0.3 into 0.3 × 10^-2 = 0.003.
	/// </summary>
	private static void DrawCurveScaled(IGraphicsCanvas canvas, Pen pen, PointF[] points, float tension)
	{
		float minX = 0f;
		float maxX = 0f;
		float minY = 0f;
		float maxY = 0f;
		for (int i = 0; i < points.Length; i++)
		{
			// The first point seeds all four bounds, so the box needs no sentinel values.
			if (i == 0)
			{
				minX = points[i].X;
				maxX = minX;
				minY = points[i].Y;
				maxY = minY;
				continue;
			}
			if (points[i].X < minX)
			{
				minX = points[i].X;
			}
			if (points[i].X > maxX)
			{
				maxX = points[i].X;
			}
			if (points[i].Y < minY)
			{
				minY = points[i].Y;
			}
			if (points[i].Y > maxY)
			{
				maxY = points[i].Y;
			}
		}
		int widthMagnitude = DrawingUtilities.GetOrderOfMagnitude(maxX - minX);
		int heightMagnitude = DrawingUtilities.GetOrderOfMagnitude(maxY - minY);
		int magnitude = ((widthMagnitude > heightMagnitude) ? widthMagnitude : heightMagnitude);
		if (magnitude > 4)
		{
			tension *= (float)Math.Pow(10.0, 4 - magnitude);
		}
		canvas.DrawCurveTensionF(pen, points, tension);
	}

	/// <summary>
	/// Copies entries startIndex through endIndex inclusive. For example, (list, 2, 5) gives 4
	/// points. Each entry must unbox to PointF, and an endIndex below startIndex - 1 makes the
	/// array length negative, which throws.
	/// </summary>
	private static PointF[] CopyPointRange(IList list, int startIndex, int endIndex)
	{
		PointF[] array = new PointF[endIndex - startIndex + 1];
		for (int i = startIndex; i <= endIndex; i++)
		{
			array[i - startIndex] = (PointF)list[i];
		}
		return array;
	}

	private static bool IsPointOutsideArea(PointF point, Rectangle area)
	{
		RectangleF bounds = new RectangleF(area.X, area.Y, area.Width, area.Height);
		return IsPointOutsideRectangle(point, bounds);
	}

	/// <summary>
	/// Points on the rectangle's edges count as inside, because the Right and Bottom tests are
	/// inclusive.
	/// </summary>
	private static bool IsPointOutsideRectangle(PointF point, RectangleF bounds)
	{
		if (!(point.X < bounds.X | (point.X > bounds.Right)) && !(point.Y < bounds.Y) && point.Y <= bounds.Bottom)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Computes a pixel point per data point for this series, and for the other listed series when
	/// either summary-line flag is set. It draws the series line, drop lines, error bars and
	/// connectors, then summarises each category across series for high-low lines and up/down bars.
	/// Returns this series' label entries.
	/// </summary>
	internal static ArrayList LayoutSeriesPoints(IGraphicsCanvas canvas, ChartSeries series, Rectangle plotArea, float baseline, double origin, int pointCount)
	{
		ChartArea chartArea = series.method_2();
		// These two chart kinds select which series in the collection share this axis group.
		ChartKind[] kinds = new ChartKind[2] { ChartKind.const_37, ChartKind.const_40 };
		AccessLevel axisGroup = series.method_22();
		ChartAxis categoryAxis;
		ChartAxis valueAxis;
		if (axisGroup == AccessLevel.Value0)
		{
			categoryAxis = chartArea.method_1();
			valueAxis = chartArea.method_9();
		}
		else
		{
			categoryAxis = chartArea.method_2();
			valueAxis = chartArea.method_10();
		}
		// This axis mode places points by category value instead of by index, so the whole layout
		// moves to LayoutStackedSeriesPoints.
		if (categoryAxis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
		{
			return LayoutStackedSeriesPoints(canvas, series, plotArea, baseline, (float)origin);
		}
		SeriesCollection seriesCollection = chartArea.method_7();
		_ = seriesCollection.Count;
		// gapRatio is a percentage turned into a fraction. For example, 150 becomes 1.5, which
		// later narrows the up/down bars.
		float gapRatio = (float)series.__n3881cb4abec8244bb9f1f261() / 100f;
		// Maximum, minimum and origin all go through valueAxis.method_11 under the same flag, so
		// the offset formula below works in one consistent scale.
		double maximum = (valueAxis.__n18dc4d5e261718c95125c1b2() ? valueAxis.method_11(valueAxis.__nd3d27c4a5258b3c1648283f7()) : valueAxis.__nd3d27c4a5258b3c1648283f7());
		double minimum = (valueAxis.__n18dc4d5e261718c95125c1b2() ? valueAxis.method_11(valueAxis.__n56e1a10eef361a7de3ba7295()) : valueAxis.__n56e1a10eef361a7de3ba7295());
		origin = (valueAxis.__n18dc4d5e261718c95125c1b2() ? valueAxis.method_11(origin) : origin);
		bool showDropLines = series.__n1c9be2ad2374a9c64c0c951e();
		ChartGridLines dropLines = series.method_14();
		ChartGridLines highLowLines = series.method_15();
		BarShape upBar = series.method_17();
		BarShape downBar = series.method_18();
		ArrayList labelPositions = new ArrayList();
		int intervalCount = 0;
		int categoryCount = pointCount;
		// When bool_12 is set, the category axis maximum replaces pointCount as the number of
		// categories.
		if (categoryAxis.bool_12)
		{
			categoryCount = (int)categoryAxis.__nd3d27c4a5258b3c1648283f7();
		}
		// By default points sit on interval boundaries, so n categories span n - 1 intervals, with
		// a minimum of 1. Either flag instead gives each category its own slot, and the point is
		// then centred in that slot.
		if (!categoryAxis.__n3f0903e7038c3d6a89ebfffa() && !chartArea.__n0af72d3f56f39a01b652fd81())
		{
			intervalCount = categoryCount - 1;
			if (intervalCount == 0)
			{
				intervalCount = 1;
			}
		}
		else
		{
			intervalCount = categoryCount;
		}
		// Example: width 400 and 5 boundary categories give 4 intervals of 100, so point X offsets
		// are 1, 101, 201 and so on. In slot mode the intervals are 80 wide and the offsets are
		// 41, 121 and so on.
		double categoryWidth = (double)(plotArea.Width) / (double)intervalCount;
		ArrayList allSeriesPoints = new ArrayList();
		ArrayList ownPoints = new ArrayList();
		IList seriesList = seriesCollection.method_21(axisGroup, kinds);
		for (int i = 0; i < seriesList.Count; i++)
		{
			ChartSeries other = (ChartSeries)seriesList[i];
			// When chartArea.method_36() is true, only this series is laid out and the
			// cross-series summaries are skipped.
			if (chartArea.method_36() && !other.Equals(series))
			{
				continue;
			}
			if (series.__n23babd11e932617e38103663() || series.__ndb2a47a4184e4a96613dc187() || other.Equals(series))
			{
				seriesCollection.method_23(other, axisGroup, kinds);
				int seriesIndex = other.method_30();
				ArrayList seriesPoints = new ArrayList();
				DataPointCollection dataPoints = other.method_11();
				for (int j = 0; j < pointCount; j++)
				{
					DataPoint dataPoint = dataPoints.method_1(j);
					// A missing point, or one where imethod_2() is true, adds null so that index j
					// still lines up with category j in every list.
					if (dataPoint != null && !dataPoint.imethod_2())
					{
						double pointX = (float)categoryWidth * (float)j + 1f;
						if (categoryAxis.__n3f0903e7038c3d6a89ebfffa() || chartArea.__n0af72d3f56f39a01b652fd81())
						{
							pointX += (float)(categoryWidth / 2.0);
						}
						// A reversed category axis mirrors X from the plot's right edge.
						if (categoryAxis.__n7031245003a5041e8b66955c())
						{
							pointX = plotArea.X + plotArea.Width - pointX;
						}
						else
						{
							pointX = plotArea.X + pointX;
						}
						double pointY = baseline;
						double value = dataPoint.__na85700f27edee9e1be1fc1c1();
						// Example: minimum 0, maximum 100, origin 0, height 200 and value 25 give
						// an offset of 50, so Y is baseline - 50, or baseline + 50 on a reversed
						// value axis.
						double offset = (value - origin) / (maximum - minimum) * (float)plotArea.Height;
						DataLabel2 errorBars = series.method_5();
						if (errorBars != null && other.Equals(series) && errorBars.__ne05ce462bf969b02c6032dad() != AuthScheme.Value2)
						{
							PointF errorOrigin = new PointF((float)pointX, baseline);
							double plusValue = 0.0;
							double minusValue = 0.0;
							float plusLength = 0f;
							float minusLength = 0f;
							// Error amounts come from per-point lists (0 once j runs past a list),
							// from one fixed amount, or from a percentage of |value|. The plus and
							// minus amounts are equal in the last two cases.
							switch (errorBars.__n15afb8c282ceb822a70985bd())
							{
							case NodeKind3.Value0:
								plusValue = ((errorBars.__n2766e60a59bd7d5e6080c40e().Count > j) ? errorBars.method_3(errorBars.__n2766e60a59bd7d5e6080c40e()[j]) : 0.0);
								minusValue = ((errorBars.__nb5eaf72f420fd39c5074ef2c().Count > j) ? errorBars.method_3(errorBars.__nb5eaf72f420fd39c5074ef2c()[j]) : 0.0);
								break;
							case NodeKind3.Value1:
								plusValue = errorBars.__nfe1efa6701e9c6ed86da6152();
								minusValue = plusValue;
								break;
							case NodeKind3.Value2:
								plusValue = errorBars.__nfe1efa6701e9c6ed86da6152() * Math.Abs(value) / 100.0;
								minusValue = plusValue;
								break;
							}
							// Error lengths use the same pixels-per-unit factor as the point
							// offset.
							plusLength = (float)plusValue / (float)(maximum - minimum) * (float)plotArea.Height;
							minusLength = (float)minusValue / (float)(maximum - minimum) * (float)plotArea.Height;
							if (!valueAxis.__n7031245003a5041e8b66955c())
							{
								errorOrigin.Y -= (float)offset;
							}
							else
							{
								errorOrigin.Y += (float)offset;
							}
							errorBars.method_0(errorOrigin, plusLength, minusLength);
						}
						if (!valueAxis.__n7031245003a5041e8b66955c())
						{
							pointY -= offset;
						}
						else
						{
							pointY += offset;
						}
						PointF point = new PointF((float)pointX, (float)pointY);
						seriesPoints.Add(point);
						if (other.Equals(series))
						{
							if (showDropLines)
							{
								dropLines.method_12((float)pointX, (float)pointY, (float)pointX, baseline);
							}
							ownPoints.Add(point);
							// The entry layout { seriesIndex, j, point, categoryAxis } is exactly
							// what PositionAllLabels unpacks.
							labelPositions.Add(new object[4] { seriesIndex, j, point, categoryAxis });
						}
					}
					else
					{
						seriesPoints.Add(null);
						if (other.Equals(series))
						{
							ownPoints.Add(null);
						}
					}
				}
				// The line is drawn only for this series, and only when its list (nulls included)
				// has more than one entry.
				if (other.Equals(series) && seriesPoints.Count > 1)
				{
					DrawSmoothedLine(canvas, series, seriesPoints, plotArea);
				}
				allSeriesPoints.Add(seriesPoints);
			}
		}
		if (!chartArea.method_36())
		{
			for (int k = 0; k < pointCount; k++)
			{
				bool hasHigh = false;
				bool hasLow = false;
				float high = 0f;
				float low = 0f;
				float lineX = 0f;
				bool hasFirst = false;
				bool hasLast = false;
				float firstY = 0f;
				float lastY = 0f;
				for (int l = 0; l < allSeriesPoints.Count; l++)
				{
					ArrayList seriesPoints = (ArrayList)allSeriesPoints[l];
					// Categories where a series has no point are skipped for that series.
					if (seriesPoints.Count <= k || k >= seriesPoints.Count || seriesPoints[k] == null)
					{
						continue;
					}
					PointF point = (PointF)seriesPoints[k];
					lineX = point.X;
					// high ends as the largest Y and low as the smallest, in pixels. Example: Y
					// values 120, 80, 150 give high 150 and low 80. A category needs at least two
					// points before hasLow is set.
					if (!hasHigh)
					{
						high = point.Y;
						hasHigh = true;
					}
					else if (!hasLow)
					{
						if (high < point.Y)
						{
							low = high;
							high = point.Y;
							hasLow = true;
						}
						else
						{
							low = point.Y;
							hasLow = true;
						}
					}
					else
					{
						if (high < point.Y)
						{
							high = point.Y;
						}
						if (low > point.Y)
						{
							low = point.Y;
						}
					}
					// firstY comes from the first series list and lastY from the final one. With a
					// single list only firstY is set, so no up/down bar is drawn.
					if (l == 0)
					{
						firstY = point.Y;
						hasFirst = true;
					}
					else if (l == allSeriesPoints.Count - 1)
					{
						lastY = point.Y;
						hasLast = true;
					}
				}
				if (series.__ndb2a47a4184e4a96613dc187() & hasHigh & hasLow)
				{
					highLowLines.method_12(lineX, high, lineX, low);
				}
				if (series.__n23babd11e932617e38103663() && hasFirst & hasLast)
				{
					// Example: categoryWidth 100 and gapRatio 1.5 give a bar width of 100 / 2.5 =
					// 40, centred on lineX.
					int width = (int)(categoryWidth / (1f + gapRatio));
					RectangleF bounds = default(RectangleF);
					// When firstY is above or equal to lastY on screen, downBar is drawn;
					// otherwise upBar. The rectangle always starts at the smaller Y.
					if (firstY <= lastY)
					{
						bounds.Width = width;
						bounds.Height = lastY - firstY;
						bounds.X = lineX - bounds.Width / 2f;
						bounds.Y = firstY;
						FitTitleBounds(canvas, downBar, bounds);
					}
					else
					{
						bounds.Width = width;
						bounds.Height = firstY - lastY;
						bounds.X = lineX - bounds.Width / 2f;
						bounds.Y = lastY;
						FitTitleBounds(canvas, upBar, bounds);
					}
				}
			}
		}
		// Both error bar sets of the series are drawn after all points are placed.
		DrawingUtilities.DrawErrorBars(canvas, series.method_5(), series.method_24(), plotArea);
		DrawingUtilities.DrawErrorBars(canvas, series.method_6(), series.method_24(), plotArea);
		if (!chartArea.method_36())
		{
			ConnectorRenderer.smethod_1(canvas, series, ownPoints, plotArea);
		}
		return labelPositions;
	}

	/// <summary>
	/// Sizes a data label with LabelFormatter, places it around the anchor by its alignment, then
	/// stores the rounded rectangle and draws the label.
	/// </summary>
	internal static void PositionPointLabel(IGraphicsCanvas canvas, ChartAxis axis, int seriesIndex, int pointIndex, PointF anchor, int lineSpacing)
	{
		SeriesCollection seriesCollection = axis.method_8().method_7();
		ChartSeries series = seriesCollection.method_9(seriesIndex);
		DataPoint dataPoint = series.method_11().method_1(pointIndex);
		DataLabel dataLabel = dataPoint.method_7();
		SizeF labelSize = LabelFormatter.smethod_0(canvas, axis, seriesCollection, seriesIndex, pointIndex, lineSpacing);
		float labelX = 0f;
		float labelY = 0f;
		// The base gap is 4 pixels. It grows by half of dataPoint.float_0 for chart kinds const_12
		// and const_13. Otherwise it grows by half the size from method_6(), truncated to an
		// integer, unless that object's kind is WeekDay.Value5.
		float distance = 4f;
		if (series.__nc67fd9afce6a35f293257508() == ChartKind.const_12 || series.__nc67fd9afce6a35f293257508() == ChartKind.const_13)
		{
			distance += (float)dataPoint.float_0 / 2f;
		}
		else if (dataPoint.method_6().__naa93eca2eaea7ddd6aebc7f4() != WeekDay.Value5)
		{
			distance += (int)(dataPoint.method_6().__n6648c30e96b6009b6d393b84() / 2f);
		}
		LabelAlignment alignment = dataLabel.__na0b0105825508a37d8af78d0();
		// Alignment const_9 is resolved from the series chart kind through
		// LabelFormatter.smethod_12.
		if (alignment == LabelAlignment.const_9)
		{
			alignment = LabelFormatter.smethod_12(seriesCollection.method_9(seriesIndex).__nc67fd9afce6a35f293257508());
		}
		// const_1 centres the label on the anchor, const_5 puts it above, const_6 below, const_7
		// to the left, and every other value to the right. Example: anchor (100,50), size 40×10
		// and distance 4 placed to the right give (104,45) before any int_0 shift.
		switch (alignment)
		{
		case LabelAlignment.const_1:
			labelX = anchor.X - labelSize.Width / 2f;
			labelY = anchor.Y - labelSize.Height / 2f;
			break;
		default:
			labelX = anchor.X + distance;
			labelY = anchor.Y - labelSize.Height / 2f;
			if (dataLabel.__neafc291f07273204ef8ba54b())
			{
				labelX += LabelFormatter.int_0;
			}
			break;
		case LabelAlignment.const_5:
			labelX = anchor.X - labelSize.Width / 2f;
			labelY = anchor.Y - labelSize.Height - distance;
			labelY -= LabelFormatter.int_0;
			break;
		case LabelAlignment.const_6:
			labelX = anchor.X - labelSize.Width / 2f;
			labelY = anchor.Y + distance;
			labelY += LabelFormatter.int_0;
			break;
		case LabelAlignment.const_7:
			labelX = anchor.X - labelSize.Width - distance;
			labelY = anchor.Y - labelSize.Height / 2f;
			if (dataLabel.__neafc291f07273204ef8ba54b())
			{
				labelX -= LabelFormatter.int_0;
			}
			break;
		}
		// The position is rounded half-up and the size is rounded up, so the rectangle is never
		// smaller than the measured text.
		dataLabel.method_0().rectangle_1 = new Rectangle(DrawingUtilities.RoundHalfUpToInt(labelX), DrawingUtilities.RoundHalfUpToInt(labelY), DrawingUtilities.CeilingToInt(labelSize.Width), DrawingUtilities.CeilingToInt(labelSize.Height));
		// method_10 runs after rectangle_1 is set and before rectangle_0 is read for drawing.
		dataLabel.method_0().method_10();
		LabelFormatter.smethod_1(canvas, axis, seriesCollection, seriesIndex, pointIndex, dataLabel.method_0().rectangle_0);
	}

	/// <summary>
	/// Each labelPositions entry must be an object[4] of { int seriesIndex, int pointIndex, PointF
	/// anchor, ChartAxis }, as built by the layout methods; any other shape fails the casts.
	/// </summary>
	internal static void PositionAllLabels(IGraphicsCanvas canvas, ChartArea chartArea, ArrayList labelPositions)
	{
		for (int i = 0; i < labelPositions.Count; i++)
		{
			object[] entry = (object[])labelPositions[i];
			int seriesIndex = (int)entry[0];
			int pointIndex = (int)entry[1];
			PointF anchor = (PointF)entry[2];
			ChartAxis axis = (ChartAxis)entry[3];
			// The line spacing is the chart area value times DefaultLineSpacing, truncated to an
			// integer.
			int lineSpacing = (int)((float)chartArea.__n978b63399f0c1b0421ab4d4b() * DrawingUtilities.DefaultLineSpacing);
			PositionPointLabel(canvas, axis, seriesIndex, pointIndex, anchor, lineSpacing);
		}
	}

	/// <summary>
	/// Lays out points like LayoutSeriesPoints, except that X comes from each category value's
	/// interval index measured from the axis minimum in baseUnit steps, not from the point index.
	/// Categories can therefore be spaced unevenly.
	/// </summary>
	private static ArrayList LayoutStackedSeriesPoints(IGraphicsCanvas canvas, ChartSeries series, Rectangle plotArea, float baseline, double origin)
	{
		ChartArea chartArea = series.method_2();
		ChartKind[] kinds = new ChartKind[2] { ChartKind.const_37, ChartKind.const_40 };
		AccessLevel axisGroup = series.method_22();
		SeriesCollection seriesCollection = chartArea.method_7();
		_ = seriesCollection.Count;
		float gapRatio = (float)series.__n3881cb4abec8244bb9f1f261() / 100f;
		ChartAxis valueAxis;
		ChartAxis categoryAxis;
		ArrayList categoryValues;
		if (axisGroup == AccessLevel.Value0)
		{
			categoryAxis = chartArea.method_1();
			valueAxis = chartArea.method_9();
			// The category values come from the axis group's own source list, and their count sets
			// how many points are read from each series.
			categoryValues = SeriesValueHelper.smethod_84(chartArea.method_7().method_0(), chartArea.__nc9921ec50396ad7d9aecf10f());
		}
		else
		{
			categoryAxis = chartArea.method_2();
			valueAxis = chartArea.method_10();
			categoryValues = SeriesValueHelper.smethod_84(chartArea.method_7().method_2(), chartArea.__nc9921ec50396ad7d9aecf10f());
		}
		double maximum = (valueAxis.__n18dc4d5e261718c95125c1b2() ? valueAxis.method_11(valueAxis.__nd3d27c4a5258b3c1648283f7()) : valueAxis.__nd3d27c4a5258b3c1648283f7());
		double minimum = (valueAxis.__n18dc4d5e261718c95125c1b2() ? valueAxis.method_11(valueAxis.__n56e1a10eef361a7de3ba7295()) : valueAxis.__n56e1a10eef361a7de3ba7295());
		origin = (valueAxis.__n18dc4d5e261718c95125c1b2() ? valueAxis.method_11(origin) : origin);
		bool showDropLines = series.__n1c9be2ad2374a9c64c0c951e();
		ChartGridLines dropLines = series.method_14();
		ChartGridLines highLowLines = series.method_15();
		BarShape upBar = series.method_17();
		BarShape downBar = series.method_18();
		int categoryCount = categoryValues.Count;
		RankTier baseUnit = categoryAxis.__n02c48cb5daf7fcc504965c5f();
		int axisMinimum = (int)categoryAxis.__n56e1a10eef361a7de3ba7295();
		int axisMaximum = (int)categoryAxis.__nd3d27c4a5258b3c1648283f7();
		int intervalCount = 0;
		// The interval count comes from AxisIntervalMath between the integer axis bounds, with a
		// minimum of 1 in boundary mode and plus 1 for centred slots.
		if (!categoryAxis.__n3f0903e7038c3d6a89ebfffa() && !chartArea.__n0af72d3f56f39a01b652fd81())
		{
			intervalCount = AxisIntervalMath.smethod_32(baseUnit, axisMaximum, axisMinimum, chartArea.__nc9921ec50396ad7d9aecf10f());
			if (intervalCount == 0)
			{
				intervalCount = 1;
			}
		}
		else
		{
			intervalCount = AxisIntervalMath.smethod_32(baseUnit, axisMaximum, axisMinimum, chartArea.__nc9921ec50396ad7d9aecf10f()) + 1;
		}
		double intervalWidth = (double)(plotArea.Width) / (double)intervalCount;
		float barWidth = 0f;
		ArrayList labelPositions = new ArrayList();
		ArrayList allSeriesPoints = new ArrayList();
		ArrayList ownPoints = new ArrayList();
		IList seriesList = new ArrayList();
		// Other series are pulled in only when a summary-line flag is set and
		// chartArea.method_36() is false; otherwise the list holds just this series.
		if (!chartArea.method_36() && (series.__ndb2a47a4184e4a96613dc187() || series.__n23babd11e932617e38103663()))
		{
			seriesList = seriesCollection.method_21(axisGroup, kinds);
		}
		else
		{
			seriesList.Add(series);
		}
		for (int i = 0; i < seriesList.Count; i++)
		{
			ChartSeries other = (ChartSeries)seriesList[i];
			// method_23 is called for each listed series before its index is read, even when the
			// series is then skipped.
			seriesCollection.method_23(other, axisGroup, kinds);
			int seriesIndex = other.method_30();
			if (chartArea.method_36() && !other.Equals(series))
			{
				continue;
			}
			if (series.__n23babd11e932617e38103663() || series.__ndb2a47a4184e4a96613dc187() || other.Equals(series))
			{
				ArrayList seriesPoints = new ArrayList();
				for (int j = 0; j < categoryCount; j++)
				{
					DataPoint dataPoint = other.method_11().method_1(j);
					if (dataPoint != null && !dataPoint.imethod_2())
					{
						// Each category value must format as integer text, or int.Parse throws.
						int dateValue = int.Parse(categoryValues[j].ToString());
						dateValue = AxisIntervalMath.smethod_35(baseUnit, dateValue, chartArea.__nc9921ec50396ad7d9aecf10f());
						int intervalIndex = AxisIntervalMath.smethod_32(baseUnit, dateValue, axisMinimum, chartArea.__nc9921ec50396ad7d9aecf10f());
						float offset = (float)(intervalWidth * (double)intervalIndex);
						// barWidth is overwritten for every placed point, so the up/down bars
						// below all use the width from the last point placed.
						barWidth = (float)(intervalWidth * (double)AxisIntervalMath.smethod_32(baseUnit, AxisIntervalMath.smethod_34(categoryAxis.__n02c48cb5daf7fcc504965c5f(), categoryAxis.__n6d79f1fd468e9230b0b429e7(), (int)categoryAxis.__nfa75e3257135c036ce5b58f8(), dateValue, chartArea.__nc9921ec50396ad7d9aecf10f()), dateValue, chartArea.__nc9921ec50396ad7d9aecf10f()));
						if (categoryAxis.__n3f0903e7038c3d6a89ebfffa() || chartArea.__n0af72d3f56f39a01b652fd81())
						{
							offset += (float)(intervalWidth / 2.0);
						}
						float pointX = 0f;
						// A reversed category axis measures the offset from the plot's right edge.
						pointX = ((!categoryAxis.__n7031245003a5041e8b66955c()) ? ((float)plotArea.X + offset) : ((float)plotArea.X + (float)plotArea.Width - offset));
						float pointY = baseline;
						float value = (float)dataPoint.__na85700f27edee9e1be1fc1c1();
						// This is the same scaling as LayoutSeriesPoints, but computed in float.
						float height = (float)(value - origin) / (float)(maximum - minimum) * plotArea.Height;
						DataLabel2 errorBars = series.method_5();
						if (errorBars != null && other.Equals(series) && errorBars.__ne05ce462bf969b02c6032dad() != AuthScheme.Value2)
						{
							PointF errorOrigin = new PointF(pointX, baseline);
							double plusValue = 0.0;
							double minusValue = 0.0;
							float plusLength = 0f;
							float minusLength = 0f;
							switch (errorBars.__n15afb8c282ceb822a70985bd())
							{
							case NodeKind3.Value0:
								plusValue = ((errorBars.__n2766e60a59bd7d5e6080c40e().Count > j) ? errorBars.method_3(errorBars.__n2766e60a59bd7d5e6080c40e()[j]) : 0.0);
								minusValue = ((errorBars.__nb5eaf72f420fd39c5074ef2c().Count > j) ? errorBars.method_3(errorBars.__nb5eaf72f420fd39c5074ef2c()[j]) : 0.0);
								break;
							case NodeKind3.Value1:
								plusValue = errorBars.__nfe1efa6701e9c6ed86da6152();
								minusValue = plusValue;
								break;
							case NodeKind3.Value2:
								plusValue = (double)errorBars.__nfe1efa6701e9c6ed86da6152() * Math.Abs((double)value) / 100.0;
								minusValue = plusValue;
								break;
							}
							plusLength = (float)plusValue / (float)(maximum - minimum) * (float)plotArea.Height;
							minusLength = (float)minusValue / (float)(maximum - minimum) * (float)plotArea.Height;
							if (!valueAxis.__n7031245003a5041e8b66955c())
							{
								errorOrigin.Y -= height;
							}
							else
							{
								errorOrigin.Y += height;
							}
							errorBars.method_0(errorOrigin, plusLength, minusLength);
						}
						if (!valueAxis.__n7031245003a5041e8b66955c())
						{
							pointY -= height;
						}
						else
						{
							pointY += height;
						}
						PointF point = new PointF(pointX, pointY);
						seriesPoints.Add(point);
						if (other.Equals(series))
						{
							if (showDropLines)
							{
								dropLines.method_12(pointX, pointY, pointX, baseline);
							}
							ownPoints.Add(point);
							labelPositions.Add(new object[4] { seriesIndex, j, point, categoryAxis });
						}
					}
					else
					{
						seriesPoints.Add(null);
						if (other.Equals(series))
						{
							ownPoints.Add(null);
						}
					}
				}
				if (other.Equals(series) && seriesPoints.Count > 1)
				{
					DrawSmoothedLine(canvas, series, seriesPoints, plotArea);
				}
				allSeriesPoints.Add(seriesPoints);
			}
		}
		// The summary pass uses the same rules as in LayoutSeriesPoints; here it is gated on a
		// summary-line flag as well as method_36().
		if (!chartArea.method_36() && (series.__ndb2a47a4184e4a96613dc187() || series.__n23babd11e932617e38103663()))
		{
			for (int k = 0; k < categoryCount; k++)
			{
				bool hasHigh = false;
				bool hasLow = false;
				float high = 0f;
				float low = 0f;
				float lineX = 0f;
				bool hasFirst = false;
				bool hasLast = false;
				float firstY = 0f;
				float lastY = 0f;
				for (int l = 0; l < allSeriesPoints.Count; l++)
				{
					ArrayList seriesPoints = (ArrayList)allSeriesPoints[l];
					if (seriesPoints.Count <= k || seriesPoints[k] == null)
					{
						continue;
					}
					PointF point = (PointF)seriesPoints[k];
					lineX = point.X;
					if (!hasHigh)
					{
						high = point.Y;
						hasHigh = true;
					}
					else if (!hasLow)
					{
						if (high < point.Y)
						{
							low = high;
							high = point.Y;
							hasLow = true;
						}
						else
						{
							low = point.Y;
							hasLow = true;
						}
					}
					else
					{
						if (high < point.Y)
						{
							high = point.Y;
						}
						if (low > point.Y)
						{
							low = point.Y;
						}
					}
					if (l == 0)
					{
						firstY = point.Y;
						hasFirst = true;
					}
					else if (l == allSeriesPoints.Count - 1)
					{
						lastY = point.Y;
						hasLast = true;
					}
				}
				if (series.__ndb2a47a4184e4a96613dc187() & hasHigh & hasLow)
				{
					highLowLines.method_12(lineX, high, lineX, low);
				}
				if (series.__n23babd11e932617e38103663() && hasFirst & hasLast)
				{
					// The bar width is the last computed barWidth narrowed by the gap ratio, as in
					// the index-based layout.
					int width = (int)(barWidth / (1f + gapRatio));
					RectangleF bounds = default(RectangleF);
					if (firstY <= lastY)
					{
						bounds.Width = width;
						bounds.Height = lastY - firstY;
						bounds.X = lineX - bounds.Width / 2f;
						bounds.Y = firstY;
						FitTitleBounds(canvas, downBar, bounds);
					}
					else
					{
						bounds.Width = width;
						bounds.Height = firstY - lastY;
						bounds.X = lineX - bounds.Width / 2f;
						bounds.Y = lastY;
						FitTitleBounds(canvas, upBar, bounds);
					}
				}
			}
		}
		DrawingUtilities.DrawErrorBars(canvas, series.method_5(), series.method_24(), plotArea);
		DrawingUtilities.DrawErrorBars(canvas, series.method_6(), series.method_24(), plotArea);
		if (!chartArea.method_36())
		{
			ConnectorRenderer.smethod_1(canvas, series, ownPoints, plotArea);
		}
		return labelPositions;
	}

	/// <summary>
	/// Inserts point into a list that may contain null entries. Searching from the start, it goes
	/// before the first non-null point whose X is greater or equal, so ties land before existing
	/// points; if there is no such point it is appended. Searching from the end, it goes directly
	/// after the last non-null entry whichever way the X comparison falls, or at index 0 when every
	/// entry is null or the list is empty.
	/// </summary>
	private static void InsertPointSorted(PointF point, ArrayList points, bool searchFromStart)
	{
		bool inserted = false;
		if (searchFromStart)
		{
			int index;
			for (index = 0; index <= points.Count - 1; index++)
			{
				if (points[index] != null)
				{
					PointF current = (PointF)points[index];
					if (!(point.X > current.X))
					{
						points.Insert(index, point);
						inserted = true;
						break;
					}
				}
			}
			if (!inserted)
			{
				points.Add(point);
				return;
			}
		}
		else
		{
			int index;
			for (index = points.Count - 1; index >= 0; index--)
			{
				if (points[index] != null)
				{
					break;
				}
			}
			if (index >= 0)
			{
				PointF current = (PointF)points[index];
				if (point.X >= current.X)
				{
					if (index == points.Count - 1)
					{
						points.Add(point);
					}
					else
					{
						points.Insert(index + 1, point);
					}
					inserted = true;
				}
				else
				{
					if (index == points.Count - 1)
					{
						points.Add(point);
					}
					else
					{
						points.Insert(index + 1, point);
					}
					inserted = true;
				}
			}
			if (inserted)
			{
				return;
			}
			points.Insert(0, point);
		}
	}
}
