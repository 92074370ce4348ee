/*
 * Static helpers that turn precomputed screen points into filled polygons for a chart drawn with
 * depth. Each helper builds a GraphicsPath and passes it, with a factor of 2/3, 0.5 or none, to
 * the element's Series() and then to its Shape(), both through __n5feceb66ffc86f38d952786c. The
 * angle from __nc2356069e9d1e79ca9243781() and the sign of __n6208ef0f7750c111548cf90b() choose
 * which faces are used and their painting order, and later paths cover earlier ones.
 */
using MellaRio;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Drawing;

internal partial struct ChartGeometry
{
    /// <summary>
    /// Needs at least eight points: 0 to 3 and 4 to 7 form two opposite quads, and 1, 2, 6, 5 form
    /// the side between them.
    /// </summary>
    private static void DrawQuadFaces(RenderContext worksheet, Analyzer paramSetup, ChartElement graphics, PointF[] bounds)
    {
        SeriesCollection2 brushes = graphics.Series();

        // GDI+ Y grows downward, so a larger sum puts the first quad lower on screen; Y sums of 40
        // against 20 give true.
        bool frontIsLower = bounds[0].Y + bounds[1].Y + bounds[2].Y + bounds[3].Y > bounds[4].Y + bounds[5].Y + bounds[6].Y + bounds[7].Y;
        // A positive sign keeps that result, and zero or negative inverts it, which swaps the
        // painting order.
        bool frontFirst = paramSetup.__n6208ef0f7750c111548cf90b() > 0 ? frontIsLower : !frontIsLower;

        if (frontFirst)
        {
            GraphicsPath frontPath = new GraphicsPath();

            frontPath.AddPolygon(new PointF[] { bounds[0], bounds[1], bounds[2], bounds[3] });

            brushes.__n5feceb66ffc86f38d952786c(frontPath, 2f / 3);

            graphics.Shape().__n5feceb66ffc86f38d952786c(frontPath);

            GraphicsPath backPath = new GraphicsPath();

            backPath.AddPolygon(new PointF[] { bounds[4], bounds[5], bounds[6], bounds[7] });

            brushes.__n5feceb66ffc86f38d952786c(backPath, 2f / 3);

            graphics.Shape().__n5feceb66ffc86f38d952786c(backPath);
        }
        else
        {
            GraphicsPath backPath = new GraphicsPath();

            backPath.AddPolygon(new PointF[] { bounds[4], bounds[5], bounds[6], bounds[7] });

            brushes.__n5feceb66ffc86f38d952786c(backPath, 2f / 3);

            graphics.Shape().__n5feceb66ffc86f38d952786c(backPath);

            GraphicsPath frontPath = new GraphicsPath();

            frontPath.AddPolygon(new PointF[] { bounds[0], bounds[1], bounds[2], bounds[3] });

            brushes.__n5feceb66ffc86f38d952786c(frontPath, 2f / 3);

            graphics.Shape().__n5feceb66ffc86f38d952786c(frontPath);
        }

        // The side quad is painted last, over both faces, and only for angles up to 360.
        if (paramSetup.__nc2356069e9d1e79ca9243781() <= 360)
        {
            GraphicsPath sidePath = new GraphicsPath();
            sidePath.AddPolygon(new PointF[] { bounds[1], bounds[2], bounds[6], bounds[5] });
            brushes.__n5feceb66ffc86f38d952786c(sidePath, 0.5f);
            graphics.Shape().__n5feceb66ffc86f38d952786c(sidePath);
        }
    }

