/*
 * Works out where an axis sits against its cross axis, then shrinks a plot rectangle to make room
 * for that axis's labels, title or tick offset. ArrangeItems stores an integer Placement from 0 to
 * 3 on the axis and may reset the cross axis's crossing value. The two ArrangeBounds methods read
 * that Placement and trim the rectangle in place, so ArrangeItems must run first.
 * ArrangeBoundsByOffset passes placement 3 to ComputeBounds, which maps the crossing value to a
 * pixel distance and cuts the overlap.
 */
using System;
using System.Drawing;
using System.Drawing.Text;

internal partial class AxisTickCalculator
{
    /// <summary>
    /// Extra height that ArrangeBoundsByOffset removes when the model is rotated and the axis has
    /// no label position; as a static int it stays zero until assigned.
    /// </summary>
    public static int DefaultHeight;

    private static void ArrangeItems(ChartSeries2 axis, ChartSeries2 crossAxis, SeriesCollection series, ChartModel4 model)
    {
        // Only the first series item's token kind drives the numeric checks below.
        TokenKind kind = series.GetItem(0).GetTokenKind();
        // Category and Value get a fixed Placement that flips when the cross axis is reversed, and
        // None gets 0. Only Series falls through to the crossing logic, and any other kind leaves
        // Placement unchanged.
        switch (axis.GetValueKind())
        {
            case ValueKind8.Category:
                axis.Placement = 2;
                if (crossAxis.IsReversed())
                {
                    axis.Placement = 1;
                }
                return;
            case ValueKind8.Value:
                axis.Placement = 1;
                if (crossAxis.IsReversed())
                {
                    axis.Placement = 2;
                }
                return;
            case ValueKind8.Series:
                break;
            case ValueKind8.None:
                axis.Placement = 0;
                return;
            default:
                return;
        }

        // Placement 3 is the Series default, which the cases below may override.
        axis.Placement = 3;
        AnchorMode2 crossMode = crossAxis.GetCrossMode();
        // Anchoring at Maximum gives Placement 2, or 1 when the cross axis is reversed.
        if (crossAxis.GetAnchorMode() == AnchorMode.Maximum)
        {
            axis.Placement = crossAxis.IsReversed() ? 1 : 2;
        }
        else if (crossAxis.GetAnchorMode() == AnchorMode.Auto)
        {
            // Under Auto anchoring, Zero and Baseline modes reset the crossing to 0. None and Auto
            // modes use 0 for digit tokens and the cross axis minimum otherwise. Other modes keep
            // the crossing value.
            if (crossMode == AnchorMode2.Zero || crossMode == AnchorMode2.Baseline)
            {
                crossAxis.SetCrossesAt(0d);
            }
            else if (crossMode == AnchorMode2.None || crossMode == AnchorMode2.Auto)
            {
                if (IsDigitToken(kind))
                {
                    crossAxis.SetCrossesAt(0d);
                }
                else
                {
                    crossAxis.SetCrossesAt(crossAxis.GetMinimum());
                }
            }
        }

        // Only Custom anchoring reaches the crossing test, so the Auto resets above never change
        // Placement here.
        if (crossAxis.GetAnchorMode() != AnchorMode.Custom)
        {
            return;
        }

        // When true, the crossing value is read as a 1-based category index rather than a data
        // value.
        bool useCount = crossAxis.GetLabelPosition() != LabelPosition2.None
            && (crossMode == AnchorMode2.None || crossMode == AnchorMode2.Auto)
            && kind != TokenKind.Integer
            && kind != TokenKind.Decimal;
        if (useCount)
        {
            int count = GetLargestCount(series.GetItems());
            // Between-category or rotated layouts get one extra slot, and the range is held to at
            // least [1, 2]. For example, a largest count of 1 becomes 2.
            if (crossAxis.IsBetweenCategories() || model.IsRotated())
            {
                count++;
            }
            int minimum = 1;
            if (count <= minimum)
            {
                count = 2;
            }
            // The crossing value is clamped to [1, count]. With count 5, a crossing of 0 clamps to
            // 1 and matches the first category, giving Placement 1, or 2 if reversed. A crossing
            // of 7 clamps to 5 and leaves Placement at 3.
            double position = crossAxis.GetCrossesAt();
            if (position > count)
            {
                position = count;
            }
            else if (position < minimum)
            {
                position = minimum;
            }
            if (position == minimum)
            {
                axis.Placement = crossAxis.IsReversed() ? 2 : 1;
            }
        }
        else
        {
            // For numeric crossings, any value at or below the minimum gets the same Placement as
            // crossing at the first category.
            double minimumValue = crossAxis.GetMinimum();
            if (crossAxis.GetCrossesAt() <= minimumValue)
            {
                axis.Placement = crossAxis.IsReversed() ? 2 : 1;
            }
        }
    }

