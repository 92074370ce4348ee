/*
 * Reserves room for an item of a given size plus spacing, either by shrinking a caller's bounds
 * rectangle or by enlarging the plot area's offset fields. ArrangeItem picks the edge from the
 * canvas docking value and the orientation, and hands docking 3 to ResolveBounds, which reserves
 * only what does not fit before the axis crossing point. The area's layout flags decide whether
 * bounds or area offsets change. Offsets are adjusted with += and -=, so repeated calls add up.
 */
using System.Drawing;

internal partial struct LayoutEngine
{
    /// <summary>
    /// Extra height for a vertical item on a category scale in an area with an inner frame. It is
    /// added to the area's offsets or subtracted from bounds.
    /// </summary>
    public static int DefaultHeight;

    /// <summary>
    /// With horizontal set, space is taken along the width; otherwise it is taken along the height.
    /// In the vertical case, a non-category scale in an area with an inner frame gets nothing
    /// reserved.
    /// </summary>
    private static void ArrangeItem(PlotArea2 area, RenderContext context, Canvas2 canvas, Size size, int spacing, ref Rectangle bounds, bool horizontal, bool rotated)
    {
        if (horizontal)
        {
            switch (canvas.Docking)
            {
                case 1:
                    // If the area's own layout is not manual but its parent's is, or the area is
                    // embedded, the area grows through its offsets. Otherwise the item is carved
                    // out of bounds. The same test recurs in each case below.
                    if (!area.GetLayout().IsManual && (area.GetParentLayout().IsManual || area.IsEmbedded()))
                    {
                        // The inner frame already covers part of the width, so only the excess is
                        // reserved. A 50 wide item with 10 spacing next to a 40 wide frame takes
                        // 20.
                        if (area.HasInnerFrame())
                        {
                            Size frame = area.GetInnerFrame().GetSize();
                            if (size.Width + spacing > frame.Width)
                            {
                                area.OffsetLeft -= size.Width + spacing - frame.Width;
                                area.OffsetWidth += size.Width + spacing - frame.Width;
                            }
                        }
                        else
                        {
                            area.OffsetLeft -= size.Width + spacing;
                            area.OffsetWidth += size.Width + spacing;
                        }
                    }
                    else if (area.HasInnerFrame())
                    {
                        Size frame = area.GetInnerFrame().GetSize();
                        if (size.Width + spacing > frame.Width)
                        {
                            bounds.X += size.Width + spacing - frame.Width;
                            bounds.Width -= size.Width + spacing - frame.Width;
                        }
                    }
                    else
                    {
                        // Moving X right and shrinking Width reserves a strip at the left edge of
                        // bounds.
                        bounds.X += size.Width + spacing;
                        bounds.Width -= size.Width + spacing;
                    }
                    break;
                case 2:
                    if (!area.GetLayout().IsManual && (area.GetParentLayout().IsManual || area.IsEmbedded()))
                    {
                        area.OffsetWidth += size.Width + spacing;
                    }
                    else
                    {
                        // Only Width shrinks here, so the strip comes off the right edge.
                        bounds.Width -= size.Width + spacing;
                    }
                    break;
                case 3:
                    // Docking 3 positions the item at the axis crossing of the canvas returned by
                    // SelectRangeTarget.
                    ResolveBounds(LabelLayout.SelectRangeTarget(canvas), ref bounds, horizontal, size, spacing);
                    break;
            }
            return;
        }

        // Setting docking to 0 makes the switch below match no case, so nothing is reserved.
        // Labels move to the low position and spacing is cleared.
        if (area.HasInnerFrame() && canvas.GetScaleKind() != ScaleKind2.Category)
        {
            canvas.Docking = 0;
            canvas.SetLabelPosition(LabelPosition4.Low);
            canvas.SetTickLabelPosition(LabelPosition4.Low);
            spacing = 0;
        }

        switch (canvas.Docking)
        {
            case 1:
                if (!area.GetLayout().IsManual && (area.GetParentLayout().IsManual || area.IsEmbedded()))
                {
                    // Besides growing the area's height, this branch moves the inner frame down by
                    // the reserved amount. The other branches leave the frame where it is.
                    area.OffsetHeight += size.Height + spacing;
                    area.GetInnerFrame().Location.Y += size.Height + spacing;
                }
                else
                {
                    bounds.Height -= size.Height + spacing;
                }
                break;
            case 2:
                if (!area.GetLayout().IsManual && (area.GetParentLayout().IsManual || area.IsEmbedded()))
                {
                    // A category scale with an inner frame adds DefaultHeight on top of the item's
                    // own height.
                    if (area.HasInnerFrame() && canvas.GetScaleKind() == ScaleKind2.Category)
                    {
                        area.OffsetTop -= size.Height + spacing;
                        area.OffsetHeight += size.Height + spacing + DefaultHeight;
                    }
                    else
                    {
                        area.OffsetTop -= size.Height + spacing;
                        area.OffsetHeight += size.Height + spacing;
                    }
                }
                else if (area.HasInnerFrame() && canvas.GetScaleKind() == ScaleKind2.Category)
                {
                    // Moving Y down and shrinking Height reserves a strip at the top of bounds.
                    bounds.Y += size.Height + spacing;
                    bounds.Height -= size.Height + spacing + DefaultHeight;
                }
                else
                {
                    bounds.Y += size.Height + spacing;
                    bounds.Height -= size.Height + spacing;
                }
                break;
            case 3:
                if (!area.GetLayout().IsManual && (area.GetParentLayout().IsManual || area.IsEmbedded()))
                {
                    // For a category scale with an inner frame, only DefaultHeight is reserved and
                    // no crossing is computed.
                    if (area.HasInnerFrame() && canvas.GetScaleKind() == ScaleKind2.Category)
                    {
                        area.OffsetHeight += DefaultHeight;
                    }
                    else
                    {
                        ResolveBounds(LabelLayout.SelectRangeTarget(canvas), ref bounds, horizontal, size, spacing);
                    }
                }
                else if (area.HasInnerFrame() && canvas.GetScaleKind() == ScaleKind2.Category)
                {
                    bounds.Height -= DefaultHeight;
                }
                else
                {
                    ResolveBounds(LabelLayout.SelectRangeTarget(canvas), ref bounds, horizontal, size, spacing);
                }
                break;
        }
    }

