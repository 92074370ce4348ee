/*
 * Computes where every part of a chart goes before it is drawn: the title, the axis titles, the
 * axis labels, an optional data table and the plot area. ArrangeLayout works in one pass over a
 * single plotRect rectangle. It starts from the chart bounds, and each element that is placed
 * takes its share through a ref argument, so the order of the steps decides how space is shared.
 * Series are split into a primary and a secondary group, and each group drives its own pair of
 * axes. Value ranges are computed per group or shared between the groups. Axis line end points are
 * written last, and chart.ahbp is set only when the method runs to its end.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class ChartLayoutHelper
{
    /// <summary>
    /// Lays out the plot area, the axes and their titles and labels of a chart.
    /// </summary>
    /// <param name="chart">the chart to lay out</param>
    internal static void ArrangeLayout(ChartModel2 chart)
    {
        // The context is the measuring surface passed to every RotatedTextRenderer, LabelLayout2
        // and TableRenderer call below, so all text sizes come from one source.
        RenderContext context = chart.__n5feceb66ffc86f38d952786c();
        SeriesCollection seriesList = chart.ahbx();
        // Nothing is laid out for a chart with no series. This return comes before chart.ahbp is
        // set, so that flag stays as it was.
        if (seriesList.Count == 0)
        {
            return;
        }
        // A second early exit: when the largest offset found over the series data is 0, the method
        // also returns without touching any layout state.
        if (FindMaxOffset(chart.ahbx().arxx()) == 0)
        {
            return;
        }

        // Any non-empty text returned here stops the layout with an ArgumentException carrying
        // that text. No partial layout has been written at this point.
        string errorText = ReadSheetText(chart);
        if (errorText != "")
        {
            throw new ArgumentException(errorText);
        }

        // Split the series by axis group.
        SeriesCollection primarySeries = new SeriesCollection(chart);
        // Both collections are tied to the same chart. Every series goes into exactly one of them,
        // and later steps size the two axis pairs from these lists separately.
        SeriesCollection secondarySeries = new SeriesCollection(chart);
        foreach (DataSeries series in seriesList)
        {
            // Anything whose mvm() is not AxisKind.Primary counts as secondary, so the secondary
            // list also takes any value other than the two named kinds.
            if (series.mvm() != AxisKind.Primary)
            {
                secondarySeries.arxq(series);
            }
            else
            {
                primarySeries.arxq(series);
            }
        }

        // When this condition holds, the oyu flag is set on both category-side axes together.
        // Later steps check oyu to lay out category nodes from every series and to copy the
        // primary axis state onto the secondary one.
        if (!chart.__n7902699be42c8a8e46fbbb45().__n19581e27de7ced00ff1ce50b() && ContainsMarkerItem(chart))
        {
            chart.ahbt().oyu = true;
            chart.__n4a44dc15364204a80fe80e90().oyu = true;
        }

        // ClearPairedRanges and the first LayoutChildren overload run before the arxk/arxl flags
        // are read. Any change they make to the two lists on __n4523540f1504cd17100c4835() is seen
        // by the checks below.
        ClearPairedRanges(chart, primarySeries, secondarySeries);
        LayoutChildren(chart);
        if (chart.__n4523540f1504cd17100c4835().__n5feceb66ffc86f38d952786c().Count > 0)
        {
            // Each flag is raised only when its list is non-empty. An empty list leaves the flag
            // as it was, not cleared.
            chart.ahbx().arxk = true;
        }
        if (chart.__n4523540f1504cd17100c4835().__n6b86b273ff34fce19d6b804e().Count > 0)
        {
            chart.ahbx().arxl = true;
        }
        // Each stored value is passed first through CeilingMagnitude and then through
        // CeilingAbsolute, so the second call works on what the first call stored.
        chart.ahbx().arxq(CeilingMagnitude(chart.ahbx().__n5feceb66ffc86f38d952786c()));
        chart.ahbx().arxs(CeilingMagnitude(chart.ahbx().__n6b86b273ff34fce19d6b804e()));
        chart.ahbx().arxq(CeilingAbsolute(chart.ahbx().__n5feceb66ffc86f38d952786c()));
        chart.ahbx().arxs(CeilingAbsolute(chart.ahbx().__n6b86b273ff34fce19d6b804e()));

        // ahbt().oyu was set true together with the other category axis above, so the hky calls
        // run whenever that branch was taken, and also when oyu was already set before this
        // method.
        if (chart.ahbt().oyu)
        {
            hky(chart.__n7902699be42c8a8e46fbbb45(), chart.__ne7f6c011776e8db7cd330b54());
            hky(chart);
        }

        MathHelper2.ayir(chart.__n4a44dc15364204a80fe80e90(), chart.ahbx().arxp(), primarySeries);
        MathHelper2.ayir(chart.ahbt(), chart.ahbx().arxr(), secondarySeries);
        // This indexes the primary list at 0 when it has entries. A chart whose series are all
        // secondary has no primary entry here, so a placeholder Column series stands in.
        DataSeries primaryFirst = primarySeries.Count > 0 ? primarySeries.arxq(0) : new DataSeries(chart, null, TokenKind.Column);
        // The secondary first series starts as a placeholder Column series and is replaced only
        // when the secondary list has entries. Later code can therefore read secondaryFirst
        // without a null check, even on charts with no secondary series.
        DataSeries secondaryFirst = new DataSeries(chart, null, TokenKind.Column);
        if (secondarySeries.Count > 0)
        {
            secondaryFirst = (DataSeries)secondarySeries.__n5feceb66ffc86f38d952786c(0);
        }
        MathHelper2.ayir(chart.__n4a44dc15364204a80fe80e90(), chart.ahbz(), primarySeries, primaryFirst);
        MathHelper2.ayir(chart.ahbt(), chart.ahca(), secondarySeries, secondaryFirst);

        // Each group's rotation flag comes only from the token kind of its first series. Every
        // later size swap (width share against height share) and every end-point choice depends on
        // these two flags.
        bool primaryRotated = IsNavigationKey(primaryFirst.__n4a44dc15364204a80fe80e90());
        bool secondaryRotated = IsNavigationKey(secondaryFirst.__n4a44dc15364204a80fe80e90());
        LayoutChildren(chart, primaryRotated, secondaryRotated);
        // The result is kept in the local hasCells and also stored on ahbw().avcx. The stored copy
        // is what the cell drawer sees, and the local copy chooses the branch at the layout step
        // below.
        bool hasCells = CellDrawer.msp(chart);
        chart.ahbw().avcx = hasCells;
        ParseMarkup(chart);
        // The working rectangle starts inset by FirstValue on each side of the chart. For a chart
        // 600 wide, its width is 600 - 2 * FirstValue. Every later step only moves or shrinks this
        // rectangle.
        Rectangle plotRect = new Rectangle(FirstValue, FirstValue, chart.__nd4735e3a265e16eee03f5971() - FirstValue * 2, chart.__nc6f3ac57944a531490cd3990() - FirstValue * 2);

        // Chart title.
        if (chart.ahcc().__n5feceb66ffc86f38d952786c())
        {
            // The title may use up to 80% of the width and half of the height. With a 600x400 plot
            // area, it is measured against 480x200.
            SizeF titleArea = new SizeF(plotRect.Width * 0.8f, plotRect.Height * 0.5f);
            Size titleSize = RotatedTextRenderer.MeasureText(context, chart.ahcc(), titleArea);
            // The title is centered on the full chart width, not on plotRect. For a chart 640 wide
            // and a title 200 wide, X = (640 - 200) / 2 = 220.
            chart.ahcc().kjr().agyr.X = (chart.__nd4735e3a265e16eee03f5971() - titleSize.Width) / 2;
            chart.ahcc().kjr().agyr.Y = FirstValue;
            chart.ahcc().kjr().agyr.Size = titleSize;
            // The plot area drops below the title plus LayoutSpacing, and its height shrinks by
            // the same amount, so its bottom edge does not move.
            plotRect.Y += titleSize.Height + LayoutSpacing;
            plotRect.Height -= titleSize.Height + LayoutSpacing;
        }

        if (chart.__nc6f3ac57944a531490cd3990())
        {
            // The widest-series path runs only when there is no secondary series and the first
            // primary series is Bubble or Scatter, or when cells are present. All other charts go
            // through Arrange and the other msp overload.
            if (secondarySeries.Count == 0
                && (primaryFirst.__n4a44dc15364204a80fe80e90() == TokenKind.Bubble
                    || primaryFirst.__n4a44dc15364204a80fe80e90() == TokenKind.Scatter
                    || hasCells))
            {
                DataSeries widestSeries = primaryFirst;
                // For Scatter and ScatterLines (read through __n8527a891e224136950ff32ca), the
                // loop keeps the series whose __n4fc82b26aecb47d2868c4efb() count is larger than
                // the current candidate's mvd() count. The loop starts at index 1, so the first
                // primary series is the default.
                if (primaryFirst.__n8527a891e224136950ff32ca() == TokenKind.Scatter
                    || primaryFirst.__n8527a891e224136950ff32ca() == TokenKind.ScatterLines)
                {
                    for (int index = 1; index < chart.ahbx().Count; index++)
                    {
                        // Series whose list is null are skipped, and so is the whole comparison
                        // while the candidate's mvd() is null. In that case the first primary
                        // series stays as the choice.
                        if (chart.ahbx().__n5feceb66ffc86f38d952786c(index).__n4fc82b26aecb47d2868c4efb() != null
                            && widestSeries.mvd() != null
                            && chart.ahbx().__n5feceb66ffc86f38d952786c(index).__n4fc82b26aecb47d2868c4efb().Count > widestSeries.mvd().Count)
                        {
                            widestSeries = chart.ahbx().arxq(index);
                        }
                    }
                }
                // The ref rectangle lets the cell drawer take its own space out of plotRect before
                // the axis titles are measured.
                CellDrawer.msp(context, chart.ahbw(), widestSeries, ref plotRect);
            }
            else
            {
                Arrange(chart);
                CellDrawer.msp(context, chart.ahbw(), ref plotRect);
            }
        }

        // Axis titles.
        if (chart.__n4a44dc15364204a80fe80e90().ozn().__n5feceb66ffc86f38d952786c())
        {
            // Every axis title is handled the same way: anchor the title for the rotation, measure
            // it in a 20%/90% (or 90%/20%) share of the current plotRect, set oyo, then dock it,
            // which shrinks plotRect. Later titles are therefore measured against the smaller
            // rectangle.
            ToggleAnchor(chart.__n4a44dc15364204a80fe80e90(), primaryRotated);
            // A rotated group swaps the shares. The category title gets a tall narrow area, and
            // the value title below gets a wide short one.
            SizeF categoryTitleArea = primaryRotated
                ? new SizeF(plotRect.Width * 0.2f, plotRect.Height * 0.9f)
                : new SizeF(plotRect.Width * 0.9f, plotRect.Height * 0.2f);
            Size categoryTitleSize = RotatedTextRenderer.MeasureText(context, chart.__n4a44dc15364204a80fe80e90().ozn(), categoryTitleArea);
            // The oyo flag on the category axis is cleared when the value axis's Start alignment
            // and its __n44cb730c420480a0477b505a() flag disagree. When they agree, oyo keeps
            // whatever value it already had.
            if ((chart.ahbz().__nef2d127de37b942baad06145() == Alignment3.Start) != chart.ahbz().__n44cb730c420480a0477b505a())
            {
                chart.__n4a44dc15364204a80fe80e90().oyo = false;
            }
            DockInside(chart.__n4a44dc15364204a80fe80e90(), ref plotRect, primaryRotated, categoryTitleSize);
        }

        if (chart.ahbz().ozn().__n5feceb66ffc86f38d952786c())
        {
            ToggleAnchor(chart.ahbz(), primaryRotated);
            SizeF valueTitleArea = primaryRotated
                ? new SizeF(plotRect.Width * 0.9f, plotRect.Height * 0.2f)
                : new SizeF(plotRect.Width * 0.2f, plotRect.Height * 0.9f);
            Size valueTitleSize = RotatedTextRenderer.MeasureText(context, chart.ahbz().ozn(), valueTitleArea);
            // The value axis title uses the same rule, but reads the alignment of the category
            // axis, so each primary axis's oyo depends on the other.
            if ((chart.__n4a44dc15364204a80fe80e90().__nef2d127de37b942baad06145() == Alignment3.Start) != chart.__n4a44dc15364204a80fe80e90().__n44cb730c420480a0477b505a())
            {
                chart.ahbz().oyo = false;
            }
            DockInside(chart.ahbz(), ref plotRect, primaryRotated, valueTitleSize);
        }

        // Secondary titles are placed only when there are secondary series, even if a title is set
        // on the secondary axes.
        if (chart.ahbt().ozn().__n5feceb66ffc86f38d952786c() && secondarySeries.Count > 0)
        {
            ToggleAnchor(chart.ahbt(), secondaryRotated);
            SizeF secondaryCategoryTitleArea = secondaryRotated
                ? new SizeF(plotRect.Width * 0.2f, plotRect.Height * 0.9f)
                : new SizeF(plotRect.Width * 0.9f, plotRect.Height * 0.2f);
            Size secondaryCategoryTitleSize = RotatedTextRenderer.MeasureText(context, chart.ahbt().ozn(), secondaryCategoryTitleArea);
            // The secondary category title takes the side opposite the primary axis that runs the
            // same way. If the rotations differ, it mirrors ahbz's oyo; if they match, it mirrors
            // the primary category axis.
            if (primaryRotated != secondaryRotated)
            {
                chart.ahbt().oyo = !chart.ahbz().oyo;
            }
            else
            {
                chart.ahbt().oyo = !chart.__n4a44dc15364204a80fe80e90().oyo;
            }
            DockInside(chart.ahbt(), ref plotRect, secondaryRotated, secondaryCategoryTitleSize);
        }

        if (chart.ahca().ozn().__n5feceb66ffc86f38d952786c() && secondarySeries.Count > 0)
        {
            ToggleAnchor(chart.ahca(), secondaryRotated);
            SizeF secondaryValueTitleArea = secondaryRotated
                ? new SizeF(plotRect.Width * 0.9f, plotRect.Height * 0.2f)
                : new SizeF(plotRect.Width * 0.2f, plotRect.Height * 0.9f);
            Size secondaryValueTitleSize = RotatedTextRenderer.MeasureText(context, chart.ahca().ozn(), secondaryValueTitleArea);
            // The secondary value title follows the same mirroring rule, with the roles of the two
            // primary axes swapped.
            if (primaryRotated != secondaryRotated)
            {
                chart.ahca().oyo = !chart.__n4a44dc15364204a80fe80e90().oyo;
            }
            else
            {
                chart.ahca().oyo = !chart.ahbz().oyo;
            }
            DockInside(chart.ahca(), ref plotRect, secondaryRotated, secondaryValueTitleSize);
        }

        // Plot area bounds.
        if (chart.ahby().__n4fc82b26aecb47d2868c4efb())
        {
            // The stored bounds are moved out by ThirdValue, with width and height passed through
            // ayiu.
            chart.ahbs(new Rectangle(plotRect.X - ThirdValue, plotRect.Y - ThirdValue, MathHelper2.ayiu(plotRect.Width), MathHelper2.ayiu(plotRect.Height)));
        }
        else
        {
            chart.ahbs(chart.ahby().__n2c624232cdd221771294dfbb());
            chart.ahbk = chart.ahby().__n2c624232cdd221771294dfbb();
            Rectangle manualRect = chart.ahby().__n2c624232cdd221771294dfbb();
            // A negative Y on the stored rectangle is folded into the value set through agze: top
            // + Y, e.g. top 20 and Y -5 give 15. After that, __nd4735e3a265e16eee03f5971(0) is
            // called. The X case just below does the same through __nef2d127de37b942baad06145.
            if (manualRect.Y < 0)
            {
                Extent extent = chart.ahby();
                int top = extent.__nb7a56873cd771f2c446d369b();
                manualRect = chart.ahby().__n2c624232cdd221771294dfbb();
                extent.agze(top + manualRect.Y);
                chart.ahby().__nd4735e3a265e16eee03f5971(0);
            }
            // The rectangle is read again because the Y adjustment above may have changed what the
            // getter returns.
            manualRect = chart.ahby().__n2c624232cdd221771294dfbb();
            if (manualRect.X < 0)
            {
                Extent extent = chart.ahby();
                int left = extent.__n4b227777d4dd1fc61c6f884f();
                manualRect = chart.ahby().__n2c624232cdd221771294dfbb();
                extent.__nef2d127de37b942baad06145(left + manualRect.X);
                chart.ahby().__nd4735e3a265e16eee03f5971(0);
            }
            // Position plus size is held within 4000 by pulling the position back. For example,
            // position 3800 and size 500 move the position to 3500, and the size is kept.
            if (chart.ahby().__n4b227777d4dd1fc61c6f884f() + chart.ahby().__ne7f6c011776e8db7cd330b54() > 4000)
            {
                chart.ahby().__nef2d127de37b942baad06145(4000 - chart.ahby().__ne7f6c011776e8db7cd330b54());
            }
            if (chart.ahby().__nb7a56873cd771f2c446d369b() + chart.ahby().__n7902699be42c8a8e46fbbb45() > 4000)
            {
                chart.ahby().agze(4000 - chart.ahby().__n7902699be42c8a8e46fbbb45());
            }

            // The stored values replace plotRect, then the rectangle is shifted in by ThirdValue,
            // the opposite of the offset used in the first branch.
            plotRect.X = chart.ahby().__nef2d127de37b942baad06145();
            plotRect.Y = chart.ahby().agzk();
            plotRect.Width = chart.ahby().agzi();
            plotRect.Height = chart.ahby().agzj();
            plotRect.X += ThirdValue;
            plotRect.Y += ThirdValue;
            // The rectangle is clipped so that it ends at least ThirdValue inside the chart's
            // right and bottom edges. For a chart 600 wide, ThirdValue t and X = 100, the width
            // becomes at most 600 - t - 100.
            if (plotRect.Right + ThirdValue > chart.__nd4735e3a265e16eee03f5971())
            {
                plotRect.Width = chart.__nd4735e3a265e16eee03f5971() - ThirdValue - plotRect.X;
            }
            if (plotRect.Bottom + ThirdValue > chart.__nc6f3ac57944a531490cd3990())
            {
                plotRect.Height = chart.__nc6f3ac57944a531490cd3990() - ThirdValue - plotRect.Y;
            }

            // With a stored plot area, the titles were already docked earlier. Here they are
            // placed again next to the final rectangle. Secondary titles are placed only when
            // there are secondary series.
            if (chart.__n4a44dc15364204a80fe80e90().ozn().__n5feceb66ffc86f38d952786c())
            {
                PositionNearRect(chart.__n4a44dc15364204a80fe80e90(), plotRect, primaryRotated);
            }
            if (chart.ahbt().ozn().__n5feceb66ffc86f38d952786c() && secondarySeries.Count > 0)
            {
                PositionNearRect(chart.ahbt(), plotRect, secondaryRotated);
            }
            if (chart.ahbz().ozn().__n5feceb66ffc86f38d952786c())
            {
                PositionNearRect(chart.ahbz(), plotRect, primaryRotated);
            }
            if (chart.ahca().ozn().__n5feceb66ffc86f38d952786c() && secondarySeries.Count > 0)
            {
                PositionNearRect(chart.ahca(), plotRect, secondaryRotated);
            }
        }

        // outerRect is the plot area before any labels or table space is removed. All the margin
        // checks further down measure how far plotRect has moved in from this snapshot.
        Rectangle outerRect = new Rectangle(plotRect.X, plotRect.Y, plotRect.Width, plotRect.Height);
        chart.ahby().agyr = new Rectangle(plotRect.X, plotRect.Y, plotRect.Width, plotRect.Height);
        bool axesHidden = false;
        // The table goes below the plot when either check is true. The check is made here, before
        // the table branch changes any axis state.
        bool placeTableBelow = ShouldSkipSeries(chart.__n4a44dc15364204a80fe80e90()) || IsNumericKind(chart.__n6b51d431df5d7f141cbececc());

        // Data table.
        if (chart.__ne29c9c180c6279b0b02abd6a())
        {
            BuildEntries(chart);
            // When neither group is rotated and neither axis scale is Hidden, oyn is zeroed and
            // both label positions are set to None on both category-side axes. axesHidden then
            // stops the category label steps below from running.
            if (!primaryRotated && !secondaryRotated
                && chart.__ne7f6c011776e8db7cd330b54().__n4e07408562bedb8b60ce05c1() != ScaleKind2.Hidden
                && chart.__n7902699be42c8a8e46fbbb45().__n4e07408562bedb8b60ce05c1() != ScaleKind2.Hidden)
            {
                chart.__n4a44dc15364204a80fe80e90().oyn = 0;
                chart.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(LabelPosition4.None);
                chart.__ne7f6c011776e8db7cd330b54().__n6b86b273ff34fce19d6b804e(LabelPosition4.None);
                chart.ahbt().oyn = 0;
                chart.__n7902699be42c8a8e46fbbb45().__n5feceb66ffc86f38d952786c(LabelPosition4.None);
                chart.__n7902699be42c8a8e46fbbb45().__n6b86b273ff34fce19d6b804e(LabelPosition4.None);
                axesHidden = true;
            }

            // Two measurements make up the table's height: its content and an extra part. For a
            // table 80x60 with an extra 10, plotRect moves right by 80, loses 80 of width and
            // loses 70 of height.
            Size tableSize = TableRenderer.MeasureContent(context, chart.ahbv(), plotRect);
            chart.ahbv().ayle(tableSize);
            int tableExtra = TableRenderer.MeasureHeight(context, chart.ahbv(), plotRect);
            chart.ahbv().__n6b86b273ff34fce19d6b804e(tableExtra);
            int tableHeight = tableSize.Height + tableExtra;
            plotRect.X += tableSize.Width;
            plotRect.Width -= tableSize.Width;
            plotRect.Height -= tableHeight;
            // The table's left edge, top and width follow the shrunken plotRect. Its top is the
            // new bottom of the plot, and LayoutSpacing is then taken from the plot height as a
            // gap.
            if (placeTableBelow)
            {
                chart.ahbv().ayky.X = plotRect.X;
                chart.ahbv().ayky.Y = plotRect.Bottom;
                chart.ahbv().ayky.Width = plotRect.Width;
                plotRect.Height -= LayoutSpacing;
            }
        }

        // Value ranges.
        int primaryOffset = FindMaxOffset(primarySeries.arxx());
        int secondaryOffset = FindMaxOffset(secondarySeries.arxx());
        bool hasRange = false;
        double minimum;
        double maximum;
        // When the groups can share a range, one min/max is computed over both series lists, using
        // the axis PickSmaller chooses. The result is kept on chart (ahbn, ahbo, ahbl, ahbm), so
        // the shared axis and its range are still known after this method.
        if (CanMergeSeries(chart, primarySeries.arxx(), secondarySeries.arxx()))
        {
            ValueRange sharedAxis = PickSmaller(chart);
            hasRange = ComputeExtent(primarySeries.arxx(), secondarySeries.arxx(), out minimum, out maximum, sharedAxis);
            chart.ahbn = minimum;
            chart.ahbo = maximum;
            chart.ahbl = true;
            chart.ahbm = sharedAxis;
        }
        else
        {
            // Without merging, only the primary series are measured here. The secondary range is
            // computed in the secondary axes section, where chart.ahbl is false.
            hasRange = Measure((IList)primarySeries.arxx(), out minimum, out maximum, chart.ahbz());
        }

        bool valueSetting1 = chart.ahbz().__n35135aaa6cc23891b40cb3f3();
        bool valueSetting2 = chart.ahbz().__n624b60c58c9d8bfb6ff1886c();
        bool valueSetting3 = chart.ahbz().__n59e19706d51d39f66711c265();
        bool valueSetting4 = chart.ahbz().__n670671cd97404156226e5079();

        if (chart.ahbl)
        {
            // ReferenceEquals tells which axis PickSmaller returned. The shared range is applied
            // to that axis only, using the first series of its group.
            if (!ReferenceEquals(chart.ahbm, chart.ahbz()))
            {
                ApplyLayoutConstraints(context, chart.ahca(), maximum, minimum, hasRange, chart.ahca().oym, secondaryFirst.__n4a44dc15364204a80fe80e90(), plotRect, secondaryRotated, secondarySeries.arxq(0));
            }
            else
            {
                ApplyLayoutConstraints(context, chart.ahbz(), maximum, minimum, hasRange, chart.ahbz().oym, primaryFirst.__n4a44dc15364204a80fe80e90(), plotRect, primaryRotated, primaryFirst);
            }

            // When both first series report mvz(), the shared result is followed by separate
            // ranges: each group is measured on its own axis, constraints are applied again, and
            // hlh runs on both value axes.
            if (primaryFirst.mvz() && secondaryFirst.mvz())
            {
                double recalcMinimum;
                double recalcMaximum;
                bool recalcRange = Measure((IList)primarySeries.arxx(), out recalcMinimum, out recalcMaximum, chart.ahbz());
                ApplyLayoutConstraints(context, chart.ahbz(), recalcMaximum, recalcMinimum, recalcRange, chart.ahbz().oym, primaryFirst.__n4a44dc15364204a80fe80e90(), plotRect, primaryRotated, primaryFirst);
                recalcRange = Measure((IList)secondarySeries.arxx(), out recalcMinimum, out recalcMaximum, chart.ahca());
                ApplyLayoutConstraints(context, chart.ahca(), recalcMaximum, recalcMinimum, recalcRange, chart.ahca().oym, secondaryFirst.__n4a44dc15364204a80fe80e90(), plotRect, secondaryRotated, secondarySeries.arxq(0));
                hlh(chart.ahbz());
                hlh(chart.ahca());
            }

            // After the constraints, the properties of the axis PickLarger returns are copied onto
            // the shared axis stored in chart.ahbm.
            ValueRange largerAxis = PickLarger(chart);
            CopyProperties(largerAxis, chart.ahbm);
        }
        else if (primaryFirst.__n4a44dc15364204a80fe80e90() != TokenKind.Bubble
            && primaryFirst.__n4a44dc15364204a80fe80e90() != TokenKind.Scatter)
        {
            ApplyLayoutConstraints(context, chart.ahbz(), maximum, minimum, hasRange, chart.ahbz().oym, primaryFirst.__n4a44dc15364204a80fe80e90(), plotRect, primaryRotated, primaryFirst);
        }

        bool categorySetting1 = chart.__n4a44dc15364204a80fe80e90().__n35135aaa6cc23891b40cb3f3();
        bool categorySetting2 = chart.__n4a44dc15364204a80fe80e90().__n624b60c58c9d8bfb6ff1886c();
        bool categorySetting3 = chart.__n4a44dc15364204a80fe80e90().__n59e19706d51d39f66711c265();
        bool categorySetting4 = chart.__n4a44dc15364204a80fe80e90().__n670671cd97404156226e5079();
        new SeriesCollection(chart);

        // When oyu is set, the primary category nodes are built from every series in the chart.
        // Otherwise they are built from the primary group only.
        if (chart.__n4a44dc15364204a80fe80e90().oyu)
        {
            LayoutNodes(context, chart.__n4a44dc15364204a80fe80e90(), chart.__n4a44dc15364204a80fe80e90().oym, plotRect, primaryFirst.__n4a44dc15364204a80fe80e90(), seriesList, primaryRotated);
        }
        else
        {
            LayoutNodes(context, chart.__n4a44dc15364204a80fe80e90(), chart.__n4a44dc15364204a80fe80e90().oym, plotRect, primaryFirst.__n4a44dc15364204a80fe80e90(), primarySeries, primaryRotated);
        }

        // Primary value axis labels.
        if (!MathHelper2.ayiw(plotRect) && chart.ahbz().__n19581e27de7ced00ff1ce50b() && !primaryFirst.mvz())
        {
            ApplyDockLayout(chart.ahbz(), chart.__n4a44dc15364204a80fe80e90(), primarySeries, chart);
            // The label size and the separate item size are both passed to ApplyDockLayout, which
            // reserves their space by shrinking plotRect through ref.
            Size valueLabelSize = LabelLayout2.MeasureRadarLabels(context, chart.ahbz(), primaryFirst, primaryRotated);
            ToggleWrap(chart.ahbz(), primaryRotated);
            SizeF valueLabelArea = primaryRotated
                ? new SizeF(plotRect.Width * 0.9f, plotRect.Height * 0.2f)
                : new SizeF(plotRect.Width * 0.2f, plotRect.Height * 0.9f);
            Size valueItemSize = RotatedTextRenderer.MeasureItem(chart, chart.ahbz().ozb(), valueLabelArea, outerRect);
            ApplyDockLayout(chart, context, chart.ahbz(), valueLabelSize, valueItemSize, ref plotRect, primaryRotated);
        }

        // Primary category axis labels.
        if (!MathHelper2.ayiw(plotRect) && !axesHidden && chart.__n4a44dc15364204a80fe80e90().__n19581e27de7ced00ff1ce50b() && !primaryFirst.mvz())
        {
            ApplyDockLayout(chart.__n4a44dc15364204a80fe80e90(), chart.ahbz(), primarySeries, chart);
            // The category area counts as cramped at 15 pixels or less, or when it is no taller
            // than the axis's __n785f3ec7eb32f30b90cd0fcf() height. Measuring then uses a
            // rectangle that is taller by twice that height.
            bool categoryCramped = plotRect.Height <= 15
                || plotRect.Height <= chart.__n4a44dc15364204a80fe80e90().__n785f3ec7eb32f30b90cd0fcf().__n5feceb66ffc86f38d952786c().Height;
            Rectangle categoryRect = new Rectangle(plotRect.X, plotRect.Y, plotRect.Width, plotRect.Height);
            if (categoryCramped)
            {
                categoryRect.Height += 2 * chart.__n4a44dc15364204a80fe80e90().__n785f3ec7eb32f30b90cd0fcf().__n5feceb66ffc86f38d952786c().Height;
            }
            Size categorySize = LabelLayout2.MeasureLayout(context, chart.__n4a44dc15364204a80fe80e90(), categoryRect, primaryOffset, primaryRotated, primaryFirst);
            // Adding 0.5 before the int cast rounds the non-negative sum to the nearest whole
            // number: 12.3 gives 12, and 12.6 gives 13.
            int categoryDepth = (int)(chart.__n4a44dc15364204a80fe80e90().ozm().hmn() + chart.__n4a44dc15364204a80fe80e90().ozt() + chart.__n4a44dc15364204a80fe80e90().ozu() + 0.5);
            if (chart.ahbx().arxt() != null)
            {
                // When arxt() returns an array, the depth is multiplied by one plus its length. A
                // depth of 12 with a length of 2 becomes 12 + 24 = 36.
                categoryDepth += categoryDepth * chart.ahbx().arxt().Length;
            }
            // Only Bar and BarStacked first series add the measured item height to the category
            // depth.
            if (primaryFirst.__n4a44dc15364204a80fe80e90() == TokenKind.BarStacked
                || primaryFirst.__n4a44dc15364204a80fe80e90() == TokenKind.Bar)
            {
                ToggleWrap(chart.__n4a44dc15364204a80fe80e90(), primaryRotated);
                SizeF categoryItemArea = primaryRotated
                    ? new SizeF(plotRect.Width * 0.2f, plotRect.Height * 0.9f)
                    : new SizeF(plotRect.Width * 0.9f, plotRect.Height * 0.2f);
                Size categoryItemSize = RotatedTextRenderer.MeasureItem(chart, chart.__n4a44dc15364204a80fe80e90().ozb(), categoryItemArea, outerRect);
                categoryDepth += categoryItemSize.Height;
            }
            // A cramped category area is still measured but not docked, so its labels take no
            // space from plotRect.
            if (!categoryCramped)
            {
                ApplyDockLayout(chart, context, chart.__n4a44dc15364204a80fe80e90(), categorySize, categoryDepth, ref plotRect, primaryRotated);
            }
        }

        // Secondary axes.
        if (secondarySeries.Count > 0)
        {
            // Without a shared range, the secondary value range is computed and applied here, now
            // against the plotRect left after the primary labels.
            if (!chart.ahbl)
            {
                double secondaryMinimum;
                double secondaryMaximum;
                bool secondaryRange = Measure((IList)secondarySeries.arxx(), out secondaryMinimum, out secondaryMaximum, chart.ahca());
                ApplyLayoutConstraints(context, chart.ahca(), secondaryMaximum, secondaryMinimum, secondaryRange, chart.ahca().oym, secondaryFirst.__n4a44dc15364204a80fe80e90(), plotRect, secondaryRotated, secondarySeries.arxq(0));
            }

            LayoutSeries(chart.ahca(), secondarySeries);
            // When oyu is set, the secondary category axis copies oym and four further properties
            // from the primary category axis instead of building its own nodes.
            if (chart.__n4a44dc15364204a80fe80e90().oyu)
            {
                chart.ahbt().oym = chart.__n4a44dc15364204a80fe80e90().oym;
                chart.ahbt().__n4e07408562bedb8b60ce05c1(chart.__n4a44dc15364204a80fe80e90().__nb17ef6d19c7a5b1ee83b907c());
                chart.ahbt().__nef2d127de37b942baad06145(chart.__n4a44dc15364204a80fe80e90().__nf5ca38f748a1d6eaf726b8a4());
                chart.ahbt().ozb(chart.__n4a44dc15364204a80fe80e90().__n8527a891e224136950ff32ca());
                chart.ahbt().ozf(chart.__n4a44dc15364204a80fe80e90().__n4ec9599fc203d176a301536c());
            }
            else
            {
                LayoutNodes(context, chart.ahbt(), chart.ahbt().oym, plotRect, secondaryFirst.__n4a44dc15364204a80fe80e90(), secondarySeries, secondaryRotated);
            }
            LayoutSeries(chart.ahbt(), secondarySeries);

            if (!MathHelper2.ayiw(plotRect) && chart.ahca().__n19581e27de7ced00ff1ce50b() && !secondaryFirst.mvz())
            {
                ApplyDockLayout(chart.ahca(), chart.ahbt(), secondarySeries, chart);
                Size secondaryValueSize = LabelLayout2.MeasureRadarLabels(context, chart.ahca(), secondaryFirst, secondaryRotated);
                ToggleWrap(chart.ahca(), secondaryRotated);
                SizeF secondaryValueArea = secondaryRotated
                    ? new SizeF(plotRect.Width * 0.9f, plotRect.Height * 0.2f)
                    : new SizeF(plotRect.Width * 0.2f, plotRect.Height * 0.9f);
                Size secondaryValueItemSize = RotatedTextRenderer.MeasureItem(chart, chart.ahca().ozb(), secondaryValueArea, outerRect);
                // The secondary value axis's oyn is reset to 0 when it equals the oyn of the
                // primary axis that runs the same way, unless its value is 3. The primary axis is
                // ahbz when rotations match, and the category axis when they differ.
                if (chart.ahca().oyn != 3
                    && chart.ahca().oyn == (primaryRotated != secondaryRotated ? chart.__n4a44dc15364204a80fe80e90().oyn : chart.ahbz().oyn))
                {
                    chart.ahca().oyn = 0;
                }
                ApplyDockLayout(chart, context, chart.ahca(), secondaryValueSize, secondaryValueItemSize, ref plotRect, secondaryRotated);
            }

            if (!MathHelper2.ayiw(plotRect) && !axesHidden && chart.ahbt().__n19581e27de7ced00ff1ce50b() && !secondaryFirst.mvz())
            {
                ApplyDockLayout(chart.ahbt(), chart.ahca(), secondarySeries, chart);
                Size secondaryCategorySize = LabelLayout2.MeasureLayout(context, chart.ahbt(), plotRect, secondaryOffset, secondaryRotated, secondaryFirst);
                int secondaryCategoryDepth = (int)(chart.ahbt().ozm().hmn() + chart.ahbt().ozt() + chart.ahbt().ozu() + 0.5);
                if (secondaryFirst.__n4a44dc15364204a80fe80e90() == TokenKind.BarStacked
                    || secondaryFirst.__n4a44dc15364204a80fe80e90() == TokenKind.Bar)
                {
                    ToggleWrap(chart.ahbt(), secondaryRotated);
                    SizeF secondaryItemArea = secondaryRotated
                        ? new SizeF(plotRect.Width * 0.2f, plotRect.Height * 0.9f)
                        : new SizeF(plotRect.Width * 0.9f, plotRect.Height * 0.2f);
                    Size secondaryItemSize = RotatedTextRenderer.MeasureItem(chart, chart.ahbt().ozb(), secondaryItemArea, outerRect);
                    secondaryCategoryDepth += secondaryItemSize.Height;
                }
                // The same oyn rule applies to the secondary category axis, with the primary axes
                // swapped for the comparison.
                if (chart.ahbt().oyn != 3
                    && chart.ahbt().oyn == (primaryRotated != secondaryRotated ? chart.ahbz().oyn : chart.__n4a44dc15364204a80fe80e90().oyn))
                {
                    chart.ahbt().oyn = 0;
                }
                ApplyDockLayout(chart, context, chart.ahbt(), secondaryCategorySize, secondaryCategoryDepth, ref plotRect, secondaryRotated);
            }
        }

        // Primary value axis margins.
        if (!MathHelper2.ayiw(plotRect) && chart.ahbz().__n19581e27de7ced00ff1ce50b()
            && chart.ahbz().__n6f4b6612125fb3a0daecd279() != LayoutMode2.None && !primaryFirst.mvz())
        {
            // Value margins are applied only when the area is not cramped by the same 15-pixel or
            // label-height rule used for the category labels.
            bool valueCramped = plotRect.Height <= 15
                || plotRect.Height <= chart.ahbz().__n785f3ec7eb32f30b90cd0fcf().__n5feceb66ffc86f38d952786c().Height;
            if (!valueCramped)
            {
                LabelLayout2.LayoutCellText(context, chart.ahbz(), primaryFirst, primaryRotated);
                float valueMarginA = chart.ahbz().oyk;
                float valueMarginB = chart.ahbz().oyl;
                if (primaryRotated)
                {
                    // Each margin is met by pulling plotRect in from outerRect until the gap
                    // reaches the margin. With outerRect.X 10, plotRect.X 14 and a margin of 10,
                    // the shift is (int)(10 - 4) = 6, so X becomes 20 and the width loses 6.
                    if (plotRect.X - outerRect.X < valueMarginA)
                    {
                        int shift = (int)(valueMarginA - (plotRect.X - outerRect.X));
                        plotRect.X += shift;
                        plotRect.Width -= shift;
                    }
                    if (outerRect.Right - plotRect.Right < valueMarginB)
                    {
                        int shift = (int)(valueMarginB - (outerRect.Right - plotRect.Right));
                        plotRect.Width -= shift;
                    }
                }
                else
                {
                    if (plotRect.Y - outerRect.Y < valueMarginB)
                    {
                        int shift = (int)(valueMarginB - (plotRect.Y - outerRect.Y));
                        plotRect.Y += shift;
                        plotRect.Height -= shift;
                    }
                    // For an upright group, oyl sets the top gap and oyk the bottom gap. The
                    // rotated branch above uses oyk for the left and oyl for the right.
                    if (outerRect.Bottom - plotRect.Bottom < valueMarginA)
                    {
                        int shift = (int)(valueMarginA - (outerRect.Bottom - plotRect.Bottom));
                        plotRect.Height -= shift;
                    }
                }
            }
        }

        // Primary category axis margins.
        if (!MathHelper2.ayiw(plotRect) && chart.__n4a44dc15364204a80fe80e90().__n19581e27de7ced00ff1ce50b()
            && chart.__n4a44dc15364204a80fe80e90().__n6f4b6612125fb3a0daecd279() != LayoutMode2.None && !primaryFirst.mvz()
            && (chart.__n4a44dc15364204a80fe80e90().oyk > 0f || chart.__n4a44dc15364204a80fe80e90().oyl > 0f))
        {
            float categoryMarginA = chart.__n4a44dc15364204a80fe80e90().oyk;
            float categoryMarginB = chart.__n4a44dc15364204a80fe80e90().oyl;
            if (primaryRotated)
            {
                if (plotRect.Y - outerRect.Y < categoryMarginB)
                {
                    int shift = (int)(categoryMarginB - (plotRect.Y - outerRect.Y));
                    plotRect.Y += shift;
                    plotRect.Height -= shift;
                }
                if (outerRect.Bottom - plotRect.Bottom < categoryMarginA)
                {
                    int shift = (int)(categoryMarginA - (outerRect.Bottom - plotRect.Bottom));
                    plotRect.Height -= shift;
                }
            }
            else
            {
                if (plotRect.X - outerRect.X < categoryMarginA)
                {
                    int shift = (int)(categoryMarginA - (plotRect.X - outerRect.X));
                    plotRect.X += shift;
                    plotRect.Width -= shift;
                }
                if (outerRect.Right - plotRect.Right < categoryMarginB)
                {
                    int shift = (int)(categoryMarginB - (outerRect.Right - plotRect.Right));
                    plotRect.Width -= shift;
                }
            }
        }

        // Secondary axis margins.
        if (secondarySeries.Count > 0)
        {
            if (!MathHelper2.ayiw(plotRect) && chart.ahca().__n19581e27de7ced00ff1ce50b()
                && chart.ahca().__n6f4b6612125fb3a0daecd279() != LayoutMode2.None && !secondaryFirst.mvz())
            {
                if (secondaryRotated)
                {
                    // The secondary value axis needs half of oyg (rotated) or half of oyh on each
                    // side. A gap of 3 with oyg of 20 moves the edge in by (int)(10 - 3) = 7.
                    float halfWidth = chart.ahca().oyg / 2f;
                    if (plotRect.X - outerRect.X < halfWidth)
                    {
                        int shift = (int)(halfWidth - (plotRect.X - outerRect.X));
                        plotRect.X += shift;
                        plotRect.Width -= shift;
                    }
                    if (outerRect.Right - plotRect.Right < halfWidth)
                    {
                        int shift = (int)(halfWidth - (outerRect.Right - plotRect.Right));
                        plotRect.Width -= shift;
                    }
                }
                else
                {
                    float halfHeight = chart.ahca().oyh / 2f;
                    if (plotRect.Y - outerRect.Y < halfHeight)
                    {
                        int shift = (int)(halfHeight - (plotRect.Y - outerRect.Y));
                        plotRect.Y += shift;
                        plotRect.Height -= shift;
                    }
                    if (outerRect.Bottom - plotRect.Bottom < halfHeight)
                    {
                        int shift = (int)(halfHeight - (outerRect.Bottom - plotRect.Bottom));
                        plotRect.Height -= shift;
                    }
                }
            }

            // The secondary category margins use half of oyh when rotated and half of oyg when
            // upright, the reverse of the secondary value axis. They also require oyk or oyl to be
            // positive.
            if (!MathHelper2.ayiw(plotRect) && chart.ahbt().__n19581e27de7ced00ff1ce50b()
                && chart.ahbt().__n6f4b6612125fb3a0daecd279() != LayoutMode2.None && !secondaryFirst.mvz()
                && (chart.ahbt().oyk > 0f || chart.ahbt().oyl > 0f))
            {
                if (secondaryRotated)
                {
                    float halfHeight = chart.ahbt().oyh / 2f;
                    if (plotRect.Y - outerRect.Y < halfHeight)
                    {
                        int shift = (int)(halfHeight - (plotRect.Y - outerRect.Y));
                        plotRect.Y += shift;
                        plotRect.Height -= shift;
                    }
                    if (outerRect.Bottom - plotRect.Bottom < halfHeight)
                    {
                        int shift = (int)(halfHeight - (outerRect.Bottom - plotRect.Bottom));
                        plotRect.Height -= shift;
                    }
                }
                else
                {
                    float halfWidth = chart.ahbt().oyg / 2f;
                    if (plotRect.X - outerRect.X < halfWidth)
                    {
                        int shift = (int)(halfWidth - (plotRect.X - outerRect.X));
                        plotRect.X += shift;
                        plotRect.Width -= shift;
                    }
                    if (outerRect.Right - plotRect.Right < halfWidth)
                    {
                        int shift = (int)(halfWidth - (outerRect.Right - plotRect.Right));
                        plotRect.Width -= shift;
                    }
                }
            }
        }

        // The rectangle is stored before ArrangeChartItems, which can change plotRect through ref.
        // The final value is stored on ahby() and passed to the cell drawer after that call.
        chart.ahbs(new RectangleF(plotRect.X, plotRect.Y, plotRect.Width, plotRect.Height));
        if (!MathHelper2.ayiw(plotRect))
        {
            ArrangeChartItems(context, chart, primaryFirst, secondaryFirst, ref plotRect);
        }
        chart.ahby().agyr = new Rectangle(plotRect.X, plotRect.Y, plotRect.Width, plotRect.Height);
        CellDrawer.msp(chart.ahbw(), plotRect);

        // Titles are centered only now, because they center on the final plot rectangle. Centering
        // them earlier would leave them off-center after the margin and item adjustments.
        if (chart.__n4a44dc15364204a80fe80e90().ozn().__n5feceb66ffc86f38d952786c())
        {
            CenterOnParent(chart.__n4a44dc15364204a80fe80e90(), primaryRotated);
        }
        if (chart.ahbz().ozn().__n5feceb66ffc86f38d952786c())
        {
            CenterOnParent(chart.ahbz(), primaryRotated);
        }
        if (chart.ahbt().ozn().__n5feceb66ffc86f38d952786c() && secondarySeries.Count > 0)
        {
            CenterOnParent(chart.ahbt(), secondaryRotated);
        }
        if (chart.ahca().ozn().__n5feceb66ffc86f38d952786c() && secondarySeries.Count > 0)
        {
            CenterOnParent(chart.ahca(), secondaryRotated);
        }

        // Thin out value labels that do not fit.
        if (!MathHelper2.ayiw(plotRect) && chart.ahbz().__n19581e27de7ced00ff1ce50b() && !primaryFirst.mvz())
        {
            // hle returns the extent the value labels need. Thinning starts only when that extent
            // exceeds the available length, the available length is not 0, and there are more
            // labels than minimumCount.
            int valueExtent = hle(context, chart.ahbz(), primaryRotated, primaryFirst, plotRect);
            int valueAvailable = primaryRotated ? plotRect.Width : plotRect.Height;
            bool valueTooSmall = plotRect.Height <= 15
                || plotRect.Height <= chart.ahbz().__n785f3ec7eb32f30b90cd0fcf().__n5feceb66ffc86f38d952786c().Height;
            // A cramped value area (height at most 15 or at most the label height) allows thinning
            // from 3 labels, and a normal area from 4.
            int minimumCount = valueTooSmall ? 2 : 3;
            if (valueSetting1 && chart.ahbz().oym.Count > minimumCount && valueExtent > valueAvailable && valueAvailable != 0)
            {
                double previousCount = chart.__n2c624232cdd221771294dfbb().__nb17ef6d19c7a5b1ee83b907c();
                // The labels are cleared and the four saved settings are written back before
                // ApplyLayoutConstraints is rerun on the smaller rectangle. When the count read
                // afterwards is greater than before, the labels are measured again.
                chart.ahbz().oym.Clear();
                chart.ahbz().__n2c624232cdd221771294dfbb(valueSetting1);
                chart.ahbz().__n19581e27de7ced00ff1ce50b(valueSetting2);
                chart.ahbz().__n7902699be42c8a8e46fbbb45(valueSetting3);
                chart.ahbz().__n7902699be42c8a8e46fbbb45(valueSetting4);
                ApplyLayoutConstraints(context, chart.ahbz(), maximum, minimum, hasRange, chart.ahbz().oym, primaryFirst.__n4a44dc15364204a80fe80e90(), plotRect, primaryRotated, primaryFirst);
                if (chart.ahbz().__nb17ef6d19c7a5b1ee83b907c() > previousCount)
                {
                    LabelLayout2.MeasureRadarLabels(context, chart.ahbz(), primaryFirst, primaryRotated);
                }
            }
        }

        // Thin out category labels that do not fit.
        if (chart.ahby().__n4fc82b26aecb47d2868c4efb() && chart.__n4a44dc15364204a80fe80e90().__n19581e27de7ced00ff1ce50b()
            && primaryFirst.__n4a44dc15364204a80fe80e90() == TokenKind.BarStacked)
        {
            int categoryExtent = hle(context, chart.__n4a44dc15364204a80fe80e90(), true, primaryFirst, plotRect);
            int categoryAvailable = primaryRotated ? plotRect.Width : plotRect.Height;
            if (categorySetting1 && chart.__n4a44dc15364204a80fe80e90().oym.Count > 3
                && categoryExtent > categoryAvailable && categoryAvailable != 0)
            {
                chart.__n4a44dc15364204a80fe80e90().oym.Clear();
                chart.__n4a44dc15364204a80fe80e90().__n2c624232cdd221771294dfbb(categorySetting1);
                chart.__n4a44dc15364204a80fe80e90().__n19581e27de7ced00ff1ce50b(categorySetting2);
                chart.__n4a44dc15364204a80fe80e90().__n7902699be42c8a8e46fbbb45(categorySetting3);
                chart.__n4a44dc15364204a80fe80e90().__n7902699be42c8a8e46fbbb45(categorySetting4);
                LayoutNodes(context, chart.__n4a44dc15364204a80fe80e90(), chart.__n4a44dc15364204a80fe80e90().oym, plotRect, primaryFirst.__n4a44dc15364204a80fe80e90(), primarySeries, primaryRotated);
            }
        }

        // For a rotated primary group with valueSetting1 set, the series are laid out along the
        // value axis using the final plot width.
        if (!MathHelper2.ayiw(plotRect) && primaryRotated && valueSetting1)
        {
            LayoutSeries(chart.ahbz(), maximum, minimum, chart.__n6b51d431df5d7f141cbececc(), (float)plotRect.Width, primaryRotated, seriesList.arxq(0), valueSetting3, valueSetting4, valueSetting1);
        }

        if (!MathHelper2.ayiw(plotRect) && hld(chart.__n6b51d431df5d7f141cbececc()))
        {
            GraphRenderer.DrawSeries(context, seriesList, plotRect, seriesList.arxv(), categorySetting1, categorySetting2, categorySetting3, categorySetting4, valueSetting1, valueSetting2, valueSetting3, valueSetting4);
        }

        // Axis line end points.
        chart.ahby().agzl();
        plotRect = chart.ahby().agyq;
        // valueX and valueY are the positions where the primary value axis crosses the plot area.
        // categoryY and categoryX are where the primary category axis crosses. The secondary
        // results are not kept.
        float valueX = InterpolateValue(chart.ahbz(), plotRect.X, plotRect.Width, primaryRotated);
        chart.ahbz().__n4b227777d4dd1fc61c6f884f();
        InterpolateValue(chart.ahca(), plotRect.X, plotRect.Width, secondaryRotated);
        chart.ahca().__n4b227777d4dd1fc61c6f884f();
        float valueY = InterpolateValue(chart.ahbz(), plotRect.Y, plotRect.Height, primaryRotated);
        InterpolateValue(chart.ahca(), plotRect.Y, plotRect.Height, secondaryRotated);
        float categoryY = InterpolateAcrossRange(chart.__n4a44dc15364204a80fe80e90(), plotRect.Y, plotRect.Height, primaryRotated, primarySeries);
        InterpolateAcrossRange(chart.ahbt(), plotRect.Y, plotRect.Height, secondaryRotated, secondarySeries);

        float categoryX;
        // For Bar and BarStacked, the category crossing point is found with InterpolateValue and
        // the rotation inverted, not with InterpolateAcrossRange over the series.
        if (primaryFirst.__n4a44dc15364204a80fe80e90() == TokenKind.Bar
            || primaryFirst.__n4a44dc15364204a80fe80e90() == TokenKind.BarStacked)
        {
            categoryX = InterpolateValue(chart.__n4a44dc15364204a80fe80e90(), plotRect.X, plotRect.Width, !primaryRotated);
        }
        else
        {
            categoryX = InterpolateAcrossRange(chart.__n4a44dc15364204a80fe80e90(), plotRect.X, plotRect.Width, primaryRotated, primarySeries);
        }

        if (secondaryFirst.__n4a44dc15364204a80fe80e90() == TokenKind.Bar
            || secondaryFirst.__n4a44dc15364204a80fe80e90() == TokenKind.BarStacked)
        {
            InterpolateValue(chart.ahbt(), plotRect.X, plotRect.Width, !secondaryRotated);
        }
        else
        {
            InterpolateAcrossRange(chart.ahbt(), plotRect.X, plotRect.Width, secondaryRotated, secondarySeries);
        }

        // The primary category axis line sits at the crossing point of the value axis. It is
        // vertical at valueX when rotated and horizontal at valueY otherwise. The
        // __n44cb730c420480a0477b505a() flag decides which end is passed to ozb and which to
        // __n6b86b273ff34fce19d6b804e.
        if (primaryRotated)
        {
            PointF start = new PointF(valueX, plotRect.Y);
            PointF end = new PointF(valueX, plotRect.Bottom);
            if (chart.__n4a44dc15364204a80fe80e90().__n44cb730c420480a0477b505a())
            {
                chart.__n4a44dc15364204a80fe80e90().ozb(start);
                chart.__n4a44dc15364204a80fe80e90().__n6b86b273ff34fce19d6b804e(end);
            }
            else
            {
                chart.__n4a44dc15364204a80fe80e90().ozb(end);
                chart.__n4a44dc15364204a80fe80e90().__n6b86b273ff34fce19d6b804e(start);
            }
        }
        else
        {
            PointF start = new PointF(plotRect.X, valueY);
            PointF end = new PointF(plotRect.Right, valueY);
            // In the upright case the flag has the reverse effect: when it is true, the right end
            // goes to ozb. The rotated branch above passes the top end instead.
            if (chart.__n4a44dc15364204a80fe80e90().__n44cb730c420480a0477b505a())
            {
                chart.__n4a44dc15364204a80fe80e90().ozb(end);
                chart.__n4a44dc15364204a80fe80e90().__n6b86b273ff34fce19d6b804e(start);
            }
            else
            {
                chart.__n4a44dc15364204a80fe80e90().ozb(start);
                chart.__n4a44dc15364204a80fe80e90().__n6b86b273ff34fce19d6b804e(end);
            }
        }

        // The secondary category axis line is placed from the primary crossing values valueX and
        // valueY, in the same way as the primary one.
        if (secondaryRotated)
        {
            PointF start = new PointF(valueX, plotRect.Y);
            PointF end = new PointF(valueX, plotRect.Bottom);
            if (chart.ahbt().__n44cb730c420480a0477b505a())
            {
                chart.ahbt().ozb(start);
                chart.ahbt().__n6b86b273ff34fce19d6b804e(end);
            }
            else
            {
                chart.ahbt().ozb(end);
                chart.ahbt().__n6b86b273ff34fce19d6b804e(start);
            }
        }
        else
        {
            PointF start = new PointF(plotRect.X, valueY);
            PointF end = new PointF(plotRect.Right, valueY);
            if (chart.ahbt().__n44cb730c420480a0477b505a())
            {
                chart.ahbt().ozb(end);
                chart.ahbt().__n6b86b273ff34fce19d6b804e(start);
            }
            else
            {
                chart.ahbt().ozb(start);
                chart.ahbt().__n6b86b273ff34fce19d6b804e(end);
            }
        }

        // Value axis lines sit at the category crossing point. Rotated groups get a horizontal
        // line at categoryY and upright groups a vertical line at categoryX, with the ends again
        // ordered by the axis's own flag.
        if (primaryRotated)
        {
            PointF start = new PointF(plotRect.X, categoryY);
            PointF end = new PointF(plotRect.Right, categoryY);
            if (chart.ahbz().__n44cb730c420480a0477b505a())
            {
                chart.ahbz().ozb(end);
                chart.ahbz().__n6b86b273ff34fce19d6b804e(start);
            }
            else
            {
                chart.ahbz().ozb(start);
                chart.ahbz().__n6b86b273ff34fce19d6b804e(end);
            }
        }
        else
        {
            PointF start = new PointF(categoryX, plotRect.Y);
            PointF end = new PointF(categoryX, plotRect.Bottom);
            if (chart.ahbz().__n44cb730c420480a0477b505a())
            {
                chart.ahbz().ozb(start);
                chart.ahbz().__n6b86b273ff34fce19d6b804e(end);
            }
            else
            {
                chart.ahbz().ozb(end);
                chart.ahbz().__n6b86b273ff34fce19d6b804e(start);
            }
        }

        if (secondaryRotated)
        {
            PointF start = new PointF(plotRect.X, categoryY);
            PointF end = new PointF(plotRect.Right, categoryY);
            if (chart.ahca().__n44cb730c420480a0477b505a())
            {
                chart.ahca().ozb(end);
                chart.ahca().__n6b86b273ff34fce19d6b804e(start);
            }
            else
            {
                chart.ahca().ozb(start);
                chart.ahca().__n6b86b273ff34fce19d6b804e(end);
            }
        }
        else
        {
            PointF start = new PointF(categoryX, plotRect.Y);
            PointF end = new PointF(categoryX, plotRect.Bottom);
            if (chart.ahca().__n44cb730c420480a0477b505a())
            {
                chart.ahca().ozb(start);
                chart.ahca().__n6b86b273ff34fce19d6b804e(end);
            }
            else
            {
                chart.ahca().ozb(end);
                chart.ahca().__n6b86b273ff34fce19d6b804e(start);
            }
        }

        // LayoutRoot runs only after all axis end points are set. chart.ahbp is set true only on
        // this path, never after the early returns or the exception above.
        LayoutRoot(chart);
        chart.ahbp = true;
    }
}
