/*
 * Reserves room for a docked chart item by shrinking a layout rectangle or by shifting the rbl,
 * rbn, rbm and rbo fields of a DataSeriesSource. LayoutDockedRegion works on widths when before is
 * true and on heights when it is false, then picks a case from item.trr. Cases 1 and 2 take off
 * the item size plus spacing. Case 3 calls LayoutRemainder, which only takes the part of the item
 * that does not fit before the axis crossing point. The static ExtraSpacing value is shared by
 * every call.
 */
using System.Drawing;

internal partial struct ChartLayoutHelper
{
    /// <summary>
    /// Extra height taken in the height path, cases 2 and 3, when source.ᜠ() is true and the item's
    /// StorageMode is Hidden; in case 3 it replaces the item size entirely.
    /// </summary>
    public static int ExtraSpacing;

    /// <summary>
    /// The before flag also goes to LayoutRemainder as its horizontal flag, so one flag chooses
    /// between the width and height paths in both methods.
    /// </summary>
    private static void LayoutDockedRegion(DataSeriesSource source, RenderContext2 context, sprᤵ item, Size size, int spacing, ref Rectangle bounds, bool before, bool secondary)
    {
        if (before)
        {
            switch (item.trr)
            {
                case 0:
                    return;
                case 1:
                {
                    // When this holds, the space is taken from the source's margin fields and
                    // bounds is left unchanged; otherwise bounds itself shrinks.
                    bool detached = !source.ᝄ().ᜢ() && (source.GetPlotArea().ᜋ() || source.IsAutoLayout());
                    if (detached)
                    {
                        // With source.ᜠ() true, only the part beyond the limit width is taken:
                        // size.Width 50, spacing 10 and limit 40 move the margins by 20, while a
                        // total of 40 or less moves nothing.
                        if (source.ᜠ())
                        {
                            Size limit = source.ᜈ().ᜆ();
                            if (size.Width + spacing > limit.Width)
                            {
                                source.rbl -= size.Width + spacing - limit.Width;
                                source.rbn += size.Width + spacing - limit.Width;
                            }
                        }
                        else
                        {
                            source.rbl -= size.Width + spacing;
                            source.rbn += size.Width + spacing;
                        }
                    }
                    else if (source.ᜠ())
                    {
                        Size limit = source.ᜈ().ᜆ();
                        if (size.Width + spacing > limit.Width)
                        {
                            bounds.X += size.Width + spacing - limit.Width;
                            bounds.Width -= size.Width + spacing - limit.Width;
                        }
                    }
                    else
                    {
                        // X and Width change by the same amount, so the right edge stays put and
                        // the left edge moves in.
                        bounds.X += size.Width + spacing;
                        bounds.Width -= size.Width + spacing;
                    }
                    return;
                }
                case 2:
                {
                    bool detached = !source.ᝄ().ᜢ() && (source.GetPlotArea().ᜋ() || source.IsAutoLayout());
                    if (detached)
                    {
                        source.rbn += size.Width + spacing;
                    }
                    else
                    {
                        // Only Width shrinks, so the left edge stays and the right edge moves in.
                        bounds.Width -= size.Width + spacing;
                    }
                    return;
                }
                case 3:
                    LayoutRemainder(FormatHelper.ᜀ(item), ref bounds, before, size, spacing);
                    return;
                default:
                    return;
            }
        }

        // Once source.ᜠ() is true, any item not Hidden is rewritten: trr becomes 0 and both
        // colours are cleared. The switch below then returns at case 0, and later calls on the
        // same item do too.
        if (source.ᜠ() && item.ᜉ() != StorageMode.Hidden)
        {
            item.trr = 0;
            item.ᜁ(ColorKind2.Empty2);
            item.ᜀ(ColorKind2.Empty2);
            spacing = 0;
        }

        switch (item.trr)
        {
            case 0:
                return;
            case 1:
            {
                bool detached = !source.ᝄ().ᜢ() && (source.GetPlotArea().ᜋ() || source.IsAutoLayout());
                if (detached)
                {
                    // The space is added both to rbo and to the Y of source.ᜈ().wgz.
                    source.rbo += size.Height + spacing;
                    source.ᜈ().wgz.Y += size.Height + spacing;
                }
                else
                {
                    // Only Height shrinks, so the top edge stays fixed.
                    bounds.Height -= size.Height + spacing;
                }
                return;
            }
            case 2:
            {
                bool detached = !source.ᝄ().ᜢ() && (source.GetPlotArea().ᜋ() || source.IsAutoLayout());
                // This can only be true for an item that is Hidden, because any other item with
                // source.ᜠ() true was reset to case 0 above.
                bool hidden = source.ᜠ() && item.ᜉ() == StorageMode.Hidden;
                if (detached)
                {
                    source.rbm -= size.Height + spacing;
                    if (hidden)
                    {
                        source.rbo += size.Height + spacing + ExtraSpacing;
                    }
                    else
                    {
                        source.rbo += size.Height + spacing;
                    }
                }
                else
                {
                    // Y moves down by the taken amount and Height shrinks by the same amount, or
                    // by ExtraSpacing more when hidden. The bottom edge therefore stays fixed or
                    // rises by ExtraSpacing.
                    bounds.Y += size.Height + spacing;
                    if (hidden)
                    {
                        bounds.Height -= size.Height + spacing + ExtraSpacing;
                    }
                    else
                    {
                        bounds.Height -= size.Height + spacing;
                    }
                }
                return;
            }
            case 3:
            {
                bool detached = !source.ᝄ().ᜢ() && (source.GetPlotArea().ᜋ() || source.IsAutoLayout());
                bool hidden = source.ᜠ() && item.ᜉ() == StorageMode.Hidden;
                if (detached)
                {
                    // A hidden item reserves only ExtraSpacing here and never reaches
                    // LayoutRemainder.
                    if (hidden)
                    {
                        source.rbo += ExtraSpacing;
                    }
                    else
                    {
                        LayoutRemainder(FormatHelper.ᜀ(item), ref bounds, before, size, spacing);
                    }
                }
                else if (hidden)
                {
                    bounds.Height -= ExtraSpacing;
                }
                else
                {
                    LayoutRemainder(FormatHelper.ᜀ(item), ref bounds, before, size, spacing);
                }
                return;
            }
            default:
                return;
        }
    }

