/*
 * Lays out a chart in place by starting from a working rectangle, `bounds`, and narrowing it step
 * by step. Each step carves out or insets space for something: the chart title, the agba()
 * element, the titles of agaw(), agbd(), agax() and agbe(), an optional table, label extents and
 * end margins. Series are split into a primary and a secondary collection, and the first series of
 * each decides the orientation flags that steer every later size and position choice. Results are
 * written into the chart and its sub-objects as they are computed, so later steps read state that
 * earlier steps left behind. The order of the steps therefore matters. Endpoints are set from the
 * final layoutBounds, then WalkNodes runs and chart.agas is set.
 */
using System.Collections;
using System.Drawing;

internal partial class LayoutEngine2
{
    /// <summary>
    /// Works only by mutating chart and its sub-objects. chart.agas is set at the very end, so an
    /// early return or an exception leaves it untouched by this call.
    /// </summary>
    internal static void Arrange(ChartModel chart)
    {
        // The single render context is fetched once here and passed to every measuring and layout
        // call below.
        RenderContext context = chart.__n5feceb66ffc86f38d952786c();
        // The full, unsplit collection. It is used later when agaw().opk is set, for
        // allSeries.aqql(0), and for RenderAxes.
        SeriesCollection allSeries = chart.agbb();
        // With no series at all, the method returns before reading or writing any layout state.
        if (chart.agbb().Count == 0)
        {
            return;
        }
        // A second early exit: if the largest group among all series is zero, there is nothing to
        // lay out.
        if (GetMaxGroupSize((IList)chart.agbb().aqqq()) == 0)
        {
            return;
        }
        // ExportTableRecords reports a problem as non-empty text, and "" means go on. The text
        // becomes the exception message, thrown before the series are split or any field below is
        // set.
        string error = ExportTableRecords(chart);
        if (error != "")
        {
            throw new System.ArgumentException(error);
        }

        // Each series lands in exactly one collection: an mnm() of AxisKind 1 goes to
        // primarySeries, and every other value goes to secondarySeries. secondarySeries.Count > 0
        // gates all secondary-side work below.
        SeriesCollection primarySeries = new SeriesCollection(chart);
        SeriesCollection secondarySeries = new SeriesCollection(chart);
        foreach (DataSeries series in allSeries)
        {
            if (series.mnm() != (AxisKind)1)
            {
                secondarySeries.aqqj(series);
            }
            else
            {
                primarySeries.aqqj(series);
            }
        }

        // Sets opk on both agax() and agaw() in one step. agaw().opk later chooses allSeries over
        // primarySeries for LayoutNodes, and makes agax() take agaw()'s results instead of running
        // its own layout.
        if (!chart.__n2fca346db656187102ce806a().__n19581e27de7ced00ff1ce50b() && IsValidSeriesData(chart))
        {
            chart.agax().opk = true;
            chart.agaw().opk = true;
        }
        // Receives both split collections before ArrangeChildren runs, so the range update sees
        // the final split.
        UpdateSheetRanges(chart, primarySeries, secondarySeries);
        ArrangeChildren(chart);
        // The aqqd and aqqe flags are only ever set to true here, each when its matching list has
        // at least one entry.
        if (chart.__n4523540f1504cd17100c4835().__n5feceb66ffc86f38d952786c().Count > 0)
        {
            chart.agbb().aqqd = true;
        }
        if (chart.__n4523540f1504cd17100c4835().__n6b86b273ff34fce19d6b804e().Count > 0)
        {
            chart.agbb().aqqe = true;
        }
        // Each of the two lists passes through both SplitLevels and GetLastLevel. The results go
        // crosswise: aqql gets SplitLevels of the first list and GetLastLevel of the second, and
        // aqqj gets the other pair.
        chart.agbb().aqql(SplitLevels(chart.agbb().__n5feceb66ffc86f38d952786c()));
        chart.agbb().aqqj(SplitLevels(chart.agbb().__n6b86b273ff34fce19d6b804e()));
        chart.agbb().aqqj(GetLastLevel(chart.agbb().__n5feceb66ffc86f38d952786c()));
        chart.agbb().aqql(GetLastLevel(chart.agbb().__n6b86b273ff34fce19d6b804e()));
        // This copy and rebuild run only in the shared mode switched on at the opk assignments
        // above.
        if (chart.agax().opk)
        {
            CopyNodes(chart.__n2fca346db656187102ce806a(), chart.__n4e07408562bedb8b60ce05c1());
            RebuildChildren(chart);
        }

        // awzr runs twice per side: first here with aqqi()/aqqk() and the whole collection, then
        // below with agbd()/agbe() and that side's first series.
        MathUtil.awzr(chart.agaw(), chart.agbb().aqqi(), primarySeries);
        MathUtil.awzr(chart.agax(), chart.agbb().aqqk(), secondarySeries);
        // When there are no primary series, a new DataSeries built with null and ElementKind2 14
        // is used, so the many mnn() and moa() reads below always have an object.
        DataSeries primaryFirst = primarySeries.Count > 0 ? primarySeries.aqql(0) : new DataSeries(chart, null, (ElementKind2)14);
        // Same fallback as primaryFirst, written as a default that is replaced when a secondary
        // series exists. Note it reads element 0 through aqqj rather than aqql.
        DataSeries secondaryFirst = new DataSeries(chart, null, (ElementKind2)14);
        if (secondarySeries.Count > 0)
        {
            secondaryFirst = (DataSeries)secondarySeries.aqqj(0);
        }
        MathUtil.awzr(chart.agaw(), chart.agbd(), primarySeries, primaryFirst);
        MathUtil.awzr(chart.agax(), chart.agbe(), secondarySeries, secondaryFirst);
        // These two flags drive every orientation choice below. They pick which dimension gets 20%
        // and which 90% of a title box, whether margins shrink bounds horizontally or vertically,
        // and whether axis lines run vertically or horizontally.
        bool primaryFlipped = IsHiddenKind(primaryFirst.mnn());
        bool secondaryFlipped = IsHiddenKind(secondaryFirst.mnn());
        WalkTrees(chart, primaryFlipped, secondaryFlipped);
        // The result is both stored on agba().atuy and used in the placement test for agba()
        // below.
        bool hasBackground = BackgroundPainter.mkn(chart);
        chart.agba().atuy = hasBackground;
        hiy(chart);
        // The starting rectangle is the chart size inset by EdgeMargin on every side. The chart's
        // __nd4735e3a265e16eee03f5971() and __n4e07408562bedb8b60ce05c1() values serve as width
        // and height, so with EdgeMargin written as m, an 800 by 600 chart starts at (m, m,
        // 800-2m, 600-2m).
        Rectangle bounds = new Rectangle(EdgeMargin, EdgeMargin, chart.__nd4735e3a265e16eee03f5971() - EdgeMargin * 2, chart.__n4e07408562bedb8b60ce05c1() - EdgeMargin * 2);

        // The chart title is measured inside a box of 80% of bounds width and 50% of bounds
        // height. It then takes a strip off the top of bounds: for a title 30 high, Y grows by
        // 30+Gap and Height shrinks by the same amount, so the bottom edge stays put.
        if (chart.agbg().kbq())
        {
            SizeF titleArea = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.5f);
            Size titleSize = Painter.kbb(context, chart.agbg(), titleArea);
            // Centering uses the full chart width, not bounds, with integer division, so an odd
            // leftover puts the title one pixel nearer the left.
            chart.agbg().kbo().originalBounds.X = (chart.__nd4735e3a265e16eee03f5971() - titleSize.Width) / 2;
            chart.agbg().kbo().originalBounds.Y = EdgeMargin;
            chart.agbg().kbo().originalBounds.Size = titleSize;
            bounds.Y += titleSize.Height + Gap;
            bounds.Height -= titleSize.Height + Gap;
        }

