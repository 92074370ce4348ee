/*
 * Sizes, positions and paints a legend box in two modes: one lists the points of a single series,
 * labeled by formatted value or category labels or by 1-based numbers; the other lists the
 * section's entries, which are series and trendlines. The Measure methods and GetPreferredSize
 * build sizes from text measurements. PlaceWithinBounds and PlaceAtEdge call them, write the
 * legend area's Bounds for its position, and shrink the caller's plot rectangle through a ref
 * parameter. RenderItems and RenderCells then read the area's InnerBounds to lay items out in one
 * row or a wrapped grid, drawing symbols through DrawItem and DrawCell. Apart from two shared
 * static tuning fields, the struct keeps no state and reads or writes everything through the
 * LayoutSection and its area.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Measures, places and draws chart legends.
/// </summary>
internal struct BorderDrawer
{
    /// <summary>
    /// Margin inside the per-point legend: added once on the left before the first item, subtracted
    /// from the width left for columns, and counted twice (top and bottom) in legend heights.
    /// </summary>
    internal static int CellPadding = 4;
    /// <summary>
    /// Fraction of a row's height used to size markers in DrawItem and symbol widths in
    /// MeasureBlock. Its complement (0.6 with the default 0.4) limits how far RenderItems lets row
    /// gaps go negative, and sets how much of a symbol must fit before RenderItems stops drawing.
    /// </summary>
    internal static float HeightRatio = 0.4f;

    /// <summary>
    /// Measures each series name separately in the area font and keeps the widest width and the
    /// tallest height, which may come from different series; with no series the result stays (0,
    /// 0).
    /// </summary>
    private static SizeF MeasureSeriesNames(RenderContext2 context, LayoutSection section)
    {
        SizeF size;
        SeriesCollection2 seriesList = section.Area().Chart().Series();
        SizeF result = new SizeF(0f, 0f);
        for (int i = 0; i < seriesList.Count; i++)
        {
            DataSeries series = seriesList.GetSeries(i);
            size = context.MeasureString(series.Name(), section.Area().Font());
            if (result.Width < size.Width)
            {
                result.Width = size.Width;
            }
            if (result.Height < size.Height)
            {
                result.Height = size.Height;
            }
        }
        return result;
    }

    /// <summary>
    /// Like MeasureSeriesNames, but adds the widths together to give the length of all names laid
    /// end to end, while the height is still that of the tallest name.
    /// </summary>
    internal static SizeF MeasureTotalWidth(RenderContext2 context, LayoutSection section)
    {
        SizeF size;
        SeriesCollection2 seriesList = section.Area().Chart().Series();
        SizeF result = new SizeF(0f, 0f);
        for (int i = 0; i < seriesList.Count; i++)
        {
            DataSeries series = seriesList.GetSeries(i);
            size = context.MeasureString(series.Name(), section.Area().Font());
            result.Width += size.Width;
            if (result.Height < size.Height)
            {
                result.Height = size.Height;
            }
        }
        return result;
    }

    /// <summary>
    /// Stops at the first series that is a line series and also has an active line format; a line
    /// series whose line is switched off does not count.
    /// </summary>
    private static bool HasActiveLineSeries(SeriesCollection2 seriesList)
    {
        bool found = false;
        for (int i = 0; i < seriesList.Count; i++)
        {
            DataSeries series = seriesList.GetSeries(i);
            if (series.LineFormat().IsActive() && series.IsLineSeries())
            {
                found = true;
                break;
            }
        }
        return found;
    }

    /// <summary>
    /// Computes the symbol box drawn before each legend text. With no measurable names (no series,
    /// or names of zero width) it falls back to a fixed width and the area's font height. Otherwise
    /// the height follows the tallest name and the width is that height times SymbolRatio, replaced
    /// by the fixed LineSymbolWidth whenever any series draws an active line, so every symbol gets
    /// the same width.
    /// </summary>
    internal static SizeF MeasureLayout(RenderContext2 context, LayoutSection section)
    {
        SizeF namesSize = MeasureSeriesNames(context, section);
        bool hasLine = HasActiveLineSeries(section.Area().Chart().Series());
        if (namesSize.Width == 0f)
        {
            if (hasLine)
            {
                return new SizeF(LegendMetrics.LineSymbolWidth, section.Area().FontHeight());
            }
            return new SizeF(section.SymbolWidth(), section.Area().FontHeight());
        }
        float width = namesSize.Height * LegendMetrics.SymbolRatio;
        float height = namesSize.Height;
        if (hasLine)
        {
            width = LegendMetrics.LineSymbolWidth;
        }
        return new SizeF(width, height);
    }

    /// <summary>
    /// Centers the legend inside bounds along the axis it runs on: horizontally for Top and Bottom,
    /// vertically for Left and Right; any other position keeps its coordinates. Integer division
    /// rounds down, so bounds.X 10, width 300 and legend width 101 give X = 10 + 199 / 2 = 109.
    /// </summary>
    internal static void CenterContent(LayoutSection section, Rectangle bounds)
    {
        Size size = section.Area().Bounds.Size;
        int height = bounds.Height;
        int width = bounds.Width;
        switch (section.Position())
        {
            case SeptetResult.Bottom:
            case SeptetResult.Top:
                section.Area().Bounds.X = bounds.X + (width - size.Width) / 2;
                break;
            case SeptetResult.Left:
            case SeptetResult.Right:
                section.Area().Bounds.Y = bounds.Y + (height - size.Height) / 2;
                break;
        }
    }

    /// <summary>
    /// Draws one series' symbol inside bounds. The first matching case wins: a circle when the
    /// series uses circle symbols, a filled and outlined square for any other non-line series, or a
    /// horizontal line with an optional marker for line series.
    /// </summary>
    internal static void DrawMarker(RenderContext2 context, RectangleF bounds, DataSeries series)
    {
        series.ChartType();
        ArrowLineStyle line = (ArrowLineStyle)series.LineFormat().Clone();
        // The outline width is capped at 2 on the line format returned by Clone before any shape
        // is drawn. For example, a computed width of 5 is drawn as 2, while 1 stays 1.
        int width = line.ComputeWidth();
        if (width > 2)
        {
            width = 2;
        }
        line.ArrowSettings().SetWidth(width);

        if (series.UsesCircleSymbol())
        {
            float size = bounds.Width;
            // The circle's diameter is the bounds width and it is centered vertically: bounds 12
            // wide and 20 tall give a 12 by 12 circle starting 4 below the top, since (20 - 12) /
            // 2 = 4.
            RectangleF circle = new RectangleF(bounds.X, bounds.Y + (bounds.Height - size) / 2f, size, size);
            GraphicsPath path = new GraphicsPath();
            path.AddEllipse(circle);
            series.FillFormat().Fill(path);
            line.Draw(path);
            return;
        }

        if (!series.IsLineSeries())
        {
            float size = bounds.Width;
            RectangleF box = new RectangleF(bounds.X, bounds.Y + (bounds.Height - size) / 2f, size, size);
            series.FillFormat().Fill(box);
            line.Draw(box);
            return;
        }

        // The line runs across the full width at the vertical middle of bounds, and only when the
        // series line is active; the marker below may still be drawn without it.
        if (series.LineFormat().IsActive())
        {
            line.Draw(new PointF(bounds.X, bounds.Y + bounds.Height / 2f), new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f));
        }

        if (series.Marker().IsVisible())
        {
            float centerX = bounds.X + bounds.Width / 2f;
            float centerY = bounds.Y + bounds.Height / 2f;
            // The marker is capped at SymbolRatio times the bounds height so it fits the row;
            // smaller marker sizes are used unchanged.
            float maxSize = bounds.Height * LegendMetrics.SymbolRatio;
            float markerSize = series.Marker().Size();
            if (markerSize > maxSize)
            {
                markerSize = maxSize;
            }
            series.Marker().Draw(centerX, centerY, markerSize);
        }
    }

    /// <summary>
    /// Maps a series and a point index to a marker-style value. Index -1 and the Kind12 chart type
    /// get fixed results. Other indexes cycle through the nine values 2 to 10: index 0 gives 2,
    /// index 8 gives 10, and index 9 wraps back to 2.
    /// </summary>
    internal static Alignment3 MapToKind(DataSeries series, int index)
    {
        if (index == -1)
        {
            return Alignment3.Kind3;
        }
        if (series.ChartType() == TokenKind.Kind12)
        {
            return Alignment3.Kind7;
        }
        // The C# remainder keeps the sign of the index. A negative index other than -1 therefore
        // lands below 2 after the shift (for example -3 gives -1) and falls through to None.
        index %= 9;
        index += 2;
        if (index >= 2 && index <= 10)
        {
            return (Alignment3)index;
        }
        return Alignment3.None;
    }

    /// <summary>
    /// Returns true only for a chart with exactly one series whose chart type is in the list below,
    /// and then only if colors vary by point or the points are not all formatted alike.
    /// </summary>
    internal static bool IsSupportedType(ChartModel chart)
    {
        if (chart.Series().Count != 1)
        {
            return false;
        }

        DataSeries series = chart.Series().GetSeries(0);
        TokenKind[] kinds = new TokenKind[]
        {
            TokenKind.Kind14, TokenKind.Kind16, TokenKind.Kind17, TokenKind.Kind20, TokenKind.Kind18,
            TokenKind.Kind19, TokenKind.Kind15, TokenKind.Kind6, TokenKind.Kind8, TokenKind.Kind11,
            TokenKind.Kind9, TokenKind.Kind7, TokenKind.Kind37, TokenKind.Kind39, TokenKind.Kind42,
            TokenKind.Kind43, TokenKind.Kind38, TokenKind.Kind41, TokenKind.Kind40, TokenKind.Kind60,
            TokenKind.Kind61, TokenKind.Kind62, TokenKind.Kind63, TokenKind.Kind64, TokenKind.Kind57,
            TokenKind.Kind59, TokenKind.Kind58, TokenKind.Kind12, TokenKind.Kind13, TokenKind.Kind28,
            TokenKind.Kind30, TokenKind.Kind31, TokenKind.Kind33, TokenKind.Kind32, TokenKind.Kind34,
            TokenKind.Kind29, TokenKind.Kind21, TokenKind.Kind23, TokenKind.Kind22, TokenKind.Kind24,
            TokenKind.Kind26, TokenKind.Kind25, TokenKind.Kind27, TokenKind.Kind50, TokenKind.Kind52,
            TokenKind.Kind53, TokenKind.Kind55, TokenKind.Kind54, TokenKind.Kind56, TokenKind.Kind51
        };

        // Linear search through kinds; ending with index equal to kinds.Length means the chart
        // type was not found.
        int index = 0;
        while (index < kinds.Length)
        {
            if (series.ChartType() == kinds[index])
            {
                break;
            }
            index++;
        }
        if (index == kinds.Length)
        {
            return false;
        }

        DataPointCollection points = series.Points();
        series.ChartType();
        // VaryColors is checked before the points are inspected, so it returns true even for a
        // series with no points.
        if (series.VaryColors())
        {
            return true;
        }
        // Without VaryColors an empty point list is rejected. A single point also counts as
        // uniform below, so it is rejected as well.
        if (points.Count <= 0)
        {
            return false;
        }
        if (HasUniformFormat(points))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Compares every point with the first one on fill, line and marker, and stops at the first
    /// difference. With zero or one point the loop body never runs and the result is true.
    /// </summary>
    private static bool HasUniformFormat(DataPointCollection points)
    {
        for (int i = 1; i < points.Count; i++)
        {
            if (!points.GetPoint(0).FillFormat().IsSameAs(points.GetPoint(i).FillFormat()))
            {
                return false;
            }
            if (!points.GetPoint(0).LineFormat().IsSameAs(points.GetPoint(i).LineFormat()))
            {
                return false;
            }
            if (!points.GetPoint(0).Marker().IsSameAs(points.GetPoint(i).Marker()))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Draws one legend item per data point of series, each a symbol followed by its label. Items
    /// go either in a single row at their natural widths or in a grid of equal cells filled row by
    /// row.
    /// </summary>
    internal static void RenderItems(RenderContext2 context, LayoutSection section, DataSeries series)
    {
        // The area layout is reset, the series and category axis are refreshed, and the layout is
        // updated; InnerBounds is read only after these calls.
        section.Area().ResetLayout();
        ChartModel chart = section.Area().Chart();
        chart.PrepareSeries();
        DataPointCollection points = series.Points();
        chart.CategoryAxis().Refresh();
        section.Area().UpdateLayout();
        SizeF symbolSize = MeasureLayout(context, section);
        SizeF itemSize = MeasureItems(context, section, series);
        // A cell is one symbol plus the widest label. Columns counts how many whole cells fit
        // after CellPadding: areaWidth 300 and cellWidth 70 give (300 - 4) / 70 = 4. A zero cell
        // width, or no room at all, still yields one column.
        int cellWidth = (int)(symbolSize.Width + itemSize.Width);
        int areaWidth = section.Area().InnerBounds.Width;
        int areaHeight = section.Area().InnerBounds.Height;

        int columns;
        if (cellWidth == 0)
        {
            columns = 1;
        }
        else
        {
            columns = (areaWidth - CellPadding) / cellWidth;
        }
        if (columns <= 0)
        {
            columns = 1;
        }

        int rows = ShapeGeometry2.CeilingToInt((float)points.Count / (float)columns);
        // Leftover width is shared equally among the columns using integer division before the
        // float conversion, for example (300 - 280) / 4 = 5. A negative leftover is clamped to
        // zero.
        float gapX = (areaWidth - cellWidth * columns) / columns;
        if (gapX < 0f)
        {
            gapX = 0f;
        }
        // The vertical gap per row is truncated to whole units and can be negative when rows must
        // overlap. It is limited to (1 - HeightRatio) of the symbol height: with a symbol 20 tall,
        // a raw gap of -15 becomes -12 (0.6 x 20).
        float gapY = (int)((areaHeight - 2 * CellPadding - itemSize.Height * rows) / rows);
        if (gapY < 0f && -gapY > symbolSize.Height * (1f - HeightRatio))
        {
            gapY = -symbolSize.Height * (1f - HeightRatio);
        }

        // If every symbol plus the summed label widths fits on one line, the grid is dropped. The
        // legend becomes one row, and the leftover width is split evenly between the items, again
        // by integer division.
        SizeF rowSize = MeasureColumns(context, section, series);
        int totalWidth = (int)(symbolSize.Width * points.Count + rowSize.Width);
        if (totalWidth <= areaWidth - CellPadding)
        {
            columns = 1;
            rows = 1;
            gapX = (areaWidth - CellPadding - totalWidth) / points.Count;
            gapY = (int)((areaHeight - itemSize.Height * rows) / rows);
        }

        // Drawing starts after CellPadding plus half a gap from the left and half a gap from the
        // top, so the gaps are centered around the cells.
        float x = section.Area().InnerBounds.X + CellPadding;
        float y = section.Area().InnerBounds.Y;
        x += gapX / 2f;
        y += gapY / 2f;

        ArrayList labels;
        // Labels come from the category list when LabelSource is Kind1 and from the value list
        // otherwise. MeasureItems and MeasureColumns make the same choice, so measured and drawn
        // texts match.
        if (series.LabelSource() != LegendPosition.Kind1)
        {
            labels = chart.Series().GetValueLabels();
        }
        else
        {
            labels = chart.Series().GetCategoryLabels();
        }

        // The index is 1-based because it also serves as the fallback label text and drives the
        // column wrap test index % columns.
        for (int index = 1; index <= points.Count; index++)
        {
            // Stops drawing once more than HeightRatio of the next symbol's height would lie below
            // the bottom of the inner area; the remaining points are skipped.
            if (y + symbolSize.Height * (1f - HeightRatio) > section.Area().InnerBounds.Y + section.Area().InnerBounds.Height)
            {
                return;
            }

            RectangleF symbolRect = new RectangleF(x, y, symbolSize.Width, symbolSize.Height);
            DrawItem(context, symbolRect, series, index - 1);
            string text = index.ToString();
            // A point with a matching label gets that label's formatted path. Points beyond the
            // label list draw no text when some labels exist, and draw their 1-based number when
            // there are no labels at all.
            if (index - 1 < labels.Count)
            {
                text = FormatLabelPath(chart, (ChildNode)(LabelItem)labels[index - 1], chart.Uses1904Dates());
            }
            else if (labels.Count != 0)
            {
                text = "";
            }

            // The text width is one column's share of the width, computed with integer division.
            // The text height is reduced by however much the symbol overflows the area's bottom,
            // so text stays inside the area.
            float textWidth = (areaWidth - CellPadding) / columns;
            float textHeight = itemSize.Height;
            if (y + symbolSize.Height > section.Area().InnerBounds.Y + section.Area().InnerBounds.Height)
            {
                textHeight -= y + symbolSize.Height - (section.Area().InnerBounds.Y + section.Area().InnerBounds.Height);
            }

            RectangleF textRect = new RectangleF(x + symbolSize.Width, y, textWidth, textHeight);
            SizeF textSize = context.MeasureString(text, section.Area().Font());
            context.DrawString(text, section.Area().Font(), new SolidBrush(section.Area().TextColor()), textRect);

            // In grid mode the cursor moves by a full cell plus gap and wraps to the left edge
            // after every columns items, stepping down one label height plus gap. In single-row
            // mode it moves by this item's symbol width, its measured text width and the gap.
            if (totalWidth > areaWidth - CellPadding)
            {
                x += cellWidth;
                x += gapX;
                if (index % columns == 0)
                {
                    x = section.Area().InnerBounds.X + CellPadding + gapX / 2f;
                    y += itemSize.Height;
                    y += gapY;
                }
            }
            else
            {
                x += symbolSize.Width + textSize.Width;
                x += gapX;
            }
        }
    }

    /// <summary>
    /// Draws the symbol for one data point using that point's own fill, line and marker formats.
    /// When GetPoint returns null, the series' default point is used instead. The shape is chosen
    /// as in DrawMarker: circle, box, or line with marker.
    /// </summary>
    internal static void DrawItem(RenderContext2 context, RectangleF bounds, DataSeries series, int index)
    {
        series.ChartType();
        DataPoint2 point = series.Points().GetPoint(index);
        if (point == null)
        {
            point = series.DefaultPoint();
        }

        if (series.UsesCircleSymbol())
        {
            // The circle's diameter comes from the chart legend's SymbolWidth rather than from
            // bounds; the circle is centered vertically in bounds.
            float size = series.Chart().Legend().SymbolWidth();
            RectangleF circle = new RectangleF(bounds.X, bounds.Y + (bounds.Height - size) / 2f, size, size);
            GraphicsPath path = new GraphicsPath();
            path.AddEllipse(circle);
            point.FillFormat().Fill(path);
            point.LineFormat().Draw(path);
            return;
        }

        if (!series.IsLineSeries())
        {
            float width = bounds.Width;
            // The box is a square whose side equals the bounds width, centered vertically in
            // bounds.
            float height = bounds.Width;
            RectangleF box = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - height / 2f, width, height);
            point.FillFormat().Fill(box);
            point.LineFormat().Draw(box);
            return;
        }

        // Whether a line is drawn depends on the series line being active, but its appearance
        // comes from the point's line format.
        if (series.LineFormat().IsActive())
        {
            point.LineFormat().Draw(bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f);
        }

        // The point's marker visibility, not the series', decides whether a marker is drawn.
        if (!point.Marker().IsVisible())
        {
            return;
        }

        float centerX = bounds.X + bounds.Width / 2f;
        float centerY = bounds.Y + bounds.Height / 2f;
        float markerSize;
        // A marker size of zero means automatic and uses HeightRatio of the bounds height. Sizes
        // up to that cap are kept. Larger sizes enlarge the cap by the ratio of marker size to
        // canvas height, limited to 1, so the result is at most twice the cap. With bounds 20 tall
        // the cap is 8: size 5 stays 5 and size 0 becomes 8.
        if (series.Marker().Size() == 0)
        {
            markerSize = bounds.Height * HeightRatio;
        }
        else if (series.Marker().Size() <= bounds.Height * HeightRatio)
        {
            markerSize = series.Marker().Size();
        }
        else
        {
            float ratio = series.Marker().Size() / series.Chart().Canvas().Height();
            if (ratio > 1f)
            {
                ratio = 1f;
            }
            markerSize = bounds.Height * HeightRatio * (1f + ratio);
        }
        point.Marker().Draw(centerX, centerY, markerSize);
    }

    /// <summary>
    /// Returns the width of the widest single label and the height of the tallest among the series'
    /// points. RenderItems, MeasureBlock and MeasureSeriesLegend use it as the size of one item's
    /// text.
    /// </summary>
    internal static SizeF MeasureItems(RenderContext2 context, LayoutSection section, DataSeries series)
    {
        DataPointCollection points = series.Points();
        SizeF result = new SizeF(0f, 0f);
        ChartModel chart = section.Area().Chart();

        ArrayList labels;
        if (series.LabelSource() != LegendPosition.Kind1)
        {
            labels = chart.Series().GetValueLabels();
        }
        else
        {
            labels = chart.Series().GetCategoryLabels();
        }

        SizeF size;
        // With no labels, the 1-based point numbers are measured, which matches the fallback text
        // that RenderItems draws.
        if (labels.Count <= 0)
        {
            for (int number = 1; number <= points.Count; number++)
            {
                size = context.MeasureString(number.ToString(), section.Area().Font());
                if (result.Width < size.Width)
                {
                    result.Width = size.Width;
                }
                if (result.Height < size.Height)
                {
                    result.Height = size.Height;
                }
            }
        }
        else
        {
            for (int index = 0; index < points.Count; index++)
            {
                // When there are fewer labels than points, every point is measured as empty text,
                // not only the points that lack a label.
                if (labels.Count < points.Count)
                {
                    size = context.MeasureString("", section.Area().Font());
                }
                else
                {
                    LabelItem label = (LabelItem)labels[index];
                    string text = FormatLabelPath(chart, (ChildNode)label, chart.Uses1904Dates());
                    size = context.MeasureString(text, section.Area().Font());
                }
                if (result.Width < size.Width)
                {
                    result.Width = size.Width;
                }
                if (result.Height < size.Height)
                {
                    result.Height = size.Height;
                }
            }
        }

        // A zero width, from no points or from empty texts only, falls back to zero width and the
        // area's font height, so callers still get one line of height.
        if (result.Width != 0f)
        {
            return result;
        }
        return new SizeF(0f, section.Area().FontHeight());
    }

    /// <summary>
    /// Builds a label's full text by formatting the node and then each ancestor in turn. Each
    /// parent's text goes in front, so the outermost ancestor comes first; a node with no parent
    /// gives just its own text.
    /// </summary>
    private static string FormatLabelPath(ChartModel chart, ChildNode node, bool uses1904Dates)
    {
        string text = FormatLabel(chart, node, uses1904Dates);
        while (node.Parent() != null)
        {
            node = node.Parent();
            text = FormatLabel(chart, node, uses1904Dates) + "" + text;
        }
        return text;
    }

    /// <summary>
    /// Formats a node's value with the node's own number format. Date nodes have their value
    /// converted to double and then to a DateTime by FromExcelSerial with the chart's 1904 flag
    /// before formatting; other values are passed to the formatter as they are.
    /// </summary>
    private static string FormatLabel(ChartModel chart, ChildNode node, bool uses1904Dates)
    {
        string format = node.NumberFormat();
        if (node.IsDate())
        {
            double serial = Convert.ToDouble(node.Value());
            DateTime date = ShapeGeometry2.FromExcelSerial(serial, uses1904Dates);
            return NumberFormatter.FormatWithEvaluator(chart.FormatContext(), date, format);
        }
        return NumberFormatter.FormatWithEvaluator(chart.FormatContext(), node.Value(), format);
    }

    /// <summary>
    /// Adds up all label widths and keeps the tallest height, giving the width every label needs on
    /// one line. RenderItems and MeasureSeriesLegend add the symbol widths to this to choose
    /// between a single row and a grid.
    /// </summary>
    internal static SizeF MeasureColumns(RenderContext2 context, LayoutSection section, DataSeries series)
    {
        ChartModel chart = section.Area().Chart();
        DataPointCollection points = series.Points();
        SizeF result = new SizeF(0f, 0f);

        ArrayList labels;
        if (series.LabelSource() != LegendPosition.Kind1)
        {
            labels = chart.Series().GetValueLabels();
        }
        else
        {
            labels = chart.Series().GetCategoryLabels();
        }

        SizeF size;
        if (labels.Count <= 0)
        {
            for (int number = 1; number <= points.Count; number++)
            {
                size = context.MeasureString(number.ToString(), section.Area().Font());
                result.Width += size.Width;
                if (result.Height < size.Height)
                {
                    result.Height = size.Height;
                }
            }
        }
        else
        {
            // Unlike MeasureItems, this loop runs over the labels rather than the points. When
            // labels are fewer than points, each one is measured as empty text.
            for (int index = 0; index < labels.Count; index++)
            {
                if (labels.Count < points.Count)
                {
                    size = context.MeasureString("", section.Area().Font());
                }
                else
                {
                    LabelItem label = (LabelItem)labels[index];
                    string text = FormatLabelPath(chart, (ChildNode)label, chart.Uses1904Dates());
                    size = context.MeasureString(text, section.Area().Font());
                }
                result.Width += size.Width;
                if (result.Height < size.Height)
                {
                    result.Height = size.Height;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Derives the symbol box from the label height: the width is HeightRatio of the tallest label,
    /// so a height of 15 gives a width of 6. With no measurable label width it falls back to the
    /// section's symbol width and the font height.
    /// </summary>
    internal static SizeF MeasureBlock(RenderContext2 context, LayoutSection section, DataSeries series)
    {
        SizeF itemSize = MeasureItems(context, section, series);
        if (itemSize.Width == 0f)
        {
            return new SizeF(section.SymbolWidth(), section.Area().FontHeight());
        }
        float width = itemSize.Height * HeightRatio;
        float height = itemSize.Height;
        return new SizeF(width, height);
    }

    /// <summary>
    /// Computes the size of the per-point legend for series. When the area is not auto-sized, its
    /// default size is returned and nothing is measured.
    /// </summary>
    internal static Size MeasureSeriesLegend(RenderContext2 context, LayoutSection section, DataSeries series)
    {
        if (!section.Area().IsAutoSize())
        {
            return section.Area().DefaultSize();
        }

        DataPointCollection points = series.Points();
        ChartModel chart = section.Area().Chart();
        int width;
        int height;

        if (section.Position() == SeptetResult.Top || section.Position() == SeptetResult.Bottom)
        {
            SizeF symbolSize = MeasureLayout(context, section);
            SizeF itemSize = MeasureItems(context, section, series);
            // The added 1 offsets the truncation of the float sum. The available width is the
            // canvas width minus both edge margins and CellPadding, and at least one column is
            // kept.
            int cellWidth = (int)(symbolSize.Width + itemSize.Width) + 1;
            int available = chart.Canvas().Width() - 2 * AxisLabelLayout.EdgeMargin - CellPadding;
            int columns = available / cellWidth;
            if (columns == 0)
            {
                columns = 1;
            }

            SizeF rowSize = MeasureColumns(context, section, series);
            int rowWidth = (int)(symbolSize.Width * points.Count + rowSize.Width) + 1;
            // When the items do not fit on one row, a grid is used. For example, available 300,
            // cellWidth 70 and 10 points give 4 columns, rows = ceil(10 / 4) = 3 and perRow =
            // ceil(10 / 3) = 4, so width = 4 + 4 x 70 = 284. The height is rows times the tallest
            // label plus 2 x CellPadding.
            if (rowWidth > available)
            {
                int rows = ShapeGeometry2.CeilingToInt((double)points.Count / (double)columns);
                int perRow = ShapeGeometry2.CeilingToInt((double)points.Count / (double)rows);
                width = CellPadding + perRow * cellWidth;
                height = rows * (int)rowSize.Height + 2 * CellPadding;
            }
            else
            {
                // A single row is CellPadding plus all symbol widths and the summed label widths,
                // one label height tall plus the top and bottom padding.
                width = CellPadding + rowWidth;
                height = (int)rowSize.Height + 2 * CellPadding;
            }
        }
        else
        {
            // All other positions stack one item per row. The height is the number of points times
            // the tallest label plus 2 x CellPadding. The width is one symbol plus the widest
            // label, capped at the chart width.
            SizeF symbolSize = MeasureLayout(context, section);
            SizeF itemSize = MeasureItems(context, section, series);
            width = (int)(CellPadding + symbolSize.Width + itemSize.Width) + 1;
            height = (int)(itemSize.Height + 2 * CellPadding + (points.Count - 1) * itemSize.Height);
            if (width > chart.Width())
            {
                width = chart.Width();
            }
        }

        // Both branches then cap the height so the legend fits between the edge margins at the top
        // and bottom of the canvas.
        if (height > chart.Canvas().Height() - 2 * AxisLabelLayout.EdgeMargin)
        {
            height = chart.Canvas().Height() - 2 * AxisLabelLayout.EdgeMargin;
        }
        return new Size(width, height);
    }

    /// <summary>
    /// Sizes the per-point legend and positions it inside chart.Bounds() for its position. It then
    /// takes the space the legend uses, plus ItemSpacing, out of plotArea, which the caller passes
    /// by ref.
    /// </summary>
    internal static Point PlaceWithinBounds(RenderContext2 context, LayoutSection section, DataSeries series, ref Rectangle plotArea)
    {
        ChartModel chart = section.Area().Chart();
        float x = 0f;
        float y = 0f;
        Size size = MeasureSeriesLegend(context, section, series);
        int margin = AxisLabelLayout.EdgeMargin;
        int spacing = AxisLabelLayout.ItemSpacing;
        section.Area().Bounds.Size = size;

        // Bottom and Top center the legend horizontally and reduce plotArea's height, and Top also
        // moves its Y down. Left moves plotArea right, while Right and Corner take width from it.
        // Custom scales the manual coordinates by the chart bounds and leaves plotArea unchanged.
        switch (section.Position())
        {
            case SeptetResult.Bottom:
                x = (chart.Width() - size.Width) / 2;
                y = chart.Bounds().Bottom - margin - size.Height;
                plotArea.Height -= size.Height + spacing;
                break;
            case SeptetResult.Corner:
                x = chart.Bounds().Right - margin - size.Width;
                // Corner places the legend below the title only when the title is visible, whereas
                // Top always adds the title area's height.
                if (chart.Title().IsVisible())
                {
                    y = chart.Bounds().Y + margin + chart.Title().Area().Bounds.Height + spacing;
                }
                else
                {
                    y = chart.Bounds().Y + margin;
                }
                plotArea.Width -= size.Width + spacing;
                break;
            case SeptetResult.Left:
                x = chart.Bounds().X + margin;
                y = (chart.Height() - size.Height) / 2;
                plotArea.X += size.Width + spacing;
                plotArea.Width -= size.Width + spacing;
                break;
            case SeptetResult.Custom:
                x = section.Area().ManualX() * chart.Bounds().Width / 4000;
                y = section.Area().ManualY() * chart.Bounds().Height / 4000;
                break;
            case SeptetResult.Right:
                x = chart.Bounds().Right - margin - size.Width;
                y = (chart.Height() - size.Height) / 2;
                plotArea.Width -= size.Width + spacing;
                break;
            case SeptetResult.Top:
                x = (chart.Width() - size.Width) / 2;
                y = chart.Bounds().Y + margin + chart.Title().Area().Bounds.Height + spacing;
                plotArea.Y += size.Height + spacing;
                plotArea.Height -= size.Height + spacing;
                break;
        }

        // The final position is truncated to whole units, and the returned point is read back from
        // Bounds, so it equals what was stored.
        section.Area().Bounds.X = (int)x;
        section.Area().Bounds.Y = (int)y;
        section.Area().Bounds.Size = size;
        return new Point(section.Area().Bounds.X, section.Area().Bounds.Y);
    }

    /// <summary>
    /// Uses the same placement scheme as PlaceWithinBounds, but for the entry legend sized by
    /// GetPreferredSize. Positions are measured from (0, 0) using chart.Width() and chart.Height()
    /// rather than chart.Bounds(), and Custom uses the area's offsets directly.
    /// </summary>
    internal static Point PlaceAtEdge(RenderContext2 context, LayoutSection section, ref Rectangle plotArea)
    {
        float x = 0f;
        float y = 0f;
        Size size = GetPreferredSize(context, section);
        ChartModel chart = section.Area().Chart();
        int chartHeight = chart.Height();
        int chartWidth = chart.Width();
        int margin = AxisLabelLayout.EdgeMargin;
        int spacing = AxisLabelLayout.ItemSpacing;

        switch (section.Position())
        {
            case SeptetResult.Bottom:
                x = (chartWidth - size.Width) / 2;
                y = chartHeight - margin - size.Height;
                plotArea.Height -= size.Height + spacing;
                break;
            case SeptetResult.Corner:
                x = chartWidth - margin - size.Width;
                if (chart.Title().IsVisible())
                {
                    y = margin + chart.Title().Area().Bounds.Height + spacing;
                }
                else
                {
                    y = margin;
                }
                plotArea.Width -= size.Width + spacing;
                // A Corner legend also takes its height from the top of the plot, but only when
                // the plot is more than three legend heights tall: a 400-tall plot with a 100-tall
                // legend loses 100 plus spacing from the top, while a 300-tall plot does not.
                if (plotArea.Height > size.Height * 3)
                {
                    plotArea.Y += size.Height + spacing;
                    plotArea.Height -= size.Height + spacing;
                }
                break;
            case SeptetResult.Left:
                x = margin;
                y = (chartHeight - size.Height) / 2;
                plotArea.X += size.Width + spacing;
                plotArea.Width -= size.Width + spacing;
                break;
            case SeptetResult.Custom:
                x = section.Area().OffsetX();
                y = section.Area().OffsetY();
                break;
            case SeptetResult.Right:
                x = chartWidth - margin - size.Width;
                y = (chartHeight - size.Height) / 2;
                plotArea.Width -= size.Width + spacing;
                break;
            case SeptetResult.Top:
                x = (chartWidth - size.Width) / 2;
                y = margin + chart.Title().Area().Bounds.Height + spacing;
                plotArea.Y += size.Height + spacing;
                plotArea.Height -= size.Height + spacing;
                break;
        }

        section.Area().Bounds.X = (int)x;
        section.Area().Bounds.Y = (int)y;
        section.Area().Bounds.Size = size;
        return new Point(section.Area().Bounds.X, section.Area().Bounds.Y);
    }

    /// <summary>
    /// Computes the entry legend's size and, as a side effect, sets the section's vertical flag
    /// according to the position, in both the fixed-size and the auto-sized paths.
    /// </summary>
    internal static Size GetPreferredSize(RenderContext2 context, LayoutSection section)
    {
        SizeF cellSize = ComputeCellSize(context, section);
        ChartModel chart = section.Area().Chart();
        Segment area = section.Area();

        // A fixed-size area returns DefaultSize, and only the vertical flag changes: false for Top
        // and Bottom, true for Corner, Left and Right, and unchanged for Custom.
        if (!area.IsAutoSize())
        {
            Size defaultSize = area.DefaultSize();
            SizeF rowSize = MeasureRow(context, section, new SizeF(chart.Width(), chart.Height()));
            ShapeGeometry2.CeilingToInt(cellSize.Width + rowSize.Width);
            switch (section.Position())
            {
                case SeptetResult.Bottom:
                case SeptetResult.Top:
                    section.SetVertical(false);
                    break;
                case SeptetResult.Corner:
                case SeptetResult.Left:
                case SeptetResult.Right:
                    section.SetVertical(true);
                    break;
                case SeptetResult.Custom:
                    section.SetVertical(section.IsVertical());
                    break;
            }
            return defaultSize;
        }

        int padding = section.Padding();
        int spacing = section.Spacing();
        section.Area().Chart().Series();
        int count = section.Entries().VisibleCount();
        int width;
        int height;
        SizeF bounds;
        SizeF textSize;

        // Every position except Top, Bottom and a horizontal Custom stacks one entry per row. The
        // height is 2 x padding plus count rows of the tallest text plus spacing, and the width is
        // padding plus symbol plus the widest text. The width is capped at a third of the chart
        // width, and the height at the canvas height minus both edge margins.
        if (section.Position() != SeptetResult.Top && section.Position() != SeptetResult.Bottom
            && (section.Position() != SeptetResult.Custom || section.IsVertical()))
        {
            section.SetVertical(true);
            int maxHeight = chart.Canvas().Height() - 2 * AxisLabelLayout.EdgeMargin;
            int maxWidth = chart.Width() / 3;
            bounds = new SizeF(maxWidth, maxHeight);
            textSize = MeasureRow(context, section, bounds);
            width = ShapeGeometry2.CeilingToInt(padding + cellSize.Width + textSize.Width);
            height = ShapeGeometry2.CeilingToInt(2 * padding + count * (textSize.Height + spacing));
            if (width > maxWidth)
            {
                width = maxWidth;
            }
            if (height > maxHeight)
            {
                height = maxHeight;
            }
            return new Size(width, height);
        }

        // Horizontal layouts measure text within the chart width minus the edge margins and half
        // the canvas height minus one margin; that half-height value is also the grid's height
        // limit below.
        bounds = new SizeF(chart.Width() - 2 * AxisLabelLayout.EdgeMargin, chart.Canvas().Height() / 2 - AxisLabelLayout.EdgeMargin);
        textSize = MeasureRow(context, section, bounds);
        // Each cell is a symbol plus the widest text, rounded up, and columns counts how many
        // cells fit in the width left after padding, with a minimum of one.
        int cellWidth = ShapeGeometry2.CeilingToInt(cellSize.Width + textSize.Width);
        int availableWidth = ShapeGeometry2.RoundToInt(bounds.Width) - padding;
        int columns = availableWidth / cellWidth;
        if (columns == 0)
        {
            columns = 1;
        }

        SizeF lineSize = MeasureWithPadding(context, section, bounds);
        // lineWidth is the whole legend on one line: one symbol per visible entry plus every
        // entry's text width with its spacing.
        int lineWidth = ShapeGeometry2.CeilingToInt(cellSize.Width * count + lineSize.Width);
        if (lineWidth > availableWidth)
        {
            section.SetVertical(false);
            width = padding + columns * cellWidth + spacing;
            // The grid height is the number of rows, ceil(count / columns), times the rounded-up
            // text height plus spacing, plus the padding above and below.
            height = ShapeGeometry2.CeilingToInt((float)count / (float)columns) * (ShapeGeometry2.CeilingToInt(textSize.Height) + spacing) + 2 * padding;
            int maxHeight = chart.Canvas().Height() / 2 - AxisLabelLayout.EdgeMargin;
            if (height > maxHeight)
            {
                // Finds how many whole rows fit under maxHeight. With 3 columns, a row step of 20,
                // padding 4, maxHeight 70 and 20 entries, the loop computes 8, 28, 48, 68 and then
                // 88, where shown reaches 15. Since 15 < 20 and 88 > 70, one step is removed,
                // which gives 68, or three rows.
                int rowsHeight = 0;
                int shown = 0;
                while (rowsHeight <= maxHeight && shown <= count)
                {
                    rowsHeight = ShapeGeometry2.CeilingToInt((float)shown / (float)columns) * (ShapeGeometry2.CeilingToInt(textSize.Height) + spacing) + 2 * padding;
                    shown += columns;
                }
                if (shown >= count || rowsHeight == maxHeight)
                {
                    height = rowsHeight;
                }
                else if (rowsHeight > maxHeight)
                {
                    height = rowsHeight - (ShapeGeometry2.CeilingToInt(textSize.Height) + spacing);
                }
            }
        }
        else
        {
            section.SetVertical(false);
            // On one line the width is padding plus the full line width plus spacing, and the
            // height is the tallest text plus the padding above and below.
            width = padding + lineWidth + spacing;
            height = ShapeGeometry2.CeilingToInt(lineSize.Height + 2 * padding);
        }

        // The height is always capped at the canvas height minus both edge margins.
        if (height > chart.Canvas().Height() - 2 * AxisLabelLayout.EdgeMargin)
        {
            height = chart.Canvas().Height() - 2 * AxisLabelLayout.EdgeMargin;
        }
        return new Size(width, height);
    }

    /// <summary>
    /// Adds up the widths of all non-deleted entries, each measured within bounds and widened by
    /// spacing on both sides, and keeps the tallest height, giving the size of all entries placed
    /// on one line.
    /// </summary>
    internal static SizeF MeasureWithPadding(RenderContext2 context, LayoutSection section, SizeF bounds)
    {
        section.Area().Chart();
        EntryList4 entries = section.Entries();
        SizeF result = new SizeF(0f, 0f);
        int spacing = section.Spacing();
        for (int i = 0; i < entries.Count; i++)
        {
            string text = entries.GetEntry(i).Text();
            if (entries.GetEntry(i).IsDeleted())
            {
                continue;
            }
            SizeF size = TextMeasurer3.Measure(context, text, section.Area().Font(), bounds);
            size.Width += 2 * spacing;
            result.Width += size.Width;
            if (result.Height < size.Height)
            {
                result.Height = size.Height;
            }
        }
        return result;
    }

    /// <summary>
    /// A fixed symbol size from the section takes priority; otherwise a cell is the section's
    /// symbol width by the area's font height.
    /// </summary>
    internal static SizeF ComputeCellSize(RenderContext2 context, LayoutSection section)
    {
        if (section.Entries().HasFixedSymbol())
        {
            return section.FixedSymbolSize();
        }
        return new SizeF(section.SymbolWidth(), section.Area().FontHeight());
    }

    /// <summary>
    /// Returns the widest and the tallest non-deleted entry text, each measured within bounds, with
    /// the width including spacing on both sides; these values size one column cell.
    /// </summary>
    internal static SizeF MeasureRow(RenderContext2 context, LayoutSection section, SizeF bounds)
    {
        EntryList4 entries = section.Entries();
        SizeF result = new SizeF(0f, 0f);
        int spacing = section.Spacing();
        for (int i = 0; i < entries.Count; i++)
        {
            ColumnKey entry = entries.GetEntry(i);
            if (entry.IsDeleted())
            {
                continue;
            }
            SizeF size = TextMeasurer3.Measure(context, entry.Text(), section.Area().Font(), bounds);
            size.Width += 2 * spacing;
            if (result.Width < size.Width)
            {
                result.Width = size.Width;
            }
            if (result.Height < size.Height)
            {
                result.Height = size.Height;
            }
        }
        return result;
    }

    /// <summary>
    /// Draws the entries returned by GetVisibleEntries for the section's entry order and the
    /// reverse flag. Each entry is a symbol cell drawn by DrawCell, followed by its text, in a
    /// single row or in a wrapped grid.
    /// </summary>
    internal static void RenderCells(RenderContext2 context, LayoutSection section, bool reverse, DataSeries series)
    {
        section.Area().ResetLayout();
        ArrayList entries = section.Entries().GetVisibleEntries(section.EntryOrder(), reverse);
        int count = entries.Count;
        ChartModel chart = section.Area().Chart();
        section.Area().UpdateLayout();
        float maxTextHeight = chart.Height() / 3f;
        SizeF cellSize = ComputeCellSize(context, section);
        int padding = section.Padding();
        int spacing = section.Spacing();
        float singleRowGap = section.SingleRowGap();
        float multiRowGap = section.MultiRowGap();
        int linesPerEntry = 1;
        int areaWidth = section.Area().InnerBounds.Width;
        int areaHeight = section.Area().InnerBounds.Height;
        float gapX = 0f;
        float gapY = 0f;
        SizeF textSize = SizeF.Empty;
        int columnWidth = 0;
        SizeF textBounds = SizeF.Empty;
        SizeF lineSize = MeasureWithPadding(context, section, new SizeF(chart.Width(), chart.Height()));
        int totalWidth = (int)(cellSize.Width * count + lineSize.Width);
        bool singleRow = false;
        int columns;
        int rows;

        // A grid is used only when all symbols plus all texts on one line are wider than the inner
        // width minus padding.
        if (totalWidth > areaWidth - padding)
        {
            int availableWidth = section.Area().InnerBounds.Width - padding;
            int textWidth = availableWidth - (int)cellSize.Width;
            // Text is measured within the width left after one symbol and a third of the chart
            // height, which lets long texts wrap. linesPerEntry then estimates how many font lines
            // the tallest text uses.
            textBounds = new SizeF(textWidth, maxTextHeight);
            textSize = MeasureRow(context, section, textBounds);
            columnWidth = (int)(cellSize.Width + textSize.Width);
            columns = ShapeGeometry2.FloorToInt((float)availableWidth / (float)columnWidth);
            if (columns < 1)
            {
                columns = 1;
            }
            rows = ShapeGeometry2.CeilingToInt((float)count / (float)columns);
            // Balances a wide, short grid. With 7 entries and room for 6 columns, rows = 2 and
            // ceil(7 / 2) = 4 < 6, so 4 columns are used, giving rows of 4 and 3 instead of 6 and
            // 1.
            if (rows > 1 && columns > rows)
            {
                int balanced = (int)Math.Ceiling((double)((float)count / (float)rows));
                if (balanced < columns)
                {
                    columns = balanced;
                }
            }
            // Spare width is spread evenly over the columns, and spare height evenly over the
            // rows; either value may be negative before the clamps below.
            gapX = (float)(availableWidth - columnWidth * columns) / (float)columns;
            gapY = (float)(areaHeight - textSize.Height * rows) / rows;
            linesPerEntry = ShapeGeometry2.CeilingToInt(textSize.Height / section.Area().FontHeight());
        }
        else
        {
            // In a single row each entry is its own column, and the spare width is divided among
            // the entries.
            columns = count;
            rows = 1;
            gapX = (float)(areaWidth - padding - totalWidth) / (float)columns;
            gapY = (float)(areaHeight - section.Area().FontHeight() * rows) / rows;
            singleRow = true;
        }

        // Negative horizontal gaps become zero, and vertical gaps are raised to the section's
        // minimum gap for single-line or wrapped text.
        if (gapX < 0f)
        {
            gapX = 0f;
        }
        if (linesPerEntry <= 1)
        {
            if (gapY < singleRowGap)
            {
                gapY = singleRowGap;
            }
        }
        else
        {
            if (gapY < multiRowGap)
            {
                gapY = multiRowGap;
            }
        }

        float x = section.Area().InnerBounds.X;
        float y = section.Area().InnerBounds.Y;
        x += padding;
        x += gapX / 2f;
        y += gapY / 2f;
        // The graphics state is saved before the clip is replaced with the inner bounds, and it is
        // restored after the loop. The early break still reaches Restore, so the clip does not
        // carry over to later drawing.
        GraphicsState state = context.Save();
        context.ResetClip();
        context.SetClip(section.Area().InnerBounds);
        // The typographic format avoids the extra padding of the default GDI+ string format when
        // drawing and measuring text.
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);

        for (int index = 0; index < entries.Count; index++)
        {
            ColumnKey entry = (ColumnKey)entries[index];
            // Entries whose row would start below the inner bounds are not drawn.
            if (y > section.Area().InnerBounds.Bottom)
            {
                break;
            }

            RectangleF cellRect = new RectangleF(x, y, cellSize.Width, cellSize.Height);
            DrawCell(context, section, cellRect, entry);
            string text = entry.Text();
            // The text starts spacing units after the symbol cell, at the cell's top.
            PointF textPoint = new PointF(x + cellSize.Width + spacing, y);

            if (singleRow)
            {
                context.DrawString(text, entry.Font(), new SolidBrush(entry.Color()), textPoint.X, textPoint.Y, format);
                Size layoutSize = section.Area().InnerBounds.Size;
                // The measuring box is made at least one font height plus one tall, so a very
                // short area still measures the text.
                if (layoutSize.Height < section.Area().FontHeight())
                {
                    layoutSize.Height = ShapeGeometry2.RoundToInt(section.Area().FontHeight() + 1f);
                }
                SizeF measured = TextMeasurer3.Measure(context, text, entry.Font(), layoutSize);
                // The cursor advances by the symbol, the measured text and the spacing on both
                // sides, matching the widths MeasureWithPadding counted, and then by the gap.
                x += cellSize.Width + measured.Width + 2 * spacing;
                x += gapX;
            }
            else
            {
                // Grid text is drawn into a box the size of the measuring bounds, rounded up, so
                // it wraps as it did when measured.
                float textWidth = ShapeGeometry2.CeilingToInt(textBounds.Width);
                float textHeight = ShapeGeometry2.CeilingToInt(textBounds.Height);
                RectangleF textRect = new RectangleF(textPoint.X, textPoint.Y, textWidth, textHeight);
                context.DrawString(text, entry.Font(), new SolidBrush(entry.Color()), textRect, format);
                x += columnWidth;
                x += gapX;
                // After every columns entries the cursor returns to the left edge and moves down
                // by the tallest text plus the gap.
                if ((index + 1) % columns == 0)
                {
                    x = section.Area().InnerBounds.X + padding + gapX / 2f;
                    y += textSize.Height;
                    y += gapY;
                }
            }
        }

        context.Restore(state);
    }

    /// <summary>
    /// Draws an entry's symbol: a horizontal line for a trendline, the series symbol for a series
    /// entry, and nothing for any other kind. Line widths are capped by GetLineWidth, based on the
    /// area's font.
    /// </summary>
    internal static void DrawCell(RenderContext2 context, LayoutSection section, RectangleF bounds, ColumnKey entry)
    {
        int maxWidth = GetLineWidth(section);

        if (entry.EntryKind() == ImportMode.Trendline)
        {
            PointF start = new PointF(bounds.X, bounds.Y + bounds.Height / 2f);
            PointF end = new PointF(bounds.Right, bounds.Y + bounds.Height / 2f);
            // The trendline's width is capped on the clone returned by Clone, and the line is
            // drawn through the vertical middle of the cell.
            ArrowLineStyle trendLine = (ArrowLineStyle)entry.Trendline().LineFormat().Clone();
            if (trendLine.ComputeWidth() > maxWidth)
            {
                trendLine.ArrowSettings().SetWidth(maxWidth);
            }
            trendLine.Draw(start, end);
            return;
        }

        if (entry.EntryKind() != ImportMode.Series)
        {
            return;
        }

        DataSeries series = entry.Series();
        ArrowLineStyle line = (ArrowLineStyle)series.LineFormat().Clone();
        // Only non-line series have their outline width capped; line series draw their full line
        // width.
        if (line.ComputeWidth() > maxWidth && !series.IsLineSeries())
        {
            line.ArrowSettings().SetWidth(maxWidth);
        }

        if (series.UsesCircleSymbol())
        {
            // The circle's diameter is the section's symbol width, centered vertically in the
            // cell.
            float size = section.SymbolWidth();
            RectangleF circle = new RectangleF(bounds.X, bounds.Y + (bounds.Height - size) / 2f, size, size);
            GraphicsPath path = new GraphicsPath();
            path.AddEllipse(circle);
            series.FillFormat().Fill(path);
            line.Draw(path);
            return;
        }

        if (!series.IsLineSeries())
        {
            float width = bounds.Width;
            // The box spans the full cell width and is one symbol width tall, centered vertically.
            float height = section.SymbolWidth();
            RectangleF box = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - height / 2f, width, height);
            series.FillFormat().Fill(box);
            line.Draw(box);
            return;
        }

        if (line.IsActive())
        {
            line.Draw(bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f);
        }

        // A marker style of None ends drawing after the line.
        if (series.Marker().Style() == Alignment3.None)
        {
            return;
        }

        float centerX = bounds.X + bounds.Width / 2f;
        float centerY = bounds.Y + bounds.Height / 2f;
        float markerSize;
        // A marker size of zero, or a size above SymbolRatio times the cell height, uses that
        // product; smaller sizes are kept as they are.
        if (series.Marker().Size() != 0)
        {
            if (series.Marker().Size() <= bounds.Height * LegendMetrics.SymbolRatio)
            {
                markerSize = series.Marker().Size();
            }
            else
            {
                markerSize = bounds.Height * LegendMetrics.SymbolRatio;
            }
        }
        else
        {
            markerSize = bounds.Height * LegendMetrics.SymbolRatio;
        }
        series.Marker().Draw(centerX, centerY, markerSize);
    }

    /// <summary>
    /// Picks a legend line width from the font. A font height up to 8 gives 1. Otherwise the
    /// rounded point size minus 8 is split into steps of 5: size 9 or 10 gives 2, sizes 11 to 13
    /// give 3, and size 14 gives 4. A rounded size of 8 or less gives 1.
    /// </summary>
    private static int GetLineWidth(LayoutSection section)
    {
        if (section.Area().FontHeight() <= 8f)
        {
            return 1;
        }
        int excess = ShapeGeometry2.RoundToInt(section.Area().Font().Size) - 8;
        int width = ShapeGeometry2.CeilingToInt(excess / 5d) * 2;
        int remainder = excess % 5;
        switch (remainder)
        {
            case 1:
            case 2:
                return width;
        }
        return width + 1;
    }
}