    /// <summary>
    /// Finds how far along the axis the crossing lies and reserves only the part of the item plus
    /// spacing that does not fit in that distance. Under manual layout the overflow is cut from
    /// bounds; otherwise it is added to the plot area offsets.
    /// </summary>
    internal static void ResolveBounds(Canvas2 canvas, ref Rectangle bounds, bool horizontal, Size size, int spacing)
    {
        Size padded = PathBounds.Clone(size);
        PlotArea2 area = canvas.GetPlotArea();
        padded.Width += spacing;
        padded.Height += spacing;
        float length = horizontal ? bounds.Width : bounds.Height;

        // On a logarithmic scale, crossing, maximum and minimum are compared in log space, so the
        // crossing lands proportionally along the drawn axis.
        double cross = canvas.IsLogarithmic() ? canvas.ToLogValue(canvas.GetCrossesAt()) : canvas.GetCrossesAt();
        double max = canvas.IsLogarithmic() ? canvas.ToLogValue(canvas.GetMaximum()) : canvas.GetMaximum();
        double min = canvas.IsLogarithmic() ? canvas.ToLogValue(canvas.GetMinimum()) : canvas.GetMinimum();

        // A maximum cross position overrides the set crossing value. The crossing is then clamped
        // into min..max.
        if (canvas.GetCrossPosition() == Alignment3.Maximum)
        {
            cross = max;
        }
        if (cross > max)
        {
            cross = max;
        }
        if (cross < min)
        {
            cross = min;
        }
        // This is the pixel distance from the axis start to the crossing. With min 0, max 100 and
        // cross 25 over a 400 pixel length, it is 100.
        float offset = (float)((cross - min) / (max - min) * length);

        if (horizontal)
        {
            Rectangle original = PathBounds.Clone(bounds);
            // Two passes let the crossing distance follow the shrunken bounds. Bounds are reset
            // from the original on each pass, so only the last pass's cut remains. Manual example:
            // item plus spacing 130 and offset 100 give overflow 30 and width 370. The offset then
            // rescales to 92.5, so the second pass cuts 37 and leaves 363.
            for (int pass = 2; pass > 0; pass--)
            {
                bounds = new Rectangle(original.X, original.Y, original.Width, original.Height);
                int overflow = (int)(padded.Width - offset);
                if (overflow > 0)
                {
                    if (area.GetLayout().IsManual)
                    {
                        if (canvas.IsReversed())
                        {
                            bounds.Width -= overflow;
                        }
                        else
                        {
                            bounds.X += overflow;
                            bounds.Width -= overflow;
                        }
                    }
                    else if (pass == 1 && canvas.IsReversed())
                    {
                        // Area offsets change only on the final pass, so a non-manual area is
                        // enlarged once while bounds and offset stay unchanged. A reversed axis
                        // grows only the width; otherwise Left moves outward as well.
                        area.OffsetWidth += overflow;
                    }
                    else if (pass == 1)
                    {
                        area.OffsetLeft -= overflow;
                        area.OffsetWidth += overflow;
                    }
                }
                // Rescales the crossing distance by how much bounds shrank; when bounds are
                // unchanged it keeps its value.
                offset = bounds.Width * offset / original.Width;
            }
        }
        else
        {
            Rectangle original = PathBounds.Clone(bounds);
            for (int pass = 2; pass > 0; pass--)
            {
                bounds = new Rectangle(original.X, original.Y, original.Width, original.Height);
                // This mirrors the horizontal loop. Manual layout cuts height from the top when
                // reversed and from the bottom otherwise. Area offsets grow on the final pass.
                int overflow = (int)(padded.Height - offset);
                if (overflow > 0)
                {
                    if (area.GetLayout().IsManual)
                    {
                        if (canvas.IsReversed())
                        {
                            bounds.Y += overflow;
                            bounds.Height -= overflow;
                        }
                        else
                        {
                            bounds.Height -= overflow;
                        }
                    }
                    else if (pass == 1 && canvas.IsReversed())
                    {
                        area.OffsetTop -= overflow;
                        area.OffsetHeight += overflow;
                    }
                    else if (pass == 1)
                    {
                        area.OffsetHeight += overflow;
                    }
                }
                // Same rescaling as the horizontal case, using heights instead of widths.
                offset = bounds.Height * offset / original.Height;
            }
        }
    }
}
