/*
 * Adjusts a color's channels and lays out chart items: ArrangeAll and DockAll walk fixed sets of
 * items on a DataSeriesSource, PlaceDockedItem reserves room for an item's rectangle by shrinking
 * an area passed by ref, and LayoutItemInArea and CenterItemInArea place that rectangle beside or
 * across an area and clamp it. Each placement routine inverts its horizontal flag when the item's
 * edge is EdgeKind.ᜁ or ᜃ. The static fields FirstCount and ExtraSpacing are margins shared by
 * these routines and are zero unless assigned. InterpolateValue maps an axis value linearly onto a
 * pixel span.
 */
using System.Collections;
using System.Drawing;

internal partial struct ChartLayoutHelper
{
    #region Fields
    /// <summary>
    /// Margin kept between a label and the source bounds when LayoutItemInArea pulls a label back
    /// inside them.
    /// </summary>
    public static int FirstCount;
    /// <summary>
    /// Gap added after each slot that PlaceDockedItem cuts from the area.
    /// </summary>
    public static int ExtraSpacing;
    #endregion

    #region Methods

    private static Color BalanceColor(Color color)
    {
        sprᤫ red = new sprᤫ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), color.R);
        sprᤫ green = new sprᤫ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), color.G);
        sprᤫ blue = new sprᤫ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), color.B);
        // If any channel's ᜃ() is zero, the color is rebuilt from the three channels unchanged.
        if (red.ᜃ() == 0 || green.ᜃ() == 0 || blue.ᜃ() == 0)
        {
            return Color.FromArgb(red.ᜃ(), green.ᜃ(), blue.ᜃ());
        }

        ArrayList channels = new ArrayList();
        channels.Add(red);
        channels.Add(green);
        channels.Add(blue);
        // ArrayList.Sort uses the default comparer, so sprᤫ must be comparable with itself; the
        // three locals below take the sorted positions 0, 1 and 2.
        channels.Sort();
        sprᤫ lowest = (sprᤫ)channels[0];
        sprᤫ middle = (sprᤫ)channels[1];
        sprᤫ highest = (sprᤫ)channels[2];
        int baseValue = lowest.ᜃ();
        foreach (sprᤫ channel in channels)
        {
            // Each channel stores, through ᜁ, the difference between baseValue and its own ᜃ(), so
            // the first sorted channel stores zero.
            channel.ᜁ(baseValue - channel.ᜃ());
        }

        int total = lowest.ᜃ() + middle.ᜃ() + highest.ᜃ();
        int offsetSum = lowest.ᜁ() + middle.ᜁ() + highest.ᜁ();
        // The reduction grows with the sum of the three channels, at one step per 42 of total
        // before MathHelper.ᜃ is applied.
        int reduction = MathHelper.ᜃ((float)total / 42f);
        // Sums of 30 or less keep the channels as they are.
        if (total > 30)
        {
            if (highest.ᜁ() == 0)
            {
                // With a zero stored difference on the last sorted channel, all three lose the
                // same share of a third of the reduction.
                int share = MathHelper.ᜅ(reduction / 3);
                lowest.ᜀ(lowest.ᜃ() - share);
                middle.ᜀ(middle.ᜃ() - share);
                highest.ᜀ(highest.ᜃ() - share);
            }
            else
            {
                // Otherwise the first sorted channel gives up 1, the middle gives up 1 or a share
                // of the reduction weighted by its difference over offsetSum, and the last takes
                // whatever remains, or 1 if nothing remains.
                lowest.ᜀ(lowest.ᜃ() - 1);
                reduction--;
                if (middle.ᜁ() == 0)
                {
                    middle.ᜀ(middle.ᜃ() - 1);
                    reduction--;
                }
                else
                {
                    int part = MathHelper.ᜅ((float)middle.ᜁ() / (float)offsetSum * reduction);
                    middle.ᜀ(middle.ᜃ() - part);
                    reduction -= part;
                }

                if (reduction > 0)
                {
                    highest.ᜀ(highest.ᜃ() - reduction);
                }
                else
                {
                    highest.ᜀ(highest.ᜃ() - 1);
                }
            }
        }
        return Color.FromArgb(red.ᜃ(), green.ᜃ(), blue.ᜃ());
    }

    internal static void ArrangeAll(DataSeriesSource source)
    {
        ArrangeItem(source.rbs());
        ArrangeItem(source.rbv());
        ArrangeItem(source.rbt());
        ArrangeItem(source.ᜦ());
        ArrangeItem(source.ᜯ());
    }

    private static void ArrangeItem(sprᤵ item)
    {
        sprⱸ font = item.ᜆ();
        // Integer arithmetic: a font size of 10 gives (9)/3+1 = 4, and size 1 gives 1.
        item.ᜀ(((int)font.ᜉ().Size - 1) / 3 + 1);
        // Adding 0.5 before truncation rounds 70% of ᜅ() to the nearest integer for non-negative
        // values, e.g. 4 gives 3.3 and so 3.
        item.ᜁ((int)(item.ᜅ() * 0.7f + 0.5f));
        // The two checks keep the stored value one below ᜅ() when they match, and never below 1.
        if (item.tsl() == item.ᜅ())
        {
            item.ᜁ(item.ᜅ() - 1);
        }
        if (item.tsl() < 1)
        {
            item.ᜁ(1);
        }
    }

    internal static bool IsSpecialKind2(TokenKind kind)
    {
        // Fifteen distinct kinds return true, six named ranges plus numeric values 24 to 26 and 53
        // to 55.
        switch (kind)
        {
            case TokenKind.ᜆ:
            case TokenKind.ᜇ:
            case TokenKind.ᜈ:
            case TokenKind.ᜉ:
            case TokenKind.ᜊ:
            case TokenKind.ᜋ:
            case (TokenKind)24:
            case (TokenKind)25:
            case (TokenKind)26:
            case TokenKind.ᜟ:
            case TokenKind.ᜠ:
            case TokenKind.ᜡ:
            case (TokenKind)53:
            case (TokenKind)54:
            case (TokenKind)55:
                return true;
            default:
                return false;
        }
    }

    private static void RotateItemNinety(sprᤵ item, bool horizontal)
    {
        item.tsh();
        if (item.ᜑ() == EdgeKind.ᜁ || item.ᜑ() == EdgeKind.ᜃ)
        {
            horizontal = !horizontal;
        }
        // The 90 is passed only when the effective orientation is horizontal and item.ᜫ().qyt is
        // true.
        if (horizontal && item.ᜫ().qyt)
        {
            item.ᜫ().ᜀ(90);
        }
    }

    private static void RotateItemNinetyAlt(sprᤵ item, bool horizontal)
    {
        item.tsh();
        if (item.ᜑ() == EdgeKind.ᜁ || item.ᜑ() == EdgeKind.ᜃ)
        {
            horizontal = !horizontal;
        }
        // Same as RotateItemNinety but tests and updates item.ᜄ() instead of item.ᜫ().
        if (horizontal && item.ᜄ().ᜇ())
        {
            item.ᜄ().ᜀ(90);
        }
    }

    private static void PlaceDockedItem(sprᤵ item, ref Rectangle area, bool horizontal, Size itemSize)
    {
        Size size = new Size(itemSize.Width, itemSize.Height);
        item.tsh();
        if (item.ᜑ() == EdgeKind.ᜁ || item.ᜑ() == EdgeKind.ᜃ)
        {
            horizontal = !horizontal;
        }

        var label = item.ᜫ().ᜀ();
        // With area X 0, width 500, item width 80 and ExtraSpacing 5: when trs is set the label
        // goes at X 0 and area becomes X 85, width 415; otherwise the label goes at X 420 and only
        // the width shrinks to 415.
        if (horizontal)
        {
            if (item.trs)
            {
                label.fic.X = area.X;
                area.X += size.Width + ExtraSpacing;
                area.Width -= size.Width + ExtraSpacing;
            }
            else
            {
                label.fic.X = area.Right - size.Width;
                area.Width -= size.Width + ExtraSpacing;
            }
        }
        else
        {
            // In the vertical case trs takes the slot from the bottom and leaves area.Y alone;
            // otherwise the slot comes off the top.
            if (item.trs)
            {
                label.fic.Y = area.Bottom - size.Height;
                area.Height -= size.Height + ExtraSpacing;
            }
            else
            {
                label.fic.Y = area.Y;
                area.Y += size.Height + ExtraSpacing;
                area.Height -= size.Height + ExtraSpacing;
            }
        }
        label.fic.Size = size;
    }

    private static void LayoutItemInArea(sprᤵ item, Rectangle area, bool horizontal)
    {
        var label = item.ᜫ().ᜀ();
        Size size = new Size(label.fic.Size.Width, label.fic.Size.Height);
        DataSeriesSource source = item.tsh();
        if (item.ᜑ() == EdgeKind.ᜁ || item.ᜑ() == EdgeKind.ᜃ)
        {
            horizontal = !horizontal;
        }

        // The label is put just outside the area; on the far side it falls back to inside the
        // source's ᜟ() bounds when room is short and the label's check returns true.
        if (horizontal)
        {
            if (item.trs)
            {
                label.fic.X = area.X - size.Width;
            }
            else if (source.ᜟ().Right - area.Right >= size.Width + FirstCount || !label.ᜋ())
            {
                // With ᜟ().Right 600, area.Right 550, width 80 and FirstCount 5, the gap 50 is
                // below 85, so if label.ᜋ() is true the else branch puts X at 515.
                label.fic.X = area.Right;
            }
            else
            {
                label.fic.X = source.ᜟ().Right - size.Width - FirstCount;
            }
        }
        else
        {
            if (item.trs)
            {
                if (source.ᜟ().Bottom - area.Bottom >= size.Height + FirstCount || !label.__ndaa8f60f065c43639695d66b())
                {
                    label.fic.Y = area.Bottom;
                }
                else
                {
                    label.fic.Y = source.ᜟ().Bottom - size.Height - FirstCount;
                }
            }
            else
            {
                if (area.Y >= size.Height + FirstCount || !label.__ndaa8f60f065c43639695d66b())
                {
                    label.fic.Y = area.Y - size.Height;
                }
                else
                {
                    label.fic.Y = FirstCount;
                }
            }
        }

        // Final clamps keep the label at or above zero and within source.ᜢ() across and
        // source.__n353581f5e56762bc03effb33() down.
        if (label.fic.X < 0)
        {
            label.fic.X = 0;
        }
        else if (label.fic.Right > source.ᜢ())
        {
            label.ᜃ(source.ᜢ() - label.fic.Width);
        }

        if (label.fic.Y < 0)
        {
            label.fic.Y = 0;
        }
        else if (label.fic.Bottom > source.__n353581f5e56762bc03effb33())
        {
            label.fic.Y = source.__n353581f5e56762bc03effb33() - label.fic.Height;
        }
    }

    private static void CenterItemInArea(sprᤵ item, bool horizontal, Rectangle area)
    {
        item.tsh();
        if (item.ᜑ() == EdgeKind.ᜁ || item.ᜑ() == EdgeKind.ᜃ)
        {
            horizontal = !horizontal;
        }

        var label = item.ᜫ().ᜀ();
        if (horizontal)
        {
            // Centering on the other axis; a label taller than the area gives a negative half,
            // e.g. area Y 100 height 40 and label height 60 give 90, which the check raises to
            // 100.
            label.fic.Y = area.Y + (area.Height - label.fic.Height) / 2;
            if (label.fic.Y < area.Y)
            {
                label.fic.Y = area.Y;
            }
        }
        else
        {
            label.fic.X = area.X + (area.Width - label.fic.Width) / 2;
            if (label.fic.X < area.X)
            {
                label.fic.X = area.X;
            }
        }
    }

    /// <summary>
    /// Four items get anchors here, while ArrangeAll also covers ᜯ().
    /// </summary>
    private static void DockAll(DataSeriesSource source)
    {
        DockItem(source.rbs());
        DockItem(source.rbt());
        DockItem(source.rbv());
        DockItem(source.ᜦ());
    }

    private static void DockItem(sprᤵ item)
    {
        // ᜁ and ᜂ share one anchor pair and 0 and ᜃ share another; trs picks which of the pair is
        // set.
        if (item.ᜇ() == sprỪ.ᜁ)
        {
            item.ᜀ(item.trs ? AnchorMode.ᜀ : AnchorMode.ᜁ);
        }
        if (item.ᜇ() == sprỪ.ᜂ)
        {
            item.ᜀ(item.trs ? AnchorMode.ᜀ : AnchorMode.ᜁ);
        }
        if (item.ᜇ() == 0)
        {
            item.ᜀ(item.trs ? AnchorMode.ᜃ : AnchorMode.ᜂ);
        }
        if (item.ᜇ() == sprỪ.ᜃ)
        {
            item.ᜀ(item.trs ? AnchorMode.ᜃ : AnchorMode.ᜂ);
        }
    }

    internal static float InterpolateValue(sprᤵ axis, int start, int length, bool inverted)
    {
        float result = 0f;
        // inverted swaps the direction that ᜐ() reports.
        bool ascending = inverted ? !axis.ᜐ() : axis.ᜐ();
        // When ᜍ() is true, value, max and min all go through ᜅ() first, so the mapping is linear
        // in that transformed scale.
        double value = axis.ᜍ() ? axis.ᜅ(axis.__nf49f21b85715087a7275ff65()) : axis.__nf49f21b85715087a7275ff65();
        double max = axis.ᜍ() ? axis.ᜅ(axis.__n353581f5e56762bc03effb33()) : axis.__n353581f5e56762bc03effb33();
        double min = axis.ᜍ() ? axis.ᜅ(axis.__n9ba8e90e2376b82eff7294a5()) : axis.__n9ba8e90e2376b82eff7294a5();
        // A Fixed axis always maps to max.
        if (axis.ᜃ() == ValueType.Fixed)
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

        // The clamped value is written back, passed through ᜂ() when ᜍ() is true.
        axis.ᜄ(axis.ᜍ() ? axis.ᜂ(value) : value);
        if (ascending)
        {
            // With min 0, max 100, value 25, start 10 and length 200 this gives 60, and the
            // descending branch gives 160; when max equals min the double division gives NaN.
            result = (float)(start + (value - min) / (max - min) * length);
        }
        else
        {
            result = (float)(start + (max - value) / (max - min) * length);
        }
        return result;
    }
    #endregion
}