    /// <summary>
    /// Finds how far along the extent the axis crossing value sits. Any part of the padded item
    /// that does not fit in that distance is taken from bounds or from the source margins.
    /// </summary>
    internal static void LayoutRemainder(sprᤵ axis, ref Rectangle bounds, bool horizontal, Size size, int spacing)
    {
        Size paddedSize = sprự.ᜁ(size);
        DataSeriesSource source = axis.tsh();
        // Spacing is added to both dimensions, though each path reads only one of them.
        paddedSize.Width += spacing;
        paddedSize.Height += spacing;

        float extent = bounds.Height;
        if (horizontal)
        {
            extent = bounds.Width;
        }

        // When axis.ᜍ() is true, the crossing value, maximum and minimum all pass through axis.ᜅ,
        // so they are compared on the same scale.
        double value = axis.ᜍ() ? axis.ᜅ(axis.GetCrossesAt()) : axis.GetCrossesAt();
        double maximum = axis.ᜍ() ? axis.ᜅ(axis.GetMaximum()) : axis.GetMaximum();
        double minimum = axis.ᜍ() ? axis.ᜅ(axis.GetMinimum()) : axis.GetMinimum();

        // A Fixed value type places the crossing at the maximum. After that the value is clamped
        // into the minimum to maximum range.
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

        // Example: minimum 0, maximum 100, value 25 and extent 400 give an offset of 100.
        float offset = (float)((value - minimum) / (maximum - minimum) * extent);

        if (horizontal)
        {
            int passes = 2;
            Rectangle original = sprự.ᜁ(bounds);
            var originalRbl = source.rbl;
            var originalRbn = source.rbn;
            // Each pass rebuilds bounds and the source margins from the copies taken before the
            // loop, so shrinks never pile up across passes. Only the offset carries over, rescaled
            // to the width the last pass left behind.
            while (passes > 0)
            {
                bounds = new Rectangle(original.X, original.Y, original.Width, original.Height);
                source.rbl = originalRbl;
                source.rbn = originalRbn;
                // The overflow is truncated to int. A padded width of 60 with offset 100 gives
                // -40, so nothing changes; with offset 40 it gives 20.
                int overflow = (int)(paddedSize.Width - offset);
                if (overflow > 0)
                {
                    // When source.ᝄ().ᜢ() is true, bounds shrinks. Otherwise the margins move,
                    // which is the reverse of the detached test used by LayoutDockedRegion.
                    if (source.ᝄ().ᜢ())
                    {
                        // When axis.ᜐ() is true, the right side shrinks and X stays; otherwise X
                        // moves right and the right edge stays.
                        if (axis.ᜐ())
                        {
                            bounds.Width -= overflow;
                        }
                        else
                        {
                            bounds.X += overflow;
                            bounds.Width -= overflow;
                        }
                    }
                    else if (axis.ᜐ())
                    {
                        source.rbn += overflow;
                    }
                    else
                    {
                        source.rbl -= overflow;
                        source.rbn += overflow;
                    }
                }
                // Example: original width 400, overflow 20 and offset 40 leave width 380, so the
                // offset becomes 38. The second pass then measures an overflow of 22 against the
                // restored original.
                offset = bounds.Width * offset / original.Width;
                passes--;
            }
        }
        else
        {
            // Mirrors the horizontal path with heights and the rbm and rbo fields.
            int passes = 2;
            Rectangle original = sprự.ᜁ(bounds);
            var originalRbm = source.rbm;
            var originalRbo = source.rbo;
            while (passes > 0)
            {
                bounds = new Rectangle(original.X, original.Y, original.Width, original.Height);
                source.rbm = originalRbm;
                source.rbo = originalRbo;
                int overflow = (int)(paddedSize.Height - offset);
                if (overflow > 0)
                {
                    if (source.ᝄ().ᜢ())
                    {
                        // When axis.ᜐ() is true, Y moves down and the bottom stays; otherwise only
                        // Height shrinks and the top stays.
                        if (axis.ᜐ())
                        {
                            bounds.Y += overflow;
                            bounds.Height -= overflow;
                        }
                        else
                        {
                            bounds.Height -= overflow;
                        }
                    }
                    else if (axis.ᜐ())
                    {
                        source.rbm -= overflow;
                        source.rbo += overflow;
                    }
                    else
                    {
                        source.rbo += overflow;
                    }
                }
                // Rescaled the same way as the width, using the height left by this pass.
                offset = bounds.Height * offset / original.Height;
                passes--;
            }
        }
    }
}
