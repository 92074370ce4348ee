/*
 * Maps each point of a data series to pixel coordinates inside a drawing rectangle, then passes
 * the point list and the indexes of blank points to RenderCurveSegments, which fills the list both
 * methods return. The public overload spaces points evenly by category index. When the category
 * axis is a date axis, it hands off to the private overload, which places each point by how many
 * base units its category date lies past the axis minimum. Both overloads choose the primary or
 * secondary axes from the series' axis group and scale values against the value axis range, using
 * transformed limits when that axis is logarithmic. Each non-blank point is registered with the
 * series' PlotSeries, when one exists, together with two pixel heights derived from its kind.
 */
using System;

internal partial struct ArcFaceRenderer
{
	/// <summary> 
	/// calculate the data points
	///  </summary>
	/// <param name="context">render context</param>
	/// <param name="chartArea">chart area</param>
	/// <param name="series">data series</param>
	/// <param name="rect">draw range</param>
	/// <param name="baseLine">base line</param>
	/// <param name="originValue">origin value of the value axis</param>
	/// <param name="maxX">max X</param>
	/// <returns>return data point </returns>
	internal static System.Collections.ArrayList BuildPointList(RenderContext context, ChartArea chartArea, DataSeries2 series, System.Drawing.Rectangle rect, float baseLine, double originValue, int maxX)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		// With fewer than two categories the result is empty and RenderCurveSegments is never
		// called.
		if (maxX < 2)
		{
			return arrayList;
		}
		AxisKind axisKind = series.AxisGroup();
		AxisRange categoryAxis;
		AxisRange valueAxis;
		if (axisKind == AxisKind.Primary)
		{
			categoryAxis = chartArea.PrimaryCategoryAxis();
			valueAxis = chartArea.PrimaryValueAxis();
		}
		else
		{
			categoryAxis = chartArea.SecondaryCategoryAxis();
			valueAxis = chartArea.SecondaryValueAxis();
		}
		if (categoryAxis.AxisType() == Orientation3.Date)
		{
			// maxX is not passed on; the date overload takes its point count from the category
			// list, and originValue is narrowed to float.
			return BuildPointList(context, chartArea, series, rect, baseLine, (float)originValue);
		}
		double maxValue = valueAxis.IsLogarithmic() ? valueAxis.Transform(valueAxis.Maximum()) : valueAxis.Maximum();
		double minValue = valueAxis.IsLogarithmic() ? valueAxis.Transform(valueAxis.Minimum()) : valueAxis.Minimum();
		// The origin is transformed here so that it is in the same space as maxValue and minValue
		// when offsets are measured.
		if (valueAxis.IsLogarithmic())
		{
			originValue = valueAxis.Transform(originValue);
		}
		bool smooth = series.IsSmooth();
		PlotArea plotArea = series.GetPlotArea();
		int divisions = 0;
		int categoryCount = maxX;
		// A fixed category maximum changes only the spacing; the loop below still visits maxX
		// points.
		if (categoryAxis.HasFixedMaximum)
		{
			categoryCount = (int)categoryAxis.Maximum();
		}
		// Between categories or in a bar layout, each category owns a slot, so the width is split
		// by the category count; otherwise points sit on slot edges with one gap fewer, forced to
		// at least 1 to avoid dividing by zero. Width 400 with 5 categories gives 80 px per slot
		// or 100 px per gap.
		if (categoryAxis.IsBetweenCategories() || chartArea.HasBarLayout())
		{
			divisions = categoryCount;
		}
		else
		{
			divisions = categoryCount - 1;
			if (divisions == 0)
			{
				divisions = 1;
			}
		}
		double num4 = (double)rect.Width / (double)divisions;
		series.EnsureLayout();
		System.Collections.ArrayList arrayList2 = new System.Collections.ArrayList();
		System.Collections.ArrayList arrayList3 = new System.Collections.ArrayList();
		ValueList chartGroups = series.Points();
		for (int num5 = 0; num5 < maxX; num5++)
		{
			DataPoint2 chartGroup = chartGroups.Get(num5);
			// Offset is index times step plus one pixel, e.g. step 100, index 2 gives 201, or 251
			// when centred in its slot.
			double num7 = (float)num4 * num5 + 1f;
			if (categoryAxis.IsBetweenCategories() || chartArea.HasBarLayout())
			{
				num7 += (float)(num4 / 2d);
			}
			// A reversed category axis measures the offset back from the right edge.
			if (categoryAxis.IsReversed())
			{
				num7 = rect.X + rect.Width - num7;
			}
			else
			{
				num7 = rect.X + num7;
			}
			// Missing or blank points sit on the baseline and their index is recorded so
			// RenderCurveSegments can treat them separately.
			if (chartGroup == null || chartGroup.IsBlank())
			{
				arrayList2.Add(new System.Drawing.PointF((float)num7, baseLine));
				arrayList3.Add(num5);
				continue;
			}
			double num9 = baseLine;
			double pointValue = chartGroup.Value();
			// The distance from the origin is scaled to pixels by the value range: range 0 to 100,
			// height 200, value 30 and origin 0 give 60 px, so y is baseLine minus 60, or plus 60
			// on a reversed axis.
			double num10 = (pointValue - originValue) / (maxValue - minValue) * rect.Height;
			if (valueAxis.IsReversed())
			{
				num9 += num10;
			}
			else
			{
				num9 -= num10;
			}
			System.Drawing.PointF point1 = new System.Drawing.PointF((float)num7, (float)num9);
			arrayList2.Add(point1);
			PlotSeries chartSerieValue = series.GetPlotSeries();
			double yMax = 0d;
			double yMin = 0d;
			float yMaxValue = 0f;
			float yMinValue = 0f;
			if (chartSerieValue != null)
			{
				// Custom reads this point's entries from Labels() and Values(), using 0 when a
				// list is too short; FixedValue uses Opacity() for both; Percentage takes
				// Opacity() percent of the absolute value. Any other kind leaves both at zero.
				switch (chartSerieValue.Kind())
				{
					case LabelPosition2.Custom:
						yMax = chartSerieValue.Labels().Count > num5 ? chartSerieValue.ConvertToDouble(chartSerieValue.Labels()[num5]) : 0d;
						yMin = chartSerieValue.Values().Count > num5 ? chartSerieValue.ConvertToDouble(chartSerieValue.Values()[num5]) : 0d;
						break;
					case LabelPosition2.FixedValue:
						yMax = chartSerieValue.Opacity();
						yMin = yMax;
						break;
					case LabelPosition2.Percentage:
						yMax = chartSerieValue.Opacity() * Math.Abs(pointValue) / 100d;
						yMin = yMax;
						break;
				}
				// The two heights use the same pixels-per-unit scale as the point's y offset.
				yMaxValue = (float)yMax / (float)(maxValue - minValue) * rect.Height;
				yMinValue = (float)yMin / (float)(maxValue - minValue) * rect.Height;
				chartSerieValue.AddPoint(point1, yMaxValue, yMinValue);
			}
		}

