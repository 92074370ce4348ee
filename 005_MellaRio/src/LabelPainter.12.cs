/*
 * Chart-axis label helpers that work out how densely category or value labels can be drawn,
 * whether they are drawn flat or angled, how large they measure, and how much margin the first and
 * last tick labels need. Date axes are handled by converting between spreadsheet serial numbers
 * and DateTime values, honouring the 1904 date system, and by stepping, truncating and measuring
 * those serials in day, month or year units. The margin and formatting helpers read a canvas's
 * label style and plot area and write the computed margins back onto the canvas. Depth helpers
 * measure how many nested levels a collection's label items carry.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct LabelPainter
{
    /// <summary>
    /// Returns the smallest step at which labels can be shown, judged by the runs of blank labels
    /// between non-blank ones. Blank labels before the first non-blank one are counted in before,
    /// or before is forced to 100 if the first label is non-blank. Blanks after that are counted in
    /// after. At each later non-blank label, both sides become min(before, after/2), and the step
    /// is the rounded sum of both sides plus one. Example: "A","","","","B" gives before=100,
    /// after=3, side=1.5, step=4.
    /// </summary>
    private static int GetLabelInterval(ChartCanvas canvas)
    {
        PlotArea2 plotArea = canvas.GetPlotArea();
        ArrayList labels;
        bool enabled;
        if (canvas.GetValueType() != CellValueType.Category)
        {
            // The label list is taken before the cache is reset, and the enabled flag is read
            // after the reset.
            labels = plotArea.GetLabelCache().GetValueLabels();
            plotArea.GetLabelCache().ResetValueLabels();
            enabled = plotArea.GetLabelCache().HasValueLabels;
        }
        else
        {
            labels = plotArea.GetLabelCache().GetCategoryLabels();
            plotArea.GetLabelCache().ResetCategoryLabels();
            enabled = plotArea.GetLabelCache().HasCategoryLabels;
        }
        // Returns 1, meaning every label, when the matching labels are disabled, when there is a
        // single label, when any step is 1 or less, or when fewer than two non-blank labels exist.
        if (!enabled)
        {
            return 1;
        }
        if (labels.Count == 1)
        {
            return 1;
        }
        int best = int.MaxValue;
        float before = 0f;
        float after = 0f;
        bool first = true;
        for (int index = 0; index < labels.Count; index++)
        {
            LabelItem item = (LabelItem)labels[index];
            if (item.GetValue() == null || item.GetValue().Equals(""))
            {
                if (first)
                {
                    before++;
                }
                else
                {
                    after++;
                }
                continue;
            }
            if (first)
            {
                if (index == 0)
                {
                    before = 100f;
                }
                first = false;
                continue;
            }
            float gap = before < after / 2f ? before : after / 2f;
            // Both sides carry the clamped gap forward, so later blanks keep adding to after from
            // this value rather than from zero.
            after = gap;
            before = after;
            int interval = MathHelper.RoundToInt(before + 1f + after);
            if (interval <= 1)
            {
                return 1;
            }
            if (interval < best)
            {
                best = interval;
            }
        }
        if (best == int.MaxValue)
        {
            return 1;
        }
        return best;
    }

    /// <summary>
    /// Check order matters: value and series axes, Bubble and Bar3DPercent series return true
    /// before any rotation is considered. Only after that do a text rotation, a non-zero style
    /// rotation, or a radar series make it false.
    /// </summary>
    internal static bool HasUnrotatedLabels(ChartCanvas canvas, ChartSeries series)
    {
        if (!canvas.IsVisible())
        {
            return false;
        }
        if (canvas.GetLayoutMode() == LayoutMode.None)
        {
            return false;
        }
        if (canvas.GetValueType() == CellValueType.Value)
        {
            return true;
        }
        if (canvas.GetValueType() == CellValueType.Series)
        {
            return true;
        }
        if (series.GetChartType() == AxisInfo.Bubble)
        {
            return true;
        }
        if (series.GetChartType() == AxisInfo.Bar3DPercent)
        {
            return true;
        }
        if (canvas.HasTextRotation())
        {
            return false;
        }
        if (canvas.GetLabelStyle().Rotation() != 0)
        {
            return false;
        }
        if (series.GetChartType() == AxisInfo.Radar)
        {
            return false;
        }
        if (series.GetChartType() == AxisInfo.RadarFilled)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// True only for a visible, laid-out category or date axis that has text rotation, is not
    /// radar, and whose rotation is neither 0 nor ±90. It also never overlaps a true result from
    /// HasUnrotatedLabels.
    /// </summary>
    internal static bool HasAngledLabels(ChartCanvas canvas, ChartSeries series)
    {
        if (!canvas.IsVisible())
        {
            return false;
        }
        if (canvas.GetLayoutMode() == LayoutMode.None)
        {
            return false;
        }
        if (HasUnrotatedLabels(canvas, series))
        {
            return false;
        }
        if (canvas.GetValueType() != CellValueType.Category && canvas.GetValueType() != CellValueType.Date)
        {
            return false;
        }
        if (!canvas.HasTextRotation())
        {
            return false;
        }
        if (series.GetChartType() == AxisInfo.Radar)
        {
            return false;
        }
        if (series.GetChartType() == AxisInfo.RadarFilled)
        {
            return false;
        }
        if (Math.Abs(canvas.GetLabelStyle().Rotation()) == 90)
        {
            return false;
        }
        if (canvas.GetLabelStyle().Rotation() == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Takes the widest width and the tallest height over all formatted labels independently, so
    /// the two may come from different labels. An empty list yields 0×0.
    /// </summary>
    internal static Size MeasureMaxLabelSize(RenderContext context, IList labels, int rotation, ChartLabelStyle style, SizeF bounds)
    {
        PlotArea2 plotArea = style.Owner().GetPlotArea();
        // bounds is a SizeF value parameter, so the extra 4 units of width affect only this
        // measurement and not the caller's size.
        bounds.Width += 4f;
        int width = 0;
        int height = 0;
        for (int index = 0; index < labels.Count; index++)
        {
            LabelItem item = (LabelItem)labels[index];
            string text = TextFormatter.Format(plotArea.GetWorkbook(), item.GetValue(), item.GetNumberFormat(), item.IsLinked());
            Size size = TextMeasurer.MeasureText(context, text, rotation, style.Font(), bounds, Alignment.Center, Alignment.Center);
            if (size.Width > width)
            {
                width = size.Width;
            }
            if (size.Height > height)
            {
                height = size.Height;
            }
        }
        return new Size(width, height);
    }

    /// <summary>
    /// Measures only the first and last tick labels and stores half their width (horizontal axis)
    /// or height (vertical axis) as the canvas start and end margins. With a single tick both
    /// margins come from that one label. With no ticks both margins become 0.
    /// </summary>
    internal static void ComputeLabelMargins(RenderContext context, ChartCanvas canvas, ChartSeries series, bool horizontal)
    {
        if (canvas.GetLayoutMode() == LayoutMode.None)
        {
            return;
        }
        PlotArea2 plotArea = canvas.GetPlotArea();
        CellItem firstCell = series.GetCells().GetItem(0);
        AxisInfo chartType = series.GetChartType();
        ChartLabelStyle style = canvas.GetLabelStyle();
        string numberFormat = firstCell != null ? firstCell.GetNumberFormat() : "";
        bool formatLinked = firstCell != null && firstCell.IsFormatLinked();
        bool useCellFormat = false;
        // Cell number formats are used only when the style is linked to its source and the series
        // has a first cell. Otherwise FormatLabelValue applies the axis label format.
        if (style.IsSourceLinked() && firstCell != null)
        {
            useCellFormat = true;
        }
        int startMargin = 0;
        int endMargin = 0;
        for (int index = 0; index < canvas.TickValues.Count; index++)
        {
            if (index != 0 && index != canvas.TickValues.Count - 1)
            {
                continue;
            }
            string text = "";
            // Ticks are stored in display units, so they are scaled back by 10 to the display-unit
            // exponent. For example, tick 2 with exponent 3 gives 2000.
            double value = (double)canvas.TickValues[index] * Math.Pow(10d, (int)canvas.GetDisplayUnit().GetUnit());
            if (!useCellFormat)
            {
                text = FormatLabelValue(canvas, value);
            }
            else
            {
                // Percent-stacked chart types replace the cell's number format before formatting.
                if (AngleMath.IsPercentStacked(chartType))
                {
                    numberFormat = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
                }
                text = TextFormatter.Format(plotArea.GetWorkbook(), value, numberFormat, formatLinked);
            }
            Size size = TextMeasurer.MeasureText(canvas.GetPlotArea().GetRenderContext(), text, style.Rotation(), style.Font(), canvas.GetPlotArea().GetChartArea().Bounds.Size, Alignment.Center, Alignment.Center);
            if (index == 0)
            {
                startMargin = horizontal ? size.Width / 2 : size.Height / 2;
            }
            if (index == canvas.TickValues.Count - 1)
            {
                endMargin = horizontal ? size.Width / 2 : size.Height / 2;
            }
        }
        // On a reversed axis the first tick lies at the far end, so the two margins are swapped.
        if (canvas.IsReversed())
        {
            int swap = startMargin;
            startMargin = endMargin;
            endMargin = swap;
        }
        canvas.StartMargin = startMargin;
        canvas.EndMargin = endMargin;
    }

    internal static DateTime ToDate(double serial, bool date1904)
    {
        return MathHelper.ConvertSerial(serial, date1904);
    }

    /// <summary>
    /// The serial is cast to int, dropping any time-of-day fraction.
    /// </summary>
    internal static int ToSerial(DateTime date, bool date1904)
    {
        return (int)MathHelper.ConvertSerial(date, date1904);
    }

    /// <summary>
    /// Non-date axes, and date-typed axes whose date field is not DateField.Date, go straight to
    /// TextFormatter with the style's format and locked flag. Date values are converted to an
    /// integer serial, so fractional parts are rounded by Convert.ToInt32.
    /// </summary>
    internal static string FormatLabelValue(ChartCanvas canvas, object value)
    {
        string format = canvas.GetLabelStyle().Label();
        bool linked = canvas.GetLabelStyle().Locked();
        bool dateAxis = canvas.GetValueType() == CellValueType.Category || canvas.GetValueType() == CellValueType.Date;
        if (!dateAxis || canvas.GetDateField() != DateField.Date)
        {
            return TextFormatter.Format(canvas.GetPlotArea().GetWorkbook(), value, format, linked);
        }
        DateTime date = ToDate((double)Convert.ToInt32(value), canvas.GetPlotArea().IsDate1904());
        if (format != "")
        {
            // The format is tried on DateTime.ToString only to test whether it is valid. If it
            // throws, a fallback format from RecordTableEnumerator.b is chosen in a branch on the
            // base unit.
            try
            {
                date.ToString(format);
            }
            catch
            {
                if (canvas.GetBaseUnit() == DateUnit.Days)
                {
                    format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
                }
                else if (canvas.GetBaseUnit() == DateUnit.Months)
                {
                    format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
                }
                else
                {
                    format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
                }
            }
        }
        else if (canvas.GetBaseUnit() == DateUnit.Days)
        {
            format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
        }
        else if (canvas.GetBaseUnit() == DateUnit.Months)
        {
            format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
        }
        else
        {
            format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
        }
        return FormatValueWriter.FormatDate(canvas.GetPlotArea().GetWorkbook(), date, format);
    }

    /// <summary>
    /// Counts unit boundaries crossed, ignoring smaller parts. Jan 31 to Feb 1 is 1 month, and Dec
    /// 31 to Jan 1 is 1 year.
    /// </summary>
    internal static int GetUnitDifference(DateUnit unit, int laterSerial, int earlierSerial, bool date1904)
    {
        DateTime later = ToDate((double)laterSerial, date1904);
        DateTime earlier = ToDate((double)earlierSerial, date1904);
        if (unit == DateUnit.Days)
        {
            return laterSerial - earlierSerial;
        }
        if (unit == DateUnit.Months)
        {
            return (later.Year - earlier.Year) * 12 + later.Month - earlier.Month;
        }
        return later.Year - earlier.Year;
    }

    /// <summary>
    /// Like GetUnitDifference but rounds up a partial unit. Jan 15 to Mar 20 is 2 months plus 1,
    /// giving 3. For years, a later month, or the same month with a later day, adds one.
    /// </summary>
    internal static int GetUnitSpan(DateUnit unit, int laterSerial, int earlierSerial, bool date1904)
    {
        DateTime later = ToDate((double)laterSerial, date1904);
        DateTime earlier = ToDate((double)earlierSerial, date1904);
        int span;
        if (unit == DateUnit.Days)
        {
            span = laterSerial - earlierSerial;
        }
        else if (unit == DateUnit.Months)
        {
            span = (later.Year - earlier.Year) * 12 + later.Month - earlier.Month;
            if (later.Day - earlier.Day > 0)
            {
                span++;
            }
        }
        else
        {
            span = later.Year - earlier.Year;
            if (later.Month - earlier.Month > 0)
            {
                span++;
            }
            else if (later.Month == earlier.Month && later.Day - earlier.Day > 0)
            {
                span++;
            }
        }
        return span;
    }

    /// <summary>
    /// The step unit is applied within the limits of the base unit. A Months base treats any step
    /// other than Months as years, and a Years base always adds years. AddMonths clamps to month
    /// end, so Jan 31 plus one month lands on the last day of February.
    /// </summary>
    internal static int AddUnits(DateUnit baseUnit, DateUnit stepUnit, int count, int serial, bool date1904)
    {
        DateTime start = ToDate((double)serial, date1904);
        DateTime result;
        if (baseUnit == DateUnit.Days)
        {
            if (stepUnit == DateUnit.Days)
            {
                result = start.AddDays((double)count);
            }
            else if (stepUnit == DateUnit.Months)
            {
                result = start.AddMonths(count);
            }
            else
            {
                result = start.AddYears(count);
            }
        }
        else if (baseUnit == DateUnit.Months)
        {
            if (stepUnit == DateUnit.Months)
            {
                result = start.AddMonths(count);
            }
            else
            {
                result = start.AddYears(count);
            }
        }
        else
        {
            result = start.AddYears(count);
        }
        return ToSerial(result, date1904);
    }

    /// <summary>
    /// Days leave the serial unchanged, Months snap to the first of the month, and any other unit
    /// snaps to January 1 of that year.
    /// </summary>
    internal static int TruncateToUnit(DateUnit unit, int serial, bool date1904)
    {
        if (unit == DateUnit.Days)
        {
            return serial;
        }
        if (unit == DateUnit.Months)
        {
            DateTime date = ToDate((double)serial, date1904);
            DateTime monthStart = new DateTime(date.Year, date.Month, 1);
            return ToSerial(monthStart, date1904);
        }
        DateTime value = ToDate((double)serial, date1904);
        DateTime yearStart = new DateTime(value.Year, 1, 1);
        return ToSerial(yearStart, date1904);
    }

    /// <summary>
    /// Sums the nesting depth of each top-level item. A null or empty item list counts as 1, but
    /// items with no children each add 0, so such a collection totals 0.
    /// </summary>
    internal static int GetTotalDepth(CellCollection cells)
    {
        int total = 0;
        if (cells.GetItems() == null)
        {
            return 1;
        }
        if (cells.GetItems().Count == 0)
        {
            return 1;
        }
        for (int index = 0; index < cells.GetItems().Count; index++)
        {
            total += GetDepth(cells.GetItems().GetItem(index));
        }
        return total;
    }

    /// <summary>
    /// Follows only the first child at each level, so sibling branches of different depth are not
    /// considered.
    /// </summary>
    private static int GetDepth(LabelItem item)
    {
        int depth = 0;
        while (item.GetChildren() != null)
        {
            depth++;
            item = (LabelItem)item.GetChildren().GetItem(0);
        }
        return depth;
    }
}
