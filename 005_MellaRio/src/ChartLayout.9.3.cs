/*
 * Draws one data point as a 3D ribbon segment. RenderRibbonSegments picks an outer and an inner
 * scale factor from the segment state of the point's format, then passes them to
 * DrawRibbonPolygons or BuildArcPaths. DrawRibbonPolygons builds an eight-corner box, fills its
 * faces through the point's painter and adds every path it fills to the point's collector.
 */
using System.Drawing;



internal partial struct ChartLayout

{

    private static void RenderRibbonSegments(RenderContext context, DataPoint point, ChartArea area, float center, float thickness, float size, float start, float step, double offset)

    {

        CellFormat3 format = point.aqkm().hhe();

        // Both scales start at 1.0, so the Left and Bottom states draw at full size.
        double outerScale = 1.0;

        double innerScale = 1.0;

        SegmentState state = format.__ne629fa6598d732768f7c726b();

        switch (state)

        {

            case SegmentState.Left:

            case SegmentState.Bottom:

                break;

            case SegmentState.Right:

            case SegmentState.TopPerspective:

                if (format.afwn() || format.afwp())

                {

                    double first, second;

                    ArcPointCalculator.aofc(format.afwi(), point.aqks(), out first, out second);

                    // A positive point value selects the first extent and any other value selects
                    // the second.
                    double extent = point.__n8527a891e224136950ff32ca() > 0.0 ? first : second;

                    // A zero extent keeps the scale at 1.0 instead of dividing by zero. Example:
                    // extent 10, offset 2 and a point value of 0.5 give outerScale (10 - 2) / 10 =
                    // 0.8 and innerScale (10 - 1.5) / 10 = 0.85.
                    outerScale = extent == 0.0 ? 1.0 : (extent - offset) / extent;

                    innerScale = extent == 0.0 ? 1.0 : (extent - (offset - point.__n8527a891e224136950ff32ca())) / extent;

                }

                else

                {

                    // With neither flag set, the outer row collapses to zero radius and height
                    // while innerScale stays 1.0.
                    outerScale = 0.0;

                }

                break;

            case SegmentState.Top:

            case SegmentState.BottomPerspective:

                if (format.afwn())

                {

                    double first, second;

                    ArcPointCalculator.aofd(format.afwi(), point.aqks(), out first, out second);

                    double extent = point.__n8527a891e224136950ff32ca() > 0.0 ? first : second;

                    outerScale = extent == 0.0 ? 1.0 : (extent - offset) / extent;

                    innerScale = extent == 0.0 ? 1.0 : (extent - (offset - point.__n8527a891e224136950ff32ca())) / extent;

                }

                else if (format.afwp())

                {

                    double first, second;

                    ArcPointCalculator.aofc(format.afwi(), point.aqks(), out first, out second);

                    double extent = point.__n8527a891e224136950ff32ca() > 0.0 ? first : second;

                    outerScale = extent == 0.0 ? 1.0 : (extent - offset) / extent;

                    innerScale = extent == 0.0 ? 1.0 : (extent - (offset - point.__n8527a891e224136950ff32ca())) / extent;

                }

                else

                {

                    // The result is narrowed to float before being stored back in the double.
                    outerScale = (float)ArcPointCalculator.aofd(point);

                    innerScale = 1.0;

                }

                break;

            default:

                // An unknown state draws nothing.
                return;

        }

        // Left, Right and Top go to flat polygons, while Bottom, TopPerspective and
        // BottomPerspective go to arc paths.
        if (state == SegmentState.Left || state == SegmentState.Right || state == SegmentState.Top)

        {

            DrawRibbonPolygons(context, point, area, center, thickness, size, start, step, (float)outerScale, (float)innerScale);

        }

        else

        {

            BuildArcPaths(context, point, area, center, thickness, size, start, step, (float)outerScale, (float)innerScale);

        }

    }

    private static void DrawRibbonPolygons(RenderContext context, DataPoint point, ChartArea area, float center, float thickness, float size, float start, float step, float outerScale, float innerScale)

