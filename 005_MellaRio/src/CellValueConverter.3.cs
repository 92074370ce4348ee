/*
 * Converts, compares and collects spreadsheet-style cell values during formula evaluation. It
 * builds criteria conditions from text such as ">=5", tests values against them, orders values of
 * mixed kinds, and copies argument cells into typed arrays of numbers, booleans, strings, dates,
 * complex values, bindings and numeric grids. Most helpers first evaluate each cell against an
 * EvalContext3. The Copy and Fill methods return null on success and a CommonErrors value on
 * failure. The copy methods call Reset on a binding before handing it to FillRow or FillGrid,
 * which then walk it with MoveNext, Current, CurrentRow and CurrentColumn.
 */
using System;
using System.Collections;

#region Class CellValueConverter

internal abstract partial class CellValueConverter
{
    /// <summary>
    /// Operator codes compared against GetOperatorCode() results; BuildCriteria and MatchesCriteria
    /// give the equals and not-equals codes special handling that other operators do not get.
    /// </summary>
    private const byte EqualsCode = 11;
    private const byte NotEqualsCode = 14;
    /// <summary>
    /// Operator code that marks an ExpressionGroup node, which CollectNodes expands instead of
    /// adding.
    /// </summary>
    private const byte GroupCode = 16;

    /// <summary>
    /// Returns the binding's cell at row/column, broadcasting a single row or column. An index past
    /// the end is clamped to 0 only when that dimension has exactly one entry; otherwise the result
    /// is Error1. Example: a 1x3 binding with row 4, column 2 reads cell (0,2), while a 2x3 binding
    /// with row 4 gives Error1.
    /// </summary>
    public static Cell FetchRange( Binding binding, EvalContext3 context, ReferenceKind kind, int row, int column )
    {
        if (binding == null)
            return null;

        int rowCount = binding.RowCount();
        int columnCount = binding.ColumnCount();

        if (row >= rowCount)
        {
            if (rowCount != 1)
                return CommonErrors.Error1;
            row = 0;
        }
        if (column >= columnCount)
        {
            if (columnCount != 1)
                return CommonErrors.Error1;
            column = 0;
        }

        return binding.GetCell( row, column );
    }

    /// <summary>
    /// Looks the text up in the workbook's value cache rather than parsing it here. A cached date
    /// is turned into its numeric value by context.DateToValue, and a cached number is wrapped. A
    /// cache miss or any other kind gives null, which callers treat as "not numeric".
    /// </summary>
    public static EvaluatedValue ParseNumberValue( string text, EvalContext3 context )
    {
        CachedValue cached = CacheLookup.FindCachedValueFromContext( text, context.GetWorkbook().GetValueCache() );
        if (cached == null)
            return null;

        StepKind kind = cached.GetKind();
        if (kind == StepKind.Date)
            return context.DateToValue( (DateTime)cached.GetValue() );
        if (kind == StepKind.Number)
            return new EvaluatedValue( (double)cached.GetValue() );

        return null;
    }

    /// <summary>
    /// Same cache lookup as ParseNumberValue, but only a cached date yields a value; cached numbers
    /// and misses give null.
    /// </summary>
    public static EvaluatedValue ParseDateValue( string text, EvalContext3 context )
    {
        CachedValue cached = CacheLookup.FindCachedValueFromContext( text, context.GetWorkbook().GetValueCache() );
        if (cached == null)
            return null;

        if (cached.GetKind() == StepKind.Date)
            return context.DateToValue( (DateTime)cached.GetValue() );

        return null;
    }

    /// <summary>
    /// Turns a criteria cell into a condition whose right operand is the comparison value. Callers
    /// later set the left operand per tested value in MatchesCriteria.
    /// </summary>
    public static CriteriaSpec BuildCriteria( Cell criteria, EvalContext3 context )
    {
        CriteriaSpec condition;

        if (criteria != null)
            criteria = criteria.Evaluate( context );

        // A missing or empty-evaluating criterion becomes the same condition type used for "=",
        // with zero as the right operand.
        if (criteria == null)
        {
            condition = new ZeroCondition();
            condition.SetRight( EvaluatedValue.Zero, false );
            return condition;
        }

        // Non-text criteria such as a number or boolean are used directly as the right operand,
        // with no operator parsing.
        if (criteria.GetKind() != ValueKind.Text)
        {
            condition = new ZeroCondition();
            condition.SetRight( criteria, false );
            return condition;
        }

        string text = ((TextLiteral)criteria).Text();
        // Empty criterion text compares against the shared empty text literal.
        if (text.Equals( "" ))
        {
            condition = new ZeroCondition();
            condition.SetRight( TextLiteral.empty, false );
            return condition;
        }

        // start is where the operand begins after the operator prefix. Two-character prefixes are
        // checked before the one-character form. Example: "<>abc" gives start 2 and operand "abc";
        // "<3" gives start 1; text with no prefix keeps start 0 and the whole text is the operand.
        int start = 0;
        switch (text[0])
        {
            case '<':
                if (text.Length > 1 && text[1] == '=')
                {
                    condition = new NonPositiveCondition();
                    start = 2;
                }
                else if (text.Length > 1 && text[1] == '>')
                {
                    condition = new RecordDescriptor();
                    start = 2;
                }
                else
                {
                    condition = new NegativeCondition();
                    start = 1;
                }
                break;
            case '=':
                condition = new ZeroCondition();
                start = 1;
                break;
            case '>':
                if (text.Length > 1 && text[1] == '=')
                {
                    condition = new NonNegativeCondition();
                    start = 2;
                }
                else
                {
                    condition = new PositiveCondition();
                    start = 1;
                }
                break;
            default:
                condition = new ZeroCondition();
                break;
        }

        // Prefix-only text such as ">=" returns the condition without a right operand.
        // MatchesCriteria then sees a null target and matches only under the not-equals code.
        if (start >= text.Length)
            return condition;

        string operand = text.Substring( start );
        // Operand resolution order is: number or date from the cache first, then an error name,
        // then plain text.
        Cell value = ParseNumberValue( operand, context );
        if (value == null)
        {
            string upper = operand.ToUpper();
            if (upper.Equals( "" ))
            {
                value = BooleanOperand.True;
            }
            else if (upper.Equals( "" ))
            {
                value = BooleanOperand.False;
            }
            else
            {
                CommonErrors error = ParseErrorCode( operand );
                // A token other than FormulaToken2.None means the operand named an error value,
                // which becomes the right operand.
                if (error.GetToken() != FormulaToken2.None)
                {
                    value = error;
                }
                else
                {
                    TextLiteral literal = new TextLiteral( operand );
                    // Only equality and inequality text operands are bound to the context.
                    // Ordering operators such as "<" keep an unbound literal.
                    byte code = condition.GetOperatorCode();
                    if (code == EqualsCode || code == NotEqualsCode)
                        literal.Bind( context );
                    value = literal;
                }
            }
        }

        condition.SetRight( value, false );
        return condition;
    }

