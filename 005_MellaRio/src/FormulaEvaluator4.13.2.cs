/*
 * Spreadsheet-style worksheet functions that each take one raw argument string and return their
 * result as text. Most split the string with SplitTokens, resolve each operand through
 * EvaluateOperand, parse it as a double and then compute. PowerFromRange and ProductOfValues
 * expand ranges with ExpandRangeCells. Bad argument counts or unparsable operands return an entry
 * of the aidp table (at ResultIndex, DefaultResultIndex or aiec) instead of throwing. Some paths
 * instead return "0" or an exception message.
 */
using System;


internal partial class FormulaEvaluator4 : System.IDisposable
{
    /// <summary>
    /// 百分比排位
    /// </summary>
    public string Percentile(string args)
    {
        // Operands are the data set, the value to rank and an optional digit count, which defaults
        // to 3.
        string[] parts = SplitTokens(args);
        double value, digits, rank;
        double[] values;
        int count, n, duplicates;
        string s;

        if (parts.GetLength(0) != 2 && parts.GetLength(0) != 3) return aidp[ResultIndex];
        digits = 3;
        s = EvaluateOperand(parts[1]);
        if (!Double.TryParse(s, System.Globalization.NumberStyles.Any, null, out value))
            return aidp[aiec];
        if (parts.GetLength(0) == 3)
        {
            s = EvaluateOperand(parts[2]);
            if (!Double.TryParse(s, System.Globalization.NumberStyles.Integer, null, out digits))
                return aidp[aiec];
        }

        // Ranking works on the sorted data. The first element greater than the value sets the
        // rank, and rank stays 1 when no element exceeds it.
        values = ParseNumericValues(parts[0]);
        count = values.GetLength(0);
        Array.Sort<double>(values);
        rank = 1;
        n = 0;
        while (n < count)
        {
            if (values[n] > value)
            {
                duplicates = 0;
                while (duplicates + n < count && values[duplicates + n] == value)
                    duplicates++;
                // Example: data {1,2,3,4} and value 2 gives n = 2, so rank is 1/3. Because
                // values[1] is not below 2, no interpolation follows.
                rank = (double)(n - 1) / (double)(count - duplicates - 1);
                // The value lies strictly between two data points. The rank is blended between
                // n/(count-1) and the rank above, weighted by how far the value sits past
                // values[n-1]. Example: {1,2,3,4} with 2.5 gives 2/3 + (1/3 - 2/3) * 0.5 = 0.5.
                if (n > 0 && values[n - 1] < value)
                {
                    double b = (double)n / (double)(count - 1);
                    rank = b + (rank - b) * (1 - (value - values[n - 1]) / (values[n] - values[n - 1]));
                }
                break;
            }
            n++;
        }
        // The format string is the prefix returned by RecordTableEnumerator.b followed by digits
        // '#' placeholders, so digits controls how many optional decimal digits appear.
        s = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + new string('#', (int)digits);
        return rank.ToString(s);
    }

    /// <summary>
    /// 排列数
    /// </summary>
    public string RangeProduct(string args)
    {
        // Returns the product of the chosen largest integers up to number, so number = 5 and
        // chosen = 2 multiplies 4 * 5 = 20.
        string[] parts = SplitTokens(args);

        int number, chosen, n;
        double total, chosenValue, product;

        if (parts.GetLength(0) != 2) return aidp[DefaultResultIndex];
        if (!double.TryParse(EvaluateOperand(parts[0]), System.Globalization.NumberStyles.Any, null, out total))
            return aidp[aiec];
        if (!double.TryParse(EvaluateOperand(parts[1]), System.Globalization.NumberStyles.Any, null, out chosenValue))
            return aidp[aiec];

        // Adding 0.1 before truncating lets values just under an integer, such as 4.9999, count as
        // that integer.
        chosen = (int)(chosenValue + 0.1);
        number = (int)(total + 0.1);
        product = 1;
        // When chosen is 0, n starts above number, the loop is skipped and the product stays 1.
        n = number - chosen + 1;

        while (n <= number)
        {
            product *= n;
            n++;
        }

        return product.ToString();
    }

    /// <summary>
    /// 圆周率 π
    /// </summary>
    public string Pi(string args)
    {
        // The arguments are ignored.
        return Math.PI.ToString();
    }

