/*
 * Static helpers for evaluating formulas. They broadcast array items, turn text into numbers,
 * dates and error constants, and build a criteria token from text such as ">=10" and test values
 * against it. They also order values of different kinds, convert argument lists into typed arrays
 * and follow references to what they point at. Most entry points first evaluate each Cell against
 * the FormulaContext, so callers may pass unevaluated expressions. ParseCriteria sets a token's
 * right operand, and MatchesCriteria later sets its left operand and evaluates it. Failures come
 * back as ErrorConstant values, not exceptions; the ConvertArguments and matrix FillValues
 * overloads return null on success.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal abstract partial class FormulaEvaluator2
{
    /// <summary>
    /// Returns the item at (row, column). A single row or a single column is repeated across
    /// indices past its end; any other out-of-range index gives NotAvailable. Example: in a 1x3
    /// array, (2, 1) has row 2 ≥ 1 and rowCount 1, so column 1 &lt; 3 gives GetItem(0, 1). In a 2x2
    /// array, (0, 5) gives NotAvailable. A null array gives null.
    /// </summary>
    public static Cell GetArrayItem(Expression array, FormulaContext context, BindingOptions options, int row, int column)
    {
        if (array == null)
        {
            return null;
        }
        int rowCount = array.GetRowCount();
        int columnCount = array.GetColumnCount();
        if (row < rowCount)
        {
            if (column < columnCount)
            {
                return array.GetItem(row, column);
            }
            // The column is past the end, but the row is in range. Only a one-column array repeats
            // its column here, so 3x1 at (2, 4) reads (2, 0).
            if (columnCount != 1)
            {
                return ErrorConstant.NotAvailable;
            }
            return array.GetItem(row, 0);
        }
        // The row is past the end. Only a one-row array can be repeated, and the column is then
        // checked the same way against that single row.
        if (rowCount != 1)
        {
            return ErrorConstant.NotAvailable;
        }
        if (column < columnCount)
        {
            return array.GetItem(0, column);
        }
        if (columnCount != 1)
        {
            return ErrorConstant.NotAvailable;
        }
        return array.GetItem(0, 0);
    }

    /// <summary>
    /// Looks the text up with the workbook's format settings. A DateTime result becomes a serial
    /// number through context.DateToNumber, and a numeric result becomes a NumberLiteral. No match,
    /// or a match of any other kind, gives null, which callers read as "not a number".
    /// </summary>
    public static NumberLiteral ParseNumber(string text, FormulaContext context)
    {
        LookupResult result = ValueResolver.FindEntryInContext(text, context.GetWorkbook().GetFormatSettings());
        if (result == null)
        {
            return null;
        }
        ValueKind6 kind = result.GetKind();
        if (kind == ValueKind6.DateTime)
        {
            return context.DateToNumber((DateTime)result.GetValue());
        }
        if (kind == ValueKind6.Number)
        {
            return new NumberLiteral((double)result.GetValue());
        }
        return null;
    }

    /// <summary>
    /// Same lookup as ParseNumber, but only DateTime results are accepted. Text that resolves to a
    /// plain number gives null here, whereas ParseNumber would return it.
    /// </summary>
    public static NumberLiteral ParseDate(string text, FormulaContext context)
    {
        LookupResult result = ValueResolver.FindEntryInContext(text, context.GetWorkbook().GetFormatSettings());
        if (result == null)
        {
            return null;
        }
        if (result.GetKind() == ValueKind6.DateTime)
        {
            return context.DateToNumber((DateTime)result.GetValue());
        }
        return null;
    }

    /// <summary>
    /// Builds a criteria token from a value. A null value gives a token whose right operand is
    /// Zero2. A non-string value is used as the operand as it stands, and an empty string gives
    /// Empty2. For other text, the leading '&lt;', '=' or '&gt;' characters pick the token type and
    /// how many characters to skip. The rest is tried as a number, then against two boolean
    /// strings, then as an error name, and otherwise kept as text. Example "&gt;=10": '&gt;' then
    /// '=' gives ArrayResult with start 2, and "10" parses to NumberLiteral 10.
    /// </summary>
    public static FormulaToken4 ParseCriteria(Cell value, FormulaContext context)
    {
        FormulaToken4 token;
        if (value != null)
        {
            value = value.Evaluate(context);
        }
        if (value == null)
        {
            token = new ErrorResult();
            token.SetRightOperand(NumberLiteral.Zero2, false);
            return token;
        }
        if (value.GetValueKind() != ValueKind2.String)
        {
            token = new ErrorResult();
            token.SetRightOperand(value, false);
            return token;
        }
        string text = ((StringOperand)value).Text;
        if (text.Equals(""))
        {
            token = new ErrorResult();
            token.SetRightOperand(StringOperand.Empty2, false);
            return token;
        }
        int start;
        // Text with no leading operator, such as "apple", falls to the default case with start 0,
        // so the whole text becomes the operand of an ErrorResult token.
        switch (text[0])
        {
            case '<':
                // A lone "<" cannot be followed by a second character, so it takes the
                // one-character path and then ends at the length check below.
                if (text.Length <= 1)
                {
                    token = new NumberErrorResult();
                    start = 1;
                }
                else if (text[1] == '=')
                {
                    token = new RangeResult();
                    start = 2;
                }
                else if (text[1] == '>')
                {
                    token = new RowResult();
                    start = 2;
                }
                else
                {
                    token = new NumberErrorResult();
                    start = 1;
                }
                break;
            case '=':
                token = new ErrorResult();
                start = 1;
                break;
            case '>':
                if (text.Length > 1 && text[1] == '=')
                {
                    token = new ArrayResult();
                    start = 2;
                }
                else
                {
                    token = new NullErrorResult();
                    start = 1;
                }
                break;
            default:
                token = new ErrorResult();
                start = 0;
                break;
        }
        // Text that is only an operator, such as "<=" or ">", returns a token whose right operand
        // was never set. MatchesCriteria then sees a null criterion and treats it through its
        // code-14 rule.
        if (start >= text.Length)
        {
            return token;
        }
        string operandText = text.Substring(start);
        Cell operand = ParseNumber(operandText, context);
        if (operand == null)
        {
            // Upper-casing makes the boolean comparisons below insensitive to case.
            string upperText = operandText.ToUpper();
            if (upperText.Equals(RecordTableEnumerator.b("", 3)))
            {
                operand = BoolToken.True;
            }
            else if (upperText.Equals(RecordTableEnumerator.b("", 3)))
            {
                operand = BoolToken.False;
            }
            else
            {
                // ParseError gives NoError for text that doesn't start with '#' or isn't a known
                // name. Only a real error name becomes an error operand; anything else stays text.
                ErrorConstant error = ParseError(operandText);
                if (error.ErrorCode() != CalcError.None)
                {
                    operand = error;
                }
                else
                {
                    StringOperand textOperand = new StringOperand(operandText);
                    // Only tokens reporting code 11 or 14 get their text operand bound to the
                    // context. The operand of every other token type is left unbound.
                    byte code = token.GetTokenCode();
                    if (code == 11 || code == 14)
                    {
                        textOperand.Bind(context);
                    }
                    operand = textOperand;
                }
            }
        }
        token.SetRightOperand(operand, false);
        return token;
    }

    /// <summary>
    /// Builds a new FormulaContext from the caller's context and gives that new instance, not the
    /// caller's, to WriteCell.
    /// </summary>
    public static void WriteRecord(CellRecord3 record, FormulaContext context)
    {
        FormulaContext recordContext = new FormulaContext(context);
        record.WriteCell(recordContext);
    }

    /// <summary>
    /// A formula record that reports it needs recalculation is recalculated under a new
    /// FormulaContext. Every other record returns its cached value, and a null record gives null.
    /// </summary>
    public static Cell GetRecordValue(CellRecord3 record, FormulaContext context)
    {
        if (record == null)
        {
            return null;
        }
        if (record.IsFormula() && record.NeedsRecalculation(context))
        {
            return record.Recalculate(new FormulaContext(context));
        }
        return record.GetCachedValue(context);
    }

    public static Cell CreateValue(DateTime date, FormulaContext context)
    {
        return context.DateToNumber(date);
    }

    /// <summary>
    /// Maps a .NET value to a cell. CalcError is tested before the type-code switch so it always
    /// becomes an ErrorConstant. Zero ints and doubles return the shared Zero2 instead of a new
    /// literal. A string that names a known error becomes that error constant. Type codes not
    /// listed, such as Int64 or Decimal, fall to the default case and become text through ToString.
    /// A null value gives null.
    /// </summary>
    public static Cell CreateValue(object value, FormulaContext context)
    {
        if (value == null)
        {
            return null;
        }
        if (value is CalcError)
        {
            return CreateError((CalcError)value);
        }
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Boolean:
                if ((bool)value)
                {
                    return BoolToken.True;
                }
                return BoolToken.False;

            case TypeCode.Int32:
            {
                int number = (int)value;
                if (number != 0)
                {
                    return new NumberLiteral(number);
                }
                return NumberLiteral.Zero2;
            }
            case TypeCode.Double:
            {
                double number = (double)value;
                if (number != 0.0)
                {
                    return new NumberLiteral(number);
                }
                return NumberLiteral.Zero2;
            }
            case TypeCode.DateTime:
                return CreateValue((DateTime)value, context);

            case TypeCode.String:
            {
                ErrorConstant error = ParseError((string)value);
                if (error.ErrorCode() != CalcError.None)
                {
                    return error;
                }
                return new StringOperand((string)value);
            }
            default:
                return new StringOperand(value.ToString());
        }
    }

    /// <summary>
    /// Evaluates both sides, so references or formulas compare by their current values, and then
    /// hands off to the context-free overload.
    /// </summary>
    public static int Compare(Cell left, Cell right, FormulaContext context, bool useMatching)
    {
        if (left != null)
        {
            left = left.Evaluate(context);
        }
        if (right != null)
        {
            right = right.Evaluate(context);
        }
        return Compare(left, right, useMatching);
    }

    /// <summary>
    /// Three-way ordering across value kinds: numbers sort below strings, and strings sort below
    /// booleans. The branches are consistent in both directions; for example, a boolean on the left
    /// against a string on the right gives 1. A null side is compared with CompareToEmpty. Strings
    /// are compared ignoring case, so the result may be any negative or positive number, not only
    /// -1 or 1. Kinds not handled are logged and give -1.
    /// </summary>
    public static int Compare(Cell left, Cell right, bool useMatching)
    {
        if (left == null)
        {
            if (right != null)
            {
                // The result is negated because CompareToEmpty measures its argument against
                // empty. Example: left null and right 5, so CompareToEmpty(5) = 1 and the result
                // is -1, meaning empty sorts first.
                return -CompareToEmpty(right);
            }
            return 0;
        }
        if (right == null)
        {
            return CompareToEmpty(left);
        }
        switch (right.GetValueKind())
        {
            case ValueKind2.Boolean:
                return CompareToBool(left, ((BoolToken)right).BoolValue());

            case ValueKind2.String:
                switch (left.GetValueKind())
                {
                    case ValueKind2.Boolean:
                        return 1;

                    case ValueKind2.String:
                        // With useMatching, IsSameAs can report equality first. When it doesn't,
                        // the culture-sensitive, case-insensitive string.Compare decides the
                        // order.
                        if (useMatching && ((StringOperand)left).IsSameAs((StringOperand)right))
                        {
                            return 0;
                        }
                        return string.Compare((string)left.GetValue(), (string)right.GetValue(), true);

                    case ValueKind2.Number:
                        return -1;

                    default:
                        Logger.Warn("由于尝试比较一个缺失的亿⌐刱胳璕￨涛Ⅲ◊↕焕椤燊滂˛颗指说呜恋署怣郎功住三022." + left.GetValueKind());
                        return -1;
                }

            case ValueKind2.Number:
                return CompareToNumber(left, ((NumberLiteral)right).Value());

            default:
                Logger.Warn("尝试比较缺失的卩˷⚊恼搾蔒㈔剘㈖剘㈘剘㈚䶜㈞剘㈠剘㈐。ＦС：一ＬＳＳ.部是谉㊤浂речьść Ⲉҥ第何是一确的．." + right.GetValueKind());
                return -1;
        }
    }

    /// <summary>
    /// Orders a value against a number. Booleans and strings always rank above numbers.
    /// NumericComparer.AreEqual is checked before the strict comparisons, so values it counts as
    /// equal give 0 even if they differ slightly. The final return 0 is reached only when neither
    /// &gt; nor &lt; holds, as with NaN.
    /// </summary>
    private static int CompareToNumber(Cell value, double number)
    {
        switch (value.GetValueKind())
        {
            case ValueKind2.Boolean:
            case ValueKind2.String:
                return 1;

            case ValueKind2.Number:
            {
                double own = ((NumberLiteral)value).Value();
                if (NumericComparer.AreEqual(own, number))
                {
                    return 0;
                }
                if (own > number)
                {
                    return 1;
                }
                if (own < number)
                {
                    return -1;
                }
                return 0;
            }
            default:
                Logger.Warn("尝试比较缺失的油%汄韫戁幛挹爨胲￭浭颏º¹²³¼½¾ҥ一第何是一确的．指说一ＬＳＳ.部时少玎碶箄nπé ﷤ﷹ··߿一X" + value.GetValueKind());
                return -1;
        }
    }

    /// <summary>
    /// Orders a value against a boolean, with false below true. Example: value true and flag false
    /// differ, and !flag is true, so the result is 1. Strings and numbers always rank below
    /// booleans.
    /// </summary>
    private static int CompareToBool(Cell value, bool flag)
    {
        switch (value.GetValueKind())
        {
            case ValueKind2.Boolean:
                if (flag == ((BoolToken)value).BoolValue())
                {
                    return 0;
                }
                if (!flag)
                {
                    return 1;
                }
                return -1;

            case ValueKind2.String:
            case ValueKind2.Number:
                return -1;

            default:
                Logger.Warn("比较时试图进行缺失的习扁埉塷Ⅱ会姵婅⏢◢。指时少玎碶箄ＦС：一ＬＳＳ.¡¢£¤¥¦§¨©ª«¬­®¯°±²″φ▒◐．21." + value.GetValueKind());
                return -1;
        }
    }

    /// <summary>
    /// Compares a value with an empty cell, which counts as equal to false, "" and 0. Example: true
    /// gives 1, -3 gives -1 and "" gives 0. Kinds not handled are logged and give 1, unlike the
    /// other helpers, which give -1.
    /// </summary>
    private static int CompareToEmpty(Cell value)
    {
        switch (value.GetValueKind())
        {
            case ValueKind2.Boolean:
                if (((BoolToken)value).BoolValue())
                {
                    return 1;
                }
                return 0;

            case ValueKind2.String:
            {
                string text = (string)value.GetValue();
                if (!text.Equals(""))
                {
                    return 1;
                }
                return 0;
            }
            case ValueKind2.Number:
            {
                double number = ((NumberLiteral)value).Value();
                if (number < 0.0)
                {
                    return -1;
                }
                if (number > 0.0)
                {
                    return 1;
                }
                return 0;
            }
            default:
                Logger.Warn("尝试对缺失的希╗☉♦♥◆𞧱换扮止时少玎碶箄ＦС：一ＬＳＳ.． .。）後．手о．圆．ｏ。綉．ÿ．∷．…．εē八－一部⾝is．" + value.GetValueKind());
                return 1;
        }
    }

    /// <summary>
    /// Tests one value against a token built by ParseCriteria. Both sides are evaluated first.
    /// Blank values, missing criteria, errors and mismatched kinds are decided directly, and only
    /// token codes 11 and 14 can match in those cases. Every other pairing is placed into the
    /// token's left operand and the token is evaluated; only a Boolean true result counts as a
    /// match. The token is changed by each call, so reusing it overwrites the previous left
    /// operand.
    /// </summary>
    public static bool MatchesCriteria(Cell value, FormulaToken4 criteria, FormulaContext context)
    {
        Cell criterion = criteria.GetRightOperand();
        if (criterion != null)
        {
            criterion = criterion.Evaluate(context);
        }
        if (value != null)
        {
            value = value.Evaluate(context);
        }
        if (value == null)
        {
            return MatchesEmpty(criterion, criteria.GetTokenCode());
        }
        if (criterion == null)
        {
            // A value is present but the criterion has no operand, as after a bare ">". Only a
            // code-14 token matches.
            return criteria.GetTokenCode() == 14;
        }
        switch (value.GetValueKind())
        {
            // An error value can match only an error criterion. Code 11 needs the same error code,
            // code 14 needs a different one, and any other token gives false. A non-error
            // criterion matches only under code 14.
            case ValueKind2.Error:
                if (criterion.GetValueKind() != ValueKind2.Error)
                {
                    return criteria.GetTokenCode() == 14;
                }
                if (criteria.GetTokenCode() == 11)
                {
                    return ((ErrorConstant)criterion).ErrorCode() == ((ErrorConstant)value).ErrorCode();
                }
                if (criteria.GetTokenCode() == 14)
                {
                    return ((ErrorConstant)criterion).ErrorCode() != ((ErrorConstant)value).ErrorCode();
                }
                return false;

            case ValueKind2.Boolean:
                switch (criterion.GetValueKind())
                {
                    case ValueKind2.Boolean:
                        break;

                    // A boolean tested against a text criterion is replaced by a StringOperand.
                    // Both sides are then text and pass the kind check below before the token is
                    // evaluated.
                    case ValueKind2.String:
                        if (((BoolToken)value).BoolValue())
                        {
                            value = new StringOperand(RecordTableEnumerator.b("", 4));
                        }
                        else
                        {
                            value = new StringOperand(RecordTableEnumerator.b("", 4));
                        }
                        break;

                    default:
                        return criteria.GetTokenCode() == 14;
                }
                break;

            case ValueKind2.String:
                switch (criterion.GetValueKind())
                {
                    case ValueKind2.String:
                    {
                        // Text against text under code 11 or 14 is decided by IsSameAs. Any other
                        // token code breaks out and is evaluated as text ordering.
                        byte code = criteria.GetTokenCode();
                        if (code == 11)
                        {
                            return ((StringOperand)criterion).IsSameAs((StringOperand)value);
                        }
                        if (code == 14)
                        {
                            return !((StringOperand)criterion).IsSameAs((StringOperand)value);
                        }
                        break;
                    }
                    case ValueKind2.Number:
                    {
                        // Text against a numeric criterion under code 11 parses the text first, so
                        // "12" matches 12 within NumericComparer's tolerance. Text that doesn't
                        // parse gives false. Under code 14 the result is always true, and under
                        // other codes always false.
                        if (criteria.GetTokenCode() != 11)
                        {
                            return criteria.GetTokenCode() == 14;
                        }
                        NumberLiteral number = ParseNumber(((StringOperand)value).Text, context);
                        if (number == null)
                        {
                            return false;
                        }
                        return NumericComparer.AreEqual(number.Value(), ((NumberLiteral)criterion).Value());
                    }
                    default:
                        return criteria.GetTokenCode() == 14;
                }
                break;
        }
        // Any remaining pairing of different kinds, such as the number 5 against the text "x",
        // matches only under code 14 and is never given to the token.
        if (value.GetValueKind() != criterion.GetValueKind())
        {
            return criteria.GetTokenCode() == 14;
        }
        criteria.SetLeftOperand(value, false);
        Cell result = criteria.Evaluate(context);
        if (result.GetValueKind() != ValueKind2.Boolean)
        {
            return false;
        }
        return ((BoolToken)result).BoolValue();
    }

    /// <summary>
    /// Handles a blank value. Code 11 matches only a missing criterion or an empty-string
    /// criterion. Code 14 matches exactly the opposite cases, so any non-string criterion counts as
    /// non-empty. Example: blank against the number 0 under code 11 gives false. Every other code
    /// gives false.
    /// </summary>
    private static bool MatchesEmpty(Cell criterion, byte operatorCode)
    {
        if (operatorCode == 11)
        {
            if (criterion == null)
            {
                return true;
            }
            if (criterion.GetValueKind() != ValueKind2.String)
            {
                return false;
            }
            return "".Equals(((StringOperand)criterion).Text);
        }
        if (operatorCode == 14)
        {
            if (criterion == null)
            {
                return false;
            }
            if (criterion.GetValueKind() != ValueKind2.String)
            {
                return true;
            }
            return !"".Equals(((StringOperand)criterion).Text);
        }
        return false;
    }

    /// <summary>
    /// Tests one bit of the flags. ToNumber also receives these flags, and the conversion helpers
    /// below read the Blanks bit.
    /// </summary>
    public static bool IncludesBooleans(ArrayFlags flags)
    {
        return (flags & ArrayFlags.Booleans) != 0;
    }

    public static bool IncludesText(ArrayFlags flags)
    {
        return (flags & ArrayFlags.Text) != 0;
    }

    /// <summary>
    /// When this bit is set, blank cells become 0 in the numeric conversions and in FillValues;
    /// when it is clear, they fail or are skipped.
    /// </summary>
    public static bool IncludesBlanks(ArrayFlags flags)
    {
        return (flags & ArrayFlags.Blanks) != 0;
    }

    /// <summary>
    /// Converts args[offset] through args[offset + values.Length - 1] to doubles, so args must hold
    /// at least that many entries. An error argument is returned unchanged, and a failed ToNumber
    /// gives ValueError. A blank becomes 0 only when the Blanks flag is set; otherwise it gives
    /// ValueError. The method stops at the first failure, so earlier slots may already be written,
    /// and it returns null when every slot was filled.
    /// </summary>
    public static ErrorConstant ConvertArguments(Cell[] args, FormulaContext context, int offset, double[] values, ArrayFlags flags)
    {
        for (int i = 0; i < values.Length; i++)
        {
            Cell arg = args[i + offset];
            if (arg != null)
            {
                arg = arg.Evaluate(context);
            }
            if (arg != null)
            {
                if (arg.GetValueKind() == ValueKind2.Error)
                {
                    return (ErrorConstant)arg;
                }
                NumberLiteral number = arg.ToNumber(context, flags);
                if (number == null)
                {
                    return ErrorConstant.ValueError;
                }
                values[i] = number.Value();
            }
            else
            {
                if (!IncludesBlanks(flags))
                {
                    return ErrorConstant.ValueError;
                }
                values[i] = 0.0;
            }
        }
        return null;
    }

    /// <summary>
    /// Boolean version of the loop above. It takes no flags, a blank always becomes false, and a
    /// failed ToBool gives ValueError.
    /// </summary>
    public static ErrorConstant ConvertArguments(Cell[] args, FormulaContext context, int offset, bool[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            Cell arg = args[i + offset];
            if (arg != null)
            {
                arg = arg.Evaluate(context);
            }
            if (arg != null)
            {
                if (arg.GetValueKind() == ValueKind2.Error)
                {
                    return (ErrorConstant)arg;
                }
                BoolToken flag = arg.ToBool(context);
                if (flag == null)
                {
                    return ErrorConstant.ValueError;
                }
                values[i] = flag.BoolValue();
            }
            else
            {
                values[i] = false;
            }
        }
        return null;
    }

    /// <summary>
    /// Text version of the loop. A blank always becomes "", and a failed ToText gives ValueError.
    /// </summary>
    public static ErrorConstant ConvertArguments(Cell[] args, FormulaContext context, int offset, string[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            Cell arg = args[i + offset];
            if (arg != null)
            {
                arg = arg.Evaluate(context);
            }
            if (arg != null)
            {
                if (arg.GetValueKind() == ValueKind2.Error)
                {
                    return (ErrorConstant)arg;
                }
                StringOperand text = arg.ToText(context);
                if (text == null)
                {
                    return ErrorConstant.ValueError;
                }
                values[i] = text.Text;
            }
            else
            {
                values[i] = "";
            }
        }
        return null;
    }

    /// <summary>
    /// Date version of the loop. Each argument is converted with booleans, text and blanks all
    /// allowed, whatever the flags are. The number must then pass context.IsValidDate, or the
    /// result is NumError. Here flags decides only what happens to blanks: they become the date for
    /// serial 0 when Blanks is set, and NotAvailable otherwise, not ValueError as in the double
    /// version.
    /// </summary>
    public static ErrorConstant ConvertArguments(Cell[] args, FormulaContext context, int offset, DateTime[] values, ArrayFlags flags)
    {
        for (int i = 0; i < values.Length; i++)
        {
            Cell arg = args[i + offset];
            if (arg != null)
            {
                arg = arg.Evaluate(context);
            }
            if (arg != null)
            {
                if (arg.GetValueKind() == ValueKind2.Error)
                {
                    return (ErrorConstant)arg;
                }
                NumberLiteral number = arg.ToNumber(context, ArrayFlags.Booleans | ArrayFlags.Text | ArrayFlags.Blanks);
                if (number == null)
                {
                    return ErrorConstant.ValueError;
                }
                if (!context.IsValidDate(number.Value()))
                {
                    return ErrorConstant.NumError;
                }
                values[i] = context.FromSerialNumber(number.Value());
            }
            else
            {
                if (!IncludesBlanks(flags))
                {
                    return ErrorConstant.NotAvailable;
                }
                values[i] = context.FromSerialNumber(0.0);
            }
        }
        return null;
    }

    /// <summary>
    /// Builds ArrayItems. Blanks and any kind other than text or number give NumError. Text is
    /// parsed by the ArrayItem constructor, and any exception it throws becomes NumError. Every
    /// text item must share the key of the first text item. Example: keys A, A, B fail at the third
    /// item. Numbers are wrapped with a second argument of 0.0, and their keys are neither checked
    /// nor used to set the shared key.
    /// </summary>
    public static ErrorConstant ConvertArguments(Cell[] args, FormulaContext context, int offset, ArrayItem[] values)
    {
        string key = null;
        for (int i = 0; i < values.Length; i++)
        {
            Cell arg = args[i + offset];
            if (arg != null)
            {
                arg = arg.Evaluate(context);
            }
            if (arg == null)
            {
                return ErrorConstant.NumError;
            }
            switch (arg.GetValueKind())
            {
                case ValueKind2.Error:
                    return (ErrorConstant)arg;

                case ValueKind2.String:
                    try
                    {
                        values[i] = new ArrayItem(((StringOperand)arg).Text);
                        if (key == null)
                        {
                            key = values[i].GetKey();
                        }
                        if (!key.Equals(values[i].GetKey()))
                        {
                            return ErrorConstant.NumError;
                        }
                    }
                    catch
                    {
                        return ErrorConstant.NumError;
                    }
                    break;

                case ValueKind2.Number:
                    values[i] = new ArrayItem(((NumberLiteral)arg).Value(), 0.0);
                    break;

                default:
                    return ErrorConstant.NumError;
            }
        }
        return null;
    }

    /// <summary>
    /// Converts each argument to an Expression without evaluating it first, so the error check sees
    /// only arguments that are already errors. An expression whose element kind is Error returns
    /// its first item. A missing argument returns CreateError(missingError) when missingError is
    /// positive; otherwise its slot is left as it was.
    /// </summary>
    public static ErrorConstant ConvertArguments(Cell[] args, FormulaContext context, int offset, Expression[] values, BindingOptions options, int missingError)
    {
        for (int i = 0; i < values.Length; i++)
        {
            Cell arg = args[i + offset];
            if (arg != null)
            {
                if (arg.GetValueKind() == ValueKind2.Error)
                {
                    return (ErrorConstant)arg;
                }
                values[i] = arg.ToExpression(context, options);
                if (values[i].GetElementKind() == ValueKind2.Error)
                {
                    return (ErrorConstant)values[i].GetItem(0, 0);
                }
            }
            else if (missingError > 0)
            {
                return CreateError(missingError);
            }
        }
        return null;
    }

    /// <summary>
    /// Flattens each argument into a number list as long as its expression. With keepPositions, the
    /// list is pre-filled with fillValue so skipped items keep their place. FillValues returns
    /// either an error or the count of positions used. When missingError is 0, the list is cut down
    /// to that count. Example: five cells, two of which FillValues skips, with keepPositions false,
    /// give count 3 and a three-element list. A missing argument with missingError ≤ 0 leaves
    /// values[i] as it was.
    /// </summary>
    public static ErrorConstant ConvertArguments(Cell[] args, FormulaContext context, int offset, double[][] values, ArrayFlags flags, int missingError, bool keepPositions, double fillValue)
    {
        for (int i = 0; i < values.Length; i++)
        {
            Cell arg = args[i + offset];
            if (arg == null)
            {
                if (missingError > 0)
                {
                    return CreateError(missingError);
                }
                continue;
            }
            if (arg.GetValueKind() == ValueKind2.Error)
            {
                return (ErrorConstant)arg;
            }
            Expression expression = arg.ToExpression(context, BindingOptions.AsArray);
            if (expression.GetElementKind() == ValueKind2.Error)
            {
                return (ErrorConstant)expression.GetItem(0, 0);
            }
            double[] numbers = new double[expression.GetLength()];
            if (keepPositions)
            {
                for (int j = 0; j < numbers.Length; j++)
                {
                    numbers[j] = fillValue;
                }
            }
            // Moves the expression back to its start so that the MoveNext loop in FillValues
            // visits every item.
            expression.Reset();
            Cell count = FillValues(expression, numbers, context, flags, missingError, keepPositions);
            if (count.GetValueKind() == ValueKind2.Error)
            {
                return (ErrorConstant)count;
            }
            if (missingError == 0)
            {
                int length = (int)((NumberLiteral)count).Value();
                if (length < numbers.Length)
                {
                    double[] trimmed = new double[length];
                    Array.Copy(numbers, 0, trimmed, 0, length);
                    numbers = trimmed;
                }
            }
            values[i] = numbers;
        }
        return null;
    }

    /// <summary>
    /// Matrix version of the conversion: each argument becomes a grid shaped like its expression.
    /// Pre-filling with fillValue happens only when missingError ≤ 0. With a positive missingError,
    /// FillValues either writes or zero-fills every cell, or it returns an error.
    /// </summary>
    public static ErrorConstant ConvertArguments(Cell[] args, FormulaContext context, int offset, double[][][] values, ArrayFlags flags, int missingError, double fillValue)
    {
        for (int i = 0; i < values.Length; i++)
        {
            Cell arg = args[i + offset];
            if (arg == null)
            {
                if (missingError > 0)
                {
                    return CreateError(missingError);
                }
                continue;
            }
            if (arg.GetValueKind() == ValueKind2.Error)
            {
                return (ErrorConstant)arg;
            }
            Expression expression = arg.ToExpression(context, BindingOptions.AsArray);
            if (expression.GetElementKind() == ValueKind2.Error)
            {
                return (ErrorConstant)expression.GetItem(0, 0);
            }
            double[][] matrix = new double[expression.GetRowCount()][];
            int columnCount = expression.GetColumnCount();
            for (int row = 0; row < matrix.Length; row++)
            {
                matrix[row] = new double[columnCount];
                if (missingError <= 0)
                {
                    for (int column = 0; column < columnCount; column++)
                    {
                        matrix[row][column] = fillValue;
                    }
                }
            }
            expression.Reset();
            ErrorConstant error = FillValues(expression, matrix, context, flags, missingError);
            if (error != null)
            {
                return error;
            }
            values[i] = matrix;
        }
        return null;
    }

    /// <summary>
    /// Copies an expression's items into values in enumeration order. missingError &gt; 0 turns a
    /// blank or an item that cannot be converted into that error. missingError = 0 passes on item
    /// errors and skips the other two. A negative missingError skips errors as well. keepPositions
    /// makes each skipped item still use a slot, and blanks become 0 when the Blanks flag is set.
    /// Example: items [1, blank, 2] with no flags, 0 and false give values[0] = 1, values[1] = 2
    /// and count 2. values must be at least as long as the number of slots used.
    /// </summary>
    public static Cell FillValues(Expression expression, double[] values, FormulaContext context, ArrayFlags flags, int missingError, bool keepPositions)
    {
        int count = 0;
        bool blanksAsZero = IncludesBlanks(flags);
        while (expression.MoveNext())
        {
            Cell item = expression.Current().Evaluate(context);
            if (item == null)
            {
                if (blanksAsZero)
                {
                    values[count++] = 0.0;
                }
                else if (missingError > 0)
                {
                    return CreateError(missingError);
                }
                else if (keepPositions)
                {
                    count++;
                }
            }
            else if (item.GetValueKind() == ValueKind2.Error)
            {
                if (missingError >= 0)
                {
                    return item;
                }
                if (keepPositions)
                {
                    count++;
                }
            }
            else
            {
                NumberLiteral number = item.ToNumber(context, flags);
                if (number != null)
                {
                    values[count++] = number.Value();
                }
                else if (missingError > 0)
                {
                    return CreateError(missingError);
                }
                else if (keepPositions)
                {
                    count++;
                }
            }
        }
        // Fewer slots were used than values holds. With a positive missingError, the rest is
        // padded with zeros when blanks count as zero, and otherwise the result is an error. With
        // keepPositions, the whole length is reported as used.
        if (count < values.Length)
        {
            if (missingError > 0)
            {
                if (!blanksAsZero)
                {
                    return CreateError(missingError);
                }
                while (count < values.Length)
                {
                    values[count] = 0.0;
                    count++;
                }
            }
            else if (keepPositions)
            {
                count = values.Length;
            }
        }
        return new NumberLiteral(count);
    }

    /// <summary>
    /// Writes each item to the cell named by CurrentRow and CurrentColumn, so the enumeration can
    /// skip cells. With a positive missingError, row and column track the next cell expected, and
    /// any cells the enumeration jumped over are zero-filled. If blanks don't count as zero, such a
    /// gap is an error instead. Example: in a 2x3 grid with (0, 1) expected and the next item at
    /// (1, 0), cells (0, 1) and (0, 2) become 0. With missingError ≤ 0 there is no gap tracking,
    /// and cells not visited keep the caller's fill.
    /// </summary>
    public static ErrorConstant FillValues(Expression expression, double[][] values, FormulaContext context, ArrayFlags flags, int missingError)
    {
        int row = 0;
        int column = 0;
        bool blanksAsZero = IncludesBlanks(flags);
        while (expression.MoveNext())
        {
            int currentRow = expression.CurrentRow();
            int currentColumn = expression.CurrentColumn();
            if (missingError > 0)
            {
                if (currentRow != row)
                {
                    if (!blanksAsZero)
                    {
                        return CreateError(missingError);
                    }
                    double[] rest = values[row];
                    for (; column < rest.Length; column++)
                    {
                        rest[column] = 0.0;
                    }
                    for (row++; row < currentRow; row++)
                    {
                        double[] skipped = values[row];
                        for (column = 0; column < skipped.Length; column++)
                        {
                            skipped[column] = 0.0;
                        }
                    }
                    column = 0;
                    if (currentColumn > 0)
                    {
                        double[] current = values[currentRow];
                        for (; column < currentColumn; column++)
                        {
                            current[column] = 0.0;
                        }
                    }
                }
                else if (currentColumn > column)
                {
                    if (!blanksAsZero)
                    {
                        return CreateError(missingError);
                    }
                    double[] current = values[currentRow];
                    for (; column < currentColumn; column++)
                    {
                        current[column] = 0.0;
                    }
                }
            }
            Cell item = expression.Current().Evaluate(context);
            if (item == null)
            {
                if (blanksAsZero)
                {
                    values[currentRow][currentColumn] = 0.0;
                }
                else if (missingError > 0)
                {
                    return CreateError(missingError);
                }
                // Blank and error items continue without moving the expected position forward.
                // Only an item that reaches the ToNumber step advances row and column.
                continue;
            }
            if (item.GetValueKind() == ValueKind2.Error)
            {
                if (missingError >= 0)
                {
                    return (ErrorConstant)item;
                }
                continue;
            }
            NumberLiteral number = item.ToNumber(context, flags);
            if (number != null)
            {
                values[currentRow][currentColumn] = number.Value();
            }
            else if (missingError > 0)
            {
                return CreateError(missingError);
            }
            // Moves the expected position past this item and wraps to the next row at the width of
            // row 0. Example: in a width of 3, an item at (0, 2) makes the next expected cell (1,
            // 0).
            column = currentColumn + 1;
            if (column == values[0].Length)
            {
                row++;
                column = 0;
            }
        }
        // Trailing cells the enumeration never reached are zero-filled, or they give an error when
        // blanks don't count as zero. This happens only with a positive missingError.
        if (missingError > 0 && row < values.Length)
        {
            if (!blanksAsZero)
            {
                return CreateError(missingError);
            }
            double[] rest = values[row];
            for (; column < rest.Length; column++)
            {
                rest[column] = 0.0;
            }
            for (row++; row < values.Length; row++)
            {
                double[] remaining = values[row];
                for (column = 0; column < remaining.Length; column++)
                {
                    remaining[column] = 0.0;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Same walk and gap handling as the double[][] overload, but the grid holds Cell objects. Gaps
    /// and blanks receive the shared Zero2, and converted items receive the NumberLiteral returned
    /// by ToNumber. Cells that are never written stay null.
    /// </summary>
    public static ErrorConstant FillValues(Expression expression, Cell[][] values, FormulaContext context, ArrayFlags flags, int missingError)
    {
        int row = 0;
        int column = 0;
        bool blanksAsZero = IncludesBlanks(flags);
        while (expression.MoveNext())
        {
            int currentRow = expression.CurrentRow();
            int currentColumn = expression.CurrentColumn();
            if (missingError > 0)
            {
                if (currentRow != row)
                {
                    if (!blanksAsZero)
                    {
                        return CreateError(missingError);
                    }
                    Cell[] rest = values[row];
                    for (; column < rest.Length; column++)
                    {
                        rest[column] = NumberLiteral.Zero2;
                    }
                    for (row++; row < currentRow; row++)
                    {
                        Cell[] skipped = values[row];
                        for (column = 0; column < skipped.Length; column++)
                        {
                            skipped[column] = NumberLiteral.Zero2;
                        }
                    }
                    column = 0;
                    if (currentColumn > 0)
                    {
                        Cell[] current = values[currentRow];
                        for (; column < currentColumn; column++)
                        {
                            current[column] = NumberLiteral.Zero2;
                        }
                    }
                }
                else if (currentColumn > column)
                {
                    if (!blanksAsZero)
                    {
                        return CreateError(missingError);
                    }
                    Cell[] current = values[currentRow];
                    for (; column < currentColumn; column++)
                    {
                        current[column] = NumberLiteral.Zero2;
                    }
                }
            }
            Cell item = expression.Current().Evaluate(context);
            if (item == null)
            {
                if (blanksAsZero)
                {
                    values[currentRow][currentColumn] = NumberLiteral.Zero2;
                }
                else if (missingError > 0)
                {
                    return CreateError(missingError);
                }
                continue;
            }
            if (item.GetValueKind() == ValueKind2.Error)
            {
                if (missingError >= 0)
                {
                    return (ErrorConstant)item;
                }
                continue;
            }
            NumberLiteral number = item.ToNumber(context, flags);
            if (number != null)
            {
                values[currentRow][currentColumn] = number;
            }
            else if (missingError > 0)
            {
                return CreateError(missingError);
            }
            column = currentColumn + 1;
            if (column == values[0].Length)
            {
                row++;
                column = 0;
            }
        }
        if (missingError > 0 && row < values.Length)
        {
            if (!blanksAsZero)
            {
                return CreateError(missingError);
            }
            Cell[] rest = values[row];
            for (; column < rest.Length; column++)
            {
                rest[column] = NumberLiteral.Zero2;
            }
            for (row++; row < values.Length; row++)
            {
                Cell[] remaining = values[row];
                for (column = 0; column < remaining.Length; column++)
                {
                    remaining[column] = NumberLiteral.Zero2;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Accepts only a value that evaluates to a Number; text is not converted. Null and every other
    /// kind give ValueError.
    /// </summary>
    public static Cell EvaluateNumber(Cell value, FormulaContext context)
    {
        if (value != null)
        {
            value = value.Evaluate(context);
        }
        if (value != null && value.GetValueKind() == ValueKind2.Number)
        {
            return value;
        }
        return ErrorConstant.ValueError;
    }

    /// <summary>
    /// Turns the null results of Resolve, which mean a failed reference, a self-binding reference
    /// or a value kind it cannot resolve, into RefError.
    /// </summary>
    public static Cell ResolveOrError(Cell value, FormulaContext context)
    {
        value = Resolve(value, context);
        if (value != null)
        {
            return value;
        }
        return ErrorConstant.RefError;
    }

    /// <summary>
    /// Follows references until an error or an array is reached. A reference, area or multi-area
    /// whose GetReferenceState is non-zero gives null. So does one whose Bind returns the same
    /// object, which stops endless recursion. Otherwise the bound target is resolved recursively,
    /// and a target that cannot be resolved becomes RefError. Plain numbers, strings and booleans
    /// give null, so a reference to a number ends as RefError.
    /// </summary>
    public static Cell Resolve(Cell value, FormulaContext context)
    {
        if (value == null)
        {
            return null;
        }
        switch (value.GetValueKind())
        {
            case ValueKind2.Error:
            case ValueKind2.Array:
                return value;

            case ValueKind2.Reference:
            case ValueKind2.Area:
            case ValueKind2.MultiArea:
            {
                if (value.GetReferenceState(context) != 0)
                {
                    return null;
                }
                Cell target = value.Bind(context);
                if (target == value)
                {
                    return null;
                }
                return ResolveOrError(target, context);
            }
            default:
                return null;
        }
    }

    /// <summary>
    /// Wraps every double in a new NumberLiteral, keeping the jagged shape. NaN and infinity are
    /// wrapped as they are, with no NumError check.
    /// </summary>
    public static Cell[][] ToCells(double[][] values)
    {
        Cell[][] cells = new Cell[values.Length][];
        for (int i = 0; i < values.Length; i++)
        {
            double[] row = values[i];
            Cell[] cellRow = new Cell[row.Length];
            cells[i] = cellRow;
            for (int j = 0; j < row.Length; j++)
            {
                cellRow[j] = new NumberLiteral(row[j]);
            }
        }
        return cells;
    }

    /// <summary>
    /// Element-wise equality. A null array and an empty array count as equal to each other.
    /// Non-null elements are compared with IsEqualTo on the first array's element, and a null
    /// element matches only another null. Example: [null] against [] fails because their lengths
    /// differ.
    /// </summary>
    public static bool AreEqual(Cell[] first, Cell[] second)
    {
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
        for (int index = 0; index < first.Length; index++)
        {
            if (first[index] != null)
            {
                if (!first[index].IsEqualTo(second[index]))
                {
                    return false;
                }
            }
            else if (second[index] != null)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// NaN and infinity become NumError, so numeric results that are not finite never turn into
    /// literals.
    /// </summary>
    public static Cell CreateValue(double value)
    {
        if (double.IsNaN(value) || double.IsInfinity(value))
        {
            return ErrorConstant.NumError;
        }
        return new NumberLiteral(value);
    }

    /// <summary>
    /// Collects the operands of a tree of token-code-16 nodes depth-first, left before right, into
    /// a flat array. Example: node(a, node(b, c)) gives [a, b, c]. Null operands are kept as null
    /// entries.
    /// </summary>
    public static Cell[] Flatten(FormulaLeafNode node)
    {
        ArrayList list = new ArrayList();
        AddOperands(list, node.GetLeftOperand());
        AddOperands(list, node.GetRightOperand());
        Cell[] operands = new Cell[list.Count];
        for (int i = 0; i < operands.Length; i++)
        {
            operands[i] = (Cell)list[i];
        }
        return operands;
    }

    public static void AddOperands(ArrayList list, Cell operand)
    {
        // Only nodes whose token code is 16 are opened up. Any other operand, including a node of
        // another kind, is added whole.
        if (operand != null && operand.GetTokenCode() == 16)
        {
            FormulaLeafNode node = (FormulaLeafNode)operand;
            AddOperands(list, node.GetLeftOperand());
            AddOperands(list, node.GetRightOperand());
            return;
        }
        list.Add(operand);
    }

    /// <summary>
    /// Area, MultiArea and Array count as ranges, but a single Reference does not. The value must
    /// not be null.
    /// </summary>
    public static bool IsRange(Cell value)
    {
        switch (value.GetValueKind())
        {
            case ValueKind2.Area:
            case ValueKind2.MultiArea:
            case ValueKind2.Array:
                return true;
        }
        return false;
    }

    internal static ErrorConstant CreateError(CalcError error)
    {
        return new ErrorConstant(error);
    }

    /// <summary>
    /// In the default unchecked context the code is cut to a byte before lookup, so 300 becomes 44.
    /// </summary>
    internal static ErrorConstant CreateError(int code)
    {
        return new ErrorConstant(ErrorFactory.FromCode((byte)code));
    }

    /// <summary>
    /// Maps an error name to its shared ErrorConstant. Text that is empty, doesn't start with '#',
    /// or isn't in the table gives NoError. The lookup uses the dictionary's default string
    /// comparer, so it matches exact case only.
    /// </summary>
    internal static ErrorConstant ParseError(string text)
    {
        if (text.Length == 0 || text[0] != '#')
        {
            return ErrorConstant.NoError;
        }
        // The table of seven names is built on the first call that reaches this point and stored
        // in LookupTables.ErrorNames; later calls reuse it.
        if (LookupTables.ErrorNames == null)
        {
            Dictionary<string, int> names = new Dictionary<string, int>(7);
            names.Add(RecordTableEnumerator.b("", 9), 0);
            names.Add(RecordTableEnumerator.b("", 9), 1);
            names.Add(RecordTableEnumerator.b("", 9), 2);
            names.Add(RecordTableEnumerator.b("", 9), 3);
            names.Add(RecordTableEnumerator.b("", 9), 4);
            names.Add(RecordTableEnumerator.b("", 9), 5);
            names.Add(RecordTableEnumerator.b("", 9), 6);
            LookupTables.ErrorNames = names;
        }
        int index;
        if (!LookupTables.ErrorNames.TryGetValue(text, out index))
        {
            return ErrorConstant.NoError;
        }
        // Each table index from 0 to 6 maps to one shared ErrorConstant; any other index gives
        // NoError.
        switch (index)
        {
            case 0:
                return ErrorConstant.NullError;

            case 1:
                return ErrorConstant.NotAvailable;

            case 2:
                return ErrorConstant.DivisionError;

            case 3:
                return ErrorConstant.NameError;

            case 4:
                return ErrorConstant.NumError;

            case 5:
                return ErrorConstant.RefError;

            case 6:
                return ErrorConstant.ValueError;
        }
        return ErrorConstant.NoError;
    }
}
