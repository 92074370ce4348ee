/*
 * Measures, sizes, positions and draws a chart legend, either with one entry per legend item or
 * with one entry per data point of a single series. In the item path, CalcLayoutSize measures the
 * entry texts and picks a row-based or list-based size. PlaceLegend stores that size and a
 * position in the shape's fic rectangle and cuts the legend's space from the caller's plot
 * rectangle. DrawChartBody then lays entries out inside the shape's fib rectangle and calls
 * DrawSeriesMarker for each one. The point path follows the same steps through CalcGridSize,
 * PlaceAxisLabel, RenderDataLabels and DrawItemMarker, and IsSupportedChart reports whether a
 * single-series chart lists its points. CellMargin and LabelRatio are shared statics read by both
 * paths.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct LayoutHelper
{
    #region Constant

    /// <summary>
    /// Margin subtracted from available widths and added above and below legend heights, in the
    /// same units as the layout rectangles; the static constructor sets it to 4.
    /// </summary>
    internal static int CellMargin;
    /// <summary>
    /// Fraction of an entry's height used for point-marker widths and sizes; 1 - LabelRatio (0.6
    /// with the default 0.4) is also the most a row may overlap the one above it in
    /// RenderDataLabels.
    /// </summary>
    internal static float LabelRatio;

    #endregion

    /// <summary>
    /// Both statics are plain mutable fields, so any later change to them affects every layout
    /// computed after it.
    /// </summary>
    static LayoutHelper()
    {
        CellMargin = 4;
        LabelRatio = 0.4f;
    }

    #region Methods

    /// <summary>
    /// Get the biggest size of all legend text.
    /// </summary>
    /// <param name="graph">The graph.</param>
    /// <param name="chart">The chart.</param>
    /// <returns>The biggest size.</returns>
    private static SizeF MaxEntrySize(RenderContext2 graph, CellContext2 chart)
    {
        SizeF sizf;
        SizeF biggestSize = new SizeF(0, 0);
        ChartData tmpSerie;
        spr⃫ tmpSeries;

        #region Get the maximum size of legend entries

        // Walks every series of the chart's data source and measures each series' text with the
        // legend font from chart.ᜂ().
        tmpSeries = chart.ᜂ().ᜇ().ᜪ();

        int i = 0;
        while (i < tmpSeries.Count)
        {
            tmpSerie = tmpSeries.ᜁ(i);
            sizf = graph.ᜀ(tmpSerie.ᝅ(), chart.ᜂ().__n31947bfb9e0da96472aaac41());

            // Width and height are maximised separately, so the result can pair the width of one
            // entry with the height of another; an empty series list returns 0 x 0, which
            // CalcLabelSize treats as "nothing measured".
            if (biggestSize.Width < sizf.Width)
                biggestSize.Width = sizf.Width;
            if (biggestSize.Height < sizf.Height)
                biggestSize.Height = sizf.Height;

            i++;
        }

        #endregion Get the maximum size of legend entries

        return biggestSize;
    }

    /// <summary>
    /// Get the total size of all legend text.
    /// </summary>
    /// <param name="graph">The graph.</param>
    /// <param name="chart">The chart.</param>
    /// <returns>The total size.</returns>
    internal static SizeF TotalItemWidth(RenderContext2 graph, CellContext2 chart)
    {
        SizeF sizf;
        SizeF totalSize = new SizeF(0, 0);
        ChartData tmpSerie;
        spr⃫ tmpSeries;

        #region Get the total size of legend entries

        // Uses the same series list and font as MaxEntrySize, so both methods measure the same
        // texts.
        tmpSeries = chart.ᜂ().ᜇ().ᜪ();

        int i = 0;
        while (i < tmpSeries.Count)
        {
            tmpSerie = tmpSeries.ᜁ(i);
            sizf = graph.ᜀ(tmpSerie.ᝅ(), chart.ᜂ().__n31947bfb9e0da96472aaac41());

            // Widths add up as if all entries sat in one row while height keeps the tallest entry,
            // e.g. entries of 30 x 12 and 50 x 14 give 80 x 14.
            totalSize.Width += sizf.Width;
            if (totalSize.Height < sizf.Height)
                totalSize.Height = sizf.Height;

            i++;
        }

        #endregion Get the total size of legend entries

        return totalSize;
    }

    /// <summary>
    /// Checks whether any series draws both a line and markers.
    /// </summary>
    /// <param name="series">The series.</param>
    /// <returns>True if such a series exists.</returns>
    private static bool HasMarkerSeries(spr⃫ series)
    {
        bool isTotal = false;
        ChartData tmpSerie;

        // Returns true at the first series for which both ᜫ().ᜂ() and ᜐ() hold; an empty list
        // returns false.
        int i = 0;
        while (i < series.Count)
        {
            tmpSerie = series.ᜁ(i);
            if (tmpSerie.ᜫ().ᜂ() && tmpSerie.ᜐ())
            {
                isTotal = true;
                break;
            }
            i++;
        }
        return isTotal;
    }

    /// <summary>
    /// Gets the size of a legend marker.
    /// </summary>
    /// <param name="graph">The graph.</param>
    /// <param name="chart">The chart.</param>
    /// <returns>The marker size.</returns>
    internal static SizeF CalcLabelSize(RenderContext2 graph, CellContext2 chart)
    {
        // Marker size follows the tallest legend text, so a larger legend font gives larger
        // markers.
        SizeF t1 = MaxEntrySize(graph, chart);
        bool isTotal = HasMarkerSeries(chart.ᜂ().ᜇ().ᜪ());

        // A zero width means no series text was measured (no series, or only empty texts), so the
        // else branch falls back to chart-provided sizes instead of deriving from text height.
        if (t1.Width != 0)
        {
            // Width scales with the text height by ScaleFactors.ᜁ; when any series passes
            // HasMarkerSeries the width is replaced by the fixed ScaleFactors.ᜀ, while the height
            // still follows the text.
            float widByHeight = t1.Height * ScaleFactors.ᜁ;

            if (isTotal)
                widByHeight = ScaleFactors.ᜀ;

            return new SizeF(widByHeight, t1.Height);
        }
        else
        {
            // Without measured text the height comes from fiv() on the shape, and the width from
            // ScaleFactors.ᜀ or chart.ᜏ() depending on HasMarkerSeries.
            if (isTotal)
                return new SizeF((float)ScaleFactors.ᜀ, chart.ᜂ().fiv());

            return new SizeF((float)chart.ᜏ(), chart.ᜂ().fiv());
        }
    }

    /// <summary>
    /// Centers the legend inside the given rectangle.
    /// </summary>
    /// <param name="chart">The chart.</param>
    /// <param name="bounds">The available rectangle.</param>
    internal static void CenterContent(CellContext2 chart, Rectangle bounds)
    {
        Size tem;
        int H;
        int W;
        sprṢ pos;

        // Only the legend's current size is read here, so PlaceLegend or PlaceAxisLabel must
        // already have stored it in fic.
        tem = chart.ᜂ().fic.Size;
        H = bounds.Height;
        W = bounds.Width;

        pos = chart.ᜌ();
        // Two positions centre the legend horizontally, two centre it vertically and the rest keep
        // fic unchanged; e.g. bounds.X 10, width 200 and legend width 80 give X = 10 + (200 - 80)
        // / 2 = 70, with integer division dropping any odd half.
        switch (pos)
        {
            case sprṢ.ᜀ:
                chart.ᜂ().fic.X = bounds.X + (W - tem.Width) / 2;
                break;
            case sprṢ.ᜁ:
                break;
            case sprṢ.ᜂ:
                chart.ᜂ().fic.Y = bounds.Y + (H - tem.Height) / 2;
                break;
            case sprṢ.ᜃ:
                break;
            case sprṢ.ᜄ:
                chart.ᜂ().fic.Y = bounds.Y + (H - tem.Height) / 2;
                break;
            case sprṢ.ᜅ:
                chart.ᜂ().fic.X = bounds.X + (W - tem.Width) / 2;
                break;
        }
    }

    /// <summary>
    /// Draws the legend marker of a series.
    /// </summary>
    /// <param name="graph">The graph.</param>
    /// <param name="bounds">The marker bounds.</param>
    /// <param name="series">The series.</param>
    internal static void DrawMarker(RenderContext2 graph, RectangleF bounds, ChartData series)
    {
        float xPos;
        float yPos;
        ColumnInfo usedPen;
        int lineSize;
        float markerPos;
        RectangleF area;
        GraphicsPath flatten;
        float actualSize;

        // The width cap below is applied to the Clone() result, not to the object returned by
        // series.ᜫ().
        usedPen = (ColumnInfo)series.ᜫ().Clone();
        lineSize = usedPen.ᜁ();
        // Lines wider than 2 are drawn at width 2 so thick series lines still fit the small legend
        // marker.
        if (lineSize > 2)
            lineSize = 2;

        usedPen.ᜉ().ᜀ((double)lineSize);

        // First branch: a circle whose diameter equals bounds.Width, centred vertically; e.g.
        // bounds 10 x 20 at Y 0 gives a 10 x 10 circle at Y 5. It is passed to series.ᜎ() and then
        // to the pen, and the method returns.
        if (series.ᜌ())
        {
            actualSize = bounds.Width;
            area = new RectangleF(bounds.X, bounds.Y + (bounds.Height - actualSize) / 2f,
              actualSize, actualSize);
            flatten = new GraphicsPath();
            flatten.AddEllipse(area);
            series.ᜎ().ᜀ(flatten);
            usedPen.ᜀ(flatten);
            return;
        }

        // When ᜐ() is false, a square of side bounds.Width, centred vertically, is passed to the
        // series' ᜎ() and to the pen, and the method returns.
        if (!series.ᜐ())
        {
            actualSize = bounds.Width;
            area = new RectangleF(bounds.X, bounds.Y + (bounds.Height - actualSize) / 2f, actualSize, actualSize);
            series.ᜎ().ᜀ(area);
            usedPen.ᜀ(area);
            return;
        }

        // Otherwise a horizontal line through the vertical middle of the bounds is drawn when the
        // pen's ᜂ() holds, and the marker below may be drawn over it.
        if (series.ᜫ().ᜂ())
        {
            usedPen.ᜀ(new PointF(bounds.X, bounds.Y + bounds.Height / 2f), new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f));
        }

        if (series.oyj().ᜂ())
        {
            // The series marker is centred in the bounds and its size is capped at bounds.Height *
            // ScaleFactors.ᜁ so it stays within the entry height.
            xPos = bounds.X + bounds.Width / 2f;
            yPos = bounds.Y + bounds.Height / 2f;
            markerPos = bounds.Height * ScaleFactors.ᜁ;

            float size = series.oyj().ᜅ();
            if (size > markerPos)
                size = markerPos;

            series.oyj().ᜀ(xPos, yPos, size);
        }
    }

    /// <summary>
    /// Gets the placement of a label from its index.
    /// </summary>
    /// <param name="series">The series.</param>
    /// <param name="index">The index, -1 for none.</param>
    /// <returns>The placement.</returns>
    internal static Alignment5 GetLabelPlacement(ChartData series, int index)
    {
        // -1 means "no index" and always maps to ᜇ.
        if (index == -1)
            return Alignment5.ᜇ;

        // Series of kind Text2 always get ᜁ, whatever the index.
        if (series.ᝇ() == TokenKind.Text2)
            return Alignment5.ᜁ;

        // For non-negative indexes this gives 2..10, cycling through nine placements, e.g. index
        // 11 -> 11 % 9 = 2 -> 4 -> ᜉ. In C# the remainder keeps the sign of a negative index, so
        // e.g. -5 becomes -3 and falls through to the default.
        index = index % 9;
        index = index + 2;

        switch (index)
        {
            case 2:
                return Alignment5.ᜃ;
            case 3:
                return Alignment5.ᜇ;
            case 4:
                return Alignment5.ᜉ;
            case 5:
                return Alignment5.ᜊ;
            case 6:
                return Alignment5.ᜈ;
            case 7:
                return Alignment5.ᜁ;
            case 8:
                return Alignment5.ᜆ;
            case 9:
                return Alignment5.ᜄ;
            case 10:
                return Alignment5.ᜂ;
        }

        // Reached only for negative indexes other than -1, whose shifted value lies in -6..1.
        return Alignment5.ᜅ;
    }

    /// <summary>
    /// Checks whether the legend of a single-series chart lists its data points.
    /// </summary>
    /// <param name="source">The chart.</param>
    /// <returns>True means the points are listed.</returns>
    internal static bool IsSupportedChart(DataSeriesSource source)
    {
        ChartData ser;
        TokenKind[] comp;
        int i;
        sprἤ dtb;

        // Exactly one series is required; charts with zero or several series list series, not
        // points.
        if (source.ᜪ().Count != 1)
        {
            return false;
        }

        ser = source.ᜪ().ᜁ(0);

        // The series' ᝇ() kind must appear in this list; some kinds are written as raw numbers
        // cast to TokenKind and are compared the same way.
        comp = new TokenKind[]{ TokenKind.Unspecified, TokenKind.ᜐ, TokenKind.ᜑ,
            (TokenKind)20, (TokenKind)18, (TokenKind)19,
            TokenKind.ᜏ, TokenKind.ᜆ, TokenKind.ᜈ, TokenKind.ᜋ, TokenKind.ᜉ, TokenKind.ᜇ,
            TokenKind.ᜥ, TokenKind.ᜧ, TokenKind.ᜪ, TokenKind.ᜫ, TokenKind.ᜦ, TokenKind.ᜩ,
            TokenKind.ᜨ, (TokenKind)60, (TokenKind)61, (TokenKind)62, (TokenKind)63, TokenKind.ᝀ,
            (TokenKind)57, (TokenKind)59, (TokenKind)58,
            TokenKind.Text2, TokenKind.ᜍ, (TokenKind)28, (TokenKind)30, TokenKind.ᜟ, TokenKind.ᜡ, TokenKind.ᜠ, TokenKind.ᜢ,
            (TokenKind)29, (TokenKind)21, (TokenKind)23, (TokenKind)22, (TokenKind)24, (TokenKind)26, (TokenKind)25, (TokenKind)27,
            (TokenKind)50, (TokenKind)52, (TokenKind)53, (TokenKind)55, (TokenKind)54, (TokenKind)56, (TokenKind)51 };

        // Linear search; i equals comp.Length after the loop only when no entry matched.
        i = 0;
        while (i < comp.Length)
        {
            if (ser.ᝇ() == comp[i])
                break;
            i++;
        }

        if (i == comp.Length)
            return false;

        dtb = ser.ᜏ();

        // When ser.ᜣ() holds, points are listed without looking at their formats.
        if (ser.ᜣ())
            return true;

        // A series without points has nothing to list.
        if (dtb.Count <= 0)
            return false;

        // Points are listed only when at least one of them is formatted differently from the
        // first.
        return !PointsShareFormat(dtb);
    }

    /// <summary>
    /// Checks whether all points are formatted like the first one.
    /// </summary>
    /// <param name="points">The points.</param>
    /// <returns>True if all points look the same.</returns>
    private static bool PointsShareFormat(sprἤ points)
    {
        // Compares each later point with point 0 on three properties (tpt(), ᜣ(), ᜄ()) using each
        // property's own ᜀ comparison; zero or one point skips the loop and returns true.
        int i = 1;

        while (i < points.Count)
        {
            if (!points.ᜁ(0).tpt().ᜀ(points.ᜁ(i).tpt()))
                return false;

            if (!points.ᜁ(0).ᜣ().ᜀ(points.ᜁ(i).ᜣ()))
                return false;

            if (!points.ᜁ(0).ᜄ().ᜀ(points.ᜁ(i).ᜄ()))
                return false;

            i++;
        }
        return true;
    }

    /// <summary>
    /// Draws the legend entries of the data points of a series.
    /// </summary>
    /// <param name="graph">The graph.</param>
    /// <param name="chart">The chart.</param>
    /// <param name="series">The series.</param>
    internal static void RenderDataLabels(RenderContext2 graph, CellContext2 chart, ChartData series)
    {
        DataSeriesSource source;
        sprἤ ser;
        SizeF legendSize;
        SizeF entrySize;
        int cellWidth;
        int areaWidth;
        int areaHeight;
        int division;
        int rows;
        float xStep;
        float yStep;
        SizeF blockSize;
        int rowWidth;
        float left;
        float top;
        ArrayList categories;
        string desc;
        float textWidth;
        float textHeight;
        SizeF textSize = SizeF.Empty;
        RectangleF area;
        int rrr = 14;

        // These calls on the shape, the source and its rbv() run before any measuring, so the
        // sizes below are taken after them.
        chart.ᜂ().fis();
        source = chart.ᜂ().ᜇ();
        source.__n8b3ded6986c981496ff2e029();
        ser = series.ᜏ();
        source.rbv().ᜐ();
        chart.ᜂ().ᜐ();

        // A grid cell is one marker plus the widest point label, e.g. marker 8 and label 42 give
        // cellWidth 50.
        legendSize = CalcLabelSize(graph, chart);
        entrySize = MeasureLegendEntries(graph, chart, series);
        cellWidth = (int)(legendSize.Width + entrySize.Width);
        areaWidth = chart.ᜂ().fib.Width;
        areaHeight = chart.ᜂ().fib.Height;

        // division is the number of columns; a zero cell width would divide by zero, so it becomes
        // one column. E.g. areaWidth 204 and cellWidth 50 give (204 - 4) / 50 = 4 columns.
        if (cellWidth == 0)
            division = 1;
        else
            division = (areaWidth - CellMargin) / cellWidth;

        if (division <= 0)
            division = 1;

        // Row count comes from the point count over the column count, passed to MathHelper.ᜅ.
        rows = MathHelper.ᜅ((float)ser.Count / (float)division);
        // Leftover width shared per column in integer arithmetic, e.g. (204 - 50 * 4) / 4 = 1; it
        // is clamped so columns never get a negative gap.
        xStep = (areaWidth - cellWidth * division) / division;
        if (xStep < 0f)
            xStep = 0f;

        // Vertical gap per row may be negative so rows overlap, but by at most 60% of the marker
        // height, e.g. marker height 20 limits it to -12.
        yStep = (int)((areaHeight - 2 * CellMargin - entrySize.Height * rows) / rows);
        if (yStep < 0f && -yStep > legendSize.Height * (1f - LabelRatio))
            yStep = -legendSize.Height * (1f - LabelRatio);

        // If every marker plus every label fits in one row, the layout switches to a single row
        // whose spare width is split evenly between the points.
        blockSize = MeasureSeriesBlock(graph, chart, series);
        rowWidth = (int)(legendSize.Width * ser.Count + blockSize.Width);
        if (rowWidth <= areaWidth - CellMargin)
        {
            division = 1;
            rows = 1;
            xStep = (areaWidth - CellMargin - rowWidth) / ser.Count;
            yStep = (int)((areaHeight - entrySize.Height * rows) / rows);
        }

        // Starting at half a gap centres the run of entries, since each entry is followed by a
        // full gap.
        left = chart.ᜂ().fib.X + CellMargin;
        top = chart.ᜂ().fib.Y;
        left += (float)xStep / 2f;
        top += (float)yStep / 2f;

        // The category list depends on whether the series uses an axis; MeasureLegendEntries and
        // MeasureSeriesBlock pick the list the same way, so measured and drawn texts come from the
        // same source.
        if (series.ᝁ() != AxisKind2.None2)
            categories = source.ᜪ().ᜊ();
        else
            categories = source.ᜪ().ᜅ();

        #region Draw

        // j counts from 1 so it can serve both as the fallback label and in the j % division wrap
        // test.
        for (int j = 1; j <= ser.Count; j++)
        {
            // Drawing stops once an entry's top plus 60% of the marker height would pass the
            // bottom of fib; later points are not drawn.
            if (top + legendSize.Height * (1f - LabelRatio) > chart.ᜂ().fib.Y + chart.ᜂ().fib.Height)
                return;

            area = new RectangleF(left, top, legendSize.Width, legendSize.Height);
            DrawItemMarker(graph, area, series, j - 1);

            // Points without a category are labelled with their 1-based number; when categories
            // exist but this point has none, a fixed text from RecordTableEnumerator.b is used
            // instead.
            desc = j.ToString();
            if (j - 1 < categories.Count)
            {
                sprṖ category = (sprṖ)categories[j - 1];
                desc = FormatCategoryPath(source, (CellValue8)category, source.__n7d47d6f177ecfcc035affa0d());
            }
            else if (categories.Count != 0)
            {
                desc = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", rrr);
            }

            // Text boxes are one column wide, and their height is cut so text does not extend
            // below fib.
            textWidth = (areaWidth - CellMargin) / division;
            textHeight = entrySize.Height;
            if (top + legendSize.Height > chart.ᜂ().fib.Y + chart.ᜂ().fib.Height)
                textHeight -= top + legendSize.Height - (chart.ᜂ().fib.Y + chart.ᜂ().fib.Height);

            RectangleF textArea = new RectangleF(left + legendSize.Width, top, textWidth, textHeight);
            // The measured width is used only by the single-row advance below.
            textSize = graph.ᜀ(desc, chart.ᜂ().__n31947bfb9e0da96472aaac41());
            graph.ᜀ(desc, chart.ᜂ().__n31947bfb9e0da96472aaac41(), new SolidBrush(chart.ᜂ().ᜉ()), textArea);

            // Grid mode advances by a whole cell plus the gap and wraps to the next row after
            // every division entries.
            if (rowWidth > areaWidth - CellMargin)
            {
                left += cellWidth;
                left += xStep;
                if (j % division == 0)
                {
                    left = chart.ᜂ().fib.X + CellMargin + (float)xStep / 2f;
                    top += entrySize.Height;
                    top += yStep;
                }
            }
            else
            {
                // Single-row mode advances by the marker plus the label's measured width, so
                // entries sit at their natural widths.
                left += legendSize.Width + textSize.Width;
                left += xStep;
            }
        }

        #endregion
    }

    /// <summary>
    /// Draws the legend marker of a data point.
    /// </summary>
    /// <param name="graph">The graphics.</param>
    /// <param name="bounds">The marker bounds.</param>
    /// <param name="series">The series.</param>
    /// <param name="index">The point index.</param>
    internal static void DrawItemMarker(RenderContext2 graph, RectangleF bounds, ChartData series, int index)
    {
        float xPos;
        float yPos;
        float actualWidth;
        RectangleF area;
        GraphicsPath flatten;
        DataPoint allValues;
        float markerPos;
        float scaledWidth;

        // Formatting comes from the point at index; when ᜁ returns null the series' ᝄ() point is
        // used instead.
        allValues = series.ᜏ().ᜁ(index);
        if (allValues == null)
            allValues = series.ᝄ();

        // The circle's diameter comes from series.ᜯ().rbu().ᜏ(), not from the bounds, and is
        // centred vertically in them.
        if (series.ᜌ())
        {
            actualWidth = series.ᜯ().rbu().ᜏ();
            area = new RectangleF(bounds.X, bounds.Y + (bounds.Height - actualWidth) / 2f,
                     actualWidth, actualWidth);
            flatten = new GraphicsPath();
            flatten.AddEllipse(area);
            // Fill and outline come from the point's tpt() and ᜣ(), so each point's marker shows
            // its own format.
            allValues.tpt().ᜀ(flatten);
            allValues.ᜣ().ᜀ(flatten);
            return;
        }

        // The rectangle is bounds.Width square and centred vertically in the bounds.
        if (!series.ᜐ())
        {
            float scaledHeight = bounds.Width;
            area = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - scaledHeight / 2f,
                    bounds.Width,
                    scaledHeight);
            allValues.tpt().ᜀ(area);
            allValues.ᜣ().ᜀ(area);
            return;
        }

        // Horizontal line across the middle, drawn with the point's ᜣ() when the series pen's ᜂ()
        // holds.
        if (series.ᜫ().ᜂ())
        {
            allValues.ᜣ().ᜀ(bounds.X,
                           bounds.Y + bounds.Height / 2f,
                           bounds.X + bounds.Width,
                           bounds.Y + bounds.Height / 2f);
        }

        // The marker is drawn only when the point's ᜄ().ᜂ() holds.
        if (!allValues.ᜄ().ᜂ())
            return;

        xPos = bounds.X + bounds.Width / 2f;
        yPos = bounds.Y + bounds.Height / 2f;

        // Size 0 falls back to 40% of the height; sizes up to that are used as is; larger sizes
        // grow the marker to height * 0.4 * (1 + ratio) with the ratio capped at 1, so at most 80%
        // of the height. E.g. height 20: size 0 -> 8, size 6 -> 6, size 12 over divisor 24 ->
        // ratio 0.5 -> 12.
        if (series.oyj().ᜅ() == 0)
        {
            markerPos = bounds.Height * LabelRatio;
        }
        else if (series.oyj().ᜅ() <= bounds.Height * LabelRatio)
        {
            markerPos = series.oyj().ᜅ();
        }
        else
        {
            // Float division, so a zero divisor yields infinity, which the cap turns into 1.
            scaledWidth = series.oyj().ᜅ() / series.ᜯ().ᜰ().__ne22aa5195d3e052c35b9387e();
            if (scaledWidth > 1f)
                scaledWidth = 1f;
            markerPos = bounds.Height * LabelRatio * (1f + scaledWidth);
        }

        allValues.ᜄ().ᜀ(xPos, yPos, markerPos);
    }

    /// <summary>
    /// Gets the biggest size of the point labels of a series.
    /// </summary>
    /// <param name="graph">The graphics.</param>
    /// <param name="chart">The chart.</param>
    /// <param name="series">The series.</param>
    /// <returns>The legend entry size.</returns>
    internal static SizeF MeasureLegendEntries(RenderContext2 graph, CellContext2 chart, ChartData series)
    {
        SizeF biggestSize = new SizeF(0f, 0f);
        SizeF tmpSize;
        DataSeriesSource tmpGraph;
        sprἤ tmpSeries;
        ArrayList categories;
        sprṖ category;
        string printtext;
        int counter;
        int i = 8;

        tmpSeries = series.ᜏ();
        tmpGraph = chart.ᜂ().ᜇ();

        if (series.ᝁ() != AxisKind2.None2)
            categories = tmpGraph.ᜪ().ᜊ();
        else
            categories = tmpGraph.ᜪ().ᜅ();

        // With categories, each point is measured once; widths and heights are maximised
        // separately.
        if (categories.Count > 0)
        {
            for (counter = 0; counter < tmpSeries.Count; counter++)
            {
                // When there are fewer categories than points, each point measures a fixed text
                // from RecordTableEnumerator.b instead of a category text.
                if (categories.Count < tmpSeries.Count)
                {
                    tmpSize = graph.ᜀ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", i), chart.ᜂ().__n31947bfb9e0da96472aaac41());
                }
                else
                {
                    category = (sprṖ)categories[counter];
                    printtext = FormatCategoryPath(tmpGraph, (CellValue8)category, tmpGraph.__n7d47d6f177ecfcc035affa0d());
                    tmpSize = graph.ᜀ(printtext, chart.ᜂ().__n31947bfb9e0da96472aaac41());
                }

                if (biggestSize.Width < tmpSize.Width)
                    biggestSize.Width = tmpSize.Width;
                if (biggestSize.Height < tmpSize.Height)
                    biggestSize.Height = tmpSize.Height;
            }
        }
        else
        {
            // Without categories, the labels are the numbers 1..Count, matching the fallback text
            // drawn by RenderDataLabels.
            for (counter = 1; counter <= tmpSeries.Count; counter++)
            {
                tmpSize = graph.ᜀ(counter.ToString(), chart.ᜂ().__n31947bfb9e0da96472aaac41());

                if (biggestSize.Width < tmpSize.Width)
                    biggestSize.Width = tmpSize.Width;
                if (biggestSize.Height < tmpSize.Height)
                    biggestSize.Height = tmpSize.Height;
            }
        }

        // A zero width means nothing was measured, so the height falls back to fiv() with zero
        // width, which ComputeBarDimensions checks for.
        if (biggestSize.Width != 0f)
            return biggestSize;

        return new SizeF(0f, chart.ᜂ().fiv());
    }

    /// <summary>
    /// Formats a category label together with its parent levels.
    /// </summary>
    /// <param name="source">The chart.</param>
    /// <param name="value">The category value.</param>
    /// <param name="isDate1904">The date system flag.</param>
    /// <returns>The label text.</returns>
    private static string FormatCategoryPath(DataSeriesSource source, CellValue8 value, bool isDate1904)
    {
        // Starts with the innermost category and walks up through ᜆ() until it returns null,
        // putting each parent's text in front with a separator from RecordTableEnumerator.b, e.g.
        // value V with parent P and grandparent G gives G, separator, P, separator, V.
        string text = FormatCategory(source, value, isDate1904);
        int separator = 10;

        while (value.ᜆ() != null)
        {
            value = value.ᜆ();
            text = FormatCategory(source, value, isDate1904) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", separator) + text;
        }
        return text;
    }

    /// <summary>
    /// Formats a single category value with its number format.
    /// </summary>
    /// <param name="source">The chart.</param>
    /// <param name="value">The category value.</param>
    /// <param name="isDate1904">The date system flag.</param>
    /// <returns>The label text.</returns>
    private static string FormatCategory(DataSeriesSource source, CellValue8 value, bool isDate1904)
    {
        // The value's own format string is used for both the date and the plain branch.
        string format = value.ᜂ();
        if (value.ᜃ())
        {
            double number = Convert.ToDouble(value.ᜀ());
            DateTime date = MathHelper.ᜀ(number, isDate1904);
            return TextFormatter.FormatCellValue(source.__ne2b4ca2484e9486a5fed8934(), (object)date, format);
        }
        return TextFormatter.FormatCellValue(source.__ne2b4ca2484e9486a5fed8934(), value.ᜀ(), format);
    }

    /// <summary>
    /// Gets the size of all point labels of a series placed in one row.
    /// </summary>
    /// <param name="graph">The graph.</param>
    /// <param name="chart">The chart.</param>
    /// <param name="series">The series.</param>
    /// <returns>The row size.</returns>
    internal static SizeF MeasureSeriesBlock(RenderContext2 graph, CellContext2 chart, ChartData series)
    {
        SizeF czcx = new SizeF(0f, 0f);
        SizeF tmpSz;
        sprἤ mmc;
        ArrayList categories;
        sprṖ category;
        string xrf;
        int r = 16;

        DataSeriesSource asdf = chart.ᜂ().ᜇ();
        mmc = series.ᜏ();

        if (series.ᝁ() != AxisKind2.None2)
            categories = asdf.ᜪ().ᜊ();
        else
            categories = asdf.ᜪ().ᜅ();

        // With categories the loop runs over the categories, not the points, and each width is
        // added to the row total.
        if (categories.Count > 0)
        {
            for (int counter = 0; counter < categories.Count; counter++)
            {
                // When there are fewer categories than points, every category slot measures a
                // fixed text from RecordTableEnumerator.b.
                if (categories.Count < mmc.Count)
                {
                    tmpSz = graph.ᜀ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", r), chart.ᜂ().__n31947bfb9e0da96472aaac41());
                }
                else
                {
                    category = (sprṖ)categories[counter];
                    xrf = FormatCategoryPath(asdf, (CellValue8)category, asdf.__n7d47d6f177ecfcc035affa0d());
                    tmpSz = graph.ᜀ(xrf, chart.ᜂ().__n31947bfb9e0da96472aaac41());
                }

                // Widths add up as in one row while height keeps the tallest label;
                // RenderDataLabels and CalcGridSize add one marker width per point to this total.
                czcx.Width += tmpSz.Width;
                if (czcx.Height < tmpSz.Height)
                    czcx.Height = tmpSz.Height;
            }
        }
        else
        {
            // Without categories, the labels 1..Count are measured and summed.
            for (int counter = 1; counter <= mmc.Count; counter++)
            {
                tmpSz = graph.ᜀ(counter.ToString(), chart.ᜂ().__n31947bfb9e0da96472aaac41());
                czcx.Width += tmpSz.Width;
                if (czcx.Height < tmpSz.Height)
                    czcx.Height = tmpSz.Height;
            }
        }

        return czcx;
    }

    /// <summary>
    /// Gets the marker size for point entries.
    /// </summary>
    /// <param name="graph">The graph.</param>
    /// <param name="chart">The chart.</param>
    /// <param name="series">The series.</param>
    /// <returns>The marker size.</returns>
    internal static SizeF ComputeBarDimensions(RenderContext2 graph, CellContext2 chart, ChartData series)
    {
        SizeF isotp = MeasureLegendEntries(graph, chart, series);
        // Zero width means no labels were measured, so the chart's fallback sizes are used.
        if (isotp.Width == 0f)
        {
            return new SizeF((float)chart.ᜏ(), chart.ᜂ().fiv());
        }

        // Marker width is 40% of the label height, e.g. height 15 gives a 6 x 15 marker.
        float isoth = isotp.Height * LabelRatio;
        float isotc = isotp.Height;
        return new SizeF(isoth, isotc);
    }

    /// <summary>
    /// Gets the legend size for point entries.
    /// </summary>
    /// <param name="graph">The canvas.</param>
    /// <param name="chart">The chart.</param>
    /// <param name="series">The series.</param>
    /// <returns>The legend size.</returns>
    internal static Size CalcGridSize(RenderContext2 graph, CellContext2 chart, ChartData series)
    {
        sprἤ points;
        SizeF markerSize;
        SizeF entrySize;
        SizeF blockSize;
        int width;
        int height;
        int cellWidth;
        int available;
        int columns;
        int rowWidth;

        // When the shape's ᜢ() is false, the size stored in the shape is returned without
        // measuring.
        if (!chart.ᜂ().ᜢ())
            return chart.ᜂ().ᜊ();

        points = series.ᜏ();

        // Position ᜅ, or the zero value, lays points out in rows; every other position stacks one
        // point per line.
        if (chart.ᜌ() == sprṢ.ᜅ || chart.ᜌ() == 0)
        {
            markerSize = CalcLabelSize(graph, chart);
            entrySize = MeasureLegendEntries(graph, chart, series);
            // The +1 makes up for the width lost when the float sum is truncated to int.
            cellWidth = (int)(markerSize.Width + entrySize.Width) + 1;
            // Available width is the chart width less two outer offsets and the margin; at least
            // one column is kept even when a cell is wider.
            available = chart.ᜂ().ᜇ().ᜰ().ᜑ() - 2 * sprᵣ.FirstCount - CellMargin;
            columns = available / cellWidth;
            if (columns == 0)
                columns = 1;

            blockSize = MeasureSeriesBlock(graph, chart, series);
            rowWidth = (int)(markerSize.Width * points.Count + blockSize.Width) + 1;
            // When one row is too wide, rows comes from points over columns and perRow is
            // recomputed from rows, so the width uses perRow cells while the height gives each row
            // the block height.
            if (rowWidth > available)
            {
                int rows = MathHelper.ᜅ((double)points.Count / (double)columns);
                int perRow = MathHelper.ᜅ((double)points.Count / (double)rows);
                width = CellMargin + perRow * cellWidth;
                height = rows * (int)blockSize.Height + 2 * CellMargin;
            }
            else
            {
                width = CellMargin + rowWidth;
                height = (int)blockSize.Height + 2 * CellMargin;
            }
        }
        else
        {
            markerSize = CalcLabelSize(graph, chart);
            entrySize = MeasureLegendEntries(graph, chart, series);
            // Vertical list: one cell wide (margin + marker + widest label + 1), capped at
            // source.ᜢ(), and one label height per point plus two margins; e.g. 5 points of height
            // 14 give 14 + 8 + 56 = 78.
            width = (int)(CellMargin + markerSize.Width + entrySize.Width) + 1;
            height = (int)(entrySize.Height + 2 * CellMargin + (points.Count - 1) * entrySize.Height);
            if (width > chart.ᜂ().ᜇ().ᜢ())
                width = chart.ᜂ().ᜇ().ᜢ();
        }

        // Height is capped at the chart height minus two outer offsets in every layout.
        if (height > chart.ᜂ().ᜇ().ᜰ().__ne22aa5195d3e052c35b9387e() - 2 * sprᵣ.FirstCount)
            height = chart.ᜂ().ᜇ().ᜰ().__ne22aa5195d3e052c35b9387e() - 2 * sprᵣ.FirstCount;

        return new Size(width, height);
    }

    /// <summary>
    /// Places the legend of point entries and cuts its space from the plot area.
    /// </summary>
    /// <param name="graph">The graph.</param>
    /// <param name="chart">The chart.</param>
    /// <param name="series">The series.</param>
    /// <param name="bounds">The remaining plot area.</param>
    /// <returns>The legend position.</returns>
    internal static Point PlaceAxisLabel(RenderContext2 graph, CellContext2 chart, ChartData series, ref Rectangle bounds)
    {
        DataSeriesSource gg;
        float t;
        float r;
        Size u;
        int halfInvOff;
        int doubleInvOff;
        sprṢ temp;

        gg = chart.ᜂ().ᜇ();

        t = 0;
        r = 0;
        // The size is computed first and stored in fic, so the switch works from the final size.
        u = CalcGridSize(graph, chart, series);
        halfInvOff = sprᵣ.FirstCount;
        doubleInvOff = sprᵣ.ExtraSpacing;

        chart.ᜂ().fic.Size = u;
        temp = chart.ᜌ();

        // Each position picks the legend corner (t, r) and cuts the legend size plus ExtraSpacing
        // from bounds on the side the legend occupies; position ᜃ leaves bounds untouched.
        switch (temp)
        {
            case sprṢ.ᜀ:
                t = (gg.ᜢ() - u.Width) / 2;
                r = gg.ᜟ().Bottom - halfInvOff - u.Height;
                bounds.Height -= u.Height + doubleInvOff;
                break;
            case sprṢ.ᜁ:
                t = gg.ᜟ().Right - halfInvOff - u.Width;
                // When the title check ᝀ().ᜉ() holds, the legend starts below the title's fic
                // height plus spacing instead of at the top offset.
                if (gg.ᝀ().ᜉ())
                    r = gg.ᜟ().Y + halfInvOff + chart.ᜂ().ᜇ().ᝀ().ᜀ().fic.Height + doubleInvOff;
                else
                    r = gg.ᜟ().Y + halfInvOff;
                bounds.Width -= u.Width + doubleInvOff;
                break;
            case sprṢ.ᜂ:
                t = gg.ᜟ().X + halfInvOff;
                r = (gg.__n353581f5e56762bc03effb33() - u.Height) / 2;
                bounds.X += u.Width + doubleInvOff;
                bounds.Width -= u.Width + doubleInvOff;
                break;
            case sprṢ.ᜃ:
                int offsetX = chart.ᜂ().ᜡ();
                // Offsets are scaled so 4000 equals the full width or height of ᜟ(), e.g. offset
                // 1000 on a width of 400 gives 100; integer arithmetic drops the remainder.
                t = offsetX * gg.ᜟ().Width / 4000;
                int offsetY = chart.ᜂ().ᜠ();
                r = offsetY * gg.ᜟ().Height / 4000;
                break;
            case sprṢ.ᜄ:
                t = gg.ᜟ().Right - halfInvOff - u.Width;
                r = (gg.__n353581f5e56762bc03effb33() - u.Height) / 2;
                bounds.Width -= u.Width + doubleInvOff;
                break;
            case sprṢ.ᜅ:
                t = (gg.ᜢ() - u.Width) / 2;
                r = gg.ᜟ().Y + halfInvOff + chart.ᜂ().ᜇ().ᝀ().ᜀ().fic.Height + doubleInvOff;
                bounds.Y += u.Height + doubleInvOff;
                bounds.Height -= u.Height + doubleInvOff;
                break;
        }
        // The float coordinates are truncated into fic, and the returned point is read back from
        // fic so it matches what was stored.
        chart.ᜂ().fic.X = (int)t;
        chart.ᜂ().fic.Y = (int)r;
        chart.ᜂ().fic.Size = u;
        return new Point(chart.ᜂ().fic.X, chart.ᜂ().fic.Y);
    }

    /// <summary>
    /// Places the legend and cuts its space from the plot area.
    /// </summary>
    /// <param name="graph">The graph.</param>
    /// <param name="chart">The chart.</param>
    /// <param name="boxBorders">Initial rectangle in which the legend is located, later cut to show the next element.</param>
    /// <returns>The actual position.</returns>
    internal static Point PlaceLegend(RenderContext2 graph, CellContext2 chart, ref Rectangle boxBorders)
    {
        float xPos;
        float yPos;
        Size titleSize;
        int chartHeight;
        int chartWidth;
        int halfInvOff;
        int doubleInvOff;
        sprṢ tempCrap;

        xPos = 0;
        yPos = 0;
        // CalcLayoutSize also sets the chart's ᜂ(bool) flag, so it must run before DrawChartBody
        // reads the layout.
        titleSize = CalcLayoutSize(graph, chart);
        chartHeight = chart.ᜂ().ᜇ().__n353581f5e56762bc03effb33();
        chartWidth = chart.ᜂ().ᜇ().ᜢ();
        halfInvOff = sprᵣ.FirstCount;
        doubleInvOff = sprᵣ.ExtraSpacing;

        tempCrap = chart.ᜌ();

        // Works like PlaceAxisLabel but uses the whole chart's width and height instead of the ᜟ()
        // rectangle.
        switch (tempCrap)
        {
            case sprṢ.ᜀ:
                xPos = (chartWidth - titleSize.Width) / 2;
                yPos = chartHeight - halfInvOff - titleSize.Height;
                boxBorders.Height -= titleSize.Height + doubleInvOff;
                break;
            case sprṢ.ᜁ:
                xPos = chartWidth - halfInvOff - titleSize.Width;
                if (chart.ᜂ().ᜇ().ᝀ().ᜉ())
                    yPos = halfInvOff + chart.ᜂ().ᜇ().ᝀ().ᜀ().fic.Height + doubleInvOff;
                else
                    yPos = halfInvOff;
                boxBorders.Width -= titleSize.Width + doubleInvOff;
                // For position ᜁ, the plot area also moves down by the legend height when it is
                // more than three times that height.
                if (boxBorders.Height > titleSize.Height * 3)
                {
                    boxBorders.Y += titleSize.Height + doubleInvOff;
                    boxBorders.Height -= titleSize.Height + doubleInvOff;
                }
                break;
            case sprṢ.ᜂ:
                xPos = halfInvOff;
                yPos = (chartHeight - titleSize.Height) / 2;
                boxBorders.X += titleSize.Width + doubleInvOff;
                boxBorders.Width -= titleSize.Width + doubleInvOff;
                break;
            case sprṢ.ᜃ:
                // Position ᜃ takes the stored fiq() and fir() coordinates directly and leaves
                // boxBorders unchanged.
                xPos = chart.ᜂ().fiq();
                yPos = chart.ᜂ().fir();
                break;
            case sprṢ.ᜄ:
                xPos = chartWidth - halfInvOff - titleSize.Width;
                yPos = (chartHeight - titleSize.Height) / 2;
                boxBorders.Width -= titleSize.Width + doubleInvOff;
                break;
            case sprṢ.ᜅ:
                xPos = (chartWidth - titleSize.Width) / 2;
                yPos = halfInvOff + chart.ᜂ().ᜇ().ᝀ().ᜀ().fic.Height + doubleInvOff;
                boxBorders.Y += titleSize.Height + doubleInvOff;
                boxBorders.Height -= titleSize.Height + doubleInvOff;
                break;
        }

        chart.ᜂ().fic.X = (int)xPos;
        chart.ᜂ().fic.Y = (int)yPos;
        chart.ᜂ().fic.Size = titleSize;
        return new Point(chart.ᜂ().fic.X, chart.ᜂ().fic.Y);
    }

    /// <summary>
    /// Calculates the legend size.
    /// </summary>
    /// <param name="graph">The graph.</param>
    /// <param name="chart">The chart.</param>
    /// <returns>The legend size.</returns>
    internal static Size CalcLayoutSize(RenderContext2 graph, CellContext2 chart)
    {
        SizeF defaultSize;
        DataSeriesSource source;
        ShapeCore shape;
        SizeF available;
        SizeF rowSize;
        int width = 0;
        int height = 0;
        int margin;
        int spacing;
        int itemCount;

        defaultSize = GetDefaultSize(graph, chart);
        source = chart.ᜂ().ᜇ();
        shape = chart.ᜂ();

        // A shape whose ᜢ() is false keeps its stored size, but the flag is still set as the
        // measured branches set it: false for row positions, true for list positions, and ᜊ() for
        // ᜃ.
        if (!shape.ᜢ())
        {
            Size size = shape.ᜊ();
            switch (chart.ᜌ())
            {
                case sprṢ.ᜀ:
                case sprṢ.ᜅ:
                    chart.ᜂ(false);
                    break;
                case sprṢ.ᜁ:
                case sprṢ.ᜂ:
                case sprṢ.ᜄ:
                    chart.ᜂ(true);
                    break;
                case sprṢ.ᜃ:
                    chart.ᜂ(chart.ᜊ());
                    break;
            }
            return size;
        }

        margin = chart.ᜆ();
        spacing = chart.ᜐ();
        itemCount = chart.ᜃ().ᜂ();

        // Row layout is used for ᜅ, the zero value, and ᜃ when ᜊ() is false; everything else
        // becomes a vertical list.
        if (chart.ᜌ() == sprṢ.ᜅ || chart.ᜌ() == 0 || (chart.ᜌ() == sprṢ.ᜃ && !chart.ᜊ()))
        {
            // Rows may use the full chart width less two offsets, and at most half the chart
            // height less one offset.
            available = new SizeF((float)(source.ᜢ() - 2 * sprᵣ.FirstCount), (float)(source.ᜰ().__ne22aa5195d3e052c35b9387e() / 2 - sprᵣ.FirstCount));
            rowSize = MeasureSeriesRow(graph, chart, available);
            int cellWidth = MathHelper.ᜅ(defaultSize.Width + rowSize.Width);
            int usableWidth = MathHelper.ᜃ(available.Width) - margin;
            // Columns are the usable width over the widest marker-plus-text cell, with at least
            // one.
            int columns = usableWidth / cellWidth;
            if (columns == 0)
                columns = 1;

            SizeF blockSize = MeasureTextBlock(graph, chart, available);
            int rowWidth = MathHelper.ᜅ(defaultSize.Width * itemCount + blockSize.Width);
            // When one row of all items is wider than the usable width, a grid is sized with one
            // row height plus spacing per row and two margins.
            if (rowWidth > usableWidth)
            {
                chart.ᜂ(false);
                width = margin + columns * cellWidth + spacing;
                height = MathHelper.ᜅ((float)itemCount / (float)columns) * (MathHelper.ᜅ(rowSize.Height) + spacing) + 2 * margin;
                int maxHeight = source.ᜰ().__ne22aa5195d3e052c35b9387e() / 2 - sprᵣ.FirstCount;
                // When the grid is taller than the limit, the loop tries heights for 0, columns, 2
                // * columns and so on until a height exceeds the limit or all items are counted;
                // then it keeps that height on an exact fit or when everything was counted, or
                // else removes one row height plus spacing.
                if (height > maxHeight)
                {
                    int fitted = 0;
                    int shown = 0;
                    while (fitted <= maxHeight && shown <= itemCount)
                    {
                        fitted = MathHelper.ᜅ((float)shown / (float)columns) * (MathHelper.ᜅ(rowSize.Height) + spacing) + 2 * margin;
                        shown += columns;
                    }

                    if (shown >= itemCount || fitted == maxHeight)
                        height = fitted;
                    else if (fitted > maxHeight)
                        height = fitted - (MathHelper.ᜅ(rowSize.Height) + spacing);
                }
            }
            else
            {
                // One row fits: width is the row plus margin and spacing, height is the block plus
                // two margins.
                chart.ᜂ(false);
                width = margin + rowWidth + spacing;
                height = MathHelper.ᜅ(blockSize.Height + 2 * margin);
            }

            // Final cap at the chart height less two outer offsets.
            int limit = source.ᜰ().__ne22aa5195d3e052c35b9387e() - 2 * sprᵣ.FirstCount;
            if (height > limit)
                height = limit;
        }
        else
        {
            chart.ᜂ(true);
            int maxHeight = source.ᜰ().__ne22aa5195d3e052c35b9387e() - 2 * sprᵣ.FirstCount;
            // Vertical lists may use up to a third of the chart width.
            int maxWidth = source.ᜢ() / 3;
            available = new SizeF((float)maxWidth, (float)maxHeight);
            rowSize = MeasureSeriesRow(graph, chart, available);
            width = MathHelper.ᜅ(margin + defaultSize.Width + rowSize.Width);
            // Each item adds one row height plus spacing, e.g. margin 4, 5 items, rows of 14 and
            // spacing 2 pass 8 + 80 = 88 to MathHelper.ᜅ.
            height = MathHelper.ᜅ(2 * margin + itemCount * (rowSize.Height + spacing));
            if (width > maxWidth)
                width = maxWidth;
            if (height > maxHeight)
                height = maxHeight;
        }

        return new Size(width, height);
    }

    /// <summary>
    /// Gets the size of all visible legend texts placed in one row.
    /// </summary>
    /// <param name="graph">The canvas.</param>
    /// <param name="chart">The chart.</param>
    /// <param name="layoutArea">The layout area.</param>
    /// <returns>The row size.</returns>
    internal static SizeF MeasureTextBlock(RenderContext2 graph, CellContext2 chart, SizeF layoutArea)
    {
        SizeF trial = new SizeF(0f, 0f);
        SizeF entrySize;
        string name;
        sprṏ setNameOfSeries;
        int step;
        int counter;

        setNameOfSeries = chart.ᜃ();
        step = chart.ᜐ();

        for (counter = 0; counter < setNameOfSeries.Count; counter++)
        {
            name = setNameOfSeries.ᜁ(counter).Text();

            // Entries whose Selected() is true are skipped and add no width.
            if (setNameOfSeries.ᜁ(counter).Selected())
                continue;

            entrySize = TextMeasurer.ᜀ(graph, name, chart.ᜂ().__n31947bfb9e0da96472aaac41(), layoutArea);
            // Each text is padded by 2 * step, e.g. a 40-wide text with step 3 adds 46; widths are
            // summed as one row and height keeps the tallest.
            entrySize.Width += 2 * step;
            trial.Width += entrySize.Width;

            if (trial.Height < entrySize.Height)
                trial.Height = entrySize.Height;
        }

        return trial;
    }

    /// <summary>
    /// Gets the default size of a legend marker.
    /// </summary>
    /// <param name="graph">The graph.</param>
    /// <param name="chart">The chart.</param>
    /// <returns>The marker size.</returns>
    internal static SizeF GetDefaultSize(RenderContext2 graph, CellContext2 chart)
    {
        // When chart.ᜃ().ᜀ() holds, the chart's own ᜍ() size is used; otherwise the width is
        // chart.ᜏ() and the height is fiv().
        if (chart.ᜃ().ᜀ())
            return chart.ᜍ();

        return new SizeF((float)chart.ᜏ(), chart.ᜂ().fiv());
    }

    /// <summary>
    /// Gets the biggest size of the visible legend texts.
    /// </summary>
    /// <param name="graph">The canvas.</param>
    /// <param name="chart">The chart.</param>
    /// <param name="layoutArea">The layout area.</param>
    /// <returns>The biggest entry size.</returns>
    internal static SizeF MeasureSeriesRow(RenderContext2 graph, CellContext2 chart, SizeF layoutArea)
    {
        sprố serie;
        SizeF newSize;
        SizeF tSz;
        sprṏ entries;
        int step;
        int counter;

        layoutArea = new SizeF(layoutArea.Width, layoutArea.Height);
        entries = chart.ᜃ();
        newSize = new SizeF(0f, 0f);
        step = chart.ᜐ();

        for (counter = 0; counter < entries.Count; counter++)
        {
            serie = entries.ᜁ(counter);

            // Skips the same entries as MeasureTextBlock so both measure the same set.
            if (serie.Selected())
                continue;

            tSz = TextMeasurer.ᜀ(graph, serie.Text(), chart.ᜂ().__n31947bfb9e0da96472aaac41(), layoutArea);
            // Same 2 * step padding as MeasureTextBlock; the result keeps the widest and the
            // tallest entry separately.
            tSz.Width += 2 * step;

            if (newSize.Width < tSz.Width)
                newSize.Width = tSz.Width;
            if (newSize.Height < tSz.Height)
                newSize.Height = tSz.Height;
        }

        return newSize;
    }

    /// <summary>
    /// Draws the legend entries.
    /// </summary>
    /// <param name="graph">The graphics.</param>
    /// <param name="chart">The chart.</param>
    /// <param name="inverted">Whether inverted or none.</param>
    /// <param name="series">The series.</param>
    internal static void DrawChartBody(RenderContext2 graph, CellContext2 chart, bool inverted, ChartData series)
    {
        ArrayList entries;
        int entryCount;
        DataSeriesSource source;
        float cellHeight;
        SizeF markerSize;
        int margin;
        int spacing;
        float minGap;
        float maxGap;
        int rowsPerText;
        int areaWidth;
        int areaHeight;
        float distX;
        float distY;
        SizeF textSize;
        int cellWidth;
        SizeF layoutArea;
        SizeF blockSize;
        int totalWidth;
        bool singleRow;
        int columns;
        int rows;
        int usableWidth = 0;
        float xPos;
        float yPos;
        GraphicsState state;
        StringFormat format;
        sprố entry;
        string text;
        PointF textPos;

        #region Calculate the legend size

        chart.ᜂ().fis();
        // The entry order depends on chart.ᜈ() and the inverted flag, and index below follows that
        // order.
        entries = chart.ᜃ().ᜀ(chart.ᜈ(), inverted);
        entryCount = entries.Count;
        source = chart.ᜂ().ᜇ();
        chart.ᜂ().ᜐ();
        // A third of the chart height serves as the text box height in grid mode.
        cellHeight = source.__n353581f5e56762bc03effb33() / 3f;
        markerSize = GetDefaultSize(graph, chart);
        margin = chart.ᜆ();
        spacing = chart.ᜐ();
        minGap = chart.ᜉ();
        maxGap = chart.ᜅ();
        rowsPerText = 1;
        areaWidth = chart.ᜂ().fib.Width;
        areaHeight = chart.ᜂ().fib.Height;
        distX = 0f;
        distY = 0f;
        textSize = SizeF.Empty;
        cellWidth = 0;
        layoutArea = SizeF.Empty;
        // All visible texts are measured in one row against the full chart size to decide between
        // single row and grid.
        blockSize = MeasureTextBlock(graph, chart, new SizeF((float)source.ᜢ(), (float)source.__n353581f5e56762bc03effb33()));
        totalWidth = (int)(markerSize.Width * entryCount + blockSize.Width);
        singleRow = false;

        if (totalWidth > areaWidth - margin)
        {
            usableWidth = chart.ᜂ().fib.Width - margin;
            // In grid mode text may use the usable width less one marker width.
            int textWidth = usableWidth - (int)markerSize.Width;
            layoutArea = new SizeF((float)textWidth, cellHeight);
            textSize = MeasureSeriesRow(graph, chart, layoutArea);
            cellWidth = (int)(markerSize.Width + textSize.Width);
            columns = MathHelper.ᜄ((float)usableWidth / (float)cellWidth);
            if (columns < 1)
                columns = 1;

            rows = MathHelper.ᜅ((float)entryCount / (float)columns);
            // With several rows and more columns than rows, columns shrink to ceil(entries / rows)
            // to balance the rows, e.g. 7 entries with rows 2 and columns 6 give 4 columns, then
            // rows of 4 and 3.
            if (rows > 1 && columns > rows)
            {
                int fitted = (int)Math.Ceiling((double)((float)entryCount / (float)rows));
                if (fitted < columns)
                    columns = fitted;
            }

            // Spare width and height are shared evenly among columns and rows.
            distX = (float)(usableWidth - cellWidth * columns) / (float)columns;
            distY = (float)(areaHeight - textSize.Height * rows) / rows;
            // Ratio of the measured text height to fiv(), passed to MathHelper.ᜅ; it selects which
            // minimum gap applies below.
            rowsPerText = MathHelper.ᜅ(textSize.Height / chart.ᜂ().fiv());
        }
        else
        {
            columns = entryCount;
            rows = 1;
            // Single row: every entry gets its own share of the spare width.
            distX = (float)(areaWidth - margin - totalWidth) / (float)columns;
            distY = (float)(areaHeight - chart.ᜂ().fiv() * rows) / rows;
            singleRow = true;
        }

        // A negative horizontal gap is clamped to zero, while the vertical gap only has a lower
        // bound.
        if (distX < 0f)
            distX = 0f;

        // Text spanning more than one line uses the maxGap minimum, otherwise minGap.
        if (rowsPerText > 1)
        {
            if (distY < maxGap)
                distY = maxGap;
        }
        else
        {
            if (distY < minGap)
                distY = minGap;
        }

        #endregion

        #region Draw

        xPos = chart.ᜂ().fib.X;
        yPos = chart.ᜂ().fib.Y;
        // Starting at margin plus half a gap centres the entries, as each one is followed by a
        // full gap.
        xPos += margin;
        xPos += (float)distX / 2f;
        yPos += (float)distY / 2f;

        // The state saved here is handed back to graph.ᜀ after the loop, so the calls between it
        // are undone before returning.
        state = graph.ᜆ();
        graph.ᜊ();
        graph.ᜃ(chart.ᜂ().fib);
        // A new copy of the typographic format is used for all entry texts in this call.
        format = new StringFormat(StringFormat.GenericTypographic);

        for (int index = 0; index < entries.Count; index++)
        {
            entry = (sprố)entries[index];
            // Drawing stops at the first entry whose top lies below fib; later entries are not
            // drawn.
            if (yPos > chart.ᜂ().fib.Bottom)
                break;

            RectangleF markerArea = new RectangleF(xPos, yPos, markerSize.Width, markerSize.Height);
            DrawSeriesMarker(graph, chart, markerArea, entry);
            text = entry.Text();
            textPos = new PointF(xPos + markerSize.Width + spacing, yPos);

            if (singleRow)
            {
                // Single row: text is drawn at a point, then measured at its real width to place
                // the next entry.
                graph.ᜀ(text, entry.Font(), new SolidBrush(entry.Color()), textPos.X, textPos.Y, format);
                Size bounds = chart.ᜂ().fib.Size;
                // The measuring height is raised to at least fiv() + 1 so a short fib does not
                // shrink the measured width.
                if (bounds.Height < chart.ᜂ().fiv())
                    bounds.Height = MathHelper.ᜃ(chart.ᜂ().fiv() + 1f);

                SizeF drawn = TextMeasurer.ᜀ(graph, text, entry.Font(), bounds);
                xPos += markerSize.Width + drawn.Width + 2 * spacing;
                xPos += distX;
            }
            else
            {
                // Grid: text is drawn in the same fixed box for every cell, and the cursor moves
                // by whole cells, wrapping after every columns entries.
                float textWidth = MathHelper.ᜅ(layoutArea.Width);
                float textHeight = MathHelper.ᜅ(layoutArea.Height);
                RectangleF textArea = new RectangleF(textPos.X, textPos.Y, textWidth, textHeight);
                graph.ᜀ(text, entry.Font(), new SolidBrush(entry.Color()), textArea, format);
                xPos += cellWidth;
                xPos += distX;

                if ((index + 1) % columns == 0)
                {
                    xPos = chart.ᜂ().fib.X + margin + (float)distX / 2f;
                    yPos += textSize.Height;
                    yPos += distY;
                }
            }
        }

        graph.ᜀ(state);

        #endregion
    }

    /// <summary>
    /// Draws the marker of a legend entry.
    /// </summary>
    /// <param name="graph">The canvas.</param>
    /// <param name="chart">The chart.</param>
    /// <param name="bounds">The marker bounds.</param>
    /// <param name="entry">The legend entry.</param>
    internal static void DrawSeriesMarker(RenderContext2 graph, CellContext2 chart, RectangleF bounds, sprố entry)
    {
        float xPos;
        float yPos;
        PointF start;
        PointF end;
        ColumnInfo pn;
        ChartData aSerie;
        ColumnInfo pn2;
        float markerPos;
        float size2;
        RectangleF area;
        GraphicsPath flatten;
        int lineSize;

        // Caps legend line widths by the legend font size.
        lineSize = GetLineWidth(chart);

        // Border kind ᜁ draws only a horizontal line through the middle; the pen width is reduced
        // to lineSize only when wider, and the change is made on the Clone() result.
        if (entry.Border() == BorderStyle5.ᜁ)
        {
            start = new PointF(bounds.X, bounds.Y + bounds.Height / 2f);
            end = new PointF(bounds.Right, bounds.Y + bounds.Height / 2f);
            pn = (ColumnInfo)entry.Alignment().ᜆ().Clone();
            if (pn.ᜁ() > lineSize)
                pn.ᜉ().ᜀ((double)lineSize);
            pn.ᜀ(start, end);
            return;
        }

        // Kinds other than ᜁ and ᜀ draw no marker.
        if (entry.Border() != BorderStyle5.ᜀ)
            return;

        // Kind ᜀ draws from the series in Padding(), with its pen width capped by lineSize in the
        // same way.
        aSerie = entry.Padding();
        pn2 = (ColumnInfo)aSerie.ᜫ().Clone();
        if (pn2.ᜁ() > lineSize)
            pn2.ᜉ().ᜀ((double)lineSize);

        // Circle of diameter chart.ᜏ(), centred vertically; it is passed to the series' ᜎ() and
        // then to the pen.
        if (aSerie.ᜌ())
        {
            size2 = chart.ᜏ();
            area = new RectangleF(bounds.X, bounds.Y + (bounds.Height - size2) / 2f, size2, size2);
            flatten = new GraphicsPath();
            flatten.AddEllipse(area);
            aSerie.ᜎ().ᜀ(flatten);
            pn2.ᜀ(flatten);
            return;
        }

        // Rectangle of full bounds width and chart.ᜏ() height, centred vertically, passed to ᜎ()
        // and then to the pen.
        if (!aSerie.ᜐ())
        {
            size2 = chart.ᜏ();
            area = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - size2 / 2f, bounds.Width, size2);
            aSerie.ᜎ().ᜀ(area);
            pn2.ᜀ(area);
            return;
        }

        // Line and marker are both possible: the line is drawn when the pen's ᜂ() holds, and the
        // marker follows unless its ᜁ() is ᜅ.
        if (pn2.ᜂ())
            pn2.ᜀ(bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f);

        if (aSerie.oyj().ᜁ() == Alignment5.ᜅ)
            return;

        xPos = bounds.X + bounds.Width / 2f;
        yPos = bounds.Y + bounds.Height / 2f;

        // Marker size defaults to bounds.Height * ScaleFactors.ᜁ; the series size is used only
        // when it is non-zero and not larger.
        markerPos = bounds.Height * ScaleFactors.ᜁ;
        if (aSerie.oyj().ᜅ() != 0 && aSerie.oyj().ᜅ() <= bounds.Height * ScaleFactors.ᜁ)
            markerPos = aSerie.oyj().ᜅ();

        aSerie.oyj().ᜀ(xPos, yPos, markerPos);
    }

    /// <summary>
    /// Gets the line width of a legend marker from the legend font size.
    /// </summary>
    /// <param name="chart">The chart.</param>
    /// <returns>The line width.</returns>
    private static int GetLineWidth(CellContext2 chart)
    {
        int steps;
        int width;

        // Small legend text (fiv() of 8 or less) always uses width 1.
        if (chart.ᜂ().fiv() <= 8f)
            return 1;

        // steps counts font-size units above 8; the width is two for each value MathHelper.ᜅ gives
        // for steps / 5, plus one unless steps % 5 is 1 or 2.
        steps = MathHelper.ᜃ(chart.ᜂ().__n31947bfb9e0da96472aaac41().Size) - 8;
        width = MathHelper.ᜅ(steps / 5d) * 2;

        switch (steps % 5)
        {
            case 1:
            case 2:
                return width;
        }
        return width + 1;
    }

    #endregion
}
