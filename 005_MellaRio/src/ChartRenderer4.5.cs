/*
 * Draws one horizontal chart axis: the axis line across the plot, its text labels and the edge
 * marks beside them. RenderAxisLabels2 places values from series.ozh proportionally between the
 * series' two bounds, while RenderSeries places integer values in equal units counted by
 * GetDateDifference. Both pick the label band from series.ozi: 1 puts it below the plot, 2 above
 * it, 3 beside axisY on the side given by `above`, and 0 draws the line and marks but no text.
 * Either order can be reversed by series.__n44cb730c420480a0477b505a().
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartRenderer4
{
    /// <summary>
    /// Labels a proportional axis. Each entry of series.ozh that passes the neighbour check below
    /// is mapped to an x position, optionally labelled, and marked with RenderLeadingEdge. After
    /// the loop, DrawBranch and LabelRenderer.RenderLabelLayout finish the axis using the same
    /// layout state whose box was positioned here.
    /// </summary>
    internal static void RenderAxisLabels2(RenderContext2 context, ChartSeries2 series, bool above, float axisY, System.Drawing.Rectangle plotArea, ChartModel3 model)
    {
        // If MathHelper.ayjr returns true for plotArea, the method returns before drawing
        // anything, including the axis line.
        if (MathHelper.ayjr(plotArea))
        {
            return;
        }

        TokenKind tokenKind = model.__n4a44dc15364204a80fe80e90();
        TextStyle textStyle = series.pah();
        // The first entry of model.mvy() supplies a format string and a linked flag. With no entry
        // they fall back to "" and false, and useSourceFormat stays false.
        DataPoint3 gridline = model.mvy().oxl(0);
        string lineText = gridline != null ? gridline.__n4523540f1504cd17100c4835() : "";
        bool linked = gridline != null && gridline.__n4ec9599fc203d176a301536c();
        bool useSourceFormat = false;
        if (textStyle.__n4e07408562bedb8b60ce05c1() && gridline != null)
        {
            useSourceFormat = true;
        }

        LineRenderer.DrawLine(context, plotArea.X, axisY, plotArea.Right, axisY, series.pae());
        LayoutState layout = series.ozw();
        float labelTop = 0f;
        // Twice series.pao() is used both to push the label band away from its edge and to shrink
        // the label height to ozc minus this amount.
        float padding = 2 * series.pao();
        float halfWidth = series.ozb / 2f;

        // With ozi 0 none of these branches runs, so labelTop stays 0; it is never read because
        // label drawing is also skipped when ozi is 0.
        if (series.ozi == 1)
        {
            labelTop = plotArea.Bottom;
            labelTop += padding;
            // The layout session box is placed just past the label band: at labelTop plus ozc when
            // labels sit below, or one session height above labelTop when they sit above.
            layout.GetSession().agzm.Y = (int)(labelTop + series.ozc);
        }
        else if (series.ozi == 2)
        {
            labelTop = plotArea.Y - series.ozc;
            layout.GetSession().agzm.Y = (int)labelTop - layout.GetSession().__nb7a56873cd771f2c446d369b();
        }
        else if (series.ozi == 3)
        {
            if (above)
            {
                labelTop = axisY - series.ozc;
                layout.GetSession().agzm.Y = (int)labelTop - layout.GetSession().__nb7a56873cd771f2c446d369b();
            }
            else
            {
                labelTop = axisY;
                labelTop += padding;
                layout.GetSession().agzm.Y = (int)(labelTop + series.ozc);
            }
        }

        // Right-aligns the layout session box with the plot's right edge.
        layout.GetSession().agzm.X = plotArea.Right - layout.GetSession().agzm.Width;
        ArrayList majorUnits = series.ozh;
        series.pak();
        series.pal();
        double range = series.pam();
        series.pan();
        // The check divides by range, so the 1e-10 limit is relative to the axis range rather than
        // an absolute distance.
        double tolerance = 1e-10;

        if (series.__n44cb730c420480a0477b505a())
        {
            // Reversed order: entries are walked from last to first, and x is measured from the
            // opposite bound.
            for (int index = series.ozh.Count - 1; index >= 0; index--)
            {
                double value = (double)series.ozh[index];
                // An entry is skipped when the relative result of MathHelper.ayjs, comparing range
                // with the gap to a neighbour, exceeds tolerance. Entries at index 0 and 1 are
                // compared with the following entry and later ones with the preceding entry. A
                // single-entry list is never skipped.
                if (index - 1 > 0)
                {
                    if (Math.Abs(MathHelper.ayjs(range, Math.Abs(MathHelper.ayjs(value, Convert.ToDouble(majorUnits[index - 1]))))) / range > tolerance)
                    {
                        continue;
                    }
                }
                else if (index + 1 < majorUnits.Count && Math.Abs(MathHelper.ayjs(range, Math.Abs(MathHelper.ayjs(value, Convert.ToDouble(majorUnits[index + 1]))))) / range > tolerance)
                {
                    continue;
                }

                // Example: X 10, Width 200, __nf5ca… 0, __nb17… 100 and value 25 give 10 + (100 −
                // 25) / 100 × 200 = 160 here, and 60 in the forward loop.
                float x = (float)(plotArea.X + (series.__nb17ef6d19c7a5b1ee83b907c() - value) / (series.__nb17ef6d19c7a5b1ee83b907c() - series.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Width);
                if (series.ozi != 0)
                {
                    // For a closing token kind, the value is divided by 100 and lineText is
                    // replaced. lineText is not restored, so later entries also use the
                    // replacement.
                    if (AxisTickCalculator.IsClosingToken(tokenKind))
                    {
                        value /= 100d;
                        lineText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
                    }

                    Color textColor = textStyle.__n6b86b273ff34fce19d6b804e();
                    // Scales the label value by ten to the power of GetSource(); for example, 2.5
                    // with GetSource() of 3 becomes 2500. Position x was already computed from the
                    // unscaled value.
                    value *= Math.Pow(10d, (int)series.ozw().GetSource());
                    string text;
                    // The gridline's format and linked flag are used only when useSourceFormat is
                    // set; otherwise FormatCellValue formats the text and the text style supplies
                    // the colour rule.
                    if (useSourceFormat)
                    {
                        text = TextFormatter.bbja(series.pab().__n3d914f9348c9cc0ff8a79716(), (object)value, lineText, linked);
                        textColor = TextFormatter.bbja((object)value, lineText, textColor);
                    }
                    else
                    {
                        text = FormatCellValue(series, (object)value);
                        textColor = TextFormatter.bbja((object)value, textStyle.__nd4735e3a265e16eee03f5971(), textColor);
                    }

                    // The label box is centred on x. For example, ozb 40 at x 160 spans 140 to
                    // 180, starting at labelTop.
                    System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF(x - halfWidth, labelTop, series.ozb, series.ozc - padding);
                    DrawRotatedText(context, System.Drawing.Rectangle.Round(labelRect), text, textStyle.__nef2d127de37b942baad06145(), textStyle.__n5feceb66ffc86f38d952786c(), textColor, TextAlignment.Center, TextAlignment.Center);
                }

                // The edge mark is drawn for every entry that passes the neighbour check, even
                // when ozi is 0 and no text is drawn.
                RenderLeadingEdge(context, series, above, x, axisY, plotArea);
            }
        }
        else
        {
            // Same steps as the reversed branch, except that the order runs first to last and x
            // grows from the lower bound.
            for (int index = 0; index < series.ozh.Count; index++)
            {
                double value = (double)series.ozh[index];
                if (index - 1 > 0)
                {
                    if (Math.Abs(MathHelper.ayjs(range, Math.Abs(MathHelper.ayjs(value, Convert.ToDouble(majorUnits[index - 1]))))) / range > tolerance)
                    {
                        continue;
                    }
                }
                else if (index + 1 < majorUnits.Count && Math.Abs(MathHelper.ayjs(range, Math.Abs(MathHelper.ayjs(value, Convert.ToDouble(majorUnits[index + 1]))))) / range > tolerance)
                {
                    continue;
                }

                float x = (float)(plotArea.X + (value - series.__nf5ca38f748a1d6eaf726b8a4()) / (series.__nb17ef6d19c7a5b1ee83b907c() - series.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Width);
                if (series.ozi != 0)
                {
                    if (AxisTickCalculator.IsClosingToken(tokenKind))
                    {
                        value /= 100d;
                        lineText = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
                    }

                    Color textColor = textStyle.__n6b86b273ff34fce19d6b804e();
                    value *= Math.Pow(10d, (int)series.ozw().GetSource());
                    string text;
                    if (useSourceFormat)
                    {
                        text = TextFormatter.bbja(series.pab().__n3d914f9348c9cc0ff8a79716(), (object)value, lineText, linked);
                        textColor = TextFormatter.bbja((object)value, lineText, textColor);
                    }
                    else
                    {
                        text = FormatCellValue(series, (object)value);
                        textColor = TextFormatter.bbja((object)value, textStyle.__nd4735e3a265e16eee03f5971(), textColor);
                    }

                    System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF(x - halfWidth, labelTop, series.ozb, series.ozc - padding);
                    DrawRotatedText(context, System.Drawing.Rectangle.Round(labelRect), text, textStyle.__nef2d127de37b942baad06145(), textStyle.__n5feceb66ffc86f38d952786c(), textColor, TextAlignment.Center, TextAlignment.Center);
                }

                RenderLeadingEdge(context, series, above, x, axisY, plotArea);
            }
        }

        // DrawBranch runs once over the full plot width after all per-entry marks.
        DrawBranch(context, series, above, axisY, (float)plotArea.X, (float)plotArea.Right, plotArea);
        LabelRenderer.RenderLabelLayout(series.pab(), layout);
    }

    /// <summary>
    /// Labels an axis in whole units. Each integer in series.ozh is offset from the lower bound by
    /// GetDateDifference and placed in equal-width slots. A second walk then steps through the
    /// range with AddDateInterval to draw RenderTrailingEdge marks.
    /// </summary>
    private static void RenderSeries(RenderContext2 context, ChartSeries2 series, bool above, float axisY, System.Drawing.Rectangle plotArea)
    {
        ArrayList values = series.ozh;
        ChartModel4 chartModel = series.pab();
        LineRenderer.DrawLine(context, plotArea.X, axisY, plotArea.Right, axisY, series.pae());
        float labelTop = 0f;
        // The gap from the edge is the style's hni() value, plus pao() only when labels are shown.
        float offset = series.pah().hni();
        if (series.ozi != 0)
        {
            offset += series.pao();
        }

        float textY = 0f;
        if (series.ozi == 1)
        {
            labelTop = plotArea.Bottom + offset;
            textY = plotArea.Bottom + offset;
        }
        else if (series.ozi == 2)
        {
            // When the band sits above an edge, labelTop also subtracts the label height ozd,
            // while textY stays at the edge offset used by ellipsized text.
            labelTop = plotArea.Y - offset - series.ozd;
            textY = plotArea.Y - offset;
        }
        else if (series.ozi == 3)
        {
            if (above)
            {
                labelTop = axisY - offset - series.ozd;
                textY = axisY - offset;
            }
            else
            {
                labelTop = axisY + offset;
                textY = axisY + offset;
            }
        }

        TextStyle textStyle = series.pah();
        ArrayList categoryLabels;
        ArrayList[] levelLabels;
        bool hasCategoryText;
        // pac() chooses between the two category label sets of ahcs() and their matching flag.
        if (series.pac() != 0)
        {
            categoryLabels = chartModel.ahcs().arym();
            levelLabels = chartModel.ahcs().aryp();
            hasCategoryText = chartModel.ahcs().aryg;
        }
        else
        {
            categoryLabels = chartModel.ahcs().aryk();
            levelLabels = chartModel.ahcs().aryo();
            hasCategoryText = chartModel.ahcs().aryf;
        }

        // Category formats can replace the default text only when this is true and the chosen
        // set's flag is also true.
        bool hasCategoryLabels = false;
        if (textStyle.__n4e07408562bedb8b60ce05c1() && categoryLabels.Count > 0)
        {
            hasCategoryLabels = true;
        }
        if (levelLabels != null && levelLabels.Length > 0 && categoryLabels.Count > 0)
        {
            hasCategoryLabels = true;
        }

        int unitCount;
        int maxValue = (int)series.__nb17ef6d19c7a5b1ee83b907c();
        int minValue = (int)series.__nf5ca38f748a1d6eaf726b8a4();
        AxisScale2 scale = series.__nd4735e3a265e16eee03f5971();
        // Slot count is the unit difference between the bounds, plus one in the first case.
        // Otherwise it is raised from 0 to 1 so unitWidth does not divide by zero. Example: a
        // difference of 9 plus one gives 10 slots, and Width 300 then gives a unitWidth of 30.
        if (chartModel.__n4a44dc15364204a80fe80e90().__n5feceb66ffc86f38d952786c() || chartModel.__ne29c9c180c6279b0b02abd6a())
        {
            unitCount = GetDateDifference(scale, maxValue, minValue, series.pab().__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            unitCount = GetDateDifference(scale, maxValue, minValue, series.pab().__n7a61b53701befdae0eeeffae());
            if (unitCount == 0)
            {
                unitCount = 1;
            }
        }

        double unitWidth = (double)plotArea.Width / (double)unitCount;
        float labelX = 0f;
        // Tick position starts at the edge the axis reads from: the right edge when reversed, the
        // left edge otherwise.
        float tickX = series.__n44cb730c420480a0477b505a() ? plotArea.X + plotArea.Width : plotArea.X;
        System.Drawing.SizeF labelSize = new System.Drawing.SizeF(series.ozb, series.ozd);

        for (int index = 0; index < values.Count; index++)
        {
            // Each entry is parsed as an int from its string form, so a non-integer text value
            // throws.
            int value = int.Parse(series.ozh[index].ToString());
            int offsetUnits = GetDateDifference(scale, value, minValue, series.pab().__n7a61b53701befdae0eeeffae());
            float position = (float)(unitWidth * offsetUnits);
            // span is the width of one AddDateInterval step from this value, for example 30 × 1 =
            // 30.
            float span = (float)(unitWidth * GetDateDifference(scale, AddDateInterval(series.__nd4735e3a265e16eee03f5971(), series.__ne629fa6598d732768f7c726b(), (int)series.__n8527a891e224136950ff32ca(), value, series.pab().__n7a61b53701befdae0eeeffae()), value, series.pab().__n7a61b53701befdae0eeeffae()));
            // A half-slot shift centres the label in its unit; with unitWidth 30 and value min +
            // 2, position is 60 + 15 = 75.
            if (series.__n5feceb66ffc86f38d952786c() || chartModel.__ne29c9c180c6279b0b02abd6a())
            {
                position += (float)(unitWidth / 2d);
            }

            if (series.__n44cb730c420480a0477b505a())
            {
                labelX = plotArea.X + plotArea.Width - position;
                // tickX accumulates one span per entry from the start edge, independent of where
                // the label was placed.
                tickX -= span;
            }
            else
            {
                labelX = plotArea.X + position;
                tickX += span;
            }

            // Text is drawn for every __n535…-th entry only; a zero divisor would throw.
            if (series.ozi != 0 && index % series.__n535fa30d7e25dd8a49f15367() == 0)
            {
                Color textColor = textStyle.__n6b86b273ff34fce19d6b804e();
                string text = FormatCellValue(series, series.ozh[index]);
                textColor = TextFormatter.bbja(series.ozh[index], textStyle.__nd4735e3a265e16eee03f5971(), textColor);
                if (hasCategoryLabels && hasCategoryText)
                {
                    // The first category cell whose converted value equals this entry supplies the
                    // format and linked flag; later matches are ignored.
                    IEnumerator enumerator = categoryLabels.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            CellValue3 cell = (CellValue3)enumerator.Current;
                            if (AxisTickCalculator.ConvertToInt(cell.__n5feceb66ffc86f38d952786c(), chartModel.__n7a61b53701befdae0eeeffae()) == Convert.ToInt32(series.ozh[index]))
                            {
                                string format = cell.__nd4735e3a265e16eee03f5971();
                                bool sourceLinked = cell.__n6b86b273ff34fce19d6b804e();
                                text = TextFormatter.bbja(series.pab().__n3d914f9348c9cc0ff8a79716(), series.ozh[index], format, sourceLinked);
                                textColor = TextFormatter.bbja(series.ozh[index], format, textColor);
                                break;
                            }
                        }
                    }
                    finally
                    {
                        // The enumerator is disposed only if it implements IDisposable, as a
                        // foreach would do.
                        IDisposable disposable = enumerator as IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }
                }

                // Label height is the smaller of ozd and the measured text height.
                float labelHeight = series.ozd;
                Size measured = TextMeasurer.msy(context, text, textStyle.__nef2d127de37b942baad06145(), textStyle.__n5feceb66ffc86f38d952786c(), labelSize, TextAlignment.Center, TextAlignment.Center);
                if (measured.Height < series.ozd)
                {
                    labelHeight = measured.Height;
                }

                System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF((float)(labelX - series.ozb / 2f), labelTop, series.ozb, labelHeight);
                // Angles 0, 90 and −90 are drawn inside the box; any other angle goes to
                // DrawEllipsizedText, anchored at labelX and textY.
                if (textStyle.__nef2d127de37b942baad06145() == 0 || textStyle.__nef2d127de37b942baad06145() == 90 || textStyle.__nef2d127de37b942baad06145() == -90)
                {
                    DrawRotatedText(context, System.Drawing.Rectangle.Round(labelRect), text, textStyle.__nef2d127de37b942baad06145(), textStyle.__n5feceb66ffc86f38d952786c(), textColor, TextAlignment.Center, TextAlignment.Center);
                }
                else
                {
                    DrawEllipsizedText(context, text, new System.Drawing.PointF(labelX, textY), new System.Drawing.SizeF(series.ozb, labelHeight), textStyle.__nef2d127de37b942baad06145(), textStyle.__n5feceb66ffc86f38d952786c(), textColor, series.ozv());
                }
            }

            // Marks are drawn every __nb7a…-th entry and only when tickX lies inside the plot
            // width.
            if (index % series.__nb7a56873cd771f2c446d369b() == 0 && tickX >= plotArea.X && tickX <= plotArea.X + plotArea.Width)
            {
                RenderLeadingEdge(context, series, above, tickX, axisY, plotArea);
            }
        }

        // Boundary walk: from the lower bound, each step advances `previous` by the
        // __n940…/__n4ec… interval and keeps `next` one __ne62…/__n852… interval ahead.
        float boundaryX = series.__n44cb730c420480a0477b505a() ? plotArea.X + plotArea.Width : plotArea.X;
        int previous = minValue;
        int next = AddDateInterval(series.__nd4735e3a265e16eee03f5971(), series.__ne629fa6598d732768f7c726b(), (int)series.__n8527a891e224136950ff32ca(), minValue, series.pab().__n7a61b53701befdae0eeeffae());
        do
        {
            bool drawBoundary = true;
            int current = AddDateInterval(series.__nd4735e3a265e16eee03f5971(), series.__n9400f1b21cb527d7fa3d3eab(), (int)series.__n4ec9599fc203d176a301536c(), previous, series.pab().__n7a61b53701befdae0eeeffae());
            // A boundary landing exactly on `next` is not drawn, and `next` moves on; the second
            // check moves it again if current has passed it.
            if (current == next)
            {
                drawBoundary = false;
                next = AddDateInterval(series.__nd4735e3a265e16eee03f5971(), series.__ne629fa6598d732768f7c726b(), (int)series.__n8527a891e224136950ff32ca(), next, series.pab().__n7a61b53701befdae0eeeffae());
            }
            if (current >= next)
            {
                next = AddDateInterval(series.__nd4735e3a265e16eee03f5971(), series.__ne629fa6598d732768f7c726b(), (int)series.__n8527a891e224136950ff32ca(), next, series.pab().__n7a61b53701befdae0eeeffae());
            }

            float step = (float)(unitWidth * GetDateDifference(scale, current, previous, series.pab().__n7a61b53701befdae0eeeffae()));
            // A zero-width step stops the walk, since boundaryX would otherwise stay inside the
            // plot forever.
            if (step == 0f)
            {
                break;
            }
            if (series.__n44cb730c420480a0477b505a())
            {
                boundaryX -= step;
            }
            else
            {
                boundaryX += step;
            }

            if (drawBoundary && boundaryX >= plotArea.X && boundaryX <= plotArea.X + plotArea.Width)
            {
                RenderTrailingEdge(context, series, above, boundaryX, axisY, plotArea);
            }

            // The loop ends after the first boundary that falls outside the plot, so at most one
            // step goes past the edge.
            previous = current;
        }
        while (boundaryX >= plotArea.X && boundaryX <= plotArea.X + plotArea.Width);
    }
}
