/*
 * Places major and minor tick marks along one axis line. RenderStroke takes the axis end points
 * from Geometry and uses the line's slope to choose a horizontal or vertical layout. It splits the
 * line into equal steps, then walks it and hands each mark's two end points to the object from
 * axis.arvf(); minor marks start half a step in. IsWithin decides when a walk has passed the far
 * end, allowing for float drift by rounding. When offset is positive the whole walk runs again
 * with the line moved up by offset, so one call gives at most two passes.
 */
using System;
using System.Drawing;

internal partial struct LabelLayout2
{
    /// <summary>
    /// divisions sets the step count and offset is a vertical shift for an optional second pass;
    /// offset is read once and set to 0 after use.
    /// </summary>
    private static void RenderStroke(RenderContext2 context, AxisScale axis, int offset, int divisions)
    {
        ChartModel model = axis.arvd();
        // Called before either early return, so it runs even when no marks are placed.
        model.alfh();
        // With both the major and minor styles set to None there is nothing to place.
        if (axis.__n3fdba35f04dc8c462986c992() == BorderStyle8.None && axis.__n4523540f1504cd17100c4835() == BorderStyle8.None)
        {
            return;
        }
        // If the object that receives the segments reports false here, no marks are passed to it.
        if (!axis.arvf().agyw())
        {
            return;
        }

        // When true, each division gets its own step; otherwise the two end points count as marks
        // and one step fewer is used (see count below).
        bool betweenCategories = axis.__n5feceb66ffc86f38d952786c() || axis.arvd().__ne29c9c180c6279b0b02abd6a();

        PointF[] points;
        if (axis.arve() != AnchorMode2.Custom)
        {
            points = Geometry.albd(model);
        }
        else
        {
            // Custom anchoring takes its end points from the other Geometry call and always uses
            // one step per division.
            points = Geometry.albe(model);
            betweenCategories = true;
        }

        double angle;
        // A vertical line would divide by zero in the slope, so the angle is set straight to a
        // right angle. Example: (50, 0) to (50, 300) gives π/2.
        if (points[1].X == points[0].X)
        {
            angle = Math.PI / 2;
        }
        else
        {
            // Only the absolute slope matters, so the result lies in [0, π/2]. Example: (0, 100)
            // to (200, 100) gives 0, which takes the horizontal layout below.
            angle = Math.Atan(Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        }

        int count;
        if (betweenCategories)
        {
            count = divisions;
        }
        else
        {
            // Example: 5 divisions give 4 steps, so marks land on both ends; 1 division would give
            // 0 steps and a division by zero, so it is raised to 1.
            count = divisions - 1;
            if (count == 0)
            {
                count = 1;
            }
        }

        // With a negative model value the shift is applied up front and offset is cleared, so only
        // the shifted line is walked and the loop ends after one pass.
        if (model.__n6208ef0f7750c111548cf90b() < 0 && offset > 0)
        {
            points[0].Y -= offset;
            points[1].Y -= offset;
            offset = 0;
        }

        // Runs at most twice: a second pass happens only when offset is still positive after the
        // first, and offset is cleared before that pass starts.
        while (true)
        {
            PointF start;
            PointF end;
            float stepX;
            float stepY;
            float x;
            float y;

            // At 45 degrees or less the line is treated as horizontal: marks stick up or down from
            // it and the walk is bounded by X.
            if (angle <= Math.PI / 4)
            {
                bool majorUp = false;
                bool majorDown = false;
                // Cross places marks on both sides; Inside and Outside pick opposite sides,
                // flipped by the sign of the model value. Example: Inside with a value of 0 or
                // more goes up, and with a negative value goes down.
                switch (axis.__n3fdba35f04dc8c462986c992())
                {
                    case BorderStyle8.Cross:
                        majorUp = true;
                        majorDown = true;
                        break;
                    case BorderStyle8.Inside:
                        if (model.__n6208ef0f7750c111548cf90b() < 0)
                        {
                            majorDown = true;
                        }
                        else
                        {
                            majorUp = true;
                        }
                        break;
                    case BorderStyle8.Outside:
                        if (model.__n6208ef0f7750c111548cf90b() < 0)
                        {
                            majorUp = true;
                        }
                        else
                        {
                            majorDown = true;
                        }
                        break;
                }

                // When true the walk starts from points[1], so the first mark, and any short
                // leftover gap, fall at the opposite end.
                if (axis.__n73475cb40a568e8da8a045ce())
                {
                    start = points[1];
                    end = points[0];
                }
                else
                {
                    start = points[0];
                    end = points[1];
                }
                // Example: start (0, 100), end (200, 100) and count 4 give stepX 50 and stepY 0.
                stepX = (end.X - start.X) / count;
                stepY = (end.Y - start.Y) / count;
                // A zero-length line would never advance the walk, so nothing is placed.
                if (stepX == 0f && stepY == 0f)
                {
                    return;
                }

                x = start.X;
                y = start.Y;
                // Each mark moves by the step times the axis multiplier. Example: with multiplier
                // 1 and the steps above, major marks fall at X = 0, 50, 100, 150 and 200.
                while (IsWithin(x, start.X, end.X))
                {
                    if (majorUp)
                    {
                        // Mark length comes from axis.arvo() for major marks and axis.arvp() for
                        // minor ones; up means smaller Y.
                        axis.arvf().__n5feceb66ffc86f38d952786c(x, y - axis.arvo(), x, y);
                    }
                    if (majorDown)
                    {
                        axis.arvf().__n5feceb66ffc86f38d952786c(x, y, x, y + axis.arvo());
                    }
                    x += axis.__nb7a56873cd771f2c446d369b() * stepX;
                    y += axis.__nb7a56873cd771f2c446d369b() * stepY;
                }

                bool minorUp = false;
                bool minorDown = false;
                switch (axis.__n4523540f1504cd17100c4835())
                {
                    case BorderStyle8.Cross:
                        minorUp = true;
                        minorDown = true;
                        break;
                    case BorderStyle8.Inside:
                        if (model.__n6208ef0f7750c111548cf90b() < 0)
                        {
                            minorDown = true;
                        }
                        else
                        {
                            minorUp = true;
                        }
                        break;
                    case BorderStyle8.Outside:
                        if (model.__n6208ef0f7750c111548cf90b() < 0)
                        {
                            minorUp = true;
                        }
                        else
                        {
                            minorDown = true;
                        }
                        break;
                }

                // Minor marks start half a step (times the multiplier) in, so in the example they
                // fall at X = 25, 75, 125 and 175.
                x = start.X + axis.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                y = start.Y + axis.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                while (IsWithin(x, start.X, end.X))
                {
                    if (minorUp)
                    {
                        axis.arvf().__n5feceb66ffc86f38d952786c(x, y - axis.arvp(), x, y);
                    }
                    if (minorDown)
                    {
                        axis.arvf().__n5feceb66ffc86f38d952786c(x, y, x, y + axis.arvp());
                    }
                    // With no major marks, a second minor mark is placed half a step further on,
                    // so in the example minor marks also appear at 50, 100, 150 and 200.
                    if (axis.__n3fdba35f04dc8c462986c992() == BorderStyle8.None)
                    {
                        x += axis.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                        y += axis.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                        // The extra mark is placed only if its Y still lies within the line's Y
                        // range.
                        if (IsWithin(y, start.Y, end.Y))
                        {
                            if (minorUp)
                            {
                                axis.arvf().__n5feceb66ffc86f38d952786c(x, y - axis.arvp(), x, y);
                            }
                            if (minorDown)
                            {
                                axis.arvf().__n5feceb66ffc86f38d952786c(x, y, x, y + axis.arvp());
                            }
                        }
                        // The half step is taken back so the full step below keeps the minor
                        // positions in line.
                        x -= axis.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                        y -= axis.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                    }
                    x += axis.__nb7a56873cd771f2c446d369b() * stepX;
                    y += axis.__nb7a56873cd771f2c446d369b() * stepY;
                }
            }
            else
            {
                // Steeper lines are treated as vertical: marks point left or right and the walk is
                // bounded by Y.
                bool majorRight = false;
                bool majorLeft = false;
                switch (axis.__n3fdba35f04dc8c462986c992())
                {
                    case BorderStyle8.Cross:
                        majorRight = true;
                        majorLeft = true;
                        break;
                    case BorderStyle8.Inside:
                        // The side depends on where the model value falls against 90, 225 and 270:
                        // Inside goes right below 90, left from 90 up to 225, right from 225 up to
                        // 270, and left from 270 on.
                        if (model.__nc2356069e9d1e79ca9243781() < 90)
                        {
                            majorRight = true;
                        }
                        else if (model.__nc2356069e9d1e79ca9243781() < 225)
                        {
                            majorLeft = true;
                        }
                        else if (model.__nc2356069e9d1e79ca9243781() >= 270)
                        {
                            majorLeft = true;
                        }
                        else
                        {
                            majorRight = true;
                        }
                        break;
                    case BorderStyle8.Outside:
                        // Outside takes the opposite side from Inside in each of the same ranges.
                        if (model.__nc2356069e9d1e79ca9243781() < 90)
                        {
                            majorLeft = true;
                        }
                        else if (model.__nc2356069e9d1e79ca9243781() < 225)
                        {
                            majorRight = true;
                        }
                        else if (model.__nc2356069e9d1e79ca9243781() >= 270)
                        {
                            majorRight = true;
                        }
                        else
                        {
                            majorLeft = true;
                        }
                        break;
                }

                // Same start and end choice, step sizes and zero-length stop as the horizontal
                // layout.
                if (axis.__n73475cb40a568e8da8a045ce())
                {
                    start = points[1];
                    end = points[0];
                }
                else
                {
                    start = points[0];
                    end = points[1];
                }
                stepX = (end.X - start.X) / count;
                stepY = (end.Y - start.Y) / count;
                if (stepX == 0f && stepY == 0f)
                {
                    return;
                }

                x = start.X;
                y = start.Y;
                // Mirrors the horizontal walk with Y as the bound; a right mark runs from x to x
                // plus the length, a left mark from x minus the length to x.
                while (IsWithin(y, start.Y, end.Y))
                {
                    if (majorRight)
                    {
                        axis.arvf().__n5feceb66ffc86f38d952786c(x, y, x + axis.arvo(), y);
                    }
                    if (majorLeft)
                    {
                        axis.arvf().__n5feceb66ffc86f38d952786c(x - axis.arvo(), y, x, y);
                    }
                    x += axis.__nb7a56873cd771f2c446d369b() * stepX;
                    y += axis.__nb7a56873cd771f2c446d369b() * stepY;
                }

                bool minorRight = false;
                bool minorLeft = false;
                // Minor sides use the minor style with the same ranges as the major one.
                switch (axis.__n4523540f1504cd17100c4835())
                {
                    case BorderStyle8.Cross:
                        minorRight = true;
                        minorLeft = true;
                        break;
                    case BorderStyle8.Inside:
                        if (model.__nc2356069e9d1e79ca9243781() < 90)
                        {
                            minorRight = true;
                        }
                        else if (model.__nc2356069e9d1e79ca9243781() < 225)
                        {
                            minorLeft = true;
                        }
                        else if (model.__nc2356069e9d1e79ca9243781() >= 270)
                        {
                            minorLeft = true;
                        }
                        else
                        {
                            minorRight = true;
                        }
                        break;
                    case BorderStyle8.Outside:
                        if (model.__nc2356069e9d1e79ca9243781() < 90)
                        {
                            minorLeft = true;
                        }
                        else if (model.__nc2356069e9d1e79ca9243781() < 225)
                        {
                            minorRight = true;
                        }
                        else if (model.__nc2356069e9d1e79ca9243781() >= 270)
                        {
                            minorRight = true;
                        }
                        else
                        {
                            minorLeft = true;
                        }
                        break;
                }

                // The half-step start, and the extra half-step mark when the major style is None,
                // match the horizontal layout.
                x = start.X + axis.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                y = start.Y + axis.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                while (IsWithin(y, start.Y, end.Y))
                {
                    if (minorRight)
                    {
                        axis.arvf().__n5feceb66ffc86f38d952786c(x, y, x + axis.arvp(), y);
                    }
                    if (minorLeft)
                    {
                        axis.arvf().__n5feceb66ffc86f38d952786c(x - axis.arvp(), y, x, y);
                    }
                    if (axis.__n3fdba35f04dc8c462986c992() == BorderStyle8.None)
                    {
                        x += axis.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                        y += axis.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                        if (IsWithin(y, start.Y, end.Y))
                        {
                            if (minorRight)
                            {
                                axis.arvf().__n5feceb66ffc86f38d952786c(x, y, x + axis.arvp(), y);
                            }
                            if (minorLeft)
                            {
                                axis.arvf().__n5feceb66ffc86f38d952786c(x - axis.arvp(), y, x, y);
                            }
                        }
                        x -= axis.__nb7a56873cd771f2c446d369b() * stepX / 2f;
                        y -= axis.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                    }
                    x += axis.__nb7a56873cd771f2c446d369b() * stepX;
                    y += axis.__nb7a56873cd771f2c446d369b() * stepY;
                }
            }

            // No positive offset left means marks were placed on the unshifted or already shifted
            // line, so the call ends.
            if (offset <= 0)
            {
                return;
            }
            // Moves both end points up by offset and clears it, so the next pass is the last.
            points[0].Y -= offset;
            points[1].Y -= offset;
            offset = 0;
        }
    }

    /// <summary>
    /// True when value lies between first and last in either order, ends included, or rounds to the
    /// same whole number as either end.
    /// </summary>
    private static bool IsWithin(float value, float first, float last)
    {
        // The rounding checks let a position that float sums push just past an end still count.
        // Example: with last = 200, a value of 200.3 is out of range but rounds to 200, so the
        // last mark is still placed.
        return (first <= value && value <= last)
            || (first >= value && value >= last)
            || Math.Round((double)value) == Math.Round((double)first)
            || Math.Round((double)value) == Math.Round((double)last);
    }
}
