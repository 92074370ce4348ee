/*
 * Builds filled polygon faces for a 3D-style chart: box faces, side bands between edge pairs, and
 * surfaces between series of edges, with each polygon turned into a GraphicsPath. Painting order
 * and which faces appear depend on two chart-area values: __n59e19706d51d39f66711c265, tested
 * against zero, and __nc2356069e9d1e79ca9243781, split at 90, 180, 270 and 360. Every face ends in
 * FillFace or FillPolygon, which hand the path to the point's aqkj() background and then to
 * aqkk().afxf. Edges are PointF arrays whose element 0 and element 1 are the two ends of one
 * cross-section.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ArcFaceRenderer
{
    private static void DrawBox(RenderContext context, ChartArea chartArea, DataPoint2 point, PointF[] corners)
    {
        CellBackground background = point.aqkj();
        PointF[] firstFace = new PointF[] { corners[0], corners[1], corners[2], corners[3] };
        PointF[] secondFace = new PointF[] { corners[4], corners[5], corners[6], corners[7] };
        // In screen coordinates a larger Y sum is lower. For example, Ys of 10, 10, 20, 20 (sum
        // 60) against 5, 5, 15, 15 (sum 40) make this true.
        bool firstFaceIsLower = corners[0].Y + corners[1].Y + corners[2].Y + corners[3].Y
            > corners[4].Y + corners[5].Y + corners[6].Y + corners[7].Y;
        // When the value is at most zero, a lower first face means the second face is painted
        // first and the first face is painted over it. A positive value reverses that choice.
        bool secondFaceFirst = chartArea.__n59e19706d51d39f66711c265() <= 0 ? firstFaceIsLower : !firstFaceIsLower;

        if (secondFaceFirst)
        {
            FillFace(background, point, secondFace, 0.6666667f);
            FillFace(background, point, firstFace, 0.6666667f);
        }
        else
        {
            FillFace(background, point, firstFace, 0.6666667f);
            FillFace(background, point, secondFace, 0.6666667f);
        }

        // The face on corners 1, 2, 6 and 5 is added only up to 360, and always after both end
        // faces.
        if (chartArea.__nc2356069e9d1e79ca9243781() <= 360)
        {
            FillFace(background, point, new PointF[] { corners[1], corners[2], corners[6], corners[5] }, 0.5f);
        }
    }

    private static void DrawSideBand(RenderContext context, ChartArea chartArea, DataPoint2 point, PointF[] firstLower, PointF[] secondLower, PointF[] firstUpper, PointF[] secondUpper)
    {
        CellBackground background = point.aqkj();
        // If the first edge is visible, only the first band is drawn. Otherwise the second band is
        // drawn only for values in (90, 270]. Values above 360 draw neither band.
        if (IsFirstEdgeVisible(chartArea))
        {
            FillPolygon(background, point, JoinEdges(firstLower, firstUpper));
        }
        else if (chartArea.__nc2356069e9d1e79ca9243781() <= 270)
        {
            FillPolygon(background, point, JoinEdges(secondLower, secondUpper));
        }
    }

    private static PointF[] GetEdgePoints(ChartArea chartArea, float level, float width, float depth, RenderContext context)
    {
        PointF[] points = new PointF[2];
        float baseLevel = chartArea.akbf().afth();
        // The height is twice the distance from the base level in either direction. For example,
        // with base 50, a level of 30 gives height 40 and corners 0 and 3, while a level of 70
        // gives height 40 and corners 1 and 2.
        if (level <= baseLevel)
        {
            float height = 2f * (baseLevel - level);
            points[0] = BarChartLayout.GetLabelCorner(chartArea, depth, height, width, 0);
            points[1] = BarChartLayout.GetLabelCorner(chartArea, depth, height, width, 3);
        }
        else
        {
            float height = 2f * (level - baseLevel);
            points[0] = BarChartLayout.GetLabelCorner(chartArea, depth, height, width, 1);
            points[1] = BarChartLayout.GetLabelCorner(chartArea, depth, height, width, 2);
        }
        return points;
    }

    private static void DrawSeriesSurfaces(RenderContext context, ChartArea chartArea, DataPoint2[] points, IList series)
    {
        // Fewer than two series leave nothing between them, so no faces are drawn. The points
        // array must hold at least series.Count - 1 entries because of the index - 1 lookups
        // below.
        if (series.Count < 2)
        {
            return;
        }

        IList first = (IList)series[0];
        IList last = (IList)series[series.Count - 1];
        // Walks segment by segment from index - 1 to index, comparing the last series against the
        // first. Every face in this loop uses points[series.Count - 2] for its background.
        for (int index = 1; index < first.Count; index++)
        {
            if (chartArea.__n59e19706d51d39f66711c265() < 0)
            {
                continue;
            }

            int lastIndex = series.Count - 1;
            DataPoint2 point = points[lastIndex - 1];
            CellBackground background = point.aqkj();
            PointF[] crossing;
            bool intersects = TryIntersectEdges(last, first, index, out crossing);

            // In this branch only segments whose element-0 lines cross are drawn. Each one is
            // split at the crossing into two quads, one on each side of it, and each quad takes
            // whichever series lies higher at that end.
            if (chartArea.akbb().__n2c624232cdd221771294dfbb())
            {
                if (!intersects)
                {
                    continue;
                }

                PointF[] edge = (PointF[])last[index - 1];
                if (crossing[0].Y >= edge[0].Y)
                {
                    PointF[] previous = (PointF[])first[index - 1];
                    FillFace(background, point, new PointF[] { previous[0], previous[1], crossing[1], crossing[0] }, 0.6666667f);
                }
                else
                {
                    FillFace(background, point, new PointF[] { edge[0], edge[1], crossing[1], crossing[0] }, 0.6666667f);
                }

                edge = (PointF[])last[index];
                if (crossing[0].Y >= edge[0].Y)
                {
                    PointF[] current = (PointF[])first[index];
                    FillFace(background, point, new PointF[] { current[0], current[1], crossing[1], crossing[0] }, 0.6666667f);
                }
                else
                {
                    FillFace(background, point, new PointF[] { edge[0], edge[1], crossing[1], crossing[0] }, 0.6666667f);
                }
            }
            else if (IsAbove(last, first, index))
            {
                PointF[] previous = (PointF[])last[index - 1];
                PointF[] current = (PointF[])last[index];
                FillFace(background, point, new PointF[] { previous[0], previous[1], current[1], current[0] }, 0.6666667f);
            }
        }

        for (int index = 1; index < series.Count; index++)
        {
            DataPoint2 point = points[index - 1];
            CellBackground background = point.aqkj();
            IList lower = (IList)series[index - 1];
            IList upper = (IList)series[index];
            PointF[] lowerEdge;
            PointF[] upperEdge;
            // Values above 180 close the gap at edge index 0, and the others close it at the final
            // edge. Each adjacent pair of series gets one quad.
            if (chartArea.__nc2356069e9d1e79ca9243781() > 180)
            {
                lowerEdge = (PointF[])lower[0];
                upperEdge = (PointF[])upper[0];
            }
            else
            {
                lowerEdge = (PointF[])lower[lower.Count - 1];
                upperEdge = (PointF[])upper[upper.Count - 1];
            }
            FillFace(background, point, new PointF[] { lowerEdge[0], lowerEdge[1], upperEdge[1], upperEdge[0] }, 0.5f);
        }

        for (int index = 1; index < series.Count; index++)
        {
            DataPoint2 point = points[index - 1];
            CellBackground background = point.aqkj();
            IList lower = (IList)series[index - 1];
            IList upper = (IList)series[index];
            int count = upper.Count * 2;
            PointF[] polygon = new PointF[count];
            // Side 0 is used when the first edge is visible, otherwise side 1. The polygon runs
            // forward along the lower series and back along the upper one, so it stays a single
            // ring.
            int side = IsFirstEdgeVisible(chartArea) ? 0 : 1;
            for (int position = 0; position < lower.Count; position++)
            {
                PointF[] lowerEdge = (PointF[])lower[position];
                PointF[] upperEdge = (PointF[])upper[position];
                polygon[position] = lowerEdge[side];
                polygon[count - position - 1] = upperEdge[side];
            }
            FillPolygon(background, point, polygon);
        }
    }

    private static bool IsAbove(IList upper, IList lower, int index)
    {
        PointF previousUpper = ((PointF[])upper[index - 1])[0];
        PointF currentUpper = ((PointF[])upper[index])[0];
        PointF previousLower = ((PointF[])lower[index - 1])[0];
        PointF currentLower = ((PointF[])lower[index])[0];
        // Smaller Y is higher on screen, so this needs the element-0 point of upper to be above
        // lower at both index - 1 and index.
        return previousUpper.Y < previousLower.Y && currentUpper.Y < currentLower.Y;
    }

    private static bool TryIntersectEdges(IList first, IList second, int index, out PointF[] crossing)
    {
        PointF firstStart = ((PointF[])first[index - 1])[0];
        PointF firstEnd = ((PointF[])first[index])[0];
        PointF secondStart = ((PointF[])second[index - 1])[0];
        PointF secondEnd = ((PointF[])second[index])[0];
        PointF lowerCrossing;
        PointF upperCrossing;
        // The return value reflects only the element-0 lines. crossing[1] holds whatever
        // TryIntersect gives for the element-1 lines, whether or not those crossed.
        bool intersects = TryIntersect(firstStart, firstEnd, secondStart, secondEnd, out lowerCrossing);

        firstStart = ((PointF[])first[index - 1])[1];
        firstEnd = ((PointF[])first[index])[1];
        secondStart = ((PointF[])second[index - 1])[1];
        secondEnd = ((PointF[])second[index])[1];
        TryIntersect(firstStart, firstEnd, secondStart, secondEnd, out upperCrossing);

        crossing = new PointF[2];
        crossing[0] = lowerCrossing;
        crossing[1] = upperCrossing;
        return intersects;
    }

    private static bool IsFirstEdgeVisible(ChartArea chartArea)
    {
        // For example, 45 and 300 give true, while 200 and 400 give false.
        return chartArea.__nc2356069e9d1e79ca9243781() <= 90
            || (chartArea.__nc2356069e9d1e79ca9243781() > 270 && chartArea.__nc2356069e9d1e79ca9243781() <= 360);
    }

    private static PointF[] JoinEdges(PointF[] lower, PointF[] upper)
    {
        // For lower [a, b] and upper [c, d] the result is [a, b, d, c], so the outline goes out
        // along one edge and returns along the other. The upper array must be at least as long as
        // the lower one.
        PointF[] polygon = new PointF[lower.Length * 2];
        for (int index = 0; index < lower.Length; index++)
        {
            polygon[index] = lower[index];
            polygon[polygon.Length - 1 - index] = upper[index];
        }
        return polygon;
    }

    private static void FillFace(CellBackground background, DataPoint2 point, PointF[] polygon, float shade)
    {
        GraphicsPath path = new GraphicsPath();
        path.AddPolygon(polygon);
        // The shade argument is the only difference from FillPolygon. Callers pass 0.6666667f or
        // 0.5f here.
        background.__n5feceb66ffc86f38d952786c(path, shade);
        point.aqkk().afxf(path);
    }

    private static void FillPolygon(CellBackground background, DataPoint2 point, PointF[] polygon)
    {
        GraphicsPath path = new GraphicsPath();
        path.AddPolygon(polygon);
        background.__n5feceb66ffc86f38d952786c(path);
        point.aqkk().afxf(path);
    }
}
