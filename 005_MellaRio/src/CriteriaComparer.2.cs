/*
 * Decides whether a value satisfies a criterion such as ">=10", "abc*" or "<>", answering with a
 * bool or a 1/0 flag, or handing an error value back. SplitCriterion breaks the criterion text
 * into an operator and a typed operand: a number, DateTime, percentage or text. CompareValues,
 * CompareOperands and MatchesCellCriterion then dispatch on the runtime types of both sides, and
 * each has its own rules for blanks, errors and mixed kinds. Number and date pairs go to
 * EvaluateNumericOperator, where dates become serial numbers and IsNearlyEqual absorbs rounding
 * noise using the NegativePowersOfTen table, which the static constructor fills once. Text pairs
 * go to case-insensitive matchers that can honour * and ? wildcards for "=", while CompareObjects
 * gives a three-way order instead of a yes/no answer.
 */
using System;

internal partial class CriteriaComparer
{
    internal const int MaxDigits = 15;

    /// <summary>
    /// Index i holds 10^-i for i from 0 to 30; IsNearlyEqual indexes it with its digit count and
    /// computes the power with Math.Pow past the end.
    /// </summary>
    internal static double[] NegativePowersOfTen;

    /// <summary>
    /// Treats two doubles as equal when they differ by less than one unit in roughly the fifteenth
    /// significant digit of value1. Example: 0.1 + 0.2 against 0.3 differs by about 5.6e-17; Log10
    /// of the first value is about -0.52, which truncates to 0, so digits is 14 and the tolerance
    /// of 1e-14 accepts the pair.
    /// </summary>
    internal static bool IsNearlyEqual(double value1, double value2)
    {
        double difference = Math.Abs(value1 - value2);
        // Only a zero difference can be below double.Epsilon, the smallest positive double, so
        // this is the exact-equality shortcut.
        if (difference < double.Epsilon)
        {
            return true;
        }
        // Gaps of 0.0001 or more never count as near and go straight to the exact test at the end.
        if (difference < 0.0001)
        {
            // The cast truncates toward zero, so 123.4 gives 2 and 0.05 gives -1, since
            // Log10(0.05) is about -1.3.
            int magnitude = (int)Math.Log10(Math.Abs(value1));
            // The tolerance is 10^-(14 - magnitude): 123.4 gets 1e-12 and 0.05 gets 1e-15.
            int digits = 14 - magnitude;
            // A negative digit count means |value1| is at least 1e15; no tolerance applies there,
            // and the exact test below decides.
            if (digits >= 0)
            {
                if (digits < CriteriaComparer.NegativePowersOfTen.Length)
                {
                    return difference < CriteriaComparer.NegativePowersOfTen[digits];
                }
                // Magnitudes of -17 or less need more than 30 digits, beyond the end of the table,
                // so the power is computed instead.
                return difference < Math.Pow(10.0, -digits);
            }
        }
        // Reached when the gap is 0.0001 or more, or when value1 is too large for a tolerance;
        // plain == then decides.
        return value1 == value2;
    }

    /// <summary>
    /// Computes value^exponent, using repeated squaring for whole exponents and Math.Pow otherwise.
    /// A negative exponent becomes the reciprocal of the positive power, so RaiseToPower(2, -3) is
    /// 1 / 8 = 0.125. Exponent 0 skips the loop and yields 1.
    /// </summary>
    public static double RaiseToPower(double value, double exponent)
    {
        if (exponent < 0.0)
        {
            return 1.0 / CriteriaComparer.RaiseToPower(value, 0.0 - exponent);
        }
        int integerExponent = (int)exponent;
        if (exponent == (double)integerExponent)
        {
            double result = 1.0;
            double factor = value;
            // Square-and-multiply over the exponent's bits. For 5 (binary 101), the first bit
            // multiplies result by v and factor becomes v^2, then v^4; the third bit multiplies
            // result by v^4, giving v^5.
            for (int power = integerExponent; power > 0; power >>= 1)
            {
                if ((power & 1) != 0)
                {
                    result *= factor;
                }
                factor *= factor;
            }
            return result;
        }
        // Fractional exponents such as 0.5 are left to Math.Pow, which gives NaN for a negative
        // base.
        return Math.Pow(value, exponent);
    }

    /// <summary>
    /// Returns 1 when value relates to criterion by op, else 0; an unknown op also gives 0. The
    /// equality tests accept only a zero difference, so unlike EvaluateNumericOperator no rounding
    /// tolerance applies. The blank-criterion paths below pass a 0/1 filled flag against 0.
    /// </summary>
    internal static int MatchesNumericCriterion(double value, double criterion, string op)
    {
        switch (op)
        {
            case "=":
                {
                    if (Math.Abs(value - criterion) < double.Epsilon)
                    {
                        return 1;
                    }
                    break;
                }
            case "<>":
                {
                    if (Math.Abs(value - criterion) > double.Epsilon)
                    {
                        return 1;
                    }
                    break;
                }
            case ">":
                {
                    if (value > criterion)
                    {
                        return 1;
                    }
                    break;
                }
            case "<":
                {
                    if (value < criterion)
                    {
                        return 1;
                    }
                    break;
                }
            // ">=" is built from the strict test plus the exact-equality test, and "<=" the same
            // way.
            case ">=":
                {
                    if (value > criterion)
                    {
                        return 1;
                    }
                    if (Math.Abs(value - criterion) < double.Epsilon)
                    {
                        return 1;
                    }
                    break;
                }
            case "<=":
                {
                    if (value < criterion)
                    {
                        return 1;
                    }
                    if (Math.Abs(value - criterion) < double.Epsilon)
                    {
                        return 1;
                    }
                    break;
                }
        }
        return 0;
    }