    private static void ArrangeBoundsBySizes(ChartModel4 model, RenderContext2 context, ChartSeries2 axis, Size labelSize, Size titleSize, ref Rectangle bounds, bool rotated)
    {
        // When rotated, heights are trimmed. Placement 1 cuts from the far edge (Y + Height), and
        // placement 2 moves Y down past the label and title.
        if (rotated)
        {
            switch (axis.Placement)
            {
                case 1:
                    bounds.Height -= labelSize.Height;
                    bounds.Height -= titleSize.Height;
                    break;
                case 2:
                    bounds.Y += labelSize.Height;
                    bounds.Height -= labelSize.Height;
                    bounds.Y += titleSize.Height;
                    bounds.Height -= titleSize.Height;
                    break;
                case 3:
                    // Placement 3 on a rotated model takes a fixed 5 pixels.
                    if (model.IsRotated())
                    {
                        bounds.Height -= 5;
                    }
                    break;
            }
        }
        else
        {
            switch (axis.Placement)
            {
                case 1:
                    // On a rotated model, only the part of the label and title width beyond the
                    // layout width is cut. With label 40, title 20 and layout 50, X moves by 10
                    // and Width shrinks by 10. A layout of 70 cuts nothing.
                    if (model.IsRotated())
                    {
                        Size size = model.GetLayout().GetSize();
                        if (labelSize.Width + titleSize.Width > size.Width)
                        {
                            bounds.X += labelSize.Width + titleSize.Width - size.Width;
                            bounds.Width -= labelSize.Width + titleSize.Width - size.Width;
                        }
                    }
                    else
                    {
                        bounds.X += labelSize.Width;
                        bounds.Width -= labelSize.Width;
                        bounds.X += titleSize.Width;
                        bounds.Width -= titleSize.Width;
                    }
                    break;
                case 2:
                    // Placement 2 cuts the right edge only; X stays put.
                    bounds.Width -= labelSize.Width;
                    bounds.Width -= titleSize.Width;
                    break;
            }
        }
        MathHelper.Normalize(ref bounds);
    }

    /// <summary>
    /// Follows the same pattern as ArrangeBoundsBySizes, but with a pixel offset in place of the
    /// title size. Here the rotated branch trims widths and the other branch trims heights.
    /// </summary>
    private static void ArrangeBoundsByOffset(ChartModel4 model, RenderContext2 context, ChartSeries2 axis, Size labelSize, int offset, ref Rectangle bounds, bool rotated)
    {
        if (rotated)
        {
            switch (axis.Placement)
            {
                case 1:
                    if (model.IsRotated())
                    {
                        Size size = model.GetLayout().GetSize();
                        // Only the overflow of label width plus offset past the layout width is
                        // cut. For example, label 30, offset 5 and layout 25 move X by 10.
                        if (labelSize.Width + offset > size.Width)
                        {
                            bounds.X += labelSize.Width + offset - size.Width;
                            bounds.Width -= labelSize.Width + offset - size.Width;
                        }
                    }
                    else
                    {
                        bounds.X += labelSize.Width + offset;
                        bounds.Width -= labelSize.Width + offset;
                    }
                    break;
                case 2:
                    bounds.Width -= labelSize.Width + offset;
                    break;
                case 3:
                    // Placement 3 hands the work to ComputeBounds, using the axis that
                    // SelectSourceElement returns.
                    ComputeBounds(ChartRenderer4.SelectSourceElement(axis), ref bounds, rotated, labelSize, offset);
                    break;
            }
        }
        else
        {
            // A rotated model with a label position set forces Placement 0, removes both tick
            // styles and zeroes the offset. The switch then matches no case, and the axis keeps
            // Placement 0 afterwards.
            if (model.IsRotated() && axis.GetLabelPosition() != LabelPosition2.None)
            {
                axis.Placement = 0;
                axis.SetMajorTickStyle(BorderStyle8.None);
                axis.SetMinorTickStyle(BorderStyle8.None);
                offset = 0;
            }
            switch (axis.Placement)
            {
                case 1:
                    bounds.Height -= labelSize.Height + offset;
                    break;
                case 2:
                    // With no label position on a rotated model, placement 2 also gives up
                    // DefaultHeight at the far edge.
                    if (model.IsRotated() && axis.GetLabelPosition() == LabelPosition2.None)
                    {
                        bounds.Y += labelSize.Height + offset;
                        bounds.Height -= labelSize.Height + offset + DefaultHeight;
                    }
                    else
                    {
                        bounds.Y += labelSize.Height + offset;
                        bounds.Height -= labelSize.Height + offset;
                    }
                    break;
                case 3:
                    if (model.IsRotated() && axis.GetLabelPosition() == LabelPosition2.None)
                    {
                        bounds.Height -= DefaultHeight;
                    }
                    else
                    {
                        ComputeBounds(ChartRenderer4.SelectSourceElement(axis), ref bounds, rotated, labelSize, offset);
                    }
                    break;
            }
        }
        MathHelper.Normalize(ref bounds);
    }

