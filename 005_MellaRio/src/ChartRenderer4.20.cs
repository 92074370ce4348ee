/*
 * Draws a vertical axis for a chart series, its labels and its tick marks. RenderNode draws the
 * axis line, and a second line shifted by a crossing offset when that offset is positive. It then
 * places right-aligned labels, each centred in one of a set of equal slots found with
 * GetDateDifference, and passes the same offset to DrawLeaf. DrawBranch spaces its ticks by a
 * fixed number of divisions, while DrawLeaf spaces them by date intervals. Both repeat their pass
 * once at the shifted X when the offset is positive. IsBetween lets the tick loops walk up or down
 * the screen.
 */
using System;
using System.Collections;
using RectangleF = System.Drawing.RectangleF;

internal partial struct ChartRenderer4
{
    /// <summary>
    /// Draws the axis line, the axis labels and the tick marks.
    /// </summary>
    private static void RenderNode(RenderContext2 context, ChartSeries2 series)
    {
        ChartModel4 borders2 = series.pab();
        PlotBounds bounds = borders2.ahcy();
        // done[0] is the anchor point of the axis. Every line and label below is measured from it,
        // and the axis runs from done[0].Y up to done[0].Y minus the plot height hmt().
        System.Drawing.PointF[] done = GeometryHelper.arxv(borders2);
        GeometryHelper.arxx(borders2);

        double crossing;
        // The flag chooses which end the crossing value is measured from. It is the distance from
        // the upper value when set and from the lower value otherwise.
        if (borders2.ahcu().__n44cb730c420480a0477b505a())
        {
            crossing = borders2.ahcu().__nb17ef6d19c7a5b1ee83b907c() - borders2.ahcu().__n4b227777d4dd1fc61c6f884f();
        }
        else
        {
            crossing = borders2.ahcu().__n4b227777d4dd1fc61c6f884f() - borders2.ahcu().__nf5ca38f748a1d6eaf726b8a4();
        }
        // The crossing distance as a share of the full range, scaled by the plot width and
        // truncated. For example, values 10, 0 and 3 with the flag clear and a width of 200 give 3
        // / 10 * 200 = 60. With the flag set they give 7 / 10 * 200 = 140.
        int moveX = (int)(crossing / (borders2.ahcu().__nb17ef6d19c7a5b1ee83b907c() - borders2.ahcu().__nf5ca38f748a1d6eaf726b8a4()) * borders2.ahcy().hmr());

        LineRenderer.DrawLine(context, done[0].X, done[0].Y, done[0].X, done[0].Y - borders2.ahcy().hmt(), series.pae());
        // A zero or negative offset draws only the first line. DrawLeaf uses the same test before
        // repeating its pass.
        if (moveX > 0)
        {
            LineRenderer.DrawLine(context, done[0].X + moveX, done[0].Y, done[0].X + moveX, done[0].Y - borders2.ahcy().hmt(), series.pae());
        }
        // With labels next to the axis, the labels follow the shifted line and not the original
        // anchor.
        if (series.__n6f4b6612125fb3a0daecd279() == ValueKind8.NEXT_TO_AXIS)
        {
            done[0].X += moveX;
        }

        ArrayList splitWordStarts = series.ozh;
        float guide = series.pah().hni();
        // Half the label box height, so that each box can be centred on its computed Y.
        float offsety = series.ozc / 2f;
        TextAlignment align = TextAlignment.RIGHT;
        // Left edge of each label box: its width ozb and the style spacing hni() are subtracted
        // from the axis X, so right-aligned text ends just left of the axis.
        float width = done[0].X - series.ozb - guide;
        TextStyle fontWrapper = series.pah();
        ArrayList richTexts = series.pab().ahcs().aryk();
        int intColumnWidthInPixel = (int)series.__nb17ef6d19c7a5b1ee83b907c();
        int intColumnWidth = (int)series.__nf5ca38f748a1d6eaf726b8a4();
        AxisScale2 setFont = series.__nd4735e3a265e16eee03f5971();
        // The number of equal slots is the date difference across the range plus one, so both end
        // values get a slot. DrawLeaf uses the same count when its column width takes this branch.
        int intPixelPerLine = GetDateDifference(setFont, intColumnWidthInPixel, intColumnWidth, series.pab().__n7a61b53701befdae0eeeffae()) + 1;
        // For example, a height of 300 with a difference of 9 gives 10 slots of 30 each.
        float perHeight = (float)(bounds.hmt() / intPixelPerLine);

        for (int i = 0; i < splitWordStarts.Count; i++)
        {
            // Each entry is parsed from its string form, so any entry whose text is not an integer
            // makes int.Parse throw.
            int intTemp = int.Parse(series.ozh[i].ToString());
            int intTempCellMargin1 = GetDateDifference(setFont, intTemp, intColumnWidth, series.pab().__n7a61b53701befdae0eeeffae());
            float intCellMargin = (float)(perHeight * intTempCellMargin1);
            // Adding half a slot centres the label in its slot. Continuing the example, a
            // difference of 2 gives 30 * 2 + 15 = 75.
            intCellMargin += perHeight / 2f;

            float labelY;
            // The flag chooses the direction. When set, slots are counted down from the top of the
            // axis, otherwise up from the anchor.
            if (series.__n44cb730c420480a0477b505a())
            {
                labelY = (float)(done[0].Y - borders2.ahcy().hmt() + intCellMargin);
            }
            else
            {
                labelY = (float)(done[0].Y - intCellMargin);
            }

            if (series.__n6f4b6612125fb3a0daecd279() == ValueKind8.NONE)
            {
                continue;
            }
            // Only every n-th entry is drawn, with n from the series, counted from index 0.
            if (i % series.__n535fa30d7e25dd8a49f15367() != 0)
            {
                continue;
            }
            if (i >= series.ozh.Count)
            {
                continue;
            }

            System.Drawing.Color color = fontWrapper.__n6b86b273ff34fce19d6b804e();
            string text = FormatCellValue(series, (object)intTemp);
            color = TextFormatter.bbja((object)intTemp, fontWrapper.__nd4735e3a265e16eee03f5971(), color);

            // When both style and model allow it, the first entry in the model's list whose
            // converted value equals this label's integer replaces the text and color. Later
            // matches are ignored because of the break.
            if (fontWrapper.__n4e07408562bedb8b60ce05c1() && borders2.ahcs().aryf)
            {
                foreach (CellValue3 richText in richTexts)
                {
                    if (AxisTickCalculator.ConvertToInt(richText.__n5feceb66ffc86f38d952786c(), borders2.__n7a61b53701befdae0eeeffae()) != System.Convert.ToInt32(intTemp))
                    {
                        continue;
                    }
                    string innerFontStringValue = richText.__nd4735e3a265e16eee03f5971();
                    bool mixFontStyle = richText.__n6b86b273ff34fce19d6b804e();
                    text = TextFormatter.bbja(series.pab().__n3d914f9348c9cc0ff8a79716(), (object)intTemp, innerFontStringValue, mixFontStyle);
                    color = TextFormatter.bbja((object)intTemp, innerFontStringValue, color);
                    break;
                }
            }

            // The box is offsety above labelY and ozc tall, so the text is centred vertically on
            // labelY. It is rounded to whole pixels before drawing.
            RectangleF rect = new RectangleF(width, labelY - offsety, series.ozb, series.ozc);
            DrawRotatedText(context, System.Drawing.Rectangle.Round(rect), text, fontWrapper.__nef2d127de37b942baad06145(),
                                        fontWrapper.__n5feceb66ffc86f38d952786c(), color,
                                        align, TextAlignment.MIDDLE);
        }

        // The tick marks are drawn after all labels, and moveX lets DrawLeaf repeat them at the
        // shifted line.
        DrawLeaf(context, moveX, series);
    }

