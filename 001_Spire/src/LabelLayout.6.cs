/*
 * Lays out one chart group. A first pass turns every point of every series from the scaler into a
 * pixel position, and draws the bullets, drop lines, error bars and path of the given series only.
 * A second pass walks the categories across the collected rows to draw high-low lines and up/down
 * bars. The rows (seriesRows) and the last computed barWidth carry state from the first pass into
 * the second. The method returns one entry per placed point of the given series.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class LabelLayout
{
    /// <summary>
    /// Places the points of every series of the chart, draws the decorations of the given series
    /// and returns the placed points of that series.
    /// </summary>
    private static ArrayList LayoutSeries(RenderContext5 context, DataSeries series, Rectangle bounds, float baseline, double crossValue)
    {
        // Each entry is an object[4] of series id, point index, pixel position and category axis,
        // for the given series only.
        ArrayList result = new ArrayList();
        ChartData chartData = series.ᜫ();
        AxisKind[] axisKinds = new AxisKind[2];
        axisKinds[0] = AxisKind.ᜥ;
        axisKinds[1] = AxisKind.ᜨ;
        SeriesKind seriesKind = series.ᝃ();
        AxisScaler scaler = chartData.dto();
        int seriesCount = scaler.Count;
        float gapRatio = series.ᜁ() / 100f;

        AxisRange categoryAxis;
        AxisRange valueAxis;
        ArrayList categories;
        // The series kind decides which axis pair and which category list are used. Every entry in
        // the chosen list must parse as an int further down.
        if (seriesKind == SeriesKind.ᜀ)
        {
            categoryAxis = chartData.dtm();
            valueAxis = chartData.ᜐ();
            categories = ListFilter.ᜀ((IList)chartData.dto().ᜅ(), series.ᜫ().ᜰ());
        }
        else
        {
            categoryAxis = chartData.ᜣ();
            valueAxis = chartData.ᜊ();
            categories = ListFilter.ᜀ((IList)chartData.dto().ᜊ(), series.ᜫ().ᜰ());
        }

        // When valueAxis.ᜋ() is true, the axis maximum, the axis minimum and crossValue are all
        // passed through ToLog10 before any pixel math.
        double maxValue = valueAxis.ᜋ()
            ? ShapeLayoutHelper.ToLog10(valueAxis.__n72e339a6c48df2d7f70e5ceb())
            : valueAxis.__n72e339a6c48df2d7f70e5ceb();
        double minValue = valueAxis.ᜋ()
            ? ShapeLayoutHelper.ToLog10(valueAxis.__n9ba8e90e2376b82eff7294a5())
            : valueAxis.__n9ba8e90e2376b82eff7294a5();
        if (valueAxis.ᜋ())
        {
            crossValue = ShapeLayoutHelper.ToLog10(crossValue);
        }

        bool showDropLines = series.__ndaa8f60f065c43639695d66b();
        LabelStyle dropLineStyle = series.ᜎ();
        LabelStyle highLowStyle = series.ablq();
        BorderStyle upBarStyle = series.ablr();
        BorderStyle downBarStyle = series.abls();
        int categoryCount = categories.Count;
        ValueRange categoryRange = categoryAxis.__n7e6de8310002e8a3b1672ab1();
        int firstCategory = (int)categoryAxis.__n9ba8e90e2376b82eff7294a5();
        int lastCategory = (int)categoryAxis.__n72e339a6c48df2d7f70e5ceb();
        int slotCount = 0;
        // This branch reserves one extra slot, and each point is later shifted by half a slot into
        // its centre.
        if (categoryAxis.ᜌ() || chartData.__n7e6de8310002e8a3b1672ab1())
        {
            slotCount = LabelMetrics.ᜁ(categoryRange, lastCategory, firstCategory, series.ᜫ().ᜰ()) + 1;
        }
        else
        {
            slotCount = LabelMetrics.ᜁ(categoryRange, lastCategory, firstCategory, series.ᜫ().ᜰ());
            // Forcing at least one slot keeps slotWidth from dividing by zero when the category
            // range is empty.
            if (slotCount == 0)
            {
                slotCount = 1;
            }
        }

        // For example, a width of 400 with 5 slots gives 80 pixels per slot.
        double slotWidth = (double)bounds.Width / (double)slotCount;
        float barWidth = 0f;
        ArrayList seriesRows = new ArrayList();
        // Each series goes through the same placement, so the high-low and up/down pass can
        // compare all series. Only the given series is drawn.
        IList seriesList = scaler.ᜀ(seriesKind, axisKinds);
        for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
        {
            DataSeries current = (DataSeries)seriesList[seriesIndex];
            int seriesId = current.ablu();
            Pen pen = Painter.ᜀ(current.ᜨ());
            ArrayList row = new ArrayList();
            for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
            {
                DataPoint2 point = current.ᜐ().ᜁ(pointIndex);
                // Skipped points still add a null, so each row has one entry per category and the
                // second pass can index rows by category.
                if (point == null || point.ᜁ() || point.ᜋ())
                {
                    row.Add(null);
                    continue;
                }

                // The pen is replaced for each point. DrawPathCommands therefore receives the pen
                // of the row's last placed point, or the series pen if no point was placed.
                pen = Painter.ᜀ(point.ᜟ());
                // A non-numeric category entry makes int.Parse throw here.
                int categoryNumber = int.Parse(categories[pointIndex].ToString());
                categoryNumber = LabelMetrics.ᜀ(categoryRange, categoryNumber, series.ᜫ().ᜰ());
                int slot = LabelMetrics.ᜁ(categoryRange, categoryNumber, firstCategory, series.ᜫ().ᜰ());
                float offset = (float)(slotWidth * slot);
                // barWidth is overwritten for every placed point. The up/down bars later use
                // whatever value the last placed point of the last row left.
                barWidth = (float)(slotWidth * LabelMetrics.ᜁ(categoryRange, LabelMetrics.ᜀ(categoryAxis.__n7e6de8310002e8a3b1672ab1(), categoryAxis.__n844e20388dd97f9e974f1348(), (int)categoryAxis.ᜇ(), categoryNumber, series.ᜫ().ᜰ()), categoryNumber, series.ᜫ().ᜰ()));
                // Continuing the example, slot 2 gives an offset of 160, and this branch moves it
                // to 200.
                if (categoryAxis.ᜌ() || chartData.__n7e6de8310002e8a3b1672ab1())
                {
                    offset += (float)(slotWidth / 2d);
                }

                float pointX;
                // When ᜎ() is true on the category axis, offsets are measured leftward from the
                // right edge instead of rightward from the left.
                if (categoryAxis.ᜎ())
                {
                    pointX = bounds.X + bounds.Width - offset;
                }
                else
                {
                    pointX = bounds.X + offset;
                }

                float pointY = baseline;
                float pointValue = (float)point.__ne22aa5195d3e052c35b9387e();
                // Pixel height is proportional to the distance from crossValue. For example, value
                // 30 with crossValue 0, range 0 to 100 and height 200 gives 60 pixels.
                float valueHeight = (float)((pointValue - crossValue) / (maxValue - minValue) * bounds.Height);
                // The error bar settings always come from the given series, even while other rows
                // are placed.
                ValueSeries errorBars = series.abln();
                PointF errorAnchor = new PointF(pointX, baseline);
                double plusError = 0d;
                double minusError = 0d;
                float plusHeight = 0f;
                float minusHeight = 0f;
                if (errorBars != null)
                {
                    // Option0 reads separate plus and minus lists by point index. Option1 uses one
                    // fixed amount. Option2 uses a percentage of the absolute value.
                    switch (errorBars.ᜇ())
                    {
                        case Layout.Option0:
                            double errorValue = 0d;
                            try
                            {
                                // An index past the list end yields 0. A failed conversion is
                                // logged, not thrown.
                                errorValue = errorBars.ᜅ().Count <= pointIndex ? 0d : Convert.ToDouble(errorBars.ᜅ()[pointIndex]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.ᜀ(ex);
                            }
                            plusError = errorValue;
                            try
                            {
                                errorValue = errorBars.ᜊ().Count <= pointIndex ? 0d : Convert.ToDouble(errorBars.ᜊ()[pointIndex]);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.ᜀ(ex);
                            }
                            minusError = errorValue;
                            break;
                        case Layout.Option1:
                            plusError = errorBars.ᜁ();
                            minusError = plusError;
                            break;
                        case Layout.Option2:
                            // For example, 10 percent of value -30 gives an error of 3 in both
                            // directions.
                            plusError = errorBars.ᜁ() * Math.Abs(pointValue) / 100d;
                            minusError = plusError;
                            break;
                    }

                    // Errors scale like valueHeight. Continuing the earlier numbers, an error of 5
                    // gives 10 pixels.
                    plusHeight = (float)plusError / (float)(maxValue - minValue) * bounds.Height;
                    minusHeight = (float)minusError / (float)(maxValue - minValue) * bounds.Height;
                    // The anchor moves by the same signed height as the point below, so the bars
                    // start at the point itself.
                    if (valueAxis.ᜎ())
                    {
                        errorAnchor.Y += valueHeight;
                    }
                    else
                    {
                        errorAnchor.Y -= valueHeight;
                    }
                }

                if (errorBars != null && current.Equals(series))
                {
                    errorBars.ᜀ(errorAnchor, plusHeight, minusHeight);
                }

                if (valueAxis.ᜎ())
                {
                    pointY += valueHeight;
                }
                else
                {
                    pointY -= valueHeight;
                }

                PointF position = new PointF(pointX, pointY);
                // Non-null positions are kept ordered by ascending X. A new position goes before
                // the first non-null one with a larger X, and nulls are never compared.
                if (row.Count == 0)
                {
                    row.Add(position);
                }
                else
                {
                    int insertIndex;
                    for (insertIndex = 0; insertIndex < row.Count; insertIndex++)
                    {
                        if (row[insertIndex] != null && position.X < ((PointF)row[insertIndex]).X)
                        {
                            row.Insert(insertIndex, position);
                            break;
                        }
                    }
                    if (insertIndex == row.Count)
                    {
                        row.Add(position);
                    }
                }

                // Only the given series gets drop lines, bullets and result entries. Other rows
                // are kept solely for the category pass.
                if (current.Equals(series))
                {
                    if (showDropLines)
                    {
                        Painter.ᜁ(context, pointX, pointY, pointX, baseline, dropLineStyle);
                    }
                    ParagraphBulletLayout.DrawShapeBullet(context, pointX, pointY, point.ᜃ(), (float)point.ᜃ().ᜃ());
                    object[] entry = new object[4];
                    entry[0] = seriesId;
                    entry[1] = pointIndex;
                    entry[2] = position;
                    entry[3] = categoryAxis;
                    result.Add(entry);
                }
            }

            // The whole row, including null placeholders, is handed over for the series'
            // connecting path.
            if (current.Equals(series))
            {
                DrawPathCommands(context, series, (IList)row, pen, bounds);
            }
            seriesRows.Add(row);
        }

        // Each category collects the Y extremes across all rows, plus the first row's Y and the
        // last row's Y.
        for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
        {
            bool hasMax = false;
            bool hasRange = false;
            float maxY = 0f;
            float minY = 0f;
            float lineX = 0f;
            bool hasOpen = false;
            bool hasClose = false;
            float openY = 0f;
            float closeY = 0f;
            for (int rowIndex = 0; rowIndex < seriesRows.Count; rowIndex++)
            {
                ArrayList rowPoints = (ArrayList)seriesRows[rowIndex];
                // Rows that are too short or have a null here do not count toward extremes or
                // open/close.
                if (rowPoints.Count <= categoryIndex || rowPoints[categoryIndex] == null)
                {
                    continue;
                }

                PointF rowPoint = (PointF)rowPoints[categoryIndex];
                lineX = rowPoint.X;
                // The first point only sets maxY. The second sets the ordered pair, so hasRange
                // means at least two rows have a point in this category.
                if (!hasMax)
                {
                    maxY = rowPoint.Y;
                    hasMax = true;
                }
                else if (!hasRange)
                {
                    if (maxY < rowPoint.Y)
                    {
                        minY = maxY;
                        maxY = rowPoint.Y;
                    }
                    else
                    {
                        minY = rowPoint.Y;
                    }
                    hasRange = true;
                }
                else
                {
                    if (maxY < rowPoint.Y)
                    {
                        maxY = rowPoint.Y;
                    }
                    if (minY > rowPoint.Y)
                    {
                        minY = rowPoint.Y;
                    }
                }

                // The open value comes from the first series and the close value from the last
                // row, so up/down bars need both ends present in this category.
                if (rowIndex == 0)
                {
                    openY = rowPoint.Y;
                    hasOpen = true;
                }
                else if (rowIndex == seriesRows.Count - 1)
                {
                    closeY = rowPoint.Y;
                    hasClose = true;
                }
            }

            // FitsWithin takes the coordinates by ref and must return true before the line is
            // drawn, so it may also adjust them.
            if (series.__n9ba8e90e2376b82eff7294a5() && hasMax && hasRange && FitsWithin(bounds, ref lineX, ref maxY, ref lineX, ref minY))
            {
                Painter.ᜁ(context, lineX, maxY, lineX, minY, highLowStyle);
            }

            if (series.__n956e6de7a9f35b6174829277() && hasOpen && hasClose)
            {
                // For example, a gap setting of 150 gives a ratio of 1.5, so a barWidth of 50
                // becomes a 20-pixel bar.
                int upDownWidth = (int)(barWidth / (1f + gapRatio));
                RectangleF barRect = default(RectangleF);
                // The rectangle always runs from the smaller Y to the larger one. The order of
                // open and close only chooses between the down and up style.
                if (openY <= closeY)
                {
                    barRect.Width = (float)upDownWidth;
                    barRect.Height = closeY - openY;
                    barRect.X = lineX - barRect.Width / 2f;
                    barRect.Y = openY;
                    DrawLabelBackground(context, downBarStyle, barRect);
                }
                else
                {
                    barRect.Width = (float)upDownWidth;
                    barRect.Height = openY - closeY;
                    barRect.X = lineX - barRect.Width / 2f;
                    barRect.Y = closeY;
                    DrawLabelBackground(context, upBarStyle, barRect);
                }
            }
        }

        return result;
    }
}
