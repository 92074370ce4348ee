using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

/// <summary>
/// 控制类
/// </summary>
internal struct ChartLayoutArranger
{

    /// <summary>
    /// Inset applied on every side of chart.method_34() to form the first plotArea; it is also the
    /// chart title's Y. With method_34() = (0,0,600,400), plotArea starts as (10,10,580,380).
    /// </summary>
    private static int padding = 10;
    /// <summary>
    /// Gap between the chart title and the top of plotArea. A 20-high title moves plotArea.Y down
    /// by 20 + 8 = 28 and cuts its height by the same 28.
    /// </summary>
    private static int chaDistance = 8;
    /// <summary>
    /// Small margin used for the inset before the second PlaceLabel, as the gap under axis titles
    /// and as extra space next to the data-label rectangle. The three fields are static and not
    /// readonly, so a change to any of them applies to every chart laid out afterwards.
    /// </summary>
    private static int labelSpace = 3;
    /// <summary>
    /// Lays out one chart area in place and returns nothing. Results are written onto the chart:
    /// title rectangles, method_8().rectangle_1, method_4().rectangle_0 and the axes' arrayList_1
    /// lists. The steps run in a fixed order: data setup and validation, chart title, legend, axis
    /// titles, stored plot rectangle, axis label lists, room for series-axis, value-axis and
    /// category-axis labels, the data-label block, then title positions. Each step reads geometry
    /// left by earlier ones, so reordering them moves everything after.
    /// </summary>
    internal static void LayoutPlotElements(ChartArea chart)
    {
        // cc is handed to the legend helpers, the axis-title layout and the label-measuring
        // helpers below.
        IGraphicsCanvas cc = chart.__n0961b355f556faa2ab4820cc();
        // Kept for the value-range query and the category-label call further down.
        SeriesCollection seriesCollection = chart.method_7();
        // Layout runs only when the collection has at least one entry and smethod_34 of
        // method_19() is non-zero. Otherwise the method returns without touching the chart, and
        // RenderPlotElements tests the same condition, so nothing is drawn either.
        if (chart.method_7().Count != 0 && SeriesValueHelper.smethod_34(chart.method_7().method_19()) != 0)
        {
            // bool_0 and bool_1 on the collection are set to true only when the matching list from
            // __n960553b088de11c253c854e1() has entries; nothing here sets them back to false.
            if (chart.__n960553b088de11c253c854e1().imethod_0().Count > 0)
                chart.method_7().bool_0 = true;
            if (chart.__n960553b088de11c253c854e1().imethod_1().Count > 0)
                chart.method_7().bool_1 = true;
            // The results of smethod_95 and smethod_96 over imethod_0() and imethod_1() are
            // written back into the collection before validation, so smethod_3 sees the updated
            // values.
            chart.method_7().method_5(SeriesValueHelper.smethod_95(chart.method_7().imethod_0()));
            chart.method_7().method_8(SeriesValueHelper.smethod_95(chart.method_7().imethod_1()));
            chart.method_7().method_1(SeriesValueHelper.smethod_96(chart.method_7().imethod_0()));
            chart.method_7().method_3(SeriesValueHelper.smethod_96(chart.method_7().imethod_1()));
            // smethod_3 returns an empty string when it accepts the chart. Any other text stops
            // layout with ArgumentException before any rectangle is set, and the exception passes
            // out through RenderPlotElements before anything is drawn.
            string error = SeriesValueHelper.smethod_3(chart);
            if (error != "")
                throw new ArgumentException(error);
            // The order is ApplyPieDefaults, smethod_10, ApplyStackedDefaults, then the transform.
            // ApplyPieDefaults clamps __n5668df047f31638b7bcb1bb2() to 1..90 before the 0..44
            // clamp below, so when b is also true the later clamp wins.
            ApplyPieDefaults(chart);
            SeriesValueHelper.smethod_10(chart);
            ApplyStackedDefaults(chart);
            DrawingUtilities.ApplyLogScaleTransform(chart.method_1(), chart.method_9(), chart.method_7(), chart.method_7().method_9(0));

            // b is smethod_12 applied to the chart kind. It picks between the anchor-point branch
            // and the corner-point branch of every room check below, and it is passed to
            // PlaceLabel and to the axis-title helpers as their isBar argument.
            bool b = SeriesValueHelper.smethod_12(chart.__n991d20d00bd0d38a1b51956d());
            // isCircular decides whether the series axis, method_11(), keeps its title and gets
            // one label per series from FillSeriesAxisLabels.
            bool isCircular = DataLabelPlacer.IsCircularType(chart);
            // The first element of method_20(), handed to ChartPointRenderer.smethod_0 once the
            // axis titles are laid out; the cast throws if that element is not a ChartSeries.
            ChartSeries abstractPointGroup = (ChartSeries)chart.method_7().method_20()[0];

            // When b is true, both angle values are clamped to 0..44. For example, a stored
            // __n9ddb966ab2d989ea7044e527() of 60 becomes 44, which keeps the divide-by-45
            // selector used below at 0. When b is false the stored values are used unchanged.
            if (b)
            {
                if (chart.__n5668df047f31638b7bcb1bb2() < 0)
                    chart.__naacca3427c65e4801a644890(0);
                if (chart.__n5668df047f31638b7bcb1bb2() > 44)
                    chart.__naacca3427c65e4801a644890(44);
                if (chart.__n9ddb966ab2d989ea7044e527() < 0)
                    chart.__n799c72659f2c401b3235e018(0);
                // For a non-circular chart, every path through these branches ends the same way:
                // method_11()'s title gets an empty string through imethod_4 and
                // __n66f9aa37dcbc3d4e340961a0(false). Only a circular chart keeps them, and the
                // nesting differs only in the clamping.
                if (chart.__n9ddb966ab2d989ea7044e527() > 44)
                {
                    chart.__n799c72659f2c401b3235e018(44);
                    if (!isCircular)
                    {
                        chart.method_11().method_16().imethod_4("");
                        chart.method_11().__n66f9aa37dcbc3d4e340961a0(false);
                    }
                }
                else if (!isCircular)
                {
                    chart.method_11().method_16().imethod_4("");
                    chart.method_11().__n66f9aa37dcbc3d4e340961a0(false);
                }
            }
            else if (!isCircular)
            {
                chart.method_11().method_16().imethod_4("");
                chart.method_11().__n66f9aa37dcbc3d4e340961a0(false);
            }

            // plotArea is the working rectangle that every later step narrows or widens. It starts
            // as method_34() inset by padding on all four sides.
            Rectangle plotArea = new Rectangle(padding + chart.method_34().X, padding + chart.method_34().Y,
                chart.method_34().Width - padding * 2, chart.method_34().Height - padding * 2);
            // The chart title is measured against 80% of the current plotArea and centred on
            // method_34()'s width: with width 600 and a 100-wide title, X is 250 and Y is padding,
            // 10.
            if (chart.method_12().method_2())
            {
                SizeF availableSize = new SizeF(plotArea.Width * 0.8f, plotArea.Height * 0.8f);

                Size chartTitleSize = chart.method_12().method_4(availableSize);

                chart.method_12().method_0().rectangle_1.X = (chart.method_34().Width - chartTitleSize.Width) / 2;
                chart.method_12().method_0().rectangle_1.Y = padding;
                chart.method_12().method_0().rectangle_1.Size = chartTitleSize;

                // Moves the top of plotArea below the title while keeping its bottom. With Y 10,
                // height 380 and a 20-high title, Y becomes 38 and height 352, and Bottom stays at
                // 390.
                plotArea.Y = plotArea.Y + chartTitleSize.Height + chaDistance;
                plotArea.Height = plotArea.Height - chartTitleSize.Height - chaDistance;

            }

            // The result of LegendRenderer.smethod_7 is stored in method_6().bool_0.
            // RenderPlotElements uses it to pick the legend drawing call that matches the layout
            // call chosen here.
            bool b1 = LegendRenderer.smethod_7(chart);
            chart.method_6().bool_0 = b1;


            // smethod_8 runs whether or not the legend is shown.
            SeriesValueHelper.smethod_8(chart);
            // Legend room is taken only when __n4291443b4e9998a98e76daf0() is true, and both
            // legend helpers get plotArea by reference. Kinds const_48 and const_45, or a true b1,
            // use smethod_18 with the first series, which pairs with smethod_9 at draw time. Other
            // charts run smethod_32 and then smethod_19, which pairs with smethod_24.
            if (chart.__n4291443b4e9998a98e76daf0())
            {
                if (((chart.__n991d20d00bd0d38a1b51956d() == ChartKind.const_48 || chart.__n991d20d00bd0d38a1b51956d() == ChartKind.const_45) | b1))
                {

                    ChartSeries abstractPointGroup2 = (ChartSeries)chart.method_7().method_20()[0];
                    LegendRenderer.smethod_18(cc, chart.method_6(), abstractPointGroup2, ref plotArea);
                }
                else
                {
                    SeriesValueHelper.smethod_32(chart);
                    LegendRenderer.smethod_19(cc, chart.method_6(), ref plotArea);
                }

            }


            // First PlaceLabel with the plotArea left after the title and legend. The corner
            // functions used later read chart.method_13() at the moment they are called.
            DataLabelPlacer.PlaceLabel(chart, plotArea, b);
            // A snapshot taken before either axis title is laid out. LayoutAxisTitle gets it as
            // axisArea, so both titles test left-side room against the same bounds even after the
            // first title trims plotArea.
            Rectangle rectangle = new Rectangle(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height);


            // Titles are laid out for the category axis method_1() first, then the value axis
            // method_9(). Each runs only when method_16().method_2() and the axis's
            // __n2862fb3fb6b653ee25353f44() are both true, and the second title sees the plotArea
            // left by the first.
            if (chart.method_1().method_16().method_2() && chart.method_1().__n2862fb3fb6b653ee25353f44())
            {
                LayoutAxisTitle(cc, chart.method_1(), rectangle, ref plotArea, b);
            }

            if (chart.method_9().method_16().method_2() && chart.method_9().__n2862fb3fb6b653ee25353f44())
            {
                LayoutAxisTitle(cc, chart.method_9(), rectangle, ref plotArea, b);
            }

            // ChartPointRenderer.smethod_0 receives plotArea by reference together with the first
            // series.
            ChartPointRenderer.smethod_0(chart, ref plotArea, abstractPointGroup);


            // The rectangle is stored before the override below, so method_8().rectangle_1 is set
            // even when the override is skipped.
            chart.method_8().rectangle_1 = new Rectangle(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height);
            // When method_8().__n5e790ab423e3620499f86daa() is false, plotArea is replaced by
            // method_8()'s stored values. First, each pair whose sum passes 4000 has its first
            // member set to 4000 minus the second: values 3900 and 300 give 3700. Then plotArea is
            // trimmed so Right and Bottom stay within __n978b63399f0c1b0421ab4d4b() and
            // __nde1d977e385a8f47558e30b5().
            if (!chart.method_8().__n5e790ab423e3620499f86daa())
            {
                if (chart.method_8().__n38e8929c717b150baa7e2ae0() + chart.method_8().__ne8c74363388ce758c19ad555() > 4000)
                    chart.method_8().imethod_7(4000 - chart.method_8().__ne8c74363388ce758c19ad555());
                if (chart.method_8().__n75a4334ef12edd024fa2588a() + chart.method_8().__na3648ac03c354f197f5ae1ee() > 4000)
                    chart.method_8().imethod_9(4000 - chart.method_8().__na3648ac03c354f197f5ae1ee());
                plotArea.X = chart.method_8().method_8();
                plotArea.Y = chart.method_8().method_9();
                plotArea.Width = chart.method_8().method_6();
                plotArea.Height = chart.method_8().method_7();
                if (plotArea.Right > chart.__n978b63399f0c1b0421ab4d4b())
                    plotArea.Width = chart.__n978b63399f0c1b0421ab4d4b() - plotArea.X;
                if (plotArea.Bottom > chart.__nde1d977e385a8f47558e30b5())
                    plotArea.Height = chart.__nde1d977e385a8f47558e30b5() - plotArea.Y;
            }
            // Stored again after the override and trimming. In the outward case, this is the
            // rectangle swapped back into plotArea just before titles are positioned.
            chart.method_8().rectangle_1 = new Rectangle(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height);


            // rangeStart, rangeEnd and hasRange come from smethod_35 and are kept for a possible
            // rebuild of the value-axis labels near the end.
            bool hasRange = SeriesValueHelper.smethod_35(seriesCollection.method_19(), out double rangeStart, out double rangeEnd, chart.method_9());
            // The four gridline flags of method_9() are read before smethod_51 runs. They are
            // written back to the axis if its label list is rebuilt later.
            bool majorGridlines1 = chart.method_9().__naed1411644ee2f5e1bf6863f();
            bool minorGridlines1 = chart.method_9().__n8107ffd3886da2b49efbae0b();
            bool majorGridlines2 = chart.method_9().__n84f3696aeae4810d73853386();
            bool minorGridlines2 = chart.method_9().__nae603161b5be1729ac2d4f58();
            // Both axes' arrayList_1 lists go to the label helpers, smethod_51 for the value axis
            // and smethod_72 for the category axis, together with the current plotArea and b. The
            // size of method_9().arrayList_1 after this call is what the later thinning check
            // tests.
            SeriesValueHelper.smethod_51(cc, chart.method_9(), rangeEnd, rangeStart, hasRange, chart.method_9().arrayList_1, chart.__n991d20d00bd0d38a1b51956d(), plotArea, b, seriesCollection.method_9(0));
            SeriesValueHelper.smethod_72(cc, chart.method_1(), chart.method_1().arrayList_1, plotArea, chart.__n991d20d00bd0d38a1b51956d(), chart.method_7(), b);
            // Circular charts get one series-axis label per series.
            if (isCircular)
                FillSeriesAxisLabels(chart);

            // Skipped for an empty plotArea. Otherwise each side moves in by labelSpace: X 10 and
            // width 580 become X 13 and width 574, and labels are placed again.
            if (!DrawingUtilities.IsRectangleEmpty(plotArea))
            {
                plotArea.X += labelSpace;
                plotArea.Y += labelSpace;
                plotArea.Width = plotArea.Width - 2 * labelSpace;
                plotArea.Height = plotArea.Height - 2 * labelSpace;


                DataLabelPlacer.PlaceLabel(chart, plotArea, b);
            }


            // smethod_46 runs before the series-axis title. That title is laid out only for
            // circular charts, because non-circular charts had it emptied earlier.
            AxisIntervalMath.smethod_46(chart);
            if (isCircular && chart.method_11().method_16().method_2() && chart.method_11().__n2862fb3fb6b653ee25353f44())
            {
                LayoutSeriesAxisTitle(cc, chart.method_11(), ref plotArea);
            }


            bool negativeplot = false;
            // fff3 is the rotation value divided by 45 with integer division: 0-44 gives 0, 45-89
            // gives 1, 180-224 gives 4. The switches group 0,3,4,7,8 against 1,2,5,6. Values of
            // 405 or more, or of -45 or less (possible when b is false), match no case here and so
            // reserve nothing.
            int fff3 = chart.__n9ddb966ab2d989ea7044e527() / 45;
            //x轴标签的高度
            if (!DrawingUtilities.IsRectangleEmpty(plotArea) && chart.__n0af72d3f56f39a01b652fd81())
            {
                // Sizes the data-label block in method_4(). smethod_4 gives its label size, and
                // smethod_6 gives an extra height for the current plotArea that is stored through
                // method_12. rectangle_0.Height is the sum of the two. The later pass compares a
                // fresh smethod_6 result with method_4().method_11().
                SeriesValueHelper.smethod_31(chart);
                Size size = DataLabelLayout.smethod_4(cc, chart.method_4());
                chart.method_4().method_10(size);
                int v = DataLabelLayout.smethod_6(cc, chart.method_4(), plotArea);
                chart.method_4().method_12(v);
                int labelHeight = size.Height + v;
                chart.method_4().rectangle_0.Height = labelHeight;
                ComputeOuterCorners(chart);
                // With no positive tilt (__n5668df047f31638b7bcb1bb2() <= 0), or when b is true,
                // the block sits directly under plotArea, starting size.Width in from its left
                // edge. In the outward case plotArea grows by labelHeight and the block starts at
                // the old bottom. Otherwise plotArea shrinks first: bottom 390 and labelHeight 30
                // give a bottom of 360 and a block at Y 360.
                if (chart.__n5668df047f31638b7bcb1bb2() <= 0 || b)
                {
                    if (!chart.method_8().__n5e790ab423e3620499f86daa() && chart.__nfe0b6227775db3557e59a380())
                    {
                        chart.method_4().rectangle_0.X = plotArea.X + size.Width;
                        chart.method_4().rectangle_0.Y = plotArea.Bottom;
                        chart.method_4().rectangle_0.Width = plotArea.Width - size.Width;
                        plotArea.Height += labelHeight;
                    }
                    else
                    {
                        plotArea.Height -= labelHeight;
                        chart.method_4().rectangle_0.X = plotArea.X + size.Width;
                        chart.method_4().rectangle_0.Y = plotArea.Bottom;
                        chart.method_4().rectangle_0.Width = plotArea.Width - size.Width;
                    }
                }
                else
                {
                    // With positive tilt the selector decides. For 0,3,4,7,8 only plotArea
                    // changes: its height by labelHeight plus labelSpace and its left edge by
                    // size.Width. method_1() also gets imethod_40(HashKind.Value3) and the two
                    // StreamKind.Value2 calls, and the block's position is set at the end of the
                    // method from the outer corners. For 1,2,5,6 the block goes under plotArea as
                    // in the untilted case.
                    switch (fff3)
                    {
                        case 0:
                        case 3:
                        case 4:
                        case 7:
                        case 8:
                            if (!chart.method_8().__n5e790ab423e3620499f86daa() && chart.__nfe0b6227775db3557e59a380())
                            {
                                plotArea.Height += labelHeight + labelSpace;
                                plotArea.X -= size.Width;
                                plotArea.Width += size.Width;
                            }
                            else
                            {
                                plotArea.Height -= labelHeight + labelSpace;
                                plotArea.X += size.Width;
                                plotArea.Width -= size.Width;
                            }
                            chart.method_1().imethod_40(HashKind.Value3);
                            chart.method_1().imethod_24(StreamKind.Value2);
                            chart.method_1().imethod_32(StreamKind.Value2);
                            break;
                        case 1:
                        case 2:
                        case 5:
                        case 6:
                            if (!chart.method_8().__n5e790ab423e3620499f86daa() && chart.__nfe0b6227775db3557e59a380())
                            {
                                chart.method_4().rectangle_0.X = plotArea.X + size.Width;
                                chart.method_4().rectangle_0.Y = plotArea.Bottom;
                                chart.method_4().rectangle_0.Width = plotArea.Width - size.Width;
                                plotArea.Height += labelHeight;
                            }
                            else
                            {
                                plotArea.Height -= labelHeight;
                                chart.method_4().rectangle_0.X = plotArea.X + size.Width;
                                chart.method_4().rectangle_0.Y = plotArea.Bottom;
                                chart.method_4().rectangle_0.Width = plotArea.Width - size.Width;
                            }
                            break;
                    }
                }
                // Outside the outward case, labels are placed again against the reduced plotArea.
                // In the outward case plotArea grows and PlaceLabel is not called; the same rule
                // repeats after every block below.
                if (chart.method_8().__n5e790ab423e3620499f86daa() || !chart.__nfe0b6227775db3557e59a380())
                {
                    DataLabelPlacer.PlaceLabel(chart, plotArea, b);
                }
            }
            // The point count from method_7(). It divides the Y gap between two corners into a
            // per-point slope.
            int totalPointsCount = chart.method_7().method_11();

            // size1 is the series-axis label size. v1 is a margin scaled from method_15() by chart
            // height with integer division: 100 at height 400 gives 100*400/4000 = 10.
            Size size1 = AxisIntervalMath.smethod_47(cc, chart.method_11(), chart.method_11().arrayList_1, plotArea);
            int v1 = chart.method_11().method_15().__n26fd5676a140018e1a577d13() * chart.method_34().Height/4000;

            // Reserves room for series-axis labels. Skipped when plotArea is empty, when
            // method_11()'s __nf149f6336600b217808ac1f1() is HashKind.Value3, or when its
            // __n2862fb3fb6b653ee25353f44() is false.
            if (!DrawingUtilities.IsRectangleEmpty(plotArea) && chart.method_11().__nf149f6336600b217808ac1f1() != HashKind.Value3 &&
                chart.method_11().__n2862fb3fb6b653ee25353f44())
            {
                // size2 is the series-axis title size. It is subtracted from the bottom space in
                // the level case and added to the sideways need in the sloped case.
                Size size2 = new Size(0, 0);
                if (chart.method_11().__n2862fb3fb6b653ee25353f44())
                    size2 = chart.method_11().method_16().method_0().rectangle_1.Size;
                if (!b)
                {
                    // Without b, room is checked against the two inner corners. lowerIndex picks
                    // the corner with the larger Y, which is lower on screen. slope spreads their
                    // Y gap over the point count: corners at Y 160 and 140 with 10 points give 2.
                    PointF[] pointF1 = ComputeInnerCorners(chart);
                    int lowerIndex = pointF1[0].Y < pointF1[1].Y ? 1 : 0;
                    float slope = (float)Math.Abs((pointF1[1].Y - pointF1[0].Y) / totalPointsCount);
                    int requiredHeight = size1.Height + v1;
                    // Only positive tilt reserves room here; with zero or negative tilt these
                    // labels get none in this block.
                    if (chart.__n5668df047f31638b7bcb1bb2() > 0)
                    {
                        // Level corners: the labels need requiredHeight between the corner Y and
                        // plotArea's bottom less the title height. With bottom 390, title 20 and
                        // corner Y 340, the space is 30; a requiredHeight of 45 changes the height
                        // by 15.
                        if (pointF1[0].Y == pointF1[1].Y)
                        {
                            if (plotArea.Bottom - size2.Height - (int)pointF1[0].Y < requiredHeight)
                            {
                                if (!chart.method_8().__n5e790ab423e3620499f86daa() && chart.__nfe0b6227775db3557e59a380())
                                    plotArea.Height += requiredHeight - (plotArea.Bottom - size2.Height - (int)pointF1[0].Y);
                                else
                                    plotArea.Height -= requiredHeight - (plotArea.Bottom - size2.Height - (int)pointF1[0].Y);
                            }
                        }
                        else
                        {
                            // Sloped corners: size3 widens by v1 when method_1()'s
                            // __nf149f6336600b217808ac1f1() is not HashKind.Value3.
                            Size size3 = size1;
                            if (chart.method_1().__nf149f6336600b217808ac1f1() != HashKind.Value3)
                               size3.Width += v1;

                            // AAA is the sideways room needed: the title width plus
                            // GetProjectedOffset of the label size. Selectors 0,4,8 check room
                            // right of the corners' mean X, and 3,7 room left of it; BBB is the
                            // shortfall. With Right 590, mean X 560 and AAA 50, BBB is 20. The
                            // mean is the truncated absolute sum halved with integer division.
                            int AAA = size2.Width + GetProjectedOffset(chart, size3);
                            switch (fff3)
                            {
                                case 0:
                                case 4:
                                case 8:
                                    if (plotArea.Right - (int)Math.Abs(pointF1[0].X + pointF1[1].X) / 2 < AAA)
                                    {
                                        int BBB = AAA - (plotArea.Right - (int)Math.Abs(pointF1[0].X + pointF1[1].X) / 2);
                                        if (!chart.method_8().__n5e790ab423e3620499f86daa() && chart.__nfe0b6227775db3557e59a380())
                                            plotArea.Width += BBB;
                                        else
                                            plotArea.Width -= BBB;
                                    }
                                    break;
                                case 3:
                                case 7:
                                    if ((int)Math.Abs(pointF1[0].X + pointF1[1].X) / 2 - plotArea.X < AAA)
                                    {
                                        int BBB = AAA - ((int)Math.Abs(pointF1[0].X + pointF1[1].X) / 2 - plotArea.X);
                                        if (!chart.method_8().__n5e790ab423e3620499f86daa() && chart.__nfe0b6227775db3557e59a380())
                                        {
                                            plotArea.X -= BBB;
                                            plotArea.Width += BBB;
                                        }
                                        else
                                        {
                                            plotArea.X += BBB;
                                            plotArea.Width -= BBB;
                                        }
                                    }
                                    break;
                            }

                            // zzz pushes the lower corner down by slope times the sine of the
                            // tilt: slope 2 at tilt 30 gives 1. The labels then need size1.Height
                            // between that point and plotArea's bottom.
                            float zzz = slope * (float)Math.Sin(chart.__n5668df047f31638b7bcb1bb2() * Math.PI / 180);
                            if ((int)(plotArea.Bottom - pointF1[lowerIndex].Y + zzz) < size1.Height)
                            {
                                //图表区底部部分被挡住,需要调整plotArea
                                if (!chart.method_8().__n5e790ab423e3620499f86daa() && chart.__nfe0b6227775db3557e59a380())
                                    plotArea.Height += size1.Height - ((int)(plotArea.Bottom - pointF1[lowerIndex].Y + zzz));
                                else
                                    plotArea.Height -= size1.Height - ((int)(plotArea.Bottom - pointF1[lowerIndex].Y + zzz));
                            }
                        }
                    }
                }
                else
                {
                    // With b, only the left side is checked: the labels need requiredWidth between
                    // plotArea.X and the anchor's X. When short, the whole requiredWidth is moved,
                    // not only the shortfall.
                    PointF point = ComputeAnchorPoint(chart);
                    int requiredWidth = size1.Width + v1;
                    if ((int)(point.X - plotArea.X) < requiredWidth)
                    {
                        if (!chart.method_8().__n5e790ab423e3620499f86daa() && chart.__nfe0b6227775db3557e59a380())
                        {
                            plotArea.X -= requiredWidth;
                            plotArea.Width += requiredWidth;
                        }
                        else
                        {
                            plotArea.X += requiredWidth;
                            plotArea.Width -= requiredWidth;
                        }
                    }
                }
                // This PlaceLabel passes false rather than b.
                if (chart.method_8().__n5e790ab423e3620499f86daa() || !chart.__nfe0b6227775db3557e59a380())
                {
                    DataLabelPlacer.PlaceLabel(chart, plotArea, false);
                }
            }

            // zzz1 is the value-axis label size. It is also passed to PositionAxisTitle as
            // secondaryLabelSize.
            Size zzz1 = AxisIntervalMath.smethod_21(cc, chart.method_9(), chart.method_7().method_9(0), b);

            if (!DrawingUtilities.IsRectangleEmpty(plotArea) && chart.method_9().__nf149f6336600b217808ac1f1() != HashKind.Value3 &&
                chart.method_9().__n2862fb3fb6b653ee25353f44())
            {
                // smethod_22 receives both axes, the collection and the chart before the anchor
                // point is read.
                SeriesValueHelper.smethod_22(chart.method_9(), chart.method_1(), chart.method_7(), chart);
                if (!b)
                {
                    // Without b, the anchor picks the side. Left of the centre X
                    // (method_13().method_13()), the space from plotArea.X, less the value-axis
                    // title width, must fit zzz1.Width. That need is reduced by
                    // method_4().method_9().Width when the data-label block is shown. Right of
                    // centre, the space to plotArea.Right must fit zzz1.Width.
                    PointF point = ComputeAnchorPoint(chart);
                    if (point.X < chart.method_13().method_13())
                    {
                        int spaceLeft = (int)(point.X - plotArea.X);
                        if (!negativeplot)
                            spaceLeft -= chart.method_9().method_16().method_0().rectangle_1.Size.Width;
                        int requiredWidth = zzz1.Width;
                        if (chart.__n0af72d3f56f39a01b652fd81())
                            requiredWidth -= chart.method_4().method_9().Width;
                        // When short, the full requiredWidth is moved, not only the difference.
                        if (spaceLeft < requiredWidth)
                        {
                            if (!chart.method_8().__n5e790ab423e3620499f86daa() && chart.__nfe0b6227775db3557e59a380())
                            {
                                plotArea.X -= requiredWidth;
                                plotArea.Width += requiredWidth;
                            }
                            else
                            {
                                plotArea.X += requiredWidth;
                                plotArea.Width -= requiredWidth;
                            }
                        }
                    }
                    else if ((int)(plotArea.Right - point.X) < zzz1.Width)
                    {
                        if (!chart.method_8().__n5e790ab423e3620499f86daa() && chart.__nfe0b6227775db3557e59a380())
                            plotArea.Width += zzz1.Width;
                        else
                            plotArea.Width -= zzz1.Width;
                    }
                    // For zero or positive tilt, only selectors 1,2,5,6 reserve bottom room, half
                    // of zzz1.Height with integer division. For negative tilt the top is checked
                    // against point.Y less method_13().method_11(), and the height changes by that
                    // half afterwards even when the top did not move.
                    if (chart.__n5668df047f31638b7bcb1bb2() >= 0)
                    {
                        switch (fff3)
                        {
                            case 1:
                            case 2:
                            case 5:
                            case 6:
                                if (plotArea.Bottom - point.Y < zzz1.Height / 2)
                                {
                                    //图表区底部部分被挡住,需要调整plotArea
                                    if (!chart.method_8().__n5e790ab423e3620499f86daa() && chart.__nfe0b6227775db3557e59a380())
                                        plotArea.Height += zzz1.Height / 2;
                                    else
                                        plotArea.Height -= zzz1.Height / 2;
                                }
                                break;
                        }
                    }
                    else
                    {
                        if (point.Y - chart.method_13().method_11() - plotArea.Y < zzz1.Height / 2)
                        {
                            if (!chart.method_8().__n5e790ab423e3620499f86daa() && chart.__nfe0b6227775db3557e59a380())
                                plotArea.Y -= zzz1.Height / 2;
                            else
                                plotArea.Y += zzz1.Height / 2;
                        }
                        if (!chart.method_8().__n5e790ab423e3620499f86daa() && chart.__nfe0b6227775db3557e59a380())
                            plotArea.Height += zzz1.Height / 2;
                        else
                            plotArea.Height -= zzz1.Height / 2;
                    }
                }
                else
                {
                    // With b, the first outer corner's Y is the reference: the labels need
                    // zzz1.Height between it and plotArea's bottom.
                    PointF[] pointF2 = ComputeOuterCorners(chart);
                    int requiredHeight = zzz1.Height;
                    if (plotArea.Bottom - (int)pointF2[0].Y < requiredHeight)
                    {
                        //图表区底部部分被挡住,需要调整plotArea
                        if (!chart.method_8().__n5e790ab423e3620499f86daa() && chart.__nfe0b6227775db3557e59a380())
                            plotArea.Height += requiredHeight - (plotArea.Bottom - (int)pointF2[0].Y);
                        else
                            plotArea.Height -= requiredHeight - (plotArea.Bottom - (int)pointF2[0].Y);
                    }
                }
                if (chart.method_8().__n5e790ab423e3620499f86daa() || !chart.__nfe0b6227775db3557e59a380())
                {
                    DataLabelPlacer.PlaceLabel(chart, plotArea, b);
                }
            }
            // size4 is the category-axis (method_1) label size, with plotArea passed for both
            // rectangle arguments.
            Size size4 = AxisIntervalMath.smethod_23(cc, chart.method_1(), plotArea, plotArea, totalPointsCount, b, chart.method_7().method_9(0));

            // tmpWidth sums three method_1() values and rounds by adding 0.5 before truncating:
            // 4.3 + 3 + 2 = 9.3 gives 9. When method_7().method_4() is not null, tmpWidth is
            // multiplied by one plus that array's length, so 9 with length 2 becomes 27.
            int tmpWidth = (int)(chart.method_1().method_15().method_1() + chart.method_1().method_24() +
                chart.method_1().method_26() + 0.5);
            if (chart.method_7().method_4() != null)
                tmpWidth += tmpWidth * chart.method_7().method_4().Length;

            // Category-axis room follows the series-axis block with these differences. Outer
            // corners replace inner ones. Zero tilt counts with positive tilt. The title size is
            // used only when method_16().method_2() is true. requiredHeight and the sideways size
            // add tmpWidth. The sideways checks use selectors 1,5 for the left and 2,6 for the
            // right, the pairs whose outer corners are sloped.
            if (!DrawingUtilities.IsRectangleEmpty(plotArea) && chart.method_1().__nf149f6336600b217808ac1f1() != HashKind.Value3 &&
                chart.method_1().__n2862fb3fb6b653ee25353f44())
            {
                Size size2 = new Size(0, 0);
                if (chart.method_1().method_16().method_2())
                    size2 = chart.method_1().method_16().method_0().rectangle_1.Size;
                if (!b)
                {
                    PointF[] pointF1 = ComputeOuterCorners(chart);
                    int lowerIndex = pointF1[0].Y < pointF1[1].Y ? 1 : 0;
                    float slope = (float)Math.Abs(pointF1[1].Y - pointF1[0].Y) / totalPointsCount;
                    int requiredHeight = size4.Height + tmpWidth;
                    if (chart.__n5668df047f31638b7bcb1bb2() >= 0)
                    {
                        if (pointF1[0].Y == pointF1[1].Y)
                        {
                            if (plotArea.Bottom - size2.Height - (int)pointF1[0].Y < requiredHeight)
                            {
                                //图表区底部部分被挡住,需要调整plotArea
                                if (!chart.method_8().__n5e790ab423e3620499f86daa() && chart.__nfe0b6227775db3557e59a380())
                                    plotArea.Height += requiredHeight - (plotArea.Bottom - size2.Height - (int)pointF1[0].Y);
                                else
                                    plotArea.Height -= requiredHeight - (plotArea.Bottom - size2.Height - (int)pointF1[0].Y);
                            }
                        }
                        else
                        {
                            Size size3 = size4;
                            if (chart.method_1().__nf149f6336600b217808ac1f1() != HashKind.Value3)
                            {
                                size3.Width += tmpWidth;
                            }

                            int AAA = size2.Width + GetProjectedOffset(chart, size3);
                            switch (fff3)
                            {
                                case 1:
                                case 5:
                                    if ((int)Math.Abs(pointF1[0].X + pointF1[1].X) / 2 - plotArea.X < AAA)
                                    {
                                        int BBB = AAA - ((int)Math.Abs(pointF1[0].X + pointF1[1].X) / 2 - plotArea.X);
                                        if (!chart.method_8().__n5e790ab423e3620499f86daa() && chart.__nfe0b6227775db3557e59a380())
                                        {
                                            plotArea.X -= BBB;
                                            plotArea.Width += BBB;
                                        }
                                        else
                                        {
                                            plotArea.X += BBB;
                                            plotArea.Width -= BBB;
                                        }
                                    }
                                    break;
                                case 2:
                                case 6:
                                    if (plotArea.Right - (int)Math.Abs(pointF1[0].X + pointF1[1].X) / 2 < AAA)
                                    {
                                        int BBB = AAA - (plotArea.Right - (int)Math.Abs(pointF1[0].X + pointF1[1].X) / 2);
                                        if (!chart.method_8().__n5e790ab423e3620499f86daa() && chart.__nfe0b6227775db3557e59a380())
                                            plotArea.Width += BBB;
                                        else
                                            plotArea.Width -= BBB;
                                    }
                                    break;
                            }

                            float zzz = slope * (float)Math.Sin(chart.__n5668df047f31638b7bcb1bb2() * Math.PI / 180);
                            if ((int)(plotArea.Bottom - pointF1[lowerIndex].Y + zzz) < size4.Height)
                            {
                                //图表区底部部分被挡住,需要调整plotArea
                                if (!chart.method_8().__n5e790ab423e3620499f86daa() && chart.__nfe0b6227775db3557e59a380())
                                    plotArea.Height += size4.Height - (int)(plotArea.Bottom - pointF1[lowerIndex].Y + zzz);
                                else
                                    plotArea.Height -= size4.Height - (int)(plotArea.Bottom - pointF1[lowerIndex].Y + zzz);
                            }
                        }
                    }
                }
                else
                {
                    // With b, the gap from plotArea.X to the anchor must fit the label width plus
                    // tmpWidth; when short, the whole amount is moved.
                    PointF point = ComputeAnchorPoint(chart);
                    int requiredWidth = size4.Width + tmpWidth;
                    if ((int)(point.X - plotArea.X) < requiredWidth)
                    {
                        if (!chart.method_8().__n5e790ab423e3620499f86daa() && chart.__nfe0b6227775db3557e59a380())
                        {
                            plotArea.X -= requiredWidth;
                            plotArea.Width += requiredWidth;
                        }
                        else
                        {
                            plotArea.X += requiredWidth;
                            plotArea.Width -= requiredWidth;
                        }
                    }
                }
                if (chart.method_8().__n5e790ab423e3620499f86daa() || !chart.__nfe0b6227775db3557e59a380())
                {
                    DataLabelPlacer.PlaceLabel(chart, plotArea, b);
                }
            }


            //横坐标的label高度
            if (!DrawingUtilities.IsRectangleEmpty(plotArea) && chart.__n0af72d3f56f39a01b652fd81())
            {
                //整个x坐标的高度
                int axisHeight = DataLabelLayout.smethod_6(cc, chart.method_4(), plotArea);
                // Second pass on the data-label block. smethod_6 is measured again for the changed
                // plotArea, and only growth is applied. Outside the outward case plotArea loses
                // the extra height and the block moves up by it while growing, so its bottom stays
                // put: plot bottom 360, block Y 360 height 30, extra 6 give plot bottom 354, block
                // Y 354 height 36. In the outward case the block's Y follows the grown bottom.
                if (axisHeight > chart.method_4().method_11())
                {
                    int extraHeight = axisHeight - chart.method_4().method_11();
                    chart.method_4().method_12(axisHeight);
                    chart.method_4().rectangle_0.Height += extraHeight;
                    ComputeOuterCorners(chart);
                    if (chart.__n5668df047f31638b7bcb1bb2() <= 0 || b)
                    {
                        if (!chart.method_8().__n5e790ab423e3620499f86daa() && chart.__nfe0b6227775db3557e59a380())
                        {
                            chart.method_4().rectangle_0.Y += extraHeight;
                            plotArea.Height += extraHeight;
                        }
                        else
                        {
                            plotArea.Height -= extraHeight;
                            chart.method_4().rectangle_0.Y -= extraHeight;
                        }
                    }
                    else
                    {
                        // With positive tilt and b false, selectors 1,2,5,6 move the block as
                        // above. Selectors 0,3,4,7,8 change only plotArea's height, by the extra
                        // plus labelSpace, and repeat the method_1() calls made in the first pass.
                        switch (fff3)
                        {
                            case 1:
                            case 2:
                            case 5:
                            case 6:
                                if (!chart.method_8().__n5e790ab423e3620499f86daa() && chart.__nfe0b6227775db3557e59a380())
                                {
                                    chart.method_4().rectangle_0.Y += extraHeight;
                                    plotArea.Height += extraHeight;
                                }
                                else
                                {
                                    plotArea.Height -= extraHeight;
                                    chart.method_4().rectangle_0.Y -= extraHeight;
                                }
                                break;
                            case 0:
                            case 3:
                            case 4:
                            case 7:
                            case 8:
                                if (!chart.method_8().__n5e790ab423e3620499f86daa() && chart.__nfe0b6227775db3557e59a380())
                                    plotArea.Height += extraHeight + labelSpace;
                                else
                                    plotArea.Height -= extraHeight + labelSpace;

                                chart.method_1().imethod_40(HashKind.Value3);
                                chart.method_1().imethod_24(StreamKind.Value2);
                                chart.method_1().imethod_32(StreamKind.Value2);
                                break;
                        }
                    }
                    if (chart.method_8().__n5e790ab423e3620499f86daa() || !chart.__nfe0b6227775db3557e59a380())
                    {
                        DataLabelPlacer.PlaceLabel(chart, plotArea, b);
                    }
                }
            }

            // Value-axis label thinning. labelExtent from smethod_55 is compared with
            // availableExtent, the ceiling of method_13().method_7() when b is true and of
            // method_13().method_11() otherwise.
            if (chart.method_9().__n2862fb3fb6b653ee25353f44())
            {
                int labelExtent = SeriesValueHelper.smethod_55(cc, chart.method_9(), b, chart.method_7().method_9(0), plotArea);
                int availableExtent = 0;
                if (b)
                    availableExtent = DrawingUtilities.CeilingToInt(chart.method_13().method_7());
                else
                    availableExtent = DrawingUtilities.CeilingToInt(chart.method_13().method_11());
                // The list is rebuilt only if majorGridlines1 was true, the list has more than 3
                // entries, the labels overflow, and availableExtent is not 0. The four flags read
                // before the first smethod_51 are written back first. This call passes
                // method_7().method_9(0).method_24() where the first call passed the chart kind.
                if (majorGridlines1 && chart.method_9().arrayList_1.Count > 3 && labelExtent > availableExtent && availableExtent != 0)
                {
                    chart.method_9().arrayList_1.Clear();
                    chart.method_9().__n5f802cc5b4453cd25bb8ece4(majorGridlines1);
                    chart.method_9().__n4a9cd94435ae904fbc068896(minorGridlines1);
                    chart.method_9().__nb8595e731ebc80ce845abd0c(majorGridlines2);
                    chart.method_9().__n1e153e1b058fbdfc188f398b(minorGridlines2);
                    SeriesValueHelper.smethod_51(cc, chart.method_9(), rangeEnd, rangeStart, hasRange, chart.method_9().arrayList_1, chart.method_7().method_9(0).method_24(), plotArea, b, chart.method_7().method_9(0));
                }
            }
            // In the outward case, except for kinds const_45 and const_48, the two rectangles
            // swap. method_8().rectangle_1 receives the grown plotArea, and plotArea returns to
            // the rectangle stored after the override, which title positioning then uses.
            if (!chart.method_8().__n5e790ab423e3620499f86daa() && chart.__nfe0b6227775db3557e59a380() && chart.__n991d20d00bd0d38a1b51956d() != ChartKind.const_45 && chart.__n991d20d00bd0d38a1b51956d() != ChartKind.const_48)
            {
                Rectangle rectangle1 = new Rectangle(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height);
                plotArea = new Rectangle(chart.method_8().rectangle_1.X, chart.method_8().rectangle_1.Y, chart.method_8().rectangle_1.Width, chart.method_8().rectangle_1.Height);
                chart.method_8().rectangle_1 = new Rectangle(rectangle1.X, rectangle1.Y, rectangle1.Width, rectangle1.Height);
            }

            // Titles are positioned only after all label room is settled. zzz1 and size4 are
            // passed so each title clears its axis's labels.
            if (chart.method_1().method_16().method_2() && chart.method_1().__n2862fb3fb6b653ee25353f44())
            {
                PositionAxisTitle(chart.method_1(), plotArea, b, zzz1, size4, tmpWidth);
            }

            if (chart.method_9().method_16().method_2() && chart.method_9().__n2862fb3fb6b653ee25353f44())
            {
                PositionAxisTitle(chart.method_9(), plotArea, b, zzz1, size4, tmpWidth);
            }

            if (chart.method_11().method_16().method_2() && chart.method_11().__n2862fb3fb6b653ee25353f44())
            {
                // size2 is size1 widened by v1 unless method_11()'s __nf149f6336600b217808ac1f1()
                // is HashKind.Value3.
                Size size2 = size1;
                if (chart.method_11().__nf149f6336600b217808ac1f1() != HashKind.Value3)
                    size2.Width += v1;

                // Level inner corners with non-negative tilt centre the title on their mean X.
                // Sloped corners put it left (selectors 3,7) or right (0,4,8) of the mean X by
                // GetProjectedOffset, at the mean Y. Level corners with negative tilt leave the
                // title where LayoutSeriesAxisTitle set it.
                PointF[] pointF1 = ComputeInnerCorners(chart);
                if (pointF1[0].Y == pointF1[1].Y)
                {
                    if (chart.__n5668df047f31638b7bcb1bb2() >= 0)
                        chart.method_11().method_16().method_0().rectangle_1.X = (int)((pointF1[0].X + pointF1[1].X) / 2 - chart.method_11().method_16().method_0().rectangle_1.Width / 2);
                }
                else
                {
                    switch (fff3)
                    {
                        case 3:
                        case 7:
                            chart.method_11().method_16().method_0().rectangle_1.X = (int)(Math.Abs(pointF1[0].X + pointF1[1].X) / 2 - chart.method_11().method_16().method_0().rectangle_1.Width - GetProjectedOffset(chart, size2));
                            break;
                        case 0:
                        case 4:
                        case 8:
                            chart.method_11().method_16().method_0().rectangle_1.X = (int)(Math.Abs(pointF1[0].X + pointF1[1].X) / 2 + GetProjectedOffset(chart, size2));
                            break;
                    }

                    chart.method_11().method_16().method_0().rectangle_1.Y = (int)(Math.Abs(pointF1[0].Y + pointF1[1].Y) / 2);
                }
            }

            // Final placement of the data-label block for positive tilt with b false, selectors
            // 0,3,4,7,8. It starts at whichever of the first two outer corners has the smaller X,
            // at that corner's Y, and spans their X distance; its Height stays as set above.
            // Corners (140,160) and (240,160) give X 140, Y 160 and width 100.
            if (chart.__n0af72d3f56f39a01b652fd81() && !b)
            {
                PointF[] pointF = ComputeOuterCorners(chart);
                if (chart.__n5668df047f31638b7bcb1bb2() > 0)
                {
                    switch (fff3)
                    {
                        case 0:
                        case 3:
                        case 4:
                        case 7:
                        case 8:
                            int leftIndex = (pointF[0].X < pointF[1].X) ? 0 : 1;
                            chart.method_4().rectangle_0.X = (int)pointF[leftIndex].X;
                            chart.method_4().rectangle_0.Y = (int)pointF[leftIndex].Y;
                            chart.method_4().rectangle_0.Width = (int)Math.Abs(pointF[1].X - pointF[0].X);
                            break;
                    }

                }
            }
            return;

        }
    }
    //渲染
    internal static void RenderPlotElements(ChartArea chart)
    {
        // Layout runs again on every render. If validation throws ArgumentException, rendering
        // stops before anything is drawn.
        LayoutPlotElements(chart);

        IGraphicsCanvas chartspace = chart.__n0961b355f556faa2ab4820cc();
        // The current hint is saved so that each antialiasing switch below can restore it.
        TextRenderingHint textRenderingHint = chart.__n0961b355f556faa2ab4820cc().GetTextRenderingHint();
        chart.method_7();

        // The same guard as in LayoutPlotElements: with no series or a zero smethod_34 result,
        // nothing is drawn.
        if (chart.method_7().Count != 0 && SeriesValueHelper.smethod_34(chart.method_7().method_19()) != 0)
        {
            bool b = SeriesValueHelper.smethod_12(chart.__n991d20d00bd0d38a1b51956d());
            // This b1 is method_8().method_21(), not the legend flag used in layout. When it is
            // true, per-kind series drawing is skipped and DrawAxisTitle returns early.
            bool b1 = chart.method_8().method_21();
            int totalPointsCount = chart.method_7().method_11();
            // chartWidth comes from the span starting at method_13().method_3() with length
            // method_13().method_7(), and only the const_9 group uses it. num7 uses the span
            // starting at method_5() less method_11() with length method_11(). smethod_21 then
            // runs for method_1() over the same two spans in the opposite order.
            float chartWidth = SeriesValueHelper.smethod_20(chart.method_9(), (int)chart.method_13().method_3(),
                (int)chart.method_13().method_7(), b);
            double num6 = chart.method_9().__n34036adb21b951d433af1965();
            float num7 = SeriesValueHelper.smethod_20(chart.method_9(), (int)(chart.method_13().method_5() -
                chart.method_13().method_11()), (int)chart.method_13().method_11(), b);
            SeriesValueHelper.smethod_21(chart.method_1(), (int)(chart.method_13().method_5() - chart.method_13().method_11()), (int)chart.method_13().method_11(), b, chart.method_7());
            SeriesValueHelper.smethod_21(chart.method_1(), (int)chart.method_13().method_3(), (int)chart.method_13().method_7(), b, chart.method_7());
            // insideRect is read after method_8().method_25() and goes to the axis drawing calls.
            chart.method_8().method_25();
            Rectangle insideRect = chart.method_8().rectangle_0;
            // Called before the per-kind series calls below.
            DataLabelPlacer.DrawThreeDimensionalBar(chartspace, chart, b);
            ChartSeries abstractPointGroup = (ChartSeries)chart.method_7().method_20()[0];
            if (!b1)
            {
                // Dispatch by chart kind; kinds not listed draw no series here. const_4 and
                // const_5 share DrawStackedRibbons and differ only in its last argument. const_45
                // and const_48 go to ChartPointRenderer.smethod_2, matching their separate legend
                // path.
                switch (chart.__n991d20d00bd0d38a1b51956d())
                {
                    case ChartKind.const_3:
                        ChartSeriesRenderer2.DrawClusteredBars(chartspace, chart, num7, num6, totalPointsCount);
                        break;
                    case ChartKind.const_4:
                        ChartSeriesRenderer2.DrawStackedRibbons(chartspace, chart, num7, num6, totalPointsCount, false);
                        break;
                    case ChartKind.const_5:
                        ChartSeriesRenderer2.DrawStackedRibbons(chartspace, chart, num7, num6, totalPointsCount, true);
                        break;
                    case ChartKind.const_43:
                        BarLayout.PlaceBarLabels(chartspace, chart, num7, num6, totalPointsCount);
                        break;
                    case ChartKind.const_45:
                    case ChartKind.const_48:
                        ChartPointRenderer.smethod_2(chartspace, chart);
                        break;
                    case ChartKind.const_18:
                    case ChartKind.const_21:
                    case ChartKind.const_28:
                    case ChartKind.const_50:
                        BarLayout.DrawClusteredBars(chartspace, chart, num7, num6, totalPointsCount);
                        break;
                    case ChartKind.const_19:
                    case ChartKind.const_22:
                    case ChartKind.const_29:
                    case ChartKind.const_51:
                        BarLayout.DrawVerticalLines(chartspace, chart, num6, totalPointsCount);
                        break;
                    case ChartKind.const_20:
                    case ChartKind.const_23:
                    case ChartKind.const_30:
                    case ChartKind.const_52:
                        BarLayout.DrawPercentLines(chartspace, chart, num6, totalPointsCount);
                        break;
                    case ChartKind.const_34:
                    case ChartKind.const_17:
                    case ChartKind.const_27:
                    case ChartKind.const_56:
                        BarLayout.PlaceRadialLabels(chartspace, chart, num7, num6, totalPointsCount);
                        break;
                    case ChartKind.const_9:
                    case ChartKind.const_24:
                    case ChartKind.const_31:
                    case ChartKind.const_53:
                        ChartLayout.LayoutColumnSeries(chartspace, chart, chartWidth, num6, totalPointsCount);
                        break;
                    case ChartKind.const_10:
                    case ChartKind.const_25:
                    case ChartKind.const_32:
                    case ChartKind.const_54:
                        ChartLayout.LayoutLineSeries(chartspace, chart, num6, totalPointsCount);
                        break;
                    case ChartKind.const_11:
                    case ChartKind.const_26:
                    case ChartKind.const_33:
                    case ChartKind.const_55:
                        ChartLayout.LayoutPercentLineSeries(chartspace, chart, num6, totalPointsCount);
                        break;
                }
            }

            // Antialiased text is turned on for axis labels only when
            // method_3().method_2().method_4() and method_8().method_2().method_4() are both true,
            // and the same test restores the saved hint afterwards.
            if (chart.method_3().method_2().method_4() && chart.method_8().method_2().method_4())
                chart.__n0961b355f556faa2ab4820cc().SetTextRenderingHint(TextRenderingHint.AntiAlias);
            // With b the value axis uses smethod_55 with insideRect and the category axis uses
            // smethod_57. Otherwise they use smethod_48 and smethod_51, and smethod_51 always
            // receives false in that branch.
            if (chart.method_9().__n2862fb3fb6b653ee25353f44())
            {
                if (b)
                    AxisIntervalMath.smethod_55(chartspace, chart.method_9(), insideRect);
                else
                    AxisIntervalMath.smethod_48(chartspace, chart.method_9());
            }
            if (chart.method_1().__n2862fb3fb6b653ee25353f44())
            {
                if (b)
                {
                    AxisIntervalMath.smethod_57(chartspace, chart.method_1(), totalPointsCount, insideRect);
                }
                else
                {
                    AxisIntervalMath.smethod_51(chartspace, chart.method_1(), totalPointsCount, insideRect, b);
                }
            }
            // The series axis is drawn the same way whatever b is.
            if (chart.method_11().__n2862fb3fb6b653ee25353f44())
                AxisIntervalMath.smethod_61(chartspace, chart.method_11());
            if (chart.method_3().method_2().method_4() && chart.method_8().method_2().method_4())
                chart.__n0961b355f556faa2ab4820cc().SetTextRenderingHint(textRenderingHint);
            // Axis titles are drawn after the axis labels and before the chart title, the
            // data-label block and the legend.
            if (chart.method_9().method_16().method_2() && chart.method_9().__n2862fb3fb6b653ee25353f44())
            {
                DrawAxisTitle(chart, chartspace, chart.method_9());
            }
            if (chart.method_1().method_16().method_2() && chart.method_1().__n2862fb3fb6b653ee25353f44())
                DrawAxisTitle(chart, chartspace, chart.method_1());
            if (chart.method_11().method_16().method_2() && chart.method_11().__n2862fb3fb6b653ee25353f44())
                DrawAxisTitle(chart, chartspace, chart.method_11());
            if (chart.method_12().method_2())
                chart.method_12().method_3();
            // The block is drawn at the X, Y and width that layout left in method_4().rectangle_0.
            if (chart.__n0af72d3f56f39a01b652fd81())
                DataLabelLayout.smethod_0(chartspace, chart.method_4(), chart.method_4().rectangle_0.X, chart.method_4().rectangle_0.Y, chart.method_4().rectangle_0.Width, b);
            if (chart.__n4291443b4e9998a98e76daf0())
            {

                // The legend gets its own antialiasing test, on
                // method_6().method_0().method_2().method_4(), and the saved hint is restored
                // afterwards.
                if (chart.method_3().method_2().method_4() && chart.method_6().method_0().method_2().method_4())
                    chart.__n0961b355f556faa2ab4820cc().SetTextRenderingHint(TextRenderingHint.AntiAlias);
                // This choice mirrors layout: charts that used smethod_19 for layout are drawn
                // with smethod_24, and those that used smethod_18 are drawn with smethod_9,
                // through the stored method_6().bool_0.
                if (chart.__n991d20d00bd0d38a1b51956d() != ChartKind.const_48 && chart.__n991d20d00bd0d38a1b51956d() != ChartKind.const_45 && !chart.method_6().bool_0)
                    LegendRenderer.smethod_24(chartspace, chart.method_6(), b, abstractPointGroup);
                else
                    LegendRenderer.smethod_9(chartspace, chart.method_6(), abstractPointGroup);
                if (chart.method_3().method_2().method_4() && chart.method_6().method_0().method_2().method_4())
                    chart.__n0961b355f556faa2ab4820cc().SetTextRenderingHint(textRenderingHint);
            }

        }
    }
    /// <summary>
    /// Applies only to kinds const_45 and const_48. Series whose method_13() is true get
    /// imethod_25(true). The chart gets __n8c4b0a32292e1fbccb08afbd(false), and both axes get
    /// __n66f9aa37dcbc3d4e340961a0(false), an empty title string, and FontWeight2.Value0 through
    /// method_13() and method_14(). These chart and axis calls sit inside the series loop, so they
    /// repeat once per series with the same effect.
    /// </summary>
    private static void ApplyPieDefaults(ChartArea chart)
    {
        ChartKind chartType = chart.__n991d20d00bd0d38a1b51956d();
        if (chartType == ChartKind.const_45 || chartType == ChartKind.const_48)
        {
            foreach (ChartSeries i in chart.method_7())
            {
                if (i.method_13())
                    i.imethod_25(true);
                chart.__n8c4b0a32292e1fbccb08afbd(false);
                chart.method_1().__n66f9aa37dcbc3d4e340961a0(false);
                chart.method_1().method_16().imethod_4("");
                chart.method_9().__n66f9aa37dcbc3d4e340961a0(false);
                chart.method_9().method_16().imethod_4("");
                chart.method_1().method_13().imethod_4(FontWeight2.Value0);
                chart.method_1().method_14().imethod_4(FontWeight2.Value0);
                chart.method_9().method_13().imethod_4(FontWeight2.Value0);
                chart.method_9().method_14().imethod_4(FontWeight2.Value0);
            }
            // The tilt is clamped to 1..90: 0 becomes 1 and 120 becomes 90.
            if (chart.__n5668df047f31638b7bcb1bb2() < 1)
                chart.__naacca3427c65e4801a644890(1);
            if (chart.__n5668df047f31638b7bcb1bb2() > 90)
                chart.__naacca3427c65e4801a644890(90);
        }
    }

