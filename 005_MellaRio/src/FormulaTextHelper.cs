/*
 * Reads cell records and their styles to derive flags, numbers, labels and a short code describing
 * a cell's number format. The code comes from a custom format string if one is set, or else from a
 * built-in format id. GetTokenText passes custom strings to NormalizeFormulaText, which scans the
 * first section and calls IsCurrencySymbol, HasKnownBracketToken and TranslateName along the way.
 * IsRecognizedToken and TranslateName build shared static maps in LookupTables on their first
 * call. Later calls reuse those maps, so the maps are shared by every caller. ConvertNestedCells
 * works on a plain value grid and never touches cell records.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal class FormulaTextHelper {
    /// <summary>
    /// Builds a grid of booleans with the same number of rows, where a cell is true only if it
    /// holds one of the CalcError kinds accepted by IsNonDefaultKind. The width comes from the
    /// first row, so cells[0] must be non-null, and every non-null row needs at least that many
    /// entries. A null row, a null entry or any value that is not a CalcError all give false.
    /// </summary>
    internal static object[][] ConvertNestedCells(object[][] cells) {
        object[][] result = new object[cells.Length][];
        int width = cells[0].Length;
        for (int row = 0; row < result.Length; row++) {
            result[row] = new object[width];
            if (cells[row] != null) {
                for (int column = 0; column < width; column++) {
                    if (cells[row][column] == null) {
                        result[row][column] = false;
                        continue;
                    }
                    if (cells[row][column] is CalcError) {
                        result[row][column] = IsNonDefaultKind((CalcError)cells[row][column]);
                        continue;
                    }
                    result[row][column] = false;
                }
            } else {
                for (int column = 0; column < width; column++) {
                    result[row][column] = false;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Returns true for the seven listed kinds; any other CalcError value falls to the default
    /// branch and gives false.
    /// </summary>
    internal static bool IsNonDefaultKind(CalcError error) {
        switch (error) {
        case CalcError.Null:
        case CalcError.DivisionByZero:
        case CalcError.Value:
        case CalcError.Reference:
        case CalcError.Name:
        case CalcError.Number:
        case CalcError.GettingData:
            return true;
        default:
            return false;
        }
    }
    /// <summary>
    /// Returns 1 or 0 as a double. A null cell gives 0.
    /// </summary>
    internal static double ParseCellWeight(CellRecord3 cell) {
        if (cell == null) {
            return 0;
        }
        CellStyle3 style = cell.CreateRecord();
        // The second test is the same as comparing with the empty string, so a null or empty
        // format falls back to the built-in index list below.
        if (style.NumberFormat() == null || !(style.NumberFormat() != "")) {
            switch (style.NumberFormatIndex()) {
            case 5:
            case 6:
            case 7:
            case 8:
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
        // Only the first section is checked, with any leading bracket blocks cut off after the
        // last ']'. For example, "[Red](0.00)" leaves "(0.00)", which has both parentheses and
        // gives 1. "#,##0;(#,##0)" leaves "#,##0", which gives 0.
        string format = style.NumberFormat();
        string[] sections = format.Split(';');
        format = sections[0];
        int bracket = format.LastIndexOf(']');
        if (bracket != -1) {
            format = format.Substring(bracket + 1);
        }
        if (format.IndexOf('(') == -1) {
            return 0;
        }
        if (format.IndexOf(')') == -1) {
            return 0;
        }
        return 1;
    }
    /// <summary>
    /// Looks up the token in the shared TokenMap and returns true when it maps to an index from 0
    /// to 9. A null token or a token missing from the map gives false.
    /// </summary>
    internal static bool IsRecognizedToken(string token) {
        if (token == null) {
            return false;
        }
        // The map is built lazily on the first call and stored in LookupTables, so later calls and
        // HasKnownBracketToken share the same instance.
        if (LookupTables.TokenMap == null) {
            LookupTables.TokenMap = new Dictionary<string, int>(10) { { "", 0 }, { "", 1 }, { "", 2 }, { "", 3 }, { "", 4 }, { "", 5 }, { "", 6 }, { "", 7 }, { "", 8 }, { "", 9 } };
        }
        int index;
        if (LookupTables.TokenMap.TryGetValue(token, out index)) {
            switch (index) {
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
        }
        return false;
    }
    /// <summary>
    /// Gives 1 when the second format section opens with a bracket token that IsRecognizedToken
    /// accepts, and 0 otherwise. With no custom format, it falls back to a shorter index list than
    /// ParseCellWeight uses.
    /// </summary>
    internal static double ParseCategoryValue(CellRecord3 cell) {
        if (cell == null) {
            return 0;
        }
        CellStyle3 style = cell.CreateRecord();
        if (style.NumberFormat() == null || !(style.NumberFormat() != "")) {
            switch (style.NumberFormatIndex()) {
            case 6:
            case 8:
            case 38:
            case 40:
                return 1;
            }
            return 0;
        }
        string format = style.NumberFormat();
        string[] sections = format.Split(';');
        // A format with only one section can never match, because the token must be in the second
        // section.
        if (sections.Length < 2) {
            return 0;
        }
        format = sections[1];
        if (format == null || format == "") {
            return 0;
        }
        if (format[0] != '[') {
            return 0;
        }
        int close = format.IndexOf(']');
        if (close == -1) {
            return 0;
        }
        // Keeps the text between the leading '[' and the first ']', then lowercases it. For
        // example, "0;[Red]-0" looks up "red".
        format = format.Substring(1, close - 1);
        if (!IsRecognizedToken(format.ToLower())) {
            return 0;
        }
        return 1;
    }
    /// <summary>
    /// Returns the sheet's width for the cell's column, rounded by adding 0.5 and truncating. For
    /// example, 10.5 gives 11 and 10.4 gives 10. A null cell gives 8.
    /// </summary>
    internal static double RoundedMeasure(CellRecord3 cell) {
        if (cell == null) {
            return 8;
        }
        return (int)(cell.Sheet().GetColumnWidth(cell.ColumnIndex()) + 0.5);
    }
    /// <summary>
    /// Error cases and any kind not listed share the default branch.
    /// </summary>
    internal static string GetLabelForKind(CellRecord3 cell) {
        if (cell == null) {
            return "";
        }
        switch (cell.Kind()) {
        case ValueKind6.Boolean:
            return "";
        case ValueKind6.String:
            return "";
        case ValueKind6.Error:
        default:
            return "";
        }
    }
    /// <summary>
    /// Only string cells reach the alignment switch. Other kinds return before the style record is
    /// created.
    /// </summary>
    internal static string GetNameForTarget(CellRecord3 cell) {
        if (cell == null) {
            return "";
        }
        if (cell.Kind() != ValueKind6.String) {
            return "";
        }
        switch (cell.CreateRecord().HorizontalAlignment()) {
        case CellAlignment.Left:
        case CellAlignment.Center:
            return "";
        case CellAlignment.Right:
        case CellAlignment.Justify:
        case CellAlignment.CenterAcrossSelection:
        case CellAlignment.Distributed:
            return "";
        case CellAlignment.Fill:
            return "";
        case CellAlignment.JustifyDistributed:
            return "";
        }
        return "";
    }
    /// <summary>
    /// Wraps the call so that a null cell gives null instead of a dereference.
    /// </summary>
    internal static object GetRawValueOrNull(CellRecord3 cell) {
        if (cell == null) {
            return null;
        }
        return cell.ComputedValue();
    }
    /// <summary>
    /// A null cell is treated the same as a flagged one and gives 1.
    /// </summary>
    internal static double IsBlankOrFlagged(CellRecord3 cell) {
        if (cell == null) {
            return 1;
        }
        if (cell.CreateRecord().IsFlagged()) {
            return 1;
        }
        return 0;
    }
    /// <summary>
    /// Strips a number format down to its digit pattern by dropping escapes, padding and repeat
    /// characters, and quoted literals. With firstSectionOnly false, it keeps up to two sections.
    /// For example, "#,##0_);(#,##0)" gives "#,##0;(#,##0)": the "_)" pair is dropped, the first
    /// ';' is kept, and a second ';' would stop the scan.
    /// </summary>
    internal static string EscapeStringLiteral(string format, bool firstSectionOnly) {
        int length = format.Length;
        StringBuilder result = new StringBuilder(length);
        int sectionCount = 0;
        for (int index = 0; index < length; index++) {
            char current = format[index];
            switch (current) {
            case ';':
                if (firstSectionOnly) {
                    return result.ToString();
                }
                sectionCount++;
                if (sectionCount >= 2) {
                    return result.ToString();
                }
                result.Append(current);
                break;
            case '\\':
                // A backslash before a space, '(', ')' or '-' is dropped, and the next loop step
                // appends that character. Any other escaped character is skipped together with its
                // backslash.
                if (index + 1 < length) {
                    char escaped = format[index + 1];
                    if (escaped == ' ' || escaped == '(' || escaped == ')' || escaped == '-') {
                        break;
                    }
                }
                index++;
                break;
            case '_':
            // These characters take the next character as their argument, so both are skipped.
            case '*':
                index++;
                break;
            case '"': {
                int start = index;
                index++;
                while (index < length && format[index] != '"') {
                    index++;
                }
                // Quoted text is dropped, except that a quote holding exactly "$" keeps the '$'.
                // For example, "\"$\"0" becomes "$0".
                if (index < length && index == start + 2 && format[start + 1] == '$') {
                    result.Append('$');
                }
                break;
            }
            case '\'':
                index++;
                while (index < length && format[index] != '\'') {
                    index++;
                }
                break;
            case ',':
                // A comma is kept only when a digit placeholder follows it. "#,##0" keeps its
                // comma, but the trailing comma in "0," is removed.
                if (index + 1 < length) {
                    char following = format[index + 1];
                    if (following == '#' || following == '0') {
                        result.Append(current);
                    }
                }
                break;
            default:
                result.Append(current);
                break;
            }
        }
        return result.ToString();
    }
    /// <summary>
    /// Matches the dollar, pound, euro and fullwidth yen signs.
    /// </summary>
    internal static bool IsCurrencySymbol(char symbol) {
        switch (symbol) {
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
    /// Tests only the first bracket pair found at or after startIndex, lowercasing its contents
    /// before the lookup.
    /// </summary>
    internal static bool HasKnownBracketToken(string format, int startIndex) {
        int open = format.IndexOf('[', startIndex);
        if (open == -1) {
            return false;
        }
        int close = format.IndexOf(']', open);
        if (close == -1) {
            return false;
        }
        string token = format.Substring(open + 1, close - open - 1);
        return IsRecognizedToken(token.ToLower());
    }
    /// <summary>
    /// Maps a collected run of date and time letters to a label through the shared NameMap. A null
    /// name or one missing from the map gives the default result. Indexes are grouped so that
    /// several keys share one label.
    /// </summary>
    internal static string TranslateName(string name) {
        if (name == null) {
            return "";
        }
        if (LookupTables.NameMap == null) {
            LookupTables.NameMap = new Dictionary<string, int>(24) { { "", 0 }, { "", 1 }, { "", 2 }, { "", 3 }, { "", 4 }, { "", 5 }, { "", 6 }, { "", 7 }, { "", 8 }, { "", 9 }, { "", 10 }, { "", 11 }, { "", 12 }, { "", 13 }, { "", 14 }, { "", 15 }, { "", 16 }, { "", 17 }, { "", 18 }, { "", 19 }, { "", 20 }, { "", 21 }, { "", 22 }, { "", 23 } };
        }
        int index;
        if (!LookupTables.NameMap.TryGetValue(name, out index)) {
            return "";
        }
        switch (index) {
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
        }
        return "";
    }
    /// <summary>
    /// Classifies a format by scanning its first section once, lowercased, and setting flags. The
    /// flags are then turned into a code made of a category label followed by a decimal count, plus
    /// suffixes for a bracket token in a later section and for parentheses.
    /// </summary>
    internal static string NormalizeFormulaText(string format) {
        format = format.ToLower();
        int length = format.Length;
        int sectionEnd = format.Length;
        bool hasCurrency = false;
        bool hasPercent = false;
        bool hasThousands = false;
        bool hasExponent = false;
        // The count stays at -1 until a '.' is seen; after that, each '#' or '0' adds one. For
        // example, "#,##0.00" ends with decimals equal to 2.
        int decimals = -1;
        bool hasParenthesis = false;
        bool hasDigits = false;
        bool hasBracketToken = false;
        bool isGeneral = false;
        StringBuilder dateParts = new StringBuilder();
        for (int index = 0; index < length; index++) {
            char current = format[index];
            switch (current) {
            case '"': {
                int start = index;
                index++;
                while (index < length && format[index] != '"') {
                    index++;
                }
                // A quoted run holding exactly one character counts as currency when that
                // character is a currency sign. This applies to single quotes too.
                if (index < length && !hasCurrency && index == start + 2) {
                    hasCurrency = IsCurrencySymbol(format[start + 1]);
                }
                break;
            }
            case '\'': {
                int start = index;
                index++;
                while (index < length && format[index] != '\'') {
                    index++;
                }
                if (index < length && !hasCurrency && index == start + 2) {
                    hasCurrency = IsCurrencySymbol(format[start + 1]);
                }
                break;
            }
            case '#':
            case '0':
                hasDigits = true;
                if (decimals >= 0) {
                    decimals++;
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
            case '_':
                // The character after '*' or '_' is padding, so it is skipped and never counted as
                // a digit or a date letter.
                index++;
                break;
            case ',':
                hasThousands = true;
                break;
            case '.':
                decimals = 0;
                break;
            case '/':
                if (index + 1 < length) {
                    char denominator = format[index + 1];
                    // A slash followed by a denominator placeholder marks a fraction format, and
                    // the method returns at once without building a code.
                    if (denominator == '#' || denominator == '?' || (denominator >= '0' && denominator <= '9')) {
                        return "";
                    }
                }
                break;
            case ';':
                // The scan stops at the first ';'. Later sections are checked only for a known
                // bracket token.
                sectionEnd = index;
                hasBracketToken = HasKnownBracketToken(format, index + 1);
                index = length;
                break;
            case '[':
                // Bracket contents are skipped, so letters inside them are not collected. For
                // example, "[h]:mm" collects only "mm".
                index++;
                while (index < length && format[index] != ']') {
                    index++;
                }
                break;
            case '\\':
                if (index + 1 < length) {
                    char escaped = format[index + 1];
                    if (escaped == '"' || escaped == '\'') {
                        index++;
                    }
                }
                break;
            case 'a':
                // The am/pm markers are copied into the date letters as whole units, so their 'm'
                // and 'p' are not read again.
                if (index + 4 < length && format[index + 1] == 'm' && format[index + 2] == '/' && format[index + 3] == 'p' && format[index + 4] == 'm') {
                    dateParts.Append(format[index]);
                    dateParts.Append(format[index + 1]);
                    dateParts.Append(format[index + 2]);
                    dateParts.Append(format[index + 3]);
                    dateParts.Append(format[index + 4]);
                    index += 4;
                } else if (index + 2 < length && format[index + 1] == '/' && format[index + 2] == 'p') {
                    dateParts.Append(format[index]);
                    dateParts.Append(format[index + 1]);
                    dateParts.Append(format[index + 2]);
                    index += 2;
                }
                break;
            case 'd':
            case 'h':
            case 'm':
            case 's':
            case 'y':
                dateParts.Append(current);
                break;
            case 'e':
                if (index + 1 < length) {
                    char sign = format[index + 1];
                    if (sign == '+' || sign == '-' || (sign >= '0' && sign <= '9')) {
                        hasExponent = true;
                        // Once an exponent is seen, the rest of the string is skipped, including
                        // any ';'. That leaves sectionEnd at the full length and the bracket-token
                        // flag false.
                        index = length - 1;
                    }
                }
                break;
            case 'g':
                // Matches "general" and skips its letters, so the 'e' and 'l' in it are not
                // treated as an exponent or anything else.
                if (index + 6 < length && string.CompareOrdinal(format, index + 1, "eneral", 0, 6) == 0) {
                    isGeneral = true;
                    index += 6;
                }
                break;
            }
        }
        StringBuilder result = new StringBuilder();
        // A single stray date letter is not enough; at least two collected letters select the date
        // path.
        if (dateParts.Length > 1) {
            result.Append(TranslateName(dateParts.ToString()));
        } else {
            // A format that starts with ';' has an empty first section and yields no code.
            if (sectionEnd == 0) {
                return "";
            }
            if (isGeneral && !hasDigits) {
                result.Append("");
            }
            if (hasDigits) {
                // Only one category is chosen, in this order: percent, exponent, currency,
                // thousands, then plain. The decimal count follows, with 0 used when no '.' was
                // seen. For example, "0.0%" gives the percent label followed by 1.
                if (hasPercent) {
                    result.Append("");
                } else if (hasExponent) {
                    result.Append("");
                } else if (hasCurrency) {
                    result.Append("");
                } else if (hasThousands) {
                    result.Append("");
                } else {
                    result.Append("");
                }
                if (decimals > 0) {
                    result.Append(decimals);
                } else {
                    result.Append(0);
                }
            }
        }
        if (hasBracketToken) {
            result.Append("");
        }
        if (hasParenthesis) {
            result.Append("");
        }
        if (result.Length <= 0) {
            return "";
        }
        return result.ToString();
    }
    /// <summary>
    /// A non-empty custom format string takes precedence. Without one, the built-in id is mapped
    /// directly, and ids 12, 13 and any id above 22 fall to the default branch.
    /// </summary>
    internal static string GetTokenText(CellRecord3 cell) {
        if (cell == null) {
            return "";
        }
        CellStyle3 style = cell.CreateRecord();
        // The style is checked for null here, although the other readers of CreateRecord use it
        // without that check.
        if (style == null) {
            return "";
        }
        string format = style.NumberFormat();
        if (format != null && format != "") {
            return NormalizeFormulaText(format);
        }
        switch (style.BuiltInFormatId()) {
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
        }
        return "";
    }
}
