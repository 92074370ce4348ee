/*
 * Draws short marks across the segment between the two points that EdgePoints.aqba returns for the
 * axis's chart data. The segment is split into equal steps counted by GetDateDifference. Major
 * marks, ofa() long, are placed every majorSpan steps and minor marks, ofb() long, every minorSpan
 * steps, each set walking from the same start point. The first EdgeKind from the axis places the
 * major marks and the second places the minor marks, to one side, the other or both. A positive
 * offset draws the whole set a second time, shifted up by offset, unless the shift is applied
 * before the first pass.
 */
using System;
using System.Drawing;

internal partial struct LabelLayout
{
    private static void DrawEdgeSegments(RenderContext3 context, AxisScale axis, int offset)
    {
        ChartData2 chartData = axis.oen();
        // afnn() runs before any early return, so it is called even when nothing ends up drawn.
        chartData.afnn();
        // The first edge kind drives the major marks and the second drives the minor marks, so
        // with both None there is nothing to draw.
        if (axis.__n3fdba35f04dc8c462986c992() == EdgeKind.None && axis.__n4523540f1504cd17100c4835() == EdgeKind.None)
            return;
        // oeq() is also the last argument of every LineDrawer.wtv call below.
        if (!axis.oeq().awls())
            return;

        PointF[] points = EdgePoints.aqba(chartData);
        // A zero-length segment has no direction to step along.
        if (points[0] == points[1])
            return;
        double angle;
        // A vertical segment would divide by zero in the slope, so it is set to 90 degrees
        // directly. Abs keeps the angle in 0 to pi/2; for example, (0,0) to (100,100) gives
        // atan(1), which is 45 degrees.
        if (points[1].X == points[0].X)
            angle = Math.PI / 2;
        else
            angle = Math.Atan(Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        int degrees = MathUtil2.awkl(180d * angle / Math.PI);
        // Segments at or below the MathUtil2.awkh angle take the horizontal branch, where x bounds
        // the walk and marks stand vertically.
        bool horizontal = !(degrees > MathUtil2.awkh);

        int majorValue = (int)axis.__nb17ef6d19c7a5b1ee83b907c();
        int unitValue = (int)axis.__nf5ca38f748a1d6eaf726b8a4();
        Affine2D unitKind = axis.__nd4735e3a265e16eee03f5971();
        bool includeLast;
        // The axis flag forces the extra step; otherwise chartData decides.
        if (axis.__n5feceb66ffc86f38d952786c())
            includeLast = true;
        else
            includeLast = chartData.__ne29c9c180c6279b0b02abd6a();
        int steps;
        if (includeLast)
        {
            // The +1 adds a slot for a mark at the far end; a difference of 5 gives 6 steps.
            steps = GetDateDifference(unitKind, majorValue, unitValue, axis.oen().__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            steps = GetDateDifference(unitKind, majorValue, unitValue, axis.oen().__n7a61b53701befdae0eeeffae());
            // Keeps the step division below from dividing by zero.
            if (steps == 0)
                steps = 1;
        }

        // When this chartData value is negative, the shift is applied before drawing and offset is
        // cleared, so only the shifted set is drawn.
        if (chartData.__n59e19706d51d39f66711c265() < 0 && offset > 0)
        {
            points[0].Y -= offset;
            points[1].Y -= offset;
            offset = 0;
        }

        // Runs at most twice: after offset is cleared, the check at the bottom returns.
        while (true)
        {
            PointF start;
            PointF end;
            if (!horizontal)
            {
                bool majorRight = false;
                bool majorLeft = false;
                // Inside and Outside choose mirror-image sides from the
                // __nd029fa3a95e174a19934857f() value: Inside marks right below 90, left from 90
                // to 224, right from 225 to 269 and left from 270 up.
                switch (axis.__n3fdba35f04dc8c462986c992())
                {
                    case EdgeKind.Cross:
                        majorRight = true;
                        majorLeft = true;
                        break;
                    case EdgeKind.Inside:
                        if (chartData.__nd029fa3a95e174a19934857f() < 90)
                            majorRight = true;
                        else if (chartData.__nd029fa3a95e174a19934857f() < 225)
                            majorLeft = true;
                        else if (chartData.__nd029fa3a95e174a19934857f() >= 270)
                            majorLeft = true;
                        else
                            majorRight = true;
                        break;
                    case EdgeKind.Outside:
                        if (chartData.__nd029fa3a95e174a19934857f() < 90)
                            majorLeft = true;
                        else if (chartData.__nd029fa3a95e174a19934857f() < 225)
                            majorRight = true;
                        else if (chartData.__nd029fa3a95e174a19934857f() >= 270)
                            majorRight = true;
                        else
                            majorLeft = true;
                        break;
                }

                // The swap makes the walk start from points[1] instead of points[0].
                if (axis.__n44cb730c420480a0477b505a())
                {
                    start = points[1];
                    end = points[0];
                }
                else
                {
                    start = points[0];
                    end = points[1];
                }
                // The step is the per-unit move along the segment. For example, y from 50 to 250
                // with 4 steps gives stepY = 50.
                float stepX = (end.X - start.X) / steps;
                float stepY = (end.Y - start.Y) / steps;
                float x = start.X;
                float y = start.Y;
                // The range test accepts y on either side of the start-to-end span so it works
                // whichever endpoint is first; the rounded-equality terms keep the first and last
                // marks when float drift pushes y just past an endpoint. If the step factor below
                // came out as zero, y would never leave the span, so the loop stops there.
                while ((start.Y <= y && y <= end.Y) || (start.Y >= y && y >= end.Y)
                    || Math.Round(y) == Math.Round(start.Y) || Math.Round(y) == Math.Round(end.Y))
                {
                    if (majorRight)
                        LineDrawer.wtv(context, x, y, x + axis.ofa(), y, axis.oeq());
                    if (majorLeft)
                        LineDrawer.wtv(context, x - axis.ofa(), y, x, y, axis.oeq());
                    // This converts the major interval into a count of steps with the same unit
                    // kind and unit value used for steps, so x and y advance by whole steps.
                    int majorSpan = GetDateDifference(unitKind, AddDateUnits(axis.__nd4735e3a265e16eee03f5971(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.oen().__n7a61b53701befdae0eeeffae()), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.oen().__n7a61b53701befdae0eeeffae());
                    if (majorSpan <= 0)
                        break;
                    // With stepY = 50 and majorSpan = 2, marks land at y = 50, 150 and 250, then y
                    // = 350 fails every test and the loop ends.
                    x += stepX * majorSpan;
                    y += stepY * majorSpan;
                }

                // Minor marks use the second edge kind with the same angle ranges as the major
                // switch.
                bool minorRight = false;
                bool minorLeft = false;
                switch (axis.__n4523540f1504cd17100c4835())
                {
                    case EdgeKind.Cross:
                        minorRight = true;
                        minorLeft = true;
                        break;
                    case EdgeKind.Inside:
                        if (chartData.__nd029fa3a95e174a19934857f() < 90)
                            minorRight = true;
                        else if (chartData.__nd029fa3a95e174a19934857f() < 225)
                            minorLeft = true;
                        else if (chartData.__nd029fa3a95e174a19934857f() >= 270)
                            minorLeft = true;
                        else
                            minorRight = true;
                        break;
                    case EdgeKind.Outside:
                        if (chartData.__nd029fa3a95e174a19934857f() < 90)
                            minorLeft = true;
                        else if (chartData.__nd029fa3a95e174a19934857f() < 225)
                            minorRight = true;
                        else if (chartData.__nd029fa3a95e174a19934857f() >= 270)
                            minorRight = true;
                        else
                            minorLeft = true;
                        break;
                }

                // Resets to the start so the minor walk covers the same span as the major one.
                // Positions shared by both sets get both marks.
                x = start.X;
                y = start.Y;
                while ((start.Y <= y && y <= end.Y) || (start.Y >= y && y >= end.Y)
                    || Math.Round(y) == Math.Round(start.Y) || Math.Round(y) == Math.Round(end.Y))
                {
                    if (minorRight)
                        LineDrawer.wtv(context, x, y, x + axis.ofb(), y, axis.oeq());
                    if (minorLeft)
                        LineDrawer.wtv(context, x - axis.ofb(), y, x, y, axis.oeq());
                    bool dateFlag = axis.oen().__n7a61b53701befdae0eeeffae();
                    // dateFlag holds the same oen() value passed inline in the other span calls.
                    int minorSpan = GetDateDifference(unitKind, AddDateUnits(axis.__nd4735e3a265e16eee03f5971(), axis.__n9400f1b21cb527d7fa3d3eab(), (int)axis.__n4ec9599fc203d176a301536c(), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), dateFlag), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), dateFlag);
                    if (minorSpan <= 0)
                        break;
                    x += stepX * minorSpan;
                    y += stepY * minorSpan;
                }
            }
            else
            {
                // Horizontal marks pick their side from the sign of __n59e19706d51d39f66711c265()
                // rather than from the angle value: Inside marks below when it is negative,
                // Outside marks above.
                bool majorAbove = false;
                bool majorBelow = false;
                switch (axis.__n3fdba35f04dc8c462986c992())
                {
                    case EdgeKind.Cross:
                        majorAbove = true;
                        majorBelow = true;
                        break;
                    case EdgeKind.Inside:
                        if (chartData.__n59e19706d51d39f66711c265() < 0)
                            majorBelow = true;
                        else
                            majorAbove = true;
                        break;
                    case EdgeKind.Outside:
                        if (chartData.__n59e19706d51d39f66711c265() < 0)
                            majorAbove = true;
                        else
                            majorBelow = true;
                        break;
                }

                if (axis.__n44cb730c420480a0477b505a())
                {
                    start = points[1];
                    end = points[0];
                }
                else
                {
                    start = points[0];
                    end = points[1];
                }
                float stepX = (end.X - start.X) / steps;
                float stepY = (end.Y - start.Y) / steps;
                float x = start.X;
                float y = start.Y;
                // The test is on x because on a near-horizontal segment y may not change at all,
                // and a y test would then never fail.
                while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X)
                    || Math.Round(x) == Math.Round(start.X) || Math.Round(x) == Math.Round(end.X))
                {
                    if (majorAbove)
                        LineDrawer.wtv(context, x, y - axis.ofa(), x, y, axis.oeq());
                    if (majorBelow)
                        LineDrawer.wtv(context, x, y, x, y + axis.ofa(), axis.oeq());
                    // Same conversion as the major span in the other branch, but the walk is
                    // bounded by x.
                    int majorSpan = GetDateDifference(unitKind, AddDateUnits(axis.__nd4735e3a265e16eee03f5971(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.oen().__n7a61b53701befdae0eeeffae()), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.oen().__n7a61b53701befdae0eeeffae());
                    if (majorSpan <= 0)
                        break;
                    x += stepX * majorSpan;
                    y += stepY * majorSpan;
                }

                bool minorAbove = false;
                bool minorBelow = false;
                switch (axis.__n4523540f1504cd17100c4835())
                {
                    case EdgeKind.Cross:
                        minorAbove = true;
                        minorBelow = true;
                        break;
                    case EdgeKind.Inside:
                        if (chartData.__n59e19706d51d39f66711c265() < 0)
                            minorBelow = true;
                        else
                            minorAbove = true;
                        break;
                    case EdgeKind.Outside:
                        if (chartData.__n59e19706d51d39f66711c265() < 0)
                            minorAbove = true;
                        else
                            minorBelow = true;
                        break;
                }

                // Minor marks restart from the same endpoint as the major walk.
                x = start.X;
                y = start.Y;
                while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X)
                    || Math.Round(x) == Math.Round(start.X) || Math.Round(x) == Math.Round(end.X))
                {
                    if (minorAbove)
                        LineDrawer.wtv(context, x, y - axis.ofb(), x, y, axis.oeq());
                    if (minorBelow)
                        LineDrawer.wtv(context, x, y, x, y + axis.ofb(), axis.oeq());
                    // A zero or negative span ends the minor walk, as it does in the other loops.
                    int minorSpan = GetDateDifference(unitKind, AddDateUnits(axis.__nd4735e3a265e16eee03f5971(), axis.__n9400f1b21cb527d7fa3d3eab(), (int)axis.__n4ec9599fc203d176a301536c(), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.oen().__n7a61b53701befdae0eeeffae()), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.oen().__n7a61b53701befdae0eeeffae());
                    if (minorSpan <= 0)
                        break;
                    x += stepX * minorSpan;
                    y += stepY * minorSpan;
                }
            }

            // A positive offset that was not applied before drawing now moves both points up, and
            // the loop draws the marks again at the shifted position.
            if (offset <= 0)
                return;
            points[0].Y -= offset;
            points[1].Y -= offset;
            offset = 0;
        }
    }
}
