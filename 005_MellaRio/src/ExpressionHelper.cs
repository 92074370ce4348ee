/*
 * Static helpers that the formula engine uses to turn operands into plain values, compare them and
 * test them against criteria. Criterion text such as ">=10" is split by ResolveReference into an
 * operator object (a Dimension) whose right side is set once. Matches later reuses that same
 * object for each candidate value by setting its left side and evaluating it. CompareValues and
 * its private helpers give a fixed order over blank, number, text and boolean operands. The
 * Collect and Fill methods read operands or ranges into caller-supplied arrays and return the
 * first error as a CellResult, or null on success; ranges must be Reset before FillRange or
 * FillMatrix walks them with MoveNext.
 */
#region Using Directives
using System;
using System.Collections;

#endregion

/// <summary>
/// Holds only static members, and the protected constructor at the end lets nothing but subclasses
/// construct it.
/// </summary>
internal abstract class ExpressionHelper
{
    #region Methods

    /// <summary>
    /// Gets an operand in a table.
    /// </summary>
    public static ArrayElement Evaluate(RangeOperand range, EvaluationContext2 context, TokenKind6 kind, int row, int column)
    {
        // A null range gives a null result rather than an error.
        if (range == null)
        {
            return null;
        }
        // A range with exactly one row or one column is broadcast along that axis: an index past
        // the end falls back to index 0 only on an axis of length 1, and otherwise CellResult.jyf
        // is returned. Example: a 1x3 range asked for row 4, column 2 returns GetItem(0, 2), while
        // a 2x3 range asked for row 4 returns jyf.
        int rows = range.RowCount();
        int columns = range.ColumnCount();
        ArrayElement result = null;
        if (row >= rows)
        {
            if (rows != 1)
            {
                return CellResult.jyf;
            }
            if (column >= columns)
            {
                if (columns != 1)
                {
                    return CellResult.jyf;
                }
                // Both indexes are past the end of a one-row, one-column range, so its single cell
                // is used.
                result = range.GetItem(0, 0);
            }
            else
            {
                result = range.GetItem(0, column);
            }
        }
        else
        {
            if (column >= columns)
            {
                if (columns != 1)
                {
                    return CellResult.jyf;
                }
                // The row is in range but the column is not, so the single column is reused for
                // this row.
                result = range.GetItem(row, 0);
            }
            else
            {
                result = range.GetItem(row, column);
            }
        }
        return result;
    }

    /// <summary>
    /// Parses a token that represents a date/time value or a number into
    /// its corresponding floating point value.
    /// </summary>
    public static NumberOperand ParseValue(string text, EvaluationContext2 context)
    {
        // Parsing uses the workbook's own parse options; a null source means the text was not
        // recognised as any value.
        ValueSource source = FormulaParser2.TryParse(text, context.Workbook().ParseOptions());
        if (source == null)
        {
            return null;
        }
        CellKind6 kind = source.Kind();
        // A Text2 source carries a DateTime in Value(), which context.DateToNumber turns into a
        // number operand.
        if (kind == CellKind6.Text2)
        {
            return context.DateToNumber((DateTime)source.Value());
        }
        if (kind == CellKind6.Number)
        {
            return new NumberOperand((double)source.Value());
        }
        // Any other parsed kind yields null, and callers such as ResolveReference and Matches
        // treat null as "not a number".
        return null;
    }

    /// <summary>
    /// Parses a token that represents a date/time value into
    /// its corresponding floating point value. Returns a null reference if the token
    /// cannot be parsed as a date/time value.
    /// </summary>
    public static NumberOperand ParseValueOrDate(string text, EvaluationContext2 context)
    {
        // Same parse as ParseValue, but only a Text2 (DateTime) source is accepted, so plain
        // numbers also give null here.
        ValueSource source = FormulaParser2.TryParse(text, context.Workbook().ParseOptions());
        if (source == null)
        {
            return null;
        }
        CellKind6 kind = source.Kind();
        if (kind == CellKind6.Text2)
        {
            return context.DateToNumber((DateTime)source.Value());
        }
        return null;
    }

