/*
 * Derives formatting facts from spreadsheet cells and number-format strings: flags for a grid of
 * values, 0/1 numbers taken from a format's first or second section, a rounded column width,
 * labels, and a compact code for a format string. Most methods take a CellValue8 and return a
 * fixed default when it is null. They read the style's NumberFormat string first and fall back to
 * FormatIndex or FormatCategory only when that string is null or empty. RenderExpression hands
 * non-empty formats to NormalizeFormula, which scans once into local flags and calls
 * IsCurrencySymbol, IsBracketedKnownName and ResolveFunctionAlias. IsKnownName and
 * ResolveFunctionAlias build dictionaries in LookupTables2 on their first call and reuse them
 * afterwards.
 */
using System;
using System.Text;
using System.Collections.Generic;

internal class FormulaConverter
{
    /// <summary>
    /// Returns a grid of boxed bools shaped like the input, where a cell is true only when the
    /// input holds an ErrorValue accepted by IsLiteralToken. Every output row gets row 0's length,
    /// so A_0 needs a non-null first row, and each non-null row must be at least that long; any
    /// extra entries are ignored.
    /// </summary>
    internal static object[][] ConvertTokenGrid(object[][] A_0) {
        object[][] a;
        int b, c, d, e;

        a = new object[A_0.Length][];
        b = A_0[0].Length;
        for (c = 0; c < a.Length; c++) {
            a[c] = new object[b];

            if (A_0[c] != null) {
                for (e = 0; e < b; e++) {
                    // Objects of any other type, and null entries, fall through to false.
                    if (A_0[c][e] is ErrorValue) {
                        a[c][e] = IsLiteralToken((ErrorValue)A_0[c][e]);
                        continue;
                    }
                    a[c][e] = false;
                }
                continue;
            }

            // A null input row still yields a full row of false rather than a null row, so callers
            // can index every output cell.
            for (d = 0; d < b; d++) {
                a[c][d] = false;
            }
        }

        return a;
    }

    /// <summary>
    /// Accepts seven named error values; NotAvailable, None and any value outside the named cases
    /// all give false.
    /// </summary>
    internal static bool IsLiteralToken(ErrorValue A_0) {
        switch (A_0) {
            case ErrorValue.Null:
            case ErrorValue.DivisionByZero:
            case ErrorValue.Value:
            case ErrorValue.Reference:
            case ErrorValue.Name:
            case ErrorValue.Number:
            case ErrorValue.GettingData:
                return true;
            case ErrorValue.NotAvailable:
            case ErrorValue.None:
                return false;
        }
        return false;
    }

    /// <summary>
    /// Returns 1 or 0 as a double. With a custom format, only the first ';' section counts:
    /// everything up to and including its last ']' is dropped, and the result is 1 only if both '('
    /// and ')' remain, in any order. For example, "[Red](0.00);0" gives "(0.00)" and returns 1,
    /// while "0.00;(0.00)" gives "0.00" and returns 0.
    /// </summary>
    internal static double GetNumericValue(CellValue8 A_0) {
        if (A_0 == null) {
            return 0;
        }
        CellStyle5 a = A_0.Style();
        string b = null;
        if (a.NumberFormat() != null && a.NumberFormat() != "") {
            b = a.NumberFormat();
            // Split returns at least one element, so index 0 exists even when the format has no
            // ';'.
            b = b.Split(new char[] { ';' })[0];
            int d = b.LastIndexOf(']');
            if (d != -1) b = b.Substring(d + 1);
            if (b.IndexOf('(') == -1) {
                return 0;
            }
            if (b.IndexOf(')') == -1) {
                return 0;
            }
            return 1;
        }
        // Reached only when NumberFormat is null or empty; the built-in indexes 5 to 8 and 37 to
        // 44 give 1, and all others give 0.
        switch (a.FormatIndex()) {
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
        }
        return 0;
    }

