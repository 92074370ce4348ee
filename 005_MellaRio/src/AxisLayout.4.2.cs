/*
 * Static layout helpers for AxisLayout. They fall into four groups: a three-value colour
 * adjustment, sizing and orientation of shapes taken from a LayoutContext, placement of a shape's
 * rectangle (reached through ᜫ().ᜀ().fjl) against or inside a given area, and a mapping from a
 * clamped value onto a pixel span. Every placement and rotation helper calls ttt() first and then
 * inverts the caller's vertical flag when the shape's ᜑ() is Direction.ᜁ or Direction.ᜃ, so the
 * same code serves both orientations. PlaceAnchored changes the caller's bounds through ref, so
 * repeated calls stack items one after another.
 */
using System.Collections;
using System.Drawing;

internal partial struct AxisLayout
{
    private static Color QuantizeColor(Color color)
    {
        // Each colour component is wrapped in its own sprᤨ so the three can be sorted together and
        // adjusted in place.
        sprᤨ red = new sprᤨ("", color.R);
        sprᤨ green = new sprᤨ("", color.G);
        sprᤨ blue = new sprᤨ("", color.B);
        // If any of the three read-backs is zero, the colour is rebuilt from them unchanged and
        // the adjustment below is skipped.
        if (red.ᜃ() == 0 || green.ᜃ() == 0 || blue.ᜃ() == 0)
        {
            return Color.FromArgb(red.ᜃ(), green.ᜃ(), blue.ᜃ());
        }

        ArrayList channels = new ArrayList();
        channels.Add(red);
        channels.Add(green);
        channels.Add(blue);
        // ArrayList.Sort needs sprᤨ to be comparable. It reorders only the list, so red, green and
        // blue still point to the same objects and the final FromArgb keeps R, G, B in their
        // original order.
        channels.Sort();
        sprᤨ lowest = (sprᤨ)channels[0];
        sprᤨ middle = (sprᤨ)channels[1];
        sprᤨ highest = (sprᤨ)channels[2];
        // Each item's ᜁ value is set to the difference from the item at position 0, so that item
        // always gets zero.
        int baseValue = lowest.ᜃ();
        foreach (sprᤨ channel in channels)
        {
            channel.ᜁ(baseValue - channel.ᜃ());
        }

        int divisor = 42;
        int total = lowest.ᜃ() + middle.ᜃ() + highest.ᜃ();
        int weight = lowest.ᜁ() + middle.ᜁ() + highest.ᜁ();
        // With total 210, remaining is round(210 / 42) = 5.
        int remaining = RenderDefaults.RoundToInt((float)total / (float)divisor);
        // Adjustment only happens when the sum is above 30; otherwise the values come back as
        // read.
        if (total > 30)
        {
            if (highest.ᜁ() == 0)
            {
                // remaining / 3 is integer division before the ceiling, so remaining 5 gives a
                // step of 1 for all three items.
                int step = RenderDefaults.CeilingToInt(remaining / 3);
                lowest.ᜀ(lowest.ᜃ() - step);
                middle.ᜀ(middle.ᜃ() - step);
                highest.ᜀ(highest.ᜃ() - step);
            }
            else
            {
                // The first item loses 1 and that unit is taken from the budget. The middle item
                // then takes a share proportional to its ᜁ value within weight, and the last item
                // absorbs what is left, or at least 1.
                lowest.ᜀ(lowest.ᜃ() - 1);
                remaining--;
                if (middle.ᜁ() != 0)
                {
                    // For example, middle ᜁ 2, weight 4 and remaining 4 give ceil(0.5 * 4) = 2.
                    int share = RenderDefaults.CeilingToInt((float)middle.ᜁ() / (float)weight * remaining);
                    middle.ᜀ(middle.ᜃ() - share);
                    remaining -= share;
                }
                else
                {
                    middle.ᜀ(middle.ᜃ() - 1);
                    remaining--;
                }

                if (remaining > 0)
                {
                    highest.ᜀ(highest.ᜃ() - remaining);
                }
                else
                {
                    highest.ᜀ(highest.ᜃ() - 1);
                }
            }
        }

        return Color.FromArgb(red.ᜃ(), green.ᜃ(), blue.ᜃ());
    }