    /// <summary>
    /// Builds a comparison criterion from an operand.
    /// </summary>
    public static Dimension ResolveReference(ArrayElement operand, EvaluationContext2 context)
    {
        Dimension criterion;
        // The operand is resolved through ToBool first. A missing or blank result becomes an
        // equality-style ResultBuilder against zero, and any non-text result is used unchanged as
        // the right side.
        if (operand != null)
        {
            operand = operand.ToBool(context);
        }
        if (operand == null)
        {
            criterion = new ResultBuilder();
            criterion.SetRight(NumberOperand.Zero, false);
            return criterion;
        }
        if (operand.Kind() != OperandKind.Text)
        {
            criterion = new ResultBuilder();
            criterion.SetRight(operand, false);
            return criterion;
        }
        // Only text operands can carry a leading comparison operator that has to be split off.
        string text = ((StringValue)operand).Text();
        // Empty text gives a ResultBuilder whose right side is StringValue.Empty, and no operator
        // parsing is done.
        if (text.Equals(""))
        {
            criterion = new ResultBuilder();
            criterion.SetRight(StringValue.Empty, false);
            return criterion;
        }
        // start is the length of the operator prefix. "<" gives BlankResult, "<=" gives
        // BooleanResult, "<>" gives ValueResult, "=" gives ResultBuilder, ">=" gives
        // GreaterOrEqualResult and ">" gives EmptyValue. Text without an operator keeps start at
        // 0, so all of it becomes the value. Example: ">=10" picks GreaterOrEqualResult with start
        // 2 and value text "10".
        int start = 0;
        switch (text[0])
        {
            case '<':
                if (text.Length <= 1)
                {
                    criterion = new BlankResult();
                    start = 1;
                }
                else
                {
                    // For '<', the second character decides between a two-character operator and
                    // '<' alone followed by the value.
                    switch (text[1])
                    {
                        case '=':
                            criterion = new BooleanResult();
                            start = 2;
                            break;
                        case '>':
                            criterion = new ValueResult();
                            start = 2;
                            break;
                        default:
                            criterion = new BlankResult();
                            start = 1;
                            break;
                    }
                }
                break;
            case '=':
                criterion = new ResultBuilder();
                start = 1;
                break;
            case '>':
                // The length test comes first so that a lone ">" does not read past the end of the
                // string.
                if (text.Length > 1 && text[1] == '=')
                {
                    criterion = new GreaterOrEqualResult();
                    start = 2;
                }
                else
                {
                    criterion = new EmptyValue();
                    start = 1;
                }
                break;
            default:
                criterion = new ResultBuilder();
                break;
        }
        // Text made only of an operator, such as "<>" or ">", returns the criterion without
        // calling SetRight.
        if (start >= text.Length)
        {
            return criterion;
        }
        string valueText = text.Substring(start);
        // The value part is tried as a number or date first. Example: "=5" yields NumberOperand 5
        // as the right side.
        ArrayElement value = ParseValue(valueText, context);
        if (value == null)
        {
            // Text that is not numeric is uppercased and compared with strings returned by
            // RecordTableEnumerator.b, and a match yields the shared boolean operand instead of
            // text.
            string upper = valueText.ToUpper();
            if (upper.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)))
            {
                value = BooleanOperand.True;
            }
            else if (upper.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)))
            {
                value = BooleanOperand.False;
            }
            else
            {
                // Next, error literals are recognised; an ErrorCode other than ErrorValue.None
                // makes the criterion compare against that error.
                CellResult error = ParseErrorText(valueText);
                if (error.ErrorCode() != ErrorValue.None)
                {
                    value = error;
                }
                else
                {
                    // Otherwise the value stays as text. Only criteria whose Rank() is 11 or 14
                    // get PreparePattern called on it, and Matches compares text through
                    // EqualsText for exactly those two ranks.
                    StringValue pattern = new StringValue(valueText);
                    byte code = criterion.Rank();
                    if (code == 11 || code == 14)
                    {
                        pattern.PreparePattern(context);
                    }
                    value = pattern;
                }
            }
        }
        criterion.SetRight(value, false);
        return criterion;
    }

    public static void WriteTo(EvaluationContext source, EvaluationContext2 context)
    {
        // A new EvaluationContext2 is built from the given context and handed to Store, so Store
        // receives a separate instance rather than the caller's object.
        EvaluationContext2 inst = new EvaluationContext2(context);
        source.Store(inst);
    }

    /// <summary>
    /// Gets an operand result, evaluating a formula if necessary.
    /// </summary>
    public static ArrayElement ReadValue(EvaluationContext source, EvaluationContext2 context)
    {
        if (source == null)
        {
            return null;
        }
        // IsFormula is checked first, so NeedsRecalculation is only asked of formulas. A formula
        // that needs recalculating is calculated with a fresh context built from the caller's, and
        // everything else returns its stored value.
        if (source.IsFormula() && source.NeedsRecalculation(context))
        {
            return source.Calculate(new EvaluationContext2(context));
        }
        return source.GetValue(context);
    }

    /// <summary>
    /// Converts a .NET DateTime object into an operand.
    /// </summary>
    public static ArrayElement FromDate(DateTime value, EvaluationContext2 context)
    {
        // Dates are stored as numbers, so this only delegates to the context's date conversion.
        return context.DateToNumber(value);
    }

    /// <summary>
    /// Converts a standard .NET type into an operand.
    /// </summary>
    public static ArrayElement FromObject(object value, EvaluationContext2 context)
    {
        // Null maps to null, which the rest of this class treats as a blank operand.
        if (value == null)
        {
            return null;
        }
        // Boxed ErrorValue items are tested before the type code, so they become error results
        // rather than numbers or text.
        if (value is ErrorValue)
        {
            return FromErrorCode((ErrorValue)value);
        }
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        // Booleans map to the shared True and False operands.
        if (typeCode == TypeCode.Boolean)
        {
            if ((bool)value)
            {
                return BooleanOperand.True;
            }
            return BooleanOperand.False;
        }
        if (typeCode == TypeCode.Int32)
        {
            int number = (int)value;
            // Zero is mapped to the shared NumberOperand.Zero instance and other integers get a
            // new operand; doubles below follow the same rule.
            if (number != 0)
            {
                return new NumberOperand(number);
            }
            return NumberOperand.Zero;
        }
        switch (typeCode)
        {
            case TypeCode.Double:
                double real = (double)value;
                if (real != 0d)
                {
                    return new NumberOperand(real);
                }
                return NumberOperand.Zero;
            case TypeCode.DateTime:
                return FromDate((DateTime)value, context);
            case TypeCode.String:
                // A string that matches an error literal becomes that error, and any other string
                // becomes text.
                CellResult error = ParseErrorText((string)value);
                if (error.ErrorCode() != ErrorValue.None)
                {
                    return error;
                }
                return new StringValue((string)value);
        }
        // Types not handled above fall back to their ToString text; a long 5 or a decimal 5.5
        // therefore becomes a text operand, not a number.
        return new StringValue(value.ToString());
    }

    /// <summary>
    /// Compares two operands, returning an integer
    /// result that is comparable to difference between two strings.
    /// </summary>
    public static int CompareWithContext(ArrayElement left, ArrayElement right, EvaluationContext2 context, bool ignoreCase)
    {
        // Both sides are resolved through ToBool before ordering, so references are compared by
        // the values they produce.
        if (left != null)
        {
            left = left.ToBool(context);
        }
        if (right != null)
        {
            right = right.ToBool(context);
        }
        return CompareValues(left, right, ignoreCase);
    }

    /// <summary>
    /// Compares two operands, returning an integer
    /// result that is comparable to difference between two strings.
    /// </summary>
    public static int CompareValues(ArrayElement left, ArrayElement right, bool ignoreCase)
    {
        // Null stands for a blank cell. Blank against blank is 0, and blank against a value is the
        // negated CompareToBlank result, so the sign still reads as left minus right.
        if (left == null)
        {
            if (right != null)
            {
                return -CompareToBlank(right);
            }
            return 0;
        }
        if (right == null)
        {
            return CompareToBlank(left);
        }
        // Across kinds the order is numbers, then text, then booleans: CompareToNumber puts text
        // and booleans above numbers, CompareToBoolean puts numbers and text below booleans, and
        // the text branch below agrees with both.
        switch (right.Kind())
        {
            case OperandKind.Boolean:
                return CompareToBoolean(left, ((BooleanOperand)right).BoolValue());
            case OperandKind.Number:
                return CompareToNumber(left, ((NumberOperand)right).Value());
            case OperandKind.Text:
                switch (left.Kind())
                {
                    case OperandKind.Boolean:
                        return 1;
                    case OperandKind.Number:
                        return -1;
                    case OperandKind.Text:
                        // string.Compare is always called case-insensitively here; ignoreCase only
                        // decides whether the EqualsText shortcut may return 0 first.
                        if (ignoreCase && ((StringValue)left).EqualsText((StringValue)right))
                        {
                            return 0;
                        }
                        return string.Compare((string)left.BoxedValue(), (string)right.BoxedValue(), true);
                    default:
                        // Left kinds other than boolean, number and text are logged and ordered as
                        // smaller (-1).
                        DebugLog.Write(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), left.Kind()));
                        return -1;
                }
            default:
                // Right kinds other than boolean, number and text are logged and treated as if
                // left were smaller.
                DebugLog.Write(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), right.Kind()));
                return -1;
        }
    }

    private static int CompareToNumber(ArrayElement operand, double number)
    {
        switch (operand.Kind())
        {
            case OperandKind.Boolean:
            case OperandKind.Text:
                return 1;
            case OperandKind.Number:
                double value = ((NumberOperand)operand).Value();
                // NumberComparer.AreEqual is checked before the strict tests, so values it accepts
                // as equal give 0. The final return 0 covers values such as NaN, where neither >
                // nor < holds.
                if (NumberComparer.AreEqual(value, number))
                {
                    return 0;
                }
                if (value > number)
                {
                    return 1;
                }
                if (value < number)
                {
                    return -1;
                }
                return 0;
            default:
                DebugLog.Write(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), operand.Kind()));
                return -1;
        }
    }

    private static int CompareToBoolean(ArrayElement operand, bool flag)
    {
        switch (operand.Kind())
        {
            case OperandKind.Boolean:
                // Equal flags give 0. Otherwise the operand is TRUE against FALSE (flag false),
                // giving 1, or FALSE against TRUE, giving -1.
                if (flag == ((BooleanOperand)operand).BoolValue())
                {
                    return 0;
                }
                if (!flag)
                {
                    return 1;
                }
                return -1;
            case OperandKind.Text:
            // Text and numbers both rank below any boolean.
            case OperandKind.Number:
                return -1;
            default:
                DebugLog.Write(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), operand.Kind()));
                return -1;
        }
    }

    private static int CompareToBlank(ArrayElement operand)
    {
        // A blank is ordered like FALSE, like empty text and like zero: TRUE, non-empty text and
        // positive numbers are greater, and negative numbers are smaller. Example: -3 against a
        // blank gives -1.
        switch (operand.Kind())
        {
            case OperandKind.Boolean:
                if (((BooleanOperand)operand).BoolValue())
                {
                    return 1;
                }
                return 0;
            case OperandKind.Text:
                string text = (string)operand.BoxedValue();
                if (!text.Equals(""))
                {
                    return 1;
                }
                return 0;
            case OperandKind.Number:
                double value = ((NumberOperand)operand).Value();
                if (value < 0d)
                {
                    return -1;
                }
                if (value > 0d)
                {
                    return 1;
                }
                return 0;
            default:
                // Unknown kinds are logged and treated as greater than a blank.
                DebugLog.Write(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), operand.Kind()));
                return 1;
        }
    }

    /// <summary>
    /// Applies a comparison operator between two operands.
    /// </summary>
    public static bool Matches(ArrayElement value, Dimension criterion, EvaluationContext2 context)
    {
        // Both the criterion's right operand and the tested value are resolved before any kind
        // checks.
        ArrayElement operand = criterion.Operand();
        if (operand != null)
        {
            operand = operand.ToBool(context);
        }
        if (value != null)
        {
            value = value.ToBool(context);
        }
        // A blank value is decided only by MatchesBlank, from the operand and Rank(); the
        // criterion is not evaluated.
        if (value == null)
        {
            return MatchesBlank(operand, criterion.Rank());
        }
        // A value tested against a criterion with no operand matches only when Rank() is 14.
        if (operand == null)
        {
            return criterion.Rank() == 14;
        }
        switch (value.Kind())
        {
            // An error value never reaches evaluation. Against a non-error operand it matches only
            // for rank 14; against an error operand, rank 11 requires the same code, rank 14 a
            // different code, and any other rank is false.
            case OperandKind.Error:
                if (operand.Kind() != OperandKind.Error)
                {
                    return criterion.Rank() == 14;
                }
                if (criterion.Rank() == 11)
                {
                    return ((CellResult)operand).ErrorCode() == ((CellResult)value).ErrorCode();
                }
                if (criterion.Rank() == 14)
                {
                    return ((CellResult)operand).ErrorCode() != ((CellResult)value).ErrorCode();
                }
                return false;
            case OperandKind.Boolean:
                switch (operand.Kind())
                {
                    case OperandKind.Boolean:
                        break;
                    // A boolean tested against a text operand is replaced by a text operand taken
                    // from RecordTableEnumerator.b. Both sides are then text, so the comparison at
                    // the end can run.
                    case OperandKind.Text:
                        if (((BooleanOperand)value).BoolValue())
                        {
                            value = new StringValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                        }
                        else
                        {
                            value = new StringValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                        }
                        break;
                    // A boolean against a number or another kind matches only for rank 14.
                    default:
                        return criterion.Rank() == 14;
                }
                break;
            case OperandKind.Text:
                switch (operand.Kind())
                {
                    case OperandKind.Text:
                        // Text against text uses EqualsText for rank 11 (match) and rank 14 (no
                        // match). Other ranks break out and are evaluated by the criterion object
                        // itself.
                        byte code = criterion.Rank();
                        if (code == 11)
                        {
                            return ((StringValue)operand).EqualsText((StringValue)value);
                        }
                        if (code == 14)
                        {
                            return !((StringValue)operand).EqualsText((StringValue)value);
                        }
                        break;
                    case OperandKind.Number:
                        // Text against a number is only numerically tested for rank 11, by parsing
                        // the text through ParseValue. Example: the value "5" against operand 5
                        // matches; text that does not parse gives false.
                        if (criterion.Rank() != 11)
                        {
                            return criterion.Rank() == 14;
                        }
                        NumberOperand number = ParseValue(((StringValue)value).Text(), context);
                        if (number == null)
                        {
                            return false;
                        }
                        return NumberComparer.AreEqual(number.Value(), ((NumberOperand)operand).Value());
                    default:
                        return criterion.Rank() == 14;
                }
                break;
        }
        // Pairs whose kinds still differ here, such as a number value against a text operand,
        // match only for rank 14.
        if (value.Kind() != operand.Kind())
        {
            return criterion.Rank() == 14;
        }
        // The criterion object is changed in place: its left side is overwritten for every call,
        // so one Dimension built by ResolveReference can be reused across many cells, but only one
        // value at a time.
        criterion.SetLeft(value, false);
        ArrayElement result = criterion.ToBool(context);
        // If evaluation gives anything other than a boolean, such as an error, the value does not
        // match.
        if (result.Kind() != OperandKind.Boolean)
        {
            return false;
        }
        return ((BooleanOperand)result).BoolValue();
    }

    private static bool MatchesBlank(ArrayElement operand, byte code)
    {
        // For rank 11 a blank matches a missing operand or empty text; for rank 14 it matches
        // anything else; other ranks never match blanks.
        if (code == 11)
        {
            if (operand == null)
            {
                return true;
            }
            if (operand.Kind() != OperandKind.Text)
            {
                return false;
            }
            return "".Equals(((StringValue)operand).Text());
        }
        if (code == 14)
        {
            if (operand == null)
            {
                return false;
            }
            if (operand.Kind() != OperandKind.Text)
            {
                return true;
            }
            return !"".Equals(((StringValue)operand).Text());
        }
        return false;
    }

    public static bool IsFlagOneSet(ParseFlags flags)
    {
        // Tests bit 1 of the flags by casting to int.
        return ((int)flags & 1) != 0;
    }

    public static bool IsFlagTwoSet(ParseFlags flags)
    {
        // Tests bit 2 of the flags by casting to int.
        return ((int)flags & 2) != 0;
    }

    public static bool IsFlagFourSet(ParseFlags flags)
    {
        // Tests bit 4; FillRange, FillMatrix and FillOperandMatrix name it blankAsZero, and the
        // Collect methods use it to decide how blanks are handled.
        return ((int)flags & 4) != 0;
    }

    /// <summary>
    /// Evaluates an array of operands to an array of real numbers.
    /// </summary>
    public static CellResult CollectNumbers(ArrayElement[] operands, EvaluationContext2 context, int offset, double[] results, ParseFlags flags)
    {
        // results.Length sets how many operands are read, starting at operands[offset], so
        // operands needs at least offset + results.Length entries. On an early return, only the
        // elements before the failing one have been written.
        for (int i = 0; i < results.Length; i++)
        {
            ArrayElement item = operands[i + offset];
            if (item != null)
            {
                item = item.ToBool(context);
            }
            if (item == null)
            {
                // A blank becomes 0 only when bit 4 is set; otherwise the whole call fails with
                // CellResult.ᜆ.
                if (!IsFlagFourSet(flags))
                {
                    return CellResult.ᜆ;
                }
                results[i] = 0d;
                continue;
            }
            if (item.Kind() == OperandKind.Error)
            {
                return (CellResult)item;
            }
            // Conversion to a number follows the caller's flags; an item that cannot be converted
            // fails the call with CellResult.ᜆ rather than being skipped.
            NumberOperand number = item.Simplify(context, flags);
            if (number == null)
            {
                return CellResult.ᜆ;
            }
            results[i] = number.Value();
        }
        // Null signals that every element was filled.
        return null;
    }

    /// <summary>
    /// Gets boolean results by evaluating operands in an array.
    /// </summary>
    public static CellResult CollectBooleans(ArrayElement[] operands, EvaluationContext2 context, int offset, bool[] results)
    {
        for (int i = 0; i < results.Length; i++)
        {
            ArrayElement item = operands[i + offset];
            if (item != null)
            {
                item = item.ToBool(context);
            }
            if (item == null)
            {
                // Blanks always read as false here, and there are no flags to change that.
                results[i] = false;
                continue;
            }
            if (item.Kind() == OperandKind.Error)
            {
                return (CellResult)item;
            }
            // An item that cannot be turned into a boolean fails the call with CellResult.ᜆ.
            BooleanOperand flag = item.ToBooleanOperand(context);
            if (flag == null)
            {
                return CellResult.ᜆ;
            }
            results[i] = flag.BoolValue();
        }
        return null;
    }

    /// <summary>
    /// Gets an array of strings from an array of operands.
    /// </summary>
    public static CellResult CollectStrings(ArrayElement[] operands, EvaluationContext2 context, int offset, string[] results)
    {
        for (int i = 0; i < results.Length; i++)
        {
            ArrayElement item = operands[i + offset];
            if (item != null)
            {
                item = item.ToBool(context);
            }
            if (item == null)
            {
                // Blanks read as the empty string.
                results[i] = "";
                continue;
            }
            if (item.Kind() == OperandKind.Error)
            {
                return (CellResult)item;
            }
            StringValue text = item.ToText(context);
            if (text == null)
            {
                return CellResult.ᜆ;
            }
            results[i] = text.Text();
        }
        return null;
    }

    /// <summary>
    /// Gets the results from an array of operands, storing the result of each evaluation in an element
    /// of an array of dates.
    /// </summary>
    public static CellResult CollectDates(ArrayElement[] operands, EvaluationContext2 context, int offset, DateTime[] results, ParseFlags flags)
    {
        for (int i = 0; i < results.Length; i++)
        {
            ArrayElement item = operands[i + offset];
            if (item != null)
            {
                item = item.ToBool(context);
            }
            if (item == null)
            {
                // Unlike CollectNumbers, a blank without bit 4 fails with CellResult.jyf, and with
                // bit 4 it becomes the date for number 0.
                if (!IsFlagFourSet(flags))
                {
                    return CellResult.jyf;
                }
                results[i] = context.NumberToDate(0d);
                continue;
            }
            if (item.Kind() == OperandKind.Error)
            {
                return (CellResult)item;
            }
            // flags only govern blanks here; the conversion itself always uses ParseFlags.Default.
            NumberOperand number = item.Simplify(context, ParseFlags.Default);
            if (number == null)
            {
                return CellResult.ᜆ;
            }
            // Numbers the context rejects as dates fail the call with CellResult.jye instead of
            // being converted.
            if (!context.IsValidDate(number.Value()))
            {
                return CellResult.jye;
            }
            results[i] = context.NumberToDate(number.Value());
        }
        return null;
    }

    /// <summary>
    /// Gets the value of each operand in a 1-dimensional array, storing the value of each
    /// evaluated operand in the result array.
    /// </summary>
    public static CellResult CollectValues(ArrayElement[] operands, EvaluationContext2 context, int offset, ItemValue[] results)
    {
        // key holds the Key() of the first text item, and every later text item must have the same
        // key or the call fails with jye. Number items are not checked against it.
        string key = null;
        for (int i = 0; i < results.Length; i++)
        {
            ArrayElement item = operands[i + offset];
            if (item != null)
            {
                item = item.ToBool(context);
            }
            if (item == null)
            {
                // Blanks are not allowed here and fail with jye.
                return CellResult.jye;
            }
            switch (item.Kind())
            {
                case OperandKind.Error:
                    return (CellResult)item;
                case OperandKind.Text:
                    try
                    {
                        results[i] = new ItemValue(((StringValue)item).Text());
                        if (key == null)
                        {
                            key = results[i].Key();
                        }
                        if (!key.Equals(results[i].Key()))
                        {
                            return CellResult.jye;
                        }
                    }
                    catch
                    {
                        return CellResult.jye;
                    }
                    break;
                case OperandKind.Number:
                    // Numbers get an ItemValue with a second argument of 0.
                    results[i] = new ItemValue(((NumberOperand)item).Value(), 0d);
                    break;
                default:
                    return CellResult.jye;
            }
        }
        return null;
    }

    /// <summary>
    /// Gets an array of ranges from an array of operands.
    /// </summary>
    public static CellResult CollectReferences(ArrayElement[] operands, EvaluationContext2 context, int offset, RangeOperand[] results, TokenKind6 kind, int errorCode)
    {
        for (int i = 0; i < results.Length; i++)
        {
            ArrayElement item = operands[i + offset];
            // Items are not resolved here, because they are to be kept as ranges. A null item
            // fails with FromInt(errorCode) when errorCode is positive; otherwise it is skipped
            // and results[i] stays as it was.
            if (item == null)
            {
                if (errorCode > 0)
                {
                    return FromInt(errorCode);
                }
                continue;
            }
            if (item.Kind() == OperandKind.Error)
            {
                return (CellResult)item;
            }
            results[i] = item.ToRange(context, kind);
            // A range whose ValueKind is Error carries its error in the first cell, and that error
            // is returned.
            if (results[i].ValueKind() == OperandKind.Error)
            {
                return (CellResult)results[i].GetItem(0, 0);
            }
        }
        return null;
    }

    /// <summary>
    /// Gets an array of number arrays from an array of operands.
    /// </summary>
    public static CellResult CollectMatrix(ArrayElement[] operands, EvaluationContext2 context, int offset, double[][] results, ParseFlags flags, int errorCode, bool keepPositions, double fillValue)
    {
        for (int i = 0; i < results.Length; i++)
        {
            ArrayElement item = operands[i + offset];
            if (item == null)
            {
                if (errorCode > 0)
                {
                    return FromInt(errorCode);
                }
                continue;
            }
            if (item.Kind() == OperandKind.Error)
            {
                return (CellResult)item;
            }
            // Each operand is read as a range of values. Its error-valued form is handled as in
            // CollectReferences.
            RangeOperand range = item.ToRange(context, TokenKind6.Value);
            if (range.ValueKind() == OperandKind.Error)
            {
                return (CellResult)range.GetItem(0, 0);
            }
            double[] values = new double[range.Count()];
            // With keepPositions, every slot is preset to fillValue, so cells that FillRange skips
            // keep that value and stay in position.
            if (keepPositions)
            {
                for (int j = 0; j < values.Length; j++)
                {
                    values[j] = fillValue;
                }
            }
            // The range is reset because FillRange reads it from the current enumerator position
            // with MoveNext.
            range.Reset();
            ArrayElement filled = FillRange(range, values, context, flags, errorCode, keepPositions);
            if (filled.Kind() == OperandKind.Error)
            {
                return (CellResult)filled;
            }
            // With errorCode <= 0, skipped cells leave unused slots at the end, so the array is
            // trimmed to the count FillRange returned. Example: 5 cells of which 2 are text,
            // without keepPositions, give a count of 3 and a 3-element array. With keepPositions
            // the count equals the length, so nothing is trimmed.
            if (errorCode <= 0)
            {
                int count = (int)((NumberOperand)filled).Value();
                if (count < values.Length)
                {
                    double[] trimmed = new double[count];
                    Array.Copy(values, 0, trimmed, 0, count);
                    values = trimmed;
                }
            }
            results[i] = values;
        }
        return null;
    }

    /// <summary>
    /// Gets a three-dimensional array from an array of operands.
    /// </summary>
    public static CellResult CollectCube(ArrayElement[] operands, EvaluationContext2 context, int offset, double[][][] results, ParseFlags flags, int errorCode, double fillValue)
    {
        for (int i = 0; i < results.Length; i++)
        {
            ArrayElement item = operands[i + offset];
            if (item == null)
            {
                if (errorCode > 0)
                {
                    return FromInt(errorCode);
                }
                continue;
            }
            if (item.Kind() == OperandKind.Error)
            {
                return (CellResult)item;
            }
            RangeOperand range = item.ToRange(context, TokenKind6.Value);
            if (range.ValueKind() == OperandKind.Error)
            {
                return (CellResult)range.GetItem(0, 0);
            }
            // The matrix has the range's shape, and every row has the same width, which FillMatrix
            // relies on when it wraps to the next row.
            double[][] matrix = new double[range.RowCount()][];
            int columns = range.ColumnCount();
            for (int row = 0; row < matrix.Length; row++)
            {
                matrix[row] = new double[columns];
                // fillValue is only written when errorCode <= 0. With a positive errorCode,
                // FillMatrix either zero-fills gaps or fails, so every cell is still written.
                if (errorCode <= 0)
                {
                    for (int column = 0; column < columns; column++)
                    {
                        matrix[row][column] = fillValue;
                    }
                }
            }
            // The range is reset before it is walked, as in CollectMatrix.
            range.Reset();
            CellResult filled = FillMatrix(range, matrix, context, flags, errorCode);
            if (filled != null)
            {
                return filled;
            }
            results[i] = matrix;
        }
        return null;
    }

    /// <summary>
    /// Reads a range into a one dimensional array.
    /// </summary>
    public static ArrayElement FillRange(RangeOperand range, double[] values, EvaluationContext2 context, ParseFlags flags, int errorCode, bool keepPositions)
    {
        // index is the next free slot. errorCode chooses the policy: above 0, blanks and
        // non-numeric cells fail with FromInt(errorCode); at 0, error cells are returned but
        // blanks and non-numbers are skipped; below 0, error cells are skipped as well. The return
        // value is a NumberOperand holding the number of slots used, or an error.
        int index = 0;
        bool blankAsZero = IsFlagFourSet(flags);
        while (range.MoveNext())
        {
            ArrayElement item = range.Current().ToBool(context);
            if (item == null)
            {
                if (blankAsZero)
                {
                    // With bit 4, a blank stores 0 and takes a slot ahead of the errorCode check.
                    values[index++] = 0d;
                }
                else if (errorCode > 0)
                {
                    return FromInt(errorCode);
                }
                else if (keepPositions)
                {
                    // keepPositions advances past the slot without writing it, so the caller's
                    // preset fillValue stays there.
                    index++;
                }
                continue;
            }
            if (item.Kind() == OperandKind.Error)
            {
                if (errorCode >= 0)
                {
                    return item;
                }
                if (keepPositions)
                {
                    index++;
                }
                continue;
            }
            NumberOperand number = item.Simplify(context, flags);
            if (number != null)
            {
                values[index++] = number.Value();
            }
            else if (errorCode > 0)
            {
                return FromInt(errorCode);
            }
            else if (keepPositions)
            {
                index++;
            }
        }
        // If fewer slots were filled than the array holds, a positive errorCode pads with zeros
        // when bit 4 is set and fails otherwise; keepPositions reports the full length. Example:
        // length 4, cells 1, blank, "x", 3 with flags 0, errorCode 0 and no keepPositions give [1,
        // 3, _, _] and a count of 2.
        if (index < values.Length)
        {
            if (errorCode > 0)
            {
                if (!blankAsZero)
                {
                    return FromInt(errorCode);
                }
                while (index < values.Length)
                {
                    values[index] = 0d;
                    index++;
                }
            }
            else if (keepPositions)
            {
                index = values.Length;
            }
        }
        return new NumberOperand(index);
    }

    /// <summary>
    /// Reads a range into a two-dimensional array of numbers.
    /// </summary>
    public static CellResult FillMatrix(RangeOperand range, double[][] values, EvaluationContext2 context, ParseFlags flags, int errorCode)
    {
        // row and column are the position expected next. When errorCode is positive and MoveNext
        // jumps past positions, the gap is zero-filled if bit 4 is set, and otherwise the call
        // fails with FromInt(errorCode).
        int row = 0;
        int column = 0;
        bool blankAsZero = IsFlagFourSet(flags);
        while (range.MoveNext())
        {
            int currentRow = range.CurrentRow();
            int currentColumn = range.CurrentColumn();
            if (errorCode > 0)
            {
                // A jump to a later row zero-fills the rest of the expected row, any whole rows in
                // between, and the start of the new row up to currentColumn.
                if (currentRow != row)
                {
                    if (!blankAsZero)
                    {
                        return FromInt(errorCode);
                    }
                    double[] line = values[row];
                    while (column < line.Length)
                    {
                        line[column] = 0d;
                        column++;
                    }
                    row++;
                    while (row < currentRow)
                    {
                        line = values[row];
                        for (column = 0; column < line.Length; column++)
                        {
                            line[column] = 0d;
                        }
                        row++;
                    }
                    column = 0;
                    if (currentColumn > 0)
                    {
                        line = values[currentRow];
                        while (column < currentColumn)
                        {
                            line[column] = 0d;
                            column++;
                        }
                    }
                }
                else if (currentColumn > column)
                {
                    if (!blankAsZero)
                    {
                        return FromInt(errorCode);
                    }
                    double[] line = values[currentRow];
                    while (column < currentColumn)
                    {
                        line[column] = 0d;
                        column++;
                    }
                }
            }
            // Each cell is written at its own CurrentRow and CurrentColumn, not at the expected
            // position, so the gap handling above only supplies zeros and errors.
            ArrayElement item = range.Current().ToBool(context);
            if (item == null)
            {
                if (blankAsZero)
                {
                    values[currentRow][currentColumn] = 0d;
                }
                else if (errorCode > 0)
                {
                    return FromInt(errorCode);
                }
                // continue skips the position update below, so after a blank the expected position
                // does not move.
                continue;
            }
            if (item.Kind() == OperandKind.Error)
            {
                if (errorCode >= 0)
                {
                    return (CellResult)item;
                }
                continue;
            }
            NumberOperand number = item.Simplify(context, flags);
            if (number != null)
            {
                values[currentRow][currentColumn] = number.Value();
            }
            else if (errorCode > 0)
            {
                return FromInt(errorCode);
            }
            // The expected position moves past the stored cell and wraps to the next row at
            // values[0].Length, the width of the first row. Non-numeric cells that do not fail
            // also move it. Example: a 2x2 matrix where only (0,0)=1 and (1,1)=4 are visited, with
            // errorCode 1 and bit 4, ends as [[1,0],[0,4]].
            column = currentColumn + 1;
            if (column == values[0].Length)
            {
                row++;
                column = 0;
            }
        }
        // After the walk, a positive errorCode requires the remaining rows to be zero-filled with
        // bit 4 set, or the call fails.
        if (errorCode > 0 && row < values.Length)
        {
            if (!blankAsZero)
            {
                return FromInt(errorCode);
            }
            double[] line = values[row];
            while (column < line.Length)
            {
                line[column] = 0d;
                column++;
            }
            row++;
            while (row < values.Length)
            {
                line = values[row];
                for (column = 0; column < line.Length; column++)
                {
                    line[column] = 0d;
                }
                row++;
            }
        }
        return null;
    }

    /// <summary>
    /// Reads a range into a two-dimensional array of operands.
    /// </summary>
    public static CellResult FillOperandMatrix(RangeOperand range, ArrayElement[][] values, EvaluationContext2 context, ParseFlags flags, int errorCode)
    {
        // Works like FillMatrix but stores NumberOperand objects, and NumberOperand.Zero for
        // blanks and gaps. Cells it never writes keep whatever the caller placed in the array,
        // which may be null.
        int row = 0;
        int column = 0;
        bool blankAsZero = IsFlagFourSet(flags);
        while (range.MoveNext())
        {
            int currentRow = range.CurrentRow();
            int currentColumn = range.CurrentColumn();
            if (errorCode > 0)
            {
                if (currentRow != row)
                {
                    if (!blankAsZero)
                    {
                        return FromInt(errorCode);
                    }
                    ArrayElement[] line = values[row];
                    while (column < line.Length)
                    {
                        line[column] = NumberOperand.Zero;
                        column++;
                    }
                    row++;
                    while (row < currentRow)
                    {
                        line = values[row];
                        for (column = 0; column < line.Length; column++)
                        {
                            line[column] = NumberOperand.Zero;
                        }
                        row++;
                    }
                    column = 0;
                    if (currentColumn > 0)
                    {
                        line = values[currentRow];
                        while (column < currentColumn)
                        {
                            line[column] = NumberOperand.Zero;
                            column++;
                        }
                    }
                }
                else if (currentColumn > column)
                {
                    if (!blankAsZero)
                    {
                        return FromInt(errorCode);
                    }
                    ArrayElement[] line = values[currentRow];
                    while (column < currentColumn)
                    {
                        line[column] = NumberOperand.Zero;
                        column++;
                    }
                }
            }
            ArrayElement item = range.Current().ToBool(context);
            if (item == null)
            {
                if (blankAsZero)
                {
                    values[currentRow][currentColumn] = NumberOperand.Zero;
                }
                else if (errorCode > 0)
                {
                    return FromInt(errorCode);
                }
                continue;
            }
            if (item.Kind() == OperandKind.Error)
            {
                if (errorCode >= 0)
                {
                    return (CellResult)item;
                }
                continue;
            }
            // The converted NumberOperand itself is stored, not a copy of its value.
            NumberOperand number = item.Simplify(context, flags);
            if (number != null)
            {
                values[currentRow][currentColumn] = number;
            }
            else if (errorCode > 0)
            {
                return FromInt(errorCode);
            }
            column = currentColumn + 1;
            if (column == values[0].Length)
            {
                row++;
                column = 0;
            }
        }
        if (errorCode > 0 && row < values.Length)
        {
            if (!blankAsZero)
            {
                return FromInt(errorCode);
            }
            ArrayElement[] line = values[row];
            while (column < line.Length)
            {
                line[column] = NumberOperand.Zero;
                column++;
            }
            row++;
            while (row < values.Length)
            {
                line = values[row];
                for (column = 0; column < line.Length; column++)
                {
                    line[column] = NumberOperand.Zero;
                }
                row++;
            }
        }
        return null;
    }

    /// <summary>
    /// Resolves a numeric operand.
    /// </summary>
    public static ArrayElement Dereference(ArrayElement operand, EvaluationContext2 context)
    {
        // Only an operand that resolves to a number is returned. Null, blanks, errors and every
        // other kind all become CellResult.ᜆ, so an incoming error's own code is replaced.
        if (operand == null)
        {
            return CellResult.ᜆ;
        }
        operand = operand.ToBool(context);
        if (operand == null)
        {
            return CellResult.ᜆ;
        }
        if (operand.Kind() != OperandKind.Number)
        {
            return CellResult.ᜆ;
        }
        return operand;
    }

    public static ArrayElement ResolveOrBlank(ArrayElement operand, EvaluationContext2 context)
    {
        // If ResolveChain finds nothing usable, CellResult.ᜅ is returned instead of null.
        operand = ResolveChain(operand, context);
        if (operand != null)
        {
            return operand;
        }
        return CellResult.ᜅ;
    }

    public static ArrayElement ResolveChain(ArrayElement operand, EvaluationContext2 context)
    {
        if (operand == null)
        {
            return null;
        }
        OperandKind kind = operand.Kind();
        // Errors pass through unchanged.
        if (kind == OperandKind.Error)
        {
            return operand;
        }
        switch (kind)
        {
            case OperandKind.Name:
            case OperandKind.Reference:
            case OperandKind.Area:
                // A non-zero CheckReference result stops the chain with null.
                if ((int)operand.CheckReference(context) != 0)
                {
                    return null;
                }
                ArrayElement target = operand.GetTarget(context);
                // A target that is the operand itself would recurse forever, so it ends the chain
                // with null.
                if ((object)target == (object)operand)
                {
                    return null;
                }
                // Follows the target through ResolveOrBlank, so nested names and references are
                // followed in turn, and a target that resolves to nothing gives CellResult.ᜅ
                // rather than null.
                return ResolveOrBlank(target, context);
            case OperandKind.Array:
                return operand;
            default:
                // Plain values such as numbers or text are not treated as resolvable here and give
                // null.
                return null;
        }
    }

    /// <summary>
    /// Creates an array of operands from a two-dimensional
    /// array of floating point numbers.
    /// </summary>
    public static ArrayElement[][] WrapOperands(double[][] values)
    {
        // The jagged shape is kept row for row, and every number gets a new NumberOperand, zeros
        // included.
        ArrayElement[][] result = new ArrayElement[values.Length][];
        for (int i = 0; i < values.Length; i++)
        {
            double[] line = values[i];
            ArrayElement[] operands = new ArrayElement[line.Length];
            result[i] = operands;
            for (int j = 0; j < line.Length; j++)
            {
                operands[j] = new NumberOperand(line[j]);
            }
        }
        return result;
    }

    /// <summary>
    /// Determines if two arrays of operands are equal.
    /// </summary>
    public static bool SequenceEquals(ArrayElement[] first, ArrayElement[] second)
    {
        // Null and empty arrays count as equal to each other. Example: null against new
        // ArrayElement[0] gives true, while null against a one-element array gives false.
        if (first == null || first.Length < 1)
        {
            return second == null || second.Length <= 0;
        }
        if (second == null || second.Length < 1)
        {
            return false;
        }
        if (first.Length != second.Length)
        {
            return false;
        }
        for (int i = 0; i < first.Length; i++)
        {
            // Elements are compared in order with ValueEquals; a null on the first side matches
            // only a null on the second.
            if (first[i] == null)
            {
                if (second[i] != null)
                {
                    return false;
                }
            }
            else if (!first[i].ValueEquals(second[i]))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Gets an operand for a real number.
    /// </summary>
    public static ArrayElement FromDouble(double value)
    {
        // NaN and infinities have no cell value, so they become CellResult.jye instead of a number
        // operand.
        if (double.IsNaN(value) || double.IsInfinity(value))
        {
            return CellResult.jye;
        }
        return new NumberOperand(value);
    }

    /// <summary>
    /// Decomposes a parsed range of operands into a 1-dimensional array of operands.
    /// </summary>
    public static ArrayElement[] Flatten(UnionOperand union)
    {
        // Both sides of the union are flattened depth-first, left before right, into a list that
        // is then copied to a typed array. Example: a union of A with a union of B and C gives [A,
        // B, C].
        ArrayList list = new ArrayList();
        AddFlattened(list, union.First());
        AddFlattened(list, union.Second());
        ArrayElement[] result = new ArrayElement[list.Count];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = (ArrayElement)list[i];
        }
        return result;
    }

    /// <summary>
    /// Appends a single operand or the operands composing a parsed range onto
    /// an array list.
    /// </summary>
    public static void AddFlattened(ArrayList list, ArrayElement operand)
    {
        // An operand whose Rank() is 16 is treated as a union and cast to UnionOperand; anything
        // else, null included, is added as one entry.
        if (operand != null && operand.Rank() == 16)
        {
            UnionOperand union = (UnionOperand)operand;
            AddFlattened(list, union.First());
            AddFlattened(list, union.Second());
            return;
        }
        list.Add(operand);
    }

    public static bool IsSpecialType(ArrayElement operand)
    {
        // True only for Reference, Area and Array operands; Name operands give false.
        switch (operand.Kind())
        {
            case OperandKind.Reference:
            case OperandKind.Area:
            case OperandKind.Array:
                return true;
            default:
                return false;
        }
    }

    internal static CellResult FromErrorCode(ErrorValue error)
    {
        return new CellResult(error);
    }

    internal static CellResult FromInt(int code)
    {
        // The code is narrowed to a byte before conversion, so only values from 0 to 255 keep
        // their value; for example, 256 becomes 0.
        return new CellResult(ErrorConverter.FromCode((byte)code));
    }

    internal static CellResult ParseErrorText(string text)
    {
        // Text that is empty or does not start with '#' is rejected at once with CellResult.ᜇ.
        // Callers tell a recognised error from this by testing ErrorCode() against
        // ErrorValue.None.
        if (text.Length == 0)
        {
            return CellResult.ᜇ;
        }
        if (text[0] != '#')
        {
            return CellResult.ᜇ;
        }
        // Each candidate is an exact, case-sensitive match against a string from
        // RecordTableEnumerator.b; text that matches none of them falls through to CellResult.ᜇ.
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
        {
            return CellResult.jyh;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
        {
            return CellResult.jyf;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
        {
            return CellResult.jyg;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
        {
            return CellResult.jyi;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
        {
            return CellResult.jye;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
        {
            return CellResult.ᜅ;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
        {
            return CellResult.ᜆ;
        }
        return CellResult.ᜇ;
    }

    /// <summary>
    /// Protected so that only derived classes can call it.
    /// </summary>
    protected ExpressionHelper()
    {
    }

    #endregion
}
