/*
 * Finds anchor points for labels from angles measured against the view's rotation, and lays out or
 * draws labels for data points. The two point helpers turn an angle's distance from the view
 * rotation into an argument for ChartRenderer2.GetLabelCorner. LayoutLabels picks two fractions
 * from the series' label position and stacking mode and hands them to DrawBevel or DrawFrame.
 * DrawLabels takes a prepared list of series index, point index and centre entries, then measures
 * and draws each label centred on its point.
 */
using System;

internal partial struct ChartLayout {
    /// <summary>
    /// The label X comes from the corner at the span's end angle. The Y comes from a fixed
    /// reference corner, raised by half of the height plus the projected depth.
    /// </summary>
    private static System.Drawing.PointF GetSliceLabelPoint(ChartModel2 model, float centerX, float height, float depth, float startAngle, float sweepAngle) {
        float b = startAngle + sweepAngle;
        float limit = model.GetView().GetRotation();
        float a = 0f;
        int corner;
        // For example, start 30, sweep 40 and rotation 60 give an end angle of 70, so a = 2 * (70
        // - 60) = 20 and corner 2.
        if (b > limit) {
            a = 2f * (b - limit);
            // startAngle can exceed the end angle only when sweepAngle is negative, so corners 1
            // and 0 are used just for backward sweeps.
            corner = (startAngle > b) ? 1 : 2;
        } else {
            a = 2f * (limit - b);
            corner = (startAngle > b) ? 0 : 3;
        }
        System.Drawing.PointF labelPoint = ChartRenderer2.GetLabelCorner(model, centerX, a, depth, corner);
        // Uses a fixed argument of 1 and corner 0, so this reference Y does not depend on the
        // span's angles.
        System.Drawing.PointF pointF = ChartRenderer2.GetLabelCorner(model, centerX, 1f, depth, 0);
        // Elevation is in degrees and is converted to radians. With elevation 0 the sine is 0 and
        // depth adds nothing to the offset.
        float num = depth * (float)Math.Sin(model.GetElevation() * 3.1415926535897931 / 180.0);
        return new System.Drawing.PointF(labelPoint.X, pointF.Y - (height + num) / 2f);
    }

    /// <summary>
    /// Measures from the span's middle angle rather than its end. The X passed in is shifted left
    /// by half the width.
    /// </summary>
    private static System.Drawing.PointF GetOutsideLabelPoint(ChartModel2 model, float centerX, float width, float depth, float startAngle, float sweepAngle) {
        startAngle += sweepAngle / 2f;
        float limit = model.GetView().GetRotation();
        float a;
        // For example, start 10, sweep 20 and rotation 40 give a middle of 20, so a = 40 with
        // corner 0. A middle above the rotation uses corner 1.
        if (startAngle <= limit) {
            a = 2f * (limit - startAngle);
            return ChartRenderer2.GetLabelCorner(model, centerX - width / 2f, a, depth, 0);
        }
        a = 2f * (startAngle - limit);
        return ChartRenderer2.GetLabelCorner(model, centerX - width / 2f, a, depth, 1);
    }

    /// <summary>
    /// Each entry must be an object array of a boxed int series index, a boxed int point index and
    /// a boxed PointF centre. Any other shape fails at the casts.
    /// </summary>
    private static void DrawLabels(RenderContext context, ChartModel2 model, System.Collections.ArrayList labels) {
        SeriesCollection seriesCollection = model.GetSeriesCollection();
        for (int i = 0; i < labels.Count; i++) {
            object[] array = (object[])labels[i];
            int num = (int)array[0];
            int num2 = (int)array[1];
            System.Drawing.PointF point = (System.Drawing.PointF)array[2];
            // The series is refreshed before its label is measured, so the size reflects current
            // data.
            seriesCollection.GetSeries(num).Refresh();
            System.Drawing.SizeF sizeF = TextFormatter.MeasureLabel(context, model.GetLabelFont(), seriesCollection, num, num2, (int)model.GetView().GetLabelAngle());
            // The rectangle is centred on the stored point using the measured width and height.
            System.Drawing.RectangleF rc = new System.Drawing.RectangleF(point.X - sizeF.Width / 2f, point.Y - sizeF.Height / 2f, sizeF.Width, sizeF.Height);
            TextFormatter.DrawLabel(context, model.GetLabelFont(), seriesCollection, num, num2, rc);
        }
    }

