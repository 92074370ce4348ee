/*
 * Static helpers that lay out chart axis labels: one picks a label step from the gaps between
 * category labels, two decide from axis direction, chart kind and text rotation how labels are
 * handled, and others measure label text and record the half-widths of the first and last tick
 * labels on the axis. Date helpers convert between serial day numbers and DateTime values and do
 * day, month and year arithmetic on those serials. All methods are stateless; only
 * ComputeMaxFontSize and ApplyTextLayout change the label store or the range they are given.
 */
using System;

internal partial struct LayoutEngine
{
    /// <summary>
    /// Returns the smallest spacing, in label slots, between non-empty labels, or 1 when no spacing
    /// larger than 1 is found. Empty labels before the first non-empty one add to leading and later
    /// ones add to trailing. At each later non-empty label both become min(leading, trailing / 2),
    /// and the candidate is that value doubled plus one. Example: labels "A", "", "", "B" give
    /// leading 100 (first label at index 0) and trailing 2, so the gap is min(100, 1) = 1 and the
    /// result is 3.
    /// </summary>
    private static int ComputeMaxFontSize(AxisRange range)
    {
        ChartModel2 data = range.GetChartData();
        System.Collections.ArrayList labels;
        bool enabled;
        // Any direction other than Auto reads and resets the secondary label list; Auto uses the
        // primary one.
        if (range.GetDirection() != AxisDirection.Auto)
        {
            labels = data.GetLabelStore().GetSecondaryLabels();
            data.GetLabelStore().ResetSecondary();
            enabled = data.GetLabelStore().secondaryEnabled;
        }
        else
        {
            labels = data.GetLabelStore().GetPrimaryLabels();
            data.GetLabelStore().ResetPrimary();
            enabled = data.GetLabelStore().primaryEnabled;
        }
        // A disabled store or a single label gives 1. An empty list also ends at 1, through the
        // int.MaxValue check after the loop.
        if (!enabled || labels.Count == 1)
        {
            return 1;
        }
        int best = int.MaxValue;
        float leading = 0f;
        float trailing = 0f;
        bool inLeadingGap = true;
        for (int i = 0; i < labels.Count; i++)
        {
            LabelEntry entry = (LabelEntry)labels[i];
            if (entry.GetValue() == null || entry.GetValue().Equals((object)""))
            {
                if (inLeadingGap)
                {
                    leading++;
                }
                else
                {
                    trailing++;
                }
                continue;
            }
            if (inLeadingGap)
            {
                if (i == 0)
                {
                    // A non-empty first label has no empty slots before it, so leading is set high
                    // and the first real gap comes from trailing.
                    leading = 100f;
                }
                // One or more empty slots before the first value keeps leading positive. Zero
                // would only happen if that count were reset, and it returns 1.
                if (!(leading > 0f))
                {
                    return 1;
                }
                inLeadingGap = false;
                continue;
            }
            float gap = (leading < trailing / 2f) ? leading : trailing / 2f;
            // trailing is not cleared here, so empty slots after this label add on top of the
            // clamped gap.
            trailing = gap;
            leading = trailing;
            int size = GeometryHelper.RoundToInt(leading + 1f + trailing);
            if (size <= 1)
            {
                return 1;
            }
            if (size < best)
            {
                best = size;
            }
        }
        if (best == int.MaxValue)
        {
            return 1;
        }
        return best;
    }

