/*
 * Evaluates single spreadsheet-style functions: each method takes the raw argument text as one
 * string and returns its result as a string. Most methods split the text with SplitArguments and
 * pass each piece through ParseOperand. They then parse numbers with double.TryParse using
 * NumberStyles.Any and the current culture before computing. Failures return an entry of
 * ErrorMessages chosen by ValueErrorIndex, NotAvailableErrorIndex or ahec, and several methods
 * return something else when IgnoreBlanks is set. Pieces containing a colon are expanded to number
 * arrays by ahiz or to item lists by ahpm.
 */
using LanvoDex;
using System;
using System.Data.OleDb;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;

internal partial class FormulaEvaluator : IDisposable
{
    // Methods

    public string EvaluateFloor(string A_0)
    {
        double num;
        double num3;
        double num4;
        // Exactly two arguments are needed, a value and a step; if either fails to parse, the
        // method returns "0" rather than an error.
        string[] strArray = SplitArguments(A_0);
        int length = strArray.GetLength(0);
        if (length != 2)
        {
            return this.ErrorMessages[this.ValueErrorIndex];
        }
        num4 = 0.0;
        if (double.TryParse(ParseOperand(strArray[0]), NumberStyles.Any, null, out num) && double.TryParse(ParseOperand(strArray[1]), NumberStyles.Any, null, out num3))
        {
            // A zero value returns 0 before the sign check, so a zero value with a zero step is
            // not an error.
            if (num == 0.0)
            {
                return num4.ToString();
            }
            // Mixed signs, and any zero step, give a non-positive product and land here;
            // IgnoreBlanks chooses between the ahec error message and a fixed string.
            if ((num * num3) <= 0.0)
            {
                if (!this.IgnoreBlanks)
                {
                    return this.ErrorMessages[this.ahec];
                }
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(@"»v{hȽ<p,tƭ`TR
", 3);
            }
            // Starts from the step multiple at or below the quotient, then adds the step until it
            // reaches or passes the value, so the result moves away from zero: for 7.5 and 2,
            // Math.Floor(3.75) * 2 = 6, then 6 + 2 = 8; for -7.5 and -2, -6 steps to -8; an exact
            // multiple such as 6 and 2 stays 6.
            double d = Math.Floor((double)(num / num3)) * num3;
            num4 = d;
            if (num3 > 0.0)
            {
                while (num4 < num)
                {
                    num4 += num3;
                }
            }
            else
            {
                while (num4 > num)
                {
                    num4 += num3;
                }
            }
            return num4.ToString();
        }
        return num4.ToString();
    }

    public string EvaluateChar(string A_0)
    {
        string c;
        int num;
        string text = ParseOperand(A_0);
        // int.TryParse accepts only whole numbers, and each code from 1 to 255 becomes the char
        // with that code, so 65 gives "A"; 0, 256 or 65.5 fall to the fixed string.
        if (int.TryParse(text, out num) && (num > 0) && (num < 0x100))
        {
            char ch2 = (char)num;
            c = ch2.ToString();
        }
        else
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ŀʂe${X}x怊Obqʫ<vhȼcXR\n", 4);
        }
        return c;
    }