    /// <summary>
    /// 贷款每期付款额
    /// </summary>
    public string LoanPayment(string args)
    {
        // Operands are rate, number of periods, present value, optional future value and optional
        // payment-timing flag. Missing optional values stay 0.
        string[] A = SplitTokens(args);

        int n;
        double rate = 0, periods = 0, presentValue = 0, futureValue = 0, type = 0, payment, z;

        if (A.GetLength(0) != 5 && A.GetLength(0) != 4 && A.GetLength(0) != 3) return aidp[ResultIndex];
        n = 0;
        while (n < A.GetLength(0))
        {
            A[n] = EvaluateOperand(A[n]);
            n++;
        }
        if (!double.TryParse(A[0], System.Globalization.NumberStyles.Any, null, out rate))
            return aidp[aiec];
        if (!double.TryParse(A[1], System.Globalization.NumberStyles.Any, null, out periods))
            return aidp[aiec];
        if (!double.TryParse(A[2], System.Globalization.NumberStyles.Any, null, out presentValue))
            return aidp[aiec];
        if (A.GetLength(0) != 3 && !double.TryParse(A[3], System.Globalization.NumberStyles.Any, null, out futureValue))
            return aidp[aiec];
        if (A.GetLength(0) > 4 && !double.TryParse(A[4], System.Globalization.NumberStyles.Any, null, out type))
            return aidp[aiec];
        // Any timing value with magnitude above 0.5 means payment at the start of each period (1).
        // Anything else means at the end (0).
        if (Math.Abs(type) > 0.5) type = 1;
        else type = 0;
        z = Math.Pow(1 + rate, periods);
        // With z = (1+rate)^periods, rate 0.1, 2 periods, present value 100 and type 0 give 0.1 *
        // 121 / (1 - 1.21) ≈ -57.62, so a positive present value yields a negative payment.
        payment = rate * (futureValue + presentValue * z) / ((1 + rate * type) * (1 - z));

        return payment.ToString();
    }

    /// <summary>
    /// 泊松分布
    /// </summary>
    public string PoissonProbability(string args)
    {
        // Operands are x, the mean, and a flag that selects the cumulative form only when its
        // evaluated text equals trueText.
        string[] A = SplitTokens(args);

        int i, k, n;
        double x, mean, cumulative, probability = 0, factorial, power;

        if (A.GetLength(0) != 3)
            return aidp[ResultIndex];
        i = 0;
        while (i < A.GetLength(0))
        {
            A[i] = EvaluateOperand(A[i]);
            i++;
        }
        // Unparsable x or mean returns "0" rather than an aidp entry.
        if (!Double.TryParse(A[0], System.Globalization.NumberStyles.Any, null, out x))
            return probability.ToString();
        if (!Double.TryParse(A[1], System.Globalization.NumberStyles.Any, null, out mean))
            return probability.ToString();
        if (A[2] == trueText)
            cumulative = 1;
        else
            cumulative = 0;
        // x is truncated toward zero, so 2.9 is treated as 2.
        k = (int)x;

        if (cumulative != 0)
        {
            factorial = 1;
            power = 1;
            n = 0;
            // Each term mean^n/n! is added before factorial and power advance, so term n uses n!
            // and mean^n. Example: mean 2 and k = 1 sum 1 + 2 = 3, then multiply by e^-2 ≈ 0.406.
            while (n <= k)
            {
                probability += power / factorial;
                factorial *= n + 1;
                power *= mean;
                n++;
            }
            probability = Math.Exp(-mean) * probability;
        }
        else
        {
            factorial = 1;
            // The factorial loop starts at 2, so k of 0 or 1 leaves k! at 1.
            n = 2;
            while (n <= k)
            {
                factorial *= n;
                n++;
            }
            probability = Math.Exp(-mean) * Math.Pow(mean, (double)k) / factorial;
        }

        return probability.ToString();
    }

    /// <summary>
    /// 幂运算
    /// </summary>
    public string PowerFromRange(string args)
    {
        double result = 0, number, power;
        string numberText, powerText;
        string[] cells;

        // A non-empty argument that starts with a non-letter and holds neither the list separator
        // nor ':' is rejected. Cell references that start with a letter still pass.
        if (args.Length > 0 && !char.IsLetter(args[0])
            && args.IndexOfAny(new char[] { GetListSeparator(), ':' }) == -1)
            return aidp[DefaultResultIndex];

        cells = ExpandRangeCells(args);
        // The expanded argument must yield exactly two cells: the base, then the exponent.
        if (cells.GetLength(0) != 2) return aidp[DefaultResultIndex];
        try { numberText = EvaluateOperand(cells[0]); powerText = EvaluateOperand(cells[1]); }
        catch (Exception e1)
        {
            // When aift is set and a pending exception exists, that exception is rethrown.
            // Otherwise the caught exception's message is returned as the result.
            if (aift && GetPendingException() != null)
                throw GetPendingException();
            string s = e1.Message;
            return s;
        }
        // These styles accept signs, decimal point, thousands separators, exponent and surrounding
        // spaces, but not currency symbols, parentheses or hex. An unparsable operand returns "0".
        if (!double.TryParse(numberText, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, null, out number)) return result.ToString();
        if (!double.TryParse(powerText, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, null, out power)) return result.ToString();
        result = System.Math.Pow(number, power);
        return result.ToString();
    }

