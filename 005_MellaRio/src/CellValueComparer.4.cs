/*
 * Matches cell values against spreadsheet-style criteria. SplitCriterion turns a criterion string
 * such as ">=10" into an operator and a typed operand, and one of three comparers then tests a
 * cell value against it and returns a boxed bool: CompareValuesCore (reached through
 * CompareValuesDefault), CompareValuesLoose or CompareValuesStrict. Each comparer first deals with
 * error values and nulls, then branches on the TypeCode pair. Numbers and dates go through
 * IsCriterionMatch on serial numbers, text goes through the case-insensitive text evaluators, and
 * pairs of different kinds get fixed outcomes. CompareValues gives a three-way ordering instead,
 * and ParseCellText applies SplitCriterion's number, percent and date parsing to a lone cell
 * string; all methods are static and keep no state.
 */
using System;

internal partial class CellValueComparer
{
    /// <summary>
    /// Returns 1 when value relates to criterion by op and 0 otherwise, including for any op other
    /// than the six listed. The comparers call it with value 0 or 1 and criterion 0 to test text
    /// for emptiness against an empty criterion: "=" then matches only empty text, while "&lt;&gt;"
    /// and "&gt;" match only non-empty text.
    /// </summary>
    internal static int EvaluateNumericCriterion(double value, double criterion, string op)
    {
        switch (op)
        {
            // Because double.Epsilon is the smallest positive double, each Epsilon test in this
            // method holds only when the difference is exactly zero, so "=", "<=" and ">=" compare
            // exactly.
            case "=":
                if (Math.Abs(value - criterion) < double.Epsilon)
                {
                    return 1;
                }
                return 0;
            case "<":
                if (value < criterion)
                {
                    return 1;
                }
                return 0;
            case ">":
                if (value > criterion)
                {
                    return 1;
                }
                return 0;
            case "<>":
                if (Math.Abs(value - criterion) > double.Epsilon)
                {
                    return 1;
                }
                return 0;
            case "<=":
                if (value < criterion || Math.Abs(value - criterion) < double.Epsilon)
                {
                    return 1;
                }
                return 0;
            case ">=":
                if (value > criterion || Math.Abs(value - criterion) < double.Epsilon)
                {
                    return 1;
                }
                return 0;
        }

        return 0;
    }

    /// <summary>
    /// Wildcard matching is switched on here; callers that want a literal "=" use the WithWildcards
    /// form and can pass false.
    /// </summary>
    internal static int EvaluateTextCriterion(string text, string criterion, string op)
    {
        return EvaluateTextCriterionWithWildcards(text, criterion, op, true);
    }

    /// <summary>
    /// Returns 1 or 0. Every comparison ignores case through string.Compare, which uses the current
    /// culture, and an unknown op yields 0.
    /// </summary>
    internal static int EvaluateTextCriterionWithWildcards(string text, string criterion, string op, bool useWildcards)
    {
        switch (op)
        {
            // For "=", a criterion holding * or ? is first tried as a pattern against text, where
            // a CompareWithWildcards result of 0 counts as a match. If that fails, or wildcards
            // are off, plain case-insensitive equality still decides, so the criterion "A*" also
            // equals the literal text "a*".
            case "=":
                if (useWildcards
                    && criterion.IndexOfAny(new char[] { '*', '?' }) != -1
                    && TextComparer.CompareWithWildcards(criterion, text, true) == 0)
                {
                    return 1;
                }
                if (string.Compare(text, criterion, true) != 0)
                {
                    return 0;
                }
                return 1;
            case "<":
                if (string.Compare(text, criterion, true) < 0)
                {
                    return 1;
                }
                return 0;
            case ">":
                if (string.Compare(text, criterion, true) > 0)
                {
                    return 1;
                }
                return 0;
            case "<=":
                if (string.Compare(text, criterion, true) <= 0)
                {
                    return 1;
                }
                return 0;
            case ">=":
                if (string.Compare(text, criterion, true) >= 0)
                {
                    return 1;
                }
                return 0;
            // "<>" is a plain inequality and ignores wildcards, so "<>a*" excludes only text equal
            // to "a*" ignoring case.
            case "<>":
                if (string.Compare(text, criterion, true) != 0)
                {
                    return 1;
                }
                return 0;
        }

        return 0;
    }

