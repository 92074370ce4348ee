/*
 * Static helpers that read a Cell5's style record or classify formula tokens, and turn each into a
 * 0/1 flag, a boolean, a trimmed format string or a short descriptor. The format-based methods
 * read the format string returned by apcg() and fall back to the numeric index from apcb() or
 * apcc() when that string is null or empty. NormalizeFormula scans a format string once, setting
 * flags as it goes. It relies on IsCurrencySymbol, IsBracketedSegmentAt (which uses
 * IsKnownFunctionName) and MapFunctionIdentifier. No state is shared between calls, so the methods
 * can be called in any order.
 */
using System;
using System.Security.Permissions;
using System.Text;

/// <summary>
/// Provides static methods that describe a cell, its number format and the type of a formula token.
/// </summary>
internal partial class FormulaParser3
{
    /// <summary>
    /// Builds a boolean grid with the same shape as the input: a cell is true only when its element
    /// is a FormulaToken2 that IsDelimiterToken accepts. A null row becomes a row of false values
    /// instead of staying null, so callers can index every row.
    /// </summary>
    internal static object[][] CopyWithResolvedTokens(object[][] A_0)
    {
        object[][] result = new object[A_0.Length][];
        // The column count comes from row 0, so the input must have at least one row and row 0
        // must be non-null. Every non-null row needs at least this many elements, or the indexing
        // below throws; extra elements in longer rows are ignored.
        int columnCount = A_0[0].Length;
        for (int row = 0; row < result.Length; row++)
        {
            result[row] = new object[columnCount];
            if (A_0[row] == null)
            {
                for (int j = 0; j < columnCount; j++)
                {
                    result[row][j] = false;
                } // End For
                continue;
            } // End If

            for (int j = 0; j < columnCount; j++)
            {
                // The type test on the boxed value sends null elements and non-token objects such
                // as strings or numbers to false.
                if (A_0[row][j] is FormulaToken2)
                {
                    result[row][j] = IsDelimiterToken((FormulaToken2)A_0[row][j]);
                    continue;
                }

                result[row][j] = false;
            } // End For
        } // End For
        return result;
    } // End Function CopyWithResolvedTokens

    /// <summary>
    /// Exactly seven token kinds return true; every other FormulaToken2 value, including any added
    /// later, falls to false.
    /// </summary>
    internal static bool IsDelimiterToken(FormulaToken2 A_0)
    {
        switch (A_0)
        {
            case FormulaToken2.TEXT:
            case FormulaToken2.BOOL:
            case FormulaToken2.NUM:
            case FormulaToken2.BOOL_ERR:
            case FormulaToken2.REF:
            case FormulaToken2.REF_ARY:
            case FormulaToken2.ARY_ERR:
                return true;
            default:
                return false;
        } // End Switch
    } // End Function IsDelimiterToken

    /// <summary>
    /// Returns 1 or 0. With no format string, the built-in index from apcb() decides: 1 for 5 to 8
    /// or 37 to 44 inclusive. With a format string, only the first section is examined. For
    /// example, "[x](0.00);0" gives the section "[x](0.00)", then "(0.00)" after the last ']',
    /// which contains both parentheses, so the result is 1. Their order is not checked, so ")("
    /// also gives 1.
    /// </summary>
    internal static double EvaluateReferenceValue(Cell5 A_0)
    {
        if (A_0 == null)
        {
            return 0;
        }

        CellStyle4 record = A_0.NewRecord();
        if (record.apcg() == null || record.apcg() == "")
        {
            int formatIndex = record.apcb();
            if ((formatIndex >= 5 && formatIndex <= 8) ||
                (formatIndex >= 37 && formatIndex <= 44))
            {
                return 1;
            }
            return 0;
        } // End If

        // Split always returns at least one element, so index 0 exists even when the format
        // contains no ';'.
        String section = record.apcg().Split(';')[0];
        int closing = section.LastIndexOf(']');
        if (closing != -1)
        {
            // Text up to and including the last ']' is dropped, so parentheses inside a bracketed
            // part do not count.
            section = section.Substring(closing + 1);
        }
        if (section.IndexOf('(') == -1)
        {
            return 0;
        }
        if (section.IndexOf(')') == -1)
        {
            return 0;
        }

        return 1;
    } // End Function EvaluateReferenceValue

