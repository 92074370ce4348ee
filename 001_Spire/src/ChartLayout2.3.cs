/*
 * Lays out data labels for bar-style points and draws the connecting lines of line and radar
 * series. PlaceDataLabel measures a label and places it against its bar rectangle by label
 * position. It then passes the rounded rectangle on to be rendered and, when the label sits
 * outside the bar, to AxisLabelLayout.feg. DrawSeriesLines turns a series' point list into runs
 * that break at null points and either draws them as curves or as straight runs grouped by line
 * format. Straight runs go through DrawSmoothedPath, which drops near-duplicate points, uses
 * AngleBetween to split at turns sharper than 30 degrees, and draws each piece with DrawPolyline.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Drawing.Drawing2D;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayout2 {

    /// <summary>
    /// 绘制
    /// </summary>
    private static void PlaceDataLabel(RenderContext3 A_0, AxisScale2 A_1, int A_2, int A_3, RectangleF A_4, bool A_5, int A_6) {
        // Places the label of point A_3 of series A_2 against bar rectangle A_4; y holds the
        // horizontal left edge and x the vertical top edge.
        ChartBuilder a = A_1.ahxq().aggy();
        ChartSeries2 b = a.avlr(A_2);
        DataLabel c = a.avlr(A_2).avkj().aeoa(A_3).amia();

        // This runs before measuring, so clearing the label flag and multiplying A_6 by 5 both
        // change the size returned below.
        if (!b.__n670671cd97404156226e5079().__n4ec9599fc203d176a301536c())
        {
            c.__n19581e27de7ced00ff1ce50b(false);
            A_6 *= 5;
        }

        SizeF ai = TextLayoutHelper.MeasureCell(A_0, A_1, a, A_2, A_3, A_6);

        // Centres the label horizontally on the bar: with bar X=100, width 40 and label width 20,
        // y = 100 + 20 - 10 = 110.
        float y = A_4.X + A_4.Width / 2 - ai.Width / 2;

        // A label wider than the bar would start left of it; unless the label flag is set, its
        // left edge is clamped to 1 px inside the bar.
        if (y - A_4.X < 1 && !c.__n4ec9599fc203d176a301536c())
            y = A_4.X + 1;

        float x = 0;

        // A_5 picks which bar edge counts as the base: with A_5 true, InnerBase hugs the bottom
        // and InnerEnd the top; with A_5 false, the reverse.
        switch (c.__n2c624232cdd221771294dfbb()) {
            case LabelPosition2.Center:
                x = A_4.Y + A_4.Height / 2 - ai.Height / 2;
                break;
            case LabelPosition2.InnerBase:
                if (A_5)
                {
                    x = A_4.Y + A_4.Height - ai.Height;
                    x = x - 1;
                }
                else
                    x = A_4.Y + 5;
                break;
            case LabelPosition2.InnerEnd:
                if (A_5 == true)
                {
                    x = A_4.Y;
                    x = x + 5;
                }
                else
                    x = A_4.Y + A_4.Height - ai.Height - 1;
                break;
            // Any other position puts the label outside the bar: 1 px above the top when A_5 is
            // true, otherwise 5 px below the bottom.
            default:
                if (A_5)
                    x = A_4.Y - ai.Height - 1;
                else
                    x = A_4.Y + A_4.Height + 5;
                break;
        }

        // Column series keep the label inside the bar's vertical span: with Y=100 and x=90, x
        // becomes 100; with A_5 true, the label's bottom plus FormatVersion is pulled up to the
        // bar's bottom.
        if (a.avlr(A_2).avka(new ChartType_Chart[] { ChartType_Chart.Column }))
        {
            if (!A_5)
            {
                if (x < A_4.Y)
                    x += A_4.Y - x;
            }
            else if (x + TextLayoutHelper.FormatVersion + ai.Height > A_4.Bottom)
            {
                x -= x + TextLayoutHelper.FormatVersion + ai.Height - A_4.Bottom;
            }
        }

        // Position goes through rce and size through rcc. athj must be set and atie() called
        // before RenderCellBounds reads athi.
        Rectangle ax = new Rectangle(MathHelper3.rce(y), MathHelper3.rce(x), MathHelper3.rcc(ai.Width), MathHelper3.rcc(ai.Height));
        c.amgs().athj = ax;
        c.amgs().atie();
        TextLayoutHelper.RenderCellBounds(A_0, A_1, a, A_2, A_3, c.amgs().athi);

        // The casts truncate the bar to whole pixels. ao is the middle of the bar's top edge.
        Rectangle bar = new Rectangle((int)A_4.X, (int)A_4.Y, (int)A_4.Width, (int)A_4.Height);
        PointF ao = new PointF(A_4.X + A_4.Width / 2, A_4.Y);

        // Only a label that fully misses the bar, and only when the flag checks pass, goes to feg
        // with its rectangle, the bar's top-centre point and 8f.
        if (!c.amgs().athj.IntersectsWith(bar) && b.__nc2356069e9d1e79ca9243781()
            && (!c.amgs().__n19581e27de7ced00ff1ce50b() || !c.amgs().__n4a44dc15364204a80fe80e90()))
        {
            AxisLabelLayout.feg(A_0, (AxisOwner)b.__nb7a56873cd771f2c446d369b(), c.amgs().athj, ao, 8f);
        }
    }

    /// <summary>
    /// 绘制
    /// </summary>
    internal static void DrawSeriesLines(RenderContext3 A_0, ChartSeries2 A_1, ArrayList A_2, Rectangle A_3) {
        // Smoothing mode and graphics state are captured before any change and restored at the
        // end, mode first, then state.
        GraphicsState save = A_0.__n4b227777d4dd1fc61c6f884f();
        SmoothingMode mode = A_0.__n8527a891e224136950ff32ca();
        A_0.__n5feceb66ffc86f38d952786c(SmoothingMode.HighQuality);

        // A_r is read before A_3 is applied, so the bounds test below uses the earlier value.
        RectangleF A_r = A_0.__ne7f6c011776e8db7cd330b54();
        A_0.__n4e07408562bedb8b60ce05c1(A_3);

        // Each point is tested at one tenth of its coordinates, so (500,300) is checked as
        // (50,30); points inside A_r become null, which later breaks a run.
        for (int b = 0; b < A_2.Count; b++)
        {
            if (A_2[b] == null)
            {
                continue;
            }

            PointF v = (PointF)A_2[b];
            if (IsPointInBounds(new PointF(v.X / 10, v.Y / 10), A_r))
            {
                A_2[b] = null;
            }
        }

        bool radar = A_1.__n8527a891e224136950ff32ca() == ChartType_Chart.Radar || A_1.__n8527a891e224136950ff32ca() == ChartType_Chart.RadarWithDataMarkers;

        if (A_2.Count > 1)
        {
            // Curved branch: a point whose data point has any of the three flags is skipped
            // without ending the run, while a null entry ends it; only runs of two or more points
            // are drawn.
            if (A_1.__n6b51d431df5d7f141cbececc())
            {
                ArrayList i = new ArrayList();

                for (int w = 0; w < A_2.Count; w++)
                {
                    DataPoint d = A_1.avkj().aeoa(w);

                    // For radar the last entry repeats the first point, so it takes point 0's data
                    // point.
                    if (w == A_2.Count - 1 && radar)
                        d = A_1.avkj().aeoa(0);

                    if (d != null && (d.__n6f4b6612125fb3a0daecd279() || d.__n4b227777d4dd1fc61c6f884f() || d.__nd4735e3a265e16eee03f5971()))
                        continue;

                    if (d == null || A_2[w] == null)
                    {
                        if (i.Count > 1)
                            DrawCurvedPath(A_0, A_1, i, A_3);

                        i.Clear();
                        continue;
                    }

                    PointF q = (PointF)A_2[w];
                    i.Add(q);
                }

                if (i.Count > 1)
                    DrawCurvedPath(A_0, A_1, i, A_3);
            }
            else
            {
                // y tracks the data point whose line format applies to the current run.
                ArrayList x = new ArrayList();
                object p = A_2[0];
                DataPoint y = A_1.avkj().aeoa(0);

                if (p != null)
                    x.Add(p);

                for (int b = 1; b < A_2.Count; b++)
                {
                    object a = A_2[b];
                    DataPoint c = A_1.avkj().aeoa(b);

                    if (b == A_2.Count - 1 && radar)
                        c = A_1.avkj().aeoa(0);

                    if (c != null && (c.__n6f4b6612125fb3a0daecd279() || c.__n4b227777d4dd1fc61c6f884f() || c.__nd4735e3a265e16eee03f5971()))
                        continue;

                    // A gap ends the run; after Clear, y is reassigned before any comparison,
                    // because the count is 0.
                    if (c == null || a == null)
                    {
                        if (x.Count > 1)
                            DrawSmoothedPath(A_0, ToPointArray((IList)x), y);

                        x.Clear();
                        y = c;
                        continue;
                    }

                    // On a format change the run is drawn with the old format and restarts from
                    // its last point. Formats A,A,B,B draw P0–P1 with A and P1–P2–P3 with B.
                    if (x.Count > 1 && !y.amhz().__n5feceb66ffc86f38d952786c(c.amhz()))
                    {
                        DrawSmoothedPath(A_0, ToPointArray((IList)x), y);
                        y = c;
                        PointF qa = (PointF)x[x.Count - 1];
                        x.Clear();
                        x.Add((object)qa);
                        x.Add(a);
                        continue;
                    }

                    x.Add(a);
                    y = c;
                }

                if (x.Count > 1)
                    DrawSmoothedPath(A_0, ToPointArray((IList)x), y);
            }
        }

        A_0.__n5feceb66ffc86f38d952786c(mode);
        A_0.__n5feceb66ffc86f38d952786c(save);
    }

    /// <summary>
    /// 计算夹角
    /// </summary>
    private static double AngleBetween(PointF A_0, PointF A_1, PointF A_2) {
        //两点的距离
        double v = Math.Sqrt(Math.Pow(A_1.Y - A_0.Y, 2) + Math.Pow(A_1.X - A_0.X, 2));
        // Returns the angle at vertex A_1 in radians via the law of cosines: (0,0),(1,0),(2,0)
        // gives acos(-1)=π; a full reversal back to (0,0) gives 0.
        double u = Math.Sqrt(Math.Pow(A_2.Y - A_1.Y, 2) + Math.Pow(A_2.X - A_1.X, 2));
        double t = Math.Sqrt(Math.Pow(A_2.Y - A_0.Y, 2) + Math.Pow(A_2.X - A_0.X, 2));

        //余弦定理
        double a = (Math.Pow(v, 2) + Math.Pow(u, 2) - Math.Pow(t, 2)) / (2 * v * u);

        //反余弦
        return Math.Acos(a);
    }

    /// <summary>
    /// 绘制
    /// </summary>
    private static void DrawSmoothedPath(RenderContext3 A_0, PointF[] A_1, DataPoint A_s) {
        // Callers pass at least two points; with exactly two, one segment is drawn with A_s's line
        // format.
        if (A_1.Length < 3) {
            A_s.amhz().__n5feceb66ffc86f38d952786c(A_1[0], A_1[1]);
            return;
        }

        // Removal stops once two points remain, so the loop below may not run.
        RemoveEmptyPoints(ref A_1);

        ArrayList v = new ArrayList();
        PointF s = A_1[0];
        PointF b = A_1[1];

        v.Add(s);
        v.Add(b);

        for (int c = 2; c < A_1.Length; c++) {
            PointF e = A_1[c];
            // h is the turn at b measured from the previous point s to the next point e; 180 means
            // straight on.
            double h = AngleBetween(s, b, e);

            //弧度转角度
            h = h * 180 / Math.PI;

            // Written as !(h < 30), so a NaN angle also extends the polyline. A sharp turn draws
            // the current piece and segment b–e, then restarts from [b, e].
            if (!(h < 30)) {
                v.Add(e);
                s = b;
                b = e;
            }
            else {
                DrawPolyline(A_0, v, A_s);
                A_s.amhz().__n5feceb66ffc86f38d952786c(b, e);
                s = b;
                b = e;
                v.Clear();
                v.Add(s);
                v.Add(b);
            }
        }
        DrawPolyline(A_0, v, A_s);
    }

    /// <summary>
    /// 绘制
    /// </summary>
    private static void DrawPolyline(RenderContext3 A_0, ArrayList A_1, DataPoint A_2) {
        // Two points are drawn as a single segment; longer lists become one GraphicsPath, drawn
        // with the pen tcw builds for that path.
        if (A_1.Count == 2) {
            A_2.amhz().__n5feceb66ffc86f38d952786c((PointF)A_1[0], (PointF)A_1[1]);
        }
        else {
            GraphicsPath v = new GraphicsPath();
            PointF[] a = ToPointArray((IList)A_1);
            v.AddLines(a);

            Pen e = A_2.amhz().tcw(v);
            A_0.__n5feceb66ffc86f38d952786c(e, v);
        }
    }

    /// <summary>
    /// 去重
    /// </summary>
    private static void RemoveCollinearPoints(ArrayList A_0) {
        // Removes, in place, each point within 1 px on both axes of the last kept point.
        PointF a = PointF.Empty;
        if (A_0.Count > 0)
            a = (PointF)A_0[0];

        int c = 1;

        while (c < A_0.Count) {
            PointF v = PointF.Empty;
            v = (PointF)A_0[c];

            // Stops once two or fewer points remain, so the list is never cut below two.
            if (A_0.Count <= 2)
                return;

            // c-- cancels the c++ below, so the next point slides into the same index.
            if (Math.Abs(a.X - v.X) < 1 && Math.Abs(a.Y - v.Y) < 1) {
                A_0.RemoveAt(c);
                c--;
            }
            else {
                a = (PointF)A_0[c];
            }
            c++;
        }
    }

    /// <summary>
    /// 删除重复点
    /// </summary>
    private static void RemoveEmptyPoints(ref PointF[] A_0) {
        // Marks near-duplicates as PointF.Empty, then compacts them out.
        PointF c = PointF.Empty;
        if (A_0.Length > 0)
            c = A_0[0];

        int qa = 0;
        int ce = 1;

        while (ce < A_0.Length) {
            PointF qr = A_0[ce];

            // Stops when only two unmarked points would be left, so at least two survive.
            if (A_0.Length - qa <= 2)
                break;

            // Comparison is against the last kept point: (0,0),(0.6,0),(1.2,0) drops the middle
            // one and keeps (1.2,0), since 1.2 ≥ 1.
            if (Math.Abs(c.X - qr.X) < 1 && Math.Abs(c.Y - qr.Y) < 1) {
                A_0[ce] = PointF.Empty;
                qa++;
            }
            else
                c = A_0[ce];

            ce++;
        }

        // The caller's array is replaced only when something was removed.
        if (qa > 0) {
            PointF[] qs = new PointF[A_0.Length - qa];

            int qd = 0;
            for (int qf = 0; qf < A_0.Length; ++qf) {
                if (!A_0[qf].IsEmpty) {
                    qs[qd++] = A_0[qf];
                }
            }

            A_0 = qs;
        }
    }
}
