/*
 * Chooses a placement code from 0 to 3 for an axis and then trims a layout rectangle by measured
 * sizes according to that code. ApplyStepMachine writes the code into owner.ich from the axis
 * kind, the value type, the edge setting and a count derived from the range. ArrangeBetweenSizes
 * and ArrangeWithOffset read axis.ich and either shave a size off one side of the bounds or, for
 * code 3, hand the work to ComputeBounds. ComputeBounds maps the axis value, linearly or through
 * Log10Value, onto the rectangle's extent and moves one edge so that the padded size fits before
 * that point.
 */
using System.Collections;
using System.Drawing;

internal partial class AxisLayoutEngine {

    /// <summary>
    /// Two axis kinds get fixed codes that swap between 1 and 2 when axis.ᜐ() is true, and
    /// Horizontal2 gets 0. Kind ᜂ goes on to the value-based rules below, and any other kind
    /// returns with ich unchanged.
    /// </summary>
    private static void ApplyStepMachine(sprᩩ owner, sprᩩ axis, sprᰯ range, SeriesSource source) {
        TokenKind token = range.ᜁ(0).hiq();
        switch (owner.__n6235e2d6b703075f237d6e78())
        {
            case AxisKind.ᜀ:
                owner.ich = 2;
                if (axis.ᜐ())
                {
                    owner.ich = 1;
                }
                return;
            case AxisKind.ᜁ:
                owner.ich = 1;
                if (axis.ᜐ())
                {
                    owner.ich = 2;
                }
                return;
            case AxisKind.Horizontal2:
                owner.ich = 0;
                return;
            case AxisKind.ᜂ:
                break;
            default:
                return;
        }

        // Kind ᜂ defaults to code 3, and a Fixed value type replaces it with 1 or 2 depending on
        // axis.ᜐ().
        owner.ich = 3;
        if (axis.ᜃ() == ValueType.Fixed)
        {
            owner.ich = axis.ᜐ() ? 1 : 2;
        }
        else if (axis.ᜃ() == default(ValueType))
        {
            // With the default value type the axis value is reset: edges ᜁ and ᜃ get 0, while
            // default and ᜂ edges get 0 for an operator token and otherwise the axis's
            // __n9ba8e90e2376b82eff7294a5 value. Other edges keep their value.
            if (axis.ᜑ() == EdgeKind.ᜁ || axis.ᜑ() == EdgeKind.ᜃ)
            {
                axis.ᜂ(0d);
            }
            else if (axis.ᜑ() == default(EdgeKind) || axis.ᜑ() == EdgeKind.ᜂ)
            {
                axis.ᜂ(IsOperatorChar(token) ? 0d : axis.__n9ba8e90e2376b82eff7294a5());
            }
        }

        // Past this point only value type ᜂ remains, so for the Fixed and default types the code
        // chosen above is final.
        if (axis.ᜃ() != ValueType.ᜂ)
        {
            return;
        }

        // For Hidden storage, a non-default non-ᜂ edge, or a first token of Text2 or 60, the value
        // is compared with __n9ba8e90e2376b82eff7294a5. A value at or below it gives code 1 or 2,
        // and anything above it keeps 3.
        if (axis.ᜉ() == StorageMode.Hidden
            || (axis.ᜑ() != default(EdgeKind) && axis.ᜑ() != EdgeKind.ᜂ)
            || range.ᜁ(0).hiq() == TokenKind.Text2
            || range.ᜁ(0).hiq() == (TokenKind)60)
        {
            double limit = axis.__n9ba8e90e2376b82eff7294a5();
            if (axis.__nf49f21b85715087a7275ff65() <= limit)
            {
                owner.ich = axis.ᜐ() ? 2 : 1;
            }
            return;
        }

        // The count is raised by one when axis.ᜎ() or the source flag is set, and is forced to 2
        // if it stays at or below 1. For example, 0 stays 0 without a flag and becomes 2, and 1
        // with a flag becomes 2.
        int count = ᜃ((IList)range.ᜎ());
        if (axis.ᜎ() || source.__n956e6de7a9f35b6174829277())
        {
            count++;
        }
        int minimum = 1;
        if (count <= minimum)
        {
            count = 2;
        }
        double value = axis.__nf49f21b85715087a7275ff65();
        if (axis.ᜃ() == ValueType.Fixed)
        {
            value = count;
        }
        // The value is clamped into the range 1 to count; with count 5, a value of 7 becomes 5 and
        // a value of 0.3 becomes 1.
        if (value > count)
        {
            value = count;
        }
        else if (value < minimum)
        {
            value = minimum;
        }
        // Only a value that ends exactly at 1 changes the code, to 2 or 1; every other value
        // leaves code 3.
        if (value == minimum)
        {
            owner.ich = axis.ᜐ() ? 2 : 1;
        }
    }

