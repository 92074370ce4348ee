/*
 * Draws the value labels and tick marks for an axis range from an anchor point that
 * GeometryHelper.ajwz returns. DrawLabels works out a horizontal offset deltaX from three values
 * of the area's akbb object and draws vertical lines at the anchor and the shifted position. It
 * then places each label in an equal band by its date distance from __nf5ca38f748a1d6eaf726b8a4,
 * and finally calls DrawSegmentsReversed with deltaX. Both tick methods walk between two points
 * aftf apart in Y, with IsWithinSpan as the loop test, and make a second pass shifted right when
 * the offset is positive.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct GridRenderer
{
    private static void DrawLabels(RenderContext context, AxisRange range)
    {
        // The chart area is read once; its akbf metrics give aftf, used below as the Y distance
        // for lines, bands and ticks, and aftd, used as the X scale for deltaX.
        ChartArea _slide = range.aqnd();
        FontMetrics2 _sfont = _slide.akbf();

        // Get the text offset.
        PointF[] _anchorPos = GeometryHelper.ajwz(_slide);
        GeometryHelper.ajxb(_slide);

        // The __n2c624232cdd221771294dfbb flag picks which end deltaRow is measured from. Dividing
        // by the whole span and scaling by aftd gives deltaX, truncated to int. Example: ends 0
        // and 100, middle value 20, aftd 300 gives deltaRow 20, ratio 0.2 and deltaX 60 when the
        // flag is false; when it is true, deltaRow is 80 and deltaX 240.
        double deltaRow;
        if (!_slide.akbb().__n2c624232cdd221771294dfbb())
        {
            deltaRow = _slide.akbb().__n5f9c4ab08cac7457e9111a30() - _slide.akbb().__nf5ca38f748a1d6eaf726b8a4();
        }
        else
        {
            deltaRow = _slide.akbb().__nb17ef6d19c7a5b1ee83b907c() - _slide.akbb().__n5f9c4ab08cac7457e9111a30();
        }

        // Calculate the deltaX
        int deltaX = (int)(deltaRow / (_slide.akbb().__nb17ef6d19c7a5b1ee83b907c() - _slide.akbb().__nf5ca38f748a1d6eaf726b8a4()) * _slide.akbf().aftd());

        // Draw lines.
        if (deltaX != 0)
        {
            // A vertical line of length aftf, deltaX right of the anchor; with deltaX zero it
            // would coincide with the anchor line, so it is skipped.
            range.aqnf().afxf(_anchorPos[0].X + deltaX, _anchorPos[0].Y, _anchorPos[0].X + deltaX, _anchorPos[0].Y - _slide.akbf().aftf());
        }
        // The line at the anchor itself is drawn only when __n59e19706d51d39f66711c265 is zero or
        // more.
        if (_slide.__n59e19706d51d39f66711c265() >= 0)
        {
            range.aqnf().afxf(_anchorPos[0].X, _anchorPos[0].Y, _anchorPos[0].X, _anchorPos[0].Y - _slide.akbf().aftf());
        }

        // Labels next to the axis move with the crossing point.
        if (range.__n6f4b6612125fb3a0daecd279() == ItemKind.NextToAxis)
        {
            // Only NextToAxis labels follow the shift; the ticks get deltaX separately through
            // DrawSegmentsReversed.
            _anchorPos[0].X += deltaX;
        }

        // Get labels collection.
        ArrayList labels = range.aqmi;
        float labelX = 0f;
        float zoom = range.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c();
        // halfHeight centres each label box of height aqmd on its labelY.
        float halfHeight = range.aqmd / 2f;

        TextAlignment align = TextAlignment.Right;

        // The box is aqmc wide and ends zoom units left of the anchor X, and the text is right
        // aligned within it; e.g. anchor X 100, aqmc 40, zoom 5 gives a box from 55 to 95.
        labelX = _anchorPos[0].X - range.aqmc - zoom;
        TextStyle2 myStyle = range.__ne7f6c011776e8db7cd330b54();
        ArrayList labelFormats = range.aqnd().akaz().omi();

        // Per-label formats apply only when the style flag is set and the format list has entries;
        // otherwise every label goes through FormatCellValue.
        bool useFormats = false;
        if (myStyle.__n4e07408562bedb8b60ce05c1() && labelFormats.Count > 0)
        {
            useFormats = true;
        }

        int twid = (int)range.__nb17ef6d19c7a5b1ee83b907c();
        int tdep = (int)range.__nf5ca38f748a1d6eaf726b8a4();
        AxisScale scale = range.__nd4735e3a265e16eee03f5971();
        // lh is the band count: the DateDifference from __nf5ca38f748a1d6eaf726b8a4 to
        // __nb17ef6d19c7a5b1ee83b907c plus one, so both ends get a band, and offset is one band's
        // height. Example: aftf 200 and a difference of 9 give lh 10 and offset 20.
        int lh = DateDifference(scale, twid, tdep, range.aqnd().__n7a61b53701befdae0eeeffae()) + 1;
        float offset = _sfont.aftf() / lh;

        for (int idx = 0; idx < labels.Count; idx++)
        {
            // Each label value must be convertible by Convert.ToInt32, which throws for values it
            // cannot convert.
            int value = Convert.ToInt32(range.aqmi[idx]);
            int lines = DateDifference(scale, value, tdep, range.aqnd().__n7a61b53701befdae0eeeffae());
            float position = offset * lines;
            position += offset / 2f;

            float labelY;
            // Without the flag, bands run from the anchor Y toward smaller Y (70 less in the
            // example); with it they start aftf before the anchor and run back toward it,
            // reversing the order.
            if (!range.__n2c624232cdd221771294dfbb())
            {
                labelY = _anchorPos[0].Y - position;
            }
            else
            {
                labelY = _anchorPos[0].Y - _slide.akbf().aftf() + position;
            }

            // Tickmark skip
            if (range.__n6f4b6612125fb3a0daecd279() == ItemKind.None
                || idx % range.__n535fa30d7e25dd8a49f15367() != 0
                || idx >= range.aqmi.Count)
            {
                // Positions are computed before this test, but nothing is drawn when the label
                // kind is None or the index is not a multiple of __n535fa30d7e25dd8a49f15367; with
                // 3, only indices 0, 3, 6 and so on are drawn.
                continue;
            }

            string strFormat = "";
            Color labelColor = myStyle.__n6b86b273ff34fce19d6b804e();
            if (useFormats)
            {
                // Formats are matched to labels by index; labels past the end of the format list
                // get an empty format string and bold false.
                string temp = idx < labelFormats.Count ? ((LabelItem)labelFormats[idx]).__nd4735e3a265e16eee03f5971() : "";
                bool bold = idx < labelFormats.Count ? ((LabelItem)labelFormats[idx]).__n6b86b273ff34fce19d6b804e() : false;
                strFormat = TextFormatter2.xfv(_slide.__n3d914f9348c9cc0ff8a79716(), range.aqmi[idx], temp, bold);
                labelColor = TextFormatter2.xfv(range.aqmi[idx], temp, labelColor);
            }
            else
            {
                // The text comes from FormatCellValue; the colour starts from the style's default
                // and is passed through TextFormatter2.xfv with the style's own format value.
                strFormat = FormatCellValue(range, range.aqmi[idx]);
                labelColor = TextFormatter2.xfv(range.aqmi[idx], myStyle.__nd4735e3a265e16eee03f5971(), labelColor);
            }

            // Draw labels
            RectangleF rectangleF = new RectangleF(labelX, labelY - halfHeight, range.aqmc, range.aqmd);
            // Rectangle.Round turns the box into integer coordinates before drawing, with the
            // chosen colour, right alignment and Left as the second alignment.
            DrawRotatedText(context, Rectangle.Round(rectangleF), strFormat, myStyle.__nef2d127de37b942baad06145(), myStyle.__n19581e27de7ced00ff1ce50b(), labelColor, align, TextAlignment.Left);
        }

        // Ticks come after all labels; passing deltaX gives a second tick pass only when deltaX is
        // positive.
        DrawSegmentsReversed(context, deltaX, range);
    }

    /// <summary>
    /// Ticks are spaced evenly: count divides the span into steps, a major tick comes every
    /// __nb7a56873cd771f2c446d369b steps and a minor tick sits half that interval back. Returns
    /// early when both tick kinds are None or afxg is false.
    /// </summary>
    private static void DrawSegments(RenderContext context, AxisRange range, int offset, int count)
    {
        ChartArea _slide = range.aqnd();
        FontMetrics2 _sfont = _slide.akbf();

        // Nothing to draw without major and minor tick marks.
        if (range.__n3fdba35f04dc8c462986c992() == Alignment3.None && range.__n4523540f1504cd17100c4835() == Alignment3.None)
        {
            return;
        }

        // Only the vertical axis is drawn here.
        if (!range.aqnf().afxg())
        {
            return;
        }

        // Obtain the coordinates of the ticks
        PointF[] _ancPosValue = GeometryHelper.ajwz(_slide);

        // Runs at most twice: once at the anchor X and, if offset is positive, again with the
        // anchor moved offset to the right and offset cleared so the loop ends.
        while (true)
        {
            bool right = false;
            bool left = false;
            // Cross sets both sides, Inside only the larger-X side, Outside only the smaller-X
            // side, None neither; the minor switch below follows the same rule.
            switch (range.__n3fdba35f04dc8c462986c992())
            {
                case Alignment3.Cross:
                    right = true;
                    left = true;
                    break;

                case Alignment3.Inside:
                    right = true;
                    break;

                case Alignment3.None:
                    break;

                case Alignment3.Outside:
                    left = true;
                    break;
            }

            bool minorRight = false;
            bool minorLeft = false;
            switch (range.__n4523540f1504cd17100c4835())
            {
                case Alignment3.Cross:
                    minorRight = true;
                    minorLeft = true;
                    break;

                case Alignment3.Inside:
                    minorRight = true;
                    break;

                case Alignment3.None:
                    break;

                case Alignment3.Outside:
                    minorLeft = true;
                    break;
            }

            PointF _startPt;
            PointF _endPt;
            // The flag decides which end is the start; either way the two points share X and are
            // aftf apart in Y.
            if (!range.__n2c624232cdd221771294dfbb())
            {
                _startPt = new PointF(_ancPosValue[0].X, _ancPosValue[0].Y);
                _endPt = new PointF(_ancPosValue[0].X, _ancPosValue[0].Y - _sfont.aftf());
            }
            else
            {
                _startPt = new PointF(_ancPosValue[0].X, _ancPosValue[0].Y - _sfont.aftf());
                _endPt = new PointF(_ancPosValue[0].X, _ancPosValue[0].Y);
            }

            // Height between two ticks.
            float stepY = (_endPt.Y - _startPt.Y) / count;
            // Example: aftf 100 and count 4 give stepY -25 when the flag is false and +25 when it
            // is true. With an interval of 2 steps, major ticks are 50 apart and each minor tick
            // sits 25 behind one.
            float startX = _startPt.X;
            float startY = _startPt.Y;

            // Cycle the Tickmark.
            while (IsWithinSpan(startY, _startPt.Y, _endPt.Y))
            {
                if (right)
                {
                    range.aqnf().afxf(startX, startY, startX + range.aqng(), startY);
                }
                if (left)
                {
                    range.aqnf().afxf(startX - range.aqng(), startY, startX, startY);
                }

                // Minor tick halfway to the previous major tick.
                float minorY = startY - range.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                // The minor tick behind the first major tick lies outside the span and is dropped
                // by this test.
                if (IsWithinSpan(minorY, _startPt.Y, _endPt.Y))
                {
                    if (minorRight)
                    {
                        range.aqnf().afxf(startX, minorY, startX + range.aqng(), minorY);
                    }
                    if (minorLeft)
                    {
                        range.aqnf().afxf(startX - range.aqng(), minorY, startX, minorY);
                    }
                }

                // Go to next tick.
                startY += range.__nb7a56873cd771f2c446d369b() * stepY;
                // A zero interval would leave startY unchanged forever, so the loop stops after
                // the first tick.
                if (range.__nb7a56873cd771f2c446d369b() * stepY == 0)
                {
                    break;
                }
            }

            // Covers the minor tick after the last major tick. Example: span -100 and interval -40
            // draw majors at 0, -40 and -80 and minors at -20 and -60; the loop leaves at -120,
            // and because -40 > -100 this block adds the minor at -100.
            if (range.__nb7a56873cd771f2c446d369b() * stepY > _endPt.Y - _startPt.Y)
            {
                float minorY = startY - range.__nb7a56873cd771f2c446d369b() * stepY / 2f;
                if (IsWithinSpan(minorY, _startPt.Y, _endPt.Y))
                {
                    if (minorRight)
                    {
                        range.aqnf().afxf(startX, minorY, startX + range.aqng(), minorY);
                    }
                    if (minorLeft)
                    {
                        range.aqnf().afxf(startX - range.aqng(), minorY, startX, minorY);
                    }
                }
            }

            // An offset of zero or less ends after one pass.
            if (offset <= 0)
            {
                break;
            }

            // Draw once more at the crossing position.
            _ancPosValue[0].X += offset;
            offset = 0;
        }
    }

    private static void DrawSegmentsReversed(RenderContext context, int offset, AxisRange range)
    {
        ChartArea _slide = range.aqnd();
        FontMetrics2 _sfont = _slide.akbf();

        // Nothing to draw without major and minor tick marks.
        if (range.__n3fdba35f04dc8c462986c992() == Alignment3.None && range.__n4523540f1504cd17100c4835() == Alignment3.None)
        {
            return;
        }

        // Obtain a Boolean value that indicates whether the Axis is the vertical axis.
        if (!range.aqnf().afxg())
        {
            return;
        }

        // Translate the Chart position.
        PointF[] _ancPosValue = GeometryHelper.ajwz(_slide);

        while (true)
        {
            bool right = false;
            bool left = false;
            switch (range.__n3fdba35f04dc8c462986c992())
            {
                case Alignment3.Cross:
                    right = true;
                    left = true;
                    break;

                case Alignment3.Inside:
                    right = true;
                    break;

                case Alignment3.None:
                    break;

                case Alignment3.Outside:
                    left = true;
                    break;
            }

            PointF _startPt;
            PointF _endPt;
            if (!range.__n2c624232cdd221771294dfbb())
            {
                _startPt = new PointF(_ancPosValue[0].X, _ancPosValue[0].Y);
                _endPt = new PointF(_ancPosValue[0].X, _ancPosValue[0].Y - _sfont.aftf());
            }
            else
            {
                _startPt = new PointF(_ancPosValue[0].X, _ancPosValue[0].Y - _sfont.aftf());
                _endPt = new PointF(_ancPosValue[0].X, _ancPosValue[0].Y);
            }

            AxisScale scale = range.__nd4735e3a265e16eee03f5971();
            bool flag = range.aqnd().__n7a61b53701befdae0eeeffae();

            double units;
            // units is the plain numeric span unless aqne is 0 and the orientation is Date; then
            // it is the DateDifference between the ends plus one, the same band count DrawLabels
            // uses.
            if ((int)range.aqne() != 0 || range.__n4e07408562bedb8b60ce05c1() != Orientation3.Date)
            {
                units = range.__nb17ef6d19c7a5b1ee83b907c() - range.__nf5ca38f748a1d6eaf726b8a4();
            }
            else
            {
                units = DateDifference(scale, (int)range.__nb17ef6d19c7a5b1ee83b907c(), (int)range.__nf5ca38f748a1d6eaf726b8a4(), flag) + 1;
            }

            // Length of one unit along the axis.
            float unitLength = (float)((_endPt.Y - _startPt.Y) / units);
            // unitLength is the span divided by units; aftf 200 over 10 units gives -20 per unit
            // when the flag is false.
            float startX = _startPt.X;
            float startY = _startPt.Y;

            // Major ticks.
            while (IsWithinSpan(startY, _startPt.Y, _endPt.Y))
            {
                if (right)
                {
                    range.aqnf().afxf(startX, startY, startX + range.aqng(), startY);
                }
                if (left)
                {
                    range.aqnf().afxf(startX - range.aqng(), startY, startX, startY);
                }

                // The step is the DateDifference from __nf5ca38f748a1d6eaf726b8a4 to the value
                // AddDateInterval returns, computed with the same arguments on every pass. A
                // majorSpan of 2 with unitLength -20 puts ticks 40 apart.
                int majorSpan = DateDifference(scale, AddDateInterval(range.__nd4735e3a265e16eee03f5971(), range.__ne629fa6598d732768f7c726b(), (int)range.__n8527a891e224136950ff32ca(), (int)range.__nf5ca38f748a1d6eaf726b8a4(), flag), (int)range.__nf5ca38f748a1d6eaf726b8a4(), flag);
                // A step of zero or less would not move startY, so the major pass ends.
                if (majorSpan <= 0)
                {
                    break;
                }
                startY += unitLength * majorSpan;
            }

            bool minorRight = false;
            bool minorLeft = false;
            switch (range.__n4523540f1504cd17100c4835())
            {
                case Alignment3.Cross:
                    minorRight = true;
                    minorLeft = true;
                    break;

                case Alignment3.Inside:
                    minorRight = true;
                    break;

                case Alignment3.None:
                    break;

                case Alignment3.Outside:
                    minorLeft = true;
                    break;
            }

            // Minor ticks restart from the start point, so they are also drawn where major ticks
            // fall; they use length aqnn instead of aqng.
            startX = _startPt.X;
            startY = _startPt.Y;

            // Minor ticks.
            while (IsWithinSpan(startY, _startPt.Y, _endPt.Y))
            {
                if (minorRight)
                {
                    range.aqnf().afxf(startX, startY, startX + range.aqnn(), startY);
                }
                if (minorLeft)
                {
                    range.aqnf().afxf(startX - range.aqnn(), startY, startX, startY);
                }

                // The minor step is built the same way from the minor interval values
                // __n9400f1b21cb527d7fa3d3eab and __n4ec9599fc203d176a301536c.
                int minorSpan = DateDifference(scale, AddDateInterval(range.__nd4735e3a265e16eee03f5971(), range.__n9400f1b21cb527d7fa3d3eab(), (int)range.__n4ec9599fc203d176a301536c(), (int)range.__nf5ca38f748a1d6eaf726b8a4(), flag), (int)range.__nf5ca38f748a1d6eaf726b8a4(), flag);
                if (minorSpan <= 0)
                {
                    break;
                }
                startY += unitLength * minorSpan;
            }

            // Here offset is the deltaX passed from DrawLabels.
            if (offset <= 0)
            {
                break;
            }

            // Draw once more at the crossing position.
            _ancPosValue[0].X += offset;
            offset = 0;
        }
    }

    /// <summary>
    /// True when value lies between start and end in either order, or rounds to the same whole
    /// number as either end, so a tick up to about half a unit past an end still counts. Math.Round
    /// rounds halves to even: with end 100, value 100.5 counts (rounds to 100) but 101.5 does not
    /// (rounds to 102).
    /// </summary>
    private static bool IsWithinSpan(float value, float start, float end)
    {
        return (start <= value && value <= end)
            || (start >= value && value >= end)
            || Math.Round(value) == Math.Round(start)
            || Math.Round(value) == Math.Round(end);
    }
}
