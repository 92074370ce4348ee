/*
 * Classifies a cell's style pattern text and related cell properties into small numeric scores,
 * booleans and short result strings. The pattern comes from the style returned by
 * NewEmptyNode().apdr() and is read as semicolon-separated sections in which quoted literals,
 * bracketed segments and escaped characters are skipped; when it is empty, the methods fall back
 * to an integer code from apdm() or apdn(). RewriteFormulaText scans the first section for digit
 * placeholders, decimal count, currency, percent, exponent, thousands separator, parentheses and
 * date-time letters, then builds its result from those flags, calling TranslateFunctionToken for
 * date-time letter runs and IsBracketedKeyword for the next section. IsKnownFunctionName and
 * TranslateFunctionToken each build a lookup table on first call and cache it in a static field of
 * LookupTables, so every later call reuses it. NormalizeReferenceText and ToBoolMatrix are
 * standalone transforms of text and of an error-value grid.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Every member is static; the constructor sets no state.
/// </summary>
internal class FormulaParser4
{
    public FormulaParser4()
    { }

    /// <summary>
    /// Produces a grid of the same shape holding a boolean per cell: true only where the cell is an
    /// ErrorValue that IsValueToken accepts, false for anything else, including nulls and non-error
    /// values.
    /// </summary>
    internal static object[][] ToBoolMatrix(object[][] values)
    {
        object[][] directResult = new object[values.Length][];
        // The column count is taken from the first row and applied to every row, so every output
        // row has this width whatever the input row's own length.
        int cLen = values[0].Length;
        for (int r = 0; r < directResult.Length; r++)
        {
            directResult[r] = new object[cLen];
            // A null input row becomes a full row of false rather than being left null.
            if (values[r] == null)
            {
                for (int c = 0; c < cLen; c++)
                {
                    directResult[r][c] = false;
                }
                continue;
            }
            for (int c = 0; c < cLen; c++)
            {
                if (values[r][c] != null && values[r][c] is ErrorValue)
                {
                    directResult[r][c] = IsValueToken((ErrorValue)values[r][c]);
                }
                else
                {
                    directResult[r][c] = false;
                }
            }
        }
        return directResult;
    }

    /// <summary>
    /// Returns true for seven error kinds and false for Div0, GettingData and any other value, so
    /// ToBoolMatrix marks every error except those two.
    /// </summary>
    internal static bool IsValueToken(ErrorValue value)
    {
        switch (value)
        {
            case ErrorValue.Null:
            case ErrorValue.Value:
            case ErrorValue.Ref:
            case ErrorValue.Name:
            case ErrorValue.Num:
            case ErrorValue.NA:
            case ErrorValue.Spill:
                return true;
            case ErrorValue.Div0:
            case ErrorValue.GettingData:
                return false;
            default:
                return false;
        }
    }

    /// <summary>
    /// Scores 1 or 0 for a cell. With no pattern text, the score comes from the style's apdm()
    /// code: 5 through 8 and 37 through 44 give 1. With pattern text, only the first section is
    /// examined.
    /// </summary>
    internal static double ParseReferenceValue(Cell4 cell)
    {
        if (cell == null)
        {
            return 0;
        }
        CellStyle2 style = cell.NewEmptyNode();
        if (style.apdr() == null || style.apdr() == "")
        {
            int type = style.apdm();
            switch (type)
            {
                case 5:
                case 6:
                case 7:
                case 8:
                    return 1;
                case 37:
                case 38:
                case 39:
                case 40:
                case 41:
                case 42:
                case 43:
                case 44:
                    return 1;
                default:
                    return 0;
            }
        }
        string sStr = style.apdr();
        string[] strs = sStr.Split(new char[1] { ';' });
        sStr = strs[0];
        // Everything up to the last ']' is dropped so that characters inside bracketed prefixes
        // are not counted; for "[x](0);0" the tested text is "(0)", which scores 1.
        int end = sStr.LastIndexOf(']');
        if (end != -1)
        {
            sStr = sStr.Substring(end + 1);
        }
        // Only the presence of both parentheses is tested, not their order, so ")(" also scores 1.
        if (sStr.IndexOf('(') == -1)
        {
            return 0;
        }
        if (sStr.IndexOf(')') == -1)
        {
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// Reports whether the name is a key of the shared bcjr table; every index the table holds
    /// falls in 0 through 9, so any hit returns true. Callers lowercase the name before calling.
    /// </summary>
    internal static bool IsKnownFunctionName(string name)
    {
        if (name == null)
        {
            return false;
        }
        // The table is created on the first call and kept in the static field, so all later
        // callers share one instance.
        if (LookupTables.bcjr == null)
        {
            LookupTables.bcjr = new Dictionary<string, int>(10)
            {
                { "", 0 },
                { "", 1 },
                { "", 2 },
                { "", 3 },
                { "", 4 },
                { "", 5 },
                { "", 6 },
                { "", 7 },
                { "", 8 },
                { "", 9 }
            };
        }
        int index = 0;
        if (!LookupTables.bcjr.TryGetValue(name, out index))
        {
            return false;
        }
        switch (index)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Scores 1 or 0 from the second section of the pattern. With no pattern text, the apdm() codes
    /// 6, 8, 38 and 40 give 1 and every other code gives 0.
    /// </summary>
    internal static double ParseTableReferenceValue(Cell4 cell)
    {
        if (cell == null)
        {
            return 0;
        }
        CellStyle2 style = cell.NewEmptyNode();
        if (style.apdr() == null || style.apdr() == "")
        {
            int type = style.apdm();
            switch (type)
            {
                case 6:
                case 8:
                    return 1;
                case 7:
                    return 0;
                case 38:
                case 40:
                    return 1;
                case 39:
                    return 0;
                default:
                    return 0;
            }
        }
        string argumentStr = style.apdr();
        string[] strs = argumentStr.Split(new char[1] { ';' });
        // A pattern with one section has nothing to examine and scores 0.
        if (strs.Length < 2)
        {
            return 0;
        }
        argumentStr = strs[1];
        if (argumentStr == null || argumentStr == "")
        {
            return 0;
        }
        // The second section must begin with a bracketed segment; for "0;[abc]0" the text "abc" is
        // extracted, lowercased and checked against the shared name table.
        if (argumentStr[0] != '[')
        {
            return 0;
        }
        int end = argumentStr.IndexOf(']');
        if (end == -1)
        {
            return 0;
        }
        argumentStr = argumentStr.Substring(1, end - 1);
        if (!IsKnownFunctionName(argumentStr.ToLower()))
        {
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// A null cell yields 8. Otherwise the cell's numeric value is shifted by 0.5 and truncated
    /// toward zero: 3.5 gives 4 and 3.49 gives 3, while -2.7 gives -2 because truncation of -2.2
    /// moves toward zero.
    /// </summary>
    internal static double GetRoundedNumericValue(Cell4 cell)
    {
        if (cell == null)
        {
            return 8;
        }
        return (int)(cell.uay().agro(cell.ube()) + 0.5);
    }

    internal static string GetOperatorText(Cell4 cell)
    {
        if (cell == null)
        {
            return "";
        }
        CellKind6 type = cell.GetKind();
        switch (type)
        {
            case CellKind6.STRING:
                return "";
            case CellKind6.REFERENCE:
                return "";
            case CellKind6.NUMBER:
            default:
                return "";
        }
    }

    /// <summary>
    /// Only reference cells go on to read the style's line style; any other kind returns before the
    /// style is touched.
    /// </summary>
    internal static string GetTokenText(Cell4 cell)
    {
        if (cell == null)
        {
            return "";
        }
        CellKind6 type = cell.GetKind();
        if (type != CellKind6.REFERENCE)
        {
            return "";
        }
        LineStyle3 lineStyle = cell.NewEmptyNode().apdk();
        switch (lineStyle)
        {
            case LineStyle3.Thin:
            case LineStyle3.Medium:
                return "";
            case LineStyle3.Dashed:
            case LineStyle3.Thick:
            case LineStyle3.Double:
            case LineStyle3.Hair:
                return "";
            case LineStyle3.Dotted:
                return "";
            case LineStyle3.MediumDashed:
                return "";
            default:
                return "";
        }
    }

    /// <summary>
    /// Passes a null cell through as null instead of reading a display value.
    /// </summary>
    internal static object GetUnderlyingValue(Cell4 cell)
    {
        if (cell != null)
        {
            return cell.GetDisplayValue();
        }
        return null;
    }

    /// <summary>
    /// A null cell scores 1, the same as a cell whose style reports true from apdo().
    /// </summary>
    internal static double ScoreBlankFormula(Cell4 cell)
    {
        if (cell == null)
        {
            return 1;
        }
        if (cell.NewEmptyNode().apdo())
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Strips layout-only characters from a pattern and keeps the characters that carry meaning.
    /// With firstSectionOnly, it stops at the first ';'; otherwise it keeps the first two sections
    /// joined by one ';' and stops at the second. Example with firstSectionOnly: "\"$\"#,##0_);x"
    /// becomes "$#,##0".
    /// </summary>
    internal static string NormalizeReferenceText(string text, bool firstSectionOnly)
    {
        int len = text.Length;
        StringBuilder SB = new StringBuilder(len);
        int sectionCount = 0;
        int i = 0;
        while (i < len)
        {
            char c = text[i];
            // Characters above ',' are handled here; ';', backslash and '_' are the only ones
            // given special treatment, and all others, including digits and letters, are copied.
            if (c > ',')
            {
                if (c == ';')
                {
                    if (firstSectionOnly)
                    {
                        return SB.ToString();
                    }
                    sectionCount++;
                    if (sectionCount >= 2)
                    {
                        return SB.ToString();
                    }
                    SB.Append(text[i]);
                }
                else if (c == '\\')
                {
                    // A backslash before a space, '(', ')' or '-' is dropped, and the i-- cancels
                    // the i++ below so the following character is processed and kept on the next
                    // pass. Before any other character, both the backslash and that character are
                    // skipped.
                    if (i + 1 < text.Length)
                    {
                        char next = text[i + 1];
                        if (next == ' ' || next == '(' || next == ')' || next == '-')
                        {
                            i--;
                        }
                    }
                    i++;
                }
                else if (c == '_')
                {
                    // '_' consumes itself and the character after it, so neither appears in the
                    // output.
                    i++;
                }
                else
                {
                    SB.Append(text[i]);
                }
            }
            else if (c == '"')
            {
                // A double-quoted literal is skipped in full; only a one-character literal holding
                // '$' leaves a trace, as a bare '$'. An unterminated quote skips to the end of the
                // text.
                int start = i;
                i++;
                while (i < len && text[i] != '"')
                {
                    i++;
                }
                if (i < len && i == start + 2 && text[start + 1] == '$')
                {
                    SB.Append('$');
                }
            }
            else if (c == '\'')
            {
                i++;
                while (i < len && text[i] != '\'')
                {
                    i++;
                }
            }
            else if (c == '*')
            {
                // '*' consumes itself and the next character.
                i++;
            }
            else if (c == ',')
            {
                // A comma survives only when a digit placeholder ('#' or '0') follows it, so
                // "#,##0" keeps its comma but a trailing comma is dropped.
                if (i + 1 < text.Length)
                {
                    char next = text[i + 1];
                    if (next == '#' || next == '0')
                    {
                        SB.Append(text[i]);
                    }
                }
            }
            else
            {
                SB.Append(text[i]);
            }
            i++;
        }
        return SB.ToString();
    }

    /// <summary>
    /// Accepts the dollar, pound, euro and fullwidth yen signs.
    /// </summary>
    internal static bool IsCurrencySymbol(char ch)
    {
        switch (ch)
        {
            case '$':
            case '\u00A3':
            case '\u20AC':
            case '\uFFE5':
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Finds the first bracketed segment at or after startIndex and checks its lowercased content
    /// against the shared name table; an unclosed '[' gives false.
    /// </summary>
    internal static bool IsBracketedKeyword(string text, int startIndex)
    {
        int indexOf = text.IndexOf('[', startIndex);
        if (indexOf == -1)
        {
            return false;
        }
        int indexOf3 = text.IndexOf(']', indexOf);
        if (indexOf3 == -1)
        {
            return false;
        }
        string str = text.Substring(indexOf + 1, indexOf3 - indexOf - 1);
        return IsKnownFunctionName(str.ToLower());
    }

    /// <summary>
    /// Maps a token through the shared bcjs table, which is built once on first use; a token not in
    /// the table returns at once without reaching the switch.
    /// </summary>
    internal static string TranslateFunctionToken(string token)
    {
        if (token == null)
        {
            return "";
        }
        if (LookupTables.bcjs == null)
        {
            LookupTables.bcjs = new Dictionary<string, int>(24)
            {
                { "", 0 },
                { "", 1 },
                { "", 2 },
                { "", 3 },
                { "", 4 },
                { "", 5 },
                { "", 6 },
                { "", 7 },
                { "", 8 },
                { "", 9 },
                { "", 10 },
                { "", 11 },
                { "", 12 },
                { "", 13 },
                { "", 14 },
                { "", 15 },
                { "", 16 },
                { "", 17 },
                { "", 18 },
                { "", 19 },
                { "", 20 },
                { "", 21 },
                { "", 22 },
                { "", 23 }
            };
        }
        int index = 0;
        if (!LookupTables.bcjs.TryGetValue(token, out index))
        {
            return "";
        }
        switch (index)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
                return "";
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
                return "";
            case 12:
            case 13:
            case 14:
            case 15:
                return "";
            case 16:
                return "";
            case 17:
                return "";
            case 18:
            case 19:
                return "";
            case 20:
            case 21:
                return "";
            case 22:
                return "";
            case 23:
                return "";
            default:
                return "";
        }
    }

    /// <summary>
    /// The pattern is lowercased first, so every letter test below matches either case. The loop
    /// scans only the first section and records flags, and the result is then built from those
    /// flags.
    /// </summary>
    internal static string RewriteFormulaText(string text)
    {
        text = text.ToLower();
        int length = text.Length;
        int sectionEnd = text.Length;
        bool hasCurrency = false;
        bool hasPercent = false;
        bool hasThousands = false;
        bool hasExponent = false;
        // -1 means no '.' has been seen; after a '.', each following '#' or '0' adds one, so
        // "#,##0.00" ends with 2. A later '.' resets the count to 0.
        int decimalPlaces = -1;
        bool hasParenthesis = false;
        bool hasDigitPlaceholder = false;
        bool hasBracketedKeyword = false;
        bool isGeneral = false;
        StringBuilder dateBuilder = new StringBuilder();
        for (int i = 0; i < length; i++)
        {
            char ch = text[i];
            switch (ch)
            {
                case '"':
                    {
                        int quoteStart = i;
                        i++;
                        while (i < length && text[i] != '"')
                        {
                            i++;
                        }
                        // A quoted literal of exactly one character counts as currency when that
                        // character is a currency sign; longer literals are ignored.
                        if (i < length && !hasCurrency && i == quoteStart + 2)
                        {
                            hasCurrency = IsCurrencySymbol(text[quoteStart + 1]);
                        }
                        break;
                    }
                case '\'':
                    {
                        int quoteStart = i;
                        i++;
                        while (i < length && text[i] != '\'')
                        {
                            i++;
                        }
                        if (i < length && !hasCurrency && i == quoteStart + 2)
                        {
                            hasCurrency = IsCurrencySymbol(text[quoteStart + 1]);
                        }
                        break;
                    }
                case '#':
                case '0':
                    hasDigitPlaceholder = true;
                    if (decimalPlaces >= 0)
                    {
                        decimalPlaces++;
                    }
                    break;
                case '$':
                case '\u00A3':
                case '\u20AC':
                case '\uFFE5':
                    hasCurrency = true;
                    break;
                case '%':
                    hasPercent = true;
                    break;
                case '(':
                    hasParenthesis = true;
                    break;
                case '*':
                    // '*' and '_' each consume the next character, so it is not counted as a
                    // placeholder or date letter.
                    i++;
                    break;
                case ',':
                    hasThousands = true;
                    break;
                case '.':
                    decimalPlaces = 0;
                    break;
                case '/':
                    // A '/' followed by '#', a digit or '?' ends the method at once, before any
                    // result is built.
                    if (i + 1 < text.Length)
                    {
                        char next = text[i + 1];
                        if (next == '#' || (next >= '0' && next <= '9') || next == '?')
                        {
                            return "";
                        }
                    }
                    break;
                case ';':
                    // Reaching ';' records where the first section ends, checks the next section
                    // for a bracketed name, and ends the scan, so later sections set no other
                    // flag.
                    sectionEnd = i;
                    hasBracketedKeyword = IsBracketedKeyword(text, i + 1);
                    i = text.Length;
                    break;
                case '[':
                    // Bracketed contents are skipped so that letters inside them are not taken as
                    // date letters.
                    i++;
                    while (i < length && text[i] != ']')
                    {
                        i++;
                    }
                    break;
                case '\\':
                    // A backslash before a quote skips that quote so it does not open a literal.
                    if (i + 1 < text.Length)
                    {
                        char next = text[i + 1];
                        if (next == '"' || next == '\'')
                        {
                            i++;
                        }
                    }
                    break;
                case '_':
                    i++;
                    break;
                case 'a':
                    // "am/pm" and "a/p" markers are copied whole into the date run; a lone 'a'
                    // adds nothing.
                    if (i + 4 < text.Length && text[i + 1] == 'm' && text[i + 2] == '/' && text[i + 3] == 'p' && text[i + 4] == 'm')
                    {
                        dateBuilder.Append(text.Substring(i, 5));
                        i += 4;
                    }
                    else if (i + 2 < text.Length && text[i + 1] == '/' && text[i + 2] == 'p')
                    {
                        dateBuilder.Append(text.Substring(i, 3));
                        i += 2;
                    }
                    break;
                case 'd':
                case 'h':
                case 'm':
                case 's':
                case 'y':
                    dateBuilder.Append(ch);
                    break;
                case 'e':
                    if (i + 1 < text.Length)
                    {
                        char next = text[i + 1];
                        // 'e' followed by '+', '-' or a digit marks an exponent and ends the scan;
                        // i is set one short of the end because the loop's own i++ follows.
                        if (next == '+' || next == '-' || (next >= '0' && next <= '9'))
                        {
                            hasExponent = true;
                            i = text.Length - 1;
                        }
                    }
                    break;
                case 'g':
                    // "general" is consumed as one word, so its 'e' and 'r' are not read as
                    // exponent or other markers.
                    if (i + 6 < text.Length && text[i + 1] == 'e' && text[i + 2] == 'n' && text[i + 3] == 'e'
                        && text[i + 4] == 'r' && text[i + 5] == 'a' && text[i + 6] == 'l')
                    {
                        isGeneral = true;
                        i += 6;
                    }
                    break;
            }
        }
        StringBuilder formattedText = new StringBuilder();
        // A date run needs at least two letters; "yyyy-mm-dd" gives "yyyymmdd", which is then
        // translated, while a single letter falls through to the numeric branch.
        if (dateBuilder.Length > 1)
        {
            formattedText.Append(TranslateFunctionToken(dateBuilder.ToString()));
        }
        else
        {
            // A pattern whose first character is ';' has an empty first section and returns
            // without a result.
            if (sectionEnd == 0)
            {
                return "";
            }
            if (isGeneral && !hasDigitPlaceholder)
            {
                formattedText.Append("");
            }
            if (hasDigitPlaceholder)
            {
                // Only one numeric category is chosen, in this order of precedence: percent,
                // exponent, currency, thousands separator, then plain. The decimal count follows,
                // with both -1 and 0 written as 0.
                if (hasPercent)
                {
                    formattedText.Append("");
                }
                else if (hasExponent)
                {
                    formattedText.Append("");
                }
                else if (hasCurrency)
                {
                    formattedText.Append("");
                }
                else if (hasThousands)
                {
                    formattedText.Append("");
                }
                else
                {
                    formattedText.Append("");
                }
                if (decimalPlaces <= 0)
                {
                    formattedText.Append(0);
                }
                else
                {
                    formattedText.Append(decimalPlaces);
                }
            }
        }
        // These markers are added after either branch, so a date run can also carry them.
        if (hasBracketedKeyword)
        {
            formattedText.Append("");
        }
        if (hasParenthesis)
        {
            formattedText.Append("");
        }
        // A pattern that sets no flag and has no date run yields no result text.
        if (formattedText.Length <= 0)
        {
            return "";
        }
        return formattedText.ToString();
    }

    /// <summary>
    /// Uses the pattern text when present; otherwise it switches on the style's apdn() code, which
    /// is read only in this method.
    /// </summary>
    internal static string GetFormulaText(Cell4 cell)
    {
        if (cell == null)
        {
            return "";
        }
        CellStyle2 style = cell.NewEmptyNode();
        if (style == null)
        {
            return "";
        }
        string str = style.apdr();
        if (str != null && str != "")
        {
            return RewriteFormulaText(str);
        }
        int type = style.apdn();
        switch (type)
        {
            case 0:
                return "";
            case 1:
                return "";
            case 2:
                return "";
            case 3:
                return "";
            case 4:
                return "";
            case 5:
                return "";
            case 6:
                return "";
            case 7:
                return "";
            case 8:
                return "";
            case 9:
                return "";
            case 10:
                return "";
            case 11:
                return "";
            case 14:
                return "";
            case 15:
                return "";
            case 16:
                return "";
            case 17:
                return "";
            case 18:
                return "";
            case 19:
                return "";
            case 20:
                return "";
            case 21:
                return "";
            case 22:
                return "";
            default:
                return "";
        }
    }
}
