internal partial struct LayoutEngine
{
    /// <summary>
    /// Draws a vertical value axis in this order: the axis line, a label for each kept tick value,
    /// a short mark at each kept tick, and then evenly stepped minor marks along the whole axis.
    /// Nothing is drawn when axis.txb().msd().gra() is true.
    /// </summary>
    internal static void DrawValueLabels(RenderContext context, AxisRange axis)
    {
        if (axis.txb().msd().gra())
            return;

        var chartData = axis.txb();
        var symbols = chartData.__nd029fa3a95e174a19934857f();
        var axisInfo = chartData.msh();
        // origin is the base point of the axis, and the axis line runs upward from it by the plot
        // height axisInfo.flv().
        var origin = PathBuilder2.pys(chartData);
        StrokeDrawing.DrawSegment(context, origin.X, origin.Y, origin.X, origin.Y - axisInfo.flv(),
            axis.txd());
        var textFormat = axis.__ne7f6c011776e8db7cd330b54();
        var firstSeries = chartData.msc().rdu(0);
        var firstPoint = firstSeries.Values2().hvu(0);
        // The number format and the source-link flag come from the first point of the first
        // series. With no such point, the format is empty and the flag is false.
        var numberFormat = firstPoint != null ? firstPoint.__ne629fa6598d732768f7c726b() : "";
        var sourceLinked = firstPoint != null && firstPoint.__nb17ef6d19c7a5b1ee83b907c();
        var useSeriesFormat = false;
        // Labels use the series format only when the text format's flag is set and a first point
        // exists.
        if (textFormat.__n4e07408562bedb8b60ce05c1() && firstPoint != null)
            useSeriesFormat = true;

        float labelX;
        var alignment = TextAlignment.Right;
        // tickLength is 40 percent of the default text size and serves as the gap between the axis
        // and its labels.
        var tickLength = ScaleTo40Percent(textFormat.GetDefaultSpacing().Size);
        // When the origin lies to the right of msh().fly(), labels sit to the right of the axis
        // and are left-aligned. Otherwise the label box of width twg is placed left of the axis
        // and the text is right-aligned.
        if (origin.X > chartData.msh().fly())
        {
            alignment = TextAlignment.Left;
            labelX = origin.X;
            labelX += tickLength;
        }
        else
        {
            labelX = origin.X - axis.twg;
            labelX -= tickLength;
        }

        var values = axis.twm;
        // On a log axis the maximum, minimum and interval become log10 values, so the tick values
        // in twm are treated as log-space and are raised back with PowerOfTen only for display.
        double maxValue = axis.__n4fc82b26aecb47d2868c4efb()
            ? GeometryHelper.ComputeLog10(axis.__nb17ef6d19c7a5b1ee83b907c())
            : axis.__nb17ef6d19c7a5b1ee83b907c();
        double minValue = axis.__n4fc82b26aecb47d2868c4efb()
            ? GeometryHelper.ComputeLog10(axis.__nf5ca38f748a1d6eaf726b8a4())
            : axis.__nf5ca38f748a1d6eaf726b8a4();
        double interval = axis.__n4fc82b26aecb47d2868c4efb()
            ? GeometryHelper.ComputeLog10(axis.__n8527a891e224136950ff32ca())
            : axis.__n8527a891e224136950ff32ca();

        for (var index = 0; index < axis.twm.Count; index++)
        {
            var value = (double) axis.twm[index];
            double labelValue = axis.__n4fc82b26aecb47d2868c4efb()
                ? GeometryHelper.PowerOfTen(value)
                : value;

            // A tick is skipped when its rounded distance to a neighbour differs from the
            // interval. From index 2 onward the previous value is compared, while indexes 0 and 1
            // compare with the next value. A single tick is never skipped.
            if (index - 1 > 0)
            {
                if (System.Math.Abs(GeometryHelper.RoundedDifference(value, (double) values[index - 1])) !=
                    interval)
                    continue;
            }
            else if (index + 1 < values.Count &&
                     System.Math.Abs(GeometryHelper.RoundedDifference(value, (double) values[index + 1])) !=
                     interval)
            {
                continue;
            }

            // labelY is the value's fraction of the range times the plot height. For example, min
            // 0, max 100, value 25 and height 200 give 50. That is 50 pixels above the origin, or
            // 50 pixels below the axis top when the reversed flag is set.
            var labelY = (float) ((value - minValue) / (maxValue - minValue) * chartData.msh().flv());
            if (axis.__n2c624232cdd221771294dfbb())
                labelY = origin.Y - axisInfo.flv() + labelY;
            else
                labelY = origin.Y - labelY;

            // Label text is drawn only when the QuadKind is not None, but the tick mark at the end
            // of the loop is drawn either way.
            if (axis.__n6f4b6612125fb3a0daecd279() != QuadKind.None)
            {
                // This branch divides the value by 100 and replaces numberFormat. The replacement
                // persists, so it also applies to every later tick.
                if (ListHelper.ush(symbols))
                {
                    labelValue /= 100d;
                    numberFormat = Spire.Presentation.Collections.AnimationEffectCollection.b("", 8);
                }

                // On a linear axis the value is scaled by ten to an integer power. For example, an
                // exponent of 3 turns 2 into 2000.
                if (!axis.__n4fc82b26aecb47d2868c4efb())
                    labelValue *= System.Math.Pow(10d,
                        (int) axis.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());

                var color = textFormat.ForeColor();
                string text;
                if (!useSeriesFormat)
                {
                    text = FormatCellValue(axis, labelValue);
                    // The format string may supply a colour, and ParseColorOrDefault falls back to
                    // the foreground colour when it does not.
                    color = TextLayoutHelper.ParseColorOrDefault(labelValue, textFormat.Caption(), color);
                }
                else
                {
                    text = TextLayoutHelper.FormatValue(labelValue, numberFormat, sourceLinked);
                    color = TextLayoutHelper.ParseColorOrDefault(labelValue, numberFormat, color);
                }

                // The label box has width twg and height twh and is centred vertically on labelY.
                var bounds = new System.Drawing.RectangleF(labelX, labelY - axis.twh / 2f,
                    axis.twg, axis.twh);
                DrawRotatedText(context, System.Drawing.Rectangle.Round(bounds), text,
                    textFormat.__nef2d127de37b942baad06145(), textFormat.GetDefaultSpacing(), color,
                    alignment, TextAlignment.Center);
            }

            DrawMarkerSegment(context, axis, origin.X, labelY);
        }

        // Minor marks cover the full span from the axis top down to the origin.
        DrawMarkerRange(context, axis, origin.X, origin.Y - axisInfo.flv(), origin.Y);
    }

