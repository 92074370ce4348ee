/*
 * Turns a series' data points into pixel positions inside a plot rectangle and passes them, with
 * the indices of blank points and the list each method returns, to DrawAreaSegments.
 * BuildValuePoints picks the primary or secondary axis pair from the series' axis group. It hands
 * off to BuildDatePoints when the category axis is a date axis, and otherwise spaces points evenly
 * by index. BuildDatePoints places each point by how far its category date lies from the axis
 * minimum, keeping the plotted points ordered by x. Both methods register each plotted point's
 * error bar, if the series has one, before drawing.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BezierPatchRenderer
{
  /// <summary>
  /// Builds the points of a series plotted against a category axis and draws its segments.
  /// </summary>
  internal static ArrayList BuildValuePoints(RenderContext2 context, ChartModel chart, DataSeries series, Rectangle bounds, float baseline, double origin, int pointCount)
  {
    // With fewer than two points the empty list is returned at once and DrawAreaSegments is never
    // called.
    ArrayList result = new ArrayList();
    if (pointCount < 2)
      return result;

    AxisScale categoryAxis;
    AxisScale valueAxis;
    // Any axis group other than Secondary uses the primary axes.
    if (series.GetAxisGroup() != LegendPosition.Secondary)
    {
      categoryAxis = chart.GetPrimaryCategoryAxis();
      valueAxis = chart.GetPrimaryValueAxis();
    }
    else
    {
      categoryAxis = chart.GetSecondaryCategoryAxis();
      valueAxis = chart.GetSecondaryValueAxis();
    }

    // The date path receives origin narrowed to float and before any ToLogScale conversion.
    if (categoryAxis.GetAxisType() == LabelPosition2.Date)
      return BuildDatePoints(context, chart, series, bounds, baseline, (float) origin);

    SeriesCollection2 collection = chart.GetSeriesCollection();
    _ = collection.Count;

    // On a logarithmic axis the bounds and origin are converted with ToLogScale so the offset
    // formula below works entirely in log units.
    double maximum = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
    double minimum = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
    origin = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(origin) : origin;

    bool smooth = series.IsSmooth();
    ArrowLineStyle lineStyle = series.GetLineStyle();
    int count = pointCount;
    // A fixed category maximum replaces the point count for spacing only; the loop still visits
    // pointCount points, so 5 points with a fixed maximum of 10 use 9 divisions and cover under
    // half the width.
    if (categoryAxis.IsMaximumFixed)
      count = (int) categoryAxis.GetMaximum();

    int divisions;
    // Between categories, N categories get N cells and each point is shifted half a step to its
    // cell centre. Otherwise points sit on division lines, so N points span N-1 gaps. With width
    // 300 and 4 points, between gives step 75 and x at 38.5, 113.5 and so on, while on-line gives
    // step 100 and x at 1, 101, 201, 301.
    if (categoryAxis.IsBetweenCategories() || chart.IsCategoryOffset())
    {
      divisions = count;
    }
    else
    {
      divisions = count - 1;
      // A single category would give zero divisions; forcing 1 keeps the step finite.
      if (divisions == 0)
        divisions = 1;
    }

    double step = (double) bounds.Width / (double) divisions;
    series.PrepareData();
    ArrayList points = new ArrayList();
    ArrayList gaps = new ArrayList();
    DataPointCollection dataPoints = series.GetPoints();

    for (int index = 0; index < pointCount; index++)
    {
      DataPoint2 point = dataPoints.GetPoint(index);
      // The step is narrowed to float before multiplying, and the added 1 moves every point one
      // pixel in from the edge.
      double x = (float) step * index + 1f;
      if (categoryAxis.IsBetweenCategories() || chart.IsCategoryOffset())
        x += (float) (step / 2d);
      // A reversed axis measures the same distance from the right edge instead.
      if (!categoryAxis.IsReversed())
        x = bounds.X + x;
      else
        x = bounds.X + bounds.Width - x;

      // Blank or missing points still get an entry on the baseline, so points keeps one entry per
      // index, and gaps records which indices those are.
      if (point == null || point.IsBlank())
      {
        points.Add((object) new PointF((float) x, baseline));
        gaps.Add((object) index);
        continue;
      }

      double y = baseline;
      double value = point.GetValue();
      // Value-to-pixel scale: with a range of 0 to 100, a 200-pixel-high plot and origin 0, a
      // value of 25 lifts the point 25 / 100 * 200 = 50 pixels above the baseline. On a
      // logarithmic axis the value is used as is: the arrange step has already put it in log
      // units, like maximum, minimum and origin.
      double offset = (value - origin) / (maximum - minimum) * bounds.Height;
      // Screen y grows downward, so a normal axis subtracts the offset to rise and a reversed axis
      // adds it.
      if (valueAxis.IsReversed())
        y += offset;
      else
        y -= offset;

      PointF location = new PointF((float) x, (float) y);
      points.Add((object) location);

      SeriesErrorBars errorBar = series.GetErrorBar();
      double plus = 0d;
      double minus = 0d;
      float plusHeight = 0f;
      float minusHeight = 0f;
      if (errorBar != null)
      {
        // Custom takes the per-index plus and minus values, using 0 where a list is too short.
        // Fixed uses the same amount both ways. Percentage with amount 10 and value -40 gives 4
        // each way. Any other mode leaves both at 0.
        switch (errorBar.GetMode())
        {
          case LabelMode.Custom:
            plus = errorBar.GetPlusValues().Count > index ? errorBar.ToValue(errorBar.GetPlusValues()[index]) : 0d;
            minus = errorBar.GetMinusValues().Count > index ? errorBar.ToValue(errorBar.GetMinusValues()[index]) : 0d;
            break;
          case LabelMode.Fixed:
            plus = errorBar.GetAmount();
            minus = plus;
            break;
          case LabelMode.Percentage:
            plus = errorBar.GetAmount() * Math.Abs(value) / 100d;
            minus = plus;
            break;
        }
        // The bar lengths use the same scale as the point offset but without the origin: with a
        // range of 100 and a height of 200, a plus of 5 becomes 10 pixels.
        plusHeight = (float) plus / (float) (maximum - minimum) * bounds.Height;
        minusHeight = (float) minus / (float) (maximum - minimum) * bounds.Height;
      }
      // Called only when the series has an error bar.
      if (errorBar != null)
        errorBar.AddErrorBar(location, plusHeight, minusHeight);
    }

    DrawAreaSegments(context, series, (IList) points, gaps, baseline, smooth, lineStyle, result, categoryAxis, bounds);
    return result;
  }

  /// <summary>
  /// Builds the points of a series plotted against a date axis and draws its segments.
  /// </summary>
  private static ArrayList BuildDatePoints(RenderContext2 context, ChartModel chart, DataSeries series, Rectangle bounds, float baseline, float origin)
  {
    ArrayList result = new ArrayList();
    LegendPosition axisGroup = series.GetAxisGroup();
    SeriesCollection2 collection = chart.GetSeriesCollection();
    _ = collection.Count;

    AxisScale categoryAxis;
    AxisScale valueAxis;
    ArrayList categories;
    if (axisGroup != LegendPosition.Secondary)
    {
      categoryAxis = chart.GetPrimaryCategoryAxis();
      valueAxis = chart.GetPrimaryValueAxis();
      // Categories are collected for the chosen axis group with the 1904 date flag; each entry is
      // later parsed as an integer date.
      categories = AxisLabelLayout.CollectDescendants(chart.GetSeriesCollection().GetPrimaryCategories(), chart.UsesDate1904());
    }
    else
    {
      categoryAxis = chart.GetSecondaryCategoryAxis();
      valueAxis = chart.GetSecondaryValueAxis();
      categories = AxisLabelLayout.CollectDescendants(chart.GetSeriesCollection().GetSecondaryCategories(), chart.UsesDate1904());
    }

    // Unlike the category path, the value bounds here are used as they are, with no logarithmic
    // conversion.
    double minimum = valueAxis.GetMinimum();
    double maximum = valueAxis.GetMaximum();
    bool smooth = series.IsSmooth();
    ArrowLineStyle lineStyle = series.GetLineStyle();
    int categoryCount = categories.Count;
    AxisScale2 baseUnit = categoryAxis.GetBaseUnit();
    // The axis minimum and maximum, truncated to whole numbers, are the first and last dates that
    // the spacing is measured between.
    int firstDate = (int) categoryAxis.GetMinimum();
    int lastDate = (int) categoryAxis.GetMaximum();

    int divisions;
    // If DateDifference reports 10 base units between the last and first date, between-categories
    // uses 11 cells and the on-line layout uses 10.
    if (categoryAxis.IsBetweenCategories() || chart.IsCategoryOffset())
    {
      divisions = LabelLayout2.DateDifference(baseUnit, lastDate, firstDate, chart.UsesDate1904()) + 1;
    }
    else
    {
      divisions = LabelLayout2.DateDifference(baseUnit, lastDate, firstDate, chart.UsesDate1904());
      if (divisions == 0)
        divisions = 1;
    }

    double step = (double) bounds.Width / (double) divisions;
    series.PrepareData();
    ArrayList points = new ArrayList();
    ArrayList gaps = new ArrayList();

    // The loop runs over categories rather than pointCount, reading the data point with the same
    // index as its category.
    for (int index = 0; index < categoryCount; index++)
    {
      DataPoint2 point = series.GetPoints().GetPoint(index);
      int date = int.Parse(categories[index].ToString());
      // Each date is moved to the start of its base-unit period and measured from firstDate; with
      // a step of 30 and 3 units, the position is 90, or 105 between categories.
      date = LabelLayout2.ResolveDatePeriodStart(baseUnit, date, chart.UsesDate1904());
      int units = LabelLayout2.DateDifference(baseUnit, date, firstDate, chart.UsesDate1904());
      float position = (float) (step * units);
      LabelLayout2.DateDifference(baseUnit, LabelLayout2.AddDateInterval(categoryAxis.GetBaseUnit(), categoryAxis.GetMajorUnitScale(), (int) categoryAxis.GetMajorUnit(), date, chart.UsesDate1904()), date, chart.UsesDate1904());
      if (categoryAxis.IsBetweenCategories() || chart.IsCategoryOffset())
        position += (float) (step / 2d);

      float x;
      if (!categoryAxis.IsReversed())
        x = bounds.X + position;
      else
        x = bounds.X + bounds.Width - position;

      if (point == null || point.IsBlank())
      {
        points.Add((object) new PointF(x, baseline));
        gaps.Add((object) index);
        continue;
      }

      float y = baseline;
      float value = (float) point.GetValue();
      float offset = (value - origin) / (float) (maximum - minimum) * bounds.Height;
      if (valueAxis.IsReversed())
        y += offset;
      else
        y -= offset;

      PointF location = new PointF(x, y);
      // Because categories need not be in date order, each plotted point is inserted before the
      // first entry with a strictly larger x, so equal x values keep their arrival order.
      if (points.Count != 0)
      {
        // Keep the points ordered by their horizontal position.
        int slot = 0;
        while (slot < points.Count)
        {
          if (points[slot] != null)
          {
            PointF existing = (PointF) points[slot];
            if (location.X < existing.X)
            {
              points.Insert(slot, (object) location);
              break;
            }
          }
          slot++;
        }
        // Reaching the end without a larger x means the new point is the rightmost and is
        // appended.
        if (slot == points.Count)
          points.Add((object) location);
      }
      else
      {
        points.Add((object) location);
      }

      SeriesErrorBars errorBar = series.GetErrorBar();
      double plus = 0d;
      double minus = 0d;
      float plusHeight = 0f;
      float minusHeight = 0f;
      if (errorBar != null)
      {
        switch (errorBar.GetMode())
        {
          case LabelMode.Custom:
            plus = errorBar.GetPlusValues().Count > index ? errorBar.ToValue(errorBar.GetPlusValues()[index]) : 0d;
            minus = errorBar.GetMinusValues().Count > index ? errorBar.ToValue(errorBar.GetMinusValues()[index]) : 0d;
            break;
          case LabelMode.Fixed:
            plus = errorBar.GetAmount();
            minus = plus;
            break;
          case LabelMode.Percentage:
            plus = errorBar.GetAmount() * Math.Abs(value) / 100d;
            minus = plus;
            break;
        }
        // The bar lengths divide by the raw axis range read again from the value axis.
        plusHeight = (float) plus / (float) (valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        minusHeight = (float) minus / (float) (valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
      }
      if (errorBar != null)
        errorBar.AddErrorBar(location, plusHeight, minusHeight);
    }

    // The segments are drawn only after every category has been placed and sorted.
    DrawAreaSegments(context, series, (IList) points, gaps, baseline, smooth, lineStyle, result, categoryAxis, bounds);
    return result;
  }
}
