/*
 * Implements spreadsheet-style worksheet functions as string-in, string-out operations: text
 * length, natural, base-10 and any-base logarithms, two three-argument numeric combinations,
 * lowercasing, a position lookup within a range, and a maximum over arguments and ranges. Most
 * methods split their argument text with SplitArguments, resolve operands through ParseOperand or
 * EvaluateExpression, parse numbers with double.TryParse and format the result with ToString. A
 * wrong argument count yields an ErrorMessages entry. The one-argument math functions share
 * ApplyMathFunction. When resolving an operand throws, the error recorded by GetLastError is
 * rethrown if ThrowOnError is set; otherwise the exception message becomes the returned value.
 */
using System;
using System.Globalization;

internal partial class FormulaEvaluator : IDisposable
{
    /// <summary>
    /// Counts characters of the single resolved argument, excluding one surrounding pair of quote
    /// marks. For example, the quoted text "abc" (5 characters) and the unquoted abc both give 3.
    /// Any other argument count yields the value error.
    /// </summary>
    public string TextLength(string expression)
    {
        string[] args = SplitArguments(expression);
        int argc = args.GetLength(0);

        if (argc == 1)
        {
            string str1 = args[0];
            str1 = ParseOperand(str1);

            // The pair is discounted only when quoteMark is at both ends; text quoted at one end
            // only is counted whole.
            bool ard = str1.StartsWith(quoteMark) && str1.EndsWith(quoteMark);
            int ep;

            if (ard)
            {
                ep = str1.Length - 2;
            }
            else
            {
                ep = str1.Length;
            }

            return ep.ToString();
        }
        
        return ErrorMessages[ValueErrorIndex];
    }

    public string NaturalLog(string expression)
    {
        // ApplyMathFunction already returns a string, so ToString here passes its text through
        // unchanged.
        return ApplyMathFunction(expression, new DoubleFunction(System.Math.Log)).ToString();
    }

    /// <summary>
    /// With two numeric arguments, uses the change of base Log10(value) / Log10(base). For example,
    /// 8 and 2 give 0.90309 / 0.30103 = 3. More than two arguments returns the ErrorMessages entry
    /// at ahec.
    /// </summary>
    public string LogWithBase(string expression)
    {
        string[] args = SplitArguments(expression);
        int argc = args.GetLength(0);
        if (argc > 2)
        {
            return ErrorMessages[ahec];
        }
        if (argc == 2)
        {
            string nbstr = ParseOperand(args[0]);
            double mb;

            if (double.TryParse(nbstr, NumberStyles.Any, null, out mb))
            {
                string str2 = ParseOperand(args[1]);
                double newbase;

                if (double.TryParse(str2, NumberStyles.Any, null, out newbase))
                {
                    return (System.Math.Log10(mb) / System.Math.Log10(newbase)).ToString();
                }
            }
        }
        
        // Reached with one argument, or when either of two arguments is not numeric; it then gives
        // the base-10 log of the first argument only.
        return ApplyMathFunction(expression, new DoubleFunction(System.Math.Log10)).ToString();
    }

    public string Log10(string expression)
    {
        // Same computation as the one-argument fallback of LogWithBase.
        return ApplyMathFunction(expression, new DoubleFunction(System.Math.Log10)).ToString();
    }

    /// <summary>
    /// Needs exactly three arguments, all parsed as doubles, and returns e raised to
    /// SolveForQuantile of them. result starts at 0, so if any argument is not numeric the method
    /// returns "0" rather than an error.
    /// </summary>
    public string ExpOfCombined(string expression)
    {
        string[] args = SplitArguments(expression); 

        int argc = args.GetLength(0);

        if (argc == 3)
        {
            double result = 0;

            for (int i = 0; i < argc; ++i)
            {
                // Arguments are resolved in place, so the later parses see operand values rather
                // than references.
                args[i] = ParseOperand(args[i]);
            }

            string nbstr = args[0];
            double mb;

            if (double.TryParse(nbstr, NumberStyles.Any, null, out mb))
            {
                string str2 = args[1];
                double newbase;

                if (double.TryParse(str2, NumberStyles.Any, null, out newbase))
                {
                    string str3 = args[2];
                    double power;

                    if (double.TryParse(str3, NumberStyles.Any, null, out power))
                    {
                        result = System.Math.Exp(SolveForQuantile(mb, newbase, power));
                    }
                }
            }

            return result.ToString();
        }

        return ErrorMessages[ValueErrorIndex];
    }

