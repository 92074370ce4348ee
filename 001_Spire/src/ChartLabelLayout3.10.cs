/*
 * Works out label layout for a chart value axis. The axis's data list and flag are read according
 * to its orientation. Category-label spacing comes from runs of empty values. Separate checks
 * decide whether axis labels are suppressed or rotated labels shown, from visibility, axis kind,
 * orientation, chart type and rotation. The first and last tick labels are formatted and measured,
 * and half their size is stored on the axis as edge offsets. Helpers format axis values as dates
 * or numbers and count data-point tree leaves or depth.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;
using Spire.Presentation.Collections;
using Spire.Presentation.Converter.Cells.Charts;

internal partial struct ChartLabelLayout3
{
    /// <summary>
    /// Returns the smallest spacing found between non-empty item values, or 1 when the axis flag is
    /// false, there is one item, or no second non-empty value follows. Which list and flag are read
    /// depends on whether the orientation is Weekday.Horiz.
    /// </summary>
    private static int CalculateLabelSpacing(ValueAxis axis)
    {
        ArrayList items;
        int spacing;
        int minSpacing;
        float leading;
        float gap;
        bool isLeading;
        int index;
        ChartDataPoint2 item;
        ChartModel2 model = axis.pcx();
        bool hasItems;
        if (axis.pcy() != Weekday.Horiz)
        {
            items = model.cxl().atje();
            model.cxl().atjh();
            hasItems = model.cxl().atiy;
        }
        else
        {
            items = model.cxl().atjc();
            model.cxl().atjg();
            hasItems = model.cxl().atix;
        }
        if (!hasItems)
        {
            return 1;
        }
        if (items.Count == 1)
        {
            return 1;
        }
        spacing = 1;
        minSpacing = int.MaxValue;
        leading = 0f;
        gap = 0f;
        // Empty values before the first non-empty one count toward leading. Empty values after it
        // count toward gap, which is not reset between later values.
        isLeading = true;
        for (index = 0; index < items.Count; index++)
        {
            item = (ChartDataPoint2)items[index];
            if (item.GetValue() == null || item.GetValue().Equals(""))
            {
                if (isLeading)
                {
                    leading++;
                }
                else
                {
                    gap++;
                }
                continue;
            }
            if (isLeading)
            {
                // A non-empty first item sets leading to 100, so the first gap is limited only by
                // gap / 2.
                if (index == 0)
                {
                    leading = 100f;
                }
                if (!(leading > 0f))
                {
                    return 1;
                }
                isLeading = false;
                continue;
            }
            // Example: items A, four empties, B. Leading is 100 and gap is 4, so gap becomes
            // min(100, 2) = 2, leading becomes 2, and spacing is MathUtil.avms(5).
            gap = (leading < gap / 2f) ? leading : gap / 2f;
            leading = gap;
            spacing = MathUtil.avms(leading + 1f + gap);
            // A result of 1 or less ends the scan at once, since no wider spacing can then be
            // returned.
            if (spacing <= 1)
            {
                return 1;
            }
            if (spacing < minSpacing)
            {
                minSpacing = spacing;
            }
        }
        if (minSpacing == int.MaxValue)
        {
            return 1;
        }
        return minSpacing;
    }
    /// <summary>
    /// Order matters. Invisible or series axes return false before anything else. Vert or Vert270
    /// orientation and scatter or bubble series return true even when a rotation is set. After
    /// that, custom or non-zero rotation and radar types return false.
    /// </summary>
    internal static bool IsLabelSuppressed(ValueAxis axis, ChartSeries2 series)
    {
        if (!axis.IsVisible())
        {
            return false;
        }
        if (axis.GetKind() == ChartKind.SeriesAxis)
        {
            return false;
        }
        if (axis.pcy() == Weekday.Vert)
        {
            return true;
        }
        if (axis.pcy() == Weekday.Vert270)
        {
            return true;
        }
        if (series.GetChartType() == ChartType_Chart.Scatter)
        {
            return true;
        }
        if (series.GetChartType() == ChartType_Chart.Bubble)
        {
            return true;
        }
        if (axis.HasCustomRotation())
        {
            return false;
        }
        if (axis.pdc().GetRotation() != 0)
        {
            return false;
        }
        if (series.GetChartType() == ChartType_Chart.Radar)
        {
            return false;
        }
        if (series.GetChartType() == ChartType_Chart.RadarFilled)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Returns true only for a visible, non-series, non-suppressed Horiz or Vert90 axis with custom
    /// rotation, a non-radar series, and a rotation other than 0, 90 or -90.
    /// </summary>
    internal static bool IsDataLabelVisible(ValueAxis axis, ChartSeries2 series)
    {
        if (!axis.IsVisible())
        {
            return false;
        }
        if (axis.GetKind() == ChartKind.SeriesAxis)
        {
            return false;
        }
        if (IsLabelSuppressed(axis, series))
        {
            return false;
        }
        if (axis.pcy() != Weekday.Horiz && axis.pcy() != Weekday.Vert90)
        {
            return false;
        }
        if (!axis.HasCustomRotation())
        {
            return false;
        }
        if (series.GetChartType() == ChartType_Chart.Radar)
        {
            return false;
        }
        if (series.GetChartType() == ChartType_Chart.RadarFilled)
        {
            return false;
        }
        if (System.Math.Abs(axis.pdc().GetRotation()) == 90)
        {
            return false;
        }
        if (axis.pdc().GetRotation() == 0)
        {
            return false;
        }
        return true;
    }
    private static Size MeasureTextBlock(RenderContext3 graphics, IList list, int Size, TextStyle2 fontsetting, SizeF GraphicsSize)
    {
        int num;
        int num2;
        int index;
        ChartDataPoint2 dataPoint;
        string b;
        // SizeF is a struct passed by value, so the extra 4 units of width affect only this
        // measurement, not the caller's size.
        GraphicsSize.Width += 4f;
        num = 0;
        num2 = 0;
        // Width and height maxima are taken independently, so they may come from different labels.
        // An empty list yields 0 by 0.
        for (index = 0; index < list.Count; index++)
        {
            dataPoint = (ChartDataPoint2)list[index];
            b = TableCellPainter.FormatValue(dataPoint.GetValue(), dataPoint.GetFormatCode(), dataPoint.GetFormatOption());
            Size size = TextMeasurer.vcw(graphics, b, Size, fontsetting.GetFont(), GraphicsSize, TextAlignment.Center, TextAlignment.Center);
            if (size.Width > num)
            {
                num = size.Width;
            }
            if (size.Height > num2)
            {
                num2 = size.Height;
            }
        }
        return new Size(num, num2);
    }
    /// <summary>
    /// Only the first and last tick values are formatted and measured. Their half sizes become the
    /// axis's start and end offsets in pcg and pch. Both stay 0 when pci is empty, and are equal
    /// when it has one entry.
    /// </summary>
    internal static void LayoutChartElements(RenderContext3 context, ValueAxis axis, ChartSeries2 series, bool isVertical)
    {
        int defaultFontSize = 15;
        if (axis.GetKind() == ChartKind.SeriesAxis)
        {
            return;
        }
        DataPoint2 firstPoint = series.axuv().ahyk(0);
        ChartType_Chart chartType = series.GetChartType();
        TextStyle2 style = axis.pdc();
        string formatCode = firstPoint != null ? firstPoint.GetNumberFormat() : null;
        bool formatOption = firstPoint != null && firstPoint.GetFormatOption();
        bool useSeriesFormat = false;
        // Series number formatting is used only when the axis style is source-linked and the
        // series has a first data point.
        if (style.IsSourceLinked() && firstPoint != null)
        {
            useSeriesFormat = true;
        }
        int firstOffset = 0;
        int lastOffset = 0;
        for (int i = 0; i < axis.pci.Count; i++)
        {
            if (i != 0 && i != axis.pci.Count - 1)
            {
                continue;
            }
            string text = "";
            // Tick values are scaled by the axis exponent, so a tick of 2.5 with exponent 3 is
            // formatted as 2500.
            double value = (double)axis.pci[i] * System.Math.Pow(10.0, (int)axis.pcs().GetExponent());
            if (!useSeriesFormat)
            {
                text = FormatAxisValue(axis, value);
            }
            else
            {
                // Percent-stacked chart types replace the series format code before formatting.
                if (ChartLayoutHelper.IsPercentStacked(chartType))
                {
                    formatCode = Spire.Presentation.Collections.TextLineFormatCollection.b("", defaultFontSize);
                }
                text = TableCellPainter.FormatValue(value, formatCode, formatOption);
            }
            Size size = TextMeasurer.vcw(axis.pcx().GetRenderContext(), text, style.GetRotation(), style.GetFont(), new SizeF(axis.pcx().cxm().arsm.Width, axis.pcx().cxm().arsm.Height), TextAlignment.Center, TextAlignment.Center);
            if (i == 0)
            {
                // A vertical axis lays labels along its height, so its offset is half the label
                // width. Otherwise it is half the label height.
                firstOffset = isVertical ? (size.Width / 2) : (size.Height / 2);
            }
            if (i == axis.pci.Count - 1)
            {
                lastOffset = isVertical ? (size.Width / 2) : (size.Height / 2);
            }
        }
        // A reversed axis draws its last tick first, so the offsets trade places.
        if (axis.IsReversed())
        {
            int swap = firstOffset;
            firstOffset = lastOffset;
            lastOffset = swap;
        }
        axis.pcg = firstOffset;
        axis.pch = lastOffset;
    }
    internal static string FormatAxisValue(ValueAxis axis, object value)
    {
        DateTime dateTime = default(DateTime);
        string fmtCode = axis.pdc().GetFormatCode();
        bool formatOption = axis.pdc().GetFormatOption();
        string text = "";
        int defaultFontSize = 14;
        // Date handling applies only to Horiz or Vert90 axes whose category type is Date. The
        // value's text must parse as an integer serial number, read with the workbook's 1904 date
        // setting.
        if ((axis.pcy() == Weekday.Horiz || axis.pcy() == Weekday.Vert90) && axis.GetCategoryType() == LabelPosition.Date)
        {
            dateTime = ConvertToDate((double)int.Parse(value.ToString()), axis.pcx().IsDate1904());
            if (fmtCode != "")
            {
                // The format string is tried once, with the result discarded. If it throws, the
                // error is logged and a format chosen by the base time unit replaces it.
                try
                {
                    dateTime.ToString(fmtCode);
                }
                catch (Exception ex)
                {
                    ErrorLogger.aepy(ex);
                    if (axis.GetBaseTimeUnit() == PairedIndex.Day)
                    {
                        fmtCode = Spire.Presentation.Collections.TextLineFormatCollection.b("", defaultFontSize);
                    }
                    else if (axis.GetBaseTimeUnit() == PairedIndex.Month)
                    {
                        fmtCode = Spire.Presentation.Collections.TextLineFormatCollection.b("", defaultFontSize);
                    }
                    else
                    {
                        fmtCode = Spire.Presentation.Collections.TextLineFormatCollection.b("", defaultFontSize);
                    }
                }
            }
            else if (axis.GetBaseTimeUnit() == PairedIndex.Day)
            {
                fmtCode = Spire.Presentation.Collections.TextLineFormatCollection.b("", defaultFontSize);
            }
            else if (axis.GetBaseTimeUnit() == PairedIndex.Month)
            {
                fmtCode = Spire.Presentation.Collections.TextLineFormatCollection.b("", defaultFontSize);
            }
            else
            {
                fmtCode = Spire.Presentation.Collections.TextLineFormatCollection.b("", defaultFontSize);
            }
            text = DateFormatter.agds(dateTime, fmtCode, formatOption);
        }
        else
        {
            text = TableCellPainter.FormatValue(value, fmtCode, formatOption);
        }
        return text;
    }
    /// <summary>
    /// Counts leaves recursively. A node with null or no children counts as 1. For example,
    /// children of one leaf plus a node holding two leaves give 3.
    /// </summary>
    internal static int CountNestedItems(ChartDataPoint2 list)
    {
        int num;
        int num2;
        if (list.GetChildren() == null || list.GetChildren().Count == 0)
        {
            return 1;
        }
        num = 0;
        for (num2 = 0; num2 < list.GetChildren().Count; num2++)
        {
            ChartDataPoint2 child = (ChartDataPoint2)list.GetChildren().GetItem(num2);
            num += CountNestedItems(child);
        }
        return num;
    }
    /// <summary>
    /// Counts levels down the first-child chain until a node whose children list is null. For
    /// example, root to child to a node with null children gives 2.
    /// </summary>
    private static int CountChildNodes(ChartDataPoint2 list)
    {
        int num = 0;
        while (list.GetChildren() != null)
        {
            num++;
            list = (ChartDataPoint2)list.GetChildren().GetItem(0);
        }
        return num;
    }
}