    internal static void ResetShapes(LayoutContext layout)
    {
        // Five shapes of the context are resized, in this order; ArrangeAllSides covers only four
        // of them and leaves out ᜯ().
        FitToSize(layout.rde());
        FitToSize(layout.rdh());
        FitToSize(layout.rdf());
        FitToSize(layout.ᜦ());
        FitToSize(layout.ᜯ());
    }

    private static void FitToSize(sprᤲ shape)
    {
        sprⱺ style = shape.ᜆ();
        // The first value is derived from the style's Size: Size 10 gives (10 - 1) / 3 + 1 = 4.
        shape.ᜀ(((int)style.ᜉ().Size - 1) / 3 + 1);
        // The second value is ᜅ() times 0.7, rounded half up. It is then kept strictly below ᜅ()
        // and no lower than 1, so a ᜅ() of 1 still ends with 1.
        shape.ᜁ((int)(shape.ᜅ() * 0.7f + 0.5f));
        if (shape.ttx() == shape.ᜅ())
        {
            shape.ᜁ(shape.ᜅ() - 1);
        }
        if (shape.ttx() < 1)
        {
            shape.ᜁ(1);
        }
    }

    internal static bool IsGroupable(spr‿ token)
    {
        // Fifteen spr‿ values return true; every other value, including any added later, returns
        // false.
        switch (token)
        {
            case spr‿.ᜆ:
            case spr‿.ᜇ:
            case spr‿.ᜈ:
            case spr‿.ᜉ:
            case spr‿.ᜊ:
            case spr‿.ᜋ:
            case spr‿.ᜣ:
            case spr‿.ᜤ:
            case spr‿.ᜥ:
            case spr‿.ᜟ:
            case spr‿.ᜠ:
            case spr‿.ᜡ:
            case spr‿.ᜪ:
            case spr‿.ᜫ:
            case spr‿.ᜬ:
                return true;
            default:
                return false;
        }
    }

    private static void RotateShape(sprᤲ shape, bool vertical)
    {
        shape.ttt();
        if (shape.ᜑ() == Direction.ᜁ || shape.ᜑ() == Direction.ᜃ)
        {
            vertical = !vertical;
        }
        // A rotation of 90 is applied only when the effective orientation is vertical and raf is
        // set.
        if (vertical && shape.ᜫ().raf)
        {
            shape.ᜫ().ᜀ(90);
        }
    }

    private static void RotateTextShape(sprᤲ shape, bool vertical)
    {
        shape.ttt();
        if (shape.ᜑ() == Direction.ᜁ || shape.ᜑ() == Direction.ᜃ)
        {
            vertical = !vertical;
        }
        // Same flow as RotateShape, but the condition and the rotation go through ᜄ() instead of
        // ᜫ().
        if (vertical && shape.ᜄ().ᜇ())
        {
            shape.ᜄ().ᜀ(90);
        }
    }

    private static void PlaceAnchored(sprᤲ shape, ref Rectangle bounds, bool vertical, Size size)
    {
        // The item's rectangle gets this size at the end. bounds shrinks by the size plus
        // ColumnWidth on the side used, leaving the rest for the next call.
        Size itemSize = new Size(size.Width, size.Height);
        shape.ttt();
        if (shape.ᜑ() == Direction.ᜁ || shape.ᜑ() == Direction.ᜃ)
        {
            vertical = !vertical;
        }

        if (vertical)
        {
            // In vertical mode ttf puts the item at the left edge and moves bounds.X past it.
            // Otherwise the item goes at the right edge and only the width shrinks. With X 0,
            // Width 100 and item width 20, the left case leaves X = 20 + ColumnWidth and Width =
            // 80 - ColumnWidth.
            if (shape.ttf)
            {
                shape.ᜫ().ᜀ().fjl.X = bounds.X;
                bounds.X += itemSize.Width + ColumnWidth;
                bounds.Width -= itemSize.Width + ColumnWidth;
            }
            else
            {
                shape.ᜫ().ᜀ().fjl.X = bounds.Right - itemSize.Width;
                bounds.Width -= itemSize.Width + ColumnWidth;
            }
        }
        else
        {
            // In horizontal mode ttf puts the item at the bottom, and the other case takes the top
            // and moves bounds.Y down.
            if (shape.ttf)
            {
                shape.ᜫ().ᜀ().fjl.Y = bounds.Bottom - itemSize.Height;
                bounds.Height -= itemSize.Height + ColumnWidth;
            }
            else
            {
                shape.ᜫ().ᜀ().fjl.Y = bounds.Y;
                bounds.Y += itemSize.Height + ColumnWidth;
                bounds.Height -= itemSize.Height + ColumnWidth;
            }
        }

        shape.ᜫ().ᜀ().fjl.Size = itemSize;
    }

