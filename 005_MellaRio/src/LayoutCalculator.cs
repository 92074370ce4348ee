/*
 * Computes the positions of every chart element, shrinking one working rectangle step by step
 * until the plot area and axis lines are fixed. The chart returns early when it has no series, or
 * when no series has children. It throws when ExtractRecordText reports a problem. Otherwise the
 * series are split into primary and secondary axis groups, which are scaled and grouped. A
 * `bounds` rectangle starts as the inset chart. The title, legend, axis titles, data table, axis
 * labels and label margins each take their share of it, in that order, and each step reads the
 * rectangle the previous one left. Axis ranges are computed on the way, and some are redone if
 * labels crowd. Finally the start and end points of all four axes are placed along the arranged
 * plot area and the chart is marked as arranged.
 */
using System;
using System.Drawing;

internal partial class LayoutCalculator
{
    /// <summary>
    /// Mutates the chart in place. Axis flags, the legend, the title, the data table and the plot
    /// area are all written here, so calling it twice reads values the first call already changed.
    /// </summary>
    internal static void ArrangeLayout(ChartData2 A_0)
    {
        RenderContext3 context = A_0.GetRenderContext();
        SeriesCollection allSeries = A_0.GetSeriesCollection();
        // Both early exits return before anything is modified, and they leave IsArranged
        // untouched.
        if (allSeries.Count == 0)
        {
            return;
        }
        if (MaxChildCount(allSeries.GetItems()) == 0)
        {
            return;
        }

        // Any non-empty text from ExtractRecordText becomes the exception message. It is thrown
        // before any layout state is written.
        string error = ExtractRecordText(A_0);
        if (error != "")
        {
            throw new ArgumentException(error);
        }

        SeriesCollection primarySeries = new SeriesCollection(A_0);
        SeriesCollection secondarySeries = new SeriesCollection(A_0);
        // Any axis group other than Primary counts as secondary, so each series ends up in exactly
        // one of the two collections.
        foreach (ChartSeries2 item in allSeries)
        {
            if (item.GetAxisGroup() != Orientation3.Primary)
            {
                secondarySeries.AddSeries(item);
            }
            else
            {
                primarySeries.AddSeries(item);
            }
        }

        // Marking both value axes as shared makes the primary value axis get its ticks from all
        // series. The secondary value axis then copies those ticks instead of laying out its own.
        if (!A_0.GetBackWall().IsVisible() && HasDigitOrSeparator(A_0))
        {
            A_0.GetSecondaryValueAxis().IsShared = true;
            A_0.GetValueAxis().IsShared = true;
        }

        ProcessSheetRanges(A_0, primarySeries, secondarySeries);
        ArrangeAll(A_0);
        if (A_0.GetSourceRanges().GetCategoryRanges().Count > 0)
        {
            allSeries.HasCategoryRanges = true;
        }
        if (A_0.GetSourceRanges().GetValueRanges().Count > 0)
        {
            allSeries.HasValueRanges = true;
        }
        allSeries.SetCategoryGrouping(GroupIntoRuns(allSeries.GetCategoryList()));
        allSeries.SetValueGrouping(GroupIntoRuns(allSeries.GetValueList()));
        allSeries.SetCategoryGrouping(AllItemsMatch(allSeries.GetCategoryList()));
        allSeries.SetValueGrouping(AllItemsMatch(allSeries.GetValueList()));

        // Only runs when the secondary value axis is shared. That happens through the branch
        // above, or when the flag was already set on entry.
        if (A_0.GetSecondaryValueAxis().IsShared)
        {
            SyncRecords(A_0.GetBackWall(), A_0.GetSideWall());
            RebuildOutline(A_0);
        }

        MathUtil2.ScaleByExponent(A_0.GetValueAxis(), allSeries.GetPrimaryScaleInfo(), primarySeries);
        MathUtil2.ScaleByExponent(A_0.GetSecondaryValueAxis(), allSeries.GetSecondaryScaleInfo(), secondarySeries);
        // A chart whose series are all secondary has no primary entry, so the same placeholder as
        // for the secondary group stands in.
        ChartSeries2 firstSeries = primarySeries.Count > 0 ? primarySeries.GetSeries(0) : new ChartSeries2(A_0, null, TokenKind3.Column);
        // Later kind checks and HasNoAxes calls on secondSeries read this Column-kind series
        // whenever the chart has no secondary series.
        ChartSeries2 secondSeries = new ChartSeries2(A_0, null, TokenKind3.Column);
        if (secondarySeries.Count > 0)
        {
            secondSeries = (ChartSeries2)secondarySeries.GetAt(0);
        }

        MathUtil2.ScaleByExponent(A_0.GetValueAxis(), A_0.GetCategoryAxis(), primarySeries, firstSeries);
        MathUtil2.ScaleByExponent(A_0.GetSecondaryValueAxis(), A_0.GetSecondaryCategoryAxis(), secondarySeries, secondSeries);
        // When this flag is true, the group's value axis is drawn vertically and its category axis
        // horizontally, as the endpoint code at the end shows. When it is false, the two are
        // swapped. The flag also decides which dimension each title and label limit uses.
        bool primaryHorizontal = IsTextInputKey(firstSeries.GetChartKind());
        bool secondaryHorizontal = IsTextInputKey(secondSeries.GetChartKind());
        ApplyFlagsToChildren(A_0, primaryHorizontal, secondaryHorizontal);
        bool legendOverlaps = ColorUtil.HasLegendOverlap(A_0);
        A_0.GetLegend().AllowOverlap = legendOverlaps;
        PrepareLayout(A_0);
        // The working rectangle is the chart inset by FirstCount on all four sides. For example, a
        // 400×300 chart with an inset of 5 gives (5, 5, 390, 290).
        Rectangle bounds = new Rectangle(FirstCount, FirstCount, A_0.GetWidth() - FirstCount * 2, A_0.GetHeight() - FirstCount * 2);

        if (A_0.GetTitle().IsVisible())
        {
            // The title may use up to 80% of the remaining width and half the remaining height. It
            // is centred on the full chart width, not on bounds. For example, a 120-wide title on
            // a 400-wide chart sits at X = 140. The remaining top edge then moves down by the
            // title height plus ExtraHeight.
            SizeF titleLimit = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.5f);
            Size titleSize = ChartLegend.Measure(context, A_0.GetTitle(), titleLimit);
            A_0.GetTitle().GetShape().DefaultArea.X = (A_0.GetWidth() - titleSize.Width) / 2;
            A_0.GetTitle().GetShape().DefaultArea.Y = FirstCount;
            A_0.GetTitle().GetShape().DefaultArea.Size = titleSize;
            bounds.Y += titleSize.Height + ExtraHeight;
            bounds.Height -= titleSize.Height + ExtraHeight;
        }

