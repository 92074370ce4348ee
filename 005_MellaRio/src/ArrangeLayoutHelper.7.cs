/*
 * Decides which side of a plot an axis's labels go on, then trims the plot rectangle to make room
 * for them. ArrangeBoundsByState reads alignment settings from the axis, the cross axis and the
 * first series' TokenKind, and stores a code of 0 to 3 in axis.oxy. The two trimming methods
 * switch on that code to shrink or shift the Rectangle passed by ref, and both finish with
 * MathHelper.ayhz. In the margin variant, code 3 hands off to ArrangeBoundsForScale, which places
 * the labels at a point along a value range. The trimming methods only read axis.oxy, so
 * ArrangeBoundsByState has to run first for them to reflect current settings.
 */
using System.Collections;
using System.Drawing;


internal partial class ArrangeLayoutHelper
{
    /// <summary>
    /// Subtracted from the height in the secondary-axis branches of ArrangeBoundsWithMargin. As a
    /// static int it is zero until something assigns it.
    /// </summary>
    public static int DefaultDepth;


    /// <summary>
    /// Sets axis.oxy from the axis's own alignment and, for NextToAxis, from the cross axis. On the
    /// Auto path it may also write a value back to crossAxis.
    /// </summary>
    private static void ArrangeBoundsByState(AxisRange axis, AxisRange crossAxis, SeriesCollection series, LayoutContext context)
    {
        int maxCount;
        int minCount;
        double crossValue;
        double limit;
        // Read once up front but used only in the cross-axis Auto branch.
        TokenKind kind = series.arxa(0).__n4a44dc15364204a80fe80e90();
        AlignmentMode5 position = axis.__n6f4b6612125fb3a0daecd279();
        // High and Low give opposite codes (2 and 1), and both swap when
        // crossAxis.__n44cb730c420480a0477b505a() is true. None gives 0. Only NextToAxis reaches
        // the code below.
        switch (position)
        {
            case AlignmentMode5.High:
                axis.oxy = 2;
                if (crossAxis.__n44cb730c420480a0477b505a())
                {
                    axis.oxy = 1;
                }
                return;
            case AlignmentMode5.Low:
                axis.oxy = 1;
                if (crossAxis.__n44cb730c420480a0477b505a())
                {
                    axis.oxy = 2;
                }
                return;
            case AlignmentMode5.NextToAxis:
                break;
            case AlignmentMode5.None:
                axis.oxy = 0;
                return;
            // Unlisted values leave axis.oxy as it was.
            default:
                return;
        }

        // Code 3 is the NextToAxis default. Later checks can replace it with 1 or 2.
        axis.oxy = 3;
        if (crossAxis.__nef2d127de37b942baad06145() == Alignment2.Maximum)
        {
            axis.oxy = crossAxis.__n44cb730c420480a0477b505a() ? 1 : 2;
        }
        else if (crossAxis.__nef2d127de37b942baad06145() == Alignment2.Auto)
        {
            // For Auto, the cross-axis value is reset to 0.0, unless the mode is Auto or Custom
            // with a non-operator kind, in which case it is reset to the
            // __nf5ca38f748a1d6eaf726b8a4 value.
            if (crossAxis.oys() == AlignmentMode3.Fixed || crossAxis.oys() == AlignmentMode3.Reset)
            {
                crossAxis.__n6b86b273ff34fce19d6b804e(0.0);
            }
            else if (crossAxis.oys() == AlignmentMode3.Auto || crossAxis.oys() == AlignmentMode3.Custom)
            {
                if (IsOperatorToken(kind))
                {
                    crossAxis.__n6b86b273ff34fce19d6b804e(0.0);
                }
                else
                {
                    crossAxis.__n6b86b273ff34fce19d6b804e(crossAxis.__nf5ca38f748a1d6eaf726b8a4());
                }
            }
        }

        // Only a Custom cross-axis alignment continues, so Maximum and Auto settle here with the
        // code chosen above.
        if (crossAxis.__nef2d127de37b942baad06145() != Alignment2.Custom)
        {
            return;
        }

        // On a secondary cross axis, a fixed-style mode or a clustered or stacked bar series, the
        // decision compares raw values instead of category counts.
        bool useCrossValue = crossAxis.__n4e07408562bedb8b60ce05c1() == Alignment3.Secondary
            || (crossAxis.oys() != AlignmentMode3.Auto && crossAxis.oys() != AlignmentMode3.Custom)
            || series.arxa(0).__n4a44dc15364204a80fe80e90() == TokenKind.BarClustered
            || series.arxa(0).__n4a44dc15364204a80fe80e90() == TokenKind.BarStacked;
        if (useCrossValue)
        {
            limit = crossAxis.__nf5ca38f748a1d6eaf726b8a4();
            // For example, a limit of 0 and a cross value of -3 selects an edge code. A cross
            // value of 4 keeps code 3.
            if (crossAxis.__n4b227777d4dd1fc61c6f884f() <= limit)
            {
                axis.oxy = crossAxis.__n44cb730c420480a0477b505a() ? 2 : 1;
            }
            return;
        }

        // Category path: the upper bound is the largest count from the series, plus one when
        // either flag is set.
        maxCount = GetMaxCount((IList)series.arxh());
        if (crossAxis.__n5feceb66ffc86f38d952786c() || context.__ne29c9c180c6279b0b02abd6a())
        {
            maxCount++;
        }
        minCount = 1;
        // Forces at least two slots so the range [1, maxCount] is never a single point. A count of
        // 0 or 1 becomes 2.
        if (maxCount <= minCount)
        {
            maxCount = 2;
        }
        crossValue = crossAxis.__n4b227777d4dd1fc61c6f884f();
        if (crossAxis.__nef2d127de37b942baad06145() == Alignment2.Maximum)
        {
            crossValue = maxCount;
        }
        // Clamps into [1, maxCount]. With maxCount 6, a value of 8 becomes 6 and a value of 0
        // becomes 1.
        if (crossValue > maxCount)
        {
            crossValue = maxCount;
        }
        else if (crossValue < minCount)
        {
            crossValue = minCount;
        }
        // Only a value clamped to exactly 1 moves the labels to an edge (code 2 or 1 depending on
        // the flag). Anything higher keeps code 3.
        if (crossAxis.__n44cb730c420480a0477b505a())
        {
            if (crossValue == minCount)
            {
                axis.oxy = 2;
            }
        }
        else if (crossValue == minCount)
        {
            axis.oxy = 1;
        }
    }

