/*
 * Lays out horizontal percent-stacked bars and their label positions for a chart area, and draws
 * leader lines from a point's rectangle to a label box. BuildSeriesLabels splits the plot
 * rectangle's height into category slots and places one series' bar in each slot by its stacking
 * index. Each bar's width is the point's share of the category total, scaled by the value axis
 * span and measured out from a baseline X. It also gives the series' PlotSeries minus/plus extents
 * and hands the clipped rectangles to ArrangeCell and ConnectSegments. LayoutLabels walks
 * categories and series, feeding ResolveSegments and ComputeLabelPoint, then passes the collected
 * entries to PlaceLabels.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct SeriesLayout
{
    /// <summary>
    /// A_3 is the plot rectangle and A_4 the X where bars start. Returns object[] entries {series
    /// number, point index, rectangle, side flag} for visible bars with non-zero width. It returns
    /// an empty list when the series is not in the stacked set, which drops any entries already
    /// built.
    /// </summary>
    private static ArrayList BuildSeriesLabels(RenderContext A_0, ChartArea A_1, DataSeries2 A_2, Rectangle A_3, float A_4)
    {
        AxisKind axisKind = A_2.afwd();
        ElementKind2 v = ElementKind2.BarPercentStacked;
        LayoutEngine seriess = A_1.akaz();
        AxisRange categoryAxis;
        AxisRange valueAxis;
        int barCount;
        ArrayList ls;
        // The axis kind picks the category/value axis pair, the count of stacked bars and the
        // category list together, so all three match one side of the chart.
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = A_1.akau();
            valueAxis = A_1.akbb();
            barCount = seriess.oml(AxisKind.Primary, v);
            ls = ListBuilder.awya(A_1.akaz().omi(), A_1.__n7a61b53701befdae0eeeffae());
        }
        else
        {
            categoryAxis = A_1.akav();
            valueAxis = A_1.akbc();
            barCount = seriess.oml(AxisKind.Secondary, v);
            ls = ListBuilder.awya(A_1.akaz().omk(), A_1.__n7a61b53701befdae0eeeffae());
        }

        // Overlap and gap are kept as percentages, so 100 becomes 1.0 here.
        float overlap = A_2.__n4ec9599fc203d176a301536c() / 100f;
        float gapWidth = A_2.__n4523540f1504cd17100c4835() / 100f;
        ArrayList ret1 = new ArrayList();
        int len = ls.Count;
        AxisScale scale = categoryAxis.__nd4735e3a265e16eee03f5971();
        int minCategory = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int maxCategory = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
        int raw;
        // raw is the number of category slots. When either flag is set the count includes both
        // ends (difference plus one). Otherwise the difference is raised to at least 1, so the
        // height division below never divides by zero.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || A_1.__ne29c9c180c6279b0b02abd6a())
        {
            raw = GridRenderer.DateDifference(scale, maxCategory, minCategory, A_1.__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            raw = GridRenderer.DateDifference(scale, maxCategory, minCategory, A_1.__n7a61b53701befdae0eeeffae());
            if (raw == 0)
            {
                raw = 1;
            }
        }

        double colWidth = (double)A_3.Height / (double)raw;
        ArrayList segments = new ArrayList();

        for (int exp = 0; exp < len; exp++)
        {
            DataPoint2 lists = A_2.afvs().hgz(exp);
            // Bar thickness in slot units: the bars, less the overlapped shares, plus one gap. For
            // example, a slot of 60 with 2 bars, overlap 0 and gap 1.5 gives 60 / 3.5 ≈ 17.14.
            float w = (float)(colWidth / (barCount - overlap * (barCount - 1) + gapWidth));
            float overlapHeight = w * overlap;
            float gapHeight = w * gapWidth;
            // Category values are parsed from the list's text and snapped to their interval start.
            // They are then turned into a slot offset from the axis minimum.
            int category = int.Parse(ls[exp].ToString());
            category = GridRenderer.StartOfInterval(scale, category, A_1.__n7a61b53701befdae0eeeffae());
            int offset = GridRenderer.DateDifference(scale, category, minCategory, A_1.__n7a61b53701befdae0eeeffae());
            float pus = (float)(colWidth * offset);
            // With the non-inclusive slot count, the bar moves back half a slot so the category
            // sits on its slot boundary.
            if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !A_1.__ne29c9c180c6279b0b02abd6a())
            {
                pus -= (float)(colWidth / 2d);
            }

            float top;
            // When the category axis flag is set, slots run down from the top edge. Otherwise they
            // run up from the bottom edge, so the bar's top is its bottom less w.
            if (categoryAxis.__n2c624232cdd221771294dfbb())
            {
                top = (float)(A_3.Y + pus + gapHeight / 2f);
            }
            else
            {
                top = A_3.Y + A_3.Height - w - pus - gapHeight / 2f;
            }

            IList stacked = seriess.omj(axisKind, new ElementKind2[] { v });
            // index is this series' place among the stacked series on this axis; the stacked list
            // gives the other series' points for the sums.
            int index = seriess.omj(A_2, axisKind, new ElementKind2[] { v });
            if (index == -1)
            {
                return new ArrayList();
            }

            int seriesIndex = A_2.afwg();
            // Each later series moves by one bar less the overlap; with overlap 1.0 every series
            // shares the same band.
            if (categoryAxis.__n2c624232cdd221771294dfbb())
            {
                top += index * (w - overlapHeight);
            }
            else
            {
                top -= index * (w - overlapHeight);
            }

            ArrayList wb = new ArrayList();
            if (lists != null)
            {
                double value = lists.__n8527a891e224136950ff32ca();
                double cumulative = value;
                double total = 0d;
                // Positive values stack on earlier positive values, and zero or negative values
                // stack on earlier non-positive ones. cumulative includes the point's own value,
                // so it marks the bar's far end.
                if (value >= 0d)
                {
                    for (int k = 0; k < index; k++)
                    {
                        DataPoint2 other = ((DataSeries2)stacked[k]).afvs().hgz(exp);
                        if (other != null)
                        {
                            double otherValue = other.__n8527a891e224136950ff32ca();
                            if (otherValue > 0d)
                            {
                                cumulative += otherValue;
                            }
                        }
                    }
                }
                else
                {
                    for (int k = 0; k < index; k++)
                    {
                        DataPoint2 other = ((DataSeries2)stacked[k]).afvs().hgz(exp);
                        if (other != null)
                        {
                            double otherValue = other.__n8527a891e224136950ff32ca();
                            if (otherValue <= 0d)
                            {
                                cumulative += otherValue;
                            }
                        }
                    }
                }

                // total is the sum of absolute values across every stacked series for this
                // category. A zero total skips the point, including the ConnectSegments call
                // below.
                for (int k = 0; k < stacked.Count; k++)
                {
                    DataPoint2 other = ((DataSeries2)stacked[k]).afvs().hgz(exp);
                    if (other != null)
                    {
                        double otherValue = other.__n8527a891e224136950ff32ca();
                        total += Math.Abs(otherValue);
                    }
                }

                if (total == 0d)
                {
                    continue;
                }

                // Converts the percentages to pixels over the value axis span. For example, value
                // 30, cumulative 50, total 100, axis 0..100 and width 400 give width 120 and far
                // end 200.
                float width = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_3.Width;
                float position = (float)Math.Abs(cumulative) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_3.Width;
                bool zeroWidth = false;
                if (width == 0f)
                {
                    zeroWidth = true;
                }

                PlotSeries key = A_2.afvm();
                PointF anchor = new PointF(A_4, top + w / 2f);
                // Custom reads per-point values from two lists, using 0 past their end. Fixed uses
                // one value for both sides, and Percentage takes that value as a percent of
                // |value|. Both extents are then rescaled as a percent of total and converted to
                // pixels in the same way as the bar width.
                if (key != null)
                {
                    double minus = 0d;
                    double plus = 0d;
                    switch (key.Kind())
                    {
                        case LabelPosition2.Custom:
                            if (key.Labels().Count > exp)
                            {
                                minus = key.ConvertToDouble(key.Labels()[exp]);
                            }
                            else
                            {
                                minus = 0d;
                            }
                            if (key.__nef2d127de37b942baad06145().Count > exp)
                            {
                                plus = key.ConvertToDouble(key.__nef2d127de37b942baad06145()[exp]);
                            }
                            else
                            {
                                plus = 0d;
                            }
                            break;
                        case LabelPosition2.Fixed:
                            minus = key.Opacity();
                            plus = minus;
                            break;
                        case LabelPosition2.Percentage:
                            minus = key.Opacity() * Math.Abs(value) / 100d;
                            plus = minus;
                            break;
                    }

                    plus = total != 0d ? plus * 100d / total : 0d;
                    minus = total != 0d ? minus * 100d / total : 0d;
                    float minusLength = (float)minus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_3.Width;
                    float plusLength = (float)plus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_3.Width;
                    // The anchor starts at the bar's vertical middle and moves to the bar's far
                    // end. The value axis flag mirrors the direction.
                    if (valueAxis.__n2c624232cdd221771294dfbb())
                    {
                        if (value < 0d)
                        {
                            anchor.X += position;
                        }
                        else
                        {
                            anchor.X -= position;
                        }
                    }
                    else
                    {
                        if (value < 0d)
                        {
                            anchor.X -= position;
                        }
                        else
                        {
                            anchor.X += position;
                        }
                    }

                    key.AddPoint(anchor, minusLength, plusLength);
                }

                // Turns the far-end distance into the rectangle's left X. A bar growing right
                // starts at far end minus width; a bar growing left starts at baseline minus
                // distance.
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    if (value >= 0d)
                    {
                        position = A_4 - position;
                    }
                    else
                    {
                        position = A_4 + position - width;
                    }
                }
                else
                {
                    if (value >= 0d)
                    {
                        position = A_4 + position - width;
                    }
                    else
                    {
                        position = A_4 - position;
                    }
                }

                RectangleF ret = new RectangleF(position, top, width, w);
                // Clips to the plot rectangle vertically. The bottom check allows 1 pixel of
                // slack, but once triggered it trims the bar exactly to the bottom edge.
                if (ret.Y < A_3.Y)
                {
                    ret.Height -= A_3.Y - ret.Y;
                    ret.Y = A_3.Y;
                }

                if (ret.Bottom > A_3.Bottom + 1)
                {
                    ret.Height -= ret.Bottom - A_3.Bottom;
                }

                // Only bars that overlap the plot horizontally are clipped on one side and kept.
                if (ret.Right >= A_3.X && ret.Left <= A_3.Right)
                {
                    if (ret.X < A_3.X)
                    {
                        ret.Width -= A_3.X - ret.X;
                        ret.X = A_3.X;
                    }
                    else if (ret.Right > A_3.Right)
                    {
                        ret.Width -= ret.Right - A_3.Right;
                    }

                    // Drops bars whose clipped height is under about a third of the thickness. For
                    // example, w = 16 needs height + 1 ≥ 5, so the height must be at least 4.
                    if (ret.Height + 1f >= (w - 1f) / 3f)
                    {
                        if (!zeroWidth)
                        {
                            ArrangeCell(A_0, lists, ret, A_4, valueAxis);
                        }

                        // row is false for bars centered left of the baseline. A bar at or right
                        // of it is true when the value is non-zero, or when the value is zero and
                        // the value axis flag is unset.
                        bool row;
                        if (ret.X + ret.Width / 2f < A_4)
                        {
                            row = false;
                        }
                        else if (value != 0d)
                        {
                            row = true;
                        }
                        else if (!valueAxis.__n2c624232cdd221771294dfbb())
                        {
                            row = true;
                        }
                        else
                        {
                            row = false;
                        }

                        object[] entry = new object[] { seriesIndex, exp, ret, row };
                        // Zero-width bars are left out of the result and of ArrangeCell, but they
                        // still add to wb, so connecting segments keep their positions.
                        if (!zeroWidth)
                        {
                            ret1.Add(entry);
                        }

                        if (A_2.__nc6f3ac57944a531490cd3990())
                        {
                            wb.Add(ret);
                            wb.Add(row);
                        }
                    }
                }
            }

            // Runs once per point with this point's (rectangle, row) pair, if any. segments
            // carries state across points through ref.
            ConnectSegments(A_0, A_2, ref segments, wb);
        }

        return ret1;
    }

    /// <summary>
    /// Draws black lines from the rectangle held by A_0 to the box A_1, using A_2 to draw. Both
    /// cases need a non-zero width or height. When the line's start lies within 3 pixels left of
    /// the box's left edge, or past it, one straight line goes to the box's nearer horizontal
    /// middle. Otherwise a 3-pixel stub meets the box's left-middle and a second line joins the
    /// start to that stub.
    /// </summary>
    internal static void DrawLeaderLine(DataPoint2 A_0, Rectangle A_1, RenderContext A_2)
    {
        RectangleF rect = A_0.__n2c624232cdd221771294dfbb();
        if ((rect.X + rect.Width < A_1.X || rect.Y - rect.Height > A_1.Y) && (rect.Width > 0f || rect.Height > 0f))
        {
            Pen p = new Pen(Color.Black);
            PointF pt = new PointF(rect.X + rect.Width / 2f, rect.Y);
            PointF p1 = new PointF(A_1.X, A_1.Y + A_1.Height / 2);
            if (p1.X - 3f < pt.X)
            {
                PointF p5 = new PointF(A_1.X + A_1.Width / 2, A_1.Y + A_1.Height);
                A_2.__n5feceb66ffc86f38d952786c(p, pt, p5);
            }
            else
            {
                PointF p2 = new PointF(p1.X - 3f, p1.Y);
                A_2.__n5feceb66ffc86f38d952786c(p, p2, p1);
                A_2.__n5feceb66ffc86f38d952786c(p, pt, p2);
            }
            return;
        }

        // This case starts from the rectangle's bottom center and uses the box's top center as the
        // straight-line target.
        if ((rect.X + rect.Width < A_1.X || rect.Y + rect.Height < A_1.Y) && (rect.Width > 0f || rect.Height > 0f))
        {
            Pen p = new Pen(Color.Black);
            PointF pt = new PointF(rect.X + rect.Width / 2f, rect.Y + rect.Height);
            PointF p1 = new PointF(A_1.X, A_1.Y + A_1.Height / 2);
            if (p1.X - 3f < pt.X)
            {
                PointF p4 = new PointF(A_1.X + A_1.Width / 2, A_1.Y);
                A_2.__n5feceb66ffc86f38d952786c(p, pt, p4);
            }
            else
            {
                PointF p3 = new PointF(p1.X - 3f, p1.Y);
                A_2.__n5feceb66ffc86f38d952786c(p, p3, p1);
                A_2.__n5feceb66ffc86f38d952786c(p, pt, p3);
            }
        }
    }

    /// <summary>
    /// A_4 is the number of categories, A_3 the value lengths are measured from, and A_2 is passed
    /// through to the helpers. A vertical category axis goes to the other overload instead.
    /// </summary>
    internal static void LayoutLabels(RenderContext A_0, ChartArea A_1, float A_2, double A_3, int A_4)
    {
        LayoutEngine series = A_1.akaz();
        int len = series.Count;
        AxisRange pMs = A_1.akbb();
        AxisRange maxPt = A_1.akau();
        if (maxPt.__n4e07408562bedb8b60ce05c1() == Orientation3.Vertical)
        {
            LayoutLabels(A_0, A_1, A_2, A_3);
            return;
        }

        ArrayList retu = new ArrayList();
        // Each category gets an equal band of the total, each series a slot of ch inside it, and
        // sizeVal centers the series group in the band.
        float avWidth = A_1.akbf().aftf() / A_4;
        float ch = A_1.akbf().aftd(true, A_4, len);
        float size = A_1.akbf().afti();
        float sizeVal = ch * A_1.__n670671cd97404156226e5079() / 100f;
        int k = 0;
        while (k < A_4)
        {
            ArrayList list = series.omr();
            if (maxPt.__n2c624232cdd221771294dfbb())
            {
                // Reversed order on both series and point index keeps the visual order matched
                // when the category axis flag is set.
                list.Reverse();
            }

            for (int s = 0; s < list.Count; s++)
            {
                DataSeries2 pts = (DataSeries2)list[s];
                int num1 = pts.afwg();
                float x = s * ch;
                float v = avWidth * k + sizeVal / 2f + x;

                // Measures the position back from the reference value, so the first category is
                // farthest from it.
                v = A_1.akbf().aftc() - v;

                ValueList vs = pts.afvs();
                int i = k;
                if (maxPt.__n2c624232cdd221771294dfbb())
                {
                    i = A_4 - 1 - i;
                }

                DataPoint2 point = vs.hgz(i);
                // Missing points and flagged points get no label entry.
                if (point == null || point.__n5feceb66ffc86f38d952786c())
                {
                    continue;
                }

                double val = pMs.__n4e07408562bedb8b60ce05c1(point.__n8527a891e224136950ff32ca());
                // Length is the value's distance from A_3 as a fraction of the axis span, times
                // the pixel extent. It is negated when the value axis flag is set. For example,
                // value 75, A_3 0, span 100 and extent 200 give 150.
                float len1 = (float)(val - A_3) / (float)(pMs.__nb17ef6d19c7a5b1ee83b907c() - pMs.__nf5ca38f748a1d6eaf726b8a4()) * A_1.akbf().aftd();
                if (pMs.__n2c624232cdd221771294dfbb())
                {
                    len1 = -len1;
                }

                ResolveSegments(A_0, point, A_1, v, ch, size, A_2, len1, double.NaN);
                PointF pt1;
                pt1 = ComputeLabelPoint(A_1, v, ch, size, A_2, len1);
                // Entries match BuildSeriesLabels' first two fields, series number then point
                // index, so PlaceLabels can read both.
                retu.Add(new object[] { num1, i, pt1 });
            }
            k++;
        }
        PlaceLabels(A_0, A_1, retu);
    }
}
