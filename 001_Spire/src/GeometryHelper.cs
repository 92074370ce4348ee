using System;
using System.Collections;
using System.Drawing;

internal struct GeometryHelper
{
    internal static int DefaultGridSize = 80;

    internal static int GridStep = 10;

    internal static int LineWidth = 4;

    internal static int SnapDistance = 5;

    internal static float HandleScale = 0.2F;

    internal static int PixelMargin = 34;

    internal static void ClipSegmentsToBounds(RenderContext context, ValueSeries series, SymbolSet symbols, Rectangle bounds)
    {
        if (CheckRectangleSize(bounds))
        {
            return;
        }

        if (series == null)
        {
            return;
        }

        for (int index = 0; index < series.Entries.Count; index++)
        {
            PlacedSize entry = (PlacedSize)series.Entries[index];
            PointF location = entry.Location;
            float plus = entry.Width;
            float minus = entry.Height;
            if (location.IsEmpty)
            {
                continue;
            }

            if (series.GetKind() == AlignmentMode.None)
            {
                continue;
            }

            int capHalfWidth = 3;
            bool vertical = series.IsVertical();
            if (ListHelper.IsHorizontal(symbols))
            {
                vertical = false;
            }

            float startX = location.X;
            float startY = location.Y;
            float endX;
            float endY;
            if (vertical)
            {
                if (startX < bounds.Left || startX > bounds.Right)
                {
                    continue;
                }

                if (startY < bounds.Top)
                {
                    startY = bounds.Top;
                }

                if (startY > bounds.Bottom)
                {
                    startY = bounds.Bottom;
                }

                if (series.GetKind() == AlignmentMode.Both || series.GetKind() == AlignmentMode.Minus)
                {
                    endX = location.X;
                    endY = location.Y - minus;
                    if (endY < bounds.Top)
                    {
                        endY = bounds.Top;
                    }

                    if (endY > bounds.Bottom)
                    {
                        endY = bounds.Bottom;
                    }

                    if (minus != 0)
                    {
                        StrokeDrawing.DrawSegment(context, startX, startY, endX, endY, series.GetLine());
                    }

                    if (series.HasEndCaps() && (location.Y - minus >= bounds.Top) && (location.Y - minus <= bounds.Bottom))
                    {
                        StrokeDrawing.DrawSegment(context, location.X - capHalfWidth, location.Y - minus, location.X + capHalfWidth, location.Y - minus, series.GetLine());
                    }
                }

                if (series.GetKind() == AlignmentMode.Both || series.GetKind() == AlignmentMode.Plus)
                {
                    endX = location.X;
                    endY = location.Y + plus;
                    if (endY < bounds.Top)
                    {
                        endY = bounds.Top;
                    }

                    if (endY > bounds.Bottom)
                    {
                        endY = bounds.Bottom;
                    }

                    if (plus != 0)
                    {
                        StrokeDrawing.DrawSegment(context, startX, startY, endX, endY, series.GetLine());
                    }

                    if (series.HasEndCaps() && (location.Y + plus >= bounds.Top) && (location.Y + plus <= bounds.Bottom))
                    {
                        StrokeDrawing.DrawSegment(context, location.X - capHalfWidth, location.Y + plus, location.X + capHalfWidth, location.Y + plus, series.GetLine());
                    }
                }
            }
            else
            {
                if (startX < bounds.Left)
                {
                    startX = bounds.Left;
                }

                if (startX > bounds.Right)
                {
                    startX = bounds.Right;
                }

                if (startY < bounds.Top || startY > bounds.Bottom)
                {
                    continue;
                }

                if (series.GetKind() == AlignmentMode.Both || series.GetKind() == AlignmentMode.Minus)
                {
                    endX = location.X + minus;
                    endY = location.Y;
                    if (endX < bounds.Left)
                    {
                        endX = bounds.Left;
                    }

                    if (endX > bounds.Right)
                    {
                        endX = bounds.Right;
                    }

                    if (minus != 0)
                    {
                        StrokeDrawing.DrawSegment(context, startX, startY, endX, endY, series.GetLine());
                    }

                    if (series.HasEndCaps() && (location.X + minus >= bounds.Left) && (location.X + minus <= bounds.Right))
                    {
                        StrokeDrawing.DrawSegment(context, location.X + minus, location.Y - capHalfWidth, location.X + minus, location.Y + capHalfWidth, series.GetLine());
                    }
                }

                if (series.GetKind() == AlignmentMode.Both || series.GetKind() == AlignmentMode.Plus)
                {
                    endX = location.X - plus;
                    endY = location.Y;
                    if (endX < bounds.Left)
                    {
                        endX = bounds.Left;
                    }

                    if (endX > bounds.Right)
                    {
                        endX = bounds.Right;
                    }

                    if (plus != 0)
                    {
                        StrokeDrawing.DrawSegment(context, startX, startY, endX, endY, series.GetLine());
                    }

                    if (series.HasEndCaps() && (location.X - plus >= bounds.Left) && (location.X - plus <= bounds.Right))
                    {
                        StrokeDrawing.DrawSegment(context, location.X - plus, location.Y - capHalfWidth, location.X - plus, location.Y + capHalfWidth, series.GetLine());
                    }
                }
            }
        }
    }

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

