/*
 * Lays out and draws horizontal bars for one bar series, then positions the data labels for the
 * bars it recorded. BuildBarRows picks the primary or secondary axes, fits each point's bar into
 * its category slot, places any error bar, and draws non-zero bars through DrawBarFrame. It also
 * stores one row per kept bar: series index, point index, rectangle and a direction flag.
 * DrawBarRows later reads those rows and hands each one to PlaceBarLabel, so the row layout must
 * match between the two. Date category axes are passed to BuildLayoutRows instead.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout
{
  /// <summary>
  /// Returns an ArrayList of object[4] rows. Blank points, bars entirely outside the plot
  /// vertically, and bars clipped to under about a third of their height get no row.
  /// </summary>
  internal static ArrayList BuildBarRows(
    RenderContext context,
    ChartModel2 chart,
    DataSeries series,
    Rectangle plotArea,
    float originX,
    double crossValue,
    int categoryCount)
  {
    AxisKind axisKind = series.GetAxisKind();
    SeriesCollection seriesCollection = chart.GetSeries();
    ValueRange categoryAxis;
    ValueRange valueAxis;
    int groupCount;
    if (axisKind != AxisKind.Primary)
    {
      categoryAxis = chart.GetSecondaryCategoryAxis();
      valueAxis = chart.GetSecondaryValueAxis();
      groupCount = seriesCollection.CountSeries(AxisKind.Secondary, TokenKind.Bar);
    }
    else
    {
      categoryAxis = chart.GetPrimaryCategoryAxis();
      valueAxis = chart.GetPrimaryValueAxis();
      groupCount = seriesCollection.CountSeries(AxisKind.Primary, TokenKind.Bar);
    }
    if (categoryAxis.GetScaleKind() == ScaleKind2.Date)
      return BuildLayoutRows(context, chart, series, plotArea, originX, crossValue);

    // On a logarithmic value axis the bounds and the cross value go through LogValue before the
    // pixel scale is derived from them.
    double maximum = valueAxis.IsLogarithmic() ? MathHelper2.LogValue(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
    double minimum = valueAxis.IsLogarithmic() ? MathHelper2.LogValue(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
    crossValue = valueAxis.IsLogarithmic() ? MathHelper2.LogValue(crossValue) : crossValue;
    // Overlap and gap width arrive as percentages, so a value of 50 becomes 0.5.
    float overlap = series.GetOverlap() / 100f;
    float gapWidth = series.GetGapWidth() / 100f;
    ArrayList rows = new ArrayList();
    int slotCount;
    // Between ticks, or with a category margin, each category gets its own slot. Otherwise
    // categories sit on the ticks, leaving n-1 intervals. For example, 5 categories on a 400-pixel
    // plot give 4 slots of 100. A single category would give 0 slots, so it is clamped to 1 to
    // avoid dividing by zero.
    if (categoryAxis.IsBetweenTicks() || chart.HasCategoryMargin())
    {
      slotCount = categoryCount;
    }
    else
    {
      slotCount = categoryCount - 1;
      if (slotCount == 0)
        slotCount = 1;
    }
    double slotHeight = (double) plotArea.Height / (double) slotCount;
    // This is the series' position among the bar series on the same axis, and it decides how far
    // this bar shifts within each slot.
    int seriesOffset = seriesCollection.IndexOf(series, axisKind, new TokenKind[] { TokenKind.Bar });
    int seriesIndex = series.GetIndex();
    SampleCollection samples = series.GetSamples();
    for (int pointIndex = 0; pointIndex < samples.Count; ++pointIndex)
    {
      DataPoint3 point = samples.GetSample(pointIndex);
      // The slot holds groupCount bars less their overlaps plus one gap. With slotHeight 100, two
      // series, overlap 0 and gap 1.5, barHeight is 100/3.5 ≈ 28.57. That gives a gap of ≈ 42.86,
      // and the second series is shifted down by 28.57.
      float barHeight = (float) slotHeight / (groupCount - overlap * (groupCount - 1) + gapWidth);
      float overlapHeight = barHeight * overlap;
      float gapHeight = barHeight * gapWidth;
      float shift = seriesOffset * (barHeight - overlapHeight);
      float barTop = (float) slotHeight * pointIndex + gapHeight / 2f + shift;
      // When categories sit on ticks, the slot is centred on its tick by moving it back half a
      // slot.
      if (!categoryAxis.IsBetweenTicks() && !chart.HasCategoryMargin())
        barTop -= (float) (slotHeight / 2.0);
      // A reversed category axis counts down from the top. Otherwise the offset is measured up
      // from the bottom, and barHeight is subtracted to reach the bar's top edge.
      if (categoryAxis.IsReversed())
        barTop = plotArea.Y + barTop;
      else
        barTop = plotArea.Y + plotArea.Height - barTop - barHeight;
      // Geometry is computed before this check, but blank points produce neither a drawing nor a
      // row.
      if (point == null || point.IsBlank())
        continue;

      double value = point.GetValue();
      // The width is signed and in pixels. With cross 0, value 50, range 0..100 and a width of
      // 200, it comes out as -100.
      float barWidth = (float) (crossValue - value) / (float) (maximum - minimum) * plotArea.Width;
      bool isZero = false;
      // Zero-length bars are not drawn, but they still get a row so their label can be placed.
      if (barWidth == 0f)
        isZero = true;

      Axis errorBar = series.GetErrorBar();
      PointF errorOrigin = new PointF(originX, barTop + barHeight / 2f);
      double plusAmount = 0.0;
      double minusAmount = 0.0;
      float plusLength = 0f;
      float minusLength = 0f;
      if (errorBar != null)
      {
        switch (errorBar.GetValueType())
        {
          case LabelPosition.Custom:
            // Custom amounts are taken per point, and a point with no matching entry gets 0.
            plusAmount = errorBar.GetPlusValues().Count > pointIndex ? errorBar.ToDouble(errorBar.GetPlusValues()[pointIndex]) : 0.0;
            minusAmount = errorBar.GetMinusValues().Count > pointIndex ? errorBar.ToDouble(errorBar.GetMinusValues()[pointIndex]) : 0.0;
            break;
          case LabelPosition.Fixed:
            plusAmount = errorBar.GetAmount();
            minusAmount = plusAmount;
            break;
          case LabelPosition.Percentage:
            plusAmount = errorBar.GetAmount() * Math.Abs(value) / 100.0;
            minusAmount = plusAmount;
            break;
        }
        plusLength = (float) plusAmount / (float) (maximum - minimum) * plotArea.Width;
        minusLength = (float) minusAmount / (float) (maximum - minimum) * plotArea.Width;
        // The error bar origin moves from originX to the bar's value end. With barWidth -100 on a
        // normal axis, X grows by 100.
        if (valueAxis.IsReversed())
          errorOrigin.X += barWidth;
        else
          errorOrigin.X -= barWidth;
        errorBar.Place(errorOrigin, plusLength, minusLength);
      }

      // This turns the signed width into a positive width plus a left edge. On a normal axis a
      // negative width means the bar runs right from originX, and a positive width means it runs
      // left of it.
      float barLeft = originX;
      if (!valueAxis.IsReversed())
      {
        if (barWidth < 0f)
          barWidth = -barWidth;
        else
          barLeft -= barWidth;
      }
      else if (barWidth < 0f)
      {
        barWidth = -barWidth;
        barLeft -= barWidth;
      }

      // One extra pixel of width is added before clipping.
      RectangleF bar = new RectangleF(barLeft, barTop, barWidth + 1f, barHeight);
      if (bar.X < plotArea.X)
      {
        bar.Width -= plotArea.X - bar.X;
        bar.X = plotArea.X;
      }
      // The right edge is trimmed only when it overshoots by more than one pixel.
      if (bar.Right > plotArea.Right + 1)
        bar.Width -= bar.Right - plotArea.Right;
      if (bar.Bottom < plotArea.Y || bar.Y > plotArea.Bottom)
        continue;
      if (bar.Y < plotArea.Y)
      {
        bar.Height -= plotArea.Y - bar.Y;
        bar.Y = plotArea.Y;
      }
      else if (bar.Bottom > plotArea.Bottom)
      {
        bar.Height -= bar.Bottom - plotArea.Bottom;
      }
      // A bar whose visible height is tiny after clipping is dropped. For barHeight 28, that means
      // bar.Height + 1 below 9.
      if (bar.Height + 1f < (barHeight - 1f) / 3f)
        continue;

      if (!isZero)
        DrawBarFrame(context, point, bar, chart.GetPalette(series.GetColorScheme()).GetColor(seriesIndex), originX, valueAxis);

      object[] row = new object[4];
      bool extendsRight;
      // Bars starting left of the origin point left. Other bars with a non-zero value point right.
      // A zero bar follows the value axis direction.
      if (bar.X < originX)
        extendsRight = false;
      else if (value != 0.0)
        extendsRight = true;
      else
        extendsRight = !valueAxis.IsReversed();
      // DrawBarRows reads these four slots in this same order and with these same types.
      row[0] = seriesIndex;
      row[1] = pointIndex;
      row[2] = bar;
      row[3] = extendsRight;
      rows.Add(row);
    }
    return rows;
  }

  /// <summary>
  /// Records the bounds on the point when it has a fill or a visible border. Bars shorter than 10
  /// pixels have their top truncated to a whole pixel.
  /// </summary>
  private static void DrawBarFrame(
    RenderContext context,
    DataPoint3 point,
    RectangleF bar,
    Color color,
    float originX,
    ValueRange valueAxis)
  {
    if ((int) point.GetFill().GetFillType() != 0 || point.GetBorder().IsVisible())
      point.SetBounds(new RectangleF(bar.X, bar.Y, bar.Width, bar.Height));
    if (bar.Height < 10f)
      bar.Y = (int) bar.Y;

    // Invert-if-negative is taken from the owning series' fill unless the point's fill is not
    // inherited.
    bool invert = point.GetCollection().Owner().GetFill().InvertIfNegative();
    if (!point.GetFill().IsInherited)
      invert = point.GetFill().InvertIfNegative();

    // The fill is flipped when the bar lies on the negative side of the origin: the left side on a
    // normal axis, the right side on a reversed one. There is a two-pixel tolerance.
    bool flip = false;
    if (bar.X + 2f < originX && invert && !valueAxis.IsReversed())
      flip = true;
    else if (bar.Right - 2f > originX && invert && valueAxis.IsReversed())
      flip = true;

    if ((int) point.GetFill().GetFillType() != 0)
    {
      using (Brush brush = BrushPainter.CreateBrush(point.GetFill(), bar, flip))
        context.FillRectangle(brush, bar);
    }

    // The rectangle shrinks by half the border width, but only in dimensions larger than that half
    // width, so the border stays inside the bar.
    double borderWidth = point.GetBorder().GetLine().GetWidth();
    if (bar.Width > borderWidth / 2.0)
      bar.Width -= (float) borderWidth / 2f;
    if (bar.Height > borderWidth / 2.0)
      bar.Height -= (float) borderWidth / 2f;
    PenFactory.DrawBorder(context, bar, point.GetBorder());

    bool skipRightEdge = bar.Right - 2f < originX;
    if (!point.HasShadow())
      return;
    if ((int) point.GetFill().GetFillType() == 0 && (int) point.GetBorder().GetStyle() == 0)
      return;

    // The shadow is a black two-pixel line along the bottom, plus the right edge unless the bar
    // ends left of the origin.
    using (Pen pen = new Pen(Color.Black, 2f))
    {
      int inset = 2;
      int offset = 1;
      GraphicsPath path = new GraphicsPath();
      path.AddLine(bar.X + inset, bar.Bottom + offset, bar.Right + offset, bar.Bottom + offset);
      if (!skipRightEdge)
        path.AddLine(bar.Right + offset, bar.Bottom + offset, bar.Right + offset, bar.Y + inset);
      context.DrawPath(pen, path);
    }
  }

  /// <summary>
  /// Nothing is placed when the plot area is empty. Each row's series decides which category axis
  /// is passed on for label layout.
  /// </summary>
  internal static void DrawBarRows(
    RenderContext context,
    ChartModel2 chart,
    Rectangle plotArea,
    ArrayList rows)
  {
    if (MathHelper2.IsEmpty(plotArea))
      return;
    SeriesCollection seriesCollection = chart.GetSeries();
    for (int index = 0; index < rows.Count; ++index)
    {
      object[] row = (object[]) rows[index];
      int seriesIndex = (int) row[0];
      int pointIndex = (int) row[1];
      RectangleF bar = (RectangleF) row[2];
      bool extendsRight = (bool) row[3];
      DataSeries series = seriesCollection.GetSeries(seriesIndex);
      ValueRange categoryAxis;
      if (series.GetAxisKind() != AxisKind.Primary)
        categoryAxis = chart.GetSecondaryCategoryAxis();
      else
        categoryAxis = chart.GetPrimaryCategoryAxis();
      PlaceBarLabel(context, categoryAxis, seriesCollection, seriesIndex, pointIndex, bar, extendsRight, plotArea.Width);
    }
  }

  /// <summary>
  /// Measures the label, centres it vertically on the bar, and picks x from its position. BestFit
  /// is first resolved from the series kind.
  /// </summary>
  private static void PlaceBarLabel(
    RenderContext context,
    ValueRange categoryAxis,
    SeriesCollection seriesCollection,
    int seriesIndex,
    int pointIndex,
    RectangleF bar,
    bool extendsRight,
    int maxWidth)
  {
    SliceLabel label = seriesCollection.GetSeries(seriesIndex).GetSamples().GetSample(pointIndex).GetLabel();
    SizeF size = TextFormatter.LayoutLabel(context, categoryAxis, seriesCollection, seriesIndex, pointIndex, maxWidth);
    float x = 0f;
    float y = bar.Y + (bar.Height - size.Height) / 2f;
    LabelPosition2 position = label.GetPosition();
    if (position == LabelPosition2.BestFit)
      position = TextFormatter.ResolvePosition(seriesCollection.GetItem(seriesIndex).GetKind());

    switch (position)
    {
      case LabelPosition2.Center:
        x = bar.X + bar.Width / 2f - size.Width / 2f;
        break;
      case LabelPosition2.InsideBase:
        if (extendsRight)
          x = bar.X + 5;
        else
          x = bar.X + bar.Width - size.Width;
        break;
      case LabelPosition2.InsideEnd:
        if (extendsRight)
          x = bar.X + bar.Width - size.Width - 1;
        else
          x = bar.X + 6;
        break;
      default:
        if (extendsRight)
          x = bar.X + bar.Width + 5;
        else
          x = bar.X - size.Width;
        break;
    }

    // For bar series, the label is pushed back inside the bar by LabelOffset from the base side. A
    // BestFit label on a bar 3 pixels wide or narrower is moved to the bar's right edge.
    if (seriesCollection.GetSeries(seriesIndex).IsOfType(new TokenKind[] { TokenKind.Bar }))
    {
      if (extendsRight)
      {
        if (x - TextFormatter.LabelOffset < bar.X)
          x += bar.X - (x - TextFormatter.LabelOffset);
      }
      else
      {
        if (x + TextFormatter.LabelOffset + size.Width > bar.Right)
          x -= x + TextFormatter.LabelOffset + size.Width - bar.Right;
        if (label.GetPosition() == LabelPosition2.BestFit && bar.Width <= 3f)
          x = bar.Right;
      }
    }

    // After the bounds are stored and the frame refreshed, the label is laid out again using the
    // frame's MaxWidth.
    label.GetFrame().Bounds = new Rectangle(
      MathHelper2.ToPosition(x),
      MathHelper2.ToPosition(y),
      MathHelper2.ToExtent(size.Width),
      MathHelper2.ToExtent(size.Height));
    label.GetFrame().Refresh();
    TextFormatter.LayoutLabel(context, categoryAxis, seriesCollection, seriesIndex, pointIndex, label.GetFrame().MaxWidth);
  }
}