    /// <summary>
    /// Follows the rules of EvaluateTextCriterionWithWildcards with wildcards always on, except
    /// that leading and trailing white space is trimmed from text, not from criterion, before any
    /// comparison. For example, "  apple " with "=" and "APP*" is tested as "apple". text must not
    /// be null because Trim is called on it.
    /// </summary>
    internal static int MatchTextCriterion(string text, string criterion, string op)
    {
        text = text.Trim();
        switch (op)
        {
            case "=":
                if (criterion.IndexOfAny(new char[] { '*', '?' }) != -1
                    && TextComparer.CompareWithWildcards(criterion, text, true) == 0)
                {
                    return 1;
                }
                if (string.Compare(text, criterion, true) != 0)
                {
                    return 0;
                }
                return 1;
            case "<":
                if (string.Compare(text, criterion, true) < 0)
                {
                    return 1;
                }
                return 0;
            case ">":
                if (string.Compare(text, criterion, true) > 0)
                {
                    return 1;
                }
                return 0;
            case "<=":
                if (string.Compare(text, criterion, true) <= 0)
                {
                    return 1;
                }
                return 0;
            case ">=":
                if (string.Compare(text, criterion, true) >= 0)
                {
                    return 1;
                }
                return 0;
            case "<>":
                if (string.Compare(text, criterion, true) != 0)
                {
                    return 1;
                }
                return 0;
        }

        return 0;
    }

    /// <summary>
    /// Maps a value to a number for the comparers' null branches. null and the empty string give 0,
    /// true gives 1 and false 0, and int and double keep their value. A DateTime becomes its serial
    /// number for the chosen date system, and an ErrorValue2, a non-empty string and any other type
    /// give 1.
    /// </summary>
    internal static double ToDoubleValue(object value, bool date1904)
    {
        if (value == null)
        {
            return 0d;
        }

        if (value is ErrorValue2)
        {
            return 1d;
        }

        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Boolean)
        {
            if ((bool)value)
            {
                return 1d;
            }
            return 0d;
        }

        if (typeCode == TypeCode.Int32)
        {
            return (int)value;
        }

        switch (typeCode)
        {
            case TypeCode.Double:
                return (double)value;
            case TypeCode.Decimal:
                return 1d;
            case TypeCode.DateTime:
                return DateConverter.ToSerialNumber((DateTime)value, date1904);
            case TypeCode.String:
                if ((string)value == "")
                {
                    return 0d;
                }
                return 1d;
        }

