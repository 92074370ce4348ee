/*
 * Implements spreadsheet worksheet functions for the formula evaluator. Each public method takes
 * the raw argument text, splits it with SplitTokens, resolves operands through EvaluateOperand (or
 * through ParseFormula and ExpandFormula for criteria) and returns its result as a string. Tokens
 * containing ':' are expanded with ExpandRangeCells so each cell is evaluated in turn. A wrong
 * argument count returns aidp[ResultIndex], and several methods return aidp[aiec] for unparsable
 * values, so errors come back as ordinary result strings. The date methods convert between
 * DateTime and serial numbers through DateToSerial and SerialToDate.
 */
using System;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator4 : IDisposable {

    /// <summary>
    /// Counts non-empty values. Range cells are evaluated one by one, while a plain non-empty token
    /// that does not start with a letter is counted without being evaluated.
    /// </summary>
    public string CountNumbers(string text) {
        string result;
        int i = 0;
        Replacement(ref text);
        String[] aText = SplitTokens( text );

        foreach( string function in aText ) {
            if( function.IndexOf( ':' ) > -1 ) {
                string[] aFunction = ExpandRangeCells( function );
                foreach( string cell in aFunction ) {
                    try {
                        result = EvaluateOperand( cell );
                    } catch( Exception e ) {
                        // When aift is set, a pending exception from GetPendingException is
                        // rethrown; otherwise the exception message becomes the whole function
                        // result and counting stops.
                        if( aift ) {
                            if( GetPendingException() != null ) {
                                throw GetPendingException();
                            }
                        }

                        return e.Message;
                    }
                    if( result.Length > 0 ) {
                        i++;
                    }
                }
            } else if( function.Equals( string.Empty ) && ShowErrors ) {
                i++;
            } else if( function.Length > 0 && char.IsLetter( function, 0 ) && ShowErrors ) {
                result = EvaluateOperand( function );
                if( result.Length > 0 ) {
                    i++;
                }
            } else if( function.Length > 0 ) {
                i++;
            }
        }
        return i.ToString();
    }

    /// <summary>
    /// Counts operands whose evaluated value is empty or equals aigl doubled; single tokens are
    /// evaluated here too, unlike in CountNumbers.
    /// </summary>
    public string CountMatching(string text) {
        string result;
        int count = 0;
        // The matched text is aigl written twice, for example "xx" if aigl were "x".
        string tempFalg = aigl + aigl;
        Replacement(ref text);
        String[] aText = SplitTokens(text);

        foreach (string function in aText) {
            if (function.IndexOf(':') > -1) {
                string[] aFunction = ExpandRangeCells(function);
                foreach (string cell in aFunction) {
                    try {
                        result = EvaluateOperand(cell);
                    }
                    catch (Exception e) { if (aift) { if (GetPendingException() != null) { throw GetPendingException(); } } return e.Message; }
                    if (result.Length == 0 || result == tempFalg)
                        count++;
                }
            } else {
                try {
                    result = EvaluateOperand(function);
                }
                catch (Exception e) { if (aift) { if (GetPendingException() != null) { throw GetPendingException(); } } return e.Message; }
                if (result.Length == 0 || result == tempFalg)
                    count++;
            }
        }
        return count.ToString();
    }

    /// <summary>
    /// Takes exactly a range and a criteria text, and counts the cells for which the cell reference
    /// followed by the criteria evaluates to trueText.
    /// </summary>
    public string LookupValue(string arg) {
        string[] parms = SplitTokens(arg);
        int length = parms.GetLength(0);
        if (length != 2) {
            return aidp[ResultIndex];
        }

        string range = parms[0];
        string criteria = parms[1];

        // A criteria that starts with aigl's first character and whose second character is not in
        // the RecordTableEnumerator.b("", 6) text gets that text prefixed; any other criteria has
        // every aigl occurrence removed.
        if (criteria.Length > 1 && criteria[0] == aigl[0] && RecordTableEnumerator.b("", 6).IndexOf(criteria[1]) == -1) {
            criteria = RecordTableEnumerator.b("", 6) + criteria;
        } else {
            criteria = criteria.Replace(aigl, "");
        }

        string[] cells = ExpandRangeCells(range);
        int count = 0;
        int cellCount = cells.GetLength(0);
        for (int k = 0; k < cellCount; k++) {
            // The criteria is appended directly to the cell reference, so cell B3 and criteria C
            // form the expression "B3C", which is then parsed and expanded.
            string expression = cells[k] + criteria;
            expression = ParseFormula(expression);
            expression = ExpandFormula(expression);
            if (expression == trueText) {
                count++;
            }
        }
        return count.ToString();
    }

    /// <summary>
    /// Population covariance: the sum of the products of deviations from each mean is divided by n,
    /// not n - 1.
    /// </summary>
    public string Covariance(string arg) {
        string[] parms = SplitTokens(arg);

        int length = parms.GetLength(0);

        if (length != 2) {
            return aidp[ResultIndex];
        }

        double[] first = ParseNumericValues(parms[0]);

        double[] second = ParseNumericValues(parms[1]);

        int count = second.GetLength(0);

        if (count <= 0) {
            return aidp[ResultIndex];
        }

        // Both lists must be non-empty and of equal length. Example: first {1,2,3}, second {2,4,6}
        // gives means 2 and 4, products 2, 0 and 2, so the result is 4 / 3 ≈ 1.333.
        if (count != first.GetLength(0)) {
            return aidp[ResultIndex];
        }

        double secondMean = 0;

        double firstMean = 0;

        for (int k = 0; k < count; k++)
        {
            secondMean += second[k];
            firstMean += first[k];
        }

        secondMean = secondMean / count;

        firstMean = firstMean / count;

        double sum = 0;

        for (int k = 0; k < count; k++)
        {
            sum += (second[k] - secondMean) * (first[k] - firstMean);
        }

        double covariance = sum / count;

        return covariance.ToString();
    }

    /// <summary>
    /// Takes three evaluated arguments: a number that is truncated to int and two rates that must
    /// each lie strictly between 0 and 1.
    /// </summary>
    public string CalculateAmortization(string arg) {
        string[] parms = SplitTokens(arg);
        int length = parms.GetLength(0);

        if (length != 3) {
            return aidp[ResultIndex];
        }

        double number;
        double firstRate = 0;
        double secondRate = 0;
        int result = 0;

        for (int i = 0; i < length; i++) {
            parms[i] = EvaluateOperand(parms[i]);
        }

        // Any argument that fails to parse yields "0" rather than an error string.
        if (!double.TryParse(parms[0], NumberStyles.Any, null, out number)
            || !double.TryParse(parms[1], NumberStyles.Any, null, out firstRate)
            || !double.TryParse(parms[2], NumberStyles.Any, null, out secondRate)) {
            return result.ToString();
        }

        if (firstRate > 0 && firstRate < 1 && secondRate > 0 && secondRate < 1) {
            result = SearchDegrees((int)number, firstRate, secondRate);
            // SearchDegrees signals that it found no result with int.MaxValue, which maps to
            // aidp[aicl]; rates outside (0, 1) return aidp[aiec] instead.
            if (result != int.MaxValue) {
                return result.ToString();
            }
            return aidp[aicl];
        }

        return aidp[aiec];
    }

    /// <summary>
    /// Builds a date from year, month and day arguments and returns its serial number, or a short
    /// date string when ShowErrors is on and the parts parse as a DateTime.
    /// </summary>
    public string AddDaysToDate(string arg) {
        string[] parms = SplitTokens(arg);
        int length = parms.GetLength(0);

        if (length != 3) {
            return aidp[ResultIndex];
        }

        double year = 0;
        double month = 0;
        double day = 0;
        int serial = 0;

        for (int i = 0; i < length; i++) {
            parms[i] = EvaluateOperand(parms[i]);
        }

        if (double.TryParse(parms[0], NumberStyles.Any, null, out year)
            && double.TryParse(parms[1], NumberStyles.Any, null, out month)
            && double.TryParse(parms[2], NumberStyles.Any, null, out day)) {
            // A month above 12 rolls into the following years, so year 2020 with month 14 becomes
            // 2021 and month 2 before DateToSerial is called.
            while (month > 12) {
                month -= 12;
                year++;
            }
            serial = DateToSerial((int)year, (int)month, (int)day);
        }

        // If this parse fails, the serial computed above is returned; it stays 0 when any argument
        // did not parse.
        if (ShowErrors) {
            string[] parts = new string[5];
            parts[0] = year.ToString();
            parts[1] = RecordTableEnumerator.b("", 10);
            parts[2] = month.ToString();
            parts[3] = RecordTableEnumerator.b("", 10);
            parts[4] = day.ToString();

            DateTime date;
            if (DateTime.TryParse(string.Concat(parts), out date)) {
                return date.ToShortDateString();
            }
        }

        return serial.ToString();
    }

    /// <summary>
    /// Strips every aigl occurrence, parses the rest as a date and returns the number of days since
    /// aidb, counting from 1.
    /// </summary>
    public string DaysSinceBaseDate(string text) {
        DateTime date;
        text = text.Replace(aigl, "");

        try {
            date = DateTime.Parse(text);
        } catch {
            return aidp[aiec];
        }

        TimeSpan span = date - aidb;
        // span.Days holds whole days only, so a date one day after aidb yields 2.
        int days = 1 + span.Days;

        // When LeapBug1900Enabled is set, every result above 59 is raised by one.
        if (LeapBug1900Enabled && days > 59) {
            days++;
        }

        return days.ToString();
    }

    /// <summary>
    /// Returns the day of the month, reading the operand first as date text and then as a serial
    /// number.
    /// </summary>
    public string ExtractDayOfMonth(string text) {
        double day = 1;
        DateTime date;
        double serial;

        string value = EvaluateOperand(text);

        // Date text is tried first, with aigl removed, so a parsable date never reaches the serial
        // path.
        if (DateTime.TryParse(value.Replace(aigl, ""), out date)) {
            day = date.Day;
            return day.ToString();
        }

        if (!double.TryParse(EvaluateOperand(text), NumberStyles.Any, null, out serial)) {
            return aidp[aiec];
        }

        // Serials below 1 give day 0, and fractional serials are truncated, so 45.9 is handled as
        // 45.
        if (serial < 1) {
            day = 0;
        } else {
            date = SerialToDate((int)serial);
            day = date.Day;
        }

        return day.ToString();
    }

    /// <summary>
    /// 30/360 day count between two serial dates; an optional third argument is accepted only when
    /// its raw text equals trueText, and any other value returns aidp[aiec].
    /// </summary>
    public string CalculateDays360(string arg) {
        string[] parms = SplitTokens(arg);
        int length = parms.GetLength(0);

        if (length != 2 && length != 3) {
            return aidp[ResultIndex];
        }

        bool european = false;
        int days = 0;
        double startSerial;
        double endSerial;

        if (!double.TryParse(EvaluateOperand(parms[0]), NumberStyles.Any, null, out startSerial)) {
            return aidp[aiec];
        }

        if (!double.TryParse(EvaluateOperand(parms[1]), NumberStyles.Any, null, out endSerial)) {
            return aidp[aiec];
        }

        if (length != 2) {
            european = parms[2] == trueText;
            if (!european) {
                return aidp[aiec];
            }
        }

        DateTime start = SerialToDate((int)startSerial);
        DateTime end = SerialToDate((int)endSerial);
        bool swapped = false;

        // A start on day 31 moves back to day 30 before the end date is adjusted.
        if (start.Day == 31) {
            start = start.AddDays(-1);
        }

        // In the default method, an end on the 31st moves forward to the 1st of the next month
        // when the start day is below 30; otherwise it moves back to the 30th. Example: Jan 15 to
        // Mar 31 becomes Jan 15 to Apr 1, giving 1 - 15 + 30 × 3 = 76.
        if (end.Day == 31) {
            if (!european && start.Day < 30) {
                end = end.AddDays(1);
            } else {
                end = end.AddDays(-1);
            }
        }

        // The dates are ordered before counting, and the sign is restored afterwards, so a
        // reversed pair gives the negated day count.
        if (end < start) {
            swapped = true;
            DateTime temp = start;
            start = end;
            end = temp;
        }

        days = end.Day - start.Day;
        days += 30 * (end.Month - start.Month);
        days += 360 * (end.Year - start.Year);

        if (swapped) {
            days = -days;
        }

        return days.ToString();
    }

    /// <summary>
    /// Fixed declining balance depreciation for a single period, taking cost, salvage, life and
    /// period plus an optional number of months in the first year.
    /// </summary>
    public string FixedDecliningDepreciation(string arg)
    {
        string[] parms = SplitTokens(arg);

        int length = parms.GetLength(0);

        if (length != 5 && length != 4) {
            return aidp[ResultIndex];
        }

        double cost;

        double salvage;

        double life;

        double period;

        // With four arguments the first year counts as a full 12 months.
        double month = 12;

        double depreciation = 0;

        for (int i = 0; i < length; i++) {
            parms[i] = EvaluateOperand(parms[i]);
        }

        if (!double.TryParse(parms[0], NumberStyles.Any, null, out cost)
            || !double.TryParse(parms[1], NumberStyles.Any, null, out salvage)
            || !double.TryParse(parms[2], NumberStyles.Any, null, out life)
            || !double.TryParse(parms[3], NumberStyles.Any, null, out period)) {
            return aidp[aiec];
        }

        if (length != 4) {
            if (!double.TryParse(parms[4], NumberStyles.Any, null, out month)) {
                return aidp[aiec];
            }
        }

        // The rate is rounded to three decimals. Example: cost 1000, salvage 100, life 5 gives 1 -
        // 0.1^0.2 ≈ 0.36904, rounded to 0.369, so period 1 with 12 months depreciates 369.
        double rate = Math.Round(1 - Math.Pow(salvage / cost, 1 / life), 3);

        double total = 0;

        // Each year depreciates the value still remaining; year 1 is prorated by month, and a year
        // beyond life takes the remaining (12 - month) share. The loop runs for whole c up to
        // period, so period 2.5 runs twice.
        int c = 1; while (c <= period) {
            if (c == 1) {
                depreciation = cost * rate * month / 12;
            } else if (c > life) {
                depreciation = (cost - total) * rate * (12 - month) / 12;
            } else {
                depreciation = (cost - total) * rate;
            }
            total = total + depreciation;
            c++;
        }

        // Only the last computed year is returned, and a period below 1 skips the loop and returns
        // 0.
        return depreciation.ToString();
    }
}