        if (A_0.HasLegend())
        {
            // The per-point legend is used only when there is no secondary group and the primary
            // kind is pie or doughnut, or when the legend overlaps. Otherwise BuildItems prepares
            // the entries and the legend is placed from them. Either way, PlaceLegend gets the
            // remaining rectangle by reference.
            if (secondarySeries.Count == 0 && (firstSeries.GetChartKind() == TokenKind3.Doughnut || firstSeries.GetChartKind() == TokenKind3.Pie || legendOverlaps))
            {
                ChartSeries2 legendSeries = firstSeries;
                // For pie base kinds the loop starts at index 1, because index 0 is already the
                // candidate. A later series replaces the candidate when its value count exceeds
                // the candidate's data point count. If either side is null, that series is
                // skipped.
                if (firstSeries.GetBaseKind() == TokenKind3.Pie || firstSeries.GetBaseKind() == TokenKind3.PieExploded)
                {
                    for (int index = 1; index < allSeries.Count; index++)
                    {
                        if (allSeries.GetAt(index).GetValues() != null && legendSeries.GetDataPoints() != null && allSeries.GetAt(index).GetValues().Count > legendSeries.GetDataPoints().Count)
                        {
                            legendSeries = allSeries.GetSeries(index);
                        }
                    }
                }
                ColorUtil.PlaceLegend(context, A_0.GetLegend(), legendSeries, ref bounds);
            }
            else
            {
                BuildItems(A_0);
                ColorUtil.PlaceLegend(context, A_0.GetLegend(), ref bounds);
            }
        }

        if (A_0.GetValueAxis().GetTitle().IsVisible())
        {
            ApplyState(A_0.GetValueAxis(), primaryHorizontal);
            // With the flag true, the value title sits beside the plot. It may take 20% of the
            // width and 90% of the height. The other orientation swaps the two limits.
            SizeF valueTitleLimit = primaryHorizontal ? new SizeF(bounds.Width * 0.2f, bounds.Height * 0.9f) : new SizeF(bounds.Width * 0.9f, bounds.Height * 0.2f);
            Size valueTitleSize = ChartLegend.Measure(context, A_0.GetValueAxis().GetTitle(), valueTitleLimit);
            // CrossesAtMaximum is cleared when the value axis crosses at its maximum and the
            // category axis is not reversed. It is also cleared when the category axis does not
            // cross at its maximum and is reversed.
            if ((A_0.GetValueAxis().GetCrosses() == AutoSizeMode.Maximum && !A_0.GetCategoryAxis().IsReversed())
                || (A_0.GetCategoryAxis().GetCrosses() != AutoSizeMode.Maximum && A_0.GetCategoryAxis().IsReversed()))
            {
                A_0.GetValueAxis().CrossesAtMaximum = false;
            }
            // DockIntoRemainder takes its room from bounds by reference, so each docked title
            // shrinks the space left for the next title.
            DockIntoRemainder(A_0.GetValueAxis(), ref bounds, primaryHorizontal, valueTitleSize);
        }

        if (A_0.GetCategoryAxis().GetTitle().IsVisible())
        {
            ApplyState(A_0.GetCategoryAxis(), primaryHorizontal);
            SizeF categoryTitleLimit = primaryHorizontal ? new SizeF(bounds.Width * 0.9f, bounds.Height * 0.2f) : new SizeF(bounds.Width * 0.2f, bounds.Height * 0.9f);
            Size categoryTitleSize = ChartLegend.Measure(context, A_0.GetCategoryAxis().GetTitle(), categoryTitleLimit);
            // This condition tests the value axis's own crossing and reversal, even though it
            // clears the category axis flag.
            if ((A_0.GetValueAxis().GetCrosses() == AutoSizeMode.Maximum && !A_0.GetValueAxis().IsReversed())
                || (A_0.GetValueAxis().GetCrosses() != AutoSizeMode.Maximum && A_0.GetValueAxis().IsReversed()))
            {
                A_0.GetCategoryAxis().CrossesAtMaximum = false;
            }
            DockIntoRemainder(A_0.GetCategoryAxis(), ref bounds, primaryHorizontal, categoryTitleSize);
        }

        // Secondary axis titles are docked only when at least one secondary series exists, even if
        // the title is visible.
        if (A_0.GetSecondaryValueAxis().GetTitle().IsVisible() && secondarySeries.Count > 0)
        {
            ApplyState(A_0.GetSecondaryValueAxis(), secondaryHorizontal);
            SizeF secondaryValueLimit = secondaryHorizontal ? new SizeF(bounds.Width * 0.2f, bounds.Height * 0.9f) : new SizeF(bounds.Width * 0.9f, bounds.Height * 0.2f);
            Size secondaryValueSize = ChartLegend.Measure(context, A_0.GetSecondaryValueAxis().GetTitle(), secondaryValueLimit);
            // The secondary value axis gets the inverse flag of the primary axis that runs in the
            // same direction. When the groups differ in orientation, that is the primary category
            // axis; otherwise it is the primary value axis. For example, with equal orientations
            // and a primary value axis flag of false, the secondary becomes true.
            if (primaryHorizontal != secondaryHorizontal)
            {
                A_0.GetSecondaryValueAxis().CrossesAtMaximum = !A_0.GetCategoryAxis().CrossesAtMaximum;
            }
            else
            {
                A_0.GetSecondaryValueAxis().CrossesAtMaximum = !A_0.GetValueAxis().CrossesAtMaximum;
            }
            DockIntoRemainder(A_0.GetSecondaryValueAxis(), ref bounds, secondaryHorizontal, secondaryValueSize);
        }

        if (A_0.GetSecondaryCategoryAxis().GetTitle().IsVisible() && secondarySeries.Count > 0)
        {
            ApplyState(A_0.GetSecondaryCategoryAxis(), secondaryHorizontal);
            SizeF secondaryCategoryLimit = secondaryHorizontal ? new SizeF(bounds.Width * 0.9f, bounds.Height * 0.2f) : new SizeF(bounds.Width * 0.2f, bounds.Height * 0.9f);
            Size secondaryCategorySize = ChartLegend.Measure(context, A_0.GetSecondaryCategoryAxis().GetTitle(), secondaryCategoryLimit);
            // This mirrors the secondary value axis rule. With differing orientations the
            // secondary category axis runs parallel to the primary value axis, so it takes the
            // inverse of that axis's flag.
            if (primaryHorizontal != secondaryHorizontal)
            {
                A_0.GetSecondaryCategoryAxis().CrossesAtMaximum = !A_0.GetValueAxis().CrossesAtMaximum;
            }
            else
            {
                A_0.GetSecondaryCategoryAxis().CrossesAtMaximum = !A_0.GetCategoryAxis().CrossesAtMaximum;
            }
            DockIntoRemainder(A_0.GetSecondaryCategoryAxis(), ref bounds, secondaryHorizontal, secondaryCategorySize);
        }