        // Only when this chart flag is true does agba() take space from bounds. Both painter
        // overloads below receive bounds by ref and may change it.
        if (chart.__nc6f3ac57944a531490cd3990())
        {
            // The widest-series path is taken only without secondary series, and only when the
            // primary kind is 44 or 35 or the background check passed. Every other case runs
            // Arrange2 first and then the plain overload.
            if (secondarySeries.Count == 0 && (primaryFirst.mnn() == (ElementKind2)44 || primaryFirst.mnn() == (ElementKind2)35 || hasBackground))
            {
                DataSeries widestSeries = primaryFirst;
                // For kinds 35 and 36, the chosen series can be swapped for a wider one. The scan
                // starts at index 1 of chart.agbb(), with primaryFirst as the first candidate.
                if (primaryFirst.__n8527a891e224136950ff32ca() == (ElementKind2)35 || primaryFirst.__n8527a891e224136950ff32ca() == (ElementKind2)36)
                {
                    // A candidate replaces the current choice only when its
                    // __n4fc82b26aecb47d2868c4efb() count is strictly greater than the current
                    // series' mnb() count. Equal counts keep the earlier choice, and a null list
                    // on either side skips that index.
                    for (int index = 1; index < chart.agbb().Count; index++)
                    {
                        if (chart.agbb().aqqj(index).__n4fc82b26aecb47d2868c4efb() != null
                            && widestSeries.mnb() != null
                            && chart.agbb().aqqj(index).__n4fc82b26aecb47d2868c4efb().Count > widestSeries.mnb().Count)
                        {
                            widestSeries = chart.agbb().aqql(index);
                        }
                    }
                }
                // Uses the series picked above to size agba(). bounds comes back already narrowed.
                BackgroundPainter.mkn(context, chart.agba(), widestSeries, ref bounds);
            }
            else
            {
                // Arrange2 must run before the painter here, which then shrinks bounds without a
                // series argument.
                Arrange2(chart);
                BackgroundPainter.mkn(context, chart.agba(), ref bounds);
            }
        }

        // Four title blocks follow, in the order agaw(), agbd(), agax(), agbe(). Each one styles
        // its title, measures it, fixes ope and docks it with DockIntoRectangle, which takes space
        // from bounds. Earlier blocks therefore dock against a larger rectangle than later ones.
        if (chart.agaw().oqb().kbq())
        {
            ApplyBorderStyle(chart.agaw(), primaryFlipped);
            SizeF titleArea;
            // The box is narrow and tall (20% by 90%) when flipped, and wide and short (90% by
            // 20%) otherwise. agbd() below uses the opposite proportions.
            if (primaryFlipped)
            {
                titleArea = new SizeF(bounds.Width * 0.2f, bounds.Height * 0.9f);
            }
            else
            {
                titleArea = new SizeF(bounds.Width * 0.9f, bounds.Height * 0.2f);
            }
            Size titleSize = Painter.kbb(context, chart.agaw().oqb(), titleArea);
            // agaw().ope is only ever cleared here, never set. It is cleared when agbd()'s level
            // equals 1 while its __n2c624232cdd221771294dfbb() flag is false, or when the level
            // differs from 1 while the flag is true. In every other case ope keeps its prior
            // value.
            if (chart.agbd().__n4e07408562bedb8b60ce05c1() == (Level)1)
            {
                if (!chart.agbd().__n2c624232cdd221771294dfbb())
                {
                    chart.agaw().ope = false;
                }
            }
            else if (chart.agbd().__n2c624232cdd221771294dfbb())
            {
                chart.agaw().ope = false;
            }
            DockIntoRectangle(chart.agaw(), ref bounds, primaryFlipped, titleSize);
        }

        if (chart.agbd().oqb().kbq())
        {
            ApplyBorderStyle(chart.agbd(), primaryFlipped);
            SizeF titleArea;
            if (primaryFlipped)
            {
                titleArea = new SizeF(bounds.Width * 0.9f, bounds.Height * 0.2f);
            }
            else
            {
                titleArea = new SizeF(bounds.Width * 0.2f, bounds.Height * 0.9f);
            }
            Size titleSize = Painter.kbb(context, chart.agbd().oqb(), titleArea);
            // Mirror of the agaw() rule with the two roles swapped: agbd().ope is cleared based on
            // agaw()'s level and flag.
            if (chart.agaw().__n4e07408562bedb8b60ce05c1() == (Level)1)
            {
                if (!chart.agaw().__n2c624232cdd221771294dfbb())
                {
                    chart.agbd().ope = false;
                }
            }
            else if (chart.agaw().__n2c624232cdd221771294dfbb())
            {
                chart.agbd().ope = false;
            }
            DockIntoRectangle(chart.agbd(), ref bounds, primaryFlipped, titleSize);
        }

        // The secondary title blocks are skipped when there are no secondary series, even if the
        // title itself reports true.
        if (chart.agax().oqb().kbq() && secondarySeries.Count > 0)
        {
            ApplyBorderStyle(chart.agax(), secondaryFlipped);
            SizeF titleArea;
            if (secondaryFlipped)
            {
                titleArea = new SizeF(bounds.Width * 0.2f, bounds.Height * 0.9f);
            }
            else
            {
                titleArea = new SizeF(bounds.Width * 0.9f, bounds.Height * 0.2f);
            }
            Size titleSize = Painter.kbb(context, chart.agax().oqb(), titleArea);
            // Unlike the primary blocks, ope is always assigned here. When the two sides' flags
            // differ, agax() is set opposite to agbd(); when they match, it is set opposite to
            // agaw().
            if (primaryFlipped != secondaryFlipped)
            {
                chart.agax().ope = !chart.agbd().ope;
            }
            else
            {
                chart.agax().ope = !chart.agaw().ope;
            }
            DockIntoRectangle(chart.agax(), ref bounds, secondaryFlipped, titleSize);
        }

