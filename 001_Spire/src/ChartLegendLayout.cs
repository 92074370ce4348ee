/*
 * Works out the size and position of a chart legend and draws its entries onto a RenderContext2.
 * There are two paths. The per-point path (IsSupportedChartType, ComputeLegendSize,
 * ArrangeLegendInRect, RenderChartLegend, DrawDataPoint) lists each data point of a single series,
 * labelled by category, value label or running number. The per-entry path (ComputeLabelSize,
 * ArrangeAxisTitle, RenderLegend, DrawLegendEntry) lists the model's LabelList entries. Measuring
 * helpers return either the largest width and height, or a summed width for a one-line layout. The
 * arrange methods write Legend().Bounds and shrink the caller's area rectangle. The renderers call
 * Prepare and UpdateBounds before they read ContentBounds.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation.Collections;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

/// <summary>
/// Has only static members, so it is used purely as a holder of layout functions and never as a
/// value.
/// </summary>
internal struct ChartLegendLayout
{
    /// <summary>
    /// Inset applied inside the legend content edges. Left offsets add it once, and several width
    /// checks subtract it twice, once for each side.
    /// </summary>
    internal static int LegendPadding;
    /// <summary>
    /// Fraction of an entry's height used for per-point marker sizes and block widths. One minus
    /// this value (0.6) is how much of an entry may hang below the content bottom or overlap a
    /// neighbouring row.
    /// </summary>
    internal static float LabelScale;

    /// <summary>
    /// These are mutable statics, so a change made here or elsewhere affects every legend laid out
    /// afterwards.
    /// </summary>
    static ChartLegendLayout()
    {
        LegendPadding = 4;
        LabelScale = 0.4f;
    }

    /// <summary>
    /// Picks the per-point label source. It returns categories when the series groups by category
    /// and value labels otherwise. Callers index the result by zero-based point index.
    /// </summary>
    private static ArrayList GetLabels(ChartModel2 chart, ChartSeries3 series)
    {
        if (series.Grouping() != ChartGrouping.ByCategory)
            return chart.Series().ValueLabels();
        return chart.Series().Categories();
    }

    /// <summary>
    /// Returns null when there is no entry list, the list is empty or the entry is missing. Callers
    /// then fall back to the legend font.
    /// </summary>
    private static Font GetEntryFont(ChartModel model, int index)
    {
        LabelList entries = model.Entries();
        if (entries == null || entries.Count <= 0 || entries.GetEntry(index) == null)
            return null;
        return entries.GetEntry(index).Font();
    }

    /// <summary>
    /// Finds the widest and the tallest series label independently, so the result may pair one
    /// label's width with another's height.
    /// </summary>
    private static SizeF MeasureSeriesLabels(RenderContext2 context, ChartModel model)
    {
        ChartBuilder seriesList = model.Legend().Chart().Series();
        SizeF result = new SizeF(0f, 0f);
        for (int s = 0; s < seriesList.Count; s++)
        {
            ChartSeries3 current = seriesList.GetSeries(s);
            // Without entries, only each series name in the legend font is measured.
            if (model.Entries() == null || model.Entries().Count <= 0)
            {
                SizeF size = context.MeasureString(current.Name(), model.Legend().Font());
                if (result.Width < size.Width)
                    result.Width = size.Width;
                if (result.Height < size.Height)
                    result.Height = size.Height;
                continue;
            }
            // With entries, every series is measured against every entry, and the larger of the
            // entry-based and name-based sizes is kept.
            for (int i = 0; i < model.Entries().Count; i++)
            {
                DataLabel2 entry = model.Entries().GetEntry(i);
                SizeF entrySize;
                if (entry != null && entry.Font() != null && entry.Font().Name != null)
                    entrySize = context.MeasureString(entry.Font().Name, entry.Font());
                else
                    entrySize = context.MeasureString(current.Name(), model.Legend().Font());
                SizeF nameSize = context.MeasureString(current.Name(), model.Legend().Font());
                // The chosen value is the larger of the two measurements, so the result only
                // grows. With a result of 30, an entry of 25 and a name of 40, the width becomes
                // 40.
                if (result.Width < entrySize.Width || result.Width < nameSize.Width)
                    result.Width = entrySize.Width <= nameSize.Width ? nameSize.Width : entrySize.Width;
                if (result.Height < entrySize.Height || result.Height < nameSize.Height)
                    result.Height = entrySize.Height <= nameSize.Height ? nameSize.Height : entrySize.Height;
            }
        }
        return result;
    }

    /// <summary>
    /// Sizes all series names laid side by side. Widths add up and the height is the tallest name,
    /// so names 20 and 35 wide give a width of 55.
    /// </summary>
    internal static SizeF MeasureStackedSize(RenderContext2 context, ChartModel model)
    {
        ChartBuilder seriesList = model.Legend().Chart().Series();
        SizeF result = new SizeF(0f, 0f);
        for (int s = 0; s < seriesList.Count; s++)
        {
            ChartSeries3 current = seriesList.GetSeries(s);
            SizeF size = context.MeasureString(current.Name(), model.Legend().Font());
            result.Width += size.Width;
            if (result.Height < size.Height)
                result.Height = size.Height;
        }
        return result;
    }

    /// <summary>
    /// True as soon as one series is a line type and has its outline enabled. Otherwise false,
    /// including for an empty list.
    /// </summary>
    private static bool HasLineSeries(ChartBuilder seriesList)
    {
        for (int s = 0; s < seriesList.Count; s++)
        {
            ChartSeries3 current = seriesList.GetSeries(s);
            if (current.Outline().IsEnabled() && current.IsLineType())
                return true;
        }
        return false;
    }

    /// <summary>
    /// Size of the swatch drawn before each label. Its height is the tallest series label and its
    /// width is that height scaled by ChartMetrics.MarkerScale.
    /// </summary>
    internal static SizeF MeasureLegendEntry(RenderContext2 context, ChartModel model)
    {
        SizeF labelSize = MeasureSeriesLabels(context, model);
        float width = labelSize.Height * ChartMetrics.MarkerScale;
        float height = labelSize.Height;
        bool hasLines = HasLineSeries(model.Legend().Chart().Series());
        // If any series draws a line, every swatch gets the fixed ChartMetrics.LineMarkerWidth so
        // the line sample has room.
        if (hasLines)
            width = ChartMetrics.LineMarkerWidth;
        return new SizeF(width, height);
    }

    /// <summary>
    /// Recentres legend bounds that have already been sized, within the given area. Each position
    /// moves one or both axes. Positions that are not listed leave the bounds unchanged.
    /// </summary>
    internal static void PositionLegend(ChartModel model, Rectangle area)
    {
        Size size = model.Legend().Bounds.Size;
        int height = area.Height;
        int width = area.Width;
        int margin = ChartLayoutHelper2.FirstTotal;
        int gap = ChartLayoutHelper2.ExtraGap;
        switch (model.Position())
        {
            case LegendPosition.Bottom:
                // Integer division centres the legend: a 300-wide area and a 101-wide legend give
                // an offset of 199 / 2 = 99.
                model.Legend().Bounds.X = area.X + (width - size.Width) / 2;
                break;
            case LegendPosition.Corner:
                // In the corner, Y is moved below the title only when the title is visible. X is
                // left as it was.
                if (model.Legend().Chart().Title().IsVisible())
                    model.Legend().Bounds.Y = margin + model.Legend().Chart().Title().Label().Bounds.Height + gap;
                break;
            case LegendPosition.Left:
            case LegendPosition.Right:
                model.Legend().Bounds.Y = area.Y + (height - size.Height) / 2;
                break;
            case LegendPosition.Top:
                model.Legend().Bounds.X = area.X + (width - size.Width) / 2;
                model.Legend().Bounds.Y = margin + model.Legend().Chart().Title().Label().Bounds.Height + gap;
                break;
        }
    }

    internal static void DrawSeriesMarker(RenderContext2 context, RectangleF rect, ChartSeries3 series)
    {
        series.ChartType();
        // The outline is cloned so that capping its width here leaves the series' own outline
        // unchanged.
        OutlineFormat outline = (OutlineFormat)series.Outline().Clone();
        // Adds 0.5, rounds half to even and caps at 2. A width of 0.75 becomes 1.25, then 1. A
        // width of 3 becomes 3.5, then 4, then 2.
        int lineWidth = MathHelper.ToInt(Math.Round(outline.ComputeWidth() + 0.5, 0));
        if (lineWidth > 2)
            lineWidth = 2;
        outline.Line().SetWidth((double)lineWidth);

        // Bubble series get a circle whose diameter is the rectangle width, centred vertically in
        // the rectangle.
        if (series.IsBubble())
        {
            float size = rect.Width;
            RectangleF circle = new RectangleF(rect.X, rect.Y + (rect.Height - size) / 2f, size, size);
            GraphicsPath path = new GraphicsPath();
            path.AddEllipse(circle);
            series.Fill().FillPath(path);
            outline.DrawPath(path);
            return;
        }

        // Other non-line series get a square of side rect.Width, centred vertically the same way.
        if (!series.IsLineType())
        {
            float size = rect.Width;
            RectangleF box = new RectangleF(rect.X, rect.Y + (rect.Height - size) / 2f, size, size);
            series.Fill().FillRectangle(box);
            outline.DrawRectangle(box);
            return;
        }

        // Line series get a horizontal stroke through the middle of the rectangle, but only when
        // the series outline is enabled.
        if (series.Outline().IsEnabled())
            outline.DrawLine(new PointF(rect.X, rect.Y + rect.Height / 2f), new PointF(rect.X + rect.Width, rect.Y + rect.Height / 2f));

        if (!series.Marker().IsVisible())
            return;

        float centerX = rect.X + rect.Width / 2f;
        float centerY = rect.Y + rect.Height / 2f;
        // The marker may not exceed the rectangle height times ChartMetrics.MarkerScale, so large
        // series markers are shrunk to fit the swatch.
        float maxSize = rect.Height * ChartMetrics.MarkerScale;
        float markerSize = series.Marker().Size();
        if (markerSize > maxSize)
            markerSize = maxSize;
        series.Marker().Draw(centerX, centerY, markerSize);
    }

    /// <summary>
    /// Maps a point index to a marker shape. Index -1 gives a diamond, and bubble charts always
    /// give a circle.
    /// </summary>
    internal static ChartFlag GetMarkerShape(ChartSeries3 series, int index)
    {
        if (index == -1)
            return ChartFlag.Diamond;
        if (series.ChartType() == ChartType_Chart.Bubble)
            return ChartFlag.Circle;
        // Other indices cycle through nine shapes: 0 maps to 2 (Square), 8 to 10 (Plus) and 9 back
        // to Square. A negative index other than -1 keeps its sign under %, so -3 becomes -1 and
        // falls to None.
        index %= 9;
        index += 2;
        switch (index)
        {
            case 2:
                return ChartFlag.Square;
            case 3:
                return ChartFlag.Diamond;
            case 4:
                return ChartFlag.Triangle;
            case 5:
                return ChartFlag.X;
            case 6:
                return ChartFlag.Star;
            case 7:
                return ChartFlag.Circle;
            case 8:
                return ChartFlag.Dot;
            case 9:
                return ChartFlag.Dash;
            case 10:
                return ChartFlag.Plus;
            default:
                return ChartFlag.None;
        }
    }

    /// <summary>
    /// Decides whether the per-point legend applies. It requires exactly one series, a chart type
    /// from the list below, and points that differ in appearance unless VaryColors is set.
    /// </summary>
    internal static bool IsSupportedChartType(ChartModel2 chart)
    {
        if (chart.Series().Count != 1)
            return false;

        ChartSeries3 series = chart.Series().GetSeries(0);
        ChartType_Chart[] types = new ChartType_Chart[]
        {
            ChartType_Chart.Column,
            ChartType_Chart.Column100PercentStacked,
            ChartType_Chart.Column3D,
            ChartType_Chart.Column3D100PercentStacked,
            ChartType_Chart.Column3DClustered,
            ChartType_Chart.Column3DStacked,
            ChartType_Chart.ColumnStacked,
            ChartType_Chart.Bar,
            ChartType_Chart.Bar100PercentStacked,
            ChartType_Chart.Bar3D100PercentStacked,
            ChartType_Chart.Bar3DClustered,
            ChartType_Chart.BarStacked,
            ChartType_Chart.Line,
            ChartType_Chart.Line100PercentStacked,
            ChartType_Chart.Line100PercentStackedWithDataMarkers,
            ChartType_Chart.Line3D,
            ChartType_Chart.LineStacked,
            ChartType_Chart.LineStackedWithDataMarkers,
            ChartType_Chart.LineWithDataMarkers,
            ChartType_Chart.Scatter,
            ChartType_Chart.ScatterConnectedByCurvesWithDataMarker,
            ChartType_Chart.ScatterConnectedByCurvesWithoutDataMarker,
            ChartType_Chart.ScatterConnectedByLinesWithDataMarker,
            ChartType_Chart.ScatterConnectedByLinesWithoutDataMarker,
            ChartType_Chart.Radar,
            ChartType_Chart.RadarFilled,
            ChartType_Chart.RadarWithDataMarkers,
            ChartType_Chart.Bubble,
            ChartType_Chart.Bubble3D,
            ChartType_Chart.Cylinder,
            ChartType_Chart.Cylinder100PercentStacked,
            ChartType_Chart.CylindricalBar,
            ChartType_Chart.CylindricalBar100PercentStacked,
            ChartType_Chart.CylindricalBarStacked,
            ChartType_Chart.CylindricalColumn3D,
            ChartType_Chart.CylinderStacked,
            ChartType_Chart.Cone,
            ChartType_Chart.Cone100PercentStacked,
            ChartType_Chart.ConeStacked,
            ChartType_Chart.ConicalBar,
            ChartType_Chart.ConicalBar100PercentStacked,
            ChartType_Chart.ConicalBarStacked,
            ChartType_Chart.ConicalColumn3D,
            ChartType_Chart.Pyramid,
            ChartType_Chart.Pyramid100PercentStacked,
            ChartType_Chart.PyramidBar,
            ChartType_Chart.PyramidBar100PercentStacked,
            ChartType_Chart.PyramidBarStacked,
            ChartType_Chart.PyramidColumn3D,
            ChartType_Chart.PyramidStacked
        };

        // Linear search. If the loop finishes without a break, index equals types.Length and the
        // type is not in the list.
        int index = 0;
        for (; index < types.Length; index++)
        {
            if (series.ChartType() == types[index])
                break;
        }
        if (index == types.Length)
            return false;

        PointCollection points = series.Points();
        series.ChartType();
        // VaryColors alone is enough, even with no points.
        if (series.VaryColors())
            return true;
        // With no points and no VaryColors, there is nothing to list per point.
        if (points.Count <= 0)
            return false;
        // When every point looks the same, per-point entries would be identical, so the check
        // fails.
        if (ArePointsUniform(points))
            return false;
        return true;
    }

    /// <summary>
    /// Compares every point with point 0 on fill, outline and marker, and stops at the first
    /// difference. Collections with zero or one point count as uniform.
    /// </summary>
    private static bool ArePointsUniform(PointCollection points)
    {
        for (int i = 1; i < points.Count; i++)
        {
            if (!points.GetPoint(0).Fill().IsSameAs(points.GetPoint(i).Fill()))
                return false;
            if (!points.GetPoint(0).Outline().IsSameAs(points.GetPoint(i).Outline()))
                return false;
            if (!points.GetPoint(0).Marker().IsSameAs(points.GetPoint(i).Marker()))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Draws one legend entry per point of the given series: a swatch from DrawDataPoint followed
    /// by its label. The layout is either a single row or a grid of columns, chosen by whether all
    /// entries fit on one line.
    /// </summary>
    internal static void RenderChartLegend(RenderContext2 context, ChartModel model, ChartSeries3 series)
    {
        // These refresh and bound updates run before ContentBounds is read below. Without them,
        // widths and heights would come from stale bounds.
        model.Legend().Prepare();
        ChartModel2 chart = model.Legend().Chart();
        chart.Refresh();
        PointCollection points = series.Points();
        chart.Layout().Update();
        model.Legend().UpdateBounds();
        SizeF entrySize = MeasureLegendEntry(context, model);
        SizeF totalSize = MeasureLegendTotal(context, model, series);
        // A grid cell is the swatch plus the widest label. The cell height is the taller of the
        // swatch and the tallest label.
        int itemWidth = (int)(entrySize.Width + totalSize.Width);
        int itemHeight = (int)(entrySize.Height > totalSize.Height ? entrySize.Height : totalSize.Height);
        int areaWidth = model.Legend().ContentBounds.Width;
        int areaHeight = model.Legend().ContentBounds.Height;
        // Counts how many cells fit across, with a minimum of 1. An area 200 wide with padding 4
        // and cells 48 wide gives 196 / 48 = 4 columns.
        int columns = (areaWidth - LegendPadding) / itemWidth;
        if (columns <= 0)
            columns = 1;
        // Rows round up: 10 points in 4 columns need 3 rows.
        int rows = MathHelper.Ceiling((float)points.Count / (float)columns);
        int spacing = model.Spacing();
        // The division is done in integers before the result is stored as a float. Leftover width
        // 200 - 192 = 8 over 4 columns gives a gap of 2.
        float gapX = (areaWidth - itemWidth * columns) / columns;
        if (gapX < 0f)
            gapX = 0f;
        // Vertical leftover per row, truncated. It goes negative when the rows do not fit.
        float gapY = (int)((areaHeight - 2 * LegendPadding - totalSize.Height * rows) / rows);
        // Caps row overlap at 60% of the entry height. An entry 20 high lets gapY go no lower than
        // -12.
        if (gapY < 0f && -gapY > entrySize.Height * (1f - LabelScale))
            gapY = -entrySize.Height * (1f - LabelScale);

        bool wrapped = false;
        SizeF namesSize = MeasureSeriesNames(context, model, series);
        // Width needed to put every swatch and every label on one line.
        int lineWidth = (int)(entrySize.Width * points.Count + namesSize.Width);
        if (lineWidth > areaWidth - LegendPadding * 2)
        {
            // A multi-row grid is kept unless the area holds fewer than two cell heights (integer
            // division). In that case a single row is forced and the cell width is remeasured from
            // the first label only.
            if (areaHeight / itemHeight <= 1)
            {
                rows = 1;
                SizeF columnSize = MeasureLegendColumn(context, model, series, rows);
                itemWidth = (int)(entrySize.Width + columnSize.Width);
                int freeWidth = areaWidth - itemWidth * columns;
                // Spreads the leftover width over the columns, with a gap of at least 1.
                gapX = freeWidth / columns > 1 ? freeWidth / columns : 1;
                // With exactly two columns, the leftover is split into three so the outer margins
                // and the middle gap are equal. The flag makes the first cell start a full gap in.
                if (columns == 2)
                {
                    gapX = freeWidth / (columns + 1) > 1 ? freeWidth / (columns + 1) : 1;
                    wrapped = true;
                }
            }
        }
        else
        {
            // Single-line case: the leftover width is shared between the points, and the whole
            // content height is the row gap.
            columns = 1;
            rows = 1;
            int freeWidth = areaWidth - LegendPadding * 2 - lineWidth;
            gapX = freeWidth / points.Count > 1 ? freeWidth / points.Count : 1;
            gapY = (int)((areaHeight - totalSize.Height * rows) / rows);
        }

        float left = model.Legend().ContentBounds.X + LegendPadding;
        float top = model.Legend().ContentBounds.Y;
        if (wrapped)
            left += gapX;
        else
            left += gapX / 2f;
        // Half the row gap goes above the first row, which centres the rows vertically.
        top += gapY / 2f;

        ArrayList labels = GetLabels(chart, series);
        int areaTop = model.Legend().ContentBounds.Y;
        int areaBottom = model.Legend().ContentBounds.Y + model.Legend().ContentBounds.Height;

        // The loop runs from 1 so that index doubles as the default label number. Point lookups
        // use index - 1.
        for (int index = 1; index <= points.Count; index++)
        {
            // Stops drawing once more than 40% of an entry would be cut off. With the bottom at
            // 100 and an entry 20 high, top 88 is drawn and top 89 stops the loop.
            if (top + entrySize.Height * (1f - LabelScale) > areaBottom)
                return;
            // A top outside the content area is pulled back to the top edge.
            if (top < areaTop || top >= areaBottom)
                top = areaTop;

            RectangleF markerRect = new RectangleF(left, top, entrySize.Width, entrySize.Height);
            float textWidth = (areaWidth - LegendPadding) / columns;
            float textHeight = totalSize.Height;
            // Shortens the text box by the amount the entry overhangs the bottom edge.
            if (top + entrySize.Height > areaBottom)
                textHeight -= top + entrySize.Height - areaBottom;
            RectangleF textRect = new RectangleF(left + entrySize.Width + spacing, top, textWidth, textHeight);

            // Skips an entry whose rounded text bottom reaches the area bottom, unless the text
            // height is exactly twice the entry height. Because continue also skips the advance
            // below, the next point is tried in the same slot.
            if ((int)(top + 0.5) + (int)(textHeight + 0.5) >= areaBottom && entrySize.Height * 2f != textHeight)
                continue;

            DrawDataPoint(context, markerRect, series, index - 1);
            // The label is the 1-based number when there are no labels, the formatted label when
            // one exists for the point, and a fixed string when there are labels but fewer than
            // there are points.
            string text = index.ToString();
            if (index - 1 < labels.Count)
                text = FormatLabel((ChartElement2)(Item)labels[index - 1], chart.Use1904Dates());
            else if (labels.Count != 0)
                text = TextLineFormatCollection.DecodeText("ᤸ", 6);

            Font entryFont = GetEntryFont(model, index - 1);
            SizeF textSize;
            if (entryFont != null)
            {
                textSize = context.MeasureString(text, entryFont);
                context.DrawString(text, entryFont, new SolidBrush(model.Legend().TextColor()), textRect);
            }
            else
            {
                textSize = context.MeasureString(text, model.Legend().Font());
                context.DrawString(text, model.Legend().Font(), new SolidBrush(model.Legend().TextColor()), textRect);
            }

            // Grid stepping: move one cell right, and at the end of each full row return to the
            // first column and move down.
            if (lineWidth > areaWidth - LegendPadding)
            {
                left += itemWidth;
                left += gapX;
                if (index % columns == 0)
                {
                    left = model.Legend().ContentBounds.X + LegendPadding + gapX / 2f;
                    // Rows step by label height plus gap. When all the labels fit in the area
                    // height, the area height is shared evenly between them instead.
                    if (labels == null || labels.Count <= 0 || totalSize.Height * labels.Count > areaHeight)
                        top += totalSize.Height + gapY;
                    else
                        top += areaHeight / labels.Count;
                }
            }
            else
            {
                // Single-line stepping advances by the swatch plus the actual text width, so
                // labels pack tightly.
                left += entrySize.Width + textSize.Width;
                left += gapX;
            }
        }
    }

    /// <summary>
    /// Draws one point's swatch with that point's own fill, outline and marker. When the point has
    /// no entry, the series default point is used.
    /// </summary>
    internal static void DrawDataPoint(RenderContext2 context, RectangleF rect, ChartSeries3 series, int index)
    {
        series.ChartType();
        DataPoint3 point = series.Points().GetPoint(index);
        if (point == null)
            point = series.DefaultPoint();

        if (series.IsBubble())
        {
            // The bubble diameter comes from the legend model's marker size, not from the
            // rectangle, and the circle is centred vertically.
            float size = series.Parent().LegendModel().MarkerSize();
            RectangleF circle = new RectangleF(rect.X, rect.Y + (rect.Height - size) / 2f, size, size);
            GraphicsPath path = new GraphicsPath();
            path.AddEllipse(circle);
            point.Fill().FillPath(path);
            point.Outline().DrawPath(path);
            return;
        }

        // Non-line points get a bar the full width and half the height, centred. A rectangle 12
        // high at y 0 gives a bar at y 3, 6 high.
        if (!series.IsLineType())
        {
            float width = rect.Width;
            float height = rect.Height / 2f;
            RectangleF box = new RectangleF(rect.X, rect.Y + rect.Height / 2f - height / 2f, width, height);
            point.Fill().FillRectangle(box);
            point.Outline().DrawRectangle(box);
            return;
        }

        // The stroke is drawn only if the series outline is enabled, but it uses the point's
        // outline.
        if (series.Outline().IsEnabled())
            point.Outline().DrawLine(rect.X, rect.Y + rect.Height / 2f, rect.X + rect.Width, rect.Y + rect.Height / 2f);

        if (!point.Marker().IsVisible())
            return;

        float centerX = rect.X + rect.Width / 2f;
        float centerY = rect.Y + rect.Height / 2f;
        float markerSize;
        // A marker size of 0 becomes 40% of the rectangle height, and a size within that limit is
        // kept as it is.
        if (series.Marker().Size() == 0)
        {
            markerSize = rect.Height * LabelScale;
        }
        else if (series.Marker().Size() <= rect.Height * LabelScale)
        {
            markerSize = series.Marker().Size();
        }
        else
        {
            // Larger markers grow the limit by their share of the plot area height, capped at 1,
            // so they reach at most 80% of the height. With height 20, size 10 and plot height
            // 200, the result is 8 × 1.05 = 8.4.
            float ratio = series.Marker().Size() / series.Parent().PlotArea().Height();
            if (ratio > 1f)
                ratio = 1f;
            markerSize = rect.Height * LabelScale * (1f + ratio);
        }
        point.Marker().Draw(centerX, centerY, markerSize);
    }

    /// <summary>
    /// Largest label width and height over all points, using the same label choice as the renderer.
    /// </summary>
    internal static SizeF MeasureLegendItems(RenderContext2 context, ChartModel model, ChartSeries3 series)
    {
        PointCollection points = series.Points();
        SizeF result = new SizeF(0f, 0f);
        ChartModel2 chart = model.Legend().Chart();
        ArrayList labels = GetLabels(chart, series);

        // With no labels, the running numbers 1 to n are measured instead.
        if (labels.Count <= 0)
        {
            for (int number = 1; number <= points.Count; number++)
            {
                SizeF size = context.MeasureString(number.ToString(), model.Legend().Font());
                if (result.Width < size.Width)
                    result.Width = size.Width;
                if (result.Height < size.Height)
                    result.Height = size.Height;
            }
            return result;
        }

        for (int i = 0; i < points.Count; i++)
        {
            SizeF size;
            // When there are fewer labels than points, every point is measured with the same fixed
            // string.
            if (labels.Count < points.Count)
            {
                size = context.MeasureString(TextLineFormatCollection.DecodeText("Ἶ", 12), model.Legend().Font());
            }
            else
            {
                string text = FormatLabel((ChartElement2)(Item)labels[i], chart.Use1904Dates());
                Font entryFont = GetEntryFont(model, i);
                size = context.MeasureString(text, entryFont ?? model.Legend().Font());
            }
            if (result.Width < size.Width)
                result.Width = size.Width;
            if (result.Height < size.Height)
                result.Height = size.Height;
        }
        return result;
    }

    /// <summary>
    /// Column size covering every point of the series.
    /// </summary>
    internal static SizeF MeasureLegendTotal(RenderContext2 context, ChartModel model, ChartSeries3 series)
    {
        return MeasureLegendColumn(context, model, series, series.Points().Count);
    }

    /// <summary>
    /// Like MeasureLegendItems, but only the first count points are measured, and labels wrap to
    /// and are clamped by the legend bounds width. Callers pass either the point count or 1.
    /// </summary>
    internal static SizeF MeasureLegendColumn(RenderContext2 context, ChartModel model, ChartSeries3 series, int count)
    {
        PointCollection points = series.Points();
        SizeF result = new SizeF(0f, 0f);
        ChartModel2 chart = model.Legend().Chart();
        ArrayList labels = GetLabels(chart, series);

        if (labels.Count <= 0)
        {
            for (int number = 1; number <= count; number++)
            {
                SizeF size = context.MeasureString(number.ToString(), model.Legend().Font());
                if (result.Width < size.Width)
                    result.Width = size.Width;
                if (result.Height < size.Height)
                    result.Height = size.Height;
            }
            return result;
        }

        // When labels are at least as many as points, count must not exceed the label count. Both
        // callers keep it within the point count.
        for (int i = 0; i < count; i++)
        {
            SizeF size;
            if (labels.Count < points.Count)
            {
                size = context.MeasureString(TextLineFormatCollection.DecodeText("ᤸ", 6), model.Legend().Font());
            }
            else
            {
                string text = FormatLabel((ChartElement2)(Item)labels[i], chart.Use1904Dates());
                Font font = GetEntryFont(model, i) ?? model.Legend().Font();
                size = MeasureWrappedText(context, text, model.Legend().Bounds.Width, font);
            }
            if (result.Width < size.Width)
                result.Width = model.Legend().Bounds.Width < size.Width ? model.Legend().Bounds.Width : size.Width;
            if (result.Height < size.Height)
                result.Height = size.Height;
        }
        return result;
    }

    /// <summary>
    /// Estimates the wrapped height of text in maxWidth. The width returned is the unwrapped width,
    /// and callers clamp it.
    /// </summary>
    private static SizeF MeasureWrappedText(RenderContext2 context, string text, int maxWidth, Font font)
    {
        int lineCount = 1;
        SizeF size = context.MeasureString(text, font);
        // If the text fits on one line, the single-line size is returned unchanged.
        if (!(size.Width > maxWidth))
            return size;

        string[] words = text.Split(new char[] { ' ' });
        string line = "";
        for (int i = 0; i < words.Length; i++)
        {
            // Words are re-joined one at a time with a separator string. For the last word, the
            // final character is dropped before measuring.
            line = line + words[i] + TextLineFormatCollection.DecodeText("᜶", 4);
            if (i == words.Length - 1)
                line = line.Substring(0, line.Length - 1);
            SizeF lineSize = context.MeasureString(line, font);
            // When the growing line overflows, the current word starts a new line. With maxWidth
            // 50 and words 30 wide each, three words count as 3 lines.
            if (lineSize.Width > maxWidth)
            {
                line = words[i] + TextLineFormatCollection.DecodeText("᜶", 4);
                lineCount++;
            }
        }
        // Height is the single-line height times the line count.
        size.Height = size.Height * lineCount;
        return size;
    }

    /// <summary>
    /// Builds a label for multi-level categories. Each parent's text is prepended with a separator,
    /// outermost first: a parent "North" over "Q1" gives North, separator, Q1.
    /// </summary>
    private static string FormatLabel(ChartElement2 element, bool use1904Dates)
    {
        string text = FormatElement(element, use1904Dates);
        while (element.Parent() != null)
        {
            element = element.Parent();
            text = FormatElement(element, use1904Dates) + TextLineFormatCollection.DecodeText("晅", 19) + text;
        }
        return text;
    }

    private static string FormatElement(ChartElement2 element, bool use1904Dates)
    {
        string format = element.NumberFormat();
        if (element.IsDate())
        {
            double serial = Convert.ToDouble(element.Value());
            DateTime date = MathHelper.FromOADate(serial, use1904Dates);
            return NumberFormatter.FormatValue((object)date, format, false);
        }
        return NumberFormatter.FormatValue(element.Value(), format, false);
    }

    /// <summary>
    /// Total width of all point labels on one line (widths summed) and the tallest label height.
    /// </summary>
    internal static SizeF MeasureSeriesNames(RenderContext2 context, ChartModel model, ChartSeries3 series)
    {
        ChartModel2 chart = model.Legend().Chart();
        PointCollection points = series.Points();
        SizeF result = new SizeF(0f, 0f);
        ArrayList labels = GetLabels(chart, series);

        // With no labels, the running numbers are measured, each in its entry font if one exists.
        if (labels.Count <= 0)
        {
            for (int number = 1; number <= points.Count; number++)
            {
                Font font = GetEntryFont(model, number - 1) ?? model.Legend().Font();
                SizeF size = context.MeasureString(number.ToString(), font);
                result.Width += size.Width;
                if (result.Height < size.Height)
                    result.Height = size.Height;
            }
            return result;
        }

        // Iterates over the labels, not the points. When there are fewer labels than points, each
        // label slot is measured as the fixed string.
        for (int i = 0; i < labels.Count; i++)
        {
            SizeF size;
            if (labels.Count < points.Count)
            {
                size = context.MeasureString(TextLineFormatCollection.DecodeText("Ἶ", 12), model.Legend().Font());
            }
            else
            {
                string text = FormatLabel((ChartElement2)(Item)labels[i], chart.Use1904Dates());
                Font entryFont = GetEntryFont(model, i);
                size = context.MeasureString(text, entryFont ?? model.Legend().Font());
            }
            result.Width += size.Width;
            if (result.Height < size.Height)
                result.Height = size.Height;
        }
        return result;
    }

    /// <summary>
    /// Block whose height is the tallest item label and whose width is 40% of that height. A height
    /// of 15 gives a 6 × 15 block.
    /// </summary>
    internal static SizeF MeasureLegendBlock(RenderContext2 context, ChartModel model, ChartSeries3 series)
    {
        SizeF itemsSize = MeasureLegendItems(context, model, series);
        float width = itemsSize.Height * LabelScale;
        float height = itemsSize.Height;
        return new SizeF(width, height);
    }

    /// <summary>
    /// Auto-sizes the per-point legend. A legend without auto size returns its stored size
    /// unchanged.
    /// </summary>
    internal static Size ComputeLegendSize(RenderContext2 context, ChartModel model, ChartSeries3 series)
    {
        if (!model.Legend().IsAutoSize())
            return model.Legend().GetSize();

        PointCollection points = series.Points();
        ChartModel2 chart = model.Legend().Chart();
        int width;
        int height;

        if (model.Position() == LegendPosition.Top || model.Position() == LegendPosition.Bottom)
        {
            SizeF entrySize = MeasureLegendEntry(context, model);
            SizeF itemsSize = MeasureLegendItems(context, model, series);
            // The +1 makes up for truncating the float sum to an integer.
            int itemWidth = (int)(entrySize.Width + itemsSize.Width) + 1;
            // Width available across the plot area, after both margins and the padding.
            int available = chart.PlotArea().Width() - 2 * ChartLayoutHelper2.FirstTotal - LegendPadding;
            int columns = available / itemWidth;
            if (columns == 0)
                columns = 1;
            SizeF namesSize = MeasureSeriesNames(context, model, series);
            int lineWidth = (int)(entrySize.Width * points.Count + namesSize.Width) + 1;
            if (lineWidth > available)
            {
                // Rows are balanced. 9 points in 4 columns need 3 rows, and ceil(9 / 3) = 3 per
                // row, so the legend is 3 cells wide rather than 4.
                int rows = MathHelper.Ceiling((double)points.Count / (double)columns);
                int perRow = MathHelper.Ceiling((double)points.Count / (double)rows);
                width = LegendPadding + perRow * itemWidth;
                height = rows * (int)namesSize.Height + 2 * LegendPadding;
            }
            else
            {
                // Everything fits on one line: the line width plus padding, and one row of height
                // plus padding above and below.
                width = LegendPadding + lineWidth;
                height = (int)namesSize.Height + 2 * LegendPadding;
            }
        }
        else
        {
            SizeF entrySize = MeasureLegendEntry(context, model);
            SizeF itemsSize = MeasureLegendItems(context, model, series);
            // Left or right legends stack the points in a column no wider than the chart. The
            // height is one row per point plus padding above and below.
            width = (int)(LegendPadding + entrySize.Width + itemsSize.Width) + 1;
            height = (int)(itemsSize.Height + 2 * LegendPadding + (points.Count - 1) * itemsSize.Height);
            if (width > chart.Width())
                width = chart.Width();
        }

        // Height never exceeds the plot area height minus both margins.
        int maxHeight = chart.PlotArea().Height() - 2 * ChartLayoutHelper2.FirstTotal;
        if (height > maxHeight)
            height = maxHeight;
        return new Size(width, height);
    }

    /// <summary>
    /// Sizes the per-point legend, places it against the chart bounds for its position, and shrinks
    /// area by the legend plus a gap so the plot does not overlap it.
    /// </summary>
    internal static Point ArrangeLegendInRect(RenderContext2 context, ChartModel model, ChartSeries3 series, ref Rectangle area)
    {
        ChartModel2 chart = model.Legend().Chart();
        float x = 0f;
        float y = 0f;
        Size size = ComputeLegendSize(context, model, series);
        int margin = ChartLayoutHelper2.FirstTotal;
        int gap = ChartLayoutHelper2.ExtraGap;
        model.Legend().Bounds.Size = size;

        switch (model.Position())
        {
            case LegendPosition.Bottom:
                // Bottom and Top centre on chart width using integer division, measured from 0
                // rather than from the chart bounds X.
                x = (chart.Width() - size.Width) / 2;
                y = chart.Bounds().Bottom - margin - size.Height;
                area.Height -= size.Height + gap;
                break;
            case LegendPosition.Corner:
                x = chart.Bounds().Right - margin - size.Width;
                if (chart.Title().IsVisible())
                    y = chart.Bounds().Y + margin + chart.Title().Label().Bounds.Height + gap;
                else
                    y = chart.Bounds().Y + margin;
                // Corner sits at the right, below the title when the title is visible, and only
                // narrows the area.
                area.Width -= size.Width + gap;
                break;
            case LegendPosition.Left:
                x = chart.Bounds().X + margin;
                y = (chart.Height() - size.Height) / 2;
                area.X += size.Width + gap;
                area.Width -= size.Width + gap;
                break;
            // Offsets are in 1/4000 of the chart bounds: OffsetX 1000 on a width of 800 places x
            // at 200. The area is not changed.
            case LegendPosition.NotDocked:
                x = model.Legend().OffsetX() * chart.Bounds().Width / 4000;
                y = model.Legend().OffsetY() * chart.Bounds().Height / 4000;
                break;
            case LegendPosition.Right:
                x = chart.Bounds().Right - margin - size.Width;
                y = (chart.Height() - size.Height) / 2;
                area.Width -= size.Width + gap;
                break;
            case LegendPosition.Top:
                x = (chart.Width() - size.Width) / 2;
                // Top adds the title label's bounds height and the gap below the margin.
                y = chart.Bounds().Y + margin + chart.Title().Label().Bounds.Height + gap;
                area.Y += size.Height + gap;
                area.Height -= size.Height + gap;
                break;
        }

        // Positions not handled above leave x and y at 0. Coordinates are truncated to integers.
        model.Legend().Bounds.X = (int)x;
        model.Legend().Bounds.Y = (int)y;
        model.Legend().Bounds.Size = size;
        return new Point(model.Legend().Bounds.X, model.Legend().Bounds.Y);
    }

    /// <summary>
    /// Same placement scheme as ArrangeLegendInRect, for the entry legend. It uses ComputeLabelSize
    /// and coordinates measured from 0 rather than from the chart bounds.
    /// </summary>
    internal static Point ArrangeAxisTitle(RenderContext2 context, ChartModel model, ref Rectangle area)
    {
        float x = 0f;
        float y = 0f;
        Size size = ComputeLabelSize(context, model);
        int chartHeight = model.Legend().Chart().Height();
        int chartWidth = model.Legend().Chart().Width();
        int margin = ChartLayoutHelper2.FirstTotal;
        int gap = ChartLayoutHelper2.ExtraGap;

        switch (model.Position())
        {
            case LegendPosition.Bottom:
                x = (chartWidth - size.Width) / 2;
                y = chartHeight - margin - size.Height;
                area.Height -= size.Height + gap;
                break;
            case LegendPosition.Corner:
                x = chartWidth - margin - size.Width;
                if (model.Legend().Chart().Title().IsVisible())
                    y = margin + model.Legend().Chart().Title().Label().Bounds.Height + gap;
                else
                    y = margin;
                // Corner here also moves the area down and shortens it by the legend height, as
                // well as narrowing it.
                area.Width -= size.Width + gap;
                area.Y += size.Height + gap;
                area.Height -= size.Height + gap;
                break;
            case LegendPosition.Left:
                x = margin;
                y = (chartHeight - size.Height) / 2;
                area.X += size.Width + gap;
                area.Width -= size.Width + gap;
                break;
            case LegendPosition.NotDocked:
                // Not-docked legends use their stored left and top directly.
                x = model.Legend().Left();
                y = model.Legend().Top();
                break;
            case LegendPosition.Right:
                x = chartWidth - margin - size.Width;
                y = (chartHeight - size.Height) / 2;
                area.Width -= size.Width + gap;
                break;
            case LegendPosition.Top:
                x = (chartWidth - size.Width) / 2;
                y = margin + model.Legend().Chart().Title().Label().Bounds.Height + gap;
                area.Y += size.Height + gap;
                area.Height -= size.Height + gap;
                break;
        }

        model.Legend().Bounds.X = (int)x;
        model.Legend().Bounds.Y = (int)y;
        model.Legend().Bounds.Size = size;
        return new Point(model.Legend().Bounds.X, model.Legend().Bounds.Y);
    }

    /// <summary>
    /// Sizes the entry legend and records whether its entries run horizontally or vertically.
    /// Orientation is set for both fixed and automatic sizes.
    /// </summary>
    internal static Size ComputeLabelSize(RenderContext2 context, ChartModel model)
    {
        SizeF markerSize = GetDefaultSize(context, model);
        ChartModel2 chart = model.Legend().Chart();
        AxisLabel legend = model.Legend();

        if (!legend.IsAutoSize())
        {
            Size fixedSize = legend.GetSize();
            SizeF fullLabelsSize = MeasureAxisLabels(context, model, new SizeF((float)chart.Width(), (float)chart.Height()));
            MathHelper.Ceiling(markerSize.Width + fullLabelsSize.Width);
            // Top and Bottom are horizontal, while Corner, Left and Right are vertical. NotDocked
            // keeps its current orientation.
            switch (model.Position())
            {
                case LegendPosition.Bottom:
                case LegendPosition.Top:
                    model.SetVertical(false);
                    break;
                case LegendPosition.Corner:
                case LegendPosition.Left:
                case LegendPosition.Right:
                    model.SetVertical(true);
                    break;
            }
            return fixedSize;
        }

        int padding = model.Padding();
        int spacing = model.Spacing();
        model.Legend().Chart().Series();
        // Only visible entries count toward the size.
        int count = model.Entries().VisibleCount();
        int width;
        int height;
        LegendPosition position = model.Position();

        // NotDocked follows its current orientation flag.
        if (position == LegendPosition.Top || position == LegendPosition.Bottom
            || (position == LegendPosition.NotDocked && !model.IsVertical()))
        {
            // Horizontal legends may use the chart width minus margins, and at most half the plot
            // area height.
            SizeF area = new SizeF((float)(model.Legend().Chart().Width() - 2 * ChartLayoutHelper2.FirstTotal), (float)(model.Legend().Chart().PlotArea().Height() / 2 - ChartLayoutHelper2.FirstTotal));
            SizeF labelsSize = MeasureAxisLabels(context, model, area);
            int itemWidth = MathHelper.Ceiling(markerSize.Width + labelsSize.Width);
            int available = MathHelper.Truncate((double)area.Width) - padding;
            int perRow = available / itemWidth;
            if (perRow == 0)
                perRow = 1;
            SizeF tickSize = MeasureTickLabels(context, model, area);
            // Width needed for every marker plus every label on one line.
            int lineWidth = MathHelper.Ceiling(markerSize.Width * count + tickSize.Width);
            model.SetVertical(false);
            if (lineWidth > available)
            {
                // Multi-row grid: perRow cells across, and rows of label height plus spacing.
                width = padding + perRow * itemWidth + spacing;
                height = MathHelper.Ceiling((float)count / (float)perRow) * (MathHelper.Ceiling(labelsSize.Height) + spacing) + 2 * padding;
                int halfHeight = chart.PlotArea().Height() / 2 - ChartLayoutHelper2.FirstTotal;
                // The loop adds rows until the height passes the limit, then keeps the height of
                // the rows that fit. With 3 per row, rows 20 high, padding 4 and a limit of 70, 10
                // entries give 68. 20 entries reach 88 and are cut back to 68.
                if (height > halfHeight)
                {
                    int used = 0;
                    int placed = 0;
                    while (used <= halfHeight && placed <= count)
                    {
                        used = MathHelper.Ceiling((float)placed / (float)perRow) * (MathHelper.Ceiling(labelsSize.Height) + spacing) + 2 * padding;
                        placed += perRow;
                    }
                    if (placed >= count || used == halfHeight)
                        height = used;
                    else if (used > halfHeight)
                        height = used - (MathHelper.Ceiling(labelsSize.Height) + spacing);
                }
            }
            else
            {
                // Single line: each entry adds twice the spacing.
                width = padding + lineWidth + spacing * 2 * count;
                height = MathHelper.Ceiling(tickSize.Height + 2 * padding);
            }
        }
        else
        {
            // Vertical legends may take a third of the chart width and the plot area height minus
            // margins. Their size is clamped to both, and they return early.
            model.SetVertical(true);
            int maxLabelHeight = chart.PlotArea().Height() - 2 * ChartLayoutHelper2.FirstTotal;
            int maxWidth = chart.Width() / 3;
            SizeF area = new SizeF((float)maxWidth, (float)maxLabelHeight);
            SizeF labelsSize = MeasureAxisLabels(context, model, area);
            width = MathHelper.Ceiling(padding + markerSize.Width + labelsSize.Width);
            height = MathHelper.Ceiling(2 * padding + count * (labelsSize.Height + spacing));
            if (width > maxWidth)
                width = maxWidth;
            if (height > maxLabelHeight)
                height = maxLabelHeight;
            return new Size(width, height);
        }

        // Horizontal heights are clamped to the plot area height minus margins.
        int maxHeight = chart.PlotArea().Height() - 2 * ChartLayoutHelper2.FirstTotal;
        if (height > maxHeight)
            height = maxHeight;
        return new Size(width, height);
    }

    /// <summary>
    /// Summed width, with twice the spacing added per entry, and the largest height over entries
    /// not marked deleted, each wrapped within area.
    /// </summary>
    internal static SizeF MeasureTickLabels(RenderContext2 context, ChartModel model, SizeF area)
    {
        model.Legend().Chart();
        LabelList entries = model.Entries();
        SizeF result = new SizeF(0f, 0f);
        int spacing = model.Spacing();
        for (int i = 0; i < entries.Count; i++)
        {
            if (entries.GetEntry(i).IsDeleted())
                continue;
            string text = entries.GetEntry(i).Text();
            SizeF size = TextMeasurer2.MeasureWrapped(context, text, model.Legend().Font(), area);
            size.Width += 2 * spacing;
            result.Width += size.Width;
            if (result.Height < size.Height)
                result.Height = size.Height;
        }
        return result;
    }

    /// <summary>
    /// Marker size comes from the model's custom size when entries have a fixed size. Otherwise it
    /// is the model marker size wide by the legend font height.
    /// </summary>
    internal static SizeF GetDefaultSize(RenderContext2 context, ChartModel model)
    {
        if (model.Entries().HasFixedSize())
            return model.CustomSize();
        return new SizeF((float)model.MarkerSize(), model.Legend().FontHeight());
    }

    /// <summary>
    /// Largest wrapped width, plus twice the spacing, and largest height over entries not marked
    /// deleted.
    /// </summary>
    internal static SizeF MeasureAxisLabels(RenderContext2 context, ChartModel model, SizeF area)
    {
        LabelList entries = model.Entries();
        SizeF result = new SizeF(0f, 0f);
        int spacing = model.Spacing();
        for (int i = 0; i < entries.Count; i++)
        {
            DataLabel2 entry = entries.GetEntry(i);
            if (entry.IsDeleted())
                continue;
            SizeF size = TextMeasurer2.MeasureWrapped(context, entry.Text(), model.Legend().Font(), area);
            size.Width += 2 * spacing;
            if (result.Width < size.Width)
                result.Width = size.Width;
            if (result.Height < size.Height)
                result.Height = size.Height;
        }
        return result;
    }

    /// <summary>
    /// Draws the entry legend: a marker from DrawLegendEntry, then the text. The layout is a single
    /// row when everything fits and a grid otherwise, and drawing is clipped to the content bounds.
    /// </summary>
    internal static void RenderLegend(RenderContext2 context, ChartModel model, bool visibleOnly, ChartSeries3 series)
    {
        model.Legend().Prepare();
        ArrayList entries = model.Entries().GetVisibleEntries(model.ChartData(), visibleOnly);
        int count = entries.Count;
        ChartModel2 chart = model.Legend().Chart();
        model.Legend().UpdateBounds();
        // Wrapped labels may take at most a third of the chart height.
        float maxLabelHeight = chart.Height() / 3f;
        SizeF markerSize = GetDefaultSize(context, model);
        int padding = model.Padding();
        int spacing = model.Spacing();
        float minRowGap = model.MinRowGap();
        float maxRowGap = model.MaxRowGap();
        int linesPerEntry = 1;
        int areaWidth = model.Legend().ContentBounds.Width;
        int areaHeight = model.Legend().ContentBounds.Height;
        float gapX = 0f;
        float gapY = 0f;
        SizeF labelSize = SizeF.Empty;
        int itemWidth = 0;
        SizeF labelArea = SizeF.Empty;
        SizeF labelsSize = MeasureTickLabels(context, model, new SizeF((float)chart.Width(), (float)chart.Height()));
        int totalWidth = (int)(markerSize.Width * count + labelsSize.Width);
        float markerWidth = markerSize.Width;

        // Shrinks the marker one unit at a time until the line fits, unless markers have a fixed
        // size. With 5 entries, labels 180 wide and 196 available, it stops at width 3, giving
        // 195.
        while (totalWidth > areaWidth - padding && markerWidth >= 3f && !model.Entries().HasFixedSize())
        {
            markerWidth--;
            totalWidth = (int)(markerWidth * count + labelsSize.Width);
        }

        bool singleLine = false;
        // A marker shrunk below 4 also tightens the default spacing of 4 to one less than the
        // marker width. The grid branch below restores the model spacing.
        if (markerWidth < 4f && spacing == 4)
            spacing = (int)markerWidth - 1;

        int columns;
        int rows;
        if (totalWidth > areaWidth - padding)
        {
            spacing = model.Spacing();
            int usableWidth = model.Legend().ContentBounds.Width - padding * 2;
            int textWidth = usableWidth - (int)markerSize.Width;
            labelArea = new SizeF((float)textWidth, maxLabelHeight);
            labelSize = MeasureAxisLabels(context, model, labelArea);
            itemWidth = (int)(markerSize.Width + labelSize.Width);
            // Adds a column when the exact ratio is at least 0.6 above fit. For a ratio of 3.7
            // with fit 3, this gives 4 columns.
            int fit = MathHelper.ToInt((float)usableWidth / (float)itemWidth);
            columns = (float)usableWidth / (float)itemWidth >= Convert.ToDouble(fit) + 0.6 ? fit + 1 : fit;
            if (columns < 1)
                columns = 1;
            rows = MathHelper.Ceiling((float)count / (float)columns);
            gapX = (float)(usableWidth - itemWidth * columns) / (float)columns;
            gapY = (float)(areaHeight - labelSize.Height * rows) / rows;
            // Number of font lines a wrapped label takes. It decides which minimum row gap applies
            // below.
            linesPerEntry = MathHelper.Ceiling(labelSize.Height / model.Legend().FontHeight());
        }
        else
        {
            columns = count;
            rows = 1;
            // Single row: the leftover width is split into count + 1 gaps, so the row has margins
            // on both ends.
            gapX = (float)(areaWidth - padding - totalWidth) / (float)(columns + 1);
            gapY = (float)(areaHeight - model.EntryHeight() * rows) / (float)rows;
            singleLine = true;
            // The shrunken marker width is used only in the single-line layout.
            markerSize.Width = markerWidth;
        }

        if (gapX < 0f)
            gapX = 0f;
        // One-line entries get at least the minimum row gap, and wrapped entries at least the
        // maximum row gap.
        if (linesPerEntry <= 1)
        {
            if (gapY < minRowGap)
                gapY = minRowGap;
        }
        else
        {
            if (gapY < maxRowGap)
                gapY = maxRowGap;
        }

        float left = model.Legend().ContentBounds.X;
        float top = model.Legend().ContentBounds.Y;
        left += padding;
        left += gapX;
        top += gapY / 2f;
        // The saved state is restored after the loop, including after an early break, so the clip
        // does not leak to later drawing.
        GraphicsState state = context.Save();
        context.ResetClip();
        context.SetClip(model.Legend().ContentBounds);
        // The typographic format avoids GDI+ default text padding, so text starts exactly at the
        // computed origin.
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);

        for (int i = 0; i < entries.Count; i++)
        {
            DataLabel2 entry = (DataLabel2)entries[i];
            // Stops once an entry would start below the content area.
            if (top > model.Legend().ContentBounds.Bottom)
                break;
            if (top < model.Legend().ContentBounds.Y
                || top >= model.Legend().ContentBounds.Y + model.Legend().ContentBounds.Height)
                top = model.Legend().ContentBounds.Y;

            RectangleF markerRect = new RectangleF(left, top, markerSize.Width, markerSize.Height);
            DrawLegendEntry(context, model, markerRect, entry);
            string text = entry.Text();
            PointF textOrigin = new PointF(left + markerSize.Width + spacing, top);

            if (singleLine)
            {
                context.DrawString(text, model.Legend().Font(), new SolidBrush(model.Legend().TextColor()), textOrigin.X, textOrigin.Y, format);
                Size textArea = model.Legend().ContentBounds.Size;
                // Measuring needs at least one line of height, so a content area shorter than the
                // font is lifted to font height + 1.
                if (textArea.Height < model.Legend().FontHeight())
                    textArea.Height = MathHelper.Truncate((double)(model.Legend().FontHeight() + 1f));
                SizeF textSize = TextMeasurer2.MeasureWrapped(context, text, model.Legend().Font(), textArea);
                // Advances by the marker, the actual text width, twice the spacing and the gap.
                left += markerSize.Width + textSize.Width + 2 * spacing;
                left += gapX;
            }
            else
            {
                float textWidth = MathHelper.Ceiling(labelArea.Width);
                float textHeight = MathHelper.Ceiling(labelArea.Height);
                RectangleF textRect = new RectangleF(textOrigin.X, textOrigin.Y, textWidth, textHeight);
                context.DrawString(text, model.Legend().Font(), new SolidBrush(model.Legend().TextColor()), textRect, format);
                left += itemWidth;
                left += gapX;
                // After each full row, return to the first column and move down by the label
                // height plus any positive gap.
                if ((i + 1) % columns == 0)
                {
                    left = model.Legend().ContentBounds.X + padding + gapX;
                    top += labelSize.Height;
                    if (gapY > 0f)
                        top += gapY;
                }
            }
        }

        context.Restore(state);
    }

    /// <summary>
    /// Draws one marker. Trendline entries get a stroke, series entries get a shape plus an
    /// optional marker, and other kinds draw nothing.
    /// </summary>
    internal static void DrawLegendEntry(RenderContext2 context, ChartModel model, RectangleF rect, DataLabel2 entry)
    {
        int lineWidth = GetLineWidth(model);

        if (entry.Kind() == LabelAlignment.Trendline)
        {
            PointF start = new PointF(rect.X, rect.Y + rect.Height / 2f);
            PointF end = new PointF(rect.Right, rect.Y + rect.Height / 2f);
            // The cloned outline is capped at the font-derived width without changing the
            // trendline's own outline.
            OutlineFormat line = (OutlineFormat)entry.Trendline().Outline().Clone();
            if (line.ComputeWidth() > lineWidth)
                line.Line().SetWidth((double)lineWidth);
            line.DrawLine(start, end);
            return;
        }

        if (entry.Kind() != LabelAlignment.Series)
            return;

        ChartSeries3 series = entry.Series();
        OutlineFormat outline = (OutlineFormat)series.Outline().Clone();
        if (outline.ComputeWidth() > lineWidth)
            outline.Line().SetWidth((double)lineWidth);

        // Bubble series get a circle with the model marker size as diameter, centred vertically.
        if (series.IsBubble())
        {
            float size = model.MarkerSize();
            RectangleF circle = new RectangleF(rect.X, rect.Y + (rect.Height - size) / 2f, size, size);
            GraphicsPath path = new GraphicsPath();
            path.AddEllipse(circle);
            series.Fill().FillPath(path);
            outline.DrawPath(path);
            return;
        }

        if (series.IsLineType())
        {
            if (outline.IsEnabled())
                outline.DrawLine(rect.X, rect.Y + rect.Height / 2f, rect.X + rect.Width, rect.Y + rect.Height / 2f);
        }
        else
        {
            // Non-line series get a bar the full rectangle width and the model marker size high,
            // centred vertically.
            float width = rect.Width;
            float height = model.MarkerSize();
            RectangleF box = new RectangleF(rect.X, rect.Y + rect.Height / 2f - height / 2f, width, height);
            series.Fill().FillRectangle(box);
            outline.DrawRectangle(box);
        }

        // Markers are drawn over line and bar swatches unless the style is None.
        if (series.Marker().Style() == ChartFlag.None)
            return;

        float centerX = rect.X + rect.Width / 2f;
        float centerY = rect.Y + rect.Height / 2f;
        float markerSize;
        // A size of 0 and a size over the limit both become the rectangle height times
        // ChartMetrics.MarkerScale.
        if (series.Marker().Size() == 0)
            markerSize = rect.Height * ChartMetrics.MarkerScale;
        else if (series.Marker().Size() <= rect.Height * ChartMetrics.MarkerScale)
            markerSize = series.Marker().Size();
        else
            markerSize = rect.Height * ChartMetrics.MarkerScale;
        series.Marker().Draw(centerX, centerY, markerSize);
    }

    /// <summary>
    /// Line width grows with the font. Fonts up to 8 high get 1. Above that, excess = truncated
    /// point size - 8, and width = ceil(excess / 5) × 2, plus 1 unless excess % 5 is 1 or 2. Size
    /// 10 gives 2, 12 gives 3 and 14 gives 4.
    /// </summary>
    private static int GetLineWidth(ChartModel model)
    {
        if (model.Legend().FontHeight() <= 8f)
            return 1;
        // The test uses the font height, but this uses the point size. A size of 7 gives excess
        // -1, then 0, and the remainder -1 falls to the default, so 1.
        int excess = MathHelper.Truncate((double)model.Legend().Font().Size) - 8;
        int width = MathHelper.Ceiling(excess / 5d) * 2;
        switch (excess % 5)
        {
            case 1:
            case 2:
                return width;
            default:
                return width + 1;
        }
    }
}