    /// <summary>
    /// Draws evenly spaced major and minor tick marks along the axis.
    /// </summary>
    private static void DrawBranch(RenderContext2 context, ChartSeries2 series, int offset, int divisions)
    {
        ChartModel4 borders2 = series.pab();
        PlotBounds bounds = borders2.ahcy();
        // Nothing is drawn when both the major and the minor style are NONE, or when the check on
        // the line style fails.
        if (series.__n3fdba35f04dc8c462986c992() == BorderStyle8.NONE && series.__n4523540f1504cd17100c4835() == BorderStyle8.NONE)
        {
            return;
        }
        if (!series.pae().aykw())
        {
            return;
        }

        System.Drawing.PointF[] done = GeometryHelper.arxv(borders2);
        // The loop makes at most two passes. The second pass runs only when offset is positive, at
        // X moved by offset, and setting offset to zero afterwards ends the loop.
        while (true)
        {
            bool majorInside = false;
            bool majorOutside = false;
            switch (series.__n3fdba35f04dc8c462986c992())
            {
                case BorderStyle8.CROSS:
                    majorInside = true;
                    majorOutside = true;
                    break;
                case BorderStyle8.INSIDE:
                    majorInside = true;
                    break;
                case BorderStyle8.OUTSIDE:
                    majorOutside = true;
                    break;
            }

            bool minorInside = false;
            bool minorOutside = false;
            switch (series.__n4523540f1504cd17100c4835())
            {
                case BorderStyle8.CROSS:
                    minorInside = true;
                    minorOutside = true;
                    break;
                case BorderStyle8.INSIDE:
                    minorInside = true;
                    break;
                case BorderStyle8.OUTSIDE:
                    minorOutside = true;
                    break;
            }

            System.Drawing.PointF begin, end;
            // begin is the upper end when the flag is set and the lower end otherwise, so step
            // below is negative or positive to match and the walk always goes from begin toward
            // end.
            if (series.__n44cb730c420480a0477b505a())
            {
                begin = new System.Drawing.PointF(done[0].X, done[0].Y - bounds.hmt());
                end = new System.Drawing.PointF(done[0].X, done[0].Y);
            }
            else
            {
                begin = new System.Drawing.PointF(done[0].X, done[0].Y);
                end = new System.Drawing.PointF(done[0].X, done[0].Y - bounds.hmt());
            }

            // The signed length of one division. For example, a span of -300 with 6 divisions
            // gives -50.
            float step = (end.Y - begin.Y) / divisions;
            float x = begin.X;
            float y = begin.Y;
            while (IsBetween(y, begin.Y, end.Y))
            {
                if (majorInside)
                {
                    // Inside ticks extend pao() to the right of the axis and outside ticks extend
                    // the same length to the left. Cross draws both.
                    LineRenderer.DrawLine(context, x, y, x + series.pao(), y, series.pae());
                }
                if (majorOutside)
                {
                    LineRenderer.DrawLine(context, x - series.pao(), y, x, y, series.pae());
                }

                // The minor tick sits halfway back toward the previous major position. At the
                // first position that point lies before begin, and IsBetween usually rejects it.
                float half = y - series.__nb7a56873cd771f2c446d369b() * step / 2f;
                if (IsBetween(half, begin.Y, end.Y))
                {
                    if (minorInside)
                    {
                        LineRenderer.DrawLine(context, x, half, x + series.pao(), half, series.pae());
                    }
                    if (minorOutside)
                    {
                        LineRenderer.DrawLine(context, x - series.pao(), half, x, half, series.pae());
                    }
                }
                y += series.__nb7a56873cd771f2c446d369b() * step;
            }

            // After the walk, y is the first position past end. This check may add one more minor
            // tick halfway back from there, provided it still falls inside the range.
            if (series.__nb7a56873cd771f2c446d369b() * step > end.Y - begin.Y)
            {
                float half = y - series.__nb7a56873cd771f2c446d369b() * step / 2f;
                if (IsBetween(half, begin.Y, end.Y))
                {
                    if (minorInside)
                    {
                        LineRenderer.DrawLine(context, x, half, x + series.pao(), half, series.pae());
                    }
                    if (minorOutside)
                    {
                        LineRenderer.DrawLine(context, x - series.pao(), half, x, half, series.pae());
                    }
                }
            }

            if (offset <= 0)
            {
                return;
            }
            done[0].X += offset;
            offset = 0;
        }
    }