    /// <summary>
    /// Text and Value directions, and radar and stock series, are accepted first. After that, a
    /// custom angle, any non-zero rotation, or a pie or doughnut series rejects the range.
    /// </summary>
    internal static bool IsShapeSupported(AxisRange range, ChartSeries2 series)
    {
        if (!range.HasLabels() || range.GetQuadKind() == QuadKind.None)
        {
            return false;
        }
        if (range.GetDirection() == AxisDirection.Text || range.GetDirection() == AxisDirection.Value)
        {
            return true;
        }
        if (series.TargetKind() == SymbolSet.Radar || series.TargetKind() == SymbolSet.Stock)
        {
            return true;
        }
        if (range.HasCustomAngle() || range.GetTextFormat().GetRotation() != 0)
        {
            return false;
        }
        if (series.TargetKind() == SymbolSet.Pie || series.TargetKind() == SymbolSet.Doughnut)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// True only when IsShapeSupported is false, the direction is Auto or Date, a custom angle is
    /// set, the series is not pie or doughnut, and the rotation is neither 0 nor plus or minus 90.
    /// </summary>
    internal static bool IsShapeRotatable(AxisRange range, ChartSeries2 series)
    {
        if (!range.HasLabels() || range.GetQuadKind() == QuadKind.None)
        {
            return false;
        }
        if (IsShapeSupported(range, series))
        {
            return false;
        }
        if (range.GetDirection() != AxisDirection.Auto && range.GetDirection() != AxisDirection.Date)
        {
            return false;
        }
        if (!range.HasCustomAngle())
        {
            return false;
        }
        if (series.TargetKind() == SymbolSet.Pie || series.TargetKind() == SymbolSet.Doughnut)
        {
            return false;
        }
        if (Math.Abs(range.GetTextFormat().GetRotation()) == 90)
        {
            return false;
        }
        return range.GetTextFormat().GetRotation() != 0;
    }

    /// <summary>
    /// Width and height are maximised separately, so they may come from different labels; an empty
    /// list gives 0 by 0. maxSize is a struct copy, so the 4-unit widening does not reach the
    /// caller.
    /// </summary>
    private static System.Drawing.Size MeasureItemSize(RenderContext context, System.Collections.IList items, int rotation, TextFormat format, System.Drawing.SizeF maxSize)
    {
        maxSize.Width += 4f;
        int width = 0;
        int height = 0;
        for (int i = 0; i < items.Count; i++)
        {
            LabelEntry entry = (LabelEntry)items[i];
            string text = TextLayoutHelper.FormatValue(entry.GetValue(), entry.GetFormatCode(), entry.IsSourceLinked());
            System.Drawing.Size size = TextMeasurer.MeasureRotatedText(context, text, rotation, format.GetDefaultSpacing(), maxSize, TextAlignment.Center, TextAlignment.Center);
            if (size.Width > width)
            {
                width = size.Width;
            }
            if (size.Height > height)
            {
                height = size.Height;
            }
        }
        return new System.Drawing.Size(width, height);
    }

    /// <summary>
    /// Measures only the first and last tick labels. Half of each label's width (horizontal axis)
    /// or height (vertical axis) is stored as the margin at that end. A single tick sets both
    /// margins from the same label, and no ticks leaves both at 0.
    /// </summary>
    internal static void ApplyTextLayout(RenderContext context, AxisRange range, ChartSeries2 series, bool horizontal)
    {
        if (range.GetQuadKind() == QuadKind.None)
        {
            return;
        }
        DataPoint point = series.Values2().GetPoint(0);
        SymbolSet kind = series.TargetKind();
        TextFormat format = range.GetTextFormat();
        // Without a first data point the range's own caption format is used, through
        // FormatCellValue.
        string numberFormat = point != null ? point.GetNumberFormat() : "";
        bool sourceLinked = point != null && point.IsSourceLinked();
        bool usePointFormat = false;
        if (format.IsVisible() && point != null)
        {
            usePointFormat = true;
        }
        int firstMargin = 0;
        int lastMargin = 0;
        for (int i = 0; i < range.tickValues.Count; i++)
        {
            if (i != 0 && i != range.tickValues.Count - 1)
            {
                continue;
            }
            string text;
            // Tick values are stored in display units, so they are scaled back by 10 to the
            // exponent. For example, tick 3 with exponent 3 is formatted as 3000.
            double value = (double)range.tickValues[i] * Math.Pow(10.0, (double)(int)range.GetDisplayUnits().GetExponent());
            if (usePointFormat)
            {
                // Radial chart kinds replace the point's number format with a fixed one.
                if (ListHelper.IsRadialKind(kind))
                {
                    numberFormat = Spire.Presentation.Collections.AnimationEffectCollection.b("", 7);
                }
                text = TextLayoutHelper.FormatValue((object)value, numberFormat, sourceLinked);
            }
            else
            {
                text = FormatCellValue(range, (object)value);
            }
            System.Drawing.Size size = TextMeasurer.MeasureRotatedText(range.GetChartData().GetRenderContext(), text, format.GetRotation(), format.GetDefaultSpacing(), new System.Drawing.SizeF(range.GetChartData().GetPlotArea().bounds.Width, range.GetChartData().GetPlotArea().bounds.Height), TextAlignment.Center, TextAlignment.Center);
            if (i == 0)
            {
                firstMargin = horizontal ? size.Width / 2 : size.Height / 2;
            }
            if (i == range.tickValues.Count - 1)
            {
                lastMargin = horizontal ? size.Width / 2 : size.Height / 2;
            }
        }
        // On a reversed axis the first tick is drawn at the far end, so the two margins are
        // swapped.
        if (range.IsReversed())
        {
            int swap = firstMargin;
            firstMargin = lastMargin;
            lastMargin = swap;
        }
        range.firstLabelMargin = firstMargin;
        range.lastLabelMargin = lastMargin;
    }

    internal static DateTime ToDateTime(double serial, bool dateMode)
    {
        return GeometryHelper.ConvertFromExcelDate(serial, dateMode);
    }

    /// <summary>
    /// The cast drops any fraction, so a time of day is lost and only the day serial remains.
    /// </summary>
    internal static int ToSerialDay(DateTime date, bool dateMode)
    {
        return (int)GeometryHelper.ConvertToExcelDate(date, dateMode);
    }

    /// <summary>
    /// Non-date axes format the value directly. Date axes parse the value as an integer serial and
    /// format it as a DateTime.
    /// </summary>
    internal static string FormatCellValue(AxisRange range, object value)
    {
        string format = range.GetTextFormat().Caption();
        bool sourceLinked = range.GetTextFormat().IsReadOnly();
        AxisDirection direction = range.GetDirection();
        if ((direction != AxisDirection.Auto && direction != AxisDirection.Date) || range.GetAxisKind() != AxisKind.Date)
        {
            return TextLayoutHelper.FormatValue(value, format, sourceLinked);
        }
        DateTime dateTime = ToDateTime((double)int.Parse(value.ToString()), range.GetChartData().GetDateMode());
        bool formatUsable = format != "";
        // Calling ToString with the caption checks whether .NET accepts it as a date format. A
        // FormatException is logged and the caption is replaced by a default chosen from the crop
        // mode.
        if (formatUsable)
        {
            try
            {
                dateTime.ToString(format);
            }
            catch (Exception ex)
            {
                GraphicsUtils.LogException(ex);
                formatUsable = false;
            }
        }
        if (!formatUsable)
        {
            if (range.GetCropMode() == CropMode.DAYS)
            {
                format = Spire.Presentation.Collections.AnimationEffectCollection.b("", 19);
            }
            else if (range.GetCropMode() == CropMode.MONTHS)
            {
                format = Spire.Presentation.Collections.AnimationEffectCollection.b("", 19);
            }
            else
            {
                format = Spire.Presentation.Collections.AnimationEffectCollection.b("", 19);
            }
        }
        return NumberDateFormatter.FormatValue((object)dateTime, format, sourceLinked);
    }

    /// <summary>
    /// Counts period boundaries crossed without looking at the day of month. For MONTHS, Jan 31 to
    /// Feb 1 gives 1; for YEARS, Dec 31 2020 to Jan 1 2021 gives 1.
    /// </summary>
    internal static int GetDateDifference(CropMode mode, int end, int start, bool dateMode)
    {
        DateTime endDate = ToDateTime((double)end, dateMode);
        DateTime startDate = ToDateTime((double)start, dateMode);
        if (mode == CropMode.DAYS)
        {
            return end - start;
        }
        if (mode == CropMode.MONTHS)
        {
            return (endDate.Year - startDate.Year) * 12 + endDate.Month - startDate.Month;
        }
        return endDate.Year - startDate.Year;
    }

    /// <summary>
    /// Like GetDateDifference, but a partial trailing period counts as a whole one. For MONTHS, Jan
    /// 10 to Mar 15 gives 2 + 1 = 3; for YEARS, 2020-03-01 to 2022-05-01 gives 2 + 1 = 3.
    /// </summary>
    internal static int GetAdjustedDateDifference(CropMode mode, int end, int start, bool dateMode)
    {
        DateTime endDate = ToDateTime((double)end, dateMode);
        DateTime startDate = ToDateTime((double)start, dateMode);
        int result;
        if (mode == CropMode.DAYS)
        {
            result = end - start;
        }
        else if (mode == CropMode.MONTHS)
        {
            result = (endDate.Year - startDate.Year) * 12 + endDate.Month - startDate.Month;
            if (endDate.Day - startDate.Day > 0)
            {
                result++;
            }
        }
        else
        {
            result = endDate.Year - startDate.Year;
            if (endDate.Month - startDate.Month > 0 || endDate.Day - startDate.Day > 0)
            {
                result++;
            }
        }
        return result;
    }

    /// <summary>
    /// The step unit is never finer than baseMode allows. With a MONTHS base, any step other than
    /// MONTHS adds years, and a YEARS base always adds years. AddMonths clamps to the month's last
    /// day, so Jan 31 plus one month gives Feb 28 or 29.
    /// </summary>
    internal static int AddDateInterval(CropMode baseMode, CropMode stepMode, int amount, int serial, bool dateMode)
    {
        DateTime start = ToDateTime((double)serial, dateMode);
        DateTime dateTime;
        if (baseMode == CropMode.DAYS)
        {
            if (stepMode == CropMode.DAYS)
            {
                dateTime = start.AddDays((double)amount);
            }
            else if (stepMode == CropMode.MONTHS)
            {
                dateTime = start.AddMonths(amount);
            }
            else
            {
                dateTime = start.AddYears(amount);
            }
        }
        else if (baseMode == CropMode.MONTHS)
        {
            if (stepMode == CropMode.MONTHS)
            {
                dateTime = start.AddMonths(amount);
            }
            else
            {
                dateTime = start.AddYears(amount);
            }
        }
        else
        {
            dateTime = start.AddYears(amount);
        }
        return ToSerialDay(dateTime, dateMode);
    }

    /// <summary>
    /// DAYS returns the serial unchanged. MONTHS snaps to the first of the month, and any other
    /// mode snaps to January 1 of that year.
    /// </summary>
    internal static int GetPeriodStart(CropMode mode, int serial, bool dateMode)
    {
        if (mode == CropMode.DAYS)
        {
            return serial;
        }
        DateTime dateTime = ToDateTime((double)serial, dateMode);
        if (mode == CropMode.MONTHS)
        {
            DateTime monthStart = new DateTime(dateTime.Year, dateTime.Month, 1);
            return ToSerialDay(monthStart, dateMode);
        }
        DateTime yearStart = new DateTime(dateTime.Year, 1, 1);
        return ToSerialDay(yearStart, dateMode);
    }

    /// <summary>
    /// Counts leaf labels in the tree. A node with null or empty children counts as one leaf, so a
    /// parent with children of 2 and 3 leaves gives 5.
    /// </summary>
    internal static int CountNodes(LabelEntry node)
    {
        if (node.GetChildren() == null || node.GetChildren().Count == 0)
        {
            return 1;
        }
        int total = 0;
        for (int i = 0; i < node.GetChildren().Count; i++)
        {
            LabelEntry child = (LabelEntry)(object)node.GetChildren().GetItem(i);
            total += CountNodes(child);
        }
        return total;
    }

    /// <summary>
    /// Counts levels below the node by following only the first child at each level, and stops when
    /// a node's children collection is null.
    /// </summary>
    private static int GetFirstChainLength(LabelEntry node)
    {
        int length = 0;
        while (node.GetChildren() != null)
        {
            length++;
            node = (LabelEntry)(object)node.GetChildren().GetItem(0);
        }
        return length;
    }
}