        if (chart.agbe().oqb().kbq() && secondarySeries.Count > 0)
        {
            ApplyBorderStyle(chart.agbe(), secondaryFlipped);
            SizeF titleArea;
            if (secondaryFlipped)
            {
                titleArea = new SizeF(bounds.Width * 0.9f, bounds.Height * 0.2f);
            }
            else
            {
                titleArea = new SizeF(bounds.Width * 0.2f, bounds.Height * 0.9f);
            }
            Size titleSize = Painter.kbb(context, chart.agbe().oqb(), titleArea);
            // Same pairing rule as agax() but crossed: differing flags make agbe() opposite to
            // agaw(), and matching flags make it opposite to agbd().
            if (primaryFlipped != secondaryFlipped)
            {
                chart.agbe().ope = !chart.agaw().ope;
            }
            else
            {
                chart.agbe().ope = !chart.agbd().ope;
            }
            DockIntoRectangle(chart.agbe(), ref bounds, secondaryFlipped, titleSize);
        }

        // In auto-size mode, agav gets bounds moved up and left by InitialDepthLimit, with width
        // and height passed through awzu. bounds itself is not changed here.
        if (chart.agbc().AutoSize())
        {
            chart.agav(new Rectangle(bounds.X - InitialDepthLimit, bounds.Y - InitialDepthLimit, MathUtil.awzu(bounds.Width), MathUtil.awzu(bounds.Height)));
        }
        else
        {
            // In fixed mode, the stored plot rectangle is used instead of the shrunk bounds, after
            // negative and oversized edges are clamped.
            chart.agav(chart.agbc().Bounds());
            chart.agan = chart.agbc().Bounds();
            Rectangle plotBounds = chart.agbc().Bounds();
            // A negative top is absorbed into the height and the top is set to 0. For example, Y
            // -20 with height 300 becomes top 0 with height 280, so the bottom edge stays where it
            // was.
            if (plotBounds.Y < 0)
            {
                TextShape plot = chart.agbc();
                int height = plot.Height();
                plotBounds = chart.agbc().Bounds();
                plot.Height(height + plotBounds.Y);
                chart.agbc().__n4e07408562bedb8b60ce05c1(0);
            }
            plotBounds = chart.agbc().Bounds();
            if (plotBounds.X < 0)
            {
                TextShape plot = chart.agbc();
                int width = plot.Width();
                plotBounds = chart.agbc().Bounds();
                plot.Width(width + plotBounds.X);
                chart.agbc().Left(0);
            }
            // The right and bottom edges are clamped at 4000. For example, left 3500 with width
            // 700 gives width 500.
            if (chart.agbc().Width() + chart.agbc().Left() > 4000)
            {
                chart.agbc().Width(4000 - chart.agbc().Left());
            }
            if (chart.agbc().Height() + chart.agbc().Top() > 4000)
            {
                chart.agbc().Height(4000 - chart.agbc().Top());
            }
            // bounds is rebuilt from the computed offsets and sizes, then pushed right and down by
            // InitialDepthLimit.
            bounds.X = chart.agbc().ComputeLeftOffset();
            bounds.Y = chart.agbc().ComputeTopOffset();
            bounds.Width = chart.agbc().ComputeWidth();
            bounds.Height = chart.agbc().ComputeHeight();
            bounds.X += InitialDepthLimit;
            bounds.Y += InitialDepthLimit;
            // Keeps a gap of InitialDepthLimit at the right and bottom. With chart width W and
            // limit d, any rectangle whose Right+d exceeds W gets width W-d-X.
            if (bounds.Right + InitialDepthLimit > chart.__nd4735e3a265e16eee03f5971())
            {
                bounds.Width = chart.__nd4735e3a265e16eee03f5971() - InitialDepthLimit - bounds.X;
            }
            if (bounds.Bottom + InitialDepthLimit > chart.__n4e07408562bedb8b60ce05c1())
            {
                bounds.Height = chart.__n4e07408562bedb8b60ce05c1() - InitialDepthLimit - bounds.Y;
            }
            // In fixed mode, titles are positioned beside the plot rectangle and take no space
            // from it. This uses the same visibility and secondary-count conditions as the docking
            // blocks, but in the order agaw(), agax(), agbd(), agbe().
            if (chart.agaw().oqb().kbq())
            {
                PlaceBesideTarget(chart.agaw(), bounds, primaryFlipped);
            }
            if (chart.agax().oqb().kbq() && secondarySeries.Count > 0)
            {
                PlaceBesideTarget(chart.agax(), bounds, secondaryFlipped);
            }
            if (chart.agbd().oqb().kbq())
            {
                PlaceBesideTarget(chart.agbd(), bounds, primaryFlipped);
            }
            if (chart.agbe().oqb().kbq() && secondarySeries.Count > 0)
            {
                PlaceBesideTarget(chart.agbe(), bounds, secondaryFlipped);
            }
        }

        // Snapshot of bounds after titles and plot sizing. The margin passes below measure how far
        // bounds has already been inset by comparing against plotArea. originalBounds is replaced
        // later with the final rectangle.
        Rectangle plotArea = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        chart.agbc().originalBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        bool tableShown = false;
        // Computed before the table branch. It decides whether the table rectangle axbx is
        // positioned and an extra Gap removed.
        bool showTable = MatchesCellFilter(chart.agaw()) || IsSpecialValueKind(chart.__n6b51d431df5d7f141cbececc());
        if (chart.__ne29c9c180c6279b0b02abd6a())
        {
            BuildSchedule(chart);
            // When neither side is flipped and both orientation values differ from 2, the table
            // takes over category labelling. opd is zeroed and both alignments are set to 2 on
            // each side. tableShown then skips the category label shrinking for agaw() and agax()
            // below.
            if (!primaryFlipped && !secondaryFlipped
                && chart.__n4e07408562bedb8b60ce05c1().__n4e07408562bedb8b60ce05c1() != (Orientation3)2
                && chart.__n2fca346db656187102ce806a().__n4e07408562bedb8b60ce05c1() != (Orientation3)2)
            {
                chart.agaw().opd = 0;
                chart.__n4e07408562bedb8b60ce05c1().__n5feceb66ffc86f38d952786c((Alignment3)2);
                chart.__n4e07408562bedb8b60ce05c1().__n6b86b273ff34fce19d6b804e((Alignment3)2);
                chart.agax().opd = 0;
                chart.__n2fca346db656187102ce806a().__n5feceb66ffc86f38d952786c((Alignment3)2);
                chart.__n2fca346db656187102ce806a().__n6b86b273ff34fce19d6b804e((Alignment3)2);
                tableShown = true;
            }
            // The measured width comes off the left edge, and both heights come off the bottom.
            // For example, bounds (10,40,600,400) with a table size of 50 by 60 and a tableHeight
            // of 20 becomes (60,40,550,320).
            Size tableSize = GridRenderer2.MeasureContent(context, chart.__ne7f6c011776e8db7cd330b54(), bounds);
            chart.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(tableSize);
            int tableHeight = GridRenderer2.MeasureTableHeight(context, chart.__ne7f6c011776e8db7cd330b54(), bounds);
            chart.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(tableHeight);
            int totalHeight = tableSize.Height + tableHeight;
            bounds.X += tableSize.Width;
            bounds.Width -= tableSize.Width;
            bounds.Height -= totalHeight;
            // The table rectangle axbx starts at the new bottom edge, aligned with the narrowed X
            // and width. Gap more is then removed so the plot does not touch it.
            if (showTable)
            {
                chart.__ne7f6c011776e8db7cd330b54().axbx.X = bounds.X;
                chart.__ne7f6c011776e8db7cd330b54().axbx.Y = bounds.Bottom;
                chart.__ne7f6c011776e8db7cd330b54().axbx.Width = bounds.Width;
                bounds.Height -= Gap;
            }
        }

