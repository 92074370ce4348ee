/*
 * Renders one chart page by splitting series into primary and secondary axis groups, working out
 * where each axis sits inside the plot area, and then drawing every chart part in a fixed
 * sequence. For each group, the first item decides the orientation and which axis and label
 * routines run for that group. Series shapes are first collected into column, line, bar and point
 * lists in draw order, and are painted only after error bars have been drawn and labels laid out.
 * The text rendering hint is captured at the start, switched to anti-aliasing around the data
 * table and legend, and restored after anti-aliased sections.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal partial class AxisScaleCalculator
{
    /// <summary>
    /// Draws the whole chart into its context. It arranges the chart only when it is not yet
    /// arranged, and it returns without drawing when there are no series or the largest child count
    /// is zero.
    /// </summary>
    internal static void RenderPage(ChartSeries chart)
    {
        if (!chart.Arranged)
        {
            Arrange(chart);
        }

        // The hint is read before any drawing, so every later restore goes back to the caller's
        // setting rather than to AntiAlias.
        TextRenderingHint originalHint = chart.GetContext().GetTextRenderingHint();
        ObjectLayout.Prepare(chart);
        RenderContext context = chart.GetContext();
        ItemList items = chart.GetSeriesItems();
        // Both early exits come after ObjectLayout.Prepare has run, so preparation happens even
        // for an empty chart.
        if (chart.GetSeriesItems().Count == 0)
        {
            return;
        }
        if (LargestChildCount((IList)chart.GetSeriesItems().GetCounts()) == 0)
        {
            return;
        }

        // Any axis group other than Primary is treated as secondary, so the two lists together
        // hold every series exactly once.
        ItemList primaryItems = new ItemList(chart);
        ItemList secondaryItems = new ItemList(chart);
        foreach (CellItem item in items)
        {
            if (item.GetAxisGroup() == Orientation2.Primary)
            {
                primaryItems.Add(item);
            }
            else
            {
                secondaryItems.Add(item);
            }
        }

        // When a group is empty, a new Column-kind item with no data is used in its place, so
        // later kind and IsRadial checks still have an object to query. With no secondary series,
        // the secondary side therefore behaves as an ordinary column group.
        CellItem primaryFirst = primaryItems.Count > 0 ? primaryItems.GetItem(0) : new CellItem(chart, null, CellKind4.Column);
        CellItem secondaryFirst = new CellItem(chart, null, CellKind4.Column);
        if (secondaryItems.Count > 0)
        {
            secondaryFirst = (CellItem)secondaryItems.GetEntry(0);
        }

        // Orientation is decided per group by the first item's kind alone, so the other series in
        // that group follow it.
        bool primaryHorizontal = IsSpacerKind(primaryFirst.GetKind());
        bool secondaryHorizontal = IsSpacerKind(secondaryFirst.GetKind());
        int primaryCount = LargestChildCount((IList)primaryItems.GetCounts());
        int secondaryCount = LargestChildCount((IList)secondaryItems.GetCounts());
        bool collapsed = chart.GetPlotArea().IsCollapsed();

        // Pie3D and PieOfPie base kinds keep the plot area's default layout, while all other kinds
        // are fitted to the context. This must run before plotBounds is read below.
        if (primaryFirst.GetBaseKind() == CellKind4.Pie3D || primaryFirst.GetBaseKind() == CellKind4.PieOfPie)
        {
            chart.GetPlotArea().ApplyDefaultLayout();
        }
        else
        {
            PageFrame.Fit(context, chart.GetPlotArea());
        }

        Rectangle plotBounds = chart.GetPlotArea().Bounds;
        // Each value axis gets a crossing position along X, used later as the horizontal offset
        // for bars, and along Y, used as the vertical offset for columns, lines and areas.
        float primaryValueX = InterpolateValue(chart.GetPrimaryValueAxis(), plotBounds.X, plotBounds.Width, primaryHorizontal);
        double primaryOrigin = chart.GetPrimaryValueAxis().GetOrigin();
        float secondaryValueX = InterpolateValue(chart.GetSecondaryValueAxis(), plotBounds.X, plotBounds.Width, secondaryHorizontal);
        double secondaryOrigin = chart.GetSecondaryValueAxis().GetOrigin();
        float primaryValueY = InterpolateValue(chart.GetPrimaryValueAxis(), plotBounds.Y, plotBounds.Height, primaryHorizontal);
        float secondaryValueY = InterpolateValue(chart.GetSecondaryValueAxis(), plotBounds.Y, plotBounds.Height, secondaryHorizontal);
        float primaryCategoryY = InterpolateFromList(chart.GetPrimaryCategoryAxis(), plotBounds.Y, plotBounds.Height, primaryHorizontal, primaryItems);
        float secondaryCategoryY = InterpolateFromList(chart.GetSecondaryCategoryAxis(), plotBounds.Y, plotBounds.Height, secondaryHorizontal, secondaryItems);

        float primaryCategoryX;
        // For Scatter and Bubble, the category axis is interpolated like a value axis with the
        // orientation flag negated. Other kinds interpolate from the group's item list.
        if (primaryFirst.GetKind() == CellKind4.Scatter || primaryFirst.GetKind() == CellKind4.Bubble)
        {
            primaryCategoryX = InterpolateValue(chart.GetPrimaryCategoryAxis(), plotBounds.X, plotBounds.Width, !primaryHorizontal);
        }
        else
        {
            primaryCategoryX = InterpolateFromList(chart.GetPrimaryCategoryAxis(), plotBounds.X, plotBounds.Width, primaryHorizontal, primaryItems);
        }

        float secondaryCategoryX;
        if (secondaryFirst.GetKind() == CellKind4.Scatter || secondaryFirst.GetKind() == CellKind4.Bubble)
        {
            secondaryCategoryX = InterpolateValue(chart.GetSecondaryCategoryAxis(), plotBounds.X, plotBounds.Width, !secondaryHorizontal);
        }
        else
        {
            secondaryCategoryX = InterpolateFromList(chart.GetSecondaryCategoryAxis(), plotBounds.X, plotBounds.Width, secondaryHorizontal, secondaryItems);
        }

        // Axis frames are drawn before any series shapes. A radial first item gets the polar
        // drawing with the group's count, and otherwise the category axis is drawn first, then the
        // value axis.
        if (primaryFirst.IsRadial())
        {
            LabelRenderer.DrawPolarSeries(context, chart.GetPrimaryValueAxis(), plotBounds, primaryCount);
        }
        else
        {
            LabelRenderer.DrawTableBorders(context, chart.GetPrimaryCategoryAxis(), plotBounds, primaryHorizontal, primaryFirst);
            LabelRenderer.DrawTableBorders(context, chart.GetPrimaryValueAxis(), plotBounds, primaryHorizontal, primaryFirst);
        }

        if (secondaryFirst.IsRadial())
        {
            LabelRenderer.DrawPolarSeries(context, chart.GetSecondaryValueAxis(), plotBounds, secondaryCount);
        }
        else
        {
            LabelRenderer.DrawTableBorders(context, chart.GetSecondaryCategoryAxis(), plotBounds, secondaryHorizontal, secondaryFirst);
            LabelRenderer.DrawTableBorders(context, chart.GetSecondaryValueAxis(), plotBounds, secondaryHorizontal, secondaryFirst);
        }

        // Every series label, point label and segment label is given the plot-area size as its
        // available space before any label is laid out or drawn.
        for (int index = 0; index < items.Count; index++)
        {
            AxisItem seriesLabel = items.GetItem(index).GetLabel();
            seriesLabel.GetFrame().SetAvailableWidth(chart.GetPlotArea().Bounds.Width);
            seriesLabel.GetFrame().SetAvailableHeight(chart.GetPlotArea().Bounds.Height);

            for (int point = 0; point < items.GetEntry(index).GetPoints().Count; point++)
            {
                AxisItem pointLabel = items.GetItem(index).GetPoints().GetPoint(point).GetLabel();
                pointLabel.GetFrame().SetAvailableWidth(chart.GetPlotArea().Bounds.Width);
                pointLabel.GetFrame().SetAvailableHeight(chart.GetPlotArea().Bounds.Height);
            }

            for (int segment = 0; segment < items.GetItem(index).GetSegments().Count; segment++)
            {
                ChildSegment childSegment = items.GetItem(index).GetSegments().GetSegment(segment);
                childSegment.GetLabel().GetFrame().SetAvailableWidth(chart.GetPlotArea().Bounds.Width);
                childSegment.GetLabel().GetFrame().SetAvailableHeight(chart.GetPlotArea().Bounds.Height);
            }
        }

        // These values are reassigned on each pass through the loops below and carry one item's
        // axis settings at a time.
        int axisCount = 0;
        float horizontalOffset = 0f;
        float verticalOffset = 0f;
        double origin = 0d;
        IList drawOrder = items.GetDrawOrder();
        ArrayList columnEntries = new ArrayList();
        ArrayList lineEntries = new ArrayList();
        ArrayList barEntries = new ArrayList();
        ArrayList pointEntries = new ArrayList();
        bool pieArranged = false;

        // The layout pass is skipped entirely when the plot area is collapsed. Error bars, label
        // layout and the paint calls still run, but with empty entry lists.
        for (int index = 0; index < drawOrder.Count && !collapsed; index++)
        {
            CellItem item = (CellItem)drawOrder[index];
            if (item.GetAxisGroup() == Orientation2.Primary)
            {
                axisCount = primaryCount;
                horizontalOffset = primaryValueX;
                origin = primaryOrigin;
                verticalOffset = primaryValueY;
            }
            else
            {
                axisCount = secondaryCount;
                horizontalOffset = secondaryValueX;
                origin = secondaryOrigin;
                verticalOffset = secondaryValueY;
            }

            // The active-axis override replaces the offsets and origin but keeps the group's
            // axisCount. It compares by reference, so any active axis other than the primary value
            // axis selects the secondary values.
            if (chart.UseActiveAxis)
            {
                if (object.ReferenceEquals(chart.GetPrimaryValueAxis(), chart.ActiveValueAxis))
                {
                    horizontalOffset = primaryValueX;
                    origin = primaryOrigin;
                    verticalOffset = primaryValueY;
                }
                else
                {
                    horizontalOffset = secondaryValueX;
                    origin = secondaryOrigin;
                    verticalOffset = secondaryValueY;
                }
            }

            // The first matching kind wins, so the order of these branches matters. Columns go to
            // columnEntries and bars to barEntries. Lines, bubbles, areas and scatter all share
            // lineEntries, and radial items go to pointEntries.
            if (item.HasKind(new CellKind4[] { CellKind4.Column }))
            {
                columnEntries.AddRange(ChartRenderer.Layout(context, item, plotBounds, verticalOffset, origin, axisCount));
            }
            else if (item.HasKind(new CellKind4[] { CellKind4.ColumnStacked }))
            {
                columnEntries.AddRange(ChartRenderer.Layout(context, item, plotBounds, axisCount));
            }
            else if (item.HasKind(new CellKind4[] { CellKind4.Column100 }))
            {
                columnEntries.AddRange(ChartRenderer.LayoutStacked(context, item, plotBounds, axisCount));
            }
            else if (item.HasKind(new CellKind4[] { CellKind4.Line, CellKind4.LineMarkers }))
            {
                lineEntries.AddRange(ChartRenderer.LayoutStacked(context, item, plotBounds, verticalOffset, origin, axisCount));
            }
            else if (item.HasKind(new CellKind4[] { CellKind4.LineStacked, CellKind4.LineMarkersStacked }))
            {
                lineEntries.AddRange(ChartRenderer.Layout(context, item, plotBounds, verticalOffset, axisCount));
            }
            else if (item.HasKind(new CellKind4[] { CellKind4.Line100, CellKind4.LineMarkers100 }))
            {
                lineEntries.AddRange(ChartRenderer.LayoutStacked(context, item, plotBounds, verticalOffset, axisCount));
            }
            else if (item.HasKind(new CellKind4[] { CellKind4.Bar }))
            {
                barEntries.AddRange(SpanBuilder.Build(context, chart, item, plotBounds, horizontalOffset, origin, axisCount));
            }
            else if (item.HasKind(new CellKind4[] { CellKind4.BarStacked }))
            {
                barEntries.AddRange(SpanBuilder.BuildStacked(context, chart, item, plotBounds, axisCount));
            }
            else if (item.HasKind(new CellKind4[] { CellKind4.Bar100 }))
            {
                barEntries.AddRange(SpanBuilder.Build(context, chart, item, plotBounds, axisCount));
            }
            else if (item.MatchesKind(new CellKind4[] { CellKind4.Bubble }))
            {
                lineEntries.AddRange(ChartLayoutBuilder2.BuildPlotEntries(context, item, plotBounds, verticalOffset, origin, axisCount));
            }
            else if (item.HasKind(new CellKind4[] { CellKind4.Area }))
            {
                lineEntries.AddRange(BoundsCalculator.Build(context, chart, item, plotBounds, verticalOffset, origin, axisCount));
            }
            else if (item.HasKind(new CellKind4[] { CellKind4.AreaStacked }))
            {
                lineEntries.AddRange(BoundsCalculator.BuildStacked(context, chart, item, plotBounds, verticalOffset, axisCount));
            }
            else if (item.HasKind(new CellKind4[] { CellKind4.Area100 }))
            {
                lineEntries.AddRange(BoundsCalculator.Build(context, chart, item, plotBounds, verticalOffset, axisCount));
            }
            else if (item.MatchesKind(new CellKind4[] { CellKind4.Pie3D, CellKind4.Pie }) && !pieArranged)
            {
                LayoutHelper.Arrange(context, plotBounds, item);
                pieArranged = true;
            }
            else if (item.IsRadial())
            {
                pointEntries.AddRange(RadialLayout.LayoutPoints(context, item, plotBounds, axisCount));
            }
            else if (item.HasKind(new CellKind4[] { CellKind4.Scatter, CellKind4.ScatterLines }))
            {
                lineEntries.AddRange(ExpressionBuilder.Build(context, item, plotBounds, verticalOffset, origin, axisCount));
            }
        }

        // X error bars are drawn before Y error bars for every item, even when the plot area is
        // collapsed, and always before the collected series entries are painted.
        for (int index = 0; index < drawOrder.Count; index++)
        {
            CellItem item = (CellItem)drawOrder[index];
            MathHelper3.DrawBars(context, item.GetXErrorBars(), item.GetKind(), plotBounds);
            MathHelper3.DrawBars(context, item.GetYErrorBars(), item.GetKind(), plotBounds);
        }

        // Data labels are laid out only for items that have segments. Unlike the layout pass, the
        // active-axis override is not applied here, so each item uses its own group's offsets.
        for (int index = 0; index < drawOrder.Count; index++)
        {
            CellItem item = (CellItem)drawOrder[index];
            if (item.GetAxisGroup() == Orientation2.Primary)
            {
                horizontalOffset = primaryValueX;
                origin = primaryOrigin;
                verticalOffset = primaryValueY;
            }
            else
            {
                horizontalOffset = secondaryValueX;
                origin = secondaryOrigin;
                verticalOffset = secondaryValueY;
            }

            // Bar kinds place their labels along the horizontal value offset, and every other kind
            // uses the vertical one.
            if (item.GetSegments().Count > 0)
            {
                if (item.GetKind() == CellKind4.Bar || item.GetKind() == CellKind4.BarStacked || item.GetKind() == CellKind4.Bar100)
                {
                    ObjectLayout.LayoutLabels(context, item, plotBounds, horizontalOffset, origin);
                }
                else
                {
                    ObjectLayout.LayoutLabelsVertical(context, item, plotBounds, verticalOffset, origin);
                }
            }
        }

        // Painting order is columns, then the shared line list, then bars, then radial points, so
        // later lists are drawn over earlier ones.
        ChartRenderer.DrawColumnEntries(context, chart, columnEntries);
        ChartRenderer.Layout(context, chart, lineEntries);
        SpanBuilder.Build(context, chart, plotBounds, barEntries);
        RadialLayout.DrawPoints(context, chart, pointEntries);

        if (chart.GetTitle().IsVisible())
        {
            ShapeRenderer.DrawTitle(chart, chart.GetTitle());
        }

        // The hint is restored to the caller's value, which is only needed when the chart area
        // uses anti-aliased text.
        if (chart.GetChartArea().GetTextFormat().UsesAntiAliasing())
        {
            chart.GetContext().SetTextRenderingHint(originalHint);
        }

        // For category-axis labels, a radial group always gets radial labels whatever the axis
        // visibility. Otherwise labels are drawn only for a visible axis: horizontal uses the
        // value-axis X position, stacked uses RenderAxisLabels, and the rest use PaintRowCells.
        // Each call receives whether the matching value axis is reversed.
        if (primaryFirst.IsRadial())
        {
            LabelRenderer.RenderRadialLabels(context, primaryItems, chart.GetPrimaryCategoryAxis(), plotBounds);
        }
        else if (chart.GetPrimaryCategoryAxis().IsVisible())
        {
            if (primaryHorizontal)
            {
                LabelRenderer.DrawTreeLevel(context, chart.GetPrimaryCategoryAxis(), chart.GetPrimaryValueAxis().IsReversed(), primaryValueX, plotBounds, primaryCount);
            }
            else if (primaryFirst.IsStacked())
            {
                LabelRenderer.RenderAxisLabels(context, chart.GetPrimaryCategoryAxis(), chart.GetPrimaryValueAxis().IsReversed(), primaryValueY, plotBounds, primaryFirst);
            }
            else
            {
                LabelRenderer.PaintRowCells(context, chart.GetPrimaryCategoryAxis(), chart.GetPrimaryValueAxis().IsReversed(), primaryValueY, plotBounds, primaryCount, primaryHorizontal);
            }
        }

        if (secondaryFirst.IsRadial())
        {
            LabelRenderer.RenderRadialLabels(context, secondaryItems, chart.GetSecondaryCategoryAxis(), plotBounds);
        }
        else if (chart.GetSecondaryCategoryAxis().IsVisible())
        {
            if (secondaryHorizontal)
            {
                LabelRenderer.DrawTreeLevel(context, chart.GetSecondaryCategoryAxis(), chart.GetSecondaryValueAxis().IsReversed(), secondaryValueX, plotBounds, secondaryCount);
            }
            else if (secondaryFirst.IsStacked())
            {
                LabelRenderer.RenderAxisLabels(context, chart.GetSecondaryCategoryAxis(), chart.GetSecondaryValueAxis().IsReversed(), secondaryValueY, plotBounds, secondaryFirst);
            }
            else
            {
                LabelRenderer.PaintRowCells(context, chart.GetSecondaryCategoryAxis(), chart.GetSecondaryValueAxis().IsReversed(), secondaryValueY, plotBounds, secondaryCount, secondaryHorizontal);
            }
        }

        // For value-axis labels, the horizontal check comes before the radial one, and each call
        // is passed the category axis position and reversed flag.
        if (chart.GetPrimaryValueAxis().IsVisible())
        {
            if (primaryHorizontal)
            {
                LabelRenderer.RenderRegion(context, chart.GetPrimaryValueAxis(), chart.GetPrimaryCategoryAxis().IsReversed(), primaryCategoryY, plotBounds, primaryFirst);
            }
            else if (primaryFirst.IsRadial())
            {
                LabelRenderer.DrawRadialSeries(context, primaryItems, chart.GetPrimaryValueAxis(), plotBounds);
            }
            else
            {
                LabelRenderer.DrawCartesianSeries(context, chart.GetPrimaryValueAxis(), chart.GetPrimaryCategoryAxis().IsReversed(), primaryCategoryX, plotBounds, primaryFirst);
            }
        }

        if (chart.GetSecondaryValueAxis().IsVisible())
        {
            if (secondaryHorizontal)
            {
                LabelRenderer.RenderRegion(context, chart.GetSecondaryValueAxis(), chart.GetSecondaryCategoryAxis().IsReversed(), secondaryCategoryY, plotBounds, secondaryFirst);
            }
            else if (secondaryFirst.IsRadial())
            {
                LabelRenderer.DrawRadialSeries(context, secondaryItems, chart.GetSecondaryValueAxis(), plotBounds);
            }
            else
            {
                LabelRenderer.DrawCartesianSeries(context, chart.GetSecondaryValueAxis(), chart.GetSecondaryCategoryAxis().IsReversed(), secondaryCategoryX, plotBounds, secondaryFirst);
            }
        }

        // This is the same restore as earlier, repeated after the axis labels have been drawn.
        if (chart.GetChartArea().GetTextFormat().UsesAntiAliasing())
        {
            chart.GetContext().SetTextRenderingHint(originalHint);
        }

        // Overlays are drawn for every item after the axes, so they appear above the axis labels.
        for (int index = 0; index < drawOrder.Count; index++)
        {
            CellItem item = (CellItem)drawOrder[index];
            ObjectLayout.DrawOverlay(context, item);
        }

        // Each visible axis title gets the plot-area size as its available space before it is
        // drawn.
        if (chart.GetPrimaryCategoryAxis().GetTitle().IsVisible())
        {
            chart.GetPrimaryCategoryAxis().GetTitle().GetFrame().SetAvailableHeight(chart.GetPlotArea().Bounds.Height);
            chart.GetPrimaryCategoryAxis().GetTitle().GetFrame().SetAvailableWidth(chart.GetPlotArea().Bounds.Width);
            ShapeRenderer.DrawTitle(chart, chart.GetPrimaryCategoryAxis().GetTitle());
        }

        if (chart.GetPrimaryValueAxis().GetTitle().IsVisible())
        {
            chart.GetPrimaryValueAxis().GetTitle().GetFrame().SetAvailableHeight(chart.GetPlotArea().Bounds.Height);
            chart.GetPrimaryValueAxis().GetTitle().GetFrame().SetAvailableWidth(chart.GetPlotArea().Bounds.Width);
            ShapeRenderer.DrawTitle(chart, chart.GetPrimaryValueAxis().GetTitle());
        }

        // Secondary axis titles are drawn only when at least one series belongs to the secondary
        // group, even if the title is set visible.
        if (chart.GetSecondaryCategoryAxis().GetTitle().IsVisible() && secondaryItems.Count > 0)
        {
            chart.GetSecondaryCategoryAxis().GetTitle().GetFrame().SetAvailableHeight(chart.GetPlotArea().Bounds.Height);
            chart.GetSecondaryCategoryAxis().GetTitle().GetFrame().SetAvailableWidth(chart.GetPlotArea().Bounds.Width);
            ShapeRenderer.DrawTitle(chart, chart.GetSecondaryCategoryAxis().GetTitle());
        }

        if (chart.GetSecondaryValueAxis().GetTitle().IsVisible() && secondaryItems.Count > 0)
        {
            chart.GetSecondaryValueAxis().GetTitle().GetFrame().SetAvailableHeight(chart.GetPlotArea().Bounds.Height);
            chart.GetSecondaryValueAxis().GetTitle().GetFrame().SetAvailableWidth(chart.GetPlotArea().Bounds.Width);
            ShapeRenderer.DrawTitle(chart, chart.GetSecondaryValueAxis().GetTitle());
        }

        // Around the data table, anti-aliasing is switched on only when the chart area asks for
        // it, and the caller's hint is restored straight after the table is drawn.
        if (chart.HasDataTable())
        {
            if (chart.GetChartArea().GetTextFormat().UsesAntiAliasing())
            {
                chart.GetContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);
            }

            // In both branches the table is aligned horizontally with the plot area. Only the
            // second branch also moves the table's top to the plot area's bottom edge, while the
            // first leaves Y unchanged.
            bool autoLayout = CanSkipEntry(chart.GetPrimaryCategoryAxis()) || HasMatchingItems(chart.GetCategoryValues());
            if (autoLayout)
            {
                chart.GetDataTable().Bounds.X = chart.GetPlotArea().Bounds.X;
                chart.GetDataTable().Bounds.Width = chart.GetPlotArea().Bounds.Width;
            }
            else
            {
                chart.GetDataTable().Bounds.X = chart.GetPlotArea().Bounds.X;
                chart.GetDataTable().Bounds.Y = chart.GetPlotArea().Bounds.Bottom;
                chart.GetDataTable().Bounds.Width = chart.GetPlotArea().Bounds.Width;
            }

            MarginCalculator.DrawTable(context, chart.GetDataTable(), primaryHorizontal);

            if (chart.GetChartArea().GetTextFormat().UsesAntiAliasing())
            {
                chart.GetContext().SetTextRenderingHint(originalHint);
            }
        }

        // ShowAllEntries is read before the HasLegend check, and the method ends here when there
        // is no legend.
        bool showAllEntries = chart.GetLegend().ShowAllEntries;
        if (!chart.HasLegend())
        {
            return;
        }

        // Anti-aliasing is used for the legend only when both the chart area and the legend area
        // ask for it, and the same condition controls the final restore.
        if (chart.GetChartArea().GetTextFormat().UsesAntiAliasing() && chart.GetLegend().GetArea().GetTextFormat().UsesAntiAliasing())
        {
            chart.GetContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);
        }

        // A chart with no secondary series whose first kind is Pie3D or Pie, or whose legend shows
        // all entries, lists the entries of one series. All other charts get the standard legend
        // for the primary orientation.
        if (secondaryItems.Count == 0 && (primaryFirst.GetKind() == CellKind4.Pie3D || primaryFirst.GetKind() == CellKind4.Pie || showAllEntries))
        {
            CellItem widest = primaryFirst;
            // For Pie and PieExploded base kinds, series from index 1 onward replace the chosen
            // one only when they have strictly more points, and series with null point lists are
            // skipped. For example, if primaryFirst has 3 points and series 1 and 2 have 5 each,
            // series 1 is chosen.
            if (primaryFirst.GetBaseKind() == CellKind4.Pie || primaryFirst.GetBaseKind() == CellKind4.PieExploded)
            {
                for (int index = 1; index < chart.GetSeriesItems().Count; index++)
                {
                    if (chart.GetSeriesItems().GetEntry(index).GetPoints() != null
                        && widest.GetPoints() != null
                        && chart.GetSeriesItems().GetEntry(index).GetPoints().Count > widest.GetPoints().Count)
                    {
                        widest = chart.GetSeriesItems().GetItem(index);
                    }
                }
            }
            BorderPainter.DrawLegendEntries(context, chart.GetLegend(), widest);
        }
        else
        {
            BorderPainter.DrawLegend(context, chart.GetLegend(), primaryHorizontal, primaryFirst);
        }

        // The caller's hint is restored only when the anti-aliasing switch above was made, so the
        // method ends with the hint it started with.
        if (chart.GetChartArea().GetTextFormat().UsesAntiAliasing() && chart.GetLegend().GetArea().GetTextFormat().UsesAntiAliasing())
        {
            chart.GetContext().SetTextRenderingHint(originalHint);
        }
    }
}