    /// <summary>
    /// Fills one strip between an outer and an inner polyline. Column lines are used for angles up
    /// to 90 (negatives included) or above 270 up to 360, row lines above 90 up to 270, and nothing
    /// is drawn above 360.
    /// </summary>
    private static void DrawBlendedStrip(RenderContext worksheet, Analyzer paramSetup, ChartElement graphics, PointF[] outerColumns, PointF[] outerRows, PointF[] innerColumns, PointF[] innerRows)
    {
        SeriesCollection2 brushes = graphics.Series();

        if (paramSetup.__nc2356069e9d1e79ca9243781() <= 90 || (paramSetup.__nc2356069e9d1e79ca9243781() > 270 && paramSetup.__nc2356069e9d1e79ca9243781() <= 360))
        {
            int columnsCount = outerColumns.Length;

            // Outer points go forward and inner points in reverse so the ring closes: three points
            // each give o0, o1, o2, i2, i1, i0. The inner list needs at least as many points as
            // the outer one.
            PointF[] columns = new PointF[columnsCount * 2];

            for (int i = 0; i < columnsCount; ++i)
            {
                columns[i] = outerColumns[i];
                columns[columns.Length - 1 - i] = innerColumns[i];
            }

            GraphicsPath verticalBoundsPath = new GraphicsPath();
            verticalBoundsPath.AddPolygon(columns);
            brushes.__n5feceb66ffc86f38d952786c(verticalBoundsPath);
            graphics.Shape().__n5feceb66ffc86f38d952786c(verticalBoundsPath);
        }
        else if (paramSetup.__nc2356069e9d1e79ca9243781() <= 270)
        {
            int rowsCount = outerRows.Length;

            PointF[] rows = new PointF[rowsCount * 2];

            for (int i = 0; i < rowsCount; ++i)
            {
                rows[i] = outerRows[i];
                rows[rows.Length - 1 - i] = innerRows[i];
            }

            GraphicsPath horizontalBoundsPath = new GraphicsPath();
            horizontalBoundsPath.AddPolygon(rows);
            brushes.__n5feceb66ffc86f38d952786c(horizontalBoundsPath);
            graphics.Shape().__n5feceb66ffc86f38d952786c(horizontalBoundsPath);
        }
    }

    private static PointF[] ComputeCurveHandles(Analyzer paramSetup, float left, float right, float top, RenderContext worksheet)
    {
        PointF[] rows = new PointF[2];
        float center = paramSetup.vpx().agjr();

        // Width is twice the distance from left to the vpx().agjr() center, and the side of that
        // center picks the CurveMath.adia index pair. Center 100 with left 130 gives width 60 and
        // indices 1, 2; left 70 gives width 60 and indices 0, 3; left equal to center takes the
        // else branch with width 0.
        if (left > center)
        {
            float width = 2 * (left - center);
            rows[0] = CurveMath.adia(paramSetup, top, width, right, 1);
            rows[1] = CurveMath.adia(paramSetup, top, width, right, 2);
        }
        else
        {
            float width = 2 * (center - left);
            rows[0] = CurveMath.adia(paramSetup, top, width, right, 0);
            rows[1] = CurveMath.adia(paramSetup, top, width, right, 3);
        }

        return rows;
    }

