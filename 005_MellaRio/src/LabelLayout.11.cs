/*
 * Static helpers for chart axis labels: picking a label step from runs of blank category labels,
 * deciding which of two orientation cases a canvas falls into, measuring label text, setting end
 * margins from the first and last tick labels, formatting tick values, and day-serial date
 * arithmetic. RenderCellText calls FormatCellValue for its tick text and writes LeadingMargin and
 * TrailingMargin back onto the canvas. The date helpers go through ToDateTime and ToSerialDate
 * with a 1904 flag, so the same flag must be passed both ways or the serials shift.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout
{
    /// <summary>
    /// Returns the smallest step ceil(2w+1), where w is min(leading, gap/2), taken at each
    /// non-blank label after the first one. Leading counts the blanks before the first non-blank
    /// label, or is 100 if label 0 is non-blank. Gap adds up blanks and is not reset, only cut to
    /// w. Example: "", "A", "", "", "B" gives leading 1 and gap 2, so w = 1 and the step is 3. It
    /// returns 1 when there are no labels, only one label, no second non-blank label, or two
    /// adjacent non-blank labels (w = 0).
    /// </summary>
    private static int ComputeAutoFitWidth(Canvas2 canvas)
    {
        PlotArea2 plotArea = canvas.GetPlotArea();
        ArrayList labels;
        bool hasLabels;
        // Category mode reads the primary label set and every other mode reads the secondary one.
        if (canvas.GetDisplayMode() != DisplayMode.Category)
        {
            labels = plotArea.GetLabelTree().GetSecondaryLabels();
            plotArea.GetLabelTree().PrepareSecondaryLabels();
            hasLabels = plotArea.GetLabelTree().HasSecondaryLabels;
        }
        else
        {
            labels = plotArea.GetLabelTree().GetPrimaryLabels();
            plotArea.GetLabelTree().PreparePrimaryLabels();
            hasLabels = plotArea.GetLabelTree().HasPrimaryLabels;
        }
        if (!hasLabels)
        {
            return 1;
        }
        if (labels.Count == 1)
        {
            return 1;
        }
        int best = int.MaxValue;
        float leading = 0f;
        float gap = 0f;
        bool counting = true;
        for (int index = 0; index < labels.Count; index++)
        {
            CellValue4 cell = (CellValue4)labels[index];
            if (cell.GetText() == null || cell.GetText().Equals(""))
            {
                if (counting)
                {
                    leading++;
                }
                else
                {
                    gap++;
                }
                continue;
            }
            if (counting)
            {
                if (index == 0)
                {
                    leading = 100f;
                }
                if (!(leading > 0f))
                {
                    return 1;
                }
                counting = false;
                continue;
            }
            float width = leading < gap / 2f ? leading : gap / 2f;
            gap = width;
            leading = gap;
            int step = MathHelper.Ceiling(leading + 1f + gap);
            if (step <= 1)
            {
                return 1;
            }
            if (step < best)
            {
                best = step;
            }
        }
        if (best == int.MaxValue)
        {
            return 1;
        }
        return best;
    }

    /// <summary>
    /// True for a visible, non-hidden canvas in Value or Series mode, or for a radar or scatter
    /// series. Other cases are true only when the canvas is not horizontal, its labels are
    /// unrotated, and the series is not pie or doughnut.
    /// </summary>
    internal static bool IsOperandMatch(Canvas2 canvas, Series2 series)
    {
        if (!canvas.IsVisible())
        {
            return false;
        }
        if (canvas.GetLayoutMode() == LayoutMode2.Hidden)
        {
            return false;
        }
        if (canvas.GetDisplayMode() == DisplayMode.Value || canvas.GetDisplayMode() == DisplayMode.Series)
        {
            return true;
        }
        if (series.GetTokenKind() == TokenKind.Radar || series.GetTokenKind() == TokenKind.Scatter)
        {
            return true;
        }
        if (canvas.IsHorizontal())
        {
            return false;
        }
        if (canvas.GetLabelStyle().GetRotation() != 0)
        {
            return false;
        }
        if (series.GetTokenKind() == TokenKind.Doughnut || series.GetTokenKind() == TokenKind.Pie)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// True only where IsOperandMatch is false and the canvas is visible, not hidden, in Category
    /// or Date mode, and horizontal. The series must also not be pie or doughnut, and the label
    /// rotation must be neither 0 nor ±90.
    /// </summary>
    internal static bool IsNumericOperandCheck(Canvas2 canvas, Series2 series)
    {
        if (!canvas.IsVisible())
        {
            return false;
        }
        if (canvas.GetLayoutMode() == LayoutMode2.Hidden)
        {
            return false;
        }
        if (IsOperandMatch(canvas, series))
        {
            return false;
        }
        if (canvas.GetDisplayMode() != DisplayMode.Category && canvas.GetDisplayMode() != DisplayMode.Date)
        {
            return false;
        }
        if (!canvas.IsHorizontal())
        {
            return false;
        }
        if (series.GetTokenKind() == TokenKind.Doughnut || series.GetTokenKind() == TokenKind.Pie)
        {
            return false;
        }
        if (Math.Abs(canvas.GetLabelStyle().GetRotation()) == 90)
        {
            return false;
        }
        if (canvas.GetLabelStyle().GetRotation() == 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Width and height are maxima taken separately, so the result can be wider than one label and
    /// taller than another. An empty list gives 0×0.
    /// </summary>
    internal static Size MeasureTextBlock(RenderContext context, IList cells, int angle, LabelStyle style, SizeF maxSize)
    {
        PlotArea2 plotArea = style.GetCanvas().GetPlotArea();
        // maxSize is a struct copy, so the extra 4 units of allowed width apply only to these
        // measurements.
        maxSize.Width += 4f;
        int width = 0;
        int height = 0;
        for (int index = 0; index < cells.Count; index++)
        {
            CellValue4 cell = (CellValue4)cells[index];
            string text = TextFormatter2.FormatValue(plotArea.GetFormatContext(), cell.GetText(), cell.GetNumberFormat(), cell.IsSourceLinked());
            Size size = TextLayoutHelper.MeasureTextSize2(context, text, angle, style.GetFont(), maxSize, TextAlignment.Center, TextAlignment.Center);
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
    /// Measures only the first and last tick labels. The margin is half the label width when
    /// vertical and half its height otherwise. With a single tick, both margins come from the same
    /// label. Hidden canvases leave the existing margins untouched.
    /// </summary>
    internal static void RenderCellText(RenderContext context, Canvas2 canvas, Series2 series, bool vertical)
    {
        if (canvas.GetLayoutMode() == LayoutMode2.Hidden)
        {
            return;
        }
        PlotArea2 plotArea = canvas.GetPlotArea();
        DataPoint2 point = series.GetPoints().GetAt(0);
        TokenKind kind = series.GetTokenKind();
        LabelStyle style = canvas.GetLabelStyle();
        // With no first data point, the format is empty and not source-linked. The point's own
        // format is used only when the label style is shown.
        string numberFormat = point != null ? point.GetNumberFormat() : "";
        bool sourceLinked = point != null && point.IsSourceLinked();
        bool usePointFormat = false;
        if (style.IsShown() && point != null)
        {
            usePointFormat = true;
        }
        int leading = 0;
        int trailing = 0;
        Size size;
        for (int index = 0; index < canvas.TickValues.Count; index++)
        {
            if (index != 0 && index != canvas.TickValues.Count - 1)
            {
                continue;
            }
            string text = "";
            // Ticks are stored without the scale exponent. It is truncated to int here, so tick
            // 2.5 with exponent 3 formats as 2500.
            double value = (double)canvas.TickValues[index] * Math.Pow(10.0, (double)(int)canvas.GetScale().GetExponent());
            if (!usePointFormat)
            {
                text = FormatCellValue(canvas, value);
            }
            else
            {
                // Navigation series kinds drop the point format, so FormatValue gets an empty one.
                if (LayoutEngine.IsNavigationKey(kind))
                {
                    numberFormat = "";
                }
                text = TextFormatter2.FormatValue(plotArea.GetFormatContext(), value, numberFormat, sourceLinked);
            }
            size = TextLayoutHelper.MeasureTextSize2(plotArea.GetRenderContext(), text, style.GetRotation(), style.GetFont(), plotArea.GetChartArea().Bounds.Size, TextAlignment.Center, TextAlignment.Center);
            if (index == 0)
            {
                leading = vertical ? size.Width / 2 : size.Height / 2;
            }
            if (index == canvas.TickValues.Count - 1)
            {
                trailing = vertical ? size.Width / 2 : size.Height / 2;
            }
        }
        // A reversed axis puts the last tick's label at the leading end, so the margins are
        // swapped.
        if (canvas.IsReversedOrder())
        {
            int swap = leading;
            leading = trailing;
            trailing = swap;
        }
        canvas.LeadingMargin = leading;
        canvas.TrailingMargin = trailing;
    }

    internal static DateTime ToDateTime(double serial, bool use1904)
    {
        return MathHelper.ConvertDate(serial, use1904);
    }

    /// <summary>
    /// The int cast drops any fractional part of the converted value.
    /// </summary>
    internal static int ToSerialDate(DateTime date, bool use1904)
    {
        return (int)MathHelper.ConvertDate(date, use1904);
    }

    /// <summary>
    /// The date path is taken only when the mode is Category or Date and the scale kind is Date.
    /// Every other case formats the raw value with the label style's format.
    /// </summary>
    internal static string FormatCellValue(Canvas2 canvas, object value)
    {
        string numberFormat = canvas.GetLabelStyle().GetNumberFormat();
        bool isSourceLinked = canvas.GetLabelStyle().IsSourceLinked();
        string result = "";
        if ((canvas.GetDisplayMode() != DisplayMode.Category && canvas.GetDisplayMode() != DisplayMode.Date)
            || canvas.GetScaleKind() != ScaleKind2.Date)
        {
            result = TextFormatter2.FormatValue(canvas.GetPlotArea().GetFormatContext(), value, numberFormat, isSourceLinked);
            return result;
        }
        // Convert.ToInt32 rounds a double to the nearest whole serial, with halves going to the
        // even one.
        DateTime dt = ToDateTime((double)Convert.ToInt32(value), canvas.GetPlotArea().Uses1904DateSystem());
        if (numberFormat != "")
        {
            try
            {
                // This is only a trial call. If DateTime.ToString throws for this format, a
                // fallback chosen by the base unit replaces it. Otherwise the original format is
                // kept for FormatWithContext.
                dt.ToString(numberFormat);
            }
            catch
            {
                if (canvas.GetBaseUnit() == ScaleInfo.Days)
                {
                    numberFormat = "0.00";
                }
                else if (canvas.GetBaseUnit() == ScaleInfo.Months)
                {
                    numberFormat = "0%";
                }
                else
                {
                    numberFormat = "0.00E+00";
                }
            }
        }
        else if (canvas.GetBaseUnit() == ScaleInfo.Days)
        {
            numberFormat = "0.00";
        }
        else if (canvas.GetBaseUnit() == ScaleInfo.Months)
        {
            numberFormat = "0%";
        }
        else
        {
            numberFormat = "0.00E+00";
        }
        result = SpreadsheetFormatter.FormatWithContext(canvas.GetPlotArea().GetFormatContext(), dt, numberFormat);
        return result;
    }

    /// <summary>
    /// Counts calendar boundaries, not elapsed time. Days is the plain serial difference. Months
    /// ignores the day, so Jan 31 to Feb 1 gives 1. Years compares only the year numbers.
    /// </summary>
    internal static int CalculateDateDifference(ScaleInfo unit, int end, int start, bool use1904)
    {
        int result;
        DateTime endDate = ToDateTime((double)end, use1904);
        DateTime startDate = ToDateTime((double)start, use1904);
        if (unit == ScaleInfo.Days)
        {
            result = end - start;
        }
        else if (unit == ScaleInfo.Months)
        {
            result = (endDate.Year - startDate.Year) * 12 + endDate.Month - startDate.Month;
        }
        else
        {
            result = endDate.Year - startDate.Year;
        }
        return result;
    }

    /// <summary>
    /// Like CalculateDateDifference, but a partly used unit counts as a whole one. For months, one
    /// is added when the end day is after the start day, so Jan 10 to Mar 15 gives 2 + 1 = 3.
    /// </summary>
    internal static int CountCompleteDateUnits(ScaleInfo unit, int end, int start, bool use1904)
    {
        int result;
        DateTime endDate = ToDateTime((double)end, use1904);
        DateTime startDate = ToDateTime((double)start, use1904);
        if (unit == ScaleInfo.Days)
        {
            result = end - start;
            return result;
        }
        if (unit == ScaleInfo.Months)
        {
            result = (endDate.Year - startDate.Year) * 12 + endDate.Month - startDate.Month;
            if (endDate.Day - startDate.Day > 0)
            {
                result++;
            }
            return result;
        }
        result = endDate.Year - startDate.Year;
        // For years, a later end month adds one (Mar 2020 to May 2021 gives 2). The day is checked
        // only when the month is not later.
        if (endDate.Month - startDate.Month > 0)
        {
            result++;
        }
        else if (endDate.Day - startDate.Day > 0)
        {
            result++;
        }
        return result;
    }

    /// <summary>
    /// The interval unit is honoured only under a Days base. Under a Months base, any unit but
    /// Months adds years, and under any other base it always adds years. AddMonths clamps to the
    /// month end, so Jan 31 plus one month lands on Feb 28 or 29.
    /// </summary>
    internal static int AddDateInterval(ScaleInfo baseUnit, ScaleInfo intervalUnit, int amount, int serial, bool use1904)
    {
        DateTime date = ToDateTime((double)serial, use1904);
        DateTime result;
        if (baseUnit == ScaleInfo.Days)
        {
            if (intervalUnit == ScaleInfo.Days)
            {
                result = date.AddDays((double)amount);
            }
            else if (intervalUnit == ScaleInfo.Months)
            {
                result = date.AddMonths(amount);
            }
            else
            {
                result = date.AddYears(amount);
            }
        }
        else if (baseUnit == ScaleInfo.Months)
        {
            if (intervalUnit == ScaleInfo.Months)
            {
                result = date.AddMonths(amount);
            }
            else
            {
                result = date.AddYears(amount);
            }
        }
        else
        {
            result = date.AddYears(amount);
        }
        return ToSerialDate(result, use1904);
    }

    /// <summary>
    /// Day serials are returned unchanged with no date round trip. Months snaps to the 1st of the
    /// month and any other unit snaps to Jan 1.
    /// </summary>
    internal static int TruncateDateToUnit(ScaleInfo unit, int serial, bool use1904)
    {
        if (unit == ScaleInfo.Days)
        {
            return serial;
        }
        if (unit == ScaleInfo.Months)
        {
            DateTime dateTime = ToDateTime((double)serial, use1904);
            DateTime start = new DateTime(dateTime.Year, dateTime.Month, 1);
            return ToSerialDate(start, use1904);
        }
        DateTime dateTime2 = ToDateTime((double)serial, use1904);
        DateTime start2 = new DateTime(dateTime2.Year, 1, 1);
        return ToSerialDate(start2, use1904);
    }

    /// <summary>
    /// Counts leaf nodes recursively, where a node with null or empty children counts as 1. A root
    /// whose children are a leaf and a node with two leaves gives 3.
    /// </summary>
    internal static int SumNestedCounts(ArgumentList list)
    {
        if (list.GetChildren() == null)
        {
            return 1;
        }
        if (list.GetChildren().Count == 0)
        {
            return 1;
        }
        int total = 0;
        for (int index = 0; index < list.GetChildren().Count; index++)
        {
            total += SumNestedCounts(list.GetChildren().GetItem(index));
        }
        return total;
    }

    /// <summary>
    /// Follows only the first child at each level. It counts the hops until it reaches a node whose
    /// children are null.
    /// </summary>
    private static int CountNestingLevels(CellValue4 cell)
    {
        int depth = 0;
        while (cell.GetChildren() != null)
        {
            depth++;
            cell = (CellValue4)(object)cell.GetChildren().GetItem(0);
        }
        return depth;
    }
}