    /// <summary>
    /// Returns 1 or 0. With no format string, only the built-in indices 6, 8, 38 and 40 give 1.
    /// Otherwise the second section must start with '[', and the text up to the first ']' must,
    /// once lowercased, be a name that IsKnownFunctionName accepts. For example, "0;[Box]0" gives
    /// "Box", then "box", then 1, while "0;[q]0" gives 0.
    /// </summary>
    internal static double EvaluateRangeValue(Cell5 A_0)
    {
        if (A_0 == null)
        {
            return 0;
        }

        CellStyle4 record = A_0.NewRecord();
        if (record.apcg() == null || record.apcg() == "")
        {
            switch (record.apcb())
            {
                case 6:
                case 8:
                case 38:
                case 40:
                    return 1;
                default:
                    return 0;
            } // End Switch
        } // End If

        String[] sections = record.apcg().Split(';');
        if (sections.Length < 2)
        {
            return 0;
        }

        String section = sections[1];
        // The second section is empty for formats such as "0;" or "0;;0", and the test at the next
        // step would then index past its end.
        if (section == null || section == "")
        {
            return 0;
        }
        if (section[0] != '[')
        {
            return 0;
        } // End If

        int closing = section.IndexOf(']');
        if (closing == -1)
        {
            return 0;
        }
        // Takes the characters between the leading '[' and the first ']'. For example, "[]" yields
        // an empty string, which is not in the list, so the result is 0.
        section = section.Substring(1, closing - 1);
        if (!IsKnownFunctionName(section.ToLower()))
        {
            return 0;
        }

        return 1;
    } // End Function EvaluateRangeValue

    /// <summary>
    /// An exact, case-sensitive match against a fixed set of short strings, so callers lowercase
    /// their input first. A null argument matches no case and returns false.
    /// </summary>
    internal static bool IsKnownFunctionName(String A_0)
    {
        switch (A_0)
        {
            case "a":
            case "h":
            case "box":
            case "dd":
            case "ddd":
            case "dn":
            case "dt":
            case "et":
            case "%":
            case "im":
            case "jc":
            case "jd":
            case "js":
            case "jt":
            case "mc":
            case "mi":
            case "mo":
            case "ms":
            case "mt":
            case "pc":
            case "px":
            case "pi":
            case "qd":
            case "qt":
            case "qz":
            case "rr":
            case "rs":
            case "tv":
            case "ui":
            case "us":
            case "uh":
            case "un":
            case "ur":
            case "xc":
            case "x%":
            case "ca":
            case "cg":
            case "co":
            case "cn":
            case "cv":
            case "ch":
                {
                    return true;
                }
                default:
                {
                    return false;
                }
        } // End Switch
    } // End Function IsKnownFunctionName

    /// <summary>
    /// A null cell gives 8. Otherwise the value that Owner().agqd returns for the cell's column is
    /// rounded by adding 0.5 and truncating to int. For example, 8.43 becomes 8 and 8.5 becomes 9.
    /// For negative values the truncation is toward zero, so -2.7 becomes -2.
    /// </summary>
    internal static double RoundToInt(Cell5 A_0)
    {
        if (A_0 == null)
        {
            return 8;
        }
        return (int)(A_0.Owner().agqd(A_0.ColumnIndex()) + 0.5);
    } // End Function RoundToInt

    internal static String GetFormulaTypeName(Cell5 A_0)
    {
        if (A_0 == null)
        {
            return "";
        }

        StepKind kind = A_0.ValueKind();
        switch (kind)
        {
            case StepKind.NULL:
                return "";

            case StepKind.DELETED:
                return "";

            case StepKind.STRING:
                return "";

            default:
                return "";
        } // End Switch
    } // End Function GetFormulaTypeName

