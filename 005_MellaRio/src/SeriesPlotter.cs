/*
 * Fits regression trendlines to chart series, draws them in plot-area pixels and lays out their
 * equation or R² labels. RenderSeries runs first: it collects the visible, non-blank points of
 * each series and stores the fitted coefficients and R² on each trendline. RenderStyledSeries
 * (category axis horizontal) or RenderSeriesByStyle (category axis vertical) then turns those
 * coefficients into lines, curves or moving-average polylines through Evaluate and the axis
 * scaling. Each drawing pass stores the trendline's LabelAnchor. RenderDataLabels reads that
 * anchor, so it must run after drawing. Trendlines that are hidden, or whose coefficients are null
 * or contain NaN, are skipped at every stage.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct SeriesPlotter
{
	/// <summary>
	/// Key passed with every RecordTableEnumerator.Decrypt call in the label builder below.
	/// </summary>
	private const int StringKey = 13;

	/// <summary>
	/// Recomputes coefficients and R² for every trendline of every series that has at least one
	/// trendline. The category axis is picked per series, primary or secondary, and passed to the
	/// data collector.
	/// </summary>
	internal static void RenderSeries(RenderContext2 context)
	{
		foreach (CellLayout layout in context.GetSeries())
		{
			if (layout.GetTrendlines().Count == 0)
			{
				continue;
			}
			ImageElement axis = layout.UsesPrimaryAxis() ? context.GetPrimaryCategoryAxis() : context.GetSecondaryCategoryAxis();
			for (int i = 0; i < layout.GetTrendlines().Count; i++)
			{
				// The fit methods overwrite their arrays in place, through log transforms and
				// intercept subtraction. Collecting fresh arrays inside the loop keeps one
				// trendline's transform from leaking into the next trendline of the same series.
				double[] values;
				double[] categories;
				GetTrendlineData(layout, axis, out values, out categories);
				double rSquared = 0.0;
				SeriesPoint trendline = layout.GetTrendlines().GetItem(i);
				// A fit needs at least two usable points. Hidden trendlines and short series keep
				// whatever coefficients they held before.
				if (!trendline.GetLine().IsVisible() || categories.Length < 2 || values.Length < 2)
				{
					continue;
				}
				// Moving averages have no case here: they are computed at draw time from the raw
				// points, so only SetRSquared(0.0) runs for them.
				switch (trendline.GetKind())
				{
				case TrendlineKind.Exponential:
					trendline.SetCoefficients(FitExponential(values, categories, trendline.HasIntercept(), trendline.GetIntercept(), out rSquared));
					break;
				case TrendlineKind.Linear:
					trendline.SetCoefficients(FitLinear(values, categories, trendline.HasIntercept(), trendline.GetIntercept(), out rSquared));
					break;
				case TrendlineKind.Logarithmic:
					trendline.SetCoefficients(FitLogarithmic(values, categories, out rSquared));
					break;
				case TrendlineKind.Polynomial:
					trendline.SetCoefficients(FitPolynomial(values, categories, trendline.GetOrder(), trendline.HasIntercept(), trendline.GetIntercept(), out rSquared));
					break;
				case TrendlineKind.Power:
					trendline.SetCoefficients(FitPower(values, categories, out rSquared));
					break;
				}
				// Always written, so the R² label shows 0 for kinds that no case handles.
				trendline.SetRSquared(rSquared);
			}
		}
	}

	/// <summary>
	/// Draws trendlines for charts whose category axis runs horizontally: x comes from the category
	/// and y from the value. An empty plot rectangle draws nothing. Curved kinds, straight lines
	/// and moving averages are sent to separate drawers.
	/// </summary>
	internal static void RenderStyledSeries(ShapeContext shapeContext, CellLayout layout, Rectangle bounds, float origin, double crossValue)
	{
		if (MathHelper.IsEmpty(bounds))
		{
			return;
		}
		for (int i = 0; i < layout.GetTrendlines().Count; i++)
		{
			SeriesPoint trendline = layout.GetTrendlines().GetItem(i);
			// Trendlines whose coefficients are null or contain NaN are skipped, so Evaluate never
			// indexes a missing array.
			if (!trendline.GetLine().IsVisible() || !HasValidCoefficients(trendline.GetCoefficients()))
			{
				continue;
			}
			switch (trendline.GetKind())
			{
			case TrendlineKind.Exponential:
			case TrendlineKind.Logarithmic:
			case TrendlineKind.Polynomial:
			case TrendlineKind.Power:
				DrawCurvedTrendline(shapeContext, layout, bounds, origin, crossValue, trendline);
				break;
			case TrendlineKind.Linear:
				DrawLinearTrendline(shapeContext, layout, bounds, origin, crossValue, trendline);
				break;
			case TrendlineKind.MovingAverage:
				DrawMovingAverage(shapeContext, layout, bounds, origin, crossValue, trendline);
				break;
			}
		}
	}

	/// <summary>
	/// A linear fit is straight, so only its two end points are evaluated and joined with one
	/// DrawLine. The category span comes from GetCategoryRange, including the forward and backward
	/// extensions.
	/// </summary>
	private static void DrawLinearTrendline(ShapeContext shapeContext, CellLayout layout, Rectangle bounds, float origin, double crossValue, SeriesPoint trendline)
	{
		if (!trendline.GetLine().IsVisible())
		{
			return;
		}
		RenderContext2 context = layout.GetContext();
		ImageElement categoryAxis;
		ImageElement valueAxis;
		// Any axis kind other than Secondary uses the primary axis pair.
		if (layout.GetAxisKind() != AxisKind.Secondary)
		{
			categoryAxis = context.GetPrimaryCategoryAxis();
			valueAxis = context.GetPrimaryValueAxis();
		}
		else
		{
			categoryAxis = context.GetSecondaryCategoryAxis();
			valueAxis = context.GetSecondaryValueAxis();
		}
		double minX;
		double maxX;
		// minX and maxX already include the trendline's backward and forward extensions, so the
		// line can extend past the data.
		GetCategoryRange(layout, trendline, out minX, out maxX);
		// On a log-scaled value axis, the minimum, maximum and crossing value are converted to
		// base-10 logarithms before they are used in the pixel mapping.
		double valueMin = valueAxis.IsLogScale() ? MathHelper.Log10(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
		double valueMax = valueAxis.IsLogScale() ? MathHelper.Log10(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
		crossValue = valueAxis.IsLogScale() ? MathHelper.Log10(crossValue) : crossValue;
		double majorUnit = categoryAxis.IsLogScale() ? MathHelper.Log10(categoryAxis.GetMajorUnit()) : categoryAxis.GetMajorUnit();
		double categoryMax = categoryAxis.IsLogScale() ? MathHelper.Log10(categoryAxis.GetMaximum()) : categoryAxis.GetMaximum();
		double categoryMin = categoryAxis.IsLogScale() ? MathHelper.Log10(categoryAxis.GetMinimum()) : categoryAxis.GetMinimum();
		// For this axis type the major unit is replaced by the value ItemSizer.Measure returns.
		// The axis unit is truncated to an int before it is passed in.
		if (categoryAxis.GetAxisType() == Alignment3.Right)
		{
			majorUnit = ItemSizer.Measure(AxisInfo.Category, categoryAxis.GetLabelFormat(), (int)categoryAxis.GetMajorUnit(), 0, layout.GetContext().GetScaleFactor());
		}
		double categoryRange;
		double startOffset;
		double endOffset;
		// When categories sit between tick marks, or the context pads categories, the axis gains
		// one extra unit and each point moves half a unit in. Example: categories 1 to 5 with unit
		// 1 give a range of 5. On a 500 px width the scale is 100, minX 1 maps to offset 0.5 (50
		// px) and maxX 5 maps to 4.5 (450 px).
		if (categoryAxis.IsBetweenCategories() || context.HasCategoryPadding())
		{
			categoryRange = categoryMax - categoryMin + majorUnit;
			startOffset = minX - categoryMin + majorUnit / 2.0;
			endOffset = maxX - categoryMin + majorUnit - majorUnit / 2.0;
		}
		else
		{
			categoryRange = categoryMax - categoryMin;
			startOffset = minX - categoryMin;
			endOffset = maxX - categoryMin;
		}
		// Pixels per category unit. A zero category range makes this infinite.
		double scale = bounds.Width / categoryRange;
		double startX = startOffset * scale;
		// A reversed category axis measures from the right edge instead of the left.
		startX = categoryAxis.IsReversed() ? bounds.Right - startX : bounds.Left + startX;
		double startY = origin;
		// Vertical distance from the crossing line. Example: value axis 0 to 100, height 200,
		// cross 0 and a fitted value of 50 give a shift of 100 px. The point is drawn 100 px above
		// origin, or below it if the value axis is reversed.
		double startShift = (Evaluate(trendline, minX) - crossValue) / (valueMax - valueMin) * bounds.Height;
		startY = valueAxis.IsReversed() ? startY + startShift : startY - startShift;
		double endX = endOffset * scale;
		endX = categoryAxis.IsReversed() ? bounds.Right - endX : bounds.Left + endX;
		double endY = origin;
		double endShift = (Evaluate(trendline, maxX) - crossValue) / (valueMax - valueMin) * bounds.Height;
		endY = valueAxis.IsReversed() ? endY + endShift : endY - endShift;
		DrawHelper.DrawLine(shapeContext, (float)startX, (float)startY, (float)endX, (float)endY, trendline.GetLine());
		// The line's right end, or its left end on a reversed axis, becomes the anchor that
		// RenderDataLabels positions the equation box against.
		trendline.LabelAnchor = new PointF((float)endX, (float)endY);
	}

	/// <summary>
	/// Curved kinds are sampled about once per pixel column across the plot and drawn as a smoothed
	/// curve through the samples. The last sample becomes the label anchor.
	/// </summary>
	private static void DrawCurvedTrendline(ShapeContext shapeContext, CellLayout layout, Rectangle bounds, float origin, double crossValue, SeriesPoint trendline)
	{
		if (!trendline.GetLine().IsVisible())
		{
			return;
		}
		RenderContext2 context = layout.GetContext();
		ImageElement categoryAxis;
		ImageElement valueAxis;
		if (layout.GetAxisKind() != AxisKind.Secondary)
		{
			categoryAxis = context.GetPrimaryCategoryAxis();
			valueAxis = context.GetPrimaryValueAxis();
		}
		else
		{
			categoryAxis = context.GetSecondaryCategoryAxis();
			valueAxis = context.GetSecondaryValueAxis();
		}
		double valueMin = valueAxis.IsLogScale() ? MathHelper.Log10(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
		double valueMax = valueAxis.IsLogScale() ? MathHelper.Log10(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
		crossValue = valueAxis.IsLogScale() ? MathHelper.Log10(crossValue) : crossValue;
		double minX;
		double maxX;
		GetCategoryRange(layout, trendline, out minX, out maxX);
		double majorUnit = categoryAxis.IsLogScale() ? MathHelper.Log10(categoryAxis.GetMajorUnit()) : categoryAxis.GetMajorUnit();
		double categoryMax = categoryAxis.IsLogScale() ? MathHelper.Log10(categoryAxis.GetMaximum()) : categoryAxis.GetMaximum();
		double categoryMin = categoryAxis.IsLogScale() ? MathHelper.Log10(categoryAxis.GetMinimum()) : categoryAxis.GetMinimum();
		if (categoryAxis.GetAxisType() == Alignment3.Right)
		{
			majorUnit = ItemSizer.Measure(AxisInfo.Category, categoryAxis.GetLabelFormat(), (int)categoryAxis.GetMajorUnit(), 0, layout.GetContext().GetScaleFactor());
		}
		bool padded = categoryAxis.IsBetweenCategories() || context.HasCategoryPadding();
		double categoryRange = padded ? categoryMax - categoryMin + majorUnit : categoryMax - categoryMin;
		IList points = new ArrayList();
		// One category step per horizontal pixel. Example: a range of 5 over 500 px gives a step
		// of 0.01, so x from 1 to 5 yields about 401 samples.
		double step = categoryRange / bounds.Width;
		// Sampling is clamped to the visible category range, so backward or forward extensions
		// never draw outside the axis.
		double x = minX < categoryMin ? categoryMin : minX;
		double lastX = maxX > categoryMax ? categoryMax : maxX;
		while (x <= lastX)
		{
			// Same mapping as the linear drawer: in padded mode the x value moves half a major
			// unit in before scaling.
			double pointX = padded ? (x - categoryMin + majorUnit / 2.0) * bounds.Width / categoryRange : (x - categoryMin) * bounds.Width / categoryRange;
			pointX = categoryAxis.IsReversed() ? bounds.Right - pointX : bounds.Left + pointX;
			double pointY = origin;
			double shift = (Evaluate(trendline, x) - crossValue) / (valueMax - valueMin) * bounds.Height;
			pointY = valueAxis.IsReversed() ? pointY + shift : pointY - shift;
			points.Add(new PointF((float)pointX, (float)pointY));
			x += step;
		}
		// true selects DrawCurve, a smoothed path through the samples. Moving averages pass false
		// and get straight segments.
		DrawPolyline(shapeContext, points, trendline, true);
		// No anchor is set when sampling produced nothing, for example when minX lies past
		// categoryMax.
		if (points.Count > 0)
		{
			trendline.LabelAnchor = (PointF)points[points.Count - 1];
		}
	}

	/// <summary>
	/// Plots one point per data point: the mean of the last period values, placed at that point's
	/// category. No coefficients are used.
	/// </summary>
	private static void DrawMovingAverage(ShapeContext shapeContext, CellLayout layout, Rectangle bounds, float origin, double crossValue, SeriesPoint trendline)
	{
		if (!trendline.GetLine().IsVisible())
		{
			return;
		}
		RenderContext2 context = layout.GetContext();
		ImageElement categoryAxis;
		ImageElement valueAxis;
		if (layout.GetAxisKind() != AxisKind.Secondary)
		{
			categoryAxis = context.GetPrimaryCategoryAxis();
			valueAxis = context.GetPrimaryValueAxis();
		}
		else
		{
			categoryAxis = context.GetSecondaryCategoryAxis();
			valueAxis = context.GetSecondaryValueAxis();
		}
		double valueMin = valueAxis.IsLogScale() ? MathHelper.Log10(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
		double valueMax = valueAxis.IsLogScale() ? MathHelper.Log10(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
		crossValue = valueAxis.IsLogScale() ? MathHelper.Log10(crossValue) : crossValue;
		double minX;
		double maxX;
		GetCategoryRange(layout, trendline, out minX, out maxX);
		double majorUnit = categoryAxis.IsLogScale() ? MathHelper.Log10(categoryAxis.GetMajorUnit()) : categoryAxis.GetMajorUnit();
		double categoryMax = categoryAxis.IsLogScale() ? MathHelper.Log10(categoryAxis.GetMaximum()) : categoryAxis.GetMaximum();
		double categoryMin = categoryAxis.IsLogScale() ? MathHelper.Log10(categoryAxis.GetMinimum()) : categoryAxis.GetMinimum();
		if (categoryAxis.GetAxisType() == Alignment3.Right)
		{
			majorUnit = ItemSizer.Measure(AxisInfo.Category, categoryAxis.GetLabelFormat(), (int)categoryAxis.GetMajorUnit(), 0, layout.GetContext().GetScaleFactor());
		}
		bool padded = categoryAxis.IsBetweenCategories() || context.HasCategoryPadding();
		double categoryRange = padded ? categoryMax - categoryMin + majorUnit : categoryMax - categoryMin;
		double scale = bounds.Width / categoryRange;
		IList points = new ArrayList();
		PointList pointList = layout.GetPoints();
		ArrayList items = pointList.GetItems();
		// Starting at period minus one means every window holds exactly period items. Example:
		// period 3 gives its first point at index 2, averaging indices 0 to 2.
		for (int index = trendline.GetPeriod() - 1; index < items.Count; index++)
		{
			DataPoint3 point = (DataPoint3)items[index];
			double average;
			if (IsWindowEmpty(index, trendline.GetPeriod(), items, out average))
			{
				continue;
			}
			// The point takes the x of the window's last item, not the window's centre.
			double pointX = padded ? (point.GetX() - categoryMin + majorUnit / 2.0) * scale : (point.GetX() - categoryMin) * scale;
			pointX = categoryAxis.IsReversed() ? bounds.Right - pointX : bounds.Left + pointX;
			double pointY = origin;
			// The average is raw data, so it goes through the same crossing-value shift as a
			// fitted value.
			double shift = (average - crossValue) / (valueMax - valueMin) * bounds.Height;
			pointY = valueAxis.IsReversed() ? pointY + shift : pointY - shift;
			points.Add(new PointF((float)pointX, (float)pointY));
		}
		// DrawPolyline draws nothing when fewer than two windows had data.
		DrawPolyline(shapeContext, points, trendline, false);
	}

	/// <summary>
	/// Counterpart of RenderStyledSeries for charts whose category axis runs vertically, such as
	/// bar charts. The value then grows along x and the category along y.
	/// </summary>
	internal static void RenderSeriesByStyle(ShapeContext shapeContext, CellLayout layout, Rectangle bounds, float origin, double crossValue)
	{
		if (MathHelper.IsEmpty(bounds))
		{
			return;
		}
		for (int i = 0; i < layout.GetTrendlines().Count; i++)
		{
			SeriesPoint trendline = layout.GetTrendlines().GetItem(i);
			if (!trendline.GetLine().IsVisible() || !HasValidCoefficients(trendline.GetCoefficients()))
			{
				continue;
			}
			switch (trendline.GetKind())
			{
			case TrendlineKind.Exponential:
			case TrendlineKind.Logarithmic:
			case TrendlineKind.Polynomial:
			case TrendlineKind.Power:
				DrawHorizontalCurvedTrendline(shapeContext, layout, bounds, origin, crossValue, trendline);
				break;
			case TrendlineKind.Linear:
				DrawHorizontalLinearTrendline(shapeContext, layout, bounds, origin, crossValue, trendline);
				break;
			case TrendlineKind.MovingAverage:
				DrawHorizontalMovingAverage(shapeContext, layout, bounds, origin, crossValue, trendline);
				break;
			}
		}
	}

	/// <summary>
	/// Same end-point computation as DrawLinearTrendline with the axes swapped. Category offsets
	/// scale against the height, and value shifts against the width.
	/// </summary>
	private static void DrawHorizontalLinearTrendline(ShapeContext shapeContext, CellLayout layout, Rectangle bounds, float origin, double crossValue, SeriesPoint trendline)
	{
		if (!trendline.GetLine().IsVisible())
		{
			return;
		}
		RenderContext2 context = layout.GetContext();
		ImageElement categoryAxis;
		ImageElement valueAxis;
		if (layout.GetAxisKind() != AxisKind.Secondary)
		{
			categoryAxis = context.GetPrimaryCategoryAxis();
			valueAxis = context.GetPrimaryValueAxis();
		}
		else
		{
			categoryAxis = context.GetSecondaryCategoryAxis();
			valueAxis = context.GetSecondaryValueAxis();
		}
		double minX;
		double maxX;
		GetCategoryRange(layout, trendline, out minX, out maxX);
		double valueMin = valueAxis.IsLogScale() ? MathHelper.Log10(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
		double valueMax = valueAxis.IsLogScale() ? MathHelper.Log10(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
		crossValue = valueAxis.IsLogScale() ? MathHelper.Log10(crossValue) : crossValue;
		double majorUnit = categoryAxis.IsLogScale() ? MathHelper.Log10(categoryAxis.GetMajorUnit()) : categoryAxis.GetMajorUnit();
		double categoryMax = categoryAxis.IsLogScale() ? MathHelper.Log10(categoryAxis.GetMaximum()) : categoryAxis.GetMaximum();
		double categoryMin = categoryAxis.IsLogScale() ? MathHelper.Log10(categoryAxis.GetMinimum()) : categoryAxis.GetMinimum();
		if (categoryAxis.GetAxisType() == Alignment3.Right)
		{
			majorUnit = ItemSizer.Measure(AxisInfo.Category, categoryAxis.GetLabelFormat(), (int)categoryAxis.GetMajorUnit(), 0, layout.GetContext().GetScaleFactor());
		}
		double categoryRange;
		double startOffset;
		double endOffset;
		if (categoryAxis.IsBetweenCategories() || context.HasCategoryPadding())
		{
			categoryRange = categoryMax - categoryMin + majorUnit;
			startOffset = minX - categoryMin + majorUnit / 2.0;
			endOffset = maxX - categoryMin + majorUnit - majorUnit / 2.0;
		}
		else
		{
			categoryRange = categoryMax - categoryMin;
			startOffset = minX - categoryMin;
			endOffset = maxX - categoryMin;
		}
		// Pixels per category unit, now measured along the vertical axis.
		double scale = bounds.Height / categoryRange;
		double startY = startOffset * scale;
		// Categories rise from the bottom edge unless the axis is reversed, in which case they run
		// down from the top.
		startY = categoryAxis.IsReversed() ? bounds.Top + startY : bounds.Bottom - startY;
		double startX = origin;
		double startShift = (Evaluate(trendline, minX) - crossValue) / (valueMax - valueMin) * bounds.Width;
		// Value shifts move right from origin, or left on a reversed value axis: the opposite sign
		// convention to the vertical drawer.
		startX = valueAxis.IsReversed() ? startX - startShift : startX + startShift;
		double endY = endOffset * scale;
		endY = categoryAxis.IsReversed() ? bounds.Top + endY : bounds.Bottom - endY;
		double endX = origin;
		double endShift = (Evaluate(trendline, maxX) - crossValue) / (valueMax - valueMin) * bounds.Width;
		endX = valueAxis.IsReversed() ? endX - endShift : endX + endShift;
		DrawHelper.DrawLine(shapeContext, (float)startX, (float)startY, (float)endX, (float)endY, trendline.GetLine());
		trendline.LabelAnchor = new PointF((float)endX, (float)endY);
	}

	/// <summary>
	/// Samples once per vertical pixel and draws a smoothed curve, as the horizontal-category
	/// version does.
	/// </summary>
	private static void DrawHorizontalCurvedTrendline(ShapeContext shapeContext, CellLayout layout, Rectangle bounds, float origin, double crossValue, SeriesPoint trendline)
	{
		if (!trendline.GetLine().IsVisible())
		{
			return;
		}
		RenderContext2 context = layout.GetContext();
		ImageElement categoryAxis;
		ImageElement valueAxis;
		if (layout.GetAxisKind() != AxisKind.Secondary)
		{
			categoryAxis = context.GetPrimaryCategoryAxis();
			valueAxis = context.GetPrimaryValueAxis();
		}
		else
		{
			categoryAxis = context.GetSecondaryCategoryAxis();
			valueAxis = context.GetSecondaryValueAxis();
		}
		double valueMin = valueAxis.IsLogScale() ? MathHelper.Log10(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
		double valueMax = valueAxis.IsLogScale() ? MathHelper.Log10(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
		crossValue = valueAxis.IsLogScale() ? MathHelper.Log10(crossValue) : crossValue;
		double minX;
		double maxX;
		GetCategoryRange(layout, trendline, out minX, out maxX);
		double majorUnit = categoryAxis.IsLogScale() ? MathHelper.Log10(categoryAxis.GetMajorUnit()) : categoryAxis.GetMajorUnit();
		double categoryMax = categoryAxis.IsLogScale() ? MathHelper.Log10(categoryAxis.GetMaximum()) : categoryAxis.GetMaximum();
		double categoryMin = categoryAxis.IsLogScale() ? MathHelper.Log10(categoryAxis.GetMinimum()) : categoryAxis.GetMinimum();
		if (categoryAxis.GetAxisType() == Alignment3.Right)
		{
			majorUnit = ItemSizer.Measure(AxisInfo.Category, categoryAxis.GetLabelFormat(), (int)categoryAxis.GetMajorUnit(), 0, layout.GetContext().GetScaleFactor());
		}
		bool padded = categoryAxis.IsBetweenCategories() || context.HasCategoryPadding();
		double categoryRange = padded ? categoryMax - categoryMin + majorUnit : categoryMax - categoryMin;
		IList points = new ArrayList();
		// The step is one category unit per pixel of height.
		double step = categoryRange / bounds.Height;
		// Unlike the other curve drawer, x is not clamped to the axis range here, so extensions
		// beyond the category axis are still sampled.
		double x = minX;
		while (x <= maxX)
		{
			double pointY = padded ? (x - categoryMin + majorUnit / 2.0) * bounds.Height / categoryRange : (x - categoryMin) * bounds.Height / categoryRange;
			pointY = categoryAxis.IsReversed() ? bounds.Top + pointY : bounds.Bottom - pointY;
			double pointX = origin;
			double shift = (Evaluate(trendline, x) - crossValue) / (valueMax - valueMin) * bounds.Width;
			pointX = valueAxis.IsReversed() ? pointX - shift : pointX + shift;
			points.Add(new PointF((float)pointX, (float)pointY));
			x += step;
		}
		DrawPolyline(shapeContext, points, trendline, true);
		if (points.Count > 0)
		{
			trendline.LabelAnchor = (PointF)points[points.Count - 1];
		}
	}

	/// <summary>
	/// Moving average with categories on the vertical axis. The windowing matches
	/// DrawMovingAverage, and only the pixel mapping is swapped.
	/// </summary>
	private static void DrawHorizontalMovingAverage(ShapeContext shapeContext, CellLayout layout, Rectangle bounds, float origin, double crossValue, SeriesPoint trendline)
	{
		if (!trendline.GetLine().IsVisible())
		{
			return;
		}
		RenderContext2 context = layout.GetContext();
		ImageElement categoryAxis;
		ImageElement valueAxis;
		if (layout.GetAxisKind() != AxisKind.Secondary)
		{
			categoryAxis = context.GetPrimaryCategoryAxis();
			valueAxis = context.GetPrimaryValueAxis();
		}
		else
		{
			categoryAxis = context.GetSecondaryCategoryAxis();
			valueAxis = context.GetSecondaryValueAxis();
		}
		double valueMin = valueAxis.IsLogScale() ? MathHelper.Log10(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
		double valueMax = valueAxis.IsLogScale() ? MathHelper.Log10(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
		crossValue = valueAxis.IsLogScale() ? MathHelper.Log10(crossValue) : crossValue;
		double minX;
		double maxX;
		GetCategoryRange(layout, trendline, out minX, out maxX);
		double majorUnit = categoryAxis.IsLogScale() ? MathHelper.Log10(categoryAxis.GetMajorUnit()) : categoryAxis.GetMajorUnit();
		double categoryMax = categoryAxis.IsLogScale() ? MathHelper.Log10(categoryAxis.GetMaximum()) : categoryAxis.GetMaximum();
		double categoryMin = categoryAxis.IsLogScale() ? MathHelper.Log10(categoryAxis.GetMinimum()) : categoryAxis.GetMinimum();
		if (categoryAxis.GetAxisType() == Alignment3.Right)
		{
			majorUnit = ItemSizer.Measure(AxisInfo.Category, categoryAxis.GetLabelFormat(), (int)categoryAxis.GetMajorUnit(), 0, layout.GetContext().GetScaleFactor());
		}
		bool padded = categoryAxis.IsBetweenCategories() || context.HasCategoryPadding();
		double categoryRange = padded ? categoryMax - categoryMin + majorUnit : categoryMax - categoryMin;
		double scale = bounds.Height / categoryRange;
		IList points = new ArrayList();
		PointList pointList = layout.GetPoints();
		ArrayList items = pointList.GetItems();
		for (int index = trendline.GetPeriod() - 1; index < items.Count; index++)
		{
			DataPoint3 point = (DataPoint3)items[index];
			double average;
			if (IsWindowEmpty(index, trendline.GetPeriod(), items, out average))
			{
				continue;
			}
			double pointY = padded ? (point.GetX() - categoryMin + majorUnit / 2.0) * scale : (point.GetX() - categoryMin) * scale;
			pointY = categoryAxis.IsReversed() ? bounds.Top + pointY : bounds.Bottom - pointY;
			double pointX = origin;
			double shift = (average - crossValue) / (valueMax - valueMin) * bounds.Width;
			pointX = valueAxis.IsReversed() ? pointX - shift : pointX + shift;
			points.Add(new PointF((float)pointX, (float)pointY));
		}
		DrawPolyline(shapeContext, points, trendline, false);
	}

	/// <summary>
	/// Averages the period items ending at index, skipping null or blank points. Returns true only
	/// when every item in the window is missing. Example: period 3 with values 2, blank, 4 gives
	/// sum 6 and missing 1, so the average is 3 and the method returns false.
	/// </summary>
	private static bool IsWindowEmpty(int index, int period, ArrayList points, out double average)
	{
		double sum = 0.0;
		int missing = 0;
		for (int i = index - period + 1; i <= index; i++)
		{
			DataPoint3 point = (DataPoint3)points[i];
			if (point == null || point.IsBlank())
			{
				missing++;
			}
			else
			{
				sum += point.GetValue();
			}
		}
		// Dividing by the non-missing count means blanks shrink the window rather than counting as
		// zero.
		if (period != missing)
		{
			average = sum / (double)(period - missing);
			return false;
		}
		average = 0.0;
		return true;
	}

	/// <summary>
	/// Computes the fitted y for x from the stored coefficients. Linear and polynomial arrays are
	/// read highest power first with the constant last. Exponential and power read the exponent or
	/// slope at index 0 and the multiplier at index 1.
	/// </summary>
	private static double Evaluate(SeriesPoint trendline, double x)
	{
		double[] coefficients = trendline.GetCoefficients();
		switch (trendline.GetKind())
		{
		case TrendlineKind.Exponential:
			return coefficients[1] * Math.Pow(Math.E, coefficients[0] * x);
		case TrendlineKind.Linear:
			return coefficients[0] * x + coefficients[1];
		case TrendlineKind.Logarithmic:
			return coefficients[0] * Math.Log(x) + coefficients[1];
		case TrendlineKind.Polynomial:
		{
			double result = 0.0;
			// Example: coefficients 2, -3, 1 at x = 2 give 2·4 − 3·2 + 1 = 3.
			for (int i = 0; i < coefficients.Length; i++)
			{
				result += coefficients[i] * Math.Pow(x, (double)(coefficients.Length - 1 - i));
			}
			return result;
		}
		case TrendlineKind.Power:
			return coefficients[1] * Math.Pow(x, coefficients[0]);
		// Moving averages and unknown kinds evaluate to 0.
		default:
			return 0.0;
		}
	}

	/// <summary>
	/// Copies the accumulated points into an array and draws them with a pen built from the
	/// trendline's line format.
	/// </summary>
	internal static void DrawPolyline(ShapeContext shapeContext, IList points, SeriesPoint trendline, bool smooth)
	{
		PointF[] array = new PointF[points.Count];
		points.CopyTo(array, 0);
		// Fewer than two points cannot form a segment, so nothing is drawn.
		if (array.Length <= 1)
		{
			return;
		}
		// The pen is disposed in the finally block, even if drawing throws.
		Pen pen = DrawHelper.CreatePen(trendline.GetLine());
		try
		{
			if (smooth)
			{
				shapeContext.DrawCurve(pen, array);
			}
			else
			{
				shapeContext.DrawLines(pen, array);
			}
		}
		finally
		{
			if (pen != null)
			{
				((IDisposable)pen).Dispose();
			}
		}
	}

	/// <summary>
	/// Makes two passes over the points. The first counts the usable ones so both arrays can be
	/// allocated at exact size. The second copies value and category pairs in point order.
	/// </summary>
	private static void GetTrendlineData(CellLayout layout, ImageElement axis, out double[] values, out double[] categories)
	{
		// Null, blank and hidden points are excluded from the fit. Example: 6 points with one
		// blank and one hidden give arrays of length 4.
		int count = layout.GetPoints().Count;
		for (int i = 0; i < layout.GetPoints().Count; i++)
		{
			DataPoint3 point = layout.GetPoints().GetPoint(i);
			if (point == null || point.IsBlank() || point.IsHidden())
			{
				count--;
			}
		}
		values = new double[count];
		categories = new double[count];
		int index = 0;
		for (int i = 0; i < layout.GetPoints().Count; i++)
		{
			DataPoint3 point = layout.GetPoints().GetPoint(i);
			if (point == null || point.IsBlank() || point.IsHidden())
			{
				continue;
			}
			values[index] = point.GetValue();
			categories[index] = point.GetX();
			index++;
		}
	}

	/// <summary>
	/// Finds the smallest and largest category among non-null, non-hidden points, then widens the
	/// span by the trendline's backward and forward amounts. Blank points still count here, unlike
	/// in GetTrendlineData.
	/// </summary>
	private static void GetCategoryRange(CellLayout layout, SeriesPoint trendline, out double minX, out double maxX)
	{
		// These sentinels are replaced by the first qualifying point.
		minX = int.MaxValue;
		maxX = int.MinValue;
		PointList points = layout.GetPoints();
		bool first = true;
		for (int i = 0; i < points.Count; i++)
		{
			if (points.ItemAt(i) == null || points.ItemAt(i).IsHidden())
			{
				continue;
			}
			double x = points.ItemAt(i).GetX();
			if (first)
			{
				minX = x;
				maxX = x;
				first = false;
			}
			if (x < minX)
			{
				minX = x;
			}
			if (x > maxX)
			{
				maxX = x;
			}
		}
		// With no qualifying point, the span collapses to 0..0 before the extensions are applied.
		if (first)
		{
			minX = 0.0;
			maxX = 0.0;
		}
		// Example: data x from 1 to 5 with backward 0.5 and forward 2 gives 0.5 to 7.
		minX -= trendline.GetBackward();
		maxX += trendline.GetForward();
	}

	/// <summary>
	/// Only null arrays and NaN entries are rejected; infinite coefficients pass.
	/// </summary>
	private static bool HasValidCoefficients(double[] coefficients)
	{
		if (coefficients == null)
		{
			return false;
		}
		for (int i = 0; i < coefficients.Length; i++)
		{
			if (double.IsNaN(coefficients[i]))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Least-squares fit of values against a single column of categories. The code reads the
	/// coefficients from row 0 of the solver result and R² from result[2][0]. The values array is
	/// modified in place when an intercept is fixed.
	/// </summary>
	private static double[] FitLinear(double[] values, double[] categories, bool hasIntercept, double intercept, out double rSquared)
	{
		double[][] design = new double[values.Length][];
		for (int i = 0; i < values.Length; i++)
		{
			design[i] = new double[1];
			design[i][0] = categories[i];
		}
		object[][] result;
		// Without a fixed intercept, the solver estimates the constant term itself.
		if (!hasIntercept)
		{
			result = LinearSolver.Solve(values, design);
		}
		else
		{
			// With a fixed intercept, that intercept is subtracted from each value and the solver
			// fits through the origin. The subtraction mutates the caller's array.
			for (int i = 0; i < values.Length; i++)
			{
				values[i] = values[i] - intercept;
			}
			result = LinearSolver.SolveWithoutConstant(values, design);
		}
		double[] coefficients = new double[result[0].Length];
		for (int i = 0; i < coefficients.Length; i++)
		{
			coefficients[i] = (double)result[0][i];
			// The last coefficient, which Evaluate treats as the constant, is overwritten with the
			// fixed intercept.
			if (i == coefficients.Length - 1 && hasIntercept)
			{
				coefficients[i] = intercept;
			}
		}
		// R² is read from result[2][0].
		rSquared = (double)result[2][0];
		return coefficients;
	}

	/// <summary>
	/// Builds a design matrix whose columns are x, x², … x^order and solves it like the linear fit.
	/// The coefficients follow the same order and intercept rules as FitLinear.
	/// </summary>
	private static double[] FitPolynomial(double[] values, double[] categories, int order, bool hasIntercept, double intercept, out double rSquared)
	{
		double[][] design = new double[categories.Length][];
		// The order is capped at the point count minus one. Example: 3 points with order 4
		// requested give order 2.
		if (order > categories.Length - 1)
		{
			order = categories.Length - 1;
		}
		// Each power is the previous column times x. Example: x = 3 with order 2 gives the row 3,
		// 9.
		for (int i = 0; i < categories.Length; i++)
		{
			design[i] = new double[order];
			design[i][0] = categories[i];
			for (int j = 1; j < order; j++)
			{
				design[i][j] = categories[i] * design[i][j - 1];
			}
		}
		object[][] result;
		if (!hasIntercept)
		{
			result = LinearSolver.Solve(values, design);
		}
		else
		{
			for (int i = 0; i < values.Length; i++)
			{
				values[i] = values[i] - intercept;
			}
			result = LinearSolver.SolveWithoutConstant(values, design);
		}
		double[] coefficients = new double[result[0].Length];
		for (int i = 0; i < coefficients.Length; i++)
		{
			coefficients[i] = (double)result[0][i];
			if (i == coefficients.Length - 1 && hasIntercept)
			{
				coefficients[i] = intercept;
			}
		}
		rSquared = (double)result[2][0];
		return coefficients;
	}

	/// <summary>
	/// Fits y = a·x^b by taking natural logs of both arrays, in place, and fitting a line. The
	/// slope is b, and exp of the constant restores a. Example: points (1,2) and (2,8) give slope 2
	/// and constant ln 2, so the result is y = 2x².
	/// </summary>
	private static double[] FitPower(double[] values, double[] categories, out double rSquared)
	{
		for (int i = 0; i < values.Length; i++)
		{
			values[i] = Math.Log(values[i]);
			categories[i] = Math.Log(categories[i]);
		}
		double[] coefficients = FitLinear(values, categories, false, 0.0, out rSquared);
		coefficients[1] = Math.Exp(coefficients[1]);
		return coefficients;
	}

	/// <summary>
	/// Fits y = a·ln(x) + b by replacing each category with its natural log, in place, and fitting
	/// linearly.
	/// </summary>
	private static double[] FitLogarithmic(double[] values, double[] categories, out double rSquared)
	{
		for (int i = 0; i < values.Length; i++)
		{
			categories[i] = Math.Log(categories[i]);
		}
		return FitLinear(values, categories, false, 0.0, out rSquared);
	}

	/// <summary>
	/// Strips trailing characters that are '0' or the current culture's decimal separator. Example:
	/// "1.2300" becomes "1.23" and "2.000" becomes "2". Null or empty input returns an empty
	/// string.
	/// </summary>
	private static string TrimZeros(string text)
	{
		if (text == null || text == "")
		{
			return "";
		}
		char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
		int index = text.Length - 1;
		char current = text[index];
		// Stops when the index passes the start, so a string made only of zeros and separators
		// returns empty.
		while (current == '0' || current == separator)
		{
			index--;
			if (index < 0)
			{
				break;
			}
			current = text[index];
		}
		return text.Substring(0, index + 1);
	}

	/// <summary>
	/// Fits y = a·e^(b·x) by taking ln of each value, in place, and fitting a line to x. The slope
	/// is b, and the constant is ln a.
	/// </summary>
	private static double[] FitExponential(double[] values, double[] categories, bool hasIntercept, double intercept, out double rSquared)
	{
		for (int i = 0; i < values.Length; i++)
		{
			values[i] = Math.Log(values[i]);
		}
		double logIntercept = 0.0;
		if (hasIntercept)
		{
			// A fixed intercept a is pinned in log space as ln a, so the linear fit subtracts ln a
			// from ln y.
			logIntercept = Math.Log(intercept);
		}
		double[] coefficients = FitLinear(values, categories, hasIntercept, logIntercept, out rSquared);
		// With a free constant, exp restores the multiplier. With a fixed one, the caller's
		// original intercept is stored directly.
		if (!hasIntercept)
		{
			coefficients[1] = Math.Exp(coefficients[1]);
		}
		else
		{
			coefficients[1] = intercept;
		}
		return coefficients;
	}

	/// <summary>
	/// Draws each visible trendline's label at the LabelAnchor set by the drawing pass. A label
	/// with its own text is drawn as given, plain or rich. Otherwise the label is assembled from
	/// the equation and R² parts, with superscripts drawn in a smaller, raised font.
	/// </summary>
	internal static void RenderDataLabels(ShapeContext shapeContext, CellLayout layout)
	{
		bool isBarChart = false;
		// The three bar types place the label below the anchor instead of to its left.
		if (layout.GetChartType() == CellType.BarClustered || layout.GetChartType() == CellType.BarStacked || layout.GetChartType() == CellType.Bar100PercentStacked)
		{
			isBarChart = true;
		}
		for (int i = 0; i < layout.GetTrendlines().Count; i++)
		{
			SeriesPoint trendline = layout.GetTrendlines().GetItem(i);
			if (!trendline.GetLine().IsVisible() || !HasValidCoefficients(trendline.GetCoefficients()))
			{
				continue;
			}
			string text = null;
			// A non-null custom text bypasses the equation and R² builder entirely; the continue
			// below skips it.
			if (trendline.GetLabelSettings().GetText() != null)
			{
				text = trendline.GetLabelSettings().GetText();
				if (!trendline.GetLabelFrame().HasRichText())
				{
					if (text != "")
					{
						ChartLabel textLabel = trendline.GetLabelFrame();
						SizeF area = new SizeF((float)trendline.GetLabelArea().GetWidth(), (float)trendline.GetLabelArea().GetHeight());
						Size textSize = LayoutHelper.MeasureText(shapeContext, text, textLabel.GetRotation(), textLabel.GetFrame().GetFont(), area, textLabel.GetHorizontalAlignment(), textLabel.GetVerticalAlignment());
						// The text box ends 8 px left of the anchor and is centred on it
						// vertically. Example: anchor (300,100) and text 80×20 give the box (212,
						// 90, 80, 20).
						Rectangle textRect = new Rectangle((int)trendline.LabelAnchor.X - textSize.Width - 8, (int)trendline.LabelAnchor.Y - textSize.Height / 2, textSize.Width, textSize.Height);
						if (isBarChart)
						{
							// For bar charts the box is centred horizontally and starts 10 px
							// below the anchor. For the example above that is (260, 110).
							textRect = new Rectangle((int)trendline.LabelAnchor.X - textSize.Width / 2, (int)trendline.LabelAnchor.Y + 10, textSize.Width, textSize.Height);
						}
						// UpdateLayout recomputes Bounds from TargetBounds, and the drawn
						// rectangle is taken from those updated Bounds. The rectangle is then
						// rotated to the label area.
						textLabel.GetFrame().TargetBounds = new Rectangle(textRect.X, textRect.Y, textRect.Width, textRect.Height);
						textLabel.GetFrame().UpdateLayout();
						RectangleF textBounds = new RectangleF((float)textLabel.GetFrame().Bounds.X, (float)textLabel.GetFrame().Bounds.Y, (float)textLabel.GetFrame().Bounds.Width, (float)textLabel.GetFrame().Bounds.Height);
						RotationHelper.Rotate(ref textBounds, trendline.GetLabelArea());
						RectangleF textFrameBounds = textBounds;
						// The fill and border are drawn 4 px taller on each side than the text;
						// the width is unchanged.
						textFrameBounds.Inflate(0f, 4f);
						BrushFactory2.FillRectangle(shapeContext, textFrameBounds, textLabel.GetFrame().GetFill());
						DrawHelper.DrawBorder(shapeContext, textFrameBounds, textLabel.GetFrame().GetBorder());
						RotationHelper.DrawText(shapeContext, textLabel, Rectangle.Round(textBounds), text, textLabel.GetRotation(), textLabel.GetFrame().GetFont(), textLabel.GetFrame().GetTextColor(), textLabel.GetHorizontalAlignment(), textLabel.GetVerticalAlignment());
					}
				}
				else
				{
					// Rich text uses the frame's own width and height rather than a measured
					// string, with the same 8 px and 10 px placement rules.
					ChartLabel richLabel = trendline.GetLabelFrame();
					Size frameSize = new Size(richLabel.GetFrame().GetWidth(), richLabel.GetFrame().GetHeight());
					Rectangle frameRect = new Rectangle((int)trendline.LabelAnchor.X - frameSize.Width - 8, (int)trendline.LabelAnchor.Y - frameSize.Height / 2, frameSize.Width, frameSize.Height);
					if (isBarChart)
					{
						frameRect = new Rectangle((int)trendline.LabelAnchor.X - frameSize.Width / 2, (int)trendline.LabelAnchor.Y + 10, frameSize.Width, frameSize.Height);
					}
					richLabel.GetFrame().TargetBounds = new Rectangle(frameRect.X, frameRect.Y, frameRect.Width, frameRect.Height);
					richLabel.GetFrame().UpdateLayout();
					RectangleF richBounds = new RectangleF((float)richLabel.GetFrame().Bounds.X, (float)richLabel.GetFrame().Bounds.Y, (float)richLabel.GetFrame().GetWidth(), (float)richLabel.GetFrame().Bounds.Height);
					DrawRichLabel(shapeContext, richBounds, richLabel);
				}
				continue;
			}
			// Each list holds up to three pieces: the base text, a superscript drawn in the small
			// font, and the tail text. They are measured and drawn piece by piece.
			ArrayList equationParts = new ArrayList();
			ArrayList rSquaredParts = new ArrayList();
			if (trendline.DisplayEquation())
			{
				double[] coefficients = trendline.GetCoefficients();
				string[] formatted = FormatCoefficients(layout.GetContext(), trendline.GetCoefficients(), trendline);
				// A polynomial with fewer than three coefficients has no squared term, so it is
				// labelled with the linear layout.
				switch (trendline.GetKind() == TrendlineKind.Polynomial && coefficients.Length < 3 ? TrendlineKind.Linear : trendline.GetKind())
				{
				case TrendlineKind.Exponential:
					text = RecordTableEnumerator.Decrypt("", StringKey);
					// A negative multiplier adds a sign literal first. A magnitude of exactly 1
					// omits the number and appends a different literal. The same pattern repeats
					// for each coefficient below.
					if (coefficients[1] < 0.0)
					{
						text += RecordTableEnumerator.Decrypt("", StringKey);
					}
					if (Math.Abs(coefficients[1]) != 1.0)
					{
						text = text + formatted[1] + RecordTableEnumerator.Decrypt("", StringKey);
					}
					else
					{
						text += RecordTableEnumerator.Decrypt("", StringKey);
					}
					equationParts.Add(text);
					text = "";
					if (coefficients[0] < 0.0)
					{
						text += RecordTableEnumerator.Decrypt("", StringKey);
					}
					if (Math.Abs(coefficients[0]) != 1.0)
					{
						text = text + formatted[0] + RecordTableEnumerator.Decrypt("", StringKey);
					}
					else
					{
						text += RecordTableEnumerator.Decrypt("", StringKey);
					}
					equationParts.Add(text);
					break;
				case TrendlineKind.Linear:
					text = RecordTableEnumerator.Decrypt("", StringKey);
					if (coefficients[0] < 0.0)
					{
						text += RecordTableEnumerator.Decrypt("", StringKey);
					}
					if (Math.Abs(coefficients[0]) != 1.0)
					{
						text = text + formatted[0] + RecordTableEnumerator.Decrypt("", StringKey);
					}
					else
					{
						text += RecordTableEnumerator.Decrypt("", StringKey);
					}
					// A zero constant term adds nothing. Otherwise a sign literal is appended for
					// the constant's sign before its formatted value.
					if (coefficients[1] != 0.0)
					{
						if (coefficients[1] > 0.0)
						{
							text += RecordTableEnumerator.Decrypt("", StringKey);
						}
						else if (coefficients[1] < 0.0)
						{
							text += RecordTableEnumerator.Decrypt("", StringKey);
						}
						text += formatted[1];
					}
					equationParts.Add(text);
					break;
				case TrendlineKind.Logarithmic:
					text = RecordTableEnumerator.Decrypt("", StringKey);
					if (coefficients[0] < 0.0)
					{
						text += RecordTableEnumerator.Decrypt("", StringKey);
					}
					if (Math.Abs(coefficients[0]) != 1.0)
					{
						text = text + formatted[0] + RecordTableEnumerator.Decrypt("", StringKey);
					}
					else
					{
						text += RecordTableEnumerator.Decrypt("", StringKey);
					}
					if (coefficients[1] != 0.0)
					{
						if (coefficients[1] > 0.0)
						{
							text += RecordTableEnumerator.Decrypt("", StringKey);
						}
						else if (coefficients[1] < 0.0)
						{
							text += RecordTableEnumerator.Decrypt("", StringKey);
						}
						text += formatted[1];
						equationParts.Add(text);
					}
					break;
				case TrendlineKind.Polynomial:
					text = RecordTableEnumerator.Decrypt("", StringKey);
					// A zero leading coefficient skips the base and superscript pieces. The whole
					// polynomial then becomes one part and is drawn as plain text.
					if (coefficients[0] != 0.0)
					{
						if (coefficients[0] < 0.0)
						{
							text += RecordTableEnumerator.Decrypt("", StringKey);
						}
						if (Math.Abs(coefficients[0]) != 1.0)
						{
							text = text + formatted[0] + RecordTableEnumerator.Decrypt("", StringKey);
						}
						else
						{
							text += RecordTableEnumerator.Decrypt("", StringKey);
						}
						equationParts.Add(text);
						equationParts.Add(RecordTableEnumerator.Decrypt("", StringKey));
					}
					text = "";
					if (coefficients[1] != 0.0)
					{
						if (coefficients[1] < 0.0)
						{
							text += RecordTableEnumerator.Decrypt("", StringKey);
						}
						else
						{
							text += RecordTableEnumerator.Decrypt("", StringKey);
						}
						if (Math.Abs(coefficients[1]) != 1.0)
						{
							text = text + formatted[1] + RecordTableEnumerator.Decrypt("", StringKey);
						}
						else
						{
							text += RecordTableEnumerator.Decrypt("", StringKey);
						}
					}
					// Only the first three coefficients are printed, matching the order-2 form
					// this label supports.
					if (coefficients[2] != 0.0)
					{
						if (coefficients[2] > 0.0)
						{
							text += RecordTableEnumerator.Decrypt("", StringKey);
						}
						else if (coefficients[2] < 0.0)
						{
							text += RecordTableEnumerator.Decrypt("", StringKey);
						}
						text += formatted[2];
					}
					equationParts.Add(text);
					break;
				case TrendlineKind.Power:
					text = RecordTableEnumerator.Decrypt("", StringKey);
					if (coefficients[1] < 0.0)
					{
						text += RecordTableEnumerator.Decrypt("", StringKey);
					}
					if (Math.Abs(coefficients[1]) != 1.0)
					{
						text = text + formatted[1] + RecordTableEnumerator.Decrypt("", StringKey);
					}
					else
					{
						text += RecordTableEnumerator.Decrypt("", StringKey);
					}
					equationParts.Add(text);
					text = "";
					if (coefficients[0] < 0.0)
					{
						text += RecordTableEnumerator.Decrypt("", StringKey);
					}
					text += formatted[0];
					equationParts.Add(text);
					break;
				}
			}
			// The R² line always has exactly three parts: name, superscript and value.
			if (trendline.DisplayRSquared())
			{
				text = "";
				text += RecordTableEnumerator.Decrypt("", StringKey);
				rSquaredParts.Add(text);
				rSquaredParts.Add(RecordTableEnumerator.Decrypt("", StringKey));
				bool useDefaultFormat = true;
				string numberFormat = RecordTableEnumerator.Decrypt("", StringKey);
				// An empty number format keeps the default. One specific lowercased format string
				// is also mapped back to the default.
				if (trendline.GetLabelSettings().GetNumberFormat() != "")
				{
					numberFormat = trendline.GetLabelSettings().GetNumberFormat();
					useDefaultFormat = false;
					if (numberFormat.ToLower().Equals(RecordTableEnumerator.Decrypt("", StringKey)))
					{
						numberFormat = RecordTableEnumerator.Decrypt("", StringKey);
						useDefaultFormat = true;
					}
				}
				text = RecordTableEnumerator.Decrypt("", StringKey);
				string rSquaredText = NumberFormatter3.FormatValue(layout.GetContext().GetFormatContext(), trendline.GetRSquared(), numberFormat);
				// Only the default format gets trailing zeros trimmed or the scientific fallback.
				if (useDefaultFormat)
				{
					// double.Parse uses the current culture here, matching TrimZeros. A nonzero
					// result is just trimmed.
					if (double.Parse(rSquaredText) != 0.0)
					{
						rSquaredText = TrimZeros(rSquaredText);
					}
					else
					{
						// When the default format rounds R² to zero, the raw value is
						// re-formatted. If the result has an exponent part, the mantissa is
						// trimmed, a literal is inserted, and the exponent digits are appended
						// back.
						double rSquared = trendline.GetRSquared();
						rSquaredText = rSquared.ToString(RecordTableEnumerator.Decrypt("", StringKey));
						string[] parts = rSquaredText.Split('E');
						if (parts.Length > 1)
						{
							rSquaredText = TrimZeros(parts[0]) + RecordTableEnumerator.Decrypt("", StringKey);
							for (int j = 1; j < parts.Length; j++)
							{
								rSquaredText += parts[j];
							}
						}
					}
				}
				text += rSquaredText;
				rSquaredParts.Add(text);
			}
			string equationText = "";
			for (int j = 0; j < equationParts.Count; j++)
			{
				equationText += (string)equationParts[j];
			}
			string rSquaredLine = "";
			for (int j = 0; j < rSquaredParts.Count; j++)
			{
				rSquaredLine += (string)rSquaredParts[j];
			}
			// Nothing is drawn when neither the equation nor R² produced text.
			if (equationText == "" && rSquaredLine == "")
			{
				continue;
			}
			ChartLabel label = trendline.GetLabelFrame();
			Font textFont = label.GetTextStyle().GetFont();
			// Superscripts use the label font's family at 70% of its size.
			Font smallFont = new Font(label.GetTextStyle().GetFont().FontFamily, label.GetTextStyle().GetFont().Size * 0.7f);
			SizeF equationSize = new SizeF(0f, 0f);
			// A single part is measured whole. Multiple parts are summed piece by piece in width,
			// while the height comes only from the first, normal-size piece.
			if (equationParts.Count > 0)
			{
				if (equationParts.Count == 1)
				{
					equationSize = LayoutHelper.MeasureString(shapeContext, equationText, textFont);
				}
				else
				{
					SizeF partSize = LayoutHelper.MeasureString(shapeContext, (string)equationParts[0], textFont);
					equationSize.Width += partSize.Width;
					equationSize.Height += partSize.Height;
					partSize = LayoutHelper.MeasureString(shapeContext, (string)equationParts[1], smallFont);
					equationSize.Width += partSize.Width;
					if (equationParts.Count > 2)
					{
						partSize = LayoutHelper.MeasureString(shapeContext, (string)equationParts[2], textFont);
						equationSize.Width += partSize.Width;
					}
				}
			}
			SizeF rSquaredSize = new SizeF(0f, 0f);
			// R² always has three parts, so all three are measured.
			if (rSquaredParts.Count > 0)
			{
				SizeF partSize = LayoutHelper.MeasureString(shapeContext, (string)rSquaredParts[0], textFont);
				rSquaredSize.Width += partSize.Width;
				rSquaredSize.Height += partSize.Height;
				partSize = LayoutHelper.MeasureString(shapeContext, (string)rSquaredParts[1], smallFont);
				rSquaredSize.Width += partSize.Width;
				partSize = LayoutHelper.MeasureString(shapeContext, (string)rSquaredParts[2], textFont);
				rSquaredSize.Width += partSize.Width;
			}
			// Lines with a superscript gain a quarter of their height so the raised piece fits.
			// Example: a 16 px tall line becomes 20 px.
			float equationShift = equationSize.Height / 4f;
			if (equationParts.Count > 1)
			{
				equationSize.Height += equationShift;
			}
			float rSquaredShift = rSquaredSize.Height / 4f;
			if (rSquaredParts.Count > 1)
			{
				rSquaredSize.Height += rSquaredShift;
			}
			// The box is as wide as the wider line and as tall as both lines stacked.
			float width = equationSize.Width > rSquaredSize.Width ? equationSize.Width : rSquaredSize.Width;
			float height = equationSize.Height + rSquaredSize.Height;
			// Same placement as the custom-text path: 8 px left of the anchor and vertically
			// centred, or centred and 10 px below for bar charts.
			RectangleF labelBounds = new RectangleF(trendline.LabelAnchor.X - width - 8f, trendline.LabelAnchor.Y - height / 2f, width, height);
			if (isBarChart)
			{
				labelBounds = new RectangleF(trendline.LabelAnchor.X - width / 2f, trendline.LabelAnchor.Y + 10f, width, height);
			}
			label.GetFrame().TargetBounds = Rectangle.Round(labelBounds);
			label.GetFrame().UpdateLayout();
			// The frame bounds are normalised, rotated to the label area and normalised again.
			// They are then padded 2 px horizontally and 4 px vertically for the fill and border.
			RectangleF textBoundsF = BoundsCalculator.Normalize(BoundsCalculator.ToRectangleF(label.GetFrame().Bounds));
			RotationHelper.Rotate(ref textBoundsF, trendline.GetLabelArea());
			RectangleF frameBounds = BoundsCalculator.Normalize(textBoundsF);
			frameBounds.Inflate(2f, 4f);
			BrushFactory2.FillRectangle(shapeContext, frameBounds, label.GetFrame().GetFill());
			DrawHelper.DrawBorder(shapeContext, frameBounds, label.GetFrame().GetBorder());
			PointF position = textBoundsF.Location;
			float equationIndent = 0f;
			float rSquaredIndent = 0f;
			// The narrower line is indented by half the width difference so both lines are
			// centred. Example: widths 120 and 80 indent the R² line by 20.
			if (equationSize.Width > rSquaredSize.Width)
			{
				rSquaredIndent = (equationSize.Width - rSquaredSize.Width) / 2f;
			}
			else
			{
				equationIndent = (rSquaredSize.Width - equationSize.Width) / 2f;
			}
			Font frameFont = label.GetFrame().GetFont();
			if (equationParts.Count > 0)
			{
				if (equationParts.Count == 1)
				{
					// A single equation part is drawn at the box's top-left with no superscript
					// offset.
					shapeContext.DrawString(equationText, frameFont, new SolidBrush(label.GetFrame().GetTextColor()), position);
				}
				else
				{
					// The base piece is drawn a quarter-height lower. The superscript goes back up
					// by the same amount, and the tail drops down again after the superscript's
					// measured width.
					position.X += equationIndent;
					position.Y += equationShift;
					string basePart = (string)equationParts[0];
					shapeContext.DrawString(basePart, frameFont, new SolidBrush(label.GetFrame().GetTextColor()), position);
					SizeF baseSize = LayoutHelper.MeasureString(shapeContext, basePart, frameFont);
					position.X += baseSize.Width;
					position.Y -= equationShift;
					string exponentPart = (string)equationParts[1];
					shapeContext.DrawString(exponentPart, smallFont, new SolidBrush(label.GetFrame().GetTextColor()), position);
					if (equationParts.Count > 2)
					{
						SizeF exponentSize = LayoutHelper.MeasureString(shapeContext, exponentPart, smallFont);
						position.X += exponentSize.Width;
						position.Y += equationShift;
						string tailPart = (string)equationParts[2];
						shapeContext.DrawString(tailPart, frameFont, new SolidBrush(label.GetFrame().GetTextColor()), position);
					}
				}
			}
			// The R² line starts below the full equation height, including its superscript
			// allowance, and uses the same raise-and-drop pattern.
			if (rSquaredParts.Count > 0)
			{
				position.X = textBoundsF.X;
				position.Y = textBoundsF.Y + equationSize.Height;
				position.X += rSquaredIndent;
				position.Y += rSquaredShift;
				string namePart = (string)rSquaredParts[0];
				shapeContext.DrawString(namePart, frameFont, new SolidBrush(label.GetFrame().GetTextColor()), position);
				SizeF nameSize = LayoutHelper.MeasureString(shapeContext, namePart, frameFont);
				position.X += nameSize.Width;
				position.Y -= rSquaredShift;
				string powerPart = (string)rSquaredParts[1];
				shapeContext.DrawString(powerPart, smallFont, new SolidBrush(label.GetFrame().GetTextColor()), position);
				if (rSquaredParts.Count > 2)
				{
					SizeF powerSize = LayoutHelper.MeasureString(shapeContext, powerPart, smallFont);
					position.X += powerSize.Width;
					position.Y += rSquaredShift;
					string valuePart = (string)rSquaredParts[2];
					shapeContext.DrawString(valuePart, frameFont, new SolidBrush(label.GetFrame().GetTextColor()), position);
				}
			}
		}
	}

	/// <summary>
	/// Lays the label's text runs into the given bounds, using the label's horizontal and vertical
	/// alignment converted to text alignments, and draws them.
	/// </summary>
	private static void DrawRichLabel(ShapeContext shapeContext, RectangleF bounds, ChartLabel label)
	{
		ITextFormat format = new ITextFormat();
		format.SetHorizontalAlignment(LayoutHelper.ToTextAlignment(label.GetHorizontalAlignment()));
		format.SetVerticalAlignment(LayoutHelper.ToTextAlignment(label.GetVerticalAlignment()));
		TextLayout textLayout = new TextLayout(bounds, format, label.GetTextRuns(), label.GetFrame().GetFont());
		textLayout.DrawRuns(shapeContext);
	}
}
