/*
 * Builds the slice outlines and label positions for plain and exploded doughnut charts, drawing
 * one concentric ring per series with the first series innermost, and shrinks the plot rectangle
 * before drawing. Both doughnut methods make two passes over the same series: the first builds a
 * closed ring-sector GraphicsPath for each nonzero point and stores it as that point's fill and
 * hit geometry. The second pass measures each label and centres it on the middle of its slice. The
 * layout then arranges the label unless its position is manual and locked, and the paragraph is
 * formatted there. The exploded variant reduces the radius to make room and pushes each slice of
 * the outermost ring out along its bisector. ApplyChartInset changes the bounds by reference and
 * acts only on visible series in an auto-laid-out plot area.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using Spire.Presentation.Converter;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;
using Spire.Presentation.Converter.Cells.Charts.Interface.NonEnums;
using Spire.Presentation.Converter.Cells.Charts.Objects.Other;
using Spire.Presentation.Converter.Cells.Charts.Objects.Standard2007;
using Spire.Presentation.Converter.Common;
using Spire.Presentation.Converter.Common.GeometryFigures;
internal partial struct PieChartRenderer
{
  /// <summary>
  /// Both passes derive angles from the same totals and starting angle, so any change to how slices
  /// are sized must be made in both loops or labels will drift off their slices.
  /// </summary>
  private static void DrawDoughnutSeries(RenderContext2 context, ChartModel2 chart, Rectangle bounds, IList seriesList)
  {
    ChartSeries3 firstSeries = (ChartSeries3) seriesList[0];
    int firstSliceAngle = firstSeries.GetFirstSliceAngle();
    int holeSize = firstSeries.GetHoleSize();
    // The radius comes from the width alone; height only moves the centre. Example: width 200 with
    // hole size 50 gives outer radius 100 and hole radius 50, and with two series each ring is 25
    // wide.
    double outerRadius = (double) bounds.Width / 2.0;
    double holeRadius = outerRadius * (double) holeSize / 100.0;
    double ringWidth = (outerRadius - holeRadius) / (double) seriesList.Count;
    double centerX = (double) bounds.X + (double) bounds.Width / 2.0;
    double centerY = (double) bounds.Y + (double) bounds.Height / 2.0;
    // The rectangle starts as the bounds and is inset by the ring band on every side, so it
    // becomes the hole's bounding box; 200x200 at (0,0) becomes (50,50,100,100).
    RectangleF innerRect = new RectangleF((float) bounds.X, (float) bounds.Y, (float) bounds.Width, (float) bounds.Height);
    innerRect.X += (float) (outerRadius - holeRadius);
    innerRect.Y += (float) (outerRadius - holeRadius);
    innerRect.Width -= 2f * (float) (outerRadius - holeRadius);
    innerRect.Height -= 2f * (float) (outerRadius - holeRadius);
    double radius = holeRadius;
    // Series are laid out from the hole outward, so series 0 is the innermost ring.
    for (int ringIndex = 0; ringIndex < seriesList.Count; ++ringIndex)
    {
      ChartSeries3 series = (ChartSeries3) seriesList[ringIndex];
      series.GetIndex();
      double total = 0.0;
      PointCollection points = series.GetPoints();
      // The total sums absolute values, so a negative value counts toward the total by its
      // magnitude.
      for (int index = 0; index < points.Count; ++index)
        total += Math.Abs(points.GetItem(index).GetValue());
      // Angles follow GDI+ arcs, in degrees clockwise from the positive x axis, so subtracting 90
      // moves angle zero to twelve o'clock.
      double startAngle = (double) firstSliceAngle - 90.0;
      double sweepAngle = 0.0;
      for (int pointIndex = 0; pointIndex < points.Count; ++pointIndex)
      {
        DataPoint3 dataPoint = points.GetDataPoint(pointIndex);
        // A zero value produces no path and does not advance the start angle.
        if (points.GetItem(pointIndex).GetValue() == 0.0)
          continue;
        sweepAngle = ComputeSweepAngle(points.GetItem(pointIndex).GetValue(), total);
        // A zero sweep is raised to 0.001 degrees so the path still gets an arc.
        if (sweepAngle == 0.0)
          sweepAngle = 0.001;
        // The figure is built as an inner arc, then the radial edge at the end angle, then
        // reversed so it runs from the outer end back along the inner arc. The radial edge at the
        // start angle and the outer arc are then added, and filling closes the last gap back to
        // the first point.
        GraphicsPath path = new GraphicsPath();
        RectangleF rect = MathHelper.Normalize(innerRect);
        path.AddArc(rect, (float) startAngle, (float) sweepAngle);
        // Subtracting from 360 turns clockwise screen degrees into counter-clockwise math angles,
        // and y is subtracted because screen y grows downward. Example: start -90 and sweep 90
        // give 360 degrees, a point straight right of centre, the three o'clock end of a quarter
        // slice from the top.
        double rad = (360.0 - startAngle - sweepAngle) * Math.PI / 180.0;
        double x = centerX + radius * Math.Cos(rad);
        double y = centerY - radius * Math.Sin(rad);
        PointF point1 = new PointF((float) x, (float) y);
        x = centerX + (radius + ringWidth) * Math.Cos(rad);
        y = centerY - (radius + ringWidth) * Math.Sin(rad);
        PointF point2 = new PointF((float) x, (float) y);
        path.AddLine(point1, point2);
        path.Reverse();
        rad = (360.0 - startAngle) * Math.PI / 180.0;
        x = centerX + radius * Math.Cos(rad);
        y = centerY - radius * Math.Sin(rad);
        PointF point3 = new PointF((float) x, (float) y);
        x = centerX + (radius + ringWidth) * Math.Cos(rad);
        y = centerY - (radius + ringWidth) * Math.Sin(rad);
        PointF point4 = new PointF((float) x, (float) y);
        path.AddLine(point3, point4);
        // The outer arc uses the inner rectangle grown by one ring width on every side, matching
        // radius + ringWidth used for the radial edges.
        RectangleF outerRect = MathHelper.Normalize(innerRect);
        outerRect.X -= (float) ringWidth;
        outerRect.Y -= (float) ringWidth;
        outerRect.Width += 2f * (float) ringWidth;
        outerRect.Height += 2f * (float) ringWidth;
        path.AddArc(outerRect, (float) startAngle, (float) sweepAngle);
        // One path object is given to both the fill and the hit geometry.
        dataPoint.GetFillGeometry().SetPath(path);
        dataPoint.GetHitGeometry().SetPath(path);
        startAngle += sweepAngle;
      }
      // Growing the radius and rectangle makes this ring's outer edge the next series' inner edge.
      radius += ringWidth;
      innerRect.X -= (float) ringWidth;
      innerRect.Y -= (float) ringWidth;
      innerRect.Width += 2f * (float) ringWidth;
      innerRect.Height += 2f * (float) ringWidth;
    }
    float textScale = chart.GetTextScale();
    for (int ringIndex = 0; ringIndex < seriesList.Count; ++ringIndex)
    {
      ChartSeries3 series = (ChartSeries3) seriesList[ringIndex];
      int seriesIndex = series.GetIndex();
      PointCollection points = series.GetPoints();
      double startAngle = (double) firstSliceAngle - 90.0;
      double sweepAngle = 0.0;
      double total = 0.0;
      for (int index = 0; index < points.Count; ++index)
        total += Math.Abs(points.GetItem(index).GetValue());
      // Labels sit on the centre line of their ring: with hole 50 and ring width 25, ring 1 labels
      // are at 50 + 25 + 12.5 = 87.5.
      radius = holeRadius + (double) ringIndex * ringWidth + ringWidth / 2.0;
      for (int pointIndex = 0; pointIndex < points.Count; ++pointIndex)
      {
        if (points.GetItem(pointIndex).GetValue() == 0.0)
          continue;
        ChartElement dataLabel = points.GetDataPoint(pointIndex).GetDataLabel();
        float maxWidth;
        // Labels not anchored inside may wrap at 20% of the plot width, and inside labels at
        // 17.5%.
        if (!dataLabel.GetLayout().GetAnchor().IsInside())
          maxWidth = chart.GetPlotWidth() * 0.2f;
        else
          maxWidth = chart.GetPlotWidth() * 0.175f;
        double percentage;
        if (total == 0.0)
          percentage = 0.01;
        else
          percentage = Math.Abs(points.GetItem(pointIndex).GetValue()) / total;
        SizeF labelSize = MeasureFormattedText(context, chart.GetTextFormat(), seriesIndex, pointIndex, percentage, maxWidth, textScale, 0.0);
        // The sweep is recomputed here without the 0.001 floor, which only matters for where the
        // label's bisector falls.
        sweepAngle = ComputeSweepAngle(points.GetItem(pointIndex).GetValue(), total);
        double midAngle = (360.0 - startAngle - sweepAngle / 2.0) * Math.PI / 180.0;
        double labelX = centerX + radius * Math.Cos(midAngle);
        double labelY = centerY - radius * Math.Sin(midAngle);
        // The label's top-left is shifted back by half its size so the label is centred on the
        // slice midpoint.
        labelX -= labelSize.Width / 2f;
        labelY -= labelSize.Height / 2f;
        // The layout is consulted unless the label is both manually positioned and locked; in that
        // case the centred coordinates are used as is.
        if (!dataLabel.GetLayout().HasManualPosition() || !dataLabel.GetLayout().IsPositionLocked())
        {
          // The requested bounds are rounded to whole units, and only the arranged X and Y are
          // read back, so the measured size is kept.
          dataLabel.GetLayout().RequestedBounds = new Rectangle(MathHelper.RoundToInt(labelX), MathHelper.RoundToInt(labelY), MathHelper.RoundToInt(labelSize.Width), MathHelper.RoundToInt(labelSize.Height));
          dataLabel.GetLayout().Arrange();
          labelX = dataLabel.GetLayout().ArrangedBounds.X;
          labelY = dataLabel.GetLayout().ArrangedBounds.Y;
        }
        RectangleF labelRect = new RectangleF((float) labelX, (float) labelY, labelSize.Width, labelSize.Height);
        FormatParagraph(context, chart, seriesIndex, pointIndex, percentage, labelRect, 0.0);
        startAngle += sweepAngle;
      }
    }
  }

  /// <summary>
  /// Ring geometry and labels follow the same two passes as DrawDoughnutSeries, but the outermost
  /// ring's slices are offset from the centre.
  /// </summary>
  private static void DrawDoughnutRing(RenderContext2 context, ChartModel2 chart, Rectangle bounds, IList seriesList)
  {
    // This default fraction of the radius is used unless the first point format of the first
    // series sets an explosion.
    double explosion = 0.15000000596046448;
    ChartSeries3 firstSeries = (ChartSeries3) seriesList[0];
    // A set explosion is a percentage scaled by 0.6; for example 25 becomes 0.15 and 50 becomes
    // 0.3.
    if (firstSeries.GetPointFormats().GetItem(0).GetExplosion() != 0)
      explosion = firstSeries.GetPointFormats().GetItem(0).GetExplosion() / 100f * 0.6f;
    int firstSliceAngle = firstSeries.GetFirstSliceAngle();
    int holeSize = firstSeries.GetHoleSize();
    double radius = (double) bounds.Width / 2.0;
    // The radius shrinks by the offset so shifted slices stay inside the bounds: width 200 with
    // fraction 0.15 gives offset 15, radius 85 and, at 50% hole size, hole radius 42.5.
    double explosionOffset = explosion * radius;
    radius -= explosionOffset;
    double holeRadius = radius * (double) holeSize / 100.0;
    double ringWidth = (radius - holeRadius) / (double) seriesList.Count;
    double centerX = (double) bounds.X + (double) bounds.Width / 2.0;
    double centerY = (double) bounds.Y + (double) bounds.Height / 2.0;
    double ringRadius = holeRadius;
    // The hole rectangle is built from the centre and hole radius rather than by insetting the
    // bounds, because the radius no longer equals half the width.
    RectangleF innerRect = RectangleF.Empty;
    innerRect.X = (float) (centerX - ringRadius);
    innerRect.Y = (float) (centerY - ringRadius);
    innerRect.Width = (float) (2.0 * ringRadius);
    innerRect.Height = (float) (2.0 * ringRadius);
    for (int ringIndex = 0; ringIndex < seriesList.Count; ++ringIndex)
    {
      ChartSeries3 series = (ChartSeries3) seriesList[ringIndex];
      series.GetIndex();
      double total = 0.0;
      PointCollection points = series.GetPoints();
      for (int index = 0; index < points.Count; ++index)
        total += Math.Abs(points.GetItem(index).GetValue());
      double startAngle = (double) firstSliceAngle - 90.0;
      double sweepAngle = 0.0;
      for (int pointIndex = 0; pointIndex < points.Count; ++pointIndex)
      {
        DataPoint3 dataPoint = points.GetDataPoint(pointIndex);
        if (points.GetItem(pointIndex).GetValue() == 0.0)
          continue;
        sweepAngle = ComputeSweepAngle(points.GetItem(pointIndex).GetValue(), total);
        if (sweepAngle == 0.0)
          sweepAngle = 0.001;
        // Only the outermost ring is exploded. Each of its slices moves the centre by the offset
        // along that slice's bisector, and the rectangle is rebuilt around the moved centre at the
        // ring's inner radius.
        if (ringIndex == seriesList.Count - 1)
        {
          double offsetAngle = (360.0 - startAngle - sweepAngle / 2.0) * Math.PI / 180.0;
          double offsetX = explosionOffset * Math.Cos(offsetAngle);
          double offsetY = explosionOffset * Math.Sin(offsetAngle);
          centerX = (double) bounds.X + (double) bounds.Width / 2.0 + offsetX;
          centerY = (double) bounds.Y + (double) bounds.Height / 2.0 - offsetY;
          innerRect.X = (float) (centerX - ringRadius);
          innerRect.Y = (float) (centerY - ringRadius);
          innerRect.Width = (float) (2.0 * ringRadius);
          innerRect.Height = (float) (2.0 * ringRadius);
        }
        GraphicsPath path = new GraphicsPath();
        RectangleF rect = MathHelper.Normalize(innerRect);
        path.AddArc(rect, (float) startAngle, (float) sweepAngle);
        double rad = (360.0 - startAngle - sweepAngle) * Math.PI / 180.0;
        double x = centerX + ringRadius * Math.Cos(rad);
        double y = centerY - ringRadius * Math.Sin(rad);
        PointF point1 = new PointF((float) x, (float) y);
        x = centerX + (ringRadius + ringWidth) * Math.Cos(rad);
        y = centerY - (ringRadius + ringWidth) * Math.Sin(rad);
        PointF point2 = new PointF((float) x, (float) y);
        path.AddLine(point1, point2);
        path.Reverse();
        rad = (360.0 - startAngle) * Math.PI / 180.0;
        x = centerX + ringRadius * Math.Cos(rad);
        y = centerY - ringRadius * Math.Sin(rad);
        PointF point3 = new PointF((float) x, (float) y);
        x = centerX + (ringRadius + ringWidth) * Math.Cos(rad);
        y = centerY - (ringRadius + ringWidth) * Math.Sin(rad);
        PointF point4 = new PointF((float) x, (float) y);
        path.AddLine(point3, point4);
        // The outer arc rectangle is derived from the possibly shifted inner rectangle, so both
        // arcs move together.
        RectangleF baseRect = MathHelper.Normalize(innerRect);
        baseRect.X -= (float) ringWidth;
        baseRect.Y -= (float) ringWidth;
        baseRect.Width += 2f * (float) ringWidth;
        baseRect.Height += 2f * (float) ringWidth;
        path.AddArc(baseRect, (float) startAngle, (float) sweepAngle);
        dataPoint.GetFillGeometry().SetPath(path);
        dataPoint.GetHitGeometry().SetPath(path);
        startAngle += sweepAngle;
      }
      ringRadius += ringWidth;
      innerRect.X -= (float) ringWidth;
      innerRect.Y -= (float) ringWidth;
      innerRect.Width += 2f * (float) ringWidth;
      innerRect.Height += 2f * (float) ringWidth;
    }
    // The centre is reset because slices of the outermost ring left it shifted.
    centerX = (double) bounds.X + (double) bounds.Width / 2.0;
    centerY = (double) bounds.Y + (double) bounds.Height / 2.0;
    float textScale = chart.GetTextScale();
    for (int ringIndex = 0; ringIndex < seriesList.Count; ++ringIndex)
    {
      ChartSeries3 series = (ChartSeries3) seriesList[ringIndex];
      int seriesIndex = series.GetIndex();
      PointCollection points = series.GetPoints();
      double startAngle = (double) firstSliceAngle - 90.0;
      double sweepAngle = 0.0;
      double total = 0.0;
      for (int index = 0; index < points.Count; ++index)
        total += Math.Abs(points.GetItem(index).GetValue());
      ringRadius = holeRadius + (double) ringIndex * ringWidth + ringWidth / 2.0;
      for (int pointIndex = 0; pointIndex < points.Count; ++pointIndex)
      {
        if (points.GetItem(pointIndex).GetValue() == 0.0)
          continue;
        ChartElement dataLabel = points.GetDataPoint(pointIndex).GetDataLabel();
        float maxWidth;
        if (!dataLabel.GetLayout().GetAnchor().IsInside())
          maxWidth = chart.GetPlotWidth() * 0.2f;
        else
          maxWidth = chart.GetPlotWidth() * 0.175f;
        double percentage;
        if (total == 0.0)
          percentage = 0.01;
        else
          percentage = Math.Abs(points.GetItem(pointIndex).GetValue()) / total;
        SizeF labelSize = MeasureFormattedText(context, chart.GetTextFormat(), seriesIndex, pointIndex, percentage, maxWidth, textScale, 0.0);
        sweepAngle = ComputeSweepAngle(points.GetItem(pointIndex).GetValue(), total);
        // Labels of the outermost ring get the same bisector shift as their slices so they stay on
        // the moved slices. Inner-ring labels use the reset centre.
        if (ringIndex == seriesList.Count - 1)
        {
          double offsetAngle = (360.0 - startAngle - sweepAngle / 2.0) * Math.PI / 180.0;
          double offsetX = explosionOffset * Math.Cos(offsetAngle);
          double offsetY = explosionOffset * Math.Sin(offsetAngle);
          centerX = (double) bounds.X + (double) bounds.Width / 2.0 + offsetX;
          centerY = (double) bounds.Y + (double) bounds.Height / 2.0 - offsetY;
        }
        double labelAngle = (360.0 - startAngle - sweepAngle / 2.0) * Math.PI / 180.0;
        double labelX = centerX + ringRadius * Math.Cos(labelAngle);
        double labelY = centerY - ringRadius * Math.Sin(labelAngle);
        labelX -= labelSize.Width / 2f;
        labelY -= labelSize.Height / 2f;
        if (!dataLabel.GetLayout().HasManualPosition() || !dataLabel.GetLayout().IsPositionLocked())
        {
          dataLabel.GetLayout().RequestedBounds = new Rectangle(MathHelper.RoundToInt(labelX), MathHelper.RoundToInt(labelY), MathHelper.RoundToInt(labelSize.Width), MathHelper.RoundToInt(labelSize.Height));
          dataLabel.GetLayout().Arrange();
          labelX = dataLabel.GetLayout().ArrangedBounds.X;
          labelY = dataLabel.GetLayout().ArrangedBounds.Y;
        }
        RectangleF labelRect = new RectangleF((float) labelX, (float) labelY, labelSize.Width, labelSize.Height);
        FormatParagraph(context, chart, seriesIndex, pointIndex, percentage, labelRect, 0.0);
        startAngle += sweepAngle;
      }
    }
  }

  /// <summary>
  /// The bounds are changed in place. A fixed margin is always taken first, followed by a
  /// proportional inset when labels need room, and a final minimum-size clamp.
  /// </summary>
  internal static void ApplyChartInset(ChartModel2 chart, ref Rectangle bounds, ChartSeries3 series)
  {
    // Empty or negative bounds and hidden series leave the bounds untouched.
    if (bounds.Width <= 0 || bounds.Height <= 0 || !series.IsVisible())
      return;
    // A manually laid-out plot area keeps the bounds exactly as given.
    if (!chart.GetPlotArea().IsAutoLayout())
      return;
    int margin = 4;
    bounds.X += margin;
    bounds.Y += margin;
    bounds.Width -= 2 * margin;
    bounds.Height -= 2 * margin;
    bool shrinkForLabels = false;
    // Doughnuts shrink whenever labels exist. Other chart types shrink only for labels at
    // OutsideEnd or Default.
    if (series.GetChartType() == ChartType_Chart.Doughnut || series.GetChartType() == ChartType_Chart.DoughnutExploded)
    {
      if (series.HasDataLabels())
        shrinkForLabels = true;
    }
    else if (series.HasDataLabels())
    {
      if (series.GetDataLabels().GetPosition() == LabelPosition.OutsideEnd || series.GetDataLabels().GetPosition() == LabelPosition.Default)
        shrinkForLabels = true;
    }
    if (shrinkForLabels)
    {
      // The inset is 7% of the smaller side on each side. Example: 400x300 after the margin gives
      // 21, leaving 358x258.
      int size = bounds.Width;
      if (bounds.Width > bounds.Height)
        size = bounds.Height;
      int offset = MathHelper.ToInt((float) size / 100f * 7f);
      bounds.X += offset;
      bounds.Y += offset;
      bounds.Width -= 2 * offset;
      bounds.Height -= 2 * offset;
    }
    // Width and height are clamped to at least 10, but X and Y stay where the insets moved them.
    int minSize = 10;
    if (bounds.Width < minSize)
      bounds.Width = minSize;
    if (bounds.Height < minSize)
      bounds.Height = minSize;
  }
}
