/*
 * Computes layout for chart axes. It sets two per-axis counts derived from a format. It positions
 * the control held by axis.ᜫ().ᜀ(): stacking it against one side of a rectangle, placing it beside
 * a rectangle, or centering it on the source's ᝁ() rectangle. It also maps an axis value to a
 * coordinate within offset..offset+length. The placement methods call axis.icw() and invert the
 * vertical flag when the axis edge ᜑ() is ᜁ or ᜃ, so the effective orientation depends on the
 * edge. The two interpolators clamp the axis value into range, write the clamped value back
 * through ᜂ, then return offset plus a fraction of length.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class AxisLayoutEngine
{
    /// <summary>
    /// Extra spacing used by AnchorControlToBounds, both in its room checks and in the offsets it
    /// applies when a control is kept inside the source's limits.
    /// </summary>
    public static int LabelGap;

    /// <summary>
    /// Runs AdjustScrollPosition on the five axes reached through source.ᜑ(), ᜰ(), ᜱ(), ᜣ() and
    /// ᜫ().
    /// </summary>
    internal static void ArrangeAllSides(SeriesSource source)
    {
        AdjustScrollPosition(source.ᜑ());
        AdjustScrollPosition(source.ᜰ());
        AdjustScrollPosition(source.ᜱ());
        AdjustScrollPosition(source.ᜣ());
        AdjustScrollPosition(source.ᜫ());
    }

    private static void AdjustScrollPosition(sprᩩ axis)
    {
        CellFormat5 format = axis.ᜆ();
        // The float size is truncated to int, then divided by three and rounded up for positive
        // sizes: size 10 gives 9/3+1 = 4, size 9 gives 8/3+1 = 3.
        axis.ᜀ(((int)format.ᜉ().Size - 1) / 3 + 1);
        // Rounds 70% of ᜅ() to the nearest integer: ᜅ() = 4 gives 2.8+0.5 = 3.3, which truncates
        // to 3.
        axis.ᜁ((int)(axis.ᜅ() * 0.7f + 0.5f));
        // When ida() reports a value equal to ᜅ(), that value is lowered by one. The next check
        // lifts anything below 1 back to 1, so the floor of 1 takes precedence.
        if (axis.ida() == axis.ᜅ())
        {
            axis.ᜁ(axis.ᜅ() - 1);
        }
        if (axis.ida() < 1)
        {
            axis.ᜁ(1);
        }
    }

    /// <summary>
    /// Returns true for exactly fifteen TokenKind values, six of them written as numeric casts;
    /// every other value, including undefined ones, gives false.
    /// </summary>
    internal static bool IsAnchorValue(TokenKind kind)
    {
        switch (kind)
        {
        case TokenKind.ᜆ:
        case TokenKind.ᜇ:
        case TokenKind.ᜈ:
        case TokenKind.ᜉ:
        case TokenKind.ᜊ:
        case TokenKind.ᜋ:
        case (TokenKind)53:
        case (TokenKind)54:
        case (TokenKind)55:
        case (TokenKind)24:
        case (TokenKind)25:
        case (TokenKind)26:
        case TokenKind.ᜟ:
        case TokenKind.ᜠ:
        case TokenKind.ᜡ:
            return true;
        default:
            return false;
        }
    }

    /// <summary>
    /// Passes 90 to axis.ᜫ().ᜀ only when the effective orientation is vertical and ᜫ().gje is set.
    /// Because the flag flips on edges ᜁ and ᜃ, a horizontal caller on those edges also triggers
    /// it.
    /// </summary>
    private static void ApplyLeftDock(sprᩩ axis, bool vertical)
    {
        axis.icw();
        if (axis.ᜑ() == EdgeKind.ᜁ || axis.ᜑ() == EdgeKind.ᜃ)
        {
            vertical = !vertical;
        }
        if (vertical && axis.ᜫ().gje)
        {
            axis.ᜫ().ᜀ(90);
        }
    }

    /// <summary>
    /// Same orientation test as ApplyLeftDock, but the condition and the target of the 90 come from
    /// axis.ᜄ().
    /// </summary>
    private static void ApplyRightDock(sprᩩ axis, bool vertical)
    {
        axis.icw();
        if (axis.ᜑ() == EdgeKind.ᜁ || axis.ᜑ() == EdgeKind.ᜃ)
        {
            vertical = !vertical;
        }
        if (vertical && axis.ᜄ().ᜇ())
        {
            axis.ᜄ().ᜀ(90);
        }
    }

    /// <summary>
    /// Places the control at one side of bounds and shrinks bounds by the control's size plus
    /// CompletedCount, so repeated calls on the same ref rectangle stack controls inward. Example,
    /// vertical with ici set: bounds X 0 width 500, control width 80, CompletedCount 5 gives
    /// control X 0, then bounds X 85 width 415.
    /// </summary>
    private static void PlaceDockedControl(sprᩩ axis, ref Rectangle bounds, bool vertical, Size controlSize)
    {
        Size size = new Size(controlSize.Width, controlSize.Height);
        axis.icw();
        if (axis.ᜑ() == EdgeKind.ᜁ || axis.ᜑ() == EdgeKind.ᜃ)
        {
            vertical = !vertical;
        }
        if (vertical)
        {
            if (axis.ici)
            {
                axis.ᜫ().ᜀ().ozr.X = bounds.X;
                bounds.X += size.Width + CompletedCount;
                bounds.Width -= size.Width + CompletedCount;
            }
            else
            {
                // Flush with the right edge; only the width shrinks because the left edge of the
                // remaining area stays put.
                axis.ᜫ().ᜀ().ozr.X = bounds.Right - size.Width;
                bounds.Width -= size.Width + CompletedCount;
            }
        }
        else if (axis.ici)
        {
            // Flush with the bottom edge; only the height shrinks, mirroring the right-edge case.
            axis.ᜫ().ᜀ().ozr.Y = bounds.Bottom - size.Height;
            bounds.Height -= size.Height + CompletedCount;
        }
        else
        {
            axis.ᜫ().ᜀ().ozr.Y = bounds.Y;
            bounds.Y += size.Height + CompletedCount;
            bounds.Height -= size.Height + CompletedCount;
        }
        // The size is set after the branches, so the control ends up exactly controlSize whichever
        // branch ran.
        axis.ᜫ().ᜀ().ozr.Size = size;
    }

    /// <summary>
    /// Puts the control beside bounds without changing bounds, which is passed by value. When there
    /// is too little room and the control's flag allows it, the control is pulled back inside the
    /// source's limit; otherwise it is placed outside bounds regardless.
    /// </summary>
    private static void AnchorControlToBounds(sprᩩ axis, Rectangle bounds, bool vertical)
    {
        Size size = axis.ᜫ().ᜀ().ozr.Size;
        // size2 repeats size's width and height, both read from the control's current size.
        Size size2 = new Size(size.Width, axis.ᜫ().ᜀ().ozr.Size.Height);
        SeriesSource source = axis.icw();
        if (axis.ᜑ() == EdgeKind.ᜁ || axis.ᜑ() == EdgeKind.ᜃ)
        {
            vertical = !vertical;
        }
        if (vertical)
        {
            if (axis.ici)
            {
                if (axis.ᜫ().ᜀ().ᜋ())
                {
                    axis.ᜫ().ᜀ().ozr.X = bounds.X - size2.Width;
                }
                else
                {
                    axis.ᜫ().ᜀ().ozr.X = bounds.X - size2.Width - LabelGap;
                }
            }
            else if (source.ᜟ() - bounds.Right >= size2.Width + LabelGap)
            {
                axis.ᜫ().ᜀ().ozr.X = bounds.Right;
            }
            else if (axis.ᜫ().ᜀ().ᜋ())
            {
                // Too little room before source.ᜟ(): with ᜟ() 600, bounds.Right 560, width 50 and
                // LabelGap 4, the room of 40 is short of 54, so X becomes 600-50-4 = 546.
                axis.ᜫ().ᜀ().ozr.X = source.ᜟ() - size2.Width - LabelGap;
            }
            else
            {
                axis.ᜫ().ᜀ().ozr.X = bounds.Right;
            }
        }
        else if (axis.ici)
        {
            // Same room test below bounds, measured against source.__nf1d07b80994e46a0992108fb().
            if (source.__nf1d07b80994e46a0992108fb() - bounds.Bottom >= size2.Height + LabelGap)
            {
                axis.ᜫ().ᜀ().ozr.Y = bounds.Bottom;
            }
            else if (axis.ᜫ().ᜀ().__n9ba8e90e2376b82eff7294a5())
            {
                axis.ᜫ().ᜀ().ozr.Y = source.__nf1d07b80994e46a0992108fb() - size2.Height - LabelGap;
            }
            else
            {
                axis.ᜫ().ᜀ().ozr.Y = bounds.Bottom;
            }
        }
        else if (bounds.Y >= size2.Height + LabelGap)
        {
            // There is room above bounds, so the control ends just above its top edge.
            axis.ᜫ().ᜀ().ozr.Y = bounds.Y - size2.Height;
        }
        else if (axis.ᜫ().ᜀ().__n9ba8e90e2376b82eff7294a5())
        {
            // Without room above, a flagged control is pinned LabelGap from the top; an unflagged
            // one still goes above bounds, even if Y turns negative.
            axis.ᜫ().ᜀ().ozr.Y = LabelGap;
        }
        else
        {
            axis.ᜫ().ᜀ().ozr.Y = bounds.Y - size2.Height;
        }
    }

    /// <summary>
    /// Centers the control on the coordinate that PlaceDockedControl leaves alone, relative to
    /// source.ᝁ().ozr. Integer division rounds down: container Y 10, height 100 and control height
    /// 31 give 10 + 69/2 = 44.
    /// </summary>
    private static void CenterControl(sprᩩ axis, bool vertical)
    {
        SeriesSource source = axis.icw();
        if (axis.ᜑ() == EdgeKind.ᜁ || axis.ᜑ() == EdgeKind.ᜃ)
        {
            vertical = !vertical;
        }
        if (vertical)
        {
            axis.ᜫ().ᜀ().ozr.Y = source.ᝁ().ozr.Y + (source.ᝁ().ozr.Height - axis.ᜫ().ᜀ().ozr.Height) / 2;
            return;
        }
        axis.ᜫ().ᜀ().ozr.X = source.ᝁ().ozr.X + (source.ᝁ().ozr.Width - axis.ᜫ().ᜀ().ozr.Width) / 2;
    }

    internal static float InterpolateValue(sprᩩ axis, int offset, int length, bool vertical)
    {
        float result;
        // reversed is vertical XOR ᜐ().
        bool reversed = vertical ? !axis.ᜐ() : axis.ᜐ();
        // When ᜍ() is set, value, maximum and minimum are all taken through
        // ChartRenderer.Log10Value, so the mapping is linear in that space.
        double value = axis.ᜍ() ? ChartRenderer.Log10Value(axis.__nf49f21b85715087a7275ff65()) : axis.__nf49f21b85715087a7275ff65();
        double maximum = axis.ᜍ() ? ChartRenderer.Log10Value(axis.__n7d47d6f177ecfcc035affa0d()) : axis.__n7d47d6f177ecfcc035affa0d();
        double minimum = axis.ᜍ() ? ChartRenderer.Log10Value(axis.__n9ba8e90e2376b82eff7294a5()) : axis.__n9ba8e90e2376b82eff7294a5();
        // A Fixed axis ignores its own value and uses the maximum.
        if (axis.ᜃ() == ValueType.Fixed)
        {
            value = maximum;
        }
        if (value > maximum)
        {
            value = maximum;
        }
        if (value < minimum)
        {
            value = minimum;
        }
        // The clamped value is written back on the original scale, converted back with PowerOfTen
        // when ᜍ() is set.
        axis.ᜂ(axis.ᜍ() ? ChartRenderer.PowerOfTen(value) : value);
        // Reversed measures from minimum, unreversed from maximum. Example: min 0, max 100, value
        // 25, offset 10, length 200 gives 10 + 75/100*200 = 160 unreversed, or 10 + 25/100*200 =
        // 60 reversed.
        if (reversed)
        {
            result = (float)(offset + (value - minimum) / (maximum - minimum) * length);
        }
        else
        {
            result = (float)(offset + (maximum - value) / (maximum - minimum) * length);
        }
        return result;
    }

    /// <summary>
    /// Chooses one of three scales: a ValueFormatter span when ᜉ() is Hidden, the numeric range
    /// when the first series item's ᜪ() is set, or otherwise category positions 1..categoryCount.
    /// An empty series returns 0 before anything is written back.
    /// </summary>
    internal static float InterpolateWithCurve(sprᩩ axis, int offset, int length, bool vertical, sprᰯ series)
    {
        if (series.Count == 0)
        {
            return 0f;
        }
        float result;
        bool reversed = vertical ? !axis.ᜐ() : axis.ᜐ();
        SeriesSource source = axis.icw();
        if (axis.ᜉ() == StorageMode.Hidden)
        {
            LegendPosition position = axis.ᜢ();
            int upper = (int)axis.__n7d47d6f177ecfcc035affa0d();
            int lower = (int)axis.__n9ba8e90e2376b82eff7294a5();
            int span;
            // With either flag set, upper is recomputed through ValueFormatter.ᜀ before the span
            // is measured; only the other branch raises a zero span.
            if (axis.ᜎ() || source.__n956e6de7a9f35b6174829277())
            {
                upper = ValueFormatter.ᜀ(position, position, 1, upper, source.__ndd235c913ad50da834ff0bb6());
                span = ValueFormatter.ᜁ(position, upper, lower, axis.icw().__ndd235c913ad50da834ff0bb6());
            }
            else
            {
                span = ValueFormatter.ᜁ(position, upper, lower, axis.icw().__ndd235c913ad50da834ff0bb6());
                if (span == 0)
                {
                    // Keeps the divisions below from dividing by zero when lower and upper give no
                    // span.
                    span = 1;
                }
            }
            // The axis value is truncated to int and converted through ValueFormatter.ᜀ before
            // being clamped to lower..upper.
            int current = ValueFormatter.ᜀ(position, (int)axis.__nf49f21b85715087a7275ff65(), source.__ndd235c913ad50da834ff0bb6());
            if (axis.ᜃ() == ValueType.Fixed)
            {
                current = upper;
            }
            if (current > upper)
            {
                current = upper;
            }
            else if (current < lower)
            {
                current = lower;
            }
            axis.ᜂ((double)current);
            // Reversed counts back from offset+length; unreversed counts up from offset.
            if (reversed)
            {
                result = offset + length - (float)ValueFormatter.ᜁ(position, current, lower, axis.icw().__ndd235c913ad50da834ff0bb6()) / (float)span * length;
            }
            else
            {
                result = offset + (float)ValueFormatter.ᜁ(position, current, lower, axis.icw().__ndd235c913ad50da834ff0bb6()) / (float)span * length;
            }
            return result;
        }

        // The category count comes from ᜃ over series.ᜎ(), plus one when either flag tested in the
        // Hidden branch is set.
        int categoryCount = ᜃ((IList)series.ᜎ());
        if (axis.ᜎ() || source.__n956e6de7a9f35b6174829277())
        {
            categoryCount++;
        }
        int firstCategory = 1;
        // Counts of 0 or 1 become 2, so categoryCount - firstCategory is never zero.
        if (categoryCount <= firstCategory)
        {
            categoryCount = 2;
        }
        double value = axis.__nf49f21b85715087a7275ff65();
        if (axis.ᜃ() == ValueType.Fixed)
        {
            value = categoryCount;
        }
        if (value > categoryCount)
        {
            value = categoryCount;
        }
        else if (value < firstCategory)
        {
            value = firstCategory;
        }

        // When the first series item's ᜪ() is set, the clamped category value is discarded and the
        // numeric range is used instead.
        if (series.ᜁ(0).ᜪ())
        {
            value = axis.ᜍ() ? ChartRenderer.Log10Value(axis.__nf49f21b85715087a7275ff65()) : axis.__nf49f21b85715087a7275ff65();
            double maximum = axis.ᜍ() ? ChartRenderer.Log10Value(axis.__n7d47d6f177ecfcc035affa0d()) : axis.__n7d47d6f177ecfcc035affa0d();
            double minimum = axis.ᜍ() ? ChartRenderer.Log10Value(axis.__n9ba8e90e2376b82eff7294a5()) : axis.__n9ba8e90e2376b82eff7294a5();
            if (axis.ᜃ() == ValueType.Fixed)
            {
                value = maximum;
            }
            if (value > maximum)
            {
                value = maximum;
            }
            if (value < minimum)
            {
                value = minimum;
            }
            axis.ᜂ(axis.ᜍ() ? ChartRenderer.PowerOfTen(value) : value);
            // The branches are swapped compared with InterpolateValue: here reversed measures from
            // maximum.
            if (reversed)
            {
                result = (float)(offset + (maximum - value) / (maximum - minimum) * length);
            }
            else
            {
                result = (float)(offset + (value - minimum) / (maximum - minimum) * length);
            }
            return result;
        }

        axis.ᜂ(value);
        // Example: categoryCount 5, value 2, offset 0, length 400 gives (2-1)/4*400 = 100
        // unreversed, or (5-2)/4*400 = 300 reversed.
        if (reversed)
        {
            result = (float)(offset + (categoryCount - value) / (categoryCount - firstCategory) * length);
        }
        else
        {
            result = (float)(offset + (value - firstCategory) / (categoryCount - firstCategory) * length);
        }
        return result;
    }
}
