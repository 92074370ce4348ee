internal partial struct ChartRenderer4
{
    /// <summary>
    /// Draws the value axis line and the labels at each major unit, then the tick marks.
    /// </summary>
    /// <param name="A_0">The render context</param>
    /// <param name="A_1">The axis series</param>
    internal static void RenderDataLabels(RenderContext2 A_0, ChartSeries2 A_1)
    {
        // When this chained flag is set the method returns before drawing anything, so neither the
        // axis line, the labels nor the tick marks from RenderLeaderLines appear.
        if (A_1.pab().ahct().aham())
            return;

        ChartModel4 chart = A_1.pab();
        TokenKind kind = chart.__n6b51d431df5d7f141cbececc();
        chart.ahcy();
        System.Drawing.PointF[] points = GeometryHelper.arxv(chart);
        // The axis line runs between the two points returned by GeometryHelper.arxv; the same two
        // points later anchor label positions and the reversed-direction case.
        LineRenderer.DrawLine(A_0, points[0], points[1], A_1.pae());
        TextStyle style = A_1.pah();
        ChartModel3 group = chart.ahcs().aryl(0);
        DataPoint3 firstPoint = group.mvy().oxl(0);
        // Number format and linked flag come from the first data point of the first group only;
        // without such a point they fall back to an empty format and false.
        string numberFormat = firstPoint != null ? firstPoint.__n4523540f1504cd17100c4835() : "";
        bool linked = firstPoint != null && firstPoint.__n4ec9599fc203d176a301536c();
        bool useSourceFormat = false;
        // The source-format path needs both the style flag and a first data point, because it
        // formats with that point's number format.
        if (style.__n4e07408562bedb8b60ce05c1() && firstPoint != null)
            useSourceFormat = true;

        // Labels hang below points[0].Y by pao(), the same length RenderLeaderLines uses for the
        // first tick pass.
        float labelTop = points[0].Y + A_1.pao();
        System.Collections.ArrayList values = A_1.ozh;

        // When __ne7f6c011776e8db7cd330b54() is set, maximum, minimum and unit all pass through
        // MathHelper.ayjq, so they share one transformed scale.
        double maximum = A_1.__ne7f6c011776e8db7cd330b54()
            ? MathHelper.ayjq(A_1.__nb17ef6d19c7a5b1ee83b907c())
            : A_1.__nb17ef6d19c7a5b1ee83b907c();
        double minimum = A_1.__ne7f6c011776e8db7cd330b54()
            ? MathHelper.ayjq(A_1.__nf5ca38f748a1d6eaf726b8a4())
            : A_1.__nf5ca38f748a1d6eaf726b8a4();
        double unit = A_1.__ne7f6c011776e8db7cd330b54()
            ? MathHelper.ayjq(A_1.__n8527a891e224136950ff32ca())
            : A_1.__n8527a891e224136950ff32ca();

        for (int index = 0; index < A_1.ozh.Count; index++)
        {
            double rawValue = (double)A_1.ozh[index];
            // rawValue is kept for placement and the on-unit test; only the displayed value goes
            // through ayjr.
            double value = A_1.__ne7f6c011776e8db7cd330b54() ? MathHelper.ayjr(rawValue) : rawValue;

            bool onUnit;
            // From index 2 on, a value is compared with its predecessor; indexes 0 and 1 are
            // compared with their successor instead, and a value with no successor passes. The
            // absolute ayjs result must equal unit exactly for the label to be drawn.
            if (index - 1 > 0)
                onUnit = System.Math.Abs(MathHelper.ayjs(rawValue, System.Convert.ToDouble(values[index - 1]))) == unit;
            else
                onUnit = index + 1 >= values.Count
                    || System.Math.Abs(MathHelper.ayjs(rawValue, System.Convert.ToDouble(values[index + 1]))) == unit;
            if (!onUnit)
                continue;

            // Position is the fraction of the range times hmr(); with the flag clear, minimum 0,
            // maximum 100, rawValue 25 and hmr() 400 give an offset of 100.
            float labelX = (float)((rawValue - minimum) / (maximum - minimum) * chart.ahcy().hmr());
            // Reversed axes measure the offset leftward from points[1].X, others rightward from
            // points[0].X.
            if (A_1.__n44cb730c420480a0477b505a())
                labelX = points[1].X - labelX;
            else
                labelX = points[0].X + labelX;

            // This skip comes after the position is worked out; every label is skipped, but the
            // tick marks are still drawn after the loop.
            if (A_1.__n6f4b6612125fb3a0daecd279() == ValueKind8.None)
                continue;

            if (AxisTickCalculator.IsClosingToken(kind))
            {
                // The value is divided by 100 and the format is replaced; the replacement persists
                // into later iterations because numberFormat is not reset.
                value /= 100d;
                numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            }

            if (!A_1.__ne7f6c011776e8db7cd330b54())
                value = value * System.Math.Pow(10d, (int)A_1.ozw().__n6b86b273ff34fce19d6b804e());

            string labelText;
            System.Drawing.Color labelColor = style.__n6b86b273ff34fce19d6b804e();
            if (useSourceFormat)
            {
                // Source-format path formats and colours with the first data point's format and
                // linked flag.
                labelText = TextFormatter.bbja(A_1.pab().__n3d914f9348c9cc0ff8a79716(), (object)value, numberFormat, linked);
                labelColor = TextFormatter.bbja((object)value, numberFormat, labelColor);
            }
            else
            {
                // Otherwise the text comes from FormatCellValue and the colour from the style's
                // own format.
                labelText = FormatCellValue(A_1, (object)value);
                labelColor = TextFormatter.bbja((object)value, style.__nd4735e3a265e16eee03f5971(), labelColor);
            }

            // The label box is ozb wide and ozc high, centred horizontally on labelX.
            System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(labelX - A_1.ozb / 2f, labelTop, A_1.ozb, A_1.ozc);
            DrawRotatedText(A_0, System.Drawing.Rectangle.Round(bounds), labelText, style.__nef2d127de37b942baad06145(),
                style.__n5feceb66ffc86f38d952786c(), labelColor, TextAlignment.Center, TextAlignment.Top);
        }
        RenderLeaderLines(A_0, A_1);
    }

    /// <summary>
    /// Draws the major and minor tick marks along the value axis.
    /// </summary>
    /// <param name="A_0">The render context</param>
    /// <param name="A_1">The axis series</param>
    private static void RenderLeaderLines(RenderContext2 A_0, ChartSeries2 A_1)
    {
        ChartModel4 chart = A_1.pab();
        chart.ahcy();

        // Nothing is drawn when both tick styles are None.
        if (A_1.__n3fdba35f04dc8c462986c992() == BorderStyle8.None
            && A_1.__n4523540f1504cd17100c4835() == BorderStyle8.None)
            return;
        if (!A_1.pae().aykw())
            return;

        System.Drawing.PointF[] points = GeometryHelper.arxv(chart);
        // Equal endpoints would give a zero step, and the loops below would then never leave the
        // start position, so this return keeps them finite.
        if (points[0] == points[1])
            return;
        bool drawAbove = false;
        bool drawBelow = false;
        // Cross draws on both sides, Inside above the line, Outside below it; any other style
        // leaves both false and the loop only advances.
        switch (A_1.__n3fdba35f04dc8c462986c992())
        {
            case BorderStyle8.Cross:
                drawAbove = true;
                drawBelow = true;
                break;
            case BorderStyle8.Inside:
                drawAbove = true;
                break;
            case BorderStyle8.Outside:
                drawBelow = true;
                break;
        }

        System.Drawing.PointF start;
        System.Drawing.PointF end;
        // Reversed axes start at points[1], which makes step negative so position walks toward
        // end.X.
        if (A_1.__n44cb730c420480a0477b505a())
        {
            start = points[1];
            end = points[0];
        }
        else
        {
            start = points[0];
            end = points[1];
        }

        // step is pixels per axis unit: axis length divided by the (possibly transformed) range. A
        // 400-pixel axis over 0 to 100 gives 4; with a unit of 20 ticks land every 80 pixels, six
        // ticks from 0 to 400.
        float step = (float)((end.X - start.X) / (A_1.__ne7f6c011776e8db7cd330b54() ? MathHelper.ayjq(A_1.__nb17ef6d19c7a5b1ee83b907c()) - MathHelper.ayjq(A_1.__nf5ca38f748a1d6eaf726b8a4()) : A_1.__nb17ef6d19c7a5b1ee83b907c() - A_1.__nf5ca38f748a1d6eaf726b8a4()));
        float position = start.X;
        float axisY = start.Y;
        // The loop accepts a position between start and end in either direction, and also one
        // whose rounded value matches either end, so float drift at the last tick still draws it.
        while ((start.X <= position && position <= end.X)
            || (start.X >= position && position >= end.X)
            || System.Math.Round((double)position) == System.Math.Round((double)start.X)
            || System.Math.Round((double)position) == System.Math.Round((double)end.X))
        {
            if (drawAbove)
                LineRenderer.DrawLine(A_0, position, axisY - A_1.pao(), position, axisY, A_1.pae());
            if (drawBelow)
                LineRenderer.DrawLine(A_0, position, axisY, position, axisY + A_1.pao(), A_1.pae());
            // First pass advances by unit and uses tick length pao().
            position += step * (float)(A_1.__ne7f6c011776e8db7cd330b54() ? MathHelper.ayjq(A_1.__n8527a891e224136950ff32ca()) : A_1.__n8527a891e224136950ff32ca());
        }

        drawAbove = false;
        drawBelow = false;
        switch (A_1.__n4523540f1504cd17100c4835())
        {
            case BorderStyle8.Cross:
                drawAbove = true;
                drawBelow = true;
                break;
            case BorderStyle8.Inside:
                drawAbove = true;
                break;
            case BorderStyle8.Outside:
                drawBelow = true;
                break;
        }

        // The second pass restarts at the same origin and uses the style from
        // __n4523540f1504cd17100c4835().
        position = start.X;
        axisY = start.Y;
        while ((start.X <= position && position <= end.X)
            || (start.X >= position && position >= end.X)
            || System.Math.Round((double)position) == System.Math.Round((double)start.X)
            || System.Math.Round((double)position) == System.Math.Round((double)end.X))
        {
            if (drawAbove)
                LineRenderer.DrawLine(A_0, position, axisY - A_1.pap(), position, axisY, A_1.pae());
            if (drawBelow)
                LineRenderer.DrawLine(A_0, position, axisY, position, axisY + A_1.pap(), A_1.pae());
            // Second pass spacing is __n4ec9599fc203d176a301536c(), transformed when the flag is
            // set, with tick length pap().
            position += step * (float)(A_1.__ne7f6c011776e8db7cd330b54() ? MathHelper.ayjq(A_1.__n4ec9599fc203d176a301536c()) : A_1.__n4ec9599fc203d176a301536c());
        }
    }

    /// <summary>
    /// Draws the category axis lines and the category labels beside the axis.
    /// </summary>
    /// <param name="A_0">The render context</param>
    /// <param name="A_1">The axis series</param>
    /// <param name="A_2">The number of categories</param>
    /// <param name="A_3">The plot bounds</param>
    internal static void RenderCategoryLabels(RenderContext2 A_0, ChartSeries2 A_1, int A_2, System.Drawing.Rectangle A_3)
    {
        if (A_1.pab().ahct().aham())
            return;

        // Custom label position hands the whole drawing to RenderNode and skips everything below.
        if (A_1.__n4e07408562bedb8b60ce05c1() == LabelPosition2.Custom)
        {
            RenderNode(A_0, A_1);
            return;
        }

        ChartModel4 chart = A_1.pab();
        chart.ahcy();
        System.Drawing.PointF[] points = GeometryHelper.arxv(chart);
        GeometryHelper.arxx(chart);

        double span;
        // span is measured from __n4b227777d4dd1fc61c6f884f() to the max when the ahcu() flag is
        // set, otherwise from the min to it.
        if (chart.ahcu().__n44cb730c420480a0477b505a())
            span = chart.ahcu().__nb17ef6d19c7a5b1ee83b907c() - chart.ahcu().__n4b227777d4dd1fc61c6f884f();
        else
            span = chart.ahcu().__n4b227777d4dd1fc61c6f884f() - chart.ahcu().__nf5ca38f748a1d6eaf726b8a4();

        // offset scales span onto hmr(); with min 0, max 10, that value at 4 and hmr() 500, it is
        // 200 with the flag clear or 300 with it set.
        int offset = (int)(span / (chart.ahcu().__nb17ef6d19c7a5b1ee83b907c() - chart.ahcu().__nf5ca38f748a1d6eaf726b8a4()) * chart.ahcy().hmr());
        LineRenderer.DrawLine(A_0, points[0].X, points[0].Y, points[0].X, points[0].Y - chart.ahcy().hmt(), A_1.pae());
        // The second vertical line is drawn only for a positive offset.
        if (offset > 0)
            LineRenderer.DrawLine(A_0, points[0].X + offset, points[0].Y, points[0].X + offset, points[0].Y - chart.ahcy().hmt(), A_1.pae());

        // High moves the label anchor right by offset; this changes the points array, which later
        // label, column and axis positions also read.
        if (A_1.__n6f4b6612125fb3a0daecd279() == ValueKind8.High)
            points[0].X += offset;

        float gap = A_1.pah().hni();
        TextAlignment alignment = TextAlignment.Right;
        // Labels are right-aligned in a box oze wide that ends gap pixels left of the axis.
        float labelLeft = points[0].X - A_1.oze - gap;
        float rowHeight = chart.ahcy().hmt() / A_2;
        TextStyle style = A_1.pah();
        System.Collections.ArrayList sourceCells = A_1.pab().ahcs().aryk();
        bool useSourceFormat = false;
        if (style.__n4e07408562bedb8b60ce05c1() && sourceCells.Count > 0)
            useSourceFormat = true;

        for (int index = 0; index < A_2; index++)
        {
            // Row centres sit at (index + 0.5) × rowHeight; hmt() 300 and 3 categories give 50,
            // 150 and 250.
            double center = index * rowHeight;
            center += rowHeight / 2f;

            float labelTop;
            // With the flag set rows count down from the axis top, otherwise up from points[0].Y;
            // subtracting half of ozd centres the box on the row.
            if (A_1.__n44cb730c420480a0477b505a())
                labelTop = (float)(points[0].Y - chart.ahcy().hmt() + center) - A_1.ozd / 2f;
            else
                labelTop = (float)(points[0].Y - center) - A_1.ozd / 2f;

            if (A_1.__n6f4b6612125fb3a0daecd279() == ValueKind8.None)
                continue;
            // Only every n-th category is labelled, n being __n535fa30d7e25dd8a49f15367(); n of 2
            // labels rows 0, 2, 4, and n of 0 makes the integer remainder throw
            // DivideByZeroException.
            if (index % A_1.__n535fa30d7e25dd8a49f15367() != 0)
                continue;
            if (index >= A_1.ozh.Count)
                continue;

            string text;
            System.Drawing.Color color = style.__n6b86b273ff34fce19d6b804e();
            if (useSourceFormat)
            {
                // Each row uses its own source cell's format and linked flag, falling back to
                // empty and false past the end of sourceCells.
                string format = index < sourceCells.Count
                    ? ((CellValue3)sourceCells[index]).__nd4735e3a265e16eee03f5971()
                    : "";
                bool linked = index < sourceCells.Count
                    && ((CellValue3)sourceCells[index]).__n6b86b273ff34fce19d6b804e();
                text = TextFormatter.bbja(A_1.pab().__n3d914f9348c9cc0ff8a79716(), A_1.ozh[index], format, linked);
                color = TextFormatter.bbja(A_1.ozh[index], format, color);
            }
            else
            {
                text = FormatCellValue(A_1, A_1.ozh[index]);
                color = TextFormatter.bbja(A_1.ozh[index], style.__nd4735e3a265e16eee03f5971(), color);
            }

            System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(labelLeft, labelTop, A_1.oze, A_1.ozd);
            DrawRotatedText(A_0, System.Drawing.Rectangle.Round(bounds), text, style.__nef2d127de37b942baad06145(),
                style.__n5feceb66ffc86f38d952786c(), color, alignment, TextAlignment.Center);
        }

        DrawBranch(A_0, A_1, offset, A_2);
        chart.ahcu().__n44cb730c420480a0477b505a();
        System.Collections.ArrayList[] columns = chart.ahcs().aryo();
        // Column labels need at least one column, some source cells and labels not set to None.
        if (columns == null || columns.Length <= 0 || sourceCells.Count <= 0
            || A_1.__n6f4b6612125fb3a0daecd279() == ValueKind8.None)
            return;

        System.Collections.IList firstColumn = columns[0];
        CellValue3 firstCell = (CellValue3)firstColumn[0];
        // The first column's first cell is formatted like a label and measured against the plot
        // bounds size.
        string sample = TextFormatter.bbja(A_1.pab().__n3d914f9348c9cc0ff8a79716(), firstCell.__n5feceb66ffc86f38d952786c(),
            firstCell.__nd4735e3a265e16eee03f5971(), firstCell.__n6b86b273ff34fce19d6b804e());
        TextMeasurer.msy(A_1.pab().__n5feceb66ffc86f38d952786c(), sample, 0, style.__n5feceb66ffc86f38d952786c(),
            new System.Drawing.SizeF(A_3.Width, A_3.Height), TextAlignment.Center, TextAlignment.Center);

        float columnTop;
        // Columns start at the axis top when the flag is set, otherwise at points[0].Y, matching
        // the row direction above.
        if (A_1.__n44cb730c420480a0477b505a())
            columnTop = points[0].Y - chart.ahcy().hmt();
        else
            columnTop = points[0].Y;

        // Column labels move one gap further left per column plus one, and ozb more; gap 5 with
        // two columns puts them 15 + ozb left of the axis.
        labelLeft = points[0].X - gap * (columns.Length + 1) - A_1.ozb;
        float axisX = points[0].X;
        DrawColumns(A_0, columns, true, A_1, style, rowHeight, A_3, gap, axisX, labelLeft, columnTop);
    }
}
