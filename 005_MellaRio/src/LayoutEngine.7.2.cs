/*
 * Reserves room for an item of a given size plus a gap inside a layout. It does this either by
 * shrinking the caller's bounds rectangle or, when UsesContextOffsets holds, by moving offset
 * fields on the LayoutContext instead. LayoutDockedBounds picks the edge from series.aovd and the
 * axis from the horizontal flag, and mode 3 hands the work to ScaleBoundsToFit. That method places
 * the item at a position proportional to a clamped value between a minimum and a maximum. It then
 * trims the bounds, or the context's offsets, by however far the item overruns that position.
 */
using System.Drawing;


internal partial struct LayoutEngine
{
    /// <summary>
    /// True only when the aikp() result fails the __n4fc82b26aecb47d2868c4efb test and either the
    /// __nb17ef6d19c7a5b1ee83b907c result passes that same test or __n6f4b6612125fb3a0daecd279
    /// returns true; callers then adjust context fields rather than bounds.
    /// </summary>
    private static bool UsesContextOffsets(LayoutContext context)
    {
        return !context.aikp().__n4fc82b26aecb47d2868c4efb()
            && (context.__nb17ef6d19c7a5b1ee83b907c().__n4fc82b26aecb47d2868c4efb() || context.__n6f4b6612125fb3a0daecd279());
    }

