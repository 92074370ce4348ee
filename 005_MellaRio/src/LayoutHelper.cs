/*
 * Computes sizes and positions for a chart panel whose entries are a small symbol followed by a
 * text label, and draws those entries. One group of methods lays out one entry per data point of a
 * single series: DrawLegendEntries, MeasureLegendEntries, MeasureLegendBlock, CalculateLayoutSize
 * and PlaceLegend. A second group lays out one entry per visible cell of the panel:
 * ComputeGridSize, PlaceAxisLabel, DrawTextItems and the Measure helpers they call. The Place
 * methods compute a size, write the content's Bounds, and shrink the caller's plot rectangle by
 * ref to make room. The Draw methods flow entries through content.InnerBounds. All methods share
 * the static Margin and ShrinkRatio.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

internal partial struct LayoutHelper
{
    /// <summary>
    /// Pixel inset, 4 by default. It is subtracted from available widths and added around the
    /// per-point layouts.
    /// </summary>
    internal static int Margin;

    /// <summary>
    /// Fraction of an entry's height, 0.4 by default. DrawDataPoint uses it as the default marker
    /// size. DrawLegendEntries allows rows to overlap by up to (1 - ShrinkRatio), which is 60% of
    /// the symbol height.
    /// </summary>
    internal static float ShrinkRatio;

    /// <summary>
    /// Runs once before first use. Both fields remain writable, so a later assignment changes every
    /// layout that follows.
    /// </summary>
    static LayoutHelper()
    {
        Margin = 4;
        ShrinkRatio = 0.4f;
    }

    /// <summary>
    /// Takes the widest and the tallest series name independently, so the result can combine the
    /// width of one name with the height of another. With no series it returns (0,0), which
    /// MeasureContent treats as having no names.
    /// </summary>
    private static SizeF MeasureMaxSeriesName(RenderContext context, ChartPanel panel)
    {
        SeriesCollection2 seriesList = panel.GetContent().GetPlotArea().GetSeries();
        SizeF result = new SizeF(0f, 0f);
        for (int i = 0; i < seriesList.Count; i++)
        {
            SizeF size = context.MeasureString(seriesList.Get(i).GetName(), panel.GetContent().GetFont());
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
    /// Names are treated as laid side by side in one row. Widths add up and the height is the
    /// tallest. For example, names of 30x12 and 50x14 give 80x14.
    /// </summary>
    internal static SizeF MeasureRowBounds(RenderContext context, ChartPanel panel)
    {
        SeriesCollection2 seriesList = panel.GetContent().GetPlotArea().GetSeries();
        SizeF result = new SizeF(0f, 0f);
        for (int i = 0; i < seriesList.Count; i++)
        {
            SizeF size = context.MeasureString(seriesList.Get(i).GetName(), panel.GetContent().GetFont());
            result.Width += size.Width;
            if (result.Height < size.Height)
            {
                result.Height = size.Height;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns true at the first series that shows its line or uses a line symbol. An empty list
    /// gives false.
    /// </summary>
    private static bool HasLinesOrMarkers(SeriesCollection2 seriesList)
    {
        bool result;
        for (int i = 0; i < seriesList.Count; i++)
        {
            Series2 item = seriesList.Get(i);
            if (item.GetLine().IsShown)
            {
                result = true;
                return result;
            }
            if (item.UsesLineSymbol())
            {
                result = true;
                return result;
            }
        }
        result = false;
        return result;
    }

    /// <summary>
    /// Gives the symbol box placed before each label. Its height follows the tallest series name.
    /// Its width is that height times Scale.MarkerRatio, or the fixed Scale.LineSymbolWidth when
    /// any series draws lines or line symbols.
    /// </summary>
    internal static SizeF MeasureContent(RenderContext context, ChartPanel panel)
    {
        SizeF nameSize = MeasureMaxSeriesName(context, panel);
        bool hasLines = HasLinesOrMarkers(panel.GetContent().GetPlotArea().GetSeries());
        // A zero width means there are no series, or every name measured zero wide. In that case
        // the height comes from the font instead.
        if (nameSize.Width != 0f)
        {
            float width = nameSize.Height * Scale.MarkerRatio;
            float height = nameSize.Height;
            if (hasLines)
            {
                width = Scale.LineSymbolWidth;
            }
            return new SizeF(width, height);
        }
        if (hasLines)
        {
            return new SizeF(Scale.LineSymbolWidth, panel.GetContent().GetFontHeight());
        }
        return new SizeF(panel.GetSymbolSize(), panel.GetContent().GetFontHeight());
    }

    /// <summary>
    /// Centres the content along the edge it sits on. Top and Bottom move X only; Left and Right
    /// move Y only; other positions are left unchanged. For example, area X 10 and width 101 with
    /// content width 40 gives X = 10 + 61/2 = 40 in integer arithmetic.
    /// </summary>
    internal static void AlignLabelInside(ChartPanel panel, Rectangle area)
    {
        Size size = panel.GetContent().Bounds.Size;
        int height = area.Height;
        int width = area.Width;
        switch (panel.GetPosition())
        {
            case Alignment4.Bottom:
            case Alignment4.Top:
                panel.GetContent().Bounds.X = area.X + (width - size.Width) / 2;
                return;
            case Alignment4.Left:
            case Alignment4.Right:
                panel.GetContent().Bounds.Y = area.Y + (height - size.Height) / 2;
                return;
        }
    }

    /// <summary>
    /// Draws the series-level symbol into bounds. A circle symbol is drawn as a filled and outlined
    /// ellipse. Any other non-line symbol is drawn as a square. Otherwise a line through the middle
    /// is drawn, plus the marker if it is visible.
    /// </summary>
    internal static void DrawMarker(RenderContext context, RectangleF bounds, Series2 series)
    {
        // The line format is cloned, so the width passed to Arrows.SetWidth below only touches the
        // copy and not the series' own format.
        LineFormat line = (LineFormat)series.GetLine().Clone();
        int lineWidth = line.Width;
        // The width handed to the clone's arrows is capped at 2.
        if (lineWidth > 2)
        {
            lineWidth = 2;
        }
        line.Arrows.SetWidth((double)lineWidth);
        if (series.UsesCircleSymbol())
        {
            // The diameter comes from the box width and is centred vertically. For example, a box
            // 10 wide and 20 high puts the circle 5 below the box top.
            float diameter = bounds.Width;
            RectangleF circle = new RectangleF(bounds.X, bounds.Y + (bounds.Height - diameter) / 2f, diameter, diameter);
            GraphicsPath graphicsPath = new GraphicsPath();
            graphicsPath.AddEllipse(circle);
            series.GetFill().Fill(graphicsPath);
            line.Draw(graphicsPath);
            return;
        }
        if (!series.UsesLineSymbol())
        {
            float side = bounds.Width;
            RectangleF rect = new RectangleF(bounds.X, bounds.Y + (bounds.Height - side) / 2f, side, side);
            series.GetFill().Fill(rect);
            line.Draw(rect);
            return;
        }
        if (series.GetLine().IsShown)
        {
            line.Draw(new PointF(bounds.X, bounds.Y + bounds.Height / 2f), new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f));
        }
        if (series.GetMarker().IsVisible())
        {
            float centerX = bounds.X + bounds.Width / 2f;
            float centerY = bounds.Y + bounds.Height / 2f;
            // The marker may not exceed Scale.MarkerRatio times the box height. A larger
            // configured size is clamped to that limit.
            float maxSize = bounds.Height * Scale.MarkerRatio;
            float size = series.GetMarker().GetSize();
            if (size > maxSize)
            {
                size = maxSize;
            }
            series.GetMarker().Draw(centerX, centerY, size);
        }
    }

    /// <summary>
    /// Chooses a marker shape for the series at position index. An index of -1 always gives
    /// Diamond. Series whose chart type is TokenKind.Kind12 always get ShortBar.
    /// </summary>
    internal static MarkerShape GetMarkerKind(Series2 series, int index)
    {
        if (index == -1)
        {
            return MarkerShape.Diamond;
        }
        if (series.GetChartType() == TokenKind.Kind12)
        {
            return MarkerShape.ShortBar;
        }
        // Maps any non-negative index onto cases 2..10 cyclically. Index 0 gives Square, 4 gives
        // Star, 8 gives Plus, and 9 wraps back to Square. A negative index other than -1 keeps its
        // sign under %. For example, -3 becomes -1 and falls through to None.
        index %= 9;
        index += 2;
        switch (index)
        {
            case 2:
                return MarkerShape.Square;
            case 3:
                return MarkerShape.Diamond;
            case 4:
                return MarkerShape.Triangle;
            case 5:
                return MarkerShape.Cross;
            case 6:
                return MarkerShape.Star;
            case 7:
                return MarkerShape.ShortBar;
            case 8:
                return MarkerShape.LongBar;
            case 9:
                return MarkerShape.Circle;
            case 10:
                return MarkerShape.Plus;
        }
        return MarkerShape.None;
    }

    /// <summary>
    /// Returns true only when there is exactly one series, its chart type is one of the 50 listed
    /// kinds, and either the series varies colours or its points differ in fill, line or marker.
    /// </summary>
    internal static bool IsSequentialData(PlotArea2 plotArea)
    {
        if (plotArea.GetSeries().Count != 1)
        {
            return false;
        }
        Series2 series = plotArea.GetSeries().Get(0);
        // A fixed list of accepted chart types, searched linearly. When i reaches array.Length, no
        // entry matched.
        TokenKind[] array = new TokenKind[50];
        array[0] = TokenKind.Kind14;
        array[1] = TokenKind.Kind16;
        array[2] = TokenKind.Kind17;
        array[3] = TokenKind.Kind20;
        array[4] = TokenKind.Kind18;
        array[5] = TokenKind.Kind19;
        array[6] = TokenKind.Kind15;
        array[7] = TokenKind.Kind6;
        array[8] = TokenKind.Kind8;
        array[9] = TokenKind.Kind11;
        array[10] = TokenKind.Kind9;
        array[11] = TokenKind.Kind7;
        array[12] = TokenKind.Kind37;
        array[13] = TokenKind.Kind39;
        array[14] = TokenKind.Kind42;
        array[15] = TokenKind.Kind43;
        array[16] = TokenKind.Kind38;
        array[17] = TokenKind.Kind41;
        array[18] = TokenKind.Kind40;
        array[19] = TokenKind.Kind60;
        array[20] = TokenKind.Kind61;
        array[21] = TokenKind.Kind62;
        array[22] = TokenKind.Kind63;
        array[23] = TokenKind.Kind64;
        array[24] = TokenKind.Kind57;
        array[25] = TokenKind.Kind59;
        array[26] = TokenKind.Kind58;
        array[27] = TokenKind.Kind12;
        array[28] = TokenKind.Kind13;
        array[29] = TokenKind.Kind28;
        array[30] = TokenKind.Kind30;
        array[31] = TokenKind.Kind31;
        array[32] = TokenKind.Kind33;
        array[33] = TokenKind.Kind32;
        array[34] = TokenKind.Kind34;
        array[35] = TokenKind.Kind29;
        array[36] = TokenKind.Kind21;
        array[37] = TokenKind.Kind23;
        array[38] = TokenKind.Kind22;
        array[39] = TokenKind.Kind24;
        array[40] = TokenKind.Kind26;
        array[41] = TokenKind.Kind25;
        array[42] = TokenKind.Kind27;
        array[43] = TokenKind.Kind50;
        array[44] = TokenKind.Kind52;
        array[45] = TokenKind.Kind53;
        array[46] = TokenKind.Kind55;
        array[47] = TokenKind.Kind54;
        array[48] = TokenKind.Kind56;
        array[49] = TokenKind.Kind51;
        int i = 0;
        while (i < array.Length && series.GetChartType() != array[i])
        {
            i++;
        }
        if (i == array.Length)
        {
            return false;
        }
        DataPointList points = series.GetDataPoints();
        // Vary-colours decides before the point count is checked. A series with vary-colours and
        // no points still yields true.
        if (series.IsVaryColors())
        {
            return true;
        }
        if (points.Count <= 0)
        {
            return false;
        }
        // With exactly one point, ArePointsUniform has nothing to compare and returns true, so
        // this method yields false.
        return !ArePointsUniform(points);
    }

    /// <summary>
    /// Compares each point's fill, line and marker with those of point 0, and stops at the first
    /// difference. A list of zero or one point counts as uniform.
    /// </summary>
    private static bool ArePointsUniform(DataPointList points)
    {
        for (int i = 1; i < points.Count; i++)
        {
            if (!points.Get(0).GetFill().IsSameAs(points.Get(i).GetFill()))
            {
                return false;
            }
            if (!points.Get(0).GetLine().IsSameAs(points.Get(i).GetLine()))
            {
                return false;
            }
            if (!points.Get(0).GetMarker().IsSameAs(points.Get(i).GetMarker()))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Draws one symbol-and-label entry per data point of the series inside content.InnerBounds. It
    /// uses either a wrapping grid of equal-width columns or, when everything fits, a single packed
    /// row. The preparation calls and the clearing of the plot area state run before any
    /// measurement below.
    /// </summary>
    internal static void DrawLegendEntries(RenderContext context, ChartPanel panel, Series2 series)
    {
        ContentSource content = panel.GetContent();
        content.PrepareLayout();
        PlotArea2 legend = content.GetPlotArea();
        legend.Refresh();
        DataPointList points = series.GetDataPoints();
        legend.GetState().Clear();
        content.UpdateFontMetrics();
        SizeF symbolSize = MeasureContent(context, panel);
        SizeF textSize = MeasureLegendEntries(context, panel, series);
        int entryWidth = (int)(symbolSize.Width + textSize.Width);
        int width = content.InnerBounds.Width;
        int height = content.InnerBounds.Height;
        // For example, inner width 200, Margin 4 and entry width 60 give 196/60 = 3 columns. A
        // zero entry width or a result of zero is forced to 1 column, which also avoids dividing
        // by zero.
        int columns = entryWidth == 0 ? 1 : (width - Margin) / entryWidth;
        if (columns <= 0)
        {
            columns = 1;
        }
        // Rows are the point count divided by the column count, rounded up by MathHelper.Ceiling.
        // For example, 7 points in 3 columns gives 3 rows.
        int rows = MathHelper.Ceiling((float)points.Count / (float)columns);
        // Spare width is shared equally between columns, and the division is done in integers. For
        // example, (200 - 180) / 3 = 6.
        float columnGap = (width - entryWidth * columns) / columns;
        if (columnGap < 0f)
        {
            columnGap = 0f;
        }
        // Vertical space left after the margins and the text rows, spread per row and truncated to
        // an integer. It goes negative when the rows do not fit, which makes rows overlap.
        float rowGap = (int)((height - 2 * Margin - textSize.Height * rows) / rows);
        // Overlap is limited to (1 - ShrinkRatio) of the symbol height. For example, a symbol 20
        // high allows a gap no lower than -12.
        if (rowGap < 0f && -rowGap > symbolSize.Height * (1f - ShrinkRatio))
        {
            rowGap = -symbolSize.Height * (1f - ShrinkRatio);
        }
        // When every symbol plus every label fits in one line, the grid is dropped. All entries go
        // in one row, and the leftover width is split evenly per point.
        SizeF blockSize = MeasureLegendBlock(context, panel, series);
        int totalWidth = (int)(symbolSize.Width * points.Count + blockSize.Width);
        if (totalWidth <= width - Margin)
        {
            columns = 1;
            rows = 1;
            columnGap = (width - Margin - totalWidth) / points.Count;
            rowGap = (int)((height - textSize.Height * rows) / rows);
        }
        // Starting half a gap in from the inset leaves equal space on both sides of each column
        // and row.
        float x = content.InnerBounds.X + Margin;
        float y = content.InnerBounds.Y;
        x += columnGap / 2f;
        y += rowGap / 2f;
        // Labels come from the category list of the axis the series is plotted on.
        ArrayList categories;
        if (series.GetAxis() != AxisKind.Secondary)
        {
            categories = legend.GetSeries().GetPrimaryCategories();
        }
        else
        {
            categories = legend.GetSeries().GetSecondaryCategories();
        }
        // The index is 1-based because the fallback label is the entry number itself.
        for (int index = 1; index <= points.Count; index++)
        {
            // Drawing stops once less than 60% of the next symbol's height would fit above the
            // bottom of the inner bounds.
            if (y + symbolSize.Height * (1f - ShrinkRatio) > content.InnerBounds.Y + content.InnerBounds.Height)
            {
                return;
            }
            RectangleF symbolRect = new RectangleF(x, y, symbolSize.Width, symbolSize.Height);
            DrawDataPoint(context, symbolRect, series, index - 1);
            string text = index.ToString();
            // Labels are chosen in three cases. A point that has a category uses the formatted
            // category. A point beyond the categories uses a fixed string from
            // RecordTableEnumerator.b. Points keep their number only when there are no categories
            // at all.
            if (index - 1 < categories.Count)
            {
                text = FormatCategoryLabel(legend, (CellValue4)categories[index - 1], legend.IsDate1904());
            }
            else if (categories.Count != 0)
            {
                text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            }
            float textWidth = (width - Margin) / columns;
            float textHeight = textSize.Height;
            // When the symbol runs past the bottom, the text box is shortened by the same
            // overflow.
            if (y + symbolSize.Height > content.InnerBounds.Y + content.InnerBounds.Height)
            {
                textHeight -= y + symbolSize.Height - (content.InnerBounds.Y + content.InnerBounds.Height);
            }
            RectangleF textRect = new RectangleF(x + symbolSize.Width, y, textWidth, textHeight);
            SizeF measured = context.MeasureString(text, content.GetFont());
            context.DrawString(text, content.GetFont(), new SolidBrush(content.GetTextColor()), textRect);
            // In grid mode each entry advances a fixed entryWidth plus gap. After every `columns`
            // entries x returns to the left and y drops one text row plus rowGap. For example,
            // with 3 columns this happens after entries 3, 6 and so on.
            if (totalWidth > width - Margin)
            {
                x += entryWidth;
                x += columnGap;
                if (index % columns == 0)
                {
                    x = content.InnerBounds.X + Margin + columnGap / 2f;
                    y += textSize.Height;
                    y += rowGap;
                }
            }
            else
            {
                // In single-row mode the advance uses the label's measured width, so entries pack
                // to their real size.
                x += symbolSize.Width + measured.Width;
                x += columnGap;
            }
        }
    }

    /// <summary>
    /// Draws the symbol for one data point, using that point's fill, line and marker, or the series
    /// default point when the list returns null. The circle diameter comes from the chart legend's
    /// symbol size rather than from bounds.
    /// </summary>
    internal static void DrawDataPoint(RenderContext context, RectangleF bounds, Series2 series, int index)
    {
        DataPoint2 point = series.GetDataPoints().Get(index);
        if (point == null)
        {
            point = series.GetDefaultPoint();
        }
        if (series.UsesCircleSymbol())
        {
            float diameter = series.GetChart().GetLegend().GetSymbolSize();
            RectangleF circle = new RectangleF(bounds.X, bounds.Y + (bounds.Height - diameter) / 2f, diameter, diameter);
            GraphicsPath graphicsPath = new GraphicsPath();
            graphicsPath.AddEllipse(circle);
            point.GetFill().Fill(graphicsPath);
            point.GetLine().Draw(graphicsPath);
            return;
        }
        if (!series.UsesLineSymbol())
        {
            // The square uses bounds.Width for both sides and is centred on the middle of bounds.
            float rectWidth = bounds.Width;
            float rectHeight = bounds.Width;
            RectangleF wholeRect = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - rectHeight / 2f, rectWidth, rectHeight);
            point.GetFill().Fill(wholeRect);
            point.GetLine().Draw(wholeRect);
            return;
        }
        if (series.GetLine().IsShown)
        {
            point.GetLine().Draw(bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f);
        }
        // Visibility is read from the point's marker, while the configured size below is read from
        // the series marker.
        if (!point.GetMarker().IsVisible())
        {
            return;
        }
        float centerX = bounds.X + bounds.Width / 2f;
        float centerY = bounds.Y + bounds.Height / 2f;
        // The marker size is chosen in three cases. Zero gives ShrinkRatio times the height. A
        // size that fits under that limit is kept. A larger size grows the limit by its share of
        // the chart area height, capped at 1, so it never exceeds twice the limit. For example,
        // height 20, marker 10 and chart height 200 give 8 * 1.05 = 8.4.
        float size;
        float markerSize = series.GetMarker().GetSize();
        if (markerSize == 0)
        {
            size = bounds.Height * ShrinkRatio;
        }
        else if (markerSize <= bounds.Height * ShrinkRatio)
        {
            size = markerSize;
        }
        else
        {
            float ratio = series.GetMarker().GetSize() / series.GetChart().GetChartArea().GetHeight();
            if (ratio > 1f)
            {
                ratio = 1f;
            }
            size = bounds.Height * ShrinkRatio * (1f + ratio);
        }
        point.GetMarker().Draw(centerX, centerY, size);
    }

    /// <summary>
    /// Finds the widest and the tallest label among all data points, using the same category source
    /// as DrawLegendEntries.
    /// </summary>
    internal static SizeF MeasureLegendEntries(RenderContext context, ChartPanel panel, Series2 series)
    {
        DataPointList points = series.GetDataPoints();
        SizeF result = new SizeF(0f, 0f);
        PlotArea2 legend = panel.GetContent().GetPlotArea();
        ArrayList categories;
        if (series.GetAxis() != AxisKind.Secondary)
        {
            categories = legend.GetSeries().GetPrimaryCategories();
        }
        else
        {
            categories = legend.GetSeries().GetSecondaryCategories();
        }
        if (categories.Count > 0)
        {
            for (int i = 0; i < points.Count; i++)
            {
                SizeF size;
                // Once the categories are fewer than the points, every point is measured with the
                // fixed string. In the other case i < points.Count <= categories.Count, so
                // categories[i] stays in range.
                if (categories.Count < points.Count)
                {
                    size = context.MeasureString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), panel.GetContent().GetFont());
                }
                else
                {
                    CellValue4 category = (CellValue4)categories[i];
                    string text = FormatCategoryLabel(legend, category, legend.IsDate1904());
                    size = context.MeasureString(text, panel.GetContent().GetFont());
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
        else
        {
            for (int i = 1; i <= points.Count; i++)
            {
                SizeF size = context.MeasureString(i.ToString(), panel.GetContent().GetFont());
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
        // No points, or only zero-width labels, gives zero width with the font height, so callers
        // still reserve one line.
        if (result.Width != 0f)
        {
            return result;
        }
        return new SizeF(0f, panel.GetContent().GetFontHeight());
    }

    /// <summary>
    /// For nested categories, walks up the parent chain and puts each parent's formatted value in
    /// front, joined by a separator string from RecordTableEnumerator.b. For example, a label "Q1"
    /// whose parent is "North" becomes "North", then the separator, then "Q1".
    /// </summary>
    private static string FormatCategoryLabel(PlotArea2 plotArea, ArgumentList label, bool date1904)
    {
        int length = 17;
        string text = FormatCategoryValue(plotArea, label, date1904);
        while (label.GetParent() != null)
        {
            label = label.GetParent();
            text = FormatCategoryValue(plotArea, label, date1904) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", length) + text;
        }
        return text;
    }

    /// <summary>
    /// Date categories hold a serial number. It is turned into a DateTime with the 1904 flag before
    /// formatting with the workbook's format string. Other values are formatted as they are.
    /// </summary>
    private static string FormatCategoryValue(PlotArea2 plotArea, ArgumentList label, bool date1904)
    {
        string formatString = label.GetFormat();
        if (label.IsDate())
        {
            double value = Convert.ToDouble(label.GetValue());
            DateTime dateTime = MathHelper.ToDateTime(value, date1904);
            return SpreadsheetFormatter.FormatWithContext(plotArea.GetWorkbook(), dateTime, formatString);
        }
        return SpreadsheetFormatter.FormatWithContext(plotArea.GetWorkbook(), label.GetValue(), formatString);
    }

    /// <summary>
    /// Sums the label widths and keeps the tallest height, giving the width of all labels set in
    /// one line. DrawLegendEntries and CalculateLayoutSize use it to test whether a single row
    /// fits.
    /// </summary>
    internal static SizeF MeasureLegendBlock(RenderContext context, ChartPanel panel, Series2 series)
    {
        PlotArea2 legend = panel.GetContent().GetPlotArea();
        DataPointList points = series.GetDataPoints();
        SizeF result = new SizeF(0f, 0f);
        ArrayList categories;
        if (series.GetAxis() != AxisKind.Secondary)
        {
            categories = legend.GetSeries().GetPrimaryCategories();
        }
        else
        {
            categories = legend.GetSeries().GetSecondaryCategories();
        }
        if (categories.Count > 0)
        {
            // This branch loops over the categories rather than the points. When categories are
            // fewer than points, each one is measured as the fixed string.
            for (int i = 0; i < categories.Count; i++)
            {
                SizeF size;
                if (categories.Count < points.Count)
                {
                    size = context.MeasureString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), panel.GetContent().GetFont());
                }
                else
                {
                    CellValue4 category = (CellValue4)categories[i];
                    string text = FormatCategoryLabel(legend, category, legend.IsDate1904());
                    size = context.MeasureString(text, panel.GetContent().GetFont());
                }
                result.Width += size.Width;
                if (result.Height < size.Height)
                {
                    result.Height = size.Height;
                }
            }
        }
        else
        {
            for (int i = 1; i <= points.Count; i++)
            {
                SizeF size = context.MeasureString(i.ToString(), panel.GetContent().GetFont());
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
    /// The height follows the tallest label and the width is ShrinkRatio of that height. For
    /// example, a height of 15 gives a width of 6. Zero-width labels fall back to the panel's
    /// symbol size and the font height.
    /// </summary>
    internal static SizeF MeasureTitleSize(RenderContext context, ChartPanel panel, Series2 series)
    {
        SizeF entrySize = MeasureLegendEntries(context, panel, series);
        if (entrySize.Width == 0f)
        {
            return new SizeF(panel.GetSymbolSize(), panel.GetContent().GetFontHeight());
        }
        float width = entrySize.Height * ShrinkRatio;
        float height = entrySize.Height;
        return new SizeF(width, height);
    }

    /// <summary>
    /// Computes the outer size of the per-point panel. A hidden content gets its default size.
    /// Otherwise a side position gives one entry per line, and Top or Bottom gives one row, or a
    /// grid when one row is too wide.
    /// </summary>
    internal static Size CalculateLayoutSize(RenderContext context, ChartPanel panel, Series2 series)
    {
        ContentSource content = panel.GetContent();
        if (!content.IsVisible())
        {
            return content.GetDefaultSize();
        }
        DataPointList points = series.GetDataPoints();
        int width;
        int height;
        if (panel.GetPosition() != Alignment4.Top && panel.GetPosition() != Alignment4.Bottom)
        {
            SizeF symbolSize = MeasureContent(context, panel);
            SizeF textSize = MeasureLegendEntries(context, panel, series);
            // The + 1 pixel absorbs the truncation from float to int. The width may not exceed the
            // plot area width.
            width = (int)(Margin + symbolSize.Width + textSize.Width) + 1;
            // One text row per point plus top and bottom margins. For example, 5 points of height
            // 14 give 14 + 8 + 56 = 78.
            height = (int)(textSize.Height + 2 * Margin + (points.Count - 1) * textSize.Height);
            if (width > content.GetPlotArea().GetWidth())
            {
                width = content.GetPlotArea().GetWidth();
            }
        }
        else
        {
            SizeF symbolSize = MeasureContent(context, panel);
            SizeF textSize = MeasureLegendEntries(context, panel, series);
            int entryWidth = (int)(symbolSize.Width + textSize.Width) + 1;
            // The usable width is the chart area minus DefaultWidth on each side minus Margin.
            int available = content.GetPlotArea().GetChartArea().GetWidth() - 2 * LayoutEngine.DefaultWidth - Margin;
            int columns = available / entryWidth;
            if (columns == 0)
            {
                columns = 1;
            }
            SizeF blockSize = MeasureLegendBlock(context, panel, series);
            int totalWidth = (int)(symbolSize.Width * series.GetDataPoints().Count + blockSize.Width) + 1;
            if (totalWidth > available)
            {
                int rows = MathHelper.Ceiling((double)series.GetDataPoints().Count / (double)columns);
                // The column count is recomputed from the rows, so empty trailing columns add no
                // width. For example, 7 points with 5 columns gives 2 rows, then 4 columns
                // actually used.
                int usedColumns = MathHelper.Ceiling((double)series.GetDataPoints().Count / (double)rows);
                width = Margin + usedColumns * entryWidth;
                height = rows * (int)blockSize.Height + 2 * Margin;
            }
            else
            {
                width = Margin + totalWidth;
                height = (int)blockSize.Height + 2 * Margin;
            }
        }
        // For every position, the height may not exceed the chart area height minus DefaultWidth
        // top and bottom.
        if (height > content.GetPlotArea().GetChartArea().GetHeight() - 2 * LayoutEngine.DefaultWidth)
        {
            height = content.GetPlotArea().GetChartArea().GetHeight() - 2 * LayoutEngine.DefaultWidth;
        }
        return new Size(width, height);
    }

    /// <summary>
    /// Sizes the per-point panel, positions its content by alignment, and takes the panel's size
    /// plus the DefaultHeight gap out of plotRect on the side it occupies. Custom leaves plotRect
    /// unchanged.
    /// </summary>
    internal static Point PlaceLegend(RenderContext context, ChartPanel panel, Series2 series, ref Rectangle plotRect)
    {
        PlotArea2 legend = panel.GetContent().GetPlotArea();
        float x = 0f;
        float y = 0f;
        Size size = CalculateLayoutSize(context, panel, series);
        int margin = LayoutEngine.DefaultWidth;
        int gap = LayoutEngine.DefaultHeight;
        panel.GetContent().Bounds.Size = size;
        switch (panel.GetPosition())
        {
            case Alignment4.Bottom:
                // Top and Bottom centre across the plot area width using integer division.
                x = (legend.GetWidth() - size.Width) / 2;
                y = legend.GetBounds().Bottom - margin - size.Height;
                plotRect.Height -= size.Height + gap;
                break;
            // Corner sits at the right edge, below the title when the title is visible, and
            // narrows the plot only.
            case Alignment4.Corner:
                x = legend.GetBounds().Right - margin - size.Width;
                if (legend.GetTitle().IsVisible())
                {
                    y = legend.GetBounds().Y + margin + legend.GetTitle().GetContent().Bounds.Height + gap;
                }
                else
                {
                    y = legend.GetBounds().Y + margin;
                }
                plotRect.Width -= size.Width + gap;
                break;
            case Alignment4.Left:
                x = legend.GetBounds().X + margin;
                y = (legend.GetHeight() - size.Height) / 2;
                plotRect.X += size.Width + gap;
                plotRect.Width -= size.Width + gap;
                break;
            case Alignment4.Custom:
                {
                    int customX = panel.GetContent().GetCustomX();
                    // Custom coordinates are in 1/4000 units of the bounds. For example, customX
                    // 1000 over a width of 800 gives x = 200.
                    x = customX * legend.GetBounds().Width / 4000;
                    int customY = panel.GetContent().GetCustomY();
                    y = customY * legend.GetBounds().Height / 4000;
                    break;
                }
            case Alignment4.Right:
                x = legend.GetBounds().Right - margin - size.Width;
                y = (legend.GetHeight() - size.Height) / 2;
                plotRect.Width -= size.Width + gap;
                break;
            case Alignment4.Top:
                x = (legend.GetWidth() - size.Width) / 2;
                y = legend.GetBounds().Y + margin + legend.GetTitle().GetContent().Bounds.Height + gap;
                plotRect.Y += size.Height + gap;
                plotRect.Height -= size.Height + gap;
                break;
        }
        panel.GetContent().Bounds.X = (int)x;
        panel.GetContent().Bounds.Y = (int)y;
        panel.GetContent().Bounds.Size = size;
        return new Point(panel.GetContent().Bounds.X, panel.GetContent().Bounds.Y);
    }

    /// <summary>
    /// Follows the same pattern as PlaceLegend, but sizes through ComputeGridSize and measures from
    /// the plot area's own width and height without its bounds offset. Custom uses the content's
    /// Left and Top directly.
    /// </summary>
    internal static Point PlaceAxisLabel(RenderContext context, ChartPanel panel, ref Rectangle plotRect)
    {
        float x = 0f;
        float y = 0f;
        Size size = ComputeGridSize(context, panel);
        int height = panel.GetContent().GetPlotArea().GetHeight();
        int width = panel.GetContent().GetPlotArea().GetWidth();
        int margin = LayoutEngine.DefaultWidth;
        int gap = LayoutEngine.DefaultHeight;
        switch (panel.GetPosition())
        {
            case Alignment4.Bottom:
                x = (width - size.Width) / 2;
                y = height - margin - size.Height;
                plotRect.Height -= size.Height + gap;
                break;
            case Alignment4.Corner:
                x = width - margin - size.Width;
                if (panel.GetContent().GetPlotArea().GetTitle().IsVisible())
                {
                    y = margin + panel.GetContent().GetPlotArea().GetTitle().GetContent().Bounds.Height + gap;
                }
                else
                {
                    y = margin;
                }
                plotRect.Width -= size.Width + gap;
                // The Corner case also moves the plot top down, but only when the plot is taller
                // than three panel heights. For example, a panel 40 high needs a plot taller than
                // 120.
                if (plotRect.Height > size.Height * 3)
                {
                    plotRect.Y += size.Height + gap;
                    plotRect.Height -= size.Height + gap;
                }
                break;
            case Alignment4.Left:
                x = margin;
                y = (height - size.Height) / 2;
                plotRect.X += size.Width + gap;
                plotRect.Width -= size.Width + gap;
                break;
            case Alignment4.Custom:
                x = panel.GetContent().GetLeft();
                y = panel.GetContent().GetTop();
                break;
            case Alignment4.Right:
                x = width - margin - size.Width;
                y = (height - size.Height) / 2;
                plotRect.Width -= size.Width + gap;
                break;
            case Alignment4.Top:
                x = (width - size.Width) / 2;
                y = margin + panel.GetContent().GetPlotArea().GetTitle().GetContent().Bounds.Height + gap;
                plotRect.Y += size.Height + gap;
                plotRect.Height -= size.Height + gap;
                break;
        }
        panel.GetContent().Bounds.X = (int)x;
        panel.GetContent().Bounds.Y = (int)y;
        panel.GetContent().Bounds.Size = size;
        return new Point(panel.GetContent().Bounds.X, panel.GetContent().Bounds.Y);
    }

    /// <summary>
    /// Computes the outer size of the per-cell panel and records its orientation through
    /// SetVertical. A hidden content only gets its orientation from its position and returns its
    /// default size.
    /// </summary>
    internal static Size ComputeGridSize(RenderContext context, ChartPanel panel)
    {
        SizeF symbolArea = GetAvailableSize(context, panel);
        PlotArea2 legend = panel.GetContent().GetPlotArea();
        ContentSource content = panel.GetContent();
        if (!content.IsVisible())
        {
            Size defaultSize = content.GetDefaultSize();
            switch (panel.GetPosition())
            {
                case Alignment4.Bottom:
                case Alignment4.Top:
                    panel.SetVertical(false);
                    break;
                case Alignment4.Corner:
                case Alignment4.Left:
                case Alignment4.Right:
                    panel.SetVertical(true);
                    break;
                case Alignment4.Custom:
                    panel.SetVertical(panel.IsVertical());
                    break;
            }
            return defaultSize;
        }
        // outerPadding frames the whole block, and textPadding is added per item.
        int outerPadding = panel.GetOuterPadding();
        int textPadding = panel.GetTextPadding();
        int itemCount = panel.GetCells().GetVisibleCount();
        int width;
        int height;
        // The layout is horizontal for Top, Bottom, or a Custom position not marked vertical.
        // Left, Right and Corner stack items vertically.
        bool horizontal = panel.GetPosition() == Alignment4.Top
            || panel.GetPosition() == Alignment4.Bottom
            || (panel.GetPosition() == Alignment4.Custom && !panel.IsVertical());
        if (!horizontal)
        {
            panel.SetVertical(true);
            int maxHeight = legend.GetChartArea().GetHeight() - 2 * LayoutEngine.DefaultWidth;
            // A vertical panel may take at most a third of the plot width and the chart height
            // minus DefaultWidth top and bottom.
            int maxWidth = legend.GetWidth() / 3;
            SizeF area = new SizeF((float)maxWidth, (float)maxHeight);
            SizeF itemSize = MeasureItemsWithPadding(context, panel, area);
            width = MathHelper.Ceiling(outerPadding + symbolArea.Width + itemSize.Width);
            // One row per visible item. For example, outer padding 5, 4 items 14 high and text
            // padding 2 give 10 + 4 * 16 = 74.
            height = MathHelper.Ceiling(2 * outerPadding + itemCount * (itemSize.Height + textPadding));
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
        // Horizontal items are measured within a band as wide as the plot minus the side insets
        // and half the chart height high.
        SizeF bandSize = new SizeF((float)(legend.GetWidth() - 2 * LayoutEngine.DefaultWidth), (float)(legend.GetChartArea().GetHeight() / 2 - LayoutEngine.DefaultWidth));
        SizeF cellSize = MeasureItemsWithPadding(context, panel, bandSize);
        int columnWidth = MathHelper.Ceiling(symbolArea.Width + cellSize.Width);
        int available = MathHelper.Round(bandSize.Width) - outerPadding;
        int columns = available / columnWidth;
        if (columns == 0)
        {
            columns = 1;
        }
        SizeF textSize = MeasureWrappedText(context, panel, bandSize);
        // Single-row width is one symbol per item plus the summed label widths. If it exceeds the
        // available width, a grid is used instead.
        int rowWidth = MathHelper.Ceiling(symbolArea.Width * itemCount + textSize.Width);
        if (rowWidth > available)
        {
            panel.SetVertical(false);
            width = outerPadding + columns * columnWidth + textPadding;
            height = MathHelper.Ceiling((float)itemCount / (float)columns) * (MathHelper.Ceiling(cellSize.Height) + textPadding) + 2 * outerPadding;
            int limit = legend.GetChartArea().GetHeight() / 2 - LayoutEngine.DefaultWidth;
            if (height > limit)
            {
                int total = 0;
                int shown = 0;
                // Adds rows one at a time until the height passes the limit. If items remain, the
                // last row is dropped. For example, 2 columns, rows of 20, padding 5, limit 65 and
                // 10 items give totals 10, 30, 50, 70, and the result is 50.
                while (total <= limit && shown <= itemCount)
                {
                    total = MathHelper.Ceiling((float)shown / (float)columns) * (MathHelper.Ceiling(cellSize.Height) + textPadding) + 2 * outerPadding;
                    shown += columns;
                }
                // When every item fitted, or the limit was hit exactly, the last total is kept.
                // The final cap below still applies.
                if (shown >= itemCount || total == limit)
                {
                    height = total;
                }
                else if (total > limit)
                {
                    height = total - (MathHelper.Ceiling(cellSize.Height) + textPadding);
                }
            }
        }
        else
        {
            panel.SetVertical(false);
            width = outerPadding + rowWidth + textPadding;
            height = MathHelper.Ceiling(textSize.Height + 2 * outerPadding);
        }
        if (height > legend.GetChartArea().GetHeight() - 2 * LayoutEngine.DefaultWidth)
        {
            height = legend.GetChartArea().GetHeight() - 2 * LayoutEngine.DefaultWidth;
        }
        return new Size(width, height);
    }

    /// <summary>
    /// Measures each visible cell within layoutArea, adds textPadding on both sides, and sums the
    /// widths while keeping the tallest height. Hidden cells add nothing.
    /// </summary>
    internal static SizeF MeasureWrappedText(RenderContext context, ChartPanel panel, SizeF layoutArea)
    {
        CategoryList cells = panel.GetCells();
        SizeF result = new SizeF(0f, 0f);
        int textPadding = panel.GetTextPadding();
        for (int i = 0; i < cells.Count; i++)
        {
            string text = cells.GetCell(i).GetText();
            if (cells.GetCell(i).IsHidden())
            {
                continue;
            }
            SizeF size = TextLayoutHelper.MeasureTextLayout(context, text, panel.GetContent().GetFont(), layoutArea);
            size.Width += 2 * textPadding;
            result.Width += size.Width;
            if (result.Height < size.Height)
            {
                result.Height = size.Height;
            }
        }
        return result;
    }

    /// <summary>
    /// Custom-sized cells supply their own symbol area. Otherwise the symbol is the panel's symbol
    /// size wide and one font height tall.
    /// </summary>
    internal static SizeF GetAvailableSize(RenderContext context, ChartPanel panel)
    {
        if (panel.GetCells().IsCustomSized())
        {
            return panel.GetSymbolArea();
        }
        return new SizeF(panel.GetSymbolSize(), panel.GetContent().GetFontHeight());
    }

    /// <summary>
    /// Gives the widest and the tallest visible cell, with textPadding on both sides included in
    /// the width. This sets the grid column width.
    /// </summary>
    internal static SizeF MeasureItemsWithPadding(RenderContext context, ChartPanel panel, SizeF layoutArea)
    {
        CategoryList cells = panel.GetCells();
        SizeF result = new SizeF(0f, 0f);
        int textPadding = panel.GetTextPadding();
        for (int i = 0; i < cells.Count; i++)
        {
            Cell5 cell = cells.GetCell(i);
            if (cell.IsHidden())
            {
                continue;
            }
            SizeF size = TextLayoutHelper.MeasureTextLayout(context, cell.GetText(), panel.GetContent().GetFont(), layoutArea);
            size.Width += 2 * textPadding;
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
    /// Draws the ordered cells as symbol plus text inside content.InnerBounds. When the total fits
    /// the width it uses one row; otherwise it uses a grid of wrapping cells, each at most a third
    /// of the plot height tall.
    /// </summary>
    internal static void DrawTextItems(RenderContext context, ChartPanel panel, bool reverse, Series2 series)
    {
        ContentSource content = panel.GetContent();
        content.PrepareLayout();
        ArrayList items = panel.GetCells().GetOrderedCells(panel.GetOrder(), reverse);
        int count = items.Count;
        PlotArea2 legend = content.GetPlotArea();
        content.UpdateFontMetrics();
        float maxItemHeight = legend.GetHeight() / 3f;
        SizeF symbolSize = GetAvailableSize(context, panel);
        int outerPadding = panel.GetOuterPadding();
        int textPadding = panel.GetTextPadding();
        float verticalInternalPadding = panel.GetVerticalPadding();
        float horizontalInternalPadding = panel.GetHorizontalPadding();
        int lineCount = 1;
        int width = content.InnerBounds.Width;
        int height = content.InnerBounds.Height;
        float columnGap = 0f;
        float rowGap = 0f;
        SizeF itemSize = SizeF.Empty;
        int columnWidth = 0;
        SizeF availableSize = SizeF.Empty;
        SizeF textSize = MeasureWrappedText(context, panel, new SizeF((float)legend.GetWidth(), (float)legend.GetHeight()));
        int rowWidth = (int)(symbolSize.Width * count + textSize.Width);
        bool singleRow = false;
        int columns;
        int rows;
        if (rowWidth > width - outerPadding)
        {
            int available = content.InnerBounds.Width - outerPadding;
            int textWidth = available - (int)symbolSize.Width;
            availableSize = new SizeF((float)textWidth, maxItemHeight);
            itemSize = MeasureItemsWithPadding(context, panel, availableSize);
            columnWidth = (int)(symbolSize.Width + itemSize.Width);
            columns = MathHelper.Floor((float)available / (float)columnWidth);
            if (columns < 1)
            {
                columns = 1;
            }
            rows = MathHelper.Ceiling((float)count / (float)columns);
            // Columns are rebalanced so rows come out even. For example, 7 items in 5 columns
            // gives 2 rows; ceil(7/2) = 4, so 4 columns lay out 4 + 3 instead of 5 + 2.
            if (rows > 1 && columns > rows)
            {
                int balanced = (int)Math.Ceiling((double)((float)count / (float)rows));
                if (balanced < columns)
                {
                    columns = balanced;
                }
            }
            columnGap = (float)(available - columnWidth * columns) / (float)columns;
            rowGap = (float)(height - itemSize.Height * rows) / rows;
            // Counts how many font lines the tallest cell spans. This decides which minimum row
            // gap applies below.
            lineCount = MathHelper.Ceiling(itemSize.Height / content.GetFontHeight());
        }
        else
        {
            columns = count;
            rows = 1;
            columnGap = (float)(width - outerPadding - rowWidth) / (float)columns;
            rowGap = (float)(height - content.GetFontHeight() * rows) / rows;
            singleRow = true;
        }
        if (columnGap < 0f)
        {
            columnGap = 0f;
        }
        // Rows of one line use the vertical padding as the minimum gap. Multi-line rows use the
        // horizontal padding.
        if (lineCount <= 1)
        {
            if (rowGap < verticalInternalPadding)
            {
                rowGap = verticalInternalPadding;
            }
        }
        else if (rowGap < horizontalInternalPadding)
        {
            rowGap = horizontalInternalPadding;
        }
        float x = content.InnerBounds.X;
        float y = content.InnerBounds.Y;
        x += outerPadding;
        x += columnGap / 2f;
        y += rowGap / 2f;
        // The graphics state is saved before clipping to the inner bounds and restored after the
        // loop, so the clip does not leak to later drawing.
        GraphicsState state = context.Save();
        context.ResetClip();
        context.SetClip(content.InnerBounds);
        StringFormat sf = new StringFormat(StringFormat.GenericTypographic);
        for (int i = 0; i < items.Count; i++)
        {
            Cell5 item = (Cell5)items[i];
            // Stops once an entry would start below the inner bounds. A partly visible last row is
            // cut by the clip.
            if (y > content.InnerBounds.Bottom)
            {
                break;
            }
            RectangleF rect = new RectangleF(x, y, symbolSize.Width, symbolSize.Height);
            DrawSeriesLabel(context, panel, rect, item);
            string source = item.GetText();
            PointF pointF = new PointF(x + symbolSize.Width + textPadding, y);
            if (singleRow)
            {
                context.DrawString(source, item.GetFont(), new SolidBrush(item.GetColor()), pointF.X, pointF.Y, sf);
                // The measuring area is made at least one font line tall, so the label's advance
                // is measured even in a very short panel.
                Size layoutSize = content.InnerBounds.Size;
                if (layoutSize.Height < content.GetFontHeight())
                {
                    layoutSize.Height = MathHelper.Round(content.GetFontHeight() + 1f);
                }
                SizeF measured = TextLayoutHelper.MeasureTextLayout(context, source, item.GetFont(), layoutSize);
                x += symbolSize.Width + measured.Width + 2 * textPadding;
                x += columnGap;
            }
            else
            {
                // In grid mode the text is drawn into a rectangle of the per-cell available size,
                // rounded up, so long labels wrap within their column.
                float layoutWidth = MathHelper.Ceiling(availableSize.Width);
                float layoutHeight = MathHelper.Ceiling(availableSize.Height);
                RectangleF layoutRectangle = new RectangleF(pointF.X, pointF.Y, layoutWidth, layoutHeight);
                context.DrawString(source, item.GetFont(), new SolidBrush(item.GetColor()), layoutRectangle, sf);
                x += columnWidth;
                x += columnGap;
                // Wraps to a new row after every `columns` items and moves down one cell height
                // plus rowGap.
                if ((i + 1) % columns == 0)
                {
                    x = content.InnerBounds.X + outerPadding + columnGap / 2f;
                    y += itemSize.Height;
                    y += rowGap;
                }
            }
        }
        context.Restore(state);
    }

    /// <summary>
    /// Draws the symbol for one cell. A trendline cell gets a horizontal line through the middle. A
    /// series cell gets a circle, a rectangle, or a line with a marker. Any other kind of cell
    /// draws nothing.
    /// </summary>
    internal static void DrawSeriesLabel(RenderContext context, ChartPanel panel, RectangleF bounds, Cell5 cell)
    {
        int maxLineWidth = GetLineWidth(panel);
        if (cell.GetKind() == ElementKind3.Trendline)
        {
            PointF start = new PointF(bounds.X, bounds.Y + bounds.Height / 2f);
            PointF end = new PointF(bounds.Right, bounds.Y + bounds.Height / 2f);
            LineFormat trendLine = (LineFormat)cell.GetTrendline().GetLine().Clone();
            // The trendline is cloned and only its copy's arrows get the capped width from
            // GetLineWidth.
            if (trendLine.Width > maxLineWidth)
            {
                trendLine.Arrows.SetWidth((double)maxLineWidth);
            }
            trendLine.Draw(start, end);
            return;
        }
        if (cell.GetKind() != ElementKind3.Series)
        {
            return;
        }
        Series2 item = cell.GetSeries();
        LineFormat line = (LineFormat)item.GetLine().Clone();
        // The cap is skipped for series drawn with a line symbol.
        if (line.Width > maxLineWidth && !item.UsesLineSymbol())
        {
            line.Arrows.SetWidth((double)maxLineWidth);
        }
        if (item.UsesCircleSymbol())
        {
            float diameter = panel.GetSymbolSize();
            RectangleF circle = new RectangleF(bounds.X, bounds.Y + (bounds.Height - diameter) / 2f, diameter, diameter);
            GraphicsPath graphicsPath = new GraphicsPath();
            graphicsPath.AddEllipse(circle);
            item.GetFill().Fill(graphicsPath);
            line.Draw(graphicsPath);
            return;
        }
        if (!item.UsesLineSymbol())
        {
            float rectWidth = bounds.Width;
            // The rectangle spans the full box width, but its height is the panel symbol size,
            // centred vertically.
            float rectHeight = panel.GetSymbolSize();
            RectangleF rect = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - rectHeight / 2f, rectWidth, rectHeight);
            item.GetFill().Fill(rect);
            line.Draw(rect);
            return;
        }
        if (line.IsShown)
        {
            line.Draw(bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f);
        }
        if (item.GetMarker().GetShape() == MarkerShape.None)
        {
            return;
        }
        float centerX = bounds.X + bounds.Width / 2f;
        float centerY = bounds.Y + bounds.Height / 2f;
        float size;
        // A marker size of zero, or one above Scale.MarkerRatio times the box height, is replaced
        // by that product. The drawn marker never exceeds it.
        if (item.GetMarker().GetSize() == 0)
        {
            size = bounds.Height * Scale.MarkerRatio;
        }
        else if (item.GetMarker().GetSize() <= bounds.Height * Scale.MarkerRatio)
        {
            size = item.GetMarker().GetSize();
        }
        else
        {
            size = bounds.Height * Scale.MarkerRatio;
        }
        item.GetMarker().Draw(centerX, centerY, size);
    }

    /// <summary>
    /// A font height of at most 8 gives width 1. Otherwise the excess of the rounded font size over
    /// 8 grows the width by 2 per step of 5, plus 1 unless the remainder is 1 or 2. For example,
    /// size 12 gives excess 4, ceil(0.8) * 2 = 2 and remainder 4, so 3; size 10 gives excess 2 and
    /// remainder 2, so 2.
    /// </summary>
    private static int GetLineWidth(ChartPanel panel)
    {
        if (panel.GetContent().GetFontHeight() <= 8f)
        {
            return 1;
        }
        int excess = MathHelper.Round(panel.GetContent().GetFont().Size) - 8;
        int width = MathHelper.Ceiling(excess / 5d) * 2;
        int remainder = excess % 5;
        switch (remainder)
        {
            case 1:
            case 2:
                return width;
            default:
                return width + 1;
        }
    }
}
