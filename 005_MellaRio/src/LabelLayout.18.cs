/*
 * Draws the text labels and tick marks along one edge of a chart plot area. DrawCell places each
 * value from canvas.artn in proportion between the range ends along the edge from corners[0] to
 * corners[1], and then calls DrawBorderLines for the ticks. DrawRow stacks labels in equal-height
 * rows over the plot area height, then calls DrawRowSegments and, when column lists and cells
 * exist, LayoutColumns. Both label loops follow the same steps: choose the source-number format or
 * FormatCellValue, replace the style font when FontFactory.aqyw returns false, then call
 * DrawRotatedText. Both entry points return at once when canvas.arui().aleh().hkn() is true.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct LabelLayout
{
    /// <summary>
    /// Lays labels out horizontally, each centred on the X position its value maps to, and then
    /// draws the tick marks.
    /// </summary>
    internal static void DrawCell(RenderContext context, Canvas2 canvas, Rectangle bounds)
    {
        if (canvas.arui().aleh().hkn())
        {
            return;
        }

        PlotArea2 plotArea = canvas.arui();
        TokenKind kind = plotArea.__n6b51d431df5d7f141cbececc();
        plotArea.alem();
        PointF[] corners = ChartLabelLayout2.GetLabelCorners(plotArea);
        // Draws the edge line between the two label corners before any label is placed.
        canvas.aruk().__n5feceb66ffc86f38d952786c(corners[0], corners[1]);
        LabelStyle style = canvas.arun();
        Series2 series = plotArea.aleg().ovs(0);
        DataPoint2 point = series.agwr().hiz(0);
        // The series may have no point at index 0; a null point gives an empty format, no link,
        // and useSourceFormat false.
        string numberFormat = point != null ? point.__n4523540f1504cd17100c4835() : "";
        bool linkedFormat = point != null && point.__n4ec9599fc203d176a301536c();
        bool useSourceFormat = style.__n4e07408562bedb8b60ce05c1() && point != null;

        // Labels start arut() below the first corner; when arto is 2 the top is reset to bounds.Y
        // minus the same tick length.
        float top = corners[0].Y + canvas.arut();
        canvas.aruc();
        float tickLength = canvas.arut();
        if (canvas.arto == 2)
        {
            top = bounds.Y;
            top -= tickLength;
        }

        ArrayList values = canvas.artn;
        // When __ne7f6c011776e8db7cd330b54() is true, the range ends and step pass through aruh.
        // Values from artn are used as stored for placement and go through aruc only for the
        // displayed number.
        double maximum = canvas.__ne7f6c011776e8db7cd330b54()
            ? canvas.aruh(canvas.__nb17ef6d19c7a5b1ee83b907c())
            : canvas.__nb17ef6d19c7a5b1ee83b907c();
        double minimum = canvas.__ne7f6c011776e8db7cd330b54()
            ? canvas.aruh(canvas.__nf5ca38f748a1d6eaf726b8a4())
            : canvas.__nf5ca38f748a1d6eaf726b8a4();
        double step = canvas.__ne7f6c011776e8db7cd330b54()
            ? canvas.aruh(canvas.__n8527a891e224136950ff32ca())
            : canvas.__n8527a891e224136950ff32ca();

        for (int index = 0; index < canvas.artn.Count; index++)
        {
            double value = (double)canvas.artn[index];
            double number = canvas.__ne7f6c011776e8db7cd330b54() ? canvas.aruc(value) : value;

            // Only indices from 2 onward compare with the previous value, and indices 0 and 1
            // compare with the next one. A value is skipped when the absolute MathHelper.aevr
            // result against that neighbour is not exactly equal to step.
            if (index - 1 > 0)
            {
                if (Math.Abs(MathHelper.aevr(value, Convert.ToDouble(values[index - 1]))) != step)
                {
                    continue;
                }
            }
            else if (index + 1 < values.Count)
            {
                if (Math.Abs(MathHelper.aevr(value, Convert.ToDouble(values[index + 1]))) != step)
                {
                    continue;
                }
            }

            // The value's share of the range is scaled by agud(). For example, minimum 0, maximum
            // 100, value 25 and agud 400 give 100, measured from corners[0].X, or back from
            // corners[1].X when the reversed flag is set.
            float position = (float)((value - minimum) / (maximum - minimum) * plotArea.alem().agud());
            if (canvas.__n73475cb40a568e8da8a045ce())
            {
                position = corners[1].X - position;
            }
            else
            {
                position = corners[0].X + position;
            }

            // Mode None skips every label, but DrawBorderLines still runs after the loop.
            if (canvas.__n6f4b6612125fb3a0daecd279() == LayoutMode2.None)
            {
                continue;
            }

            // For navigation-key kinds the number is divided by 100 and numberFormat is replaced.
            // numberFormat is declared outside the loop, so the replacement carries over to every
            // later label.
            if (LayoutEngine.IsNavigationKey(kind))
            {
                number /= 100d;
                numberFormat = RecordTableEnumerator.b("", 3);
            }

            string text;
            // Without the transform flag, the number is scaled by 10 raised to the truncated
            // integer from aruc().__n6b86b273ff34fce19d6b804e(). A value of 3 turns 0.5 into 500.
            if (!canvas.__ne7f6c011776e8db7cd330b54())
            {
                number = number * Math.Pow(10d, (int)canvas.aruc().__n6b86b273ff34fce19d6b804e());
            }
            Color color = style.__n6b86b273ff34fce19d6b804e();

            if (useSourceFormat)
            {
                text = TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), (object)number, numberFormat, linkedFormat);
                color = TextFormatter2.ybm((object)number, numberFormat, color);
            }
            else
            {
                text = FormatCellValue(canvas, number);
                color = TextFormatter2.ybm((object)number, style.__nd4735e3a265e16eee03f5971(), color);
            }

            // The box is arth wide and arti tall, centred horizontally on position.
            RectangleF labelBounds = new RectangleF(position - canvas.arth / 2f, top, canvas.arth, canvas.arti);
            // When the check returns false, the font is rebuilt with the plot area's font name,
            // keeping size and style. If that constructor throws, the style comes from the
            // CharWidthTable instead. The new font is stored on the style, so it also applies to
            // later labels.
            bool fontFits = FontFactory.aqyw(style.__n5feceb66ffc86f38d952786c().Name, style.__n5feceb66ffc86f38d952786c().Style, text);
            if (!fontFits)
            {
                double fontSize = style.__n5feceb66ffc86f38d952786c().Size;
                FontStyle fontStyle = style.__n5feceb66ffc86f38d952786c().Style;
                string fontName = plotArea.ales().Name;
                try
                {
                    style.__n5feceb66ffc86f38d952786c(new Font(fontName, (float)fontSize, fontStyle));
                }
                catch
                {
                    CharWidthTable widths = FontFactory.aqyw(fontName, fontStyle, false);
                    style.__n5feceb66ffc86f38d952786c(new Font(fontName, (float)fontSize, widths.aalq()));
                }
            }

            DrawRotatedText(context, Rectangle.Round(labelBounds), text, style.__nef2d127de37b942baad06145(),
                style.__n5feceb66ffc86f38d952786c(), color, TextAlignment.Center, TextAlignment.Top);
        }

        DrawBorderLines(context, canvas);
    }

    /// <summary>
    /// Draws two sets of tick marks along the label edge. The first set uses arut() as its length
    /// and __n8527a891e224136950ff32ca() as its step. The second set uses aruu() and
    /// __n4ec9599fc203d176a301536c().
    /// </summary>
    private static void DrawBorderLines(RenderContext context, Canvas2 canvas)
    {
        PlotArea2 plotArea = canvas.arui();
        plotArea.alem();

        // Nothing is drawn when both tick settings are None.
        if (canvas.__n3fdba35f04dc8c462986c992() == LabelPosition4.None
            && canvas.__n4523540f1504cd17100c4835() == LabelPosition4.None)
        {
            return;
        }

        if (!canvas.aruk().agyb())
        {
            return;
        }

        PointF[] corners = ChartLabelLayout2.GetLabelCorners(plotArea);
        // With equal corners, unit is zero and x would never advance, so the loops below would not
        // end.
        if (corners[0] == corners[1])
        {
            return;
        }
        bool inside = false;
        bool outside = false;
        // Cross draws on both sides of the edge. Any value other than Cross, Inside or Outside
        // leaves both flags false, so the loop draws nothing.
        switch (canvas.__n3fdba35f04dc8c462986c992())
        {
            case LabelPosition4.Cross:
                inside = true;
                outside = true;
                break;
            case LabelPosition4.Inside:
                inside = true;
                break;
            case LabelPosition4.Outside:
                outside = true;
                break;
        }

        PointF start;
        PointF end;
        // When reversed, the walk starts at corners[1]. end.X minus start.X then turns negative,
        // and so does unit.
        if (canvas.__n73475cb40a568e8da8a045ce())
        {
            start = corners[1];
            end = corners[0];
        }
        else
        {
            start = corners[0];
            end = corners[1];
        }

        // unit is pixels per value unit. For example, 400 pixels over the range 0 to 100 gives 4,
        // and a step of 20 moves x by 80, giving ticks at offsets 0, 80, 160, 240, 320 and 400.
        float unit = (float)((end.X - start.X) / (canvas.__nb17ef6d19c7a5b1ee83b907c() - canvas.__nf5ca38f748a1d6eaf726b8a4()));
        float x = start.X;
        float y = start.Y;

        // The first two clauses cover walking in either direction. The rounding clauses keep a
        // tick at the ends when accumulated float error lands x just outside them.
        while ((start.X <= x && x <= end.X)
            || (start.X >= x && x >= end.X)
            || Math.Round(x) == Math.Round(start.X)
            || Math.Round(x) == Math.Round(end.X))
        {
            if (inside)
            {
                // Inside ticks go from y - arut() up to y, and outside ticks go from y down to y +
                // arut().
                canvas.aruk().__n5feceb66ffc86f38d952786c(x, y - canvas.arut(), x, y);
            }
            if (outside)
            {
                canvas.aruk().__n5feceb66ffc86f38d952786c(x, y, x, y + canvas.arut());
            }
            x += unit * (float)canvas.__n8527a891e224136950ff32ca();
        }

        inside = false;
        outside = false;
        switch (canvas.__n4523540f1504cd17100c4835())
        {
            case LabelPosition4.Cross:
                inside = true;
                outside = true;
                break;
            case LabelPosition4.Inside:
                inside = true;
                break;
            case LabelPosition4.Outside:
                outside = true;
                break;
        }

        // The second set restarts at the same start point.
        x = start.X;
        y = start.Y;

        while ((start.X <= x && x <= end.X)
            || (start.X >= x && x >= end.X)
            || Math.Round(x) == Math.Round(start.X)
            || Math.Round(x) == Math.Round(end.X))
        {
            if (inside)
            {
                canvas.aruk().__n5feceb66ffc86f38d952786c(x, y - canvas.aruu(), x, y);
            }
            if (outside)
            {
                canvas.aruk().__n5feceb66ffc86f38d952786c(x, y, x, y + canvas.aruu());
            }
            x += unit * (float)canvas.__n4ec9599fc203d176a301536c();
        }
    }

    /// <summary>
    /// Draws count labels in equal rows to the left of the plot area. A Date scale is handed
    /// entirely to DrawLabels2.
    /// </summary>
    internal static void DrawRow(RenderContext context, Canvas2 canvas, int count, Rectangle bounds)
    {
        if (canvas.arui().aleh().hkn())
        {
            return;
        }

        if (canvas.__n4e07408562bedb8b60ce05c1() == ScaleKind2.Date)
        {
            DrawLabels2(context, canvas);
            return;
        }

        PlotArea2 plotArea = canvas.arui();
        plotArea.alem();
        PointF[] corners = ChartLabelLayout2.GetLabelCorners(plotArea);
        ChartLabelLayout2.GetLabelAnchor(plotArea);

        // span runs from __n4b227777d4dd1fc61c6f884f() to the maximum when reversed, otherwise
        // from the minimum. offset scales it by agud() and truncates it. With range 0 to 100,
        // value 30 and agud 400, it gives 120, or 280 when reversed.
        double span;
        if (plotArea.alei().__n73475cb40a568e8da8a045ce())
        {
            span = plotArea.alei().__nb17ef6d19c7a5b1ee83b907c() - plotArea.alei().__n4b227777d4dd1fc61c6f884f();
        }
        else
        {
            span = plotArea.alei().__n4b227777d4dd1fc61c6f884f() - plotArea.alei().__nf5ca38f748a1d6eaf726b8a4();
        }

        int offset = (int)(span / (plotArea.alei().__nb17ef6d19c7a5b1ee83b907c() - plotArea.alei().__nf5ca38f748a1d6eaf726b8a4()) * plotArea.alem().agud());
        // A vertical line of height aguf() is drawn at the offset, and only when the truncated
        // offset is nonzero.
        if (offset != 0)
        {
            canvas.aruk().__n5feceb66ffc86f38d952786c(corners[0].X + offset, corners[0].Y,
                corners[0].X + offset, corners[0].Y - plotArea.alem().aguf());
        }

        if (plotArea.__n6208ef0f7750c111548cf90b() >= 0)
        {
            canvas.aruk().__n5feceb66ffc86f38d952786c(corners[0].X, corners[0].Y,
                corners[0].X, corners[0].Y - plotArea.alem().aguf());
        }

        // In High mode the labels shift right by offset, because left is computed from this corner
        // below.
        if (canvas.__n6f4b6612125fb3a0daecd279() == LayoutMode2.High)
        {
            corners[0].X += offset;
        }

        // The gap grows by both tick lengths whenever labels are shown, so text clears the ticks.
        float gap = canvas.arun().abjr();
        if (canvas.__n6f4b6612125fb3a0daecd279() != LayoutMode2.None)
        {
            gap += canvas.arut() + canvas.aruu();
        }

        TextAlignment alignment = TextAlignment.Right;
        // Right-aligned boxes artk wide end gap pixels left of corners[0].X.
        float left = corners[0].X - canvas.artk - gap;
        float rowHeight = plotArea.alem().aguf() / count;
        LabelStyle style = canvas.arun();
        ArrayList cells = canvas.arui().aleg().ovr();
        bool useCellText = style.__n4e07408562bedb8b60ce05c1() && cells.Count > 0;

        for (int index = 0; index < count; index++)
        {
            // A row centre is (index + 0.5) × rowHeight. aguf 300 and count 3 give centres 50, 150
            // and 250. Unreversed rows count up from corners[0].Y, and reversed rows count down
            // from aguf() above it.
            double center = index * rowHeight;
            center += rowHeight / 2f;

            float top;
            if (canvas.__n73475cb40a568e8da8a045ce())
            {
                top = (float)(corners[0].Y - plotArea.alem().aguf() + center) - canvas.artj / 2f;
            }
            else
            {
                top = (float)(corners[0].Y - center) - canvas.artj / 2f;
            }

            // Labels are skipped in mode None, for rows that are not a multiple of
            // __n535fa30d7e25dd8a49f15367() (with 2, every other row), and past the end of artn.
            if (canvas.__n6f4b6612125fb3a0daecd279() == LayoutMode2.None
                || index % canvas.__n535fa30d7e25dd8a49f15367() != 0
                || index >= canvas.artn.Count)
            {
                continue;
            }

            string text;
            Color color = style.__n6b86b273ff34fce19d6b804e();
            if (useCellText)
            {
                // Indices beyond cells fall back to an empty format and no link.
                string format = index < cells.Count ? ((CellValue4)cells[index]).__nd4735e3a265e16eee03f5971() : "";
                bool linked = index < cells.Count && ((CellValue4)cells[index]).__n6b86b273ff34fce19d6b804e();
                text = TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), canvas.artn[index], format, linked);
                color = TextFormatter2.ybm(canvas.artn[index], format, color);
            }
            else
            {
                text = FormatCellValue(canvas, canvas.artn[index]);
                color = TextFormatter2.ybm(canvas.artn[index], style.__nd4735e3a265e16eee03f5971(), color);
            }

            RectangleF labelBounds = new RectangleF(left, top, canvas.artk, canvas.artj);
            bool fontFits = FontFactory.aqyw(style.__n5feceb66ffc86f38d952786c().Name, style.__n5feceb66ffc86f38d952786c().Style, text);
            if (!fontFits)
            {
                double fontSize = style.__n5feceb66ffc86f38d952786c().Size;
                FontStyle fontStyle = style.__n5feceb66ffc86f38d952786c().Style;
                string fontName = plotArea.ales().Name;
                try
                {
                    style.__n5feceb66ffc86f38d952786c(new Font(fontName, (float)fontSize, fontStyle));
                }
                catch
                {
                    CharWidthTable widths = FontFactory.aqyw(fontName, fontStyle, false);
                    style.__n5feceb66ffc86f38d952786c(new Font(fontName, (float)fontSize, widths.aalq()));
                }
            }

            DrawRotatedText(context, Rectangle.Round(labelBounds), text, style.__nef2d127de37b942baad06145(),
                style.__n5feceb66ffc86f38d952786c(), color, alignment, TextAlignment.Center);
        }

        DrawRowSegments(context, canvas, offset, count);
        plotArea.alei().__n73475cb40a568e8da8a045ce();
        ArrayList[] columns = plotArea.aleg().ovv();
        // Column layout needs at least one column list, a nonempty cell list, and a mode other
        // than None.
        if (columns == null || columns.Length <= 0 || cells.Count <= 0
            || canvas.__n6f4b6612125fb3a0daecd279() == LayoutMode2.None)
        {
            return;
        }

        IList firstColumn = columns[0];
        // The first entry of the first column is formatted and measured with the style font.
        CellValue4 firstCell = (CellValue4)firstColumn[0];
        string firstText = TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), firstCell.__n5feceb66ffc86f38d952786c(),
            firstCell.__nd4735e3a265e16eee03f5971(), firstCell.__n6b86b273ff34fce19d6b804e());
        TextLayoutHelper.MeasureTextSize2(canvas.arui().__n5feceb66ffc86f38d952786c(), firstText, 0,
            style.__n5feceb66ffc86f38d952786c(), new SizeF(bounds.Width, bounds.Height),
            TextAlignment.Center, TextAlignment.Center);

        // When reversed, the baseline is the top of the plot area; otherwise it is corners[0].Y.
        float baseline;
        if (canvas.__n73475cb40a568e8da8a045ce())
        {
            baseline = corners[0].Y - plotArea.alem().aguf();
        }
        else
        {
            baseline = corners[0].Y;
        }

        // Room is left for one gap per column plus one, and one label width. With gap 5, two
        // columns and arth 40, left is corners[0].X minus 55.
        left = corners[0].X - gap * (columns.Length + 1) - canvas.arth;
        float origin = corners[0].X;
        bool nested = true;
        LayoutColumns(context, columns, nested, canvas, style, rowHeight, bounds, gap, origin, left, baseline);
    }
}
