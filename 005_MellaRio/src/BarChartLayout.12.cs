/*
 * Works out where the data labels go for column and bar charts in one chart area. For each
 * category and each visible series it finds the point's bar left edge, width and height in plot
 * coordinates. It then lays out the point's label and records an anchor that PlaceRows uses to
 * place the rows. ComputeColumnLayout and ComputeBarLayout are the entry points; when the category
 * axis orientation is Date they hand off to ComputeMirroredLayout or ComputeLineLayout, which
 * place categories by date slot instead of by ordinal. The bar variants stack each segment on the
 * total below it.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
  /// <summary>
  /// Side-by-side layout: each visible series gets its own bar within a category. Every anchor from
  /// every category is collected first, and PlaceRows is called once at the end.
  /// </summary>
  internal static void ComputeColumnLayout(
    RenderContext context,
    ChartArea area,
    float offset,
    double baseValue,
    int categoryCount)
  {
    LayoutEngine series = area.GetSeries();
    int seriesCount = series.Count;
    AxisRange valueAxis = area.GetValueAxis();
    AxisRange categoryAxis = area.GetCategoryAxis();
    if (categoryAxis.GetOrientation() == Orientation3.Date)
    {
      ComputeMirroredLayout(context, area, offset, baseValue);
      return;
    }
    ArrayList labels = new ArrayList();
    // Each category gets an equal share of the plot width; the series bars sit inside that share.
    float categoryWidth = area.GetPlotArea().GetWidth() / categoryCount;
    float barWidth = area.GetPlotArea().GetWidth(false, categoryCount, seriesCount);
    float gap = area.GetPlotArea().GetGap();
    // Overlap is a percentage of one bar width, and half of it shifts the first bar inward. For
    // example, a bar width of 20 with overlap 50 gives 10, so bars start 5 units into the
    // category.
    float overlap = barWidth * area.GetOverlap() / 100f;
    for (int category = 0; category < categoryCount; ++category)
    {
      int categoryIndex = category;
      // A rotation above 180 only reverses the order in which categories are visited. The x
      // position still comes from categoryIndex, so each bar stays at its own place.
      if (area.GetRotation() > 180)
        categoryIndex = categoryCount - 1 - category;
      ArrayList seriesList = series.GetVisibleSeries();
      double labelState = 1.0;
      for (int position = 0; position < seriesList.Count; ++position)
      {
        int seriesIndex = position;
        if (area.GetRotation() > 180)
          seriesIndex = seriesList.Count - 1 - position;
        DataSeries2 dataSeries = (DataSeries2) seriesList[seriesIndex];
        int index = dataSeries.GetIndex();
        // The offset uses the possibly reversed seriesIndex, not position, so series keep their
        // on-screen order however the loop runs.
        float seriesOffset = seriesIndex * barWidth;
        float left = categoryWidth * categoryIndex + overlap / 2f + seriesOffset;
        left = area.GetPlotArea().GetLeft() + left;
        ValueList values = dataSeries.GetValues();
        int pointIndex = categoryIndex;
        // A reversed category axis reads the data from the opposite end while the bar keeps its
        // slot.
        if (categoryAxis.IsReversed())
          pointIndex = categoryCount - 1 - categoryIndex;
        DataPoint2 point = values.GetPoint(pointIndex);
        // Missing or blank points get no label and no anchor, so the labels list can have fewer
        // entries than categories times series.
        if (point == null || point.IsBlank())
          continue;
        double value = valueAxis.ScaleValue(point.GetValue());
        // The gap between base and value is scaled by the value axis span to plot height. For
        // example, a difference of 25 on a 0 to 100 axis with a 200-unit plot gives 50.
        float height = (float) MathHelper.Difference(baseValue, value) / (float) (valueAxis.GetMaximum() - valueAxis.GetMinimum()) * area.GetPlotArea().GetHeight();
        if (valueAxis.IsReversed())
          height = -height;
        // NaN marks that no stacked total applies to a side-by-side bar.
        LayoutLabel(context, point, area, left, barWidth, gap, offset, height, double.NaN, ref labelState);
        // A zero height counts as below the base here.
        bool belowBase = MathHelper.Difference((double) height, 0.0) <= 0.0;
        PointF anchor = ComputeLabelOffset(area, left, barWidth, gap, offset, height, belowBase);
        // Each entry is series index, point index, anchor and belowBase, in the order PlaceRows
        // reads them.
        labels.Add(new object[4] { index, pointIndex, anchor, belowBase });
      }
    }
    PlaceRows(context, area, labels);
  }

  /// <summary>
  /// Date-axis version of the column layout. Each category key is turned into a slot counted in
  /// base units from the axis minimum, so gaps in the dates leave empty slots.
  /// </summary>
  private static void ComputeMirroredLayout(RenderContext context, ChartArea area, float offset, double baseValue)
  {
    LayoutEngine series = area.GetSeries();
    int seriesCount = series.Count;
    AxisRange valueAxis = area.GetValueAxis();
    AxisRange categoryAxis = area.GetCategoryAxis();
    ArrayList labels = new ArrayList();
    int maximum = (int) categoryAxis.GetMaximum();
    int minimum = (int) categoryAxis.GetMinimum();
    AxisScale baseUnit = categoryAxis.GetBaseUnit();
    // The slot count includes both ends. For example, a difference of 6 units between maximum and
    // minimum gives 7 slots.
    int slotCount = GridRenderer.DateDifference(baseUnit, maximum, minimum, area.IsDateBased()) + 1;
    float categoryWidth = area.GetPlotArea().GetWidth() / slotCount;
    float barWidth = area.GetPlotArea().GetWidth(false, slotCount, seriesCount);
    float gap = area.GetPlotArea().GetGap();
    float overlap = barWidth * area.GetOverlap() / 100f;
    ArrayList categories = ListBuilder.CollectCategoryKeys(area.GetSeries().GetCategories(), area.IsDateBased());
    int count = categories.Count;
    for (int category = 0; category < count; ++category)
    {
      int categoryIndex = category;
      if (area.GetRotation() > 180)
        categoryIndex = count - 1 - category;
      // Category keys are expected to be integer text; int.Parse throws on anything else.
      int day = int.Parse(categories[categoryIndex].ToString());
      // Snapping to the start of the base-unit interval makes every date in the same interval land
      // in the same slot.
      day = GridRenderer.StartOfInterval(baseUnit, day, area.IsDateBased());
      int slot = GridRenderer.DateDifference(baseUnit, day, (int) categoryAxis.GetMinimum(), area.IsDateBased());
      float left = categoryWidth * slot;
      left += area.GetPlotArea().GetLeft() + overlap / 2f;
      ArrayList seriesList = series.GetVisibleSeries();
      double labelState = 1.0;
      for (int position = 0; position < seriesList.Count; ++position)
      {
        int seriesIndex = position;
        if (area.GetRotation() > 180)
          seriesIndex = seriesList.Count - 1 - position;
        DataSeries2 dataSeries = (DataSeries2) seriesList[seriesIndex];
        int index = dataSeries.GetIndex();
        float seriesOffset = seriesIndex * barWidth;
        float barLeft = left + seriesOffset;
        ValueList values = dataSeries.GetValues();
        int pointIndex = categoryIndex;
        if (categoryAxis.IsReversed())
          pointIndex = count - 1 - categoryIndex;
        DataPoint2 point = values.GetPoint(pointIndex);
        if (point == null || point.IsBlank())
          continue;
        double value = valueAxis.ScaleValue(point.GetValue());
        float height = (float) MathHelper.Difference(baseValue, value) / (float) (valueAxis.GetMaximum() - valueAxis.GetMinimum()) * area.GetPlotArea().GetHeight();
        if (valueAxis.IsReversed())
          height = -height;
        LayoutLabel(context, point, area, barLeft, barWidth, gap, offset, height, double.NaN, ref labelState);
        // Unlike the non-date column layout, a zero height does not count as below the base here.
        bool belowBase = MathHelper.Difference((double) height, 0.0) < 0.0;
        PointF anchor = ComputeLabelOffset(area, barLeft, barWidth, gap, offset, height, belowBase);
        labels.Add(new object[4] { index, pointIndex, anchor, belowBase });
      }
    }
    PlaceRows(context, area, labels);
  }

  /// <summary>
  /// Stacked layout: every visible series in a category shares one bar position, and each segment
  /// sits on the running total below it. PlaceRows is called once per category rather than once
  /// overall.
  /// </summary>
  internal static void ComputeBarLayout(RenderContext context, ChartArea area, double baseValue, int categoryCount)
  {
    LayoutEngine series = area.GetSeries();
    AxisRange valueAxis = area.GetValueAxis();
    AxisRange categoryAxis = area.GetCategoryAxis();
    ArrayList seriesList = series.GetVisibleSeries();
    // Stacking mode 1 measures from the axis minimum and mode 2 from the maximum; any other mode
    // measures from zero.
    int stacking = ListBuilder.GetStackingMode(seriesList);
    double origin = 0.0;
    if (stacking == 1)
      origin = valueAxis.GetMinimum();
    else if (stacking == 2)
      origin = valueAxis.GetMaximum();
    float axisPosition;
    // The axis line sits above the plot bottom by the fraction of the span between the minimum and
    // the origin. For example, on a -50 to 50 axis with origin 0 that fraction is 0.5, so it is
    // half the plot height up. With mode 1 it is the bottom itself.
    if (!area.GetValueAxis().IsReversed())
      axisPosition = area.GetPlotArea().GetBottom() - (float) Math.Abs((valueAxis.GetMinimum() - origin) / (float) (valueAxis.GetMaximum() - valueAxis.GetMinimum())) * area.GetPlotArea().GetHeight();
    else
      axisPosition = area.GetPlotArea().GetBottom() - (float) Math.Abs((valueAxis.GetMaximum() - origin) / (float) (valueAxis.GetMaximum() - valueAxis.GetMinimum())) * area.GetPlotArea().GetHeight();
    if (categoryAxis.GetOrientation() == Orientation3.Date)
    {
      ComputeLineLayout(context, area, axisPosition, baseValue);
      return;
    }
    ArrayList anchors = new ArrayList();
    float categoryWidth = area.GetPlotArea().GetWidth() / categoryCount;
    // The bar width is computed for one series, because stacked segments share the same x range.
    float barWidth = area.GetPlotArea().GetWidth(false, categoryCount, 1);
    float gap = area.GetPlotArea().GetGap();
    float overlap = barWidth * area.GetOverlap() / 100f;
    for (int category = 0; category < categoryCount; ++category)
    {
      int categoryIndex = category;
      if (area.GetRotation() > 180)
        categoryIndex = categoryCount - 1 - category;
      float left = area.GetPlotArea().GetLeft() + categoryWidth * categoryIndex + overlap / 2f;
      ArrayList labels = new ArrayList();
      for (int seriesIndex = 0; seriesIndex < seriesList.Count; ++seriesIndex)
      {
        DataSeries2 dataSeries = (DataSeries2) seriesList[seriesIndex];
        int index = dataSeries.GetIndex();
        ValueList values = dataSeries.GetValues();
        int pointIndex = categoryIndex;
        if (categoryAxis.IsReversed())
          pointIndex = categoryCount - 1 - categoryIndex;
        DataPoint2 point = values.GetPoint(pointIndex);
        if (point == null || point.IsBlank())
          continue;
        double value = point.GetValue();
        double stackedValue;
        // ComputeStackedValue may adjust value and supplies the cumulative total; when it returns
        // false the point is skipped entirely.
        if (!MathHelper.ComputeStackedValue(ref value, out stackedValue, seriesList, seriesIndex, pointIndex, valueAxis.GetMaximum(), valueAxis.GetMinimum()))
          continue;
        // Only the first series has the origin removed from its own value. Later segments are
        // measured as deltas on top of it.
        if ((stacking == 1 || stacking == 2) && seriesIndex == 0)
          value -= origin;
        // For example, on a 0 to 100 axis with a 200-unit plot, value 20 and stacked total 50 give
        // barHeight 40 and stackHeight 100.
        float barHeight = (float) value / (float) (valueAxis.GetMaximum() - valueAxis.GetMinimum()) * area.GetPlotArea().GetHeight();
        float stackHeight = (float) (stackedValue - origin) / (float) (valueAxis.GetMaximum() - valueAxis.GetMinimum()) * area.GetPlotArea().GetHeight();
        float top;
        if (!valueAxis.IsReversed())
        {
          // The lower edge of the segment is the stack top minus its own height: axis-60 in the
          // example. The negated height of -40 then makes it reach up to axis-100.
          top = axisPosition - (stackHeight - barHeight);
          barHeight = -barHeight;
        }
        else
          top = axisPosition + (stackHeight - barHeight);
        object[] entry = new object[5] { point, left, top, barHeight, stackedValue };
        // The entry goes through InsertByPosition along with its value and the axis, which decide
        // where it sits in labels. That order is the order in which the labels are laid out below.
        InsertByPosition(value, entry, labels, valueAxis);
        PointF anchor = ComputeAnchorPoint(area, left, barWidth, gap, top, barHeight);
        anchors.Add(new object[3] { index, pointIndex, anchor });
      }
      // Labels are laid out only after every segment of the category is known, sharing one
      // labelState that is reset for each category.
      double labelState = 1.0;
      for (int labelIndex = 0; labelIndex < labels.Count; ++labelIndex)
      {
        object[] entry = (object[]) labels[labelIndex];
        DataPoint2 point = (DataPoint2) entry[0];
        LayoutLabel(context, point, area, (float) entry[1], barWidth, gap, (float) entry[2], (float) entry[3], (double) entry[4], ref labelState);
      }
      labels.Clear();
      // Anchors are placed and cleared per category, so PlaceRows only ever sees one category's
      // segments at a time.
      PlaceRows(context, area, anchors);
      anchors.Clear();
    }
  }

  /// <summary>
  /// Date-axis version of the stacked layout. It uses the axis line position already computed by
  /// ComputeBarLayout and puts each category in its base-unit slot, counted from the axis minimum.
  /// </summary>
  private static void ComputeLineLayout(RenderContext context, ChartArea area, float axisPosition, double baseValue)
  {
    LayoutEngine series = area.GetSeries();
    AxisRange valueAxis = area.GetValueAxis();
    AxisRange categoryAxis = area.GetCategoryAxis();
    ArrayList anchors = new ArrayList();
    int maximum = (int) categoryAxis.GetMaximum();
    int minimum = (int) categoryAxis.GetMinimum();
    AxisScale baseUnit = categoryAxis.GetBaseUnit();
    int slotCount = GridRenderer.DateDifference(baseUnit, maximum, minimum, area.IsDateBased()) + 1;
    float categoryWidth = area.GetPlotArea().GetWidth() / slotCount;
    float barWidth = area.GetPlotArea().GetWidth(false, slotCount, 1);
    float gap = area.GetPlotArea().GetGap();
    float overlap = barWidth * area.GetOverlap() / 100f;
    ArrayList categories = ListBuilder.CollectCategoryKeys(area.GetSeries().GetCategories(), area.IsDateBased());
    int count = categories.Count;
    for (int category = 0; category < count; ++category)
    {
      int categoryIndex = category;
      if (area.GetRotation() > 180)
        categoryIndex = count - 1 - category;
      int day = int.Parse(categories[categoryIndex].ToString());
      day = GridRenderer.StartOfInterval(baseUnit, day, area.IsDateBased());
      int slot = GridRenderer.DateDifference(baseUnit, day, (int) categoryAxis.GetMinimum(), area.IsDateBased());
      float slotOffset = categoryWidth * slot;
      float left = area.GetPlotArea().GetLeft() + overlap / 2f + slotOffset;
      ArrayList labels = new ArrayList();
      ArrayList seriesList = series.GetVisibleSeries();
      // The stacking mode and origin are worked out again for each category from the same visible
      // series list, so they come out the same for every category.
      int stacking = ListBuilder.GetStackingMode(seriesList);
      double origin = 0.0;
      if (stacking == 1)
        origin = valueAxis.GetMinimum();
      else if (stacking == 2)
        origin = valueAxis.GetMaximum();
      for (int seriesIndex = 0; seriesIndex < seriesList.Count; ++seriesIndex)
      {
        DataSeries2 dataSeries = (DataSeries2) seriesList[seriesIndex];
        int index = dataSeries.GetIndex();
        ValueList values = dataSeries.GetValues();
        int pointIndex = categoryIndex;
        if (categoryAxis.IsReversed())
          pointIndex = count - 1 - categoryIndex;
        DataPoint2 point = values.GetPoint(pointIndex);
        if (point == null || point.IsBlank())
          continue;
        double value = point.GetValue();
        double stackedValue;
        if (!MathHelper.ComputeStackedValue(ref value, out stackedValue, seriesList, seriesIndex, pointIndex, valueAxis.GetMaximum(), valueAxis.GetMinimum()))
          continue;
        // As in the category bar layout, the origin is subtracted here, with the first-series
        // adjustment made.
        if ((stacking == 1 || stacking == 2) && seriesIndex == 0)
          value -= origin;
        float barHeight = (float) value / (float) (valueAxis.GetMaximum() - valueAxis.GetMinimum()) * area.GetPlotArea().GetHeight();
        float stackHeight = (float) (stackedValue - origin) / (float) (valueAxis.GetMaximum() - valueAxis.GetMinimum()) * area.GetPlotArea().GetHeight();
        float top;
        if (!valueAxis.IsReversed())
        {
          top = axisPosition - (stackHeight - barHeight);
          barHeight = -barHeight;
        }
        else
          top = axisPosition + (stackHeight - barHeight);
        object[] entry = new object[5] { point, left, top, barHeight, stackedValue };
        InsertByPosition(value, entry, labels, valueAxis);
        PointF anchor = ComputeAnchorPoint(area, left, barWidth, gap, top, barHeight);
        anchors.Add(new object[3] { index, pointIndex, anchor });
      }
      double labelState = 1.0;
      for (int labelIndex = 0; labelIndex < labels.Count; ++labelIndex)
      {
        object[] entry = (object[]) labels[labelIndex];
        DataPoint2 point = (DataPoint2) entry[0];
        LayoutLabel(context, point, area, (float) entry[1], barWidth, gap, (float) entry[2], (float) entry[3], (double) entry[4], ref labelState);
      }
      labels.Clear();
      // As in ComputeBarLayout, each category's anchors are placed and then cleared before the
      // next category starts.
      PlaceRows(context, area, anchors);
      anchors.Clear();
    }
  }
}