    //横轴范围
    internal static PointF[] ComputeOuterCorners(ChartArea chart)
    {
        // Builds four corners of a tilted box around the centre pt31, taken from
        // method_13().method_13() and method_13().method_5(). The X span nn221 + nn773 is centred
        // on pt31.X and the Y span nn774 on pt31.Y.
        PointF pt31 = new PointF(chart.method_13().method_13(), chart.method_13().method_5());
        // Folds the rotation into 0..45: 60 becomes 30, and 135 gives 45, which stays 45.
        int angle = chart.__n9ddb966ab2d989ea7044e527() % 90;
        if (angle >= 45)
            angle = 90 - angle;
        float nn221 = 0;
        float nn772 = 0;
        int fff3 = chart.__n9ddb966ab2d989ea7044e527() / 45;
        switch (fff3)                              //按照x坐标的旋转角度排序
        {
            case 0://0
            case 3://135
            case 4://180
            case 7://315
            case 8://360
                // nn221 is the length along X and nn772 the depth; the two are swapped for
                // selectors 1,2,5,6.
                nn221 = chart.method_13().method_7();
                nn772 = chart.method_13().method_9();
                break;
            case 1://45
            case 2://90
            case 5://225
            case 6://270
            default:
                nn221 = chart.method_13().method_9();
                nn772 = chart.method_13().method_7();
                break;
        }
        // nn773 is the depth times the sine of the folded angle, the sideways shift of the far
        // edge. nn774 is the depth times the sine of the tilt, its vertical shift.
        float nn773 = nn772 * (float)Math.Sin(angle * Math.PI / 180);
        float nn774 = nn772 * (float)Math.Sin(chart.__n5668df047f31638b7bcb1bb2() * Math.PI / 180);
        PointF[] zbgdx = new PointF[4];
        PointF[] x = new PointF[4];
        // For selectors 0,3,4,7,8 the first two returned points share a Y. For 1,2,5,6 they differ
        // by nn774 and are equal only at zero tilt, which is how callers tell the level case from
        // the sloped one. Selector 0 example: centre (200,150), nn221 100, nn772 40, rotation 30
        // and tilt 30 give corners (140,160), (240,160), (160,140) and (260,140) in that order. A
        // selector outside 0..8 leaves all four at (0,0).
        switch (fff3)
        {
            case 1:
                zbgdx[0].X = pt31.X - (nn221 + nn773) / 2;
                zbgdx[1].X = zbgdx[0].X + nn773;
                zbgdx[2].X = zbgdx[1].X + nn221;
                zbgdx[3].X = zbgdx[0].X + nn221;
                zbgdx[0].Y = pt31.Y - nn774 / 2;
                zbgdx[1].Y = zbgdx[0].Y + nn774;
                zbgdx[2].Y = zbgdx[1].Y;
                zbgdx[3].Y = zbgdx[0].Y;
                x[0] = zbgdx[0];
                x[1] = zbgdx[1];
                x[2] = zbgdx[3];
                x[3] = zbgdx[2];
                break;
            case 2:
                zbgdx[1].X = pt31.X - (nn221 + nn773) / 2;
                zbgdx[0].X = zbgdx[1].X + nn773;
                zbgdx[2].X = zbgdx[1].X + nn221;
                zbgdx[3].X = zbgdx[0].X + nn221;
                zbgdx[0].Y = pt31.Y - nn774 / 2;
                zbgdx[1].Y = zbgdx[0].Y + nn774;
                zbgdx[2].Y = zbgdx[1].Y;
                zbgdx[3].Y = zbgdx[0].Y;
                x[0] = zbgdx[3];
                x[1] = zbgdx[2];
                x[2] = zbgdx[0];
                x[3] = zbgdx[1];
                break;
            case 3:
                zbgdx[1].X = pt31.X - (nn221 + nn773) / 2;
                zbgdx[0].X = zbgdx[1].X + nn221;
                zbgdx[2].X = zbgdx[1].X + nn773;
                zbgdx[3].X = zbgdx[2].X + nn221;
                zbgdx[0].Y = pt31.Y - nn774 / 2;
                zbgdx[1].Y = zbgdx[0].Y;
                zbgdx[2].Y = zbgdx[1].Y + nn774;
                zbgdx[3].Y = zbgdx[2].Y;
                x[0] = zbgdx[3];
                x[1] = zbgdx[2];
                x[2] = zbgdx[0];
                x[3] = zbgdx[1];
                break;
            case 4:
                zbgdx[0].X = pt31.X + (nn221 + nn773) / 2;
                zbgdx[1].X = zbgdx[0].X - nn221;
                zbgdx[2].X = zbgdx[1].X - nn773;
                zbgdx[3].X = zbgdx[2].X + nn221;
                zbgdx[0].Y = pt31.Y - nn774 / 2;
                zbgdx[1].Y = zbgdx[0].Y;
                zbgdx[2].Y = zbgdx[1].Y + nn774;
                zbgdx[3].Y = zbgdx[2].Y;
                x[0] = zbgdx[3];
                x[1] = zbgdx[2];
                x[2] = zbgdx[0];
                x[3] = zbgdx[1];
                break;
            case 5:
                zbgdx[0].X = pt31.X + (nn221 + nn773) / 2;
                zbgdx[1].X = zbgdx[0].X - nn773;
                zbgdx[2].X = zbgdx[1].X - nn221;
                zbgdx[3].X = zbgdx[0].X - nn221;
                zbgdx[0].Y = pt31.Y + nn774 / 2;
                zbgdx[1].Y = zbgdx[0].Y - nn774;
                zbgdx[2].Y = zbgdx[1].Y;
                zbgdx[3].Y = zbgdx[0].Y;
                x[0] = zbgdx[3];
                x[1] = zbgdx[2];
                x[2] = zbgdx[0];
                x[3] = zbgdx[1];
                break;
            case 6:
                zbgdx[1].X = pt31.X + (nn221 + nn773) / 2;
                zbgdx[0].X = zbgdx[1].X - nn773;
                zbgdx[2].X = zbgdx[1].X - nn221;
                zbgdx[3].X = zbgdx[0].X - nn221;
                zbgdx[0].Y = pt31.Y + nn774 / 2;
                zbgdx[1].Y = zbgdx[0].Y - nn774;
                zbgdx[2].Y = zbgdx[1].Y;
                zbgdx[3].Y = zbgdx[0].Y;
                x[0] = zbgdx[0];
                x[1] = zbgdx[1];
                x[2] = zbgdx[3];
                x[3] = zbgdx[2];
                break;
            case 7:
                zbgdx[1].X = pt31.X + (nn221 + nn773) / 2;
                zbgdx[0].X = zbgdx[1].X - nn221;
                zbgdx[2].X = zbgdx[1].X - nn773;
                zbgdx[3].X = zbgdx[2].X - nn221;
                zbgdx[0].Y = pt31.Y + nn774 / 2;
                zbgdx[1].Y = zbgdx[0].Y;
                zbgdx[2].Y = zbgdx[1].Y - nn774;
                zbgdx[3].Y = zbgdx[2].Y;
                x[0] = zbgdx[0];
                x[1] = zbgdx[1];
                x[2] = zbgdx[3];
                x[3] = zbgdx[2];
                break;
            case 0:
            case 8:
                zbgdx[0].X = pt31.X - (nn221 + nn773) / 2;
                zbgdx[1].X = zbgdx[0].X + nn221;
                zbgdx[2].X = zbgdx[1].X + nn773;
                zbgdx[3].X = zbgdx[0].X + nn773;
                zbgdx[0].Y = pt31.Y + nn774 / 2;
                zbgdx[1].Y = zbgdx[0].Y;
                zbgdx[2].Y = zbgdx[1].Y - nn774;
                zbgdx[3].Y = zbgdx[2].Y;
                x[0] = zbgdx[0];
                x[1] = zbgdx[1];
                x[2] = zbgdx[3];
                x[3] = zbgdx[2];
                break;
        }
        return x;
    }


