/*
 * Lays out a chart with a primary and a secondary axis group, and fixes the positions of its
 * title, axis titles, data table, plot area and axis lines. Items are split by orientation, and
 * each side's first cell decides whether that side is rotated. A single `bounds` rectangle starts
 * as the chart inset by `ClearanceMargin`; each stage then docks something to an edge or reserves
 * a margin, and shrinks the rectangle through `ref` parameters. The value scales are set either
 * jointly for both groups, when `ContentsMatch` holds, or per axis from `ComputeExtent`. The
 * primary value and category axes are laid out again when their labels do not fit. The steps must
 * run in this order, because each stage measures against the space the earlier ones left.
 */
using System;
using System.Drawing;

internal partial class AxisScaleCalculator
{
    /// <summary>
    /// Returns with nothing changed, and `IsArranged` left as it was, when there are no items or
    /// every item has zero children. Throws `ArgumentException` when `ReadCells` reports a problem.
    /// Otherwise it writes to the axes, frames, panel, plot area and data table of `chart`.
    /// </summary>
    internal static void Arrange(ChartSeries chart)
    {
        // All text measurement below goes through this render context, so title, table and label
        // sizes depend on it.
        RenderContext context = chart.GetRenderContext();
        ItemList items = chart.GetItems();
        if (chart.GetItems().Count == 0)
        {
            return;
        }
        // An item list that is not empty can still have no child entries; laying it out would give
        // nothing to scale, so the method stops here as well.
        if (LargestChildCount(chart.GetItems().ToList()) == 0)
        {
            return;
        }

        // `ReadCells` signals success with an empty string; any other text becomes the exception
        // message and stops the layout before any state is changed.
        string errorText = ReadCells(chart);
        if (errorText != "")
        {
            throw new ArgumentException(errorText);
        }

        ItemList primaryItems = new ItemList(chart);
        ItemList secondaryItems = new ItemList(chart);
        // Only items whose orientation is exactly `Orientation2.Primary` go to the primary list;
        // every other orientation value falls to the secondary list.
        foreach (CellItem item in items)
        {
            if (item.GetOrientation() != Orientation2.Primary)
            {
                secondaryItems.Add(item);
            }
            else
            {
                primaryItems.Add(item);
            }
        }

        // Category axis sharing is switched on only when the secondary frame is hidden and the row
        // collection passes `IsRowCollectionValid`. The shared flag decides, further down, whether
        // the secondary frame copies the primary one and which item list feeds the category
        // layout.
        if (!chart.GetSecondaryFrame().IsVisible() && IsRowCollectionValid(chart))
        {
            chart.GetSecondaryCategoryAxis().IsShared = true;
            chart.GetCategoryAxis().IsShared = true;
        }

        // Pairs up the sheets for both item lists before `ArrangeAll` runs, so that the series
        // groups tested just below are already filled.
        ProcessSheetPair(chart, primaryItems, secondaryItems);
        ArrangeAll(chart);
        // These flags are only ever set to true here, so a value left from an earlier run is not
        // cleared when a group is now empty.
        if (chart.GetSeriesGroups().GetPrimary().Count > 0)
        {
            chart.GetItems().HasPrimarySeries = true;
        }
        if (chart.GetSeriesGroups().GetSecondary().Count > 0)
        {
            chart.GetItems().HasSecondarySeries = true;
        }
        // `GroupConnected` of each side's rows is applied to that same side, while the
        // `AllItemsValid` results of the next two lines are applied to the opposite side: primary
        // rows to secondary, secondary rows to primary.
        chart.GetItems().ApplyPrimary(GroupConnected(chart.GetItems().GetPrimaryRows()));
        chart.GetItems().ApplySecondary(GroupConnected(chart.GetItems().GetSecondaryRows()));
        chart.GetItems().ApplySecondary(AllItemsValid(chart.GetItems().GetPrimaryRows()));
        chart.GetItems().ApplyPrimary(AllItemsValid(chart.GetItems().GetSecondaryRows()));

        // With a shared category axis, the secondary frame takes the primary frame's settings
        // before the axes are synchronised, so the two groups plot against one category frame.
        if (chart.GetSecondaryCategoryAxis().IsShared)
        {
            CopyFrom(chart.GetSecondaryFrame(), chart.GetPrimaryFrame());
            SynchronizeAxes(chart);
        }

        MathHelper3.AssignItems(chart.GetCategoryAxis(), chart.GetItems().GetPrimaryGroups(), primaryItems);
        MathHelper3.AssignItems(chart.GetSecondaryCategoryAxis(), chart.GetItems().GetSecondaryGroups(), secondaryItems);
        // A side with no items gets an `Empty` placeholder cell, so that the kind checks and
        // `IsSuppressed` calls below still have a cell to ask. The primary cell comes from
        // `GetCell` and the secondary cell from a cast of `GetEntry`.
        CellItem primaryCell = primaryItems.Count > 0 ? primaryItems.GetCell(0) : new CellItem(chart, null, CellKind4.Empty);
        CellItem secondaryCell = new CellItem(chart, null, CellKind4.Empty);
        if (secondaryItems.Count > 0)
        {
            secondaryCell = (CellItem)secondaryItems.GetEntry(0);
        }
        MathHelper3.AssignItems(chart.GetCategoryAxis(), chart.GetValueAxis(), primaryItems, primaryCell);
        MathHelper3.AssignItems(chart.GetSecondaryCategoryAxis(), chart.GetSecondaryValueAxis(), secondaryItems, secondaryCell);
        // The rotated flags come only from each side's first cell kind. They choose, for the rest
        // of the method, which dimension an axis uses and which of the 90%/20% measuring areas
        // applies.
        bool primaryRotated = IsSpacerKind(primaryCell.GetKind());
        bool secondaryRotated = IsSpacerKind(secondaryCell.GetKind());
        VisitChildrenPair(chart, primaryRotated, secondaryRotated);
        // The returned flag is kept in `HasBorders` and in `bordersApplied`; in the depth branch
        // below it also chooses the cell-based adjustment.
        bool bordersApplied = BorderPainter.AdjustPlotArea(chart);
        chart.GetPlotArea().HasBorders = bordersApplied;
        Colorize(chart);

        // The working rectangle starts inset by `ClearanceMargin` on every side; with a 400×300
        // chart and a margin of 5 it is (5, 5, 390, 290).
        Rectangle bounds = new Rectangle(ClearanceMargin, ClearanceMargin, chart.GetWidth() - ClearanceMargin * 2, chart.GetHeight() - ClearanceMargin * 2);

        if (chart.GetChartTitle().IsVisible())
        {
            // The title may use at most 80% of the width and half of the height. It is centred
            // horizontally at the top margin, and the bounds then lose its height plus
            // `ExtraSpacing` from the top. Example: a title 20 high with a spacing of 4 moves Y
            // from 5 to 29 and cuts the height from 290 to 266.
            SizeF titleArea = new SizeF(bounds.Width * 0.8f, bounds.Height * 0.5f);
            Size titleSize = ShapeRenderer.MeasureText(context, chart.GetChartTitle(), titleArea);
            chart.GetChartTitle().GetPanel().Bounds.X = (chart.GetWidth() - titleSize.Width) / 2;
            chart.GetChartTitle().GetPanel().Bounds.Y = ClearanceMargin;
            chart.GetChartTitle().GetPanel().Bounds.Size = titleSize;
            bounds.Y += titleSize.Height + ExtraSpacing;
            bounds.Height -= titleSize.Height + ExtraSpacing;
        }

        if (chart.HasDepth())
        {
            // The cell-based adjustment applies only when there are no secondary items and the
            // primary cell is a surface, is a radar, or borders were applied; every other depth
            // chart builds its layout first and adjusts without a reference cell.
            if (secondaryItems.Count == 0 && (primaryCell.GetKind() == CellKind4.Surface || primaryCell.GetKind() == CellKind4.Radar || bordersApplied))
            {
                CellItem referenceCell = primaryCell;
                // For radar sub-kinds, entries are scanned from index 1. An entry replaces the
                // reference when its point count exceeds the reference's value count, so the
                // result depends on the order of the entries and not only on the largest count.
                // Entries without points are skipped.
                if (primaryCell.GetSubKind() == CellKind4.Radar || primaryCell.GetSubKind() == CellKind4.RadarFilled)
                {
                    for (int index = 1; index < chart.GetItems().Count; index++)
                    {
                        if (chart.GetItems().GetEntry(index).GetPoints() != null
                            && referenceCell.GetValues() != null
                            && chart.GetItems().GetEntry(index).GetPoints().Count > referenceCell.GetValues().Count)
                        {
                            referenceCell = chart.GetItems().GetCell(index);
                        }
                    }
                }
                BorderPainter.AdjustPlotArea(context, chart.GetPlotArea(), referenceCell, ref bounds);
            }
            else
            {
                // `BuildLayout` must run before the plain adjustment, which then trims `bounds`
                // for the depth of the chart.
                BuildLayout(chart);
                BorderPainter.AdjustPlotArea(context, chart.GetPlotArea(), ref bounds);
            }
        }

        // The category title is measured in a wide strip (90% × 20%) when not rotated and a tall
        // one (20% × 90%) when rotated. `IsFlipped` is cleared in two cases only: a Far-aligned
        // value axis that is not reversed, or a value axis that is not Far-aligned but is
        // reversed. In every other case the earlier flag is kept. `DockToEdge` then takes the
        // title's space out of `bounds`.
        if (chart.GetCategoryAxis().GetTitle().IsVisible())
        {
            RotateItem(chart.GetCategoryAxis(), primaryRotated);
            SizeF categoryTitleArea = !primaryRotated
                ? new SizeF(bounds.Width * 0.9f, bounds.Height * 0.2f)
                : new SizeF(bounds.Width * 0.2f, bounds.Height * 0.9f);
            Size categoryTitleSize = ShapeRenderer.MeasureText(context, chart.GetCategoryAxis().GetTitle(), categoryTitleArea);
            if (chart.GetValueAxis().GetAlignment() == AlignmentMode.Far)
            {
                if (!chart.GetValueAxis().IsReversed())
                {
                    chart.GetCategoryAxis().IsFlipped = false;
                }
            }
            else if (chart.GetValueAxis().IsReversed())
            {
                chart.GetCategoryAxis().IsFlipped = false;
            }
            DockToEdge(chart.GetCategoryAxis(), ref bounds, primaryRotated, categoryTitleSize);
        }

        // The value title uses the opposite measuring area from the category title, since it runs
        // perpendicular to it, and its flip rule tests the category axis's alignment and reversal
        // instead.
        if (chart.GetValueAxis().GetTitle().IsVisible())
        {
            RotateItem(chart.GetValueAxis(), primaryRotated);
            SizeF valueTitleArea = primaryRotated
                ? new SizeF(bounds.Width * 0.9f, bounds.Height * 0.2f)
                : new SizeF(bounds.Width * 0.2f, bounds.Height * 0.9f);
            Size valueTitleSize = ShapeRenderer.MeasureText(context, chart.GetValueAxis().GetTitle(), valueTitleArea);
            if (chart.GetCategoryAxis().GetAlignment() == AlignmentMode.Far)
            {
                if (!chart.GetCategoryAxis().IsReversed())
                {
                    chart.GetValueAxis().IsFlipped = false;
                }
            }
            else if (chart.GetCategoryAxis().IsReversed())
            {
                chart.GetValueAxis().IsFlipped = false;
            }
            DockToEdge(chart.GetValueAxis(), ref bounds, primaryRotated, valueTitleSize);
        }

        // Secondary titles are laid out only when secondary items exist. When the two sides differ
        // in rotation, the secondary category axis lies parallel to the primary value axis, so it
        // takes the inverse of that axis's flip; otherwise it takes the inverse of the primary
        // category axis's flip. The next block mirrors this for the secondary value axis.
        if (chart.GetSecondaryCategoryAxis().GetTitle().IsVisible() && secondaryItems.Count > 0)
        {
            RotateItem(chart.GetSecondaryCategoryAxis(), secondaryRotated);
            SizeF secondaryCategoryTitleArea = !secondaryRotated
                ? new SizeF(bounds.Width * 0.9f, bounds.Height * 0.2f)
                : new SizeF(bounds.Width * 0.2f, bounds.Height * 0.9f);
            Size secondaryCategoryTitleSize = ShapeRenderer.MeasureText(context, chart.GetSecondaryCategoryAxis().GetTitle(), secondaryCategoryTitleArea);
            if (primaryRotated != secondaryRotated)
            {
                chart.GetSecondaryCategoryAxis().IsFlipped = !chart.GetValueAxis().IsFlipped;
            }
            else
            {
                chart.GetSecondaryCategoryAxis().IsFlipped = !chart.GetCategoryAxis().IsFlipped;
            }
            DockToEdge(chart.GetSecondaryCategoryAxis(), ref bounds, secondaryRotated, secondaryCategoryTitleSize);
        }

        if (chart.GetSecondaryValueAxis().GetTitle().IsVisible() && secondaryItems.Count > 0)
        {
            RotateItem(chart.GetSecondaryValueAxis(), secondaryRotated);
            SizeF secondaryValueTitleArea = secondaryRotated
                ? new SizeF(bounds.Width * 0.9f, bounds.Height * 0.2f)
                : new SizeF(bounds.Width * 0.2f, bounds.Height * 0.9f);
            Size secondaryValueTitleSize = ShapeRenderer.MeasureText(context, chart.GetSecondaryValueAxis().GetTitle(), secondaryValueTitleArea);
            if (primaryRotated != secondaryRotated)
            {
                chart.GetSecondaryValueAxis().IsFlipped = !chart.GetCategoryAxis().IsFlipped;
            }
            else
            {
                chart.GetSecondaryValueAxis().IsFlipped = !chart.GetValueAxis().IsFlipped;
            }
            DockToEdge(chart.GetSecondaryValueAxis(), ref bounds, secondaryRotated, secondaryValueTitleSize);
        }

        // With manual layout, the plot area is the accumulated bounds moved back by `ThirdValue`
        // and passed through `ClampSize`. Otherwise the panel's own bounds are used, and the panel
        // is clamped to a non-negative origin and to at most 4000 in each direction. Example: Y =
        // -10 with height 100 becomes Y = 0 with height 90; X = 3900 with width 200 becomes width
        // 100.
        if (chart.GetPanel().IsManualLayout())
        {
            chart.SetPlotArea(new Rectangle(bounds.X - ThirdValue, bounds.Y - ThirdValue, MathHelper3.ClampSize(bounds.Width), MathHelper3.ClampSize(bounds.Height)));
        }
        else
        {
            chart.SetPlotArea(chart.GetPanel().GetBounds());
            chart.PlotAreaBounds = chart.GetPanel().GetBounds();
            Rectangle panelBounds = chart.GetPanel().GetBounds();
            if (panelBounds.Y < 0)
            {
                chart.GetPanel().SetHeight(chart.GetPanel().GetHeight() + panelBounds.Y);
                chart.GetPanel().SetY(0);
            }
            // Bounds are read again because the Y correction above may have changed the panel, and
            // the X check must see the current values.
            panelBounds = chart.GetPanel().GetBounds();
            if (panelBounds.X < 0)
            {
                chart.GetPanel().SetWidth(chart.GetPanel().GetWidth() + panelBounds.X);
                chart.GetPanel().SetX(0);
            }
            if (chart.GetPanel().GetWidth() + chart.GetPanel().GetX() > 4000)
            {
                chart.GetPanel().SetWidth(4000 - chart.GetPanel().GetX());
            }
            if (chart.GetPanel().GetHeight() + chart.GetPanel().GetY() > 4000)
            {
                chart.GetPanel().SetHeight(4000 - chart.GetPanel().GetY());
            }

            // In the automatic case `bounds` is rebuilt from the panel's pixel rectangle, offset
            // by `ThirdValue`, and trimmed so that its far edges keep `ThirdValue` from the chart
            // edge. Example: chart width 400, `ThirdValue` 2, X 12 and Right 399 give Width = 400
            // − 2 − 12 = 386.
            bounds.X = chart.GetPanel().GetPixelLeft();
            bounds.Y = chart.GetPanel().GetPixelTop();
            bounds.Width = chart.GetPanel().GetPixelWidth();
            bounds.Height = chart.GetPanel().GetPixelHeight();
            bounds.X += ThirdValue;
            bounds.Y += ThirdValue;
            if (bounds.Right + ThirdValue > chart.GetWidth())
            {
                bounds.Width = chart.GetWidth() - ThirdValue - bounds.X;
            }
            if (bounds.Bottom + ThirdValue > chart.GetHeight())
            {
                bounds.Height = chart.GetHeight() - ThirdValue - bounds.Y;
            }

            // The dock positions from the title pass no longer match the panel-derived bounds, so
            // each visible title is anchored again to the new rectangle with its side's rotation.
            if (chart.GetCategoryAxis().GetTitle().IsVisible())
            {
                AnchorToBounds(chart.GetCategoryAxis(), bounds, primaryRotated);
            }
            if (chart.GetSecondaryCategoryAxis().GetTitle().IsVisible() && secondaryItems.Count > 0)
            {
                AnchorToBounds(chart.GetSecondaryCategoryAxis(), bounds, secondaryRotated);
            }
            if (chart.GetValueAxis().GetTitle().IsVisible())
            {
                AnchorToBounds(chart.GetValueAxis(), bounds, primaryRotated);
            }
            if (chart.GetSecondaryValueAxis().GetTitle().IsVisible() && secondaryItems.Count > 0)
            {
                AnchorToBounds(chart.GetSecondaryValueAxis(), bounds, secondaryRotated);
            }
        }

        // Snapshot taken before labels and the table consume space; the overhang checks later
        // measure how far `bounds` has already moved in from this rectangle.
        Rectangle originalBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        chart.GetPanel().Bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        bool framesReset = false;
        // The table goes below the plot when the category axis passes `CanSkipEntry` or the chart
        // kind is an error kind; otherwise only the space is reserved and the table bounds are not
        // set here.
        bool placeTableBelow = CanSkipEntry(chart.GetCategoryAxis()) || IsErrorKind(chart.GetChartKind());
        if (chart.ShowsDataTable())
        {
            BuildEntries(chart);
            // When nothing is rotated and neither frame is vertical, both category axes lose their
            // crossing mode and frame edges. `framesReset` then skips the category label margins
            // further down, because the table stands in for them.
            if (!primaryRotated && !secondaryRotated
                && chart.GetPrimaryFrame().GetOrientation() != Orientation3.Vertical
                && chart.GetSecondaryFrame().GetOrientation() != Orientation3.Vertical)
            {
                chart.GetCategoryAxis().CrossMode = 0;
                chart.GetPrimaryFrame().SetStartEdge(EdgeKind.None);
                chart.GetPrimaryFrame().SetEndEdge(EdgeKind.None);
                chart.GetSecondaryCategoryAxis().CrossMode = 0;
                chart.GetSecondaryFrame().SetStartEdge(EdgeKind.None);
                chart.GetSecondaryFrame().SetEndEdge(EdgeKind.None);
                framesReset = true;
            }
            Size tableSize = MarginCalculator.MeasureTableSize(context, chart.GetDataTable(), bounds);
            chart.GetDataTable().SetSize(tableSize);
            int rowHeight = MarginCalculator.MeasureRowHeight(context, chart.GetDataTable(), bounds);
            chart.GetDataTable().SetRowHeight(rowHeight);
            // The reserved height is the table height plus one extra row. Example: a 60×40 table
            // with 12-pixel rows moves X right by 60, cuts the width by 60 and the height by 52.
            int tableHeight = tableSize.Height + rowHeight;
            bounds.X += tableSize.Width;
            bounds.Width -= tableSize.Width;
            bounds.Height -= tableHeight;
            // The table's top is put at the current bottom of `bounds`, and `ExtraSpacing` more is
            // taken off so the plot does not touch it.
            if (placeTableBelow)
            {
                chart.GetDataTable().Bounds.X = bounds.X;
                chart.GetDataTable().Bounds.Y = bounds.Bottom;
                chart.GetDataTable().Bounds.Width = bounds.Width;
                bounds.Height -= ExtraSpacing;
            }
        }

        // The largest child counts per side feed the category auto-fit sizing further down.
        int primaryChildCount = LargestChildCount(primaryItems.ToList());
        int secondaryChildCount = LargestChildCount(secondaryItems.ToList());
        bool hasBounds = false;
        double firstBound;
        double secondBound;
        // When both groups' contents match, `CombineBounds` computes one range for both lists,
        // anchored at the node from `ChooseStart`, and the range and node are stored on the chart
        // as the shared scale. Otherwise only the primary extent is computed here; the secondary
        // one is computed later, only when no shared scale is used.
        if (ContentsMatch(chart, primaryItems.ToList(), secondaryItems.ToList()))
        {
            LayoutNode startNode = ChooseStart(chart);
            hasBounds = CombineBounds(primaryItems.ToList(), secondaryItems.ToList(), out firstBound, out secondBound, startNode);
            chart.SharedFirstBound = firstBound;
            chart.SharedSecondBound = secondBound;
            chart.UsesSharedScale = true;
            chart.SharedScaleAxis = startNode;
        }
        else
        {
            hasBounds = ComputeExtent(primaryItems.ToList(), out firstBound, out secondBound, chart.GetValueAxis());
        }

        // The auto flags are captured before `ApplyLayout` runs, because it may change them; the
        // refit pass near the end restores them before laying the axis out again.
        bool valueAutoMin = chart.GetValueAxis().GetAutoMinimum();
        bool valueAutoMax = chart.GetValueAxis().GetAutoMaximum();
        bool valueAutoMajor = chart.GetValueAxis().GetAutoMajorUnit();
        bool valueAutoMinor = chart.GetValueAxis().GetAutoMinorUnit();

        if (chart.UsesSharedScale)
        {
            // Only the axis chosen as the shared start node is laid out from the combined range.
            // Note that `ApplyLayout` takes the second bound before the first throughout.
            if ((object)chart.SharedScaleAxis != chart.GetValueAxis())
            {
                ApplyLayout(context, chart.GetSecondaryValueAxis(), secondBound, firstBound, hasBounds, chart.GetSecondaryValueAxis().Labels, secondaryCell.GetKind(), bounds, secondaryRotated, secondaryItems.GetCell(0));
            }
            else
            {
                ApplyLayout(context, chart.GetValueAxis(), secondBound, firstBound, hasBounds, chart.GetValueAxis().Labels, primaryCell.GetKind(), bounds, primaryRotated, primaryCell);
            }
            // When both first cells are suppressed, each value axis is laid out again from its own
            // extent and backed up with `SyncBackup` before the shared scale is copied across.
            if (primaryCell.IsSuppressed() && secondaryCell.IsSuppressed())
            {
                double extentFirst;
                double extentSecond;
                bool hasExtent = ComputeExtent(primaryItems.ToList(), out extentFirst, out extentSecond, chart.GetValueAxis());
                ApplyLayout(context, chart.GetValueAxis(), extentSecond, extentFirst, hasExtent, chart.GetValueAxis().Labels, primaryCell.GetKind(), bounds, primaryRotated, primaryCell);
                hasExtent = ComputeExtent(secondaryItems.ToList(), out extentFirst, out extentSecond, chart.GetSecondaryValueAxis());
                ApplyLayout(context, chart.GetSecondaryValueAxis(), extentSecond, extentFirst, hasExtent, chart.GetSecondaryValueAxis().Labels, secondaryCell.GetKind(), bounds, secondaryRotated, secondaryItems.GetCell(0));
                SyncBackup(chart.GetValueAxis());
                SyncBackup(chart.GetSecondaryValueAxis());
            }
            // The axis returned by `ChooseEnd` receives the start axis's scale, so both value axes
            // end with the same range.
            LayoutNode endNode = ChooseEnd(chart);
            CopyFrom(endNode, chart.SharedScaleAxis);
        }
        else if (primaryCell.GetKind() != CellKind4.Surface && primaryCell.GetKind() != CellKind4.Radar)
        {
            ApplyLayout(context, chart.GetValueAxis(), secondBound, firstBound, hasBounds, chart.GetValueAxis().Labels, primaryCell.GetKind(), bounds, primaryRotated, primaryCell);
        }

        // Captured for the same reason as the value flags, for the category refit and the scale
        // alignment at the end.
        bool categoryAutoMin = chart.GetCategoryAxis().GetAutoMinimum();
        bool categoryAutoMax = chart.GetCategoryAxis().GetAutoMaximum();
        bool categoryAutoMajor = chart.GetCategoryAxis().GetAutoMajorUnit();
        bool categoryAutoMinor = chart.GetCategoryAxis().GetAutoMinorUnit();
        new ItemList(chart);
        // A shared category axis lays out groups from all items; an unshared one uses only the
        // primary items.
        if (!chart.GetCategoryAxis().IsShared)
        {
            LayoutGroups(context, chart.GetCategoryAxis(), chart.GetCategoryAxis().Labels, bounds, primaryCell.GetKind(), primaryItems, primaryRotated);
        }
        else
        {
            LayoutGroups(context, chart.GetCategoryAxis(), chart.GetCategoryAxis().Labels, bounds, primaryCell.GetKind(), items, primaryRotated);
        }

        // The value axis's label and tick-label sizes are passed to `AdjustBoundsWithPadding`,
        // which shrinks `bounds` by their space. This is skipped once `bounds` is degenerate, when
        // the axis is hidden, or when the primary cell is suppressed.
        if (!MathHelper3.IsDegenerate(bounds) && chart.GetValueAxis().IsVisible() && !primaryCell.IsSuppressed())
        {
            ResolveLayoutStatus(chart.GetValueAxis(), chart.GetCategoryAxis(), primaryItems, chart);
            Size valueLabelSize = LabelRenderer.LayoutSeriesLabel(context, chart.GetValueAxis(), primaryCell, primaryRotated);
            RotateContentItem(chart.GetValueAxis(), primaryRotated);
            SizeF valueTickArea = primaryRotated
                ? new SizeF(bounds.Width * 0.9f, bounds.Height * 0.2f)
                : new SizeF(bounds.Width * 0.2f, bounds.Height * 0.9f);
            Size valueTickSize = ShapeRenderer.MeasureText(chart, chart.GetValueAxis().GetTickLabels(), valueTickArea, originalBounds);
            AdjustBoundsWithPadding(chart, context, chart.GetValueAxis(), valueLabelSize, valueTickSize, ref bounds, primaryRotated);
        }

        if (!MathHelper3.IsDegenerate(bounds) && !framesReset && chart.GetCategoryAxis().IsVisible() && !primaryCell.IsSuppressed())
        {
            ResolveLayoutStatus(chart.GetCategoryAxis(), chart.GetValueAxis(), primaryItems, chart);
            // A plot 15 pixels or less high, or no taller than one line of category text, counts
            // as short. The labels are then fitted against a rectangle made taller by two text
            // heights, and no margin is reserved at the end of this block.
            bool isShort = bounds.Height <= 15 || bounds.Height <= chart.GetCategoryAxis().GetTextFormat().GetMeasuredSize().Height;
            Rectangle fitBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
            if (isShort)
            {
                fitBounds.Height += 2 * chart.GetCategoryAxis().GetTextFormat().GetMeasuredSize().Height;
            }
            Size categoryLabelSize = LabelRenderer.CalculateAutoFitSize(context, chart.GetCategoryAxis(), fitBounds, primaryChildCount, primaryRotated, primaryCell);
            // The margin is font size plus label offset plus tick length, rounded by adding 0.5
            // and truncating: 10 + 3 + 5 + 0.5 = 18.5 gives 18. With category levels it grows by
            // one margin per level, so 18 with two levels becomes 54.
            int categoryMargin = (int)(chart.GetCategoryAxis().GetLabelFont().GetSize() + chart.GetCategoryAxis().GetLabelOffset() + chart.GetCategoryAxis().GetTickLength() + 0.5);
            if (chart.GetItems().GetLevels() != null)
            {
                categoryMargin += categoryMargin * chart.GetItems().GetLevels().Length;
            }
            // Only horizontal bar kinds add the measured tick-label height to the category margin.
            if (primaryCell.GetKind() == CellKind4.HorizontalStacked || primaryCell.GetKind() == CellKind4.Horizontal)
            {
                RotateContentItem(chart.GetCategoryAxis(), primaryRotated);
                SizeF categoryTickArea = !primaryRotated
                    ? new SizeF(bounds.Width * 0.9f, bounds.Height * 0.2f)
                    : new SizeF(bounds.Width * 0.2f, bounds.Height * 0.9f);
                Size categoryTickSize = ShapeRenderer.MeasureText(chart, chart.GetCategoryAxis().GetTickLabels(), categoryTickArea, originalBounds);
                categoryMargin += categoryTickSize.Height;
            }
            if (!isShort)
            {
                AdjustBoundsWithMargin(chart, context, chart.GetCategoryAxis(), categoryLabelSize, categoryMargin, ref bounds, primaryRotated);
            }
        }

        // Secondary layout runs only when secondary items exist, and repeats the primary steps
        // against the bounds the primary axes left.
        if (secondaryItems.Count > 0)
        {
            if (!chart.UsesSharedScale)
            {
                double secondaryFirstBound;
                double secondarySecondBound;
                bool secondaryHasBounds = ComputeExtent(secondaryItems.ToList(), out secondaryFirstBound, out secondarySecondBound, chart.GetSecondaryValueAxis());
                ApplyLayout(context, chart.GetSecondaryValueAxis(), secondarySecondBound, secondaryFirstBound, secondaryHasBounds, chart.GetSecondaryValueAxis().Labels, secondaryCell.GetKind(), bounds, secondaryRotated, secondaryItems.GetCell(0));
            }
            ApplySeries(chart.GetSecondaryValueAxis(), secondaryItems);
            if (!chart.GetCategoryAxis().IsShared)
            {
                LayoutGroups(context, chart.GetSecondaryCategoryAxis(), chart.GetSecondaryCategoryAxis().Labels, bounds, secondaryCell.GetKind(), secondaryItems, secondaryRotated);
            }
            else
            {
                // A shared category axis copies the primary axis's labels, start value, alignment,
                // tick-label setting and minor-unit setting instead of being laid out on its own.
                chart.GetSecondaryCategoryAxis().Labels = chart.GetCategoryAxis().Labels;
                chart.GetSecondaryCategoryAxis().SetStartValue(chart.GetCategoryAxis().GetStartValue());
                chart.GetSecondaryCategoryAxis().SetAlignment(chart.GetCategoryAxis().GetAlignmentSetting());
                chart.GetSecondaryCategoryAxis().SetTickLabels(chart.GetCategoryAxis().GetTickLabelSetting());
                chart.GetSecondaryCategoryAxis().SetAutoMinorUnit(chart.GetCategoryAxis().GetMinorUnitSetting());
            }
            ApplySeries(chart.GetSecondaryCategoryAxis(), secondaryItems);

            if (!MathHelper3.IsDegenerate(bounds) && chart.GetSecondaryValueAxis().IsVisible() && !secondaryCell.IsSuppressed())
            {
                ResolveLayoutStatus(chart.GetSecondaryValueAxis(), chart.GetSecondaryCategoryAxis(), secondaryItems, chart);
                Size secondaryValueLabelSize = LabelRenderer.LayoutSeriesLabel(context, chart.GetSecondaryValueAxis(), secondaryCell, secondaryRotated);
                RotateContentItem(chart.GetSecondaryValueAxis(), secondaryRotated);
                SizeF secondaryValueTickArea = secondaryRotated
                    ? new SizeF(bounds.Width * 0.9f, bounds.Height * 0.2f)
                    : new SizeF(bounds.Width * 0.2f, bounds.Height * 0.9f);
                Size secondaryValueTickSize = ShapeRenderer.MeasureText(chart, chart.GetSecondaryValueAxis().GetTickLabels(), secondaryValueTickArea, originalBounds);
                // When this axis would cross on the same edge as the primary axis it parallels
                // (the category axis if the rotations differ, the value axis otherwise), its
                // crossing mode is reset to 0. Mode 3 is exempt from this reset.
                if (primaryRotated != secondaryRotated)
                {
                    if (chart.GetSecondaryValueAxis().CrossMode != 3 && chart.GetSecondaryValueAxis().CrossMode == chart.GetCategoryAxis().CrossMode)
                    {
                        chart.GetSecondaryValueAxis().CrossMode = 0;
                    }
                }
                else if (chart.GetSecondaryValueAxis().CrossMode != 3 && chart.GetSecondaryValueAxis().CrossMode == chart.GetValueAxis().CrossMode)
                {
                    chart.GetSecondaryValueAxis().CrossMode = 0;
                }
                AdjustBoundsWithPadding(chart, context, chart.GetSecondaryValueAxis(), secondaryValueLabelSize, secondaryValueTickSize, ref bounds, secondaryRotated);
            }

            if (!MathHelper3.IsDegenerate(bounds) && !framesReset && chart.GetSecondaryCategoryAxis().IsVisible() && !secondaryCell.IsSuppressed())
            {
                ResolveLayoutStatus(chart.GetSecondaryCategoryAxis(), chart.GetSecondaryValueAxis(), secondaryItems, chart);
                // Unlike the primary category axis, the secondary one is fitted to the current
                // bounds without the short-height enlargement, and its margin is reserved without
                // the short check.
                Size secondaryCategoryLabelSize = LabelRenderer.CalculateAutoFitSize(context, chart.GetSecondaryCategoryAxis(), bounds, secondaryChildCount, secondaryRotated, secondaryCell);
                int secondaryCategoryMargin = (int)(chart.GetSecondaryCategoryAxis().GetLabelFont().GetSize() + chart.GetSecondaryCategoryAxis().GetLabelOffset() + chart.GetSecondaryCategoryAxis().GetTickLength() + 0.5);
                if (secondaryCell.GetKind() == CellKind4.HorizontalStacked || secondaryCell.GetKind() == CellKind4.Horizontal)
                {
                    RotateContentItem(chart.GetSecondaryCategoryAxis(), secondaryRotated);
                    SizeF secondaryCategoryTickArea = !secondaryRotated
                        ? new SizeF(bounds.Width * 0.9f, bounds.Height * 0.2f)
                        : new SizeF(bounds.Width * 0.2f, bounds.Height * 0.9f);
                    Size secondaryCategoryTickSize = ShapeRenderer.MeasureText(chart, chart.GetSecondaryCategoryAxis().GetTickLabels(), secondaryCategoryTickArea, originalBounds);
                    secondaryCategoryMargin += secondaryCategoryTickSize.Height;
                }
                if (primaryRotated != secondaryRotated)
                {
                    if (chart.GetSecondaryCategoryAxis().CrossMode != 3 && chart.GetSecondaryCategoryAxis().CrossMode == chart.GetValueAxis().CrossMode)
                    {
                        chart.GetSecondaryCategoryAxis().CrossMode = 0;
                    }
                }
                else if (chart.GetSecondaryCategoryAxis().CrossMode != 3 && chart.GetSecondaryCategoryAxis().CrossMode == chart.GetCategoryAxis().CrossMode)
                {
                    chart.GetSecondaryCategoryAxis().CrossMode = 0;
                }
                AdjustBoundsWithMargin(chart, context, chart.GetSecondaryCategoryAxis(), secondaryCategoryLabelSize, secondaryCategoryMargin, ref bounds, secondaryRotated);
            }
        }

        // `PositionCellContent` fills the leading and trailing overhangs, which are the space the
        // end labels stick out past the axis. If less space than that has already been taken from
        // the original bounds, the difference is removed now. Example: rotated, 4 pixels already
        // used on the left, leading 10.6 gives a shift of (int)6.6 = 6.
        if (!MathHelper3.IsDegenerate(bounds) && chart.GetValueAxis().IsVisible()
            && chart.GetValueAxis().GetLabelPosition() != AxisKind2.None && !primaryCell.IsSuppressed())
        {
            bool skipOverhang = bounds.Height <= 15 || bounds.Height <= chart.GetValueAxis().GetTextFormat().GetMeasuredSize().Height;
            if (!skipOverhang)
            {
                LabelRenderer.PositionCellContent(context, chart.GetValueAxis(), primaryCell, primaryRotated);
                float valueLeading = chart.GetValueAxis().LeadingOverhang;
                float valueTrailing = chart.GetValueAxis().TrailingOverhang;
                if (primaryRotated)
                {
                    if (bounds.X - originalBounds.X < valueLeading)
                    {
                        int shift = (int)(valueLeading - (bounds.X - originalBounds.X));
                        bounds.X += shift;
                        bounds.Width -= shift;
                    }
                    if (originalBounds.Right - bounds.Right < valueTrailing)
                    {
                        int shift = (int)(valueTrailing - (originalBounds.Right - bounds.Right));
                        bounds.Width -= shift;
                    }
                }
                else
                {
                    // Not rotated, the value axis runs upward, so the trailing overhang is checked
                    // against the top and the leading one against the bottom.
                    if (bounds.Y - originalBounds.Y < valueTrailing)
                    {
                        int shift = (int)(valueTrailing - (bounds.Y - originalBounds.Y));
                        bounds.Y += shift;
                        bounds.Height -= shift;
                    }
                    if (originalBounds.Bottom - bounds.Bottom < valueLeading)
                    {
                        int shift = (int)(valueLeading - (originalBounds.Bottom - bounds.Bottom));
                        bounds.Height -= shift;
                    }
                }
            }
        }

        // The category check runs only when an overhang is positive. It works horizontally when
        // the chart is not rotated, which is the opposite of the value axis.
        if (!MathHelper3.IsDegenerate(bounds) && chart.GetCategoryAxis().IsVisible()
            && chart.GetCategoryAxis().GetLabelPosition() != AxisKind2.None && !primaryCell.IsSuppressed()
            && (chart.GetCategoryAxis().LeadingOverhang > 0f || chart.GetCategoryAxis().TrailingOverhang > 0f))
        {
            float categoryLeading = chart.GetCategoryAxis().LeadingOverhang;
            float categoryTrailing = chart.GetCategoryAxis().TrailingOverhang;
            if (!primaryRotated)
            {
                if (bounds.X - originalBounds.X < categoryLeading)
                {
                    int shift = (int)(categoryLeading - (bounds.X - originalBounds.X));
                    bounds.X += shift;
                    bounds.Width -= shift;
                }
                if (originalBounds.Right - bounds.Right < categoryTrailing)
                {
                    int shift = (int)(categoryTrailing - (originalBounds.Right - bounds.Right));
                    bounds.Width -= shift;
                }
            }
            else
            {
                if (bounds.Y - originalBounds.Y < categoryTrailing)
                {
                    int shift = (int)(categoryTrailing - (bounds.Y - originalBounds.Y));
                    bounds.Y += shift;
                    bounds.Height -= shift;
                }
                if (originalBounds.Bottom - bounds.Bottom < categoryLeading)
                {
                    int shift = (int)(categoryLeading - (originalBounds.Bottom - bounds.Bottom));
                    bounds.Height -= shift;
                }
            }
        }

        if (secondaryItems.Count > 0)
        {
            if (!MathHelper3.IsDegenerate(bounds) && chart.GetSecondaryValueAxis().IsVisible()
                && chart.GetSecondaryValueAxis().GetLabelPosition() != AxisKind2.None && !secondaryCell.IsSuppressed())
            {
                if (secondaryRotated)
                {
                    // The secondary axes use half of the label width or height in place of
                    // overhang values. Example: label height 15 gives 7.5; with 3 pixels already
                    // used, the shift is (int)4.5 = 4.
                    float halfWidth = chart.GetSecondaryValueAxis().LabelWidth / 2f;
                    if (bounds.X - originalBounds.X < halfWidth)
                    {
                        int shift = (int)(halfWidth - (bounds.X - originalBounds.X));
                        bounds.X += shift;
                        bounds.Width -= shift;
                    }
                    if (originalBounds.Right - bounds.Right < halfWidth)
                    {
                        int shift = (int)(halfWidth - (originalBounds.Right - bounds.Right));
                        bounds.Width -= shift;
                    }
                }
                else
                {
                    float halfHeight = chart.GetSecondaryValueAxis().LabelHeight / 2f;
                    if (bounds.Y - originalBounds.Y < halfHeight)
                    {
                        int shift = (int)(halfHeight - (bounds.Y - originalBounds.Y));
                        bounds.Y += shift;
                        bounds.Height -= shift;
                    }
                    if (originalBounds.Bottom - bounds.Bottom < halfHeight)
                    {
                        int shift = (int)(halfHeight - (originalBounds.Bottom - bounds.Bottom));
                        bounds.Height -= shift;
                    }
                }
            }

            if (!MathHelper3.IsDegenerate(bounds) && chart.GetSecondaryCategoryAxis().IsVisible()
                && chart.GetSecondaryCategoryAxis().GetLabelPosition() != AxisKind2.None && !secondaryCell.IsSuppressed()
                && (chart.GetSecondaryCategoryAxis().LeadingOverhang > 0f || chart.GetSecondaryCategoryAxis().TrailingOverhang > 0f))
            {
                if (!secondaryRotated)
                {
                    float halfWidth = chart.GetSecondaryCategoryAxis().LabelWidth / 2f;
                    if (bounds.X - originalBounds.X < halfWidth)
                    {
                        int shift = (int)(halfWidth - (bounds.X - originalBounds.X));
                        bounds.X += shift;
                        bounds.Width -= shift;
                    }
                    if (originalBounds.Right - bounds.Right < halfWidth)
                    {
                        int shift = (int)(halfWidth - (originalBounds.Right - bounds.Right));
                        bounds.Width -= shift;
                    }
                }
                else
                {
                    float halfHeight = chart.GetSecondaryCategoryAxis().LabelHeight / 2f;
                    if (bounds.Y - originalBounds.Y < halfHeight)
                    {
                        int shift = (int)(halfHeight - (bounds.Y - originalBounds.Y));
                        bounds.Y += shift;
                        bounds.Height -= shift;
                    }
                    if (originalBounds.Bottom - bounds.Bottom < halfHeight)
                    {
                        int shift = (int)(halfHeight - (originalBounds.Bottom - bounds.Bottom));
                        bounds.Height -= shift;
                    }
                }
            }
        }

        // The plot area is set before the legend, which may shrink `bounds` further through `ref`;
        // the panel and the plot-area adjustment then take the final rectangle.
        chart.SetPlotArea(new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height));
        if (!MathHelper3.IsDegenerate(bounds))
        {
            ArrangeLegendLayout(context, chart, primaryCell, secondaryCell, ref bounds);
        }
        chart.GetPanel().Bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        BorderPainter.AdjustPlotArea(chart.GetPlotArea(), bounds);
        // Titles are centred only now, against the final bounds, after all label and legend space
        // has been taken.
        if (chart.GetCategoryAxis().GetTitle().IsVisible())
        {
            CenterItem(chart.GetCategoryAxis(), primaryRotated);
        }
        if (chart.GetValueAxis().GetTitle().IsVisible())
        {
            CenterItem(chart.GetValueAxis(), primaryRotated);
        }
        if (chart.GetSecondaryCategoryAxis().GetTitle().IsVisible() && secondaryItems.Count > 0)
        {
            CenterItem(chart.GetSecondaryCategoryAxis(), secondaryRotated);
        }
        if (chart.GetSecondaryValueAxis().GetTitle().IsVisible() && secondaryItems.Count > 0)
        {
            CenterItem(chart.GetSecondaryValueAxis(), secondaryRotated);
        }

