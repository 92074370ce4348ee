/*
 * Supports chart value-axis layout: it picks a label spacing from the runs of empty labels,
 * decides whether an axis's labels count as simple or range operands for a series, measures label
 * text, and converts between date serial numbers and DateTime for time-scale axes. ApplyTextLayout
 * formats the first and last tick values, using FormatCellValue unless the first point's format
 * applies, and stores half their measured extents on the axis. Every date routine goes through
 * ToDateTime and ToSerialNumber, so the same 1904 flag must be passed both ways for serials to
 * round-trip.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct DashPainter
{
    /// <summary>
    /// Uses the value or category label list depending on the axis kind and returns 1 when those
    /// labels are hidden or there is only one label. Otherwise it counts empty labels before the
    /// first non-empty one and between later ones, and returns the smallest span it finds, never
    /// less than 1.
    /// </summary>
    private static int ComputeColumnWidth(ValueAxis axis)
    {
        ChartModel chart = axis.opx();
        ArrayList labels;
        bool visible;
        if (axis.opy() != CellKind4.Category)
        {
            labels = chart.agbb().aqqk();
            chart.agbb().aqql();
            visible = chart.agbb().aqqe;
        }
        else
        {
            labels = chart.agbb().aqqi();
            chart.agbb().aqqm();
            visible = chart.agbb().aqqd;
        }
        if (!visible)
            return 1;
        if (labels.Count == 1)
            return 1;

        int smallestSpan = int.MaxValue;
        float leadingGap = 0f;
        float gap = 0f;
        bool leading = true;
        for (int index = 0; index < labels.Count; index++)
        {
            LabelItem2 label = (LabelItem2)labels[index];
            // A null or empty text counts as one empty slot in the current run.
            if (label.__n5feceb66ffc86f38d952786c() == null || label.__n5feceb66ffc86f38d952786c().Equals(""))
            {
                if (leading)
                    leadingGap++;
                else
                    gap++;
                continue;
            }
            if (leading)
            {
                // A non-empty first label has no leading run, so the leading gap is set to 100 to
                // keep it from being the smaller side below.
                if (index == 0)
                    leadingGap = 100f;
                if (!(leadingGap > 0f))
                    return 1;
                leading = false;
                continue;
            }
            // Takes the smaller of the leading gap and half the current gap and stores it in both;
            // for example, leading 100 and gap 4 give 2, so awzu receives 2+1+2 = 5. The gap is
            // not reset, so later empty labels add to this halved value.
            float half = leadingGap < gap / 2f ? leadingGap : gap / 2f;
            gap = half;
            leadingGap = gap;
            int span = MathUtil.awzu(leadingGap + 1f + gap);
            if (span <= 1)
                return 1;
            if (span < smallestSpan)
                smallestSpan = span;
        }
        // Reached when no non-empty label follows the first one.
        if (smallestSpan == int.MaxValue)
            return 1;
        return smallestSpan;
    }

    /// <summary>
    /// Requires the axis flag and an item kind other than None. Value and series axes, filled radar
    /// series and bubble series always qualify; any other case qualifies only when __n5fe… is
    /// false, the style's __nef2d… value is 0, and the series is neither Radar nor RadarMarkers.
    /// </summary>
    internal static bool IsSimpleOperand(ValueAxis axis, DataSeries series)
    {
        if (!axis.__n19581e27de7ced00ff1ce50b())
            return false;
        if (axis.__n6f4b6612125fb3a0daecd279() == ItemKind.None)
            return false;
        if (axis.opy() == CellKind4.Value)
            return true;
        if (axis.opy() == CellKind4.Series)
            return true;
        if (series.mnn() == ElementKind2.RadarFilled)
            return true;
        if (series.mnn() == ElementKind2.Bubble)
            return true;
        if (axis.__n5feceb66ffc86f38d952786c())
            return false;
        if (axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() != 0)
            return false;
        if (series.mnn() == ElementKind2.Radar)
            return false;
        if (series.mnn() == ElementKind2.RadarMarkers)
            return false;
        return true;
    }

    /// <summary>
    /// Never true when IsSimpleOperand is true. It needs a category or date axis with __n5fe… set,
    /// a series that is neither Radar nor RadarMarkers, and a rotation other than 0, 90 or -90; for
    /// example, 45 qualifies and -90 does not.
    /// </summary>
    internal static bool IsRangeOperand(ValueAxis axis, DataSeries series)
    {
        if (!axis.__n19581e27de7ced00ff1ce50b())
            return false;
        if (axis.__n6f4b6612125fb3a0daecd279() == ItemKind.None)
            return false;
        if (IsSimpleOperand(axis, series))
            return false;
        if (axis.opy() != CellKind4.Category && axis.opy() != CellKind4.Date)
            return false;
        if (!axis.__n5feceb66ffc86f38d952786c())
            return false;
        if (series.mnn() == ElementKind2.Radar)
            return false;
        if (series.mnn() == ElementKind2.RadarMarkers)
            return false;
        int rotation = axis.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145();
        if (Math.Abs(rotation) == 90)
            return false;
        if (rotation == 0)
            return false;
        return true;
    }

    private static Size MeasureWrappedText(RenderContext context, IList labels, int rotation, CellStyle5 style, SizeF bounds)
    {
        // SizeF is a value type, so the extra 4 units of width affect only this measurement, not
        // the caller's bounds.
        bounds.Width += 4f;
        int maxWidth = 0;
        int maxHeight = 0;
        for (int index = 0; index < labels.Count; index++)
        {
            LabelItem2 label = (LabelItem2)labels[index];
            string text = TextFormatter.azyd(style.hkm().opx().__n02d20bbd7e394ad5999a4ceb(), label.__n5feceb66ffc86f38d952786c(), label.__nd4735e3a265e16eee03f5971(), label.__n6b86b273ff34fce19d6b804e());
            Size size = TextMeasurer.mkb(context, text, rotation, style.__n19581e27de7ced00ff1ce50b(), bounds, TextAlignment.Center, TextAlignment.Center);
            if (size.Width > maxWidth)
                maxWidth = size.Width;
            if (size.Height > maxHeight)
                maxHeight = size.Height;
        }
        // Width and height are maximised separately, so they may come from different labels; an
        // empty list gives 0 by 0.
        return new Size(maxWidth, maxHeight);
    }

    /// <summary>
    /// Measures only the first and last entries of opc and stores half the width of each (half the
    /// height when not horizontal) in opa and opb. With a single entry, both offsets come from the
    /// same text.
    /// </summary>
    internal static void ApplyTextLayout(RenderContext context, ValueAxis axis, DataSeries series, bool horizontal)
    {
        if (axis.__n6f4b6612125fb3a0daecd279() == ItemKind.None)
            return;

        // The first data point may be null, which gives an empty format and no source link.
        DataPoint3 point = series.mnb().ong(0);
        ElementKind2 kind = series.mnn();
        CellStyle5 style = axis.__ne7f6c011776e8db7cd330b54();
        string numberFormat = point != null ? point.__n4523540f1504cd17100c4835() : "";
        bool sourceLinked = point != null && point.__n4ec9599fc203d176a301536c();
        bool usePointFormat = false;
        if (style.__n4e07408562bedb8b60ce05c1() && point != null)
            usePointFormat = true;

        int startOffset = 0;
        int endOffset = 0;
        for (int index = 0; index < axis.opc.Count; index++)
        {
            if (index != 0 && index != axis.opc.Count - 1)
                continue;

            string text = "";
            // Scales the stored tick by ten to the integer exponent; for example, 2.5 with
            // exponent 3 is formatted as 2500.
            double value = (double)axis.opc[index] * Math.Pow(10d, (double)(int)axis.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
            if (!usePointFormat)
            {
                text = FormatCellValue(axis, (object)value);
            }
            else
            {
                if (LayoutEngine2.IsDelimiter(kind))
                    numberFormat = RecordTableEnumerator.b("", 11);
                text = TextFormatter.azyd(axis.opx().__n02d20bbd7e394ad5999a4ceb(), (object)value, numberFormat, sourceLinked);
            }

            Size size = TextMeasurer.mkb(axis.opx().__n5feceb66ffc86f38d952786c(), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), new SizeF((float)axis.opx().agbc().afxv.Width, (float)axis.opx().agbc().afxv.Height), TextAlignment.Center, TextAlignment.Center);

            if (index == 0)
                startOffset = horizontal ? size.Width / 2 : size.Height / 2;
            if (index == axis.opc.Count - 1)
                endOffset = horizontal ? size.Width / 2 : size.Height / 2;
        }

        // When this flag is set, the two offsets are swapped so that opa and opb belong to the
        // opposite ends.
        if (axis.__n2c624232cdd221771294dfbb())
        {
            int swap = startOffset;
            startOffset = endOffset;
            endOffset = swap;
        }
        axis.opa = startOffset;
        axis.opb = endOffset;
    }

    internal static DateTime ToDateTime(double serial, bool use1904DateSystem)
    {
        return MathUtil.awzr(serial, use1904DateSystem);
    }

    internal static int ToSerialNumber(DateTime date, bool use1904DateSystem)
    {
        // The int cast drops any fractional part of the serial.
        return (int)MathUtil.awzr(date, use1904DateSystem);
    }

    internal static string FormatCellValue(ValueAxis axis, object value)
    {
        DateTime date = default(DateTime);
        string format = axis.__ne7f6c011776e8db7cd330b54().__nd4735e3a265e16eee03f5971();
        bool sourceLinked = axis.__ne7f6c011776e8db7cd330b54().__ne7f6c011776e8db7cd330b54();
        string result = "";

        bool dateCapable = axis.opy() == CellKind4.Category || axis.opy() == CellKind4.Date;
        // Only category or date axes on a time scale are formatted as dates; every other axis
        // formats the raw value.
        if (!dateCapable || axis.__n4e07408562bedb8b60ce05c1() != Orientation3.TimeScale)
        {
            result = TextFormatter.azyd(axis.opx().__n02d20bbd7e394ad5999a4ceb(), value, format, sourceLinked);
            return result;
        }

        // The value's string form must parse as an int; otherwise int.Parse throws
        // FormatException.
        date = ToDateTime((double)int.Parse(value.ToString()), axis.opx().__n7a61b53701befdae0eeeffae());

        bool validFormat = format != "";
        if (validFormat)
        {
            try
            {
                // Formats a sample date only to test the pattern; a pattern that throws is
                // replaced by the fallback below.
                date.ToString(format);
            }
            catch
            {
                validFormat = false;
            }
        }
        if (!validFormat)
        {
            // The fallback pattern is chosen by the axis base unit.
            if (axis.__n86e50149658661312a9e0b35() == AxisScale.Days)
                format = RecordTableEnumerator.b("", 4);
            else if (axis.__n86e50149658661312a9e0b35() == AxisScale.Months)
                format = RecordTableEnumerator.b("", 4);
            else
                format = RecordTableEnumerator.b("", 4);
        }

        result = FormatHelper.advx(axis.opx().__n02d20bbd7e394ad5999a4ceb(), (object)date, format);
        return result;
    }

    internal static int CalculateDateDifference(AxisScale unit, int laterSerial, int earlierSerial, bool use1904DateSystem)
    {
        DateTime later = ToDateTime((double)laterSerial, use1904DateSystem);
        DateTime earlier = ToDateTime((double)earlierSerial, use1904DateSystem);
        int difference;
        // Days subtract serials directly. Months count calendar month changes and ignore the day,
        // so Jan 31 to Feb 1 gives 1, and years compare only the year numbers.
        if (unit == AxisScale.Days)
            difference = laterSerial - earlierSerial;
        else if (unit == AxisScale.Months)
            difference = (later.Year - earlier.Year) * 12 + later.Month - earlier.Month;
        else
            difference = later.Year - earlier.Year;
        return difference;
    }

    internal static int CalculateDateSpan(AxisScale unit, int laterSerial, int earlierSerial, bool use1904DateSystem)
    {
        DateTime later = ToDateTime((double)laterSerial, use1904DateSystem);
        DateTime earlier = ToDateTime((double)earlierSerial, use1904DateSystem);
        int span;
        if (unit == AxisScale.Days)
        {
            span = laterSerial - earlierSerial;
        }
        else if (unit == AxisScale.Months)
        {
            span = (later.Year - earlier.Year) * 12 + later.Month - earlier.Month;
            // Rounds a partial month up; Jan 15 to Mar 20 gives 2 + 1 = 3, while Jan 15 to Mar 10
            // stays 2.
            if (later.Day - earlier.Day > 0)
                span++;
        }
        else
        {
            span = later.Year - earlier.Year;
            // The day is compared only when the later month is not greater; for example, May 10,
            // 2020 to Mar 20, 2022 gives 2 + 1 = 3.
            if (later.Month - earlier.Month > 0)
                span++;
            else if (later.Day - earlier.Day > 0)
                span++;
        }
        return span;
    }

    internal static int AddDateUnits(AxisScale baseUnit, AxisScale unit, int amount, int serial, bool use1904DateSystem)
    {
        DateTime start = ToDateTime((double)serial, use1904DateSystem);
        DateTime result;
        // Under a Months base unit, any unit other than Months is added as years, and a Years base
        // unit always adds years. AddMonths keeps the day within range, so Jan 31 plus one month
        // gives the last day of February.
        if (baseUnit == AxisScale.Days)
        {
            if (unit == AxisScale.Days)
                result = start.AddDays((double)amount);
            else if (unit == AxisScale.Months)
                result = start.AddMonths(amount);
            else
                result = start.AddYears(amount);
        }
        else if (baseUnit == AxisScale.Months)
        {
            if (unit == AxisScale.Months)
                result = start.AddMonths(amount);
            else
                result = start.AddYears(amount);
        }
        else
        {
            result = start.AddYears(amount);
        }
        return ToSerialNumber(result, use1904DateSystem);
    }

    /// <summary>
    /// Returns the serial unchanged for Days, the first day of the month for Months, and January 1
    /// for any other unit.
    /// </summary>
    internal static int GetPeriodStart(AxisScale unit, int serial, bool use1904DateSystem)
    {
        if (unit == AxisScale.Days)
            return serial;
        if (unit == AxisScale.Months)
        {
            DateTime date = ToDateTime((double)serial, use1904DateSystem);
            DateTime monthStart = new DateTime(date.Year, date.Month, 1);
            return ToSerialNumber(monthStart, use1904DateSystem);
        }
        DateTime day = ToDateTime((double)serial, use1904DateSystem);
        DateTime yearStart = new DateTime(day.Year, 1, 1);
        return ToSerialNumber(yearStart, use1904DateSystem);
    }

    internal static int CountLeafNodes(LabelItem2 node)
    {
        int count = 0;
        // A node with a null or empty child collection counts as one leaf, and the count of a
        // parent is the sum over its children.
        if (node.__nef2d127de37b942baad06145() == null)
            return 1;
        if (node.__nef2d127de37b942baad06145().Count == 0)
            return 1;
        for (int index = 0; index < node.__nef2d127de37b942baad06145().Count; index++)
        {
            LabelItem2 child = (LabelItem2)node.__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(index);
            count += CountLeafNodes(child);
        }
        return count;
    }

    private static int CountLeftmostDepth(LabelItem2 node)
    {
        int depth = 0;
        // Follows the first child at each level and counts levels until a node has a null child
        // collection, so such a node alone gives 0.
        while (node.__nef2d127de37b942baad06145() != null)
        {
            depth++;
            node = (LabelItem2)node.__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(0);
        }
        return depth;
    }
}
