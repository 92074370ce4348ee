/*
 * Draws a value axis onto a chart: the axis line, its tick labels, its major tick marks and its
 * minor tick marks. PaintLabel draws a vertical line up from an anchor point by the plot height.
 * It then walks the scale's shown values, maps each one to a Y coordinate between minimum and
 * maximum, and draws a formatted label for non-category axes and a major tick at that Y. After the
 * loop it hands the full axis span to the minor-tick overload. Both DrawSegment overloads draw
 * with scale.arvf(), and choose the side of the axis from the crossing style and from whether the
 * axis X lies right of alfh().agvb().
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout2
{
    internal static void PaintLabel(RenderContext2 context, AxisScale scale)
    {
        // When this check holds, nothing is drawn at all, not even the axis line.
        if (scale.arvd().alfc().hli())
            return;

        ChartModel oParentWorkbook = scale.arvd();
        TokenKind oTickLabelSettings = oParentWorkbook.__n6b51d431df5d7f141cbececc();
        Metrics oFont = oParentWorkbook.alfh();

        // The anchor is the bottom end of the axis line, and every tick Y is measured upward from
        // it.
        PointF oTickLabelPoint = Geometry.albf(oParentWorkbook);

        // The axis line rises by agva(), the same height used below to scale values into pixels.
        scale.arvf().__n5feceb66ffc86f38d952786c(
                oTickLabelPoint.X, oTickLabelPoint.Y, oTickLabelPoint.X, oTickLabelPoint.Y - oFont.agva());

        LabelStyle oTickMarkSettings = scale.arvi();
        // The number format comes only from the first series' first data point. If that point is
        // null, the format is empty, linking is false and custom strings stay off.
        DataSeries oFirstWorkSheetChartSerie = oParentWorkbook.alfb().own(0);
        DataPoint2 oNumberFormat = oFirstWorkSheetChartSerie.agxm().hju(0);

        string sNumberFormat = oNumberFormat != null ? oNumberFormat.__n4523540f1504cd17100c4835() : "";
        bool bLinkedToSource = oNumberFormat != null && oNumberFormat.__n4ec9599fc203d176a301536c();
        bool bCustomStringsInXAxis = false;

        if (oTickMarkSettings.__n4e07408562bedb8b60ce05c1() && oNumberFormat != null)
            bCustomStringsInXAxis = true;

        float fTextX;
        TextAlignment nHorizontalAlignment;

        // An axis right of agvb() gets left-aligned labels placed past the tick length arvo().
        // Otherwise a box of width aruc ends arvo() left of the axis, for example X=50, aruc=40,
        // arvo=5 gives a box from 5 to 45.
        if (oTickLabelPoint.X > oParentWorkbook.alfh().agvb())
        {
            nHorizontalAlignment = TextAlignment.Left;
            fTextX = oTickLabelPoint.X;
            fTextX += scale.arvo();
        }
        else
        {
            nHorizontalAlignment = TextAlignment.Right;
            fTextX = oTickLabelPoint.X - scale.aruc;
            fTextX -= scale.arvo();
        }

        ArrayList oShownValues = scale.arui;

        // With the flag set, the bounds pass through arvc so they share a space with the shown
        // values used for positions, while label text goes through arux.
        double dMaximum = scale.__ne7f6c011776e8db7cd330b54()
            ? scale.arvc(scale.__nb17ef6d19c7a5b1ee83b907c())
            : scale.__nb17ef6d19c7a5b1ee83b907c();
        double dMinimum = scale.__ne7f6c011776e8db7cd330b54()
            ? scale.arvc(scale.__nf5ca38f748a1d6eaf726b8a4())
            : scale.__nf5ca38f748a1d6eaf726b8a4();
        double dInterval = scale.__ne7f6c011776e8db7cd330b54()
            ? scale.arvc(scale.__n8527a891e224136950ff32ca())
            : scale.__n8527a891e224136950ff32ca();

        for (int i = 0; i < scale.arui.Count; i++)
        {
            double dShownValue = (double)scale.arui[i];
            double dLabelValue = scale.__ne7f6c011776e8db7cd330b54() ? scale.arux(dShownValue) : dShownValue;

            // A value whose spacing to its neighbour is not exactly the interval is skipped, with
            // no label and no major tick. From i=2 on it is compared with the previous value, and
            // for i=0 and i=1 with the next one.
            if (i - 1 > 0)
            {
                if (Math.Abs(ShapeGeometry2.SubtractRounded(dShownValue, Convert.ToDouble(oShownValues[i - 1]))) != dInterval)
                    continue;
            }
            else if (i + 1 < oShownValues.Count &&
                Math.Abs(ShapeGeometry2.SubtractRounded(dShownValue, Convert.ToDouble(oShownValues[i + 1]))) != dInterval)
            {
                continue;
            }

            // Fraction of the range times plot height. With min 0, max 100, height 200 and value
            // 25, this gives 50.
            float fTickMarkTextDiffY = (float)((dShownValue - dMinimum) / (dMaximum - dMinimum) * oParentWorkbook.alfh().agva());

            // When this flag is set, offsets run down from the top (Y-200+50 = Y-150 in the
            // example). Otherwise they run up from the anchor (Y-50).
            if (scale.__n73475cb40a568e8da8a045ce())
                fTickMarkTextDiffY = oTickLabelPoint.Y - oFont.agva() + fTickMarkTextDiffY;
            else
                fTickMarkTextDiffY = oTickLabelPoint.Y - fTickMarkTextDiffY;

            if (scale.__n6f4b6612125fb3a0daecd279() != ValueKind8.Category)
            {
                if (AxisLabelLayout.IsIdentifierStart(oTickLabelSettings))
                {
                    // Under this token kind the value is divided by 100 and the format string is
                    // replaced.
                    dLabelValue /= 100d;
                    sNumberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
                }

                if (!scale.__ne7f6c011776e8db7cd330b54())
                    dLabelValue = dLabelValue * Math.Pow(10d, (int)scale.arux().__n6b86b273ff34fce19d6b804e());

                string sXAxisLabel;
                Color oTickTextColor = oTickMarkSettings.__n6b86b273ff34fce19d6b804e();

                if (!bCustomStringsInXAxis)
                {
                    sXAxisLabel = FormatCellValue(scale, dLabelValue);
                    // The format can override the tick text colour. Without custom strings, the
                    // tick settings' own format decides it.
                    oTickTextColor = CellRenderer3.ResolveColor(dLabelValue, oTickMarkSettings.__nd4735e3a265e16eee03f5971(), oTickTextColor);
                }
                else
                {
                    sXAxisLabel = CellRenderer3.FormatValue(oParentWorkbook.__n3d914f9348c9cc0ff8a79716(), dLabelValue, sNumberFormat, bLinkedToSource);
                    oTickTextColor = CellRenderer3.ResolveColor(dLabelValue, sNumberFormat, oTickTextColor);
                }

                // The label box is arud tall and centred vertically on the tick Y.
                RectangleF oTextBounds = new RectangleF(fTextX, fTickMarkTextDiffY - scale.arud / 2f, scale.aruc, scale.arud);
                DrawRotatedText(
                    context, Rectangle.Round(oTextBounds), sXAxisLabel, oTickMarkSettings.__nef2d127de37b942baad06145(),
                    oTickMarkSettings.__n5feceb66ffc86f38d952786c(), oTickTextColor, nHorizontalAlignment, TextAlignment.Center);
            }

            // The major tick is drawn for category axes too, after any label.
            DrawSegment(context, scale, oTickLabelPoint.X, fTickMarkTextDiffY);
        }

        // Minor ticks cover the whole axis, from its top (Y minus height) down to the anchor Y.
        DrawSegment(
                context, scale, oTickLabelPoint.X, oTickLabelPoint.Y - oFont.agva(), oTickLabelPoint.Y);
    }

    /// <summary>
    /// Draws one major tick of length arvo() at the given Y, unless the major style is None or
    /// arvf().agyw() is false.
    /// </summary>
    private static void DrawSegment(RenderContext2 context, AxisScale scale,
        float fXPos, float fYPos)
    {
        if (scale.__n3fdba35f04dc8c462986c992() == BorderStyle8.None)
            return;

        if (!scale.arvf().agyw())
            return;

        ChartModel oParentWorkbook = scale.arvd();
        Metrics oFont = oParentWorkbook.alfh();

        bool bInsideHorizontal = false, bOutsideHorizontal = false;
        BorderStyle8 nCrossing = scale.__n3fdba35f04dc8c462986c992();

        switch (nCrossing)
        {
            case BorderStyle8.Cross:
                bInsideHorizontal = true;
                bOutsideHorizontal = true;
                break;
            case BorderStyle8.Inside:
                bInsideHorizontal = true;
                if (fXPos > oParentWorkbook.alfh().agvb())
                {
                    bInsideHorizontal = false;
                    bOutsideHorizontal = true;
                }
                break;
            case BorderStyle8.None:
                break;
            case BorderStyle8.Outside:
                bOutsideHorizontal = true;
                if (fXPos > oParentWorkbook.alfh().agvb())
                {
                    bOutsideHorizontal = false;
                    bInsideHorizontal = true;
                }
                break;
        }

        if (bInsideHorizontal == true)
        {
            scale.arvf().__n5feceb66ffc86f38d952786c(
                    fXPos, fYPos, fXPos + scale.arvo(), fYPos);
        }
        if (bOutsideHorizontal == true)
        {
            scale.arvf().__n5feceb66ffc86f38d952786c(
                    fXPos - scale.arvo(), fYPos, fXPos, fYPos);
        }
    }

    /// <summary>
    /// Draws minor ticks between a top Y and a bottom Y, using its own style and the length arvp().
    /// </summary>
    private static void DrawSegment(RenderContext2 context, AxisScale scale,
        float fXPos, float fTickMarkYPos, float fYPos)
    {
        if (scale.__n4523540f1504cd17100c4835() == BorderStyle8.None)
            return;

        if (!scale.arvf().agyw())
            return;

        ChartModel oParentWorkbook = scale.arvd();
        Metrics oFont = oParentWorkbook.alfh();

        bool bInsideHorizontal = false, bOutsideHorizontal = false;
        float fStart, fStep, fValue;
        BorderStyle8 nCrossing = scale.__n4523540f1504cd17100c4835();

        switch (nCrossing)
        {
            case BorderStyle8.Cross:
                bInsideHorizontal = true;
                bOutsideHorizontal = true;
                break;
            case BorderStyle8.Inside:
                bInsideHorizontal = true;
                if (fXPos > oParentWorkbook.alfh().agvb())
                {
                    bInsideHorizontal = false;
                    bOutsideHorizontal = true;
                }
                break;
            case BorderStyle8.None:
                break;
            case BorderStyle8.Outside:
                bOutsideHorizontal = true;
                if (fXPos > oParentWorkbook.alfh().agvb())
                {
                    bOutsideHorizontal = false;
                    bInsideHorizontal = true;
                }
                break;
        }

        // Pixel gap per minor unit, for example 10/(100-0)*200 = 20. It uses the raw maximum and
        // minimum, not the arvc-transformed ones.
        fStep = (float)(scale.__n4ec9599fc203d176a301536c() /
                    (scale.__nb17ef6d19c7a5b1ee83b907c() - scale.__nf5ca38f748a1d6eaf726b8a4()) * (fYPos - fTickMarkYPos));

        // In reversed mode ticks start at the top and move down. Otherwise they start at the
        // bottom and the step is negated to move up.
        if (scale.__n73475cb40a568e8da8a045ce())
        {
            fStart = fTickMarkYPos;
        }
        else
        {
            fStart = fYPos;
            fStep = -fStep;
        }

        fValue = fStart;
        // The first tick is drawn before any check. A zero step draws just that one, and the loop
        // stops once the value leaves the top-to-bottom range.
        do
        {
            if (bInsideHorizontal == true)
            {
                scale.arvf().__n5feceb66ffc86f38d952786c(
                        fXPos, fValue, fXPos + scale.arvp(), fValue);
            }
            if (bOutsideHorizontal == true)
            {
                scale.arvf().__n5feceb66ffc86f38d952786c(
                        fXPos - scale.arvp(), fValue, fXPos, fValue);
            }
            fValue += fStep;
        }
        while (fStep != 0 && fTickMarkYPos <= fValue && fValue <= fYPos);
    }
}
