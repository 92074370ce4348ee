/*
 * Lays out and labels a waterfall chart for the first series of a list, where each bar starts
 * where the previous running total ended. UpdateAxisRange rebuilds the category label list and
 * gives the value axis the extreme running totals. CalculateWaterfallPoints sizes bar slots from
 * that label list and scales bars by the value axis limits. It returns one entry per drawn bar,
 * and DrawWaterfallLabels uses those entries to place labels. Points whose InputMethod is Value3
 * are skipped throughout, and a three-color palette supplies rise, fall and restart colors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class WaterfallRenderer
{
    /// <summary>
    /// Sets each drawn point's fill and border rectangles, optionally draws gray connectors between
    /// bars, and returns [value, bar, category axis, series] for every point not skipped.
    /// </summary>
    internal static ArrayList CalculateWaterfallPoints(IGraphicsCanvas canvas, System.Collections.IList seriesList, Rectangle bounds, float baseline)
    {
        if (seriesList == null)
        {
            return new ArrayList();
        }
        ArrayList result = new ArrayList();
        ChartSeries series = seriesList[0] as ChartSeries;
        ChartArea chartArea = series.method_2();
        DataPointCollection points = series.method_11();
        ChartAxis categoryAxis = chartArea.method_1();
        ChartAxis valueAxis = chartArea.method_9();
        // Palette index 0 colors rises, 1 falls and 2 bars that restart from zero.
        Color[] colors = chartArea.method_16().method_0().method_5(chartArea.__na7c6db6f34bc2d066b501e9e(), 3);
        double max = (double)(valueAxis.__n18dc4d5e261718c95125c1b2() ? valueAxis.method_11(valueAxis.__nd3d27c4a5258b3c1648283f7()) : valueAxis.__nd3d27c4a5258b3c1648283f7());
        double min = (double)(valueAxis.__n18dc4d5e261718c95125c1b2() ? valueAxis.method_11(valueAxis.__n56e1a10eef361a7de3ba7295()) : valueAxis.__n56e1a10eef361a7de3ba7295());
        int count = categoryAxis.arrayList_1.Count;
        // bounds.Width / count is an integer division, so each slot is a whole number of units.
        // For example, width 600, 6 categories and a gap setting of 150 give slot 100, gap
        // 100×50÷150 ≈ 33.3 and bar ≈ 66.7.
        float gapWidth = bounds.Width / count * (chartArea.__n64b46ac44c4e9af752c1600f() - 100f) / chartArea.__n64b46ac44c4e9af752c1600f();
        float barWidth = bounds.Width / count - gapWidth;
        // zeroY is the screen position of value 0. For example, min -50, max 150, height 200 and
        // baseline 300 give 300 − 50÷200×200 = 250.
        float zeroY = baseline - (float)(0.0 - min) / (float)(max - min) * (float)bounds.Height;
        float runningY = zeroY;
        PointF previousEnd = PointF.Empty;
        for (int i = 0; i < points.Count; i++)
        {
            DataPoint point = points.method_1(i);
            if (point.__n85e501d3d411c9982f486222() != InputMethod.Value3)
            {
                double value = point.__na85700f27edee9e1be1fc1c1();
                // The slot is chosen by point index, including skipped points, so a skipped point
                // leaves an empty slot.
                float x = (float)bounds.X + gapWidth / 2f + (barWidth + gapWidth) * i;
                float height = (float)Math.Abs(value) / (float)(max - min) * (float)bounds.Height;
                float top;
                // A point with this flag restarts at the zero line; other points start from the
                // running level.
                if (point.__na96c6553ccd9ad621dc09855())
                {
                    top = zeroY;
                    runningY = zeroY;
                }
                else
                {
                    top = runningY;
                }
                int colorIndex = 0;
                // Using the scale above (1 unit per unit), values +100 then -30 give a bar from
                // 150 to 250, leaving the level at 150, then a bar from 150 to 180 hanging below
                // it, leaving the level at 180.
                if (value > 0.0)
                {
                    top -= height;
                    runningY -= height;
                    colorIndex = 0;
                }
                else
                {
                    runningY += height;
                    colorIndex = 1;
                }
                if (point.__na96c6553ccd9ad621dc09855())
                {
                    colorIndex = 2;
                }
                // Palette colors replace the point's own colors only when its fill mode is
                // FontWeight2.Value1.
                if (point.method_4().__nc87ddbf6c11dd6a6d5049953() == FontWeight2.Value1)
                {
                    point.method_4().imethod_6(colors[colorIndex]);
                    point.method_4().imethod_3(colors[colorIndex]);
                }
                RectangleF bar = new RectangleF(x, top, barWidth, height);
                point.method_4().method_10(bar);
                // The border rectangle is narrowed by half of the border's method_4 value.
                point.method_5().method_16(new RectangleF(x, top, barWidth - point.method_5().method_4() / 2f, height - point.method_5().method_4() / 2f));
                PointF start;
                float endX;
                float endY;
                // start is where the previous level meets this bar and end is where the next bar
                // begins. A rise runs from bottom to top and a fall from top to bottom. A
                // restarting bar begins and ends on its outer edge.
                if (point.__na96c6553ccd9ad621dc09855())
                {
                    if (value > 0.0)
                    {
                        start = new PointF(bar.X, bar.Y);
                        endX = bar.Right;
                        endY = bar.Y;
                    }
                    else
                    {
                        start = new PointF(bar.X, bar.Bottom);
                        endX = bar.Right;
                        endY = bar.Bottom;
                    }
                }
                else if (value > 0.0)
                {
                    start = new PointF(bar.X, bar.Bottom);
                    endX = bar.Right;
                    endY = bar.Y;
                }
                else
                {
                    start = new PointF(bar.X, bar.Y);
                    endX = bar.Right;
                    endY = bar.Bottom;
                }
                // No connector is drawn before the first bar, because previousEnd is still empty.
                if (series.__ndc5a675d2494f40b0b3b35f8() && !previousEnd.IsEmpty)
                {
                    Pen pen = new Pen(new SolidBrush(Color.FromArgb(255, 165, 165, 165)), 1f);
                    canvas.DrawLineF(pen, previousEnd, start, -1, -1);
                }
                previousEnd = new PointF(endX, endY);
                result.Add(new object[]
                {
                    value,
                    bar,
                    categoryAxis,
                    series
                });
            }
        }
        return result;
    }

    /// <summary>
    /// Entries must come from CalculateWaterfallPoints. Skipped points are passed over when
    /// matching entries to points.
    /// </summary>
    internal static void DrawWaterfallLabels(IGraphicsCanvas canvas, ChartArea chartArea, ArrayList entries)
    {
        int pointIndex = -1;
        for (int i = 0; i < entries.Count; i++)
        {
            object[] entry = (object[])entries[i];
            double value = (double)entry[0];
            RectangleF bar = (RectangleF)entry[1];
            _ = (ChartAxis)entry[2];
            ChartSeries series = (ChartSeries)entry[3];
            do
            {
                pointIndex++;
            }
            while (series.method_11().method_1(pointIndex).__n85e501d3d411c9982f486222() == InputMethod.Value3);
            DataPoint point = series.method_11().method_1(pointIndex);
            DataLabel dataLabel = point.method_7();
            string format = dataLabel.__nd10bf05c0ccd864bb1e079cd();
            bool linked = dataLabel.__nc3a29c5a9d0d723c759d85a3();
            bool usePointFormat = dataLabel.__na91fb38ba5fbf775d2248c69();
            string valueText = LabelFormatter.smethod_6(chartArea.__ne5a335c614c1c91ed88ba0e0(), value, format, linked);
            if (usePointFormat)
            {
                valueText = LabelFormatter.smethod_6(chartArea.__ne5a335c614c1c91ed88ba0e0(), value, point.__n401920c8c822fae55bc260e2(), point.__n9e4d320ebf9272a22e175eda());
            }
            LabelFormatter.smethod_4(dataLabel.__n8231050b6c3af2f251b05529());
            // The text is the series name and the formatted value, joined by a comma when both are
            // shown.
            string text = "";
            if (dataLabel.__n2d30296b3c4906c8434e9783())
            {
                text += series.__n0009b288f2f9d148c5230d5a();
            }
            if (dataLabel.__n810a10aea774d29792efdd0f())
            {
                if (text != "")
                {
                    text = text + "," + valueText;
                }
                else
                {
                    text += valueText;
                }
            }
            TextAlignmentMode horizontalMode = dataLabel.__n7d76a9963e702c8617390c74();
            TextAlignmentMode verticalMode = dataLabel.__nfe203472e71c4440231b0bbf();
            Font font = dataLabel.method_0().__n97a2ccfeb16caa06dc319504();
            Color color = dataLabel.method_0().__n7b0c988c1f0347b8acaddab4();
            int rotation = dataLabel.__na5b471c18f03fc4333a82dab();
            // Measured size is capped by a width derived from a chart area setting and by half the
            // chart area's height.
            int maxWidth = (int)((float)chartArea.__n978b63399f0c1b0421ab4d4b() * DrawingUtilities.DefaultLineSpacing);
            SizeF maxSize = new SizeF(maxWidth, (float)chartArea.method_34().Height * 0.5f);
            Size size = TextMeasurer.smethod_3(canvas, text, rotation, font, maxSize, horizontalMode, verticalMode);
            float x = bar.X + bar.Width / 2f - size.Width / 2;
            float y = 0f;
            LabelAlignment alignment = dataLabel.__na0b0105825508a37d8af78d0();
            // The label is centered over the bar horizontally. By default it sits outside the
            // bar's outer end: above a rise or zero, below a fall. Value1 centers it in the bar.
            // Value2 puts it inside the base end, and Value3 inside the outer end.
            switch (alignment)
            {
                default:
                    if (value < 0.0)
                    {
                        y = bar.Bottom;
                    }
                    else
                    {
                        y = bar.Y - (float)size.Height;
                    }
                    break;
                case LabelAlignment.Value1:
                    y = bar.Y + bar.Height / 2f - size.Height / 2;
                    break;
                case LabelAlignment.Value2:
                    if (value > 0.0)
                    {
                        y = bar.Bottom - (float)size.Height;
                    }
                    else
                    {
                        y = bar.Y;
                    }
                    break;
                case LabelAlignment.Value3:
                    if (value < 0.0)
                    {
                        y = bar.Bottom - (float)size.Height;
                    }
                    else
                    {
                        y = bar.Y;
                    }
                    break;
            }
            // The rounded label box is stored on the label's layout object, whose method_10
            // produces rectangle_0. The chart area may then adjust that rectangle before it is
            // truncated to whole units and drawn.
            dataLabel.method_0().rectangle_1 = new Rectangle(DrawingUtilities.RoundHalfUpToInt(x), DrawingUtilities.RoundHalfUpToInt(y), DrawingUtilities.CeilingToInt((float)size.Width), DrawingUtilities.CeilingToInt((float)size.Height));
            dataLabel.method_0().method_10();
            RectangleF labelRect = new RectangleF((float)dataLabel.method_0().rectangle_0.X, (float)dataLabel.method_0().rectangle_0.Y, (float)dataLabel.method_0().rectangle_0.Width, (float)dataLabel.method_0().rectangle_0.Height);
            chartArea.method_35(ref labelRect);
            Rectangle rectangle = new Rectangle((int)labelRect.X, (int)labelRect.Y, (int)labelRect.Width, (int)labelRect.Height);
            LabelFormatter.smethod_13(canvas, dataLabel, rectangle, text, rotation, font, color, horizontalMode, verticalMode);
        }
    }

    /// <summary>
    /// Fills a rectangle as wide as the bounds, with the legend item's height, vertically centered,
    /// in palette color colorIndex, which must be 0, 1 or 2 for this three-color palette.
    /// </summary>
    internal static void DrawLegendSwatch(IGraphicsCanvas canvas, LegendItem legendItem, ChartArea chartArea, RectangleF bounds, int colorIndex)
    {
        float width = bounds.Width;
        float height = legendItem.method_7();
        RectangleF swatch = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - height / 2f, width, height);
        Color[] colors = chartArea.method_16().method_0().method_5(chartArea.__na7c6db6f34bc2d066b501e9e(), 3);
        GraphicsPath graphicsPath = new GraphicsPath();
        graphicsPath.AddRectangle(swatch);
        Brush brush = new SolidBrush(colors[colorIndex]);
        canvas.FillPath(brush, graphicsPath);
        brush.Dispose();
    }

    /// <summary>
    /// Refills the category axis labels from the selected category list, then scans the first
    /// series' running totals. A point for which IsAnchored is true resets the total to its own
    /// weight; other points add to it. For example, weights 100, -30 and an anchored 70 give totals
    /// 100, 70, 70, so max is 100 and min is 70.
    /// </summary>
    internal static void UpdateAxisRange(System.Collections.IList seriesList)
    {
        if (seriesList == null)
        {
            return;
        }
        ChartSeries series = seriesList[0] as ChartSeries;
        ChartArea chartArea = series.method_2();
        ChartAxis valueAxis = chartArea.method_9();
        ChartAxis categoryAxis = chartArea.method_1();
        categoryAxis.arrayList_1.Clear();
        IObjectList2 categories;
        if (categoryAxis.method_9() == AccessLevel.Value0)
        {
            categories = chartArea.method_7().imethod_0();
        }
        else
        {
            categories = chartArea.method_7().imethod_1();
        }
        for (int i = 0; i < categories.Count; i++)
        {
            CategoryItem category = (CategoryItem)categories.imethod_0(i);
            string label = LabelFormatter.smethod_6(chartArea.__ne5a335c614c1c91ed88ba0e0(), category.Value, category.Name, category.IsChecked);
            categoryAxis.arrayList_1.Add(label);
        }
        DataPointCollection points = series.method_11();
        // If every point is skipped, max stays double.MinValue and min double.MaxValue.
        double max = double.MinValue;
        double min = double.MaxValue;
        double runningTotal = 0.0;
        for (int j = 0; j < points.Count; j++)
        {
            ISeriesPoint point = points.imethod_0(j);
            if (point.Category != InputMethod.Value3)
            {
                double weight = point.Weight;
                if (point.IsAnchored)
                {
                    runningTotal = weight;
                }
                else
                {
                    runningTotal += weight;
                }
                if (max < runningTotal)
                {
                    max = runningTotal;
                }
                if (min > runningTotal)
                {
                    min = runningTotal;
                }
            }
        }
        // Each limit is written only when the value axis reports the matching flag as true, and
        // the companion flag is then set true.
        if (valueAxis.__n84f3696aeae4810d73853386())
        {
            valueAxis.__nccd0d9e4384b3c831c66fd5d(max);
            valueAxis.__nb8595e731ebc80ce845abd0c(true);
        }
        if (valueAxis.__nae603161b5be1729ac2d4f58())
        {
            valueAxis.__n678c8b05dddf7d31fe0ad0e7(min);
            valueAxis.__n1e153e1b058fbdfc188f398b(true);
        }
    }
}
