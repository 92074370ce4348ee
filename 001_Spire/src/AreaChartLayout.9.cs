/*
 * Draws an area band as a pseudo-3D solid, one interval between adjacent samples at a time. The
 * segments list holds pairs of PointF arrays: the even entry is the upper edge and the odd entry
 * the lower edge, and each has a front point at [0] and a back point at [1]. SubdivideSegments
 * unpacks these into four parallel arrays. Where the front upper and lower lines cross inside an
 * interval, it splits that interval at the front and back crossing points and draws each half as
 * its own solid. It then draws a single front or back ribbon over the whole band.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct AreaChartLayout
{
    private static void SubdivideSegments(RenderContext2 context, ChartModel2 source, DataPoint2 dataPoint, IList segments)
    {
        // Fewer than two pairs give no interval to draw, so nothing is rendered.
        if (segments.Count < 4)
        {
            return;
        }

        if (dataPoint == null)
        {
            return;
        }

        // Each pair supplies one sample, so with six entries count is 3, giving the intervals 0–1
        // and 1–2.
        int count = segments.Count / 2;
        PointF[] frontUpper = new PointF[count];
        PointF[] backUpper = new PointF[count];
        PointF[] frontLower = new PointF[count];
        PointF[] backLower = new PointF[count];
        for (int i = 0; i < segments.Count; i += 2)
        {
            PointF[] upper = (PointF[])segments[i];
            PointF[] lower = (PointF[])segments[i + 1];
            frontUpper[i / 2] = upper[0];
            backUpper[i / 2] = upper[1];
            frontLower[i / 2] = lower[0];
            backLower[i / 2] = lower[1];
        }

        for (int index = 1; index < count; index++)
        {
            // Corners 0–3 form the upper quad and 4–7 the lower quad, each ordered front-previous,
            // front-current, back-current, back-previous.
            PointF[] corners = new PointF[8];
            PointF frontCross;
            bool frontIntersects = TryIntersectLines(frontUpper[index - 1], frontUpper[index], frontLower[index - 1], frontLower[index], out frontCross);
            if (!frontIntersects)
            {
                corners[0] = frontUpper[index - 1];
                corners[1] = frontUpper[index];
                corners[2] = backUpper[index];
                corners[3] = backUpper[index - 1];
                corners[4] = frontLower[index - 1];
                corners[5] = frontLower[index];
                corners[6] = backLower[index];
                corners[7] = backLower[index - 1];
                DrawFilledQuads(context, source, dataPoint, corners);
                continue;
            }

            PointF backCross;
            bool backIntersects = TryIntersectLines(backUpper[index - 1], backUpper[index], backLower[index - 1], backLower[index], out backCross);
            if (!backIntersects)
            {
                continue;
            }

            // The first half runs from the previous sample to the crossing. Both quads meet at the
            // cross points, so each half is a wedge rather than a box.
            corners[0] = frontUpper[index - 1];
            corners[1] = frontCross;
            corners[2] = backCross;
            corners[3] = backUpper[index - 1];
            corners[4] = frontLower[index - 1];
            corners[5] = frontCross;
            corners[6] = backCross;
            corners[7] = backLower[index - 1];
            DrawFilledQuads(context, source, dataPoint, corners);

            corners[0] = frontCross;
            corners[1] = frontUpper[index];
            corners[2] = backUpper[index];
            corners[3] = backCross;
            corners[4] = frontCross;
            corners[5] = frontLower[index];
            corners[6] = backLower[index];
            corners[7] = backCross;
            DrawFilledQuads(context, source, dataPoint, corners);
        }

        DrawRibbon(context, source, dataPoint, frontUpper, backUpper, frontLower, backLower);
    }

    /// <summary>
    /// Treats both segments as infinite lines y = m·x + b. It returns false for a vertical segment
    /// or for equal slopes. Otherwise it returns true only if the crossing X lies strictly inside
    /// both segments' X spans, with both segments running in the same X direction. For example,
    /// (0,0)-(2,2) against (0,2)-(2,0) gives slopes 1 and -1 and offsets 0 and 2, so X = 2/2 = 1
    /// and Y = 1, which is inside both spans, so the result is true.
    /// </summary>
    private static bool TryIntersectLines(PointF start1, PointF end1, PointF start2, PointF end2, out PointF intersection)
    {
        intersection = new PointF(0f, 0f);
        if (start1.X == end1.X)
        {
            return false;
        }

        if (start2.X == end2.X)
        {
            return false;
        }

        float slope1 = (start1.Y - end1.Y) / (start1.X - end1.X);
        float offset1 = start1.Y - slope1 * start1.X;
        float slope2 = (start2.Y - end2.Y) / (start2.X - end2.X);
        float offset2 = start2.Y - slope2 * start2.X;
        if (slope1 == slope2)
        {
            return false;
        }

        // Solves m1·x + b1 = m2·x + b2. The intersection is written even when the span test that
        // follows fails.
        intersection.X = (offset2 - offset1) / (slope1 - slope2);
        intersection.Y = slope1 * intersection.X + offset1;
        // The direction of segment 1 decides which strict ordering both segments must satisfy. A
        // crossing exactly at an endpoint fails either test.
        if (start1.X < intersection.X)
        {
            return end1.X > intersection.X && start2.X < intersection.X && end2.X > intersection.X;
        }

        return start1.X > intersection.X && end1.X < intersection.X && start2.X > intersection.X && end2.X < intersection.X;
    }

    private static void DrawFilledQuads(RenderContext2 context, ChartModel2 source, DataPoint2 dataPoint, PointF[] corners)
    {
        ChartFill fill = dataPoint.ajuj();
        Pen pen = LineDrawer.amim(dataPoint.ajuk());
        // In GDI coordinates a larger Y is lower on screen. This flag is therefore true when the
        // upper quad's four corners sum lower on screen than the lower quad's.
        bool upperBelow = corners[0].Y + corners[1].Y + corners[2].Y + corners[3].Y > corners[4].Y + corners[5].Y + corners[6].Y + corners[7].Y;
        // The sign of this source value flips which quad is painted first, so the later quad
        // overlaps the earlier one.
        bool lowerFirst = source.__n5f9c4ab08cac7457e9111a30() <= 0 ? upperBelow : !upperBelow;

        GraphicsPath upperPath = new GraphicsPath();
        upperPath.AddPolygon(new PointF[] { corners[0], corners[1], corners[2], corners[3] });
        GraphicsPath lowerPath = new GraphicsPath();
        lowerPath.AddPolygon(new PointF[] { corners[4], corners[5], corners[6], corners[7] });

        if (lowerFirst)
        {
            // Both quads pass 0.6666667f to the brush factory, while the side face below passes
            // 0.5f. Each path is filled and then outlined with the same pen.
            Brush lowerBrush = BrushFactory.ahym(fill, PathConverter.amfg(lowerPath), 0.6666667f);
            context.__n5feceb66ffc86f38d952786c(lowerBrush, lowerPath);
            context.__n5feceb66ffc86f38d952786c(pen, lowerPath);
            Brush upperBrush = BrushFactory.ahym(fill, PathConverter.amfg(upperPath), 0.6666667f);
            context.__n5feceb66ffc86f38d952786c(upperBrush, upperPath);
            context.__n5feceb66ffc86f38d952786c(pen, upperPath);
        }
        else
        {
            Brush upperBrush = BrushFactory.ahym(fill, PathConverter.amfg(upperPath), 0.6666667f);
            context.__n5feceb66ffc86f38d952786c(upperBrush, upperPath);
            context.__n5feceb66ffc86f38d952786c(pen, upperPath);
            Brush lowerBrush = BrushFactory.ahym(fill, PathConverter.amfg(lowerPath), 0.6666667f);
            context.__n5feceb66ffc86f38d952786c(lowerBrush, lowerPath);
            context.__n5feceb66ffc86f38d952786c(pen, lowerPath);
        }

        // The side face uses corners 1, 2, 6 and 5, which is the end of the quads at the current
        // sample or at the crossing point. It is drawn only when this value is at most 360.
        if (source.__n785f3ec7eb32f30b90cd0fcf() <= 360)
        {
            GraphicsPath sidePath = new GraphicsPath();
            sidePath.AddPolygon(new PointF[] { corners[1], corners[2], corners[6], corners[5] });
            Brush sideBrush = BrushFactory.ahym(fill, PathConverter.amfg(sidePath), 0.5f);
            context.__n5feceb66ffc86f38d952786c(sideBrush, sidePath);
            context.__n5feceb66ffc86f38d952786c(pen, sidePath);
        }
    }

    /// <summary>
    /// Builds a closed polygon that runs along the upper edge and returns along the lower edge in
    /// reverse. With three samples the front polygon is U0, U1, U2, L2, L1, L0.
    /// </summary>
    private static void DrawRibbon(RenderContext2 context, ChartModel2 source, DataPoint2 dataPoint, PointF[] frontUpper, PointF[] backUpper, PointF[] frontLower, PointF[] backLower)
    {
        ChartFill fill = dataPoint.ajuj();
        Pen pen = LineDrawer.amim(dataPoint.ajuk());
        var rotation = source.__n785f3ec7eb32f30b90cd0fcf();

        // Values up to 90, 360 itself, and values strictly between 270 and 360 draw the front
        // face. Values in (90, 270] draw the back face. Values above 360 draw neither.
        if (rotation <= 90 || rotation == 360 || (rotation > 270 && rotation < 360))
        {
            PointF[] front = new PointF[frontUpper.Length * 2];
            for (int i = 0; i < frontUpper.Length; i++)
            {
                front[i] = frontUpper[i];
                front[front.Length - 1 - i] = frontLower[i];
            }

            GraphicsPath frontPath = new GraphicsPath();
            frontPath.AddPolygon(front);
            // Unlike the quads, the ribbon uses the brush overload without a factor argument.
            Brush frontBrush = BrushFactory.ahym(fill, PathConverter.amfg(frontPath));
            context.__n5feceb66ffc86f38d952786c(frontBrush, frontPath);
            context.__n5feceb66ffc86f38d952786c(pen, frontPath);
            return;
        }

        if (rotation <= 270)
        {
            PointF[] back = new PointF[backUpper.Length * 2];
            for (int i = 0; i < backUpper.Length; i++)
            {
                back[i] = backUpper[i];
                back[back.Length - 1 - i] = backLower[i];
            }

            GraphicsPath backPath = new GraphicsPath();
            backPath.AddPolygon(back);
            Brush backBrush = BrushFactory.ahym(fill, PathConverter.amfg(backPath));
            context.__n5feceb66ffc86f38d952786c(backBrush, backPath);
            context.__n5feceb66ffc86f38d952786c(pen, backPath);
        }
    }

    /// <summary>
    /// Returns two points from Painter.pam. The offset passed is twice the distance of position
    /// from center. For example, center 100 and position 80 give offset 40 with selectors 0 and 3.
    /// A position at or left of center uses selectors 0 and 3, and a position to the right uses 1
    /// and 2.
    /// </summary>
    private static PointF[] CalculateTangentPoints(ChartModel2 source, float position, float depth, float radius, RenderContext2 context)
    {
        PointF[] points = new PointF[2];
        float center = source.cxv().axsu();
        float offset;
        if (position <= center)
        {
            offset = 2f * (center - position);
            points[0] = Painter.pam(source, radius, offset, depth, 0);
            points[1] = Painter.pam(source, radius, offset, depth, 3);
        }
        else
        {
            offset = 2f * (position - center);
            points[0] = Painter.pam(source, radius, offset, depth, 1);
            points[1] = Painter.pam(source, radius, offset, depth, 2);
        }

        return points;
    }
}
