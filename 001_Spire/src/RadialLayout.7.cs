/*
 * Lays out one series of a stacked line-style chart inside a rectangle and draws its decorations.
 * BuildRows picks a category axis and a value axis from the series direction. For one
 * category-axis kind it hands off to BuildLayout; otherwise it walks every series selected with
 * the same direction and tags, stacking each point onto the series ahead of it and scaling values
 * to pixels by the range StartOffset minus MoveDistance. Only the series passed in gets error-bar
 * vertices, drop lines, stored point locations, a connecting line and result entries. The other
 * series are positioned only so a second pass over each category can draw high-low lines and
 * up/down bars across all of them.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct RadialLayout
{
/// <summary>
/// Returns one object array per non-empty point of series, holding series index, point index, pixel
/// location and category axis. baseline is the Y that drop lines run down to, and pointCount is how
/// many categories are walked for every selected series.
/// </summary>
internal static System.Collections.ArrayList BuildRows(
                    RenderContext context,
                    ChartSeries2 series,
                    System.Drawing.Rectangle bounds,
                    float baseline,
                    int pointCount)
{
    PrintLayout plotArea = series.GetPlotArea();
    // These two tags, with the direction, choose which series take part in the stack and fix each
    // one's stacking position.
    SymbolSet[] kinds = new SymbolSet[] { SymbolSet.WidthScale, SymbolSet.Width };
    ArrowType2 direction = series.GetDirection();

    AnimationEffect6 categoryAxis;
    AnimationEffect6 valueAxis;
    // Column direction reads the first and third views as category and value axes; any other
    // direction reads the second and fourth.
    if (direction == ArrowType2.Column)
    {
        categoryAxis = plotArea.GetPageOneView();
        valueAxis = plotArea.GetPageThreeView();
    }
    else
    {
        categoryAxis = plotArea.GetPageTwoView();
        valueAxis = plotArea.GetPageFourView();
    }

    // For this axis kind none of the stacking below runs, and BuildLayout's result is returned as
    // is.
    if (categoryAxis.GetAxisKind() == AxisKind.Up)
    {
        return BuildLayout(context, series, bounds, baseline);
    }

    float zeroY;
    // zeroY is the pixel row of the value axis zero line. Example: StartOffset 10, MoveDistance
    // -30 and a 200-high box at Y 0 give a range of 40 and a fraction of 0.25, so zeroY is 50.
    // When looping, it is measured up from Bottom instead.
    if (valueAxis.IsLooping())
    {
        zeroY = bounds.Bottom - (float)valueAxis.StartOffset() / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * bounds.Height;
    }
    else
    {
        zeroY = bounds.Y + (float)valueAxis.StartOffset() / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * bounds.Height;
    }

    EntryCollection2 entries = plotArea.GetPageList();
    float gapRatio = series.GetGapWidth() / 100f;
    bool hasDropLines = series.HasDropLines();
    LineFormat dropLines = series.GetDropLines();
    LineFormat highLowLines = series.GetHighLowLines();
    TextAutoFit upBars = series.GetUpBars();
    TextAutoFit downBars = series.GetDownBars();
    ArrayList result = new ArrayList();

    int categoryCount;
    // Cross-between placement gives every point its own slot. Otherwise points sit on slot edges,
    // so there is one slot fewer, raised back to 1 when pointCount is 1.
    if (categoryAxis.IsCrossBetween() || plotArea.IsModified())
    {
        categoryCount = pointCount;
    }
    else
    {
        categoryCount = pointCount - 1;
        if (categoryCount == 0)
        {
            categoryCount = 1;
        }
    }

    /*Calculate each category's width*/
    double categoryWidth = (double)bounds.Width / (double)categoryCount;
    /*Store the points of each series*/
    ArrayList seriesPoints = new ArrayList();
    // The order of this list is the stacking order: each series stacks on those listed before it.
    IList selected = entries.SelectByKindAndTags(direction, kinds);

    for (int index = 0; index < selected.Count; index++)
    {
        ChartSeries2 current = (ChartSeries2)selected[index];
        int position = entries.IndexOfSelected(current, direction, kinds);
        int seriesIndex = current.GetIndex();
        ArrayList points = new ArrayList();
        PointCollection dataPoints = current.GetDataPoints();

        for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
        {
            AnimationSequence2 point = dataPoints.GetEntry(pointIndex);
            // A null placeholder keeps list positions equal to point indexes, which the
            // per-category pass and DrawSeriesLine rely on.
            if (point == null || point.IsEmpty())
            {
                points.Add(null);
                continue;
            }

            // Example: categoryWidth 100 and pointIndex 2 give 201, or 251 with cross-between
            // centring, before the bounds offset is added.
            double pointX = (float)categoryWidth * pointIndex + 1f;
            if (categoryAxis.IsCrossBetween() || plotArea.IsModified())
            {
                pointX += (float)(categoryWidth / 2d);
            }
            // A looping category axis mirrors X from the right edge of the box.
            if (categoryAxis.IsLooping())
            {
                pointX = bounds.X + bounds.Width - pointX;
            }
            else
            {
                pointX = bounds.X + pointX;
            }

            double value = point.Offset();
            double stacked = value;
            // Positive values add only positive values of earlier series, and negative values add
            // only zero or negative ones, so the two directions stack apart. Example: earlier
            // values 3, -2 and 5 turn 4 into 12 and -1 into -3. Null earlier points are skipped.
            if (value >= 0d)
            {
                for (int below = 0; below < position; below++)
                {
                    AnimationSequence2 belowPoint = ((ChartSeries2)selected[below]).GetDataPoints().GetEntry(pointIndex);
                    if (belowPoint == null)
                    {
                        continue;
                    }
                    double belowValue = belowPoint.Offset();
                    if (belowValue > 0d)
                    {
                        stacked += belowValue;
                    }
                }
            }
            else
            {
                for (int below = 0; below < position; below++)
                {
                    AnimationSequence2 belowPoint = ((ChartSeries2)selected[below]).GetDataPoints().GetEntry(pointIndex);
                    if (belowPoint == null)
                    {
                        continue;
                    }
                    double belowValue = belowPoint.Offset();
                    if (belowValue <= 0d)
                    {
                        stacked += belowValue;
                    }
                }
            }

            // Height is the magnitude of the stacked total over the axis range. Example: stacked
            // 12, range 40 and height 200 give 60 pixels from zeroY.
            float height = (float)Math.Abs(stacked) / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * bounds.Height;
            ShapeNode errorBars = series.GetErrorBars();
            PointF errorPoint = new PointF((float)pointX, zeroY);
            double plus = 0d;
            double minus = 0d;
            float plusLength = 0f;
            float minusLength = 0f;

            // The error-bar settings come from the target series but are evaluated for every
            // series; a vertex is added only while the target series itself is being walked.
            if (errorBars != null)
            {
                switch (errorBars.GetStyleMode())
                {
                    case LabelMode.Custom:
                    {
                        double custom = 0d;
                        // Custom mode reads per-point plus and minus amounts by index, using 0
                        // past the end of a list. If a conversion throws, the exception is logged
                        // and custom keeps its previous value.
                        try
                        {
                            custom = errorBars.GetPrimaryItems().Count > pointIndex
                                ? Convert.ToDouble(errorBars.GetPrimaryItems()[pointIndex])
                                : 0d;
                        }
                        catch (Exception e)
                        {
                            GraphicsUtils.LogException(e);
                        }
                        plus = custom;
                        try
                        {
                            custom = errorBars.GetSecondaryItems().Count > pointIndex
                                ? Convert.ToDouble(errorBars.GetSecondaryItems()[pointIndex])
                                : 0d;
                        }
                        catch (Exception e)
                        {
                            GraphicsUtils.LogException(e);
                        }
                        minus = custom;
                        break;
                    }
                    case LabelMode.Fixed:
                        plus = errorBars.GetScale();
                        minus = plus;
                        break;
                    case LabelMode.Percentage:
                        // Example: scale 5 and value 40 give 2 both ways; the unstacked value is
                        // used, not the stacked total.
                        plus = errorBars.GetScale() * Math.Abs(value) / 100d;
                        minus = plus;
                        break;
                }

                plusLength = (float)plus / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * bounds.Height;
                minusLength = (float)minus / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * bounds.Height;

                // The vertex is moved from the zero line to the stacked end of the point, using
                // the same up-or-down rule as pointY below.
                if (valueAxis.IsLooping())
                {
                    if (value < 0d)
                    {
                        errorPoint.Y -= height;
                    }
                    else
                    {
                        errorPoint.Y += height;
                    }
                }
                else
                {
                    if (value < 0d)
                    {
                        errorPoint.Y += height;
                    }
                    else
                    {
                        errorPoint.Y -= height;
                    }
                }
            }

            if (current.Equals(series) && errorBars != null)
            {
                errorBars.AddVertex(errorPoint, plusLength, minusLength);
            }

            float pointY;
            if (valueAxis.IsLooping())
            {
                // A looping value axis draws positive values downward from zeroY; otherwise
                // positive values go up.
                pointY = value < 0d ? zeroY - height : zeroY + height;
            }
            else
            {
                pointY = value < 0d ? zeroY + height : zeroY - height;
            }

            PointF location = new PointF((float)pointX, pointY);
            points.Add(location);

            if (current.Equals(series))
            {
                if (hasDropLines)
                {
                    dropLines.DrawLine((float)pointX, pointY, (float)pointX, baseline);
                }
                // The computed location is also recorded on the point itself so later drawing can
                // find it.
                point.Sequencer().SetLocation((float)pointX, pointY);
                result.Add(new object[] { seriesIndex, pointIndex, location, categoryAxis });
            }
        }

        // points holds pointCount entries including nulls, so the line is drawn whenever
        // pointCount exceeds 1.
        if (current.Equals(series) && points.Count > 1)
        {
            DrawSeriesLine(context, series, points, bounds);
        }
        // Each series' list is kept so the second pass can compare the same category across
        // series.
        seriesPoints.Add(points);
    }

    // For each category, the per-series Y values are gathered to find the highest and lowest
    // points and the first and last series' points.
    for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
    {
        bool hasMax = false;
        bool hasMin = false;
        float maxY = 0f;
        float minY = 0f;
        float lineX = 0f;
        bool hasFirst = false;
        bool hasLast = false;
        float firstY = 0f;
        float lastY = 0f;

        for (int index = 0; index < seriesPoints.Count; index++)
        {
            ArrayList points = (ArrayList)seriesPoints[index];
            if (points.Count <= pointIndex || points[pointIndex] == null)
            {
                continue;
            }

            PointF location = (PointF)points[pointIndex];
            lineX = location.X;

            // The first point seeds maxY and the second orders the pair. Later points only widen
            // the range, so hasMin means at least two non-null points were found.
            if (!hasMax)
            {
                maxY = location.Y;
                hasMax = true;
            }
            else if (!hasMin)
            {
                if (maxY < location.Y)
                {
                    minY = maxY;
                    maxY = location.Y;
                }
                else
                {
                    minY = location.Y;
                }
                hasMin = true;
            }
            else
            {
                if (maxY < location.Y)
                {
                    maxY = location.Y;
                }
                if (minY > location.Y)
                {
                    minY = location.Y;
                }
            }

            // First and last come only from the first and last selected series. A null point in
            // either, or a single selected series, leaves the matching flag false and no bar is
            // drawn.
            if (index == 0)
            {
                firstY = location.Y;
                hasFirst = true;
            }
            else if (index == seriesPoints.Count - 1)
            {
                lastY = location.Y;
                hasLast = true;
            }
        }

        // lineX is the X of the last non-null point seen; all series share one X per category.
        if (series.HasHighLowLines() && hasMax && hasMin)
        {
            highLowLines.DrawLine(lineX, maxY, lineX, minY);
        }

        if (series.HasUpDownBars() && hasFirst && hasLast)
        {
            // The bar width shrinks the slot by the gap ratio. Example: a slot of 100 with gap
            // width 150 gives 100 / 2.5 = 40.
            int barWidth = (int)(categoryWidth / (1f + gapRatio));
            RectangleF bar = new RectangleF();
            // A first-series Y at or above the last series on screen uses the down-bar format;
            // otherwise the up-bar format. Either way the bar spans the two Ys and is centred on
            // lineX.
            if (firstY <= lastY)
            {
                bar.Width = barWidth;
                bar.Height = lastY - firstY;
                bar.X = lineX - bar.Width / 2f;
                bar.Y = firstY;
                TrimCellBounds(context, downBars, bar);
            }
            else
            {
                bar.Width = barWidth;
                bar.Height = firstY - lastY;
                bar.X = lineX - bar.Width / 2f;
                bar.Y = lastY;
                TrimCellBounds(context, upBars, bar);
            }
        }
    }

    // Only the target series' non-empty points are in the result.
    return result;
}
}