        // Group sizes per side feed MeasureLabels further down.
        int primaryGroupSize = GetMaxGroupSize((IList)primarySeries.aqqq());
        int secondaryGroupSize = GetMaxGroupSize((IList)secondarySeries.aqqq());
        bool rangeValid = false;
        double rangeStart;
        double rangeEnd;
        // When the ranges match, one extent spans both collections. It is recorded on the chart as
        // agaq, agar, agao and agap; otherwise only the primary range is computed, against agbd().
        // rangeStart and rangeEnd are assigned on both paths.
        if (RangesMatch(chart, (IList)primarySeries.aqqq(), (IList)secondarySeries.aqqq()))
        {
            ValueAxis sharedAxis = SelectLowerBound(chart);
            rangeValid = TryGetExtent(primarySeries.aqqq(), secondarySeries.aqqq(), out rangeStart, out rangeEnd, sharedAxis);
            chart.agaq = rangeStart;
            chart.agar = rangeEnd;
            chart.agao = true;
            chart.agap = sharedAxis;
        }
        else
        {
            rangeValid = GetValueRange((IList)primarySeries.aqqq(), out rangeStart, out rangeEnd, chart.agbd());
        }

        // These four agbd() settings are captured before any ApplyCellLayout call, so the
        // re-layout further down can restore them before running again.
        bool valueSetting1 = chart.agbd().__n35135aaa6cc23891b40cb3f3();
        bool valueSetting2 = chart.agbd().__n624b60c58c9d8bfb6ff1886c();
        bool valueSetting3 = chart.agbd().__n59e19706d51d39f66711c265();
        bool valueSetting4 = chart.agbd().__n670671cd97404156226e5079();
        double start;
        double end;
        bool valid;
        // In the shared-range case, the range is applied to agbd() when it is agap, and to agbe()
        // otherwise. Every ApplyCellLayout call passes end before start.
        if (chart.agao)
        {
            if ((object)chart.agap != (object)chart.agbd())
            {
                ApplyCellLayout(context, chart.agbe(), rangeEnd, rangeStart, rangeValid, chart.agbe().opc, secondaryFirst.mnn(), bounds, secondaryFlipped, secondarySeries.aqql(0));
            }
            else
            {
                ApplyCellLayout(context, chart.agbd(), rangeEnd, rangeStart, rangeValid, chart.agbd().opc, primaryFirst.mnn(), bounds, primaryFlipped, primaryFirst);
            }
            // When both first series report moa(), each side is laid out again with its own range
            // and copies its end fields. The shared pass above is then superseded for both.
            if (primaryFirst.moa() && secondaryFirst.moa())
            {
                valid = GetValueRange((IList)primarySeries.aqqq(), out start, out end, chart.agbd());
                ApplyCellLayout(context, chart.agbd(), end, start, valid, chart.agbd().opc, primaryFirst.mnn(), bounds, primaryFlipped, primaryFirst);
                valid = GetValueRange((IList)secondarySeries.aqqq(), out start, out end, chart.agbe());
                ApplyCellLayout(context, chart.agbe(), end, start, valid, chart.agbe().opc, secondaryFirst.mnn(), bounds, secondaryFlipped, secondarySeries.aqql(0));
                CopyEndFields(chart.agbd());
                CopyEndFields(chart.agbe());
            }
            // SelectUpperBound chooses the axis whose end state is paired with agap.
            ValueAxis upperAxis = SelectUpperBound(chart);
            CopyEndState(upperAxis, chart.agap);
        }
        else if (primaryFirst.mnn() != (ElementKind2)44 && primaryFirst.mnn() != (ElementKind2)35)
        {
            ApplyCellLayout(context, chart.agbd(), rangeEnd, rangeStart, rangeValid, chart.agbd().opc, primaryFirst.mnn(), bounds, primaryFlipped, primaryFirst);
        }

        bool categorySetting1 = chart.agaw().__n35135aaa6cc23891b40cb3f3();
        bool categorySetting2 = chart.agaw().__n624b60c58c9d8bfb6ff1886c();
        bool categorySetting3 = chart.agaw().__n59e19706d51d39f66711c265();
        bool categorySetting4 = chart.agaw().__n670671cd97404156226e5079();
        new SeriesCollection(chart);
        // With opk set, agaw() is laid out against every series rather than only the primary ones.
        if (chart.agaw().opk)
        {
            LayoutNodes(context, chart.agaw(), chart.agaw().opc, bounds, primaryFirst.mnn(), allSeries, primaryFlipped);
        }
        else
        {
            LayoutNodes(context, chart.agaw(), chart.agaw().opc, bounds, primaryFirst.mnn(), primarySeries, primaryFlipped);
        }

        // Value label space for agbd() is reserved only while awzw(bounds) is false, the agbd()
        // flag is on and primaryFirst.moa() is false. Labels and a title-like text in a 20% by 90%
        // box (swapped when flipped) are measured, then ShrinkByMargins insets bounds.
        if (!MathUtil.awzw(bounds) && chart.agbd().__n19581e27de7ced00ff1ce50b() && !primaryFirst.moa())
        {
            ComputeDockMode(chart.agbd(), chart.agaw(), primarySeries, chart);
            Size labelSize = DashPainter.MeasureAxisLabel(context, chart.agbd(), primaryFirst, primaryFlipped);
            ApplyFrameStyle(chart.agbd(), primaryFlipped);
            SizeF textArea;
            if (primaryFlipped)
            {
                textArea = new SizeF(bounds.Width * 0.9f, bounds.Height * 0.2f);
            }
            else
            {
                textArea = new SizeF(bounds.Width * 0.2f, bounds.Height * 0.9f);
            }
            // This Painter.kbb overload takes the chart and plotArea, whereas the title
            // measurements above pass the render context and a box only.
            Size textSize = Painter.kbb(chart, chart.agbd().__n4b227777d4dd1fc61c6f884f(), textArea, plotArea);
            ShrinkByMargins(chart, context, chart.agbd(), labelSize, textSize, ref bounds, primaryFlipped);
        }

