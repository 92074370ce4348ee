/*
 * Decides whether a chart axis's category values should be handled as dates and, for such an axis,
 * turns every data point's category into an integer serial and rebuilds the axis tick list.
 * CanSkipEntry and IsDateSeries choose one pair of lists from the series according to node.oqa(),
 * reject the axis when the array list exists, and test the CellValue3 entries through
 * ListContainsValue and ContainsDelimiter. WriteRangeValues converts entries with ToIntValue, or
 * falls back to positions 1..limit when one can't be converted. It then updates node settings from
 * the sorted serials, calls ComputeLayout, and fills node.ope with ticks.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class AxisScaleCalculator {
    /// <summary>
    /// With an explicit orientation the answer is simply whether it is Date. With Automatic, the
    /// first entry must pass its flag and ContainsDelimiter, and every later entry that isn't
    /// skipped must hold a Boolean, Int32, Double or DateTime. When every later entry is skipped,
    /// or there is only one entry, noValues stays true and the result is false.
    /// </summary>
    private static bool CanSkipEntry(LayoutNode node) {
        if (node.__n4e07408562bedb8b60ce05c1() != Orientation3.Automatic) {
            return node.__n4e07408562bedb8b60ce05c1() == Orientation3.Date;
        }
        ChartSeries series = node.opz();
        ArrayList list;
        ArrayList[] array;
        // A nonzero oqa() selects the aqqp/aqqq pair and zero selects aqqn/aqqr; IsDateSeries and
        // WriteRangeValues make the same choice, so they read the same entries.
        if (node.oqa() != 0) {
            list = series.agbe().aqqp();
            array = series.agbe().aqqq();
        } else {
            list = series.agbe().aqqn();
            array = series.agbe().aqqr();
        }
        // Any non-null array makes the axis ineligible, whatever the entries hold.
        if (array != null) {
            return false;
        }
        if (list.Count <= 0) {
            return false;
        }
        CellValue3 first = (CellValue3)list[0];
        if (!first.__n4e07408562bedb8b60ce05c1()) {
            return false;
        }
        if (!ContainsDelimiter(first.__nd4735e3a265e16eee03f5971())) {
            return false;
        }
        bool noValues = true;
        for (int i = 1; i < list.Count; i++) {
            CellValue3 item = (CellValue3)list[i];
            if (item.__n4b227777d4dd1fc61c6f884f()) {
                continue;
            }
            noValues = false;
            // Null or empty values end the check before the type switch, which also keeps GetType
            // from being called on null.
            bool empty = item.__n5feceb66ffc86f38d952786c() == null || item.__n5feceb66ffc86f38d952786c().Equals("");
            if (empty) {
                return false;
            }
            switch (Type.GetTypeCode(item.__n5feceb66ffc86f38d952786c().GetType())) {
            case TypeCode.Boolean:
            case TypeCode.Int32:
            case TypeCode.Double:
            case TypeCode.DateTime:
                break;
            default:
                return false;
            }
        }
        return !noValues;
    }

    /// <summary>
    /// Null gives false; otherwise the lowercased text is tested against fixed substrings in order,
    /// where an early match returns true, a later one is required, and two others reject it.
    /// </summary>
    private static bool ContainsDelimiter(string text) {
        if (text == null)
            return false;
        text = text.ToLower();
        if (text.IndexOf(RecordTableEnumerator.b("鸱", 4)) != -1)
            return true;
        if (text.IndexOf(RecordTableEnumerator.b("鸱", 4)) != -1)
            return true;
        if (text.IndexOf(RecordTableEnumerator.b("鬚嘨籴緰髜㵮䥰睲", 4)) == -1)
            return false;
        if (text.IndexOf(RecordTableEnumerator.b("鬚嘨籴緰髜㵮䵰癲", 4)) != -1)
            return false;
        if (text.IndexOf(RecordTableEnumerator.b("鸢", 4)) != -1)
            return false;
        return true;
    }

    /// <summary>
    /// Category axes are never date series; an explicit non-Automatic orientation also counts an
    /// empty list as a date series, while Automatic relies only on ListContainsValue.
    /// </summary>
    private static bool IsDateSeries(LayoutNode node) {
        if (node.__n4e07408562bedb8b60ce05c1() == Orientation3.Category)
            return false;
        ChartSeries series = node.opz();
        ArrayList list;
        ArrayList[] array;
        if (node.oqa() != 0) {
            list = series.agbe().aqqp();
            array = series.agbe().aqqq();
        } else {
            list = series.agbe().aqqn();
            array = series.agbe().aqqr();
        }
        if (array != null)
            return false;
        bool flag = ListContainsValue(list, node.__n4e07408562bedb8b60ce05c1());
        if (node.__n4e07408562bedb8b60ce05c1() != Orientation3.Automatic) {
            if (flag)
                return true;
            return list.Count <= 0;
        }
        return flag;
    }

    /// <summary>
    /// Unlike CanSkipEntry this loop starts at index 0, so the first entry's value is type-checked
    /// too, and the header test on the first entry is waived when kind is Date.
    /// </summary>
    private static bool ListContainsValue(ArrayList values, Orientation3 kind) {
        if (values.Count <= 0) {
            return false;
        }
        CellValue3 first = (CellValue3)values[0];
        if (!first.__n4e07408562bedb8b60ce05c1() || !ContainsDelimiter(first.__nd4735e3a265e16eee03f5971())) {
            if (kind != Orientation3.Date) {
                return false;
            }
        }
        bool flag = true;
        for (int i = 0; i < values.Count; i++) {
            CellValue3 item = (CellValue3)values[i];
            if (item.__n4b227777d4dd1fc61c6f884f()) {
                continue;
            }
            // Entries whose value text equals this fixed string are ignored like flagged entries;
            // if all entries are ignored the result stays true.
            if (item.__n5feceb66ffc86f38d952786c() != null && item.__n5feceb66ffc86f38d952786c().ToString().Equals(RecordTableEnumerator.b("鬸味ᵫ㵭盳䵵", 5))) {
                continue;
            }
            bool empty = item.__n5feceb66ffc86f38d952786c() == null || item.__n5feceb66ffc86f38d952786c().Equals("");
            if (empty) {
                flag = false;
                break;
            }
            bool numeric = false;
            switch (Type.GetTypeCode(item.__n5feceb66ffc86f38d952786c().GetType())) {
            case TypeCode.Boolean:
            case TypeCode.Int32:
            case TypeCode.Double:
            case TypeCode.DateTime:
                numeric = true;
                break;
            }
            if (!numeric) {
                flag = false;
                break;
            }
        }
        return flag;
    }

    /// <summary>
    /// True only for the six error kinds listed; every other kind, including ordinary values, gives
    /// false.
    /// </summary>
    private static bool IsErrorKind(CellKind4 kind) {
        switch (kind) {
        case CellKind4.ErrorNull:
        case CellKind4.ErrorDivisionByZero:
        case CellKind4.ErrorValue:
        case CellKind4.ErrorReference:
        case CellKind4.ErrorName:
        case CellKind4.ErrorNumber:
            return true;
        default:
            return false;
        }
    }

    private static void WriteRangeValues(RenderContext context, LayoutNode node, Rectangle bounds, CellKind4 kind, ItemList items, bool flag) {
        ChartSeries series = node.opz();
        ArrayList ticks = node.ope;
        ArrayList values = new ArrayList();
        if (node.oqa() != 0) {
            values = series.agbe().aqqp();
        } else {
            values = series.agbe().aqqn();
        }
        // limit is the largest child count among the items, and the value list is cut down to that
        // many entries so each value lines up with a point index.
        int limit = LargestChildCount((IList)items.aqqv());
        bool useIndices = false;
        if (values.Count == 0) {
            useIndices = true;
        }
        ArrayList serials = new ArrayList();
        if (values.Count > 0) {
            if (limit < values.Count) {
                values.RemoveRange(limit, values.Count - limit);
            }
            ArrayList copy = (ArrayList)values.Clone();
            for (int i = 0; i < copy.Count; i++) {
                CellValue3 value = (CellValue3)copy[i];
                int serial = ToIntValue(value.__n5feceb66ffc86f38d952786c(), node.opz().__n7a61b53701befdae0eeeffae());
                // ToIntValue returns -10000 for null, so a negative serial means no usable number;
                // flagged entries are simply skipped, but any other failure drops all serials and
                // switches to positions. Example: values 45000 and "abc" give 45000, then a
                // negative result, so both lists are cleared.
                if (serial >= 0) {
                    serials.Add(serial);
                    continue;
                }
                if (value.__n4b227777d4dd1fc61c6f884f()) {
                    continue;
                }
                useIndices = true;
                serials.Clear();
                values.Clear();
                break;
            }
        }
        if (useIndices) {
            string format = "";
            if (node.__n86e50149658661312a9e0b35() == DateUnit.Days) {
                format = RecordTableEnumerator.b("Ṫ汮湰瑲潩", 15);
            } else if (node.__n86e50149658661312a9e0b35() == DateUnit.Months) {
                format = RecordTableEnumerator.b("Ṫ汮湰瑲潩", 15);
            } else {
                format = RecordTableEnumerator.b("Ṫ汮湰瑲潩", 15);
            }
            // Positions run 1..limit, so with limit 3 the serials become 1, 2, 3.
            for (int index = 1; index <= limit; index++) {
                CellValue3 placeholder = new CellValue3(null, index);
                placeholder.__n6b86b273ff34fce19d6b804e(false);
                placeholder.__n5feceb66ffc86f38d952786c(format);
                values.Add(placeholder);
                serials.Add(index);
            }
        }
        for (int i = 0; i < items.Count; i++) {
            CellItem item = items.aqqq(i);
            // Point j takes the serial of value j; items with fewer points leave null gaps that
            // are skipped.
            for (int j = 0; j < values.Count; j++) {
                DataPoint2 point = item.mnd().oni(j);
                if (point == null) {
                    continue;
                }
                CellValue3 value = (CellValue3)values[j];
                int serial = ToIntValue(value.__n5feceb66ffc86f38d952786c(), node.opz().__n7a61b53701befdae0eeeffae());
                point.__nd4735e3a265e16eee03f5971((double)serial);
            }
        }
        // A sorted copy gives the smallest serial at index 0 and the largest at the end, whatever
        // order the cells were in.
        ArrayList sorted = new ArrayList();
        sorted.AddRange(serials);
        sorted.Sort();
        if (node.__n59e19706d51d39f66711c265()) {
            node.opu((double)LabelRenderer.TruncateDateUnit(node.__n86e50149658661312a9e0b35(), (int)sorted[sorted.Count - 1], series.__n7a61b53701befdae0eeeffae()));
        }
        if (node.__n670671cd97404156226e5079()) {
            node.__n4e07408562bedb8b60ce05c1((double)LabelRenderer.TruncateDateUnit(node.__n86e50149658661312a9e0b35(), (int)sorted[0], series.__n7a61b53701befdae0eeeffae()));
        }
        // The base unit is derived from the unsorted serials, so GetDatePeriod compares neighbours
        // in cell order.
        if (node.__n2fca346db656187102ce806a()) {
            DateUnit unit = GetDatePeriod(sorted, series.__n7a61b53701befdae0eeeffae());
            node.__n6b86b273ff34fce19d6b804e(unit);
        }
        ComputeLayout(context, node, bounds, kind, flag, useIndices);
        int start = (int)node.__nf5ca38f748a1d6eaf726b8a4();
        int end = (int)node.__nb17ef6d19c7a5b1ee83b907c();
        int current = start;
        // Ticks start at the layout's start value and advance by AddDateInterval until they pass
        // end, so end is included when a step lands on it exactly.
        ticks.Clear();
        ticks.Add(start);
        current = LabelRenderer.AddDateInterval(node.__n86e50149658661312a9e0b35(), node.__ne629fa6598d732768f7c726b(), (int)node.__n8527a891e224136950ff32ca(), current, series.__n7a61b53701befdae0eeeffae());
        while (end - current >= 0) {
            ticks.Add(current);
            current = LabelRenderer.AddDateInterval(node.__n86e50149658661312a9e0b35(), node.__ne629fa6598d732768f7c726b(), (int)node.__n8527a891e224136950ff32ca(), current, series.__n7a61b53701befdae0eeeffae());
        }
    }

    /// <summary>
    /// Starts at Years and narrows as it goes: any neighbouring pair less than 28 days apart forces
    /// Days, which later pairs can't undo, and a pair less than a year apart gives Months. Example:
    /// serials 45000 and 45031 are 31 days apart, past 28 but inside a year, so the result is
    /// Months.
    /// </summary>
    private static DateUnit GetDatePeriod(IList serials, bool date1904) {
        DateUnit result = DateUnit.Years;
        int days = 28;
        for (int i = 0; i < serials.Count - 1; i++) {
            DateTime dateTime = LabelRenderer.ConvertSerialToDate((double)(int)serials[i], date1904);
            DateTime next = LabelRenderer.ConvertSerialToDate((double)(int)serials[i + 1], date1904);
            if (dateTime.AddDays(days) > next) {
                result = DateUnit.Days;
            } else if (dateTime.AddYears(1) > next && result == DateUnit.Years) {
                result = DateUnit.Months;
            }
        }
        return result;
    }

    /// <summary>
    /// -10000 marks a failed conversion; WriteRangeValues treats any negative result that way.
    /// </summary>
    internal static int ToIntValue(object value, bool date1904) {
        int num = -10000;
        if (value == null) {
            return num;
        }
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        switch (typeCode) {
        case TypeCode.Boolean:
        case TypeCode.Double:
        case TypeCode.Int32:
            // Convert.ToInt32 maps true to 1 and rounds doubles to the nearest integer, with ties
            // going to the even one, so 2.5 gives 2 and 3.5 gives 4.
            return Convert.ToInt32(value);
        case TypeCode.DateTime:
        {
            DateTime time = Convert.ToDateTime(value);
            return LabelRenderer.ConvertDateToSerial(time, date1904);
        }
        case TypeCode.Decimal:
        case TypeCode.String:
            // Decimals, strings and every other type go to MathHelper3.awzz, with -10000 passed as
            // the fallback.
            return MathHelper3.awzz(value, num);
        default:
            return MathHelper3.awzz(value, num);
        }
    }
}