    /// <summary>
    /// Wildcard-enabled form of MatchesTextOperatorWildcard, returning 1 for a match and 0
    /// otherwise.
    /// </summary>
    internal static int MatchesTextCriterion(string text, string criterion, string op)
    {
        return CriteriaComparer.MatchesTextOperatorWildcard(text, criterion, op, true);
    }

    /// <summary>
    /// Compares text case-insensitively and returns 1 or 0: each case returns 0 on failure and
    /// breaks to the shared return of 1 on success. string.Compare with ignoreCase orders by the
    /// current culture.
    /// </summary>
    internal static int MatchesTextOperatorWildcard(string text, string criterion, string op, bool useWildcards)
    {
        switch (op)
        {
            case "=":
                // A wildcard match wins outright, and the code treats 0 from CompareWildcard as a
                // match. When the pattern fails, the plain comparison below still runs, so the
                // criterion "a*" also equals the literal text "a*".
                if (useWildcards
                    && criterion.IndexOfAny("*?".ToCharArray()) != -1
                    && TextComparer.CompareWildcard(criterion, text, true) == 0)
                {
                    return 1;
                }
                if (string.Compare(text, criterion, ignoreCase: true) != 0)
                {
                    return 0;
                }
                break;
            case "<>":
                if (string.Compare(text, criterion, ignoreCase: true) == 0)
                {
                    return 0;
                }
                break;
            case ">":
                if (string.Compare(text, criterion, ignoreCase: true) <= 0)
                {
                    return 0;
                }
                break;
            case "<":
                if (string.Compare(text, criterion, ignoreCase: true) >= 0)
                {
                    return 0;
                }
                break;
            case ">=":
                if (string.Compare(text, criterion, ignoreCase: true) < 0)
                {
                    return 0;
                }
                break;
            case "<=":
                if (string.Compare(text, criterion, ignoreCase: true) > 0)
                {
                    return 0;
                }
                break;
            // Unrecognised operators never match.
            default:
                return 0;
        }
        return 1;
    }