    /// <summary>
    /// Runs ProcessRecord with a new EvalContext3 built from context, rather than with the caller's
    /// context object itself.
    /// </summary>
    public static void ApplyCopyTo( Cell5 cell, EvalContext3 context )
    {
        EvalContext3 copy = new EvalContext3( context );
        cell.ProcessRecord( copy );
    }

    /// <summary>
    /// Reads the stored value only when the cell has content and CanRead allows it in this context,
    /// using a new EvalContext3 for the read. Otherwise it asks the cell to create a value with the
    /// original context.
    /// </summary>
    public static Cell ResolveFromWriter( Cell5 cell, EvalContext3 context )
    {
        if (cell == null)
            return null;

        if (cell.HasContent() && cell.CanRead( context ))
            return cell.ReadValue( new EvalContext3( context ) );

        return cell.CreateValue( context );
    }

    public static Cell FromDate( DateTime date, EvalContext3 context )
    {
        return context.DateToValue( date );
    }

    /// <summary>
    /// Maps a CLR object to a cell value; null stays null.
    /// </summary>
    public static Cell FromObject( object value, EvalContext3 context )
    {
        if (value == null)
            return null;

        // A FormulaToken2 instance is treated as an error token and wrapped as a CommonErrors
        // value.
        if (value is FormulaToken2)
            return FromValueKind( (FormulaToken2)value );

        TypeCode code = Type.GetTypeCode( value.GetType() );
        switch (code)
        {
            case TypeCode.Boolean:
                if ((bool)value)
                    return BooleanOperand.True;
                return BooleanOperand.False;
            // Only Int32 and Double become numbers, and a zero result reuses the shared
            // EvaluatedValue.Zero. Other numeric types such as long or float fall to the default
            // branch and become text via ToString.
            case TypeCode.Int32:
                int integer = (int)value;
                if (integer != 0)
                    return new EvaluatedValue( integer );
                return EvaluatedValue.Zero;
            case TypeCode.Double:
                double number = (double)value;
                if (number != 0d)
                    return new EvaluatedValue( number );
                return EvaluatedValue.Zero;
            // Decimal values become text rather than numbers, using ToString in the current
            // culture.
            case TypeCode.Decimal:
                return new TextLiteral( value.ToString() );
            case TypeCode.DateTime:
                return FromDate( (DateTime)value, context );
            case TypeCode.String:
                // A string that names an error becomes that error; any other string becomes a text
                // literal.
                CommonErrors error = ParseErrorCode( (string)value );
                if (error.GetToken() != FormulaToken2.None)
                    return error;
                return new TextLiteral( (string)value );
            default:
                return new TextLiteral( value.ToString() );
        }
    }

    /// <summary>
    /// Evaluates both sides first, then orders them with CompareOperands. The result is negative,
    /// zero or positive like a standard comparer.
    /// </summary>
    public static int CompareWithContext( Cell left, Cell right, EvalContext3 context, bool tryMatch )
    {
        if (left != null)
            left = left.Evaluate( context );
        if (right != null)
            right = right.Evaluate( context );

        return CompareOperands( left, right, tryMatch );
    }