    /// <summary>
    /// 每期付款额与现金流值之差
    /// </summary>
    public string LoanPaymentDifference(string args)
    {
        // Operands are rate, period, number of periods, present value, optional future value and
        // optional timing flag. The payment below uses the same formula as LoanPayment.
        string[] l3 = SplitTokens(args);

        int y;
        double rate, period, periods, presentValue, futureValue = 0, type = 0, factor, payment, cashFlow, difference;

        if (l3.Length != 6 && l3.Length != 5 && l3.Length != 4)
            return aidp[ResultIndex];

        y = 0;
        while (y < l3.Length)
        {
            l3[y] = EvaluateOperand(l3[y]);
            y++;
        }

        if (!double.TryParse(l3[0], System.Globalization.NumberStyles.Any, null, out rate))
        {
            return aidp[aiec];
        }

        if (!double.TryParse(l3[1], System.Globalization.NumberStyles.Any, null, out period))
        {
            return aidp[aiec];
        }

        if (!double.TryParse(l3[2], System.Globalization.NumberStyles.Any, null, out periods))
        {
            return aidp[aiec];
        }

        if (!double.TryParse(l3[3], System.Globalization.NumberStyles.Any, null, out presentValue))
        {
            return aidp[aiec];
        }

        if (l3.Length != 4 && !double.TryParse(l3[4], System.Globalization.NumberStyles.Any, null, out futureValue))
        {
            return aidp[aiec];
        }

        if (l3.Length > 5 && !double.TryParse(l3[5], System.Globalization.NumberStyles.Any, null, out type))
        {
            return aidp[aiec];
        }

        if (System.Math.Abs(type) > 0.5)
        {
            type = 1;
        }
        else
        {
            type = 0;
        }

        factor = System.Math.Pow(1 + rate, periods);
        payment = rate * (futureValue + presentValue * factor) / ((1 + rate * type) * (1 - factor));
        cashFlow = 0;
        // CalculateCashFlowValue receives the original argument string, not the evaluated tokens.
        // If its result does not parse, TryParse leaves cashFlow at 0, so the payment itself is
        // returned.
        double.TryParse(CalculateCashFlowValue(args), System.Globalization.NumberStyles.Any, null, out cashFlow);
        difference = payment - cashFlow;
        return difference.ToString();
    }

    /// <summary>
    /// 区间内数值求和
    /// </summary>
    public string LookupInterpolation(string args)
    {
        // Values from the second operand that fall inside the inclusive range from the third
        // operand to the optional fourth are summed. The first operand is not read.
        string[] A_ = SplitTokens(args);

        int n2, count;
        double lower, upper, sum, item;
        double[] L, L2;
        string text;

        if (A_.GetLength(0) != 3 && A_.GetLength(0) != 4)
            return aidp[ResultIndex];

        text = EvaluateOperand(A_[2]);
        if (!Double.TryParse(text, System.Globalization.NumberStyles.Any, null, out lower))
            return aidp[aiec];
        // With only three operands, upper equals lower, so only values exactly equal to it are
        // summed.
        upper = lower;
        if (A_.GetLength(0) == 4)
        {
            text = EvaluateOperand(A_[3]);
            // Parse failure is not checked here, so an unparsable fourth operand leaves upper at
            // 0.
            Double.TryParse(text, System.Globalization.NumberStyles.Any, null, out upper);
        }

        L = ParseNumericValues(A_[1]);
        L2 = ParseNumericValues(A_[1]);
        count = L2.GetLength(0);
        if (count != L.GetLength(0))
            return aidp[ResultIndex];

        sum = 0;
        n2 = 0;
        while (n2 < count)
        {
            item = L2[n2];
            // Example: values {1,5,8} with lower 2 and upper 8 sum 5 + 8 = 13.
            if (item >= lower && item <= upper)
                sum += L[n2];
            n2++;
        }

        return sum.ToString();
    }

    /// <summary>
    /// 乘积
    /// </summary>
    public string ProductOfValues(string args)
    {
        double product = 1, number;
        bool empty = true;
        string text, part;
        string[] parts, cells;

        // PrepareArguments may rewrite args before the split.
        PrepareArguments(ref args);
        parts = SplitTokens(args);

        for (int i = 0; i < parts.Length; i++)
        {
            part = parts[i];
            // Parts without ':' are single operands. Parts with ':' are ranges expanded into
            // individual cells.
            if (part.IndexOf(':') <= -1)
            {
                try { text = EvaluateOperand(part); }
                catch (Exception ex)
                {
                    return ex.Message;
                }
                // Blank or non-numeric results are skipped without affecting the product. Example:
                // "2" and A1:A2 with A1 = 3 and A2 blank give 6.
                if (text.Length > 0 && Double.TryParse(text, System.Globalization.NumberStyles.Any, null, out number))
                {
                    product *= number;
                    empty = false;
                }
            }
            else
            {
                cells = ExpandRangeCells(part);
                for (int j = 0; j < cells.Length; j++)
                {
                    try { text = EvaluateOperand(cells[j]); }
                    catch (Exception ex)
                    {
                        return ex.Message;
                    }
                    if (text.Length > 0 && Double.TryParse(text, System.Globalization.NumberStyles.Any, null, out number))
                    {
                        product *= number;
                        empty = false;
                    }
                }
            }
        }

        // When no operand produced a number, the text from RecordTableEnumerator.b is returned
        // instead of the untouched product 1.
        if (empty)
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
        return product.ToString();
    }
}