    /// <summary>
    /// Matches like MatchesTextCriterion, but trims surrounding white space from the value text
    /// first and leaves the criterion untrimmed. For example, "  abc " = "ABC" gives 1. A null
    /// operator gives 0.
    /// </summary>
    internal static int MatchesTrimmedText(string text, string criterion, string op)
    {
        text = text.Trim();
        if (op == null)
        {
            return 0;
        }
        if (op == "=")
        {
            if (criterion.IndexOfAny("*?".ToCharArray()) != -1
                && TextComparer.CompareWildcard(criterion, text, true) == 0)
            {
                return 1;
            }
            if (string.Compare(text, criterion, ignoreCase: true) != 0)
            {
                return 0;
            }
        }
        else if (op == "<>")
        {
            if (string.Compare(text, criterion, ignoreCase: true) == 0)
            {
                return 0;
            }
        }
        else if (op == ">")
        {
            if (string.Compare(text, criterion, ignoreCase: true) <= 0)
            {
                return 0;
            }
        }
        else if (op == "<")
        {
            if (string.Compare(text, criterion, ignoreCase: true) >= 0)
            {
                return 0;
            }
        }
        else if (op == ">=")
        {
            if (string.Compare(text, criterion, ignoreCase: true) < 0)
            {
                return 0;
            }
        }
        else if (op == "<=")
        {
            if (string.Compare(text, criterion, ignoreCase: true) > 0)
            {
                return 0;
            }
        }
        else
        {
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// Coerces a value to a number for comparisons where one side is blank: null becomes 0, errors
    /// 1, booleans 1 or 0, Int32 and double keep their value, and DateTime becomes its serial
    /// number. Text is not parsed: the empty string is 0 and any other string, even "5", is 1;
    /// other types are 1 as well.
    /// </summary>
    internal static double ToNumber(object value, bool is1904)
    {
        if (value == null)
        {
            return 0.0;
        }
        if (value is ErrorValue2)
        {
            return 1.0;
        }
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Boolean)
        {
            if ((bool)value)
            {
                return 1.0;
            }
            return 0.0;
        }
        if (typeCode == TypeCode.Int32)
        {
            return (int)value;
        }
        switch (typeCode)
        {
            case TypeCode.Double:
                return (double)value;
            case TypeCode.DateTime:
                return ExcelDateHelper.ToSerialNumber((DateTime)value, is1904);
            case TypeCode.String:
                {
                    string text = (string)value;
                    if (text == "")
                    {
                        return 0.0;
                    }
                    return 1.0;
                }
            default:
                return 1.0;
        }
    }

    /// <summary>
    /// Gives a three-way result of -1, 0 or 1 as a double; only an exact zero difference counts as
    /// equal.
    /// </summary>
    internal static double CompareNumbers(double value1, double value2)
    {
        if (Math.Abs(value1 - value2) < double.Epsilon)
        {
            return 0.0;
        }
        if (value1 > value2)
        {
            return 1.0;
        }
        return -1.0;
    }

    /// <summary>
    /// Three-way comparison that returns a boxed double, or the first error value it meets. Blanks
    /// are compared through ToNumber; booleans, doubles and DateTimes compare numerically within
    /// their kinds, with fixed results across kinds. Everything else is compared by its ToString
    /// form.
    /// </summary>
    internal static object CompareObjects(object value1, object value2, bool is1904, bool ignoreCase)
    {
        // value1's error is checked first, so when both sides are errors, value1's is returned.
        if (value1 is ErrorValue2)
        {
            return value1;
        }
        if (value2 is ErrorValue2)
        {
            return value2;
        }
        // A blank counts as the ToNumber value of 0 against the other side, e.g. null against true
        // compares 0 with 1 and gives -1.
        if (value1 == null || value2 == null)
        {
            double number1 = ToNumber(value1, is1904);
            double number2 = ToNumber(value2, is1904);
            if (number1 == number2)
            {
                return 0.0;
            }
            if (number1 > number2)
            {
                return 1.0;
            }
            return -1.0;
        }
        switch (Type.GetTypeCode(value1.GetType()))
        {
            case TypeCode.Boolean:
                {
                    // A boolean against any non-boolean ranks greater, giving 1.0.
                    if (Type.GetTypeCode(value2.GetType()) != TypeCode.Boolean)
                    {
                        return 1.0;
                    }
                    double boolean1 = (bool)value1 ? 1.0 : 0.0;
                    double boolean2 = (bool)value2 ? 1.0 : 0.0;
                    return CompareNumbers(boolean1, boolean2);
                }
            case TypeCode.Double:
                switch (Type.GetTypeCode(value2.GetType()))
                {
                    case TypeCode.Double:
                        return CompareNumbers((double)value1, (double)value2);
                    // Dates compare through their serial numbers, which depend on is1904.
                    case TypeCode.DateTime:
                        {
                            double serial = ExcelDateHelper.ToSerialNumber((DateTime)value2, is1904);
                            return CompareNumbers((double)value1, serial);
                        }
                    // A double against anything other than a double or DateTime yields -1.0.
                    default:
                        return -1.0;
                }
            case TypeCode.DateTime:
                switch (Type.GetTypeCode(value2.GetType()))
                {
                    case TypeCode.Double:
                        {
                            double serial = ExcelDateHelper.ToSerialNumber((DateTime)value1, is1904);
                            return CompareNumbers(serial, (double)value2);
                        }
                    case TypeCode.DateTime:
                        {
                            double serial1 = ExcelDateHelper.ToSerialNumber((DateTime)value1, is1904);
                            double serial2 = ExcelDateHelper.ToSerialNumber((DateTime)value2, is1904);
                            return CompareNumbers(serial1, serial2);
                        }
                    default:
                        return -1.0;
                }
            case TypeCode.String:
                switch (Type.GetTypeCode(value2.GetType()))
                {
                    // Text against a boolean, double or DateTime yields -1.0; text against text
                    // falls through to the string comparison below.
                    case TypeCode.Boolean:
                    case TypeCode.Double:
                    case TypeCode.DateTime:
                        return -1.0;
                }
                break;
        }
        // Reached for text against text and for value1 types not handled above, such as Int32.
        // CompareTo is culture-sensitive and may return any negative or positive integer, so
        // callers should test only the sign.
        if (ignoreCase)
        {
            return (double)value1.ToString().ToUpper().CompareTo(value2.ToString().ToUpper());
        }
        return (double)value1.ToString().CompareTo(value2.ToString());
    }

    /// <summary>
    /// Wildcard-enabled form of CompareValuesWithOptions.
    /// </summary>
    internal static object CompareValues(object value, object criterion, string op, bool is1904)
    {
        return CriteriaComparer.CompareValuesWithOptions(value, criterion, op, is1904, true);
    }

    /// <summary>
    /// Tests value against criterion with op and returns a boxed bool, or the first error value
    /// found. Numbers and DateTimes compare numerically with rounding tolerance, text compares
    /// case-insensitively, and mixed kinds get fixed answers: text ranks above numbers and dates
    /// but below booleans. Pairs not handled below fall through to a text comparison of their
    /// ToString forms.
    /// </summary>
    internal static object CompareValuesWithOptions(object value, object criterion, string op, bool is1904, bool useWildcards)
    {
        if (value is ErrorValue2)
        {
            return value;
        }
        if (criterion is ErrorValue2)
        {
            return criterion;
        }
        // A blank side is compared numerically through ToNumber, so null = "" is true (0 against
        // 0) while null = "x" is false (0 against 1).
        if (value == null || criterion == null)
        {
            double number = ToNumber(value, is1904);
            double criterionNumber = ToNumber(criterion, is1904);
            switch (op)
            {
                case "=":
                    return number == criterionNumber;
                case "<>":
                    return !(number == criterionNumber);
                case ">=":
                    return number >= criterionNumber;
                case "<=":
                    return number <= criterionNumber;
                case ">":
                    return number > criterionNumber;
                case "<":
                    return number < criterionNumber;
                default:
                    return false;
            }
        }
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Double:
                switch (Type.GetTypeCode(criterion.GetType()))
                {
                    // Other numeric types are converted by parsing their ToString form, which
                    // follows the current culture.
                    case TypeCode.Int16:
                    case TypeCode.UInt16:
                    case TypeCode.Int32:
                    case TypeCode.UInt32:
                    case TypeCode.Int64:
                    case TypeCode.UInt64:
                    case TypeCode.Single:
                    case TypeCode.Decimal:
                        return EvaluateNumericOperator((double)value, double.Parse(criterion.ToString()), op);
                    case TypeCode.Double:
                        return EvaluateNumericOperator((double)value, (double)criterion, op);
                    case TypeCode.DateTime:
                        {
                            double criterionSerial = ExcelDateHelper.ToSerialNumber((DateTime)criterion, is1904);
                            return EvaluateNumericOperator((double)value, criterionSerial, op);
                        }
                    // A number ranks below any text, so only <, <= and <> succeed; an unknown op
                    // breaks out to the final text comparison.
                    case TypeCode.String:
                        switch (op)
                        {
                            case "=":
                            case ">":
                            case ">=":
                                return false;
                            case "<":
                            case "<=":
                            case "<>":
                                return true;
                        }
                        break;
                }
                break;
            case TypeCode.DateTime:
                switch (Type.GetTypeCode(criterion.GetType()))
                {
                    case TypeCode.Double:
                        {
                            double serial = ExcelDateHelper.ToSerialNumber((DateTime)value, is1904);
                            return EvaluateNumericOperator(serial, (double)criterion, op);
                        }
                    case TypeCode.DateTime:
                        {
                            double serial = ExcelDateHelper.ToSerialNumber((DateTime)value, is1904);
                            double criterionSerial = ExcelDateHelper.ToSerialNumber((DateTime)criterion, is1904);
                            return EvaluateNumericOperator(serial, criterionSerial, op);
                        }
                    // A text criterion against a date is first tried as a number through
                    // ValueConverter2. If that yields a double, the date's serial number is
                    // compared with it; otherwise the date's ToString form is matched as text
                    // against the original criterion text.
                    case TypeCode.String:
                        {
                            string criterionText = (string)criterion;
                            criterion = ValueConverter2.ConvertToNumber((object)criterionText, is1904);
                            if (!(criterion is double))
                            {
                                return MatchesTextCriterion(value.ToString(), criterionText, op) == 1;
                            }
                            double serial = ExcelDateHelper.ToSerialNumber((DateTime)value, is1904);
                            return EvaluateNumericOperator(serial, (double)criterion, op);
                        }
                }
                break;
            case TypeCode.String:
                switch (Type.GetTypeCode(criterion.GetType()))
                {
                    // Text ranks below booleans, so <, <= and <> succeed and the rest fail.
                    case TypeCode.Boolean:
                        switch (op)
                        {
                            case "<":
                            case "<=":
                            case "<>":
                                return true;
                            case "=":
                            case ">":
                            case ">=":
                                return false;
                        }
                        // Only an unrecognised op reaches this call, and MatchesTextCriterion
                        // returns 0 for it.
                        return MatchesTextCriterion((string)value, criterion.ToString(), op) == 1;
                    // Text ranks above numbers and dates, so >, >= and <> succeed.
                    case TypeCode.Double:
                    case TypeCode.DateTime:
                        switch (op)
                        {
                            case ">":
                            case ">=":
                            case "<>":
                                return true;
                            case "=":
                            case "<":
                            case "<=":
                                return false;
                        }
                        return MatchesTextCriterion((string)value, criterion.ToString(), op) == 1;
                    default:
                        {
                            string text = (string)value;
                            string criterionText = criterion.ToString();
                            // A non-empty criterion is matched as text, with wildcards only when
                            // useWildcards is set.
                            if (criterionText.Length != 0)
                            {
                                return MatchesTextOperatorWildcard(text, criterionText, op, useWildcards) == 1;
                            }
                            // An empty criterion tests whether the text is filled: empty text maps
                            // to 0 and any other text to 1, compared with 0, so "=" selects empty
                            // text and "<>" non-empty text.
                            double filled = (text.Length == 0) ? 0.0 : 1.0;
                            return MatchesNumericCriterion(filled, 0.0, op) == 1;
                        }
                }
        }
        // Fallback for pairs not covered above, such as a boolean or Int32 value, compared as
        // case-insensitive text with wildcards.
        return MatchesTextCriterion(value.ToString(), criterion.ToString(), op) == 1;
    }