    /// <summary>
    /// Orders values across kinds as number &lt; text &lt; boolean, with empty placed by
    /// CompareWithEmpty. A null left side reuses CompareWithEmpty on the right and negates it, so
    /// the result stays antisymmetric.
    /// </summary>
    public static int CompareOperands( Cell left, Cell right, bool tryMatch )
    {
        if (left == null)
        {
            if (right == null)
                return 0;
            return -CompareWithEmpty( right );
        }

        if (right == null)
            return CompareWithEmpty( left );

        switch (right.GetKind())
        {
            case ValueKind.Boolean:
                return CompareWithBoolean( left, ((BooleanOperand)right).Value() );
            case ValueKind.Text:
                // Text on the right: a boolean on the left is greater and a number on the left is
                // smaller. Two texts compare case-insensitively via string.Compare with ignoreCase
                // true.
                switch (left.GetKind())
                {
                    case ValueKind.Boolean:
                        return 1;
                    case ValueKind.Text:
                        // With tryMatch, texts that satisfy TextLiteral.Matches count as equal
                        // before falling back to the ordinary case-insensitive ordering.
                        if (tryMatch && ((TextLiteral)left).Matches( (TextLiteral)right ))
                            return 0;
                        return string.Compare( (string)left.GetValue(), (string)right.GetValue(), true );
                    case ValueKind.Number:
                        return -1;
                    default:
                        Diagnostics2.Log( string.Concat( "Error Ptg on the stack: [", left.GetKind() ) );
                        return -1;
                }
            case ValueKind.Number:
                return CompareWithNumber( left, ((EvaluatedValue)right).Value() );
            default:
                Diagnostics2.Log( string.Concat( "Error Ptg on the stack: [", right.GetKind() ) );
                return -1;
        }
    }

    /// <summary>
    /// Orders value relative to a number: booleans and text are always greater than any number.
    /// </summary>
    private static int CompareWithNumber( Cell value, double number )
    {
        switch (value.GetKind())
        {
            case ValueKind.Boolean:
            case ValueKind.Text:
                return 1;
            case ValueKind.Number:
                double current = ((EvaluatedValue)value).Value();
                // The DoubleComparer tolerance check comes first, so nearly equal doubles compare
                // as 0 instead of by raw magnitude.
                if (DoubleComparer.AreEqual( current, number ))
                    return 0;
                if (current > number)
                    return 1;
                if (current < number)
                    return -1;
                // Reached when neither > nor < holds, for example when current is NaN.
                return 0;
            default:
                Diagnostics2.Log( string.Concat( "", value.GetKind() ) );
                return -1;
        }
    }

    /// <summary>
    /// Orders value relative to a boolean. Text and numbers are always smaller than booleans, and
    /// false sorts below true: a false value against a true flag gives -1.
    /// </summary>
    private static int CompareWithBoolean( Cell value, bool flag )
    {
        switch (value.GetKind())
        {
            case ValueKind.Boolean:
                if (flag == ((BooleanOperand)value).Value())
                    return 0;
                if (flag)
                    return -1;
                return 1;
            case ValueKind.Text:
            case ValueKind.Number:
                return -1;
            default:
                Diagnostics2.Log( string.Concat( "", value.GetKind() ) );
                return -1;
        }
    }

    /// <summary>
    /// Orders value relative to an empty cell. False, empty text and zero equal empty; true and
    /// non-empty text are greater. Numbers follow their sign, so -3 gives -1 and 2 gives 1.
    /// </summary>
    private static int CompareWithEmpty( Cell value )
    {
        switch (value.GetKind())
        {
            case ValueKind.Boolean:
                if (((BooleanOperand)value).Value())
                    return 1;
                return 0;
            case ValueKind.Text:
                string text = (string)value.GetValue();
                if (text.Equals( "" ))
                    return 0;
                return 1;
            case ValueKind.Number:
                double number = ((EvaluatedValue)value).Value();
                if (number < 0d)
                    return -1;
                if (number > 0d)
                    return 1;
                return 0;
            default:
                Diagnostics2.Log( string.Concat( "", value.GetKind() ) );
                return 1;
        }
    }

