/*
 * Renders area-chart series in two ways. RenderSeries handles the 3D path: for each series it
 * projects a base face and a top face per category, collects label anchors, and passes the faces
 * to SubdivideSegments and the anchors to Painter.DrawLabels. The faces and labels lists are
 * cleared after each series, so every call receives only one series' data. DrawFilledBand and
 * DrawStackedBands handle flat bands of PointF from the caller's bands list. Each band is filled
 * down to a baseline, or in the stacked case down to the band beneath it. The stacked variant also
 * appends label anchors to a list the caller supplies.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Drawing;
using System.Drawing.Drawing2D;


using System.Runtime.CompilerServices;

internal partial struct AreaChartLayout {
    /// <summary>
    /// Every band is painted with the same series' fill and line. Each band is an ArrayList of
    /// PointF and is closed against the horizontal line at baseY.
    /// </summary>
    private static void DrawFilledBand(RenderContext2 context, ChartSeries2 series, IList bands, float baseY, bool drawDropLines, ChartDataLabels dropLineFormat) {
        for (int bandIndex = 0; bandIndex < bands.Count; bandIndex++) {
            ArrayList band = (ArrayList)bands[bandIndex];
            // A band needs at least two points to enclose an area; shorter bands are skipped
            // without drawing anything.
            if (band.Count < 2) {
                continue;
            }
            // The path follows the points left to right. At the last point it drops to baseY, runs
            // back along the baseline to the first point's X, and climbs back to the first point.
            GraphicsPath graphicsPath = new GraphicsPath();
            PointF first = (PointF)band[0];
            for (int i = 0; i < band.Count; i++) {
                PointF current = (PointF)band[i];
                if (i + 1 >= band.Count) {
                    graphicsPath.AddLine(current, new PointF(current.X, baseY));
                    graphicsPath.AddLine(new PointF(current.X, baseY), new PointF(first.X, baseY));
                    graphicsPath.AddLine(new PointF(first.X, baseY), first);
                } else {
                    PointF next = (PointF)band[i + 1];
                    graphicsPath.AddLine(current, next);
                }
            }
            // This array holds the band points followed by their baseline projections in reverse
            // order. It is used only to measure bounds for the brush; the path itself is what gets
            // painted.
            PointF[] outline = new PointF[2 * band.Count];
            for (int i = 0; i < band.Count; i++) {
                PointF point = (PointF)band[i];
                outline[i] = point;
                outline[outline.Length - 1 - i] = new PointF(point.X, baseY);
            }
            RectangleF bounds = GetPointsBounds(outline);
            // The area is filled first and then stroked with the series line, so the outline stays
            // visible on top of the fill.
            System.Drawing.Brush oBrush = BrushFactory.CreateBrush(series.GetFill(), bounds);
            context.PaintPath(oBrush, graphicsPath);
            context.PaintPath(LineDrawer.CreatePen(series.GetLine()), graphicsPath);
        }
        if (drawDropLines) {
            for (int bandIndex = 0; bandIndex < bands.Count; bandIndex++) {
                ArrayList band = (ArrayList)bands[bandIndex];
                // Drop lines skip the first and last points, which already sit on the path's
                // vertical edges; bands with fewer than three points get none.
                for (int i = 1; i < band.Count - 1; i++) {
                    PointF point = (PointF)band[i];
                    LineDrawer.DrawLine(context, point.X, point.Y, point.X, baseY, dropLineFormat);
                }
            }
        }
    }
    /// <summary>
    /// The series at each index in seriesList belongs to the band at the same index in bands. Band
    /// i is closed against band i-1, and band 0 is closed against baseY.
    /// </summary>
    private static void DrawStackedBands(RenderContext2 context, IList seriesList, IList bands, float baseY, bool drawDropLines, ChartDataLabels dropLineFormat, ArrayList labels, ValueAxis valueAxis) {
        // Bands are painted from the last one down to index 0, so each lower band's fill and
        // outline are drawn after the band above it.
        for (int bandIndex = bands.Count - 1; bandIndex >= 0; bandIndex--) {
            ArrayList band = (ArrayList)bands[bandIndex];
            ChartSeries2 series = (ChartSeries2)seriesList[bandIndex];
            ArrayList lowerBand = null;
            // The lower band is looked up before the length check, but it is only used once the
            // current band has passed that check.
            if (bandIndex > 0) {
                lowerBand = (ArrayList)bands[bandIndex - 1];
            }
            if (band.Count < 2) {
                continue;
            }
            PointF first = (PointF)band[0];
            // A vertical edge is drawn at the band's first point, from the point down to baseY,
            // using the series line format.
            LineDrawer.DrawLine(context, first.X, first.Y, first.X, baseY, series.GetLine());
            PointF[] outline = new PointF[2 * band.Count];
            for (int i = 0; i < band.Count; i++) {
                PointF point = (PointF)band[i];
                outline[i] = point;
                if (lowerBand != null) {
                    // Indexing the lower band by i requires it to hold at least as many points as
                    // the current band.
                    outline[outline.Length - 1 - i] = (PointF)lowerBand[i];
                } else {
                    outline[outline.Length - 1 - i] = new PointF(point.X, baseY);
                }
                // Each label entry holds the series index, the point index, a position halfway
                // between this point and the matching lower edge, and the value axis. For example,
                // a top at Y 40 over a lower edge at Y 100 puts the label at Y 70.
                labels.Add(new object[]
                {
                    series.GetIndex(),
                    i,
                    new PointF(point.X, (point.Y + outline[outline.Length - 1 - i].Y)/2f),
                    valueAxis
                });
            }
            RectangleF bounds = GetPointsBounds(outline);
            System.Drawing.Brush oBrush = BrushFactory.CreateBrush(series.GetFill(), bounds);
            // The outline runs along the top points and then back along the lower edge, forming
            // one closed polygon without a separate closing step.
            context.FillPolygon(oBrush, outline);
            context.DrawPolygon(LineDrawer.CreatePen(series.GetLine()), outline);
        }
        if (drawDropLines) {
            for (int bandIndex = 0; bandIndex < bands.Count; bandIndex++) {
                ArrayList band = (ArrayList)bands[bandIndex];
                for (int i = 1; i < band.Count - 1; i++) {
                    PointF point = (PointF)band[i];
                    LineDrawer.DrawLine(context, point.X, point.Y, point.X, baseY, dropLineFormat);
                }
            }
        }
    }
    /// <summary>
    /// With fewer than two categories nothing is drawn. This also guarantees that divisions below
    /// is at least 1.
    /// </summary>
    internal static void RenderSeries(RenderContext2 context, ChartModel2 source, float offset, double crossValue, int categoryCount) {
        if (categoryCount < 2) {
            return;
        }
        ChartSeriesCollection seriesCollection = source.GetSeries();
        ValueAxis valueAxis = source.GetValueAxis();
        ValueAxis categoryAxis = source.GetCategoryAxis();
        // A category axis on the left is rendered entirely by DrawBranch.
        if (categoryAxis.GetPosition() == AxisPosition.Left) {
            DrawBranch(context, source, offset, crossValue);
            return;
        }
        float gapWidth = source.GetGapWidth()/100f;
        float gapDepth = source.GetGapDepth()/100f;
        ArrayList labels = new ArrayList();
        // Either the category axis or the chart model can turn on crossBetween.
        bool crossBetween = categoryAxis.IsCrossBetween() ? true : source.IsCrossBetween();
        // With crossBetween, points sit at the centres of categoryCount slots; otherwise they sit
        // on the edges of categoryCount-1 intervals. For a 400-wide plot with 5 categories, that
        // gives 80 per slot with x = left + 80*c + 40, or 100 per interval with x = left + 100*c.
        int divisions = crossBetween ? categoryCount : categoryCount - 1;
        float categoryWidth = source.GetPlotArea().GetWidth()/divisions;
        // Example: a categoryWidth of 80, a gap width of 150 (1.5) and a gap depth of 100 (1) give
        // a depth of 80*1.5/2 = 60.
        float depth = categoryWidth * gapWidth / (1f + gapDepth);
        ArrayList faces = new ArrayList();
        IList sortedSeries = seriesCollection.GetSortedCopy();
        double rotation = source.GetRotation();

        // The rotation quadrant picks the order in which series and categories are drawn; later
        // drawing paints over earlier drawing. A rotation outside 0 to 360 matches neither branch
        // and draws nothing.
        if ((rotation >= 0 && rotation < 90) || (rotation >= 180 && rotation < 270)) {
            for (int seriesNumber = 0; seriesNumber < sortedSeries.Count; seriesNumber++) {
                // Below 180 degrees the series run from last to first. At 180 or above the index
                // flips back to first-to-last, and a reversed series axis flips it once more.
                int seriesIndex = sortedSeries.Count - 1 - seriesNumber;
                if (rotation >= 180) {
                    seriesIndex = sortedSeries.Count - 1 - seriesIndex;
                }
                if (source.GetSeriesAxis().IsReversed()) {
                    seriesIndex = sortedSeries.Count - 1 - seriesIndex;
                }
                ChartSeries2 series = (ChartSeries2)sortedSeries[seriesIndex];
                int order = series.GetIndex();
                DataPointList points = series.GetDataPoints();
                DataPoint2 lastPoint = null;
                for (int categoryNumber = 0; categoryNumber < categoryCount; categoryNumber++) {
                    int category = categoryNumber;
                    // From 180 degrees up in this branch, categories are visited from right to
                    // left.
                    if (rotation >= 180) {
                        category = categoryCount - 1 - category;
                    }
                    float x = categoryWidth * category;
                    x = source.GetPlotArea().GetLeft() + x;
                    if (crossBetween) {
                        x += categoryWidth / 2f;
                    }
                    // A reversed category axis keeps the x position but reads the data point from
                    // the opposite end.
                    int pointIndex = category;
                    if (categoryAxis.IsReversed()) {
                        pointIndex = categoryCount - 1 - category;
                    }
                    DataPoint2 point = points.GetAt(pointIndex);
                    // Missing or blank points are drawn at value 0. lastPoint records the last
                    // non-blank point seen in the series.
                    double value = 0d;
                    if (point != null && !point.IsBlank()) {
                        value = point.GetValue();
                        lastPoint = point;
                    }
                    // The height is the distance from the cross value scaled to the plot height.
                    // For example, crossValue 0, value 25, an axis from 0 to 100 and a plot height
                    // of 200 give (0-25)/100*200 = -50.
                    float height = (float)(crossValue - value)/(float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())*source.GetPlotArea().GetHeight();
                    if (valueAxis.IsReversed()) {
                        height = -height;
                    }
                    // Each category contributes a base face at height 0 and a top face at the
                    // computed height. The series index plus one and the series count are passed
                    // through to the projection.
                    PointF[] baseFace = Painter.ProjectFace(context, source, offset, 0f, x, depth, order + 1, sortedSeries.Count);
                    faces.Add(baseFace);
                    PointF[] topFace = Painter.ProjectFace(context, source, offset, height, x, depth, order + 1, sortedSeries.Count);
                    faces.Add(topFace);
                    // A null entry after the face pair marks a missing or blank category, and such
                    // a category gets no label.
                    if (point == null || point.IsBlank()) {
                        faces.Add(null);
                        continue;
                    }
                    // Corner 0 is used for rotations below 90 or from 270 up, and corner 1
                    // otherwise. The label sits midway between that corner of the base face and
                    // the same corner of the top face.
                    int corner = (rotation < 90 || rotation >= 270) ? 0 : 1;
                    PointF labelPoint = new PointF((baseFace[corner].X + topFace[corner].X)/2f, (baseFace[corner].Y + topFace[corner].Y)/2f);
                    labels.Add(new object[]
                    {
                        order,
                        pointIndex,
                        labelPoint
                    });
                }
                // Faces and labels are consumed and cleared once per series, before the next
                // series begins.
                SubdivideSegments(context, source, lastPoint, faces);
                faces.Clear();
                Painter.DrawLabels(context, source, labels);
                labels.Clear();
            }
        } else if ((rotation >= 90 && rotation < 180) || (rotation >= 270 && rotation < 360)) {
            for (int seriesNumber = 0; seriesNumber < sortedSeries.Count; seriesNumber++) {
                // In this branch, series run first to last below 270 degrees and are reversed from
                // 270 up. A reversed series axis flips the order again.
                int seriesIndex = seriesNumber;
                if (rotation >= 270) {
                    seriesIndex = sortedSeries.Count - 1 - seriesIndex;
                }
                if (source.GetSeriesAxis().IsReversed()) {
                    seriesIndex = sortedSeries.Count - 1 - seriesIndex;
                }
                ChartSeries2 series = (ChartSeries2)sortedSeries[seriesIndex];
                int order = series.GetIndex();
                DataPointList points = series.GetDataPoints();
                DataPoint2 lastPoint = null;
                for (int categoryNumber = 0; categoryNumber < categoryCount; categoryNumber++) {
                    int category = categoryNumber;
                    if (rotation >= 270) {
                        category = categoryCount - 1 - category;
                    }
                    float x = categoryWidth * category;
                    x = source.GetPlotArea().GetLeft() + x;
                    if (crossBetween) {
                        x += categoryWidth / 2f;
                    }
                    int pointIndex = category;
                    if (categoryAxis.IsReversed()) {
                        pointIndex = categoryCount - 1 - category;
                    }
                    DataPoint2 point = points.GetAt(pointIndex);
                    // Here a blank point that is not null keeps its own GetValue result, rather
                    // than 0. Only non-blank points update lastPoint.
                    double value = point != null ? point.GetValue() : 0d;
                    if (point != null && !point.IsBlank()) {
                        value = point.GetValue();
                        lastPoint = point;
                    }
                    float height = (float)(crossValue - value)/(float)(valueAxis.GetMaximum() - valueAxis.GetMinimum())*source.GetPlotArea().GetHeight();
                    if (valueAxis.IsReversed()) {
                        height = -height;
                    }
                    PointF[] baseFace = Painter.ProjectFace(context, source, offset, 0f, x, depth, order + 1, sortedSeries.Count);
                    faces.Add(baseFace);
                    PointF[] topFace = Painter.ProjectFace(context, source, offset, height, x, depth, order + 1, sortedSeries.Count);
                    faces.Add(topFace);
                    if (point == null || point.IsBlank()) {
                        faces.Add(null);
                        continue;
                    }
                    int corner = (rotation < 90 || rotation >= 270) ? 0 : 1;
                    PointF labelPoint = new PointF((baseFace[corner].X + topFace[corner].X)/2f, (baseFace[corner].Y + topFace[corner].Y)/2f);
                    labels.Add(new object[]
                    {
                        order,
                        pointIndex,
                        labelPoint
                    });
                }
                SubdivideSegments(context, source, lastPoint, faces);
                faces.Clear();
                Painter.DrawLabels(context, source, labels);
                labels.Clear();
            }
        }
    }
}
