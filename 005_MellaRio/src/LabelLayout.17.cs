/*
 * Places short segments at evenly spaced points along the line between the two corners that
 * ChartLabelLayout2.GetLabelCorners returns for the plot area. The walk is a major pass followed
 * by a minor pass, and each pass puts segments on the sides chosen by its LabelPosition4 setting.
 * Lines at 45 degrees or flatter are walked along x and get vertical segments; steeper lines are
 * walked along y and get horizontal ones. The outer loop runs once, or twice when a positive
 * offset is still left after setup: the second run uses the corners moved up by that offset.
 */
using System;
using System.Drawing;

internal partial struct LabelLayout
{
    private static void TraceOutline(RenderContext context, Canvas2 canvas, int offset)
    {
        PlotArea2 plotArea = canvas.arui();
        plotArea.alem();

        // When both the major and the minor settings are None, neither pass would flag any side,
        // so the method returns before doing any work.
        if (canvas.__n3fdba35f04dc8c462986c992() == LabelPosition4.None
            && canvas.__n4523540f1504cd17100c4835() == LabelPosition4.None)
        {
            return;
        }
        if (!canvas.aruk().agyb())
        {
            return;
        }

        PointF[] corners = ChartLabelLayout2.GetLabelCorners(plotArea);
        // Equal corners make dx and dy zero, so x and y would never move and the walking loops
        // below would never end; returning here prevents that.
        if (corners[0] == corners[1])
        {
            return;
        }
        double angle;
        // Equal X values would divide by zero in the Atan argument, so a vertical line is given
        // PI/2 directly. For example, corners (0,0) and (100,100) give Atan(1) = PI/4 and take the
        // x-walk branch, while (0,0) and (0,50) give PI/2 and take the y-walk branch.
        if (corners[1].X == corners[0].X)
        {
            angle = Math.PI / 2;
        }
        else
        {
            angle = Math.Atan(Math.Abs((corners[0].Y - corners[1].Y) / (corners[1].X - corners[0].X)));
        }

        int range = (int)canvas.__nb17ef6d19c7a5b1ee83b907c();
        int unit = (int)canvas.__nf5ca38f748a1d6eaf726b8a4();
        ScaleInfo scale = canvas.__nd4735e3a265e16eee03f5971();
        bool dateMode = canvas.arui().__n7a61b53701befdae0eeeffae();
        bool inclusive = canvas.__n5feceb66ffc86f38d952786c() || plotArea.__ne29c9c180c6279b0b02abd6a();

        int steps;
        if (inclusive)
        {
            steps = CalculateDateDifference(scale, range, unit, dateMode) + 1;
        }
        else
        {
            steps = CalculateDateDifference(scale, range, unit, dateMode);
            if (steps == 0)
            {
                // A zero step count is raised to 1 so that dx and dy stay finite, and the walk
                // then covers the whole line in one step.
                steps = 1;
            }
        }

        // When this plot-area value is negative, the offset is applied to the corners before any
        // segments are placed and then cleared. The outer loop therefore makes a single pass at
        // the shifted position instead of two passes.
        if (plotArea.__n6208ef0f7750c111548cf90b() < 0 && offset > 0)
        {
            corners[0].Y -= offset;
            corners[1].Y -= offset;
            offset = 0;
        }

        // The outer loop ends only at the check after the passes. It repeats once, with the
        // corners moved up, only if offset is still positive at that point.
        while (true)
        {
            PointF start;
            PointF end;
            float dx;
            float dy;
            float x;
            float y;

            // PI/4 is the split point, and a 45-degree line counts as shallow.
            if (angle <= Math.PI / 4)
            {
                bool majorAbove = false;
                bool majorBelow = false;
                switch (canvas.__n3fdba35f04dc8c462986c992())
                {
                    case LabelPosition4.Cross:
                        majorAbove = true;
                        majorBelow = true;
                        break;
                    case LabelPosition4.Inside:
                        // A negative value for this plot-area property swaps which side Inside and
                        // Outside refer to.
                        if (plotArea.__n6208ef0f7750c111548cf90b() < 0)
                        {
                            majorBelow = true;
                        }
                        else
                        {
                            majorAbove = true;
                        }
                        break;
                    case LabelPosition4.Outside:
                        if (plotArea.__n6208ef0f7750c111548cf90b() < 0)
                        {
                            majorAbove = true;
                        }
                        else
                        {
                            majorBelow = true;
                        }
                        break;
                }

                // This canvas flag reverses the walk so that it starts at corners[1]. The loop
                // conditions accept either direction.
                if (canvas.__n73475cb40a568e8da8a045ce())
                {
                    start = corners[1];
                    end = corners[0];
                }
                else
                {
                    start = corners[0];
                    end = corners[1];
                }
                dx = (end.X - start.X) / steps;
                dy = (end.Y - start.Y) / steps;
                x = start.X;
                y = start.Y;

                // The range test works in either direction. The Math.Round tests also let x stand
                // slightly past an endpoint through float drift, so the last point is still
                // processed. For example, with end.X = 100, an x of 100.0001 rounds to 100 and
                // stays in the loop.
                while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X)
                    || Math.Round(x) == Math.Round(start.X) || Math.Round(x) == Math.Round(end.X))
                {
                    if (majorAbove)
                    {
                        // Each segment is perpendicular to the walk and has length arut(). It
                        // extends from the current point toward smaller y when placed above and
                        // toward larger y when placed below.
                        canvas.aruk().__n5feceb66ffc86f38d952786c(x, y - canvas.arut(), x, y);
                    }
                    if (majorBelow)
                    {
                        canvas.aruk().__n5feceb66ffc86f38d952786c(x, y, x, y + canvas.arut());
                    }
                    // The advance is the date difference across one interval after
                    // AddDateInterval, measured in slices and clamped to at least 1 so x always
                    // moves. If the difference is 5, x moves 5 * dx.
                    int majorStep = Math.Max(1, CalculateDateDifference(scale, AddDateInterval(scale, canvas.__ne629fa6598d732768f7c726b(), (int)canvas.__n8527a891e224136950ff32ca(), unit, dateMode), unit, dateMode));
                    x += dx * majorStep;
                    y += dy * majorStep;
                }

                bool minorAbove = false;
                bool minorBelow = false;
                switch (canvas.__n4523540f1504cd17100c4835())
                {
                    case LabelPosition4.Cross:
                        minorAbove = true;
                        minorBelow = true;
                        break;
                    case LabelPosition4.Inside:
                        if (plotArea.__n6208ef0f7750c111548cf90b() < 0)
                        {
                            minorBelow = true;
                        }
                        else
                        {
                            minorAbove = true;
                        }
                        break;
                    case LabelPosition4.Outside:
                        if (plotArea.__n6208ef0f7750c111548cf90b() < 0)
                        {
                            minorAbove = true;
                        }
                        else
                        {
                            minorBelow = true;
                        }
                        break;
                }

                // The minor pass restarts at the start corner because the major pass left x and y
                // beyond the line.
                x = start.X;
                y = start.Y;
                while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X)
                    || Math.Round(x) == Math.Round(start.X) || Math.Round(x) == Math.Round(end.X))
                {
                    if (minorAbove)
                    {
                        // Minor segments use aruu() as their length, where major segments use
                        // arut().
                        canvas.aruk().__n5feceb66ffc86f38d952786c(x, y - canvas.aruu(), x, y);
                    }
                    if (minorBelow)
                    {
                        canvas.aruk().__n5feceb66ffc86f38d952786c(x, y, x, y + canvas.aruu());
                    }
                    int minorStep = Math.Max(1, CalculateDateDifference(scale, AddDateInterval(scale, canvas.__n9400f1b21cb527d7fa3d3eab(), (int)canvas.__n4ec9599fc203d176a301536c(), unit, dateMode), unit, dateMode));
                    x += dx * minorStep;
                    y += dy * minorStep;
                }
            }
            else
            {
                var rotation = plotArea.__nc2356069e9d1e79ca9243781();
                // rightSide is true for rotations below 90 or in the range from 225 up to but not
                // including 270. For example, 45 and 240 give true and 180 gives false. It decides
                // which side Inside and Outside map to.
                bool rightSide = rotation < 90 || (rotation >= 225 && rotation < 270);

                bool majorRight = false;
                bool majorLeft = false;
                switch (canvas.__n3fdba35f04dc8c462986c992())
                {
                    case LabelPosition4.Cross:
                        majorRight = true;
                        majorLeft = true;
                        break;
                    case LabelPosition4.Inside:
                        majorRight = rightSide;
                        majorLeft = !rightSide;
                        break;
                    case LabelPosition4.Outside:
                        majorRight = !rightSide;
                        majorLeft = rightSide;
                        break;
                }

                if (canvas.__n73475cb40a568e8da8a045ce())
                {
                    start = corners[1];
                    end = corners[0];
                }
                else
                {
                    start = corners[0];
                    end = corners[1];
                }
                dx = (end.X - start.X) / steps;
                dy = (end.Y - start.Y) / steps;
                x = start.X;
                y = start.Y;

                // In this branch the walk ends on the y coordinate, with the same tolerance for an
                // endpoint as the x walk.
                while ((start.Y <= y && y <= end.Y) || (start.Y >= y && y >= end.Y)
                    || Math.Round(y) == Math.Round(start.Y) || Math.Round(y) == Math.Round(end.Y))
                {
                    if (majorRight)
                    {
                        canvas.aruk().__n5feceb66ffc86f38d952786c(x, y, x + canvas.arut(), y);
                    }
                    if (majorLeft)
                    {
                        canvas.aruk().__n5feceb66ffc86f38d952786c(x - canvas.arut(), y, x, y);
                    }
                    // The stride is computed the same way as in the shallow branch, so both
                    // orientations space major segments identically.
                    int majorStep = Math.Max(1, CalculateDateDifference(scale, AddDateInterval(scale, canvas.__ne629fa6598d732768f7c726b(), (int)canvas.__n8527a891e224136950ff32ca(), unit, dateMode), unit, dateMode));
                    x += dx * majorStep;
                    y += dy * majorStep;
                }

                bool minorRight = false;
                bool minorLeft = false;
                switch (canvas.__n4523540f1504cd17100c4835())
                {
                    case LabelPosition4.Cross:
                        minorRight = true;
                        minorLeft = true;
                        break;
                    case LabelPosition4.Inside:
                        minorRight = rightSide;
                        minorLeft = !rightSide;
                        break;
                    case LabelPosition4.Outside:
                        minorRight = !rightSide;
                        minorLeft = rightSide;
                        break;
                }

                x = start.X;
                y = start.Y;
                // The minor walk along y again starts from the start corner.
                while ((start.Y <= y && y <= end.Y) || (start.Y >= y && y >= end.Y)
                    || Math.Round(y) == Math.Round(start.Y) || Math.Round(y) == Math.Round(end.Y))
                {
                    if (minorRight)
                    {
                        canvas.aruk().__n5feceb66ffc86f38d952786c(x, y, x + canvas.aruu(), y);
                    }
                    if (minorLeft)
                    {
                        canvas.aruk().__n5feceb66ffc86f38d952786c(x - canvas.aruu(), y, x, y);
                    }
                    // The minor stride is clamped to at least 1, which guarantees that y keeps
                    // moving toward the end of the line.
                    int minorStep = Math.Max(1, CalculateDateDifference(scale, AddDateInterval(scale, canvas.__n9400f1b21cb527d7fa3d3eab(), (int)canvas.__n4ec9599fc203d176a301536c(), unit, dateMode), unit, dateMode));
                    x += dx * minorStep;
                    y += dy * minorStep;
                }
            }

            // Clearing offset after the shift allows at most one extra run of the outer loop.
            if (offset <= 0)
            {
                return;
            }
            corners[0].Y -= offset;
            corners[1].Y -= offset;
            offset = 0;
        }
    }
}