    /// <summary>
    /// Tests one value against a condition from BuildCriteria. Both sides are evaluated, special
    /// kind pairs are settled here, and only same-kind pairs reach the condition's own Evaluate.
    /// </summary>
    public static bool MatchesCriteria( Cell value, CriteriaSpec criteria, EvalContext3 context )
    {
        Cell target = criteria.Right();
        if (target != null)
            target = target.Evaluate( context );
        if (value != null)
            value = value.Evaluate( context );

        // Empty values are decided entirely by MatchesEmpty, never by the condition.
        if (value == null)
            return MatchesEmpty( target, criteria.GetOperatorCode() );
        // A condition without a right operand, such as one built from ">=" alone, matches any
        // non-empty value under not-equals only.
        if (target == null)
            return criteria.GetOperatorCode() == NotEqualsCode;

        byte code = criteria.GetOperatorCode();
        switch (value.GetKind())
        {
            // Errors only compare with errors, and only under equals or not-equals, by token. An
            // error against a non-error target matches only under not-equals, and ordering
            // operators on errors never match.
            case ValueKind.Error:
                if (target.GetKind() != ValueKind.Error)
                    return code == NotEqualsCode;
                if (code == EqualsCode)
                    return ((CommonErrors)target).GetToken() == ((CommonErrors)value).GetToken();
                if (code == NotEqualsCode)
                    return ((CommonErrors)target).GetToken() != ((CommonErrors)value).GetToken();
                return false;
            case ValueKind.Boolean:
                switch (target.GetKind())
                {
                    case ValueKind.Boolean:
                        break;
                    // A boolean compared with a text target is replaced by a text literal chosen
                    // from its value, so the same-kind path below compares them as text.
                    case ValueKind.Text:
                        value = new TextLiteral( ((BooleanOperand)value).Value() ? "" : "" );
                        break;
                    default:
                        return code == NotEqualsCode;
                }
                break;
            case ValueKind.Text:
                switch (target.GetKind())
                {
                    case ValueKind.Text:
                        // Text against text uses TextLiteral.Matches for equals and not-equals.
                        // Ordering operators fall through to the condition's own Evaluate.
                        if (code == EqualsCode)
                            return ((TextLiteral)target).Matches( (TextLiteral)value );
                        if (code == NotEqualsCode)
                            return !((TextLiteral)target).Matches( (TextLiteral)value );
                        break;
                    case ValueKind.Number:
                        // Text against a numeric target can match only under equals, by parsing
                        // the text through the value cache. Example: with not-equals and target 5,
                        // any text matches without parsing; with ">" it never matches.
                        if (code != EqualsCode)
                            return code == NotEqualsCode;
                        EvaluatedValue number = ParseNumberValue( ((TextLiteral)value).Text(), context );
                        if (number == null)
                            return false;
                        return DoubleComparer.AreEqual( number.Value(), ((EvaluatedValue)target).Value() );
                    default:
                        return code == NotEqualsCode;
                }
                break;
        }

        // Any remaining kind mismatch, such as a number value against a text target, matches only
        // under not-equals.
        if (value.GetKind() != target.GetKind())
            return code == NotEqualsCode;

        // SetLeft mutates the shared criteria object, so each call overwrites the left operand
        // left by the previous value. A non-boolean evaluation result counts as no match.
        criteria.SetLeft( value, false );
        Cell result = criteria.Evaluate( context );
        if (result.GetKind() != ValueKind.Boolean)
            return false;

        return ((BooleanOperand)result).Value();
    }

    /// <summary>
    /// Equals matches an empty value when the target is missing or is empty text; not-equals
    /// matches exactly the opposite cases. Every other operator never matches an empty value.
    /// </summary>
    private static bool MatchesEmpty( Cell target, byte code )
    {
        if (code == EqualsCode)
        {
            if (target == null)
                return true;
            if (target.GetKind() != ValueKind.Text)
                return false;
            return "".Equals( ((TextLiteral)target).Text() );
        }

        if (code == NotEqualsCode)
        {
            if (target == null)
                return false;
            if (target.GetKind() != ValueKind.Text)
                return true;
            return !"".Equals( ((TextLiteral)target).Text() );
        }

        return false;
    }

    /// <summary>
    /// The three HasFlag helpers test single ConvertFlags bits. The fill and copy methods read
    /// FlagFour as "treat empty cells as zero".
    /// </summary>
    public static bool HasFlagOne( ConvertFlags flags )
    {
        return (flags & ConvertFlags.FlagOne) != 0;
    }

    public static bool HasFlagTwo( ConvertFlags flags )
    {
        return (flags & ConvertFlags.FlagTwo) != 0;
    }

    public static bool HasFlagFour( ConvertFlags flags )
    {
        return (flags & ConvertFlags.FlagFour) != 0;
    }

    /// <summary>
    /// Fills values from items[offset] through items[offset + values.Length - 1], so items must
    /// hold at least that many entries. On failure it returns the first error, and the slots before
    /// it are already written.
    /// </summary>
    public static CommonErrors CopyDoubles( Cell[] items, EvalContext3 context, int offset, double[] values, ConvertFlags flags )
    {
        for (int index = 0; index < values.Length; index++)
        {
            Cell item = items[index + offset];
            if (item != null)
                item = item.Evaluate( context );

            if (item == null)
            {
                // An empty item becomes 0 only when FlagFour is set; otherwise the whole copy
                // fails with Error6.
                if (!HasFlagFour( flags ))
                    return CommonErrors.Error6;
                values[index] = 0d;
                continue;
            }

            // Error cells are returned as they are, so the argument's own error propagates instead
            // of a generic one.
            if (item.GetKind() == ValueKind.Error)
                return (CommonErrors)item;

            EvaluatedValue number = item.ToNumber( context, flags );
            if (number == null)
                return CommonErrors.Error6;
            values[index] = number.Value();
        }

        return null;
    }

    /// <summary>
    /// Same traversal as CopyDoubles, but empty items always become false regardless of flags, and
    /// items that cannot become booleans give Error6.
    /// </summary>
    public static CommonErrors CopyBooleans( Cell[] items, EvalContext3 context, int offset, bool[] values )
    {
        for (int index = 0; index < values.Length; index++)
        {
            Cell item = items[index + offset];
            if (item != null)
                item = item.Evaluate( context );

            if (item == null)
            {
                values[index] = false;
                continue;
            }

            if (item.GetKind() == ValueKind.Error)
                return (CommonErrors)item;

            BooleanOperand flag = item.ToBooleanValue( context );
            if (flag == null)
                return CommonErrors.Error6;
            values[index] = flag.Value();
        }

        return null;
    }

