/*
 * Copies the layout and formatting of a chart rendered by DocumentSerializer back into the records
 * held by a WorkbookContext2. RenderPage chooses between a series path built on CreateMetafile and
 * a data-series path built on CreateBitmapWriter, and RenderSlide sends chart-kind contexts to a
 * fit-to-page variant of the data-series path. Each path positions the plot area, legend anchor,
 * axes and title, then pushes fills, lines and markers into records whose formatting is still
 * automatic. Pixel coordinates are rescaled into a 0–4000 space relative to the rendered chart's
 * width and height. Series records are matched to rendered data by index, first directly and then
 * by a recursive search.
 */
using System.Drawing;

internal class SlideRenderer
{
    internal void RenderPage(WorkbookContext2 context, bool flag)
    {
        // The UseDataSeries option alone decides which rendering path runs, and the flag is passed
        // through unchanged to whichever path is chosen.
        if (context.GetSettings().GetOptions().UseDataSeries())
        {
            RenderDataSeriesPage(context, flag);
            return;
        }
        RenderSeriesPage(context, flag);
    }

    private void RenderSeriesPage(WorkbookContext2 context, bool flag)
    {
        // The serializer is disposed by the using block only after the finally below has released
        // the source's resources.
        using (DocumentSerializer serializer = new DocumentSerializer(null))
        {
            SeriesSource source = null;
            try
            {
                // When no source can be built, nothing in the context is touched, and the finally
                // skips the release because source is still null.
                source = serializer.CreateMetafile(context);
                if (source == null)
                {
                    return;
                }
                Rectangle bounds = source.GetBounds();
                Rectangle plotBounds = source.GetPlotLayout().GetInnerBounds();
                // With an inner layout, the plot area's outer bounds are the same as its inner
                // plot bounds. Otherwise they take the source's overall bounds, while the inner
                // bounds come from the plot layout either way.
                if (source.UsesInnerLayout())
                {
                    context.GetPlotArea().SetOuterBounds(plotBounds.X, plotBounds.Y, plotBounds.Width, plotBounds.Height);
                }
                else
                {
                    context.GetPlotArea().SetOuterBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                }
                context.GetPlotArea().SetInnerBounds(plotBounds.X, plotBounds.Y, plotBounds.Width, plotBounds.Height);
                // The legend's inner rectangle becomes the bounds of the context's anchor record.
                Rectangle legendBounds = source.GetLegendSource().GetShape().GetInnerBounds();
                AnchorRecord anchor = context.GetAnchor();
                anchor.SetBounds(legendBounds.X, legendBounds.Y, legendBounds.Width, legendBounds.Height);
                // Axis styles and titles are copied first. Secondary axes then receive only the
                // flag-level settings, and primary axes receive the full option set.
                ApplySeriesSourceAxes(context, source);
                ApplyAxisFlags(context.GetSecondaryCategoryAxis(), (ElementWriter2)source.GetSecondaryCategoryAxis());
                ApplyAxisOptions(context.GetPrimaryCategoryAxis(), source.GetCategoryAxisOptions(), source.IsHorizontal());
                ApplyAxisFlags(context.GetSecondaryValueAxis(), (ElementWriter2)source.GetSecondaryValueAxis());
                ApplyAxisOptions(context.GetPrimaryValueAxis(), source.GetValueAxisOptions(), source.IsHorizontal());
                TitleFrame title = context.GetTitle();
                if (title != null)
                {
                    // A default title takes the rendered text only when that text is non-empty.
                    // Bounds are copied only if the title ends up with non-empty text, and here
                    // they are used unscaled, along with a left/top position taken from the inner
                    // rectangle.
                    if (title.GetIsDefault() && source.GetTitle().GetText() != "")
                    {
                        title.SetText(source.GetTitle().GetText());
                    }
                    if (title.GetText() != null && title.GetText() != "")
                    {
                        Rectangle outer = source.GetTitleSource().GetShape().GetOuterBounds();
                        title.SetOuterBounds(outer.X, outer.Y, outer.Width, outer.Height);
                        Rectangle inner = source.GetTitleSource().GetShape().GetInnerBounds();
                        title.SetInnerBounds(inner.X, inner.Y, inner.Width, inner.Height);
                        ((BaseRecord3)title).SetLeft(inner.X);
                        ((BaseRecord3)title).SetTop(inner.Y);
                    }
                }
                // Series formats are applied last, after every layout step above has completed.
                ApplyLegacySeriesFormats(context.GetSeries(), source.GetSeriesData());
            }
            finally
            {
                // Running the release in finally frees the source's resources even when one of the
                // steps above throws.
                if (source != null && source.GetResources() != null)
                {
                    source.GetResources().Release();
                }
            }
        }
    }