    /// <summary>
    /// Subtracts size plus gap from one side of the layout area, chosen by series.aovd (0 to 3),
    /// along the width when horizontal is set and along the height otherwise; bounds is passed by
    /// ref and changed in place.
    /// </summary>
    private static void LayoutDockedBounds(LayoutContext context, RenderContext render, DataSeries series, Size size, int gap, ref Rectangle bounds, bool horizontal, bool secondary)
    {
        if (horizontal)
        {
            // Mode 0, and any value outside 0 to 3, leaves both bounds and context unchanged.
            switch (series.aovd)
            {
                case 0:
                    {
                        break;
                    }
                case 1:
                    {
                        if (UsesContextOffsets(context))
                        {
                            // With __n624b60c58c9d8bfb6ff1886c set, only the part of size.Width +
                            // gap beyond the inner width is reserved; for example, width 40, gap 5
                            // and inner width 30 reserve 15, while an inner width of 45 or more
                            // reserves nothing.
                            if (context.__n624b60c58c9d8bfb6ff1886c())
                            {
                                Size inner = context.__n2c624232cdd221771294dfbb().avhn();
                                if (size.Width + gap > inner.Width)
                                {
                                    // aikb and aikd move by equal and opposite amounts.
                                    context.aikb -= size.Width + gap - inner.Width;
                                    context.aikd += size.Width + gap - inner.Width;
                                }
                            }
                            else
                            {
                                context.aikb -= size.Width + gap;
                                context.aikd += size.Width + gap;
                            }
                        }
                        else if (context.__n624b60c58c9d8bfb6ff1886c())
                        {
                            Size inner = context.__n2c624232cdd221771294dfbb().avhn();
                            if (size.Width + gap > inner.Width)
                            {
                                bounds.X += size.Width + gap - inner.Width;
                                bounds.Width -= size.Width + gap - inner.Width;
                            }
                        }
                        else
                        {
                            // Takes the room from the left: X moves right and Width shrinks by the
                            // same amount, so the right edge stays where it was.
                            bounds.X += size.Width + gap;
                            bounds.Width -= size.Width + gap;
                        }
                        break;
                    }
                case 2:
                    {
                        if (UsesContextOffsets(context))
                        {
                            context.aikd += size.Width + gap;
                        }
                        else
                        {
                            // Takes the room from the right edge only, because X is left
                            // unchanged.
                            bounds.Width -= size.Width + gap;
                        }
                        break;
                    }
                case 3:
                    {
                        ScaleBoundsToFit(ValueFormatter.sno(series), ref bounds, horizontal, size, gap);
                        break;
                    }
            }
            return;
        }

        // Under __n624b60c58c9d8bfb6ff1886c, a series whose alignment isn't Vertical is set back
        // to mode 0 and centered on both alignments, so the switch below reserves nothing for it.
        if (context.__n624b60c58c9d8bfb6ff1886c() && series.__n4e07408562bedb8b60ce05c1() != Alignment3.Vertical)
        {
            series.aovd = 0;
            series.__n6b86b273ff34fce19d6b804e(AlignMode.Center);
            series.aovr(AlignMode.Center);
            gap = 0;
        }

        switch (series.aovd)
        {
            case 0:
                {
                    break;
                }
            case 1:
                {
                    if (UsesContextOffsets(context))
                    {
                        context.aike += size.Height + gap;
                        // In mode 1 with context offsets, the Y of avgy on the
                        // __n2c624232cdd221771294dfbb result moves together with aike.
                        context.__n2c624232cdd221771294dfbb().avgy.Y += size.Height + gap;
                    }
                    else
                    {
                        // Shrinking only Height keeps the top edge in place and takes the room
                        // from the bottom.
                        bounds.Height -= size.Height + gap;
                    }
                    break;
                }
            case 2:
                {
                    if (UsesContextOffsets(context))
                    {
                        if (context.__n624b60c58c9d8bfb6ff1886c() && series.__n4e07408562bedb8b60ce05c1() == Alignment3.Vertical)
                        {
                            context.aikc -= size.Height + gap;
                            // A Vertical alignment under __n624b60c58c9d8bfb6ff1886c also reserves
                            // ExtraGap on top of size plus gap.
                            context.aike += size.Height + gap + ExtraGap;
                        }
                        else
                        {
                            context.aikc -= size.Height + gap;
                            context.aike += size.Height + gap;
                        }
                    }
                    else if (context.__n624b60c58c9d8bfb6ff1886c() && series.__n4e07408562bedb8b60ce05c1() == Alignment3.Vertical)
                    {
                        // Mode 2 takes the room from the top: Y moves down by the same amount that
                        // Height loses.
                        bounds.Y += size.Height + gap;
                        bounds.Height -= size.Height + gap + ExtraGap;
                    }
                    else
                    {
                        bounds.Y += size.Height + gap;
                        bounds.Height -= size.Height + gap;
                    }
                    break;
                }
            case 3:
                {
                    if (UsesContextOffsets(context))
                    {
                        if (context.__n624b60c58c9d8bfb6ff1886c() && series.__n4e07408562bedb8b60ce05c1() == Alignment3.Vertical)
                        {
                            // In mode 3, a Vertical alignment under __n624b60c58c9d8bfb6ff1886c
                            // reserves only ExtraGap instead of scaling.
                            context.aike += ExtraGap;
                        }
                        else
                        {
                            ScaleBoundsToFit(ValueFormatter.sno(series), ref bounds, horizontal, size, gap);
                        }
                    }
                    else if (context.__n624b60c58c9d8bfb6ff1886c() && series.__n4e07408562bedb8b60ce05c1() == Alignment3.Vertical)
                    {
                        bounds.Height -= ExtraGap;
                    }
                    else
                    {
                        ScaleBoundsToFit(ValueFormatter.sno(series), ref bounds, horizontal, size, gap);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Positions the item along the chosen axis by value, then trims bounds, or the context
    /// returned by series.aovx(), wherever size plus gap would run past that position.
    /// </summary>
    internal static void ScaleBoundsToFit(DataSeries series, ref Rectangle bounds, bool horizontal, Size size, int gap)
    {
        Size sz = BoundsHelper.abau(size);
        LayoutContext lr = series.aovx();
        sz.Width += gap;
        sz.Height += gap;
        float extent = horizontal ? bounds.Width : bounds.Height;

        // value, max and min are all passed through aowa when __n3fdba35f04dc8c462986c992 is true,
        // so the three stay on the same scale.
        double value = series.__n3fdba35f04dc8c462986c992()
            ? series.aowa(series.__n5f9c4ab08cac7457e9111a30())
            : series.__n5f9c4ab08cac7457e9111a30();
        double max = series.__n3fdba35f04dc8c462986c992()
            ? series.aowa(series.__nb17ef6d19c7a5b1ee83b907c())
            : series.__nb17ef6d19c7a5b1ee83b907c();
        double min = series.__n3fdba35f04dc8c462986c992()
            ? series.aowa(series.__nf5ca38f748a1d6eaf726b8a4())
            : series.__nf5ca38f748a1d6eaf726b8a4();

        // FlowState.AtMaximum pins value to max, and the next two checks clamp value into the
        // range from min to max.
        if (series.__nef2d127de37b942baad06145() == FlowState.AtMaximum)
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

        // Linear position along the extent: with min 0, max 100, value 25 and extent 200, offset
        // is 50.
        float offset = (float)((value - min) / (max - min) * extent);

        if (horizontal)
        {
            Rectangle original = BoundsHelper.abau(bounds);
            // Two passes: each one restarts from the original rectangle, and the second recomputes
            // overflow using the offset rescaled to the bounds trimmed in the first pass.
            for (int pass = 2; pass > 0; pass--)
            {
                bounds = new Rectangle(original.X, original.Y, original.Width, original.Height);
                // The cast truncates toward zero, so an overrun of less than one pixel yields 0
                // and nothing is trimmed.
                int overflow = (int)(sz.Width - offset);
                if (overflow > 0)
                {
                    // When lr passes this test, bounds is trimmed: on the right only if
                    // __n2c624232cdd221771294dfbb is true, otherwise on the left by moving X as
                    // well.
                    if (lr.aikp().__n4fc82b26aecb47d2868c4efb())
                    {
                        if (series.__n2c624232cdd221771294dfbb())
                        {
                            bounds.Width -= overflow;
                        }
                        else
                        {
                            bounds.X += overflow;
                            bounds.Width -= overflow;
                        }
                    }
                    else if (pass == 1 && series.__n2c624232cdd221771294dfbb())
                    {
                        // Context fields change only on the final pass, so the overflow is added
                        // once and not twice; bounds stays untouched on this path, so offset keeps
                        // its value between passes.
                        lr.aikd += overflow;
                    }
                    else if (pass == 1)
                    {
                        lr.aikb -= overflow;
                        lr.aikd += overflow;
                    }
                }
                // Example: original width 200, offset 50 and sz.Width 80 give overflow 30 and
                // width 170, so offset becomes 42.5; the last pass then gives overflow 37 and a
                // final width of 163.
                offset = bounds.Width * offset / original.Width;
            }
        }
        else
        {
            Rectangle original = BoundsHelper.abau(bounds);
            // Mirrors the horizontal loop on Height, using aikc and aike in place of aikb and
            // aikd.
            for (int pass = 2; pass > 0; pass--)
            {
                bounds = new Rectangle(original.X, original.Y, original.Width, original.Height);
                int overflow = (int)(sz.Height - offset);
                if (overflow > 0)
                {
                    if (lr.aikp().__n4fc82b26aecb47d2868c4efb())
                    {
                        if (series.__n2c624232cdd221771294dfbb())
                        {
                            // Here a true __n2c624232cdd221771294dfbb trims from the top by moving
                            // Y down, while a false one trims from the bottom only.
                            bounds.Y += overflow;
                            bounds.Height -= overflow;
                        }
                        else
                        {
                            bounds.Height -= overflow;
                        }
                    }
                    else if (pass == 1 && series.__n2c624232cdd221771294dfbb())
                    {
                        lr.aikc -= overflow;
                        lr.aike += overflow;
                    }
                    else if (pass == 1)
                    {
                        lr.aike += overflow;
                    }
                }
                offset = bounds.Height * offset / original.Height;
            }
        }
    }
}
