/*
 * Draws an axis's major and minor tick marks along its axis line. DrawTickMarks gets the line from
 * GeometryHelper and measures its slope. It splits the line into equal steps, then walks it twice:
 * major ticks go every tick-spacing steps, and minor ticks sit half a spacing off them.
 * IsTickInRange decides when each walk has passed the end of the line. Tick sides follow the
 * area's direction for flat lines and its rotation for steep ones. A positive offset repeats the
 * drawing once with the line moved up by that many units.
 */
using System;
using System.Drawing;

internal partial struct GridRenderer
{
    /// <summary>
    /// Draws onto the axis's graphics. count sets how many divisions the line is split into, and
    /// offset is the vertical shift for one extra pass.
    /// </summary>
    private static void DrawTickMarks(RenderContext context, AxisRange axis, int offset, int count)
    {
        ChartArea area = axis.GetArea();
        // Layout is updated before the line geometry is read, so the ticks follow the current
        // layout.
        area.UpdateLayout();
        if (axis.GetMajorTickMark() == Alignment3.None && axis.GetMinorTickMark() == Alignment3.None)
        {
            return;
        }
        if (!axis.GetGraphics().CanDraw())
        {
            return;
        }

        // Between categories, count items give count divisions. Otherwise ticks land on the items,
        // which gives count - 1 intervals.
        bool betweenCategories = axis.IsBetweenTicks() || area.IsBetweenCategories();
        PointF[] line;
        if (axis.GetKind() != CellKind4.Series)
        {
            line = GeometryHelper.GetAxisLine(area);
        }
        else
        {
            line = GeometryHelper.GetSeriesAxisLine(area);
            // A series axis always uses count divisions, whatever the axis or area settings say.
            betweenCategories = true;
        }

        double angle;
        // A vertical line would divide by zero in the slope, so its angle is set directly to a
        // right angle.
        if (line[1].X == line[0].X)
        {
            angle = Math.PI / 2;
        }
        else
        {
            // The absolute slope keeps the angle between 0 and a right angle. For example, (0,0)
            // to (100,100) gives atan(1) = π/4, which still counts as flat in the test below.
            angle = Math.Atan((double)Math.Abs((line[0].Y - line[1].Y) / (line[1].X - line[0].X)));
        }

        int divisions;
        if (betweenCategories)
        {
            divisions = count;
        }
        else
        {
            // For example, count 5 gives 4 intervals, and count 1 gives 0, which is raised to 1 so
            // the step division stays finite.
            divisions = count - 1;
            if (divisions == 0)
            {
                divisions = 1;
            }
        }

        // With a negative direction the offset is applied here and cleared, so only the shifted
        // line is drawn and the pass at the bottom of the loop never runs.
        if (area.GetDirection() < 0 && offset > 0)
        {
            line[0].Y -= offset;
            line[1].Y -= offset;
            offset = 0;
        }

        // Runs at most twice: once on the current line, then once moved up by a positive offset.
        while (true)
        {
            PointF start;
            PointF end;
            // Lines at or below 45 degrees get vertical ticks above or below. Steeper lines get
            // horizontal ticks to the left or right.
            if (angle <= Math.PI / 4)
            {
                bool majorUp = false;
                bool majorDown = false;
                // Cross sets both sides. Inside and Outside pick opposite sides, swapped by the
                // sign of the area direction. None leaves both sides unset.
                switch (axis.GetMajorTickMark())
                {
                    case Alignment3.Cross:
                        majorUp = true;
                        majorDown = true;
                        break;
                    case Alignment3.Inside:
                        if (area.GetDirection() < 0)
                        {
                            majorDown = true;
                        }
                        else
                        {
                            majorUp = true;
                        }
                        break;
                    case Alignment3.Outside:
                        if (area.GetDirection() < 0)
                        {
                            majorUp = true;
                        }
                        else
                        {
                            majorDown = true;
                        }
                        break;
                }

                // A reversed axis walks from line[1] back to line[0].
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

                // For example, x from 0 to 400 with 4 divisions gives stepX 100, so a tick spacing
                // of 1 puts majors at 0, 100, 200, 300 and 400.
                float stepX = (end.X - start.X) / divisions;
                float stepY = (end.Y - start.Y) / divisions;
                // A zero-length line returns here, which also skips any offset pass. Without this
                // check, x would never move and the range test would stay true forever.
                if (stepX == 0f && stepY == 0f)
                {
                    return;
                }

                float x = start.X;
                float y = start.Y;
                // Only x is tested on a flat line, because y may hardly change between ticks.
                while (IsTickInRange(x, start.X, end.X))
                {
                    if (majorUp)
                    {
                        // Screen y grows downward, so the upward tick runs from y minus the length
                        // to y.
                        axis.GetGraphics().DrawLine(x, y - axis.GetMajorTickLength(), x, y);
                    }
                    if (majorDown)
                    {
                        axis.GetGraphics().DrawLine(x, y, x, y + axis.GetMajorTickLength());
                    }
                    // Each step moves tick-spacing divisions along both x and y, so ticks stay on
                    // the sloped line.
                    x += axis.GetTickSpacing() * stepX;
                    y += axis.GetTickSpacing() * stepY;
                }

                bool minorUp = false;
                bool minorDown = false;
                switch (axis.GetMinorTickMark())
                {
                    case Alignment3.Cross:
                        minorUp = true;
                        minorDown = true;
                        break;
                    case Alignment3.Inside:
                        if (area.GetDirection() < 0)
                        {
                            minorDown = true;
                        }
                        else
                        {
                            minorUp = true;
                        }
                        break;
                    case Alignment3.Outside:
                        if (area.GetDirection() < 0)
                        {
                            minorUp = true;
                        }
                        else
                        {
                            minorDown = true;
                        }
                        break;
                }

                // Minors start half a spacing in, halfway between majors. For example, spacing 2
                // and stepX 100 put them at 100, 300 and so on.
                x = start.X + axis.GetTickSpacing() * stepX / 2f;
                y = start.Y + axis.GetTickSpacing() * stepY / 2f;
                while (IsTickInRange(x, start.X, end.X))
                {
                    if (minorUp)
                    {
                        axis.GetGraphics().DrawLine(x, y - axis.GetMinorTickLength(), x, y);
                    }
                    if (minorDown)
                    {
                        axis.GetGraphics().DrawLine(x, y, x, y + axis.GetMinorTickLength());
                    }
                    // With no major ticks, a minor is also drawn one half-spacing further on, at
                    // the spot a major would take, so the minors fill every half-spacing.
                    if (axis.GetMajorTickMark() == Alignment3.None)
                    {
                        x += axis.GetTickSpacing() * stepX / 2f;
                        y += axis.GetTickSpacing() * stepY / 2f;
                        // This check is on x, matching the loop, since on a nearly flat line y
                        // barely moves.
                        if (IsTickInRange(x, start.X, end.X))
                        {
                            if (minorUp)
                            {
                                axis.GetGraphics().DrawLine(x, y - axis.GetMinorTickLength(), x, y);
                            }
                            if (minorDown)
                            {
                                axis.GetGraphics().DrawLine(x, y, x, y + axis.GetMinorTickLength());
                            }
                        }
                        // The half step is undone so the full step below stays in line with the
                        // first minor position.
                        x -= axis.GetTickSpacing() * stepX / 2f;
                        y -= axis.GetTickSpacing() * stepY / 2f;
                    }
                    x += axis.GetTickSpacing() * stepX;
                    y += axis.GetTickSpacing() * stepY;
                }
            }
            else
            {
                // Mirrors the flat branch with x and y swapped, and tick sides now depend on area
                // rotation.
                bool majorRight = false;
                bool majorLeft = false;
                switch (axis.GetMajorTickMark())
                {
                    case Alignment3.Cross:
                        majorRight = true;
                        majorLeft = true;
                        break;
                    case Alignment3.Inside:
                        // Inside: rotation below 90 means right, 90 up to 225 or 270 and above
                        // means left, and 225 up to 270 means right. Outside picks the opposite
                        // side in each of these ranges.
                        if (area.GetRotation() < 90)
                        {
                            majorRight = true;
                        }
                        else if (area.GetRotation() < 225 || area.GetRotation() >= 270)
                        {
                            majorLeft = true;
                        }
                        else
                        {
                            majorRight = true;
                        }
                        break;
                    case Alignment3.Outside:
                        if (area.GetRotation() < 90)
                        {
                            majorLeft = true;
                        }
                        else if (area.GetRotation() < 225 || area.GetRotation() >= 270)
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

                float stepX = (end.X - start.X) / divisions;
                float stepY = (end.Y - start.Y) / divisions;
                // Same zero-length exit as the flat branch, needed here too so the y walk cannot
                // loop forever.
                if (stepX == 0f && stepY == 0f)
                {
                    return;
                }

                float x = start.X;
                float y = start.Y;
                // Only y is tested on a steep line, because x may hardly change between ticks.
                while (IsTickInRange(y, start.Y, end.Y))
                {
                    if (majorRight)
                    {
                        // A right tick runs from the line toward larger x, and a left tick ends on
                        // the line.
                        axis.GetGraphics().DrawLine(x, y, x + axis.GetMajorTickLength(), y);
                    }
                    if (majorLeft)
                    {
                        axis.GetGraphics().DrawLine(x - axis.GetMajorTickLength(), y, x, y);
                    }
                    x += axis.GetTickSpacing() * stepX;
                    y += axis.GetTickSpacing() * stepY;
                }

                bool minorRight = false;
                bool minorLeft = false;
                switch (axis.GetMinorTickMark())
                {
                    case Alignment3.Cross:
                        minorRight = true;
                        minorLeft = true;
                        break;
                    case Alignment3.Inside:
                        if (area.GetRotation() < 90)
                        {
                            minorRight = true;
                        }
                        else if (area.GetRotation() < 225 || area.GetRotation() >= 270)
                        {
                            minorLeft = true;
                        }
                        else
                        {
                            minorRight = true;
                        }
                        break;
                    case Alignment3.Outside:
                        if (area.GetRotation() < 90)
                        {
                            minorLeft = true;
                        }
                        else if (area.GetRotation() < 225 || area.GetRotation() >= 270)
                        {
                            minorRight = true;
                        }
                        else
                        {
                            minorLeft = true;
                        }
                        break;
                }

                // Same half-spacing start as the flat branch, now tested along y.
                x = start.X + axis.GetTickSpacing() * stepX / 2f;
                y = start.Y + axis.GetTickSpacing() * stepY / 2f;
                while (IsTickInRange(y, start.Y, end.Y))
                {
                    if (minorRight)
                    {
                        axis.GetGraphics().DrawLine(x, y, x + axis.GetMinorTickLength(), y);
                    }
                    if (minorLeft)
                    {
                        axis.GetGraphics().DrawLine(x - axis.GetMinorTickLength(), y, x, y);
                    }
                    // Same extra minor at the major position when majors are off, undone again
                    // before the full step.
                    if (axis.GetMajorTickMark() == Alignment3.None)
                    {
                        x += axis.GetTickSpacing() * stepX / 2f;
                        y += axis.GetTickSpacing() * stepY / 2f;
                        if (IsTickInRange(y, start.Y, end.Y))
                        {
                            if (minorRight)
                            {
                                axis.GetGraphics().DrawLine(x, y, x + axis.GetMinorTickLength(), y);
                            }
                            if (minorLeft)
                            {
                                axis.GetGraphics().DrawLine(x - axis.GetMinorTickLength(), y, x, y);
                            }
                        }
                        x -= axis.GetTickSpacing() * stepX / 2f;
                        y -= axis.GetTickSpacing() * stepY / 2f;
                    }
                    x += axis.GetTickSpacing() * stepX;
                    y += axis.GetTickSpacing() * stepY;
                }
            }

            // Stops after one pass when no offset is left, either because none was given or
            // because it was used at the top.
            if (offset <= 0)
            {
                return;
            }
            // Moves both ends up by the offset and clears it, so the loop runs exactly one more
            // time.
            line[0].Y -= offset;
            line[1].Y -= offset;
            offset = 0;
        }
    }

    /// <summary>
    /// Returns true when value lies between start and end in either order, since a reversed axis
    /// walks backward. It also returns true when value rounds to the same whole number as either
    /// end. That way, float drift at an end still draws the last tick: with end 400, a sum of
    /// 400.00003 rounds to 400 and passes.
    /// </summary>
    private static bool IsTickInRange(float value, float start, float end)
    {
        return (start <= value && value <= end)
            || (start >= value && value >= end)
            || Math.Round((double)value) == Math.Round((double)start)
            || Math.Round((double)value) == Math.Round((double)end);
    }
}
