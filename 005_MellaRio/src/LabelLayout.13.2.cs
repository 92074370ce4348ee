/*
 * Works out where the text labels of a chart axis go. ComputeMaxLabelSize formats each label value
 * and returns the widest measured text. GetLabelBounds walks the same value list along the axis
 * line between two edge points and builds one rectangle per kept label. Each label's size comes
 * from axis.odn and axis.odo. It returns the integer union of those rectangles. GetLabelBounds can
 * also change settings on the passed axis when a category axis points vertically, so callers that
 * read that axis afterwards see the change.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout
{
    /// <summary>
    /// Returns 0 when the axis has no values. The label text comes from one of two formatting
    /// routes, and both routes are measured with the same style font.
    /// </summary>
    private static float ComputeMaxLabelSize(RenderContext3 context, AxisScale axis, ChartSeries2 series)
    {
        ChartData2 data = axis.oen();
        ArrayList values = axis.odt;
        TextStyle style = axis.oet();
        // Item-based formatting is allowed only when there is at least one item and either the
        // style flag is set or non-empty groups exist.
        bool useItems = false;
        ArrayList items = data.afnh().aqbp();
        ArrayList[] groups = data.afnh().aqbt();
        if (style.__n4e07408562bedb8b60ce05c1() && items.Count > 0)
        {
            useItems = true;
        }
        if (groups != null && groups.Length > 0 && items.Count > 0)
        {
            useItems = true;
        }

        float maxWidth = 0f;
        for (int index = 0; index < values.Count; index++)
        {
            string text;
            // FormatCellValue is used when axis.oeo() is nonzero or items are not in use.
            // Otherwise the item at the same index supplies the prefix and flag. If there are
            // fewer items than values, the extra values get an empty prefix and false.
            if ((int)axis.oeo() != 0 || !useItems)
            {
                text = FormatCellValue(axis, values[index]);
            }
            else
            {
                string prefix = index < items.Count ? ((LabelItem)items[index]).__nd4735e3a265e16eee03f5971() : "";
                bool option = index < items.Count && ((LabelItem)items[index]).__n6b86b273ff34fce19d6b804e();
                text = TextFormatter.ApplyFormat(axis.oen().__n3d914f9348c9cc0ff8a79716(), values[index], prefix, option);
            }
            float width = TextMeasurer.lyz(context, text, style.__n5feceb66ffc86f38d952786c());
            if (width > maxWidth)
            {
                maxWidth = width;
            }
        }
        return maxWidth;
    }

    internal static Rectangle GetLabelBounds(RenderContext3 context, AxisScale axis, int labelCount, bool vertical)
    {
        // The loop below works on a copy of the value list.
        ArrayList values = (ArrayList)axis.odt.Clone();
        ChartData2 data = axis.oen();
        data.afnn();
        bool isCategory = true;
        PointF[] points;
        if ((int)axis.oeo() != 0)
        {
            points = EdgePoints.aqbb(data);
            isCategory = false;
        }
        else
        {
            points = EdgePoints.aqba(data);
        }

        bool useDates = false;
        // A category axis in the vertical direction has two of its settings changed here, and its
        // divisions are then counted with GetDateDifference.
        if (isCategory && axis.__n4e07408562bedb8b60ce05c1() == Direction.Vertical)
        {
            useDates = true;
            axis.__ne7f6c011776e8db7cd330b54(false);
            axis.__n6b86b273ff34fce19d6b804e(1);
        }

        AxisScale valueAxis = data.afnj();
        double maximum = valueAxis.oew();
        double minimum = valueAxis.oex();
        double crossValue = valueAxis.oem();
        bool crossesAtEdge = false;
        if (valueAxis.__nf5ca38f748a1d6eaf726b8a4() == valueAxis.__n4b227777d4dd1fc61c6f884f())
        {
            crossesAtEdge = true;
        }
        // This turns the cross point into a distance from the value axis's starting end, which is
        // measured from the maximum when the flag is set. Example: min 0, max 100, cross 25, flag
        // not set, hci() 200. The distance is 25, so offset = 25/100*200 = 50 pixels.
        if (valueAxis.__n44cb730c420480a0477b505a())
        {
            crossValue = maximum - crossValue;
        }
        else
        {
            crossValue -= minimum;
        }
        // When the maximum equals the minimum, the offset is 0, which avoids a division by zero.
        int offset = (maximum == minimum) ? 0 : (int)(crossValue / (maximum - minimum) * data.afnn().hci());
        if (axis.__n6f4b6612125fb3a0daecd279() == LayoutMode2.Inum)
        {
            points[0].Y -= offset;
            points[1].Y -= offset;
        }

        data.afnh();
        axis.oet();
        data.afnh().aqbp();
        data.afnh().aqbt();
        float gap = axis.oet().hcx();
        bool onTickMarks = axis.__n5feceb66ffc86f38d952786c() || data.__ne29c9c180c6279b0b02abd6a();

        // divisions is the number of equal steps the axis line is split into. Example: labelCount
        // 5 with labels not on tick marks gives 4 steps.
        int divisions;
        if (!isCategory)
        {
            divisions = values.Count;
        }
        else if (useDates)
        {
            int start = (int)data.__n4a44dc15364204a80fe80e90().__nb17ef6d19c7a5b1ee83b907c();
            int end = (int)data.__n4a44dc15364204a80fe80e90().__nf5ca38f748a1d6eaf726b8a4();
            Affine2D unit = axis.__nd4735e3a265e16eee03f5971();
            if (!onTickMarks)
            {
                divisions = GetDateDifference(unit, start, end, axis.oen().__n7a61b53701befdae0eeeffae());
                // A zero count is raised to 1 so the step division below never divides by zero.
                if (divisions == 0)
                {
                    divisions = 1;
                }
            }
            else
            {
                divisions = GetDateDifference(unit, start, end, axis.oen().__n7a61b53701befdae0eeeffae()) + 1;
            }
        }
        else if (!onTickMarks)
        {
            // A single label gives 0 steps here, which is also raised to 1.
            divisions = labelCount - 1;
            if (divisions == 0)
            {
                divisions = 1;
            }
        }
        else
        {
            divisions = labelCount;
        }

        float stepX = (points[1].X - points[0].X) / divisions;
        float stepY = (points[1].Y - points[0].Y) / divisions;
        // In a vertical category layout the X step is ignored and only Y advances, by hci()
        // divided by the step count.
        if (isCategory && vertical)
        {
            stepX = 0f;
            stepY = (float)(data.afnn().hci() / divisions);
        }

        double angle;
        // A vertical line has an undefined slope, so its angle is set directly to a right angle.
        if (points[1].X == points[0].X)
        {
            angle = Math.PI / 2;
        }
        else
        {
            angle = Math.Atan(Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        }
        int degrees = MathUtil2.awkl(angle * 180d / Math.PI);
        // If the rounded angle in degrees is at most MathUtil2.awkh, labels are placed straight
        // above or below their point. Otherwise they are pushed sideways.
        bool isShallow = degrees <= MathUtil2.awkh;

        ArrayList rects = new ArrayList();
        for (int index = 0; index < values.Count; index++)
        {
            int position = index;
            // When the flag is set, positions count from the far end. Example: 5 values, index 1
            // gives position 3.
            if (axis.__n44cb730c420480a0477b505a())
            {
                position = values.Count - 1 - index;
            }
            if (axis.__n6f4b6612125fb3a0daecd279() == LayoutMode2.Block)
            {
                continue;
            }
            // Only every n-th position gets a label, where n is the axis's interval. Example:
            // interval 2 keeps positions 0, 2 and 4.
            if (position % axis.__n535fa30d7e25dd8a49f15367() != 0)
            {
                continue;
            }

            RectangleF rect = RectangleF.Empty;
            // centerX is the middle of step index. Example: X from 0 to 400 with 4 steps gives
            // stepX 100, and index 1 gives 150. If labels are not on tick marks, half a step is
            // subtracted, giving 100.
            float centerX = points[0].X + index * stepX + stepX / 2f;
            // A negative value places labels above the line, by subtracting the height and the
            // gap. Here a rectangle is only made in the Inum mode when the axis does not cross at
            // the edge. In every other case it stays empty and is dropped later.
            if (data.__n59e19706d51d39f66711c265() < 0)
            {
                if (!crossesAtEdge && axis.__n6f4b6612125fb3a0daecd279() == LayoutMode2.Inum)
                {
                    if (points[0].Y == points[1].Y)
                    {
                        rect.X = centerX - axis.odn / 2f;
                        rect.Y = points[0].Y - axis.odo - gap;
                        if (!onTickMarks)
                        {
                            rect.X -= stepX / 2f;
                        }
                        rect.Width = axis.odn;
                        rect.Height = axis.odo;
                    }
                    else
                    {
                        if (isShallow)
                        {
                            rect.X = centerX - axis.odn / 2f;
                            rect.Y = points[0].Y + index * stepY + stepY / 2f;
                            rect.Y -= gap;
                            rect.Y -= axis.odo;
                        }
                        else
                        {
                            // For steep lines, the horizontal clearance combines half the label
                            // height divided by tan(angle) with the gap divided by sin(angle). At
                            // 90 degrees this comes to about the gap alone.
                            float shift = (float)(axis.odo / 2f / Math.Tan(angle) + gap / Math.Sin(angle));
                            // The signs of the two steps give the line's direction, which decides
                            // whether the label sits to its left or right.
                            if (stepX > 0f && stepY < 0f)
                            {
                                rect.X = centerX - shift - axis.odn;
                            }
                            else if (stepX < 0f && stepY < 0f)
                            {
                                rect.X = centerX + shift;
                            }
                            else if (stepX < 0f && stepY > 0f)
                            {
                                rect.X = centerX - shift - axis.odn;
                            }
                            else
                            {
                                rect.X = centerX + shift;
                            }
                            rect.Y = points[0].Y + index * stepY + stepY / 2f - axis.odo / 2f;
                        }
                        rect.Width = axis.odn;
                        rect.Height = axis.odo;
                        if (!onTickMarks)
                        {
                            rect.X -= stepX / 2f;
                            rect.Y -= stepY / 2f;
                        }
                    }
                }
            }
            else if (points[0].Y == points[1].Y)
            {
                rect.X = centerX - axis.odn / 2f;
                rect.Y = points[0].Y + gap;
                if (!onTickMarks)
                {
                    rect.X -= stepX / 2f;
                }
                rect.Width = axis.odn;
                rect.Height = axis.odo;
            }
            else
            {
                if (isShallow)
                {
                    rect.X = centerX - axis.odn / 2f;
                    rect.Y = points[0].Y + index * stepY + stepY / 2f;
                    rect.Y += gap;
                }
                else
                {
                    float shift = (float)(axis.odo / 2f / Math.Tan(angle) + gap / Math.Sin(angle));
                    if (stepX > 0f && stepY > 0f)
                    {
                        rect.X = centerX - shift - axis.odn;
                    }
                    else if (stepX < 0f && stepY > 0f)
                    {
                        rect.X = centerX + shift;
                    }
                    else if (stepX < 0f && stepY < 0f)
                    {
                        rect.X = centerX - shift - axis.odn;
                    }
                    else
                    {
                        rect.X = centerX + shift;
                    }
                    rect.Y = points[0].Y + index * stepY + stepY / 2f - axis.odo / 2f;
                }
                rect.Width = axis.odn;
                rect.Height = axis.odo;
                if (!onTickMarks)
                {
                    rect.X -= stepX / 2f;
                    rect.Y -= stepY / 2f;
                }
            }

            // Rectangles that branches left unset have zero size and are not added to the list.
            if (!rect.IsEmpty && rect.Width > 0f && rect.Height > 0f)
            {
                rects.Add(rect);
            }
        }

        // The union is grown one rectangle at a time. Coordinates are truncated to int, so
        // fractional edges are cut off.
        Rectangle bounds = Rectangle.Empty;
        for (int k = 0; k < rects.Count; k++)
        {
            RectangleF item = (RectangleF)rects[k];
            if (bounds.IsEmpty)
            {
                bounds = new Rectangle((int)item.X, (int)item.Y, (int)item.Width, (int)item.Height);
                continue;
            }
            if (item.X < bounds.X)
            {
                // When extending to the left or top, the size grows by the same amount the origin
                // moves. This keeps the far edge where it was.
                bounds.Width += (int)(bounds.X - item.X);
                bounds.X = (int)item.X;
            }
            if (item.Y < bounds.Y)
            {
                bounds.Height += (int)(bounds.Y - item.Y);
                bounds.Y = (int)item.Y;
            }
            if (item.Right > bounds.Right)
            {
                bounds.Width += (int)(item.Right - bounds.Right);
            }
            if (item.Bottom > bounds.Bottom)
            {
                bounds.Height += (int)(item.Bottom - bounds.Bottom);
            }
        }
        return bounds;
    }
}
