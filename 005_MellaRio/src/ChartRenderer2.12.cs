/*
 * Draws one series of a percent-stacked chart and returns an ArrayList of marker entries, one per
 * drawn point. Each sample becomes its same-sign cumulative sum as a percentage of the summed
 * absolute values at that category, then a pixel offset from a baseline. The first loop runs over
 * the series' stack group, filling one point list per series and drawing error bars, drop lines
 * and the series' own line. The second loop reads those lists per category to draw high-low lines
 * and up/down bars. Visible points are drawn last.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartRenderer2
{
	internal static ArrayList RenderSeries(RenderContext context, DataSeries series, Rectangle bounds, float dropLineBottom, int pointCount)
	{
		ChartModel2 model = series.muv();
		TokenKind[] kinds = new TokenKind[2];
		kinds[0] = (TokenKind)39;
		kinds[1] = (TokenKind)42;
		AxisKind axisKind = series.mvm();
		ValueRange categoryRange;
		ValueRange valueRange;
		if (axisKind != (AxisKind)1)
		{
			// The axis kind decides which pair of ranges applies: axis kind 1 uses one pair and
			// every other value uses the other.
			categoryRange = model.ahbt();
			valueRange = model.ahca();
		}
		else
		{
			categoryRange = model.__n4a44dc15364204a80fe80e90();
			valueRange = model.ahbz();
		}
		// Scale kind 2 on the category range hands the whole job to RenderNodes, so none of the
		// percent layout below runs.
		if (categoryRange.__n4e07408562bedb8b60ce05c1() == (ScaleKind2)2)
		{
			return RenderNodes(context, series, bounds, dropLineBottom);
		}
		float baseY;
		// The baseline sits at the fraction A/(A-B) of the height, where A and B are the range's
		// first and second values. It is measured up from the bottom when the flag is set and down
		// from the top otherwise. Example: A=100, B=0, Y=0, Height=200 gives a fraction of 1, so
		// an unflagged baseline lands at 200.
		if (valueRange.__n44cb730c420480a0477b505a())
		{
			baseY = bounds.Bottom - (float)valueRange.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
		}
		else
		{
			baseY = bounds.Y + (float)valueRange.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
		}
		SeriesCollection collection = model.ahbx();
		int seriesCount = collection.Count;
		float gapRatio = series.__n4523540f1504cd17100c4835() / 100f;
		bool drawDropLines = series.__n9400f1b21cb527d7fa3d3eab();
		LabelStyle2 dropLineStyle = series.__nef2d127de37b942baad06145();
		LabelStyle2 highLowStyle = series.mvg();
		Extent downExtent = series.__n4b227777d4dd1fc61c6f884f();
		Extent upExtent = series.mvi();
		ArrayList result = new ArrayList();
		int categoryCount;
		int slotCount = pointCount;
		if (categoryRange.oyt)
		{
			slotCount = (int)categoryRange.__nb17ef6d19c7a5b1ee83b907c();
		}
		// Centred layout uses one slot per point, while edge layout uses one gap fewer, never
		// below 1. Example: Width 400 with 5 points gives slots of 80 or 100, and point 2 lands at
		// 201 either way (80*2+1+40 or 100*2+1).
		if (categoryRange.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a())
		{
			categoryCount = slotCount;
		}
		else
		{
			categoryCount = slotCount - 1;
			if (categoryCount == 0)
			{
				categoryCount = 1;
			}
		}
		double slotWidth = (double)bounds.Width / (double)categoryCount;
		ArrayList pointLists = new ArrayList();
		ArrayList visiblePoints = new ArrayList();
		IList stackedSeries = collection.arxq(axisKind, kinds);
		for (int index = 0; index < stackedSeries.Count; index++)
		{
			DataSeries current = (DataSeries)stackedSeries[index];
			// Other series are only laid out when the high-low or up/down features below need
			// their points. Otherwise, or when the model flag is set, the loop skips straight to
			// the series itself.
			if (model.ahcp() && !current.Equals(series))
			{
				continue;
			}
			if (!series.__n6f4b6612125fb3a0daecd279() && !series.__nf5ca38f748a1d6eaf726b8a4() && !current.Equals(series))
			{
				continue;
			}
			int stackCount = collection.arxq(current, axisKind, kinds);
			int seriesIndex = current.mvo();
			Pen pen = null;
			ArrayList points = new ArrayList();
			SampleCollection samples = current.mvd();
			for (int i = 0; i < pointCount; i++)
			{
				DataPoint3 point = samples.GetSample(i);
				if (point == null)
				{
					// A null placeholder keeps each list's index equal to the category index,
					// which the second loop relies on.
					points.Add(null);
					if (current.Equals(series))
					{
						visiblePoints.Add(null);
					}
					continue;
				}
				// A new pen is made for each sample and the previous one disposed, so only the
				// last sample's pen reaches TraceRoute.
				if (pen != null)
				{
					pen.Dispose();
				}
				pen = PenFactory.ycc(point.ydu());
				double x = (float)slotWidth * i + 1f;
				if (categoryRange.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a())
				{
					x += (float)(slotWidth / 2d);
				}
				if (categoryRange.__n44cb730c420480a0477b505a())
				{
					x = bounds.X + bounds.Width - x;
				}
				else
				{
					x = bounds.X + x;
				}
				double value = point.__n8527a891e224136950ff32ca();
				double stacked = value;
				double total = 0d;
				// Positive values gather positive values, and zero or negative values gather
				// non-positive ones, from the first stackCount series in the group.
				if (value >= 0d)
				{
					for (int k = 0; k < stackCount; k++)
					{
						DataPoint3 other = ((DataSeries)stackedSeries[k]).mvd().GetSample(i);
						if (other == null)
						{
							continue;
						}
						double otherValue = other.__n8527a891e224136950ff32ca();
						if (otherValue > 0d)
						{
							stacked += otherValue;
						}
					}
				}
				else
				{
					for (int k = 0; k < stackCount; k++)
					{
						DataPoint3 other = ((DataSeries)stackedSeries[k]).mvd().GetSample(i);
						if (other == null)
						{
							continue;
						}
						double otherValue = other.__n8527a891e224136950ff32ca();
						if (otherValue <= 0d)
						{
							stacked += otherValue;
						}
					}
				}
				// The total adds the absolute values of every series at this category, so the
				// percentage covers the whole group.
				for (int k = 0; k < stackedSeries.Count; k++)
				{
					DataPoint3 other = ((DataSeries)stackedSeries[k]).mvd().GetSample(i);
					if (other != null)
					{
						total += Math.Abs(other.__n8527a891e224136950ff32ca());
					}
				}
				float y = 0f;
				// Example: values 10, 20 and 30 all stacked give 60*100/60 = 100 percent. With a
				// range span of 100 and a Height of 200, that is 200 pixels. A zero total leaves y
				// at 0, on the baseline.
				if (total != 0d)
				{
					y = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
				}
				Axis errorBars = series.mux();
				if (errorBars != null && errorBars.__n4e07408562bedb8b60ce05c1() != (ScaleKind)2)
				{
					PointF anchor = new PointF((float)x, baseY);
					double plusValue = 0d;
					double minusValue = 0d;
					float plusHeight = 0f;
					float minusHeight = 0f;
					if (!point.__n5feceb66ffc86f38d952786c())
					{
						// Mode 0 reads per-point plus and minus values, using 0 past the end of
						// either list. Mode 1 uses one fixed amount, and mode 2 uses that amount
						// as a percentage of |value|.
						switch (errorBars.__ne7f6c011776e8db7cd330b54())
						{
						case (LabelPosition)0:
							plusValue = (errorBars.__n4b227777d4dd1fc61c6f884f().Count > i) ? errorBars.aykn(errorBars.__n4b227777d4dd1fc61c6f884f()[i]) : 0d;
							minusValue = (errorBars.__nef2d127de37b942baad06145().Count > i) ? errorBars.aykn(errorBars.__nef2d127de37b942baad06145()[i]) : 0d;
							break;
						case (LabelPosition)1:
							plusValue = errorBars.__nd4735e3a265e16eee03f5971();
							minusValue = plusValue;
							break;
						case (LabelPosition)2:
							plusValue = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
							minusValue = plusValue;
							break;
						}
						// Error amounts are scaled by the same percent-of-total and pixel factors
						// as the point, so bars stay in proportion to the stacked height.
						minusValue = total != 0d ? minusValue * 100d / total : 0d;
						plusValue = total != 0d ? plusValue * 100d / total : 0d;
						plusHeight = (float)plusValue / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
						minusHeight = (float)minusValue / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
						// The anchor moves the same way the point's y is moved below, so the bar
						// is centred on the plotted point.
						if (valueRange.__n44cb730c420480a0477b505a())
						{
							if (value < 0d)
							{
								anchor.Y -= y;
							}
							else
							{
								anchor.Y += y;
							}
						}
						else if (value < 0d)
						{
							anchor.Y += y;
						}
						else
						{
							anchor.Y -= y;
						}
					}
					if (current.Equals(series) && !point.__n5feceb66ffc86f38d952786c())
					{
						errorBars.aykn(anchor, plusHeight, minusHeight);
					}
				}
				// Negative values go the opposite way from positive ones, and the range flag swaps
				// both directions.
				if (valueRange.__n44cb730c420480a0477b505a())
				{
					if (value < 0d)
					{
						y = baseY - y;
					}
					else
					{
						y = baseY + y;
					}
				}
				else if (value < 0d)
				{
					y = baseY + y;
				}
				else
				{
					y = baseY - y;
				}
				PointF location = new PointF((float)x, y);
				points.Add(location);
				if (!current.Equals(series))
				{
					continue;
				}
				if (drawDropLines)
				{
					PenFactory.ycb(context, (float)x, y, (float)x, dropLineBottom, dropLineStyle);
				}
				visiblePoints.Add(location);
				// Only points without the flag get an entry, laid out as series index, category
				// index, location and category range.
				if (!point.__n5feceb66ffc86f38d952786c())
				{
					object[] entry = new object[4];
					entry[0] = seriesIndex;
					entry[1] = i;
					entry[2] = location;
					entry[3] = categoryRange;
					result.Add(entry);
				}
			}
			// If no sample produced a pen, the series' default pen is used for its line.
			if (current.Equals(series))
			{
				if (pen == null)
				{
					pen = PenFactory.ycc(current.muz());
				}
				TraceRoute(context, current, points, pen, bounds);
			}
			if (pen != null)
			{
				pen.Dispose();
			}
			pointLists.Add(points);
		}
		for (int i = 0; i < pointCount; i++)
		{
			bool hasMax = false;
			bool hasMin = false;
			float maxY = 0f;
			float minY = 0f;
			float centerX = 0f;
			bool hasFirst = false;
			bool hasLast = false;
			float firstY = 0f;
			float lastY = 0f;
			for (int k = 0; k < pointLists.Count; k++)
			{
				ArrayList points = (ArrayList)pointLists[k];
				if (points.Count <= i || points[i] == null)
				{
					continue;
				}
				PointF location = (PointF)points[i];
				centerX = location.X;
				// The first point seeds maxY, and the second is ordered against it. After that
				// both ends widen, so a single point never sets hasMin.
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
				// firstY comes from the first list and lastY from the last. With only one list,
				// hasLast stays false and no bar is drawn.
				if (k == 0)
				{
					firstY = location.Y;
					hasFirst = true;
				}
				else if (k == pointLists.Count - 1)
				{
					lastY = location.Y;
					hasLast = true;
				}
			}
			// The line is drawn only when FitLabelInBounds returns true, using the coordinates it
			// passes back by reference.
			if (series.__nf5ca38f748a1d6eaf726b8a4() && hasMax && hasMin && FitLabelInBounds(valueRange.ozt(), bounds, ref centerX, ref maxY, ref centerX, ref minY))
			{
				PenFactory.ycb(context, centerX, maxY, centerX, minY, highLowStyle);
			}
			if (series.__n6f4b6612125fb3a0daecd279() && hasFirst && hasLast)
			{
				// Example: a slot of 80 with a gap of 100 percent gives a bar 40 wide, centred on
				// the category.
				int barWidth = (int)(slotWidth / (1f + gapRatio));
				RectangleF cell = default(RectangleF);
				// The cell always spans from the smaller Y to the larger. The up extent is used
				// when the first series' Y is at or above the last, and the down extent otherwise.
				if (firstY <= lastY)
				{
					cell.Width = (float)barWidth;
					cell.Height = lastY - firstY;
					cell.X = centerX - cell.Width / 2f;
					cell.Y = firstY;
					DrawHeaderCell(context, upExtent, cell);
				}
				else
				{
					cell.Width = (float)barWidth;
					cell.Height = firstY - lastY;
					cell.X = centerX - cell.Width / 2f;
					cell.Y = lastY;
					DrawHeaderCell(context, downExtent, cell);
				}
			}
		}
		// visiblePoints holds only this series' points, with nulls where samples are missing.
		DrawVisiblePoints(context, series, visiblePoints, bounds);
		return result;
	}
}