        // The category label step is also skipped when the table took over labelling.
        if (!MathUtil.awzw(bounds) && !tableShown && chart.agaw().__n19581e27de7ced00ff1ce50b() && !primaryFirst.moa())
        {
            ComputeDockMode(chart.agaw(), chart.agbd(), primarySeries, chart);
            bool tooShort = false;
            // Bounds are "too short" at a height of 15 or less, or at or below the label height.
            // In that case the labels are measured in an area enlarged by two label heights, and
            // ShrinkByMargin is skipped, so bounds is not reduced. For example, height 12 with
            // label height 14 is measured at 40.
            if (bounds.Height <= 15 || bounds.Height <= chart.agaw().__n785f3ec7eb32f30b90cd0fcf().__n5feceb66ffc86f38d952786c().Height)
            {
                tooShort = true;
            }
            Rectangle labelArea = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            if (tooShort)
            {
                labelArea.Height += 2 * chart.agaw().__n785f3ec7eb32f30b90cd0fcf().__n5feceb66ffc86f38d952786c().Height;
            }
            Size labelSize = DashPainter.MeasureLabels(context, chart.agaw(), labelArea, primaryGroupSize, primaryFlipped, primaryFirst);
            // The three values are summed and truncated after adding 0.5, which rounds: 10.2 + 3 +
            // 4.4 = 17.6 gives 18.
            int labelExtent = (int)(chart.agaw().__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c() + chart.agaw().__nef2d127de37b942baad06145() + chart.agaw().oqh() + 0.5);
            // A non-null aqqm() multiplies the extent by one plus its length. For example, 18 with
            // two entries gives 54.
            if (chart.agbb().aqqm() != null)
            {
                labelExtent += labelExtent * chart.agbb().aqqm().Length;
            }
            // For kinds 60 and 12, the measured text height is added to the label extent as well.
            if (primaryFirst.mnn() == (ElementKind2)60 || primaryFirst.mnn() == (ElementKind2)12)
            {
                ApplyFrameStyle(chart.agaw(), primaryFlipped);
                SizeF textArea;
                if (primaryFlipped)
                {
                    textArea = new SizeF(bounds.Width * 0.2f, bounds.Height * 0.9f);
                }
                else
                {
                    textArea = new SizeF(bounds.Width * 0.9f, bounds.Height * 0.2f);
                }
                Size textSize = Painter.kbb(chart, chart.agaw().__n4b227777d4dd1fc61c6f884f(), textArea, plotArea);
                labelExtent += textSize.Height;
            }
            if (!tooShort)
            {
                ShrinkByMargin(chart, context, chart.agaw(), labelSize, labelExtent, ref bounds, primaryFlipped);
            }
        }

        // Secondary layout runs after the primary shrinking, so every secondary measurement sees
        // the already narrowed bounds.
        if (secondarySeries.Count > 0)
        {
            // The secondary range is computed here only when no shared range was set up earlier.
            if (!chart.agao)
            {
                valid = GetValueRange((IList)secondarySeries.aqqq(), out start, out end, chart.agbe());
                ApplyCellLayout(context, chart.agbe(), end, start, valid, chart.agbe().opc, secondaryFirst.mnn(), bounds, secondaryFlipped, secondarySeries.aqql(0));
            }
            ProcessLevels(chart.agbe(), secondarySeries);
            // In shared mode, agax() takes agaw()'s opc and four of its values instead of running
            // LayoutNodes.
            if (chart.agaw().opk)
            {
                chart.agax().opc = chart.agaw().opc;
                chart.agax().opr(chart.agaw().__nb17ef6d19c7a5b1ee83b907c());
                chart.agax().__n4e07408562bedb8b60ce05c1(chart.agaw().__nf5ca38f748a1d6eaf726b8a4());
                chart.agax().__n4b227777d4dd1fc61c6f884f(chart.agaw().__n8527a891e224136950ff32ca());
                chart.agax().__ne7f6c011776e8db7cd330b54(chart.agaw().__n4ec9599fc203d176a301536c());
            }
            else
            {
                LayoutNodes(context, chart.agax(), chart.agax().opc, bounds, secondaryFirst.mnn(), secondarySeries, secondaryFlipped);
            }
            ProcessLevels(chart.agax(), secondarySeries);

            if (!MathUtil.awzw(bounds) && chart.agbe().__n19581e27de7ced00ff1ce50b() && !secondaryFirst.moa())
            {
                ComputeDockMode(chart.agbe(), chart.agax(), secondarySeries, chart);
                Size labelSize = DashPainter.MeasureAxisLabel(context, chart.agbe(), secondaryFirst, secondaryFlipped);
                ApplyFrameStyle(chart.agbe(), secondaryFlipped);
                SizeF textArea;
                if (secondaryFlipped)
                {
                    textArea = new SizeF(bounds.Width * 0.9f, bounds.Height * 0.2f);
                }
                else
                {
                    textArea = new SizeF(bounds.Width * 0.2f, bounds.Height * 0.9f);
                }
                Size textSize = Painter.kbb(chart, chart.agbe().__n4b227777d4dd1fc61c6f884f(), textArea, plotArea);
                // opd is reset to 0 only when it is not 3 and equals the matching primary value.
                // That value is agaw()'s when the flags differ and agbd()'s when they match.
                if (primaryFlipped != secondaryFlipped)
                {
                    if (chart.agbe().opd != 3 && chart.agbe().opd == chart.agaw().opd)
                    {
                        chart.agbe().opd = 0;
                    }
                }
                else if (chart.agbe().opd != 3 && chart.agbe().opd == chart.agbd().opd)
                {
                    chart.agbe().opd = 0;
                }
                ShrinkByMargins(chart, context, chart.agbe(), labelSize, textSize, ref bounds, secondaryFlipped);
            }

            // Like the primary category step, except that the label area is never enlarged and the
            // reset rule compares against agbd() when the flags differ and agaw() when they match.
            if (!MathUtil.awzw(bounds) && !tableShown && chart.agax().__n19581e27de7ced00ff1ce50b() && !secondaryFirst.moa())
            {
                ComputeDockMode(chart.agax(), chart.agbe(), secondarySeries, chart);
                Size labelSize = DashPainter.MeasureLabels(context, chart.agax(), bounds, secondaryGroupSize, secondaryFlipped, secondaryFirst);
                int labelExtent = (int)(chart.agax().__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c() + chart.agax().__nef2d127de37b942baad06145() + chart.agax().oqh() + 0.5);
                if (secondaryFirst.mnn() == (ElementKind2)60 || secondaryFirst.mnn() == (ElementKind2)12)
                {
                    ApplyFrameStyle(chart.agax(), secondaryFlipped);
                    SizeF textArea;
                    if (secondaryFlipped)
                    {
                        textArea = new SizeF(bounds.Width * 0.2f, bounds.Height * 0.9f);
                    }
                    else
                    {
                        textArea = new SizeF(bounds.Width * 0.9f, bounds.Height * 0.2f);
                    }
                    Size textSize = Painter.kbb(chart, chart.agax().__n4b227777d4dd1fc61c6f884f(), textArea, plotArea);
                    labelExtent += textSize.Height;
                }
                if (primaryFlipped != secondaryFlipped)
                {
                    if (chart.agax().opd != 3 && chart.agax().opd == chart.agbd().opd)
                    {
                        chart.agax().opd = 0;
                    }
                }
                else if (chart.agax().opd != 3 && chart.agax().opd == chart.agaw().opd)
                {
                    chart.agax().opd = 0;
                }
                ShrinkByMargin(chart, context, chart.agax(), labelSize, labelExtent, ref bounds, secondaryFlipped);
            }
        }