        return 1d;
    }

    /// <summary>
    /// Three-way comparison returning -1, 0 or 1 as a double; equality is exact for the reason
    /// given in EvaluateNumericCriterion.
    /// </summary>
    internal static double CompareDoubles(double first, double second)
    {
        if (Math.Abs(first - second) < double.Epsilon)
        {
            return 0d;
        }

        if (first > second)
        {
            return 1d;
        }

        return -1d;
    }

    /// <summary>
    /// Orders two values. Returns the first ErrorValue2 found, checking first before second, or
    /// otherwise a double whose sign gives the order. Across kinds, numbers and dates sort below
    /// text and text sorts below booleans. Only the sign of the result should be relied on, because
    /// the string paths pass on whatever CompareTo returns.
    /// </summary>
    internal static object CompareValues(object first, object second, bool date1904, bool ignoreCase)
    {
        if (first is ErrorValue2)
        {
            return first;
        }

        if (second is ErrorValue2)
        {
            return second;
        }

        if (first == null || second == null)
        {
            double a = ToDoubleValue(first, date1904);
            double b = ToDoubleValue(second, date1904);
            if (a == b)
            {
                return 0d;
            }

            if (a > b)
            {
                return 1d;
            }

            return -1d;
        }

        TypeCode firstType = Type.GetTypeCode(first.GetType());
        // A boolean first value sorts above any non-boolean, and two booleans compare with false
        // as 0 and true as 1.
        if (firstType == TypeCode.Boolean)
        {
            if (Type.GetTypeCode(second.GetType()) == TypeCode.Boolean)
            {
                double a = (bool)first ? 1d : 0d;
                double b = (bool)second ? 1d : 0d;
                return CompareDoubles(a, b);
            }

            return 1d;
        }

        switch (firstType)
        {
            // Numbers and dates compare on a common serial-number scale; a number or date against
            // anything else, such as text, a boolean or an int, sorts lower.
            case TypeCode.Double:
                switch (Type.GetTypeCode(second.GetType()))
                {
                    case TypeCode.Double:
                        return CompareDoubles((double)first, (double)second);
                    case TypeCode.DateTime:
                        return CompareDoubles((double)first, DateConverter.ToSerialNumber((DateTime)second, date1904));
                    default:
                        return -1d;
                }
            case TypeCode.DateTime:
                switch (Type.GetTypeCode(second.GetType()))
                {
                    case TypeCode.Double:
                        return CompareDoubles(DateConverter.ToSerialNumber((DateTime)first, date1904), (double)second);
                    case TypeCode.DateTime:
                        return CompareDoubles(
                            DateConverter.ToSerialNumber((DateTime)first, date1904),
                            DateConverter.ToSerialNumber((DateTime)second, date1904));
                    default:
                        return -1d;
                }
            // Text sorts below a boolean and above a number or date; text against text or against
            // any other type falls through to the string comparison below.
            case TypeCode.String:
            {
                TypeCode secondType = Type.GetTypeCode(second.GetType());
                if (secondType == TypeCode.Boolean)
                {
                    return -1d;
                }

                if (secondType == TypeCode.Double || secondType == TypeCode.DateTime)
                {
                    return 1d;
                }

                break;
            }
        }

        // Remaining pairs, such as two strings or an int with anything, compare by ToString. With
        // ignoreCase both texts are upper-cased first, and String.CompareTo uses the current
        // culture.
        if (ignoreCase)
        {
            return (double)first.ToString().ToUpper().CompareTo(second.ToString().ToUpper());
        }

        return (double)first.ToString().CompareTo(second.ToString());
    }

    /// <summary>
    /// Runs CompareValuesCore with wildcard matching on.
    /// </summary>
    internal static object CompareValuesDefault(object value, object criterion, string op, bool date1904)
    {
        return CompareValuesCore(value, criterion, op, date1904, true);
    }

    /// <summary>
    /// Tests value against criterion with op and returns a boxed bool, or the ErrorValue2 itself
    /// when value or criterion is one, with value checked first. On every path an op outside the
    /// six listed gives false.
    /// </summary>
    internal static object CompareValuesCore(object value, object criterion, string op, bool date1904, bool useWildcards)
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
            double a = ToDoubleValue(value, date1904);
            double b = ToDoubleValue(criterion, date1904);
            switch (op)
            {
                case "=":
                    return a == b;
                case "<>":
                    return !(a == b);
                case ">=":
                    return a >= b;
                case "<=":
                    return a <= b;
                case ">":
                    return a > b;
                case "<":
                    return a < b;
            }

            return false;
        }

        switch (Type.GetTypeCode(value.GetType()))
        {
            // A number against a text criterion never compares characters. Numbers are taken to
            // sort below text, so "<>", "<" and "<=" match and the others do not. The text
            // comparison after the switch runs only for an op outside the six, and then yields
            // false.
            case TypeCode.Double:
                switch (Type.GetTypeCode(criterion.GetType()))
                {
                    case TypeCode.Double:
                        return IsCriterionMatch((double)value, (double)criterion, op);
                    case TypeCode.DateTime:
                        return IsCriterionMatch((double)value, DateConverter.ToSerialNumber((DateTime)criterion, date1904), op);
                    case TypeCode.String:
                        switch (op)
                        {
                            case "=":
                            case ">":
                            case ">=":
                                return false;
                            case "<>":
                            case "<":
                            case "<=":
                                return true;
                        }

                        return EvaluateTextCriterion(value.ToString(), criterion.ToString(), op) == 1;
                    // A boolean or any other criterion type is compared with the number as text,
                    // through ToString on both sides.
                    default:
                        return EvaluateTextCriterion(value.ToString(), criterion.ToString(), op) == 1;
                }
            case TypeCode.DateTime:
                switch (Type.GetTypeCode(criterion.GetType()))
                {
                    case TypeCode.Double:
                        return IsCriterionMatch(DateConverter.ToSerialNumber((DateTime)value, date1904), (double)criterion, op);
                    case TypeCode.DateTime:
                        return IsCriterionMatch(
                            DateConverter.ToSerialNumber((DateTime)value, date1904),
                            DateConverter.ToSerialNumber((DateTime)criterion, date1904),
                            op);
                    // A text criterion against a date is first converted by
                    // ValueConverter.ToNumber. If that yields a double, the date's serial number
                    // is compared with it numerically; otherwise the date's ToString text, which
                    // depends on the current culture, is compared with the criterion text.
                    case TypeCode.String:
                    {
                        string criterionText = (string)criterion;
                        object converted = ValueConverter.ToNumber(criterionText, date1904);
                        if (converted is double)
                        {
                            return IsCriterionMatch(DateConverter.ToSerialNumber((DateTime)value, date1904), (double)converted, op);
                        }

                        return EvaluateTextCriterion(value.ToString(), criterionText, op) == 1;
                    }
                    default:
                        return EvaluateTextCriterion(value.ToString(), criterion.ToString(), op) == 1;
                }
            case TypeCode.String:
            {
                TypeCode criterionType = Type.GetTypeCode(criterion.GetType());
                // Text is taken to sort below booleans, so against a boolean criterion only "<>",
                // "<" and "<=" match.
                if (criterionType == TypeCode.Boolean)
                {
                    switch (op)
                    {
                        case "<>":
                        case "<":
                        case "<=":
                            return true;
                        case "=":
                        case ">":
                        case ">=":
                            return false;
                    }

                    return EvaluateTextCriterion((string)value, criterion.ToString(), op) == 1;
                }

                // Text is taken to sort above numbers and dates, so only "<>", ">" and ">=" match;
                // numeric-looking text such as "5" is not converted here.
                if (criterionType == TypeCode.Double || criterionType == TypeCode.DateTime)
                {
                    switch (op)
                    {
                        case "<>":
                        case ">":
                        case ">=":
                            return true;
                        case "=":
                        case "<":
                        case "<=":
                            return false;
                    }

                    return EvaluateTextCriterion((string)value, criterion.ToString(), op) == 1;
                }

                string text = (string)value;
                string criterionText = criterion.ToString();
                int result;
                // An empty criterion text tests emptiness instead. The text maps to 1 if non-empty
                // and 0 if empty and is compared with 0, so "=" matches only "" and "<>" matches
                // any non-empty text.
                if (criterionText.Length != 0)
                {
                    // useWildcards only affects this call; the type-mismatch paths above always
                    // allow wildcards through EvaluateTextCriterion.
                    result = EvaluateTextCriterionWithWildcards(text, criterionText, op, useWildcards);
                }
                else
                {
                    double isFilled = text.Length == 0 ? 0d : 1d;
                    result = EvaluateNumericCriterion(isFilled, 0d, op);
                }

                return result == 1;
            }
            default:
                return EvaluateTextCriterion(value.ToString(), criterion.ToString(), op) == 1;
        }
    }

    /// <summary>
    /// Follows CompareValuesCore with three differences. An ErrorValue2 on either side is replaced
    /// by the result of BoolErrorFormatter.ToDisplayValue and then compared like any other value
    /// instead of being returned. Cell text is trimmed through MatchTextCriterion. Text against a
    /// number or date can match on "=".
    /// </summary>
    internal static object CompareValuesLoose(object value, object criterion, string op, bool date1904)
    {
        if (value is ErrorValue2)
        {
            value = BoolErrorFormatter.ToDisplayValue((ErrorValue2)value);
        }

        if (criterion is ErrorValue2)
        {
            criterion = BoolErrorFormatter.ToDisplayValue((ErrorValue2)criterion);
        }

        // Empty cells act as 0 here, just as in CompareValuesCore.
        if (value == null || criterion == null)
        {
            double a = ToDoubleValue(value, date1904);
            double b = ToDoubleValue(criterion, date1904);
            switch (op)
            {
                case "=":
                    return a == b;
                case "<>":
                    return !(a == b);
                case ">=":
                    return a >= b;
                case "<=":
                    return a <= b;
                case ">":
                    return a > b;
                case "<":
                    return a < b;
            }

            return false;
        }

        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Double:
                switch (Type.GetTypeCode(criterion.GetType()))
                {
                    case TypeCode.Double:
                        return IsCriterionMatch((double)value, (double)criterion, op);
                    case TypeCode.DateTime:
                        return IsCriterionMatch((double)value, DateConverter.ToSerialNumber((DateTime)criterion, date1904), op);
                    // As in CompareValuesCore, a number sorts below any text, so only "<>", "<"
                    // and "<=" match.
                    case TypeCode.String:
                        switch (op)
                        {
                            case "=":
                            case ">":
                            case ">=":
                                return false;
                            case "<>":
                            case "<":
                            case "<=":
                                return true;
                        }

                        return MatchTextCriterion(value.ToString(), criterion.ToString(), op) == 1;
                    default:
                        return MatchTextCriterion(value.ToString(), criterion.ToString(), op) == 1;
                }
            case TypeCode.DateTime:
                switch (Type.GetTypeCode(criterion.GetType()))
                {
                    case TypeCode.Double:
                        return IsCriterionMatch(DateConverter.ToSerialNumber((DateTime)value, date1904), (double)criterion, op);
                    case TypeCode.DateTime:
                        return IsCriterionMatch(
                            DateConverter.ToSerialNumber((DateTime)value, date1904),
                            DateConverter.ToSerialNumber((DateTime)criterion, date1904),
                            op);
                    // A criterion text that ValueConverter.ToNumber turns into a double is
                    // compared numerically with the date; otherwise the date's text is compared
                    // with the trimming text rules.
                    case TypeCode.String:
                    {
                        string criterionText = (string)criterion;
                        object converted = ValueConverter.ToNumber(criterionText, date1904);
                        if (converted is double)
                        {
                            return IsCriterionMatch(DateConverter.ToSerialNumber((DateTime)value, date1904), (double)converted, op);
                        }

                        return MatchTextCriterion(value.ToString(), criterionText, op) == 1;
                    }
                    default:
                        return MatchTextCriterion(value.ToString(), criterion.ToString(), op) == 1;
                }
            case TypeCode.String:
            {
                TypeCode criterionType = Type.GetTypeCode(criterion.GetType());
                if (criterionType == TypeCode.Boolean)
                {
                    switch (op)
                    {
                        case "<>":
                        case "<":
                        case "<=":
                            return true;
                        case "=":
                        case ">":
                        case ">=":
                            return false;
                    }

                    return MatchTextCriterion((string)value, criterion.ToString(), op) == 1;
                }

                // Unlike CompareValuesCore, "=" here compares the text with the criterion's
                // ToString exactly and case-sensitively, without trimming, so "5" matches the
                // number 5d. "<" and "<=" stay false, and "<>", ">" and ">=" stay true.
                if (criterionType == TypeCode.Double || criterionType == TypeCode.DateTime)
                {
                    switch (op)
                    {
                        case "<>":
                        case ">":
                        case ">=":
                            return true;
                        case "<":
                        case "<=":
                            return false;
                        case "=":
                            return (string)value == criterion.ToString();
                    }

                    return MatchTextCriterion((string)value, criterion.ToString(), op) == 1;
                }

                string text = (string)value;
                string criterionText = criterion.ToString();
                int result;
                // The emptiness test uses the untrimmed length, because MatchTextCriterion trims
                // only on the non-empty path. So the text "  " counts as filled (1 against 0) and
                // fails "=" with an empty criterion.
                if (criterionText.Length != 0)
                {
                    result = MatchTextCriterion(text, criterionText, op);
                }
                else
                {
                    double isFilled = text.Length == 0 ? 0d : 1d;
                    result = EvaluateNumericCriterion(isFilled, 0d, op);
                }

                return result == 1;
            }
            default:
                return MatchTextCriterion(value.ToString(), criterion.ToString(), op) == 1;
        }
    }

    /// <summary>
    /// Like CompareValuesCore, returns an ErrorValue2 unchanged, but applies stricter rules to
    /// empty cells and to mixed kinds. It has no wildcard switch, since EvaluateTextCriterion
    /// always allows wildcards.
    /// </summary>
    internal static object CompareValuesStrict(object value, object criterion, string op, bool date1904)
    {
        if (value is ErrorValue2)
        {
            return value;
        }

        if (criterion is ErrorValue2)
        {
            return criterion;
        }

        // An empty cell equals only an empty-string criterion and is unequal to anything else.
        // Every ordering op fails, so null with "<" and 5d gives false, whereas CompareValuesCore
        // and CompareValuesLoose give true.
        if (value == null && criterion != null)
        {
            switch (op)
            {
                case "=":
                    return criterion is string && (string)criterion == "";
                case "<>":
                    return true;
            }

            return false;
        }

        // A present value against a missing criterion matches only "<>".
        if (value != null && criterion == null)
        {
            return op == "<>";
        }

        // The two mixed cases have already returned, so this branch sees only both sides null,
        // where a and b are both 0: "=", ">=" and "<=" match, while "<>", "<" and ">" do not.
        if (value == null || criterion == null)
        {
            double a = ToDoubleValue(value, date1904);
            double b = ToDoubleValue(criterion, date1904);
            switch (op)
            {
                case "=":
                    if (value == null && criterion != null && criterion.ToString() != "" && b == 0d)
                    {
                        return false;
                    }

                    return a == b;
                case "<>":
                    return !(a == b);
                case ">=":
                    return a >= b;
                case "<=":
                    return a <= b;
                case ">":
                    return a > b;
                case "<":
                    return a < b;
            }

            return false;
        }

        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Double:
                switch (Type.GetTypeCode(criterion.GetType()))
                {
                    case TypeCode.Double:
                        return IsCriterionMatch((double)value, (double)criterion, op);
                    case TypeCode.DateTime:
                        return IsCriterionMatch((double)value, DateConverter.ToSerialNumber((DateTime)criterion, date1904), op);
                    // A number against text matches only on "<>", whatever the text.
                    case TypeCode.String:
                        return op == "<>";
                    default:
                        return EvaluateTextCriterion(value.ToString(), criterion.ToString(), op) == 1;
                }
            case TypeCode.DateTime:
                switch (Type.GetTypeCode(criterion.GetType()))
                {
                    case TypeCode.Double:
                        return IsCriterionMatch(DateConverter.ToSerialNumber((DateTime)value, date1904), (double)criterion, op);
                    case TypeCode.DateTime:
                        return IsCriterionMatch(
                            DateConverter.ToSerialNumber((DateTime)value, date1904),
                            DateConverter.ToSerialNumber((DateTime)criterion, date1904),
                            op);
                    case TypeCode.String:
                    {
                        string criterionText = (string)criterion;
                        object converted = ValueConverter.ToNumber(criterionText, date1904);
                        if (converted is double)
                        {
                            return IsCriterionMatch(DateConverter.ToSerialNumber((DateTime)value, date1904), (double)converted, op);
                        }

                        return EvaluateTextCriterion(value.ToString(), criterionText, op) == 1;
                    }
                    default:
                        return EvaluateTextCriterion(value.ToString(), criterion.ToString(), op) == 1;
                }
            case TypeCode.String:
            {
                TypeCode criterionType = Type.GetTypeCode(criterion.GetType());
                if (criterionType == TypeCode.Boolean)
                {
                    switch (op)
                    {
                        case "<>":
                        case "<":
                        case "<=":
                            return true;
                        case "=":
                        case ">":
                        case ">=":
                            return false;
                    }

                    return EvaluateTextCriterion((string)value, criterion.ToString(), op) == 1;
                }

                // Text against a number or date is never ordered. For "=" and "<>", the text is
                // read as a number when TextHelper.IsNumeric accepts it and compared with
                // ErrorResolver.AreEqual, so "12" equals 12d. Text that is not numeric is simply
                // unequal.
                if (criterionType == TypeCode.Double || criterionType == TypeCode.DateTime)
                {
                    switch (op)
                    {
                        case "<":
                        case "<=":
                        case ">":
                        case ">=":
                            return false;
                        case "=":
                        case "<>":
                        {
                            if (!TextHelper.IsNumeric((string)value))
                            {
                                return op == "<>";
                            }

                            // double.Parse uses the current culture and relies on IsNumeric having
                            // accepted the same string.
                            double number = double.Parse((string)value);
                            switch (criterionType)
                            {
                                case TypeCode.Double:
                                    // Comparing the AreEqual result with (op == "=") gives the
                                    // match for "=" and its negation for "<>"; a date criterion is
                                    // first turned into its serial number.
                                    return ErrorResolver.AreEqual(number, (double)criterion) == (op == "=");
                                case TypeCode.DateTime:
                                    return ErrorResolver.AreEqual(number, DateConverter.ToSerialNumber((DateTime)criterion, date1904)) == (op == "=");
                            }

                            return false;
                        }
                    }

                    return EvaluateTextCriterion((string)value, criterion.ToString(), op) == 1;
                }

                string text = (string)value;
                string criterionText = criterion.ToString();
                int result;
                // An empty criterion text gets the same emptiness test as in the other comparers;
                // non-empty criteria use case-insensitive text rules with wildcards.
                if (criterionText.Length != 0)
                {
                    result = EvaluateTextCriterion(text, criterionText, op);
                }
                else
                {
                    double isFilled = text.Length == 0 ? 0d : 1d;
                    result = EvaluateNumericCriterion(isFilled, 0d, op);
                }

                return result == 1;
            }
            default:
                return EvaluateTextCriterion(value.ToString(), criterion.ToString(), op) == 1;
        }
    }

    /// <summary>
    /// Numeric match on op, using ErrorResolver.AreEqual as the main equality test and an absolute
    /// gap of at most 1E-16 as a second chance. Values that AreEqual accepts are never strictly
    /// less or greater, so "&lt;" and "&gt;" fail on near-equal numbers that "=" accepts. An op
    /// outside the six gives false.
    /// </summary>
    internal static bool IsCriterionMatch(double value, double criterion, string op)
    {
        switch (op)
        {
            case "=":
                if (ErrorResolver.AreEqual(value, criterion))
                {
                    return true;
                }

                return Math.Abs(value - criterion) <= 1E-16;
            case "<":
                if (ErrorResolver.AreEqual(value, criterion))
                {
                    return false;
                }

                return value < criterion;
            case ">":
                if (ErrorResolver.AreEqual(value, criterion))
                {
                    return false;
                }

                return value > criterion;
            case "<=":
                if (value < criterion || ErrorResolver.AreEqual(value, criterion))
                {
                    return true;
                }

                return Math.Abs(value - criterion) <= 1E-16;
            case ">=":
                if (value > criterion || ErrorResolver.AreEqual(value, criterion))
                {
                    return true;
                }

                return Math.Abs(value - criterion) <= 1E-16;
            // "<>" is the exact negation of "=": false when AreEqual holds, otherwise true only if
            // the gap exceeds 1E-16.
            case "<>":
                if (ErrorResolver.AreEqual(value, criterion))
                {
                    return false;
                }

                return Math.Abs(value - criterion) > 1E-16;
        }

        return false;
    }

    /// <summary>
    /// Turns raw cell text into a typed value. The result is a number from TextHelper.ParseNumber,
    /// or a DateTime when the text passes TextHelper.IsDateText and DateTime.Parse accepts it, or
    /// otherwise the text. A trailing % is stripped before parsing, and a parsed number with it is
    /// divided by 100, so "50%" becomes 0.5. text must not be null.
    /// </summary>
    internal static object ParseCellText(string text)
    {
        bool isPercent = false;
        if (text.Length > 0 && text[text.Length - 1] == '%')
        {
            isPercent = true;
            text = text.Substring(0, text.Length - 1);
        }

        // A null result from ParseNumber means the text did not parse as a number, which sends it
        // down the date-or-text path.
        object value = TextHelper.ParseNumber(text);
        if (value == null)
        {
            if (TextHelper.IsDateText(text))
            {
                try
                {
                    // DateTime.Parse uses the current culture; its exception is swallowed, so
                    // date-like text that fails to parse is returned as text.
                    return DateTime.Parse(text);
                }
                catch
                {
                }
            }

            return text;
        }

        if (!isPercent)
        {
            return value;
        }

        // The parsed value is converted to a double by ValueConverter.ToNumber before the
        // division, and an ErrorValue2 from that conversion is returned as the result.
        value = ValueConverter.ToNumber(value, false);
        if (value is ErrorValue2)
        {
            return value;
        }

        return (double)value / 100d;
    }

    /// <summary>
    /// Splits a criterion such as "&gt;=10" into a two-element array. Element 0 is the operator,
    /// one of "=", "&lt;", "&gt;", "&lt;=", "&gt;=" or "&lt;&gt;", and element 1 is the operand,
    /// typed as a number, DateTime or text by the same rules as ParseCellText. Without a leading
    /// operator, the whole string is the operand of "=".
    /// </summary>
    internal static object[] SplitCriterion(string criterion)
    {
        object[] result = new object[2];
        result[0] = "=";
        result[1] = criterion;
        // null and "" come back unchanged with "=", so an empty criterion keeps its empty string,
        // while a bare "=" gets a null operand further down.
        if (criterion == null || criterion.Length < 1)
        {
            return result;
        }

        switch (criterion[0])
        {
            case '=':
                result[0] = "=";
                result[1] = criterion.Substring(1);
                break;
            // Two-character operators are checked before "<" alone: "<=5" gives "<=" and 5, "<>x"
            // gives "<>" and "x", and "<5" gives "<". There is no "><" form, so "><5" gives ">"
            // with the operand "<5".
            case '<':
                if (criterion.Length <= 1)
                {
                    result[0] = "<";
                    result[1] = criterion.Substring(1);
                }
                else if (criterion[1] == '=')
                {
                    result[0] = "<=";
                    result[1] = criterion.Substring(2);
                }
                else if (criterion[1] == '>')
                {
                    result[0] = "<>";
                    result[1] = criterion.Substring(2);
                }
                else
                {
                    result[0] = "<";
                    result[1] = criterion.Substring(1);
                }
                break;
            case '>':
                if (criterion.Length <= 1)
                {
                    result[0] = ">";
                    result[1] = criterion.Substring(1);
                }
                else if (criterion[1] == '=')
                {
                    result[0] = ">=";
                    result[1] = criterion.Substring(2);
                }
                else
                {
                    result[0] = ">";
                    result[1] = criterion.Substring(1);
                }
                break;
            default:
                result[0] = "=";
                result[1] = criterion;
                break;
        }

        // An operator with nothing after it, such as "<>" or "=", gets a null operand, which the
        // comparers handle in their null branches.
        string text = (string)result[1];
        if (text == "")
        {
            result[1] = null;
            return result;
        }

        // The % is stripped only from the local copy, so result[1] keeps the full text, %
        // included, unless a number or date replaces it. For example, ">=50%" gives ">=" and 0.5.
        bool isPercent = false;
        if (text[text.Length - 1] == '%')
        {
            isPercent = true;
            text = text.Substring(0, text.Length - 1);
        }

        object value = TextHelper.ParseNumber(text);
        // If the text is not a number, the operand stays text unless it parses as a date.
        if (value == null)
        {
            if (TextHelper.IsDateText(text))
            {
                try
                {
                    result[1] = DateTime.Parse(text);
                }
                catch
                {
                }
            }

            return result;
        }

        if (!isPercent)
        {
            result[1] = value;
            return result;
        }

        // If ToNumber yields an ErrorValue2, the operand stays the original text with its % sign.
        value = ValueConverter.ToNumber(value, false);
        if (!(value is ErrorValue2))
        {
            result[1] = (double)value / 100d;
        }

        return result;
    }
}
