/*
 * Draws a vertical value axis for a chart: the axis line, a text label at each major tick, and
 * major and minor tick marks. RenderCellText walks the tick values stored on the AxisScale and
 * maps each one to a pixel height along the axis. It formats and draws that tick's label and calls
 * DrawUnderline for the major mark at that height. It ends with DrawBorderSegment, which steps
 * minor marks across the whole axis span. All three read sizes from the chart's LayoutMetrics and
 * choose a side by comparing the axis x with its hcj value.
 */
using System;
using System.Drawing;
using System.Collections;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal partial struct LabelLayout
{

    internal static void RenderCellText(RenderContext3 A_0, AxisScale A_1)
    {
        if (A_1.oen().afni().aflb())
        {
            return;
        }

        ChartData2 iWorkbook = A_1.oen();
        TokenKind3 sheet = iWorkbook.__n6b51d431df5d7f141cbececc();
        LayoutMetrics axis = iWorkbook.afnn();
        System.Drawing.PointF xPoint = EdgePoints.aqbc(iWorkbook);
        // The axis line runs upward from the origin point by the layout height, so the axis
        // occupies [Y - hci, Y] in screen coordinates.
        LineDrawer.wtv(A_0, xPoint.X, xPoint.Y, xPoint.X, xPoint.Y - axis.hci(), A_1.oeq());

        TextStyle axisTx = A_1.oet();
        ChartSeries2 aCategories = iWorkbook.afnh().aqbq(0);
        DataPoint aText = aCategories.mbw().obx(0);
        string format = aText != null ? aText.__n4523540f1504cd17100c4835() : "";
        bool isDateTime = aText != null && aText.__n4ec9599fc203d176a301536c();
        bool useSourceFormat = false;
        // Source formatting is only possible when the first category's first point exists, because
        // its format string and date flag are what get used.
        if (axisTx.__n4e07408562bedb8b60ce05c1() && aText != null)
        {
            useSourceFormat = true;
        }

        float textX = 0f;
        TextAlignment alignment = TextAlignment.Right;
        // An axis to the right of hcj puts labels on its right, left-aligned; otherwise labels sit
        // left of the axis in a box of width odn, right-aligned, with a gap of ofa either way.
        if (xPoint.X > iWorkbook.afnn().hcj())
        {
            alignment = TextAlignment.Left;
            textX = xPoint.X + A_1.ofa();
        }
        else
        {
            textX = xPoint.X - A_1.odn - A_1.ofa();
        }

        ArrayList ticks = A_1.odt;
        // When the scale flag is set, the bounds and major unit are mapped through awkm so that
        // they match the mapped tick positions used below.
        double yMax = A_1.__ne7f6c011776e8db7cd330b54()
            ? MathUtil2.awkm(A_1.__nb17ef6d19c7a5b1ee83b907c())
            : A_1.__nb17ef6d19c7a5b1ee83b907c();
        double yMin = A_1.__ne7f6c011776e8db7cd330b54()
            ? MathUtil2.awkm(A_1.__nf5ca38f748a1d6eaf726b8a4())
            : A_1.__nf5ca38f748a1d6eaf726b8a4();
        double majorUnit = A_1.__ne7f6c011776e8db7cd330b54()
            ? MathUtil2.awkm(A_1.__n8527a891e224136950ff32ca())
            : A_1.__n8527a891e224136950ff32ca();

        for (int i = 0; i < A_1.odt.Count; i++)
        {
            double tickData = (double)A_1.odt[i];
            double value = A_1.__ne7f6c011776e8db7cd330b54() ? MathUtil2.awkn(tickData) : tickData;

            bool isOnMajorUnit;
            // From index 2 on, a tick is compared with its predecessor; indices 0 and 1 are
            // compared with their successor, and a tick with no successor counts as major. Only
            // ticks whose spacing equals the major unit get a label and mark.
            if (i - 1 > 0)
            {
                isOnMajorUnit = Math.Abs(MathUtil2.awko(tickData, Convert.ToDouble(ticks[i - 1]))) == majorUnit;
            }
            else
            {
                isOnMajorUnit = i + 1 >= ticks.Count ||
                    Math.Abs(MathUtil2.awko(tickData, Convert.ToDouble(ticks[i + 1]))) == majorUnit;
            }

            if (!isOnMajorUnit)
            {
                continue;
            }

            // Linear interpolation into the axis height: with yMin 0, yMax 100, tick 25 and height
            // 200, the offset is 50 pixels.
            float startY = (float)((tickData - yMin) / (yMax - yMin) * iWorkbook.afnn().hci());
            // When this flag is set, the offset is measured down from the top of the axis;
            // otherwise it is measured up from the origin, so the 50-pixel example lands at Y -
            // 50.
            if (A_1.__n44cb730c420480a0477b505a())
            {
                startY = xPoint.Y - axis.hci() + startY;
            }
            else
            {
                startY = xPoint.Y - startY;
            }

            if (A_1.__n6f4b6612125fb3a0daecd279() != LayoutMode2.None)
            {
                if (LayoutCalculator.IsKeywordToken(sheet))
                {
                    // Under this token kind the value is divided by 100 and the format string is
                    // replaced, so a shown 25 becomes 0.25 before formatting.
                    value /= 100d;
                    format = RecordTableEnumerator.b("⌒〔", 8);
                }

                string xText = "";
                // On an unmapped scale the value is multiplied by 10 raised to the integer from
                // oei, so an exponent of 3 turns 2 into 2000.
                double data = A_1.__ne7f6c011776e8db7cd330b54()
                    ? value
                    : value * Math.Pow(10d, (int)A_1.oei().__n6b86b273ff34fce19d6b804e());
                System.Drawing.Color fillColor = axisTx.__n6b86b273ff34fce19d6b804e();
                if (!useSourceFormat)
                {
                    xText = FormatCellValue(A_1, data);
                    // The format can also change the text colour, so the colour is recomputed from
                    // the same value and format that produced the text.
                    fillColor = TextFormatter.ApplyFormat(data, axisTx.__nd4735e3a265e16eee03f5971(), fillColor);
                }
                else
                {
                    xText = TextFormatter.ApplyFormat(A_1.oen().__n3d914f9348c9cc0ff8a79716(), data, format, isDateTime);
                    fillColor = TextFormatter.ApplyFormat(data, format, fillColor);
                }

                // The label box is odo tall and is centred vertically on the tick height.
                RectangleF drawRect = new RectangleF(textX, startY - A_1.odo / 2f, A_1.odn, A_1.odo);
                DrawAlignedText(A_0, Rectangle.Round(drawRect), xText, axisTx.__nef2d127de37b942baad06145(), axisTx.__n5feceb66ffc86f38d952786c(), fillColor, alignment, TextAlignment.Center);
            }

            DrawUnderline(A_0, A_1, xPoint.X, startY);
        }

        DrawBorderSegment(A_0, A_1, xPoint.X, xPoint.Y - axis.hci(), xPoint.Y);
    }

    /// <summary>
    /// Draws one major tick mark at (A_2, A_3). The long segment extends right by ofa and the short
    /// segment extends left. For Inner and Outer the two swap when the axis lies right of hcj,
    /// which keeps each mark on the same side relative to the plot.
    /// </summary>
    private static void DrawUnderline(RenderContext3 A_0, AxisScale A_1, float A_2, float A_3)
    {
        // Nothing is drawn when the mark kind is None or when the line style reports false from
        // awls.
        if (A_1.__n3fdba35f04dc8c462986c992() == EdgeKind.None || !A_1.oeq().awls())
        {
            return;
        }

        ChartData2 iWorkbook = A_1.oen();
        LayoutMetrics axis = iWorkbook.afnn();

        bool drawlongTickMarkLine = false;
        bool drawShortTickMarkLine = false;
        EdgeKind tickMark = A_1.__n3fdba35f04dc8c462986c992();

        switch (tickMark)
        {
            case EdgeKind.Cross:
                drawlongTickMarkLine = true;
                drawShortTickMarkLine = true;
                break;
            case EdgeKind.Inner:
                drawlongTickMarkLine = true;
                if (A_2 > iWorkbook.afnn().hcj())
                {
                    drawlongTickMarkLine = false;
                    drawShortTickMarkLine = true;
                }
                break;
            case EdgeKind.Outer:
                drawShortTickMarkLine = true;
                if (A_2 > iWorkbook.afnn().hcj())
                {
                    drawShortTickMarkLine = false;
                    drawlongTickMarkLine = true;
                }
                break;
        }

        if (drawlongTickMarkLine)
        {
            LineDrawer.wtv(A_0, A_2, A_3, A_2 + A_1.ofa(), A_3,
                      A_1.oeq());
        }

        if (drawShortTickMarkLine)
        {
            LineDrawer.wtv(A_0, A_2 - A_1.ofa(), A_3, A_2, A_3,
                A_1.oeq());
        }
    }

    /// <summary>
    /// Draws minor tick marks of length ofb between A_3 (top) and A_4 (bottom) at axis x A_2,
    /// choosing sides the same way DrawUnderline does.
    /// </summary>
    private static void DrawBorderSegment(RenderContext3 A_0, AxisScale A_1,
        float A_2, float A_3, float A_4)
    {
        if (A_1.__n4523540f1504cd17100c4835() == EdgeKind.None || !A_1.oeq().awls())
        {
            return;
        }

        ChartData2 iWorkbook = A_1.oen();
        LayoutMetrics axis = iWorkbook.afnn();
        bool drawlongTickMarkLine = false;
        bool drawShortTickMarkLine = false;
        EdgeKind tickMark = A_1.__n4523540f1504cd17100c4835();
        float tickMarkStartY = 0;
        float tickMarkSpacing = 0;

        switch (tickMark)
        {
            case EdgeKind.Cross:
                drawlongTickMarkLine = true;
                drawShortTickMarkLine = true;
                break;
            case EdgeKind.Inner:
                drawlongTickMarkLine = true;
                if (A_2 > iWorkbook.afnn().hcj())
                {
                    drawlongTickMarkLine = false;
                    drawShortTickMarkLine = true;
                }
                break;
            case EdgeKind.Outer:
                drawShortTickMarkLine = true;
                if (A_2 > iWorkbook.afnn().hcj())
                {
                    drawShortTickMarkLine = false;
                    drawlongTickMarkLine = true;
                }
                break;
        }

        // Converts the minor unit into pixels: a unit of 5 over a range of 0 to 100 on a 200-pixel
        // span gives 10 pixels per step.
        tickMarkSpacing = (float)(A_1.__n4ec9599fc203d176a301536c() / (A_1.__nb17ef6d19c7a5b1ee83b907c() - A_1.__nf5ca38f748a1d6eaf726b8a4()) * (A_4 - A_3));
        if (A_1.__n44cb730c420480a0477b505a())
        {
            tickMarkStartY = A_3;
        }
        else
        {
            // In the non-reversed case marks start at the bottom and the step is negated, so they
            // climb toward the top.
            tickMarkStartY = A_4;
            tickMarkSpacing = -tickMarkSpacing;
        }

        float y = tickMarkStartY;
        do
        {
            if (drawlongTickMarkLine)
            {
                LineDrawer.wtv(A_0, A_2, y, A_2 + A_1.ofb(), y,
                          A_1.oeq());
            }

            if (drawShortTickMarkLine)
            {
                LineDrawer.wtv(A_0, A_2 - A_1.ofb(), y, A_2, y,
                  A_1.oeq());
            }

            y += tickMarkSpacing;
        }
        while (A_3 <= y && y <= A_4);
    }
}