        // An automatic plot area takes the remaining rectangle, moved up and left by MaxDepth. Its
        // width and height go through ClampToPositive, so a rectangle that titles and the legend
        // squeezed too far does not go negative.
        if (A_0.GetPlotArea().SizeAuto())
        {
            A_0.SetPlotBounds(new Rectangle(bounds.X - MaxDepth, bounds.Y - MaxDepth, MathUtil2.ClampToPositive(bounds.Width), MathUtil2.ClampToPositive(bounds.Height)));
        }
        else
        {
            // For a manual plot area, both the plot bounds and PlotRectangle come from the plot
            // area itself. Everything docked before this point does not affect its size.
            A_0.SetPlotBounds(A_0.GetPlotArea().Bounds());
            A_0.PlotRectangle = A_0.GetPlotArea().Bounds();
            Rectangle plotBounds = A_0.GetPlotArea().Bounds();
            // A manual plot area above or left of the chart is shortened by the overhang.
            if (plotBounds.Y < 0)
            {
                TextShape2 plotArea = A_0.GetPlotArea();
                int height = plotArea.Height();
                plotBounds = A_0.GetPlotArea().Bounds();
                plotArea.Height(height + plotBounds.Y);
                A_0.GetPlotArea().Top(0);
            }
            plotBounds = A_0.GetPlotArea().Bounds();
            if (plotBounds.X < 0)
            {
                TextShape2 plotArea = A_0.GetPlotArea();
                int width = plotArea.Width();
                plotBounds = A_0.GetPlotArea().Bounds();
                plotArea.SetWidth(width + plotBounds.X);
                A_0.GetPlotArea().Left(0);
            }
            // Right and bottom edges are capped at 4000 in the plot area's own units. For example,
            // Left 3500 with Width 800 ends at 4300, so the width becomes 500.
            if (A_0.GetPlotArea().Width() + A_0.GetPlotArea().Left() > 4000)
            {
                A_0.GetPlotArea().SetWidth(4000 - A_0.GetPlotArea().Left());
            }
            if (A_0.GetPlotArea().Height() + A_0.GetPlotArea().Top() > 4000)
            {
                A_0.GetPlotArea().Height(4000 - A_0.GetPlotArea().Top());
            }
            // After the clipping above, bounds is rebuilt from the plot area's pixel values and
            // shifted by MaxDepth. This is the opposite offset to the one used in the automatic
            // branch.
            bounds.X = A_0.GetPlotArea().GetPixelLeft();
            bounds.Y = A_0.GetPlotArea().ScaledHeight();
            bounds.Width = A_0.GetPlotArea().GetPixelWidth();
            bounds.Height = A_0.GetPlotArea().GetPixelHeight();
            bounds.X += MaxDepth;
            bounds.Y += MaxDepth;
            // Keeps the rectangle at least MaxDepth inside the chart. For example, chart width
            // 400, MaxDepth 10, X 50 and Width 360 give Right 410, which exceeds the limit, so
            // Width becomes 400 − 10 − 50 = 340.
            if (bounds.Right + MaxDepth > A_0.GetWidth())
            {
                bounds.Width = A_0.GetWidth() - MaxDepth - bounds.X;
            }
            if (bounds.Bottom + MaxDepth > A_0.GetHeight())
            {
                bounds.Height = A_0.GetHeight() - MaxDepth - bounds.Y;
            }
            // Titles were docked against the remainder before the manual rectangle replaced it, so
            // each visible title is realigned to the final bounds.
            if (A_0.GetValueAxis().GetTitle().IsVisible())
            {
                AlignToAnchor(A_0.GetValueAxis(), bounds, primaryHorizontal);
            }
            if (A_0.GetSecondaryValueAxis().GetTitle().IsVisible() && secondarySeries.Count > 0)
            {
                AlignToAnchor(A_0.GetSecondaryValueAxis(), bounds, secondaryHorizontal);
            }
            if (A_0.GetCategoryAxis().GetTitle().IsVisible())
            {
                AlignToAnchor(A_0.GetCategoryAxis(), bounds, primaryHorizontal);
            }
            if (A_0.GetSecondaryCategoryAxis().GetTitle().IsVisible() && secondarySeries.Count > 0)
            {
                AlignToAnchor(A_0.GetSecondaryCategoryAxis(), bounds, secondaryHorizontal);
            }
        }

        // innerBounds is a snapshot taken before the data table, axis labels and margins shrink
        // bounds. The margin steps later measure how far bounds has already moved in from it, and
        // the label measurements use it as their reference rectangle.
        Rectangle innerBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        A_0.GetPlotArea().DefaultArea = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        bool wallsReset = false;
        // This is evaluated before the data table changes anything. It decides whether the table
        // gets an explicit area below the plot.
        bool placeTable = HasValidCriteria(A_0.GetValueAxis()) || IsNumericKind(A_0.GetChartKind());
        if (A_0.HasDataTable())
        {
            BuildEntries(A_0);
            // The reset applies only when neither group is horizontal and neither wall's direction
            // is Both. It clears the value axis tick label positions and the wall edges.
            // wallsReset then skips value label sizing for both value axes further down.
            if (!primaryHorizontal && !secondaryHorizontal
                && A_0.GetSideWall().GetDirection() != Direction.Both
                && A_0.GetBackWall().GetDirection() != Direction.Both)
            {
                A_0.GetValueAxis().TickLabelPosition = 0;
                A_0.GetSideWall().SetStartEdge(EdgeKind.None);
                A_0.GetSideWall().SetEndEdge(EdgeKind.None);
                A_0.GetSecondaryValueAxis().TickLabelPosition = 0;
                A_0.GetBackWall().SetStartEdge(EdgeKind.None);
                A_0.GetBackWall().SetEndEdge(EdgeKind.None);
                wallsReset = true;
            }
            Size tableSize = HeaderLayout.MeasureSize(context, A_0.GetDataTable(), bounds);
            A_0.GetDataTable().SetSize(tableSize);
            int headerHeight = HeaderLayout.MeasureHeaderHeight(context, A_0.GetDataTable(), bounds);
            A_0.GetDataTable().SetHeaderHeight(headerHeight);
            // The table takes its width from the left and its height plus header height from the
            // bottom. For example, bounds (50, 40, 300, 200) with a 60×40 table and a 20-high
            // header becomes (110, 40, 240, 140). The table area then starts at X 110, Y 180 with
            // width 240.
            int tableHeight = tableSize.Height + headerHeight;
            bounds.X += tableSize.Width;
            bounds.Width -= tableSize.Width;
            bounds.Height -= tableHeight;
            if (placeTable)
            {
                A_0.GetDataTable().TableArea.X = bounds.X;
                A_0.GetDataTable().TableArea.Y = bounds.Bottom;
                A_0.GetDataTable().TableArea.Width = bounds.Width;
                // Only a placed table reserves the extra ExtraHeight gap above it.
                bounds.Height -= ExtraHeight;
            }
        }

        int primaryDepth = MaxChildCount(primarySeries.GetItems());
        int secondaryDepth = MaxChildCount(secondarySeries.GetItems());
        bool hasRange;
        double rangeStart;
        double rangeEnd;
        // When AreRangesEqual holds, a single range spanning both groups is computed on the axis
        // SelectBoundary picks. It is stored on the chart, and HasCombinedRange later stops the
        // secondary category axis from getting its own separate range. Otherwise the primary
        // category range is computed from the primary series alone.
        if (AreRangesEqual(A_0, primarySeries.GetItems(), secondarySeries.GetItems()))
        {
            AxisScale boundary = SelectBoundary(A_0);
            hasRange = TryGetCombinedBounds(primarySeries.GetItems(), secondarySeries.GetItems(), out rangeStart, out rangeEnd, boundary);
            A_0.CombinedStart = rangeStart;
            A_0.CombinedEnd = rangeEnd;
            A_0.HasCombinedRange = true;
            A_0.CombinedAxis = boundary;
        }
        else
        {
            hasRange = GetBounds(primarySeries.GetItems(), out rangeStart, out rangeEnd, A_0.GetCategoryAxis());
        }