        // End-margin pass for agbd(), skipped for ItemKind 3. If bounds is not already inset from
        // plotArea by at least opa/opb on the relevant sides, it is moved in by the truncated
        // shortfall.
        if (!MathUtil.awzw(bounds) && chart.agbd().__n19581e27de7ced00ff1ce50b() && chart.agbd().__n6f4b6612125fb3a0daecd279() != (ItemKind)3 && !primaryFirst.moa())
        {
            bool valueTooShort = false;
            if (bounds.Height <= 15 || bounds.Height <= chart.agbd().__n785f3ec7eb32f30b90cd0fcf().__n5feceb66ffc86f38d952786c().Height)
            {
                valueTooShort = true;
            }
            if (!valueTooShort)
            {
                DashPainter.ApplyTextLayout(context, chart.agbd(), primaryFirst, primaryFlipped);
                float startMargin = chart.agbd().opa;
                float endMargin = chart.agbd().opb;
                if (primaryFlipped)
                {
                    // Flipped: opa applies to the left and opb to the right. For example,
                    // plotArea.X 40, bounds.X 50 and opa 14.6 give a gap of 10 and a shift of
                    // (int)4.6 = 4.
                    if (bounds.X - plotArea.X < startMargin)
                    {
                        int shift = (int)(startMargin - (bounds.X - plotArea.X));
                        bounds.X += shift;
                        bounds.Width -= shift;
                    }
                    if (plotArea.Right - bounds.Right < endMargin)
                    {
                        int shift = (int)(endMargin - (plotArea.Right - bounds.Right));
                        bounds.Width -= shift;
                    }
                }
                else
                {
                    // Not flipped: opb applies to the top and opa to the bottom, so the start
                    // margin sits at the bottom edge.
                    if (bounds.Y - plotArea.Y < endMargin)
                    {
                        int shift = (int)(endMargin - (bounds.Y - plotArea.Y));
                        bounds.Y += shift;
                        bounds.Height -= shift;
                    }
                    if (plotArea.Bottom - bounds.Bottom < startMargin)
                    {
                        int shift = (int)(startMargin - (plotArea.Bottom - bounds.Bottom));
                        bounds.Height -= shift;
                    }
                }
            }
        }

        // The agaw() pass runs only if at least one of opa and opb is positive. Its sides are the
        // reverse of agbd()'s: vertical when flipped, horizontal otherwise.
        if (!MathUtil.awzw(bounds) && chart.agaw().__n19581e27de7ced00ff1ce50b() && chart.agaw().__n6f4b6612125fb3a0daecd279() != (ItemKind)3 && !primaryFirst.moa()
            && (chart.agaw().opa > 0f || chart.agaw().opb > 0f))
        {
            float startMargin = chart.agaw().opa;
            float endMargin = chart.agaw().opb;
            if (primaryFlipped)
            {
                if (bounds.Y - plotArea.Y < endMargin)
                {
                    int shift = (int)(endMargin - (bounds.Y - plotArea.Y));
                    bounds.Y += shift;
                    bounds.Height -= shift;
                }
                if (plotArea.Bottom - bounds.Bottom < startMargin)
                {
                    int shift = (int)(startMargin - (plotArea.Bottom - bounds.Bottom));
                    bounds.Height -= shift;
                }
            }
            else
            {
                if (bounds.X - plotArea.X < startMargin)
                {
                    int shift = (int)(startMargin - (bounds.X - plotArea.X));
                    bounds.X += shift;
                    bounds.Width -= shift;
                }
                if (plotArea.Right - bounds.Right < endMargin)
                {
                    int shift = (int)(endMargin - (plotArea.Right - bounds.Right));
                    bounds.Width -= shift;
                }
            }
        }

        // Secondary margins use half of oow or oox at both ends rather than separate start and end
        // values.
        if (secondarySeries.Count > 0)
        {
            if (!MathUtil.awzw(bounds) && chart.agbe().__n19581e27de7ced00ff1ce50b() && chart.agbe().__n6f4b6612125fb3a0daecd279() != (ItemKind)3 && !secondaryFirst.moa())
            {
                if (secondaryFlipped)
                {
                    // For example, oow 30 gives 15. If bounds is only 6 in from plotArea on the
                    // left, it moves 9 further in.
                    float halfWidth = chart.agbe().oow / 2f;
                    if (bounds.X - plotArea.X < halfWidth)
                    {
                        int shift = (int)(halfWidth - (bounds.X - plotArea.X));
                        bounds.X += shift;
                        bounds.Width -= shift;
                    }
                    if (plotArea.Right - bounds.Right < halfWidth)
                    {
                        int shift = (int)(halfWidth - (plotArea.Right - bounds.Right));
                        bounds.Width -= shift;
                    }
                }
                else
                {
                    float halfHeight = chart.agbe().oox / 2f;
                    if (bounds.Y - plotArea.Y < halfHeight)
                    {
                        int shift = (int)(halfHeight - (bounds.Y - plotArea.Y));
                        bounds.Y += shift;
                        bounds.Height -= shift;
                    }
                    if (plotArea.Bottom - bounds.Bottom < halfHeight)
                    {
                        int shift = (int)(halfHeight - (plotArea.Bottom - bounds.Bottom));
                        bounds.Height -= shift;
                    }
                }
            }

            if (!MathUtil.awzw(bounds) && chart.agax().__n19581e27de7ced00ff1ce50b() && chart.agax().__n6f4b6612125fb3a0daecd279() != (ItemKind)3 && !secondaryFirst.moa()
                && (chart.agax().opa > 0f || chart.agax().opb > 0f))
            {
                if (secondaryFlipped)
                {
                    float halfHeight = chart.agax().oox / 2f;
                    if (bounds.Y - plotArea.Y < halfHeight)
                    {
                        int shift = (int)(halfHeight - (bounds.Y - plotArea.Y));
                        bounds.Y += shift;
                        bounds.Height -= shift;
                    }
                    if (plotArea.Bottom - bounds.Bottom < halfHeight)
                    {
                        int shift = (int)(halfHeight - (plotArea.Bottom - bounds.Bottom));
                        bounds.Height -= shift;
                    }
                }
                else
                {
                    float halfWidth = chart.agax().oow / 2f;
                    if (bounds.X - plotArea.X < halfWidth)
                    {
                        int shift = (int)(halfWidth - (bounds.X - plotArea.X));
                        bounds.X += shift;
                        bounds.Width -= shift;
                    }
                    if (plotArea.Right - bounds.Right < halfWidth)
                    {
                        int shift = (int)(halfWidth - (plotArea.Right - bounds.Right));
                        bounds.Width -= shift;
                    }
                }
            }
        }

