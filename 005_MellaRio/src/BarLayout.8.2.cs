/*
 * Computes anchor positions for 3D bar parts and draws their faces or segments with a start and
 * end scale for each point. The two point helpers measure how far a bar lies from the chart's
 * center value, double that into a span, and pick a quadrant code from the side of the center the
 * bar is on before calling ChartLayout2.bbjd. LayoutSeriesLabels picks a scale method from the
 * model's ZoomMode2 value and passes the resulting pair to DrawShadedFaces or DrawSegments.
 * ApplyExtents derives both scales from the positive or negative extent returned by ChartLayout2.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarLayout
{
    /// <summary>
    /// The returned X comes from the span-based projection. Y comes from a unit-span projection at
    /// quadrant 0, raised by half of height plus the vertical rise of the depth.
    /// </summary>
    private static PointF ComputeAnchorPoint(ChartModel4 chart, float position, float height, float depth, float offset, float length)
    {
        float end = offset + length;
        float center = chart.ahcy().hmu();
        float span;
        int quadrant;
        // For offset 2, length 3 and center 4, end is 5, so the else branch gives span 2 and
        // quadrant 2. A negative length makes offset exceed end and selects quadrant 0 or 1
        // instead.
        if (end <= center)
        {
            span = 2f * (center - end);
            quadrant = offset > end ? 0 : 3;
        }
        else
        {
            span = 2f * (end - center);
            quadrant = offset > end ? 1 : 2;
        }

        PointF start = ChartLayout2.bbjd(chart, position, span, depth, quadrant);
        PointF baseline = ChartLayout2.bbjd(chart, position, 1f, depth, 0);
        // The chart's angle is read in degrees and converted to radians for Math.Sin.
        float rise = depth * (float)Math.Sin(chart.__n59e19706d51d39f66711c265() * Math.PI / 180.0);
        return new PointF(start.X, baseline.Y - (height + rise) / 2f);
    }

    private static PointF ComputeOffsetPoint(ChartModel4 chart, float position, float width, float depth, float offset, float length)
    {
        // Measures from the bar's midpoint rather than its end and shifts the position left by
        // half the width. A midpoint equal to the center takes quadrant 0.
        offset += length / 2f;
        float span;
        float center = chart.ahcy().hmu();
        if (offset <= center)
        {
            span = 2f * (center - offset);
            return ChartLayout2.bbjd(chart, position - width / 2f, span, depth, 0);
        }

        span = 2f * (offset - center);
        return ChartLayout2.bbjd(chart, position - width / 2f, span, depth, 1);
    }

    private static void DrawLabelList(RenderContext2 context, ChartModel4 chart, ArrayList labels)
    {
        SeriesCollection series = chart.ahcs();
        for (int i = 0; i < labels.Count; i++)
        {
            // Each entry must be an object array holding the series index, the point index and a
            // PointF center, in that order, or the casts throw.
            object[] entry = (object[])labels[i];
            int seriesIndex = (int)entry[0];
            int pointIndex = (int)entry[1];
            PointF center = (PointF)entry[2];
            series.aryl(seriesIndex).mvr();
            // This TextFormatter.bbja overload measures the text. The next call draws it in a
            // rectangle centered on the stored point.
            SizeF size = TextFormatter.bbja(context, chart.__n4a44dc15364204a80fe80e90(), series, seriesIndex, pointIndex, (int)chart.ahcy().hmr());
            RectangleF bounds = new RectangleF(center.X - size.Width / 2f, center.Y - size.Height / 2f, size.Width, size.Height);
            TextFormatter.bbja(context, chart.__n4a44dc15364204a80fe80e90(), series, seriesIndex, pointIndex, bounds);
        }
    }

    private static void LayoutSeriesLabels(RenderContext2 context, DataPoint3 point, ChartModel4 chart, float x, float y, float width, float height, float depth, double value)
    {
        ChartModel3 model = point.yem().oxk();
        double startScale = 1.0;
        double endScale = 1.0;
        ZoomMode2 mode = model.__ne629fa6598d732768f7c726b();
        // Modes 0 to 2 draw shaded faces and modes 3 to 5 draw segments. In each group the first
        // mode keeps both scales at 1, the second uses summed scales and the third uses extent
        // scales. Any other mode draws nothing.
        switch (mode)
        {
            case (ZoomMode2)0:
                DrawShadedFaces(context, point, chart, x, y, width, height, depth, (float)startScale, (float)endScale);
                return;
            case (ZoomMode2)1:
                ComputeSummedScales(model, point, value, out startScale, out endScale);
                DrawShadedFaces(context, point, chart, x, y, width, height, depth, (float)startScale, (float)endScale);
                return;
            case (ZoomMode2)2:
                ComputeExtentScales(model, point, value, out startScale, out endScale);
                DrawShadedFaces(context, point, chart, x, y, width, height, depth, (float)startScale, (float)endScale);
                return;
            case (ZoomMode2)3:
                DrawSegments(context, point, chart, x, y, width, height, depth, (float)startScale, (float)endScale);
                return;
            case (ZoomMode2)4:
                ComputeSummedScales(model, point, value, out startScale, out endScale);
                DrawSegments(context, point, chart, x, y, width, height, depth, (float)startScale, (float)endScale);
                return;
            case (ZoomMode2)5:
                ComputeExtentScales(model, point, value, out startScale, out endScale);
                DrawSegments(context, point, chart, x, y, width, height, depth, (float)startScale, (float)endScale);
                return;
        }
    }

    private static void ComputeSummedScales(ChartModel3 model, DataPoint3 point, double value, out double startScale, out double endScale)
    {
        if (model.mwo() || model.mwq())
        {
            double positive;
            double negative;
            ChartLayout2.SumExtents(model.mwi(), point.__n4b227777d4dd1fc61c6f884f(), out positive, out negative);
            ApplyExtents(point, positive, negative, value, out startScale, out endScale);
        }
        else
        {
            // When neither flag is set, the scales cover the full range from 0 to 1.
            startScale = 0.0;
            endScale = 1.0;
        }
    }

    private static void ComputeExtentScales(ChartModel3 model, DataPoint3 point, double value, out double startScale, out double endScale)
    {
        double positive;
        double negative;
        if (model.mwo())
        {
            ChartLayout2.GetExtents(model.mwi(), point.__n4b227777d4dd1fc61c6f884f(), out positive, out negative);
            ApplyExtents(point, positive, negative, value, out startScale, out endScale);
        }
        else if (model.mwq())
        {
            ChartLayout2.SumExtents(model.mwi(), point.__n4b227777d4dd1fc61c6f884f(), out positive, out negative);
            ApplyExtents(point, positive, negative, value, out startScale, out endScale);
        }
        else
        {
            // The ratio passes through float before it is stored, so it keeps only float
            // precision.
            startScale = (float)ChartLayout2.ComputeRatio(point);
            endScale = 1.0;
        }
    }

    private static void ApplyExtents(DataPoint3 point, double positive, double negative, double value, out double startScale, out double endScale)
    {
        // A point value of zero or less uses the negative extent.
        double extent = point.__n8527a891e224136950ff32ca() > 0.0 ? positive : negative;
        startScale = ScaleFromExtent(extent, value);
        // With extent 10, value 6 and a point value of 4, start is (10-6)/10 = 0.4 and end is
        // (10-2)/10 = 0.8.
        endScale = ScaleFromExtent(extent, value - point.__n8527a891e224136950ff32ca());
    }

    private static double ScaleFromExtent(double extent, double value)
    {
        // A zero extent returns 1 instead of dividing by zero.
        return extent == 0.0 ? 1.0 : (extent - value) / extent;
    }
}
