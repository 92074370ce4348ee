/*
 * Draws each point list as a filled band whose top edge is that list's points and whose bottom
 * edge is the previous list's points, or the baseline for the first list. It also queues label
 * anchor positions and can add vertical drop lines to the baseline. Drawing is clipped to the plot
 * area, and the graphics state is saved first and restored at the end. ContainsValue is a separate
 * linear search over boxed ints.
 */
#region Imports

using System;
using System.Collections;
using System.Collections.Generic;

#endregion

internal partial struct BarChartLayout
{
    /// <summary>
    /// Each entry is unboxed to int, so a non-int entry throws InvalidCastException; an empty list
    /// returns false.
    /// </summary>
    private static bool ContainsValue(int value, ArrayList values)
    {
        for (int index = 0; index < values.Count; index++)
        {
            if ((int)values[index] == value)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// pointLists and seriesList are parallel by index. Every lower list must have at least as many
    /// points as the list above it.
    /// </summary>
    private static void DrawConnectors(RenderContext context, System.Collections.IList seriesList, System.Collections.IList pointLists, float baseline, bool drawDropLines, ValueList dropLineFormat, System.Collections.ArrayList labelAnchors, AxisRange axisRange, System.Drawing.Rectangle plotArea)
    {
        System.Collections.ArrayList points;
        ChartData series;
        System.Collections.ArrayList lowerPoints;

        System.Drawing.PointF[] polygon;
        System.Drawing.PointF point;

        System.Drawing.PointF middleRight, middleLeft, labelPoint, middle;

        System.Drawing.Brush fillBrush;

        System.Collections.ArrayList dropPoints;
        // The clip starts one pixel below the plot top and is one pixel taller; for example, a
        // plot of (0,10,100,50) gives a clip of (0,11,100,51).
        System.Drawing.Rectangle clip = new System.Drawing.Rectangle(plotArea.X, plotArea.Y + 1, plotArea.Width, plotArea.Height + 1);
        // The Save/Restore pair undoes the clip change, but an exception thrown before Restore
        // leaves the clip altered.
        System.Drawing.Drawing2D.GraphicsState state = context.Save();
        context.ResetClip();
        context.SetClip(clip);
        // Bands are drawn from the last list to the first, so lower bands paint over the edges of
        // bands already drawn above them.
        for (int seriesIndex = pointLists.Count - 1; seriesIndex >= 0; seriesIndex--)
        {
            points = (System.Collections.ArrayList)pointLists[seriesIndex];
            series = (ChartData)seriesList[seriesIndex];
            lowerPoints = null;
            if (seriesIndex > 0)
            {
                lowerPoints = (System.Collections.ArrayList)pointLists[seriesIndex - 1];
            }
            // A list with fewer than two points draws no band and adds no labels, though it is
            // still visited for drop lines.
            if (points.Count < 2)
            {
                continue;
            }

            System.Drawing.PointF first = (System.Drawing.PointF)points[0];
            // The left edge runs from the first point to the baseline even for upper bands, not
            // just to the band below.
            ShapeDrawer.DrawPenSegment(context, first.X, first.Y, first.X, baseline, series.GetBorder());
            // Upper points fill the first half left to right, and lower points fill the second
            // half in reverse. With 3 points the lower points land at indices 5, 4 and 3, which
            // closes the ring.
            polygon = new System.Drawing.PointF[2 * points.Count];
            for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
            {
                point = (System.Drawing.PointF)points[pointIndex];
                polygon[pointIndex] = point;
                if (lowerPoints != null)
                {
                    polygon[polygon.Length - 1 - pointIndex] = (System.Drawing.PointF)lowerPoints[pointIndex];
                }
                else
                {
                    polygon[polygon.Length - 1 - pointIndex] = new System.Drawing.PointF(point.X, baseline);
                }
            }

            if (series.ShowsSeriesLabel())
            {
                labelPoint = System.Drawing.PointF.Empty;
                // With an odd count the label sits at the middle column, halfway down the band;
                // for example, 5 points use index 2.
                if (points.Count % 2 != 0)
                {
                    middle = (System.Drawing.PointF)points[points.Count / 2];
                    if (lowerPoints != null)
                    {
                        System.Drawing.PointF lowerMiddle = (System.Drawing.PointF)lowerPoints[points.Count / 2];
                        labelPoint = new System.Drawing.PointF(middle.X, (middle.Y + lowerMiddle.Y) / 2f);
                    }
                    else
                    {
                        labelPoint = new System.Drawing.PointF(middle.X, (middle.Y + baseline) / 2f);
                    }
                }
                else
                {
                    // With an even count the two centre columns are averaged; for example, 4
                    // points use indices 1 and 2.
                    middleRight = (System.Drawing.PointF)points[points.Count / 2];
                    middleLeft = (System.Drawing.PointF)points[points.Count / 2 - 1];
                    if (lowerPoints != null)
                    {
                        System.Drawing.PointF lowerRight = (System.Drawing.PointF)lowerPoints[points.Count / 2];
                        System.Drawing.PointF lowerLeft = (System.Drawing.PointF)lowerPoints[points.Count / 2 - 1];
                        labelPoint.X = (middleRight.X + middleLeft.X) / 2f;
                        labelPoint.Y = ((middleRight.Y + lowerRight.Y) / 2f + (middleLeft.Y + lowerLeft.Y) / 2f) / 2f;
                    }
                    else
                    {
                        labelPoint.X = (middleRight.X + middleLeft.X) / 2f;
                        labelPoint.Y = ((middleRight.Y + baseline) / 2f + (middleLeft.Y + baseline) / 2f) / 2f;
                    }
                }

                // One anchor is added for the whole series, and only when label 0 exists.
                if (series.GetDataLabels().GetLabel(0) != null)
                {
                    // Each anchor holds the series index, the point index, the position and the
                    // axis range, in that order.
                    object seriesLabel = new object[4]
                        {(object)series.GetSeriesIndex(), (object)0, (object)labelPoint, axisRange};
                    labelAnchors.Add((object)seriesLabel);
                }
            }
            else
            {
                for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
                {
                    if (series.GetDataLabels().GetLabel(pointIndex) != null)
                    {
                        point = (System.Drawing.PointF)points[pointIndex];
                        // The mirrored polygon vertex already holds the lower point or the
                        // baseline, so the anchor sits at the band's vertical middle.
                        object pointLabel = new object[4]
                            {(object)series.GetSeriesIndex(), (object)pointIndex, (object)new System.Drawing.PointF(point.X, (point.Y + polygon[polygon.Length - 1 - pointIndex].Y) / 2f), axisRange};
                        labelAnchors.Add((object)pointLabel);
                    }
                }
            }

            // The brush is sized to the polygon's bounds and disposed right after the fill.
            fillBrush = BrushFactory.CreateBrush(series.GetFill(), GetBounds(polygon));
            using (fillBrush)
            {
                context.FillPolygon(fillBrush, polygon);
            }
            context.DrawPolygon(ShapeDrawer.CreatePen(series.GetBorder()), polygon);
        }

        if (drawDropLines)
        {
            for (int listIndex = 0; listIndex < pointLists.Count; listIndex++)
            {
                dropPoints = (System.Collections.ArrayList)pointLists[listIndex];
                // Drop lines skip the first and last points; a list needs at least three points to
                // get any.
                for (int pointIndex = 1; pointIndex < dropPoints.Count - 1; pointIndex++)
                {
                    point = (System.Drawing.PointF)dropPoints[pointIndex];
                    ShapeDrawer.DrawPenSegment(context, point.X, point.Y, point.X, baseline, dropLineFormat);
                }
            }
        }

        context.Restore(state);
    }
}
