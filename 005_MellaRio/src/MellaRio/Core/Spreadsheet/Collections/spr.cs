/*
 * Evaluates spreadsheet date and number functions: fractions of a year between two dates under
 * five day-count bases, week numbers, weekdays, parts of dates, shifting a date, counting working
 * days and rounding a number to a fixed-decimal string. Every method follows the same path: it
 * checks the argument count where it checks one, gets each argument's value from ឫ, converts it
 * through bbc, and returns the first bfg result unchanged before computing anything. Array
 * arguments to WeekNum and GetDatePart are mapped element by element into jagged object arrays.
 * All serial-to-date conversions go through bpo.ᜀ with the same mpo.ᜧ().mcx() setting.
 */
using System;
using System.Globalization;
using System.Text;

namespace MellaRio.Core.Spreadsheet.Collections
{
    internal partial class spr
    {
        /// <summary>
        /// Takes two or three arguments; the result is never negative because each basis either
        /// swaps the dates or uses an absolute difference, so start and end may come in either
        /// order.
        /// </summary>
        private object YearFrac(wt function, abs cell)
        {
            int key = 9;
            // A wrong argument count throws an xl exception instead of returning an error value.
            if (function.ᜃ() == null || function.ᜃ().Count < 2 || function.ᜃ().Count > 3)
                throw new xl(bse.ᜅ, RecordTableEnumerator.b("", key) + cell.kch().ous().ᜮ() + RecordTableEnumerator.b("", key) + cell.ᝀ());

            // A start value that does not convert to a double goes back to the caller as it is,
            // and Math.Floor then drops any time of day, so 45000.75 becomes 45000.
            object startValue = bbc.ᜀ(ឫ((wt)function.ᜃ()[0], cell), mpo.ᜧ().mcx(), mpo.ᜧ().ᜤ());
            if (!(startValue is double))
                return startValue;
            double start = Math.Floor((double)startValue);

            object endValue = bbc.ᜀ(ឫ((wt)function.ᜃ()[1], cell), mpo.ᜧ().mcx(), mpo.ᜧ().ᜤ());
            if (!(endValue is double))
                return endValue;
            double end = Math.Floor((double)endValue);

            int basis = 0;
            if (function.ᜃ().Count == 3)
            {
                // The basis is optional and defaults to 0; it is converted with a different bbc.ᜁ
                // overload than the two dates.
                object basisValue = bbc.ᜁ(ឫ((wt)function.ᜃ()[2], cell), mpo.ᜧ().mcx());
                if (!(basisValue is double))
                    return basisValue;
                basis = (int)hr.ᜃ(basisValue);
            }

            switch (basis)
            {
                // Bases 0 and 4 pass the earlier date first to cv.ᜀ, differing only in its boolean
                // flag, and divide the count it returns by 360; equal dates give 0.
                case 0:
                    if (start < end)
                        return cv.ᜀ(start, end, false, mpo.ᜧ().mcx()) / 360d;
                    if (start > end)
                        return cv.ᜀ(end, start, false, mpo.ᜧ().mcx()) / 360d;
                    return 0d;
                case 1:
                    if (start < end)
                        return (end - start) / cv.ᜀ(start, end, mpo.ᜧ().mcx());
                    if (start > end)
                        return (start - end) / cv.ᜀ(end, start, mpo.ᜧ().mcx());
                    return 0d;
                case 2:
                    // Basis 2 divides the real day difference by 360, so dates 180 days apart give
                    // 0.5.
                    return Math.Abs(start - end) / 360d;
                case 3:
                    // Basis 3 divides by 365, so start 100 and end 465 give exactly 1.
                    return Math.Abs(start - end) / 365d;
                case 4:
                    if (start < end)
                        return cv.ᜀ(start, end, true, mpo.ᜧ().mcx()) / 360d;
                    if (start > end)
                        return cv.ᜀ(end, start, true, mpo.ᜧ().mcx()) / 360d;
                    return 0d;
                default:
                    // Any other basis, such as -1 or 5, returns bfg.ᜅ instead of throwing.
                    return bfg.ᜅ;
            }
        }

