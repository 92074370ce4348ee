/*
 * Renders a horizontal value axis: the axis line at a given vertical position, a label and a
 * RenderBorder mark for each tick value spaced by the major unit, then evenly stepped tick marks
 * through DrawLabelLine. DrawDataLabels maps each tick value from the scale's range onto the
 * rectangle's width, left to right or mirrored depending on a flag of scale. Label text comes
 * either from the first data point's format or from FormatCellValue, after optional division by
 * 100 and a power-of-ten multiplier. The layout object taken from the scale has its box moved
 * before the loops, and its aqjd is called only after all drawing.
 */
using System;
using System.Drawing;

internal partial struct CellTextRenderer
{
    /// <summary>
    /// Draws the axis line, the labels of the major ticks and the tick marks.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="scale">The scale.</param>
    /// <param name="opposite">if set to <c>true</c> the labels and ticks are placed on the other side.</param>
    /// <param name="position">The position of the axis line.</param>
    /// <param name="valueAxisRectangle">The value axis rectangle.</param>
    /// <param name="axisModel">The axis model.</param>
    internal static void DrawDataLabels(RenderContext context, CellContext2 scale, bool opposite,
                                  float position, Rectangle valueAxisRectangle, CellFormat3 axisModel)
    {
        // When MathHelper.adux holds for the rectangle nothing is drawn, not even the axis line.
        if (MathHelper.adux(valueAxisRectangle))
            return;

        CellKind4 chartKind = axisModel.afwh();
        ChartArea blockModel = scale.aqni();
        LabelStyle lineFormat = scale.__ne7f6c011776e8db7cd330b54();
        // The format and the showUnits flag come from the first entry of the collection returned
        // by afvv; both fall back to null and false when that entry is null.
        DataPoint dataPoint = axisModel.afvv().hhe(0);
        string format = dataPoint != null ? dataPoint.__n4523540f1504cd17100c4835() : null;
        bool showUnits = dataPoint != null && dataPoint.__n4ec9599fc203d176a301536c();
        bool useSourceFormat = false;

        // The data point's format is used only when the style flag is set and a data point exists;
        // otherwise FormatCellValue builds the text.
        if (lineFormat.__n4e07408562bedb8b60ce05c1() && dataPoint != null)
        {
            useSourceFormat = true;
        }

        // The axis line spans the full rectangle width at the given position and is drawn before
        // any label or mark.
        scale.aqnk().afxi((float)valueAxisRectangle.X, position, (float)valueAxisRectangle.Right, position);

        ItemLayout legendInstance = scale.__n4b227777d4dd1fc61c6f884f();
        float fMidValue = 0f;
        // Labels lose twice the aqnl value from their height, and left is half the label width, so
        // each label box is centred on its tick.
        float fHeightPlusPadding = 2 * scale.aqnl();
        float left = scale.aqmh / 2f;

        // aqmo picks the label row: 1 below the rectangle, 2 above it, 3 beside the axis line on
        // the side chosen by opposite; 0 draws no labels, and any other value leaves fMidValue at
        // 0.
        if (scale.aqmo == 1)
        {
            // Example: Bottom 200, aqnl 3 and aqmi 20 give fMidValue 206 and a layout Y of 226.
            fMidValue = valueAxisRectangle.Bottom;
            fMidValue = fMidValue + fHeightPlusPadding;
            legendInstance.aqjc().hhr.Y = (int)(fMidValue + scale.aqmi);
        }
        else if (scale.aqmo == 2)
        {
            // Above the rectangle the row starts aqmi above its top, and the layout box is lifted
            // further by the value from __n535fa30d7e25dd8a49f15367.
            fMidValue = valueAxisRectangle.Y - scale.aqmi;
            legendInstance.aqjc().hhr.Y = (int)fMidValue - legendInstance.aqjc().__n535fa30d7e25dd8a49f15367();
        }
        else if (scale.aqmo == 3)
        {
            if (!opposite)
            {
                fMidValue = position;
                fMidValue = fMidValue + fHeightPlusPadding;
                legendInstance.aqjc().hhr.Y = (int)(fMidValue + scale.aqmi);
            }
            else
            {
                fMidValue = position - scale.aqmi;
                legendInstance.aqjc().hhr.Y = (int)fMidValue - legendInstance.aqjc().__n535fa30d7e25dd8a49f15367();
            }
        }

        // The layout box is right-aligned with the rectangle's right edge.
        legendInstance.aqjc().hhr.X = valueAxisRectangle.Right - legendInstance.aqjc().hhr.Width;

        // When this flag is false ticks run in list order with the minimum at the left; otherwise
        // the list is walked backwards and the maximum sits at the left.
        if (!scale.__n2c624232cdd221771294dfbb())
        {
            for (int i = 0; i < scale.aqmn.Count; i++)
            {
                double dValue = (double)scale.aqmn[i];

                // Skip the ticks that are not spaced by the major unit.
                if (i - 1 > 0)
                {
                    // A tick is kept only if its distance to the previous value equals the major
                    // unit, both passed through MathHelper.adut with the digit count found from
                    // the two values; for indexes 0 and 1 the next value is compared instead.
                    double previous = (double)scale.aqmn[i - 1];
                    int digits = MathHelper.adut(new double[] { dValue, previous });
                    if (Math.Abs(MathHelper.aduy(dValue, previous)) !=
                        MathHelper.adut(scale.__n8527a891e224136950ff32ca(), digits))
                        continue;
                }
                else if (i + 1 < scale.aqmn.Count)
                {
                    double next = (double)scale.aqmn[i + 1];
                    int digits = MathHelper.adut(new double[] { dValue, next });
                    if (Math.Abs(MathHelper.aduy(dValue, next)) !=
                        MathHelper.adut(scale.__n8527a891e224136950ff32ca(), digits))
                        continue;
                }

                // Linear mapping of the value into the rectangle; example: X 50, Width 400, range
                // 0 to 100 and value 25 give 150.
                float fValue = (float)(valueAxisRectangle.X +
                                (dValue - scale.__nf5ca38f748a1d6eaf726b8a4()) /
                                (scale.__nb17ef6d19c7a5b1ee83b907c() - scale.__nf5ca38f748a1d6eaf726b8a4()) *
                                valueAxisRectangle.Width);

                if (scale.aqmo != 0)
                {
                    // When awyq holds for the chart kind the value is divided by 100, so 50
                    // becomes 0.5, and format is replaced; the replacement stays for all later
                    // ticks because format is shared by the loop.
                    if (SeriesFactory.awyq(chartKind))
                    {
                        dValue /= 100d;
                        format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
                    }

                    string displayUnitText = "";
                    Color displayUnitTextColor = lineFormat.__n6b86b273ff34fce19d6b804e();
                    // The value is scaled by ten to the truncated integer power read from the
                    // layout; an exponent of -3 turns 2500 into 2.5.
                    dValue = dValue * Math.Pow(10d, (int)scale.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());

                    // The data point's format drives both the text and the colour, with the
                    // style's colour passed to TextFormatter3.xfy as the default.
                    if (useSourceFormat)
                    {
                        displayUnitText = TextFormatter3.xfy(blockModel.__n3d914f9348c9cc0ff8a79716(),
                                    (object)dValue, format, showUnits);
                        displayUnitTextColor = TextFormatter3.xfy((object)dValue,
                                    format, displayUnitTextColor);
                    }
                    else
                    {
                        // Without a data point format the text comes from FormatCellValue, and the
                        // colour from the style's own format.
                        displayUnitText = FormatCellValue(scale, (object)dValue);
                        displayUnitTextColor = TextFormatter3.xfy((object)dValue,
                                    lineFormat.__nd4735e3a265e16eee03f5971(), displayUnitTextColor);
                    }

                    // Example: fValue 150 and aqmh 40 give a box from x 130, 40 wide, with its top
                    // at fMidValue.
                    DrawRotatedText(context, Rectangle.Round(new RectangleF(fValue - left, fMidValue,
                        scale.aqmh, scale.aqmi - fHeightPlusPadding)), displayUnitText,
                        lineFormat.__nef2d127de37b942baad06145(), lineFormat.__n19581e27de7ced00ff1ce50b(),
                        displayUnitTextColor, Alignment4.Center, Alignment4.Center);
                }

                // RenderBorder runs for every kept tick, even when aqmo is 0 and no label is
                // drawn.
                RenderBorder(context, scale, opposite, fValue, position, valueAxisRectangle);
            }
        }
        else
        {
            // Same steps as the ascending loop, walking the list from its last value down.
            for (int i = scale.aqmn.Count - 1; i >= 0; i--)
            {
                double dValue = (double)scale.aqmn[i];

                // Skip the ticks that are not spaced by the major unit.
                if (i - 1 > 0)
                {
                    double previous = (double)scale.aqmn[i - 1];
                    int digits = MathHelper.adut(new double[] { dValue, previous });
                    if (Math.Abs(MathHelper.aduy(dValue, previous)) !=
                        MathHelper.adut(scale.__n8527a891e224136950ff32ca(), digits))
                        continue;
                }
                else if (i + 1 < scale.aqmn.Count)
                {
                    double next = (double)scale.aqmn[i + 1];
                    int digits = MathHelper.adut(new double[] { dValue, next });
                    if (Math.Abs(MathHelper.aduy(dValue, next)) !=
                        MathHelper.adut(scale.__n8527a891e224136950ff32ca(), digits))
                        continue;
                }

                // Mirrored mapping: with the numbers above, value 25 lands at 50 + 75 / 100 * 400
                // = 350.
                float fValue = (float)(valueAxisRectangle.X +
                               (scale.__nb17ef6d19c7a5b1ee83b907c() - dValue) /
                               (scale.__nb17ef6d19c7a5b1ee83b907c() - scale.__nf5ca38f748a1d6eaf726b8a4()) *
                               valueAxisRectangle.Width);

                if (scale.aqmo != 0)
                {
                    if (SeriesFactory.awyq(chartKind))
                    {
                        dValue /= 100d;
                        format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
                    }

                    string displayUnitText = "";
                    Color displayUnitTextColor = lineFormat.__n6b86b273ff34fce19d6b804e();
                    dValue = dValue * Math.Pow(10d, (int)scale.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());

                    if (useSourceFormat)
                    {
                        displayUnitText = TextFormatter3.xfy(blockModel.__n3d914f9348c9cc0ff8a79716(),
                                    (object)dValue, format, showUnits);
                        displayUnitTextColor = TextFormatter3.xfy((object)dValue,
                                    format, displayUnitTextColor);
                    }
                    else
                    {
                        displayUnitText = FormatCellValue(scale, (object)dValue);
                        displayUnitTextColor = TextFormatter3.xfy((object)dValue,
                                    lineFormat.__nd4735e3a265e16eee03f5971(), displayUnitTextColor);
                    }

                    DrawRotatedText(context, Rectangle.Round(new RectangleF(fValue - left, fMidValue,
                        scale.aqmh, scale.aqmi - fHeightPlusPadding)), displayUnitText,
                        lineFormat.__nef2d127de37b942baad06145(), lineFormat.__n19581e27de7ced00ff1ce50b(),
                        displayUnitTextColor, Alignment4.Center, Alignment4.Center);
                }

                RenderBorder(context, scale, opposite, fValue, position, valueAxisRectangle);
            }
        }

        // Tick marks are drawn across the whole rectangle width after all labels.
        DrawLabelLine(context, scale, opposite, position, (float)valueAxisRectangle.X, (float)valueAxisRectangle.Right, valueAxisRectangle);
        // aqjd is called on the layout object only after every label and mark has been drawn.
        legendInstance.aqjd();
    }

