/*
 * Lays out and draws stacked branch shapes for a chart, one row of edge points per category slot.
 * A curved category label position hands the whole job to BuildCurveLayout. Otherwise a base row
 * at baseLine comes first, then one row per series, lifted by the summed absolute values of that
 * series and every earlier one, or by that sum as a percent of the category total. Each row
 * becomes the lower neighbour of the next series, so labels sit midway between the two. The rows
 * and each series' last non-blank point go to DrawSegments, then the label list goes to
 * ChartLayout2.PositionLabels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

internal partial struct BranchRenderer
{
    internal static void DrawBranches(
        RenderContext2 context,
        ChartModel4 chart,
        float baseLine,
        double curveFactor,
        int pointCount,
        bool isPercent
        )
    {
        // With fewer than two points there is no branch to draw, so nothing is laid out.
        if (pointCount < 2)
            return;

        SeriesCollection seriesCollection = chart.GetSeriesCollection();
        ChartSeries2 valueAxis = chart.GetValueAxis();
        ChartSeries2 categoryAxis = chart.GetCategoryAxis();

        if (categoryAxis.GetLabelPosition() == LabelPosition2.Curved)
        {
            BuildCurveLayout(context, chart, baseLine, curveFactor, isPercent);
            return;
        }

        float widthRatio = chart.GetWidthPercent() / 100f;
        float gapRatio = chart.GetGapPercent() / 100f;
        var plotArea = chart.GetPlotArea();
        float valueRange = (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum());

        // zeroLine is the pixel Y of value zero; unreversed, with min -50, max 150 (range 200),
        // top 0 and height 400, it is 150/200*400 = 300.
        float zeroLine;
        if (valueAxis.IsReversed())
            zeroLine = (float)plotArea.Bottom() - (float)valueAxis.GetMaximum() / valueRange * plotArea.Height();
        else
            zeroLine = (float)(plotArea.Bottom() - plotArea.Height()) + (float)valueAxis.GetMaximum() / valueRange * plotArea.Height();

        ArrayList labels = new ArrayList();
        bool centered = categoryAxis.IsBetweenCategories() || chart.IsCategoryCentered();

        // Centered points sit mid-slot and need one slot each; edge-aligned points need one gap
        // fewer, so width 300 with 4 points gives 3 slots of 100 and x at 0, 100, 200, 300 from
        // the left.
        int slotCount = centered ? pointCount : pointCount - 1;
        if (slotCount == 0)
            slotCount = 1;

        float slotWidth = plotArea.Width() / slotCount;
        // With slotWidth 100, width 80% and gap 25%, branchWidth is 100*0.8/1.25 = 64.
        float branchWidth = slotWidth * widthRatio / (1f + gapRatio);

        ArrayList rows = new ArrayList();
        ArrayList baseRow = new ArrayList();
        // The base row is the lower neighbour for the first series' labels.
        for (int k = 0; k < pointCount; k++)
        {
            float x = plotArea.Left() + slotWidth * k;
            if (centered)
                x += slotWidth / 2f;
            PointF[] edge = ComputeEdgePoints(chart, x, branchWidth, baseLine, context);
            baseRow.Add(edge);
        }
        rows.Add(baseRow);

        IList seriesList = seriesCollection.ToList();
        DataPoint3[] lastPoints = new DataPoint3[seriesList.Count];
        ArrayList previousRow = null;

        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            ChartModel3 series = (ChartModel3)seriesList[seriesIndex];
            int seriesId = series.GetIndex();
            DataPointCollection2 points = series.GetPoints();
            ArrayList row = new ArrayList();
            if (seriesIndex == 0)
                previousRow = baseRow;

            for (int k = 0; k < pointCount; k++)
            {
                float x = plotArea.Left() + slotWidth * k;
                if (centered)
                    x += slotWidth / 2f;

                // A reversed category axis reads points right to left while x still advances left
                // to right.
                int pointIndex = categoryAxis.IsReversed() ? pointCount - 1 - k : k;
                DataPoint3 point = points.GetAt(pointIndex);
                double stacked = 0d;
                double total = 0d;

                // A null or blank point leaves stacked at 0, so its edge falls on the zero line;
                // lower series count whenever their point is not null.
                if (point != null && !point.IsBlank())
                {
                    lastPoints[seriesIndex] = point;
                    stacked = Math.Abs(point.GetValue());
                    for (int below = 0; below < seriesIndex; below++)
                    {
                        DataPoint3 belowPoint = ((ChartModel3)seriesList[below]).GetPoints().GetAt(pointIndex);
                        if (belowPoint != null)
                            stacked += Math.Abs(belowPoint.GetValue());
                    }
                }

                // The total covers every series at this index, later ones included, for the
                // percent case.
                for (int other = 0; other < seriesList.Count; other++)
                {
                    DataPoint3 otherPoint = ((ChartModel3)seriesList[other]).GetPoints().GetAt(pointIndex);
                    if (otherPoint != null)
                        total += Math.Abs(otherPoint.GetValue());
                }

                float offset;
                if (isPercent)
                {
                    // A zero total means a zero stacked value; a unit divisor keeps the shape
                    // on the zero line and the row aligned by index.
                    if (total == 0d)
                        total = 1d;
                    // With stacked 30, total 120, an axis range of 100 and height 400, this gives
                    // 25 percent and 100 pixels.
                    offset = (float)stacked * 100f / (float)total / valueRange * plotArea.Height();
                }
                else
                {
                    offset = (float)stacked / valueRange * plotArea.Height();
                }
                if (valueAxis.IsReversed())
                    offset = -offset;

                // The edge is added before the blank check so row positions stay aligned with k.
                PointF[] edge = ComputeEdgePoints(chart, x, branchWidth, zeroLine - offset, context);
                row.Add(edge);

                if (point == null || point.IsBlank())
                    continue;

                // Rotation picks which edge point, index 0 or 1, labels use.
                bool frontSide = chart.GetRotation() < 90 || chart.GetRotation() >= 270;

                if (!series.HideLabels() && previousRow.Count > k)
                {
                    PointF[] lower = (PointF[])previousRow[k];
                    int side = frontSide ? 0 : 1;
                    PointF labelPoint = new PointF(0f, 0f);
                    labelPoint.X = edge[side].X;
                    labelPoint.Y = (lower[side].Y + edge[side].Y) / 2f;
                    labels.Add(new object[] { seriesId, pointIndex, labelPoint });
                }

                // The extra label, with point index 0, sits at the mean of two middle points on
                // this row and the row below: indices 1 and 2 for four points, and 1 and 3 for
                // five. A blank last point skips it.
                if (k == pointCount - 1)
                {
                    PointF[] rowLeft = (PointF[])row[Math.Max(pointCount / 2 - 1, 0)];
                    PointF[] rowRight = (PointF[])row[pointCount / 2];
                    PointF[] previousLeft = (PointF[])previousRow[Math.Max(pointCount / 2 - 1, 0)];
                    PointF[] previousRight = (PointF[])previousRow[pointCount / 2];
                    if (pointCount % 2 != 0 && pointCount > 1)
                    {
                        rowRight = (PointF[])row[pointCount / 2 + 1];
                        previousRight = (PointF[])previousRow[pointCount / 2 + 1];
                    }

                    int side = frontSide ? 0 : 1;
                    PointF center = new PointF(0f, 0f);
                    center.X = (rowLeft[side].X + previousLeft[side].X + rowRight[side].X + previousRight[side].X) / 4f;
                    center.Y = (rowLeft[side].Y + previousLeft[side].Y + rowRight[side].Y + previousRight[side].Y) / 4f;
                    labels.Add(new object[] { seriesId, 0, center });
                }
            }

            rows.Add(row);
            // This row is the lower neighbour for the next series.
            previousRow = row;
        }

        // Segments are drawn before labels are positioned.
        DrawSegments(context, chart, lastPoints, rows);
        ChartLayout2.PositionLabels(context, chart, labels);
    }
}
