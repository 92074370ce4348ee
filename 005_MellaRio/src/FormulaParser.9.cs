/*
 * Splits a number-format string into at most four semicolon-separated sections and builds one
 * format object for each section, then groups several sections into a FormulaGroup with comparison
 * conditions. ParseFormula scans the characters one at a time and copies the processed section
 * text into a StringBuilder. While it scans, it updates the instance fields (lastValuedType,
 * isDateTime, valuedIndex, moreText, isNumeric, cond_value, tail_value). CreateFormat reads those
 * same fields to choose the formatter class for a section, so Clear has to run between sections.
 * Each section format, and the combined group, is looked up in the settings' format cache and can
 * also be added to it. Sections without a bracketed comparison get default sign-based conditions,
 * chosen by how many sections there are.
 */
using System;
using System.Drawing;
using System.Text;

/// <summary>
/// Parser for the numerical formats.
/// </summary>
internal partial class FormulaParser
{
    /// <summary>
    /// Format settings used for parsing.
    /// </summary>
    FormatSettings work_book;
    /// <summary>
    /// Read once from the settings in the constructor. CodePageChecker.IsMatch and
    /// FormatCatalog.GetEraFormat use it to decide how the letters G, J and T are translated.
    /// </summary>
    short excel_version;
    /// <summary>
    /// Format built from the section text that comes before a "General" token. CreateFormat passes
    /// it to NumberSectionFormatter as the leading part.
    /// </summary>
    private FormatBase cond_value;
    /// <summary>
    /// Format built from the section text that follows "General". It is produced by a recursive
    /// CreateFormat call once isNumeric has been cleared.
    /// </summary>
    private FormatBase tail_value;
    /// <summary>
    /// Set when the keyword "General" appears in the current section. While set, CreateFormat
    /// builds a NumberSectionFormatter instead of going through the type switch.
    /// </summary>
    private bool isNumeric;
    /// <summary>
    /// Set in fraction sections when a placeholder, '?' or literal digit follows the slash.
    /// CreateFormat then chooses FunctionToken for the section.
    /// </summary>
    private bool moreText;
    /// <summary>
    /// Classification of the current section. It starts as General, and most tokens only change it
    /// while it is still General, so the first classifying token usually decides it.
    /// </summary>
    private CellValueType2 lastValuedType = CellValueType2.General;
    /// <summary>
    /// Starts true for each section and is cleared by many tokens ('%', '*', '_', a second '.',
    /// am/pm markers, mixed placeholder runs). CreateFormat uses it to pick between two formatter
    /// classes for each section type.
    /// </summary>
    private bool isDateTime = true;
    /// <summary>
    /// Index in the result builder of the first '.' in the section, or -1 if there is none. A
    /// second '.' clears isDateTime instead of moving this index.
    /// </summary>
    private int valuedIndex = -1;

    /// <summary>
    /// Initializes new instance of FormulaParser with the
    /// specified format settings.
    /// </summary>
    /// <param name="workbook">Format settings to get formats for.</param>
    internal FormulaParser(FormatSettings workbook)
    {
        // The settings object also supplies the format cache and the shared general format that
        // ParseFormula and CreateFormat use later.
        work_book = workbook;
        excel_version = workbook.GetVersion();
    }

    #region Members

