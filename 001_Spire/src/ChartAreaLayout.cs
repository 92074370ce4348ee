/*
 * Computes pixel positions for a series' data points inside a plot rectangle, attaches error bars
 * to each non-empty point, and passes the points to DrawSeriesArea, which fills the returned list.
 * The internal overload spaces points evenly by index. When the horizontal axis reports
 * LabelPosition.Date, it hands off to a private overload that spaces points by date units counted
 * from the axis minimum. Both overloads pick the axis pair from the series' axis group and map
 * each value to a height measured from baseValue, which sits at pixel row offset. Both size error
 * bars from the vertical axis' tick spacing, using the series mean and standard deviation.
 */
using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// 系列数据点及误差线的布局.
/// </summary>
internal partial struct ChartAreaLayout
{
	#region 方法
	/// <summary>
	/// 计算系列各数据点的位置及误差线.
	/// </summary>
	internal static ArrayList LayoutSeries(RenderContext3 presentation, ChartModel2 chart, ChartSeries2 series, Rectangle rect, float offset, double baseValue, int pointCount)
	{
		ArrayList result = new ArrayList();
		// With fewer than two points, the empty list is returned and DrawSeriesArea is never
		// called.
		if (pointCount < 2) return result;

		ValueAxis ac;
		ValueAxis bc;
		// ac sets horizontal positions and bc sets vertical ones. A series in the Secondary group
		// uses the cxf/cxn pair, and any other series uses cxg/cxo.
		if (series.axvd() != AxisGroup.Secondary)
		{
			ac = chart.cxg();
			bc = chart.cxo();
		}
		else
		{
			ac = chart.cxf();
			bc = chart.cxn();
		}

		// 日期坐标轴
		if (ac.__n4e07408562bedb8b60ce05c1() == LabelPosition.Date)
		{
			// The date path ignores pointCount, takes its count from the nested date list, and
			// narrows baseValue to float.
			return LayoutSeries(presentation, chart, series, rect, offset, (float)baseValue);
		}

		#region axMax,axMin
		double axMax = bc.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(bc.__nb17ef6d19c7a5b1ee83b907c()) : bc.__nb17ef6d19c7a5b1ee83b907c();
		double axMin = bc.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(bc.__nf5ca38f748a1d6eaf726b8a4()) : bc.__nf5ca38f748a1d6eaf726b8a4();
		baseValue = bc.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(baseValue) : baseValue;
		#endregion

		bool autoMax = series.__n9400f1b21cb527d7fa3d3eab();
		LabelFormat axisOfValue = series.axuy();

		int divisions;
		// When either flag is set, each point gets its own slot and is centred in it, so the width
		// is split pointCount ways. Otherwise the points span the edges and there are pointCount -
		// 1 gaps.
		if (ac.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
		{
			divisions = pointCount;
		}
		else
		{
			divisions = pointCount - 1;
			if (divisions == 0) divisions = 1;
		}

		// Example: width 400 with 5 points and no flag gives 4 divisions and a step of 100. With a
		// flag set, it gives 5 divisions and a step of 80.
		double step = (double)rect.Width / (double)divisions;
		ArrayList groups = new ArrayList();
		series.axvf();
		ArrayList points = new ArrayList();
		PointCollection dataPoints = series.axuv();

		// 计算平均值
		double average = 0d;
		int averagedCount = 0;
		for (int k = 0; k < pointCount; k++)
		{
			DataPoint2 item = dataPoints.ahyk(k);
			if (item != null && !item.__n5feceb66ffc86f38d952786c())
			{
				average += item.__n3fdba35f04dc8c462986c992();
				averagedCount++;
			}
		}
		// Empty or null points are left out of the sum and the divisor.
		if (averagedCount > 0)
		{
			average /= averagedCount;
		}

		// 计算标准差
		double deviation = 0d;
		for (int k = 0; k < pointCount; k++)
		{
			DataPoint2 item = dataPoints.ahyk(k);
			if (item != null && !item.__n5feceb66ffc86f38d952786c())
			{
				double diff = item.__n3fdba35f04dc8c462986c992() - average;
				deviation += diff * diff;
			}
		}
		// The sum leaves out empty points, but the divisor is pointCount, so empty points still
		// count toward n.
		deviation = Math.Sqrt(deviation / pointCount);

		for (int index = 0; index < pointCount; index++)
		{
			DataPoint2 point = dataPoints.ahyk(index);
			// Continuing the width-400 example: without the flag, point 2 lands at 201. With the
			// flag it lands at 80*2 + 1 + 40 = 201 as well, and point 0 lands at 41 instead of 1.
			double pointX = (float)step * index + 1f;
			if (ac.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
			{
				pointX += (float)(step / 2d);
			}
			// When ac's __n2c624232cdd221771294dfbb() flag is set, x is mirrored from the right
			// edge of rect.
			if (!ac.__n2c624232cdd221771294dfbb())
				pointX = rect.X + pointX;
			else
				pointX = rect.X + rect.Width - pointX;

			if (point == null || point.__n5feceb66ffc86f38d952786c())
			{
				// Empty or null points are still added, at the baseline row offset, so the point
				// list keeps one entry per index.
				InsertPointByX(new PointF((float)pointX, offset), points);
				continue;
			}

			double pointY = offset;
			double value = point.__n3fdba35f04dc8c462986c992();
			// Example: value 50, base 0, axis range 0 to 100 and height 300 give a delta of 150
			// px. This moves up from offset, or down when bc's __n2c624232cdd221771294dfbb() flag
			// is set.
			double delta = (value - baseValue) / (axMax - axMin) * rect.Height;
			if (bc.__n2c624232cdd221771294dfbb())
				pointY += delta;
			else
				pointY -= delta;

			PointF location = new PointF((float)pointX, (float)pointY);
			InsertPointByX(location, points);

			#region 误差线
			DataLabel2 errorBars = series.axup();
			float plus = 0f;
			float minus = 0f;
			if (errorBars != null)
			{
				// With one tick or none, tickInterval is 0, so every error bar computed below has
				// zero height.
				double tickInterval = bc.pci.Count > 1 ? (double)rect.Height / (bc.pci.Count - 1) : 0d;
				switch (errorBars.__n7902699be42c8a8e46fbbb45())
				{
					case TabStop.Custom:
						{
							double custom = 0d;
							try
							{
								// An index past the end of the list yields 0. If Convert throws,
								// the exception is logged and custom keeps its earlier value.
								custom = errorBars.__nef2d127de37b942baad06145().Count <= index ? 0d : Convert.ToDouble(errorBars.__nef2d127de37b942baad06145()[index]);
							}
							catch (Exception ex)
							{
								ErrorLogger.aepy(ex);
							}
							// Error heights are scaled by rect.Height / (tick count - 1) per major
							// unit. For example, Height 300 with 4 ticks gives 100 px per unit, so
							// with a major unit of 10 a custom value of 5 gives 50 px. One tick
							// gives zero.
							double plusHeight = tickInterval * (custom / bc.__n8527a891e224136950ff32ca());
							// float.TryParse sets plus to 0 if the text does not parse.
							float.TryParse(plusHeight.ToString(), out plus);
							try
							{
								// If this conversion throws, custom still holds the plus value, so
								// minus takes the same height as plus.
								custom = errorBars.__ne7f6c011776e8db7cd330b54().Count <= index ? 0d : Convert.ToDouble(errorBars.__ne7f6c011776e8db7cd330b54()[index]);
							}
							catch (Exception ex)
							{
								ErrorLogger.aepy(ex);
							}
							double minusHeight = tickInterval * (custom / bc.__n8527a891e224136950ff32ca());
							float.TryParse(minusHeight.ToString(), out minus);
						}
						break;
					case TabStop.FixedValue:
						{
							double d = tickInterval * (errorBars.__n4e07408562bedb8b60ce05c1() / bc.__n8527a891e224136950ff32ca());
							float.TryParse(d.ToString(), out plus);
							minus = plus;
						}
						break;
					case TabStop.Percentage:
						{
							// The height scales with the point's own value. Example: tickInterval
							// 100, value 20, divisor 10 and 50 give 100 * 2 * 0.5 = 100 px.
							double d = tickInterval * (point.__n3fdba35f04dc8c462986c992() / bc.__n8527a891e224136950ff32ca() * (errorBars.__n4e07408562bedb8b60ce05c1() / 100d));
							float.TryParse(d.ToString(), out plus);
							minus = plus;
						}
						break;
					case TabStop.StandardDeviation:
						{
							// The same height applies to every point because deviation is computed
							// once for the whole series.
							double d = tickInterval * (deviation * errorBars.__n4e07408562bedb8b60ce05c1() / bc.__n8527a891e224136950ff32ca());
							float.TryParse(d.ToString(), out plus);
							minus = plus;
							// The bar is centred on the series average rather than on the point,
							// so every point's bar sits at the same height.
							double centerDelta = (average - baseValue) / (axMax - axMin) * rect.Height;
							float centerY = (float)(bc.__n2c624232cdd221771294dfbb() ? offset + centerDelta : offset - centerDelta);
							errorBars.aeov(new PointF(location.X, centerY), plus, minus);
						}
						break;
					case TabStop.StandardError:
						// The height here depends only on the plot shape and tick spacing: 1.2
						// ticks when rect is not taller than it is wide, otherwise 0.8 ticks. The
						// data values are not used.
						if (rect.Height <= rect.Width)
							plus = (float)(tickInterval * 1.2);
						else
							plus = (float)(tickInterval * 0.8);
						minus = plus;
						break;
				}
			}
			// A series without error bars is skipped here. StandardDeviation
			// is excluded because that case already placed its bar at the average.
			if (errorBars != null && errorBars.__n7902699be42c8a8e46fbbb45() != TabStop.StandardDeviation)
			{
				errorBars.aeov(location, plus, minus);
			}
			#endregion
		}

		groups.Add(points);
		// All points go in as a single group, and DrawSeriesArea adds its output to result.
		DrawSeriesArea(presentation, series, groups, offset, autoMax, axisOfValue, result, ac);
		return result;
	}

	/// <summary>
	/// 日期坐标轴下计算系列各数据点的位置及误差线.
	/// </summary>
	private static ArrayList LayoutSeries(RenderContext3 presentation, ChartModel2 chart, ChartSeries2 series, Rectangle rect, float offset, float baseValue)
	{
		ArrayList result = new ArrayList();
		AxisGroup axisGroup = series.axvd();

		ValueAxis ac;
		ValueAxis bc;
		ArrayList seriesList;
		if (axisGroup != AxisGroup.Secondary)
		{
			ac = chart.cxg();
			bc = chart.cxo();
			// The nested list holds one date per point, taken from the category source for this
			// axis group, and it sets how many points are laid out.
			seriesList = ChartLayoutHelper.BuildNestedList(chart.cxl().atje(), chart.__n9f14025af0065b30e47e23eb());
		}
		else
		{
			ac = chart.cxf();
			bc = chart.cxn();
			seriesList = ChartLayoutHelper.BuildNestedList(chart.cxl().atjc(), chart.__n9f14025af0065b30e47e23eb());
		}

		// As in the index-based overload, a log axis maps the limits and the base with avmt.
		double axMin = bc.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(bc.__nf5ca38f748a1d6eaf726b8a4()) : bc.__nf5ca38f748a1d6eaf726b8a4();
		double axMax = bc.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(bc.__nb17ef6d19c7a5b1ee83b907c()) : bc.__nb17ef6d19c7a5b1ee83b907c();
		baseValue = bc.__ne7f6c011776e8db7cd330b54() ? (float)MathUtil.avmt(baseValue) : baseValue;
		bool autoMax = series.__n9400f1b21cb527d7fa3d3eab();
		LabelFormat axisOfValue = series.axuy();
		int count = seriesList.Count;
		PairedIndex xValues = ac.__n4523540f1504cd17100c4835();
		// The axis limits are truncated to int because dates are handled here as integer serial
		// values.
		int xMin = (int)ac.__nf5ca38f748a1d6eaf726b8a4();
		int xMax = (int)ac.__nb17ef6d19c7a5b1ee83b907c();

		int divisions;
		if (ac.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
		{
			// The centring rule matches the index overload: with the flag set, the span gets one
			// extra slot, and a zero span is raised to 1.
			divisions = ChartLabelLayout3.CalculateDateDifference(xValues, xMax, xMin, chart.__n9f14025af0065b30e47e23eb()) + 1;
		}
		else
		{
			divisions = ChartLabelLayout3.CalculateDateDifference(xValues, xMax, xMin, chart.__n9f14025af0065b30e47e23eb());
			if (divisions == 0) divisions = 1;
		}

		double step = (double)rect.Width / (double)divisions;
		ArrayList groups = new ArrayList();
		series.axvf();
		ArrayList points = new ArrayList();

		// 计算平均值
		double average = 0d;
		int averagedCount = 0;
		for (int k = 0; k < count; k++)
		{
			DataPoint2 item = series.axuv().ahyk(k);
			if (item != null && !item.__n5feceb66ffc86f38d952786c())
			{
				average += item.__n3fdba35f04dc8c462986c992();
				averagedCount++;
			}
		}
		if (averagedCount > 0)
		{
			average /= averagedCount;
		}

		// 计算标准差
		double deviation = 0d;
		for (int k = 0; k < count; k++)
		{
			DataPoint2 item = series.axuv().ahyk(k);
			if (item != null && !item.__n5feceb66ffc86f38d952786c())
			{
				double diff = item.__n3fdba35f04dc8c462986c992() - average;
				deviation += diff * diff;
			}
		}
		// As in the other overload, the divisor is the full count, including empty points.
		deviation = Math.Sqrt(deviation / count);

		for (int index = 0; index < count; index++)
		{
			DataPoint2 point = series.axuv().ahyk(index);
			// Each entry is parsed as an integer date, truncated to the chart's date unit, and
			// then measured in units from xMin. Example: a step of 50 and a date 3 units after
			// xMin give x = 150.
			int date = int.Parse(seriesList[index].ToString());
			date = ChartLabelLayout3.TruncateDateToUnit(xValues, date, chart.__n9f14025af0065b30e47e23eb());
			int units = ChartLabelLayout3.CalculateDateDifference(xValues, date, xMin, chart.__n9f14025af0065b30e47e23eb());
			float x = (float)(step * units);
			// The result of this call is not used, so x does not depend on it.
			ChartLabelLayout3.CalculateDateDifference(xValues, ChartLabelLayout3.AddDateUnits(ac.__n4523540f1504cd17100c4835(), ac.__ne629fa6598d732768f7c726b(), (int)ac.__n8527a891e224136950ff32ca(), date, chart.__n9f14025af0065b30e47e23eb()), date, chart.__n9f14025af0065b30e47e23eb());
			if (ac.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
			{
				x += (float)(step / 2d);
			}
			float pointX;
			if (!ac.__n2c624232cdd221771294dfbb())
				pointX = rect.X + x;
			else
				pointX = rect.X + rect.Width - x;

			if (point == null || point.__n5feceb66ffc86f38d952786c())
			{
				InsertPointByX(new PointF(pointX, offset), points);
				continue;
			}

			float pointY = offset;
			float value = (float)point.__n3fdba35f04dc8c462986c992();
			// Unlike the index overload, this height is computed in float.
			float delta = (value - baseValue) / (float)(axMax - axMin) * rect.Height;
			if (bc.__n2c624232cdd221771294dfbb())
				pointY += delta;
			else
				pointY -= delta;

			PointF location = new PointF(pointX, pointY);
			InsertPointByX(location, points);

			#region 误差线
			DataLabel2 errorBars = series.axup();
			float plus = 0f;
			float minus = 0f;
			if (errorBars != null)
			{
				// The error-bar rules below match the index-based overload case for case. The only
				// difference is that point here is looked up by its position in the date list.
				double tickInterval = bc.pci.Count > 1 ? (double)rect.Height / (bc.pci.Count - 1) : 0d;
				switch (errorBars.__n7902699be42c8a8e46fbbb45())
				{
					case TabStop.Custom:
						{
							double custom = 0d;
							try
							{
								custom = errorBars.__nef2d127de37b942baad06145().Count <= index ? 0d : Convert.ToDouble(errorBars.__nef2d127de37b942baad06145()[index]);
							}
							catch (Exception ex)
							{
								ErrorLogger.aepy(ex);
							}
							double plusHeight = tickInterval * (custom / bc.__n8527a891e224136950ff32ca());
							float.TryParse(plusHeight.ToString(), out plus);
							try
							{
								custom = errorBars.__ne7f6c011776e8db7cd330b54().Count <= index ? 0d : Convert.ToDouble(errorBars.__ne7f6c011776e8db7cd330b54()[index]);
							}
							catch (Exception ex)
							{
								ErrorLogger.aepy(ex);
							}
							double minusHeight = tickInterval * (custom / bc.__n8527a891e224136950ff32ca());
							float.TryParse(minusHeight.ToString(), out minus);
						}
						break;
					case TabStop.FixedValue:
						{
							double d = tickInterval * (errorBars.__n4e07408562bedb8b60ce05c1() / bc.__n8527a891e224136950ff32ca());
							float.TryParse(d.ToString(), out plus);
							minus = plus;
						}
						break;
					case TabStop.Percentage:
						{
							double d = tickInterval * (point.__n3fdba35f04dc8c462986c992() / bc.__n8527a891e224136950ff32ca() * (errorBars.__n4e07408562bedb8b60ce05c1() / 100d));
							float.TryParse(d.ToString(), out plus);
							minus = plus;
						}
						break;
					case TabStop.StandardDeviation:
						{
							double d = tickInterval * (deviation * errorBars.__n4e07408562bedb8b60ce05c1() / bc.__n8527a891e224136950ff32ca());
							float.TryParse(d.ToString(), out plus);
							minus = plus;
							double centerDelta = (average - baseValue) / (axMax - axMin) * rect.Height;
							float centerY = (float)(bc.__n2c624232cdd221771294dfbb() ? offset + centerDelta : offset - centerDelta);
							errorBars.aeov(new PointF(location.X, centerY), plus, minus);
						}
						break;
					case TabStop.StandardError:
						if (rect.Height <= rect.Width)
							plus = (float)(tickInterval * 1.2);
						else
							plus = (float)(tickInterval * 0.8);
						minus = plus;
						break;
				}
			}
			if (errorBars != null && errorBars.__n7902699be42c8a8e46fbbb45() != TabStop.StandardDeviation)
			{
				// Every error-bar type except StandardDeviation is placed at the point itself.
				errorBars.aeov(location, plus, minus);
			}
			#endregion
		}

		groups.Add(points);
		// The date-spaced points finish through the same DrawSeriesArea call as the index path.
		DrawSeriesArea(presentation, series, groups, offset, autoMax, axisOfValue, result, ac);
		return result;
	}
	#endregion
}
