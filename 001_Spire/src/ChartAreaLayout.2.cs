/*
 * Computes the screen points of one stacked area series and records how far each of its data
 * labels reaches. Each value sits on top of the sums of the stacked area series before it in the
 * same axis group, and the series stacked just below is laid out first, so empty points can drop
 * onto that series' outline. The finished point lists go to StackSeriesLabels together with the
 * list that is returned. A category axis positioned High hands the whole job to BuildSeriesLayout
 * instead.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartAreaLayout
{
    internal static ArrayList ComputeSeriesPoints(RenderContext3 context,
        ChartModel2 model,
        ChartSeries2 series,
        Rectangle bounds,
        float baseY,
        int pointCount)
    {
        ArrayList a = new ArrayList();
        // With fewer than two points there is no area to draw, and with one point and no
        // cross-between the divisor below would be zero.
        if (pointCount < 2)
        {
            return a;
        }

        AxisGroup b = series.GetAxisGroup();
        // Every series lookup and index below counts only stacked area series within the same axis
        // group.
        ChartType_Chart c = ChartType_Chart.AreaStacked;
        ValueAxis categoryAxis;
        ValueAxis valueAxis;
        if (b != AxisGroup.Primary)
        {
            categoryAxis = model.GetSecondaryCategoryAxis();
            valueAxis = model.GetSecondaryValueAxis();
        }
        else
        {
            categoryAxis = model.GetPrimaryCategoryAxis();
            valueAxis = model.GetPrimaryValueAxis();
        }

        if (categoryAxis.GetPosition() == LabelPosition.High)
        {
            return BuildSeriesLayout(context, model, series, bounds, baseY, b);
        }

        float baseline;
        // The baseline is the pixel row of value zero. Example: min -10, max 30, Y 0, height 200
        // gives 0 + 30/40*200 = 150 when the axis is not reversed.
        if (valueAxis.IsReversed())
        {
            baseline = bounds.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        }
        else
        {
            baseline = bounds.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
        }

        ChartBuilder seriesCollection = model.GetSeriesCollection();
        double num = valueAxis.GetMinimum();
        double num2 = valueAxis.GetMaximum();
        bool flag = series.ShowLabels();
        LabelFormat labelFormat = series.GetLabelFormat();

        int divisions;
        // Cross-between puts points in the middle of equal slots; otherwise points sit on slot
        // edges. Example: width 300 and 4 points gives a step of 75 or 100.
        if (categoryAxis.IsCrossBetween() || model.HasBarSeries())
        {
            divisions = pointCount;
        }
        else
        {
            divisions = pointCount - 1;
        }

        double step = (double)bounds.Width / (double)divisions;
        ArrayList pointLists = new ArrayList();
        IList iLstParent = seriesCollection.GetSeries(b, new ChartType_Chart[] { c });
        ArrayList seriesList = new ArrayList();
        int seriesIndex = seriesCollection.IndexOf(series, b, new ChartType_Chart[] { c });
        ChartSeries2 previous = null;
        // The index is relative to the stacked area series, so index 0 has no series below it.
        if (seriesIndex > 0)
        {
            previous = seriesCollection.GetSeries(seriesIndex - 1, b, new ChartType_Chart[] { c });
        }
        if (previous != null)
        {
            seriesList.Add(previous);
        }
        seriesList.Add(series);

        // The lower series is handled first, so its points are already in pointLists[0] when the
        // series itself looks down for empty points.
        for (int num4 = 0; num4 < seriesList.Count; num4++)
        {
            ChartSeries2 item = (ChartSeries2)seriesList[num4];
            int stackIndex = seriesCollection.IndexOf(item, b, new ChartType_Chart[] { c });
            ArrayList iCmdLst = new ArrayList();
            PointCollection points = seriesCollection.GetSeries(item.GetIndex()).GetPoints();

            // Empty points are left out of the sum and the divisor. Example: values 2, empty, 4
            // average to 3.
            double average = 0d;
            int averagedCount = 0;
            for (int i = 0; i < pointCount; i++)
            {
                DataPoint2 point = points.GetPoint(i);
                if (point != null && !point.IsEmpty())
                {
                    average += point.GetValue();
                    averagedCount++;
                }
            }
            if (averagedCount > 0)
            {
                average /= averagedCount;
            }

            for (int num13 = 0; num13 < pointCount; num13++)
            {
                DataPoint2 current = points.GetPoint(num13);
                // Example: step 100 puts point 2 at 201 before the bounds offset, or at 251 with
                // the half-step shift.
                double x = (float)step * num13 + 1f;
                if (categoryAxis.IsCrossBetween() || model.HasBarSeries())
                {
                    x += (float)(step / 2d);
                }
                if (!categoryAxis.IsReversed())
                {
                    x = bounds.X + x;
                }
                else
                {
                    x = bounds.X + bounds.Width - x;
                }

                // An empty point falls onto the nearest lower series' point at this index, or onto
                // baseY if there is none, so the area outline stays closed.
                if (current == null || current.IsEmpty())
                {
                    PointF basePoint = new PointF((float)x, baseY);
                    for (int below = num4; below > 0; below--)
                    {
                        object lower = ((ArrayList)pointLists[below - 1])[num13];
                        if (lower != null)
                        {
                            basePoint = (PointF)lower;
                            break;
                        }
                    }
                    InsertPointByX(basePoint, iCmdLst);
                    continue;
                }

                double num14 = current.GetValue();
                // Stacking adds the values of all earlier stacked series at this index, skipping
                // null points.
                for (int int3 = 0; int3 < stackIndex; int3++)
                {
                    DataPoint2 row = ((ChartSeries2)iLstParent[int3]).GetPoints().GetPoint(num13);
                    if (row != null)
                    {
                        num14 += row.GetValue();
                    }
                }

                // The distance from the baseline grows with the magnitude, and the sign chooses
                // the side. Example: sum 20, range 40, height 200 gives 100 px, which is y 50
                // above a baseline of 150.
                float src = (float)Math.Abs(num14) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
                if (valueAxis.IsReversed())
                {
                    src = num14 <= 0d ? baseline - src : baseline + src;
                }
                else
                {
                    src = num14 <= 0d ? baseline + src : baseline - src;
                }

                PointF point4 = new PointF((float)x, src);
                InsertPointByX(point4, iCmdLst);
                // Only the requested series gets label extents; the lower series only supplies
                // stacking geometry.
                if (!item.Equals(series))
                {
                    continue;
                }

                DataLabel2 label = series.GetDataLabel();
                float val = 0f;
                float @var = 0f;
                if (label == null)
                {
                    continue;
                }

                // This is pixels per major tick. Example: height 200 with 5 ticks gives 50. With
                // fewer than two ticks it is 0, so every extent becomes zero.
                double tickInterval = valueAxis.Ticks.Count > 1 ? (double)bounds.Height / (valueAxis.Ticks.Count - 1) : 0d;
                double args;
                switch (label.GetAlignment())
                {
                    case TabStop.Left:
                        args = 0d;
                        try
                        {
                            // val takes the minus extent and @var the plus extent, each converted
                            // from axis units to pixels through the major unit.
                            if (label.GetMinusValues().Count > num13)
                            {
                                args = Convert.ToDouble(label.GetMinusValues()[num13]);
                            }
                            else
                            {
                                args = 0d;
                            }
                        }
                        catch (Exception ex)
                        {
                            // When the conversion throws, args keeps the value it had before.
                            ErrorLogger.Log(ex);
                        }
                        // On a failed parse, TryParse leaves val at zero.
                        float.TryParse((tickInterval * (args / valueAxis.GetMajorUnit())).ToString(), out val);
                        try
                        {
                            if (label.GetPlusValues().Count <= num13)
                            {
                                args = 0d;
                            }
                            else
                            {
                                args = Convert.ToDouble(label.GetPlusValues()[num13]);
                            }
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.Log(ex);
                        }
                        float.TryParse((tickInterval * (args / valueAxis.GetMajorUnit())).ToString(), out @var);
                        break;
                    case TabStop.Center:
                        // Center uses a fixed amount in axis units for both sides.
                        float.TryParse((tickInterval * (label.GetPosition() / valueAxis.GetMajorUnit())).ToString(), out val);
                        @var = val;
                        break;
                    case TabStop.Right:
                        // Right treats the label position as a percentage of this point's own
                        // value.
                        float.TryParse((tickInterval * (current.GetValue() / valueAxis.GetMajorUnit() * (label.GetPosition() / 100d))).ToString(), out val);
                        @var = val;
                        break;
                    case TabStop.Decimal:
                        // Decimal scales by the series average and adds its own point at a y
                        // derived from that average instead of point4.
                        float.TryParse((tickInterval * average * label.GetPosition()).ToString(), out val);
                        @var = val;
                        float y = (float)(average / (num2 - num) * bounds.Height) - bounds.Y / pointCount;
                        PointF point = new PointF(point4.X, y);
                        label.AddPoint(point, val, @var);
                        break;
                    case TabStop.Bar:
                        // Bar uses a fixed share of one tick interval: 1.2 when the plot is at
                        // least as wide as tall, otherwise 0.8.
                        if (bounds.Height <= bounds.Width)
                        {
                            val = (float)(tickInterval * 1.2);
                        }
                        else
                        {
                            val = (float)(tickInterval * 0.8);
                        }
                        @var = val;
                        break;
                }

                // Decimal already added its point, so skipping it here prevents a second entry.
                if (label.GetAlignment() != TabStop.Decimal)
                {
                    label.AddPoint(point4, val, @var);
                }
            }

            pointLists.Add(iCmdLst);
        }

        // The point lists are in the same order as seriesList: the lower series first when there
        // is one.
        StackSeriesLabels(context, seriesList, pointLists, baseY, flag, labelFormat, a, categoryAxis);
        return a;
    }
}
