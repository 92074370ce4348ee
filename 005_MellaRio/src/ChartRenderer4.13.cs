/*
 * Works out text widths and label placement for a chart axis. MeasureRowExtent formats each value
 * of a series, either through FormatCellValue or through TextFormatter.bbja with per-cell number
 * formats, and returns the widest measured text. ComputeLabelBounds takes two end points from
 * GeometryHelper and splits the segment between them into slots. It places an ozb by ozc rectangle
 * for each value it keeps and merges those rectangles into one integer Rectangle. In the date case
 * it writes to series, so later callers see the changed series state.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartRenderer4
{
    /// <summary>
    /// Returns the largest width that TextMeasurer.mtc reports for any formatted entry of
    /// series.ozh, or 0 when the list is empty.
    /// </summary>
    private static float MeasureRowExtent(RenderContext2 context, ChartSeries2 series, ChartModel3 model)
    {
        float maxWidth = 0f;
        ChartModel4 chart = series.pab();
        ArrayList values = series.ozh;
        TextStyle style = series.pah();
        string numberFormat = "";
        bool linked = false;
        bool useCells = false;
        ArrayList cells = chart.ahcs().aryk();
        ArrayList[] cellRows = chart.ahcs().aryo();
        // Cell formats are used only when the cells list is non-empty, and then if the style flag
        // is set or cellRows holds at least one entry; neither check ever clears the flag.
        if (style.__n4e07408562bedb8b60ce05c1() && cells.Count > 0)
        {
            useCells = true;
        }
        if (cellRows != null && cellRows.Length > 0 && cells.Count > 0)
        {
            useCells = true;
        }
        for (int index = 0; index < values.Count; index++)
        {
            string text = "";
            // A non-zero pac() formats with FormatCellValue whatever useCells says, the same as
            // the branch where cells are not used.
            if (series.pac() != 0)
            {
                text = FormatCellValue(series, values[index]);
            }
            else if (!useCells)
            {
                text = FormatCellValue(series, values[index]);
            }
            else
            {
                // Values past the end of the cells list fall back to an empty number format and
                // linked false, so a values list longer than cells never indexes out of range.
                if (index < cells.Count)
                {
                    numberFormat = ((CellValue3)cells[index]).__nd4735e3a265e16eee03f5971();
                    linked = ((CellValue3)cells[index]).__n6b86b273ff34fce19d6b804e();
                }
                else
                {
                    numberFormat = "";
                    linked = false;
                }
                text = TextFormatter.bbja(series.pab().__n3d914f9348c9cc0ff8a79716(), values[index], numberFormat, linked);
            }
            float width = TextMeasurer.mtc(context, text, style.__n5feceb66ffc86f38d952786c());
            if (width > maxWidth)
            {
                maxWidth = width;
            }
        }
        return maxWidth;
    }

    /// <summary>
    /// Loops over a shallow ArrayList.Clone of series.ozh and returns the union of the kept label
    /// rectangles, or Rectangle.Empty when none are kept.
    /// </summary>
    internal static Rectangle ComputeLabelBounds(RenderContext2 context, ChartSeries2 series, int pointCount, bool stacked)
    {
        PointF[] points;
        ArrayList values = (ArrayList)series.ozh.Clone();
        ChartModel4 chart = series.pab();
        chart.ahcy();
        bool isPrimary = true;
        // Only points[0] and points[1] are read below, so whichever helper supplies the array must
        // return at least two points.
        if (series.pac() != 0)
        {
            points = GeometryHelper.arxw(chart);
            isPrimary = false;
        }
        else
        {
            points = GeometryHelper.arxv(chart);
        }

        bool isDateAxis = false;
        // These two setter calls change series itself, so the change stays in place after this
        // method returns.
        if (isPrimary && series.__n4e07408562bedb8b60ce05c1() == LabelPosition2.Date)
        {
            isDateAxis = true;
            series.__ne7f6c011776e8db7cd330b54(false);
            series.__n6b86b273ff34fce19d6b804e(1);
        }

        ChartSeries2 crossAxis = chart.ahcu();
        double maximum = crossAxis.pak();
        double minimum = crossAxis.pal();
        double crossValue = crossAxis.paa();
        bool axesAligned = false;
        // When these two values are equal, the second placement branch below is skipped.
        if (crossAxis.__nf5ca38f748a1d6eaf726b8a4() == crossAxis.__n4b227777d4dd1fc61c6f884f())
        {
            axesAligned = true;
        }
        // Turns crossValue into a distance from the maximum when the flag is set, or from the
        // minimum otherwise, and then scales it into hmt() units. For example, with max 100, min
        // 0, cross 25 and hmt 200, the offset is 50 normally and 150 when the flag is set. Equal
        // max and min give 0, which avoids a division by zero.
        if (crossAxis.__n44cb730c420480a0477b505a())
        {
            crossValue = maximum - crossValue;
        }
        else
        {
            crossValue -= minimum;
        }
        int offset = (maximum == minimum) ? 0 : (int)(crossValue / (maximum - minimum) * chart.ahcy().hmt());
        // For Low, both end points move by the same offset, so the segment keeps its direction and
        // only its position changes.
        if (series.__n6f4b6612125fb3a0daecd279() == ValueKind8.Low)
        {
            points[0].Y -= offset;
            points[1].Y -= offset;
        }

        chart.ahcs();
        series.pah();
        chart.ahcs().aryk();
        chart.ahcs().aryo();
        // The gap between the axis segment and a label, added or subtracted depending on the
        // branch below.
        float padding = series.pah().hni();
        bool betweenTicks;
        if (series.__n5feceb66ffc86f38d952786c())
        {
            betweenTicks = true;
        }
        else
        {
            betweenTicks = chart.__ne29c9c180c6279b0b02abd6a();
        }

        // The number of slots the segment is split into. Non-primary uses the value count. The
        // primary non-date case uses pointCount when labels sit between ticks, and otherwise
        // pointCount - 1 clamped to at least 1. For example, 5 points give 5 slots or 4 intervals.
        int divisions = 0;
        if (!isPrimary)
        {
            divisions = values.Count;
        }
        else if (!isDateAxis)
        {
            if (betweenTicks)
            {
                divisions = pointCount;
            }
            else
            {
                divisions = pointCount - 1;
                if (divisions == 0)
                {
                    divisions = 1;
                }
            }
        }
        else
        {
            // In the date case, the slot count comes from GetDateDifference over the first and
            // last date in the given scale, plus one when labels sit between ticks, and clamped to
            // at least 1 otherwise.
            int firstDate = (int)chart.__n4a44dc15364204a80fe80e90().__nb17ef6d19c7a5b1ee83b907c();
            int lastDate = (int)chart.__n4a44dc15364204a80fe80e90().__nf5ca38f748a1d6eaf726b8a4();
            AxisScale2 scale = series.__nd4735e3a265e16eee03f5971();
            if (betweenTicks)
            {
                divisions = GetDateDifference(scale, firstDate, lastDate, series.pab().__n7a61b53701befdae0eeeffae()) + 1;
            }
            else
            {
                divisions = GetDateDifference(scale, firstDate, lastDate, series.pab().__n7a61b53701befdae0eeeffae());
                if (divisions == 0)
                {
                    divisions = 1;
                }
            }
        }

        // With X running from 0 to 400 and 4 divisions, stepX is 100 and slot i is centred at
        // 100*i + 50.
        float stepX = (points[1].X - points[0].X) / divisions;
        float stepY = (points[1].Y - points[0].Y) / divisions;
        // For primary stacked series the labels step only vertically, with each step taking hmt()
        // split evenly across the divisions.
        if (isPrimary && stacked)
        {
            stepX = 0f;
            stepY = (float)(chart.ahcy().hmt() / divisions);
        }

        double angle;
        // A vertical segment is given pi/2 directly to avoid dividing by zero. Otherwise atan of
        // the absolute slope gives an angle from 0 to pi/2, which is converted to degrees and
        // compared with MathHelper.ayjl.
        if (points[1].X == points[0].X)
        {
            angle = Math.PI / 2.0;
        }
        else
        {
            angle = Math.Atan((double)Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        }
        int degrees = MathHelper.ayjp(angle * 180.0 / Math.PI);
        bool nearHorizontal = false;
        if (degrees <= MathHelper.ayjl)
        {
            nearHorizontal = true;
        }

        ArrayList labelRects = new ArrayList();
        for (int index = 0; index < values.Count; index++)
        {
            // Reversal changes only which positions pass the interval filter; the rectangle still
            // uses index. With 10 values, an interval of 3 and reversal on, index 0 maps to
            // position 9 and is kept, while index 1 maps to 8 and is skipped.
            int position = index;
            if (series.__n44cb730c420480a0477b505a())
            {
                position = values.Count - 1 - index;
            }
            if (series.__n6f4b6612125fb3a0daecd279() == ValueKind8.None)
            {
                continue;
            }
            if (position % series.__n535fa30d7e25dd8a49f15367() != 0)
            {
                continue;
            }

            RectangleF rect = RectangleF.Empty;
            // This branch puts each label on the padded side of the segment. On a horizontal
            // segment, with X0 = 0, stepX = 100, ozb = 40 and index 2, X is 200 + 50 - 20 = 230.
            // Without betweenTicks, X moves back half a step to 180, centring the label on the
            // tick at 200.
            if (chart.__n59e19706d51d39f66711c265() >= 0)
            {
                if (points[0].Y == points[1].Y)
                {
                    rect.X = points[0].X + index * stepX + stepX / 2f - series.ozb / 2f;
                    rect.Y = points[0].Y + padding;
                    if (!betweenTicks)
                    {
                        rect.X -= stepX / 2f;
                    }
                    rect.Width = series.ozb;
                    rect.Height = series.ozc;
                }
                else
                {
                    if (nearHorizontal)
                    {
                        rect.X = points[0].X + index * stepX + stepX / 2f - series.ozb / 2f;
                        rect.Y = points[0].Y + index * stepY + stepY / 2f;
                        rect.Y += padding;
                        rect.Width = series.ozb;
                        rect.Height = series.ozc;
                    }
                    else
                    {
                        // shift is the horizontal distance that keeps a label of height ozc, plus
                        // padding, clear of a sloped segment; at 90 degrees it reduces to about
                        // padding. The step signs choose whether the label goes left of the
                        // segment (shift and width subtracted) or right of it (shift added).
                        float shift = (float)(series.ozc / 2f / Math.Tan(angle) + padding / Math.Sin(angle));
                        if (stepX > 0f && stepY > 0f)
                        {
                            rect.X = points[0].X + index * stepX + stepX / 2f - shift - series.ozb;
                        }
                        else if (stepX < 0f && stepY > 0f)
                        {
                            rect.X = points[0].X + index * stepX + stepX / 2f + shift;
                        }
                        else if (stepX < 0f && stepY < 0f)
                        {
                            rect.X = points[0].X + index * stepX + stepX / 2f - shift - series.ozb;
                        }
                        else
                        {
                            rect.X = points[0].X + index * stepX + stepX / 2f + shift;
                        }
                        rect.Y = points[0].Y + index * stepY + stepY / 2f - series.ozc / 2f;
                        rect.Width = series.ozb;
                        rect.Height = series.ozc;
                    }
                    // Moving back half a step in both directions lines the label up with a tick
                    // instead of a slot centre.
                    if (!betweenTicks)
                    {
                        rect.X -= stepX / 2f;
                        rect.Y -= stepY / 2f;
                    }
                }
            }
            else if (!axesAligned && series.__n6f4b6612125fb3a0daecd279() == ValueKind8.Low)
            {
                if (points[0].Y == points[1].Y)
                {
                    rect.X = points[0].X + index * stepX + stepX / 2f - series.ozb / 2f;
                    rect.Y = points[0].Y - series.ozc - padding;
                    if (!betweenTicks)
                    {
                        rect.X -= stepX / 2f;
                    }
                    rect.Width = series.ozb;
                    rect.Height = series.ozc;
                }
                else
                {
                    if (nearHorizontal)
                    {
                        rect.X = points[0].X + index * stepX + stepX / 2f - series.ozb / 2f;
                        rect.Y = points[0].Y + index * stepY + stepY / 2f;
                        rect.Y -= padding;
                        rect.Y -= series.ozc;
                        rect.Width = series.ozb;
                        rect.Height = series.ozc;
                    }
                    else
                    {
                        float shift = (float)(series.ozc / 2f / Math.Tan(angle) + padding / Math.Sin(angle));
                        // The sign cases swap sides compared with the first branch, so the label
                        // ends up on the opposite side of the segment.
                        if (stepX > 0f && stepY < 0f)
                        {
                            rect.X = points[0].X + index * stepX + stepX / 2f - shift - series.ozb;
                        }
                        else if (stepX < 0f && stepY < 0f)
                        {
                            rect.X = points[0].X + index * stepX + stepX / 2f + shift;
                        }
                        else if (stepX < 0f && stepY > 0f)
                        {
                            rect.X = points[0].X + index * stepX + stepX / 2f - shift - series.ozb;
                        }
                        else
                        {
                            rect.X = points[0].X + index * stepX + stepX / 2f + shift;
                        }
                        rect.Y = points[0].Y + index * stepY + stepY / 2f - series.ozc / 2f;
                        rect.Width = series.ozb;
                        rect.Height = series.ozc;
                    }
                    if (!betweenTicks)
                    {
                        rect.X -= stepX / 2f;
                        rect.Y -= stepY / 2f;
                    }
                }
            }

            // Only rectangles with a positive width and height go into the union.
            if (!rect.IsEmpty && rect.Width > 0f && rect.Height > 0f)
            {
                labelRects.Add(rect);
            }
        }

        // Builds the union from the first kept rectangle and widens each edge when a later label
        // reaches past it. The (int) casts truncate, so fractional edges can shift by up to one
        // pixel.
        Rectangle bounds = Rectangle.Empty;
        for (int i = 0; i < labelRects.Count; i++)
        {
            RectangleF label = (RectangleF)labelRects[i];
            if (bounds.IsEmpty)
            {
                bounds = new Rectangle((int)label.X, (int)label.Y, (int)label.Width, (int)label.Height);
                continue;
            }
            if (label.X < bounds.X)
            {
                bounds.Width += (int)(bounds.X - label.X);
                bounds.X = (int)label.X;
            }
            if (label.Y < bounds.Y)
            {
                bounds.Height += (int)(bounds.Y - label.Y);
                bounds.Y = (int)label.Y;
            }
            if (label.Right > bounds.Right)
            {
                bounds.Width += (int)(label.Right - bounds.Right);
            }
            if (label.Bottom > bounds.Bottom)
            {
                bounds.Height += (int)(label.Bottom - bounds.Bottom);
            }
        }
        return bounds;
    }
}
