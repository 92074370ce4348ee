/*
 * Decides whether a value meets a criterion made of an operator and an operand, and ranks mixed
 * values against each other. SplitOperatorCriteria and ParseCriteriaValue turn criterion text into
 * an operator token and a typed operand. CompareWithCriteria, EvaluateComparison and
 * EvaluateComparisonFallback switch on the TypeCode of both values, sending numbers and dates to
 * IsNumericCriteriaMatch and text to the string comparers, which return 1 or 0. Operator tokens
 * come from RecordTableEnumerator.b, and each method checks against its own set of tokens.
 * Mixed-type branches map tokens to switch indexes through dictionaries held in fields of spr៝;
 * each dictionary is created while still null and kept for later calls.
 */
using System;
using System.Collections.Generic;

internal partial class CriteriaComparer
{
    /// <summary>
    /// Returns 1 when A_0 and A_1 satisfy operator token A_2, and 0 otherwise, including for a null
    /// or unrecognised token. Equality tests use Abs(A_0 - A_1) &lt; double.Epsilon. Because
    /// double.Epsilon is the smallest positive double, only a difference of exactly zero passes, so
    /// 0.1 + 0.2 and 0.3 count as different here, unlike in IsNumericCriteriaMatch.
    /// </summary>
    internal static int CompareDoublesWithCriteria(double A_0, double A_1, string A_2)
    {
        string op = A_2;
        if (op == null)
        {
            return 0;
        }
        // Tokens are compared with string ==, which is ordinal and case-sensitive. The first
        // branch that matches decides the result.
        if (op == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᠤ", 14))
        {
            return System.Math.Abs(A_0 - A_1) < double.Epsilon ? 1 : 0;
        }
        if (op == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᤤ", 14))
        {
            return A_0 < A_1 ? 1 : 0;
        }
        if (op == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᬤ", 14))
        {
            return A_0 > A_1 ? 1 : 0;
        }
        // A nonzero difference returns 1. A NaN operand makes Abs return NaN, which fails the
        // comparison, so NaN is never reported as different here and never as equal in the first
        // branch.
        if (op == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᤤᤦ", 14))
        {
            return System.Math.Abs(A_0 - A_1) > double.Epsilon ? 1 : 0;
        }
        // The combined branches test the strict order first and then fall back to the
        // exact-equality test. For example, A_0 = 2 and A_1 = 2 fail A_0 < A_1 but return 1
        // because their difference is zero.
        if (op == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᤤᨦ", 14))
        {
            if (A_0 < A_1)
            {
                return 1;
            }
            return System.Math.Abs(A_0 - A_1) < double.Epsilon ? 1 : 0;
        }
        if (op == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᬤᨦ", 14))
        {
            if (A_0 > A_1)
            {
                return 1;
            }
            return System.Math.Abs(A_0 - A_1) < double.Epsilon ? 1 : 0;
        }
        return 0;
    }

    /// <summary>
    /// Text comparison with wildcard matching switched on. Most text paths in
    /// CompareWithCriteriaCore and EvaluateComparison go through it.
    /// </summary>
    internal static int CompareStringsDefault(string A_0, string A_1, string A_2)
    {
        return CompareStringsWithWildcards(A_0, A_1, A_2, true);
    }

    /// <summary>
    /// Compares A_0 with A_1 under operator token A_2 and returns 1 or 0; a null or unknown token
    /// returns 0. Every ordering branch uses String.Compare with ignoreCase set, which is
    /// culture-sensitive, so "apple" equals "APPLE" and "a" sorts before "B".
    /// </summary>
    internal static int CompareStringsWithWildcards(string A_0, string A_1, string A_2, bool A_3)
    {
        string op = A_2;
        if (op == null)
        {
            return 0;
        }
        // Only the equality branch uses wildcards. When A_3 is true and the operand A_1 contains
        // '*' or '?', TextComparer.ᜁ is called with A_1 first and A_0 second, and a zero result
        // counts as a match. Otherwise, or when that result is nonzero, plain case-insensitive
        // equality decides, so a pattern can still match its own literal text.
        if (op == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("“", 6))
        {
            string a_0 = A_1;
            if (A_3 && a_0.IndexOfAny(new char[] { '*', '?' }) != -1 && TextComparer.ᜁ(A_1, A_0, true) == 0)
            {
                return 1;
            }
            return System.String.Compare(A_0, A_1, true) == 0 ? 1 : 0;
        }
        if (op == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ℜ", 6))
        {
            return System.String.Compare(A_0, A_1, true) < 0 ? 1 : 0;
        }
        if (op == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⌜", 6))
        {
            return System.String.Compare(A_0, A_1, true) > 0 ? 1 : 0;
        }
        if (op == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ℜ∞", 6))
        {
            return System.String.Compare(A_0, A_1, true) <= 0 ? 1 : 0;
        }
        if (op == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⌜∞", 6))
        {
            return System.String.Compare(A_0, A_1, true) >= 0 ? 1 : 0;
        }
        if (op == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ℜ℞", 6))
        {
            return System.String.Compare(A_0, A_1, true) != 0 ? 1 : 0;
        }
        return 0;
    }

    /// <summary>
    /// Works like CompareStringsWithWildcards with wildcards always on, but A_0 is trimmed first,
    /// so A_0 must not be null. Only the left side is trimmed: "  abc " matches "ABC" under the
    /// equality token, while "abc" does not match " abc". Each token here gets the same relation it
    /// has in CompareDoublesWithCriteria, which builds its tokens with the same calls.
    /// </summary>
    internal static int CompareStringsTrimmed(string A_0, string A_1, string A_2)
    {
        A_0 = A_0.Trim();
        string operator2 = A_2;
        if (operator2 == null)
        {
            return 0;
        }
        if (operator2 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᠤ", 14))
        {
            string a_0 = A_1;
            // Wildcards are honoured whenever the operand contains '*' or '?'. There is no switch
            // for this, unlike the A_3 flag in CompareStringsWithWildcards.
            if (a_0.IndexOfAny(new char[] { '*', '?' }) != -1 && TextComparer.ᜁ(A_1, A_0, true) == 0)
            {
                return 1;
            }
            return System.String.Compare(A_0, A_1, true) == 0 ? 1 : 0;
        }
        if (operator2 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᤤ", 14))
        {
            return System.String.Compare(A_0, A_1, true) < 0 ? 1 : 0;
        }
        if (operator2 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᬤ", 14))
        {
            return System.String.Compare(A_0, A_1, true) > 0 ? 1 : 0;
        }
        if (operator2 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᤤᨦ", 14))
        {
            return System.String.Compare(A_0, A_1, true) <= 0 ? 1 : 0;
        }
        if (operator2 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᬤᨦ", 14))
        {
            return System.String.Compare(A_0, A_1, true) >= 0 ? 1 : 0;
        }
        if (operator2 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᤤᤦ", 14))
        {
            return System.String.Compare(A_0, A_1, true) != 0 ? 1 : 0;
        }
        return 0;
    }

    /// <summary>
    /// Reduces any value to a number so that blanks and mixed values can be ordered. Null gives 0,
    /// an ErrorValue 1, a Boolean 1 or 0, and Int32 and Double their own value. A DateTime gives
    /// whatever DateConverter.ᜀ returns with flag A_1, and a string gives 0 when empty and 1
    /// otherwise. Every other type, such as long or decimal, also gives 1, so 42L maps to 1 rather
    /// than 42.
    /// </summary>
    internal static double ConvertToDouble(object A_0, bool A_1)
    {
        System.TypeCode op_Value;
        string op_Agg;

        if (A_0 == null)
        {
            return 0;
        }
        if (A_0 is ErrorValue)
        {
            return 1;
        }
        op_Value = System.Type.GetTypeCode(A_0.GetType());
        switch (op_Value)
        {
            case System.TypeCode.Boolean:
            {
                if ((bool)A_0 == true)
                {
                    return 1;
                }
                return 0;
            }
            case System.TypeCode.Int32:
            {
                return (int)A_0;
            }
            case System.TypeCode.Double:
            {
                return (double)A_0;
            }
            case System.TypeCode.DateTime:
            {
                return DateConverter.ᜀ((System.DateTime)A_0, A_1);
            }
            case System.TypeCode.String:
            {
                op_Agg = (string)A_0;
                if (op_Agg == "")
                {
                    return 0;
                }
                return 1;
            }
        }
        return 1;
    }

    /// <summary>
    /// Three-way comparison that returns 0, 1 or -1 as a double. The zero test passes only for a
    /// difference of exactly zero. A NaN operand fails both tests and yields -1. Comparing infinity
    /// with itself also yields -1, because the difference is NaN.
    /// </summary>
    internal static double CompareDoubles(double A_0, double A_1)
    {
        if (System.Math.Abs(A_0 - A_1) < System.Double.Epsilon)
        {
            return 0;
        }
        else
        {
            if (A_0 > A_1)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }
    }

    /// <summary>
    /// Orders two values. If either side is an ErrorValue it is returned, with A_0 checked first;
    /// otherwise the result is a double whose sign gives the order. A_2 is passed on to date
    /// conversion, and A_3 selects case-insensitive text comparison by upper-casing both sides.
    /// </summary>
    internal static object CompareValues(object A_0, object A_1, bool A_2, bool A_3)
    {
        if (A_0 is ErrorValue)
        {
            return A_0;
        }
        if (A_1 is ErrorValue)
        {
            return A_1;
        }
        // When a side is null, both values go through ConvertToDouble, so a blank ranks equal to
        // an empty string, false or zero. Null against "" compares 0 with 0 and returns 0; null
        // against "a" compares 0 with 1 and returns -1.
        if (A_0 == null || A_1 == null)
        {
            double left = ConvertToDouble(A_0, A_2);
            double right = ConvertToDouble(A_1, A_2);
            if (left == right)
            {
                return 0d;
            }
            else
            {
                if (left > right)
                {
                    return 1d;
                }
                else
                {
                    return -1d;
                }
            }
        }
        // Ranking depends on the left value's type. A Double or DateTime ranks below any right
        // value that is not a Double or DateTime. Numbers and dates are compared as doubles, with
        // dates converted by DateConverter.ᜀ.
        var op_Object = System.Type.GetTypeCode(A_0.GetType());
        switch (op_Object)
        {
            case System.TypeCode.Boolean:
            {
                // Two Booleans compare as 1 and 0, so true is above false. A Boolean against any
                // other non-null type returns 1.
                if (System.Type.GetTypeCode(A_1.GetType()) == System.TypeCode.Boolean)
                {
                    double left = (bool)A_0 ? 1d : 0d;
                    double right = (bool)A_1 ? 1d : 0d;
                    return CompareDoubles(left, right);
                }
                return 1d;
            }
            case System.TypeCode.Double:
            {
                op_Object = System.Type.GetTypeCode(A_1.GetType());
                switch (op_Object)
                {
                    case System.TypeCode.Double:
                    {
                        return CompareDoubles((double)A_0, (double)A_1);
                    }
                    case System.TypeCode.DateTime:
                    {
                        return CompareDoubles((double)A_0, DateConverter.ᜀ((System.DateTime)A_1, A_2));
                    }
                }
                return -1d;
            }
            case System.TypeCode.DateTime:
            {
                op_Object = System.Type.GetTypeCode(A_1.GetType());
                switch (op_Object)
                {
                    case System.TypeCode.Double:
                    {
                        return CompareDoubles(DateConverter.ᜀ((System.DateTime)A_0, A_2), (double)A_1);
                    }
                    case System.TypeCode.DateTime:
                    {
                        return CompareDoubles(DateConverter.ᜀ((System.DateTime)A_0, A_2), DateConverter.ᜀ((System.DateTime)A_1, A_2));
                    }
                }
                return -1d;
            }
            case System.TypeCode.String:
            {
                op_Object = System.Type.GetTypeCode(A_1.GetType());
                switch (op_Object)
                {
                    // A string ranks below a Boolean and above a Double or DateTime. Against any
                    // other right type it breaks out to the text comparison below.
                    case System.TypeCode.Boolean:
                    {
                        return -1d;
                    }
                    case System.TypeCode.Double:
                    case System.TypeCode.DateTime:
                    {
                        return 1d;
                    }
                }
                break;
            }
        }
        // This point is reached when both sides are strings, or when the left value has a type not
        // handled above. For example, Int32 10 against Int32 9 compares "10" with "9" and gives a
        // negative value. The culture-sensitive CompareTo result is cast to double as it is, so
        // only its sign carries meaning.
        if (A_3)
        {
            return (double)A_0.ToString().ToUpper().CompareTo(A_1.ToString().ToUpper());
        }
        return (double)A_0.ToString().CompareTo(A_1.ToString());
    }

    /// <summary>
    /// Criteria test with wildcard matching enabled for the case where both sides are compared as
    /// text.
    /// </summary>
    internal static object CompareWithCriteria(object A_0, object A_1, string A_2, bool A_3)
    {
        return CompareWithCriteriaCore(A_0, A_1, A_2, A_3, true);
    }

    /// <summary>
    /// Returns an ErrorValue found in either argument, otherwise a boxed bool telling whether A_0
    /// satisfies operator token A_2 against A_1. A_3 is passed on to date and value conversion. A_4
    /// controls wildcard matching only where A_0 is a string, A_1 is not a Boolean, Double or
    /// DateTime, and A_1's text is non-empty.
    /// </summary>
    internal static object CompareWithCriteriaCore(object A_0, object A_1, string A_2, bool A_3, bool A_4)
    {
        if (A_0 is ErrorValue)
        {
            return A_0;
        }
        if (A_1 is ErrorValue)
        {
            return A_1;
        }
        int A_5;
        // A null side is converted with ConvertToDouble and tested as a number. For example, null
        // against 0.0 compares 0 with 0, so the token mapped to index 0 matches. A null or unknown
        // token returns false.
        if (A_0 == null || A_1 == null)
        {
            double left = ConvertToDouble(A_0, A_3);
            double right = ConvertToDouble(A_1, A_3);
            if (A_2 == null)
            {
                return false;
            }
            // spr៝.ybz maps each token to the index of the relation tested below: 0 equal, 1 not
            // equal, 2 greater-or-equal, 3 less-or-equal, 4 greater and 5 less.
            if (spr៝.ybz == null)
            {
                spr៝.ybz = new Dictionary<string, int>(6) { { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("┗", 1), 0 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("␗␙", 1), 1 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("☗✙", 1), 2 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("␗✙", 1), 3 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("☗", 1), 4 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("␗", 1), 5 } };
            }
            if (!spr៝.ybz.TryGetValue(A_2, out A_5))
            {
                return false;
            }
            switch (A_5)
            {
                case 0:
                    return left == right;
                case 1:
                    return !(left == right);
                case 2:
                    return left >= right;
                case 3:
                    return left <= right;
                case 4:
                    return left > right;
                case 5:
                    return left < right;
            }
            return false;
        }
        // Non-null pairs switch on the left value's TypeCode. Boolean, Int32 and other types skip
        // to the text comparison at the end, so true against true compares "True" with "True".
        var op_Object = System.Type.GetTypeCode(A_0.GetType());
        switch (op_Object)
        {
            case System.TypeCode.Double:
            {
                op_Object = System.Type.GetTypeCode(A_1.GetType());
                switch (op_Object)
                {
                    case System.TypeCode.Double:
                    {
                        // Pairs of numbers and dates go to IsNumericCriteriaMatch, which allows a
                        // small tolerance. A DateTime is first converted by DateConverter.ᜀ with
                        // flag A_3.
                        return IsNumericCriteriaMatch((double)A_0, (double)A_1, A_2);
                    }
                    case System.TypeCode.DateTime:
                    {
                        return IsNumericCriteriaMatch((double)A_0, DateConverter.ᜀ((System.DateTime)A_1, A_3), A_2);
                    }
                    // A number against text never compares the values themselves. spr៝.yca
                    // reorders the same tokens so that each result is what ybz's relation would
                    // give with the number less than the text. For example, the token ybz maps to
                    // 5 is 3 here and returns true. A null token or one missing from the table
                    // breaks out to the text comparison below.
                    case System.TypeCode.String:
                    {
                        if (A_2 != null)
                        {
                            if (spr៝.yca == null)
                            {
                                spr៝.yca = new Dictionary<string, int>(6) { { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("┗", 1), 0 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("☗", 1), 1 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("☗✙", 1), 2 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("␗", 1), 3 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("␗␙", 1), 4 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("␗✙", 1), 5 } };
                            }
                            if (spr៝.yca.TryGetValue(A_2, out A_5))
                            {
                                switch (A_5)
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
                }
                // This line handles a Double against text under an unlisted token, and a Double
                // against any other type such as Int32 or Boolean. Both sides are compared through
                // their ToString forms.
                return CompareStringsDefault(A_0.ToString(), A_1.ToString(), A_2) == 1;
            }
            case System.TypeCode.DateTime:
            {
                op_Object = System.Type.GetTypeCode(A_1.GetType());
                switch (op_Object)
                {
                    case System.TypeCode.Double:
                    {
                        return IsNumericCriteriaMatch(DateConverter.ᜀ((System.DateTime)A_0, A_3), (double)A_1, A_2);
                    }
                    case System.TypeCode.DateTime:
                    {
                        return IsNumericCriteriaMatch(DateConverter.ᜀ((System.DateTime)A_0, A_3), DateConverter.ᜀ((System.DateTime)A_1, A_3), A_2);
                    }
                    // Text against a date is first converted by ValueConverter.ᜁ with A_3. The
                    // comparison is numeric only when that yields a double. Otherwise the original
                    // string, not the converted value, is compared with the date's ToString text.
                    case System.TypeCode.String:
                    {
                        string op_Agg = (string)A_1;
                        A_1 = ValueConverter.ᜁ((object)op_Agg, A_3);
                        if (A_1 is double)
                        {
                            return IsNumericCriteriaMatch(DateConverter.ᜀ((System.DateTime)A_0, A_3), (double)A_1, A_2);
                        }
                        return CompareStringsDefault(A_0.ToString(), op_Agg, A_2) == 1;
                    }
                }
                return CompareStringsDefault(A_0.ToString(), A_1.ToString(), A_2) == 1;
            }
            // Text ranks below a Boolean. In spr៝.ycc every result equals ybz's relation with the
            // text taken as the smaller value. For example, ybz's equality token is 3 here and
            // returns false, and its less-than token is 4 and returns true.
            case System.TypeCode.String:
            {
                op_Object = System.Type.GetTypeCode(A_1.GetType());
                if (op_Object == System.TypeCode.Boolean)
                {
                    if (A_2 != null)
                    {
                        if (spr៝.ycc == null)
                        {
                            spr៝.ycc = new Dictionary<string, int>(6) { { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("␗␙", 1), 0 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("☗", 1), 1 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("☗✙", 1), 2 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("┗", 1), 3 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("␗", 1), 4 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("␗✙", 1), 5 } };
                        }
                        if (spr៝.ycc.TryGetValue(A_2, out A_5))
                        {
                            switch (A_5)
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
                    return CompareStringsDefault((string)A_0, A_1.ToString(), A_2) == 1;
                }
                // Text ranks above a number or date. In spr៝.ycb, ybz's greater-than token is 1
                // and returns true, and its equality token is 4 and returns false. So under the
                // equality token, "5" never equals 5.0 here.
                if (op_Object == System.TypeCode.Double || op_Object == System.TypeCode.DateTime)
                {
                    if (A_2 != null)
                    {
                        if (spr៝.ycb == null)
                        {
                            spr៝.ycb = new Dictionary<string, int>(6) { { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("␗␙", 1), 0 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("☗", 1), 1 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("☗✙", 1), 2 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("␗", 1), 3 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("┗", 1), 4 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("␗✙", 1), 5 } };
                        }
                        if (spr៝.ycb.TryGetValue(A_2, out A_5))
                        {
                            switch (A_5)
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
                    return CompareStringsDefault((string)A_0, A_1.ToString(), A_2) == 1;
                }
                // This branch handles text against text or against another type. A non-empty right
                // text uses CompareStringsWithWildcards, with A_4 as the wildcard switch. An empty
                // right text instead turns the left into 0 when empty and 1 otherwise, then tests
                // it against 0.0 with CompareDoublesWithCriteria. So "" against "" compares 0 with
                // 0, and "x" against "" compares 1 with 0. A token CompareDoublesWithCriteria does
                // not recognise gives 0 and so false.
                string text = (string)A_0;
                string other = A_1.ToString();
                if (other.Length != 0)
                {
                    return CompareStringsWithWildcards(text, other, A_2, A_4) == 1;
                }
                double A = text.Length == 0 ? 0d : 1d;
                return CompareDoublesWithCriteria(A, 0.0d, A_2) == 1;
            }
        }
        // Any left type not handled above, such as Int32 or Boolean, is compared as text through
        // ToString.
        return CompareStringsDefault(A_0.ToString(), A_1.ToString(), A_2) == 1;
    }

    /// <summary>
    /// Uses the same dispatch as CompareWithCriteriaCore but with its own token set. An ErrorValue
    /// on either side is replaced by the result of ErrorConverter.ᜀ and then compared rather than
    /// returned, so the result is always a boxed bool. Text paths use CompareStringsTrimmed, which
    /// trims the left text and always allows wildcards.
    /// </summary>
    internal static object EvaluateComparisonFallback(object A_0, object A_1, string A_2, bool A_3)
    {
        if (A_0 is ErrorValue)
        {
            A_0 = ErrorConverter.ᜀ((ErrorValue)A_0);
        }
        if (A_1 is ErrorValue)
        {
            A_1 = ErrorConverter.ᜀ((ErrorValue)A_1);
        }
        int A_5;
        // A null side is tested as a number through ConvertToDouble. spr៝.ycd assigns indexes with
        // the same meanings as ybz: 0 equal, 1 not equal, 2 greater-or-equal, 3 less-or-equal, 4
        // greater, 5 less.
        if (A_0 == null || A_1 == null)
        {
            double left = ConvertToDouble(A_0, A_3);
            double right = ConvertToDouble(A_1, A_3);
            if (A_2 == null)
            {
                return false;
            }
            if (spr៝.ycd == null)
            {
                spr៝.ycd = new Dictionary<string, int>(6) { { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ḣ", 12), 0 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ἢᬤ", 12), 1 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᴢᠤ", 12), 2 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ἢᠤ", 12), 3 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᴢ", 12), 4 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ἢ", 12), 5 } };
            }
            if (!spr៝.ycd.TryGetValue(A_2, out A_5))
            {
                return false;
            }
            switch (A_5)
            {
                case 0:
                    return left == right;
                case 1:
                    return !(left == right);
                case 2:
                    return left >= right;
                case 3:
                    return left <= right;
                case 4:
                    return left > right;
                case 5:
                    return left < right;
            }
            return false;
        }
        var op_Object = System.Type.GetTypeCode(A_0.GetType());
        switch (op_Object)
        {
            case System.TypeCode.Double:
            {
                op_Object = System.Type.GetTypeCode(A_1.GetType());
                switch (op_Object)
                {
                    case System.TypeCode.Double:
                    {
                        return IsNumericCriteriaMatch((double)A_0, (double)A_1, A_2);
                    }
                    case System.TypeCode.DateTime:
                    {
                        return IsNumericCriteriaMatch((double)A_0, DateConverter.ᜀ((System.DateTime)A_1, A_3), A_2);
                    }
                    // As in CompareWithCriteriaCore, a number ranks below text. In spr៝.yce the
                    // token ycd maps to 5 becomes 3 and returns true, while ycd's equality token
                    // stays at 0 and returns false.
                    case System.TypeCode.String:
                    {
                        if (A_2 != null)
                        {
                            if (spr៝.yce == null)
                            {
                                spr៝.yce = new Dictionary<string, int>(6) { { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ḣ", 12), 0 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᴢ", 12), 1 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᴢᠤ", 12), 2 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ἢ", 12), 3 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ἢᬤ", 12), 4 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ἢᠤ", 12), 5 } };
                            }
                            if (spr៝.yce.TryGetValue(A_2, out A_5))
                            {
                                switch (A_5)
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
                }
                // Unlisted tokens, and right values of other types, compare both ToString forms
                // with the left side trimmed.
                return CompareStringsTrimmed(A_0.ToString(), A_1.ToString(), A_2) == 1;
            }
            case System.TypeCode.DateTime:
            {
                op_Object = System.Type.GetTypeCode(A_1.GetType());
                switch (op_Object)
                {
                    case System.TypeCode.Double:
                    {
                        return IsNumericCriteriaMatch(DateConverter.ᜀ((System.DateTime)A_0, A_3), (double)A_1, A_2);
                    }
                    case System.TypeCode.DateTime:
                    {
                        return IsNumericCriteriaMatch(DateConverter.ᜀ((System.DateTime)A_0, A_3), DateConverter.ᜀ((System.DateTime)A_1, A_3), A_2);
                    }
                    // Text that ValueConverter.ᜁ turns into a double is compared with the date as
                    // a number. Any other text is compared as a string, using the original text.
                    case System.TypeCode.String:
                    {
                        string op_Agg = (string)A_1;
                        A_1 = ValueConverter.ᜁ((object)op_Agg, A_3);
                        if (A_1 is double)
                        {
                            return IsNumericCriteriaMatch(DateConverter.ᜀ((System.DateTime)A_0, A_3), (double)A_1, A_2);
                        }
                        return CompareStringsTrimmed(A_0.ToString(), op_Agg, A_2) == 1;
                    }
                }
                return CompareStringsTrimmed(A_0.ToString(), A_1.ToString(), A_2) == 1;
            }
            case System.TypeCode.String:
            {
                op_Object = System.Type.GetTypeCode(A_1.GetType());
                // Text ranks below a Boolean. spr៝.ycg makes ycd's not-equal, less and
                // less-or-equal tokens return true and all the others return false.
                if (op_Object == System.TypeCode.Boolean)
                {
                    if (A_2 != null)
                    {
                        if (spr៝.ycg == null)
                        {
                            spr៝.ycg = new Dictionary<string, int>(6) { { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ἢᬤ", 12), 0 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᴢ", 12), 1 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᴢᠤ", 12), 2 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ḣ", 12), 3 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ἢ", 12), 4 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ἢᠤ", 12), 5 } };
                        }
                        if (spr៝.ycg.TryGetValue(A_2, out A_5))
                        {
                            switch (A_5)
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
                    return CompareStringsTrimmed((string)A_0, A_1.ToString(), A_2) == 1;
                }
                // For ordering tokens, text ranks above a number or date. ycd's equality token,
                // mapped to 5 in spr៝.ycf, instead compares the untrimmed text ordinally with the
                // number's ToString. So "5" equals 5.0 when that ToString gives "5", but " 5" does
                // not.
                if (op_Object == System.TypeCode.Double || op_Object == System.TypeCode.DateTime)
                {
                    if (A_2 != null)
                    {
                        if (spr៝.ycf == null)
                        {
                            spr៝.ycf = new Dictionary<string, int>(6) { { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ἢᬤ", 12), 0 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᴢ", 12), 1 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᴢᠤ", 12), 2 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ἢ", 12), 3 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ἢᠤ", 12), 4 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Ḣ", 12), 5 } };
                        }
                        if (spr៝.ycf.TryGetValue(A_2, out A_5))
                        {
                            switch (A_5)
                            {
                                case 0:
                                case 1:
                                case 2:
                                    return true;
                                case 3:
                                case 4:
                                    return false;
                                case 5:
                                    return (string)A_0 == A_1.ToString();
                            }
                        }
                    }
                    return CompareStringsTrimmed((string)A_0, A_1.ToString(), A_2) == 1;
                }
                // This branch handles text against text or against another type. A non-empty right
                // side uses CompareStringsTrimmed. An empty right side maps the left to 0 or 1 by
                // emptiness without trimming, so "  " counts as non-empty. That value is tested
                // against 0.0 with CompareDoublesWithCriteria, where any token it does not
                // recognise gives false.
                string text = (string)A_0;
                string other = A_1.ToString();
                if (other.Length != 0)
                {
                    return CompareStringsTrimmed(text, other, A_2) == 1;
                }
                double A = text.Length == 0 ? 0d : 1d;
                return CompareDoublesWithCriteria(A, 0.0d, A_2) == 1;
            }
        }
        return CompareStringsTrimmed(A_0.ToString(), A_1.ToString(), A_2) == 1;
    }

    /// <summary>
    /// Returns an ErrorValue found in either argument, checking A_0 first, otherwise a boxed bool
    /// for A_0 against A_1 under token A_2. Unlike CompareWithCriteriaCore, it treats a blank on
    /// one side, or a number against text, as having no order. Only the equality and inequality
    /// tokens, which spr៝.ych maps to 0 and 1, can return true in those cases.
    /// </summary>
    internal static object EvaluateComparison(object A_0, object A_1, string A_2, bool A_3)
    {
        if (A_0 is ErrorValue)
        {
            return A_0;
        }
        if (A_1 is ErrorValue)
        {
            return A_1;
        }
        int A_5;
        if (A_0 == null || A_1 == null)
        {
            // A blank left side equals only an empty string. For example, null against "" is true
            // under ych's equality token, but null against 0.0 is false. ych's inequality token is
            // always true here, whatever the right value is.
            if (A_0 == null && A_1 != null)
            {
                if (A_2 == null)
                {
                    return false;
                }
                if (A_2 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("∞", 8))
                {
                    return A_1 is string && (string)A_1 == "";
                }
                if (A_2 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⌞ἠ", 8))
                {
                    return true;
                }
                return false;
            }
            // A blank right side with a non-blank left matches only ych's inequality token. So ""
            // against null is not equal, while null against "" is equal under the branch above.
            if (A_0 != null)
            {
                if (A_2 == null)
                {
                    return false;
                }
                return A_2 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⌞ἠ", 8);
            }
            // Only two blanks reach this point. Both convert to 0, so the relations at indexes 0,
            // 2 and 3 hold and the others fail.
            double left = ConvertToDouble(A_0, A_3);
            double right = ConvertToDouble(A_1, A_3);
            if (A_2 == null)
            {
                return false;
            }
            if (spr៝.ych == null)
            {
                spr៝.ych = new Dictionary<string, int>(6) { { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("∞", 8), 0 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⌞ἠ", 8), 1 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("℞ᰠ", 8), 2 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⌞ᰠ", 8), 3 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("℞", 8), 4 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⌞", 8), 5 } };
            }
            if (!spr៝.ych.TryGetValue(A_2, out A_5))
            {
                return false;
            }
            switch (A_5)
            {
                case 0:
                    return left == right;
                case 1:
                    return !(left == right);
                case 2:
                    return left >= right;
                case 3:
                    return left <= right;
                case 4:
                    return left > right;
                case 5:
                    return left < right;
            }
            return false;
        }
        var op_Object = System.Type.GetTypeCode(A_0.GetType());
        switch (op_Object)
        {
            case System.TypeCode.Double:
            {
                op_Object = System.Type.GetTypeCode(A_1.GetType());
                switch (op_Object)
                {
                    case System.TypeCode.Double:
                    {
                        return IsNumericCriteriaMatch((double)A_0, (double)A_1, A_2);
                    }
                    case System.TypeCode.DateTime:
                    {
                        return IsNumericCriteriaMatch((double)A_0, DateConverter.ᜀ((System.DateTime)A_1, A_3), A_2);
                    }
                    // A number against text matches only ych's inequality token. Equality and
                    // every ordering token return false.
                    case System.TypeCode.String:
                    {
                        if (A_2 == null)
                        {
                            return false;
                        }
                        return A_2 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⌞ἠ", 8);
                    }
                }
                return CompareStringsDefault(A_0.ToString(), A_1.ToString(), A_2) == 1;
            }
            case System.TypeCode.DateTime:
            {
                op_Object = System.Type.GetTypeCode(A_1.GetType());
                switch (op_Object)
                {
                    case System.TypeCode.Double:
                    {
                        return IsNumericCriteriaMatch(DateConverter.ᜀ((System.DateTime)A_0, A_3), (double)A_1, A_2);
                    }
                    case System.TypeCode.DateTime:
                    {
                        return IsNumericCriteriaMatch(DateConverter.ᜀ((System.DateTime)A_0, A_3), DateConverter.ᜀ((System.DateTime)A_1, A_3), A_2);
                    }
                    // Text is converted by ValueConverter.ᜁ first. The original string is kept for
                    // the text fallback.
                    case System.TypeCode.String:
                    {
                        string op_Agg = (string)A_1;
                        A_1 = ValueConverter.ᜁ((object)op_Agg, A_3);
                        if (A_1 is double)
                        {
                            return IsNumericCriteriaMatch(DateConverter.ᜀ((System.DateTime)A_0, A_3), (double)A_1, A_2);
                        }
                        return CompareStringsDefault(A_0.ToString(), op_Agg, A_2) == 1;
                    }
                }
                return CompareStringsDefault(A_0.ToString(), A_1.ToString(), A_2) == 1;
            }
            case System.TypeCode.String:
            {
                op_Object = System.Type.GetTypeCode(A_1.GetType());
                // Text ranks below a Boolean. In spr៝.ycj, ych's not-equal, less and less-or-equal
                // tokens return true and the others false. An unlisted token falls back to
                // comparing the text with "True" or "False".
                if (op_Object == System.TypeCode.Boolean)
                {
                    if (A_2 != null)
                    {
                        if (spr៝.ycj == null)
                        {
                            spr៝.ycj = new Dictionary<string, int>(6) { { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⌞ἠ", 8), 0 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("℞", 8), 1 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("℞ᰠ", 8), 2 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("∞", 8), 3 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⌞", 8), 4 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⌞ᰠ", 8), 5 } };
                        }
                        if (spr៝.ycj.TryGetValue(A_2, out A_5))
                        {
                            switch (A_5)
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
                    return CompareStringsDefault((string)A_0, A_1.ToString(), A_2) == 1;
                }
                // Against a number or date, every ordering token returns false. ych's equality
                // token (index 3 in spr៝.yci) and its inequality token (index 0) first ask
                // NameValidator.ᜇ about the text. When it returns false, the text is never equal.
                // Otherwise the text is read with double.Parse, which uses the current culture,
                // and NumberComparer.ᜁ against the number or converted date decides the result.
                if (op_Object == System.TypeCode.Double || op_Object == System.TypeCode.DateTime)
                {
                    if (A_2 != null)
                    {
                        if (spr៝.yci == null)
                        {
                            spr៝.yci = new Dictionary<string, int>(6) { { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⌞ἠ", 8), 0 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("℞", 8), 1 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("℞ᰠ", 8), 2 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("∞", 8), 3 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⌞", 8), 4 }, { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⌞ᰠ", 8), 5 } };
                        }
                        if (spr៝.yci.TryGetValue(A_2, out A_5))
                        {
                            switch (A_5)
                            {
                                case 0:
                                {
                                    if (!NameValidator.ᜇ((string)A_0))
                                    {
                                        return true;
                                    }
                                    // double.Parse throws FormatException for text it cannot read.
                                    // This parse therefore depends on NameValidator.ᜇ having
                                    // accepted the text first.
                                    double parsed = double.Parse((string)A_0);
                                    if (op_Object == System.TypeCode.Double)
                                    {
                                        return !NumberComparer.ᜁ(parsed, (double)A_1);
                                    }
                                    return !NumberComparer.ᜁ(parsed, DateConverter.ᜀ((System.DateTime)A_1, A_3));
                                }
                                case 1:
                                case 2:
                                    return false;
                                case 3:
                                {
                                    if (!NameValidator.ᜇ((string)A_0))
                                    {
                                        return false;
                                    }
                                    double number = double.Parse((string)A_0);
                                    if (op_Object == System.TypeCode.Double)
                                    {
                                        return NumberComparer.ᜁ(number, (double)A_1);
                                    }
                                    return NumberComparer.ᜁ(number, DateConverter.ᜀ((System.DateTime)A_1, A_3));
                                }
                                case 4:
                                case 5:
                                    return false;
                            }
                        }
                    }
                    return CompareStringsDefault((string)A_0, A_1.ToString(), A_2) == 1;
                }
                // This branch handles text against text or against another type. A non-empty right
                // side uses CompareStringsDefault with wildcards. An empty right side falls back
                // to the 0-or-1 emptiness test against 0.0.
                string text = (string)A_0;
                string other = A_1.ToString();
                if (other.Length != 0)
                {
                    return CompareStringsDefault(text, other, A_2) == 1;
                }
                double A = text.Length == 0 ? 0d : 1d;
                return CompareDoublesWithCriteria(A, 0.0d, A_2) == 1;
            }
        }
        return CompareStringsDefault(A_0.ToString(), A_1.ToString(), A_2) == 1;
    }

    /// <summary>
    /// Tests A_0 against A_1 under token A_2, returning false for a null or unknown token. Each
    /// relation consults NumberComparer.ᜁ first, and the relations that include equality then
    /// accept a difference of at most 1E-16. That tolerance is smaller than the gap between
    /// adjacent doubles near 1 (about 2.2E-16), so it only adds slack for small magnitudes. For
    /// example, 0.1 + 0.2 and 0.3 differ by about 5.6E-17 and pass.
    /// </summary>
    internal static bool IsNumericCriteriaMatch(double A_0, double A_1, string A_2)
    {
        string op = A_2;
        if (op == null)
        {
            return false;
        }
        // This branch counts the values as equal when NumberComparer.ᜁ returns true or the
        // difference is within 1E-16.
        if (op == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("✙", 3))
        {
            if (NumberComparer.ᜁ(A_0, A_1))
            {
                return true;
            }
            return System.Math.Abs(A_0 - A_1) <= 1E-16;
        }
        // Strict orders return false whenever NumberComparer.ᜁ returns true, before the raw < or >
        // test runs. Values it accepts are therefore never strictly ordered.
        if (op == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("☙", 3))
        {
            if (NumberComparer.ᜁ(A_0, A_1))
            {
                return false;
            }
            return A_0 < A_1;
        }
        if (op == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("␙", 3))
        {
            if (NumberComparer.ᜁ(A_0, A_1))
            {
                return false;
            }
            return A_0 > A_1;
        }
        // Non-strict orders accept the strict relation, a true NumberComparer.ᜁ result, or a
        // difference within the tolerance.
        if (op == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("☙ℛ", 3))
        {
            if (A_0 < A_1 || NumberComparer.ᜁ(A_0, A_1))
            {
                return true;
            }
            return System.Math.Abs(A_0 - A_1) <= 1E-16;
        }
        if (op == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("␙ℛ", 3))
        {
            if (A_0 > A_1 || NumberComparer.ᜁ(A_0, A_1))
            {
                return true;
            }
            return System.Math.Abs(A_0 - A_1) <= 1E-16;
        }
        // This branch is the exact negation of the first branch. It returns false when
        // NumberComparer.ᜁ is true, and otherwise returns true only for a difference over 1E-16.
        if (op == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("☙∛", 3))
        {
            if (NumberComparer.ᜁ(A_0, A_1))
            {
                return false;
            }
            return !(System.Math.Abs(A_0 - A_1) <= 1E-16);
        }
        return false;
    }

    /// <summary>
    /// Turns a criteria operand into a typed value. A_0 must be non-empty, because its last
    /// character is read first; an empty string throws IndexOutOfRangeException. A trailing '%' is
    /// removed and remembered before NameValidator.ᜀ is asked for a value. If that returns null,
    /// the result is a DateTime when NameValidator.ᜊ accepts the text and DateTime.Parse succeeds.
    /// Otherwise it is the text itself, with the '%' already removed.
    /// </summary>
    internal static object ParseCriteriaValue(string A_0)
    {
        bool isPercent = false;
        object res;
        if (A_0[A_0.Length - 1] == '%')
        {
            isPercent = true;
            A_0 = A_0.Substring(0, A_0.Length - 1);
        }
        res = NameValidator.ᜀ(A_0);
        if (res == null)
        {
            if (NameValidator.ᜊ(A_0))
            {
                try
                {
                    // DateTime.Parse uses the current culture. Any exception it throws is caught,
                    // and the text is returned instead.
                    return System.DateTime.Parse(A_0);
                }
                catch
                {
                    return A_0;
                }
            }
            return A_0;
        }
        // Without a '%', the value from NameValidator.ᜀ is returned unconverted.
        if (!isPercent)
        {
            return res;
        }
        // For a percent, the value goes through ValueConverter.ᜁ, and an ErrorValue is returned as
        // it is. Any other result must be a boxed double for the unboxing cast; it is then divided
        // by 100, so "50%" yields 0.5 when the conversion gives 50.
        res = ValueConverter.ᜁ(res, false);
        if (res is ErrorValue)
        {
            return res;
        }
        return (double)res / 100d;
    }

    /// <summary>
    /// Splits criteria text into a two-element array: an operator token at index 0 and the operand
    /// at index 1. The array starts with the token also used for a leading '=' and the whole text,
    /// and a null or empty A_0 gets this back unchanged. For example, "&gt;=10" is split after two
    /// characters and "&lt;5" after one, leaving "10" and "5" to be converted. "abc" keeps the
    /// default token and the full text.
    /// </summary>
    internal static object[] SplitOperatorCriteria(string A_0)
    {
        object[] criteria = new object[2] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ℛ", 5), A_0 };
        if (A_0 == null)
        {
            return criteria;
        }
        object innerCriteria = null;
        bool isPercent = false;
        if (A_0.Length >= 1)
        {
            var _firstChar = A_0[0];
            switch (_firstChar)
            {
                case '=':
                {
                    criteria[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ℛ", 5);
                    criteria[1] = A_0.Substring(1);
                    break;
                }
                // After '<', a following '=' or '>' makes a two-character operator. Any other
                // character, or none at all, gives the token used for a lone '<' and drops only
                // one character.
                case '<':
                {
                    if (A_0.Length > 1)
                    {
                        var _nextChar = A_0[1];
                        switch (_nextChar)
                        {
                            case '=':
                            {
                                criteria[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("‛⌝", 5);
                                criteria[1] = A_0.Substring(2);
                                break;
                            }
                            case '>':
                            {
                                criteria[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("‛”", 5);
                                criteria[1] = A_0.Substring(2);
                                break;
                            }
                            default:
                            {
                                criteria[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("‛", 5);
                                criteria[1] = A_0.Substring(1);
                                break;
                            }
                        }
                    }
                    else
                    {
                        criteria[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("‛", 5);
                        criteria[1] = A_0.Substring(1);
                    }
                    break;
                }
                // After '>', only '=' makes a two-character operator.
                case '>':
                {
                    if (A_0.Length > 1 && A_0[1] == '=')
                    {
                        criteria[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("∛⌝", 5);
                        criteria[1] = A_0.Substring(2);
                    }
                    else
                    {
                        criteria[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("∛", 5);
                        criteria[1] = A_0.Substring(1);
                    }
                    break;
                }
                // Text that does not start with '=', '<' or '>' keeps the default token and is
                // used whole as the operand.
                default:
                {
                    criteria[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ℛ", 5);
                    criteria[1] = A_0;
                    break;
                }
            }
        }
        else
        {
            return criteria;
        }
        // An operator with nothing after it, such as "=", "<" or "<>", leaves an empty operand,
        // which becomes null.
        string op_Object = (string)criteria[1];
        if (op_Object == "")
        {
            criteria[1] = null;
            return criteria;
        }
        // The '%' is stripped only from the local copy. If NameValidator.ᜀ returns null and no
        // date is parsed, criteria[1] keeps the original text including the '%'.
        if (op_Object[op_Object.Length - 1] == '%')
        {
            isPercent = true;
            op_Object = op_Object.Substring(0, op_Object.Length - 1);
        }
        innerCriteria = NameValidator.ᜀ(op_Object);
        if (innerCriteria == null)
        {
            // A failed DateTime.Parse is ignored and the operand stays as text.
            if (NameValidator.ᜊ(op_Object))
            {
                try
                {
                    criteria[1] = System.DateTime.Parse(op_Object);
                }
                catch
                {
                }
            }
            return criteria;
        }
        if (!isPercent)
        {
            criteria[1] = innerCriteria;
            return criteria;
        }
        // A percent operand goes through ValueConverter.ᜁ and is divided by 100. For example,
        // "<25%" stores 0.25 when the conversion gives 25. If the conversion gives an ErrorValue,
        // criteria[1] keeps the original text with its '%'.
        innerCriteria = ValueConverter.ᜁ(innerCriteria, false);
        if (innerCriteria is ErrorValue)
        {
            return criteria;
        }
        criteria[1] = (double)innerCriteria / 100d;
        return criteria;
    }
}
