// The chart-series steps of GeometryHelper (empty-item removal, log transform of a series' values), moved out of
// GeometryHelper.cs: they need model members not written yet, so the number and box arithmetic builds without them.
using System;
using System.Collections;
using System.Drawing;

internal partial struct GeometryHelper
{

    internal static void RemoveEmptyItems(AxisRange range, System.Collections.ArrayList labels, ChartBuilder nodes)
    {
        int index;
        double value;
        if (range.GetKind() != AxisKind.Date)
        {
            return;
        }

        if (labels.Count <= 0)
        {
            return;
        }

        if (nodes.Count <= 0)
        {
            return;
        }

        if (range.IsAutoMaximum() && range.IsAutoMinimum())
        {
            return;
        }

        index = 0;
        while (index < labels.Count)
        {
            value = ListHelper.ToDouble(((LabelEntry)labels[index]).Value(), range.GetOwner().GetNumberFormat());
            if (!range.IsAutoMaximum() && (value > range.GetMaximum()))
            {
                RemoveValueAt(nodes, index);
                labels.RemoveAt(index);
                index--;
            }

            if (!range.IsAutoMinimum() && (value < range.GetMinimum()))
            {
                RemoveValueAt(nodes, index);
                labels.RemoveAt(index);
                index--;
            }

            index++;
        }
    }

    [ToggleAttribute(true)]
    private static void RemoveValueAt(ChartBuilder nodes, int index)
    {
        int position;
        ChartSeries2 series;
        DataSeries values;
        for (position = 0; position < nodes.Count; position++)
        {
            series = nodes.GetSeries(position);
            values = series.Values2();
            if (values.Count - 1 > index)
            {
                values.RemoveAt(index);
            }
        }
    }

    internal static void ApplyToChartItems(ChartModel2 chartData)
    {
        ChartBuilder nodes;
        ChartSeries2 series;
        DataSeries values;
        int seriesIndex;
        int pointIndex;
        int labelIndex;

        nodes = chartData.GetSeriesList();
        for (seriesIndex = 0; seriesIndex < nodes.Count; seriesIndex++)
        {
            series = nodes.GetSeries(seriesIndex);
            values = series.Values2();
            pointIndex = 0;
            labelIndex = 0;
            while (labelIndex < values.Count)
            {
                if (series.Mode() == ArrowType2.Horizontal)
                {
                    if (chartData.GetAxisX().GetKind() == AxisKind.Date)
                    {
                        FilterLabelAt(chartData.GetAxisX(), chartData.GetSeriesList().GetNodes(), nodes, ref labelIndex, values, pointIndex);
                    }
                }
                else if (chartData.GetAxisY().GetKind() == AxisKind.Date)
                {
                    FilterLabelAt(chartData.GetAxisY(), chartData.GetSeriesList().GetLinks(), nodes, ref labelIndex, values, pointIndex);
                }

                pointIndex++;
                labelIndex++;
            }
        }
    }

    private static void FilterLabelAt(AxisRange range, System.Collections.ArrayList labels, ChartBuilder nodes, ref int index, DataSeries values, int position)
    {
        double value;
        string text;
        LabelEntry entry;
        if (!range.IsAutoMaximum())
        {
            if (labels.Count > index)
            {
                value = ListHelper.ToDouble(((LabelEntry)labels[index]).Value(), range.GetOwner().GetNumberFormat());
            }
            else
            {
                if (range.GetCropMode() == CropMode.Start)
                {
                    text = Spire.Presentation.Collections.AnimationEffectCollection.b("", 13);
                }
                else if (range.GetCropMode() == CropMode.End)
                {
                    text = Spire.Presentation.Collections.AnimationEffectCollection.b("", 13);
                }
                else
                {
                    text = Spire.Presentation.Collections.AnimationEffectCollection.b("", 13);
                }

                value = position + 1;
                entry = new LabelEntry(null, value);
                entry.Value(text);
                labels.Add(entry);
            }

            if (value > range.GetMaximum())
            {
                values.RemoveAt(index);
                labels.RemoveAt(index);
                index = index - 1;
            }
        }

        if (range.IsAutoMinimum())
        {
            return;
        }

        if (labels.Count > index)
        {
            value = ListHelper.ToDouble(((LabelEntry)labels[index]).Value(), range.GetOwner().GetNumberFormat());
        }
        else
        {
            if (range.GetCropMode() == CropMode.Start)
            {
                text = Spire.Presentation.Collections.AnimationEffectCollection.b("", 13);
            }
            else if (range.GetCropMode() == CropMode.End)
            {
                text = Spire.Presentation.Collections.AnimationEffectCollection.b("", 13);
            }
            else
            {
                text = Spire.Presentation.Collections.AnimationEffectCollection.b("", 13);
            }

            value = position + 1;
            entry = new LabelEntry(null, value);
            entry.Value(text);
            labels.Add(entry);
        }

        if (value < range.GetMinimum())
        {
            values.RemoveAt(index);
            labels.RemoveAt(index);
            index = index - 1;
        }
    }

    internal static void ApplyLogTransform(AxisRange axisX, AxisRange axisY, ChartBuilder nodes, ChartSeries2 series)
    {
        int logBase;
        int seriesIndex;
        int pointIndex;
        DataPoint point;
        if (series.IsGroupKind())
        {
            return;
        }

        logBase = 10;
        if (axisX.IsLogarithmic() && series.IsOleKind())
        {
            for (seriesIndex = 0; seriesIndex < nodes.Count; seriesIndex++)
            {
                for (pointIndex = 0; pointIndex < nodes.GetNode(seriesIndex).Values().Count; pointIndex++)
                {
                    point = nodes.GetSeries(seriesIndex).Values2().GetPoint(pointIndex);
                    if (point == null)
                    {
                        continue;
                    }

                    if (point.GetX() > 0)
                    {
                        point.SetOriginalX(point.GetX());
                        point.SetX(System.Math.Log(point.GetX(), logBase));
                    }
                    else
                    {
                        point.SetEmpty(true);
                    }
                }
            }
        }

        if (!axisY.IsLogarithmic())
        {
            return;
        }

        for (seriesIndex = 0; seriesIndex < nodes.Count; seriesIndex++)
        {
            for (pointIndex = 0; pointIndex < nodes.GetNode(seriesIndex).Values().Count; pointIndex++)
            {
                point = nodes.GetSeries(seriesIndex).Values2().GetPoint(pointIndex);
                if (point == null)
                {
                    continue;
                }

                if (point.GetY() > 0)
                {
                    point.SetOriginalY(point.GetY());
                    point.SetY(System.Math.Log(point.GetY(), logBase));
                }
                else
                {
                    point.SetEmpty(true);
                }
            }
        }
    }

}