        // Refit pass: when auto-minimum is on and the axis has more than three labels (two when
        // the plot is cramped), and the labels need more than the available length (height when
        // not rotated, width when rotated), the labels are cleared, the captured auto flags
        // restored and the scale laid out again at the final size. A zero available length skips
        // the pass.
        if (!MathHelper3.IsDegenerate(bounds) && chart.GetValueAxis().IsVisible() && !primaryCell.IsSuppressed())
        {
            int valueLabelExtent = MeasureLabelSpacing(context, chart.GetValueAxis(), primaryRotated, primaryCell, bounds);
            int valueAvailable = !primaryRotated ? bounds.Height : bounds.Width;
            bool isCramped = bounds.Height <= 15 || bounds.Height <= chart.GetValueAxis().GetTextFormat().GetMeasuredSize().Height;
            int minLabelCount = 3;
            if (isCramped)
            {
                minLabelCount = 2;
            }
            if (valueAutoMin && chart.GetValueAxis().Labels.Count > minLabelCount && valueLabelExtent > valueAvailable && valueAvailable != 0)
            {
                double previousStart = chart.GetScale().GetStartValue();
                chart.GetValueAxis().Labels.Clear();
                chart.GetValueAxis().SetAutoMinimum(valueAutoMin);
                chart.GetValueAxis().SetAutoMaximum(valueAutoMax);
                chart.GetValueAxis().SetAutoMajorUnit(valueAutoMajor);
                chart.GetValueAxis().SetAutoMinorUnit(valueAutoMinor);
                ApplyLayout(context, chart.GetValueAxis(), secondBound, firstBound, hasBounds, chart.GetValueAxis().Labels, primaryCell.GetKind(), bounds, primaryRotated, primaryCell);
                // The series label is laid out again only when the new start value is above the
                // chart scale's earlier one.
                if (chart.GetValueAxis().GetStartValue() > previousStart)
                {
                    LabelRenderer.LayoutSeriesLabel(context, chart.GetValueAxis(), primaryCell, primaryRotated);
                }
            }
        }