    /// <summary>
    /// When rotated, code 1 trims both heights from the bottom, code 2 moves the top down by both
    /// heights, and code 3 trims 5 only when the source flag is set. When not rotated, code 2 trims
    /// both widths from the right.
    /// </summary>
    private static void ArrangeBetweenSizes(SeriesSource source, RenderContext2 context, sprᩩ axis, Size first, Size second, ref Rectangle bounds, bool isRotated) {
        if (isRotated)
        {
            switch (axis.ich)
            {
                case 1:
                    bounds.Height -= first.Height;
                    bounds.Height -= second.Height;
                    break;
                case 2:
                    bounds.Y += first.Height;
                    bounds.Height -= first.Height;
                    bounds.Y += second.Height;
                    bounds.Height -= second.Height;
                    break;
                case 3:
                    if (source.__n956e6de7a9f35b6174829277())
                    {
                        bounds.Height -= 5;
                    }
                    break;
            }
        }
        else
        {
            switch (axis.ich)
            {
                case 1:
                    // With the source flag set, only the part of the combined widths that exceeds
                    // the width from source.ᜆ().ᜇ() moves the left edge. For example, widths 40
                    // and 30 against an available 50 shift it by 20.
                    if (source.__n956e6de7a9f35b6174829277())
                    {
                        Size available = source.ᜆ().ᜇ();
                        if (first.Width + second.Width > available.Width)
                        {
                            bounds.X += first.Width + second.Width - available.Width;
                            bounds.Width -= first.Width + second.Width - available.Width;
                        }
                    }
                    else
                    {
                        bounds.X += first.Width;
                        bounds.Width -= first.Width;
                        bounds.X += second.Width;
                        bounds.Width -= second.Width;
                    }
                    break;
                case 2:
                    bounds.Width -= first.Width;
                    bounds.Width -= second.Width;
                    break;
            }
        }
        // The subtractions above can leave a negative width or height, so every path ends with
        // ChartRenderer.ClampNegativeSize.
        ChartRenderer.ClampNegativeSize(ref bounds);
    }

    /// <summary>
    /// Works like ArrangeBetweenSizes with a single size plus an offset, but horizontal code 3
    /// places the edge through ComputeBounds on the axis returned by ValueFormatter.ᜀ.
    /// </summary>
    private static void ArrangeWithOffset(SeriesSource source, RenderContext2 context, sprᩩ axis, Size size, int offset, ref Rectangle bounds, bool horizontal) {
        if (horizontal)
        {
            switch (axis.ich)
            {
                case 1:
                    if (source.__n956e6de7a9f35b6174829277())
                    {
                        Size available = source.ᜆ().ᜇ();
                        if (size.Width + offset > available.Width)
                        {
                            bounds.X += size.Width + offset - available.Width;
                            bounds.Width -= size.Width + offset - available.Width;
                        }
                    }
                    else
                    {
                        bounds.X += size.Width + offset;
                        bounds.Width -= size.Width + offset;
                    }
                    break;
                case 2:
                    bounds.Width -= size.Width + offset;
                    break;
                case 3:
                    ComputeBounds(ValueFormatter.ᜀ(axis), ref bounds, horizontal, size, offset);
                    break;
            }
        }
        else
        {
            // With the source flag set and storage not Hidden, the code is forced to 0, both
            // colours are emptied and the offset is zeroed, so no case below matches and the
            // bounds are only clamped.
            if (source.__n956e6de7a9f35b6174829277() && axis.ᜉ() != StorageMode.Hidden)
            {
                axis.ich = 0;
                axis.ᜁ(ColorKind2.Empty2);
                axis.ᜀ(ColorKind2.Empty2);
                offset = 0;
            }
            switch (axis.ich)
            {
                case 1:
                    bounds.Height -= size.Height + offset;
                    break;
                case 2:
                    // Hidden storage under the source flag also removes CompletedCount from the
                    // height.
                    if (source.__n956e6de7a9f35b6174829277() && axis.ᜉ() == StorageMode.Hidden)
                    {
                        bounds.Y += size.Height + offset;
                        bounds.Height -= size.Height + offset + CompletedCount;
                    }
                    else
                    {
                        bounds.Y += size.Height + offset;
                        bounds.Height -= size.Height + offset;
                    }
                    break;
                case 3:
                    if (source.__n956e6de7a9f35b6174829277() && axis.ᜉ() == StorageMode.Hidden)
                    {
                        // In this combination code 3 trims only CompletedCount and skips
                        // ComputeBounds.
                        bounds.Height -= CompletedCount;
                    }
                    else
                    {
                        ComputeBounds(ValueFormatter.ᜀ(axis), ref bounds, horizontal, size, offset);
                    }
                    break;
            }
        }
        ChartRenderer.ClampNegativeSize(ref bounds);
    }

