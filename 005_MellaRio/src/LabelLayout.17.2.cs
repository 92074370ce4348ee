/*
 * Draws the labels and short marks of a chart axis. RenderChart places value labels under a
 * horizontal edge and then calls DrawSeriesLine for two passes of marks. DrawAxisLabels hands
 * horizontal axes to DrawLabels; otherwise it stacks category labels to the left of a vertical
 * edge, then calls DrawSeries and DrawGroups. Both entry points return at once when
 * A_1.oen().afni().aflb() is true. Label positions come from the two endpoints returned by
 * EdgePoints.aqba, and each label is drawn by DrawAlignedText inside a rectangle built around that
 * position.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout
{
    /// <summary>
    /// Draws one centred label for each entry of A_1.odt that lies one step from its neighbour,
    /// then draws the marks along the same edge.
    /// </summary>
    internal static void RenderChart(RenderContext3 A_0, AxisScale A_1)
    {
        if (A_1.oen().afni().aflb())
        {
            return;
        }

        ChartData2 sheet8 = A_1.oen();
        TokenKind3 area4 = sheet8.__n6b51d431df5d7f141cbececc();
        sheet8.afnn();
        PointF[] pts = EdgePoints.aqba(sheet8);
        // The edge itself is drawn before any label, from the first endpoint to the second.
        LineDrawer.wtw(A_0, pts[0], pts[1], A_1.oeq());
        TextStyle font = A_1.oet();
        ChartSeries2 cat3 = sheet8.afnh().aqbq(0);
        DataPoint axisTitle = cat3.mbw().obx(0);
        // The number format and linked flag come from the first point of series 0. They are used
        // only when the style flag is set and that point exists; otherwise txt stays empty and
        // isWch stays false.
        string txt = axisTitle != null ? axisTitle.__n4523540f1504cd17100c4835() : "";
        bool isLinked = axisTitle != null && axisTitle.__n4ec9599fc203d176a301536c();
        bool isWch = false;
        if (font.__n4e07408562bedb8b60ce05c1() && axisTitle != null)
        {
            isWch = true;
        }

        // Every label shares one top, offset below the edge's start by A_1.ofa().
        float cur_y = pts[0].Y + A_1.ofa();
        ArrayList yData = A_1.odt;
        // When the __ne7f6c... flag is set, the bounds and the step pass through MathUtil2.awkm,
        // and each value passes through awkn. This keeps the position maths and the step check
        // consistent with the converted scale.
        double maxValue = A_1.__ne7f6c011776e8db7cd330b54()
            ? MathUtil2.awkm(A_1.__nb17ef6d19c7a5b1ee83b907c())
            : A_1.__nb17ef6d19c7a5b1ee83b907c();
        double minValue = A_1.__ne7f6c011776e8db7cd330b54()
            ? MathUtil2.awkm(A_1.__nf5ca38f748a1d6eaf726b8a4())
            : A_1.__nf5ca38f748a1d6eaf726b8a4();
        double dy = A_1.__ne7f6c011776e8db7cd330b54()
            ? MathUtil2.awkm(A_1.__n8527a891e224136950ff32ca())
            : A_1.__n8527a891e224136950ff32ca();

        for (int j = 0; j < A_1.odt.Count; j++)
        {
            double y1 = (double)A_1.odt[j];
            double value = A_1.__ne7f6c011776e8db7cd330b54() ? MathUtil2.awkn(y1) : y1;

            bool onUnit;
            // A value is labelled only when awko against a neighbour equals the step dy exactly.
            // For j of 0 or 1 the next entry is compared, and for later j the previous one. A
            // value with no next entry at j 0 or 1 is always kept.
            if (j - 1 <= 0)
            {
                onUnit = j + 1 >= yData.Count
                    || Math.Abs(MathUtil2.awko(y1, Convert.ToDouble(yData[j + 1]))) == dy;
            }
            else
            {
                onUnit = Math.Abs(MathUtil2.awko(y1, Convert.ToDouble(yData[j - 1]))) == dy;
            }
            if (!onUnit)
            {
                continue;
            }

            // The position is proportional to the value's share of the range. For example, min 0,
            // max 100, value 25 and a length of 200 from hcg() give 50, which is then measured
            // from the left end, or back from the right end when reversed.
            float cur_x = (float)((y1 - minValue) / (maxValue - minValue) * sheet8.afnn().hcg());
            if (A_1.__n44cb730c420480a0477b505a())
            {
                cur_x = pts[1].X - cur_x;
            }
            else
            {
                cur_x = pts[0].X + cur_x;
            }

            // With MdDelete no label is drawn, but the loop still runs to the end, so
            // DrawSeriesLine is still reached.
            if (A_1.__n6f4b6612125fb3a0daecd279() == LayoutMode2.MdDelete)
            {
                continue;
            }

            // For this token kind the value is divided by 100 (250 becomes 2.5), and txt is
            // replaced for this and every later iteration.
            if (LayoutCalculator.IsKeywordToken(area4))
            {
                value /= 100d;
                txt = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
            }

            string s;
            if (!A_1.__ne7f6c011776e8db7cd330b54())
            {
                // On an unconverted scale the value is multiplied by ten to the exponent taken
                // from oei(), truncated to int. An exponent of 3 turns 2 into 2000.
                value = value * Math.Pow(10d, (int)A_1.oei().__n6b86b273ff34fce19d6b804e());
            }
            Color clr = font.__n6b86b273ff34fce19d6b804e();
            if (isWch)
            {
                s = TextFormatter.ApplyFormat(A_1.oen().__n3d914f9348c9cc0ff8a79716(), (object)value, txt, isLinked);
                clr = TextFormatter.ApplyFormat((object)value, txt, clr);
            }
            else
            {
                s = FormatCellValue(A_1, (object)value);
                clr = TextFormatter.ApplyFormat((object)value, font.__nd4735e3a265e16eee03f5971(), clr);
            }

            // The rectangle is odn wide and centred on cur_x, with its top at cur_y and a height
            // of odo.
            RectangleF rctg = new RectangleF(cur_x - A_1.odn / 2f, cur_y, A_1.odn, A_1.odo);
            DrawAlignedText(A_0, Rectangle.Round(rctg), s, font.__nef2d127de37b942baad06145(), font.__n5feceb66ffc86f38d952786c(), clr, TextAlignment.Center, TextAlignment.Top);
        }

        DrawSeriesLine(A_0, A_1);
    }

    /// <summary>
    /// Draws two passes of short vertical marks along the edge. The first uses the __n3fdba...
    /// kind, length ofa() and step __n8527...; the second uses the __n4523... kind, length ofb()
    /// and step __n4ec9....
    /// </summary>
    private static void DrawSeriesLine(RenderContext3 A_0, AxisScale A_1)
    {
        ChartData2 sheet8 = A_1.oen();
        sheet8.afnn();
        // Nothing is drawn when both kinds are None, when oeq().awls() is false, or when the edge
        // has zero length.
        if (A_1.__n3fdba35f04dc8c462986c992() == EdgeKind.None && A_1.__n4523540f1504cd17100c4835() == EdgeKind.None)
        {
            return;
        }
        if (!A_1.oeq().awls())
        {
            return;
        }

        PointF[] pts = EdgePoints.aqba(sheet8);
        if (pts[0] == pts[1])
        {
            return;
        }
        bool vert = false;
        bool isWch = false;
        EdgeKind kind2 = A_1.__n3fdba35f04dc8c462986c992();
        // Cross draws on both sides of the edge, Inside only above it (smaller y) and Outside only
        // below it. Any other kind leaves both false, so that pass walks the edge without drawing.
        switch (kind2)
        {
            case EdgeKind.Cross:
                vert = true;
                isWch = true;
                break;
            case EdgeKind.Inside:
                vert = true;
                break;
            case EdgeKind.Outside:
                isWch = true;
                break;
        }

        PointF pt1;
        PointF pt2;
        // On a reversed axis the walk starts at the second endpoint, so marks line up with
        // reversed label positions.
        if (A_1.__n44cb730c420480a0477b505a())
        {
            pt1 = pts[1];
            pt2 = pts[0];
        }
        else
        {
            pt1 = pts[0];
            pt2 = pts[1];
        }

        // inc is pixels per axis unit. An edge of 200 px over a range of 0 to 50 gives 4, so a
        // step of 10 places marks every 40 px at 0, 40, …, 200, six in all.
        float inc = (float)((pt2.X - pt1.X) / (A_1.__nb17ef6d19c7a5b1ee83b907c() - A_1.__nf5ca38f748a1d6eaf726b8a4()));
        float cur_x = pt1.X;
        float cur_y = pt1.Y;
        // The first two tests accept a walk in either direction. The rounded comparisons keep the
        // mark at an endpoint that float error pushes just outside the span.
        while ((pt1.X <= cur_x && cur_x <= pt2.X)
            || (pt1.X >= cur_x && cur_x >= pt2.X)
            || Math.Round(cur_x) == Math.Round(pt1.X)
            || Math.Round(cur_x) == Math.Round(pt2.X))
        {
            if (vert)
            {
                LineDrawer.wtv(A_0, cur_x, cur_y - A_1.ofa(), cur_x, cur_y, A_1.oeq());
            }
            if (isWch)
            {
                LineDrawer.wtv(A_0, cur_x, cur_y, cur_x, cur_y + A_1.ofa(), A_1.oeq());
            }
            cur_x += inc * (float)A_1.__n8527a891e224136950ff32ca();
        }

        vert = false;
        isWch = false;
        kind2 = A_1.__n4523540f1504cd17100c4835();
        switch (kind2)
        {
            case EdgeKind.Cross:
                vert = true;
                isWch = true;
                break;
            case EdgeKind.Inside:
                vert = true;
                break;
            case EdgeKind.Outside:
                isWch = true;
                break;
        }

        // The second pass restarts at the same start point with its own kind, length and step.
        cur_x = pt1.X;
        cur_y = pt1.Y;
        while ((pt1.X <= cur_x && cur_x <= pt2.X)
            || (pt1.X >= cur_x && cur_x >= pt2.X)
            || Math.Round(cur_x) == Math.Round(pt1.X)
            || Math.Round(cur_x) == Math.Round(pt2.X))
        {
            if (vert)
            {
                LineDrawer.wtv(A_0, cur_x, cur_y - A_1.ofb(), cur_x, cur_y, A_1.oeq());
            }
            if (isWch)
            {
                LineDrawer.wtv(A_0, cur_x, cur_y, cur_x, cur_y + A_1.ofb(), A_1.oeq());
            }
            cur_x += inc * (float)A_1.__n4ec9599fc203d176a301536c();
        }
    }

    /// <summary>
    /// A_2 is the number of category slots along the vertical edge, and A_3 gives the size used
    /// when measuring group text.
    /// </summary>
    internal static void DrawAxisLabels(RenderContext3 A_0, AxisScale A_1, int A_2, Rectangle A_3)
    {
        if (A_1.oen().afni().aflb())
        {
            return;
        }
        if (A_1.__n4e07408562bedb8b60ce05c1() == Direction.Horizontal)
        {
            DrawLabels(A_0, A_1);
            return;
        }

        ChartData2 sheet = A_1.oen();
        sheet.afnn();
        PointF[] pts = EdgePoints.aqba(sheet);
        EdgePoints.aqbc(sheet);

        // y is the distance from the range end to the __n4b2277... value of afnj(), measured from
        // max when reversed and from min otherwise.
        double y;
        if (sheet.afnj().__n44cb730c420480a0477b505a())
        {
            y = sheet.afnj().__nb17ef6d19c7a5b1ee83b907c() - sheet.afnj().__n4b227777d4dd1fc61c6f884f();
        }
        else
        {
            y = sheet.afnj().__n4b227777d4dd1fc61c6f884f() - sheet.afnj().__nf5ca38f748a1d6eaf726b8a4();
        }

        // The distance is converted to pixels along hcg(). With range 0 to 10, value 4 and length
        // 200, dVal is 80.
        int dVal = (int)(y / (sheet.afnj().__nb17ef6d19c7a5b1ee83b907c() - sheet.afnj().__nf5ca38f748a1d6eaf726b8a4()) * sheet.afnn().hcg());
        LineDrawer.wtv(A_0, pts[0].X, pts[0].Y, pts[0].X, pts[0].Y - sheet.afnn().hci(), A_1.oeq());
        if (dVal > 0)
        {
            LineDrawer.wtv(A_0, pts[0].X + dVal, pts[0].Y, pts[0].X + dVal, pts[0].Y - sheet.afnn().hci(), A_1.oeq());
        }
        // MdNextToAxis moves the label column and the group area to the line at dVal.
        if (A_1.__n6f4b6612125fb3a0daecd279() == LayoutMode2.MdNextToAxis)
        {
            pts[0].X += dVal;
        }

        float gap = A_1.oet().hcx();
        TextAlignment sSz = TextAlignment.Right;
        // Labels are right-aligned in a column odq wide that ends gap pixels left of the edge.
        float x = pts[0].X - A_1.odq - gap;
        // Each category gets an equal slice of the height, and each label sits at its slice's
        // centre. A height of 300 with three slots puts centres at 50, 150 and 250.
        float X_Inc = sheet.afnn().hci() / A_2;
        TextStyle f = A_1.oet();
        ArrayList cells = A_1.oen().afnh().aqbp();
        bool useCells = false;
        if (f.__n4e07408562bedb8b60ce05c1() && cells.Count > 0)
        {
            useCells = true;
        }

        for (int i = 0; i < A_2; i++)
        {
            double offset = i * X_Inc;
            offset += X_Inc / 2f;
            float top;
            // Reversed axes count slices down from the top; others count up from the bottom.
            if (A_1.__n44cb730c420480a0477b505a())
            {
                top = (float)(pts[0].Y - sheet.afnn().hci() + offset) - A_1.odp / 2f;
            }
            else
            {
                top = (float)(pts[0].Y - offset) - A_1.odp / 2f;
            }

            if (A_1.__n6f4b6612125fb3a0daecd279() == LayoutMode2.MdDelete)
            {
                continue;
            }
            // Only every Nth slot is labelled, N being __n535fa..., and only slots that have an
            // entry in odt.
            if (i % A_1.__n535fa30d7e25dd8a49f15367() != 0)
            {
                continue;
            }
            if (i >= A_1.odt.Count)
            {
                continue;
            }

            string s = "";
            Color clr = f.__n6b86b273ff34fce19d6b804e();
            if (useCells)
            {
                // When cells is shorter than the slot index, the format falls back to empty and
                // linked to false.
                string format = i < cells.Count ? ((LabelItem)cells[i]).__nd4735e3a265e16eee03f5971() : "";
                bool linked = i < cells.Count ? ((LabelItem)cells[i]).__n6b86b273ff34fce19d6b804e() : false;
                s = TextFormatter.ApplyFormat(A_1.oen().__n3d914f9348c9cc0ff8a79716(), A_1.odt[i], format, linked);
                clr = TextFormatter.ApplyFormat(A_1.odt[i], format, clr);
            }
            else
            {
                s = FormatCellValue(A_1, A_1.odt[i]);
                clr = TextFormatter.ApplyFormat(A_1.odt[i], f.__nd4735e3a265e16eee03f5971(), clr);
            }

            RectangleF rctg = new RectangleF(x, top, A_1.odq, A_1.odp);
            DrawAlignedText(A_0, Rectangle.Round(rctg), s, f.__nef2d127de37b942baad06145(), f.__n5feceb66ffc86f38d952786c(), clr, sSz, TextAlignment.Center);
        }

        DrawSeries(A_0, A_1, dVal, A_2);
        sheet.afnj().__n44cb730c420480a0477b505a();
        ArrayList[] groups = sheet.afnh().aqbt();
        // Group labels need at least one group and one cell, and are skipped under MdDelete.
        if (groups == null || groups.Length <= 0 || cells.Count <= 0)
        {
            return;
        }
        if (A_1.__n6f4b6612125fb3a0daecd279() == LayoutMode2.MdDelete)
        {
            return;
        }

        IList firstGroup = groups[0];
        LabelItem item = (LabelItem)firstGroup[0];
        string str = TextFormatter.ApplyFormat(A_1.oen().__n3d914f9348c9cc0ff8a79716(), item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
        TextMeasurer.MeasureText(A_1.oen().__n5feceb66ffc86f38d952786c(), str, 0, f.__n5feceb66ffc86f38d952786c(), new SizeF((float)A_3.Width, (float)A_3.Height), TextAlignment.Center, TextAlignment.Center);

        float groupTop;
        if (A_1.__n44cb730c420480a0477b505a())
        {
            groupTop = pts[0].Y - sheet.afnn().hci();
        }
        else
        {
            groupTop = pts[0].Y;
        }

        // The group area extends left of the edge by one gap per group plus one, plus odn. Its
        // right side is the edge x, which may have been moved by MdNextToAxis.
        float groupLeft = pts[0].X - gap * (groups.Length + 1) - A_1.odn;
        float groupRight = pts[0].X;
        bool drawBorders = true;
        DrawGroups(A_0, groups, drawBorders, A_1, f, X_Inc, A_3, gap, groupRight, groupLeft, groupTop);
    }
}