    public string EvaluateComplementProbability(string A_0)
    {
        double num2;
        double num3;
        int length;
        string text;
        string[] strArray = SplitArguments(A_0);
        if ((length = strArray.GetLength(0)) != 2)
        {
            return this.ErrorMessages[this.ValueErrorIndex];
        }
        double num = 0.0;
        // Both arguments are resolved in place before parsing; if either is not numeric, the
        // method returns "0".
        for (int i = 0; i < length; i++)
        {
            text = strArray[i];
            strArray[i] = ParseOperand(text);
        }
        if (double.TryParse(strArray[0], NumberStyles.Any, null, out num2) && double.TryParse(strArray[1], NumberStyles.Any, null, out num3))
        {
            // A second argument below 1 is rejected; for valid input the result is 1 minus ahib of
            // the two numbers.
            if (num3 < 1.0)
            {
                if (!this.IgnoreBlanks)
                {
                    return this.ErrorMessages[this.ahec];
                }
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\x0082\x0013\x001f+.\x001d7%6\x0007\x0012$,8\"\\\x000f ;H\x0006:;\x001aL\x001a&+\n", 6);
            }
            num = 1.0 - this.ahib(num2, num3);
        }
        return num.ToString();
    }

    public string EvaluateBinaryFunction(string A_0)
    {
        double num;
        double num2;
        int length;
        string[] strArray = SplitArguments(A_0);
        if ((length = strArray.GetLength(0)) != 2)
        {
            return this.ErrorMessages[this.ValueErrorIndex];
        }
        double result = 0.0;
        for (int i = 0; i < length; i++)
        {
            // Unparsable arguments leave result at 0, so "0" is returned instead of an error
            // message; otherwise the value is whatever ahhl returns for the two numbers.
            strArray[i] = ParseOperand(strArray[i]);
        }
        if (double.TryParse(strArray[0], NumberStyles.Any, null, out num) && double.TryParse(strArray[1], NumberStyles.Any, null, out num2))
        {
            result = this.ahhl(num, num2);
        }
        return result.ToString();
    }

    public string EvaluateChiSquare(string A_0)
    {
        string[] strArray = SplitArguments(A_0);
        int length = strArray.GetLength(0);
        if (length != 2)
        {
            return this.ErrorMessages[this.ValueErrorIndex];
        }
        string freq = strArray[0];
        // The first argument is checked as raw text before resolution: with IgnoreBlanks set, it
        // must contain a colon or a fixed string is returned.
        if ((freq.IndexOf(':') <= -1) && this.IgnoreBlanks)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ņ\x0082\x0005-4-w", 5);
        }
        double alpha = 0.99555;
        // Both arguments become number arrays through ahiz; the second array sets the count and
        // must be non-empty, and the first must match its length.
        double[] e = ahiz(strArray[0]);
        double[] c = ahiz(strArray[1]);
        int count = c.GetLength(0);
        if (count <= 0)
        {
            return this.ErrorMessages[this.ValueErrorIndex];
        }
        if (e.GetLength(0) != count)
        {
            return this.ErrorMessages[this.ValueErrorIndex];
        }
        double num3 = 0.0;
        // Sums (first - second)^2 / second per position, e.g. {10, 20} against {15, 15} gives
        // 25/15 + 25/15 ≈ 3.333, which is passed to ahib with the fixed 0.99555 and subtracted
        // from 1.
        for (int i = 0; i < count; i++)
        {
            double num5 = e[i] - c[i];
            num3 += (num5 * num5) / c[i];
        }
        double num2 = 1.0 - this.ahib(num3, alpha);
        return num2.ToString();
    }

    public string EvaluateIndexedItem(string A_0)
    {
        int num;
        string[] strArray = SplitArguments(A_0);
        if (strArray.Length < 2)
        {
            return this.ErrorMessages[this.ValueErrorIndex];
        }
        string text = ParseOperand(strArray[0]);
        // The first argument is a 1-based position among the remaining arguments: for 2, x, y, z
        // it selects y, which is then resolved; 0, 4 or a non-integer there returns a fixed
        // string.
        if (!int.TryParse(text, out num) || ((num < 1) || (num > (strArray.Length - 1))))
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(@"é½eί2Ħè:uÑ§Ì­
", 4);
        }
        return ParseOperand(strArray[num]);
    }

    public string EvaluateColumnNumber(string A_0)
    {
        int num;
        int num2;
        // With no argument, or an empty one, the key in CurrentKey is used; a given argument goes
        // to ParseColumnIndex as raw text, without ParseOperand.
        if (A_0 == null)
        {
            num = ParseColumnIndex(this.CurrentKey);
            return num.ToString();
        }
        if (A_0.Length == 0)
        {
            num = ParseColumnIndex(this.CurrentKey);
            return num.ToString();
        }
        num2 = ParseColumnIndex(A_0);
        return num2.ToString();
    }

    public string EvaluateLookup(string A_0)
    {
        double num;
        double num2;
        int i;
        int num5;
        string[] strArray = SplitArguments(A_0);
        int length = strArray.GetLength(0);
        // A wrong argument count reports the NotAvailableErrorIndex message, while non-numeric
        // arguments report the ahec message.
        if (length != 2)
        {
            return this.ErrorMessages[this.NotAvailableErrorIndex];
        }
        if (double.TryParse(ParseOperand(strArray[0]), NumberStyles.Any, null, out num) && double.TryParse(ParseOperand(strArray[1]), NumberStyles.Any, null, out num2))
        {
            // Adding 0.1 before the truncating cast absorbs floating error just below a whole
            // number, so 2.99999 becomes 3, while 3.5 still becomes 3.
            i = (int)(num2 + 0.1);
            num5 = (int)(num + 0.1);
            // The second argument is passed as the first parameter of Combination and the first
            // argument as the second; with IgnoreBlanks set, a first argument smaller than the
            // second returns a fixed string instead.
            if ((num5 < i) && this.IgnoreBlanks)
            {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
            }
            double num3 = this.Combination(i, num5);
            return num3.ToString();
        }
        return this.ErrorMessages[this.ahec];
    }

    public string EvaluateUnquote(string A_0)
    {
        string text4;
        string str;
        // The builder opens with quoteMark, and quoted pieces are appended without their leading
        // quote, so adjacent pieces merge into one quoted string.
        StringBuilder builder = new StringBuilder(this.quoteMark);
        string[] strArray;
        if (this.HasBalancedQuotes(A_0))
        {
            strArray = ahpn(A_0);
        }
        else
        {
            strArray = SplitArguments(A_0);
        }
        foreach (string str3 in strArray)
        {
            text4 = str3;
            // Only pieces not starting with the quote character are resolved; quoted literals are
            // kept as written.
            if ((str3.Length == 0) || (str3[0] != this.quoteMark[0]))
            {
                text4 = ParseOperand(str3);
            }
            // Dropping a trailing quote lets the next piece continue inside the same quotes, and
            // the length check keeps the opening quote: with a double-quote mark, pieces "ab" and
            // "cd" take the builder from " to "ab" to "ab and then "abcd".
            if ((builder.Length > 1) && (builder[builder.Length - 1] == this.quoteMark[0]))
            {
                builder.Length--;
            }
            if ((text4.Length > 0) && (text4[0] == this.quoteMark[0]))
            {
                builder.Append(text4.Substring(1));
                continue;
            }
            builder.Append(text4);
        }
        // Adds the closing quote when the last piece was unquoted.
        if (builder[builder.Length - 1] != this.quoteMark[0])
        {
            builder.Append(this.quoteMark);
        }
        str = builder.ToString();
        // If the joined text contains this fixed string, the whole result is replaced by another
        // fixed string.
        if (str.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(@"
", 3)) > -1)
        {
            str = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
        }
        if (!this.IgnoreBlanks)
        {
            return str;
        }
        // With IgnoreBlanks the quotes are stripped: for "abcd" the first quote is at 0 and the
        // last at 5, so Substring(1, 4) returns abcd; the length argument assumes the first quote
        // sits at index 0.
        return str.Substring(str.IndexOf(this.quoteMark) + 1, str.LastIndexOf(this.quoteMark) - 1);
    }

    public string EvaluateNormalStatistic(string A_0)
    {
        double num;
        double num2;
        double num3;
        string[] strArray = SplitArguments(A_0);
        int length = strArray.GetLength(0);
        // Three arguments are required; if any fails to parse, the result stays 0.
        if (length != 3)
        {
            return this.ErrorMessages[this.ValueErrorIndex];
        }
        double num4 = 0.0;
        for (int i = 0; i < length; i++)
        {
            strArray[i] = ParseOperand(strArray[i]);
        }
        if (double.TryParse(strArray[0], NumberStyles.Any, null, out num) && double.TryParse(strArray[1], NumberStyles.Any, null, out num2))
        {
            if (double.TryParse(strArray[2], NumberStyles.Any, null, out num3))
            {
                // The probability passed on is 1 - p + p/2, so p = 0.05 gives 0.975; ahhj decides
                // whether StandardNormalInverse or SolveForQuantile over 0 to 1 computes the
                // quantile.
                if (this.ahhj())
                {
                    num4 = this.StandardNormalInverse(1.0 - num + (num / 2.0));
                }
                else
                {
                    num4 = this.SolveForQuantile((1.0 - num) + (num / 2.0), 0.0, 1.0);
                }
                // The quantile is multiplied by the second argument and divided by the square root
                // of the third, e.g. 2 and 16 halve it.
                num4 = num4 * num2 / Math.Sqrt(num3);
            }
        }
        return num4.ToString();
    }

    public string EvaluateCorrelation(string A_0)
    {
        string[] strArray = SplitArguments(A_0);
        int length = strArray.GetLength(0);
        if (length != 2)
        {
            return this.ErrorMessages[this.ValueErrorIndex];
        }
        double[] numArray = ahiz(strArray[0]);
        double[] numArray2 = ahiz(strArray[1]);
        int count = numArray2.GetLength(0);
        if (count <= 0)
        {
            return this.ErrorMessages[this.ValueErrorIndex];
        }
        if (numArray.GetLength(0) != count)
        {
            return this.ErrorMessages[this.ValueErrorIndex];
        }
        double num4 = 0.0;
        double num5 = 0.0;
        double num6 = 0.0;
        double num7 = 0.0;
        double num8 = 0.0;
        double num10 = 0.0;
        double num2 = 0.0;
        // Computes the Pearson coefficient: means first, then the sum of deviation products over
        // the square root of the product of the squared-deviation sums. For {1, 2, 3} and {2, 4,
        // 6}: means 2 and 4, products 2 + 0 + 2 = 4, squares 2 and 8, sqrt(16) = 4, result 1.
        for (int i = 0; i < count; i++)
        {
            num4 += numArray2[i];
            num5 += numArray[i];
        }
        num4 /= (double)count;
        num5 /= (double)count;
        for (int j = 0; j < count; j++)
        {
            num7 = numArray2[j] - num4;
            num8 = numArray[j] - num5;
            num10 += num7 * num8;
            num6 += num7 * num7;
            num2 += num8 * num8;
        }
        // A constant series makes both the numerator and the denominator 0, and double division
        // then yields NaN as the text result.
        double num = Math.Sqrt((double)(num6 * num2));
        return (num10 / num).ToString();
    }

    public string EvaluateCosine(string A_0)
    {
        // Each wrapper passes Math.Cos or Math.Cosh as a DoubleFunction to ApplyMathFunction and
        // returns its result as text.
        return this.ApplyMathFunction(A_0, new DoubleFunction(Math.Cos)).ToString();
    }
    public string EvaluateHyperbolicCosine(string A_0)
    {
        return this.ApplyMathFunction(A_0, new DoubleFunction(Math.Cosh)).ToString();
    }
    public string EvaluateAggregate(string A_0)
    {
        double num2;
        // Counts the arguments, with ranges expanded item by item, that resolve to non-empty
        // numeric text; e.g. 5, abc and a range whose items resolve to 1, empty and 2 give 3.
        string s = "";
        string[] strArray2;
        string[] strArray;
        int index;      //数组的循环变量
        string str2;
        int rowCount = 0;
        // ahim receives the argument text by reference before splitting, so any change it makes
        // changes the pieces.
        this.ahim(ref A_0);
        strArray2 = SplitArguments(A_0);
        for (int i1 = 0; i1 < strArray2.Length; i1++)
        {
            str2 = strArray2[i1];
            if (str2.IndexOf(':') > -1)
            {
                // A piece containing a colon is expanded by ahpm, and each item is resolved and
                // counted on its own.
                strArray = ahpm(str2);
                for (index = 0; index < strArray.Length; index++)
                {
                    s = strArray[index];
                    try
                    {
                        s = ParseOperand(s);
                    }
                    catch (Exception exception)
                    {
                        // A resolution failure ends the count: with ThrowOnError set and ahii()
                        // non-null, the value from ahii() is thrown; otherwise the exception
                        // message itself becomes the result.
                        if (this.ThrowOnError && (ahii() != null))
                        {
                            throw ahii();
                        }
                        return exception.Message;
                    }
                    if (s.Length <= 0)
                    {
                        continue;
                    }
                    if (!double.TryParse(s, NumberStyles.Any, null, out num2))
                    {
                        continue;
                    }
                    rowCount++;
                }
            }
            else
            {
                try
                {
                    s = ParseOperand(str2);
                }
                catch (Exception exception2)
                {
                    if (this.ThrowOnError && (ahii() != null))
                    {
                        throw ahii();
                    }
                    return exception2.Message;
                }
                if (s.Length <= 0)
                {
                    continue;
                }
                if (!double.TryParse(s, NumberStyles.Any, null, out num2))
                {
                    continue;
                }
                rowCount++;
            }
        }
        return rowCount.ToString();
    }
}
