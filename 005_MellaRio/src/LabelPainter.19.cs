/*
 * Draws axis labels and tick marks onto a chart canvas. PaintCategoryLabels places one label per
 * value along a horizontal axis, at a distance proportional to where the value falls between the
 * axis minimum and maximum, then hands off to PaintTickMarks to draw major and minor ticks along
 * the same axis line. PaintNestedLabels instead splits the axis height into equal rows, writes one
 * label per row to the left of the axis, then draws row segments and the multi-level item columns.
 * Both label loops may replace the style's font partway through, and the replacement stays in
 * place for every later label.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelPainter
{
    internal static void PaintCategoryLabels(RenderContext context, ChartCanvas canvas, Rectangle bounds)
    {
        // Nothing is drawn when this check holds, not even the axis line.
        if (canvas.aqmc().akac().hhr())
        {
            return;
        }
        PlotArea2 plotArea = canvas.aqmc();
        AxisInfo axis = plotArea.__n6b51d431df5d7f141cbececc();
        plotArea.akah();
        PointF[] axisPoints = GeometryHelper.ajwb(plotArea);
        // The axis line is drawn before any label, so it appears even if every label is skipped
        // later.
        canvas.aqme().afwg(axisPoints[0], axisPoints[1]);
        ChartLabelStyle style = canvas.__ne7f6c011776e8db7cd330b54();
        ChartSeries series = plotArea.akab().olo(0);
        CellItem firstItem = series.afut().hgd(0);
        string numberFormat = firstItem != null ? firstItem.__n4523540f1504cd17100c4835() : "";
        bool linkedToSource = firstItem != null && firstItem.__n4ec9599fc203d176a301536c();
        bool useItemFormat = false;
        // Item-based formatting needs both the style flag and a first item; otherwise every label
        // goes through ubs.
        if (style.__n4e07408562bedb8b60ce05c1() && firstItem != null)
        {
            useItemFormat = true;
        }

        float top = axisPoints[0].Y + canvas.aqmf();
        canvas.__n4b227777d4dd1fc61c6f884f();
        float tickLength = canvas.aqmf();
        // With mode 2 the labels move above the bounds, one tick length higher, instead of sitting
        // one tick length below the axis.
        if (canvas.aqli == 2)
        {
            top = bounds.Y;
            top -= tickLength;
        }

        ArrayList values = canvas.aqlh;
        // When this flag is set, maximum, minimum and step are all passed through aqmf before use,
        // so the step comparison below works in the same transformed units.
        double maximum = canvas.__n3fdba35f04dc8c462986c992()
            ? canvas.aqmf(canvas.__nb17ef6d19c7a5b1ee83b907c())
            : canvas.__nb17ef6d19c7a5b1ee83b907c();
        double minimum = canvas.__n3fdba35f04dc8c462986c992()
            ? canvas.aqmf(canvas.__nf5ca38f748a1d6eaf726b8a4())
            : canvas.__nf5ca38f748a1d6eaf726b8a4();
        double step = canvas.__n3fdba35f04dc8c462986c992()
            ? canvas.aqmf(canvas.__n8527a891e224136950ff32ca())
            : canvas.__n8527a891e224136950ff32ca();

        for (int index = 0; index < canvas.aqlh.Count; index++)
        {
            double value = (double)canvas.aqlh[index];
            double labelValue = canvas.__n3fdba35f04dc8c462986c992() ? canvas.aqmg(value) : value;

            // Index 0 and index 1 are both checked against the next value, and later indexes
            // against the previous one. A value whose gap differs from the step is skipped by
            // exact comparison. With step 10 and values 0, 10, 25, the value 25 is dropped because
            // its gap is 15. A single-value list is always kept.
            if (index - 1 <= 0)
            {
                if (index + 1 < values.Count
                    && Math.Abs(MathHelper.adtw(value, Convert.ToDouble(values[index + 1]))) != step)
                {
                    continue;
                }
            }
            else if (Math.Abs(MathHelper.adtw(value, Convert.ToDouble(values[index - 1]))) != step)
            {
                continue;
            }

            // Pixel offset along the axis, for example with min 0, max 100, value 25 and an axis
            // width of 400, x = 100; from an axis start of 50 the label centres at 150, or at end
            // minus 100 when reversed.
            float x = (float)((value - minimum) / (maximum - minimum) * plotArea.akah().afse());
            if (canvas.__n2c624232cdd221771294dfbb())
            {
                x = axisPoints[1].X - x;
            }
            else
            {
                x = axisPoints[0].X + x;
            }

            // x is computed before this test, but with no layout no label is drawn at all.
            if (canvas.__n6f4b6612125fb3a0daecd279() == LayoutMode.None)
            {
                continue;
            }

            if (AngleMath.awxd(axis))
            {
                labelValue /= 100d;
                numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
            }

            // Without the flag the value is multiplied by ten to the integer part of that setting;
            // the cast truncates, so 2.7 becomes 2 and 2.5 becomes 250.
            labelValue = canvas.__n3fdba35f04dc8c462986c992()
                ? labelValue
                : labelValue * Math.Pow(10d, (int)canvas.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
            Color color = style.Color();
            string text;
            if (!useItemFormat)
            {
                text = ubs(canvas, (object)labelValue);
                color = TextFormatter.xey((object)labelValue, style.Label(), color);
            }
            else
            {
                text = TextFormatter.xey(plotArea.__n3d914f9348c9cc0ff8a79716(), (object)labelValue, numberFormat, linkedToSource);
                color = TextFormatter.xey((object)labelValue, numberFormat, color);
            }

            // The label box is centred horizontally on x and starts at the row top computed above.
            RectangleF rect = new RectangleF(x - canvas.aqlb / 2f, top, canvas.aqlb, canvas.aqlc);
            bool fontFits = FontHelper.apqt(style.Font().Name, style.Font().Style, text);
            // If the style font can't render the text, the plot area's font family is used at the
            // same size and style. If that constructor throws, because the family lacks that
            // style, the style from apqt's metrics is used instead. The replaced font stays on the
            // style.
            if (!fontFits)
            {
                double fontSize = style.Font().Size;
                FontStyle fontStyle = style.Font().Style;
                string fontName = plotArea.akan().Name;
                try
                {
                    style.__n5feceb66ffc86f38d952786c(new Font(fontName, (float)fontSize, fontStyle));
                }
                catch
                {
                    CharacterMetrics metrics = FontHelper.apqt(fontName, fontStyle, false);
                    style.__n5feceb66ffc86f38d952786c(new Font(fontName, (float)fontSize, metrics.zor()));
                }
            }

            DrawRotatedText(context, Rectangle.Round(rect), text, style.__nef2d127de37b942baad06145(), style.Font(), color, Alignment.Center, Alignment.Top);
        }

        // Tick marks are drawn last, over the labels.
        PaintTickMarks(context, canvas);
    }

    private static void PaintTickMarks(RenderContext context, ChartCanvas canvas)
    {
        PlotArea2 plotArea = canvas.aqmc();
        plotArea.akah();
        // Returns early when both major and minor tick kinds are None.
        if (canvas.__n3fdba35f04dc8c462986c992() == LabelPosition.None
            && canvas.__n4523540f1504cd17100c4835() == LabelPosition.None)
        {
            return;
        }
        if (!canvas.aqme().afwh())
        {
            return;
        }

        PointF[] axisPoints = GeometryHelper.ajwb(plotArea);
        // A zero-length axis gives a scale of zero, and the loops below would never move x or
        // exit, so it must return here.
        if (axisPoints[0] == axisPoints[1])
        {
            return;
        }
        bool inner = false;
        bool outer = false;
        LabelPosition majorType = canvas.__n3fdba35f04dc8c462986c992();
        switch (majorType)
        {
            case LabelPosition.Cross:
                inner = true;
                outer = true;
                break;
            case LabelPosition.Inside:
                inner = true;
                break;
            case LabelPosition.Outside:
                outer = true;
                break;
        }

        PointF start;
        PointF end;
        // When reversed, start lies right of end and scale is negative, so x walks leftward; the
        // second range test below covers that direction.
        if (canvas.__n2c624232cdd221771294dfbb())
        {
            start = axisPoints[1];
            end = axisPoints[0];
        }
        else
        {
            start = axisPoints[0];
            end = axisPoints[1];
        }

        // Pixels per axis unit: an axis from 50 to 450 over a 0–100 range gives scale 4; with a
        // major step of 20, ticks fall at 50, 130, … 450.
        float scale = (float)((end.X - start.X) / (canvas.__nb17ef6d19c7a5b1ee83b907c() - canvas.__nf5ca38f748a1d6eaf726b8a4()));
        float x = start.X;
        float y = start.Y;
        // The rounding tests keep a tick whose x has drifted a fraction of a pixel past either
        // end, so the final tick is not lost to float error.
        while ((start.X <= x && x <= end.X)
            || (start.X >= x && x >= end.X)
            || Math.Round((double)x) == Math.Round((double)start.X)
            || Math.Round((double)x) == Math.Round((double)end.X))
        {
            if (inner)
            {
                // Inside ticks rise above the axis line, outside ticks drop below it, and Cross
                // draws both.
                canvas.aqme().afwg(x, y - canvas.aqmf(), x, y);
            }
            if (outer)
            {
                canvas.aqme().afwg(x, y, x, y + canvas.aqmf());
            }
            x += scale * (float)canvas.__n8527a891e224136950ff32ca();
        }

        inner = false;
        outer = false;
        LabelPosition minorType = canvas.__n4523540f1504cd17100c4835();
        switch (minorType)
        {
            case LabelPosition.Cross:
                inner = true;
                outer = true;
                break;
            case LabelPosition.Inside:
                inner = true;
                break;
            case LabelPosition.Outside:
                outer = true;
                break;
        }

        // Minor ticks restart from the axis start, using the aqmm length and their own step but
        // the same scale.
        x = start.X;
        y = start.Y;
        while ((start.X <= x && x <= end.X)
            || (start.X >= x && x >= end.X)
            || Math.Round((double)x) == Math.Round((double)start.X)
            || Math.Round((double)x) == Math.Round((double)end.X))
        {
            if (inner)
            {
                canvas.aqme().afwg(x, y - canvas.aqmm(), x, y);
            }
            if (outer)
            {
                canvas.aqme().afwg(x, y, x, y + canvas.aqmm());
            }
            x += scale * (float)canvas.__n4ec9599fc203d176a301536c();
        }
    }

    internal static void PaintNestedLabels(RenderContext context, ChartCanvas canvas, int rowCount, Rectangle bounds)
    {
        if (canvas.aqmc().akac().hhr())
        {
            return;
        }
        // Date axes are drawn entirely by DrawLabels.
        if (canvas.__n4e07408562bedb8b60ce05c1() == DateField.Date)
        {
            DrawLabels(context, canvas);
            return;
        }

        PlotArea2 plotArea = canvas.aqmc();
        plotArea.akah();
        PointF[] axisPoints = GeometryHelper.ajwb(plotArea);
        GeometryHelper.ajwd(plotArea);

        // Crossing distance in axis units, measured from the minimum, or from the maximum when
        // reversed. With min 0, max 10, crossing 2.5 and width 400, offset = 100 pixels.
        double crossing;
        if (!plotArea.akad().__n2c624232cdd221771294dfbb())
        {
            crossing = plotArea.akad().__n5f9c4ab08cac7457e9111a30() - plotArea.akad().__nf5ca38f748a1d6eaf726b8a4();
        }
        else
        {
            crossing = plotArea.akad().__nb17ef6d19c7a5b1ee83b907c() - plotArea.akad().__n5f9c4ab08cac7457e9111a30();
        }
        int offset = (int)(crossing / (plotArea.akad().__nb17ef6d19c7a5b1ee83b907c() - plotArea.akad().__nf5ca38f748a1d6eaf726b8a4()) * plotArea.akah().afse());
        if (offset != 0)
        {
            canvas.aqme().afwg(axisPoints[0].X + offset, axisPoints[0].Y, axisPoints[0].X + offset, axisPoints[0].Y - plotArea.akah().afsg());
        }
        // A second vertical line is drawn at the axis start itself when this plot-area value is
        // not negative.
        if (plotArea.__n59e19706d51d39f66711c265() >= 0)
        {
            canvas.aqme().afwg(axisPoints[0].X, axisPoints[0].Y, axisPoints[0].X, axisPoints[0].Y - plotArea.akah().afsg());
        }
        // With NextToAxis the labels follow the crossing line; otherwise they stay at the plot
        // edge.
        if (canvas.__n6f4b6612125fb3a0daecd279() == LayoutMode.NextToAxis)
        {
            axisPoints[0].X += offset;
        }

        float gap = canvas.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
        // When labels are shown, the gap also makes room for both major and minor tick lengths.
        if (canvas.__n6f4b6612125fb3a0daecd279() != LayoutMode.None)
        {
            gap += canvas.aqmf() + canvas.aqmm();
        }

        Alignment horizontal = Alignment.Right;
        float left = axisPoints[0].X - canvas.aqle - gap;
        // Rows divide the plot height equally: height 300 with 3 rows gives centres at 50, 150 and
        // 250 from the bottom.
        float rowHeight = plotArea.akah().afsg() / rowCount;
        ChartLabelStyle style = canvas.__ne7f6c011776e8db7cd330b54();
        ArrayList items = canvas.aqmc().akab().oll();
        bool useItems = false;
        if (style.__n4e07408562bedb8b60ce05c1() && items.Count > 0)
        {
            useItems = true;
        }

        for (int index = 0; index < rowCount; index++)
        {
            double position = index * rowHeight;
            position += rowHeight / 2f;
            float top;
            if (!canvas.__n2c624232cdd221771294dfbb())
            {
                // Rows count upward from the axis unless reversed, then downward from the top of
                // the plot; the box is centred on the row middle.
                top = (float)(axisPoints[0].Y - position) - canvas.aqld / 2f;
            }
            else
            {
                top = (float)(axisPoints[0].Y - plotArea.akah().afsg() + position) - canvas.aqld / 2f;
            }

            // Only every nth row is labelled, for an interval of 2 rows 0, 2, 4, and rows beyond
            // the value list get no label.
            if (canvas.__n6f4b6612125fb3a0daecd279() == LayoutMode.None
                || index % canvas.__n535fa30d7e25dd8a49f15367() != 0
                || index >= canvas.aqlh.Count)
            {
                continue;
            }

            Color color = style.Color();
            string text;
            if (useItems)
            {
                // Rows past the item list fall back to an empty format and no source link.
                string label = index < items.Count ? ((LabelItem)items[index]).__nd4735e3a265e16eee03f5971() : "";
                bool linked = index < items.Count ? ((LabelItem)items[index]).__n6b86b273ff34fce19d6b804e() : false;
                text = TextFormatter.xey(plotArea.__n3d914f9348c9cc0ff8a79716(), canvas.aqlh[index], label, linked);
                color = TextFormatter.xey(canvas.aqlh[index], label, color);
            }
            else
            {
                text = ubs(canvas, canvas.aqlh[index]);
                color = TextFormatter.xey(canvas.aqlh[index], style.Label(), color);
            }

            RectangleF rect = new RectangleF(left, top, canvas.aqle, canvas.aqld);
            bool fontFits = FontHelper.apqt(style.Font().Name, style.Font().Style, text);
            if (!fontFits)
            {
                double fontSize = style.Font().Size;
                FontStyle fontStyle = style.Font().Style;
                string fontName = plotArea.akan().Name;
                try
                {
                    style.__n5feceb66ffc86f38d952786c(new Font(fontName, (float)fontSize, fontStyle));
                }
                catch
                {
                    CharacterMetrics metrics = FontHelper.apqt(fontName, fontStyle, false);
                    style.__n5feceb66ffc86f38d952786c(new Font(fontName, (float)fontSize, metrics.zor()));
                }
            }

            DrawRotatedText(context, Rectangle.Round(rect), text, style.__nef2d127de37b942baad06145(), style.Font(), color, horizontal, Alignment.Center);
        }

        // Row segments use the crossing offset whether or not the labels were shifted by it.
        DrawRowSegments(context, canvas, offset, rowCount);
        plotArea.akad().__n2c624232cdd221771294dfbb();
        ArrayList[] levels = plotArea.akab().olp();
        // Item columns need at least one level, at least one item and a visible layout.
        if (levels == null || levels.Length <= 0 || items.Count <= 0
            || canvas.__n6f4b6612125fb3a0daecd279() == LayoutMode.None)
        {
            return;
        }

        IList firstLevel = levels[0];
        LabelItem firstLabel = (LabelItem)firstLevel[0];
        string sampleText = TextFormatter.xey(plotArea.__n3d914f9348c9cc0ff8a79716(), firstLabel.__n5feceb66ffc86f38d952786c(), firstLabel.__nd4735e3a265e16eee03f5971(), firstLabel.__n6b86b273ff34fce19d6b804e());
        // The sample text from the first label of the first level is measured against the full
        // bounds before the columns are laid out.
        TextMeasurer.afrk(canvas.aqmc().__n5feceb66ffc86f38d952786c(), sampleText, 0, style.Font(), new SizeF((float)bounds.Width, (float)bounds.Height), Alignment.Center, Alignment.Center);

        float levelTop;
        if (canvas.__n2c624232cdd221771294dfbb())
        {
            levelTop = axisPoints[0].Y - plotArea.akah().afsg();
        }
        else
        {
            levelTop = axisPoints[0].Y;
        }

        // The columns start further left the more levels there are: one gap per level plus one,
        // plus a label width.
        left = axisPoints[0].X - gap * (levels.Length + 1) - canvas.aqlb;
        float axisX = axisPoints[0].X;
        DrawItemColumns(context, levels, true, canvas, style, (double)rowHeight, bounds, gap, axisX, left, levelTop);
    }
}