        // These auto flags are captured here, before the category axis is first laid out. The
        // crowding relayout further down restores them from these values, and the later series
        // layout and render calls read them as well.
        bool autoMinimum = A_0.GetCategoryAxis().IsAutoMinimum();
        bool autoMaximum = A_0.GetCategoryAxis().IsAutoMaximum();
        bool autoMajorUnit = A_0.GetCategoryAxis().IsAutoMajorUnit();
        bool autoMinorUnit = A_0.GetCategoryAxis().IsAutoMinorUnit();
        if (A_0.HasCombinedRange)
        {
            // The combined range goes to whichever category axis SelectBoundary returned. The
            // secondary branch assumes there is at least one secondary series, since it reads
            // index 0.
            if (ReferenceEquals(A_0.CombinedAxis, A_0.GetCategoryAxis()))
            {
                ApplyLayout(context, A_0.GetCategoryAxis(), rangeEnd, rangeStart, hasRange, A_0.GetCategoryAxis().TickValues, firstSeries.GetChartKind(), bounds, primaryHorizontal, firstSeries);
            }
            else
            {
                ApplyLayout(context, A_0.GetSecondaryCategoryAxis(), rangeEnd, rangeStart, hasRange, A_0.GetSecondaryCategoryAxis().TickValues, secondSeries.GetChartKind(), bounds, secondaryHorizontal, secondarySeries.GetSeries(0));
            }
            // When both representative series report no axes, each category axis is laid out again
            // from its own group's range, after the combined layout. Each is then synced with
            // SyncCachedSize.
            if (firstSeries.HasNoAxes() && secondSeries.HasNoAxes())
            {
                double start;
                double end;
                bool found = GetBounds(primarySeries.GetItems(), out start, out end, A_0.GetCategoryAxis());
                ApplyLayout(context, A_0.GetCategoryAxis(), end, start, found, A_0.GetCategoryAxis().TickValues, firstSeries.GetChartKind(), bounds, primaryHorizontal, firstSeries);
                found = GetBounds(secondarySeries.GetItems(), out start, out end, A_0.GetSecondaryCategoryAxis());
                ApplyLayout(context, A_0.GetSecondaryCategoryAxis(), end, start, found, A_0.GetSecondaryCategoryAxis().TickValues, secondSeries.GetChartKind(), bounds, secondaryHorizontal, secondarySeries.GetSeries(0));
                SyncCachedSize(A_0.GetCategoryAxis());
                SyncCachedSize(A_0.GetSecondaryCategoryAxis());
            }
            // CopyFormat runs from SelectAlternateBoundary into the axis that holds the combined
            // range.
            CopyFormat(SelectAlternateBoundary(A_0), A_0.CombinedAxis);
        }
        else if (firstSeries.GetChartKind() != TokenKind3.Doughnut && firstSeries.GetChartKind() != TokenKind3.Pie)
        {
            ApplyLayout(context, A_0.GetCategoryAxis(), rangeEnd, rangeStart, hasRange, A_0.GetCategoryAxis().TickValues, firstSeries.GetChartKind(), bounds, primaryHorizontal, firstSeries);
        }

        bool valueAutoMinimum = A_0.GetValueAxis().IsAutoMinimum();
        bool valueAutoMaximum = A_0.GetValueAxis().IsAutoMaximum();
        bool valueAutoMajorUnit = A_0.GetValueAxis().IsAutoMajorUnit();
        bool valueAutoMinorUnit = A_0.GetValueAxis().IsAutoMinorUnit();
        new SeriesCollection(A_0);
        // A shared value axis is scaled over every series. The secondary value axis later takes
        // the resulting ticks instead of computing its own.
        if (A_0.GetValueAxis().IsShared)
        {
            LayoutItems(context, A_0.GetValueAxis(), A_0.GetValueAxis().TickValues, bounds, firstSeries.GetChartKind(), allSeries, primaryHorizontal);
        }
        else
        {
            LayoutItems(context, A_0.GetValueAxis(), A_0.GetValueAxis().TickValues, bounds, firstSeries.GetChartKind(), primarySeries, primaryHorizontal);
        }

        // Room for the category labels is reserved only while bounds is not degenerate, the axis
        // is visible, and the first series has axes. The label size and the label title size are
        // both measured, and ShrinkForDockedSizes takes them out of bounds.
        if (!MathUtil2.IsDegenerate(bounds) && A_0.GetCategoryAxis().IsVisible() && !firstSeries.HasNoAxes())
        {
            ArrangeItems(A_0.GetCategoryAxis(), A_0.GetValueAxis(), primarySeries, A_0);
            Size categoryLabelSize = LabelLayout.MeasureLabelArea(context, A_0.GetCategoryAxis(), firstSeries, primaryHorizontal);
            ApplySecondaryState(A_0.GetCategoryAxis(), primaryHorizontal);
            SizeF categoryLabelLimit = primaryHorizontal ? new SizeF(bounds.Width * 0.9f, bounds.Height * 0.2f) : new SizeF(bounds.Width * 0.2f, bounds.Height * 0.9f);
            Size categoryLabelTitleSize = ChartLegend.Measure(A_0, A_0.GetCategoryAxis().GetLabelInfo(), categoryLabelLimit, innerBounds);
            ShrinkForDockedSizes(A_0, context, A_0.GetCategoryAxis(), categoryLabelSize, categoryLabelTitleSize, ref bounds, primaryHorizontal);
        }

        if (!MathUtil2.IsDegenerate(bounds) && !wallsReset && A_0.GetValueAxis().IsVisible() && !firstSeries.HasNoAxes())
        {
            ArrangeItems(A_0.GetValueAxis(), A_0.GetCategoryAxis(), primarySeries, A_0);
            // When the remaining height is 15 or less, or no taller than one label character,
            // labels are measured against a taller rectangle. In that case the value axis takes no
            // room at the shrink step below. For example, height 12 with a 14-high character gives
            // a measuring height of 12 + 28 = 40.
            bool expand = bounds.Height <= 15 || bounds.Height <= A_0.GetValueAxis().GetLabelFont().GetCharSize().Height;
            Rectangle labelBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            if (expand)
            {
                labelBounds.Height += 2 * A_0.GetValueAxis().GetLabelFont().GetCharSize().Height;
            }
            Size valueLabelSize = LabelLayout.MeasureAxisLabels(context, A_0.GetValueAxis(), labelBounds, primaryDepth, primaryHorizontal, firstSeries);
            // The extent is the font line height plus both paddings, rounded by adding 0.5 and
            // truncating. For example, 13.2 + 2 + 2 + 0.5 = 17.7 becomes 17.
            int valueLabelExtent = (int)(A_0.GetValueAxis().GetFont().GetLineHeight() + A_0.GetValueAxis().GetPaddingStart() + A_0.GetValueAxis().GetPaddingEnd() + 0.5);
            if (allSeries.GetStackGroups() != null)
            {
                // Each stack group adds one more extent, so the total is extent × (groups + 1).
                // For example, 17 with 2 groups gives 51.
                valueLabelExtent += valueLabelExtent * allSeries.GetStackGroups().Length;
            }
            // Only Scatter and Bar first series add their label title height to the extent.
            if (firstSeries.GetChartKind() == TokenKind3.Scatter || firstSeries.GetChartKind() == TokenKind3.Bar)
            {
                ApplySecondaryState(A_0.GetValueAxis(), primaryHorizontal);
                SizeF valueLabelLimit = primaryHorizontal ? new SizeF(bounds.Width * 0.2f, bounds.Height * 0.9f) : new SizeF(bounds.Width * 0.9f, bounds.Height * 0.2f);
                Size valueLabelTitleSize = ChartLegend.Measure(A_0, A_0.GetValueAxis().GetLabelInfo(), valueLabelLimit, innerBounds);
                valueLabelExtent += valueLabelTitleSize.Height;
            }
            if (!expand)
            {
                ShrinkForDockedOffset(A_0, context, A_0.GetValueAxis(), valueLabelSize, valueLabelExtent, ref bounds, primaryHorizontal);
            }
        }