    /// <summary>
    /// Both fractions start at 1.0. Center and Outside pass them unchanged, and positions not
    /// listed return without drawing anything.
    /// </summary>
    private static void LayoutLabels(RenderContext context, DataPoint3 point, ChartModel2 model, float left, float top, float width, float height, float depth, double offset) {
        DataSeries series = (DataSeries)point.GetParent().GetSeries();
        double num = 1.0;
        double num2 = 1.0;
        double first;
        double second;
        double total;
        switch (series.GetLabelPosition()) {
            case LabelPosition3.Center:
                DrawBevel(context, point, model, left, top, width, height, depth, (float)num, (float)num2);
                break;
            default:
                return;
            case LabelPosition3.InsideEnd:
                if (series.IsStacked() || series.IsPercentStacked()) {
                    ChartRenderer2.SumSegments(series.GetSeriesCollection(), point.GetIndex(), out first, out second);
                    // A positive value takes the first sum and zero or negative values take the
                    // second. A zero total forces both fractions to 1.0 to avoid dividing by zero.
                    total = (point.GetValue() > 0.0) ? first : second;
                    // For example, total 10, offset 6 and value 4 give num = 0.4 and num2 = (10 -
                    // 2) / 10 = 0.8.
                    num = (total == 0.0) ? 1.0 : (total - offset) / total;
                    num2 = (total == 0.0) ? 1.0 : (total - (offset - point.GetValue())) / total;
                } else {
                    // Unstacked series use 0 as the first fraction while the second stays 1.0.
                    num = 0.0;
                }
                DrawBevel(context, point, model, left, top, width, height, depth, (float)num, (float)num2);
                break;
            case LabelPosition3.OutsideEnd:
                if (series.IsStacked() || series.IsPercentStacked()) {
                    ChartRenderer2.SumSegments(series.GetSeriesCollection(), point.GetIndex(), out first, out second);
                    total = (point.GetValue() > 0.0) ? first : second;
                    num = (total == 0.0) ? 1.0 : (total - offset) / total;
                    num2 = (total == 0.0) ? 1.0 : (total - (offset - point.GetValue())) / total;
                } else {
                    num = 0.0;
                }
                DrawFrame(context, point, model, left, top, width, height, depth, (float)num, (float)num2);
                break;
            case LabelPosition3.InsideBase:
                if (series.IsStacked()) {
                    // Plain stacking takes its totals from GetExtents here, while percent stacking
                    // still uses SumSegments.
                    ChartRenderer2.GetExtents(series.GetSeriesCollection(), point.GetIndex(), out first, out second);
                    total = (point.GetValue() > 0.0) ? first : second;
                    num = (total == 0.0) ? 1.0 : (total - offset) / total;
                    num2 = (total == 0.0) ? 1.0 : (total - (offset - point.GetValue())) / total;
                } else if (series.IsPercentStacked()) {
                    ChartRenderer2.SumSegments(series.GetSeriesCollection(), point.GetIndex(), out first, out second);
                    total = (point.GetValue() > 0.0) ? first : second;
                    num = (total == 0.0) ? 1.0 : (total - offset) / total;
                    num2 = (total == 0.0) ? 1.0 : (total - (offset - point.GetValue())) / total;
                } else {
                    // Unstacked series take their first fraction from ComputeRatio, narrowed to
                    // float.
                    num = (float)ChartRenderer2.ComputeRatio(point);
                    num2 = 1.0;
                }
                DrawBevel(context, point, model, left, top, width, height, depth, (float)num, (float)num2);
                break;
            case LabelPosition3.Outside:
                DrawFrame(context, point, model, left, top, width, height, depth, (float)num, (float)num2);
                break;
            // The same fractions as InsideBase are computed, but the label is drawn with DrawFrame
            // instead of DrawBevel.
            case LabelPosition3.OutsideBase:
                if (series.IsStacked()) {
                    ChartRenderer2.GetExtents(series.GetSeriesCollection(), point.GetIndex(), out first, out second);
                    total = (point.GetValue() > 0.0) ? first : second;
                    num = (total == 0.0) ? 1.0 : (total - offset) / total;
                    num2 = (total == 0.0) ? 1.0 : (total - (offset - point.GetValue())) / total;
                } else if (series.IsPercentStacked()) {
                    ChartRenderer2.SumSegments(series.GetSeriesCollection(), point.GetIndex(), out first, out second);
                    total = (point.GetValue() > 0.0) ? first : second;
                    num = (total == 0.0) ? 1.0 : (total - offset) / total;
                    num2 = (total == 0.0) ? 1.0 : (total - (offset - point.GetValue())) / total;
                } else {
                    num = (float)ChartRenderer2.ComputeRatio(point);
                    num2 = 1.0;
                }
                DrawFrame(context, point, model, left, top, width, height, depth, (float)num, (float)num2);
                break;
        }
    }
}