    /// <summary>
    /// Turns the crossing value into a pixel distance along the axis. It then trims bounds by
    /// however much the label size plus offset exceeds that distance.
    /// </summary>
    internal static void ComputeBounds(ChartSeries2 axis, ref Rectangle bounds, bool rotated, Size labelSize, int offset)
    {
        // The offset pads both dimensions, but only the one along the axis direction is used.
        Size size = new Size(labelSize.Width, labelSize.Height);
        size.Width += offset;
        size.Height += offset;
        float length = bounds.Height;
        if (rotated)
        {
            length = bounds.Width;
        }

        double crossesAt;
        // Logarithmic axes convert the crossing, maximum and minimum with MathHelper.ToLog, so
        // interpolation is linear in log space.
        if (axis.IsLogarithmic())
        {
            crossesAt = MathHelper.ToLog(axis.GetCrossesAt());
        }
        else
        {
            crossesAt = axis.GetCrossesAt();
        }
        double maximum;
        if (axis.IsLogarithmic())
        {
            maximum = MathHelper.ToLog(axis.GetMaximum());
        }
        else
        {
            maximum = axis.GetMaximum();
        }
        double minimum;
        if (axis.IsLogarithmic())
        {
            minimum = MathHelper.ToLog(axis.GetMinimum());
        }
        else
        {
            minimum = axis.GetMinimum();
        }

        // Maximum anchoring ignores the crossing value, and the position is clamped into [minimum,
        // maximum].
        double position = crossesAt;
        if (axis.GetAnchorMode() == AnchorMode.Maximum)
        {
            position = maximum;
        }
        if (position > maximum)
        {
            position = maximum;
        }
        if (position < minimum)
        {
            position = minimum;
        }
        // For example, minimum 0, maximum 100, position 25 and length 200 give a distance of 50.
        float height = (float)((position - minimum) / (maximum - minimum) * length);

        if (rotated)
        {
            // Two passes each restart from the saved rectangle. The distance is rescaled to the
            // trimmed width, so the second pass cuts again using a shorter distance. With width
            // 200, distance 50 and padded width 80, pass one cuts 30 (distance becomes 42.5). Pass
            // two cuts 37, leaving width 163.
            int num = 2;
            Rectangle rectangle = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            while (num > 0)
            {
                bounds = new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
                int num2 = (int)(size.Width - height);
                if (num2 > 0)
                {
                    // Unreversed axes cut from the left by moving X; reversed axes cut the right
                    // edge.
                    if (!axis.IsReversed())
                    {
                        bounds.X += num2;
                        bounds.Width -= num2;
                    }
                    else
                    {
                        bounds.Width -= num2;
                    }
                }
                height = bounds.Width * height / rectangle.Width;
                num--;
            }
        }
        else
        {
            int num = 2;
            Rectangle rectangle2 = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            while (num > 0)
            {
                bounds = new Rectangle(rectangle2.X, rectangle2.Y, rectangle2.Width, rectangle2.Height);
                // This vertical version cuts the far edge when unreversed and moves Y down when
                // reversed.
                int num3 = (int)(size.Height - height);
                if (num3 > 0)
                {
                    if (!axis.IsReversed())
                    {
                        bounds.Height -= num3;
                    }
                    else
                    {
                        bounds.Y += num3;
                        bounds.Height -= num3;
                    }
                }
                height = bounds.Height * height / rectangle2.Height;
                num--;
            }
        }
    }
}