        if (secondarySeries.Count > 0)
        {
            // The secondary category range is computed separately only when no combined range was
            // already applied to a category axis.
            if (!A_0.HasCombinedRange)
            {
                double secondaryStart;
                double secondaryEnd;
                bool secondaryFound = GetBounds(secondarySeries.GetItems(), out secondaryStart, out secondaryEnd, A_0.GetSecondaryCategoryAxis());
                ApplyLayout(context, A_0.GetSecondaryCategoryAxis(), secondaryEnd, secondaryStart, secondaryFound, A_0.GetSecondaryCategoryAxis().TickValues, secondSeries.GetChartKind(), bounds, secondaryHorizontal, secondarySeries.GetSeries(0));
            }
            CollectValues(A_0.GetSecondaryCategoryAxis(), secondarySeries);
            // When shared, the secondary value axis takes over the primary's tick list, maximum,
            // crossing source, start point and origin, instead of laying itself out.
            if (A_0.GetValueAxis().IsShared)
            {
                A_0.GetSecondaryValueAxis().TickValues = A_0.GetValueAxis().TickValues;
                A_0.GetSecondaryValueAxis().SetMaximum(A_0.GetValueAxis().GetMaximum());
                A_0.GetSecondaryValueAxis().SetCrosses(A_0.GetValueAxis().GetCrossesSource());
                A_0.GetSecondaryValueAxis().SetStartPoint(A_0.GetValueAxis().GetStartPoint());
                A_0.GetSecondaryValueAxis().SetOrigin(A_0.GetValueAxis().GetOrigin());
            }
            else
            {
                LayoutItems(context, A_0.GetSecondaryValueAxis(), A_0.GetSecondaryValueAxis().TickValues, bounds, secondSeries.GetChartKind(), secondarySeries, secondaryHorizontal);
            }
            CollectValues(A_0.GetSecondaryValueAxis(), secondarySeries);

            if (!MathUtil2.IsDegenerate(bounds) && A_0.GetSecondaryCategoryAxis().IsVisible() && !secondSeries.HasNoAxes())
            {
                ArrangeItems(A_0.GetSecondaryCategoryAxis(), A_0.GetSecondaryValueAxis(), secondarySeries, A_0);
                Size secondaryCategoryLabelSize = LabelLayout.MeasureLabelArea(context, A_0.GetSecondaryCategoryAxis(), secondSeries, secondaryHorizontal);
                ApplySecondaryState(A_0.GetSecondaryCategoryAxis(), secondaryHorizontal);
                SizeF secondaryCategoryLabelLimit = secondaryHorizontal ? new SizeF(bounds.Width * 0.9f, bounds.Height * 0.2f) : new SizeF(bounds.Width * 0.2f, bounds.Height * 0.9f);
                Size secondaryCategoryTitleSize = ChartLegend.Measure(A_0, A_0.GetSecondaryCategoryAxis().GetLabelInfo(), secondaryCategoryLabelLimit, innerBounds);
                // The secondary category axis is compared with the primary axis running the same
                // way: the category axis when orientations match, the value axis otherwise. If its
                // tick label position is not 3 and equals that axis's position, it is set to 0.
                if (primaryHorizontal == secondaryHorizontal)
                {
                    if (A_0.GetSecondaryCategoryAxis().TickLabelPosition != 3 && A_0.GetSecondaryCategoryAxis().TickLabelPosition == A_0.GetCategoryAxis().TickLabelPosition)
                    {
                        A_0.GetSecondaryCategoryAxis().TickLabelPosition = 0;
                    }
                }
                else
                {
                    if (A_0.GetSecondaryCategoryAxis().TickLabelPosition != 3 && A_0.GetSecondaryCategoryAxis().TickLabelPosition == A_0.GetValueAxis().TickLabelPosition)
                    {
                        A_0.GetSecondaryCategoryAxis().TickLabelPosition = 0;
                    }
                }
                ShrinkForDockedSizes(A_0, context, A_0.GetSecondaryCategoryAxis(), secondaryCategoryLabelSize, secondaryCategoryTitleSize, ref bounds, secondaryHorizontal);
            }

            // wallsReset also suppresses secondary value label sizing, so a data table that
            // cleared the wall edges takes no label room for either value axis.
            if (!MathUtil2.IsDegenerate(bounds) && !wallsReset && A_0.GetSecondaryValueAxis().IsVisible() && !secondSeries.HasNoAxes())
            {
                ArrangeItems(A_0.GetSecondaryValueAxis(), A_0.GetSecondaryCategoryAxis(), secondarySeries, A_0);
                Size secondaryValueLabelSize = LabelLayout.MeasureAxisLabels(context, A_0.GetSecondaryValueAxis(), bounds, secondaryDepth, secondaryHorizontal, secondSeries);
                int secondaryValueExtent = (int)(A_0.GetSecondaryValueAxis().GetFont().GetLineHeight() + A_0.GetSecondaryValueAxis().GetPaddingStart() + A_0.GetSecondaryValueAxis().GetPaddingEnd() + 0.5);
                if (secondSeries.GetChartKind() == TokenKind3.Scatter || secondSeries.GetChartKind() == TokenKind3.Bar)
                {
                    ApplySecondaryState(A_0.GetSecondaryValueAxis(), secondaryHorizontal);
                    SizeF secondaryValueLabelLimit = secondaryHorizontal ? new SizeF(bounds.Width * 0.2f, bounds.Height * 0.9f) : new SizeF(bounds.Width * 0.9f, bounds.Height * 0.2f);
                    Size secondaryValueTitleSize = ChartLegend.Measure(A_0, A_0.GetSecondaryValueAxis().GetLabelInfo(), secondaryValueLabelLimit, innerBounds);
                    secondaryValueExtent += secondaryValueTitleSize.Height;
                }
                // This uses the same tick-position rule as the secondary category axis, but
                // compares against the value axis when orientations match and the category axis
                // when they differ.
                if (primaryHorizontal == secondaryHorizontal)
                {
                    if (A_0.GetSecondaryValueAxis().TickLabelPosition != 3 && A_0.GetSecondaryValueAxis().TickLabelPosition == A_0.GetValueAxis().TickLabelPosition)
                    {
                        A_0.GetSecondaryValueAxis().TickLabelPosition = 0;
                    }
                }
                else
                {
                    if (A_0.GetSecondaryValueAxis().TickLabelPosition != 3 && A_0.GetSecondaryValueAxis().TickLabelPosition == A_0.GetCategoryAxis().TickLabelPosition)
                    {
                        A_0.GetSecondaryValueAxis().TickLabelPosition = 0;
                    }
                }
                ShrinkForDockedOffset(A_0, context, A_0.GetSecondaryValueAxis(), secondaryValueLabelSize, secondaryValueExtent, ref bounds, secondaryHorizontal);
            }
        }

