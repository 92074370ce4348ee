/*
 * Lays out the value-axis labels of a radial chart whose spokes fan out evenly from the centre of
 * the plot bounds. PlaceLabels draws one spoke per category and then places a label for each axis
 * value that sits one major unit from its neighbour, along the upward spoke. MeasureLabelArea runs
 * the same neighbour test to find the largest label size, pads it by twice the font size and
 * stores the result on the axis. Both methods read the value list axis.pci and use the first
 * series' first data point for number formats when the axis style flag asks for it.
 */
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLabelLayout3
{
    /// <summary>
    /// Returns without drawing when the bounds check or the axis flag fails; otherwise spokes are
    /// drawn first and labels after them.
    /// </summary>
    internal static void PlaceLabels(RenderContext3 context, ChartBuilder seriesCollection, ValueAxis axis, System.Drawing.Rectangle bounds)
    {
        if (MathUtil.avmu(bounds))
        {
            return;
        }

        if (!axis.__n19581e27de7ced00ff1ce50b())
        {
            return;
        }

        ChartSeries2 series = seriesCollection.atjd(0);
        TextStyle2 style = axis.pdc();
        DataPoint2 point = series.axuv().ahyk(0);
        bool usePointFormat = false;
        // The point's format is used only when the style flag is set and the first series has a
        // first data point; otherwise labels use the axis formatting.
        if (style.__n4e07408562bedb8b60ce05c1() && point != null)
        {
            usePointFormat = true;
        }

        // The spoke count is the largest item count among the series, so each category gets one
        // spoke.
        int spokeCount = ChartLayoutHelper.MaxItemCount((System.Collections.IList)seriesCollection.atjk());
        double step = 6.283185307179586 / spokeCount;
        double centerX = bounds.X + bounds.Width / 2d;
        double centerY = bounds.Y + bounds.Height / 2d;
        System.Drawing.PointF center = new System.Drawing.PointF((float)centerX, (float)centerY);
        // Angles are in radians. Starting at π/2 plus one step and subtracting the step before
        // each use puts the first spoke at π/2, straight up. Because y is subtracted, later spokes
        // run clockwise: with 4 spokes they point up, right, down and left.
        double angle = 1.5707963267948966 + step;
        // Width is an int, so the halving is integer division: a width of 201 gives a radius of
        // 100.
        double radius = bounds.Width / 2;

        for (int spoke = 0; spoke < spokeCount; spoke++)
        {
            angle -= step;
            double endX = centerX + radius * System.Math.Cos(angle);
            double endY = centerY - radius * System.Math.Sin(angle);
            System.Drawing.PointF end = new System.Drawing.PointF((float)endX, (float)endY);
            // Each spoke is drawn from its outer end to the centre with the pen taken from pcz().
            PenFactory.amig(context, end, center, axis.pcz());
        }

        // Sorts the value list in place, so the neighbour comparisons below see ascending order.
        axis.pci.Sort();
        double maxValue = axis.__n4a44dc15364204a80fe80e90();
        double minValue = axis.pdf();
        double majorUnit = axis.pdg();
        axis.pdh();
        System.Collections.ArrayList values = axis.pci;

        if (!axis.__n19581e27de7ced00ff1ce50b())
        {
            return;
        }

        if (axis.__n6f4b6612125fb3a0daecd279() == ChartKind.Series)
        {
            return;
        }

        for (int index = 0; index < axis.pci.Count; index++)
        {
            double value = (double)values[index];
            double labelValue = axis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmu(value) : value;

            bool onMajorStep;
            // Indices 0 and 1 compare with the next value and later indices with the previous one.
            // A list with a single value counts as on step. The match is exact: with a major unit
            // of 20, the values 0, 20 and 40 all pass.
            if (index - 1 <= 0)
            {
                onMajorStep = index + 1 >= values.Count
                    || System.Math.Abs(MathUtil.avmv(value, (double)values[index + 1])) == majorUnit;
            }
            else
            {
                onMajorStep = System.Math.Abs(MathUtil.avmv(value, (double)values[index - 1])) == majorUnit;
            }

            if (!onMajorStep)
            {
                continue;
            }

            double distance = System.Math.Abs(value - minValue);
            // Scales the distance from the minimum onto the radius: with min 0, max 100, value 50
            // and radius 100, the offset is 50.
            double offset = radius * distance / (maxValue - minValue);
            // cos(π/2) is near zero and sin(π/2) is 1, so every label sits on the upward spoke,
            // offset pixels above the centre.
            double labelX = centerX + offset * System.Math.Cos(1.5707963267948966);
            double labelY = centerY - offset * System.Math.Sin(1.5707963267948966);
            string text = FormatAxisValue(axis, (object)labelValue);
            System.Drawing.Color color = axis.pdc().__n6b86b273ff34fce19d6b804e();
            // The style colour is a default that ParseColorValue may replace for this value,
            // according to the style's format.
            color = TableCellPainter.ParseColorValue((object)labelValue, axis.pdc().__nd4735e3a265e16eee03f5971(), color);
            if (usePointFormat)
            {
                // The point's format overrides both the text and the colour.
                text = TableCellPainter.FormatValue((object)labelValue, point.__ne629fa6598d732768f7c726b(), point.__nb17ef6d19c7a5b1ee83b907c());
                color = TableCellPainter.ParseColorValue((object)labelValue, point.__ne629fa6598d732768f7c726b(), color);
            }

            System.Drawing.Font font = axis.pdc().__n5feceb66ffc86f38d952786c();
            int rotation = axis.pdc().__nef2d127de37b942baad06145();
            System.Drawing.Size size = TextMeasurer.vcw(axis.pcx().__n0b918943df0962bc7a1824c0(), text, rotation, font, new System.Drawing.SizeF((float)bounds.Width, (float)bounds.Height), TextAlignment.Center, TextAlignment.Center);
            // The label's right edge ends left of the spoke by a gap of 0.011 times the pcx()
            // value, and the label is centred vertically on its tick.
            labelX = labelX - size.Width - axis.pcx().__n5feceb66ffc86f38d952786c() * 0.011;
            labelY -= size.Height / 2;
            System.Drawing.Rectangle labelBounds = new System.Drawing.Rectangle((int)labelX, (int)labelY, size.Width, size.Height);
            DrawLabel(context, labelBounds, text, rotation, font, color, TextAlignment.Center, TextAlignment.Center);
        }
    }

    internal static System.Drawing.Size MeasureLabelArea(RenderContext3 context, ValueAxis axis, ChartSeries2 series, bool vertical)
    {
        // This key is passed to TextLineFormatCollection.b to fetch the format that is applied to
        // percent-stacked values.
        int percentFormatKey = 11;

        if (!axis.__n19581e27de7ced00ff1ce50b())
        {
            return new System.Drawing.Size(0, 0);
        }

        if (axis.__n6f4b6612125fb3a0daecd279() == ChartKind.Series)
        {
            return new System.Drawing.Size(0, 0);
        }

        // Any of these three checks returns a zero size, which leaves no room for labels.
        if (axis.pcx().cxm().artk())
        {
            return new System.Drawing.Size(0, 0);
        }

        DataPoint2 point = series.axuv().ahyk(0);
        ChartType_Chart chartType = series.__n7902699be42c8a8e46fbbb45();
        TextStyle2 style = axis.pdc();
        string numberFormat = point != null ? point.__ne629fa6598d732768f7c726b() : null;
        bool sourceLinked = point != null && point.__nb17ef6d19c7a5b1ee83b907c();
        bool usePointFormat = false;
        if (style.__n4e07408562bedb8b60ce05c1() && point != null)
        {
            usePointFormat = true;
        }

        int width = 0;
        int height = 0;
        System.Collections.ArrayList values = axis.pci;

        if (axis.__ne7f6c011776e8db7cd330b54())
        {
            MathUtil.avmt(axis.__nb17ef6d19c7a5b1ee83b907c());
        }
        else
        {
            axis.__nb17ef6d19c7a5b1ee83b907c();
        }

        if (axis.__ne7f6c011776e8db7cd330b54())
        {
            MathUtil.avmt(axis.__nf5ca38f748a1d6eaf726b8a4());
        }
        else
        {
            axis.__nf5ca38f748a1d6eaf726b8a4();
        }

        // The major unit passes through avmt under the same flag that sends each value through
        // avmu.
        double majorUnit = axis.__ne7f6c011776e8db7cd330b54()
            ? MathUtil.avmt(axis.__n8527a891e224136950ff32ca())
            : axis.__n8527a891e224136950ff32ca();

        for (int index = 0; index < axis.pci.Count; index++)
        {
            double value = (double)values[index];
            double labelValue = axis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmu(value) : value;

            bool onMajorStep;
            if (index - 1 <= 0)
            {
                onMajorStep = index + 1 >= values.Count
                    || System.Math.Abs(MathUtil.avmv(value, (double)values[index + 1])) == majorUnit;
            }
            else
            {
                onMajorStep = System.Math.Abs(MathUtil.avmv(value, (double)values[index - 1])) == majorUnit;
            }

            if (!onMajorStep)
            {
                continue;
            }

            // For percent-stacked charts the value is divided by 100, so 50 becomes 0.5. The
            // replaced numberFormat stays in place for later iterations and takes effect only on
            // the point-format path.
            if (ChartLayoutHelper.IsPercentStacked(chartType))
            {
                labelValue /= 100d;
                numberFormat = Spire.Presentation.Collections.TextLineFormatCollection.b("", percentFormatKey);
            }

            string text = "";
            if (!axis.__ne7f6c011776e8db7cd330b54())
            {
                // Without the flag, the value is scaled by 10 to the integer power read from
                // pcs(): a power of 3 turns 2.5 into 2500 before formatting.
                labelValue = labelValue * System.Math.Pow(10d, (double)(int)axis.pcs().__n6b86b273ff34fce19d6b804e());
            }

            if (usePointFormat)
            {
                text = TableCellPainter.FormatValue((object)labelValue, numberFormat, sourceLinked);
            }
            else
            {
                text = FormatAxisValue(axis, (object)labelValue);
            }

            // Each label is measured with the style's rotation and font, inside the size of the
            // cxm().arsm rectangle.
            System.Drawing.Size size = TextMeasurer.vcw(axis.pcx().__n0b918943df0962bc7a1824c0(), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), new System.Drawing.SizeF((float)axis.pcx().cxm().arsm.Width, (float)axis.pcx().cxm().arsm.Height), TextAlignment.Center, TextAlignment.Center);
            // Width and height are tracked separately, so the result can pair one label's width
            // with another label's height.
            if (size.Width > width)
            {
                width = size.Width;
            }

            if (size.Height > height)
            {
                height = size.Height;
            }
        }

        float fontSize = ffs(axis.pdc().__n5feceb66ffc86f38d952786c().Size);
        // Adds padding of twice the font size, rounded: a size of 10 adds 20 to the width when the
        // labels are horizontal and to the height when they are vertical.
        if (!vertical)
        {
            width += (int)(2f * fontSize + 0.5);
        }
        else
        {
            height += (int)(2f * fontSize + 0.5);
        }

        // The size is stored on the axis in pcc and pcd as well as returned.
        axis.pcc = width;
        axis.pcd = height;
        return new System.Drawing.Size(width, height);
    }
}