    internal static void ComputeBounds(sprᩩ axis, ref Rectangle bounds, bool horizontal, Size size, int padding) {
        Size padded = new Size(size.Width, size.Height);
        padded.Width += padding;
        padded.Height += padding;
        // The extent is the width when horizontal and the height otherwise; when axis.ᜍ() is true,
        // the value, maximum and minimum are all taken through Log10Value.
        float extent = horizontal ? bounds.Width : bounds.Height;

        double value = axis.ᜍ()
            ? ChartRenderer.Log10Value(axis.__nf49f21b85715087a7275ff65())
            : axis.__nf49f21b85715087a7275ff65();
        double maximum = axis.ᜍ()
            ? ChartRenderer.Log10Value(axis.__n7d47d6f177ecfcc035affa0d())
            : axis.__n7d47d6f177ecfcc035affa0d();
        double minimum = axis.ᜍ()
            ? ChartRenderer.Log10Value(axis.__n9ba8e90e2376b82eff7294a5())
            : axis.__n9ba8e90e2376b82eff7294a5();

        // A Fixed value type uses the maximum; the value is then clamped between minimum and
        // maximum.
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
        // The position is the value's fraction of the range times the extent; with minimum 0,
        // maximum 100, value 25 and width 200 it is 50.
        float position = (float)((value - minimum) / (maximum - minimum) * extent);

        if (horizontal)
        {
            Rectangle original = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            // Each of the two passes restarts from the original rectangle and rescales the
            // position to the narrowed width, so the second shift is measured against the trimmed
            // rectangle. With width 200, position 50 and a padded width of 80, the first pass
            // shifts 30 and leaves position 42.5, and the second pass shifts 37, leaving width
            // 163.
            for (int pass = 2; pass > 0; pass--)
            {
                bounds = new Rectangle(original.X, original.Y, original.Width, original.Height);
                int shift = (int)(padded.Width - position);
                if (shift > 0)
                {
                    // When axis.ᜐ() is true the right side shrinks; otherwise the left edge moves
                    // right.
                    if (axis.ᜐ())
                    {
                        bounds.Width -= shift;
                    }
                    else
                    {
                        bounds.X += shift;
                        bounds.Width -= shift;
                    }
                }
                position = bounds.Width * position / original.Width;
            }
        }
        else
        {
            Rectangle original = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            for (int pass = 2; pass > 0; pass--)
            {
                bounds = new Rectangle(original.X, original.Y, original.Width, original.Height);
                // The vertical case runs the same two passes on the height; when axis.ᜐ() is true
                // the top moves down, otherwise the bottom shrinks.
                int shift = (int)(padded.Height - position);
                if (shift > 0)
                {
                    if (axis.ᜐ())
                    {
                        bounds.Y += shift;
                        bounds.Height -= shift;
                    }
                    else
                    {
                        bounds.Height -= shift;
                    }
                }
                position = bounds.Height * position / original.Height;
            }
        }
    }
}