        // When the remaining height is crowded (15 or less, or no taller than one label
        // character), no margin room is taken. Otherwise LayoutCellText fills LeadingMargin and
        // TrailingMargin on the category axis.
        if (!MathUtil2.IsDegenerate(bounds) && A_0.GetCategoryAxis().IsVisible() && A_0.GetCategoryAxis().GetTickLabelMode() != LayoutMode2.None && !firstSeries.HasNoAxes())
        {
            bool tooSmall = bounds.Height <= 15 || bounds.Height <= A_0.GetCategoryAxis().GetLabelFont().GetCharSize().Height;
            if (!tooSmall)
            {
                LabelLayout.LayoutCellText(context, A_0.GetCategoryAxis(), firstSeries, primaryHorizontal);
                float categoryLeading = A_0.GetCategoryAxis().LeadingMargin;
                float categoryTrailing = A_0.GetCategoryAxis().TrailingMargin;
                if (primaryHorizontal)
                {
                    // Each edge only has to end up at least the margin away from the snapshot, so
                    // any gap already gained earlier counts toward it. For example, innerBounds.X
                    // 50, bounds.X 60 and leading margin 25 give a gap of 10. The shift is 15, so
                    // X becomes 75 and Width drops by 15.
                    if (bounds.X - innerBounds.X < categoryLeading)
                    {
                        int shift = (int)(categoryLeading - (bounds.X - innerBounds.X));
                        bounds.X += shift;
                        bounds.Width -= shift;
                    }
                    if (innerBounds.Right - bounds.Right < categoryTrailing)
                    {
                        int shift = (int)(categoryTrailing - (innerBounds.Right - bounds.Right));
                        bounds.Width -= shift;
                    }
                }
                else
                {
                    // In the vertical case, the trailing margin applies at the top and the leading
                    // margin at the bottom.
                    if (bounds.Y - innerBounds.Y < categoryTrailing)
                    {
                        int shift = (int)(categoryTrailing - (bounds.Y - innerBounds.Y));
                        bounds.Y += shift;
                        bounds.Height -= shift;
                    }
                    if (innerBounds.Bottom - bounds.Bottom < categoryLeading)
                    {
                        int shift = (int)(categoryLeading - (innerBounds.Bottom - bounds.Bottom));
                        bounds.Height -= shift;
                    }
                }
            }
        }

        // Runs only when at least one value margin is positive. With the flag true the value axis
        // runs vertically, so its trailing margin is taken at the top and its leading margin at
        // the bottom. Otherwise they go on the left and right.
        if (!MathUtil2.IsDegenerate(bounds) && A_0.GetValueAxis().IsVisible() && A_0.GetValueAxis().GetTickLabelMode() != LayoutMode2.None && !firstSeries.HasNoAxes()
            && (A_0.GetValueAxis().LeadingMargin > 0f || A_0.GetValueAxis().TrailingMargin > 0f))
        {
            float valueLeading = A_0.GetValueAxis().LeadingMargin;
            float valueTrailing = A_0.GetValueAxis().TrailingMargin;
            if (primaryHorizontal)
            {
                if (bounds.Y - innerBounds.Y < valueTrailing)
                {
                    int shift = (int)(valueTrailing - (bounds.Y - innerBounds.Y));
                    bounds.Y += shift;
                    bounds.Height -= shift;
                }
                if (innerBounds.Bottom - bounds.Bottom < valueLeading)
                {
                    int shift = (int)(valueLeading - (innerBounds.Bottom - bounds.Bottom));
                    bounds.Height -= shift;
                }
            }
            else
            {
                if (bounds.X - innerBounds.X < valueLeading)
                {
                    int shift = (int)(valueLeading - (bounds.X - innerBounds.X));
                    bounds.X += shift;
                    bounds.Width -= shift;
                }
                if (innerBounds.Right - bounds.Right < valueTrailing)
                {
                    int shift = (int)(valueTrailing - (innerBounds.Right - bounds.Right));
                    bounds.Width -= shift;
                }
            }
        }

        if (secondarySeries.Count > 0)
        {
            if (!MathUtil2.IsDegenerate(bounds) && A_0.GetSecondaryCategoryAxis().IsVisible() && A_0.GetSecondaryCategoryAxis().GetTickLabelMode() != LayoutMode2.None && !secondSeries.HasNoAxes())
            {
                if (secondaryHorizontal)
                {
                    // The secondary axes use half their label width or height as the margin at
                    // both ends. For example, a LabelWidth of 30 needs a gap of 15 on each side of
                    // innerBounds.
                    float halfWidth = A_0.GetSecondaryCategoryAxis().LabelWidth / 2f;
                    if (bounds.X - innerBounds.X < halfWidth)
                    {
                        int shift = (int)(halfWidth - (bounds.X - innerBounds.X));
                        bounds.X += shift;
                        bounds.Width -= shift;
                    }
                    if (innerBounds.Right - bounds.Right < halfWidth)
                    {
                        int shift = (int)(halfWidth - (innerBounds.Right - bounds.Right));
                        bounds.Width -= shift;
                    }
                }
                else
                {
                    float halfHeight = A_0.GetSecondaryCategoryAxis().LabelHeight / 2f;
                    if (bounds.Y - innerBounds.Y < halfHeight)
                    {
                        int shift = (int)(halfHeight - (bounds.Y - innerBounds.Y));
                        bounds.Y += shift;
                        bounds.Height -= shift;
                    }
                    if (innerBounds.Bottom - bounds.Bottom < halfHeight)
                    {
                        int shift = (int)(halfHeight - (innerBounds.Bottom - bounds.Bottom));
                        bounds.Height -= shift;
                    }
                }
            }

            if (!MathUtil2.IsDegenerate(bounds) && A_0.GetSecondaryValueAxis().IsVisible() && A_0.GetSecondaryValueAxis().GetTickLabelMode() != LayoutMode2.None && !secondSeries.HasNoAxes()
                && (A_0.GetSecondaryValueAxis().LeadingMargin > 0f || A_0.GetSecondaryValueAxis().TrailingMargin > 0f))
            {
                if (secondaryHorizontal)
                {
                    float halfHeight = A_0.GetSecondaryValueAxis().LabelHeight / 2f;
                    if (bounds.Y - innerBounds.Y < halfHeight)
                    {
                        int shift = (int)(halfHeight - (bounds.Y - innerBounds.Y));
                        bounds.Y += shift;
                        bounds.Height -= shift;
                    }
                    if (innerBounds.Bottom - bounds.Bottom < halfHeight)
                    {
                        int shift = (int)(halfHeight - (innerBounds.Bottom - bounds.Bottom));
                        bounds.Height -= shift;
                    }
                }
                else
                {
                    float halfWidth = A_0.GetSecondaryValueAxis().LabelWidth / 2f;
                    if (bounds.X - innerBounds.X < halfWidth)
                    {
                        int shift = (int)(halfWidth - (bounds.X - innerBounds.X));
                        bounds.X += shift;
                        bounds.Width -= shift;
                    }
                    if (innerBounds.Right - bounds.Right < halfWidth)
                    {
                        int shift = (int)(halfWidth - (innerBounds.Right - bounds.Right));
                        bounds.Width -= shift;
                    }
                }
            }
        }