    internal static int CeilToInt(double value)
    {
        return (int)System.Math.Ceiling(value);
    }

    internal static int FloorToInt(double value)
    {
        return (int)System.Math.Floor(value);
    }

    internal static int RoundToInt(double value)
    {
        return (int)(value + 0.5);
    }

    internal static bool ValidatePoints(PointF[] points)
    {
        return true;
    }

    internal static void FillCircle(RenderContext context, float centerX, float centerY, Color color, int diameter)
    {
        context.FillEllipse(new SolidBrush(color), centerX - diameter / 2, centerY - diameter / 2, diameter, diameter);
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

    internal static double ComputeLog10(double value)
    {
        return System.Math.Log10(value);
    }

    internal static double PowerOfTen(double value)
    {
        return System.Math.Pow(10, value);
    }

    internal static int CountSignificantDigits(double value)
    {
        char separator;
        int digits;
        string text;
        string result;
        int upperIndex;
        int lowerIndex;
        int separatorIndex;
        int exponent;
        int padding;
        int position;
        int index;
        string[] parts;
        separator = System.Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        digits = 1;
        result = "";
        text = value.ToString();
        upperIndex = text.IndexOf(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14));
        lowerIndex = text.IndexOf(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14));
        if (upperIndex > 0 || lowerIndex > 0)
        {
            if (upperIndex > 0)
            {
                parts = text.Split('E');
            }
            else
            {
                parts = text.Split('e');
            }

            if (parts[0][0] == '-')
            {
                parts[0] = parts[0].Substring(1);
            }

            separatorIndex = parts[0].IndexOf(separator);
            exponent = System.Math.Abs(System.Convert.ToInt32(parts[1]));
            if (separatorIndex > 0)
            {
                result = parts[0].Substring(0, separatorIndex) + parts[0].Substring(separatorIndex + 1);
                if (parts[1][0] == '-')
                {
                    padding = exponent - (separatorIndex - 1);
                    if (padding > 0)
                    {
                        while (padding > 0)
                        {
                            result = Spire.Presentation.Collections.AnimationEffectCollection.b("", 14) + result;
                            padding--;
                        }

                        result = result[0].ToString() + separator + result.Substring(1);
                    }
                    else if (padding < 0)
                    {
                        result = result.Substring(0, separatorIndex + padding) + separator + result.Substring(separatorIndex + padding);
                    }
                }
                else
                {
                    while (exponent > 0)
                    {
                        result += Spire.Presentation.Collections.AnimationEffectCollection.b("", 14);
                        exponent--;
                    }
                }
            }
            else
            {
                result = parts[0];
                if (parts[1][0] == '-')
                {
                    padding = exponent - (result.Length - 1);
                    if (padding > 0)
                    {
                        while (padding > 0)
                        {
                            result = Spire.Presentation.Collections.AnimationEffectCollection.b("", 14) + result;
                            padding--;
                        }

                        result = result[0].ToString() + separator + result.Substring(1);
                    }
                    else if (padding < 0)
                    {
                        result = result.Substring(0, result.Length + padding) + separator + result.Substring(result.Length + padding);
                    }
                }
                else
                {
                    while (exponent > 0)
                    {
                        result += Spire.Presentation.Collections.AnimationEffectCollection.b("", 14);
                        exponent--;
                    }
                }
            }

            text = result;
        }

