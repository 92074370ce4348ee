/*
 * Draws the major and minor tick marks of a date axis along the axis line taken from its chart
 * model. The line is cut into one step per base unit between the axis minimum date and its
 * maximum. Each tick series then advances by as many steps as one major or minor unit spans when
 * counted from that minimum date. The line's angle decides whether ticks stand upright on a flat
 * line or lie sideways on a steep one, and the tick style plus the chart's cross position or
 * rotation picks the side. A positive offset adds a pass on the line moved toward smaller Y, or
 * replaces the only pass when the cross position is negative.
 */
using System;
using System.Drawing;

internal partial struct LabelLayout2
{
    private static void RenderSegments(RenderContext2 context, AxisScale axis, int offset)
    {
        ChartModel chart = axis.GetModel();
        // The model is prepared before its axis line, cross position and rotation are read below.
        chart.Prepare();
        // Ticks are skipped only when both styles are None; a None style for just one series
        // leaves its side flags false, so its loop still walks the line but draws nothing.
        if (axis.MajorTickMark() == BorderStyle8.None && axis.MinorTickMark() == BorderStyle8.None)
        {
            return;
        }
        if (!axis.GetTickRenderer().CanDraw())
        {
            return;
        }

        PointF[] line = Geometry.GetAxisLine(chart);
        // A zero-length line has no direction to step along, so nothing is drawn.
        if (line[0] == line[1])
        {
            return;
        }
        // Angle of the line from horizontal, in the range 0 to π/2; a vertical line is set
        // directly because the division would be by zero. Example: (0,0) to (100,-100) gives
        // atan(1) = π/4, which still counts as flat below.
        double slope;
        if (line[1].X == line[0].X)
        {
            slope = Math.PI / 2;
        }
        else
        {
            slope = Math.Atan(Math.Abs((line[0].Y - line[1].Y) / (line[1].X - line[0].X)));
        }
        int maximum = (int)axis.MaximumValue();
        int baseUnit = (int)axis.BaseUnit();
        AxisScale2 minimum = axis.MinimumDate();

        bool betweenCategories = axis.IsBetweenCategories() || chart.PlotsBetweenCategories();
        int steps;
        if (betweenCategories)
        {
            // Between categories the line gets one extra step; a minimum and maximum 4 base units
            // apart gives 5 steps here and 4 otherwise.
            steps = DateDifference(minimum, maximum, baseUnit, axis.GetModel().IsDate1904()) + 1;
        }
        else
        {
            steps = DateDifference(minimum, maximum, baseUnit, axis.GetModel().IsDate1904());
            // Keeps the step size finite when the minimum and maximum fall in the same base unit.
            if (steps == 0)
            {
                steps = 1;
            }
        }

        // With a negative cross position the line is moved before the only pass, and clearing the
        // offset makes the check at the end of the loop stop after that pass.
        if (chart.CrossPosition() < 0 && offset > 0)
        {
            line[0].Y -= offset;
            line[1].Y -= offset;
            offset = 0;
        }

        // Runs at most twice: once on the original line and once more on the line moved by the
        // offset.
        while (true)
        {
            PointF start;
            PointF end;
            float stepX;
            float stepY;

            // A flat line, up to 45 degrees, gets upright ticks stepped along X.
            if (slope <= Math.PI / 4)
            {
                bool majorUp = false;
                bool majorDown = false;
                // Inside ticks point down when the cross position is negative and up otherwise,
                // and Outside ticks do the reverse; Cross draws both sides.
                switch (axis.MajorTickMark())
                {
                    case BorderStyle8.Cross:
                        majorUp = true;
                        majorDown = true;
                        break;
                    case BorderStyle8.Inside:
                        if (chart.CrossPosition() < 0)
                        {
                            majorDown = true;
                        }
                        else
                        {
                            majorUp = true;
                        }
                        break;
                    case BorderStyle8.Outside:
                        if (chart.CrossPosition() < 0)
                        {
                            majorUp = true;
                        }
                        else
                        {
                            majorDown = true;
                        }
                        break;
                }

                // A reversed axis starts at line[1], so the minimum date's mark sits at the other
                // end of the line.
                if (axis.IsReversed())
                {
                    start = line[1];
                    end = line[0];
                }
                else
                {
                    start = line[0];
                    end = line[1];
                }
                // Size of one base-unit step. Example: start.X 0, end.X 100 and 10 steps give
                // stepX 10, so a major span of 2 places marks at 0, 20, …, 100.
                stepX = (end.X - start.X) / steps;
                stepY = (end.Y - start.Y) / steps;

                float x = start.X;
                float y = start.Y;
                // The two range tests accept x between start and end in either direction. The
                // rounding tests still draw a mark when float drift puts x just past an end, such
                // as 100.00001 when the end is 100.
                while ((start.X <= x && x <= end.X)
                    || (start.X >= x && x >= end.X)
                    || Math.Round((double)x) == Math.Round((double)start.X)
                    || Math.Round((double)x) == Math.Round((double)end.X))
                {
                    if (majorUp)
                    {
                        // Up means smaller Y, so this mark runs from above the line down to it.
                        axis.GetTickRenderer().DrawLine(x, y - axis.GetMajorTickLength(), x, y);
                    }
                    if (majorDown)
                    {
                        axis.GetTickRenderer().DrawLine(x, y, x, y + axis.GetMajorTickLength());
                    }
                    // Each major step spans the number of base units in one major unit counted
                    // from the minimum date, so month or year units give uneven spacing in days. A
                    // zero difference would leave x unchanged, so the loop stops after the first
                    // mark.
                    int majorSpan = DateDifference(minimum, AddDateInterval(minimum, axis.MajorUnit(), (int)axis.MajorUnitScale(), (int)axis.BaseUnit(), axis.GetModel().IsDate1904()), (int)axis.BaseUnit(), axis.GetModel().IsDate1904());
                    if (majorSpan == 0)
                    {
                        break;
                    }
                    x += stepX * majorSpan;
                    y += stepY * majorSpan;
                }

                bool minorUp = false;
                bool minorDown = false;
                switch (axis.MinorTickMark())
                {
                    case BorderStyle8.Cross:
                        minorUp = true;
                        minorDown = true;
                        break;
                    case BorderStyle8.Inside:
                        if (chart.CrossPosition() < 0)
                        {
                            minorDown = true;
                        }
                        else
                        {
                            minorUp = true;
                        }
                        break;
                    case BorderStyle8.Outside:
                        if (chart.CrossPosition() < 0)
                        {
                            minorUp = true;
                        }
                        else
                        {
                            minorDown = true;
                        }
                        break;
                }

                // The minor series restarts at the same start point as the major one.
                x = start.X;
                y = start.Y;
                while ((start.X <= x && x <= end.X)
                    || (start.X >= x && x >= end.X)
                    || Math.Round((double)x) == Math.Round((double)start.X)
                    || Math.Round((double)x) == Math.Round((double)end.X))
                {
                    if (minorUp)
                    {
                        axis.GetTickRenderer().DrawLine(x, y - axis.GetMinorTickLength(), x, y);
                    }
                    if (minorDown)
                    {
                        axis.GetTickRenderer().DrawLine(x, y, x, y + axis.GetMinorTickLength());
                    }
                    // Same step count as the major span, but from the minor unit and its scale;
                    // zero again ends the series after its first mark.
                    int minorSpan = DateDifference(minimum, AddDateInterval(minimum, axis.MinorUnit(), (int)axis.MinorUnitScale(), (int)axis.BaseUnit(), axis.GetModel().IsDate1904()), (int)axis.BaseUnit(), axis.GetModel().IsDate1904());
                    if (minorSpan == 0)
                    {
                        break;
                    }
                    x += stepX * minorSpan;
                    y += stepY * minorSpan;
                }
            }
            else
            {
                // A steep line gets sideways ticks, and the loops test Y because Y changes more
                // than X along such a line.
                bool majorRight = false;
                bool majorLeft = false;
                switch (axis.MajorTickMark())
                {
                    case BorderStyle8.Cross:
                        majorRight = true;
                        majorLeft = true;
                        break;
                    case BorderStyle8.Inside:
                        // For Inside, a rotation below 90 or from 225 up to but not including 270
                        // goes right, and 90 to below 225 or 270 and up goes left. Example:
                        // rotation 240 falls to the final else and goes right.
                        if (chart.Rotation() < 90)
                        {
                            majorRight = true;
                        }
                        else if (chart.Rotation() < 225)
                        {
                            majorLeft = true;
                        }
                        else if (chart.Rotation() >= 270)
                        {
                            majorLeft = true;
                        }
                        else
                        {
                            majorRight = true;
                        }
                        break;
                    case BorderStyle8.Outside:
                        // Outside uses the same rotation bands as Inside with the sides swapped.
                        if (chart.Rotation() < 90)
                        {
                            majorLeft = true;
                        }
                        else if (chart.Rotation() < 225)
                        {
                            majorRight = true;
                        }
                        else if (chart.Rotation() >= 270)
                        {
                            majorRight = true;
                        }
                        else
                        {
                            majorLeft = true;
                        }
                        break;
                }

                if (axis.IsReversed())
                {
                    start = line[1];
                    end = line[0];
                }
                else
                {
                    start = line[0];
                    end = line[1];
                }
                stepX = (end.X - start.X) / steps;
                stepY = (end.Y - start.Y) / steps;

                float posX = start.X;
                float posY = start.Y;
                while ((start.Y <= posY && posY <= end.Y)
                    || (start.Y >= posY && posY >= end.Y)
                    || Math.Round((double)posY) == Math.Round((double)start.Y)
                    || Math.Round((double)posY) == Math.Round((double)end.Y))
                {
                    if (majorRight)
                    {
                        // Right means larger X, so the mark runs from the line outward in X.
                        axis.GetTickRenderer().DrawLine(posX, posY, posX + axis.GetMajorTickLength(), posY);
                    }
                    if (majorLeft)
                    {
                        axis.GetTickRenderer().DrawLine(posX - axis.GetMajorTickLength(), posY, posX, posY);
                    }
                    int majorSpan = DateDifference(minimum, AddDateInterval(minimum, axis.MajorUnit(), (int)axis.MajorUnitScale(), (int)axis.BaseUnit(), axis.GetModel().IsDate1904()), (int)axis.BaseUnit(), axis.GetModel().IsDate1904());
                    if (majorSpan == 0)
                    {
                        break;
                    }
                    posX += stepX * majorSpan;
                    posY += stepY * majorSpan;
                }

                bool minorRight = false;
                bool minorLeft = false;
                switch (axis.MinorTickMark())
                {
                    case BorderStyle8.Cross:
                        minorRight = true;
                        minorLeft = true;
                        break;
                    case BorderStyle8.Inside:
                        if (chart.Rotation() < 90)
                        {
                            minorRight = true;
                        }
                        else if (chart.Rotation() < 225)
                        {
                            minorLeft = true;
                        }
                        else if (chart.Rotation() >= 270)
                        {
                            minorLeft = true;
                        }
                        else
                        {
                            minorRight = true;
                        }
                        break;
                    case BorderStyle8.Outside:
                        if (chart.Rotation() < 90)
                        {
                            minorLeft = true;
                        }
                        else if (chart.Rotation() < 225)
                        {
                            minorRight = true;
                        }
                        else if (chart.Rotation() >= 270)
                        {
                            minorRight = true;
                        }
                        else
                        {
                            minorLeft = true;
                        }
                        break;
                }

                // The minor series restarts at the start point after the major series has moved
                // posX and posY.
                posX = start.X;
                posY = start.Y;
                while ((start.Y <= posY && posY <= end.Y)
                    || (start.Y >= posY && posY >= end.Y)
                    || Math.Round((double)posY) == Math.Round((double)start.Y)
                    || Math.Round((double)posY) == Math.Round((double)end.Y))
                {
                    if (minorRight)
                    {
                        axis.GetTickRenderer().DrawLine(posX, posY, posX + axis.GetMinorTickLength(), posY);
                    }
                    if (minorLeft)
                    {
                        axis.GetTickRenderer().DrawLine(posX - axis.GetMinorTickLength(), posY, posX, posY);
                    }
                    // The date-system flag is read once and passed to both date calls.
                    bool date1904 = axis.GetModel().IsDate1904();
                    int minorSpan = DateDifference(minimum, AddDateInterval(minimum, axis.MinorUnit(), (int)axis.MinorUnitScale(), (int)axis.BaseUnit(), date1904), (int)axis.BaseUnit(), date1904);
                    if (minorSpan == 0)
                    {
                        break;
                    }
                    posX += stepX * minorSpan;
                    posY += stepY * minorSpan;
                }
            }

            // With no offset left, the single pass, or the second pass, ends the drawing.
            if (offset <= 0)
            {
                break;
            }
            // Both ends move by the same amount, so the slope and step sizes hold on the second
            // pass. Zeroing the offset makes the next check stop the loop.
            line[0].Y -= offset;
            line[1].Y -= offset;
            offset = 0;
        }
    }
}
