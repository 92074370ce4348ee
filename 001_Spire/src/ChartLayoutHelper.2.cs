/*
 * Lays out a chart on one shared plot rectangle and stores the resulting positions on the chart
 * model. It checks that series with items exist, splits them into a primary and a secondary group
 * by axis group, and takes the first series of each group as the reference for chart type and
 * orientation. Title, pie or series area, axis titles and legend each narrow the local plot
 * rectangle in turn. Axis bounds and tick labels are then computed and the plot is shrunk further
 * so labels fit. Last, the axis line endpoints are placed from coordinates read back after the
 * final plot is fixed. Each step reads rectangles and flags that earlier steps wrote.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial class ChartLayoutHelper
{
    /// <summary>
    /// Works in one pass. Every placement step reads and narrows the local `plot`, so moving a
    /// block earlier or later changes the space each later element gets.
    /// </summary>
    internal static void LayoutChart(ChartModel2 chart)
    {
        // One render context is fetched here and passed to every measuring and drawing call below.
        RenderContext3 context = chart.__n0b918943df0962bc7a1824c0();
        // Alias for the full series collection. It is still needed at the end for LayoutTicks and
        // RenderSeries, after the two groups have been built from it.
        ChartBuilder allSeries = chart.cxl();
        // With no series, or with series whose largest item count is zero, the method returns
        // before anything is laid out, and chart.cxd is left unchanged.
        if (chart.cxl().Count == 0)
            return;
        if (MaxItemCount(chart.cxl().atjk()) == 0)
            return;

        // SplitSeriesByAxis reports problems as a message string. Any non-empty message stops the
        // layout with an ArgumentException that carries that text.
        string error = SplitSeriesByAxis(chart);
        if (error != "")
            throw new ArgumentException(error);

        // Runs before the grouping loop, so the loop sees any change it makes to a series.
        ApplyChartTypeFormatting(chart);
        // Each series is added to exactly one of the two groups. AxisGroup.Primary goes to
        // `primary`, and every other axis group value goes to `secondary`.
        ChartBuilder primary = new ChartBuilder(chart);
        ChartBuilder secondary = new ChartBuilder(chart);
        foreach (ChartSeries2 series in allSeries)
        {
            if (series.axvd() == AxisGroup.Primary)
                primary.atjd(series);
            else
                secondary.atjd(series);
        }

        // atix and atiy are only ever set to true here, never cleared. That happens when the
        // matching collections on the chart are non-empty.
        if (chart.__ne629fa6598d732768f7c726b().__n5feceb66ffc86f38d952786c().Count > 0)
            chart.cxl().atix = true;
        if (chart.__ne629fa6598d732768f7c726b().__n6b86b273ff34fce19d6b804e().Count > 0)
            chart.cxl().atiy = true;
        // The collection gets two calls per group: first the scatter/bubble test result, then the
        // stacked test result.
        chart.cxl().atjd(IsScatterOrBubble(chart.cxl().__n5feceb66ffc86f38d952786c()));
        chart.cxl().atjf(IsScatterOrBubble(chart.cxl().__n6b86b273ff34fce19d6b804e()));
        chart.cxl().atjd(IsStacked(chart.cxl().__n5feceb66ffc86f38d952786c()));
        chart.cxl().atjf(IsStacked(chart.cxl().__n6b86b273ff34fce19d6b804e()));

        // Radar handling runs only when a radar series exists and the flag read from
        // __nef2d127de37b942baad06145() is false.
        if (!chart.__nef2d127de37b942baad06145().__n19581e27de7ced00ff1ce50b() && HasRadarSeries(chart))
        {
            vdi(chart.__nef2d127de37b942baad06145(), chart.__n4b227777d4dd1fc61c6f884f());
            vdi(chart);
        }

        // avmp is applied once per group here with the collection's atjc/atje values. It is
        // applied again below with cxn()/cxo() and the group's first series, so it needs the first
        // series picked first.
        MathUtil.avmp(chart.cxf(), chart.cxl().atjc(), primary);
        MathUtil.avmp(chart.cxg(), chart.cxl().atje(), secondary);
        // An empty group is represented by a fresh Column series with no data. Later type and
        // orientation checks therefore still have a series to read, and an empty secondary group
        // behaves like a Column group.
        ChartSeries2 primaryFirst = primary.Count > 0 ? primary.atjd(0) : new ChartSeries2(chart, null, ChartType_Chart.Column);
        ChartSeries2 secondaryFirst = new ChartSeries2(chart, null, ChartType_Chart.Column);
        if (secondary.Count > 0)
            secondaryFirst = (ChartSeries2)secondary.__n5feceb66ffc86f38d952786c(0);

        MathUtil.avmp(chart.cxf(), chart.cxn(), primary, primaryFirst);
        MathUtil.avmp(chart.cxg(), chart.cxo(), secondary, secondaryFirst);
        // The bar flags set the orientation of every later step. When a flag is true, the cxf/cxg
        // titles are measured in a tall 20%-wide by 90%-high box and the cxn/cxo titles in a wide
        // box. When it is false, the two boxes swap.
        bool primaryBar = vdl(primaryFirst.__n7902699be42c8a8e46fbbb45());
        bool secondaryBar = vdl(secondaryFirst.__n7902699be42c8a8e46fbbb45());
        WriteChildren(chart, primaryBar, secondaryBar);
        // drawsPie is computed before any space is reserved and stored in cxk().amjq. It also
        // forces the pie branch below, whatever the first series type is.
        bool drawsPie = ShapeDrawer2.tfd(chart);
        chart.cxk().amjq = drawsPie;
        ApplyChartStyle(chart);
        // The plot starts as the chart size less ElementMargin on each side. With a 400x300 chart
        // and a margin of 10, it would be (10, 10, 380, 280).
        Rectangle plot = new Rectangle(ElementMargin, ElementMargin, chart.__n5feceb66ffc86f38d952786c() - ElementMargin * 2, chart.__n6b86b273ff34fce19d6b804e() - ElementMargin * 2);

        // The title may use up to 80% of the plot width and half its height. It is centred on the
        // full chart width, so on a 400-wide chart a 120-wide title gets X = 140. Its height plus
        // ElementSpacing is then removed from the top of the plot.
        if (chart.cxq().bavv())
        {
            SizeF titleArea = new SizeF(plot.Width * 0.8f, plot.Height * 0.5f);
            Size titleSize = TextPainter.MeasureTextSize(context, chart.cxq(), titleArea);
            chart.cxq().bavu().arsm.X = (chart.__n5feceb66ffc86f38d952786c() - titleSize.Width) / 2;
            chart.cxq().bavu().arsm.Y = ElementMargin;
            chart.cxq().bavu().arsm.Size = titleSize;
            plot.Y += titleSize.Height + ElementSpacing;
            plot.Height -= titleSize.Height + ElementSpacing;
        }

        if (chart.__neb1e33e8a81b697b75855af6())
        {
            // The pie path is taken only when the secondary group is empty.
            if (secondary.Count == 0 &&
                (primaryFirst.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Pie ||
                 primaryFirst.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Doughnut ||
                 drawsPie))
            {
                ChartSeries2 pieSeries = primaryFirst;
                // For doughnut types, the loop scans the full collection from index 1. It replaces
                // pieSeries only when a series has strictly more items, so on a tie the earlier
                // series is kept.
                if (primaryFirst.__n8527a891e224136950ff32ca() == ChartType_Chart.Doughnut ||
                    primaryFirst.__n8527a891e224136950ff32ca() == ChartType_Chart.DoughnutExploded)
                {
                    for (int index = 1; index < chart.cxl().Count; index++)
                    {
                        if (chart.cxl().__n5feceb66ffc86f38d952786c(index).__n4fc82b26aecb47d2868c4efb() != null &&
                            pieSeries.axuv() != null &&
                            chart.cxl().__n5feceb66ffc86f38d952786c(index).__n4fc82b26aecb47d2868c4efb().Count > pieSeries.axuv().Count)
                        {
                            pieSeries = chart.cxl().atjd(index);
                        }
                    }
                }
                // Both drawer overloads take `plot` by ref, so the space they use is removed
                // before the axis titles are placed.
                ShapeDrawer2.tfd(context, chart.cxk(), pieSeries, ref plot);
            }
            else
            {
                // WriteChartSeries runs before the non-pie drawer measures the plot.
                WriteChartSeries(chart);
                ShapeDrawer2.tfd(context, chart.cxk(), ref plot);
            }
        }

        // Each axis title block follows the same steps. vdm sets orientation, the title is
        // measured in a box sized from the current plot, and the ref overload of vdi reserves that
        // space. Example: with primaryBar false and a 380x280 plot, this title's box is 342x56.
        if (chart.cxf().pdd().bavv())
        {
            vdm(chart.cxf(), primaryBar);
            SizeF area;
            if (primaryBar)
                area = new SizeF(plot.Width * 0.2f, plot.Height * 0.9f);
            else
                area = new SizeF(plot.Width * 0.9f, plot.Height * 0.2f);
            Size labelSize = TextPainter.MeasureTextSize(context, chart.cxf().pdd(), area);
            // cxf().pck is cleared when exactly one of these holds: cxn's kind is
            // ValueKind.Maximum, or cxn's __n2c624232cdd221771294dfbb() flag is set. Each primary
            // axis title depends on the other axis.
            if ((chart.cxn().__nef2d127de37b942baad06145() == ValueKind.Maximum) != chart.cxn().__n2c624232cdd221771294dfbb())
                chart.cxf().pck = false;
            vdi(chart.cxf(), ref plot, primaryBar, labelSize);
        }

        if (chart.cxn().pdd().bavv())
        {
            vdm(chart.cxn(), primaryBar);
            SizeF area;
            if (primaryBar)
                area = new SizeF(plot.Width * 0.9f, plot.Height * 0.2f);
            else
                area = new SizeF(plot.Width * 0.2f, plot.Height * 0.9f);
            Size labelSize = TextPainter.MeasureTextSize(context, chart.cxn().pdd(), area);
            if ((chart.cxf().__nef2d127de37b942baad06145() == ValueKind.Maximum) != chart.cxf().__n2c624232cdd221771294dfbb())
                chart.cxn().pck = false;
            vdi(chart.cxn(), ref plot, primaryBar, labelSize);
        }

        // Secondary axis titles are placed only when the secondary group has series, so the
        // placeholder series never reserves space.
        if (chart.cxg().pdd().bavv() && secondary.Count > 0)
        {
            vdm(chart.cxg(), secondaryBar);
            SizeF area;
            if (secondaryBar)
                area = new SizeF(plot.Width * 0.2f, plot.Height * 0.9f);
            else
                area = new SizeF(plot.Width * 0.9f, plot.Height * 0.2f);
            Size labelSize = TextPainter.MeasureTextSize(context, chart.cxg().pdd(), area);
            // cxg's pck is the negation of the pck on the primary axis that shares its
            // orientation. That is cxn when the bar flags differ and cxf when they match.
            if (primaryBar != secondaryBar)
                chart.cxg().pck = !chart.cxn().pck;
            else
                chart.cxg().pck = !chart.cxf().pck;
            vdi(chart.cxg(), ref plot, secondaryBar, labelSize);
        }

        if (chart.cxo().pdd().bavv() && secondary.Count > 0)
        {
            vdm(chart.cxo(), secondaryBar);
            SizeF area;
            if (secondaryBar)
                area = new SizeF(plot.Width * 0.9f, plot.Height * 0.2f);
            else
                area = new SizeF(plot.Width * 0.2f, plot.Height * 0.9f);
            Size labelSize = TextPainter.MeasureTextSize(context, chart.cxo().pdd(), area);
            // Same rule for cxo, mirrored: it copies the negated pck of cxf when orientations
            // differ and of cxn when they match.
            if (primaryBar != secondaryBar)
                chart.cxo().pck = !chart.cxf().pck;
            else
                chart.cxo().pck = !chart.cxn().pck;
            vdi(chart.cxo(), ref plot, secondaryBar, labelSize);
        }

        // When this flag is set, the stored plot bounds are rebuilt from the space left over. The
        // plot is moved out by ThirdCounter and scaled. Example: plot (20, 50, 360, 230),
        // ThirdCounter 4, chart width 400 gives X = 16 and width avms(360 × (1 − 8/400)) =
        // avms(352.8).
        if (chart.cxm().__n4fc82b26aecb47d2868c4efb())
        {
            chart.cxe(new Rectangle(plot.X - ThirdCounter, plot.Y - ThirdCounter, MathUtil.avms(plot.Width * (1f - 2f * ThirdCounter / chart.__n5feceb66ffc86f38d952786c())), MathUtil.avms(plot.Height * (1f - 2f * ThirdCounter / chart.__n6b86b273ff34fce19d6b804e()))));
        }
        else
        {
            // Otherwise the plot comes from cxm()'s stored bounds, which are first adjusted here
            // for negative X or Y.
            chart.cxe(chart.cxm().__n2c624232cdd221771294dfbb());
            Rectangle bounds = chart.cxm().__n2c624232cdd221771294dfbb();
            if (bounds.Y < 0)
            {
                BarStyle style = chart.cxm();
                int top = style.__nef2d127de37b942baad06145();
                bounds = chart.cxm().__n2c624232cdd221771294dfbb();
                style.__n6b86b273ff34fce19d6b804e(top + bounds.Y);
                chart.cxm().__n6b86b273ff34fce19d6b804e(0);
            }
            bounds = chart.cxm().__n2c624232cdd221771294dfbb();
            if (bounds.X < 0)
            {
                BarStyle style = chart.cxm();
                int left = style.__n4b227777d4dd1fc61c6f884f();
                bounds = chart.cxm().__n2c624232cdd221771294dfbb();
                style.arsx(left + bounds.X);
                chart.cxm().__nd4735e3a265e16eee03f5971(0);
            }
            // Each extent is clamped so that position plus size does not exceed 4000. Example:
            // 3900 + 300 = 4200, so the position is set to 3700.
            if (chart.cxm().__n4b227777d4dd1fc61c6f884f() + chart.cxm().__ne7f6c011776e8db7cd330b54() > 4000)
                chart.cxm().arsx(4000 - chart.cxm().__ne7f6c011776e8db7cd330b54());
            if (chart.cxm().__nef2d127de37b942baad06145() + chart.cxm().__n7902699be42c8a8e46fbbb45() > 4000)
                chart.cxm().__n6b86b273ff34fce19d6b804e(4000 - chart.cxm().__n7902699be42c8a8e46fbbb45());

            // The stored rectangle is moved in by ThirdCounter at the left and top. Width and
            // height are then cut so the right and bottom edges stay ThirdCounter inside the
            // chart. Example: chart width 400, X 380, width 30 gives width 400 − 4 − 380 = 16.
            plot.X = chart.cxm().artd();
            plot.Y = chart.cxm().arte();
            plot.Width = chart.cxm().artb();
            plot.Height = chart.cxm().artc();
            plot.X += ThirdCounter;
            plot.Y += ThirdCounter;
            if (plot.Right + ThirdCounter > chart.__n5feceb66ffc86f38d952786c())
                plot.Width = chart.__n5feceb66ffc86f38d952786c() - ThirdCounter - plot.X;
            if (plot.Bottom + ThirdCounter > chart.__n6b86b273ff34fce19d6b804e())
                plot.Height = chart.__n6b86b273ff34fce19d6b804e() - ThirdCounter - plot.Y;

            // In this branch the titles do not shrink `plot`. The value overload of vdi only
            // places them against the given rectangle.
            if (chart.cxf().pdd().bavv())
                vdi(chart.cxf(), plot, primaryBar);
            if (chart.cxg().pdd().bavv() && secondary.Count > 0)
                vdi(chart.cxg(), plot, secondaryBar);
            if (chart.cxn().pdd().bavv())
                vdi(chart.cxn(), plot, primaryBar);
            if (chart.cxo().pdd().bavv() && secondary.Count > 0)
                vdi(chart.cxo(), plot, secondaryBar);
        }

        // `outer` freezes the plot as it is before legend and label shrinking. The edge checks
        // further down measure how far the plot has already moved inward from it.
        Rectangle outer = new Rectangle(plot.X, plot.Y, plot.Width, plot.Height);
        chart.cxm().arsm = new Rectangle(plot.X, plot.Y, plot.Width, plot.Height);
        bool labelsHidden = false;

        if (chart.__n624b60c58c9d8bfb6ff1886c())
        {
            ExportRecords(chart);
            // When neither group is bar-oriented and neither label position is NextTo, the cxf/cxg
            // label settings are turned off. labelsHidden then also skips the two
            // ComputeLayoutSize blocks below.
            if (!primaryBar && !secondaryBar &&
                chart.__n4b227777d4dd1fc61c6f884f().__n4e07408562bedb8b60ce05c1() != LabelPosition.NextTo &&
                chart.__nef2d127de37b942baad06145().__n4e07408562bedb8b60ce05c1() != LabelPosition.NextTo)
            {
                chart.cxf().pcj = 0;
                chart.__n4b227777d4dd1fc61c6f884f().__n5feceb66ffc86f38d952786c(FillKind3.None);
                chart.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e(FillKind3.None);
                chart.cxg().pcj = 0;
                chart.__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(FillKind3.None);
                chart.__nef2d127de37b942baad06145().__n6b86b273ff34fce19d6b804e(FillKind3.None);
                labelsHidden = true;
            }
            // The legend width is taken from the left of the plot, and its height plus
            // legendHeight from the bottom. aepg sits under the shrunk plot. Example: plot (10,
            // 40, 380, 250), legend (30, 20), legendHeight 15 gives plot (40, 40, 350, 215) and
            // aepg (40, 255, 350, 35).
            Size legendSize = LegendRenderer.MeasureLegendBounds(context, chart.cxi(), plot);
            chart.cxi().aepl(legendSize);
            int legendHeight = LegendRenderer.CalculateLegendHeight(context, chart.cxi(), plot);
            chart.cxi().__n6b86b273ff34fce19d6b804e(legendHeight);
            int reserved = legendSize.Height + legendHeight;
            plot.X += legendSize.Width;
            plot.Width -= legendSize.Width;
            plot.Height -= reserved;
            chart.cxi().aepg.X = plot.X;
            chart.cxi().aepg.Y = plot.Bottom;
            chart.cxi().aepg.Width = plot.Width;
            chart.cxi().aepg.Height = reserved;
        }

        // Per-group item counts are taken before bounds are computed. ComputeLayoutSize uses them
        // for the category labels.
        int primaryCount = MaxItemCount(primary.atjk());
        int secondaryCount = MaxItemCount(secondary.atjk());
        double firstBound, secondBound;
        // When vdi accepts both groups, the bounds are computed once against the axis from
        // vdl(chart). They are stored on the chart in cxb, cxc, cwz and cxa and reused for the
        // secondary group. Otherwise only the primary series give bounds, for cxn().
        if (vdi(chart, (IList)primary.atjk(), (IList)secondary.atjk()))
        {
            ValueAxis rangeAxis = vdl(chart);
            vdi(primary.atjk(), secondary.atjk(), out firstBound, out secondBound, rangeAxis);
            chart.cxb = firstBound;
            chart.cxc = secondBound;
            chart.cwz = true;
            chart.cxa = rangeAxis;
        }
        else
        {
            GetAxisBounds(primary.atjk(), out firstBound, out secondBound, chart.cxn());
        }

        // These copies keep the bounds for LayoutTicks at the end. Note that vdo and LayoutTicks
        // take the second bound before the first.
        double savedSecond = secondBound;
        double savedFirst = firstBound;
        // These four cxn flags are captured before vdo runs. If the tick labels later have to be
        // rebuilt, they are written back first.
        bool valueFlagA = chart.cxn().__n35135aaa6cc23891b40cb3f3();
        bool valueFlagB = chart.cxn().__n624b60c58c9d8bfb6ff1886c();
        bool valueFlagC = chart.cxn().__n59e19706d51d39f66711c265();
        bool valueFlagD = chart.cxn().__n670671cd97404156226e5079();

        if (!chart.cwz)
        {
            vdo(context, chart.cxn(), secondBound, firstBound, chart.cxn().pci, primaryFirst.__n7902699be42c8a8e46fbbb45(), plot, primaryBar, primaryFirst);
        }
        else
        {
            // With shared bounds, ticks are built on whichever axis cxa refers to. This is an
            // identity check, not a value comparison.
            if (!ReferenceEquals(chart.cxa, chart.cxn()))
                vdo(context, chart.cxo(), secondBound, firstBound, chart.cxo().pci, secondaryFirst.__n7902699be42c8a8e46fbbb45(), plot, secondaryBar, secondary.atjd(0));
            else
                vdo(context, chart.cxn(), secondBound, firstBound, chart.cxn().pci, primaryFirst.__n7902699be42c8a8e46fbbb45(), plot, primaryBar, primaryFirst);

            // When both first series report axvq(), each group's axis is laid out again from its
            // own series' bounds and then passed to vdm.
            if (primaryFirst.axvq() && secondaryFirst.axvq())
            {
                double extraFirst, extraSecond;
                GetAxisBounds(primary.atjk(), out extraFirst, out extraSecond, chart.cxn());
                vdo(context, chart.cxn(), extraSecond, extraFirst, chart.cxn().pci, primaryFirst.__n7902699be42c8a8e46fbbb45(), plot, primaryBar, primaryFirst);
                GetAxisBounds(secondary.atjk(), out extraFirst, out extraSecond, chart.cxo());
                vdo(context, chart.cxo(), extraSecond, extraFirst, chart.cxo().pci, secondaryFirst.__n7902699be42c8a8e46fbbb45(), plot, secondaryBar, secondary.atjd(0));
                vdm(chart.cxn());
                vdm(chart.cxo());
            }
            ValueAxis mainAxis = vdm(chart);
            vdi(mainAxis, chart.cxa);
        }

        // The cxf flags are captured before PopulateChartSeries fills cxf().pci. The scatter retry
        // below and RenderSeries both use them.
        bool categoryFlagA = chart.cxf().__n35135aaa6cc23891b40cb3f3();
        bool categoryFlagB = chart.cxf().__n624b60c58c9d8bfb6ff1886c();
        bool categoryFlagC = chart.cxf().__n59e19706d51d39f66711c265();
        bool categoryFlagD = chart.cxf().__n670671cd97404156226e5079();
        PopulateChartSeries(context, chart.cxf(), chart.cxf().pci, plot, primaryFirst.__n7902699be42c8a8e46fbbb45(), primary, primaryBar);

        // Every shrink step is gated on MathUtil.avmu(plot) being false. Once it returns true, no
        // further label space is taken from the plot.
        if (!MathUtil.avmu(plot) && chart.cxn().__n19581e27de7ced00ff1ce50b() && !primaryFirst.axvq())
        {
            // ApplyChartState runs first. The label area and item size measured next reflect the
            // state it sets, and ShrinkPlotArea then takes that space from `plot`.
            ApplyChartState(chart.cxn(), chart.cxf(), primary, chart);
            Size labelArea = ChartLabelLayout3.MeasureLabelArea(context, chart.cxn(), primaryFirst, primaryBar);
            vdn(chart.cxn(), primaryBar);
            SizeF area;
            if (primaryBar)
                area = new SizeF(plot.Width * 0.9f, plot.Height * 0.2f);
            else
                area = new SizeF(plot.Width * 0.2f, plot.Height * 0.9f);
            Size itemSize = TextPainter.MeasureItemSize(chart, chart.cxn().pcs(), area, outer);
            ShrinkPlotArea(chart, context, chart.cxn(), labelArea, itemSize, ref plot, primaryBar);
        }

        if (!MathUtil.avmu(plot) && !labelsHidden && chart.cxf().__n19581e27de7ced00ff1ce50b() && !primaryFirst.axvq())
        {
            ApplyChartState(chart.cxf(), chart.cxn(), primary, chart);
            Size layoutSize = ChartLabelLayout3.ComputeLayoutSize(context, chart.cxf(), plot, primaryCount, primaryBar, primaryFirst);
            float fontSize = chart.__n4b227777d4dd1fc61c6f884f().__n785f3ec7eb32f30b90cd0fcf().__n5feceb66ffc86f38d952786c().Size;
            // The gap is rounded by adding 0.5 before truncating. Example: 3.2 + 4.0 + 2.1 = 9.3,
            // which gives 9. If atjg() has 2 entries, 9 × 2 is added, so the gap is 27.
            int gap = (int)(chart.cxf().pdc().rdl() + ChartLabelLayout3.ffs(fontSize) + ChartLabelLayout3.fft(fontSize) + 0.5);
            if (chart.cxl().atjg() != null)
                gap += gap * chart.cxl().atjg().Length;
            // For scatter and bubble charts, the measured height of this axis's item text is also
            // added to the gap.
            if (primaryFirst.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Scatter ||
                primaryFirst.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Bubble)
            {
                vdn(chart.cxf(), primaryBar);
                SizeF area;
                if (primaryBar)
                    area = new SizeF(plot.Width * 0.2f, plot.Height * 0.9f);
                else
                    area = new SizeF(plot.Width * 0.9f, plot.Height * 0.2f);
                Size itemSize = TextPainter.MeasureItemSize(chart, chart.cxf().pcs(), area, outer);
                gap += itemSize.Height;
            }
            ShrinkPlotAreaByGap(chart, context, chart.cxf(), layoutSize, gap, ref plot, primaryBar);
        }

        if (secondary.Count > 0)
        {
            double secondaryFirstBound, secondarySecondBound;
            // Shared bounds from the chart are reused. Otherwise the secondary bounds and ticks
            // are built here, after the primary shrinking, so they see the narrower plot.
            if (chart.cwz)
            {
                secondaryFirstBound = chart.cxb;
                secondarySecondBound = chart.cxc;
            }
            else
            {
                GetAxisBounds(secondary.atjk(), out secondaryFirstBound, out secondarySecondBound, chart.cxo());
                vdo(context, chart.cxo(), secondarySecondBound, secondaryFirstBound, chart.cxo().pci, secondaryFirst.__n7902699be42c8a8e46fbbb45(), plot, secondaryBar, secondary.atjd(0));
            }
            // BuildSeriesValues runs on cxo before cxg's series are populated and on cxg after, so
            // each call sees the state its axis has at that point.
            BuildSeriesValues(chart.cxo(), secondary);
            PopulateChartSeries(context, chart.cxg(), chart.cxg().pci, plot, secondaryFirst.__n7902699be42c8a8e46fbbb45(), secondary, secondaryBar);
            BuildSeriesValues(chart.cxg(), secondary);

            if (!MathUtil.avmu(plot) && chart.cxo().__n19581e27de7ced00ff1ce50b() && !secondaryFirst.axvq())
            {
                ApplyChartState(chart.cxo(), chart.cxg(), secondary, chart);
                Size labelArea = ChartLabelLayout3.MeasureLabelArea(context, chart.cxo(), secondaryFirst, secondaryBar);
                vdn(chart.cxo(), secondaryBar);
                SizeF area;
                if (secondaryBar)
                    area = new SizeF(plot.Width * 0.9f, plot.Height * 0.2f);
                else
                    area = new SizeF(plot.Width * 0.2f, plot.Height * 0.9f);
                Size itemSize = TextPainter.MeasureItemSize(chart, chart.cxo().pcs(), area, outer);
                // The secondary axis's pcj is reset to 0 when it equals the pcj of the primary
                // axis it pairs with (cxf or cxn, depending on the bar flags), unless it is 3.
                if (primaryBar != secondaryBar)
                {
                    if (chart.cxo().pcj != 3 && chart.cxo().pcj == chart.cxf().pcj)
                        chart.cxo().pcj = 0;
                }
                else
                {
                    if (chart.cxo().pcj != 3 && chart.cxo().pcj == chart.cxn().pcj)
                        chart.cxo().pcj = 0;
                }
                ShrinkPlotArea(chart, context, chart.cxo(), labelArea, itemSize, ref plot, secondaryBar);
            }

            if (!MathUtil.avmu(plot) && !labelsHidden && chart.cxg().__n19581e27de7ced00ff1ce50b() && !secondaryFirst.axvq())
            {
                ApplyChartState(chart.cxg(), chart.cxo(), secondary, chart);
                Size layoutSize = ChartLabelLayout3.ComputeLayoutSize(context, chart.cxg(), plot, secondaryCount, secondaryBar, secondaryFirst);
                float fontSize = chart.__nef2d127de37b942baad06145().__n785f3ec7eb32f30b90cd0fcf().__n5feceb66ffc86f38d952786c().Size;
                int gap = (int)(chart.cxg().pdc().rdl() + ChartLabelLayout3.ffs(fontSize) + ChartLabelLayout3.fft(fontSize) + 0.5);
                if (secondaryFirst.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Scatter ||
                    secondaryFirst.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Bubble)
                {
                    vdn(chart.cxg(), secondaryBar);
                    SizeF area;
                    if (secondaryBar)
                        area = new SizeF(plot.Width * 0.2f, plot.Height * 0.9f);
                    else
                        area = new SizeF(plot.Width * 0.9f, plot.Height * 0.2f);
                    Size itemSize = TextPainter.MeasureItemSize(chart, chart.cxg().pcs(), area, outer);
                    gap += itemSize.Height;
                }
                // Same pcj rule for cxg, paired with cxn when orientations differ and with cxf
                // when they match.
                if (primaryBar != secondaryBar)
                {
                    if (chart.cxg().pcj != 3 && chart.cxg().pcj == chart.cxn().pcj)
                        chart.cxg().pcj = 0;
                }
                else
                {
                    if (chart.cxg().pcj != 3 && chart.cxg().pcj == chart.cxf().pcj)
                        chart.cxg().pcj = 0;
                }
                ShrinkPlotAreaByGap(chart, context, chart.cxg(), layoutSize, gap, ref plot, secondaryBar);
            }
        }

        // After LayoutChartElements sets pcg and pch, the plot moves in only by what is still
        // missing from its distance to `outer`. Example: gap 2, before 7.6 gives shift (int)5.6 =
        // 5. Truncation can leave up to one pixel less than needed.
        if (!MathUtil.avmu(plot) && chart.cxn().__n19581e27de7ced00ff1ce50b() &&
            chart.cxn().__n6f4b6612125fb3a0daecd279() != ChartKind.None && !primaryFirst.axvq())
        {
            ChartLabelLayout3.LayoutChartElements(context, chart.cxn(), primaryFirst, primaryBar);
            float before = chart.cxn().pcg;
            float after = chart.cxn().pch;
            // For bar orientation, pcg applies at the left and pch at the right. Otherwise pch
            // applies at the top and pcg at the bottom.
            if (primaryBar)
            {
                if (plot.X - outer.X < before)
                {
                    int shift = (int)(before - (plot.X - outer.X));
                    plot.X += shift;
                    plot.Width -= shift;
                }
                if (outer.Right - plot.Right < after)
                {
                    int shift = (int)(after - (outer.Right - plot.Right));
                    plot.Width -= shift;
                }
            }
            else
            {
                if (plot.Y - outer.Y < after)
                {
                    int shift = (int)(after - (plot.Y - outer.Y));
                    plot.Y += shift;
                    plot.Height -= shift;
                }
                if (outer.Bottom - plot.Bottom < before)
                {
                    int shift = (int)(before - (outer.Bottom - plot.Bottom));
                    plot.Height -= shift;
                }
            }
        }

        // The cxf margins run across the cxn ones: vertical when bar-oriented, horizontal
        // otherwise. This block is skipped when both margins are zero.
        if (!MathUtil.avmu(plot) && chart.cxf().__n19581e27de7ced00ff1ce50b() &&
            chart.cxf().__n6f4b6612125fb3a0daecd279() != ChartKind.None && !primaryFirst.axvq() &&
            (chart.cxf().pcg > 0f || chart.cxf().pch > 0f))
        {
            float before = chart.cxf().pcg;
            float after = chart.cxf().pch;
            if (primaryBar)
            {
                if (plot.Y - outer.Y < after)
                {
                    int shift = (int)(after - (plot.Y - outer.Y));
                    plot.Y += shift;
                    plot.Height -= shift;
                }
                if (outer.Bottom - plot.Bottom < before)
                {
                    int shift = (int)(before - (outer.Bottom - plot.Bottom));
                    plot.Height -= shift;
                }
            }
            else
            {
                if (plot.X - outer.X < before)
                {
                    int shift = (int)(before - (plot.X - outer.X));
                    plot.X += shift;
                    plot.Width -= shift;
                }
                if (outer.Right - plot.Right < after)
                {
                    int shift = (int)(after - (outer.Right - plot.Right));
                    plot.Width -= shift;
                }
            }
        }

        if (secondary.Count > 0)
        {
            if (!MathUtil.avmu(plot) && chart.cxo().__n19581e27de7ced00ff1ce50b() &&
                chart.cxo().__n6f4b6612125fb3a0daecd279() != ChartKind.None && !secondaryFirst.axvq())
            {
                // The secondary axes reserve half of pcc or pcd on each side rather than separate
                // before and after margins.
                if (secondaryBar)
                {
                    float half = chart.cxo().pcc / 2f;
                    if (plot.X - outer.X < half)
                    {
                        int shift = (int)(half - (plot.X - outer.X));
                        plot.X += shift;
                        plot.Width -= shift;
                    }
                    if (outer.Right - plot.Right < half)
                    {
                        int shift = (int)(half - (outer.Right - plot.Right));
                        plot.Width -= shift;
                    }
                }
                else
                {
                    float half = chart.cxo().pcd / 2f;
                    if (plot.Y - outer.Y < half)
                    {
                        int shift = (int)(half - (plot.Y - outer.Y));
                        plot.Y += shift;
                        plot.Height -= shift;
                    }
                    if (outer.Bottom - plot.Bottom < half)
                    {
                        int shift = (int)(half - (outer.Bottom - plot.Bottom));
                        plot.Height -= shift;
                    }
                }
            }

            if (!MathUtil.avmu(plot) && chart.cxg().__n19581e27de7ced00ff1ce50b() &&
                chart.cxg().__n6f4b6612125fb3a0daecd279() != ChartKind.None && !secondaryFirst.axvq() &&
                (chart.cxg().pcg > 0f || chart.cxg().pch > 0f))
            {
                if (secondaryBar)
                {
                    float half = chart.cxg().pcd / 2f;
                    if (plot.Y - outer.Y < half)
                    {
                        int shift = (int)(half - (plot.Y - outer.Y));
                        plot.Y += shift;
                        plot.Height -= shift;
                    }
                    if (outer.Bottom - plot.Bottom < half)
                    {
                        int shift = (int)(half - (outer.Bottom - plot.Bottom));
                        plot.Height -= shift;
                    }
                }
                else
                {
                    float half = chart.cxg().pcc / 2f;
                    if (plot.X - outer.X < half)
                    {
                        int shift = (int)(half - (plot.X - outer.X));
                        plot.X += shift;
                        plot.Width -= shift;
                    }
                    if (outer.Right - plot.Right < half)
                    {
                        int shift = (int)(half - (outer.Right - plot.Right));
                        plot.Width -= shift;
                    }
                }
            }
        }

        // The plot is stored on the chart before the final vdi pass, which may still change `plot`
        // through ref. cxm().arsm is then updated to the result.
        chart.cxe(new RectangleF(plot.X, plot.Y, plot.Width, plot.Height));
        if (!MathUtil.avmu(plot))
            vdi(context, chart, primaryFirst, secondaryFirst, ref plot);
        chart.cxm().arsm = new Rectangle(plot.X, plot.Y, plot.Width, plot.Height);
        ShapeDrawer2.tfd(chart.cxk(), plot);
        // Axis titles are positioned against the final plot here, after all shrinking.
        if (chart.cxf().pdd().bavv())
            vdo(chart.cxf(), primaryBar);
        if (chart.cxn().pdd().bavv())
            vdo(chart.cxn(), primaryBar);
        if (chart.cxg().pdd().bavv() && secondary.Count > 0)
            vdo(chart.cxg(), secondaryBar);
        if (chart.cxo().pdd().bavv() && secondary.Count > 0)
            vdo(chart.cxo(), secondaryBar);

        if (!MathUtil.avmu(plot) && chart.cxn().__n19581e27de7ced00ff1ce50b() && !primaryFirst.axvq())
        {
            // The tick labels are rebuilt when the captured flag was set, there are more than 3
            // ticks, and they need more room than the plot offers along the axis. Example: 6
            // labels needing 420 with a width of 300. A zero-size plot skips this.
            int needed = MeasureLabelSize(context, chart.cxn(), primaryBar, primaryFirst, plot);
            int available;
            if (primaryBar)
                available = plot.Width;
            else
                available = plot.Height;
            if (valueFlagA && chart.cxn().pci.Count > 3 && needed > available && available != 0)
            {
                chart.cxn().pci.Clear();
                chart.cxn().__n2c624232cdd221771294dfbb(valueFlagA);
                chart.cxn().__n19581e27de7ced00ff1ce50b(valueFlagB);
                chart.cxn().__n7902699be42c8a8e46fbbb45(valueFlagC);
                chart.cxn().__n7902699be42c8a8e46fbbb45(valueFlagD);
                vdo(context, chart.cxn(), secondBound, firstBound, chart.cxn().pci, primaryFirst.__n7902699be42c8a8e46fbbb45(), plot, primaryBar, primaryFirst);
            }
        }

        // Same retry for cxf, only on scatter charts. Here the measurement is always made with
        // orientation true.
        if (chart.cxm().__n4fc82b26aecb47d2868c4efb() && chart.cxf().__n19581e27de7ced00ff1ce50b() &&
            primaryFirst.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Scatter)
        {
            int needed = MeasureLabelSize(context, chart.cxf(), true, primaryFirst, plot);
            int available;
            if (primaryBar)
                available = plot.Width;
            else
                available = plot.Height;
            if (categoryFlagA && chart.cxf().pci.Count > 3 && needed > available && available != 0)
            {
                chart.cxf().pci.Clear();
                chart.cxf().__n2c624232cdd221771294dfbb(categoryFlagA);
                chart.cxf().__n19581e27de7ced00ff1ce50b(categoryFlagB);
                chart.cxf().__n7902699be42c8a8e46fbbb45(categoryFlagC);
                chart.cxf().__n7902699be42c8a8e46fbbb45(categoryFlagD);
                PopulateChartSeries(context, chart.cxf(), chart.cxf().pci, plot, primaryFirst.__n7902699be42c8a8e46fbbb45(), primary, primaryBar);
            }
        }

        // LayoutTicks runs only for bar orientation. It uses the bounds saved before any retry and
        // the first series of the whole collection.
        if (!MathUtil.avmu(plot) && primaryBar && valueFlagA)
            LayoutTicks(chart.cxn(), savedSecond, savedFirst, chart.__n4a44dc15364204a80fe80e90(), plot.Width, primaryBar, allSeries.atjd(0), valueFlagC, valueFlagD, valueFlagA);

        // Bubble charts are rendered here with all eight flags captured before label population.
        if (!MathUtil.avmu(plot) && IsBubble(chart.__n4a44dc15364204a80fe80e90()))
            ChartRenderer3.RenderSeries(context, allSeries, plot, allSeries.atji(), categoryFlagA, categoryFlagB, categoryFlagC, categoryFlagD, valueFlagA, valueFlagB, valueFlagC, valueFlagD);

        // After artf(), the plot is read back from cxm().arsl. The axis coordinates below use that
        // rectangle, not the locally shrunk one.
        chart.cxm().artf();
        plot = chart.cxm().arsl;
        // valueX and valueY are crossing positions computed on cxn. categoryX and categoryY are
        // computed on cxf, with its series group, except on scatter or bubble charts.
        float valueX = vdi(chart.cxn(), plot.X, plot.Width, primaryBar);
        chart.cxn().__n4b227777d4dd1fc61c6f884f();
        vdi(chart.cxo(), plot.X, plot.Width, secondaryBar);
        chart.cxo().__n4b227777d4dd1fc61c6f884f();
        float valueY = vdi(chart.cxn(), plot.Y, plot.Height, primaryBar);
        vdi(chart.cxo(), plot.Y, plot.Height, secondaryBar);
        float categoryY = vdi(chart.cxf(), plot.Y, plot.Height, primaryBar, primary);
        vdi(chart.cxg(), plot.Y, plot.Height, secondaryBar, secondary);
        float categoryX = 0f;
        // On scatter and bubble charts, cxf is treated as a value-style axis: the orientation is
        // negated and no series group is passed.
        if (primaryFirst.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Bubble ||
            primaryFirst.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Scatter)
            categoryX = vdi(chart.cxf(), plot.X, plot.Width, !primaryBar);
        else
            categoryX = vdi(chart.cxf(), plot.X, plot.Width, primaryBar, primary);
        if (secondaryFirst.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Bubble ||
            secondaryFirst.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Scatter)
            vdi(chart.cxg(), plot.X, plot.Width, !secondaryBar);
        else
            vdi(chart.cxg(), plot.X, plot.Width, secondaryBar, secondary);

        // The cxf line is vertical at valueX when bar-oriented and horizontal at valueY otherwise.
        // Its __n2c624232cdd221771294dfbb() flag decides which end goes to pcs. Example: not bar,
        // flag true gives pcs (plot.Right, valueY).
        if (primaryBar)
        {
            PointF start = new PointF(valueX, plot.Y);
            PointF end = new PointF(valueX, plot.Bottom);
            if (chart.cxf().__n2c624232cdd221771294dfbb())
            {
                chart.cxf().pcs(start);
                chart.cxf().__n6b86b273ff34fce19d6b804e(end);
            }
            else
            {
                chart.cxf().pcs(end);
                chart.cxf().__n6b86b273ff34fce19d6b804e(start);
            }
        }
        else
        {
            PointF start = new PointF(plot.X, valueY);
            PointF end = new PointF(plot.Right, valueY);
            if (chart.cxf().__n2c624232cdd221771294dfbb())
            {
                chart.cxf().pcs(end);
                chart.cxf().__n6b86b273ff34fce19d6b804e(start);
            }
            else
            {
                chart.cxf().pcs(start);
                chart.cxf().__n6b86b273ff34fce19d6b804e(end);
            }
        }

        // The cxg line also crosses at valueX or valueY from cxn, not at a position from cxo.
        if (secondaryBar)
        {
            PointF start = new PointF(valueX, plot.Y);
            PointF end = new PointF(valueX, plot.Bottom);
            if (chart.cxg().__n2c624232cdd221771294dfbb())
            {
                chart.cxg().pcs(start);
                chart.cxg().__n6b86b273ff34fce19d6b804e(end);
            }
            else
            {
                chart.cxg().pcs(end);
                chart.cxg().__n6b86b273ff34fce19d6b804e(start);
            }
        }
        else
        {
            PointF start = new PointF(plot.X, valueY);
            PointF end = new PointF(plot.Right, valueY);
            if (chart.cxg().__n2c624232cdd221771294dfbb())
            {
                chart.cxg().pcs(end);
                chart.cxg().__n6b86b273ff34fce19d6b804e(start);
            }
            else
            {
                chart.cxg().pcs(start);
                chart.cxg().__n6b86b273ff34fce19d6b804e(end);
            }
        }

        // The cxn line runs at categoryY or categoryX. Its flag mapping is the reverse of cxf's in
        // both orientations.
        if (primaryBar)
        {
            PointF start = new PointF(plot.X, categoryY);
            PointF end = new PointF(plot.Right, categoryY);
            if (chart.cxn().__n2c624232cdd221771294dfbb())
            {
                chart.cxn().pcs(end);
                chart.cxn().__n6b86b273ff34fce19d6b804e(start);
            }
            else
            {
                chart.cxn().pcs(start);
                chart.cxn().__n6b86b273ff34fce19d6b804e(end);
            }
        }
        else
        {
            PointF start = new PointF(categoryX, plot.Y);
            PointF end = new PointF(categoryX, plot.Bottom);
            if (chart.cxn().__n2c624232cdd221771294dfbb())
            {
                chart.cxn().pcs(start);
                chart.cxn().__n6b86b273ff34fce19d6b804e(end);
            }
            else
            {
                chart.cxn().pcs(end);
                chart.cxn().__n6b86b273ff34fce19d6b804e(start);
            }
        }

        // cxo uses the same primary categoryX and categoryY and the same flag mapping as cxn.
        if (secondaryBar)
        {
            PointF start = new PointF(plot.X, categoryY);
            PointF end = new PointF(plot.Right, categoryY);
            if (chart.cxo().__n2c624232cdd221771294dfbb())
            {
                chart.cxo().pcs(end);
                chart.cxo().__n6b86b273ff34fce19d6b804e(start);
            }
            else
            {
                chart.cxo().pcs(start);
                chart.cxo().__n6b86b273ff34fce19d6b804e(end);
            }
        }
        else
        {
            PointF start = new PointF(categoryX, plot.Y);
            PointF end = new PointF(categoryX, plot.Bottom);
            if (chart.cxo().__n2c624232cdd221771294dfbb())
            {
                chart.cxo().pcs(start);
                chart.cxo().__n6b86b273ff34fce19d6b804e(end);
            }
            else
            {
                chart.cxo().pcs(end);
                chart.cxo().__n6b86b273ff34fce19d6b804e(start);
            }
        }

        // Set only when the whole layout completes. The early returns and the exception leave it
        // as it was.
        chart.cxd = true;
    }
}
