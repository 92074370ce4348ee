/*
 * Draws the major and minor tick marks of a chart axis onto the axis canvas. It reads the axis
 * line's two endpoints from the chart and measures the line's slope. It then splits the line into
 * equal divisions and steps along it, drawing ticks on the sides chosen by the tick mark style and
 * by the chart's direction or rotation. Lines no steeper than 45 degrees get vertical ticks, and
 * steeper lines get horizontal ticks. A positive offset causes one more pass with both endpoints
 * moved up by that offset.
 */
using System.Drawing;

internal partial struct ChartLabelLayout {
    /// <summary>
    /// The count sets how many divisions the axis line is split into. A positive offset either
    /// shifts the line before drawing or adds a second, shifted pass.
    /// </summary>
    private static void DrawSegments(RenderContext3 context, AxisScale2 axis, int offset, int count) {
        ChartModel chart = axis.GetChart();
        // The chart is updated before any early return, so the update happens even when no ticks
        // are drawn.
        chart.Update();
        if (axis.GetMajorTickMark() == FillKind3.None && axis.GetMinorTickMark() == FillKind3.None) {
            return;
        }
        if (!axis.GetCanvas().IsVisible()) {
            return;
        }

        // Both lengths come from the same axis font size, so major and minor ticks scale together.
        float majorLength = GetMajorTickLength(axis.GetTextFormat().GetFont().Size);
        float minorLength = GetMinorTickLength(axis.GetTextFormat().GetFont().Size);
        // An explicit cross-between setting on the axis forces the between-categories layout;
        // otherwise the chart-wide setting decides.
        bool betweenCategories = axis.HasCrossBetween() ? true : axis.GetChart().IsCrossBetween();

        PointF[] points;
        // Axes of kind Weekday.Thursday use the depth axis line and always use the
        // between-categories layout.
        if (axis.GetKind() == Weekday.Thursday) {
            points = GeometryHelper2.GetDepthAxisLine(chart);
            betweenCategories = true;
        } else {
            points = GeometryHelper2.GetAxisLine(chart);
        }

        // The angle is the absolute slope of the line in radians, from 0 to pi/2. A vertical line
        // is set to pi/2 directly to avoid dividing by zero. For example, (0,0) to (100,-100)
        // gives atan(1) = pi/4.
        double angle;
        if (points[1].X == points[0].X) {
            angle = System.Math.PI / 2.0;
        } else {
            angle = System.Math.Atan(System.Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        }

        // Between categories, the line has count intervals, with ticks on the category boundaries.
        // Otherwise it has count - 1 intervals, so a tick falls on each of the count points. A
        // single point still gets one division, which keeps the step finite.
        int divisions;
        if (betweenCategories) {
            divisions = count;
        } else {
            divisions = count - 1;
            if (divisions == 0) {
                divisions = 1;
            }
        }

        // With a negative direction, the offset is applied before the first pass and then cleared,
        // so only one pass runs.
        if (chart.GetDirection() < 0 && offset > 0) {
            points[0].Y -= offset;
            points[1].Y -= offset;
            offset = 0;
        }

        // The loop runs at most twice: once at the current endpoints, then again only if a
        // positive offset remains.
        while (true) {
            PointF start, end;
            float stepX, stepY, tickX, tickY;
            // Lines at or below 45 degrees use vertical ticks, and the range is tested on X. Here
            // X always changes along the line, because a vertical line takes the other branch.
            if (angle <= System.Math.PI / 4.0) {
                // "Above" means smaller Y (tickY - length) and "below" means larger Y. The chart
                // direction's sign swaps which side Inside and Outside use.
                bool majorAbove = false, majorBelow = false;
                switch (axis.GetMajorTickMark()) {
                case FillKind3.Cross:
                    majorAbove = true;
                    majorBelow = true;
                    break;
                case FillKind3.Inside:
                    if (chart.GetDirection() < 0) {
                        majorBelow = true;
                    } else {
                        majorAbove = true;
                    }
                    break;
                case FillKind3.Outside:
                    if (chart.GetDirection() < 0) {
                        majorAbove = true;
                    } else {
                        majorBelow = true;
                    }
                    break;
                }

                // A reversed axis walks from the second endpoint to the first, so ticks are laid
                // out from the opposite end.
                if (axis.IsReversed()) {
                    start = points[1];
                    end = points[0];
                } else {
                    start = points[0];
                    end = points[1];
                }
                stepX = (end.X - start.X) / divisions;
                stepY = (end.Y - start.Y) / divisions;
                // A line of zero length returns at once, which also skips any pending offset pass.
                if (stepX == 0f && stepY == 0f) {
                    return;
                }

                tickX = start.X;
                tickY = start.Y;
                // A tick is kept while it lies between start and end in either direction, or
                // rounds to the same pixel as either end. This tolerates float drift so the final
                // tick is drawn. For example, start 10, end 110 and 4 divisions at spacing 1 give
                // ticks at 10, 35, 60, 85 and 110, and the loop stops at 135.
                while ((start.X <= tickX && tickX <= end.X) || (start.X >= tickX && tickX >= end.X)
                    || System.Math.Round((double)tickX) == System.Math.Round((double)start.X)
                    || System.Math.Round((double)tickX) == System.Math.Round((double)end.X)) {
                    if (majorAbove) {
                        axis.GetCanvas().DrawLine(tickX, tickY - majorLength, tickX, tickY);
                    }
                    if (majorBelow) {
                        axis.GetCanvas().DrawLine(tickX, tickY, tickX, tickY + majorLength);
                    }
                    // The step is scaled by the tick spacing, so a spacing of 2 puts a major tick
                    // on every other division.
                    tickX += axis.GetTickSpacing() * stepX;
                    tickY += axis.GetTickSpacing() * stepY;
                }

                bool minorAbove = false, minorBelow = false;
                switch (axis.GetMinorTickMark()) {
                case FillKind3.Cross:
                    minorAbove = true;
                    minorBelow = true;
                    break;
                case FillKind3.Inside:
                    if (chart.GetDirection() < 0) {
                        minorBelow = true;
                    } else {
                        minorAbove = true;
                    }
                    break;
                case FillKind3.Outside:
                    if (chart.GetDirection() < 0) {
                        minorAbove = true;
                    } else {
                        minorBelow = true;
                    }
                    break;
                }

                // Minor ticks start half a spacing in, between the majors. In the example above,
                // they fall at 22.5, 47.5, 72.5 and 97.5.
                tickX = start.X + axis.GetTickSpacing() * stepX / 2f;
                tickY = start.Y + axis.GetTickSpacing() * stepY / 2f;
                while ((start.X <= tickX && tickX <= end.X) || (start.X >= tickX && tickX >= end.X)
                    || System.Math.Round((double)tickX) == System.Math.Round((double)start.X)
                    || System.Math.Round((double)tickX) == System.Math.Round((double)end.X)) {
                    if (minorAbove) {
                        axis.GetCanvas().DrawLine(tickX, tickY - minorLength, tickX, tickY);
                    }
                    if (minorBelow) {
                        axis.GetCanvas().DrawLine(tickX, tickY, tickX, tickY + minorLength);
                    }
                    // With no major marks, a minor tick is also drawn half a spacing further on,
                    // at the next major position. The shift is then undone, so the main stepping
                    // stays on the half-offset grid.
                    if (axis.GetMajorTickMark() == FillKind3.None) {
                        tickX += axis.GetTickSpacing() * stepX / 2f;
                        tickY += axis.GetTickSpacing() * stepY / 2f;
                        // This range check tests X, like the loop of the horizontal branch.
                        if ((start.X <= tickX && tickX <= end.X) || (start.X >= tickX && tickX >= end.X)
                            || System.Math.Round((double)tickX) == System.Math.Round((double)start.X)
                            || System.Math.Round((double)tickX) == System.Math.Round((double)end.X)) {
                            if (minorAbove) {
                                axis.GetCanvas().DrawLine(tickX, tickY - minorLength, tickX, tickY);
                            }
                            if (minorBelow) {
                                axis.GetCanvas().DrawLine(tickX, tickY, tickX, tickY + minorLength);
                            }
                        }
                        tickX -= axis.GetTickSpacing() * stepX / 2f;
                        tickY -= axis.GetTickSpacing() * stepY / 2f;
                    }
                    tickX += axis.GetTickSpacing() * stepX;
                    tickY += axis.GetTickSpacing() * stepY;
                }
            } else {
                // For steep lines, "right" draws toward +X and "left" toward -X. For Inside, a
                // rotation below 90 or within [225, 270) picks right and any other rotation picks
                // left; Outside takes the opposite side.
                bool majorRight = false, majorLeft = false;
                switch (axis.GetMajorTickMark()) {
                case FillKind3.Cross:
                    majorRight = true;
                    majorLeft = true;
                    break;
                case FillKind3.Inside:
                    if (chart.GetRotation() < 90 || (chart.GetRotation() >= 225 && chart.GetRotation() < 270)) {
                        majorRight = true;
                    } else {
                        majorLeft = true;
                    }
                    break;
                case FillKind3.Outside:
                    if (chart.GetRotation() < 90 || (chart.GetRotation() >= 225 && chart.GetRotation() < 270)) {
                        majorLeft = true;
                    } else {
                        majorRight = true;
                    }
                    break;
                }

                // The endpoint order follows the same reversal rule as the shallow branch.
                if (axis.IsReversed()) {
                    start = points[1];
                    end = points[0];
                } else {
                    start = points[0];
                    end = points[1];
                }
                stepX = (end.X - start.X) / divisions;
                stepY = (end.Y - start.Y) / divisions;
                // A line of zero length ends the whole method here as well, including any pending
                // offset pass.
                if (stepX == 0f && stepY == 0f) {
                    return;
                }

                tickX = start.X;
                tickY = start.Y;
                // For steep lines, Y is the coordinate that always changes, so the range and
                // rounding checks use Y instead of X.
                while ((start.Y <= tickY && tickY <= end.Y) || (start.Y >= tickY && tickY >= end.Y)
                    || System.Math.Round((double)tickY) == System.Math.Round((double)start.Y)
                    || System.Math.Round((double)tickY) == System.Math.Round((double)end.Y)) {
                    if (majorRight) {
                        axis.GetCanvas().DrawLine(tickX, tickY, tickX + majorLength, tickY);
                    }
                    if (majorLeft) {
                        axis.GetCanvas().DrawLine(tickX - majorLength, tickY, tickX, tickY);
                    }
                    // Both coordinates advance each step, so ticks follow a line that is slanted
                    // rather than exactly vertical.
                    tickX += axis.GetTickSpacing() * stepX;
                    tickY += axis.GetTickSpacing() * stepY;
                }

                bool minorRight = false, minorLeft = false;
                switch (axis.GetMinorTickMark()) {
                case FillKind3.Cross:
                    minorRight = true;
                    minorLeft = true;
                    break;
                case FillKind3.Inside:
                    if (chart.GetRotation() < 90 || (chart.GetRotation() >= 225 && chart.GetRotation() < 270)) {
                        minorRight = true;
                    } else {
                        minorLeft = true;
                    }
                    break;
                case FillKind3.Outside:
                    if (chart.GetRotation() < 90 || (chart.GetRotation() >= 225 && chart.GetRotation() < 270)) {
                        minorLeft = true;
                    } else {
                        minorRight = true;
                    }
                    break;
                }

                // Minor ticks again start half a spacing from the start point, midway between
                // major positions.
                tickX = start.X + axis.GetTickSpacing() * stepX / 2f;
                tickY = start.Y + axis.GetTickSpacing() * stepY / 2f;
                while ((start.Y <= tickY && tickY <= end.Y) || (start.Y >= tickY && tickY >= end.Y)
                    || System.Math.Round((double)tickY) == System.Math.Round((double)start.Y)
                    || System.Math.Round((double)tickY) == System.Math.Round((double)end.Y)) {
                    if (minorRight) {
                        axis.GetCanvas().DrawLine(tickX, tickY, tickX + minorLength, tickY);
                    }
                    if (minorLeft) {
                        axis.GetCanvas().DrawLine(tickX - minorLength, tickY, tickX, tickY);
                    }
                    // This fills the major positions with minor ticks when there are no major
                    // marks, checking the range on Y, and then steps back half a spacing.
                    if (axis.GetMajorTickMark() == FillKind3.None) {
                        tickX += axis.GetTickSpacing() * stepX / 2f;
                        tickY += axis.GetTickSpacing() * stepY / 2f;
                        if ((start.Y <= tickY && tickY <= end.Y) || (start.Y >= tickY && tickY >= end.Y)
                            || System.Math.Round((double)tickY) == System.Math.Round((double)start.Y)
                            || System.Math.Round((double)tickY) == System.Math.Round((double)end.Y)) {
                            if (minorRight) {
                                axis.GetCanvas().DrawLine(tickX, tickY, tickX + minorLength, tickY);
                            }
                            if (minorLeft) {
                                axis.GetCanvas().DrawLine(tickX - minorLength, tickY, tickX, tickY);
                            }
                        }
                        tickX -= axis.GetTickSpacing() * stepX / 2f;
                        tickY -= axis.GetTickSpacing() * stepY / 2f;
                    }
                    tickX += axis.GetTickSpacing() * stepX;
                    tickY += axis.GetTickSpacing() * stepY;
                }
            }

            // Without a remaining offset the method is done. Otherwise both endpoints move up by
            // the offset, and clearing it makes the next pass the last.
            if (offset <= 0) {
                return;
            }
            points[0].Y -= offset;
            points[1].Y -= offset;
            offset = 0;
        }
    }
}
