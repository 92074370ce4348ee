/*
 * Implements spreadsheet-style functions that each take one raw argument string and return their
 * result as a string. Most methods split the argument with SplitTokens, resolve each piece through
 * EvaluateOperand and parse it with double.TryParse or int.Parse before computing. Tokens
 * containing ':' are treated as ranges and expanded to cell references by ExpandRangeCells. Error
 * results are read from the aidp table, at ResultIndex when the argument count is wrong and at
 * aiec when an argument is out of range or unparsable.
 */
using System;
using System.Collections;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator4 : IDisposable
{
    #region Public Methods
    public string Median(string A_0)
    {
        double[] loc1 = null;
        int loc2 = 0;
        string loc3 = "";
        // Sorting puts the middle one or two values at count/2; e.g. [1,3,5,7] gives index 2 and
        // averages 5 and 3 to 4, while [1,3,5] returns the element at index 1, which is 3.
        loc1 = ParseNumericValues(A_0);
        Array.Sort(loc1);
        loc2 = loc1.GetLength(0) / 2;
        if (loc1.GetLength(0) % 2 != 1)
        {
            loc3 = ((loc1[loc2] + loc1[loc2 - 1]) / 2).ToString();
            return loc3;
        }
        loc3 = loc1[loc2].ToString();
        return loc3;
    }

    /// <summary>
    /// Expects three arguments (text, 1-based start, length) and returns aidp[ResultIndex] for any
    /// other count.
    /// </summary>
    public string ExpandTokens(string A_0)
    {
        string loc4 = null;
        bool loc5 = false;
        string[] loc1 = SplitTokens(A_0);
        int loc2 = loc1.GetLength(0);
        if (loc2 != 3)
        {
            return aidp[ResultIndex];
        }
        loc4 = loc1[0];
        loc4 = EvaluateOperand(loc4);
        // Records whether the evaluated text is wrapped in aigl at both ends, which shifts how the
        // start position is mapped and makes the result get re-wrapped below.
        loc5 = loc4.StartsWith(aigl) && loc4.EndsWith(aigl);
        string loc3 = EvaluateOperand(loc1[2]);
        // The length is parsed before the marker check that follows, so a non-integer length
        // throws from int.Parse even when that check would have returned early.
        int loc7 = int.Parse(loc3);
        // If the raw second token contains the decoded constant, that same decoded text is
        // returned without parsing the start position.
        if (loc1[1].IndexOf(RecordTableEnumerator.Decode("\x71e9\x7140\x3790\x9b1e\x381e\xb11e\x3850\x2700\x2800\x0f00\xa166\x768c\x4687\x848b\uac89\xec8f\u9091\x9293",
  19)) > (0 - 1))
        {
            {
                return RecordTableEnumerator.Decode("\x71e9\x7140\x3790\x9b1e\x381e\xb11e\x3850\x2700\x2800\x0f00\xa166\x768c\x4687\x848b\uac89\xec8f\u9091\x9293", 19);
            }
        }
        loc3 = loc1[1];
        loc3 = EvaluateOperand(loc3);
        int loc6 = int.Parse(loc3);
        // A wrapped string keeps its leading aigl at index 0, so the 1-based start is used as-is;
        // plain text subtracts 1. E.g. plain "abc" with start 2, length 1 gives index 1 and "b";
        // the same text wrapped by a one-character aigl gives index 2 and also "b".
        int loc8 = loc5 == true ? 0 : -1;
        int loc9 = loc6 + loc8;
        // When start plus length runs past the end of the text (wrapping included), aidp[aiec] is
        // returned instead of a substring.
        if (loc9 + loc7 <= loc4.Length)
        {
            {
                loc4 = loc4.Substring(loc9, loc7);
            }
        }
        else
        {
            {
                return aidp[aiec];
            }
        }
        // Restores the aigl wrapping the substring lost, adding each end only if it is missing so
        // an existing marker is not doubled.
        if (loc5)
        {
            if (!loc4.StartsWith(aigl))
            {
                loc4 = aigl + loc4;
            }
            if (!loc4.EndsWith(aigl))
            {
                loc4 += aigl;
            }
        }
        return loc4;
    }

    /// <summary>
    /// Returns the smallest numeric value among all arguments and range cells, skipping empty and
    /// non-numeric values, or "" when none parse.
    /// </summary>
    public string MinimumValue(string A_0)
    {
        string loc3 = null;
        double loc5 = double.MaxValue;
        // PrepareArguments may rewrite the argument string before it is split, so it must run
        // first.
        PrepareArguments(ref A_0);
        string[] loc1 = SplitTokens(A_0);
        int loc2 = 0;
        for (loc2 = 0; loc2 < loc1.Length; loc2++)
        {
            string loc4 = "";
            double double_1 = 0;
            if (loc1[loc2].IndexOf(':') > (0 - 1))
            {
                string[] loc6 = ExpandRangeCells(loc1[loc2]);
                for (int loc7 = 0; loc7 < loc6.Length; loc7++)
                {
                    try
                    {
                        string loc9 = loc6[loc7];
                        loc4 = EvaluateOperand(loc9);
                    }
                    catch (Exception exc)
                    {
                        // When aift is set and GetLastException returns an exception, that
                        // exception is rethrown; otherwise the caught message becomes the function
                        // result and ends the scan.
                        if (this.aift)
                        {
                            if (this.GetLastException() != null)
                            {
                                throw this.GetLastException();
                            }
                        }
                        return exc.Message;
                    }
                    if (loc4.Length <= 0)
                    {
                        continue;
                    }
                    bool loc8 = double.TryParse(loc4,
                                                NumberStyles.Float | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | 
                                                NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint |
                                                NumberStyles.AllowThousands | NumberStyles.AllowExponent, 
                                                null, out double_1);
                    if (loc8)
                    {
                        loc5 = Math.Min(loc5, double_1);
                    }
                }
            }
            else
            {
                try
                {
                    if (loc1[loc2] != "")
                    {
                        loc4 = EvaluateOperand(loc1[loc2]);
                    }
                    else
                    {
                        // An empty argument token is replaced by a decoded constant, which is then
                        // parsed like any other value rather than skipped.
                        loc4 = RecordTableEnumerator.
                               Decode("\x7185\x7127\x3726\x9b80\x3880\xb180\x3826\x2726\x2680\x0f26\x9999\x76ff\x46ff\x84ff\uacff\xecff\u9eff\x92ff",
  14);
                    }
                }
                catch (Exception exc)
                {
                    if (this.aift)
                    {
                        if (this.GetLastException() != null)
                        {
                            throw this.GetLastException();
                        }
                    }
                    return exc.Message;
                }
                if (loc4.Length <= 0)
                {
                    continue;
                }
                bool loc8 = double.TryParse(loc4,
                                            NumberStyles.Float | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | 
                                            NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint |
                                            NumberStyles.AllowThousands | NumberStyles.AllowExponent, 
                                            null, out double_1);
                if (loc8)
                {
                    loc5 = Math.Min(loc5, double_1);
                }
            }
        }
        // double.MaxValue is the "nothing found" sentinel, so a true minimum equal to
        // double.MaxValue is also reported as "".
        if (loc5 == double.MaxValue)
        {
            return "";
        }
        loc3 = loc5.ToString();
        return loc3;
    }

    /// <summary>
    /// Like MinimumValue but any non-empty value counts: text matching trueText after ToUpper
    /// becomes 1 and other unparsable text becomes 0, because TryParse leaves its out value at 0 on
    /// failure. E.g. cells "5" and "abc" give a minimum of 0.
    /// </summary>
    public string MinimumForLabel(string A_0)
    {
        string loc4 = null;
        double loc1 = double.MaxValue;
        PrepareArguments(ref A_0);
        string[] loc2 = SplitTokens(A_0);
        int loc3 = 0;
        int loc5 = 0;
        for (loc3 = 0; loc3 < loc2.Length; loc3++)
        {
            string loc8 = loc2[loc3];
            string loc6 = null;
            double loc11 = 0;
            if (loc8.IndexOf(':') > (0 - 1))
            {
                string[] loc10 = ExpandRangeCells(loc8);
                for (loc5 = 0; loc5 < loc10.Length; loc5++)
                {
                    try
                    {
                        loc6 = EvaluateOperand(loc10[loc5]);
                    }
                    catch (Exception exc)
                    {
                        if (this.aift)
                        {
                            if (this.GetLastException() != null)
                            {
                                throw this.GetLastException();
                            }
                        }
                        return exc.Message;
                    }

                    if (loc6.Length > 0)
                    {
                        loc11 = 0;
                        if (loc6.ToUpper() == trueText)
                        {
                            loc11 = 1;
                        }
                        else
                        {
                            double.TryParse(loc6, 
                                NumberStyles.Float | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | 
                                NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent,
                                null, out loc11);
                        }
                        loc1 = Math.Min(loc1, loc11);
                    }
                }
            }
            else
            {
                try
                {
                    loc6 = EvaluateOperand(loc8);
                }
                catch (Exception exc)
                {
                    if (this.aift)
                    {
                        if (this.GetLastException() != null)
                        {
                            throw this.GetLastException();
                        }
                    }
                    return exc.Message;
                }

                if (loc6.Length > 0)
                {
                    loc11 = 0;
                    if (loc6.ToUpper() == trueText)
                    {
                        loc11 = 1;
                    }
                    else
                    {
                        double.TryParse(loc6, 
                            NumberStyles.Float | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | 
                            NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent,
                            null, out loc11);
                    }
                    loc1 = Math.Min(loc1, loc11);
                }
            }
        }
        if (loc1 == double.MaxValue)
        {
            return "";
        }
        loc4 = loc1.ToString();
        return loc4;
    }

    /// <summary>
    /// Returns the minute of a date/time taken from text or an OLE Automation serial number.
    /// </summary>
    public string ParseMinute(string A_0)
    {
        int loc1 = 0;
        DateTime loc3;
        bool loc4;
        double double_1;
        loc3 = DateTime.Now;
        A_0 = EvaluateOperand(A_0);
        // Text containing aigl is stripped of it and parsed directly; a parse failure on this path
        // throws, since it has no fallback.
        if (A_0.IndexOf(aigl) > (0 - 1))
        {
            A_0 = A_0.Replace(aigl, "");
            loc3 = DateTime.Parse(A_0);
        }
        else
        {
            try
            {
                loc3 = DateTime.Parse(A_0);
            }
            catch
            {
                // Falls back to an OLE Automation serial, e.g. 0.3125 is 07:30 and yields 30; if
                // neither parse succeeds loc3 keeps DateTime.Now and the current minute is
                // returned.
                loc4 = double.TryParse(A_0, NumberStyles.Any, null, out double_1);
                if (loc4)
                {
                    loc3 = DateTime.FromOADate(double_1);
                }
            }
        }
        loc1 = loc3.Minute;
        return loc1.ToString();
    }

    /// <summary>
    /// Takes a range plus two rates and computes a rate in the shape of the modified internal rate
    /// of return: positive flows are compounded forward at the second rate, non-positive flows
    /// discounted to period 0 at the first.
    /// </summary>
    public string CompoundGrowthRate(string A_0)
    {
        double loc7 = 0.1;
        double loc8 = 0.1;
        double[] loc9 = null;
        int loc11 = 0;
        double loc15 = 0;
        string loc16 = null;
        string[] loc1 = null;
        string[] loc2 = SplitTokens(A_0);
        int loc3 = loc2.GetLength(0);
        if (loc3 != 3)
        {
            return aidp[ResultIndex];
        }
        double loc5 = 0;
        string loc17 = loc2[1];
        // A failed TryParse sets its out value to 0, so the 0.1 initial rates are overwritten even
        // when parsing fails.
        double.TryParse(EvaluateOperand(loc17), NumberStyles.Any, null, out loc7);
        string loc18 = loc2[2];
        double.TryParse(EvaluateOperand(loc18), NumberStyles.Any, null, out loc8);
        string loc10 = loc2[0];
        loc1 = ExpandRangeCells(loc10);
        loc3 = loc1.GetLength(0);
        loc9 = new double[loc3];

        for (loc11 = 0; loc11 < loc3; loc11++)
        {
            string loc13 = loc1[loc11];
            double double_1;
            // Cells that do not parse stay 0 and fall into the non-positive branch, where they add
            // nothing.
            if (double.TryParse(EvaluateOperand(loc13), NumberStyles.Any, null, out double_1))
            {
                loc9[loc11] = double_1;
            }
        }

        double loc12 = 1;
        double loc14 = 1 + loc7;
        for (loc11 = 0; loc11 < loc3; loc11++)
        {
            loc12 = loc12 * (1 + loc8);
            if (loc9[loc11] > 0)
            {
                loc15 = loc15 + loc9[loc11] / loc12;
            }
            else
            {
                loc5 = loc5 + loc9[loc11] / loc14;
            }
            loc14 = loc14 * (1 + loc7);
        }
        // loc12 now equals (1+loc8)^n, so this turns each positive term into its value at the end
        // of the last period, negated. Example: flows -100, 121 with both rates 0 give 121/100
        // raised to 1/(2-1), minus 1, which is 0.21.
        loc15 = -loc15 * loc12;
        // loc14 began at (1+loc7), one period ahead, so multiplying by (1+loc7) brings the sum
        // back to the present value at period 0.
        loc5 = loc5 * (1 + loc7);
        loc16 = Math.Pow(loc15 / loc5, 1 / (loc3 - 1d)) - 1 + "";
        return loc16;
    }

    public string IntegerRemainder(string A_0)
    {
        string[] loc5 = SplitTokens(A_0);
        string loc6 = loc5[0];
        string loc1 = loc5[1];
        loc6 = EvaluateOperand(loc6);
        loc1 = EvaluateOperand(loc1);
        // Both operands must be integer text; C# % takes the dividend's sign (-7 and 3 give -1)
        // and a zero divisor throws DivideByZeroException.
        return (int.Parse(loc6) % int.Parse(loc1)).ToString();
    }

    public string Mode(string A_0)
    {
        double[] loc2 = ParseNumericValues(A_0);
        // The unsorted copy keeps the original order so a tie can be settled by which value
        // appeared first.
        double[] loc6 = loc2.Clone() as double[];
        int loc1 = loc2.GetLength(0);
        double loc8 = 0;
        int loc9 = 0;

        ArrayList loc5 = null;
        // Fewer than two values cannot repeat, so the decoded constant is returned instead of a
        // mode.
        if (loc1 <= 1)
        {
            return RecordTableEnumerator.
                   Decode("\x71c8\x7172\x375f\x9b31\x3831\xb131\x3871\x2731\x273d\x0f3d\x099b\x769e\x46be\x84bf\uacb3\xecd9\u9ed9\x92d1",
  3);
        }
        Array.Sort(loc2);
        loc5 = new ArrayList();
        loc8 = double.NaN;
        loc9 = 0;
        int loc10 = 0;
        // loc9 counts repeats after the first occurrence in the current sorted run; loc5 collects
        // every value whose run ties the best count loc10.
        for (int loc11 = 1; loc11 < loc1; loc11++)
        {
            if (loc2[loc11] != loc2[loc11 - 1])
            {
                if (loc9 > loc10)
                {
                    loc10 = loc9;
                    loc8 = loc2[loc11 - 1];
                    loc5.Clear();
                    loc5.Add(loc8);
                }
                else
                {
                    if (loc9 == loc10)
                    {
                        loc5.Add(loc2[loc11 - 1]);
                    }
                }
                loc9 = 0;
            }
            else
            {
                loc9++;
            }
        }
        // The last run has no following change of value, so it is scored here after the loop.
        if (loc9 > loc10)
        {
            loc10 = loc9;
            loc8 = loc2[loc1 - 1];
            loc5.Clear();
            loc5.Add(loc8);
        }
        // A best count of 0 means every value is distinct, which returns the same decoded constant
        // as the short-input case.
        if (loc10 <= 0)
        {
            return RecordTableEnumerator.
                   Decode("\x71c8\x7172\x375f\x9b31\x3831\xb131\x3871\x2731\x273d\x0f3d\x099b\x769e\x46be\x84bf\uacb3\xecd9\u9ed9\x92d1",
  3);
        }
        if (loc9 == loc10)
        {
            loc5.Add(loc2[loc1 - 1]);
        }
        // On a tie the first tied value in original order wins. E.g. [2,2,5,5,1] sorts to
        // [1,2,2,5,5], ties 2 and 5 with one repeat each, and returns 2.
        if (loc5.Count > 1)
        {
            foreach (double loc14 in loc6)
            {
                if (loc5.IndexOf(loc14) > (0 - 1))
                {
                    loc8 = loc14;
                    break;
                }
            }
        }
        return loc8.ToString();
    }

    public string ExtractMonth(string A_0)
    {
        DateTime loc5;
        double loc3 = 1;
        double double_1;
        string loc4 = EvaluateOperand(A_0);
        // Text that parses as a date once aigl is removed gives its month directly; otherwise it
        // is read as a serial number, with EvaluateOperand called a second time.
        if (DateTime.TryParse(loc4.Replace(aigl, ""), out loc5))
        {
            loc3 = loc5.Month;
            return loc3.ToString();
        }
        if (!double.TryParse(EvaluateOperand(A_0), NumberStyles.Any, null, out double_1))
        {
            return aidp[aiec];
        }
        // Serials below 1 give month 1; others are truncated to int before SerialToDate, so 45.9
        // is treated as 45.
        if (double_1 < 1)
        {
            loc3 = 1;
        }
        else
        {
            loc5 = this.SerialToDate((int)double_1);
            loc3 = loc5.Month;
        }
        return loc3.ToString();
    }

    /// <summary>
    /// Needs exactly three arguments; any argument that fails to parse returns "0" rather than an
    /// error entry.
    /// </summary>
    public string ComputeSerialDate(string A_0)
    {
        double loc5 = 0;
        string[] loc6 = SplitTokens(A_0);
        int loc7 = loc6.GetLength(0);
        if (loc7 == 3)
        {
            loc5 = 0;
            int loc1 = 0;
            for (loc1 = 0; loc1 < loc7; loc1++)
            {
                loc6[loc1] = EvaluateOperand(loc6[loc1]);
            }
            double double_1;
            double double_2;
            double double_3;
            if (!double.TryParse(loc6[0], NumberStyles.Any, null, out double_1))
            {
                {
                    return loc5.ToString();
                }
            }


            if (!double.TryParse(loc6[1], NumberStyles.Any, null, out double_2))
            {
                {
                    return loc5.ToString();
                }
            }

            if (!double.TryParse(loc6[2], NumberStyles.Any, null, out double_3))
            {
                {
                    return loc5.ToString();
                }
            }
            // The first two values are truncated toward zero before BinomialTerm, e.g. 2.9 becomes
            // 2, while the third is passed as a double.
            loc5 = BinomialTerm((int)double_1, (int)double_2, double_3);
        }
        else
        {
            return aidp[ResultIndex];
        }
        return loc5.ToString();
    }

    /// <summary>
    /// Takes three numbers and an optional fourth flag; unparsable numbers return "0" and any other
    /// argument count returns aidp[ResultIndex].
    /// </summary>
    public string ComputeFinancialValue(string A_0)
    {
        double loc6 = default(double);
        double loc8 = 0;
        double double_1;
        double double_2;
        double double_3;
        string[] loc9 = SplitTokens(A_0);
        int loc10 = loc9.GetLength(0);
        if (loc10 == 3 || loc10 == 4)
        {
            loc6 = 0;
            int loc12 = 0;
            for (loc12 = 0; loc12 < loc10; loc12++)
            {
                loc9[loc12] = EvaluateOperand(loc9[loc12]);
            }

            if (!double.TryParse(loc9[0], NumberStyles.Any, null, out double_1))
            {
                return loc8.ToString();
            }

            if (!double.TryParse(loc9[1], NumberStyles.Any, null, out double_2))
            {
                return loc8.ToString();
            }

            if (!double.TryParse(loc9[2], NumberStyles.Any, null, out double_3))
            {
                return loc8.ToString();
            }

            if (loc10 == 4)
            {
                string loc7 = loc9[3];
                // The flag is already evaluated and is compared to trueText exactly, with no
                // ToUpper as in MinimumForLabel, so a differently cased value selects
                // NormalDensity.
                loc6 = loc7 == trueText ? 1 : 0;
            }

            if (loc6 != 0)
            {
                loc8 = IntegrateNormalDensity(double_1, double_2, double_3);
            }
            else
            {
                loc8 = NormalDensity(double_1, double_2, double_3);
            }
        }
        else
        {
            return aidp[ResultIndex];
        }
        return loc8.ToString();
    }
    #endregion
}