    /// <summary>
    /// Draws the tick marks along the axis line between the start and the end.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="scale">The scale.</param>
    /// <param name="opposite">if set to <c>true</c> the tick marks are turned to the other side.</param>
    /// <param name="position">The position of the axis line.</param>
    /// <param name="start">The start of the axis line.</param>
    /// <param name="end">The end of the axis line.</param>
    /// <param name="valueAxisRectangle">The value axis rectangle.</param>
    private static void DrawLabelLine(RenderContext context, CellContext2 scale, bool opposite,
                                      float position, float start, float end, Rectangle valueAxisRectangle)
    {
        // No marks are drawn when the scale's mark style is None.
        if (scale.__n4523540f1504cd17100c4835() == EdgeKind.None)
            return;

        // The aqmq flag of the resolved style turns the marks to the other side.
        CellContext2 ino = ResolveCellStyle(scale);

        bool bHigher = false;
        bool bLower = false;

        EdgeKind lineStyle = scale.__n4523540f1504cd17100c4835();

        // bHigher draws a mark upward from the axis line, bLower downward; Cross sets both.
        switch (lineStyle)
        {
            case EdgeKind.Cross:
                bHigher = true;
                bLower = true;
                break;
            // Inside marks point up, or down when opposite; aqmq then reverses that choice.
            case EdgeKind.Inside:
                bHigher = true;
                if (opposite)
                {
                    bHigher = false;
                    bLower = true;
                }
                if (ino.aqmq)
                {
                    if (!opposite)
                    {
                        bHigher = false;
                        bLower = true;
                    }
                    else
                    {
                        bHigher = true;
                        bLower = false;
                    }
                }
                break;
            case EdgeKind.None:
                break;
            // Outside marks point down, or up when opposite; aqmq then reverses that choice.
            case EdgeKind.Outside:
                bLower = true;
                if (opposite)
                {
                    bLower = false;
                    bHigher = true;
                }
                if (ino.aqmq)
                {
                    if (opposite)
                    {
                        bHigher = false;
                        bLower = true;
                    }
                    else
                    {
                        bHigher = true;
                        bLower = false;
                    }
                }
                break;
        }

        // Pixel step between marks is the scale's step value divided by the value range and
        // multiplied by the line length; example: step 20, range 100 and length 400 give 80.
        float weightRange = (float)(scale.__n4ec9599fc203d176a301536c() /
                            (scale.__nb17ef6d19c7a5b1ee83b907c() - scale.__nf5ca38f748a1d6eaf726b8a4()) *
                            (end - start));
        float drawX;

        if (!scale.__n2c624232cdd221771294dfbb())
        {
            drawX = start;
        }
        else
        {
            // In mirrored order marks start at the right end and the step is negated.
            drawX = end;
            weightRange = -weightRange;
        }

        // The do-while draws at least one mark at the start edge; it stops when the step is 0 or
        // drawX leaves start..end, so 50 to 450 with step 80 gives marks at 50, 130, 210, 290, 370
        // and 450.
        do
        {
            if (bHigher)
            {
                // Each mark is a vertical segment whose length is the aqns value.
                scale.aqnk().afxi(drawX, position, drawX, position - scale.aqns());
            }

            if (bLower)
            {
                scale.aqnk().afxi(drawX, position, drawX, position + scale.aqns());
            }

            drawX += weightRange;
        }
        while (weightRange != 0f && start <= drawX && drawX <= end);
    }
}