    /// <summary>
    /// Same shape as ExpOfCombined, but passes the natural log of the first argument, with the
    /// other two, to IntegrateSimpson. It returns "0" when any argument fails to parse.
    /// </summary>
    public string LogThenCombine(string expression)
    {
        string[] args = SplitArguments(expression);
        int argc = args.GetLength(0);
        if (argc == 3)
        {
            double result = 0;

            for (int i = 0; i < argc; i++)
            {
                args[i] = ParseOperand(args[i]);
            }

            string str1 = args[0];
            double mb;

            if (double.TryParse(str1, NumberStyles.Any, null, out mb))
            {
                string str2 = args[1];
                double newbase;

                if (double.TryParse(str2, NumberStyles.Any, null, out newbase))
                {
                    string str3 = args[2];
                    double exponent;

                    if (double.TryParse(str3, NumberStyles.Any, null, out exponent))
                    {
                        result = IntegrateSimpson(System.Math.Log(mb), newbase, exponent);
                    }
                }
            }

            return result.ToString();
        }
        
        return ErrorMessages[ValueErrorIndex];
    }

    public string ToLowerText(string expression)
    {
        // Resolves the whole text as one operand, without splitting arguments, then lowercases it
        // with current-culture rules.
        return ParseOperand(expression).ToLower();
    }