    /// <summary>
    /// outerBounds holds one IList of PointF[] edges per level, each edge with at least two points.
    /// graphics[k] paints the band between levels k and k+1, so it needs at least Count - 1
    /// elements. Overlaps between the last and first levels are painted first, then each band's end
    /// cap, then each band's face over them.
    /// </summary>
    private static void DrawSegmentedRibbon(RenderContext worksheet, Analyzer paramSetup, ChartElement[] graphics, IList outerBounds)
    {
        if (outerBounds.Count < 2)
            return;

        IList firstBounds = (IList)outerBounds[0];
        IList lastBounds = (IList)outerBounds[outerBounds.Count - 1];

        // Walks segment i-1 to i of the first and last levels, painting overlap pieces with the
        // last band's element.
        for (int i = 1; i < firstBounds.Count; ++i)
        {
            // For a negative sign the vpt() call is still made once for the segment before it is
            // skipped; otherwise that same call picks the branch below.
            if (paramSetup.__n6208ef0f7750c111548cf90b() < 0)
            {
                paramSetup.vpt().__n73475cb40a568e8da8a045ce();
                continue;
            }

            ChartElement previousGraphics = graphics[outerBounds.Count - 2];
            SeriesCollection2 previousBrushes = previousGraphics.Series();

            PointF[] crossingPoints;
            bool isCrossed = TryGetCrossingPoints(lastBounds, firstBounds, i, out crossingPoints);

            if (paramSetup.vpt().__n73475cb40a568e8da8a045ce())
            {
                if (!isCrossed)
                    continue;

                PointF[] previousBounds = new PointF[4];

                PointF[] rowBounds = (PointF[])lastBounds[i - 1];
                // If the crossing point's Y is at or below the last level's point 0 at this edge,
                // the first level's edge is used; a crossing Y of 50 against 40 picks the first
                // level.
                PointF[] sideBounds = crossingPoints[0].Y >= rowBounds[0].Y ? (PointF[])firstBounds[i - 1] : rowBounds;

                // The quad runs along that edge and comes back through crossing point 1 and then
                // 0, so its corners go around in order.
                previousBounds[0] = sideBounds[0];
                previousBounds[1] = sideBounds[1];
                previousBounds[2] = crossingPoints[1];
                previousBounds[3] = crossingPoints[0];

                GraphicsPath firstPath = new GraphicsPath();
                firstPath.AddPolygon(previousBounds);
                previousBrushes.__n5feceb66ffc86f38d952786c(firstPath, 2f / 3);
                previousGraphics.Shape().__n5feceb66ffc86f38d952786c(firstPath);

                rowBounds = (PointF[])lastBounds[i];
                sideBounds = crossingPoints[0].Y >= rowBounds[0].Y ? (PointF[])firstBounds[i] : rowBounds;

                previousBounds[0] = sideBounds[0];
                previousBounds[1] = sideBounds[1];
                previousBounds[2] = crossingPoints[1];
                previousBounds[3] = crossingPoints[0];

                GraphicsPath secondPath = new GraphicsPath();
                secondPath.AddPolygon(previousBounds);
                previousBrushes.__n5feceb66ffc86f38d952786c(secondPath, 2f / 3);
                previousGraphics.Shape().__n5feceb66ffc86f38d952786c(secondPath);
            }
            else if (IsCrossing(lastBounds, firstBounds, i))
            {
                PointF[] previousBounds = new PointF[4];

                PointF[] rowBounds = (PointF[])lastBounds[i - 1];
                previousBounds[0] = rowBounds[0];
                previousBounds[1] = rowBounds[1];

                rowBounds = (PointF[])lastBounds[i];
                previousBounds[2] = rowBounds[1];
                previousBounds[3] = rowBounds[0];

                GraphicsPath previousPath = new GraphicsPath();
                previousPath.AddPolygon(previousBounds);
                previousBrushes.__n5feceb66ffc86f38d952786c(previousPath, 2f / 3);
                previousGraphics.Shape().__n5feceb66ffc86f38d952786c(previousPath);
            }
        }

        for (int i = 1; i < outerBounds.Count; ++i)
        {
            ChartElement currentGraphics = graphics[i - 1];
            SeriesCollection2 currentBrushes = currentGraphics.Series();

            IList outerColumnBounds = (IList)outerBounds[i - 1];
            IList innerColumnsBounds = (IList)outerBounds[i];

            PointF[] outerEdge;
            PointF[] innerEdge;

            // Above 180 the cap is taken from each level's first edge, otherwise from its last
            // edge, and it joins the two levels' points 0 and 1.
            if (paramSetup.__nc2356069e9d1e79ca9243781() > 180)
            {
                outerEdge = (PointF[])outerColumnBounds[0];
                innerEdge = (PointF[])innerColumnsBounds[0];
            }
            else
            {
                outerEdge = (PointF[])outerColumnBounds[outerColumnBounds.Count - 1];
                innerEdge = (PointF[])innerColumnsBounds[innerColumnsBounds.Count - 1];
            }

            GraphicsPath edgePath = new GraphicsPath();
            edgePath.AddPolygon(new PointF[] { outerEdge[0], outerEdge[1], innerEdge[1], innerEdge[0] });
            currentBrushes.__n5feceb66ffc86f38d952786c(edgePath, 0.5f);
            currentGraphics.Shape().__n5feceb66ffc86f38d952786c(edgePath);
        }

        for (int i = 1; i < outerBounds.Count; ++i)
        {
            ChartElement currentGraphics = graphics[i - 1];
            SeriesCollection2 currentBrushes = currentGraphics.Series();

            IList outerColumnBounds = (IList)outerBounds[i - 1];
            IList innerColumnsBounds = (IList)outerBounds[i];

            // Both levels must hold the same number of edges, because the array is sized from the
            // inner level but filled by the outer level's count.
            int boundsCount = innerColumnsBounds.Count * 2;

            PointF[] bounds = new PointF[boundsCount];

            for (int j = 0; j < outerColumnBounds.Count; ++j)
            {
                PointF[] currentColumnBounds = (PointF[])outerColumnBounds[j];
                PointF[] nextColumnBounds = (PointF[])innerColumnsBounds[j];

                // Side 0 is used for angles up to 90 or above 270 up to 360, and side 1 otherwise,
                // as in DrawBlendedStrip.
                int side = paramSetup.__nc2356069e9d1e79ca9243781() <= 90
                    || (paramSetup.__nc2356069e9d1e79ca9243781() > 270 && paramSetup.__nc2356069e9d1e79ca9243781() <= 360) ? 0 : 1;

                bounds[j] = currentColumnBounds[side];
                bounds[boundsCount - j - 1] = nextColumnBounds[side];
            }

            GraphicsPath currentPath = new GraphicsPath();
            currentPath.AddPolygon(bounds);
            currentBrushes.__n5feceb66ffc86f38d952786c(currentPath);
            currentGraphics.Shape().__n5feceb66ffc86f38d952786c(currentPath);
        }
    }

