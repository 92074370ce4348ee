/*
 * Turns a series' data points into pixel positions inside a rectangle. It maps category values
 * across the width and values down the height, using the ranges of two axes taken from the plot
 * area according to chart kind. BuildPlotPoints walks the points by index and leaves a null slot
 * for each missing or flagged point, so its positions list stays aligned with the series' point
 * list. Along the way it places optional error bars at each point and collects label parameters
 * for points lying inside both axis ranges. The aligned list then goes to ClipPointsToBounds,
 * which indexes the series with it, and to ArcPainter.apky when it holds more than one entry.
 */
using System;
using System.Drawing;
using System.Collections;

internal struct PlotBuilder
{
    internal static ArrayList BuildPlotPoints(RenderContext context, Series2 series, Rectangle bounds, float baseline, double baseValue, int pointCount)
    {
        PlotArea2 plotArea = series.agwj();
        AxisKind chartType = series.agxa();
        Canvas2 axis;
        Canvas2 valueAxis;
        // In both branches axis is mapped onto bounds.Width and valueAxis onto bounds.Height; only
        // the plot-area accessors supplying them differ for Bar.
        if (chartType != AxisKind.Bar)
        {
            axis = plotArea.alec();
            valueAxis = plotArea.alej();
        }
        else
        {
            axis = plotArea.__n3fdba35f04dc8c462986c992();
            valueAxis = plotArea.alei();
        }

        double min2;
        // When the axis flag is set, the range ends and baseValue pass through aruh, so the later
        // scaling divides by the span of those results.
        if (valueAxis.__ne7f6c011776e8db7cd330b54())
        {
            min2 = valueAxis.aruh(valueAxis.__nf5ca38f748a1d6eaf726b8a4());
        }
        else
        {
            min2 = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
        }
        double max2;
        if (valueAxis.__ne7f6c011776e8db7cd330b54())
        {
            max2 = valueAxis.aruh(valueAxis.__nb17ef6d19c7a5b1ee83b907c());
        }
        else
        {
            max2 = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
        }
        if (valueAxis.__ne7f6c011776e8db7cd330b54())
        {
            baseValue = valueAxis.aruh(baseValue);
        }

        double min;
        if (axis.__ne7f6c011776e8db7cd330b54())
        {
            min = axis.aruh(axis.__nf5ca38f748a1d6eaf726b8a4());
        }
        else
        {
            min = axis.__nf5ca38f748a1d6eaf726b8a4();
        }
        double max;
        if (axis.__ne7f6c011776e8db7cd330b54())
        {
            max = axis.aruh(axis.__nb17ef6d19c7a5b1ee83b907c());
        }
        else
        {
            max = axis.__nb17ef6d19c7a5b1ee83b907c();
        }

        series.__n9400f1b21cb527d7fa3d3eab();
        series.__nef2d127de37b942baad06145();
        series.agwu();
        series.__n4b227777d4dd1fc61c6f884f();
        series.agww();

        ArrayList parameters = new ArrayList();
        // Pixels per unit along the width, e.g. Width 400 with min 0 and max 10 gives 40.
        double unitLength = bounds.Width / (max - min);
        int count = pointCount;
        if (axis.artr)
        {
            count = (int)axis.__nb17ef6d19c7a5b1ee83b907c();
            if (axis.__n5feceb66ffc86f38d952786c())
            {
                unitLength = bounds.Width / (max - min + 1.0);
            }
        }

        ArrayList arrayList = new ArrayList();
        DataPointList dataPoints = series.agwr();
        // Every index appends exactly one entry, either null or a PointF, which keeps arrayList[i]
        // paired with series point i.
        for (int index = 0; index < count; index++)
        {
            DataPoint2 dataPoint = dataPoints.hiz(index);
            if (dataPoint == null || dataPoint.__n5feceb66ffc86f38d952786c() || dataPoint.__n6b86b273ff34fce19d6b804e())
            {
                arrayList.Add(null);
                continue;
            }

            double x = (float)unitLength * (dataPoint.__n9f14025af0065b30e47e23eb() - min);
            if (axis.__n5feceb66ffc86f38d952786c())
            {
                x += (float)unitLength / 2f;
            }
            // With the __n7347 flag set, x is measured back from the right edge instead of forward
            // from the left.
            if (axis.__n73475cb40a568e8da8a045ce())
            {
                x = bounds.X + bounds.Width - x;
            }
            else
            {
                x = bounds.X + x;
            }

            double height = baseline;
            double offset = (dataPoint.__n8527a891e224136950ff32ca() - baseValue) / (max2 - min2) * bounds.Height;

            // Custom reads per-index amounts and uses 0 once a list is shorter than index. Fixed
            // applies one amount to both sides. Percentage takes that amount as a percent of the
            // absolute category value. The lengths are then scaled by width.
            BarRenderer xErrorBars = series.agwm();
            PointF functionPoint = new PointF((float)x, baseline);
            double plus = 0.0;
            double minus = 0.0;
            float plusLength = 0f;
            float minusLength = 0f;
            if (xErrorBars != null)
            {
                switch (xErrorBars.__ne7f6c011776e8db7cd330b54())
                {
                    case LabelPosition.Custom:
                        if (xErrorBars.__n4b227777d4dd1fc61c6f884f().Count > index)
                        {
                            plus = xErrorBars.yby(xErrorBars.__n4b227777d4dd1fc61c6f884f()[index]);
                        }
                        else
                        {
                            plus = 0.0;
                        }
                        if (xErrorBars.__nef2d127de37b942baad06145().Count > index)
                        {
                            minus = xErrorBars.yby(xErrorBars.__nef2d127de37b942baad06145()[index]);
                        }
                        else
                        {
                            minus = 0.0;
                        }
                        break;
                    case LabelPosition.Fixed:
                        plus = xErrorBars.__nd4735e3a265e16eee03f5971();
                        minus = plus;
                        break;
                    case LabelPosition.Percentage:
                        plus = xErrorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(dataPoint.__n9f14025af0065b30e47e23eb()) / 100.0;
                        minus = plus;
                        break;
                }
                plusLength = (float)(plus / (max - min) * bounds.Width);
                minusLength = (float)(minus / (max - min) * bounds.Width);
                // functionPoint starts at baseline and gets the same offset as the point itself,
                // so the bars sit at the point's height.
                if (valueAxis.__n73475cb40a568e8da8a045ce())
                {
                    functionPoint.Y += (float)offset;
                }
                else
                {
                    functionPoint.Y -= (float)offset;
                }
                xErrorBars.yby(functionPoint, plusLength, minusLength);
            }

            BarRenderer yErrorBars = series.agwl();
            // Resetting here stops the x-bar amounts from carrying over when the y-bar kind
            // matches no case.
            plus = 0.0;
            minus = 0.0;
            plusLength = 0f;
            minusLength = 0f;
            if (yErrorBars != null)
            {
                switch (yErrorBars.__ne7f6c011776e8db7cd330b54())
                {
                    case LabelPosition.Custom:
                        if (yErrorBars.__n4b227777d4dd1fc61c6f884f().Count > index)
                        {
                            plus = yErrorBars.yby(yErrorBars.__n4b227777d4dd1fc61c6f884f()[index]);
                        }
                        else
                        {
                            plus = 0.0;
                        }
                        if (yErrorBars.__nef2d127de37b942baad06145().Count > index)
                        {
                            minus = yErrorBars.yby(yErrorBars.__nef2d127de37b942baad06145()[index]);
                        }
                        else
                        {
                            minus = 0.0;
                        }
                        break;
                    case LabelPosition.Fixed:
                        plus = yErrorBars.__nd4735e3a265e16eee03f5971();
                        minus = plus;
                        break;
                    case LabelPosition.Percentage:
                        plus = yErrorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(dataPoint.__n8527a891e224136950ff32ca()) / 100.0;
                        minus = plus;
                        break;
                }
                // The y-bar lengths are scaled by the value range and the height, not the width.
                plusLength = (float)plus / (float)(max2 - min2) * bounds.Height;
                minusLength = (float)minus / (float)(max2 - min2) * bounds.Height;
                // The offset is applied only if the x-bar block has not already moved
                // functionPoint; otherwise it would be applied twice.
                if (xErrorBars == null)
                {
                    functionPoint.Y += valueAxis.__n73475cb40a568e8da8a045ce() ? (float)offset : -(float)offset;
                }
                yErrorBars.yby(functionPoint, plusLength, minusLength);
            }

            if (valueAxis.__n73475cb40a568e8da8a045ce())
            {
                height += offset;
            }
            else
            {
                height -= offset;
            }

            PointF position = new PointF((float)x, (float)height);
            arrayList.Add(position);
            DocumentRenderer renderer = dataPoint.arrr();

            // Rounding digits from MathHelper.aevq feed the range checks below; 0 is used when the
            // flag is clear, since that path compares raw values.
            int categoryDigits;
            if (axis.__ne7f6c011776e8db7cd330b54())
            {
                categoryDigits = MathHelper.aevq((double)dataPoint.__n4fc82b26aecb47d2868c4efb());
            }
            else
            {
                categoryDigits = 0;
            }
            int valueDigits;
            if (valueAxis.__ne7f6c011776e8db7cd330b54())
            {
                valueDigits = MathHelper.aevq((double)dataPoint.__ne7f6c011776e8db7cd330b54());
            }
            else
            {
                valueDigits = 0;
            }

            // Both flags start true and clear only when the value lies inside its range, ends
            // included; the flagged path compares aruc results rounded to the digit counts.
            bool outsideCategory = true;
            bool outsideValue = true;
            if (axis.__ne7f6c011776e8db7cd330b54())
            {
                if (Math.Round(axis.aruc(dataPoint.__n9f14025af0065b30e47e23eb()), categoryDigits) <= Math.Round(axis.aruc(max), categoryDigits)
                    && Math.Round(axis.aruc(dataPoint.__n9f14025af0065b30e47e23eb()), categoryDigits) >= Math.Round(axis.aruc(min), categoryDigits))
                {
                    outsideCategory = false;
                }
            }
            else if (dataPoint.__n9f14025af0065b30e47e23eb() <= max && dataPoint.__n9f14025af0065b30e47e23eb() >= min)
            {
                outsideCategory = false;
            }

            if (valueAxis.__ne7f6c011776e8db7cd330b54())
            {
                if (Math.Round(valueAxis.aruc(dataPoint.__n8527a891e224136950ff32ca()), valueDigits) <= Math.Round(valueAxis.aruc(max2), valueDigits)
                    && Math.Round(valueAxis.aruc(dataPoint.__n8527a891e224136950ff32ca()), valueDigits) >= Math.Round(valueAxis.aruc(min2), valueDigits))
                {
                    outsideValue = false;
                }
            }
            else if (dataPoint.__n8527a891e224136950ff32ca() <= max2 && dataPoint.__n8527a891e224136950ff32ca() >= min2)
            {
                outsideValue = false;
            }

            // The position was already added above whatever this test says, so the returned list
            // can be shorter than arrayList. Each entry holds series.agxc(), the index, the
            // position and the category axis.
            if (renderer.CanRender() && !outsideCategory && !outsideValue)
            {
                parameters.Add(new object[]
                {
                    series.agxc(),
                    index,
                    position,
                    axis
                });
            }
        }

        ClipPointsToBounds(context, series, arrayList, bounds);
        // The count includes null slots, so two entries are enough even when only one is a real
        // point.
        if (arrayList.Count > 1)
        {
            ArcPainter.apky(context, series, arrayList, bounds);
        }
        return parameters;
    }

    internal static void ClipPointsToBounds(RenderContext context, Series2 series, IList points, Rectangle bounds)
    {
        bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        // Inflate moves X and Y back by 1 and grows the size by 2, e.g. X 10 and Width 100 accept
        // x from 9 to 111.
        bounds.Inflate(1, 1);
        int num = 0;
        while (num < points.Count)
        {
            object obj = points[num];
            // Null slots are skipped, and num also indexes series.agwr(), so points must be
            // index-aligned with the series' point list.
            if (obj != null)
            {
                DataPoint2 dataPoint = series.agwr().hiz(num);
                PointF pointF = (PointF)obj;
                if (pointF.X >= (float)bounds.X)
                {
                    if (pointF.Y >= (float)bounds.Y)
                    {
                        if (pointF.X <= (float)bounds.Right)
                        {
                            if (pointF.Y <= (float)bounds.Bottom)
                            {
                                // aewc receives the coordinates only for points inside the widened
                                // rectangle and only when aewf returns true.
                                if (dataPoint.arro().aewf())
                                {
                                    dataPoint.arro().aewc(pointF.X, pointF.Y);
                                }
                            }
                        }
                    }
                }
            }
            num++;
        }
    }
}
