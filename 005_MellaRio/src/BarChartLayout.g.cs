using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    internal static ArrayList CollectLabelRows(RenderContext context, DataSeries2 series, Rectangle bounds, float baseline, double crossValue, int categoryCount)
    {
        ChartArea area = series.GetChartArea();
        LayoutEngine engine = area.GetLayoutEngine();
        AxisKind axisKind = series.GetAxisKind();
        AxisRange categoryAxis;
        AxisRange valueAxis;
        int seriesCount;
        if (axisKind == AxisKind.Primary)
        {
            categoryAxis = area.GetPrimaryCategoryAxis();
            valueAxis = area.GetPrimaryValueAxis();
            seriesCount = engine.CountSeries(AxisKind.Primary);
        }
        else
        {
            categoryAxis = area.GetSecondaryCategoryAxis();
            valueAxis = area.GetSecondaryValueAxis();
            seriesCount = engine.CountSeries(AxisKind.Secondary);
        }
        if (categoryAxis.GetOrientation() == Orientation3.Horizontal)
        {
            return LayoutLabels(context, series, bounds, baseline, crossValue);
        }

        double maximum = valueAxis.IsLogScale() ? valueAxis.ToScaleValue(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
        double minimum = valueAxis.IsLogScale() ? valueAxis.ToScaleValue(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
        crossValue = valueAxis.IsLogScale() ? valueAxis.ToScaleValue(crossValue) : crossValue;

        float overlap = 0f;
        float gapWidth = 1.5f;
        DataSeries2 firstSeries = area.GetLayoutEngine().GetFirstSeries(axisKind);
        if (firstSeries != null)
        {
            overlap = firstSeries.GetOverlap() / 100f;
            gapWidth = firstSeries.GetGapWidth() / 100f;
        }

        ArrayList rows = new ArrayList();
        int slots;
        int categories = categoryCount;
        if (categoryAxis.MaximumSet)
        {
            categories = (int)categoryAxis.GetMaximum();
        }
        if (categoryAxis.IsBetweenCategories() || area.IsBetweenCategories())
        {
            slots = categories;
        }
        else
        {
            slots = categories - 1;
            if (slots == 0)
            {
                slots = 1;
            }
        }

        double slotWidth = (double)bounds.Width / (double)slots;
        int seriesIndex = engine.IndexOf(series, axisKind, new ElementKind2[] { ElementKind2.Bar });
        if (seriesIndex == -1)
        {
            return rows;
        }

        int rowIndex = series.GetIndex();
        ValueList points = series.GetValues();
        for (int i = 0; i < points.Count; i++)
        {
            DataPoint2 point = points.GetItem(i);
            float barWidth = (float)slotWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
            float overlapWidth = barWidth * overlap;
            float gap = barWidth * gapWidth;
            float offset = seriesIndex * (barWidth - overlapWidth);
            float left = (float)slotWidth * i + gap / 2f + offset;
            if (!categoryAxis.IsBetweenCategories() && !area.IsBetweenCategories())
            {
                left -= (float)(slotWidth / 2d);
            }
            if (categoryAxis.IsReversed())
            {
                left = bounds.X + bounds.Width - left - barWidth;
            }
            else
            {
                left = bounds.X + left;
            }

            if (point == null || point.IsEmpty())
            {
                continue;
            }

            double value = point.GetValue();
            float height = (float)(crossValue - value) / (float)(maximum - minimum) * bounds.Height;
            bool isZero = height == 0f;

            PlotSeries plot = series.GetPlotSeries();
            if (plot != null && plot.MarkerShape() != ValueKind4.None)
            {
                PointF anchor = new PointF(left + barWidth / 2f, baseline);
                double plusValue = 0d;
                double minusValue = 0d;
                switch (plot.Kind())
                {
                    case LabelPosition2.Custom:
                        plusValue = plot.Labels().Count > i ? plot.ConvertToDouble(plot.Labels()[i]) : 0d;
                        minusValue = plot.Values().Count > i ? plot.ConvertToDouble(plot.Values()[i]) : 0d;
                        break;
                    case LabelPosition2.Fixed:
                        plusValue = plot.Opacity();
                        minusValue = plusValue;
                        break;
                    case LabelPosition2.Percentage:
                        plusValue = plot.Opacity() * Math.Abs(value) / 100d;
                        minusValue = plusValue;
                        break;
                }
                float plusLength = (float)plusValue / (float)(maximum - minimum) * bounds.Height;
                float minusLength = (float)minusValue / (float)(maximum - minimum) * bounds.Height;
                if (valueAxis.IsReversed())
                {
                    anchor.Y -= height;
                }
                else
                {
                    anchor.Y += height;
                }
                plot.AddPoint(anchor, plusLength, minusLength);
            }

            float top = baseline;
            if (valueAxis.IsReversed())
            {
                if (height < 0f)
                {
                    height = -height;
                }
                else
                {
                    top -= height;
                }
            }
            else if (height < 0f)
            {
                height = -height;
                top -= height;
            }

            RectangleF bar = new RectangleF(left, top, barWidth, height + 1f);
            RectangleF original = new RectangleF(bar.X, bar.Y, bar.Width, bar.Height);
            if (bar.Y < bounds.Y)
            {
                bar.Height -= bounds.Y - bar.Y;
                bar.Y = bounds.Y;
            }
            if (bar.Bottom > bounds.Bottom + 1)
            {
                bar.Height -= bar.Bottom - bounds.Bottom;
            }
            if (bar.Right < bounds.X || bar.Left > bounds.Right)
            {
                continue;
            }
            if (bar.X < bounds.X)
            {
                bar.Width -= bounds.X - bar.X;
                bar.X = bounds.X;
            }
            else if (bar.Right > bounds.Right)
            {
                bar.Width -= bar.Right - bounds.Right;
            }
            if (bar.Width + 1f < (barWidth - 1f) / 3f)
            {
                continue;
            }

            if (!isZero)
            {
                FitCellBounds(context, point, bar, baseline, valueAxis, bounds);
            }

            object[] row = new object[5];
            bool aboveBaseline;
            if (bar.Y < baseline)
            {
                aboveBaseline = true;
            }
            else if (value == 0d)
            {
                aboveBaseline = !valueAxis.IsReversed();
            }
            else
            {
                aboveBaseline = false;
            }
            row[0] = rowIndex;
            row[1] = i;
            row[2] = original;
            row[3] = categoryAxis;
            row[4] = aboveBaseline;
            rows.Add(row);
        }
        return rows;
    }

    private static void LayoutLabel(RenderContext context, BarShape shape, RectangleF bounds)
    {
        shape.GetFill().Fill(bounds);
        if (!shape.GetBorder().IsVisible())
        {
            return;
        }
        if (bounds.Width > shape.GetBorder().GetWidth() / 2f)
        {
            bounds.Width -= shape.GetBorder().GetWidth() / 2f;
        }
        if (bounds.Height < 1f)
        {
            bounds.Height = 1f;
        }
        shape.GetBorder().Draw(bounds);
    }
}
