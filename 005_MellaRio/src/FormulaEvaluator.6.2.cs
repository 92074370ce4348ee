/*
 * Spreadsheet worksheet functions for a partial FormulaEvaluator: each public method takes the raw
 * argument text of one function call and returns its result or an error text as a string.
 * Arguments are split with SplitArguments, and each one is resolved through ParseOperand before
 * being read as a double using the current culture. The two mean functions first run
 * ExpandArgumentList and turn colon ranges into single cells with ExpandRangeCells.
 * EvaluateReference scans one row of a range, possibly on another sheet, and temporarily replaces
 * the shared formulaEngine field, restoring it at the end.
 */
using System;
using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator : IDisposable
{
    #region Methods
    /// <summary>
    /// Takes three to five arguments in the order rate, periods, periodic amount, optional present
    /// value and optional timing flag. It returns the closed-form future-value expression computed
    /// from them. For example, rate 0.1, 2 periods, amount -100, no present value and flag 0 give x
    /// = 1.21 and -100 * (1 - 1.21) / 0.1 = 210.
    /// </summary>
    public string ComputePayment(string A_0)
    {
        string[] array2 = SplitArguments(A_0);
        int num = array2.GetLength(0);
        // A wrong argument count gives the value error, while a non-numeric argument gives the
        // ahec entry.
        if (num != 3 && num != 4 && num != 5)
        {
            return ErrorMessages[ValueErrorIndex];
        }
        double pmt = 0.0, pv = 0.0, num2 = 0.0;
        double fv = 0.0;
        for (int i = 0; i < num; i++)
        {
            array2[i] = ParseOperand(array2[i]);
        }
        if (!double.TryParse(array2[0], System.Globalization.NumberStyles.Any, null, out var rate))
        {
            return ErrorMessages[ahec];
        }
        if (!double.TryParse(array2[1], System.Globalization.NumberStyles.Any, null, out var nper))
        {
            return ErrorMessages[ahec];
        }
        if (!double.TryParse(array2[2], System.Globalization.NumberStyles.Any, null, out pmt))
        {
            return ErrorMessages[ahec];
        }
        if (num > 3 && !double.TryParse(array2[3], System.Globalization.NumberStyles.Any, null, out pv))
        {
            return ErrorMessages[ahec];
        }
        if (num > 4 && !double.TryParse(array2[4], System.Globalization.NumberStyles.Any, null, out num2))
        {
            return ErrorMessages[ahec];
        }
        // The timing flag is reduced to 0 or 1 by magnitude, so 0.4 counts as 0 and -1 counts as
        // 1. A flag of 1 scales the periodic amount by (1 + rate).
        if (Math.Abs(num2) > 0.5)
        {
            num2 = 1.0;
        }
        else
        {
            num2 = 0.0;
        }
        // x is the compound growth factor over all periods, and it is shared by the annuity term
        // and the present-value term.
        double x = Math.Pow(1.0 + rate, nper);
        fv = pmt * (1.0 + rate * num2) * (1.0 - x) / rate - pv * x;
        return fv.ToString();
    }

    /// <summary>
    /// Takes three or four arguments. A non-numeric first, second or third argument makes the
    /// method return "0" instead of an error text.
    /// </summary>
    public string ComputeInterest(string A_0)
    {
        double num = 0.0;
        string[] array = SplitArguments(A_0);
        int num2 = array.GetLength(0);
        if (num2 != 3 && num2 != 4)
        {
            return ErrorMessages[ValueErrorIndex];
        }
        for (int i = 0; i < num2; i++)
        {
            array[i] = ParseOperand(array[i]);
        }
        if (!double.TryParse(array[0], System.Globalization.NumberStyles.Any, null, out var result2))
        {
            return num.ToString();
        }
        if (!double.TryParse(array[1], System.Globalization.NumberStyles.Any, null, out var result3))
        {
            return num.ToString();
        }
        if (!double.TryParse(array[2], System.Globalization.NumberStyles.Any, null, out var result))
        {
            return num.ToString();
        }
        int num3 = 0;
        if (num2 == 4)
        {
            // Only an exact match with trueText selects the due variant, so any other fourth
            // argument falls back to the ordinary calculation.
            num3 = array[3] == trueText ? 1 : 0;
        }
        if (num3 != 0)
        {
            // The helpers receive the second, third and first parsed arguments, in that order.
            num = CalculateInterestDue(result3, result, result2);
        }
        else
        {
            num = CalculateInterestOrdinary(result3, result, result2);
        }
        return num.ToString();
    }

    /// <summary>
    /// Exactly three arguments are required. The first must lie strictly between 0 and 1, so 0, 1
    /// or a non-number leaves rate at 0 and produces the ahel error.
    /// </summary>
    public string ComputePresentValue(string A_0)
    {
        double rate = 0.0;
        string[] array = SplitArguments(A_0);
        int num = array.GetLength(0);
        if (num != 3)
        {
            return ErrorMessages[ValueErrorIndex];
        }
        for (int i = 0; i < num; i++)
        {
            array[i] = ParseOperand(array[i]);
        }
        if (double.TryParse(array[0], System.Globalization.NumberStyles.Any, null, out var result)
            && result > 0.0 && result < 1.0
            && double.TryParse(array[1], System.Globalization.NumberStyles.Any, null, out var result2)
            && double.TryParse(array[2], System.Globalization.NumberStyles.Any, null, out var result3))
        {
            rate = CalculatePresentValue(result, result2, result3);
        }
        // The same ahel error covers both rejected input and a helper result that is zero or
        // negative.
        if (rate <= 0.0)
        {
            return ErrorMessages[ahel];
        }
        return rate.ToString();
    }

    /// <summary>
    /// Only positive numbers reach CalculateLogarithm. Zero, negatives and non-numeric text give
    /// the ahec error.
    /// </summary>
    public string ComputeLogarithm(string A_0)
    {
        if (double.TryParse(ParseOperand(A_0), System.Globalization.NumberStyles.Any, null, out var num) && num > 0.0)
        {
            num = CalculateLogarithm(num);
            return num.ToString();
        }
        return ErrorMessages[ahec];
    }

    public string ComputeGeometricMean(string A_0)
    {
        // The running product starts at 1, so a call with no numeric values returns "1".
        double num = 1.0;
        int num2 = 0;
        ExpandArgumentList(ref A_0);
        string[] array = SplitArguments(A_0);
        foreach (string text in array)
        {
            if (text.IndexOf(':') > -1)
            {
                string[] cells = ExpandRangeCells(text);
                foreach (string cell in cells)
                {
                    string value;
                    try
                    {
                        value = ParseOperand(cell);
                    }
                    catch (Exception ex)
                    {
                        // When ThrowOnError is set and an earlier exception was recorded, that
                        // recorded exception is rethrown. Otherwise the message of the caught one
                        // becomes the function's result.
                        if (ThrowOnError && GetLastException() != null)
                        {
                            throw GetLastException();
                        }
                        return ex.Message;
                    }
                    // Empty and non-numeric cells are skipped and do not count toward n.
                    if (value.Length > 0 && double.TryParse(value, System.Globalization.NumberStyles.Any, null, out var result))
                    {
                        num2++;
                        num *= result;
                    }
                }
            }
            else
            {
                string value;
                try
                {
                    value = ParseOperand(text);
                }
                catch (Exception ex)
                {
                    if (ThrowOnError && GetLastException() != null)
                    {
                        throw GetLastException();
                    }
                    return ex.Message;
                }
                if (value.Length > 0 && double.TryParse(value, System.Globalization.NumberStyles.Any, null, out var result))
                {
                    num2++;
                    num *= result;
                }
            }
        }
        // This takes the n-th root of the product. For example, 2 and 8 give a product of 16 and a
        // square root of 4. A negative product with an even count yields NaN from Math.Pow.
        if (num2 > 0)
        {
            num = Math.Pow(num, 1.0 / num2);
        }
        return num.ToString();
    }

    public string ComputeHarmonicMean(string A_0)
    {
        // The reciprocal sum starts at 0, so a call with no usable values returns "0".
        double num = 0.0;
        int num2 = 0;
        ExpandArgumentList(ref A_0);
        string[] array = SplitArguments(A_0);
        foreach (string text in array)
        {
            if (text.IndexOf(':') > -1)
            {
                string[] cells = ExpandRangeCells(text);
                foreach (string cell in cells)
                {
                    string value;
                    try
                    {
                        value = ParseOperand(cell);
                    }
                    catch (Exception ex)
                    {
                        if (ThrowOnError && GetLastException() != null)
                        {
                            throw GetLastException();
                        }
                        return ex.Message;
                    }
                    // Zero values are skipped along with empty and non-numeric ones, which keeps 1
                    // / result finite.
                    if (value.Length > 0 && double.TryParse(value, System.Globalization.NumberStyles.Any, null, out var result) && result != 0.0)
                    {
                        num2++;
                        num += 1.0 / result;
                    }
                }
            }
            else
            {
                string value;
                try
                {
                    value = ParseOperand(text);
                }
                catch (Exception ex)
                {
                    if (ThrowOnError && GetLastException() != null)
                    {
                        throw GetLastException();
                    }
                    return ex.Message;
                }
                if (value.Length > 0 && double.TryParse(value, System.Globalization.NumberStyles.Any, null, out var result) && result != 0.0)
                {
                    num2++;
                    num += 1.0 / result;
                }
            }
        }
        // Count divided by the reciprocal sum: for example, 1 and 4 give 1 + 0.25 = 1.25 and 2 /
        // 1.25 = 1.6.
        if (num2 > 0)
        {
            num = num2 / num;
        }
        return num.ToString();
    }

    /// <summary>
    /// Searches the first row of a range for the lookup value, then returns the cell found in the
    /// same column but rowOffset rows down. Arguments are the lookup value, the range, the row
    /// offset and an optional match flag. Range lookup is the default and keeps the last column
    /// whose value is not greater than the lookup value.
    /// </summary>
    public string EvaluateReference(string A_0)
    {
        int id = 9;
        string[] array = SplitArguments(A_0);
        string text = ParseOperand(array[0]);
        // The lookup value is unquoted and uppercased so that it compares with cell text that the
        // loop also uppercases.
        text = text.Replace(quoteMark, "").ToUpper();
        string text2 = array[1].Replace(RecordTableEnumerator.b("", id), "");
        string s = ParseOperand(array[2]).Replace(RecordTableEnumerator.b("", id), "");
        if (!double.TryParse(s, System.Globalization.NumberStyles.Any, null, out var result))
        {
            return RecordTableEnumerator.b("", id);
        }
        int rowOffset = (int)result;
        bool rangeLookup = true;
        if (array.GetLength(0) == 4)
        {
            rangeLookup = ParseOperand(array[3]) == trueText;
        }
        double lookupNumber = 0.0;
        bool numeric = rangeLookup && double.TryParse(text, System.Globalization.NumberStyles.Any, null, out lookupNumber);
        int num = text2.IndexOf(RecordTableEnumerator.b("", id));
        // Without the marker, the range text is repeated around it so that a single cell serves as
        // both the start and the end.
        if (num == -1)
        {
            text2 = text2 + RecordTableEnumerator.b("", id) + text2;
            num = text2.IndexOf(RecordTableEnumerator.b("", id));
        }
        int num2 = text2.Substring(0, num).LastIndexOf('!');
        IFormulaEngine engine = formulaEngine;
        SheetRegistry registry = GetSheetRegistry(formulaEngine);
        // A sheet prefix, taken up to and including the last '!', switches formulaEngine to that
        // sheet's engine in the registry. The saved engine is put back before returning.
        if (num2 > -1)
        {
            formulaEngine = (IFormulaEngine)registry.EngineTable[text2.Substring(0, num2 + 1)];
        }
        int row = ParseTrailingNumber(text2.Substring(0, num));
        int firstColumn = ParseColumnIndex(text2.Substring(0, num));
        ParseTrailingNumber(text2.Substring(num + 1));
        int lastColumn = ParseColumnIndex(text2.Substring(num + 1));
        string text3 = "";
        int column = firstColumn;
        string text4 = "";
        // On an exact match the column is taken at once. In range mode, the first value greater
        // than the lookup stops the scan and leaves the previous column, for example values 10,
        // 20, 30 with lookup 25 stop at 30 and keep the 20 column. The comparison is numeric only
        // when the lookup text parses as a number.
        for (int i = firstColumn; i <= lastColumn; i++)
        {
            text4 = EvaluateKeyed(formulaEngine, row, i).ToString().ToUpper().Replace(RecordTableEnumerator.b("", id), "");
            if (text4 == text)
            {
                column = i;
                break;
            }
            if (rangeLookup)
            {
                bool greater;
                if (numeric)
                {
                    greater = double.TryParse(text4, System.Globalization.NumberStyles.Any, null, out var cellNumber)
                        && cellNumber.CompareTo(lookupNumber) > 0;
                }
                else
                {
                    greater = text4.CompareTo(text) > 0;
                }
                if (greater)
                {
                    break;
                }
            }
            column = i;
        }
        // In exact mode, a scan that ends without a match returns the marker text instead of a
        // cell value.
        if (!rangeLookup && text4 != text)
        {
            text3 = RecordTableEnumerator.b("", id);
        }
        else
        {
            // An offset of 1 reads the searched row itself, so searching row 5 with offset 3 reads
            // row 7.
            text3 = EvaluateKeyed(formulaEngine, rowOffset + row - 1, column).ToString();
            if (text3.Length > 0 && text3[0] == FormulaEngine.FormulaCharacter)
            {
                text3 = PrepareFormula(text3);
            }
            // Text that is neither already quoted nor numeric is wrapped in quote marks so callers
            // handle it as a string literal.
            if (text3.Length > 0 && text3[0] != quoteMark[0]
                && !double.TryParse(text3, System.Globalization.NumberStyles.Any, null, out _))
            {
                text3 = quoteMark + text3 + quoteMark;
            }
        }
        // The caller's engine is restored so later evaluations are not left on the looked-up
        // sheet.
        formulaEngine = engine;
        return text3;
    }

    /// <summary>
    /// Returns the hour, from 0 to 23, of a date parsed from the argument. Quoted text must parse
    /// as a date or DateTime.Parse throws. Unquoted text tries date parsing first, then a serial
    /// day number such as 0.75, which gives hour 18. If neither works, the current time's hour is
    /// returned.
    /// </summary>
    public string ExtractHour(string A_0)
    {
        DateTime dateTime = DateTime.Now;
        A_0 = ParseOperand(A_0);
        if (A_0.IndexOf(quoteMark) > -1)
        {
            A_0 = A_0.Replace(quoteMark, "");
            dateTime = DateTime.Parse(A_0);
        }
        else
        {
            try
            {
                dateTime = DateTime.Parse(A_0);
            }
            catch
            {
                if (double.TryParse(A_0, System.Globalization.NumberStyles.Any, null, out var result))
                {
                    dateTime = DateTime.FromOADate(result);
                }
            }
        }
        return dateTime.Hour.ToString();
    }
    #endregion
}
