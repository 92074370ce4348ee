/*
 * Draws a vertical chart axis: the axis line, text labels placed by date distance along it, and
 * major and minor tick marks. The label pass turns the position of one value within the axis range
 * into a pixel offset. It draws a second axis line at that offset when the offset is positive,
 * then passes the offset to the tick pass, which draws its ticks once at the axis and once more
 * shifted right by it. Tick positions come either from dividing the axis length evenly or from
 * counts of date units, and each loop ends through IsWithinSpan, which accepts travel in either
 * direction along Y. Each drawing method fetches its anchor point from GeometryHelper.aqpy, and
 * the later passes do not read the X shift made in the label pass.
 */
using System;
using System.Drawing;

internal partial struct LabelRenderer
{
    /// <summary>
    /// Draws the axis line and the labels, then calls RenderColumns for the ticks, so callers get
    /// all three from one call. Label Y positions come from date-unit counts, not pixel values: the
    /// axis length hkc is split into one slot per unit, and each label sits in the middle of its
    /// slot.
    /// </summary>
    private static void RenderLabels2(RenderContext A_0, LayoutNode A_1)
    {
        ChartSeries series = A_1.opz();
        FontInfo fontInfo = series.agbk();
        PointF[] _points = GeometryHelper.aqpy(series);
        GeometryHelper.aqqa(series);

        // The flag on series.agbg() chooses which end of the range the span is measured from, so
        // the offset can be taken from either end of the axis.
        double axisSpan;
        if (series.agbg().__n2c624232cdd221771294dfbb())
        {
            axisSpan = series.agbg().__nb17ef6d19c7a5b1ee83b907c() - series.agbg().__n5f9c4ab08cac7457e9111a30();
        }
        else
        {
            axisSpan = series.agbg().__n5f9c4ab08cac7457e9111a30() - series.agbg().__nf5ca38f748a1d6eaf726b8a4();
        }

        // The span as a fraction of the full range, scaled by hka and truncated. Example: bounds 0
        // and 100 with a span of 25 give 0.25, and with hka 400 the offset is 100 px.
        int crossOffset = (int)(axisSpan / (series.agbg().__nb17ef6d19c7a5b1ee83b907c() - series.agbg().__nf5ca38f748a1d6eaf726b8a4()) * series.agbk().hka());
        // The axis line runs from the anchor point upward by hkc pixels, because screen Y grows
        // downward.
        LineRenderer.xgn(A_0, _points[0].X, _points[0].Y, _points[0].X, _points[0].Y - series.agbk().hkc(), A_1.oqc());

        // A zero or negative offset draws no second line, and RenderColumns then skips its shifted
        // pass.
        if (crossOffset > 0)
        {
            LineRenderer.xgn(A_0, _points[0].X + crossOffset, _points[0].Y, _points[0].X + crossOffset, _points[0].Y - series.agbk().hkc(), A_1.oqc());
        }

        // Only for NextToAxis do the labels follow the shifted line. In every other case they stay
        // beside the original axis.
        if (A_1.__n6f4b6612125fb3a0daecd279() == AxisKind2.NextToAxis)
        {
            _points[0].X += crossOffset;
        }

        var arLabels = A_1.ope;

        float _distance = 0;

        var _info = A_1.__ne7f6c011776e8db7cd330b54();
        float space = _info.__n5feceb66ffc86f38d952786c();
        // Half the label height, used to centre each label box vertically on its computed Y.
        float pos = (float)(A_1.ooz / 2.0f);
        Alignment4 algn = Alignment4.Right;

        // Left edge of the label box, chosen so that a box ooy wide ends space pixels left of the
        // axis.
        _distance = (float)_points[0].X - A_1.ooy - space;

        var legendentries = A_1.opz().agbe().aqqn();

        int _height12 = (int)A_1.__nb17ef6d19c7a5b1ee83b907c();
        int width = (int)A_1.__nf5ca38f748a1d6eaf726b8a4();
        var _axis = A_1.__n86e50149658661312a9e0b35();
        // The +1 counts both bounds inclusively. Bounds 0 and 3 in whole units give 4 slots.
        int _tics = GetDateDifference(_axis, _height12, width, A_1.opz().__n7a61b53701befdae0eeeffae()) + 1;
        // Example: an axis 200 px long with 4 slots gives slots of 50 px each.
        float tickSpacing = fontInfo.hkc() / _tics;

        int inx = 0;

        while (inx < arLabels.Count)
        {
            // Each entry in ope must print as an integer, because int.Parse throws a
            // FormatException on any other text.
            int _currmarkindex = int.Parse(A_1.ope[inx].ToString());

            int ticincremental = GetDateDifference(_axis, _currmarkindex, width, A_1.opz().__n7a61b53701befdae0eeeffae());
            float _height1 = (float)(tickSpacing * ticincremental);
            // Moves the label from the slot edge to the slot centre. With 50 px slots and an
            // offset of 1 unit, the label sits 75 px along the axis.
            _height1 += tickSpacing / 2f;

            // When the reverse flag is set, the distance is measured down from the top end (Y -
            // hkc). Otherwise it is measured up from the anchor.
            float _height;
            if (A_1.__n2c624232cdd221771294dfbb())
            {
                _height = (float)(_points[0].Y - series.agbk().hkc() + _height1);
            }
            else
            {
                _height = (float)(_points[0].Y - _height1);
            }

            // The modulo thins the labels so that only every n-th entry is drawn, counting from
            // index 0. No label text is drawn when the axis kind is None.
            if (A_1.__n6f4b6612125fb3a0daecd279() != AxisKind2.None
                && inx % A_1.__n535fa30d7e25dd8a49f15367() == 0
                && inx < A_1.ope.Count)
            {
                String _str = "";
                Color labelcolor = _info.__n6b86b273ff34fce19d6b804e();
                _str = FormatCellText(A_1, _currmarkindex);
                labelcolor = TextFormatter2.azyl(_currmarkindex, _info.__nd4735e3a265e16eee03f5971(), labelcolor);

                // When legend-entry text is enabled, the first entry whose value matches the mark
                // replaces both the text and the colour. The break stops any later duplicate from
                // overriding it.
                if (_info.__n4e07408562bedb8b60ce05c1() && series.agbe().aqqi)
                {
                    String entryText = "";
                    bool isbold = false;

                    foreach (CellValue3 lop in legendentries)
                    {
                        if (AxisScaleCalculator.ToIntValue(lop.__n5feceb66ffc86f38d952786c(), series.__n7a61b53701befdae0eeeffae()) == Convert.ToInt32(_currmarkindex))
                        {
                            entryText = lop.__nd4735e3a265e16eee03f5971();
                            isbold = lop.__n6b86b273ff34fce19d6b804e();
                            _str = TextFormatter2.azyl(A_1.opz().__n02d20bbd7e394ad5999a4ceb(), _currmarkindex, entryText, isbold);
                            labelcolor = TextFormatter2.azyl(_currmarkindex, entryText, labelcolor);
                            break;
                        }
                    }
                }

                // The box is rounded to whole pixels before drawing. Text is right-aligned toward
                // the axis and centred vertically.
                RectangleF labelBounds = new RectangleF(_distance, _height - pos, A_1.ooy, A_1.ooz);
                DrawAlignedText(A_0, Rectangle.Round(labelBounds), _str, _info.__nef2d127de37b942baad06145(), _info.__n19581e27de7ced00ff1ce50b(), labelcolor, algn, Alignment4.Center);
            }

            inx = inx + 1;
        }

        // crossOffset is passed on so that the tick marks are drawn again at the second axis line.
        RenderColumns(A_0, crossOffset, A_1);
    }

