/*
 * Measures and draws the value-axis labels of a chart. DrawPieLabels draws one spoke per category
 * from the center of the given rectangle. It then sorts the axis value list in place and puts each
 * value it keeps along the upward spoke, scaled between the axis minimum and maximum. LayoutLabels
 * applies the same kind of neighbor-step test to the axis values, measures the largest label, adds
 * padding on one side and writes the result into the axis fields pcf and pcg. Both methods check
 * the first data point of a series to decide whether its format string replaces the axis format.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout3
{
    /// <summary>
    /// Draws one spoke per category and the axis value labels inside A_3, and draws nothing when
    /// either early check fails.
    /// </summary>
    internal static void DrawPieLabels(RenderContext2 A_0, ChartSeriesCollection A_1, ValueAxis A_2, Rectangle A_3)
    {
        if (MathUtil.avmz(A_3))
        {
            return;
        }

        if (!A_2.__n19581e27de7ced00ff1ce50b())
        {
            return;
        }

        ChartSeries2 spr3 = A_1.SeriesAt(0);
        TextFormat spr = A_2.pdf();
        DataPoint2 spr2 = spr3.axva().ahyq(0);
        bool flag = false;
        // flag decides whether the first data point's format string and its boolean replace the
        // axis's own label text and color below.
        if (spr.__n4e07408562bedb8b60ce05c1() && spr2 != null)
        {
            flag = true;
        }

        int count = ListHelper.vdu(A_1.ItemList());
        // Each category gets an equal slice of the full circle, so with four items the step is
        // pi/2.
        double angleAcc = 6.2831853071795862 / (double)count;
        double accuracyCoefficient = (double)A_3.X + (double) A_3.Width / 2.0;
        double num4 = (double)A_3.Y + (double) A_3.Height / 2.0;
        PointF accuracyCoefficient2 = new PointF((float) accuracyCoefficient,
            (float) num4);
        // Starting one step past pi/2 lets the decrement at the top of the loop point the first
        // spoke straight up. Because the angle falls and Y is subtracted, later spokes go
        // clockwise: with four items they point up, right, down and left.
        double startAngle = 1.5707963267948966 + angleAcc;
        // The radius comes from the width only, and the integer division happens before the
        // conversion to double.
        double radius = A_3.Width / 2;
        for (int i = 0; i < count; i++)
        {
            startAngle -= angleAcc;
            double endX = accuracyCoefficient + radius * Math.Cos(startAngle);
            double endY = num4 - radius * Math.Sin(startAngle);
            LineDrawer.amim(A_0, new PointF((float)endX, (float)endY),
                accuracyCoefficient2, A_2.pdc());
        }

        // Sorting the shared pcl list in place changes its order for every later reader of the
        // axis, and the label loop below compares ascending neighbors.
        A_2.pcl.Sort();
        double maxValue = A_2.__n4a44dc15364204a80fe80e90();
        double minValue = A_2.pdi();
        double step = A_2.pdj();
        A_2.pdk();
        ArrayList values = A_2.pcl;
        if (!A_2.__n19581e27de7ced00ff1ce50b())
        {
            return;
        }

        if (A_2.__n6f4b6612125fb3a0daecd279() == Orientation.None)
        {
            return;
        }

        for (int i = 0; i < A_2.pcl.Count; i++)
        {
            double value = (double)values[i];
            double displayValue = A_2.__ne7f6c011776e8db7cd330b54()
                ? MathUtil.avmz(value)
                : value;
            bool visible;
            // Indexes 0 and 1 compare with the next value and later indexes with the previous one,
            // and a value gets a label only when that distance equals the step exactly. A list
            // with one value, or the second of two values, is labelled without a comparison.
            if (i - 1 > 0)
            {
                visible = Math.Abs(MathUtil.avna(value, (double)values[i - 1])) == step;
            }
            else
            {
                visible = i + 1 >= values.Count ||
                          Math.Abs(MathUtil.avna(value, (double)values[i + 1])) == step;
            }

            if (!visible)
            {
                continue;
            }

            // Maps the value linearly onto the radius: with min 0, max 100, value 25 and radius
            // 80, the offset is 20.
            double offset = radius * Math.Abs(value - minValue) / (maxValue - minValue);
            // The cosine and sine of pi/2 put the label on the upward spoke, offset pixels above
            // the center.
            double labelX = accuracyCoefficient + offset * Math.Cos(1.5707963267948966);
            double labelY = num4 - offset * Math.Sin(1.5707963267948966);
            string title = ffx(A_2, (object)displayValue);
            Color color = A_2.pdf().__n6b86b273ff34fce19d6b804e();
            color = TextFormatter2.bavo((object)displayValue,
                A_2.pdf().__nd4735e3a265e16eee03f5971(), color);
            // When flag is set, the data point's format string and boolean produce the title and
            // may change the color.
            if (flag)
            {
                title = TextFormatter2.bavo((object)displayValue,
                    spr2.__ne629fa6598d732768f7c726b(),
                    spr2.__nb17ef6d19c7a5b1ee83b907c());
                color = TextFormatter2.bavo((object)displayValue,
                    spr2.__ne629fa6598d732768f7c726b(), color);
            }

            Font font = A_2.pdf().__n5feceb66ffc86f38d952786c();
            int fontSize = A_2.pdf().__nef2d127de37b942baad06145();
            Size size = TextMeasurer.vdc(A_2.pda().__n0b918943df0962bc7a1824c0(),
                title,
                fontSize,
                font,
                new SizeF(A_3.Width, A_3.Height),
                Alignment.Center, Alignment.Center);
            // Moves the label left of the spoke by its full width plus a small gap scaled from a
            // pda value, then centers it vertically on the point.
            labelX = labelX - size.Width - A_2.pda().__n5feceb66ffc86f38d952786c() *
                0.011;
            labelY -= size.Height / 2;
            Rectangle drawingRectangle =
                new Rectangle((int)labelX, (int)labelY,
                    size.Width, size.Height);

            DrawRotatedText(A_0, drawingRectangle, title,
                fontSize, font, color,
                Alignment.Center, Alignment.Center);
        }
    }

    /// <summary>
    /// Finds the widest and tallest axis label and returns that size plus padding, and A_3 picks
    /// whether the padding goes on the height (true) or the width (false).
    /// </summary>
    internal static Size LayoutLabels(RenderContext2 A_0, ValueAxis A_1,
        ChartSeries2 A_2, bool A_3)
    {
        if (!A_1.__n19581e27de7ced00ff1ce50b())
        {
            return new Size(0, 0);
        }

        if (A_1.__n6f4b6612125fb3a0daecd279() == Orientation.None)
        {
            return new Size(0, 0);
        }

        if (A_1.pda().cxq().artp())
        {
            return new Size(0, 0);
        }

        // Only the first data point of A_2 supplies the format string and its boolean.
        DataPoint2 spr2 = A_2.axva().ahyq(0);
        Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart chartType =
            A_2.__n7902699be42c8a8e46fbbb45();
        TextFormat spr = A_1.pdf();
        string titleString = spr2 != null ? spr2.__ne629fa6598d732768f7c726b() : null;
        bool reserveOrder = spr2 != null && spr2.__nb17ef6d19c7a5b1ee83b907c();
        bool useSeriesFormat = false;
        if (spr.__n4e07408562bedb8b60ce05c1() && spr2 != null)
        {
            useSeriesFormat = true;
        }

        int width = 0;
        int height = 0;
        ArrayList valuesCollection = A_1.pcl;
        if (A_1.__ne7f6c011776e8db7cd330b54())
        {
            MathUtil.avmy(A_1.__nb17ef6d19c7a5b1ee83b907c());
        }
        else
        {
            A_1.__nb17ef6d19c7a5b1ee83b907c();
        }

        if (A_1.__ne7f6c011776e8db7cd330b54())
        {
            MathUtil.avmy(A_1.__nf5ca38f748a1d6eaf726b8a4());
        }
        else
        {
            A_1.__nf5ca38f748a1d6eaf726b8a4();
        }

        // precision is the step spacing between neighboring values, taken through avmy when the
        // __ne7f6c011776e8db7cd330b54 flag is set.
        double precision = A_1.__ne7f6c011776e8db7cd330b54()
            ? MathUtil.avmy(A_1.__n8527a891e224136950ff32ca())
            : A_1.__n8527a891e224136950ff32ca();
        for (int i = 0; i < A_1.pcl.Count; i++)
        {
            double num8 = (double)valuesCollection[i];
            double value = A_1.__ne7f6c011776e8db7cd330b54()
                ? MathUtil.avmz(num8)
                : num8;
            bool visible;
            // Uses the same test shape as DrawPieLabels, but here the distance is compared against
            // precision.
            if (i - 1 > 0)
            {
                visible = Math.Abs(MathUtil.avna(num8, (double)valuesCollection[i - 1])) == precision;
            }
            else
            {
                visible = i + 1 >= valuesCollection.Count ||
                          Math.Abs(MathUtil.avna(num8, (double)valuesCollection[i + 1])) == precision;
            }

            if (!visible)
            {
                continue;
            }

            // For chart types that vds matches, the value is divided by 100 and the format string
            // is replaced, and the new string applies only when useSeriesFormat is set.
            if (ListHelper.vds(chartType))
            {
                value /= 100d;
                titleString = Spire.Presentation.Collections.TextLineFormatCollection.b("", 19);
            }

            if (!A_1.__ne7f6c011776e8db7cd330b54())
            {
                // Without the flag, the value is scaled by a power of ten from pcv, so an exponent
                // of 3 turns 2.5 into 2500. The cast truncates the exponent toward zero.
                value = value * Math.Pow(10d, (int)A_1.pcv().__n6b86b273ff34fce19d6b804e());
            }

            string text;
            if (useSeriesFormat)
            {
                text = TextFormatter2.bavo((object)value, titleString, reserveOrder);
            }
            else
            {
                text = ffx(A_1, (object)value);
            }

            // The text is measured against the plot area size from cxq, using the axis font and
            // font size.
            Size textSize = TextMeasurer.vdc(A_1.pda().__n0b918943df0962bc7a1824c0(),
                text,
                spr.__nef2d127de37b942baad06145(),
                spr.__n5feceb66ffc86f38d952786c(),
                new SizeF(A_1.pda().cxq().arsr.Width,
                    A_1.pda().cxq().arsr.Height),
                Alignment.Center, Alignment.Center);
            // Width and height are maxima taken separately, so they may come from different
            // labels.
            if (textSize.Width > width)
            {
                width = textSize.Width;
            }

            if (textSize.Height > height)
            {
                height = textSize.Height;
            }
        }

        float padding = ScaleTo40Percent(A_1.pdf().__n5feceb66ffc86f38d952786c().Size);
        if (!A_3)
        {
            // Adding 0.5 before the cast rounds to the nearest integer: padding 4.4 gives 9.3,
            // stored as 9.
            width += (int)(2f * padding + 0.5);
        }
        else
        {
            height += (int)(2f * padding + 0.5);
        }

        // The measured size is also stored on the axis in pcf and pcg as well as being returned.
        A_1.pcf = width;
        A_1.pcg = height;
        return new Size(width, height);
    }
}
