/*
 * Builds the filled bands and label anchors for stacked area-style series inside a clip rectangle,
 * with optional vertical drop lines. Each band's polygon runs along a series' points and back
 * along the previous list's points, or along the baseline when there is no previous list. The same
 * polygon gives the label anchors, which are queued as four-slot arrays in the labels list. The
 * graphics state is saved before clipping and restored at the end, so the caller's clip is
 * unchanged.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;

internal partial struct ArcFaceRenderer
{
    private static void CollectConnectorShapes(RenderContext context, IList seriesList, IList pointLists, float baseY, bool drawDropLines, PlotArea plotArea, ArrayList labels, AxisRange axis, Rectangle bounds)
    {
        // The clip starts one pixel below the top of bounds and ends two pixels below its bottom;
        // with bounds (0,0,100,50) it is (0,1,100,51).
        Rectangle clipRect = new Rectangle(bounds.X, bounds.Y + 1, bounds.Width, bounds.Height + 1);
        GraphicsState state = context.__n4b227777d4dd1fc61c6f884f();
        context.__ne7f6c011776e8db7cd330b54();
        context.__n4e07408562bedb8b60ce05c1(clipRect);

        int seriesIndex = pointLists.Count - 1;
        ArrayList points;
        DataSeries2 series;
        // The index starts at the last point list, and previous lists are read by index minus one,
        // so pointLists and seriesList must line up index for index.
        while (seriesIndex < pointLists.Count)
        {
            points = (ArrayList)pointLists[seriesIndex];
            series = (DataSeries2)seriesList[seriesIndex];

            ArrayList previousPoints = null;
            if (seriesIndex > 0)
            {
                previousPoints = (ArrayList)pointLists[seriesIndex - 1];
            }

            // Lists with fewer than two points get no edge segment, polygon, path or labels.
            if (points.Count >= 2)
            {
                PointF first = (PointF)points[0];
                series.afvo().afxf(first.X, first.Y, first.X, baseY);

                // The first half holds the points in order and the second half holds the lower
                // edge in reverse. With 3 points, slots 0..2 are the points, slot 5 lower[0], slot
                // 4 lower[1] and slot 3 lower[2]. The previous list must have at least as many
                // points.
                PointF[] polygon = new PointF[2 * points.Count];
                #region
                int n = 0;
                while (n < points.Count)
                {
                    PointF point = (PointF)points[n];
                    polygon[n] = point;
                    if (previousPoints != null)
                    {
                        polygon[polygon.Length - 1 - n] = (PointF)previousPoints[n];
                    }
                    else
                    {
                        polygon[polygon.Length - 1 - n] = new PointF(point.X, baseY);
                    }
                    n++;
                }
                #endregion

                PointF labelPoint;
                if (series.afwt())
                {
                    #region  区域图例
                    labelPoint = PointF.Empty;
                    PointF upper;
                    PointF lower;
                    PointF middle;
                    // With an odd count such as 5, index 2 is used and Y is halfway between it and
                    // the lower edge there. With an even count such as 4, indices 1 and 2 are
                    // used: X is their average and Y averages the two halfway heights.
                    if (points.Count % 2 != 0)
                    {
                        middle = (PointF)points[points.Count / 2];
                        if (previousPoints != null)
                        {
                            PointF previousMiddle = (PointF)previousPoints[points.Count / 2];
                            labelPoint = new PointF(middle.X, (middle.Y + previousMiddle.Y) / 2);
                        }
                        else
                        {
                            labelPoint = new PointF(middle.X, (middle.Y + baseY) / 2);
                        }
                    }
                    else
                    {
                        upper = (PointF)points[points.Count / 2];
                        lower = (PointF)points[points.Count / 2 - 1];
                        if (previousPoints != null)
                        {
                            PointF previousUpper = (PointF)previousPoints[points.Count / 2];
                            PointF previousLower = (PointF)previousPoints[points.Count / 2 - 1];
                            labelPoint.X = (upper.X + lower.X) / 2;
                            labelPoint.Y = ((upper.Y + previousUpper.Y) / 2 + (lower.Y + previousLower.Y) / 2) / 2;
                        }
                        else
                        {
                            labelPoint.X = (upper.X + lower.X) / 2;
                            labelPoint.Y = ((upper.Y + baseY) / 2 + (lower.Y + baseY) / 2) / 2;
                        }
                    }
                    if (series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(0) != null)
                    {
                        // Slots are the afwg() value, point index 0, the anchor and the axis; the
                        // anchor is queued only when item 0 is non-null.
                        object[] areaLabel = new object[4];
                        areaLabel[0] = series.afwg();
                        areaLabel[1] = 0;
                        areaLabel[2] = labelPoint;
                        areaLabel[3] = axis;
                        labels.Add(areaLabel);
                    }
                    #endregion
                }
                else
                {
                    #region 线段图例
                    int r = 0;
                    while (r < points.Count)
                    {
                        if (series.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(r) != null)
                        {
                            PointF point = (PointF)points[r];
                            object[] pointLabel = new object[4];
                            pointLabel[0] = series.afwg();
                            pointLabel[1] = r;
                            // polygon[Length - 1 - r] is the lower-edge point under point r, so
                            // the anchor sits halfway down the band at that X.
                            pointLabel[2] = new PointF(point.X, (point.Y + polygon[polygon.Length - 1 - r].Y) / 2);
                            pointLabel[3] = axis;
                            labels.Add(pointLabel);
                        }
                        r += 1;
                    }
                    #endregion
                }

                {
                    // The same path goes to afvp()'s method and then to afvo().afxf.
                    GraphicsPath path = new GraphicsPath();
                    path.AddPolygon(polygon);
                    series.afvp().__n5feceb66ffc86f38d952786c(path);
                    series.afvo().afxf(path);
                }
            }
            seriesIndex++;
        }

        if (drawDropLines)
        {
            #region
            int i = 0;
            while (i < pointLists.Count)
            {
                ArrayList linePoints = (ArrayList)pointLists[i];

                int pointIndex = 1;
                // The first and last points of each list are skipped; a list of three or fewer
                // points gives at most one line, from the point down to baseY.
                while (pointIndex < linePoints.Count - 1)
                {
                    PointF linePoint = (PointF)linePoints[pointIndex];
                    plotArea.afxf(linePoint.X, linePoint.Y, linePoint.X, baseY);
                    pointIndex++;
                }
                i++;
            }
            #endregion
        }

        // This hands back the state taken before the clip was applied. Without it, the clip would
        // stay on the context after the method returns.
        context.__n5feceb66ffc86f38d952786c(state);
    }
}