    /// <summary>
    /// Draws ticks at even intervals: A_3 divides the axis length, and __nb7a56873cd771f2c446d369b
    /// scales each step. Major ticks sit on each step, and minor ticks sit halfway back from it. A
    /// positive A_2 adds a second pass shifted right by A_2 pixels.
    /// </summary>
    private static void RenderRows(RenderContext A_0, LayoutNode A_1, int A_2, int A_3)
    {
        ChartSeries series = A_1.opz();
        FontInfo fontInfo = series.agbk();

        // Nothing is drawn when both tick kinds are None, or when the line style check on oqc()
        // fails.
        if (A_1.__n3fdba35f04dc8c462986c992() == EdgeKind.None && A_1.__n4523540f1504cd17100c4835() == EdgeKind.None)
        {
            return;
        }

        if (!A_1.oqc().axbj())
        {
            return;
        }

        PointF[] _points = GeometryHelper.aqpy(series);

        // Runs at most twice. After the first pass A_2 is used as the shift and then set to 0, so
        // the second pass breaks.
        while (true)
        {
            bool majorInside = false;
            bool majorOutside = false;
            // Cross draws on both sides of the axis, Inside draws to the right (+x), Outside draws
            // to the left, and any other value draws nothing.
            switch (A_1.__n3fdba35f04dc8c462986c992())
            {
                case EdgeKind.Cross:
                    majorInside = true;
                    majorOutside = true;
                    break;
                case EdgeKind.Inside:
                    majorInside = true;
                    break;
                case EdgeKind.Outside:
                    majorOutside = true;
                    break;
            }

            bool minorInside = false;
            bool minorOutside = false;
            switch (A_1.__n4523540f1504cd17100c4835())
            {
                case EdgeKind.Cross:
                    minorInside = true;
                    minorOutside = true;
                    break;
                case EdgeKind.Inside:
                    minorInside = true;
                    break;
                case EdgeKind.Outside:
                    minorOutside = true;
                    break;
            }

            PointF start;
            PointF end;
            if (A_1.__n2c624232cdd221771294dfbb())
            {
                start = new PointF(_points[0].X, _points[0].Y - fontInfo.hkc());
                end = new PointF(_points[0].X, _points[0].Y);
            }
            else
            {
                start = new PointF(_points[0].X, _points[0].Y);
                end = new PointF(_points[0].X, _points[0].Y - fontInfo.hkc());
            }

            // The step is negative when start lies below end, so y then moves upward. Example: a
            // span of -200 with A_3 = 4 gives -50.
            float step = (end.Y - start.Y) / A_3;
            float x = start.X;
            float y = start.Y;

            while (IsWithinSpan(y, start.Y, end.Y))
            {
                if (IsWithinSpan(y, start.Y, end.Y))
                {
                    if (majorInside)
                    {
                        LineRenderer.xgn(A_0, x, y, x + A_1.__nef2d127de37b942baad06145(), y, A_1.oqc());
                    }

                    if (majorOutside)
                    {
                        LineRenderer.xgn(A_0, x - A_1.__nef2d127de37b942baad06145(), y, x, y, A_1.oqc());
                    }
                }

                // Each minor tick lies half an interval behind the current major tick, so it falls
                // between that tick and the previous one.
                float minorY = y - A_1.__nb7a56873cd771f2c446d369b() * step / 2f;
                if (IsWithinSpan(minorY, start.Y, end.Y))
                {
                    if (minorInside)
                    {
                        LineRenderer.xgn(A_0, x, minorY, x + A_1.__nef2d127de37b942baad06145(), minorY, A_1.oqc());
                    }

                    if (minorOutside)
                    {
                        LineRenderer.xgn(A_0, x - A_1.__nef2d127de37b942baad06145(), minorY, x, minorY, A_1.oqc());
                    }
                }

                y += A_1.__nb7a56873cd771f2c446d369b() * step;
            }

            // The loop exits once y leaves the span, so the minor tick half an interval behind the
            // final y is never reached inside it. It is drawn here if it still lies within the
            // span.
            if (A_1.__nb7a56873cd771f2c446d369b() * step > end.Y - start.Y)
            {
                float lastMinorY = y - A_1.__nb7a56873cd771f2c446d369b() * step / 2f;
                if (IsWithinSpan(lastMinorY, start.Y, end.Y))
                {
                    if (minorInside)
                    {
                        LineRenderer.xgn(A_0, x, lastMinorY, x + A_1.__nef2d127de37b942baad06145(), lastMinorY, A_1.oqc());
                    }

                    if (minorOutside)
                    {
                        LineRenderer.xgn(A_0, x - A_1.__nef2d127de37b942baad06145(), lastMinorY, x, lastMinorY, A_1.oqc());
                    }
                }
            }

            if (A_2 <= 0)
            {
                break;
            }

            _points[0].X += A_2;
            A_2 = 0;
        }
    }