    private static void SnapToEdge(sprᤲ shape, Rectangle area, bool vertical)
    {
        Size currentSize = shape.ᜫ().ᜀ().fjl.Size;
        int width = currentSize.Width;
        Size heightSource = shape.ᜫ().ᜀ().fjl.Size;
        Size itemSize = new Size(width, heightSource.Height);
        LayoutContext context = shape.ttt();
        if (shape.ᜑ() == Direction.ᜁ || shape.ᜑ() == Direction.ᜃ)
        {
            vertical = !vertical;
        }

        // The item is placed just outside area on the chosen side. When the outer rectangle from
        // ᜟ() leaves less than the item's size plus DepthLimit on that side, and the shape's flag
        // check passes, the item is pulled inside, DepthLimit from the container edge.
        if (vertical)
        {
            if (shape.ttf)
            {
                shape.ᜫ().ᜀ().fjl.X = area.X - itemSize.Width;
            }
            else
            {
                Rectangle outer = context.ᜟ();
                if (outer.Right - area.Right < itemSize.Width + DepthLimit && shape.ᜫ().ᜀ().ᜋ())
                {
                    Rectangle container = context.ᜟ();
                    shape.ᜫ().ᜀ().fjl.X = container.Right - itemSize.Width - DepthLimit;
                }
                else
                {
                    shape.ᜫ().ᜀ().fjl.X = area.Right;
                }
            }
        }
        else
        {
            if (shape.ttf)
            {
                Rectangle outer = context.ᜟ();
                if (outer.Bottom - area.Bottom < itemSize.Height + DepthLimit && shape.ᜫ().ᜀ().__ndaa8f60f065c43639695d66b())
                {
                    Rectangle container = context.ᜟ();
                    shape.ᜫ().ᜀ().fjl.Y = container.Bottom - itemSize.Height - DepthLimit;
                }
                else
                {
                    shape.ᜫ().ᜀ().fjl.Y = area.Bottom;
                }
            }
            else
            {
                // At the top, the lack of room is measured from area.Y alone, and the item then
                // moves to Y = DepthLimit.
                if (area.Y < itemSize.Height + DepthLimit && shape.ᜫ().ᜀ().__ndaa8f60f065c43639695d66b())
                {
                    shape.ᜫ().ᜀ().fjl.Y = DepthLimit;
                }
                else
                {
                    shape.ᜫ().ᜀ().fjl.Y = area.Y - itemSize.Height;
                }
            }
        }

        // Final clamp keeps the rectangle within 0 to ᜢ() horizontally and 0 to
        // __n353581f5e56762bc03effb33() vertically. The right-edge case calls ᜃ rather than
        // setting X directly.
        if (shape.ᜫ().ᜀ().fjl.X < 0)
        {
            shape.ᜫ().ᜀ().fjl.X = 0;
        }
        else if (shape.ᜫ().ᜀ().fjl.Right > context.ᜢ())
        {
            shape.ᜫ().ᜀ().ᜃ(context.ᜢ() - shape.ᜫ().ᜀ().fjl.Width);
        }

        if (shape.ᜫ().ᜀ().fjl.Y < 0)
        {
            shape.ᜫ().ᜀ().fjl.Y = 0;
        }
        else if (shape.ᜫ().ᜀ().fjl.Bottom > context.__n353581f5e56762bc03effb33())
        {
            shape.ᜫ().ᜀ().fjl.Y = context.__n353581f5e56762bc03effb33() - shape.ᜫ().ᜀ().fjl.Height;
        }
    }

    private static void PositionWithin(sprᤲ shape, bool vertical, Rectangle area)
    {
        shape.ttt();
        if (shape.ᜑ() == Direction.ᜁ || shape.ᜑ() == Direction.ᜃ)
        {
            vertical = !vertical;
        }

        if (vertical)
        {
            // Centres the item across the area. With area Y 10 and Height 50, an item of height 20
            // gets Y 25. An item of height 70 would get Y 0, so the check below pins it to 10 and
            // it overflows only past the far edge.
            shape.ᜫ().ᜀ().fjl.Y = area.Y + (area.Height - shape.ᜫ().ᜀ().fjl.Height) / 2;
            if (shape.ᜫ().ᜀ().fjl.Y < area.Y)
            {
                shape.ᜫ().ᜀ().fjl.Y = area.Y;
            }
        }
        else
        {
            shape.ᜫ().ᜀ().fjl.X = area.X + (area.Width - shape.ᜫ().ᜀ().fjl.Width) / 2;
            if (shape.ᜫ().ᜀ().fjl.X < area.X)
            {
                shape.ᜫ().ᜀ().fjl.X = area.X;
            }
        }
    }