    /// <summary>
    /// Same traversal, but empty items always become empty text, and items that ToText rejects give
    /// Error6.
    /// </summary>
    public static CommonErrors CopyStrings( Cell[] items, EvalContext3 context, int offset, string[] values )
    {
        for (int index = 0; index < values.Length; index++)
        {
            Cell item = items[index + offset];
            if (item != null)
                item = item.Evaluate( context );

            if (item == null)
            {
                values[index] = "";
                continue;
            }

            if (item.GetKind() == ValueKind.Error)
                return (CommonErrors)item;

            TextLiteral text = item.ToText( context );
            if (text == null)
                return CommonErrors.Error6;
            values[index] = text.Text();
        }

        return null;
    }

    /// <summary>
    /// Same traversal, but an empty item gives Error1 unless FlagFour is set, in which case it
    /// becomes the date for serial 0.
    /// </summary>
    public static CommonErrors CopyDates( Cell[] items, EvalContext3 context, int offset, DateTime[] values, ConvertFlags flags )
    {
        for (int index = 0; index < values.Length; index++)
        {
            Cell item = items[index + offset];
            if (item != null)
                item = item.Evaluate( context );

            if (item == null)
            {
                if (!HasFlagFour( flags ))
                    return CommonErrors.Error1;
                values[index] = context.ValueToDate( 0d );
                continue;
            }

            if (item.GetKind() == ValueKind.Error)
                return (CommonErrors)item;

            // Conversion always uses all three flags, whatever the caller passed. A number that
            // IsValidDate rejects gives Error4.
            EvaluatedValue number = item.ToNumber( context, ConvertFlags.FlagOne | ConvertFlags.FlagTwo | ConvertFlags.FlagFour );
            if (number == null)
                return CommonErrors.Error6;
            if (!context.IsValidDate( number.Value() ))
                return CommonErrors.Error4;
            values[index] = context.ValueToDate( number.Value() );
        }

        return null;
    }

    /// <summary>
    /// Builds Complex values. Text is parsed by the Complex constructor, and any exception becomes
    /// Error4. Numbers become real values with imaginary part 0. Empty items and any other kind
    /// give Error4.
    /// </summary>
    public static CommonErrors CopyTextValues( Cell[] items, EvalContext3 context, int offset, Complex[] values )
    {
        string suffix = null;

        for (int index = 0; index < values.Length; index++)
        {
            Cell item = items[index + offset];
            if (item != null)
                item = item.Evaluate( context );

            if (item == null)
                return CommonErrors.Error4;

            switch (item.GetKind())
            {
                case ValueKind.Error:
                    return (CommonErrors)item;
                case ValueKind.Text:
                    try
                    {
                        values[index] = new Complex( ((TextLiteral)item).Text() );
                        // The first text item fixes the suffix, and every later text item must
                        // carry the same one or the copy fails with Error4. Numeric items are not
                        // checked against it.
                        if (suffix == null)
                            suffix = values[index].Suffix;
                        if (!suffix.Equals( values[index].Suffix ))
                            return CommonErrors.Error4;
                    }
                    catch
                    {
                        return CommonErrors.Error4;
                    }
                    break;
                case ValueKind.Number:
                    values[index] = new Complex( ((EvaluatedValue)item).Value(), 0d );
                    break;
                default:
                    return CommonErrors.Error4;
            }
        }

        return null;
    }

    /// <summary>
    /// Unlike the other copy methods, items are not evaluated before conversion. A null item
    /// returns the error for a positive errorCode; otherwise its slot is left untouched.
    /// </summary>
    public static CommonErrors CopyNestedValues( Cell[] items, EvalContext3 context, int offset, Binding[] values, ReferenceKind kind, int errorCode )
    {
        for (int index = 0; index < values.Length; index++)
        {
            Cell item = items[index + offset];
            if (item == null)
            {
                if (errorCode > 0)
                    return FromInt( errorCode );
                continue;
            }

            if (item.GetKind() == ValueKind.Error)
                return (CommonErrors)item;

            values[index] = item.ToBinding( context, kind );
            // A binding with status 0 signals failure, and its cell (0,0) holds the error to
            // return.
            if (values[index].GetStatus() == 0)
                return (CommonErrors)values[index].GetCell( 0, 0 );
        }

        return null;
    }

    /// <summary>
    /// Converts each item to a range and flattens it into one double row sized by CellCount.
    /// </summary>
    public static CommonErrors CopyDoubleGrid( Cell[] items, EvalContext3 context, int offset, double[][] values, ConvertFlags flags, int errorCode, bool fill, double fillValue )
    {
        for (int index = 0; index < values.Length; index++)
        {
            Cell item = items[index + offset];
            if (item == null)
            {
                if (errorCode > 0)
                    return FromInt( errorCode );
                continue;
            }

            if (item.GetKind() == ValueKind.Error)
                return (CommonErrors)item;

            Binding range = item.ToBinding( context, ReferenceKind.Range );
            if (range.GetStatus() == 0)
                return (CommonErrors)range.GetCell( 0, 0 );

            double[] row = new double[range.CellCount()];
            // With fill, the row is prefilled with fillValue, and FillRow's skipInvalid mode keeps
            // skipped cells at that value.
            if (fill)
            {
                for (int position = 0; position < row.Length; position++)
                    row[position] = fillValue;
            }

            range.Reset();
            Cell result = FillRow( range, row, context, flags, errorCode, fill );
            if (result.GetKind() == ValueKind.Error)
                return (CommonErrors)result;

            // For errorCode <= 0, FillRow's count can be smaller than the row when cells were
            // dropped, and the row is trimmed to it. Example: 4 cells with one unconvertible text
            // and fill false give count 3 and a 3-element row. With fill true, the count is 4 and
            // the bad slot keeps fillValue.
            if (errorCode <= 0)
            {
                int count = (int)((EvaluatedValue)result).Value();
                if (count < row.Length)
                {
                    double[] trimmed = new double[count];
                    Array.Copy( row, 0, trimmed, 0, count );
                    row = trimmed;
                }
            }

            values[index] = row;
        }

        return null;
    }

