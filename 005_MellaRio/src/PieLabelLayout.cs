/*
 * Lays out and draws pie-family chart series. DrawSeries picks a drawing routine from the series
 * kind, and DrawPieSlices handles the plain pie. DrawPieSlices walks the data points in several
 * passes: it builds each point's shape path and a combined outline, then each point's region path,
 * then the label strings, and finally the label anchors and leader lines. Each slice's size is the
 * point's absolute value as a share of the series total, and each pass restarts its angles from
 * the series' first-slice angle.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct PieLabelLayout
{
  /// <summary>
  /// Multiplied by the pie radius to get the leader line length that is passed to DrawLeaderLine.
  /// </summary>
  private static float leaderLengthRatio;
  private static float labelOffsetRatio;

  /// <summary>
  /// Only the first series of this kind at this legend position draws anything; later matching
  /// series return early. The doughnut routines receive the whole matching list. Kinds that the
  /// switch does not list draw nothing.
  /// </summary>
  internal static void DrawSeries(RenderContext2 A_0, Rectangle A_1, DataSeries A_2)
  {
    ChartModel chart = A_2.GetChart();
    SeriesCollection2 seriesCollection = chart.GetSeries();
    IList series = seriesCollection.FindSeries(A_2.GetLegendPosition(), new TokenKind[] { A_2.GetKind() });
    int seriesIndex = chart.GetSeries().IndexOfSeries(A_2, A_2.GetLegendPosition(), new TokenKind[] { A_2.GetKind() });
    if (seriesIndex != 0)
      return;
    switch (A_2.GetKind())
    {
      case TokenKind.Doughnut:
        DrawSunburst(A_0, chart, A_1, series);
        return;
      case TokenKind.DoughnutExploded:
        DrawSunburstRing(A_0, chart, A_1, series);
        return;
      case TokenKind.Pie:
        // Pie and exploded pie first lay out their labels in the rectangle, then draw the slices.
        PlaceLabelsInRect(A_0, chart, A_1, A_2);
        DrawPieSlices(A_0, chart, A_1, A_2);
        return;
      case TokenKind.PieOfPie:
        DrawPieChart2(A_0, chart, A_1, A_2);
        return;
      case TokenKind.PieExploded:
        PlaceLabelsInRect(A_0, chart, A_1, A_2);
        DrawPieChart(A_0, chart, A_1, A_2);
        return;
      case TokenKind.BarOfPie:
        DrawPieLabel(A_0, chart, A_1, A_2);
        return;
    }
  }

  private static void DrawPieSlices(RenderContext2 A_0, ChartModel A_1, Rectangle A_2, DataSeries A_3)
  {
    int seriesIndex = A_3.GetIndex();
    // The total uses absolute values, so a negative point gets a slice sized by its magnitude. An
    // empty or all-zero series gives a total of 0, and nothing is drawn.
    double total = 0.0;
    DataPointCollection points = A_3.GetPoints();
    for (int index = 0; index < points.Count; ++index)
      total += Math.Abs(points.GetItem(index).GetValue());
    if (total == 0.0)
      return;

    // GDI+ measures angles clockwise from the positive x axis, so subtracting 90 measures the
    // first slice from 12 o'clock. The angle variable holds the same position counter-clockwise;
    // for example, a first-slice angle of 30 gives startAngle -60 and angle 60.
    double startAngle = A_3.GetFirstSliceAngle() - 90f;
    double sweepAngle = 0.0;
    double angle = 90 - A_3.GetFirstSliceAngle();
    GraphicsPath piePath = new GraphicsPath();
    ArrayList slicePaths = new ArrayList();
    // The radius shrinks so that exploded slices still fit in the rectangle; a width of 200 with
    // explosion 25 gives a radius of 100 / 1.25 = 80.
    double radius = A_2.Width / 2.0 / (1f + A_3.GetExplosion() / 100f);
    double centerX = A_2.X + A_2.Width / 2.0;
    double centerY = A_2.Y + A_2.Height / 2.0;
    RectangleF pieRect = new RectangleF((float) (centerX - radius), (float) (centerY - radius), (float) (2.0 * radius), (float) (2.0 * radius));

    for (int index = 0; index < points.Count; ++index)
    {
      DataPoint2 point = points.GetPoint(index);
      sweepAngle = GetSweepAngle(points.GetItem(index).GetValue(), total);
      // A zero sweep is replaced by 0.01 degrees, so AddPie still produces a path for that point.
      float sweep = (float) (sweepAngle == 0.0 ? 0.01 : sweepAngle);
      bool exploded = point.GetExplosion() > 0f;
      if (exploded)
        ApplyExplosion(point, pieRect, startAngle, (double) sweep, angle);
      GraphicsPath slicePath = new GraphicsPath();
      slicePath.AddPie(pieRect.X, pieRect.Y, pieRect.Width, pieRect.Height, (float) startAngle, sweep);
      point.GetShape().SetPath(slicePath);
      piePath.AddPath(slicePath, false);
      slicePaths.Add((object) slicePath);
      // Each exploded slice is followed by RestoreState on the render context once its path is
      // built.
      if (exploded)
        A_0.RestoreState();
      // The angles advance by the unreplaced sweep, so in this pass a zero-value point does not
      // shift later slices.
      startAngle += sweepAngle;
      angle -= sweepAngle;
    }

    startAngle = A_3.GetFirstSliceAngle() - 90f;
    sweepAngle = 0.0;
    PointF startPoint = PointF.Empty;
    PointF endPoint = PointF.Empty;
    PointF center = new PointF((float) centerX, (float) centerY);
    angle = 90 - A_3.GetFirstSliceAngle();
    bool centerDrawn = false;
    for (int index = 0; index < points.Count; ++index)
    {
      DataPoint2 point = points.GetPoint(index);
      sweepAngle = GetSweepAngle(points.GetItem(index).GetValue(), total);
      // startPoint is computed only for the first slice; each later slice reuses the previous end
      // point, so adjacent regions share an edge point.
      if (index == 0)
        startPoint = GetArcPoint(centerX, centerY, angle, radius);
      endPoint = GetArcPoint(centerX, centerY, angle - sweepAngle, radius);
      if (point.GetExplosion() > 0f)
        ApplyExplosion(point, pieRect, startAngle, (double) (float) (sweepAngle == 0.0 ? 0.01 : sweepAngle), angle);
      if (sweepAngle == 0.0)
        sweepAngle = 0.01f;
      GraphicsPath regionPath = new GraphicsPath();
      // A single slice covering 360 degrees needs no radial edges, so its region is the arc alone.
      if (sweepAngle != 360.0)
      {
        regionPath.AddLine(center, startPoint);
        regionPath.AddArc(pieRect, (float) startAngle, (float) sweepAngle);
        regionPath.AddLine(endPoint, center);
      }
      else
        regionPath.AddArc(pieRect, (float) startAngle, (float) sweepAngle);
      point.GetRegion().SetPath(regionPath);
      // A one-pixel black dot is drawn at the centre once, on the first filled, non-exploded
      // slice.
      if (!centerDrawn && point.GetRegion().IsFilled() && point.GetExplosion() <= 0f)
      {
        A_0.FillPie((Brush) new SolidBrush(Color.Black), center.X - 0.5f, center.Y - 0.5f, 1f, 1f, 0f, 360f);
        centerDrawn = true;
      }
      if (point.GetExplosion() > 0f)
        A_0.RestoreState();
      startAngle += sweepAngle;
      angle -= sweepAngle;
      startPoint = endPoint;
    }

    startAngle = 90f - A_3.GetFirstSliceAngle();
    sweepAngle = 0.0;
    float leaderLength = (float) (radius * leaderLengthRatio);
    RectangleF pieBounds = PathConverter.GetPathBounds(piePath);
    // Each point gets three text columns; column 0 is later parsed as the numeric value drawn for
    // the label.
    string[,] labels = new string[points.Count, 3];
    for (int index = 0; index < points.Count; ++index)
    {
      DataPoint2 point = points.GetPoint(index);
      SliceLabel label = point.GetLabel();
      // percent is the point's magnitude as a fraction of the total; for example, 25 out of a
      // total of 200 gives 0.125.
      double percent = total != 0.0 ? Math.Abs(point.GetValue()) / total : 0.01;
      if (label.ShowsPercentage())
      {
        string percentFormat = "";
        labels[index, 0] = string.Format("EK", (object) percent);
        labels[index, 1] = CellRenderer3.FormatValue(A_1.GetWorkbook(), (object) percent, "", false);
        labels[index, 2] = (Convert.ToDouble(labels[index, 0].Substring(4, 15)) - 5.0 * Math.Pow(10.0, (double) (labels[index, 0].Length - 5))).ToString();
        labels = RoundLabelValue(index, labels, percentFormat.Length - 1);
        continue;
      }
      // An empty number format falls back to "0". Formats not ending in % store the raw fraction
      // in column 0.
      string numberFormat = label.GetNumberFormat() == "" ? "0" : label.GetNumberFormat();
      if (numberFormat.Substring(numberFormat.Length - 1, 1) != "%")
      {
        labels[index, 0] = percent.ToString();
        continue;
      }
      string digits = numberFormat.Substring(0, numberFormat.Length - 1);
      if (digits.Length == 1)
      {
        labels[index, 0] = string.Format("EK", (object) percent);
        labels[index, 1] = CellRenderer3.FormatValue(A_1.GetWorkbook(), (object) percent, numberFormat, label.IsSourceLinked());
        labels[index, 2] = (Convert.ToDouble(labels[index, 0].Substring(digits.Length + 3, 15)) - 5.0 * Math.Pow(10.0, (double) (labels[index, 0].Length - digits.Length - 4))).ToString();
        labels = RoundLabelValue(index, labels, digits.Length);
      }
      else if (digits.Length > 2)
      {
        labels[index, 0] = string.Format("EK", (object) percent);
        labels[index, 1] = CellRenderer3.FormatValue(A_1.GetWorkbook(), (object) percent, numberFormat, label.IsSourceLinked());
        labels[index, 2] = (Convert.ToDouble(labels[index, 0].Substring(digits.Length + 2, labels[index, 0].Length - digits.Length - 2)) - 5.0 * Math.Pow(10.0, (double) (labels[index, 0].Length - digits.Length - 3))).ToString();
        labels = RoundLabelValue(index, labels, digits.Length);
      }
    }

    for (int index = 0; index < points.Count; ++index)
    {
      DataPoint2 point = points.GetPoint(index);
      SliceLabel label = point.GetLabel();
      // A label is skipped only when it is hidden and the series has no data labels.
      if (!label.IsVisible() && A_3.GetDataLabels() == null)
        continue;
      double value = Convert.ToDouble(labels[index, 0]);
      sweepAngle = GetSweepAngle(point.GetValue(), total);
      // This is the mid angle of the slice in radians, measured counter-clockwise. For example, a
      // start of 90 with a sweep of 90 gives 45 degrees, which is π/4.
      double midAngle = (startAngle - sweepAngle / 2.0) * Math.PI / 180.0 % (2.0 * Math.PI);
      double explosion = point.GetExplosion() / 100f;
      // The anchor lies on the circle, pushed outward by the point's explosion fraction. Its y
      // offset is subtracted below because screen y grows downward.
      double offsetX = (1.0 + explosion) * radius * Math.Cos(midAngle);
      double offsetY = (1.0 + explosion) * radius * Math.Sin(midAngle);
      RectangleF labelBounds = label.Bounds;
      // The label bounds pass through the chart's MapRectangle before the text is drawn, and the
      // mapped bounds are also used for the leader line.
      A_1.MapRectangle(ref labelBounds);
      DrawCellText(A_0, A_1, seriesIndex, index, value, labelBounds, 0.0);
      label.AnchorPoint = new PointF((float) (centerX + offsetX), (float) (centerY - offsetY));
      // Leader lines are drawn only for best-fit labels, and only when the series enables them.
      if (A_3.HasLeaderLines() && label.GetPosition() == LabelPosition.BestFit)
        DrawLeaderLine(A_0, pieBounds, slicePaths, A_3.GetLeaderLineFormat(), labelBounds, label.AnchorPoint, leaderLength);
      // Moving clockwise by the sweep makes the next slice's mid angle start where this slice
      // ended.
      startAngle -= sweepAngle;
    }
  }
}
