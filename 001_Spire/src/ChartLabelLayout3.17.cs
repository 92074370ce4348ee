/*
 * Draws an axis's major and minor tick marks as short line segments along a two-point axis line
 * taken from ChartLayout3. MeasureSpacing measures the line's slope and splits it into equal
 * steps. It draws vertical marks on a flat line and horizontal marks on a steep one. Which side
 * each mark goes on comes from the tick-mark kind, plus the chart's elevation or, through
 * IsRightSide, its rotation. IsTickInRange ends each walk at the line's far end, with a rounding
 * tolerance. With a positive offset and a non-negative elevation, the whole drawing pass runs a
 * second time on the line with its Y reduced by that offset.
 */
using System;
using System.Drawing;

internal partial struct ChartLabelLayout3
{
    /// <summary>
    /// draw the major and minor tick marks of an axis
    /// </summary>
    /// <param name="context"></param>
    /// <param name="axis"></param>
    /// <param name="offset"></param>
    /// <param name="count"></param>
    private static void MeasureSpacing(RenderContext3 context, ValueAxis axis, int offset, int count)
    {
        ChartModel2 chart = axis.GetChart();
        // Prepare runs before any early return, so it is called even when no marks end up drawn.
        chart.Prepare();

        // With neither major nor minor marks requested there is nothing to draw.
        if (axis.GetMajorTickMark() == FillKind3.None && axis.GetMinorTickMark() == FillKind3.None)
        {
            return;
        }

        // Every mark is drawn with the axis line pen, so an invisible axis line hides the marks as
        // well.
        if (!axis.GetLinePen().IsVisible())
        {
            return;
        }

        float minorLength = GetMinorTickLength(axis.GetTextProperties().GetFont().Size);
        float majorLength = GetMajorTickLength(axis.GetTextProperties().GetFont().Size);

        // Either the axis or the chart can request that marks sit on category boundaries.
        bool between = axis.IsBetweenCategories() || chart.IsBetweenCategories();

        PointF[] points;
        // Chart types other than Weekday.Thursday take their line from GetPieSliceOutline.
        // Weekday.Thursday takes it from GetPie3DSliceOutline and always counts divisions as
        // between categories.
        if (axis.GetChartType() != Weekday.Thursday)
        {
            points = ChartLayout3.GetPieSliceOutline(chart);
        }
        else
        {
            points = ChartLayout3.GetPie3DSliceOutline(chart);
            between = true;
        }

        double angle;
        // A vertical line gets π/2 directly, which avoids a division by zero. Otherwise the
        // absolute slope keeps the angle in 0 to π/2. For example, points (0,0) and (100,10) give
        // atan(0.1) ≈ 0.0997 rad, which rounds to 6 degrees.
        if (points[1].X == points[0].X)
        {
            angle = Math.PI / 2;
        }
        else
        {
            angle = Math.Atan(Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        }

        int degrees = MathUtil.Round(180d * angle / Math.PI);
        // The line counts as flat when its rounded angle is at most MathUtil.AngleThreshold, and
        // as steep otherwise.
        bool isFlat = degrees <= MathUtil.AngleThreshold;

        int divisions;
        // Between categories, count items need count intervals. Otherwise marks sit on the items,
        // so 5 items give 4 intervals. A single item would give 0, which is raised to 1 so the
        // step division below stays finite.
        if (between)
        {
            divisions = count;
        }
        else
        {
            divisions = count - 1;
            if (divisions == 0)
            {
                divisions = 1;
            }
        }

        // With a negative elevation the shift is applied before drawing and the offset is zeroed,
        // so the loop below makes only one pass.
        if (chart.GetElevation() < 0 && offset > 0)
        {
            points[0].Y -= offset;
            points[1].Y -= offset;
            offset = 0;
        }

        // Runs at most twice: once on the original line and once on the line shifted by a
        // remaining offset.
        while (true)
        {
            PointF start;
            PointF end;
            // A reversed axis swaps the ends, so the walk starts from the other end of the line.
            if (axis.IsReversed())
            {
                start = points[1];
                end = points[0];
            }
            else
            {
                start = points[0];
                end = points[1];
            }

            // Each step covers one division. For example, start (0,100), end (200,100) and 4
            // divisions give stepX 50 and stepY 0.
            float stepX = (end.X - start.X) / divisions;
            float stepY = (end.Y - start.Y) / divisions;
            // A zero-length line yields no movement, so the walks below could never advance.
            if (stepX == 0f && stepY == 0f)
            {
                return;
            }

            float posX;
            float posY;

            if (isFlat)
            {
                //vertical marks along a flat axis
                bool majorUp = false, majorDown = false;
                // On a flat line, Cross marks both above and below. Inside goes up (smaller Y)
                // unless the elevation is negative, and Outside takes the opposite side.
                switch (axis.GetMajorTickMark())
                {
                    case FillKind3.Cross:
                        majorUp = true;
                        majorDown = true;
                        break;
                    case FillKind3.Inside:
                        if (chart.GetElevation() < 0)
                        {
                            majorDown = true;
                        }
                        else
                        {
                            majorUp = true;
                        }
                        break;
                    case FillKind3.Outside:
                        if (chart.GetElevation() < 0)
                        {
                            majorUp = true;
                        }
                        else
                        {
                            majorDown = true;
                        }
                        break;
                }

                // The walk is bounded on X, since a flat line changes mostly along X.
                posX = start.X;
                posY = start.Y;
                while (IsTickInRange(posX, start.X, end.X))
                {
                    if (majorUp)
                    {
                        PenFactory.DrawLine(context, posX, posY - majorLength, posX, posY, axis.GetLinePen());
                    }
                    if (majorDown)
                    {
                        PenFactory.DrawLine(context, posX, posY, posX, posY + majorLength, axis.GetLinePen());
                    }
                    // The skip multiplies the step. With skip 2 and stepX 50, major marks fall
                    // every 100 units.
                    posX += axis.GetTickMarkSkip() * stepX;
                    posY += axis.GetTickMarkSkip() * stepY;
                }

                bool minorUp = false, minorDown = false;
                // Minor marks choose their sides by the same rules as major marks, but from the
                // minor tick-mark kind.
                switch (axis.GetMinorTickMark())
                {
                    case FillKind3.Cross:
                        minorUp = true;
                        minorDown = true;
                        break;
                    case FillKind3.Inside:
                        if (chart.GetElevation() < 0)
                        {
                            minorDown = true;
                        }
                        else
                        {
                            minorUp = true;
                        }
                        break;
                    case FillKind3.Outside:
                        if (chart.GetElevation() < 0)
                        {
                            minorUp = true;
                        }
                        else
                        {
                            minorDown = true;
                        }
                        break;
                }

                // Minor marks start half a skip step in, so with skip 1 and stepX 50 they fall at
                // 25, 75 and so on, midway between major positions.
                posX = start.X + axis.GetTickMarkSkip() * stepX / 2f;
                posY = start.Y + axis.GetTickMarkSkip() * stepY / 2f;
                while (IsTickInRange(posX, start.X, end.X))
                {
                    if (minorUp)
                    {
                        PenFactory.DrawLine(context, posX, posY - minorLength, posX, posY, axis.GetLinePen());
                    }
                    if (minorDown)
                    {
                        PenFactory.DrawLine(context, posX, posY, posX, posY + minorLength, axis.GetLinePen());
                    }

                    // With no major marks, a minor mark is also drawn at each major position. The
                    // position moves forward half a step, draws, and then moves back.
                    if (axis.GetMajorTickMark() == FillKind3.None)
                    {
                        posX += axis.GetTickMarkSkip() * stepX / 2f;
                        posY += axis.GetTickMarkSkip() * stepY / 2f;
                        // This check uses X, matching the loop, so no mark is drawn past the axis
                        // end.
                        if (IsTickInRange(posX, start.X, end.X))
                        {
                            if (minorUp)
                            {
                                PenFactory.DrawLine(context, posX, posY - minorLength, posX, posY, axis.GetLinePen());
                            }
                            if (minorDown)
                            {
                                PenFactory.DrawLine(context, posX, posY, posX, posY + minorLength, axis.GetLinePen());
                            }
                        }
                        // Stepping back restores the midpoint, so the full-step advance below
                        // keeps the midpoint sequence.
                        posX -= axis.GetTickMarkSkip() * stepX / 2f;
                        posY -= axis.GetTickMarkSkip() * stepY / 2f;
                    }

                    posX += axis.GetTickMarkSkip() * stepX;
                    posY += axis.GetTickMarkSkip() * stepY;
                }
            }
            else
            {
                //horizontal marks along a steep axis
                bool majorRight = false, majorLeft = false;
                // On a steep line the marks are horizontal. Inside points right when IsRightSide
                // holds and left otherwise, and Outside takes the opposite side.
                switch (axis.GetMajorTickMark())
                {
                    case FillKind3.Cross:
                        majorRight = true;
                        majorLeft = true;
                        break;
                    case FillKind3.Inside:
                        if (IsRightSide(chart))
                        {
                            majorRight = true;
                        }
                        else
                        {
                            majorLeft = true;
                        }
                        break;
                    case FillKind3.Outside:
                        if (IsRightSide(chart))
                        {
                            majorLeft = true;
                        }
                        else
                        {
                            majorRight = true;
                        }
                        break;
                }

                posX = start.X;
                posY = start.Y;
                // The walk is bounded on Y, since a steep line changes mostly along Y.
                while (IsTickInRange(posY, start.Y, end.Y))
                {
                    if (majorRight)
                    {
                        PenFactory.DrawLine(context, posX, posY, posX + majorLength, posY, axis.GetLinePen());
                    }
                    if (majorLeft)
                    {
                        PenFactory.DrawLine(context, posX - majorLength, posY, posX, posY, axis.GetLinePen());
                    }
                    posX += axis.GetTickMarkSkip() * stepX;
                    posY += axis.GetTickMarkSkip() * stepY;
                }

                bool minorRight = false, minorLeft = false;
                switch (axis.GetMinorTickMark())
                {
                    case FillKind3.Cross:
                        minorRight = true;
                        minorLeft = true;
                        break;
                    case FillKind3.Inside:
                        if (IsRightSide(chart))
                        {
                            minorRight = true;
                        }
                        else
                        {
                            minorLeft = true;
                        }
                        break;
                    case FillKind3.Outside:
                        if (IsRightSide(chart))
                        {
                            minorLeft = true;
                        }
                        else
                        {
                            minorRight = true;
                        }
                        break;
                }

                // As on the flat branch, minor marks begin half a skip step from the start.
                posX = start.X + axis.GetTickMarkSkip() * stepX / 2f;
                posY = start.Y + axis.GetTickMarkSkip() * stepY / 2f;
                while (IsTickInRange(posY, start.Y, end.Y))
                {
                    if (minorRight)
                    {
                        PenFactory.DrawLine(context, posX, posY, posX + minorLength, posY, axis.GetLinePen());
                    }
                    if (minorLeft)
                    {
                        PenFactory.DrawLine(context, posX - minorLength, posY, posX, posY, axis.GetLinePen());
                    }

                    // This fills the major positions with minor marks when major marks are off,
                    // bounded on Y to match this loop.
                    if (axis.GetMajorTickMark() == FillKind3.None)
                    {
                        posX += axis.GetTickMarkSkip() * stepX / 2f;
                        posY += axis.GetTickMarkSkip() * stepY / 2f;
                        if (IsTickInRange(posY, start.Y, end.Y))
                        {
                            if (minorRight)
                            {
                                PenFactory.DrawLine(context, posX, posY, posX + minorLength, posY, axis.GetLinePen());
                            }
                            if (minorLeft)
                            {
                                PenFactory.DrawLine(context, posX - minorLength, posY, posX, posY, axis.GetLinePen());
                            }
                        }
                        posX -= axis.GetTickMarkSkip() * stepX / 2f;
                        posY -= axis.GetTickMarkSkip() * stepY / 2f;
                    }

                    posX += axis.GetTickMarkSkip() * stepX;
                    posY += axis.GetTickMarkSkip() * stepY;
                }
            }

            // With no offset left, drawing is complete. Otherwise the line moves up by the offset
            // and the offset is zeroed, so the next pass is the last.
            if (offset <= 0)
            {
                return;
            }

            points[0].Y -= offset;
            points[1].Y -= offset;
            offset = 0;
        }
    }

    /// <summary>
    /// whether inside marks point to the right for the chart's rotation
    /// </summary>
    /// <param name="chart"></param>
    private static bool IsRightSide(ChartModel2 chart)
    {
        // Below 90 degrees of rotation, marks go right. From 90 up to 225 they go left, from 225
        // up to 270 right again, and from 270 on left. For example, 240 gives true and 300 gives
        // false.
        if (chart.GetRotation() < 90)
        {
            return true;
        }
        if (chart.GetRotation() < 225)
        {
            return false;
        }
        return chart.GetRotation() < 270;
    }

    /// <summary>
    /// whether a position lies between two ends, or rounds to one of them
    /// </summary>
    /// <param name="value"></param>
    /// <param name="first"></param>
    /// <param name="last"></param>
    private static bool IsTickInRange(float value, float first, float last)
    {
        // Both orderings are accepted, so the check works whether the walk runs toward larger or
        // smaller values. The rounding clauses accept a position whose rounded value equals a
        // rounded end, which absorbs float drift from repeated addition. For example, with first 0
        // and last 200, a value of 200.3 rounds to 200 and still counts.
        return (first <= value && value <= last)
            || (first >= value && value >= last)
            || Math.Round((double)value) == Math.Round((double)first)
            || Math.Round((double)value) == Math.Round((double)last);
    }
}
