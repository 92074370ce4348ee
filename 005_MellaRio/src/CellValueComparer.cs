/*
 * Compares spreadsheet cell values with one another or with a criterion under an operator string.
 * It returns 1/0 ints, booleans, -1/0/1 doubles, or an ErrorValue operand passed back unchanged.
 * Numeric pairs go through CompareNumbersByOperator, CompareNumbers or IsCriteriaMet, and text
 * pairs through CompareTextWithWildcards or MatchTextCriteria. The object-level methods switch on
 * the operands' TypeCode, and for several type mismatches they return a fixed result chosen by the
 * operator's index in a static LookupTables dictionary, which is built lazily and shared.
 * ParseCriteria and ParseCellValue turn text into a number, a percent-scaled double, a DateTime or
 * the text itself, and ParseCriteria also splits off a leading operator prefix.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

partial class CellValueComparer
{
    /// <summary>
    /// Returns 1 when left and right satisfy the comparison of the first branch whose string equals
    /// op, and 0 otherwise. A null op also returns 0.
    /// </summary>
    internal static int CompareNumbersByOperator(double left, double right, string op)
    {
        if (op == null) return 0;

        // Branches are tried top to bottom and only the first one whose string equals op is
        // evaluated.
        if (op == RecordTableEnumerator.b("", 1))
        {
            // A difference below double.Epsilon can only be zero, so this is exact equality. For
            // example, 0.1 + 0.2 against 0.3 differ by about 5.5e-17 and do not match.
            if (Math.Abs(left - right) < double.Epsilon) return 1;
        }
        else if (op == RecordTableEnumerator.b("", 1))
        {
            if (left < right) return 1;
        }
        else if (op == RecordTableEnumerator.b("", 1))
        {
            if (left > right) return 1;
        }
        else if (op == RecordTableEnumerator.b("", 1))
        {
            // This is the exact inverse of the zero-difference test above, so any nonzero
            // difference returns 1.
            if (Math.Abs(left - right) > double.Epsilon) return 1;
        }
        else if (op == RecordTableEnumerator.b("", 1))
        {
            // This branch combines the strict less-than test with the exact-equality test, so
            // either one returning 1 is enough.
            if (left < right) return 1;
            if (Math.Abs(left - right) < double.Epsilon) return 1;
        }
        else if (op == RecordTableEnumerator.b("", 1))
        {
            // This branch combines the strict greater-than test with the exact-equality test.
            if (left > right) return 1;
            if (Math.Abs(left - right) < double.Epsilon) return 1;
        }

        // Reached both when op matched no branch and when the matched test failed, so a caller
        // cannot tell an unknown operator from a false comparison.
        return 0;
    }

    /// <summary>
    /// Same as CompareTextWithWildcards with wildcard matching always enabled.
    /// </summary>
    internal static int CompareTextByOperator(String text, String criteria, String op)
    {
        return CompareTextWithWildcards(text, criteria, op, true);
    }

    /// <summary>
    /// Returns 1 or 0 in the same way as CompareNumbersByOperator, but compares text.
    /// String.Compare with ignoreCase true is culture-sensitive, so "apple" sorts before "Banana"
    /// even though 'a' has a higher code than 'B'. In the first branch a null criteria throws at
    /// IndexOfAny.
    /// </summary>
    internal static int CompareTextWithWildcards(String text, String criteria, String op, bool allowWildcards)
    {
        if (op == null) return 0;

        if (op == RecordTableEnumerator.b("", 7))
        {
            // Criteria containing '*' or '?' is treated as a pattern for
            // TextUtilities2.CompareWildcardPatterns, and a result of 0 there counts as a match.
            if (allowWildcards && criteria.IndexOfAny(new Char[] { '*', '?' }) != -1)
            {
                if (TextUtilities2.CompareWildcardPatterns(criteria, text, true) == 0) return 1;
            }

            // The literal comparison still runs after a failed pattern match, so a criterion such
            // as "a*" also matches the text "A*" itself.
            if (String.Compare(text, criteria, true) == 0) return 1;
        }
        else if (op == RecordTableEnumerator.b("", 7))
        {
            // Each remaining branch maps the sign of the same case-insensitive comparison to 1 or
            // 0. String.Compare orders null before any string, so these branches do not throw on
            // null.
            if (String.Compare(text, criteria, true) < 0) return 1;
        }
        else if (op == RecordTableEnumerator.b("", 7))
        {
            if (String.Compare(text, criteria, true) > 0) return 1;
        }
        else if (op == RecordTableEnumerator.b("", 7))
        {
            if (String.Compare(text, criteria, true) <= 0) return 1;
        }
        else if (op == RecordTableEnumerator.b("", 7))
        {
            if (String.Compare(text, criteria, true) >= 0) return 1;
        }
        else if (op == RecordTableEnumerator.b("", 7))
        {
            if (String.Compare(text, criteria, true) != 0) return 1;
        }

        return 0;
    }

    /// <summary>
    /// Works like CompareTextWithWildcards with wildcards on, except that the text is trimmed
    /// first. For example, "  Total " matches "total". Trim runs before the op check, so a null
    /// text throws even when op is null. The criteria is not trimmed.
    /// </summary>
    internal static int MatchTextCriteria(String text, String criteria, String op)
    {
        text = text.Trim();
        if (op == null) return 0;

        if (op == RecordTableEnumerator.b("", 2))
        {
            // A null criteria throws here, but only when op matches this first branch.
            if (criteria.IndexOfAny(new Char[] { '*', '?' }) != -1)
            {
                if (TextUtilities2.CompareWildcardPatterns(criteria, text, true) == 0) return 1;
            }

            if (String.Compare(text, criteria, true) == 0) return 1;
        }
        else if (op == RecordTableEnumerator.b("", 2))
        {
            // The ordering branches below use the trimmed text against the untrimmed criteria.
            if (String.Compare(text, criteria, true) < 0) return 1;
        }
        else if (op == RecordTableEnumerator.b("", 2))
        {
            if (String.Compare(text, criteria, true) > 0) return 1;
        }
        else if (op == RecordTableEnumerator.b("", 2))
        {
            if (String.Compare(text, criteria, true) <= 0) return 1;
        }
        else if (op == RecordTableEnumerator.b("", 2))
        {
            if (String.Compare(text, criteria, true) >= 0) return 1;
        }
        else if (op == RecordTableEnumerator.b("", 2))
        {
            if (String.Compare(text, criteria, true) != 0) return 1;
        }

        return 0;
    }

    /// <summary>
    /// Reduces any value to a double for the null-operand paths of the comparison methods. Null
    /// becomes 0, an ErrorValue becomes 1, true becomes 1 and false becomes 0. Int32 and Double
    /// keep their value, and a DateTime goes through DateConverter.avgo.
    /// </summary>
    internal static double ToNumber(object value, bool isDate1904)
    {
        if (value == null) return 0d;

        if (value is ErrorValue) return 1d;

        TypeCode typeCode = Type.GetTypeCode(value.GetType());

        if (typeCode == TypeCode.Boolean)
        {
            if ((Boolean)value) return 1d;
            return 0d;
        }

        // Only Int32 is converted directly. Other integer types such as Int64 fall to the default
        // case and become 1.
        if (typeCode == TypeCode.Int32) return (int)value;

        switch (typeCode)
        {
            case TypeCode.Double:
                return (double)value;
            case TypeCode.DateTime:
                return DateConverter.avgo((DateTime)value, isDate1904);
            // Strings are not parsed: "" gives 0 and any other string, even "5", gives 1. So a
            // blank compares equal to an empty string and below any non-empty one.
            case TypeCode.String:
                String text = (String)value;
                if (text == "") return 0d;
                return 1d;
            default:
                return 1d;
        }
    }

    /// <summary>
    /// Returns 0, 1 or -1 as a double. Because of the double.Epsilon test, only an exact match
    /// gives 0.
    /// </summary>
    internal static double CompareNumbers(double left, double right)
    {
        if (Math.Abs(left - right) < double.Epsilon) return 0d;

        if (left > right) return 1d;

        return -1d;
    }

    /// <summary>
    /// Produces an ordering result: an ErrorValue operand is returned as is, with left checked
    /// first. Otherwise it returns a double whose sign orders left against right. Known type pairs
    /// get fixed ranks, and the rest fall back to comparing their ToString forms.
    /// </summary>
    internal static object CompareObjectValues(object left, object right, bool isDate1904, bool ignoreCase)
    {
        if (left is ErrorValue) return left;
        if (right is ErrorValue) return right;

        // If either side is null, both sides are reduced with ToNumber. So null against "" gives
        // 0, and null against "abc" gives -1.
        if (left == null || right == null)
        {
            double leftNumber = ToNumber(left, isDate1904);
            double rightNumber = ToNumber(right, isDate1904);
            if (leftNumber == rightNumber) return 0d;
            if (leftNumber > rightNumber) return 1d;
            return -1d;
        }

        TypeCode leftType = Type.GetTypeCode(left.GetType());
        TypeCode rightType = Type.GetTypeCode(right.GetType());

        switch (leftType)
        {
            case TypeCode.Boolean:
                // A Boolean on the left ranks above any non-Boolean right value, returning 1
                // whatever the values are.
                if (rightType != TypeCode.Boolean) return 1d;
                double leftFlag = (Boolean)left ? 1d : 0d;
                double rightFlag = (Boolean)right ? 1d : 0d;
                return CompareNumbers(leftFlag, rightFlag);
            case TypeCode.Double:
                switch (rightType)
                {
                    case TypeCode.Double:
                        return CompareNumbers((double)left, (double)right);
                    case TypeCode.DateTime:
                        // Dates are compared as the doubles DateConverter.avgo returns for them,
                        // so a Double and a DateTime can be ordered against each other.
                        return CompareNumbers((double)left, DateConverter.avgo((DateTime)right, isDate1904));
                    default:
                        // A Double on the left ranks below any right value that is not a Double or
                        // a DateTime.
                        return -1d;
                }
            case TypeCode.DateTime:
                switch (rightType)
                {
                    case TypeCode.Double:
                        return CompareNumbers(DateConverter.avgo((DateTime)left, isDate1904), (double)right);
                    case TypeCode.DateTime:
                        return CompareNumbers(DateConverter.avgo((DateTime)left, isDate1904),
                            DateConverter.avgo((DateTime)right, isDate1904));
                    default:
                        return -1d;
                }
            case TypeCode.String:
                // A String on the left ranks below Boolean, Double and DateTime values. Any other
                // right type breaks out to the text comparison.
                if (rightType == TypeCode.Boolean || rightType == TypeCode.Double || rightType == TypeCode.DateTime)
                    return -1d;
                break;
        }

        // Reached for string pairs and for left types the switch does not handle, such as Int32.
        // Both ToUpper and CompareTo use the current culture. Only the sign of the result is
        // meaningful, not its size.
        if (ignoreCase) return (double)left.ToString().ToUpper().CompareTo(right.ToString().ToUpper());

        return (double)left.ToString().CompareTo(right.ToString());
    }

    /// <summary>
    /// Same as CompareValuesWithOptions with useWildcards true.
    /// </summary>
    internal static object CompareValuesWithCulture(object left, object right, String op, bool isDate1904)
    {
        return CompareValuesWithOptions(left, right, op, isDate1904, true);
    }

    /// <summary>
    /// Evaluates "left op right" and returns a boxed bool, or the ErrorValue operand if there is
    /// one. The useWildcards flag only affects the string-against-string path and the value passed
    /// to ValueConverter.amjs for date criteria.
    /// </summary>
    internal static object CompareValuesWithOptions(object left, object right, String op, bool isDate1904,
     bool useWildcards)
    {
        if (left is ErrorValue) return left;
        if (right is ErrorValue) return right;

        // With a null operand both sides become ToNumber values, so null against 0.0 is true under
        // index 0. Note that a null op returns false here, but only after both conversions.
        if (left == null || right == null)
        {
            double leftNumber = ToNumber(left, isDate1904);
            double rightNumber = ToNumber(right, isDate1904);
            if (op == null) return false;

            // Built on first use with no locking, and kept in a static field for all later calls.
            if (LookupTables.bczq == null)
            {
                LookupTables.bczq = new Dictionary<string, int>(6)
                {
                    { RecordTableEnumerator.b("", 19), 0 },
                    { RecordTableEnumerator.b("", 19), 1 },
                    { RecordTableEnumerator.b("", 19), 2 },
                    { RecordTableEnumerator.b("", 19), 3 },
                    { RecordTableEnumerator.b("", 19), 4 },
                    { RecordTableEnumerator.b("", 19), 5 }
                };
            }

            int operatorIndex;
            // An op that is not a key returns false rather than falling back to text comparison.
            if (!LookupTables.bczq.TryGetValue(op, out operatorIndex)) return false;

            switch (operatorIndex)
            {
                // The index is tested with a plain ==, !=, >=, <=, > or <, with no tolerance,
                // unlike IsCriteriaMet.
                case 0: return leftNumber == rightNumber;
                case 1: return leftNumber != rightNumber;
                case 2: return leftNumber >= rightNumber;
                case 3: return leftNumber <= rightNumber;
                case 4: return leftNumber > rightNumber;
                case 5: return leftNumber < rightNumber;
                default: return false;
            }
        }

        TypeCode leftType = Type.GetTypeCode(left.GetType());
        TypeCode rightType = Type.GetTypeCode(right.GetType());

        switch (leftType)
        {
            case TypeCode.Double:
                switch (rightType)
                {
                    case TypeCode.Double:
                        // Double-against-Double and Double-against-DateTime pairs use
                        // IsCriteriaMet's tolerant comparison.
                        return IsCriteriaMet((double)left, (double)right, op);
                    case TypeCode.DateTime:
                        return IsCriteriaMet((double)left, DateConverter.avgo((DateTime)right, isDate1904), op);
                    // A number against text never compares the values. Indexes 0 to 2 give false
                    // and 3 to 5 give true. An op missing from the table breaks out to the text
                    // comparison at the end.
                    case TypeCode.String:
                        if (op != null)
                        {
                            if (LookupTables.bczr == null)
                            {
                                LookupTables.bczr = new Dictionary<string, int>(6)
                                {
                                    { RecordTableEnumerator.b("", 19), 0 },
                                    { RecordTableEnumerator.b("", 19), 1 },
                                    { RecordTableEnumerator.b("", 19), 2 },
                                    { RecordTableEnumerator.b("", 19), 3 },
                                    { RecordTableEnumerator.b("", 19), 4 },
                                    { RecordTableEnumerator.b("", 19), 5 }
                                };
                            }

                            int textIndex;
                            if (LookupTables.bczr.TryGetValue(op, out textIndex))
                            {
                                switch (textIndex)
                                {
                                    case 0:
                                    case 1:
                                    case 2:
                                        return false;
                                    case 3:
                                    case 4:
                                    case 5:
                                        return true;
                                }
                            }
                        }
                        break;
                }
                // A Double against any other right type, such as a Boolean, also ends in the final
                // ToString text comparison.
                break;
            case TypeCode.DateTime:
                switch (rightType)
                {
                    case TypeCode.Double:
                        return IsCriteriaMet(DateConverter.avgo((DateTime)left, isDate1904), (double)right, op);
                    case TypeCode.DateTime:
                        return IsCriteriaMet(DateConverter.avgo((DateTime)left, isDate1904),
                            DateConverter.avgo((DateTime)right, isDate1904), op);
                    case TypeCode.String:
                        String criteriaText = (String)right;
                        // The criteria text is converted by ValueConverter.amjs. If that gives a
                        // double, the date is compared numerically; otherwise the date's ToString
                        // form is compared as text.
                        object criteriaValue = ValueConverter.amjs((object)criteriaText, useWildcards);
                        if (criteriaValue is double)
                            return IsCriteriaMet(DateConverter.avgo((DateTime)left, isDate1904), (double)criteriaValue, op);
                        return CompareTextByOperator(left.ToString(), criteriaText, op) == 1;
                }
                break;
            case TypeCode.String:
                String leftText = (String)left;
                // Text against a Boolean gives a fixed result: true for indexes 0, 4 and 5, and
                // false for 1 to 3. An unknown op compares the text with the Boolean's ToString
                // form, "True" or "False".
                if (rightType == TypeCode.Boolean)
                {
                    if (op != null)
                    {
                        if (LookupTables.bczt == null)
                        {
                            LookupTables.bczt = new Dictionary<string, int>(6)
                            {
                                { RecordTableEnumerator.b("", 19), 0 },
                                { RecordTableEnumerator.b("", 19), 1 },
                                { RecordTableEnumerator.b("", 19), 2 },
                                { RecordTableEnumerator.b("", 19), 3 },
                                { RecordTableEnumerator.b("", 19), 4 },
                                { RecordTableEnumerator.b("", 19), 5 }
                            };
                        }

                        int boolIndex;
                        if (LookupTables.bczt.TryGetValue(op, out boolIndex))
                        {
                            switch (boolIndex)
                            {
                                case 0:
                                    return true;
                                case 1:
                                case 2:
                                case 3:
                                    return false;
                                case 4:
                                case 5:
                                    return true;
                            }
                        }
                    }

                    return CompareTextByOperator(leftText, right.ToString(), op) == 1;
                }

                // Text against a number or date gives true for indexes 0 to 2 and false for 3 to
                // 5. An unknown op again compares ToString forms.
                if (rightType == TypeCode.Double || rightType == TypeCode.DateTime)
                {
                    if (op != null)
                    {
                        if (LookupTables.bczs == null)
                        {
                            LookupTables.bczs = new Dictionary<string, int>(6)
                            {
                                { RecordTableEnumerator.b("", 19), 0 },
                                { RecordTableEnumerator.b("", 19), 1 },
                                { RecordTableEnumerator.b("", 19), 2 },
                                { RecordTableEnumerator.b("", 19), 3 },
                                { RecordTableEnumerator.b("", 19), 4 },
                                { RecordTableEnumerator.b("", 19), 5 }
                            };
                        }

                        int numberIndex;
                        if (LookupTables.bczs.TryGetValue(op, out numberIndex))
                        {
                            switch (numberIndex)
                            {
                                case 0:
                                case 1:
                                case 2:
                                    return true;
                                case 3:
                                case 4:
                                case 5:
                                    return false;
                            }
                        }
                    }

                    return CompareTextByOperator(leftText, right.ToString(), op) == 1;
                }

                String rightText = right.ToString();
                int result;
                // An empty right string makes the test about blankness. The left side becomes 0 if
                // it is empty and 1 otherwise, and is compared against 0. For example, left ""
                // gives 0 against 0, and left "x" gives 1 against 0.
                if (rightText.Length != 0)
                    result = CompareTextWithWildcards(leftText, rightText, op, useWildcards);
                else
                    result = CompareNumbersByOperator(leftText.Length == 0 ? 0d : 1d, 0d, op);
                return result == 1;
        }

        // Handles every type pair not returned above, such as Boolean or Int32 on the left, by
        // comparing ToString forms with wildcards on.
        return CompareTextByOperator(left.ToString(), right.ToString(), op) == 1;
    }

    /// <summary>
    /// Follows the same type dispatch as CompareValuesWithOptions, with three differences.
    /// ErrorValue operands are replaced by CodeConverter.FormatKind's result and compared instead
    /// of returned. Text comparisons use MatchTextCriteria, which trims the left text.
    /// ValueConverter.amjs is given isDate1904.
    /// </summary>
    internal static object EvaluateCriteriaValues(object left, object right, String op, bool isDate1904)
    {
        // The replaced value then goes through the null check and the TypeCode switch like any
        // other operand.
        if (left is ErrorValue) left = CodeConverter.FormatKind((ErrorValue)left);
        if (right is ErrorValue) right = CodeConverter.FormatKind((ErrorValue)right);

        if (left == null || right == null)
        {
            double leftNumber = ToNumber(left, isDate1904);
            double rightNumber = ToNumber(right, isDate1904);
            if (op == null) return false;

            // Separate static tables (bczu to bczx) are used here, built lazily in the same way as
            // those in CompareValuesWithOptions.
            if (LookupTables.bczu == null)
            {
                LookupTables.bczu = new Dictionary<string, int>(6)
                {
                    { RecordTableEnumerator.b("", 14), 0 },
                    { RecordTableEnumerator.b("", 14), 1 },
                    { RecordTableEnumerator.b("", 14), 2 },
                    { RecordTableEnumerator.b("", 14), 3 },
                    { RecordTableEnumerator.b("", 14), 4 },
                    { RecordTableEnumerator.b("", 14), 5 }
                };
            }

            int operatorIndex;
            if (!LookupTables.bczu.TryGetValue(op, out operatorIndex)) return false;

            switch (operatorIndex)
            {
                case 0: return leftNumber == rightNumber;
                case 1: return leftNumber != rightNumber;
                case 2: return leftNumber >= rightNumber;
                case 3: return leftNumber <= rightNumber;
                case 4: return leftNumber > rightNumber;
                case 5: return leftNumber < rightNumber;
                default: return false;
            }
        }

        TypeCode leftType = Type.GetTypeCode(left.GetType());
        TypeCode rightType = Type.GetTypeCode(right.GetType());

        switch (leftType)
        {
            case TypeCode.Double:
                switch (rightType)
                {
                    case TypeCode.Double:
                        return IsCriteriaMet((double)left, (double)right, op);
                    case TypeCode.DateTime:
                        return IsCriteriaMet((double)left, DateConverter.avgo((DateTime)right, isDate1904), op);
                    // As in CompareValuesWithOptions, a number against text gives false for
                    // indexes 0 to 2 and true for 3 to 5.
                    case TypeCode.String:
                        if (op != null)
                        {
                            if (LookupTables.bczv == null)
                            {
                                LookupTables.bczv = new Dictionary<string, int>(6)
                                {
                                    { RecordTableEnumerator.b("", 14), 0 },
                                    { RecordTableEnumerator.b("", 14), 1 },
                                    { RecordTableEnumerator.b("", 14), 2 },
                                    { RecordTableEnumerator.b("", 14), 3 },
                                    { RecordTableEnumerator.b("", 14), 4 },
                                    { RecordTableEnumerator.b("", 14), 5 }
                                };
                            }

                            int textIndex;
                            if (LookupTables.bczv.TryGetValue(op, out textIndex))
                            {
                                switch (textIndex)
                                {
                                    case 0:
                                    case 1:
                                    case 2:
                                        return false;
                                    case 3:
                                    case 4:
                                    case 5:
                                        return true;
                                }
                            }
                        }
                        break;
                }
                break;
            case TypeCode.DateTime:
                switch (rightType)
                {
                    case TypeCode.Double:
                        return IsCriteriaMet(DateConverter.avgo((DateTime)left, isDate1904), (double)right, op);
                    case TypeCode.DateTime:
                        return IsCriteriaMet(DateConverter.avgo((DateTime)left, isDate1904),
                            DateConverter.avgo((DateTime)right, isDate1904), op);
                    case TypeCode.String:
                        String criteriaText = (String)right;
                        // If amjs gives a double, the date is compared numerically. Otherwise the
                        // date's ToString form is matched against the criteria text.
                        object criteriaValue = ValueConverter.amjs((object)criteriaText, isDate1904);
                        if (criteriaValue is double)
                            return IsCriteriaMet(DateConverter.avgo((DateTime)left, isDate1904), (double)criteriaValue, op);
                        return MatchTextCriteria(left.ToString(), criteriaText, op) == 1;
                }
                break;
            case TypeCode.String:
                String leftText = (String)left;
                // A Boolean right value gives true for indexes 0, 4 and 5, and false for 1 to 3.
                if (rightType == TypeCode.Boolean)
                {
                    if (op != null)
                    {
                        if (LookupTables.bczx == null)
                        {
                            LookupTables.bczx = new Dictionary<string, int>(6)
                            {
                                { RecordTableEnumerator.b("", 14), 0 },
                                { RecordTableEnumerator.b("", 14), 1 },
                                { RecordTableEnumerator.b("", 14), 2 },
                                { RecordTableEnumerator.b("", 14), 3 },
                                { RecordTableEnumerator.b("", 14), 4 },
                                { RecordTableEnumerator.b("", 14), 5 }
                            };
                        }

                        int boolIndex;
                        if (LookupTables.bczx.TryGetValue(op, out boolIndex))
                        {
                            switch (boolIndex)
                            {
                                case 0:
                                    return true;
                                case 1:
                                case 2:
                                case 3:
                                    return false;
                                case 4:
                                case 5:
                                    return true;
                            }
                        }
                    }

                    return MatchTextCriteria(leftText, right.ToString(), op) == 1;
                }

                // Text against a number or date is true for indexes 0 to 2 and false for 3 and 4.
                if (rightType == TypeCode.Double || rightType == TypeCode.DateTime)
                {
                    if (op != null)
                    {
                        if (LookupTables.bczw == null)
                        {
                            LookupTables.bczw = new Dictionary<string, int>(6)
                            {
                                { RecordTableEnumerator.b("", 14), 0 },
                                { RecordTableEnumerator.b("", 14), 1 },
                                { RecordTableEnumerator.b("", 14), 2 },
                                { RecordTableEnumerator.b("", 14), 3 },
                                { RecordTableEnumerator.b("", 14), 4 },
                                { RecordTableEnumerator.b("", 14), 5 }
                            };
                        }

                        int numberIndex;
                        if (LookupTables.bczw.TryGetValue(op, out numberIndex))
                        {
                            switch (numberIndex)
                            {
                                case 0:
                                case 1:
                                case 2:
                                    return true;
                                case 3:
                                case 4:
                                    return false;
                                case 5:
                                    // Index 5 instead compares the text exactly with the number's
                                    // ToString form. For example, "5" against 5.0 is true because
                                    // 5.0 formats as "5", but " 5" is false since nothing is
                                    // trimmed here.
                                    return leftText == right.ToString();
                            }
                        }
                    }

                    return MatchTextCriteria(leftText, right.ToString(), op) == 1;
                }

                String rightText = right.ToString();
                int result;
                // An empty criterion tests blankness as in CompareValuesWithOptions. Otherwise
                // MatchTextCriteria trims the left text and always allows wildcards.
                if (rightText.Length != 0)
                    result = MatchTextCriteria(leftText, rightText, op);
                else
                    result = CompareNumbersByOperator(leftText.Length == 0 ? 0d : 1d, 0d, op);
                return result == 1;
        }

        // Handles every type pair not returned above, through MatchTextCriteria on the ToString
        // forms.
        return MatchTextCriteria(left.ToString(), right.ToString(), op) == 1;
    }

    /// <summary>
    /// Like CompareValuesWithOptions, but the null cases are asymmetric and mismatched types mostly
    /// give false. ErrorValue operands are returned unchanged, left first.
    /// </summary>
    internal static object CompareValues(object left, object right, String op, bool isDate1904)
    {
        if (left is ErrorValue) return left;
        if (right is ErrorValue) return right;

        // A null left with a non-null right never reduces values to numbers. The result depends
        // only on op and on whether right is an empty string.
        if (left == null && right != null)
        {
            if (op == null) return false;
            if (op == RecordTableEnumerator.b("", 13)) return right is String && (String)right == "";
            return op == RecordTableEnumerator.b("", 13);
        }

        // A non-null left with a null right is true only when op equals the string tested on the
        // next line.
        if (left != null && right == null)
        {
            return op != null && op == RecordTableEnumerator.b("", 13);
        }

        // Here both sides are null, since the one-null cases returned above. ToNumber gives 0 for
        // each, so indexes 0, 2 and 3 give true and 1, 4 and 5 give false.
        if (left == null)
        {
            double leftNumber = ToNumber(left, isDate1904);
            double rightNumber = ToNumber(right, isDate1904);
            if (op == null) return false;

            if (LookupTables.bczy == null)
            {
                LookupTables.bczy = new Dictionary<string, int>(6)
                {
                    { RecordTableEnumerator.b("", 13), 0 },
                    { RecordTableEnumerator.b("", 13), 1 },
                    { RecordTableEnumerator.b("", 13), 2 },
                    { RecordTableEnumerator.b("", 13), 3 },
                    { RecordTableEnumerator.b("", 13), 4 },
                    { RecordTableEnumerator.b("", 13), 5 }
                };
            }

            int operatorIndex;
            if (!LookupTables.bczy.TryGetValue(op, out operatorIndex)) return false;

            switch (operatorIndex)
            {
                case 0: return leftNumber == rightNumber;
                case 1: return leftNumber != rightNumber;
                case 2: return leftNumber >= rightNumber;
                case 3: return leftNumber <= rightNumber;
                case 4: return leftNumber > rightNumber;
                case 5: return leftNumber < rightNumber;
                default: return false;
            }
        }

        TypeCode leftType = Type.GetTypeCode(left.GetType());
        TypeCode rightType = Type.GetTypeCode(right.GetType());

        switch (leftType)
        {
            case TypeCode.Double:
                switch (rightType)
                {
                    case TypeCode.Double:
                        return IsCriteriaMet((double)left, (double)right, op);
                    case TypeCode.DateTime:
                        return IsCriteriaMet((double)left, DateConverter.avgo((DateTime)right, isDate1904), op);
                    case TypeCode.String:
                        // A number against text is true only when op equals one specific operator
                        // string.
                        return op != null && op == RecordTableEnumerator.b("", 13);
                }
                break;
            case TypeCode.DateTime:
                switch (rightType)
                {
                    case TypeCode.Double:
                        return IsCriteriaMet(DateConverter.avgo((DateTime)left, isDate1904), (double)right, op);
                    case TypeCode.DateTime:
                        return IsCriteriaMet(DateConverter.avgo((DateTime)left, isDate1904),
                            DateConverter.avgo((DateTime)right, isDate1904), op);
                    case TypeCode.String:
                        String criteriaText = (String)right;
                        object criteriaValue = ValueConverter.amjs((object)criteriaText, isDate1904);
                        if (criteriaValue is double)
                            return IsCriteriaMet(DateConverter.avgo((DateTime)left, isDate1904), (double)criteriaValue, op);
                        return CompareTextByOperator(left.ToString(), criteriaText, op) == 1;
                }
                break;
            case TypeCode.String:
                String leftText = (String)left;
                // A Boolean right value gives true for indexes 0, 4 and 5, and false for 1 to 3,
                // the same as in the other two methods.
                if (rightType == TypeCode.Boolean)
                {
                    if (op != null)
                    {
                        if (LookupTables.bdaa == null)
                        {
                            LookupTables.bdaa = new Dictionary<string, int>(6)
                            {
                                { RecordTableEnumerator.b("", 13), 0 },
                                { RecordTableEnumerator.b("", 13), 1 },
                                { RecordTableEnumerator.b("", 13), 2 },
                                { RecordTableEnumerator.b("", 13), 3 },
                                { RecordTableEnumerator.b("", 13), 4 },
                                { RecordTableEnumerator.b("", 13), 5 }
                            };
                        }

                        int boolIndex;
                        if (LookupTables.bdaa.TryGetValue(op, out boolIndex))
                        {
                            switch (boolIndex)
                            {
                                case 0:
                                    return true;
                                case 1:
                                case 2:
                                case 3:
                                    return false;
                                case 4:
                                case 5:
                                    return true;
                            }
                        }
                    }

                    return CompareTextByOperator(leftText, right.ToString(), op) == 1;
                }

                if (rightType == TypeCode.Double || rightType == TypeCode.DateTime)
                {
                    if (op != null)
                    {
                        if (LookupTables.bczz == null)
                        {
                            LookupTables.bczz = new Dictionary<string, int>(6)
                            {
                                { RecordTableEnumerator.b("", 13), 0 },
                                { RecordTableEnumerator.b("", 13), 1 },
                                { RecordTableEnumerator.b("", 13), 2 },
                                { RecordTableEnumerator.b("", 13), 3 },
                                { RecordTableEnumerator.b("", 13), 4 },
                                { RecordTableEnumerator.b("", 13), 5 }
                            };
                        }

                        int numberIndex;
                        if (LookupTables.bczz.TryGetValue(op, out numberIndex))
                        {
                            // Text against a number or date is false for every index except 3.
                            switch (numberIndex)
                            {
                                case 0:
                                case 1:
                                case 2:
                                    return false;
                                case 3:
                                    // For index 3 the text must first pass NameValidator.bbkg. It
                                    // is then parsed with Double.Parse in the current culture and
                                    // compared with WorksheetMath.AreApproxEqual against the
                                    // number or the date's avgo value.
                                    if (!NameValidator.bbkg(leftText)) return false;
                                    double parsedNumber = Double.Parse(leftText);
                                    if (rightType == TypeCode.Double)
                                        return WorksheetMath.AreApproxEqual(parsedNumber, (double)right);
                                    return WorksheetMath.AreApproxEqual(parsedNumber,
                                        DateConverter.avgo((DateTime)right, isDate1904));
                                case 4:
                                case 5:
                                    return false;
                            }
                        }
                    }

                    return CompareTextByOperator(leftText, right.ToString(), op) == 1;
                }

                String rightText = right.ToString();
                int result;
                // An empty criterion tests blankness. Otherwise the texts are compared with
                // wildcards on.
                if (rightText.Length != 0)
                    result = CompareTextByOperator(leftText, rightText, op);
                else
                    result = CompareNumbersByOperator(leftText.Length == 0 ? 0d : 1d, 0d, op);
                return result == 1;
        }

        return CompareTextByOperator(left.ToString(), right.ToString(), op) == 1;
    }

    /// <summary>
    /// Tests "left op right" using WorksheetMath.AreApproxEqual plus an absolute 1e-16 margin, so
    /// small floating-point errors do not decide the result. A null or unmatched op gives false.
    /// </summary>
    internal static bool IsCriteriaMet(double left, double right, string op)
    {
        if (op == null) return false;

        // Matches when AreApproxEqual holds or the two values lie within 1e-16. For example, 1.0
        // against 1.0 + 1e-17 matches by the margin alone.
        if (op == RecordTableEnumerator.b("", 17))
        {
            if (WorksheetMath.AreApproxEqual(left, right)) return true;
            return Math.Abs(left - right) <= 1e-16;
        }

        // Values that AreApproxEqual counts as equal are excluded before the strict less-than
        // test, and likewise for greater-than in the next branch.
        if (op == RecordTableEnumerator.b("", 17))
        {
            if (WorksheetMath.AreApproxEqual(left, right)) return false;
            return left < right;
        }

        if (op == RecordTableEnumerator.b("", 17))
        {
            if (WorksheetMath.AreApproxEqual(left, right)) return false;
            return left > right;
        }

        // Uses only strict ordering plus the 1e-16 margin, with no AreApproxEqual check. So a left
        // value slightly above right that AreApproxEqual would accept still fails.
        if (op == RecordTableEnumerator.b("", 17))
        {
            if (left < right) return true;
            return Math.Abs(left - right) <= 1e-16;
        }

        if (op == RecordTableEnumerator.b("", 17))
        {
            if (left > right) return true;
            return Math.Abs(left - right) <= 1e-16;
        }

        // True only when neither AreApproxEqual nor the 1e-16 margin counts the values as equal.
        if (op == RecordTableEnumerator.b("", 17))
        {
            if (WorksheetMath.AreApproxEqual(left, right)) return false;
            return !(Math.Abs(left - right) <= 1e-16);
        }

        return false;
    }

    /// <summary>
    /// Turns raw cell text into a value. A trailing '%' is stripped, and a value recognised by
    /// NameValidator.bbka is scaled by 1/100. Text accepted by NameValidator.bbkd is parsed as a
    /// DateTime, and anything else comes back as text. The text must be non-empty: empty text
    /// throws at the last-character index, and null throws as well.
    /// </summary>
    internal static object ParseCellValue(String text)
    {
        bool isPercent = false;
        if (text[text.Length - 1] == '%')
        {
            isPercent = true;
            text = text.Substring(0, text.Length - 1);
        }

        object value = NameValidator.bbka(text);
        if (value != null)
        {
            // For percent input, the value from bbka goes through ValueConverter.amjs and is
            // divided by 100. For example, "50%" gives 0.5 when amjs yields 50. An ErrorValue from
            // amjs is returned as is.
            if (!isPercent) return value;

            value = ValueConverter.amjs(value, false);
            if (value is ErrorValue) return value;

            return (double)value / 100d;
        }

        if (NameValidator.bbkd(text))
        {
            try
            {
                // DateTime.Parse uses the current culture, and any failure is swallowed so that
                // the text is returned instead.
                object parsedDate = DateTime.Parse(text);
                return parsedDate;
            }
            catch
            {
            }
        }

        // If the input ended in '%', the text is returned with the '%' already removed, so "abc%"
        // comes back as "abc".
        return text;
    }

    /// <summary>
    /// Splits a criterion string into a two-element array: an operator string at index 0 and the
    /// operand at index 1. The operand is converted the way ParseCellValue converts cell text. A
    /// null criteria returns the default operator with a null operand. An empty criteria keeps ""
    /// as its operand, because it returns before the empty-to-null step below.
    /// </summary>
    internal static object[] ParseCriteria(String criteria)
    {
        object[] result = new object[2];
        result[0] = RecordTableEnumerator.b("", 1);
        result[1] = criteria;

        if (criteria == null) return result;
        if (criteria.Length < 1) return result;

        switch (criteria[0])
        {
            // A '<' prefix can be one or two characters. "<=" and "<>" drop two characters, and a
            // lone or other '<' drops one. For example, "<>" leaves an empty operand, which later
            // becomes null.
            case '<':
                if (criteria.Length <= 1)
                {
                    result[0] = RecordTableEnumerator.b("", 1);
                    result[1] = criteria.Substring(1);
                }
                else if (criteria[1] == '=')
                {
                    result[0] = RecordTableEnumerator.b("", 1);
                    result[1] = criteria.Substring(2);
                }
                else if (criteria[1] == '>')
                {
                    result[0] = RecordTableEnumerator.b("", 1);
                    result[1] = criteria.Substring(2);
                }
                else
                {
                    result[0] = RecordTableEnumerator.b("", 1);
                    result[1] = criteria.Substring(1);
                }
                break;
            case '=':
                result[0] = RecordTableEnumerator.b("", 1);
                result[1] = criteria.Substring(1);
                break;
            // ">=" drops two characters, and any other '>' prefix drops one.
            case '>':
                if (criteria.Length > 1 && criteria[1] == '=')
                {
                    result[0] = RecordTableEnumerator.b("", 1);
                    result[1] = criteria.Substring(2);
                }
                else
                {
                    result[0] = RecordTableEnumerator.b("", 1);
                    result[1] = criteria.Substring(1);
                }
                break;
            // Without an operator prefix, the whole criteria is the operand under the default
            // operator.
            default:
                result[0] = RecordTableEnumerator.b("", 1);
                result[1] = criteria;
                break;
        }

        if (result[1] == null) return result;

        String valueText = (String)result[1];
        // An operator with nothing after it, such as "=", yields a null operand.
        if (valueText == "")
        {
            result[1] = null;
            return result;
        }

        bool isPercent = false;
        if (valueText[valueText.Length - 1] == '%')
        {
            isPercent = true;
            valueText = valueText.Substring(0, valueText.Length - 1);
        }

        object value = NameValidator.bbka(valueText);
        if (value != null)
        {
            // A number recognised by bbka replaces the text. With a percent sign it is divided by
            // 100, so ">=10%" gives 0.1 when amjs yields 10.
            if (!isPercent)
            {
                result[1] = value;
                return result;
            }

            value = ValueConverter.amjs(value, false);
            // If amjs gives an ErrorValue, the operand stays as the original text with its '%'
            // still present. ParseCellValue returns the error instead.
            if (!(value is ErrorValue))
            {
                result[1] = (double)value / 100d;
            }

            return result;
        }

        // A failed DateTime.Parse is swallowed. The operand then stays the unparsed text,
        // including any '%' that was stripped only from the local copy.
        if (NameValidator.bbkd(valueText))
        {
            try
            {
                result[1] = DateTime.Parse(valueText);
            }
            catch
            {
            }
        }

        return result;
    }
}