    private void ApplySeriesSourceAxes(WorkbookContext2 context, SeriesSource source)
    {
        // The four axes are handled in a fixed order: primary category, primary value, secondary
        // category, secondary value.
        ApplyLegacyAxisTitle(context.GetPrimaryCategoryAxis(), source.GetPrimaryCategoryAxis());
        ApplyLegacyAxisTitle(context.GetPrimaryValueAxis(), source.GetPrimaryValueAxis());
        ApplyLegacyAxisTitle(context.GetSecondaryCategoryAxis(), source.GetSecondaryCategoryAxis());
        ApplyLegacyAxisTitle(context.GetSecondaryValueAxis(), source.GetSecondaryValueAxis());
    }

    private void ApplyLegacyAxisTitle(IRecordSink sink, LegacyAxis axis)
    {
        // The axis style is converted and set before the title check, so it is copied even when
        // the sink has no title.
        sink.SetStyle(Converter2.Convert(axis.GetStyle()));
        TitleFrame title = sink.GetTitle();
        if (title == null)
        {
            return;
        }
        if (title.GetIsDefault() && axis.GetTitle().GetText() != "")
        {
            title.SetText(axis.GetTitle().GetText());
        }
        // The negated comparison means the method stops when the title text is null or exactly the
        // empty string.
        if (title.GetText() == null || !(title.GetText() != ""))
        {
            return;
        }
        Rectangle rectangle = axis.GetTitleSource().GetShape().OuterRect;
        // The outer rectangle is rescaled to 4000 units with integer math, which multiplies first
        // and truncates. For example, X=151 on a 600-pixel-wide chart gives 604000/600 = 1006. The
        // inner bounds below are copied without rescaling.
        rectangle.X = rectangle.X * 4000 / axis.GetChartSize().GetWidth();
        rectangle.Y = rectangle.Y * 4000 / axis.GetChartSize().GetHeight();
        rectangle.Width = rectangle.Width * 4000 / axis.GetChartSize().GetWidth();
        rectangle.Height = rectangle.Height * 4000 / axis.GetChartSize().GetHeight();
        title.SetOuterBounds(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        Rectangle inner = axis.GetTitleSource().GetShape().GetInnerBounds();
        title.SetInnerBounds(inner.X, inner.Y, inner.Width, inner.Height);
        ((BaseRecord3)title).SetLeft(inner.X);
        ((BaseRecord3)title).SetTop(inner.Y);
    }

    /// <summary>
    /// Mirrors the series path, but it builds its source with CreateBitmapWriter and adds line
    /// layout. Axis titles are applied after the chart title, and the data-series formats are
    /// applied at the end.
    /// </summary>
    private void RenderDataSeriesPage(WorkbookContext2 context, bool flag)
    {
        using (DocumentSerializer serializer = new DocumentSerializer(null))
        {
            DataSeriesSource source = null;
            try
            {
                source = serializer.CreateBitmapWriter(context);
                if (source == null)
                {
                    return;
                }
                Rectangle bounds = source.GetBounds();
                Rectangle plotBounds = source.GetPlotLayout().GetInnerBounds();
                if (source.UsesInnerLayout())
                {
                    context.GetPlotArea().SetOuterBounds(plotBounds.X, plotBounds.Y, plotBounds.Width, plotBounds.Height);
                }
                else
                {
                    context.GetPlotArea().SetOuterBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                }
                context.GetPlotArea().SetInnerBounds(plotBounds.X, plotBounds.Y, plotBounds.Width, plotBounds.Height);
                Rectangle legendBounds = source.GetLegendSource().GetShape().GetInnerBounds();
                AnchorRecord anchor = context.GetAnchor();
                anchor.SetBounds(legendBounds.X, legendBounds.Y, legendBounds.Width, legendBounds.Height);
                ApplyAxisFlags(context.GetSecondaryCategoryAxis(), (ElementWriter2)source.GetSecondaryCategoryAxis());
                ApplyAxisOptions(context.GetPrimaryCategoryAxis(), source.GetCategoryAxisOptions(), source.IsHorizontal());
                ApplyAxisFlags(context.GetSecondaryValueAxis(), (ElementWriter2)source.GetSecondaryValueAxis());
                ApplyAxisOptions(context.GetPrimaryValueAxis(), source.GetValueAxisOptions(), source.IsHorizontal());
                // Line layout has its own guard and changes nothing unless the source uses an
                // inner layout.
                ApplyLineLayout(context, source);
                TitleFrame title = context.GetTitle();
                if (title != null)
                {
                    if (title.GetIsDefault() && source.GetTitle().GetText() != "")
                    {
                        title.SetText(source.GetTitle().GetText());
                    }
                    // Unlike the series path, only the outer and inner bounds are set here; the
                    // title's left/top position is left as it was.
                    if (title.GetText() != null && title.GetText() != "")
                    {
                        Rectangle outer = source.GetTitleSource().GetShape().GetOuterBounds();
                        title.SetOuterBounds(outer.X, outer.Y, outer.Width, outer.Height);
                        Rectangle inner = source.GetTitleSource().GetShape().GetInnerBounds();
                        title.SetInnerBounds(inner.X, inner.Y, inner.Width, inner.Height);
                    }
                }
                // Axis titles are applied here after the chart title, whereas the series path
                // applies them before the axis options.
                ApplyAxisTitle(context.GetPrimaryCategoryAxis(), source.GetPrimaryCategoryAxis());
                ApplyAxisTitle(context.GetPrimaryValueAxis(), source.GetPrimaryValueAxis());
                ApplyAxisTitle(context.GetSecondaryCategoryAxis(), source.GetSecondaryCategoryAxis());
                ApplyAxisTitle(context.GetSecondaryValueAxis(), source.GetSecondaryValueAxis());
                ApplyDataSeriesFormat(context, source);
            }
            finally
            {
                if (source != null && source.GetResources() != null)
                {
                    source.GetResources().Release();
                }
            }
        }
    }

    /// <summary>
    /// Same text and bounds logic as the series-path axis title, but it sets no axis style and no
    /// left/top position.
    /// </summary>
    private void ApplyAxisTitle(IRecordSink sink, ChartAxis axis)
    {
        TitleFrame title = sink.GetTitle();
        if (title == null)
        {
            return;
        }
        if (title.GetIsDefault() && axis.GetTitle().GetText() != "")
        {
            title.SetText(axis.GetTitle().GetText());
        }
        if (title.GetText() == null || !(title.GetText() != ""))
        {
            return;
        }
        Rectangle rectangle = axis.GetTitleSource().GetShape().OuterRect;
        rectangle.X = rectangle.X * 4000 / axis.GetChartSize().GetWidth();
        rectangle.Y = rectangle.Y * 4000 / axis.GetChartSize().GetHeight();
        rectangle.Width = rectangle.Width * 4000 / axis.GetChartSize().GetWidth();
        rectangle.Height = rectangle.Height * 4000 / axis.GetChartSize().GetHeight();
        title.SetOuterBounds(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        Rectangle inner = axis.GetTitleSource().GetShape().GetInnerBounds();
        title.SetInnerBounds(inner.X, inner.Y, inner.Width, inner.Height);
    }

    private void ApplyAxisOptions(IRecordSink sink, ElementWriter2 writer, bool horizontal)
    {
        // The printed setting is copied only when the sink's display mode is Automatic or the
        // writer is stored as Shown, and then only if the sink can print.
        if (sink.GetDisplayMode() == AxisDisplayMode.Automatic || writer.GetStorageMode() == StorageMode.Shown)
        {
            if (sink.CanPrint())
            {
                sink.SetPrinted(writer.GetPrinted());
            }
        }
        // Reversal, number format, lock state and label are copied unconditionally. Alignments are
        // copied only when the writer's storage mode is not Hidden.
        sink.SetReversed(writer.IsReversed());
        sink.SetNumberFormat(writer.GetNumberFormat());
        if (writer.GetStorageMode() != StorageMode.Hidden)
        {
            sink.SetHorizontalAlignment(ToAlignment(writer.GetHorizontalPosition()));
            sink.SetVerticalAlignment(ToAlignment(writer.GetVerticalPosition()));
        }
        sink.SetLocked(writer.GetLocked());
        sink.SetLabel(writer.GetLabel());
        if (writer.GetStorageMode() != StorageMode.Hidden)
        {
            // The label alignment is derived from the writer's scale through the same
            // LegendPosition-to-Alignment mapping.
            sink.SetLabelAlignment(ToAlignment(writer.GetScale()));
        }
    }

    private void ApplyAxisFlags(IRecordSink sink, ElementWriter2 writer)
    {
        // Visibility is always copied. Each remaining property is copied only when the sink
        // reports support for it, so sinks without that support keep their own values.
        sink.SetVisible(writer.IsVisible());
        if (sink.SupportsReversal())
        {
            sink.SetReversed(writer.IsReversed());
        }
        if (sink.SupportsNumberFormat())
        {
            sink.SetNumberFormat(writer.GetNumberFormat());
        }
        if (sink.SupportsLocking())
        {
            sink.SetLocked(writer.GetLocked());
        }
        if (sink.SupportsLabel())
        {
            sink.SetLabel(writer.GetLabel());
        }
    }

    private void ApplySeriesBounds(SeriesCollection series, ChartDataList dataList, DataSeriesSource source)
    {
        for (int i = 0; i < series.Count; i++)
        {
            CellRecord4 record = series.GetItem(i);
            ChartData data = FindChartData(dataList, record.GetIndex());
            int count = record.GetShapes().GetCount();
            if (data == null)
            {
                continue;
            }
            for (int j = 0; j < count; j++)
            {
                PointShape shape = record.GetShapes().GetItem(j);
                DataPoint point = data.GetPoints().GetItem(j);
                if (point == null)
                {
                    continue;
                }
                Rectangle rectangle = point.GetLayout().GetRects().OuterRect;
                if (point.GetLayout().ExtendsHorizontally())
                {
                    rectangle.X -= NumberFormatter.Margin;
                    rectangle.Width += 2 * NumberFormatter.Margin;
                }
                rectangle.Y -= NumberFormatter.Margin;
                rectangle.Height += 2 * NumberFormatter.Margin;
                Rectangle outer = ScaleRectangle(rectangle, (ChartWriter2)source);
                shape.Brush().SetOuterBounds(outer.X, outer.Y, outer.Width, outer.Height);
                Rectangle innerRect = point.GetLayout().GetRects().InnerRect;
                Rectangle inner = ScaleRectangle(innerRect, (ChartWriter2)source);
                shape.Brush().SetInnerBounds(inner.X, inner.Y, inner.Width, inner.Height);
            }
            for (int k = 0; k < record.GetCells().Count; k++)
            {
                CellRowBuffer cell = record.GetCells().GetItem(k);
                AlignmentMode column = data.GetColumns().GetItem(k);
                if (column == null)
                {
                    continue;
                }
                Rectangle outerRect = column.GetLayout().GetRects().OuterRect;
                Rectangle outer = ScaleRectangle(outerRect, (ChartWriter2)source);
                cell.GetBounds().SetOuterBounds(outer.X, outer.Y, outer.Width, outer.Height);
                Rectangle innerRect = column.GetLayout().GetRects().InnerRect;
                Rectangle inner = ScaleRectangle(innerRect, (ChartWriter2)source);
                cell.GetBounds().SetInnerBounds(inner.X, inner.Y, inner.Width, inner.Height);
            }
        }
    }

    private ChartData FindChartData(ChartDataList list, int index)
    {
        // Fast path: when the item at position index carries that same index, it is returned
        // without a search. An index at or beyond Count returns null immediately.
        if (index >= list.Count)
        {
            return null;
        }
        ChartData data = list.GetItem(index);
        if (data.GetIndex() != index)
        {
            // A mismatch falls back to searching the whole list by series index, as the recursive
            // overload below does.
            return FindChartData(list, index, 0, list.Count - 1);
        }
        return data;
    }

    /// <summary>
    /// Recursive search by series index over the range low..high, which requires the list to be
    /// sorted in ascending series index. It checks both ends, then the midpoint, and recurses into
    /// the side that can still hold the index, excluding the items already compared. For example,
    /// with series indices [0,2,5,7,9] and target 7: the ends 0 and 9 do not match, the midpoint
    /// holds 5, so the search recurses on positions 3..3 and finds 7.
    /// </summary>
    private ChartData FindChartData(ChartDataList list, int index, int low, int high)
    {
        int span = high - low;
        // A single-element range matches only that element.
        if (span == 0)
        {
            ChartData only = list.GetItem(low);
            if (index != only.GetSeriesIndex())
            {
                return null;
            }
            return only;
        }
        // In a two-element range, both ends are compared directly and no midpoint is needed.
        if (span == 1)
        {
            ChartData first = list.GetItem(low);
            ChartData second = list.GetItem(high);
            if (index == first.GetSeriesIndex())
            {
                return first;
            }
            if (index == second.GetSeriesIndex())
            {
                return second;
            }
            return null;
        }
        ChartData lowItem = list.GetItem(low);
        ChartData highItem = list.GetItem(high);
        // A target above the highest series index in the range cannot be present, so the search
        // ends with null.
        if (index > highItem.GetSeriesIndex())
        {
            return null;
        }
        if (index == highItem.GetSeriesIndex())
        {
            return highItem;
        }
        // A target at or below the lowest series index in the range either equals it or is absent.
        if (index <= lowItem.GetSeriesIndex())
        {
            if (index != lowItem.GetSeriesIndex())
            {
                return null;
            }
            return lowItem;
        }
        int middle = (high + low) / 2;
        ChartData middleItem = list.GetItem(middle);
        if (index <= middleItem.GetSeriesIndex())
        {
            if (index == middleItem.GetSeriesIndex())
            {
                return middleItem;
            }
            // When the midpoint is adjacent to low, no unchecked items remain between them, so the
            // result is null.
            if (middle - low != 1)
            {
                return FindChartData(list, index, low + 1, middle - 1);
            }
            return null;
        }
        // Mirrors the lower half: if the midpoint is adjacent to high, nothing is left to check.
        if (high - middle != 1)
        {
            return FindChartData(list, index, middle + 1, high - 1);
        }
        return null;
    }

    /// <summary>
    /// Rescales to 4000 units in floating point and adds 0.5 before truncating, which rounds
    /// non-negative values to the nearest integer. For example, X=151 on width 600 gives 1006.67 +
    /// 0.5, which becomes 1007.
    /// </summary>
    private Rectangle ScaleRectangle(Rectangle rect, ChartWriter2 writer)
    {
        Rectangle rectangle = Rectangle.Empty;
        rectangle.X = (int)(rect.X * 4000f / writer.GetWidth() + 0.5);
        rectangle.Y = (int)(rect.Y * 4000f / writer.GetHeight() + 0.5);
        rectangle.Width = (int)(rect.Width * 4000f / writer.GetWidth() + 0.5);
        rectangle.Height = (int)(rect.Height * 4000f / writer.GetHeight() + 0.5);
        return rectangle;
    }

    private void ApplyLineLayout(WorkbookContext2 context, DataSeriesSource source)
    {
        // Without an inner layout, the primary line record keeps its existing geometry.
        if (!source.UsesInnerLayout())
        {
            return;
        }
        LineWriter line = context.GetPrimaryLine();
        LineData data = source.GetLineData();
        line.SetX((int)(data.GetLeft() * 4000f / source.GetWidth() + 0.5));
        // Y is the top edge, computed as the center minus half the thickness. For example, center
        // 100, thickness 10 and height 400 give (95 × 4000 / 400) + 0.5, which truncates to 950.
        line.SetY((int)((data.GetCenterY() - data.GetThickness() / 2f) * 4000f / source.GetHeight() + 0.5));
        line.SetWidth((int)(data.GetLength() * 4000f / source.GetWidth() + 0.5));
        line.SetHeight((int)(data.GetThickness() * 4000f / source.GetHeight() + 0.5));
        // Spacing is scaled against the chart width, like X and the length.
        line.SetSpacing((int)(data.GetSpacing() * 4000f / source.GetWidth() + 0.5));
    }

    private Alignment ToAlignment(LegendPosition position)
    {
        // Only Center and Far have their own mapping; every other position, including Near,
        // becomes Near.
        switch (position)
        {
            case LegendPosition.Center:
                return Alignment.Center;
            case LegendPosition.Far:
                return Alignment.Far;
        }
        return Alignment.Near;
    }

    internal void RenderSlide(WorkbookContext2 context)
    {
        // Chart-kind contexts take the fit-to-page data-series path.
        if (context.GetKind() == ColorKind4.Chart)
        {
            RenderChartSheet(context);
            return;
        }
        RenderOther(context);
    }

    private void RenderChartSheet(WorkbookContext2 context)
    {
        using (DocumentSerializer serializer = new DocumentSerializer(null))
        {
            // Fit-to-page is set before the writer is created from the serializer.
            serializer.fitToPage = true;
            DataSeriesSource source = null;
            try
            {
                source = serializer.CreateBitmapWriter(context);
                if (source == null)
                {
                    return;
                }
                // Formats are copied before any layout change on this path.
                ApplyDataSeriesFormat(context, source);
                // With a manual plot layout on a printed source, the title record is emptied and
                // sized to zero, and the plot area takes its bounds straight from the source.
                if (!source.GetPlotLayout().IsAutomatic() && source.GetPrinted())
                {
                    context.GetTitleRecord().SetText("");
                    context.GetTitleRecord().SetBounds(0, 0, 0, 0);
                    Rectangle bounds = source.GetBounds();
                    context.GetPlotArea().SetOuterBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                    bounds = source.GetPlotLayout().GetInnerBounds();
                    context.GetPlotArea().SetInnerBounds(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                }
            }
            finally
            {
                if (source != null && source.GetResources() != null)
                {
                    source.GetResources().Release();
                }
            }
        }
    }

    private void ApplyDataSeriesFormat(WorkbookContext2 context, DataSeriesSource source)
    {
        if (source == null)
        {
            return;
        }
        // Blankness is evaluated once and decides whether the extra plot-area and bar formatting
        // at the end runs.
        bool isBlank = BlankTest.IsBlankSheet(context.GetWorksheet());
        ApplyFormat((BaseRecord3)context.GetChartArea(), source.GetChartAreaShape(), context);
        ApplyFormat((BaseRecord3)context.GetPlotArea(), source.GetPlotLayout(), context);
        ApplyFormat((BaseRecord3)context.GetAnchor(), source.GetLegendSource().GetShape(), context);
        // The title record is formatted only when the context actually has a title.
        if (context.GetTitle() != null)
        {
            ApplyFormat((BaseRecord3)context.GetTitleRecord(), source.GetTitleSource().GetShape(), context);
        }
        ApplyAxisLines(context.GetPrimaryCategoryAxis(), source.GetPrimaryCategoryAxis());
        ApplyAxisLines(context.GetPrimaryValueAxis(), source.GetPrimaryValueAxis());
        ApplyAxisLines(context.GetSecondaryCategoryAxis(), source.GetSecondaryCategoryAxis());
        ApplyAxisLines(context.GetSecondaryValueAxis(), source.GetSecondaryValueAxis());
        ApplySeriesFormats(context.GetSeries(), source.GetChartData(), source);
        // The remaining steps run only for blank worksheets.
        if (!isBlank)
        {
            return;
        }
        // A plot area whose fill is still automatic is switched to no fill.
        if (context.GetPlotArea().GetFormat().GetFillType() == FillType.Automatic)
        {
            context.GetPlotArea().GetFormat().SetFillType(FillType.None);
        }
        // Up-bar fill and line formats go to the primary line record, and down-bar background and
        // border go to the secondary line record.
        ApplyFormat((BaseSettings)context.GetPrimaryLine(), source.GetUpBars().GetFill());
        ApplyFormat(context.GetPrimaryLine().GetCellFormat(), source.GetUpBars().GetLine(), context);
        ApplyFormat((BaseSettings)context.GetSecondaryLine(), source.GetDownBars().GetBackground());
        ApplyFormat(context.GetSecondaryLine().GetCellFormat(), source.GetDownBars().GetBorder(), context);
    }

    /// <summary>
    /// Applies the shape's background to the record's fill settings and the shape's border to its
    /// cell format.
    /// </summary>
    private void ApplyFormat(BaseRecord3 record, ShapeCore shape, WorkbookContext2 context)
    {
        ApplyFormat(record.GetFormat(), shape.GetBackground());
        ApplyFormat(record.GetCellFormat(), shape.GetBorder(), context);
    }

    private void ApplyFormat(BaseSettings settings, Brush2 brush)
    {
        // Only fills still marked Automatic are filled in; explicit fills are left as they are.
        if (settings.GetFillType() != FillType.Automatic)
        {
            return;
        }
        switch (brush.GetKind())
        {
            // For these brush kinds, the settings are left unchanged and the brush itself is reset
            // to the default preset.
            case BrushKind.Gradient:
            case BrushKind.Texture:
            case BrushKind.Pattern:
            case BrushKind.Picture:
            case BrushKind.Automatic:
                brush.SetPreset(ColorPreset.Default);
                return;
        }
        Color color = brush.GetColor();
        // A non-empty brush color is copied into the settings. An empty color instead resets the
        // brush to the default preset.
        if (!color.IsEmpty)
        {
            settings.SetColor(brush.GetColor());
            return;
        }
        brush.SetPreset(ColorPreset.Default);
    }

    private void ApplyFormat(CellFormat6 format, ColumnInfo column, WorkbookContext2 context)
    {
        // Only an automatic pattern is overwritten. A non-empty color is copied, and an empty
        // color turns the pattern off with None.
        if (format.Pattern() != ColorKind.Automatic)
        {
            return;
        }
        Color color = column.GetColor();
        if (!color.IsEmpty)
        {
            format.Color(column.GetColor());
            if (format.HasSizeChange())
            {
                return;
            }
            // A width is applied only when the format has no size change of its own and the width
            // is nonzero. It is converted to points as value × 72 / dpi, so a width of 2 at 96 dpi
            // gives 1.5.
            if (column.GetWidth().GetValue() == 0d)
            {
                return;
            }
            format.Length(column.GetWidth().GetValue() * 72d / context.GetSettings().GetDpi());
            return;
        }
        format.Pattern(ColorKind.None);
    }

    private void ApplyFormat(MarkerFormat marker, MarkerRenderer renderer)
    {
        // The marker shape is replaced only in automatic mode. The fill and border calls below
        // always run, each subject to its own automatic guard.
        if (marker.GetMode() == MarkerMode.Automatic)
        {
            marker.SetShape(Converter2.Convert(renderer.Shape()));
        }
        ApplyFormat(marker.GetFill(), renderer.Brush());
        ApplyFormat(marker.GetBorder(), renderer.Surface(), marker.GetContext());
    }

    private void ApplyAxisLines(IRecordSink sink, ChartAxis axis)
    {
        // Invisible axes are skipped entirely, including their line and tick formats.
        if (!axis.IsVisible())
        {
            return;
        }
        if (sink.GetTitle() != null)
        {
            ApplyFormat((BaseRecord3)sink.GetTitleArea(), axis.GetTitleSource().GetShape(), sink.GetContext());
            // After formatting, a title area whose fill is still Automatic gets no fill.
            if (sink.GetTitleArea().GetFormat().GetFillType() == FillType.Automatic)
            {
                sink.GetTitleArea().GetFormat().SetFillType(FillType.None);
            }
        }
        if (sink.GetGridlines() != null)
        {
            ApplyFormat((BaseRecord3)sink.GetGridlineArea(), axis.GetGridlineSource().GetShape(), sink.GetContext());
            // The gridline area follows the same rule as the title area: any fill still Automatic
            // after the copy becomes None.
            if (sink.GetGridlineArea().GetFormat().GetFillType() == FillType.Automatic)
            {
                sink.GetGridlineArea().GetFormat().SetFillType(FillType.None);
            }
        }
        ApplyFormat(sink.GetLineFormat(), axis.GetLine(), sink.GetContext());
        // The major and minor tick formats both come from the same tick line.
        ApplyFormat(sink.GetMajorTickFormat(), axis.GetTickLine(), sink.GetContext());
        ApplyFormat(sink.GetMinorTickFormat(), axis.GetTickLine(), sink.GetContext());
    }

    /// <summary>
    /// For each series record, this finds the matching rendered data by index, skipping records
    /// with no match. It copies style, series-level formats, per-point values, bounds and formats,
    /// optional manual label bounds, and per-cell formats.
    /// </summary>
    private void ApplySeriesFormats(SeriesCollection series, ChartDataList dataList, DataSeriesSource source)
    {
        for (int i = 0; i < series.Count; i++)
        {
            CellRecord4 record = series.GetItem(i);
            ChartData data = FindChartData(dataList, record.GetIndex());
            if (data == null)
            {
                continue;
            }
            record.SetStyle(data.GetStyle());
            // Series-level area, line and marker formats are copied only when the record's values
            // are not blank.
            if (!BlankTest.IsBlank(record.GetValues()))
            {
                ApplyFormat(record.GetAreaFormat(), data.GetAreaSource());
                ApplyFormat(record.GetLineFormat(), data.GetLineSource(), series.GetContext());
                ApplyFormat(record.GetMarkerFormat(), data.GetMarkerSource());
            }
            // Point j of the data is paired with shape j of the record; a null on either side
            // skips that pair.
            for (int j = 0; j < data.GetCategories().Count; j++)
            {
                DataPoint point = data.GetPoints().GetItem(j);
                PointShape shape = record.GetShapes().GetItem(j);
                if (shape == null || point == null)
                {
                    continue;
                }
                shape.Value(point.GetValue());
                shape.Tag(point.GetTag());
                // These bounds are scaled in floating point and then truncated by the int casts,
                // without the 0.5 rounding used by ScaleRectangle. For example, X=151 on width 600
                // gives 1006.
                float x = point.GetBounds().X * 4000f / data.GetChartSize().GetWidth();
                float y = point.GetBounds().Y * 4000f / data.GetChartSize().GetHeight();
                float width = point.GetBounds().Width * 4000f / data.GetChartSize().GetWidth();
                float height = point.GetBounds().Height * 4000f / data.GetChartSize().GetHeight();
                shape.SetOrigin((int)x, (int)y);
                shape.SetExtent((int)width, (int)height);
                // Point formats are copied when any of the shape's outline, source or context
                // already exists, or when the record's values are blank.
                if (shape.PeekOutline() != null || shape.PeekSource() != null || shape.PeekContext() != null || BlankTest.IsBlank(record.GetValues()))
                {
                    ApplyFormat(shape.Outline(), point.GetOutlineSource());
                    ApplyFormat(shape.Source(), point.GetFillSource(), series.GetContext());
                    ApplyFormat(shape.Context(), point.GetEffectSource());
                }
                // Only points with a manual layout receive explicit label bounds.
                if (!point.GetLayout().HasManualLayout())
                {
                    continue;
                }
                Rectangle rectangle = point.GetLayout().GetRects().OuterRect;
                // The outer rectangle always grows by Margin above and below, and by Margin on the
                // left and right only when it extends horizontally. Shifting the origin by one
                // Margin while adding two keeps the growth even on both sides.
                if (point.GetLayout().ExtendsHorizontally())
                {
                    rectangle.X -= NumberFormatter.Margin;
                    rectangle.Width += 2 * NumberFormatter.Margin;
                }
                rectangle.Y -= NumberFormatter.Margin;
                rectangle.Height += 2 * NumberFormatter.Margin;
                Rectangle outer = ScaleRectangle(rectangle, (ChartWriter2)source);
                shape.Brush().SetOuterBounds(outer.X, outer.Y, outer.Width, outer.Height);
                Rectangle innerRect = point.GetLayout().GetRects().InnerRect;
                Rectangle inner = ScaleRectangle(innerRect, (ChartWriter2)source);
                shape.Brush().SetInnerBounds(inner.X, inner.Y, inner.Width, inner.Height);
            }
            // Cell k is paired with column k, and columns that are null are skipped.
            for (int k = 0; k < record.GetCells().Count; k++)
            {
                CellRowBuffer cell = record.GetCells().GetItem(k);
                AlignmentMode column = data.GetColumns().GetItem(k);
                if (column == null)
                {
                    continue;
                }
                ApplyFormat((CellFormat6)cell, column.GetFormatSource(), series.GetContext());
            }
        }
    }

    private void RenderOther(WorkbookContext2 context)
    {
    }

    /// <summary>
    /// Same background-to-fill and border-to-line pairing as the ShapeCore overload, here for
    /// ShapeModel shapes.
    /// </summary>
    private void ApplyFormat(BaseRecord3 record, ShapeModel shape, WorkbookContext2 context)
    {
        ApplyFormat(record.GetFormat(), shape.GetBackground());
        ApplyFormat(record.GetCellFormat(), shape.GetBorder(), context);
    }

    private void ApplyFormat(BaseSettings settings, BackgroundData background)
    {
        // Unlike the Brush2 overload, there is no brush-kind check here. A non-empty color is
        // copied, and an empty one resets the background to the default preset.
        if (settings.GetFillType() != FillType.Automatic)
        {
            return;
        }
        Color color = background.GetColor();
        if (!color.IsEmpty)
        {
            settings.SetColor(background.GetColor());
            return;
        }
        background.SetPreset(ColorPreset.Default);
    }

    private void ApplyFormat(CellFormat6 format, LineFormat line, WorkbookContext2 context)
    {
        // Same rule as the ColumnInfo overload, with the line's GeometryView supplying the width
        // that is converted to points.
        if (format.Pattern() != ColorKind.Automatic)
        {
            return;
        }
        Color color = line.Color();
        if (!color.IsEmpty)
        {
            format.Color(line.Color());
            if (format.HasSizeChange())
            {
                return;
            }
            if (line.GeometryView().GetValue() == 0d)
            {
                return;
            }
            format.Length(line.GeometryView().GetValue() * 72d / context.GetSettings().GetDpi());
            return;
        }
        format.Pattern(ColorKind.None);
    }

    private void ApplyFormat(MarkerFormat marker, StyledElement element)
    {
        // Marker handling for StyledElement sources follows the same order and guards as the
        // MarkerRenderer overload.
        if (marker.GetMode() == MarkerMode.Automatic)
        {
            marker.SetShape(Converter2.Convert(element.Visibility()));
        }
        ApplyFormat(marker.GetFill(), element.Box());
        ApplyFormat(marker.GetBorder(), element.Measurer(), marker.GetContext());
    }

    /// <summary>
    /// Series-path counterpart of ApplySeriesFormats. Series-level formats are copied without the
    /// blank-values check, each element's tag and title become the shape's value and tag, and there
    /// is no manual label layout.
    /// </summary>
    private void ApplyLegacySeriesFormats(SeriesCollection series, SeriesDataList dataList)
    {
        for (int i = 0; i < series.Count; i++)
        {
            CellRecord4 record = series.GetItem(i);
            SeriesData data = FindSeriesData(dataList, record.GetIndex());
            if (data == null)
            {
                continue;
            }
            record.SetStyle(data.GetStyle());
            ApplyFormat(record.GetAreaFormat(), data.GetAreaSource());
            ApplyFormat(record.GetLineFormat(), data.GetLineSource(), series.GetContext());
            ApplyFormat(record.GetMarkerFormat(), data.GetMarkerSource());
            for (int j = 0; j < data.GetElements().Count; j++)
            {
                ChartElement2 element = data.GetElements().GetItem(j);
                PointShape shape = record.GetShapes().GetItem(j);
                if (shape == null || element == null)
                {
                    continue;
                }
                shape.Value(element.GetTag());
                shape.Tag(element.GetTitle());
                // As with data points, the element bounds are scaled to 4000 units and then
                // truncated rather than rounded.
                float x = element.GetBounds().X * 4000f / data.GetChartSize().GetWidth();
                float y = element.GetBounds().Y * 4000f / data.GetChartSize().GetHeight();
                float width = element.GetBounds().Width * 4000f / data.GetChartSize().GetWidth();
                float height = element.GetBounds().Height * 4000f / data.GetChartSize().GetHeight();
                shape.SetOrigin((int)x, (int)y);
                shape.SetExtent((int)width, (int)height);
                // Element formats are copied only when the shape already has an outline, source or
                // context.
                if (shape.PeekOutline() != null || shape.PeekSource() != null || shape.PeekContext() != null)
                {
                    ApplyFormat(shape.Outline(), element.GetLayout());
                    ApplyFormat(shape.Source(), element.GetAxis(), series.GetContext());
                    ApplyFormat(shape.Context(), element.GetExpandedExplicit());
                }
            }
        }
    }

    /// <summary>
    /// Same two-stage lookup as FindChartData: a direct positional hit on a matching index, or null
    /// for an index at or beyond Count, otherwise a full search by series index.
    /// </summary>
    private SeriesData FindSeriesData(SeriesDataList list, int index)
    {
        if (index >= list.Count)
        {
            return null;
        }
        SeriesData data = list.GetItem(index);
        if (data.GetIndex() != index)
        {
            return FindSeriesData(list, index, 0, list.Count - 1);
        }
        return data;
    }

    /// <summary>
    /// Same sorted-range search as the ChartData overload, applied to SeriesData and likewise
    /// requiring ascending series indices.
    /// </summary>
    private SeriesData FindSeriesData(SeriesDataList list, int index, int low, int high)
    {
        int span = high - low;
        if (span == 0)
        {
            SeriesData only = list.GetItem(low);
            if (index != only.GetSeriesIndex())
            {
                return null;
            }
            return only;
        }
        if (span == 1)
        {
            SeriesData first = list.GetItem(low);
            SeriesData second = list.GetItem(high);
            if (index == first.GetSeriesIndex())
            {
                return first;
            }
            if (index == second.GetSeriesIndex())
            {
                return second;
            }
            return null;
        }
        SeriesData lowItem = list.GetItem(low);
        SeriesData highItem = list.GetItem(high);
        if (index > highItem.GetSeriesIndex())
        {
            return null;
        }
        if (index == highItem.GetSeriesIndex())
        {
            return highItem;
        }
        if (index <= lowItem.GetSeriesIndex())
        {
            if (index != lowItem.GetSeriesIndex())
            {
                return null;
            }
            return lowItem;
        }
        int middle = (high + low) / 2;
        SeriesData middleItem = list.GetItem(middle);
        if (index <= middleItem.GetSeriesIndex())
        {
            if (index == middleItem.GetSeriesIndex())
            {
                return middleItem;
            }
            if (middle - low != 1)
            {
                return FindSeriesData(list, index, low + 1, middle - 1);
            }
            return null;
        }
        if (high - middle != 1)
        {
            return FindSeriesData(list, index, middle + 1, high - 1);
        }
        return null;
    }
}