    /// <summary>
    /// Converts each item to a range and fills a RowCount x ColumnCount jagged grid through
    /// FillGrid.
    /// </summary>
    public static CommonErrors CopyDoubleCube( Cell[] items, EvalContext3 context, int offset, double[][][] values, ConvertFlags flags, int errorCode, double fillValue )
    {
        for (int index = 0; index < values.Length; index++)
        {
            Cell item = items[index + offset];
            if (item == null)
            {
                if (errorCode > 0)
                    return FromInt( errorCode );
                continue;
            }

            if (item.GetKind() == ValueKind.Error)
                return (CommonErrors)item;

            Binding range = item.ToBinding( context, ReferenceKind.Range );
            if (range.GetStatus() == 0)
                return (CommonErrors)range.GetCell( 0, 0 );

            double[][] grid = new double[range.RowCount()][];
            int columnCount = range.ColumnCount();
            for (int row = 0; row < grid.Length; row++)
            {
                grid[row] = new double[columnCount];
                // Prefill happens only for errorCode <= 0. With a positive errorCode, FillGrid
                // either zero-fills gaps or fails, so every slot gets written.
                if (errorCode <= 0)
                {
                    for (int column = 0; column < columnCount; column++)
                        grid[row][column] = fillValue;
                }
            }

            range.Reset();
            CommonErrors error = FillGrid( range, grid, context, flags, errorCode );
            if (error != null)
                return error;

            values[index] = grid;
        }

        return null;
    }

    /// <summary>
    /// count is the next write position in values, and the result is either EvaluatedValue(count)
    /// or an error cell. Empty cells write 0 under FlagFour. A positive errorCode turns empty or
    /// unconvertible cells into FromInt(errorCode). Error cells propagate for errorCode &gt;= 0 and
    /// are skipped for negative ones. skipInvalid reserves a slot for each skipped cell instead of
    /// compacting.
    /// </summary>
    public static Cell FillRow( Binding binding, double[] values, EvalContext3 context, ConvertFlags flags, int errorCode, bool skipInvalid )
    {
        int count = 0;
        bool emptyAsZero = HasFlagFour( flags );

        while (binding.MoveNext())
        {
            Cell item = binding.Current().Evaluate( context );
            if (item == null)
            {
                if (emptyAsZero)
                    values[count++] = 0d;
                else if (errorCode > 0)
                    return FromInt( errorCode );
                else if (skipInvalid)
                    count++;
            }
            else if (item.GetKind() == ValueKind.Error)
            {
                if (errorCode >= 0)
                    return item;
                if (skipInvalid)
                    count++;
            }
            else
            {
                EvaluatedValue number = item.ToNumber( context, flags );
                if (number != null)
                    values[count++] = number.Value();
                else if (errorCode > 0)
                    return FromInt( errorCode );
                else if (skipInvalid)
                    count++;
            }
        }

        // The binding yielded fewer cells than the array holds. A positive errorCode fails unless
        // FlagFour pads the tail with zeros. skipInvalid reports the full length so callers do not
        // trim.
        if (count < values.Length)
        {
            if (errorCode > 0)
            {
                if (!emptyAsZero)
                    return FromInt( errorCode );
                while (count < values.Length)
                {
                    values[count] = 0d;
                    count++;
                }
            }
            else if (skipInvalid)
            {
                count = values.Length;
            }
        }

        return new EvaluatedValue( count );
    }

