/*
 * Computes screen geometry for 3D bar and cylinder charts and paints their shaded faces, and also
 * derives the value ratios and per-index sums used for stacked layouts. Each projection passes
 * ProjectPoint the value, twice the horizontal distance from the plot's center X, a depth offset,
 * and a quadrant code: 0 or 3 when the X lies at or left of the center, 1 or 2 when it lies right
 * of it. DrawSeriesBars builds eight box corners and hands them to DrawBox3D. DrawCylinder samples
 * two angle-keyed outlines and hands them to DrawCylinderFaces. Painting chooses a plain brush or
 * a darker shaded brush from the area's rotation and elevation.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;

internal partial struct BarLayout
{
    /// <summary>
    /// Fills the quadrilateral startPoints[0], endPoints[0], endPoints[1], startPoints[1], then
    /// strokes its four edges with the point's border pen. It fills with either the plain brush or
    /// a brush shaded by 0.6666667, depending on the area rotation and on where the end points lie.
    /// Each array must hold at least two points.
    /// </summary>
    private static void DrawShadedQuad(IGraphicsCanvas canvas, ChartArea area, DataPoint point, PointF[] startPoints, PointF[] endPoints)
    {
        // A null array or a null point draws nothing, because the fill, the border and the corner
        // coordinates all come from them.
        if ((startPoints != null) && (endPoints != null) && (point != null))
        {
            BrushFactory fill = point.GetFill();
            GraphicsPath path = new GraphicsPath();
            // The corners are added in this order so the outline runs start, end, end, start and
            // the polygon does not cross itself.
            path.AddPolygon(new PointF[]
            {
                startPoints[0],
                endPoints[0],
                endPoints[1],
                startPoints[1]
            });
            path.CloseAllFigures();
            // The plain brush is the default. It is kept for oblique rotations where
            // startPoints[1] and endPoints[1] share an X or a Y, because those cases never reach
            // the slope test below.
            Brush brush = fill.CreateBrush(path);
            // This branch handles every rotation except 0, 180 and 360. Those three are handled by
            // the comparison of end-point Y values further down.
            if (((area.GetRotation() != 0) &&
                (area.GetRotation() != 360)) &&
                (area.GetRotation() != 180))
            {
                // At 90 or 270 the choice depends only on vertical order: the face stays plain
                // when endPoints[0] lies lower on screen (larger Y in GDI+) than startPoints[0],
                // and is shaded otherwise.
                if ((area.GetRotation() == 90) ||
                    (area.GetRotation() == 270))
                {
                    if (endPoints[0].Y > startPoints[0].Y)
                    {
                        brush = fill.CreateBrush(path);
                    }
                    else
                    {
                        brush = fill.CreateShadedBrush(path, 0.6666667f);
                    }
                }
                else if ((startPoints[1].X != endPoints[1].X) &&
                    (startPoints[1].Y != endPoints[1].Y))
                {
                    float origin = 0f;
                    // Y is negated (origin minus Y) so that "up" is positive, which gives the line
                    // through startPoints[1] and endPoints[1] as y = slope*x + intercept. For
                    // example, with startPoints[1] = (0,10) and endPoints[1] = (10,0), slope =
                    // (-10 - 0)/(0 - 10) = 1 and intercept = 0 - 1*10 = -10.
                    float slope = (origin - startPoints[1].Y - (origin - endPoints[1].Y)) / (startPoints[1].X - endPoints[1].X);
                    float intercept = origin - endPoints[1].Y - slope * endPoints[1].X;
                    // pointY and lineY compare endPoints[0] with that line at the same X.
                    // Continuing the example, endPoints[0] = (5,-10) gives pointY = 10 and lineY =
                    // 5 - 10 = -5, so the point lies above the line.
                    float pointY = origin - endPoints[0].Y;
                    float lineY = slope * endPoints[0].X + intercept;
                    // For rotations strictly between 0 and 90, or strictly between 270 and 360,
                    // the face is shaded when endPoints[0] lies above the line and plain
                    // otherwise.
                    if (((((area.GetRotation() > 0) &&
                        (area.GetRotation() < 90)) ||
                        ((area.GetRotation() > 270) &&
                        (area.GetRotation() < 360)))))
                    {
                        if (pointY > lineY)
                        {
                            brush = fill.CreateShadedBrush(path, 0.6666667f);
                        }
                        else
                        {
                            brush = fill.CreateBrush(path);
                        }
                    }
                    else if (((((area.GetRotation() > 90) &&
                        (area.GetRotation() < 270)) &&
                        (pointY < lineY))))
                    {
                        brush = fill.CreateShadedBrush(path, 0.6666667f);
                    }
                    else
                    {
                        brush = fill.CreateBrush(path);
                    }
                }
            }
            else if (endPoints[1].Y > endPoints[0].Y)
            {
                if (((area.GetRotation() == 0) ||
                    (area.GetRotation() == 360)))
                {
                    brush = fill.CreateShadedBrush(path, 0.6666667f);
                }
                else
                {
                    brush = fill.CreateBrush(path);
                }
            }
            else if (((area.GetRotation() == 0) ||
                (area.GetRotation() == 360)))
            {
                brush = fill.CreateBrush(path);
            }
            else
            {
                brush = fill.CreateShadedBrush(path, 0.6666667f);
            }
            // The fill is painted before the edges so the border lines stay visible on top of it.
            canvas.FillPath(brush, path);
            Pen pen = point.GetBorder().CreatePen(path);
            canvas.DrawLineF(pen, startPoints[0], endPoints[0], -1, -1);
            canvas.DrawLineF(pen, endPoints[0], endPoints[1], -1, -1);
            canvas.DrawLineF(pen, endPoints[1], startPoints[1], -1, -1);
            canvas.DrawLineF(pen, startPoints[1], startPoints[0], -1, -1);
            // The brush and the pen are created inside this method, so they are disposed once the
            // drawing is done.
            brush.Dispose();
            pen.Dispose();
        }
    }

    // 计算轴标签所对应的后面的点  
    private static PointF ComputeLabelPosition(ChartArea area, float baseValue,
        float valueLength, float x, float barWidth, float barDepth, int categoryIndex,
        int categoryCount, bool above)
    {
        // Integer division maps the rotation to a 45-degree band. For example, rotation 100 gives
        // octant 2 and rotation 360 gives octant 8. An octant outside 0–8 matches no case and
        // leaves both offsets at zero.
        int octant = area.GetRotation() / 45;
        float offsetX = 0f;
        float offsetY = 0f;
        // The offsets move the anchor across the bar face and into its depth: a full barWidth in
        // octants 1–2, half of it in 0, 3, 4, 7 and 8, and none in 5–6. offsetY is half the depth
        // or the full depth, except in octants 0, 7 and 8, where it stays 0.
        switch (octant)
        {
            case 1:
                offsetX = barWidth;
                offsetY = barDepth / 2f;
                break;
            case 2:
                offsetX = barWidth;
                offsetY = barDepth / 2f;
                break;
            case 3:
                offsetX = barWidth / 2f;
                offsetY = barDepth;
                break;
            case 4:
                offsetX = barWidth / 2f;
                offsetY = barDepth;
                break;
            case 5:
                offsetX = 0f;
                offsetY = barDepth / 2f;
                break;
            case 6:
                offsetX = 0f;
                offsetY = barDepth / 2f;
                break;
            case 7:
                offsetX = barWidth / 2f;
                break;
            case 0:
            case 8:
                offsetX = barWidth / 2f;
                break;
        }
        float centerX = area.GetPlotArea().GetCenterX();
        // Only X is shifted here. offsetY is subtracted from or added to the depth term later,
        // depending on which half the category falls in.
        x += offsetX;
        PointF result;
        float horizontal, vertical;
        ChartAxis axis = area.GetCategoryAxis();
        // The gap is a percentage of the bar depth. For example, barDepth 6 with a gap depth of 50
        // gives 3.
        float gap = (barDepth * area.GetGapDepth()) / 100f;
        // The plot depth is split evenly per category. A categoryCount of zero divides by zero
        // here, giving a non-finite float.
        float step = area.GetPlotArea().GetDepth() / categoryCount;
        float middle = categoryCount / 2f;
        // A reversed axis mirrors the index as count + 1 - index. For example, with 4 categories,
        // index 1 becomes 4 and index 4 becomes 1.
        if (axis.IsReversed())
        {
            categoryIndex = categoryCount + 1 - categoryIndex;
        }
        // Only a non-reversed axis can take this first branch. With a reversed axis, every index
        // goes to the second formula.
        if (categoryIndex <= middle && !axis.IsReversed())
        {
            // Example: count 4 (middle 2), index 1, step 10, barDepth 6, gap 3, offsetY 3 gives
            // ((1*10) + 1.5 + 6 - 3) * 2 = 29.
            vertical = ((((middle - categoryIndex) * step) + (gap / 2) + barDepth) - offsetY) * 2;
            // The horizontal argument is twice the distance from the center X. Codes 0 and 1 are
            // used for this half, 3 and 2 for the other, with the lower code on the left.
            if (x <= centerX)
            {
                horizontal = 2 * (centerX - x);
                result = BarLayout.ProjectPoint(area, baseValue + valueLength, horizontal, vertical, 0);
            }
            else
            {
                horizontal = 2 * (x - centerX);
                result = BarLayout.ProjectPoint(area, baseValue + valueLength, horizontal, vertical, 1);
            }
        }
        else
        {
            // The signs are flipped relative to the first branch: the gap half and the bar depth
            // are subtracted and offsetY is added back. The result is still doubled.
            vertical = ((((categoryIndex - middle) * step) - (gap / 2) - barDepth) + offsetY) * 2;
            if (x <= centerX)
            {
                horizontal = 2 * (centerX - x);
                result = BarLayout.ProjectPoint(area, baseValue + valueLength, horizontal, vertical, 3);
            }
            else
            {
                horizontal = 2 * (x - centerX);
                result = BarLayout.ProjectPoint(area, baseValue + valueLength, horizontal, vertical, 2);
            }
        }
        // The label is moved one padding-based step off the bar: up (smaller Y) when above is
        // true, down otherwise.
        float shift = 2 * LabelFormatter.Padding + 1;
        if (above)
        {
            result.Y -= shift;
        }
        else
        {
            result.Y += shift;
        }
        return result;
    }

    // 进行叠加后排百分比计算
    internal static double ComputeValueRatio(DataPoint point)
    {
        // Returns how far the point's value falls short of the largest deviation on its side of
        // the axis cross value, as a fraction. For example, with cross 0, largest positive
        // deviation 50 and value 20, the result is (50 - 20)/50 = 0.6. A value equal to the
        // maximum gives 0.
        double maxPositive = 0.0;
        double maxNegative = 0.0;
        ChartAxis axis = point.GetChart().GetValueAxis();
        double crossValue = axis.GetCrossesAt();
        SeriesCollection seriesCollection = point.GetChart().GetSeriesCollection();
        seriesCollection.GetMaxPointCount();
        // Indexes run up to the Count of the point's owner, and every series is read at each
        // index. Null points returned for an index are skipped.
        for (int k = 0; k < point.GetOwner().Count; k++)
        {
            for (int j = 0; j < seriesCollection.Count; j++)
            {
                DataPoint other = seriesCollection.GetSeries(j).GetPoints().GetPoint(k);
                if (other != null)
                {
                    double value = other.GetValue();
                    // Values above the cross value update the largest positive distance, and
                    // values below update the largest negative distance. A value equal to the
                    // cross value updates neither.
                    if ((value > crossValue) && (maxPositive < (value - crossValue)))
                    {
                        maxPositive = value - crossValue;
                    }
                    if ((value < crossValue) && (maxNegative < (crossValue - value)))
                    {
                        maxNegative = crossValue - value;
                    }
                }
            }
        }
        // The side is chosen from the raw value, but the ratio uses the axis-clamped value.
        double clamped = axis.ClampValue(point.GetValue());
        if (point.GetValue() >= crossValue)
        {
            // A zero maximum on the value's side returns 1.0 instead of dividing by zero.
            if (!(maxPositive == 0.0))
            {
                return (maxPositive - (clamped - crossValue)) / maxPositive;
            }
            return 1.0;
        }
        // The negative side mirrors the positive one. For example, cross 0, largest negative
        // distance 40 and value -10 give (40 - 10)/40 = 0.75.
        if (!(maxNegative == 0.0))
        {
            return (maxNegative - (crossValue - clamped)) / maxNegative;
        }
        return 1.0;
    }

    // 计算非系列堆积的最大与最小值
    internal static void SumPositiveNegative(SeriesCollection seriesCollection, int index, out double positiveSum, out double negativeSum)
    {
        // Adds the values at one index across all series, keeping positives and negatives apart.
        // Values 3, -2, 5 and 0 give a positive sum of 8 and a negative sum of -2; zeros count
        // toward neither. An empty collection returns 0 for both.
        positiveSum = 0.0;
        negativeSum = 0.0;
        for (int i = 0; i < seriesCollection.Count; i++)
        {
            double value = seriesCollection.GetSeries(i).GetPoints().GetItem(index).GetNumericValue();
            if (value > 0.0)
            {
                positiveSum = positiveSum + value;
            }
            if (value < 0.0)
            {
                negativeSum = negativeSum + value;
            }
        }
    }

    //  系列堆积的最大与最小值
    internal static void FindMaxSums(SeriesCollection seriesCollection, int index, out double maxSum, out double minSum)
    {
        // Scans every point index up to the collection's maximum point count and keeps the largest
        // positive stack and the most negative one.
        maxSum = 0.0;
        minSum = 0.0;
        int pointCount = seriesCollection.GetMaxPointCount();
        for (int j = 0; j < pointCount; j++)
        {
            double positive;
            double negative;
            BarLayout.SumPositiveNegative(seriesCollection, j, out positive, out negative);
            // Both results start at zero, so maxSum is never below 0 and minSum is never above 0,
            // even when every stack lies on one side.
            if (positive > maxSum)
            {
                maxSum = positive;
            }
            if (negative < minSum)
            {
                minSum = negative;
            }
        }
    }

    /// <summary>
    /// Builds the eight projected corners of a box and passes them to DrawBox3D. Corners 0–3 form
    /// the base face at baseValue in order around the rectangle. Corners 4–7 repeat that order at
    /// the scaled end, shifted by height in Y. startScale and endScale shrink the width and depth
    /// of each face around its center.
    /// </summary>
    private static void DrawSeriesBars(IGraphicsCanvas canvas, DataPoint point, ChartArea area, float x, float width, float depth, float baseValue, float height, float endScale, float startScale)
    {
        PointF[] points = new PointF[8];
        float span;
        float centerX = area.GetPlotArea().GetCenterX();
        point.GetOwner().GetIndex();
        // On the first pass the second corner of each side goes to index 3; on the second pass it
        // goes to index 2. This keeps 0-1-2-3 in order around the face.
        int patternIndex = 3;
        PointF projected = PointF.Empty;
        // Each scaled width is centered in the slot. For example, width 20 and scale 0.5 give x +
        // 5 on the first pass and x + 5 + 10 = x + 15 on the second.
        float endX = x + ((width * (1f - endScale)) / 2f);
        float startX = x + ((width * (1f - startScale)) / 2f);
        // Two passes, one for each X edge of the face. Each pass projects one corner with the
        // front code pair (0 or 1) and one with the back code pair (3 or 2), at the scaled depth.
        for (int i = 0; i < 2; i++)
        {
            if (startX <= centerX)
            {
                span = 2 * (centerX - startX);
                points[i] = BarLayout.ProjectPoint(area, baseValue, span, depth * startScale, 0);
                points[i + patternIndex] = BarLayout.ProjectPoint(area, baseValue, span, depth * startScale, 3);
            }
            else
            {
                span = 2 * (startX - centerX);
                points[i] = BarLayout.ProjectPoint(area, baseValue, span, depth * startScale, 1);
                points[i + patternIndex] = BarLayout.ProjectPoint(area, baseValue, span, depth * startScale, 2);
            }
            if (endX <= centerX)
            {
                span = 2 * (centerX - endX);
                projected = BarLayout.ProjectPoint(area, baseValue, span, depth * endScale, 0);
                // End-face corners reuse the projection at baseValue and then add height to Y, so
                // the base face and the end face differ only vertically.
                points[i + 4].X = projected.X;
                points[i + 4].Y = projected.Y + height;
                projected = BarLayout.ProjectPoint(area, baseValue, span, depth * endScale, 3);
                points[(i + patternIndex) + 4].X = projected.X;
                points[(i + patternIndex) + 4].Y = projected.Y + height;
            }
            else
            {
                span = 2 * (endX - centerX);
                projected = BarLayout.ProjectPoint(area, baseValue, span, depth * endScale, 1);
                points[i + 4].X = projected.X;
                points[i + 4].Y = projected.Y + height;
                projected = BarLayout.ProjectPoint(area, baseValue, span, depth * endScale, 2);
                points[(i + patternIndex) + 4].X = projected.X;
                points[(i + patternIndex) + 4].Y = projected.Y + height;
            }
            // From the second pass on, the back corner goes to index i + 1, which is 2 (and 6 for
            // the end face).
            patternIndex = 1;
            // Each X moves across the scaled width it belongs to, so the start and end faces can
            // have different widths.
            startX += width * startScale;
            endX += width * endScale;
        }
        // The corner order built here is the order DrawBox3D uses to name its faces.
        BarLayout.DrawBox3D(canvas, area, point, points, height);
    }

    /// <summary>
    /// Paints a box from eight corners: 0–3 form one face and 4–7 the matching face, with i and i+4
    /// joined by a vertical edge. It outlines the box and fills two side faces chosen by rotation.
    /// It then caps the box according to elevation. A zero height is drawn as a single flat face.
    /// </summary>
    private static void DrawBox3D(IGraphicsCanvas canvas, ChartArea area, DataPoint point, PointF[] corners, float height)
    {
        BrushFactory fill = point.GetFill();
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddPolygon(corners);
        Pen borderPen = point.GetBorder().CreatePen(graphicsPath);
        // The base outline is always drawn, including for zero-height bars.
        canvas.DrawLineF(borderPen, corners[0], corners[1], -1, -1);
        canvas.DrawLineF(borderPen, corners[1], corners[2], -1, -1);
        canvas.DrawLineF(borderPen, corners[2], corners[3], -1, -1);
        canvas.DrawLineF(borderPen, corners[0], corners[3], -1, -1);
        // The second face and the four connecting edges are stroked only when the box has height.
        if (height != 0f)
        {
            canvas.DrawLineF(borderPen, corners[4], corners[5], -1, -1);
            canvas.DrawLineF(borderPen, corners[5], corners[6], -1, -1);
            canvas.DrawLineF(borderPen, corners[6], corners[7], -1, -1);
            canvas.DrawLineF(borderPen, corners[4], corners[7], -1, -1);
            canvas.DrawLineF(borderPen, corners[0], corners[4], -1, -1);
            canvas.DrawLineF(borderPen, corners[1], corners[5], -1, -1);
            canvas.DrawLineF(borderPen, corners[2], corners[6], -1, -1);
            canvas.DrawLineF(borderPen, corners[3], corners[7], -1, -1);
        }
        if (height != 0f)
        {
            // Each 45-degree band picks a plain front face and a side face shaded at 0.5. The
            // front/side pairs are: (45,90] 1265/0154, (90,135] 1265/2376, (135,180] 2376/1265,
            // (180,225] 2376/3047, (225,270] 3047/2376, (270,315] 3047/0154, (315,360) 0154/3047,
            // and ≤45 or exactly 360 0154/1265.
            if (((area.GetRotation() > 45) &&
                (area.GetRotation() <= 90)))
            {
                GraphicsPath frontPath = new GraphicsPath();
                frontPath.AddPolygon(new PointF[]
                            {
                                corners[1],
                                corners[2],
                                corners[6],
                                corners[5]
                            });
                Brush frontBrush = fill.CreateBrush(frontPath);
                // When the border pen is fully transparent, one vertical edge of the front face is
                // stroked with a pen built from the front fill, so that edge is painted in the
                // face's own fill.
                if (borderPen.Color.A == 0)
                {
                    using (Pen edgePen = new Pen(frontBrush))
                    {
                        canvas.DrawLineFloats(edgePen, corners[1].X, corners[1].Y, corners[5].X, corners[5].Y, -1, -1);
                    }
                }
                // The front face is filled before the side face, so the side face is painted over
                // any shared edge.
                canvas.FillPath(frontBrush, frontPath);
                frontBrush.Dispose();
                GraphicsPath sidePath = new GraphicsPath();
                sidePath.AddPolygon(new PointF[]
                            {
                                corners[0],
                                corners[1],
                                corners[5],
                                corners[4]
                            });
                // A factor of 0.5 makes side faces visibly different from the plain front face.
                Brush sideBrush = fill.CreateShadedBrush(sidePath, 0.5f);
                canvas.FillPath(sideBrush, sidePath);
                sideBrush.Dispose();
                // Outlines are redrawn over both filled faces only when the border pen is not
                // transparent, because the fills have covered the strokes drawn earlier.
                if (borderPen.Color.A != 0)
                {
                    canvas.DrawPathSimple(borderPen, frontPath);
                    canvas.DrawPathSimple(borderPen, sidePath);
                }
            }
            else if (((area.GetRotation() > 90) &&
                (area.GetRotation() <= 135)))
            {
                GraphicsPath frontPath = new GraphicsPath();
                frontPath.AddPolygon(new PointF[]
                            {
                                corners[1],
                                corners[2],
                                corners[6],
                                corners[5]
                            });
                Brush frontBrush = fill.CreateBrush(frontPath);
                if (borderPen.Color.A == 0)
                {
                    using (Pen edgePen = new Pen(frontBrush))
                    {
                        canvas.DrawLineFloats(edgePen, corners[2].X, corners[2].Y, corners[6].X, corners[6].Y, -1, -1);
                    }
                }
                canvas.FillPath(frontBrush, frontPath);
                frontBrush.Dispose();
                GraphicsPath sidePath = new GraphicsPath();
                sidePath.AddPolygon(new PointF[]
                            {
                                corners[2],
                                corners[3],
                                corners[7],
                                corners[6]
                            });
                Brush sideBrush = fill.CreateShadedBrush(sidePath, 0.5f);
                canvas.FillPath(sideBrush, sidePath);
                sideBrush.Dispose();
                if (borderPen.Color.A != 0)
                {
                    canvas.DrawPathSimple(borderPen, frontPath);
                    canvas.DrawPathSimple(borderPen, sidePath);
                }
            }
            else if (((area.GetRotation() > 135) &&
                (area.GetRotation() <= 180)))
            {
                GraphicsPath frontPath = new GraphicsPath();
                frontPath.AddPolygon(new PointF[]
                            {
                                corners[2],
                                corners[3],
                                corners[7],
                                corners[6]
                            });
                Brush frontBrush = fill.CreateBrush(frontPath);
                if (borderPen.Color.A == 0)
                {
                    using (Pen edgePen = new Pen(frontBrush))
                    {
                        canvas.DrawLineFloats(edgePen, corners[2].X, corners[2].Y, corners[6].X, corners[6].Y, -1, -1);
                    }
                }
                canvas.FillPath(frontBrush, frontPath);
                frontBrush.Dispose();
                GraphicsPath sidePath = new GraphicsPath();
                sidePath.AddPolygon(new PointF[]
                            {
                                corners[1],
                                corners[2],
                                corners[6],
                                corners[5]
                            });
                Brush sideBrush = fill.CreateShadedBrush(sidePath, 0.5f);
                canvas.FillPath(sideBrush, sidePath);
                sideBrush.Dispose();
                if (borderPen.Color.A != 0)
                {
                    canvas.DrawPathSimple(borderPen, frontPath);
                    canvas.DrawPathSimple(borderPen, sidePath);
                }
            }
            else if (((area.GetRotation() > 180) &&
                (area.GetRotation() <= 225)))
            {
                GraphicsPath frontPath = new GraphicsPath();
                frontPath.AddPolygon(new PointF[]
                            {
                                corners[2],
                                corners[3],
                                corners[7],
                                corners[6]
                            });
                Brush frontBrush = fill.CreateBrush(frontPath);
                if (borderPen.Color.A == 0)
                {
                    using (Pen edgePen = new Pen(frontBrush))
                    {
                        canvas.DrawLineFloats(edgePen, corners[3].X, corners[3].Y, corners[7].X, corners[7].Y, -1, -1);
                    }
                }
                canvas.FillPath(frontBrush, frontPath);
                frontBrush.Dispose();
                GraphicsPath sidePath = new GraphicsPath();
                sidePath.AddPolygon(new PointF[]
                            {
                                corners[3],
                                corners[0],
                                corners[4],
                                corners[7]
                            });
                Brush sideBrush = fill.CreateShadedBrush(sidePath, 0.5f);
                canvas.FillPath(sideBrush, sidePath);
                sideBrush.Dispose();
                if (borderPen.Color.A != 0)
                {
                    canvas.DrawPathSimple(borderPen, frontPath);
                    canvas.DrawPathSimple(borderPen, sidePath);
                }
            }
            else if (((area.GetRotation() > 225) &&
                (area.GetRotation() <= 270)))
            {
                GraphicsPath frontPath = new GraphicsPath();
                frontPath.AddPolygon(new PointF[]
                            {
                                corners[3],
                                corners[0],
                                corners[4],
                                corners[7]
                            });
                Brush frontBrush = fill.CreateBrush(frontPath);
                if (borderPen.Color.A == 0)
                {
                    using (Pen edgePen = new Pen(frontBrush))
                    {
                        canvas.DrawLineFloats(edgePen, corners[3].X, corners[3].Y, corners[7].X, corners[7].Y, -1, -1);
                    }
                }
                canvas.FillPath(frontBrush, frontPath);
                frontBrush.Dispose();
                GraphicsPath sidePath = new GraphicsPath();
                sidePath.AddPolygon(new PointF[]
                            {
                                corners[2],
                                corners[3],
                                corners[7],
                                corners[6]
                            });
                Brush sideBrush = fill.CreateShadedBrush(sidePath, 0.5f);
                canvas.FillPath(sideBrush, sidePath);
                sideBrush.Dispose();
                if (borderPen.Color.A != 0)
                {
                    canvas.DrawPathSimple(borderPen, frontPath);
                    canvas.DrawPathSimple(borderPen, sidePath);
                }
            }
            else if (((area.GetRotation() > 270) &&
                (area.GetRotation() <= 315)))
            {
                GraphicsPath frontPath = new GraphicsPath();
                frontPath.AddPolygon(new PointF[]
                            {
                                corners[3],
                                corners[0],
                                corners[4],
                                corners[7]
                            });
                Brush frontBrush = fill.CreateBrush(frontPath);
                if (borderPen.Color.A == 0)
                {
                    using (Pen edgePen = new Pen(frontBrush))
                    {
                        canvas.DrawLineFloats(edgePen, corners[0].X, corners[0].Y, corners[4].X, corners[4].Y, -1, -1);
                    }
                }
                canvas.FillPath(frontBrush, frontPath);
                frontBrush.Dispose();
                GraphicsPath sidePath = new GraphicsPath();
                sidePath.AddPolygon(new PointF[]
                            {
                                corners[0],
                                corners[1],
                                corners[5],
                                corners[4]
                            });
                Brush sideBrush = fill.CreateShadedBrush(sidePath, 0.5f);
                canvas.FillPath(sideBrush, sidePath);
                sideBrush.Dispose();
                if (borderPen.Color.A != 0)
                {
                    canvas.DrawPathSimple(borderPen, frontPath);
                    canvas.DrawPathSimple(borderPen, sidePath);
                }
            }
            else if (((area.GetRotation() > 315) &&
                (area.GetRotation() < 360)))
            {
                GraphicsPath frontPath = new GraphicsPath();
                frontPath.AddPolygon(new PointF[]
                            {
                                corners[0],
                                corners[1],
                                corners[5],
                                corners[4]
                            });
                Brush frontBrush = fill.CreateBrush(frontPath);
                if (borderPen.Color.A == 0)
                {
                    using (Pen edgePen = new Pen(frontBrush))
                    {
                        canvas.DrawLineFloats(edgePen, corners[0].X, corners[0].Y, corners[4].X, corners[4].Y, -1, -1);
                    }
                }
                canvas.FillPath(frontBrush, frontPath);
                frontBrush.Dispose();
                GraphicsPath sidePath = new GraphicsPath();
                sidePath.AddPolygon(new PointF[]
                            {
                                corners[3],
                                corners[0],
                                corners[4],
                                corners[7]
                            });
                Brush sideBrush = fill.CreateShadedBrush(sidePath, 0.5f);
                canvas.FillPath(sideBrush, sidePath);
                sideBrush.Dispose();
                if (borderPen.Color.A != 0)
                {
                    canvas.DrawPathSimple(borderPen, frontPath);
                    canvas.DrawPathSimple(borderPen, sidePath);
                }
            }
            else if ((area.GetRotation() <= 45) ||
                (area.GetRotation() == 360))
            {
                GraphicsPath frontPath = new GraphicsPath();
                frontPath.AddPolygon(new PointF[]
                            {
                                corners[0],
                                corners[1],
                                corners[5],
                                corners[4]
                            });
                Brush frontBrush = fill.CreateBrush(frontPath);
                if (borderPen.Color.A == 0)
                {
                    using (Pen edgePen = new Pen(frontBrush))
                    {
                        canvas.DrawLineFloats(edgePen, corners[1].X, corners[1].Y, corners[5].X, corners[5].Y, -1, -1);
                    }
                }
                canvas.FillPath(frontBrush, frontPath);
                frontBrush.Dispose();
                GraphicsPath sidePath = new GraphicsPath();
                sidePath.AddPolygon(new PointF[]
                            {
                                corners[1],
                                corners[2],
                                corners[6],
                                corners[5]
                            });
                Brush sideBrush = fill.CreateShadedBrush(sidePath, 0.5f);
                canvas.FillPath(sideBrush, sidePath);
                sideBrush.Dispose();
                if (borderPen.Color.A != 0)
                {
                    canvas.DrawPathSimple(borderPen, frontPath);
                    canvas.DrawPathSimple(borderPen, sidePath);
                }
            }
            // A positive elevation caps the box with a face shaded at 0.6666667: the 4–7 face when
            // height is zero or negative, and the 0–3 face when it is positive. An elevation of
            // exactly 0 draws no cap.
            if (area.GetElevation() > 0)
            {
                if (height <= 0f)
                {
                    GraphicsPath topPath = new GraphicsPath();
                    topPath.AddPolygon(new PointF[]
                                {
                                    corners[4],
                                    corners[5],
                                    corners[6],
                                    corners[7]
                                });
                    fill.FillShaded(topPath, 0.6666667f);
                    point.GetBorder().DrawPath(topPath);
                }
                else
                {
                    GraphicsPath topPath = new GraphicsPath();
                    topPath.AddPolygon(new PointF[]
                                {
                                    corners[0],
                                    corners[1],
                                    corners[2],
                                    corners[3]
                                });
                    fill.FillShaded(topPath, 0.6666667f);
                    point.GetBorder().DrawPath(topPath);
                }
            }
            else if (area.GetElevation() < 0)
            {
                // A negative elevation chooses the opposite face from the positive case for the
                // same height sign, and uses the darker factor 0.33333334.
                if (height <= 0f)
                {
                    GraphicsPath topPath = new GraphicsPath();
                    topPath.AddPolygon(new PointF[]
                                {
                                    corners[0],
                                    corners[1],
                                    corners[2],
                                    corners[3]
                                });
                    fill.FillShaded(topPath, 0.33333334f);
                    point.GetBorder().DrawPath(topPath);
                }
                else
                {
                    GraphicsPath topPath = new GraphicsPath();
                    topPath.AddPolygon(new PointF[]
                                {
                                    corners[4],
                                    corners[5],
                                    corners[6],
                                    corners[7]
                                });
                    fill.FillShaded(topPath, 0.33333334f);
                    point.GetBorder().DrawPath(topPath);
                }
            }
        }
        else
        {
            // With zero height only the 0–3 face exists. It is shaded at 0.6666667 for positive
            // elevation and at 0.33333334 otherwise, which includes an elevation of 0.
            GraphicsPath topPath = new GraphicsPath();
            topPath.AddPolygon(new PointF[]
                    {
                        corners[0],
                        corners[1],
                        corners[2],
                        corners[3]
                    });
            if (area.GetElevation() > 0)
            {
                fill.FillShaded(topPath, 0.6666667f);
            }
            else
            {
                fill.FillShaded(topPath, 0.33333334f);
            }
            point.GetBorder().DrawPath(topPath);
        }
        // The border pen is created at the top of the method for every height, so it is released
        // on every path.
        if (borderPen != null)
        {
            borderPen.Dispose();
        }
    }

    /// <summary>
    /// Projects the start and end outlines of a cylinder into two Hashtables keyed by whole-degree
    /// angle, then passes them with the height to DrawCylinderFaces. Each sample's X comes from the
    /// cosine of the angle across the scaled width, and its depth offset from the sine of the angle
    /// times the radius.
    /// </summary>
    private static void DrawCylinder(IGraphicsCanvas canvas, DataPoint point, ChartArea area, float x, float width, float radius, float baseValue, float height, float endScale, float startScale)
    {
        float span;
        float centerX = area.GetPlotArea().GetCenterX();
        Hashtable startPoints = new Hashtable();
        Hashtable endPoints = new Hashtable();
        float middleX = x + (width / 2f);
        // i runs from 0 to 180 inclusive. Each sample fills key i with the back code (3 or 2) and
        // key 360 - i with the front code (0 or 1), so keys 0–360 are all covered.
        for (int i = 0; i <= 0xb4; i++)
        {
            double radians = (i * 3.1415926535897931) / 180.0;
            // Example: for i = 60, cos is 0.5, so with width 20 and startScale 1 the X is middleX
            // + 5, and the depth offset is radius * 0.866.
            float offset = (float)(radius * Math.Sin(radians));
            float pointX = (float)(middleX + (((width * startScale) / 2f) * Math.Cos(radians)));
            if (pointX <= centerX)
            {
                span = 2 * (centerX - pointX);
                // The ContainsKey checks prevent a duplicate-key exception at i = 180, where 360 -
                // i and i are both 180. The front-code point added first is the one kept.
                if (!startPoints.ContainsKey(360 - i))
                {
                    startPoints.Add(360 - i, BarLayout.ProjectPoint(area, baseValue, span, offset * startScale, 0));
                }
                if (!startPoints.ContainsKey(i))
                {
                    startPoints.Add(i, BarLayout.ProjectPoint(area, baseValue, span, offset * startScale, 3));
                }
            }
            else
            {
                span = 2 * (pointX - centerX);
                if (!startPoints.ContainsKey(360 - i))
                {
                    startPoints.Add(360 - i, BarLayout.ProjectPoint(area, baseValue, span, offset * startScale, 1));
                }
                if (!startPoints.ContainsKey(i))
                {
                    startPoints.Add(i, BarLayout.ProjectPoint(area, baseValue, span, offset * startScale, 2));
                }
            }
            // The end outline uses the same angles with endScale applied to both width and depth.
            pointX = (float)(middleX + (((width * endScale) / 2f) * Math.Cos(radians)));
            if (pointX <= centerX)
            {
                span = 2 * (centerX - pointX);
                if (!endPoints.ContainsKey(360 - i))
                {
                    PointF projected = BarLayout.ProjectPoint(area, baseValue, span, offset * endScale, 0);
                    // As with the box corners, the end outline is the projection at baseValue
                    // shifted down by height in Y.
                    projected.Y += height;
                    endPoints.Add(360 - i, projected);
                }
                if (!endPoints.ContainsKey(i))
                {
                    PointF projected = BarLayout.ProjectPoint(area, baseValue, span, offset * endScale, 3);
                    projected.Y += height;
                    endPoints.Add(i, projected);
                }
            }
            else
            {
                span = 2 * (pointX - centerX);
                if (!endPoints.ContainsKey(360 - i))
                {
                    PointF projected = BarLayout.ProjectPoint(area, baseValue, span, offset * endScale, 1);
                    projected.Y += height;
                    endPoints.Add(360 - i, projected);
                }
                if (!endPoints.ContainsKey(i))
                {
                    PointF projected = BarLayout.ProjectPoint(area, baseValue, span, offset * endScale, 2);
                    projected.Y += height;
                    endPoints.Add(i, projected);
                }
            }
        }
        // Both tables use the same angle keys, so each start point can be paired with the end
        // point at the same angle.
        BarLayout.DrawCylinderFaces(canvas, point, startPoints, endPoints, height);
    }

    /// <summary>
    /// Projects the single start-outline point at the given angle, using the same quadrant rules as
    /// DrawCylinder. Angles from 180 to 360 get the front codes 0 or 1, matching the 360 - i keys
    /// there; other angles get 3 or 2.
    /// </summary>
    private static PointF ComputeEllipsePoint(IGraphicsCanvas canvas, DataPoint point, ChartArea area, float x, float width, float radius, float baseValue, float height, float endScale, float startScale, double angle)
    {
        float span;
        float centerX = area.GetPlotArea().GetCenterX();
        float middleX = x + (width / 2f);
        double radians = (angle * 3.1415926535897931) / 180.0;
        // The radius argument is replaced by half the width times the sine of the angle, so the
        // depth offset becomes negative between 180 and 360. For example, angle 270 gives radius =
        // -width/2, and cos 270 = 0 puts X at middleX.
        radius = (float)((width / 2f) * Math.Sin(radians));
        float pointX = (float)(middleX + ((width / 2f) * Math.Cos(radians)));
        // Unlike DrawCylinder, the X here uses the full half-width without startScale. Only the
        // depth offset is scaled.
        if (pointX <= centerX)
        {
            span = 2 * (centerX - pointX);
            if ((angle >= 180.0) && (angle <= 360.0))
            {
                return BarLayout.ProjectPoint(area, baseValue, span, radius * startScale, 0);
            }
            return BarLayout.ProjectPoint(area, baseValue, span, radius * startScale, 3);
        }
        span = 2 * (pointX - centerX);
        if ((angle >= 180.0) && (angle <= 360.0))
        {
            return BarLayout.ProjectPoint(area, baseValue, span, radius * startScale, 1);
        }
        return BarLayout.ProjectPoint(area, baseValue, span, radius * startScale, 2);
    }

}
