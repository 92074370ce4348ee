/*
 * Copies the layout and formatting that a chart model computes back into the records of a workbook
 * context: chart area, plot area, titles, axes and series. Render picks one of two model paths
 * from a render option. Each path reads a model through a NodeWriter, copies bounds, axis scales
 * and titles, then applies formats and series, and releases the model's renderer in a finally
 * block. RenderDocument runs a formats-only pass for chart-only contexts. Most positions are
 * rescaled so that the chart's width and height map to 4000 units, and series cells are matched to
 * model series by index, with a binary search as fallback.
 */
using System;
using System.Drawing;
using System.Web;
using System.Windows.Forms;

internal class ChartLayoutWriter {
    /// <summary>
    /// Picks the ChartModel path when the model engine option is on and the ChartModel4 path
    /// otherwise; both write into the same context records.
    /// </summary>
    internal void Render(WorkbookContext2 context, bool flag) {
        if (context.GetOptions().GetRenderOptions().IsModelEngineEnabled())
            ApplyModelLayout(context, flag);
        else
            ApplyAlternateModelLayout(context, flag);
    }

    /// <summary>
    /// Reads a ChartModel4 and copies its layout into the context. A null model returns before
    /// anything is written, but the finally block still runs, so it checks for null before
    /// releasing the renderer.
    /// </summary>
    private void ApplyAlternateModelLayout(WorkbookContext2 context, bool flag) {

        // The NodeWriter is disposed by the using block, which runs after the finally block has
        // released the model's renderer.
        using (NodeWriter reader = new NodeWriter(null)) {

            ChartModel4 chart = null;
            try {
                chart = reader.ReadAlternateModel(context);
                if (chart == null)
                    return;
                Rectangle outerBounds = chart.GetOuterBounds();
                Rectangle chartBounds = chart.GetLayout().GetScaledBounds();
                // Full-size charts take the chart area from the model's scaled layout, and other
                // charts from the outer bounds. In both cases the inner bounds come from the
                // scaled layout.
                if (chart.IsFullSize()) {
                    context.GetChartArea().SetBounds(chartBounds.X, chartBounds.Y,
                        chartBounds.Width, chartBounds.Height);
                }
                else {
                    context.GetChartArea().SetBounds(outerBounds.X, outerBounds.Y,
                        outerBounds.Width, outerBounds.Height);
                }
                context.GetChartArea().SetInnerBounds(chartBounds.X, chartBounds.Y, chartBounds.Width, chartBounds.Height);
                Rectangle plotBounds = chart.GetPlotArea().GetLayout().GetScaledBounds();
                ChartLayoutInfo plotArea = context.GetPlotArea();
                plotArea.SetBounds(plotBounds.X, plotBounds.Y, plotBounds.Width, plotBounds.Height);
                // Axis titles are applied before the scales on this path, while ApplyModelLayout
                // applies them after the chart title.
                ApplyAlternateAxes(context, chart);
                // Secondary axes go through ApplyAutoScaleValues, which only overwrites values
                // flagged as automatic. Primary axes go through ApplyAxisScale, which always
                // overwrites minimum, maximum and units.
                ApplyAutoScaleValues(context.GetSecondaryCategoryAxis(), (ElementSink) chart.GetSecondaryCategoryAxis());
                ApplyAxisScale(context.GetPrimaryCategoryAxis(), chart.GetPrimaryCategoryScale(), chart.IsHorizontal());
                ApplyAutoScaleValues(context.GetSecondaryValueAxis(), (ElementSink) chart.GetSecondaryValueAxis());
                ApplyAxisScale(context.GetPrimaryValueAxis(), chart.GetPrimaryValueScale(), chart.IsHorizontal());
                CellInfo3 title = context.FindTitle();
                if (title != null) {
                    // An auto-text title takes the model's text only when that text is non-empty,
                    // so an empty model title keeps the existing text. Bounds are written only if
                    // the title then has text.
                    if (title.IsAutoText() && chart.GetTitle().GetText() != "") {
                        title.SetText(chart.GetTitle().GetText());
                    }
                    if (title.GetText() != null && title.GetText() != "") {
                        // Relative bounds come from the layout's default bounds and absolute
                        // bounds from its current scaled bounds. Left and top repeat the absolute
                        // position.
                        Rectangle defaultBounds = chart.GetTitleShape().GetLayout().GetScaledDefaultBounds();
                        title.SetRelativeBounds(defaultBounds.X, defaultBounds.Y, defaultBounds.Width, defaultBounds.Height);
                        Rectangle titleBounds = chart.GetTitleShape().GetLayout().GetScaledBounds();
                        title.SetBounds(titleBounds.X, titleBounds.Y, titleBounds.Width, titleBounds.Height);
                        title.SetLeft(titleBounds.X);
                        title.SetTop(titleBounds.Y);
                    }
                }
                // This call has no chart argument, so it resolves to the two-argument ApplySeries,
                // which copies no data-label bounds.
                ApplySeries(context.GetSeriesCells(), chart.GetSeries());
            }
            finally {
                // Runs on early return and on exceptions. The chart is still null if
                // ReadAlternateModel returned null or threw.
                if (chart != null && chart.GetRenderer() != null) {
                    (chart.GetRenderer()).Release();
                }
            }
        }
    }

