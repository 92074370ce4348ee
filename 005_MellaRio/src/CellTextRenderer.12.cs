/*
 * Lays out and formats axis label text for a chart area. It decides how many lines category or
 * value labels may use, whether they wrap or auto-fit, and how large a group of labels is, and it
 * records the half-extents of the first and last tick labels. It also formats values, converting
 * date serials to DateTime through ToDateTimeFromSerial and back through ToSerialDay. Both pass
 * the same flag to MathHelper.adut, so the date helpers need a consistent flag from the caller.
 * LayoutCellContent stores its results in the context's aqml and aqmm fields and calls
 * FormatCellValue when the label style's linked-format check does not apply.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct CellTextRenderer
{
    /// <summary>
    /// Treats runs of null or empty items as spacing around the non-empty labels and returns the
    /// smallest line count found between two labels, or 1. For example, with items "", "", "A", "",
    /// "", "", "", "B", before is 2 and after is 4, so the gap is min(2, 4/2) = 2 and
    /// MathHelper.aduw receives 2+1+2 = 5.
    /// </summary>
    private static int GetMaxLineCount(CellContext2 context)
    {
        ChartArea area = context.aqni();
        ArrayList items;
        bool enabled;
        // Category nodes read a different item list and enabled flag from akbe than other nodes.
        // The omn or omo call comes before the flag is read, so keep that order.
        if (context.aqnj() != NodeKind2.Category)
        {
            items = area.akbe().omm();
            area.akbe().omn();
            enabled = area.akbe().omg;
        }
        else
        {
            items = area.akbe().omk();
            area.akbe().omo();
            enabled = area.akbe().omf;
        }
        // A disabled setting or a single item always gives one line.
        if (!enabled)
        {
            return 1;
        }
        if (items.Count == 1)
        {
            return 1;
        }
        int best = int.MaxValue;
        float before = 0f;
        float after = 0f;
        bool leading = true;
        for (int n = 0; n < items.Count; n++)
        {
            Item item = (Item)items[n];
            var text = item.__n5feceb66ffc86f38d952786c();
            if (text == null || text.Equals((object)""))
            {
                // Blanks before the first label add to before, and blanks after it add to after.
                if (leading)
                {
                    before++;
                }
                else
                {
                    after++;
                }
                continue;
            }
            if (leading)
            {
                // When a label sits at index 0 there is no leading spacing, so before is set to
                // 100 and the gap is then limited by after/2.
                if (n == 0)
                {
                    before = 100f;
                }
                if (!(before > 0f))
                {
                    return 1;
                }
                leading = false;
                continue;
            }
            // Both sides are set to the smaller value, before or after/2. After is not cleared, so
            // blanks after the next label add on top of this gap.
            float gap = before < after / 2f ? before : after / 2f;
            after = gap;
            before = after;
            int lines = MathHelper.aduw(before + 1f + after);
            // A span of one line or less ends the search at once, because no smaller result can
            // follow.
            if (lines <= 1)
            {
                return 1;
            }
            if (lines < best)
            {
                best = lines;
            }
        }
        // The value is still int.MaxValue when there is no second non-empty label, so no gap was
        // measured.
        if (best == int.MaxValue)
        {
            return 1;
        }
        return best;
    }

    /// <summary>
    /// The checks run in order: a value or series node wraps before the format kind is checked, and
    /// kinds 60 and 12 wrap before the flag and angle checks. Any non-zero label angle, which is
    /// the same value NeedsAutoFit compares with 90, turns wrapping off.
    /// </summary>
    internal static bool ShouldWrapText(CellContext2 context, CellFormat3 format)
    {
        if (!context.__n19581e27de7ced00ff1ce50b())
        {
            return false;
        }
        if (context.__n6f4b6612125fb3a0daecd279() == AxisKind2.None)
        {
            return false;
        }
        if (context.aqnj() == NodeKind2.Value || context.aqnj() == NodeKind2.Series)
        {
            return true;
        }
        CellKind4 kind = format.afwh();
        if (kind == CellKind4.Kind60 || kind == CellKind4.Kind12)
        {
            return true;
        }
        if (context.__n5feceb66ffc86f38d952786c())
        {
            return false;
        }
        if (context.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() != 0)
        {
            return false;
        }
        if (kind == CellKind4.Kind57 || kind == CellKind4.Kind59)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns true only for category or date nodes that do not wrap, have the flag set, are not
    /// kind 57 or 59, and have a tilted angle. For example, 45 gives true, while 0, 90 and -90 give
    /// false.
    /// </summary>
    internal static bool NeedsAutoFit(CellContext2 context, CellFormat3 format)
    {
        if (!context.__n19581e27de7ced00ff1ce50b())
        {
            return false;
        }
        if (context.__n6f4b6612125fb3a0daecd279() == AxisKind2.None)
        {
            return false;
        }
        if (ShouldWrapText(context, format))
        {
            return false;
        }
        if (context.aqnj() != NodeKind2.Category && context.aqnj() != NodeKind2.Date)
        {
            return false;
        }
        if (!context.__n5feceb66ffc86f38d952786c())
        {
            return false;
        }
        CellKind4 kind = format.afwh();
        if (kind == CellKind4.Kind57 || kind == CellKind4.Kind59)
        {
            return false;
        }
        if (Math.Abs(context.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145()) == 90)
        {
            return false;
        }
        return context.__ne7f6c011776e8db7cd330b54().__nef2d127de37b942baad06145() != 0;
    }

    internal static Size MeasureCellGroup(RenderContext context, IList items, int angle, LabelStyle style, SizeF maxSize)
    {
        ChartArea area = style.aanr().aqni();
        // Size is a struct, so adding 4 to the width changes only this local copy used for
        // measuring.
        maxSize.Width += 4f;
        int width = 0;
        int height = 0;
        // Width and height are maximized separately, so they may come from different items; an
        // empty list gives 0 by 0.
        for (int n = 0; n < items.Count; n++)
        {
            Item item = (Item)items[n];
            string text = TextFormatter3.xfy(area.__n3d914f9348c9cc0ff8a79716(), item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
            Size size = TextMeasurer2.afsm(context, text, angle, style.__n19581e27de7ced00ff1ce50b(), maxSize, Alignment4.Center, Alignment4.Center);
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
    /// Measures only the first and last entries of aqmn and stores half their size along the axis
    /// direction in aqml and aqmm. An empty aqmn leaves both at 0, and a single entry supplies both
    /// values.
    /// </summary>
    internal static void LayoutCellContent(RenderContext renderContext, CellContext2 context, CellFormat3 format, bool vertical)
    {
        if (context.__n6f4b6612125fb3a0daecd279() == AxisKind2.None)
        {
            return;
        }
        ChartArea area = context.aqni();
        DataPoint point = format.afvv().hhe(0);
        CellKind4 kind = format.afwh();
        LabelStyle style = context.__ne7f6c011776e8db7cd330b54();
        string numberFormat = point != null ? point.__n4523540f1504cd17100c4835() : null;
        bool linked = point != null && point.__n4ec9599fc203d176a301536c();
        bool useNumberFormat = false;
        if (style.__n4e07408562bedb8b60ce05c1() && point != null)
        {
            useNumberFormat = true;
        }
        int start = 0;
        int end = 0;
        for (int o = 0; o < context.aqmn.Count; o++)
        {
            bool last = o == context.aqmn.Count - 1;
            // Middle entries are skipped because only the two end labels affect the edge overhang.
            if (o != 0 && !last)
            {
                continue;
            }
            string text;
            // The entry is scaled by ten to an integer power. For example, 2.5 with a power of 3
            // becomes 2500.
            double value = (double)context.aqmn[o] * Math.Pow(10d, (double)(int)context.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e());
            if (!useNumberFormat)
            {
                text = FormatCellValue(context, (object)value);
            }
            else
            {
                // For kinds accepted by SeriesFactory.awyq, the point's own number format is
                // overridden before formatting.
                if (SeriesFactory.awyq(kind))
                {
                    numberFormat = RecordTableEnumerator.b("", 2);
                }
                text = TextFormatter3.xfy(area.__n3d914f9348c9cc0ff8a79716(), (object)value, numberFormat, linked);
            }
            // Each label is measured at the style's angle, centered, and bounded by the size of
            // akbf().hhr.
            Size size = TextMeasurer2.afsm(context.aqni().__n5feceb66ffc86f38d952786c(), text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), context.aqni().akbf().hhr.Size, Alignment4.Center, Alignment4.Center);
            if (o == 0)
            {
                // Vertical layouts use half the width and others use half the height, because that
                // is the part of the label that extends past the tick.
                start = vertical ? size.Width / 2 : size.Height / 2;
            }
            if (last)
            {
                end = vertical ? size.Width / 2 : size.Height / 2;
            }
        }
        // When this flag is set the ends swap, so aqml and aqmm follow the reversed direction.
        if (context.__n2c624232cdd221771294dfbb())
        {
            int swap = start;
            start = end;
            end = swap;
        }
        context.aqml = start;
        context.aqmm = end;
    }

    internal static DateTime ToDateTimeFromSerial(double serial, bool flag)
    {
        return MathHelper.adut(serial, flag);
    }

    /// <summary>
    /// The cast to int truncates any fractional part of the converted value.
    /// </summary>
    internal static int ToSerialDay(DateTime date, bool flag)
    {
        return (int)MathHelper.adut(date, flag);
    }

    internal static string FormatCellValue(CellContext2 context, object value)
    {
        string format = context.__ne7f6c011776e8db7cd330b54().__nd4735e3a265e16eee03f5971();
        bool linked = context.__ne7f6c011776e8db7cd330b54().__ne7f6c011776e8db7cd330b54();
        string result;
        bool dateAxis = context.aqnj() == NodeKind2.Category || context.aqnj() == NodeKind2.Date;
        // Dates are used only for category or date nodes whose orientation is Date; every other
        // case goes through the number formatter.
        if (dateAxis && context.__n4e07408562bedb8b60ce05c1() == Orientation3.Date)
        {
            // Convert.ToInt32 rounds the value to the nearest whole serial, using banker's
            // rounding at .5, before the date is built.
            DateTime date = ToDateTimeFromSerial((double)Convert.ToInt32(value), context.aqni().__n7a61b53701befdae0eeeffae());
            if (format != "")
            {
                try
                {
                    // The result is discarded; the call only checks that the format is valid,
                    // since an invalid pattern throws and leads to the fallback.
                    date.ToString(format);
                }
                catch
                {
                    // Whatever the date unit, the fallback pattern is yyyy.MM.dd.
                    if (context.__nd4735e3a265e16eee03f5971() == DateUnit.Day)
                    {
                        format = "yyyy.MM.dd";
                    }
                    else if (context.__nd4735e3a265e16eee03f5971() == DateUnit.Month)
                    {
                        format = "yyyy.MM.dd";
                    }
                    else
                    {
                        format = "yyyy.MM.dd";
                    }
                }
            }
            else if (context.__nd4735e3a265e16eee03f5971() == DateUnit.Day)
            {
                format = "yyyy.MM.dd";
            }
            else if (context.__nd4735e3a265e16eee03f5971() == DateUnit.Month)
            {
                format = "yyyy.MM.dd";
            }
            else
            {
                format = "yyyy.MM.dd";
            }
            result = TextFormatter.adwa(context.aqni().__n3d914f9348c9cc0ff8a79716(), (object)date, format);
        }
        else
        {
            result = TextFormatter3.xfy(context.aqni().__n3d914f9348c9cc0ff8a79716(), value, format, linked);
        }
        return result;
    }

    /// <summary>
    /// Day gives the raw serial difference. Month counts calendar months and ignores the day, so
    /// Jan 31 to Feb 1 gives 1. Year subtracts year numbers. An end before the start gives a
    /// negative result.
    /// </summary>
    internal static int GetDateDifference(DateUnit unit, int endSerial, int startSerial, bool flag)
    {
        DateTime endDate = ToDateTimeFromSerial((double)endSerial, flag);
        DateTime startDate = ToDateTimeFromSerial((double)startSerial, flag);
        if (unit == DateUnit.Day)
        {
            return endSerial - startSerial;
        }
        if (unit == DateUnit.Month)
        {
            return (endDate.Year - startDate.Year) * 12 + endDate.Month - startDate.Month;
        }
        return endDate.Year - startDate.Year;
    }

    internal static int CalculateDateSpan(DateUnit unit, int endSerial, int startSerial, bool flag)
    {
        DateTime endDate = ToDateTimeFromSerial((double)endSerial, flag);
        DateTime startDate = ToDateTimeFromSerial((double)startSerial, flag);
        int span;
        if (unit == DateUnit.Day)
        {
            span = endSerial - startSerial;
        }
        else if (unit == DateUnit.Month)
        {
            span = (endDate.Year - startDate.Year) * 12 + endDate.Month - startDate.Month;
            // A later day in the end month rounds the span up. For example, Jan 15 to Mar 20 gives
            // 2 + 1 = 3.
            if (endDate.Day - startDate.Day > 0)
            {
                span++;
            }
        }
        else
        {
            span = endDate.Year - startDate.Year;
            // The year span grows by one if the end month is later, or otherwise if the end day is
            // later, whatever the month difference is.
            if (endDate.Month - startDate.Month > 0)
            {
                span++;
            }
            else if (endDate.Day - startDate.Day > 0)
            {
                span++;
            }
        }
        return span;
    }

    /// <summary>
    /// The base unit limits the units that are honored. Under a Day base all three units apply,
    /// under a Month base any unit other than Month adds years, and any other base always adds
    /// years. AddMonths clamps to the month's last day, so Jan 31 plus one month gives the end of
    /// February.
    /// </summary>
    internal static int AddDateInterval(DateUnit baseUnit, DateUnit unit, int amount, int serial, bool flag)
    {
        DateTime startDate = ToDateTimeFromSerial((double)serial, flag);
        DateTime endDate;
        if (baseUnit == DateUnit.Day)
        {
            if (unit == DateUnit.Day)
            {
                endDate = startDate.AddDays((double)amount);
            }
            else if (unit == DateUnit.Month)
            {
                endDate = startDate.AddMonths(amount);
            }
            else
            {
                endDate = startDate.AddYears(amount);
            }
        }
        else if (baseUnit == DateUnit.Month)
        {
            if (unit == DateUnit.Month)
            {
                endDate = startDate.AddMonths(amount);
            }
            else
            {
                endDate = startDate.AddYears(amount);
            }
        }
        else
        {
            endDate = startDate.AddYears(amount);
        }
        return ToSerialDay(endDate, flag);
    }

    internal static int GetPeriodStart(DateUnit unit, int serial, bool flag)
    {
        // A Day unit returns the serial unchanged, with no date conversion.
        if (unit == DateUnit.Day)
        {
            return serial;
        }
        if (unit == DateUnit.Month)
        {
            DateTime date = ToDateTimeFromSerial((double)serial, flag);
            // Building a new DateTime drops the time of day and snaps to the first of the month.
            // The Year path below snaps to Jan 1 in the same way.
            DateTime monthStart = new DateTime(date.Year, date.Month, 1);
            return ToSerialDay(monthStart, flag);
        }
        DateTime beginDate = ToDateTimeFromSerial((double)serial, flag);
        DateTime yearStart = new DateTime(beginDate.Year, 1, 1);
        return ToSerialDay(yearStart, flag);
    }

    /// <summary>
    /// Counts leaves recursively, and a node whose child collection is null or empty counts as 1.
    /// For example, a root with two children, where the second has three leaf children, gives 1 + 3
    /// = 4. The recursion goes as deep as the tree.
    /// </summary>
    internal static int SumNestedCounts(IMeasurable node)
    {
        if (node.__nef2d127de37b942baad06145() == null)
        {
            return 1;
        }
        if (node.__nef2d127de37b942baad06145().Count == 0)
        {
            return 1;
        }
        int total = 0;
        for (int n = 0; n < node.__nef2d127de37b942baad06145().Count; n++)
        {
            total += SumNestedCounts(node.__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(n));
        }
        return total;
    }

    /// <summary>
    /// Follows only the first child at each level and stops when the child collection is null, not
    /// when it is empty.
    /// </summary>
    private static int CountNestedDepth(Item item)
    {
        int depth = 0;
        while (item.__nef2d127de37b942baad06145() != null)
        {
            depth++;
            item = (Item)(object)item.__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(0);
        }
        return depth;
    }
}