    /// <summary>
    /// Compares point 0 of edges i-1 and i. The result is true only when the y list lies above the
    /// x list, with smaller Y, at both edges; Y values 10 and 12 against 20 and 25 give true.
    /// </summary>
    private static bool IsCrossing(IList y, IList x, int i)
    {
        PointF lY1 = ((PointF[])y[i - 1])[0];
        PointF lY2 = ((PointF[])y[i])[0];
        PointF xY1 = ((PointF[])x[i - 1])[0];
        PointF xY2 = ((PointF[])x[i])[0];

        return lY1.Y < xY1.Y && lY2.Y < xY2.Y;
    }

    /// <summary>
    /// Intersects the point-0 polylines of both lists over segment i-1 to i, then the point-1
    /// polylines, through TryIntersect.
    /// </summary>
    private static bool TryGetCrossingPoints(IList y, IList x, int i, out PointF[] points)
    {
        PointF lY1 = ((PointF[])y[i - 1])[0];
        PointF lY2 = ((PointF[])y[i])[0];
        PointF xY1 = ((PointF[])x[i - 1])[0];
        PointF xY2 = ((PointF[])x[i])[0];

        PointF first, second;

        bool result = TryIntersect(lY1, lY2, xY1, xY2, out first);

        lY1 = ((PointF[])y[i - 1])[1];
        lY2 = ((PointF[])y[i])[1];
        xY1 = ((PointF[])x[i - 1])[1];
        xY2 = ((PointF[])x[i])[1];

        TryIntersect(lY1, lY2, xY1, xY2, out second);

        points = new PointF[2] { first, second };
        // Only the point-0 result is returned; the point-1 point is whatever TryIntersect wrote to
        // its out value.
        return result;
    }
}