    /// <summary>
    /// Applies the titles of all four axes in a fixed order: primary category, primary value,
    /// secondary category, secondary value.
    /// </summary>
    private void ApplyAlternateAxes(WorkbookContext2 context, ChartModel4 chart) {
        ApplyAxisTitle(context.GetPrimaryCategoryAxis(), chart.GetPrimaryCategoryAxis());
        ApplyAxisTitle(context.GetPrimaryValueAxis(), chart.GetPrimaryValueAxis());
        ApplyAxisTitle(context.GetSecondaryCategoryAxis(), chart.GetSecondaryCategoryAxis());
        ApplyAxisTitle(context.GetSecondaryValueAxis(), chart.GetSecondaryValueAxis());
    }

    /// <summary>
    /// The display mode is copied before the title null check, so axes without a title still
    /// receive it. The title's relative bounds are computed by rescaling the layout's
    /// originalBounds to 4000 units per chart dimension. For example, X = 150 on a chart 600 wide
    /// gives 150 * 4000 / 600 = 1000.
    /// </summary>
    private void ApplyAxisTitle(CellFormatSource axis, ChartSeries2 source) {

        axis.SetDisplayMode(ColorConverter.MapToModeResult(source.GetDisplayMode()));
        CellInfo3 title = axis.GetTitle();
        if (title == null)
            return;

        if (title.IsAutoText() && source.GetTitle().GetText() != "") {
            title.SetText(source.GetTitle().GetText());
        }

        if (title.GetText() != null && title.GetText() != "") {
            // Rectangle is a struct, so this local is a copy, and the rescaling below does not
            // change the layout's originalBounds.
            Rectangle bounds = source.GetTitleShape().GetLayout().originalBounds;
            bounds.X = bounds.X * 4000 / source.GetChartSize().GetWidth();
            bounds.Y = bounds.Y * 4000 / source.GetChartSize().GetHeight();
            bounds.Width = bounds.Width * 4000 / source.GetChartSize().GetWidth();
            bounds.Height = bounds.Height * 4000 / source.GetChartSize().GetHeight();
            title.SetRelativeBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);

            // Absolute bounds come from the scaled layout, not from the rescaled copy above.
            Rectangle scaledBounds = source.GetTitleShape().GetLayout().GetScaledBounds();
            title.SetBounds(scaledBounds.X, scaledBounds.Y, scaledBounds.Width, scaledBounds.Height);
            title.SetLeft(scaledBounds.X);
            title.SetTop(scaledBounds.Y);
        }
    }

    /// <summary>
    /// Reads a ChartModel and copies its layout into the context. The steps are: frame-based
    /// bounds, axis scales, plot metrics, chart title, axis titles, and finally formats and series
    /// through ApplyChartFormats. The renderer is released in the finally block whether or not the
    /// model was read.
    /// </summary>
    private void ApplyModelLayout(WorkbookContext2 context, bool flag) {

        using (NodeWriter reader = new NodeWriter(null)) {

            ChartModel chart = null;
            try {
                chart = reader.ReadModel(context);
                if (chart == null)
                    return;
                Rectangle outerBounds = chart.GetOuterBounds();
                Rectangle chartBounds = chart.GetChartArea().GetBounds();
                // Same choice as the alternate path: a full-size chart uses the chart-area frame
                // bounds, any other chart uses the outer bounds, and the inner bounds always come
                // from the frame.
                if (chart.IsFullSize()) {
                    context.GetChartArea().SetBounds(chartBounds.X, chartBounds.Y,
                        chartBounds.Width, chartBounds.Height);
                }
                else {
                    context.GetChartArea().SetBounds(outerBounds.X, outerBounds.Y,
                        outerBounds.Width, outerBounds.Height);
                }
                context.GetChartArea().SetInnerBounds(chartBounds.X, chartBounds.Y, chartBounds.Width, chartBounds.Height);
                Rectangle plotBounds = chart.GetPlotArea().GetFrame().GetBounds();
                ChartLayoutInfo plotArea = context.GetPlotArea();
                plotArea.SetBounds(plotBounds.X, plotBounds.Y, plotBounds.Width, plotBounds.Height);
                ApplyAutoScaleValues(context.GetSecondaryCategoryAxis(), (ElementSink) chart.GetSecondaryCategoryAxis());
                ApplyAxisScale(context.GetPrimaryCategoryAxis(), chart.GetPrimaryCategoryScale(), chart.IsHorizontal());
                ApplyAutoScaleValues(context.GetSecondaryValueAxis(), (ElementSink) chart.GetSecondaryValueAxis());
                ApplyAxisScale(context.GetPrimaryValueAxis(), chart.GetPrimaryValueScale(), chart.IsHorizontal());
                // Writes plot metrics only for full-size charts; see ApplyPlotMetrics.
                ApplyPlotMetrics(context, chart);
                CellInfo3 title = context.FindTitle();
                if (title != null) {
                    if (title.IsAutoText() && chart.GetTitle().GetText() != "")
                        title.SetText(chart.GetTitle().GetText());

                    if (title.GetText() != null && title.GetText() != "") {
                        // Unlike the alternate path, this path sets no separate left and top for
                        // the chart title.
                        Rectangle defaultBounds = chart.GetTitleShape().GetFrame().GetDefaultBounds();
                        title.SetRelativeBounds(defaultBounds.X, defaultBounds.Y, defaultBounds.Width, defaultBounds.Height);
                        Rectangle titleBounds = chart.GetTitleShape().GetFrame().GetBounds();
                        title.SetBounds(titleBounds.X, titleBounds.Y, titleBounds.Width, titleBounds.Height);
                    }
                }
                ApplyAxisTitle(context.GetPrimaryCategoryAxis(), chart.GetPrimaryCategoryAxis());
                ApplyAxisTitle(context.GetPrimaryValueAxis(), chart.GetPrimaryValueAxis());
                ApplyAxisTitle(context.GetSecondaryCategoryAxis(), chart.GetSecondaryCategoryAxis());
                ApplyAxisTitle(context.GetSecondaryValueAxis(), chart.GetSecondaryValueAxis());
                // Applies frame, axis and series formats and, for auto-shape contexts, plot and
                // wall formats. The same method is reused by ApplyChartFormats' caller
                // ApplyChartBounds.
                ApplyChartFormats(context, chart);
            }
            finally {
                if (chart != null && chart.GetRenderer() != null) {
                    (chart.GetRenderer()).Release();
                }
            }
        }
    }

    /// <summary>
    /// Overload for the ChartModel path. It sets no display mode and rescales the frame's
    /// areaBounds to 4000 units per chart dimension. For example, Height = 50 on a chart 400 high
    /// gives 50 * 4000 / 400 = 500.
    /// </summary>
    private void ApplyAxisTitle(CellFormatSource axis, AxisScale source) {

        CellInfo3 title = axis.GetTitle();
        if (title == null)
            return;

        if (title.IsAutoText() && source.GetTitle().GetText() != "") {
            title.SetText(source.GetTitle().GetText());
        }

        if (title.GetText() != null && title.GetText() != "") {
            // A struct copy of areaBounds, so the rescaling below leaves the frame unchanged.
            Rectangle bounds = source.GetTitleShape().GetFrame().areaBounds;
            bounds.X = bounds.X * 4000 / source.GetChartSize().GetWidth();
            bounds.Y = bounds.Y * 4000 / source.GetChartSize().GetHeight();
            bounds.Width = bounds.Width * 4000 / source.GetChartSize().GetWidth();
            bounds.Height = bounds.Height * 4000 / source.GetChartSize().GetHeight();
            title.SetRelativeBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);

            Rectangle scaledBounds = source.GetTitleShape().GetFrame().GetBounds();
            title.SetBounds(scaledBounds.X, scaledBounds.Y, scaledBounds.Width, scaledBounds.Height);
        }
    }

    /// <summary>
    /// Copies an axis scale into a primary axis. The cross value is copied only when the axis's
    /// cross mode is 0 or the scale's axis kind is Automatic, and, within that, only if the axis
    /// marks its crossing as automatic. Minimum, maximum and major and minor units are always
    /// overwritten. Unit scales and the base unit are copied only for a non-zero axis kind,
    /// converted through ToDateBase.
    /// </summary>
    private void ApplyAxisScale(CellFormatSource axis, ElementSink scale, bool horizontal) {
        if (axis.GetCrossMode() == 0 || scale.GetAxisKind() == LabelPosition2.Automatic) {
            if (axis.IsCrossAuto())
                axis.SetCrossValue(scale.GetCrossValue());
        }

        axis.SetMinimum(scale.GetMinimum());
        axis.SetMaximum(scale.GetMaximum());
        // For axis kind 0 the unit scales and base unit keep their existing values.
        if (scale.GetAxisKind() != 0) {
            axis.SetMajorUnitScale(ToDateBase(scale.GetMajorUnitScale()));
            axis.SetMinorUnitScale(ToDateBase(scale.GetMinorUnitScale()));
        }
        axis.SetMajorUnit(scale.GetMajorUnit());
        axis.SetMinorUnit(scale.GetMinorUnit());
        if (scale.GetAxisKind() != 0)
            axis.SetBaseUnit(ToDateBase(scale.GetBaseUnit()));
    }

    /// <summary>
    /// Used for secondary axes. Visibility is always copied, but each of minimum, maximum, major
    /// unit and minor unit is copied only when the axis flags it as automatic, so values fixed on
    /// the axis are kept.
    /// </summary>
    private void ApplyAutoScaleValues(CellFormatSource axis, ElementSink scale) {
        axis.SetVisible(scale.IsVisible());

        if (axis.IsMinimumAuto())
            axis.SetMinimum(scale.GetMinimum());

        if (axis.IsMaximumAuto())
            axis.SetMaximum(scale.GetMaximum());

        if (axis.IsMajorUnitAuto())
            axis.SetMajorUnit(scale.GetMajorUnit());

        if (axis.IsMinorUnitAuto())
            axis.SetMinorUnit(scale.GetMinorUnit());
    }

    /// <summary>
    /// Fast path: if the item at position index reports GetIndex equal to index, it is returned
    /// directly. Otherwise the whole list is searched by GetSortedIndex. An index at or past Count
    /// yields null without any lookup.
    /// </summary>
    private DataSeries FindSeries(SeriesCollection2 seriesList, int index) {
        if (index >= seriesList.Count) {
            return null;
        }

        DataSeries series = seriesList.GetItem(index);
        if (series.GetIndex() != index) {
            return SearchSeries(seriesList, index, 0, seriesList.Count - 1);
        }
        return series;
    }

    /// <summary>
    /// Binary search by GetSortedIndex that requires the items from low to high to be in ascending
    /// sorted-index order. It checks both ends before the middle, so recursive calls shrink the
    /// range by excluding the endpoints already compared. For example, with sorted indices
    /// [0,2,5,7,9] and a search for 7: the ends 0 and 9 fail, the middle 5 is lower, and the call
    /// on (3,3) finds 7. It returns null when no item matches.
    /// </summary>
    private DataSeries SearchSeries(SeriesCollection2 seriesList, int index, int low, int high) {
        // Ranges of one or two items are compared directly, so recursion never reaches an empty
        // range.
        switch (high - low) {
            case 0:
                DataSeries single = seriesList.GetItem(low);
                if (index == single.GetSortedIndex())
                    return single;
                return null;
            case 1:
                DataSeries first = seriesList.GetItem(low);
                DataSeries second = seriesList.GetItem(high);

                if (index == first.GetSortedIndex()) {
                    return first;
                }
                if (index == second.GetSortedIndex()) {
                    return second;
                }
                return null;
        }
        DataSeries lowest = seriesList.GetItem(low);
        DataSeries highest = seriesList.GetItem(high);
        if (index > highest.GetSortedIndex()) {
            return null;
        }
        if (index == highest.GetSortedIndex()) {
            return highest;
        }
        // An index at or below the lowest sorted index can only match that item itself.
        if (index <= lowest.GetSortedIndex()) {
            if (index == lowest.GetSortedIndex())
                return lowest;
            return null;
        }
        // Since high - low is at least 2 here, middle lies strictly between low and high.
        int middle = (high + low) / 2;
        DataSeries center = seriesList.GetItem(middle);
        if (index > center.GetSortedIndex()) {
            // If only high remains on the upper side, it was already compared above, so there is
            // no match.
            if (high - middle == 1)
                return null;
            return SearchSeries(seriesList, index, middle + 1, high - 1);
        }
        if (index == center.GetSortedIndex()) {
            return center;
        }
        // Likewise, if only low remains below the middle, it was already compared.
        if (middle - low == 1)
            return null;
        return SearchSeries(seriesList, index, low + 1, middle - 1);
    }

    /// <summary>
    /// Rescales a rectangle so that the source's width and height map to 4000 units. Adding 0.5
    /// before the int cast rounds non-negative results to the nearest unit. For example, X = 50 on
    /// width 300 gives 666.67 + 0.5, which becomes 667.
    /// </summary>
    private Rectangle ToChartUnits(Rectangle bounds, IWorksheetSource source) {
        Rectangle result = Rectangle.Empty;
        result.X = (int) (bounds.X * 4000.0f / source.GetWidth() + 0.5);
        result.Y = (int) (bounds.Y * 4000.0f / source.GetHeight() + 0.5);
        result.Width = (int) (bounds.Width * 4000.0f / source.GetWidth() + 0.5);
        result.Height = (int) (bounds.Height * 4000.0f / source.GetHeight() + 0.5);
        return result;
    }

    /// <summary>
    /// Only full-size charts write plot metrics. Each value is rescaled to 4000 units and rounded
    /// with +0.5. Top is derived from the vertical center minus half the height: center 300 and
    /// height 200 on a chart 800 high give (300 - 100) * 4000 / 800 = 1000. Depth is scaled by the
    /// chart width.
    /// </summary>
    private void ApplyPlotMetrics(WorkbookContext2 context, ChartModel chart) {
        if (chart.IsFullSize()) {
            FormulaInfo plotFormat = context.GetPlotFormat();
            Metrics metrics = chart.GetMetrics();
            plotFormat.SetLeft((int) (metrics.GetLeft() * 4000.0f / chart.GetWidth() + 0.5));
            plotFormat.SetTop((int) ((metrics.GetCenterY() - metrics.GetHeight() / 2.0f) * 4000.0f /
                            chart.GetHeight() + 0.5));
            plotFormat.SetWidth((int) (metrics.GetWidth() * 4000.0f / chart.GetWidth() + 0.5));
            plotFormat.SetHeight((int) (metrics.GetHeight() * 4000.0f / chart.GetHeight() + 0.5));
            plotFormat.SetDepth((int) (metrics.GetDepth() * 4000.0f / chart.GetWidth() + 0.5));
        }
    }

    /// <summary>
    /// Months and Years map to their DateBase counterparts, and every other value falls through to
    /// Days.
    /// </summary>
    private DateBase ToDateBase(AxisScale2 scale) {
        switch (scale) {
            case AxisScale2.Months:
                return DateBase.Months;
            case AxisScale2.Years:
                return DateBase.Years;
        }
        return DateBase.Days;
    }

    /// <summary>
    /// Does nothing unless the context kind is ChartOnly.
    /// </summary>
    internal void RenderDocument(WorkbookContext2 context) {
        if (context.GetKind() == ContextKind.ChartOnly) {
            ApplyChartBounds(context);
        }
    }

    /// <summary>
    /// Formats-only pass. It reads a ChartModel with boundsOnly set, applies formats, and resets
    /// bounds only when the title is deleted. The renderer is released in the finally block as in
    /// the other paths.
    /// </summary>
    private void ApplyChartBounds(WorkbookContext2 context) {
        using (NodeWriter reader = new NodeWriter(null)) {
            // Set before ReadModel so that it applies to this read.
            reader.boundsOnly = true;
            ChartModel chart = null;
            try {
                chart = reader.ReadModel(context);
                if (chart == null)
                    return;
                ApplyChartFormats(context, chart);
                // A deleted title on a chart area that is not collapsed clears the title frame's
                // text and bounds. The chart area's outer and inner bounds are then re-taken from
                // the model.
                if (!chart.GetChartArea().IsCollapsed() && chart.IsTitleDeleted()) {
                    context.GetTitleFrame().SetText("");
                    context.GetTitleFrame().SetBounds(0, 0, 0, 0);
                    Rectangle bounds = chart.GetOuterBounds();
                    context.GetChartArea().SetBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                    bounds = chart.GetChartArea().GetBounds();
                    context.GetChartArea().SetInnerBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                }
            }
            finally {
                if (chart != null) {
                    if (chart.GetRenderer() != null) {
                        (chart.GetRenderer()).Release();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies fill and line to the outer frame, chart area and plot area, to the title frame when
    /// the context has a title, and to all four axes and the series. The auto-shape check is
    /// computed once up front.
    /// </summary>
    private void ApplyChartFormats(WorkbookContext2 context, ChartModel chart) {
        if (chart == null)
            return;

        bool isAutoShape = ShapeCollection2.IsAutoShapeKind(context.GetShapeKind());
        ApplyBlockFormat((BlockContext) context.GetOuterFrame(), chart.GetOuterFrame(), context);
        ApplyBlockFormat((BlockContext) context.GetChartArea(), chart.GetChartArea(), context);
        ApplyBlockFormat((BlockContext) context.GetPlotArea(), chart.GetPlotArea().GetFrame(), context);
        if (context.FindTitle() != null) {
            ApplyBlockFormat((BlockContext) context.GetTitleFrame(), chart.GetTitleShape().GetFrame(), context);
        }
        ApplyAxisFormats(context.GetPrimaryCategoryAxis(), chart.GetPrimaryCategoryAxis());
        ApplyAxisFormats(context.GetPrimaryValueAxis(), chart.GetPrimaryValueAxis());
        ApplyAxisFormats(context.GetSecondaryCategoryAxis(), chart.GetSecondaryCategoryAxis());
        ApplyAxisFormats(context.GetSecondaryValueAxis(), chart.GetSecondaryValueAxis());
        ApplySeries(context.GetSeriesCells(), chart.GetSeries(), chart);
        // Only for auto-shape contexts: a chart-area fill mode still 0 after formatting becomes
        // None, and plot and wall fills and borders are copied.
        if (isAutoShape) {
            if (context.GetChartArea().GetFill().GetFillMode() == 0) {
                context.GetChartArea().GetFill().SetFillMode(CellAlignment2.None);
            }
            ApplyFill((AttrList) context.GetPlotFormat(), chart.GetPlotFormat().GetFill());
            ApplyLine(context.GetPlotFormat().GetBorderLine(), chart.GetPlotFormat().GetLine(), context);
            ApplyFill((AttrList) context.GetWallFormat(), chart.GetWallFormat().GetFill());
            ApplyLine(context.GetWallFormat().GetBorderLine(), chart.GetWallFormat().GetLine(), context);
        }
    }

    /// <summary>
    /// Applies the segment's fill and line to the target block.
    /// </summary>
    private void ApplyBlockFormat(BlockContext target, Segment source, WorkbookContext2 context) {
        ApplyFill(target.GetFill(), source.GetFill());
        ApplyLine(target.GetLine(), source.GetLine(), context);
    }

    /// <summary>
    /// Acts only when the target fill mode is 0. For gradient, texture, picture, pattern and tile
    /// sources the target is left alone and the source stroke's mode is set to None. For any other
    /// kind, a non-empty color is copied; an empty color instead sets the source's mode to None.
    /// </summary>
    private void ApplyFill(AttrList fill, StrokeStyle stroke) {
        if (fill.GetFillMode() != 0) {
            return;
        }
        CellKind2 kind = stroke.GetKind();
        switch (kind) {
            case CellKind2.Gradient:
            case CellKind2.Texture:
            case CellKind2.Picture:
            case CellKind2.Pattern:
            case CellKind2.Tile:
                stroke.SetMode(AlignmentKind2.None);
                return;
        }
        Color color = stroke.GetColor();
        if (!color.IsEmpty) {
            fill.SetColor(stroke.GetColor());
        }
        else {
            stroke.SetMode(AlignmentKind2.None);
        }
    }

    /// <summary>
    /// Acts only when the target line mode is 0. An empty source color makes the line Automatic and
    /// stops there. Otherwise the color is copied and, if the weight is not automatic and the
    /// source width is non-zero, the weight becomes width * 72 / dpi; for example, width 2 at 96
    /// dpi gives 1.5.
    /// </summary>
    private void ApplyLine(AttributeRecord line, ArrowLineStyle style, WorkbookContext2 context) {
        if (line.GetLineMode() != 0) {
            return;
        }
        Color color = style.LineColor();
        if (color.IsEmpty) {
            line.SetColor(ValueKind4.Automatic);
            return;
        }
        line.SetColor(style.LineColor());
        if (!line.IsAutoWeight() && style.ArrowSettingsView().GetWidth() != 0.0) {
            line.SetWeight(style.ArrowSettingsView().GetWidth()
                * 72.0 / context.GetOptions().GetDpi());
        }
    }

    /// <summary>
    /// The pattern is set only when the target's pattern kind is 0. Fill and line follow, using the
    /// format's own context for the dpi.
    /// </summary>
    private void ApplyFormat(AttributeBuilder format, FontModel source) {
        if (format.GetPatternKind() == 0) {
            format.SetPattern(ColorConverter.MapToHatchStyle(source.GetPattern()));
        }
        ApplyFill(format.GetFill(), source.GetFill());
        ApplyLine(format.GetLine(), source.GetLine(), format.GetContext());
    }

    /// <summary>
    /// Invisible axes are skipped entirely. The title and line frames are formatted only when
    /// present, and a fill mode still 0 afterwards becomes None. The major and minor grid lines
    /// both take the source's single grid line.
    /// </summary>
    private void ApplyAxisFormats(CellFormatSource axis, AxisScale source) {
        if (!source.IsVisible()) {
            return;
        }

        if (axis.GetTitle() != null) {
            ApplyBlockFormat((BlockContext) axis.GetTitleFrame(), source.GetTitleShape().GetFrame(), axis.GetContext());
            if (axis.GetTitleFrame().GetFill().GetFillMode() == 0) {
                axis.GetTitleFrame().GetFill().SetFillMode(CellAlignment2.None);
            }
        }

        if (axis.GetLineFormat() != null) {
            ApplyBlockFormat((BlockContext) axis.GetLineFrame(), source.GetLineShape().GetFrame(), axis.GetContext());
            if (axis.GetLineFrame().GetFill().GetFillMode() == 0) {
                axis.GetLineFrame().GetFill().SetFillMode(CellAlignment2.None);
            }
        }

        ApplyLine(axis.GetAxisLine(), source.GetAxisLine(), axis.GetContext());
        ApplyLine(axis.GetMajorGridLine(), source.GetGridLine(), axis.GetContext());
        ApplyLine(axis.GetMinorGridLine(), source.GetGridLine(), axis.GetContext());
    }

    /// <summary>
    /// For each series cell, finds the model series by the cell's series index and skips the cell
    /// if there is none. It copies visibility and formats, then per-point geometry and formats,
    /// data-label bounds, and label lines.
    /// </summary>
    private void ApplySeries(CellCollection cells, SeriesCollection2 seriesList, ChartModel chart) {
        for (int cellIndex = 0; cellIndex < cells.Count; cellIndex++) {
            CellRecord3 cell = cells.GetItem(cellIndex);
            DataSeries series = FindSeries(seriesList, cell.GetSeriesIndex());
            if (series == null)
                continue;

            cell.SetVisible(series.IsVisible());
            // Group-kind cells skip series-level formats, but their points are always formatted
            // below.
            if (!ShapeCollection2.IsGroupKind(cell.GetShapeKind())) {
                ApplyFormat(cell.GetFormat(), series.GetFormat());
                ApplyLine(cell.GetLine(), series.GetLine(), cells.GetContext());
                ApplyFormat(cell.GetMarkerFormat(), series.GetMarkerFormat());
            }

            // Pairs model points with cell points by position, and skips a position where either
            // side is null.
            for (int pointIndex = 0; pointIndex < series.GetPointList().Count; pointIndex++) {
                DataPoint2 point = series.GetPoints().GetItem(pointIndex);
                CellRecord7 target = cell.GetPoints().GetItem(pointIndex);
                if (target == null || point == null)
                    continue;

                target.SetSize(point.GetSize());
                target.SetLocation(point.GetLocation());
                // Point bounds are rescaled to 4000 units and truncated by the int cast, without
                // the +0.5 rounding used in ToChartUnits.
                float x = (point.GetBounds().X * 4000.0f / series.GetChartSize().GetWidth());
                float y = (point.GetBounds().Y * 4000.0f / series.GetChartSize().GetHeight());
                float width = (point.GetBounds().Width * 4000.0f / series.GetChartSize().GetWidth());
                float height = (point.GetBounds().Height * 4000.0f / series.GetChartSize().GetHeight());
                target.SetLocation((int) x, (int) y);
                target.SetSize((int) width, (int) height);

                // Point formats are copied only when the point already has a format, line or
                // marker record, or when the cell is a group kind.
                if (target.FindFormat() != null || target.FindLine() != null || target.FindMarker() != null
                    || ShapeCollection2.IsGroupKind(cell.GetShapeKind())) {
                    ApplyFormat(target.GetFormat(), point.GetFormat());
                    ApplyLine(target.GetLine(), point.GetLine(), cells.GetContext());
                    ApplyFormat(target.GetMarker(), point.GetMarkerFormat());
                }

                if (point.GetLabel().IsVisible()) {
                    Rectangle labelBounds = point.GetLabel().GetFrame().areaBounds;
                    // The label area is padded by CellRenderer3.Gap on every side vertically, and
                    // horizontally only for horizontal labels. For example, a height of H becomes
                    // H + 2 * Gap. The padded area gives relative bounds, and the unpadded
                    // contentBounds give bounds.
                    if (point.GetLabel().IsHorizontal()) {
                        labelBounds.X -= CellRenderer3.Gap;
                        labelBounds.Width += 2 * CellRenderer3.Gap;
                    }
                    labelBounds.Y -= CellRenderer3.Gap;
                    labelBounds.Height += 2 * CellRenderer3.Gap;
                    Rectangle relativeBounds = ToChartUnits(labelBounds, (IWorksheetSource) chart);
                    target.GetLabelBounds().SetRelativeBounds(relativeBounds.X, relativeBounds.Y, relativeBounds.Width, relativeBounds.Height);
                    Rectangle textBounds = point.GetLabel().GetFrame().contentBounds;
                    Rectangle relativeTextBounds = ToChartUnits(textBounds, (IWorksheetSource) chart);
                    target.GetLabelBounds().SetBounds(relativeTextBounds.X, relativeTextBounds.Y, relativeTextBounds.Width, relativeTextBounds.Height);
                }
            }

            // Label lines are paired by position, and a missing model label is skipped.
            for (int labelIndex = 0; labelIndex < cell.GetLabels().Count; labelIndex++) {
                Cell2 label = cell.GetLabels().GetItem(labelIndex);
                CellBorder border = series.GetLabels().GetItem(labelIndex);
                if (border != null) {
                    ApplyLine((AttributeRecord) label, border.GetLine(), cells.GetContext());
                }
            }
        }
    }

    /// <summary>
    /// Overload that takes fill from the layout's sizer and line from its border.
    /// </summary>
    private void ApplyBlockFormat(BlockContext target, CellLayout source, WorkbookContext2 context) {
        ApplyFill(target.GetFill(), source.GetSizer());
        ApplyLine(target.GetLine(), source.GetBorder(), context);
    }

    /// <summary>
    /// Acts only when the target fill mode is 0. It has no kind check: a non-empty color is copied,
    /// and an empty one sets the source brush mode to None.
    /// </summary>
    private void ApplyFill(AttrList fill, BrushModel brush) {
        if (fill.GetFillMode() != 0) {
            return;
        }
        Color color = brush.GetColor();
        if (!color.IsEmpty) {
            fill.SetColor(brush.GetColor());
        }
        else {
            brush.SetMode(AlignmentKind2.None);
        }
    }

    /// <summary>
    /// Same rules as the other ApplyLine: mode 0 only, empty color becomes Automatic, and the
    /// weight is converted as width * 72 / dpi when it is not automatic and non-zero.
    /// </summary>
    private void ApplyLine(AttributeRecord line, AxisLabelOptions options, WorkbookContext2 context) {
        if (line.GetLineMode() != 0) {
            return;
        }
        Color color = options.GetColor();
        if (color.IsEmpty) {
            line.SetColor(ValueKind4.Automatic);
            return;
        }
        line.SetColor(options.GetColor());
        if (!line.IsAutoWeight() && options.Format().GetWidth() != 0.0) {
            line.SetWeight(options.Format().GetWidth()
                * 72.0 / context.GetOptions().GetDpi());
        }
    }

    /// <summary>
    /// Takes the pattern when the pattern kind is 0, the fill from the source's line metrics and
    /// the line from its brush.
    /// </summary>
    private void ApplyFormat(AttributeBuilder format, CellBorder2 source) {
        if (format.GetPatternKind() == 0) {
            format.SetPattern(ColorConverter.MapToHatchStyle(source.GetPattern()));
        }
        ApplyFill(format.GetFill(), source.GetLineMetrics());
        ApplyLine(format.GetLine(), source.GetBrush(), format.GetContext());
    }

    /// <summary>
    /// Series pass for the ChartModel4 path. It differs from the three-argument overload in having
    /// no group-kind handling and no data-label bounds or label lines. Point bounds are truncated
    /// in the same way.
    /// </summary>
    private void ApplySeries(CellCollection cells, SeriesCollection seriesList) {
        for (int cellIndex = 0; cellIndex < cells.Count; cellIndex++) {
            CellRecord3 cell = cells.GetItem(cellIndex);
            ChartModel3 series = FindSeries(seriesList, cell.GetSeriesIndex());
            if (series == null)
                continue;

            cell.SetVisible(series.IsVisible());
            ApplyFormat(cell.GetFormat(), series.GetFormat());
            ApplyLine(cell.GetLine(), series.GetLine(), cells.GetContext());
            ApplyFormat(cell.GetMarkerFormat(), series.GetMarkerFormat());

            for (int pointIndex = 0; pointIndex < series.GetPoints().Count; pointIndex++) {
                DataPoint3 point = series.GetPoints().GetItem(pointIndex);
                CellRecord7 target = cell.GetPoints().GetItem(pointIndex);
                if (target == null || point == null)
                    continue;

                target.SetSize(point.GetSize());
                target.SetLocation(point.GetLocation());
                RectangleF xBounds = point.GetBounds();
                float x = (xBounds.X * 4000.0f / series.GetChartSize().GetWidth());
                RectangleF yBounds = point.GetBounds();
                float y = (yBounds.Y * 4000.0f / series.GetChartSize().GetHeight());
                RectangleF widthBounds = point.GetBounds();
                float width = (widthBounds.Width * 4000.0f / series.GetChartSize().GetWidth());
                RectangleF heightBounds = point.GetBounds();
                float height = (heightBounds.Height * 4000.0f / series.GetChartSize().GetHeight());
                target.SetLocation((int) x, (int) y);
                target.SetSize((int) width, (int) height);

                // Point formats are copied only when the point already has a format, line or
                // marker record.
                if (target.FindFormat() != null || target.FindLine() != null || target.FindMarker() != null) {
                    ApplyFormat(target.GetFormat(), point.GetFormat());
                    ApplyLine(target.GetLine(), point.GetLine(), cells.GetContext());
                    ApplyFormat(target.GetMarker(), point.GetMarkerFormat());
                }
            }
        }
    }

    /// <summary>
    /// Same lookup as the DataSeries overload: GetIndex on the direct position first, and a binary
    /// search by sorted index when it does not match.
    /// </summary>
    private ChartModel3 FindSeries(SeriesCollection seriesList, int index) {
        if (index >= seriesList.Count) {
            return null;
        }

        ChartModel3 series = seriesList.GetItem(index);
        if (series.GetIndex() != index) {
            return SearchSeries(seriesList, index, 0, seriesList.Count - 1);
        }
        return series;
    }

    /// <summary>
    /// Same end-first binary search as the DataSeries overload, and it requires ascending
    /// GetSortedIndex order over the range from low to high.
    /// </summary>
    private ChartModel3 SearchSeries(SeriesCollection seriesList, int index, int low, int high) {
        switch (high - low) {
            case 0:
                ChartModel3 single = seriesList.GetItem(low);
                if (index == single.GetSortedIndex())
                    return single;
                return null;
            case 1:
                ChartModel3 first = seriesList.GetItem(low);
                ChartModel3 second = seriesList.GetItem(high);
                if (index == first.GetSortedIndex()) {
                    return first;
                }
                if (index == second.GetSortedIndex()) {
                    return second;
                }
                return null;
        }
        ChartModel3 lowest = seriesList.GetItem(low);
        ChartModel3 highest = seriesList.GetItem(high);
        if (index > highest.GetSortedIndex()) {
            return null;
        }
        if (index == highest.GetSortedIndex()) {
            return highest;
        }
        if (index <= lowest.GetSortedIndex()) {
            if (index == lowest.GetSortedIndex())
                return lowest;
            return null;
        }
        int middle = (high + low) / 2;
        ChartModel3 center = seriesList.GetItem(middle);
        if (index > center.GetSortedIndex()) {
            if (high - middle == 1)
                return null;
            return SearchSeries(seriesList, index, middle + 1, high - 1);
        }
        if (index == center.GetSortedIndex()) {
            return center;
        }
        if (middle - low == 1)
            return null;
        return SearchSeries(seriesList, index, low + 1, middle - 1);
    }
}