		RenderCurveSegments(context, series, arrayList2, arrayList3, baseLine, smooth, plotArea, arrayList, categoryAxis, rect);
		return arrayList;
	}

	/// <summary> 
	/// calculate the data points on a date axis
	///  </summary>
	/// <param name="context">render context</param>
	/// <param name="chartArea">chart area</param>
	/// <param name="series">data series</param>
	/// <param name="rect">draw range</param>
	/// <param name="baseLine">base line</param>
	/// <param name="originValue">origin value of the value axis</param>
	///  /// <returns>return data point </returns>
	private static System.Collections.ArrayList BuildPointList(RenderContext context, ChartArea chartArea, DataSeries2 series, System.Drawing.Rectangle rect, float baseLine, float originValue)
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		AxisKind axisKind = series.AxisGroup();
		AxisRange categoryAxis;
		AxisRange valueAxis;
		System.Collections.ArrayList categories;
		if (axisKind == AxisKind.Primary)
		{
			categoryAxis = chartArea.PrimaryCategoryAxis();
			valueAxis = chartArea.PrimaryValueAxis();
			// The category list is built with the workbook's 1904 date flag; each entry is later
			// parsed as an integer day number.
			categories = ListBuilder.Build(chartArea.Categories().PrimaryValues(), chartArea.Uses1904DateSystem());
		}
		else
		{
			categoryAxis = chartArea.SecondaryCategoryAxis();
			valueAxis = chartArea.SecondaryValueAxis();
			categories = ListBuilder.Build(chartArea.Categories().SecondaryValues(), chartArea.Uses1904DateSystem());
		}
		double minValue = valueAxis.IsLogarithmic() ? valueAxis.Transform(valueAxis.Minimum()) : valueAxis.Minimum();
		double maxValue = valueAxis.IsLogarithmic() ? valueAxis.Transform(valueAxis.Maximum()) : valueAxis.Maximum();
		if (valueAxis.IsLogarithmic())
		{
			originValue = (float)valueAxis.Transform(originValue);
		}
		bool smooth = series.IsSmooth();
		PlotArea plotArea = series.GetPlotArea();
		// Here the point count is the number of categories rather than a caller-supplied maximum.
		int count = categories.Count;
		AxisScale baseUnit = categoryAxis.BaseUnit();
		int minDate = (int)categoryAxis.Minimum();
		int maxDate = (int)categoryAxis.Maximum();
		int divisions = 0;
		// Slots are counted in base units between the axis maximum and minimum, one more when
		// points are centred in slots.
		if (categoryAxis.IsBetweenCategories() || chartArea.HasBarLayout())
		{
			divisions = GridRenderer.DateDifference(baseUnit, maxDate, minDate, chartArea.Uses1904DateSystem()) + 1;
		}
		else
		{
			divisions = GridRenderer.DateDifference(baseUnit, maxDate, minDate, chartArea.Uses1904DateSystem());
			if (divisions == 0)
			{
				divisions = 1;
			}
		}
		double step = (double)rect.Width / (double)divisions;
		series.EnsureLayout();
		System.Collections.ArrayList points = new System.Collections.ArrayList();
		System.Collections.ArrayList blankIndexes = new System.Collections.ArrayList();
		for (int pointIndex = 0; pointIndex < count; pointIndex++)
		{
			DataPoint2 chartGroup = series.Points().Get(pointIndex);
			// int.Parse throws when a category entry is not integer text.
			int date = int.Parse(categories[pointIndex].ToString());
			// Snapping to the start of its interval puts every date in a unit at the same slot;
			// units times step gives the offset, e.g. step 20 and 3 units give 60 px.
			date = GridRenderer.StartOfInterval(baseUnit, date, chartArea.Uses1904DateSystem());
			int units = GridRenderer.DateDifference(baseUnit, date, minDate, chartArea.Uses1904DateSystem());
			float offset = (float)(step * units);
			GridRenderer.DateDifference(baseUnit, GridRenderer.AddDateInterval(categoryAxis.BaseUnit(), categoryAxis.MajorUnitScale(), (int)categoryAxis.MajorUnit(), date, chartArea.Uses1904DateSystem()), date, chartArea.Uses1904DateSystem());
			if (categoryAxis.IsBetweenCategories() || chartArea.HasBarLayout())
			{
				offset += (float)(step / 2d);
			}
			float x;
			if (categoryAxis.IsReversed())
			{
				x = rect.X + rect.Width - offset;
			}
			else
			{
				x = rect.X + offset;
			}
			if (chartGroup == null || chartGroup.IsBlank())
			{
				points.Add(new System.Drawing.PointF(x, baseLine));
				blankIndexes.Add(pointIndex);
				continue;
			}
			float y = baseLine;
			float pointValue = (float)chartGroup.Value();
			// On a logarithmic value axis the value, the limits and the origin are in transformed space.
			float delta = (pointValue - originValue) / (float)(maxValue - minValue) * rect.Height;
			if (valueAxis.IsReversed())
			{
				y += delta;
			}
			else
			{
				y -= delta;
			}
			System.Drawing.PointF point = new System.Drawing.PointF(x, y);
			// Non-blank points go before the first listed point with a larger x, or at the end, so
			// ties keep arrival order; blank points at 220 are appended without this ordering.
			if (points.Count == 0)
			{
				points.Add(point);
			}
			else
			{
				int position = 0;
				while (position < points.Count)
				{
					if (points[position] != null && point.X < ((System.Drawing.PointF)points[position]).X)
					{
						points.Insert(position, point);
						break;
					}
					position++;
				}
				if (position == points.Count)
				{
					points.Add(point);
				}
			}
			PlotSeries chartSerieValue = series.GetPlotSeries();
			double yMax = 0d;
			double yMin = 0d;
			float yMaxValue = 0f;
			float yMinValue = 0f;
			if (chartSerieValue != null)
			{
				switch (chartSerieValue.Kind())
				{
					case LabelPosition2.Custom:
						yMax = chartSerieValue.Labels().Count > pointIndex ? chartSerieValue.ConvertToDouble(chartSerieValue.Labels()[pointIndex]) : 0d;
						yMin = chartSerieValue.Values().Count > pointIndex ? chartSerieValue.ConvertToDouble(chartSerieValue.Values()[pointIndex]) : 0d;
						break;
					case LabelPosition2.FixedValue:
						yMax = chartSerieValue.Opacity();
						yMin = yMax;
						break;
					case LabelPosition2.Percentage:
						yMax = chartSerieValue.Opacity() * Math.Abs(pointValue) / 100d;
						yMin = yMax;
						break;
				}
				// These heights are scaled by the axis Maximum() and Minimum() as returned, not by
				// the transformed limits used for y.
				yMaxValue = (float)yMax / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * rect.Height;
				yMinValue = (float)yMin / (float)(valueAxis.Maximum() - valueAxis.Minimum()) * rect.Height;
				chartSerieValue.AddPoint(point, yMaxValue, yMinValue);
			}
		}

		// RenderCurveSegments receives the collected points and blank indexes and writes its
		// output into arrayList.
		RenderCurveSegments(context, series, points, blankIndexes, baseLine, smooth, plotArea, arrayList, categoryAxis, rect);
		return arrayList;
	}
}