    /// <summary>
    /// Null gives false. Any key found in the cached table maps to a value from 0 to 9, so finding
    /// a key means true. The dictionary uses the default case-sensitive comparer, so callers
    /// lowercase the name before looking it up.
    /// </summary>
    internal static bool IsKnownName(string A_0) {
        if (A_0 == null) {
            return false;
        }
        // The table is built on the first call only and stored in LookupTables2.KnownNames; later
        // calls reuse it.
        if (LookupTables2.KnownNames == null)
        {
            Dictionary<string, int> names = new Dictionary<string, int>(10);
            names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 6), 0);
            names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 6), 1);
            names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 6), 2);
            names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 6), 3);
            names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 6), 4);
            names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 6), 5);
            names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 6), 6);
            names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 6), 7);
            names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 6), 8);
            names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 6), 9);
            LookupTables2.KnownNames = names;
        }
        int a;
        if (!LookupTables2.KnownNames.TryGetValue(A_0, out a)) {
            return false;
        }
        switch (a) {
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
        }
        return false;
    }

    /// <summary>
    /// Returns 1 when the format's second ';' section begins with a bracketed name that IsKnownName
    /// accepts, and 0 otherwise. For example, "0;[Red]-0" gives arr[1] = "[Red]-0", and "red" is
    /// then looked up. A format with a single section, an empty second section, or no '[' at its
    /// start returns 0.
    /// </summary>
    internal static double GetBracketedNameValue(CellValue8 A_0) {
        if (A_0 == null) {
            return 0;
        }
        CellStyle5 a = A_0.Style();
        string b = null;
        string[] arr;
        int pos;
        if (a.NumberFormat() != null && a.NumberFormat() != "") {
            b = a.NumberFormat();
            arr = b.Split(new char[] { ';' });
            if (arr.Length < 2) {
                return 0;
            }
            b = arr[1];
            if (b == null || b == "") {
                return 0;
            }
            if (b[0] != '[') {
                return 0;
            }
            pos = b.IndexOf(']');
            if (pos == -1) {
                return 0;
            }
            // Takes the text between the leading '[' and the first ']'; "[]x" yields an empty
            // name.
            b = b.Substring(1, pos - 1);
            return IsKnownName(b.ToLower()) ? (double) 1 : (double) 0;
        }
        // Fallback when there is no custom format: indexes 6, 8, 38 and 40 give 1, and 7, 39 and
        // every other index give 0.
        switch (a.FormatIndex()) {
            case 6:
            case 8:
                return 1;
            case 7:
                return 0;
        }
        switch (a.FormatIndex()) {
            case 38:
            case 40:
                return 1;
            case 39:
                return 0;
        }
        return 0;
    }

    /// <summary>
    /// A null cell gives 8. Otherwise the column width plus 0.5 is cut to an int, which rounds
    /// non-negative widths half up: 8.43 becomes 8.93 and then 8, while 8.5 becomes 9. The whole
    /// number is returned as a double.
    /// </summary>
    internal static double GetRoundedValue(CellValue8 A_0) {
        if (A_0 == null) {
            return 8;
        }
        else {
            return (int) (A_0.Sheet().GetColumnWidth(A_0.Column()) + 0.5);
        }
    }

    /// <summary>
    /// Picks a label by ValueKind, treating null like an unmatched kind. Every branch reads its
    /// text from RecordTableEnumerator.GetString with argument 15.
    /// </summary>
    internal static string GetTypeLabel(CellValue8 A_0) {
        if (A_0 == null) {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 15);
        }
        switch (A_0.ValueKind()) {
        case CellKind5.Blank:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 15);
        case CellKind5.Number:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 15);
        case CellKind5.Text:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 15);
        }
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 15);
    }

    /// <summary>
    /// Only text cells can give a non-empty result. Their horizontal alignment is grouped into
    /// Left/LeftIndent; Center, CenterAcrossSelection, Justify and Distributed; Right; and Fill.
    /// Other alignments, other kinds and null all return "".
    /// </summary>
    internal static string GetFormatName(CellValue8 A_0) {
        if (A_0 == null) {
            return "";
        }
        switch (A_0.ValueKind()) {
            case CellKind5.Text:
                switch (A_0.Style().HorizontalAlignment()) {
                    case TextAlignment3.Left:
                    case TextAlignment3.LeftIndent:
                        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 14);
                    case TextAlignment3.Center:
                    case TextAlignment3.CenterAcrossSelection:
                    case TextAlignment3.Justify:
                    case TextAlignment3.Distributed:
                        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 14);
                    case TextAlignment3.Right:
                        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 14);
                    case TextAlignment3.Fill:
                        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 14);
                }
                return "";
        }
        return "";
    }

    /// <summary>
    /// Passes null through instead of reading a value.
    /// </summary>
    internal static object GetRawValue(CellValue8 A_0) {
        return A_0 == null ? null : A_0.ReadValue();
    }

    /// <summary>
    /// Inverts the style's protection flag: 0 when it is set, 1 when it is clear or the cell is
    /// null.
    /// </summary>
    internal static double GetVolatileFlag(CellValue8 A_0) {
        return A_0 == null ? 1 : A_0.Style().ProtectionFlag() ? 0 : 1;
    }

    /// <summary>
    /// Strips decoration from a format string and keeps its plain characters. Double-quoted text is
    /// dropped unless it is exactly "$", in which case '$' is kept. Single-quoted text is dropped
    /// entirely. '*' and '_' are dropped along with the next character. A ',' is kept only before
    /// '#' or '0'. When A_1 is true, output stops at the first ';'. Otherwise the first ';' is kept
    /// and output stops at the second. Example with A_1 false: "#,##0;(#,##0);0" becomes
    /// "#,##0;(#,##0)".
    /// </summary>
    internal static string UnescapeFormulaText(string A_0, bool A_1) {
        int a = A_0.Length;
        StringBuilder b = new StringBuilder(a);
        int c = 0;
        for (int d = 0; d < a; d++) {
            char s = A_0[d];
            switch (s) {
                case '"':
                {
                    int e = d;
                    d++;
                    // An unterminated quote consumes the rest of the input.
                    while (d < a && A_0[d] != '"') {
                        d++;
                    }
                    // True only for a closed quote with exactly one character between the marks,
                    // and that character is '$'.
                    if (d < a && d == e + 2 && A_0[e + 1] == '$') {
                        b.Append('$');
                    }
                    break;
                }
                case '\'':
                    d++;
                    while (d < a && A_0[d] != '\'') {
                        d++;
                    }
                    break;
                case '*':
                case '_':
                    d++;
                    break;
                case ',':
                    if (d + 1 < a && (A_0[d + 1] == '#' || A_0[d + 1] == '0')) {
                        b.Append(s);
                    }
                    break;
                case ';':
                    if (A_1)
                        return b.ToString();
                    c++;
                    if (c >= 2)
                        return b.ToString();
                    b.Append(s);
                    break;
                case '\\':
                {
                    // A backslash at the very end is dropped.
                    if (d + 1 >= a) {
                        d++;
                        break;
                    }
                    char i = A_0[d + 1];
                    // The character after a backslash is skipped unless it is a space, '(', ')' or
                    // '-'. Those are left for the next loop pass, which appends them through the
                    // default case.
                    if (i != ' ' && i != '(' && i != ')' && i != '-') {
                        d++;
                    }
                    break;
                }
                default:
                    b.Append(s);
                    break;
            }
        }
        return b.ToString();
    }

    /// <summary>
    /// True for '$' and for three more characters given by their character codes.
    /// </summary>
    internal static bool IsCurrencySymbol(char A_0) {
        if (A_0 == '$' || A_0 == 163 || A_0 == 65509 || A_0 == 8364) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Finds the first '[' at or after A_1 and the first ']' after it, then looks up the lowercased
    /// text between them. The bracket does not have to sit right at A_1: for "0;[red]-0" with A_1 =
    /// 2, "red" is checked. A_1 must be no greater than A_0.Length, or IndexOf throws.
    /// </summary>
    internal static bool IsBracketedKnownName(string A_0, int A_1) {
        int a = A_0.IndexOf('[', A_1), b;
        if (a == -1) return false;
        b = A_0.IndexOf(']', a);
        if (b == -1) return false;
        string tabRefString = A_0.Substring(a + 1, b - a - 1);
        return IsKnownName(tabRefString.ToLower());
    }

    /// <summary>
    /// Maps a key to a label string using a 24-entry table built once and stored in
    /// LookupTables2.FormatAliases. Null and unknown keys get a label directly. Found keys are
    /// grouped by their stored value, and each group's text comes from
    /// RecordTableEnumerator.GetString with argument 11.
    /// </summary>
    internal static string ResolveFunctionAlias(string A_0) {
        if (A_0 == null)
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11);
        if (LookupTables2.FormatAliases == null) {
            Dictionary<string, int> aliases = new Dictionary<string, int>(24);
            aliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11), 0);
            aliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11), 1);
            aliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11), 2);
            aliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11), 3);
            aliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11), 4);
            aliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11), 5);
            aliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11), 6);
            aliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11), 7);
            aliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11), 8);
            aliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11), 9);
            aliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11), 10);
            aliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11), 11);
            aliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11), 12);
            aliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11), 13);
            aliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11), 14);
            aliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11), 15);
            aliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11), 16);
            aliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11), 17);
            aliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11), 18);
            aliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11), 19);
            aliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11), 20);
            aliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11), 21);
            aliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11), 22);
            aliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11), 23);
            LookupTables2.FormatAliases = aliases;
        }
        int value;
        if (!LookupTables2.FormatAliases.TryGetValue(A_0, out value))
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11);
        switch (value) {
        case 0:
        case 1:
        case 2:
        case 3:
        case 4:
        case 5: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11);
        case 6:
        case 7:
        case 8:
        case 9:
        case 10:
        case 11: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11);
        case 12:
        case 13:
        case 14:
        case 15: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11);
        case 16: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11);
        case 17: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11);
        case 18:
        case 19: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11);
        case 20:
        case 21: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11);
        case 22: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11);
        case 23: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11);
        default: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 11);
        }
    }

    /// <summary>
    /// Scans a lowercased format once and summarizes it as a code. Date and time letters are
    /// collected into dateBuff; if there are more than one, the result comes from
    /// ResolveFunctionAlias. Otherwise the code is a number-style label followed by a count of
    /// decimal places. Markers for a bracketed name after ';' and for '(' are appended in both
    /// cases. A fraction pattern returns at once.
    /// </summary>
    internal static string NormalizeFormula(string A_0)
    {
        A_0 = A_0.ToLower();
        int len = A_0.Length;
        int sectionEnd = A_0.Length;
        bool hasMoney = false;
        bool hasPercent = false;
        bool hasThousands = false;
        bool hasScientific = false;
        int decimals = -1;
        bool hasParentheses = false;
        bool hasDigits = false;
        bool hasColor = false;
        bool isGeneral = false;
        StringBuilder dateBuff = new StringBuilder();
        int quoteStart;
        char ch, next;

        for (int i = 0; i < len; i++) {
            ch = A_0[i];
            // Above 'm', only 's' and 'y' are date letters. Characters above 'y' are tested as
            // currency, and the letters between 'm' and 'y' are ignored, except the 'p' in am/pm,
            // which the 'a' case consumes.
            if (ch > 'm') {
                if (ch > 'y') {
                    if (IsCurrencySymbol(ch))
                        hasMoney = true;
                }
                else if (ch == 's' || ch == 'y') {
                    dateBuff.Append(ch);
                }
                continue;
            }
            switch (ch) {
                // Quoted literals are skipped so their letters never reach dateBuff. A single
                // quoted currency character still sets hasMoney. Both quote cases leave i on the
                // closing mark.
                case '"':
                    quoteStart = i;
                    i++;
                    while (i < len && A_0[i] != '"')
                        i++;
                    if (i < len && !hasMoney && i == quoteStart + 2)
                        hasMoney = IsCurrencySymbol(A_0[quoteStart + 1]);
                    break;
                case '\'':
                    quoteStart = i;
                    i++;
                    while (i < len && A_0[i] != '\'')
                        i++;
                    if (i < len && !hasMoney && i == quoteStart + 2)
                        hasMoney = IsCurrencySymbol(A_0[quoteStart + 1]);
                    break;
                // decimals stays at -1 until a '.' is seen, and then counts each later '#' or '0'.
                // For example, "#,##0.00" ends with hasDigits, hasThousands and decimals = 2.
                case '#':
                case '0':
                    hasDigits = true;
                    if (decimals >= 0)
                        decimals++;
                    break;
                case '$':
                    hasMoney = true;
                    break;
                case '%':
                    hasPercent = true;
                    break;
                case '(':
                    hasParentheses = true;
                    break;
                // The character after '*' or '_' is skipped so it cannot set any flag.
                case '*':
                case '_':
                    i++;
                    break;
                case ',':
                    hasThousands = true;
                    break;
                case '.':
                    decimals = 0;
                    break;
                // A '/' followed by '#', '?' or a digit returns a fixed string at once, ignoring
                // every other flag.
                case '/':
                    if (i + 1 < len) {
                        next = A_0[i + 1];
                        if (next == '#' || next == '?' || (next >= '0' && next <= '9'))
                            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2);
                    }
                    break;
                // Only the first section is scanned. The ';' position is recorded, hasColor is
                // taken from the first bracketed name anywhere after it, and setting i to len ends
                // the loop.
                case ';':
                    sectionEnd = i;
                    hasColor = IsBracketedKnownName(A_0, i + 1);
                    i = len;
                    break;
                // Letters inside brackets are skipped, so they never count as date letters.
                case '[':
                    i++;
                    while (i < len && A_0[i] != ']')
                        i++;
                    break;
                // A backslash before a quote skips that quote so it does not open a literal. Other
                // escaped characters are processed normally on the next pass.
                case '\\':
                    if (i + 1 < len && (A_0[i + 1] == '"' || A_0[i + 1] == '\''))
                        i++;
                    break;
                // 'a' counts only as "am/pm" or "a/p". The whole marker is copied into dateBuff,
                // and the index moves past it.
                case 'a':
                    if (i + 4 < len && A_0[i + 1] == 'm' && A_0[i + 2] == '/' &&
                        A_0[i + 3] == 'p' && A_0[i + 4] == 'm')
                    {
                        dateBuff.Append(A_0, i, 5);
                        i += 4;
                    }
                    else if (i + 2 < len && A_0[i + 1] == '/' && A_0[i + 2] == 'p')
                    {
                        dateBuff.Append(A_0, i, 3);
                        i += 2;
                    }
                    break;
                case 'd':
                case 'h':
                case 'm':
                    dateBuff.Append(ch);
                    break;
                // 'e' followed by a sign or a digit marks scientific and ends the scan. Any later
                // ';' is then never reached, so sectionEnd stays at len and hasColor stays false.
                case 'e':
                    if (i + 1 < len) {
                        next = A_0[i + 1];
                        if (next == '+' || next == '-' || (next >= '0' && next <= '9')) {
                            hasScientific = true;
                            i = len - 1;
                        }
                    }
                    break;
                case 'g':
                    // i + 6 < len guarantees seven characters for the comparison. Jumping past
                    // "general" keeps its letters from being read as flags.
                    if (i + 6 < len && string.CompareOrdinal(A_0, i, "general", 0, 7) == 0) {
                        isGeneral = true;
                        i += 6;
                    }
                    break;
            }
        }

        StringBuilder buff = new StringBuilder();
        // One date letter alone, such as "d", is not enough and falls into the number branch.
        // "mm/dd/yyyy" collects "mmddyyyy" (8 characters) and is resolved as an alias.
        if (dateBuff.Length > 1) {
            buff.Append(ResolveFunctionAlias(dateBuff.ToString()));
        }
        else {
            // sectionEnd is 0 only when the format begins with ';'.
            if (sectionEnd == 0)
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2);
            if (isGeneral && !hasDigits)
                buff.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2));
            // The first matching flag wins, in this order: percent, scientific, money, thousands,
            // plain. The decimal count follows, so "#,##0.00" gives the thousands label and then
            // "2", and "0%" gives the percent label and then "0".
            if (hasDigits) {
                if (hasPercent)
                    buff.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2));
                else if (hasScientific)
                    buff.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2));
                else if (hasMoney)
                    buff.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2));
                else if (hasThousands)
                    buff.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2));
                else
                    buff.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2));
                // A decimals value of -1 (no point) and 0 (point with no digits) both print as 0.
                buff.Append(decimals > 0 ? decimals : 0);
            }
        }
        if (hasColor)
            buff.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2));
        if (hasParentheses)
            buff.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2));
        // An empty code, for example from a format with neither digits nor "general", becomes the
        // default string.
        if (buff.Length <= 0)
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2);
        return buff.ToString();
    }

    /// <summary>
    /// A null cell or null style returns a fixed string. A non-empty NumberFormat goes through
    /// NormalizeFormula. Otherwise the result is chosen by FormatCategory: 0 to 11 and 14 to 22 are
    /// listed, and 12, 13 and every other value reach the final return.
    /// </summary>
    internal static string RenderExpression(CellValue8 A_0) {
        if (A_0 == null) {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8);
        }
        CellStyle5 a = A_0.Style();
        if (a == null) {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8);
        }
        string b = a.NumberFormat();
        if (b != null && b != "") {
            return NormalizeFormula(b);
        }
        switch (a.FormatCategory()) {
            case 0: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8);
            case 1: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8);
            case 2: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8);
            case 3: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8);
            case 4: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8);
            case 5: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8);
            case 6: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8);
            case 7: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8);
            case 8: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8);
            case 9: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8);
            case 10: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8);
            case 11: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8);
            case 14: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8);
            case 15: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8);
            case 16: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8);
            case 17: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8);
            case 18: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8);
            case 19: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8);
            case 20: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8);
            case 21: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8);
            case 22: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8);
        }
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8);
    }
}