    /// <summary>
    /// Removes label and title space from bounds according to axis.oxy. When isHorizontal is true,
    /// heights are trimmed. Otherwise widths are trimmed.
    /// </summary>
    private static void ArrangeBoundsWithPadding(LayoutContext context, RenderContext renderContext, AxisRange axis, Size labelSize, Size titleSize, ref Rectangle bounds, bool isHorizontal)
    {
        if (isHorizontal)
        {
            // Code 1 shrinks only the height, keeping Y. Code 2 also pushes Y down by the same
            // amount.
            switch (axis.oxy)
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
                    // Code 3 takes a fixed 5 off the height, and only when the context flag is
                    // set.
                    if (context.__ne29c9c180c6279b0b02abd6a())
                    {
                        bounds.Height -= 5;
                    }
                    break;
            }
        }
        else
        {
            switch (axis.oxy)
            {
                case 1:
                    if (context.__ne29c9c180c6279b0b02abd6a())
                    {
                        // With the context flag set, only the part that overflows the aykv width
                        // is taken. Labels 30 plus title 20 against a width of 40 shifts X by 10
                        // and shrinks the width by 10.
                        Size plotSize = context.ahbf().aykv();
                        if (labelSize.Width + titleSize.Width > plotSize.Width)
                        {
                            bounds.X += labelSize.Width + titleSize.Width - plotSize.Width;
                            bounds.Width -= labelSize.Width + titleSize.Width - plotSize.Width;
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
                    bounds.Width -= labelSize.Width;
                    bounds.Width -= titleSize.Width;
                    break;
            }
        }
        // Applied to the result whichever branch ran, including when nothing matched.
        MathHelper.ayhz(ref bounds);
    }

    /// <summary>
    /// Same idea as the padding variant, but reserves labelSize plus a single margin. When
    /// isVertical is true, widths are adjusted.
    /// </summary>
    private static void ArrangeBoundsWithMargin(LayoutContext context, RenderContext renderContext, AxisRange axis, Size labelSize, int margin, ref Rectangle bounds, bool isVertical)
    {
        if (isVertical)
        {
            switch (axis.oxy)
            {
                case 1:
                    if (context.__ne29c9c180c6279b0b02abd6a())
                    {
                        Size plotSize = context.ahbf().aykv();
                        if (labelSize.Width + margin > plotSize.Width)
                        {
                            bounds.X += labelSize.Width + margin - plotSize.Width;
                            bounds.Width -= labelSize.Width + margin - plotSize.Width;
                        }
                    }
                    else
                    {
                        bounds.X += labelSize.Width + margin;
                        bounds.Width -= labelSize.Width + margin;
                    }
                    break;
                case 2:
                    bounds.Width -= labelSize.Width + margin;
                    break;
                case 3:
                    // Code 3 places the labels inside the plot at the scaled position rather than
                    // at an edge.
                    ArrangeBoundsForScale(Arithmetic.ayix(axis), ref bounds, isVertical, labelSize, margin);
                    break;
            }
        }
        else
        {
            // With the context flag set on a non-secondary axis, the code and both alignments are
            // cleared and the margin is zeroed. No case below then matches, so only the final call
            // touches bounds.
            if (context.__ne29c9c180c6279b0b02abd6a() && axis.__n4e07408562bedb8b60ce05c1() != Alignment3.Secondary)
            {
                axis.oxy = 0;
                axis.oym(AlignMode2.None);
                axis.__n6b86b273ff34fce19d6b804e(AlignMode2.None);
                margin = 0;
            }
            switch (axis.oxy)
            {
                case 1:
                    bounds.Height -= labelSize.Height + margin;
                    break;
                case 2:
                    // The secondary axis under the context flag also gives up DefaultDepth of
                    // height.
                    if (context.__ne29c9c180c6279b0b02abd6a() && axis.__n4e07408562bedb8b60ce05c1() == Alignment3.Secondary)
                    {
                        bounds.Y += labelSize.Height + margin;
                        bounds.Height -= labelSize.Height + margin + DefaultDepth;
                    }
                    else
                    {
                        bounds.Y += labelSize.Height + margin;
                        bounds.Height -= labelSize.Height + margin;
                    }
                    break;
                case 3:
                    if (context.__ne29c9c180c6279b0b02abd6a() && axis.__n4e07408562bedb8b60ce05c1() == Alignment3.Secondary)
                    {
                        bounds.Height -= DefaultDepth;
                    }
                    else
                    {
                        ArrangeBoundsForScale(Arithmetic.ayix(axis), ref bounds, isVertical, labelSize, margin);
                    }
                    break;
            }
        }
        MathHelper.ayhz(ref bounds);
    }

    /// <summary>
    /// Shrinks bounds only where the label block (size plus margin) would extend past the edge from
    /// the value's position along the axis.
    /// </summary>
    internal static void ArrangeBoundsForScale(AxisRange axis, ref Rectangle bounds, bool isVertical, Size labelSize, int margin)
    {
        Size size = new Size(labelSize.Width, labelSize.Height);
        size.Width += margin;
        size.Height += margin;
        float length = bounds.Height;
        if (isVertical)
        {
            length = bounds.Width;
        }

        // When the __ne7f6c011776e8db7cd330b54 flag is true, the value and both range ends are all
        // passed through MathHelper.ayid, so they stay comparable.
        double value = axis.__ne7f6c011776e8db7cd330b54() ? MathHelper.ayid(axis.__n4b227777d4dd1fc61c6f884f()) : axis.__n4b227777d4dd1fc61c6f884f();
        double max = axis.__ne7f6c011776e8db7cd330b54() ? MathHelper.ayid(axis.__nb17ef6d19c7a5b1ee83b907c()) : axis.__nb17ef6d19c7a5b1ee83b907c();
        double min = axis.__ne7f6c011776e8db7cd330b54() ? MathHelper.ayid(axis.__nf5ca38f748a1d6eaf726b8a4()) : axis.__nf5ca38f748a1d6eaf726b8a4();
        if (axis.__nef2d127de37b942baad06145() == Alignment2.Maximum)
        {
            value = max;
        }
        if (value > max)
        {
            value = max;
        }
        if (value < min)
        {
            value = min;
        }
        // For example, min 0, max 10, value 2 and length 200 give an offset of 40.
        float offset = (float)((value - min) / (max - min) * length);

        if (isVertical)
        {
            // Two passes. Each restarts from the original rectangle, and the offset is rescaled to
            // the shrunken width for the next pass. With a label block of 50 and an offset of 40,
            // pass 1 trims 10 and rescales the offset to 38. Pass 2 then trims 12, leaving a width
            // of 188.
            int passes = 2;
            Rectangle original = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            while (passes > 0)
            {
                bounds = new Rectangle(original.X, original.Y, original.Width, original.Height);
                int overlap = (int)(size.Width - offset);
                if (overlap > 0)
                {
                    // When the flag is true, the overlap comes off the right side. Otherwise X
                    // moves right so the left side gives up the space.
                    if (axis.__n44cb730c420480a0477b505a())
                    {
                        bounds.Width -= overlap;
                    }
                    else
                    {
                        bounds.X += overlap;
                        bounds.Width -= overlap;
                    }
                }
                offset = bounds.Width * offset / original.Width;
                passes--;
            }
        }
        else
        {
            // Same two-pass scheme on the height. Here the flag moves Y down instead of trimming
            // the bottom.
            int passes = 2;
            Rectangle original = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            while (passes > 0)
            {
                bounds = new Rectangle(original.X, original.Y, original.Width, original.Height);
                int overlap = (int)(size.Height - offset);
                if (overlap > 0)
                {
                    if (axis.__n44cb730c420480a0477b505a())
                    {
                        bounds.Y += overlap;
                        bounds.Height -= overlap;
                    }
                    else
                    {
                        bounds.Height -= overlap;
                    }
                }
                offset = bounds.Height * offset / original.Height;
                passes--;
            }
        }
    }
}