        // The category refit applies only to manual layout with a visible category axis on a
        // horizontal stacked primary, and always measures the labels as rotated.
        if (chart.GetPanel().IsManualLayout() && chart.GetCategoryAxis().IsVisible() && primaryCell.GetKind() == CellKind4.HorizontalStacked)
        {
            int categoryLabelExtent = MeasureLabelSpacing(context, chart.GetCategoryAxis(), true, primaryCell, bounds);
            int categoryAvailable = !primaryRotated ? bounds.Height : bounds.Width;
            if (categoryAutoMin && chart.GetCategoryAxis().Labels.Count > 3 && categoryLabelExtent > categoryAvailable && categoryAvailable != 0)
            {
                chart.GetCategoryAxis().Labels.Clear();
                chart.GetCategoryAxis().SetAutoMinimum(categoryAutoMin);
                chart.GetCategoryAxis().SetAutoMaximum(categoryAutoMax);
                chart.GetCategoryAxis().SetAutoMajorUnit(categoryAutoMajor);
                chart.GetCategoryAxis().SetAutoMinorUnit(categoryAutoMinor);
                LayoutGroups(context, chart.GetCategoryAxis(), chart.GetCategoryAxis().Labels, bounds, primaryCell.GetKind(), primaryItems, primaryRotated);
            }
        }

