/*
 * Draws the text and tick marks of chart axes. RenderCell lays out value labels along a horizontal
 * axis and then calls DrawGridLines for its major and minor tick marks. RenderCellLevel draws a
 * vertical category axis with one label per row, then hands off to DrawRows and, when multi-level
 * categories exist, to DrawLabels. Both label paths take the same steps: pick a number format from
 * either the source data or the label style, place a rectangle relative to the points from
 * Geometry.GetAxisPoints, swap in the chart area's font when FontResolver says the text cannot be
 * rendered, and draw through DrawRotatedText.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct CellTextRenderer
{
    /// <summary>
    /// Labels are drawn only at values one major unit from a neighbour. Positions are mapped
    /// linearly from the minimum–maximum range onto the plot width, in log space when the axis is
    /// logarithmic.
    /// </summary>
    internal static void RenderCell(RenderContext context, CellContext2 cell, Rectangle bounds)
    {
        // A hidden layout draws nothing, not even the axis line or tick marks.
        if (cell.GetChartArea().GetLayout().IsHidden())
        {
            return;
        }

        ChartArea chartArea = cell.GetChartArea();
        CellKind4 chartKind = chartArea.GetChartKind();
        PointF[] axisPoints = Geometry.GetAxisPoints(chartArea);
        cell.GetLinePainter().DrawLine(axisPoints[0], axisPoints[1]);
        LabelStyle labelStyle = cell.GetLabelStyle();
        CellFormat3 firstSeries = chartArea.GetSeriesCollection().GetSeries(0);
        DataPoint firstPoint = firstSeries.GetPoints().GetPoint(0);
        // Source-linked labels reuse the format of the first point of the first series; with no
        // such point the format is empty and not linked.
        string numberFormat = firstPoint != null ? firstPoint.GetNumberFormat() : "";
        bool formatLinked = firstPoint != null && firstPoint.IsFormatLinked();
        bool useSourceFormat = false;
        if (labelStyle.IsLinkedToSource() && firstPoint != null)
        {
            useSourceFormat = true;
        }

        // Labels start one major tick length below the axis line; LabelPosition 2 instead puts
        // them one tick length above the top of bounds.
        float top = axisPoints[0].Y + cell.GetMajorTickLength();
        float tickLength = cell.GetMajorTickLength();
        if (cell.LabelPosition == 2)
        {
            top = bounds.Y;
            top -= tickLength;
        }

        ArrayList values = cell.Values;

        double maximum;
        // Bounds and major unit are converted here so they share the space of cell.Values, which
        // holds log values on a log scale; FromLogValue below turns each position back into the
        // displayed value.
        if (cell.IsLogScale())
        {
            maximum = cell.ToLogValue(cell.GetMaximum());
        }
        else
        {
            maximum = cell.GetMaximum();
        }

        double minimum;
        if (cell.IsLogScale())
        {
            minimum = cell.ToLogValue(cell.GetMinimum());
        }
        else
        {
            minimum = cell.GetMinimum();
        }

        double majorUnit;
        if (cell.IsLogScale())
        {
            majorUnit = cell.ToLogValue(cell.GetMajorUnit());
        }
        else
        {
            majorUnit = cell.GetMajorUnit();
        }

        for (int index = 0; index < cell.Values.Count; index++)
        {
            double position = (double)cell.Values[index];
            double value;
            if (cell.IsLogScale())
            {
                value = cell.FromLogValue(position);
            }
            else
            {
                value = position;
            }

            bool onMajorUnit;
            // Index 0 and 1 compare with the next value, later indexes with the previous one, and
            // a value with no next neighbour at index 0 or 1 counts as major. Example: values 0,
            // 10, 20 with major unit 10 all get labels, because index 0 and 1 each see a distance
            // of 10 to the next value and index 2 sees 10 to the previous. The distance must equal
            // majorUnit exactly.
            if (index - 1 <= 0)
            {
                onMajorUnit = index + 1 >= values.Count
                    || Math.Abs(MathHelper.Difference(position, Convert.ToDouble(values[index + 1]))) == majorUnit;
            }
            else
            {
                onMajorUnit = Math.Abs(MathHelper.Difference(position, Convert.ToDouble(values[index - 1]))) == majorUnit;
            }

            if (!onMajorUnit)
            {
                continue;
            }

            // Example: minimum 0, maximum 100, plot width 400 and position 25 give 100 pixels, so
            // x is 100 past the first axis point, or 100 before the second point when reversed.
            float x = (float)((position - minimum) / (maximum - minimum) * chartArea.GetPlotArea().GetWidth());
            if (cell.IsReversed())
            {
                x = axisPoints[1].X - x;
            }
            else
            {
                x = axisPoints[0].X + x;
            }

            // With no tick labels the value is skipped after its position is computed but before
            // any formatting.
            if (cell.GetTickLabelPosition() == AxisKind2.None)
            {
                continue;
            }

            // Percent-stacked charts divide by 100 and drop the source format; numberFormat stays
            // empty for every later label in this loop.
            if (SeriesFactory.IsPercentStacked(chartKind))
            {
                value /= 100d;
                numberFormat = "";
            }

            // On a linear axis the value is scaled by ten raised to the display unit's integer
            // code; for example, a code of 3 multiplies by 1000.
            if (!cell.IsLogScale())
            {
                value = value * Math.Pow(10d, (double)(int)cell.GetDisplayUnit().GetUnitType());
            }

            string text;
            Color color = labelStyle.GetColor();
            // The color comes from the same format that produces the text, starting from the label
            // style's color.
            if (!useSourceFormat)
            {
                text = FormatCellValue(cell, (object)value);
                color = TextFormatter3.GetValueColor((object)value, labelStyle.GetNumberFormat(), color);
            }
            else
            {
                text = TextFormatter3.FormatValue(chartArea.GetWorkbook(), (object)value, numberFormat, formatLinked);
                color = TextFormatter3.GetValueColor((object)value, numberFormat, color);
            }

            // The rectangle is centred horizontally on x and uses the cell's label width.
            RectangleF labelBounds = new RectangleF(x - cell.LabelWidth / 2f, top, cell.LabelWidth, cell.LabelHeight);
            bool canRender = FontResolver.CanRender(labelStyle.GetFont().Name, labelStyle.GetFont().Style, text);
            // If the label font cannot show the text, the chart area's font name is tried at the
            // same size and style. If constructing that font throws, the style FontResolver
            // reports for the name is used instead. SetFont changes the label style itself, so
            // every later label keeps the replacement font.
            if (!canRender)
            {
                double fontSize = labelStyle.GetFont().Size;
                FontStyle fontStyle = labelStyle.GetFont().Style;
                string fontName = chartArea.GetFont().Name;
                try
                {
                    labelStyle.SetFont(new Font(fontName, (float)fontSize, fontStyle));
                }
                catch
                {
                    FontEntry entry = FontResolver.Resolve(fontName, fontStyle, false);
                    labelStyle.SetFont(new Font(fontName, (float)fontSize, entry.GetStyle()));
                }
            }

            DrawRotatedText(context, Rectangle.Round(labelBounds), text, labelStyle.GetRotation(), labelStyle.GetFont(), color, Alignment4.Center, Alignment4.Near);
        }

        // Tick marks are drawn after all labels.
        DrawGridLines(context, cell);
    }

    /// <summary>
    /// Walks from one axis end to the other in steps of one unit converted to pixels, first for
    /// major tick marks, then for minor ones.
    /// </summary>
    private static void DrawGridLines(RenderContext context, CellContext2 cell)
    {
        ChartArea chartArea = cell.GetChartArea();
        // Nothing is drawn when neither tick mark kind is set, when the axis line is invisible, or
        // when the axis has zero length.
        if (cell.GetMajorTickMark() == EdgeKind.None && cell.GetMinorTickMark() == EdgeKind.None)
        {
            return;
        }

        if (!cell.GetLinePainter().IsVisible())
        {
            return;
        }

        PointF[] axisPoints = Geometry.GetAxisPoints(chartArea);
        if (axisPoints[0] == axisPoints[1])
        {
            return;
        }
        bool drawInside = false;
        bool drawOutside = false;
        EdgeKind majorTickMark = cell.GetMajorTickMark();
        // Cross draws on both sides, Inside above the axis line and Outside below it; any other
        // kind leaves both flags false, so the loop runs but draws nothing.
        switch (majorTickMark)
        {
            case EdgeKind.Cross:
                drawInside = true;
                drawOutside = true;
                break;
            case EdgeKind.Inside:
                drawInside = true;
                break;
            case EdgeKind.Outside:
                drawOutside = true;
                break;
        }

        PointF start;
        PointF end;
        // A reversed axis walks from the second point back to the first, which makes step
        // negative.
        if (cell.IsReversed())
        {
            start = axisPoints[1];
            end = axisPoints[0];
        }
        else
        {
            start = axisPoints[0];
            end = axisPoints[1];
        }

        // Pixels per axis unit. Example: start 100, end 500, minimum 0 and maximum 100 give 4;
        // with major unit 20 each pass moves 80 pixels, so ticks fall at 100, 180, 260, 340, 420
        // and 500. When reversed, step is -4 and the ticks run from 500 down to 100.
        float step = (float)((end.X - start.X) / (cell.IsLogScale() ? cell.ToLogValue(cell.GetMaximum()) - cell.ToLogValue(cell.GetMinimum()) : cell.GetMaximum() - cell.GetMinimum()));
        float x = start.X;
        float y = start.Y;
        // The between test works in either direction. The rounding tests keep a tick whose x
        // rounds to the same whole pixel as either end, even when float error puts it just outside
        // the range.
        while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X)
            || Math.Round((double)x) == Math.Round((double)start.X)
            || Math.Round((double)x) == Math.Round((double)end.X))
        {
            if (drawInside)
            {
                cell.GetLinePainter().DrawLine(x, y - cell.GetMajorTickLength(), x, y);
            }
            if (drawOutside)
            {
                cell.GetLinePainter().DrawLine(x, y, x, y + cell.GetMajorTickLength());
            }
            x += step * (float)(cell.IsLogScale() ? cell.ToLogValue(cell.GetMajorUnit()) : cell.GetMajorUnit());
        }

        // Flags are reset so the minor pass depends only on the minor tick mark kind; step is
        // reused with the minor unit.
        drawInside = false;
        drawOutside = false;
        EdgeKind minorTickMark = cell.GetMinorTickMark();
        switch (minorTickMark)
        {
            case EdgeKind.Cross:
                drawInside = true;
                drawOutside = true;
                break;
            case EdgeKind.Inside:
                drawInside = true;
                break;
            case EdgeKind.Outside:
                drawOutside = true;
                break;
        }

        x = start.X;
        y = start.Y;
        while ((start.X <= x && x <= end.X) || (start.X >= x && x >= end.X)
            || Math.Round((double)x) == Math.Round((double)start.X)
            || Math.Round((double)x) == Math.Round((double)end.X))
        {
            if (drawInside)
            {
                cell.GetLinePainter().DrawLine(x, y - cell.GetMinorTickLength(), x, y);
            }
            if (drawOutside)
            {
                cell.GetLinePainter().DrawLine(x, y, x, y + cell.GetMinorTickLength());
            }
            x += step * (float)(cell.IsLogScale() ? cell.ToLogValue(cell.GetMinorUnit()) : cell.GetMinorUnit());
        }
    }

    /// <summary>
    /// Spaces rowCount rows evenly over the plot height and draws one label per row along a
    /// vertical category axis, then draws the rows and any multi-level category labels.
    /// </summary>
    internal static void RenderCellLevel(RenderContext context, CellContext2 cell, int rowCount, Rectangle bounds)
    {
        if (cell.GetChartArea().GetLayout().IsHidden())
        {
            return;
        }

        // Depth axes are only measured here and are not drawn.
        if (cell.GetAxisType() == Orientation3.Depth)
        {
            MeasureDepth(context, cell);
            return;
        }

        ChartArea chartArea = cell.GetChartArea();
        PointF[] axisPoints = Geometry.GetAxisPoints(chartArea);
        Geometry.UpdateAxisPoints(chartArea);

        // Distance along the value axis from its minimum to the crossing value, or from its
        // maximum when reversed.
        double crossOffset;
        if (!chartArea.GetValueAxis().IsReversed())
        {
            crossOffset = chartArea.GetValueAxis().GetCrossesAt() - chartArea.GetValueAxis().GetMinimum();
        }
        else
        {
            crossOffset = chartArea.GetValueAxis().GetMaximum() - chartArea.GetValueAxis().GetCrossesAt();
        }

        // Converted to whole pixels across the plot width. Example: minimum 0, maximum 100,
        // crossing at 25 and width 400 give 100, so a vertical line is drawn 100 pixels right of
        // the axis point.
        int crossPosition = (int)(crossOffset / (chartArea.GetValueAxis().GetMaximum() - chartArea.GetValueAxis().GetMinimum()) * chartArea.GetPlotArea().GetWidth());
        if (crossPosition != 0)
        {
            cell.GetLinePainter().DrawLine(axisPoints[0].X + crossPosition, axisPoints[0].Y, axisPoints[0].X + crossPosition, axisPoints[0].Y - chartArea.GetPlotArea().GetHeight());
        }

        if (chartArea.GetLineWeight() >= 0)
        {
            cell.GetLinePainter().DrawLine(axisPoints[0].X, axisPoints[0].Y, axisPoints[0].X, axisPoints[0].Y - chartArea.GetPlotArea().GetHeight());
        }

        // With labels next to the axis, the label anchor follows the crossing line; the shifted X
        // is used for the row labels and for axisX below.
        if (cell.GetTickLabelPosition() == AxisKind2.NextToAxis)
        {
            axisPoints[0].X += crossPosition;
        }

        // When labels are shown, they are pushed further from the axis by both tick lengths.
        float offset = cell.GetLabelStyle().GetOffset();
        if (cell.GetTickLabelPosition() != AxisKind2.None)
        {
            offset += cell.GetMajorTickLength() + cell.GetMinorTickLength();
        }

        Alignment4 alignment = Alignment4.Far;
        // Labels are right-aligned in a box that ends offset pixels left of the axis.
        float left = axisPoints[0].X - cell.RowLabelWidth - offset;
        float rowHeight = chartArea.GetPlotArea().GetHeight() / rowCount;
        LabelStyle labelStyle = cell.GetLabelStyle();
        ArrayList categories = cell.GetChartArea().GetSeriesCollection().GetCategories();
        bool useSourceFormat = false;
        if (labelStyle.IsLinkedToSource() && categories.Count > 0)
        {
            useSourceFormat = true;
        }

        for (int row = 0; row < rowCount; row++)
        {
            // Example: plot height 300 and 3 rows give a row height of 100, and row 0 a centre of
            // 50. Unreversed rows count up from the axis point, so the label top is 50 plus half
            // the label height above it; reversed rows count down from the top of the plot.
            double center = row * rowHeight;
            center += rowHeight / 2f;

            float top;
            if (!cell.IsReversed())
            {
                top = (float)(axisPoints[0].Y - center) - cell.RowLabelHeight / 2f;
            }
            else
            {
                top = (float)(axisPoints[0].Y - chartArea.GetPlotArea().GetHeight() + center) - cell.RowLabelHeight / 2f;
            }

            if (cell.GetTickLabelPosition() == AxisKind2.None)
            {
                continue;
            }

            // With a label interval of 2, only rows 0, 2, 4 and so on get labels; rows past the
            // end of cell.Values are skipped.
            if (row % cell.GetLabelInterval() != 0)
            {
                continue;
            }

            if (row >= cell.Values.Count)
            {
                continue;
            }

            string text;
            Color color = labelStyle.GetColor();
            // Source formatting uses the row's category format and link flag, falling back to an
            // empty, unlinked format when there are fewer categories than rows.
            if (useSourceFormat)
            {
                string format;
                if (row < categories.Count)
                {
                    format = ((Item)categories[row]).GetNumberFormat();
                }
                else
                {
                    format = "";
                }

                bool formatLinked;
                if (row < categories.Count)
                {
                    formatLinked = ((Item)categories[row]).IsFormatLinked();
                }
                else
                {
                    formatLinked = false;
                }

                text = TextFormatter3.FormatValue(chartArea.GetWorkbook(), cell.Values[row], format, formatLinked);
                color = TextFormatter3.GetValueColor(cell.Values[row], format, color);
            }
            else
            {
                text = FormatCellValue(cell, cell.Values[row]);
                color = TextFormatter3.GetValueColor(cell.Values[row], labelStyle.GetNumberFormat(), color);
            }

            RectangleF labelBounds = new RectangleF(left, top, cell.RowLabelWidth, cell.RowLabelHeight);
            bool canRender = FontResolver.CanRender(labelStyle.GetFont().Name, labelStyle.GetFont().Style, text);
            // Same font fallback as in RenderCell, also written back into the label style.
            if (!canRender)
            {
                double fontSize = labelStyle.GetFont().Size;
                FontStyle fontStyle = labelStyle.GetFont().Style;
                string fontName = chartArea.GetFont().Name;
                try
                {
                    labelStyle.SetFont(new Font(fontName, (float)fontSize, fontStyle));
                }
                catch
                {
                    FontEntry entry = FontResolver.Resolve(fontName, fontStyle, false);
                    labelStyle.SetFont(new Font(fontName, (float)fontSize, entry.GetStyle()));
                }
            }

            DrawRotatedText(context, Rectangle.Round(labelBounds), text, labelStyle.GetRotation(), labelStyle.GetFont(), color, alignment, Alignment4.Center);
        }

        // DrawRows is called even when tick labels are hidden; only the multi-level labels below
        // depend on the label position.
        DrawRows(context, cell, crossPosition, rowCount);
        ArrayList[] levels = chartArea.GetSeriesCollection().GetCategoryLevels();
        // Multi-level labels need at least one level and at least one category.
        if (levels == null || levels.Length <= 0 || categories.Count <= 0)
        {
            return;
        }

        if (cell.GetTickLabelPosition() == AxisKind2.None)
        {
            return;
        }

        IList firstLevel = levels[0];
        Item firstItem = (Item)firstLevel[0];
        string firstText = TextFormatter3.FormatValue(chartArea.GetWorkbook(), firstItem.GetValue(), firstItem.GetNumberFormat(), firstItem.IsFormatLinked());
        TextMeasurer2.MeasureString(cell.GetChartArea().GetGraphics(), firstText, 0, labelStyle.GetFont(), new SizeF((float)bounds.Width, (float)bounds.Height), Alignment4.Center, Alignment4.Center);

        // Level labels start from the plot's top edge on a reversed axis and from the axis point
        // otherwise.
        float axisY;
        if (cell.IsReversed())
        {
            axisY = axisPoints[0].Y - chartArea.GetPlotArea().GetHeight();
        }
        else
        {
            axisY = axisPoints[0].Y;
        }

        // The left edge lies offset times one more than the level count, plus the label width,
        // left of the axis. Example: offset 5 and two levels give 15 pixels plus the label width.
        left = axisPoints[0].X - offset * (levels.Length + 1) - cell.LabelWidth;
        float axisX = axisPoints[0].X;
        bool drawLevels = true;
        DrawLabels(context, levels, drawLevels, cell, labelStyle, (double)rowHeight, bounds, offset, axisX, left, axisY);
    }
}