    /// <summary>
    /// Draws ticks spaced in date units. Pixels per unit come from the axis length divided by the
    /// unit count of the range, and each step advances by the units in one major or minor interval.
    /// The second argument shifts a repeat pass, as in RenderRows.
    /// </summary>
    private static void RenderColumns(RenderContext A_0, int A_1, LayoutNode A_2)
    {
        ChartSeries series = A_2.opz();
        FontInfo fontInfo = series.agbk();

        if (A_2.__n3fdba35f04dc8c462986c992() == EdgeKind.None && A_2.__n4523540f1504cd17100c4835() == EdgeKind.None)
        {
            return;
        }

        if (!A_2.oqc().axbj())
        {
            return;
        }

        PointF[] _points = GeometryHelper.aqpy(series);

        while (true)
        {
            bool drawMajorInside = false;
            bool drawMajorOutside = false;
            switch (A_2.__n3fdba35f04dc8c462986c992())
            {
                case EdgeKind.Cross:
                    drawMajorInside = true;
                    drawMajorOutside = true;
                    break;
                case EdgeKind.Inside:
                    drawMajorInside = true;
                    break;
                case EdgeKind.Outside:
                    drawMajorOutside = true;
                    break;
            }

            PointF start;
            PointF end;
            if (A_2.__n2c624232cdd221771294dfbb())
            {
                start = new PointF(_points[0].X, _points[0].Y - fontInfo.hkc());
                end = new PointF(_points[0].X, _points[0].Y);
            }
            else
            {
                start = new PointF(_points[0].X, _points[0].Y);
                end = new PointF(_points[0].X, _points[0].Y - fontInfo.hkc());
            }

            DateUnit unit = A_2.__n86e50149658661312a9e0b35();

            // For a time axis whose oqa() is 0, the count is in date units and includes both ends
            // (+1). Otherwise it is the plain numeric difference between the bounds.
            double ___pointHeight;
            if ((int)A_2.oqa() == 0 && A_2.__n4e07408562bedb8b60ce05c1() == Orientation3.Time)
            {
                ___pointHeight = GetDateDifference(unit, (int)A_2.__nb17ef6d19c7a5b1ee83b907c(), (int)A_2.__nf5ca38f748a1d6eaf726b8a4(), A_2.opz().__n7a61b53701befdae0eeeffae()) + 1;
            }
            else
            {
                ___pointHeight = A_2.__nb17ef6d19c7a5b1ee83b907c() - A_2.__nf5ca38f748a1d6eaf726b8a4();
            }

            // Example: 200 px over 10 units gives 20 px per unit, and a major span of 2 units then
            // places ticks every 40 px, six ticks in all including both ends.
            float unitHeight = (float)((end.Y - start.Y) / ___pointHeight);
            float x = start.X;
            float y = start.Y;

            while (IsWithinSpan(y, start.Y, end.Y))
            {
                if (drawMajorInside)
                {
                    LineRenderer.xgn(A_0, x, y, x + A_2.__nef2d127de37b942baad06145(), y, A_2.oqc());
                }

                if (drawMajorOutside)
                {
                    LineRenderer.xgn(A_0, x - A_2.__nef2d127de37b942baad06145(), y, x, y, A_2.oqc());
                }

                // Each step moves by the number of date units in one major interval, added from
                // the start value. A zero interval would never advance y, so it ends the
                // loop.
                int majorSpan = GetDateDifference(unit, AddDateInterval(A_2.__n86e50149658661312a9e0b35(), A_2.__ne629fa6598d732768f7c726b(), (int)A_2.__n8527a891e224136950ff32ca(), (int)A_2.__nf5ca38f748a1d6eaf726b8a4(), A_2.opz().__n7a61b53701befdae0eeeffae()), (int)A_2.__nf5ca38f748a1d6eaf726b8a4(), A_2.opz().__n7a61b53701befdae0eeeffae());
                if (majorSpan <= 0)
                {
                    break;
                }
                y += unitHeight * majorSpan;
            }

            bool drawMinorInside = false;
            bool drawMinorOutside = false;
            switch (A_2.__n4523540f1504cd17100c4835())
            {
                case EdgeKind.Cross:
                    drawMinorInside = true;
                    drawMinorOutside = true;
                    break;
                case EdgeKind.Inside:
                    drawMinorInside = true;
                    break;
                case EdgeKind.Outside:
                    drawMinorOutside = true;
                    break;
            }

            // The minor pass starts again from the axis start, so minor ticks can land on the same
            // positions as major ones.
            x = start.X;
            y = start.Y;

            while (IsWithinSpan(y, start.Y, end.Y))
            {
                if (drawMinorInside)
                {
                    // Minor ticks use oqj() as their length, while major ticks use
                    // __nef2d127de37b942baad06145.
                    LineRenderer.xgn(A_0, x, y, x + A_2.oqj(), y, A_2.oqc());
                }

                if (drawMinorOutside)
                {
                    LineRenderer.xgn(A_0, x - A_2.oqj(), y, x, y, A_2.oqc());
                }

                int minorSpan = GetDateDifference(unit, AddDateInterval(A_2.__n86e50149658661312a9e0b35(), A_2.__n9400f1b21cb527d7fa3d3eab(), (int)A_2.__n4ec9599fc203d176a301536c(), (int)A_2.__nf5ca38f748a1d6eaf726b8a4(), A_2.opz().__n7a61b53701befdae0eeeffae()), (int)A_2.__nf5ca38f748a1d6eaf726b8a4(), A_2.opz().__n7a61b53701befdae0eeeffae());
                if (minorSpan <= 0)
                {
                    break;
                }
                y += unitHeight * minorSpan;
            }

            // After the first pass A_1 is used as the shift and reset to 0, so at most two passes
            // run.
            if (A_1 <= 0)
            {
                break;
            }

            _points[0].X += A_1;
            A_1 = 0;
        }
    }

    /// <summary>
    /// Inclusive range test that works whether start is above or below end. Matching after rounding
    /// also accepts a value that has drifted just past an end through float error. Example: 200.4
    /// with end 200 fails the range test but rounds to 200, so it passes.
    /// </summary>
    private static bool IsWithinSpan(float value, float start, float end)
    {
        return (start <= value && value <= end)
            || (start >= value && value >= end)
            || Math.Round(value) == Math.Round(start)
            || Math.Round(value) == Math.Round(end);
    }
}