        /// <summary>
        /// Takes one or two arguments; the return type defaults to 1 and is read before the date,
        /// so an error in it is returned before the date is looked at.
        /// </summary>
        private object WeekNum(wt function, abs cell)
        {
            int key = 18;
            if (function.ᜃ() == null || function.ᜃ().Count < 1 || function.ᜃ().Count > 2)
                throw new xl(bse.ᜅ, RecordTableEnumerator.b("", key) + cell.kch().ous().ᜮ() + RecordTableEnumerator.b("", key) + cell.ᝀ());

            int returnType = 1;
            if (function.ᜃ().Count > 1)
            {
                object typeValue = ឫ((wt)function.ᜃ()[1], cell);
                typeValue = bbc.ᜁ(mpo, typeValue, true);
                if (typeValue is bfg)
                    return typeValue;
                returnType = (int)hr.ᜃ(typeValue);
            }

            object value = ឫ((wt)function.ᜃ()[0], cell);
            if (value is Array)
            {
                // For an array argument the result has one row per input row, and every row is
                // sized to the width of the first row.
                Array rows = (Array)value;
                object[][] result = new object[rows.Length][];
                Array row = (Array)rows.GetValue(0);
                int width = row.Length;
                for (int r = 0; r < rows.Length; r++)
                {
                    // The row is allocated before the null test, so a null input row comes back as
                    // a row of nulls.
                    result[r] = new object[width];
                    row = (Array)rows.GetValue(r);
                    if (row == null)
                        continue;
                    for (int c = 0; c < row.Length; c++)
                    {
                        object item = bbc.ᜁ(mpo, row.GetValue(c), true);
                        // The first element that fails conversion ends the whole call, and its bfg
                        // is returned instead of a partial array.
                        if (item is bfg)
                            return item;
                        DateTime date = bpo.ᜀ((double)item, mpo.ᜧ().mcx());
                        result[r][c] = bjf.ᜀ(returnType, date);
                    }
                }
                return result;
            }

            value = bbc.ᜁ(mpo, value, true);
            if (value is bfg)
                return value;
            double serial = (double)value;
            // In the scalar path, serials below 60 are reduced by one before conversion, so 59
            // becomes 58 while 60 and above pass unchanged.
            if (serial < 60d)
                serial--;
            DateTime day = bpo.ᜀ(serial, mpo.ᜧ().mcx());
            return bjf.ᜀ(returnType, day);
        }

        /// <summary>
        /// Returns either a DateTime or a bfg as object, so callers must test for bfg before
        /// casting; an empty argument becomes the date for serial 0.
        /// </summary>
        private object GetDateArgument(wt argument, abs cell)
        {
            object value = ឫ(argument, cell);
            if (value == null)
                return bpo.ᜀ(0d, mpo.ᜧ().mcx());
            if (value is bfg)
                return value;
            value = bbc.ᜁ(mpo, value, false);
            if (value is bfg)
                return value;
            return bpo.ᜀ((double)value, mpo.ᜧ().mcx());
        }

        /// <summary>
        /// An empty argument counts as 0; otherwise the result of bbc.ᜁ, which may be a bfg, is
        /// returned for callers to check.
        /// </summary>
        private object GetNumberArgument(wt argument, abs cell)
        {
            object value = ឫ(argument, cell);
            if (value == null)
                return 0d;
            if (value is bfg)
                return value;
            return bbc.ᜁ(mpo, value, false);
        }

        /// <summary>
        /// Does not check the argument count and reads arguments 0 and 1 directly; the start date
        /// is evaluated before the name is tested, and a null name gives null.
        /// </summary>
        private object ShiftDate(wt function, abs cell, string functionName)
        {
            int key = 0;
            object startValue = GetDateArgument((wt)function.ᜃ()[0], cell);
            if (startValue is bfg)
                return startValue;
            DateTime start = (DateTime)startValue;

            if (functionName == null)
                return null;

