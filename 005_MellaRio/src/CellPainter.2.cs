/*
 * Computes sizes and positions for a chart legend and draws its entries. Entries are either one
 * per series or item, or one per data point of a single series; per-point entries are labelled
 * with formatted category or value cells, or with 1-based numbers when there are none. The
 * measuring helpers feed CalculateLayoutSize and CalculateChartSize. PlaceLabel and PlaceAxisTitle
 * store those sizes in the legend's Frame and shrink the caller's plot bounds through the ref
 * parameter. The Draw* entry points then read the legend Bounds, arrange entries in columns and
 * rows, and hand each key cell to DrawItemMarker or DrawLabelBox, which use DrawMarker for point
 * shapes. CalculateChartSize also sets the frame's stacked flag as a side effect.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Measures, places and draws chart legend entries.
/// </summary>
internal struct CellPainter
{
    #region Consts
    /// <summary>
    /// Pixel padding used by the per-point layout paths (CalculateLayoutSize, PlaceLabel sizing,
    /// DrawCategoryLabels). The other paths take padding from the frame instead.
    /// </summary>
    internal static int Padding = 4;
    /// <summary>
    /// Fraction of a row or cell height used in three places: key cell width in MeasureCell and
    /// MeasureLegend, default marker size in the marker helpers, and the overflow threshold in
    /// DrawCategoryLabels.
    /// </summary>
    internal static float ScaleFactor = 0.4f;
    internal static float Spacing = 5f;
    #endregion

    #region Helper Methods
    /// <summary>
    /// Measures every series name in the legend font and keeps the largest width and the largest
    /// height separately, so the two may come from different series. An empty series list leaves
    /// the result at (0, 0), which MeasureCell treats as "no names".
    /// </summary>
    private static SizeF MeasureSeriesNames(RenderContext2 context, LayoutFrame frame)
    {
        SeriesCollection seriesList = frame.GetLegend().GetChart().GetSeries();
        SizeF result = new SizeF(0f, 0f);
        for (int i = 0; i < seriesList.Count; i++)
        {
            ChartModel3 series = seriesList.GetAt(i);
            SizeF size = context.MeasureString(series.GetName(), frame.GetLegend().GetFont());
            if (result.Width < size.Width)
                result.Width = size.Width;
            if (result.Height < size.Height)
                result.Height = size.Height;
        }
        return result;
    }

    /// <summary>
    /// Reports whether any legend key will be drawn as a line. This is true when the collection
    /// itself reports line items, or when some series has a visible line format and uses neither a
    /// box key (by kind) nor a fill key. The first matching series ends the scan.
    /// </summary>
    private static bool HasVisibleLines(SeriesCollection seriesList)
    {
        if (seriesList.HasLineItems())
            return true;
        for (int i = 0; i < seriesList.Count; i++)
        {
            ChartModel3 series = seriesList.GetAt(i);
            if (series.GetLineFormat().IsVisible()
                && !UsesBoxKey(series.GetKind())
                && !series.UsesFillKey())
                return true;
        }
        return false;
    }

    /// <summary>
    /// Sizes the key cell placed before each name. Height follows the tallest name, and width is
    /// ScaleFactor of that height, or 1.5 times the height when a line key exists so a segment
    /// fits. For example, a 15-high name gives 6 by 15 without lines and 22.5 by 15 with them.
    /// </summary>
    internal static SizeF MeasureCell(RenderContext2 context, LayoutFrame frame)
    {
        SizeF nameSize = MeasureSeriesNames(context, frame);
        bool hasLines = HasVisibleLines(frame.GetLegend().GetChart().GetSeries());
        // Zero width means there are no series or no name measured any width. The cell then falls
        // back to the frame's key size and row height, or to a fixed 28-wide cell when line keys
        // need room.
        if (nameSize.Width == 0f)
        {
            if (!hasLines)
                return new SizeF((float)frame.GetKeySize(), (float)frame.GetRowHeight());
            return new SizeF(28f, (float)frame.GetRowHeight());
        }
        float width = nameSize.Height * ScaleFactor;
        float height = nameSize.Height;
        if (hasLines)
            width = 3f * height / 2f;
        return new SizeF(width, height);
    }

    /// <summary>
    /// Centres the legend Frame inside the given bounds along one axis. Top and bottom legends move
    /// horizontally; left and right legends move vertically. The frame only moves when the bounds
    /// are larger than it, and integer division drops odd pixels. Example: bounds X 10, width 300,
    /// frame width 200 gives X = 10 + 50 = 60. Other positions leave the frame untouched.
    /// </summary>
    internal static void AlignCellContent(LayoutFrame frame, Rectangle bounds)
    {
        Size size = frame.GetLegend().Frame.Size;
        int height = bounds.Height;
        int width = bounds.Width;
        switch (frame.GetPosition())
        {
            case SeptetResult.Bottom:
            case SeptetResult.Top:
                if (width > size.Width)
                    frame.GetLegend().Frame.X = bounds.X + (width - size.Width) / 2;
                break;
            case SeptetResult.Left:
            case SeptetResult.Right:
                if (height > size.Height)
                    frame.GetLegend().Frame.Y = bounds.Y + (height - size.Height) / 2;
                break;
        }
    }

    /// <summary>
    /// Chooses between a filled square key and a line/marker key. Every kind not listed here
    /// (columns, bars, areas, pies and so on) gets a box. The listed line, scatter, radar and
    /// bubble kinds return false and are drawn as line segments plus optional markers.
    /// </summary>
    private static bool UsesBoxKey(TokenKind kind)
    {
        switch (kind)
        {
            case TokenKind.Line:
            case TokenKind.LineMarkers:
            case TokenKind.LineMarkersStacked:
            case TokenKind.LineMarkersStacked100:
            case TokenKind.LineStacked:
            case TokenKind.ScatterMarkers:
            case TokenKind.ScatterSmoothedLineMarkers:
            case TokenKind.ScatterSmoothedLine:
            case TokenKind.ScatterLineMarkers:
            case TokenKind.ScatterLine:
            case TokenKind.Radar:
            case TokenKind.Bubble:
            case TokenKind.LineStacked100:
                return false;
            default:
                return true;
        }
    }

    /// <summary>
    /// Kinds for which this returns true get a point marker drawn in DrawCellContent and
    /// DrawItemMarker after the line segment. Bubble is listed both here and among the non-box
    /// kinds of UsesBoxKey, so a bubble key is a marker with no box.
    /// </summary>
    internal static bool IsSeparatorToken(TokenKind kind)
    {
        switch (kind)
        {
            case TokenKind.LineMarkers:
            case TokenKind.LineMarkersStacked:
            case TokenKind.LineMarkersStacked100:
            case TokenKind.ScatterMarkers:
            case TokenKind.ScatterLineMarkers:
            case TokenKind.ScatterSmoothedLineMarkers:
            case TokenKind.RadarMarkers:
            case TokenKind.Bubble:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Compares fill, line and marker of every point against the first point and stops at the first
    /// difference. An empty or single-point collection counts as alike, because the loop starts at
    /// index 1.
    /// </summary>
    private static bool AllPointsAlike(DataPointCollection2 points)
    {
        for (int i = 1; i < points.Count; i++)
        {
            if (!points.GetAt(0).GetFill().IsEqual(points.GetAt(i).GetFill()))
                return false;
            if (!points.GetAt(0).GetLine().IsEqual(points.GetAt(i).GetLine()))
                return false;
            if (!points.GetAt(0).GetMarker().IsEqual(points.GetAt(i).GetMarker()))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Turns a category or value cell into legend text using the cell's own number format and the
    /// chart's evaluator.
    /// </summary>
    private static string FormatCategory(ChartModel4 chart, CellValue3 cell, bool is1904)
    {
        string format = cell.GetNumberFormat();
        if (cell.IsDate())
        {
            // Date cells hold a serial number. This converts it to double, then to a DateTime
            // using the workbook's 1900 or 1904 date base, so the same serial maps to different
            // dates depending on is1904.
            double value = Convert.ToDouble(cell.GetValue());
            DateTime date = MathHelper.ToDateTime(value, is1904);
            return NumberFormatter.FormatWithEvaluator(chart.GetEvaluator(), (object)date, format);
        }
        return NumberFormatter.FormatWithEvaluator(chart.GetEvaluator(), cell.GetValue(), format);
    }
    #endregion

    #region Markers
    /// <summary>
    /// Draws a series-level key into the given cell rectangle. Box kinds get a square whose side is
    /// the cell width, centred vertically. Other kinds get a horizontal line through the cell's
    /// middle when the line format is visible, plus a centred marker for kinds that
    /// IsSeparatorToken accepts.
    /// </summary>
    internal static void DrawCellContent(RenderContext2 context, RectangleF bounds, ChartModel3 series)
    {
        TokenKind kind = series.GetKind();
        if (UsesBoxKey(kind))
        {
            float side = bounds.Width;
            // The square uses the cell width for both sides and is centred on the cell's vertical
            // midpoint. For a 6 by 15 cell this gives a 6 by 6 box starting 4.5 below the cell
            // top.
            RectangleF box = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - side / 2f, side, side);
            BrushFactory.FillRectangle(context, box, series.GetFill());
            LineRenderer.DrawRectangle(context, box, series.GetLineFormat());
            return;
        }
        if (series.GetLineFormat().IsVisible())
            LineRenderer.DrawLine(context, bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f, series.GetLineFormat());
        // Line-only kinds stop here, after the line; only marker-bearing kinds continue to the
        // size calculation.
        if (!IsSeparatorToken(kind))
            return;

        float centerX = bounds.X + bounds.Width / 2f;
        float centerY = bounds.Y + bounds.Height / 2f;
        float markerSize;
        // A non-zero border width on the marker means an explicit size. The marker style size is
        // converted to points and compared with ScaleFactor of the cell height. A small enough
        // size keeps the stored width; a larger one is replaced by a scaled value. A zero width
        // falls back to ScaleFactor of the cell height.
        if (series.GetMarker().GetBorderWidth() != 0)
        {
            // Multiplies by 72 and divides by the device DPI to express the style size in points.
            // At 96 DPI a size of 7 becomes 7 * 72 / 96 = 5.25, truncated to 5, which fits a
            // 15-high cell whose limit is 6.
            int pointSize = (int)(series.GetMarkerStyle().GetSize() * 72 / context.GetDpi());
            if (pointSize <= bounds.Height * ScaleFactor)
            {
                markerSize = series.GetMarker().GetBorderWidth();
            }
            else
            {
                // The ratio against the chart's default marker size is capped at 1, so the scaled
                // marker is at most twice ScaleFactor of the cell height. With a 15-high cell and
                // ratio 1 this gives 12 points.
                float ratio = pointSize / series.GetChart().GetDefaults().GetMarkerSize();
                if (ratio > 1f)
                    ratio = 1f;
                markerSize = bounds.Height * ScaleFactor * (1f + ratio);
                // Converts the point size back to device pixels and rounds to the nearest integer.
                // At 96 DPI, 12 points becomes 12 * 96 / 72 + 0.5 = 16.5, truncated to 16.
                markerSize = (int)(markerSize * context.GetDpi() / 72f + 0.5);
            }
        }
        else
        {
            markerSize = bounds.Height * ScaleFactor;
        }
        // Stores the computed size back into the series marker's border width, and DrawMarker then
        // reads it from there. The series therefore keeps the new value after this call, and the
        // next call starts from it in the branch at the check above.
        series.GetMarker().SetBorderWidth((int)markerSize);
        DrawMarker(context, centerX, centerY, series.GetMarker(), (float)series.GetMarker().GetBorderWidth(), true);
    }

    /// <summary>
    /// Picks a marker shape for a series by position. Index -1 means square, and bubble series
    /// always get a circle. Any other non-negative index cycles through nine shapes: index 4 maps
    /// to 6 (Star), and index 9 wraps to 0 and maps to 2 (Diamond).
    /// </summary>
    internal static Alignment3 GetMarkerShape(ChartModel3 series, int index)
    {
        if (index == -1)
            return Alignment3.Square;
        if (series.GetKind() == TokenKind.Bubble)
            return Alignment3.Circle;
        // The modulo keeps a C# sign, so a negative index other than -1 yields a value below 2 and
        // falls through to None.
        index %= 9;
        index += 2;
        switch (index)
        {
            case 2:
                return Alignment3.Diamond;
            case 3:
                return Alignment3.Square;
            case 4:
                return Alignment3.Triangle;
            case 5:
                return Alignment3.X;
            case 6:
                return Alignment3.Star;
            case 7:
                return Alignment3.Circle;
            case 8:
                return Alignment3.Plus;
            case 9:
                return Alignment3.Dot;
            case 10:
                return Alignment3.Dash;
            default:
                return Alignment3.None;
        }
    }

    /// <summary>
    /// Draws one marker shape centred on (x, y). Most shapes shrink size by 1 or 2 before drawing
    /// and fill with the marker's line-metrics colour, then outline with its brush colour. Dot and
    /// Dash are filled bars in the brush colour with no outline. A shape of None draws nothing.
    /// </summary>
    internal static void DrawMarker(RenderContext2 context, float x, float y, CellBorder2 marker, float size, bool adjustSize)
    {
        if (marker.GetShape() == Alignment3.None)
            return;

        float width;
        float height;
        // Three GDI+ objects are created per call and released by the using blocks: a fill brush
        // from the line-metrics colour, and both a pen and a solid brush from the marker brush
        // colour.
        using (Brush fillBrush = new SolidBrush(marker.GetLineMetrics().GetColor()))
        using (Pen pen = new Pen(marker.GetBrush().GetColor()))
        using (Brush solidBrush = new SolidBrush(marker.GetBrush().GetColor()))
        {
            switch (marker.GetShape())
            {
                case Alignment3.Diamond:
                    {
                        // The diamond is inscribed in a size-by-size square around the centre,
                        // after taking one pixel off size so the outline stays within the
                        // requested extent.
                        size--;
                        PointF[] points = new PointF[4];
                        points[0].X = x - size / 2f;
                        points[0].Y = y;
                        points[1].X = x;
                        points[1].Y = y - size / 2f;
                        points[2].X = x + size / 2f;
                        points[2].Y = y;
                        points[3].X = x;
                        points[3].Y = y + size / 2f;
                        context.FillPolygon(fillBrush, points);
                        context.DrawPolygon(pen, points);
                        break;
                    }
                case Alignment3.Square:
                    // Square, Star and Plus shrink by 2 and then move x and y to the top-left
                    // corner, because GDI rectangles are anchored at their corner rather than
                    // their centre.
                    size -= 2f;
                    width = size;
                    height = size;
                    x -= width / 2f;
                    y -= height / 2f;
                    context.FillRectangle(fillBrush, x, y, width, height);
                    context.DrawRectangle(pen, x, y, width, height);
                    break;
                case Alignment3.Triangle:
                    {
                        size--;
                        PointF[] points = new PointF[3];
                        points[0].X = x - size / 2f;
                        points[0].Y = y + size / 2f;
                        points[1].X = x;
                        points[1].Y = y - size / 2f;
                        points[2].X = x + size / 2f;
                        points[2].Y = y + size / 2f;
                        context.FillPolygon(fillBrush, points);
                        context.DrawPolygon(pen, points);
                        break;
                    }
                // X keeps the full size for its filled square and draws both diagonals inset by 2
                // pixels from each corner.
                case Alignment3.X:
                    width = size;
                    height = size;
                    x -= width / 2f;
                    y -= height / 2f;
                    context.FillRectangle(fillBrush, x, y, width, height);
                    context.DrawLine(pen, x + 2f, y + 2f, x + size - 2f, y + size - 2f);
                    context.DrawLine(pen, x + 2f, y + size - 2f, x + size - 2f, y + 2f);
                    break;
                case Alignment3.Star:
                    size -= 2f;
                    width = size;
                    height = size;
                    x -= width / 2f;
                    y -= height / 2f;
                    context.FillRectangle(fillBrush, x, y, width, height);
                    context.DrawLine(pen, x, y, x + width, y + height);
                    context.DrawLine(pen, x, y + height, x + width, y);
                    context.DrawLine(pen, x + width / 2f, y, x + width / 2f, y + height);
                    break;
                case Alignment3.Circle:
                    // When adjustSize is set, circles of size 4 or less shrink by 1 and larger
                    // ones by 2, so small circles lose proportionally less. Without adjustSize
                    // they always shrink by 1.
                    if (!adjustSize)
                        size--;
                    else if (size <= 4f)
                        size--;
                    else
                        size -= 2f;
                    width = size;
                    height = size;
                    x -= width / 2f;
                    y -= height / 2f;
                    context.FillEllipse(fillBrush, x, y, width, height);
                    context.DrawEllipse(pen, x, y, width, height);
                    break;
                case Alignment3.Plus:
                    size -= 2f;
                    width = size;
                    height = size;
                    x -= width / 2f;
                    y -= height / 2f;
                    context.FillRectangle(fillBrush, x, y, width, height);
                    context.DrawLine(pen, x, y + height / 2f, x + width, y + height / 2f);
                    context.DrawLine(pen, x + width / 2f, y, x + width / 2f, y + height);
                    break;
                case Alignment3.Dot:
                    // Dot is a short bar: width is half the rounded-up size plus 1, and height is
                    // a fifth of size rounded down to an even number, with a floor of 2. Size 25
                    // gives width 13 and height 4. Only y is centred, so the bar's left edge sits
                    // at x.
                    width = (int)(Math.Ceiling((double)size) / 2d + 1d);
                    height = (int)(size / 5f) / 2 * 2;
                    if (height < 2f)
                        height = 2f;
                    y -= height / 2f;
                    context.FillRectangle(solidBrush, x, y, width, height);
                    break;
                case Alignment3.Dash:
                    // Dash doubles the Dot width and is centred on x as well as y. Size 10 gives
                    // 12 by 2.
                    width = (int)(Math.Ceiling((double)size) / 2d + 1d);
                    width *= 2f;
                    height = (int)(size / 5f) / 2 * 2;
                    if (height < 2f)
                        height = 2f;
                    x -= width / 2f;
                    y -= height / 2f;
                    context.FillRectangle(solidBrush, x, y, width, height);
                    break;
            }
        }
    }

    /// <summary>
    /// Decides whether the legend can list a single series point by point. It requires exactly one
    /// series whose kind appears in the table below. It then requires either vary-colors to be set,
    /// or at least two points that differ in fill, line or marker.
    /// </summary>
    internal static bool IsEvaluable(ChartModel4 chart)
    {
        if (chart.GetSeries().Count != 1)
            return false;

        ChartModel3 series = chart.GetSeries().GetAt(0);
        TokenKind[] kinds = new TokenKind[]
        {
            TokenKind.ColumnClustered, TokenKind.ColumnStacked100, TokenKind.Column3DClustered, TokenKind.Column3D,
            TokenKind.Column3DStacked, TokenKind.Column3DStacked100, TokenKind.ColumnStacked,
            TokenKind.BarClustered, TokenKind.BarStacked100, TokenKind.Bar3DStacked100, TokenKind.Bar3DClustered, TokenKind.BarStacked,
            TokenKind.Line, TokenKind.LineStacked100, TokenKind.LineMarkersStacked100, TokenKind.Line3D,
            TokenKind.LineStacked, TokenKind.LineMarkersStacked, TokenKind.LineMarkers,
            TokenKind.ScatterMarkers, TokenKind.ScatterSmoothedLineMarkers, TokenKind.ScatterSmoothedLine,
            TokenKind.ScatterLineMarkers, TokenKind.ScatterLine,
            TokenKind.Radar, TokenKind.RadarFilled, TokenKind.RadarMarkers,
            TokenKind.Bubble, TokenKind.Bubble3D,
            TokenKind.CylinderClustered, TokenKind.CylinderStacked100, TokenKind.CylinderBarClustered, TokenKind.CylinderBarStacked100,
            TokenKind.CylinderBarStacked, TokenKind.CylinderClustered3D, TokenKind.CylinderStacked,
            TokenKind.ConeClustered, TokenKind.ConeStacked100, TokenKind.ConeStacked, TokenKind.ConeBarClustered,
            TokenKind.ConeBarStacked100, TokenKind.ConeBarStacked, TokenKind.ConeClustered3D,
            TokenKind.PyramidClustered, TokenKind.PyramidStacked100, TokenKind.PyramidBarClustered, TokenKind.PyramidBarStacked100,
            TokenKind.PyramidBarStacked, TokenKind.PyramidClustered3D, TokenKind.PyramidStacked
        };

        int i = 0;
        for (; i < kinds.Length; i++)
        {
            if (series.GetKind() == kinds[i])
                break;
        }
        // Reaching the end of the table means the series kind is not one of the accepted kinds.
        if (i == kinds.Length)
            return false;

        DataPointCollection2 points = series.GetDataPoints();
        // Vary-colors is tested before the point count, so such a series qualifies even with no
        // data points.
        if (series.IsVaryColors())
            return true;
        if (points.Count <= 0)
            return false;
        // Points that all share the same formatting would give identical keys, so the per-point
        // legend is refused.
        if (AllPointsAlike(points))
            return false;
        return true;
    }

    /// <summary>
    /// Draws the key for data point index of a series. It first applies the series style so
    /// per-point formats are current. A missing point falls back to the series default point. Fill,
    /// line and marker come from that point, while the marker size rules still read the series
    /// marker.
    /// </summary>
    internal static void DrawItemMarker(RenderContext2 context, RectangleF bounds, ChartModel3 series, int index)
    {
        TokenKind kind = series.GetKind();
        series.GetChart().GetSeriesStyle(series.GetIndex()).Apply(series.GetStyleIndex());
        DataPoint3 point = series.GetDataPoints().GetAt(index);
        if (point == null)
            point = series.GetDefaultPoint();

        // Fill-keyed series draw a square of the legend's key size, centred vertically, using a
        // brush sized to that square. The pen and brush are disposed right after use.
        if (series.UsesFillKey())
        {
            float keySize = series.GetChart().GetLegendFrame().GetKeySize();
            RectangleF keyRect = new RectangleF(bounds.X, bounds.Y + (bounds.Height - keySize) / 2f, keySize, keySize);
            using (Brush brush = BrushFactory.CreateBrush(point.GetFill(), keyRect))
            {
                context.FillRectangle(brush, keyRect);
            }
            using (Pen pen = LineRenderer.CreatePen(point.GetLine()))
            {
                context.DrawRectangle(pen, keyRect);
            }
            return;
        }

        if (UsesBoxKey(kind))
        {
            float side = bounds.Width;
            RectangleF box = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - side / 2f, side, side);
            BrushFactory.FillRectangle(context, box, point.GetFill());
            LineRenderer.DrawRectangle(context, box, point.GetLine());
            return;
        }

        // Bubble kinds never get a line segment, even when the series line is visible. Other kinds
        // draw the segment with the point's own line format.
        if (series.GetLineFormat().IsVisible()
            && kind != TokenKind.Bubble
            && kind != TokenKind.Bubble3D)
            LineRenderer.DrawLine(context, bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f, point.GetLine());

        if (!IsSeparatorToken(kind))
            return;

        float centerX = bounds.X + bounds.Width / 2f;
        float centerY = bounds.Y + bounds.Height / 2f;
        float markerSize;
        // Same size rule as DrawCellContent, but the result is passed straight to DrawMarker and
        // nothing is written back into the series marker.
        if (series.GetMarker().GetBorderWidth() != 0)
        {
            int pointSize = (int)(series.GetMarkerStyle().GetSize() * 72 / context.GetDpi());
            if (pointSize <= bounds.Height * ScaleFactor)
            {
                markerSize = series.GetMarker().GetBorderWidth();
            }
            else
            {
                float ratio = pointSize / series.GetChart().GetDefaults().GetMarkerSize();
                if (ratio > 1f)
                    ratio = 1f;
                markerSize = bounds.Height * ScaleFactor * (1f + ratio);
                markerSize = (int)(markerSize * context.GetDpi() / 72f + 0.5);
            }
        }
        else
        {
            markerSize = bounds.Height * ScaleFactor;
        }
        DrawMarker(context, centerX, centerY, point.GetMarker(), markerSize, true);
    }

    /// <summary>
    /// Draws the key for one legend item. Trendline items get a plain horizontal line in the
    /// trendline's format. Series items get a fill square, a bar, or a line with a marker,
    /// depending on the series. Any other item kind draws nothing.
    /// </summary>
    internal static void DrawLabelBox(RenderContext2 context, LayoutFrame frame, RectangleF bounds, LayoutItem item)
    {
        if (item.GetKind() == ImportMode.Trendline)
        {
            PointF start = new PointF(bounds.X, bounds.Y + bounds.Height / 2f);
            PointF end = new PointF(bounds.Right, bounds.Y + bounds.Height / 2f);
            LineRenderer.DrawLine(context, start, end, item.GetTrendline().GetLine());
            return;
        }
        if (item.GetKind() != ImportMode.Series)
            return;

        ChartModel3 series = item.GetSeries();
        if (series.UsesFillKey())
        {
            float keySize = frame.GetKeySize();
            RectangleF keyRect = new RectangleF(bounds.X, bounds.Y + (bounds.Height - keySize) / 2f, keySize, keySize);
            using (Brush brush = BrushFactory.CreateBrush(series.GetFill(), keyRect))
            {
                context.FillRectangle(brush, keyRect);
            }
            using (Pen pen = LineRenderer.CreatePen(series.GetLineFormat()))
            {
                context.DrawRectangle(pen, keyRect);
            }
            return;
        }

        // Series that show no line get a bar spanning the full cell width with the frame's key
        // size as height, centred vertically.
        if (!series.ShowsLine())
        {
            float boxWidth = bounds.Width;
            float boxHeight = frame.GetKeySize();
            RectangleF box = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - boxHeight / 2f, boxWidth, boxHeight);
            BrushFactory.FillRectangle(context, box, series.GetFill());
            LineRenderer.DrawRectangle(context, box, series.GetLineFormat());
            return;
        }

        if (series.GetLineFormat().IsVisible())
            LineRenderer.DrawLine(context, bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f, series.GetLineFormat());

        // After the optional line, a series whose marker shape is None stops here; otherwise the
        // marker is sized by the same rules as the per-point keys.
        if (series.GetMarker().GetShape() == Alignment3.None)
            return;

        float centerX = bounds.X + bounds.Width / 2f;
        float centerY = bounds.Y + bounds.Height / 2f;
        float markerSize;
        if (series.GetMarker().GetBorderWidth() != 0)
        {
            int pointSize = (int)(series.GetMarkerStyle().GetSize() * 72 / context.GetDpi());
            if (pointSize <= bounds.Height * ScaleFactor)
            {
                markerSize = series.GetMarker().GetBorderWidth();
            }
            else
            {
                float ratio = pointSize / series.GetChart().GetDefaults().GetMarkerSize();
                if (ratio > 1f)
                    ratio = 1f;
                markerSize = bounds.Height * ScaleFactor * (1f + ratio);
                markerSize = (int)(markerSize * context.GetDpi() / 72f + 0.5);
            }
        }
        else
        {
            markerSize = bounds.Height * ScaleFactor;
        }
        DrawMarker(context, centerX, centerY, series.GetMarker(), markerSize, true);
    }
    #endregion

    #region Measuring
    /// <summary>
    /// Finds the largest label box among a series' data points. Text is laid out centred within the
    /// given area and measured as an aligned block. Labels come from value cells or category cells
    /// depending on the plot-by setting, or from numbers 1 to N when that list is empty. Width and
    /// height are maxima taken independently.
    /// </summary>
    internal static SizeF MeasureLabelBlock(RenderContext2 context, LayoutFrame frame, ChartModel3 series, SizeF area)
    {
        DataPointCollection2 points = series.GetDataPoints();
        SizeF result = new SizeF(0f, 0f);
        ChartModel4 chart = frame.GetLegend().GetChart();
        ArrayList categories;
        if (series.GetPlotBy() != LegendPosition.Category)
            categories = chart.GetSeries().GetValues();
        else
            categories = chart.GetSeries().GetCategories();

        if (categories.Count > 0)
        {
            for (int i = 0; i < points.Count; i++)
            {
                SizeF size;
                // When there are fewer label cells than points, each point is measured as an empty
                // label instead of indexing past the list; otherwise point i uses cell i.
                if (categories.Count < points.Count)
                {
                    size = context.MeasureString("", frame.GetLegend().GetFont());
                }
                else
                {
                    CellValue3 cell = (CellValue3)categories[i];
                    string text = FormatCategory(chart, cell, chart.IsDate1904());
                    size = PathConverter.SizeToSizeF(TextMeasurer.MeasureAligned(context, text, 0, frame.GetLegend().GetFont(), area, TextAlignment.Center, TextAlignment.Center));
                }
                if (result.Width < size.Width)
                    result.Width = size.Width;
                if (result.Height < size.Height)
                    result.Height = size.Height;
            }
        }
        else
        {
            // Without label cells the labels are the point numbers, so for 12 points the widest
            // label is typically "10" to "12".
            for (int number = 1; number <= points.Count; number++)
            {
                SizeF size = PathConverter.SizeToSizeF(TextMeasurer.MeasureAligned(context, number.ToString(), 0, frame.GetLegend().GetFont(), area, TextAlignment.Center, TextAlignment.Center));
                if (result.Width < size.Width)
                    result.Width = size.Width;
                if (result.Height < size.Height)
                    result.Height = size.Height;
            }
        }

        // A zero width, for example from a series with no points, is replaced by a zero-wide block
        // of one row height, so row-based layout still gets a usable height.
        if (result.Width != 0f)
            return result;
        return new SizeF(0f, (float)frame.GetRowHeight());
    }

    /// <summary>
    /// Measures all labels as if laid out on one row: widths are summed and the tallest height is
    /// kept. Unlike MeasureLabelBlock, it iterates the label cells, not the points, when cells
    /// exist, and it measures plain strings without an area. Callers compare the sum with the
    /// available width to decide on a single row.
    /// </summary>
    internal static SizeF MeasureItemLabels(RenderContext2 context, LayoutFrame frame, ChartModel3 series)
    {
        ChartModel4 chart = frame.GetLegend().GetChart();
        DataPointCollection2 points = series.GetDataPoints();
        SizeF result = new SizeF(0f, 0f);
        ArrayList categories;
        if (series.GetPlotBy() != LegendPosition.Category)
            categories = chart.GetSeries().GetValues();
        else
            categories = chart.GetSeries().GetCategories();

        if (categories.Count > 0)
        {
            for (int i = 0; i < categories.Count; i++)
            {
                SizeF size;
                if (categories.Count < points.Count)
                {
                    size = context.MeasureString("", frame.GetLegend().GetFont());
                }
                else
                {
                    CellValue3 cell = (CellValue3)categories[i];
                    string text = FormatCategory(chart, cell, chart.IsDate1904());
                    size = context.MeasureString(text, frame.GetLegend().GetFont());
                }
                result.Width += size.Width;
                if (result.Height < size.Height)
                    result.Height = size.Height;
            }
        }
        else
        {
            for (int number = 1; number <= points.Count; number++)
            {
                SizeF size = context.MeasureString(number.ToString(), frame.GetLegend().GetFont());
                result.Width += size.Width;
                if (result.Height < size.Height)
                    result.Height = size.Height;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns a key cell sized from the label block height only: width is ScaleFactor of it and
    /// height equals it. The block is measured within the full chart width and one third of the
    /// chart height.
    /// </summary>
    internal static SizeF MeasureLegend(RenderContext2 context, LayoutFrame frame, ChartModel3 series)
    {
        SizeF size = MeasureLabelBlock(context, frame, series, new SizeF((float)frame.GetChart().GetWidth(), frame.GetChart().GetHeight() / 3f));
        float width = size.Height * ScaleFactor;
        float height = size.Height;
        return new SizeF(width, height);
    }

    /// <summary>
    /// Largest wrapped label within area, chosen the same way as in MeasureLabelBlock but measured
    /// with wrapping instead of centred alignment. DrawAxisLabels uses it as the per-column text
    /// size when entries do not fit on one row.
    /// </summary>
    internal static SizeF MeasureTextBlock(RenderContext2 context, LayoutFrame frame, ChartModel3 series, SizeF area)
    {
        DataPointCollection2 points = series.GetDataPoints();
        SizeF result = new SizeF(0f, 0f);
        ChartModel4 chart = frame.GetLegend().GetChart();
        ArrayList categories;
        if (series.GetPlotBy() != LegendPosition.Category)
            categories = chart.GetSeries().GetValues();
        else
            categories = chart.GetSeries().GetCategories();

        if (categories.Count > 0)
        {
            for (int i = 0; i < points.Count; i++)
            {
                string text;
                if (categories.Count < points.Count)
                {
                    text = "";
                }
                else
                {
                    CellValue3 cell = (CellValue3)categories[i];
                    text = FormatCategory(chart, cell, chart.IsDate1904());
                }
                SizeF size = TextMeasurer.MeasureWrapped(context, text, frame.GetLegend().GetFont(), area);
                if (size.Width > result.Width)
                    result.Width = size.Width;
                if (size.Height > result.Height)
                    result.Height = size.Height;
            }
        }
        else
        {
            for (int number = 1; number <= points.Count; number++)
            {
                string text = number.ToString();
                SizeF size = TextMeasurer.MeasureWrapped(context, text, frame.GetLegend().GetFont(), area);
                if (size.Width > result.Width)
                    result.Width = size.Width;
                if (size.Height > result.Height)
                    result.Height = size.Height;
            }
        }
        return result;
    }

    /// <summary>
    /// Single-row total for per-point labels. Each label is measured wrapped inside the legend
    /// bounds, and twice the frame spacing is added before summing. For example, three labels 20,
    /// 30 and 25 wide with spacing 3 sum to 93.
    /// </summary>
    internal static SizeF MeasureSeriesLabels(RenderContext2 context, LayoutFrame frame, ChartModel3 series)
    {
        int spacing = frame.GetSpacing();
        ChartModel4 chart = frame.GetLegend().GetChart();
        DataPointCollection2 points = series.GetDataPoints();
        SizeF result = new SizeF(0f, 0f);
        ArrayList categories;
        if (series.GetPlotBy() != LegendPosition.Category)
            categories = chart.GetSeries().GetValues();
        else
            categories = chart.GetSeries().GetCategories();

        if (categories.Count > 0)
        {
            for (int i = 0; i < categories.Count; i++)
            {
                string text;
                if (categories.Count < points.Count)
                {
                    text = "";
                }
                else
                {
                    CellValue3 cell = (CellValue3)categories[i];
                    text = FormatCategory(chart, cell, chart.IsDate1904());
                }
                SizeF size = TextMeasurer.MeasureWrapped(context, text, frame.GetLegend().GetFont(), frame.GetLegend().Bounds.Size);
                size.Width += 2 * spacing;
                result.Width += size.Width;
                if (result.Height < size.Height)
                    result.Height = size.Height;
            }
        }
        else
        {
            for (int number = 1; number <= points.Count; number++)
            {
                string text = number.ToString();
                SizeF size = TextMeasurer.MeasureWrapped(context, text, frame.GetLegend().GetFont(), frame.GetLegend().Bounds.Size);
                size.Width += 2 * spacing;
                result.Width += size.Width;
                if (result.Height < size.Height)
                    result.Height = size.Height;
            }
        }
        return result;
    }

    /// <summary>
    /// Per-point key cell for DrawAxisLabels: one pixel narrower than the frame's key size, and one
    /// row high.
    /// </summary>
    internal static SizeF GetDefaultCellSize(LayoutFrame frame)
    {
        return new SizeF((float)(frame.GetKeySize() - 1), (float)frame.GetRowHeight());
    }

    /// <summary>
    /// Key cell for item legends: a custom size from the frame when its items request one,
    /// otherwise the key size wide by one legend line high.
    /// </summary>
    internal static SizeF GetAreaSize(RenderContext2 context, LayoutFrame frame)
    {
        if (frame.GetItems().HasCustomSize())
            return frame.GetCustomCellSize();
        return new SizeF((float)frame.GetKeySize(), frame.GetLegend().GetLineHeight());
    }

    /// <summary>
    /// Single-row width of all non-deleted items: each wrapped width plus twice the spacing,
    /// summed, with the tallest height kept. Deleted items add nothing.
    /// </summary>
    internal static SizeF MeasureStackedText(RenderContext2 context, LayoutFrame frame, SizeF area)
    {
        ItemList3 items = frame.GetItems();
        SizeF result = new SizeF(0f, 0f);
        int spacing = frame.GetSpacing();
        for (int i = 0; i < items.Count; i++)
        {
            string text = items.GetAt(i).GetText();
            if (items.GetAt(i).IsDeleted())
                continue;
            SizeF size = TextMeasurer.MeasureWrapped(context, text, frame.GetLegend().GetFont(), area);
            size.Width += 2 * spacing;
            result.Width += size.Width;
            if (result.Height < size.Height)
                result.Height = size.Height;
        }
        return result;
    }

    /// <summary>
    /// Widest non-deleted item including twice the spacing, plus the tallest height. Used as the
    /// uniform column width in multi-row item layouts.
    /// </summary>
    internal static SizeF MeasureTextWidth(RenderContext2 context, LayoutFrame frame, SizeF area)
    {
        ItemList3 items = frame.GetItems();
        SizeF result = new SizeF(0f, 0f);
        int spacing = frame.GetSpacing();
        for (int i = 0; i < items.Count; i++)
        {
            LayoutItem item = items.GetAt(i);
            if (item.IsDeleted())
                continue;
            SizeF size = TextMeasurer.MeasureWrapped(context, item.GetText(), frame.GetLegend().GetFont(), area);
            size.Width += 2 * spacing;
            if (result.Width < size.Width)
                result.Width = size.Width;
            if (result.Height < size.Height)
                result.Height = size.Height;
        }
        return result;
    }
    #endregion

    #region Layout
    /// <summary>
    /// Computes the legend size for a per-point legend of one series. A legend not in auto layout
    /// keeps its stored size. Otherwise horizontal placements try a single row, then a grid capped
    /// to half the plot height. Vertical placements stack one entry per row, capped to a third of
    /// the chart width and the plot height.
    /// </summary>
    internal static Size CalculateLayoutSize(RenderContext2 context, LayoutFrame frame, ChartModel3 series)
    {
        if (!frame.GetLegend().IsAutoLayout())
            return frame.GetLegend().GetSize();

        int entryCount = frame.GetEntryCount(series);
        ChartModel4 chart = frame.GetChart();
        int width;
        int height;
        // Top and bottom are horizontal; a custom position counts as horizontal unless the frame
        // asks for a vertical layout. Left, right and corner fall through to the vertical branch.
        bool horizontal = frame.GetPosition() == SeptetResult.Top
            || frame.GetPosition() == SeptetResult.Bottom
            || (frame.GetPosition() == SeptetResult.Custom && !frame.IsVerticalLayout());

        if (horizontal)
        {
            // Labels may use the chart width minus two margins and half the plot height minus one
            // margin.
            SizeF area = new SizeF((float)(chart.GetWidth() - 2 * AxisTickCalculator.DefaultWidth), (float)(chart.GetPlotArea().GetHeight() / 2 - AxisTickCalculator.DefaultWidth));
            SizeF cellSize = MeasureCell(context, frame);
            SizeF labelSize = MeasureLabelBlock(context, frame, series, area);
            // One grid column holds a key cell plus the widest label, plus 1 pixel for truncation.
            // Zero columns is raised to 1, so an entry wider than the space still gets its own
            // column.
            int itemWidth = (int)(cellSize.Width + labelSize.Width) + 1;
            int availableWidth = chart.GetPlotArea().GetWidth() - 2 * AxisTickCalculator.DefaultWidth - Padding;
            int columns = availableWidth / itemWidth;
            if (columns == 0)
                columns = 1;

            SizeF itemLabels = MeasureItemLabels(context, frame, series);
            // Width needed to place every entry on one row; the grid is only used when this
            // exceeds the available width.
            int totalWidth = (int)(cellSize.Width * entryCount + itemLabels.Width) + 1;
            if (totalWidth > availableWidth)
            {
                width = Padding + columns * itemWidth;
                height = MathHelper.CeilToInt((float)entryCount / (float)columns) * (int)itemLabels.Height + 2 * Padding;
                int maxHeight = chart.GetPlotArea().GetHeight() / 2 - AxisTickCalculator.DefaultWidth;
                // When the grid is too tall, rows are added one at a time until the height passes
                // the limit. With 4 columns, rows 15 high, padding 4 and a limit of 40, the totals
                // run 8, 23, 38, and the loop then stops because count 12 exceeds 10 entries. This
                // leaves 38.
                if (height > maxHeight)
                {
                    int total = 0;
                    int count = 0;
                    while (total <= maxHeight && count <= entryCount)
                    {
                        total = MathHelper.CeilToInt((float)count / (float)columns) * (int)itemLabels.Height + 2 * Padding;
                        count += columns;
                    }
                    // If the loop ran past all entries the last total is used. If it overshot the
                    // limit, the last row is removed. If total equals the limit exactly, it is
                    // kept.
                    if (count >= entryCount)
                        height = total;
                    else if (total != maxHeight)
                    {
                        if (total > maxHeight)
                            height = total - (int)itemLabels.Height;
                    }
                    else
                        height = total;
                }
            }
            else
            {
                width = Padding + totalWidth;
                height = (int)itemLabels.Height + 2 * Padding;
            }

            // Whatever the branch, the final height never exceeds the plot height minus two
            // margins.
            int heightLimit = chart.GetPlotArea().GetHeight() - 2 * AxisTickCalculator.DefaultWidth;
            if (height > heightLimit)
                height = heightLimit;
            return new Size(width, height);
        }

        // Vertical legends stack entries one per row, so the width is padding on both sides plus
        // one cell and the widest label, plus 1.
        int maxPlotHeight = chart.GetPlotArea().GetHeight() - 2 * AxisTickCalculator.DefaultWidth;
        int maxWidth = chart.GetWidth() / 3;
        SizeF labelArea = new SizeF((float)maxWidth, (float)maxPlotHeight);
        SizeF cell = MeasureCell(context, frame);
        SizeF label = MeasureLabelBlock(context, frame, series, labelArea);
        width = (int)(2 * Padding + cell.Width + label.Width) + 1;
        // Equals entryCount rows plus the padding: 5 entries 15 high give 5 * 15 + 8 = 83, before
        // the cap.
        height = (int)(label.Height + 2 * Padding + (entryCount - 1) * label.Height);
        if (width > maxWidth)
            width = maxWidth;
        if (height > maxPlotHeight)
            height = maxPlotHeight;
        return new Size(width, height);
    }

    /// <summary>
    /// Places a per-point legend. It sizes it with CalculateLayoutSize, sets the legend Frame's
    /// position and size, and shrinks the caller's plot bounds so the plot leaves room for the
    /// legend plus a gap. It returns the frame's top-left corner.
    /// </summary>
    internal static Point PlaceLabel(RenderContext2 context, LayoutFrame frame, ChartModel3 series, ref Rectangle bounds)
    {
        float x = 0f;
        float y = 0f;
        Size size = CalculateLayoutSize(context, frame, series);
        int chartHeight = frame.GetChart().GetHeight();
        int chartWidth = frame.GetChart().GetWidth();
        int margin = AxisTickCalculator.DefaultWidth;
        int gap = AxisTickCalculator.DefaultHeight;
        frame.GetLegend().Frame.Size = size;

        switch (frame.GetPosition())
        {
            case SeptetResult.Bottom:
                x = (chartWidth - size.Width) / 2;
                y = chartHeight - margin - size.Height;
                bounds.Height -= size.Height + gap;
                break;
            // The corner position sits at the right edge, below a visible title or at the top
            // margin. The plot always loses width, and loses height only while the legend is less
            // than half as tall as the bounds.
            case SeptetResult.Corner:
                x = chartWidth - margin - size.Width;
                if (frame.GetChart().GetTitle().IsVisible())
                    y = margin + frame.GetChart().GetTitle().GetLayout().Frame.Height + gap;
                else
                    y = margin;
                bounds.Width -= size.Width + gap;
                if (size.Height * 2 < bounds.Height)
                    bounds.Height -= size.Height + gap;
                break;
            case SeptetResult.Left:
                x = margin;
                y = (chartHeight - size.Height) / 2;
                bounds.X += size.Width + gap;
                bounds.Width -= size.Width + gap;
                break;
            // A custom position scales the stored left and top by the chart width and height over
            // 4000 and leaves the plot bounds unchanged.
            case SeptetResult.Custom:
                x = frame.GetLegend().GetLeft() * frame.GetChart().GetWidth() / 4000;
                y = frame.GetLegend().GetTop() * frame.GetChart().GetHeight() / 4000;
                break;
            case SeptetResult.Right:
                x = chartWidth - margin - size.Width;
                y = (chartHeight - size.Height) / 2;
                bounds.Width -= size.Width + gap;
                break;
            case SeptetResult.Top:
                x = (chartWidth - size.Width) / 2;
                // The top placement puts the legend below the title frame's height whether or not
                // the title is visible, then moves the plot down by the legend height plus gap.
                y = margin + frame.GetChart().GetTitle().GetLayout().Frame.Height + gap;
                bounds.Y += size.Height + gap;
                bounds.Height -= size.Height + gap;
                break;
        }

        // The coordinates are truncated to whole pixels. The size is stored again after the
        // switch; it had already been stored before the switch.
        frame.GetLegend().Frame.X = (int)x;
        frame.GetLegend().Frame.Y = (int)y;
        frame.GetLegend().Frame.Size = size;
        return new Point(frame.GetLegend().Frame.X, frame.GetLegend().Frame.Y);
    }

    /// <summary>
    /// Same placement as PlaceLabel, but for item legends sized by CalculateChartSize. Custom
    /// positions use the stored X and Y directly. In the corner case the plot is also moved down,
    /// not only shortened, when it is more than twice the legend height.
    /// </summary>
    internal static Point PlaceAxisTitle(RenderContext2 context, LayoutFrame frame, ref Rectangle bounds)
    {
        float x = 0f;
        float y = 0f;
        Size size = CalculateChartSize(context, frame);
        int chartHeight = frame.GetLegend().GetChart().GetHeight();
        int chartWidth = frame.GetLegend().GetChart().GetWidth();
        int margin = AxisTickCalculator.DefaultWidth;
        int gap = AxisTickCalculator.DefaultHeight;

        switch (frame.GetPosition())
        {
            case SeptetResult.Bottom:
                x = (chartWidth - size.Width) / 2;
                y = chartHeight - margin - size.Height;
                bounds.Height -= size.Height + gap;
                break;
            case SeptetResult.Corner:
                x = chartWidth - margin - size.Width;
                if (frame.GetLegend().GetChart().GetTitle().IsVisible())
                    y = margin + frame.GetLegend().GetChart().GetTitle().GetLayout().Frame.Height + gap;
                else
                    y = margin;
                bounds.Width -= size.Width + gap;
                if (bounds.Height > size.Height * 2)
                {
                    bounds.Y += size.Height + gap;
                    bounds.Height -= size.Height + gap;
                }
                break;
            case SeptetResult.Left:
                x = margin;
                y = (chartHeight - size.Height) / 2;
                bounds.X += size.Width + gap;
                bounds.Width -= size.Width + gap;
                break;
            case SeptetResult.Custom:
                x = frame.GetLegend().GetX();
                y = frame.GetLegend().GetY();
                break;
            case SeptetResult.Right:
                x = chartWidth - margin - size.Width;
                y = (chartHeight - size.Height) / 2;
                bounds.Width -= size.Width + gap;
                break;
            case SeptetResult.Top:
                x = (chartWidth - size.Width) / 2;
                y = margin + frame.GetLegend().GetChart().GetTitle().GetLayout().Frame.Height + gap;
                bounds.Y += size.Height + gap;
                bounds.Height -= size.Height + gap;
                break;
        }

        frame.GetLegend().Frame.X = (int)x;
        frame.GetLegend().Frame.Y = (int)y;
        frame.GetLegend().Frame.Size = size;
        return new Point(frame.GetLegend().Frame.X, frame.GetLegend().Frame.Y);
    }

    /// <summary>
    /// Computes the size of an item legend and sets the frame's stacked flag. A legend not in auto
    /// layout keeps its stored size and is stacked when fewer than two items fit across it. Auto
    /// legends are sized like CalculateLayoutSize, but with frame padding, spacing and non-deleted
    /// item text.
    /// </summary>
    internal static Size CalculateChartSize(RenderContext2 context, LayoutFrame frame)
    {
        SizeF cellSize = GetAreaSize(context, frame);
        ChartModel4 chart = frame.GetLegend().GetChart();
        if (!frame.GetLegend().IsAutoLayout())
        {
            Size size = frame.GetLegend().GetSize();
            SizeF textSize = MeasureTextWidth(context, frame, new SizeF((float)chart.GetWidth(), (float)chart.GetHeight()));
            int itemWidth = MathHelper.CeilToInt(cellSize.Width + textSize.Width);
            // itemWidth is the key cell plus the widest item text. A 150-wide legend with 80-wide
            // items fits one item, so it is marked stacked.
            if (MathHelper.FloorToInt(size.Width / itemWidth) < 2)
                frame.SetStacked(true);
            else
                frame.SetStacked(false);
            return size;
        }

        int padding = frame.GetPadding();
        int spacing = frame.GetSpacing();
        int itemCount = frame.GetItems().GetVisibleCount();
        int width;
        int height;
        bool horizontal = frame.GetPosition() == SeptetResult.Top
            || frame.GetPosition() == SeptetResult.Bottom
            || (frame.GetPosition() == SeptetResult.Custom && !frame.IsVerticalLayout());

        if (horizontal)
        {
            SizeF area = new SizeF((float)(chart.GetWidth() - 2 * AxisTickCalculator.DefaultWidth), (float)(chart.GetPlotArea().GetHeight() / 2 - AxisTickCalculator.DefaultWidth));
            SizeF textSize = MeasureTextWidth(context, frame, area);
            int itemWidth = MathHelper.CeilToInt(cellSize.Width + textSize.Width);
            int availableWidth = MathHelper.RoundToInt(area.Width) - padding;
            int columns = availableWidth / itemWidth;
            if (columns == 0)
                columns = 1;

            SizeF stackedSize = MeasureStackedText(context, frame, area);
            int totalWidth = MathHelper.CeilToInt(cellSize.Width * itemCount + stackedSize.Width);
            if (totalWidth > availableWidth)
            {
                // In the grid case the stacked flag is cleared only when more than one column
                // fits. With a single column the flag keeps whatever value it had.
                if (columns > 1)
                    frame.SetStacked(false);
                width = padding + columns * itemWidth + spacing;
                // Each grid row is the rounded-up text height plus spacing, and padding is added
                // top and bottom. For example, 7 items in 3 columns with text 14 high, spacing 2
                // and padding 5 give 3 * 16 + 10 = 58.
                height = MathHelper.CeilToInt((float)itemCount / (float)columns) * (MathHelper.CeilToInt(textSize.Height) + spacing) + 2 * padding;
                int maxHeight = chart.GetPlotArea().GetHeight() / 2 - AxisTickCalculator.DefaultWidth;
                if (height > maxHeight)
                {
                    int total = 0;
                    int count = 0;
                    while (total <= maxHeight && count <= itemCount)
                    {
                        total = MathHelper.CeilToInt((float)count / (float)columns) * (MathHelper.CeilToInt(textSize.Height) + spacing) + 2 * padding;
                        count += columns;
                    }
                    if (count >= itemCount)
                        height = total;
                    else if (total != maxHeight)
                    {
                        if (total > maxHeight)
                            height = total - (MathHelper.CeilToInt(textSize.Height) + spacing);
                    }
                    else
                        height = total;
                }
            }
            else
            {
                frame.SetStacked(false);
                width = padding + totalWidth + spacing;
                height = MathHelper.CeilToInt(stackedSize.Height + 2 * padding);
            }

            int heightLimit = chart.GetPlotArea().GetHeight() - 2 * AxisTickCalculator.DefaultWidth;
            if (height > heightLimit)
                height = heightLimit;
            return new Size(width, height);
        }

        // Vertical item legends are always stacked, one item per row.
        frame.SetStacked(true);
        int maxPlotHeight = chart.GetPlotArea().GetHeight() - 2 * AxisTickCalculator.DefaultWidth;
        int maxWidth = chart.GetWidth() / 3;
        SizeF textArea = new SizeF((float)maxWidth, (float)maxPlotHeight);
        SizeF measured = MeasureTextWidth(context, frame, textArea);
        width = MathHelper.CeilToInt(padding + cellSize.Width + measured.Width);
        // Each row takes the text height plus spacing, with padding added twice. For example, 4
        // items 14 high with spacing 2 and padding 5 give 74.
        height = MathHelper.CeilToInt(2 * padding + itemCount * (measured.Height + spacing));
        if (width > maxWidth)
            width = maxWidth;
        if (height > maxPlotHeight)
            height = maxPlotHeight;
        return new Size(width, height);
    }
    #endregion

    #region Drawing
    /// <summary>
    /// Draws a per-point legend for one series inside the legend Bounds. It draws the background,
    /// lays out a grid from MeasureCell and MeasureLabelBlock, then draws a key and a label for
    /// each visible point. Clipping to the bounds is set for the loop and the previous graphics
    /// state is restored afterwards.
    /// </summary>
    internal static void DrawCategoryLabels(RenderContext2 context, LayoutFrame frame, ChartModel3 series)
    {
        if (!frame.GetLegend().IsAutoLayout())
        {
            DrawAxisLabels(context, frame, series);
            return;
        }

        // The layout, the series data and the series group are refreshed before any measuring, so
        // sizes reflect current data.
        frame.GetLegend().PrepareLayout();
        int entryCount = frame.GetEntryCount(series);
        ChartModel4 chart = frame.GetLegend().GetChart();
        chart.UpdateSeries();
        DataPointCollection2 points = series.GetDataPoints();
        chart.GetSeriesGroup().Update();
        BorderPainter.DrawBackground(context, frame.GetLegend());
        float maxLabelHeight = chart.GetHeight() / 3f;
        SizeF cellSize = MeasureCell(context, frame);
        int labelWidth = frame.GetLegend().Bounds.Width - Padding - (int)cellSize.Width;
        SizeF labelArea = new SizeF((float)labelWidth, maxLabelHeight);
        SizeF labelSize = MeasureLabelBlock(context, frame, series, labelArea);
        int itemWidth = (int)(cellSize.Width + labelSize.Width);
        int areaWidth = frame.GetLegend().Bounds.Width;
        int areaHeight = frame.GetLegend().Bounds.Height;
        // Columns are how many key-plus-label items fit in the legend width minus padding, at
        // least 1. Rows follow from the entry count, so 10 entries in 3 columns need 4 rows.
        int columns = MathHelper.FloorToInt((float)(areaWidth - Padding) / (float)itemWidth);
        if (columns < 1)
            columns = 1;

        int rows = MathHelper.CeilToInt((float)entryCount / (float)columns);
        // Leftover width is split evenly between columns with integer division: 300 - 4 - 90 * 3 =
        // 26 gives a gap of 8. Negative leftovers become 0.
        float columnGap = (areaWidth - Padding - itemWidth * columns) / columns;
        if (columnGap < 0f)
            columnGap = 0f;
        float rowGap = (int)((areaHeight - 2 * Padding - labelSize.Height * rows) / rows);
        if (rowGap < 0f)
            rowGap = 0f;

        SizeF itemLabels = MeasureItemLabels(context, frame, series);
        int totalWidth = (int)(cellSize.Width * entryCount + itemLabels.Width);
        // When all entries fit on one row, the grid becomes a single row and the spare width is
        // spread as a gap after each entry instead.
        if (totalWidth <= areaWidth - Padding)
        {
            columns = 1;
            rows = 1;
            columnGap = (areaWidth - Padding - totalWidth) / entryCount;
            rowGap = (int)((areaHeight - labelSize.Height * rows) / rows);
        }

        float x = frame.GetLegend().Bounds.X + Padding;
        float y = frame.GetLegend().Bounds.Y;
        x += (float)columnGap / 2f;
        y += (float)rowGap / 2f;
        // Saves the graphics state before replacing the clip with the legend bounds, so the
        // caller's clip returns at Restore.
        GraphicsState state = context.Save();
        context.ResetClip();
        context.SetClip(frame.GetLegend().Bounds);
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        float textOffset = Padding;
        SizeF sampleSize = context.MeasureString("", frame.GetLegend().GetFont(), int.MaxValue, format);
        float textHeight = sampleSize.Height;

        ArrayList categories;
        if (series.GetPlotBy() != LegendPosition.Category)
            categories = chart.GetSeries().GetValues();
        else
            categories = chart.GetSeries().GetCategories();

        // Point numbers are 1-based here, so index - 1 is used for point lookups, visibility and
        // label cells. Hidden entries are skipped but still count toward the modulo that starts a
        // new row.
        for (int index = 1; index <= points.Count; index++)
        {
            if (frame.IsEntryHidden(index - 1))
                continue;
            // Drawing stops once less than 40% of a cell would fit above the legend bottom: a
            // 15-high cell is drawn only if y + 9 is at or above the bottom edge.
            if (y + cellSize.Height * (1f - ScaleFactor) > frame.GetLegend().Bounds.Y + frame.GetLegend().Bounds.Height)
                break;

            RectangleF cellRect = new RectangleF(x, y, cellSize.Width, cellSize.Height);
            DrawItemMarker(context, cellRect, series, index - 1);
            string text = index.ToString();
            // A point with a matching label cell shows the formatted cell. A point beyond the end
            // of a non-empty label list shows an empty label. With no labels at all, the point
            // number is kept.
            if (index - 1 < categories.Count)
                text = FormatCategory(chart, (CellValue3)categories[index - 1], chart.IsDate1904());
            else if (categories.Count != 0)
                text = "";

            float columnWidth = (areaWidth - Padding) / columns;
            float rowHeight = labelSize.Height;
            // The last row's label height is reduced by however far the cell would extend past the
            // legend bottom.
            if (y + cellSize.Height > frame.GetLegend().Bounds.Y + frame.GetLegend().Bounds.Height)
                rowHeight -= y + cellSize.Height - (frame.GetLegend().Bounds.Y + frame.GetLegend().Bounds.Height);

            RectangleF labelRect = new RectangleF(x + cellSize.Width, y, columnWidth, rowHeight);
            SizeF textSize = context.MeasureString(text, frame.GetLegend().GetFont(), new SizeF((float)labelWidth, maxLabelHeight));
            // The text box is measured within the column width minus an offset on both sides,
            // using the typographic format. It is centred vertically on the key cell's middle
            // using the font line height measured once before the loop.
            SizeF fittedSize = context.MeasureString(text, frame.GetLegend().GetFont(), new SizeF(columnWidth - textOffset * 2f, maxLabelHeight), format);
            float middle = labelRect.Y + cellSize.Height / 2f;
            RectangleF textRect = new RectangleF(labelRect.X + textOffset, middle - textHeight / 2f - 0.5f, fittedSize.Width, fittedSize.Height);
            textRect.Height += 1f;
            context.DrawString(text, frame.GetLegend().GetFont(), (Brush)new SolidBrush(frame.GetLegend().GetTextColor()), textRect, format);

            // In grid mode x advances by a full column and wraps after every columns-th point
            // number. In single-row mode x advances by the cell plus this label's own measured
            // width, so entries pack tightly.
            if (totalWidth > areaWidth - Padding)
            {
                x += itemWidth;
                x += columnGap;
                if (index % columns == 0)
                {
                    x = frame.GetLegend().Bounds.X + Padding + (float)columnGap / 2f;
                    y += labelSize.Height;
                    y += rowGap;
                }
            }
            else
            {
                x += cellSize.Width + textSize.Width;
                x += columnGap;
            }
        }
        context.Restore(state);
    }

    /// <summary>
    /// Draws per-point legend entries when the legend is not in auto layout, using frame padding,
    /// spacing and line gaps rather than the fixed Padding. It chooses a single row when everything
    /// fits, otherwise a wrapped grid. Row gaps are then raised to the frame's minimums.
    /// </summary>
    internal static void DrawAxisLabels(RenderContext2 context, LayoutFrame frame, ChartModel3 series)
    {
        frame.GetLegend().PrepareLayout();
        int entryCount = frame.GetEntryCount(series);
        ChartModel4 chart = frame.GetLegend().GetChart();
        chart.UpdateSeries();
        DataPointCollection2 points = series.GetDataPoints();
        chart.GetSeriesGroup().Update();
        BorderPainter.DrawBackground(context, frame.GetLegend());
        float maxLabelHeight = chart.GetHeight() / 3f;
        SizeF cellSize = GetDefaultCellSize(frame);
        int padding = frame.GetPadding();
        int spacing = frame.GetSpacing();
        float lineGap = frame.GetLineGap();
        float wrappedLineGap = frame.GetWrappedLineGap();
        int lineCount = 1;
        int areaWidth = frame.GetLegend().Bounds.Width;
        int areaHeight = frame.GetLegend().Bounds.Height;
        float columnGap = 0f;
        float rowGap = 0f;
        SizeF textSize = SizeF.Empty;
        int itemWidth = 0;
        SizeF textArea = SizeF.Empty;
        SizeF labelsSize = MeasureSeriesLabels(context, frame, series);
        int totalWidth = (int)(cellSize.Width * entryCount + labelsSize.Width);
        bool singleRow = false;
        int columns;
        int rows;

        // The single-row total from MeasureSeriesLabels already includes spacing on both sides of
        // each label. Only when it exceeds the legend width minus padding is the wrapped grid
        // used.
        if (totalWidth > areaWidth - padding)
        {
            int availableWidth = frame.GetLegend().Bounds.Width - padding - spacing;
            int textWidth = availableWidth - (int)cellSize.Width;
            textArea = new SizeF((float)textWidth, maxLabelHeight);
            textSize = MeasureTextBlock(context, frame, series, textArea);
            // A grid column holds the key cell, the widest wrapped label, and twice the spacing.
            // Spare width and height are divided evenly per column and row as gaps.
            itemWidth = (int)(cellSize.Width + textSize.Width + 2 * spacing);
            columns = MathHelper.FloorToInt((float)availableWidth / (float)itemWidth);
            if (columns < 1)
                columns = 1;
            rows = MathHelper.CeilToInt((float)entryCount / (float)columns);
            columnGap = (float)(availableWidth - itemWidth * columns) / (float)columns;
            rowGap = (float)(areaHeight - textSize.Height * rows) / rows;
            // Counts how many legend lines the tallest label wraps to: 30 high with a 14 line
            // height gives 3, so the wrapped-line gap minimum applies below.
            lineCount = MathHelper.CeilToInt(textSize.Height / frame.GetLegend().GetLineHeight());
        }
        else
        {
            columns = entryCount;
            rows = 1;
            columnGap = (float)(areaWidth - padding - totalWidth) / (float)columns;
            rowGap = (float)(areaHeight - frame.GetRowHeight() * rows) / (float)rows;
            singleRow = true;
        }

        if (columnGap < 0f)
            columnGap = 0f;
        // Single-line labels keep at least the frame's line gap between rows; labels that wrap
        // keep at least the wrapped-line gap. Larger computed gaps are left as they are.
        if (lineCount <= 1)
        {
            if (rowGap < lineGap)
                rowGap = lineGap;
        }
        else if (rowGap < wrappedLineGap)
        {
            rowGap = wrappedLineGap;
        }

        float x = frame.GetLegend().Bounds.X;
        float y = frame.GetLegend().Bounds.Y;
        x += padding;
        x += (float)columnGap / 2f;
        if (rowGap > 0f)
            y += (float)rowGap / 2f;

        GraphicsState state = context.Save();
        context.ResetClip();
        context.SetClip(frame.GetLegend().Bounds);
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);

        ArrayList categories;
        if (series.GetPlotBy() != LegendPosition.Category)
            categories = chart.GetSeries().GetValues();
        else
            categories = chart.GetSeries().GetCategories();

        for (int index = 1; index <= points.Count; index++)
        {
            if (frame.IsEntryHidden(index - 1))
                continue;
            // Entries stop once their top edge lies below the legend bottom; partly visible last
            // rows are still drawn and cut by the clip.
            if (y > frame.GetLegend().Bounds.Bottom)
                break;

            RectangleF cellRect = new RectangleF(x, y, cellSize.Width, cellSize.Height);
            DrawItemMarker(context, cellRect, series, index - 1);
            string text = index.ToString();
            if (index - 1 < categories.Count)
                text = FormatCategory(chart, (CellValue3)categories[index - 1], chart.IsDate1904());
            else if (categories.Count != 0)
                text = "";

            PointF textLocation = new PointF(x + cellSize.Width + spacing, y);
            // Single-row labels are drawn at a point without a box and x advances by each label's
            // own wrapped width. Grid labels are drawn into a fixed box the size of the text area,
            // and x advances by the uniform column width.
            if (singleRow)
            {
                context.DrawString(text, frame.GetLegend().GetFont(), (Brush)new SolidBrush(frame.GetLegend().GetTextColor()), textLocation.X, textLocation.Y, format);
                SizeF measured = TextMeasurer.MeasureWrapped(context, text, frame.GetLegend().GetFont(), frame.GetLegend().Bounds.Size);
                x += cellSize.Width + measured.Width + 2 * spacing;
                x += columnGap;
            }
            else
            {
                float boxWidth = MathHelper.CeilToInt(textArea.Width);
                float boxHeight = MathHelper.CeilToInt(textArea.Height);
                RectangleF textRect = new RectangleF(textLocation.X, textLocation.Y, boxWidth, boxHeight);
                context.DrawString(text, frame.GetLegend().GetFont(), (Brush)new SolidBrush(frame.GetLegend().GetTextColor()), textRect, format);
                x += itemWidth;
                x += columnGap;
                if (index % columns == 0)
                {
                    x = frame.GetLegend().Bounds.X + padding + (float)columnGap / 2f;
                    y += textSize.Height;
                    y += rowGap;
                }
            }
        }
        context.Restore(state);
    }

    /// <summary>
    /// Draws an item legend, with items for series, trendlines and so on, in the frame's order,
    /// optionally reversed. It uses the same single-row or grid decision as DrawAxisLabels. Each
    /// item's key is drawn by DrawLabelBox and its text follows after the spacing.
    /// </summary>
    internal static void DrawDataLabels(RenderContext2 context, LayoutFrame frame, bool reversed, ChartModel3 series)
    {
        frame.GetLegend().PrepareLayout();
        // The ordered list decides both the drawing order and the item count. Deleted items are
        // excluded only to the extent that the frame's list omits them.
        ArrayList items = frame.GetItems().GetItems(frame.GetOrder(), reversed);
        int itemCount = items.Count;
        ChartModel4 chart = frame.GetChart();
        BorderPainter.DrawBackground(context, frame.GetLegend());
        float maxLabelHeight = chart.GetHeight() / 3f;
        SizeF cellSize = GetAreaSize(context, frame);
        int padding = frame.GetPadding();
        int spacing = frame.GetSpacing();
        float lineGap = frame.GetLineGap();
        float wrappedLineGap = frame.GetWrappedLineGap();
        int lineCount = 1;
        int areaWidth = frame.GetLegend().Bounds.Width;
        int areaHeight = frame.GetLegend().Bounds.Height;
        float columnGap = 0f;
        float rowGap = 0f;
        SizeF textSize = SizeF.Empty;
        int itemWidth = 0;
        SizeF textArea = SizeF.Empty;
        SizeF stackedSize = MeasureStackedText(context, frame, new SizeF((float)chart.GetWidth(), (float)chart.GetHeight()));
        int totalWidth = (int)(cellSize.Width * itemCount + stackedSize.Width);
        bool singleRow = false;
        int columns;
        int rows;

        if (totalWidth > areaWidth - padding)
        {
            int availableWidth = frame.GetLegend().Bounds.Width - padding;
            int textWidth = availableWidth - (int)cellSize.Width;
            textArea = new SizeF((float)textWidth, maxLabelHeight);
            textSize = MeasureTextWidth(context, frame, textArea);
            itemWidth = (int)(cellSize.Width + textSize.Width);
            int fitColumns;
            // A zero item width, for example with empty texts and a zero cell, is treated as one
            // column to avoid dividing by zero.
            if (itemWidth == 0)
                fitColumns = 1;
            else
                fitColumns = MathHelper.FloorToInt((float)availableWidth / (float)itemWidth);
            columns = fitColumns;
            if (columns < 1)
                columns = 1;
            rows = MathHelper.CeilToInt((float)itemCount / (float)columns);
            // When the columns outnumber the rows, columns are reduced to balance the grid. For
            // example, 7 items with 6 fitting columns need 2 rows, so the columns drop to ceil(7 /
            // 2) = 4 and the rows hold 4 and 3.
            if (rows > 1 && columns > rows)
            {
                int balancedColumns = (int)Math.Ceiling((double)((float)itemCount / (float)rows));
                if (balancedColumns < columns)
                    columns = balancedColumns;
            }
            columnGap = (float)(availableWidth - itemWidth * columns) / (float)columns;
            rowGap = (float)(areaHeight - textSize.Height * rows) / rows;
            lineCount = MathHelper.CeilToInt(textSize.Height / frame.GetLegend().GetLineHeight());
        }
        else
        {
            columns = itemCount;
            rows = 1;
            columnGap = (float)(areaWidth - padding - totalWidth) / (float)columns;
            rowGap = (float)(areaHeight - frame.GetRowHeight() * rows) / (float)rows;
            singleRow = true;
        }

        if (columnGap < 0f)
            columnGap = 0f;
        if (lineCount <= 1)
        {
            if (rowGap < lineGap)
                rowGap = lineGap;
        }
        else if (rowGap < wrappedLineGap)
        {
            rowGap = wrappedLineGap;
        }

        float x = frame.GetLegend().Bounds.X;
        float y = frame.GetLegend().Bounds.Y;
        x += padding;
        x += (float)columnGap / 2f;
        // The absolute value means any negative gap left after the minimums still moves the first
        // row down by half its size.
        y += (float)Math.Abs(rowGap) / 2f;
        GraphicsState state = context.Save();
        context.ResetClip();
        context.SetClip(frame.GetLegend().Bounds);
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);

        for (int index = 0; index < items.Count; index++)
        {
            LayoutItem item = (LayoutItem)items[index];
            if (y > frame.GetLegend().Bounds.Bottom)
                break;

            RectangleF cellRect = new RectangleF(x, y, cellSize.Width, cellSize.Height);
            DrawLabelBox(context, frame, cellRect, item);
            string text = item.GetText();
            PointF textLocation = new PointF(x + cellSize.Width + spacing, y);
            if (singleRow)
            {
                context.DrawString(text, frame.GetLegend().GetFont(), (Brush)new SolidBrush(frame.GetLegend().GetTextColor()), textLocation.X, textLocation.Y, format);
                Size layoutSize = frame.GetLegend().Bounds.Size;
                // Legend bounds shorter than one line are raised to the line height plus 1 for
                // measuring, so a single line of text is not measured against too short a box.
                if (layoutSize.Height < frame.GetLegend().GetLineHeight())
                    layoutSize.Height = MathHelper.RoundToInt(frame.GetLegend().GetLineHeight() + 1f);
                SizeF measured = TextMeasurer.MeasureWrapped(context, text, frame.GetLegend().GetFont(), layoutSize);
                x += cellSize.Width + measured.Width + 2 * spacing;
                x += columnGap;
            }
            else
            {
                float boxWidth = MathHelper.CeilToInt(textArea.Width);
                float boxHeight = MathHelper.CeilToInt(textArea.Height);
                RectangleF textRect = new RectangleF(textLocation.X, textLocation.Y, boxWidth, boxHeight);
                context.DrawString(text, frame.GetLegend().GetFont(), (Brush)new SolidBrush(frame.GetLegend().GetTextColor()), textRect, format);
                x += itemWidth;
                x += columnGap;
                // The item position is 0-based here, so index + 1 decides when a row is full and x
                // returns to the left edge plus half a gap.
                if ((index + 1) % columns == 0)
                {
                    x = frame.GetLegend().Bounds.X + padding + (float)columnGap / 2f;
                    y += textSize.Height;
                    y += rowGap;
                }
            }
        }
        // Restores the graphics state saved before clipping, so the caller's clip and transforms
        // are back in effect.
        context.Restore(state);
    }
    #endregion
}
