/*
 * Draws one complete chart in a fixed order. It first splits the series into two groups by axis
 * kind, derives a position and scale for each group from the plot rectangle, and paints ticks or
 * radar polygons. It then sizes every label to the plot area and sorts each series' layout output
 * into four buckets. Data points are drawn before the buckets are flushed, and axis labels,
 * per-axis blocks, an optional table-like grid and a closing block come last. The text rendering
 * hint read at the start is written back after each stretch that switches on anti-aliasing, so
 * text drawn outside those stretches keeps the caller's hint.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal partial class LayoutEngine2
{
    /// <summary>
    /// Steps depend on earlier ones: label sizes are pushed before layout, and buckets are filled
    /// by the layout loop but drawn only after every series' points, so later layers paint over
    /// earlier ones. ChartRenderer.DrawChartSeries runs before the empty-chart check, so it runs
    /// even when nothing else is drawn.
    /// </summary>
    internal static void Render(ChartModel chart)
    {
        // Arrange is skipped when agas is already set, and the bounds the chart already holds are
        // used as they are.
        if (!chart.agas)
        {
            Arrange(chart);
        }

        // Captured before anything changes the hint, so it can be written back after each
        // anti-aliased section.
        TextRenderingHint savedHint = chart.__n5feceb66ffc86f38d952786c().__n9400f1b21cb527d7fa3d3eab();
        ChartRenderer.DrawChartSeries(chart);
        RenderContext context = chart.__n5feceb66ffc86f38d952786c();
        SeriesCollection allSeries = chart.agbb();
        // Exits when there are no series, or when GetMaxGroupSize over the aqqq() list reports
        // zero, so no layout step runs with a zero group size.
        if (chart.agbb().Count == 0 || GetMaxGroupSize((IList)chart.agbb().aqqq()) == 0)
        {
            return;
        }

        // Series whose mnm() equals AxisKind 1 go to primarySeries, and every other value goes to
        // secondarySeries. The order inside each group follows allSeries.
        SeriesCollection primarySeries = new SeriesCollection(chart);
        SeriesCollection secondarySeries = new SeriesCollection(chart);
        foreach (DataSeries item in allSeries)
        {
            if (item.mnm() != (AxisKind)1)
            {
                secondarySeries.aqqj(item);
            }
            else
            {
                primarySeries.aqqj(item);
            }
        }

        // The type and hidden-axis choices for the primary axis all come from this first series;
        // with no primary series the secondary placeholder kind stands in.
        DataSeries primaryFirst = primarySeries.Count > 0 ? primarySeries.aqql(0) : new DataSeries(chart, null, (ElementKind2)14);
        // Placeholder of kind 14, so the mnn() and moa() checks below have an object even when no
        // series sits on the secondary side.
        DataSeries secondaryFirst = new DataSeries(chart, null, (ElementKind2)14);
        if (secondarySeries.Count > 0)
        {
            secondaryFirst = (DataSeries)(object)secondarySeries.aqqj(0);
        }

        // The hidden flag of each group depends only on the kind of that group's first series (or
        // its placeholder).
        bool primaryHidden = IsHiddenKind(primaryFirst.mnn());
        bool secondaryHidden = IsHiddenKind(secondaryFirst.mnn());
        // Each group is sized separately; for an empty group, GetMaxGroupSize receives an empty
        // list.
        int primaryGroupSize = GetMaxGroupSize((IList)primarySeries.aqqq());
        int secondaryGroupSize = GetMaxGroupSize((IList)secondarySeries.aqqq());
        // Read before the bounds step. When set, only the per-kind layout loop is skipped; the
        // point drawing, labels and blocks after it still run.
        bool skipSeriesLayout = chart.agbc().afyu();

        // This test reads __n8527a891e224136950ff32ca(), not mnn(). For kinds 44 and 47, afyq() is
        // called on the bounds object in place of BoundsPainter.akbv.
        if (primaryFirst.__n8527a891e224136950ff32ca() == (ElementKind2)44
            || primaryFirst.__n8527a891e224136950ff32ca() == (ElementKind2)47)
        {
            chart.agbc().afyq();
        }
        else
        {
            BoundsPainter.akbv(context, chart.agbc());
        }

        // Rectangle is a value type, so plotArea is a snapshot taken after the bounds step. Later
        // code that reads chart.agbc().afxu reads the live value again.
        Rectangle plotArea = chart.agbc().afxu;
        // X positions interpolate across the plot width and Y positions across its height, using
        // agbd() for the primary group and agbe() for the secondary group.
        float primaryX = InterpolateValue(chart.agbd(), plotArea.X, plotArea.Width, primaryHidden);
        double primaryScale = chart.agbd().__n5f9c4ab08cac7457e9111a30();
        float secondaryX = InterpolateValue(chart.agbe(), plotArea.X, plotArea.Width, secondaryHidden);
        double secondaryScale = chart.agbe().__n5f9c4ab08cac7457e9111a30();
        float primaryY = InterpolateValue(chart.agbd(), plotArea.Y, plotArea.Height, primaryHidden);
        float secondaryY = InterpolateValue(chart.agbe(), plotArea.Y, plotArea.Height, secondaryHidden);
        // The value-side Y positions use agaw() and agax() with the table variant, which also
        // receives the matching series group.
        float primaryValueY = InterpolateWithTable(chart.agaw(), plotArea.Y, plotArea.Height, primaryHidden, primarySeries);
        float secondaryValueY = InterpolateWithTable(chart.agax(), plotArea.Y, plotArea.Height, secondaryHidden, secondarySeries);

        float primaryValueX;
        // For kinds 12 and 60 the plain interpolation is used, with the hidden flag inverted. For
        // example, a first primary series of kind 12 with primaryHidden false calls
        // InterpolateValue with true.
        if (primaryFirst.mnn() == (ElementKind2)12 || primaryFirst.mnn() == (ElementKind2)60)
        {
            primaryValueX = InterpolateValue(chart.agaw(), plotArea.X, plotArea.Width, !primaryHidden);
        }
        else
        {
            primaryValueX = InterpolateWithTable(chart.agaw(), plotArea.X, plotArea.Width, primaryHidden, primarySeries);
        }

        float secondaryValueX;
        if (secondaryFirst.mnn() == (ElementKind2)12 || secondaryFirst.mnn() == (ElementKind2)60)
        {
            secondaryValueX = InterpolateValue(chart.agax(), plotArea.X, plotArea.Width, !secondaryHidden);
        }
        else
        {
            secondaryValueX = InterpolateWithTable(chart.agax(), plotArea.X, plotArea.Width, secondaryHidden, secondarySeries);
        }

        // A first series for which moa() is true gets one radar polygon sized by the group size.
        // Otherwise ticks are painted for both axes of the group, agaw() before agbd().
        if (primaryFirst.moa())
        {
            DashPainter.DrawRadarPolygon(context, chart.agbd(), plotArea, primaryGroupSize);
        }
        else
        {
            DashPainter.PaintTicks(context, chart.agaw(), plotArea, primaryHidden, primaryFirst);
            DashPainter.PaintTicks(context, chart.agbd(), plotArea, primaryHidden, primaryFirst);
        }

        // Mirrors the primary branch using agax() and agbe().
        if (secondaryFirst.moa())
        {
            DashPainter.DrawRadarPolygon(context, chart.agbe(), plotArea, secondaryGroupSize);
        }
        else
        {
            DashPainter.PaintTicks(context, chart.agax(), plotArea, secondaryHidden, secondaryFirst);
            DashPainter.PaintTicks(context, chart.agbe(), plotArea, secondaryHidden, secondaryFirst);
        }

        // Pushes the current plot width and height into the series label, every point label and
        // every axis-item label before any layout reads them.
        for (int seriesIndex = 0; seriesIndex < allSeries.Count; seriesIndex++)
        {
            SliceLabel seriesLabel = allSeries.aqql(seriesIndex).mmu();
            seriesLabel.aaqc().__nef2d127de37b942baad06145(chart.agbc().afxu.Width);
            seriesLabel.aaqc().__n6b86b273ff34fce19d6b804e(chart.agbc().afxu.Height);

            // The bound comes from the __n4fc82b26aecb47d2868c4efb() count, while each label is
            // read through mnb().ong(pointIndex).
            for (int pointIndex = 0; pointIndex < allSeries.aqqj(seriesIndex).__n4fc82b26aecb47d2868c4efb().Count; pointIndex++)
            {
                SliceLabel pointLabel = allSeries.aqql(seriesIndex).mnb().ong(pointIndex).xie();
                pointLabel.aaqc().__nef2d127de37b942baad06145(chart.agbc().afxu.Width);
                pointLabel.aaqc().__n6b86b273ff34fce19d6b804e(chart.agbc().afxu.Height);
            }

            for (int itemIndex = 0; itemIndex < allSeries.aqql(seriesIndex).mnc().Count; itemIndex++)
            {
                AxisItem axisItem = allSeries.aqql(seriesIndex).mnc().akbz(itemIndex);
                axisItem.aaov().aaqc().__nef2d127de37b942baad06145(chart.agbc().afxu.Width);
                axisItem.aaov().aaqc().__n6b86b273ff34fce19d6b804e(chart.agbc().afxu.Height);
            }
        }

        // Working values that are reassigned on every iteration of the two series loops below.
        int groupSize = 0;
        float currentX = 0f;
        float currentY = 0f;
        double currentScale = 0d;
        IList seriesList = allSeries.aqqr();
        // The four buckets are flushed in the order bar, layout, text, radial, so radial entries
        // are drawn last and over the others.
        ArrayList barEntries = new ArrayList();
        ArrayList layoutEntries = new ArrayList();
        ArrayList textEntries = new ArrayList();
        ArrayList radialEntries = new ArrayList();
        // Limits PieChartRenderer.axaa to the first matching series. A later series of kind 44 or
        // 35 fails that branch and falls through to the moa() and kind 12/13 tests.
        bool pieDrawn = false;

        if (!skipSeriesLayout)
        {
            for (int index = 0; index < seriesList.Count; index++)
            {
                DataSeries series = (DataSeries)seriesList[index];
                if (series.mnm() == (AxisKind)1)
                {
                    groupSize = primaryGroupSize;
                    currentX = primaryX;
                    currentScale = primaryScale;
                    currentY = primaryY;
                }
                else
                {
                    groupSize = secondaryGroupSize;
                    currentX = secondaryX;
                    currentScale = secondaryScale;
                    currentY = secondaryY;
                }

                // When agao is set, the position and scale are overridden by whether agbd() is the
                // same object as agap, but groupSize is not. For example, a kind-1-axis series
                // keeps primaryGroupSize but uses the secondary X, Y and scale when agbd() differs
                // from agap.
                if (chart.agao)
                {
                    if (!object.ReferenceEquals(chart.agbd(), chart.agap))
                    {
                        currentX = secondaryX;
                        currentScale = secondaryScale;
                        currentY = secondaryY;
                    }
                    else
                    {
                        currentX = primaryX;
                        currentScale = primaryScale;
                        currentY = primaryY;
                    }
                }

                // The branches are tested in order and the first match wins, so a series that
                // matches several kind lists gets only the earliest branch. The branches at the
                // kind 60 and 44/35 tests use __n5feceb66ffc86f38d952786c in place of
                // __n6b86b273ff34fce19d6b804e.
                if (series.__n6b86b273ff34fce19d6b804e(new ElementKind2[] { (ElementKind2)14 }))
                {
                    barEntries.AddRange(LabelLayoutHelper.LayoutSeries(context, series, plotArea, currentY, currentScale, groupSize));
                }
                else if (series.__n6b86b273ff34fce19d6b804e(new ElementKind2[] { (ElementKind2)15 }))
                {
                    barEntries.AddRange(LabelLayoutHelper.LayoutChartBars(context, series, plotArea, groupSize));
                }
                else if (series.__n6b86b273ff34fce19d6b804e(new ElementKind2[] { (ElementKind2)16 }))
                {
                    barEntries.AddRange(LabelLayoutHelper.BuildBarLayout(context, series, plotArea, groupSize));
                }
                else if (series.__n6b86b273ff34fce19d6b804e(new ElementKind2[] { (ElementKind2)37, (ElementKind2)40 }))
                {
                    layoutEntries.AddRange(LabelLayoutHelper.LayoutPoints(context, series, plotArea, currentY, currentScale, groupSize));
                }
                else if (series.__n6b86b273ff34fce19d6b804e(new ElementKind2[] { (ElementKind2)38, (ElementKind2)41 }))
                {
                    layoutEntries.AddRange(LabelLayoutHelper.LayoutSeries(context, series, plotArea, currentY, groupSize));
                }
                else if (series.__n6b86b273ff34fce19d6b804e(new ElementKind2[] { (ElementKind2)39, (ElementKind2)42 }))
                {
                    layoutEntries.AddRange(LabelLayoutHelper.RenderSeries(context, series, plotArea, currentY, groupSize));
                }
                else if (series.__n6b86b273ff34fce19d6b804e(new ElementKind2[] { (ElementKind2)6 }))
                {
                    // Kinds 6 and 8 both go through atue. Only kind 6 passes currentX and
                    // currentScale; kind 8 passes the group size alone.
                    textEntries.AddRange(TextBuilder.atue(context, chart, series, plotArea, currentX, currentScale, groupSize));
                }
                else if (series.__n6b86b273ff34fce19d6b804e(new ElementKind2[] { (ElementKind2)7 }))
                {
                    textEntries.AddRange(TextBuilder.atuf(context, chart, series, plotArea, groupSize));
                }
                else if (series.__n6b86b273ff34fce19d6b804e(new ElementKind2[] { (ElementKind2)8 }))
                {
                    textEntries.AddRange(TextBuilder.atue(context, chart, series, plotArea, groupSize));
                }
                else if (series.__n5feceb66ffc86f38d952786c(new ElementKind2[] { (ElementKind2)60 }))
                {
                    layoutEntries.AddRange(HeaderBuilder.aqnr(context, series, plotArea, currentY, currentScale, groupSize));
                }
                else if (series.__n6b86b273ff34fce19d6b804e(new ElementKind2[] { default(ElementKind2) }))
                {
                    layoutEntries.AddRange(RowBuilder.kbe(context, chart, series, plotArea, currentY, currentScale, groupSize));
                }
                else if (series.__n6b86b273ff34fce19d6b804e(new ElementKind2[] { (ElementKind2)1 }))
                {
                    layoutEntries.AddRange(RowBuilder.kbf(context, chart, series, plotArea, currentY, groupSize));
                }
                else if (series.__n6b86b273ff34fce19d6b804e(new ElementKind2[] { (ElementKind2)2 }))
                {
                    layoutEntries.AddRange(RowBuilder.kbe(context, chart, series, plotArea, currentY, groupSize));
                }
                else if (series.__n5feceb66ffc86f38d952786c(new ElementKind2[] { (ElementKind2)44, (ElementKind2)35 }) && !pieDrawn)
                {
                    PieChartRenderer.axaa(context, plotArea, series);
                    pieDrawn = true;
                }
                else if (series.moa())
                {
                    radialEntries.AddRange(RadialLayout.LayoutPoints(context, series, plotArea, groupSize));
                }
                else if (series.__n6b86b273ff34fce19d6b804e(new ElementKind2[] { (ElementKind2)12, (ElementKind2)13 }))
                {
                    layoutEntries.AddRange(ChartLayout2.PlotSeries(context, series, plotArea, currentY, currentScale, groupSize));
                }
            }
        }

        // Runs for every series even when skipSeriesLayout is set, with mmv() and mmw() each
        // passed along with the series kind.
        for (int index = 0; index < seriesList.Count; index++)
        {
            DataSeries series = (DataSeries)seriesList[index];
            MathUtil.awzr(context, series.mmv(), series.mnn(), plotArea);
            MathUtil.awzr(context, series.mmw(), series.mnn(), plotArea);
        }

        // This pass picks the position and scale by mnm() alone; the agao override from the layout
        // loop is not applied here.
        for (int index = 0; index < seriesList.Count; index++)
        {
            DataSeries series = (DataSeries)seriesList[index];
            if (series.mnm() == (AxisKind)1)
            {
                currentX = primaryX;
                currentScale = primaryScale;
                currentY = primaryY;
            }
            else
            {
                currentX = secondaryX;
                currentScale = secondaryScale;
                currentY = secondaryY;
            }

            // Series with an empty mnc() are skipped. Kinds 6, 7 and 8 are drawn against the X
            // position and all other kinds against the Y position.
            if (series.mnc().Count > 0)
            {
                if (series.mnn() == (ElementKind2)6 || series.mnn() == (ElementKind2)7 || series.mnn() == (ElementKind2)8)
                {
                    ChartRenderer.DrawSeries(context, series, plotArea, currentX, currentScale);
                }
                else
                {
                    ChartRenderer.DrawDataPoints(context, series, plotArea, currentY, currentScale);
                }
            }
        }

        // Flushed only after every series' points are drawn, so the bucket contents paint over the
        // points.
        LabelLayoutHelper.DrawLayoutEntries(context, chart, barEntries);
        LabelLayoutHelper.RenderLabels(context, chart, layoutEntries);
        TextBuilder.atue(context, chart, plotArea, textEntries);
        RadialLayout.DrawSegments(context, chart, radialEntries);

        if (chart.agbg().kbq())
        {
            Painter.kbb(chart, chart.agbg());
        }

        // Anti-aliasing covers the axis-label section below, and the same check at 373 restores
        // the saved hint.
        if (chart.agay().afyj().__nd4735e3a265e16eee03f5971())
        {
            chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
        }

        // Category-side labels: radial labels win first; otherwise a hidden axis gets the
        // tree-level painter at the X position, and mob() chooses tick labels over a label row at
        // the Y position.
        if (primaryFirst.moa())
        {
            DashPainter.DrawRadialLabels(context, primarySeries, chart.agaw(), plotArea);
        }
        else if (chart.agaw().__n19581e27de7ced00ff1ce50b())
        {
            if (primaryHidden)
            {
                DashPainter.PaintTreeLevel(context, chart.agaw(), chart.agbd().__n2c624232cdd221771294dfbb(), primaryX, plotArea, primaryGroupSize);
            }
            else if (primaryFirst.mob())
            {
                DashPainter.DrawTickLabels(context, chart.agaw(), chart.agbd().__n2c624232cdd221771294dfbb(), primaryY, plotArea, primaryFirst);
            }
            else
            {
                DashPainter.DrawLabelRow(context, chart.agaw(), chart.agbd().__n2c624232cdd221771294dfbb(), primaryY, plotArea, primaryGroupSize, primaryHidden);
            }
        }

        if (secondaryFirst.moa())
        {
            DashPainter.DrawRadialLabels(context, secondarySeries, chart.agax(), plotArea);
        }
        else if (chart.agax().__n19581e27de7ced00ff1ce50b())
        {
            if (secondaryHidden)
            {
                DashPainter.PaintTreeLevel(context, chart.agax(), chart.agbe().__n2c624232cdd221771294dfbb(), secondaryX, plotArea, secondaryGroupSize);
            }
            else if (secondaryFirst.mob())
            {
                DashPainter.DrawTickLabels(context, chart.agax(), chart.agbe().__n2c624232cdd221771294dfbb(), secondaryY, plotArea, secondaryFirst);
            }
            else
            {
                DashPainter.DrawLabelRow(context, chart.agax(), chart.agbe().__n2c624232cdd221771294dfbb(), secondaryY, plotArea, secondaryGroupSize, secondaryHidden);
            }
        }

        // Value-side labels test the hidden flag before moa(), the reverse of the category side.
        // DrawDataLabels2 uses the value Y and DrawDataLabels uses the value X.
        if (chart.agbd().__n19581e27de7ced00ff1ce50b())
        {
            if (primaryHidden)
            {
                DashPainter.DrawDataLabels2(context, chart.agbd(), chart.agaw().__n2c624232cdd221771294dfbb(), primaryValueY, plotArea, primaryFirst);
            }
            else if (primaryFirst.moa())
            {
                DashPainter.DrawRadialSeries(context, primarySeries, chart.agbd(), plotArea);
            }
            else
            {
                DashPainter.DrawDataLabels(context, chart.agbd(), chart.agaw().__n2c624232cdd221771294dfbb(), primaryValueX, plotArea, primaryFirst);
            }
        }

        if (chart.agbe().__n19581e27de7ced00ff1ce50b())
        {
            if (secondaryHidden)
            {
                DashPainter.DrawDataLabels2(context, chart.agbe(), chart.agax().__n2c624232cdd221771294dfbb(), secondaryValueY, plotArea, secondaryFirst);
            }
            else if (secondaryFirst.moa())
            {
                DashPainter.DrawRadialSeries(context, secondarySeries, chart.agbe(), plotArea);
            }
            else
            {
                DashPainter.DrawDataLabels(context, chart.agbe(), chart.agax().__n2c624232cdd221771294dfbb(), secondaryValueX, plotArea, secondaryFirst);
            }
        }

        if (chart.agay().afyj().__nd4735e3a265e16eee03f5971())
        {
            chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(savedHint);
        }

        // Runs after the hint is restored, so these labels draw with the caller's hint.
        for (int index = 0; index < seriesList.Count; index++)
        {
            DataSeries series = (DataSeries)seriesList[index];
            ChartRenderer.RenderChartLabels(context, series);
        }

        // Height is set before width on each block, then it is painted. The agax() and agbe()
        // blocks also need at least one secondary series, so a chart whose series are all on axis
        // kind 1 skips them.
        if (chart.agaw().oqb().kbq())
        {
            chart.agaw().oqb().kbo().__n6b86b273ff34fce19d6b804e(chart.agbc().afxu.Height);
            chart.agaw().oqb().kbo().__nef2d127de37b942baad06145(chart.agbc().afxu.Width);
            Painter.kbb(chart, chart.agaw().oqb());
        }

        if (chart.agbd().oqb().kbq())
        {
            chart.agbd().oqb().kbo().__n6b86b273ff34fce19d6b804e(chart.agbc().afxu.Height);
            chart.agbd().oqb().kbo().__nef2d127de37b942baad06145(chart.agbc().afxu.Width);
            Painter.kbb(chart, chart.agbd().oqb());
        }

        if (chart.agax().oqb().kbq() && secondarySeries.Count > 0)
        {
            chart.agax().oqb().kbo().__n6b86b273ff34fce19d6b804e(chart.agbc().afxu.Height);
            chart.agax().oqb().kbo().__nef2d127de37b942baad06145(chart.agbc().afxu.Width);
            Painter.kbb(chart, chart.agax().oqb());
        }

        if (chart.agbe().oqb().kbq() && secondarySeries.Count > 0)
        {
            chart.agbe().oqb().kbo().__n6b86b273ff34fce19d6b804e(chart.agbc().afxu.Height);
            chart.agbe().oqb().kbo().__nef2d127de37b942baad06145(chart.agbc().afxu.Width);
            Painter.kbb(chart, chart.agbe().oqb());
        }

        // When keepTop is true only X and Width follow the plot area and the block keeps its
        // existing Y. Otherwise Y is set to the plot bottom so the block starts directly below the
        // plot.
        if (chart.__ne29c9c180c6279b0b02abd6a())
        {
            if (chart.agay().afyj().__nd4735e3a265e16eee03f5971())
            {
                chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
            }

            bool keepTop = MatchesCellFilter(chart.agaw()) || IsSpecialValueKind(chart.__n6b51d431df5d7f141cbececc());
            if (keepTop)
            {
                chart.__ne7f6c011776e8db7cd330b54().axbx.X = chart.agbc().afxu.X;
                chart.__ne7f6c011776e8db7cd330b54().axbx.Width = chart.agbc().afxu.Width;
            }
            else
            {
                chart.__ne7f6c011776e8db7cd330b54().axbx.X = chart.agbc().afxu.X;
                chart.__ne7f6c011776e8db7cd330b54().axbx.Y = chart.agbc().afxu.Bottom;
                chart.__ne7f6c011776e8db7cd330b54().axbx.Width = chart.agbc().afxu.Width;
            }

            GridRenderer2.DrawGrid(context, chart.__ne7f6c011776e8db7cd330b54(), primaryHidden);

            if (chart.agay().afyj().__nd4735e3a265e16eee03f5971())
            {
                chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(savedHint);
            }
        }

        // Read before the early return below, which skips the closing block. Every hint change
        // made before this point has already been restored.
        bool highlight = chart.agba().atuy;
        if (!chart.__nc6f3ac57944a531490cd3990())
        {
            return;
        }

        // Anti-aliasing here needs both the chart-level and the agba()-level checks; the same pair
        // of checks guards the restore at the end.
        if (chart.agay().afyj().__nd4735e3a265e16eee03f5971()
            && chart.agba().atve().afyj().__nd4735e3a265e16eee03f5971())
        {
            chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
        }

        // mkq is used only with no secondary series and a first primary series of kind 44 or 35,
        // or when highlight is set. Every other case goes to mkn with the hidden flag.
        if (secondarySeries.Count == 0
            && (primaryFirst.mnn() == (ElementKind2)44 || primaryFirst.mnn() == (ElementKind2)35 || highlight))
        {
            DataSeries legendSeries = primaryFirst;
            // Scans from index 1 for the series whose count exceeds the current choice. The strict
            // comparison keeps the earlier series on ties; for example, counts 3, 5, 5 select
            // index 1. Null counts are skipped.
            if (primaryFirst.__n8527a891e224136950ff32ca() == (ElementKind2)35
                || primaryFirst.__n8527a891e224136950ff32ca() == (ElementKind2)36)
            {
                for (int index = 1; index < chart.agbb().Count; index++)
                {
                    if (chart.agbb().aqqj(index).__n4fc82b26aecb47d2868c4efb() != null
                        && legendSeries.mnb() != null
                        && chart.agbb().aqqj(index).__n4fc82b26aecb47d2868c4efb().Count > legendSeries.mnb().Count)
                    {
                        legendSeries = chart.agbb().aqql(index);
                    }
                }
            }

            BackgroundPainter.mkq(context, chart.agba(), legendSeries);
        }
        else
        {
            BackgroundPainter.mkn(context, chart.agba(), primaryHidden, primaryFirst);
        }

        // Restores the hint under the same pair of checks that switched on anti-aliasing.
        if (chart.agay().afyj().__nd4735e3a265e16eee03f5971()
            && chart.agba().atve().afyj().__nd4735e3a265e16eee03f5971())
        {
            chart.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(savedHint);
        }
    }
}
