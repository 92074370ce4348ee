/*
 * Computes pie and doughnut slice shapes and data label positions for one chart series.
 * RenderChart continues only for the series at index 0 in its axis group and chart type, then
 * chooses a routine by chart type. For a plain pie, RenderPieSlices walks the points three times
 * with the same running angle. The first pass builds slice paths and label arc records, the second
 * builds outline paths, and the third places visible labels and draws their outlines.
 * ArrangeLabels moves a label rectangle past the rectangles it overlaps.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

/// <summary>
/// 饼图呈示器
/// </summary>
internal partial struct PieLabelLayout {

    #region 常量定义

    /// <summary>
    /// Multiplies the pie radius to give the radius passed to DrawSliceOutline.
    /// </summary>
    private static float OutlineRadiusRatio;

    private static float DefaultOffset;

    #endregion

    /// <summary>
    /// 绘制饼图
    /// </summary>
    /// <param name="g"></param>
    /// <param name="plotAreaRect"></param>
    /// <param name="acts"></param>
    internal static void RenderChart(RenderContext3 g, System.Drawing.Rectangle plotAreaRect, ChartSeries2 acts) {
        ChartModel chart = acts.GetChart();
        IList seriesList = chart.GetBuilder().GetSeries(acts.GetAxisGroup(), new ChartType_Chart[] { acts.GetChartType() });
        int seriesIndex = chart.GetBuilder().GetSeriesIndex(acts, acts.GetAxisGroup(), new ChartType_Chart[] { acts.GetChartType() });
        // Calls for any later series of the same type return here; the doughnut branches receive
        // the whole seriesList rather than one series.
        if (seriesIndex != 0) {
            return;
        }
        switch (acts.GetChartType()) {
            case ChartType_Chart.PieBar:
                PlaceOutsideLabels(g, chart, plotAreaRect, acts);
                break;
            case ChartType_Chart.PiePie:
                DrawPieLabels(g, chart, plotAreaRect, acts);
                break;
            case ChartType_Chart.Pie:
                PreparePlotArea(g, chart, plotAreaRect, acts);
                RenderPieSlices(g, chart, plotAreaRect, acts);
                break;
            case ChartType_Chart.PieExploded:
                PreparePlotArea(g, chart, plotAreaRect, acts);
                DrawPieSlices(g, chart, plotAreaRect, acts);
                break;
            case ChartType_Chart.Doughnut:
                DrawDoughnutSeries(g, chart, plotAreaRect, seriesList);
                break;
            case ChartType_Chart.DoughnutExploded:
                DrawDoughnutRings(g, chart, plotAreaRect, seriesList);
                break;
        }
    }

    /// <summary>
    /// 绘制饼图扇区及数据标签
    /// </summary>
    /// <param name="g"></param>
    /// <param name="chart"></param>
    /// <param name="plotAreaRect"></param>
    /// <param name="acts"></param>
    private static void RenderPieSlices(RenderContext3 g, ChartModel chart, System.Drawing.Rectangle plotAreaRect, ChartSeries2 acts) {
        int seriesIndex = acts.GetIndex();
        double total = 0;
        DataPointCollection2 points = acts.GetPoints();
        ArrayList arcs = new ArrayList();
        for (int k = 0; k < points.Count; k++) {
            // Sums absolute values, so a negative point takes a slice sized by its magnitude.
            total += Math.Abs(points.GetItem(k).GetValue());
        }

        // X_ is the GDI+ start angle, measured clockwise from the 3 o'clock axis, and Y_ is the
        // same angle in the counterclockwise math convention; with a first slice angle of 0, X_ =
        // -90 and Y_ = 90, both pointing at 12 o'clock.
        double X_ = acts.GetFirstSliceAngle() - 90;

        double width_ = 0;

        double Y_ = 90 - acts.GetFirstSliceAngle();
        GraphicsPath piePath = new GraphicsPath();
        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++) {
            DataPoint point = points.GetDataPoint(pointIndex);
            width_ = GetSweepAngle(points.GetItem(pointIndex).GetValue(), total);
            if (point.GetExplosion() > 0) {
                // A zero sweep is replaced by 0.01 degrees so that each point still gets a pie
                // path.
                PlaceLabel(point, plotAreaRect, X_, (float)(width_ == 0 ? 0.01 : width_), Y_);
                GraphicsPath gp = new GraphicsPath();

                gp.AddPie(plotAreaRect, (float)X_, (float)(width_ == 0 ? 0.01 : width_));
                point.GetPieShape().SetPath(gp);

                piePath.AddPie(plotAreaRect, (float)X_, (float)(width_ == 0 ? 0.01 : width_));
                g.Restore();
            } else {
                GraphicsPath gp = new GraphicsPath();

                gp.AddPie(plotAreaRect, (float)X_, (float)(width_ == 0 ? 0.01 : width_));
                point.GetPieShape().SetPath(gp);

                piePath.AddPie(plotAreaRect, (float)X_, (float)(width_ == 0 ? 0.01 : width_));
            }
            DataLabel label = point.GetDataLabel();
            // Arcs are added in point order, so arcs[pointIndex] in the third pass refers to this
            // point's record.
            ArcSegment2 arc = new ArcSegment2(label.Bounds, plotAreaRect, X_, width_, true);
            arcs.Add(arc);
            X_ += width_;
            // X_ grows while Y_ shrinks by the same sweep, so the two angles keep pointing at the
            // same slice edge.
            Y_ -= width_;
        }

        // Receives the full arc list before the third pass reads any arc's adjusted bounds.
        ShapeListHelper.Start(arcs);
        // 计算出饼图圆的中心点,高度，宽度
        double centerX = plotAreaRect.X + plotAreaRect.Width / 2d;
        double centerY = plotAreaRect.Y + plotAreaRect.Height / 2d;
        double radius = plotAreaRect.Width / 2d;
        X_ = acts.GetFirstSliceAngle() - 90;
        width_ = 0;
        PointF arcStart = PointF.Empty;
        PointF arcEnd = PointF.Empty;
        PointF center = new PointF((float)centerX, (float)centerY);
        Y_ = 90 - acts.GetFirstSliceAngle();
        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++) {
            DataPoint point = points.GetDataPoint(pointIndex);
            width_ = GetSweepAngle(points.GetItem(pointIndex).GetValue(), total);
            if (pointIndex == 0) {
                // Only the first slice computes its start point; each later slice reuses the
                // previous arcEnd, which is carried over at the end of the loop, so neighbouring
                // outlines share an edge point.
                arcStart = PointOnCircle(centerX, centerY, Y_, radius);
            }
            arcEnd = PointOnCircle(centerX, centerY, Y_ - width_, radius);
            if (point.GetExplosion() > 0) {
                PlaceLabel(point, plotAreaRect, X_, (float)(width_ == 0 ? 0.01 : width_), Y_);
            }
            if (width_ == 0) {
                width_ = 0.01f;
            }
            GraphicsPath outline = new GraphicsPath();
            outline.AddLine(center, arcStart);
            outline.AddArc(plotAreaRect, (float)X_, (float)width_);
            // A single slice with a 360-degree sweep gets no closing radius line back to the
            // center.
            if (width_ != 360) {
                outline.AddLine(arcEnd, center);
            }
            point.GetOutlineShape().SetPath(outline);
            if (point.GetExplosion() > 0) {
                g.Restore();
            }
            X_ += width_;
            Y_ -= width_;
            arcStart = arcEnd;
        }

        // The third pass uses the math-convention angle again and subtracts each sweep. With a
        // first slice angle of 0 and a first sweep of 90, the mid angle is 45 degrees, which puts
        // the label at the upper right.
        X_ = 90 - acts.GetFirstSliceAngle();
        width_ = 0;
        float outlineRadius = (float)(radius * OutlineRadiusRatio);
        for (int pointIndex = 0; pointIndex < points.Count; pointIndex++) {
            DataPoint point = points.GetDataPoint(pointIndex);
            DataLabel label = point.GetDataLabel();
            if (!label.IsVisible()) {
                // A hidden label still advances the angle, so the labels after it stay on their
                // own slices.
                X_ -= GetSweepAngle(point.GetValue(), total);
                continue;
            }
            // When total is zero, the percent becomes 0.01 instead of dividing by zero.
            double percent = total == 0 ? 0.01 : Math.Abs(point.GetValue()) / total;
            width_ = GetSweepAngle(point.GetValue(), total);
            double midAngle = (X_ - width_ / 2d) * Math.PI / 180d % (Math.PI * 2);
            // Explosion is given in percent; a value of 25 places the label anchor at 1.25 times
            // the radius.
            double explosion = point.GetExplosion() / 100f;
            double offsetX = (1d + explosion) * radius * Math.Cos(midAngle);
            double offsetY = (1d + explosion) * radius * Math.Sin(midAngle);
            RectangleF labelRect = label.Bounds;
            bool adjusted = false;
            if (arcs[pointIndex] != null) {
                ArcSegment2 arc = arcs[pointIndex] as ArcSegment2;
                if (arc != null && arc.IsAdjusted()) {
                    adjusted = true;
                    labelRect = arc.GetAdjustedBounds();
                }
            }
            LayoutTextLines(g, chart, seriesIndex, pointIndex, percent, labelRect, 0d);
            // The Y offset is subtracted because screen Y grows downward while offsetY uses math
            // orientation.
            label.Position = new PointF((float)(centerX + offsetX), (float)(centerY - offsetY));
            if (acts.IsOutlineVisible()) {
                // No outline is drawn when the label has both a custom position and manual layout,
                // unless its arc was adjusted.
                if (!label.GetOptions().HasCustomPosition() || !label.GetOptions().IsManualLayout() || adjusted) {
                    DrawSliceOutline(g, acts.GetOutlineFormat(), piePath, labelRect, label.Position, outlineRadius);
                }
            }
            X_ -= width_;
        }
    }

    /// <summary>
    /// Even side values move the rectangle vertically and odd ones move it horizontally; the
    /// returned copy is offset past each rectangle it overlaps.
    /// </summary>
    private static System.Drawing.RectangleF ArrangeLabels(System.Collections.ArrayList labelRects, System.Drawing.RectangleF bounds, double angle, int side) {
        if (angle > 0) {
            // Maps a positive angle into the negative range, for example 30 becomes -330; an angle
            // of 0 is left unchanged.
            angle -= 360;
        }

        System.Drawing.RectangleF rect = new System.Drawing.RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        if (side % 2 == 0) {
            if ((angle < -90 && angle > -180) || (angle < -270 && angle > -360)) {
                // Reverse reorders the caller's list in place, so the caller sees the new order as
                // well.
                labelRects.Reverse();
            }
        }
        if (side % 2 == 1) {
            if ((angle < 0 && angle > -90) || (angle < -180 && angle > -270)) {
                labelRects.Reverse();
            }
        }

        foreach (System.Drawing.RectangleF other in labelRects) {
            // Each move changes rect, so every later rectangle in the list is checked against the
            // new position.
            if (other.IntersectsWith(rect)) {
                if (side % 2 == 0) {
                    // On even sides an angle in (-180, 0) pushes the label below the overlapped
                    // rectangle; -45, for example, moves it down.
                    if (angle < 0 && angle > -180) {
                        rect.Y = other.Y + other.Height;
                    } else {
                        rect.Y = other.Y - rect.Height;
                    }
                } else {
                    // On odd sides an angle in (-270, -90) pushes the label to the left of the
                    // overlapped rectangle, and any other angle pushes it to the right.
                    if (angle < -90 && angle > -270) {
                        rect.X = other.X - rect.Width;
                    } else {
                        rect.X = other.X + other.Width;
                    }
                }
            }
        }
        return rect;
    }
}