        // The plot bounds are stored before ArrangeLabels, which receives bounds by reference.
        // DefaultArea and the legend bounds are set afterwards from whatever ArrangeLabels leaves.
        A_0.SetPlotBounds(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height));
        if (!MathUtil2.IsDegenerate(bounds))
        {
            ArrangeLabels(context, A_0, firstSeries, secondSeries, ref bounds);
        }
        A_0.GetPlotArea().DefaultArea = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        ColorUtil.UpdateLegendBounds(A_0.GetLegend(), bounds);
        // Titles are centred only now that the plot rectangle is final. Secondary titles again
        // require at least one secondary series.
        if (A_0.GetValueAxis().GetTitle().IsVisible())
        {
            CenterInParent(A_0.GetValueAxis(), primaryHorizontal);
        }
        if (A_0.GetCategoryAxis().GetTitle().IsVisible())
        {
            CenterInParent(A_0.GetCategoryAxis(), primaryHorizontal);
        }
        if (A_0.GetSecondaryValueAxis().GetTitle().IsVisible() && secondarySeries.Count > 0)
        {
            CenterInParent(A_0.GetSecondaryValueAxis(), secondaryHorizontal);
        }
        if (A_0.GetSecondaryCategoryAxis().GetTitle().IsVisible() && secondarySeries.Count > 0)
        {
            CenterInParent(A_0.GetSecondaryCategoryAxis(), secondaryHorizontal);
        }

        if (!MathUtil2.IsDegenerate(bounds) && A_0.GetCategoryAxis().IsVisible() && !firstSeries.HasNoAxes())
        {
            // This is the crowding check. If the category axis had an automatic minimum, has more
            // ticks than the limit (2 when the height is crowded, else 3), and its label text is
            // wider than the available nonzero length, the ticks are cleared. The captured auto
            // flags are then restored and the axis is laid out again over the same range, using
            // the current smaller bounds.
            int textWidth = ComputeTextWidth(context, A_0.GetCategoryAxis(), primaryHorizontal, firstSeries, bounds);
            int available = primaryHorizontal ? bounds.Width : bounds.Height;
            bool crowded = bounds.Height <= 15 || bounds.Height <= A_0.GetCategoryAxis().GetLabelFont().GetCharSize().Height;
            int tickLimit = crowded ? 2 : 3;
            if (autoMinimum && A_0.GetCategoryAxis().TickValues.Count > tickLimit && textWidth > available && available != 0)
            {
                double previousMaximum = A_0.GetReferenceAxis().GetMaximum();
                A_0.GetCategoryAxis().TickValues.Clear();
                A_0.GetCategoryAxis().SetAutoMinimum(autoMinimum);
                A_0.GetCategoryAxis().SetAutoMaximum(autoMaximum);
                A_0.GetCategoryAxis().SetAutoUnit(autoMajorUnit);
                A_0.GetCategoryAxis().SetAutoUnit(autoMinorUnit);
                ApplyLayout(context, A_0.GetCategoryAxis(), rangeEnd, rangeStart, hasRange, A_0.GetCategoryAxis().TickValues, firstSeries.GetChartKind(), bounds, primaryHorizontal, firstSeries);
                // The label area is measured again only when the new category maximum exceeds the
                // maximum the reference axis had before the relayout.
                if (A_0.GetCategoryAxis().GetMaximum() > previousMaximum)
                {
                    LabelLayout.MeasureLabelArea(context, A_0.GetCategoryAxis(), firstSeries, primaryHorizontal);
                }
            }
        }

        // Only an automatic plot area with a visible Scatter value axis is checked here. The text
        // width is measured with the orientation argument fixed at true, and the tick limit is
        // fixed at 3.
        if (A_0.GetPlotArea().SizeAuto() && A_0.GetValueAxis().IsVisible() && firstSeries.GetChartKind() == TokenKind3.Scatter)
        {
            int valueTextWidth = ComputeTextWidth(context, A_0.GetValueAxis(), true, firstSeries, bounds);
            int valueAvailable = primaryHorizontal ? bounds.Width : bounds.Height;
            if (valueAutoMinimum && A_0.GetValueAxis().TickValues.Count > 3 && valueTextWidth > valueAvailable && valueAvailable != 0)
            {
                A_0.GetValueAxis().TickValues.Clear();
                A_0.GetValueAxis().SetAutoMinimum(valueAutoMinimum);
                A_0.GetValueAxis().SetAutoMaximum(valueAutoMaximum);
                A_0.GetValueAxis().SetAutoUnit(valueAutoMajorUnit);
                A_0.GetValueAxis().SetAutoUnit(valueAutoMinorUnit);
                LayoutItems(context, A_0.GetValueAxis(), A_0.GetValueAxis().TickValues, bounds, firstSeries.GetChartKind(), primarySeries, primaryHorizontal);
            }
        }

        // When the primary group is horizontal with an automatic category minimum, the series are
        // laid out against the final plot width.
        if (!MathUtil2.IsDegenerate(bounds) && primaryHorizontal && autoMinimum)
        {
            LayoutSeries(A_0.GetCategoryAxis(), rangeEnd, rangeStart, A_0.GetChartKind(), (float)bounds.Width, primaryHorizontal, allSeries.GetSeries(0), autoMajorUnit, autoMinorUnit, autoMinimum);
        }

        // Series layer rendering runs only for chart kinds accepted by IsPairToken. It receives
        // both sets of auto flags captured earlier.
        if (!MathUtil2.IsDegenerate(bounds) && IsPairToken(A_0.GetChartKind()))
        {
            ChartRenderer.RenderSeriesLayer(context, allSeries, bounds, allSeries.GetLayerIndex(), valueAutoMinimum, valueAutoMaximum, valueAutoMajorUnit, valueAutoMinorUnit, autoMinimum, autoMaximum, autoMajorUnit, autoMinorUnit);
        }

        // ArrangeArea settles the plot area, and its Area replaces bounds. Every axis endpoint
        // below is measured against this rectangle, not against the working one.
        A_0.GetPlotArea().ArrangeArea();
        bounds = A_0.GetPlotArea().Area;
        // categoryX and categoryY are the positions where the value axes cross, measured along
        // each dimension. valueY and valueX are where the category axes sit. UpdateMetrics runs on
        // each category axis right after its horizontal interpolation.
        float categoryX = InterpolateValue(A_0.GetCategoryAxis(), bounds.X, bounds.Width, primaryHorizontal);
        A_0.GetCategoryAxis().UpdateMetrics();
        InterpolateValue(A_0.GetSecondaryCategoryAxis(), bounds.X, bounds.Width, secondaryHorizontal);
        A_0.GetSecondaryCategoryAxis().UpdateMetrics();
        float categoryY = InterpolateValue(A_0.GetCategoryAxis(), bounds.Y, bounds.Height, primaryHorizontal);
        InterpolateValue(A_0.GetSecondaryCategoryAxis(), bounds.Y, bounds.Height, secondaryHorizontal);
        float valueY = InterpolateWithTable(A_0.GetValueAxis(), bounds.Y, bounds.Height, primaryHorizontal, primarySeries);
        InterpolateWithTable(A_0.GetSecondaryValueAxis(), bounds.Y, bounds.Height, secondaryHorizontal, secondarySeries);
        float valueX;
        // For Bar or Scatter first series, the horizontal value position comes from plain
        // interpolation with the orientation flag inverted. Other kinds use the table-aware
        // interpolation.
        if (firstSeries.GetChartKind() == TokenKind3.Bar || firstSeries.GetChartKind() == TokenKind3.Scatter)
        {
            valueX = InterpolateValue(A_0.GetValueAxis(), bounds.X, bounds.Width, !primaryHorizontal);
        }
        else
        {
            valueX = InterpolateWithTable(A_0.GetValueAxis(), bounds.X, bounds.Width, primaryHorizontal, primarySeries);
        }
        if (secondSeries.GetChartKind() == TokenKind3.Bar || secondSeries.GetChartKind() == TokenKind3.Scatter)
        {
            InterpolateValue(A_0.GetSecondaryValueAxis(), bounds.X, bounds.Width, !secondaryHorizontal);
        }
        else
        {
            InterpolateWithTable(A_0.GetSecondaryValueAxis(), bounds.X, bounds.Width, secondaryHorizontal, secondarySeries);
        }

        // With the flag true, the value axis is a vertical line at categoryX that starts at the
        // bottom, unless the axis is reversed. For example, bounds (60, 40, 300, 200) with
        // categoryX 60 gives start (60, 240) and end (60, 40). With the flag false, it is a
        // horizontal line at categoryY that runs left to right unless reversed.
        if (primaryHorizontal)
        {
            PointF valueTop = new PointF(categoryX, bounds.Y);
            PointF valueBottom = new PointF(categoryX, bounds.Bottom);
            if (A_0.GetValueAxis().IsReversed())
            {
                A_0.GetValueAxis().SetStartPoint(valueTop);
                A_0.GetValueAxis().SetEndPoint(valueBottom);
            }
            else
            {
                A_0.GetValueAxis().SetStartPoint(valueBottom);
                A_0.GetValueAxis().SetEndPoint(valueTop);
            }
        }
        else
        {
            PointF valueLeft = new PointF(bounds.X, categoryY);
            PointF valueRight = new PointF(bounds.Right, categoryY);
            if (A_0.GetValueAxis().IsReversed())
            {
                A_0.GetValueAxis().SetStartPoint(valueRight);
                A_0.GetValueAxis().SetEndPoint(valueLeft);
            }
            else
            {
                A_0.GetValueAxis().SetStartPoint(valueLeft);
                A_0.GetValueAxis().SetEndPoint(valueRight);
            }
        }

        // The secondary value axis is positioned from the primary crossing values categoryX and
        // categoryY. The secondary interpolation results above are not used here.
        if (secondaryHorizontal)
        {
            PointF secondaryValueTop = new PointF(categoryX, bounds.Y);
            PointF secondaryValueBottom = new PointF(categoryX, bounds.Bottom);
            if (A_0.GetSecondaryValueAxis().IsReversed())
            {
                A_0.GetSecondaryValueAxis().SetStartPoint(secondaryValueTop);
                A_0.GetSecondaryValueAxis().SetEndPoint(secondaryValueBottom);
            }
            else
            {
                A_0.GetSecondaryValueAxis().SetStartPoint(secondaryValueBottom);
                A_0.GetSecondaryValueAxis().SetEndPoint(secondaryValueTop);
            }
        }
        else
        {
            PointF secondaryValueLeft = new PointF(bounds.X, categoryY);
            PointF secondaryValueRight = new PointF(bounds.Right, categoryY);
            if (A_0.GetSecondaryValueAxis().IsReversed())
            {
                A_0.GetSecondaryValueAxis().SetStartPoint(secondaryValueRight);
                A_0.GetSecondaryValueAxis().SetEndPoint(secondaryValueLeft);
            }
            else
            {
                A_0.GetSecondaryValueAxis().SetStartPoint(secondaryValueLeft);
                A_0.GetSecondaryValueAxis().SetEndPoint(secondaryValueRight);
            }
        }

        // With the flag true, the category axis is horizontal at valueY and runs left to right
        // unless reversed. With the flag false, it is vertical at valueX and starts at the bottom
        // unless reversed.
        if (primaryHorizontal)
        {
            PointF categoryLeft = new PointF(bounds.X, valueY);
            PointF categoryRight = new PointF(bounds.Right, valueY);
            if (A_0.GetCategoryAxis().IsReversed())
            {
                A_0.GetCategoryAxis().SetStartPoint(categoryRight);
                A_0.GetCategoryAxis().SetEndPoint(categoryLeft);
            }
            else
            {
                A_0.GetCategoryAxis().SetStartPoint(categoryLeft);
                A_0.GetCategoryAxis().SetEndPoint(categoryRight);
            }
        }
        else
        {
            PointF categoryTop = new PointF(valueX, bounds.Y);
            PointF categoryBottom = new PointF(valueX, bounds.Bottom);
            if (A_0.GetCategoryAxis().IsReversed())
            {
                A_0.GetCategoryAxis().SetStartPoint(categoryTop);
                A_0.GetCategoryAxis().SetEndPoint(categoryBottom);
            }
            else
            {
                A_0.GetCategoryAxis().SetStartPoint(categoryBottom);
                A_0.GetCategoryAxis().SetEndPoint(categoryTop);
            }
        }

        // The secondary category axis also sits at the primary valueY or valueX. Only its
        // direction and reversal come from its own flags.
        if (secondaryHorizontal)
        {
            PointF secondaryCategoryLeft = new PointF(bounds.X, valueY);
            PointF secondaryCategoryRight = new PointF(bounds.Right, valueY);
            if (A_0.GetSecondaryCategoryAxis().IsReversed())
            {
                A_0.GetSecondaryCategoryAxis().SetStartPoint(secondaryCategoryRight);
                A_0.GetSecondaryCategoryAxis().SetEndPoint(secondaryCategoryLeft);
            }
            else
            {
                A_0.GetSecondaryCategoryAxis().SetStartPoint(secondaryCategoryLeft);
                A_0.GetSecondaryCategoryAxis().SetEndPoint(secondaryCategoryRight);
            }
        }
        else
        {
            PointF secondaryCategoryTop = new PointF(valueX, bounds.Y);
            PointF secondaryCategoryBottom = new PointF(valueX, bounds.Bottom);
            if (A_0.GetSecondaryCategoryAxis().IsReversed())
            {
                A_0.GetSecondaryCategoryAxis().SetStartPoint(secondaryCategoryTop);
                A_0.GetSecondaryCategoryAxis().SetEndPoint(secondaryCategoryBottom);
            }
            else
            {
                A_0.GetSecondaryCategoryAxis().SetStartPoint(secondaryCategoryBottom);
                A_0.GetSecondaryCategoryAxis().SetEndPoint(secondaryCategoryTop);
            }
        }

        // IsArranged is set only at the end of a complete pass. The early returns and the thrown
        // exception leave it unchanged.
        ResolveTree(A_0);
        A_0.IsArranged = true;
    }
}