    /// <summary>
    /// row and column track the next expected position in row-major order. With a positive
    /// errorCode, the binding skipping positions is an error unless FlagFour is set, in which case
    /// the skipped cells are zero-filled. Rows are assumed to be as wide as values[0].
    /// </summary>
    public static CommonErrors FillGrid( Binding binding, double[][] values, EvalContext3 context, ConvertFlags flags, int errorCode )
    {
        int row = 0;
        int column = 0;
        bool emptyAsZero = HasFlagFour( flags );

        while (binding.MoveNext())
        {
            int currentRow = binding.CurrentRow();
            int currentColumn = binding.CurrentColumn();

            if (errorCode > 0)
            {
                // Jump to a later row: finish the current row with zeros, zero any whole rows in
                // between, then zero the start of the new row. Example: in a 2x3 grid expecting
                // (0,1), a cell at (1,2) zeroes (0,1), (0,2), (1,0) and (1,1).
                if (currentRow != row)
                {
                    if (!emptyAsZero)
                        return FromInt( errorCode );

                    double[] line = values[row];
                    for (; column < line.Length; column++)
                        line[column] = 0d;

                    for (row++; row < currentRow; row++)
                    {
                        line = values[row];
                        for (column = 0; column < line.Length; column++)
                            line[column] = 0d;
                    }

                    column = 0;
                    if (currentColumn > 0)
                    {
                        line = values[currentRow];
                        for (; column < currentColumn; column++)
                            line[column] = 0d;
                    }
                }
                else if (currentColumn > column)
                {
                    if (!emptyAsZero)
                        return FromInt( errorCode );

                    double[] line = values[currentRow];
                    for (; column < currentColumn; column++)
                        line[column] = 0d;
                }
            }

            Cell item = binding.Current().Evaluate( context );
            if (item == null)
            {
                // The expected position is not advanced after an empty cell. The next cell's gap
                // fill zeroes that slot again, which leaves the result the same.
                if (emptyAsZero)
                    values[currentRow][currentColumn] = 0d;
                else if (errorCode > 0)
                    return FromInt( errorCode );
                continue;
            }

            if (item.GetKind() == ValueKind.Error)
            {
                if (errorCode >= 0)
                    return (CommonErrors)item;
                continue;
            }

            // An unconvertible cell with errorCode <= 0 leaves its slot at whatever the caller
            // prefilled.
            EvaluatedValue number = item.ToNumber( context, flags );
            if (number != null)
                values[currentRow][currentColumn] = number.Value();
            else if (errorCode > 0)
                return FromInt( errorCode );

            column = currentColumn + 1;
            if (column == values[0].Length)
            {
                row++;
                column = 0;
            }
        }

        // After the walk, any trailing positions the binding never reached are zero-filled under
        // FlagFour, or reported as the errorCode error.
        if (errorCode > 0 && row < values.Length)
        {
            if (!emptyAsZero)
                return FromInt( errorCode );

            double[] line = values[row];
            for (; column < line.Length; column++)
                line[column] = 0d;

            for (row++; row < values.Length; row++)
            {
                line = values[row];
                for (column = 0; column < line.Length; column++)
                    line[column] = 0d;
            }
        }

        return null;
    }

    /// <summary>
    /// Same position tracking and error rules as FillGrid, but stores EvaluatedValue objects and
    /// the shared Zero instead of doubles. Nothing is prefilled, so unwritten slots stay null when
    /// errorCode &lt;= 0.
    /// </summary>
    public static CommonErrors FillObjectGrid( Binding binding, Cell[][] values, EvalContext3 context, ConvertFlags flags, int errorCode )
    {
        int row = 0;
        int column = 0;
        bool emptyAsZero = HasFlagFour( flags );

        while (binding.MoveNext())
        {
            int currentRow = binding.CurrentRow();
            int currentColumn = binding.CurrentColumn();

            if (errorCode > 0)
            {
                if (currentRow != row)
                {
                    if (!emptyAsZero)
                        return FromInt( errorCode );

                    Cell[] line = values[row];
                    for (; column < line.Length; column++)
                        line[column] = EvaluatedValue.Zero;

                    for (row++; row < currentRow; row++)
                    {
                        line = values[row];
                        for (column = 0; column < line.Length; column++)
                            line[column] = EvaluatedValue.Zero;
                    }

                    column = 0;
                    if (currentColumn > 0)
                    {
                        line = values[currentRow];
                        for (; column < currentColumn; column++)
                            line[column] = EvaluatedValue.Zero;
                    }
                }
                else if (currentColumn > column)
                {
                    if (!emptyAsZero)
                        return FromInt( errorCode );

                    Cell[] line = values[currentRow];
                    for (; column < currentColumn; column++)
                        line[column] = EvaluatedValue.Zero;
                }
            }

            Cell item = binding.Current().Evaluate( context );
            if (item == null)
            {
                if (emptyAsZero)
                    values[currentRow][currentColumn] = EvaluatedValue.Zero;
                else if (errorCode > 0)
                    return FromInt( errorCode );
                continue;
            }

            if (item.GetKind() == ValueKind.Error)
            {
                if (errorCode >= 0)
                    return (CommonErrors)item;
                continue;
            }

            EvaluatedValue number = item.ToNumber( context, flags );
            if (number != null)
                values[currentRow][currentColumn] = number;
            else if (errorCode > 0)
                return FromInt( errorCode );

            column = currentColumn + 1;
            if (column == values[0].Length)
            {
                row++;
                column = 0;
            }
        }

        if (errorCode > 0 && row < values.Length)
        {
            if (!emptyAsZero)
                return FromInt( errorCode );

            Cell[] line = values[row];
            for (; column < line.Length; column++)
                line[column] = EvaluatedValue.Zero;

            for (row++; row < values.Length; row++)
            {
                line = values[row];
                for (column = 0; column < line.Length; column++)
                    line[column] = EvaluatedValue.Zero;
            }
        }

        return null;
    }

    /// <summary>
    /// Accepts only a value that evaluates to a number; null input, an empty result or any other
    /// kind gives Error6.
    /// </summary>
    public static Cell ResolveReference( Cell value, EvalContext3 context )
    {
        if (value == null)
            return CommonErrors.Error6;

        value = value.Evaluate( context );
        if (value == null || value.GetKind() != ValueKind.Number)
            return CommonErrors.Error6;

        return value;
    }

    /// <summary>
    /// Wraps ResolveCore so that every failure becomes Error5 instead of null.
    /// </summary>
    public static Cell ResolveOrDefault( Cell value, EvalContext3 context )
    {
        value = ResolveCore( value, context );
        if (value != null)
            return value;

        return CommonErrors.Error5;
    }

