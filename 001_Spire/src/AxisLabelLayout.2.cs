/*
 * Lays out a chart before drawing: it splits the series into primary and secondary axis groups and
 * starts a working rectangle, plotArea, from the chart bounds. The legend, the title, the axis
 * titles, the data table and then the axis label bands each take their space from that rectangle
 * in that order. When aggz().__n4fc82b26aecb47d2868c4efb() is true, each element shrinks plotArea
 * itself; when it is false (the manual plot area branch), the fixed rectangle stays put and the
 * outer rectangle held in aggn, aggo, aggp and aggq grows instead. Value ranges and tick lists
 * (ahxb) are built before the label passes, and they are rebuilt from saved auto flags whenever
 * labels do not fit. The method ends by storing start and end points for all four axes and setting
 * chart.aggr.
 */
using System;
using System.Drawing;
using Spire.Presentation.Collections;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct AxisLabelLayout
{
    /// <summary>
    /// Works on the chart in place and returns nothing. It stops early when the chart has no series
    /// or when the resolved mode is 0, and it throws ArgumentException when the text check reports
    /// a problem. Only a run that reaches the end sets chart.aggr to true.
    /// </summary>
    internal static void ArrangeChart(ChartModel chart)
    {
        // This context is handed to every measuring call below: legend layout, the table renderer,
        // label layout and tick building.
        RenderContext3 context = chart.__n0b918943df0962bc7a1824c0();
        ChartBuilder allSeries = chart.aggy();
        // With no series there is nothing to place, so the method returns before any chart state
        // is touched.
        if (chart.aggy().Count == 0)
        {
            return;
        }
        // The mode is resolved from the whole series collection. A mode of 0 ends the layout here,
        // before validation or any reset.
        if (ResolveMode(chart.aggy().avly()) == 0)
        {
            return;
        }

        // Any non-empty text from CollectChartTexts becomes the exception message. Because the
        // check runs before ResetChartFormats, a chart that fails it keeps its formats.
        string errorText = CollectChartTexts(chart);
        if (errorText != "")
        {
            throw new ArgumentException(errorText);
        }

        // The formats are reset before the grouping and stacking flags below are recomputed from
        // them.
        ResetChartFormats(chart);
        // Two fresh collections bound to the same chart receive the series by axis group. For
        // example, groups Primary, Secondary, Primary give primarySeries two entries and
        // secondarySeries one.
        ChartBuilder primarySeries = new ChartBuilder(chart);
        ChartBuilder secondarySeries = new ChartBuilder(chart);
        foreach (ChartSeries2 series in allSeries)
        {
            // Only AxisGroup.Primary goes to the primary collection; every other group value lands
            // in the secondary one.
            if (series.avkr() == AxisGroup.Primary)
            {
                primarySeries.avlr(series);
            }
            else
            {
                secondarySeries.avlr(series);
            }
        }

        // These two flags are only ever switched on here, never cleared, so a value set by an
        // earlier run survives an empty collection.
        if (chart.__nda4ea2a5506f2693eae190d9().__n5feceb66ffc86f38d952786c().Count > 0)
        {
            chart.aggy().avll = true;
        }
        if (chart.__nda4ea2a5506f2693eae190d9().__n6b86b273ff34fce19d6b804e().Count > 0)
        {
            chart.aggy().avlm = true;
        }
        // Percent-stacked results go in first and plain stacked results second, for each of the
        // two sub-collections returned by aggy().
        chart.aggy().avlr(IsPercentStacked(chart.aggy().__n5feceb66ffc86f38d952786c()));
        chart.aggy().avlt(IsPercentStacked(chart.aggy().__n6b86b273ff34fce19d6b804e()));
        chart.aggy().avlr(IsStacked(chart.aggy().__n5feceb66ffc86f38d952786c()));
        chart.aggy().avlt(IsStacked(chart.aggy().__n6b86b273ff34fce19d6b804e()));

        // The radar-specific adjustment runs only when at least one radar series exists and the
        // flag read from __na21855da08cb102d1d217c53() is false.
        if (!chart.__na21855da08cb102d1d217c53().__n19581e27de7ced00ff1ce50b() && HasRadarSeries(chart))
        {
            feg(chart.__na21855da08cb102d1d217c53(), chart.__n4b227777d4dd1fc61c6f884f());
            feg(chart);
        }

        // The category axes are prepared per group: __n6b51d431df5d7f141cbececc() with the primary
        // series and aggt() with the secondary series.
        MathHelper3.rcb(chart.__n6b51d431df5d7f141cbececc(), chart.aggy().avlq(), primarySeries);
        MathHelper3.rcb(chart.aggt(), chart.aggy().avls(), secondarySeries);
        // A placeholder Column series stands in when a group is empty, so the type checks below
        // always have an object to read. An empty secondary group therefore reports the Column
        // type.
        ChartSeries2 primaryFirst = primarySeries.Count > 0 ? primarySeries.avlr(0) : new ChartSeries2(chart, null, ChartType_Chart.Column);
        ChartSeries2 secondaryFirst = new ChartSeries2(chart, null, ChartType_Chart.Column);
        if (secondarySeries.Count > 0)
        {
            secondaryFirst = (ChartSeries2)secondarySeries.__n5feceb66ffc86f38d952786c(0);
        }

        // The value axes are prepared the same way, each with its group and that group's first
        // series.
        MathHelper3.rcb(chart.__n6b51d431df5d7f141cbececc(), chart.agha(), primarySeries, primaryFirst);
        MathHelper3.rcb(chart.aggt(), chart.aghb(), secondarySeries, secondaryFirst);
        // The bar flag swaps the axis directions for the rest of the method. When it is true, the
        // value axis runs horizontally (its margins use X and Width) and the category axis runs
        // vertically; when it is false, the roles are reversed.
        bool primaryIsBar = IsBarChartType(primaryFirst.__n7902699be42c8a8e46fbbb45());
        bool secondaryIsBar = IsBarChartType(secondaryFirst.__n7902699be42c8a8e46fbbb45());
        feg(chart, primaryIsBar, secondaryIsBar);
        // The result is stored on the object used for legend layout and is also reused at the
        // legend branch to choose the per-point legend path.
        bool layoutFlag = ChartLayout.fdq(chart);
        chart.__n19581e27de7ced00ff1ce50b().ajrm = layoutFlag;
        fei(chart);
        // The working rectangle is the chart bounds inset by DefaultMargin on every side. For
        // bounds (0,0,400,300) and a margin of 5 it becomes (5,5,390,290).
        Rectangle plotArea = new Rectangle(DefaultMargin + chart.__n7902699be42c8a8e46fbbb45().X,
            DefaultMargin + chart.__n7902699be42c8a8e46fbbb45().Y,
            chart.__n7902699be42c8a8e46fbbb45().Width - DefaultMargin * 2,
            chart.__n7902699be42c8a8e46fbbb45().Height - DefaultMargin * 2);

        // Legend
        if (chart.__neb1e33e8a81b697b75855af6())
        {
            // A per-point legend is used only when there are no secondary series and the first
            // primary series is Pie or Doughnut, or when layoutFlag is set. Otherwise the series
            // legend path calls WriteSeries first.
            if (secondarySeries.Count == 0
                && (primaryFirst.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Pie
                    || primaryFirst.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Doughnut
                    || layoutFlag))
            {
                ChartSeries2 widestSeries = primaryFirst;
                // For doughnut types the legend is measured from the series with the most entries,
                // not from the first one.
                if (primaryFirst.__n8527a891e224136950ff32ca() == ChartType_Chart.Doughnut
                    || primaryFirst.__n8527a891e224136950ff32ca() == ChartType_Chart.DoughnutExploded)
                {
                    // The scan starts at index 1 and replaces the candidate only on a strictly
                    // larger count, so on a tie the earlier series is kept. A series with a null
                    // list is skipped, and no replacement happens at all while the candidate's
                    // avkj() is null.
                    for (int index = 1; index < chart.aggy().Count; index++)
                    {
                        if (chart.aggy().__n5feceb66ffc86f38d952786c(index).__n4fc82b26aecb47d2868c4efb() != null
                            && widestSeries.avkj() != null
                            && chart.aggy().__n5feceb66ffc86f38d952786c(index).__n4fc82b26aecb47d2868c4efb().Count > widestSeries.avkj().Count)
                        {
                            widestSeries = chart.aggy().avlr(index);
                        }
                    }
                }
                // The legend call takes plotArea by reference and may shrink it to make room for
                // itself.
                ChartLayout.fdq(context, chart.__n19581e27de7ced00ff1ce50b(), widestSeries, ref plotArea);
            }
            else
            {
                WriteSeries(chart);
                ChartLayout.fdq(context, chart.__n19581e27de7ced00ff1ce50b(), ref plotArea);
            }
        }

        // Title
        if (chart.aghd().ahvf())
        {
            // The title text is filled in automatically only when it equals the value returned by
            // TextLineFormatCollection.b("", 1). The fallbacks are tried in order: the first
            // legend entry's text, then the name of the only series, then an empty string.
            if (chart.aghd().__nd4735e3a265e16eee03f5971() == TextLineFormatCollection.b("", 1))
            {
                if (chart.__neb1e33e8a81b697b75855af6()
                    && chart.__n19581e27de7ced00ff1ce50b().ajrr().Count > 0
                    && !string.IsNullOrEmpty(chart.__n19581e27de7ced00ff1ce50b().ajrr().ahvh(0).bauc()))
                {
                    chart.aghd().__n5feceb66ffc86f38d952786c(chart.__n19581e27de7ced00ff1ce50b().ajrr().ahvh(0).bauc());
                }
                else if (chart.__nda4ea2a5506f2693eae190d9().Count == 1
                    && !string.IsNullOrEmpty(chart.__nda4ea2a5506f2693eae190d9().__n5feceb66ffc86f38d952786c(0).__n19581e27de7ced00ff1ce50b()))
                {
                    chart.aghd().__n5feceb66ffc86f38d952786c(chart.__nda4ea2a5506f2693eae190d9().__n5feceb66ffc86f38d952786c(0).__n19581e27de7ced00ff1ce50b());
                }
                else
                {
                    chart.aghd().__n5feceb66ffc86f38d952786c("");
                }
            }
            // The title is measured against 90% of the remaining width and 50% of the remaining
            // height. A 390×290 area gives a limit of 351×145.
            SizeF titleLimit = new SizeF(plotArea.Width * 0.9f, plotArea.Height * 0.5f);
            Size titleSize = chart.aghd().__n5feceb66ffc86f38d952786c(titleLimit);
            // The title is centred on the full chart width rather than on plotArea; integer
            // division drops any odd pixel. With a chart width of 400 and a title width of 120, X
            // becomes 140. Y is taken from the chart bounds, not from plotArea.
            chart.aghd().ahve().athj.X = (chart.__n5feceb66ffc86f38d952786c() - titleSize.Width) / 2;
            chart.aghd().ahve().athj.Y = chart.__n7902699be42c8a8e46fbbb45().Y + DefaultMargin;
            chart.aghd().ahve().athj.Size = titleSize;
            // The title height plus ItemSpacing is taken off the top of plotArea, so the axis
            // titles below are placed beneath it.
            plotArea.Y += titleSize.Height + ItemSpacing;
            plotArea.Height -= titleSize.Height + ItemSpacing;
        }

        // Axis titles
        if (chart.__n6b51d431df5d7f141cbececc().ahxx().ahvf())
        {
            // Axis titles are measured against 90% of the whole chart's width and height, not
            // against the shrunken plotArea.
            ApplyTextRotation(chart.__n6b51d431df5d7f141cbececc(), primaryIsBar);
            SizeF categoryLimit = new SizeF(chart.__n5feceb66ffc86f38d952786c() * 0.9f, chart.__nc6f3ac57944a531490cd3990() * 0.9f);
            Size categorySize = chart.__n6b51d431df5d7f141cbececc().ahxx().__n5feceb66ffc86f38d952786c(categoryLimit);
            // ahxd on the category axis is cleared when exactly one of two things holds: the value
            // axis kind is Maximum, or the value axis flag __n2c624232cdd221771294dfbb() is true.
            // When both hold, or neither does, ahxd is left as it was.
            if (chart.agha().__nef2d127de37b942baad06145() == ValueKind.Maximum)
            {
                if (!chart.agha().__n2c624232cdd221771294dfbb())
                {
                    chart.__n6b51d431df5d7f141cbececc().ahxd = false;
                }
            }
            else if (chart.agha().__n2c624232cdd221771294dfbb())
            {
                chart.__n6b51d431df5d7f141cbececc().ahxd = false;
            }
            // DockShapeToEdge reserves the measured title size from plotArea by reference, using
            // the orientation and the ahxd setting just decided.
            DockShapeToEdge(chart.__n6b51d431df5d7f141cbececc(), ref plotArea, primaryIsBar, categorySize);
        }

        // This is the same rule with the roles swapped: the value axis's ahxd depends on the
        // category axis kind and flag.
        if (chart.agha().ahxx().ahvf())
        {
            ApplyTextRotation(chart.agha(), primaryIsBar);
            SizeF valueLimit = new SizeF(chart.__n5feceb66ffc86f38d952786c() * 0.9f, chart.__nc6f3ac57944a531490cd3990() * 0.9f);
            Size valueSize = chart.agha().ahxx().__n5feceb66ffc86f38d952786c(valueLimit);
            if (chart.__n6b51d431df5d7f141cbececc().__nef2d127de37b942baad06145() == ValueKind.Maximum)
            {
                if (!chart.__n6b51d431df5d7f141cbececc().__n2c624232cdd221771294dfbb())
                {
                    chart.agha().ahxd = false;
                }
            }
            else if (chart.__n6b51d431df5d7f141cbececc().__n2c624232cdd221771294dfbb())
            {
                chart.agha().ahxd = false;
            }
            DockShapeToEdge(chart.agha(), ref plotArea, primaryIsBar, valueSize);
        }

        // Secondary axis titles are handled only when secondary series exist; otherwise the
        // secondary axes keep their state and reserve no space.
        if (chart.aggt().ahxx().ahvf() && secondarySeries.Count > 0)
        {
            ApplyTextRotation(chart.aggt(), secondaryIsBar);
            SizeF secondaryCategoryLimit = new SizeF(chart.__n5feceb66ffc86f38d952786c() * 0.9f, chart.__nc6f3ac57944a531490cd3990() * 0.9f);
            Size secondaryCategorySize = chart.aggt().ahxx().__n5feceb66ffc86f38d952786c(secondaryCategoryLimit);
            // When the two groups differ in orientation, the secondary category axis runs in the
            // same direction as the primary value axis. Its ahxd is therefore set to the opposite
            // of that axis; otherwise it is set to the opposite of the primary category axis.
            if (primaryIsBar != secondaryIsBar)
            {
                chart.aggt().ahxd = !chart.agha().ahxd;
            }
            else
            {
                chart.aggt().ahxd = !chart.__n6b51d431df5d7f141cbececc().ahxd;
            }
            DockShapeToEdge(chart.aggt(), ref plotArea, secondaryIsBar, secondaryCategorySize);
        }

        if (chart.aghb().ahxx().ahvf() && secondarySeries.Count > 0)
        {
            ApplyTextRotation(chart.aghb(), secondaryIsBar);
            SizeF secondaryValueLimit = new SizeF(chart.__n5feceb66ffc86f38d952786c() * 0.9f, chart.__nc6f3ac57944a531490cd3990() * 0.9f);
            Size secondaryValueSize = chart.aghb().ahxx().__n5feceb66ffc86f38d952786c(secondaryValueLimit);
            // The secondary value axis follows the same pairing: the opposite of the primary
            // category axis when orientations differ, and the opposite of the primary value axis
            // when they match.
            if (primaryIsBar != secondaryIsBar)
            {
                chart.aghb().ahxd = !chart.__n6b51d431df5d7f141cbececc().ahxd;
            }
            else
            {
                chart.aghb().ahxd = !chart.agha().ahxd;
            }
            DockShapeToEdge(chart.aghb(), ref plotArea, secondaryIsBar, secondaryValueSize);
        }

        // The legend object receives plotArea only after all titles have taken their space.
        ChartLayout.fdq(chart.__n19581e27de7ced00ff1ce50b(), plotArea);

        // Manual plot area
        if (!chart.aggz().__n4fc82b26aecb47d2868c4efb())
        {
            // A negative Y offset is folded into the value read by __nef2d127de37b942baad06145(),
            // and the offset component is then set to 0. For example, a top of 100 with an offset
            // Y of −20 becomes a top of 80 with offset 0.
            Rectangle offset = chart.aggz().__n2c624232cdd221771294dfbb();
            if (offset.Y < 0)
            {
                LabelBounds labelBounds = chart.aggz();
                int top = labelBounds.__nef2d127de37b942baad06145();
                offset = chart.aggz().__n2c624232cdd221771294dfbb();
                labelBounds.__n4e07408562bedb8b60ce05c1(top + offset.Y);
                chart.aggz().__n6b86b273ff34fce19d6b804e(0);
            }
            // The offset is read again because the Y step may have changed it; a negative X is
            // then folded in the same way.
            offset = chart.aggz().__n2c624232cdd221771294dfbb();
            if (offset.X < 0)
            {
                LabelBounds labelBounds = chart.aggz();
                int left = labelBounds.__n4b227777d4dd1fc61c6f884f();
                offset = chart.aggz().__n2c624232cdd221771294dfbb();
                labelBounds.__n5feceb66ffc86f38d952786c(left + offset.X);
                chart.aggz().__nd4735e3a265e16eee03f5971(0);
            }
            // The start plus the length along each direction is kept at or below 4000 by lowering
            // the start. For example, a start of 3500 with a length of 800 becomes a start of
            // 3200.
            if (chart.aggz().__n4b227777d4dd1fc61c6f884f() + chart.aggz().__ne7f6c011776e8db7cd330b54() > 4000)
            {
                chart.aggz().__n5feceb66ffc86f38d952786c(4000 - chart.aggz().__ne7f6c011776e8db7cd330b54());
            }
            if (chart.aggz().__nef2d127de37b942baad06145() + chart.aggz().__n7902699be42c8a8e46fbbb45() > 4000)
            {
                chart.aggz().__n4e07408562bedb8b60ce05c1(4000 - chart.aggz().__n7902699be42c8a8e46fbbb45());
            }
            // The plot area is replaced by the stored rectangle, then cut to the chart's width and
            // height. X=350 and Width=100 on a 400-wide chart give Width 50.
            plotArea.X = chart.aggz().atic();
            plotArea.Y = chart.aggz().atid();
            plotArea.Width = chart.aggz().atia();
            plotArea.Height = chart.aggz().atib();
            if (plotArea.Right > chart.__n5feceb66ffc86f38d952786c())
            {
                plotArea.Width = chart.__n5feceb66ffc86f38d952786c() - plotArea.X;
            }
            if (plotArea.Bottom > chart.__nc6f3ac57944a531490cd3990())
            {
                plotArea.Height = chart.__nc6f3ac57944a531490cd3990() - plotArea.Y;
            }
        }

        // The current rectangle is committed to the chart and to aggz().athj before any label
        // work. plotBounds keeps this snapshot, and the margin passes later measure against it.
        chart.aggs(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height);
        chart.aggz().athj = new Rectangle(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height);
        Rectangle plotBounds = new Rectangle(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height);
        bool axesHidden = false;
        // skipSeries comes from the primary category axis and affects the table placement and the
        // category label band.
        bool skipSeries = ShouldSkipSeries(chart.__n6b51d431df5d7f141cbececc());

        // Data table
        if (!MathHelper3.rce(plotArea) && chart.__n624b60c58c9d8bfb6ff1886c())
        {
            fem(chart);
            // When neither group is bar-oriented and skipSeries is false, ahxc on both category
            // axes is set to 0 and FillKind3.None is applied to two objects. axesHidden then skips
            // both category label passes below.
            if (!primaryIsBar && !secondaryIsBar && !skipSeries)
            {
                chart.__n6b51d431df5d7f141cbececc().ahxc = 0;
                chart.__n4b227777d4dd1fc61c6f884f().__n5feceb66ffc86f38d952786c(FillKind3.None);
                chart.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e(FillKind3.None);
                chart.aggt().ahxc = 0;
                chart.__na21855da08cb102d1d217c53().__n5feceb66ffc86f38d952786c(FillKind3.None);
                chart.__na21855da08cb102d1d217c53().__n6b86b273ff34fce19d6b804e(FillKind3.None);
                axesHidden = true;
            }
            Size tableSize = TableRenderer.MeasureTable(context, chart.aggv());
            chart.aggv().bauu(tableSize);
            int tableHeight = TableRenderer.ComputeTableHeight(context, chart.aggv(), plotArea);
            chart.aggv().__n6b86b273ff34fce19d6b804e(tableHeight);
            // The table takes its measured height plus the computed row height; for example, 30 +
            // 60 gives an extent of 90.
            int tableExtent = tableSize.Height + tableHeight;
            // In automatic layout the table moves the plot area right by its width and takes its
            // full extent off the bottom. In the manual layout the fixed area stays put, and the
            // outer rectangle aggn/aggp/aggq grows left and down by the same amounts.
            if (chart.aggz().__n4fc82b26aecb47d2868c4efb())
            {
                plotArea.X += tableSize.Width;
                plotArea.Width -= tableSize.Width;
                plotArea.Height -= tableExtent;
                // With skipSeries, the table rectangle baup is placed directly under the plot area
                // at the same X and width, and an extra ItemSpacing is reserved.
                if (skipSeries)
                {
                    chart.aggv().baup.X = plotArea.X;
                    chart.aggv().baup.Y = plotArea.Bottom;
                    chart.aggv().baup.Width = plotArea.Width;
                    plotArea.Height -= ItemSpacing;
                }
            }
            else
            {
                chart.aggn -= tableSize.Width;
                chart.aggp += tableSize.Width;
                chart.aggq += tableExtent;
            }
        }

        // Value ranges
        int primaryMode = ResolveMode(primarySeries.avly());
        int secondaryMode = ResolveMode(secondarySeries.avly());
        double rangeLow;
        double rangeHigh;
        // When feg reports that the two groups share a scale, a single range is computed for the
        // axis returned by feo. That range is stored in aggl and aggm, aggj is set, and aggk
        // remembers the axis so the secondary pass can reuse it. Otherwise only the primary
        // group's range is computed here.
        if (feg(chart, primarySeries.avly(), secondarySeries.avly()))
        {
            AxisScale2 sharedAxis = feo(chart);
            feg(primarySeries.avly(), secondarySeries.avly(), out rangeLow, out rangeHigh, sharedAxis);
            chart.aggl = rangeLow;
            chart.aggm = rangeHigh;
            chart.aggj = true;
            chart.aggk = sharedAxis;
        }
        else
        {
            ComputeAxisRange(primarySeries.avly(), out rangeLow, out rangeHigh, chart.agha());
        }

        // The range and the value axis auto flags are saved before fel can change them. Every
        // later tick rebuild restores the flags from these copies, and ApplyChartTypeLayout
        // receives the saved range.
        double savedHigh = rangeHigh;
        double savedLow = rangeLow;
        bool valueAutoMin = chart.agha().__n35135aaa6cc23891b40cb3f3();
        bool valueAutoMax = chart.agha().__n624b60c58c9d8bfb6ff1886c();
        bool valueAutoMajor = chart.agha().__n59e19706d51d39f66711c265();
        bool valueAutoMinor = chart.agha().__n670671cd97404156226e5079();

        if (chart.aggj)
        {
            // The shared ticks are built on whichever value axis aggk refers to, chosen by
            // reference identity. For the secondary axis this uses secondarySeries.avlr(0), which
            // implies that secondary series exist whenever the shared axis is the secondary one.
            if (!object.ReferenceEquals(chart.aggk, chart.agha()))
            {
                fel(context, chart.aghb(), rangeHigh, rangeLow, chart.aghb().ahxb, secondaryFirst.__n7902699be42c8a8e46fbbb45(), plotArea, secondaryIsBar, secondarySeries.avlr(0));
            }
            else
            {
                fel(context, chart.agha(), rangeHigh, rangeLow, chart.agha().ahxb, primaryFirst.__n7902699be42c8a8e46fbbb45(), plotArea, primaryIsBar, primaryFirst);
            }
            // When both first series report avlc(), each value axis gets its own range and ticks
            // on top of the shared ones, and fej is applied to both axes.
            if (primaryFirst.avlc() && secondaryFirst.avlc())
            {
                double low;
                double high;
                ComputeAxisRange(primarySeries.avly(), out low, out high, chart.agha());
                fel(context, chart.agha(), high, low, chart.agha().ahxb, primaryFirst.__n7902699be42c8a8e46fbbb45(), plotArea, primaryIsBar, primaryFirst);
                ComputeAxisRange(secondarySeries.avly(), out low, out high, chart.aghb());
                fel(context, chart.aghb(), high, low, chart.aghb().ahxb, secondaryFirst.__n7902699be42c8a8e46fbbb45(), plotArea, secondaryIsBar, secondarySeries.avlr(0));
                fej(chart.agha());
                fej(chart.aghb());
            }
            AxisScale2 crossAxis = fej(chart);
            feg(crossAxis, chart.aggk);
        }
        else
        {
            // Without a shared scale, only the primary value axis gets ticks here; the secondary
            // ones are built in the secondary label pass.
            fel(context, chart.agha(), rangeHigh, rangeLow, chart.agha().ahxb, primaryFirst.__n7902699be42c8a8e46fbbb45(), plotArea, primaryIsBar, primaryFirst);
        }

        // The category axis auto flags are saved for the same reason as the value ones: the
        // scatter overflow check and the bubble layout restore or pass them later.
        bool categoryAutoMin = chart.__n6b51d431df5d7f141cbececc().__n35135aaa6cc23891b40cb3f3();
        bool categoryAutoMax = chart.__n6b51d431df5d7f141cbececc().__n624b60c58c9d8bfb6ff1886c();
        bool categoryAutoMajor = chart.__n6b51d431df5d7f141cbececc().__n59e19706d51d39f66711c265();
        bool categoryAutoMinor = chart.__n6b51d431df5d7f141cbececc().__n670671cd97404156226e5079();
        LayoutChartElements(context, chart.__n6b51d431df5d7f141cbececc(), chart.__n6b51d431df5d7f141cbececc().ahxb, plotArea, primaryFirst.__n7902699be42c8a8e46fbbb45(), primarySeries, primaryIsBar);

        // Primary value axis labels
        if (!MathHelper3.rce(plotArea)
            && primaryFirst.__n7902699be42c8a8e46fbbb45() != ChartType_Chart.Radar
            && primaryFirst.__n7902699be42c8a8e46fbbb45() != ChartType_Chart.RadarFilled)
        {
            ApplyChartStyle(chart.agha(), chart.__n6b51d431df5d7f141cbececc(), primarySeries, chart);
            Size valueLabelSize = ChartLabelLayout.MeasureRadialBlock(context, chart.agha(), primaryFirst, primaryIsBar);
            ApplyReverseTextRotation(chart.agha(), primaryIsBar);
            SizeF valueLimit = new SizeF(plotBounds.Width, plotBounds.Height);
            Size valueTitleSize = chart.agha().ahxl().cuk(valueLimit);
            // The label block and the axis title (measured against plotBounds) are reserved
            // together from plotArea by reference.
            ArrangeLabelBounds(chart, context, chart.agha(), valueLabelSize, valueTitleSize, ref plotArea, primaryIsBar);
        }

        // Primary category axis labels
        if (!MathHelper3.rce(plotArea)
            && !axesHidden
            && chart.__n6b51d431df5d7f141cbececc().__n19581e27de7ced00ff1ce50b()
            && primaryFirst.__n7902699be42c8a8e46fbbb45() != ChartType_Chart.Radar
            && primaryFirst.__n7902699be42c8a8e46fbbb45() != ChartType_Chart.RadarFilled)
        {
            ApplyChartStyle(chart.__n6b51d431df5d7f141cbececc(), chart.agha(), primarySeries, chart);
            Size categoryLabelSize = ChartLabelLayout.LayoutLabels(context, chart.__n6b51d431df5d7f141cbececc(), plotArea, primaryMode, primaryIsBar, primaryFirst);
            float categoryFontSize = chart.__n6b51d431df5d7f141cbececc().ahxw().__n5feceb66ffc86f38d952786c().Size;
            // The band height is the label line height plus the two font-based gaps, rounded to
            // the nearest integer. For example, 12.3 + 3.1 + 2.2 = 17.6, plus 0.5 gives 18.1,
            // which truncates to 18.
            int categoryExtent = (int)(chart.__n6b51d431df5d7f141cbececc().ahxw().tcl() + ChartLabelLayout.pac(categoryFontSize) + ChartLabelLayout.pad(categoryFontSize) + 0.5);
            // With a non-null avlu() array, the height grows by one band per element. An 18-pixel
            // band with 2 elements becomes 18 + 36 = 54.
            if (chart.aggy().avlu() != null)
            {
                categoryExtent += categoryExtent * chart.aggy().avlu().Length;
            }
            // For scatter and bubble charts the category axis title height is added to the band.
            if (primaryFirst.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Scatter
                || primaryFirst.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Bubble)
            {
                CenterShapeInBounds(chart.__n6b51d431df5d7f141cbececc(), primaryIsBar);
                SizeF categoryTitleLimit = new SizeF(plotBounds.Width, plotBounds.Height);
                Size categoryTitleSize = chart.__n6b51d431df5d7f141cbececc().ahxl().cuk(categoryTitleLimit);
                categoryExtent += categoryTitleSize.Height;
            }
            ArrangeDockedChild(chart, context, chart.__n6b51d431df5d7f141cbececc(), categoryLabelSize, categoryExtent, ref plotArea, primaryIsBar, skipSeries);

            // This overflow check runs only in automatic layout. It needs the value axis flag to
            // be true and the chart not to be a radar chart.
            if (chart.aggz().__n4fc82b26aecb47d2868c4efb()
                && chart.agha().__n19581e27de7ced00ff1ce50b()
                && primaryFirst.__n7902699be42c8a8e46fbbb45() != ChartType_Chart.Radar
                && primaryFirst.__n7902699be42c8a8e46fbbb45() != ChartType_Chart.RadarFilled)
            {
                float valueSpacing = MeasureChartSpacing(context, chart.agha(), primaryIsBar, primaryFirst, plotArea);
                int valueLength = primaryIsBar ? plotArea.Width : plotArea.Height;
                // Ticks are rebuilt only when the minimum is automatic, there are more than three
                // ticks, and their spacing is longer than the axis length, which must be nonzero.
                // For example, ticks needing 320 px on a 250 px axis are cleared, the auto flags
                // are restored, and fel runs again on the current plotArea.
                if (valueAutoMin && chart.agha().ahxb.Count > 3 && valueSpacing > valueLength && valueLength != 0)
                {
                    chart.agha().ahxb.Clear();
                    chart.agha().__n2c624232cdd221771294dfbb(valueAutoMin);
                    chart.agha().ahxl(valueAutoMax);
                    chart.agha().__n7902699be42c8a8e46fbbb45(valueAutoMajor);
                    chart.agha().__ne7f6c011776e8db7cd330b54(valueAutoMinor);
                    fel(context, chart.agha(), rangeHigh, rangeLow, chart.agha().ahxb, primaryFirst.__n7902699be42c8a8e46fbbb45(), plotArea, primaryIsBar, primaryFirst);
                }
            }
        }

        // Secondary axes labels
        if (secondarySeries.Count > 0)
        {
            double secondaryLow;
            double secondaryHigh;
            // With a shared scale, the secondary range comes from aggl and aggm, and its ticks
            // already exist from the shared pass.
            if (chart.aggj)
            {
                secondaryLow = chart.aggl;
                secondaryHigh = chart.aggm;
            }
            else
            {
                ComputeAxisRange(secondarySeries.avly(), out secondaryLow, out secondaryHigh, chart.aghb());
                fel(context, chart.aghb(), secondaryHigh, secondaryLow, chart.aghb().ahxb, secondaryFirst.__n7902699be42c8a8e46fbbb45(), plotArea, secondaryIsBar, secondarySeries.avlr(0));
            }
            // feg is called on both secondary axes with the secondary group, around the category
            // layout.
            feg(chart.aghb(), secondarySeries);
            LayoutChartElements(context, chart.aggt(), chart.aggt().ahxb, plotArea, secondaryFirst.__n7902699be42c8a8e46fbbb45(), secondarySeries, secondaryIsBar);
            feg(chart.aggt(), secondarySeries);

            if (!MathHelper3.rce(plotArea)
                && chart.aghb().__n19581e27de7ced00ff1ce50b()
                && secondaryFirst.__n7902699be42c8a8e46fbbb45() != ChartType_Chart.Radar
                && secondaryFirst.__n7902699be42c8a8e46fbbb45() != ChartType_Chart.RadarFilled)
            {
                ApplyChartStyle(chart.aghb(), chart.aggt(), secondarySeries, chart);
                Size secondaryValueLabelSize = ChartLabelLayout.MeasureRadialBlock(context, chart.aghb(), secondaryFirst, secondaryIsBar);
                ApplyReverseTextRotation(chart.aghb(), secondaryIsBar);
                SizeF secondaryValueLimit = new SizeF(plotBounds.Width, plotBounds.Height);
                Size secondaryValueTitleSize = chart.aghb().ahxl().cuk(secondaryValueLimit);
                // ahxc on the secondary value axis is set to 0 when it equals ahxc on the primary
                // axis running in the same direction. That axis is the category axis when the
                // orientations differ, and the value axis otherwise. A value of 3 is kept even
                // when it matches: with both at 2 the secondary becomes 0, while with both at 3 it
                // stays 3.
                if (primaryIsBar != secondaryIsBar)
                {
                    if (chart.aghb().ahxc != 3 && chart.aghb().ahxc == chart.__n6b51d431df5d7f141cbececc().ahxc)
                    {
                        chart.aghb().ahxc = 0;
                    }
                }
                else if (chart.aghb().ahxc != 3 && chart.aghb().ahxc == chart.agha().ahxc)
                {
                    chart.aghb().ahxc = 0;
                }
                ArrangeLabelBounds(chart, context, chart.aghb(), secondaryValueLabelSize, secondaryValueTitleSize, ref plotArea, secondaryIsBar);
            }

            if (!MathHelper3.rce(plotArea)
                && !axesHidden
                && chart.aggt().__n19581e27de7ced00ff1ce50b()
                && secondaryFirst.__n7902699be42c8a8e46fbbb45() != ChartType_Chart.Radar
                && secondaryFirst.__n7902699be42c8a8e46fbbb45() != ChartType_Chart.RadarFilled)
            {
                ApplyChartStyle(chart.aggt(), chart.aghb(), secondarySeries, chart);
                Size secondaryCategoryLabelSize = ChartLabelLayout.LayoutLabels(context, chart.aggt(), plotArea, secondaryMode, secondaryIsBar, secondaryFirst);
                float secondaryFontSize = chart.aggt().ahxw().__n5feceb66ffc86f38d952786c().Size;
                // This uses the same band height formula as the primary category labels, without
                // the avlu multiplier.
                int secondaryCategoryExtent = (int)(chart.aggt().ahxw().tcl() + ChartLabelLayout.pac(secondaryFontSize) + ChartLabelLayout.pad(secondaryFontSize) + 0.5);
                if (secondaryFirst.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Scatter
                    || secondaryFirst.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Bubble)
                {
                    // For scatter and bubble secondary charts, the extra height is measured from
                    // the primary category axis title.
                    ApplyReverseTextRotation(chart.__n6b51d431df5d7f141cbececc(), secondaryIsBar);
                    SizeF secondaryTitleLimit = new SizeF(plotBounds.Width, plotBounds.Height);
                    Size secondaryTitleSize = chart.__n6b51d431df5d7f141cbececc().ahxl().cuk(secondaryTitleLimit);
                    secondaryCategoryExtent += secondaryTitleSize.Height;
                }
                // The same ahxc rule applies to the secondary category axis: it is compared with
                // the primary value axis when orientations differ, and with the primary category
                // axis otherwise.
                if (primaryIsBar != secondaryIsBar)
                {
                    if (chart.aggt().ahxc != 3 && chart.aggt().ahxc == chart.agha().ahxc)
                    {
                        chart.aggt().ahxc = 0;
                    }
                }
                else if (chart.aggt().ahxc != 3 && chart.aggt().ahxc == chart.__n6b51d431df5d7f141cbececc().ahxc)
                {
                    chart.aggt().ahxc = 0;
                }
                ArrangeDockedChild(chart, context, chart.aggt(), secondaryCategoryLabelSize, secondaryCategoryExtent, ref plotArea, secondaryIsBar, skipSeries);
            }
        }

        // Primary value axis margins
        if (!MathHelper3.rce(plotArea)
            && chart.agha().__n19581e27de7ced00ff1ce50b()
            && chart.agha().__n6f4b6612125fb3a0daecd279() != ChartKind.None
            && primaryFirst.__n7902699be42c8a8e46fbbb45() != ChartType_Chart.Radar
            && primaryFirst.__n7902699be42c8a8e46fbbb45() != ChartType_Chart.RadarFilled)
        {
            // pad fills ahwz and ahxa on the value axis, the room its first and last labels need
            // beyond the plot ends. The passes below make sure that much space is left outside the
            // plot area.
            ChartLabelLayout.pad(context, chart.agha(), primaryFirst, primaryIsBar);
            float valueStartMargin = chart.agha().ahwz;
            float valueEndMargin = chart.agha().ahxa;
            // With bar orientation the value axis is horizontal, so the start margin applies on
            // the left and the end margin on the right. Otherwise the end margin applies at the
            // top and the start margin at the bottom.
            if (primaryIsBar)
            {
                if (chart.aggz().__n4fc82b26aecb47d2868c4efb())
                {
                    // The left edge moves inward until it is at least the start margin away from
                    // plotBounds.X. For example, X=60, bounds X=50 and margin 25 give a shift of
                    // 15, so X becomes 75 and Width shrinks by 15. The int cast truncates, so 14.7
                    // becomes 14.
                    if (plotArea.X - plotBounds.X < valueStartMargin)
                    {
                        int shift = (int)(valueStartMargin - (plotArea.X - plotBounds.X));
                        plotArea.X += shift;
                        plotArea.Width -= shift;
                    }
                    if (plotBounds.Right - plotArea.Right < valueEndMargin)
                    {
                        int shift = (int)(valueEndMargin - (plotBounds.Right - plotArea.Right));
                        plotArea.Width -= shift;
                    }
                }
                else
                {
                    // In the manual layout the outer rectangle grows to the left instead: aggn
                    // moves left by the shift and aggp widens by the same amount, so its right
                    // edge does not move.
                    if (plotArea.X - chart.aggn < valueStartMargin)
                    {
                        int shift = (int)(valueStartMargin - (plotArea.X - chart.aggn));
                        chart.aggn -= shift;
                        chart.aggp += shift;
                    }
                    if (chart.aggn + chart.aggp - plotArea.Right < valueEndMargin)
                    {
                        int shift = (int)(valueEndMargin - (chart.aggn + chart.aggp - plotArea.Right));
                        chart.aggp += shift;
                    }
                }
            }
            else
            {
                if (chart.aggz().__n4fc82b26aecb47d2868c4efb())
                {
                    // The vertical value axis puts the end margin at the top and the start margin
                    // at the bottom.
                    if (plotArea.Y - plotBounds.Y < valueEndMargin)
                    {
                        int shift = (int)(valueEndMargin - (plotArea.Y - plotBounds.Y));
                        plotArea.Y += shift;
                        plotArea.Height -= shift;
                    }
                    if (plotBounds.Bottom - plotArea.Bottom < valueStartMargin)
                    {
                        int shift = (int)(valueStartMargin - (plotBounds.Bottom - plotArea.Bottom));
                        plotArea.Height -= shift;
                    }
                }
                else
                {
                    // Manual layout grows the outer rectangle upward: aggo decreases and aggq
                    // increases by the same shift.
                    if (plotArea.Y - chart.aggo < valueEndMargin)
                    {
                        int shift = (int)(valueEndMargin - (plotArea.Y - chart.aggo));
                        chart.aggo -= shift;
                        chart.aggq += shift;
                    }
                    if (chart.aggo + chart.aggq - plotArea.Bottom < valueStartMargin)
                    {
                        int shift = (int)(valueStartMargin - (chart.aggo + chart.aggq - plotArea.Bottom));
                        chart.aggq += shift;
                    }
                }
            }
        }

        // Primary category axis margins
        if (!MathHelper3.rce(plotArea)
            && chart.__n6b51d431df5d7f141cbececc().__n19581e27de7ced00ff1ce50b()
            && chart.__n6b51d431df5d7f141cbececc().__n6f4b6612125fb3a0daecd279() != ChartKind.None
            && primaryFirst.__n7902699be42c8a8e46fbbb45() != ChartType_Chart.Radar
            && primaryFirst.__n7902699be42c8a8e46fbbb45() != ChartType_Chart.RadarFilled
            && (chart.__n6b51d431df5d7f141cbececc().ahwz > 0f || chart.__n6b51d431df5d7f141cbececc().ahxa > 0f))
        {
            // The category margins apply only when at least one of them is positive. With bar
            // orientation the category axis is vertical, so the end margin goes at the top and the
            // start margin at the bottom; otherwise the start margin is on the left and the end
            // margin on the right.
            float categoryStartMargin = chart.__n6b51d431df5d7f141cbececc().ahwz;
            float categoryEndMargin = chart.__n6b51d431df5d7f141cbececc().ahxa;
            if (primaryIsBar)
            {
                if (chart.aggz().__n4fc82b26aecb47d2868c4efb())
                {
                    if (plotArea.Y - plotBounds.Y < categoryEndMargin)
                    {
                        int shift = (int)(categoryEndMargin - (plotArea.Y - plotBounds.Y));
                        plotArea.Y += shift;
                        plotArea.Height -= shift;
                    }
                    if (plotBounds.Bottom - plotArea.Bottom < categoryStartMargin)
                    {
                        int shift = (int)(categoryStartMargin - (plotBounds.Bottom - plotArea.Bottom));
                        plotArea.Height -= shift;
                    }
                }
                else
                {
                    if (plotArea.Y - chart.aggo < categoryEndMargin)
                    {
                        int shift = (int)(categoryEndMargin - (plotArea.Y - chart.aggo));
                        chart.aggo -= shift;
                        chart.aggq += shift;
                    }
                    if (chart.aggo + chart.aggq - plotArea.Bottom < categoryStartMargin)
                    {
                        int shift = (int)(categoryStartMargin - (chart.aggo + chart.aggq - plotArea.Bottom));
                        chart.aggq += shift;
                    }
                }
            }
            else
            {
                if (chart.aggz().__n4fc82b26aecb47d2868c4efb())
                {
                    if (plotArea.X - plotBounds.X < categoryStartMargin)
                    {
                        int shift = (int)(categoryStartMargin - (plotArea.X - plotBounds.X));
                        plotArea.X += shift;
                        plotArea.Width -= shift;
                    }
                    if (plotBounds.Right - plotArea.Right < categoryEndMargin)
                    {
                        int shift = (int)(categoryEndMargin - (plotBounds.Right - plotArea.Right));
                        plotArea.Width -= shift;
                    }
                }
                else
                {
                    if (plotArea.X - chart.aggn < categoryStartMargin)
                    {
                        int shift = (int)(categoryStartMargin - (plotArea.X - chart.aggn));
                        chart.aggn -= shift;
                        chart.aggp += shift;
                    }
                    if (chart.aggn + chart.aggp - plotArea.Right < categoryEndMargin)
                    {
                        int shift = (int)(categoryEndMargin - (chart.aggn + chart.aggp - plotArea.Right));
                        chart.aggp += shift;
                    }
                }
            }
        }

        // Secondary axes margins
        if (secondarySeries.Count > 0)
        {
            // The secondary margins are applied only in automatic layout. They use half of one
            // axis size value, the same on both sides; for example, ahwv 30 reserves at least 15
            // at each end.
            if (!MathHelper3.rce(plotArea)
                && chart.aggz().__n4fc82b26aecb47d2868c4efb()
                && chart.aghb().__n19581e27de7ced00ff1ce50b()
                && chart.aghb().__n6f4b6612125fb3a0daecd279() != ChartKind.None
                && secondaryFirst.__n7902699be42c8a8e46fbbb45() != ChartType_Chart.Radar
                && secondaryFirst.__n7902699be42c8a8e46fbbb45() != ChartType_Chart.RadarFilled)
            {
                if (secondaryIsBar)
                {
                    float half = chart.aghb().ahwv / 2f;
                    if (plotArea.X - plotBounds.X < half)
                    {
                        int shift = (int)(half - (plotArea.X - plotBounds.X));
                        plotArea.X += shift;
                        plotArea.Width -= shift;
                    }
                    if (plotBounds.Right - plotArea.Right < half)
                    {
                        int shift = (int)(half - (plotBounds.Right - plotArea.Right));
                        plotArea.Width -= shift;
                    }
                }
                else
                {
                    float half = chart.aghb().ahww / 2f;
                    if (plotArea.Y - plotBounds.Y < half)
                    {
                        int shift = (int)(half - (plotArea.Y - plotBounds.Y));
                        plotArea.Y += shift;
                        plotArea.Height -= shift;
                    }
                    if (plotBounds.Bottom - plotArea.Bottom < half)
                    {
                        int shift = (int)(half - (plotBounds.Bottom - plotArea.Bottom));
                        plotArea.Height -= shift;
                    }
                }
            }

            // This pass also requires a positive ahwz or ahxa on the secondary category axis, but
            // it reserves half of ahww or ahwv rather than those margins.
            if (!MathHelper3.rce(plotArea)
                && chart.aggz().__n4fc82b26aecb47d2868c4efb()
                && chart.aggt().__n19581e27de7ced00ff1ce50b()
                && chart.aggt().__n6f4b6612125fb3a0daecd279() != ChartKind.None
                && secondaryFirst.__n7902699be42c8a8e46fbbb45() != ChartType_Chart.Radar
                && secondaryFirst.__n7902699be42c8a8e46fbbb45() != ChartType_Chart.RadarFilled
                && (chart.aggt().ahwz > 0f || chart.aggt().ahxa > 0f))
            {
                if (secondaryIsBar)
                {
                    float half = chart.aggt().ahww / 2f;
                    if (plotArea.Y - plotBounds.Y < half)
                    {
                        int shift = (int)(half - (plotArea.Y - plotBounds.Y));
                        plotArea.Y += shift;
                        plotArea.Height -= shift;
                    }
                    if (plotBounds.Bottom - plotArea.Bottom < half)
                    {
                        int shift = (int)(half - (plotBounds.Bottom - plotArea.Bottom));
                        plotArea.Height -= shift;
                    }
                }
                else
                {
                    float half = chart.aggt().ahwv / 2f;
                    if (plotArea.X - plotBounds.X < half)
                    {
                        int shift = (int)(half - (plotArea.X - plotBounds.X));
                        plotArea.X += shift;
                        plotArea.Width -= shift;
                    }
                    if (plotBounds.Right - plotArea.Right < half)
                    {
                        int shift = (int)(half - (plotBounds.Right - plotArea.Right));
                        plotArea.Width -= shift;
                    }
                }
            }
        }

        // Final plot area
        if (MathHelper3.rce(plotArea))
        {
            chart.aggs(new RectangleF(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height));
        }
        else
        {
            // After clamping and committing, FitChartLabels may adjust plotArea again. The extent
            // from chart.aghn() along the value direction (width for bar orientation, height
            // otherwise) is then compared with the available plot length.
            ClampToMargins(chart, ref plotArea);
            chart.aggs(new RectangleF(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height));
            FitChartLabels(context, chart, primaryFirst, secondaryFirst, ref plotArea);
            int availableLength;
            int requiredLength;
            if (primaryIsBar)
            {
                RectangleF area = chart.aghn();
                requiredLength = (int)area.Width;
                availableLength = plotArea.Width;
            }
            else
            {
                RectangleF area = chart.aghn();
                requiredLength = (int)area.Height;
                availableLength = plotArea.Height;
            }
            if (requiredLength > availableLength)
            {
                float spacing = MeasureChartSpacing(context, chart.agha(), primaryIsBar, primaryFirst, plotArea);
                // This applies the same rebuild rule as the earlier overflow check, measured
                // against the fitted plot area.
                if (valueAutoMin && chart.agha().ahxb.Count > 3 && spacing > availableLength && availableLength != 0)
                {
                    chart.agha().ahxb.Clear();
                    chart.agha().__n2c624232cdd221771294dfbb(valueAutoMin);
                    chart.agha().ahxl(valueAutoMax);
                    chart.agha().__n7902699be42c8a8e46fbbb45(valueAutoMajor);
                    chart.agha().__ne7f6c011776e8db7cd330b54(valueAutoMinor);
                    fel(context, chart.agha(), rangeHigh, rangeLow, chart.agha().ahxb, primaryFirst.__n7902699be42c8a8e46fbbb45(), plotArea, primaryIsBar, primaryFirst);
                }
            }
        }

        if (chart.aggz().__n4fc82b26aecb47d2868c4efb())
        {
            // Automatic layout widens the stored rectangle by 2 at the left and top only. Since
            // X−2+Width+2 equals X+Width, the right and bottom edges stay where they were.
            chart.aggz().athj = new Rectangle(plotArea.X - 2, plotArea.Y - 2, plotArea.Width + 2, plotArea.Height + 2);
        }
        else
        {
            chart.aggz().athj = new Rectangle(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height);
        }

        // The outer rectangle is read from aggn, aggo, aggp and aggq as X, Y, Width and Height;
        // axis titles are positioned inside it only in the manual layout.
        Rectangle marginBounds = new Rectangle(chart.aggn, chart.aggo, chart.aggp, chart.aggq);
        if (!MathHelper3.rce(plotArea) && !chart.aggz().__n4fc82b26aecb47d2868c4efb())
        {
            if (chart.__n6b51d431df5d7f141cbececc().ahxx().ahvf())
            {
                PositionShapeInBounds(chart.__n6b51d431df5d7f141cbececc(), marginBounds, primaryIsBar);
            }
            if (chart.aggt().ahxx().ahvf() && secondarySeries.Count > 0)
            {
                PositionShapeInBounds(chart.aggt(), marginBounds, secondaryIsBar);
            }
            if (chart.agha().ahxx().ahvf())
            {
                PositionShapeInBounds(chart.agha(), marginBounds, primaryIsBar);
            }
            if (chart.aghb().ahxx().ahvf() && secondarySeries.Count > 0)
            {
                PositionShapeInBounds(chart.aghb(), marginBounds, secondaryIsBar);
            }
        }

        // Each visible axis title is centred for its orientation in both layouts, after any
        // positioning within the outer rectangle.
        if (!MathHelper3.rce(plotArea) && chart.__n6b51d431df5d7f141cbececc().ahxx().ahvf())
        {
            CenterShapeInBounds(chart.__n6b51d431df5d7f141cbececc(), primaryIsBar);
        }
        if (!MathHelper3.rce(plotArea) && chart.agha().ahxx().ahvf())
        {
            CenterShapeInBounds(chart.agha(), primaryIsBar);
        }
        if (!MathHelper3.rce(plotArea) && chart.aggt().ahxx().ahvf() && secondarySeries.Count > 0)
        {
            CenterShapeInBounds(chart.aggt(), secondaryIsBar);
        }
        if (!MathHelper3.rce(plotArea) && chart.aghb().ahxx().ahvf() && secondarySeries.Count > 0)
        {
            CenterShapeInBounds(chart.aghb(), secondaryIsBar);
        }

        // A final value tick overflow check runs after the plot area is fixed, again only in
        // automatic layout.
        if (chart.aggz().__n4fc82b26aecb47d2868c4efb()
            && chart.agha().__n19581e27de7ced00ff1ce50b()
            && primaryFirst.__n7902699be42c8a8e46fbbb45() != ChartType_Chart.Radar
            && primaryFirst.__n7902699be42c8a8e46fbbb45() != ChartType_Chart.RadarFilled)
        {
            float valueSpacing = MeasureChartSpacing(context, chart.agha(), primaryIsBar, primaryFirst, plotArea);
            int valueLength = primaryIsBar ? plotArea.Width : plotArea.Height;
            if (valueAutoMin && chart.agha().ahxb.Count > 3 && valueSpacing > valueLength && valueLength != 0)
            {
                chart.agha().ahxb.Clear();
                chart.agha().__n2c624232cdd221771294dfbb(valueAutoMin);
                chart.agha().ahxl(valueAutoMax);
                chart.agha().__n7902699be42c8a8e46fbbb45(valueAutoMajor);
                chart.agha().__ne7f6c011776e8db7cd330b54(valueAutoMinor);
                fel(context, chart.agha(), rangeHigh, rangeLow, chart.agha().ahxb, primaryFirst.__n7902699be42c8a8e46fbbb45(), plotArea, primaryIsBar, primaryFirst);
            }
        }

        // Scatter charts also check the category axis, because it carries numeric ticks. Spacing
        // is measured with the orientation forced to true, while the length is the width for bar
        // orientation and the height otherwise; the rebuild goes through LayoutChartElements.
        if (chart.aggz().__n4fc82b26aecb47d2868c4efb()
            && chart.__n6b51d431df5d7f141cbececc().__n19581e27de7ced00ff1ce50b()
            && primaryFirst.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Scatter)
        {
            float categorySpacing = MeasureChartSpacing(context, chart.__n6b51d431df5d7f141cbececc(), true, primaryFirst, plotArea);
            int categoryLength = primaryIsBar ? plotArea.Width : plotArea.Height;
            if (categoryAutoMin && chart.__n6b51d431df5d7f141cbececc().ahxb.Count > 3 && categorySpacing > categoryLength && categoryLength != 0)
            {
                chart.__n6b51d431df5d7f141cbececc().ahxb.Clear();
                chart.__n6b51d431df5d7f141cbececc().__n2c624232cdd221771294dfbb(categoryAutoMin);
                chart.__n6b51d431df5d7f141cbececc().ahxl(categoryAutoMax);
                chart.__n6b51d431df5d7f141cbececc().__n7902699be42c8a8e46fbbb45(categoryAutoMajor);
                chart.__n6b51d431df5d7f141cbececc().__ne7f6c011776e8db7cd330b54(categoryAutoMinor);
                LayoutChartElements(context, chart.__n6b51d431df5d7f141cbececc(), chart.__n6b51d431df5d7f141cbececc().ahxb, plotArea, primaryFirst.__n7902699be42c8a8e46fbbb45(), primarySeries, primaryIsBar);
            }
        }

        // With bar orientation and an automatic minimum, the chart type layout receives the range
        // saved before tick building and the plot width. Index 0 of allSeries exists because empty
        // collections returned at the start.
        if (primaryIsBar && valueAutoMin)
        {
            ApplyChartTypeLayout(chart.agha(), savedHigh, savedLow, chart.__n4a44dc15364204a80fe80e90(), (float)plotArea.Width, primaryIsBar, allSeries.avlr(0), valueAutoMajor, valueAutoMinor, valueAutoMin);
        }
        // Bubble charts get their own label layout with all eight saved auto flags.
        if (IsBubble(chart.__n4a44dc15364204a80fe80e90()))
        {
            BubbleChartLayout.LayoutBubbleLabels(context, allSeries, plotArea, allSeries.avlw(), categoryAutoMin, categoryAutoMax, categoryAutoMajor, categoryAutoMinor, valueAutoMin, valueAutoMax, valueAutoMajor, valueAutoMinor);
        }

        // Axis end points
        chart.aggz().atie();
        plotArea = chart.aggz().athi;
        // crossX and crossY are interpolated on the primary value axis along each direction. The
        // secondary value axis calls are made but their results are not kept, so both secondary
        // axes also cross at primary positions.
        float crossX = InterpolateShapeValue(chart.agha(), plotArea.X, plotArea.Width, primaryIsBar);
        chart.agha().__n4b227777d4dd1fc61c6f884f();
        InterpolateShapeValue(chart.aghb(), plotArea.X, plotArea.Width, secondaryIsBar);
        chart.aghb().__n4b227777d4dd1fc61c6f884f();
        float crossY = InterpolateShapeValue(chart.agha(), plotArea.Y, plotArea.Height, primaryIsBar);
        InterpolateShapeValue(chart.aghb(), plotArea.Y, plotArea.Height, secondaryIsBar);
        float categoryCrossY = ComputeOffset(chart.__n6b51d431df5d7f141cbececc(), plotArea.Y, plotArea.Height, primaryIsBar, primarySeries);
        ComputeOffset(chart.aggt(), plotArea.Y, plotArea.Height, secondaryIsBar, secondarySeries);
        float categoryCrossX = 0f;
        // Scatter and bubble category axes are numeric, so they are interpolated with the
        // orientation flipped instead of being offset by category.
        if (primaryFirst.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Bubble
            || primaryFirst.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Scatter)
        {
            categoryCrossX = InterpolateShapeValue(chart.__n6b51d431df5d7f141cbececc(), plotArea.X, plotArea.Width, !primaryIsBar);
        }
        else
        {
            categoryCrossX = ComputeOffset(chart.__n6b51d431df5d7f141cbececc(), plotArea.X, plotArea.Width, primaryIsBar, primarySeries);
        }
        if (secondaryFirst.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Bubble
            || secondaryFirst.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Scatter)
        {
            InterpolateShapeValue(chart.aggt(), plotArea.X, plotArea.Width, !secondaryIsBar);
        }
        else
        {
            ComputeOffset(chart.aggt(), plotArea.X, plotArea.Width, secondaryIsBar, secondarySeries);
        }

        // With bar orientation the primary category axis is a vertical line at crossX spanning the
        // plot height; otherwise it is a horizontal line at crossY. The flag
        // __n2c624232cdd221771294dfbb() decides which end is passed to ahxl and which to the other
        // setter, which reverses the axis direction.
        if (primaryIsBar)
        {
            PointF start = new PointF(crossX, plotArea.Y);
            PointF end = new PointF(crossX, plotArea.Bottom);
            if (chart.__n6b51d431df5d7f141cbececc().__n2c624232cdd221771294dfbb())
            {
                chart.__n6b51d431df5d7f141cbececc().ahxl(start);
                chart.__n6b51d431df5d7f141cbececc().__n6b86b273ff34fce19d6b804e(end);
            }
            else
            {
                chart.__n6b51d431df5d7f141cbececc().ahxl(end);
                chart.__n6b51d431df5d7f141cbececc().__n6b86b273ff34fce19d6b804e(start);
            }
        }
        else
        {
            PointF start = new PointF(plotArea.X, crossY);
            PointF end = new PointF(plotArea.Right, crossY);
            if (chart.__n6b51d431df5d7f141cbececc().__n2c624232cdd221771294dfbb())
            {
                chart.__n6b51d431df5d7f141cbececc().ahxl(end);
                chart.__n6b51d431df5d7f141cbececc().__n6b86b273ff34fce19d6b804e(start);
            }
            else
            {
                chart.__n6b51d431df5d7f141cbececc().ahxl(start);
                chart.__n6b51d431df5d7f141cbececc().__n6b86b273ff34fce19d6b804e(end);
            }
        }

        // The secondary category axis uses the same primary crossing values, placed by its own
        // orientation and flag.
        if (secondaryIsBar)
        {
            PointF start = new PointF(crossX, plotArea.Y);
            PointF end = new PointF(crossX, plotArea.Bottom);
            if (chart.aggt().__n2c624232cdd221771294dfbb())
            {
                chart.aggt().ahxl(start);
                chart.aggt().__n6b86b273ff34fce19d6b804e(end);
            }
            else
            {
                chart.aggt().ahxl(end);
                chart.aggt().__n6b86b273ff34fce19d6b804e(start);
            }
        }
        else
        {
            PointF start = new PointF(plotArea.X, crossY);
            PointF end = new PointF(plotArea.Right, crossY);
            if (chart.aggt().__n2c624232cdd221771294dfbb())
            {
                chart.aggt().ahxl(end);
                chart.aggt().__n6b86b273ff34fce19d6b804e(start);
            }
            else
            {
                chart.aggt().ahxl(start);
                chart.aggt().__n6b86b273ff34fce19d6b804e(end);
            }
        }

        // With bar orientation the primary value axis is a horizontal line at categoryCrossY;
        // otherwise it is a vertical line at categoryCrossX. The flag mapping is the reverse of
        // the category axis's mapping for the same line direction.
        if (primaryIsBar)
        {
            PointF start = new PointF(plotArea.X, categoryCrossY);
            PointF end = new PointF(plotArea.Right, categoryCrossY);
            if (chart.agha().__n2c624232cdd221771294dfbb())
            {
                chart.agha().ahxl(end);
                chart.agha().__n6b86b273ff34fce19d6b804e(start);
            }
            else
            {
                chart.agha().ahxl(start);
                chart.agha().__n6b86b273ff34fce19d6b804e(end);
            }
        }
        else
        {
            PointF start = new PointF(categoryCrossX, plotArea.Y);
            PointF end = new PointF(categoryCrossX, plotArea.Bottom);
            if (chart.agha().__n2c624232cdd221771294dfbb())
            {
                chart.agha().ahxl(start);
                chart.agha().__n6b86b273ff34fce19d6b804e(end);
            }
            else
            {
                chart.agha().ahxl(end);
                chart.agha().__n6b86b273ff34fce19d6b804e(start);
            }
        }

        // The secondary value axis is placed on the primary category crossings, using its own
        // orientation and flag.
        if (secondaryIsBar)
        {
            PointF start = new PointF(plotArea.X, categoryCrossY);
            PointF end = new PointF(plotArea.Right, categoryCrossY);
            if (chart.aghb().__n2c624232cdd221771294dfbb())
            {
                chart.aghb().ahxl(end);
                chart.aghb().__n6b86b273ff34fce19d6b804e(start);
            }
            else
            {
                chart.aghb().ahxl(start);
                chart.aghb().__n6b86b273ff34fce19d6b804e(end);
            }
        }
        else
        {
            PointF start = new PointF(categoryCrossX, plotArea.Y);
            PointF end = new PointF(categoryCrossX, plotArea.Bottom);
            if (chart.aghb().__n2c624232cdd221771294dfbb())
            {
                chart.aghb().ahxl(start);
                chart.aghb().__n6b86b273ff34fce19d6b804e(end);
            }
            else
            {
                chart.aghb().ahxl(end);
                chart.aghb().__n6b86b273ff34fce19d6b804e(start);
            }
        }

        // Set only after every step has completed; the early returns and the thrown exception
        // leave it unchanged.
        chart.aggr = true;
    }
}
