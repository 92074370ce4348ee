/*
 * Draws the bubbles of a bubble-chart series inside a plot rectangle, together with any X and Y
 * error bars, and widens auto-scaled value axes so that bubbles keep a margin from the plot edges.
 * LayoutLabels maps each point from axis values to pixels, draws its error bars and its bubble,
 * and returns one entry per drawn bubble. DrawBubble sizes every bubble against the largest bubble
 * size found across the chart's bubble series by GetMaxBubbleSize, using a unit of one eighth of
 * the rectangle's shorter side. RenderSeries works on the primary axes: it compares the data
 * extremes from GetDataRange with the axis range plus that unit as padding, extends the tick lists
 * in Values by one major unit, may double the major unit and rebuild the ticks, then writes the
 * new bounds back to the axes and re-measures their labels. The tick lists are kept in descending
 * order, with the largest value at index 0.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;
using Spire.Presentation.Drawing;

/// <summary>
/// Has only static methods and no fields, so the only state shared between calls is the render
/// context and the axis objects that RenderSeries changes.
/// </summary>
internal struct ChartRenderer3
{
    /// <summary>
    /// Returns an ArrayList of object[4] entries, one per bubble that was drawn. baseY is the pixel
    /// row of the origin value: points above the origin are drawn upward from it, or downward when
    /// the Y axis is reversed.
    /// </summary>
    internal static ArrayList LayoutLabels(RenderContext3 context, ChartSeries2 series, Rectangle rect, float baseY, double origin, int pointCount)
    {
        // The state is saved before the clip is changed, so the RestoreState call at the end
        // removes the clip to rect again.
        GraphicsState state = context.SaveState();
        context.ResetClip();
        context.SetClip(rect);
        ChartModel2 chart = series.GetChart();
        ValueAxis xAxis;
        ValueAxis yAxis;
        // A series on the secondary axis group is measured against the secondary axes; every other
        // group uses the primary ones.
        if (series.GetAxisGroup() == AxisGroup.Primary)
        {
            xAxis = chart.GetPrimaryXAxis();
            yAxis = chart.GetPrimaryYAxis();
        }
        else
        {
            xAxis = chart.GetSecondaryXAxis();
            yAxis = chart.GetSecondaryYAxis();
        }
        ChartBuilder allSeries = chart.GetSeries();
        // On a log axis the bounds and the origin are turned into log10 values so that the linear
        // mapping below works in log space.
        double yMin = yAxis.IsLogScale() ? MathUtil.Log10(yAxis.GetMinValue()) : yAxis.GetMinValue();
        double yMax = yAxis.IsLogScale() ? MathUtil.Log10(yAxis.GetMaxValue()) : yAxis.GetMaxValue();
        if (yAxis.IsLogScale())
        {
            origin = MathUtil.Log10(origin);
        }
        double xMin = xAxis.IsLogScale() ? MathUtil.Log10(xAxis.GetMinValue()) : xAxis.GetMinValue();
        double xMax = xAxis.IsLogScale() ? MathUtil.Log10(xAxis.GetMaxValue()) : xAxis.GetMaxValue();

        ArrayList result = new ArrayList();
        // Pixels per X unit. Example: width 400, xMin 0, xMax 10 give 40, so x = 2.5 lands 100 px
        // from the left edge, or 100 px from the right edge when the axis is reversed.
        double xScale = rect.Width / (xMax - xMin);
        // Taken across all bubble series of the chart, so bubbles of different series share one
        // size scale.
        double maxBubbleSize = GetMaxBubbleSize(allSeries);
        int seriesIndex = series.GetIndex();
        PointCollection points = series.GetDataPoints();
        // The sums skip empty points and are divided by the number of summed points. No summed
        // point gives NaN here.
        double averageX = 0d;
        double averageY = 0d;
        int summedCount = 0;
        for (int i = 0; i < pointCount; i++)
        {
            DataPoint2 point = points.GetPoint(i);
            if (point == null || point.IsEmpty())
            {
                continue;
            }
            averageX += point.GetX();
            averageY += point.GetY();
            summedCount++;
        }
        averageX /= summedCount;
        averageY /= summedCount;

        // Points with no X value, or lying outside either axis range, are skipped: they are not
        // drawn and get no entry in the result.
        for (int index = 0; index < pointCount; index++)
        {
            DataPoint2 point = points.GetPoint(index);
            if (point == null || point.IsEmpty() || point.IsXValueEmpty())
            {
                continue;
            }
            if (point.GetY() > yMax || point.GetY() < yMin || point.GetX() > xMax || point.GetX() < xMin)
            {
                continue;
            }

            double bubbleX = (float)xScale * (point.GetX() - xMin);
            if (!xAxis.IsReversed())
            {
                bubbleX = rect.X + bubbleX;
            }
            else
            {
                bubbleX = rect.X + rect.Width - bubbleX;
            }
            double bubbleY = baseY;
            // Pixel distance of the point from the base line. Example: origin 0, yMin 0, yMax 50,
            // height 200 and y = 20 give 80 px, so the point is drawn at baseY - 80, or at baseY +
            // 80 on a reversed axis.
            double offsetY = (point.GetY() - origin) / (yMax - yMin) * rect.Height;
            DataLabel2 xErrorBars = series.GetXErrorBars();
            // The bar center starts on the base line at the bubble's X and is moved by offsetY
            // before it is drawn.
            PointF barCenter = new PointF((float)bubbleX, baseY);
            float plusLength = 0f;
            float minusLength = 0f;
            double barLength;

            if (xErrorBars != null)
            {
                TabStop xBarType = xErrorBars.GetValueType();
                switch (xBarType)
                {
                    // Custom bars take their plus and minus amounts from per-point lists by index;
                    // a missing index gives 0, and a value that fails to convert is logged and
                    // leaves customValue as it was before the attempt.
                    case TabStop.Custom:
                        {
                            double customValue = 0d;
                            try
                            {
                                if (xErrorBars.GetPlusValues().Count > index)
                                {
                                    customValue = Convert.ToDouble(xErrorBars.GetPlusValues()[index]);
                                }
                                else
                                {
                                    customValue = 0d;
                                }
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            // width / (tick count - 1) is the pixel width of one tick interval,
                            // and value / major unit is the number of intervals. Example: width
                            // 400 with 5 ticks gives 100 px; major unit 2 and a value of 3 give
                            // 150 px.
                            barLength = rect.Width / (xAxis.Values.Count - 1) * (customValue / xAxis.GetMajorUnit());
                            // Converts through text; if the text does not parse, float.TryParse
                            // sets the length to 0.
                            float.TryParse(barLength.ToString(), out plusLength);
                            try
                            {
                                if (xErrorBars.GetMinusValues().Count > index)
                                {
                                    customValue = Convert.ToDouble(xErrorBars.GetMinusValues()[index]);
                                }
                                else
                                {
                                    customValue = 0d;
                                }
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            barLength = rect.Width / (xAxis.Values.Count - 1) * (customValue / xAxis.GetMajorUnit());
                            float.TryParse(barLength.ToString(), out minusLength);
                            break;
                        }
                    case TabStop.FixedValue:
                        barLength = rect.Width / (xAxis.Values.Count - 1) * (xErrorBars.GetValue() / xAxis.GetMajorUnit());
                        float.TryParse(barLength.ToString(), out plusLength);
                        minusLength = plusLength;
                        break;
                    case TabStop.Percentage:
                        // Percentage bars scale with the point's own X value, so points with
                        // larger X get longer bars.
                        barLength = rect.Width / (xAxis.Values.Count - 1) * (point.GetX() / xAxis.GetMajorUnit()) * (xErrorBars.GetValue() / 100d);
                        float.TryParse(barLength.ToString(), out plusLength);
                        minusLength = plusLength;
                        break;
                    case TabStop.StandardDeviation:
                        {
                            // Standard-deviation bars use the average X of the series times the
                            // bar value in tick intervals, without dividing by the major unit, and
                            // are drawn once per point at the average X rather than at the point's
                            // X.
                            barLength = rect.Width / (xAxis.Values.Count - 1) * averageX * xErrorBars.GetValue();
                            float.TryParse(barLength.ToString(), out plusLength);
                            minusLength = plusLength;
                            if (yAxis.IsReversed())
                            {
                                barCenter.Y += (float)offsetY;
                            }
                            else
                            {
                                barCenter.Y -= (float)offsetY;
                            }
                            double averageXPosition = (float)xScale * (averageX - xMin);
                            // Moves the average position back by half an X unit when the axis
                            // crosses between categories or the chart also has bar series.
                            if (xAxis.IsCrossBetween() || chart.HasBarSeries())
                            {
                                averageXPosition -= (float)(xScale / 2d);
                            }
                            if (!xAxis.IsReversed())
                            {
                                averageXPosition = rect.X + averageXPosition;
                            }
                            else
                            {
                                averageXPosition = rect.X + rect.Width - averageXPosition;
                            }
                            PointF averageCenter = new PointF((float)averageXPosition, barCenter.Y);
                            xErrorBars.Draw(averageCenter, plusLength, minusLength);
                            break;
                        }
                    case TabStop.StandardError:
                        // Standard-error bars have a fixed length of 1.2 tick intervals when the
                        // plot is no wider than it is tall, and 0.8 otherwise; the data is not
                        // used.
                        if (rect.Width <= rect.Height)
                        {
                            plusLength = (float)(rect.Width / (xAxis.Values.Count - 1) * 1.2);
                        }
                        else
                        {
                            plusLength = (float)(rect.Width / (xAxis.Values.Count - 1) * 0.8);
                        }
                        minusLength = plusLength;
                        break;
                }
                // Every other bar type is drawn at the bubble's X, moved off the base line by
                // offsetY; a type not handled by the switch is drawn with both lengths 0.
                if (xBarType != TabStop.StandardDeviation)
                {
                    if (yAxis.IsReversed())
                    {
                        barCenter.Y += (float)offsetY;
                    }
                    else
                    {
                        barCenter.Y -= (float)offsetY;
                    }
                    xErrorBars.Draw(barCenter, plusLength, minusLength);
                }
            }

            DataLabel2 yErrorBars = series.GetYErrorBars();
            // Lengths are reset so that values from the X bars do not carry over into the Y bars.
            plusLength = 0f;
            minusLength = 0f;
            if (yErrorBars != null)
            {
                TabStop yBarType = yErrorBars.GetValueType();
                // Pixel height of one Y tick interval; with fewer than two tick values it is 0,
                // and every Y bar built from it gets length 0.
                double tickInterval = yAxis.Values.Count > 1 ? (double)rect.Height / (yAxis.Values.Count - 1) : 0d;
                switch (yBarType)
                {
                    case TabStop.Custom:
                        {
                            double customValue = 0d;
                            try
                            {
                                if (yErrorBars.GetPlusValues().Count > index)
                                {
                                    customValue = Convert.ToDouble(yErrorBars.GetPlusValues()[index]);
                                }
                                else
                                {
                                    customValue = 0d;
                                }
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            // Same scaling as for the X bars, but over the rectangle's height.
                            // Example: height 200 with 5 ticks gives 50 px per interval; major
                            // unit 10 and a value of 4 give 20 px.
                            barLength = tickInterval * (customValue / yAxis.GetMajorUnit());
                            float.TryParse(barLength.ToString(), out plusLength);
                            try
                            {
                                if (yErrorBars.GetMinusValues().Count > index)
                                {
                                    customValue = Convert.ToDouble(yErrorBars.GetMinusValues()[index]);
                                }
                                else
                                {
                                    customValue = 0d;
                                }
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.Log(ex);
                            }
                            barLength = tickInterval * (customValue / yAxis.GetMajorUnit());
                            float.TryParse(barLength.ToString(), out minusLength);
                            break;
                        }
                    case TabStop.FixedValue:
                        barLength = tickInterval * (yErrorBars.GetValue() / yAxis.GetMajorUnit());
                        float.TryParse(barLength.ToString(), out plusLength);
                        minusLength = plusLength;
                        break;
                    case TabStop.Percentage:
                        // Percentage bars scale with the point's own Y value.
                        barLength = tickInterval * (point.GetY() / yAxis.GetMajorUnit() * (yErrorBars.GetValue() / 100d));
                        float.TryParse(barLength.ToString(), out plusLength);
                        minusLength = plusLength;
                        break;
                    case TabStop.StandardDeviation:
                        {
                            // Standard-deviation length is the average Y times the bar value,
                            // counted in tick intervals.
                            barLength = tickInterval * averageY * yErrorBars.GetValue();
                            float.TryParse(barLength.ToString(), out plusLength);
                            minusLength = plusLength;
                            // The deviation bar is placed from the average value, measured from the base line in
                            // the direction of the vertical axis.
                            float averageStep = (float)((averageY - origin) / (yMax - yMin) * rect.Height);
                            float averageYPosition = yAxis.IsReversed() ? baseY + averageStep : baseY - averageStep;
                            PointF averageCenter = new PointF(barCenter.X, averageYPosition);
                            yErrorBars.Draw(averageCenter, plusLength, minusLength);
                            break;
                        }
                    case TabStop.StandardError:
                        // Uses the opposite comparison from the X bars: 1.2 intervals when the
                        // plot is no taller than it is wide, and 0.8 otherwise.
                        if (rect.Height <= rect.Width)
                        {
                            plusLength = (float)(tickInterval * 1.2);
                        }
                        else
                        {
                            plusLength = (float)(tickInterval * 0.8);
                        }
                        minusLength = plusLength;
                        break;
                }
                if (yBarType != TabStop.StandardDeviation)
                {
                    // The y bars use barCenter, placed on the bubble row here.
                    barCenter.Y = (float)(yAxis.IsReversed() ? baseY + offsetY : baseY - offsetY);
                    yErrorBars.Draw(barCenter, plusLength, minusLength);
                }
            }

            // The bubble center gets the same vertical offset as the error bars, so bars and
            // bubble share one center.
            if (yAxis.IsReversed())
            {
                bubbleY += offsetY;
            }
            else
            {
                bubbleY -= offsetY;
            }
            PointF bubbleCenter = new PointF((float)bubbleX, (float)bubbleY);
            // A result entry is added only when DrawBubble reports that it drew the bubble.
            if (DrawBubble(context, bubbleCenter, series, point, maxBubbleSize, (int)GetUnitFromRectangle(rect)))
            {
                // Entry layout: series index, point index, bubble center in pixels, and the X axis
                // used for the point.
                object[] entry = new object[4];
                entry[0] = seriesIndex;
                entry[1] = index;
                entry[2] = bubbleCenter;
                entry[3] = xAxis;
                result.Add(entry);
            }
        }
        context.RestoreState(state);
        return result;
    }

    /// <summary>
    /// Returns false, without drawing, for a zero size, or for a negative size when the series
    /// hides negative bubbles; a shown negative bubble is sized by its absolute value.
    /// </summary>
    private static bool DrawBubble(RenderContext3 context, PointF center, ChartSeries2 series, DataPoint2 point, double maxBubbleSize, int unit)
    {
        double size = point.GetBubbleSize();
        float scale = series.GetBubbleScale() / 100f;
        MarkerStyle2 sizeRepresents = series.GetSizeRepresents();
        bool showNegative = series.ShowNegativeBubbles();
        if (size == 0d)
        {
            return false;
        }
        if (showNegative)
        {
            size = Math.Abs(size);
        }
        else if (size < 0d)
        {
            return false;
        }
        double ratio;
        double radius;
        // For area sizing the radius works out to unit * sqrt(size / maxBubbleSize), and for width
        // sizing to unit * size / maxBubbleSize, so the largest bubble has radius unit before
        // scaling. Example: unit 50, maximum 100, size 25 give 25 px by area and 12.5 px by width.
        if (sizeRepresents == MarkerStyle2.Area)
        {
            ratio = Math.PI * Math.Pow(unit, 2d) / maxBubbleSize;
            radius = Math.Sqrt(size * ratio / Math.PI);
        }
        else
        {
            ratio = 2 * unit / maxBubbleSize;
            radius = size * ratio / 2d;
        }
        // The series bubble scale is a percentage, so 150 draws every bubble 1.5 times as large.
        radius *= scale;
        RectangleF bounds = new RectangleF(center.X - (float)radius, center.Y - (float)radius, 2f * (float)radius, 2f * (float)radius);
        Brush brush = BrushFactory.CreateBrush(point.GetFill(), bounds);
        // The fill is skipped when the fill type is None; a bubble whose original size is not
        // positive is filled white instead of with the point's brush. The outline is drawn in
        // every case.
        if (point.GetFill().GetFillType() != FillFormatType.None)
        {
            if (point.GetBubbleSize() > 0d)
            {
                context.FillEllipse(brush, bounds);
            }
            else
            {
                context.FillEllipse(new SolidBrush(Color.White), bounds);
            }
        }
        Pen pen = PenFactory.CreatePen(point.GetLine());
        context.DrawEllipse(pen, bounds);
        return true;
    }

    /// <summary>
    /// Looks only at Bubble and Bubble3D series and skips null and empty points. A negative size
    /// counts by its absolute value only when its series shows negative bubbles, and the result
    /// starts at 0, so it stays 0 when no size is positive.
    /// </summary>
    private static double GetMaxBubbleSize(ChartBuilder seriesList)
    {
        double maxSize = 0d;
        for (int s = 0; s < seriesList.Count; s++)
        {
            ChartSeries2 series = seriesList.GetSeries(s);
            bool showNegative = series.ShowNegativeBubbles();
            if (series.GetChartType() != ChartType_Chart.Bubble && series.GetChartType() != ChartType_Chart.Bubble3D)
            {
                continue;
            }
            PointCollection points = series.GetDataPoints();
            for (int p = 0; p < points.Count; p++)
            {
                DataPoint2 point = points.GetPoint(p);
                if (point == null || point.IsEmpty())
                {
                    continue;
                }
                double size = point.GetBubbleSize();
                if (showNegative)
                {
                    size = Math.Abs(size);
                }
                if (maxSize < size)
                {
                    maxSize = size;
                }
            }
        }
        return maxSize;
    }

    internal static float GetUnitFromRectangle(Rectangle rect)
    {
        RectangleF rectF = new RectangleF((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
        return GetUnitFromRectangleF(rectF);
    }

    /// <summary>
    /// The unit is one eighth of the shorter side; a 400 x 240 rectangle gives 30.
    /// </summary>
    internal static float GetUnitFromRectangleF(RectangleF rect)
    {
        float shortSide = rect.Width > rect.Height ? rect.Height : rect.Width;
        return shortSide / 8f;
    }

    /// <summary>
    /// Uses the chart of series 0 and only its primary axes, so the list needs at least one series.
    /// Each auto flag says whether the matching axis property may be changed here.
    /// </summary>
    internal static void RenderSeries(RenderContext3 context, ChartBuilder seriesList, Rectangle rect, int pointCount, bool autoXMajorUnit, bool autoXMinorUnit, bool autoXMax, bool autoXMin, bool autoYMajorUnit, bool autoYMinorUnit, bool autoYMax, bool autoYMin)
    {
        ChartModel2 chart = seriesList.GetSeries(0).GetChart();
        ValueAxis xAxis = chart.GetPrimaryXAxis();
        ValueAxis yAxis = chart.GetPrimaryYAxis();
        double yMin = yAxis.IsLogScale() ? MathUtil.Log10(yAxis.GetMinValue()) : yAxis.GetMinValue();
        double yMax = yAxis.IsLogScale() ? MathUtil.Log10(yAxis.GetMaxValue()) : yAxis.GetMaxValue();
        double yMajorUnit = yAxis.IsLogScale() ? MathUtil.Log10(yAxis.GetMajorUnit()) : yAxis.GetMajorUnit();
        double xMin = xAxis.IsLogScale() ? MathUtil.Log10(xAxis.GetMinValue()) : xAxis.GetMinValue();
        double xMax = xAxis.IsLogScale() ? MathUtil.Log10(xAxis.GetMaxValue()) : xAxis.GetMaxValue();
        double xMajorUnit = xAxis.IsLogScale() ? MathUtil.Log10(xAxis.GetMajorUnit()) : xAxis.GetMajorUnit();
        // The data extremes start at half of each axis span and keep that value when GetDataRange
        // finds no usable point.
        double dataMaxX = (xMax - xMin) / 2d;
        double dataMinX = dataMaxX;
        double dataMaxY = (yMax - yMin) / 2d;
        double dataMinY = dataMaxY;
        GetDataRange(seriesList, pointCount, ref dataMaxX, ref dataMinX, ref dataMaxY, ref dataMinY);
        // The padding is the unit in pixels turned into axis units. Example: unit 30, span 10 and
        // width 300 give a padding of 1.
        double unit = GetUnitFromRectangle(rect);
        double xPadding = unit * (xMax - xMin) / rect.Width;
        double yPadding = unit * (yMax - yMin) / rect.Height;

        if (!yAxis.IsLogScale())
        {
            ArrayList yValues = yAxis.Values;
            bool yChanged = false;
            // When the lowest padded value reaches the minimum, the axis is extended down by one
            // major unit and the new tick is appended at the end of the descending list; the
            // padding is then recomputed for the wider span.
            if (autoYMin && dataMinY - yPadding <= yMin)
            {
                yMin = MathUtil.Subtract(yMin, yMajorUnit);
                yValues.Add(yMin);
                yPadding = unit * (yMax - yMin) / rect.Height;
                yChanged = true;
            }
            // The same for the top: the new maximum is inserted at index 0.
            if (autoYMax && dataMaxY + yPadding >= yMax)
            {
                yMax = MathUtil.Add(yMax, yMajorUnit);
                yValues.Insert(0, yMax);
                yPadding = unit * (yMax - yMin) / rect.Height;
                yChanged = true;
            }
            // With more than 11 ticks, the major unit is doubled only when a padded extreme lies
            // within 0.35 of a major unit of an end tick. Example: a major unit of 1 gives a
            // minimum gap of 0.35.
            if (autoYMajorUnit && yAxis.Values.Count > 11)
            {
                double minGap = yMajorUnit * 0.35;
                if (dataMinY - yPadding - (double)yValues[yValues.Count - 1] < minGap || (double)yValues[0] - (dataMaxY + yPadding) < minGap)
                {
                    yChanged = true;
                    yMajorUnit *= 2d;
                    double first = (double)yValues[0];
                    double last = (double)yValues[yValues.Count - 1];
                    double step = yMajorUnit;
                    int decimals = MathUtil.GetDecimalPlaces(step);
                    yValues.Clear();
                    // GetStepDirection picks which end stays an exact tick. In direction 1 the
                    // ticks go down from the first one; in direction 2 they go up from the last
                    // one and are then reversed; in direction 3 they are built from 0 upward,
                    // reversed, and then continued down from -step, so that 0 stays a tick.
                    int direction = GetStepDirection(autoYMax, autoYMin, first, last);
                    if (direction == 1)
                    {
                        double tick = first;
                        // Stops once a tick is a full step below the last value. Example: first
                        // 10, last -3, step 4 give 10, 6, 2, -2, -6; rounding to the step's
                        // decimals removes floating-point drift.
                        while (tick > last || MathUtil.Subtract(last, tick) < step)
                        {
                            tick = Math.Round(tick, decimals);
                            yValues.Add(tick);
                            tick -= step;
                        }
                    }
                    else if (direction == 2)
                    {
                        double tick = last;
                        // Example: last -3, first 10, step 4 give -3, 1, 5, 9, 13, which become
                        // 13, 9, 5, 1, -3 after the reverse.
                        while (tick <= first || MathUtil.Subtract(tick, first) < step)
                        {
                            tick = Math.Round(tick, decimals);
                            yValues.Add(tick);
                            tick += step;
                        }
                        yValues.Reverse();
                    }
                    else
                    {
                        double tick = 0d;
                        while (tick <= first || MathUtil.Subtract(tick, first) < step)
                        {
                            tick = Math.Round(tick, decimals);
                            yValues.Add(tick);
                            tick += step;
                        }
                        yValues.Reverse();
                        tick = -step;
                        while (tick > last || MathUtil.Subtract(last, tick) < step)
                        {
                            tick = Math.Round(tick, decimals);
                            yValues.Add(tick);
                            tick -= step;
                        }
                    }
                }
            }
            // The new bounds and units are written back only when at least two ticks remain, but
            // the label area is measured again whenever anything changed.
            if (yChanged)
            {
                if (yValues.Count >= 2)
                {
                    if (autoYMax)
                    {
                        yAxis.SetMaxValue((double)yValues[0]);
                    }
                    if (autoYMin)
                    {
                        yAxis.SetMinValue((double)yValues[yValues.Count - 1]);
                    }
                    if (autoYMajorUnit)
                    {
                        yAxis.SetMajorUnit(yMajorUnit);
                    }
                    if (autoYMinorUnit)
                    {
                        yAxis.SetMinorUnit(yMajorUnit / 5d);
                    }
                }
                ChartLabelLayout3.MeasureLabelArea(context, yAxis, seriesList.GetSeries(0), false);
            }
        }

        // A log-scale X axis is left as it is, and its labels are not measured again.
        if (xAxis.IsLogScale())
        {
            return;
        }
        ArrayList xValues = xAxis.Values;
        bool xChanged = false;
        if (autoXMin && dataMinX - xPadding <= xMin)
        {
            xMin = MathUtil.Subtract(xMin, xMajorUnit);
            xValues.Add(xMin);
            xPadding = unit * (xMax - xMin) / rect.Width;
            xChanged = true;
        }
        if (autoXMax && dataMaxX + xPadding >= xMax)
        {
            xMax = MathUtil.Add(xMax, xMajorUnit);
            xValues.Insert(0, xMax);
            xPadding = unit * (xMax - xMin) / rect.Width;
            xChanged = true;
        }
        if (autoXMin)
        {
            int decimals = MathUtil.GetDecimalPlaces(xMajorUnit);
            // Compares the padded data span with the distance from the padded maximum down to
            // xMin. Example: padded maximum 10 and xMin 0 with a padded minimum of 0.5 give 0.95,
            // which keeps the axis; a padded minimum of 0.4 gives 0.96, which adds one more major
            // unit below.
            if ((dataMinX - xPadding - (dataMaxX + xPadding)) / (xMin - (dataMaxX + xPadding)) > 0.9523809523809523)
            {
                double newMin = Math.Round(xMin - xMajorUnit, decimals);
                xValues.Add(newMin);
                xMin = newMin;
                xPadding = unit * (xMax - xMin) / rect.Width;
                xChanged = true;
            }
        }
        if (autoXMax)
        {
            int decimals = MathUtil.GetDecimalPlaces(xMajorUnit);
            // The same test at the top end, measured from the padded minimum up to xMax.
            if ((dataMaxX + xPadding - (dataMinX - xPadding)) / (xMax - (dataMinX - xPadding)) > 0.9523809523809523)
            {
                double newMax = Math.Round(xMax + xMajorUnit, decimals);
                xValues.Insert(0, newMax);
                xMax = newMax;
                xPadding = unit * (xMax - xMin) / rect.Width;
                xChanged = true;
            }
        }
        // Unlike the Y axis, the X major unit is doubled whenever there are more than 11 ticks,
        // with no gap test.
        if (autoXMajorUnit && xValues.Count > 11)
        {
            xChanged = true;
            xMajorUnit *= 2d;
            double first = (double)xValues[0];
            double last = (double)xValues[xValues.Count - 1];
            double step = xMajorUnit;
            int decimals = MathUtil.GetDecimalPlaces(step);
            xValues.Clear();
            int direction = GetStepDirection(autoXMax, autoXMin, first, last);
            if (direction == 1)
            {
                double tick = first;
                while (tick > last || MathUtil.Subtract(last, tick) < step)
                {
                    tick = Math.Round(tick, decimals);
                    xValues.Add(tick);
                    tick -= step;
                }
            }
            else if (direction == 2)
            {
                double tick = last;
                while (tick <= first || MathUtil.Subtract(tick, first) < step)
                {
                    tick = Math.Round(tick, decimals);
                    xValues.Add(tick);
                    tick += step;
                }
                xValues.Reverse();
            }
            else
            {
                double tick = 0d;
                while (tick <= first || MathUtil.Subtract(tick, first) < step)
                {
                    tick = Math.Round(tick, decimals);
                    xValues.Add(tick);
                    tick += step;
                }
                xValues.Reverse();
                tick = -step;
                while (tick > last || MathUtil.Subtract(last, tick) < step)
                {
                    tick = Math.Round(tick, decimals);
                    xValues.Add(tick);
                    tick -= step;
                }
            }
        }
        // When nothing changed, the axis keeps its bounds and its layout is not computed again.
        if (!xChanged)
        {
            return;
        }
        if (xValues.Count >= 2)
        {
            if (autoXMax)
            {
                xAxis.SetMaxValue((double)xValues[0]);
            }
            if (autoXMin)
            {
                xAxis.SetMinValue((double)xValues[xValues.Count - 1]);
            }
            if (autoXMajorUnit)
            {
                xAxis.SetMajorUnit(xMajorUnit);
            }
            if (autoXMinorUnit)
            {
                xAxis.SetMinorUnit(xMajorUnit / 5d);
            }
        }
        // The X labels are laid out again for the new tick list.
        ChartLabelLayout3.ComputeLayoutSize(context, xAxis, rect, pointCount, false, seriesList.GetSeries(0));
    }

    /// <summary>
    /// Returns 1 when only the minimum is automatic, and 2 by default, which covers an automatic
    /// maximum alone or no automatic bounds. When both are automatic it returns 3, unless the first
    /// tick is 0 (1) or the last tick is 0 (2); when both ticks are 0, the last test wins.
    /// </summary>
    private static int GetStepDirection(bool autoMax, bool autoMin, double first, double last)
    {
        int direction = 2;
        if (autoMax && autoMin)
        {
            direction = 3;
            if (first == 0d)
            {
                direction = 1;
            }
            if (last == 0d)
            {
                direction = 2;
            }
        }
        else if (!autoMax && autoMin)
        {
            direction = 1;
        }
        return direction;
    }

    /// <summary>
    /// Reads only the first pointCount points of each series. X extremes come from any non-null
    /// point that has an X value, even an empty one, while Y extremes come only from non-empty
    /// points. The first value found replaces the initial value, and when no point qualifies the
    /// ref values are left unchanged.
    /// </summary>
    private static void GetDataRange(ChartBuilder seriesList, int pointCount, ref double maxX, ref double minX, ref double maxY, ref double minY)
    {
        bool hasX = false;
        bool hasY = false;
        for (int s = 0; s < seriesList.Count; s++)
        {
            PointCollection points = seriesList.GetSeries(s).GetDataPoints();
            for (int p = 0; p < pointCount; p++)
            {
                DataPoint2 point = points.GetPoint(p);
                if (point != null && !point.IsXValueEmpty())
                {
                    if (!hasX)
                    {
                        maxX = point.GetX();
                        minX = maxX;
                        hasX = true;
                    }
                    else
                    {
                        if (point.GetX() > maxX)
                        {
                            maxX = point.GetX();
                        }
                        if (point.GetX() < minX)
                        {
                            minX = point.GetX();
                        }
                    }
                }
                if (point == null || point.IsEmpty())
                {
                    continue;
                }
                if (!hasY)
                {
                    maxY = point.GetY();
                    minY = maxY;
                    hasY = true;
                }
                else
                {
                    if (point.GetY() > maxY)
                    {
                        maxY = point.GetY();
                    }
                    if (point.GetY() < minY)
                    {
                        minY = point.GetY();
                    }
                }
            }
        }
    }
}