    /// <summary>
    /// Maps each named error to its display text; any other value, Unknown included, gives null.
    /// </summary>
    internal static string ErrorToString(ErrorValue2 error)
    {
        switch (error)
        {
            case ErrorValue2.DivisionByZero:
                return "#DIV/0!";
            case ErrorValue2.NotAvailable:
                return "#N/A!";
            case ErrorValue2.Name:
                return "#NAME?";
            case ErrorValue2.Null:
                return "#NULL!";
            case ErrorValue2.Number:
                return "#NUM!";
            case ErrorValue2.Reference:
                return "#REF!";
            case ErrorValue2.GettingData:
                return "#GETTING_DATA";
            case ErrorValue2.Value:
                return "#VALUE!";
            default:
                return null;
        }
    }

    /// <summary>
    /// Translates a byte error code into an ErrorValue2; codes other than the seven listed map to
    /// Unknown.
    /// </summary>
    internal static ErrorValue2 ByteToErrorValue(byte code)
    {
        switch (code)
        {
            case 0:
                return ErrorValue2.Null;
            case 7:
                return ErrorValue2.DivisionByZero;
            case 15:
                return ErrorValue2.Value;
            case 23:
                return ErrorValue2.Reference;
            case 29:
                return ErrorValue2.Name;
            case 36:
                return ErrorValue2.Number;
            case 42:
                return ErrorValue2.NotAvailable;
            default:
                return ErrorValue2.Unknown;
        }
    }

