/*
 * Static helpers used while laying out and drawing charts. They draw error bars clipped to a
 * rectangle, drop time-axis category entries and their series points that fall outside fixed axis
 * limits, stack values within bounds, replace point values with logarithms, and convert between
 * spreadsheet serial numbers and DateTime, plus small rectangle, size, number and font utilities.
 * ProcessWorksheetRecords walks each series' cells and hands the current position by ref to
 * TrimOutOfRangeEntries, which steps it back after a removal so the outer loop revisits the slot
 * that shifted down. DistributePercentAmount only scales the bounds and delegates to
 * DistributeAmount.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct DrawingHelper
{
    /// <summary>
    /// These static fields are not readonly, so assigning any of them changes the value seen by
    /// every caller in the process.
    /// </summary>
    internal static int MaxLength = 80;

    internal static int MinLength = 10;

    internal static int Padding = 4;

    internal static int Margin = 5;

    internal static float Ratio = 0.2f;

    /// <summary>
    /// Draws the error bars of the model's points, clipped to the bounds
    /// </summary>
    /// <param name="context">render context</param>
    /// <param name="model">model holding the points</param>
    /// <param name="kind">axis format kind</param>
    /// <param name="bounds">clip bounds</param>
    internal static void ClipShapeToBounds(RenderContext context, AxisModel model,
        TokenKind kind, Rectangle bounds)
    {
        // HasPositiveSize returns true when the width or height is zero or negative, so nothing is
        // drawn into an empty or inverted clip rectangle.
        if (HasPositiveSize(bounds))
        {
            return;
        }

        if (model == null)
        {
            return;
        }

        // Each entry of model.ybi is cast to ScaledPoint, so any other type in that list throws
        // InvalidCastException.
        for (int index = 0; index < model.ybi.Count; index++)
        {
            ScaledPoint scaled = (ScaledPoint)model.ybi[index];
            PointF point = scaled.Position;
            // ScaleX is used as the length of the minus bar and ScaleY as the length of the plus
            // bar, both measured from the point's position.
            float minusLength = scaled.ScaleX;
            float plusLength = scaled.ScaleY;

            // An empty position (both coordinates zero) gets no bars.
            if (point.IsEmpty)
            {
                continue;
            }

            // The direction decides which of the plus and minus bars are drawn; Both draws the two
            // in turn from the same start point.
            CursorState direction = model.__n4e07408562bedb8b60ce05c1();
            if (direction == CursorState.None)
            {
                continue;
            }

            // Caps run 3 pixels to each side of the bar's end, 6 pixels in all.
            int capHalfWidth = 3;
            bool vertical = model.__n7902699be42c8a8e46fbbb45();
            // A numeric axis format always forces horizontal bars, whatever the model reports.
            if (AxisLayout.IsNumericFormat(kind))
            {
                vertical = false;
            }

            float startX = point.X;
            float startY = point.Y;
            float endX;
            float endY;

            // Vertical bars keep X fixed, so a point outside the horizontal span of the bounds is
            // skipped entirely, while its Y is only clamped into the bounds.
            if (vertical)
            {
                if (startX < bounds.Left || startX > bounds.Right)
                {
                    continue;
                }

                if (startY < bounds.Top)
                {
                    startY = bounds.Top;
                }

                if (startY > bounds.Bottom)
                {
                    startY = bounds.Bottom;
                }

                if (direction == CursorState.Both || direction == CursorState.Plus)
                {
                    endX = point.X;
                    // Screen Y grows downward, so the plus bar goes up. Example: Y = 50,
                    // plusLength = 80, bounds.Top = 0 gives endY = -30, clamped to 0.
                    endY = point.Y - plusLength;
                    if (endY < bounds.Top)
                    {
                        endY = bounds.Top;
                    }

                    if (endY > bounds.Bottom)
                    {
                        endY = bounds.Bottom;
                    }

                    // A zero length draws no line, but the cap test below still runs, so a
                    // zero-length bar can still get a cap at the point itself.
                    if (plusLength != 0f)
                    {
                        model.ybk().__n5feceb66ffc86f38d952786c(startX, startY, endX, endY);
                    }

                    // The cap uses the unclamped end; in the example above -30 lies above
                    // bounds.Top, so no cap is drawn even though the clipped line is.
                    if (model.__n2c624232cdd221771294dfbb()
                        && point.Y - plusLength >= bounds.Top
                        && point.Y - plusLength <= bounds.Bottom)
                    {
                        model.ybk().__n5feceb66ffc86f38d952786c(point.X - capHalfWidth, point.Y - plusLength,
                            point.X + capHalfWidth, point.Y - plusLength);
                    }
                }

                if (direction == CursorState.Both || direction == CursorState.Minus)
                {
                    endX = point.X;
                    // The minus bar goes down by minusLength and is clamped the same way as the
                    // plus bar.
                    endY = point.Y + minusLength;
                    if (endY < bounds.Top)
                    {
                        endY = bounds.Top;
                    }

                    if (endY > bounds.Bottom)
                    {
                        endY = bounds.Bottom;
                    }

                    if (minusLength != 0f)
                    {
                        model.ybk().__n5feceb66ffc86f38d952786c(startX, startY, endX, endY);
                    }

                    if (model.__n2c624232cdd221771294dfbb()
                        && point.Y + minusLength >= bounds.Top
                        && point.Y + minusLength <= bounds.Bottom)
                    {
                        model.ybk().__n5feceb66ffc86f38d952786c(point.X - capHalfWidth, point.Y + minusLength,
                            point.X + capHalfWidth, point.Y + minusLength);
                    }
                }
            }
            else
            {
                // Horizontal bars mirror the vertical case: X is clamped into the bounds and a
                // point whose Y is outside them is skipped.
                if (startX < bounds.Left)
                {
                    startX = bounds.Left;
                }

                if (startX > bounds.Right)
                {
                    startX = bounds.Right;
                }

                if (startY < bounds.Top || startY > bounds.Bottom)
                {
                    continue;
                }

                if (direction == CursorState.Both || direction == CursorState.Plus)
                {
                    // The plus bar extends to the right; example X = 100, plusLength = 30,
                    // bounds.Right = 120 gives endX = 130, clamped to 120, and no cap because 130
                    // is past the right edge.
                    endX = point.X + plusLength;
                    endY = point.Y;
                    if (endX < bounds.Left)
                    {
                        endX = bounds.Left;
                    }

                    if (endX > bounds.Right)
                    {
                        endX = bounds.Right;
                    }

                    if (plusLength != 0f)
                    {
                        model.ybk().__n5feceb66ffc86f38d952786c(startX, startY, endX, endY);
                    }

                    if (model.__n2c624232cdd221771294dfbb()
                        && point.X + plusLength >= bounds.Left
                        && point.X + plusLength <= bounds.Right)
                    {
                        model.ybk().__n5feceb66ffc86f38d952786c(point.X + plusLength, point.Y - capHalfWidth,
                            point.X + plusLength, point.Y + capHalfWidth);
                    }
                }

                if (direction == CursorState.Both || direction == CursorState.Minus)
                {
                    // The minus bar extends to the left of the point.
                    endX = point.X - minusLength;
                    endY = point.Y;
                    if (endX < bounds.Left)
                    {
                        endX = bounds.Left;
                    }

                    if (endX > bounds.Right)
                    {
                        endX = bounds.Right;
                    }

                    if (minusLength != 0f)
                    {
                        model.ybk().__n5feceb66ffc86f38d952786c(startX, startY, endX, endY);
                    }

                    if (model.__n2c624232cdd221771294dfbb()
                        && point.X - minusLength >= bounds.Left
                        && point.X - minusLength <= bounds.Right)
                    {
                        model.ybk().__n5feceb66ffc86f38d952786c(point.X - minusLength, point.Y - capHalfWidth,
                            point.X - minusLength, point.Y + capHalfWidth);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes the category entries that lie outside the fixed range of a time axis
    /// </summary>
    /// <param name="scale">axis scale</param>
    /// <param name="entries">category entries</param>
    /// <param name="seriesList">series whose points are removed together with the entries</param>
    internal static void RemoveInvalidEntries(AxisScale scale,
        ArrayList entries, SeriesList seriesList)
    {
        // Only a time axis is trimmed; every other alignment leaves the entries and series
        // untouched.
        if (scale.__n4e07408562bedb8b60ce05c1() != Alignment3.Time)
        {
            return;
        }

        if (entries.Count <= 0)
        {
            return;
        }

        if (seriesList.Count <= 0)
        {
            return;
        }

        // When both flags are true neither limit test below can run, so the loop is skipped.
        if (scale.__n59e19706d51d39f66711c265() && scale.__n670671cd97404156226e5079())
        {
            return;
        }

        // After a removal index is decremented so the entry that shifted into this slot is
        // examined on the next pass.
        for (int index = 0; index < entries.Count; index++)
        {
            // Each entry is cast to CellValue4 and converted with the worksheet returned by
            // scale.arts(); the result is compared against the axis limits.
            double value = AxisLayout.ConvertToInt(((CellValue4)entries[index]).__n5feceb66ffc86f38d952786c(),
                scale.arts().__n7a61b53701befdae0eeeffae());

            // An entry above the value from __nb17ef6d19c7a5b1ee83b907c is dropped, together with
            // the point at the same index in every series, unless __n59e19706d51d39f66711c265
            // returns true.
            if (!scale.__n59e19706d51d39f66711c265() && value > scale.__nb17ef6d19c7a5b1ee83b907c())
            {
                RemovePointAt(seriesList, index);
                entries.RemoveAt(index);
                index--;
            }

            // The lower test reuses the value already computed for this entry, comparing it
            // against __nf5ca38f748a1d6eaf726b8a4 unless __n670671cd97404156226e5079 returns true.
            if (!scale.__n670671cd97404156226e5079() && value < scale.__nf5ca38f748a1d6eaf726b8a4())
            {
                RemovePointAt(seriesList, index);
                entries.RemoveAt(index);
                index--;
            }
        }
    }

    /// <summary>
    /// Removes the cell at the given index from each series so the series stay aligned with the
    /// trimmed entry list.
    /// </summary>
    private static void RemovePointAt(SeriesList seriesList, int index)
    {
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            DataSeries series = seriesList.ovd(seriesIndex);
            CellList2 cells = series.agwb();
            // A cell is removed only when at least one more cell follows it; with 3 cells, index 1
            // is removed but index 2 is left in place.
            if (cells.Count - 1 > index)
            {
                cells.RemoveAt(index);
            }
        }
    }

    /// <summary>
    /// Trims the category entries of every series against its time axis
    /// </summary>
    /// <param name="worksheet">chart sheet</param>
    internal static void ProcessWorksheetRecords(Worksheet3 worksheet)
    {
        // Each series is trimmed against the axis its agwk() mode selects: Secondary series use
        // __n3fdba35f04dc8c462986c992 with ovc() entries, others use aldm() with ove() entries.
        SeriesList seriesList = worksheet.aldq();
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            DataSeries series = seriesList.ovd(seriesIndex);
            CellList2 cells = series.agwb();
            int valueIndex = 0;
            int entryIndex = 0;
            // cells.Count is re-read on each pass because TrimOutOfRangeEntries may remove cells
            // and entries.
            while (entryIndex < cells.Count)
            {
                // A series whose axis is not a time axis only advances its counters, so nothing is
                // removed.
                if (series.agwk() == ScaleMode.Secondary)
                {
                    if (worksheet.__n3fdba35f04dc8c462986c992().__n4e07408562bedb8b60ce05c1() == Alignment3.Time)
                    {
                        TrimOutOfRangeEntries(worksheet.__n3fdba35f04dc8c462986c992(), worksheet.aldq().ovc(),
                            seriesList, ref entryIndex, cells, valueIndex);
                    }
                }
                else if (worksheet.aldm().__n4e07408562bedb8b60ce05c1() == Alignment3.Time)
                {
                    TrimOutOfRangeEntries(worksheet.aldm(), worksheet.aldq().ove(),
                        seriesList, ref entryIndex, cells, valueIndex);
                }

                // valueIndex counts positions visited and is never stepped back, whereas
                // entryIndex may be decremented by a removal; their values differ after the first
                // removal.
                valueIndex++;
                entryIndex++;
            }
        }
    }

    /// <summary>
    /// Checks the entry at index against the upper limit and then the lower limit, removing the
    /// cell and entry together when it is out of range and decrementing index so the caller
    /// revisits the slot.
    /// </summary>
    private static void TrimOutOfRangeEntries(AxisScale scale, ArrayList entries, SeriesList seriesList,
        ref int index, CellList2 cells, int valueIndex)
    {
        Worksheet3 worksheet = scale.arts();

        // The upper-limit test runs only when __n59e19706d51d39f66711c265 returns false.
        if (!scale.__n59e19706d51d39f66711c265())
        {
            double value;
            // When no entry exists yet at this position a new one is appended whose value is
            // valueIndex + 1, carrying a format string taken from RecordTableEnumerator.b;
            // example: valueIndex 4 appends the value 5.
            if (entries.Count <= index)
            {
                string format;
                if (scale.__nd4735e3a265e16eee03f5971() == ScaleInfo.Months)
                {
                    format = RecordTableEnumerator.b("", 2);
                }
                else if (scale.__nd4735e3a265e16eee03f5971() == ScaleInfo.Years)
                {
                    format = RecordTableEnumerator.b("", 2);
                }
                else
                {
                    format = RecordTableEnumerator.b("", 2);
                }

                // The synthetic entry's value is used directly for the comparison below, without
                // converting it.
                value = valueIndex + 1;
                CellValue4 cell = new CellValue4(null, (object)value);
                cell.__n5feceb66ffc86f38d952786c(format);
                entries.Add(cell);
            }
            else
            {
                value = AxisLayout.ConvertToInt(((CellRecord3)entries[index]).__n5feceb66ffc86f38d952786c(),
                    worksheet.__n7a61b53701befdae0eeeffae());
            }

            // The cell and the entry are removed at the same index so the two lists stay paired.
            if (value > scale.__nb17ef6d19c7a5b1ee83b907c())
            {
                cells.RemoveAt(index);
                entries.RemoveAt(index);
                // After removal the index can become -1; the lower-limit check that follows then
                // uses that index, and the caller's increment brings it back to 0.
                index = index - 1;
            }
        }

        // The lower-limit test mirrors the upper one, running only when
        // __n670671cd97404156226e5079 returns false and removing values below
        // __nf5ca38f748a1d6eaf726b8a4.
        if (!scale.__n670671cd97404156226e5079())
        {
            double value;
            if (entries.Count <= index)
            {
                string format;
                if (scale.__nd4735e3a265e16eee03f5971() == ScaleInfo.Months)
                {
                    format = RecordTableEnumerator.b("", 2);
                }
                else if (scale.__nd4735e3a265e16eee03f5971() == ScaleInfo.Years)
                {
                    format = RecordTableEnumerator.b("", 2);
                }
                else
                {
                    format = RecordTableEnumerator.b("", 2);
                }

                value = valueIndex + 1;
                CellValue4 cell = new CellValue4(null, (object)value);
                cell.__n5feceb66ffc86f38d952786c(format);
                entries.Add(cell);
            }
            else
            {
                value = AxisLayout.ConvertToInt(((CellValue4)entries[index]).__n5feceb66ffc86f38d952786c(),
                    worksheet.__n7a61b53701befdae0eeeffae());
            }

            // A value below the lower limit removes the cell and entry at the current index, which
            // may have been moved back by the upper test.
            if (value < scale.__nf5ca38f748a1d6eaf726b8a4())
            {
                cells.RemoveAt(index);
                entries.RemoveAt(index);
                index = index - 1;
            }
        }
    }

    /// <summary>
    /// Rounds up to an integer
    /// </summary>
    internal static int ToCeilingInt(double value)
    {
        // The cast truncates the ceiling; examples: 2.1 gives 3 and -2.1 gives -2.
        return (int)Math.Ceiling(value);
    }

    /// <summary>
    /// Rounds down to an integer
    /// </summary>
    internal static int ToFloorInt(double value)
    {
        // Examples: 2.9 gives 2 and -2.1 gives -3.
        return (int)Math.Floor(value);
    }

    /// <summary>
    /// Adds 0.5 and truncates to an integer
    /// </summary>
    internal static int ToRoundedInt(double value)
    {
        // The cast truncates toward zero, so this rounds half up only for non-negative input: 2.5
        // gives 3, but -2.7 becomes -2.2 and gives -2.
        return (int)(value + 0.5);
    }

    /// <summary>
    /// Check whether the points can draw polygon
    /// </summary>
    /// <returns>Always true</returns>
    internal static bool IsPolygonValid(PointF[] points)
    {
        return true;
    }

    /// <summary>
    /// Fills a square dot centred on the given position
    /// </summary>
    /// <param name="context">render context</param>
    /// <param name="x">Point x position</param>
    /// <param name="y">Point y position</param>
    /// <param name="color">point color</param>
    /// <param name="size">point size</param>
    internal static void FillDot(RenderContext context,
        float x, float y, Color color, int size)
    {
        // size / 2 is integer division, so for an odd size the square starts one pixel less to the
        // left and top: size 5 at x = 10 covers 8 to 13.
        context.__n6b86b273ff34fce19d6b804e(new SolidBrush(color),
                                            x - size / 2, y - size / 2,
                                            size, size);
    }

    /// <summary>
    /// Replaces point values by their logarithms on logarithmic axes;
    /// points without a positive value are flagged
    /// </summary>
    /// <param name="categoryScale">category axis scale</param>
    /// <param name="valueScale">value axis scale</param>
    /// <param name="seriesList">series</param>
    /// <param name="series">series that decides whether the transform applies</param>
    internal static void ApplyLogarithmicTransform(AxisScale categoryScale,
        AxisScale valueScale, SeriesList seriesList, DataSeries series)
    {
        // A series for which agwq() or agws() returns true leaves all points untouched.
        if (series.agwq())
        {
            return;
        }

        if (series.agws())
        {
            return;
        }

        // The category transform needs both the category axis flag and the series' agwx(), and
        // then rewrites points of every series in the list, not only the given one.
        if (categoryScale.__ne7f6c011776e8db7cd330b54() && series.agwx())
        {
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
            {
                for (int pointIndex = 0;
                     pointIndex < seriesList.__n5feceb66ffc86f38d952786c(seriesIndex).__n4fc82b26aecb47d2868c4efb().Count;
                     pointIndex++)
                {
                    DataPoint point = seriesList.ovd(seriesIndex).agwb().hik(pointIndex);
                    if (point == null)
                    {
                        continue;
                    }

                    // Only strictly positive values have a logarithm; the base comes from the
                    // scale, e.g. 1000 with base 10 becomes 3.
                    if (point.__n9f14025af0065b30e47e23eb() > 0d)
                    {
                        point.__n6b86b273ff34fce19d6b804e(Math.Log(point.__n9f14025af0065b30e47e23eb(),
                                                                   categoryScale.__n7902699be42c8a8e46fbbb45()));
                    }
                    else
                    {
                        // Zero or negative values are left as they are and the point is flagged
                        // instead, so later code can tell they have no place on the log axis.
                        point.__n5feceb66ffc86f38d952786c(true);
                    }
                }
            }
        }

        // The value-axis transform runs independently of the category one, so a point can be
        // converted on both axes or flagged by either.
        if (valueScale.__ne7f6c011776e8db7cd330b54())
        {
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
            {
                for (int pointIndex = 0;
                     pointIndex < seriesList.__n5feceb66ffc86f38d952786c(seriesIndex).__n4fc82b26aecb47d2868c4efb().Count;
                     pointIndex++)
                {
                    DataPoint point = seriesList.ovd(seriesIndex).agwb().hik(pointIndex);
                    if (point == null)
                    {
                        continue;
                    }

                    if (point.__n8527a891e224136950ff32ca() > 0d)
                    {
                        // The point's second value is replaced the same way, using the value
                        // axis's base.
                        point.__nd4735e3a265e16eee03f5971(Math.Log(point.__n8527a891e224136950ff32ca(),
                                                                   valueScale.__n7902699be42c8a8e46fbbb45()));
                    }
                    else
                    {
                        point.__n5feceb66ffc86f38d952786c(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gets the order of magnitude of a number: the base-10 logarithm
    /// rounded away from zero
    /// </summary>
    /// <param name="value">number</param>
    /// <returns>order of magnitude</returns>
    internal static int GetOrderOfMagnitude(double value)
    {
        // Examples: 250 gives log 2.39 and result 3; 100 gives exactly 2 and result 2; 0.05 gives
        // -1.30 and result -2.
        double logarithm = Math.Log10(value);
        bool positive = true;
        if (logarithm < 0.0)
        {
            positive = false;
        }

        logarithm = Math.Abs(logarithm);
        int magnitude = ToFloorInt(logarithm);
        // Any fractional part moves the magnitude up by one, so rounding is away from zero once
        // the sign is restored.
        if (magnitude != logarithm)
        {
            magnitude++;
        }

        // The sign is restored after working on the absolute value, which makes negative
        // logarithms round toward minus infinity.
        if (!positive)
        {
            magnitude = -magnitude;
        }

        return magnitude;
    }

    /// <summary>
    /// Moves the rectangle so that it lies inside the sheet area
    /// </summary>
    /// <param name="worksheet">sheet</param>
    /// <param name="rectangle">rectangle</param>
    internal static void ClampRectangleToPage(Worksheet3 worksheet, ref RectangleF rectangle)
    {
        // Width and height never change; only the position moves.
        if (rectangle.X < 0F)
        {
            rectangle.X = 0F;
        }

        // The right-edge test runs after the left one, so a rectangle wider than the sheet is
        // aligned to the right edge and ends with a negative X.
        if (rectangle.Right > worksheet.__nd4735e3a265e16eee03f5971())
        {
            rectangle.X = worksheet.__nd4735e3a265e16eee03f5971() - rectangle.Width;
        }

        if (rectangle.Y < 0F)
        {
            rectangle.Y = 0F;
        }

        // Likewise a rectangle taller than the sheet ends aligned to the bottom with a negative Y.
        if (rectangle.Bottom > worksheet.__n4e07408562bedb8b60ce05c1())
        {
            rectangle.Y = worksheet.__n4e07408562bedb8b60ce05c1() - rectangle.Height;
        }
    }

    /// <summary>
    /// Removes null items and converts the arraylist to System.Drawing.PointF[]
    /// </summary>
    /// <param name="list">points</param>
    /// <returns>point array</returns>
    internal static PointF[] ToPointArray(ArrayList list)
    {
        // The input list is changed in place: nulls are removed from it, not just skipped; example
        // [p1, null, p2] leaves the list as [p1, p2] and returns two points.
        for (int index = 0; index < list.Count; index++)
        {
            if (list[index] == null)
            {
                list.RemoveAt(index);
                index--;
            }
        }

        // Every remaining item must be a boxed PointF, otherwise the cast throws
        // InvalidCastException.
        PointF[] points = new PointF[list.Count];
        for (int index = 0; index < list.Count; index++)
        {
            points[index] = (PointF)list[index];
        }

        return points;
    }

    /// <summary>
    /// Stacks a value onto the values of the preceding series and limits the stack to the bounds
    /// </summary>
    /// <param name="value">value, reduced when it does not fit</param>
    /// <param name="total">stacked total</param>
    /// <param name="seriesList">series list</param>
    /// <param name="count">number of preceding series</param>
    /// <param name="pointIndex">point index</param>
    /// <param name="maximum">upper bound</param>
    /// <param name="minimum">lower bound</param>
    /// <returns>Whether the value was stacked within the bounds</returns>
    internal static bool DistributeAmount(ref double value, out double total,
                              IList seriesList,
                              int count, int pointIndex,
                              double maximum, double minimum)
    {
        // Non-negative values stack only on the non-negative values of the preceding series and
        // negative values only on the negative ones, so each sign builds its own stack.
        total = 0;

        if (value >= 0)
        {
            // A positive value cannot stack against an upper bound at or below zero; the value is
            // zeroed and false is returned.
            if ((value > 0 && maximum <= 0) || (value == 0 && maximum < 0))
            {
                value = 0;
                total = 0;
                return false;
            }

            // Only the first count series are summed, so count is the position of the current
            // series in the list.
            for (int index = 0; index < count; index++)
            {
                DataPoint point = ((DataSeries)seriesList[index]).agwb().hik(pointIndex);
                if (point == null)
                {
                    continue;
                }

                double pointValue = point.__n8527a891e224136950ff32ca();
                // The negated test also skips NaN, since every comparison with NaN is false.
                if (!(pointValue >= 0))
                {
                    continue;
                }

                // When the preceding values alone pass the bound, the stack is capped at maximum
                // and the current value gets nothing.
                if (!(total + pointValue <= maximum))
                {
                    total = maximum;
                    value = 0;
                    return false;
                }

                total = total + pointValue;
            }

            // Example: maximum 10, preceding values 3 and 4 give total 7; value 5 would reach 12,
            // so value becomes 3, total 10, and the call still returns true.
            if (!(value + total <= maximum))
            {
                value = maximum - total;
                total = maximum;
            }
            else
            {
                total = total + value;
            }

            return true;
        }

        // A negative value cannot stack below a lower bound at or above zero.
        if (value < 0 && minimum >= 0)
        {
            value = 0;
            total = 0;
            return false;
        }

        for (int index = 0; index < count; index++)
        {
            DataPoint point = ((DataSeries)seriesList[index]).agwb().hik(pointIndex);
            if (point == null)
            {
                continue;
            }

            double pointValue = point.__n8527a891e224136950ff32ca();
            if (!(pointValue < 0))
            {
                continue;
            }

            // The negative stack grows downward, so the bound check uses minimum and the capped
            // case sets total to minimum.
            if (!(total + pointValue >= minimum))
            {
                total = minimum;
                value = 0;
                return false;
            }

            total = total + pointValue;
        }

        // Example: minimum -10, preceding -6, value -7 gives -13, so value becomes -4 and total
        // -10.
        if (!(value + total >= minimum))
        {
            value = minimum - total;
            total = minimum;
        }
        else
        {
            total = total + value;
        }

        return true;
    }

    /// <summary>
    /// Calculate the sum of absolute value
    /// </summary>
    /// <param name="seriesList">series list</param>
    /// <param name="pointIndex">Get value index</param>
    /// <returns>Sum</returns>
    internal static double SumAbsoluteValues(IList seriesList, int pointIndex)
    {
        // Null points are skipped and signs are ignored; example values -3 and 5 give 8.
        double sum = 0d;
        for (int index = 0; index < seriesList.Count; index++)
        {
            DataPoint point = ((DataSeries)seriesList[index]).agwb().hik(pointIndex);
            if (point == null)
            {
                continue;
            }

            double value = point.__n8527a891e224136950ff32ca();
            sum += Math.Abs(value);
        }

        return sum;
    }

    /// <summary>
    /// Stacks a value with bounds taken as a percentage of the scale's maximum and minimum
    /// </summary>
    /// <param name="value">value, reduced when it does not fit</param>
    /// <param name="total">stacked total</param>
    /// <param name="seriesList">series list</param>
    /// <param name="count">number of preceding series</param>
    /// <param name="pointIndex">point index</param>
    /// <param name="scale">axis scale</param>
    /// <param name="percent">percentage of the bounds</param>
    /// <returns>Whether the value was stacked within the bounds</returns>
    internal static bool DistributePercentAmount(ref double value, out double total,
                              IList seriesList,
                              int count, int pointIndex,
                              AxisScale scale,
                              double percent)
    {
        // Both bounds are the scale's limits scaled by percent; example maximum 200 with percent
        // 50 gives 100.
        double maximum = scale.__nb17ef6d19c7a5b1ee83b907c() *
                         percent / 100;
        double minimum = scale.__nf5ca38f748a1d6eaf726b8a4() *
                         percent / 100;
        return DistributeAmount(ref value, out total, seriesList,
                                count, pointIndex, maximum,
                                minimum);
    }

    /// <summary>
    /// Gets a zoom percentage that starts at 250 and shrinks as the sheet exceeds 480 x 288, but not below 100
    /// </summary>
    /// <param name="worksheet">sheet</param>
    /// <param name="byWidth">measure by width instead of height</param>
    /// <returns>zoom percentage</returns>
    internal static float ComputeZoomFactor(Worksheet3 worksheet, bool byWidth)
    {
        // The sheet is measured against a 480 by 288 reference size, each unit beyond it in width
        // or height counting as a fraction of that size.
        SizeF size = new SizeF(480F, 288F);
        float initial = 250F;
        float zoom = initial;

        if (byWidth)
        {
            if (worksheet.__nd4735e3a265e16eee03f5971() > size.Width)
            {
                // Example: width 720 exceeds 480 by 240, half the reference width, so zoom drops
                // by 50 to 200.
                zoom -= (worksheet.__nd4735e3a265e16eee03f5971() - size.Width) /
                        size.Width * 100F;
            }
        }
        else
        {
            if (worksheet.__n4e07408562bedb8b60ce05c1() > size.Height)
            {
                zoom -= (worksheet.__n4e07408562bedb8b60ce05c1() - size.Height) /
                        size.Height * 100F;
            }
        }

        // Example: width 1500 would give 250 - 212.5 = 37.5, which is raised to 100.
        if (zoom < 100F)
        {
            zoom = 100F;
        }

        return zoom;
    }

    /// <summary>
    /// Correct rectangle To square
    /// </summary>
    /// <param name="rectangle">Rectangle</param>
    internal static void MakeSquareRectangle(ref Rectangle rectangle)
    {
        // The longer side is shortened to the shorter one and the square is centred along that
        // side.
        if (rectangle.Width > rectangle.Height)
        {
            // Example: 100 by 60 at X = 0 becomes 60 by 60 at X = 20; the integer division drops
            // the odd pixel, so 101 by 60 also moves by 20.
            rectangle.X += (rectangle.Width - rectangle.Height) / 2;
            rectangle.Width = rectangle.Height;
            return;
        }

        if (rectangle.Height > rectangle.Width)
        {
            rectangle.Y += (rectangle.Height - rectangle.Width) / 2;
            rectangle.Height = rectangle.Width;
        }
    }

    /// <summary>
    /// Check the rectangle is empty
    /// </summary>
    /// <param name="rectangle">rectangle</param>
    /// <returns>true when the width or the height is not positive</returns>
    internal static bool HasPositiveSize(Rectangle rectangle)
    {
        // The result is true for a zero or negative width or height, which is how
        // ClipShapeToBounds detects an empty clip rectangle.
        if (rectangle.Width > 0 && rectangle.Height > 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Correct rectangle, (negative => 0)
    /// </summary>
    /// <param name="rectangle">Rectangle</param>
    internal static void ClampNegativeSize(ref Rectangle rectangle)
    {
        // Only the size is clamped; X and Y are left as they are.
        if (rectangle.Width < 0)
        {
            rectangle.Width = 0;
        }

        if (rectangle.Height < 0)
        {
            rectangle.Height = 0;
        }
    }

    /// <summary>
    /// Convert from rectangle to rectangleF
    /// </summary>
    /// <param name="rectangle">rectangle</param>
    internal static RectangleF ToRectangleF(Rectangle rectangle)
    {
        return new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
    }

    /// <summary>
    /// Convert from size to sizeF
    /// </summary>
    /// <param name="size">size</param>
    internal static SizeF ToSizeF(Size size)
    {
        return new SizeF(size.Width, size.Height);
    }

    /// <summary>
    /// Size, SizeF, Rectangle and RectangleF are value types, so these helpers return independent
    /// copies.
    /// </summary>
    internal static Size CloneSize(Size size)
    {
        return new Size(size.Width, size.Height);
    }

    internal static SizeF CloneSizeF(SizeF size)
    {
        return new SizeF(size.Width, size.Height);
    }

    internal static RectangleF CloneRectangleF(RectangleF rectangle)
    {
        return new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
    }

    internal static Rectangle CloneRectangle(Rectangle rectangle)
    {
        return new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
    }

    /// <summary>
    /// Convert a serial date number to datetime
    /// </summary>
    /// <param name="serial">serial date number</param>
    /// <param name="date1904">is using 1904 system</param>
    /// <returns>the datetime</returns>
    internal static DateTime ConvertFromExcelSerial(double serial, bool date1904)
    {
        // Serials above 2958465.99 are not converted and DateTime.MaxValue is returned instead.
        if (serial > 2958465.99)
        {
            return DateTime.MaxValue;
        }

        if (date1904)
        {
            // Adding 1462 turns a 1904-system serial into the 1900-system count the rest of the
            // method works with.
            serial += 1462;
        }

        // Serials below 60 are shifted by one day because DateTime.FromOADate counts from
        // 1899-12-30: serial 1 becomes OADate 2, which is 1900-01-01, while serial 61 is passed
        // unchanged and gives 1900-03-01.
        if (serial < 60)
        {
            serial++;
        }

        // DateTime.FromOADate throws ArgumentException for values outside its range, which
        // includes large negative serials.
        return DateTime.FromOADate(serial);
    }

    /// <summary>
    /// Convert date time to a serial date number
    /// </summary>
    /// <param name="date">date time</param>
    /// <param name="date1904">Is 1904 system</param>
    /// <returns>value, or -1 when the date cannot be represented</returns>
    internal static double ConvertToExcelSerial(DateTime date, bool date1904)
    {
        // In the 1904 system the serial is the day count since 1904-01-01, with any time of day as
        // a fraction; earlier dates return -1.
        if (date1904)
        {
            TimeSpan span = date - new DateTime(1904, 1, 1);
            double days = span.TotalDays;
            if (days < 0)
            {
                return -1;
            }

            return days;
        }

        // Dates after 1900-03-01 00:00 count from 1899-12-30 and earlier ones from 1899-12-31, so
        // the serials of 1900 January and February match the spreadsheet numbering.
        DateTime leapDayBoundary = new DateTime(1900, 3, 1);
        TimeSpan difference = date - leapDayBoundary;
        DateTime baseDate;
        // Example: 1900-01-01 is before the boundary, counts from 1899-12-31 and gives 1;
        // 1900-03-01 12:00 is after it, counts from 1899-12-30 and gives 61.5.
        if (difference.TotalDays > 0)
        {
            baseDate = new DateTime(1899, 12, 30);
        }
        else
        {
            baseDate = new DateTime(1899, 12, 31);
        }

        // Dates after the last millisecond of 9999-12-31 return -1.
        DateTime maxDate = new DateTime(9999, 12, 31, 23, 59, 59, 999);
        difference = maxDate - date;
        if (difference.TotalDays < 0)
        {
            return -1;
        }

        // Dates before the chosen base date return -1 rather than a negative serial.
        difference = date - baseDate;
        if (difference.TotalDays < 0)
        {
            return -1;
        }

        double serial = difference.TotalDays;
        // 1900-03-01 at exactly midnight is not after the boundary, so it counts from 1899-12-31
        // and gives 60; the extra day makes it 61, matching the other branch.
        if (date.Year == 1900 && date.Month == 3 && date.Day == 1)
        {
            serial++;
        }

        return serial;
    }

    /// <summary>
    /// Convert object to int
    /// </summary>
    /// <param name="value">object</param>
    /// <param name="defaultValue">error default value</param>
    /// <returns>int value</returns>
    internal static int ParseIntOrDefault(object value, int defaultValue)
    {
        // value must not be null, since ToString is called on it before any check.
        string text = value.ToString();
        Regex pattern = new Regex(RecordTableEnumerator.b("", 17));
        // An empty string returns the default before the pattern is tried.
        if (text == "")
        {
            return defaultValue;
        }

        // Text that does not match the pattern returns the default; text that does is parsed with
        // int.Parse under the current culture.
        if (!pattern.IsMatch(text))
        {
            return defaultValue;
        }

        return int.Parse(text);
    }

    /// <summary>
    /// Converts a number to its display text
    /// </summary>
    /// <param name="value">double</param>
    /// <returns>formatted string</returns>
    internal static string FormatNumberText(double value)
    {
        string text = value.ToString();
        // The current culture's decimal separator is used, and Convert.ToChar throws if that
        // separator is longer than one character.
        char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);

        // Text in exponent notation is returned as produced by ToString.
        if (text.IndexOf("E") >= 0)
        {
            return text;
        }

        // Text of 10 characters or fewer is returned unchanged, e.g. 3.14159 stays as is.
        if (text.Length <= 10)
        {
            return text;
        }

        // When the second character is not the decimal separator, e.g. for numbers with two or
        // more integer digits, the text is returned unchanged.
        if (text[1] != separator)
        {
            return text;
        }

        if (text.IndexOf("E") <= 2)
        {
            return text;
        }

        int index = text.IndexOf("E");
        char next = text[index + 7];
        if (Convert.ToInt32(next.ToString()) < 5)
        {
            return text.Substring(0, index);
        }

        return text.Substring(0, index + 6) + "E";
    }

    /// <summary>
    /// Creates a font; when the style is not available, a supported style is used
    /// </summary>
    /// <param name="name">font name</param>
    /// <param name="size">font size</param>
    /// <param name="style">font style</param>
    /// <returns>font</returns>
    internal static Font CreateFontSafe(string name, float size, FontStyle style)
    {
        Font font;
        try
        {
            // The Font constructor throws when the family does not support the requested style;
            // any exception at all sends control to the fallback.
            font = new Font(name, size, style);
        }
        catch
        {
            // PathBounds.adrq supplies a style to retry with for the same name and size; an
            // exception from the retry is not caught and reaches the caller.
            GlyphMetrics metrics = PathBounds.adrq(name, style);
            font = new Font(name, size, metrics.Style());
        }

        return font;
    }

    /// <summary>
    /// The copy goes through CreateFontSafe, so if the source style cannot be recreated the copy
    /// may get a different style.
    /// </summary>
    internal static Font CloneFont(Font font)
    {
        return CreateFontSafe(font.Name, font.Size, font.Style);
    }
}
