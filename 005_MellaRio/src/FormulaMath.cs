/// <summary>
/// Static helpers that turn spreadsheet cell values and number-format strings into flags,
/// error-text strings and canonical descriptors. ConvertCells maps a grid of values to a grid of
/// booleans through IsBlankKind. The Cell2 helpers read the CellXfData returned by tec(). When its
/// format string from anig() is null or empty they branch on a built-in index; otherwise they scan
/// the string's ';'-separated sections. CanonicalizeFormula scans the first section of a lowercased
/// format into flags, hands any date codes to LookupFunctionName and checks a bracketed name in the
/// following section through HasKnownBracketedName and IsRecognizedName. The two lookup
/// dictionaries are built on first use and kept in static fields of ElementIndexTable, so later
/// calls share them.
/// </summary>
internal class FormulaMath
{
    /// <summary>
    /// Builds a new jagged array of boxed booleans with the same row count as the input. Every row
    /// gets the width of the first row. A cell is true when it holds an ErrorCode for which
    /// IsBlankKind returns true. Null cells, null rows and every other kind of value become false.
    /// </summary>
    internal static object[][] ConvertCells(object[][] cells)
    {
        object[][] result;
        int width;
        int row;
        int column;
        int fill;

        result = new object[cells.Length][];
        // Precondition: cells must have at least one row and cells[0] must be non-null. Each
        // non-null row must hold at least this many entries, and entries past this width are
        // ignored.
        width = cells[0].Length;
        for (row = 0; row < result.Length; ++row)
        {
            result[row] = new object[width];
            // A missing row still gets a full-width row of false, so callers can index every
            // result row without null checks.
            if (cells[row] == null)
            {
                for (fill = 0; fill < width; ++fill)
                {
                    result[row][fill] = false;
                }
                continue;
            }
            for (column = 0; column < width; ++column)
            {
                if (cells[row][column] == null)
                {
                    result[row][column] = false;
                    continue;
                }
                // Only ErrorCode values reach IsBlankKind; any other non-null value, such as a
                // number or a string, falls through to false below.
                if (cells[row][column] is ErrorCode)
                {
                    result[row][column] = IsBlankKind((ErrorCode)cells[row][column]);
                    continue;
                }
                result[row][column] = false;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns false for DivisionByZero and GettingData and true for every other ErrorCode, because
    /// the default label catches all remaining values.
    /// </summary>
    internal static bool IsBlankKind(ErrorCode code)
    {
        switch (code)
        {
            default:
                return true;
            case ErrorCode.DivisionByZero:
            case ErrorCode.GettingData:
                break;
        }
        return false;
    }

    /// <summary>
    /// Returns 1 when the cell's number format marks parentheses and 0 otherwise, including for a
    /// null cell. With no custom format string, the built-in index from anib() decides, and only
    /// the listed indices give 1. With a custom string, only its first section is examined.
    /// </summary>
    internal static double ParseNumericToken(Cell2 cell)
    {
        CellXfData data;
        string format;
        string[] sections;
        int bracketEnd;
        int builtInIndex;

        if (cell == null)
        {
            return 0d;
        }
        data = cell.tec();
        // Null and empty custom formats are treated alike, so both use the built-in index path.
        if (data.anig() == null || data.anig() == "")
        {
            builtInIndex = data.anib();
            switch (builtInIndex)
            {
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
                    return 1d;
                default:
                    return 0d;
            }
        }
        format = data.anig();
        // Splitting on ';' and keeping element 0 limits the test to the first section. A format
        // with no ';' is kept whole.
        sections = format.Split(';');
        format = sections[0];
        // Cuts everything up to the last ']' so bracketed prefixes such as colours or conditions
        // are not searched. Example: "[Red](#,##0)" becomes "(#,##0)", which holds both
        // parentheses and returns 1.
        bracketEnd = format.LastIndexOf(']');
        if (bracketEnd != -1)
        {
            format = format.Substring(bracketEnd + 1);
        }
        // Only the presence of both '(' and ')' is tested, not their order. A section with ")("
        // would also return 1.
        if (format.IndexOf('(') == -1)
        {
            return 0d;
        }
        if (format.IndexOf(')') == -1)
        {
            return 0d;
        }
        return 1d;
    }

    /// <summary>
    /// Returns true when name is one of the ten keys in the cached table and false for null or any
    /// other string. Every key maps to an index from 0 to 9, so any hit leads to true.
    /// </summary>
    internal static bool IsRecognizedName(string name)
    {
        int index;
        System.Collections.Generic.Dictionary<string, int> table;

        if (name == null)
        {
            return false;
        }
        // The table is created on the first call and stored in ElementIndexTable.baih. Later calls
        // reuse that stored instance instead of rebuilding it.
        if (ElementIndexTable.baih == null)
        {
            table = new System.Collections.Generic.Dictionary<string, int>(10);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 0);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 1);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 2);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 3);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 4);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 5);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 6);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 7);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 8);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), 9);
            ElementIndexTable.baih = table;
        }
        // The dictionary uses the default ordinal comparer, so the lookup is case-sensitive. For
        // that reason ParseReferenceValue and HasKnownBracketedName lowercase the name before
        // calling.
        if (!ElementIndexTable.baih.TryGetValue(name, out index))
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
    /// Returns 1 when the second section of the cell's custom format begins with a bracketed name
    /// that IsRecognizedName accepts, and 0 otherwise. A null cell also gives 0. With no custom
    /// format, the built-in index decides instead.
    /// </summary>
    internal static double ParseReferenceValue(Cell2 cell)
    {
        CellXfData data;
        string format;
        string[] sections;
        int bracketEnd;
        int builtInIndex;

        if (cell == null)
        {
            return 0d;
        }
        data = cell.tec();
        if (data.anig() == null || data.anig() == "")
        {
            builtInIndex = data.anib();
            // The four indices accepted here (6, 8, 38 and 40) are a subset of those that give 1
            // in ParseNumericToken.
            switch (builtInIndex)
            {
                case 6:
                case 8:
                case 38:
                case 40:
                    return 1d;
                default:
                    return 0d;
            }
        }
        format = data.anig();
        sections = format.Split(';');
        // A format with no ';' has a single section, so there is no second section to test.
        if (sections.Length < 2)
        {
            return 0d;
        }
        format = sections[1];
        if (format == null || format == "")
        {
            return 0d;
        }
        // The bracket must be the very first character of the section. A section such as " [red]0"
        // with a leading space returns 0.
        if (format[0] != '[')
        {
            return 0d;
        }
        bracketEnd = format.IndexOf(']');
        if (bracketEnd == -1)
        {
            return 0d;
        }
        // Takes the text between the opening '[' and the first ']'. Example: the section "[red]0"
        // yields "red", which is then lowercased and looked up.
        format = format.Substring(1, bracketEnd - 1);
        if (!IsRecognizedName(format.ToLower()))
        {
            return 0d;
        }
        return 1d;
    }

    /// <summary>
    /// Returns 8 for a null cell. Otherwise it takes the value from cell.tdb().afcc(cell.tdh()) and
    /// rounds it to a whole number.
    /// </summary>
    internal static double RoundedMeasure(Cell2 cell)
    {
        double measure;

        if (cell == null)
        {
            return 8d;
        }
        measure = cell.tdb().afcc(cell.tdh());
        // Adding 0.5 and casting to int truncates toward zero, so 7.4 gives 7 and 7.5 gives 8. For
        // negatives, -2.7 becomes -2.2 and then -2.
        return (int)(measure + 0.5);
    }

    /// <summary>
    /// Maps the cell's ValueKind6 to an error text: Boolean gives "#N/A" and Text gives "#ERR!".
    /// Any other kind, and a null cell, give the empty string.
    /// </summary>
    internal static string DescribeKind(Cell2 cell)
    {
        ValueKind6 kind;

        if (cell == null)
        {
            return "";
        }
        kind = cell.tdn();
        switch (kind)
        {
            case ValueKind6.Boolean:
                return "#N/A";
            case ValueKind6.Text:
                return "#ERR!";
            default:
                return "";
        }
    }

    /// <summary>
    /// Returns an error text chosen by horizontal alignment, but only for cells whose ValueKind6 is
    /// Text. Other kinds and null cells give the empty string.
    /// </summary>
    internal static string DescribeFormat(Cell2 cell)
    {
        ValueKind6 kind;
        AlignmentKind alignment;

        if (cell == null)
        {
            return "";
        }
        kind = cell.tdn();
        if (kind != ValueKind6.Text)
        {
            return "";
        }
        // Left and Center give "#DIV/0!", JustifyDistributed gives "#VALUE!", and the five other
        // listed alignments give "#NUM!". Any unlisted alignment gives "".
        alignment = cell.tec().anhz();
        switch (alignment)
        {
            case AlignmentKind.Left:
            case AlignmentKind.Center:
                return "#DIV/0!";
            case AlignmentKind.Right:
            case AlignmentKind.Fill:
            case AlignmentKind.Justify:
            case AlignmentKind.CenterAcrossSelection:
            case AlignmentKind.Distributed:
                return "#NUM!";
            case AlignmentKind.JustifyDistributed:
                return "#VALUE!";
            default:
                return "";
        }
    }

    /// <summary>
    /// Returns tdd() from the cell, or null when the cell itself is null.
    /// </summary>
    internal static object GetDataOrNull(Cell2 cell)
    {
        if (cell != null)
        {
            return cell.tdd();
        }
        return null;
    }

    /// <summary>
    /// Returns 1 when the cell is null or when its CellXfData reports true from anid(), and 0
    /// otherwise.
    /// </summary>
    internal static double EvaluateFlag(Cell2 cell)
    {
        if (cell == null)
        {
            return 1d;
        }
        if (cell.tec().anid())
        {
            return 1d;
        }
        return 0d;
    }

    /// <summary>
    /// Copies a number format without its literal text, padding and escapes, keeping the digit
    /// layout. With firstSectionOnly set it stops at the first ';'. Otherwise it keeps at most two
    /// sections. Example: "#,##0.00_);[Red](#,##0.00)" gives "#,##0.00;[Red](#,##0.00)" when false
    /// and "#,##0.00" when true. Bracketed text is copied unchanged through the default branch.
    /// </summary>
    internal static string NormalizeFormula(string format, bool firstSectionOnly)
    {
        int length;
        System.Text.StringBuilder builder;
        int sectionCount;
        int index;
        int quoteStart;
        char current;
        char next;

        length = format.Length;
        builder = new System.Text.StringBuilder(length);
        sectionCount = 0;
        for (index = 0; index < length; ++index)
        {
            current = format[index];
            // The inner loop leaves index on the closing quote, or on length when the quote is
            // never closed. The outer ++ then moves past it, so the quoted text is dropped.
            if (current == '"')
            {
                quoteStart = index;
                for (index++; index < length && format[index] != '"'; index++)
                {
                }
                // The only quoted literal kept is exactly one '$' between the quotes. Example:
                // "\"$\"#,##0" becomes "$#,##0". An unclosed quote appends nothing.
                if (index < length && index == quoteStart + 2 && format[quoteStart + 1] == '$')
                {
                    builder.Append('$');
                }
                continue;
            }
            // Single-quoted text is dropped entirely, with no '$' exception.
            if (current == '\'')
            {
                for (index++; index < length && format[index] != '\''; index++)
                {
                }
                continue;
            }
            switch (current)
            {
                // Skips the marker and the character after it, because that character is a fill or
                // spacing character rather than part of the layout.
                case '*':
                case '_':
                    index++;
                    break;
                // A comma is kept only when a '#' or '0' follows, as in "#,##0". A trailing comma
                // such as in "0," is dropped.
                case ',':
                    if (index + 1 < format.Length)
                    {
                        next = format[index + 1];
                        if (next == '#' || next == '0')
                        {
                            builder.Append(format[index]);
                        }
                    }
                    break;
                // With firstSectionOnly the output ends before the first ';'. Otherwise the first
                // ';' is copied and the second one ends the scan, so at most two sections are
                // returned.
                case ';':
                    if (firstSectionOnly)
                    {
                        return builder.ToString();
                    }
                    sectionCount++;
                    if (sectionCount >= 2)
                    {
                        return builder.ToString();
                    }
                    builder.Append(format[index]);
                    break;
                // A backslash at the very end of the string is dropped. The extra index++ only
                // ends the loop.
                case '\\':
                    if (index + 1 >= format.Length)
                    {
                        index++;
                        break;
                    }
                    next = format[index + 1];
                    // Before a space, '(', ')' or '-', only the backslash is dropped, and the next
                    // character is handled normally on the next pass. Any other escaped character
                    // is dropped along with its backslash.
                    if (next == ' ' || next == '(' || next == ')' || next == '-')
                    {
                        break;
                    }
                    index++;
                    break;
                default:
                    builder.Append(format[index]);
                    break;
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Recognises the dollar sign, pound sign, euro sign and fullwidth yen sign, and no other
    /// characters.
    /// </summary>
    internal static bool IsCurrencySymbol(char symbol)
    {
        switch (symbol)
        {
            case '$':
            case '\u00A3':
            case '\u20AC':
            case '\uFFE5':
                return true;
        }
        return false;
    }

    /// <summary>
    /// Finds the first '[' at or after startIndex and the first ']' after it. It then tests the
    /// lowercased text between them with IsRecognizedName. Example: for "0;[red]0" with startIndex
    /// 2 the name is "red". Unlike ParseReferenceValue, the '[' need not come first and may lie in
    /// a later section.
    /// </summary>
    internal static bool HasKnownBracketedName(string format, int startIndex)
    {
        int open;
        int close;
        string name;

        open = format.IndexOf('[', startIndex);
        if (open == -1)
        {
            return false;
        }
        // Returns false when either bracket is missing, so an unclosed '[' never reaches the
        // lookup.
        close = format.IndexOf(']', open);
        if (close == -1)
        {
            return false;
        }
        name = format.Substring(open + 1, close - open - 1);
        return IsRecognizedName(name.ToLower());
    }

    /// <summary>
    /// Maps the date and time letters collected by CanonicalizeFormula to a result taken from a
    /// 24-entry table. A null input and a key that is not in the table each return the fallback
    /// value.
    /// </summary>
    internal static string LookupFunctionName(string codes)
    {
        int index;
        System.Collections.Generic.Dictionary<string, int> table;

        if (codes == null)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
        }
        // As in IsRecognizedName, the table is built on the first call and cached in
        // ElementIndexTable.baii. Keys must match exactly, including case.
        if (ElementIndexTable.baii == null)
        {
            table = new System.Collections.Generic.Dictionary<string, int>(24);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 0);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 1);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 2);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 3);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 4);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 5);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 6);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 7);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 8);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 9);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 10);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 11);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 12);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 13);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 14);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 15);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 16);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 17);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 18);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 19);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 20);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 21);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 22);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), 23);
            ElementIndexTable.baii = table;
        }
        if (!ElementIndexTable.baii.TryGetValue(codes, out index))
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
        }
        // The table index selects the branch whose value is returned. Several indices share a
        // branch, such as 0 to 5 and 6 to 11.
        switch (index)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            case 12:
            case 13:
            case 14:
            case 15:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            case 16:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            case 17:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            case 18:
            case 19:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            case 20:
            case 21:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            case 22:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            case 23:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            default:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
        }
    }

    /// <summary>
    /// Lowercases the format and scans its first section, up to the first ';', to set flags for
    /// currency, percent, thousands, exponent, decimal count, parentheses, digits and "general". It
    /// also collects date letters. A fraction pattern returns at once. The result is built from
    /// these flags in a fixed order, and an empty result is replaced by a fallback.
    /// </summary>
    internal static string CanonicalizeFormula(string format)
    {
        int length;
        int sectionEnd;
        bool isCurrency;
        bool isPercent;
        bool hasThousands;
        bool isScientific;
        int decimals;
        bool hasParentheses;
        bool hasDigits;
        bool hasConditionalSection;
        bool isGeneral;
        System.Text.StringBuilder dateCodes;
        System.Text.StringBuilder result;
        int index;
        int quoteStart;
        char current;
        char next;

        // Lowercasing lets the single case labels below catch both cases. Example: "D" and
        // "GENERAL" match 'd' and 'g'.
        format = format.ToLower();
        length = format.Length;
        sectionEnd = format.Length;
        isCurrency = false;
        isPercent = false;
        hasThousands = false;
        isScientific = false;
        // -1 means no '.' has been seen yet. The '.' sets it to 0, and each later '#' or '0' adds
        // one, so "#,##0.00" ends with 2. A second '.' resets the count to 0.
        decimals = -1;
        hasParentheses = false;
        hasDigits = false;
        hasConditionalSection = false;
        isGeneral = false;
        dateCodes = new System.Text.StringBuilder();
        for (index = 0; index < length; ++index)
        {
            current = format[index];
            switch (current)
            {
                // Quoted text is skipped. If exactly one character is quoted and it is a currency
                // symbol, the format counts as currency, as with "\"$\"0.00".
                case '"':
                    quoteStart = index;
                    for (index++; index < length && format[index] != '"'; index++)
                    {
                    }
                    if (index < length && !isCurrency && index == quoteStart + 2)
                    {
                        isCurrency = IsCurrencySymbol(format[quoteStart + 1]);
                    }
                    break;
                case '\'':
                    quoteStart = index;
                    for (index++; index < length && format[index] != '\''; index++)
                    {
                    }
                    if (index < length && !isCurrency && index == quoteStart + 2)
                    {
                        isCurrency = IsCurrencySymbol(format[quoteStart + 1]);
                    }
                    break;
                // Digit placeholders before the '.' only set hasDigits. Those after it are counted
                // as decimals.
                case '#':
                case '0':
                    hasDigits = true;
                    if (decimals >= 0)
                    {
                        decimals++;
                    }
                    break;
                case '$':
                case '\u00A3':
                case '\u20AC':
                case '\uFFE5':
                    isCurrency = true;
                    break;
                case '%':
                    isPercent = true;
                    break;
                case '(':
                    hasParentheses = true;
                    break;
                case '*':
                case '_':
                    index++;
                    break;
                case ',':
                    hasThousands = true;
                    break;
                case '.':
                    decimals = 0;
                    break;
                // A '/' followed by '#', '?' or a digit marks a fraction such as "# ?/?", and the
                // method returns at once without checking any other flags.
                case '/':
                    if (index + 1 < format.Length)
                    {
                        next = format[index + 1];
                        if (next == '#' || next == '?' || (next >= '0' && next <= '9'))
                        {
                            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
                        }
                    }
                    break;
                // Stops at the first ';' by moving index to the end. It also checks whether the
                // next section starts a known bracketed name. sectionEnd stays at 0 when the
                // format begins with ';'.
                case ';':
                    sectionEnd = index;
                    hasConditionalSection = HasKnownBracketedName(format, index + 1);
                    index = format.Length;
                    break;
                // Bracketed text such as a colour or condition is skipped, so its letters are not
                // counted as date codes and its symbols are not counted as flags.
                case '[':
                    for (index++; index < length && format[index] != ']'; index++)
                    {
                    }
                    break;
                // An escaped quote is skipped, so it does not open a literal. Any other escaped
                // character is scanned normally on the next pass, so "\\(" still sets
                // hasParentheses.
                case '\\':
                    if (index + 1 < format.Length)
                    {
                        next = format[index + 1];
                        if (next == '"' || next == '\'')
                        {
                            index++;
                        }
                    }
                    break;
                // "am/pm" and "a/p" are added to the date codes whole. Any other 'a' is ignored.
                case 'a':
                    if (index + 4 < format.Length && format[index + 1] == 'm' && format[index + 2] == '/' && format[index + 3] == 'p' && format[index + 4] == 'm')
                    {
                        dateCodes.Append(format[index]);
                        dateCodes.Append(format[index + 1]);
                        dateCodes.Append(format[index + 2]);
                        dateCodes.Append(format[index + 3]);
                        dateCodes.Append(format[index + 4]);
                        index += 4;
                    }
                    else if (index + 2 < format.Length && format[index + 1] == '/' && format[index + 2] == 'p')
                    {
                        dateCodes.Append(format[index]);
                        dateCodes.Append(format[index + 1]);
                        dateCodes.Append(format[index + 2]);
                        index += 2;
                    }
                    break;
                // Each date or time letter is added as it appears. Example: "dd/mm/yyyy" yields
                // "ddmmyyyy".
                case 'd':
                case 'h':
                case 'm':
                case 's':
                case 'y':
                    dateCodes.Append(format[index]);
                    break;
                // An 'e' followed by '+', '-' or a digit marks an exponent. Setting index to
                // length - 1 makes the loop's ++ end the scan, so nothing after the exponent is
                // examined.
                case 'e':
                    if (index + 1 < format.Length)
                    {
                        next = format[index + 1];
                        if (next == '+' || next == '-' || (next >= '0' && next <= '9'))
                        {
                            isScientific = true;
                            index = format.Length - 1;
                        }
                    }
                    break;
                // The check needs all seven letters of "general" to fit. The jump skips them, so
                // their 'e' and 'r' are never scanned on their own.
                case 'g':
                    if (index + 6 < format.Length && format[index + 1] == 'e' && format[index + 2] == 'n' && format[index + 3] == 'e' && format[index + 4] == 'r' && format[index + 5] == 'a' && format[index + 6] == 'l')
                    {
                        isGeneral = true;
                        index += 6;
                    }
                    break;
            }
        }
        result = new System.Text.StringBuilder();
        // Two or more date letters send the result to LookupFunctionName. A single letter, such as
        // a lone 's', is ignored and the numeric path runs instead.
        if (dateCodes.Length > 1)
        {
            result.Append(LookupFunctionName(dateCodes.ToString()));
        }
        else
        {
            // A format that starts with ';' has an empty first section and returns a fixed value.
            if (sectionEnd == 0)
            {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            }
            if (isGeneral && !hasDigits)
            {
                result.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
            }
            if (hasDigits)
            {
                // When several flags are set, the first match wins, in this order: percent,
                // exponent, currency, thousands, then plain. Example: "$#,##0%" takes the percent
                // branch.
                if (isPercent)
                {
                    result.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
                }
                else if (isScientific)
                {
                    result.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
                }
                else if (isCurrency)
                {
                    result.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
                }
                else if (hasThousands)
                {
                    result.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
                }
                else
                {
                    result.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
                }
                // The decimal count follows the branch value. Both -1 (no '.') and 0 (a '.' with
                // no places after it) are written as 0. Example: "0.00%" appends the percent value
                // and then "2".
                if (decimals <= 0)
                {
                    result.Append(0);
                }
                else
                {
                    result.Append(decimals);
                }
            }
        }
        // These two suffixes are added on both the date path and the numeric path. When the
        // conditional and parentheses flags are both set, the conditional suffix comes first.
        if (hasConditionalSection)
        {
            result.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        }
        if (hasParentheses)
        {
            result.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        }
        // An empty result, for example from a format made only of literal text, returns the
        // fallback value.
        if (result.Length <= 0)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
        }
        return result.ToString();
    }

    /// <summary>
    /// Describes a cell's number format. A null cell and a null CellXfData each return a fixed
    /// value. A non-empty custom format is passed to CanonicalizeFormula, and otherwise the
    /// built-in index from anic() selects the branch.
    /// </summary>
    internal static string DescribeRecord(Cell2 cell)
    {
        CellXfData data;
        string format;
        int builtInIndex;

        if (cell == null)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
        }
        data = cell.tec();
        if (data == null)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
        }
        format = data.anig();
        if (format != null && format != "")
        {
            return CanonicalizeFormula(format);
        }
        // This path reads anic(), while ParseNumericToken and ParseReferenceValue read anib() for
        // their built-in index.
        builtInIndex = data.anic();
        switch (builtInIndex)
        {
            case 0:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            case 1:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            case 2:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            case 3:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            case 4:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            case 5:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            case 6:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            case 7:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            case 8:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            case 9:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            case 10:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            case 11:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            case 14:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            case 15:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            case 16:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            case 17:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            case 18:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            case 19:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            case 20:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            case 21:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            case 22:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            // Indices 12 and 13 have no case of their own, so they reach this default together
            // with every index above 22 and any negative value.
            default:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
        }
    }
}
