/*
 * Renders one plot area onto its render context and lays the sheet out first if that has not been
 * done. Series are split into primary and secondary groups. The first series of each group sets
 * the chart kind and the axis positions for its grid and labels. Shapes are collected by series
 * kind in one pass and painted in fixed layers. Decorations, points, axis labels, per-series
 * elements, titles, the data table, the legend and the chart-area border follow in that order. The
 * text rendering hint read at the start is switched to antialias around text and restored to that
 * value afterwards.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal partial struct LayoutEngine
{
  internal static void Render(PlotArea2 plotArea)
  {
    if (!plotArea.IsLaidOut)
      LayoutSheet(plotArea);
    // The hint is captured before any later step changes it, so each antialias section below can
    // put it back to this value.
    TextRenderingHint originalHint = plotArea.GetRenderContext().GetTextRenderingHint();
    // This runs before the empty checks, so it happens even when the plot has no series or no
    // columns.
    ChartRenderer4.DrawAllSeries(plotArea);
    RenderContext context = plotArea.GetRenderContext();
    SeriesCollection2 allSeries = plotArea.GetSeries();
    // With no series, or with every value list empty, the method returns here. No grid, label,
    // title, data table, legend or chart-area border is drawn in that case.
    if (plotArea.GetSeries().Count == 0)
      return;
    if (MaxColumnCount(plotArea.GetSeries().GetValueLists()) == 0)
      return;

    SeriesCollection2 primarySeries = new SeriesCollection2(plotArea);
    SeriesCollection2 secondarySeries = new SeriesCollection2(plotArea);
    // Any axis kind other than Primary puts the series in the secondary group.
    foreach (Series2 series in allSeries)
    {
      if (series.GetAxisKind() != AxisKind.Primary)
        secondarySeries.Add(series);
      else
        primarySeries.Add(series);
    }

    // An empty group gets a placeholder Line series, so the kind checks below still have a value
    // to test. An empty secondary group therefore takes the grid and label paths used for line
    // charts.
    Series2 primaryFirst = primarySeries.Count > 0 ? primarySeries.ItemAt(0) : new Series2(plotArea, null, TokenKind.Line);
    Series2 secondaryFirst = new Series2(plotArea, null, TokenKind.Line);
    if (secondarySeries.Count > 0)
      secondaryFirst = (Series2)secondarySeries.GetItem(0);

    // The flag that IsSpecialKind returns for a group's first series is passed to every
    // interpolation, grid, label and legend call made for that group.
    bool primarySpecial = IsSpecialKind(primaryFirst.GetKind());
    bool secondarySpecial = IsSpecialKind(secondaryFirst.GetKind());
    // Column counts are taken per group, so each series is later laid out against the widest value
    // list on its own axis.
    int primaryColumns = MaxColumnCount(primarySeries.GetValueLists());
    int secondaryColumns = MaxColumnCount(secondarySeries.GetValueLists());
    // The collapsed state is read before the frame layout is refreshed. A collapsed frame skips
    // only the shape-building loop, while decorations, points and labels are still drawn.
    bool skipShapes = plotArea.GetPlotFrame().IsCollapsed();
    // The frame's layout and inner bounds are refreshed before Bounds is read. Every position
    // below is computed against this one Rectangle value.
    plotArea.GetPlotFrame().UpdateLayout();
    plotArea.GetPlotFrame().UpdateInnerBounds();
    Rectangle bounds = plotArea.GetPlotFrame().Bounds;
    // Value-axis positions are computed along both the horizontal and the vertical extent. Later
    // steps use the X result as a series' start position and the Y result as its extent.
    float primaryX = InterpolateValue(plotArea.GetPrimaryValueAxis(), bounds.X, bounds.Width, primarySpecial);
    double primaryCross = plotArea.GetPrimaryValueAxis().GetCrossesAt();
    float secondaryX = InterpolateValue(plotArea.GetSecondaryValueAxis(), bounds.X, bounds.Width, secondarySpecial);
    double secondaryCross = plotArea.GetSecondaryValueAxis().GetCrossesAt();
    float primaryY = InterpolateValue(plotArea.GetPrimaryValueAxis(), bounds.Y, bounds.Height, primarySpecial);
    float secondaryY = InterpolateValue(plotArea.GetSecondaryValueAxis(), bounds.Y, bounds.Height, secondarySpecial);
    float primaryLabelY = InterpolatePosition(plotArea.GetPrimaryCategoryAxis(), bounds.Y, bounds.Height, primarySpecial, primarySeries);
    float secondaryLabelY = InterpolatePosition(plotArea.GetSecondaryCategoryAxis(), bounds.Y, bounds.Height, secondarySpecial, secondarySeries);
    float primaryAxisX;
    float secondaryAxisX;

    // For Scatter and Bubble the category axis carries numbers. It is placed with InterpolateValue
    // and the group's flag inverted, instead of by category position.
    if (primaryFirst.GetKind() == TokenKind.Scatter || primaryFirst.GetKind() == TokenKind.Bubble)
      primaryAxisX = InterpolateValue(plotArea.GetPrimaryCategoryAxis(), bounds.X, bounds.Width, !primarySpecial);
    else
      primaryAxisX = InterpolatePosition(plotArea.GetPrimaryCategoryAxis(), bounds.X, bounds.Width, primarySpecial, primarySeries);

    if (secondaryFirst.GetKind() == TokenKind.Scatter || secondaryFirst.GetKind() == TokenKind.Bubble)
    {
      secondaryAxisX = InterpolateValue(plotArea.GetSecondaryCategoryAxis(), bounds.X, bounds.Width, !secondarySpecial);
    }
    else
    {
      secondaryAxisX = InterpolatePosition(plotArea.GetSecondaryCategoryAxis(), bounds.X, bounds.Width, secondarySpecial, secondarySeries);
      // When both value axes have the same Position and it is not 3, the secondary axis position
      // is moved left by the width of one primary value-label cell.
      if (plotArea.GetSecondaryValueAxis().Position != 3 && plotArea.GetSecondaryValueAxis().Position == plotArea.GetPrimaryValueAxis().Position)
      {
        Size labelSize = LabelLayout.MeasureCellSize(context, plotArea.GetPrimaryValueAxis(), primaryFirst, primarySpecial);
        secondaryAxisX -= labelSize.Width;
      }
    }

    // A radar first series gets a radar grid for the value axis, sized by the group's column
    // count. Any other kind gets separate category and value grids.
    if (primaryFirst.GetKind() == TokenKind.Radar || primaryFirst.GetKind() == TokenKind.RadarFilled)
    {
      LabelLayout.DrawRadarSeries(context, plotArea.GetPrimaryValueAxis(), bounds, primaryColumns);
    }
    else
    {
      LabelLayout.DrawGrid(context, plotArea.GetPrimaryCategoryAxis(), bounds, primarySpecial, primaryFirst);
      LabelLayout.DrawGrid(context, plotArea.GetPrimaryValueAxis(), bounds, primarySpecial, primaryFirst);
    }

    if (secondaryFirst.GetKind() == TokenKind.Radar || secondaryFirst.GetKind() == TokenKind.RadarFilled)
    {
      LabelLayout.DrawRadarSeries(context, plotArea.GetSecondaryValueAxis(), bounds, secondaryColumns);
    }
    else
    {
      LabelLayout.DrawGrid(context, plotArea.GetSecondaryCategoryAxis(), bounds, secondarySpecial, secondaryFirst);
      LabelLayout.DrawGrid(context, plotArea.GetSecondaryValueAxis(), bounds, secondarySpecial, secondaryFirst);
    }

    // These four values are overwritten for each series in the loops below. They hold the axis
    // settings of whichever group the current series belongs to.
    int columns = 0;
    float valueStart = 0.0f;
    float valueExtent = 0.0f;
    double crossValue = 0.0;
    IList drawOrder = allSeries.GetDrawOrder();
    // Shapes go into four buckets that are painted later in a fixed order: paths, fills, bar label
    // runs, then radar arcs. All line paths therefore sit under all filled shapes, whatever the
    // series order.
    ArrayList pathShapes = new ArrayList();
    ArrayList fillShapes = new ArrayList();
    ArrayList barShapes = new ArrayList();
    ArrayList radarShapes = new ArrayList();
    bool pieDrawn = false;

    // When the frame is collapsed the loop body never runs and all four buckets stay empty.
    for (int index = 0; index < drawOrder.Count && !skipShapes; ++index)
    {
      Series2 current = (Series2)drawOrder[index];
      if (current.GetAxisKind() != AxisKind.Primary)
      {
        columns = secondaryColumns;
        valueStart = secondaryX;
        crossValue = secondaryCross;
        valueExtent = secondaryY;
      }
      else
      {
        columns = primaryColumns;
        valueStart = primaryX;
        crossValue = primaryCross;
        valueExtent = primaryY;
      }
      // When the plot shares a value axis, the start, cross value and extent come from the group
      // that owns the shared axis. The column count still comes from the series' own group.
      if (plotArea.SharesValueAxis)
      {
        if (!ReferenceEquals(plotArea.GetPrimaryValueAxis(), plotArea.SharedValueAxis))
        {
          valueStart = secondaryX;
          crossValue = secondaryCross;
          valueExtent = secondaryY;
        }
        else
        {
          valueStart = primaryX;
          crossValue = primaryCross;
          valueExtent = primaryY;
        }
      }

      // The branches are tested in order and the first match wins. Some branches use IsOfKind and
      // others IsInFamily. Column kinds receive the horizontal start, while the other kinds
      // receive the vertical extent. A series that matches no branch adds no shape.
      if (current.IsOfKind(new TokenKind[] { TokenKind.Line }))
        pathShapes.AddRange(ArcPainter.BuildPath(context, current, bounds, valueExtent, crossValue, columns));
      else if (current.IsOfKind(new TokenKind[] { TokenKind.LineStacked }))
        pathShapes.AddRange(ArcPainter.BuildPath(context, current, bounds, columns));
      else if (current.IsOfKind(new TokenKind[] { TokenKind.LineFullStacked }))
        pathShapes.AddRange(ArcPainter.BuildStackedPath(context, current, bounds, columns));
      else if (current.IsOfKind(new TokenKind[] { TokenKind.LineMarkers, TokenKind.LineMarkers3D }))
        fillShapes.AddRange(ArcPainter.BuildStackedPath(context, current, bounds, valueExtent, crossValue, columns));
      else if (current.IsOfKind(new TokenKind[] { TokenKind.LineMarkersStacked, TokenKind.LineMarkersStacked3D }))
        fillShapes.AddRange(ArcPainter.BuildPath(context, current, bounds, valueExtent, columns));
      else if (current.IsOfKind(new TokenKind[] { TokenKind.LineMarkersFullStacked, TokenKind.LineMarkersFullStacked3D }))
        fillShapes.AddRange(ArcPainter.BuildStackedPath(context, current, bounds, valueExtent, columns));
      else if (current.IsOfKind(new TokenKind[] { TokenKind.Column }))
        barShapes.AddRange(ChartLayout3.ComputeLabelRuns(context, plotArea, current, bounds, valueStart, crossValue, columns));
      else if (current.IsOfKind(new TokenKind[] { TokenKind.ColumnStacked }))
        barShapes.AddRange(ChartLayout3.ComputeBarRects(context, plotArea, current, bounds, columns));
      else if (current.IsOfKind(new TokenKind[] { TokenKind.ColumnFullStacked }))
        barShapes.AddRange(ChartLayout3.ComputeSeriesRects(context, plotArea, current, bounds, columns));
      else if (current.IsInFamily(new TokenKind[] { TokenKind.Bubble }))
        fillShapes.AddRange(PlotBuilder.BuildPlotPoints(context, current, bounds, valueExtent, crossValue, columns));
      else if (current.IsOfKind(new TokenKind[] { TokenKind.Area }))
        fillShapes.AddRange(ItemLayout.BuildItems(context, plotArea, current, bounds, valueExtent, crossValue, columns));
      else if (current.IsOfKind(new TokenKind[] { TokenKind.AreaStacked }))
        fillShapes.AddRange(ItemLayout.BuildRangeItems(context, plotArea, current, bounds, valueExtent, columns));
      else if (current.IsOfKind(new TokenKind[] { TokenKind.AreaFullStacked }))
        fillShapes.AddRange(ItemLayout.BuildItems(context, plotArea, current, bounds, valueExtent, columns));
      else if (current.IsInFamily(new TokenKind[] { TokenKind.Pie, TokenKind.Doughnut }) && !pieDrawn)
      {
        // Only the first pie or doughnut series in draw order is laid out, and it is drawn
        // directly, not collected into a bucket. Later pie or doughnut series match no branch
        // because pieDrawn is set.
        PieChartRenderer.LayoutPie(context, bounds, current);
        pieDrawn = true;
      }
      else if (current.IsInFamily(new TokenKind[] { TokenKind.Radar, TokenKind.RadarFilled }))
        radarShapes.AddRange(ArcGeometry.BuildArcPoints(context, current, bounds, columns));
      else if (current.IsOfKind(new TokenKind[] { TokenKind.Scatter, TokenKind.ScatterLine }))
        fillShapes.AddRange(ChartRenderer.BuildPoints(context, current, bounds, valueExtent, crossValue, columns));
    }

    // Both decorations of every series are drawn after shapes are collected but before any bucket
    // is painted. This loop runs even when the frame is collapsed.
    for (int index = 0; index < drawOrder.Count; ++index)
    {
      Series2 decorated = (Series2)drawOrder[index];
      MathHelper.DrawDecoration(context, decorated.GetPrimaryDecoration(), decorated.GetKind(), bounds);
      MathHelper.DrawDecoration(context, decorated.GetSecondaryDecoration(), decorated.GetKind(), bounds);
    }

    // The group values are set again for each series, without the shared-value-axis override used
    // in the shape loop. A series with an empty point list draws nothing here.
    for (int index = 0; index < drawOrder.Count; ++index)
    {
      Series2 current = (Series2)drawOrder[index];
      if (current.GetAxisKind() != AxisKind.Primary)
      {
        columns = secondaryColumns;
        valueStart = secondaryX;
        crossValue = secondaryCross;
        valueExtent = secondaryY;
      }
      else
      {
        columns = primaryColumns;
        valueStart = primaryX;
        crossValue = primaryCross;
        valueExtent = primaryY;
      }
      if (current.GetPoints().Count > 0)
      {
        // Column kinds are drawn from the horizontal start position, and every other kind from the
        // vertical extent.
        if (current.GetKind() == TokenKind.Column || current.GetKind() == TokenKind.ColumnStacked || current.GetKind() == TokenKind.ColumnFullStacked)
          ChartRenderer4.DrawSeriesPoints(context, current, bounds, valueStart, crossValue);
        else
          ChartRenderer4.DrawSeriesByType(context, current, bounds, valueExtent, crossValue);
      }
    }

    // Painting order sets the layering: paths, then fills, then bar label runs, then radar arcs,
    // each over the one before.
    ArcPainter.DrawPaths(context, plotArea, pathShapes);
    ArcPainter.FillPaths(context, plotArea, fillShapes);
    ChartLayout3.DrawLabelRuns(context, plotArea, bounds, barShapes);
    ArcGeometry.DrawArcSegments(context, plotArea, radarShapes);

    // The plot title is drawn before antialiasing is switched on, so it uses the original hint.
    if (plotArea.GetTitle().IsVisible())
      plotArea.GetTitle().Draw();
    if (plotArea.GetChartArea().GetTextSettings().UseAntiAlias())
      plotArea.GetRenderContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);

    // Category labels use a radial layout if the first series has one. Otherwise they are drawn
    // only for a visible, non-radar category axis. The special flag selects row layout at the X
    // position, Scatter and Bubble use the Y position, and other kinds use item layout.
    if (primaryFirst.HasRadialLayout())
    {
      LabelLayout.DrawRadialLabels(context, primarySeries, plotArea.GetPrimaryCategoryAxis(), bounds);
    }
    else if (plotArea.GetPrimaryCategoryAxis().IsVisible() && primaryFirst.GetKind() != TokenKind.Radar && primaryFirst.GetKind() != TokenKind.RadarFilled)
    {
      if (primarySpecial)
        LabelLayout.LayoutRows(context, plotArea.GetPrimaryCategoryAxis(), plotArea.GetPrimaryValueAxis().IsReversed(), primaryX, bounds, primaryColumns);
      else if (primaryFirst.GetKind() == TokenKind.Bubble || primaryFirst.GetKind() == TokenKind.Scatter)
        LabelLayout.RenderTreeNodes(context, plotArea.GetPrimaryCategoryAxis(), plotArea.GetPrimaryValueAxis().IsReversed(), primaryY, bounds, primaryFirst);
      else
        LabelLayout.LayoutItems(context, plotArea.GetPrimaryCategoryAxis(), plotArea.GetPrimaryValueAxis().IsReversed(), primaryY, bounds, primaryColumns, primarySpecial);
    }

    // Same selection as above, using the secondary group's first series, axes and positions.
    if (secondaryFirst.HasRadialLayout())
    {
      LabelLayout.DrawRadialLabels(context, secondarySeries, plotArea.GetSecondaryCategoryAxis(), bounds);
    }
    else if (plotArea.GetSecondaryCategoryAxis().IsVisible() && secondaryFirst.GetKind() != TokenKind.Radar && secondaryFirst.GetKind() != TokenKind.RadarFilled)
    {
      if (secondarySpecial)
        LabelLayout.LayoutRows(context, plotArea.GetSecondaryCategoryAxis(), plotArea.GetSecondaryValueAxis().IsReversed(), secondaryX, bounds, secondaryColumns);
      else if (secondaryFirst.GetKind() == TokenKind.Bubble || secondaryFirst.GetKind() == TokenKind.Scatter)
        LabelLayout.RenderTreeNodes(context, plotArea.GetSecondaryCategoryAxis(), plotArea.GetSecondaryValueAxis().IsReversed(), secondaryY, bounds, secondaryFirst);
      else
        LabelLayout.LayoutItems(context, plotArea.GetSecondaryCategoryAxis(), plotArea.GetSecondaryValueAxis().IsReversed(), secondaryY, bounds, secondaryColumns, secondarySpecial);
    }

    // Value-axis labels follow the group's special flag first. Radar kinds get circular labels
    // from the whole series group, and all other kinds use the category-axis X position computed
    // earlier.
    if (plotArea.GetPrimaryValueAxis().IsVisible())
    {
      if (primarySpecial)
        LabelLayout.RenderDataLabels(context, plotArea.GetPrimaryValueAxis(), plotArea.GetPrimaryCategoryAxis().IsReversed(), primaryLabelY, bounds, primaryFirst);
      else if (primaryFirst.GetKind() == TokenKind.Radar || primaryFirst.GetKind() == TokenKind.RadarFilled)
        LabelLayout.DrawCircularAxisLabels(context, primarySeries, plotArea.GetPrimaryValueAxis(), bounds);
      else
        LabelLayout.DrawRadarAxisLabels(context, plotArea.GetPrimaryValueAxis(), plotArea.GetPrimaryCategoryAxis().IsReversed(), primaryAxisX, bounds, primaryFirst);
    }

    if (plotArea.GetSecondaryValueAxis().IsVisible())
    {
      if (secondarySpecial)
        LabelLayout.RenderDataLabels(context, plotArea.GetSecondaryValueAxis(), plotArea.GetSecondaryCategoryAxis().IsReversed(), secondaryLabelY, bounds, secondaryFirst);
      else if (secondaryFirst.GetKind() == TokenKind.Radar || secondaryFirst.GetKind() == TokenKind.RadarFilled)
        LabelLayout.DrawCircularAxisLabels(context, secondarySeries, plotArea.GetSecondaryValueAxis(), bounds);
      else
        LabelLayout.DrawRadarAxisLabels(context, plotArea.GetSecondaryValueAxis(), plotArea.GetSecondaryCategoryAxis().IsReversed(), secondaryAxisX, bounds, secondaryFirst);
    }

    // The hint is restored once all axis labels are drawn.
    if (plotArea.GetChartArea().GetTextSettings().UseAntiAlias())
      plotArea.GetRenderContext().SetTextRenderingHint(originalHint);

    // Antialiasing for per-series elements needs both the chart-area and the plot-frame text
    // settings. The hint is set and restored around each series separately.
    for (int index = 0; index < drawOrder.Count; ++index)
    {
      if (plotArea.GetChartArea().GetTextSettings().UseAntiAlias() && plotArea.GetPlotFrame().GetTextSettings().UseAntiAlias())
        plotArea.GetRenderContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);
      Series2 current = (Series2)drawOrder[index];
      ChartRenderer4.DrawChartElements(context, current);
      if (plotArea.GetChartArea().GetTextSettings().UseAntiAlias() && plotArea.GetPlotFrame().GetTextSettings().UseAntiAlias())
        plotArea.GetRenderContext().SetTextRenderingHint(originalHint);
    }

    // Secondary axis titles are drawn only when at least one series uses the secondary axis, even
    // if the title is marked visible.
    if (plotArea.GetPrimaryCategoryAxis().GetTitle().IsVisible())
      plotArea.GetPrimaryCategoryAxis().GetTitle().Draw();
    if (plotArea.GetPrimaryValueAxis().GetTitle().IsVisible())
      plotArea.GetPrimaryValueAxis().GetTitle().Draw();
    if (plotArea.GetSecondaryCategoryAxis().GetTitle().IsVisible() && secondarySeries.Count > 0)
      plotArea.GetSecondaryCategoryAxis().GetTitle().Draw();
    if (plotArea.GetSecondaryValueAxis().GetTitle().IsVisible() && secondarySeries.Count > 0)
      plotArea.GetSecondaryValueAxis().GetTitle().Draw();

    if (plotArea.HasDataTable())
    {
      // The table is aligned to the plot frame's left edge and width. Its Y moves to the frame's
      // bottom only when neither check on the category or series axis returns true; otherwise its
      // current Y is kept.
      bool keepTableTop = CanSkipCell(plotArea.GetPrimaryCategoryAxis()) || ValidateSettings(plotArea.GetSeriesAxis());
      plotArea.GetDataTable().Bounds.X = plotArea.GetPlotFrame().Bounds.X;
      if (!keepTableTop)
        plotArea.GetDataTable().Bounds.Y = plotArea.GetPlotFrame().Bounds.Bottom;
      plotArea.GetDataTable().Bounds.Width = plotArea.GetPlotFrame().Bounds.Width;
      GridPainter.PaintRecordRow(context, plotArea.GetDataTable(), plotArea.GetDataTable().Bounds.X, plotArea.GetDataTable().Bounds.Y, plotArea.GetDataTable().Bounds.Width, primarySpecial);
    }

    // The legend's ShowsPoints value is read even when no legend is drawn. Below, it forces
    // per-point entries for any chart kind.
    bool varyColors = plotArea.GetLegend().ShowsPoints;
    if (plotArea.HasLegend())
    {
      if (plotArea.GetChartArea().GetTextSettings().UseAntiAlias() && plotArea.GetLegend().GetFrame().GetTextSettings().UseAntiAlias())
        plotArea.GetRenderContext().SetTextRenderingHint(TextRenderingHint.AntiAlias);
      // Per-point entries are used only when nothing is on the secondary axis and either the first
      // series is a pie or doughnut or points are shown. Otherwise one text item is drawn per
      // series.
      if (secondarySeries.Count == 0 && (primaryFirst.GetKind() == TokenKind.Pie || primaryFirst.GetKind() == TokenKind.Doughnut || varyColors))
      {
        Series2 legendSeries = primaryFirst;
        // For doughnuts the legend follows a later series when its data-point count exceeds the
        // current choice's value count. Example: counts 3, 5, 4 switch to the second series at
        // index 1 and keep it, because 4 is not more than 5. Null lists are skipped.
        if (primaryFirst.GetBaseKind() == TokenKind.Doughnut || primaryFirst.GetBaseKind() == TokenKind.DoughnutExploded)
        {
          for (int index = 1; index < plotArea.GetSeries().Count; ++index)
          {
            if (plotArea.GetSeries().GetItem(index).GetDataPoints() != null && legendSeries.GetValues() != null && plotArea.GetSeries().GetItem(index).GetDataPoints().Count > legendSeries.GetValues().Count)
              legendSeries = plotArea.GetSeries().ItemAt(index);
          }
        }
        LayoutHelper.DrawLegendEntries(context, plotArea.GetLegend(), legendSeries);
      }
      else
      {
        LayoutHelper.DrawTextItems(context, plotArea.GetLegend(), primarySpecial, primaryFirst);
      }
      if (plotArea.GetChartArea().GetTextSettings().UseAntiAlias() && plotArea.GetLegend().GetFrame().GetTextSettings().UseAntiAlias())
        plotArea.GetRenderContext().SetTextRenderingHint(originalHint);
    }

    // The chart-area border is drawn last, over everything else, using the chart area's bounds.
    plotArea.GetChartArea().GetBorder().Draw(plotArea.GetChartArea().Bounds);
  }
}