        // Series values are filled from the final width only for rotated charts whose value axis
        // uses auto-minimum.
        if (!MathHelper3.IsDegenerate(bounds) && primaryRotated && valueAutoMin)
        {
            FillSeriesValues(chart.GetValueAxis(), secondBound, firstBound, chart.GetChartKind(), (float)bounds.Width, primaryRotated, items.GetCell(0), valueAutoMajor, valueAutoMinor, valueAutoMin);
        }
        // Line-break chart kinds align their scales using every captured auto flag from both axes.
        if (!MathHelper3.IsDegenerate(bounds) && IsLineBreakKind(chart.GetChartKind()))
        {
            ExpressionBuilder.AlignScales(context, items, bounds, items.GetScaleOptions(), categoryAutoMin, categoryAutoMax, categoryAutoMajor, categoryAutoMinor, valueAutoMin, valueAutoMax, valueAutoMajor, valueAutoMinor);
        }

        // From here on, the panel's inner bounds are the coordinate box for all axis lines,
        // replacing the working rectangle.
        chart.GetPanel().UpdateInnerBounds();
        bounds = chart.GetPanel().InnerBounds;
        // Each interpolation returns where an axis crosses along a dimension: `valueX` and
        // `valueY` place the category axis line, while `categoryX` and `categoryY` place the value
        // axis line. The secondary results are not kept.
        float valueX = InterpolateValue(chart.GetValueAxis(), bounds.X, bounds.Width, primaryRotated);
        chart.GetValueAxis().UpdateTicks();
        InterpolateValue(chart.GetSecondaryValueAxis(), bounds.X, bounds.Width, secondaryRotated);
        chart.GetSecondaryValueAxis().UpdateTicks();
        float valueY = InterpolateValue(chart.GetValueAxis(), bounds.Y, bounds.Height, primaryRotated);
        InterpolateValue(chart.GetSecondaryValueAxis(), bounds.Y, bounds.Height, secondaryRotated);
        float categoryY = InterpolateFromList(chart.GetCategoryAxis(), bounds.Y, bounds.Height, primaryRotated, primaryItems);
        InterpolateFromList(chart.GetSecondaryCategoryAxis(), bounds.Y, bounds.Height, secondaryRotated, secondaryItems);
        float categoryX;
        // Horizontal bar kinds interpolate the category axis as a value axis with the rotation
        // inverted, instead of spacing it by item list.
        if (primaryCell.GetKind() == CellKind4.Horizontal || primaryCell.GetKind() == CellKind4.HorizontalStacked)
        {
            categoryX = InterpolateValue(chart.GetCategoryAxis(), bounds.X, bounds.Width, !primaryRotated);
        }
        else
        {
            categoryX = InterpolateFromList(chart.GetCategoryAxis(), bounds.X, bounds.Width, primaryRotated, primaryItems);
        }
        if (secondaryCell.GetKind() == CellKind4.Horizontal || secondaryCell.GetKind() == CellKind4.HorizontalStacked)
        {
            InterpolateValue(chart.GetSecondaryCategoryAxis(), bounds.X, bounds.Width, !secondaryRotated);
        }
        else
        {
            InterpolateFromList(chart.GetSecondaryCategoryAxis(), bounds.X, bounds.Width, secondaryRotated, secondaryItems);
        }

