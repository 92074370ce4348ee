/*
 * Lays out the bars of one series in a column chart and positions the data labels that sit on
 * them. CollectBarLabels works out each point's bar rectangle from the category and value axes and
 * the group's overlap and gap width. Along the way it registers error bars and hands the clipped
 * rectangle to ApplyPointBounds, which sizes the point's fill and border and calls
 * ApplyDefaultColors. It returns one object[5] entry per bar: series index, point index, unclipped
 * bounds, category axis and an above-baseline flag. PositionDataLabels later unpacks these entries
 * in that order and places and renders each label through PositionDataLabel.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout
{
  private static ArrayList CollectBarLabels(
    RenderContext2 context,
    DataSeries series,
    Rectangle plotArea,
    float baseline,
    double baseValue)
  {
    ChartModel chart = series.GetChart();
    SeriesCollection2 seriesList = chart.GetSeries();
    LegendPosition axisGroup = series.GetAxisGroup();
    // Overlap and gap width are stored as percentages, so 150 becomes 1.5. When the group has no
    // first series, the defaults of no overlap and a 1.5 gap are used.
    float overlap = 0f;
    float gapWidth = 1.5f;
    DataSeries firstSeries = seriesList.GetFirstSeries(axisGroup);
    if (firstSeries != null)
    {
      overlap = firstSeries.GetOverlap() / 100f;
      gapWidth = firstSeries.GetGapWidth() / 100f;
    }
    AxisScale categoryAxis;
    AxisScale valueAxis;
    int seriesCount;
    ArrayList categories;
    if (axisGroup == LegendPosition.Primary)
    {
      categoryAxis = chart.GetPrimaryCategoryAxis();
      valueAxis = chart.GetPrimaryValueAxis();
      seriesCount = seriesList.CountInGroup(LegendPosition.Primary);
      categories = AxisLabelLayout.CollectDescendants(seriesList.GetPrimaryCategories(), chart.Is1904DateSystem());
    }
    else
    {
      categoryAxis = chart.GetSecondaryCategoryAxis();
      valueAxis = chart.GetSecondaryValueAxis();
      seriesCount = seriesList.CountInGroup(LegendPosition.Secondary);
      categories = AxisLabelLayout.CollectDescendants(seriesList.GetSecondaryCategories(), chart.Is1904DateSystem());
    }
    // On a logarithmic value axis, the maximum, minimum and base value are moved to log scale
    // before they are used in height ratios.
    double maxValue = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
    double minValue = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
    if (valueAxis.IsLogarithmic())
      baseValue = valueAxis.ToLogScale(baseValue);
    ArrayList result = new ArrayList();
    int categoryCount = categories.Count;
    AxisScale2 dateScale = categoryAxis.GetDateScale();
    int axisMin = (int) categoryAxis.GetMinimum();
    int axisMax = (int) categoryAxis.GetMaximum();
    int slotCount;
    // With bars between categories or with category gaps, each category gets its own slot, so axis
    // 1..5 gives 5 slots. Otherwise the ticks are the categories, so 1..5 gives 4 slots, with at
    // least 1 slot.
    if (categoryAxis.IsBetweenCategories() || chart.HasCategoryGaps())
    {
      slotCount = LabelLayout2.DateDifference(dateScale, axisMax, axisMin, chart.Is1904DateSystem()) + 1;
    }
    else
    {
      slotCount = LabelLayout2.DateDifference(dateScale, axisMax, axisMin, chart.Is1904DateSystem());
      if (slotCount == 0)
        slotCount = 1;
    }
    double slotWidth = (double) plotArea.Width / (double) slotCount;
    for (int index = 0; index < categoryCount; ++index)
    {
      DataPoint2 point = series.GetPoints().GetPoint(index);
      // Each slot holds seriesCount bars, minus the overlapped parts, plus one gap. For example,
      // slotWidth 100 with 2 series, overlap 0 and gap 1.5 gives 100 / 3.5 = 28.57 per bar, with a
      // 42.86 gap.
      float barWidth = (float) (slotWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
      float overlapWidth = barWidth * overlap;
      float gapSpace = barWidth * gapWidth;
      // Category entries must be integer text such as date serial numbers, because int.Parse
      // throws on anything else.
      int category = int.Parse(categories[index].ToString());
      category = LabelLayout2.ResolveDatePeriodStart(dateScale, category, chart.Is1904DateSystem());
      int slot = LabelLayout2.DateDifference(dateScale, category, axisMin, chart.Is1904DateSystem());
      float slotOffset = (float) (slotWidth * slot);
      // When categories sit on tick marks, the slot is shifted back by half a slot so that the bar
      // group is centred on the tick. Any overhang past the plot edge is clipped further down.
      if (!categoryAxis.IsBetweenCategories() && !chart.HasCategoryGaps())
        slotOffset -= (float) (slotWidth / 2.0);
      float left;
      if (categoryAxis.IsReversed())
        left = plotArea.X + plotArea.Width - slotOffset - gapSpace / 2f - barWidth - 1f;
      else
        left = plotArea.X + slotOffset + gapSpace / 2f + 1f;
      int seriesPosition = seriesList.IndexOfSeries(series, axisGroup, new TokenKind[] { TokenKind.Column });
      // The lookup does not depend on index, so a series that is not found among the column series
      // returns an empty list on the first point.
      if (seriesPosition == -1)
        return result;
      int seriesIndex = series.GetIndex();
      if (categoryAxis.IsReversed())
        left -= seriesPosition * (barWidth - overlapWidth);
      else
        left += seriesPosition * (barWidth - overlapWidth);
      // Blank or missing points produce no bar and no label.
      if (point == null || point.IsBlank())
        continue;
      double value = point.GetValue();
      // Screen y grows downward, so a value above the base gives a negative height. For example,
      // base 0, value 50, a 0..100 range and a 200-pixel plot give -100, a bar 100 pixels tall
      // rising from the baseline.
      float height = (float) (baseValue - value) / (float) (maxValue - minValue) * plotArea.Height;
      bool isZero = height == 0f;
      SeriesErrorBars errorBars = series.GetErrorBars();
      if (errorBars != null && errorBars.GetDirection() != FlagKind.None)
      {
        PointF center = new PointF(left + barWidth / 2f, baseline);
        double plus;
        double minus;
        switch (errorBars.GetValueMode())
        {
          case LabelMode.Custom:
            // In custom mode, a point without a matching plus or minus entry gets a zero-length
            // arm.
            plus = errorBars.GetPlusValues().Count > index ? errorBars.ToValue(errorBars.GetPlusValues()[index]) : 0.0;
            minus = errorBars.GetMinusValues().Count > index ? errorBars.ToValue(errorBars.GetMinusValues()[index]) : 0.0;
            break;
          case LabelMode.FixedValue:
            plus = errorBars.GetAmount();
            minus = plus;
            break;
          case LabelMode.Percentage:
            // Percentage mode uses the magnitude of the value, so 10% of -40 gives 4 on both arms.
            plus = errorBars.GetAmount() * Math.Abs(value) / 100.0;
            minus = plus;
            break;
          default:
            plus = 0.0;
            minus = 0.0;
            break;
        }
        float plusLength = (float) plus / (float) (maxValue - minValue) * plotArea.Height;
        float minusLength = (float) minus / (float) (maxValue - minValue) * plotArea.Height;
        // For negative bars the plus arm points the other way, following the bar's direction.
        if (value < 0.0)
          plusLength = -plusLength;
        if (valueAxis.IsReversed())
          center.Y -= height;
        else
          center.Y += height;
        errorBars.AddErrorBar(center, plusLength, minusLength);
      }
      // This turns the signed height into a positive height and a top edge. On a normal axis,
      // negative heights rise above the baseline. On a reversed axis they hang below it, and
      // positive heights rise.
      float top = baseline;
      if (valueAxis.IsReversed())
      {
        if (height < 0f)
          height = -height;
        else
          top -= height;
      }
      else if (height < 0f)
      {
        height = -height;
        top -= height;
      }
      RectangleF bounds = new RectangleF(left, top, barWidth, height + 1f);
      // The label keeps the unclipped bar rectangle, so labels follow the full bar even where the
      // drawn bar is trimmed to the plot area.
      RectangleF labelBounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
      if (bounds.Y < plotArea.Y)
      {
        bounds.Height -= plotArea.Y - bounds.Y;
        bounds.Y = (float) plotArea.Y;
      }
      // A bar may run one pixel past the plot bottom before it is trimmed.
      if (bounds.Bottom > plotArea.Bottom + 1)
        bounds.Height -= bounds.Bottom - plotArea.Bottom;
      if (bounds.Right < plotArea.X || bounds.Left > plotArea.Right)
        continue;
      if (bounds.X < plotArea.X)
      {
        bounds.Width -= plotArea.X - bounds.X;
        bounds.X = (float) plotArea.X;
      }
      else if (bounds.Right > plotArea.Right)
      {
        bounds.Width -= bounds.Right - plotArea.Right;
      }
      // A bar clipped to less than about a third of its width is dropped entirely. With barWidth
      // 28.57, a visible width under 8.19 is skipped.
      if (bounds.Width + 1f < (barWidth - 1f) / 3f)
        continue;
      // Zero-height bars get no fill or border bounds but still receive a label entry.
      if (!isZero)
        ApplyPointBounds(context, point, bounds, baseline, valueAxis, plotArea);
      bool isAbove;
      // A zero value has no bar above or below the baseline, so its label side depends only on
      // whether the value axis is reversed.
      if (bounds.Y < baseline)
        isAbove = true;
      else if (value != 0.0)
        isAbove = false;
      else
        isAbove = !valueAxis.IsReversed();
      result.Add((object) new object[5]
      {
        (object) seriesIndex,
        (object) index,
        (object) labelBounds,
        (object) categoryAxis,
        (object) isAbove
      });
    }
    return result;
  }

  private static void ApplyPointBounds(
    RenderContext2 context,
    DataPoint2 point,
    RectangleF bounds,
    float baseline,
    AxisScale valueAxis,
    Rectangle plotArea)
  {
    StrokeStyle fill = point.GetFill();
    ArrowLineStyle border = point.GetBorder();
    // RectangleF is a value type, so the trims below change only this local copy. The border
    // rectangle therefore inherits the fill's bottom trim.
    if (fill.GetFillType() != 0 || border.IsActive())
      point.SetBounds(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height));
    ApplyDefaultColors(point);
    if (fill.GetFillType() != 0)
    {
      // The fill is kept from spilling below the plot only when no visible border line covers that
      // edge.
      if (bounds.Bottom > plotArea.Bottom && !border.HasVisibleLine())
        bounds.Height -= bounds.Bottom - plotArea.Bottom;
      fill.SetBounds(bounds);
    }
    // Half the border's width is taken off the width and height of the border rectangle.
    bounds.Width -= border.ComputeWidth() / 2f;
    bounds.Height -= border.ComputeWidth() / 2f;
    border.SetBounds(bounds);
  }

  internal static void ApplyDefaultColors(DataPoint2 point)
  {
    StrokeStyle fill = point.GetFill();
    ArrowLineStyle border = point.GetBorder();
    bool isAutomatic = fill.IsAutomatic();
    // Only automatic fills that are not user-defined and have a nonzero fill type get default
    // colours.
    if (!isAutomatic || fill.IsUserDefined() || fill.GetFillType() == 0)
      return;
    // Style indexes above 16 take their foreground from the background colour and skip the white
    // and black defaults.
    if (point.GetStyle().GetStyleIndex() > 16)
    {
      fill.SetForeColor(fill.GetBackColor());
      return;
    }
    if (fill.GetBackColor().IsEmpty)
      fill.SetForeColor(Color.White);
    if (border.Mode() != AlignmentKind2.Automatic)
      border.SetColor(Color.Black);
  }

  internal static void PositionDataLabels(RenderContext2 context, ChartModel chart, ArrayList labels)
  {
    for (int i = 0; i < labels.Count; ++i)
    {
      object[] entry = (object[]) labels[i];
      int seriesIndex = (int) entry[0];
      int pointIndex = (int) entry[1];
      RectangleF bounds = (RectangleF) entry[2];
      AxisScale axis = (AxisScale) entry[3];
      bool isAbove = (bool) entry[4];
      // Zoom is the chart zoom times the scale factor, truncated to an integer, and is used when
      // measuring the label text.
      int zoom = (int) (chart.GetZoom() * ShapeGeometry2.ScaleFactor);
      PositionDataLabel(context, axis, seriesIndex, pointIndex, bounds, isAbove, zoom);
    }
  }

  private static void PositionDataLabel(
    RenderContext2 context,
    AxisScale axis,
    int seriesIndex,
    int pointIndex,
    RectangleF bounds,
    bool isAbove,
    int zoom)
  {
    SeriesCollection2 seriesList = axis.GetChart().GetSeries();
    SliceLabel label = seriesList.GetSeries(seriesIndex).GetPoints().GetPoint(pointIndex).GetDataLabel();
    SizeF size = CellRenderer3.MeasureText(context, axis, seriesList, seriesIndex, pointIndex, zoom);
    // The label is centred horizontally on the bar.
    float x = bounds.X + bounds.Width / 2f - size.Width / 2f;
    float y = 0f;
    LabelPosition position = label.GetPosition();
    // An automatic position is resolved from the series' chart type before the switch.
    if (position == LabelPosition.Automatic)
      position = CellRenderer3.FormatEnumValue(seriesList.GetSeries(seriesIndex).GetChartType());
    switch (position)
    {
      case LabelPosition.Center:
        y = bounds.Y + bounds.Height / 2f - size.Height / 2f;
        break;
      // Inside-base labels sit at the baseline end of the bar. For an upward bar that is the
      // bottom edge, 1 pixel in; for a downward bar it is the top edge, 5 pixels in. Inside-end
      // mirrors this.
      case LabelPosition.InsideBase:
        if (isAbove)
          y = bounds.Y + bounds.Height - size.Height - 1f;
        else
          y = bounds.Y + 5f;
        break;
      case LabelPosition.InsideEnd:
        if (isAbove)
          y = bounds.Y + 5f;
        else
          y = bounds.Y + bounds.Height - size.Height - 1f;
        break;
      // Any other position is placed outside the bar end: 1 pixel above an upward bar, or 5 pixels
      // below a downward one.
      default:
        if (isAbove)
          y = bounds.Y - size.Height - 1f;
        else
          y = bounds.Y + bounds.Height + 5f;
        break;
    }
    // For column series, a label on an upward bar is pushed up so that it ends at least Gap above
    // the bar bottom. A label on a downward bar is pushed down so that it starts no higher than
    // the bar top.
    if (seriesList.GetSeries(seriesIndex).HasChartType(new TokenKind[] { TokenKind.Column }))
    {
      if (isAbove)
      {
        if (y + CellRenderer3.Gap + size.Height > bounds.Bottom)
          y -= y + CellRenderer3.Gap + size.Height - bounds.Bottom;
      }
      else if (y < bounds.Y)
      {
        y += bounds.Y - y;
      }
    }
    // The position is rounded and the size is rounded up, so the frame never cuts off the measured
    // text. Update runs after the bounds are set, and the rendering reads the frame's Area only
    // after that.
    label.GetFrame().Bounds = new Rectangle(ShapeGeometry2.RoundToInt(x), ShapeGeometry2.RoundToInt(y), ShapeGeometry2.CeilingToInt(size.Width), ShapeGeometry2.CeilingToInt(size.Height));
    label.GetFrame().Update();
    CellRenderer3.RenderCell(context, axis, seriesList, seriesIndex, pointIndex, label.GetFrame().Area);
  }
}