    internal static String GetReferenceText(Cell5 A_0)
    {
        if (A_0 == null)
        {
            return "";
        }

        StepKind kind = A_0.ValueKind();
        if (kind != StepKind.STRING)
        {
            return "";
        }

        FillKind2 alignment = A_0.NewRecord().apbz();

        switch (alignment)
        {
            case FillKind2.Error_1:
            case FillKind2.Error_2:
                return "";

            case FillKind2.Error_3:
            case FillKind2.Error_5:
            case FillKind2.Error_6:
            case FillKind2.Error_7:
                return "";

            case FillKind2.Error_4:
                return "";

            case FillKind2.Error_8:
                return "";

            default:
                return "";
        } // End Switch
    } // End Function GetReferenceText

    /// <summary>
    /// A null cell gives null; otherwise the result is whatever tzq() returns for the cell.
    /// </summary>
    internal static Object GetValueOrNull(Cell5 A_0)
    {
        if (A_0 == null)
        {
            return null;
        }
        return A_0.tzq();
    } // End Function GetValueOrNull

    /// <summary>
    /// A null cell gives 1, the same as a cell whose record's apcd() is true; only a non-null cell
    /// with apcd() false gives 0.
    /// </summary>
    internal static double EvaluateBooleanValue(Cell5 A_0)
    {
        if (A_0 == null)
        {
            return 1;
        }

        if (A_0.NewRecord().apcd())
        {
            return 1;
        } // End If

        return 0;
    } // End Function EvaluateBooleanValue

    /// <summary>
    /// Strips literal and layout parts from a format string and keeps the placeholders. When A_1 is
    /// true the output stops at the first ';'; otherwise it keeps the first ';' and stops at the
    /// second, so at most two sections survive. For example, "#,##0.00_);(#,##0.00);0" gives
    /// "#,##0.00;(#,##0.00)", or "#,##0.00" when A_1 is true.
    /// </summary>
    internal static String QuoteIdentifier(String A_0, bool A_1)
    {
        int length = A_0.Length;
        // Each input character is appended at most once, and a quoted "$" shrinks from three
        // characters to one, so the output is never longer than the input.
        StringBuilder result = new StringBuilder(length);
        int sectionCount = 0;
        for (int j = 0; j < length; j++)
        {
            char current = A_0[j];

            // The test splits by code point: space, quotes, '#', '$', '%', '(', ')', '*', '+' and
            // ',' are handled by the switch below, and every other character is handled in this
            // block.
            if (current > ',')
            {
                if (current == ';')
                {
                    if (A_1)
                    {
                        return result.ToString();
                    }
                    sectionCount++;
                    if (sectionCount >= 2)
                    {
                        return result.ToString();
                    }
                    result.Append(current);
                    continue;
                }

                if (current == '\\')
                {
                    if (j + 1 < length)
                    {
                        char next = A_0[j + 1];
                        // For these four characters only the backslash is dropped; the next pass
                        // of the loop then appends the escaped character through the normal paths.
                        if (next == ' ' || next == '(' || next == ')' || next == '-')
                        {
                            continue;
                        }
                    } // End If
                    // Any other escaped character is skipped together with the backslash. A
                    // trailing backslash moves j past the end, which ends the loop.
                    j++;
                    continue;
                }

                if (current == '_')
                {
                    // An underscore and the character after it are both dropped, which is how "_)"
                    // disappears in the example above.
                    j++;
                    continue;
                }

                result.Append(current);
                continue;
            } // End If

            switch (current)
            {
                case '"':
                    {
                        int start = j;
                        j++;
                        while (j < length && A_0[j] != '"')
                        {
                            j++;
                        }
                        // A quoted literal is dropped entirely, except one that holds exactly "$",
                        // which is kept as '$'. An unterminated quote consumes the rest of the
                        // input.
                        if (j < length && j == start + 2 && A_0[start + 1] == '$')
                        {
                            result.Append('$');
                        }
                        continue;
                    }

                case '\'':
                    {
                        j++;
                        while (j < length && A_0[j] != '\'')
                        {
                            j++;
                        }
                        continue;
                    }

                case '*':
                    {
                        // '*' drops itself and the next character.
                        j++;
                        continue;
                    }

                case ',':
                    {
                        // A comma survives only when a '#' or '0' follows it, so a trailing comma
                        // or one before other characters is removed.
                        if (j + 1 < length && (A_0[j + 1] == '#' || A_0[j + 1] == '0'))
                        {
                            result.Append(current);
                        }
                        continue;
                    }

                default:
                    {
                        result.Append(current);
                        continue;
                    }
            } // End Switch
        }

        return result.ToString();
    } // End Function QuoteIdentifier