        // agav receives the inset rectangle as floats before ArrangeChartBounds may adjust bounds
        // further.
        chart.agav(new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height));
        if (!MathUtil.awzw(bounds))
        {
            ArrangeChartBounds(context, chart, primaryFirst, secondaryFirst, ref bounds);
        }
        // The final plot rectangle, replacing the snapshot taken right after the plot sizing.
        chart.agbc().originalBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        BackgroundPainter.mkn(chart.agba(), bounds);
        // Titles are centered in the same visibility and secondary-count pattern used for docking,
        // now that bounds is final.
        if (chart.agaw().oqb().kbq())
        {
            CenterOnAnchor(chart.agaw(), primaryFlipped);
        }
        if (chart.agbd().oqb().kbq())
        {
            CenterOnAnchor(chart.agbd(), primaryFlipped);
        }
        if (chart.agax().oqb().kbq() && secondarySeries.Count > 0)
        {
            CenterOnAnchor(chart.agax(), secondaryFlipped);
        }
        if (chart.agbe().oqb().kbq() && secondarySeries.Count > 0)
        {
            CenterOnAnchor(chart.agbe(), secondaryFlipped);
        }

        // Value labels are re-laid out when the estimated length exceeds the available span (width
        // when flipped, height otherwise). This also needs a non-zero span, valueSetting1 on, and
        // more entries in opc than the minimum. For example, an estimate of 520 against a height
        // of 400 with 6 entries triggers it.
        if (!MathUtil.awzw(bounds) && chart.agbd().__n19581e27de7ced00ff1ce50b() && !primaryFirst.moa())
        {
            int estimatedLength = EstimateAxisLength(context, chart.agbd(), primaryFlipped, primaryFirst, bounds);
            int available = primaryFlipped ? bounds.Width : bounds.Height;
            // The cramped test always uses bounds.Height, even when flipped. It lowers the entry
            // threshold from 3 to 2.
            bool cramped = bounds.Height <= 15 || bounds.Height <= chart.agbd().__n785f3ec7eb32f30b90cd0fcf().__n5feceb66ffc86f38d952786c().Height;
            int minimumCount = cramped ? 2 : 3;
            // opc is cleared and the four settings captured earlier are written back before
            // ApplyCellLayout runs again with the original range.
            if (valueSetting1 && chart.agbd().opc.Count > minimumCount && estimatedLength > available && available != 0)
            {
                double previousValue = chart.__nb7a56873cd771f2c446d369b().__nb17ef6d19c7a5b1ee83b907c();
                chart.agbd().opc.Clear();
                chart.agbd().__n2c624232cdd221771294dfbb(valueSetting1);
                chart.agbd().__n19581e27de7ced00ff1ce50b(valueSetting2);
                chart.agbd().__n7902699be42c8a8e46fbbb45(valueSetting3);
                chart.agbd().__ne7f6c011776e8db7cd330b54(valueSetting4);
                ApplyCellLayout(context, chart.agbd(), rangeEnd, rangeStart, rangeValid, chart.agbd().opc, primaryFirst.mnn(), bounds, primaryFlipped, primaryFirst);
                // The label is measured again only when agbd()'s value now exceeds the one read
                // from the chart before the re-layout.
                if (chart.agbd().__nb17ef6d19c7a5b1ee83b907c() > previousValue)
                {
                    DashPainter.MeasureAxisLabel(context, chart.agbd(), primaryFirst, primaryFlipped);
                }
            }
        }

        // The category re-layout applies only in auto-size mode, with agaw()'s flag on and kind
        // 60. EstimateAxisLength is always passed true here, and the threshold stays at 3.
        if (chart.agbc().AutoSize() && chart.agaw().__n19581e27de7ced00ff1ce50b() && primaryFirst.mnn() == (ElementKind2)60)
        {
            int categoryLength = EstimateAxisLength(context, chart.agaw(), true, primaryFirst, bounds);
            int categoryAvailable = primaryFlipped ? bounds.Width : bounds.Height;
            if (categorySetting1 && chart.agaw().opc.Count > 3 && categoryLength > categoryAvailable && categoryAvailable != 0)
            {
                chart.agaw().opc.Clear();
                chart.agaw().__n2c624232cdd221771294dfbb(categorySetting1);
                chart.agaw().__n19581e27de7ced00ff1ce50b(categorySetting2);
                chart.agaw().__n7902699be42c8a8e46fbbb45(categorySetting3);
                chart.agaw().__ne7f6c011776e8db7cd330b54(categorySetting4);
                LayoutNodes(context, chart.agaw(), chart.agaw().opc, bounds, primaryFirst.mnn(), primarySeries, primaryFlipped);
            }
        }

        // Runs only when flipped, sizing against bounds.Width, and uses the first series of
        // allSeries.
        if (!MathUtil.awzw(bounds) && primaryFlipped && valueSetting1)
        {
            ApplyAxisSettings(chart.agbd(), rangeEnd, rangeStart, chart.__n6b51d431df5d7f141cbececc(), (float)bounds.Width, primaryFlipped, allSeries.aqql(0), valueSetting3, valueSetting4, valueSetting1);
        }

        // RenderAxes gets all eight captured settings, so it sees the values from before any
        // re-layout.
        if (!MathUtil.awzw(bounds) && IsCarriageOrTab(chart.__n6b51d431df5d7f141cbececc()))
        {
            ChartLayout2.RenderAxes(context, allSeries, bounds, allSeries.aqqo(), categorySetting1, categorySetting2, categorySetting3, categorySetting4, valueSetting1, valueSetting2, valueSetting3, valueSetting4);
        }

        // LayoutContent produces layoutBounds, and every coordinate below comes from it rather
        // than from the shrunk bounds.
        chart.agbc().LayoutContent();
        bounds = chart.agbc().layoutBounds;
        // valueX and valueY come from agbd(), and they position the lines for both agaw() and
        // agax().
        float valueX = InterpolateValue(chart.agbd(), bounds.X, bounds.Width, primaryFlipped);
        chart.agbd().__n5f9c4ab08cac7457e9111a30();
        InterpolateValue(chart.agbe(), bounds.X, bounds.Width, secondaryFlipped);
        chart.agbe().__n5f9c4ab08cac7457e9111a30();
        float valueY = InterpolateValue(chart.agbd(), bounds.Y, bounds.Height, primaryFlipped);
        InterpolateValue(chart.agbe(), bounds.Y, bounds.Height, secondaryFlipped);
        // categoryY comes from InterpolateWithTable. For kinds 12 and 60, categoryX instead uses
        // InterpolateValue with the flip inverted.
        float categoryY = InterpolateWithTable(chart.agaw(), bounds.Y, bounds.Height, primaryFlipped, primarySeries);
        InterpolateWithTable(chart.agax(), bounds.Y, bounds.Height, secondaryFlipped, secondarySeries);
        float categoryX;
        if (primaryFirst.mnn() == (ElementKind2)12 || primaryFirst.mnn() == (ElementKind2)60)
        {
            categoryX = InterpolateValue(chart.agaw(), bounds.X, bounds.Width, !primaryFlipped);
        }
        else
        {
            categoryX = InterpolateWithTable(chart.agaw(), bounds.X, bounds.Width, primaryFlipped, primarySeries);
        }
        if (secondaryFirst.mnn() == (ElementKind2)12 || secondaryFirst.mnn() == (ElementKind2)60)
        {
            InterpolateValue(chart.agax(), bounds.X, bounds.Width, !secondaryFlipped);
        }
        else
        {
            InterpolateWithTable(chart.agax(), bounds.X, bounds.Width, secondaryFlipped, secondarySeries);
        }

        // When flipped, agaw()'s line is vertical at valueX; otherwise it is horizontal at valueY.
        // A true __n2c624232cdd221771294dfbb() flag gives opr the top or right end, and a false
        // one gives it the bottom or left end.
        if (primaryFlipped)
        {
            PointF top = new PointF(valueX, (float)bounds.Y);
            PointF bottom = new PointF(valueX, (float)bounds.Bottom);
            if (chart.agaw().__n2c624232cdd221771294dfbb())
            {
                chart.agaw().opr(top);
                chart.agaw().__n6b86b273ff34fce19d6b804e(bottom);
            }
            else
            {
                chart.agaw().opr(bottom);
                chart.agaw().__n6b86b273ff34fce19d6b804e(top);
            }
        }
        else
        {
            PointF left = new PointF((float)bounds.X, valueY);
            PointF right = new PointF((float)bounds.Right, valueY);
            if (chart.agaw().__n2c624232cdd221771294dfbb())
            {
                chart.agaw().opr(right);
                chart.agaw().__n6b86b273ff34fce19d6b804e(left);
            }
            else
            {
                chart.agaw().opr(left);
                chart.agaw().__n6b86b273ff34fce19d6b804e(right);
            }
        }

        // agax() uses the same valueX and valueY from agbd() but follows its own flag and
        // secondaryFlipped.
        if (secondaryFlipped)
        {
            PointF top = new PointF(valueX, (float)bounds.Y);
            PointF bottom = new PointF(valueX, (float)bounds.Bottom);
            if (chart.agax().__n2c624232cdd221771294dfbb())
            {
                chart.agax().opr(top);
                chart.agax().__n6b86b273ff34fce19d6b804e(bottom);
            }
            else
            {
                chart.agax().opr(bottom);
                chart.agax().__n6b86b273ff34fce19d6b804e(top);
            }
        }
        else
        {
            PointF left = new PointF((float)bounds.X, valueY);
            PointF right = new PointF((float)bounds.Right, valueY);
            if (chart.agax().__n2c624232cdd221771294dfbb())
            {
                chart.agax().opr(right);
                chart.agax().__n6b86b273ff34fce19d6b804e(left);
            }
            else
            {
                chart.agax().opr(left);
                chart.agax().__n6b86b273ff34fce19d6b804e(right);
            }
        }

        // agbd()'s line runs crosswise to agaw()'s: horizontal at categoryY when flipped, vertical
        // at categoryX otherwise.
        if (primaryFlipped)
        {
            PointF left = new PointF((float)bounds.X, categoryY);
            PointF right = new PointF((float)bounds.Right, categoryY);
            if (chart.agbd().__n2c624232cdd221771294dfbb())
            {
                chart.agbd().opr(right);
                chart.agbd().__n6b86b273ff34fce19d6b804e(left);
            }
            else
            {
                chart.agbd().opr(left);
                chart.agbd().__n6b86b273ff34fce19d6b804e(right);
            }
        }
        else
        {
            PointF top = new PointF(categoryX, (float)bounds.Y);
            PointF bottom = new PointF(categoryX, (float)bounds.Bottom);
            if (chart.agbd().__n2c624232cdd221771294dfbb())
            {
                chart.agbd().opr(top);
                chart.agbd().__n6b86b273ff34fce19d6b804e(bottom);
            }
            else
            {
                chart.agbd().opr(bottom);
                chart.agbd().__n6b86b273ff34fce19d6b804e(top);
            }
        }

        // agbe() shares categoryX and categoryY with agbd(), placed by secondaryFlipped and its
        // own flag.
        if (secondaryFlipped)
        {
            PointF left = new PointF((float)bounds.X, categoryY);
            PointF right = new PointF((float)bounds.Right, categoryY);
            if (chart.agbe().__n2c624232cdd221771294dfbb())
            {
                chart.agbe().opr(right);
                chart.agbe().__n6b86b273ff34fce19d6b804e(left);
            }
            else
            {
                chart.agbe().opr(left);
                chart.agbe().__n6b86b273ff34fce19d6b804e(right);
            }
        }
        else
        {
            PointF top = new PointF(categoryX, (float)bounds.Y);
            PointF bottom = new PointF(categoryX, (float)bounds.Bottom);
            if (chart.agbe().__n2c624232cdd221771294dfbb())
            {
                chart.agbe().opr(top);
                chart.agbe().__n6b86b273ff34fce19d6b804e(bottom);
            }
            else
            {
                chart.agbe().opr(bottom);
                chart.agbe().__n6b86b273ff34fce19d6b804e(top);
            }
        }

        // agas is set only after WalkNodes, so an exception earlier in the method leaves it unset
        // by this call.
        WalkNodes(chart);
        chart.agas = true;
    }
}
