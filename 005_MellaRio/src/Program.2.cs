/*
 * Draws one whole chart onto the source's render context in a fixed order. It arranges the source
 * if that hasn't been done, then stops early when there is nothing to plot. It splits the series
 * into a primary and a secondary axis group. The first series of each group decides orientation
 * and which axis layout is used. From the plot rectangle it works out axis positions, then sorts
 * each series' shapes into four lists and draws those lists in a set order. After that come the
 * title, axes, per-series painting, axis titles, data table, legend and the chart border. The
 * context's text rendering hint is switched to AntiAlias around some steps and set back to the
 * value saved at the start.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal partial struct ChartRenderer
{
    /// <summary>
    /// Every drawing step reads and writes state held by the source, such as the plot area, the
    /// data table bounds and the context's text rendering hint. The steps run in one fixed order,
    /// so anything drawn later is drawn after what came before it.
    /// </summary>
    internal static void Render(DataSeriesSource source)
    {
        // Arrange is called only while IsArranged reports false, so a source that is already
        // arranged keeps its current layout.
        if (!source.IsArranged)
        {
            Arrange(source);
        }

        // The hint is saved before anything changes it. Each later switch to AntiAlias is undone
        // by setting this saved value back, so the caller's hint is in place again after each
        // anti-aliased section.
        TextRenderingHint savedHint = source.GetContext().GetTextRenderingHint();
        // Reset runs before the empty checks below, so it happens even when the method returns
        // without drawing anything.
        ItemPainter.Reset(source);
        RenderContext2 context = source.GetContext();
        SeriesCollection allSeries = source.GetSeriesCollection();
        // There are two early exits: no series at all, or groups whose largest size is 0. In both
        // cases nothing is drawn, not even the title, legend or border. For example, two series
        // whose groups are all empty give LargestGroupSize 0, so the method returns here.
        if (source.GetSeriesCollection().Count == 0)
        {
            return;
        }
        if (LargestGroupSize(source.GetSeriesCollection().GetGroups()) == 0)
        {
            return;
        }

        // Split the series between the primary and the secondary axis group
        SeriesCollection primary = new SeriesCollection(source);
        SeriesCollection secondary = new SeriesCollection(source);
        // A series goes to secondary when its axis group is anything other than None2, and to
        // primary otherwise. Each series lands in exactly one of the two collections, in
        // enumeration order.
        foreach (ChartData item in allSeries)
        {
            if (item.GetAxisGroup() != AxisKind2.None2)
            {
                secondary.Add(item);
            }
            else
            {
                primary.Add(item);
            }
        }

        // The first series of each collection stands for its whole axis group: its kind picks
        // rotation, axis formatting and the label drawing paths used later.
        ChartData primarySeries = primary.GetSeries(0);
        // When there are no secondary series, this Unspecified placeholder takes the part of the
        // secondary series, so the secondary kind checks below still have a series to test.
        ChartData secondarySeries = new ChartData(source, null, TokenKind.Unspecified);
        if (secondary.Count > 0)
        {
            secondarySeries = (ChartData)(object)secondary.GetEntry(0);
        }

        // The rotation flag of each group goes to every interpolation and axis formatting call
        // made for that group.
        bool primaryRotated = IsSpecialKind2(primarySeries.GetKind());
        bool secondaryRotated = IsSpecialKind2(secondarySeries.GetKind());
        // The largest group size of each collection becomes the groupCount handed to the shape
        // builders and axis formatters of that group.
        int primaryGroupCount = LargestGroupSize(primary.GetGroups());
        int secondaryGroupCount = LargestGroupSize(secondary.GetGroups());
        bool plotHidden = source.GetPlotArea().IsHidden();
        // UpdateBounds is called before Bounds is read, and Rectangle is a value type, so plot is
        // a fixed copy of the updated rectangle. Every position below is derived from it.
        source.GetPlotArea().UpdateBounds();
        Rectangle plot = source.GetPlotArea().Bounds;
        // Value positions are worked out along both X (plot.X, plot.Width) and Y (plot.Y,
        // plot.Height) for each group. Later, column kinds use the X result and the other kinds
        // use the Y result.
        float valueX = InterpolateValue(source.GetValueAxis(), plot.X, plot.Width, primaryRotated);
        double valueCross = source.GetValueAxis().GetCrossesAt();
        float secondaryValueX = InterpolateValue(source.GetSecondaryValueAxis(), plot.X, plot.Width, secondaryRotated);
        double secondaryValueCross = source.GetSecondaryValueAxis().GetCrossesAt();
        float valueY = InterpolateValue(source.GetValueAxis(), plot.Y, plot.Height, primaryRotated);
        float secondaryValueY = InterpolateValue(source.GetSecondaryValueAxis(), plot.Y, plot.Height, secondaryRotated);
        // Category positions use InterpolatePosition, which, unlike InterpolateValue, also
        // receives the series collection of the group.
        float categoryY = InterpolatePosition(source.GetCategoryAxis(), plot.Y, plot.Height, primaryRotated, primary);
        float secondaryCategoryY = InterpolatePosition(source.GetSecondaryCategoryAxis(), plot.Y, plot.Height, secondaryRotated, secondary);
        float categoryX;
        float secondaryCategoryX;

        // For Text2 and BarPercent, the category X position is computed with InterpolateValue and
        // the opposite rotation flag, instead of InterpolatePosition.
        if (primarySeries.GetKind() == TokenKind.Text2 || primarySeries.GetKind() == TokenKind.BarPercent)
        {
            categoryX = InterpolateValue(source.GetCategoryAxis(), plot.X, plot.Width, !primaryRotated);
        }
        else
        {
            categoryX = InterpolatePosition(source.GetCategoryAxis(), plot.X, plot.Width, primaryRotated, primary);
        }

        if (secondarySeries.GetKind() == TokenKind.Text2 || secondarySeries.GetKind() == TokenKind.BarPercent)
        {
            secondaryCategoryX = InterpolateValue(source.GetSecondaryCategoryAxis(), plot.X, plot.Width, !secondaryRotated);
        }
        else
        {
            secondaryCategoryX = InterpolatePosition(source.GetSecondaryCategoryAxis(), plot.X, plot.Width, secondaryRotated, secondary);
            // When both value axes share a placement other than 3, the secondary category X is
            // moved left by the width of the primary value-axis labels. For example, labels 40
            // wide move 500 to 460. That shifted value is later used for the secondary value-axis
            // ticks.
            if (source.GetSecondaryValueAxis().Placement != 3
                && source.GetSecondaryValueAxis().Placement == source.GetValueAxis().Placement)
            {
                Size labelSize = FormatHelper.MeasureAxisLabels(context, source.GetValueAxis(), primarySeries, primaryRotated);
                secondaryCategoryX -= labelSize.Width;
            }
        }

        // For bar kinds, only the value axis is formatted, using the group count. Other kinds
        // format both the category and the value axis, using the rotation flag and the series.
        if (primarySeries.GetKind() == TokenKind.BarClustered || primarySeries.GetKind() == TokenKind.BarStacked)
        {
            FormatHelper.FormatAxis(context, source.GetValueAxis(), plot, primaryGroupCount);
        }
        else
        {
            FormatHelper.FormatAxis(context, source.GetCategoryAxis(), plot, primaryRotated, primarySeries);
            FormatHelper.FormatAxis(context, source.GetValueAxis(), plot, primaryRotated, primarySeries);
        }

        if (secondarySeries.GetKind() == TokenKind.BarClustered || secondarySeries.GetKind() == TokenKind.BarStacked)
        {
            FormatHelper.FormatAxis(context, source.GetSecondaryValueAxis(), plot, secondaryGroupCount);
        }
        else
        {
            FormatHelper.FormatAxis(context, source.GetSecondaryCategoryAxis(), plot, secondaryRotated, secondarySeries);
            FormatHelper.FormatAxis(context, source.GetSecondaryValueAxis(), plot, secondaryRotated, secondarySeries);
        }

        // These hold the axis values for the series being handled and are reassigned on every pass
        // of the loops below.
        int groupCount = 0;
        float crossPosition = 0f;
        float valuePosition = 0f;
        double crossValue = 0d;
        IList sortedSeries = allSeries.GetSortedList();
        // Shapes are gathered into four lists so that each kind of shape is drawn together, after
        // all series are built: filled shapes, then outlined shapes, then columns, then spiral
        // labels.
        ArrayList filledShapes = new ArrayList();
        ArrayList outlinedShapes = new ArrayList();
        ArrayList columns = new ArrayList();
        ArrayList spirals = new ArrayList();
        bool backdropDrawn = false;

        // Build the shapes of every series
        for (int index = 0; index < sortedSeries.Count; index++)
        {
            // A hidden plot ends the build loop at once, leaving all four lists empty. Markers,
            // items, axes and legend are still drawn further down.
            if (plotHidden)
            {
                break;
            }

            ChartData series = (ChartData)sortedSeries[index];
            // Each series takes the group count and axis values of its own axis group.
            if (series.GetAxisGroup() != AxisKind2.None2)
            {
                groupCount = secondaryGroupCount;
                crossPosition = secondaryValueX;
                crossValue = secondaryValueCross;
                valuePosition = secondaryValueY;
            }
            else
            {
                groupCount = primaryGroupCount;
                crossPosition = valueX;
                crossValue = valueCross;
                valuePosition = valueY;
            }

            // In a combined chart, the value positions follow whether the source's current value
            // axis is the same object as PrimaryValueAxis, instead of the series' own group.
            // groupCount keeps the value chosen above.
            if (source.IsCombined)
            {
                if (!ReferenceEquals(source.GetValueAxis(), source.PrimaryValueAxis))
                {
                    crossPosition = secondaryValueX;
                    crossValue = secondaryValueCross;
                    valuePosition = secondaryValueY;
                }
                else
                {
                    crossPosition = valueX;
                    crossValue = valueCross;
                    valuePosition = valueY;
                }
            }

            // The first branch that matches wins, so each series adds to at most one list.
            // Different overloads of the same builder take different axis arguments depending on
            // the kind.
            if (series.IsKindOf(new TokenKind[] { TokenKind.Unspecified }))
            {
                filledShapes.AddRange(ArcGeometry.BuildArcs(context, series, plot, valuePosition, crossValue, groupCount));
            }
            else if (series.IsKindOf(new TokenKind[] { TokenKind.Pie }))
            {
                filledShapes.AddRange(ArcGeometry.BuildArcs(context, series, plot, groupCount));
            }
            else if (series.IsKindOf(new TokenKind[] { TokenKind.Doughnut }))
            {
                filledShapes.AddRange(ArcGeometry.BuildSegments(context, series, plot, groupCount));
            }
            else if (series.IsKindOf(new TokenKind[] { TokenKind.Area, TokenKind.AreaStacked }))
            {
                outlinedShapes.AddRange(ArcGeometry.BuildSegments(context, series, plot, valuePosition, crossValue, groupCount));
            }
            else if (series.IsKindOf(new TokenKind[] { TokenKind.Line, TokenKind.LineStacked }))
            {
                outlinedShapes.AddRange(ArcGeometry.BuildArcs(context, series, plot, valuePosition, groupCount));
            }
            else if (series.IsKindOf(new TokenKind[] { TokenKind.Scatter, TokenKind.ScatterLines }))
            {
                outlinedShapes.AddRange(ArcGeometry.BuildSegments(context, series, plot, valuePosition, groupCount));
            }
            else if (series.IsKindOf(new TokenKind[] { TokenKind.Column }))
            {
                columns.AddRange(ColumnBuilder2.BuildColumns(context, source, series, plot, crossPosition, crossValue, groupCount));
            }
            else if (series.IsKindOf(new TokenKind[] { TokenKind.ColumnStacked }))
            {
                columns.AddRange(ColumnBuilder2.BuildStackedColumns(context, source, series, plot, groupCount));
            }
            else if (series.IsKindOf(new TokenKind[] { TokenKind.ColumnPercent }))
            {
                columns.AddRange(ColumnBuilder2.BuildColumns(context, source, series, plot, groupCount));
            }
            else if (series.MatchesKind(new TokenKind[] { TokenKind.BarPercent }))
            {
                outlinedShapes.AddRange(SpanBuilder.BuildSpans(context, series, plot, valuePosition, crossValue, groupCount));
            }
            else if (series.IsKindOf(new TokenKind[1]))
            {
                outlinedShapes.AddRange(SurfaceBuilder.BuildSurface(context, source, series, plot, valuePosition, crossValue, groupCount));
            }
            else if (series.IsKindOf(new TokenKind[] { TokenKind.Radar }))
            {
                outlinedShapes.AddRange(SurfaceBuilder.BuildWireframe(context, source, series, plot, valuePosition, groupCount));
            }
            else if (series.IsKindOf(new TokenKind[] { TokenKind.Default2 }))
            {
                outlinedShapes.AddRange(SurfaceBuilder.BuildSurface(context, source, series, plot, valuePosition, groupCount));
            }
            else if (series.MatchesKind(new TokenKind[] { TokenKind.Automatic2, TokenKind.Image2 }) && !backdropDrawn)
            {
                BackdropPainter.Paint(context, plot, series);
                backdropDrawn = true;
            }
            else if (series.MatchesKind(new TokenKind[] { TokenKind.BarClustered, TokenKind.BarStacked }))
            {
                // Bar kinds fill the spirals list, which is passed to SpiralLayout.RenderLabels
                // after the other shape lists are drawn.
                spirals.AddRange(SpiralLayout.BuildSpiralLayout(context, series, plot, groupCount));
            }
            else if (series.IsKindOf(new TokenKind[] { TokenKind.Text2, TokenKind.Bubble }))
            {
                outlinedShapes.AddRange(PlotLayout.LayoutSeries(context, series, plot, valuePosition, crossValue, groupCount));
            }
        }

        // Both markers of every series are drawn, even when the plot is hidden, and before any of
        // the gathered shape lists.
        for (int index = 0; index < sortedSeries.Count; index++)
        {
            ChartData series = (ChartData)sortedSeries[index];
            MathHelper.DrawBars(context, series.GetFirstMarker(), series.GetKind(), plot);
            MathHelper.DrawBars(context, series.GetSecondMarker(), series.GetKind(), plot);
        }

        // The axis values are chosen again per series, this time without the combined-chart
        // override. Series with no points are skipped.
        for (int index = 0; index < sortedSeries.Count; index++)
        {
            ChartData series = (ChartData)sortedSeries[index];
            if (series.GetAxisGroup() != AxisKind2.None2)
            {
                groupCount = secondaryGroupCount;
                crossPosition = secondaryValueX;
                crossValue = secondaryValueCross;
                valuePosition = secondaryValueY;
            }
            else
            {
                groupCount = primaryGroupCount;
                crossPosition = valueX;
                crossValue = valueCross;
                valuePosition = valueY;
            }

            if (series.GetPoints().Count > 0)
            {
                // Column kinds are painted against the X-based cross position. All other kinds use
                // the Y-based value position.
                if (series.GetKind() == TokenKind.Column
                    || series.GetKind() == TokenKind.ColumnStacked
                    || series.GetKind() == TokenKind.ColumnPercent)
                {
                    ItemPainter.PaintColumnItems(context, series, plot, crossPosition, crossValue);
                }
                else
                {
                    ItemPainter.PaintItems(context, series, plot, valuePosition, crossValue);
                }
            }
        }

        // The gathered lists are drawn in this order: filled, outlined, columns, then spiral
        // labels.
        ArcGeometry.DrawFilled(context, source, filledShapes);
        ArcGeometry.DrawOutlined(context, source, outlinedShapes);
        ColumnBuilder2.DrawColumns(context, source, plot, columns);
        SpiralLayout.RenderLabels(context, source, spirals);

        if (source.GetChartTitle().IsVisible())
        {
            source.GetChartTitle().Draw();
        }
        // AntiAlias applies to the category and value axis drawing below when the chart area's
        // format asks for it. The saved hint is set back once the value axes are done.
        if (source.GetChartArea().GetFormat().UseAntiAlias())
        {
            source.GetContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);
        }

        // Primary category axis
        if (primarySeries.IsGrouped())
        {
            FormatHelper.FormatAxisLabels(context, primary, source.GetCategoryAxis(), plot);
        }
        else if (source.GetCategoryAxis().IsVisible()
            && primarySeries.GetKind() != TokenKind.BarClustered
            && primarySeries.GetKind() != TokenKind.BarStacked)
        {
            // A rotated group places the category axis at the X value position. BarPercent and
            // Text2 pass the series, and the rest pass the group count and rotation flag at the Y
            // value position.
            if (primaryRotated)
            {
                FormatHelper.FormatAxis(context, source.GetCategoryAxis(), source.GetValueAxis().GetCrossing(), valueX, plot, primaryGroupCount);
            }
            else if (primarySeries.GetKind() == TokenKind.BarPercent || primarySeries.GetKind() == TokenKind.Text2)
            {
                FormatHelper.FormatAxis(context, source.GetCategoryAxis(), source.GetValueAxis().GetCrossing(), valueY, plot, primarySeries);
            }
            else
            {
                FormatHelper.FormatAxis(context, source.GetCategoryAxis(), source.GetValueAxis().GetCrossing(), valueY, plot, primaryGroupCount, primaryRotated);
            }
        }

        // Secondary category axis
        if (secondarySeries.IsGrouped())
        {
            FormatHelper.FormatAxisLabels(context, secondary, source.GetSecondaryCategoryAxis(), plot);
        }
        else if (source.GetSecondaryCategoryAxis().IsVisible()
            && secondarySeries.GetKind() != TokenKind.BarClustered
            && secondarySeries.GetKind() != TokenKind.BarStacked)
        {
            if (secondaryRotated)
            {
                FormatHelper.FormatAxis(context, source.GetSecondaryCategoryAxis(), source.GetSecondaryValueAxis().GetCrossing(), secondaryValueX, plot, secondaryGroupCount);
            }
            else if (secondarySeries.GetKind() == TokenKind.BarPercent || secondarySeries.GetKind() == TokenKind.Text2)
            {
                FormatHelper.FormatAxis(context, source.GetSecondaryCategoryAxis(), source.GetSecondaryValueAxis().GetCrossing(), secondaryValueY, plot, secondarySeries);
            }
            else
            {
                FormatHelper.FormatAxis(context, source.GetSecondaryCategoryAxis(), source.GetSecondaryValueAxis().GetCrossing(), secondaryValueY, plot, secondaryGroupCount, secondaryRotated);
            }
        }

        // Primary value axis
        if (source.GetValueAxis().IsVisible())
        {
            // A rotated group draws value labels at the category Y position. Bar kinds use the
            // whole collection, and other kinds draw ticks at the category X position.
            if (primaryRotated)
            {
                FormatHelper.FormatAxisLabels(context, source.GetValueAxis(), source.GetCategoryAxis().GetCrossing(), categoryY, plot, primarySeries);
            }
            else if (primarySeries.GetKind() == TokenKind.BarClustered || primarySeries.GetKind() == TokenKind.BarStacked)
            {
                FormatHelper.FormatAxis(context, primary, source.GetValueAxis(), plot);
            }
            else
            {
                FormatHelper.FormatAxisTicks(context, source.GetValueAxis(), source.GetCategoryAxis().GetCrossing(), categoryX, plot, primarySeries);
            }
        }

        // Secondary value axis
        if (source.GetSecondaryValueAxis().IsVisible())
        {
            // For non-rotated, non-bar kinds, secondaryCategoryX may already include the
            // label-width shift made earlier.
            if (secondaryRotated)
            {
                FormatHelper.FormatAxisLabels(context, source.GetSecondaryValueAxis(), source.GetSecondaryCategoryAxis().GetCrossing(), secondaryCategoryY, plot, secondarySeries);
            }
            else if (secondarySeries.GetKind() == TokenKind.BarClustered || secondarySeries.GetKind() == TokenKind.BarStacked)
            {
                FormatHelper.FormatAxis(context, secondary, source.GetSecondaryValueAxis(), plot);
            }
            else
            {
                FormatHelper.FormatAxisTicks(context, source.GetSecondaryValueAxis(), source.GetSecondaryCategoryAxis().GetCrossing(), secondaryCategoryX, plot, secondarySeries);
            }
        }

        if (source.GetChartArea().GetFormat().UseAntiAlias())
        {
            source.GetContext().SetTextRenderingHint(savedHint);
        }

        // Series painting is anti-aliased only when both the chart area and the plot area ask for
        // it. The hint is set back after each series, so it never carries over to the next step.
        for (int index = 0; index < sortedSeries.Count; index++)
        {
            if (source.GetChartArea().GetFormat().UseAntiAlias() && source.GetPlotArea().GetFormat().UseAntiAlias())
            {
                source.GetContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);
            }

            ChartData series = (ChartData)sortedSeries[index];
            ItemPainter.PaintSeries(context, series);

            if (source.GetChartArea().GetFormat().UseAntiAlias() && source.GetPlotArea().GetFormat().UseAntiAlias())
            {
                source.GetContext().SetTextRenderingHint(savedHint);
            }
        }

        // Axis titles
        if (source.GetCategoryAxis().GetTitle().IsVisible())
        {
            source.GetCategoryAxis().GetTitle().Draw();
        }
        if (source.GetValueAxis().GetTitle().IsVisible())
        {
            source.GetValueAxis().GetTitle().Draw();
        }
        // Secondary axis titles are drawn only when at least one series belongs to the secondary
        // group, even if the title reports itself visible.
        if (source.GetSecondaryCategoryAxis().GetTitle().IsVisible() && secondary.Count > 0)
        {
            source.GetSecondaryCategoryAxis().GetTitle().Draw();
        }
        if (source.GetSecondaryValueAxis().GetTitle().IsVisible() && secondary.Count > 0)
        {
            source.GetSecondaryValueAxis().GetTitle().Draw();
        }

        // Data table below the plot area
        if (source.HasDataTable())
        {
            bool alignOnly;
            if (HasPendingRows(source.GetCategoryAxis()))
            {
                alignOnly = true;
            }
            else
            {
                alignOnly = ValidateCellArguments(source.GetDataTableAxis());
            }

            if (alignOnly)
            {
                source.GetDataTable().Bounds.X = source.GetPlotArea().Bounds.X;
                source.GetDataTable().Bounds.Width = source.GetPlotArea().Bounds.Width;
            }
            else
            {
                source.GetDataTable().Bounds.X = source.GetPlotArea().Bounds.X;
                source.GetDataTable().Bounds.Y = source.GetPlotArea().Bounds.Bottom;
                source.GetDataTable().Bounds.Width = source.GetPlotArea().Bounds.Width;
            }

            // The table is drawn at its just-updated bounds, using the primary group's rotation
            // flag.
            ImageMeasurer.Draw(context, source.GetDataTable(), source.GetDataTable().Bounds.X, source.GetDataTable().Bounds.Y, source.GetDataTable().Bounds.Width, primaryRotated);
        }

        // Legend
        bool legendOverlay = source.GetLegend().IsOverlay;
        if (source.HasLegend())
        {
            if (source.GetChartArea().GetFormat().UseAntiAlias() && source.GetLegend().GetFrame().GetFormat().UseAntiAlias())
            {
                source.GetContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);
            }

            // The data-label legend is used only with no secondary series and a primary kind of
            // Automatic2 or Image2, or when the legend is an overlay. Every other case draws the
            // chart body legend.
            if (secondary.Count == 0
                && (primarySeries.GetKind() == TokenKind.Automatic2
                    || primarySeries.GetKind() == TokenKind.Image2
                    || legendOverlay))
            {
                ChartData labelSeries = primarySeries;
                // For Image2 or Chart base kinds, the labels come from the series with the most
                // values, scanning entries from index 1 and starting from primarySeries. Null
                // value lists are skipped, and because the test is strict, ties keep the earlier
                // series. For example, counts 3, 5, 4 pick index 1.
                if (primarySeries.GetBaseKind() == TokenKind.Image2 || primarySeries.GetBaseKind() == TokenKind.Chart)
                {
                    for (int row = 1; row < source.GetSeriesCollection().Count; row++)
                    {
                        if (source.GetSeriesCollection().GetEntry(row).GetValues() != null
                            && labelSeries.GetValues() != null
                            && source.GetSeriesCollection().GetEntry(row).GetValues().Count > labelSeries.GetValues().Count)
                        {
                            labelSeries = source.GetSeriesCollection().GetSeries(row);
                        }
                    }
                }
                LayoutHelper.RenderDataLabels(context, source.GetLegend(), labelSeries);
            }
            else
            {
                LayoutHelper.DrawChartBody(context, source.GetLegend(), primaryRotated, primarySeries);
            }

            // The saved hint is set back under the same condition that turned AntiAlias on for the
            // legend.
            if (source.GetChartArea().GetFormat().UseAntiAlias() && source.GetLegend().GetFrame().GetFormat().UseAntiAlias())
            {
                source.GetContext().SetTextRenderingHint(savedHint);
            }
        }

        // The chart area border is drawn last, on the chart area's bounds rather than the plot's.
        source.GetChartArea().GetBorder().Draw(source.GetChartArea().Bounds);
    }
}
