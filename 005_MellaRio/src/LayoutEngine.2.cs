/*
 * Lays out a chart's plot area and positions its axes. Series are first checked and split into a
 * primary and a secondary group by axis group. A working rectangle then starts as the area's
 * bounds minus an inset and shrinks step by step. It gives up space to the title, the legend, the
 * axis titles, an optional data table and the axis labels. Value ranges and tick entries are
 * computed before the labels are measured, because label sizes depend on them. When the rectangle
 * is final, the axes get their start and end points, and the area is marked as laid out.
 */
using System;
using System.Drawing;

internal partial struct LayoutEngine
{
    /// <summary>
    /// Entry point for one plot area. It returns early, leaving IsLaidOut unchanged, when there are
    /// no series or no columns. It throws ArgumentException when the sheet rows cannot be written.
    /// Every later step reads or mutates state held by plotArea and its axes, so the order of the
    /// blocks below matters.
    /// </summary>
    internal static void LayoutSheet(PlotArea2 plotArea)
    {
        // The render context is threaded through every text measurement, label placement and range
        // computation below.
        RenderContext context = plotArea.GetRenderContext();
        SeriesCollection2 allSeries = plotArea.GetSeries();
        // No series means nothing to lay out; returning here skips the final IsLaidOut assignment.
        if (plotArea.GetSeries().Count == 0)
        {
            return;
        }
        // Series that exist but have no columns are treated the same as no series.
        if (MaxColumnCount(plotArea.GetSeries().GetItems()) == 0)
        {
            return;
        }
        // WriteSheetRows reports a problem by returning a message; any non-empty message aborts
        // layout with that text as the exception message.
        string error = WriteSheetRows(plotArea);
        if (error != "")
        {
            throw new ArgumentException(error);
        }

        // Every series whose axis group is not Primary lands in the secondary group, so the two
        // collections together always hold all series.
        SeriesCollection2 primarySeries = new SeriesCollection2(plotArea);
        SeriesCollection2 secondarySeries = new SeriesCollection2(plotArea);
        foreach (Series2 series in allSeries)
        {
            if (series.GetAxisGroup() == AxisKind.Primary)
            {
                primarySeries.Add(series);
            }
            else
            {
                secondarySeries.Add(series);
            }
        }
        // When the secondary series axis shows no labels and the area contains a separator, both
        // category axes are told to share categories. The SharesCategories flag later makes the
        // primary category axis fill from all series and makes the secondary category axis copy
        // its settings.
        if (!plotArea.GetSecondarySeriesAxis().HasLabels() && ContainsSeparator(plotArea))
        {
            plotArea.GetSecondaryCategoryAxis().SharesCategories = true;
            plotArea.GetCategoryAxis().SharesCategories = true;
        }
        // Distribution and cell layouts run before the line-group checks below, so the line flags
        // reflect the groups as these calls leave them.
        DistributeSeries(plotArea, primarySeries, secondarySeries);
        ApplyCellLayouts(plotArea);
        if (plotArea.GetLineGroups().GetPrimary().Count > 0)
        {
            plotArea.GetSeries().HasPrimaryLines = true;
        }
        if (plotArea.GetLineGroups().GetSecondary().Count > 0)
        {
            plotArea.GetSeries().HasSecondaryLines = true;
        }
        // The flag setters are called with the NoneEligible results and then with the
        // AllEntriesValid results for each group, in that order.
        plotArea.GetSeries().SetPrimaryFlag(NoneEligible(plotArea.GetSeries().GetPrimaryItems()));
        plotArea.GetSeries().SetSecondaryFlag(NoneEligible(plotArea.GetSeries().GetSecondaryItems()));
        plotArea.GetSeries().SetPrimaryFlag(AllEntriesValid(plotArea.GetSeries().GetPrimaryItems()));
        plotArea.GetSeries().SetSecondaryFlag(AllEntriesValid(plotArea.GetSeries().GetSecondaryItems()));
        // The same condition as above is evaluated again after distribution. When it holds, the
        // secondary series axis interval is copied onto the primary series axis and the lists are
        // rebuilt.
        if (!plotArea.GetSecondarySeriesAxis().HasLabels() && ContainsSeparator(plotArea))
        {
            CopyInterval(plotArea.GetSecondarySeriesAxis(), plotArea.GetSeriesAxis());
            RebuildLists(plotArea);
        }

        MathHelper.AssignSeries(plotArea.GetCategoryAxis(), plotArea.GetSeries().GetPrimaryGroup(), primarySeries);
        MathHelper.AssignSeries(plotArea.GetSecondaryCategoryAxis(), plotArea.GetSeries().GetSecondaryGroup(), secondarySeries);
        // An empty group gets a placeholder clustered-column series with no data, so later GetKind
        // calls on primaryFirst and secondaryFirst always have an object to work with.
        Series2 primaryFirst = primarySeries.Count > 0 ? primarySeries.GetAt(0) : new Series2(plotArea, null, TokenKind.ColumnClustered);
        Series2 secondaryFirst = new Series2(plotArea, null, TokenKind.ColumnClustered);
        if (secondarySeries.Count > 0)
        {
            secondaryFirst = (Series2)secondarySeries.GetItem(0);
        }
        // This second AssignSeries overload also binds the value axis and the first series of each
        // group, which the kind-based checks below rely on.
        MathHelper.AssignSeries(plotArea.GetCategoryAxis(), plotArea.GetValueAxis(), primarySeries, primaryFirst);
        MathHelper.AssignSeries(plotArea.GetSecondaryCategoryAxis(), plotArea.GetSecondaryValueAxis(), secondarySeries, secondaryFirst);
        // The flipped flags decide orientation for the rest of the method. When a group is
        // flipped, its value axis is measured along the width and its category axis is drawn
        // vertically, as the endpoint blocks at the end show.
        bool primaryFlipped = IsSpecialKind(primaryFirst.GetKind());
        bool secondaryFlipped = IsSpecialKind(secondaryFirst.GetKind());
        VisitChildren(plotArea, primaryFlipped, secondaryFlipped);
        // The sequential result is stored on the legend and also chooses the legend branch below.
        bool sequential = LayoutHelper.IsSequentialData(plotArea);
        plotArea.GetLegend().UsesSequentialData = sequential;
        PaintGradientCells(plotArea);
        // The plot rectangle starts inset by DefaultWidth on every side. For example, with bounds
        // (0,0,400,300) and a DefaultWidth of 5, it becomes (5,5,390,290).
        Rectangle plotRect = new Rectangle(
            DefaultWidth + plotArea.GetBounds().X,
            DefaultWidth + plotArea.GetBounds().Y,
            plotArea.GetBounds().Width - DefaultWidth * 2,
            plotArea.GetBounds().Height - DefaultWidth * 2);

        if (plotArea.GetTitle().IsVisible())
        {
            // The title may use at most 80% of the width and 50% of the height of the current plot
            // rectangle.
            SizeF titleAvailable = new SizeF(plotRect.Width * 0.8f, plotRect.Height * 0.5f);
            Size titleSize = plotArea.GetTitle().Measure(titleAvailable);
            // The title is centred across the whole area width, not the inset rectangle. A
            // 400-wide area with a 100-wide title gives X = 150.
            plotArea.GetTitle().GetFrame().Bounds.X = (plotArea.GetWidth() - titleSize.Width) / 2;
            plotArea.GetTitle().GetFrame().Bounds.Y = plotArea.GetBounds().Y + DefaultWidth;
            plotArea.GetTitle().GetFrame().Bounds.Size = titleSize;
            // Space for the title plus a DefaultHeight gap is taken from the top of the plot
            // rectangle, so everything placed later starts below the title.
            plotRect.Y += titleSize.Height + DefaultHeight;
            plotRect.Height -= titleSize.Height + DefaultHeight;
        }

        // Two legend styles exist. A single-group pie, doughnut or sequential chart gets entries
        // per data point from one series. Every other chart gets one row per series.
        if (plotArea.UsesSeriesLegend())
        {
            if (secondarySeries.Count == 0 && (primaryFirst.GetKind() == TokenKind.Doughnut || primaryFirst.GetKind() == TokenKind.Pie || sequential))
            {
                Series2 legendSeries = primaryFirst;
                // For pie kinds, the legend source becomes a later series whose value count
                // exceeds the current candidate's category count. Because the candidate is updated
                // inside the loop, each comparison uses the latest pick. Series with null values,
                // or a candidate with null categories, are passed over.
                if (primaryFirst.GetSubKind() == TokenKind.Pie || primaryFirst.GetSubKind() == TokenKind.PieExploded)
                {
                    for (int index = 1; index < plotArea.GetSeries().Count; index++)
                    {
                        if (plotArea.GetSeries().GetItem(index).GetValues() != null
                            && legendSeries.GetCategories() != null
                            && plotArea.GetSeries().GetItem(index).GetValues().Count > legendSeries.GetCategories().Count)
                        {
                            legendSeries = plotArea.GetSeries().GetAt(index);
                        }
                    }
                }
                // PlaceLegend takes the plot rectangle by reference and can shrink it to make room
                // for the legend.
                LayoutHelper.PlaceLegend(context, plotArea.GetLegend(), legendSeries, ref plotRect);
            }
            else
            {
                // Per-series legend rows are built first, because PlaceAxisLabel measures them
                // when it reserves space in the plot rectangle.
                BuildRows(plotArea);
                LayoutHelper.PlaceAxisLabel(context, plotArea.GetLegend(), ref plotRect);
            }
        }

        // The category title block also normalises the value axis rotation. This way the value
        // axis rotation is adjusted exactly once, whichever of the two titles is visible.
        if (plotArea.GetCategoryAxis().GetTitle().IsVisible())
        {
            UpdateAutoFit(plotArea.GetCategoryAxis(), primaryFlipped);
            if (plotArea.GetCategoryAxis().GetAlignment() == AlignmentMode.Vertical)
            {
                // For vertical alignment, a rotation of -1 becomes 90 (-1 + 91).
                if (plotArea.GetCategoryAxis().GetRotation().GetValue() == -1)
                {
                    CellWriter3 rotation = plotArea.GetCategoryAxis().GetRotation();
                    rotation.SetValue(rotation.GetValue() + 91);
                }
            }
            else if (plotArea.GetCategoryAxis().GetRotation().GetValue() == -1 || plotArea.GetCategoryAxis().GetRotation().GetValue() == 89)
            {
                CellWriter3 rotation = plotArea.GetCategoryAxis().GetRotation();
                rotation.SetValue(rotation.GetValue() + 1);
            }
            // Value axis rotation rule: when not horizontal, 89 and -1 both step up by one, to 90
            // and 0. When horizontal, 89 drops to 0.
            if (plotArea.GetValueAxis().GetAlignment() != AlignmentMode.Horizontal)
            {
                if (plotArea.GetValueAxis().GetRotation().GetValue() == 89 || plotArea.GetValueAxis().GetRotation().GetValue() == -1)
                {
                    CellWriter3 rotation = plotArea.GetValueAxis().GetRotation();
                    rotation.SetValue(rotation.GetValue() + 1);
                }
            }
            else if (plotArea.GetValueAxis().GetRotation().GetValue() == 89)
            {
                CellWriter3 rotation = plotArea.GetValueAxis().GetRotation();
                rotation.SetValue(rotation.GetValue() - 89);
            }
            // Axis titles are measured against 90% of the full area size, not the shrinking plot
            // rectangle.
            SizeF categoryAvailable = new SizeF(plotArea.GetWidth() * 0.9f, plotArea.GetHeight() * 0.9f);
            Size categoryTitleSize = plotArea.GetCategoryAxis().GetTitle().Measure(categoryAvailable);
            // LabelsOnHighSide is cleared when crossing at the maximum and reversal disagree:
            // crossing at maximum without reversal, or crossing elsewhere with reversal. When both
            // hold or neither holds, the existing value stays.
            if (plotArea.GetValueAxis().GetCrossMode() == Alignment3.Maximum)
            {
                if (!plotArea.GetValueAxis().IsReversed())
                {
                    plotArea.GetCategoryAxis().LabelsOnHighSide = false;
                }
            }
            else if (plotArea.GetValueAxis().IsReversed())
            {
                plotArea.GetCategoryAxis().LabelsOnHighSide = false;
            }
            // DockItemInBounds reserves the measured title size out of the plot rectangle, passed
            // by reference, on the side the flipped flag selects.
            DockItemInBounds(plotArea.GetCategoryAxis(), ref plotRect, primaryFlipped, categoryTitleSize);
        }
        else if (plotArea.GetValueAxis().GetTitle().IsVisible())
        {
            if (plotArea.GetValueAxis().GetAlignment() != AlignmentMode.Horizontal)
            {
                if (plotArea.GetValueAxis().GetRotation().GetValue() == 89 || plotArea.GetValueAxis().GetRotation().GetValue() == -1)
                {
                    CellWriter3 rotation = plotArea.GetValueAxis().GetRotation();
                    rotation.SetValue(rotation.GetValue() + 1);
                }
            }
            else if (plotArea.GetValueAxis().GetRotation().GetValue() == 89)
            {
                CellWriter3 rotation = plotArea.GetValueAxis().GetRotation();
                rotation.SetValue(rotation.GetValue() - 89);
            }
        }

        if (plotArea.GetValueAxis().GetTitle().IsVisible())
        {
            // The value title follows the same pattern as the category title. The category axis
            // crossing mode and reversal decide the value axis label side.
            UpdateAutoFit(plotArea.GetValueAxis(), primaryFlipped);
            SizeF valueAvailable = new SizeF(plotArea.GetWidth() * 0.9f, plotArea.GetHeight() * 0.9f);
            Size valueTitleSize = plotArea.GetValueAxis().GetTitle().Measure(valueAvailable);
            if (plotArea.GetCategoryAxis().GetCrossMode() == Alignment3.Maximum)
            {
                if (!plotArea.GetCategoryAxis().IsReversed())
                {
                    plotArea.GetValueAxis().LabelsOnHighSide = false;
                }
            }
            else if (plotArea.GetCategoryAxis().IsReversed())
            {
                plotArea.GetValueAxis().LabelsOnHighSide = false;
            }
            DockItemInBounds(plotArea.GetValueAxis(), ref plotRect, primaryFlipped, valueTitleSize);
        }

        // Secondary axis titles are handled only when secondary series exist, even if the title is
        // marked visible.
        if (plotArea.GetSecondaryCategoryAxis().GetTitle().IsVisible() && secondarySeries.Count > 0)
        {
            UpdateAutoFit(plotArea.GetSecondaryCategoryAxis(), secondaryFlipped);
            if (plotArea.GetSecondaryCategoryAxis().GetAlignment() == AlignmentMode.Vertical)
            {
                if (plotArea.GetSecondaryCategoryAxis().GetRotation().GetValue() == -1)
                {
                    CellWriter3 rotation = plotArea.GetSecondaryCategoryAxis().GetRotation();
                    rotation.SetValue(rotation.GetValue() + 91);
                }
            }
            else if (plotArea.GetSecondaryCategoryAxis().GetRotation().GetValue() == -1 || plotArea.GetSecondaryCategoryAxis().GetRotation().GetValue() == 89)
            {
                CellWriter3 rotation = plotArea.GetSecondaryCategoryAxis().GetRotation();
                rotation.SetValue(rotation.GetValue() + 1);
            }
            SizeF secondaryCategoryAvailable = new SizeF(plotArea.GetWidth() * 0.9f, plotArea.GetHeight() * 0.9f);
            Size secondaryCategoryTitleSize = plotArea.GetSecondaryCategoryAxis().GetTitle().Measure(secondaryCategoryAvailable);
            // When the two groups have different flipped flags, the secondary category axis runs
            // parallel to the primary value axis, so it takes the opposite side of that axis.
            // Otherwise it takes the opposite side of the primary category axis.
            if (primaryFlipped != secondaryFlipped)
            {
                plotArea.GetSecondaryCategoryAxis().LabelsOnHighSide = !plotArea.GetValueAxis().LabelsOnHighSide;
            }
            else
            {
                plotArea.GetSecondaryCategoryAxis().LabelsOnHighSide = !plotArea.GetCategoryAxis().LabelsOnHighSide;
            }
            DockItemInBounds(plotArea.GetSecondaryCategoryAxis(), ref plotRect, secondaryFlipped, secondaryCategoryTitleSize);
        }

        if (plotArea.GetSecondaryValueAxis().GetTitle().IsVisible() && secondarySeries.Count > 0)
        {
            UpdateAutoFit(plotArea.GetSecondaryValueAxis(), secondaryFlipped);
            if (plotArea.GetSecondaryValueAxis().GetAlignment() != AlignmentMode.Horizontal)
            {
                if (plotArea.GetSecondaryValueAxis().GetRotation().GetValue() == 89 || plotArea.GetSecondaryValueAxis().GetRotation().GetValue() == -1)
                {
                    CellWriter3 rotation = plotArea.GetSecondaryValueAxis().GetRotation();
                    rotation.SetValue(rotation.GetValue() + 1);
                }
            }
            else if (plotArea.GetSecondaryValueAxis().GetRotation().GetValue() == 89)
            {
                CellWriter3 rotation = plotArea.GetSecondaryValueAxis().GetRotation();
                rotation.SetValue(rotation.GetValue() - 89);
            }
            SizeF secondaryValueAvailable = new SizeF(plotArea.GetWidth() * 0.9f, plotArea.GetHeight() * 0.9f);
            Size secondaryValueTitleSize = plotArea.GetSecondaryValueAxis().GetTitle().Measure(secondaryValueAvailable);
            // Mirror of the secondary category rule. Mixed orientation pairs this axis with the
            // primary category axis; same orientation pairs it with the primary value axis.
            if (primaryFlipped != secondaryFlipped)
            {
                plotArea.GetSecondaryValueAxis().LabelsOnHighSide = !plotArea.GetCategoryAxis().LabelsOnHighSide;
            }
            else
            {
                plotArea.GetSecondaryValueAxis().LabelsOnHighSide = !plotArea.GetValueAxis().LabelsOnHighSide;
            }
            DockItemInBounds(plotArea.GetSecondaryValueAxis(), ref plotRect, secondaryFlipped, secondaryValueTitleSize);
        }

        // The legend is aligned against the rectangle that remains after titles and legend space
        // are taken out.
        LayoutHelper.AlignLabelInside(plotArea.GetLegend(), plotRect);
        // fullRect covers the whole area and is later passed to category label measurement.
        Rectangle fullRect = new Rectangle(0, 0, plotArea.GetWidth(), plotArea.GetHeight());
        // For a non-inner manual layout, the computed rectangle is replaced by the manual layout's
        // own pixel rectangle after its stored values are normalised.
        if (!plotArea.GetManualLayout().IsInner())
        {
            Rectangle offset = plotArea.GetManualLayout().GetOffset();
            // A negative vertical offset is folded into the top and then zeroed. For example, top
            // 100 with offset -30 becomes top 70 with offset 0.
            if (offset.Y < 0)
            {
                ContentSource manualLayout = plotArea.GetManualLayout();
                int top = manualLayout.GetTop();
                offset = plotArea.GetManualLayout().GetOffset();
                manualLayout.SetTop(top + offset.Y);
                plotArea.GetManualLayout().SetOffsetY(0);
            }
            offset = plotArea.GetManualLayout().GetOffset();
            if (offset.X < 0)
            {
                ContentSource manualLayout = plotArea.GetManualLayout();
                int left = manualLayout.GetLeft();
                offset = plotArea.GetManualLayout().GetOffset();
                manualLayout.SetLeft(left + offset.X);
                plotArea.GetManualLayout().SetOffsetX(0);
            }
            // Left plus width is kept at or below 4000 by moving the left edge. For example, left
            // 3900 with width 300 moves to left 3700.
            if (plotArea.GetManualLayout().GetLeft() + plotArea.GetManualLayout().GetWidth() > 4000)
            {
                plotArea.GetManualLayout().SetLeft(4000 - plotArea.GetManualLayout().GetWidth());
            }
            if (plotArea.GetManualLayout().GetTop() + plotArea.GetManualLayout().GetHeight() > 4000)
            {
                plotArea.GetManualLayout().SetTop(4000 - plotArea.GetManualLayout().GetHeight());
            }
            plotRect.X = plotArea.GetManualLayout().GetPixelX();
            plotRect.Y = plotArea.GetManualLayout().GetPixelY();
            plotRect.Width = plotArea.GetManualLayout().GetPixelWidth();
            plotRect.Height = plotArea.GetManualLayout().GetPixelHeight();
            // The manual rectangle is clipped to the area size. For example, X 350 with width 100
            // in a 400-wide area gets width 50.
            if (plotRect.Right > plotArea.GetWidth())
            {
                plotRect.Width = plotArea.GetWidth() - plotRect.X;
            }
            if (plotRect.Bottom > plotArea.GetHeight())
            {
                plotRect.Height = plotArea.GetHeight() - plotRect.Y;
            }
            // A text height in the category axis font is measured, and the plot is kept at least
            // that far above the area's bottom edge.
            SizeF textSize = TextLayoutHelper.MeasureTextExtent(context, "", plotArea.GetCategoryAxis().GetTextFormat().GetFont());
            int textHeight = (int)textSize.Height;
            if (plotArea.GetHeight() - plotRect.Bottom < textHeight)
            {
                // Only the shortfall is removed. In a 300-high area with bottom at 295 and text
                // height 12, the gap is 5, so the height shrinks by 7.
                int overflow = textHeight - (plotArea.GetHeight() - plotRect.Bottom);
                plotRect.Height -= overflow;
            }
        }

        // Intermediate bounds are published here, before labels and tables are placed. innerRect
        // keeps this rectangle as the fixed reference for the margin checks further down.
        plotArea.SetPlotBounds(plotRect.X, plotRect.Y, plotRect.Width, plotRect.Height);
        plotArea.GetManualLayout().InnerBounds = new Rectangle(plotRect.X, plotRect.Y, plotRect.Width, plotRect.Height);
        Rectangle innerRect = new Rectangle(plotRect.X, plotRect.Y, plotRect.Width, plotRect.Height);
        // axesCleared records that tick marks were removed for the data table. Once set, it stops
        // the category label passes from running.
        bool axesCleared = false;
        bool showTableBelow = CanSkipCell(plotArea.GetCategoryAxis()) || IsHiddenKind(plotArea.GetKind());
        int tableHeight = 0;
        // The data table is handled only when the plot rectangle is not empty.
        if (!MathHelper.IsEmpty(plotRect) && plotArea.HasDataTable())
        {
            BuildLinks(plotArea);
            // For a non-flipped chart with the table not below the plot, the table replaces
            // category tick marks on both groups and both series axes.
            if (!primaryFlipped && !secondaryFlipped && !showTableBelow)
            {
                plotArea.GetCategoryAxis().TickMarkMode = 0;
                plotArea.GetSeriesAxis().SetMajorTickPosition(LabelPosition4.None);
                plotArea.GetSeriesAxis().SetMinorTickPosition(LabelPosition4.None);
                plotArea.GetSecondaryCategoryAxis().TickMarkMode = 0;
                plotArea.GetSecondarySeriesAxis().SetMajorTickPosition(LabelPosition4.None);
                plotArea.GetSecondarySeriesAxis().SetMinorTickPosition(LabelPosition4.None);
                axesCleared = true;
            }
            Size headerSize = GridPainter.MeasureHeader(context, plotArea.GetDataTable());
            plotArea.GetDataTable().SetHeaderSize(headerSize);
            // The table body is rendered into the plot width minus the header width, and its
            // height is stored. tableHeight is header height plus body height.
            int bodyHeight = GridPainter.RenderTableHeight(context, plotArea.GetDataTable(), new Rectangle(plotRect.X, plotRect.Y, plotRect.Width - headerSize.Width, plotRect.Height));
            plotArea.GetDataTable().SetBodyHeight(bodyHeight);
            tableHeight = headerSize.Height + bodyHeight;
            // For inner or non-extending layouts, the table is carved out of the plot rectangle:
            // the left side loses the header width and the height loses the table height.
            // Otherwise the plot keeps its size and the outer bounds grow instead.
            if (plotArea.GetManualLayout().IsInner() || !plotArea.ExtendsOuterBounds())
            {
                plotRect.X += headerSize.Width;
                plotRect.Width -= headerSize.Width;
                plotRect.Height -= tableHeight;
                if (showTableBelow)
                {
                    plotArea.GetDataTable().Bounds.X = plotRect.X;
                    plotArea.GetDataTable().Bounds.Y = plotRect.Bottom;
                    plotArea.GetDataTable().Bounds.Width = plotRect.Width;
                    // A table placed below the plot sits at the new plot bottom, and a further
                    // DefaultMargin is taken off the plot height as spacing.
                    plotRect.Height -= DefaultMargin;
                }
            }
            else
            {
                plotArea.OuterLeft -= headerSize.Width;
                plotArea.OuterWidth += headerSize.Width;
                plotArea.OuterHeight += tableHeight;
                if (showTableBelow)
                {
                    plotArea.GetDataTable().Bounds.Y = plotRect.Bottom + DefaultMargin;
                }
            }
        }

        // Column counts per group feed the category label measurement.
        int primaryColumns = MaxColumnCount(primarySeries.GetItems());
        int secondaryColumns = MaxColumnCount(secondarySeries.GetItems());
        bool hasExtent = false;
        double minimum;
        double maximum;
        // When both groups share a shape, one combined minimum and maximum is computed and stored
        // on plotArea, together with the axis chosen to carry it. The secondary pass later reads
        // these stored values instead of computing its own.
        if (HasSameShape(plotArea, primarySeries.GetItems(), secondarySeries.GetItems()))
        {
            Canvas2 sharedAxis = SelectStartInterval(plotArea);
            hasExtent = ComputeCombinedBounds(primarySeries.GetItems(), secondarySeries.GetItems(), out minimum, out maximum, sharedAxis);
            plotArea.SharedMinimum = minimum;
            plotArea.SharedMaximum = maximum;
            plotArea.HasSharedRange = true;
            plotArea.SharedAxis = sharedAxis;
        }
        else
        {
            hasExtent = GetExtent(primarySeries.GetItems(), out minimum, out maximum, plotArea.GetValueAxis());
        }
        // The unmodified range is kept for GenerateAxisTicks near the end. The value axis auto
        // flags are captured before any LayoutRows call, so the retry blocks can restore them.
        double savedMaximum = maximum;
        double savedMinimum = minimum;
        bool valueAutoMinimum = plotArea.GetValueAxis().GetAutoMinimum();
        bool valueAutoMaximum = plotArea.GetValueAxis().GetAutoMaximum();
        bool valueAutoMajor = plotArea.GetValueAxis().GetAutoMajor();
        bool valueAutoMinor = plotArea.GetValueAxis().GetAutoMinor();
        if (plotArea.HasSharedRange)
        {
            // Only the axis chosen as SharedAxis is laid out with the combined range.
            if (!ReferenceEquals(plotArea.SharedAxis, plotArea.GetValueAxis()))
            {
                LayoutRows(context, plotArea.GetSecondaryValueAxis(), maximum, minimum, hasExtent, plotArea.GetSecondaryValueAxis().Entries, secondaryFirst.GetKind(), plotRect, secondaryFlipped, secondarySeries.GetAt(0));
            }
            else
            {
                LayoutRows(context, plotArea.GetValueAxis(), maximum, minimum, hasExtent, plotArea.GetValueAxis().Entries, primaryFirst.GetKind(), plotRect, primaryFlipped, primaryFirst);
            }
            // When both first series use their own scale, each value axis is laid out again from
            // its own group's extent, and both intervals are snapshotted.
            if (primaryFirst.UsesOwnScale() && secondaryFirst.UsesOwnScale())
            {
                double ownMinimum;
                double ownMaximum;
                bool primaryExtent = GetExtent(primarySeries.GetItems(), out ownMinimum, out ownMaximum, plotArea.GetValueAxis());
                LayoutRows(context, plotArea.GetValueAxis(), ownMaximum, ownMinimum, primaryExtent, plotArea.GetValueAxis().Entries, primaryFirst.GetKind(), plotRect, primaryFlipped, primaryFirst);
                hasExtent = GetExtent(secondarySeries.GetItems(), out ownMinimum, out ownMaximum, plotArea.GetSecondaryValueAxis());
                LayoutRows(context, plotArea.GetSecondaryValueAxis(), ownMaximum, ownMinimum, primaryExtent, plotArea.GetSecondaryValueAxis().Entries, secondaryFirst.GetKind(), plotRect, secondaryFlipped, secondarySeries.GetAt(0));
                SaveIntervalSnapshot(plotArea.GetValueAxis());
                SaveIntervalSnapshot(plotArea.GetSecondaryValueAxis());
            }
            // The interval of the axis picked by SelectEndInterval is copied onto the shared axis.
            Canvas2 endAxis = SelectEndInterval(plotArea);
            CopyInterval(endAxis, plotArea.SharedAxis);
        }
        else
        {
            LayoutRows(context, plotArea.GetValueAxis(), maximum, minimum, hasExtent, plotArea.GetValueAxis().Entries, primaryFirst.GetKind(), plotRect, primaryFlipped, primaryFirst);
        }

        // The category auto flags are captured before category filling, for the scatter retry and
        // for PrepareLayout.
        bool categoryAutoMinimum = plotArea.GetCategoryAxis().GetAutoMinimum();
        bool categoryAutoMaximum = plotArea.GetCategoryAxis().GetAutoMaximum();
        bool categoryAutoMajor = plotArea.GetCategoryAxis().GetAutoMajor();
        bool categoryAutoMinor = plotArea.GetCategoryAxis().GetAutoMinor();
        new SeriesCollection2(plotArea);
        // Shared categories make the primary category axis collect entries from every series, not
        // just the primary group.
        if (plotArea.GetCategoryAxis().SharesCategories)
        {
            FillRecordRows(context, plotArea.GetCategoryAxis(), plotArea.GetCategoryAxis().Entries, plotRect, primaryFirst.GetKind(), allSeries, primaryFlipped);
        }
        else
        {
            FillRecordRows(context, plotArea.GetCategoryAxis(), plotArea.GetCategoryAxis().Entries, plotRect, primaryFirst.GetKind(), primarySeries, primaryFlipped);
        }

        // Radar kinds skip the Cartesian label measurement. For the others, the value labels are
        // measured and AdjustBounds takes their space from the plot rectangle.
        if (!MathHelper.IsEmpty(plotRect) && primaryFirst.GetKind() != TokenKind.Radar && primaryFirst.GetKind() != TokenKind.RadarFilled)
        {
            ResolveEntries(plotArea.GetValueAxis(), plotArea.GetCategoryAxis(), primarySeries, plotArea);
            Size valueSize = LabelLayout.MeasureCellSize(context, plotArea.GetValueAxis(), primaryFirst, primaryFlipped);
            UpdateAutoSize(plotArea.GetValueAxis(), primaryFlipped);
            SizeF valueLabelArea = new SizeF(innerRect.Width, innerRect.Height);
            // Tick labels are measured against the size of innerRect, the rectangle saved before
            // labels were placed, not against the current plot rectangle.
            Size valueLabelSize = plotArea.GetValueAxis().GetTickLabels().Measure(valueLabelArea);
            AdjustBounds(plotArea, context, plotArea.GetValueAxis(), valueSize, valueLabelSize, ref plotRect, primaryFlipped);
        }

        if (!MathHelper.IsEmpty(plotRect) && !axesCleared && plotArea.GetCategoryAxis().HasLabels()
            && primaryFirst.GetKind() != TokenKind.Radar && primaryFirst.GetKind() != TokenKind.RadarFilled)
        {
            ResolveEntries(plotArea.GetCategoryAxis(), plotArea.GetValueAxis(), primarySeries, plotArea);
            Size categorySize = LabelLayout.MeasureCell(context, plotArea.GetCategoryAxis(), plotRect, fullRect, primaryColumns, primaryFlipped, primaryFirst);
            // Border width plus both paddings is rounded to the nearest integer by adding 0.5 and
            // truncating. For example, 5.6 becomes 6.
            int categoryExtent = (int)(plotArea.GetCategoryAxis().GetBorder().GetWidth() + plotArea.GetCategoryAxis().GetPaddingBefore() + plotArea.GetCategoryAxis().GetPaddingAfter() + 0.5);
            if (plotArea.GetSeries().GetLevels() != null)
            {
                // Each category level adds another copy of the base extent. An extent of 6 with 2
                // levels becomes 6 + 12 = 18.
                categoryExtent += categoryExtent * plotArea.GetSeries().GetLevels().Length;
            }
            // Scatter and bubble category axes carry measured tick labels, so their label height
            // is added to the reserved extent.
            if (primaryFirst.GetKind() == TokenKind.Scatter || primaryFirst.GetKind() == TokenKind.Bubble)
            {
                UpdateAutoSize(plotArea.GetCategoryAxis(), primaryFlipped);
                SizeF categoryLabelArea = new SizeF(innerRect.Width, innerRect.Height);
                Size categoryLabelSize = plotArea.GetCategoryAxis().GetTickLabels().Measure(categoryLabelArea);
                categoryExtent += categoryLabelSize.Height;
            }
            ArrangeItem(plotArea, context, plotArea.GetCategoryAxis(), categorySize, categoryExtent, ref plotRect, primaryFlipped, showTableBelow);
            // Inner-layout retry for the value axis: if an auto-ranged axis with more than 3
            // entries needs more room than the plot now offers, its entries are cleared, its auto
            // flags restored and LayoutRows rerun on the smaller rectangle. For example, a row
            // height of 400 against 250 available triggers a retry.
            if (plotArea.GetManualLayout().IsInner() && plotArea.GetValueAxis().HasLabels()
                && primaryFirst.GetKind() != TokenKind.Radar && primaryFirst.GetKind() != TokenKind.RadarFilled)
            {
                int rowHeight = ComputeRowHeight(context, plotArea.GetValueAxis(), primaryFlipped, primaryFirst, plotRect);
                int available = primaryFlipped ? plotRect.Width : plotRect.Height;
                if (valueAutoMinimum && plotArea.GetValueAxis().Entries.Count > 3 && rowHeight > available && available != 0)
                {
                    double previousUnit = plotArea.GetValueAxis().GetMajorUnit();
                    plotArea.GetValueAxis().Entries.Clear();
                    plotArea.GetValueAxis().SetAutoMinimum(valueAutoMinimum);
                    plotArea.GetValueAxis().SetAutoMaximum(valueAutoMaximum);
                    plotArea.GetValueAxis().SetAutoMajor(valueAutoMajor);
                    plotArea.GetValueAxis().SetAutoMinor(valueAutoMinor);
                    LayoutRows(context, plotArea.GetValueAxis(), maximum, minimum, hasExtent, plotArea.GetValueAxis().Entries, primaryFirst.GetKind(), plotRect, primaryFlipped, primaryFirst);
                    // The value labels are measured again only when the retry produced a larger
                    // major unit.
                    if (plotArea.GetValueAxis().GetMajorUnit() > previousUnit)
                    {
                        LabelLayout.MeasureCellSize(context, plotArea.GetValueAxis(), primaryFirst, primaryFlipped);
                    }
                }
            }
        }

        if (secondarySeries.Count > 0)
        {
            double secondaryMinimum;
            double secondaryMaximum;
            // With a shared range, the secondary minimum and maximum come from the values stored
            // on plotArea, and no LayoutRows call is made for the secondary value axis here.
            if (plotArea.HasSharedRange)
            {
                secondaryMinimum = plotArea.SharedMinimum;
                secondaryMaximum = plotArea.SharedMaximum;
            }
            else
            {
                bool secondaryExtent = GetExtent(secondarySeries.GetItems(), out secondaryMinimum, out secondaryMaximum, plotArea.GetSecondaryValueAxis());
                LayoutRows(context, plotArea.GetSecondaryValueAxis(), secondaryMaximum, secondaryMinimum, secondaryExtent, plotArea.GetSecondaryValueAxis().Entries, secondaryFirst.GetKind(), plotRect, secondaryFlipped, secondarySeries.GetAt(0));
            }
            BuildSeries(plotArea.GetSecondaryValueAxis(), secondarySeries);
            // With shared categories, the secondary category axis takes its entries, major unit,
            // cross mode, number format and minor setting from the primary category axis instead
            // of being filled itself.
            if (plotArea.GetCategoryAxis().SharesCategories)
            {
                plotArea.GetSecondaryCategoryAxis().Entries = plotArea.GetCategoryAxis().Entries;
                plotArea.GetSecondaryCategoryAxis().SetMajorUnit(plotArea.GetCategoryAxis().GetMajorUnit());
                plotArea.GetSecondaryCategoryAxis().SetCrossMode(plotArea.GetCategoryAxis().GetBaseCrossMode());
                plotArea.GetSecondaryCategoryAxis().SetNumberFormat(plotArea.GetCategoryAxis().GetNumberFormat());
                plotArea.GetSecondaryCategoryAxis().SetAutoMinor(plotArea.GetCategoryAxis().GetMinorSetting());
            }
            else
            {
                FillRecordRows(context, plotArea.GetSecondaryCategoryAxis(), plotArea.GetSecondaryCategoryAxis().Entries, plotRect, secondaryFirst.GetKind(), secondarySeries, secondaryFlipped);
            }
            BuildSeries(plotArea.GetSecondaryCategoryAxis(), secondarySeries);

            // The secondary value labels follow the same measure-then-AdjustBounds sequence as the
            // primary ones, using the secondary flipped flag.
            if (!MathHelper.IsEmpty(plotRect) && plotArea.GetSecondaryValueAxis().HasLabels()
                && secondaryFirst.GetKind() != TokenKind.Radar && secondaryFirst.GetKind() != TokenKind.RadarFilled)
            {
                ResolveEntries(plotArea.GetSecondaryValueAxis(), plotArea.GetSecondaryCategoryAxis(), secondarySeries, plotArea);
                Size secondaryValueSize = LabelLayout.MeasureCellSize(context, plotArea.GetSecondaryValueAxis(), secondaryFirst, secondaryFlipped);
                UpdateAutoSize(plotArea.GetSecondaryValueAxis(), secondaryFlipped);
                SizeF secondaryValueLabelArea = new SizeF(innerRect.Width, innerRect.Height);
                Size secondaryValueLabelSize = plotArea.GetSecondaryValueAxis().GetTickLabels().Measure(secondaryValueLabelArea);
                AdjustBounds(plotArea, context, plotArea.GetSecondaryValueAxis(), secondaryValueSize, secondaryValueLabelSize, ref plotRect, secondaryFlipped);
            }

            if (!MathHelper.IsEmpty(plotRect) && !axesCleared && plotArea.GetSecondaryCategoryAxis().HasLabels()
                && secondaryFirst.GetKind() != TokenKind.Radar && secondaryFirst.GetKind() != TokenKind.RadarFilled)
            {
                ResolveEntries(plotArea.GetSecondaryCategoryAxis(), plotArea.GetSecondaryValueAxis(), secondarySeries, plotArea);
                Size secondaryCategorySize = LabelLayout.MeasureCell(context, plotArea.GetSecondaryCategoryAxis(), plotRect, fullRect, secondaryColumns, secondaryFlipped, secondaryFirst);
                int secondaryCategoryExtent = (int)(plotArea.GetSecondaryCategoryAxis().GetBorder().GetWidth() + plotArea.GetSecondaryCategoryAxis().GetPaddingBefore() + plotArea.GetSecondaryCategoryAxis().GetPaddingAfter() + 0.5);
                if (secondaryFirst.GetKind() == TokenKind.Scatter || secondaryFirst.GetKind() == TokenKind.Bubble)
                {
                    UpdateAutoSize(plotArea.GetCategoryAxis(), secondaryFlipped);
                    SizeF secondaryLabelArea = new SizeF(innerRect.Width, innerRect.Height);
                    Size secondaryLabelSize = plotArea.GetCategoryAxis().GetTickLabels().Measure(secondaryLabelArea);
                    secondaryCategoryExtent += secondaryLabelSize.Height;
                }
                // The secondary category tick mode is reset to 0 when it matches the tick mode of
                // the primary axis running parallel to it and is not 3. When the flipped flags
                // differ, that axis is the value axis; otherwise it is the category axis.
                if (primaryFlipped != secondaryFlipped)
                {
                    if (plotArea.GetSecondaryCategoryAxis().TickMarkMode != 3 && plotArea.GetSecondaryCategoryAxis().TickMarkMode == plotArea.GetValueAxis().TickMarkMode)
                    {
                        plotArea.GetSecondaryCategoryAxis().TickMarkMode = 0;
                    }
                }
                else if (plotArea.GetSecondaryCategoryAxis().TickMarkMode != 3 && plotArea.GetSecondaryCategoryAxis().TickMarkMode == plotArea.GetCategoryAxis().TickMarkMode)
                {
                    plotArea.GetSecondaryCategoryAxis().TickMarkMode = 0;
                }
                ArrangeItem(plotArea, context, plotArea.GetSecondaryCategoryAxis(), secondaryCategorySize, secondaryCategoryExtent, ref plotRect, secondaryFlipped, showTableBelow);
            }
        }

        // After the value labels are rendered, their leading and trailing margins must fit between
        // the plot rectangle and its reference. For an inner layout the plot rectangle shrinks;
        // otherwise the outer bounds grow.
        if (!MathHelper.IsEmpty(plotRect) && plotArea.GetValueAxis().HasLabels() && plotArea.GetValueAxis().GetLayoutMode() != LayoutMode2.None
            && primaryFirst.GetKind() != TokenKind.Radar && primaryFirst.GetKind() != TokenKind.RadarFilled)
        {
            LabelLayout.RenderCellText(context, plotArea.GetValueAxis(), primaryFirst, primaryFlipped);
            float leading = plotArea.GetValueAxis().LeadingMargin;
            float trailing = plotArea.GetValueAxis().TrailingMargin;
            // Flipped value axes run horizontally, so the margins apply to the left and right
            // edges. Otherwise the trailing margin applies at the top and the leading margin at
            // the bottom.
            if (primaryFlipped)
            {
                if (plotArea.GetManualLayout().IsInner())
                {
                    if (plotRect.X - innerRect.X < leading)
                    {
                        // Only the shortfall moves the edge. A gap of 4 against a leading margin
                        // of 10 shifts X by 6 and reduces the width by 6.
                        int shift = (int)(leading - (plotRect.X - innerRect.X));
                        plotRect.X += shift;
                        plotRect.Width -= shift;
                    }
                    if (innerRect.Right - plotRect.Right < trailing)
                    {
                        int shift = (int)(trailing - (innerRect.Right - plotRect.Right));
                        plotRect.Width -= shift;
                    }
                }
                else
                {
                    if (plotRect.X - plotArea.OuterLeft < leading)
                    {
                        int shift = (int)(leading - (plotRect.X - plotArea.OuterLeft));
                        plotArea.OuterLeft -= shift;
                        plotArea.OuterWidth += shift;
                    }
                    if (plotArea.OuterLeft + plotArea.OuterWidth - plotRect.Right < trailing)
                    {
                        int shift = (int)(trailing - (plotArea.OuterLeft + plotArea.OuterWidth - plotRect.Right));
                        plotArea.OuterWidth += shift;
                    }
                }
            }
            else
            {
                if (plotArea.GetManualLayout().IsInner())
                {
                    if (plotRect.Y - innerRect.Y < trailing)
                    {
                        int shift = (int)(trailing - (plotRect.Y - innerRect.Y));
                        plotRect.Y += shift;
                        plotRect.Height -= shift;
                    }
                    if (innerRect.Bottom - plotRect.Bottom < leading)
                    {
                        int shift = (int)(leading - (innerRect.Bottom - plotRect.Bottom));
                        plotRect.Height -= shift;
                    }
                }
                else
                {
                    if (plotRect.Y - plotArea.OuterTop < trailing)
                    {
                        int shift = (int)(trailing - (plotRect.Y - plotArea.OuterTop));
                        plotArea.OuterTop -= shift;
                        plotArea.OuterHeight += shift;
                    }
                    if (plotArea.OuterTop + plotArea.OuterHeight - plotRect.Bottom < leading)
                    {
                        int shift = (int)(leading - (plotArea.OuterTop + plotArea.OuterHeight - plotRect.Bottom));
                        plotArea.OuterHeight += shift;
                    }
                }
            }
        }

        // The same margin rule is applied to the category axis with the orientation swapped, and
        // only when either margin is positive.
        if (!MathHelper.IsEmpty(plotRect) && plotArea.GetCategoryAxis().HasLabels() && plotArea.GetCategoryAxis().GetLayoutMode() != LayoutMode2.None
            && primaryFirst.GetKind() != TokenKind.Radar && primaryFirst.GetKind() != TokenKind.RadarFilled
            && (plotArea.GetCategoryAxis().LeadingMargin > 0f || plotArea.GetCategoryAxis().TrailingMargin > 0f))
        {
            float leading = plotArea.GetCategoryAxis().LeadingMargin;
            float trailing = plotArea.GetCategoryAxis().TrailingMargin;
            if (!primaryFlipped)
            {
                if (plotArea.GetManualLayout().IsInner())
                {
                    if (plotRect.X - innerRect.X < leading)
                    {
                        int shift = (int)(leading - (plotRect.X - innerRect.X));
                        plotRect.X += shift;
                        plotRect.Width -= shift;
                    }
                    if (innerRect.Right - plotRect.Right < trailing)
                    {
                        int shift = (int)(trailing - (innerRect.Right - plotRect.Right));
                        plotRect.Width -= shift;
                    }
                }
                else
                {
                    if (plotRect.X - plotArea.OuterLeft < leading)
                    {
                        int shift = (int)(leading - (plotRect.X - plotArea.OuterLeft));
                        plotArea.OuterLeft -= shift;
                        plotArea.OuterWidth += shift;
                    }
                    if (plotArea.OuterLeft + plotArea.OuterWidth - plotRect.Right < trailing)
                    {
                        int shift = (int)(trailing - (plotArea.OuterLeft + plotArea.OuterWidth - plotRect.Right));
                        plotArea.OuterWidth += shift;
                    }
                }
            }
            else
            {
                if (plotArea.GetManualLayout().IsInner())
                {
                    if (plotRect.Y - innerRect.Y < trailing)
                    {
                        int shift = (int)(trailing - (plotRect.Y - innerRect.Y));
                        plotRect.Y += shift;
                        plotRect.Height -= shift;
                    }
                    if (innerRect.Bottom - plotRect.Bottom < leading)
                    {
                        int shift = (int)(leading - (innerRect.Bottom - plotRect.Bottom));
                        plotRect.Height -= shift;
                    }
                }
                else
                {
                    if (plotRect.Y - plotArea.OuterTop < trailing)
                    {
                        int shift = (int)(trailing - (plotRect.Y - plotArea.OuterTop));
                        plotArea.OuterTop -= shift;
                        plotArea.OuterHeight += shift;
                    }
                    if (plotArea.OuterTop + plotArea.OuterHeight - plotRect.Bottom < leading)
                    {
                        int shift = (int)(leading - (plotArea.OuterTop + plotArea.OuterHeight - plotRect.Bottom));
                        plotArea.OuterHeight += shift;
                    }
                }
            }
        }

        // For the secondary axes, only inner layouts are adjusted. Half of the label width or
        // height is kept clear on each end of the axis.
        if (secondarySeries.Count > 0)
        {
            if (!MathHelper.IsEmpty(plotRect) && plotArea.GetManualLayout().IsInner() && plotArea.GetSecondaryValueAxis().HasLabels()
                && plotArea.GetSecondaryValueAxis().GetLayoutMode() != LayoutMode2.None
                && secondaryFirst.GetKind() != TokenKind.Radar && secondaryFirst.GetKind() != TokenKind.RadarFilled)
            {
                if (secondaryFlipped)
                {
                    // For example, a label width of 30 requires at least 15 pixels between each
                    // plot edge and the matching edge of innerRect.
                    float halfWidth = plotArea.GetSecondaryValueAxis().LabelWidth / 2f;
                    if (plotRect.X - innerRect.X < halfWidth)
                    {
                        int shift = (int)(halfWidth - (plotRect.X - innerRect.X));
                        plotRect.X += shift;
                        plotRect.Width -= shift;
                    }
                    if (innerRect.Right - plotRect.Right < halfWidth)
                    {
                        int shift = (int)(halfWidth - (innerRect.Right - plotRect.Right));
                        plotRect.Width -= shift;
                    }
                }
                else
                {
                    float halfHeight = plotArea.GetSecondaryValueAxis().LabelHeight / 2f;
                    if (plotRect.Y - innerRect.Y < halfHeight)
                    {
                        int shift = (int)(halfHeight - (plotRect.Y - innerRect.Y));
                        plotRect.Y += shift;
                        plotRect.Height -= shift;
                    }
                    if (innerRect.Bottom - plotRect.Bottom < halfHeight)
                    {
                        int shift = (int)(halfHeight - (innerRect.Bottom - plotRect.Bottom));
                        plotRect.Height -= shift;
                    }
                }
            }
            if (!MathHelper.IsEmpty(plotRect) && plotArea.GetManualLayout().IsInner() && plotArea.GetSecondaryCategoryAxis().HasLabels()
                && plotArea.GetSecondaryCategoryAxis().GetLayoutMode() != LayoutMode2.None
                && secondaryFirst.GetKind() != TokenKind.Radar && secondaryFirst.GetKind() != TokenKind.RadarFilled
                && (plotArea.GetSecondaryCategoryAxis().LeadingMargin > 0f || plotArea.GetSecondaryCategoryAxis().TrailingMargin > 0f))
            {
                if (!secondaryFlipped)
                {
                    float halfWidth = plotArea.GetSecondaryCategoryAxis().LabelWidth / 2f;
                    if (plotRect.X - innerRect.X < halfWidth)
                    {
                        int shift = (int)(halfWidth - (plotRect.X - innerRect.X));
                        plotRect.X += shift;
                        plotRect.Width -= shift;
                    }
                    if (innerRect.Right - plotRect.Right < halfWidth)
                    {
                        int shift = (int)(halfWidth - (innerRect.Right - plotRect.Right));
                        plotRect.Width -= shift;
                    }
                }
                else
                {
                    float halfHeight = plotArea.GetSecondaryCategoryAxis().LabelHeight / 2f;
                    if (plotRect.Y - innerRect.Y < halfHeight)
                    {
                        int shift = (int)(halfHeight - (plotRect.Y - innerRect.Y));
                        plotRect.Y += shift;
                        plotRect.Height -= shift;
                    }
                    if (innerRect.Bottom - plotRect.Bottom < halfHeight)
                    {
                        int shift = (int)(halfHeight - (innerRect.Bottom - plotRect.Bottom));
                        plotRect.Height -= shift;
                    }
                }
            }
        }

        // An empty rectangle is published unchanged. Otherwise it is clamped first, published, and
        // then FitCellsToBounds may adjust it further by reference.
        if (MathHelper.IsEmpty(plotRect))
        {
            plotArea.SetPlotBounds(new RectangleF(plotRect.X, plotRect.Y, plotRect.Width, plotRect.Height));
        }
        else
        {
            ClampToBounds(plotArea, ref plotRect);
            plotArea.SetPlotBounds(new RectangleF(plotRect.X, plotRect.Y, plotRect.Width, plotRect.Height));
            FitCellsToBounds(context, plotArea, primaryFirst, secondaryFirst, ref plotRect);
        }
        plotArea.GetManualLayout().InnerBounds = new Rectangle(plotRect.X, plotRect.Y, plotRect.Width, plotRect.Height);
        // When an extended layout has a data table below the plot, the outer rectangle used for
        // title anchoring loses the table height less DefaultHeight. For example, a table height
        // of 40 with DefaultHeight 5 removes 35.
        Rectangle outerRect = new Rectangle(plotArea.OuterLeft, plotArea.OuterTop, plotArea.OuterWidth, plotArea.OuterHeight);
        if (plotArea.ExtendsOuterBounds() && plotArea.HasDataTable() && showTableBelow && tableHeight != 0)
        {
            outerRect.Height -= tableHeight - DefaultHeight;
        }
        // For non-inner layouts, visible axis titles are anchored to the outer rectangle.
        // Secondary titles are anchored only when secondary series exist.
        if (!MathHelper.IsEmpty(plotRect) && !plotArea.GetManualLayout().IsInner())
        {
            if (plotArea.GetCategoryAxis().GetTitle().IsVisible())
            {
                PositionItemAnchored(plotArea.GetCategoryAxis(), outerRect, primaryFlipped);
            }
            if (plotArea.GetSecondaryCategoryAxis().GetTitle().IsVisible() && secondarySeries.Count > 0)
            {
                PositionItemAnchored(plotArea.GetSecondaryCategoryAxis(), outerRect, secondaryFlipped);
            }
            if (plotArea.GetValueAxis().GetTitle().IsVisible())
            {
                PositionItemAnchored(plotArea.GetValueAxis(), outerRect, primaryFlipped);
            }
            if (plotArea.GetSecondaryValueAxis().GetTitle().IsVisible() && secondarySeries.Count > 0)
            {
                PositionItemAnchored(plotArea.GetSecondaryValueAxis(), outerRect, secondaryFlipped);
            }
        }

        // The manual layout is resolved, and visible titles are centred against the resolved
        // rectangle along their axis.
        plotArea.GetManualLayout().Resolve();
        Rectangle resolvedRect = plotArea.GetManualLayout().ResolvedBounds;
        if (!MathHelper.IsEmpty(plotRect) && plotArea.GetCategoryAxis().GetTitle().IsVisible())
        {
            CenterItemInRect(plotArea.GetCategoryAxis(), primaryFlipped, resolvedRect);
        }
        if (!MathHelper.IsEmpty(plotRect) && plotArea.GetValueAxis().GetTitle().IsVisible())
        {
            CenterItemInRect(plotArea.GetValueAxis(), primaryFlipped, resolvedRect);
        }
        if (!MathHelper.IsEmpty(plotRect) && plotArea.GetSecondaryCategoryAxis().GetTitle().IsVisible() && secondarySeries.Count > 0)
        {
            CenterItemInRect(plotArea.GetSecondaryCategoryAxis(), secondaryFlipped, resolvedRect);
        }
        if (!MathHelper.IsEmpty(plotRect) && plotArea.GetSecondaryValueAxis().GetTitle().IsVisible() && secondarySeries.Count > 0)
        {
            CenterItemInRect(plotArea.GetSecondaryValueAxis(), secondaryFlipped, resolvedRect);
        }

        // The value axis overflow retry runs again against the final rectangle, with the same
        // entry-count, auto-minimum and available-space tests as the earlier retry.
        if (plotArea.GetManualLayout().IsInner() && plotArea.GetValueAxis().HasLabels()
            && primaryFirst.GetKind() != TokenKind.Radar && primaryFirst.GetKind() != TokenKind.RadarFilled)
        {
            int rowHeight = ComputeRowHeight(context, plotArea.GetValueAxis(), primaryFlipped, primaryFirst, plotRect);
            int available = primaryFlipped ? plotRect.Width : plotRect.Height;
            if (valueAutoMinimum && plotArea.GetValueAxis().Entries.Count > 3 && rowHeight > available && available != 0)
            {
                double previousUnit = plotArea.GetValueAxis().GetMajorUnit();
                plotArea.GetValueAxis().Entries.Clear();
                plotArea.GetValueAxis().SetAutoMinimum(valueAutoMinimum);
                plotArea.GetValueAxis().SetAutoMaximum(valueAutoMaximum);
                plotArea.GetValueAxis().SetAutoMajor(valueAutoMajor);
                plotArea.GetValueAxis().SetAutoMinor(valueAutoMinor);
                LayoutRows(context, plotArea.GetValueAxis(), maximum, minimum, hasExtent, plotArea.GetValueAxis().Entries, primaryFirst.GetKind(), plotRect, primaryFlipped, primaryFirst);
                if (plotArea.GetValueAxis().GetMajorUnit() > previousUnit)
                {
                    LabelLayout.MeasureCellSize(context, plotArea.GetValueAxis(), primaryFirst, primaryFlipped);
                }
            }
        }

        // For scatter charts with an inner layout, the category axis gets the same overflow retry.
        // Its entries are refilled from the primary group after its auto flags are restored.
        if (plotArea.GetManualLayout().IsInner() && plotArea.GetCategoryAxis().HasLabels() && primaryFirst.GetKind() == TokenKind.Scatter)
        {
            int rowHeight = ComputeRowHeight(context, plotArea.GetCategoryAxis(), true, primaryFirst, plotRect);
            int available = primaryFlipped ? plotRect.Width : plotRect.Height;
            if (categoryAutoMinimum && plotArea.GetCategoryAxis().Entries.Count > 3 && rowHeight > available && available != 0)
            {
                plotArea.GetCategoryAxis().Entries.Clear();
                plotArea.GetCategoryAxis().SetAutoMinimum(categoryAutoMinimum);
                plotArea.GetCategoryAxis().SetAutoMaximum(categoryAutoMaximum);
                plotArea.GetCategoryAxis().SetAutoMajor(categoryAutoMajor);
                plotArea.GetCategoryAxis().SetAutoMinor(categoryAutoMinor);
                FillRecordRows(context, plotArea.GetCategoryAxis(), plotArea.GetCategoryAxis().Entries, plotRect, primaryFirst.GetKind(), primarySeries, primaryFlipped);
            }
        }

        // A flipped chart with an auto minimum regenerates value ticks from the saved range across
        // the final plot width, using the first series overall.
        if (primaryFlipped && valueAutoMinimum)
        {
            GenerateAxisTicks(plotArea.GetValueAxis(), savedMaximum, savedMinimum, plotArea.GetKind(), (float)plotRect.Width, primaryFlipped, allSeries.GetAt(0), valueAutoMajor, valueAutoMinor, valueAutoMinimum);
        }
        // For line-break kinds, the renderer receives every captured auto flag so it can prepare
        // its own layout against the final rectangle.
        if (IsLineBreakKey(plotArea.GetKind()))
        {
            ChartRenderer.PrepareLayout(context, allSeries, plotRect, allSeries.GetChartType(),
                categoryAutoMinimum, categoryAutoMaximum, categoryAutoMajor, categoryAutoMinor,
                valueAutoMinimum, valueAutoMaximum, valueAutoMajor, valueAutoMinor);
        }

        // The resolved bounds become the final plot rectangle, and every axis position below is
        // interpolated inside it.
        plotArea.GetManualLayout().Resolve();
        plotRect = plotArea.GetManualLayout().ResolvedBounds;
        // valueX and valueY are positions taken from the primary value axis along the width and
        // the height. Only the primary results are kept, and they are later used to place both
        // category axes.
        float valueX = InterpolateValue(plotArea.GetValueAxis(), plotRect.X, plotRect.Width, primaryFlipped);
        plotArea.GetValueAxis().Recalculate();
        InterpolateValue(plotArea.GetSecondaryValueAxis(), plotRect.X, plotRect.Width, secondaryFlipped);
        plotArea.GetSecondaryValueAxis().Recalculate();
        float valueY = InterpolateValue(plotArea.GetValueAxis(), plotRect.Y, plotRect.Height, primaryFlipped);
        InterpolateValue(plotArea.GetSecondaryValueAxis(), plotRect.Y, plotRect.Height, secondaryFlipped);
        float categoryY = InterpolatePosition(plotArea.GetCategoryAxis(), plotRect.Y, plotRect.Height, primaryFlipped, primarySeries);
        InterpolatePosition(plotArea.GetSecondaryCategoryAxis(), plotRect.Y, plotRect.Height, secondaryFlipped, secondarySeries);
        float categoryX = 0f;
        // Scatter and bubble category axes are numeric, so their position comes from value
        // interpolation with the flipped flag inverted. Other kinds use category position
        // interpolation.
        if (primaryFirst.GetKind() == TokenKind.Bubble || primaryFirst.GetKind() == TokenKind.Scatter)
        {
            categoryX = InterpolateValue(plotArea.GetCategoryAxis(), plotRect.X, plotRect.Width, !primaryFlipped);
        }
        else
        {
            categoryX = InterpolatePosition(plotArea.GetCategoryAxis(), plotRect.X, plotRect.Width, primaryFlipped, primarySeries);
        }
        if (secondaryFirst.GetKind() == TokenKind.Bubble || secondaryFirst.GetKind() == TokenKind.Scatter)
        {
            InterpolateValue(plotArea.GetSecondaryCategoryAxis(), plotRect.X, plotRect.Width, !secondaryFlipped);
        }
        else
        {
            InterpolatePosition(plotArea.GetSecondaryCategoryAxis(), plotRect.X, plotRect.Width, secondaryFlipped, secondarySeries);
        }

        // A flipped category axis is a vertical line at valueX. When reversed it runs top to
        // bottom; otherwise bottom to top.
        if (primaryFlipped)
        {
            PointF top = new PointF(valueX, plotRect.Y);
            PointF bottom = new PointF(valueX, plotRect.Bottom);
            if (plotArea.GetCategoryAxis().IsReversed())
            {
                plotArea.GetCategoryAxis().SetStartPoint(top);
                plotArea.GetCategoryAxis().SetEndPoint(bottom);
            }
            else
            {
                plotArea.GetCategoryAxis().SetStartPoint(bottom);
                plotArea.GetCategoryAxis().SetEndPoint(top);
            }
        }
        else
        {
            // A non-flipped category axis is a horizontal line at valueY. When reversed it runs
            // right to left; otherwise left to right.
            PointF left = new PointF(plotRect.X, valueY);
            PointF right = new PointF(plotRect.Right, valueY);
            if (plotArea.GetCategoryAxis().IsReversed())
            {
                plotArea.GetCategoryAxis().SetStartPoint(right);
                plotArea.GetCategoryAxis().SetEndPoint(left);
            }
            else
            {
                plotArea.GetCategoryAxis().SetStartPoint(left);
                plotArea.GetCategoryAxis().SetEndPoint(right);
            }
        }

        // The secondary category axis is placed with the same rule, at the crossing position taken
        // from the primary value axis.
        if (secondaryFlipped)
        {
            PointF top = new PointF(valueX, plotRect.Y);
            PointF bottom = new PointF(valueX, plotRect.Bottom);
            if (plotArea.GetSecondaryCategoryAxis().IsReversed())
            {
                plotArea.GetSecondaryCategoryAxis().SetStartPoint(top);
                plotArea.GetSecondaryCategoryAxis().SetEndPoint(bottom);
            }
            else
            {
                plotArea.GetSecondaryCategoryAxis().SetStartPoint(bottom);
                plotArea.GetSecondaryCategoryAxis().SetEndPoint(top);
            }
        }
        else
        {
            PointF left = new PointF(plotRect.X, valueY);
            PointF right = new PointF(plotRect.Right, valueY);
            if (plotArea.GetSecondaryCategoryAxis().IsReversed())
            {
                plotArea.GetSecondaryCategoryAxis().SetStartPoint(right);
                plotArea.GetSecondaryCategoryAxis().SetEndPoint(left);
            }
            else
            {
                plotArea.GetSecondaryCategoryAxis().SetStartPoint(left);
                plotArea.GetSecondaryCategoryAxis().SetEndPoint(right);
            }
        }

        // A flipped value axis is horizontal at categoryY, and a non-flipped one is vertical at
        // categoryX. Reversal swaps the start and end points.
        if (primaryFlipped)
        {
            PointF left = new PointF(plotRect.X, categoryY);
            PointF right = new PointF(plotRect.Right, categoryY);
            if (plotArea.GetValueAxis().IsReversed())
            {
                plotArea.GetValueAxis().SetStartPoint(right);
                plotArea.GetValueAxis().SetEndPoint(left);
            }
            else
            {
                plotArea.GetValueAxis().SetStartPoint(left);
                plotArea.GetValueAxis().SetEndPoint(right);
            }
        }
        else
        {
            PointF top = new PointF(categoryX, plotRect.Y);
            PointF bottom = new PointF(categoryX, plotRect.Bottom);
            if (plotArea.GetValueAxis().IsReversed())
            {
                plotArea.GetValueAxis().SetStartPoint(top);
                plotArea.GetValueAxis().SetEndPoint(bottom);
            }
            else
            {
                plotArea.GetValueAxis().SetStartPoint(bottom);
                plotArea.GetValueAxis().SetEndPoint(top);
            }
        }

        // The secondary value axis reuses the primary category crossing positions, with its own
        // flipped flag and reversal.
        if (secondaryFlipped)
        {
            PointF left = new PointF(plotRect.X, categoryY);
            PointF right = new PointF(plotRect.Right, categoryY);
            if (plotArea.GetSecondaryValueAxis().IsReversed())
            {
                plotArea.GetSecondaryValueAxis().SetStartPoint(right);
                plotArea.GetSecondaryValueAxis().SetEndPoint(left);
            }
            else
            {
                plotArea.GetSecondaryValueAxis().SetStartPoint(left);
                plotArea.GetSecondaryValueAxis().SetEndPoint(right);
            }
        }
        else
        {
            PointF top = new PointF(categoryX, plotRect.Y);
            PointF bottom = new PointF(categoryX, plotRect.Bottom);
            if (plotArea.GetSecondaryValueAxis().IsReversed())
            {
                plotArea.GetSecondaryValueAxis().SetStartPoint(top);
                plotArea.GetSecondaryValueAxis().SetEndPoint(bottom);
            }
            else
            {
                plotArea.GetSecondaryValueAxis().SetStartPoint(bottom);
                plotArea.GetSecondaryValueAxis().SetEndPoint(top);
            }
        }

        // Final layouts are applied before IsLaidOut is set, so the flag is only set once every
        // step has completed.
        ApplyAllLayouts(plotArea);
        plotArea.IsLaidOut = true;
    }
}