    //Y轴范围
    internal static PointF[] ComputeInnerCorners(ChartArea chart)
    {
        // Builds the same box as ComputeOuterCorners and returns two points, one depth edge. Its
        // pair is level for selectors 1,2,5,6 and sloped for 0,3,4,7,8, the reverse of the outer
        // corners. That is why series-axis checks use 3,7 and 0,4,8 in their sloped branch. The
        // selector-0 example returns (240,160) and (260,140), and out-of-range selectors give two
        // (0,0) points.
        PointF pt31 = new PointF(chart.method_13().method_13(), chart.method_13().method_5());
        int angle = chart.__n9ddb966ab2d989ea7044e527() % 90;
        if (angle >= 45)
        {
            angle = 90 - angle;
        }
        float nn221 = 0;
        float nn772 = 0;
        int fff3 = chart.__n9ddb966ab2d989ea7044e527() / 45;
        switch (fff3)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                nn221 = chart.method_13().method_7();
                nn772 = chart.method_13().method_9();
                break;
            case 1:
            case 2:
            case 5:
            case 6:
            default:
                nn221 = chart.method_13().method_9();
                nn772 = chart.method_13().method_7();
                break;
        }
        float nn773 = nn772 * (float)Math.Sin(angle * Math.PI / 180);
        float nn774 = nn772 * (float)Math.Sin(chart.__n5668df047f31638b7bcb1bb2() * Math.PI / 180);
        PointF[] zbgdx = new PointF[4];
        PointF[] x = new PointF[2];
        switch (fff3)
        {
            case 1:
                zbgdx[0].X = pt31.X - (nn221 + nn773) / 2;
                zbgdx[1].X = zbgdx[0].X + nn773;
                zbgdx[2].X = zbgdx[1].X + nn221;
                zbgdx[3].X = zbgdx[0].X + nn221;
                zbgdx[0].Y = pt31.Y - nn774 / 2;
                zbgdx[1].Y = zbgdx[0].Y + nn774;
                zbgdx[2].Y = zbgdx[1].Y;
                zbgdx[3].Y = zbgdx[0].Y;
                x[0] = zbgdx[1];
                x[1] = zbgdx[2];
                break;
            case 2:
                zbgdx[1].X = pt31.X - (nn221 + nn773) / 2;
                zbgdx[0].X = zbgdx[1].X + nn773;
                zbgdx[2].X = zbgdx[1].X + nn221;
                zbgdx[3].X = zbgdx[0].X + nn221;
                zbgdx[0].Y = pt31.Y - nn774 / 2;
                zbgdx[1].Y = zbgdx[0].Y + nn774;
                zbgdx[2].Y = zbgdx[1].Y;
                zbgdx[3].Y = zbgdx[0].Y;
                x[0] = zbgdx[1];
                x[1] = zbgdx[2];
                break;
            case 3:
                zbgdx[1].X = pt31.X - (nn221 + nn773) / 2;
                zbgdx[0].X = zbgdx[1].X + nn221;
                zbgdx[2].X = zbgdx[1].X + nn773;
                zbgdx[3].X = zbgdx[2].X + nn221;
                zbgdx[0].Y = pt31.Y - nn774 / 2;
                zbgdx[1].Y = zbgdx[0].Y;
                zbgdx[2].Y = zbgdx[1].Y + nn774;
                zbgdx[3].Y = zbgdx[2].Y;
                x[0] = zbgdx[1];
                x[1] = zbgdx[2];
                break;
            case 4:
                zbgdx[0].X = pt31.X + (nn221 + nn773) / 2;
                zbgdx[1].X = zbgdx[0].X - nn221;
                zbgdx[2].X = zbgdx[1].X - nn773;
                zbgdx[3].X = zbgdx[2].X + nn221;
                zbgdx[0].Y = pt31.Y - nn774 / 2;
                zbgdx[1].Y = zbgdx[0].Y;
                zbgdx[2].Y = zbgdx[1].Y + nn774;
                zbgdx[3].Y = zbgdx[2].Y;
                x[0] = zbgdx[0];
                x[1] = zbgdx[3];
                break;
            case 5:
                zbgdx[0].X = pt31.X + (nn221 + nn773) / 2;
                zbgdx[1].X = zbgdx[0].X - nn773;
                zbgdx[2].X = zbgdx[1].X - nn221;
                zbgdx[3].X = zbgdx[0].X - nn221;
                zbgdx[0].Y = pt31.Y + nn774 / 2;
                zbgdx[1].Y = zbgdx[0].Y - nn774;
                zbgdx[2].Y = zbgdx[1].Y;
                zbgdx[3].Y = zbgdx[0].Y;
                x[0] = zbgdx[0];
                x[1] = zbgdx[3];
                break;
            case 6:
                zbgdx[1].X = pt31.X + (nn221 + nn773) / 2;
                zbgdx[0].X = zbgdx[1].X - nn773;
                zbgdx[2].X = zbgdx[1].X - nn221;
                zbgdx[3].X = zbgdx[0].X - nn221;
                zbgdx[0].Y = pt31.Y + nn774 / 2;
                zbgdx[1].Y = zbgdx[0].Y - nn774;
                zbgdx[2].Y = zbgdx[1].Y;
                zbgdx[3].Y = zbgdx[0].Y;
                x[0] = zbgdx[0];
                x[1] = zbgdx[3];
                break;
            case 7:
                zbgdx[1].X = pt31.X + (nn221 + nn773) / 2;
                zbgdx[0].X = zbgdx[1].X - nn221;
                zbgdx[2].X = zbgdx[1].X - nn773;
                zbgdx[3].X = zbgdx[2].X - nn221;
                zbgdx[0].Y = pt31.Y + nn774 / 2;
                zbgdx[1].Y = zbgdx[0].Y;
                zbgdx[2].Y = zbgdx[1].Y - nn774;
                zbgdx[3].Y = zbgdx[2].Y;
                x[0] = zbgdx[0];
                x[1] = zbgdx[3];
                break;
            case 0:
            case 8:
                zbgdx[0].X = pt31.X - (nn221 + nn773) / 2;
                zbgdx[1].X = zbgdx[0].X + nn221;
                zbgdx[2].X = zbgdx[1].X + nn773;
                zbgdx[3].X = zbgdx[0].X + nn773;
                zbgdx[0].Y = pt31.Y + nn774 / 2;
                zbgdx[1].Y = zbgdx[0].Y;
                zbgdx[2].Y = zbgdx[1].Y - nn774;
                zbgdx[3].Y = zbgdx[2].Y;
                x[0] = zbgdx[1];
                x[1] = zbgdx[2];
                break;
        }
        return x;
    }

    internal static PointF ComputeAnchorPoint(ChartArea chart)
    {
        // Returns one corner of the same box, chosen per selector: for selector 0 it is the first
        // outer corner, (140,160) in the example. Out-of-range selectors give PointF.Empty.
        // Callers compare its X with the centre X, method_13().method_13(), to choose the side for
        // an axis's labels and title.
        PointF pt31 = new PointF(chart.method_13().method_13(), chart.method_13().method_5());
        int angle = chart.__n9ddb966ab2d989ea7044e527() % 90;
        if (angle >= 45)
        {
            angle = 90 - angle;
        }
        float nn221 = 0;
        float nn772 = 0;
        int fff3 = chart.__n9ddb966ab2d989ea7044e527() / 45;
        switch (fff3)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                nn221 = chart.method_13().method_7();
                nn772 = chart.method_13().method_9();
                break;
            case 1:
            case 2:
            case 5:
            case 6:
            default:
                nn221 = chart.method_13().method_9();
                nn772 = chart.method_13().method_7();
                break;
        }
        float nn773 = nn772 * (float)Math.Sin(angle * Math.PI / 180);
        float nn774 = nn772 * (float)Math.Sin(chart.__n5668df047f31638b7bcb1bb2() * Math.PI / 180);
        PointF[] zbgdx = new PointF[4];
        PointF x = PointF.Empty;
        switch (fff3)
        {
            case 1:
                zbgdx[0].X = pt31.X - (nn221 + nn773) / 2;
                zbgdx[1].X = zbgdx[0].X + nn773;
                zbgdx[2].X = zbgdx[1].X + nn221;
                zbgdx[3].X = zbgdx[0].X + nn221;
                zbgdx[0].Y = pt31.Y - nn774 / 2;
                zbgdx[1].Y = zbgdx[0].Y + nn774;
                zbgdx[2].Y = zbgdx[1].Y;
                zbgdx[3].Y = zbgdx[0].Y;
                x = zbgdx[2];
                break;
            case 2:
                zbgdx[1].X = pt31.X - (nn221 + nn773) / 2;
                zbgdx[0].X = zbgdx[1].X + nn773;
                zbgdx[2].X = zbgdx[1].X + nn221;
                zbgdx[3].X = zbgdx[0].X + nn221;
                zbgdx[0].Y = pt31.Y - nn774 / 2;
                zbgdx[1].Y = zbgdx[0].Y + nn774;
                zbgdx[2].Y = zbgdx[1].Y;
                zbgdx[3].Y = zbgdx[0].Y;
                x = zbgdx[1];
                break;
            case 3:
                zbgdx[1].X = pt31.X - (nn221 + nn773) / 2;
                zbgdx[0].X = zbgdx[1].X + nn221;
                zbgdx[2].X = zbgdx[1].X + nn773;
                zbgdx[3].X = zbgdx[2].X + nn221;
                zbgdx[0].Y = pt31.Y - nn774 / 2;
                zbgdx[1].Y = zbgdx[0].Y;
                zbgdx[2].Y = zbgdx[1].Y + nn774;
                zbgdx[3].Y = zbgdx[2].Y;
                x = zbgdx[3];
                break;
            case 4:
                zbgdx[0].X = pt31.X + (nn221 + nn773) / 2;
                zbgdx[1].X = zbgdx[0].X - nn221;
                zbgdx[2].X = zbgdx[1].X - nn773;
                zbgdx[3].X = zbgdx[2].X + nn221;
                zbgdx[0].Y = pt31.Y - nn774 / 2;
                zbgdx[1].Y = zbgdx[0].Y;
                zbgdx[2].Y = zbgdx[1].Y + nn774;
                zbgdx[3].Y = zbgdx[2].Y;
                x = zbgdx[2];
                break;
            case 5:
                zbgdx[0].X = pt31.X + (nn221 + nn773) / 2;
                zbgdx[1].X = zbgdx[0].X - nn773;
                zbgdx[2].X = zbgdx[1].X - nn221;
                zbgdx[3].X = zbgdx[0].X - nn221;
                zbgdx[0].Y = pt31.Y + nn774 / 2;
                zbgdx[1].Y = zbgdx[0].Y - nn774;
                zbgdx[2].Y = zbgdx[1].Y;
                zbgdx[3].Y = zbgdx[0].Y;
                x = zbgdx[0];
                break;
            case 6:
                zbgdx[1].X = pt31.X + (nn221 + nn773) / 2;
                zbgdx[0].X = zbgdx[1].X - nn773;
                zbgdx[2].X = zbgdx[1].X - nn221;
                zbgdx[3].X = zbgdx[0].X - nn221;
                zbgdx[0].Y = pt31.Y + nn774 / 2;
                zbgdx[1].Y = zbgdx[0].Y - nn774;
                zbgdx[2].Y = zbgdx[1].Y;
                zbgdx[3].Y = zbgdx[0].Y;
                x = zbgdx[3];
                break;
            case 7:
                zbgdx[1].X = pt31.X + (nn221 + nn773) / 2;
                zbgdx[0].X = zbgdx[1].X - nn221;
                zbgdx[2].X = zbgdx[1].X - nn773;
                zbgdx[3].X = zbgdx[2].X - nn221;
                zbgdx[0].Y = pt31.Y + nn774 / 2;
                zbgdx[1].Y = zbgdx[0].Y;
                zbgdx[2].Y = zbgdx[1].Y - nn774;
                zbgdx[3].Y = zbgdx[2].Y;
                x = zbgdx[1];
                break;
            case 0:
            case 8:
                zbgdx[0].X = pt31.X - (nn221 + nn773) / 2;
                zbgdx[1].X = zbgdx[0].X + nn221;
                zbgdx[2].X = zbgdx[1].X + nn773;
                zbgdx[3].X = zbgdx[0].X + nn773;
                zbgdx[0].Y = pt31.Y + nn774 / 2;
                zbgdx[1].Y = zbgdx[0].Y;
                zbgdx[2].Y = zbgdx[1].Y - nn774;
                zbgdx[3].Y = zbgdx[2].Y;
                x = zbgdx[0];
                break;
        }
        return x;
    }

    private static void DrawAxisTitle(ChartArea chart, IGraphicsCanvas canvas, ChartAxis axis)
    {
        // The same flag that skips per-kind series drawing also skips every axis title.
        if (chart.method_8().method_21())
            return;

        axis.method_16().method_3();
    }
    /// <summary>
    /// Returns extent plus depth times the sine of the folded rotation, with the size's sides
    /// swapped for selectors 1,2,5,6. Size (50,20) at rotation 30 gives 50 + 10 = 60. At rotation
    /// 60 the fold gives 30 and selector 1, so 20 + (int)(50·0.5) = 45.
    /// </summary>
    private static int GetProjectedOffset(ChartArea chart, Size size)
    {
        int Ng = chart.__n9ddb966ab2d989ea7044e527() % 90;
        if (Ng >= 45)
            Ng = 90 - Ng;
        int extent = 0;
        int depth = 0;
        int fff3 = chart.__n9ddb966ab2d989ea7044e527() / 45;
        switch (fff3)                              //按照x坐标的旋转角度排序
        {
            case 0://0
            case 3://135
            case 4://180
            case 7://315
            case 8://360
                extent = size.Width;
                depth = size.Height;
                break;
            case 1://45
            case 2://90
            case 5://225
            case 6://270
            default:
                extent = size.Height;
                depth = size.Width;
                break;
        }
        // The cast truncates: 15·0.5 = 7.5 adds 7.
        int value1 = (int)(depth * Math.Sin(Ng * Math.PI / 180));
        return extent + value1;
    }
    /// <summary>
    /// Measures one axis title, sets its rectangle size and sometimes its position, and trims
    /// plotArea so the title fits. PositionAxisTitle later sets the final position. axisArea is the
    /// snapshot taken before either title, so the left-room test ignores the first title's trim.
    /// This path never grows plotArea, even in the outward case.
    /// </summary>
    private static void LayoutAxisTitle(IGraphicsCanvas canvas, ChartAxis axis, Rectangle axisArea,
                                  ref Rectangle plotArea, bool isBar)
    {

        bool b = isBar;
        Size size0 = Size.Empty;
        ChartArea chart = axis.method_8();
        // An axis whose method_9() is SignalKind.Value1 takes the other branch. b keeps the
        // caller's value for the Y choice further down.
        if (axis.method_9() == SignalKind.Value1)
            isBar = !isBar;
        // && binds tighter than ||, so the first branch covers a valAx axis with
        // TransferMode2.Value3 or a catAx axis with TransferMode2.Value0. In either branch, a
        // value of 89 from __n37dca07f1381834a743e838e() becomes 90 and -1 becomes 0; other values
        // are left alone.
        if (axis.__n22a83572785370652f0b6628() == "valAx" && axis.method_2() == TransferMode2.Value3 || axis.__n22a83572785370652f0b6628() == "catAx" && axis.method_2() == TransferMode2.Value0)
        {
            if (axis.method_16().__n37dca07f1381834a743e838e() == 89)
            {
                ChartLabelFormat title = axis.method_16();
                title.imethod_2(title.__n37dca07f1381834a743e838e() + 1);
            }
            if (axis.method_16().__n37dca07f1381834a743e838e() == -1)
            {
                ChartLabelFormat title = axis.method_16();
                title.imethod_2(title.__n37dca07f1381834a743e838e() - -1);
            }
        }
        else if (axis.method_16().__n37dca07f1381834a743e838e() == 89 || axis.method_16().__n37dca07f1381834a743e838e() == -1)
        {
            ChartLabelFormat title = axis.method_16();
            title.imethod_2(title.__n37dca07f1381834a743e838e() + 1);
        }
        // The title is measured against 80% of plotArea. Left of the centre X, the left edge moves
        // right by the full title width when the anchor is closer than that to axisArea.X. Right
        // of centre, when room is short, the title goes to the right edge, vertically centred, and
        // plotArea narrows. Example: Right 590, anchor X 560, title 40x80, plotArea Y 50 and
        // height 300 put the title at (550,160).
        if (isBar)
        {
            SizeF availableSize = new SizeF(plotArea.Width * 0.8f, plotArea.Height * 0.8f);
            size0 = axis.method_16().method_4(availableSize);
            axis.method_16().method_0().rectangle_1.Size = size0;

            PointF point = ComputeAnchorPoint(chart);
            if (point.X < chart.method_13().method_13())
            {
                if ((int)(point.X - axisArea.X) < size0.Width)
                {
                    plotArea.X += size0.Width;
                    plotArea.Width -= size0.Width;
                }
            }
            else if ((int)(plotArea.Right - point.X) < size0.Width)
            {
                axis.method_16().method_0().rectangle_1.X = plotArea.Right - size0.Width;
                axis.method_16().method_0().rectangle_1.Y = plotArea.Y + (plotArea.Height - size0.Height) / 2;
                plotArea.Width -= size0.Width;

            }
            DataLabelPlacer.PlaceLabel(chart, plotArea, isBar);
            return;
        }
        // Tilt 0: the title is measured against 80% by 70% and placed labelSpace above plotArea's
        // bottom. If the gap between that bottom and the first outer corner's Y is less than the
        // title height plus labelSpace, plotArea loses the shortfall: a gap of 10 and a title of
        // 20 remove 13.
        PointF[] pointF = ComputeOuterCorners(chart);
        if (chart.__n5668df047f31638b7bcb1bb2() == 0)
        {
            SizeF availableSize2 = new SizeF(plotArea.Width * 0.8f, plotArea.Height * 0.7f);
            size0 = axis.method_16().method_4(availableSize2);
            axis.method_16().method_0().rectangle_1.Size = size0;
            axis.method_16().method_0().rectangle_1.Y = plotArea.Bottom - (size0.Height) - labelSpace;
            int bottomSpace = plotArea.Bottom - (int)pointF[0].Y;
            if (bottomSpace < size0.Height + labelSpace)
                plotArea.Height -= size0.Height + labelSpace - bottomSpace;
        }
        else if (chart.__n5668df047f31638b7bcb1bb2() > 0)
        {
            // Positive tilt with level first corners works as above. The title's Y comes from
            // plotArea when the caller's b was true, and from axisArea less 4·labelSpace, 12,
            // otherwise.
            if (pointF[0].Y == pointF[1].Y)
            {
                SizeF availableSize2 = new SizeF(plotArea.Width * 0.8f, plotArea.Height * 0.7f);
                size0 = axis.method_16().method_4(availableSize2);
                axis.method_16().method_0().rectangle_1.Size = size0;
                int bottomSpace = 0;
                if (b) { axis.method_16().method_0().rectangle_1.Y = plotArea.Bottom - (size0.Height) - labelSpace; }
                else { axis.method_16().method_0().rectangle_1.Y = axisArea.Bottom - (size0.Height) - labelSpace * 4; }
                bottomSpace = plotArea.Bottom - (int)pointF[0].Y;
                if (bottomSpace < size0.Height + labelSpace)
                    plotArea.Height -= size0.Height + labelSpace - bottomSpace;
            }
            else
            {
                // Sloped corners measure against only 30% of plotArea. Selectors 1,5 free room
                // left of the corners' mean X and 2,6 room right of it, by the shortfall. The
                // bottom check compares with the title height, but the amount removed also
                // includes labelSpace. With negative tilt only PlaceLabel runs.
                SizeF availableSize2 = new SizeF(plotArea.Width * 0.3f, plotArea.Height * 0.3f);
                size0 = axis.method_16().method_4(availableSize2);
                axis.method_16().method_0().rectangle_1.Size = size0;
                switch (chart.__n9ddb966ab2d989ea7044e527() / 45)
                {
                    case 1:
                    case 5:
                        if ((int)Math.Abs(pointF[0].X + pointF[1].X) / 2 - plotArea.X < size0.Width)
                        {
                            int shift = size0.Width - ((int)Math.Abs(pointF[0].X + pointF[1].X) / 2 - plotArea.X);
                            plotArea.X += shift;
                            plotArea.Width -= shift;
                        }
                        break;
                    case 2:
                    case 6:
                        if (plotArea.Right - (int)Math.Abs(pointF[0].X + pointF[1].X) / 2 < size0.Width)
                        {
                            int shift = (size0.Width) - (plotArea.Right - (int)Math.Abs(pointF[0].X + pointF[1].X) / 2);
                            plotArea.Width -= shift;
                        }
                        break;
                }
                if (plotArea.Bottom - (int)Math.Abs(pointF[0].Y + pointF[1].Y) / 2 < size0.Height)
                    plotArea.Height -= size0.Height + labelSpace - (plotArea.Bottom - (int)Math.Abs(pointF[0].Y + pointF[1].Y) / 2);
            }
        }
        DataLabelPlacer.PlaceLabel(chart, plotArea, isBar);
    }
    /// <summary>
    /// Does for the series axis what the non-isBar path of LayoutAxisTitle does, using the inner
    /// corners with selectors 3,7 for the left and 0,4,8 for the right, and growing plotArea in the
    /// outward case. An empty plotArea returns at once, and negative tilt passes an empty string to
    /// the title's imethod_4. PlaceLabel runs only for positive tilt outside the outward case, not
    /// after the tilt-0 trim.
    /// </summary>
    private static void LayoutSeriesAxisTitle(IGraphicsCanvas canvas, ChartAxis axis, ref Rectangle plotArea)
    {
        if (DrawingUtilities.IsRectangleEmpty(plotArea))
            return;
        Size size = Size.Empty;
        ChartArea chart = axis.method_8();
        PointF[] Points = ComputeInnerCorners(chart);
        if (chart.__n5668df047f31638b7bcb1bb2() == 0)
        {
            SizeF availableSize = new SizeF((float)plotArea.Width * 0.8f, plotArea.Height * 0.7f);
            size = axis.method_16().method_4(availableSize);
            axis.method_16().method_0().rectangle_1.Size = size;
            axis.method_16().method_0().rectangle_1.Y = plotArea.Bottom - size.Height - labelSpace;
            if (!chart.method_8().__n5e790ab423e3620499f86daa() && chart.__nfe0b6227775db3557e59a380())
            {
                int num = plotArea.Bottom - (int)Points[0].Y;
                if (num < size.Height + labelSpace)
                    plotArea.Height += size.Height + labelSpace - num;
            }
            else
            {
                int num = plotArea.Bottom - (int)Points[0].Y;
                if (num < size.Height + labelSpace)
                    plotArea.Height -= size.Height + labelSpace - num;
            }
        }
        else if (chart.__n5668df047f31638b7bcb1bb2() > 0)
        {
            if (Points[0].Y == Points[1].Y)
            {
                SizeF availableSize = new SizeF((float)plotArea.Width * 0.8f, (float)plotArea.Height * 0.7f);
                size = axis.method_16().method_4(availableSize);
                axis.method_16().method_0().rectangle_1.Size = size;
                int num = 0;
                axis.method_16().method_0().rectangle_1.Y = plotArea.Bottom - size.Height - labelSpace;
                if (!chart.method_8().__n5e790ab423e3620499f86daa() && chart.__nfe0b6227775db3557e59a380())
                {
                    num = plotArea.Bottom - (int)Points[0].Y;
                    if (num < size.Height + labelSpace)
                        plotArea.Height += size.Height + labelSpace - num;
                }
                else
                {
                    num = plotArea.Bottom - (int)Points[0].Y;
                    if (num < size.Height + labelSpace)
                        plotArea.Height -= size.Height + labelSpace - num;
                }
            }
            else
            {
                SizeF availableSize = new SizeF((float)plotArea.Width * 0.3f, plotArea.Height * 0.3f);
                size = axis.method_16().method_4(availableSize);
                axis.method_16().method_0().rectangle_1.Size = size;
                switch (chart.__n9ddb966ab2d989ea7044e527() / 45)
                {
                    case 3:
                    case 7:
                        if ((int)Math.Abs(Points[0].X + Points[1].X) / 2 - plotArea.X < size.Width)
                        {
                            int shift = size.Width - ((int)Math.Abs(Points[0].X + Points[1].X) / 2 - plotArea.X);
                            if (!chart.method_8().__n5e790ab423e3620499f86daa() && chart.__nfe0b6227775db3557e59a380())
                            {
                                plotArea.X -= shift;
                                plotArea.Width += shift;
                            }
                            else
                            {
                                plotArea.X += shift;
                                plotArea.Width -= shift;
                            }
                        }
                        break;
                    case 0:
                    case 4:
                    case 8:
                        if (plotArea.Right - (int)Math.Abs(Points[0].X + Points[1].X) / 2 < size.Width)
                        {
                            int shift = (size.Width) - (plotArea.Right - (int)Math.Abs(Points[0].X + Points[1].X) / 2);
                            if (!chart.method_8().__n5e790ab423e3620499f86daa() && chart.__nfe0b6227775db3557e59a380())
                                plotArea.Width += shift;
                            else
                                plotArea.Width -= shift;
                        }
                        break;
                }
                if (plotArea.Bottom - (int)Math.Abs(Points[0].Y + Points[1].Y) / 2 < size.Height)
                {
                    if (!chart.method_8().__n5e790ab423e3620499f86daa() && chart.__nfe0b6227775db3557e59a380())
                    {
                        plotArea.Height += size.Height + labelSpace - (plotArea.Bottom - (int)Math.Abs(Points[0].Y + Points[1].Y) / 2);

                    }
                    else
                    {
                        plotArea.Height -= size.Height + labelSpace - (plotArea.Bottom - (int)Math.Abs(Points[0].Y + Points[1].Y) / 2);
                    }
                }
            }
            if (chart.method_8().__n5e790ab423e3620499f86daa() || !chart.__nfe0b6227775db3557e59a380())
            {
                DataLabelPlacer.PlaceLabel(chart, plotArea, false);
                return;
            }
        }
        else
            axis.method_16().imethod_4("");
    }
    /// <summary>
    /// Sets the final position of a title whose size LayoutAxisTitle already set, using the final
    /// plotArea. size2 is the label block the title must clear. It is secondaryLabelSize for a
    /// SignalKind.Value1 axis, which also flips the branch. Otherwise it is primaryLabelSize
    /// widened by tickWidth unless the axis's __nf149f6336600b217808ac1f1() is HashKind.Value3.
    /// </summary>
    private static void PositionAxisTitle(ChartAxis axis, Rectangle plotArea, bool isBar, Size secondaryLabelSize, Size primaryLabelSize, int tickWidth)
    {
        bool flag = isBar;
        Size size2 = Size.Empty;
        ChartArea chart = axis.method_8();
        if (axis.method_9() == SignalKind.Value1)
        {
            size2 = secondaryLabelSize;
            flag = !isBar;
        }
        else
        {
            size2 = primaryLabelSize;
            if (axis.__nf149f6336600b217808ac1f1() != HashKind.Value3)
                size2.Width += tickWidth;
        }
        // Left of the centre X the title ends at the anchor, also clearing size2.Width unless
        // HashKind.Value3 applies; right of it the title starts there. Y centres the title on
        // point.Y less half of method_13().method_11(). Anchor (100,300), method_11() 200, title
        // 30x60 and size2.Width 40 give (30,170). When the room on the right is smaller than the
        // title width, nothing changes.
        if (flag)
        {
            Size size3 = axis.method_16().method_0().rectangle_1.Size;
            PointF point = ComputeAnchorPoint(chart);
            if (point.X < chart.method_13().method_13())
            {
                axis.method_16().method_0().rectangle_1.X = (axis.__nf149f6336600b217808ac1f1() == HashKind.Value3) ? (int)(point.X - size3.Width) : (int)(point.X - size2.Width - size3.Width);
                axis.method_16().method_0().rectangle_1.Y = (int)(point.Y - chart.method_13().method_11() / 2f - size3.Height / 2);
                return;
            }
            else if ((int)(plotArea.Right - point.X) >= size3.Width)
            {
                axis.method_16().method_0().rectangle_1.X = (axis.__nf149f6336600b217808ac1f1() == HashKind.Value3) ? (int)point.X : (int)(point.X + size2.Width);
                axis.method_16().method_0().rectangle_1.Y = (int)(point.Y - chart.method_13().method_11() / 2f - size3.Height / 2);
                return;
            }
        }
        else
        {
            // Level first corners with non-negative tilt centre the title on their mean X and keep
            // the Y set earlier. Sloped corners put it left of the mean X for rotations 45-89 and
            // 225-269, which are selectors 1 and 5, and right of it otherwise, at the mean Y.
            PointF[] pointF = ComputeOuterCorners(chart);
            if (pointF[0].Y == pointF[1].Y)
            {
                if (chart.__n5668df047f31638b7bcb1bb2() >= 0)
                {
                    axis.method_16().method_0().rectangle_1.X = (int)((pointF[0].X + pointF[1].X) / 2 - axis.method_16().method_0().rectangle_1.Width / 2);
                    return;
                }
            }
            else
            {
                if ((chart.__n9ddb966ab2d989ea7044e527() >= 45 && chart.__n9ddb966ab2d989ea7044e527() < 90) || (chart.__n9ddb966ab2d989ea7044e527() >= 225 && chart.__n9ddb966ab2d989ea7044e527() < 270))
                    axis.method_16().method_0().rectangle_1.X = (int)(Math.Abs(pointF[0].X + pointF[1].X) / 2 - axis.method_16().method_0().rectangle_1.Width - GetProjectedOffset(chart, size2));
                else
                    axis.method_16().method_0().rectangle_1.X = (int)(Math.Abs(pointF[0].X + pointF[1].X) / 2 + GetProjectedOffset(chart, size2));
                axis.method_16().method_0().rectangle_1.Y = (int)(Math.Abs(pointF[0].Y + pointF[1].Y) / 2);
                return;
            }
        }
    }
    /// <summary>
    /// Appends each series' method_10() to method_11().arrayList_1 in series order; the list is not
    /// cleared here. The axis then gets 0 and the series count, a copy of
    /// __n73b00886a9a8b79f17e9b8c8(), and half of __nfa75e3257135c036ce5b58f8() with integer
    /// division, so 5 gives 2.
    /// </summary>
    private static void FillSeriesAxisLabels(ChartArea chart)
    {
        ChartAxis axis = chart.method_11();
        ArrayList arraylist = chart.method_11().arrayList_1;
        IList i2 = chart.method_7().method_20();
        for (int i = 0; i < i2.Count; i++)
        {
            ChartSeries group = (ChartSeries)i2[i];
            arraylist.Add(group.method_10());
        }
        axis.__n678c8b05dddf7d31fe0ad0e7(0);
        axis.__nccd0d9e4384b3c831c66fd5d(i2.Count);
        axis.__n2113c1aa1d58fb222a3b2fa7(axis.__n73b00886a9a8b79f17e9b8c8());
        axis.__n811bd6ee6a3d85ded350dcdb(axis.__nfa75e3257135c036ce5b58f8() / 2);
    }
    /// <summary>
    /// For const_4 and const_5, the kinds RenderPlotElements sends to DrawStackedRibbons, sets
    /// __n8ecd7fe8ed99eed6abc3b5cb to 20 on every layout, replacing any earlier value.
    /// </summary>
    private static void ApplyStackedDefaults(ChartArea chart)
    {
        ChartKind chartType = chart.__n991d20d00bd0d38a1b51956d();
        if (chartType == ChartKind.const_4 || chartType == ChartKind.const_5)
        {
            chart.__n8ecd7fe8ed99eed6abc3b5cb(20);
        }
    }
}