            if (functionName == RecordTableEnumerator.b("", key))
            {
                object months = GetNumberArgument((wt)function.ᜃ()[1], cell);
                if (months is bfg)
                    return months;
                // DateTime.AddMonths keeps the day inside the target month, so January 31 plus one
                // month lands on the last day of February.
                return start.AddMonths((int)hr.ᜃ(months));
            }

            if (functionName == RecordTableEnumerator.b("", key))
            {
                object days = GetNumberArgument((wt)function.ᜃ()[1], cell);
                if (days is bfg)
                    return days;
                int dayCount = (int)hr.ᜃ(days);
                DateTime[] holidays = null;
                if (function.ᜃ().Count >= 3)
                {
                    // The optional third argument is converted with the cell as context, and any
                    // result that is not a bfg is cast to DateTime[], so the conversion must
                    // produce that type or the cast throws.
                    object holidayValue = ឫ((wt)function.ᜃ()[2], cell);
                    holidayValue = bbc.ᜀ(holidayValue, cell, mpo.ᜧ().mcx());
                    if (holidayValue is bfg)
                        return holidayValue;
                    holidays = (DateTime[])holidayValue;
                }
                return bjf.ᜀ(start, dayCount, holidays);
            }

            // A name that matches neither branch gives null rather than an error value.
            return null;
        }

        /// <summary>
        /// Both dates are evaluated before the name is tested, and the name comes from function.ᜀ()
        /// rather than a parameter; a name that does not match gives null.
        /// </summary>
        private object NetWorkDays(wt function, abs cell)
        {
            int key = 10;
            object startValue = GetDateArgument((wt)function.ᜃ()[0], cell);
            if (startValue is bfg)
                return startValue;
            object endValue = GetDateArgument((wt)function.ᜃ()[1], cell);
            if (endValue is bfg)
                return endValue;
            DateTime start = (DateTime)startValue;
            DateTime end = (DateTime)endValue;

            string name = function.ᜀ();
            if (name == null || !(name == RecordTableEnumerator.b("", key)))
                return null;

            DateTime[] holidays = null;
            if (function.ᜃ().Count >= 3)
            {
                object holidayValue = ឫ((wt)function.ᜃ()[2], cell);
                holidayValue = bbc.ᜀ(holidayValue, cell, mpo.ᜧ().mcx());
                if (holidayValue is bfg)
                    return holidayValue;
                holidays = (DateTime[])holidayValue;
            }
            return bjf.ᜀ(start, end, holidays, mpo.ᜧ().mcx());
        }

        /// <summary>
        /// Takes one or two arguments; unlike WeekNum, the date is converted before the return
        /// type, so an error in the date takes precedence.
        /// </summary>
        private object WeekDay(wt function, abs cell)
        {
            int key = 1;
            if (function.ᜃ() == null || function.ᜃ().Count < 1 || function.ᜃ().Count > 2)
                throw new xl(bse.ᜅ, RecordTableEnumerator.b("", key) + cell.kch().ous().ᜮ() + RecordTableEnumerator.b("", key) + cell.ᝀ());

            object value = ឫ((wt)function.ᜃ()[0], cell);
            value = bbc.ᜁ(mpo, value, true);
            if (value is bfg)
                return value;
            DateTime date = bpo.ᜀ((double)value, mpo.ᜧ().mcx());

            int returnType = 1;
            if (function.ᜃ().Count > 1)
            {
                object typeValue = ឫ((wt)function.ᜃ()[1], cell);
                typeValue = bbc.ᜁ(mpo, typeValue, true);
                if (typeValue is bfg)
                    return typeValue;
                returnType = (int)hr.ᜃ(typeValue);
            }
            return bjf.ᜂ(date, returnType);
        }

        /// <summary>
        /// Takes exactly one argument; a scalar goes straight to bjf.ᜀ with the part selector and
        /// no conversion beforehand.
        /// </summary>
        private object GetDatePart(wt function, abs cell, int part)
        {
            int key = 4;
            if (function.ᜃ() == null || function.ᜃ().Count != 1)
                throw new xl(bse.ᜅ, RecordTableEnumerator.b("", key) + cell.kch().ous().ᜮ() + RecordTableEnumerator.b("", key) + cell.ᝀ());