        // Rotated, the category axis is a vertical line at `valueX` that runs bottom to top unless
        // reversed. Not rotated, it is a horizontal line at `valueY` that runs left to right
        // unless reversed.
        if (primaryRotated)
        {
            PointF categoryTop = new PointF(valueX, (float)bounds.Y);
            PointF categoryBottom = new PointF(valueX, (float)bounds.Bottom);
            if (!chart.GetCategoryAxis().IsReversed())
            {
                chart.GetCategoryAxis().SetStart(categoryBottom);
                chart.GetCategoryAxis().SetEnd(categoryTop);
            }
            else
            {
                chart.GetCategoryAxis().SetStart(categoryTop);
                chart.GetCategoryAxis().SetEnd(categoryBottom);
            }
        }
        else
        {
            PointF categoryLeft = new PointF((float)bounds.X, valueY);
            PointF categoryRight = new PointF((float)bounds.Right, valueY);
            if (chart.GetCategoryAxis().IsReversed())
            {
                chart.GetCategoryAxis().SetStart(categoryRight);
                chart.GetCategoryAxis().SetEnd(categoryLeft);
            }
            else
            {
                chart.GetCategoryAxis().SetStart(categoryLeft);
                chart.GetCategoryAxis().SetEnd(categoryRight);
            }
        }