    /// <summary>
    /// Draws the major and minor tick marks, spaced by the axis scale.
    /// </summary>
    private static void DrawLeaf(RenderContext2 context, int offset, ChartSeries2 series)
    {
        ChartModel4 borders2 = series.pab();
        PlotBounds bounds = borders2.ahcy();
        if (series.__n3fdba35f04dc8c462986c992() == BorderStyle8.NONE && series.__n4523540f1504cd17100c4835() == BorderStyle8.NONE)
        {
            return;
        }
        if (!series.pae().aykw())
        {
            return;
        }

        System.Drawing.PointF[] done = GeometryHelper.arxv(borders2);
        while (true)
        {
            bool majorInside = false;
            bool majorOutside = false;
            switch (series.__n3fdba35f04dc8c462986c992())
            {
                case BorderStyle8.CROSS:
                    majorInside = true;
                    majorOutside = true;
                    break;
                case BorderStyle8.INSIDE:
                    majorInside = true;
                    break;
                case BorderStyle8.OUTSIDE:
                    majorOutside = true;
                    break;
            }

            System.Drawing.PointF begin, end;
            if (series.__n44cb730c420480a0477b505a())
            {
                begin = new System.Drawing.PointF(done[0].X, done[0].Y - bounds.hmt());
                end = new System.Drawing.PointF(done[0].X, done[0].Y);
            }
            else
            {
                begin = new System.Drawing.PointF(done[0].X, done[0].Y);
                end = new System.Drawing.PointF(done[0].X, done[0].Y - bounds.hmt());
            }

            AxisScale2 setFont = series.__nd4735e3a265e16eee03f5971();
            double columnWidth;
            // With a zero from pac() and labels next to the axis, the span is counted in the same
            // slots RenderNode uses for labels. Otherwise it is the raw difference of the two
            // range values.
            if (series.pac() == 0 && series.__n4e07408562bedb8b60ce05c1() == LabelPosition2.NEXT_TO_AXIS)
            {
                columnWidth = GetDateDifference(setFont, (int)series.__nb17ef6d19c7a5b1ee83b907c(), (int)series.__nf5ca38f748a1d6eaf726b8a4(), series.pab().__n7a61b53701befdae0eeeffae()) + 1;
            }
            else
            {
                columnWidth = series.__nb17ef6d19c7a5b1ee83b907c() - series.__nf5ca38f748a1d6eaf726b8a4();
            }

            // Signed screen distance per unit of span. Multiplying it by a date difference gives
            // the move for one interval.
            float fillHeigh = (float)((end.Y - begin.Y) / columnWidth);
            float x = begin.X;
            float y = begin.Y;
            while (IsBetween(y, begin.Y, end.Y))
            {
                if (majorInside)
                {
                    LineRenderer.DrawLine(context, x, y, x + series.pao(), y, series.pae());
                }
                if (majorOutside)
                {
                    LineRenderer.DrawLine(context, x - series.pao(), y, x, y, series.pae());
                }
                // Each major step is the date difference between the minimum and the minimum plus
                // one major interval. Months of different lengths therefore give the same spacing,
                // because it is always measured from the minimum. A zero step would never leave
                // this loop, so it ends the loop.
                int majorSpan = GetDateDifference(setFont,
                    AddDateInterval(series.__nd4735e3a265e16eee03f5971(), series.__ne629fa6598d732768f7c726b(), (int)series.__n8527a891e224136950ff32ca(), (int)series.__nf5ca38f748a1d6eaf726b8a4(), series.pab().__n7a61b53701befdae0eeeffae()),
                    (int)series.__nf5ca38f748a1d6eaf726b8a4(), series.pab().__n7a61b53701befdae0eeeffae());
                if (majorSpan <= 0)
                {
                    break;
                }
                y += fillHeigh * majorSpan;
            }

            // Minor styles are resolved only after the major pass. The minor pass starts again
            // from begin with its own interval and its own tick length pap().
            bool minorInside = false;
            bool minorOutside = false;
            switch (series.__n4523540f1504cd17100c4835())
            {
                case BorderStyle8.CROSS:
                    minorInside = true;
                    minorOutside = true;
                    break;
                case BorderStyle8.INSIDE:
                    minorInside = true;
                    break;
                case BorderStyle8.OUTSIDE:
                    minorOutside = true;
                    break;
            }

            x = begin.X;
            y = begin.Y;
            while (IsBetween(y, begin.Y, end.Y))
            {
                if (minorInside)
                {
                    LineRenderer.DrawLine(context, x, y, x + series.pap(), y, series.pae());
                }
                if (minorOutside)
                {
                    LineRenderer.DrawLine(context, x - series.pap(), y, x, y, series.pae());
                }
                // Minor spacing is found the same way as major spacing, using the minor interval
                // unit and count from the series. A non-positive span again ends the walk.
                int minorSpan = GetDateDifference(setFont,
                    AddDateInterval(series.__nd4735e3a265e16eee03f5971(), series.__n9400f1b21cb527d7fa3d3eab(), (int)series.__n4ec9599fc203d176a301536c(), (int)series.__nf5ca38f748a1d6eaf726b8a4(), series.pab().__n7a61b53701befdae0eeeffae()),
                    (int)series.__nf5ca38f748a1d6eaf726b8a4(), series.pab().__n7a61b53701befdae0eeeffae());
                if (minorSpan <= 0)
                {
                    break;
                }
                y += fillHeigh * minorSpan;
            }

            // As in DrawBranch, a positive offset gives one more pass at the shifted X, matching
            // the second axis line drawn by RenderNode.
            if (offset <= 0)
            {
                return;
            }
            done[0].X += offset;
            offset = 0;
        }
    }

    /// <summary>
    /// Tells whether a position lies between two others or rounds to either of them.
    /// </summary>
    private static bool IsBetween(float value, float first, float last)
    {
        // Testing both orders lets callers pass begin and end whichever is larger. The rounding
        // lets a position such as 100.3 or 99.6 still count at an end of 100, so a tick drifting
        // past the end by float error is still drawn. Math.Round rounds exact halves to even, so
        // 100.5 counts at 100 but 101.5 does not.
        return (first <= value && value <= last)
            || (first >= value && value >= last)
            || Math.Round(value) == Math.Round(first)
            || Math.Round(value) == Math.Round(last);
    }
}
