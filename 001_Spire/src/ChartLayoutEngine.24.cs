/*
 * Lays out a 3D chart and then draws it. LayoutChartElements starts from the chart bounds minus a
 * margin and takes room for the title and legend. It then places the plot area and keeps adjusting
 * one working rectangle so that axis titles, tick labels of the category, value and series axes,
 * and an optional data table fit around the projected 3D frame. In outer layout mode
 * ChartShapeLayout.LayoutChartShape runs again after each adjustment, so later reads of frame
 * corners through GetCornerPoints, GetRotatedCorners and GetAnchorPoint see the new geometry; when
 * the plot area is an inner target, the same steps grow the rectangle instead. The rotation
 * divided by 45 gives a sector number that decides on which side of the frame labels and titles
 * go. RenderChart runs the layout first and then draws the frame, series, axis labels, titles,
 * data table and legend in that order.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayoutEngine
{
    /// <summary>
    /// Inset applied on every side of the chart bounds before anything is placed; the chart title's
    /// Y is set to this same value.
    /// </summary>
    private static int Margin = ChartLayoutHelper2.FirstTotal;
    /// <summary>
    /// Pixel gap used throughout: the inset after the first label pass, the extra room above a data
    /// table, and the gap under axis titles.
    /// </summary>
    private static int Spacing = 3;

    /// <summary>
    /// Computes positions and sizes only and draws nothing. It writes into the chart model: axis
    /// visibility, clamped elevation and rotation, title frames, legend and data table bounds, and
    /// the plot area bounds. RenderChart calls it before drawing and relies on all of these.
    /// </summary>
    internal static void LayoutChartElements(ChartModel2 chart)
    {
        RenderContext2 context = chart.GetRenderContext();
        ChartBuilder builder = chart.GetSeriesBuilder();
        // With no series, or when ClassifySeries reports 0 for the values, the chart is left
        // untouched; RenderChart repeats both checks after calling this method, so such a chart is
        // neither laid out nor drawn.
        if (builder.Count == 0)
            return;
        if (ChartLayoutHelper2.ClassifySeries(builder.GetValues()) == 0)
            return;

        // The group flags come from the chart's own primary and secondary plot groups and are set
        // before the series of each group are grouped and classified.
        if (chart.GetPlotGroups().GetPrimary().Count > 0)
            builder.HasPrimaryGroup = true;
        if (chart.GetPlotGroups().GetSecondary().Count > 0)
            builder.HasSecondaryGroup = true;
        builder.SetPrimaryGroup(ChartLayoutHelper2.GroupSeries(builder.GetPrimarySeries()));
        builder.SetSecondaryGroup(ChartLayoutHelper2.GroupSeries(builder.GetSecondarySeries()));
        builder.SetPrimaryGroup(ChartLayoutHelper2.ClassifySeries(builder.GetPrimarySeries()));
        builder.SetSecondaryGroup(ChartLayoutHelper2.ClassifySeries(builder.GetSecondarySeries()));
        // BuildSeriesLabels reports a problem as text; any non-empty text aborts layout with an
        // ArgumentException carrying that message, after the builder flags above have already been
        // set.
        string error = ChartLayoutHelper2.BuildSeriesLabels(chart);
        if (error != "")
            throw new ArgumentException(error);

        // Both run before the axes are read because they hide the axes of 3D pies and force the
        // rotation of stacked 3D areas, and every sector calculation below reads the rotation.
        ApplyPie3DSettings(chart);
        ApplyStackedAreaRotation(chart);
        AxisScale categoryAxis = chart.GetCategoryAxis();
        AxisScale valueAxis = chart.GetValueAxis();
        AxisScale seriesAxis = chart.GetSeriesAxis();
        // The category and value axes are synchronised against the builder and its first series
        // before either axis is measured.
        MathHelper.SyncAxes(categoryAxis, valueAxis, builder, builder.GetSeriesAt(0));
        bool isBar = ChartLayoutHelper2.IsBarChart(chart.GetChartType());
        bool hasDepthAxis = ChartShapeLayout.IsColumnFamily3DChart(chart);
        ChartSeries3 firstSeries = (ChartSeries3)builder.GetSeries()[0];

        // Bars clamp elevation and rotation to 0..44, so for them rotation / 45 is always 0 and
        // any sector switch they reach takes its sector 0 branch; a rotation of 60 becomes 44, for
        // example.
        if (isBar)
        {
            if (chart.GetElevation() < 0)
                chart.SetElevation(0);
            if (chart.GetElevation() > 44)
                chart.SetElevation(44);
            if (chart.GetRotation() < 0)
                chart.SetRotation(0);
            if (chart.GetRotation() > 44)
                chart.SetRotation(44);
        }
        // Without a depth axis the series axis loses its title and is hidden, so the series-label,
        // series-title and series-drawing steps further down all skip it.
        if (!hasDepthAxis)
        {
            seriesAxis.GetTitle().SetText("");
            seriesAxis.SetVisible(false);
        }

        int titleGap = ChartLayoutHelper2.ExtraGap;
        Rectangle bounds = chart.GetBounds();
        // Working rectangle that every later step shrinks or grows; with a margin m, a chart at
        // (0,0) sized 400×300 starts with (m, m, 400 − 2m, 300 − 2m).
        Rectangle area = new Rectangle(Margin + bounds.X, Margin + bounds.Y,
            bounds.Width - Margin * 2, bounds.Height - Margin * 2);

        // Chart title sits centred at the top.
        if (chart.GetTitle().HasText())
        {
            // The title may use at most 80% of the working area in each direction, so a 300×200
            // area allows at most 240×160.
            SizeF available = new SizeF(area.Width * 0.8f, area.Height * 0.8f);
            Size titleSize = chart.GetTitle().Measure(available);
            // Centred on the whole chart width, not on the inset area: a chart 400 wide with a
            // title 120 wide puts the title at X = 140.
            chart.GetTitle().GetFrame().Bounds.X = (chart.GetBounds().Width - titleSize.Width) / 2;
            chart.GetTitle().GetFrame().Bounds.Y = Margin;
            chart.GetTitle().GetFrame().Bounds.Size = titleSize;
            // The area loses the title height plus the title gap from its top, and its bottom edge
            // stays where it was.
            area.Y += titleSize.Height + titleGap;
            area.Height -= titleSize.Height + titleGap;
        }

        // The flag is stored on the legend so that RenderChart picks the same legend path later
        // without computing it again.
        bool legendSupported = ChartLegendLayout.IsSupportedChartType(chart);
        chart.GetLegend().IsSupported = legendSupported;
        ChartLayoutHelper2.ApplyRichTextFormat(chart);
        if (chart.HasLegend())
        {
            // 3D pies and supported types get the rectangle-based legend, laid out with the first
            // series; other types first run Build and then ArrangeAxisTitle. Both take the area by
            // reference and can take room from it, and RenderChart mirrors this branch when it
            // draws the legend.
            if (chart.GetChartType() == ChartType_Chart.Pie3DExploded
                || chart.GetChartType() == ChartType_Chart.Pie3D
                || legendSupported)
            {
                ChartSeries3 legendSeries = (ChartSeries3)builder.GetSeries()[0];
                ChartLegendLayout.ArrangeLegendInRect(context, chart.GetLegend(), legendSeries, ref area);
            }
            else
            {
                ChartLayoutHelper2.Build(chart);
                ChartLegendLayout.ArrangeAxisTitle(context, chart.GetLegend(), ref area);
            }
        }

        // First shape layout for the area left after the title and legend; LayoutAxisTitle needs
        // it because it reads frame corners and the anchor point.
        ChartShapeLayout.LayoutChartShape(chart, area, isBar);
        // Keeps the rectangle from before the axis titles, so title placement can measure against
        // it while area itself shrinks.
        Rectangle outerArea = area;
        // The category title is handled before the value title; each call can change area and lays
        // the shape out again, so the value title sees the frame left after the category title.
        if (categoryAxis.GetTitle().HasText() && categoryAxis.IsVisible())
            LayoutAxisTitle(context, categoryAxis, outerArea, ref area, isBar);
        if (valueAxis.GetTitle().HasText() && valueAxis.IsVisible())
            LayoutAxisTitle(context, valueAxis, outerArea, ref area, isBar);

        // Pie charts may trim the area here; the result becomes the plot area bounds, and the
        // manual-layout branch below can replace it.
        ChartLayoutHelper.AdjustPieChartBounds(chart, ref area, firstSeries);
        var plotArea = chart.GetPlotArea();
        plotArea.Bounds = area;

        // Manually placed plot area, positions given in 1/4000 of the chart.
        if (!plotArea.IsAutoLayout())
        {
            // Relative positions are clamped so the box ends inside the chart: X 3000 with width
            // 1500 becomes X 2500, and Y is treated the same way.
            if (plotArea.GetRelativeX() + plotArea.GetRelativeWidth() > 4000)
                plotArea.SetRelativeX(4000 - plotArea.GetRelativeWidth());
            if (plotArea.GetRelativeY() + plotArea.GetRelativeHeight() > 4000)
                plotArea.SetRelativeY(4000 - plotArea.GetRelativeHeight());
            area.X = plotArea.GetLeft();
            area.Y = plotArea.GetTop();
            area.Width = plotArea.GetWidth();
            area.Height = plotArea.GetHeight();
            // With a data table the height shrinks in proportion to how much narrower the plot
            // area is than the chart: a chart of 400×300 with an area of 300×200 gives ratio
            // 100/300 ≈ 0.33 and reduction (300 − 200) × 0.33 = 33, so the height becomes 167.
            if (chart.HasDataTable())
            {
                float ratio = (float)(chart.GetWidth() - area.Width) / (float)area.Width;
                int reduction = (int)((chart.GetHeight() - area.Height) * ratio);
                area.Height -= reduction;
            }
            // The rectangle is clipped to the chart's right and bottom edges, keeping its X and Y.
            if (area.Right > chart.GetWidth())
                area.Width = chart.GetWidth() - area.X;
            if (area.Bottom > chart.GetHeight())
                area.Height = chart.GetHeight() - area.Y;
        }

        // The plot area stores the rectangle before labels are fitted; in inner layout mode this
        // stored value is swapped back in near the end of the method.
        plotArea.Bounds = area;
        double boundA, boundB;
        // The auto flags are captured before the first LayoutChart call, so the rescale step near
        // the end can restore them before the value axis is laid out a second time with the final
        // area. Both calls pass the bounds in the order boundB, boundA.
        ChartLayoutHelper2.ComputeBounds(builder.GetValues(), out boundA, out boundB, valueAxis);
        bool autoMin = valueAxis.IsAutoMin();
        bool autoMax = valueAxis.IsAutoMax();
        bool autoMajor = valueAxis.IsAutoMajor();
        bool autoMinor = valueAxis.IsAutoMinor();
        // The value scale and labels are computed with the area as it stands now, before any room
        // for labels has been reserved; the category labels follow from the builder.
        ChartLayoutHelper2.LayoutChart(context, valueAxis, boundB, boundA, valueAxis.Labels,
            chart.GetChartType(), area, isBar, builder.GetSeriesAt(0));
        ChartLayoutHelper2.LayoutChartSeries(context, categoryAxis, categoryAxis.Labels, area,
            chart.GetChartType(), builder, isBar);

        // Series axis labels are rebuilt from the series names only for column-family 3D charts.
        if (hasDepthAxis)
            BuildSeriesAxisLabels(chart);
        // Unless the area is too small, a Spacing inset on each side separates the frame from its
        // surroundings: a 300×200 area becomes 294×194, and the shape is laid out again.
        if (!MathHelper.IsTooSmall(area))
        {
            area.X += Spacing;
            area.Y += Spacing;
            area.Width -= 2 * Spacing;
            area.Height -= 2 * Spacing;
            ChartShapeLayout.LayoutChartShape(chart, area, isBar);
        }
        AxisLabelLayout.ApplyAutoFitState(chart);
        // Runs only with a depth axis; at negative elevation LayoutSeriesAxisTitle clears the
        // title text, which also stops the title placement and drawing below.
        if (hasDepthAxis && seriesAxis.GetTitle().HasText() && seriesAxis.IsVisible())
            LayoutSeriesAxisTitle(context, seriesAxis, ref area);

        // Rotation 0–44 gives 0, 45–89 gives 1, and so on up to 315–359 giving 7, while 360–404
        // gives 8, which every switch treats like 0. Cases 0, 3, 4, 7 and 8 are rotations within
        // 45 degrees of 0 or 180; cases 1, 2, 5 and 6 are within 45 degrees of 90 or 270.
        int sector = chart.GetRotation() / 45;

        // Data table below the plot area.
        if (!MathHelper.IsTooSmall(area) && chart.HasDataTable())
        {
            // Header size and body height are stored on the table because the growth check further
            // down compares against the stored rows height.
            ChartLayoutHelper2.PrepareDataTable(chart);
            var table = chart.GetDataTable();
            Size headerSize = TableRenderer.MeasureTable(context, table);
            table.SetHeaderSize(headerSize);
            int rowsHeight = TableRenderer.ComputeTableHeight(context, table, area);
            table.SetBodyHeight(rowsHeight);
            int tableHeight = headerSize.Height + rowsHeight;
            table.Bounds.Height = tableHeight;
            // With no elevation, or for bars, the table goes below the area; with elevation the
            // sectors 1, 2, 5 and 6 do the same.
            if (chart.GetElevation() <= 0 || isBar)
            {
                PlaceDataTableBelow(chart, ref area, headerSize, tableHeight);
            }
            else
            {
                switch (sector)
                {
                    case 0:
                    case 3:
                    case 4:
                    case 7:
                    case 8:
                        // In outer mode the area loses the table height plus Spacing, and the
                        // header width on the left: a table 60 tall with a header 50 wide turns
                        // (10, 20, 300, 200) into (60, 20, 250, 137). Inner mode adds the same
                        // amounts instead.
                        if (IsOuterLayout(chart))
                        {
                            area.Height -= tableHeight + Spacing;
                            area.X += headerSize.Width;
                            area.Width -= headerSize.Width;
                        }
                        else
                        {
                            area.Height += tableHeight + Spacing;
                            area.X -= headerSize.Width;
                            area.Width += headerSize.Width;
                        }
                        // Setting the category orientation to None also makes the category-label
                        // block below reserve no room, since that block tests the orientation.
                        HideCategoryLabels(categoryAxis);
                        break;
                    case 1:
                    case 2:
                    case 5:
                    case 6:
                        PlaceDataTableBelow(chart, ref area, headerSize, tableHeight);
                        break;
                }
            }
            // Only outer layout redoes the shape here; in inner mode the frame keeps its earlier
            // geometry.
            if (IsOuterLayout(chart))
                ChartShapeLayout.LayoutChartShape(chart, area, isBar);
        }

        // Depth (series) axis labels.
        int categoryCount = builder.GetCategoryCount();
        Size seriesLabelSize = AxisLabelLayout.MeasureTextBlock(context, seriesAxis, seriesAxis.Labels, area);
        // The offset is given in 1/4000 of the chart height: an offset of 100 on a chart 400
        // pixels high gives 10 pixels.
        int seriesLabelOffset = seriesAxis.GetTickLabelFormat().GetOffset() * chart.GetBounds().Height / 4000;
        // No room is reserved when the area is too small, the axis has no label orientation or the
        // axis is hidden.
        if (!MathHelper.IsTooSmall(area) && seriesAxis.GetOrientation() != Orientation.None && seriesAxis.IsVisible())
        {
            Size seriesTitleSize = new Size(0, 0);
            if (seriesAxis.IsVisible())
                seriesTitleSize = seriesAxis.GetTitle().GetFrame().Bounds.Size;
            // For bars the depth labels sit left of the anchor corner; when the gap from the
            // area's left edge is less than label width plus offset, the whole required width is
            // taken and not just the shortfall, so a requirement of 40 with 25 available moves X
            // by 40.
            if (isBar)
            {
                PointF anchor = GetAnchorPoint(chart);
                int required = seriesLabelSize.Width + seriesLabelOffset;
                int available = (int)(anchor.X - area.X);
                if (available < required)
                {
                    if (IsOuterLayout(chart))
                    {
                        area.X += required;
                        area.Width -= required;
                    }
                    else
                    {
                        area.X -= required;
                        area.Width += required;
                    }
                }
            }
            else
            {
                // Other charts measure against the edge from GetRotatedCorners. lowerIndex picks
                // the end drawn lower on screen (larger Y), and step is the vertical drop per
                // category along that edge, so ends at Y 200 and 260 over 6 categories give a step
                // of 10.
                PointF[] edge = GetRotatedCorners(chart);
                int lowerIndex = 0;
                if (edge[0].Y < edge[1].Y)
                    lowerIndex = 1;
                float step = (float)Math.Abs((edge[1].Y - edge[0].Y) / categoryCount);
                int requiredHeight = seriesLabelSize.Height + seriesLabelOffset;
                // Room is reserved only for positive elevation. A level edge needs the label
                // height plus offset between the edge and the series title, and only the shortfall
                // is taken from the height.
                if (chart.GetElevation() > 0)
                {
                    if (edge[0].Y == edge[1].Y)
                    {
                        int space = area.Bottom - seriesTitleSize.Height - (int)edge[0].Y;
                        if (space < requiredHeight)
                        {
                            if (IsOuterLayout(chart))
                                area.Height -= requiredHeight - space;
                            else
                                area.Height += requiredHeight - space;
                        }
                    }
                    else
                    {
                        // On a slanting edge the labels spread sideways: the needed width is the
                        // title width plus the labels projected by GetProjectedWidth, measured
                        // from the edge midpoint to the right for sectors 0, 4 and 8 and to the
                        // left for 3 and 7; other sectors only get the height check.
                        Size labelSize = seriesLabelSize;
                        if (categoryAxis.GetOrientation() != Orientation.None)
                            labelSize.Width += seriesLabelOffset;
                        int requiredWidth = seriesTitleSize.Width + GetProjectedWidth(chart, labelSize);
                        int middleX = (int)Math.Abs(edge[0].X + edge[1].X) / 2;
                        switch (sector)
                        {
                            case 0:
                            case 4:
                            case 8:
                                if (area.Right - middleX < requiredWidth)
                                {
                                    int overflow = requiredWidth - (area.Right - middleX);
                                    if (IsOuterLayout(chart))
                                        area.Width -= overflow;
                                    else
                                        area.Width += overflow;
                                }
                                break;
                            case 3:
                            case 7:
                                if (middleX - area.X < requiredWidth)
                                {
                                    int overflow = requiredWidth - (middleX - area.X);
                                    if (IsOuterLayout(chart))
                                    {
                                        area.X += overflow;
                                        area.Width -= overflow;
                                    }
                                    else
                                    {
                                        area.X -= overflow;
                                        area.Width += overflow;
                                    }
                                }
                                break;
                        }
                        // drop is one category step scaled by the sine of the elevation, so step
                        // 10 at 30 degrees gives 5; depthSpace is the room below the lower end
                        // plus that drop, and any shortfall against the label height is taken from
                        // the height.
                        float drop = step * (float)Math.Sin(chart.GetElevation() * Math.PI / 180d);
                        int depthSpace = (int)(area.Bottom - edge[lowerIndex].Y + drop);
                        if (depthSpace < seriesLabelSize.Height)
                        {
                            if (IsOuterLayout(chart))
                                area.Height -= seriesLabelSize.Height - depthSpace;
                            else
                                area.Height += seriesLabelSize.Height - depthSpace;
                        }
                    }
                }
            }
            // Outer layout rebuilds the shape so the value-label step reads corners of the resized
            // frame; this call always passes false as the bar flag.
            if (IsOuterLayout(chart))
                ChartShapeLayout.LayoutChartShape(chart, area, false);
        }

        // Value axis labels.
        Size valueLabelSize = AxisLabelLayout.MeasureLabelArea(context, valueAxis, builder.GetSeriesAt(0), isBar);
        if (!MathHelper.IsTooSmall(area) && valueAxis.GetOrientation() != Orientation.None && valueAxis.IsVisible())
        {
            // For bars the value labels run below the frame, so the area bottom must lie at least
            // valueLabelSize.Height below corners[0]; only the shortfall is taken.
            if (isBar)
            {
                PointF[] corners = GetCornerPoints(chart);
                int required = valueLabelSize.Height;
                int space = area.Bottom - (int)corners[0].Y;
                if (space < required)
                {
                    if (IsOuterLayout(chart))
                        area.Height -= required - space;
                    else
                        area.Height += required - space;
                }
            }
            else
            {
                // For other charts the anchor decides the side. Left of the frame centre, the
                // space to the area's left edge minus the value title width must hold the labels,
                // and the data table header width is deducted from the requirement, so labels 60
                // wide with a header 50 wide need only 10. When space is short, the full
                // requirement is taken.
                PointF anchor = GetAnchorPoint(chart);
                if (anchor.X < chart.GetFrame3D().GetCenterX())
                {
                    int space = (int)(anchor.X - area.X);
                    space -= valueAxis.GetTitle().GetFrame().Bounds.Size.Width;
                    int required = valueLabelSize.Width;
                    if (chart.HasDataTable())
                        required -= chart.GetDataTable().GetHeaderSize().Width;
                    if (space < required)
                    {
                        if (IsOuterLayout(chart))
                        {
                            area.X += required;
                            area.Width -= required;
                        }
                        else
                        {
                            area.X -= required;
                            area.Width += required;
                        }
                    }
                }
                else
                {
                    // Right of the centre, the room between the anchor and the area's right edge
                    // must hold the labels; when it is short, the full label width comes off the
                    // right side.
                    int space = (int)(area.Right - anchor.X);
                    if (space < valueLabelSize.Width)
                    {
                        if (IsOuterLayout(chart))
                            area.Width -= valueLabelSize.Width;
                        else
                            area.Width += valueLabelSize.Width;
                    }
                }

                // At negative elevation the frame top is anchor.Y minus the frame height. With
                // labels 20 high and only 6 pixels above that top, Y moves down by 10 and the
                // height shrinks by 10, so the bottom stays fixed; with enough room above, only
                // the bottom rises by 10.
                if (chart.GetElevation() < 0)
                {
                    if (anchor.Y - chart.GetFrame3D().GetHeight() - area.Y < valueLabelSize.Height / 2)
                    {
                        if (IsOuterLayout(chart))
                            area.Y += valueLabelSize.Height / 2;
                        else
                            area.Y -= valueLabelSize.Height / 2;
                    }
                    if (IsOuterLayout(chart))
                        area.Height -= valueLabelSize.Height / 2;
                    else
                        area.Height += valueLabelSize.Height / 2;
                }
                else
                {
                    // At non-negative elevation only sectors 1, 2, 5 and 6 check that half a label
                    // height fits between the anchor and the area bottom.
                    switch (sector)
                    {
                        case 1:
                        case 2:
                        case 5:
                        case 6:
                            if (area.Bottom - anchor.Y < valueLabelSize.Height / 2)
                            {
                                if (IsOuterLayout(chart))
                                    area.Height -= valueLabelSize.Height / 2;
                                else
                                    area.Height += valueLabelSize.Height / 2;
                            }
                            break;
                    }
                }
            }
            if (IsOuterLayout(chart))
                ChartShapeLayout.LayoutChartShape(chart, area, isBar);
        }

        // Category axis labels.
        Size categoryLabelSize = AxisLabelLayout.MeasureLabel(context, categoryAxis, area, categoryCount, isBar, builder.GetSeriesAt(0));
        float fontSize = categoryAxis.GetTickLabelFormat().GetFont().Size;
        // Padding is the tick label spacing plus two terms derived from the font size, rounded by
        // adding 0.5 before truncating. Multi-level categories multiply it: padding 6 with a level
        // array of length 2 becomes 6 + 6 × 2 = 18.
        int labelPadding = (int)(categoryAxis.GetTickLabelFormat().GetSpacing()
            + AxisLabelLayout.ScaleByPointFour(fontSize) + AxisLabelLayout.ScaleByPointTwoEight(fontSize) + 0.5);
        if (builder.GetCategoryLevels() != null)
            labelPadding += labelPadding * builder.GetCategoryLevels().Length;
        if (!MathHelper.IsTooSmall(area) && categoryAxis.GetOrientation() != Orientation.None && categoryAxis.IsVisible())
        {
            Size categoryTitleSize = new Size(0, 0);
            if (categoryAxis.GetTitle().HasText())
                categoryTitleSize = categoryAxis.GetTitle().GetFrame().Bounds.Size;
            // Bar category labels sit left of the anchor and follow the same full-width rule as
            // the bar depth labels above.
            if (isBar)
            {
                PointF anchor = GetAnchorPoint(chart);
                int required = categoryLabelSize.Width + labelPadding;
                int space = (int)(anchor.X - area.X);
                if (space < required)
                {
                    if (IsOuterLayout(chart))
                    {
                        area.X += required;
                        area.Width -= required;
                    }
                    else
                    {
                        area.X -= required;
                        area.Width += required;
                    }
                }
            }
            else
            {
                // Column charts measure against the first two points of GetCornerPoints. Unlike
                // the depth labels, zero elevation is included here, because the test below is >=
                // 0.
                PointF[] corners = GetCornerPoints(chart);
                int lowerIndex = 0;
                if (corners[0].Y < corners[1].Y)
                    lowerIndex = 1;
                float step = (float)Math.Abs((corners[1].Y - corners[0].Y) / categoryCount);
                int requiredHeight = categoryLabelSize.Height + labelPadding;
                if (chart.GetElevation() >= 0)
                {
                    if (corners[0].Y == corners[1].Y)
                    {
                        int space = area.Bottom - categoryTitleSize.Height - (int)corners[0].Y;
                        if (space < requiredHeight)
                        {
                            if (IsOuterLayout(chart))
                                area.Height -= requiredHeight - space;
                            else
                                area.Height += requiredHeight - space;
                        }
                    }
                    else
                    {
                        Size labelSize = categoryLabelSize;
                        if (categoryAxis.GetOrientation() != Orientation.None)
                            labelSize.Width += labelPadding;
                        int requiredWidth = categoryTitleSize.Width + GetProjectedWidth(chart, labelSize);
                        int middleX = (int)Math.Abs(corners[0].X + corners[1].X) / 2;
                        // The sides are mirrored relative to the depth axis: sectors 1 and 5 need
                        // room on the left, 2 and 6 on the right, and the remaining sectors get
                        // only the height check below.
                        switch (sector)
                        {
                            case 1:
                            case 5:
                                if (middleX - area.X < requiredWidth)
                                {
                                    int overflow = requiredWidth - (middleX - area.X);
                                    if (IsOuterLayout(chart))
                                    {
                                        area.X += overflow;
                                        area.Width -= overflow;
                                    }
                                    else
                                    {
                                        area.X -= overflow;
                                        area.Width += overflow;
                                    }
                                }
                                break;
                            case 2:
                            case 6:
                                if (area.Right - middleX < requiredWidth)
                                {
                                    int overflow = requiredWidth - (area.Right - middleX);
                                    if (IsOuterLayout(chart))
                                        area.Width -= overflow;
                                    else
                                        area.Width += overflow;
                                }
                                break;
                        }
                        // Same foreshortened drop as for the depth labels, now taken along the
                        // category edge.
                        float drop = step * (float)Math.Sin(chart.GetElevation() * Math.PI / 180d);
                        int depthSpace = (int)(area.Bottom - corners[lowerIndex].Y + drop);
                        if (depthSpace < categoryLabelSize.Height)
                        {
                            if (IsOuterLayout(chart))
                                area.Height -= categoryLabelSize.Height - depthSpace;
                            else
                                area.Height += categoryLabelSize.Height - depthSpace;
                        }
                    }
                }
            }
            if (IsOuterLayout(chart))
                ChartShapeLayout.LayoutChartShape(chart, area, isBar);
        }

        // Data table grows when its rows need more room at the final width.
        if (!MathHelper.IsTooSmall(area) && chart.HasDataTable())
        {
            var table = chart.GetDataTable();
            // Rows are measured again at the final width, and the table only grows here: stored
            // rows of 40 and a new height of 55 give a growth of 15, added to the table and taken
            // from the area, or added to the area in inner mode.
            int newRowsHeight = TableRenderer.ComputeTableHeight(context, table, area);
            if (newRowsHeight > table.GetRowsHeight())
            {
                int growth = newRowsHeight - table.GetRowsHeight();
                table.SetBodyHeight(newRowsHeight);
                table.Bounds.Height += growth;
                // Placement follows the first pass: tables below the area move with
                // ShiftDataTable, while sectors facing front or back only lose growth plus Spacing
                // and hide the category labels again.
                if (chart.GetElevation() <= 0 || isBar)
                {
                    ShiftDataTable(chart, ref area, growth);
                }
                else
                {
                    switch (sector)
                    {
                        case 0:
                        case 3:
                        case 4:
                        case 7:
                        case 8:
                            if (IsOuterLayout(chart))
                                area.Height -= growth + Spacing;
                            else
                                area.Height += growth + Spacing;
                            HideCategoryLabels(categoryAxis);
                            break;
                        case 1:
                        case 2:
                        case 5:
                        case 6:
                            ShiftDataTable(chart, ref area, growth);
                            break;
                    }
                }
                if (IsOuterLayout(chart))
                    ChartShapeLayout.LayoutChartShape(chart, area, isBar);
            }
        }

        // Value axis is rescaled when its labels do not fit.
        if (valueAxis.IsVisible())
        {
            // The label extent is compared with the rounded frame height for columns or the frame
            // width for bars.
            float labelExtent = ChartLayoutHelper2.MeasureLabelExtent(context, valueAxis, isBar, builder.GetSeriesAt(0), area);
            int limit;
            if (!isBar)
                limit = MathHelper.RoundToInt(chart.GetFrame3D().GetHeight());
            else
                limit = MathHelper.RoundToInt(chart.GetFrame3D().GetWidth());
            // Rescaling needs an automatic minimum, more than 3 labels, an overflowing extent and
            // a non-zero frame size. Labels are cleared and the saved auto flags put back, so the
            // second LayoutChart call starts from the same settings as the first but uses the
            // final area.
            if (autoMin && valueAxis.Labels.Count > 3 && labelExtent > limit && limit != 0)
            {
                valueAxis.Labels.Clear();
                valueAxis.SetAutoMin(autoMin);
                valueAxis.SetAutoMax(autoMax);
                valueAxis.SetAutoMajor(autoMajor);
                valueAxis.SetAutoMinor(autoMinor);
                ChartLayoutHelper2.LayoutChart(context, valueAxis, boundB, boundA, valueAxis.Labels,
                    builder.GetSeriesAt(0).GetChartType(), area, isBar, builder.GetSeriesAt(0));
            }
        }

        // In inner mode area has grown around the manually placed rectangle; the grown rectangle
        // becomes the plot area bounds, and area takes back the bounds stored earlier, which the
        // title placement below works against.
        if (!IsOuterLayout(chart))
        {
            Rectangle inner = area;
            area = plotArea.Bounds;
            plotArea.Bounds = inner;
        }

        // Titles are placed only now because PositionAxisTitle offsets them by the final label
        // sizes.
        if (categoryAxis.GetTitle().HasText() && categoryAxis.IsVisible())
            PositionAxisTitle(categoryAxis, area, isBar, valueLabelSize, categoryLabelSize, labelPadding);
        if (valueAxis.GetTitle().HasText() && valueAxis.IsVisible())
            PositionAxisTitle(valueAxis, area, isBar, valueLabelSize, categoryLabelSize, labelPadding);

        // For a level edge the series title is centred horizontally when elevation is
        // non-negative. For a slanting edge it goes beyond the projected labels, to the right in
        // sectors 0, 4 and 8 and to the left in 3 and 7, and is placed vertically at the edge
        // midpoint; other sectors keep the earlier X.
        if (seriesAxis.GetTitle().HasText() && seriesAxis.IsVisible())
        {
            Size labelSize = seriesLabelSize;
            if (seriesAxis.GetOrientation() != Orientation.None)
                labelSize.Width += seriesLabelOffset;
            PointF[] edge = GetRotatedCorners(chart);
            var titleFrame = seriesAxis.GetTitle().GetFrame();
            if (edge[0].Y == edge[1].Y)
            {
                if (chart.GetElevation() >= 0)
                    titleFrame.Bounds.X = (int)((edge[0].X + edge[1].X) / 2f - titleFrame.Bounds.Width / 2);
            }
            else
            {
                switch (sector)
                {
                    case 0:
                    case 4:
                    case 8:
                        titleFrame.Bounds.X = (int)(Math.Abs(edge[0].X + edge[1].X) / 2f + GetProjectedWidth(chart, labelSize));
                        break;
                    case 3:
                    case 7:
                        titleFrame.Bounds.X = (int)(Math.Abs(edge[0].X + edge[1].X) / 2f - titleFrame.Bounds.Width - GetProjectedWidth(chart, labelSize));
                        break;
                }
                titleFrame.Bounds.Y = (int)(Math.Abs(edge[0].Y + edge[1].Y) / 2f);
            }
        }

        // For a non-bar chart with positive elevation in a sector facing front or back, the table
        // is pinned to whichever of corners[0] and corners[1] has the smaller X and spans their
        // horizontal distance: corners at X 80 and 320 give X 80 and width 240.
        if (chart.HasDataTable() && !isBar)
        {
            PointF[] corners = GetCornerPoints(chart);
            if (chart.GetElevation() > 0)
            {
                switch (sector)
                {
                    case 0:
                    case 3:
                    case 4:
                    case 7:
                    case 8:
                        int index = corners[0].X < corners[1].X ? 0 : 1;
                        var table = chart.GetDataTable();
                        table.Bounds.X = (int)corners[index].X;
                        table.Bounds.Y = (int)corners[index].Y;
                        table.Bounds.Width = (int)Math.Abs(corners[1].X - corners[0].X);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Lays the chart out, then draws it through the render context from back to front: frame
    /// shape, series, axis labels, axis titles, chart title, data table, legend. Layout runs on
    /// every call, so the stored layout fields are rewritten each time.
    /// </summary>
    internal static void RenderChart(ChartModel2 chart)
    {
        LayoutChartElements(chart);
        RenderContext2 context = chart.GetRenderContext();
        // The original hint is saved so that antialiasing turned on for axis labels and the legend
        // can be undone afterwards.
        TextRenderingHint originalHint = chart.GetRenderContext().GetTextRenderingHint();
        ChartBuilder builder = chart.GetSeriesBuilder();
        if (builder.Count == 0)
            return;
        if (ChartLayoutHelper2.ClassifySeries(builder.GetValues()) == 0)
            return;

        var frame = chart.GetFrame3D();
        bool isBar = ChartLayoutHelper2.IsBarChart(chart.GetChartType());
        bool plotHidden = chart.GetPlotArea().IsHidden();
        int categoryCount = builder.GetCategoryCount();
        // The value offset spans the frame width, the depth offset spans the frame height from its
        // top (base minus height); bar positions are then computed over the vertical extent and
        // then over the horizontal one.
        float valueOffset = ChartLayoutHelper2.ComputeSeriesOffset(chart.GetValueAxis(), (int)frame.GetLeft(), (int)frame.GetWidth(), isBar);
        double baseValue = chart.GetValueAxis().GetBaseValue();
        float depthOffset = ChartLayoutHelper2.ComputeSeriesOffset(chart.GetValueAxis(), (int)(frame.GetBaseY() - frame.GetHeight()), (int)frame.GetHeight(), isBar);
        ChartLayoutHelper2.ComputeBarPosition(chart.GetCategoryAxis(), (int)(frame.GetBaseY() - frame.GetHeight()), (int)frame.GetHeight(), isBar, builder);
        ChartLayoutHelper2.ComputeBarPosition(chart.GetCategoryAxis(), (int)frame.GetLeft(), (int)frame.GetWidth(), isBar, builder);
        // Inner bounds are refreshed after layout and later passed to the category label drawing.
        chart.GetPlotArea().UpdateInnerBounds();
        Rectangle innerBounds = chart.GetPlotArea().InnerBounds;
        // The frame is drawn before the series so the series paint over its walls.
        ChartShapeLayout.DrawChartShape(context, chart, isBar);
        ChartSeries3 firstSeries = (ChartSeries3)builder.GetSeries()[0];

        // A hidden plot area skips the series. Axis labels are still drawn, while DrawAxisTitle
        // suppresses the axis titles.
        if (!plotHidden)
        {
            // Chart types not listed here draw no series.
            switch (chart.GetChartType())
            {
                case ChartType_Chart.Area3D:
                    ChartLayoutBuilder.AppendOutline(context, chart, depthOffset, baseValue, categoryCount);
                    break;
                case ChartType_Chart.Area3DStacked:
                    ChartLayoutBuilder.DrawBranch(context, chart, depthOffset, baseValue, categoryCount, false);
                    break;
                case ChartType_Chart.Area3D100PercentStacked:
                    ChartLayoutBuilder.DrawBranch(context, chart, depthOffset, baseValue, categoryCount, true);
                    break;
                case ChartType_Chart.Bar3DClustered:
                case ChartType_Chart.ConicalBar:
                case ChartType_Chart.CylindricalBar:
                case ChartType_Chart.PyramidBar:
                    BarChartLayout.ArrangeRows(context, chart, valueOffset, baseValue, categoryCount);
                    break;
                case ChartType_Chart.Bar3DStacked:
                case ChartType_Chart.ConicalBarStacked:
                case ChartType_Chart.CylindricalBarStacked:
                case ChartType_Chart.PyramidBarStacked:
                    BarChartLayout.ArrangeStacks(context, chart, baseValue, categoryCount);
                    break;
                case ChartType_Chart.Bar3D100PercentStacked:
                case ChartType_Chart.ConicalBar100PercentStacked:
                case ChartType_Chart.CylindricalBar100PercentStacked:
                case ChartType_Chart.PyramidBar100PercentStacked:
                    BarChartLayout.ArrangeCells(context, chart, baseValue, categoryCount);
                    break;
                case ChartType_Chart.Column3D:
                case ChartType_Chart.ConicalColumn3D:
                case ChartType_Chart.CylindricalColumn3D:
                case ChartType_Chart.PyramidColumn3D:
                    ChartLabelLayout2.LayoutAxis(context, chart, depthOffset, baseValue, categoryCount);
                    break;
                case ChartType_Chart.Column3DClustered:
                case ChartType_Chart.Cone:
                case ChartType_Chart.Cylinder:
                case ChartType_Chart.Pyramid:
                    ChartLabelLayout2.LayoutStackedBars(context, chart, depthOffset, baseValue, categoryCount);
                    break;
                case ChartType_Chart.Column3DStacked:
                case ChartType_Chart.ConeStacked:
                case ChartType_Chart.CylinderStacked:
                case ChartType_Chart.PyramidStacked:
                    ChartLabelLayout2.LayoutOffsetBars(context, chart, baseValue, categoryCount);
                    break;
                case ChartType_Chart.Column3D100PercentStacked:
                case ChartType_Chart.Cone100PercentStacked:
                case ChartType_Chart.Cylinder100PercentStacked:
                case ChartType_Chart.Pyramid100PercentStacked:
                    ChartLabelLayout2.LayoutSeries(context, chart, baseValue, categoryCount);
                    break;
                case ChartType_Chart.Line3D:
                    ChartLabelLayout2.CollectSpans(context, chart, depthOffset, baseValue, categoryCount);
                    break;
                case ChartType_Chart.Pie3D:
                case ChartType_Chart.Pie3DExploded:
                    ChartLayoutHelper.DrawChartSeries(context, chart);
                    break;
            }
        }

        // Antialiasing applies only when both the chart area and the plot area are smoothed, and
        // the same condition restores the hint afterwards, so with either one unsmoothed the hint
        // is never touched.
        if (chart.GetChartArea().GetFormat().IsSmoothed() && chart.GetPlotArea().GetFormat().IsSmoothed())
            context.SetTextRenderingHint(TextRenderingHint.AntiAlias);
        if (chart.GetValueAxis().IsVisible())
        {
            if (!isBar)
                AxisLabelLayout.DrawLabels(context, chart.GetValueAxis());
            else
                AxisLabelLayout.DrawChart(context, chart.GetValueAxis());
        }
        if (chart.GetCategoryAxis().IsVisible())
        {
            if (!isBar)
                AxisLabelLayout.PlaceLabels(context, chart.GetCategoryAxis(), categoryCount, innerBounds, isBar);
            else
                AxisLabelLayout.DrawBars(context, chart.GetCategoryAxis(), categoryCount, innerBounds);
        }
        if (chart.GetSeriesAxis().IsVisible())
            AxisLabelLayout.DrawSeriesAxisLabels(context, chart.GetSeriesAxis());
        if (chart.GetChartArea().GetFormat().IsSmoothed() && chart.GetPlotArea().GetFormat().IsSmoothed())
            context.SetTextRenderingHint(originalHint);

        if (chart.GetValueAxis().GetTitle().HasText() && chart.GetValueAxis().IsVisible())
            DrawAxisTitle(chart, context, chart.GetValueAxis());
        if (chart.GetCategoryAxis().GetTitle().HasText() && chart.GetCategoryAxis().IsVisible())
            DrawAxisTitle(chart, context, chart.GetCategoryAxis());
        if (chart.GetSeriesAxis().GetTitle().HasText() && chart.GetSeriesAxis().IsVisible())
            DrawAxisTitle(chart, context, chart.GetSeriesAxis());
        // The chart title is drawn even when the plot area is hidden.
        if (chart.GetTitle().HasText())
            chart.GetTitle().Draw();

        if (chart.HasDataTable())
        {
            var table = chart.GetDataTable();
            // The table is drawn at the bounds fixed during layout, at its top-left corner and
            // width.
            TableRenderer.DrawRows(context, table, table.Bounds.X, table.Bounds.Y, table.Bounds.Width, isBar);
        }

        // The legend comes last, so it draws over everything else; its branch uses the IsSupported
        // flag stored during layout, so it matches the arrangement chosen there.
        if (chart.HasLegend())
        {
            var legend = chart.GetLegend();
            if (chart.GetChartArea().GetFormat().IsSmoothed() && legend.GetFrame().GetFormat().IsSmoothed())
                context.SetTextRenderingHint(TextRenderingHint.AntiAlias);
            if (chart.GetChartType() == ChartType_Chart.Pie3DExploded
                || chart.GetChartType() == ChartType_Chart.Pie3D
                || legend.IsSupported)
                ChartLegendLayout.RenderChartLegend(context, legend, firstSeries);
            else
                ChartLegendLayout.RenderLegend(context, legend, isBar, firstSeries);
            if (chart.GetChartArea().GetFormat().IsSmoothed() && legend.GetFrame().GetFormat().IsSmoothed())
                context.SetTextRenderingHint(originalHint);
        }
    }

    /// <summary>
    /// Only for 3D pies: series with data labels get leader lines, both axes are hidden with empty
    /// titles, and all four gridline sets are switched off. The axis changes sit inside the loop,
    /// and layout has already returned when there are no series. Elevation is then clamped to
    /// 1..90, so 0 becomes 1 and 120 becomes 90.
    /// </summary>
    private static void ApplyPie3DSettings(ChartModel2 chart)
    {
        ChartType_Chart chartType = chart.GetChartType();
        if (chartType != ChartType_Chart.Pie3D && chartType != ChartType_Chart.Pie3DExploded)
            return;

        foreach (ChartSeries3 series in chart.GetSeriesBuilder())
        {
            if (series.HasDataLabels())
                series.SetShowLeaderLines(true);
            chart.SetShowAxes(false);
            chart.GetCategoryAxis().SetVisible(false);
            chart.GetCategoryAxis().GetTitle().SetText("");
            chart.GetValueAxis().SetVisible(false);
            chart.GetValueAxis().GetTitle().SetText("");
            chart.GetCategoryAxis().GetMajorGridlines().SetStyle(BorderStyle2.None);
            chart.GetCategoryAxis().GetMinorGridlines().SetStyle(BorderStyle2.None);
            chart.GetValueAxis().GetMajorGridlines().SetStyle(BorderStyle2.None);
            chart.GetValueAxis().GetMinorGridlines().SetStyle(BorderStyle2.None);
        }
        if (chart.GetElevation() < 1)
            chart.SetElevation(1);
        if (chart.GetElevation() > 90)
            chart.SetElevation(90);
    }

    /// <summary>
    /// Reorders the four base corners so that elements 0 and 1 are the pair the category and title
    /// steps measure against: sectors 0, 1, 6, 7 and 8 keep p0 and p1 first and swap the last two,
    /// and the others start with p3 and p2. With no corners, four points at (0,0) are returned so
    /// callers can still index them.
    /// </summary>
    internal static PointF[] GetCornerPoints(ChartModel2 chart)
    {
        int sector;
        PointF[] p = ComputeBaseCorners(chart, out sector);
        if (p == null)
            return new PointF[4];
        switch (sector)
        {
            case 0:
            case 1:
            case 6:
            case 7:
            case 8:
                return new PointF[] { p[0], p[1], p[3], p[2] };
            default:
                return new PointF[] { p[3], p[2], p[0], p[1] };
        }
    }

    /// <summary>
    /// Two ends of the edge used for the depth axis labels and title: p1–p2 in sectors 0 to 3 and
    /// 8, p0–p3 in 4 to 7, and two points at (0,0) when no corners exist.
    /// </summary>
    internal static PointF[] GetRotatedCorners(ChartModel2 chart)
    {
        int sector;
        PointF[] p = ComputeBaseCorners(chart, out sector);
        if (p == null)
            return new PointF[2];
        switch (sector)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 8:
                return new PointF[] { p[1], p[2] };
            default:
                return new PointF[] { p[0], p[3] };
        }
    }

    /// <summary>
    /// One corner from which side-placed labels and titles are measured: p2 for sectors 1 and 4, p1
    /// for 2 and 7, p3 for 3 and 6, and p0 for 0, 5 and 8; an empty point when no corners exist.
    /// </summary>
    internal static PointF GetAnchorPoint(ChartModel2 chart)
    {
        int sector;
        PointF[] p = ComputeBaseCorners(chart, out sector);
        if (p == null)
            return PointF.Empty;
        switch (sector)
        {
            case 1:
            case 4:
                return p[2];
            case 2:
            case 7:
                return p[1];
            case 3:
            case 6:
                return p[3];
            default:
                return p[0];
        }
    }

    // Base corners of the rotated 3D frame; null when the rotation is outside 0..404 degrees.
    private static PointF[] ComputeBaseCorners(ChartModel2 chart, out int sector)
    {
        // The footprint is centred on the frame's horizontal centre and its base line.
        PointF center = new PointF(chart.GetFrame3D().GetCenterX(), chart.GetFrame3D().GetBaseY());
        // The rotation is folded to its distance from the nearest multiple of 90, in 0..45: 30
        // stays 30, 70 becomes 20, 135 becomes 45.
        int angle = chart.GetRotation() % 90;
        if (angle >= 45)
            angle = 90 - angle;
        sector = chart.GetRotation() / 45;

        float width, depth;
        // In sectors 1, 2, 5 and 6 the frame depth and width swap roles, so the edge of length
        // width is then the depth side.
        switch (sector)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                width = chart.GetFrame3D().GetWidth();
                depth = chart.GetFrame3D().GetDepth();
                break;
            default:
                width = chart.GetFrame3D().GetDepth();
                depth = chart.GetFrame3D().GetWidth();
                break;
        }
        // run is the horizontal shift of the far edge and rise its vertical shift: depth 100 with
        // angle 30 and elevation 30 gives run 50 and rise 50.
        float run = depth * (float)Math.Sin(angle * Math.PI / 180d);
        float rise = depth * (float)Math.Sin(chart.GetElevation() * Math.PI / 180d);

        PointF[] p = new PointF[4];
        switch (sector)
        {
            // p0–p1 is the lower edge of length width and p2–p3 the upper edge, shifted right by
            // run and up by rise. The footprint spans width + run centred on the frame, with the
            // base line halfway between the edges: centre (200, 300), width 200 and run and rise
            // of 50 give p0 (75, 325), p1 (275, 325), p2 (325, 275), p3 (125, 275).
            case 0:
            case 8:
                p[0].X = center.X - (width + run) / 2f;
                p[1].X = p[0].X + width;
                p[2].X = p[1].X + run;
                p[3].X = p[0].X + run;
                p[0].Y = center.Y + rise / 2f;
                p[1].Y = p[0].Y;
                p[2].Y = p[1].Y - rise;
                p[3].Y = p[2].Y;
                break;
            // Sectors 1 to 3 also start from the left end of the footprint, but order the points
            // differently and, except for sector 3's upper points, put p0 above the base line
            // rather than below it.
            case 1:
                p[0].X = center.X - (width + run) / 2f;
                p[1].X = p[0].X + run;
                p[2].X = p[1].X + width;
                p[3].X = p[0].X + width;
                p[0].Y = center.Y - rise / 2f;
                p[1].Y = p[0].Y + rise;
                p[2].Y = p[1].Y;
                p[3].Y = p[0].Y;
                break;
            case 2:
                p[1].X = center.X - (width + run) / 2f;
                p[0].X = p[1].X + run;
                p[2].X = p[1].X + width;
                p[3].X = p[0].X + width;
                p[0].Y = center.Y - rise / 2f;
                p[1].Y = p[0].Y + rise;
                p[2].Y = p[1].Y;
                p[3].Y = p[0].Y;
                break;
            case 3:
                p[1].X = center.X - (width + run) / 2f;
                p[0].X = p[1].X + width;
                p[2].X = p[1].X + run;
                p[3].X = p[2].X + width;
                p[0].Y = center.Y - rise / 2f;
                p[1].Y = p[0].Y;
                p[2].Y = p[1].Y + rise;
                p[3].Y = p[2].Y;
                break;
            case 4:
                // Sectors 4 to 7 start from the right end (centre plus half the span) and step
                // leftward, mirroring sectors 0 to 3.
                p[0].X = center.X + (width + run) / 2f;
                p[1].X = p[0].X - width;
                p[2].X = p[1].X - run;
                p[3].X = p[2].X + width;
                p[0].Y = center.Y - rise / 2f;
                p[1].Y = p[0].Y;
                p[2].Y = p[1].Y + rise;
                p[3].Y = p[2].Y;
                break;
            case 5:
                p[0].X = center.X + (width + run) / 2f;
                p[1].X = p[0].X - run;
                p[2].X = p[1].X - width;
                p[3].X = p[0].X - width;
                p[0].Y = center.Y + rise / 2f;
                p[1].Y = p[0].Y - rise;
                p[2].Y = p[1].Y;
                p[3].Y = p[0].Y;
                break;
            case 6:
                p[1].X = center.X + (width + run) / 2f;
                p[0].X = p[1].X - run;
                p[2].X = p[1].X - width;
                p[3].X = p[0].X - width;
                p[0].Y = center.Y + rise / 2f;
                p[1].Y = p[0].Y - rise;
                p[2].Y = p[1].Y;
                p[3].Y = p[0].Y;
                break;
            case 7:
                p[1].X = center.X + (width + run) / 2f;
                p[0].X = p[1].X - width;
                p[2].X = p[1].X - run;
                p[3].X = p[2].X - width;
                p[0].Y = center.Y + rise / 2f;
                p[1].Y = p[0].Y;
                p[2].Y = p[1].Y - rise;
                p[3].Y = p[2].Y;
                break;
            default:
                // Any other sector yields null, which the three public helpers turn into zero
                // points.
                return null;
        }
        return p;
    }

    /// <summary>
    /// Outer layout means an automatic plot area or a chart that is not an inner-layout target. In
    /// outer mode each step shrinks area to make room; otherwise area is the inner plot rectangle
    /// and each step grows it outward.
    /// </summary>
    private static bool IsOuterLayout(ChartModel2 chart)
    {
        return chart.GetPlotArea().IsAutoLayout() || !chart.IsInnerLayoutTarget();
    }

    /// <summary>
    /// With orientation None, later steps in LayoutChartElements that test the orientation skip the
    /// category labels, and both tick marks are removed.
    /// </summary>
    private static void HideCategoryLabels(AxisScale categoryAxis)
    {
        categoryAxis.SetOrientation(Orientation.None);
        categoryAxis.SetMajorTickMark(LayoutMode.None);
        categoryAxis.SetMinorTickMark(LayoutMode.None);
    }

    /// <summary>
    /// Outer mode shrinks the area first and puts the table in the freed strip; inner mode puts the
    /// table at the current bottom and then grows the area. The header column sits left of the
    /// body: area (10, 20, 300, 200) with a header 40 wide and a table 50 tall gives, in outer
    /// mode, area height 150 and table X 50, Y 170, width 260.
    /// </summary>
    private static void PlaceDataTableBelow(ChartModel2 chart, ref Rectangle area, Size headerSize, int tableHeight)
    {
        var table = chart.GetDataTable();
        if (IsOuterLayout(chart))
        {
            area.Height -= tableHeight;
            table.Bounds.X = area.X + headerSize.Width;
            table.Bounds.Y = area.Bottom;
            table.Bounds.Width = area.Width - headerSize.Width;
        }
        else
        {
            table.Bounds.X = area.X + headerSize.Width;
            table.Bounds.Y = area.Bottom;
            table.Bounds.Width = area.Width - headerSize.Width;
            area.Height += tableHeight;
        }
    }

    /// <summary>
    /// Outer mode takes the growth from the area and moves the table up by the same amount, keeping
    /// the table bottom fixed; inner mode moves the table down and grows the area.
    /// </summary>
    private static void ShiftDataTable(ChartModel2 chart, ref Rectangle area, int growth)
    {
        var table = chart.GetDataTable();
        if (IsOuterLayout(chart))
        {
            area.Height -= growth;
            table.Bounds.Y -= growth;
        }
        else
        {
            table.Bounds.Y += growth;
            area.Height += growth;
        }
    }

    /// <summary>
    /// A hidden plot area suppresses axis titles, while RenderChart draws the chart title
    /// regardless.
    /// </summary>
    private static void DrawAxisTitle(ChartModel2 chart, RenderContext2 context, AxisScale axis)
    {
        if (chart.GetPlotArea().IsHidden())
            return;
        axis.GetTitle().Draw();
    }

    /// <summary>
    /// Width of a label block seen under the current rotation: the side along the edge plus the
    /// other side scaled by the sine of the folded angle. A 40×10 block at rotation 30 gives 40 +
    /// 10 × 0.5 = 45; at rotation 60 (sector 1, folded angle 30) it gives 10 + 40 × 0.5 = 30.
    /// </summary>
    private static int GetProjectedWidth(ChartModel2 chart, Size size)
    {
        int angle = chart.GetRotation() % 90;
        if (angle >= 45)
            angle = 90 - angle;
        int along, across;
        switch (chart.GetRotation() / 45)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                along = size.Width;
                across = size.Height;
                break;
            default:
                along = size.Height;
                across = size.Width;
                break;
        }
        int projected = (int)(across * Math.Sin(angle * Math.PI / 180d));
        return along + projected;
    }

    /// <summary>
    /// Reserves room for one axis title and rebuilds the shape. The bar flag is flipped for the
    /// value axis, so the value title of a column chart and the category title of a bar chart take
    /// the side branch, and the other titles take the bottom branch; wasBar keeps the chart's own
    /// bar flag.
    /// </summary>
    private static void LayoutAxisTitle(RenderContext2 context, AxisScale axis, Rectangle outerArea, ref Rectangle area, bool isBar)
    {
        bool wasBar = isBar;
        Size titleSize = Size.Empty;
        ChartModel2 chart = axis.GetChart();
        if (axis.GetAxisKind() == AxisKind.Value)
            isBar = !isBar;
        var frame = axis.GetTitle().GetFrame();

        // Side branch: the title is measured against 80% of the area. Left of the frame centre,
        // the full title width is taken from the left when the gap to outerArea's left edge is too
        // small; on the right the title is set at the area's right edge, centred vertically, and
        // the width shrinks by the title width.
        if (isBar)
        {
            SizeF available = new SizeF(area.Width * 0.8f, area.Height * 0.8f);
            titleSize = axis.GetTitle().Measure(available);
            frame.Bounds.Size = titleSize;
            PointF anchor = GetAnchorPoint(chart);
            if (anchor.X < chart.GetFrame3D().GetCenterX())
            {
                int space = (int)(anchor.X - outerArea.X);
                if (space < titleSize.Width)
                {
                    area.X += titleSize.Width;
                    area.Width -= titleSize.Width;
                }
            }
            else
            {
                int space = (int)(area.Right - anchor.X);
                if (space < titleSize.Width)
                {
                    frame.Bounds.X = area.Right - titleSize.Width;
                    frame.Bounds.Y = area.Y + (area.Height - titleSize.Height) / 2;
                    area.Width -= titleSize.Width;
                }
            }
            ChartShapeLayout.LayoutChartShape(chart, area, isBar);
            return;
        }

        PointF[] corners = GetCornerPoints(chart);
        // Level view: the title sits Spacing above the area bottom, and the height loses only the
        // shortfall, so bottom 280, corner Y 270 and a title 20 high give space 10 against 23, and
        // the height shrinks by 13.
        if (chart.GetElevation() == 0)
        {
            SizeF available = new SizeF(area.Width * 0.8f, area.Height * 0.7f);
            titleSize = axis.GetTitle().Measure(available);
            frame.Bounds.Size = titleSize;
            frame.Bounds.Y = area.Bottom - titleSize.Height - Spacing;
            int space = area.Bottom - (int)corners[0].Y;
            if (space < titleSize.Height + Spacing)
                area.Height -= titleSize.Height + Spacing - space;
        }
        else if (chart.GetElevation() > 0)
        {
            // Slanting edge: the title is measured against only 30% of the area, room is taken on
            // the left in sectors 1 and 5 or on the right in 2 and 6, and any shortfall below the
            // edge midpoint comes off the height together with Spacing.
            if (corners[0].Y != corners[1].Y)
            {
                SizeF available = new SizeF(area.Width * 0.3f, area.Height * 0.3f);
                titleSize = axis.GetTitle().Measure(available);
                frame.Bounds.Size = titleSize;
                int middleX = (int)Math.Abs(corners[0].X + corners[1].X) / 2;
                switch (chart.GetRotation() / 45)
                {
                    case 1:
                    case 5:
                        if (middleX - area.X < titleSize.Width)
                        {
                            int overflow = titleSize.Width - (middleX - area.X);
                            area.X += overflow;
                            area.Width -= overflow;
                        }
                        break;
                    case 2:
                    case 6:
                        if (area.Right - middleX < titleSize.Width)
                        {
                            int overflow = titleSize.Width - (area.Right - middleX);
                            area.Width -= overflow;
                        }
                        break;
                }
                int middleY = (int)Math.Abs(corners[0].Y + corners[1].Y) / 2;
                if (area.Bottom - middleY < titleSize.Height)
                    area.Height -= titleSize.Height + Spacing - (area.Bottom - middleY);
            }
            else
            {
                SizeF available = new SizeF(area.Width * 0.8f, area.Height * 0.7f);
                titleSize = axis.GetTitle().Measure(available);
                frame.Bounds.Size = titleSize;
                // A level edge with elevation places a non-bar chart's title 4 × Spacing above the
                // outer rectangle's bottom, and a bar chart's title Spacing above the current area
                // bottom. At negative elevation nothing is measured or reserved and only the shape
                // is laid out again.
                if (!wasBar)
                    frame.Bounds.Y = outerArea.Bottom - titleSize.Height - Spacing * 4;
                else
                    frame.Bounds.Y = area.Bottom - titleSize.Height - Spacing;
                int space = area.Bottom - (int)corners[0].Y;
                if (space < titleSize.Height + Spacing)
                    area.Height -= titleSize.Height + Spacing - space;
            }
        }
        ChartShapeLayout.LayoutChartShape(chart, area, isBar);
    }

    /// <summary>
    /// Reserves room for the depth axis title against the edge from GetRotatedCorners, growing
    /// rather than shrinking in inner mode, and does nothing when the area is too small.
    /// </summary>
    private static void LayoutSeriesAxisTitle(RenderContext2 context, AxisScale axis, ref Rectangle area)
    {
        if (MathHelper.IsTooSmall(area))
            return;
        Size titleSize = Size.Empty;
        ChartModel2 chart = axis.GetChart();
        PointF[] corners = GetRotatedCorners(chart);
        var frame = axis.GetTitle().GetFrame();

        // At zero elevation the title goes below, and only the shortfall under corners[0] is
        // reserved.
        if (chart.GetElevation() == 0)
        {
            SizeF available = new SizeF(area.Width * 0.8f, area.Height * 0.7f);
            titleSize = axis.GetTitle().Measure(available);
            frame.Bounds.Size = titleSize;
            frame.Bounds.Y = area.Bottom - titleSize.Height - Spacing;
            int space = area.Bottom - (int)corners[0].Y;
            if (space < titleSize.Height + Spacing)
            {
                if (IsOuterLayout(chart))
                    area.Height -= titleSize.Height + Spacing - space;
                else
                    area.Height += titleSize.Height + Spacing - space;
            }
            if (IsOuterLayout(chart))
                ChartShapeLayout.LayoutChartShape(chart, area, false);
            return;
        }
        // Zero elevation returned above, so only a negative elevation drops the title.
        if (chart.GetElevation() <= 0)
        {
            // Clearing the text also stops the later title placement and drawing, which both test
            // HasText.
            axis.GetTitle().SetText("");
            return;
        }

        // Slanting edge: 30% measure box, room on the right for sectors 0, 4 and 8 or on the left
        // for 3 and 7, then any shortfall below the edge midpoint, plus Spacing.
        if (corners[0].Y != corners[1].Y)
        {
            SizeF available = new SizeF(area.Width * 0.3f, area.Height * 0.3f);
            titleSize = axis.GetTitle().Measure(available);
            frame.Bounds.Size = titleSize;
            int middleX = (int)Math.Abs(corners[0].X + corners[1].X) / 2;
            switch (chart.GetRotation() / 45)
            {
                case 0:
                case 4:
                case 8:
                    if (area.Right - middleX < titleSize.Width)
                    {
                        int overflow = titleSize.Width - (area.Right - middleX);
                        if (IsOuterLayout(chart))
                            area.Width -= overflow;
                        else
                            area.Width += overflow;
                    }
                    break;
                case 3:
                case 7:
                    if (middleX - area.X < titleSize.Width)
                    {
                        int overflow = titleSize.Width - (middleX - area.X);
                        if (IsOuterLayout(chart))
                        {
                            area.X += overflow;
                            area.Width -= overflow;
                        }
                        else
                        {
                            area.X -= overflow;
                            area.Width += overflow;
                        }
                    }
                    break;
            }
            int middleY = (int)Math.Abs(corners[0].Y + corners[1].Y) / 2;
            if (area.Bottom - middleY < titleSize.Height)
            {
                if (IsOuterLayout(chart))
                    area.Height -= titleSize.Height + Spacing - (area.Bottom - middleY);
                else
                    area.Height += titleSize.Height + Spacing - (area.Bottom - middleY);
            }
        }
        else
        {
            // Level edge at positive elevation: the title goes Spacing above the area bottom and
            // only the shortfall is reserved.
            SizeF available = new SizeF(area.Width * 0.8f, area.Height * 0.7f);
            titleSize = axis.GetTitle().Measure(available);
            frame.Bounds.Size = titleSize;
            frame.Bounds.Y = area.Bottom - titleSize.Height - Spacing;
            int space = area.Bottom - (int)corners[0].Y;
            if (space < titleSize.Height + Spacing)
            {
                if (IsOuterLayout(chart))
                    area.Height -= titleSize.Height + Spacing - space;
                else
                    area.Height += titleSize.Height + Spacing - space;
            }
        }
        if (IsOuterLayout(chart))
            ChartShapeLayout.LayoutChartShape(chart, area, false);
    }

    /// <summary>
    /// Sets the final title position once all labels are sized. Side placement applies to the value
    /// title of a column chart and the category title of a bar chart; category titles count the
    /// label padding when labels are shown.
    /// </summary>
    private static void PositionAxisTitle(AxisScale axis, Rectangle area, bool isBar, Size valueLabelSize, Size categoryLabelSize, int labelPadding)
    {
        bool useAnchor = isBar;
        Size labelSize = Size.Empty;
        ChartModel2 chart = axis.GetChart();
        if (axis.GetAxisKind() != AxisKind.Value)
        {
            labelSize = categoryLabelSize;
            if (axis.GetOrientation() != Orientation.None)
                labelSize.Width += labelPadding;
        }
        else
        {
            labelSize = valueLabelSize;
            useAnchor = !isBar;
        }
        var frame = axis.GetTitle().GetFrame();

        if (useAnchor)
        {
            // Left of the frame centre, the title goes left of the labels and is centred on the
            // frame height: anchor (100, 250), frame height 100, title 20×40 and labels 30 wide
            // give X 50, Y 180.
            Size titleSize = frame.Bounds.Size;
            PointF anchor = GetAnchorPoint(chart);
            if (anchor.X < chart.GetFrame3D().GetCenterX())
            {
                frame.Bounds.X = axis.GetOrientation() == Orientation.None
                    ? (int)(anchor.X - titleSize.Width)
                    : (int)(anchor.X - labelSize.Width - titleSize.Width);
                frame.Bounds.Y = (int)(anchor.Y - chart.GetFrame3D().GetHeight() / 2f - titleSize.Height / 2);
            }
            else
            {
                // On the right, a title that no longer fits keeps the X set during
                // LayoutAxisTitle; otherwise it goes right of the anchor and its labels.
                int space = (int)(area.Right - anchor.X);
                if (space < titleSize.Width)
                    return;
                frame.Bounds.X = axis.GetOrientation() == Orientation.None
                    ? (int)anchor.X
                    : (int)(anchor.X + labelSize.Width);
                frame.Bounds.Y = (int)(anchor.Y - chart.GetFrame3D().GetHeight() / 2f - titleSize.Height / 2);
            }
            return;
        }

        PointF[] corners = GetCornerPoints(chart);
        // Level edge: at non-negative elevation the title is centred between the two corners, and
        // Y keeps its earlier value.
        if (corners[0].Y == corners[1].Y)
        {
            if (chart.GetElevation() >= 0)
                frame.Bounds.X = (int)((corners[0].X + corners[1].X) / 2f - frame.Bounds.Width / 2);
            return;
        }

        int rotation = chart.GetRotation();
        // Rotations of 45–89 and 225–269 (sectors 1 and 5) put the title left of the edge midpoint
        // beyond the projected labels; others put it to the right, with Y at the midpoint.
        if ((rotation >= 45 && rotation < 90) || (rotation >= 225 && rotation < 270))
            frame.Bounds.X = (int)(Math.Abs(corners[0].X + corners[1].X) / 2f - frame.Bounds.Width - GetProjectedWidth(chart, labelSize));
        else
            frame.Bounds.X = (int)(Math.Abs(corners[0].X + corners[1].X) / 2f + GetProjectedWidth(chart, labelSize));
        frame.Bounds.Y = (int)(Math.Abs(corners[0].Y + corners[1].Y) / 2f);
    }

    /// <summary>
    /// The series axis gets one label per series name, in builder order; the maximum is then set to
    /// the series count and the minor unit to half the major unit, so 4 series give a maximum of 4.
    /// </summary>
    private static void BuildSeriesAxisLabels(ChartModel2 chart)
    {
        AxisScale seriesAxis = chart.GetSeriesAxis();
        ArrayList labels = chart.GetSeriesAxis().Labels;
        labels.Clear();
        IList series = chart.GetSeriesBuilder().GetSeries();
        for (int i = 0; i < series.Count; i++)
        {
            ChartSeries3 item = (ChartSeries3)series[i];
            labels.Add((object)item.GetName());
        }
        seriesAxis.SetMaximum(0d);
        seriesAxis.SetMaximum((double)series.Count);
        seriesAxis.SetMajorUnit((double)seriesAxis.GetMaximumValue());
        seriesAxis.SetMinorUnit(seriesAxis.GetMajorUnit() / 2d);
    }

    /// <summary>
    /// Stacked 3D areas always use rotation 20, which falls in sector 0 with a folded angle of 20,
    /// replacing any rotation set on the chart.
    /// </summary>
    private static void ApplyStackedAreaRotation(ChartModel2 chart)
    {
        if (chart.GetChartType() == ChartType_Chart.Area3DStacked
            || chart.GetChartType() == ChartType_Chart.Area3D100PercentStacked)
            chart.SetRotation(20);
    }
}
