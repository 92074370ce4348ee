internal partial struct ChartLayoutHelper2
{
    /// <summary>
    /// Margin kept between a title and the chart's edges when PlaceTitle pulls the title back
    /// inside the chart.
    /// </summary>
    public static int FirstTotal;
    /// <summary>
    /// Extra spacing that ReserveTitleSpace adds to the title's width or height when it shrinks the
    /// layout area.
    /// </summary>
    public static int ExtraGap;
    /// <summary>
    /// Lowers the channels by an amount that scales with the color's brightness. Example: channel
    /// sum 126 gives 126 / 42 = 3.0 before MathHelper.rch. Only the values held in red, green and
    /// blue reach the returned color.
    /// </summary>
    private static System.Drawing.Color DarkenColor(System.Drawing.Color color)
    {
        RankedName first, second, third;
        int baseline, total, orderSum, reduction;
        System.Collections.IEnumerator enumerator;
        RankedName red, green, blue;
        System.Collections.ArrayList components;
        RankedName component;
        int divisor, share, part;
        System.IDisposable disposable;

        red = new RankedName(Spire.Presentation.Collections.TextLineFormatCollection.b("ぁ", 15), color.R);
        green = new RankedName(Spire.Presentation.Collections.TextLineFormatCollection.b("╁", 15), color.G);
        blue = new RankedName(Spire.Presentation.Collections.TextLineFormatCollection.b("⁁", 15), color.B);
        // A color with any zero channel is returned as it is.
        if (red.Priority == 0 || green.Priority == 0 || blue.Priority == 0)
        {
            return System.Drawing.Color.FromArgb(red.Priority, green.Priority, blue.Priority);
        }
        components = new System.Collections.ArrayList();
        components.Add(red);
        components.Add(green);
        components.Add(blue);
        // The order comes from RankedName's own comparison. The first item's Priority then becomes
        // the baseline that each item's Order is measured from.
        components.Sort();
        first = (RankedName)components[0];
        second = (RankedName)components[1];
        third = (RankedName)components[2];
        baseline = first.Priority;
        enumerator = components.GetEnumerator();
        try
        {
            do
            {
                if (!enumerator.MoveNext())
                {
                    break;
                }

                component = (RankedName)enumerator.Current;
                // Order is the distance from the first item's Priority, so the first item's own
                // Order is always 0.
                component.Order = baseline - component.Priority;
            }
            while (true);
        }
        finally
        {
            if ((disposable = enumerator as System.IDisposable) != null)
            {
                disposable.Dispose();
            }
        }

        divisor = 42;
        total = first.Priority + second.Priority + third.Priority;
        orderSum = first.Order + second.Order + third.Order;
        reduction = MathHelper.rch((double)((float)total / (float)divisor));
        // Colors whose channel sum is 30 or less are returned without change.
        if (total <= 30)
        {
            return System.Drawing.Color.FromArgb(red.Priority, green.Priority, blue.Priority);
        }
        // A zero Order on the third item means it has the same Priority as the baseline. In that
        // case each item loses an equal share. The division is integer division before rcf, so a
        // reduction of 5 gives 5 / 3 = 1 per item.
        if (third.Order == 0)
        {
            share = MathHelper.rcf(reduction / 3);
            first.Priority = first.Priority - share;
            second.Priority = second.Priority - share;
            third.Priority = third.Priority - share;
        }
        else
        {
            // Otherwise the first item always loses 1. The second item's share is its Order's
            // fraction of orderSum times the rest of the reduction. Example: Orders 0, 10 and 30
            // with 4 left give 10 / 40 * 4 = 1 before rcf.
            first.Priority = first.Priority - 1;
            reduction--;
            if (second.Order != 0)
            {
                part = MathHelper.rcf((float)second.Order / (float)orderSum * reduction);
                second.Priority = second.Priority - part;
                reduction -= part;
            }
            else
            {
                second.Priority = second.Priority - 1;
                reduction--;
            }
            // Whatever reduction is left goes to the third item. If nothing is left, it still
            // loses 1.
            if (reduction > 0)
            {
                third.Priority = third.Priority - reduction;
            }
            else
            {
                third.Priority = third.Priority - 1;
            }
        }
        return System.Drawing.Color.FromArgb(red.Priority, green.Priority, blue.Priority);
    }
    /// <summary>
    /// Returns true for the horizontal bar family: plain, 3D, pyramid, conical and cylindrical, in
    /// clustered, stacked and 100% stacked forms. Every other chart type returns false.
    /// </summary>
    internal static bool IsBarChart(Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart chartType)
    {
        switch (chartType)
        {
        case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Bar:
        case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.BarStacked:
        case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Bar100PercentStacked:
        case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Bar3DClustered:
        case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Bar3DStacked:
        case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Bar3D100PercentStacked:
            return true;
        case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.PyramidBar:
        case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.PyramidBarStacked:
        case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.PyramidBar100PercentStacked:
            return true;
        case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.ConicalBar:
        case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.ConicalBarStacked:
        case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.ConicalBar100PercentStacked:
        case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.CylindricalBar:
        case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.CylindricalBarStacked:
        case Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.CylindricalBar100PercentStacked:
            return true;
        default:
            break;
        }
        return false;
    }
    private static void RotateTitle(AxisScale axis, bool vertical)
    {
        // The result of ahxw is not used here.
        axis.ahxw();
        // Axis kinds 1 and 3 flip the orientation. The same flip appears in every layout method
        // below, so they all agree on which side is vertical.
        if (axis.ahxx() == (AxisKind)1 || axis.ahxx() == (AxisKind)3)
        {
            vertical = !vertical;
        }
        // Only a vertical axis whose title reports ahvj gets -90. Horizontal axes are left
        // unchanged.
        if (vertical && axis.ahyd().ahvj)
        {
            axis.ahyd().__n5feceb66ffc86f38d952786c(-90);
        }
    }
    private static void RotateTickLabels(AxisScale axis, bool vertical)
    {
        axis.ahxw();
        if (axis.ahxx() == (AxisKind)1 || axis.ahxx() == (AxisKind)3)
        {
            vertical = !vertical;
        }
        // Tick labels on a vertical axis get 90 only when cun reports true.
        if (vertical && axis.ahxr().cun())
        {
            axis.ahxr().cuo(90);
        }
    }
    /// <summary>
    /// Cuts the title's strip out of the layout area passed by reference and fixes one coordinate
    /// of the title rectangle. Its size is set at the end. Vertical titles take a column on the
    /// left (ahxj) or right. Horizontal titles take a row at the bottom (ahxj) or top. Example:
    /// area X 0, width 400, title width 30, ExtraGap 5 gives X 35 and width 365.
    /// </summary>
    private static void ReserveTitleSpace(AxisScale axis, ref System.Drawing.Rectangle area, bool vertical, System.Drawing.Size titleSize)
    {
        System.Drawing.Size size = new System.Drawing.Size(titleSize.Width, titleSize.Height);
        axis.ahxw();
        if (axis.ahxx() == (AxisKind)1 || axis.ahxx() == (AxisKind)3)
        {
            vertical = !vertical;
        }
        if (vertical)
        {
            if (axis.ahxj)
            {
                axis.ahyd().ahvk().atho.X = area.X;
                area.X += size.Width + ExtraGap;
                area.Width -= size.Width + ExtraGap;
            }
            else
            {
                // On the right side only the width shrinks, since the area's left edge stays where
                // it is.
                axis.ahyd().ahvk().atho.X = area.Right - size.Width;
                area.Width -= size.Width + ExtraGap;
            }
        }
        else
        {
            if (axis.ahxj)
            {
                axis.ahyd().ahvk().atho.Y = area.Bottom - size.Height;
                area.Height -= size.Height + ExtraGap;
            }
            else
            {
                axis.ahyd().ahvk().atho.Y = area.Y;
                area.Y += size.Height + ExtraGap;
                area.Height -= size.Height + ExtraGap;
            }
        }
        // The size is stored after the position, so PlaceTitle can read it back later.
        axis.ahyd().ahvk().atho.Size = size;
    }
    /// <summary>
    /// Places the title next to the final plot area, on the same side ReserveTitleSpace chose. It
    /// uses the size ReserveTitleSpace stored.
    /// </summary>
    private static void PlaceTitle(AxisScale axis, System.Drawing.Rectangle plotArea, bool vertical)
    {
        System.Drawing.Rectangle chartArea = default;
        System.Drawing.Size size = new System.Drawing.Size(axis.ahyd().ahvk().atho.Size.Width, axis.ahyd().ahvk().atho.Size.Height);
        ChartModel2 chart = axis.ahxw();
        if (axis.ahxx() == (AxisKind)1 || axis.ahxx() == (AxisKind)3)
        {
            vertical = !vertical;
        }
        if (vertical)
        {
            if (axis.ahxj)
            {
                axis.ahyd().ahvk().atho.X = plotArea.X - size.Width;
            }
            else
            {
                // If the gap between the plot and the chart's right edge is narrower than the
                // title plus FirstTotal, the title is pulled in to sit FirstTotal inside that
                // edge. This happens only when the title's check allows it; otherwise the title
                // touches the plot's right side.
                chartArea = chart.__n7902699be42c8a8e46fbbb45();
                if (chartArea.Right - plotArea.Right < size.Width + FirstTotal && axis.ahyd().ahvk().__n19581e27de7ced00ff1ce50b())
                {
                    axis.ahyd().ahvk().atho.X = chart.__n7902699be42c8a8e46fbbb45().Right - size.Width - FirstTotal;
                }
                else
                {
                    axis.ahyd().ahvk().atho.X = plotArea.Right;
                }
            }
        }
        else
        {
            if (axis.ahxj)
            {
                chartArea = chart.__n7902699be42c8a8e46fbbb45();
                // The same fallback applies at the bottom: if there is too little room below the
                // plot, the title is lifted to FirstTotal above the chart's bottom.
                if (chartArea.Bottom - plotArea.Bottom < size.Height + FirstTotal && axis.ahyd().ahvk().__n4a44dc15364204a80fe80e90())
                {
                    axis.ahyd().ahvk().atho.Y = chart.__n7902699be42c8a8e46fbbb45().Bottom - size.Height - FirstTotal;
                }
                else
                {
                    axis.ahyd().ahvk().atho.Y = plotArea.Bottom;
                }
            }
            else
            {
                // If there is too little room above the plot, the title's top is placed FirstTotal
                // below the chart top.
                if (plotArea.Y < size.Height + FirstTotal && axis.ahyd().ahvk().__n4a44dc15364204a80fe80e90())
                {
                    axis.ahyd().ahvk().atho.Y = FirstTotal;
                }
                else
                {
                    axis.ahyd().ahvk().atho.Y = plotArea.Y - size.Height;
                }
            }
        }
        // The title is finally clamped into the range from 0 to the chart's width and height.
        // Because these are else-if checks, each axis corrects only one side.
        if (axis.ahyd().ahvk().atho.X < 0)
        {
            axis.ahyd().ahvk().atho.X = 0;
        }
        else if (axis.ahyd().ahvk().atho.Right > chart.__n5feceb66ffc86f38d952786c())
        {
            axis.ahyd().ahvk().atho.X = chart.__n5feceb66ffc86f38d952786c() - axis.ahyd().ahvk().atho.Width;
        }
        if (axis.ahyd().ahvk().atho.Y < 0)
        {
            axis.ahyd().ahvk().atho.Y = 0;
        }
        else if (axis.ahyd().ahvk().atho.Bottom > chart.__nc6f3ac57944a531490cd3990())
        {
            axis.ahyd().ahvk().atho.Y = chart.__nc6f3ac57944a531490cd3990() - axis.ahyd().ahvk().atho.Height;
        }
    }
    /// <summary>
    /// Centers the title along the axis's length within the box that chart.aggt, aggu, aggv and
    /// aggw describe. Example: aggu 10, aggw 200 and title height 50 give Y = 10 + 75 = 85.
    /// </summary>
    private static void CenterTitle(AxisScale axis, bool vertical)
    {
        ChartModel2 chart = axis.ahxw();
        if (axis.ahxx() == (AxisKind)1 || axis.ahxx() == (AxisKind)3)
        {
            vertical = !vertical;
        }
        if (vertical)
        {
            axis.ahyd().ahvk().atho.Y = chart.aggu + (chart.aggw - axis.ahyd().ahvk().atho.Height) / 2;
        }
        else
        {
            axis.ahyd().ahvk().atho.X = chart.aggt + (chart.aggv - axis.ahyd().ahvk().atho.Width) / 2;
        }
    }
    /// <summary>
    /// Maps the axis's crossing value to a pixel coordinate inside a span that begins at start and
    /// is length long. Setting reversed swaps the mapping direction.
    /// </summary>
    internal static float GetCrossPosition(AxisScale axis, int start, int length, bool reversed)
    {
        bool ascending;
        double value, max, min, crossValue;
        float position = 0f;
        if (!reversed)
        {
            ascending = axis.__n2c624232cdd221771294dfbb();
        }
        else
        {
            ascending = !axis.__n2c624232cdd221771294dfbb();
        }
        // When this flag is set, the value and both bounds pass through ahxv first, so the linear
        // mapping below works in that transformed scale.
        if (axis.__ne7f6c011776e8db7cd330b54())
        {
            value = axis.ahxv(axis.__n4b227777d4dd1fc61c6f884f());
        }
        else
        {
            value = axis.__n4b227777d4dd1fc61c6f884f();
        }
        if (axis.__ne7f6c011776e8db7cd330b54())
        {
            max = axis.ahxv(axis.__nb17ef6d19c7a5b1ee83b907c());
        }
        else
        {
            max = axis.__nb17ef6d19c7a5b1ee83b907c();
        }
        if (axis.__ne7f6c011776e8db7cd330b54())
        {
            min = axis.ahxv(axis.__nf5ca38f748a1d6eaf726b8a4());
        }
        else
        {
            min = axis.__nf5ca38f748a1d6eaf726b8a4();
        }
        // Scale mode 1 forces the cross point to the maximum. Any value outside min to max is
        // clamped to the nearer bound.
        if (axis.__nef2d127de37b942baad06145() == (ScaleMode)1)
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
        // The clamped value is converted back through ahxr before it is handed to the axis. The
        // position is still computed from the transformed value.
        if (axis.__ne7f6c011776e8db7cd330b54())
        {
            crossValue = axis.ahxr(value);
        }
        else
        {
            crossValue = value;
        }
        axis.__n6b86b273ff34fce19d6b804e(crossValue);
        // Example: start 100, length 200, min 0, max 10 and value 2 give 140 when ascending and
        // 260 when not.
        if (ascending)
        {
            position = (float)(start + (value - min) / (max - min) * length);
        }
        else
        {
            position = (float)(start + (max - value) / (max - min) * length);
        }
        return position;
    }
}