            object value = ឫ((wt)function.ᜃ()[0], cell);
            if (!(value is Array))
                return bjf.ᜀ(part, value, mpo.ᜧ());

            Array rows = (Array)value;
            object first = rows.GetValue(0);
            object[][] result = new object[rows.Length][];
            // Width is 1 unless the first element is itself an array, which covers a single column
            // of scalar values.
            int width = 1;
            if (first is Array)
                width = ((Array)first).Length;

            for (int r = 0; r < rows.Length; r++)
            {
                result[r] = new object[width];
                object row = rows.GetValue(r);
                if (row == null)
                    continue;
                if (row is Array)
                {
                    Array items = (Array)row;
                    for (int c = 0; c < items.Length; c++)
                        result[r][c] = bjf.ᜀ(part, items.GetValue(c), mpo.ᜧ());
                }
                else
                {
                    result[r][0] = bjf.ᜀ(part, row, mpo.ᜧ());
                }
            }
            return result;
        }

        private object Fixed(wt function, abs cell)
        {
            int key = 3;
            // Takes one to three arguments; decimals default to 2 when the second is absent or
            // empty.
            if (function.ᜃ() == null || function.ᜃ().Count < 1 || function.ᜃ().Count > 3)
                throw new xl(bse.ᜅ, RecordTableEnumerator.b("", key) + cell.kch().ous().ᜮ() + RecordTableEnumerator.b("", key) + cell.ᝀ());

            object number = ឫ((wt)function.ᜃ()[0], cell);
            number = bbc.ᜁ(number, mpo.ᜧ().mcx());
            if (number is bfg)
                return number;

            object decimalsValue;
            if (function.ᜃ().Count > 1)
            {
                decimalsValue = ឫ((wt)function.ᜃ()[1], cell);
                if (decimalsValue == null)
                {
                    decimalsValue = 2d;
                }
                else
                {
                    decimalsValue = bbc.ᜁ(decimalsValue, mpo.ᜧ().mcx());
                    if (decimalsValue is bfg)
                        return decimalsValue;
                }
            }
            else
            {
                decimalsValue = 2d;
            }

            int decimals = (int)hr.ᜃ(decimalsValue);
            double deciamlNum = Math.Pow(10d, decimals);
            double oldV = (double)number;
            double v1;
            // Rounds half away from zero by adding or subtracting 0.5 before truncating, so 1.5
            // becomes 2 and -1.5 becomes -2 with zero decimals; negative decimals round to tens,
            // so 123 with -1 becomes 120.
            if (oldV > 0d)
                v1 = Math.Truncate(oldV * deciamlNum + 0.5) / deciamlNum;
            else
                v1 = Math.Truncate(oldV * deciamlNum - 0.5) / deciamlNum;

            bool noCommas = false;
            if (function.ᜃ().Count == 3)
            {
                object flag = ឫ((wt)function.ᜃ()[2], cell);
                // An empty third argument returns null, and a value that is not a bool leaves
                // grouping separators on.
                if (flag == null)
                    return null;
                if (flag is bool)
                    noCommas = (bool)flag;
            }

            if (noCommas)
            {
                // Builds "0" followed by one zero per decimal, so 2 decimals gives "0.00" and
                // 1234.5 formats as "1234.50" under the current culture.
                StringBuilder pattern = new StringBuilder("0");
                if (decimals > 0)
                {
                    pattern.Append(".");
                    for (int i = 0; i < decimals; i++)
                    {
                        pattern.Append("0");
                    }
                }
                return v1.ToString(pattern.ToString());
            }

            // The grouped pattern uses '#' for decimals, so "#,#.##" drops trailing zeros and
            // 1234.5 formats as "1,234.5".
            StringBuilder ss = new StringBuilder("#,#");
            if (decimals > 0)
            {
                ss.Append(".");
                for (int i = 0; i < decimals; i++)
                {
                    ss.Append("#");
                }
            }
            return v1.ToString(ss.ToString());
        }
    }
}