    /// <summary>
    /// Returns the 1-based position of the first argument's value within the range in the second
    /// argument. The optional third argument picks the mode: 1 (the default) for the last item not
    /// greater in an ascending list, 0 for an exact match, and -1 for the last item not less in a
    /// descending list.
    /// </summary>
    public string MatchInRange(string expression)
    {
        string match_value;
        int loc;
        int tbval;
        string[] default_exps;
        int exp_index;
        string pv;
        string[] source = SplitArguments(expression);
        int argc = source.GetLength(0);

        if (argc != 3 && argc != 2)
        {
            return ErrorMessages[ValueErrorIndex];
        }

        match_value = source[1];
        // The range argument is rejected with the ErrorMessages entry at ahec unless this IndexOf
        // search finds the text returned by RecordTableEnumerator.b in it.
        loc = match_value.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));

        if (loc == -1)
        {
            return ErrorMessages[ahec];
        }

        tbval = 1;

        if (argc == 3)
        {
            string strexp = source[2];
            double dbltemp;
            // The mode must parse as an integer; otherwise it stays 1. Any mode other than -1, 0
            // or 1 breaks at no step, so the loop runs off the end and the clamp below returns the
            // range length.
            if (double.TryParse(ParseOperand(strexp), NumberStyles.Integer, null, out dbltemp))
            {
                tbval = (int)dbltemp;
            }
        }

        string wiroot = ParseOperand(source[0]);
        // Quote marks are removed and the text uppercased, so comparisons ignore case and quoting;
        // each range item gets the same treatment.
        string root = wiroot.Replace(quoteMark, "").ToUpper();
        default_exps = SplitRange(match_value);
        exp_index = 1;
        pv = "";

        foreach (string s in default_exps)
        {
            string wiexp = ParseOperand(s);
            string exp_ = wiexp.Replace(quoteMark, "").ToUpper();

            // pv is empty only before the first item (or after an item that resolved to empty), so
            // the order check is skipped there.
            if (pv != "")
            {
                // An item out of order for the chosen mode sets the position to -1, which falls
                // through to the not-found return.
                if (tbval == 1 && this.CompareOperands(exp_, pv) < 0)
                {
                    exp_index = -1;
                    break;
                }

                if (tbval == -1 && this.CompareOperands(exp_, pv) > 0)
                {
                    exp_index = -1;
                    break;
                }
            }

            if (tbval == 0 && exp_ == root)
            {
                break;
            }

            // Ascending mode stops at the first item greater than the value and reports the one
            // before it. For example, with value 25 and range 10, 20, 30, the index rises to 3,
            // then 25 < 30 gives 2.
            if (tbval == 1 && this.CompareOperands(root, exp_) < 0)
            {
                exp_index = exp_index - 1;
                break;
            }

            if (tbval == -1 && this.CompareOperands(root, exp_) > 0)
            {
                exp_index = exp_index - 1;
                break;
            }

            exp_index = exp_index + 1;
            pv = exp_;
        }

        // A value beyond every item runs the index to Length + 1, so it is clamped to the last
        // position. Exact mode skips this clamp, so no match stays out of range.
        if (tbval != 0 && exp_index == default_exps.Length + 1)
        {
            exp_index = default_exps.Length;
        }

        // Covers a value before the first item, a disorder flag, and an unmatched exact search.
        if (exp_index <= 0 || exp_index > default_exps.Length)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
        }

        return exp_index.ToString();
    }

    /// <summary>
    /// Uses only the first argument and takes one of three paths: a literal number, a full
    /// expression, or a range or reference item. It applies function to the parsed value and
    /// returns the formatted result.
    /// </summary>
    private string ApplyMathFunction(string expression, DoubleFunction function)
    {
        double result = 0;
        double mb;
        string part1;
        bool isNumber = false;

        if (expression.Length > 0)
        {
            expression = SplitArguments(expression)[0];
        }

        if (expression.Length > 0)
        {
            char first = expression[0];

            if (!char.IsLetter(first) && first != '!' && first != '\u0092')
            {
                isNumber = true;
            }
            else if (first == 'u' && char.IsDigit(expression[1]))
            {
                isNumber = true;
            }

            if (isNumber)
            {
                // A candidate holding the argument separator or ':' is a list or range, not a
                // literal, so it goes to a later path.
                char[] chars = new char[] { GetArgumentSeparator(), ':' };
                isNumber = expression.IndexOfAny(chars) == -1;
            }
        }

        if (isNumber)
        {
            expression = expression.Replace('u', '-').Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), "");

            // A null provider means current-culture parsing; thousands separators and a trailing
            // sign are accepted. A literal that still fails returns the ErrorMessages entry at
            // NumberErrorIndex2.
            if (!double.TryParse(expression,
                            NumberStyles.AllowLeadingWhite |
                            NumberStyles.AllowTrailingWhite |
                            NumberStyles.AllowLeadingSign |
                            NumberStyles.AllowTrailingSign |
                            NumberStyles.AllowDecimalPoint |
                            NumberStyles.AllowThousands |
                            NumberStyles.AllowExponent,
                            null, out mb))
            {
                return ErrorMessages[NumberErrorIndex2];
            }

            result = function(mb);
            return result.ToString();
        }

        if (expression.Length > 0 &&
            (expression[0] == '\u0092' ||
             expression[0] == 'u' ||
             expression[0] == 'n' ||
             expression.IndexOfAny(SeparatorChars) > -1))
        {
            // Braces become parentheses before evaluation, so {1+2} is evaluated as (1+2).
            expression = expression.Replace('{', '(');
            expression = expression.Replace('}', ')');

            try
            {
                part1 = EvaluateExpression(expression);
            }
            catch (Exception ex)
            {
                // With ThrowOnError set, the stored last error is rethrown rather than ex.
                // Otherwise the message text is returned in place of a number.
                if (ThrowOnError)
                {
                    if (GetLastError() != null)
                    {
                        throw GetLastError();
                    }
                }

                string mesg = ex.Message;
                return mesg;
            }

            if (!double.TryParse(part1,
                            NumberStyles.AllowLeadingWhite |
                            NumberStyles.AllowTrailingWhite |
                            NumberStyles.AllowLeadingSign |
                            NumberStyles.AllowTrailingSign |
                            NumberStyles.AllowDecimalPoint |
                            NumberStyles.AllowThousands |
                            NumberStyles.AllowExponent,
                            null, out mb))
            {
                return ErrorMessages[NumberErrorIndex2];
            }

            result = function(mb);
            return result.ToString();
        }

        // On the remaining path only the first item of the range is used. An empty or non-numeric
        // item leaves result at 0, so the method returns "0" rather than an error.
        expression = expression.Replace('u', '-');
        string[] args = SplitRange(expression);

        if (args.Length > 0)
        {
            string strtemp = args[0];

            try
            {
                part1 = ParseOperand(strtemp);
            }
            catch (Exception ex)
            {
                if (ThrowOnError)
                {
                    if (GetLastError() != null)
                    {
                        throw GetLastError();
                    }
                }

                return ex.Message;
            }

            if (part1.Length > 0)
            {
                if (double.TryParse(part1,
                                NumberStyles.AllowLeadingWhite |
                                NumberStyles.AllowTrailingWhite |
                                NumberStyles.AllowLeadingSign |
                                NumberStyles.AllowTrailingSign |
                                NumberStyles.AllowDecimalPoint |
                                NumberStyles.AllowThousands |
                                NumberStyles.AllowExponent,
                                null, out mb))
                {
                    result = function(mb);
                }
            }
        }

        return result.ToString();
    }

    /// <summary>
    /// Range references are expanded first. Each argument is then either a range (containing ':'),
    /// whose items are all checked, or a single operand. double.MinValue serves as the starting
    /// value for the running maximum.
    /// </summary>
    public string MaxOfRange(string expression)
    {
        double max, p;
        string part1;
        max = double.MinValue;
        this.ExpandRangeReferences(ref expression);
        string[] args = SplitArguments(expression);
        int argc = args.GetLength(0);

        for (int i = 0; i < argc; ++i)
        {
            string part2 = args[i];

            if (part2.IndexOf(':') > -1)
            {
                foreach (string strtok in SplitRange(part2))
                {
                    string strtemp;
                    try
                    {
                        strtemp = ParseOperand(strtok);
                    }
                    catch (Exception ex)
                    {
                        if (ThrowOnError)
                        {
                            if (GetLastError() != null)
                            {
                                throw GetLastError();
                            }
                        }

                        return ex.Message;
                    }

                    // Empty cells are skipped rather than counted as zero; non-numeric items are
                    // likewise ignored.
                    if (strtemp.Length <= 0)
                    {
                        continue;
                    }

                    if (double.TryParse(strtemp,
                                    NumberStyles.AllowLeadingWhite |
                                    NumberStyles.AllowTrailingWhite |
                                    NumberStyles.AllowLeadingSign |
                                    NumberStyles.AllowTrailingSign |
                                    NumberStyles.AllowDecimalPoint |
                                    NumberStyles.AllowThousands |
                                    NumberStyles.AllowExponent,
                                    null, out p))
                    {
                        max = System.Math.Max(max, p);
                        continue;
                    }
                }
            }
            else
            {
                string strtemp;

                part1 = part2;

                try
                {
                    // An empty argument is replaced by the text from RecordTableEnumerator.b
                    // before the numeric parse.
                    if (part1 == "")
                    {
                        strtemp = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
                    }
                    else
                    {
                        strtemp = ParseOperand(part1);
                    }
                }
                catch (Exception ex)
                {
                    if (ThrowOnError)
                    {
                        if (GetLastError() != null)
                        {
                            throw GetLastError();
                        }
                    }

                    return ex.Message;
                }

                if (strtemp.Length > 0)
                {
                    if (double.TryParse(strtemp,
                                    NumberStyles.AllowLeadingWhite |
                                    NumberStyles.AllowTrailingWhite |
                                    NumberStyles.AllowLeadingSign |
                                    NumberStyles.AllowTrailingSign |
                                    NumberStyles.AllowDecimalPoint |
                                    NumberStyles.AllowThousands |
                                    NumberStyles.AllowExponent,
                                    null, out p))
                    {
                        max = System.Math.Max(max, p);
                    }
                }
            }
        }
        // The starting value left untouched means no numeric value was found, so the result is an
        // empty string.
        if (max == double.MinValue)
        {
            return "";
        }

        return max.ToString();
    }
}