    private static void ArrangeAllSides(LayoutContext layout)
    {
        ApplyBorderStyle(layout.rde());
        ApplyBorderStyle(layout.rdf());
        ApplyBorderStyle(layout.rdh());
        ApplyBorderStyle(layout.ᜦ());
    }

    private static void ApplyBorderStyle(sprᤲ shape)
    {
        // sprỨ.ᜁ and sprỨ.ᜂ map to AlignmentMode.ᜀ or ᜁ, and sprỨ.ᜀ and sprỨ.ᜃ map to ᜃ or ᜂ,
        // depending on ttf. Any other ᜇ() value leaves the alignment untouched.
        if (shape.ᜇ() == sprỨ.ᜁ)
        {
            if (shape.ttf)
            {
                shape.ᜀ(AlignmentMode.ᜀ);
            }
            else
            {
                shape.ᜀ(AlignmentMode.ᜁ);
            }
        }

        if (shape.ᜇ() == sprỨ.ᜂ)
        {
            if (shape.ttf)
            {
                shape.ᜀ(AlignmentMode.ᜀ);
            }
            else
            {
                shape.ᜀ(AlignmentMode.ᜁ);
            }
        }

        if (shape.ᜇ() == sprỨ.ᜀ)
        {
            if (shape.ttf)
            {
                shape.ᜀ(AlignmentMode.ᜃ);
            }
            else
            {
                shape.ᜀ(AlignmentMode.ᜂ);
            }
        }

        if (shape.ᜇ() == sprỨ.ᜃ)
        {
            if (shape.ttf)
            {
                shape.ᜀ(AlignmentMode.ᜃ);
            }
            else
            {
                shape.ᜀ(AlignmentMode.ᜂ);
            }
        }
    }

    internal static float InterpolateValue(sprᤲ shape, int offset, int length, bool reversed)
    {
        float result = 0f;
        bool ascending;
        // reversed inverts the direction reported by ᜐ(), so the same shape can be mapped from
        // either end.
        if (reversed)
        {
            ascending = !shape.ᜐ();
        }
        else
        {
            ascending = shape.ᜐ();
        }

        double value;
        // When ᜍ() holds, the value and both bounds are passed through ᜅ before clamping, and the
        // clamped result is converted back with ᜂ.
        if (shape.ᜍ())
        {
            value = shape.ᜅ(shape.__nf49f21b85715087a7275ff65());
        }
        else
        {
            value = shape.__nf49f21b85715087a7275ff65();
        }

        double maximum;
        if (shape.ᜍ())
        {
            maximum = shape.ᜅ(shape.__n353581f5e56762bc03effb33());
        }
        else
        {
            maximum = shape.__n353581f5e56762bc03effb33();
        }

        double minimum;
        if (shape.ᜍ())
        {
            minimum = shape.ᜅ(shape.__n9ba8e90e2376b82eff7294a5());
        }
        else
        {
            minimum = shape.__n9ba8e90e2376b82eff7294a5();
        }

        // ContentKind2.ᜁ forces the value to the maximum. After that the value is clamped into
        // [minimum, maximum].
        if (shape.ᜃ() == ContentKind2.ᜁ)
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

        sprᤲ target = shape;
        double stored;
        if (shape.ᜍ())
        {
            stored = shape.ᜂ(value);
        }
        else
        {
            stored = value;
        }
        // The clamped value, in the shape's own form, is passed to ᜄ before the pixel position is
        // worked out.
        target.ᜄ(stored);

        if (ascending)
        {
            // Linear mapping: minimum 0, maximum 100, value 25, offset 10 and length 200 give 60
            // ascending. The descending branch measures from the maximum and gives 160.
            result = (float)(offset + (value - minimum) / (maximum - minimum) * length);
        }
        else
        {
            result = (float)(offset + (maximum - value) / (maximum - minimum) * length);
        }
        return result;
    }
}
