/*
 * Converts between spreadsheet date serial numbers and DateTime values under either the 1900 or
 * 1904 date system, and checks whether a format code belongs to a small fixed set. The conversions
 * share no state, while the format check fills a table in LookupTables on first use and reuses it
 * afterwards.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ExcelDateHelper {
    public static DateTime SerialToDateTime(double serial, bool date1904) {
        // Serials above this bound clamp to DateTime.MaxValue instead of reaching FromOADate.
        if (serial > 2958465.99) {
            return DateTime.MaxValue;
        }
        if (date1904) {
            serial += 1462.0;
        }
        // Serials below 60 are raised by one, so serial 1 reaches FromOADate as 2.0.
        if (serial < 60.0) {
            serial++;
        }
        return DateTime.FromOADate(serial);
    }

    public static double DateTimeToSerial(DateTime date, bool date1904) {
        if (date1904) {
            TimeSpan span1904 = date - AngleUnits.mjq;
            double serial = span1904.TotalDays;
            // A date earlier than the 1904 reference returns -1 to signal failure.
            if (serial < 0.0) {
                return -1.0;
            }
            return serial;
        }
        TimeSpan span = DateTime.MaxValue - date;
        if (span.TotalDays < 0.0) {
            return -1.0;
        }
        // The sign of the span from mjp decides whether days are counted from mjr or from mjs.
        span = date - AngleUnits.mjp;
        if (span.TotalDays > 0.0) {
            span = date - AngleUnits.mjr;
        } else {
            span = date - AngleUnits.mjs;
        }
        if (span.TotalDays < 0.0) {
            return -1.0;
        }
        double days = span.TotalDays;
        // March 1, 1900 gets one extra day added to its count.
        if (date.Year == 1900 && date.Month == 3 && date.Day == 1) {
            days++;
        }
        return days;
    }

    internal static bool IsBuiltInFormatCode(string code) {
        int stringKey = 3;
        if (code == null) {
            return false;
        }
        if (code.Length == 0) {
            return false;
        }
        if (code[0] != '#') {
            return false;
        }
        // The table is built once and kept in LookupTables.bcnm for later calls.
        if (LookupTables.bcnm == null) {
            Dictionary<string, int> table = new Dictionary<string, int>(7);
            table.Add(RecordTableEnumerator.b("", stringKey), 0);
            table.Add(RecordTableEnumerator.b("", stringKey), 1);
            table.Add(RecordTableEnumerator.b("", stringKey), 2);
            table.Add(RecordTableEnumerator.b("", stringKey), 3);
            table.Add(RecordTableEnumerator.b("", stringKey), 4);
            table.Add(RecordTableEnumerator.b("", stringKey), 5);
            table.Add(RecordTableEnumerator.b("", stringKey), 6);
            LookupTables.bcnm = table;
        }
        int index;
        if (!LookupTables.bcnm.TryGetValue(code, out index)) {
            return false;
        }
        // Only indices 0 through 6 count as built-in.
        return index >= 0 && index <= 6;
    }
}