        // The secondary category axis reuses the primary `valueX` and `valueY` crossing positions,
        // so it lies on the same line as the primary one and differs only in direction.
        if (secondaryRotated)
        {
            PointF secondaryCategoryTop = new PointF(valueX, (float)bounds.Y);
            PointF secondaryCategoryBottom = new PointF(valueX, (float)bounds.Bottom);
            if (!chart.GetSecondaryCategoryAxis().IsReversed())
            {
                chart.GetSecondaryCategoryAxis().SetStart(secondaryCategoryBottom);
                chart.GetSecondaryCategoryAxis().SetEnd(secondaryCategoryTop);
            }
            else
            {
                chart.GetSecondaryCategoryAxis().SetStart(secondaryCategoryTop);
                chart.GetSecondaryCategoryAxis().SetEnd(secondaryCategoryBottom);
            }
        }
        else
        {
            PointF secondaryCategoryLeft = new PointF((float)bounds.X, valueY);
            PointF secondaryCategoryRight = new PointF((float)bounds.Right, valueY);
            if (chart.GetSecondaryCategoryAxis().IsReversed())
            {
                chart.GetSecondaryCategoryAxis().SetStart(secondaryCategoryRight);
                chart.GetSecondaryCategoryAxis().SetEnd(secondaryCategoryLeft);
            }
            else
            {
                chart.GetSecondaryCategoryAxis().SetStart(secondaryCategoryLeft);
                chart.GetSecondaryCategoryAxis().SetEnd(secondaryCategoryRight);
            }
        }

