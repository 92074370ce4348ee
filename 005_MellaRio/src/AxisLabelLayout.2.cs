/*
 * Paints a whole chart from its model in one fixed order: series, gridlines or radar polygons,
 * per-series label layouts, guides, series points and line labels, the collected labels, the chart
 * title, axis labels, per-series frames, axis titles, the data table, the walls frame and finally
 * the chart area border. Series are split into a primary and a secondary axis group, and the first
 * series of each group picks the kind-specific paths for that group's axes. Axis positions are
 * computed once from the plot bounds after the plot area is measured and arranged, and every later
 * pass reuses them. The text rendering hint read at the start is put back after each anti-aliased
 * section.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal partial struct AxisLabelLayout
{
    internal static void PaintElements(ChartModel model)
    {
        // An already arranged model is painted with its existing arrangement; otherwise
        // ArrangeLayout is called before anything is drawn.
        if (!model.IsArranged)
        {
            ArrangeLayout(model);
        }

        // Captured before any drawing changes the hint, so every anti-aliased section below
        // restores the caller's setting rather than a value left behind by an earlier section.
        TextRenderingHint originalHint = model.GetRenderContext().GetTextRenderingHint();
        // Series rendering comes before the empty checks, so it runs even for a model with no
        // series or only empty groups.
        ChartRenderer3.RenderSeries(model);
        RenderContext2 context = model.GetRenderContext();
        SeriesCollection2 allSeries = model.GetSeries();
        // Both early exits skip the grids, labels, titles, data table, walls frame and chart area
        // border.
        if (allSeries.Count == 0)
        {
            return;
        }
        // Checked over all groups together; the group sizes used later come from the primary and
        // secondary collections separately.
        if (LargestGroupSize(allSeries.GetGroups()) == 0)
        {
            return;
        }

        SeriesCollection2 primarySeries = new SeriesCollection2(model);
        SeriesCollection2 secondarySeries = new SeriesCollection2(model);
        // Any axis group other than Primary lands in the secondary collection, so each series goes
        // into exactly one of the two.
        foreach (DataSeries series in allSeries)
        {
            if (series.GetAxisGroup() == LegendPosition.Primary)
            {
                primarySeries.Add(series);
            }
            else
            {
                secondarySeries.Add(series);
            }
        }

        // When every series is secondary, primaryFirst is the first series overall, so the
        // primary-axis decisions below follow a secondary series' kind.
        DataSeries primaryFirst = primarySeries.Count > 0 ? primarySeries.Get(0) : allSeries.Get(0);
        // With no secondary series this fresh Column-kind series is kept, so the secondary
        // branches below take their Column paths, for example DrawGrid rather than a radar
        // polygon.
        DataSeries secondaryFirst = new DataSeries(model, null, TokenKind.Column);
        if (secondarySeries.Count > 0)
        {
            secondaryFirst = (DataSeries)(object)secondarySeries.GetAt(0);
        }

        // Text-ness is decided from the first series of each group only; other series in a group
        // with a different kind follow that first series.
        bool primaryIsText = IsStringType(primaryFirst.GetKind());
        bool secondaryIsText = IsStringType(secondaryFirst.GetKind());
        int primaryGroupSize = LargestGroupSize(primarySeries.GetGroups());
        int secondaryGroupSize = LargestGroupSize(secondarySeries.GetGroups());
        // Collapse state is read before Measure and Arrange. When it is true, the
        // layout-collection loop runs no iterations and the collected label lists stay empty, but
        // guides, points and axis labels are still drawn.
        bool collapsed = model.GetPlotArea().IsCollapsed();
        // Bounds is read after Measure and Arrange, so every position below uses the rectangle
        // those calls leave.
        model.GetPlotArea().Measure();
        model.GetPlotArea().Arrange();
        Rectangle plotBounds = model.GetPlotArea().Bounds;
        // Each axis is interpolated along both plot dimensions. Category positions get only the
        // group's text flag, while value positions also pass the group's series collection.
        float primaryCategoryX = InterpolateValue(model.GetPrimaryCategoryAxis(), plotBounds.X, plotBounds.Width, primaryIsText);
        double primaryCross = model.GetPrimaryCategoryAxis().GetCrossesAt();
        float secondaryCategoryX = InterpolateValue(model.GetSecondaryCategoryAxis(), plotBounds.X, plotBounds.Width, secondaryIsText);
        double secondaryCross = model.GetSecondaryCategoryAxis().GetCrossesAt();
        float primaryCategoryY = InterpolateValue(model.GetPrimaryCategoryAxis(), plotBounds.Y, plotBounds.Height, primaryIsText);
        float secondaryCategoryY = InterpolateValue(model.GetSecondaryCategoryAxis(), plotBounds.Y, plotBounds.Height, secondaryIsText);
        float primaryValueY = InterpolateValue(model.GetPrimaryValueAxis(), plotBounds.Y, plotBounds.Height, primaryIsText, primarySeries);
        float secondaryValueY = InterpolateValue(model.GetSecondaryValueAxis(), plotBounds.Y, plotBounds.Height, secondaryIsText, secondarySeries);
        float primaryValueX;
        float secondaryValueX;

        // For a bubble or scatter first series, the value-axis X is interpolated with the text
        // flag inverted and without the series collection.
        if (primaryFirst.GetKind() == TokenKind.Bubble || primaryFirst.GetKind() == TokenKind.Scatter)
        {
            primaryValueX = InterpolateValue(model.GetPrimaryValueAxis(), plotBounds.X, plotBounds.Width, !primaryIsText);
        }
        else
        {
            primaryValueX = InterpolateValue(model.GetPrimaryValueAxis(), plotBounds.X, plotBounds.Width, primaryIsText, primarySeries);
        }

        if (secondaryFirst.GetKind() == TokenKind.Bubble || secondaryFirst.GetKind() == TokenKind.Scatter)
        {
            secondaryValueX = InterpolateValue(model.GetSecondaryValueAxis(), plotBounds.X, plotBounds.Width, !secondaryIsText);
        }
        else
        {
            secondaryValueX = InterpolateValue(model.GetSecondaryValueAxis(), plotBounds.X, plotBounds.Width, secondaryIsText, secondarySeries);
            // When the secondary category labels use the same label position as the primary ones,
            // and that position is not 3, secondaryValueX moves left by one primary category cell
            // width; e.g., a measured width of 40 takes 500 to 460.
            if (model.GetSecondaryCategoryAxis().LabelPosition != 3
                && model.GetSecondaryCategoryAxis().LabelPosition == model.GetPrimaryCategoryAxis().LabelPosition)
            {
                // The cell is measured with the primary category axis and the primary first
                // series, not the secondary ones.
                Size cellSize = LabelLayout2.MeasureCell(context, model.GetPrimaryCategoryAxis(), primaryFirst, primaryIsText);
                secondaryValueX -= cellSize.Width;
            }
        }

        // Radar kinds get a polygon sized by the group's largest group. Other kinds get value
        // gridlines and then category gridlines.
        if (primaryFirst.GetKind() == TokenKind.Radar || primaryFirst.GetKind() == TokenKind.FilledRadar)
        {
            LabelLayout2.DrawRadarPolygon(context, model.GetPrimaryCategoryAxis(), plotBounds, primaryGroupSize);
        }
        else
        {
            LabelLayout2.DrawGrid(context, model.GetPrimaryValueAxis(), plotBounds, primaryIsText, primaryFirst);
            LabelLayout2.DrawGrid(context, model.GetPrimaryCategoryAxis(), plotBounds, primaryIsText, primaryFirst);
        }

        if (secondaryFirst.GetKind() == TokenKind.Radar || secondaryFirst.GetKind() == TokenKind.FilledRadar)
        {
            LabelLayout2.DrawRadarPolygon(context, model.GetSecondaryCategoryAxis(), plotBounds, secondaryGroupSize);
        }
        else
        {
            LabelLayout2.DrawGrid(context, model.GetSecondaryValueAxis(), plotBounds, secondaryIsText, secondaryFirst);
            LabelLayout2.DrawGrid(context, model.GetSecondaryCategoryAxis(), plotBounds, secondaryIsText, secondaryFirst);
        }

        IList items = allSeries.GetItems();
        // Label layouts are only collected in this loop and drawn later, after the guides and
        // series points, so labels are painted after the marks they belong to.
        ArrayList columnLayouts = new ArrayList();
        ArrayList pointLayouts = new ArrayList();
        ArrayList lineLayouts = new ArrayList();
        ArrayList radialLayouts = new ArrayList();
        // Only the first pie or doughnut series draws pie labels; later ones skip that branch and
        // are tested against the remaining ones.
        bool pieDrawn = false;

        for (int index = 0; index < items.Count && !collapsed; index++)
        {
            DataSeries series = (DataSeries)items[index];
            int groupSize;
            float position;
            float offset;
            double cross;
            // Defaults come from the series' own axis group.
            if (series.GetAxisGroup() == LegendPosition.Primary)
            {
                groupSize = primaryGroupSize;
                position = primaryCategoryX;
                cross = primaryCross;
                offset = primaryCategoryY;
            }
            else
            {
                groupSize = secondaryGroupSize;
                position = secondaryCategoryX;
                cross = secondaryCross;
                offset = secondaryCategoryY;
            }

            // With a shared axis, position, cross and offset follow whichever category axis is the
            // shared one, whatever group the series is in; groupSize still follows the series' own
            // group.
            if (model.UsesSharedAxis)
            {
                if ((object)model.GetPrimaryCategoryAxis() != (object)model.SharedAxis)
                {
                    position = secondaryCategoryX;
                    cross = secondaryCross;
                    offset = secondaryCategoryY;
                }
                else
                {
                    position = primaryCategoryX;
                    cross = primaryCross;
                    offset = primaryCategoryY;
                }
            }

            // The first matching branch wins, and kinds not named in the chain add nothing to any
            // list. Column kinds go to the column list; bar, scatter, area and bubble kinds go to
            // the point list; line kinds go to the line list; radar kinds go to the radial list.
            // Line kinds take the category X position and the others take the category Y offset.
            // Stacked and percent kinds get no cross value.
            if (series.IsKindIn(new TokenKind[] { TokenKind.Column }))
            {
                columnLayouts.AddRange(ChartLayout.LayoutLabelRows(context, series, plotBounds, offset, cross, groupSize));
            }
            else if (series.IsKindIn(new TokenKind[] { TokenKind.StackedColumn }))
            {
                columnLayouts.AddRange(ChartLayout.CreateLayout(context, series, plotBounds, groupSize));
            }
            else if (series.IsKindIn(new TokenKind[] { TokenKind.PercentColumn }))
            {
                columnLayouts.AddRange(ChartLayout.LayoutBars(context, series, plotBounds, groupSize));
            }
            else if (series.IsKindIn(new TokenKind[] { TokenKind.Bar, TokenKind.Bar3D }))
            {
                pointLayouts.AddRange(ChartLayout.BuildSeriesPoints(context, series, plotBounds, offset, cross, groupSize));
            }
            else if (series.IsKindIn(new TokenKind[] { TokenKind.StackedBar, TokenKind.StackedBar3D }))
            {
                pointLayouts.AddRange(ChartLayout.BuildSeriesPoints(context, series, plotBounds, offset, groupSize));
            }
            else if (series.IsKindIn(new TokenKind[] { TokenKind.PercentBar, TokenKind.PercentBar3D }))
            {
                pointLayouts.AddRange(ChartLayout.LayoutSeries(context, series, plotBounds, offset, groupSize));
            }
            else if (series.IsKindIn(new TokenKind[] { TokenKind.Line }))
            {
                lineLayouts.AddRange(ChartLayout4.LayoutLabels(context, model, series, plotBounds, position, cross, groupSize));
            }
            else if (series.IsKindIn(new TokenKind[] { TokenKind.StackedLine }))
            {
                lineLayouts.AddRange(ChartLayout4.ComputeLayout(context, model, series, plotBounds, groupSize));
            }
            else if (series.IsKindIn(new TokenKind[] { TokenKind.PercentLine }))
            {
                lineLayouts.AddRange(ChartLayout4.LayoutRows(context, model, series, plotBounds, groupSize));
            }
            else if (series.MatchesKind(new TokenKind[] { TokenKind.Scatter }))
            {
                pointLayouts.AddRange(PointLayoutBuilder.LayoutPoints(context, series, plotBounds, offset, cross, groupSize));
            }
            else if (series.IsKindIn(new TokenKind[] { TokenKind.Area }))
            {
                pointLayouts.AddRange(BezierPatchRenderer.BuildSurfacePoints(context, model, series, plotBounds, offset, cross, groupSize));
            }
            else if (series.IsKindIn(new TokenKind[] { TokenKind.StackedArea }))
            {
                pointLayouts.AddRange(BezierPatchRenderer.BuildPointList(context, model, series, plotBounds, offset, groupSize));
            }
            else if (series.IsKindIn(new TokenKind[] { TokenKind.PercentArea }))
            {
                pointLayouts.AddRange(BezierPatchRenderer.BuildPlotPoints(context, model, series, plotBounds, offset, groupSize));
            }
            else if (series.MatchesKind(new TokenKind[] { TokenKind.Doughnut, TokenKind.Pie }) && !pieDrawn)
            {
                // Pie labels are drawn right away here rather than collected into a list.
                PieLabelLayout.DrawPieLabels(context, plotBounds, series);
                pieDrawn = true;
            }
            else if (series.MatchesKind(new TokenKind[] { TokenKind.Radar, TokenKind.FilledRadar }))
            {
                radialLayouts.AddRange(RadialLayout.BuildRadialPoints(context, series, plotBounds, groupSize));
            }
            else if (series.IsKindIn(new TokenKind[] { TokenKind.Bubble, TokenKind.Bubble3D }))
            {
                pointLayouts.AddRange(SeriesRenderer.CollectSegments(context, series, plotBounds, offset, cross, groupSize));
            }
        }

        // Guides run for every series, upper then lower, even when the plot is collapsed.
        for (int index = 0; index < items.Count; index++)
        {
            DataSeries series = (DataSeries)items[index];
            ShapeGeometry2.DrawShapeGuides(context, series.GetUpperGuide(), series.GetKind(), plotBounds);
            ShapeGeometry2.DrawShapeGuides(context, series.GetLowerGuide(), series.GetKind(), plotBounds);
        }

        // Unlike the layout loop, this pass takes position, offset and cross from the series' own
        // group only; the shared-axis override is not applied here.
        for (int index = 0; index < items.Count; index++)
        {
            DataSeries series = (DataSeries)items[index];
            float position;
            float offset;
            double cross;
            if (series.GetAxisGroup() == LegendPosition.Primary)
            {
                position = primaryCategoryX;
                cross = primaryCross;
                offset = primaryCategoryY;
            }
            else
            {
                position = secondaryCategoryX;
                cross = secondaryCross;
                offset = secondaryCategoryY;
            }

            // Series without points are skipped here, but their guides were still drawn above.
            if (series.GetPoints().Count <= 0)
            {
                continue;
            }

            // Line kinds render against the category X position; every other kind renders against
            // the category Y offset.
            if (series.GetKind() == TokenKind.Line
                || series.GetKind() == TokenKind.StackedLine
                || series.GetKind() == TokenKind.PercentLine)
            {
                ChartRenderer3.RenderSeriesLabels(context, series, plotBounds, position, cross);
            }
            else
            {
                ChartRenderer3.RenderSeriesPoints(context, series, plotBounds, offset, cross);
            }
        }

        // Each collected list goes to its own drawer. All the lists are empty when the plot was
        // collapsed.
        ChartLayout.DrawLayoutLabels(context, model, columnLayouts);
        ChartLayout.DrawDataLabels(context, model, pointLayouts);
        ChartLayout4.DrawLabels(context, model, plotBounds, lineLayouts);
        RadialLayout.DrawSegments(context, model, radialLayouts);

        if (model.GetTitle().IsVisible())
        {
            model.GetTitle().Draw();
        }

        // Applies to the axis labels drawn next; the hint goes back to the captured value once
        // both category axes are done.
        if (model.GetChartArea().GetFormat().IsAntiAliased())
        {
            context.SetTextRenderingHint(TextRenderingHint.AntiAlias);
        }

        // A radial first series gets radial value labels whatever the axis visibility. Otherwise
        // value labels need a visible axis and a non-radar first series. Text groups place them at
        // the category X position, while scatter, bubble and the remaining kinds use the category
        // Y position. Each call passes whether the category axis is reversed.
        if (primaryFirst.IsRadial())
        {
            LabelLayout2.DrawRadialLabels(context, primarySeries, model.GetPrimaryValueAxis(), plotBounds);
        }
        else if (model.GetPrimaryValueAxis().IsVisible()
            && primaryFirst.GetKind() != TokenKind.Radar
            && primaryFirst.GetKind() != TokenKind.FilledRadar)
        {
            if (primaryIsText)
            {
                LabelLayout2.DrawLabels(context, model.GetPrimaryValueAxis(), model.GetPrimaryCategoryAxis().IsReversed(), primaryCategoryX, plotBounds, primaryGroupSize);
            }
            else if (primaryFirst.GetKind() == TokenKind.Scatter || primaryFirst.GetKind() == TokenKind.Bubble)
            {
                LabelLayout2.RenderNodes(context, model.GetPrimaryValueAxis(), model.GetPrimaryCategoryAxis().IsReversed(), primaryCategoryY, plotBounds, primaryFirst);
            }
            else
            {
                LabelLayout2.LayoutLabels(context, model.GetPrimaryValueAxis(), model.GetPrimaryCategoryAxis().IsReversed(), primaryCategoryY, plotBounds, primaryGroupSize, primaryIsText);
            }
        }

        // The secondary value axis follows the same rules, using its own group's first series,
        // text flag and positions.
        if (secondaryFirst.IsRadial())
        {
            LabelLayout2.DrawRadialLabels(context, secondarySeries, model.GetSecondaryValueAxis(), plotBounds);
        }
        else if (model.GetSecondaryValueAxis().IsVisible()
            && secondaryFirst.GetKind() != TokenKind.Radar
            && secondaryFirst.GetKind() != TokenKind.FilledRadar)
        {
            if (secondaryIsText)
            {
                LabelLayout2.DrawLabels(context, model.GetSecondaryValueAxis(), model.GetSecondaryCategoryAxis().IsReversed(), secondaryCategoryX, plotBounds, secondaryGroupSize);
            }
            else if (secondaryFirst.GetKind() == TokenKind.Scatter || secondaryFirst.GetKind() == TokenKind.Bubble)
            {
                LabelLayout2.RenderNodes(context, model.GetSecondaryValueAxis(), model.GetSecondaryCategoryAxis().IsReversed(), secondaryCategoryY, plotBounds, secondaryFirst);
            }
            else
            {
                LabelLayout2.LayoutLabels(context, model.GetSecondaryValueAxis(), model.GetSecondaryCategoryAxis().IsReversed(), secondaryCategoryY, plotBounds, secondaryGroupSize, secondaryIsText);
            }
        }

        // Category labels are placed at value-axis positions: Y for text groups and X otherwise,
        // so the secondary X here includes the cell-width shift made earlier. Radar uses circular
        // labels instead.
        if (model.GetPrimaryCategoryAxis().IsVisible())
        {
            if (primaryIsText)
            {
                LabelLayout2.DrawLabels(context, model.GetPrimaryCategoryAxis(), model.GetPrimaryValueAxis().IsReversed(), primaryValueY, plotBounds, primaryFirst);
            }
            else if (primaryFirst.GetKind() == TokenKind.Radar || primaryFirst.GetKind() == TokenKind.FilledRadar)
            {
                LabelLayout2.DrawCircularLabels(context, primarySeries, model.GetPrimaryCategoryAxis(), plotBounds);
            }
            else
            {
                LabelLayout2.DrawCategoryAxis(context, model.GetPrimaryCategoryAxis(), model.GetPrimaryValueAxis().IsReversed(), primaryValueX, plotBounds, primaryFirst);
            }
        }

        if (model.GetSecondaryCategoryAxis().IsVisible())
        {
            if (secondaryIsText)
            {
                LabelLayout2.DrawLabels(context, model.GetSecondaryCategoryAxis(), model.GetSecondaryValueAxis().IsReversed(), secondaryValueY, plotBounds, secondaryFirst);
            }
            else if (secondaryFirst.GetKind() == TokenKind.Radar || secondaryFirst.GetKind() == TokenKind.FilledRadar)
            {
                LabelLayout2.DrawCircularLabels(context, secondarySeries, model.GetSecondaryCategoryAxis(), plotBounds);
            }
            else
            {
                LabelLayout2.DrawCategoryAxis(context, model.GetSecondaryCategoryAxis(), model.GetSecondaryValueAxis().IsReversed(), secondaryValueX, plotBounds, secondaryFirst);
            }
        }

        // Restores the captured hint under the same chart-area condition that switched it on.
        if (model.GetChartArea().GetFormat().IsAntiAliased())
        {
            context.SetTextRenderingHint(originalHint);
        }

        for (int index = 0; index < items.Count; index++)
        {
            // For each series, anti-aliased text is on only while its frame is rendered, and only
            // when both the chart area and the plot area ask for it; the hint is put back before
            // the next series.
            if (model.GetChartArea().GetFormat().IsAntiAliased() && model.GetPlotArea().GetFormat().IsAntiAliased())
            {
                context.SetTextRenderingHint(TextRenderingHint.AntiAlias);
            }

            DataSeries series = (DataSeries)items[index];
            ChartRenderer3.RenderChartFrame(context, series);

            if (model.GetChartArea().GetFormat().IsAntiAliased() && model.GetPlotArea().GetFormat().IsAntiAliased())
            {
                context.SetTextRenderingHint(originalHint);
            }
        }

        if (model.GetPrimaryValueAxis().GetTitle().IsVisible())
        {
            model.GetPrimaryValueAxis().GetTitle().Draw();
        }
        if (model.GetPrimaryCategoryAxis().GetTitle().IsVisible())
        {
            model.GetPrimaryCategoryAxis().GetTitle().Draw();
        }
        // Secondary axis titles need at least one secondary series; primary titles depend only on
        // visibility.
        if (model.GetSecondaryValueAxis().GetTitle().IsVisible() && secondarySeries.Count > 0)
        {
            model.GetSecondaryValueAxis().GetTitle().Draw();
        }
        if (model.GetSecondaryCategoryAxis().GetTitle().IsVisible() && secondarySeries.Count > 0)
        {
            model.GetSecondaryCategoryAxis().GetTitle().Draw();
        }

        if (model.HasDataTable())
        {
            // Either condition selects the compact placement, which aligns X and Width with the
            // plot area and leaves Y as it was. Otherwise the table also moves to the plot area's
            // bottom edge. The plot bounds are read again here, after Arrange.
            bool compactTable = CanSkipColumn(model.GetPrimaryValueAxis()) || ValidateArguments(model.GetSeriesAxis());
            if (compactTable)
            {
                model.GetDataTable().Bounds.X = model.GetPlotArea().Bounds.X;
                model.GetDataTable().Bounds.Width = model.GetPlotArea().Bounds.Width;
            }
            else
            {
                model.GetDataTable().Bounds.X = model.GetPlotArea().Bounds.X;
                model.GetDataTable().Bounds.Y = model.GetPlotArea().Bounds.Bottom;
                model.GetDataTable().Bounds.Width = model.GetPlotArea().Bounds.Width;
            }
            // The row is drawn with the primary group's text flag in both placements.
            CellRenderer2.DrawCellRow(context, model.GetDataTable(), model.GetDataTable().Bounds.X, model.GetDataTable().Bounds.Y, model.GetDataTable().Bounds.Width, primaryIsText);
        }

        // Read before the frame check; it only matters when there are no secondary series.
        bool overlayWalls = model.GetWalls().IsOverlay;
        if (model.HasFrame())
        {
            if (model.GetChartArea().GetFormat().IsAntiAliased() && model.GetWalls().GetFrame().GetFormat().IsAntiAliased())
            {
                context.SetTextRenderingHint(TextRenderingHint.AntiAlias);
            }

            // With any secondary series the plain frame is drawn. The around-drawing for pie,
            // doughnut or overlay walls is used only when every series is primary.
            if (secondarySeries.Count != 0)
            {
                BorderDrawer.DrawFrame(context, model.GetWalls(), primaryIsText, primaryFirst);
            }
            else if (primaryFirst.GetKind() == TokenKind.Doughnut || primaryFirst.GetKind() == TokenKind.Pie || overlayWalls)
            {
                DataSeries reference = primaryFirst;
                // For pie bases, the reference becomes any series whose category count exceeds the
                // current reference's value count. With no secondary series, every series is
                // primary, primaryFirst is the first series, and the scan starts at index 1. E.g.,
                // a reference with 4 values and series 1 with 6 categories makes series 1 the
                // reference, and series 2 is then compared with series 1's value count.
                if (primaryFirst.GetBaseKind() == TokenKind.Pie || primaryFirst.GetBaseKind() == TokenKind.PieOfPie)
                {
                    for (int index = 1; index < model.GetSeries().Count; index++)
                    {
                        if (model.GetSeries().GetAt(index).GetCategories() == null)
                        {
                            continue;
                        }
                        // A reference without values is never replaced, because every later series
                        // reaches this skip.
                        if (reference.GetValues() == null)
                        {
                            continue;
                        }
                        if (model.GetSeries().GetAt(index).GetCategories().Count > reference.GetValues().Count)
                        {
                            reference = model.GetSeries().Get(index);
                        }
                    }
                }
                BorderDrawer.DrawAround(context, model.GetWalls(), reference);
            }
            else
            {
                BorderDrawer.DrawFrame(context, model.GetWalls(), primaryIsText, primaryFirst);
            }

            // Restored under the same condition that set it, so the hint ends as it was captured.
            if (model.GetChartArea().GetFormat().IsAntiAliased() && model.GetWalls().GetFrame().GetFormat().IsAntiAliased())
            {
                context.SetTextRenderingHint(originalHint);
            }
        }

        // Drawn after everything else, and only when neither early exit was taken.
        model.GetChartArea().GetBorder().Draw(model.GetChartArea().Bounds);
    }
}
