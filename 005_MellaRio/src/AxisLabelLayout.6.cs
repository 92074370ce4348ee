internal partial struct AxisLabelLayout
{
    /// <summary>
    /// Extra height reserved, beyond the label size and gap, when the legend overlays the plot and
    /// the axis label position is None. Being a static field it is shared by every layout, and it
    /// stays 0 until something assigns it.
    /// </summary>
    public static int ItemSpacing;

    /// <summary>
    /// Reserves room for one axis's labels. It either shrinks the plot rectangle passed by
    /// reference or grows the model's extra width or height and moves its left or top offset. The
    /// model is used when the plot layout is automatic and the chart layout is manual or the plot
    /// area is fixed. LabelPlacement picks the side: 0 reserves nothing, 1 and 2 take space from
    /// opposite edges, and 3 places labels at the crossing point through ArrangeItems.
    /// </summary>
    static void ArrangeSection(ChartModel model, RenderContext2 context, AxisScale axis, System.Drawing.Size size, int gap, ref System.Drawing.Rectangle area, bool vertical, bool secondary)
    {
        if (vertical)
        {
            switch (axis.LabelPlacement)
            {
                case 0:
                    return;
                case 1:
                    {
                        // Case 1 takes space from the left edge. The area moves right, or
                        // LeftOffset moves left while ExtraWidth grows by the same amount, so the
                        // right edge stays put.
                        bool useMargins = !model.GetPlotLayout().IsManual() && (model.GetChartLayout().IsManual() || model.HasFixedPlotArea());
                        int extent = size.Width + gap;
                        if (useMargins)
                        {
                            // With an overlay legend only the part of the label span wider than
                            // the legend is reserved. For example, a label 40 wide with gap 6
                            // gives extent 46, and a legend 30 wide leaves 16 to reserve. A label
                            // no wider than the legend reserves nothing.
                            if (model.IsLegendOverlay())
                            {
                                System.Drawing.Size legendSize = model.GetLegend().GetSize();
                                if (extent > legendSize.Width)
                                {
                                    model.LeftOffset -= extent - legendSize.Width;
                                    model.ExtraWidth += extent - legendSize.Width;
                                }
                            }
                            else
                            {
                                model.LeftOffset -= extent;
                                model.ExtraWidth += extent;
                            }
                        }
                        else if (model.IsLegendOverlay())
                        {
                            System.Drawing.Size legendSize = model.GetLegend().GetSize();
                            if (extent > legendSize.Width)
                            {
                                area.X += extent - legendSize.Width;
                                area.Width -= extent - legendSize.Width;
                            }
                        }
                        else
                        {
                            area.X += extent;
                            area.Width -= extent;
                        }
                        return;
                    }
                case 2:
                    {
                        // Case 2 takes space from the right edge, so only the width or extra width
                        // changes and the left position stays.
                        bool useMargins = !model.GetPlotLayout().IsManual() && (model.GetChartLayout().IsManual() || model.HasFixedPlotArea());
                        if (useMargins)
                        {
                            model.ExtraWidth += size.Width + gap;
                        }
                        else
                        {
                            area.Width -= size.Width + gap;
                        }
                        return;
                    }
                case 3:
                    ArrangeItems(LabelLayout2.ResolveOwnerCell(axis), ref area, vertical, size, gap);
                    return;
                default:
                    return;
            }
        }

        // When the legend overlays the plot and the labels have a position, placement is forced to
        // 0 and the tick marks are cleared. The switch below then returns at case 0 and reserves
        // no room. This rewrites the axis itself, so later calls also see placement 0.
        if (model.IsLegendOverlay() && axis.GetLabelPosition() != LabelPosition2.None)
        {
            axis.LabelPlacement = 0;
            axis.SetMajorTickStyle(BorderStyle8.None);
            axis.SetMinorTickStyle(BorderStyle8.None);
            gap = 0;
        }

        switch (axis.LabelPlacement)
        {
            case 0:
                return;
            case 1:
                {
                    // Case 1 reserves at the bottom: the height shrinks without moving Y. In
                    // margin mode the legend bounds move down by the same amount added to
                    // ExtraHeight.
                    bool useMargins = !model.GetPlotLayout().IsManual() && (model.GetChartLayout().IsManual() || model.HasFixedPlotArea());
                    if (useMargins)
                    {
                        model.ExtraHeight += size.Height + gap;
                        model.GetLegend().Bounds.Y += size.Height + gap;
                    }
                    else
                    {
                        area.Height -= size.Height + gap;
                    }
                    return;
                }
            case 2:
                {
                    bool useMargins = !model.GetPlotLayout().IsManual() && (model.GetChartLayout().IsManual() || model.HasFixedPlotArea());
                    // labelsHidden can be true here only when the label position is None, because
                    // an overlay with any other position was turned into placement 0 above. When
                    // it is true, ItemSpacing is added to the reserved height.
                    bool labelsHidden = model.IsLegendOverlay() && axis.GetLabelPosition() == LabelPosition2.None;
                    if (useMargins)
                    {
                        // Case 2 reserves at the top: TopOffset moves up, or area.Y moves down, by
                        // the label height plus gap.
                        model.TopOffset -= size.Height + gap;
                        if (labelsHidden)
                        {
                            model.ExtraHeight += size.Height + gap + ItemSpacing;
                        }
                        else
                        {
                            model.ExtraHeight += size.Height + gap;
                        }
                    }
                    else
                    {
                        area.Y += size.Height + gap;
                        if (labelsHidden)
                        {
                            area.Height -= size.Height + gap + ItemSpacing;
                        }
                        else
                        {
                            area.Height -= size.Height + gap;
                        }
                    }
                    return;
                }
            case 3:
                {
                    bool useMargins = !model.GetPlotLayout().IsManual() && (model.GetChartLayout().IsManual() || model.HasFixedPlotArea());
                    bool labelsHidden = model.IsLegendOverlay() && axis.GetLabelPosition() == LabelPosition2.None;
                    // Case 3 places labels at the crossing point. With hidden labels under an
                    // overlay legend, only ItemSpacing is reserved instead.
                    if (!labelsHidden)
                    {
                        ArrangeItems(LabelLayout2.ResolveOwnerCell(axis), ref area, vertical, size, gap);
                    }
                    else if (useMargins)
                    {
                        model.ExtraHeight += ItemSpacing;
                    }
                    else
                    {
                        area.Height -= ItemSpacing;
                    }
                    return;
                }
            default:
                return;
        }
    }

    /// <summary>
    /// Reserves room for labels drawn where the other axis crosses this one. Offset is the crossing
    /// point's distance from the minimum, in pixels along the area. Any label extent beyond that
    /// distance would stick out past the area edge, so that overflow is reserved. A manual plot
    /// layout shrinks the area itself; otherwise the model's extra size and offsets grow. Reversed
    /// axes take the room from the opposite edge.
    /// </summary>
    internal static void ArrangeItems(AxisScale axis, ref System.Drawing.Rectangle area, bool vertical, System.Drawing.Size size, int gap)
    {
        // The label size is converted to pixels and the gap is added on both axes before the
        // extent is compared with the offset.
        System.Drawing.Size extent = PathConverter.ToPixels(size);
        ChartModel model = axis.GetModel();
        extent.Width += gap;
        extent.Height += gap;
        float length = area.Height;
        if (vertical)
        {
            length = area.Width;
        }

        // On a log scale the cross, maximum and minimum are mapped through ToScaleValue, so the
        // ratio below is linear in scale units.
        double cross = axis.IsLogScale() ? axis.ToScaleValue(axis.GetCrossValue()) : axis.GetCrossValue();
        double maximum = axis.IsLogScale() ? axis.ToScaleValue(axis.GetMaximum()) : axis.GetMaximum();
        double minimum = axis.IsLogScale() ? axis.ToScaleValue(axis.GetMinimum()) : axis.GetMinimum();
        // The cross value is forced to the maximum in Maximum mode and then clamped into the range
        // from minimum to maximum, so offset lies between 0 and length.
        if (axis.GetCrossMode() == AnchorMode.Maximum)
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
        // For example, minimum 0, maximum 100, cross 25 and length 400 give offset 100.
        float offset = (float)((cross - minimum) / (maximum - minimum) * length);

        if (vertical)
        {
            int passes = 2;
            System.Drawing.Rectangle original = PathConverter.ToPixels(area);
            while (passes > 0)
            {
                // Each pass restarts from the original rectangle, so only the last pass's shrink
                // is applied to area. Changes to the model offsets and extra size are made on the
                // first pass only.
                area = new System.Drawing.Rectangle(original.X, original.Y, original.Width, original.Height);
                // Continuing the example, a label extent of 130 gives overflow 30. An extent of
                // 100 or less leaves nothing to reserve.
                int overflow = (int)(extent.Width - offset);
                if (overflow > 0 && (passes == 2 || model.GetPlotLayout().IsManual()))
                {
                    if (model.GetPlotLayout().IsManual())
                    {
                        if (axis.IsReversed())
                        {
                            area.Width -= overflow;
                        }
                        else
                        {
                            area.X += overflow;
                            area.Width -= overflow;
                        }
                    }
                    else if (axis.IsReversed())
                    {
                        model.ExtraWidth += overflow;
                    }
                    else
                    {
                        model.LeftOffset -= overflow;
                        model.ExtraWidth += overflow;
                    }
                }
                // The offset is rescaled to the shrunk width, so the next pass measures overflow
                // against where the crossing point now lies. With width 400 shrunk by 30 to 370,
                // offset 100 becomes 92.5 and the overflow becomes 37. In manual layout the final
                // area is then 37 narrower than the original.
                offset = area.Width * offset / original.Width;
                passes--;
            }
            return;
        }

        // The horizontal path mirrors the vertical one using heights. Overflow on a non-reversed
        // axis shrinks the height from the bottom. On a reversed axis it moves Y down, or moves
        // TopOffset up while ExtraHeight grows.
        int rounds = 2;
        System.Drawing.Rectangle source = PathConverter.ToPixels(area);
        while (rounds > 0)
        {
            area = new System.Drawing.Rectangle(source.X, source.Y, source.Width, source.Height);
            int excess = (int)(extent.Height - offset);
            if (excess > 0 && (rounds == 2 || model.GetPlotLayout().IsManual()))
            {
                if (model.GetPlotLayout().IsManual())
                {
                    if (axis.IsReversed())
                    {
                        area.Y += excess;
                        area.Height -= excess;
                    }
                    else
                    {
                        area.Height -= excess;
                    }
                }
                else if (axis.IsReversed())
                {
                    model.TopOffset -= excess;
                    model.ExtraHeight += excess;
                }
                else
                {
                    model.ExtraHeight += excess;
                }
            }
            // As in the vertical loop, the offset scales with the new height so the second round's
            // excess reflects the shrunk area. Only a manual plot layout acts on that second
            // round.
            offset = area.Height * offset / source.Height;
            rounds--;
        }
    }
}