    /// <summary>
    /// Draws one mark at (x, y) whose length is 40 percent of the text size. Cross draws on both
    /// sides. Inside draws to the right, or to the left when x is right of fly(). Outside does the
    /// reverse. Any other kind draws nothing, and the method also returns early when the stroke's
    /// mpz() is false.
    /// </summary>
    private static void DrawMarkerSegment(RenderContext context, AxisRange axis, float x, float y)
    {
        if (axis.__n3fdba35f04dc8c462986c992() == Alignment6.None)
            return;
        if (!axis.txd().mpz())
            return;

        var a = axis.txb();
        a.msh();
        var drawAfter = false;
        var drawBefore = false;
        switch (axis.__n3fdba35f04dc8c462986c992())
        {
            case Alignment6.Cross:
                drawAfter = true;
                drawBefore = true;
                break;
            case Alignment6.Inside:
                drawAfter = true;
                if (x > a.msh().fly())
                {
                    drawAfter = false;
                    drawBefore = true;
                }
                break;
            case Alignment6.Outside:
                drawBefore = true;
                if (x > a.msh().fly())
                {
                    drawBefore = false;
                    drawAfter = true;
                }
                break;
        }

        var length = ScaleTo40Percent(axis.__ne7f6c011776e8db7cd330b54()
            .GetDefaultSpacing().Size);
        if (drawAfter)
            StrokeDrawing.DrawSegment(context, x, y, x + length, y, axis.txd());
        if (drawBefore)
            StrokeDrawing.DrawSegment(context, x - length, y, x, y, axis.txd());
    }

    /// <summary>
    /// Uses the same side rules as DrawMarkerSegment but with the minor-mark kind and 28 percent
    /// length, repeating the mark down the span from start to end.
    /// </summary>
    private static void DrawMarkerRange(RenderContext context, AxisRange axis, float x, float start,
        float end)
    {
        if (axis.__n4523540f1504cd17100c4835() == Alignment6.None)
            return;
        if (!axis.txd().mpz())
            return;

        var a = axis.txb();
        a.msh();
        var drawAfter = false;
        var drawBefore = false;
        switch (axis.__n4523540f1504cd17100c4835())
        {
            case Alignment6.Cross:
                drawAfter = true;
                drawBefore = true;
                break;
            case Alignment6.Inside:
                drawAfter = true;
                if (x > a.msh().fly())
                {
                    drawAfter = false;
                    drawBefore = true;
                }
                break;
            case Alignment6.Outside:
                drawBefore = true;
                if (x > a.msh().fly())
                {
                    drawBefore = false;
                    drawAfter = true;
                }
                break;
        }

        // The step converts the minor unit into pixels. For example, a unit of 5 over a range of 0
        // to 100 and a span of 200 pixels gives 10 pixels.
        var step = (float)(axis.__n4ec9599fc203d176a301536c() /
                           (axis.__nb17ef6d19c7a5b1ee83b907c() -
                            axis.__nf5ca38f748a1d6eaf726b8a4()) *
                           (end - start));
        float current;
        // With the reversed flag, marks start at the top and move down. Otherwise they start at
        // end, the origin, and the negated step moves them upward.
        if (axis.__n2c624232cdd221771294dfbb())
        {
            current = start;
        }
        else
        {
            current = end;
            step = -step;
        }

        var length = ScaleTo28Percent(axis.__ne7f6c011776e8db7cd330b54()
            .GetDefaultSpacing().Size);
        // The do-while always draws the first mark, even when step is zero. The loop stops once
        // step is zero or current leaves the range from start to end.
        do
        {
            if (drawAfter)
                StrokeDrawing.DrawSegment(context, x, current, x + length, current, axis.txd());
            if (drawBefore)
                StrokeDrawing.DrawSegment(context, x - length, current, x, current, axis.txd());

            current += step;
        } while (step != 0f && start <= current && current <= end);
    }
}