    /// <summary>
    /// Errors and arrays pass through unchanged. Reference-like kinds are dereferenced and resolved
    /// again through ResolveOrDefault, so chains are followed. A reference error, a
    /// self-dereference, or any other kind yields null.
    /// </summary>
    public static Cell ResolveCore( Cell value, EvalContext3 context )
    {
        if (value == null)
            return null;

        switch (value.GetKind())
        {
            case ValueKind.Error:
            case ValueKind.Array:
                return value;
            case ValueKind.Reference:
            case ValueKind.Area:
            case ValueKind.ExternalArea:
                if (value.GetReferenceError( context ) != 0)
                    return null;
                Cell target = value.Dereference( context );
                // A dereference that returns the same object would recurse forever, so it is
                // treated as a failure.
                if (ReferenceEquals( target, value ))
                    return null;
                return ResolveOrDefault( target, context );
            default:
                return null;
        }
    }

    /// <summary>
    /// Wraps each double in a new EvaluatedValue, keeping the jagged shape. Zeros are not replaced
    /// by the shared Zero here.
    /// </summary>
    public static Cell[][] WrapMatrix( double[][] values )
    {
        Cell[][] result = new Cell[values.Length][];

        for (int row = 0; row < values.Length; row++)
        {
            double[] source = values[row];
            Cell[] line = new Cell[source.Length];
            result[row] = line;
            for (int column = 0; column < source.Length; column++)
                line[column] = new EvaluatedValue( source[column] );
        }

        return result;
    }

    /// <summary>
    /// Null and zero-length arrays are equal to each other. Otherwise lengths must match and
    /// elements are compared with ValueEquals, where a null slot equals only a null slot.
    /// </summary>
    public static bool ArraysEqual( Cell[] first, Cell[] second )
    {
        if (first == null || first.Length < 1)
            return second == null || second.Length <= 0;

        if (second == null || second.Length < 1)
            return false;

        if (first.Length != second.Length)
            return false;

        for (int index = 0; index < first.Length; index++)
        {
            if (first[index] != null)
            {
                if (!first[index].ValueEquals( second[index] ))
                    return false;
            }
            else if (second[index] != null)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// NaN and either infinity become Error4, so non-finite results never reach a cell as numbers.
    /// </summary>
    public static Cell ToNumericValue( double value )
    {
        if (double.IsNaN( value ) || double.IsInfinity( value ))
            return CommonErrors.Error4;

        return new EvaluatedValue( value );
    }

    /// <summary>
    /// Flattens the left and right subtrees of a group into one array in depth-first, left-to-right
    /// order. Example: group(group(a, b), c) gives [a, b, c].
    /// </summary>
    public static Cell[] FlattenChildren( ExpressionGroup group )
    {
        ArrayList nodes = new ArrayList();
        CollectNodes( nodes, group.Left() );
        CollectNodes( nodes, group.Right() );

        Cell[] result = new Cell[nodes.Count];
        for (int index = 0; index < result.Length; index++)
            result[index] = (Cell)nodes[index];

        return result;
    }

    /// <summary>
    /// Nodes with GroupCode are expanded recursively. Every other node, including null children, is
    /// appended as is.
    /// </summary>
    public static void CollectNodes( ArrayList nodes, Cell node )
    {
        if (node != null && node.GetOperatorCode() == GroupCode)
        {
            ExpressionGroup group = (ExpressionGroup)node;
            CollectNodes( nodes, group.Left() );
            CollectNodes( nodes, group.Right() );
            return;
        }

        nodes.Add( node );
    }

    /// <summary>
    /// Returns true only for the area, external area and array kinds; a single Reference and every
    /// other kind give false.
    /// </summary>
    public static bool IsTextual( Cell value )
    {
        switch (value.GetKind())
        {
            case ValueKind.Area:
            case ValueKind.ExternalArea:
            case ValueKind.Array:
                return true;
            default:
                return false;
        }
    }

    internal static CommonErrors FromValueKind( FormulaToken2 token )
    {
        return new CommonErrors( token );
    }

    /// <summary>
    /// The cast to byte keeps only the low eight bits in the default unchecked context, so 257 is
    /// looked up as 1.
    /// </summary>
    internal static CommonErrors FromInt( int code )
    {
        return new CommonErrors( TextHelper.ToErrorToken( (byte)code ) );
    }

    /// <summary>
    /// Empty text and text not starting with '#' return NoError without reaching the switch.
    /// </summary>
    internal static CommonErrors ParseErrorCode( string text )
    {
        if (text.Length == 0)
            return CommonErrors.NoError;

        if (text[0] != '#')
            return CommonErrors.NoError;

        // The switch is an exact, case-sensitive match on the whole text, and anything unmatched
        // gives NoError.
        switch (text)
        {
            case "CheckPoint2":
                return CommonErrors.Error0;
            case "CheckPoint3":
                return CommonErrors.Error1;
            case "CheckPoint4":
                return CommonErrors.Error2;
            case "CheckPoint8":
                return CommonErrors.Error3;
            case "CheckPoint9":
                return CommonErrors.Error4;
            case "CheckPointA":
                return CommonErrors.Error5;
            case "CheckPointD":
                return CommonErrors.Error6;
            default:
                return CommonErrors.NoError;
        }
    }
}
#endregion
