/*
 * Works out how wide an item's label texts are and what screen rectangle its labels cover.
 * FitTextSize formats each value in the range, either through FormatCellText or through
 * TextFormatter with per-item number formats, measures every string and returns the largest width.
 * LayoutLabelBounds takes two end points from ChartLabelLayout and may shift them by a cross
 * offset. It splits the segment between them into equal steps and places one rectangle per kept
 * value. Which side of the segment a rectangle lands on depends on the segment's angle and the
 * signs of the steps, and the kept rectangles are merged into one integer Rectangle.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout2
{
    /// <summary>
    /// Returns 0 when the range holds no values. A_2 plays no part in the result.
    /// </summary>
    private static float FitTextSize(RenderContext A_0, ValueRange A_1, DataSeries A_2)
    {
        ChartModel2 model = A_1.ozg();
        ArrayList values = A_1.oym;
        TextStyle style = A_1.ozm();
        string numberFormat = "";
        bool sourceLinked = false;
        bool useItemFormats = false;
        ArrayList items = model.ahbx().arxp();
        ArrayList[] groups = model.ahbx().arxt();
        // Per-item formats are turned on by either this style check or by non-empty groups, and in
        // both cases only when at least one item exists.
        if (style.__n4e07408562bedb8b60ce05c1() && items.Count > 0)
        {
            useItemFormats = true;
        }
        if (groups != null && groups.Length > 0 && items.Count > 0)
        {
            useItemFormats = true;
        }
        float maxWidth = 0f;
        for (int index = 0; index < values.Count; index++)
        {
            string text;
            // Item formats apply only when A_1.ozh() returns 0. Any other result always goes
            // through FormatCellText.
            if (A_1.ozh() != 0 || !useItemFormats)
            {
                text = FormatCellText(A_1, values[index]);
            }
            else
            {
                // A value whose index is past the last item gets an empty format and a false link
                // flag rather than failing.
                numberFormat = index < items.Count ? ((SeriesItem)items[index]).__nd4735e3a265e16eee03f5971() : "";
                sourceLinked = index < items.Count && ((SeriesItem)items[index]).__n6b86b273ff34fce19d6b804e();
                text = TextFormatter.bbif(A_1.ozg().__n3d914f9348c9cc0ff8a79716(), values[index], numberFormat, sourceLinked);
            }
            float width = TextMeasurer.msf(A_0, text, style.__n5feceb66ffc86f38d952786c());
            if (width > maxWidth)
            {
                maxWidth = width;
            }
        }
        return maxWidth;
    }

    /// <summary>
    /// Returns Rectangle.Empty when no label rectangle survives the filters below.
    /// </summary>
    internal static Rectangle LayoutLabelBounds(RenderContext A_0, ValueRange A_1, int A_2, bool A_3)
    {
        ArrayList values = (ArrayList)A_1.oym.Clone();
        ChartModel2 model = A_1.ozg();
        model.ahcd();
        bool useCorners = true;
        PointF[] points;
        // A nonzero ozh() switches to leader points and turns off the corner path. That later
        // makes the slot count equal to the value count and skips the date and stacked branches.
        if (A_1.ozh() != 0)
        {
            points = ChartLabelLayout.ComputeLeaderPoints(model);
            useCorners = false;
        }
        else
        {
            points = ChartLabelLayout.ComputeLabelCorners(model);
        }

        bool isDateScale = false;
        if (useCorners && A_1.__n4e07408562bedb8b60ce05c1() == ScaleKind2.Date)
        {
            isDateScale = true;
            A_1.__ne7f6c011776e8db7cd330b54(false);
            A_1.__n6b86b273ff34fce19d6b804e(1);
        }

        ValueRange crossRange = model.ahbz();
        double maximum = crossRange.ozp();
        double minimum = crossRange.ozq();
        double crossValue = crossRange.ozf();
        bool sameBounds = crossRange.__nf5ca38f748a1d6eaf726b8a4() == crossRange.__n4b227777d4dd1fc61c6f884f();
        // Worked example: maximum 100, minimum 0, cross 25 gives 25. If the flag is set it gives
        // 100 - 25 = 75 instead. With hly() at 200 the offset is then 50 or 150 pixels.
        if (crossRange.__n44cb730c420480a0477b505a())
        {
            crossValue = maximum - crossValue;
        }
        else
        {
            crossValue -= minimum;
        }
        int offset = (int)(crossValue / (maximum - minimum) * model.ahcd().hly());
        // Both end points move up by the offset, because Y grows downward in GDI+ coordinates.
        if (A_1.__n6f4b6612125fb3a0daecd279() == LayoutMode2.NextToAxis)
        {
            points[0].Y -= offset;
            points[1].Y -= offset;
        }

        model.ahbx();
        A_1.ozm();
        model.ahbx().arxp();
        model.ahbx().arxt();
        float spacing = A_1.ozm().hmn();
        bool betweenTicks = A_1.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a();

        // The count sets how many equal steps the segment is cut into. Between ticks, A_2 = 5
        // gives 5 slots; on ticks it gives 4 intervals. The clamp to 1 avoids dividing by zero
        // when A_2 is 1.
        int count;
        if (!useCorners)
        {
            count = values.Count;
        }
        else if (isDateScale)
        {
            int first = (int)model.__n4a44dc15364204a80fe80e90().__nb17ef6d19c7a5b1ee83b907c();
            int last = (int)model.__n4a44dc15364204a80fe80e90().__nf5ca38f748a1d6eaf726b8a4();
            ScaleInfo scale = A_1.__nd4735e3a265e16eee03f5971();
            if (betweenTicks)
            {
                // The extra 1 gives one slot per year, as opposed to one per interval between
                // years.
                count = CountYearsBetween(scale, first, last, A_1.ozg().__n7a61b53701befdae0eeeffae()) + 1;
            }
            else
            {
                count = CountYearsBetween(scale, first, last, A_1.ozg().__n7a61b53701befdae0eeeffae());
                if (count == 0)
                {
                    count = 1;
                }
            }
        }
        else if (betweenTicks)
        {
            count = A_2;
        }
        else
        {
            count = A_2 - 1;
            if (count == 0)
            {
                count = 1;
            }
        }

        // Example: end points (0,100) and (400,100) with a count of 4 give stepX 100 and stepY 0.
        float stepX = (points[1].X - points[0].X) / count;
        float stepY = (points[1].Y - points[0].Y) / count;
        // When A_3 is set on the corner path, labels are stacked vertically. The step becomes a
        // share of hly() instead of the segment's own slope.
        if (useCorners && A_3)
        {
            stepX = 0f;
            stepY = (float)(model.ahcd().hly() / count);
        }

        double angle;
        // A vertical segment would divide by zero in the slope, so it is given a right angle
        // directly.
        if (points[1].X == points[0].X)
        {
            angle = Math.PI / 2;
        }
        else
        {
            // Uses the absolute slope, so the angle always lies between 0 and pi/2 whatever the
            // segment's direction.
            angle = Math.Atan((double)Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        }
        int degrees = MathHelper2.ayiu(angle * 180d / Math.PI);
        bool nearlyFlat = degrees <= MathHelper2.ayiq;

        ArrayList bounds = new ArrayList();
        for (int index = 0; index < values.Count; index++)
        {
            int position = index;
            // When this flag is set, positions count from the last value, so the skip interval
            // below lines up from the other end.
            if (A_1.__n44cb730c420480a0477b505a())
            {
                position = values.Count - 1 - index;
            }
            if (A_1.__n6f4b6612125fb3a0daecd279() == LayoutMode2.None)
            {
                continue;
            }
            // Keeps only every n-th position, where n comes from
            // A_1.__n535fa30d7e25dd8a49f15367().
            if (position % A_1.__n535fa30d7e25dd8a49f15367() != 0)
            {
                continue;
            }

            RectangleF label = RectangleF.Empty;
            // Midpoint of slot index. With points[0].X 0 and stepX 100, index 2 gives 250. Off the
            // between-ticks mode, the half-step pull-back below moves it to 200, onto the tick
            // itself.
            float centerX = points[0].X + index * stepX + stepX / 2f;
            float centerY = points[0].Y + index * stepY + stepY / 2f;
            int order = model.__n59e19706d51d39f66711c265();
            // A non-negative order puts labels on one side of the segment. A negative order with
            // NextToAxis and differing bounds puts them on the other side. Any other case leaves
            // the label empty, and it is dropped at the filter.
            if (order >= 0)
            {
                if (points[0].Y == points[1].Y)
                {
                    // A horizontal segment centres the label on its slot, with its top edge at
                    // spacing below the line.
                    label.X = centerX - A_1.oyg / 2f;
                    label.Y = points[0].Y + spacing;
                    if (!betweenTicks)
                    {
                        label.X -= stepX / 2f;
                    }
                    label.Width = A_1.oyg;
                    label.Height = A_1.oyh;
                }
                else if (nearlyFlat)
                {
                    label.X = centerX - A_1.oyg / 2f;
                    label.Y = centerY;
                    label.Y += spacing;
                    label.Width = A_1.oyg;
                    label.Height = A_1.oyh;
                    if (!betweenTicks)
                    {
                        label.X -= stepX / 2f;
                        label.Y -= stepY / 2f;
                    }
                }
                else
                {
                    // Horizontal distance that keeps the label's half height plus the spacing
                    // clear of a slanted line. Example: height 20, angle 45 degrees and spacing 5
                    // give 10 + 5 / 0.7071, about 17.07.
                    float shift = (float)(A_1.oyh / 2f / Math.Tan(angle) + spacing / Math.Sin(angle));
                    // The signs of the two steps tell which way the segment runs. That decides
                    // whether the label sits to the left of the centre, ending at it minus shift,
                    // or starts to its right.
                    if (stepX > 0f && stepY > 0f)
                    {
                        label.X = centerX - shift - A_1.oyg;
                    }
                    else if (stepX < 0f && stepY > 0f)
                    {
                        label.X = centerX + shift;
                    }
                    else if (stepX < 0f && stepY < 0f)
                    {
                        label.X = centerX - shift - A_1.oyg;
                    }
                    else
                    {
                        label.X = centerX + shift;
                    }
                    label.Y = centerY - A_1.oyh / 2f;
                    label.Width = A_1.oyg;
                    label.Height = A_1.oyh;
                    if (!betweenTicks)
                    {
                        label.X -= stepX / 2f;
                        label.Y -= stepY / 2f;
                    }
                }
            }
            else if (!sameBounds && A_1.__n6f4b6612125fb3a0daecd279() == LayoutMode2.NextToAxis)
            {
                if (points[0].Y == points[1].Y)
                {
                    label.X = centerX - A_1.oyg / 2f;
                    // Same horizontal case as the first branch, but the label sits above the line:
                    // its bottom edge is spacing above it.
                    label.Y = points[0].Y - A_1.oyh - spacing;
                    if (!betweenTicks)
                    {
                        label.X -= stepX / 2f;
                    }
                    label.Width = A_1.oyg;
                    label.Height = A_1.oyh;
                }
                else if (nearlyFlat)
                {
                    label.X = centerX - A_1.oyg / 2f;
                    label.Y = centerY;
                    label.Y -= spacing;
                    label.Y -= A_1.oyh;
                    label.Width = A_1.oyg;
                    label.Height = A_1.oyh;
                    if (!betweenTicks)
                    {
                        label.X -= stepX / 2f;
                        label.Y -= stepY / 2f;
                    }
                }
                else
                {
                    float shift = (float)(A_1.oyh / 2f / Math.Tan(angle) + spacing / Math.Sin(angle));
                    // The sign pairs mirror those of the first branch, so labels fall on the
                    // opposite side of the slanted segment.
                    if (stepX > 0f && stepY < 0f)
                    {
                        label.X = centerX - shift - A_1.oyg;
                    }
                    else if (stepX < 0f && stepY < 0f)
                    {
                        label.X = centerX + shift;
                    }
                    else if (stepX < 0f && stepY > 0f)
                    {
                        label.X = centerX - shift - A_1.oyg;
                    }
                    else
                    {
                        label.X = centerX + shift;
                    }
                    label.Y = centerY - A_1.oyh / 2f;
                    label.Width = A_1.oyg;
                    label.Height = A_1.oyh;
                    if (!betweenTicks)
                    {
                        label.X -= stepX / 2f;
                        label.Y -= stepY / 2f;
                    }
                }
            }

            // Empty or zero-sized rectangles are left out of the union.
            if (!label.IsEmpty && label.Width > 0f && label.Height > 0f)
            {
                bounds.Add(label);
            }
        }

        // Grows the union one rectangle at a time, truncating to int. Example: total (10,10,50,20)
        // and an item at X 5 give width 55 and X 5; the right edge stays at 60.
        Rectangle total = Rectangle.Empty;
        for (int k = 0; k < bounds.Count; k++)
        {
            RectangleF item = (RectangleF)bounds[k];
            if (total.IsEmpty)
            {
                total = new Rectangle((int)item.X, (int)item.Y, (int)item.Width, (int)item.Height);
                continue;
            }
            if (item.X < total.X)
            {
                total.Width += (int)(total.X - item.X);
                total.X = (int)item.X;
            }
            if (item.Y < total.Y)
            {
                total.Height += (int)(total.Y - item.Y);
                total.Y = (int)item.Y;
            }
            if (item.Right > total.Right)
            {
                total.Width += (int)(item.Right - total.Right);
            }
            if (item.Bottom > total.Bottom)
            {
                total.Height += (int)(item.Bottom - total.Bottom);
            }
        }
        return total;
    }
}
