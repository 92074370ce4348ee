/*
 * Draws a vertical value axis: its line, a label at each major value, and two sets of tick marks.
 * PaintLabels finds the axis start point and the label column, then walks the axis's value list.
 * It keeps only entries whose gap to a neighbouring entry equals the major unit, maps each one to
 * a y coordinate within the plot height, and draws an optional label plus a PaintBarSegment tick
 * there. After the loop, PaintBarRange draws the second tick set at even pixel steps over the full
 * axis height. Both tick methods choose the side of the axis the same way, by comparing the axis x
 * with the plot bounds' hmu value.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartRenderer4
{
    internal static void PaintLabels(RenderContext2 graphics, ChartSeries2 axis)
    {
        ChartModel4 sheets;
        TokenKind chartApplication;
        PlotBounds axisWorkSheet;
        PointF axisStartPoint;
        TextStyle axisCrossesFormat;
        ChartModel3 chart;
        DataPoint3 plotarea;
        string customFormat;
        bool linkedNumFormat, useNumberFormat, isMajorValue;
        float labelX, y;
        TextAlignment alignment;
        ArrayList values;
        double maxValue, minValue, majorUnit, axisCrosses, labelValue;
        int index;
        string text;
        Color color;

        // When this chart-model flag is set, nothing is drawn at all, not even the axis line.
        if (axis.pab().ahct().aham())
        {
            return;
        }

        sheets = axis.pab();
        chartApplication = sheets.__n6b51d431df5d7f141cbececc();
        axisWorkSheet = sheets.ahcy();
        axisStartPoint = GeometryHelper.arxx(sheets);
        // The axis line rises from the start point by the plot height hmt, because screen y grows
        // downward.
        LineRenderer.DrawLine(graphics, axisStartPoint.X, axisStartPoint.Y, axisStartPoint.X, axisStartPoint.Y - axisWorkSheet.hmt(), axis.pae());
        axisCrossesFormat = axis.pah();
        chart = sheets.ahcs().aryl(0);
        plotarea = chart.mvy().oxl(0);
        // Without a data point the format is empty and linkedNumFormat is false; useNumberFormat
        // is then false too, so labels go through FormatCellValue.
        customFormat = plotarea != null ? plotarea.__n4523540f1504cd17100c4835() : "";
        linkedNumFormat = plotarea != null && plotarea.__n4ec9599fc203d176a301536c();
        useNumberFormat = axisCrossesFormat.__n4e07408562bedb8b60ce05c1() && plotarea != null;

        // If the axis lies past hmu, labels sit to its right and are left-aligned; otherwise they
        // sit to its left and are right-aligned. For example, start X 300, width ozb 40 and offset
        // pao 5 give labelX 255.
        if (axisStartPoint.X > sheets.ahcy().hmu())
        {
            alignment = TextAlignment.Left;
            labelX = axisStartPoint.X;
            labelX += axis.pao();
        }
        else
        {
            alignment = TextAlignment.Right;
            labelX = axisStartPoint.X - axis.ozb;
            labelX -= axis.pao();
        }

        values = axis.ozh;
        // One flag decides whether max, min and major unit pass through MathHelper.ayjq; under the
        // same flag each label value passes through ayjr in the loop.
        if (axis.__ne7f6c011776e8db7cd330b54())
        {
            maxValue = MathHelper.ayjq(axis.__nb17ef6d19c7a5b1ee83b907c());
        }
        else
        {
            maxValue = axis.__nb17ef6d19c7a5b1ee83b907c();
        }
        if (axis.__ne7f6c011776e8db7cd330b54())
        {
            minValue = MathHelper.ayjq(axis.__nf5ca38f748a1d6eaf726b8a4());
        }
        else
        {
            minValue = axis.__nf5ca38f748a1d6eaf726b8a4();
        }
        if (axis.__ne7f6c011776e8db7cd330b54())
        {
            majorUnit = MathHelper.ayjq(axis.__n8527a891e224136950ff32ca());
        }
        else
        {
            majorUnit = axis.__n8527a891e224136950ff32ca();
        }

        for (index = 0; index < axis.ozh.Count; index++)
        {
            axisCrosses = (double)axis.ozh[index];
            if (axis.__ne7f6c011776e8db7cd330b54())
            {
                labelValue = MathHelper.ayjr(axisCrosses);
            }
            else
            {
                labelValue = axisCrosses;
            }

            // Only indexes 2 and up compare with the previous entry; indexes 0 and 1 compare with
            // the next one. An index with no next entry counts as major. The gap must equal
            // majorUnit exactly in floating point.
            if (index - 1 > 0)
            {
                isMajorValue = Math.Abs(MathHelper.ayjs(axisCrosses, Convert.ToDouble(values[index - 1]))) == majorUnit;
            }
            else
            {
                isMajorValue = index + 1 >= values.Count
                    || Math.Abs(MathHelper.ayjs(axisCrosses, Convert.ToDouble(values[index + 1]))) == majorUnit;
            }
            // A skipped entry gets neither a label nor a tick.
            if (!isMajorValue)
            {
                continue;
            }

            // The value's fraction of the range is scaled to pixels: min 0, max 100, height 200
            // and value 25 give 50.
            y = (float)((axisCrosses - minValue) / (maxValue - minValue) * sheets.ahcy().hmt());
            // This flag flips direction. When true, y is measured down from the top; when false,
            // up from the bottom. With start Y 400, height 200 and offset 50, that gives 250 or
            // 350.
            if (axis.__n44cb730c420480a0477b505a())
            {
                y = axisStartPoint.Y - axisWorkSheet.hmt() + y;
            }
            else
            {
                y = axisStartPoint.Y - y;
            }

            // Labels are drawn only when this kind is not None; the tick below is drawn either
            // way.
            if (axis.__n6f4b6612125fb3a0daecd279() != ValueKind8.None)
            {
                // For this token the value is divided by 100 and customFormat is replaced. Because
                // customFormat is declared outside the loop, the replacement carries over to every
                // later label.
                if (AxisTickCalculator.IsClosingToken(chartApplication))
                {
                    labelValue /= 100d;
                    customFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
                }

                // Without the flag, the value is scaled by ten to an integer-truncated exponent:
                // exponent 3 turns 2.5 into 2500.
                if (!axis.__ne7f6c011776e8db7cd330b54())
                {
                    labelValue = labelValue * Math.Pow(10d, (int)axis.ozw().__n6b86b273ff34fce19d6b804e());
                }
                color = axisCrossesFormat.__n6b86b273ff34fce19d6b804e();

                // The data point's format and linked flag apply only when the text style allows
                // it. Otherwise the axis's own formatting and the text style's format are used. In
                // both cases the colour may change with the value.
                if (useNumberFormat)
                {
                    text = TextFormatter.bbja(axis.pab().__n3d914f9348c9cc0ff8a79716(), (object)labelValue, customFormat, linkedNumFormat);
                    color = TextFormatter.bbja((object)labelValue, customFormat, color);
                }
                else
                {
                    text = FormatCellValue(axis, (object)labelValue);
                    color = TextFormatter.bbja((object)labelValue, axisCrossesFormat.__nd4735e3a265e16eee03f5971(), color);
                }

                //This label rec
                RectangleF labelBounds = new RectangleF(labelX, y - axis.ozc / 2f, axis.ozb, axis.ozc);
                // The label box is ozb wide and ozc tall, centred on y, and is rounded to whole
                // pixels before the text is drawn centred vertically.
                DrawRotatedText(graphics, Rectangle.Round(labelBounds), text, axisCrossesFormat.__nef2d127de37b942baad06145(),
                    axisCrossesFormat.__n5feceb66ffc86f38d952786c(), color, alignment, TextAlignment.Center);
            }

            // Every major entry gets a tick, whether or not it got a label.
            PaintBarSegment(graphics, axis, axisStartPoint.X, y);
        }

        // The top of the axis is passed as baseY and the bottom as maxXValue.
        PaintBarRange(graphics, axis, axisStartPoint.X, axisStartPoint.Y - axisWorkSheet.hmt(), axisStartPoint.Y);
    }

    /// <summary>
    /// Draws one tick of length pao at the given point. It draws nothing when the tick kind is None
    /// or when aykw on the line style is false.
    /// </summary>
    private static void PaintBarSegment(RenderContext2 graphics, ChartSeries2 axis, float baseX, float baseY)
    {
        ChartModel4 sheets;
        bool rightTick, leftTick;
        BorderStyle8 tickMark;
        if (axis.__n3fdba35f04dc8c462986c992() == BorderStyle8.None)
        {
            return;
        }
        if (!axis.pae().aykw())
        {
            return;
        }
        sheets = axis.pab();
        sheets.ahcy();
        rightTick = false;
        leftTick = false;
        tickMark = axis.__n3fdba35f04dc8c462986c992();
        // Cross draws both sides. Inside draws right, switching to left past hmu; Outside is the
        // reverse. Any other value draws nothing.
        switch (tickMark)
        {
            case BorderStyle8.Cross:
                rightTick = true;
                leftTick = true;
                break;
            case BorderStyle8.Inside:
                rightTick = true;
                if (baseX > sheets.ahcy().hmu())
                {
                    rightTick = false;
                    leftTick = true;
                }
                break;
            case BorderStyle8.Outside:
                leftTick = true;
                if (baseX > sheets.ahcy().hmu())
                {
                    leftTick = false;
                    rightTick = true;
                }
                break;
            default:
                break;
        }

        if (rightTick)
        {
            LineRenderer.DrawLine(graphics, baseX, baseY, baseX + axis.pao(), baseY,
                axis.pae());
        }

        if (leftTick)
        {
            LineRenderer.DrawLine(graphics, baseX - axis.pao(), baseY, baseX, baseY,
                axis.pae());
        }
    }

    /// <summary>
    /// Draws evenly spaced ticks of length pap between baseY (top) and maxXValue (bottom), using a
    /// separate tick kind.
    /// </summary>
    private static void PaintBarRange(RenderContext2 graphics, ChartSeries2 axis, float baseX, float baseY, float maxXValue)
    {
        ChartModel4 sheets;
        bool rightTick, leftTick;
        float curYValue, lineLen;
        BorderStyle8 tickMark;
        if (axis.__n4523540f1504cd17100c4835() == BorderStyle8.None)
        {
            return;
        }
        if (!axis.pae().aykw())
        {
            return;
        }
        sheets = axis.pab();
        sheets.ahcy();
        rightTick = false;
        leftTick = false;
        tickMark = axis.__n4523540f1504cd17100c4835();
        switch (tickMark)
        {
            case BorderStyle8.Cross:
                rightTick = true;
                leftTick = true;
                break;
            case BorderStyle8.Inside:
                rightTick = true;
                if (baseX > sheets.ahcy().hmu())
                {
                    rightTick = false;
                    leftTick = true;
                }
                break;
            case BorderStyle8.Outside:
                leftTick = true;
                if (baseX > sheets.ahcy().hmu())
                {
                    leftTick = false;
                    rightTick = true;
                }
                break;
            default:
                break;
        }

        // The pixel step is the interval divided by the value range, times the pixel height:
        // interval 10, range 100 and height 200 give 20.
        lineLen = (float)(axis.__n4ec9599fc203d176a301536c() / (axis.__nb17ef6d19c7a5b1ee83b907c() - axis.__nf5ca38f748a1d6eaf726b8a4()) * (maxXValue - baseY));
        // When true, ticks start at the top and step down; otherwise they start at the bottom with
        // a negative step.
        if (axis.__n44cb730c420480a0477b505a())
        {
            curYValue = baseY;
        }
        else
        {
            curYValue = maxXValue;
            lineLen = -lineLen;
        }

        // The do-while always draws the first tick. It stops on a zero step or once y leaves the
        // top-to-bottom span; top 200, bottom 400 and step 20 give ticks at 200, 220, and so on up
        // to 400.
        do
        {
            if (rightTick)
            {
                LineRenderer.DrawLine(graphics, baseX, curYValue, baseX + axis.pap(), curYValue,
                    axis.pae());
            }
            if (leftTick)
            {
                LineRenderer.DrawLine(graphics, baseX - axis.pap(), curYValue, baseX, curYValue,
                    axis.pae());
            }
            curYValue += lineLen;
        }
        while (lineLen != 0f && baseY <= curYValue && curYValue <= maxXValue);
    }
}