    /// <summary>
    /// True only for '$' and the three other characters given here by their code points.
    /// </summary>
    internal static bool IsCurrencySymbol(char A_0)
    {
        switch (A_0)
        {
            case (char)0xA3:
            case '$':
            case (char)0xFFE5:
            case (char)0x20AC:
                return true;

            default:
                return false;
        } // End Switch
    } // End Function IsCurrencySymbol

    /// <summary>
    /// Finds the first '[' at or after A_1, which need not sit at A_1 itself, and the first ']'
    /// after it. It returns whether the text between them, lowercased, is a known name. A_1 equal
    /// to the string length is allowed and gives false, because IndexOf then finds nothing.
    /// </summary>
    internal static bool IsBracketedSegmentAt(String A_0, int A_1)
    {
        int opening = A_0.IndexOf('[', A_1);
        if (opening == -1)
        {
            return false;
        }

        int closing = A_0.IndexOf(']', opening);
        if (closing == -1)
        {
            return false;
        }

        string segment = A_0.Substring(opening + 1, closing - opening - 1);
        return IsKnownFunctionName(segment.ToLower());
    } // End Function IsBracketedSegmentAt

    /// <summary>
    /// A null input gives "m/d/yy". Any exact input in the first group gives "hh:mm:ss", any in the
    /// second group gives "[$-locale-id]", and every other string falls back to "m/d/yy".
    /// </summary>
    internal static String MapFunctionIdentifier(String A_0)
    {
        if (A_0 == null)
        {
            return "m/d/yy";
        }
        switch (A_0)
        {
            case "am/p":
            case "hh:m":
            case "hh:mm":
            case "hh:mm:":
            case "hh:mm:s":
            case "hh:mm:ss":
            
                return "hh:mm:ss";
            case "[$-":
            case "[$-h":
            case "[$-ht":
            case "[$-htm":
            case "[$-html":
            case "[$-locale-id]":
                return "[$-locale-id]";
            default:
                return "m/d/yy";
        } // End Switch
    } // End Function MapFunctionIdentifier