    /// <summary>
    /// Clears all cached values.
    /// </summary>
    private void Clear()
    {
        // Restores exactly the field initializer values. ParseFormula calls this after each ';' so
        // that every section is classified on its own.
        lastValuedType = CellValueType2.General;
        isDateTime = true;
        isNumeric = false;
        moreText = false;
        valuedIndex = -1;
        cond_value = null;
        tail_value = null;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Parses the numerical item and returns the parsed format.
    /// </summary>
    /// <param name="text">Numerical format to parse.</param>
    /// <param name="saveCache">Determine whether found items 
    /// will be saved or not.</param>
    /// <returns>Parsed Numerical format.</returns>
    internal FormulaNode ParseFormula(string text, Boolean saveCache)
    {
        // msg is used only as the second argument of the RecordTableEnumerator.b calls below.
        int msg = 18;
        char[] textValue = text.ToCharArray();
        FormulaNode format = null;
        // Sections and conditions are parallel arrays indexed by section number. A null condition
        // means that section had no bracketed comparison.
        FormulaNode[] sections = new FormulaNode[4];
        OperandInfo[] conditions = new OperandInfo[4];
        int count = 0;
        // The context gathers per-section bracket data through ParseBracket. Its key (GetKey) is
        // used for the per-section cache lookups.
        FormatContext context = CreateContext();
        // Holds the processed section text. This can differ from the raw text: letters may be
        // translated, "General" and some brackets are dropped, and the ';' separators are never
        // copied.
        StringBuilder result = new StringBuilder(textValue.Length);
        // Index in textValue where the current section starts. The raw substring from here to the
        // ';' becomes the context's format text.
        int start = 0;
        int i = 0;

        while (i < textValue.Length)
        {
            char ch = textValue[i];
            switch (ch)
            {
                // A quoted string or backslash escape is copied by CopyLiteral, which returns the
                // index after the literal. Characters inside a literal therefore never reach the
                // classification cases.
                case '"':
                case '\\':
                    i = FormatBase.CopyLiteral(textValue, i, textValue.Length, result);
                    break;

                case '#':
                case '0':
                    {
                        // What a placeholder does depends on what the section has seen so far. If
                        // a number was already seen, isDateTime is cleared. After a fraction
                        // slash, moreText is set. Only the first placeholder in a General section
                        // starts the run scan below.
                        CellValueType2 valueType = lastValuedType;
                        if (valueType == CellValueType2.Number)
                        {
                            isDateTime = false;
                        }
                        else if (valueType == CellValueType2.Fraction)
                        {
                            moreText = true;
                        }
                        else if (valueType == CellValueType2.General)
                        {
                            lastValuedType = CellValueType2.Number;
                            if (isDateTime)
                            {
                                // atStart records whether the run begins the whole text.
                                // noIntegerZero and noDecimalZero stay true until a '0' appears
                                // before or after the decimal point. digitSeen tracks whether a
                                // digit has already been counted in the current part.
                                bool atStart = i == 0;
                                bool noIntegerZero = true;
                                bool noDecimalZero = true;
                                bool digitSeen = false;
                                // The first character is classified before the loop, so a leading
                                // '0' counts toward the integer part, or toward the decimal part
                                // when a '.' was already recorded.
                                if (textValue[i] == '0')
                                {
                                    if (valuedIndex <= -1)
                                    {
                                        noIntegerZero = false;
                                        digitSeen = true;
                                    }
                                    else
                                    {
                                        noDecimalZero = false;
                                    }
                                }
                                else if (valuedIndex > -1)
                                {
                                    digitSeen = true;
                                }
                                result.Append(textValue[i]);
                                i++;

                                // Consumes the whole run of '#', ',', '.' and '0'. The first other
                                // character ends the loop and is handled by the outer switch on
                                // the next iteration.
                                while (i < textValue.Length)
                                {
                                    char next = textValue[i];
                                    if (next == '#')
                                    {
                                        // A '#' after a counted digit in the integer part clears
                                        // the flag. For example, "0#" clears it, while "#0" does
                                        // not.
                                        if (valuedIndex <= -1)
                                        {
                                            if (digitSeen)
                                            {
                                                isDateTime = false;
                                            }
                                        }
                                        else
                                        {
                                            digitSeen = true;
                                        }
                                    }
                                    else if (next == ',')
                                    {
                                    }
                                    else if (next == '.')
                                    {
                                        // The first '.' is recorded at the current result length,
                                        // which is the index the dot will occupy after the append.
                                        // digitSeen restarts for the decimal part. A second '.'
                                        // clears the flag.
                                        if (valuedIndex <= -1)
                                        {
                                            valuedIndex = result.Length;
                                            digitSeen = false;
                                        }
                                        else
                                        {
                                            isDateTime = false;
                                        }
                                    }
                                    else if (next == '0')
                                    {
                                        // A '0' in the decimal part after a counted digit clears
                                        // the flag. For example, "0.#0" clears it because the '#'
                                        // marked a digit before the '0'.
                                        if (valuedIndex <= -1)
                                        {
                                            digitSeen = true;
                                            noIntegerZero = false;
                                        }
                                        else
                                        {
                                            noDecimalZero = false;
                                            if (digitSeen)
                                            {
                                                isDateTime = false;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        break;
                                    }
                                    result.Append(textValue[i]);
                                    i++;
                                }

                                // If the run had no integer zero, or had a decimal point but no
                                // decimal zero, the flag survives only when the run is the entire
                                // text. For example, "#" alone keeps it, "#%" clears it, and
                                // "#,##0" keeps it because it has an integer zero.
                                if (isDateTime && (noIntegerZero || (valuedIndex > -1 && noDecimalZero)))
                                {
                                    if (!atStart || i < textValue.Length)
                                    {
                                        isDateTime = false;
                                    }
                                }
                                // The run has already been appended and i points past it, so this
                                // break skips the single-character append below.
                                break;
                            }
                        }
                        result.Append(textValue[i]);
                        i++;
                        break;
                    }

                case '%':
                    isDateTime = false;
                    result.Append(textValue[i]);
                    i++;
                    break;

                // A fill or spacing marker takes the following character along unexamined. For
                // example, "_)" copies both characters, so the ')' is never classified.
                case '*':
                case '_':
                    isDateTime = false;
                    result.Append(textValue[i]);
                    i++;
                    if (i < textValue.Length)
                    {
                        result.Append(textValue[i]);
                        i++;
                    }
                    break;

                // A '.' outside a placeholder run is recorded the same way: the first one sets
                // valuedIndex and any later one clears the flag.
                case '.':
                    if (valuedIndex <= -1)
                    {
                        valuedIndex = result.Length;
                    }
                    else
                    {
                        isDateTime = false;
                    }
                    result.Append(textValue[i]);
                    i++;
                    break;

                case '/':
                    // A slash after number placeholders turns the section into a fraction.
                    // Otherwise it is compared with the first two characters of the AM and PM
                    // designators on either side. The i > 1 and i + 2 bounds keep those four reads
                    // in range.
                    if (lastValuedType == CellValueType2.Number)
                    {
                        lastValuedType = CellValueType2.Fraction;
                    }
                    else if (i > 1 && i + 2 < textValue.Length
                        && textValue[i - 2] == FormulaSymbols.AmDesignator[0]
                        && textValue[i - 1] == FormulaSymbols.AmDesignator[1]
                        && textValue[i + 1] == FormulaSymbols.PmDesignator[0]
                        && textValue[i + 2] == FormulaSymbols.PmDesignator[1])
                    {
                        lastValuedType = CellValueType2.DateTime;
                        isDateTime = false;
                    }
                    result.Append(textValue[i]);
                    i++;
                    break;

                case ';':
                    // The raw section text goes into the context, which forms the cache key. The
                    // processed result text is what CreateFormat receives on a cache miss.
                    context.SetFormat(new string(textValue, start, i - start));
                    format = null;
                    if (work_book.GetFormatCache() != null)
                    {
                        object cached = work_book.GetFormatCache()[(object)context.GetKey()];
                        if (cached != null)
                        {
                            format = (FormulaNode)cached;
                        }
                    }
                    if (format == null)
                    {
                        format = CreateFormat(result.ToString(), context);
                        if (saveCache)
                        {
                            work_book.GetFormatCache().Add((object)context.GetKey(), (object)format);
                        }
                    }
                    // Builder, context and scan fields are all reset so that the next section
                    // starts from the initial state.
                    result.Length = 0;
                    context = CreateContext();
                    Clear();
                    sections[count] = format;
                    count++;
                    // After the fourth section, i jumps to the end and anything after the fourth
                    // ';' is ignored. For example, in "0;0;0;@;x" the "x" is dropped, and the
                    // trailing-section block below is skipped.
                    if (count < sections.Length)
                    {
                        i++;
                        start = i;
                    }
                    else
                    {
                        i = textValue.Length;
                    }
                    break;

                case '?':
                    // After a fraction slash, '?' marks more content to follow. As the first
                    // placeholder of a General section, it makes the section a number and clears
                    // the flag.
                    if (lastValuedType == CellValueType2.Fraction)
                    {
                        moreText = true;
                    }
                    else if (lastValuedType == CellValueType2.General)
                    {
                        lastValuedType = CellValueType2.Number;
                        isDateTime = false;
                    }
                    result.Append(textValue[i]);
                    i++;
                    break;

                case '@':
                    // '@' overrides any earlier classification, so the section becomes Text even
                    // if placeholders came first.
                    lastValuedType = CellValueType2.Text;
                    result.Append(textValue[i]);
                    i++;
                    break;

                case 'A':
                case 'a':
                    {
                        result.Append(textValue[i]);
                        i++;
                        if (i >= textValue.Length)
                        {
                            result.Append(textValue[i - 1]);
                            break;
                        }
                        char next = textValue[i];
                        // Matches an A/M, "/", P/M sequence in either case and copies the four
                        // characters after the 'A'. For example, "AM/PM" is copied in full and
                        // marks the section DateTime. An 'A' followed by 'M' without the "/PM"
                        // leaves the 'M' for the month case.
                        if (next == 'M' || next == 'm')
                        {
                            if (textValue[i + 1] == '/' && i + 3 < textValue.Length
                                && (textValue[i + 2] == 'p' || textValue[i + 2] == 'P')
                                && (textValue[i + 3] == 'm' || textValue[i + 3] == 'M'))
                            {
                                lastValuedType = CellValueType2.DateTime;
                                isDateTime = false;
                                result.Append(textValue, i, 4);
                                i += 4;
                            }
                        }
                        else if (next == '/')
                        {
                            result.Append('/');
                            i++;
                            if (i < textValue.Length && (textValue[i] == 'p' || textValue[i] == 'P'))
                            {
                                lastValuedType = CellValueType2.DateTime;
                                isDateTime = false;
                                result.Append(textValue[i]);
                                i++;
                            }
                        }
                        else if (next == 'A' || next == 'a')
                        {
                            result.Append(textValue[i]);
                            i++;
                            int repeat = 0;
                            while (i < textValue.Length && (textValue[i] == 'A' || textValue[i] == 'a'))
                            {
                                repeat++;
                                i++;
                            }
                            if (repeat > 0)
                            {
                                lastValuedType = CellValueType2.DateTime;
                                isDateTime = false;
                                if (repeat <= 1)
                                {
                                    result.Append('a');
                                }
                                else
                                {
                                    result.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", msg));
                                }
                            }
                        }
                        break;
                    }

                case 'D':
                case 'H':
                case 'Y':
                case 'd':
                case 'h':
                case 'y':
                    // Day, hour and year letters only classify a General section. A section
                    // already marked Number, Fraction or Text keeps its type.
                    if (lastValuedType == CellValueType2.General)
                    {
                        lastValuedType = CellValueType2.DateTime;
                    }
                    result.Append(textValue[i]);
                    i++;
                    break;

                case 'E':
                case 'e':
                    // 'E' after number placeholders makes the section scientific. After a recorded
                    // '.', it is copied unchanged. Otherwise the section becomes DateTime, the
                    // whole run of E letters is consumed, and the run is replaced by the
                    // RecordTableEnumerator.b result.
                    if (lastValuedType == CellValueType2.Number)
                    {
                        lastValuedType = CellValueType2.Scientific;
                        result.Append(textValue[i]);
                        i++;
                    }
                    else if (valuedIndex >= 0)
                    {
                        result.Append(textValue[i]);
                        i++;
                    }
                    else
                    {
                        lastValuedType = CellValueType2.DateTime;
                        result.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", msg));
                        i++;
                        while (i < textValue.Length && (textValue[i] == 'E' || textValue[i] == 'e'))
                        {
                            i++;
                        }
                    }
                    break;

                case 'G':
                case 'g':
                    // Matches "General" in any letter case. The bound i + 6 keeps the final 'l' in
                    // range. The keyword itself is never appended to result.
                    if (i + 6 < textValue.Length
                        && (textValue[i + 1] == 'e' || textValue[i + 1] == 'E')
                        && (textValue[i + 2] == 'n' || textValue[i + 2] == 'N')
                        && (textValue[i + 3] == 'e' || textValue[i + 3] == 'E')
                        && (textValue[i + 4] == 'r' || textValue[i + 4] == 'R')
                        && (textValue[i + 5] == 'a' || textValue[i + 5] == 'A')
                        && (textValue[i + 6] == 'l' || textValue[i + 6] == 'L'))
                    {
                        // Only the first "General" in a section takes effect. Text gathered before
                        // it becomes cond_value, and the builder is emptied so that later text
                        // becomes the tail part.
                        if (!isNumeric)
                        {
                            if (result.Length > 0)
                            {
                                cond_value = CreateFormat(result.ToString(), context);
                                result.Length = 0;
                            }
                            lastValuedType = CellValueType2.General;
                            isNumeric = true;
                        }
                        i += 7;
                    }
                    else if (!CodePageChecker.IsMatch((short)16, excel_version))
                    {
                        // The length of the g run selects the era format. For example, "ggg"
                        // passes 3 to FormatCatalog.GetEraFormat. In the else branch, only one
                        // letter is consumed and it becomes 'd'.
                        int eraStart = i;
                        i++;
                        while (i < textValue.Length && (textValue[i] == 'g' || textValue[i] == 'G'))
                        {
                            i++;
                        }
                        lastValuedType = CellValueType2.DateTime;
                        result.Append(FormatCatalog.GetEraFormat(i - eraStart, excel_version));
                    }
                    else
                    {
                        lastValuedType = CellValueType2.DateTime;
                        result.Append('d');
                        i++;
                    }
                    break;

                case 'J':
                    // Only uppercase 'J' and 'T' are checked. They are translated to 'y' and 'd'
                    // when CodePageChecker.IsMatch(7, excel_version) holds, and are copied as
                    // plain characters otherwise.
                    if (CodePageChecker.IsMatch((short)7, excel_version))
                    {
                        lastValuedType = CellValueType2.DateTime;
                        result.Append('y');
                        i++;
                    }
                    else
                    {
                        result.Append(textValue[i]);
                        i++;
                    }
                    break;

                case 'T':
                    if (CodePageChecker.IsMatch((short)7, excel_version))
                    {
                        lastValuedType = CellValueType2.DateTime;
                        result.Append('d');
                        i++;
                    }
                    else
                    {
                        result.Append(textValue[i]);
                        i++;
                    }
                    break;

                case 'M':
                case 'm':
                    if (lastValuedType == CellValueType2.General)
                    {
                        lastValuedType = CellValueType2.DateTime;
                    }
                    result.Append(textValue[i]);
                    i++;
                    // The run of month letters is consumed here only while the flag is set. A run
                    // of exactly five, "mmmmm", clears the flag. When the flag is already clear,
                    // each letter is handled by a separate iteration.
                    if (isDateTime)
                    {
                        int monthCount = 1;
                        while (i < textValue.Length && (textValue[i] == 'M' || textValue[i] == 'm'))
                        {
                            result.Append(textValue[i]);
                            i++;
                            monthCount++;
                        }
                        if (monthCount == 5)
                        {
                            isDateTime = false;
                        }
                    }
                    break;

                case 'S':
                case 's':
                    if (lastValuedType == CellValueType2.General)
                    {
                        lastValuedType = CellValueType2.DateTime;
                    }
                    result.Append(textValue[i]);
                    i++;
                    // Further seconds letters and spaces are copied. A following '.' is copied,
                    // and each '0' after it clears the flag. For example, "ss.00" copies all five
                    // characters and clears the flag. Any other character ends the loop.
                    while (i < textValue.Length)
                    {
                        char next = textValue[i];
                        if (next == 'S' || next == 's' || next == ' ')
                        {
                            result.Append(textValue[i]);
                            i++;
                            continue;
                        }
                        if (next == '.')
                        {
                            result.Append(textValue[i]);
                            i++;
                            while (i < textValue.Length && textValue[i] == '0')
                            {
                                isDateTime = false;
                                i++;
                                result.Append('0');
                            }
                        }
                        break;
                    }
                    break;

                case '[':
                    {
                        // Skips the '['. A '[' at the very end of the text produces no output.
                        i++;
                        if (i >= textValue.Length)
                        {
                            break;
                        }
                        OperatorKind kind = OperatorKind.None;
                        bool readCondition = false;
                        char next = textValue[i];
                        switch (next)
                        {
                            case 'h':
                            case 'm':
                            case 's':
                            case 'H':
                            case 'M':
                            case 'S':
                                // For elapsed-time brackets such as "[h]", only '[' and the first
                                // letter are copied here. The closing ']' and any repeated letters
                                // are appended by later iterations of the default case.
                                lastValuedType = CellValueType2.DateTime;
                                isDateTime = false;
                                result.Append('[');
                                result.Append(textValue[i]);
                                i++;
                                break;

                            case 'd':
                            case 'D':
                                // Matches the letters D, B, N, U, M, then '2' and ']', and also
                                // requires the lowercased text to contain the
                                // RecordTableEnumerator.b result. On a match, i jumps to the end,
                                // so the rest of the whole format string is skipped.
                                if (i + 6 < textValue.Length && textValue[i + 6] == ']'
                                    && (textValue[i + 1] == 'B' || textValue[i + 1] == 'b')
                                    && (textValue[i + 2] == 'N' || textValue[i + 2] == 'n')
                                    && (textValue[i + 3] == 'U' || textValue[i + 3] == 'u')
                                    && (textValue[i + 4] == 'M' || textValue[i + 4] == 'm')
                                    && textValue[i + 5] == '2'
                                    && text.ToLower().Contains(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", msg)))
                                {
                                    lastValuedType = CellValueType2.Number;
                                    isDateTime = false;
                                    i = textValue.Length;
                                }
                                else
                                {
                                    i = context.ParseBracket(textValue, i, textValue.Length, result, false);
                                }
                                break;

                            // "<=", "<>" and "<" map to their operators. If '<' is the last
                            // character, kind stays None but a condition is still recorded.
                            case '<':
                                i++;
                                if (i < textValue.Length)
                                {
                                    char sign = textValue[i];
                                    if (sign == '=')
                                    {
                                        kind = OperatorKind.LessOrEqual;
                                        i++;
                                    }
                                    else if (sign == '>')
                                    {
                                        kind = OperatorKind.NotEqual;
                                        i++;
                                    }
                                    else
                                    {
                                        kind = OperatorKind.Less;
                                    }
                                }
                                readCondition = true;
                                break;

                            case '=':
                                kind = OperatorKind.Equal;
                                i++;
                                readCondition = true;
                                break;

                            case '>':
                                i++;
                                if (i < textValue.Length)
                                {
                                    if (textValue[i] == '=')
                                    {
                                        kind = OperatorKind.GreaterOrEqual;
                                        i++;
                                    }
                                    else
                                    {
                                        kind = OperatorKind.Greater;
                                    }
                                }
                                readCondition = true;
                                break;

                            default:
                                // Any other bracket content is handed to ParseBracket, which
                                // returns the next index and can change the context's language id.
                                // The two ids checked here make the section DateTime.
                                i = context.ParseBracket(textValue, i, textValue.Length, result, false);
                                short languageId = context.GetLanguageId();
                                if (languageId == -3072 || languageId == -2048)
                                {
                                    lastValuedType = CellValueType2.DateTime;
                                }
                                break;
                        }

                        if (readCondition)
                        {
                            // The operand is the trimmed text between the operator and ']'. For
                            // example, "[>=100]" gives GreaterOrEqual and 100. A parse failure
                            // leaves the operand at 0. Without a ']', the loop consumes the rest
                            // of the text.
                            int conditionStart = i;
                            double operand = 0d;
                            while (i < textValue.Length)
                            {
                                if (textValue[i] == ']')
                                {
                                    try
                                    {
                                        operand = NumberParser.Parse(new string(textValue, conditionStart, i - conditionStart).Trim());
                                    }
                                    catch
                                    {
                                    }
                                    i++;
                                    break;
                                }
                                i++;
                            }
                            // The condition is stored at the current section index, so it pairs
                            // with the section that will be stored at that index.
                            conditions[count] = new OperandInfo(kind, operand);
                        }
                        break;
                    }

                default:
                    // A literal digit after a fraction slash sets moreText. For example, the '4'
                    // in "# ?/4" reaches this case because only '0' has its own case.
                    if (!moreText && lastValuedType == CellValueType2.Fraction
                        && textValue[i] >= '0' && textValue[i] <= '9')
                    {
                        moreText = true;
                    }
                    result.Append(textValue[i]);
                    i++;
                    break;
            }
        }

        // Handles the section after the last ';', or the whole text when there is no ';'. For
        // example, "0;-0" builds "-0" here. A trailing ';' gives an empty section that is still
        // passed to CreateFormat.
        if (count < sections.Length)
        {
            context.SetFormat(count == 0 ? text : new string(textValue, start, i - start));
            format = null;
            if (work_book.GetFormatCache() != null)
            {
                object cached = work_book.GetFormatCache()[(object)context.GetKey()];
                if (cached != null)
                {
                    format = (FormulaNode)cached;
                }
            }
            if (format == null)
            {
                format = CreateFormat(result.ToString(), context);
                if (saveCache)
                {
                    work_book.GetFormatCache().Add((object)context.GetKey(), (object)format);
                }
            }
            sections[count] = format;
            count++;
        }

        // A single section is returned on its own without a FormulaGroup, so any bracketed
        // condition it had is not applied.
        if (count <= 1)
        {
            return format;
        }

        // missing counts the sections without a condition, and lastIndex keeps the index of the
        // last one.
        int lastIndex = -1;
        int missing = 0;
        for (int index = 0; index < count; index++)
        {
            if (conditions[index] == null)
            {
                lastIndex = index;
                missing++;
            }
        }

        format = null;
        // When every section has a condition, the arrays are only trimmed to count, and format
        // stays null so the group has no fallback.
        if (missing == 0)
        {
            if (count < sections.Length)
            {
                FormulaNode[] trimmedSections = new FormulaNode[count];
                OperandInfo[] trimmedConditions = new OperandInfo[count];
                Array.Copy(sections, 0, trimmedSections, 0, count);
                Array.Copy(conditions, 0, trimmedConditions, 0, count);
                sections = trimmedSections;
                conditions = trimmedConditions;
            }
        }
        else if (missing == 1)
        {
            // Exactly one unconditioned section becomes the fallback and is removed from both
            // arrays. For example, "[>100]0.0;[<0]0;#" yields two conditioned sections and "#" as
            // the fallback.
            format = sections[lastIndex];
            FormulaNode[] newSections = new FormulaNode[count - 1];
            OperandInfo[] newConditions = new OperandInfo[count - 1];
            if (lastIndex > 0)
            {
                Array.Copy(sections, 0, newSections, 0, lastIndex);
                Array.Copy(conditions, 0, newConditions, 0, lastIndex);
            }
            if (lastIndex < count - 1)
            {
                Array.Copy(sections, lastIndex + 1, newSections, lastIndex, count - lastIndex - 1);
                Array.Copy(conditions, lastIndex + 1, newConditions, lastIndex, count - lastIndex - 1);
            }
            sections = newSections;
            conditions = newConditions;
        }
        else
        {
            // With two or more unconditioned sections, any parsed conditions are discarded and
            // replaced by sign conditions based on the section count.
            switch (count)
            {
                case 2:
                    // Two sections: the first applies to values >= 0 and the second to values < 0,
                    // as in "0;(0)".
                    sections = new FormulaNode[] { sections[0], sections[1] };
                    conditions = new OperandInfo[]
                    {
                        new OperandInfo(OperatorKind.GreaterOrEqual, 0d),
                        new OperandInfo(OperatorKind.Less, 0d)
                    };
                    break;

                case 3:
                    // A third section of Text type that is not plain text becomes the fallback,
                    // and the first two get the two-section conditions. Otherwise the three
                    // sections take > 0, < 0 and = 0.
                    if (sections[2].GetValueType() == CellValueType2.Text
                        && !((ConstantToken)(object)sections[2]).IsPlainText())
                    {
                        format = sections[2];
                        sections = new FormulaNode[] { sections[0], sections[1] };
                        conditions = new OperandInfo[]
                        {
                            new OperandInfo(OperatorKind.GreaterOrEqual, 0d),
                            new OperandInfo(OperatorKind.Less, 0d)
                        };
                    }
                    else
                    {
                        sections = new FormulaNode[] { sections[0], sections[1], sections[2] };
                        conditions = new OperandInfo[]
                        {
                            new OperandInfo(OperatorKind.Greater, 0d),
                            new OperandInfo(OperatorKind.Less, 0d),
                            new OperandInfo(OperatorKind.Equal, 0d)
                        };
                    }
                    break;

                case 4:
                    // The fourth section becomes the fallback, and the first three take > 0, < 0
                    // and = 0.
                    format = sections[3];
                    conditions = new OperandInfo[]
                    {
                        new OperandInfo(OperatorKind.Greater, 0d),
                        new OperandInfo(OperatorKind.Less, 0d),
                        new OperandInfo(OperatorKind.Equal, 0d)
                    };
                    sections = new FormulaNode[] { sections[0], sections[1], sections[2] };
                    break;
            }
        }

        // The group gets a fresh context holding the full text. The group is cached under the raw
        // text string, whereas sections are cached under their context key.
        context = CreateContext();
        context.SetFormat(text);
        format = new FormulaGroup(context, sections, conditions, format);
        if (saveCache)
        {
            work_book.GetFormatCache().Add((object)text, (object)format);
        }
        return format;
    }

    /// <summary>
    /// Creates a new format context bound to the format settings.
    /// </summary>
    /// <returns>New format context.</returns>
    private FormatContext CreateContext()
    {
        // A fresh context per section keeps bracket data such as language id and color from
        // carrying over between sections.
        FormatContext context = new FormatContext();
        context.SetSettings(work_book);
        return context;
    }

    /// <summary>
    /// Creates the format object for a single section.
    /// </summary>
    /// <param name="text">Prepared section text.</param>
    /// <param name="context">Context of the section.</param>
    /// <returns>Format for the section.</returns>
    private FormatBase CreateFormat(string text, FormatContext context)
    {
        // The language id is checked before any scan flags. These two ids always give a
        // DateTimeFormatter created with false, whatever the section's classification.
        short languageId = context.GetLanguageId();
        if (languageId == -3072 || languageId == -2048)
        {
            return new DateTimeFormatter(context, text, false);
        }

        if (isNumeric)
        {
            // Non-empty text here is what followed "General". isNumeric is cleared first, so the
            // recursive call goes through the normal type switch instead of re-entering this
            // branch.
            if (text.Length > 0)
            {
                isNumeric = false;
                tail_value = CreateFormat(text, context);
            }
            else if (cond_value == null && object.Equals((object)Color.Empty, (object)context.GetColor()))
            {
                return work_book.GetGeneralFormat();
            }
            return new NumberSectionFormatter(context, cond_value, tail_value);
        }

        // A '.' with no placeholder still makes the section a number.
        if (valuedIndex > -1 && lastValuedType == CellValueType2.General)
        {
            lastValuedType = CellValueType2.Number;
        }

        switch (lastValuedType)
        {
            case CellValueType2.Number:
                // Here text is the section's result text, so valuedIndex indexes it directly.
                // "0.0" keeps the flag and gives ScientificNumberWriter. "0." (dot last) or ".5"
                // (dot first) clears it and gives NameToken.
                if (isDateTime && valuedIndex > -1)
                {
                    if (valuedIndex == 0 || valuedIndex == text.Length - 1)
                    {
                        isDateTime = false;
                    }
                    else if (!IsDigitPlaceholder(text[valuedIndex - 1]))
                    {
                        isDateTime = false;
                    }
                    else if (!IsDigitPlaceholder(text[valuedIndex + 1]))
                    {
                        isDateTime = false;
                    }
                }
                if (!isDateTime)
                {
                    return new NameToken(context, text);
                }
                return new ScientificNumberWriter(context, text);

            case CellValueType2.DateTime:
                if (!isDateTime)
                {
                    return new ExpressionToken(context, text);
                }
                char[] chars = text.ToCharArray();
                // The characters are rebuilt into a new string only when FormatBase.ReplaceMinutes
                // reports that it changed the copied array.
                if (FormatBase.ReplaceMinutes(chars, 0, chars.Length, 'h', 'H'))
                {
                    text = new string(chars);
                }
                return new DateTimeFormatter(context, text, true);

            case CellValueType2.Fraction:
                // moreText takes priority for fractions. Otherwise the same flag test as for
                // numbers chooses between NameToken and ScientificNumberWriter.
                if (moreText)
                {
                    return new FunctionToken(context, text);
                }
                if (!isDateTime)
                {
                    return new NameToken(context, text);
                }
                return new ScientificNumberWriter(context, text);

            case CellValueType2.Scientific:
                return new ArrayToken(context, text);

            default:
                // General and Text sections both end here as ConstantToken.
                return new ConstantToken(context, text);
        }
    }

    /// <summary>
    /// Checks whether the character is a digit placeholder.
    /// </summary>
    /// <param name="ch">Character to check.</param>
    /// <returns>True for '0' and '#'.</returns>
    private bool IsDigitPlaceholder(char ch)
    {
        // Used by CreateFormat to check the characters on both sides of the decimal point. Only
        // '0' and '#' pass, so a '?' next to the point clears the flag.
        if (ch != '0')
        {
            return ch == '#';
        }
        return true;
    }

    #endregion
}
