/*
 * Draws the major and minor gridlines of one chart axis inside a rectangle. DrawGridLines works
 * out the line direction, the value range and a pixels-per-unit scale. It then walks the axis
 * values, first in major steps and then in minor steps, turning each value into a pixel offset.
 * GetGridLinePoints turns that offset into a segment spanning the full rectangle, which
 * StrokeDrawing draws. Logarithmic axes are walked in log10 space, date axes through
 * GetDateDifference and AddDateInterval, and the other axes by plain or rounded addition.
 */
using System;
using System.Drawing;

internal partial struct LayoutEngine {
    internal static void DrawGridLines(RenderContext context, AxisRange axis,
        System.Drawing.Rectangle bounds,
        bool swapOrientation, ChartSeries2 series) {
        // Nothing is drawn when CheckRectangleSize returns true for the bounds, or when neither
        // gridline set is visible.
        if (GeometryHelper.CheckRectangleSize(bounds)) {
            return;
        }
        if (!axis.MajorGridLines().IsVisible() && !axis.MinorGridLines().IsVisible()) {
            return;
        }

        bool horizontalAxis = axis.Position == AxisDirection.Bottom || axis.Position == AxisDirection.Top;
        // A bottom or top axis without swapping gives false here, so its lines are vertical and
        // spread across the width; swapping turns them horizontal and spreads them across the
        // height.
        bool horizontalLines = swapOrientation == horizontalAxis;
        int length = horizontalLines ? bounds.Height : bounds.Width;
        bool dateAxis = axis.Kind() == AxisKind.Date && horizontalAxis;

        bool logScale = axis.IsLogarithmic();
        // In logarithmic mode end and majorUnit are exponents, so a range from 1 to 1000 with unit
        // 10 is walked as 0, 1, 2, 3.
        double end = logScale ? GeometryHelper.ComputeLog10(axis.Maximum()) : axis.Maximum();
        double majorUnit = logScale ? GeometryHelper.ComputeLog10(axis.MajorUnit()) : axis.MajorUnit();
        bool date1904 = dateAxis && axis.Owner().IsDate1904();
        // Outside the Ole kind, a horizontal axis works in whole-number steps, with truncated
        // bounds and a pixel width per step.
        bool categorySteps = !series.IsOleKind() && horizontalAxis;

        double upper;
        double lower;
        double scale;
        if (categorySteps) {
            upper = (int)axis.Maximum();
            lower = (int)axis.Minimum();
            int count;
            // Between categories, there is one extra slot and end moves one unit further, so a
            // line closes the far edge. For min 1 and max 5 this gives count 5 and end 6;
            // otherwise count is 4. A count of 0 is raised to 1 to keep the division finite.
            bool betweenCategories = axis.Owner().Group().IsClustered() || axis.Owner().IsBetweenCategories();
            if (dateAxis) {
                if (betweenCategories) {
                    count = GetDateDifference(axis.BaseUnit(), (int)upper, (int)lower, date1904) + 1;
                    end = AddDateInterval(axis.BaseUnit(), axis.MajorUnitScale(), 1, (int)end, date1904);
                } else {
                    count = GetDateDifference(axis.BaseUnit(), (int)upper, (int)lower, date1904);
                    if (count == 0) {
                        count = 1;
                    }
                }
            } else if (betweenCategories) {
                count = (int)upper - (int)lower + 1;
                end++;
            } else {
                count = (int)upper - (int)lower;
                if (count == 0) {
                    count = 1;
                }
            }
            // For example, a length of 400 with a count of 5 gives 80 pixels per step.
            scale = (double)length / (double)count;
        } else {
            upper = logScale ? GeometryHelper.ComputeLog10(axis.Maximum()) : axis.Maximum();
            lower = logScale ? GeometryHelper.ComputeLog10(axis.Minimum()) : axis.Minimum();
            // For example, a range from 0 to 100 over 400 pixels gives 4 pixels per unit.
            scale = length / (upper - lower);
        }

        float x1, y1, x2, y2;

        // major gridlines
        if (axis.MajorGridLines().IsVisible() && majorUnit > 0d) {
            double value = lower;
            while (value <= end) {
                double offset;
                if (dateAxis) {
                    offset = scale * GetDateDifference(axis.BaseUnit(), (int)value, (int)lower, date1904);
                } else {
                    offset = scale * (value - lower);
                }
                // While the plot-area border is visible, lines at the two range ends are skipped
                // because the border already lies there.
                if (!axis.Owner().PlotArea().Border().IsVisible() || (value != lower && value != end)) {
                    GetGridLinePoints(bounds, offset, horizontalLines, axis.IsReversed(), out x1, out y1, out x2, out y2);
                    StrokeDrawing.DrawSegment(context, x1, y1, x2, y2, axis.MajorGridLines());
                }

                if (dateAxis) {
                    value = AddDateInterval(axis.BaseUnit(), axis.MajorUnitScale(), (int)majorUnit, (int)value, date1904);
                } else if (categorySteps) {
                    value += majorUnit * axis.TickInterval();
                } else {
                    value = GeometryHelper.RoundedSum(value, majorUnit);
                }
            }
        }

        // minor gridlines
        if (logScale) {
            // Each pass of the outer loop draws lines at log10 of k^magnitude·10^decade for k from
            // 1 to 10. k = 1 is kept only on the first pass, and values past end are dropped. The
            // loop runs one minorStep beyond end so that the last pass is still visited.
            double minorUnit = axis.MinorUnit;
            int magnitude = GeometryHelper.GetMagnitude(minorUnit);
            double minorStep = GeometryHelper.ComputeLog10(minorUnit);
            if (axis.MinorGridLines().IsVisible() && minorUnit > 0d) {
                double decade = lower;
                while (decade <= end + minorStep) {
                    for (int k = 1; k <= 10; k++) {
                        double value = System.Math.Pow((double)k, (double)magnitude) * System.Math.Pow(10d, decade);
                        value = GeometryHelper.ComputeLog10(value);
                        if (k != 1 || decade == lower) {
                            if (value <= end) {
                                double offset = scale * (value - lower);
                                GetGridLinePoints(bounds, offset, horizontalLines, axis.IsReversed(), out x1, out y1, out x2, out y2);
                                StrokeDrawing.DrawSegment(context, x1, y1, x2, y2, axis.MinorGridLines());
                            }
                        }
                    }
                    decade = GeometryHelper.RoundedSum(decade, minorStep);
                }
            }
        } else {
            double minorUnit = axis.MinorUnit;
            if (axis.MinorGridLines().IsVisible() && minorUnit > 0d) {
                // majorSpan is the number of base units in one major step counted from lower. It
                // lets minor lines that fall on a visible major line be left out.
                int majorSpan = 0;
                if (dateAxis) {
                    int next = AddDateInterval(axis.BaseUnit(), axis.MajorUnitScale(), (int)majorUnit, (int)lower, date1904);
                    majorSpan = GetDateDifference(axis.BaseUnit(), next, (int)lower, date1904);
                }
                double value = lower;
                while (value <= end) {
                    bool onMajor = false;
                    double offset;
                    if (dateAxis) {
                        int steps = GetDateDifference(axis.BaseUnit(), (int)value, (int)lower, date1904);
                        offset = scale * steps;
                        if (majorSpan > 0 && steps % majorSpan == 0 && axis.MajorGridLines().IsVisible()) {
                            onMajor = true;
                        }
                    } else {
                        offset = scale * (value - lower);
                        // For example, with lower 0, a major unit of 20 and a minor unit of 5, the
                        // values 0, 20 and 40 are skipped while 5, 10 and 15 are drawn.
                        if (GeometryHelper.RoundedDifference(value, lower) % majorUnit == 0d && axis.MajorGridLines().IsVisible()) {
                            onMajor = true;
                        }
                    }
                    if ((!axis.Owner().PlotArea().Border().IsVisible() || (value != lower && value != end)) && !onMajor) {
                        GetGridLinePoints(bounds, offset, horizontalLines, axis.IsReversed(), out x1, out y1, out x2, out y2);
                        StrokeDrawing.DrawSegment(context, x1, y1, x2, y2, axis.MinorGridLines());
                    }

                    // The minor step uses the minor unit and its own scale, mirroring how the
                    // major loop advances.
                    if (dateAxis) {
                        value = AddDateInterval(axis.BaseUnit(), axis.MinorUnitScale(), (int)minorUnit, (int)value, date1904);
                    } else if (categorySteps) {
                        value += minorUnit * axis.TickInterval();
                    } else {
                        value = GeometryHelper.RoundedSum(value, minorUnit);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The offset is measured from the start edge: upward from Bottom for horizontal lines and
    /// rightward from X for vertical ones. Reversed axes measure from Y or Right instead. For
    /// example, with Y 10 and Bottom 210, an offset of 50 gives y 160, or 60 when reversed.
    /// </summary>
    private static void GetGridLinePoints(System.Drawing.Rectangle bounds, double offset, bool horizontalLines, bool reversed,
        out float x1, out float y1, out float x2, out float y2) {
        if (horizontalLines) {
            float y = reversed ? (float)(bounds.Y + offset) : (float)(bounds.Bottom - offset);
            x1 = bounds.X;
            y1 = y;
            x2 = bounds.Right;
            y2 = y;
        } else {
            float x = reversed ? (float)(bounds.Right - offset) : (float)(bounds.X + offset);
            x1 = x;
            y1 = bounds.Y;
            x2 = x;
            y2 = bounds.Bottom;
        }
    }
}