        // The value axis is perpendicular to the category axis. Rotated, it runs horizontally at
        // `categoryY`, left to right unless reversed; otherwise it runs vertically at `categoryX`,
        // bottom to top unless reversed.
        if (primaryRotated)
        {
            PointF valueLeft = new PointF((float)bounds.X, categoryY);
            PointF valueRight = new PointF((float)bounds.Right, categoryY);
            if (chart.GetValueAxis().IsReversed())
            {
                chart.GetValueAxis().SetStart(valueRight);
                chart.GetValueAxis().SetEnd(valueLeft);
            }
            else
            {
                chart.GetValueAxis().SetStart(valueLeft);
                chart.GetValueAxis().SetEnd(valueRight);
            }
        }
        else
        {
            PointF valueTop = new PointF(categoryX, (float)bounds.Y);
            PointF valueBottom = new PointF(categoryX, (float)bounds.Bottom);
            if (!chart.GetValueAxis().IsReversed())
            {
                chart.GetValueAxis().SetStart(valueBottom);
                chart.GetValueAxis().SetEnd(valueTop);
            }
            else
            {
                chart.GetValueAxis().SetStart(valueTop);
                chart.GetValueAxis().SetEnd(valueBottom);
            }
        }

        // The secondary value axis likewise reuses the primary `categoryX` and `categoryY`
        // positions.
        if (secondaryRotated)
        {
            PointF secondaryValueLeft = new PointF((float)bounds.X, categoryY);
            PointF secondaryValueRight = new PointF((float)bounds.Right, categoryY);
            if (chart.GetSecondaryValueAxis().IsReversed())
            {
                chart.GetSecondaryValueAxis().SetStart(secondaryValueRight);
                chart.GetSecondaryValueAxis().SetEnd(secondaryValueLeft);
            }
            else
            {
                chart.GetSecondaryValueAxis().SetStart(secondaryValueLeft);
                chart.GetSecondaryValueAxis().SetEnd(secondaryValueRight);
            }
        }
        else
        {
            PointF secondaryValueTop = new PointF(categoryX, (float)bounds.Y);
            PointF secondaryValueBottom = new PointF(categoryX, (float)bounds.Bottom);
            if (!chart.GetSecondaryValueAxis().IsReversed())
            {
                chart.GetSecondaryValueAxis().SetStart(secondaryValueBottom);
                chart.GetSecondaryValueAxis().SetEnd(secondaryValueTop);
            }
            else
            {
                chart.GetSecondaryValueAxis().SetStart(secondaryValueTop);
                chart.GetSecondaryValueAxis().SetEnd(secondaryValueBottom);
            }
        }

        // `IsArranged` is set only after a complete pass, so an early return or the exception
        // above leaves it unchanged.
        ResetTree(chart);
        chart.IsArranged = true;
    }
}