    {

        PathPainter painter = point.aqko();

        PathCollector collector = point.aqkp();

        // Corners 0 to 3 lie on the base, and corners 4 to 7 sit the scaled height above them.
        // Corners 0 and 3 come from the first row, corners 1 and 2 from the second.
        System.Drawing.PointF[] pointFArray = new System.Drawing.PointF[8];

        float middle = area.akbk().aftk();

        float value = start;

        // The first row puts its far corner at index 3. After that row the offset becomes 1, so
        // the second row's far corner lands at index 2.
        int farOffset = 3;

        float radius = size * innerScale;

        float height = thickness * innerScale;

        // Shifting by half the removed thickness keeps the scaled box centred. For example,
        // thickness 20 and scale 0.8 give position = center - 2.
        float position = center - thickness * (1f - innerScale) / 2f;

        for (int row = 0; row < 2; row++)

        {

            float distance;

            int nearCorner;

            int farCorner;

            // The corner indices passed to the calculator depend on the value's side of the area's
            // middle: 0 and 3 at or below it, 1 and 2 above it.
            if (value <= middle)

            {

                distance = 2f * (middle - value);

                nearCorner = 0;

                farCorner = 3;

            }

            else

            {

                distance = 2f * (value - middle);

                nearCorner = 1;

                farCorner = 2;

            }

            pointFArray[row] = ArcPointCalculator.aofd(area, position, distance, radius, nearCorner);

            pointFArray[row + 4].X = pointFArray[row].X;

            pointFArray[row + 4].Y = pointFArray[row].Y - height;

            pointFArray[row + farOffset] = ArcPointCalculator.aofd(area, position, distance, radius, farCorner);

            pointFArray[row + farOffset + 4].X = pointFArray[row + farOffset].X;

            pointFArray[row + farOffset + 4].Y = pointFArray[row + farOffset].Y - height;

            farOffset = 1;

            value += step;

            // After the first row, all geometry switches from the inner scale to the outer scale,
            // one step further along.
            position = center - thickness * (1f - outerScale) / 2f;

            radius = size * outerScale;

            height = thickness * outerScale;

        }

        // A zero step leaves no width, so the front and top faces are skipped and only the end
        // face below is drawn.
        if (step != 0f)

        {

            System.Drawing.Drawing2D.GraphicsPath frontPath = new System.Drawing.Drawing2D.GraphicsPath();

            frontPath.AddPolygon(new System.Drawing.PointF[] { pointFArray[0], pointFArray[1], pointFArray[5], pointFArray[4] });

            painter.__n5feceb66ffc86f38d952786c(frontPath);

            System.Drawing.Drawing2D.GraphicsPath topPath = new System.Drawing.Drawing2D.GraphicsPath();

            topPath.AddPolygon(new System.Drawing.PointF[] { pointFArray[4], pointFArray[5], pointFArray[6], pointFArray[7] });

            painter.__n5feceb66ffc86f38d952786c(topPath, 0.6666667f);

            collector.afxi(frontPath);

            collector.afxi(topPath);

        }

        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();

        // The sign of step picks the end face. A positive step draws the second row's end (1, 2,
        // 6, 5) with 0.5. Otherwise the first row's end (0, 3, 7, 4) is drawn, with 0 for a
        // negative step and 0.5 for zero.
        if (step > 0f)

        {

            graphicsPath.AddPolygon(new System.Drawing.PointF[] { pointFArray[1], pointFArray[2], pointFArray[6], pointFArray[5] });

            painter.__n5feceb66ffc86f38d952786c(graphicsPath, 0.5f);

        }

        else if (step < 0f)

        {

            graphicsPath.AddPolygon(new System.Drawing.PointF[] { pointFArray[0], pointFArray[3], pointFArray[7], pointFArray[4] });

            painter.__n5feceb66ffc86f38d952786c(graphicsPath, 0f);

        }

        else

        {

            graphicsPath.AddPolygon(new System.Drawing.PointF[] { pointFArray[0], pointFArray[3], pointFArray[7], pointFArray[4] });

            painter.__n5feceb66ffc86f38d952786c(graphicsPath, 0.5f);

        }

        // The end face is collected in every case, after any front and top faces.
        collector.afxi(graphicsPath);

    }

}