    /// <summary>
    /// Lowercases the format and scans it once, stopping at the first ';' or at an exponent marker.
    /// Along the way it sets flags for currency, percent, thousands, parentheses and digit
    /// placeholders, and counts decimals. It also gathers date letters and notes whether the
    /// following section holds a bracketed known name. Two or more date letters send the result
    /// through MapFunctionIdentifier; otherwise the numeric flags and the decimal count build the
    /// result. A fraction pattern or an empty first section returns "" at once.
    /// </summary>
    internal static String NormalizeFormula(String A_0)
    {
        A_0 = A_0.ToLower();
        int length = A_0.Length;
        int sectionEnd = A_0.Length;
        bool hasCurrency = false;
        bool hasPercent = false;
        bool hasThousands = false;
        bool hasExponent = false;
        // The value -1 means no '.' has been seen yet. A '.' sets it to 0, and each later '#' or
        // '0' adds one, so "#,##0.00" ends with 2.
        int decimals = -1;
        bool hasParentheses = false;
        bool hasDigits = false;
        bool hasColor = false;
        bool isGeneral = false;
        StringBuilder dateParts = new StringBuilder();

        for (int t = 0; t < length; t++)
        {
            char current = A_0[t];
            switch (current)
            {
                case '"':
                    {
                        int start = t;
                        t++;
                        while (t < length && A_0[t] != '"')
                        {
                            t++;
                        }
                        // Only a quoted literal of exactly one character can mark currency. The
                        // !hasCurrency guard keeps an earlier true from being overwritten by a
                        // later non-currency literal.
                        if (t < length && !hasCurrency && t == start + 2)
                        {
                            hasCurrency = IsCurrencySymbol(A_0[start + 1]);
                        }
                        break;
                    }

                case '\'':
                    {
                        int start = t;
                        t++;
                        while (t < length && A_0[t] != '\'')
                        {
                            t++;
                        }
                        if (t < length && !hasCurrency && t == start + 2)
                        {
                            hasCurrency = IsCurrencySymbol(A_0[start + 1]);
                        }
                        break;
                    }

                case '#':
                case '0':
                    {
                        hasDigits = true;
                        if (decimals >= 0)
                        {
                            decimals++;
                        }
                        break;
                    }

                case '$':
                case (char)0xA3:
                case (char)0x20AC:
                case (char)0xFFE5:
                    {
                        hasCurrency = true;
                        break;
                    }

                case '%':
                    {
                        hasPercent = true;
                        break;
                    }

                case '(':
                    {
                        hasParentheses = true;
                        break;
                    }

                case '*':
                    {
                        // The character after '*' is never examined; for example, in "*0" the 0
                        // does not set hasDigits.
                        t++;
                        break;
                    }

                case ',':
                    {
                        hasThousands = true;
                        break;
                    }

                case '.':
                    {
                        decimals = 0;
                        break;
                    }

                case '/':
                    {
                        if (t + 1 < length)
                        {
                            char next = A_0[t + 1];
                            // A '/' followed by '#', '?' or a digit counts as a fraction and
                            // returns "" without finishing the scan; other uses of '/' are
                            // ignored.
                            if (next == '#' || next == '?' || (next >= '0' && next <= '9'))
                            {
                                return "";
                            }
                        } // End If
                        break;
                    }

                case ';':
                    {
                        // Moving t to the end stops the loop, so later sections never affect the
                        // flags. Only the position of the first ';' is kept, and it is used only
                        // to detect an empty first section.
                        sectionEnd = t;
                        hasColor = IsBracketedSegmentAt(A_0, t + 1);
                        t = A_0.Length;
                        break;
                    }

                case '[':
                    {
                        // Bracketed text is skipped, so letters inside it, as in "[h]", never
                        // reach dateParts.
                        t++;
                        while (t < length && A_0[t] != ']')
                        {
                            t++;
                        }
                        break;
                    }

                case '\\':
                    {
                        // Only an escaped quote is skipped, so it cannot open a literal; other
                        // escaped characters are still examined, and "\d" still adds 'd'.
                        if (t + 1 < length && (A_0[t + 1] == '"' || A_0[t + 1] == '\''))
                        {
                            t++;
                        }
                        break;
                    }

                case '_':
                    {
                        t++;
                        break;
                    }

                case 'a':
                    {
                        // "am/pm" and "a/p" are copied as whole units; a lone 'a' adds nothing.
                        if (t + 4 < length && A_0[t + 1] == 'm' && A_0[t + 2] == '/' &&
                            A_0[t + 3] == 'p' && A_0[t + 4] == 'm')
                        {
                            dateParts.Append(A_0[t]);
                            dateParts.Append(A_0[t + 1]);
                            dateParts.Append(A_0[t + 2]);
                            dateParts.Append(A_0[t + 3]);
                            dateParts.Append(A_0[t + 4]);
                            t += 4;
                        }
                        else if (t + 2 < length && A_0[t + 1] == '/' && A_0[t + 2] == 'p')
                        {
                            dateParts.Append(A_0[t]);
                            dateParts.Append(A_0[t + 1]);
                            dateParts.Append(A_0[t + 2]);
                            t += 2;
                        } // End If
                        break;
                    }

                case 'd':
                case 'h':
                case 'm':
                case 's':
                case 'y':
                    {
                        dateParts.Append(current);
                        break;
                    }

                case 'e':
                    {
                        if (t + 1 < length)
                        {
                            char next = A_0[t + 1];
                            // 'e' counts as an exponent only when a sign or digit follows. The
                            // scan then ends, so a ';' after it is never seen and hasColor stays
                            // false.
                            if (next == '+' || next == '-' || (next >= '0' && next <= '9'))
                            {
                                hasExponent = true;
                                t = A_0.Length - 1;
                            }
                        } // End If
                        break;
                    }

                case 'g':
                    {
                        // The whole word "general" is consumed at once and sets isGeneral.
                        if (t + 6 < length && A_0[t + 1] == 'e' && A_0[t + 2] == 'n' &&
                            A_0[t + 3] == 'e' && A_0[t + 4] == 'r' && A_0[t + 5] == 'a' &&
                            A_0[t + 6] == 'l')
                        {
                            isGeneral = true;
                            t += 6;
                        }
                        break;
                    }

                default:
                    break;
            } // End Switch
        }

        StringBuilder result = new StringBuilder();
        // More than one collected date letter selects the date path. A single one, as in "0.0 m",
        // falls through to the numeric path.
        if (dateParts.Length > 1)
        {
            result.Append(MapFunctionIdentifier(dateParts.ToString()));
        }
        else
        {
            // A value of 0 means the format began with ';', leaving an empty first section.
            if (sectionEnd == 0)
            {
                return "";
            }

            if (isGeneral && !hasDigits)
            {
                result.Append("");
            }

            if (hasDigits)
            {
                if (hasPercent)
                {
                    result.Append("");
                }
                else if (hasExponent)
                {
                    result.Append("");
                }
                else if (hasCurrency)
                {
                    result.Append("");
                }
                else if (hasThousands)
                {
                    result.Append("");
                }
                else
                {
                    result.Append("");
                }

                // No '.' (-1) and a '.' with no placeholders after it (0) both append 0. For
                // example, "0." appends 0 and "0.000" appends 3.
                if (decimals <= 0)
                {
                    result.Append(0);
                }
                else
                {
                    result.Append(decimals);
                }
            } // End If
        } // End If

        if (hasColor)
        {
            result.Append("");
        }
        if (hasParentheses)
        {
            result.Append("");
        }

        if (result.Length <= 0)
        {
            return "";
        }
        return result.ToString();
    } // End Function NormalizeFormula

    /// <summary>
    /// A null cell or a null record gives "". A non-empty format string is normalized; otherwise
    /// the result depends on the built-in index from apcc().
    /// </summary>
    internal static String ToFormulaString(Cell5 A_0)
    {
        if (A_0 == null)
        {
            return "";
        }

        CellStyle4 record = A_0.NewRecord();
        if (record == null)
        {
            return "";
        }

        String format = record.apcg();
        // Only non-null, non-empty format strings reach NormalizeFormula, which would throw on a
        // null input when it calls ToLower.
        if (format != null && format != "")
        {
            return NormalizeFormula(format);
        }

        switch (record.apcc())
        {
            case 0: return "";
            case 1: return "";
            case 2: return "";
            case 3: return "";
            case 4: return "";
            case 5: return "";
            case 6: return "";
            case 7: return "";
            case 8: return "";
            case 9: return "";
            case 10: return "";
            case 11: return "";
            case 14: return "";
            case 15: return "";
            case 16: return "";
            case 17: return "";
            case 18: return "";
            case 19: return "";
            case 20: return "";
            case 21: return "";
            case 22: return "";
            default: return "";
        } // End Switch
    } // End Function ToFormulaString
} // End Class
