internal partial struct AxisLayout
{
    private static System.Drawing.Color QuantizeColor(System.Drawing.Color color)
    {
        // One bucket is built per RGB channel from the color's byte value; the three share the
        // same first constructor argument, so they differ only by the channel value each holds.
        ChannelBucket red = new ChannelBucket(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), color.R),

        green = new ChannelBucket(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), color.G),

        blue = new ChannelBucket(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), color.B);

        // If any bucket reports zero, the color is rebuilt straight from the buckets' current
        // values and none of the sorting or redistribution below runs.
        if (red.GetValue() == 0 || green.GetValue() == 0 || blue.GetValue() == 0)
        {
            return System.Drawing.Color.FromArgb(red.GetValue(), green.GetValue(), blue.GetValue());
        }

        // ArrayList.Sort orders the buckets through ChannelBucket's own comparison, so first,
        // second and third are ranked by that comparison rather than by red, green, blue position.
        System.Collections.ArrayList channels = new System.Collections.ArrayList();

        channels.Add((object)red);
        channels.Add((object)green);
        channels.Add((object)blue);
        channels.Sort();

        ChannelBucket first = (ChannelBucket)channels[0];
        ChannelBucket second = (ChannelBucket)channels[1];
        ChannelBucket third = (ChannelBucket)channels[2];

        // The first bucket's value is read once before the loop, so every channel, including the
        // first itself, is re-expressed relative to that same starting value.
        int baseValue = first.GetValue();
        foreach (ChannelBucket channel in channels)
        {
            channel.SetValue(baseValue - channel.GetValue());
        }

        // Total is split into whole steps of 42 by rounding. For example, a total of 84 gives an
        // excess of 2, and a total of 20 gives 0.
        int divisor = 42;
        int total = first.GetValue() + second.GetValue() + third.GetValue();
        int weightSum = first.GetWeight() + second.GetWeight() + third.GetWeight();
        int excess = DrawingHelper.ToRoundedInt((float)total / (float)divisor);
        // Redistribution only happens when the combined value exceeds 30; otherwise the values set
        // in the loop above are used as they are.
        if (total > 30)
        {
            // With a nonzero third weight, the first bucket gives up one unit and the second gives
            // up a share in proportion to its weight. The third bucket absorbs whatever excess
            // remains, or one unit if none is left.
            if (third.GetWeight() != 0)
            {
                first.UpdateValue(first.GetValue() - 1);
                excess--;
                if (second.GetWeight() != 0)
                {
                    // The share is rounded up. For example, weights 1, 2 and 3 with an excess of 4
                    // give ceil(2/6*4) = ceil(1.33) = 2.
                    int share = DrawingHelper.ToCeilingInt((float)second.GetWeight() / (float)weightSum * excess);
                    second.UpdateValue(second.GetValue() - share);
                    excess -= share;
                }
                else
                {
                    second.UpdateValue(second.GetValue() - 1);
                    excess--;
                }

                if (excess > 0)
                {
                    third.UpdateValue(third.GetValue() - excess);
                }
                else
                {
                    third.UpdateValue(third.GetValue() - 1);
                }
            }
            else
            {
                // When the third weight is zero, all three buckets are lowered by the same step
                // derived from a third of the excess.
                int step = DrawingHelper.ToCeilingInt(excess / 3);
                first.UpdateValue(first.GetValue() - step);
                second.UpdateValue(second.GetValue() - step);
                third.UpdateValue(third.GetValue() - step);
            }
        }

        // Color.FromArgb throws if any component ends up outside 0–255, so the adjustments above
        // must leave every bucket in that range.
        return System.Drawing.Color.FromArgb(red.GetValue(), green.GetValue(), blue.GetValue());
    }

    /// <summary>
    /// The primary and secondary category and value axes and the series axis are each sized from
    /// their own font, independently and in this fixed order.
    /// </summary>
    internal static void AutoFitAllRows(Worksheet3 chart)
    {
        AutoFitRow(chart.GetCategoryAxis());
        AutoFitRow(chart.GetValueAxis());
        AutoFitRow(chart.GetSecondaryCategoryAxis());
        AutoFitRow(chart.GetSecondaryValueAxis());
        AutoFitRow(chart.GetSeriesAxis());
    }

    private static void AutoFitRow(AxisScale scale)
    {
        CellRange5 font = scale.GetFont();
        // The major unit grows by one for every three points of font size, after truncating the
        // size to an integer. Size 10 gives 9/3+1 = 4, and size 1 gives 0/3+1 = 1.
        scale.SetMajorUnit(((int)font.ToFont().Size - 1) / 3 + 1);
        // The minor unit is about 70% of the major unit, rounded half up. A major unit of 4 gives
        // (int)3.3 = 3.
        scale.SetMinorUnit((int)(scale.GetMajorUnit() * 0.7f + 0.5f));
        // The minor unit is forced strictly below the major unit and then floored at 1. A major
        // unit of 1 first yields 1, drops to 0, and ends at 1 again, so the two units can still be
        // equal in that case.
        if (scale.GetMinorUnit() == scale.GetMajorUnit())
        {
            scale.SetMinorUnit(scale.GetMajorUnit() - 1);
        }

        if (scale.GetMinorUnit() < 1)
        {
            scale.SetMinorUnit(1);
        }
    }

    /// <summary>
    /// Returns true for the fifteen listed kinds, covering integer, decimal, thousands, currency,
    /// percent, fraction, scientific, accounting and negative-number styles, and false for every
    /// other kind.
    /// </summary>
    internal static bool IsNumericFormat(TokenKind kind)
    {
        switch (kind)
        {
            case TokenKind.Integer:
            case TokenKind.Decimal:
            case TokenKind.Thousands:
            case TokenKind.ThousandsDecimal:
            case TokenKind.Currency:
            case TokenKind.CurrencyDecimal:
            case TokenKind.Percent:
            case TokenKind.PercentDecimal:
            case TokenKind.Fraction:
            case TokenKind.Scientific:
            case TokenKind.ScientificDecimal:
            case TokenKind.Accounting:
            case TokenKind.AccountingDecimal:
            case TokenKind.NegativeRed:
            case TokenKind.NegativeParentheses:
            {
                return true;
            }

            default:
            {
                return false;
            }
        }
    }

    private static void UpdateTextAlignment(AxisScale scale, bool vertical)
    {
        scale.GetParent();
        // Left- or right-aligned axes run perpendicular to the caller's sense of orientation, so
        // the flag is inverted before use. The same inversion is repeated in each layout helper
        // below.
        if (scale.GetAlignment() == AlignmentMode3.Left || scale.GetAlignment() == AlignmentMode3.Right)
        {
            vertical = !vertical;
        }

        // Rotation is only forced to 90 when the title allows automatic rotation; otherwise any
        // existing rotation is left untouched.
        if (vertical && scale.GetTitle().AutoRotate)
        {
            scale.GetTitle().SetRotation(90);
        }
    }

    private static void UpdateLineStyle(AxisScale scale, bool vertical)
    {
        scale.GetParent();
        if (scale.GetAlignment() == AlignmentMode3.Left || scale.GetAlignment() == AlignmentMode3.Right)
        {
            vertical = !vertical;
        }

        // The tick labels are rotated only when they report that they can rotate, mirroring the
        // title handling in UpdateTextAlignment.
        if (vertical && scale.GetTickLabels().CanRotate())
        {
            scale.GetTickLabels().SetRotation(90);
        }
    }

    /// <summary>
    /// Bounds is passed by reference and shrunk by the label size plus DockSpacing, so the caller's
    /// remaining area excludes the docked title. The title's frame gets the given size at the end.
    /// </summary>
    private static void DockLabelToEdge(AxisScale scale, ref System.Drawing.Rectangle bounds, bool vertical, System.Drawing.Size labelSize)
    {
        System.Drawing.Size size = new System.Drawing.Size(labelSize.Width, labelSize.Height);
        scale.GetParent();
        if (scale.GetAlignment() == AlignmentMode3.Left || scale.GetAlignment() == AlignmentMode3.Right)
        {
            vertical = !vertical;
        }

        if (vertical)
        {
            // In the vertical case a reversed axis docks the title on the left edge and moves the
            // area right. Otherwise the title sits flush with the right edge and only the width
            // shrinks. For example, X=0, Width=200 and a label width of 30 give Width = 170 -
            // DockSpacing in both cases.
            if (scale.IsReversed)
            {
                scale.GetTitle().GetFrame().Bounds.X = bounds.X;
                bounds.X += size.Width + DockSpacing;
                bounds.Width -= size.Width + DockSpacing;
            }
            else
            {
                scale.GetTitle().GetFrame().Bounds.X = bounds.Right - size.Width;
                bounds.Width -= size.Width + DockSpacing;
            }
        }
        else
        {
            // In the horizontal case a reversed axis docks the title at the bottom, while the
            // normal case docks it at the top and pushes the area down.
            if (scale.IsReversed)
            {
                scale.GetTitle().GetFrame().Bounds.Y = bounds.Bottom - size.Height;
                bounds.Height -= size.Height + DockSpacing;
            }
            else
            {
                scale.GetTitle().GetFrame().Bounds.Y = bounds.Y;
                bounds.Y += size.Height + DockSpacing;
                bounds.Height -= size.Height + DockSpacing;
            }
        }

        scale.GetTitle().GetFrame().Bounds.Size = size;
    }

    /// <summary>
    /// Places the title just outside the given bounds on the side chosen by orientation and
    /// reversal, pulls it back inside the plot when there is too little room, then clamps it to the
    /// owner's width and height.
    /// </summary>
    private static void AlignShapeToRectangle(AxisScale scale, System.Drawing.Rectangle bounds, bool vertical)
    {
        System.Drawing.Size size = new System.Drawing.Size(scale.GetTitle().GetFrame().Bounds.Size.Width, scale.GetTitle().GetFrame().Bounds.Size.Height);
        Worksheet3 owner = scale.GetParent();
        if (scale.GetAlignment() == AlignmentMode3.Left || scale.GetAlignment() == AlignmentMode3.Right)
        {
            vertical = !vertical;
        }

        if (vertical)
        {
            if (scale.IsReversed)
            {
                scale.GetTitle().GetFrame().Bounds.X = bounds.X - size.Width;
            }
            else
            {
                System.Drawing.Rectangle plot = owner.GetPlotBounds();
                // ClampHorizontally is called only when the gap to the plot's right edge is
                // smaller than the title width plus LabelPadding, because && short-circuits. If it
                // returns false, the title still goes just past bounds.Right.
                if (plot.Right - bounds.Right < size.Width + LabelPadding && scale.GetTitle().GetFrame().ClampHorizontally())
                {
                    scale.GetTitle().GetFrame().Bounds.X = owner.GetPlotBounds().Right - size.Width - LabelPadding;
                }
                else
                {
                    scale.GetTitle().GetFrame().Bounds.X = bounds.Right;
                }
            }
        }
        else
        {
            if (scale.IsReversed)
            {
                System.Drawing.Rectangle plot = owner.GetPlotBounds();
                if (plot.Bottom - bounds.Bottom < size.Height + LabelPadding && scale.GetTitle().GetFrame().ClampVertically())
                {
                    scale.GetTitle().GetFrame().Bounds.Y = owner.GetPlotBounds().Bottom - size.Height - LabelPadding;
                }
                else
                {
                    scale.GetTitle().GetFrame().Bounds.Y = bounds.Bottom;
                }
            }
            else
            {
                // The top case compares against bounds.Y itself, treating the space above the
                // bounds as the room available; when clamping applies, the title is pinned
                // LabelPadding from the top.
                if (bounds.Y < size.Height + LabelPadding && scale.GetTitle().GetFrame().ClampVertically())
                {
                    scale.GetTitle().GetFrame().Bounds.Y = LabelPadding;
                }
                else
                {
                    scale.GetTitle().GetFrame().Bounds.Y = bounds.Y - size.Height;
                }
            }
        }

        // Horizontal clamping checks the left edge first, so a title wider than the owner ends up
        // at X=0 and may still overflow on the right.
        if (scale.GetTitle().GetFrame().Bounds.X < 0)
        {
            scale.GetTitle().GetFrame().Bounds.X = 0;
        }
        else if (scale.GetTitle().GetFrame().Bounds.Right > owner.GetWidth())
        {
            scale.GetTitle().GetFrame().SetLeft(owner.GetWidth() - scale.GetTitle().GetFrame().Bounds.Width);
        }

        if (scale.GetTitle().GetFrame().Bounds.Y < 0)
        {
            scale.GetTitle().GetFrame().Bounds.Y = 0;
            // Returning here skips the bottom check, so a title taller than the owner stays pinned
            // at the top.
            return;
        }

        if (scale.GetTitle().GetFrame().Bounds.Bottom > owner.GetHeight())
        {
            scale.GetTitle().GetFrame().Bounds.Y = owner.GetHeight() - scale.GetTitle().GetFrame().Bounds.Height;
        }
    }

    private static void AlignShapeInside(AxisScale scale, bool vertical, System.Drawing.Rectangle bounds)
    {
        scale.GetParent();
        if (scale.GetAlignment() == AlignmentMode3.Left || scale.GetAlignment() == AlignmentMode3.Right)
        {
            vertical = !vertical;
        }

        // The title is centered along the axis's length. With bounds Y=10, Height=100 and a title
        // height of 40, Y = 10 + 30 = 40. A title taller than the bounds would start above them,
        // so it is pinned to the start edge instead.
        if (vertical)
        {
            scale.GetTitle().GetFrame().Bounds.Y = bounds.Y + (bounds.Height - scale.GetTitle().GetFrame().Bounds.Height) / 2;
            if (scale.GetTitle().GetFrame().Bounds.Y < bounds.Y)
            {
                scale.GetTitle().GetFrame().Bounds.Y = bounds.Y;
            }
        }
        else
        {
            scale.GetTitle().GetFrame().Bounds.X = bounds.X + (bounds.Width - scale.GetTitle().GetFrame().Bounds.Width) / 2;
            if (scale.GetTitle().GetFrame().Bounds.X < bounds.X)
            {
                scale.GetTitle().GetFrame().Bounds.X = bounds.X;
            }
        }
    }

    /// <summary>
    /// Unlike AutoFitAllRows, the series axis is not passed here; only the four category and value
    /// axes get their line style set.
    /// </summary>
    private static void AutoFitAllColumns(Worksheet3 chart)
    {
        NormalizeBorderWeight(chart.GetCategoryAxis());
        NormalizeBorderWeight(chart.GetSecondaryCategoryAxis());
        NormalizeBorderWeight(chart.GetValueAxis());
        NormalizeBorderWeight(chart.GetSecondaryValueAxis());
    }

    /// <summary>
    /// Value and series axes get no line when reversed and a thin line otherwise. Category and date
    /// axes get thick when reversed and medium otherwise. Any other kind keeps its current style.
    /// </summary>
    private static void NormalizeBorderWeight(AxisScale scale)
    {
        if (scale.GetKind() == AxisKind2.Value)
        {
            if (scale.IsReversed)
            {
                scale.SetLineStyle(BorderLineStyle2.None);
            }
            else
            {
                scale.SetLineStyle(BorderLineStyle2.Thin);
            }
        }

        if (scale.GetKind() == AxisKind2.Series)
        {
            if (scale.IsReversed)
            {
                scale.SetLineStyle(BorderLineStyle2.None);
            }
            else
            {
                scale.SetLineStyle(BorderLineStyle2.Thin);
            }
        }

        if (scale.GetKind() == AxisKind2.Category)
        {
            if (scale.IsReversed)
            {
                scale.SetLineStyle(BorderLineStyle2.Thick);
            }
            else
            {
                scale.SetLineStyle(BorderLineStyle2.Medium);
            }
        }

        if (scale.GetKind() == AxisKind2.Date)
        {
            if (scale.IsReversed)
            {
                scale.SetLineStyle(BorderLineStyle2.Thick);
            }
            else
            {
                scale.SetLineStyle(BorderLineStyle2.Medium);
            }
        }
    }

    internal static float InterpolateAxisPosition(AxisScale scale, int origin, int length, bool reverse)
    {
        float position = 0f;
        bool ascending;
        // The direction is the scale's reversed-order flag, inverted when reverse is true, so
        // reverse and a reversed scale cancel each other out.
        if (reverse)
        {
            ascending = !scale.IsReversedOrder();
        }
        else
        {
            ascending = scale.IsReversedOrder();
        }

        // On log scales the cross value, maximum and minimum are converted into scale space first,
        // so the interpolation below is linear in that space.
        double cross = scale.IsLogScale() ? scale.ToScaleValue(scale.GetCrossValue()) : scale.GetCrossValue();
        double maximum = scale.IsLogScale() ? scale.ToScaleValue(scale.GetMaximum()) : scale.GetMaximum();
        double minimum = scale.IsLogScale() ? scale.ToScaleValue(scale.GetMinimum()) : scale.GetMinimum();

        // The far cross mode overrides the stored cross value with the maximum, and any remaining
        // value is clamped into [minimum, maximum].
        if (scale.GetCrossMode() == Alignment2.Far)
        {
            cross = maximum;
        }

        if (cross > maximum)
        {
            cross = maximum;
        }

        if (cross < minimum)
        {
            cross = minimum;
        }

        double actual;
        if (scale.IsLogScale())
        {
            // The clamped cross is converted back out of scale space, so the value stored as the
            // actual cross is in the axis's own units.
            actual = scale.FromScaleValue(cross);
        }
        else
        {
            actual = cross;
        }

        scale.SetActualCrossValue(actual);
        // The result is linear interpolation along the given length. With min 0, max 100, cross
        // 25, origin 10 and length 200, the ascending case gives 10 + 0.25*200 = 60 and the other
        // case gives 10 + 0.75*200 = 160.
        if (ascending)
        {
            position = (float)(origin + (cross - minimum) / (maximum - minimum) * length);
        }
        else
        {
            position = (float)(origin + (maximum - cross) / (maximum - minimum) * length);
        }

        return position;
    }
}