        position = text.IndexOf(separator, 0);
        if (position > 0)
        {
            for (index = position + 1; index < text.Length; index++)
            {
                digits++;
            }
        }

        if (digits > 15)
        {
            return 15;
        }

        return digits;
    }

    internal static double RoundedDifference(double first, double second)
    {
        int firstDigits;
        int secondDigits;
        int decimals;
        firstDigits = CountSignificantDigits(first);
        secondDigits = CountSignificantDigits(second);
        decimals = secondDigits;
        if (firstDigits > secondDigits)
        {
            decimals = firstDigits;
        }

        if (decimals > 15)
        {
            decimals = 15;
        }

        if (decimals < 0)
        {
            decimals = 0;
        }

        return System.Math.Round(first - second, decimals);
    }

    internal static double RoundedSum(double first, double second)
    {
        int firstDigits;
        int secondDigits;
        int decimals;
        firstDigits = CountSignificantDigits(first);
        secondDigits = CountSignificantDigits(second);
        decimals = secondDigits;
        if (firstDigits > secondDigits)
        {
            decimals = firstDigits;
        }

        if (decimals > 15)
        {
            decimals = 15;
        }

        if (decimals < 0)
        {
            decimals = 0;
        }

        return System.Math.Round(first + second, decimals);
    }

    internal static int GetMagnitude(double value)
    {
        double logarithm;
        bool positive;
        int magnitude;
        logarithm = ComputeLog10(value);
        positive = true;
        if (logarithm < 0)
        {
            positive = false;
        }

        logarithm = System.Math.Abs(logarithm);
        magnitude = FloorToInt(logarithm);
        if (magnitude != logarithm)
        {
            magnitude++;
        }

        if (!positive)
        {
            magnitude = -magnitude;
        }

        return magnitude;
    }

    internal static bool TryAdjustSpacing(ref double value, out double start, System.Collections.IList seriesList, int seriesCount, int pointIndex, double maximum, double minimum)
    {
        int index;
        DataPoint point;
        double pointValue;
        start = 0;
        if (value >= 0)
        {
            if (value > 0)
            {
                if (maximum <= 0)
                {
                    value = 0;
                    start = 0;
                    return false;
                }
            }
            else if (maximum < 0)
            {
                value = 0;
                start = 0;
                return false;
            }

            for (index = 0; index < seriesCount; index++)
            {
                point = ((ChartSeries2)seriesList[index]).Values2().GetPoint(pointIndex);
                if (point == null)
                {
                    continue;
                }

                pointValue = point.GetY();
                if (pointValue >= 0)
                {
                    if (start + pointValue <= maximum)
                    {
                        start = start + pointValue;
                    }
                    else
                    {
                        start = maximum;
                        value = 0;
                        return false;
                    }
                }
            }

            if (value + start <= maximum)
            {
                start = start + value;
            }
            else
            {
                value = maximum - start;
                start = maximum;
            }

            return true;
        }

        if ((value < 0) && (minimum >= 0))
        {
            value = 0;
            start = 0;
            return false;
        }

        for (index = 0; index < seriesCount; index++)
        {
            point = ((ChartSeries2)seriesList[index]).Values2().GetPoint(pointIndex);
            if (point == null)
            {
                continue;
            }

            pointValue = point.GetY();
            if (pointValue < 0)
            {
                if (start + pointValue >= minimum)
                {
                    start = start + pointValue;
                }
                else
                {
                    start = minimum;
                    value = 0;
                    return false;
                }
            }
        }

        if (value + start >= minimum)
        {
            start = start + value;
        }
        else
        {
            value = minimum - start;
            start = minimum;
        }

        return true;
    }

    internal static double SumAbsoluteDeltas(System.Collections.IList seriesList, int pointIndex)
    {
        int index;
        double pointValue;
        DataPoint point;
        double total;
        total = 0;
        for (index = 0; index < seriesList.Count; index++)
        {
            point = ((ChartSeries2)seriesList[index]).Values2().GetPoint(pointIndex);
            if (point != null)
            {
                pointValue = point.GetY();
                total += System.Math.Abs(pointValue);
            }
        }

        return total;
    }

    internal static bool TryAdjustSpacingByPercent(ref double value, out double start, System.Collections.IList seriesList, int seriesCount, int pointIndex, AxisRange range, double percent)
    {
        double maximum;
        double minimum;
        maximum = (range.GetMaximum() * percent) / 100;
        minimum = (range.GetMinimum() * percent) / 100;
        return TryAdjustSpacing(ref value, out start, seriesList, seriesCount, pointIndex, maximum, minimum);
    }

    internal static float ComputeScalePercent(ChartModel2 chartData, bool byWidth)
    {
        SizeF baseSize;
        baseSize = new SizeF(480, 288);
        float percent;
        percent = 250;
        if (byWidth)
        {
            if (chartData.GetWidth() > baseSize.Width)
            {
                percent -= (chartData.GetWidth() - baseSize.Width) / baseSize.Width * 100;
            }
        }
        else if (chartData.GetHeight() > baseSize.Height)
        {
            percent -= (chartData.GetHeight() - baseSize.Height) / baseSize.Height * 100;
        }

        if (percent < 100)
        {
            percent = 100;
        }

        return percent;
    }

    internal static void CenterToSquare(ref Rectangle rectangle)
    {
        if (rectangle.Width > rectangle.Height)
        {
            rectangle.X += (rectangle.Width - rectangle.Height) / 2;
            rectangle.Width = rectangle.Height;
            return;
        }

        if (rectangle.Height > rectangle.Width)
        {
            rectangle.Y += (rectangle.Height - rectangle.Width) / 2;
            rectangle.Height = rectangle.Width;
        }
    }

    internal static bool CheckRectangleSize(Rectangle rectangle)
    {
        if (rectangle.Width <= 0)
        {
            return true;
        }

        if (rectangle.Height <= 0)
        {
            return true;
        }

        return false;
    }

    internal static void ClampNegativeSize(ref Rectangle rectangle)
    {
        if (rectangle.Width < 0)
        {
            rectangle.Width = 0;
        }

        if (rectangle.Height < 0)
        {
            rectangle.Height = 0;
        }
    }

    internal static RectangleF ToRectangleF(Rectangle rectangle)
    {
        return new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
    }

    internal static SizeF ToSizeF(Size size)
    {
        return new SizeF(size.Width, size.Height);
    }

    internal static Size CloneSize(Size size)
    {
        return new Size(size.Width, size.Height);
    }

    internal static SizeF CloneSizeF(SizeF size)
    {
        return new SizeF(size.Width, size.Height);
    }

    internal static RectangleF CloneRectangleF(RectangleF rectangle)
    {
        return new RectangleF(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
    }

    internal static Rectangle CloneRectangle(Rectangle rectangle)
    {
        return new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
    }

    internal static System.DateTime ConvertFromExcelDate(double serial, bool use1904)
    {
        if (serial > 2.9584659909374999E+6)
        {
            return System.DateTime.MaxValue;
        }

        if (use1904)
        {
            serial += 1462;
        }

        if (serial < 60)
        {
            serial++;
        }

        return System.DateTime.FromOADate(serial);
    }

    internal static double ConvertToExcelDate(System.DateTime date, bool use1904)
    {
        System.TimeSpan span;
        System.DateTime baseDate;
        double days;
        if (use1904)
        {
            span = date - new System.DateTime(1904, 1, 1);
            days = span.TotalDays;
            if (days < 0)
            {
                return -1d;
            }

            return days;
        }

        span = date - new System.DateTime(1900, 3, 1);
        if (span.TotalDays > 0)
        {
            baseDate = new System.DateTime(1899, 12, 30);
        }
        else
        {
            baseDate = new System.DateTime(1899, 12, 31);
        }

        span = new System.DateTime(9999, 12, 31, 23, 59, 59, 999) - date;
        if (span.TotalDays < 0)
        {
            return -1d;
        }

        span = date - baseDate;
        if (span.TotalDays < 0)
        {
            return -1d;
        }

        days = span.TotalDays;
        if ((date.Year == 1900) && (date.Month == 3) && (date.Day == 1))
        {
            days++;
        }

        return days;
    }
}