    /// <summary>
    /// Reverses ErrorToString for the eight named errors: isError is true only when text exactly
    /// matches one of their strings, case included. Otherwise isError is false and Unknown is
    /// returned. Empty text is rejected before its first character is read.
    /// </summary>
    internal static ErrorValue2 ParseErrorValue(string text, out bool isError)
    {
        // isError starts true so every matching case can return directly; all misses fall through
        // to reset it.
        isError = true;
        if (text.Length != 0 && text[0] == '#')
        {
            switch (text)
            {
                case "#DIV/0!":
                    return ErrorValue2.DivisionByZero;
                case "#N/A!":
                    return ErrorValue2.NotAvailable;
                case "#NAME?":
                    return ErrorValue2.Name;
                case "#NULL!":
                    return ErrorValue2.Null;
                case "#NUM!":
                    return ErrorValue2.Number;
                case "#REF!":
                    return ErrorValue2.Reference;
                case "#VALUE!":
                    return ErrorValue2.Value;
                case "#GETTING_DATA":
                    return ErrorValue2.GettingData;
            }
        }
        isError = false;
        return ErrorValue2.Unknown;
    }

    /// <summary>
    /// Variant of CompareValues that compares error values as their display text instead of handing
    /// them back. It trims the value text before text matching and always applies wildcards. Every
    /// path returns a boxed bool.
    /// </summary>
    internal static object CompareOperands(object value, object criterion, string op, bool is1904)
    {
        if (value is ErrorValue2)
        {
            // An error becomes its display text, so DivisionByZero can equal the criterion
            // "#DIV/0!"; Unknown becomes null and is then treated as a blank.
            value = ErrorToString((ErrorValue2)value);
        }
        if (criterion is ErrorValue2)
        {
            criterion = ErrorToString((ErrorValue2)criterion);
        }
        if (value == null || criterion == null)
        {
            double number = ToNumber(value, is1904);
            double criterionNumber = ToNumber(criterion, is1904);
            switch (op)
            {
                case "=":
                    return number == criterionNumber;
                case "<>":
                    return !(number == criterionNumber);
                case ">=":
                    return number >= criterionNumber;
                case "<=":
                    return number <= criterionNumber;
                case ">":
                    return number > criterionNumber;
                case "<":
                    return number < criterionNumber;
                default:
                    return false;
            }
        }
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Double:
                switch (Type.GetTypeCode(criterion.GetType()))
                {
                    // Only double and DateTime criteria are compared numerically here; other
                    // numeric criterion types fall through to the text comparison at the end.
                    case TypeCode.Double:
                        return EvaluateNumericOperator((double)value, (double)criterion, op);
                    case TypeCode.DateTime:
                        {
                            double criterionSerial = ExcelDateHelper.ToSerialNumber((DateTime)criterion, is1904);
                            return EvaluateNumericOperator((double)value, criterionSerial, op);
                        }
                    case TypeCode.String:
                        switch (op)
                        {
                            case "=":
                            case ">":
                            case ">=":
                                return false;
                            case "<":
                            case "<=":
                            case "<>":
                                return true;
                        }
                        break;
                }
                break;
            case TypeCode.DateTime:
                switch (Type.GetTypeCode(criterion.GetType()))
                {
                    case TypeCode.Double:
                        {
                            double serial = ExcelDateHelper.ToSerialNumber((DateTime)value, is1904);
                            return EvaluateNumericOperator(serial, (double)criterion, op);
                        }
                    case TypeCode.DateTime:
                        {
                            double serial = ExcelDateHelper.ToSerialNumber((DateTime)value, is1904);
                            double criterionSerial = ExcelDateHelper.ToSerialNumber((DateTime)criterion, is1904);
                            return EvaluateNumericOperator(serial, criterionSerial, op);
                        }
                    // As in CompareValuesWithOptions, a criterion that converts to a double is
                    // compared with the date's serial number; otherwise the date's text is matched
                    // after trimming.
                    case TypeCode.String:
                        {
                            string criterionText = (string)criterion;
                            criterion = ValueConverter2.ConvertToNumber((object)criterionText, is1904);
                            if (!(criterion is double))
                            {
                                return MatchesTrimmedText(value.ToString(), criterionText, op) == 1;
                            }
                            double serial = ExcelDateHelper.ToSerialNumber((DateTime)value, is1904);
                            return EvaluateNumericOperator(serial, (double)criterion, op);
                        }
                }
                break;
            case TypeCode.String:
                switch (Type.GetTypeCode(criterion.GetType()))
                {
                    case TypeCode.Boolean:
                        switch (op)
                        {
                            case "<":
                            case "<=":
                            case "<>":
                                return true;
                            case "=":
                            case ">":
                            case ">=":
                                return false;
                        }
                        return MatchesTrimmedText((string)value, criterion.ToString(), op) == 1;
                    case TypeCode.Double:
                    case TypeCode.DateTime:
                        switch (op)
                        {
                            case ">":
                            case ">=":
                            case "<>":
                                return true;
                            case "<":
                            case "<=":
                                return false;
                            // Text against a number or date is equal only when it is exactly the
                            // criterion's ToString form, compared ordinally with case. For
                            // example, "5" equals 5.0 because 5.0 prints as "5", while "<" and
                            // "<=" fail.
                            case "=":
                                return (string)value == criterion.ToString();
                        }
                        return MatchesTrimmedText((string)value, criterion.ToString(), op) == 1;
                    default:
                        {
                            string text = (string)value;
                            string criterionText = criterion.ToString();
                            // A non-empty criterion uses trimmed wildcard matching, and an empty
                            // one falls to the filled test below.
                            if (criterionText.Length != 0)
                            {
                                return MatchesTrimmedText(text, criterionText, op) == 1;
                            }
                            double filled = (text.Length == 0) ? 0.0 : 1.0;
                            return MatchesNumericCriterion(filled, 0.0, op) == 1;
                        }
                }
        }
        // Fallback for pairs not covered above, compared as trimmed case-insensitive text.
        return MatchesTrimmedText(value.ToString(), criterion.ToString(), op) == 1;
    }

    /// <summary>
    /// Criterion test with stricter blank handling: a blank cell matches "=" only against an
    /// empty-string criterion and otherwise only "&lt;&gt;". A numeric-looking text cell can equal
    /// a number. Error values on either side are returned unchanged, value's first.
    /// </summary>
    internal static object MatchesCellCriterion(object value, object criterion, string op, bool is1904)
    {
        if (value is ErrorValue2)
        {
            return value;
        }
        if (criterion is ErrorValue2)
        {
            return criterion;
        }
        if (value == null || criterion == null)
        {
            // A blank cell against a real criterion: "=" succeeds only for the criterion "", and
            // among the other operators only "<>" succeeds.
            if (value == null && criterion != null)
            {
                if (op == "=")
                {
                    return criterion is string && (string)criterion == "";
                }
                return op == "<>";
            }
            // A filled cell against a blank criterion matches only "<>".
            if (value != null)
            {
                return op == "<>";
            }
            // Both sides blank: ToNumber gives 0 for each, so =, >= and <= succeed.
            double number = ToNumber(value, is1904);
            double criterionNumber = ToNumber(criterion, is1904);
            switch (op)
            {
                case "=":
                    return number == criterionNumber;
                case "<>":
                    return !(number == criterionNumber);
                case ">=":
                    return number >= criterionNumber;
                case "<=":
                    return number <= criterionNumber;
                case ">":
                    return number > criterionNumber;
                case "<":
                    return number < criterionNumber;
                default:
                    return false;
            }
        }
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Double:
                switch (Type.GetTypeCode(criterion.GetType()))
                {
                    case TypeCode.Double:
                        return EvaluateNumericOperator((double)value, (double)criterion, op);
                    case TypeCode.DateTime:
                        {
                            double criterionSerial = ExcelDateHelper.ToSerialNumber((DateTime)criterion, is1904);
                            return EvaluateNumericOperator((double)value, criterionSerial, op);
                        }
                    // A number never equals text here, so only "<>" succeeds.
                    case TypeCode.String:
                        return op == "<>";
                }
                break;
            case TypeCode.DateTime:
                switch (Type.GetTypeCode(criterion.GetType()))
                {
                    case TypeCode.Double:
                        {
                            double serial = ExcelDateHelper.ToSerialNumber((DateTime)value, is1904);
                            return EvaluateNumericOperator(serial, (double)criterion, op);
                        }
                    case TypeCode.DateTime:
                        {
                            double serial = ExcelDateHelper.ToSerialNumber((DateTime)value, is1904);
                            double criterionSerial = ExcelDateHelper.ToSerialNumber((DateTime)criterion, is1904);
                            return EvaluateNumericOperator(serial, criterionSerial, op);
                        }
                    case TypeCode.String:
                        {
                            string criterionText = (string)criterion;
                            criterion = ValueConverter2.ConvertToNumber((object)criterionText, is1904);
                            if (!(criterion is double))
                            {
                                return MatchesTextCriterion(value.ToString(), criterionText, op) == 1;
                            }
                            double serial = ExcelDateHelper.ToSerialNumber((DateTime)value, is1904);
                            return EvaluateNumericOperator(serial, (double)criterion, op);
                        }
                }
                break;
            case TypeCode.String:
                switch (Type.GetTypeCode(criterion.GetType()))
                {
                    case TypeCode.Boolean:
                        switch (op)
                        {
                            case "<":
                            case "<=":
                            case "<>":
                                return true;
                            case "=":
                            case ">":
                            case ">=":
                                return false;
                        }
                        return MatchesTextCriterion((string)value, criterion.ToString(), op) == 1;
                    case TypeCode.Double:
                    case TypeCode.DateTime:
                        switch (op)
                        {
                            case "=":
                            case "<>":
                                {
                                    // Text that reads as a number is parsed with the current
                                    // culture and compared with the criterion's number, or its
                                    // serial date, within IsNearlyEqual's tolerance; "5" = 5.0 is
                                    // true. Non-numeric text satisfies only "<>".
                                    if (!CellValueParser.IsNumberString((string)value))
                                    {
                                        return op == "<>";
                                    }
                                    double number = double.Parse((string)value);
                                    double criterionNumber;
                                    if (criterion is DateTime)
                                    {
                                        criterionNumber = ExcelDateHelper.ToSerialNumber((DateTime)criterion, is1904);
                                    }
                                    else
                                    {
                                        criterionNumber = (double)criterion;
                                    }
                                    // Yields the equality result for "=" and its negation for
                                    // "<>".
                                    return IsNearlyEqual(number, criterionNumber) == (op == "=");
                                }
                            // Ordering text against numbers or dates always fails here.
                            case "<":
                            case "<=":
                            case ">":
                            case ">=":
                                return false;
                        }
                        // Only an unrecognised op reaches this call, and it yields false.
                        return MatchesTextCriterion((string)value, criterion.ToString(), op) == 1;
                    default:
                        {
                            string text = (string)value;
                            string criterionText = criterion.ToString();
                            if (criterionText.Length != 0)
                            {
                                return MatchesTextCriterion(text, criterionText, op) == 1;
                            }
                            double filled = (text.Length == 0) ? 0.0 : 1.0;
                            return MatchesNumericCriterion(filled, 0.0, op) == 1;
                        }
                }
        }
        return MatchesTextCriterion(value.ToString(), criterion.ToString(), op) == 1;
    }

    /// <summary>
    /// Compares two numbers using IsNearlyEqual's tolerance, plus a fixed absolute allowance of
    /// 1e-16 in the equality parts. Nearly equal values count as equal and never as strictly
    /// greater or less: 0.1 + 0.2 &gt; 0.3 is true for raw doubles but false here. Unknown
    /// operators give false.
    /// </summary>
    internal static bool EvaluateNumericOperator(double value, double criterion, string op)
    {
        switch (op)
        {
            case "=":
                if (CriteriaComparer.IsNearlyEqual(value, criterion))
                {
                    return true;
                }
                return Math.Abs(value - criterion) <= 1E-16;
            case "<>":
                if (CriteriaComparer.IsNearlyEqual(value, criterion))
                {
                    return false;
                }
                return Math.Abs(value - criterion) > 1E-16;
            case ">":
                if (CriteriaComparer.IsNearlyEqual(value, criterion))
                {
                    return false;
                }
                return value > criterion;
            case "<":
                if (CriteriaComparer.IsNearlyEqual(value, criterion))
                {
                    return false;
                }
                return value < criterion;
            case ">=":
                if (value > criterion || CriteriaComparer.IsNearlyEqual(value, criterion))
                {
                    return true;
                }
                return Math.Abs(value - criterion) <= 1E-16;
            case "<=":
                if (value < criterion || CriteriaComparer.IsNearlyEqual(value, criterion))
                {
                    return true;
                }
                return Math.Abs(value - criterion) <= 1E-16;
            default:
                return false;
        }
    }

    /// <summary>
    /// Turns criterion operand text into a typed value. A trailing '%' is removed and the parsed
    /// number divided by 100; text that CellValueParser rejects may still become a DateTime, and
    /// anything else is returned as text with its '%' already removed. text must be non-empty,
    /// because its last character is read unconditionally.
    /// </summary>
    internal static object ParseCellValue(string text)
    {
        bool isPercent = false;
        if (text[text.Length - 1] == '%')
        {
            isPercent = true;
            text = text.Substring(0, text.Length - 1);
        }
        object value = CellValueParser.ParseCellValue(text);
        if (value == null)
        {
            if (!CellValueParser.HasRegexMatch(text))
            {
                return text;
            }
            // DateTime.Parse follows the current culture; a failure leaves the value as text
            // instead of throwing.
            try
            {
                return DateTime.Parse(text);
            }
            catch
            {
                return text;
            }
        }
        if (!isPercent)
        {
            return value;
        }
        // E.g. "50%" parses "50", and when ConvertToNumber yields 50.0 the result is 0.5; a
        // conversion error is returned as is.
        value = ValueConverter2.ConvertToNumber(value, false);
        if (value is ErrorValue2)
        {
            return value;
        }
        return (double)value / 100.0;
    }

    /// <summary>
    /// Splits a criterion string into { operator, operand }. The operator is "&lt;=", "&lt;&gt;",
    /// "&gt;=" or a leading '&lt;', '=' or '&gt;'; with no operator prefix it is "=" and the whole
    /// string is the operand. The operand is then typed much as in ParseCellValue, e.g. "&gt;=10%"
    /// gives { "&gt;=", 0.1 } when "10" converts to 10.0.
    /// </summary>
    internal static object[] SplitCriterion(string criterion)
    {
        // Default result, returned unchanged for null or empty input, giving { ">", null } or {
        // ">", "" }.
        object[] array = new object[2]
        {
            ">",
            criterion
        };
        if (criterion == null || criterion.Length < 1)
        {
            return array;
        }
        switch (criterion[0])
        {
            case '<':
            case '=':
            case '>':
                // Two-character operators are recognised only after '<' or '>'; anything after '='
                // belongs to the operand, so "==5" yields { "=", "=5" }.
                if (criterion.Length > 1)
                {
                    char next = criterion[1];
                    switch (criterion[0])
                    {
                        case '<':
                            switch (next)
                            {
                                case '=':
                                    array[0] = "<=";
                                    array[1] = criterion.Substring(2);
                                    break;
                                case '>':
                                    array[0] = "<>";
                                    array[1] = criterion.Substring(2);
                                    break;
                                default:
                                    array[0] = criterion[0].ToString();
                                    array[1] = criterion.Substring(1);
                                    break;
                            }
                            break;
                        case '=':
                            array[0] = criterion[0].ToString();
                            array[1] = criterion.Substring(1);
                            break;
                        case '>':
                            switch (next)
                            {
                                case '=':
                                    array[0] = ">=";
                                    array[1] = criterion.Substring(2);
                                    break;
                                default:
                                    array[0] = criterion[0].ToString();
                                    array[1] = criterion.Substring(1);
                                    break;
                            }
                            break;
                    }
                    break;
                }
                // A lone operator character such as "<" leaves an empty operand, which becomes
                // null below.
                array[0] = criterion[0].ToString();
                array[1] = criterion.Substring(1);
                break;
            default:
                // With no operator prefix, the whole text is tested for equality.
                array[0] = "=";
                array[1] = criterion;
                break;
        }
        if (array[1] == null)
        {
            return array;
        }
        string text = (string)array[1];
        // An operator with nothing after it, such as "=" or "<>", gets a null operand, which the
        // comparers treat as a blank criterion.
        if (text == "")
        {
            array[1] = null;
            return array;
        }
        bool isPercent = false;
        if (text[text.Length - 1] == '%')
        {
            isPercent = true;
            text = text.Substring(0, text.Length - 1);
        }
        object value = CellValueParser.ParseCellValue(text);
        if (value == null)
        {
            // Unlike ParseCellValue, an operand that neither parses nor reads as a date keeps its
            // original text, trailing '%' included.
            if (CellValueParser.HasRegexMatch(text))
            {
                try
                {
                    array[1] = DateTime.Parse(text);
                }
                catch
                {
                }
            }
            return array;
        }
        if (!isPercent)
        {
            array[1] = value;
            return array;
        }
        value = ValueConverter2.ConvertToNumber(value, false);
        // A failed percent conversion also leaves the original operand text in place.
        if (!(value is ErrorValue2))
        {
            array[1] = (double)value / 100.0;
        }
        return array;
    }

    /// <summary>
    /// Fills the power table once, before the class is first used, with decimal literals rather
    /// than computed powers.
    /// </summary>
    static CriteriaComparer()
    {
        CriteriaComparer.NegativePowersOfTen = new double[31]
        {
            1.0,
            0.1,
            0.01,
            0.001,
            0.0001,
            1E-05,
            1E-06,
            1E-07,
            1E-08,
            1E-09,
            1E-10,
            1E-11,
            1E-12,
            1E-13,
            1E-14,
            1E-15,
            1E-16,
            1E-17,
            1E-18,
            1E-19,
            1E-20,
            1E-21,
            1E-22,
            1E-23,
            1E-24,
            1E-25,
            1E-26,
            1E-27,
            1E-28,
            1E-29,
            1E-30
        };
    }
}
