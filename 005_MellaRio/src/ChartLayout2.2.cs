/*
 * Lays out and draws series pieces on a canvas: curve segments drawn with each point's own pen,
 * polylines broken at sharp turns, point markers, and a per-category layout of several series.
 * BuildStockLayouts turns each filtered series' values into pixel points on evenly spaced slots.
 * When the horizontal axis is in SelectionMode2.Value2 mode it hands off to
 * BuildDateAxisStockLayouts, which spaces points by AxisCalculator slot counts. Both builders
 * collect one point list per series, then draw per category a vertical line spanning the extreme Y
 * values and a rectangle between the first and last series' Y, then draw markers. They return
 * [groupIndex, pointIndex, point, axis] entries, which PlaceDataLabels unpacks to position one
 * label around each anchor.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout2
{
	/// <summary>
	/// Draws the curve through curvePoints one segment at a time, so each segment gets the pen of
	/// the data point it ends at. Indices startIndex+1 to endIndex inclusive are walked. An index
	/// in skippedIndices, at or past points.Count, or with a null point draws nothing and does not
	/// advance the segment counter, so segment n belongs to the n-th surviving point. Example:
	/// startIndex 0, endIndex 3, skipped {2}: points 1 and 3 draw segments 0 and 1.
	/// </summary>
	private static void DrawPointCurveSegments(IGraphicsCanvas canvas, PointCollection points, PointF[] curvePoints, float tension, int startIndex, int endIndex, ArrayList skippedIndices)
	{
		int segment = 0;
		for (int i = startIndex + 1; i <= endIndex; i++)
		{
			if (!skippedIndices.Contains(i) && i < points.Count)
			{
				DataPoint2 dataPoint = points.method_1(i);
				if (dataPoint != null)
				{
					using (Pen pen = LineRenderer.smethod_5(dataPoint.method_5()))
					{
						// A curve through N points has N-1 segments; this guard stops at the last
						// one even when more points survive.
						if (segment < curvePoints.Length - 1)
						{
							canvas.DrawCurveSegmentFloats(pen, curvePoints, segment, 1, tension);
						}
						segment++;
					}
				}
			}
		}
	}

	/// <summary>
	/// Unboxes every entry as PointF; a null entry throws NullReferenceException, so the list must
	/// hold no null placeholders.
	/// </summary>
	private static PointF[] ToPointArray(IList list)
	{
		PointF[] array = new PointF[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			array[i] = (PointF)list[i];
		}
		return array;
	}

	/// <summary>
	/// Copies the inclusive range startIndex..endIndex; for example 2..4 yields three points. Both
	/// ends must lie inside the list.
	/// </summary>
	private static PointF[] ToPointArray(IList list, int startIndex, int endIndex)
	{
		PointF[] array = new PointF[endIndex - startIndex + 1];
		for (int i = startIndex; i <= endIndex; i++)
		{
			array[i - startIndex] = (PointF)list[i];
		}
		return array;
	}

	/// <summary>
	/// Draws a point sequence in one style but splits it into separate paths wherever the turn at a
	/// vertex is sharper than 30 degrees, so no single path bends through such a vertex. Needs at
	/// least two points; exactly two are drawn as one straight line.
	/// </summary>
	private static void DrawAngleSplitLine(IGraphicsCanvas canvas, PointF[] points, DataPoint2 dataPoint)
	{
		if (points.Length < 3)
		{
			LineRenderer.smethod_1(canvas, points[0], points[1], dataPoint.method_5());
			return;
		}
		// Points within 1 pixel of the previous kept point are dropped first, never going below
		// two, so the angle test does not run on near-zero sides.
		RemoveCloseDuplicates(ref points);
		ArrayList arrayList = new ArrayList();
		PointF previous = points[0];
		PointF current = points[1];
		arrayList.Add(previous);
		arrayList.Add(current);
		for (int i = 2; i < points.Length; i++)
		{
			PointF next = points[i];
			// GetVertexAngle returns radians. 180 degrees means a straight continuation and values
			// near 0 mean the line folds back. On a sharp turn the gathered run is drawn up to
			// current, current to next is drawn alone, and a new run starts at current.
			if (ChartLayout2.GetVertexAngle(previous, current, next) * 180.0 / 3.1415926535897931 < 30.0)
			{
				ChartLayout2.DrawPolyline(canvas, arrayList, dataPoint);
				LineRenderer.smethod_1(canvas, current, next, dataPoint.method_5());
				previous = current;
				current = next;
				arrayList.Clear();
				arrayList.Add(previous);
				arrayList.Add(current);
			}
			else
			{
				arrayList.Add(next);
				previous = current;
				current = next;
			}
		}
		if (arrayList.Count > 1)
		{
			// Flushes the final run.
			ChartLayout2.DrawPolyline(canvas, arrayList, dataPoint);
		}
	}

	/// <summary>
	/// Angle at vertex, in radians from 0 to π, by the law of cosines: sides a and b meet at the
	/// vertex and c is opposite. Example: (0,0),(1,0),(2,0) gives a=1, b=1, c=2, cosine (1+1-4)/2 =
	/// -1, angle π. If a or b is zero the division yields NaN or infinity and Acos returns NaN,
	/// which fails every &lt; comparison, so no split happens there.
	/// </summary>
	private static double GetVertexAngle(PointF first, PointF vertex, PointF last)
	{
		double sideA = Math.Sqrt(Math.Pow((double)(vertex.Y - first.Y), 2.0) + Math.Pow((double)(vertex.X - first.X), 2.0));
		double sideB = Math.Sqrt(Math.Pow((double)(last.Y - vertex.Y), 2.0) + Math.Pow((double)(last.X - vertex.X), 2.0));
		double sideC = Math.Sqrt(Math.Pow((double)(last.Y - first.Y), 2.0) + Math.Pow((double)(last.X - first.X), 2.0));
		return Math.Acos((Math.Pow(sideA, 2.0) + Math.Pow(sideB, 2.0) - Math.Pow(sideC, 2.0)) / (2.0 * sideA * sideB));
	}

	/// <summary>
	/// Two points go through the single-line helper; longer runs become one GraphicsPath, so all
	/// joins are drawn as one figure with the point's pen.
	/// </summary>
	private static void DrawPolyline(IGraphicsCanvas canvas, ArrayList points, DataPoint2 dataPoint)
	{
		if (points.Count == 2)
		{
			LineRenderer.smethod_1(canvas, (PointF)points[0], (PointF)points[1], dataPoint.method_5());
			return;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] array = ChartLayout2.ToPointArray(points);
		graphicsPath.AddLines(array);
		using (Pen pen = LineRenderer.smethod_5(dataPoint.method_5()))
		{
			canvas.DrawPathSimple(pen, graphicsPath);
			pen.Dispose();
		}
	}

	/// <summary>
	/// List variant: removes each point lying within 1 pixel on both axes of the last kept point.
	/// It compares against the kept point, not the removed one, and stops once two points remain,
	/// so lists of two or fewer are left unchanged.
	/// </summary>
	private static void RemoveCloseDuplicates(ArrayList points)
	{
		PointF last = PointF.Empty;
		if (points.Count > 0)
		{
			last = (PointF)points[0];
		}
		for (int i = 1; i < points.Count; i++)
		{
			PointF point = (PointF)points[i];
			if (points.Count <= 2)
			{
				break;
			}
			if (Math.Abs(last.X - point.X) < 1f && Math.Abs(last.Y - point.Y) < 1f)
			{
				points.RemoveAt(i);
				// Steps back so the loop revisits the element that shifted into slot i after
				// RemoveAt.
				i--;
			}
			else
			{
				last = (PointF)points[i];
			}
		}
	}

	/// <summary>
	/// Array variant of the same rule: marks dropped entries as PointF.Empty, then builds a shorter
	/// array of the entries that are not IsEmpty and assigns it back through ref. Example:
	/// (10,10),(10.5,10.2),(10.9,10.8),(12,10): the second and third lie within 1 pixel of (10,10)
	/// and are marked; only two then remain counted, so the loop stops, giving (10,10),(12,10).
	/// </summary>
	private static void RemoveCloseDuplicates(ref PointF[] points)
	{
		PointF last = PointF.Empty;
		if (points.Length != 0)
		{
			last = points[0];
		}
		int removed = 0;
		for (int i = 1; i < points.Length; i++)
		{
			PointF point = points[i];
			// Length minus removed is the number of points still kept; this check keeps at least
			// two.
			if (points.Length - removed <= 2)
			{
				break;
			}
			if (Math.Abs(last.X - point.X) < 1f && Math.Abs(last.Y - point.Y) < 1f)
			{
				points[i] = PointF.Empty;
				removed++;
			}
			else
			{
				last = points[i];
			}
		}
		if (removed > 0)
		{
			PointF[] array = new PointF[points.Length - removed];
			int index = 0;
			for (int j = 0; j < points.Length; j++)
			{
				if (!points[j].IsEmpty)
				{
					array[index] = points[j];
					index++;
				}
			}
			points = array;
		}
	}

	/// <summary>
	/// Draws a marker for each non-null point inside bounds grown by one pixel on every side, edges
	/// included, whose data point has method_6().method_2() set. List index i must match data point
	/// index i, which is why the builders store null placeholders for unusable points.
	/// </summary>
	internal static void DrawPointMarkers(IGraphicsCanvas canvas, ChartSeries2 series, IList points, Rectangle bounds)
	{
		// Rectangle is a value type, so inflating changes only this local copy, never the caller's
		// rectangle.
		bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		bounds.Inflate(1, 1);
		for (int i = 0; i < points.Count; i++)
		{
			object obj = points[i];
			if (obj != null)
			{
				DataPoint2 dataPoint = series.GetPoints().method_1(i);
				PointF point = (PointF)obj;
				if (point.X >= (float)bounds.X && point.Y >= (float)bounds.Y && point.X <= (float)bounds.Right && point.Y <= (float)bounds.Bottom && dataPoint.method_6().method_2())
				{
					LineDrawer.smethod_8(canvas, point.X, point.Y, dataPoint.method_6(), dataPoint.method_6().__n6648c30e96b6009b6d393b84(), false);
				}
			}
		}
	}

	/// <summary>
	/// Draws this series plus companion series of kinds const_37 and const_40 on the same axis
	/// group, one slot per category, and returns one label anchor entry per usable point of this
	/// series. Companions are used only when chart.method_34() is false and this series has the
	/// vertical-line flag (__ndb2a47a4184e4a96613dc187) or the rectangle flag
	/// (__n23babd11e932617e38103663) set. Their points feed the per-category pass but get no series
	/// line.
	/// </summary>
	internal static ArrayList BuildStockLayouts(IGraphicsCanvas canvas, ChartSeries2 series, Rectangle bounds, float baseY, double baseValue, int pointCount)
	{
		ArrayList arrayList = new ArrayList();
		ChartModel chart = series.GetChart();
		ChartKind[] chartElementType = new ChartKind[]
		{
			ChartKind.const_37,
			ChartKind.const_40
		};
		Axis axis;
		Axis axis2;
		// Value0 selects method_1 as the horizontal axis and method_9 as the value axis; any other
		// state selects method_2 and method_10.
		AccessLevel yAxis = series.GetVisibilityState();
		if (yAxis == AccessLevel.Value0)
		{
			axis2 = chart.method_1();
			axis = chart.method_9();
		}
		else
		{
			axis2 = chart.method_2();
			axis = chart.method_10();
		}
		// In SelectionMode2.Value2 mode the date-axis variant does all the work, taking its point
		// count from the axis' category list instead of pointCount.
		if (axis2.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
		{
			return ChartLayout2.BuildDateAxisStockLayouts(canvas, series, bounds, baseY, (float)baseValue);
		}
		SeriesCollection2 chartGroups = chart.method_7();
		float gapRatio = series.__n3881cb4abec8244bb9f1f261() / 100f;
		// With the axis' log flag set, both limits and the base go through Log10Value before the
		// linear scaling below.
		double maxValue = axis.__n18dc4d5e261718c95125c1b2() ? ChartHelpers.Log10Value(axis.__nd3d27c4a5258b3c1648283f7()) : axis.__nd3d27c4a5258b3c1648283f7();
		double minValue = axis.__n18dc4d5e261718c95125c1b2() ? ChartHelpers.Log10Value(axis.__n56e1a10eef361a7de3ba7295()) : axis.__n56e1a10eef361a7de3ba7295();
		baseValue = (axis.__n18dc4d5e261718c95125c1b2() ? ChartHelpers.Log10Value(baseValue) : baseValue);
		bool drawTrendLine = series.__n1c9be2ad2374a9c64c0c951e();
		LegendFontSource serieTrendLine = series.GetCategoryAxis();
		LegendFontSource wickLine = series.GetValueAxis();
		BackgroundInfo moveLine = series.GetFrame();
		BackgroundInfo explosionLine = series.GetPlotArea();
		int slotCount = 0;
		int categoryCount = pointCount;
		// When bool_14 is set, the axis maximum, truncated to int, replaces pointCount as the
		// category count.
		if (axis2.bool_14)
		{
			categoryCount = (int)axis2.__nd3d27c4a5258b3c1648283f7();
		}
		// Without either centering flag, points sit on slot edges, so N categories need N-1 slots
		// (at least 1); with a flag each point sits mid-slot in N slots. Example: width 400 and 5
		// categories give slot width 100 and x offsets 1, 101, …, 401, or width 80 and offsets 41,
		// 121, … when centered.
		if (!axis2.__n3f0903e7038c3d6a89ebfffa() && !chart.__n0af72d3f56f39a01b652fd81())
		{
			slotCount = categoryCount - 1;
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		else
		{
			slotCount = categoryCount;
		}
		double slotWidth = (double)bounds.Width / (double)slotCount;
		ArrayList seriesPoints = new ArrayList();
		ArrayList currentPoints = new ArrayList();
		IList list = chartGroups.method_22(yAxis, chartElementType);
		for (int i = 0; i < list.Count; i++)
		{
			ChartSeries2 other = (ChartSeries2)list[i];
			if (chart.method_34() && !other.Equals(series))
			{
				continue;
			}
			if (!series.__n23babd11e932617e38103663() && !series.__ndb2a47a4184e4a96613dc187() && !other.Equals(series))
			{
				continue;
			}
			int groupIndex = other.GetGroupIndex();
			Pen pen = null;
			ArrayList points = new ArrayList();
			PointCollection dataPoints = other.GetPoints();
			for (int j = 0; j < pointCount; j++)
			{
				DataPoint2 dataPoint = dataPoints.method_1(j);
				// Null points, and points where imethod_2 or method_13 is true, get a null
				// placeholder below, keeping list index equal to point index.
				if (dataPoint != null && !dataPoint.imethod_2() && !dataPoint.method_13())
				{
					// Only one pen is kept: each usable point disposes the previous pen and makes
					// its own, so the series line gets the pen of the last usable point.
					if (pen != null)
					{
						pen.Dispose();
					}
					pen = LineRenderer.smethod_5(dataPoint.method_5());
					double x = (float)slotWidth * j + 1f;
					if (axis2.__n3f0903e7038c3d6a89ebfffa() || chart.__n0af72d3f56f39a01b652fd81())
					{
						x += (float)(slotWidth / 2.0);
					}
					if (axis2.__n7031245003a5041e8b66955c())
					{
						// A reversed horizontal axis measures the offset from the right edge.
						x = bounds.X + bounds.Width - x;
					}
					else
					{
						x = bounds.X + x;
					}
					double y = baseY;
					double value = dataPoint.__na85700f27edee9e1be1fc1c1();
					// Screen offset from baseY, scaled from the axis span to the bounds height.
					// Example: value 50, base 0, range 0..100, height 200 give offset 100, so y =
					// baseY - 100 on a non-reversed axis.
					double offset = (value - baseValue) / (maxValue - minValue) * bounds.Height;
					// Error bars are always read from this series, even while another series is
					// walked, and are passed to method_0 only for this series.
					ErrorBar trendLine = series.GetErrorBarsPrimary();
					if (trendLine != null && trendLine.__ne05ce462bf969b02c6032dad() != AuthScheme.Value2)
					{
						// Starts at baseY and moves by the same offset as the point, so the bars
						// are anchored on the point.
						PointF beNullPoint = new PointF((float)x, baseY);
						double plus = 0.0;
						double minus = 0.0;
						float plusLength = 0f;
						float minusLength = 0f;
						// Value0 reads per-point plus and minus amounts from two lists (0 past
						// their ends). Value1 uses one fixed amount for both. Value2 treats that
						// amount as a percentage of |value|: 10 with value 50 gives 5, which over
						// range 100 and height 200 becomes 10 pixels each way.
						switch (trendLine.__n15afb8c282ceb822a70985bd())
						{
						case NodeKind3.Value0:
							plus = ((trendLine.__n2766e60a59bd7d5e6080c40e().Count > j) ? trendLine.method_3(trendLine.__n2766e60a59bd7d5e6080c40e()[j]) : 0.0);
							minus = ((trendLine.__nb5eaf72f420fd39c5074ef2c().Count > j) ? trendLine.method_3(trendLine.__nb5eaf72f420fd39c5074ef2c()[j]) : 0.0);
							break;
						case NodeKind3.Value1:
							plus = trendLine.__nfe1efa6701e9c6ed86da6152();
							minus = plus;
							break;
						case NodeKind3.Value2:
							plus = trendLine.__nfe1efa6701e9c6ed86da6152() * Math.Abs(value) / 100.0;
							minus = plus;
							break;
						}
						plusLength = (float)plus / (float)(maxValue - minValue) * bounds.Height;
						minusLength = (float)minus / (float)(maxValue - minValue) * bounds.Height;
						if (!axis.__n7031245003a5041e8b66955c())
						{
							beNullPoint.Y -= (float)offset;
						}
						else
						{
							beNullPoint.Y += (float)offset;
						}
						if (other.Equals(series))
						{
							trendLine.method_0(beNullPoint, plusLength, minusLength);
						}
					}
					if (!axis.__n7031245003a5041e8b66955c())
					{
						y -= offset;
					}
					else
					{
						y += offset;
					}
					PointF point = new PointF((float)x, (float)y);
					points.Add(point);
					if (other.Equals(series))
					{
						if (drawTrendLine)
						{
							// The line from the point down to baseY uses the GetCategoryAxis style
							// and is drawn during layout, before the series line.
							LineRenderer.smethod_0(canvas, (float)x, (float)y, (float)x, baseY, serieTrendLine);
						}
						currentPoints.Add(point);
						// The entry order [groupIndex, point index, pixel point, horizontal axis]
						// is what PlaceDataLabels unpacks by position.
						arrayList.Add(new object[]
						{
							groupIndex,
							j,
							point,
							axis2
						});
					}
				}
				else
				{
					points.Add(null);
					if (other.Equals(series))
					{
						currentPoints.Add(null);
					}
				}
			}
			if (other.Equals(series))
			{
				// With no usable point no pen was made, so the series' GetPrimaryAxis style
				// supplies one.
				if (pen == null)
				{
					pen = LineRenderer.smethod_5(other.GetPrimaryAxis());
				}
				ChartLayout2.DrawSeriesLine(canvas, series, points, pen, bounds);
			}
			if (pen != null)
			{
				pen.Dispose();
			}
			seriesPoints.Add(points);
		}
		// Per category, combines the k-th point of every collected list: high and low track the
		// largest and smallest Y, open is the Y from the first list, close the Y from the last,
		// and pointX the X of the last non-null point. With a single list close is never set,
		// because l == 0 takes the open branch.
		for (int k = 0; k < pointCount; k++)
		{
			bool hasHigh = false;
			bool hasLow = false;
			float high = 0f;
			float low = 0f;
			float pointX = 0f;
			bool hasOpen = false;
			bool hasClose = false;
			float open = 0f;
			float close = 0f;
			for (int l = 0; l < seriesPoints.Count; l++)
			{
				ArrayList points = (ArrayList)seriesPoints[l];
				if (points.Count > k && points[k] != null)
				{
					PointF point = (PointF)points[k];
					pointX = point.X;
					if (!hasHigh)
					{
						high = point.Y;
						hasHigh = true;
					}
					else if (!hasLow)
					{
						// The first two values are ordered into high and low and later ones only
						// widen them, so the vertical line needs at least two non-null values.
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
						open = point.Y;
						hasOpen = true;
					}
					else if (l == seriesPoints.Count - 1)
					{
						close = point.Y;
						hasClose = true;
					}
				}
			}
			// pointX is passed twice by ref, so clipping rewrites pointX, high and low in place,
			// and the rectangle below then uses the clamped pointX.
			if (series.__ndb2a47a4184e4a96613dc187() & hasHigh & hasLow && ChartLayout2.ClipSegmentToBounds(axis.method_23(), bounds, ref pointX, ref high, ref pointX, ref low))
			{
				LineRenderer.smethod_0(canvas, pointX, high, pointX, low, wickLine);
			}
			if (series.__n23babd11e932617e38103663() && hasOpen & hasClose)
			{
				// Slot width is shrunk by the gap percentage and truncated: slot 100 with gap 150
				// gives 100 / 2.5 = 40.
				int barWidth = (int)(slotWidth / (1f + gapRatio));
				RectangleF barBounds = default(RectangleF);
				// The rectangle spans from the smaller to the larger Y; open <= close picks the
				// GetPlotArea fill, otherwise GetFrame.
				if (open <= close)
				{
					barBounds.Width = (float)barWidth;
					barBounds.Height = close - open;
					barBounds.X = pointX - barBounds.Width / 2f;
					barBounds.Y = open;
					ChartLayout2.DrawFrameBackground(canvas, explosionLine, barBounds);
				}
				else
				{
					barBounds.Width = (float)barWidth;
					barBounds.Height = open - close;
					barBounds.X = pointX - barBounds.Width / 2f;
					barBounds.Y = close;
					ChartLayout2.DrawFrameBackground(canvas, moveLine, barBounds);
				}
			}
		}
		// Markers are drawn last, over the lines and rectangles.
		ChartLayout2.DrawPointMarkers(canvas, series, currentPoints, bounds);
		return arrayList;
	}

	/// <summary>
	/// Returns false when both endpoints lie beyond the same edge by at least 1.5 times lineWidth;
	/// otherwise clamps each coordinate separately to within that margin of the bounds. Clamping
	/// ignores the slope, so a vertical segment stays vertical. Example: width 2 gives margin 3;
	/// with bounds X 10 and both x at 5, 5+3 &lt;= 10 rejects it, while x1 at 0 and x2 at 50 moves
	/// x1 to 7.
	/// </summary>
	private static bool ClipSegmentToBounds(int lineWidth, Rectangle bounds, ref float x1, ref float y1, ref float x2, ref float y2)
	{
		float margin = (float)lineWidth * 1.5f;
		if (x1 + margin <= (float)bounds.X && x2 + margin <= (float)bounds.X)
		{
			return false;
		}
		if (x1 - margin >= (float)bounds.Right && x2 - margin >= (float)bounds.Right)
		{
			return false;
		}
		if (y1 + margin <= (float)bounds.Y && y2 + margin <= (float)bounds.Y)
		{
			return false;
		}
		if (y1 - margin >= (float)bounds.Bottom && y2 - margin >= (float)bounds.Bottom)
		{
			return false;
		}
		if (x1 + margin < (float)bounds.X)
		{
			x1 = (float)bounds.X - margin;
		}
		if (x1 - margin > (float)bounds.Right)
		{
			x1 = (float)bounds.Right + margin;
		}
		if (x2 + margin < (float)bounds.X)
		{
			x2 = (float)bounds.X - margin;
		}
		if (x2 - margin > (float)bounds.Right)
		{
			x2 = (float)bounds.Right + margin;
		}
		if (y1 + margin < (float)bounds.Y)
		{
			y1 = (float)bounds.Y - margin;
		}
		if (y1 - margin > (float)bounds.Bottom)
		{
			y1 = (float)bounds.Bottom + margin;
		}
		if (y2 + margin < (float)bounds.Y)
		{
			y2 = (float)bounds.Y - margin;
		}
		if (y2 - margin > (float)bounds.Bottom)
		{
			y2 = (float)bounds.Bottom + margin;
		}
		return true;
	}

	/// <summary>
	/// Unpacks each entry made by the layout builders and places its label. labelScale is the chart
	/// value times ChartHelpers.DefaultBarGapRatio, truncated, and is the same for every entry.
	/// </summary>
	internal static void PlaceDataLabels(IGraphicsCanvas canvas, ChartModel chart, ArrayList labelInfos)
	{
		for (int i = 0; i < labelInfos.Count; i++)
		{
			object[] array = (object[])labelInfos[i];
			int seriesIndex = (int)array[0];
			int pointIndex = (int)array[1];
			PointF anchor = (PointF)array[2];
			Axis axis = (Axis)array[3];
			int labelScale = (int)((float)chart.__n978b63399f0c1b0421ab4d4b() * ChartHelpers.DefaultBarGapRatio);
			ChartLayout2.PlaceDataLabel(canvas, axis, seriesIndex, pointIndex, anchor, labelScale);
		}
	}

	/// <summary>
	/// Finds the point through the axis' chart, so seriesIndex must be an index that
	/// SeriesCollection2.method_9 accepts, such as the group index stored by the builders.
	/// </summary>
	internal static void PlaceDataLabel(IGraphicsCanvas canvas, Axis axis, int seriesIndex, int pointIndex, PointF anchor, int labelScale)
	{
		SeriesCollection2 seriesCollection = axis.method_6().method_7();
		ChartSeries2 series = seriesCollection.method_9(seriesIndex);
		DataPoint2 dataPoint = series.GetPoints().method_1(pointIndex);
		LabelBox labelBox = dataPoint.method_7();
		SizeF labelSize = LabelLayout.smethod_0(canvas, axis, seriesCollection, seriesIndex, pointIndex, labelScale);
		float left = 0f;
		float top = 0f;
		// The gap from the anchor is 4 pixels, plus half the point's float_0 for kinds const_12
		// and const_13, or else half the marker value (truncated) unless the marker's style is
		// WeekDay.Value5.
		float offset = 4f;
		if (series.__nc67fd9afce6a35f293257508() == ChartKind.const_12 || series.__nc67fd9afce6a35f293257508() == ChartKind.const_13)
		{
			offset += dataPoint.float_0 / 2f;
		}
		else if (dataPoint.method_6().__naa93eca2eaea7ddd6aebc7f4() != WeekDay.Value5)
		{
			offset += (float)((int)(dataPoint.method_6().__n6648c30e96b6009b6d393b84() / 2f));
		}
		LabelAlignment alignment = labelBox.__na0b0105825508a37d8af78d0();
		// const_9 is replaced by the alignment LabelLayout.smethod_12 derives from the series.
		if (alignment == LabelAlignment.const_9)
		{
			alignment = LabelLayout.smethod_12(seriesCollection.imethod_2(seriesIndex).imethod_20());
		}
		// const_1 centers on the anchor. const_5 places the label above and const_6 below, both
		// also shifted by LabelLayout.int_0. const_7 places it left and any other value right,
		// adding int_0 only when labelBox.__neafc291f07273204ef8ba54b() is true. Example, default
		// case: anchor (100,50), size 30x12, offset 4 give left 104, top 44.
		switch (alignment)
		{
		case LabelAlignment.const_1:
			left = anchor.X - labelSize.Width / 2f;
			top = anchor.Y - labelSize.Height / 2f;
			break;
		default:
			left = anchor.X + offset;
			top = anchor.Y - labelSize.Height / 2f;
			if (labelBox.__neafc291f07273204ef8ba54b())
			{
				left += (float)LabelLayout.int_0;
			}
			break;
		case LabelAlignment.const_5:
			left = anchor.X - labelSize.Width / 2f;
			top = anchor.Y - labelSize.Height - offset;
			top -= (float)LabelLayout.int_0;
			break;
		case LabelAlignment.const_6:
			left = anchor.X - labelSize.Width / 2f;
			top = anchor.Y + offset;
			top += (float)LabelLayout.int_0;
			break;
		case LabelAlignment.const_7:
			left = anchor.X - labelSize.Width - offset;
			top = anchor.Y - labelSize.Height / 2f;
			if (labelBox.__neafc291f07273204ef8ba54b())
			{
				left -= (float)LabelLayout.int_0;
			}
			break;
		}
		// Position is rounded half up and size rounded up, so the box is never smaller than the
		// measured size.
		RectangleF labelBounds = new RectangleF((float)ChartHelpers.RoundHalfUp(left), (float)ChartHelpers.RoundHalfUp(top), (float)ChartHelpers.RoundUp(labelSize.Width), (float)ChartHelpers.RoundUp(labelSize.Height));
		// rectangle_1 is stored and method_10 called before rectangle_0 is read and passed to
		// LabelLayout.smethod_1.
		labelBox.GetContext().rectangle_1 = Rectangle.Round(labelBounds);
		labelBox.GetContext().method_10();
		LabelLayout.smethod_1(canvas, axis, seriesCollection, seriesIndex, pointIndex, labelBox.GetContext().rectangle_0);
	}

	/// <summary>
	/// Variant for SelectionMode2.Value2 horizontal-axis mode. The point count comes from the
	/// category list built by ChartUtils.smethod_77. Each point's x is slotWidth times the
	/// AxisCalculator.smethod_30 count from the axis minimum to its category.
	/// </summary>
	private static ArrayList BuildDateAxisStockLayouts(IGraphicsCanvas canvas, ChartSeries2 series, Rectangle bounds, float baseY, double baseValue)
	{
		ArrayList arrayList = new ArrayList();
		ChartModel chart = series.GetChart();
		ChartKind[] chartElementType = new ChartKind[]
		{
			ChartKind.const_37,
			ChartKind.const_40
		};
		AccessLevel yAxis = series.GetVisibilityState();
		SeriesCollection2 chartGroups = chart.method_7();
		int count = chartGroups.Count;
		float gapRatio = series.__n3881cb4abec8244bb9f1f261() / 100f;
		Axis axis;
		Axis axis2;
		ArrayList categories;
		if (yAxis == AccessLevel.Value0)
		{
			axis2 = chart.method_1();
			axis = chart.method_9();
			categories = ChartUtils.smethod_77(chart.method_7().method_0(), series.GetChart().__nc9921ec50396ad7d9aecf10f());
		}
		else
		{
			axis2 = chart.method_2();
			axis = chart.method_10();
			categories = ChartUtils.smethod_77(chart.method_7().method_2(), series.GetChart().__nc9921ec50396ad7d9aecf10f());
		}
		double maxValue = axis.__n18dc4d5e261718c95125c1b2() ? ChartHelpers.Log10Value(axis.__nd3d27c4a5258b3c1648283f7()) : axis.__nd3d27c4a5258b3c1648283f7();
		double minValue = axis.__n18dc4d5e261718c95125c1b2() ? ChartHelpers.Log10Value(axis.__n56e1a10eef361a7de3ba7295()) : axis.__n56e1a10eef361a7de3ba7295();
		baseValue = (axis.__n18dc4d5e261718c95125c1b2() ? ChartHelpers.Log10Value(baseValue) : baseValue);
		bool drawTrendLine = series.__n1c9be2ad2374a9c64c0c951e();
		LegendFontSource serieTrendLine = series.GetCategoryAxis();
		LegendFontSource wickLine = series.GetValueAxis();
		BackgroundInfo moveLine = series.GetFrame();
		BackgroundInfo explosionLine = series.GetPlotArea();
		int pointCount = categories.Count;
		RankTier baseUnit = axis2.__n02c48cb5daf7fcc504965c5f();
		int minCategory = (int)axis2.__n56e1a10eef361a7de3ba7295();
		int maxCategory = (int)axis2.__nd3d27c4a5258b3c1648283f7();
		int slotCount = 0;
		// Same edge-or-center rule as BuildStockLayouts, but the slots are counted by smethod_30
		// between the axis minimum and maximum: edge mode uses that count (at least 1), centered
		// mode one more.
		if (!axis2.__n3f0903e7038c3d6a89ebfffa() && !chart.__n0af72d3f56f39a01b652fd81())
		{
			slotCount = AxisCalculator.smethod_30(baseUnit, maxCategory, minCategory, series.GetChart().__nc9921ec50396ad7d9aecf10f());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		else
		{
			slotCount = AxisCalculator.smethod_30(baseUnit, maxCategory, minCategory, series.GetChart().__nc9921ec50396ad7d9aecf10f()) + 1;
		}
		double slotWidth = (double)bounds.Width / (double)slotCount;
		float majorWidth = 0f;
		ArrayList seriesPoints = new ArrayList();
		ArrayList currentPoints = new ArrayList();
		IList list = chartGroups.method_22(yAxis, chartElementType);
		for (int i = 0; i < list.Count; i++)
		{
			ChartSeries2 other = (ChartSeries2)list[i];
			if (chart.method_34() && !other.Equals(series))
			{
				continue;
			}
			if (!series.__n23babd11e932617e38103663() && !series.__ndb2a47a4184e4a96613dc187() && !other.Equals(series))
			{
				continue;
			}
			int groupIndex = other.GetGroupIndex();
			Pen pen = null;
			ArrayList points = new ArrayList();
			PointCollection dataPoints = other.GetPoints();
			for (int j = 0; j < pointCount; j++)
			{
				DataPoint2 dataPoint = dataPoints.method_1(j);
				if (dataPoint != null && !dataPoint.imethod_2() && !dataPoint.method_13())
				{
					if (pen != null)
					{
						pen.Dispose();
					}
					pen = LineRenderer.smethod_5(dataPoint.method_5());
					// Each category must be text that int.Parse accepts; otherwise a
					// FormatException is thrown.
					int category = int.Parse(categories[j].ToString());
					category = AxisCalculator.smethod_33(baseUnit, category, series.GetChart().__nc9921ec50396ad7d9aecf10f());
					int slotIndex = AxisCalculator.smethod_30(baseUnit, category, minCategory, series.GetChart().__nc9921ec50396ad7d9aecf10f());
					float offsetX = (float)((double)slotWidth * (double)slotIndex);
					// majorWidth is overwritten for every usable point, so all rectangles drawn
					// later use the value from the last point laid out.
					majorWidth = (float)((double)slotWidth * (double)AxisCalculator.smethod_30(baseUnit, AxisCalculator.smethod_32(axis2.__n02c48cb5daf7fcc504965c5f(), axis2.__n6d79f1fd468e9230b0b429e7(), (int)axis2.__nfa75e3257135c036ce5b58f8(), category, series.GetChart().__nc9921ec50396ad7d9aecf10f()), category, series.GetChart().__nc9921ec50396ad7d9aecf10f()));
					if (axis2.__n3f0903e7038c3d6a89ebfffa() || chart.__n0af72d3f56f39a01b652fd81())
					{
						offsetX += (float)((double)slotWidth / 2.0);
					}
					float x = 0f;
					if (axis2.__n7031245003a5041e8b66955c())
					{
						x = (float)bounds.X + (float)bounds.Width - offsetX;
					}
					else
					{
						x = (float)bounds.X + offsetX;
					}
					float y = baseY;
					float value = (float)dataPoint.__na85700f27edee9e1be1fc1c1();
					float offset = (float)((value - baseValue) / (maxValue - minValue) * (double)bounds.Height);
					ErrorBar trendLine = series.GetErrorBarsPrimary();
					if (trendLine != null && trendLine.__ne05ce462bf969b02c6032dad() != AuthScheme.Value2)
					{
						PointF beNullPoint = new PointF(x, baseY);
						double plus = 0.0;
						double minus = 0.0;
						float plusLength = 0f;
						float minusLength = 0f;
						if (trendLine != null)
						{
							switch (trendLine.__n15afb8c282ceb822a70985bd())
							{
							case NodeKind3.Value0:
								plus = ((trendLine.__n2766e60a59bd7d5e6080c40e().Count > j) ? trendLine.method_3(trendLine.__n2766e60a59bd7d5e6080c40e()[j]) : 0.0);
								minus = ((trendLine.__nb5eaf72f420fd39c5074ef2c().Count > j) ? trendLine.method_3(trendLine.__nb5eaf72f420fd39c5074ef2c()[j]) : 0.0);
								break;
							case NodeKind3.Value1:
								plus = trendLine.__nfe1efa6701e9c6ed86da6152();
								minus = plus;
								break;
							case NodeKind3.Value2:
								plus = trendLine.__nfe1efa6701e9c6ed86da6152() * Math.Abs(value) / 100.0;
								minus = plus;
								break;
							}
							plusLength = (float)plus / (float)(maxValue - minValue) * (float)bounds.Height;
							minusLength = (float)minus / (float)(maxValue - minValue) * (float)bounds.Height;
							if (!axis.__n7031245003a5041e8b66955c())
							{
								beNullPoint.Y -= offset;
							}
							else
							{
								beNullPoint.Y += offset;
							}
						}
						if (other.Equals(series))
						{
							trendLine.method_0(beNullPoint, plusLength, minusLength);
						}
					}
					if (!axis.__n7031245003a5041e8b66955c())
					{
						y -= offset;
					}
					else
					{
						y += offset;
					}
					PointF point = new PointF(x, y);
					// Points after the first are placed by InsertSortedPoint using the axis
					// reversal flag, while null placeholders are appended with Add.
					if (points.Count == 0)
					{
						points.Add(point);
					}
					else
					{
						ChartLayout2.InsertSortedPoint(point, points, axis2.__n7031245003a5041e8b66955c());
					}
					if (other.Equals(series))
					{
						if (drawTrendLine)
						{
							LineRenderer.smethod_0(canvas, x, y, x, baseY, serieTrendLine);
						}
						currentPoints.Add(point);
						arrayList.Add(new object[]
						{
							groupIndex,
							j,
							point,
							axis2
						});
					}
				}
				else
				{
					points.Add(null);
					if (other.Equals(series))
					{
						currentPoints.Add(null);
					}
				}
			}
			if (other.Equals(series))
			{
				if (pen == null)
				{
					pen = LineRenderer.smethod_5(other.GetPrimaryAxis());
				}
				ChartLayout2.DrawSeriesLine(canvas, series, points, pen, bounds);
			}
			if (pen != null)
			{
				pen.Dispose();
			}
			seriesPoints.Add(points);
		}
		for (int k = 0; k < pointCount; k++)
		{
			bool hasHigh = false;
			bool hasLow = false;
			float high = 0f;
			float low = 0f;
			float pointX = 0f;
			bool hasOpen = false;
			bool hasClose = false;
			float open = 0f;
			float close = 0f;
			for (int l = 0; l < seriesPoints.Count; l++)
			{
				ArrayList points = (ArrayList)seriesPoints[l];
				if (points.Count > k && points[k] != null)
				{
					PointF point = (PointF)points[k];
					pointX = point.X;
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
						open = point.Y;
						hasOpen = true;
					}
					else if (l == seriesPoints.Count - 1)
					{
						close = point.Y;
						hasClose = true;
					}
				}
			}
			if (series.__ndb2a47a4184e4a96613dc187() & hasHigh && hasLow && ChartLayout2.ClipSegmentToBounds(axis.method_23(), bounds, ref pointX, ref high, ref pointX, ref low))
			{
				LineRenderer.smethod_0(canvas, pointX, high, pointX, low, wickLine);
			}
			if (series.__n23babd11e932617e38103663() && hasOpen && hasClose)
			{
				// Width here comes from majorWidth instead of slotWidth, shrunk by the same gap
				// percentage.
				int barWidth = (int)(majorWidth / (1f + gapRatio));
				RectangleF barBounds = default(RectangleF);
				if (open <= close)
				{
					barBounds.Width = (float)barWidth;
					barBounds.Height = close - open;
					barBounds.X = pointX - barBounds.Width / 2f;
					barBounds.Y = open;
					ChartLayout2.DrawFrameBackground(canvas, explosionLine, barBounds);
				}
				else
				{
					barBounds.Width = (float)barWidth;
					barBounds.Height = open - close;
					barBounds.X = pointX - barBounds.Width / 2f;
					barBounds.Y = close;
					ChartLayout2.DrawFrameBackground(canvas, moveLine, barBounds);
				}
			}
		}
		ChartLayout2.DrawPointMarkers(canvas, series, currentPoints, bounds);
		return arrayList;
	}
}
