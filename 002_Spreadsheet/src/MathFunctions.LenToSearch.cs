/*
 * Text functions for spreadsheet formulas: length, lower case, substring, rightmost characters,
 * replace, repeat and case-insensitive wildcard search. Each method takes an ArrayList of already
 * evaluated arguments and reports bad input by returning a CellValue FormulaException instead of
 * throwing. Numeric arguments go through FormulaValueConverter.ConvertToNumberOrError, and any
 * error it gives back is returned unchanged. Positions are 1-based on input and shifted to 0-based
 * before use. A null text argument counts as an empty string in Len, Replace and Search, but
 * yields a null result in Lower, Mid, Right and Repeat.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Formula.Operations;

internal partial class MathFunctions
{
    /// <summary>
    /// Returns the character count of a single text argument; a null argument gives 0, while a
    /// non-string argument or any other argument count falls through to the error.
    /// </summary>
    private object Len(System.Collections.ArrayList args, bool arrayMode)
    {
        string rawValue = null;
        object arg = null;
        if (args.Count == 1)
        {
            arg = args[0];
            if (arg != null)
                rawValue = arg as string;
            else
                rawValue = string.Empty;
            if (rawValue != null)
                return rawValue.Length;
        }
        return new FormulaException(FormulaErrorType.CellValue, "");
    }
    private object Lower(System.Collections.ArrayList args, bool arrayMode)
    {
        string rawValue = null;
        object arg = null;
        if (args.Count == 1)
        {
            arg = args[0];
            // Unlike Len, a null argument here gives a null result rather than an empty string.
            if (arg != null)
                rawValue = arg as string;
            else
                return null;
            if (rawValue != null)
                return rawValue.ToLower();
        }
        return new FormulaException(FormulaErrorType.CellValue, "");
        
    }
    private object Mid(System.Collections.ArrayList args, bool arrayMode)
    {
        string rawValue;
        object rawValue1 = null, rawValue2 = null;
        int iStart = 0, iLength = 0;
        // The arguments are text, 1-based start and length; both numbers are checked before the
        // text is read.
        if (args.Count == 3)
        {
            rawValue1 = FormulaValueConverter.ConvertToNumberOrError(args[1]);
            rawValue2 = FormulaValueConverter.ConvertToNumberOrError(args[2]);
            if (rawValue1 is FormulaException)
                return rawValue1;
            if (rawValue2 is FormulaException)
                return rawValue2;

            iStart = Convert.ToInt32(rawValue1) - 1;
            iLength = Convert.ToInt32(rawValue2);
            // A start of 0 becomes -1 here and is rejected.
            if (iStart < 0 || iLength < 0)
                return new FormulaException(FormulaErrorType.CellValue, "");

            // Unlike the other functions, any non-null value is accepted here and turned into text
            // with ToString.
            object arg = args[0];           
            if (arg != null)
                rawValue = arg.ToString();
            else
                return null;
            if (rawValue == null)
                return new FormulaException(FormulaErrorType.CellValue, "");

            // The range is clamped to the text. For "abcdef", start 8 gives iStart 7 past the end,
            // so the result is "". Start 5 with length 10 gives iStart 4, and the length is cut to
            // 2, returning "ef".
            if (iStart > rawValue.Length)
            {
                iStart = rawValue.Length;
                iLength = 0;
            }
            else if (iStart + iLength > rawValue.Length)
                iLength = rawValue.Length - iStart;

            return rawValue.Substring(iStart, iLength);
        }
        return new FormulaException(FormulaErrorType.CellValue, "");
    }
    private object Right(System.Collections.ArrayList args, bool arrayMode)
    {
        string rawValue = null;
        // With a single argument, one character is taken.
        int rawValue1 = 1;
        object arg = null;
        object num = null;
        if (args.Count == 0)
            return new FormulaException(FormulaErrorType.CellValue, "");

        if (args.Count == 2)
        {
            num = FormulaValueConverter.ConvertToNumberOrError(args[1]);
            if (num is FormulaException)
                return num;
            rawValue1 = Convert.ToInt32(num);
        }
        if (rawValue1 < 0)
            return new FormulaException(FormulaErrorType.CellValue, "");

        arg = args[0];
        if (arg != null)
            rawValue = arg as string;
        else
            return null;
        if (rawValue == null)
            return new FormulaException(FormulaErrorType.CellValue, "");
        // Simulate MS Excel's behavior
        if (rawValue1 > rawValue.Length)
            rawValue1 = rawValue.Length;
        return rawValue.Substring(rawValue.Length - rawValue1, rawValue1);
    }
    private object Replace(System.Collections.ArrayList args, bool arrayMode)
    {
        string rawValue2 = null, rawValue1 = null;

        int pos = 1, length = 1;

        object rawValue =null, obj1 = null, rawValue3 = null, obj2 = null;
        // The arguments are old text, 1-based start, count and new text; null texts count as
        // empty, and any other type is an error.
        if (args.Count == 4)
        {
            rawValue = args[0];
            if (rawValue != null)
                rawValue1 = rawValue as string;
            else
                rawValue1 = string.Empty;
            if (rawValue1 == null)
                return new FormulaException(FormulaErrorType.CellValue, "");

            obj2 = args[3];
            if (obj2 != null)
                rawValue2 = obj2 as string;
            else
                rawValue2 = string.Empty;
            if (rawValue2 == null)
                return new FormulaException(FormulaErrorType.CellValue, "");

            obj1 = FormulaValueConverter.ConvertToNumberOrError(args[1]);
            rawValue3 = FormulaValueConverter.ConvertToNumberOrError(args[2]);
            if (obj1 is FormulaException)
                return obj1;
            if (rawValue3 is FormulaException)
                return rawValue3;

            pos = Convert.ToInt32(obj1) - 1;
            length = Convert.ToInt32(rawValue3);
            if (pos < 0 || length < 0)
                return new FormulaException(FormulaErrorType.CellValue, "");

            // A start past the end appends the new text. Otherwise the removed span is cut back to
            // what remains.
            if (pos > rawValue1.Length)
            {
                pos = rawValue1.Length;
                length = 0;
            }
            else if ((pos + length) > rawValue1.Length)
                length = rawValue1.Length - pos;

            // Worked example: "abcdef", 2, 3, "X" gives pos 1 and length 3, so "a" + "X" + "ef"
            // returns "aXef".
            return rawValue1.Substring(0, pos) + rawValue2 + rawValue1.Substring(pos + length, rawValue1.Length - pos - length);

        }
        return new FormulaException(FormulaErrorType.CellValue, "");
    }
    private object Repeat(System.Collections.ArrayList args, bool arrayMode)
    {
        string rawValue = null;
        int number = 1;
        object obj1 = null, obj2 = null;
        if (args.Count == 2)
        {
            obj1 = FormulaValueConverter.ConvertToNumberOrError(args[1]);
            if (obj1 is FormulaException)
                return obj1;
            number = Convert.ToInt32(obj1);

            // A count of 0 passes this check, and the loop below then returns an empty string.
            if (number < 0)
                return new FormulaException(FormulaErrorType.CellValue, "");

            obj2 = args[0];
            if (obj2 != null)
            {
                rawValue = obj2 as string;
                if (rawValue == null)
                    return new FormulaException(FormulaErrorType.CellValue, "");
                // Empty text returns early, so the length limit below is never reached for it.
                if (rawValue.Length == 0)
                    return string.Empty;

                // The product is taken as a long so that a large count cannot overflow int before
                // it is compared with the 32767-character limit.
                if (!((long)number * rawValue.Length <= 32767))
                    return new FormulaException(FormulaErrorType.CellValue, "");

                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < number; i++)
                {
                    builder.Append(rawValue);
                }

                return builder.ToString();
            }
            else
                return null;
  
        }
        return new FormulaException(FormulaErrorType.CellValue, "");
    }
    private object Search(System.Collections.ArrayList args, bool arrayMode)
    {
        string rawValue = null, rawValue1 = null;
        int iStart = 0;
        object rawValue2 = null, rawValue3 = null, obj1 = null;

        // The arguments are the pattern, the text to search and an optional 1-based start position
        // that defaults to 1.
        if (args.Count != 2 && args.Count != 3)
            return new FormulaException(FormulaErrorType.CellValue, "");

        rawValue2 = args[0];
        if (rawValue2 != null)
            rawValue1 = rawValue2 as string;
        else
            rawValue1 = string.Empty;
        if (rawValue1 == null)
            return new FormulaException(FormulaErrorType.CellValue, "");

        rawValue3 = args[1];
        if (rawValue3 != null)
            rawValue = rawValue3 as string;
        else
            rawValue = string.Empty;
        if (rawValue == null)
            return new FormulaException(FormulaErrorType.CellValue, "");

        if (args.Count == 3)
        {
            obj1 = FormulaValueConverter.ConvertToNumberOrError(args[2]);
            if (obj1 is FormulaException)
                return obj1;
            iStart = Convert.ToInt32(obj1) - 1;
        }

        // The start must fall inside the text. This means an empty text always gives the error,
        // because iStart 0 is greater than -1.
        if (iStart < 0)
            return new FormulaException(FormulaErrorType.CellValue, "");
        else if (iStart > rawValue.Length - 1)
            return new FormulaException(FormulaErrorType.CellValue, "");

        // Converts the wildcard pattern to a regular expression: '?' becomes '.', and other
        // characters are escaped so they match literally.
        StringBuilder regexBuilder = new StringBuilder();
        for (int i = 0; i < rawValue1.Length; i++)
        {
            char c = rawValue1[i];
            switch (c)
            {
                case '?':
                    regexBuilder.Append('.');
                    break;
                case '*':
                    regexBuilder.Append("");
                    break;
                // A '~' escapes a following '*' or '?', so "~?" matches a literal question mark;
                // any other '~' is kept as a literal tilde.
                case '~':
                    if (i < rawValue1.Length - 1 && (rawValue1[i + 1] == '*' || rawValue1[i + 1] == '?'))
                    {
                        i++;
                        regexBuilder.Append('\\');
                        regexBuilder.Append(rawValue1[i]);
                    }
                    else
                        regexBuilder.Append(Regex.Escape(c.ToString()));
                    break;
                default:
                    regexBuilder.Append(Regex.Escape(c.ToString()));
                    break;
            }
        }

        Regex regex = new Regex(regexBuilder.ToString(), RegexOptions.IgnoreCase);
        // The match starts at iStart but its Index counts from the start of the whole text.
        // Searching "b?d" in "ABCDE" builds "b.d", matches at index 1 ignoring case, and returns
        // 2.
        System.Text.RegularExpressions.Match match = regex.Match(rawValue, iStart);
        if (!match.Success)
            return new FormulaException(FormulaErrorType.CellValue, "");

        return match.Index + 1;
    }
}
