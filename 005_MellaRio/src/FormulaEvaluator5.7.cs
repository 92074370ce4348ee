/*
 * Evaluates spreadsheet formula functions: each public method receives one function's raw argument
 * text, splits it with SplitArguments2 or ExpandCellRange, cleans the pieces with NormalizeToken
 * and returns its result as a string. Bad input mostly does not throw; it comes back as an entry
 * of the aiek table, chosen by index fields such as DefaultIndex, EmptyIndex, aigd, aiex or aicy,
 * or as a string from RecordTableEnumerator.b. NormalizeReference is the exception and throws
 * ArgumentException when it gets the wrong number of arguments. ResolveSheetReference and
 * ResolveNestedText catch errors, rethrow GetPendingException when aigo is set, and otherwise
 * return the message text.
 */
using LanvoDex.General;
using System;
using MellaRio.Core.Spreadsheet.Collections;
using System.Globalization;
/// <summary>
/// 公式计算
/// </summary>
internal partial class FormulaEvaluator5 : IDisposable
{
    /// <summary>
    /// Takes four integer arguments: sample count, sample size, population count and population
    /// size. It checks that they are consistent, then combines three ComputeProductRatio values
    /// into one probability.
    /// </summary>
    public string HypergeometricProbability(string A_0)
    {
        double num;
        double num2;
        double num3;
        double num4;
        int num6;
        int num7;
        int num8;
        int num9;
        int num10;
        // The call needs exactly four arguments; any other count returns the DefaultIndex entry of
        // aiek.
        string[] array = this.SplitArguments2(A_0);
        int length = array.GetLength(0);
        if (length != 4)
        {
            return this.aiek[this.DefaultIndex];
        }
        num = 0.0;
        num2 = 0.0;
        num3 = 0.0;
        num4 = 0.0;
        double num5 = 0.0;
        num6 = 0;
        while (num6 < length)
        {
            array[num6] = this.NormalizeToken(array[num6]);
            num6 = (num6 + 1);
        }
        // NumberStyles.Integer rejects decimals, so an argument such as "2.5" fails to parse and
        // the method returns "0" instead of an error entry.
        if (double.TryParse(array[0], NumberStyles.Integer, null, out num) == false)
        {
            return num5.ToString();
        }
        if (double.TryParse(array[1], NumberStyles.Integer, null, out num2) == false)
        {
            return num5.ToString();
        }
        if (double.TryParse(array[2], NumberStyles.Integer, null, out num3) == false)
        {
            return num5.ToString();
        }
        if (double.TryParse(array[3], NumberStyles.Integer, null, out num4) == false)
        {
            return num5.ToString();
        }
        // The parsed values are already whole numbers, so casting to int loses only magnitudes
        // beyond the int range.
        num7 = (int)num;
        num8 = (int)num2;
        num9 = (int)num3;
        num10 = (int)num4;
        // These checks require 0 <= num7 <= num8, 0 <= num9 <= num10, num7 <= num9 and num8 <=
        // num10. For example, arguments 1, 4, 3, 10 pass, but 5, 4, 3, 10 fail at the num8 < num7
        // check.
        if (num7 < 0)
        {
            return this.aiek[this.EmptyIndex];
        }
        if (num8 < num7)
        {
            return this.aiek[this.EmptyIndex];
        }
        if (num9 < 0)
        {
            return this.aiek[this.EmptyIndex];
        }
        if (num10 < num9)
        {
            return this.aiek[this.EmptyIndex];
        }
        if (num7 > num9)
        {
            return this.aiek[this.EmptyIndex];
        }
        if (num8 > num10)
        {
            return this.aiek[this.EmptyIndex];
        }
        // The ratio pairs the sample count with the population count, the remaining sample with
        // the remaining population (num8-num7 with num10-num9), and divides by the ratio for the
        // whole sample and population.
        num5 = this.ComputeProductRatio(num7, num9) * this.ComputeProductRatio((num8 - num7), (num10 - num9)) / this.ComputeProductRatio(num8, num10);
        return num5.ToString();
    }
    /// <summary>
    /// Behaves as a conditional over two or three comma-style parts. The first part is the test,
    /// the second is returned when the test is true, and the third, or aieh when there is no third,
    /// is returned when the test is false.
    /// </summary>
    public string ResolveSheetReference(string A_0)
    {
        string text = "";
        double num;
        string[] array2 = new string[0];
        // Non-empty input must contain the argument separator or ':'; otherwise the aigd error
        // entry of aiek is returned.
        if ((A_0.Length <= 0))
        {
            array2 = this.ExpandCellRange(A_0);
        }
        else
        {
            if (!(A_0.IndexOfAny(new Char[] { this.GetArgumentSeparator(), ':' }) == -1))
            {
                array2 = this.ExpandCellRange(A_0);
            }
            else
            {
                return this.aiek[this.aigd];
            }
        }
        // With fewer than two parts there is no value to return, so the aigd entry is returned.
        if (array2.GetLength(0) < 2)
        {
            return this.aiek[this.aigd];
        }
        try
        {
            text = this.NormalizeToken(array2[0]);
            num = 0.0;
            // The test counts as true if it equals TrueText or parses to a non-zero number. "2"
            // selects the second part and "0" does not.
            if (text == this.TrueText || (double.TryParse(text, NumberStyles.Any, null, out num) && num != 0.0))
            {
                return this.NormalizeToken(array2[1]);
            }
            // The test counts as false if it equals aieh, is empty, or parses to zero.
            if (text == this.aieh || text.Length == 0 || (double.TryParse(text, NumberStyles.Any, null, out num) && num == 0.0))
            {
                if (array2.GetLength(0) == 3)
                {
                    return this.NormalizeToken(array2[2]);
                }
                return this.aieh;
            }
            // If the test is neither true nor false, the text between the first and last QuoteText
            // is compared with each aiek entry, so a quoted error value passes through unchanged.
            if (array2[0].Contains(this.QuoteText))
            {
                int start = array2[0].IndexOf(this.QuoteText) + 1;
                int end = array2[0].LastIndexOf(this.QuoteText) - 1;
                string text2 = array2[0].Substring(start, end - start + 1);
                string[] array = this.aiek;
                for (int v = 0; v < array.Length; v++)
                {
                    if (text2.Equals(array[v]))
                    {
                        return array[v];
                    }
                }
            }
            return RecordTableEnumerator.b("", 16);
        }
        catch (Exception ex)
        {
            // When aigo is set and an exception is pending, that exception takes precedence over
            // the local error message.
            if (this.aigo && this.GetPendingException() != null)
            {
                throw this.GetPendingException();
            }
            text = ex.Message;
        }
        return text;
    }
    /// <summary>
    /// Takes a range with a ':', an optional row offset and an optional column offset (both default
    /// to 1), and builds a single-cell address inside that range.
    /// </summary>
    public string OffsetCellAddress(string A_0)
    {
        string text;
        string text2;
        int num;
        double num2;
        int num3;
        int num4;
        int num5;
        int num6;
        int num7;
        int num8;
        // Between one and three arguments are accepted; zero or more than three returns the
        // DefaultIndex entry.
        string[] array = this.SplitArguments2(A_0);
        int num9 = array.GetLength(0);
        if (num9 > 3)
        {
            return this.aiek[this.DefaultIndex];
        }
        if (num9 == 0)
        {
            return this.aiek[this.DefaultIndex];
        }
        text2 = array[0];
        // Quotes are removed before the ':' is searched for; a range without ':' returns the aiex
        // entry.
        text2 = text2.Replace(this.QuoteText, "");
        num = text2.IndexOf(":");
        if (num == -1)
        {
            return this.aiek[this.aiex];
        }
        if (A_0.IndexOf(RecordTableEnumerator.b("", 7)) > -1)
        {
            return RecordTableEnumerator.b("", 7);
        }
        if (A_0.IndexOf(RecordTableEnumerator.b("", 7)) > -1)
        {
            return RecordTableEnumerator.b("", 7);
        }
        text = this.EscapeBangs(text2);
        if (num9 == 1)
        {
            num3 = 1;
        }
        else if (double.TryParse(this.NormalizeToken(array[1]), NumberStyles.Integer, null, out num2))
        {
            num3 = (int)num2;
        }
        else
        {
            num3 = -1;
        }
        if (num9 <= 2)
        {
            num4 = 1;
        }
        else if (double.TryParse(this.NormalizeToken(array[2]), NumberStyles.Integer, null, out num2))
        {
            num4 = (int)num2;
        }
        else
        {
            num4 = -1;
        }
        // A value of -1 marks an offset that did not parse, so a literal -1 argument takes the
        // same error path.
        if (num3 == -1 || num4 == -1)
        {
            return RecordTableEnumerator.b("", 7);
        }
        num5 = this.ParseTokenId(text2.Substring(0, num));
        num6 = this.ParseTokenId(text2.Substring((num + 1)));
        num7 = this.ColumnLetterToNumber(text2.Substring(0, num));
        num8 = this.ColumnLetterToNumber(text2.Substring((num + 1)));
        // Each offset may not exceed the range's span. For example, if ParseTokenId gives 2 and 6
        // for the corners and ColumnLetterToNumber gives 2 and 4, then offsets 5 and 3 pass, and 6
        // or 4 fail.
        if (num3 > num6 - num5 + 1 || num4 > num8 - num7 + 1)
        {
            return RecordTableEnumerator.b("", 7);
        }
        // The offsets are 1-based from the first corner: with the values above, offsets 2 and 3
        // give 3 and 4. These are then formatted with the escaped sheet text.
        num3 = this.ParseTokenId(text2.Substring(0, num)) + num3 - 1;
        num4 = this.ColumnLetterToNumber(text2.Substring(0, num)) + num4 - 1;
        return this.NormalizeToken(string.Format(RecordTableEnumerator.b("", 7), Rectangle2.ToColumnName(num4), num3, text));
    }
    /// <summary>
    /// Converts a reference argument into a normalized address. It keeps any leading prefix,
    /// converts R1C1 form when the second argument is aieh, and resolves defined names or cells
    /// that are not plain addresses.
    /// </summary>
    public string NormalizeReference(string A_0)
    {
        // Only text ending in character code 146 is normalized before splitting.
        if (A_0[A_0.Length - 1] == 146)
        {
            A_0 = this.NormalizeToken(A_0);
        }
        string[] array = this.SplitArguments2(A_0);
        // One or two arguments are required; anything else throws instead of returning an error
        // entry.
        if (array.Length == 0 || array.Length > 2)
        {
            throw new ArgumentException("");
        }
        array[0] = array[0].ToUpper();
        this.NormalizeSheetRefs(ref array[0]);
        // The leading token found by ExtractLeadingToken is removed here and put back in front of
        // the result later as text.
        string text = this.ExtractLeadingToken(array[0].Replace(this.QuoteText, ""));
        if (!string.IsNullOrEmpty(text))
        {
            array[0] = array[0].Replace(text, "");
        }
        // The first argument is read as R1C1 form: "R3C2" splits on 'R' and 'C' into "3" and "2",
        // which become ToColumnName(2) followed by "3". A second corner after ':' is converted the
        // same way.
        if (array.Length == 2 && array[1] == this.aieh)
        {
            bool flag = array[0].StartsWith(this.QuoteText) && array[0].EndsWith(this.QuoteText);
            string value = array[0].ToUpper().Replace(this.QuoteText, "");
            string[] array3 = value.Split(new char[]
            {
                ':'
            }, StringSplitOptions.RemoveEmptyEntries);
            string[] array4 = array3[0].Split(new char[]
            {
                'R',
                'C'
            }, StringSplitOptions.RemoveEmptyEntries);
            if (array3.Length > 2)
            {
                return RecordTableEnumerator.b("", 3);
            }
            array[0] = Rectangle2.ToColumnName(Convert.ToInt32(array4[1])) + array4[0];
            if (array3.Length == 2)
            {
                string text2 = this.ExtractLeadingToken(array3[1]);
                if (!string.IsNullOrEmpty(text2))
                {
                    array3[1] = array3[1].Replace(text2, "");
                }
                string[] array5 = array3[1].Split(new char[]
                {
                    'R',
                    'C'
                }, StringSplitOptions.RemoveEmptyEntries);
                array[0] = array[0] + RecordTableEnumerator.b("", 3) + Rectangle2.ToColumnName(Convert.ToInt32(array5[1])) + array5[0];
            }
            // If the argument was quoted before conversion, the converted address is quoted again.
            if (flag)
            {
                array[0] = this.QuoteText + array[0] + this.QuoteText;
            }
        }
        string text3 = string.Empty;
        // Quoted input keeps its unquoted text with the prefix, text that is not a valid address
        // stays as it is, and a valid address is looked up.
        if (array[0].StartsWith(this.QuoteText))
        {
            text3 = text + array[0].Replace(this.QuoteText, "");
        }
        else if (!this.IsValidRangeAddress(array[0]))
        {
            text3 = array[0];
        }
        else
        {
            string text4 = "";
            text3 = this.NormalizeToken(text + array[0]);
            // Defined names are checked before TryResolveCell. A hit is upper-cased, has the
            // separator string removed and is re-prefixed unless it starts with '!'.
            if (this.GetDefinedNames().Contains(text3.ToUpper()))
            {
                text3 = Convert.ToString(this.GetDefinedNames()[text3.ToUpper()]);
                text3 = text3.ToUpper();
                text3 = text3.Replace(RecordTableEnumerator.b("", 3), "");
                this.NormalizeSheetRefs(ref text3);
                if (!text3.StartsWith("!"))
                {
                    text3 = text + text3;
                }
            }
            else if (this.TryResolveCell(text3.ToUpper(), out text4))
            {
                text3 = Convert.ToString(text4);
                text3 = text3.ToUpper();
                text3 = text3.Replace(RecordTableEnumerator.b("", 3), "");
                this.NormalizeSheetRefs(ref text3);
                if (!text3.StartsWith("!"))
                {
                    text3 = text + text3;
                }
            }
            else
            {
                if (this.IsValidRangeAddress(text3))
                {
                    return this.NormalizeToken(text3);
                }
                return text3;
            }
        }
        // A result that is still not a valid address gets one more lookup; if both lookups miss,
        // the separator string from RecordTableEnumerator.b is returned.
        if (!this.IsValidRangeAddress(text3))
        {
            string text5 = "";
            if (this.GetDefinedNames().Contains(text3.ToUpper()))
            {
                text3 = Convert.ToString(this.GetDefinedNames()[text3.ToUpper()]);
            }
            else if (this.TryResolveCell(text3.ToUpper(), out text5))
            {
                text3 = Convert.ToString(text5);
            }
            else
            {
                return RecordTableEnumerator.b("", 3);
            }
            if (!text3.StartsWith("!"))
            {
                text3 = text + text3;
            }
        }
        // Only results without that separator string go through NormalizeToken.
        if (!text3.Contains(RecordTableEnumerator.b("", 3)))
        {
            return this.NormalizeToken(text3);
        }
        return text3;
    }
    /// <summary>
    /// Parses one number and, for a negative input, adds 1 before flooring the magnitude. For
    /// example, -2.5 gives -Floor(3.5) = -3 and 2.5 gives Floor(2.5) = 2. Input that does not parse
    /// returns "0".
    /// </summary>
    public string CeilingToMultiple(string A_0)
    {
        double num;
        double num2;
        double num3;
        double num6;
        int num7;
        A_0 = this.NormalizeToken(A_0);
        if (double.TryParse(A_0, NumberStyles.Any, null, out num) == false)
        {
            return 0.0.ToString();
        }
        if (num < 0.0)
        {
            num7 = 1;
            num2 = -1.0;
        }
        else
        {
            num7 = 0;
            num2 = 1.0;
        }
        num3 = (double)num7;
        num6 = (num2 * Math.Floor(num3 + Math.Abs(num)));
        return num6.ToString("0.##########");
    }
    /// <summary>
    /// Computes the least-squares intercept, treating the first list as y values and the second as
    /// x values. The lists must be non-empty and of equal length.
    /// </summary>
    public string ComputeLinearIntercept(string A_0)
    {
        double num;
        double num2;
        double num3;
        double num6;
        string[] array = this.SplitArguments2(A_0);
        int length = array.GetLength(0);
        if (length != 2)
        {
            return this.aiek[this.DefaultIndex];
        }
        double[] array2 = this.ParseNumericList(array[0]);
        double[] array3 = this.ParseNumericList(array[1]);
        int length2 = array3.GetLength(0);
        if (length2 <= 0)
        {
            return this.aiek[this.DefaultIndex];
        }
        if (length2 != array2.GetLength(0))
        {
            return this.aiek[this.DefaultIndex];
        }
        num2 = 0.0;
        num3 = 0.0;
        int num10 = 0;
        while (num10 < length2)
        {
            // num2 becomes the mean of x and num3 the mean of y.
            num2 += ((double)array3[num10]);
            num3 += ((double)array2[num10]);
            num10 = (num10 + 1);
        }
        num2 /= ((double)length2);
        num3 /= ((double)length2);
        num = 0.0;
        num6 = 0.0;
        num10 = 0;
        // num collects the sum of (x - mean x)(y - mean y), and num6 the sum of (x - mean x)
        // squared; their ratio is the slope.
        while (num10 < length2)
        {
            double num12 = (((double)array3[num10]) - num2);
            num += (num12 * (((double)array2[num10]) - num3));
            num6 += (num12 * num12);
            num10 = (num10 + 1);
        }
        // For x = [1, 2] and y = [2, 4]: the means are 1.5 and 3, num = 1 and num6 = 0.5, so the
        // slope is 2 and the intercept is 3 - 2 * 1.5 = 0.
        return (num3 - ((num / num6) * num2)).ToString();
    }
    /// <summary>
    /// Rewrites the text in place, one segment at a time, and returns the fully rewritten text.
    /// </summary>
    internal string ResolveNestedText(string A_0)
    {
        int num;
        int num2;
        string text;
        try
        {
            if (this.IsEmpty(A_0))
            {
                return A_0;
            }
            // The finally block decreases NestingDepth on every exit from the try, including the
            // error returns.
            this.NestingDepth++;
            num = this.FindLastDelimiter(A_0);
            while (num > 0)
            {
                // Each segment runs from the delimiter position through the next ListSeparator;
                // without a separator, the aicy entry is returned.
                num2 = A_0.Substring(num).IndexOf(this.ListSeparator);
                if (num2 == -1)
                {
                    return this.aiek[this.aicy];
                }
                // If the delimiter is at 5 and the separator 3 characters later, characters 5 to 8
                // are expanded, normalized and spliced back. The loop then searches again until
                // FindLastDelimiter returns 0 or less.
                text = A_0.Substring(num, num2 + 1);
                text = this.ExpandFormulas(text);
                this.NormalizeArgument(ref text);
                A_0 = A_0.Substring(0, num) + text + A_0.Substring(num + num2 + 1);
                num = this.FindLastDelimiter(A_0);
            }
        }
        catch (Exception ex)
        {
            if (this.aigo && this.GetPendingException() != null)
            {
                throw this.GetPendingException();
            }
            return ex.Message;
        }
        finally
        {
            this.NestingDepth--;
        }
        return A_0;
    }
}
