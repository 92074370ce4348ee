/*
 * Builds the outline points of a stacked area series in plot-area pixels and records its error
 * bars. The axis pair is chosen by the series' axis group. A Low label position on the category
 * axis hands the whole job to BuildStackedAreaShapes. Otherwise, point lists are built for the
 * series and for the stacked series just before it, in that order, and passed to LayoutBranches,
 * which fills the returned list.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;


internal partial struct BezierOutline
{
    internal static ArrayList BuildSeriesPoints(RenderContext3 context, ChartModel model, ChartSeries2 series, Rectangle plotArea,
        float baseline, int pointCount)
    {   
        ArrayList result = new ArrayList();

        // With fewer than two points no outline can be drawn, so an empty list comes back.
        if (pointCount < 2)
        {
            return result;
        }

        #region =====初始化参数

        AxisGroup axisGroup = series.avkr();
        // Every builder lookup below filters by this chart type, so stacking counts only
        // AreaStacked series.
        ChartType_Chart chartType = ChartType_Chart.AreaStacked;

        //分类轴和数值轴
        AxisScale2 categoryAxis;
        AxisScale2 valueAxis;
        if (axisGroup != AxisGroup.Secondary)
        {
            categoryAxis = model.aggt();
            valueAxis = model.aghb();
        }
        else
        {
            categoryAxis = model.__n6b51d431df5d7f141cbececc();
            valueAxis = model.agha();
        }

        // This path returns the other method's result directly and skips all of the work below.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition.Low)
        {
            return BuildStackedAreaShapes(context, model, series, plotArea, baseline, axisGroup);
        }

        //零值对应的纵坐标
        float zeroPosition;
        // The zero line sits at maximum/(maximum-minimum) of the height, measured up from the
        // bottom when the flag is set and down from the top otherwise. For example, minimum -20,
        // maximum 80 and a plot from Y=0 with height 200 give 160 without the flag and 40 with it.
        if (valueAxis.__n2c624232cdd221771294dfbb())
        {
            zeroPosition = plotArea.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Height;
        }
        else
        {
            zeroPosition = plotArea.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Height;
        }

        ChartBuilder builder = model.aggy();
        double minimum = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        double maximum = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        bool drawFlag = series.__n9400f1b21cb527d7fa3d3eab();
        AxisOwner axisOwner = series.avkm();

        //分类间隔数
        int divisions;
        // When either flag is set, each point gets its own slot and is centred in it. Otherwise
        // points sit on slot edges, so there is one gap fewer. A width of 300 with 4 points gives
        // an interval of 75 or 100.
        if (categoryAxis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
        {
            divisions = pointCount;
        }
        else
        {
            divisions = pointCount - 1;
            if (divisions == 0)
            {
                divisions = 1;
            }
        }

        double categoryInterval = (double)plotArea.Width / (double)divisions;
        ArrayList pointLists = new ArrayList();
        // These are the stacked series of the group, and their values are added beneath each
        // point.
        IList groupSeries = builder.avlr(axisGroup, new ChartType_Chart[] { chartType });
        ArrayList seriesList = new ArrayList();
        // The series' position in the stack is used here. A previous series is looked up only when
        // that position is above zero.
        int seriesPosition = builder.avlr(series, axisGroup, new ChartType_Chart[] { chartType });

        //前一个系列
        ChartSeries2 previousSeries = null;
        if (seriesPosition > 0)
        {
            previousSeries = builder.avlr(seriesPosition - 1, axisGroup, new ChartType_Chart[] { chartType });
        }
        if (previousSeries != null)
        {
            seriesList.Add(previousSeries);
        }
        // The previous series goes first, so pointLists holds one list per entry of seriesList in
        // that order.
        seriesList.Add(series);

        #endregion

        #region =====计算

        for (int listIndex = 0; listIndex < seriesList.Count; listIndex++)
        {
            ChartSeries2 currentSeries = (ChartSeries2)seriesList[listIndex];
            // The stack depth is the number of group series whose values are summed under this
            // series' values.
            int stackDepth = builder.avlr(currentSeries, axisGroup, new ChartType_Chart[] { chartType });
            int currentIndex = currentSeries.avkt();
            ArrayList points = new ArrayList();
            DataPointCollection2 dataPoints = builder.avlr(currentIndex).avkj();

            //平均值
            double average = 0d;
            int averagedCount = 0;
            // The average covers this series' own values only. It is used solely by the standard
            // deviation error bar.
            for (int index = 0; index < pointCount; index++)
            {
                DataPoint item = dataPoints.aeoa(index);
                if (item != null && !item.__n5feceb66ffc86f38d952786c())
                {
                    average += item.__n3fdba35f04dc8c462986c992();
                    averagedCount++;
                }
            }
            // The sum is divided by the count of values added, so null points and points flagged by
            // the check above are left out.
            if (averagedCount > 0)
            {
                average /= averagedCount;
            }

            for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
            {
                DataPoint dataPoint = dataPoints.aeoa(pointIndex);

                //横坐标
                double xPos = (float)categoryInterval * pointIndex + 1f;
                if (categoryAxis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
                {
                    xPos += (float)(categoryInterval / 2d);
                }
                if (categoryAxis.__n2c624232cdd221771294dfbb())
                {
                    xPos = plotArea.X + plotArea.Width - xPos;
                }
                else
                {
                    xPos = plotArea.X + xPos;
                }

                // A missing point is placed on the baseline so that each list still has one point
                // per category.
                if (dataPoint == null)
                {
                    points.Add(new PointF((float)xPos, baseline));
                    continue;
                }

                //堆积值
                double total = dataPoint.__n3fdba35f04dc8c462986c992();
                // The stacked total adds the values at the same index from the first stackDepth
                // group series. For example, own 5 over 10 and 20 gives 35.
                for (int stackIndex = 0; stackIndex < stackDepth; stackIndex++)
                {
                    DataPoint below = ((ChartSeries2)groupSeries[stackIndex]).avkj().aeoa(pointIndex);
                    if (below != null)
                    {
                        total += below.__n3fdba35f04dc8c462986c992();
                    }
                }

                //纵坐标
                float yPos = (float)Math.Abs(total) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Height;
                // The pixel offset is |total|/(maximum-minimum)*height. With total 35, a range of
                // 100 and height 200 this is 70, so without the flag y = 160-70 = 90. Negative
                // totals go to the other side of the zero line.
                if (valueAxis.__n2c624232cdd221771294dfbb())
                {
                    yPos = !(total <= 0d) ? zeroPosition + yPos : zeroPosition - yPos;
                }
                else
                {
                    yPos = !(total <= 0d) ? zeroPosition - yPos : zeroPosition + yPos;
                }

                PointF position = new PointF((float)xPos, (float)yPos);
                points.Add(position);

                // The previous series only adds to the outline, and error bars are recorded for
                // the requested series alone.
                if (!currentSeries.Equals((object)series))
                {
                    continue;
                }

                //误差线
                SeriesFormat errorBars = series.avkd();
                float plusValue = 0f;
                float minusValue = 0f;
                if (errorBars == null)
                {
                    continue;
                }

                // With fewer than two entries in ahxb the spacing is zero, which makes every error
                // bar length zero.
                double tickInterval = valueAxis.ahxb.Count > 1 ? (double)plotArea.Height / (valueAxis.ahxb.Count - 1) : 0d;
                switch (errorBars.__n7902699be42c8a8e46fbbb45())
                {
                    case TabStop.Custom:
                        double customValue = 0d;
                        try
                        {
                            // An index past the end of the list gives 0. A conversion error is
                            // logged, and customValue keeps the value it held before.
                            customValue = errorBars.__nef2d127de37b942baad06145().Count <= pointIndex
                                ? 0d
                                : Convert.ToDouble(errorBars.__nef2d127de37b942baad06145()[pointIndex]);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.aepy(ex);
                        }
                        // Dividing by the value axis value and multiplying by the spacing turns
                        // the value into pixels. A value of 5 with a divisor of 10 and a spacing
                        // of 40 gives 20.
                        double plusHeight = tickInterval * (customValue / valueAxis.__n8527a891e224136950ff32ca());
                        // If the text does not parse, TryParse sets plusValue to 0.
                        float.TryParse(plusHeight.ToString(), out plusValue);

                        try
                        {
                            customValue = errorBars.__ne7f6c011776e8db7cd330b54().Count <= pointIndex
                                ? 0d
                                : Convert.ToDouble(errorBars.__ne7f6c011776e8db7cd330b54()[pointIndex]);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.aepy(ex);
                        }
                        double minusHeight = tickInterval * (customValue / valueAxis.__n8527a891e224136950ff32ca());
                        float.TryParse(minusHeight.ToString(), out minusValue);
                        break;

                    case TabStop.FixedValue:
                        double fixedHeight = tickInterval * (errorBars.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca());
                        float.TryParse(fixedHeight.ToString(), out plusValue);
                        minusValue = plusValue;
                        break;

                    case TabStop.Percentage:
                        // The percentage is taken of this point's own value, not of the stacked
                        // total.
                        double percentHeight = tickInterval * (dataPoint.__n3fdba35f04dc8c462986c992() / valueAxis.__n8527a891e224136950ff32ca() * (errorBars.__n4e07408562bedb8b60ce05c1() / 100d));
                        float.TryParse(percentHeight.ToString(), out plusValue);
                        minusValue = plusValue;
                        break;

                    case TabStop.StandardDeviation:
                        double deviationHeight = tickInterval * average * errorBars.__n4e07408562bedb8b60ce05c1();
                        float.TryParse(deviationHeight.ToString(), out plusValue);
                        minusValue = plusValue;
                        // The standard deviation bar is anchored at the unstacked average's height
                        // instead of the point, so it is recorded here.
                        float averageY = (float)(average / (maximum - minimum) * plotArea.Height);
                        averageY = valueAxis.__n2c624232cdd221771294dfbb() ? zeroPosition + averageY : zeroPosition - averageY;
                        PointF averagePosition = new PointF(position.X, averageY);
                        errorBars.rcv(averagePosition, plusValue, minusValue);
                        break;

                    case TabStop.StandardError:
                        // Standard error uses a fixed length of 1.2 spacings when the plot is at
                        // least as wide as it is tall, and 0.8 otherwise.
                        if (plotArea.Height <= plotArea.Width)
                        {
                            plusValue = (float)(tickInterval * 1.2);
                        }
                        else
                        {
                            plusValue = (float)(tickInterval * 0.8);
                        }
                        minusValue = plusValue;
                        break;
                }

                // This skips the standard deviation case, which was already recorded at its own
                // anchor above.
                if (errorBars.__n7902699be42c8a8e46fbbb45() != TabStop.StandardDeviation)
                {
                    errorBars.rcv(position, plusValue, minusValue);
                }
            }

            pointLists.Add(points);
        }

        #endregion

        // LayoutBranches gets the parallel series and point lists and adds its shapes to result.
        LayoutBranches(context, seriesList, pointLists, baseline, drawFlag, axisOwner, result, categoryAxis);
        return result;
    }
}
